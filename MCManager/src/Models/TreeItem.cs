/*
 * A bindable node of a navigation tree. It holds a label, navigation data (object id, page url and
 * controller type), child nodes, selection and expansion state, icons, the visibility of the read,
 * write and not-synced markers, and an optional category. Several getters are computed from other
 * state. Setters therefore raise change notifications for those dependent properties too
 * (DisplayName, IconName, TextColor, WriteCategoryText), so bound views refresh together.
 */
using MCManager.Models.Controls;
using MCManager.ViewModels.ViewHelpers;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCManager.Models
{

    public class TreeItem : ViewModelBase, ITreeItem
    {
        private string _label;
        private NavigationInfo _navInfo;
        private string _iconName;
        private string _iconNameSelected;
        private short _position;
        private bool _isSelected;
        private bool _isExpanded;
        private ObservableCollection<ITreeItem> _items;
        private Visibility _notSyncImageVisibility;
        private Visibility _readImageVisibility;
        private Visibility _writeImageVisibility;
        private Category? _category;
        private string _resumeText;

        /// <summary>
        /// The navigation info is filled in field by field. _iconName stays null until IconName is
        /// set. The selected icon defaults to a fixed image path resolved through
        /// ResourceNames.ImageConverter.
        /// </summary>
        public TreeItem(string id, string label, MotionControllerType type, string url, Category? category)
        {
            _label = label;
            _navInfo.object_id = id;
            _navInfo.page_url = url;
            _navInfo.type = type;
            _items = new ObservableCollection<ITreeItem>();
            _isSelected = false;
            _isExpanded = false;
            _iconNameSelected = (string)ResourceNames.ImageConverter.Convert(null, null, "panic_24.png", null);
            _notSyncImageVisibility = Visibility.Collapsed;
            _readImageVisibility  = Visibility.Collapsed;
            _writeImageVisibility = Visibility.Collapsed;
            _category = category;
            _resumeText = string.Empty;
        }

        /// <summary>
        /// Copies the display and state values of another node but starts with a new, empty Items
        /// collection, so its children are not carried over. It reads _iconName directly rather
        /// than IconName, because that getter would return the selected icon when the source node
        /// is selected.
        /// </summary>
        public TreeItem(TreeItem item)
        {
            _label = item._label;
            _navInfo = item.NavInfo;
            _items = new ObservableCollection<ITreeItem>();
            _iconName = item._iconName;
            _iconNameSelected = item._iconNameSelected;
            _position = item._position;
            _isSelected = item.IsSelected;
            _isExpanded = item.IsExpanded;
            _notSyncImageVisibility = item.NotSyncImageVisibility;
            _readImageVisibility = item.ReadImageVisibility;
            _writeImageVisibility = item.WriteImageVisibility;
            _category = item._category;
            _resumeText = item._resumeText;
        }

        #region Public Properties
        public string Name
        {
            get { return _label; }
            set
            {
                // DisplayName reads the same _label, so both notifications are raised.
                _label = value;
                OnPropertyChanged(() => Name);
                OnPropertyChanged(() => DisplayName);
            }
        }

        public string DisplayName
        {
            get { return _label; }
        }

        public string ObjectId
        {
            get { return _navInfo.object_id; }
            set
            {
                // Rebuilds the navigation info with only the id changed, keeping the url and type.
                // Because this goes through the NavInfo setter, a "NavInfo" notification is raised
                // before "ObjectId".
                NavInfo = new NavigationInfo() { object_id = value, page_url = _navInfo.page_url, type = _navInfo.type };
                OnPropertyChanged("ObjectId");
            }
        }

        public NavigationInfo NavInfo
        {
            get { return _navInfo; }
            set
            {
                _navInfo = value;
                OnPropertyChanged("NavInfo");
            }
        }

        public ObservableCollection<ITreeItem> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }

        public string IconName
        {
            get
            {
                // A selected node shows its selected icon. For this reason, IsSelected raises
                // IconName when it changes.
                if (IsSelected) return _iconNameSelected;
                return _iconName;
            }
            set
            {
                _iconName = value;
                OnPropertyChanged("IconName");
            }
        }
        public string IconNameSelected
        {
            get { return _iconNameSelected; }
            set
            {
                _iconNameSelected = value;
                OnPropertyChanged("IconNameSelected");
            }
        }

        public Visibility NotSyncImageVisibility
        {
            get { return _notSyncImageVisibility; }
            set
            {
                _notSyncImageVisibility = value;
                // WriteCategoryText switches its wording on this visibility, so the text binding
                // is refreshed as well.
                OnPropertyChanged(() => NotSyncImageVisibility);
                OnPropertyChanged(() => WriteCategoryText);
            }
        }
        public Visibility ReadImageVisibility
        {
            get { return _readImageVisibility; }
            set 
            {
                _readImageVisibility = value;
                OnPropertyChanged(() => ReadImageVisibility);
            }
        }
        public Visibility WriteImageVisibility
        {
            get { return _writeImageVisibility; }
            set 
            {
                _writeImageVisibility = value;
                OnPropertyChanged(() => WriteImageVisibility);
                OnPropertyChanged(() => WriteCategoryText);
            }
        }

        public short Position
        {
            get { return _position; }
            set
            {
                _position = value;
                OnPropertyChanged("Position");
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // IconName and TextColor are both derived from IsSelected and have no setter that
                // would notify on their own.
                OnPropertyChanged("IsSelected");
                OnPropertyChanged("IconName");
                OnPropertyChanged("TextColor");
            }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }
        
        public SolidColorBrush TextColor
        {
            get
            {
                 // A selected node gets a green brush parsed from its hex string, and an
                 // unselected node gets white. A new brush is created on every read.
                 if (IsSelected) return (SolidColorBrush)new BrushConverter().ConvertFrom("#85C000"); 

                 return new SolidColorBrush(Colors.White);
            }
        }

        public Category? AssociatedCategory
        {
            get
            {
                return _category;
            }
            set
            {
                _category = value;
                OnPropertyChanged(() => AssociatedCategory);
            }
        }

        public string ReadCategoryText
        {
            get
            {
                // For example, with no category this yields "Read  parameters from Drive", with an
                // empty string where the category description would go.
                return "Read " + (AssociatedCategory != null ? AssociatedCategory.Value.GetLocalizedDescription() : string.Empty) + " parameters from Drive";
            }
        }

        public string WriteCategoryText
        {
            get
            {
                string retVal;
                // While the not-synced marker is shown, the text is a generic write message, then
                // a line break, then ResumeText. Otherwise it names the category, using its
                // localized description.
                if (NotSyncImageVisibility == Visibility.Visible)
                    retVal = "Write parameters to Drive." + System.Environment.NewLine + ResumeText;
                else
                    retVal = "Write " + ((AssociatedCategory != null) ? AssociatedCategory.Value.GetLocalizedDescription() : string.Empty) + " modified parameters to Drive";
                return retVal;
            }
        }

        public string ResumeText
        {
            get { return _resumeText; }
            set
            {
                _resumeText = value;
                OnPropertyChanged("ResumeText");
            }
        }
    }
    #endregion
}
