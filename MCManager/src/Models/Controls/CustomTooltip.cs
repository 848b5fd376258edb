/*
 * A WPF tooltip whose text comes from a lookup in TooltipsDatabase.Instance. Setting
 * TooltipContentId runs that lookup at once and stores the matching description as TooltipText.
 * TooltipPlacement turns a placement word into a WPF PlacementMode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MCManager.Models.Controls
{
    public class CustomTooltip : ToolTip
    {
        private string _tooltipPlacement;
        private string _tooltipText;
        private string _tooltipContentId;

        public CustomTooltip()
        {
            // With the default Right placement, this shifts the tooltip 10 device-independent
            // pixels away from its target.
            HorizontalOffset = 10;
            _tooltipPlacement = "";
            Placement = PlacementMode.Right;
            _tooltipText = "";
            IsEnabled = true;
            _tooltipContentId = "";
        }

        public String TooltipContentId
        {
            set
            {
                _tooltipContentId = value;
                // The stored id and the looked-up text are updated together, so TooltipText always
                // matches the most recently assigned id.
                UpdateCustomTooltip(value);
            }
            get
            {
                return _tooltipContentId;
            }
        }

        public String TooltipPlacement
        {
            set
            {
                _tooltipPlacement = value;
                // The comparison is exact and case-sensitive. "down", null or any other value
                // falls back to Right.
                if (value == "Down")
                {
                    Placement = PlacementMode.Bottom;
                }
                else
                {
                    Placement = PlacementMode.Right;
                }
            }
            get
            {
                return _tooltipPlacement;
            }
        }

        public string TooltipText
        {
            set { _tooltipText = value; }
            get
            { return _tooltipText; }
        }

        public void UpdateCustomTooltip(String tooltipContentId)
        {
            TooltipsDatabase.TooltipEntry tooltipEntry = TooltipsDatabase.Instance.FindTooltipByName(tooltipContentId);
            // When no entry matches, the text becomes an empty string rather than null.
            _tooltipText = tooltipEntry != null ? tooltipEntry.description : "";
        }
    }
}
