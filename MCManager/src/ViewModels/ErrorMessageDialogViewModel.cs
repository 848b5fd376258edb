/*
 * Presents one error-database entry in a dialog. Read-only properties turn the entry's fields into
 * display text, visibility flags, an image address and a documentation search address, and three
 * commands handle the dialog's buttons. Cancel and Retry both close the RadWindow passed as the
 * command parameter. Retry first sets isRetryButtonClicked, so the caller can read that field
 * after the dialog has closed.
 */
namespace MCManager.ViewModels
{
    using static MCManager.Models.ErrorMessagesDatabase;
    using Telerik.Windows.Controls;
    using Microsoft.Practices.Prism.Commands;
    using System.Windows.Input;
    using System.Windows;

    public class ErrorMessageDialogViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every property reads from this same
        /// entry and none raises change notification.
        /// </summary>
        private ErrorMessageEntry _errorMessage;

        /// <summary>
        /// Stays false unless OnRetry runs, so closing by Cancel or by the window frame both leave
        /// it false.
        /// </summary>
        public bool isRetryButtonClicked;

        public ErrorMessageDialogViewModel(ErrorMessageEntry errorMessage)
        {
            _errorMessage = errorMessage;
            this.isRetryButtonClicked = false;
            // These commands take a RadWindow, so the view must bind its own window as
            // CommandParameter; with a null parameter, Close throws.
            this.CancelCommand = new DelegateCommand<RadWindow>(this.OnCancel);
            this.RetryCommand = new DelegateCommand<RadWindow>(this.OnRetry);
            this.LinkClickCommand = new DelegateCommand<object>(this.OnLinkClicked);
        }

        public string Header
        {
            get
            {
                return "";
            }
        }

        public string Title
        {
            get
            {
                return _errorMessage.title; ;
            }
        }

        public string ImageSource
        {
            get
            {
                // Appends the entry id to a fixed base address, while IsImageVisible looks at
                // filename rather than id.
                return "https://errordb.example/errormessages/download/" + _errorMessage.id;
            }
        }

        public string Description
        {
            get
            {
                return _errorMessage.description;
            }
        }

        public string Link
        {
            get
            {
                // Joins drive and link with a space inside single quotes, then turns every space
                // into '+', including spaces inside the values; drive "A" and link "b c" give
                // ...'A+b+c'.
                return ("http://docs.example/dosearchsite.action?cql=siteSearch+~+'" + _errorMessage.drive + " " + _errorMessage.link + "'").Replace(' ', '+');
            }
        }

        public string LinkText
        {
            get
            {
                return _errorMessage.link_text;
            }
        }

        public Visibility IsLinkVisible
        {
            get
            {

                // Only link is checked, so a missing drive still shows the link.
                if (_errorMessage.link != "" && _errorMessage.link != null)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public Visibility IsImageVisible
        {
            get
            {

                // Only null hides the image; an empty filename still shows it.
                if (_errorMessage.filename == null)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        public ICommand CancelCommand { get; private set; }

        public void OnCancel(RadWindow window)
        {
            window.Close();
        }

        public ICommand RetryCommand { get; private set; }

        public void OnRetry(RadWindow window)
        {
            this.isRetryButtonClicked = true;
            window.Close();
        }

        public ICommand LinkClickCommand { get; private set; }

        public void OnLinkClicked(object arg)
        {
            // Hands the computed Link to the shell, which opens it with the system's default
            // handler; the command argument is ignored.
            System.Diagnostics.Process.Start(Link);
        }
    }
}
