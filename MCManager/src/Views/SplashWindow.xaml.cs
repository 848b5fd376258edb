using System;
using System.Windows;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for SplashWindow.xaml: shown while the first drive scan runs at start,
    /// before the main window appears.
    /// </summary>
    public partial class SplashWindow : Window
    {
        private Action _startAction;

        public SplashWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The action runs once the splash has been drawn, so the scan starts with it on screen.
        /// </summary>
        public void SetStartAction(Action startAction)
        {
            _startAction = startAction;
        }

        public void CloseSplashWindow()
        {
            Close();
        }

        private void SplashWindow_ContentRendered(object sender, EventArgs e)
        {
            if (_startAction != null)
                _startAction();
        }
    }
}
