using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using MCComposer.Models;
using MCComposer.ViewModels;
using Telerik.Windows.Controls;

namespace MCComposer.Views
{
    /// <summary>
    /// Composer window of one drive: macro list, the open macro's toolbar, blocks and errors, and
    /// the fields of the selected block.
    /// </summary>
    public partial class ComposerView : RadWindow
    {
        private ComposerViewModel _vm;

        public ComposerView(string sDrive, Window owner)
        {
            InitializeComponent();
            Owner = owner;
            _vm = new ComposerViewModel(sDrive, this);
            DataContext = _vm;
        }

        protected override void OnPreviewClosed(WindowPreviewClosedEventArgs args)
        {
            base.OnPreviewClosed(args);
            _vm.OnWindowClosed();
        }

        // The open macro's view model works on this grid (the block to add after, the selection).
        private void MacroGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is MacroViewModel macroViewModel)
                macroViewModel.GridView = MacroGrid;
        }

        private void MacroGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_vm.CurrentMacro != null)
                _vm.CurrentMacro.SelectFunction(MacroGrid.SelectedItem as IComposerFunction);
        }

        // The binding has set Active when Click is raised.
        private void Active_Click(object sender, RoutedEventArgs e)
        {
            _vm.ActivateFunction((IComposerFunction)((FrameworkElement)sender).DataContext);
        }

        // A block field is shown unless its DisplayAttribute says AutoGenerateField = false; the
        // blocks change that flag as their settings change.
        private void FieldsGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DisplayAttribute display = (e.PropertyDescriptor as PropertyDescriptor)?.Attributes[typeof(DisplayAttribute)] as DisplayAttribute;
            if (display == null || display.GetAutoGenerateField() == false)
                e.Cancel = true;
            else
                e.Column.Header = display.GetName() ?? e.PropertyName;
        }

        // The value is committed after this event, so the snapshot is taken afterwards.
        private void Grid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
                Dispatcher.BeginInvoke((Action)_vm.FunctionFieldEdited);
        }
    }
}
