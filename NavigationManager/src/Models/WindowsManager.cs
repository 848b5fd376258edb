/*
 * Opens the application's tool windows and keeps one shared dictionary of Telerik RadWindow
 * objects, keyed by a window type string joined to a controller name. createWindow either builds
 * the window for a type, or restores and raises a stored window that is still open. For most types
 * it first looks up the named MotionController and registers two callbacks on it. Those callbacks
 * change the dictionary later: a rename moves entries to keys built from the new name, and a close
 * removes the entry, so the next request for that type and name builds a fresh window. OPTIONS,
 * PARAMETERS and CUSTOMAPP2 windows are shown as modal dialogs and are never stored.
 * SendScopeCommand reaches a stored scope window through the same key scheme.
 */
using MCComposer.Views;
using MCManager;
using MCManager.Models;
using MCManager.Views;
using MCTools.Views;
using MCTools.Views.SensorlessViews;
using Unity;
using System;
using System.Collections.Generic;
using System.Windows;

namespace NavigationManager.Models
{
    public class WindowsManager
    {
        /// <summary>
        /// Key is type followed by name with no separator, for example "SCOPE" + "Drive1" gives
        /// "SCOPEDrive1". An entry can outlive its window, so a stored window may no longer be
        /// open; createWindow checks IsOpen before reusing one.
        /// </summary>
        private Dictionary<string, Telerik.Windows.Controls.RadWindow> _windows;
        /// <summary>
        /// Single shared instance, created on the first read of Instance.
        /// </summary>
        private static WindowsManager instance;
        
        /// <summary>
        /// The constructor is private, so Instance is the only way to get a manager and every
        /// caller shares one dictionary.
        /// </summary>
        private WindowsManager()
        {
            _windows = new Dictionary<string, Telerik.Windows.Controls.RadWindow>();
        }

