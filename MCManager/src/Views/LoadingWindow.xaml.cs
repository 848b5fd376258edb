/*
 * Shows a loading window that cannot be closed from its title bar, with a wait cursor for its
 * whole life, and runs an optional start action from its Loaded handler. Callers set the view
 * model with setDataContext and the work with SetStartAction before the window loads. An action
 * set after loading is not run by the handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCManager.ViewModels;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for LoadingWindow.xaml
    /// </summary>
    public partial class LoadingWindow : RadWindow
    {
        private LoadingViewModel _vm;
        private Action _startAction;

		public LoadingWindow()
        {
            InitializeComponent();
            CanClose = false;
            _startAction = null;
			// This cursor override applies to the whole application and stays until OnClosed
			// resets it.
			Mouse.OverrideCursor = Cursors.Wait;
        }
        public void setDataContext(LoadingViewModel vm) {
			_vm = vm;
			this.DataContext = _vm;
			_vm.Window = this;
		}
		
		public void SetStartAction(Action startAction)
        {
            _startAction = startAction;
        }

        protected override void OnClosed(WindowClosedEventArgs args)
        {
            base.OnClosed(args);
			Mouse.OverrideCursor = null;
		}

		private void LoadingViewWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_startAction != null)
                _startAction();
        }
    }
}
