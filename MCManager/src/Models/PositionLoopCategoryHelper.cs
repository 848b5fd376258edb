/*
 * Keeps seven position-loop values of a motion controller consistent across three places: drive
 * objects at index 0x2500, sub-indexes 0x01 to 0x07, the application model ConfigHelper, and the
 * drive-side model ConfigHelperSync. GetMCObjects resolves the object references first, and most
 * later methods skip any parameter whose reference is null. Reads from the drive refresh both
 * models. Confirmed writes refresh only ConfigHelperSync. The sync check, the review rows and the
 * text summary report where the two models disagree or what the application model holds.
 */
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Position-loop category helper that overrides the base class steps for object lookup, drive
    /// read and write, sync checking and review data, all working on the controller passed to the
    /// constructor.
    /// </summary>
    public class PositionLoopCategoryHelper : BaseCategoryHelper
    {
        #region Constants.

        /// <summary>
        /// Display names for the seven parameters. GetFriendlyCategoryInfo uses them as review row
        /// names, and WriteParametersToDrive matches review entries against them. Because both read
        /// the same constant, changing a text keeps the rows and the writes paired.
        /// </summary>
        private const string PROPORTIONAL_GAIN_FRIENDLY_TEXT = "Proportional Gain";
        private const string INTEGRAL_GAIN_FRIENDLY_TEXT = "Integral Gain";
        private const string DERIVATIVE_GAIN_FRIENDLY_TEXT = "Derivative Gain";
        private const string INTEGRAL_AW_GAIN_FRIENDLY_TEXT = "Integral AW Gain";
        private const string VELOCITY_FF_GAIN_FRIENDLY_TEXT = "Velocity FF Gain";
        private const string ACCELERATION_FF_GAIN_FRIENDLY_TEXT = "Acceleration FF Gain";
        private const string INTEGRAL_LIMIT_FRIENDLY_TEXT = "Integral Limit";

        #endregion

        #region Internal variables.

        /// <summary>
        /// Drive object references for each parameter, filled by GetMCObjects. A null reference
        /// removes that parameter from reads, dictionary updates, review rows and the summary.
        /// </summary>
        private MCObject _proportionalConstantObject;
        private MCObject _integralConstantObject;
        private MCObject _derivativeConstantObject;
        private MCObject _integralAWConstantObject;
        private MCObject _velocityFFObject;
        private MCObject _accelerationFFObject;
        private MCObject _integralLimitObject;

        #endregion

        #region Constructors.

        /// <summary>
        /// Only hands the controller to the base class; every object reference stays null until
        /// GetMCObjects runs.
        /// </summary>
        public PositionLoopCategoryHelper(MotionController motionController) : base(motionController)
        {}

        #endregion

        #region Private methods.

        /// <summary>
        /// Copies values from drive objects into the models, one parameter per non-null argument.
        /// Each object's SyncValue goes to ConfigHelperSync, and its Value goes to ConfigHelper
        /// unless onlyUpdateDriveModel is true. Both pass through DataConverter.getNumericValueU32
        /// first. Named optional arguments let a caller pass a single object, such as
        /// integralConstantObject: result.Object, leaving the other six null and their model fields
        /// untouched.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController,
                                                     bool onlyUpdateDriveModel,
                                                     MCObject proportionalConstantObject = null,
                                                     MCObject integralConstantObject = null,
                                                     MCObject derivativeConstantObject = null,
                                                     MCObject integralAWConstantObject = null,
                                                     MCObject velocityFFObject = null,
                                                     MCObject accelerationFFObject = null,
                                                     MCObject integralLimitObject = null)
        {
            // Each block is independent, so a null argument leaves that field unchanged in both
            // models.
            if (proportionalConstantObject != null)
            {
                // The write path sets this flag so the application side is not overwritten after a
                // write. The read path clears it so ConfigHelper also takes the drive's Value.
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.ProportionalGain = DataConverter.getNumericValueU32(proportionalConstantObject.Value);
                // The drive-side model is updated in both modes, so after any read or confirmed
                // write it holds the returned object's SyncValue.
                motionController.ConfigHelperSync.PositionLoopSettings.ProportionalGain = DataConverter.getNumericValueU32(proportionalConstantObject.SyncValue);
            }

            if (integralConstantObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.IntegralGain = DataConverter.getNumericValueU32(integralConstantObject.Value);
                motionController.ConfigHelperSync.PositionLoopSettings.IntegralGain = DataConverter.getNumericValueU32(integralConstantObject.SyncValue);
            }

            if (derivativeConstantObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.DerivativeGain = DataConverter.getNumericValueU32(derivativeConstantObject.Value);
                motionController.ConfigHelperSync.PositionLoopSettings.DerivativeGain = DataConverter.getNumericValueU32(derivativeConstantObject.SyncValue);
            }

            if (integralAWConstantObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain = DataConverter.getNumericValueU32(integralAWConstantObject.Value);
                motionController.ConfigHelperSync.PositionLoopSettings.IntegralAWGain = DataConverter.getNumericValueU32(integralAWConstantObject.SyncValue);
            }

            if (velocityFFObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain = DataConverter.getNumericValueU32(velocityFFObject.Value);
                motionController.ConfigHelperSync.PositionLoopSettings.VelocityFFGain = DataConverter.getNumericValueU32(velocityFFObject.SyncValue);
            }

            if (accelerationFFObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain = DataConverter.getNumericValueU32(accelerationFFObject.Value);
                motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain = DataConverter.getNumericValueU32(accelerationFFObject.SyncValue);
            }

            if (integralLimitObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.PositionLoopSettings.IntegralLimit = DataConverter.getNumericValueU32(integralLimitObject.Value);
                motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit = DataConverter.getNumericValueU32(integralLimitObject.SyncValue);
            }
        }

        /// <summary>
        /// Resolves the seven objects at index 0x2500, sub-indexes 0x01 through 0x07, in the same
        /// order as the fields.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                // If this or any later lookup throws, control jumps to the catch block with some
                // fields already assigned.
                _proportionalConstantObject = _motionController.getObjectByIndex("0x2500", "0x01");
                _integralConstantObject = _motionController.getObjectByIndex("0x2500", "0x02");
                _derivativeConstantObject = _motionController.getObjectByIndex("0x2500", "0x03");
                _integralAWConstantObject = _motionController.getObjectByIndex("0x2500", "0x04");
                _velocityFFObject = _motionController.getObjectByIndex("0x2500", "0x05");
                _accelerationFFObject = _motionController.getObjectByIndex("0x2500", "0x06");
                _integralLimitObject = _motionController.getObjectByIndex("0x2500", "0x07");
            }
            catch
            {
                // Clears every reference, including ones assigned before the failing lookup, so
                // the helper never keeps a partial set of objects.
                _proportionalConstantObject = null;
                _integralConstantObject = null;
                _derivativeConstantObject = null;
                _integralAWConstantObject = null;
                _velocityFFObject = null;
                _accelerationFFObject = null;
                _integralLimitObject = null;
                // The original exception still reaches the caller after the reset, with all seven
                // references left null.
                throw;
            }
        }

        /// <summary>
        /// Returns true when at least one of the seven values differs between ConfigHelperSync and
        /// ConfigHelper. For example, ProportionalGain of 100 on the drive side and 120 in the
        /// application model gives true even if the other six match.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            // All seven fields are compared whether or not their objects were found. The OR chain
            // stops at the first differing pair.
            if ((_motionController.ConfigHelperSync.PositionLoopSettings.ProportionalGain   != _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain) ||
                (_motionController.ConfigHelperSync.PositionLoopSettings.IntegralGain        != _motionController.ConfigHelper.PositionLoopSettings.IntegralGain) ||
                (_motionController.ConfigHelperSync.PositionLoopSettings.DerivativeGain      != _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain) ||
                (_motionController.ConfigHelperSync.PositionLoopSettings.IntegralAWGain      != _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain) ||
                (_motionController.ConfigHelperSync.PositionLoopSettings.VelocityFFGain      != _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain) ||
                (_motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain  != _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain) ||
                (_motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit       != _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Performs one confirmed read per available object, in fixed order from proportional gain
        /// to integral limit. Each result updates both models before the next read starts. The
        /// collected results come back in that same order, and the collection is empty when no
        /// object was found.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // A fresh collection is built on every call, so results from earlier reads are not
            // carried over.
            ObservableCollection<MCObjectIOResult> readResults = new ObservableCollection<MCObjectIOResult>();

            // A null field means the lookup produced no object for this parameter. It is skipped
            // and adds no result.
            if (_proportionalConstantObject != null)
            {
                // The confirmed read returns an MCObjectIOResult. Its Object feeds the model
                // update, and the result itself goes back to the caller.
                var result = _motionController.readMCObjectFromNetworkConfirmed(_proportionalConstantObject);
                // Passing false refreshes ConfigHelper as well as ConfigHelperSync. The values
                // come from the returned object, not from the stored field.
                UpdateModelFromMCObjects(_motionController, false, proportionalConstantObject: result.Object);
                readResults.Add(result);
            }

            if (_integralConstantObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_integralConstantObject);
                UpdateModelFromMCObjects(_motionController, false, integralConstantObject: result.Object);
                readResults.Add(result);
            }

            if (_derivativeConstantObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_derivativeConstantObject);
                UpdateModelFromMCObjects(_motionController, false, derivativeConstantObject: result.Object);
                readResults.Add(result);
            }

            if (_integralAWConstantObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_integralAWConstantObject);
                UpdateModelFromMCObjects(_motionController, false, integralAWConstantObject: result.Object);
                readResults.Add(result);
            }

            if (_velocityFFObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_velocityFFObject);
                UpdateModelFromMCObjects(_motionController, false, velocityFFObject: result.Object);
                readResults.Add(result);
            }

            if (_accelerationFFObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_accelerationFFObject);
                UpdateModelFromMCObjects(_motionController, false, accelerationFFObject: result.Object);
                readResults.Add(result);
            }

            if (_integralLimitObject != null)
            {
                var result = _motionController.readMCObjectFromNetworkConfirmed(_integralLimitObject);
                UpdateModelFromMCObjects(_motionController, false, integralLimitObject: result.Object);
                readResults.Add(result);
            }

            return readResults;
        }

        /// <summary>
        /// Writes a parameter only when reviewValues holds an entry with its display name and that
        /// entry's IsActive is true. Results follow fixed parameter order, not the order of
        /// reviewValues. For example, a list whose only entry is an active "Integral Gain" causes
        /// one write and returns one result. Entries with other names are ignored.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> operationResults = new ObservableCollection<MCObjectIOResult>();

            // FirstOrDefault gives null when no entry has exactly this name, since string ==
            // compares ordinally and case-sensitively. That parameter is then not written. If
            // several entries share the name, only the first decides.
            var proportionalGain = reviewValues.FirstOrDefault(value => value.Name == PROPORTIONAL_GAIN_FRIENDLY_TEXT);
            if (proportionalGain != null)
            {
                // An entry that is present but not active is skipped, the same as a missing one.
                if (proportionalGain.IsActive == true)
                {
                    // The stored object is sent with whatever value it currently holds.
                    // UpdateDictionaryFromApplicationModel is where application values are copied
                    // into these objects.
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_proportionalConstantObject);
                    // Passing true refreshes only ConfigHelperSync from the confirmed result,
                    // leaving ConfigHelper as it was.
                    UpdateModelFromMCObjects(_motionController, true, proportionalConstantObject: result.Object);
                    operationResults.Add(result);
                }
            }

            var integralGain = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_GAIN_FRIENDLY_TEXT);
            if (integralGain != null)
            {
                if (integralGain.IsActive == true)
                {
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_integralConstantObject);
                    UpdateModelFromMCObjects(_motionController, true, integralConstantObject: result.Object);
                    operationResults.Add(result);
                }
            }

            var derivativeGain = reviewValues.FirstOrDefault(value => value.Name == DERIVATIVE_GAIN_FRIENDLY_TEXT);
            if (derivativeGain != null)
            {
                if (derivativeGain.IsActive == true)
                {
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_derivativeConstantObject);
                    UpdateModelFromMCObjects(_motionController, true, derivativeConstantObject: result.Object);
                    operationResults.Add(result);
                }
            }

            var integralAWGain = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_AW_GAIN_FRIENDLY_TEXT);
            if (integralAWGain != null)
            {
                if (integralAWGain.IsActive == true)
                {
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_integralAWConstantObject);
                    UpdateModelFromMCObjects(_motionController, true, integralAWConstantObject: result.Object);
                    operationResults.Add(result);
                }
            }

            var velocityFFGain = reviewValues.FirstOrDefault(value => value.Name == VELOCITY_FF_GAIN_FRIENDLY_TEXT);
            if (velocityFFGain != null)
            {
                if (velocityFFGain.IsActive == true)
                {
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_velocityFFObject);
                    UpdateModelFromMCObjects(_motionController, true, velocityFFObject: result.Object);
                    operationResults.Add(result);
                }
            }

            var accelerationFFGain = reviewValues.FirstOrDefault(value => value.Name == ACCELERATION_FF_GAIN_FRIENDLY_TEXT);
            if (accelerationFFGain != null)
            {
                if (accelerationFFGain.IsActive == true)
                {
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_accelerationFFObject);
                    UpdateModelFromMCObjects(_motionController, true, accelerationFFObject: result.Object);
                    operationResults.Add(result);
                }
            }

            var integralLimit = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_LIMIT_FRIENDLY_TEXT);
            if (integralLimit != null)
            {
                if (integralLimit.IsActive == true)
                {
                    var result = _motionController.writeMCObjectToNetworkConfirmed(_integralLimitObject);
                    UpdateModelFromMCObjects(_motionController, true, integralLimitObject: result.Object);
                    operationResults.Add(result);
                }
            }

            return operationResults;
        }

        /// <summary>
        /// Copies each application value into its drive object through setObjectValue, skipping
        /// objects that were not found. This fills the objects that WriteParametersToDrive sends.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            // The value is passed as its ToString text, so a ProportionalGain of 120 becomes
            // "120".
            if (_proportionalConstantObject != null)
                _motionController.setObjectValue(_proportionalConstantObject, _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain.ToString());

            if (_integralConstantObject != null)
                _motionController.setObjectValue(_integralConstantObject, _motionController.ConfigHelper.PositionLoopSettings.IntegralGain.ToString());

            if (_derivativeConstantObject != null)
                _motionController.setObjectValue(_derivativeConstantObject, _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain.ToString());

            if (_integralAWConstantObject != null)
                _motionController.setObjectValue(_integralAWConstantObject, _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain.ToString());

            if (_velocityFFObject != null)
                _motionController.setObjectValue(_velocityFFObject, _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain.ToString());

            if (_accelerationFFObject != null)
                _motionController.setObjectValue(_accelerationFFObject, _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain.ToString());

            if (_integralLimitObject != null)
                _motionController.setObjectValue(_integralLimitObject, _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit.ToString());
        }

        /// <summary>
        /// Refreshes both models from the stored objects' current values without any network call.
        /// Null references are skipped inside UpdateModelFromMCObjects.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
                // The seven objects are passed by position, in the same order as the method's
                // parameter list. Swapping two here would load one parameter's values into
                // another's model field.
                UpdateModelFromMCObjects(_motionController, false, 
                    _proportionalConstantObject,
                    _integralConstantObject,
                    _derivativeConstantObject,
                    _integralAWConstantObject,
                    _velocityFFObject,
                    _accelerationFFObject,
                    _integralLimitObject);
        }

        /// <summary>
        /// Builds one review row per found object, in fixed parameter order. Each row gets the
        /// display name, the drive-side value, the application value, a "-" text, and a flag that
        /// is true when the two values are equal. For 100 on the drive side and 120 in the
        /// application model, the row holds "100", "120", "-" and false.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> friendlyObjects = new ObservableCollection<ReviewParameterInfo>();

            // This row's name is the same constant WriteParametersToDrive looks up, which ties the
            // row to the write of this object.
            if (_proportionalConstantObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(PROPORTIONAL_GAIN_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.ProportionalGain.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.ProportionalGain == _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain));

            if (_integralConstantObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(INTEGRAL_GAIN_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.IntegralGain.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.IntegralGain.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.IntegralGain == _motionController.ConfigHelper.PositionLoopSettings.IntegralGain));

            if (_derivativeConstantObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(DERIVATIVE_GAIN_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.DerivativeGain.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.DerivativeGain == _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain));

            if (_integralAWConstantObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(INTEGRAL_AW_GAIN_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.IntegralAWGain.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.IntegralAWGain == _motionController.ConfigHelper.PositionLoopSettings.IntegralAWGain));

            if (_velocityFFObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(VELOCITY_FF_GAIN_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.VelocityFFGain.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.VelocityFFGain == _motionController.ConfigHelper.PositionLoopSettings.VelocityFFGain));

            if (_accelerationFFObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(ACCELERATION_FF_GAIN_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.AccelerationFFGain == _motionController.ConfigHelper.PositionLoopSettings.AccelerationFFGain));

            if (_integralLimitObject != null)
                friendlyObjects.Add(new ReviewParameterInfo(INTEGRAL_LIMIT_FRIENDLY_TEXT,
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit.ToString(),
                                                            _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit.ToString(),
                                                            "-",
                                                            _motionController.ConfigHelperSync.PositionLoopSettings.IntegralLimit == _motionController.ConfigHelper.PositionLoopSettings.IntegralLimit));

            return friendlyObjects;
        }

        /// <summary>
        /// Builds a plain text summary from the application model only. It has a heading from the
        /// localized PositionLoop description, then a "name = value" line for proportional,
        /// integral and derivative gain when their objects exist. With gains 100, 5 and 2, the body
        /// reads "Proportional Gain = 100\nIntegral Gain = 5\nDerivative Gain = 2".
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            // The heading ends in two newlines, leaving a blank line before the value lines.
            string resumeText = Category.PositionLoop.GetLocalizedDescription() + " resume:\n\n";

            // Uses literal text rather than the name constants, so editing a constant does not
            // change this summary.
            if (_proportionalConstantObject != null)
                resumeText += "Proportional Gain = " + _motionController.ConfigHelper.PositionLoopSettings.ProportionalGain + "\n";

            if (_integralConstantObject != null)
                resumeText += "Integral Gain = " + _motionController.ConfigHelper.PositionLoopSettings.IntegralGain + "\n";

            // This line has no trailing newline, so the text ends right after the derivative
            // value. If the derivative object is missing, the text ends with the integral line's
            // newline instead.
            if (_derivativeConstantObject != null)
                resumeText += "Derivative Gain = " + _motionController.ConfigHelper.PositionLoopSettings.DerivativeGain;

            return resumeText;
        }

        /// <summary>
        /// Returns the same rows as the review list, rebuilt on each call from the current models.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        { return GetFriendlyCategoryInfo(); }

        #endregion
    }
}
