/*
 * Chooses one of four data templates for an MCOnlineInfo item from the combination of its
 * UpdateFWVisibility and UpdateHWConfigVisibility values.
 */
using System.Windows;
using System.Windows.Controls;
using MCManager.Models;

namespace MCManager.ViewModels.ViewHelpers
{
    public class ActionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) 
        {
            DataTemplate dataTemplate = null;
            MCOnlineInfo itemObj = item as MCOnlineInfo;
            // Any other item, including null, gets a null template.
            if (item is MCOnlineInfo)
            {
                // Only Visibility.Visible counts as updateable, so Hidden and Collapsed behave
                // alike. The four branches cover every pairing, so one always matches. For
                // example, FW Collapsed with HW Visible selects nonFWUpdateableHWUpdateableDrive.
                if (itemObj.UpdateFWVisibility == Visibility.Visible && itemObj.UpdateHWConfigVisibility == Visibility.Visible)
                    dataTemplate = this.fwUpdateableHWUpdateableDrive;
                else if (itemObj.UpdateFWVisibility != Visibility.Visible && itemObj.UpdateHWConfigVisibility == Visibility.Visible)
                    dataTemplate = this.nonFWUpdateableHWUpdateableDrive;
                else if (itemObj.UpdateFWVisibility == Visibility.Visible && itemObj.UpdateHWConfigVisibility != Visibility.Visible)
                    dataTemplate = this.fwUpdateableNonHWUpdateableDrive;
                else if (itemObj.UpdateFWVisibility != Visibility.Visible && itemObj.UpdateHWConfigVisibility != Visibility.Visible)
                    dataTemplate = this.nonFWUpdateableNonHWUpdateableDrive;
            }
            // Still null if the matching template property was never assigned.
            return dataTemplate;
        }

        /// <summary>
        /// Each property holds the template for one pairing, with the FW state named first and the
        /// HW state second.
        /// </summary>
        public DataTemplate fwUpdateableHWUpdateableDrive { get; set; }
        public DataTemplate nonFWUpdateableHWUpdateableDrive { get; set; }
        public DataTemplate fwUpdateableNonHWUpdateableDrive { get; set; }
        public DataTemplate nonFWUpdateableNonHWUpdateableDrive { get; set; }
    }
}
