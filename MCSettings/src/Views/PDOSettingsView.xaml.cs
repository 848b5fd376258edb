/*
 * Backs the PDO settings page with a view model created in the constructor. Choosing an entry in
 * the PDO combo box tells the view model which of the eight TPDO/RPDO entries to edit. The COB-ID
 * text box is parsed as hex when it loses focus, and Return forces that focus loss. The
 * mapped-objects grid removes entries on Delete or on a click on an entry's text, appending a
 * blank placeholder each time so the list keeps its length.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using MCSettings.ViewModels;
using MCManager.Models;
using MCLocalization;
using MCManager;


namespace MCSettings.Views
{
    /// <summary>
    /// Interaction logic for PDOSettingsView.xaml
    /// </summary>
    public partial class PDOSettingsView : UserControl
    {
        private PDOSettingsViewModel _vm;
        /// <summary>
        /// Stays false while InitializeComponent runs, so SelectionChanged events raised while the
        /// XAML loads are ignored before _vm exists.
        /// </summary>
        private bool _isViewInitialized;

        public PDOSettingsView()
        {
            _isViewInitialized = false;
            this.InitializeComponent();

            _vm = new PDOSettingsViewModel();
            this.DataContext = _vm;

            _isViewInitialized = true;
        }

        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Process.Start(DocumentationLinks.sCPDO);
        }

        // To switch the current PDO overlay it's necessary to first grab the name of the selected pdo and then call a function to update the overlay.

        private void RadComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isViewInitialized)
            {
                RadComboBox PDOComboBox = (sender as RadComboBox);
                // Dispatches on the Name of the selected RadComboBoxItem; items must be
                // RadComboBoxItem elements named exactly as these strings, and an unmatched name
                // leaves the current PDO unchanged.
                if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "TPDO1")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.TPDO1);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "TPDO2")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.TPDO2);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "TPDO3")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.TPDO3);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "TPDO4")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.TPDO4);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "RPDO1")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.RPDO1);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "RPDO2")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.RPDO2);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "RPDO3")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.RPDO3);
                }
                else if (((sender as RadComboBox).SelectedItem as RadComboBoxItem).Name == "RPDO4")
                {
                    _vm.ChangeCurrentPDO(PDOSettingsViewModel.AvailablePDOs.RPDO4);
                }
            }

        }

        // to enable users to press Return to input the data into the COBID textbox
        private void COBIDTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Clearing focus raises LostKeyboardFocus, so COBIDTextBox_LostKeyboardFocus
                // validates the entry.
                Keyboard.ClearFocus();
            }
        }

        private void COBIDTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ushort COB;
            // AllowHexSpecifier reads the text as hex without a 0x prefix: "181" gives 0x181
            // (385), while "0x181" or an empty box fails to parse.
            bool bParseSuccess = ushort.TryParse(cobIdTextBox.Text, NumberStyles.AllowHexSpecifier, null, out COB); ;
            if (!bParseSuccess || !PDOSettingsViewModel.IsValidCOBId(COB))
            {
                // On failure the box shows the current PDO's COB-ID again as uppercase hex and an
                // error dialog appears; valid input is left as typed.
                cobIdTextBox.Text = _vm.CurrentPDO.COB_ID.ToString("X");
                MCManagerClass.ShowError("Invalid COB-ID", "Please enter a COB-ID in the range of 181 to 57F\nexcluding 200, 280, 300, 380, 400, 480 and 500.");
            }
        }

        private void mappedGridView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete && mappedGridView.SelectedItem != null)
            {
                // Removing and then appending a blank MCObject keeps MappedObjects at the same
                // count; the selection then moves to the first row.
                _vm.MappedObjects.Remove(mappedGridView.SelectedItem as MCObject);

                _vm.MappedObjects.Add(new MCObject() { Index = "", SubIndex = "", Name = "", DataType = DataTypeValue.None });

                mappedGridView.SelectedItem = _vm.MappedObjects[0];
                mappedGridView.Focus();
            }
        }

        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The clicked entry is found by the Name of its data context, and blank placeholders
            // with an empty Name are ignored. Each entry with that Name is removed and replaced by
            // a blank at the end, so the loop bound stays the same.
            string name = ((MCObject)(sender as TextBlock).DataContext).Name;
            if (name != "")
            {
                for (int i = 0; i < _vm.MappedObjects.Count; i++)
                {
                    if (_vm.MappedObjects[i].Name == name)
                    {
                        _vm.MappedObjects.RemoveAt(i);
                        _vm.MappedObjects.Add(new MCObject() { Index = "", SubIndex = "", Name = "", DataType = DataTypeValue.None });
                    }
                }
            }
        }
    }
}
