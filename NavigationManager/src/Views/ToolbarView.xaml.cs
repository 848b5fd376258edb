/*
 * Code-behind for the toolbar, bound to the Toolbar singleton. Each clicked button, whether from
 * the bar or from its settings menu, goes through one shared action. That action opens a named
 * tool window for the toolbar's current drive when the button name is known, and otherwise runs
 * the button's own command. The same action is handed to the Toolbar for simulated clicks, so the
 * model has that callback only after a view is constructed. A key handler also commits numeric
 * input on Enter.
 */
using MCManager.Models;
using NavigationManager.Models;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace NavigationManager.Views
{
    /// <summary>
    /// Interaction logic for ToolbarView.xaml
    /// </summary>
    public partial class ToolbarView : UserControl
    {
        public ToolbarView()
        {
            InitializeComponent();
            DataContext = Toolbar.Instance;

            //Funktion für eigene Toolbaritems fest angeben
            _toolbarButtonAction = ( ( toolbarItem ) =>
            {
                // Dispatch matches the button's Name exactly. For example, a button named
                // "MotionButton" opens the MOVE window for CurrentDrive, read at click time.
                switch ( toolbarItem.Name )
                {
                    case "ScopeButton":
                        WindowsManager.Instance.createWindow( "SCOPE", Toolbar.Instance.CurrentDrive );

                        break;
                    case "MotionButton":
                        WindowsManager.Instance.createWindow( "MOVE", Toolbar.Instance.CurrentDrive );

                        break;
                    case "ComposerButton":
                        WindowsManager.Instance.createWindow( "COMPOSER", Toolbar.Instance.CurrentDrive );

                        break;
                    case "UnitsButton":
                        WindowsManager.Instance.createWindow( "UNITSCONVERTER", Toolbar.Instance.CurrentDrive );

                        break;
                    case "GuidedTuningButton":
                        WindowsManager.Instance.createWindow( "TUNE", Toolbar.Instance.CurrentDrive );

                        break;
                    case "OptionsButton":
                        WindowsManager.Instance.createWindow( "OPTIONS", Toolbar.Instance.CurrentDrive );

                        break;
                    case "ParametersButton":
                        WindowsManager.Instance.createWindow( "PARAMETERS", Toolbar.Instance.CurrentDrive );

                        break;
                    case "SensorlessButton":
                        WindowsManager.Instance.createWindow( "SENSORLESS", Toolbar.Instance.CurrentDrive );

                        break;
                    case "CustomApp1Button":
                        WindowsManager.Instance.createWindow( "CUSTOMAPP1", Toolbar.Instance.CurrentDrive );

                        break;
                    case "CustomApp2Button":
                        WindowsManager.Instance.createWindow( "CUSTOMAPP2", Toolbar.Instance.CurrentDrive );

                        break;
                    default:
                        // Unlisted names fall back to the button's command, executed with a null
                        // parameter. A button with neither a listed name nor a command does
                        // nothing.
                        if ( toolbarItem.ToolbarCommand != null )
                        {
                            toolbarItem.ToolbarCommand.Execute( null );
                        }

                        break;

                }
            } );
            Toolbar.Instance.SetSimulateToolbarItemClickCallback( _toolbarButtonAction );
        }

        private void ToolbarButton_Click( object sender, RoutedEventArgs e )
        {
            // The clicked Button's Tag must hold its ToolbarButton, or the cast throws. The
            // settings handler below relies on the same Tag convention for its RadMenuItem.
            ToolbarButton tb = (ToolbarButton)( (Button)sender ).Tag;
            _toolbarButtonAction( tb );
        }

        private void ToolbarSettingsButton_Click( object sender, RoutedEventArgs e )
        {
            ToolbarButton tb = (ToolbarButton)( (RadMenuItem)sender ).Tag;
            _toolbarButtonAction( tb );
        }


        //Vorhandene Funktionen
        void btn_Click( object sender, RoutedEventArgs e )
        {
            popup.Visibility = Visibility.Visible;
            popup.IsOpen = true;
        }

        private void Numeric_KeyDown( object sender, KeyEventArgs e )
        {
            try
            {
                if ( e.Key == Key.Return )
                {

                    if ( string.IsNullOrEmpty( ( sender as RadNumericUpDown ).ContentText ) )
                    {
                        ( sender as RadNumericUpDown ).Value = null;
                    }
                    else
                    {
                        ( sender as RadNumericUpDown ).Value = Convert.ToDouble( ( sender as RadNumericUpDown ).ContentText );
                    }

                    ( (RadNumericUpDown)sender ).ChildrenOfType<TextBox>().FirstOrDefault().SelectAll();
                    e.Handled = true;
                }
            }
            catch ( Exception )
            {
                // A failure such as text that is not a number is swallowed before the value is
                // set, and the key stays unhandled.
                return;
            }
        }

        /// <summary>
        /// Set once in the constructor and called by both click handlers and by the Toolbar's
        /// simulate callback.
        /// </summary>
        private Action<ToolbarButton> _toolbarButtonAction;
    }
}
