/*
 * Backs a modal message dialog whose UserWindowType chooses the icon name and whether a Cancel
 * button appears. The caller sets the text, the checkbox captions and visibilities, the RadWindow
 * and an optional extra OK action. OK and Cancel each set the window's DialogResult and close it,
 * so Window must be assigned before either command runs.
 */
using Telerik.Windows.Controls;
using MCManager.Views;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows;

namespace MCManager.ViewModels
{
    public class UserInteractionWindowViewModel : ViewModelBase
    {
        private UserWindowType _type;
        private RadWindow _window;
        private string _sText;
        /// <summary>
        /// Checkbox captions and visibilities are set by the caller; nothing in this view model
        /// changes them.
        /// </summary>
        private string _SCheckboxText;
        private Visibility _checkboxVisibility;
        private string _SCheckbox2Text;
        private Visibility _checkbox2Visibility;

        public UserInteractionWindowViewModel(UserWindowType type)
        {
            Type = type;

            CancelCommand = new DelegateCommand<object>(this.OnCancel);
            OkCommand = new DelegateCommand<object>(this.OnOk);
        }

        public RadWindow Window
        {
            get { return _window; }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
            }
        }

        /// <summary>
        /// Changing the type re-raises Image, OkVisibility and CancelVisibility, because all three
        /// are computed from it and have no setters of their own.
        /// </summary>
        public UserWindowType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                OnPropertyChanged("Type");
                OnPropertyChanged("Image");
                OnPropertyChanged("OkVisibility");
                OnPropertyChanged("CancelVisibility");
            }
        }

        /// <summary>
        /// Returns an icon name: Error gives "exclamation-circle", Information gives "info-circle"
        /// and Exit gives "power-off". Confirm, Warning, ExitWindow and any other value give
        /// "warning".
        /// </summary>
        public string Image
        {
            get
            {
                switch (Type)
                {
                    case UserWindowType.Error:
                        return "exclamation-circle";
                    case UserWindowType.Information:
                        return "info-circle";
                    case UserWindowType.Confirm:
                    case UserWindowType.Warning:
                    default:
                        return "warning";
                    case UserWindowType.Exit:
                        return "power-off";
                    case UserWindowType.ExitWindow:
                        return "warning";
                }
            }
        }
        
        public string Text
        {
            get { return _sText; }
            set
            {
                _sText = value;
                OnPropertyChanged("Text");
            }
        }

        public string CheckboxText
        {
            get { return _SCheckboxText;}
            set
            {
                _SCheckboxText = value;
                OnPropertyChanged("CheckboxText");
            }
        }

        public Visibility CheckboxVisibility
        {
            get { return _checkboxVisibility; }
            set
            {
                _checkboxVisibility = value;
                OnPropertyChanged("CheckboxVisibility");
            }
        }

        public string Checkbox2Text
        {
            get { return _SCheckbox2Text; }
            set
            {
                _SCheckbox2Text = value;
                // This setter names the property through an expression instead of a string
                // literal.
                OnPropertyChanged(() => Checkbox2Text);
            }
        }

        public Visibility Checkbox2Visibility
        {
            get { return _checkbox2Visibility; }
            set
            {
                _checkbox2Visibility = value;
                OnPropertyChanged(() => Checkbox2Visibility);
            }
        }

        /// <summary>
        /// Every case, including the default, returns Visible, so the OK button is always shown.
        /// </summary>
        public Visibility OkVisibility
        {
            get
            {
                switch (Type)
                {
                    case UserWindowType.Confirm:
                        return Visibility.Visible;
                    case UserWindowType.Error:
                        return Visibility.Visible;
                    case UserWindowType.Information:
                        return Visibility.Visible;
                    case UserWindowType.Warning:
                        return Visibility.Visible;
                    case UserWindowType.Exit:
                        return Visibility.Visible;
                    case UserWindowType.ExitWindow:
                        return Visibility.Visible;
                    default:
                        return Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Cancel is hidden for Error, Information and Warning, and shown for Confirm, Exit,
        /// ExitWindow and any other value.
        /// </summary>
        public Visibility CancelVisibility
        {
            get
            {
                switch (Type)
                {
                    case UserWindowType.Confirm:
                        return Visibility.Visible;
                    case UserWindowType.Error:
                        return Visibility.Collapsed;
                    case UserWindowType.Information:
                        return Visibility.Collapsed;
                    case UserWindowType.Warning:
                        return Visibility.Collapsed;
                    case UserWindowType.Exit:
                        return Visibility.Visible;
                    case UserWindowType.ExitWindow:
                        return Visibility.Visible;
                    default:
                        return Visibility.Visible;
                }
            }
        }

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets DialogResult to false before closing, so the code that opened the dialog sees it as
        /// cancelled.
        /// </summary>
        public void OnCancel(object arg)
        {
            _window.DialogResult = false;
            _window.Close();
        }

        /// <summary>
        /// Optional action supplied by the caller; it has a public setter so it can be assigned
        /// after construction.
        /// </summary>
        public ICommand CustomOkCommand
        {
            get;
            set;
        }
        public ICommand OkCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs CustomOkCommand, if set, with a null parameter before closing. If that command
        /// throws, the window is not closed and DialogResult is not set to true.
        /// </summary>
        public void OnOk(object arg)
        {
            if(CustomOkCommand != null)
            {
                CustomOkCommand.Execute(null);
            }
            _window.DialogResult = true;
            _window.Close();
        }
    }
}
