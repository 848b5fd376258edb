using MCTools.Models;
using System.Windows;
using System.Windows.Controls;

namespace MCTools.ViewModels
{
    internal class ScopeChannelAxisStyleSelector : StyleSelector
    {
        /// <summary>
        /// A channel gets the style of its chart (SelectedChart 1 to 4: primary, secondary, third,
        /// fourth; any other number gets the primary one); non-channel items get no style.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is IScopeChannel)
            {
                switch (((IScopeChannel)item).SelectedChart)
                {
                    case 2: return SecondaryChannelStyle;
                    case 3: return ThirdChannelStyle;
                    case 4: return FourthChannelStyle;
                    default: return PrimaryChannelStyle;
                }
            }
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
