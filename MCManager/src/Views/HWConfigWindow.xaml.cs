/*
 * Code-behind for a hardware configuration window. The constructor sets up the date picker,
 * creates a HWConfigViewModel, makes it the binding context, hands it a reference to the window
 * and then puts focus on the file browse control. Callers pass online controller info through
 * SetMCOnlineInfo after construction. A hyperlink click starts a process for the link's absolute
 * URI, and a button writes today's date into the view model.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

using Telerik.Windows.Controls;
using System.Threading;
using System.Diagnostics;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for HWConfigWindow.xaml
    /// </summary>
    public partial class HWConfigWindow : RadWindow
    {
        HWConfigViewModel _hwConfigViewModelViewModel;

        public HWConfigWindow()
        {
            this.InitializeComponent();

            // Set the date picker format to European type
            ProgrammingDatePicker.Culture = Thread.CurrentThread.CurrentCulture;
            // Day, month and two-digit year, the same pattern RadButton_Click uses when it writes
            // today's date, so the picker and that string agree.
            ProgrammingDatePicker.Culture.DateTimeFormat.ShortDatePattern = "dd/MM/yy";

            _hwConfigViewModelViewModel = new HWConfigViewModel();
            this.DataContext = _hwConfigViewModelViewModel;
            // The view model gets the window itself as well as being its DataContext, so it can
            // act on the window directly.
            _hwConfigViewModelViewModel.Window = this;

            FocusManager.SetFocusedElement(this, BrowseFile);
        }

        public void SetMCOnlineInfo(MCOnlineInfo mcOnlineInfo)
        {
            // Works only after construction, because the view model is created in the constructor.
            _hwConfigViewModelViewModel.MCOnlineInfo = mcOnlineInfo;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {
            _hwConfigViewModelViewModel.HWProgrammingDate = DateTime.Today.ToString("dd/MM/yy");
        }
    }
}
