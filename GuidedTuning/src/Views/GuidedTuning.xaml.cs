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
        /// Shows the pages the drive supports and keeps the settings that Unload writes back. The
        /// pages are built after that, since the position page writes its test signal when built.
        /// </summary>
        public void Load()
        {
            _viewModel.Load();
            PositionTab.Content = new global::GuidedTuning.Views.Position.PositionTuningView();
            VelocityTab.Content = new global::GuidedTuning.Views.Velocity.VelocityTuningView();
            TorqueTab.Content = new global::GuidedTuning.Views.Torque.TorqueTuningView();
        }

        public void SaveConfiguration(StreamWriter streamWriter)
        {

        }

        /// <summary>
        /// The pages that Load built stop their tests first, then the drive's settings are written
        /// back.
        /// </summary>
        public void Unload()
        {
            (PositionTab.Content as global::GuidedTuning.Views.Position.PositionTuningView)?.Unload();
            (VelocityTab.Content as global::GuidedTuning.Views.Velocity.VelocityTuningView)?.Unload();
            (TorqueTab.Content as global::GuidedTuning.Views.Torque.TorqueTuningView)?.Unload();
            _viewModel.Unload();
        }
        #endregion ICustomApp
    }
}
