/*
 * Backs a wizard dialog where the user corrects the motor's pole count and the feedback sensor's
 * resolution, then chooses how the wizard continues. The constructor copies the current pair poles
 * and, for a digital or SinCos encoder, the resolution from the motion controller's configuration
 * into editable fields. The feedback type passed in also sets which IsDigitalEncoder,
 * IsSinCosEncoder or IsSSIEncoder flag is true. Each of the three commands stores an
 * EOperationResult code in Result and closes the RadWindow. Only Try Again first writes the edited
 * values back into the configuration, the wizard's nested view models and the controller's Motor
 * and encoder categories.
 */
using MCLIB_NET;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Telerik.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.ComponentModel;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class PairPolesAndResolutionViewModel : ViewModelBase
    {
        private ConfigurationWizardAutoTuningViewModel _cwVM;
        private RadWindow _window;
        private MotionController _motionController;
        private UInt16 _rotaryBrushlessPolesField;
        private decimal _digitalEncoderResolution;
        private decimal _sinCosResolution;
        private ObservableCollection<int> _sinCosMultiplierFactorValues;
        private int _sinCosCurrentMultiplierFactor;
        private bool _bIsPolesChecked;
        private EFeedbacksManaged _feedback;
        /// <summary>
        /// Holds an EOperationResult code as an int, set before the window closes. It starts as
        /// Skip, so closing the window without any of the commands reports Skip.
        /// </summary>
        public int Result;

        public PairPolesAndResolutionViewModel(ConfigurationWizardAutoTuningViewModel cwVM, MotionController motionController, RadWindow window, EFeedbacksManaged feedback)
        {
            _cwVM = cwVM;
            _motionController = motionController;
            _window = window;
            _feedback = feedback;

            // int parsing throws if PairPoles is not a whole number within UInt16 range. While the
            // poles box is unchecked the field holds pair poles; while checked it holds twice
            // that.
            _rotaryBrushlessPolesField = UInt16.Parse(motionController.ConfigHelper.MotorSettings.PairPoles);
            _bIsPolesChecked = false;
            if (feedback == EFeedbacksManaged.DigitalEncoder)
            {
                // Divides the stored total by 0.4 times the revolutions, and OnTryAgain multiplies
                // by 0.4 to undo it. For example, a total of 4000 over 1 revolution gives 4000 /
                // 0.4 = 10000.
                _digitalEncoderResolution = (decimal)_motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution / ( 0.4m * (decimal)_motionController.ConfigHelper.SensorsSettings.MotorRevolution);
            }
            else if (feedback == EFeedbacksManaged.SinCos)
            {
                // The choices offered for the multiplier factor. The list is built only for SinCos
                // feedback and stays null for other feedback types.
                _sinCosMultiplierFactorValues = new ObservableCollection<int>() { 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
                InitializeSinCos();
            }

            this.SkipCommand = new DelegateCommand<object>(OnSkip);
            this.TryAgainCommand = new DelegateCommand<object>(OnTryAgain);
            this.ReviewSSIConfigCommand = new DelegateCommand<object>(OnReviewSSIConfig);
            Result = (int)EOperationResult.Skip;
        }

        public void InitializeSinCos()
        {
            // Resolution per motor revolution. For example, a stored 204800 over a MotorRevolution
            // of 100 gives 2048. OnTryAgain always stores at least 1 revolution.
            _sinCosResolution = (decimal)_motionController.ConfigHelper.SensorsSettings.SinCosResolution / (decimal)_motionController.ConfigHelper.SensorsSettings.MotorRevolution;
            // The configuration keeps the factor as a string; parsing throws if it is not an
            // integer.
            _sinCosCurrentMultiplierFactor = int.Parse(_motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor);
        }

        public UInt16 RotaryBrushlessPolesField
        {
            get 
            {
                return _rotaryBrushlessPolesField;
            }
            set 
            {
                _rotaryBrushlessPolesField = value;
                this.OnPropertyChanged("RotaryBrushlessPolesField");
            }
        }

        /// <summary>
        /// Value written to the configuration by OnTryAgain. When the box is checked the field
        /// holds the pole count, so it is halved with integer division: 8 gives 4, and an odd entry
        /// such as 7 gives 3.
        /// </summary>
        public UInt16 RotaryBrushlessPairPoles
        {
            get 
            {
                if (IsPolesChecked)
                {
                    return (UInt16)(_rotaryBrushlessPolesField / 2);
                }
                else
                {
                    return _rotaryBrushlessPolesField;
                }
                    
            }
        }

        public bool IsDigitalEncoder
        {
            get
            {
                return _feedback == EFeedbacksManaged.DigitalEncoder;
            }
        }
        public bool IsSinCosEncoder
        {
            get
            {
                return _feedback == EFeedbacksManaged.SinCos;
            }
        }
        public bool IsSSIEncoder
        {
            get
            {
                return _feedback == EFeedbacksManaged.SSIAbsoluteEncoder;
            }
        }

        public bool IsPolesChecked
        {
            get
            {
                return _bIsPolesChecked;
            }
            set
            {
                // Doubling or halving runs only on a real change, so binding the same value twice
                // does not rescale. For example, 4 checked becomes 8; unchecked again it becomes
                // 4. Halving an odd value drops the remainder.
                if (_bIsPolesChecked != value)
                {
                    if (value)
                    {
                        RotaryBrushlessPolesField *= 2;
                    }
                    else
                    {
                        RotaryBrushlessPolesField /= 2;
                    }
                }
                _bIsPolesChecked = value;

                this.OnPropertyChanged("IsPolesChecked");
                this.OnPropertyChanged("RotaryBrushlessPolesField");
            }
        }

        public decimal DigitalEncoderResolution
        {
            get
            {
                return _digitalEncoderResolution;
            }
            set
            {
                
                _digitalEncoderResolution = value;
                this.OnPropertyChanged("DigitalEncoderResolution");
            }
        }

        /// <summary>
        /// Angle per counted step: 360 degrees divided by resolution times multiplier factor,
        /// rounded to the precision chosen by roundNumber.
        /// </summary>
        public decimal SinCosSystemResolution
        {
            get
            {
                try
                {
                    // For example, 2048 × 4 = 8192 and 360 / 8192 = 0.0439453125. roundNumber
                    // returns 3, so the view shows 0.044. A value of 3.6 (360 / 100) keeps 2
                    // decimals.
                    var result = 360m / (_sinCosResolution * _sinCosCurrentMultiplierFactor);
                    return Decimal.Round(result, roundNumber(result), MidpointRounding.AwayFromZero);
                }
                catch
                {

                }
                // Reached when the calculation throws, for example on a zero resolution or factor,
                // so the view shows 0 rather than raising an error.
                return 0m;
            }
        }

        public decimal SinCosResolution
        {
            get
            {
                return _sinCosResolution;
            }
            set
            {
                
                // SinCosSystemResolution is computed from this value, so its notification is
                // raised too.
                _sinCosResolution = value;
                this.OnPropertyChanged("SinCosResolution");
                this.OnPropertyChanged("SinCosSystemResolution");
            }
        }

        public int SinCosCurrentMultiplierFactor
        {
            get
            {
                return _sinCosCurrentMultiplierFactor;
            }
            set
            {
                
                // Raises the notification for the derived SinCosSystemResolution as well, because
                // it depends on the factor.
                _sinCosCurrentMultiplierFactor = value;
                this.OnPropertyChanged("SinCosCurrentMultiplierFactor");
                this.OnPropertyChanged("SinCosSystemResolution");
            }
        }

        public ObservableCollection<int> SinCosMultiplierFactorValues
        {
            get
            {
                return _sinCosMultiplierFactorValues;
            }
            set
            {
                _sinCosMultiplierFactorValues = value;
                this.OnPropertyChanged("SinCosMultiplierFactorValues");
            }
        }

        /// <summary>
        /// Gets the command to review the SSI configuration
        /// </summary>
        /// <value>
        /// The command to review the SSI configuration.
        /// </value>
        public ICommand ReviewSSIConfigCommand { get; private set; }

        /// <summary>
        /// Returns Edit without writing any of the edited values to the configuration.
        /// </summary>
        public void OnReviewSSIConfig(object arg)
        {
            Result = (int)EOperationResult.Edit;
            _window.Close();
        }

        /// <summary>
        /// Gets the command to Skip
        /// </summary>
        /// <value>
        /// The command to Skip.
        /// </value>
        public ICommand SkipCommand { get; private set; }

        /// <summary>
        /// Closes with Skip and leaves the configuration unchanged.
        /// </summary>
        public void OnSkip(object arg)
        {
            Result = (int)EOperationResult.Skip;
            _window.Close();
        }


        /// <summary>
        /// Gets the command to TryAgain
        /// </summary>
        /// <value>
        /// The command to TryAgain.
        /// </value>
        public ICommand TryAgainCommand { get; private set; }

        /// <summary>
        /// Writes the motor category first, then only the category of the active feedback type (SSI
        /// has none here). It sets Verify only after all writes have been made.
        /// </summary>
        public void OnTryAgain(object arg)
        {
            {
                // Stores pair poles, already halved if the poles box is checked, as a string in
                // the motor settings.
                _motionController.ConfigHelper.MotorSettings.PairPoles = RotaryBrushlessPairPoles.ToString();
                // Parses the string just written back to a number through
                // DataConverter.getNumericValueU8, so the nested wizard view model matches the
                // configuration.
                _cwVM._cwVM._cVM.RotaryBrushlessPairPoles = DataConverter.getNumericValueU8(_motionController.ConfigHelper.MotorSettings.PairPoles);
                // Sends the Motor category to the controller, then refreshes the parameter
                // dictionary from the updated application model.
                CategoryHelper.WriteParametersOfCategory(Category.Motor, _motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.Motor, _motionController, true));
                CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.Motor, _motionController);

                if (IsDigitalEncoder)
                {
                    _cwVM._cwVM._cVDE.RotaryResolution = DigitalEncoderResolution;
                    decimal d = DigitalEncoderResolution;
                    // Reads the decimal scale (digits after the point) of d × 0.4 from byte 2 of
                    // the flags word of decimal.GetBits. Trailing zeros count. If
                    // CanUseMotorRevolutions is false, the scale is 0 and the total is rounded to
                    // a whole number.
                    int decimalNr = _motionController.ConfigHelper.SensorsSettings.CanUseMotorRevolutions ? BitConverter.GetBytes(decimal.GetBits(d * 0.4m)[3])[2] : 0; 
                    while (decimalNr > 0 && (Math.Pow(10, decimalNr) > UInt32.MaxValue || d * 0.4m > Int32.MaxValue / (decimal)Math.Pow(10, decimalNr))) decimalNr--;
                    // Turns d × 0.4 into a whole total over 10^n revolutions. For example, d =
                    // 2500.5 gives 1000.20 (scale 2), so the total is 100020 over 100 revolutions.
                    // The constructor's formula, 100020 / (0.4 × 100), gives back 2500.5.
                    _motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution = (uint)Math.Min(Math.Round(d * 0.4m * (decimal)Math.Max(1, Math.Pow(10, decimalNr)), 0), Int32.MaxValue);
                    _motionController.ConfigHelper.SensorsSettings.MotorRevolution = Math.Max(1U, (uint)Math.Pow(10, decimalNr));
                    CategoryHelper.WriteParametersOfCategory(Category.DigitalEncoder, _motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.DigitalEncoder, _motionController, true));
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.DigitalEncoder, _motionController);
                }
                else if (IsSinCosEncoder)
                {
                    _cwVM._cwVM._cVSE.CurrentMultiplierFactor = SinCosCurrentMultiplierFactor;
                    _cwVM._cwVM._cVSE.SensorResolution = SinCosResolution;

                    decimal d = SinCosResolution;
                    // Takes the scale from d × 0.4, as the digital branch does, but the value
                    // stored below is d itself scaled by 10^n.
                    int decimalNr = _motionController.ConfigHelper.SensorsSettings.CanUseMotorRevolutions ? BitConverter.GetBytes(decimal.GetBits(d * 0.4m)[3])[2] : 0;
                    while (decimalNr > 0 && (Math.Pow(10, decimalNr) > UInt32.MaxValue || d > Int32.MaxValue / (decimal)Math.Pow(10, decimalNr))) decimalNr--;
                    // For example, d = 1000.5 gives 400.20 (scale 2), so 100050 is stored over 100
                    // revolutions. InitializeSinCos then computes 100050 / 100 = 1000.5.
                    _motionController.ConfigHelper.SensorsSettings.SinCosResolution = (uint)Math.Min(Math.Round(d * (decimal)Math.Max(1, Math.Pow(10, decimalNr)), 0), Int32.MaxValue);
                    _motionController.ConfigHelper.SensorsSettings.MotorRevolution = Math.Max(1U, (uint)Math.Pow(10, decimalNr));
                    _motionController.ConfigHelper.SensorsSettings.SinCosMultiplierFactor = SinCosCurrentMultiplierFactor.ToString();

                    // Runs after resolution, revolutions and factor are all set, and before the
                    // SinCos category is written to the controller.
                    _motionController.ConfigHelper.SensorsSettings.OptimizeSincosResolution();
                    CategoryHelper.WriteParametersOfCategory(Category.SinCosEncoder, _motionController, false, true, true, CategoryHelper.GetFriendlyCategoryInfo(Category.SinCosEncoder, _motionController, true));
                    CategoryHelper.UpdateDictionaryFromApplicationModelFromCategory(Category.SinCosEncoder, _motionController);
                }
            }
            // Set only after the writes above have been made, then the window is closed.
            Result = (int)EOperationResult.Verify;
            _window.Close();
        }

        /// <summary>
        /// Returns how many decimals to keep: 2, plus one for each zero right after the point when
        /// the value starts with 0. For example, "0.0439…" gives 3 and "0.5" gives 2. Values of 1
        /// or more, and negatives (which start with '-'), always give 2.
        /// </summary>
        private int roundNumber(decimal decValue)
        {
            string decStr = decValue.ToString(CultureInfo.InvariantCulture);
            int decimalPos = decStr.IndexOf('.');
            int decimalsNr = 2;
            if (decStr[0] == '0')
            {
                for (int i = decimalPos + 1; i< decStr.Length; i++)
                {
                    if (decStr[i] != '0')
                        break;
                    decimalsNr++;
                }
            }
            else
            {
                decimalsNr = 2;
            }
            return decimalsNr < 2 ? 2 : decimalsNr;
        }
    }
}
