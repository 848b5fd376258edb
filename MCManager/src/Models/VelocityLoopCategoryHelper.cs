/*
 * Keeps six velocity-loop gain parameters in step across three places: the controller's object
 * dictionary, the application settings model (ConfigHelper) and the drive-side model
 * (ConfigHelperSync). GetMCObjects first looks up the six dictionary objects, and every later
 * method skips any object that is still null, so it must run first. Reads copy each object's Value
 * into ConfigHelper and its SyncValue into ConfigHelperSync, while writes refresh only
 * ConfigHelperSync. The review list and AreNotSynchedValues compare the two models field by field,
 * and the write path uses that list's names and IsActive flags to choose what to send.
 */
using MCManager.ViewModels.ViewHelpers;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    public class VelocityLoopCategoryHelper : BaseCategoryHelper
    {
        #region Constants

        /// <summary>
        /// These display names serve two roles: GetFriendlyCategoryInfo uses them as entry names,
        /// and WriteParametersToDrive matches incoming entries by exact Name equality against them,
        /// so renaming one changes both the label and which entry triggers the write.
        /// </summary>
        private const string PROPORTIONAL_GAIN_FRIENDLY_TEXT = "Proportional Gain";
        private const string INTEGRAL_GAIN_FRIENDLY_TEXT = "Integral Gain";
        private const string DERIVATIVE_GAIN_FRIENDLY_TEXT = "Derivative Gain";
        private const string INTEGRAL_AW_GAIN_FRIENDLY_TEXT = "Integral AW Gain";
        private const string ACCELERATION_FF_GAIN_FRIENDLY_TEXT = "Acceleration FF Gain";
        private const string INTEGRAL_LIMIT_FRIENDLY_TEXT = "Integral Limit";

        #endregion Constants

        #region Attributes

        /// <summary>
        /// The six dictionary objects stay null until GetMCObjects succeeds and are reset to null
        /// if it throws; every read, refresh and review method checks each one for null and skips
        /// it.
        /// </summary>
        private MCObject _proportionalConstantObject;
        private MCObject _integralConstantObject;
        private MCObject _derivativeConstantObject;
        private MCObject _integralAWConstantObject;
        private MCObject _accelerationFFObject;
        private MCObject _integralLimitObject;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Only forwards the controller to the base class; the _motionController used throughout is
        /// inherited, and no object lookup happens here.
        /// </summary>
        public VelocityLoopCategoryHelper(MotionController motionController)
            : base(motionController)
        {}

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Copies numeric values from dictionary objects into the models, one optional object per
        /// gain. A null argument leaves that gain untouched in both models, so callers can update a
        /// single field by naming only its parameter. For each object given, Value goes to
        /// ConfigHelper and SyncValue goes to ConfigHelperSync, both through getNumericValueU32.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject proportionalConstantObject = null, MCObject integralConstantObject = null, MCObject derivativeConstantObject = null, MCObject integralAWConstantObject = null, MCObject accelerationFFObject = null, MCObject integralLimitObject = null)
        {
            if (proportionalConstantObject != null)
            {
                // With onlyUpdateDriveModel set to true, only the drive-side model changes; the
                // write path uses this so the application's own value is not replaced by what the
                // object reports.
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain = DataConverter.getNumericValueU32(proportionalConstantObject.Value);
                motionController.ConfigHelperSync.VelocityLoopSettings.ProportionalGain = DataConverter.getNumericValueU32(proportionalConstantObject.SyncValue);
            }

            if (integralConstantObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.VelocityLoopSettings.IntegralGain = DataConverter.getNumericValueU32(integralConstantObject.Value);
                motionController.ConfigHelperSync.VelocityLoopSettings.IntegralGain = DataConverter.getNumericValueU32(integralConstantObject.SyncValue);
            }

            if (derivativeConstantObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain = DataConverter.getNumericValueU32(derivativeConstantObject.Value);
                motionController.ConfigHelperSync.VelocityLoopSettings.DerivativeGain = DataConverter.getNumericValueU32(derivativeConstantObject.SyncValue);
            }

            if (integralAWConstantObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain = DataConverter.getNumericValueU32(integralAWConstantObject.Value);
                motionController.ConfigHelperSync.VelocityLoopSettings.IntegralAWGain = DataConverter.getNumericValueU32(integralAWConstantObject.SyncValue);
            }

            if (accelerationFFObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain = DataConverter.getNumericValueU32(accelerationFFObject.Value);
                motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain = DataConverter.getNumericValueU32(accelerationFFObject.SyncValue);
            }

            if (integralLimitObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit = DataConverter.getNumericValueU32(integralLimitObject.Value);
                motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit = DataConverter.getNumericValueU32(integralLimitObject.SyncValue);
            }
        }

        #endregion //Private Methods

        #region Protected Methods

        /// <summary>
        /// Resolves all six objects at index "0x2501", sub-indexes "0x01" to "0x06", in that fixed
        /// order.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _proportionalConstantObject = _motionController.getObjectByIndex("0x2501", "0x01");
                _integralConstantObject = _motionController.getObjectByIndex("0x2501", "0x02");
                _derivativeConstantObject = _motionController.getObjectByIndex("0x2501", "0x03");
                _integralAWConstantObject = _motionController.getObjectByIndex("0x2501", "0x04");
                _accelerationFFObject = _motionController.getObjectByIndex("0x2501", "0x05");
                _integralLimitObject = _motionController.getObjectByIndex("0x2501", "0x06");
            }
            catch
            {
                _proportionalConstantObject = null;
                _integralConstantObject = null;
                _derivativeConstantObject = null;
                _integralAWConstantObject = null;
                _accelerationFFObject = null;
                _integralLimitObject = null;
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any of the six gains differs between ConfigHelperSync and
        /// ConfigHelper. It compares the model values directly and does not check the object fields
        /// for null, so a gain whose object was never found still takes part through whatever
        /// values the models hold.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if( _motionController.ConfigHelperSync.VelocityLoopSettings.ProportionalGain != _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain ||
                _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralGain != _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain ||
                _motionController.ConfigHelperSync.VelocityLoopSettings.DerivativeGain != _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain ||
                _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralAWGain != _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain ||
                _motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain != _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain ||
                _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit != _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each available object from the controller in the fixed gain order and updates both
        /// models from the returned object. The result list holds one entry per object read, in
        /// that order; objects that are null add no entry.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            if (_proportionalConstantObject != null)
            {
                MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_proportionalConstantObject);
                // Passing false refreshes ConfigHelper as well, so after a read the application
                // model matches what came back. If result.Object is null, the helper ignores it
                // and neither model changes for that gain.
                UpdateModelFromMCObjects(_motionController, false, proportionalConstantObject: result.Object);
                results.Add(result);
            }

            if (_integralConstantObject != null)
            {
                MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_integralConstantObject);
                UpdateModelFromMCObjects(_motionController, false, integralConstantObject: result.Object);
                results.Add(result);
            }

            if (_derivativeConstantObject != null)
            {
                MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_derivativeConstantObject);
                UpdateModelFromMCObjects(_motionController, false, derivativeConstantObject: result.Object);
                results.Add(result);
            }

            if (_integralAWConstantObject != null)
            {
                MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_integralAWConstantObject);
                UpdateModelFromMCObjects(_motionController, false, integralAWConstantObject: result.Object);
                results.Add(result);
            }

            if (_accelerationFFObject != null)
            {
                MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_accelerationFFObject);
                UpdateModelFromMCObjects(_motionController, false, accelerationFFObject: result.Object);
                results.Add(result);
            }

            if (_integralLimitObject != null)
            {
                MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_integralLimitObject);
                UpdateModelFromMCObjects(_motionController, false, integralLimitObject: result.Object);
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Writes only gains whose review entry exists and has IsActive equal to true; entries are
        /// found with FirstOrDefault by name, so a duplicate name uses only its first entry.
        /// Unmatched or inactive gains are skipped and add nothing to the results. For example, if
        /// reviewValues holds only "Integral Gain" marked active, exactly one write is made and one
        /// result is returned.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> results = new ObservableCollection<MCObjectIOResult>();

            ReviewParameterInfo proportionalGainInfo = reviewValues.FirstOrDefault(value => value.Name == PROPORTIONAL_GAIN_FRIENDLY_TEXT);
            if (proportionalGainInfo != null && proportionalGainInfo.IsActive == true)
            {
                // What gets written is the value already held in the dictionary object; this
                // method does not copy anything from ConfigHelper into it.
                MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(_proportionalConstantObject);
                // True limits the refresh to ConfigHelperSync from the returned object's
                // SyncValue, so ConfigHelper keeps the value that was chosen and the two models
                // agree only if the drive reports that same value.
                UpdateModelFromMCObjects(_motionController, true, proportionalConstantObject: result.Object);
                results.Add(result);
            }

            ReviewParameterInfo integralConstantInfo = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_GAIN_FRIENDLY_TEXT);
            if (integralConstantInfo != null && integralConstantInfo.IsActive == true)
            {
                MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(_integralConstantObject);
                UpdateModelFromMCObjects(_motionController, true, integralConstantObject: result.Object);
                results.Add(result);
            }

            ReviewParameterInfo derivativeConstantInfo = reviewValues.FirstOrDefault(value => value.Name == DERIVATIVE_GAIN_FRIENDLY_TEXT);
            if (derivativeConstantInfo != null && derivativeConstantInfo.IsActive == true)
            {
                MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(_derivativeConstantObject);
                UpdateModelFromMCObjects(_motionController, true, derivativeConstantObject: result.Object);
                results.Add(result);
            }

            ReviewParameterInfo integralAWConstantInfo = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_AW_GAIN_FRIENDLY_TEXT);
            if (integralAWConstantInfo != null && integralAWConstantInfo.IsActive == true)
            {
                MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(_integralAWConstantObject);
                UpdateModelFromMCObjects(_motionController, true, integralAWConstantObject: result.Object);
                results.Add(result);
            }

            ReviewParameterInfo accelerationFFInfo = reviewValues.FirstOrDefault(value => value.Name == ACCELERATION_FF_GAIN_FRIENDLY_TEXT);
            if (accelerationFFInfo != null && accelerationFFInfo.IsActive == true)
            {
                MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(_accelerationFFObject);
                UpdateModelFromMCObjects(_motionController, true, accelerationFFObject: result.Object);
                results.Add(result);
            }

            ReviewParameterInfo integralLimitInfo = reviewValues.FirstOrDefault(value => value.Name == INTEGRAL_LIMIT_FRIENDLY_TEXT);
            if (integralLimitInfo != null && integralLimitInfo.IsActive == true)
            {
                MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(_integralLimitObject);
                UpdateModelFromMCObjects(_motionController, true, integralLimitObject: result.Object);
                results.Add(result);
            }

            return results;
        }

        /// <summary>
        /// Pushes the application model into the dictionary, the reverse of
        /// UpdateModelsFromDictionary: each non-null object receives its ConfigHelper gain
        /// formatted with ToString. ConfigHelperSync is neither read nor changed here.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_proportionalConstantObject != null)
                _motionController.setObjectValue(_proportionalConstantObject, _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain.ToString());

            if (_integralConstantObject != null)
                _motionController.setObjectValue(_integralConstantObject, _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain.ToString());

            if (_derivativeConstantObject != null)
                _motionController.setObjectValue(_derivativeConstantObject, _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain.ToString());

            if (_integralAWConstantObject != null)
                _motionController.setObjectValue(_integralAWConstantObject, _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain.ToString());

            if (_accelerationFFObject != null)
                _motionController.setObjectValue(_accelerationFFObject, _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain.ToString());

            if (_integralLimitObject != null)
                _motionController.setObjectValue(_integralLimitObject, _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit.ToString());
        }

        /// <summary>
        /// Refreshes both models from all six fields at once by passing false; any null field is
        /// skipped by the helper, so this is harmless before GetMCObjects has succeeded.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _proportionalConstantObject, _integralConstantObject, _derivativeConstantObject, _integralAWConstantObject, _accelerationFFObject, _integralLimitObject);
        }

        #endregion Protected Methods

        #region Overrides


        /// <summary>
        /// Builds a new review list with one entry per available gain, in the fixed order. Each
        /// entry gets the display name, the drive-side value as text, the application value as
        /// text, the literal "-", and whether the two are equal. For example, if
        /// ConfigHelperSync.ProportionalGain is 100 and ConfigHelper.ProportionalGain is 120, the
        /// entry receives "100", "120", "-" and false.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> result = new ObservableCollection<ReviewParameterInfo>();

            if (_proportionalConstantObject != null)
                result.Add(new ReviewParameterInfo(PROPORTIONAL_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.VelocityLoopSettings.ProportionalGain.ToString(), _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain.ToString(), "-", _motionController.ConfigHelperSync.VelocityLoopSettings.ProportionalGain == _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain));

            if (_integralConstantObject != null)
                result.Add(new ReviewParameterInfo(INTEGRAL_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralGain.ToString(), _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain.ToString(), "-", _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralGain == _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain));

            if (_derivativeConstantObject != null)
                result.Add(new ReviewParameterInfo(DERIVATIVE_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.VelocityLoopSettings.DerivativeGain.ToString(), _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain.ToString(), "-", _motionController.ConfigHelperSync.VelocityLoopSettings.DerivativeGain == _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain));

            if (_integralAWConstantObject != null)
                result.Add(new ReviewParameterInfo(INTEGRAL_AW_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralAWGain.ToString(), _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain.ToString(), "-", _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralAWGain == _motionController.ConfigHelper.VelocityLoopSettings.IntegralAWGain));

            if (_accelerationFFObject != null)
                result.Add(new ReviewParameterInfo(ACCELERATION_FF_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain.ToString(), _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain.ToString(), "-", _motionController.ConfigHelperSync.VelocityLoopSettings.AccelerationFFGain == _motionController.ConfigHelper.VelocityLoopSettings.AccelerationFFGain));

            if (_integralLimitObject != null)
                result.Add(new ReviewParameterInfo(INTEGRAL_LIMIT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit.ToString(), _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit.ToString(), "-", _motionController.ConfigHelperSync.VelocityLoopSettings.IntegralLimit == _motionController.ConfigHelper.VelocityLoopSettings.IntegralLimit));

            return result;
        }

        protected override string GetResumeCategoryInfo()
        {
            // The text starts with the localized category description, then " resume:" and two
            // newlines, and each listed gain follows as a "Name = value" line using ConfigHelper
            // values only.
            string result = Category.VelocityLoop.GetLocalizedDescription() + " resume:" + "\n" + "\n";

            if( _proportionalConstantObject != null)
                result += "Proportional Gain = " + _motionController.ConfigHelper.VelocityLoopSettings.ProportionalGain + "\n";

            if (_integralConstantObject != null)
                result += "Integral Gain = " + _motionController.ConfigHelper.VelocityLoopSettings.IntegralGain + "\n";

            if (_derivativeConstantObject != null)
                result += "Derivative Gain = " + _motionController.ConfigHelper.VelocityLoopSettings.DerivativeGain;

            return result;
        }

        /// <summary>
        /// Returns the same entries as GetFriendlyCategoryInfo, built fresh on every call, so
        /// changes made to the returned collection are not seen by later calls.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return this.GetFriendlyCategoryInfo();
        }

        #endregion Overrides
    }
}
