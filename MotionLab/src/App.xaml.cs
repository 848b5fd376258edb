using MCLocalization;
using MCManager.Models;
using Microsoft.Practices.Prism.UnityExtensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Automation.Peers;
using Telerik.Windows.Controls;
using System.Threading;
using System.Globalization;

namespace MotionLab
{
    public partial class App : Application
    {
        private static bool? appCrashed = null;
        private Dictionary<string, object> additionalInfo;
        private const string HARDWARE_MODE = "-h";          // Hardware mode
        private const string MANUFACTURER_MODE = "-m";      // Manufacturer mode
        private const string DEVELOPER_MODE = "-d";         // Developer mode
        private const string GUIDED_TUNING_MODE = "-gt";         // Guided tuning mode

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Subscribe to Rollbar
            RollbarDotNet.RollbarConfig config = new RollbarDotNet.RollbarConfig
            {
                AccessToken = "YOUR_ROLLBAR_ACCESS_TOKEN",
                Environment = "production"
            };
            RollbarDotNet.Rollbar.Init(config);

            // Fix a bug with selected text in textboxes that remains even when changing control focus
            FrameworkCompatibilityPreferences.KeepTextBoxDisplaySynchronizedWithTextProperty = false;

            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
            EventManager.RegisterClassHandler(typeof(TextBox), TextBox.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(OnGotKeyboardFocus));

            // Log unhandled exceptions into the crash.log
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            Telerik.Windows.Automation.Peers.AutomationManager.AutomationMode = Telerik.Windows.Automation.Peers.AutomationMode.Disabled;

            StyleManager.IsEnabled = false;

            ConfigParametersManager.Instance.LoadConfigurationParameters();

            if ((string)ConfigParametersManager.Instance.GetValue("theme") == "VisualStudio2013CustomJallanex")
            {
                ResourceDictionary customTemplates = new ResourceDictionary();
                customTemplates.Source = new Uri("JallanexCustomTemplates.xaml", UriKind.Relative);
                Application.Current.Resources.MergedDictionaries.Add(customTemplates);
            }
            else
            {
                ResourceDictionary customTemplates = new ResourceDictionary();
                customTemplates.Source = new Uri("DefaultCustomTemplates.xaml", UriKind.Relative);
                Application.Current.Resources.MergedDictionaries.Add(customTemplates);
            }

            Thread.CurrentThread.CurrentCulture = new CultureInfo(LanguageManager.GetCurrentLanguage());
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(LanguageManager.GetCurrentLanguage());

            UpdateManufacturerMode(e);
            RunInReleaseMode();
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            additionalInfo = new Dictionary<string, object>();
            try
            {
                string osVer = "";
                string sProdName = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
                string sCSDVer = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
                if (sProdName != "")
                {
                    osVer = (sProdName.StartsWith("Microsoft") ? "" : "Microsoft ") + sProdName +
                              (sCSDVer != "" ? " " + sCSDVer : "");
                }
                if (osVer == "")
                {
                    osVer = "OS Version Not Found!";
                }
                additionalInfo.Add("OS_VERSION", osVer);

                string sIPADD = "";
                IPHostEntry host;
                host = System.Net.Dns.GetHostEntry(Dns.GetHostName());
                foreach (IPAddress ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        sIPADD = ip.ToString();
                    }
                }
                if (sIPADD == "")
                {
                    sIPADD = "IP Address Not Found!";
                }
                additionalInfo.Add("IP", sIPADD);

