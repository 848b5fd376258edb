using System.Windows.Controls;
using MCComposer.ViewModels;

namespace MCComposer.Views
{
    /// <summary>
    /// The drive's "Program Memory" page (tree node "Program Memory"); read only, the composer
    /// window edits the macros.
    /// </summary>
    public partial class DriveMacrosView : UserControl
    {
        private DriveMacrosViewModel _vm;

        public DriveMacrosView()
        {
            InitializeComponent();
            _vm = new DriveMacrosViewModel();
            DataContext = _vm;
        }
    }
}
