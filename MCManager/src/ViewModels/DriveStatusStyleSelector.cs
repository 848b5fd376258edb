/*
 * Chooses a cell style for drive-state items. MCState objects whose Active flag is true get
 * ActiveStateCellStyle, other MCState objects get NormalCellStyle, and any other item gets null,
 * which leaves the default style in place.
 */
using MCManager.Models;
using System.Windows;
using System.Windows.Controls;

namespace MCManager.ViewModels
{
    public class DriveStatusStyleSelector : StyleSelector
    {
        public Style NormalCellStyle { get; set; }
        public Style ActiveStateCellStyle { get; set; }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is MCState)
            {
                if ((item as MCState).Active == true)
                    return ActiveStateCellStyle;
                else
                    return NormalCellStyle;
            }

            return null;
        }
    }
}
