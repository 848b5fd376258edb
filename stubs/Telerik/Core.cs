// Stand-in for Telerik UI for WPF: the XAML namespace map, view-model base, command, collections,
// filtering, visual-tree helpers, palette, masked-input tokens and the global switches.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.ChartView")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.Docking")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.GridView")]

namespace Telerik.Windows
{
    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);

    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}

namespace Telerik.Windows.Controls
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // OnPropertyChanged(() => Name) raises for the property the expression names.
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression) => OnPropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        public DelegateCommand(Action<object> execute) { this.execute = execute; }
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
    }

    public static class StyleManager
    {
        public static bool IsEnabled { get; set; } = true;
    }

    public static class ParentOfTypeExtensions
    {
        // Starts at the element itself: a RadWindow here is its own host window.
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var e = element; e != null; e = (e is Visual ? VisualTreeHelper.GetParent(e) : null) ?? LogicalTreeHelper.GetParent(e))
                if (e is T found) return found;
            return null;
        }
    }

    public static class ChildrenOfTypeExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T found) yield return found;
                foreach (var inner in child.ChildrenOfType<T>()) yield return inner;
            }
        }
    }
}

namespace Telerik.Windows.Controls.ColorPicker
{
    public class StandardPalette
    {
        // The ten standard colours: dark red, red, orange, yellow, light green, green, light blue,
        // blue, dark blue, purple.
        public IEnumerable<Color> GetColors() =>
            new[] { "#FFC00000", "#FFFF0000", "#FFFFC000", "#FFFFFF00", "#FF92D050", "#FF00B050", "#FF00B0F0", "#FF0070C0", "#FF002060", "#FF7030A0" }
                .Select(c => (Color)ColorConverter.ConvertFromString(c)).ToList();
    }
}

namespace Telerik.Windows.Controls.MaskedInput.Tokens
{
    public enum TokenTypes { Static }

    public interface ITokenValidationRule
    {
        char Token { get; }
        TokenTypes Type { get; }
        bool IsValid(char ch);
    }

    public static class TokenLocator
    {
        private static readonly List<ITokenValidationRule> rules = new List<ITokenValidationRule>();
        public static ITokenValidationRule GetTokenRule(char token, TokenTypes type) => rules.FirstOrDefault(r => r.Token == token && r.Type == type);
        public static void AddCustomValidationRule(ITokenValidationRule rule) => rules.Add(rule);
    }
}

namespace Telerik.Windows.Automation.Peers
{
    public enum AutomationMode { Disabled }

    public static class AutomationManager
    {
        public static AutomationMode AutomationMode { get; set; }
    }
}

namespace Telerik.Windows.Data
{
    public class RadObservableCollection<T> : ObservableCollection<T>
    {
        private bool suspended;
        public RadObservableCollection() { }
        public RadObservableCollection(IEnumerable<T> items) : base(items) { }

        public void SuspendNotifications() => suspended = true;

        // Resuming reports everything that changed meanwhile as one reset.
        public void ResumeNotifications()
        {
            suspended = false;
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void AddRange(IEnumerable<T> items) => Batch(items, Add);
        public void RemoveRange(IEnumerable<T> items) => Batch(items, item => Remove(item));

        private void Batch(IEnumerable<T> items, Action<T> change)
        {
            bool wasSuspended = suspended;
            suspended = true;
            foreach (var item in items.ToList()) change(item);
            if (!wasSuspended) ResumeNotifications();
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) { if (!suspended) base.OnCollectionChanged(e); }
        protected override void OnPropertyChanged(PropertyChangedEventArgs e) { if (!suspended) base.OnPropertyChanged(e); }
    }

    public enum FilterOperator
    {
        IsEqualTo, IsNotEqualTo, IsGreaterThanOrEqualTo, IsLessThanOrEqualTo, StartsWith, EndsWith,
        DoesNotContain, IsContainedIn, IsNotContainedIn, IsNull, IsNotNull, IsEmpty, IsNotEmpty
    }

    public class FilterDescriptor
    {
        private readonly string member;
        private readonly FilterOperator filterOperator;
        private readonly object value;

        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
            this.member = member; this.filterOperator = filterOperator; this.value = value;
        }

        // Compares the item's member with the value as text (case-insensitive); the ordering
        // operators compare the member with the value converted to the member's type.
        internal bool Matches(object item)
        {
            object actual = item?.GetType().GetProperty(member)?.GetValue(item);
            string a = Convert.ToString(actual, CultureInfo.CurrentCulture) ?? "", v = Convert.ToString(value, CultureInfo.CurrentCulture) ?? "";
            Func<int> order = () => Comparer<object>.Default.Compare(actual, actual == null ? value : Convert.ChangeType(value, actual.GetType(), CultureInfo.CurrentCulture));
            switch (filterOperator)
            {
                case FilterOperator.IsEqualTo: return string.Equals(a, v, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.IsNotEqualTo: return !string.Equals(a, v, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.IsGreaterThanOrEqualTo: return order() >= 0;
                case FilterOperator.IsLessThanOrEqualTo: return order() <= 0;
                case FilterOperator.StartsWith: return a.StartsWith(v, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.EndsWith: return a.EndsWith(v, StringComparison.OrdinalIgnoreCase);
                case FilterOperator.DoesNotContain: return a.IndexOf(v, StringComparison.OrdinalIgnoreCase) < 0;
                case FilterOperator.IsContainedIn: return v.IndexOf(a, StringComparison.OrdinalIgnoreCase) >= 0;
                case FilterOperator.IsNotContainedIn: return v.IndexOf(a, StringComparison.OrdinalIgnoreCase) < 0;
                case FilterOperator.IsNull: return actual == null;
                case FilterOperator.IsNotNull: return actual != null;
                case FilterOperator.IsEmpty: return a.Length == 0;
                default: return a.Length != 0;
            }
        }
    }
}
