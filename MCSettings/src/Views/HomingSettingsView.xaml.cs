using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using System.Diagnostics;
using MCManager;
using MCManager.Models;
using MCSettings.ViewModels;


namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for HomingSettingsView.xaml
    /// </summary>
    public partial class HomingSettingsView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// View model is created here and its PropertyChanged event drives the play button.
        /// </summary>
        private HomingSettingsViewModel _vm;



        /// <summary>
        /// Define View behavior.
        /// </summary>
        public HomingSettingsView()
        {
            InitializeComponent();


            _vm = new HomingSettingsViewModel();
            DataContext = _vm;

            // Subscribe before playback so a change of video is seen from the start.
            _vm.PropertyChanged += _vm_PropertyChanged;

            // The homing video starts playing as soon as the view is built.
            Player.Play();
        }

        /// <summary>
        /// Listen for changes to video content to corrently display start video button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new video reloads the player, so the replay button is hidden until that video
            // ends.
            if (e.PropertyName == "HomingVideo")
            {
                PlayButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Handle media end by showing icon buytton.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Playback does not loop; when it ends the play button is shown to offer a replay.
            PlayButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hides icon button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Player_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Whenever a video opens it is playing, so the play button is hidden.
            PlayButton.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Event handling for clicking over the video area..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicks on the video only restart it once playback has ended and the button is
            // visible.
            if (PlayButton.Visibility == Visibility.Visible)
            {
                // Rewind to zero first, because after MediaEnded the position sits at the end.
                Player.Position = TimeSpan.FromSeconds(0);
                Player.Play();
                PlayButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Event handling for play button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            // Shares the replay logic with a click on the video; null arguments are fine because
            // that handler does not read them.
            Canvas_MouseUp(null, null);
        }


        /// <summary>
        /// Use enter key to trigger value change.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Numeric_KeyDown(object sender, KeyEventArgs e)
        {
            // Any failure in the Enter handling is swallowed and the value is left unchanged.
            try
            {
                if (e.Key == Key.Return)
                {
                    // Empty text commits null; other text is parsed and committed on Enter.
                    if (string.IsNullOrEmpty((sender as RadNumericUpDown).ContentText))
                    {
                        (sender as RadNumericUpDown).Value = null;
                    }
                    else
                    {
                        (sender as RadNumericUpDown).Value = DataConverter.getNumericValueDouble((sender as RadNumericUpDown).ContentText);
                    }

                    (sender as RadNumericUpDown).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();

                    // Handling Enter stops it reaching other handlers.
                    e.Handled = true;
                }
            }
            catch(Exception) { }
        }

        /// <summary>
        /// Show help.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Opens the homing documentation with the shell's default handler.
            Process.Start(DocumentationLinks.sCHoming);
        }

        /// <summary>
        /// Event handler for clicking IO configuration block for Homing Watchdog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigureIO_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Jumps to I/O configuration for the homing watchdog input.
            _vm.IONavigationCommand.Execute(null);
        }

        /// <summary>
        /// Event handler for clicking Actuator configuration block for Homing Watchdog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigureActuator_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Jumps to actuator configuration for the homing watchdog.
            _vm.ActuatorNavigationCommand.Execute(null);
        }
    }


}
