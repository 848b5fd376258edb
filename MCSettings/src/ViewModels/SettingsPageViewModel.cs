using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using MCManager;
using MCManager.Models;
using Microsoft.Practices.Prism.Regions;
using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// What the settings pages share, after ShuntSettingsViewModel: on OnNavigatedTo the page takes
    /// the controller named by "ID", hooks its edited (ConfigHelper) and synchronized
    /// (ConfigHelperSync) models and reads its category from the dictionary; on OnNavigatedFrom it
    /// writes the category back and refreshes the tree's not-synchronized image.
    /// </summary>
    public abstract class SettingsPageViewModel : ViewModelBase, INavigationAware, IRegionMemberLifetime
    {
        protected MotionController _myMC;
        private readonly Category _category;
        private INotifyPropertyChanged[] _models = new INotifyPropertyChanged[0];

        protected SettingsPageViewModel(Category category)
        {
            _category = category;
        }

        public Visibility AreSectionLinksAvailable
        {
            get { return DocumentationLinks.AreSectionLinksAvailable ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Takes the page's models from _myMC and returns them (edited and synchronized) so that
        /// their changes are raised on the page.
        /// </summary>
        protected abstract INotifyPropertyChanged[] GetModels();

        protected static Brush ColorOf(bool modified)
        {
            return modified ? LayoutValues.ModifiedBrush : LayoutValues.BaseBrush;
        }

        protected static string Image(string file)
        {
            return (string)ResourceNames.ImageConverter.Convert(null, null, file, null);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            if (navigationContext.Parameters["ID"] != null)
            {
                string name = navigationContext.Parameters["ID"];
                MCManagerClass.Instance.CurrentDriveInfo.Name = name;
                _myMC = MCManagerClass.Instance.getOnlineMCByName(name);

                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
                _myMC.UnitsConverter.PropertyChanged += UnitsConverter_PropertyChanged;

                try
                {
                    _models = GetModels();
                    foreach (INotifyPropertyChanged model in _models)
                        model.PropertyChanged += _settings_PropertyChanged;
                }
                catch (System.Exception e)
                {
                    MCManagerClass.ShowError(e.Message);
                }

                Toolbar.Instance.AfterReadParametersDelegate = AfterReadWriteParameters;
                Toolbar.Instance.AfterWriteParametersDelegate = AfterReadWriteParameters;

                CategoryHelper.UpdateModelsFromDictionaryFromCategory(_category, _myMC);
                AfterReadWriteParameters();
            }
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            if (_myMC != null)
            {
                if (!_myMC.ConnectionLost)
                {
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(_category, _myMC);
                    Tree.Instance.UpdateNodeNotSyncImageVisibility(CategoryHelper.GetNodeCategoryPath(_category, _myMC), _myMC);
                }
                _myMC.UnitsConverter.PropertyChanged -= UnitsConverter_PropertyChanged;
            }

            Toolbar.Instance.AfterReadParametersDelegate = null;
            Toolbar.Instance.AfterWriteParametersDelegate = null;

            foreach (INotifyPropertyChanged model in _models)
                model.PropertyChanged -= _settings_PropertyChanged;
            _models = new INotifyPropertyChanged[0];
        }

        public bool KeepAlive
        {
            get { return false; }
        }

        /// <summary>
        /// Opens the page of another category for the same controller and selects its tree node.
        /// </summary>
        protected void NavigateTo(Category category)
        {
            NavigationInfo info = new NavigationInfo
            {
                type = _myMC.NavInfo.type,
                object_id = _myMC.NavInfo.object_id,
                page_url = CategoryHelper.GetPageURIFromCategory(category)
            };
            Tree.Instance.RequestNavigate(info);
            Tree.Instance.SelectNode(CategoryHelper.GetNodeCategoryPath(category, _myMC));
        }

        /// <summary>
        /// After a read or write every value, visibility and colour of the page is refreshed.
        /// </summary>
        protected virtual void AfterReadWriteParameters()
        {
            OnPropertyChanged(string.Empty);
        }

        // The models raise their own property names, which the page's properties repeat.
        private void _settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
            OnPropertyChanged(e.PropertyName + "Color");
        }

        private void UnitsConverter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_myMC != null && !_myMC.ConnectionLost)
            {
                AfterReadWriteParameters();
            }
        }
    }
}
