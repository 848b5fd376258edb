/*
 * Chooses one of four row styles for MCObject items from two questions: can the object be written,
 * and does it have sub-objects. The object's Index is converted to a number through
 * DataTransformer and checked against the MCManagerClass blacklist, and a blacklisted object
 * always gets a readable style. An object whose access type is zero or ReadOnly is also readable,
 * unless one of its sub-objects is ReadWrite or WriteOnly. IsWriteable answers the first question
 * alone and does not look at sub-objects.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;
using MCManager.Models;
namespace MCManager.ViewModels
{
    public class MCGridRowStyleSelector : StyleSelector
    {
        #region PROPERTIES
        public Style ReadableExpandableStyle
        {
            get;
            set;
        }
        public Style ReadableNotExpandableStyle
        {
            get;
            set;
        }
        public Style WriteableExpandableStyle
        {
            get;
            set;
        }
        public Style WriteableNotExpandableStyle
        {
            get;
            set;
        }
        #endregion

        #region PUBLIC FUNCTIONS

        /// <summary>
        /// The item is cast without a check, so anything other than an MCObject throws
        /// InvalidCastException; callers must filter first.
        /// </summary>
        public bool IsWriteable(object item)
        {
            MCObject mcObject = (MCObject)item;
            DataTransformer validator = new DataTransformer();
            uint numericValue = validator.getNumericValueU32(mcObject.Index);

            if (MCManagerClass.Instance.IsInBlackList(numericValue))
            {
                return false;
            }
            if (mcObject.AccessType == 0 || mcObject.AccessType == AccessTypeValue.ReadOnly)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion


        #region OVERRIDEN FUNCTIONS
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A non-MCObject item gets null, so no style from this selector applies.
            if ((!(item is MCObject)))
            {
                return null;
            }
            MCObject mcObject = (MCObject)item;
            DataTransformer validator = new DataTransformer();
            uint numericValue = validator.getNumericValueU32(mcObject.Index);

            // The blacklist check runs before the access check, so a blacklisted object that is
            // otherwise writable still gets a readable style.
            if (MCManagerClass.Instance.IsInBlackList(numericValue))
            {
                if (mcObject.SubNumber == 0)
                {
                    return ReadableNotExpandableStyle;
                }
                else
                {
                    return ReadableExpandableStyle;
                }
            }
            if (mcObject.AccessType == 0 || mcObject.AccessType == AccessTypeValue.ReadOnly)
            {
                // Here any non-zero SubNumber counts as expandable, including a negative one.
                if (mcObject.SubNumber == 0)
                {
                    return ReadableNotExpandableStyle;
                }
                else
                {
                    // The first ReadWrite or WriteOnly sub-object makes the row
                    // writeable-expandable. A read-only parent with such a child is therefore
                    // shown as writeable, while IsWriteable returns false for it.
                    foreach (MCObject mcSubObject in mcObject.SubObjects)
                    {
                        if (mcSubObject.AccessType == AccessTypeValue.ReadWrite || mcSubObject.AccessType == AccessTypeValue.WriteOnly)
                        {
                            return WriteableExpandableStyle;
                        }
                    }
                    return ReadableExpandableStyle;
                }
            }
            else
            {
                if (mcObject.SubNumber == 0)
                {
                    return WriteableNotExpandableStyle;
                }
                else
                {
                    return WriteableExpandableStyle;
                }
            }
        }
        #endregion
    }
}
