/*
 * Code-behind for a parameter grid that creates its own view model as the data context and handles
 * the events of the grid and its text boxes. Nested detail grids bind the widths of their first
 * seven columns to the parent grid's columns. While sub-object rows load, a wait cursor stays up
 * until the number of rows the view model reports for that index have loaded. Edits to the search
 * text and the Enter key run the view model's search command. The filter editor drops most of its
 * operators. Edits in the Value column are parsed by data type and rewritten as decimal or as hex
 * with a 0x prefix.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using MCManager.ViewModels;
using MCManager.Models;
using System;
using Telerik.Windows.Data;
using Telerik.Windows.Controls.Data;
using Telerik.Windows.Controls.Data.DataFilter;
using System.Windows.Input;

namespace MCManager.Views
{
    public partial class ParametersGridView : UserControl
    {
        private ParametersGridViewModel _vm;
        public ParametersGridView()
        {
            InitializeComponent();
            // Each instance builds its own view model rather than receiving one from outside.
            _vm = new ParametersGridViewModel();
            DataContext = _vm;
        }

        #region DataGrid Events

        /// <summary>
        /// Each detail column i follows the ActualWidth of MCObjectsGrid.Columns[i] at the same
        /// position; for example, detail column 3 tracks parent column 3. Both grids need at least
        /// seven columns, or the indexer throws.
        /// </summary>
        void gridDetails_Loaded(object sender, RoutedEventArgs e)
        {
            int nColumns = 7;
            for (int i = 0; i < nColumns; ++i)
            {
                RadGridView detailsGridView = sender as RadGridView;
                //       VvV  Fix the width to the same as the parent column   VvV
                detailsGridView.Columns[i].SetBinding(Telerik.Windows.Controls.GridViewColumn.WidthProperty, new Binding("ActualWidth") { Source = MCObjectsGrid.Columns[i] });
            }
        }

        /// <summary>
        /// State shared between RowLoaded calls: whether a batch of sub-object rows is in progress,
        /// how many rows the batch expects, and how many have loaded so far.
        /// </summary>
        private bool bIsLoadingObject = false;
        private byte count = 0;
        private byte current_count = 0;

        /// <summary>
        /// Only real data rows that hold an MCObject count. The first row of a batch sets the wait
        /// cursor, reads the expected count for its index, and counts itself as 1. Each later row
        /// adds one, and when current_count reaches count the cursor returns to the arrow and the
        /// state resets. Example: if getNumSubObjects gives 3, rows one to three give counts 1, 2
        /// and 3, and the third row resets.
        /// </summary>
        private void MCsubObjectsGrid_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            if (e.Row is GridViewRow && !(e.Row is GridViewNewRow))
            {
                MCObject mcsubobject = e.DataElement as MCObject;
                if (mcsubobject != null)
                {
                    if (!bIsLoadingObject)
                    {
                        bIsLoadingObject = true;
                        this.Cursor = Cursors.Wait;
                        
                        {// Cada vez que carga una nueva supuesta fila  ( que en el fondo se refiere a cada  subidex carga un contador )
                            String index = mcsubobject.Index;
                            count = _vm.getNumSubObjects(index);
                            current_count = 1;
                        }
                        // With an expected count of 0 or 1, the batch ends on its first row, so
                        // the wait cursor is cleared at once.
                        if (current_count >= count)
                        {
                            this.Cursor = Cursors.Arrow;
                            bIsLoadingObject = false;
                            count = 0;
                            current_count = 0;
                        }
                    }
                    else
                    {
                        current_count++;
                        if (current_count >= count)
                        {
                            this.Cursor = Cursors.Arrow;
                            bIsLoadingObject = false;
                            count = 0;
                            current_count = 0;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Enter selects all the text so that the next typing replaces it, then runs the search.
        /// TextChanged has already searched on each edit.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                (sender as TextBox).SelectAll();
                _vm.SearchCommand.Execute(null);
            }
        }


        private void HelpTextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("http://docs.example/display/i02201/Drive+Parameters");                    
        }


        //cuando cambia el texto
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {            
            // Searches after every change to the text, without waiting for Enter.
            _vm.SearchCommand.Execute(null);
        }
        #endregion

        /// <summary>
        /// Of the Telerik operators, equality, strict greater or less than, and Contains are not
        /// removed here, so the filter editor keeps those.
        /// </summary>
        private void RadDataFilter_FilterOperatorsLoading(object sender, FilterOperatorsLoadingEventArgs e)
        {
            e.AvailableOperators.Remove(FilterOperator.IsContainedIn);
            e.AvailableOperators.Remove(FilterOperator.EndsWith);
            e.AvailableOperators.Remove(FilterOperator.DoesNotContain);
            e.AvailableOperators.Remove(FilterOperator.IsEmpty);
            e.AvailableOperators.Remove(FilterOperator.IsGreaterThanOrEqualTo);
            e.AvailableOperators.Remove(FilterOperator.IsLessThanOrEqualTo);
            e.AvailableOperators.Remove(FilterOperator.IsNotContainedIn);
            e.AvailableOperators.Remove(FilterOperator.IsNotEmpty);
            e.AvailableOperators.Remove(FilterOperator.IsNotEqualTo);
            e.AvailableOperators.Remove(FilterOperator.IsNotNull);
            e.AvailableOperators.Remove(FilterOperator.IsNull);
            e.AvailableOperators.Remove(FilterOperator.StartsWith);
        }

        /// <summary>
        /// Only the Value column is checked. The new text is parsed with the DataTransformer method
        /// for the row's data type. On success the row's Value is rewritten during validation, in
        /// decimal when the view model's IsDecimal is true and otherwise as 0x plus uppercase hex;
        /// for example, a UInt16 result of 255 becomes 0xFF. Any exception while reading or parsing
        /// marks the cell invalid with "Invalid value". Unlisted data types get "Invalid DataType".
        /// </summary>
        private void MCObjectsGrid_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            DataTransformer transformer = new DataTransformer();
            switch (e.Cell.Column.UniqueName)
            {
                case "Value":
                    String value;
                    try
                    {
                        value = e.NewValue.ToString();
                        if(value != null)
                        {
                            MCObject _temp = (MCObject)e.Row.Item;
                            switch(_temp.DataType)
                            {
                                case DataTypeValue.UInt8:
                                    byte u8 = transformer.getNumericValueU8(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = u8.ToString();
                                    else
                                        _temp.Value = "0x" + u8.ToString("X");
                                    break;
                                case DataTypeValue.UInt16:
                                    ushort u16 = transformer.getNumericValueU16(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = u16.ToString();
                                    else
                                        _temp.Value = "0x" + u16.ToString("X");
                                    break;
                                case DataTypeValue.UInt32:
                                    uint u32 = transformer.getNumericValueU32(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = u32.ToString();
                                    else
                                        _temp.Value = "0x" + u32.ToString("X");
                                    break;
                                case DataTypeValue.UInt64:
                                    ulong u64 = transformer.getNumericValueU64(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = u64.ToString();
                                    else
                                        _temp.Value = "0x" + u64.ToString("X");
                                    break;
                                case DataTypeValue.Int8:
                                    // For signed types, ToString("X") prints the two's-complement
                                    // bits at the type's width, so in hex mode -1 becomes 0xFF as
                                    // Int8 and 0xFFFF as Int16.
                                    sbyte i8 = transformer.getNumericValue8(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = i8.ToString();
                                    else
                                        _temp.Value = "0x" + i8.ToString("X");
                                    break;
                                case DataTypeValue.Int16:
                                    short i16 = transformer.getNumericValue16(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = i16.ToString();
                                    else
                                        _temp.Value = "0x" + i16.ToString("X");
                                    break;
                                case DataTypeValue.Int32:
                                    int i32 = transformer.getNumericValue32(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = i32.ToString();
                                    else
                                        _temp.Value = "0x" + i32.ToString("X");
                                    break;
                                case DataTypeValue.Int64:
                                    long i64 = transformer.getNumericValue64(value);
                                    if (_vm.IsDecimal)
                                        _temp.Value = i64.ToString();
                                    else
                                        _temp.Value = "0x" + i64.ToString("X");
                                    break;
                                // A data type not listed above leaves Value unchanged and fails
                                // validation.
                                default :
                                    e.IsValid = false;
                                    e.ErrorMessage = "Invalid DataType";                                    
                                    break;
                            }                            
                        } //ok fulfill
                    }
                    catch (Exception)
                    {
                        e.IsValid = false;
                        e.ErrorMessage = "Invalid value";
                    }
                        break;
                //Special cases can be found it here
                default:
                    // Edits to every other column pass without checks.
                    break;
            }
            
        }
       
    }
}
