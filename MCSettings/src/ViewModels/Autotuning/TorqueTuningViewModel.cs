/*
 * Tunes the current loop on top of the shared tuning base, which builds the test on its worker
 * thread and then reloads the CurrentLoop category's models. GetTest sets up the node's multisine
 * test for excitation at the desired bandwidth. The other properties pass straight through to the
 * controller's motor and current loop settings.
 */
using MCLIB_NET;
using MCManager.Models;

namespace MCSettings.ViewModels.Autotuning
{
    /// <summary>
    /// Torque (current) loop tuning: the multisine identification of the motor's electrical
    /// plant, the motor's resistance and inductance, and the current loop gains.
    /// </summary>
    public class TorqueTuningViewModel : TuningViewModel
    {
        public TorqueTuningViewModel() : base(Category.CurrentLoop)
        {
        }

        /// <summary>
        /// Both are read from ConfigHelper on every access, so they follow whichever settings
        /// objects it holds at that moment.
        /// </summary>
        private SettingsCurrentLoop Loop { get { return _myMC.ConfigHelper.CurrentLoopSettings; } }
        private SettingsMotor Motor { get { return _myMC.ConfigHelper.MotorSettings; } }

        protected override IObjectsTest GetTest(INode node)
        {
            OnlineIdentificationMultisinusTest test = node.OnlineIdentificationMultisinusTest;
            test.TestType = EMultisinusTestTypeManaged.eSTT_MSIN_EXC;
            // The bandwidth is read when the worker builds the test. A value edited after Identify
            // is pressed is not used by that run.
            test.DesiredBandwidth = DesiredBandwidth;
            return test;
        }

        /// <summary>
        /// These setters raise no change notice of their own. After a run, the base raises
        /// OnPropertyChanged(string.Empty), so the values the test proposed are shown again.
        /// </summary>
        public ushort MotorResistance { get { return Motor.MotorResistance; } set { Motor.MotorResistance = value; } }
        public double Inductance { get { return Motor.Inductance; } set { Motor.Inductance = value; } }

        public ushort ProportionalGain { get { return Loop.ProportionalGain; } set { Loop.ProportionalGain = value; } }
        public ushort IntegralGain { get { return Loop.IntegralGain; } set { Loop.IntegralGain = value; } }
        public byte ConstantScaling { get { return Loop.ConstantScaling; } set { Loop.ConstantScaling = value; } }
    }
}
