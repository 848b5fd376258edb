/*
 * Picks the grid cell style for an MCObject row, returning ReadableCellStyle or WriteableCellStyle
 * depending on whether the object or any of its sub-objects can be written. Items that are not
 * MCObjects get null, which leaves the grid's default style.
 */
using System;
using MCManager.Models;
using MCManager.Models.Enums;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using System.Windows.Controls;

namespace MCManager.ViewModels
{
    public class MCGridCellStyleSelector : StyleSelector
    {
        public Style ReadableCellStyle { get; set; }
        public Style WriteableCellStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is MCObject)
            {
                MCObject cellItem = (MCObject)item;
                // The index is converted to a number so it can be checked against the manager's
                // blacklist.
                uint u32CellIndex = DataConverter.getNumericValueU32(cellItem.Index);

                // Blacklisted indexes are shown as readable even when the object itself is
                // writable.
                if (MCManagerClass.Instance.IsInBlackList(u32CellIndex))
                {
                    return ReadableCellStyle;
                }

                if (cellItem.AccessType == AccessTypeValue.Const ||
                    cellItem.AccessType == AccessTypeValue.ReadOnly)
                {
                    // No sub object, the master object is not writeable
                    if (cellItem.SubNumber == 0)
                    {
                        return ReadableCellStyle;
                    }
                    // Check if one of the sub object is writeable.
                    else
                    {
                        // A read-only parent is still shown as writeable when any sub-object is
                        // ReadWrite or WriteOnly; e.g. a Const object with one ReadWrite
                        // sub-object gets WriteableCellStyle.
                        foreach (MCObject subObject in cellItem.SubObjects)
                        {
                            if (subObject.AccessType == AccessTypeValue.ReadWrite ||
                                subObject.AccessType == AccessTypeValue.WriteOnly)
                            {
                                return WriteableCellStyle;
                            }
                        }
                        return ReadableCellStyle;
                    }                    
                }
                else
                {
                    // Any access type other than Const and ReadOnly lands here.
                    return WriteableCellStyle;
                }
            }
            return null;
        }
    }
}