                additionalInfo.Add("MACHINE_NAME", System.Environment.MachineName);
                additionalInfo.Add("IS_64_BITS", System.Environment.Is64BitOperatingSystem);
                additionalInfo.Add("USER_DOMAIN_NAME", System.Environment.UserDomainName);
                additionalInfo.Add("USER_NAME", System.Environment.UserName);
                additionalInfo.Add("SW_NAME", Assembly.GetEntryAssembly().GetName().Name.ToString());
                additionalInfo.Add("SW_VERSION", Assembly.GetEntryAssembly().GetName().Version.ToString());
            }
            catch (Exception exc)
            {
#if (DEBUG_BETA || DEBUG)
                System.Windows.MessageBox.Show("Error capturing the additionalInfo variable: " + exc.Message);
#endif
            }
        }
        public string HKLM_GetString(string path, string key)
        {
            try
            {
                Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path);
                if (rk == null) return "";
                return (string)rk.GetValue(key);
            }
            catch { return ""; }
        }
        private static void RunInDebugMode()
        {
            Bootstrapper bootstrapper = new Bootstrapper();
            bootstrapper.Run();
        }

        private static void RunInReleaseMode()
        {
            Bootstrapper bootstrapper = new Bootstrapper();
            bootstrapper.Run();
        }
        private void UpdateManufacturerMode(StartupEventArgs e)
        {
            bool manufacturerMode = false;
            bool developerMode = false;
            bool hardwareMode = false;
            bool guidedTuningMode = false;

            if (e.Args != null)
            {
                foreach (string arg in e.Args)
                {
                    if (String.Equals(arg, MANUFACTURER_MODE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        manufacturerMode = true;
                        break; // Manufacturer mode is preferred (added for safety reasons)
                    }
                    if (String.Equals(arg, DEVELOPER_MODE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        developerMode = true;
                        break;
                    }
                    if (String.Equals(arg, HARDWARE_MODE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        hardwareMode = true;
                        break;
                    }
                    if (String.Equals(arg, GUIDED_TUNING_MODE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        guidedTuningMode = true;
                        break;
                    }
                }
            }

            ConfigurationManager.Instance.SetValue("IsBlackListEnabled", !manufacturerMode);
            ConfigurationManager.Instance.SetValue("DEVELOPER_ENABLED", developerMode);
            ConfigurationManager.Instance.SetValue("HARDWARE_ENABLED", hardwareMode);
            ConfigurationManager.Instance.SetValue("GTUNING_ENABLED", guidedTuningMode);
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;

                RollbarDotNet.Rollbar.Report(e.Exception, RollbarDotNet.ErrorLevel.Error, additionalInfo);

                LogCrash(e.Exception, true);
            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            RollbarDotNet.Rollbar.Report(e.ExceptionObject as Exception, RollbarDotNet.ErrorLevel.Error, additionalInfo);
            #if (!DEBUG_BETA && !DEBUG)
            if (e != null && e.ExceptionObject is Exception)
            {
                LogCrash(e.ExceptionObject as Exception, false);
            }
            #endif
        }

        private void LogCrash(Exception e, bool isDispatcherUnhandledException)
        {
            if (!appCrashed.HasValue) appCrashed = false;
            else if (appCrashed == false) appCrashed = true;

            // Check if application is already crashing -> prevent recursive crash in CurrentDomain_UnhandledException and LogCrash function
            if (appCrashed != true)
            {
                try
                {
                    AnalyticsManager.Instance.SendEvent("crash");
                }
                catch (Exception) { }

                // Save crash log in the log file
                string path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "log\\crash.log");
                string previous = string.Empty;
                if (File.Exists(path))
                {
                    previous = File.ReadAllText(path);
                }

                File.WriteAllText(path, string.Empty);

                using (StreamWriter writer = File.AppendText(path))
                {
                    if (isDispatcherUnhandledException)
                    {
                        writer.Write("Dispatcher unhandled exception: ");
                    }
                    else
                    {
                        writer.Write("Unhandled exception: ");
                    }
                    writer.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                    writer.WriteLine("  ");
                    writer.WriteLine("  - Message:");
                    writer.WriteLine("{0}", e.Message);
                    writer.WriteLine("  ");
                    writer.WriteLine("  - Source:");
                    writer.WriteLine("{0}", e.Source);
                    writer.WriteLine("  ");
                    writer.WriteLine("  - StackTrace:");
                    writer.WriteLine("{0}", e.StackTrace);
                    writer.WriteLine("  ");
                    writer.WriteLine("-------------------------------");
                    writer.WriteLine("  ");
                    writer.Flush();
                }

                var text = File.ReadAllText(path);
                File.WriteAllText(path, text + previous);

                MessageBox.Show("Something bad happened and the application must be closed. "
                    + "A crash log can be found in: "
                    + path,
                    "APPLICATION IS CLOSING" +
                    (isDispatcherUnhandledException ? ": Dispatcher unhandled exception" : ": Unhandled exception"),
                    MessageBoxButton.OK, MessageBoxImage.Error);

                // Open crash log located
                Process.Start(new ProcessStartInfo("explorer.exe", "/select,\"" + path + "\""));

                // Close application
                if (System.Windows.Application.Current != null)
                {
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        private void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            DependencyObject parent = e.OriginalSource as UIElement;
            while (parent != null && !(parent is System.Windows.Controls.TextBox))
                parent = VisualTreeHelper.GetParent(parent);

            if (parent != null)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)parent;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            var textBox = sender as System.Windows.Controls.TextBox;

            if (textBox != null && !textBox.IsReadOnly)
            {
                textBox.SelectAll();
            }
        }

        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = sender as System.Windows.Controls.TextBox;

            if (textBox != null && !textBox.IsReadOnly && e.KeyboardDevice.IsKeyDown(Key.Tab))
            {
                textBox.SelectAll();
            }
        }
    }
}
