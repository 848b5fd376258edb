using System;
using System.Globalization;
using System.Windows.Markup;

namespace MCManager.ViewModels.ViewHelpers
{
    /// <summary>
    /// Base of the value converters, so that a converter can be written inline in XAML.
    /// </summary>
    public abstract class BaseConverter : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }

    /// <summary>
    /// Turns an image file name (the parameter) into the path of the image among the program's
    /// resources, in the form the views bind to ("../Resources/name.png").
    /// </summary>
    public class ConfigKeyToImageSourceConverter : BaseConverter
    {
        public const string ImagesFolder = "../Resources/";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ImagesFolder + (string)parameter;
        }
    }
}
