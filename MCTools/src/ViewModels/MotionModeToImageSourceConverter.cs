/*
 * Binding converter that maps a MotionModes value to an icon name string. Most modes get their own
 * name, while Torque and Force share one. Any mode not listed falls back to the Homing name.
 * Converting back is not supported and always throws.
 */
using MCManager.Models.Enums;
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Windows.Data;

namespace MCTools.ViewModels
{
    public class MotionModeToImageSourceConverter : BaseConverter, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ConfigKeyToImageSourceConverter c = new ConfigKeyToImageSourceConverter();
            // The unboxing cast throws when value is null.
            MotionModes mode = (MotionModes)value;
            string source;
            switch (mode)
            {
                case MotionModes.Position:           
                    source = "map-marker";
                    break;
                case MotionModes.Velocity:
                    source = "tachometer";
                    break;
                // Torque and Force share one icon.
                case MotionModes.Torque:
                    source = "external-link-square";
                    break;
                case MotionModes.Force:
                    source = "external-link-square";
                    break;
                case MotionModes.MultiPoint:
                    source = "list-ol";
                    break;
                case MotionModes.Oscillation:
                    source = "rotate-left";
                    break;
                case MotionModes.OpenLoop:
                    source = "unlink";
                    break;
                case MotionModes.Homing:
                    source = "home";
                    break;
                // Any mode not listed gets the same icon as Homing.
                default:
                    source = "home";
                    break;
            }
            // The name is returned as a plain string whatever targetType asks for; for example,
            // Velocity yields tachometer.
            return source;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any binding that writes back through this converter fails here, so it only works in
            // one-way bindings.
            throw new Exception("Cant convert back");
        }
    }
}
