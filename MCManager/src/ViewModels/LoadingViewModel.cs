/*
 * Holds the message text, busy flag and hosting RadWindow for a simple loading view, with a close
 * command that closes that window when one is attached.
 */
using MCManager.Models;
using System;
using System.Windows;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;

using MCLIB_NET;
using MCManager.ViewModels;
using MCManager.Models.Enums;
using System.Windows.Controls;

namespace MCManager.ViewModels
{
    public class LoadingViewModel : ViewModelBase
    {
        private string _message;
        private bool _isBusy;
        private RadWindow _window;

        public LoadingViewModel()
        {
            // Default message shown until a caller replaces it.
            _message = "Loading...";
            this.CloseCommand = new DelegateCommand<object>(this.OnClose);
        }

        public RadWindow Window { get { return _window; } set { _window = value; OnPropertyChanged("Window"); } }

        public String Message
        { 
            get { return _message; } 
            set { _message = value; 
                  OnPropertyChanged(() => Message);      
            } 
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Computed from _isBusy on each read: Hidden while busy, Visible otherwise. Hidden keeps
        /// the message's layout space, so surrounding content does not shift.
        /// </summary>
        public Visibility MessageVisibility
        {
            get
            {
                if (_isBusy)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

        #region Close Command

        public ICommand CloseCommand { get; private set; }

        public void OnClose(object arg)
        {
            // Guarded so the command does nothing when no window has been attached yet.
            if (_window != null)
            {
                _window.Close();
            }
        }

        #endregion
    }
}
