/*
 * Code-behind for several configuration wizard pages. Most pages build their own view model from
 * the MotionController passed in and set it as DataContext. The remaining page only loads its
 * markup. Step order differs between pages. OperationVelocity and SSI call InitializeComponent
 * before setting DataContext, so their bindings first resolve against any inherited context and
 * then re-resolve. Report and SinCos set DataContext first, so their bindings find the view model
 * as soon as the markup loads.
 */
namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels;
    using MCManager.ViewModels.ConfigurationWizard;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.ChartView;

    /// <summary>
    /// Interaction logic for ConfigurationWizardOperationVelocityView.xaml
    /// </summary>
    public partial class ConfigurationWizardOperationVelocityView : UserControl
    {
        /// <summary>
        /// Created once per page instance and used only as the DataContext here.
        /// </summary>
        ConfigurationWizardOperationVelocityViewModel _vm;

        public ConfigurationWizardOperationVelocityView(MotionController motionController)
        {
            InitializeComponent();
            // The page and its view model share the same controller instance that the caller
            // passed in.
            _vm = new ConfigurationWizardOperationVelocityViewModel(motionController);
            this.DataContext = _vm;
        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigurationWizardPWMView.xaml
    /// </summary>
    public partial class ConfigurationWizardPWMView : UserControl
    {

        /// <summary>
        /// No local DataContext is set, so WPF bindings in this page resolve against whatever
        /// DataContext the containing element provides.
        /// </summary>
        public ConfigurationWizardPWMView()
        {
            InitializeComponent();
        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels;
    using MCManager.ViewModels.ConfigurationWizard;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigurationWizardReportView.xaml
    /// </summary>
    public partial class ConfigurationWizardReportView : UserControl
    {
        /// <summary>
        /// Held for the page's lifetime so the view model it creates stays reachable alongside the
        /// page.
        /// </summary>
        ConfigurationWizardReportViewModel _vm;

        public ConfigurationWizardReportView(MotionController motionController, bool isSuccess, ConfigurationWizardViewModel cWVM, bool isSensorless)
        {
            // The success flag, the parent wizard view model and the sensorless flag are forwarded
            // unchanged; the view model decides what the report shows.
            _vm = new ConfigurationWizardReportViewModel(motionController, isSuccess, cWVM, isSensorless);
            this.DataContext = _vm;

            InitializeComponent();
        }

        private void RadButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void RadButton_Click_1(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("1");
        }

        private void RadButton_Click_2(object sender, RoutedEventArgs e)
        {

        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels;
    using MCManager.ViewModels.ConfigurationWizard;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigurationWizardSinCosView.xaml
    /// </summary>
    public partial class ConfigurationWizardSinCosView : UserControl
    {
        ConfigurationWizardSinCosViewModel _vm;

        /// <summary>
        /// DriveSetupDone is passed straight to the view model, which decides how the page reacts
        /// to it.
        /// </summary>
        public ConfigurationWizardSinCosView(MotionController motionController, bool DriveSetupDone)
        {
            _vm = new ConfigurationWizardSinCosViewModel(motionController, DriveSetupDone);
            this.DataContext = _vm;

            InitializeComponent();
        }
    }
}

namespace MCManager.Views.ConfigurationWizard
{
    using MCManager.Models;
    using MCManager.ViewModels;
    using MCManager.ViewModels.ConfigurationWizard;
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ConfigurationWizardSSIView.xaml
    /// </summary>
    public partial class ConfigurationWizardSSIView : UserControl
    {
        ConfigurationWizardSSIViewModel _vm;

        /// <summary>
        /// Same inputs as the SinCos page, but the markup is loaded before the view model is
        /// attached.
        /// </summary>
        public ConfigurationWizardSSIView(MotionController motionController, bool DriveSetupDone)
        {
            InitializeComponent();
            _vm = new ConfigurationWizardSSIViewModel(motionController, DriveSetupDone);
            this.DataContext = _vm;
        }
    }
}
