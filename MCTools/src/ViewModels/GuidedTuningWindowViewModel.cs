/*
 * Loads the guided tuning custom app. When the current drive is online, the window hands the app
 * the controller, marks the tuning window open on it, keeps the header current through name
 * changes and gives the controller the close command. Setting Window shows and loads the app, and
 * OnWindowClosed unloads it and undoes the drive registrations.
 */
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
	/// <summary>
	/// View model of the modal tune window: hosts the guided tuning custom app for the current
	/// online drive and lets the drive close it.
	/// </summary>
	public class GuidedTuningWindowViewModel : ViewModelBase
	{
		private const string GUIDED_TUNING_KEY = "guided_tuning";

		private MotionController _myMC;
		private NameChangedDelegate _nameChangedDelegate;
		private RadWindow _window;
		private ICustomApp _iCustomApp;

		public GuidedTuningWindowViewModel()
		{
			CloseCommand = new DelegateCommand<object>(OnClose);

			_iCustomApp = CustomAppsLoader.GetCustomAppFromKey(GUIDED_TUNING_KEY);

			string current_drive_name = MCManagerClass.Instance.CurrentDriveInfo.Name;
			_myMC = MCManagerClass.Instance.getOnlineMCByName(current_drive_name);
			// Sets the header once before any delegate exists; an offline drive shows its stored
			// name.
			onDriveNameChanged("", (_myMC != null ? _myMC.DisplayName : current_drive_name));

			if (_myMC != null)
			{
				_myMC.GuidedTuningWindowOpen = true;
				_nameChangedDelegate = new NameChangedDelegate(onDriveNameChanged);
				_myMC.addNameDelegate(_nameChangedDelegate);
				// Lets the controller close this window through the same command as the close
				// button.
				_myMC.GuidedTuningCloseCommand = CloseCommand;
				_iCustomApp.SetMotionController(_myMC);
			}
		}

		public string WindowHeader { get; private set; }

		/// <summary>
		/// Setting the window shows the tuning app as its content and loads it.
		/// </summary>
		public RadWindow Window
		{
			get { return _window; }
			set
			{
				_window = value;
				OnPropertyChanged("Window");
				// Window must be non-null here, and the app is loaded each time Window is set.
				Window.Content = _iCustomApp;
				_iCustomApp.Load();
			}
		}

		public ICommand CloseCommand { get; private set; }

		public void OnClose(object arg)
		{
			if (Window != null)
				Window.Close();
		}

		public void OnWindowClosed()
		{
			try
			{
				_iCustomApp.Unload();
			}
			catch (Exception ex)
			{
				// Unload errors are shown only while the connection is up; after a lost connection
				// they are swallowed.
				if (_myMC != null && !_myMC.ConnectionLost)
					MCManagerClass.ShowError(ex.Message);
			}

			// Runs even when Unload throws, so for an online drive the name delegate is removed
			// and the open flag cleared in every case.
			if (_myMC != null)
			{
				_myMC.removeNameDelegate(_nameChangedDelegate);
				_myMC.GuidedTuningWindowOpen = false;
			}
		}

		private void onDriveNameChanged(string current_name, string future_name)
		{
			// The current name is ignored; the header is rebuilt from the app's header text and
			// the new name.
			WindowHeader = CustomAppsLoader.GetWindowHeaderTextFromKey(GUIDED_TUNING_KEY) + future_name;
			OnPropertyChanged("WindowHeader");
		}
	}
}
