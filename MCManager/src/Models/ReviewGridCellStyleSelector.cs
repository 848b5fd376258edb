/*
 * Chooses a review grid cell style from a ReviewParameterInfo's activity and synchronization
 * flags, picking one of three styles assigned through its properties.
 */
using System.Windows.Controls;

//Used in the "Review configurtion" panel for chasing the syncronization grid
namespace MCManager.Models
{
    public class ReviewGridCellStyleSelector : StyleSelector
    {
        public override System.Windows.Style SelectStyle(object item, System.Windows.DependencyObject container)
        {
            System.Windows.Style style = null;
            if (item is ReviewParameterInfo)
            {
                ReviewParameterInfo parameterInfo = (ReviewParameterInfo)item;
                // IsActive is tri-state; both true and the mixed null state count as active here,
                // so only fully inactive items get the inactive style.
                if (parameterInfo.IsActive != false)
                {
                    if (parameterInfo.IsSync == true)
                    {
                        style = this.SyncrhonizedCellStyle;
                    }
                    else
                    {
                        style = this.NotSyncrhonizedCellStyle;
                    }
                }
                else
                {
                    style = this.NotActivedCellStyle;
                }
            }
            // Items of any other type, and style properties left unset, yield null, which leaves
            // the container's default style in place.
            return style;
        }


        public System.Windows.Style SyncrhonizedCellStyle
        {
            get;
            set;
        }

        public System.Windows.Style NotSyncrhonizedCellStyle
        {
            get;
            set;
        }

        public System.Windows.Style NotActivedCellStyle
        {
            get;
            set;
        }
    }
}
