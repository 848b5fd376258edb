/*
 * Edits the controller's friction compensation settings. GetModels fetches two copies: the
 * editable one in ConfigHelper and the synchronized one in ConfigHelperSync. Each value property
 * reads and writes the editable copy, converting with static helpers of
 * SettingsFrictionCompensation where the drive value is not shown as is. Each matching Color
 * property passes ColorOf whether the editable drive value differs from the synchronized one. Both
 * fields are set only by GetModels, so no property here can be read before it has run.
 */
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the friction compensation page. The drive values of the model are shown in
    /// the application's units: inertia and viscous friction as fractions of 2^32, Coulomb and
    /// breakaway friction in Nm, ramp voltages in volts.
    /// </summary>
    public class FrictionCompensationViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Editable settings that every setter writes into.
        /// </summary>
        private SettingsFrictionCompensation _friction;
        /// <summary>
        /// Only ever compared against, never written here.
        /// </summary>
        private SettingsFrictionCompensation _frictionSynch;

        public FrictionCompensationViewModel() : base(Category.FrictionCompensation)
        {
        }

        /// <summary>
        /// Both copies are fetched anew on each call and handed to the base class together, so a
        /// changed ConfigHelper object is picked up the next time this runs.
        /// </summary>
        protected override INotifyPropertyChanged[] GetModels()
        {
            _friction = _myMC.ConfigHelper.FrictionCompensationSettings;
            _frictionSynch = _myMC.ConfigHelperSync.FrictionCompensationSettings;
            return new INotifyPropertyChanged[] { _friction, _frictionSynch };
        }

        /// <summary>
        /// Flags, revolution counts and deadbands are passed through unconverted; only the
        /// coefficients and voltages further down go through conversion helpers.
        /// </summary>
        public bool IsFrictionCompensationEnabled { get { return _friction.IsFrictionCompensationEnabled; } set { _friction.IsFrictionCompensationEnabled = value; } }
        public Brush IsFrictionCompensationEnabledColor { get { return ColorOf(_friction.IsFrictionCompensationEnabled != _frictionSynch.IsFrictionCompensationEnabled); } }

        public bool IsVoltageCompensationEnabled { get { return _friction.IsVoltageCompensationEnabled; } set { _friction.IsVoltageCompensationEnabled = value; } }
        public Brush IsVoltageCompensationEnabledColor { get { return ColorOf(_friction.IsVoltageCompensationEnabled != _frictionSynch.IsVoltageCompensationEnabled); } }

        public uint MotorShaftRevolutionsValue { get { return _friction.MotorShaftRevolutionsValue; } set { _friction.MotorShaftRevolutionsValue = value; } }
        public Brush MotorShaftRevolutionsValueColor { get { return ColorOf(_friction.MotorShaftRevolutionsValue != _frictionSynch.MotorShaftRevolutionsValue); } }

        public uint DrivingShaftRevolutionsValue { get { return _friction.DrivingShaftRevolutionsValue; } set { _friction.DrivingShaftRevolutionsValue = value; } }
        public Brush DrivingShaftRevolutionsValueColor { get { return ColorOf(_friction.DrivingShaftRevolutionsValue != _frictionSynch.DrivingShaftRevolutionsValue); } }

        public double InertiaValue
        {
            // The getter converts the stored drive value to the displayed value and the setter
            // converts back, using the same helper pair that ViscousFrictionCoeffValue uses.
            get { return SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffAppValue(_friction.InertiaValue); }
            set { _friction.InertiaValue = SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffDriveValue(value); }
        }
        /// <summary>
        /// Compares raw drive values, not displayed ones, so any two typed values that convert to
        /// the same drive value count as unchanged.
        /// </summary>
        public Brush InertiaValueColor { get { return ColorOf(_friction.InertiaValue != _frictionSynch.InertiaValue); } }

        public double ViscousFrictionCoeffValue
        {
            get { return SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffAppValue(_friction.ViscousFrictionCoeffValue); }
            set { _friction.ViscousFrictionCoeffValue = SettingsFrictionCompensation.GetInertiaOrViscousFrictionCoeffDriveValue(value); }
        }
        public Brush ViscousFrictionCoeffValueColor { get { return ColorOf(_friction.ViscousFrictionCoeffValue != _frictionSynch.ViscousFrictionCoeffValue); } }

        public double CoulombFrictionCoeffValue
        {
            // Unlike the inertia and viscous helpers, this conversion also takes the controller.
            // The displayed Coulomb value can therefore change with that controller's state even
            // when the stored drive value does not.
            get { return SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffAppValue(_friction.CoulombFrictionCoeffValue, _myMC); }
            set { _friction.CoulombFrictionCoeffValue = SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffDriveValue(value, _myMC); }
        }
        public Brush CoulombFrictionCoeffValueColor { get { return ColorOf(_friction.CoulombFrictionCoeffValue != _frictionSynch.CoulombFrictionCoeffValue); } }

        public double BreakawayFrictionCoeffValue
        {
            // Uses the same controller-dependent helper pair as the Coulomb coefficient.
            get { return SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffAppValue(_friction.BreakawayFrictionCoeffValue, _myMC); }
            set { _friction.BreakawayFrictionCoeffValue = SettingsFrictionCompensation.GetCoulombAndBreakawayFrictionCoeffDriveValue(value, _myMC); }
        }
        public Brush BreakawayFrictionCoeffValueColor { get { return ColorOf(_friction.BreakawayFrictionCoeffValue != _frictionSynch.BreakawayFrictionCoeffValue); } }

        public double StartRampVoltageValue
        {
            // Ramp voltages use their own helper pair. Both start and end voltages go through it
            // in both directions.
            get { return SettingsFrictionCompensation.GetVoltageAppValue(_friction.StartRampVoltageValue); }
            set { _friction.StartRampVoltageValue = SettingsFrictionCompensation.GetVoltageDriveValue(value); }
        }
        public Brush StartRampVoltageValueColor { get { return ColorOf(_friction.StartRampVoltageValue != _frictionSynch.StartRampVoltageValue); } }

        public double EndRampVoltageValue
        {
            get { return SettingsFrictionCompensation.GetVoltageAppValue(_friction.EndRampVoltageValue); }
            set { _friction.EndRampVoltageValue = SettingsFrictionCompensation.GetVoltageDriveValue(value); }
        }
        public Brush EndRampVoltageValueColor { get { return ColorOf(_friction.EndRampVoltageValue != _frictionSynch.EndRampVoltageValue); } }

        /// <summary>
        /// Deadband and threshold values are stored and compared as raw uint drive values.
        /// </summary>
        public uint InertiaAccelerationDeadbandValue { get { return _friction.InertiaAccelerationDeadbandValue; } set { _friction.InertiaAccelerationDeadbandValue = value; } }
        public Brush InertiaAccelerationDeadbandValueColor { get { return ColorOf(_friction.InertiaAccelerationDeadbandValue != _frictionSynch.InertiaAccelerationDeadbandValue); } }

        public uint FrictionVelocityDeadbandValue { get { return _friction.FrictionVelocityDeadbandValue; } set { _friction.FrictionVelocityDeadbandValue = value; } }
        public Brush FrictionVelocityDeadbandValueColor { get { return ColorOf(_friction.FrictionVelocityDeadbandValue != _frictionSynch.FrictionVelocityDeadbandValue); } }

        public uint BreakawayVelocityThresholdValue { get { return _friction.BreakawayVelocityThresholdValue; } set { _friction.BreakawayVelocityThresholdValue = value; } }
        public Brush BreakawayVelocityThresholdValueColor { get { return ColorOf(_friction.BreakawayVelocityThresholdValue != _frictionSynch.BreakawayVelocityThresholdValue); } }
    }
}
