/*
 * Tunes the position loop. The base class runs the test prepared here on a background worker,
 * writes the objects it proposes to the controller, then refreshes the loop models. The gain
 * properties read and write the controller's position loop settings object.
 */
using MCLIB_NET;
using MCManager.Models;

namespace MCSettings.ViewModels.Autotuning
{
    /// <summary>
    /// Position loop tuning: the drive's position auto-tuning test and the position loop gains.
    /// </summary>
    public class PositionTuningViewModel : TuningViewModel
    {
        public PositionTuningViewModel() : base(Category.PositionLoop)
        {
        }

        /// <summary>
        /// Looked up on every access, so after a run, when the base raises change for all
        /// properties, the gains show the refreshed model.
        /// </summary>
        private SettingsPositionLoop Loop { get { return _myMC.ConfigHelper.PositionLoopSettings; } }

        protected override IObjectsTest GetTest(INode node)
        {
            PositionAutoTuningTest test = node.PositionAutoTuningTest;
            // Set on every run, so a bandwidth edited after an earlier run is the one the next run
            // uses.
            test.TestType = EPositionAutoTuningTestTypeManaged.eATT_PT_EXC;
            test.DesiredBandwidth = DesiredBandwidth;
            return test;
        }

        /// <summary>
        /// Setters change only the loop model; the dictionary takes the edited gains when
        /// OnWindowClose runs.
        /// </summary>
        public uint ProportionalGain { get { return Loop.ProportionalGain; } set { Loop.ProportionalGain = value; } }
        public uint IntegralGain { get { return Loop.IntegralGain; } set { Loop.IntegralGain = value; } }
        public uint DerivativeGain { get { return Loop.DerivativeGain; } set { Loop.DerivativeGain = value; } }
        public uint IntegralAWGain { get { return Loop.IntegralAWGain; } set { Loop.IntegralAWGain = value; } }
        public uint VelocityFFGain { get { return Loop.VelocityFFGain; } set { Loop.VelocityFFGain = value; } }
        public uint AccelerationFFGain { get { return Loop.AccelerationFFGain; } set { Loop.AccelerationFFGain = value; } }
        public uint IntegralLimit { get { return Loop.IntegralLimit; } set { Loop.IntegralLimit = value; } }
    }
}
