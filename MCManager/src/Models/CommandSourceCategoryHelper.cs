/*
 * Moves the motion controller's command-source settings between entries in the drive's object
 * dictionary and two copies of the source settings. ConfigHelper holds the values to be written,
 * and ConfigHelperSync is filled from each entry's SyncValue. GetMCObjects looks up seventeen
 * entries by index and subindex and caches them in fields. The other overrides skip any cached
 * entry that is null. Reads and confirmed writes both pass each returned object through the static
 * UpdateModelFromMCObjects, which decodes raw values into typed settings.
 * UpdateDictionaryFromApplicationModel does the reverse encoding, and review rows built from the
 * friendly texts decide which entries WriteParametersToDrive sends.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.Models.Enums;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// The helper works on the _motionController supplied through the base constructor. Its only
    /// state of its own is the set of cached dictionary entries below, so calling GetMCObjects
    /// again replaces every reference. Reads of entries that were never fetched find null fields,
    /// and the null checks in each override then skip those settings.
    /// </summary>
    public class CommandSourceCategoryHelper : BaseCategoryHelper
    {
        // Friendly texts
        private const string COMMAND_SOURCE_FRIENDLY_TEXT                    = "Command source";
        /// <summary>
        /// Each friendly text has two uses. It names a row in the review lists, and it is the key
        /// that WriteParametersToDrive compares with ReviewParameterInfo.Name to decide whether to
        /// send an entry. A row built in GetFriendlyCategoryInfo and the lookup that acts on it
        /// must therefore use the same constant. Changing one side alone stops that entry from
        /// being written.
        /// </summary>
        private const string ANALOG_INPUT_USED_FRIENDLY_TEXT                 = "Analog input used";
        /// <summary>
        /// This text and ANALOG_INPUT_MOTION_OFFSET_FRIENDLY_TEXT label the same dictionary entry,
        /// _analogInputMotionOffsetObject. Which one appears in the review list depends on
        /// IsNewAnalogInputConfigurationAvailable. The write lookup accepts either name.
        /// </summary>
        private const string ANALOG_INPUT_OFFSET_FRIENDLY_TEXT               = "Analog input offset";
        private const string ANALOG_INPUT_MOTION_RANGE_FRIENDLY_TEXT         = "Analog input motion range";
        private const string ANALOG_INPUT_MOTION_OFFSET_FRIENDLY_TEXT        = "Analog input motion offset";
        /// <summary>
        /// Like the offset pair, this text and VELOCITY_DEADBAND_PERCENTAGE_FRIENDLY_TEXT name one
        /// entry, _analogInputVelocityDeadbandObject. The new analog configuration uses this text
        /// and the other configuration uses the percentage text. WriteParametersToDrive matches
        /// both.
        /// </summary>
        private const string ANALOG_INPUT_VELOCITY_DEADBAND_FRIENDLY_TEXT    = "Analog input velocity deadband";
        private const string VELOCITY_DEADBAND_PERCENTAGE_FRIENDLY_TEXT      = "Velocity deadband percentage";
        private const string INPUT_GEAR_FRIENDLY_TEXT                        = "Input gear";
        private const string OUTPUT_GEAR_FRIENDLY_TEXT                       = "Output gear";
        /// <summary>
        /// The text reads "Step Out value", yet it labels and keys the entry held in
        /// _stepValueObject. The step in entry has its own text on the next line.
        /// </summary>
        private const string STEP_VALUE_FRIENDLY_TEXT                        = "Step Out value";
        private const string STEP_IN_VALUE_FRIENDLY_TEXT                     = "Step In value";
        /// <summary>
        /// The PWM texts are used only when the model's command source is PWM. The range, offset
        /// and deadband rows also require IsNewPWMConfigurationAvailable, so in the other PWM
        /// configuration only the mode row can be produced and written through this list.
        /// </summary>
        private const string PWM_MODE_FRIENDLY_TEXT                          = "PWM mode";
        private const string PWM_MOTION_RANGE_FRIENDLY_TEXT                  = "PWM motion range";
        private const string PWM_MOTION_OFFSET_FRIENDLY_TEXT                 = "PWM motion offset";
        private const string PWM_VELOCITY_DEADBAND_FRIENDLY_TEXT             = "PWM velocity deadband";
        /// <summary>
        /// The internal generator texts appear in GetFriendlyCategoryInfo only for that source.
        /// GetMotionParameters also uses the function type, amplitude and frequency texts
        /// regardless of the chosen source.
        /// </summary>
        private const string FUNCTION_TYPE_FRIENDLY_TEXT                     = "Function type";
        private const string AMPLITUDE_FRIENDLY_TEXT                         = "Amplitude";
        private const string FRECUENCY_FRIENDLY_TEXT                         = "Frequency";
        /// <summary>
        /// This row is produced only when the IO settings report that GPIO mapping parameters are
        /// not available. The same condition gates the decoding and the encoding of this entry.
        /// </summary>
        private const string DIGITAL_OUTPUT_SIGNALING_FRIENDLY_TEXT          = "Digital output signaling";

        // MC Parameters
        private MCObject _commandSourceObject;
        /// <summary>
        /// Each field caches one dictionary entry returned by GetMCObjects. Value is the side that
        /// feeds ConfigHelper, and SyncValue is the side that feeds ConfigHelperSync. A null field
        /// means the lookup was not done or was cleared after a failure, and every method here then
        /// leaves that setting alone.
        /// </summary>
        private MCObject _analogInputUsedObject;
        private MCObject _analogInputVelocityDeadbandObject;
        private MCObject _analogInputMotionRangeObject;
        private MCObject _analogInputMotionOffsetObject;
        private MCObject _inputGearObject;
        private MCObject _outputGearObject;
        private MCObject _stepValueObject;
        private MCObject _stepInValueObject;
        private MCObject _pwmModeObject;
        private MCObject _pwmMotionRangeObject;
        private MCObject _pwmMotionOffsetObject;
        private MCObject _pwmVelocityDeadbandObject;
        private MCObject _functionTypeObject;
        private MCObject _amplitudeObject;
        private MCObject _frecuencyObject;
        private MCObject _digitalOutputSignalingObject;

        /// <summary>
        /// Constructor, pass the Motion Controller to work with...
        /// </summary>
        /// <param name="motionController">The motion controller</param>
        public CommandSourceCategoryHelper(MotionController motionController) : base(motionController){}

        // -------------------------- Update models from MC Objects

        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject commandSourceObject = null, MCObject analogInputUsedObject = null, MCObject analogInputVelocityDeadbandObject = null, 
                                                     MCObject analogInputMotionRangeObject = null, MCObject analogInputMotionOffsetObject = null, MCObject inputGearObject = null, MCObject outputGearObject = null, MCObject stepValueObject = null, 
                                                     MCObject stepInValueObject = null, MCObject pwmModeObject = null, MCObject pwmMotionRangeObject = null, MCObject pwmMotionOffsetObject = null, 
                                                     MCObject pwmVelocityDeadbandObject = null, MCObject functionTypeObject = null, MCObject amplitudeObject = null, MCObject frecuencyObject = null, 
                                                     MCObject digitalOutputSignalingObject = null)
        {
            // Command source
            if (commandSourceObject != null)
            {
                // Every block below follows the same pattern. A null argument skips the setting.
                // The entry's Value is decoded into ConfigHelper unless onlyUpdateDriveModel is
                // true. The SyncValue is always decoded into ConfigHelperSync. Casting the decoded
                // byte to CommandSources accepts any byte, including one with no named member.
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.CommandSource = (CommandSources)DataConverter.getNumericValueU8(commandSourceObject.Value);
                // After a confirmed write the callers pass onlyUpdateDriveModel as true. In that
                // case only this drive-side copy changes, and the value the user edited in
                // ConfigHelper stays as it is.
                motionController.ConfigHelperSync.SourcesSettings.CommandSource = (CommandSources)DataConverter.getNumericValueU8(commandSourceObject.SyncValue);
            }

            // Analog input command source -> Analog input used, analog input velocity deadband, analog input motion range and analog input motion offset
            if (analogInputUsedObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.AnalogInputUsed = SettingsIO.GetAnalogInputByValue(motionController, DataConverter.getNumericValueU8(analogInputUsedObject.Value));
                // The raw byte is translated into the model's analog input value through
                // SettingsIO.GetAnalogInputByValue, which also receives the controller.
                // UpdateDictionaryFromApplicationModel uses SettingsIO.GetValueFromAnalogInput for
                // the opposite direction, so the two calls must stay inverse for a read followed
                // by a write to return the same byte.
                motionController.ConfigHelperSync.SourcesSettings.AnalogInputUsed = SettingsIO.GetAnalogInputByValue(motionController, DataConverter.getNumericValueU8(analogInputUsedObject.SyncValue));
            }

            // The deadband entry can be read in two ways, and this block chooses between them.
            if (analogInputVelocityDeadbandObject != null)
            {
                // The branch is chosen by the flag on ConfigHelper, even when only
                // ConfigHelperSync is updated, so both copies use the same width. The new
                // configuration reads a 32-bit unsigned VelocityDeadband. The other configuration
                // reads an 8-bit unsigned VelocityDeadbandPercentage from the same entry.
                if (motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                {
                    if(!onlyUpdateDriveModel)
                        motionController.ConfigHelper.SourcesSettings.VelocityDeadband = DataConverter.getNumericValueU32(analogInputVelocityDeadbandObject.Value);
                    motionController.ConfigHelperSync.SourcesSettings.VelocityDeadband = DataConverter.getNumericValueU32(analogInputVelocityDeadbandObject.SyncValue);
                }
                else
                {
                    // In this configuration the entry is read as a single unsigned byte, so only
                    // values from 0 to 255 reach VelocityDeadbandPercentage.
                    if (!onlyUpdateDriveModel)
                        motionController.ConfigHelper.SourcesSettings.VelocityDeadbandPercentage = DataConverter.getNumericValueU8(analogInputVelocityDeadbandObject.Value);
                    motionController.ConfigHelperSync.SourcesSettings.VelocityDeadbandPercentage = DataConverter.getNumericValueU8(analogInputVelocityDeadbandObject.SyncValue);
                }
            }

            // The range and its reverse flag both come from one signed 32-bit raw value, so each
            // side decodes it twice.
            if (analogInputMotionRangeObject != null)
            {
                if(!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange = DataConverter.getNumericValue32(analogInputMotionRangeObject.Value);
                    // The reverse flag comes from the sign of the raw value. A raw -2000 stores a
                    // range of 2000 with the flag set, and 2000 stores 2000 with it clear. Zero
                    // counts as not reversed.
                    motionController.ConfigHelper.SourcesSettings.IsAnalogInputMotionRangeReverse = DataConverter.getNumericValue32(analogInputMotionRangeObject.Value) < 0;
                }
                // The drive-side copy uses the same sign rule as the model side above, but reads
                // SyncValue. It runs even when onlyUpdateDriveModel is true.
                motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange = DataConverter.getNumericValue32(analogInputMotionRangeObject.SyncValue);
                motionController.ConfigHelperSync.SourcesSettings.IsAnalogInputMotionRangeReverse = DataConverter.getNumericValue32(analogInputMotionRangeObject.SyncValue) < 0;
            }

            // The offset entry also has two encodings, chosen by the configuration flag on
            // ConfigHelper.
            if (analogInputMotionOffsetObject != null)
            {
                // The new configuration stores a signed 32-bit AnalogInputMotionOffset. The other
                // configuration reads the entry as unsigned 16-bit and keeps it as decimal text in
                // AnalogInputOffset, so a raw 500 becomes "500".
                // UpdateDictionaryFromApplicationModel parses that text back to a number before
                // writing.
                if (motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                {
                    if(!onlyUpdateDriveModel)
                        motionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset = DataConverter.getNumericValue32(analogInputMotionOffsetObject.Value);
                    motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset = DataConverter.getNumericValue32(analogInputMotionOffsetObject.SyncValue);
                }
                else
                {
                    if (!onlyUpdateDriveModel)
                        motionController.ConfigHelper.SourcesSettings.AnalogInputOffset = DataConverter.getNumericValueU16(analogInputMotionOffsetObject.Value).ToString();
                    motionController.ConfigHelperSync.SourcesSettings.AnalogInputOffset = DataConverter.getNumericValueU16(analogInputMotionOffsetObject.SyncValue).ToString();
                }
            }

            // Electronic gearing command source -> Input gear and output gear
            if (inputGearObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.InputGear = DataConverter.getNumericValue32(inputGearObject.Value).ToString();
                motionController.ConfigHelperSync.SourcesSettings.InputGear = DataConverter.getNumericValue32(inputGearObject.SyncValue).ToString();
            }

            if (outputGearObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.OutputGear = DataConverter.getNumericValue32(outputGearObject.Value).ToString();
                motionController.ConfigHelperSync.SourcesSettings.OutputGear = DataConverter.getNumericValue32(outputGearObject.SyncValue).ToString();
            }

            // Step and direction command source -> Step value and step in value
            if (stepValueObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.StepValue = DataConverter.getNumericValueU32(stepValueObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.StepValue = DataConverter.getNumericValueU32(stepValueObject.SyncValue);
            }

            if (stepInValueObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.StepInValue = DataConverter.getNumericValueU32(stepInValueObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.StepInValue = DataConverter.getNumericValueU32(stepInValueObject.SyncValue);
            }

            // PWM command source -> PWM mode, PWM motion range, PWM motion offset and PWM velocity deadband
            if (pwmModeObject != null)
            {
                if (!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.PwmMode = SettingsSources.GetPWMModeFromValue(DataConverter.getNumericValueU8(pwmModeObject.Value));                
                motionController.ConfigHelperSync.SourcesSettings.PwmMode = SettingsSources.GetPWMModeFromValue(DataConverter.getNumericValueU8(pwmModeObject.SyncValue));                                    
            }

            // The PWM range uses the same sign rule as the analog range. A raw -500 sets
            // IsPWMMotionRangeReverse, and a raw 500 or 0 clears it.
            if (pwmMotionRangeObject != null)
            {
                if(!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SourcesSettings.PWMMotionRange = DataConverter.getNumericValue32(pwmMotionRangeObject.Value);
                    motionController.ConfigHelper.SourcesSettings.IsPWMMotionRangeReverse = DataConverter.getNumericValue32(pwmMotionRangeObject.Value) < 0;
                }
                motionController.ConfigHelperSync.SourcesSettings.PWMMotionRange = DataConverter.getNumericValue32(pwmMotionRangeObject.SyncValue);
                motionController.ConfigHelperSync.SourcesSettings.IsPWMMotionRangeReverse = DataConverter.getNumericValue32(pwmMotionRangeObject.SyncValue) < 0;
            }

            // The PWM offset is read as signed 32-bit and the PWM deadband as unsigned 32-bit.
            // Neither depends on a configuration flag when decoded, unlike the analog offset and
            // deadband.
            if (pwmMotionOffsetObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.PWMMotionOffset = DataConverter.getNumericValue32(pwmMotionOffsetObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset = DataConverter.getNumericValue32(pwmMotionOffsetObject.SyncValue);
            }

            if (pwmVelocityDeadbandObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband = DataConverter.getNumericValueU32(pwmVelocityDeadbandObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.PWMVelocityDeadband = DataConverter.getNumericValueU32(pwmVelocityDeadbandObject.SyncValue);
            }

            // Internal generator command source -> Function type, amplitude, frecuency and digital output signaling
            if (functionTypeObject != null)
            {
                // As with the command source, the byte is cast straight to
                // InternalGeneratorFunctionType. Any byte value is accepted, whether or not the
                // enum names it.
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.ISignalFunctionType = (InternalGeneratorFunctionType)DataConverter.getNumericValueU8(functionTypeObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType = (InternalGeneratorFunctionType)DataConverter.getNumericValueU8(functionTypeObject.SyncValue);
            }

            if (amplitudeObject != null)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.ISignalAmplitude = DataConverter.getNumericValueU32(amplitudeObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude = DataConverter.getNumericValueU32(amplitudeObject.SyncValue);
            }

            if (frecuencyObject != null)
            {
                // The frequency is read as unsigned 16-bit, so it ranges from 0 to 65535 in both
                // copies.
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.ISignalFrequency = DataConverter.getNumericValueU16(frecuencyObject.Value);
                motionController.ConfigHelperSync.SourcesSettings.ISignalFrequency = DataConverter.getNumericValueU16(frecuencyObject.SyncValue);
            }

            // When the IO settings report that GPIO mapping parameters are available, this entry
            // is not decoded at all. Both copies keep their previous value even though the object
            // was passed in. The raw byte is mapped to an output through
            // SettingsIO.GetOutputByValue.
            if (digitalOutputSignalingObject != null && !motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                if(!onlyUpdateDriveModel)
                    motionController.ConfigHelper.SourcesSettings.ISignalDigOutSignaling = SettingsIO.GetOutputByValue(DataConverter.getNumericValueU8(digitalOutputSignalingObject.Value));
                motionController.ConfigHelperSync.SourcesSettings.ISignalDigOutSignaling = SettingsIO.GetOutputByValue(DataConverter.getNumericValueU8(digitalOutputSignalingObject.SyncValue));
            }
        }

        // -------------------------- Inherited methods

        /// <summary>
        /// Override. Get all configurable MC parameters of this category
        /// </summary>
        protected override void GetMCObjects()
        {
            // All seventeen lookups share one try block. If any lookup throws, the catch clears
            // every field, including those already assigned, and then rethrows. The caller still
            // gets the exception, and no partly filled set of references is left behind for the
            // other overrides to use.
            try
            {
                // Each entry is addressed by a hexadecimal index string and a subindex string.
                // Within the analog input group the subindexes do not follow field order. The
                // deadband is fetched from subindex 0x03 and the offset from 0x02, so adding or
                // reordering a lookup needs the pair checked against the trailing comment.
                _commandSourceObject = _motionController.getObjectByIndex("0x2430", "0x00");  // Command source
                _analogInputUsedObject = _motionController.getObjectByIndex("0x2434", "0x01");  // Analog input used
                _analogInputVelocityDeadbandObject = _motionController.getObjectByIndex("0x2434", "0x03");  // Velocity deadband
                _analogInputMotionRangeObject = _motionController.getObjectByIndex("0x2434", "0x04");  // Analog Input Motion Range
                _analogInputMotionOffsetObject = _motionController.getObjectByIndex("0x2434", "0x02");  // Analog Input Motion Offset
                _inputGearObject = _motionController.getObjectByIndex("0x2432", "0x01");  // Input gear
                _outputGearObject = _motionController.getObjectByIndex("0x2432", "0x02");  // Output gear
                _stepValueObject = _motionController.getObjectByIndex("0x2433", "0x01");  // Step value
                _stepInValueObject = _motionController.getObjectByIndex("0x2433", "0x02");  // Step in value 
                _pwmModeObject = _motionController.getObjectByIndex("0x2435", "0x01");  // PWM mode
                _pwmMotionRangeObject = _motionController.getObjectByIndex("0x2435", "0x04");  // PWM Motion range
                _pwmMotionOffsetObject = _motionController.getObjectByIndex("0x2435", "0x02");  // PWM Motion offset
                _pwmVelocityDeadbandObject = _motionController.getObjectByIndex("0x2435", "0x03");  // PWM Velocity deadband
                _functionTypeObject = _motionController.getObjectByIndex("0x2436", "0x01");  // Function type
                _amplitudeObject = _motionController.getObjectByIndex("0x2436", "0x02");  // Amplitude
                _frecuencyObject = _motionController.getObjectByIndex("0x2436", "0x03");  // Frecuency
                _digitalOutputSignalingObject = _motionController.getObjectByIndex("0x2436", "0x04");  // Digital output signaling
            }
            catch
            {
                // Clearing every field here makes each null check elsewhere skip its setting, so a
                // later read or review after this failure does nothing for this category.
                _commandSourceObject = null;
                _analogInputUsedObject = null;
                _analogInputVelocityDeadbandObject = null;
                _analogInputMotionRangeObject = null;
                _analogInputMotionOffsetObject = null;
                _inputGearObject = null;
                _outputGearObject = null;
                _stepValueObject = null;
                _stepInValueObject = null;
                _pwmModeObject = null;
                _pwmMotionRangeObject = null;
                _pwmMotionOffsetObject = null;
                _pwmVelocityDeadbandObject = null;
                _functionTypeObject = null;
                _amplitudeObject = null;
                _frecuencyObject = null;
                _digitalOutputSignalingObject = null;
                // A bare throw rethrows the original exception with its stack trace intact, after
                // the fields have been reset.
                throw;
            }
        }

        /// <summary>
        /// Override. Overriden to check if some command source related settings are not synched with application model
        /// </summary>
        /// <returns>True if some parameters are not synched with application model</returns>
        protected override bool AreNotSynchedValues()
        {
            // Check common settings
            if (_motionController.ConfigHelperSync.SourcesSettings.CommandSource != _motionController.ConfigHelper.SourcesSettings.CommandSource)
                return true;

            // Check command source specific settings
            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.AnalogInput)
            {
                // Execution gets here only when the model's command source is AnalogInput. The
                // source comparison above has already returned true if the two copies disagree, so
                // both copies name the same source at this point. Which fields are compared
                // depends on the new analog configuration flag, the same flag that chose how they
                // were decoded.
                if (_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                {
                    // The deadband takes part only when the operation mode is a velocity mode, so
                    // in other modes a changed deadband does not mark the category as unsynched.
                    // The range is checked together with its reverse flag because both come from
                    // one signed raw value.
                    if (_motionController.ConfigHelperSync.SourcesSettings.AnalogInputUsed != _motionController.ConfigHelper.SourcesSettings.AnalogInputUsed || 
                        _motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset != _motionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset || 
                        (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelper.MotionSettings.OperationMode) && _motionController.ConfigHelperSync.SourcesSettings.VelocityDeadband != _motionController.ConfigHelper.SourcesSettings.VelocityDeadband)  || 
                        _motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange != _motionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange ||
                        _motionController.ConfigHelperSync.SourcesSettings.IsAnalogInputMotionRangeReverse != _motionController.ConfigHelper.SourcesSettings.IsAnalogInputMotionRangeReverse)
                        return true;
                }
                else
                {
                    // In this configuration the offset is compared as text, and the velocity
                    // deadband percentage is compared in every operation mode, unlike the 32-bit
                    // deadband above.
                    if (_motionController.ConfigHelperSync.SourcesSettings.AnalogInputUsed != _motionController.ConfigHelper.SourcesSettings.AnalogInputUsed || 
                        _motionController.ConfigHelperSync.SourcesSettings.AnalogInputOffset != _motionController.ConfigHelper.SourcesSettings.AnalogInputOffset || 
                        _motionController.ConfigHelperSync.SourcesSettings.VelocityDeadbandPercentage != _motionController.ConfigHelper.SourcesSettings.VelocityDeadbandPercentage)
                        return true;
                }
            }

            // Each source-specific block tests the model's command source, not the drive's.
            // Settings that belong to a source the model has not selected are never compared, even
            // if the two copies differ.
            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.ElectronicGearing)
            {
                // The gears are compared as strings, using ordinary string equality on the decimal
                // text stored in each copy.
                if (_motionController.ConfigHelperSync.SourcesSettings.InputGear != _motionController.ConfigHelper.SourcesSettings.InputGear || 
                    _motionController.ConfigHelperSync.SourcesSettings.OutputGear != _motionController.ConfigHelper.SourcesSettings.OutputGear)
                    return true;
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.StepAndDirection)
            {
                // Both step values are compared as unsigned numbers. A difference in either one
                // marks the category as unsynched.
                if (_motionController.ConfigHelperSync.SourcesSettings.StepValue != _motionController.ConfigHelper.SourcesSettings.StepValue || 
                    _motionController.ConfigHelperSync.SourcesSettings.StepInValue != _motionController.ConfigHelper.SourcesSettings.StepInValue)
                    return true;
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.PWM)
            {
                // With the new PWM configuration, mode, range, reverse flag and offset are always
                // compared, and the PWM deadband is compared only in a velocity operation mode.
                // This matches which PWM rows GetFriendlyCategoryInfo shows.
                if (_motionController.ConfigHelper.SourcesSettings.IsNewPWMConfigurationAvailable)
                {
                    if (_motionController.ConfigHelperSync.SourcesSettings.PwmMode != _motionController.ConfigHelper.SourcesSettings.PwmMode || 
                        _motionController.ConfigHelperSync.SourcesSettings.PWMMotionRange != _motionController.ConfigHelper.SourcesSettings.PWMMotionRange || 
                        _motionController.ConfigHelperSync.SourcesSettings.IsPWMMotionRangeReverse != _motionController.ConfigHelper.SourcesSettings.IsPWMMotionRangeReverse || 
                        _motionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset != _motionController.ConfigHelper.SourcesSettings.PWMMotionOffset || 
                        (SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelper.MotionSettings.OperationMode) && _motionController.ConfigHelperSync.SourcesSettings.PWMVelocityDeadband != _motionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband))
                        return true;
                }
                else
                {
                    // In the other PWM configuration only the mode is compared. Differences in
                    // range, offset or deadband are ignored here.
                    if (_motionController.ConfigHelperSync.SourcesSettings.PwmMode != _motionController.ConfigHelper.SourcesSettings.PwmMode)
                        return true;
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.InternalGenerator)
            {
                // All four internal generator settings are compared. The digital output signaling
                // difference counts here even when GPIO mapping parameters are available, although
                // in that case neither copy is updated from the drive.
                if (_motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType != _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType || 
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude != _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude || 
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalFrequency != _motionController.ConfigHelper.SourcesSettings.ISignalFrequency || 
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalDigOutSignaling != _motionController.ConfigHelper.SourcesSettings.ISignalDigOutSignaling)
                    return true;
            }

            // Returns false only when no check for the model's current source found a difference.
            // For example, with ElectronicGearing selected, differing step values still lead to
            // false.
            return false;
        }

        /// <summary>
        /// Override. Read all configurable MC parameters of this category
        /// </summary>
        /// <returns>List of MC parameters with status returned after reading MC parameters</returns>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // The returned collection gets one result per cached entry that is not null, in the
            // order of the blocks below. Callers can rely on that order but not on a fixed count.
            ObservableCollection<MCObjectIOResult> readResults = new ObservableCollection<MCObjectIOResult>();

            if (_commandSourceObject != null)
            {
                // The read result carries the object as it came back, and its Object is what gets
                // decoded. onlyUpdateDriveModel is false, so ConfigHelper and ConfigHelperSync
                // both take the read values. The result is added without checking its status, so a
                // failed read still appears in the list.
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_commandSourceObject);
                // commandSourceObject is the first optional parameter, so this is the one call
                // that passes the object by position. Every later block names its parameter so
                // that the other settings stay null and are skipped.
                UpdateModelFromMCObjects(_motionController, false, readResult.Object);
                readResults.Add(readResult);
            }

            if (_analogInputUsedObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_analogInputUsedObject);
                UpdateModelFromMCObjects(_motionController, false, analogInputUsedObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_analogInputVelocityDeadbandObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_analogInputVelocityDeadbandObject);
                UpdateModelFromMCObjects(_motionController, false, analogInputVelocityDeadbandObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_analogInputMotionRangeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_analogInputMotionRangeObject);
                UpdateModelFromMCObjects(_motionController, false, analogInputMotionRangeObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_analogInputMotionOffsetObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_analogInputMotionOffsetObject);
                UpdateModelFromMCObjects(_motionController, false, analogInputMotionOffsetObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_inputGearObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_inputGearObject);
                UpdateModelFromMCObjects(_motionController, false, inputGearObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_outputGearObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_outputGearObject);
                UpdateModelFromMCObjects(_motionController, false, outputGearObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_stepValueObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_stepValueObject);
                UpdateModelFromMCObjects(_motionController, false, stepValueObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_stepInValueObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_stepInValueObject);
                UpdateModelFromMCObjects(_motionController, false, stepInValueObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_pwmModeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_pwmModeObject);
                UpdateModelFromMCObjects(_motionController, false, pwmModeObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_pwmMotionRangeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_pwmMotionRangeObject);
                UpdateModelFromMCObjects(_motionController, false, pwmMotionRangeObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_pwmMotionOffsetObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_pwmMotionOffsetObject);
                UpdateModelFromMCObjects(_motionController, false, pwmMotionOffsetObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_pwmVelocityDeadbandObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_pwmVelocityDeadbandObject);
                UpdateModelFromMCObjects(_motionController, false, pwmVelocityDeadbandObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_functionTypeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_functionTypeObject);
                UpdateModelFromMCObjects(_motionController, false, functionTypeObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_amplitudeObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_amplitudeObject);
                UpdateModelFromMCObjects(_motionController, false, amplitudeObject: readResult.Object);
                readResults.Add(readResult);
            }

            if (_frecuencyObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_frecuencyObject);
                UpdateModelFromMCObjects(_motionController, false, frecuencyObject: readResult.Object);
                readResults.Add(readResult);
            }

            // This entry is read even when GPIO mapping parameters are available. Its result is
            // added to the list, but UpdateModelFromMCObjects leaves both copies unchanged in that
            // case.
            if (_digitalOutputSignalingObject != null)
            {
                MCObjectIOResult readResult = _motionController.readMCObjectFromNetworkConfirmed(_digitalOutputSignalingObject);
                UpdateModelFromMCObjects(_motionController, false, digitalOutputSignalingObject: readResult.Object);
                readResults.Add(readResult);
            }

            // The list is returned even if some reads reported failure. Callers have to inspect
            // each result's status.
            return readResults;
        }

        /// <summary>
        /// Override. Write all configurable MC parameters of this category, overriden to use reviewed values if needed
        /// </summary>
        /// <param name="reviewValues">List of parameters to write with its reviewed values</param>
        /// <returns>List of MC parameters with status returned after writing MC parameters</returns>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // Only entries whose review row is present and active are written. The order of the
            // blocks fixes the write order: command source first, then the analog input settings,
            // gears, step values, PWM and internal generator.
            ObservableCollection<MCObjectIOResult> writeResults = new ObservableCollection<MCObjectIOResult>();

            // FirstOrDefault picks the first review row whose Name equals the friendly text. If
            // there is no such row, or IsActive is anything other than true, that entry is
            // skipped. A name that appears twice acts only on its first occurrence.
            var reviewCommandSource = reviewValues.FirstOrDefault((value) => value.Name == COMMAND_SOURCE_FRIENDLY_TEXT);
            if (reviewCommandSource != null && reviewCommandSource.IsActive == true)
            {
                // The cached object is sent as it stands, so UpdateDictionaryFromApplicationModel
                // has to have loaded the model values into it beforehand. The confirmed result is
                // decoded with onlyUpdateDriveModel true, so only ConfigHelperSync is refreshed
                // and ConfigHelper keeps what the user set.
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_commandSourceObject);
                UpdateModelFromMCObjects(_motionController, true, writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewAnalogInputUsed = reviewValues.FirstOrDefault((value) => value.Name == ANALOG_INPUT_USED_FRIENDLY_TEXT);
            if (reviewAnalogInputUsed != null && reviewAnalogInputUsed.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_analogInputUsedObject);
                UpdateModelFromMCObjects(_motionController, true, analogInputUsedObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // Either offset name leads to the same write. Which name the review list carries
            // depends on the analog configuration flag at the time GetFriendlyCategoryInfo ran.
            var reviewAnalogInputOffset = reviewValues.FirstOrDefault((value) => value.Name == ANALOG_INPUT_OFFSET_FRIENDLY_TEXT || value.Name == ANALOG_INPUT_MOTION_OFFSET_FRIENDLY_TEXT);
            if (reviewAnalogInputOffset != null && reviewAnalogInputOffset.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_analogInputMotionOffsetObject);
                UpdateModelFromMCObjects(_motionController, true, analogInputMotionOffsetObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // Both deadband names map to the single deadband entry. The value sent is whichever
            // encoding UpdateDictionaryFromApplicationModel chose for the current configuration.
            var reviewVelocityDeadband = reviewValues.FirstOrDefault((value) => value.Name == ANALOG_INPUT_VELOCITY_DEADBAND_FRIENDLY_TEXT || value.Name == VELOCITY_DEADBAND_PERCENTAGE_FRIENDLY_TEXT);
            if (reviewVelocityDeadband != null && reviewVelocityDeadband.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_analogInputVelocityDeadbandObject);
                UpdateModelFromMCObjects(_motionController, true, analogInputVelocityDeadbandObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // The range entry carries the reverse flag in its sign. Writing it updates both
            // AnalogInputMotionRange and IsAnalogInputMotionRangeReverse in ConfigHelperSync.
            var reviewAnalogMotionRange = reviewValues.FirstOrDefault((value) => value.Name == ANALOG_INPUT_MOTION_RANGE_FRIENDLY_TEXT);
            if (reviewAnalogMotionRange != null && reviewAnalogMotionRange.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_analogInputMotionRangeObject);
                UpdateModelFromMCObjects(_motionController, true, analogInputMotionRangeObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewInputGear = reviewValues.FirstOrDefault((value) => value.Name == INPUT_GEAR_FRIENDLY_TEXT);
            if (reviewInputGear != null && reviewInputGear.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_inputGearObject);
                UpdateModelFromMCObjects(_motionController, true, inputGearObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewOutputGear = reviewValues.FirstOrDefault((value) => value.Name == OUTPUT_GEAR_FRIENDLY_TEXT);
            if (reviewOutputGear != null && reviewOutputGear.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_outputGearObject);
                UpdateModelFromMCObjects(_motionController, true, outputGearObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // The step value key is the "Step Out value" text, the same text its review row uses,
            // so the two stay linked through the constant.
            var reviewStepValue = reviewValues.FirstOrDefault((value) => value.Name == STEP_VALUE_FRIENDLY_TEXT);
            if (reviewStepValue != null && reviewStepValue.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_stepValueObject);
                UpdateModelFromMCObjects(_motionController, true, stepValueObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewStepInValue = reviewValues.FirstOrDefault((value) => value.Name == STEP_IN_VALUE_FRIENDLY_TEXT);
            if (reviewStepInValue != null && reviewStepInValue.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_stepInValueObject);
                UpdateModelFromMCObjects(_motionController, true, stepInValueObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewPWMMode = reviewValues.FirstOrDefault((value) => value.Name == PWM_MODE_FRIENDLY_TEXT);
            if (reviewPWMMode != null && reviewPWMMode.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_pwmModeObject);
                UpdateModelFromMCObjects(_motionController, true, pwmModeObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // As with the analog range, one write updates both the PWM range and its reverse flag
            // on the drive side.
            var reviewPWMMotionRange = reviewValues.FirstOrDefault((value) => value.Name == PWM_MOTION_RANGE_FRIENDLY_TEXT);
            if (reviewPWMMotionRange != null && reviewPWMMotionRange.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_pwmMotionRangeObject);
                UpdateModelFromMCObjects(_motionController, true, pwmMotionRangeObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewPWMMotionOffset = reviewValues.FirstOrDefault((value) => value.Name == PWM_MOTION_OFFSET_FRIENDLY_TEXT);
            if (reviewPWMMotionOffset != null && reviewPWMMotionOffset.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_pwmMotionOffsetObject);
                UpdateModelFromMCObjects(_motionController, true, pwmMotionOffsetObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewPWMVelocityDeadband = reviewValues.FirstOrDefault((value) => value.Name == PWM_VELOCITY_DEADBAND_FRIENDLY_TEXT);
            if (reviewPWMVelocityDeadband != null && reviewPWMVelocityDeadband.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_pwmVelocityDeadbandObject);
                UpdateModelFromMCObjects(_motionController, true, pwmVelocityDeadbandObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewFunctionType = reviewValues.FirstOrDefault((value) => value.Name == FUNCTION_TYPE_FRIENDLY_TEXT);
            if (reviewFunctionType != null && reviewFunctionType.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_functionTypeObject);
                UpdateModelFromMCObjects(_motionController, true, functionTypeObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewAmplitude = reviewValues.FirstOrDefault((value) => value.Name == AMPLITUDE_FRIENDLY_TEXT);
            if (reviewAmplitude != null && reviewAmplitude.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_amplitudeObject);
                UpdateModelFromMCObjects(_motionController, true, amplitudeObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            var reviewFrecuency = reviewValues.FirstOrDefault((value) => value.Name == FRECUENCY_FRIENDLY_TEXT);
            if (reviewFrecuency != null && reviewFrecuency.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_frecuencyObject);
                UpdateModelFromMCObjects(_motionController, true, frecuencyObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // Unlike the dictionary encoding, this write is not gated on GPIO mapping
            // availability. It depends only on an active review row, and GetFriendlyCategoryInfo
            // creates that row only when mapping is unavailable.
            var reviewDigitalOutputSignaling = reviewValues.FirstOrDefault((value) => value.Name == DIGITAL_OUTPUT_SIGNALING_FRIENDLY_TEXT);
            if (reviewDigitalOutputSignaling != null && reviewDigitalOutputSignaling.IsActive == true)
            {
                MCObjectIOResult writeResult = _motionController.writeMCObjectToNetworkConfirmed(_digitalOutputSignalingObject);
                UpdateModelFromMCObjects(_motionController, true, digitalOutputSignalingObject: writeResult.Object);
                writeResults.Add(writeResult);
            }

            // The collection holds one result per active, matching review row, in write order. It
            // is empty when no row was active.
            return writeResults;
        }

        /// <summary>
        /// Override. Update values in MC dictionary values from application model, to write them to drive
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            // Every block encodes one model value from ConfigHelper into its cached entry as text,
            // and entries that are null are skipped. The prefix and number base differ from entry
            // to entry, as noted in each block.
            if (_commandSourceObject != null)
            {
                // The source is cast to a byte and formatted as hexadecimal with no "0x" prefix.
                // For example, a source whose numeric value is 10 becomes "A".
                _motionController.setObjectValue(_commandSourceObject, ((byte)_motionController.ConfigHelper.SourcesSettings.CommandSource).ToString("X"));
            }

            if (_analogInputUsedObject != null)
            {
                // The analog input chosen in the model is turned back into its dictionary value by
                // SettingsIO.GetValueFromAnalogInput, the inverse of the lookup used when
                // decoding.
                _motionController.setObjectValue(_analogInputUsedObject, SettingsIO.GetValueFromAnalogInput(_motionController, _motionController.ConfigHelper.SourcesSettings.AnalogInputUsed));
            }

            if (_analogInputMotionOffsetObject != null)
            {
                // The new configuration formats the signed 32-bit offset as hexadecimal with a
                // "0x" prefix, so 255 becomes "0xFF". The other configuration first parses the
                // stored text as unsigned 16-bit, so "500" becomes 500 and then "0x1F4".
                if (_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                    _motionController.setObjectValue(_analogInputMotionOffsetObject, "0x" + _motionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset.ToString("X"));
                else
                    _motionController.setObjectValue(_analogInputMotionOffsetObject, "0x" + DataConverter.getNumericValueU16(_motionController.ConfigHelper.SourcesSettings.AnalogInputOffset).ToString("X"));
            }

            if (_analogInputVelocityDeadbandObject != null)
            {
                // Both branches write hexadecimal with a "0x" prefix. The new configuration writes
                // the 32-bit deadband, and the other writes the byte percentage, so 50 becomes
                // "0x32".
                if (_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                    _motionController.setObjectValue(_analogInputVelocityDeadbandObject, "0x" + _motionController.ConfigHelper.SourcesSettings.VelocityDeadband.ToString("X"));
                else
                    _motionController.setObjectValue(_analogInputVelocityDeadbandObject, "0x" + _motionController.ConfigHelper.SourcesSettings.VelocityDeadbandPercentage.ToString("X"));
            }

            if (_analogInputMotionRangeObject != null)
            {
                // The stored range is multiplied by -1 when the reverse flag is set, which puts
                // the flag back into the sign of the raw value. With a range of 2000 and the flag
                // set, the hexadecimal text of -2000 is written. With the flag clear, "0x7D0" is
                // written.
                _motionController.setObjectValue(_analogInputMotionRangeObject, "0x" + (_motionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange * (_motionController.ConfigHelper.SourcesSettings.IsAnalogInputMotionRangeReverse ? -1 : 1)).ToString("X"));
            }

            if (_inputGearObject != null)
            {
                // The gear strings are parsed with getNumericValue32 and written as "0x"-prefixed
                // hexadecimal, so "3" becomes "0x3" and "16" becomes "0x10".
                _motionController.setObjectValue(_inputGearObject, "0x" + DataConverter.getNumericValue32(_motionController.ConfigHelper.SourcesSettings.InputGear).ToString("X"));
            }

            if (_outputGearObject != null)
            {
                _motionController.setObjectValue(_outputGearObject, "0x" + DataConverter.getNumericValue32(_motionController.ConfigHelper.SourcesSettings.OutputGear).ToString("X"));
            }

            if (_stepValueObject != null)
            {
                // The step values are written as plain decimal text with no prefix, so 1000
                // becomes "1000", unlike the hexadecimal entries around it.
                _motionController.setObjectValue(_stepValueObject, _motionController.ConfigHelper.SourcesSettings.StepValue.ToString());
            }

            if (_stepInValueObject != null)
            {
                _motionController.setObjectValue(_stepInValueObject, _motionController.ConfigHelper.SourcesSettings.StepInValue.ToString());
            }

            if (_pwmModeObject != null)
            {
                // SettingsSources.GetValueFromPwmMode supplies the text for the mode, the inverse
                // of GetPWMModeFromValue used when decoding.
                _motionController.setObjectValue(_pwmModeObject, SettingsSources.GetValueFromPwmMode(_motionController.ConfigHelper.SourcesSettings.PwmMode));
            }

            if (_pwmMotionOffsetObject != null)
            {
                // The PWM offset and deadband are written as "0x"-prefixed hexadecimal and, unlike
                // their review rows, do not depend on IsNewPWMConfigurationAvailable.
                _motionController.setObjectValue(_pwmMotionOffsetObject, "0x" + _motionController.ConfigHelper.SourcesSettings.PWMMotionOffset.ToString("X"));
            }

            if (_pwmVelocityDeadbandObject != null)
            {
                _motionController.setObjectValue(_pwmVelocityDeadbandObject, "0x" + _motionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband.ToString("X"));
            }

            if (_pwmMotionRangeObject != null)
            {
                // The PWM range gets the same sign treatment as the analog range. The stored range
                // times -1 when reversed, then hexadecimal with a "0x" prefix.
                _motionController.setObjectValue(_pwmMotionRangeObject, "0x" + (_motionController.ConfigHelper.SourcesSettings.PWMMotionRange * (_motionController.ConfigHelper.SourcesSettings.IsPWMMotionRangeReverse ? -1 : 1)).ToString("X"));
            }

            if (_functionTypeObject != null)
            {
                // The function type is cast to a byte and written as decimal text, so a member
                // with value 2 becomes "2".
                _motionController.setObjectValue(_functionTypeObject, ((byte)_motionController.ConfigHelper.SourcesSettings.ISignalFunctionType).ToString());
            }

            if (_amplitudeObject != null)
            {
                // Amplitude and frequency are both written as plain decimal text, in the raw units
                // kept in the model, not the converted user values the review rows show.
                _motionController.setObjectValue(_amplitudeObject, _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude.ToString());
            }

            if (_frecuencyObject != null)
            {
                _motionController.setObjectValue(_frecuencyObject, _motionController.ConfigHelper.SourcesSettings.ISignalFrequency.ToString());
            }

            // Only used when GPIO mapping parameters are not available
            if (_digitalOutputSignalingObject != null && !_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // The output chosen in the model is converted by
                // SettingsIO.GetValueFromDigitalOutput. Skipping it when GPIO mapping is available
                // matches the decoding rule in UpdateModelFromMCObjects.
                _motionController.setObjectValue(_digitalOutputSignalingObject, SettingsIO.GetValueFromDigitalOutput(_motionController.ConfigHelper.SourcesSettings.ISignalDigOutSignaling));
            }
        }

        /// <summary>
        /// Override. Update application model (ConfigHelper) with MC dictionary values read from drive
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            // All cached entries are passed by position in the exact order of
            // UpdateModelFromMCObjects' parameters. Every parameter has the type MCObject, so
            // swapping two arguments would still compile but decode each value into the wrong
            // setting. With onlyUpdateDriveModel false, both copies are refreshed from each
            // entry's Value and SyncValue.
            UpdateModelFromMCObjects(_motionController, false, _commandSourceObject, _analogInputUsedObject, _analogInputVelocityDeadbandObject, _analogInputMotionRangeObject, _analogInputMotionOffsetObject,
                _inputGearObject, _outputGearObject, _stepValueObject, _stepInValueObject, _pwmModeObject, _pwmMotionRangeObject, _pwmMotionOffsetObject, _pwmVelocityDeadbandObject, _functionTypeObject, _amplitudeObject, _frecuencyObject, _digitalOutputSignalingObject);
        }

        /// <summary>
        /// Override. Get a friendly text to show the configured parameters
        /// </summary>
        /// <returns>List of friendly names texts with important information</returns>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // Each row pairs the drive-side text from ConfigHelperSync with the model text from
            // ConfigHelper, adds a unit label, and records whether the two match. The row name is
            // also the key WriteParametersToDrive uses.
            ObservableCollection<ReviewParameterInfo> friendlyCategoryInfo = new ObservableCollection<ReviewParameterInfo>();            

            if (_commandSourceObject != null)
            {
                // The command source row appears whenever its entry exists, no matter which source
                // is chosen. Both sides show the enum's localized description, and "-" marks it as
                // unitless.
                friendlyCategoryInfo.Add(new ReviewParameterInfo(COMMAND_SOURCE_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.CommandSource.GetLocalizedDescription(),
                        _motionController.ConfigHelper.SourcesSettings.CommandSource.GetLocalizedDescription(), "-",
                        _motionController.ConfigHelperSync.SourcesSettings.CommandSource == _motionController.ConfigHelper.SourcesSettings.CommandSource));
            }

            // Command source specific info
            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.AnalogInput)
            {
                // The rows that follow depend on the source chosen in ConfigHelper, not the one on
                // the drive. Changing the source in the model changes which settings can be
                // reviewed and written.
                if (_analogInputUsedObject != null)
                {
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(ANALOG_INPUT_USED_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.AnalogInputUsed,
                        _motionController.ConfigHelper.SourcesSettings.AnalogInputUsed, "-",
                        _motionController.ConfigHelperSync.SourcesSettings.AnalogInputUsed == _motionController.ConfigHelper.SourcesSettings.AnalogInputUsed));
                }

                if (_analogInputMotionRangeObject != null)
                {
                    // The range is signed by its reverse flag, converted from native to motion
                    // units, and rounded to two decimals. If the conversion gives 12.3456, the row
                    // shows "12.35". The rows count as matching only when both the range and the
                    // reverse flag agree.
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(ANALOG_INPUT_MOTION_RANGE_FRIENDLY_TEXT,
                        Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange * (_motionController.ConfigHelperSync.SourcesSettings.IsAnalogInputMotionRangeReverse ? -1 : 1), SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                        Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange * (_motionController.ConfigHelper.SourcesSettings.IsAnalogInputMotionRangeReverse ? -1 : 1), SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                        SettingsMotion.GetMotionUnits(_motionController),
                        _motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionRange == _motionController.ConfigHelper.SourcesSettings.AnalogInputMotionRange && 
                            _motionController.ConfigHelperSync.SourcesSettings.IsAnalogInputMotionRangeReverse == _motionController.ConfigHelper.SourcesSettings.IsAnalogInputMotionRangeReverse));
                }

                if (_analogInputMotionOffsetObject != null)
                {
                    // The new configuration shows the signed offset converted to motion units. The
                    // other configuration shows the stored offset text unchanged with the unit
                    // "V", under the older offset name.
                    if (_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                    {
                        friendlyCategoryInfo.Add(new ReviewParameterInfo(ANALOG_INPUT_MOTION_OFFSET_FRIENDLY_TEXT,
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            SettingsMotion.GetMotionUnits(_motionController),
                            _motionController.ConfigHelperSync.SourcesSettings.AnalogInputMotionOffset == _motionController.ConfigHelper.SourcesSettings.AnalogInputMotionOffset));
                    }
                    else
                    {
                        friendlyCategoryInfo.Add(new ReviewParameterInfo(ANALOG_INPUT_OFFSET_FRIENDLY_TEXT,
                                _motionController.ConfigHelperSync.SourcesSettings.AnalogInputOffset,
                                _motionController.ConfigHelper.SourcesSettings.AnalogInputOffset, "V",
                                _motionController.ConfigHelperSync.SourcesSettings.AnalogInputOffset == _motionController.ConfigHelper.SourcesSettings.AnalogInputOffset));
                    }
                }

                // This condition is true in the old configuration or in a velocity operation mode.
                // With the new configuration and a non-velocity mode, no deadband row is produced,
                // so no deadband write can be triggered.
                if (!_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable || 
                    (_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable && SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelper.MotionSettings.OperationMode)))
                {
                    if (_analogInputVelocityDeadbandObject != null)
                    {
                        if (_motionController.ConfigHelper.SourcesSettings.IsNewAnalogInputConfigurationAvailable)
                        {
                            // The 32-bit deadband is converted to motion units and rounded to two
                            // decimals like the range and offset rows. The match flag compares the
                            // raw values, not the rounded text.
                            friendlyCategoryInfo.Add(new ReviewParameterInfo(ANALOG_INPUT_VELOCITY_DEADBAND_FRIENDLY_TEXT,
                                Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelperSync.SourcesSettings.VelocityDeadband, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                                Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelper.SourcesSettings.VelocityDeadband, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                                SettingsMotion.GetMotionUnits(_motionController),
                                _motionController.ConfigHelperSync.SourcesSettings.VelocityDeadband == _motionController.ConfigHelper.SourcesSettings.VelocityDeadband));
                        }
                        else
                        {
                            // The percentage row shows the raw byte as decimal with the unit "%".
                            // Because its name is the percentage text, the write lookup still
                            // reaches the shared deadband entry.
                            friendlyCategoryInfo.Add(new ReviewParameterInfo(VELOCITY_DEADBAND_PERCENTAGE_FRIENDLY_TEXT,
                                _motionController.ConfigHelperSync.SourcesSettings.VelocityDeadbandPercentage.ToString(),
                                _motionController.ConfigHelper.SourcesSettings.VelocityDeadbandPercentage.ToString(), "%",
                                _motionController.ConfigHelperSync.SourcesSettings.VelocityDeadbandPercentage == _motionController.ConfigHelper.SourcesSettings.VelocityDeadbandPercentage));
                        }
                    }
                }                
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.ElectronicGearing)
            {
                // The gear strings are shown exactly as stored, and they match only when the texts
                // are identical.
                if (_inputGearObject != null)
                {
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(INPUT_GEAR_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.InputGear,
                        _motionController.ConfigHelper.SourcesSettings.InputGear, "-",
                        _motionController.ConfigHelperSync.SourcesSettings.InputGear == _motionController.ConfigHelper.SourcesSettings.InputGear));
                }

                if (_outputGearObject != null)
                {
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(OUTPUT_GEAR_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.OutputGear,
                        _motionController.ConfigHelper.SourcesSettings.OutputGear, "-",
                        _motionController.ConfigHelperSync.SourcesSettings.OutputGear == _motionController.ConfigHelper.SourcesSettings.OutputGear));
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.StepAndDirection)
            {
                if (_stepValueObject != null)
                {
                    // Step values are shown through GetPositionUserValue with the converter's
                    // PositionUnit. The match flag compares the raw unsigned values in the two
                    // copies.
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(STEP_VALUE_FRIENDLY_TEXT,
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.SourcesSettings.StepValue).ToString(),
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.SourcesSettings.StepValue).ToString(),
                        _motionController.UnitsConverter.PositionUnit,
                        _motionController.ConfigHelperSync.SourcesSettings.StepValue == _motionController.ConfigHelper.SourcesSettings.StepValue));
                }

                if (_stepInValueObject != null)
                {
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(STEP_IN_VALUE_FRIENDLY_TEXT,
                            _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.SourcesSettings.StepInValue).ToString(),
                            _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.SourcesSettings.StepInValue).ToString(),
                            _motionController.UnitsConverter.PositionUnit,
                            _motionController.ConfigHelperSync.SourcesSettings.StepInValue == _motionController.ConfigHelper.SourcesSettings.StepInValue));
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.PWM)
            {
                // The PWM mode row appears in both PWM configurations. The range, offset and
                // deadband rows below need IsNewPWMConfigurationAvailable.
                if (_pwmModeObject != null)
                {
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(PWM_MODE_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.PwmMode,
                        _motionController.ConfigHelper.SourcesSettings.PwmMode, "-",
                        _motionController.ConfigHelperSync.SourcesSettings.PwmMode == _motionController.ConfigHelper.SourcesSettings.PwmMode));
                }

                if (_motionController.ConfigHelper.SourcesSettings.IsNewPWMConfigurationAvailable)
                {
                    if (_pwmMotionRangeObject != null)
                    {
                        // The PWM range is signed by its reverse flag before the unit conversion,
                        // like the analog range. A range of 500 with the flag set is converted as
                        // -500.
                        friendlyCategoryInfo.Add(new ReviewParameterInfo(PWM_MOTION_RANGE_FRIENDLY_TEXT, 
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelperSync.SourcesSettings.PWMMotionRange * (_motionController.ConfigHelperSync.SourcesSettings.IsPWMMotionRangeReverse ? -1 : 1), SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelper.SourcesSettings.PWMMotionRange * (_motionController.ConfigHelper.SourcesSettings.IsPWMMotionRangeReverse ? -1 : 1), SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            SettingsMotion.GetMotionUnits(_motionController),
                            _motionController.ConfigHelperSync.SourcesSettings.PWMMotionRange == _motionController.ConfigHelper.SourcesSettings.PWMMotionRange && 
                            _motionController.ConfigHelperSync.SourcesSettings.IsPWMMotionRangeReverse == _motionController.ConfigHelper.SourcesSettings.IsPWMMotionRangeReverse));
                    }

                    if (_pwmMotionOffsetObject != null)
                    {
                        friendlyCategoryInfo.Add(new ReviewParameterInfo(PWM_MOTION_OFFSET_FRIENDLY_TEXT,
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelper.SourcesSettings.PWMMotionOffset, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            SettingsMotion.GetMotionUnits(_motionController),
                            _motionController.ConfigHelperSync.SourcesSettings.PWMMotionOffset == _motionController.ConfigHelper.SourcesSettings.PWMMotionOffset));
                    }

                    // The PWM deadband row requires a velocity operation mode as well as its
                    // entry, matching the condition in AreNotSynchedValues.
                    if (_pwmVelocityDeadbandObject != null && SettingsMotion.IsVelocityOperationMode(_motionController.ConfigHelper.MotionSettings.OperationMode))
                    {
                        friendlyCategoryInfo.Add(new ReviewParameterInfo(PWM_VELOCITY_DEADBAND_FRIENDLY_TEXT,
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelperSync.SourcesSettings.PWMVelocityDeadband, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            Math.Round(_motionController.UnitsConverter.NativeToUser(_motionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband, SettingsMotion.GetMotionUnits(_motionController)), 2).ToString(),
                            SettingsMotion.GetMotionUnits(_motionController),
                            _motionController.ConfigHelperSync.SourcesSettings.PWMVelocityDeadband == _motionController.ConfigHelper.SourcesSettings.PWMVelocityDeadband));
                    }
                }
            }            

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.InternalGenerator)
            {
                if (_functionTypeObject != null)
                {
                    // The function type is shown through the enum's localized description, with
                    // "-" as the unit.
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(FUNCTION_TYPE_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType.GetLocalizedDescription(),
                        _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType.GetLocalizedDescription(),
                        "-",
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType == _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType));
                }

                if (_amplitudeObject != null)
                {
                    // The amplitude is converted with GetPositionUserValue and labelled with
                    // PositionUnit, the same treatment as the step values.
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(AMPLITUDE_FRIENDLY_TEXT, 
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude).ToString(),
                        _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.SourcesSettings.ISignalAmplitude).ToString(), 
                        _motionController.UnitsConverter.PositionUnit, 
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude == _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude));
                }

                if (_frecuencyObject != null)
                {
                    // The frequency is shown as the raw unsigned 16-bit number with the unit "Hz",
                    // with no conversion.
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(FRECUENCY_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalFrequency.ToString(),
                        _motionController.ConfigHelper.SourcesSettings.ISignalFrequency.ToString(),
                        "Hz",
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalFrequency == _motionController.ConfigHelper.SourcesSettings.ISignalFrequency));
                }

                // Only shown when GPIO mapping parameters are not available
                if (_digitalOutputSignalingObject != null && !_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                {
                    // The digital output signaling row is shown here without a unit. It is the
                    // only thing that makes WriteParametersToDrive send this entry.
                    friendlyCategoryInfo.Add(new ReviewParameterInfo(DIGITAL_OUTPUT_SIGNALING_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalDigOutSignaling,
                        _motionController.ConfigHelper.SourcesSettings.ISignalDigOutSignaling, "-",
                        _motionController.ConfigHelperSync.SourcesSettings.ISignalDigOutSignaling == _motionController.ConfigHelper.SourcesSettings.ISignalDigOutSignaling));
                }
            }

            // The list holds the command source row plus the rows for the chosen source. It is
            // empty only when the command source entry is missing and the model's source adds no
            // rows.
            return friendlyCategoryInfo;
        }

        /// <summary>
        /// Override. Get the resume text with important category info
        /// </summary>
        /// <returns>Resume text</returns>
        protected override string GetResumeCategoryInfo()
        {
            // The text starts with the localized category name followed by " resume:" and a blank
            // line. It lists only the model values from ConfigHelper and never the drive-side
            // copy.
            string resume = Category.CommandSource.GetLocalizedDescription() + " resume:\n\n";

            // Common configured parameters
            if (_commandSourceObject != null)
            {
                // If the command source entry is missing, no source line is added. The sections
                // below still check the model's source, so their lines may begin with the newline
                // that would normally follow it.
                resume += COMMAND_SOURCE_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.CommandSource.GetLocalizedDescription();
            }

            // Command source specific info
            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.AnalogInput)
            {
                if (_analogInputUsedObject != null)
                {
                    // Only the analog input used is listed for the analog source. Offset, range
                    // and deadband are left out of the resume.
                    resume += "\n" + ANALOG_INPUT_USED_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.AnalogInputUsed;
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.ElectronicGearing)
            {
                if (_inputGearObject != null)
                {
                    // The input gear line ends with a newline and the output gear line starts
                    // without one. With inputs "3" and "5" the section reads "Input gear = 3", a
                    // newline, then "Output gear = 5".
                    resume += "\n" + INPUT_GEAR_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.InputGear + "\n";
                }

                if (_outputGearObject != null)
                {
                    resume += OUTPUT_GEAR_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.OutputGear;
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.StepAndDirection)
            {
                if (_stepValueObject != null)
                {
                    // Each step line adds the stored value, a space and PositionUnit. For example,
                    // a StepValue of 1000 with a position unit "mm" adds "Step Out value = 1000
                    // mm".
                    resume += "\n" + STEP_VALUE_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.StepValue + " " + _motionController.UnitsConverter.PositionUnit;
                }

                if (_stepInValueObject != null)
                {
                    resume += "\n" + STEP_IN_VALUE_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.StepInValue + " " + _motionController.UnitsConverter.PositionUnit;
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.PWM)
            {
                if (_pwmModeObject != null)
                {
                    // The PWM mode is appended through ordinary string concatenation of the model
                    // value. No other PWM setting is listed.
                    resume += "\n" + PWM_MODE_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.PwmMode;
                }
            }

            if (_motionController.ConfigHelper.SourcesSettings.CommandSource == CommandSources.InternalGenerator)
            {
                if (_functionTypeObject != null)
                {
                    // The function type is concatenated directly, so the enum's member name
                    // appears here rather than the localized description used in the review rows.
                    resume += "\n" + FUNCTION_TYPE_FRIENDLY_TEXT + " = " + _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType;
                }
            }

            // The string is returned with no trailing newline.
            return resume;
        }

        // -------------------------- Inherited methods to support other section categories

        /// <summary>
        /// Override. Get a friendly text to show the configured motion parameters
        /// </summary>
        /// <returns>List of friendly names texts with important information</returns>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // Other categories use this to show the command source together with the internal
            // generator settings. Unlike GetFriendlyCategoryInfo, it does not check which source
            // the model has chosen.
            ObservableCollection<ReviewParameterInfo> friendlyCategoryInfo = new ObservableCollection<ReviewParameterInfo>();

            if (_commandSourceObject != null)
            {
                friendlyCategoryInfo.Add(new ReviewParameterInfo(COMMAND_SOURCE_FRIENDLY_TEXT,
                        _motionController.ConfigHelperSync.SourcesSettings.CommandSource.GetLocalizedDescription(),
                        _motionController.ConfigHelper.SourcesSettings.CommandSource.GetLocalizedDescription(), "-",
                        _motionController.ConfigHelperSync.SourcesSettings.CommandSource == _motionController.ConfigHelper.SourcesSettings.CommandSource));
            }

            // Function type, amplitude and frequency rows are built the same way as in
            // GetFriendlyCategoryInfo, so their names also act as write keys if these rows feed
            // into WriteParametersToDrive.
            if (_functionTypeObject != null)
            {
                friendlyCategoryInfo.Add(new ReviewParameterInfo(FUNCTION_TYPE_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType.GetLocalizedDescription(),
                    _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType.GetLocalizedDescription(),
                    "-",
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalFunctionType == _motionController.ConfigHelper.SourcesSettings.ISignalFunctionType));
            }

            // The amplitude is converted with GetPositionUserValue and labelled with PositionUnit.
            // Its match flag compares the raw amplitudes of the two copies.
            if (_amplitudeObject != null)
            {
                friendlyCategoryInfo.Add(new ReviewParameterInfo(AMPLITUDE_FRIENDLY_TEXT,
                    _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude).ToString(),
                    _motionController.UnitsConverter.GetPositionUserValue(_motionController.ConfigHelper.SourcesSettings.ISignalAmplitude).ToString(),
                    _motionController.UnitsConverter.PositionUnit,
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalAmplitude == _motionController.ConfigHelper.SourcesSettings.ISignalAmplitude));
            }

            // The frequency row uses the raw number and "Hz", as in the category's own review
            // list.
            if (_frecuencyObject != null)
            {
                friendlyCategoryInfo.Add(new ReviewParameterInfo(FRECUENCY_FRIENDLY_TEXT,
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalFrequency.ToString(),
                    _motionController.ConfigHelper.SourcesSettings.ISignalFrequency.ToString(),
                    "Hz",
                    _motionController.ConfigHelperSync.SourcesSettings.ISignalFrequency == _motionController.ConfigHelper.SourcesSettings.ISignalFrequency));
            }

            // The list can hold up to four rows. It has fewer when the matching cached entries are
            // null, for example after GetMCObjects failed and cleared them.
            return friendlyCategoryInfo;
        }
    }
}
