/*
 * Chooses the style for the value cell of each grid row. Rows that cannot be edited, because of
 * their access type, sub objects or a blacklisted index, get ReadableCellStyle, and write-only
 * rows get WriteableSyncrhonizedCellStyle. Every other MCObject row has Value and SyncValue
 * converted to the numeric type named by DataType. It gets the synchronized style when they are
 * equal and WriteableNotSyncrhonizedCellStyle otherwise. Each style comes from a settable property
 * and is returned as it stands.
 */
using System;
using MCManager.Models;
using MCManager.Models.Enums;
using Telerik.Windows.Controls.GridView;
using System.Windows;
using System.Windows.Controls;

namespace MCManager.ViewModels
{
    /// <summary>
    /// Picks the value cell style. The choices are read-only, writeable with Value equal to
    /// SyncValue, or writeable with a difference.
    /// </summary>
    public class MCGridAppValueCellStyleSelector : StyleSelector
    {
        /// <summary>
        /// An unassigned style property is null, and SelectStyle then returns null for every row
        /// that falls into its case.
        /// </summary>
        public Style ReadableCellStyle { get; set; }
        public Style WriteableSyncrhonizedCellStyle { get; set; }
        public Style WriteableNotSyncrhonizedCellStyle { get; set; }

        /// <summary>
        /// Only item is read, and container is ignored. Rows are checked in a fixed order: the
        /// read-only rules first, then write-only, then the value comparison.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is MCObject)
            {
                // The cast follows the type test, so it cannot fail here. The index conversion
                // below sits outside the try block, so an exception from it reaches the caller of
                // SelectStyle instead of picking a style.
                MCObject cellItem = (MCObject)item;
                // The index is converted to a number for the blacklist lookup.
                uint u32CellIndex = DataConverter.getNumericValueU32(cellItem.Index);

                // Entries with sub objects, no access, read-only access or a blacklisted index
                // always get the readable style.
                if (cellItem.AccessType == AccessTypeValue.Const ||
                    cellItem.AccessType == AccessTypeValue.ReadOnly ||
                    cellItem.SubNumber > 0 ||
                    MCManagerClass.Instance.IsInBlackList(u32CellIndex))
                {
                    // Returning here means read-only and blacklisted rows never reach the Value
                    // and SyncValue comparison, so neither value is converted for them.
                    return ReadableCellStyle;
                }

                // Write-only entries are never compared with SyncValue and always get the
                // synchronized style.
                if (cellItem.AccessType == AccessTypeValue.WriteOnly)
                {
                    // Returning before the switch means the SyncValue of a write-only row is never
                    // converted or read.
                    return WriteableSyncrhonizedCellStyle;
                }

                // Value and SyncValue are both converted to the declared numeric type and compared
                // as numbers, not as raw values.
                try
                {
                    // A data type not listed here skips the comparison and ends as not
                    // synchronized.
                    switch (cellItem.DataType)
                    {
                        // Each case has its own braces so that value and syncValue can be declared
                        // again in every case. For example, if both Value and SyncValue convert to
                        // 200, the synchronized style is returned. If SyncValue converts to 199,
                        // the case breaks and the not synchronized style follows.
                        case DataTypeValue.UInt8:
                            {
                                byte value = DataConverter.getNumericValueU8(cellItem.Value);
                                byte syncValue = DataConverter.getNumericValueU8(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                // Breaking out of the switch on a mismatch falls through to the
                                // not synchronized return after the try block.
                                break;
                            }
                        case DataTypeValue.UInt16:
                            {
                                ushort value = DataConverter.getNumericValueU16(cellItem.Value);
                                ushort syncValue = DataConverter.getNumericValueU16(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                        case DataTypeValue.UInt32:
                            {
                                uint value = DataConverter.getNumericValueU32(cellItem.Value);
                                uint syncValue = DataConverter.getNumericValueU32(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                        case DataTypeValue.UInt64:
                            {
                                ulong value = DataConverter.getNumericValueU64(cellItem.Value);
                                ulong syncValue = DataConverter.getNumericValueU64(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                        // The signed cases work the same way as the unsigned ones, converting both
                        // values at the width and sign of their type before comparing.
                        case DataTypeValue.Int8:
                            {
                                SByte value = DataConverter.getNumericValue8(cellItem.Value);
                                SByte syncValue = DataConverter.getNumericValue8(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                        case DataTypeValue.Int16:
                            {                    
                                Int16 value = DataConverter.getNumericValue16(cellItem.Value);
                                Int16 syncValue = DataConverter.getNumericValue16(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                        case DataTypeValue.Int32:
                            {
                                Int32 value = DataConverter.getNumericValue32(cellItem.Value);
                                Int32 syncValue = DataConverter.getNumericValue32(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                        case DataTypeValue.Int64:
                            {
                                Int64 value = DataConverter.getNumericValue64(cellItem.Value);
                                Int64 syncValue = DataConverter.getNumericValue64(cellItem.SyncValue);
                                if (value == syncValue)
                                {
                                    return WriteableSyncrhonizedCellStyle;
                                }
                                break;
                            }
                    }
                }
                catch (Exception) { }   

                // Reached after a mismatch, an unlisted type, or a conversion that threw and was
                // swallowed above.
                return WriteableNotSyncrhonizedCellStyle;
            }
            // Items that are not MCObject get no style from this selector.
            return null;
        }
    }
}
