// Stand-in for Telerik UI for WPF: RadGridView and RadTreeListView on the plain WPF DataGrid, with
// Telerik's row, cell-validation and filter types.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class GridViewColumn : DataGridTextColumn
    {
        private string uniqueName;
        public string UniqueName { get => uniqueName ?? (Binding as Binding)?.Path?.Path; set => uniqueName = value; }
    }

    public static class GridViewColumnExtensions
    {
        // Columns are not elements, so they get their SetBinding here.
        public static BindingExpressionBase SetBinding(this DataGridColumn column, DependencyProperty property, BindingBase binding) => BindingOperations.SetBinding(column, property, binding);
    }

    public class RadGridView : DataGrid
    {
        public event EventHandler<RowLoadedEventArgs> RowLoaded;
        public event EventHandler<GridViewCellValidatingEventArgs> CellValidating;
        public new event EventHandler<GridViewSelectedCellsChangedEventArgs> SelectedCellsChanged;

        // The live selection, as an ObservableCollection (the composer casts it so).
        public new ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            foreach (object item in e.RemovedItems) SelectedItems.Remove(item);
            foreach (object item in e.AddedItems) SelectedItems.Add(item);
        }

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            RowLoaded?.Invoke(this, new RowLoadedEventArgs(e.Row as GridViewRowItem, e.Row.Item));
        }

        protected override void OnSelectedCellsChanged(SelectedCellsChangedEventArgs e)
        {
            base.OnSelectedCellsChanged(e);
            SelectedCellsChanged?.Invoke(this, new GridViewSelectedCellsChangedEventArgs());
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            base.OnAutoGeneratingColumn(e);
            if (e.Column is DataGridTextColumn text)
                e.Column = new GridViewColumn { Header = text.Header, Binding = text.Binding, SortMemberPath = text.SortMemberPath, IsReadOnly = text.IsReadOnly, UniqueName = e.PropertyName };
        }

        // An edit is committed only when CellValidating leaves IsValid set; otherwise the cell stays
        // in edit with ErrorMessage as its tool tip.
        protected override void OnCellEditEnding(DataGridCellEditEndingEventArgs e)
        {
            base.OnCellEditEnding(e);
            if (e.Cancel || e.EditAction != DataGridEditAction.Commit || !(e.Column is GridViewColumn column)) return;
            var args = new GridViewCellValidatingEventArgs(new GridViewCell(column), (e.EditingElement as TextBox)?.Text, e.Row as GridViewRowItem);
            CellValidating?.Invoke(this, args);
            e.Cancel = !args.IsValid;
            e.EditingElement.ToolTip = args.IsValid ? null : args.ErrorMessage;
        }
    }

    public class RadTreeListView : RadGridView
    {
        // Expanding the items shows every row's details; collapsing hides them.
        public static readonly DependencyProperty AutoExpandItemsProperty = DependencyProperty.Register(nameof(AutoExpandItems), typeof(bool), typeof(RadTreeListView),
            new PropertyMetadata(false, (d, e) => ((DataGrid)d).RowDetailsVisibilityMode = (bool)e.NewValue ? DataGridRowDetailsVisibilityMode.Visible : DataGridRowDetailsVisibilityMode.Collapsed));
        public bool AutoExpandItems { get => (bool)GetValue(AutoExpandItemsProperty); set => SetValue(AutoExpandItemsProperty, value); }

        // Rows show only while every descriptor matches them.
        public RadTreeListView()
        {
            FilterDescriptors.CollectionChanged += (s, e) =>
                Items.Filter = FilterDescriptors.Count == 0 ? null : new Predicate<object>(item => FilterDescriptors.All(f => f.Matches(item)));
        }

        public ObservableCollection<FilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<FilterDescriptor>();
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class RadRowItem : DataGridRow { }
    public class GridViewRowItem : RadRowItem { }
    public class GridViewRow : GridViewRowItem { }
    public class GridViewNewRow : GridViewRowItem { }

    public class GridViewCell
    {
        internal GridViewCell(GridViewColumn column) { Column = column; }
        public GridViewColumn Column { get; }
    }

    public class GridViewCellValidatingEventArgs : EventArgs
    {
        internal GridViewCellValidatingEventArgs(GridViewCell cell, object newValue, GridViewRowItem row) { Cell = cell; NewValue = newValue; Row = row; }
        public GridViewCell Cell { get; }
        public object NewValue { get; }
        public GridViewRowItem Row { get; }
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
    }

    public class RowLoadedEventArgs : EventArgs
    {
        internal RowLoadedEventArgs(GridViewRowItem row, object dataElement) { Row = row; DataElement = dataElement; }
        public GridViewRowItem Row { get; }
        public object DataElement { get; }
    }

    public class GridViewSelectedCellsChangedEventArgs : EventArgs { }
}

namespace Telerik.Windows.Controls.Data.DataFilter
{
    public class FilterOperatorsLoadingEventArgs : EventArgs
    {
        public ICollection<FilterOperator> AvailableOperators { get; } = new List<FilterOperator>((FilterOperator[])Enum.GetValues(typeof(FilterOperator)));
    }
}
