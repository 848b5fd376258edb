/*
 * Configures the drive's velocity tuning test for the inherited tuning view model and exposes the
 * six velocity loop gains. GetTest sets the test's type and bandwidth. Each gain reads and writes
 * the controller's current velocity loop settings directly.
 */
using MCLIB_NET;
using MCManager.Models;

namespace MCSettings.ViewModels.Autotuning
{
    /// <summary>
    /// Velocity loop tuning: the drive's velocity tuning test and the velocity loop gains.
    /// </summary>
    public class VelocityTuningViewModel : TuningViewModel
    {
        public VelocityTuningViewModel() : base(Category.VelocityLoop)
        {
        }

        /// <summary>
        /// Looked up on every access, so the gains always act on whatever velocity loop object
        /// ConfigHelper holds at that moment.
        /// </summary>
        private SettingsVelocityLoop Loop { get { return _myMC.ConfigHelper.VelocityLoopSettings; } }

        /// <summary>
        /// Changes the node's own test object in place rather than creating a new one.
        /// DesiredBandwidth is read when this is called, so a bandwidth edited afterwards reaches
        /// the test only on the next call.
        /// </summary>
        protected override IObjectsTest GetTest(INode node)
        {
            VelocityTuningTest test = node.VelocityTuningTest;
            test.TestType = EVelocityTuningTestTypeManaged.eVT_TT_EXC;
            test.DesiredBandwidth = DesiredBandwidth;
            return test;
        }

        /// <summary>
        /// Each gain is passed through as the raw uint drive value, with no unit conversion and no
        /// comparison against a synchronized copy.
        /// </summary>
        public uint ProportionalGain { get { return Loop.ProportionalGain; } set { Loop.ProportionalGain = value; } }
        public uint IntegralGain { get { return Loop.IntegralGain; } set { Loop.IntegralGain = value; } }
        public uint DerivativeGain { get { return Loop.DerivativeGain; } set { Loop.DerivativeGain = value; } }
        public uint IntegralAWGain { get { return Loop.IntegralAWGain; } set { Loop.IntegralAWGain = value; } }
        public uint AccelerationFFGain { get { return Loop.AccelerationFFGain; } set { Loop.AccelerationFFGain = value; } }
        public uint IntegralLimit { get { return Loop.IntegralLimit; } set { Loop.IntegralLimit = value; } }
    }
}
