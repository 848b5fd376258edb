/*
 * Picks a grid row style from a function item's Active flag: the active style when it is set, the
 * inactive one otherwise. Any other item gets null, which leaves the grid's default style.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MCComposer.Models;

namespace MCComposer.ViewModels
{
    public class MacroGridRowStyleSelector : StyleSelector
    {
        /// <summary>
        /// A style left unset also yields null for function rows.
        /// </summary>
        public Style NotExpandableNotActiveStyle { get; set; }
        public Style NotExpandableActiveStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is IComposerFunction)
            {
                IComposerFunction function = (IComposerFunction)item;
                EFunctionType functionType = function.Type;
                if (function.Active)
                {
                    return NotExpandableActiveStyle;
                    
                }
                else
                {
                    return NotExpandableNotActiveStyle;
                }
            }
            return null;
        }
    }
}
