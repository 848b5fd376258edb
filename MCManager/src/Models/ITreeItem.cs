/*
 * Describes a node of a navigation tree with names, navigation info, icons for the normal and
 * selected states, selection and expansion flags, child nodes, an optional category, and
 * visibility and text values for read, write and not-synchronised states.
 */
namespace MCManager.Models
{
    using System.Windows;
    using System.Collections.ObjectModel;

    /// <summary>
    /// ITreeItem interface
    /// </summary>
    public interface ITreeItem
    {
        string Name { get; set; }
        string DisplayName { get; }
        NavigationInfo NavInfo { get; set; }
        string IconName { get; set; }
        string IconNameSelected { get; set; }
        bool IsSelected { get; set; }
        bool IsExpanded { get; set; }
        /// <summary>
        /// Children are themselves ITreeItem, so nodes nest to any depth.
        /// </summary>
        ObservableCollection<ITreeItem> Items { get; set; }
        /// <summary>
        /// Nullable, so a node may have no category.
        /// </summary>
        Category? AssociatedCategory { get; set; }
        Visibility NotSyncImageVisibility { get; set; }
        Visibility ReadImageVisibility { get; set; }
        Visibility WriteImageVisibility { get; set; }
        string ResumeText { get; set; }
        string ReadCategoryText { get; }
        string WriteCategoryText { get; }
    }
}
