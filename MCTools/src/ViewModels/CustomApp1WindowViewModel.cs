/*
 * Hosts the custom app configured under the custom_app_1 key in a Telerik RadWindow, links it to
 * the online motion controller that matches the current drive, and keeps the window's geometry
 * between sessions. The constructor resolves the app and the controller, then reads the saved
 * settings file into the geometry fields. Setting Window applies those fields, starts tracking
 * size, position and state changes, and shows and loads the app. OnWindowClosed writes the fields
 * back, followed by the app's own data, and unloads the app; a name-change delegate keeps the
 * header in step with the controller's name.
 */
using System;
using Unity;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.IO.IsolatedStorage;
using MCManager.Models;
using MCLocalization;
using MCTools.Models;


namespace MCTools.ViewModels
{
    public class CustomApp1WindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept in per-user, per-assembly isolated storage: five window lines (width, height, left,
        /// top, state), then whatever the custom app writes.
        /// </summary>
        private const string CUSTOM_APP_SETTINGS_FILE_NAME = "SettingsCustomApp1_01.txt";

        private readonly IRegionManager _regionManager;
        private MotionController _myMC;
        private NameChangedDelegate _nameChangedDelegate;
        private RadWindow _window;

        private ICustomApp _iCustomApp;

        double _windowWidth;
        double _windowHeight;
        /// <summary>
        /// Null means no saved or tracked position, which makes OnWindowLoad center the window
        /// instead of restoring it.
        /// </summary>
        double? _windowLeft;
        double? _windowTop;
        WindowState _windowState;

        public CustomApp1WindowViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            _windowLeft = null;
            _windowTop = null;

            // Create the close command for this view
            CloseCommand = new DelegateCommand<object>(OnClose);

            // The same key is read again in onDriveNameChanged to build the header prefix.
            string custom_app_key = (string)ConfigParametersManager.Instance.GetValue("custom_app_1");

            _iCustomApp = CustomAppsLoader.GetCustomAppFromKey(custom_app_key);

            string current_drive_name = MCManagerClass.Instance.CurrentDriveInfo.Name;
            _myMC = MCManagerClass.Instance.getOnlineMCByName(current_drive_name);
            // Monitor the MC name
            onDriveNameChanged("", (_myMC != null ? _myMC.DisplayName : current_drive_name));


            // With no matching online controller, the app gets no controller, no name delegate is
            // registered and the open flag is never set.
            if (_myMC != null)
            {
                _myMC.CustomApp1WindowOpen = true;
                _nameChangedDelegate = new NameChangedDelegate(onDriveNameChanged);
                _myMC.addNameDelegate(_nameChangedDelegate);
                // Lets the controller side close this window through the same command the view
                // uses.
                _myMC.CustomApp1CloseCommand = CloseCommand;
                _iCustomApp.SetMotionController(_myMC);
            }

            try
            {
                // Must run here, before Window is assigned, because OnWindowLoad reads the fields
                // this fills.
                LoadWindowConfiguration();
            }
            catch (Exception ex)
            {
                MCManagerClass.ShowError("Error initializing Window: " + ex.Message);
            }
        }

        // RadWindow  //

