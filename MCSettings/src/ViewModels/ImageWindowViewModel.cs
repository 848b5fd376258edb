using Telerik.Windows.Controls;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model of the window that shows one image, given by its path.
    /// </summary>
    public class ImageWindowViewModel : ViewModelBase
    {
        public ImageWindowViewModel(string imagePath)
        {
            ImagePath = imagePath;
        }

        public string ImagePath { get; private set; }
    }
}
