using MCManager.Models;
using MCManager.Views;
using Microsoft.Practices.Prism.Commands;
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using System.Xml.Serialization;
using System.Xaml;
using System.ComponentModel;
using MCManager;

namespace MotionLab
{
    public class ShellViewModel : ViewModelBase
    {
        private bool _vUpdateVisibility;
        private RadDocking radDocking;
        private BackgroundWorker _bWorkerCheckForUpdates;        

        public ShellViewModel(RadWindow window)
        {
            MCManagerClass.Instance.MainWindow = window;
            this.UpdateWindowCommand = new DelegateCommand<object>(OnUpdateWindow);
            #if (!DEBUG_BETA && !DEBUG)
            _bWorkerCheckForUpdates = new BackgroundWorker();
            _bWorkerCheckForUpdates.DoWork += new DoWorkEventHandler(WorkerCheckForUpdates);
            _bWorkerCheckForUpdates.WorkerSupportsCancellation = true;
            
            _vUpdateVisibility = false;

            ConfigurationManager.Instance.OnConfigurationChange += updater_OnConfigurationChange;
            #endif
        }

        private void WorkerCheckForUpdates(object sender, DoWorkEventArgs e)
        {
            #if (!DEBUG_BETA && !DEBUG)
                if (UpdatesManager.Instance.IsUpdaterAvailable() && UpdatesManager.Instance.IsNewVersionAvailable())
                {
                    UpdateVisibility = true;
                }

                DriveInformationDatabase.Instance.Update();
                ErrorMessagesDatabase.Instance.Update();
                MotorDatabase.Instance.Update();
                TooltipsDatabase.Instance.Update();
            #endif
        }

        public RadDocking Dock
        {
            get { return radDocking; }
            set
            {
                radDocking = value;
                OnPropertyChanged("Dock");
                onLoad(null);
            }
        }

        public bool UpdateVisibility
        {
            get { return Convert.ToBoolean(ConfigurationManager.Instance.GetValue("VersionUpdaterEnabled")) && _vUpdateVisibility; }
            set
            {
                _vUpdateVisibility = value;
                OnPropertyChanged("UpdateVisibility");
            }
        }

        public void onLoad(object arg)
        {
			try
			{
				using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly())
				{
					using (IsolatedStorageFileStream stream = storageFile.OpenFile("MainDocking_Layout24.xml", FileMode.Open))
					{
                        radDocking.LoadLayout(stream);
					}
				}
			}
			catch (Exception) { }

            #if (!DEBUG_BETA && !DEBUG)
            try
            {
                _bWorkerCheckForUpdates.RunWorkerAsync();
            }
            catch (Exception e)
            {
            }
            #endif
        }
        public bool onWindowClosed()
        {
            try
            {
                using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    using (IsolatedStorageFileStream stream = storageFile.OpenFile("MainDocking_Layout24.xml", FileMode.Create))
                    {
                        radDocking.SaveLayout(stream);

                        stream.Seek(0, SeekOrigin.Begin);
                        StreamReader reader = new StreamReader(stream);
                        string result = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
                try
                {
                    using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForAssembly())
                    {
                        storageFile.DeleteFile("MainDocking_Layout24.xml");
                    }
                }
                catch { }
            }
            return MCManagerClass.Instance.removeAllControllers();
        }

        public ICommand UpdateWindowCommand { get; private set; }
        public void OnUpdateWindow(object arg)
        {
            UpdateVersionWindow updaterWindow = new UpdateVersionWindow();
            updaterWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            updaterWindow.Owner = System.Windows.Window.GetWindow(System.Windows.Application.Current.MainWindow);
            updaterWindow.ShowDialog();
        }

        private void updater_OnConfigurationChange()
        {
            try
            {
                if (!_bWorkerCheckForUpdates.IsBusy)
                {
                        _bWorkerCheckForUpdates.RunWorkerAsync();
                }
            }
            catch (Exception e)
            {
            }
        }
    }
}
