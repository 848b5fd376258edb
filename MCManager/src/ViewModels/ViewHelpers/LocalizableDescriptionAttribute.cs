using System;
using System.ComponentModel;
using System.Reflection;

namespace MCManager.ViewModels.ViewHelpers
{
    /// <summary>
    /// Description read from a static string property of a resource class, so the text follows
    /// the culture of the resources. An unknown key gives the key itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        private readonly string _resourceKey;
        private readonly Type _resourceType;

        public LocalizableDescriptionAttribute(string resourceKey, Type resourceType)
        {
            _resourceKey = resourceKey;
            _resourceType = resourceType;
        }

        public override string Description
        {
            get
            {
                PropertyInfo property = _resourceType.GetProperty(_resourceKey, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                return (property != null ? property.GetValue(null, null) as string : null) ?? _resourceKey;
            }
        }
    }

    public static class EnumExtender
    {
        /// <summary>
        /// The text of the member's [LocalizableDescription] (or [Description]); the member name
        /// when it has none.
        /// </summary>
        public static string GetLocalizedDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field != null ? (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) : null;
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
