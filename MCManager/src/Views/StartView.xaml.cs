/*
 * Code-behind for a start page. Unity sets its view model through a Dependency property that
 * stores the view model as DataContext. The constructor composes the welcome text from localized
 * parts and names read from ConfigParametersManager.
 */
using Unity;
using MCLocalization.Resources;
using MCManager.Models;
using MCManager.ViewModels;
using System.Windows.Controls;

namespace MCManager.Views
{
    public partial class StartView : UserControl
    {

        /// <summary>
        /// Reading returns null whenever DataContext holds something other than a StartViewModel.
        /// </summary>
        [Dependency]
        public StartViewModel MCManagerStartViewModel
        {
            get
            {
                return this.DataContext as StartViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public StartView()
        {
            InitializeComponent();

            // Init
            welcomeMessageTextBlock.Text = ResourceTexts.WelcomeMessageTextPart1 + " " + ConfigParametersManager.Instance.GetValue("app_name_text") + ". " + ResourceTexts.WelcomeMessageTextPart2 + " " + ConfigParametersManager.Instance.GetValue("company_products_text") + ". ";
        }

    }
}
