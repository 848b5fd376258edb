/*
 * Code-behind for a parameters grid bound to a ParametersGridViewModel, which gets its
 * MotionController through SetMotionController. When a Value cell is edited, the handler parses
 * the text by the row object's DataType with DataConverter. It writes the number back into the
 * MCObject as decimal or as 0x-prefixed hex, following the view model's IsDecimal flag, and any
 * failure marks the cell invalid. Each change to the search text and each Return press reruns the
 * view model's search command, and a left double click on an image closes the window.
 */
using MCManager.Models;
using MCManager.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for ParametersWindow.xaml
    /// </summary>
    public partial class ParametersWindow : RadWindow
    {
        ParametersGridViewModel _vm;

        public ParametersWindow()
        {
            this.InitializeComponent();
            // Needed to specify the default icon since SetTaskBarIcon makes the default icon null
            IconTemplate = this.Resources["WindowIconTemplate"] as DataTemplate;
            
            _vm = new ParametersGridViewModel();

            this.DataContext = _vm;
            // Focus starts in the search box so the user can type a filter right away.
            SearchTextBox.Focus();
        }

        /// <summary>
        /// Works only after construction, because the view model is created in the constructor.
        /// </summary>
        public void SetMotionController(MotionController motionController)
        {
            _vm.MotionController = motionController;
        }

        private void MCObjectsGrid_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            string columnName = e.Cell.Column.UniqueName;
            // Only edits in the column whose UniqueName is "Value" are parsed and normalized;
            // edits in other columns pass through untouched.
            if (columnName == "Value")
            {
                try
                {
                    // Casting to object keeps the call from depending on NewValue's type; a null
                    // NewValue throws here, and the catch reports it as an invalid value.
                    string value = ((object)e.NewValue).ToString();
                    if (value != null)
                    {
                        // The edited row's item is taken as an MCObject; if it is some other type,
                        // mcObject is null, the next line throws, and the catch rejects the edit.
                        MCObject mcObject = (((RadRowItem)e.Row).Item as MCObject);
                        DataTypeValue dataType = mcObject.DataType;
                        // If a DataConverter call throws for the entered text, control jumps to
                        // the catch and the edit is rejected with "Invalid value".
                        switch (dataType)
                        {
                            case DataTypeValue.UInt8:
                                {
                                    byte number = DataConverter.getNumericValueU8(value);
                                    // The parsed number replaces the typed text, so if it parses
                                    // to 31, Value becomes "31" in decimal mode or "0x1F" in hex
                                    // mode.
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            case DataTypeValue.UInt16:
                                {
                                    UInt16 number = DataConverter.getNumericValueU16(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            case DataTypeValue.UInt32:
                                {
                                    UInt32 number = DataConverter.getNumericValueU32(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            case DataTypeValue.UInt64:
                                {
                                    UInt64 number = DataConverter.getNumericValueU64(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            // For signed types, ToString("X") gives two's-complement digits of the
                            // type's width, so -1 shows as 0xFF for Int8 and as 0xFFFF for Int16.
                            case DataTypeValue.Int8:
                                {
                                    sbyte number = DataConverter.getNumericValue8(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            case DataTypeValue.Int16:
                                {
                                    Int16 number = DataConverter.getNumericValue16(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            case DataTypeValue.Int32:
                                {
                                    Int32 number = DataConverter.getNumericValue32(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            case DataTypeValue.Int64:
                                {
                                    Int64 number = DataConverter.getNumericValue64(value);
                                    if (_vm.IsDecimal)
                                        mcObject.Value = number.ToString();
                                    else
                                        mcObject.Value = "0x" + number.ToString("X");
                                }
                                break;
                            // Any DataType other than the eight integer types handled above
                            // rejects the edit instead of writing a value.
                            default:
                                e.IsValid = false;
                                e.ErrorMessage = "Invalid DataType";
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception from the cast, the row lookup or parsing rejects the edit with
                    // this message.
                    e.IsValid = false;
                    e.ErrorMessage = "Invalid value";
                }
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Return selects the whole search text so the next typed term replaces it, and it
            // reruns the search even when the text has not changed.
            if (e.Key == Key.Return)
            {
                (sender as TextBox).SelectAll();
                _vm.SearchCommand.Execute(null);
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Runs the search on every text change, so each keystroke filters again.
            _vm.SearchCommand.Execute(null);
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click with the left button closes the window; single clicks and other
            // buttons are ignored.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                this.Close();
            }
        }
    }
}
