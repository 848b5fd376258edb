/*
 * Holds the colours and brushes the views share, each a public static field set once when the
 * class is first used.
 */
using System.Windows.Media;

namespace MCManager
{
    /// <summary>
    /// Colours and brushes shared by the views: values in sync, values modified and not yet
    /// written, wizard messages and status bar states.
    /// </summary>
    public static class LayoutValues
    {
        public static Color BaseColor = Colors.Black;
        /// <summary>
        /// The colours are declared before the brushes that use them. Static fields initialize in
        /// text order, so moving a brush above its colour would build it from default(Color), which
        /// is transparent.
        /// </summary>
        public static Color ModifiedColor = Color.FromRgb(0xE0, 0x6C, 0x00);
        public static Color CorporativeColor = Color.FromRgb(0x00, 0x7A, 0x5E);

        /// <summary>
        /// A brush takes the colour's value at initialization, because Color is a struct, so
        /// assigning BaseColor later leaves BaseBrush unchanged.
        /// </summary>
        public static SolidColorBrush BaseBrush = new SolidColorBrush(BaseColor);
        public static SolidColorBrush ModifiedBrush = new SolidColorBrush(ModifiedColor);
        public static SolidColorBrush DisabledBrush = new SolidColorBrush(Colors.Gray);
        public static SolidColorBrush BaseHeaderColor = new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C));
        public static SolidColorBrush FineTuningHeader = new SolidColorBrush(CorporativeColor);
        public static SolidColorBrush ToolbarIconColor = new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C));

        public static SolidColorBrush WizardSuccessBrush = new SolidColorBrush(Colors.Green);
        public static SolidColorBrush WizardErrorBrush = new SolidColorBrush(Colors.Red);
        public static SolidColorBrush WizardWarningBrush = new SolidColorBrush(Colors.DarkOrange);
        public static SolidColorBrush WizardCorporativeBrush = new SolidColorBrush(CorporativeColor);

        public static SolidColorBrush StatusBarBackgroundGreenBrush = new SolidColorBrush(Colors.LimeGreen);
        public static SolidColorBrush StatusBarBackgroundOrangeBrush = new SolidColorBrush(Colors.Orange);
        public static SolidColorBrush StatusBarBackgroundRedBrush = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// Transparent lets the default status bar show whatever lies behind it instead of a colour
        /// of its own.
        /// </summary>
        public static SolidColorBrush StatusBarBackgroundDefaultBrush = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush StatusBarBackgroundCorporativeGreenBrush = new SolidColorBrush(CorporativeColor);
    }
}
