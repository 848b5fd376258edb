// Stand-in for Telerik UI for WPF: the slider, the masked text input, date picker, data filter and the grid's
// data column, each on its plain WPF equivalent.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls.Data.DataFilter;
using Telerik.Windows.Controls.MaskedInput.Tokens;

namespace Telerik.Windows.Controls
{
    // Raises SelectionChanged whenever the value changes.
    public class RadSlider : Slider
    {
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RadRoutedEventHandler), typeof(RadSlider));
        public event RadRoutedEventHandler SelectionChanged { add => AddHandler(SelectionChangedEvent, value); remove => RemoveHandler(SelectionChangedEvent, value); }

        protected override void OnValueChanged(double oldValue, double newValue)
        {
            base.OnValueChanged(oldValue, newValue);
            RaiseEvent(new RadRoutedEventArgs(SelectionChangedEvent, this));
        }
    }

    // One character per mask position; a position whose mask character has a token rule takes only
    // the characters the rule accepts. Value is the text typed.
    public class RadMaskedTextInput : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(string), typeof(RadMaskedTextInput),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadMaskedTextInput)d).Text = (string)e.NewValue));
        public string Value { get => (string)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public string Mask { get => mask; set { mask = value ?? ""; MaxLength = mask.Length; } }
        private string mask = "";

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            for (int i = 0; i < e.Text.Length; i++)
            {
                int position = CaretIndex + i;
                ITokenValidationRule rule = position < mask.Length ? TokenLocator.GetTokenRule(mask[position], TokenTypes.Static) : null;
                if (position >= mask.Length || (rule != null && !rule.IsValid(e.Text[i]))) e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        protected override void OnTextChanged(TextChangedEventArgs e) { base.OnTextChanged(e); Value = Text; }
    }

    // DateTimeText is the selected date written in Culture's short date pattern, and a text in that
    // pattern selects its date.
    public class RadDatePicker : DatePicker
    {
        public static readonly DependencyProperty DateTimeTextProperty = DependencyProperty.Register(nameof(DateTimeText), typeof(string), typeof(RadDatePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadDatePicker)d).SelectFromText()));
        public string DateTimeText { get => (string)GetValue(DateTimeTextProperty); set => SetValue(DateTimeTextProperty, value); }
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        private void SelectFromText()
        {
            if (DateTime.TryParseExact(DateTimeText, "d", Culture, DateTimeStyles.None, out DateTime date)) SelectedDate = date;
        }

        protected override void OnSelectedDateChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectedDateChanged(e);
            DateTimeText = SelectedDate?.ToString("d", Culture);
        }
    }

    // The filter editor over Source: when loaded it asks, through FilterOperatorsLoading, which
    // operators to offer.
    public class RadDataFilter : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(object), typeof(RadDataFilter));
        public object Source { get => GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public event EventHandler<FilterOperatorsLoadingEventArgs> FilterOperatorsLoading;

        public RadDataFilter()
        {
            Loaded += (s, e) => FilterOperatorsLoading?.Invoke(this, new FilterOperatorsLoadingEventArgs());
        }
    }

    // A grid column showing DataMemberBinding, or its CellTemplate over the row's item when it has one.
    public class GridViewDataColumn : GridViewColumn
    {
        public BindingBase DataMemberBinding { get => Binding; set => Binding = value; }
        public DataTemplate CellTemplate { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem) =>
            CellTemplate != null ? new ContentPresenter { Content = dataItem, ContentTemplate = CellTemplate } : base.GenerateElement(cell, dataItem);
    }
}
