using System.IO;
using System.Windows.Controls;
using MCManager.Models;

namespace GuidedTuning.Views
{
    /// <summary>
    /// Entry class of the guided tuning custom app: CustomAppsLoader creates it by name from
    /// GuidedTuning.dll, and the tune window shows it as its content. Inside this namespace the
    /// name GuidedTuning is this class, so the app's own namespaces are written with global::.
    /// </summary>
    public partial class GuidedTuning : UserControl, ICustomApp
    {
        global::GuidedTuning.ViewModels.GuidedTuningViewModel _viewModel;

        public GuidedTuning()
        {
            InitializeComponent();
            _viewModel = new global::GuidedTuning.ViewModels.GuidedTuningViewModel();
            this.DataContext = _viewModel;
        }

        #region ICustomApp
        public void SetMotionController(MotionController motionController)
        {
            _viewModel.MotionController = motionController;
        }

        public void LoadConfiguration(StreamReader streamReader)
        {

        }

        /// <summary>
        /// Shows the pages the drive supports and keeps the settings that Unload writes back.
        /// </summary>
        public void Load()
        {
            _viewModel.Load();
        }

        public void SaveConfiguration(StreamWriter streamWriter)
        {

        }

        /// <summary>
        /// The pages stop their tests first, then the drive's settings are written back.
        /// </summary>
        public void Unload()
        {
            ((global::GuidedTuning.Views.Position.PositionTuningView)PositionTab.Content).Unload();
            ((global::GuidedTuning.Views.Velocity.VelocityTuningView)VelocityTab.Content).Unload();
            ((global::GuidedTuning.Views.Torque.TorqueTuningView)TorqueTab.Content).Unload();
            _viewModel.Unload();
        }
        #endregion ICustomApp
    }
}
