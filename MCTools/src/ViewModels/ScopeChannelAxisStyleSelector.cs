using MCTools.Models;
using System.Windows;
using System.Windows.Controls;

namespace MCTools.ViewModels
{
    internal class ScopeChannelAxisStyleSelector : StyleSelector
    {
        /// <summary>
        /// Every channel gets PrimaryChannelStyle; the other three styles are never returned, and
        /// non-channel items get no style.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is IScopeChannel)
                return PrimaryChannelStyle;
            return null;     
        }

        public Style PrimaryChannelStyle
        {
            get;
            set;
        }
        public Style SecondaryChannelStyle
        {
            get;
            set;
        }
        public Style ThirdChannelStyle
        {
            get;
            set;
        }
        public Style FourthChannelStyle
        {
            get;
            set;
        }
    }
}
