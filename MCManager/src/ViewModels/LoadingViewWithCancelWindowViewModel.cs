/*
 * Holds the message, busy flag and window for a loading dialog whose cancel action is supplied by
 * the caller. This view model only exposes that command and does not decide what cancelling does.
 */
using System.Windows.Input;
using MCManager.Models;

namespace MCManager.ViewModels
{
    using System;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Regions;
    using CommonServiceLocator;
    using System.Windows;
    using Telerik.Windows.Controls;

    public class LoadingViewWithCancelWindowViewModel : ViewModelBase
    {
        private string _sMessage;
        private bool _bIsBusy;
        private RadWindow _window;

        public LoadingViewWithCancelWindowViewModel(string sMessage, ICommand cancelCommand)
        {
            Message = sMessage;
            // The dialog starts in the busy state; the caller clears IsBusy when the work ends.
            IsBusy = true;
            CancelCommand = cancelCommand;
        }

        public bool IsBusy
        { 
            get { return _bIsBusy; } 
            set 
            { 
                _bIsBusy = value;
                this.OnPropertyChanged("IsBusy");
            } 
        }

        public String Message 
        { 
            get { return _sMessage; } 
            set 
            { 
                _sMessage = value;
                OnPropertyChanged(() => Message);
            }
        }

        public RadWindow Window { get { return _window; } set { _window = value; OnPropertyChanged("Window"); } }

        /// <summary>
        /// The public setter lets the owner replace the cancel behaviour after construction.
        /// </summary>
        public ICommand CancelCommand { get; set; }

        public void CloseWindow()
        {
            // Window must have been set before this is called.
            this.Window.Close();
        }
    }
}
