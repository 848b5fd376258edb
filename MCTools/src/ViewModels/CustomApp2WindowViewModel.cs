using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
	/// <summary>
	/// View model of the modal window that hosts the custom app named by the "custom_app_2"
	/// setting. The app gets the current online drive, if any.
	/// </summary>
	public class CustomApp2WindowViewModel : ViewModelBase
	{
		private MotionController _myMC;
		private RadWindow _window;
		private ICustomApp _iCustomApp;

		public CustomApp2WindowViewModel()
		{
			CloseCommand = new DelegateCommand<object>(OnClose);

			string custom_app_key = (string)ConfigParametersManager.Instance.GetValue("custom_app_2");
			_iCustomApp = CustomAppsLoader.GetCustomAppFromKey(custom_app_key);

			string current_drive_name = MCManagerClass.Instance.CurrentDriveInfo.Name;
			_myMC = MCManagerClass.Instance.getOnlineMCByName(current_drive_name);
			WindowHeader = CustomAppsLoader.GetWindowHeaderTextFromKey(custom_app_key) + (_myMC != null ? _myMC.DisplayName : current_drive_name);

			if (_myMC != null)
				_iCustomApp.SetMotionController(_myMC);
		}

		public string WindowHeader { get; private set; }

		/// <summary>
		/// Setting the window shows the custom app as its content and loads it.
		/// </summary>
		public RadWindow Window
		{
			get { return _window; }
			set
			{
				_window = value;
				OnPropertyChanged("Window");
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
				if (_myMC != null && !_myMC.ConnectionLost)
					MCManagerClass.ShowError(ex.Message);
			}
		}
	}
}
