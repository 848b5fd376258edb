using MCComposer.Models;
using MCComposer.ViewModels;
using Telerik.Windows.Controls;

namespace MCComposer.Views
{
    /// <summary>
    /// Dialog that copies or moves the functions of one macro to another of the same file.
    /// </summary>
    public partial class MacroCopyWindow : RadWindow
    {
        public MacroCopyWindow(ComposerFile composerFile, ushort u16MacroOrigin)
        {
            InitializeComponent();

            MacroCopyWindowViewModel vm = new MacroCopyWindowViewModel(composerFile, u16MacroOrigin);
            vm.Window = this;
            DataContext = vm;
        }
    }
}
