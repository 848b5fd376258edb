/*
 * Binds the SinCos encoder settings to their page and draws the curve that the current sine and
 * cosine offsets and gains describe. Value properties pass strings and numbers through to the
 * edited sensors model, and each Color property compares them with the synchronized model. The
 * curve is rebuilt by CreateTrajectoryCommand and whenever the base class calls
 * AfterReadWriteParameters: on navigation, after a read or write, and on a units change. Editing a
 * gain by itself does not redraw it.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using MCManager.Models;
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using static MCManager.ResourceNames;

namespace MCSettings.ViewModels
{
    /// <summary>
    /// View model for the SinCos encoder page: offsets and gains of the sine, cosine and reference
    /// signals, multiplier factor and resolution, and the trajectory the offsets and gains give.
    /// </summary>
    public class SensorSinCosViewModel : SettingsPageViewModel
    {
        /// <summary>
        /// Null until GetModels runs on navigation. OnCreateTrajectory checks it because the
        /// command exists from construction onwards.
        /// </summary>
        private SettingsSensors _sensors;
        private SettingsSensors _sensorsSynch;

        public SensorSinCosViewModel() : base(Category.SinCosEncoder)
        {
            // Created before any controller is known, so its handler has to cope with the models
            // not being set yet.
            CreateTrajectoryCommand = new DelegateCommand<object>(OnCreateTrajectory);
        }

        protected override INotifyPropertyChanged[] GetModels()
        {
            _sensors = _myMC.ConfigHelper.SensorsSettings;
            _sensorsSynch = _myMC.ConfigHelperSync.SensorsSettings;
            return new INotifyPropertyChanged[] { _sensors, _sensorsSynch };
        }

        public string HeaderImage { get { return Image(EncoderSinCosImage); } }

        public string SinusOffset { get { return _sensors.SinusOffset; } set { _sensors.SinusOffset = value; } }
        public Brush SinusOffsetColor { get { return ColorOf(_sensors.SinusOffset != _sensorsSynch.SinusOffset); } }
        public string CosinusOffset { get { return _sensors.CosinusOffset; } set { _sensors.CosinusOffset = value; } }
        public Brush CosinusOffsetColor { get { return ColorOf(_sensors.CosinusOffset != _sensorsSynch.CosinusOffset); } }
        public string ReferenceOffset { get { return _sensors.ReferenceOffset; } set { _sensors.ReferenceOffset = value; } }
        public Brush ReferenceOffsetColor { get { return ColorOf(_sensors.ReferenceOffset != _sensorsSynch.ReferenceOffset); } }
        public string SinusGain { get { return _sensors.SinusGain; } set { _sensors.SinusGain = value; } }
        public Brush SinusGainColor { get { return ColorOf(_sensors.SinusGain != _sensorsSynch.SinusGain); } }
        public string CosinusGain { get { return _sensors.CosinusGain; } set { _sensors.CosinusGain = value; } }
        public Brush CosinusGainColor { get { return ColorOf(_sensors.CosinusGain != _sensorsSynch.CosinusGain); } }
        public string ReferenceGain { get { return _sensors.ReferenceGain; } set { _sensors.ReferenceGain = value; } }
        public Brush ReferenceGainColor { get { return ColorOf(_sensors.ReferenceGain != _sensorsSynch.ReferenceGain); } }
        public ObservableCollection<string> SinCosMultiplierFactorValues { get { return _sensors.SinCosMultiplierFactorValues; } }
        public string SinCosMultiplierFactor { get { return _sensors.SinCosMultiplierFactor; } set { _sensors.SinCosMultiplierFactor = value; } }
        public Brush SinCosMultiplierFactorColor { get { return ColorOf(_sensors.SinCosMultiplierFactor != _sensorsSynch.SinCosMultiplierFactor); } }
        /// <summary>
        /// Numeric values are passed straight to the model. The colour compares the two unsigned
        /// integers directly.
        /// </summary>
        public uint SinCosResolution { get { return _sensors.SinCosResolution; } set { _sensors.SinCosResolution = value; } }
        public Brush SinCosResolutionColor { get { return ColorOf(_sensors.SinCosResolution != _sensorsSynch.SinCosResolution); } }
        public uint MotorRevolution { get { return _sensors.MotorRevolution; } set { _sensors.MotorRevolution = value; } }
        public Brush MotorRevolutionColor { get { return ColorOf(_sensors.MotorRevolution != _sensorsSynch.MotorRevolution); } }
        public bool IsAvailableSinCosConfiguration { get { return _sensors.IsAvailableSinCosConfiguration; } }

        protected override void AfterReadWriteParameters()
        {
            // The curve is rebuilt before the base raises every property, so the view reads the
            // new points in that same refresh.
            OnCreateTrajectory(null);
            base.AfterReadWriteParameters();
        }

        /// <summary>
        /// The sine/cosine trajectory the offsets and gains describe, in % of the input's full
        /// scale: sine on the horizontal axis, cosine on the vertical one.
        /// </summary>
        public PointCollection Trajectory { get; private set; }

        public ICommand CreateTrajectoryCommand { get; set; }

        private void OnCreateTrajectory(object arg)
        {
            // Returns early and keeps the previous Trajectory, which is null if none has been
            // built yet.
            if (_sensors == null)
                return;
            // The reference offset and gain are not read here: only the sine and cosine values
            // shape the curve.
            double sinusOffset = DataConverter.getNumericValueDouble(_sensors.SinusOffset);
            double cosinusOffset = DataConverter.getNumericValueDouble(_sensors.CosinusOffset);
            double sinusGain = DataConverter.getNumericValueDouble(_sensors.SinusGain);
            double cosinusGain = DataConverter.getNumericValueDouble(_sensors.CosinusGain);
            PointCollection trajectory = new PointCollection();
            // The loop runs TRAJECTORY_POINTS + 1 times, giving 65 points, and its last angle is
            // 2π, which repeats the first point and closes the curve. With offsets 0 and gains 50:
            // i = 0 gives (0, 50), i = 16 gives angle π/2 and about (50, 0), and i = 32 gives
            // about (0, -50).
            for (int i = 0; i <= TRAJECTORY_POINTS; i++)
            {
                double angle = 2 * Math.PI * i / TRAJECTORY_POINTS;
                trajectory.Add(new Point(sinusOffset + sinusGain * Math.Sin(angle), cosinusOffset + cosinusGain * Math.Cos(angle)));
            }
            // A new collection is assigned and the change is raised by name, because the private
            // setter raises no notification of its own.
            Trajectory = trajectory;
            OnPropertyChanged("Trajectory");
        }

        /// <summary>
        /// Number of steps around the circle; a larger value gives a smoother curve with more
        /// points.
        /// </summary>
        private const int TRAJECTORY_POINTS = 64;
    }
}
