/*
 * Picks a grid cell style for MCObject items: the expandable style when SubNumber is above zero,
 * otherwise the not-expandable one, so a zero or negative count gets no expander. Any other item
 * gets null, so no style from this selector applies. Both styles are assigned from outside and
 * stay null until then.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MCManager.Models;

namespace MCManager.ViewModels
{  
    public class MCGridExpanderCellStyleSelector : StyleSelector
    {
        #region PROPERTIES
        public Style ExpandableCellStyle
        {
            get;
            set;
        }
        public Style NotExpandableCellStyle
        {
            get;
            set;
        }
        #endregion

        #region OVERRIDEN FUNCTIONS
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is MCObject)
            {
                MCObject mcObject = (MCObject)item;
                if (mcObject.SubNumber > 0)
                {
                    return ExpandableCellStyle;
                }
                else
                {
                    return NotExpandableCellStyle;
                }
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
