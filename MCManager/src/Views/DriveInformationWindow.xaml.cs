using MCManager.Models;
using MCManager.ViewModels;
using Telerik.Windows.Controls;

namespace MCManager.Views
{
    /// <summary>
    /// Interaction logic for DriveInformationWindow.xaml: the additional information of a
    /// connected drive, read when the window is built.
    /// </summary>
    public partial class DriveInformationWindow : RadWindow
    {
        public DriveInformationWindow(MotionController motionController)
        {
            InitializeComponent();
            DataContext = new DriveInformationViewModel(motionController);
        }
    }
}
