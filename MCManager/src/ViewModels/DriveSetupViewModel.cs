/*
 * Keeps one Telerik RadWindow reference that callers set and read through the Window property,
 * without validation or change notification.
 */
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    internal class DriveSetupViewModel
    {
        /// <summary>
        /// Stays null until Window is assigned.
        /// </summary>
        private RadWindow _window;
        public DriveSetupViewModel()
        {
            
        }

        public RadWindow Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
            }
        }
    }
}
