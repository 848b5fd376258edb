/*
 * Code-behind for a fixed-size Telerik message window without minimize or maximize buttons. The
 * constructor fills a view model with the message and up to two optional checkbox captions, then
 * binds it. Callers can then resize the window, supply a custom OK command that is stored on the
 * view model, and read or set the checkbox states on the controls themselves.
 */
using MCManager.ViewModels;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;


namespace MCManager.Views
{
    public partial class UserInteractionWindow : RadWindow
    {
        private UserInteractionWindowViewModel _vm;

        public UserInteractionWindow(UserWindowType type, string sHeader, string sMessage, string checkboxText = "", string checkbox2Text = "")
        {
            InitializeComponent();

            _vm = new UserInteractionWindowViewModel(type); 
            _vm.Text = sMessage;
            _vm.Window = this;
            _vm.CheckboxText = checkboxText;
            _vm.Checkbox2Text = checkbox2Text;

            // An empty caption, the default, collapses its checkbox. A null caption is not equal
            // to "", so it leaves the checkbox visible.
            _vm.CheckboxVisibility = checkboxText != "" ? Visibility.Visible : Visibility.Collapsed;
            _vm.Checkbox2Visibility = checkbox2Text != "" ? Visibility.Visible : Visibility.Collapsed;

            Header = sHeader;
            
            HideMaximizeButton = true;
            HideMinimizeButton = true;
            CanClose = true;
            
            ResizeMode = ResizeMode.NoResize;

            // Each side is capped at 600. The WindowHeight and WindowWidth setters raise the cap
            // when asked for more, so setting WindowHeight to 800 lifts MaxHeight to 800.
            MaxWidth = 600;
            MaxHeight = 600;

            DataContext = _vm;

            // Set Focus at "OK" button
            FocusManager.SetFocusedElement(this, OkButton);
        }

        public double WindowHeight
        {
            get { return this.Height; }
            set
            {
                this.Height = value;
                if (this.MaxHeight < this.Height)
                {
                    this.MaxHeight = this.Height;
                }
            }
        }

        public double WindowWidth
        {
            get { return this.Width; }
            set
            {
                this.Width = value;
                if (this.MaxWidth < this.Width)
                {
                    this.MaxWidth = this.Width;
                }
            }
        }

        public ICommand CustomOkCommand
        {
            get { return _vm.CustomOkCommand;  }
            set { _vm.CustomOkCommand = value; }
        }

        public bool IsCheckboxChecked
        {
            // Reads the control directly rather than the view model, and expects IsChecked never
            // to be in its null, indeterminate state.
            get { return customCheckbox.IsChecked.Value; }
            set { customCheckbox.IsChecked = value; }
        }

        public bool IsCheckbox2Checked
        {
            get { return customCheckbox2.IsChecked.Value; }
            set { customCheckbox2.IsChecked = value; }
        }

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            base.OnPreviewClosed(args);
        }
    }
}
