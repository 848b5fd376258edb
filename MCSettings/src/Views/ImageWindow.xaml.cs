/*
 * Shows an image in a fixed-size window: the path goes to a new ImageWindowViewModel used as data
 * context, and maximizing and resizing are turned off.
 */
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using MCSettings.ViewModels;
using MCLocalization;

using MCManager;
using System.Xml.Xsl;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MCSettings.Views
{
    public partial class ImageWindow : RadWindow
    {
        private ImageWindowViewModel _vm;
        public ImageWindow(string sImagePath)
        {
            this.InitializeComponent();
            _vm = new ImageWindowViewModel(sImagePath);
            this.DataContext = _vm;

            this.HideMaximizeButton = true;
            this.ResizeMode = ResizeMode.NoResize;
        }
    }
}
