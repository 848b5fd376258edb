/*
 * Binding converter that turns a bound Color into a new SolidColorBrush for the view, and passes
 * any value coming back unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace MCTools.ViewModels
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if value is null or not a Color.
            Color c = (Color)value;
            return new SolidColorBrush(c);
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
