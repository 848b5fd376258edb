using CommonServiceLocator;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using GardeVex.ViewModels;
using MCManager.Models;

namespace GardeVex.Views
{
    public partial class GardeVex : UserControl, ICustomApp
    {
        GardeVexViewModel _viewModel;

        /// <summary>
        /// Host control for the firmware update tool; it owns its view model and binds it as
        /// DataContext, so bindings in the XAML resolve against GardeVexViewModel.
        /// </summary>
        public GardeVex()
        {
            InitializeComponent();
            _viewModel = new GardeVexViewModel();
            this.DataContext = _viewModel;
        }

        #region ICustomApp
        /// <summary>
        /// The controller passed in here is the one the update disconnects before opening the CAN
        /// interface.
        /// </summary>
        public void SetMotionController(MotionController motionController)
        {
            _viewModel.MotionController = motionController;
        }

        public void LoadConfiguration(System.IO.StreamReader streamReader)
        {

        }

        /// <summary>
        /// Device scanning happens here rather than in the constructor, so the adapter list is
        /// rebuilt each time the app is loaded.
        /// </summary>
        public void Load()
        {
            _viewModel.OnLoad();
        }

        public void SaveConfiguration(StreamWriter streamWriter)
        {

        }

        public void Unload()
        {
            
        }

        #endregion ICustomApp
    }
}
