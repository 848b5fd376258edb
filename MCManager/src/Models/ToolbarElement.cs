/*
 * View-model classes for toolbar items: a button, a combo box, a numeric box, a separator and a
 * text box, each implementing IToolbarElement and deriving from ViewModelBase, so bound controls
 * learn of changes through OnPropertyChanged. Every constructor writes fields directly, so initial
 * values raise no notifications and trigger no callbacks. After construction, the combo box and
 * the numeric box pass user edits on: setting SelectedItem invokes the delegate given at
 * construction, and setting Value executes the item's command with the new number. No setter
 * compares against the old value, so assigning the same value notifies again and calls back again.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// Command-driven button. Text and ToolTip have private setters, so callers change them through
    /// setText and setToolTip, which still raise the change notifications.
    /// </summary>
    public class ToolbarButton : ViewModelBase, IToolbarElement
    {
        private bool _bIsEnabled;
        private string _sName;
        private string _sText;
        private string _sImagePath;
        private string _sTooltip;
        private ICommand _toolbarCommand;
        private Visibility _visibility;

        public ToolbarButton(string sName, string sText, string sImage, string sTooltip, ICommand command)
        {
            // Starts enabled and visible whatever the state of the command.
            _bIsEnabled = true;
            _sName = sName;
            _sText = sText;
            _sImagePath = sImage;
            _sTooltip = sTooltip;
            _toolbarCommand = command;
            _visibility = Visibility.Visible;
        }

        public bool IsEnabled
        {
            get { return _bIsEnabled; }
            set
            {
                _bIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("Name");
            }
        }

        public string Text
        {
            get { return _sText; }
            private set
            {
                _sText = value;
                OnPropertyChanged("Text");
            }
        }

        public string ImagePath
        {
            get { return _sImagePath; }
            set
            {
                _sImagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        /// <summary>
        /// Read from the shared LayoutValues on every get; this class raises no notification for
        /// it, so a bound control shows a new colour only when it reads the property again.
        /// </summary>
        public Brush ForegroundIconColor
        {
            get { return LayoutValues.ToolbarIconColor; }
        }

        public string ToolTip
        {
            get { return _sTooltip; }
            private set
            {
                _sTooltip = value;
                OnPropertyChanged("ToolTip");
            }
        }

        public ICommand ToolbarCommand
        {
            get { return _toolbarCommand; }
            set { _toolbarCommand = value; OnPropertyChanged("ToolbarCommand"); }
        }

        /// <summary>
        /// Shows or hides the button independently of IsEnabled.
        /// </summary>
        public Visibility ButtonVisibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged("ButtonVisibility");
            }
        }

        /// <summary>
        /// Goes through the public ImagePath setter so that the bound image refreshes.
        /// </summary>
        public void setImage(string sImage)
        {
            ImagePath = sImage;
        }

        public void setText(string sText)
        {
            Text = sText;
        }

        public void setToolTip(string sTooltip)
        {
            ToolTip = sTooltip;
        }
    }


    /// <summary>
    /// Combo box that passes its selection, as a string, to a SelectedFunctionTypeDelegate.
    /// </summary>
    public class ToolbarCombobox : ViewModelBase, IToolbarElement
    {
        private bool _bIsEnabled;
        private string _sName;
        private int _i32Size;
        private string _sSelectedItem;
        /// <summary>
        /// The collection passed to the constructor is kept by reference, so items the caller later
        /// adds or removes appear in the combo box.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<string> _items;
        private SelectedFunctionTypeDelegate _functionTypeChanged;

        public ToolbarCombobox(string sName, System.Collections.ObjectModel.ObservableCollection<string> items, string sSelectedItem, int i32Size, SelectedFunctionTypeDelegate fChangedDelegate)
        {
            _bIsEnabled = true;
            _sName = sName;
            _i32Size = i32Size;
            _items = items;
            _sSelectedItem = sSelectedItem;
            // Adding to the null field stores the given delegate; if that argument is null, the
            // field stays null and SelectedItem skips the call.
            _functionTypeChanged += fChangedDelegate;
        }

        public bool IsEnabled
        {
            get { return _bIsEnabled; }
            set
            {
                _bIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("Name");
            }
        }

        public int Width
        {
            get { return _i32Size; }
            set
            {
                _i32Size = value;
                OnPropertyChanged("Width");
            }
        }

        public string SelectedItem
        {
            get { return _sSelectedItem; }
            set
            {
                _sSelectedItem = value;
                // Notifies bindings before the callback, so code run by the delegate already reads
                // the new value from SelectedItem.
                OnPropertyChanged("SelectedItem");
                if (_functionTypeChanged != null)
                {
                    _functionTypeChanged(value);
                }
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged("Items");
            }
        }
    }

    /// <summary>
    /// Integer spin box that passes changes to Value on to an ICommand.
    /// </summary>
    public class ToolbarNumericBox : ViewModelBase, IToolbarElement
    {
        private bool _bIsEnabled;
        private string _sName;
        private string _sLabel;
        private int _i32Value;
        private int _i32TextSize;
        private int _i32BoxSize;
        /// <summary>
        /// Bounds exposed for the bound control; the Value setter itself doesn't clamp to them, so
        /// an out-of-range assignment is stored and sent to the command unchanged.
        /// </summary>
        private int _i32Minimum;
        private int _i32Maximum;
        private ICommand _toolbarCommand;

        public ToolbarNumericBox(string sName, int i32TextSize, int i32BoxSize, string sLabel, int i32Value, int i32MinValue, int i32MaxValue, ICommand command)
        {
            _sName = sName;
            _bIsEnabled = true;
            _i32TextSize = i32TextSize;
            _i32BoxSize = i32BoxSize;
            _sLabel = sLabel;
            _i32Value = i32Value;
            _i32Minimum = i32MinValue;
            _i32Maximum = i32MaxValue;
            _toolbarCommand = command;
        }

        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("Name");
            }
        }

        public int TextWidth
        {
            get { return _i32TextSize; }
            set
            {
                _i32TextSize = value;
                OnPropertyChanged("TextWidth");
            }
        }

        public int BoxWidth
        {
            get { return _i32BoxSize; }
            set
            {
                _i32BoxSize = value;
                OnPropertyChanged("BoxWidth");
            }
        }

        public string Label
        {
            get { return _sLabel; }
            set
            {
                _sLabel = value;
                OnPropertyChanged("Label");
            }
        }

        public int Value
        {
            get { return _i32Value; }
            set
            {
                _i32Value = value;
                OnPropertyChanged("Value");
                // Runs the command with the boxed int as its parameter and doesn't consult
                // CanExecute or IsEnabled; changing Value to 5 calls Execute(5) once per
                // assignment.
                if (ToolbarCommand != null)
                {
                    ToolbarCommand.Execute(value);
                }
            }
        }

        public int MinimumValue
        {
            get { return _i32Minimum; }
            set
            {
                _i32Minimum = value;
                OnPropertyChanged("MinimumValue");
            }
        }

        public int MaximumValue
        {
            get { return _i32Maximum; }
            set
            {
                _i32Maximum = value;
                OnPropertyChanged("MaximumValue");
            }
        }

        public bool IsEnabled
        {
            get { return _bIsEnabled; }
            set
            {
                _bIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public ICommand ToolbarCommand
        {
            get { return _toolbarCommand; }
            set { _toolbarCommand = value; OnPropertyChanged("ToolbarCommand"); }
        }
    }

    /// <summary>
    /// Holds only a name and raises a notification when it changes; implementing IToolbarElement
    /// lets it share a collection typed by that interface with the other elements.
    /// </summary>
    public class ToolbarSeparator : ViewModelBase, IToolbarElement
    {
        private string _sName;

        public ToolbarSeparator(string name)
        {
            _sName = name;
        }
        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("Name");
            }
        }
    }

    public class ToolbarTextBox : ViewModelBase, IToolbarElement
    {
        private bool _bIsEnabled;
        private string _sName;
        private string _sLabel;
        private string _sValue;
        private int _i32TextSize;
        private bool _bIsReadOnly;
        /// <summary>
        /// Holds the constructor's textColor argument and backs both Color and the ForegroundColor
        /// brush.
        /// </summary>
        private Color _bckColor;
        public ToolbarTextBox(string sName, string sLabel, string sValue, int i32TextSize, bool bIsReadOnly, Color textColor)
        {
            _sName = sName;
            _bIsEnabled = true;
            _sLabel = sLabel;
            _sValue = sValue;
            _i32TextSize = i32TextSize;
            // Read-only and enabled are separate flags; the constructor always starts the box
            // enabled, and only the read-only state comes from the caller.
            _bIsReadOnly = bIsReadOnly;
            _bckColor = textColor;
        }

        public string Name
        {
            get { return _sName; }
            set
            {
                _sName = value;
                OnPropertyChanged("Name");
            }
        }

        public string Label
        {
            get { return _sLabel; }
            set
            {
                _sLabel = value;
                OnPropertyChanged("Label");
            }
        }

        public string Value
        {
            get { return _sValue; }
            set
            {
                _sValue = value;
                OnPropertyChanged("Value");
            }
        }

        public int TextWidth
        {
            get { return _i32TextSize; }
            set
            {
                _i32TextSize = value;
                OnPropertyChanged("TextWidth");
            }
        }

        public bool IsEnabled
        {
            get { return _bIsEnabled; }
            set
            {
                _bIsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public bool IsReadOnly
        {
            get { return _bIsReadOnly; }
            set
            {
                _bIsReadOnly = value;
                OnPropertyChanged("IsReadOnly");
            }
        }

        public Color Color
        {
            get { return _bckColor; }
            set
            {
                _bckColor = value;
                OnPropertyChanged("Color");
                // ForegroundColor is derived from the same field, so both names are raised to make
                // bound controls read the brush again.
                OnPropertyChanged("ForegroundColor");
            }
        }

        public Brush ForegroundColor
        {
            // Builds a new SolidColorBrush on every read instead of caching one, so it always
            // reflects the current Color.
            get { return new SolidColorBrush(_bckColor); }
        }
    }
    
}
