using MCManager.Models;
using MCTools.Models;
using MCTools.Models.Scope;
using MCTools.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
	/// <summary>
	/// View model of the scope window of the current drive: the channel list and the polling
	/// scope that plots it.
	/// </summary>
	public class ScopeWindowViewModel : ViewModelBase
	{
		private readonly IRegionManager _regionManager;
		private MotionController _myMC;
		private NameChangedDelegate _nameChangedDelegate;
		private RadWindow _window;

		public ScopeWindowViewModel()
		{
			_regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
			string drive_name = MCManagerClass.Instance.CurrentDriveInfo.Name;
			_myMC = MCManagerClass.Instance.getOnlineMCByName(drive_name);
			Scope = new ScopeModel(_myMC);

			CloseCommand = new DelegateCommand<object>(OnClose);
			AddChannelCommand = new DelegateCommand<object>(OnAddChannel);
			PlayCommand = new DelegateCommand<object>(OnPlay);
			PauseCommand = new DelegateCommand<object>(OnPause);
			ResetCommand = new DelegateCommand<object>(OnReset);

			onDriveNameChanged("", _myMC.DisplayName);
			_nameChangedDelegate = new NameChangedDelegate(onDriveNameChanged);
			_myMC.addNameDelegate(_nameChangedDelegate);
			// Lets the drive close this window, e.g. when it goes offline.
			_myMC.ScopeCloseCommand = CloseCommand;
			_myMC.ScopeWindowOpen = true;
		}

		public ScopeModel Scope { get; private set; }

		public RadWindow Window
		{
			get { return _window; }
			set { _window = value; OnPropertyChanged("Window"); }
		}

		public string WindowHeader { get; private set; }

		public ICommand CloseCommand { get; private set; }
		public ICommand AddChannelCommand { get; private set; }
		public ICommand PlayCommand { get; private set; }
		public ICommand PauseCommand { get; private set; }
		public ICommand ResetCommand { get; private set; }

		public void OnClose(object arg)
		{
			if (Window != null)
				Window.Close();
		}

		/// <summary>
		/// The channel list goes to the dialog through the main region's context; OK puts the
		/// merged list back there, Cancel leaves the context empty and the list unchanged.
		/// </summary>
		public void OnAddChannel(object arg)
		{
			_regionManager.Regions["MainRegion"].Context = Scope.Channels;
			AddChannelWindow addChannelWindow = new AddChannelWindow();
			addChannelWindow.Owner = Window;
			addChannelWindow.ShowDialog();

			ObservableCollection<IScopeChannel> channels = _regionManager.Regions["MainRegion"].Context as ObservableCollection<IScopeChannel>;
			_regionManager.Regions["MainRegion"].Context = null;
			if (channels != null)
				Scope.Channels = channels;
		}

		public void OnPlay(object arg)
		{
			if (!Scope.Worker.IsBusy)
				Scope.Worker.RunWorkerAsync();
		}

		public void OnPause(object arg)
		{
			Scope.Worker.CancelAsync();
		}

		public void OnReset(object arg)
		{
			Scope.IsResetActive = true;
		}

		public void OnWindowClosed()
		{
			Scope.Worker.CancelAsync();
			_myMC.removeNameDelegate(_nameChangedDelegate);
			_myMC.ScopeWindowOpen = false;
		}

		private void onDriveNameChanged(string current_name, string future_name)
		{
			WindowHeader = "SCOPE: " + future_name;
			OnPropertyChanged("WindowHeader");
		}
	}
}
