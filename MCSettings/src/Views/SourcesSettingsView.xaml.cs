/*
 * Code-behind for the command sources page: SourceComboBox gets its items from this view's
 * GetSupportedCommandSources through an ObjectDataProvider that is refreshed whenever the view
 * model reports SupportedCommandSources, while slider changes and panel clicks are forwarded to
 * view model methods and commands. One shared RadToolTip serves both motion warning images:
 * entering an image opens it beside that image, and leaving the image or the tooltip starts a
 * one-second System.Timers.Timer that closes it. Entering the tooltip stops the timer, so the user
 * can move onto it.
 */
using MCManager;
using MCManager.Models;
using MCManager.Models.Enums;
using MCSettings.ViewModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using MCLocalization;

namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for SourcesSettingsView.xaml
    /// </summary>
    public partial class SourcesSettingsView
    {
        private SourcesSettingsViewModel _vm = null;
        ObjectDataProvider _sourceDataProvider = null;
        private RadToolTip _radToolTip;
        private System.Timers.Timer _toolTipTimer;

        public SourcesSettingsView()
        {
            InitializeComponent();
            _vm = new SourcesSettingsViewModel();
            _vm.PropertyChanged += _vm_PropertyChanged;
            DataContext = _vm;

            // The provider invokes GetSupportedCommandSources on this view; with
            // IsInitialLoadEnabled false, the combo box stays empty until the first Refresh from
            // _vm_PropertyChanged.
            _sourceDataProvider = new ObjectDataProvider()
            {
                IsInitialLoadEnabled = false,
                ObjectInstance = this,
                MethodName = "GetSupportedCommandSources"
            };

            Binding b = new Binding() { Source = _sourceDataProvider };
            SourceComboBox.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, b);

            // Runs after InitializeComponent, because it reads WarningMotionToolTipTemplate from
            // this view's Resources.
            InitializeInteractiveToolTips();
        }

        void _vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this property name triggers a refresh; Refresh reruns
            // GetSupportedCommandSources and hands the new sequence to SourceComboBox.ItemsSource.
            if (string.Equals(e.PropertyName, "SupportedCommandSources"))
            {
                _sourceDataProvider.Refresh();
            }
        }

        /// <summary>
        /// As an iterator, the body runs only when the provider enumerates it, and it yields
        /// nothing when _vm or its list is null; SupportedCommandSourcesGet is called once for the
        /// check and again for the items.
        /// </summary>
        public IEnumerable<CommandSources> GetSupportedCommandSources()
        {
            if (_vm != null && _vm.SupportedCommandSourcesGet() != null)
            {
                foreach (var t in _vm.SupportedCommandSourcesGet())
                {
                    yield return t;
                }
            }
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCSources);
        }

        private void Configure_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.IONavigationCommand.Execute(null);
        }

        private void ConfigureMotion_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.MotionSettingNavigationCommand.Execute(null);
        }
        private void quickTestSlider_SelectionChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            //This fires at the beginning when View loads
            if (_vm == null)
                return;

            _vm.UpdateAnalogInputQuickTest();
        }

        private void quickTestPWMSlider_SelectionChanged(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            //This fires at the beginning when View loads
            if (_vm == null)
                return;

            _vm.UpdatePWMQuickTest();
        }

        #region tool tips
        void InitializeInteractiveToolTips()
        {
            Unloaded += SourcesSettingsView_Unloaded;

            _radToolTip = new RadToolTip();
            _radToolTip.Placement = PlacementMode.Relative;
            _radToolTip.MouseEnter += new System.Windows.Input.MouseEventHandler(_radToolTip_MouseEnter);
            _radToolTip.MouseLeave += new System.Windows.Input.MouseEventHandler(_radToolTip_MouseLeave);
            // The tooltip's content is the view model itself, so the template's bindings read
            // _vm's properties.
            _radToolTip.Content = _vm;
            _radToolTip.ContentTemplate = Resources["WarningMotionToolTipTemplate"] as DataTemplate;

            _toolTipTimer = new System.Timers.Timer();
            _toolTipTimer.Elapsed += new System.Timers.ElapsedEventHandler(_toolTipTimer_Elapsed);
            // AutoReset keeps the timer firing every second while it is enabled; only entering an
            // image or the tooltip, or unloading the view, disables it.
            _toolTipTimer.AutoReset = true;
            _toolTipTimer.Interval = 1000;
            _toolTipTimer.Enabled = false;
        }

        /// <summary>
        /// This handler and the next two all execute SystemLimitsSettingNavigationCommand, so the
        /// motion range, offset and system limits panels run the same command.
        /// </summary>
        private void motionRangeClickablePanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.SystemLimitsSettingNavigationCommand.Execute(null);
        }

        private void motionOffsetClickablePanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.SystemLimitsSettingNavigationCommand.Execute(null);
        }

        private void systemLimitsPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _vm.SystemLimitsSettingNavigationCommand.Execute(null);
        }

        void _toolTipTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so the tooltip is closed on the UI thread
            // through the Dispatcher.
            Dispatcher.Invoke(new System.Action(() =>
            {
                _radToolTip.IsOpen = false;
            }));
        }

        private void _radToolTip_MouseLeave(object sender, MouseEventArgs e)
        {
            _toolTipTimer.Enabled = true;
        }

        private void _radToolTip_MouseEnter(object sender, MouseEventArgs e)
        {
            // Stopping the timer here lets the pointer cross from a warning image onto the tooltip
            // within one second without the tooltip closing.
            _toolTipTimer.Enabled = false;
        }

        void SourcesSettingsView_Unloaded(object sender, RoutedEventArgs e)
        {
            _toolTipTimer.Enabled = false;
        }

        private void analogInputMotionWarningImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // The single tooltip is closed, moved to 25 units right and down of this image under
            // relative placement, then reopened; disabling the timer cancels any close still
            // counting down from a previous leave.
            _radToolTip.IsOpen = false;
            _radToolTip.PlacementTarget = analogInputMotionWarningImage;
            _radToolTip.HorizontalOffset = 25;
            _radToolTip.VerticalOffset = 25;
            _radToolTip.IsOpen = true;
            _toolTipTimer.Enabled = false;
        }

        private void analogInputMotionWarningImage_MouseLeave(object sender, MouseEventArgs e)
        {
            _toolTipTimer.Enabled = true;
        }

        private void pwmMotionWarningImage_MouseEnter(object sender, MouseEventArgs e)
        {
            _radToolTip.IsOpen = false;
            _radToolTip.PlacementTarget = pwmMotionWarningImage;
            _radToolTip.HorizontalOffset = 25;
            _radToolTip.VerticalOffset = 25;
            _radToolTip.IsOpen = true;
            _toolTipTimer.Enabled = false;
        }

        private void pwmMotionWarningImage_MouseLeave(object sender, MouseEventArgs e)
        {
            _toolTipTimer.Enabled = true;
        }
        #endregion
    }
}