        public static WindowsManager Instance
        {
            get
            {
                // The instance is built on first access, so nothing is allocated until a window is
                // first requested.
                if (instance == null)
                {
                    instance = new WindowsManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Create a new window if it doesn't exist. If it exists return the instance
        /// </summary>
        /// <param name="type">Type of window</param>
        /// <param name="name">name of window</param>
        public void createWindow(string type, string name)
        {
            // The same type+name joining is used in removeWindow, SendScopeCommand and
            // changeWindowName, so all four must build keys the same way to find one entry.
            string key = type + name;

            // An existing key whose stored window is still open skips creation and only restores
            // that window. The key "CUSTOMAPP1N/A" always goes into the switch, where the IsOpen
            // check decides whether a new window is made.
            if (!_windows.ContainsKey(key) || !_windows[key].IsOpen || key == "CUSTOMAPP1N/A")
            {
                // A type string with no matching case falls through the switch and nothing
                // happens. Each case catches its own exceptions and reports them through
                // ShowError, so a failed open never reaches the caller.
                switch (type)
                {
                    case "SCOPE":
                        try
                        {
                            // Send analytics
                            try
                            {
                                // Analytics errors are swallowed here so that a failed event send
                                // cannot stop the window from opening.
                                MCManager.Models.AnalyticsManager.Instance.SendEvent("scope-launch");
                            }
                            catch(Exception) { }

                            // SCOPE only looks for an online controller. If the lookup gives no
                            // controller, the next call throws and the outer catch reports the
                            // error; no window is created or stored.
                            MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            // The rename callback keeps this dictionary entry under the
                            // controller's current name. The close callback removes the entry so a
                            // later request opens a new window.
                            mc.addNameDelegate(onDriveNameChanged);
                            mc.addWindowClosedDelegate(onWindowClosed);

                            var scopeWindow = new ScopeWindow();
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(scopeWindow, true);
                            // The title is the configured application name followed by "-Scope".
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(scopeWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + "-Scope");
                            scopeWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            // Show is non-modal and returns at once. The window is only stored
                            // after it has been shown, so if construction or Show throws, the
                            // dictionary stays unchanged.
                            scopeWindow.Show();
                            scopeWindow.BringToFront();
                            _windows[key] = scopeWindow;
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Scope window: " + e.Message);
                        }
                        break;
                    case "MOVE":
                        try
                        {
							// Send analytics
							try
							{
								MCManager.Models.AnalyticsManager.Instance.SendEvent("move-launch");
							}
							catch (Exception) { }

							// Same steps as SCOPE. An online controller is required, and the
							// window is stored under "MOVE" + name once it is showing.
							MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            mc.addNameDelegate(onDriveNameChanged);
                            mc.addWindowClosedDelegate(onWindowClosed);

                            var moveWindow = new MotionWindow();
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(moveWindow, true);
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(moveWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + "-Move");
                            moveWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            moveWindow.Show();
                            moveWindow.BringToFront();
                            _windows[key] = moveWindow;
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Motion window: " + e.Message);
                        }
                        break;
                    case "UNITSCONVERTER":
                        try
                        {
							// Send analytics
							try
							{
								MCManager.Models.AnalyticsManager.Instance.SendEvent("units-launch");
							}
							catch (Exception) { }

							// Same pattern again. The units converter is stored under
							// "UNITSCONVERTER" + name, and it also needs an online controller.
							MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            mc.addNameDelegate(onDriveNameChanged);
                            mc.addWindowClosedDelegate(onWindowClosed);

                            var unitsWindow = new UnitsConverterView();
                            unitsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(unitsWindow, true);
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(unitsWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + "-Units");
                            unitsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            unitsWindow.Show();
                            unitsWindow.BringToFront();
                            _windows[key] = unitsWindow;
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Units Converter window: " + e.Message);
                        }
                        break;
                    case "TUNE":
                        try
                        {
							// Send analytics
							try
							{
								MCManager.Models.AnalyticsManager.Instance.SendEvent("tune-launch");
							}
							catch (Exception) { }

							MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            // Unlike SCOPE and MOVE, TUNE still opens without an online
                            // controller. It only skips the callbacks, so the entry is then not
                            // re-keyed or removed by controller events.
                            if (mc != null)
                            {
                                mc.addNameDelegate(onDriveNameChanged);
                                mc.addWindowClosedDelegate(onWindowClosed);
                            }

                            if (!_windows.ContainsKey(key) || !_windows[key].IsOpen)
                            {
                                // Fixed key passed to CustomAppsLoader to build the title suffix
                                // for the tuning window.
                                string custom_app_name = "guided_tuning";

                                var otherWindow = new GuidedTuningWindow();
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(otherWindow, true);
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(otherWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + CustomAppsLoader.GetWindowTitleFromKey(custom_app_name));
                                otherWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                otherWindow.BringToFront();
                                // The window is stored before ShowDialog because ShowDialog blocks
                                // until the dialog closes. This way the entry exists for the whole
                                // time the window is open, for example when a rename callback
                                // arrives.
                                _windows[key] = otherWindow;

                                // Show as Modal dialog
                                otherWindow.ShowDialog();
                            }
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Guided Tuning window: " + e.Message);
                        }
                        break;
                    case "COMPOSER":
                        try
                        {
							// Send analytics
							try
							{
								MCManager.Models.AnalyticsManager.Instance.SendEvent("composer-launch");
							}
							catch (Exception) { }

							MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            //Check if it is online or offline.
                            if (mc == null)
                            {
                                // COMPOSER falls back to an offline controller, so it can open
                                // without a connection. If neither lookup finds one, the next call
                                // throws and the catch reports it.
                                mc = MCManager.Models.MCManagerClass.Instance.getOfflineMCByName(name);
                            }
                            mc.addNameDelegate(onDriveNameChanged);
                            mc.addWindowClosedDelegate(onWindowClosed);

                            // The view receives the controller name and the application's main
                            // window.
                            var composerWindow = new ComposerView(name, Application.Current.MainWindow);
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(composerWindow, true);
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(composerWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + "-Composer");
                            composerWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            // Fixed starting size of 1158 by 768, set before Show so the window
                            // first appears at that size.
                            composerWindow.Width = 1158;
                            composerWindow.Height = 768;
                            composerWindow.Show();
                            composerWindow.BringToFront();
                            _windows[key] = composerWindow;
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Composer window: " + e.Message);
                        }
                        break;
                    case "SENSORLESS":
                        try
                        {
							// Send analytics
							try
							{
								MCManager.Models.AnalyticsManager.Instance.SendEvent("sensorless-launch");
							}
							catch (Exception) { }

							MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            // Like TUNE, SENSORLESS opens without an online controller and only
                            // registers callbacks when one is found.
                            if (mc != null)
                            {
                                mc.addNameDelegate(onDriveNameChanged);
                                mc.addWindowClosedDelegate(onWindowClosed);
                            }

                            if (!_windows.ContainsKey(key) || !_windows[key].IsOpen)
                            {
                                var sensorlessWindow = new SensorlessWindow();
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(sensorlessWindow, true);
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(sensorlessWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + " - Sensorless");
                                sensorlessWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                sensorlessWindow.BringToFront();
                                // Stored before the blocking ShowDialog, for the same reason as
                                // the tuning window. After the dialog closes, the entry stays
                                // unless the close callback removes it; the IsOpen check then lets
                                // the next call build a new one.
                                _windows[key] = sensorlessWindow;

                                sensorlessWindow.ShowDialog();
                            }
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Sensorless window: " + e.Message);
                        }
                        break;
                    case "OPTIONS":
                        try
                        {
							// Send analytics
							try
							{
								MCManager.Models.AnalyticsManager.Instance.SendEvent("options-launch");
							}
							catch (Exception) { }

							// OPTIONS does not use the name or a controller and is never stored.
							// Each call builds a new modal dialog owned by the main window, which
							// blocks input to the main window until it closes.
							var optionsWindow = new OptionsWindow();
                            optionsWindow.Owner = (Application.Current.MainWindow);
                            optionsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(optionsWindow, true);
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(optionsWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + "-Options");
                            optionsWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            optionsWindow.ShowDialog();
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Options window: " + e.Message);
                        }
                        break;
                    case "PARAMETERS":
                        try
                        {
                            // PARAMETERS tries an online controller first, then an offline one.
                            // The result is handed to the window through SetMotionController
                            // rather than through callbacks.
                            MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            if (mc == null)
                            {
                                mc = MCManager.Models.MCManagerClass.Instance.getOfflineMCByName(name);
                            }

                            var parametersWindow = new ParametersWindow();
                            parametersWindow.SetMotionController(mc);

                            parametersWindow.Owner = (Application.Current.MainWindow);
                            parametersWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(parametersWindow, true);
                            Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(parametersWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + "-Parameters");

                            parametersWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            // Opens at 1100 by 600 and can be shrunk down to 300 by 200.
                            parametersWindow.MinWidth = 300;
                            parametersWindow.MinHeight = 200;
                            parametersWindow.Width = 1100;
                            parametersWindow.Height = 600;

                            // The dialog is modal and not stored, so every request opens a new
                            // parameters window.
                            parametersWindow.ShowDialog();
                            parametersWindow.BringToFront();
                        }
                        catch (Exception errorLoading)
                        {
                            MCManagerClass.ShowError("Unable to open Parameters window: " + errorLoading.Message);
                        }
                        break;
                    case "CUSTOMAPP1":
                        try
                        {
                            // Only an online controller is looked up. When none is found, the
                            // window still opens, but without the rename and close callbacks.
                            MotionController mc = MCManager.Models.MCManagerClass.Instance.getOnlineMCByName(name);

                            if (mc != null)
                            {
                                mc.addNameDelegate(onDriveNameChanged);
                                mc.addWindowClosedDelegate(onWindowClosed);
                            }

                            // The outer test always lets the key "CUSTOMAPP1N/A" through. This
                            // check is what stops a second window when the first one is still
                            // open.
                            if (!_windows.ContainsKey(key) || !_windows[key].IsOpen)
                            {
                                // The configured "custom_app_1" value is the key that
                                // CustomAppsLoader turns into the title suffix.
                                string custom_app_name = (string)ConfigParametersManager.Instance.GetValue("custom_app_1");
                                var customAppWindow = new CustomApp1Window();
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(customAppWindow, true);
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(customAppWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + CustomAppsLoader.GetWindowTitleFromKey(custom_app_name));
                                customAppWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                // Non-modal, like SCOPE and MOVE, so it is stored under
                                // "CUSTOMAPP1" + name and can be raised again later through the
                                // else branch.
                                customAppWindow.Show();
                                customAppWindow.BringToFront();
                                _windows[key] = customAppWindow;
                            }
                        }
                        catch (Exception e)
                        {
                            MCManagerClass.ShowError("Unable to open Custom App window 1: " + e.Message);
                        }
                        break;
                    case "CUSTOMAPP2":
                        { 
                            try
                            {
                                // CUSTOMAPP2 takes its title key from "custom_app_2". It uses no
                                // controller, and the window is not stored.
                                string custom_app_name = (string)ConfigParametersManager.Instance.GetValue("custom_app_2");
                                var customAppWindow = new CustomApp2Window();
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetShowInTaskbar(customAppWindow, true);
                                Telerik.Windows.Controls.Navigation.RadWindowInteropHelper.SetTitle(customAppWindow, ConfigParametersManager.Instance.GetValue("app_name_text") + CustomAppsLoader.GetWindowTitleFromKey(custom_app_name));
                                customAppWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                // ShowDialog blocks, so the BringToFront call after it runs only
                                // once the dialog has closed.
                                customAppWindow.ShowDialog();
                                customAppWindow.BringToFront();
                            }
                            catch (Exception e)
                            {
                                // Unlike the other cases, the message goes through
                                // ErrorManager.GetFormattedErrorMessage before it is shown.
                                MCManagerClass.ShowError("Unable to open Custom App window 2: " + ErrorManager.GetFormattedErrorMessage(e.Message));
                            }
                        }
                        break;
                }
            }
            else
            {
                // Window is already opened, check if minimized, bring it to front otherwise
                if (_windows[key].WindowState == WindowState.Minimized)
                {
                    // A minimized window is restored first, because BringToFront alone would leave
                    // it on the taskbar.
                    _windows[key].WindowState = WindowState.Normal;
                }
                _windows[key].BringToFront();
            }
        }

        /// <summary>
        /// Removes instance of window from the list
        /// </summary>
        /// <param name="type"> Type to be removed</param>
        /// <param name="name"> name of window</param>
        public void removeWindow(string type, string name)
        {
            // The key must match the one createWindow built, for example removeWindow("SCOPE",
            // "Drive1") removes "SCOPEDrive1".
            string key = type + name;
            
            // A missing key is simply ignored, so removing a window that was never stored, or was
            // already removed, is harmless.
            if (_windows.ContainsKey(key))
            {
                _windows.Remove(key);
            }
        }

        public void SendScopeCommand(string command, string name)
        {
            // Only windows stored under SCOPE keys are ScopeWindow instances, so the cast below
            // matches what createWindow put there. When no scope window is stored for this name,
            // the command is dropped without any error.
            string key = "SCOPE" + name;
            if (_windows.ContainsKey(key))
            {
                ((ScopeWindow)_windows[key]).SendCommand(command);
            }
        }

        #region Delegates

        /// <summary>
        /// Called by a MotionController when its name changes. For each listed type that has an
        /// entry under current_name, changeWindowName moves the entry so later lookups with
        /// future_name find the same window. For example, "MOVEDrive1" becomes "MOVEDrive2".
        /// </summary>
        private void onDriveNameChanged(string current_name, string future_name)
        {
            string key;
            // Each type is checked on its own because one controller can have several windows open
            // at once, such as a scope and a move window.
            key = "MOVE" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("MOVE", current_name, future_name);                
            }

            key = "SCOPE" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("SCOPE", current_name, future_name);
            }

            key = "COMPOSER" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("COMPOSER", current_name, future_name);
            }

            key = "OPTIONS" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("OPTIONS", current_name, future_name);
            }
            key = "CUSTOMAPP1" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("CUSTOMAPP1", current_name, future_name);
            }
            key = "CUSTOMAPP2" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("CUSTOMAPP2", current_name, future_name);
            }
            key = "TUNE" + current_name;
            if (_windows.ContainsKey(key))
            {
                changeWindowName("TUNE", current_name, future_name);
            }
        }

        /// <summary>
        /// Change the name of the window stored in the dictionary
        /// </summary>
        /// <param name="type"> Old type of window</param>
        /// <param name="current_name"> Current name </param>
        /// <param name="future_name"> New name</param>
        private void changeWindowName(string type, string current_name, string future_name)
        {
            // Example: type "SCOPE", current "A", future "B" moves the window from "SCOPEA" to
            // "SCOPEB". The caller has already checked that the old key exists, so the read below
            // does not throw.
            string key = type + current_name;
            string key_new = type + future_name;

            // The window is copied to the new key before the old key is removed; removing first
            // would lose the reference. If an entry already exists under the new key, it is
            // overwritten.
            _windows[key_new] = _windows[key];
            _windows.Remove(key);
        }


        /// <summary>
        /// Delegate for when a window, opened by a drive, is closed
        /// </summary>
        /// <param name="type"> Type of window closed </param>
        /// <param name="name"> name of window closed</param>
        private void onWindowClosed(string type, string name)
        {
            // Called by a MotionController when a window it opened is closed. Removing the entry
            // means the next createWindow for the same type and name builds a new window instead
            // of raising a closed one.
            removeWindow(type, name);
        }

        #endregion
    }
}