        public RadWindow Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
                OnPropertyChanged("Window");
                // Each assignment runs OnWindowLoad, which applies the geometry, subscribes the
                // tracking handlers and loads the app.
                OnWindowLoad();
            }
        }

        public string WindowHeader { get; set; }

        private void OnWindowLoad()
        {
            // Initialize window state
            if (_windowLeft.HasValue && _windowTop.HasValue)
            {
                // Saved width and height are applied only together with a full position; if either
                // coordinate is missing, the saved size is ignored and the window is centered.
                Window.Width = _windowWidth;
                Window.Height = _windowHeight;
                Window.Left = _windowLeft.Value;
                Window.Top = _windowTop.Value;
                Window.WindowState = _windowState;
            }
            else
            {
                Window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                Window.WindowState = WindowState.Normal;
            }

            Window.SizeChanged += new SizeChangedEventHandler(Window_SizeChanged);
            Window.LocationChanged += new EventHandler(Window_LocationChanged);
            Window.WindowStateChanged += new EventHandler(Window_WindowStateChanged);

            // Show the custom app as the window content
            Window.Content = _iCustomApp;
            // Load is called after the app is set as the window content.
            _iCustomApp.Load();
        }

        // Keep track of window state

        void Window_WindowStateChanged(object sender, EventArgs e)
        {
            // Only the last non-minimized state is kept, so a reopened window is not restored
            // minimized.
            if (Window.WindowState != WindowState.Minimized)
                // Do not save changes caused by minimizing the window.
                _windowState = Window.WindowState;
        }

        void Window_LocationChanged(object sender, EventArgs e)
        {
            if (Window.WindowState != WindowState.Minimized)
            {
                // Do not save changes caused by minimizing the window.
                _windowLeft = Window.Left;
                _windowTop = Window.Top;
            }
        }

        void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Window.WindowState != WindowState.Minimized)
            {
                // Only the dimension that changed is updated; dragging just the right edge changes
                // _windowWidth alone.
                if (e.HeightChanged)
                    _windowHeight = e.NewSize.Height;
                if (e.WidthChanged)
                    _windowWidth = e.NewSize.Width;
            }
        }

        // Update our settings when the window is closed
        public void OnWindowClosed()
        {
            try
            {
                // Saving runs first, so the app's SaveConfiguration is called before its Unload.
                SaveWindowConfiguration();
                if (_iCustomApp != null)
                {
                    _iCustomApp.Unload();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported only while a controller is attached and still connected;
                // otherwise they are dropped.
                if (_myMC != null && !_myMC.ConnectionLost)
                {
                    MCManagerClass.ShowError(ex.Message);
                }
            }

            // Runs even when saving or unloading failed, so the controller's open flag is always
            // cleared.
            if (_myMC != null)
            {
                // Notify window is closed
                _myMC.CustomApp1WindowOpen = false;
            }
        }

        // Monitor MC Drive name
        private void onDriveNameChanged(string current_name, string future_name)
        {
            string custom_app_key = (string)ConfigParametersManager.Instance.GetValue("custom_app_1");
            WindowHeader = CustomAppsLoader.GetWindowHeaderTextFromKey(custom_app_key) + future_name;
            OnPropertyChanged("WindowHeader");
        }

        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Does nothing until Window has been set.
        /// </summary>
        public void OnClose(object arg)
        {
            if (Window != null)
            {
                Window.Close();
            }
        }

        public void SaveWindowConfiguration()
        {
            try
            {
                // In here, we save any information needed.
                IsolatedStorageFile dataFile = IsolatedStorageFile.GetUserStoreForAssembly();
                // FileMode.Create truncates any earlier file, so every save rewrites the whole
                // layout.
                StreamWriter dataWriter = new StreamWriter(new IsolatedStorageFileStream(CUSTOM_APP_SETTINGS_FILE_NAME, FileMode.Create, dataFile));

                // Save the window configuration
                dataWriter.WriteLine(_windowWidth);
                dataWriter.WriteLine(_windowHeight);
                // An empty line is written when the window never moved and no position was loaded.
                dataWriter.WriteLine(_windowLeft);
                dataWriter.WriteLine(_windowTop);
                // Stored as a number; LoadWindowConfiguration reads it back with short.Parse and
                // casts it.
                dataWriter.WriteLine((short)_windowState);

                // The app's data follows the five window lines on the same writer, so its
                // LoadConfiguration must read in the same order.
                _iCustomApp.SaveConfiguration(dataWriter);

                dataWriter.Flush();
                dataWriter.Close();
            }
            catch
            {
            }
        }

        private void LoadWindowConfiguration()
        {
            StreamReader dataReader = null;
            try
            {
                // In here, we load the data saved.
                IsolatedStorageFile dataFile = IsolatedStorageFile.GetUserStoreForAssembly();
                // FileMode.Open throws when no file exists yet; the catch below swallows it, and
                // the null position then centers the window.
                dataReader = new StreamReader(new IsolatedStorageFileStream(CUSTOM_APP_SETTINGS_FILE_NAME, FileMode.Open, dataFile));

                // If a parse throws partway, fields already read keep their new values and the
                // rest keep their defaults.
                if (dataReader != null)
                {
                    // Load the window configuration

                    _windowWidth = double.Parse(dataReader.ReadLine());
                    _windowHeight = double.Parse(dataReader.ReadLine());
                    // For lines "1024", "768", "", "", "0", width is 1024, height 768, both
                    // coordinates null, and the state is Normal, so the window opens centered.
                    _windowLeft = ParseOptionalDouble(dataReader.ReadLine());
                    _windowTop = ParseOptionalDouble(dataReader.ReadLine());
                    _windowState = (WindowState)short.Parse(dataReader.ReadLine());
                    
                    // The reader is now positioned just after the fifth line, where the app's own
                    // data begins.
                    _iCustomApp.LoadConfiguration(dataReader);
                }
            }
            catch
            {
            }
            finally
            {
                // Closing the StreamReader also closes the isolated storage stream beneath it.
                if (dataReader != null)
                    dataReader.Close();
            }
        }

        private static double? ParseOptionalDouble(string text)
        {
            // An empty line is what WriteLine produces for a null position; ReadLine returns null
            // at end of file, and both map to null.
            if (string.IsNullOrEmpty(text))
                return null;
            return double.Parse(text);
        }
    }
}
