using Telerik.Windows.Controls;

namespace MCManager.Models.Controls
{
    public class CustomRadNumericUpDown : RadNumericUpDown
    {
        public CustomRadNumericUpDown(): base()
        {
            // Makes WPF resolve this control's template from a style keyed to this subtype rather
            // than to RadNumericUpDown.
            DefaultStyleKey = typeof(CustomRadNumericUpDown);
            this.NullValue = "0"; // We add null value as we need to set the value to something once the TextBox is empty.
        }
    }
}
