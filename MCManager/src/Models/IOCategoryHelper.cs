/*
 * Keeps a drive's I/O configuration in two parallel models, the edited settings in ConfigHelper
 * and the drive-confirmed settings in ConfigHelperSync, and moves it between those models, the
 * object dictionary and the drive. GetMCObjects fills the cached object fields that every other
 * method reads and writes, and each section skips its step when its cached object is null. Reads
 * take an object's Value for the edited side and its SyncValue for the drive side. Writes send
 * only the review rows marked active and then refresh the drive side from confirmed results, while
 * UpdateDictionaryFromApplicationModel copies the edited model back into the objects. Two layouts
 * are handled throughout: GPI and GPO mapping tables at 0x2A10 and 0x2A11 when
 * IsAvailableGPIOMappingParameters is set, and one object per function otherwise.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MCLocalization.Resources;


namespace MCManager.Models
{
    /// <summary>
    /// Keeps the I/O settings in two models. ConfigHelper holds the edited values and
    /// ConfigHelperSync holds what the drive last confirmed. Reads fill both, writes send the
    /// edited side and refresh the sync side, and the comparisons and review rows show where the
    /// two differ.
    /// </summary>
    public class IOCategoryHelper : BaseCategoryHelper
    {
        #region Private attributes
        /// <summary>
        /// These unit texts are kept alongside the output names below.
        /// </summary>
        private const string ANALOG_INPUT_UNITS_FRIENDLY_TEXT = "ADC counts";
        private const string ANALOG_OUTPUTS_UNITS_FRIENDLY_TEXT = "DAC counts";

        /// <summary>
        /// These texts are both review row names and lookup keys in WriteParametersToDrive. Each is
        /// used on both sides through the constant.
        /// </summary>
        private const string BRAKE_OUTPUT_FRIENDLY_TEXT = "Brake output";
        /// <summary>
        /// The shunt row is created under this name in both branches of GetFriendlyCategoryInfo,
        /// and the write step looks it up by the same constant.
        /// </summary>
        private const string SHUNT_OUTPUT_FRIENDLY_TEXT = "Shunt output";
        private const string HEALTH_OUTPUT_FRIENDLY_TEXT = "Health output";
        private const string INTERNAL_GENERATOR_OUTPUT_FRIENDLY_TEXT = "Internal generator output";
        /// <summary>
        /// Internal limit and target reached rows are added only in the mapping branch of
        /// GetFriendlyCategoryInfo, so their write blocks, which also exist only in that branch,
        /// can only find them there.
        /// </summary>
        private const string INTERNAL_LIMIT_OUTPUT_FRIENDLY_TEXT = "Internal limit output";
        private const string TARGET_REACHED_OUTPUT_FRIENDLY_TEXT = "Target reached output";

        /// <summary>
        /// The GPI mapping parameter object
        /// </summary>
        private MCObject _gpiMappingParameterObject;

        /// <summary>
        /// The GPO mapping parameter object
        /// </summary>
        private MCObject _gpoMappingParameterObject;

        /// <summary>
        /// The brake output object
        /// </summary>
        private MCObject _brakeOutputObject;
        /// <summary>
        /// The health available object
        /// </summary>
        private MCObject _healthAvailableObject;
        /// <summary>
        /// The health output object
        /// </summary>
        private MCObject _healthOutputObject;                    
        /// <summary>
        /// The internal generator output object
        /// </summary>
        private MCObject _internalGeneratorOutputObject;

        /// <summary>
        /// The maximum gpo changed by user parameter index
        /// </summary>
        private const int MAX_GPO_CHANGED_BY_USER_PARAMETER_INDEX = 9;

        /// <summary>
        /// The positive switch object
        /// </summary>
        private MCObject _positiveSwitchObject;      
        /// <summary>
        /// The negative switch object
        /// </summary>
        private MCObject _negativeSwitchObject;   
        /// <summary>
        /// The home switch object
        /// </summary>
        private MCObject _homeSwitchObject;

        /// <summary>
        /// The digital input values object
        /// </summary>
        private MCObject _digitalInputValuesObject;           
        /// <summary>
        /// The digital input hw configuration mask object
        /// </summary>
        private MCObject _digitalInputHWConfigMaskObject;           
        /// <summary>
        /// The digital inputs polarity object
        /// </summary>
        private MCObject _digitalInputsPolarityObject;        

        /// <summary>
        /// The digital output values object
        /// </summary>
        private MCObject _digitalOutputValuesObject;            
        /// <summary>
        /// The digital output hw configuration mask object
        /// </summary>
        private MCObject _digitalOutputHWConfigMaskObject;          
        /// <summary>
        /// The digital output mask object
        /// </summary>
        private MCObject _digitalOutputMaskObject;                 
        /// <summary>
        /// The digital outputs polarity object
        /// </summary>
        private MCObject _digitalOutputsPolarityObject;           

        /// <summary>
        /// The automatic analog output is enabled object
        /// </summary>
        private MCObject _autoAnalogOutputIsEnabledObject;            
        /// <summary>
        /// The automatic analog output source register object
        /// </summary>
        private MCObject _autoAnalogOutputSourceRegisterObject;           
        /// <summary>
        /// The automatic analog output destination output object
        /// </summary>
        private MCObject _autoAnalogOutputDestinationOutputObject;           
        /// <summary>
        /// The automatic analog output maximum represented value object
        /// </summary>
        private MCObject _autoAnalogOutputMaxRepresentedValueObject;

        /// <summary>
        /// The analog output number object
        /// </summary>
        private MCObject _analogOutputNumberObject;
        /// <summary>
        /// The analog output hw configuration mask object
        /// </summary>
        private MCObject _analogOutputHWConfigMaskObject;
        #endregion


        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:IOCategoryHelper"/> class.
        /// </summary>
        /// <param name="motionController">The reference to the application model.</param>
        public IOCategoryHelper(MotionController motionController) : base(motionController)
        {
        }
        #endregion
        

        #region Private methods
        /// <summary>
        /// Updates the model from the MC objects.
        /// </summary>
        private void UpdateModelFromMCObjects()
        {
            #region Update analog inputs

            // Each section has its own try. A failure in one section shows its message and the
            // following sections still run on whatever was already set.
            try
            {
                //Get the empty AnalogInputs value from the model.
                if (_motionController.ConfigHelper.IOSettings.AnalogInputs == null)
                {
                    // A null collection is replaced before Clear is called, so the Clear below
                    // always has an instance to work on.
                    _motionController.ConfigHelper.IOSettings.AnalogInputs = new ObservableCollection<IOTypeValue>();
                }

                // The drive-side list gets the same guard, so both sides start from an existing,
                // empty collection.
                if (_motionController.ConfigHelperSync.IOSettings.AnalogInputs == null)
                {
                    _motionController.ConfigHelperSync.IOSettings.AnalogInputs = new ObservableCollection<IOTypeValue>();
                }

                // Clear keeps the existing instance, and as an ObservableCollection it raises a
                // reset notification, instead of swapping in a new collection.
                _motionController.ConfigHelper.IOSettings.AnalogInputs.Clear();

                // The drive-side list is cleared, but nothing below adds to it, so after this
                // section ConfigHelperSync holds no analog inputs.
                _motionController.ConfigHelperSync.IOSettings.AnalogInputs.Clear();




                // UInt32.MaxValue is the "not read" marker here. It is used both when the mask
                // object is missing and when it reads as all ones.
                uint agi64HWConfigMask = UInt32.MaxValue;
                // Subindex 0x20 of 0x2FF0 is looked up directly here rather than through a cached
                // field, and only its Value is used, so no separate drive-side mask exists for
                // analog inputs.
                MCObject agi64HWConfigMaskObject = _motionController.getObjectByIndex("0x2FF0", "0x20");
                if (agi64HWConfigMaskObject != null)
                {
                    // The mask is decoded as an unsigned 32-bit number. A value of UInt32.MaxValue
                    // is then treated the same as a missing object.
                    agi64HWConfigMask = DataConverter.getNumericValueU32(agi64HWConfigMaskObject.Value);
                }
                // An all-ones mask is replaced by 0xF, so at most analog inputs 1 to 4 can be
                // shown in that case.
                if (agi64HWConfigMask == UInt32.MaxValue)
                {
                    //error
                    agi64HWConfigMask = 0xF;
                }




                //Get the NbOfEntries value and read the analog inputs.
                uint analogInputs = 0;
                // Subindex 0 of 0x2a03 holds the number of analog inputs. When the object is
                // missing the count stays 0 and no input is listed.
                MCObject analogInputNumberObject = _motionController.getObjectByIndex("0x2a03", "0x00");
                if (analogInputNumberObject != null)
                {
                    // Only Value is used for the count. Example: a count of 3 makes the loop below
                    // run for indexes 1, 2 and 3.
                    analogInputs = DataConverter.getNumericValueU32(analogInputNumberObject.Value);
                }

                // Bit n-1 of the mask decides whether input n is listed. Example: mask 0x5 with 3
                // inputs lists inputs 1 and 3 and skips input 2.
                uint inputsToShowMask = 0x1;
                // The loop is 1-based and inclusive, so a count of 0 skips it and leaves the
                // edited list empty.
                for (uint analogInputIndex = 1; analogInputIndex <= analogInputs; analogInputIndex++)
                {
                    // Comparing the masked result with the test bit is a single-bit test. Example:
                    // test bit 0x4 against mask 0x5 gives 0x4, so input 3 is listed, while test
                    // bit 0x2 gives 0 and input 2 is skipped.
                    if ((inputsToShowMask & agi64HWConfigMask) == inputsToShowMask)
                    {
                        // The entry is built by the edited model's GetAnalogInputIOTypeValue from
                        // the 1-based index, so its Index matches the subindex later used in
                        // UpdateDictionaryFromApplicationModel.
                        IOTypeValue io_value = _motionController.ConfigHelper.IOSettings.GetAnalogInputIOTypeValue(analogInputIndex);

                        _motionController.ConfigHelper.IOSettings.AnalogInputs.Add(io_value);
                    }
                    // The test bit moves one place per input, so it stays aligned with
                    // analogInputIndex.
                    inputsToShowMask <<= 1;
                }
            }
            catch (Exception e)
            {
                // Only the message text is shown. Anything the section set before the failure
                // stays in place, and the method moves on to the analog outputs.
                MCManagerClass.ShowError(e.Message);
            }

            #endregion


            #region Update analog outputs

            // Analog outputs take both Value and SyncValue from the cached 0x2A04 and 0x2FF0:0x21
            // objects, so the edited and drive lists can differ in count as well as in mask.
            try
            {
                //Clear the current collection.
                _motionController.ConfigHelper.IOSettings.AnalogOutputs.Clear();

                _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.Clear();


                // All ones stays the default here and is passed on as it is. Unlike the analog
                // input section, it is not replaced by 0xF.
                uint agi64HWConfigMask = UInt32.MaxValue;
                uint agi64HWConfigMaskSync = UInt32.MaxValue;                
                // When the mask object is missing, both masks keep the all-ones default.
                if (_analogOutputHWConfigMaskObject != null)
                {
                    // Value feeds the edited mask and SyncValue feeds the drive mask, so a mask
                    // change that is not yet confirmed shows as a difference.
                    agi64HWConfigMask = DataConverter.getNumericValueU32(_analogOutputHWConfigMaskObject.Value);
                    agi64HWConfigMaskSync = DataConverter.getNumericValueU32(_analogOutputHWConfigMaskObject.SyncValue);
                }


                uint analogOUtputValue = 0;
                uint analogOutputValueSync = 0;
                // When the count object is missing, both counts stay 0.
                if (_analogOutputNumberObject != null)
                {
                    // The count from Value builds the edited list and the count from SyncValue
                    // builds the drive list. AreNotSynchedValues returns true as soon as the two
                    // counts differ.
                    analogOUtputValue = DataConverter.getNumericValueU32(_analogOutputNumberObject.Value);
                    analogOutputValueSync = DataConverter.getNumericValueU32(_analogOutputNumberObject.SyncValue);
                }

                //Update active
                _motionController.ConfigHelper.IOSettings.AnalogOutputs = _motionController.ConfigHelper.IOSettings.CreateAnalogOutputsFromValue(analogOUtputValue, agi64HWConfigMask, false);
                // Both lists come from the edited model's CreateAnalogOutputsFromValue. The calls
                // differ only in their inputs and in the last flag, false for the edited list and
                // true for the drive list, and the cleared instances are replaced by the returned
                // collections.
                _motionController.ConfigHelperSync.IOSettings.AnalogOutputs = _motionController.ConfigHelper.IOSettings.CreateAnalogOutputsFromValue(analogOutputValueSync, agi64HWConfigMaskSync, true);
            }
            catch (Exception e1)
            {
                // A failure leaves both analog output lists either cleared or already replaced,
                // depending on where it happened.
                MCManagerClass.ShowError(e1.Message);
            }

            #endregion


            #region Update digital inputs

            // Digital inputs combine three objects, mask, state word and polarity, and each is
            // read twice, from Value and from SyncValue, so the two filtered lists are built
            // independently.
            try
            {
                uint agui32HWConfigMask = UInt32.MaxValue;
                uint agui32HWConfigMaskSync = UInt32.MaxValue;
                // When the input mask object is missing, both masks keep UInt32.MaxValue.
                if (_digitalInputHWConfigMaskObject != null)
                {
                    // Subindex 0x1E of 0x2FF0 is the input mask cached by GetMCObjects. Value and
                    // SyncValue give the edited and drive masks.
                    agui32HWConfigMask = DataConverter.getNumericValueU32(_digitalInputHWConfigMaskObject.Value);
                    agui32HWConfigMaskSync = DataConverter.getNumericValueU32(_digitalInputHWConfigMaskObject.SyncValue);
                }







                //Get the digital values.
                uint iDigitalValues = 0;
                // The drive-side state starts at 0 too, so a missing values object shows every
                // input as inactive on both sides.
                uint iDigitalValuesSync = 0;
                // When the values object is missing, all input states stay 0.
                if (_digitalInputValuesObject != null)
                {
                    iDigitalValues = DataConverter.getNumericValueU32(_digitalInputValuesObject.Value);
                    // Only the upper 16 bits are kept as input states. Example: 0x00050000 becomes
                    // 0x5, which is bits 0 and 2 set; the lower half is discarded.
                    iDigitalValues >>= 16;

                    // SyncValue carries the confirmed state word from the drive.
                    iDigitalValuesSync = DataConverter.getNumericValueU32(_digitalInputValuesObject.SyncValue);
                    // The drive copy is shifted the same way, so the two models compare bit for
                    // bit.
                    iDigitalValuesSync >>= 16;
                }




                //Get the polarity.
                UInt16 u16DigitalInputsPolarity = 0;
                // Both polarities default to 0 when the object is missing, so the two sides still
                // compare equal in that case.
                UInt16 u16DigitalInputsPolaritySync = 0;
                // When the polarity object is missing, polarity stays 0 on both sides.
                if (_digitalInputsPolarityObject != null)
                {
                    // Polarity is a 16-bit read, one bit per input, matching the 16 state bits
                    // left after the shift above.
                    u16DigitalInputsPolarity = DataConverter.getNumericValueU16(_digitalInputsPolarityObject.Value);

                    // The drive-side polarity is read separately, so a polarity edit that is not
                    // yet written shows up in the polarity comparison.
                    u16DigitalInputsPolaritySync = DataConverter.getNumericValueU16(_digitalInputsPolarityObject.SyncValue);
                }


                // The filtered input lists are rebuilt from mask, state and polarity. Both sides
                // are produced by the ConfigHelper instance.
                _motionController.ConfigHelper.IOSettings.DigitalInputs = _motionController.ConfigHelper.IOSettings.CreateDigitalInputsValuesFiltered(agui32HWConfigMask, iDigitalValues, u16DigitalInputsPolarity);
                // The drive list is built only from the Sync variants of mask, state and polarity,
                // so a difference in any one of them can show in the later comparisons.
                _motionController.ConfigHelperSync.IOSettings.DigitalInputs = _motionController.ConfigHelper.IOSettings.CreateDigitalInputsValuesFiltered(agui32HWConfigMaskSync, iDigitalValuesSync, u16DigitalInputsPolaritySync);
            }
            catch (Exception e2)
            {
                // A failure here can leave DigitalInputs of either model as it was before this
                // section.
                MCManagerClass.ShowError(e2.Message);
            }

            #endregion


            #region Update digital outputs

            // Digital outputs follow the input pattern, except that the drive list below is built
            // with the edited mask.
            try
            {

                uint agui32HWConfigMask = UInt32.MaxValue;
                if (_digitalOutputHWConfigMaskObject != null)
                {
                    // Subindex 0x1F of 0x2FF0 gives the output mask. Its Value sets the mask used
                    // for both lists below.
                    agui32HWConfigMask = DataConverter.getNumericValueU32(_digitalOutputHWConfigMaskObject.Value);

                    uint agui32HWConfigMaskSync = DataConverter.getNumericValueU32(_digitalOutputHWConfigMaskObject.SyncValue);
                }
                 



                //Fill out the digital outputs collections
                uint iDigitalOutputValues = 0;
                // Both state words default to 0 when the values object is missing.
                uint iDigitalOutputValuesSync = 0;
                if (_digitalOutputValuesObject != null)
                {
                    iDigitalOutputValues = DataConverter.getNumericValueU32(_digitalOutputValuesObject.Value);
                    // Output states also come from the upper 16 bits. Example: 0x00030000 becomes
                    // 0x3.
                    iDigitalOutputValues >>= 16;

                    // The drive state word is shifted by 16 in the same way, leaving bits 0 to 15
                    // as the confirmed output states.
                    iDigitalOutputValuesSync = DataConverter.getNumericValueU32(_digitalOutputValuesObject.SyncValue);
                    iDigitalOutputValuesSync >>= 16;
                }

                //Get the polarity.
                UInt16 u16DigitalOutputsPolarity = 0;
                // Output polarity defaults to 0 on both sides when its object is missing.
                UInt16 u16DigitalOutputsPolaritySync = 0;
                if (_digitalOutputsPolarityObject != null)
                {
                    // Value gives the edited polarity and SyncValue the drive polarity, both as
                    // 16-bit words.
                    u16DigitalOutputsPolarity = DataConverter.getNumericValueU16(_digitalOutputsPolarityObject.Value);

                    u16DigitalOutputsPolaritySync = DataConverter.getNumericValueU16(_digitalOutputsPolarityObject.SyncValue);
                }







                // The edited list is built from the Value data through the ConfigHelperSync
                // instance's CreateDigitalOutputsFromValue, and the next line builds the drive
                // list through the same instance from the SyncValue data.
                _motionController.ConfigHelper.IOSettings.DigitalOutputs = _motionController.ConfigHelperSync.IOSettings.CreateDigitalOutputsFromValue(iDigitalOutputValues, agui32HWConfigMask, u16DigitalOutputsPolarity);
                _motionController.ConfigHelperSync.IOSettings.DigitalOutputs = _motionController.ConfigHelperSync.IOSettings.CreateDigitalOutputsFromValue(iDigitalOutputValuesSync, agui32HWConfigMask, u16DigitalOutputsPolaritySync);
            }
            catch (Exception e3)
            {
                // The output lists of both models keep their earlier contents if a read or
                // conversion fails before these assignments.
                MCManagerClass.ShowError(e3.Message);
            }

            #endregion


            #region Updating digital inputs valuess

            try
            {
                // All six input functions are set to index 0 before the mapping table is scanned.
                // A function that no GPI carries then ends as index 0 instead of keeping an older
                // value.
                if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                {
                    // The index-0 switch value is the one that the GPI default case and the write
                    // step both treat as no input assigned.
                    _motionController.ConfigHelper.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                    _motionController.ConfigHelper.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                    _motionController.ConfigHelper.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                    _motionController.ConfigHelper.IOSettings.PWMCapture = SettingsIO.GetSwitchValueFromIndex(0);
                    _motionController.ConfigHelper.IOSettings.FaultReset = SettingsIO.GetSwitchValueFromIndex(0);
                    _motionController.ConfigHelper.IOSettings.EnableSignal = SettingsIO.GetSwitchValueFromIndex(0);

                    // Subindex 0 of 0x2A10 holds the number of GPI entries, and entries 1 to count
                    // hold one mapping each.
                    UInt16 u16GPICount = DataConverter.getNumericValueU16(_gpiMappingParameterObject.Value);
                    // Only ConfigHelper was reset above. ConfigHelperSync keeps its earlier
                    // assignments except where an entry's SyncValue changes them in the call
                    // below.
                    for (UInt16 u16AssociateGPIO = 1; u16AssociateGPIO <= u16GPICount; u16AssociateGPIO++)
                    {
                        // Subindices are built as "0x" plus hex without padding. Example: GPI 10
                        // gives "0xA".
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u16AssociateGPIO.ToString("X"));
                        // The lookup object goes straight into
                        // UpdateGPIModelFromGPIMappingParameter, which does nothing when it is
                        // null, so a missing entry leaves both models as they are for that GPI.
                        UpdateGPIModelFromGPIMappingParameter(gpiMappingParameter, (byte)u16AssociateGPIO);
                    }

                    
                }
                else
                {
                    #region Positive Limit
                    // Without mapping parameters, each switch has its own object that holds the
                    // input index directly.
                    if (_positiveSwitchObject != null)
                    {
                        // The byte is the 1-based input index, and GetSwitchValueFromIndex turns
                        // it into the same switch value that SetDigInputsValues matches against
                        // row names.
                        byte mcPositiveLimit = DataConverter.getNumericValueU8(_positiveSwitchObject.Value);
                        _motionController.ConfigHelper.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(mcPositiveLimit);

                        // SyncValue gives the confirmed index, decoded the same way, for the drive
                        // model.
                        byte mcPositiveLimitSync = DataConverter.getNumericValueU8(_positiveSwitchObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(mcPositiveLimitSync);
                    }
                    #endregion
                 

                    #region Negative Limit
                    if (_negativeSwitchObject != null)
                    {
                        // The negative switch uses subindex 2 of 0x2A06 and is decoded the same
                        // way.
                        byte mcNegativeLimit = DataConverter.getNumericValueU8(_negativeSwitchObject.Value);
                        _motionController.ConfigHelper.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(mcNegativeLimit);

                        byte mcNegativeLimitSync = DataConverter.getNumericValueU8(_negativeSwitchObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(mcNegativeLimitSync);
                    }
                    #endregion
                    

                    #region Home Limit
                    if (_homeSwitchObject != null)
                    {
                        // The home switch uses subindex 3 of 0x2A06.
                        byte mcHomeSwitch = DataConverter.getNumericValueU8(_homeSwitchObject.Value);
                        _motionController.ConfigHelper.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(mcHomeSwitch);

                        byte mcHomeSwitchSync = DataConverter.getNumericValueU8(_homeSwitchObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(mcHomeSwitchSync);
                    }
                    #endregion
                }

                // Runs after all switch assignments are final, so each input row is labelled from
                // the complete set.
                SetDigInputsValues(_motionController.ConfigHelper.IOSettings.PositiveSwitch, _motionController.ConfigHelper.IOSettings.NegativeSwitch, _motionController.ConfigHelper.IOSettings.HomeSwitch, _motionController.ConfigHelper.IOSettings.EnableSignal, _motionController.ConfigHelper.IOSettings.FaultReset, _motionController.ConfigHelper.IOSettings.PWMCapture);
            }
            catch (Exception e5)
            {
                // A failure here can leave some switches updated and others not, and the input row
                // labels are then not refreshed.
                MCManagerClass.ShowError(e5.Message);
            }
            #endregion


            #region Updating digital outputs values

            try
            {
                // As with the inputs, all six output functions go to "no output" first, so only
                // outputs found in the 0x2A11 table are set.
                if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                {
                    // GetOutputByValue(0) gives the value that the write and dictionary steps read
                    // back as output 0, meaning no GPO mapping.
                    _motionController.ConfigHelper.IOSettings.Brake = SettingsIO.GetOutputByValue(0);
                    _motionController.ConfigHelper.IOSettings.Shunt = SettingsIO.GetOutputByValue(0);
                    _motionController.ConfigHelper.IOSettings.Health = SettingsIO.GetOutputByValue(0);
                    _motionController.ConfigHelper.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(0);
                    _motionController.ConfigHelper.IOSettings.InternalLimit = SettingsIO.GetOutputByValue(0);
                    _motionController.ConfigHelper.IOSettings.TargetReached = SettingsIO.GetOutputByValue(0);

                    // Subindex 0 of 0x2A11 holds the number of GPO entries.
                    UInt16 u16GPOCount = DataConverter.getNumericValueU16(_gpoMappingParameterObject.Value);
                    // Every entry from 1 to the count is looked up, but entries from 9 upward
                    // return early in UpdateGPOModelFromGPOMappingParameter without changing
                    // either model.
                    for (UInt16 u16AssociateGPIO = 1; u16AssociateGPIO <= u16GPOCount; u16AssociateGPIO++)
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u16AssociateGPIO.ToString("X"));
                        // As with the GPIs, only ConfigHelper was reset, so ConfigHelperSync keeps
                        // any output function that no entry's SyncValue reassigns.
                        UpdateGPOModelFromGPOMappingParameter(gpoMappingParameter, (byte)u16AssociateGPIO);
                    }                                       
                }
                else
                {
                    #region Brake
                    // Without mapping parameters, brake, health and internal generator each read
                    // their own object. Shunt, internal limit and target reached are not read
                    // here.
                    if (_brakeOutputObject != null)
                    {
                        // The byte is the output number, and GetOutputByValue maps it to the value
                        // that is shown, compared and matched against output row names.
                        byte mcBrake = DataConverter.getNumericValueU8(_brakeOutputObject.Value);
                        _motionController.ConfigHelper.IOSettings.Brake = SettingsIO.GetOutputByValue(mcBrake);

                        // The drive model's brake comes from the same object's SyncValue.
                        byte mcBrakeSync = DataConverter.getNumericValueU8(_brakeOutputObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.Brake = SettingsIO.GetOutputByValue(mcBrakeSync);                        
                    }
                    #endregion
                  

                    #region Health
                    // The health-available flag is read separately from the health output index.
                    if (_healthAvailableObject != null)
                    {
                        // GetActiveByValue decodes the availability byte into IsHealthActive on
                        // each side, independent of which output carries health.
                        byte mcHealthAvailable = DataConverter.getNumericValueU8(_healthAvailableObject.Value);
                        _motionController.ConfigHelper.IOSettings.IsHealthActive = SettingsIO.GetActiveByValue(mcHealthAvailable);

                        byte mcHealthAvailableSync = DataConverter.getNumericValueU8(_healthAvailableObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.IsHealthActive = SettingsIO.GetActiveByValue(mcHealthAvailableSync);
                    }

                    if (_healthOutputObject != null)
                    {
                        // The health output index sits at subindex 2 of 0x2A09, next to the
                        // availability flag at subindex 1.
                        byte mcHealth = DataConverter.getNumericValueU8(_healthOutputObject.Value);
                        _motionController.ConfigHelper.IOSettings.Health = SettingsIO.GetOutputByValue(mcHealth);

                        byte mcHealthSync = DataConverter.getNumericValueU8(_healthOutputObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.Health = SettingsIO.GetOutputByValue(mcHealthSync);
                    }
                    #endregion
                    

                    #region Internal Generator
                    if (_internalGeneratorOutputObject != null)
                    {
                        // The internal generator output is read from 0x2436 subindex 4 rather than
                        // from the 0x2A0x range used by the other outputs.
                        byte mcInternalGenerator = DataConverter.getNumericValueU8(_internalGeneratorOutputObject.Value);
                        _motionController.ConfigHelper.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(mcInternalGenerator);

                        byte mcInternalGeneratorSync = DataConverter.getNumericValueU8(_internalGeneratorOutputObject.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(mcInternalGeneratorSync);
                    }
                    #endregion
                }

               
                // Runs after all output assignments are set, so the output rows are labelled from
                // the final values.
                SetDigOutputsValues(_motionController.ConfigHelper.IOSettings.Brake, _motionController.ConfigHelper.IOSettings.Health, _motionController.ConfigHelper.IOSettings.InternalGenerator, _motionController.ConfigHelper.IOSettings.InternalLimit, _motionController.ConfigHelper.IOSettings.TargetReached, _motionController.ConfigHelper.IOSettings.Shunt);
            }
            catch (Exception e6)
            {
                // A failure skips SetDigOutputsValues, so the output rows keep their previous
                // labels.
                MCManagerClass.ShowError(e6.Message);
            }
            #endregion


            #region Updating automatic analog ouput
            // Each of the four automatic output values is skipped on its own when its object is
            // missing, and one try covers them all.
            try
            {
                #region Automatic output enabled
                if (_autoAnalogOutputIsEnabledObject != null)
                {
                    // The enabled byte is decoded on each side through
                    // GetEnabledAutoOuputFromValue.
                    byte mcAutoAnalogOutputIsEnabled = DataConverter.getNumericValueU8(_autoAnalogOutputIsEnabledObject.Value);
                    _motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled = SettingsIO.GetEnabledAutoOuputFromValue(mcAutoAnalogOutputIsEnabled);

                    byte mcAutoAnalogOutputIsEnabledSync = DataConverter.getNumericValueU8(_autoAnalogOutputIsEnabledObject.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.AutomaticAOutputEnabled = SettingsIO.GetEnabledAutoOuputFromValue(mcAutoAnalogOutputIsEnabledSync);
                }
                #endregion


                #region Source register
                // The option lists are rebuilt before the current value is looked up in them.
                if (_autoAnalogOutputSourceRegisterObject != null)
                {
                    _motionController.ConfigHelper.IOSettings.SourceRegisterValues = _motionController.ConfigHelper.IOSettings.CreateSourceRegisterValues();
                    // The source register is read as a signed 32-bit value, unlike the unsigned
                    // reads around it.
                    var mcSourceRegister = DataConverter.getNumericValue32(_autoAnalogOutputSourceRegisterObject.Value);
                    // Both lookups receive _motionController rather than a particular model, while
                    // only ConfigHelper's SourceRegisterValues was rebuilt above.
                    _motionController.ConfigHelper.IOSettings.SourceRegister = SettingsIO.GetSourceRegisterFromValue(_motionController, mcSourceRegister);

                    var mcSourceRegisterSync = DataConverter.getNumericValue32(_autoAnalogOutputSourceRegisterObject.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.SourceRegister = SettingsIO.GetSourceRegisterFromValue(_motionController, mcSourceRegisterSync);
                }

                


                // The destination options are rebuilt before the value read from the drive is
                // looked up.
                if (_autoAnalogOutputDestinationOutputObject != null)
                {
                    _motionController.ConfigHelper.IOSettings.DestinationOutputValues = _motionController.ConfigHelper.IOSettings.CreateDestinationOutputValues();
                    byte mcDestinationOutput = DataConverter.getNumericValueU8(_autoAnalogOutputDestinationOutputObject.Value);
                    // The edited and drive destinations are resolved from Value and SyncValue
                    // through the same lookup.
                    _motionController.ConfigHelper.IOSettings.DestinationOutput = SettingsIO.GetDestinationOutputFromValue(_motionController, mcDestinationOutput);

                    byte mcDestinationOutputSync = DataConverter.getNumericValueU8(_autoAnalogOutputDestinationOutputObject.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.DestinationOutput = SettingsIO.GetDestinationOutputFromValue(_motionController, mcDestinationOutputSync);
                }
                #endregion


                #region Max represented value
                if (_autoAnalogOutputMaxRepresentedValueObject != null)
                {
                    // The maximum represented value is stored unconverted, as read.
                    var mcRepresentedValue = DataConverter.getNumericValueU32(_autoAnalogOutputMaxRepresentedValueObject.Value);
                    // The edited side takes the unsigned 32-bit Value directly, and the drive side
                    // takes SyncValue in the next step.
                    _motionController.ConfigHelper.IOSettings.MaxRepresentedValue = mcRepresentedValue;

                    var mcRepresentedValueSync = DataConverter.getNumericValueU32(_autoAnalogOutputMaxRepresentedValueObject.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.MaxRepresentedValue = mcRepresentedValueSync;
                }
                #endregion
            }
            catch (Exception e8)
            {
                // A failure here leaves any later automatic output values unchanged in both
                // models.
                MCManagerClass.ShowError(e8.Message);
            }
            #endregion
        }

        /// <summary>
        /// Updates the GPI model from GPI mapping parameter.
        /// </summary>
        /// <param name="gpiMappingParameter">The gpi mapping parameter.</param>
        /// <param name="u8AssociatedGPIO">The U8 associated gpio.</param>
        private void UpdateGPIModelFromGPIMappingParameter(MCObject gpiMappingParameter, byte u8AssociatedGPIO)
        {
            // A null object changes neither model. Value and SyncValue are each decoded only when
            // the object exists.
            if (gpiMappingParameter != null)
            {
                // The stored number is cast to GPIMappingParameter. Any value that is not one of
                // the six handled cases falls to default.
                GPIMappingParameter mcGPIMappingParameter = (GPIMappingParameter)DataConverter.getNumericValueU16(gpiMappingParameter.Value);
                // Each handled function is assigned to this GPI on the edited side. If two GPIs
                // carry the same function, the one later in the calling loop wins, because each
                // case overwrites the property.
                switch (mcGPIMappingParameter)
                {
                    case GPIMappingParameter.PositiveLimit:
                        // GetSwitchValueFromIndex turns the 1-based GPI number into the same value
                        // used by the row labels and comparisons, so a match by value finds this
                        // GPI.
                        _motionController.ConfigHelper.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.NegativeLimit:
                        _motionController.ConfigHelper.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.HomeLimit:
                        _motionController.ConfigHelper.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.PWMCapture:
                        _motionController.ConfigHelper.IOSettings.PWMCapture = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.EnableDisable:
                        _motionController.ConfigHelper.IOSettings.EnableSignal = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;


                    case GPIMappingParameter.FaultReset:
                        _motionController.ConfigHelper.IOSettings.FaultReset = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    // This GPI carries no handled function. Every function currently pointing at
                    // this GPI is reset to index 0, and functions on other GPIs are left alone.
                    default:
                        // Example: PositiveSwitch is on GPI 4 and entry 4 decodes to an unhandled
                        // value, so PositiveSwitch goes back to index 0. If PositiveSwitch is on
                        // GPI 2, it is left alone.
                        if (_motionController.ConfigHelper.IOSettings.PositiveSwitch == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelper.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelper.IOSettings.NegativeSwitch == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelper.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelper.IOSettings.HomeSwitch == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelper.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelper.IOSettings.PWMCapture == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelper.IOSettings.PWMCapture = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelper.IOSettings.EnableSignal == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelper.IOSettings.EnableSignal = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelper.IOSettings.FaultReset == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelper.IOSettings.FaultReset = SettingsIO.GetSwitchValueFromIndex(0);
                        }
                        break;
                }

                #region Sync values
                // The drive copy is decoded from the same object's SyncValue and updates only
                // ConfigHelperSync. Value and SyncValue can hold different functions.
                GPIMappingParameter mcGPIMappingParameterSync = (GPIMappingParameter)DataConverter.getNumericValueU16(gpiMappingParameter.SyncValue);
                // Because Value and SyncValue are decoded separately, the same GPI can carry one
                // function in ConfigHelper and another in ConfigHelperSync, which
                // AreNotSynchedValues then reports.
                switch (mcGPIMappingParameterSync)
                {
                    case GPIMappingParameter.PositiveLimit:
                        _motionController.ConfigHelperSync.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.NegativeLimit:
                        _motionController.ConfigHelperSync.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.HomeLimit:
                        _motionController.ConfigHelperSync.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.PWMCapture:
                        _motionController.ConfigHelperSync.IOSettings.PWMCapture = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.EnableDisable:
                        _motionController.ConfigHelperSync.IOSettings.EnableSignal = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    case GPIMappingParameter.FaultReset:
                        _motionController.ConfigHelperSync.IOSettings.FaultReset = SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO);
                        break;

                    // GPIMappingParameter.None is not one of the cases, so an entry set to None
                    // also lands here and releases any drive-side function that pointed at this
                    // GPI.
                    default:
                        if (_motionController.ConfigHelperSync.IOSettings.PositiveSwitch == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelperSync.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelperSync.IOSettings.NegativeSwitch == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelperSync.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelperSync.IOSettings.HomeSwitch == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelperSync.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelperSync.IOSettings.PWMCapture == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelperSync.IOSettings.PWMCapture = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelperSync.IOSettings.EnableSignal == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelperSync.IOSettings.EnableSignal = SettingsIO.GetSwitchValueFromIndex(0);
                        }

                        if (_motionController.ConfigHelperSync.IOSettings.FaultReset == SettingsIO.GetSwitchValueFromIndex(u8AssociatedGPIO))
                        {
                            _motionController.ConfigHelperSync.IOSettings.FaultReset = SettingsIO.GetSwitchValueFromIndex(0);
                        }
                        break;
                }
                #endregion
                
            }
        }

        /// <summary>
        /// Updates the GPO model from GPO mapping parameter.
        /// </summary>
        /// <param name="gpoMappingParameter">The gpo mapping parameter.</param>
        /// <param name="u8AssociatedGPIO">The U8 associated gpio.</param>
        private void UpdateGPOModelFromGPOMappingParameter(MCObject gpoMappingParameter, byte u8AssociatedGPIO)
        {
            // Only GPO 1 to 8 update the model, because indexes at or above
            // MAX_GPO_CHANGED_BY_USER_PARAMETER_INDEX (9) return before the object is read.
            if (u8AssociatedGPIO >= MAX_GPO_CHANGED_BY_USER_PARAMETER_INDEX)
            {
                return;
            }

            // A null object changes neither model, in the same way as for the GPI entries.
            if (gpoMappingParameter != null)
            {
                // The 16-bit number is cast straight to GPOMappingParameter. Values outside the
                // six cases, GPOMappingParameter.None included, pass through the switch without
                // any effect.
                GPOMappingParameter mcGPOMappingParameter = (GPOMappingParameter)DataConverter.getNumericValueU16(gpoMappingParameter.Value);
                // Values not listed here change nothing. Unlike the GPI case, there is no default
                // that clears functions pointing at this GPO.
                switch (mcGPOMappingParameter)
                {
                    // Since the callers reset the edited functions before the loop, a function
                    // that no GPO from 1 to 8 carries stays at output 0.
                    case GPOMappingParameter.Brake:
                        _motionController.ConfigHelper.IOSettings.Brake = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.Shunt:
                        _motionController.ConfigHelper.IOSettings.Shunt = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;
                        
                    case GPOMappingParameter.Health:
                        _motionController.ConfigHelper.IOSettings.Health = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.InternalLimit:
                        _motionController.ConfigHelper.IOSettings.InternalLimit = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.TargetReached:
                        _motionController.ConfigHelper.IOSettings.TargetReached = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.InternalGenerator:
                        _motionController.ConfigHelper.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;
                }

                #region Sync values

                // The drive copy is decoded from SyncValue and applied only to ConfigHelperSync.
                GPOMappingParameter mcGPOMappingParameterSync = (GPOMappingParameter)DataConverter.getNumericValueU16(gpoMappingParameter.SyncValue);
                // SyncValue is decoded separately, so only ConfigHelperSync changes. A drive-side
                // function that is not found is left as it was, because no reset happened on that
                // side.
                switch (mcGPOMappingParameterSync)
                {
                    case GPOMappingParameter.Brake:
                        _motionController.ConfigHelperSync.IOSettings.Brake = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.Shunt:
                        _motionController.ConfigHelperSync.IOSettings.Shunt = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.Health:
                        _motionController.ConfigHelperSync.IOSettings.Health = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.InternalLimit:
                        _motionController.ConfigHelperSync.IOSettings.InternalLimit = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.TargetReached:
                        _motionController.ConfigHelperSync.IOSettings.TargetReached = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;

                    case GPOMappingParameter.InternalGenerator:
                        _motionController.ConfigHelperSync.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(u8AssociatedGPIO);
                        break;
                }

                #endregion
            }
        }

        /// <summary>
        /// Sets the digital inputs values.
        /// </summary>
        /// <param name="sCurrentPositiveSwitch">The s current positive switch name.</param>
        /// <param name="sCurrentNegativeSwitch">The s current negative switch name.</param>
        /// <param name="sCurrentHomeSwitch">The s current home switch name.</param>
        /// <param name="sEnableDisable">The s enable disable name.</param>
        /// <param name="sFaultReset">The s fault reset name.</param>
        /// <param name="sPWMCapture">The s PWM capture name</param>
        private void SetDigInputsValues(string sCurrentPositiveSwitch, string sCurrentNegativeSwitch, string sCurrentHomeSwitch, string sEnableDisable, string sFaultReset, string sPWMCapture)
        {
            // Each row gets the first function whose input name matches it. The order is positive,
            // negative, home, enable, fault reset, PWM capture, so when two functions name the
            // same input only the earlier one shows.
            foreach (IOTypeValue io in _motionController.ConfigHelper.IOSettings.DigitalInputs)
            {
                // Matching compares the row's Name with the switch value strings, so switch values
                // and input row names have to use the same text for a row to be labelled.
                if (io.Name == sCurrentPositiveSwitch)
                {
                    // These mode texts match the review row names used by GetFriendlyCategoryInfo
                    // and WriteParametersToDrive, for example "Positive Switch" and "Home Switch".
                    io.SelectedDInputMode = "Positive Switch";
                }
                else if (io.Name == sCurrentNegativeSwitch)
                {
                    io.SelectedDInputMode = "Negative Switch";
                }
                else if (io.Name == sCurrentHomeSwitch)
                {
                    io.SelectedDInputMode = "Home Switch";
                }
                else if(io.Name == sEnableDisable)
                {
                    // The enable function is labelled "Motor Enable", the same text used as its
                    // review row name.
                    io.SelectedDInputMode = "Motor Enable";
                }
                else if(io.Name == sFaultReset)
                {
                    io.SelectedDInputMode = "Fault Reset";
                }
                else if(io.Name == sPWMCapture)
                {
                    io.SelectedDInputMode = "PWM Capture";
                }
                else
                {
                    // Rows that match no function are labelled "None".
                    io.SelectedDInputMode = "None";
                }
            }

            // Refreshed only after every row has its final mode, so the warnings are computed from
            // the full assignment.
            _motionController.UpdateEnableDisableWarnings();
            // Both warning refreshes run on every call, even when no row label changed.
            _motionController.UpdateHomingSettingsWarnings();
        }

        /// <summary>
        /// Sets the digital outputs values.
        /// </summary>
        private void SetDigOutputsValues(string sBrakeIO, string sHealthIO, string sInternalGeneratorIO, string sInternalLimitIO, string sTargetReachedIO, string sShuntIO)
        {
            // Only the edited model's output rows are labelled. ConfigHelperSync rows keep
            // whatever mode they already had.
            foreach (IOTypeValue io in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
            {
                // With mapping parameters all six output functions are labelled by name. Without
                // them only brake, shunt, health and internal generator can be labelled.
                if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
                {
                    // The else-if chain makes the order brake, shunt, health, internal generator,
                    // internal limit, target reached, so an output named by two functions shows
                    // only the earlier one.
                    if (io.Name == sBrakeIO)
                    {
                        io.SelectedDOutputMode = "Brake";
                    }
                    else if (io.Name == sShuntIO)
                    {
                        io.SelectedDOutputMode = "Shunt";
                    }
                    else if (io.Name == sHealthIO)
                    {
                        io.SelectedDOutputMode = "Health";
                    }
                    else if (io.Name == sInternalGeneratorIO)
                    {
                        io.SelectedDOutputMode = "Internal Generator";
                    }
                    else if (io.Name == sInternalLimitIO)
                    {
                        io.SelectedDOutputMode = "Internal Limit";
                    }
                    else if (io.Name == sTargetReachedIO)
                    {
                        io.SelectedDOutputMode = "Target Reached";
                    }
                    else
                    {
                        io.SelectedDOutputMode = "None";
                    }
                }
                else if (io.Name == sBrakeIO)
                {
                    // Brake is shown on its output only when the brake settings report
                    // availability as the text "0x1"; otherwise the output shows "None".
                    if (SettingsBrake.getValueFromAvailableBrake(_motionController.ConfigHelper.BrakeSettings.IsBrakeAvailable) == "0x1")
                    {
                        io.SelectedDOutputMode = "Brake";
                    }
                    else
                    {
                        io.SelectedDOutputMode = "None";
                    }
                }
                else if (io.Name == sShuntIO)
                {
                    // Shunt follows the same rule, using the shunt settings' availability.
                    if (SettingsShunt.getValueFromAvailableShunt(_motionController.ConfigHelper.ShuntSettings.IsShuntAvailable) == "0x1")
                    {
                        io.SelectedDOutputMode = "Shunt";
                    }
                    else
                    {
                        io.SelectedDOutputMode = "None";
                    }
                }
                else if (io.Name == sHealthIO) 
                {
                    // Health and internal generator need no availability check in this branch. A
                    // matching name is enough.
                    io.SelectedDOutputMode = "Health";
                }
                else if (io.Name == sInternalGeneratorIO)
                {
                    io.SelectedDOutputMode = "Internal Generator";
                }
                else
                {
                    // Outputs that match none of the four checked functions are labelled "None".
                    io.SelectedDOutputMode = "None";
                }
            }

            // Called after the loop so the brake and shunt warnings see the final output labels.
            _motionController.UpdateBrakeSettingsWarnings();
            // These two refreshes read state on _motionController after the labels have been set.
            _motionController.UpdateShuntSettingsWarnings();
        }
        #endregion


        #region Protected methods
        /// <summary>
        /// Gets the MC objects.
        /// </summary>
        protected override void GetMCObjects()
        {
            // All cached objects are looked up again from the dictionary on every call.
            try
            {
                // Subindex 0 of each mapping table holds its entry count, which the model update
                // and read steps use as their loop bound.
                _gpiMappingParameterObject = _motionController.getObjectByIndex("0x2A10", "0x00");
                _gpoMappingParameterObject = _motionController.getObjectByIndex("0x2A11", "0x00");

                // The brake, health and internal generator objects are used only where mapping
                // parameters are not available.
                _brakeOutputObject = _motionController.getObjectByIndex("0x2A05", "0x02");
                // Health availability and the health output index are subindexes 1 and 2 of the
                // same index, 0x2A09.
                _healthAvailableObject = _motionController.getObjectByIndex("0x2A09", "0x01");
                _healthOutputObject = _motionController.getObjectByIndex("0x2A09", "0x02");
                _internalGeneratorOutputObject = _motionController.getObjectByIndex("0x2436", "0x04");   


                // The three switch objects are subindexes 1 to 3 of 0x2A06, and each holds a
                // 1-based input index.
                _positiveSwitchObject = _motionController.getObjectByIndex("0x2A06", "0x01");
                _negativeSwitchObject = _motionController.getObjectByIndex("0x2A06", "0x02");
                _homeSwitchObject = _motionController.getObjectByIndex("0x2A06", "0x03");

               
                // The 0x2FF0 mask subindexes 0x1E, 0x1F and 0x21 serve digital inputs, digital
                // outputs and analog outputs. The analog input mask at 0x20 is looked up directly
                // in UpdateModelFromMCObjects instead.
                _digitalInputValuesObject = _motionController.getObjectByIndex("0x60FD", "0x00");
                _digitalInputHWConfigMaskObject = _motionController.getObjectByIndex("0x2FF0", "0x1E");
                _digitalInputsPolarityObject = _motionController.getObjectByIndex("0x2A02", "0x1");

                // Subindex 1 of 0x60FE carries the output values and subindex 2 the output mask,
                // and WriteParametersToDrive writes both of them.
                _digitalOutputValuesObject = _motionController.getObjectByIndex("0x60FE", "0x01");
                _digitalOutputHWConfigMaskObject = _motionController.getObjectByIndex("0x2FF0", "0x1F");

                _digitalOutputMaskObject = _motionController.getObjectByIndex("0x60FE", "0x02");

                _digitalOutputsPolarityObject = _motionController.getObjectByIndex("0x2A02", "0x2");

                // Subindexes 1 to 4 of 0x2A08 hold the enabled flag, source register, destination
                // output and maximum represented value.
                _autoAnalogOutputIsEnabledObject = _motionController.getObjectByIndex("0x2A08", "0x01");
                _autoAnalogOutputSourceRegisterObject = _motionController.getObjectByIndex("0x2A08", "0x2");
                _autoAnalogOutputDestinationOutputObject = _motionController.getObjectByIndex("0x2A08", "0x3");
                _autoAnalogOutputMaxRepresentedValueObject = _motionController.getObjectByIndex("0x2A08", "0x4");

                // Subindex 0 of 0x2A04 is the analog output count. Its other subindexes hold one
                // output value each.
                _analogOutputNumberObject = _motionController.getObjectByIndex("0x2A04", "0x0");
                _analogOutputHWConfigMaskObject = _motionController.getObjectByIndex("0x2FF0", "0x21");
            }
            catch
            {
                // On any failure every cached field is set to null, so no field keeps an object
                // from an earlier call while others hold new ones.
                _gpiMappingParameterObject = null;
                _gpoMappingParameterObject = null;

                _brakeOutputObject = null;
                _healthAvailableObject = null;
                _healthOutputObject = null;                
                _internalGeneratorOutputObject = null;


                _positiveSwitchObject = null;
                _negativeSwitchObject = null; 
                _homeSwitchObject = null; 

                _digitalInputValuesObject = null;
                _digitalInputHWConfigMaskObject = null;
                _digitalInputsPolarityObject = null; 

                _digitalOutputValuesObject = null;            
                _digitalOutputHWConfigMaskObject = null; 
                _digitalOutputMaskObject = null; 
                _digitalOutputsPolarityObject = null; 

                _autoAnalogOutputIsEnabledObject = null; 
                _autoAnalogOutputSourceRegisterObject = null; 
                _autoAnalogOutputDestinationOutputObject = null; 
                _autoAnalogOutputMaxRepresentedValueObject = null;

                _analogOutputNumberObject = null;
                _analogOutputHWConfigMaskObject = null;

                // The exception is rethrown, so the caller still sees the failure.
                throw;
            }
        }

        /// <summary>
        /// Detects if there is different value between the current settings in model and the value in the drive.
        /// </summary>
        /// <returns></returns>
        protected override bool AreNotSynchedValues()
        {
            #region Analog outputs
            // The counts are compared first, so the ElementAt lookup below always stays within the
            // drive list.
            if (_motionController.ConfigHelperSync.IOSettings.AnalogOutputs.Count != _motionController.ConfigHelper.IOSettings.AnalogOutputs.Count)
            {
                // A count difference alone is enough to report a change. Nothing else is checked
                // in that case.
                return true;
            }

            int iIndex = 0;
            // Only Value is compared here. Index and Description are not checked, so two lists in
            // different orders with the same values compare equal.
            foreach(IOTypeValue io_value in _motionController.ConfigHelper.IOSettings.AnalogOutputs)
            {
                // Analog outputs are compared by position, not by index or name.
                if (io_value.Value != _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.ElementAt(iIndex).Value)
                {
                    return true;
                }
                iIndex++;
            }
            #endregion


            #region Digital outputs
            // The digital output counts must match before the states are compared by position.
            if (_motionController.ConfigHelper.IOSettings.DigitalOutputs.Count != _motionController.ConfigHelperSync.IOSettings.DigitalOutputs.Count)
            {
                return true;
            }

            iIndex = 0;
            foreach (IOTypeValue digitalOutput in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
            {
                // Only State is compared in this loop. Output polarity is compared by its own
                // group below.
                if (digitalOutput.State != _motionController.ConfigHelperSync.IOSettings.DigitalOutputs.ElementAt(iIndex).State)
                {
                    return true;
                }
                iIndex++;
            }
            #endregion


            #region Digital inputs polarity

            // Polarity is compared only when it can be configured. Inputs are paired by
            // Description, not position.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureDigitalInputsPolarity)
            {
                // For each edited input, the drive list is searched from the start. The first
                // matching Description is used, and the break stops at that one.
                foreach(var digitalInput in _motionController.ConfigHelper.IOSettings.DigitalInputs)
                {
                    string sValue = "";
                    if (digitalInput.ActiveHighPolarity)
                    {
                        sValue = "Active high";
                    }
                    else
                    {
                        sValue = "Active low";
                    }
                    
                    // An input with no drive entry of the same Description keeps "", which never
                    // equals either label, so it counts as changed.
                    string sValueSync = "";
                    foreach(var digitalInputSync in _motionController.ConfigHelperSync.IOSettings.DigitalInputs)
                    {
                        // Descriptions are expected to be unique. With duplicates, only the first
                        // drive match is ever compared.
                        if(digitalInputSync.Description == digitalInput.Description)
                        {
                            if (digitalInputSync.ActiveHighPolarity)
                            {
                                sValueSync = "Active high";
                            }
                            else
                            {
                                sValueSync = "Active low";
                            }
                            break;
                        }
                    }

                    // Returns at the first input whose polarity text differs, without checking the
                    // rest.
                    if (sValueSync != sValue)
                    {
                        return true;
                    }
                }
            }
            #endregion


            #region Digital outputs polarity

            // Output polarity uses the same Description pairing, and only when output polarity can
            // be configured.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureDigitalOutputsPolarity)
            {
                foreach (var digitalOutput in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
                {
                    string sValue = "";
                    if (digitalOutput.ActiveHighPolarity)
                    {
                        sValue = "Active high";
                    }
                    else
                    {
                        sValue = "Active low";
                    }

                    // Outputs with no drive match keep "" and count as changed.
                    string sValueSync = "";
                    foreach (var digitalOutputSync in _motionController.ConfigHelperSync.IOSettings.DigitalOutputs)
                    {
                        if (digitalOutputSync.Description == digitalOutput.Description)
                        {
                            if (digitalOutputSync.ActiveHighPolarity)
                            {
                                sValueSync = "Active high";
                            }
                            else
                            {
                                sValueSync = "Active low";
                            }
                            break;
                        }
                    }

                    if (sValueSync != sValue)
                    {
                        return true;
                    }
                }
            }
            #endregion


            #region Digital inputs / outputs
             
            // With mapping parameters all six input functions and all six output functions are
            // compared.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // These properties hold strings, and C# compares strings by content, so any
                // difference in the text counts as a change.
                if (   _motionController.ConfigHelper.IOSettings.PositiveSwitch != _motionController.ConfigHelperSync.IOSettings.PositiveSwitch
                    || _motionController.ConfigHelper.IOSettings.NegativeSwitch != _motionController.ConfigHelperSync.IOSettings.NegativeSwitch
                    || _motionController.ConfigHelper.IOSettings.HomeSwitch != _motionController.ConfigHelperSync.IOSettings.HomeSwitch
                    || _motionController.ConfigHelper.IOSettings.PWMCapture != _motionController.ConfigHelperSync.IOSettings.PWMCapture
                    || _motionController.ConfigHelper.IOSettings.EnableSignal != _motionController.ConfigHelperSync.IOSettings.EnableSignal
                    || _motionController.ConfigHelper.IOSettings.FaultReset != _motionController.ConfigHelperSync.IOSettings.FaultReset

                    || _motionController.ConfigHelper.IOSettings.Brake != _motionController.ConfigHelperSync.IOSettings.Brake
                    || _motionController.ConfigHelper.IOSettings.Shunt != _motionController.ConfigHelperSync.IOSettings.Shunt
                    || _motionController.ConfigHelper.IOSettings.Health != _motionController.ConfigHelperSync.IOSettings.Health
                    || _motionController.ConfigHelper.IOSettings.InternalGenerator != _motionController.ConfigHelperSync.IOSettings.InternalGenerator
                    || _motionController.ConfigHelper.IOSettings.InternalLimit != _motionController.ConfigHelperSync.IOSettings.InternalLimit
                    || _motionController.ConfigHelper.IOSettings.TargetReached != _motionController.ConfigHelperSync.IOSettings.TargetReached
                   )
                {
                    return true;
                }
            }
            else
            {
                // Without mapping parameters, enable signal, fault reset, internal limit and
                // target reached are not compared.
                if (   _motionController.ConfigHelper.IOSettings.PositiveSwitch != _motionController.ConfigHelperSync.IOSettings.PositiveSwitch
                    || _motionController.ConfigHelper.IOSettings.NegativeSwitch != _motionController.ConfigHelperSync.IOSettings.NegativeSwitch
                    || _motionController.ConfigHelper.IOSettings.HomeSwitch != _motionController.ConfigHelperSync.IOSettings.HomeSwitch
                    || _motionController.ConfigHelper.IOSettings.PWMCapture != _motionController.ConfigHelperSync.IOSettings.PWMCapture

                    || _motionController.ConfigHelper.IOSettings.Brake != _motionController.ConfigHelperSync.IOSettings.Brake
                    || _motionController.ConfigHelper.IOSettings.Shunt != _motionController.ConfigHelperSync.IOSettings.Shunt
                    || _motionController.ConfigHelper.IOSettings.Health != _motionController.ConfigHelperSync.IOSettings.Health
                    || _motionController.ConfigHelper.IOSettings.InternalGenerator != _motionController.ConfigHelperSync.IOSettings.InternalGenerator
                   )
                {
                    return true;
                }
            }            
            #endregion


            #region Automatic analog output
            
            // The automatic analog output only counts when the drive supports configuring it.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureAutomaticAnalogOutput)
            {
                // The method returns true at the first of the four values that differs.
                if(   _motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled != _motionController.ConfigHelperSync.IOSettings.AutomaticAOutputEnabled
                   || _motionController.ConfigHelper.IOSettings.SourceRegister != _motionController.ConfigHelperSync.IOSettings.SourceRegister
                   || _motionController.ConfigHelper.IOSettings.DestinationOutput != _motionController.ConfigHelperSync.IOSettings.DestinationOutput
                   || _motionController.ConfigHelper.IOSettings.MaxRepresentedValue != _motionController.ConfigHelperSync.IOSettings.MaxRepresentedValue)
                {
                    return true;
                }
            }
            #endregion


            // Reached only when every checked group matches.
            return false;
        }

        /// <summary>
        /// Reads the parameters of this category from the drive.
        /// </summary>
        /// <returns></returns>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            // ret collects the confirmed read results handed back to the caller. Sections that
            // fail or are skipped add nothing, and the analog output reads never add their
            // results.
            ObservableCollection<MCObjectIOResult> ret = new ObservableCollection<MCObjectIOResult>();

            #region Update analog outputs
            // This try surrounds the analog output reads only. A failure is shown and the
            // remaining sections still run.
            try
            {
                //Clear the current collection.
                _motionController.ConfigHelper.IOSettings.AnalogOutputs.Clear();

                _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.Clear();


                uint agi64HWConfigMask = UInt32.MaxValue;
                uint agi64HWConfigMaskSync = UInt32.MaxValue;
                // The mask and count are read from the drive with confirmation; Value and
                // SyncValue both come from the returned object.
                MCObject agi64HWConfigMaskObject = _motionController.getObjectByIndex("0x2FF0", "0x21");

                // When the mask object is missing, both masks stay all ones.
                if (agi64HWConfigMaskObject != null)
                {                    
                    //Update value
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(agi64HWConfigMaskObject);
                    // Value and SyncValue of the returned object feed the edited and drive masks.
                    // The read result itself is not added to ret.
                    agi64HWConfigMask = DataConverter.getNumericValueU32(mioresult.Object.Value);
                    agi64HWConfigMaskSync = DataConverter.getNumericValueU32(mioresult.Object.SyncValue);
                }

                //Get the NbOfEntries value and read the analog outputs.
                uint analogOutputValue = 0;
                uint analogOutputValueSync = 0;
                MCObject analogOutputNumberObject = _motionController.getObjectByIndex("0x2a04", "0x00");
                // When the count object is missing, both counts stay 0, and both lists are built
                // with no outputs.
                if (analogOutputNumberObject != null)
                {
                    MCObjectIOResult mioresult1 = _motionController.readMCObjectFromNetworkConfirmed(analogOutputNumberObject);
                    analogOutputValue = DataConverter.getNumericValueU32(mioresult1.Object.Value);
                    analogOutputValueSync = DataConverter.getNumericValueU32(mioresult1.Object.SyncValue);
                }
                
                // The lists are built the same way as in UpdateModelFromMCObjects, but from values
                // just read from the drive.
                _motionController.ConfigHelper.IOSettings.AnalogOutputs = _motionController.ConfigHelper.IOSettings.CreateAnalogOutputsFromValue(analogOutputValue, agi64HWConfigMask, false);
                _motionController.ConfigHelperSync.IOSettings.AnalogOutputs = _motionController.ConfigHelper.IOSettings.CreateAnalogOutputsFromValue(analogOutputValueSync, agi64HWConfigMaskSync, true);
            }
            catch (Exception e1)
            {
                MCManagerClass.ShowError(e1.Message);
            }
            #endregion


            #region Update digital inputs polarity
            try
            {
                // Only the input polarity is read back here. The input mask and states are not
                // read in this method.
                if (_digitalInputsPolarityObject != null)
                {
                    UInt16 u16DigitalInputsPolarity = 0;
                    UInt16 u16DigitalInputsPolaritySync = 0;
                    if (_digitalInputsPolarityObject != null)
                    {
                        MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_digitalInputsPolarityObject);
                        // A failed read is turned into an exception. The empty catch then leaves
                        // polarity unchanged and adds no result.
                        if (mioresult.ErrorFound)
                        {
                            // The exception exists only to reach the catch, so no result for this
                            // object is added.
                            throw new Exception();
                        }

                        // Both polarity values come from the same read result, so they reflect one
                        // confirmed exchange.
                        u16DigitalInputsPolarity = DataConverter.getNumericValueU16(mioresult.Object.Value);

                        u16DigitalInputsPolaritySync = DataConverter.getNumericValueU16(mioresult.Object.SyncValue);

                        // Polarity for both models is applied from the two values in one call.
                        SettingsIO.UpdateDigitalInputsPolarity(_motionController, u16DigitalInputsPolarity, u16DigitalInputsPolaritySync);

                        // Only a read without ErrorFound reaches this Add.
                        ret.Add(mioresult);
                    }
                }
            }
            catch(Exception)
            {
            }
            
            #endregion


            #region Update digital output
            try
            {
                uint agui32HWConfigMask = UInt32.MaxValue;
                // The output mask is taken from the dictionary's current Value. It is not read
                // from the drive in this method.
                MCObject agui32HWConfigMaskObject = _motionController.getObjectByIndex("0x2FF0", "0x1F");
                if (agui32HWConfigMaskObject != null)
                {
                    agui32HWConfigMask = DataConverter.getNumericValueU32(agui32HWConfigMaskObject.Value);
                }

                // Outputs are refreshed only when the values, mask and polarity objects all exist.
                if (_digitalOutputValuesObject != null && _digitalOutputMaskObject != null && _digitalOutputsPolarityObject != null)
                {
                    //Fill out the digital outputs collections
                    UInt32 iDigitalOutputValues = 0;
                    // The three confirmed reads run in sequence: values, mask, then polarity.
                    MCObjectIOResult mioresult1 = _motionController.readMCObjectFromNetworkConfirmed(_digitalOutputValuesObject);
                    // The mask read's result goes into ret, but its value is not decoded here.
                    MCObjectIOResult mioresult2 = _motionController.readMCObjectFromNetworkConfirmed(_digitalOutputMaskObject);
                    MCObjectIOResult mioresult3 = _motionController.readMCObjectFromNetworkConfirmed(_digitalOutputsPolarityObject);

                    // Only Value is decoded at this point. SyncValue is handled after the edited
                    // list is built.
                    iDigitalOutputValues = DataConverter.getNumericValueU32(mioresult1.Object.Value);
                    // The upper 16 bits hold the output states, as in the model update.
                    iDigitalOutputValues >>= 16;

                    //Get the polarity.
                    UInt16 u16DigitalOutputsPolarity = DataConverter.getNumericValueU16(mioresult3.Object.Value);

                    // The edited list is built from the states just read, the dictionary mask and
                    // the edited polarity.
                    _motionController.ConfigHelper.IOSettings.DigitalOutputs = _motionController.ConfigHelper.IOSettings.CreateDigitalOutputsFromValue(iDigitalOutputValues, agui32HWConfigMask, u16DigitalOutputsPolarity);



                    // The same local is reused for the drive copy, so the edited list must be
                    // built before this line.
                    iDigitalOutputValues = DataConverter.getNumericValueU32(mioresult1.Object.SyncValue);
                    iDigitalOutputValues >>= 16;
                    //Get the polarity.
                    u16DigitalOutputsPolarity = DataConverter.getNumericValueU16(mioresult3.Object.SyncValue);
                    // The drive list uses the same dictionary mask as the edited list, so only the
                    // states and the polarity can differ between the two.
                    _motionController.ConfigHelperSync.IOSettings.DigitalOutputs = _motionController.ConfigHelper.IOSettings.CreateDigitalOutputsFromValue(iDigitalOutputValues, agui32HWConfigMask, u16DigitalOutputsPolarity);

                    // The values and mask results are added to ret. Both lists were already
                    // replaced before these Add calls.
                    ret.Add(mioresult1);
                    ret.Add(mioresult2);
                }
            }
            catch (Exception)
            {
            }
            #endregion


            #region Update gpi mapping parameters
            // The switch functions are cleared before the table is read back, so only mappings
            // found now stay assigned.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // Five functions are reset here. PWMCapture keeps its value unless an entry read
                // below assigns it.
                _motionController.ConfigHelper.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                _motionController.ConfigHelper.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                _motionController.ConfigHelper.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(0);
                _motionController.ConfigHelper.IOSettings.FaultReset = SettingsIO.GetSwitchValueFromIndex(0);
                _motionController.ConfigHelper.IOSettings.EnableSignal = SettingsIO.GetSwitchValueFromIndex(0);

                // The entry count comes from the cached object's value and is not read again from
                // the drive.
                UInt16 u16GPICount = DataConverter.getNumericValueU16(_gpiMappingParameterObject.Value);
                // Each entry is read from the drive by index and subindex text rather than through
                // a cached object, so every GPI gets its own confirmed read.
                for (UInt16 u16AssociateGPIO = 1; u16AssociateGPIO <= u16GPICount; u16AssociateGPIO++)
                {
                    // The subindex text uses the same unpadded hex form as the model update, for
                    // example "0xA" for GPI 10.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed("0x2A10", "0x" + u16AssociateGPIO.ToString("X"));
                    // A missing result or object leaves the model as it is for that GPI.
                    if (mioresult != null && mioresult.Object != null)
                    {
                        UpdateGPIModelFromGPIMappingParameter(mioresult.Object, (byte)u16AssociateGPIO);
                    }
                    ret.Add(mioresult);
                }
            }
            else
            {
                #region Digital Positive switch
                // Without mapping parameters, each switch object is read and decoded into both
                // models.
                if (_positiveSwitchObject != null)
                {
                    // Each switch object is read once, and both Value and SyncValue come from that
                    // single result.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_positiveSwitchObject);
                    byte mcPositiveLimit = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(mcPositiveLimit);

                    byte mcPositiveLimitSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(mcPositiveLimitSync);

                    ret.Add(mioresult);
                }
                #endregion
               

                #region Digital Negative switch
                if (_negativeSwitchObject != null)
                {
                    // The negative switch follows the same read-and-decode steps.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_negativeSwitchObject);
                    byte mcNegativeLimit = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(mcNegativeLimit);

                    byte mcNegativeLimitSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(mcNegativeLimitSync);

                    ret.Add(mioresult);
                }
                #endregion
                

                #region Digital Home limit
                if (_homeSwitchObject != null)
                {
                    // The home switch follows the same read-and-decode steps.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_homeSwitchObject);
                    byte mcHomeSwitch = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(mcHomeSwitch);

                    byte mcHomeSwitchSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(mcHomeSwitchSync);

                    ret.Add(mioresult);
                }
                #endregion
            }

            // The input rows are relabelled after both mapping branches, so they match the values
            // just read.
            SetDigInputsValues(_motionController.ConfigHelper.IOSettings.PositiveSwitch, _motionController.ConfigHelper.IOSettings.NegativeSwitch, _motionController.ConfigHelper.IOSettings.HomeSwitch, _motionController.ConfigHelper.IOSettings.EnableSignal, _motionController.ConfigHelper.IOSettings.FaultReset, _motionController.ConfigHelper.IOSettings.PWMCapture);
            #endregion


            #region Update gpo mapping parameters

            // The output functions are reset before the GPO table is read back.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {   
                //update record objects
                _motionController.ConfigHelper.IOSettings.Brake = SettingsIO.GetOutputByValue(0);
                // All six output functions are reset on the edited side before the GPO entries are
                // read.
                _motionController.ConfigHelper.IOSettings.Shunt = SettingsIO.GetOutputByValue(0);
                _motionController.ConfigHelper.IOSettings.Health = SettingsIO.GetOutputByValue(0);
                _motionController.ConfigHelper.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(0);
                _motionController.ConfigHelper.IOSettings.InternalLimit = SettingsIO.GetOutputByValue(0);
                _motionController.ConfigHelper.IOSettings.TargetReached = SettingsIO.GetOutputByValue(0);

                // Like the GPI count, the GPO count comes from the cached object and is not read
                // again from the drive.
                UInt16 u16GPOCount = DataConverter.getNumericValueU16(_gpoMappingParameterObject.Value);
                for (UInt16 u16AssociateGPIO = 1; u16AssociateGPIO <= u16GPOCount; u16AssociateGPIO++)
                {
                    // Each GPO entry gets its own confirmed read by index and subindex text.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed("0x2A11", "0x" + u16AssociateGPIO.ToString("X"));
                    if (mioresult != null && mioresult.Object != null)
                    {
                        // Entries at 9 and above are read and added to ret, but they change
                        // neither model.
                        UpdateGPOModelFromGPOMappingParameter(mioresult.Object, (byte)u16AssociateGPIO);
                    }
                    ret.Add(mioresult);
                }
            }
            else
            {
                #region Brake Output
                if (_brakeOutputObject != null)
                {
                    // The brake object is read, and its Value and SyncValue set the edited and
                    // drive brake output.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_brakeOutputObject);
                    byte mcBrakeOutput = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.Brake = SettingsIO.GetOutputByValue(mcBrakeOutput);

                    byte mcBrakeOutputSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.Brake = SettingsIO.GetOutputByValue(mcBrakeOutputSync);

                    ret.Add(mioresult);
                }
                #endregion               


                #region Health available output
                if (_healthAvailableObject != null)
                {
                    // The health availability flag is read before the health output index, the
                    // same order the write step uses.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_healthAvailableObject);
                    byte mcHealth = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.IsHealthActive = SettingsIO.GetActiveByValue(mcHealth);

                    byte mcHealthSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.IsHealthActive = SettingsIO.GetActiveByValue(mcHealthSync);

                    ret.Add(mioresult);
                }
                #endregion
                

                #region Health output
                if (_healthOutputObject != null)
                {
                    // The health output index is read in its own confirmed exchange.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_healthOutputObject);
                    byte mcHealthOutput = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.Health = SettingsIO.GetOutputByValue(mcHealthOutput);

                    byte mcHealthOutputSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.Health = SettingsIO.GetOutputByValue(mcHealthOutputSync);

                    ret.Add(mioresult);
                }
                #endregion
                

                #region Internal generator
                if (_internalGeneratorOutputObject != null)
                {
                    // The internal generator object at 0x2436 is read in the same way.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_internalGeneratorOutputObject);
                    byte mcInternalGen = DataConverter.getNumericValueU8(mioresult.Object.Value);
                    _motionController.ConfigHelper.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(mcInternalGen);

                    byte mcInternalGenSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                    _motionController.ConfigHelperSync.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(mcInternalGenSync);

                    ret.Add(mioresult);
                }
                #endregion
            }

            // The output rows are relabelled after the read.
            SetDigOutputsValues(_motionController.ConfigHelper.IOSettings.Brake, _motionController.ConfigHelper.IOSettings.Health, _motionController.ConfigHelper.IOSettings.InternalGenerator, _motionController.ConfigHelper.IOSettings.InternalLimit, _motionController.ConfigHelper.IOSettings.TargetReached, _motionController.ConfigHelper.IOSettings.Shunt);
            #endregion

            #region Updating automatic A output
            
            // A single try covers all four reads, so the first failure skips the remaining
            // automatic output values.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureAutomaticAnalogOutput)
            {
                // Unlike the sections above, these four reads add nothing to ret.
                try
                {
                    #region Automatic output enabled
                    if (_autoAnalogOutputIsEnabledObject != null)
                    {
                        // Value and SyncValue from one confirmed read set the enabled flag on each
                        // side.
                        MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_autoAnalogOutputIsEnabledObject);
                        byte mcAutoAnalogOutputIsEnabled = DataConverter.getNumericValueU8(mioresult.Object.Value);
                        _motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled = SettingsIO.GetEnabledAutoOuputFromValue(mcAutoAnalogOutputIsEnabled);

                        byte mcAutoAnalogOutputIsEnabledSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.AutomaticAOutputEnabled = SettingsIO.GetEnabledAutoOuputFromValue(mcAutoAnalogOutputIsEnabledSync);
                    }
                    #endregion


                    #region Source register
                    if (_autoAnalogOutputSourceRegisterObject != null)
                    {
                        // The source register is decoded as a signed 32-bit value, as in the model
                        // update.
                        MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_autoAnalogOutputSourceRegisterObject);
                        var mcSourceRegister = DataConverter.getNumericValue32(mioresult.Object.Value);
                        _motionController.ConfigHelper.IOSettings.SourceRegister = SettingsIO.GetSourceRegisterFromValue(_motionController, mcSourceRegister);

                        var mcSourceRegisterSync = DataConverter.getNumericValue32(mioresult.Object.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.SourceRegister = SettingsIO.GetSourceRegisterFromValue(_motionController, mcSourceRegisterSync);
                    }


                    if (_autoAnalogOutputDestinationOutputObject != null)
                    {
                        // The destination output is read as a byte and resolved through
                        // GetDestinationOutputFromValue on each side.
                        MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_autoAnalogOutputDestinationOutputObject);
                        byte mcDestinationOutput = DataConverter.getNumericValueU8(mioresult.Object.Value);
                        _motionController.ConfigHelper.IOSettings.DestinationOutput = SettingsIO.GetDestinationOutputFromValue(_motionController, mcDestinationOutput);

                        byte mcDestinationOutputSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.DestinationOutput = SettingsIO.GetDestinationOutputFromValue(_motionController, mcDestinationOutputSync);
                    }
                    #endregion


                    #region Max represented value
                    if (_autoAnalogOutputMaxRepresentedValueObject != null)
                    {
                        // The maximum represented value is stored on both sides without any
                        // conversion.
                        MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_autoAnalogOutputMaxRepresentedValueObject);
                        var mcRepresentedValue = DataConverter.getNumericValueU32(mioresult.Object.Value);
                        _motionController.ConfigHelper.IOSettings.MaxRepresentedValue = mcRepresentedValue;

                        var mcRepresentedValueSync = DataConverter.getNumericValueU32(mioresult.Object.SyncValue);
                        _motionController.ConfigHelperSync.IOSettings.MaxRepresentedValue = mcRepresentedValueSync;
                    }
                    #endregion

                }
                catch (Exception)
                {
                }
            }            
            #endregion

            // Results arrive in read order: input polarity, output values and mask, then GPI
            // entries or switch objects, then GPO entries or per-output objects.
            return ret;
        }

        /// <summary>
        /// Writes the parameters to the drive.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // ret gathers each confirmed write result. Blocks whose review row is missing or
            // inactive contribute nothing.
            ObservableCollection<MCObjectIOResult> ret = new ObservableCollection<MCObjectIOResult>();
            #region Update analog outputs
            try
            {
                // The loop index is also the position in the drive list, which the block below
                // updates by ElementAt.
                for (int iIndex = 0; iIndex < _motionController.ConfigHelper.IOSettings.AnalogOutputs.Count; iIndex++)
                {
                    // Outputs are visited in list order, which is the order the review rows were
                    // created in GetFriendlyCategoryInfo.
                    IOTypeValue io_value = _motionController.ConfigHelper.IOSettings.AnalogOutputs.ElementAt(iIndex);

                    // Review rows for analog outputs are found by the name "Analog Output " plus
                    // the output index.
                    ReviewParameterInfo rpi = reviewValues.FirstOrDefault(value => value.Name == "Analog Output " + io_value.Index);
                    // A missing review row skips this output entirely, and the drive value is not
                    // touched.
                    if (rpi != null)
                    {
                        // Only rows the user marked active are written; the rest keep their drive
                        // value.
                        if (rpi.IsActive == true)
                        {
                            // mioresult stays null when the subindex object is not found.
                            MCObjectIOResult mioresult = null;
                            // Indexes below 16 get a leading zero, so the subindex always has two
                            // hex digits. Example: 5 gives "0x05" and 26 gives "0x1A".
                            if (io_value.Index < 16)
                            {
                                // The output's entry is subindex Index of 0x2A04, while subindex 0
                                // of the same index holds the count read elsewhere.
                                MCObject analogOutputNumberObject = _motionController.getObjectByIndex("0x2a04", "0x0" + io_value.Index.ToString("X"));
                                if (analogOutputNumberObject != null)
                                {
                                    // Value is set to the decimal text of the edited value before
                                    // the confirmed write.
                                    analogOutputNumberObject.Value = io_value.Value.ToString();
                                    mioresult = _motionController.writeMCObjectToNetworkConfirmed(analogOutputNumberObject);
                                }
                            }
                            else
                            {
                                // Indexes of 16 and above already have two hex digits, so no
                                // padding is added.
                                MCObject analogOutputNumberObject = _motionController.getObjectByIndex("0x2a04", "0x" + io_value.Index.ToString("X"));
                                if (analogOutputNumberObject != null)
                                {
                                    analogOutputNumberObject.Value = io_value.Value.ToString();
                                    mioresult = _motionController.writeMCObjectToNetworkConfirmed(analogOutputNumberObject);
                                }
                            }


                            // A missing object leaves mioresult null, so neither the sync model
                            // nor ret is touched.
                            if (mioresult != null)
                            {
                                // The drive side takes the SyncValue confirmed by the write rather
                                // than the value that was sent.
                                var ui32Value = DataConverter.getNumericValueU32(mioresult.Object.SyncValue);

                                // The sync entry at the same position takes the confirmed value.
                                // This relies on both lists having the same order.
                                _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.ElementAt(iIndex).Value = ui32Value;

                                // Only writes that actually happened are added to ret.
                                ret.Add(mioresult);
                            }
                        }

                    }
                }
            }
            catch (Exception e1)
            {
                // A failure stops the remaining analog outputs, but the polarity and output blocks
                // still run.
                MCManagerClass.ShowError(e1.Message);
            }
            #endregion

            #region Update digital inputs polarity
            try
            {
                // Input polarity has no review row check. It is written whenever the object
                // exists.
                if (_digitalInputsPolarityObject != null)
                {
                    // The current value is re-serialized as decimal text before it is written.
                    UInt16 u16DigitalInputsPolarity = DataConverter.getNumericValueU16(_digitalInputsPolarityObject.Value);
                    // Parsing the value and formatting it again means the object carries decimal
                    // text when it is written.
                    _digitalInputsPolarityObject.Value = u16DigitalInputsPolarity.ToString();

                    // The write result's ErrorFound decides whether either model is updated.
                    MCObjectIOResult mioresult = _motionController.writeMCObjectToNetworkConfirmed(_digitalInputsPolarityObject);
                    // A failed write throws into the empty catch, so polarity is not updated in
                    // either model.
                    if (mioresult.ErrorFound)
                    {
                        throw new Exception();
                    }

                    // Both polarity values are taken from the write result rather than from what
                    // was sent.
                    u16DigitalInputsPolarity = DataConverter.getNumericValueU16(mioresult.Object.Value);

                    UInt16 u16DigitalInputsPolaritySync = DataConverter.getNumericValueU16(mioresult.Object.SyncValue);

                    SettingsIO.UpdateDigitalInputsPolarity(_motionController, u16DigitalInputsPolarity, u16DigitalInputsPolaritySync);

                    // The result goes into ret only after both models have been updated.
                    ret.Add(mioresult);
                }
            }
            catch (Exception)
            {
            }            
            #endregion

            #region Update digital outputs
            // The output mask is taken from the cached object before the try. The sync list below
            // is built with it.
            uint agui32HWConfigMask = UInt32.MaxValue;
            // This runs outside the try, so a failure here would not be swallowed by the empty
            // catch below.
            if (_digitalOutputHWConfigMaskObject != null)
            {
                agui32HWConfigMask = DataConverter.getNumericValueU32(_digitalOutputHWConfigMaskObject.Value);
            }
            try
            {
                // The block needs both the values and mask objects. The polarity object is
                // optional inside it.
                if (_digitalOutputValuesObject != null && _digitalOutputMaskObject != null)
                {
                    // The current mask is read before anything is written. Its text is kept so
                    // that it can be written back unchanged at the end of this block.
                    MCObjectIOResult mioresult = _motionController.readMCObjectFromNetworkConfirmed(_digitalOutputMaskObject);
                    // A failed mask read aborts the whole block before anything is written.
                    if (mioresult.ErrorFound)
                    {
                        throw new Exception();
                    }
                    string sOriginalMask = mioresult.Object.Value;

                    // Outputs whose review row is active take the edited state. All others take
                    // the drive's state, so the value word only changes the outputs the user
                    // accepted.
                    var collection = getDOutputs2Save(reviewValues);
                    // GetValueFromDigitalIO turns the merged collection into the text written to
                    // the values object.
                    _digitalOutputValuesObject.Value = SettingsIO.GetValueFromDigitalIO(collection);
                    // The mask is built from all edited outputs, not only the accepted ones.
                    _digitalOutputMaskObject.Value = SettingsIO.GetMaskFromDigitalIO(_motionController.ConfigHelper.IOSettings.DigitalOutputs);
                    

                    // The mask is written before the values. The order of the whole block is:
                    // mask, values, polarity, values readback, then restoring the original mask.
                    MCObjectIOResult mioresult2 = _motionController.writeMCObjectToNetworkConfirmed(_digitalOutputMaskObject);
                    // The values write follows the mask write, so the drive receives the new mask
                    // before the new states.
                    MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_digitalOutputValuesObject);

                    // The mask result is added before the values result, matching the order of the
                    // writes.
                    ret.Add(mioresult2);
                    ret.Add(mioresult1);




                    // mioresult3 stays null when there is no polarity object, and the sync
                    // polarity then stays 0.
                    MCObjectIOResult mioresult3 = null;
                    if (_digitalOutputsPolarityObject != null)
                    {
                        // Output polarity comes from the dictionary object's current Value. It has
                        // no review row check.
                        UInt16 u16DigitalOutputsPolarity = DataConverter.getNumericValueU16(_digitalOutputsPolarityObject.Value);
                        // The output polarity is written as "0x" plus hex. Example: 5 is sent as
                        // "0x5".
                        _digitalOutputsPolarityObject.Value = "0x" + u16DigitalOutputsPolarity.ToString("X");
                        mioresult3 = _motionController.writeMCObjectToNetworkConfirmed(_digitalOutputsPolarityObject);
                    }

                    UInt16 u16DigitalOutputsPolaritySync = 0;
                    // Without a polarity result, the drive list is built with polarity 0.
                    if (mioresult3 != null)
                    {
                        u16DigitalOutputsPolaritySync = DataConverter.getNumericValueU16(mioresult3.Object.SyncValue);

                        ret.Add(mioresult3);
                    }


                    // The values are read again after the writes so the sync model is built from
                    // what the drive reports, not from what was sent.
                    mioresult1 = _motionController.readMCObjectFromNetworkConfirmed(_digitalOutputValuesObject);

                    // The read-back result is not added to ret. Only its SyncValue is used, to
                    // build the drive list.
                    UInt32 iDigitalOutputValues = DataConverter.getNumericValueU32(mioresult1.Object.SyncValue);
                    // The upper 16 bits of the confirmed value give the output states for the sync
                    // list.
                    iDigitalOutputValues >>= 16;

                    // The drive list is rebuilt from the read-back states, the mask taken before
                    // the try and the confirmed polarity.
                    _motionController.ConfigHelperSync.IOSettings.DigitalOutputs = _motionController.ConfigHelper.IOSettings.CreateDigitalOutputsFromValue(iDigitalOutputValues, agui32HWConfigMask, u16DigitalOutputsPolaritySync);

                    // The original mask read at the start is put back. The mask object therefore
                    // ends with the same value it had before this write.
                    _digitalOutputMaskObject.Value = sOriginalMask;
                    // The result of this restoring write is not added to ret.
                    _motionController.writeMCObjectToNetworkConfirmed(_digitalOutputMaskObject);
                }
            }
            catch (Exception)
            {
            }
            #endregion
           
            #region Update digital inputs / outputs

            // Input functions take the mapping-table path when mapping parameters are available,
            // and the per-switch objects otherwise.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                #region Positive Limit
                // Each input function is written only when its review row exists and is active.
                ReviewParameterInfo positiveSwitchParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Positive Switch");
                if (positiveSwitchParameterInfo != null)
                {
                    // An inactive row leaves both the drive and ConfigHelperSync unchanged for
                    // this function.
                    if (positiveSwitchParameterInfo.IsActive == true)
                    {
                        // A GPI can carry only one function, so moving a function to another GPI
                        // needs two writes. Example: original 3 and new 5 first write
                        // PositiveLimit to 0x2A10:0x5, then write None to 0x2A10:0x3. With
                        // original 3 and new 3 nothing is reset, and with original 0 nothing is
                        // reset either.
                        bool bSetBackToNone = false;

                        // The original comes from the drive model and the target from the edited
                        // model, both turned into 1-based input indexes.
                        byte u8ValueOriginal = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelperSync.IOSettings.PositiveSwitch);
                        byte u8ValueToWrite = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.PositiveSwitch);
                        // Truth table: an original of 0 gives false for any target; a nonzero
                        // original equal to the target gives false; a different nonzero target, or
                        // a target of 0, gives true.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        // An index of 0 means "no input", so no mapping is written for it. In that
                        // case the else branch decides whether the old GPI is reset to None.
                        if (u8ValueToWrite != 0)
                        {
                            // The target GPI's entry is taken from the dictionary by its unpadded
                            // hex subindex, as in the read steps.
                            MCObject positiveLimitObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueToWrite.ToString("X"));
                            // The function code is written as its decimal number.
                            positiveLimitObject.Value = ((UInt16)GPIMappingParameter.PositiveLimit).ToString();
                            // The result goes into ret whether or not a reset follows.
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(positiveLimitObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            // This only narrows the reset: the old GPI is released only when both
                            // mapping checks hold.
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueToWrite)) == 0
                                && SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueOriginal) == GPIMappingParameter.None;
                        }

                        // The reset comes after the new mapping is written. The old GPI is
                        // therefore released only once the function has a new owner.
                        if(bSetBackToNone)
                        {
                            // The old GPI's entry receives GPIMappingParameter.None as decimal
                            // text.
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPIMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }

                        // With mapping parameters the sync side is set from the model, not read
                        // back from the drive. The non-mapping branch below takes the confirmed
                        // SyncValue instead.
                        _motionController.ConfigHelperSync.IOSettings.PositiveSwitch = _motionController.ConfigHelper.IOSettings.PositiveSwitch;
                    }

                }
                #endregion


                #region Negative Limit
                ReviewParameterInfo negativeSwitchParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Negative Switch");
                if (negativeSwitchParameterInfo != null)
                {
                    if (negativeSwitchParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelperSync.IOSettings.NegativeSwitch);
                        byte u8ValueToWrite = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.NegativeSwitch);
                        // Example: original 2 and target 0 start as true. The else branch below
                        // then decides whether GPI 2 is released.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            
                            MCObject negativeLimitObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueToWrite.ToString("X"));
                            negativeLimitObject.Value = ((UInt16)GPIMappingParameter.NegativeLimit).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(negativeLimitObject);


                            ret.Add(mioresult1);
                        }
                        else
                        {
                            // Here u8ValueToWrite is 0, so the first call asks about input 0 and
                            // the second about the original input.
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueOriginal) == GPIMappingParameter.None;
                        }

                        
                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPIMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);


                            ret.Add(mioresult1);
                        }

                        

                        // The drive model now mirrors the edited negative switch, whatever the
                        // writes returned.
                        _motionController.ConfigHelperSync.IOSettings.NegativeSwitch = _motionController.ConfigHelper.IOSettings.NegativeSwitch;
                    }

                }
                #endregion


                #region Home Limit
                ReviewParameterInfo homeSwitchParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Home Switch");
                if (homeSwitchParameterInfo != null)
                {
                    if (homeSwitchParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelperSync.IOSettings.HomeSwitch);
                        byte u8ValueToWrite = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.HomeSwitch);
                        // Example: original 0 and target 4 write HomeLimit to 0x2A10:0x4 and reset
                        // nothing.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject homeLimitObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueToWrite.ToString("X"));
                            homeLimitObject.Value = ((UInt16)GPIMappingParameter.HomeLimit).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(homeLimitObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueOriginal) == GPIMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPIMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }
                        

                        // As for the other switches, the sync side is copied from the edited
                        // model.
                        _motionController.ConfigHelperSync.IOSettings.HomeSwitch = _motionController.ConfigHelper.IOSettings.HomeSwitch;
                    }

                }
                #endregion


                #region Enable Signal
                // The "Motor Enable" row exists in the review list only when mapping parameters
                // are available, which matches this branch.
                ReviewParameterInfo enableSignalParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Motor Enable");
                if (enableSignalParameterInfo != null)
                {
                    if (enableSignalParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelperSync.IOSettings.EnableSignal);
                        byte u8ValueToWrite = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.EnableSignal);
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject enableSignalObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueToWrite.ToString("X"));
                            // EnableDisable is the function code written for the "Motor Enable"
                            // row.
                            enableSignalObject.Value = ((UInt16)GPIMappingParameter.EnableDisable).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(enableSignalObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueOriginal) == GPIMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPIMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }
                                                

                        _motionController.ConfigHelperSync.IOSettings.EnableSignal = _motionController.ConfigHelper.IOSettings.EnableSignal;
                    }

                }
                #endregion


                #region Fault Reset
                ReviewParameterInfo faultResetParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Fault Reset");
                if (faultResetParameterInfo != null)
                {
                    if (faultResetParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelperSync.IOSettings.FaultReset);
                        byte u8ValueToWrite = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.FaultReset);
                        // Fault reset uses the same rule for releasing its old GPI.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject faultResetObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueToWrite.ToString("X"));
                            faultResetObject.Value = ((UInt16)GPIMappingParameter.FaultReset).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(faultResetObject);


                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueOriginal) == GPIMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPIMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }
                         

                        _motionController.ConfigHelperSync.IOSettings.FaultReset = _motionController.ConfigHelper.IOSettings.FaultReset;
                    }

                }
                #endregion


                #region PWM Capture
                // PWM Capture follows the same steps. Its row is created in
                // GetFriendlyCategoryInfo in both branches.
                ReviewParameterInfo pwmCaptureParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "PWM Capture");
                if (pwmCaptureParameterInfo != null)
                {
                    if (pwmCaptureParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelperSync.IOSettings.PWMCapture);
                        byte u8ValueToWrite = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.PWMCapture);
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject pwmCaptureObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueToWrite.ToString("X"));
                            pwmCaptureObject.Value = ((UInt16)GPIMappingParameter.PWMCapture).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(pwmCaptureObject);


                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPIMappingParameterForDigitalInput(_motionController, u8ValueOriginal) == GPIMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A10", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPIMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }


                        // After this block, all six input functions whose rows were active mirror
                        // the edited model on the drive side.
                        _motionController.ConfigHelperSync.IOSettings.PWMCapture = _motionController.ConfigHelper.IOSettings.PWMCapture;
                    }

                }
                #endregion
            }
            else
            {
                #region Digital Positive switch
                // In this branch only the three switch rows are written, because their objects are
                // the only per-switch objects cached.
                ReviewParameterInfo positiveSwitchParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Positive Switch");
                if (positiveSwitchParameterInfo != null)
                {
                    if (positiveSwitchParameterInfo.IsActive == true)
                    {
                        if (_positiveSwitchObject != null)
                        {
                            // Without mapping parameters, the input index itself is the value,
                            // written as "0x" plus hex.
                            byte PosSwitchIndex = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.PositiveSwitch);
                            // Example: input index 10 is written as "0xA", and index 0 is written
                            // as "0x0".
                            _positiveSwitchObject.Value = "0x" + PosSwitchIndex.ToString("X");
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_positiveSwitchObject);
                            // The sync side takes the confirmed SyncValue rather than the model
                            // value.
                            byte mcPositiveLimitSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.PositiveSwitch = SettingsIO.GetSwitchValueFromIndex(mcPositiveLimitSync);

                            ret.Add(mioresult1);
                        }
                    }

                }
                #endregion


                #region Digital Negative switch
                ReviewParameterInfo negativeSwitchParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Negative Switch");
                if (negativeSwitchParameterInfo != null)
                {
                    if (negativeSwitchParameterInfo.IsActive == true)
                    {
                        if (_negativeSwitchObject != null)
                        {
                            // The negative switch index is written in the same "0x" form.
                            byte NegSwitchIndex = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.NegativeSwitch);
                            _negativeSwitchObject.Value = "0x" + NegSwitchIndex.ToString("X");
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_negativeSwitchObject);
                            byte mcNegativeLimitSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.NegativeSwitch = SettingsIO.GetSwitchValueFromIndex(mcNegativeLimitSync);

                            ret.Add(mioresult1);
                        }
                    }

                }
                #endregion


                #region Digital Home Limit
                ReviewParameterInfo homeSwitchParameterInfo = reviewValues.FirstOrDefault(value => value.Name == "Home Switch");
                if (homeSwitchParameterInfo != null)
                {
                    if (homeSwitchParameterInfo.IsActive == true)
                    {
                        if (_homeSwitchObject != null)
                        {
                            // The home switch index is written in the same "0x" form.
                            byte HomeSwitchIndex = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.HomeSwitch);
                            _homeSwitchObject.Value = "0x" + HomeSwitchIndex.ToString("X");
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_homeSwitchObject);
                            byte mcHomeSwitchSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.HomeSwitch = SettingsIO.GetSwitchValueFromIndex(mcHomeSwitchSync);
                            
                            ret.Add(mioresult1);
                        }
                    }

                }
                #endregion
            }

            // Output functions follow the same mapping or dedicated-object split as the inputs.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                #region Brake output
                // Output rows are found through the FRIENDLY_TEXT constants, which
                // GetFriendlyCategoryInfo also uses as row names.
                ReviewParameterInfo brakeParameterInfo = reviewValues.FirstOrDefault(value => value.Name == BRAKE_OUTPUT_FRIENDLY_TEXT);
                if (brakeParameterInfo != null)
                {
                    if (brakeParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        // GetValueFromOutput gives the 1-based output number, with 0 meaning no
                        // output.
                        byte u8ValueOriginal = SettingsIO.GetValueFromOutput(_motionController.ConfigHelperSync.IOSettings.Brake);
                        byte u8ValueToWrite = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Brake);
                        // This follows the same two-write rule as the input functions, but on the
                        // 0x2A11 GPO table. Example: Brake moving from output 2 to output 4 writes
                        // Brake to 0x2A11:0x4, then None to 0x2A11:0x2.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject brakeIOObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueToWrite.ToString("X"));
                            // The Brake function code is written as decimal text into the target
                            // GPO entry.
                            brakeIOObject.Value = ((UInt16)GPOMappingParameter.Brake).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(brakeIOObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            // With a target of 0, the old GPO is released only when both mapping
                            // checks hold.
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueOriginal) == GPOMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPOMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }

                        
                        // The drive-side brake is copied from the edited model, as for the input
                        // functions.
                        _motionController.ConfigHelperSync.IOSettings.Brake = _motionController.ConfigHelper.IOSettings.Brake;
                    }

                }
                #endregion

                #region Shunt output
                ReviewParameterInfo shuntParameterInfo = reviewValues.FirstOrDefault(value => value.Name == SHUNT_OUTPUT_FRIENDLY_TEXT);
                if (shuntParameterInfo != null)
                {
                    if (shuntParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetValueFromOutput(_motionController.ConfigHelperSync.IOSettings.Shunt);
                        byte u8ValueToWrite = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Shunt);
                        // Shunt uses the same rule for releasing its old GPO on the 0x2A11 table.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject shuntIOObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueToWrite.ToString("X"));
                            shuntIOObject.Value = ((UInt16)GPOMappingParameter.Shunt).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(shuntIOObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueOriginal) == GPOMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPOMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }


                        _motionController.ConfigHelperSync.IOSettings.Shunt = _motionController.ConfigHelper.IOSettings.Shunt;
                    }

                }
                #endregion


                #region Health output
                ReviewParameterInfo health0utputParameterInfo = reviewValues.FirstOrDefault(value => value.Name == HEALTH_OUTPUT_FRIENDLY_TEXT);
                if (health0utputParameterInfo != null)
                {
                    if (health0utputParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetValueFromOutput(_motionController.ConfigHelperSync.IOSettings.Health);
                        byte u8ValueToWrite = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Health);
                        // Health on the mapping path does not touch IsHealthActive. Only the GPO
                        // entries change.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject health0UtputObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueToWrite.ToString("X"));
                            health0UtputObject.Value = ((UInt16)GPOMappingParameter.Health).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(health0UtputObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueOriginal) == GPOMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPOMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }
                        

                        _motionController.ConfigHelperSync.IOSettings.Health = _motionController.ConfigHelper.IOSettings.Health;                        
                    }

                }
                #endregion
                

                #region Internal Generator output
                ReviewParameterInfo internalGeneratorParameterInfo = reviewValues.FirstOrDefault(value => value.Name == INTERNAL_GENERATOR_OUTPUT_FRIENDLY_TEXT);
                if (internalGeneratorParameterInfo != null)
                {
                    if (internalGeneratorParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetValueFromOutput(_motionController.ConfigHelperSync.IOSettings.InternalGenerator);
                        byte u8ValueToWrite = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.InternalGenerator);
                        // Internal generator follows the same steps on its own GPO entries.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject internalGenOutputObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueToWrite.ToString("X"));
                            internalGenOutputObject.Value = ((UInt16)GPOMappingParameter.InternalGenerator).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(internalGenOutputObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueOriginal) == GPOMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPOMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }                          


                        _motionController.ConfigHelperSync.IOSettings.InternalGenerator = _motionController.ConfigHelper.IOSettings.InternalGenerator;
                    }
                }
                #endregion


                #region Internal Limit output
                ReviewParameterInfo internalLimitParameterInfo = reviewValues.FirstOrDefault(value => value.Name == INTERNAL_LIMIT_OUTPUT_FRIENDLY_TEXT);
                if (internalLimitParameterInfo != null)
                {
                    if (internalLimitParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetValueFromOutput(_motionController.ConfigHelperSync.IOSettings.InternalLimit);
                        byte u8ValueToWrite = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.InternalLimit);
                        // Internal limit is written only in this branch, matching where its review
                        // row exists.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject internalLimitOutputObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueToWrite.ToString("X"));
                            internalLimitOutputObject.Value = ((UInt16)GPOMappingParameter.InternalLimit).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(internalLimitOutputObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueOriginal) == GPOMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPOMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }
                        

                        _motionController.ConfigHelperSync.IOSettings.InternalLimit = _motionController.ConfigHelper.IOSettings.InternalLimit;
                    }
                }
                #endregion


                #region Target Reached 0utput
                ReviewParameterInfo targetReachedParameterInfo = reviewValues.FirstOrDefault(value => value.Name == TARGET_REACHED_OUTPUT_FRIENDLY_TEXT);
                if (targetReachedParameterInfo != null)
                {
                    if (targetReachedParameterInfo.IsActive == true)
                    {
                        bool bSetBackToNone = false;

                        byte u8ValueOriginal = SettingsIO.GetValueFromOutput(_motionController.ConfigHelperSync.IOSettings.TargetReached);
                        byte u8ValueToWrite = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.TargetReached);
                        // Target reached follows the same steps and is, like internal limit, only
                        // written in this branch.
                        bSetBackToNone = (u8ValueOriginal != u8ValueToWrite || u8ValueToWrite == 0) && u8ValueOriginal != 0;

                        if (u8ValueToWrite != 0)
                        {
                            MCObject targetReachedOutputObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueToWrite.ToString("X"));
                            targetReachedOutputObject.Value = ((UInt16)GPOMappingParameter.TargetReached).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(targetReachedOutputObject);

                            ret.Add(mioresult1);
                        }
                        else
                        {
                            bSetBackToNone = bSetBackToNone && (UInt16)(SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueToWrite)) == 0
                            && SettingsIO.GetGPOMappingParameterForDigitalOutput(_motionController, u8ValueOriginal) == GPOMappingParameter.None;
                        }

                        if (bSetBackToNone)
                        {
                            MCObject noneSwitchObject = _motionController.getObjectByIndex("0x2A11", "0x" + u8ValueOriginal.ToString("X"));
                            noneSwitchObject.Value = ((UInt16)GPOMappingParameter.None).ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(noneSwitchObject);

                            ret.Add(mioresult1);
                        }
                        

                        _motionController.ConfigHelperSync.IOSettings.TargetReached = _motionController.ConfigHelper.IOSettings.TargetReached;
                    }

                }
                #endregion
            }
            else
            {
                #region Brake output
                // This branch has write blocks for brake, health and internal generator, each
                // through its own object.
                ReviewParameterInfo brakeParameterInfo = reviewValues.FirstOrDefault(value => value.Name == BRAKE_OUTPUT_FRIENDLY_TEXT);
                if (brakeParameterInfo != null)
                {
                    if (brakeParameterInfo.IsActive == true)
                    {
                        if (_brakeOutputObject != null)
                        {
                            byte brakeIndex = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Brake);
                            // Example: brake on output 2 is written as "0x2".
                            _brakeOutputObject.Value = "0x" + brakeIndex.ToString("X");
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_brakeOutputObject);
                            // The drive-side brake comes from the confirmed SyncValue of this
                            // write.
                            byte mcBrakeOutputSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.Brake = SettingsIO.GetOutputByValue(mcBrakeOutputSync);


                            ret.Add(mioresult1);
                        }
                    }
                }
                #endregion

                #region Health output
                ReviewParameterInfo health0utputParameterInfo = reviewValues.FirstOrDefault(value => value.Name == HEALTH_OUTPUT_FRIENDLY_TEXT);
                if (health0utputParameterInfo != null)
                {
                    if (health0utputParameterInfo.IsActive == true)
                    {
                        // The availability flag and the health output index are written in two
                        // separate exchanges, each one only when its object exists.
                        if (_healthAvailableObject != null)
                        {
                            // IsHealthActive is recomputed from the Health choice here and
                            // overrides what it held before: it is true only when Health is
                            // "None".
                            if (_motionController.ConfigHelper.IOSettings.Health == "None")
                            {
                                _motionController.ConfigHelper.IOSettings.IsHealthActive = true;
                            }
                            else
                            {
                                _motionController.ConfigHelper.IOSettings.IsHealthActive = false;
                            }

                            // The availability flag is written before the output index, and each
                            // write takes its own confirmed SyncValue.
                            byte isActive = SettingsIO.GetIsActiveValue(_motionController.ConfigHelper.IOSettings.IsHealthActive);
                            // The flag is written in "0x" plus hex form, like the output indexes.
                            _healthAvailableObject.Value = "0x" + isActive.ToString("X");
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_healthAvailableObject);
                            byte mcHealthAvailableSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.IsHealthActive = SettingsIO.GetActiveByValue(mcHealthAvailableSync);

                            ret.Add(mioresult1);
                        }

                        if (_healthOutputObject != null)
                        {
                            // The health output index is written as "0x" plus hex.
                            byte healthIndex = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Health);
                            // Example: health on output 3 is written as "0x3".
                            _healthOutputObject.Value = "0x" + healthIndex.ToString("X");
                            MCObjectIOResult mioresult = _motionController.writeMCObjectToNetworkConfirmed(_healthOutputObject);
                            byte mcHealthOutputSync = DataConverter.getNumericValueU8(mioresult.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.Health = SettingsIO.GetOutputByValue(mcHealthOutputSync);

                            ret.Add(mioresult);
                        }
                    }

                }
                #endregion


                #region Internal Generator output
                ReviewParameterInfo internalGeneratorParameterInfo = reviewValues.FirstOrDefault(value => value.Name == INTERNAL_GENERATOR_OUTPUT_FRIENDLY_TEXT);
                if (internalGeneratorParameterInfo != null)
                {
                    if (internalGeneratorParameterInfo.IsActive == true)
                    {
                        if (_internalGeneratorOutputObject != null)
                        {
                            // The internal generator output index is written to 0x2436 subindex 4
                            // in the same "0x" form.
                            byte internalGeneratorOutputIndex = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.InternalGenerator);
                            _internalGeneratorOutputObject.Value = "0x" + internalGeneratorOutputIndex.ToString("X");
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_internalGeneratorOutputObject);
                            byte mcInternalGenSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.InternalGenerator = SettingsIO.GetOutputByValue(mcInternalGenSync);


                            ret.Add(mioresult1);
                        }
                    }
                }
                #endregion
            }
            #endregion


            #region Automatic analog output


            // Automatic analog output values are written only when the drive supports configuring
            // them.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureAutomaticAnalogOutput)
            {
                #region Automatic output enabled
                // The review row names come from ResourceTexts, the same texts used to create
                // these rows in GetFriendlyCategoryInfo.
                ReviewParameterInfo autoOutputEnabledParameterInfo = reviewValues.FirstOrDefault(value => value.Name == ResourceTexts.IOSettingsReviewAutomaticOutputEnabledText);
                // A missing or inactive row leaves this value unwritten.
                if (autoOutputEnabledParameterInfo != null)
                {
                    if (autoOutputEnabledParameterInfo.IsActive == true)
                    {
                        if (_autoAnalogOutputIsEnabledObject != null)
                        {
                            // GetValueFromEnabledAutoOuput turns the edited choice back into the
                            // byte form that was read.
                            byte autoOutputIndex = SettingsIO.GetValueFromEnabledAutoOuput(_motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled);
                            // This value is written as decimal text, not in the "0x" form used for
                            // the output indexes.
                            _autoAnalogOutputIsEnabledObject.Value = autoOutputIndex.ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_autoAnalogOutputIsEnabledObject);
                            byte mcAutoAnalogOutputIsEnabledSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.AutomaticAOutputEnabled = SettingsIO.GetEnabledAutoOuputFromValue(mcAutoAnalogOutputIsEnabledSync);

                            ret.Add(mioresult1);
                        }
                    }
                }

                #endregion


                #region Source register
                ReviewParameterInfo sourceRegisterParameterInfo = reviewValues.FirstOrDefault(value => value.Name == ResourceTexts.IOSettingsReviewSourceRegisterText);
                if (sourceRegisterParameterInfo != null)
                {
                    if (sourceRegisterParameterInfo.IsActive == true)
                    {
                        if (_autoAnalogOutputSourceRegisterObject != null)
                        {
                            // The source register is written as the decimal number of the selected
                            // register.
                            var index = SettingsIO.GetValueFromSourceRegister(_motionController.ConfigHelper.IOSettings.SourceRegister);
                            // Example: a register number of 26 is written as "26".
                            _autoAnalogOutputSourceRegisterObject.Value = index.ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_autoAnalogOutputSourceRegisterObject);
                            // The confirmed value is decoded as signed 32-bit, the same way as in
                            // the read steps.
                            var mcSourceRegisterSync = DataConverter.getNumericValue32(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.SourceRegister = SettingsIO.GetSourceRegisterFromValue(_motionController, mcSourceRegisterSync);


                            ret.Add(mioresult1);
                        }
                    }
                }


                ReviewParameterInfo destinationOuputParameterInfo = reviewValues.FirstOrDefault(value => value.Name == ResourceTexts.IOSettingsReviewDestinationOutputText);
                if (destinationOuputParameterInfo != null)
                {
                    if (destinationOuputParameterInfo.IsActive == true)
                    {
                        if (_autoAnalogOutputDestinationOutputObject != null)
                        {
                            // The destination is turned back into a byte before it is written.
                            byte index = SettingsIO.GetValueFromDestinationOutput(_motionController.ConfigHelper.IOSettings.DestinationOutput);
                            // The destination output is written as decimal text.
                            _autoAnalogOutputDestinationOutputObject.Value = index.ToString();
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_autoAnalogOutputDestinationOutputObject);
                            // The drive side takes the destination resolved from the confirmed
                            // SyncValue.
                            byte mcDestinationOutputSync = DataConverter.getNumericValueU8(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.DestinationOutput = SettingsIO.GetDestinationOutputFromValue(_motionController, mcDestinationOutputSync);

                            ret.Add(mioresult1);
                        }
                    }
                }

                #endregion


                #region Max represented value
                ReviewParameterInfo maxRepresentedValueParameterInfo = reviewValues.FirstOrDefault(value => value.Name == ResourceTexts.IOSettingsReviewMaxRepresentedValueText);
                if (maxRepresentedValueParameterInfo != null)
                {
                    if (maxRepresentedValueParameterInfo.IsActive == true)
                    {
                        if (_autoAnalogOutputMaxRepresentedValueObject != null)
                        {
                            // Set through setObjectValue instead of assigning Value directly, then
                            // written with confirmation.
                            _motionController.setObjectValue(_autoAnalogOutputMaxRepresentedValueObject, _motionController.ConfigHelper.IOSettings.MaxRepresentedValue.ToString());
                            MCObjectIOResult mioresult1 = _motionController.writeMCObjectToNetworkConfirmed(_autoAnalogOutputMaxRepresentedValueObject);
                            // The drive side takes the confirmed maximum value as an unsigned
                            // number.
                            var mcRepresentedValueSync = DataConverter.getNumericValueU32(mioresult1.Object.SyncValue);
                            _motionController.ConfigHelperSync.IOSettings.MaxRepresentedValue = mcRepresentedValueSync;

                            ret.Add(mioresult1);
                        }
                    }
                }
                #endregion
            }
            #endregion
            // Every confirmed write from all groups is in ret, in the order the writes happened.
            return ret;
        }

        /// <summary>
        /// Gets the D outputs2 save.
        /// </summary>
        /// <param name="reviewValues">The review values.</param>
        /// <returns></returns>
        private ObservableCollection<IOTypeValue> getDOutputs2Save(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            // Builds one entry per edited output, in edited order, for GetValueFromDigitalIO to
            // serialize.
            ObservableCollection<IOTypeValue> collection = new ObservableCollection<IOTypeValue>();
            foreach (IOTypeValue io_value in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
            {
                // Rows are matched by Description. This must stay equal to the name used for
                // digital output rows in GetFriendlyCategoryInfo, or no output ever counts as
                // active.
                ReviewParameterInfo rpi = reviewValues.FirstOrDefault(value => value.Name == io_value.Description);

                // A missing review row leads to the same drive-side fallback as an inactive one.
                if (rpi != null)
                {
                    if (rpi.IsActive == true)
                    {
                        // A new IOTypeValue is built from the row, so the returned collection does
                        // not share row objects with the edited model.
                        IOTypeValue temp = new IOTypeValue(io_value);
                        collection.Add(temp);

                        continue;
                    }
                }

                // Inactive or missing review rows fall back to the sync output with the same
                // Description. The written word then keeps the drive's state for that output.
                IOTypeValue temp1 = new IOTypeValue(_motionController.ConfigHelperSync.IOSettings.DigitalOutputs.FirstOrDefault(value => value.Description == io_value.Description));
                // The entry is built from the drive output, so the serialized word carries its
                // confirmed state for this position.
                collection.Add(temp1);
            }

            // The caller only serializes the collection, and the edited model's rows are not
            // changed.
            return collection;
        }

        /// <summary>
        /// Updates the dictionary from model.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            #region Update analog inputs
            // Analog inputs use the same two-digit subindex rule as the analog outputs. Example:
            // index 3 gives 0x2a03:"0x03".
            foreach (IOTypeValue io_value in _motionController.ConfigHelper.IOSettings.AnalogInputs)
            {
                // No writeMCObjectToNetworkConfirmed call appears in this method. Every value goes
                // through setObjectValue.
                if (io_value.Index < 16)
                {
                    // Example: index 12 gives "0x0C" and index 17 gives "0x11".
                    _motionController.setObjectValue("0x2a03", "0x0" + io_value.Index.ToString("X"), io_value.Value.ToString());
                }
                else
                {
                    _motionController.setObjectValue("0x2a03", "0x" + io_value.Index.ToString("X"), io_value.Value.ToString());
                }
            }
            #endregion


            #region Update analog outputs
            // Analog outputs are written to the dictionary only when the count object exists.
            if (_analogOutputNumberObject != null)
            {
                // Each output value is stored as decimal text under its own subindex of 0x2a04.
                foreach (IOTypeValue io_value in _motionController.ConfigHelper.IOSettings.AnalogOutputs)
                {
                    if (io_value.Index < 16)
                    {
                        _motionController.setObjectValue("0x2a04", "0x0" + io_value.Index.ToString("X"), io_value.Value.ToString());
                    }
                    else
                    {
                        _motionController.setObjectValue("0x2a04", "0x" + io_value.Index.ToString("X"), io_value.Value.ToString());
                    }
                }
            }
            #endregion


            #region Update digital inputs
            // Input states are serialized by the same GetValueFromDigitalIO that is used for the
            // outputs.
            if (_digitalInputValuesObject != null)
            {
                _motionController.setObjectValue(_digitalInputValuesObject, SettingsIO.GetValueFromDigitalIO(_motionController.ConfigHelper.IOSettings.DigitalInputs));
            }
            #endregion


            #region Update digital inputs polarity
            // The current Value is parsed as a 16-bit number and passed in along with the rows.
            if (_digitalInputsPolarityObject != null)
            {
                // The new polarity is computed from the input rows together with the object's
                // current value.
                _motionController.setObjectValue(_digitalInputsPolarityObject, "0x" + SettingsIO.GetDigitalInputsPolarity(_motionController.ConfigHelper.IOSettings.DigitalInputs, DataConverter.getNumericValueU16(_digitalInputsPolarityObject.Value)).ToString("X"));
            }
            #endregion


            #region Update digital outputs
            // The delegate is cleared on every output row, and nothing in this method sets it
            // again.
            foreach (IOTypeValue digitalOutput in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
            {
                digitalOutput.DOUpdateDelegate = null;
            }
            // The values object takes the output states and the mask object takes the output mask.
            string digitalOutputsValues = SettingsIO.GetValueFromDigitalIO(_motionController.ConfigHelper.IOSettings.DigitalOutputs);
            // The values text is computed even when the object is missing, and it is then not
            // used.
            if (_digitalOutputValuesObject != null)
            {
                _motionController.setObjectValue(_digitalOutputValuesObject, digitalOutputsValues);
            }
            if (_digitalOutputMaskObject != null)
            {
                // The mask text comes from the same edited rows as the values.
                _motionController.setObjectValue(_digitalOutputMaskObject, SettingsIO.GetMaskFromDigitalIO(_motionController.ConfigHelper.IOSettings.DigitalOutputs));
            }
            #endregion


            #region Update digital outputs polarity
            if (_digitalOutputsPolarityObject != null)
            {
                // GetDigitalOutputsPolarity also receives _motionController, unlike the input
                // version, and its result is stored in "0x" plus hex form.
                _motionController.setObjectValue(_digitalOutputsPolarityObject, "0x" + SettingsIO.GetDigitalOutputsPolarity(_motionController, _motionController.ConfigHelper.IOSettings.DigitalOutputs, DataConverter.getNumericValueU16(_digitalOutputsPolarityObject.Value)).ToString("X"));
            }
            #endregion


            #region Update digital inputs and outputs

            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // Only the GPI table's count object is checked. Each entry object is looked up by
                // subindex below.
                if (_gpiMappingParameterObject != null)
                {
                    // This collects every GPI that received a function, so the loop below leaves
                    // those GPIs alone.
                    List<byte> associatedGPIOs = new List<byte>();
                    byte u8AssociatedGpio = 0;

                    #region Update digital inputs 

                    UInt16 u16Value = 0;

                    // Example: PositiveSwitch on input 2 stores PositiveLimit's number at
                    // 0x2A10:0x2 and records 2 as used.
                    u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.PositiveSwitch);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPIMappingParameter.PositiveLimit;
                        // The function code is stored as decimal text.
                        _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());

                        // A GPI can be added twice when two functions share it. Contains still
                        // finds it.
                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.NegativeSwitch);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPIMappingParameter.NegativeLimit;
                        _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.HomeSwitch);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPIMappingParameter.HomeLimit;
                        _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    // Functions are stored in this order: positive, negative, home, PWM capture,
                    // enable, fault reset. If two share a GPI, the later one is the value left in
                    // the dictionary.
                    u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.PWMCapture);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPIMappingParameter.PWMCapture;
                        _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.EnableSignal);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPIMappingParameter.EnableDisable;
                        _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }
                    
                    u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.FaultReset);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPIMappingParameter.FaultReset;
                        _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    // Every listed input whose GPI has no function gets None. Example: positive on
                    // 1 and home on 3, with inputs 1 to 4, sets GPIs 2 and 4 to None.
                    foreach(var digitalInput in _motionController.ConfigHelper.IOSettings.DigitalInputs)
                    {
                        // Each input's own GPI number comes from its Name through
                        // GetIndexFromSwitchValue.
                        u8AssociatedGpio = SettingsIO.GetIndexFromSwitchValue(digitalInput.Name);
                        // Contains skips GPIs that received a function above, so this loop never
                        // overwrites a function with None.
                        if (!associatedGPIOs.Contains(u8AssociatedGpio))
                        {
                            MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A10", "0x" + u8AssociatedGpio.ToString("X"));

                            u16Value = (UInt16)GPIMappingParameter.None;
                            _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());
                        }
                    }

                    #endregion
                }
            }
            else
            {
                #region Positive switch
                // Without mapping parameters, the switch index is stored directly as "0x" plus
                // hex.
                if (_positiveSwitchObject != null)
                {
                    // The index is stored in "0x" plus hex form, for example "0x3" for input 3.
                    byte posLimIn = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.PositiveSwitch);
                    _motionController.setObjectValue(_positiveSwitchObject, "0x" + posLimIn.ToString("X"));
                }
                #endregion


                #region Negative switch
                if (_negativeSwitchObject != null)
                {
                    byte negSwitchIn = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.NegativeSwitch);
                    _motionController.setObjectValue(_negativeSwitchObject, "0x" + negSwitchIn.ToString("X"));
                }
                #endregion


                #region Home limit
                if (_homeSwitchObject != null)
                {
                    byte homeSwitchIn = SettingsIO.GetIndexFromSwitchValue(_motionController.ConfigHelper.IOSettings.HomeSwitch);
                    _motionController.setObjectValue(_homeSwitchObject, "0x" + homeSwitchIn.ToString("X"));
                }
                #endregion
            }


            // Outputs choose their path by the same flag as the inputs above.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // Only the GPO table's count object is checked. Each entry object is looked up by
                // subindex.
                if (_gpoMappingParameterObject != null)
                {
                    // This collects the GPOs that received an output function.
                    List<byte> associatedGPIOs = new List<byte>();
                    byte u8AssociatedGpio = 0;

                    #region Update digital outputs 

                    UInt16 u16Value = 0;

                    // Output functions use GetValueFromOutput to get the GPO number, with 0
                    // meaning no output.
                    u8AssociatedGpio = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Brake);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPOMappingParameter.Brake;
                        _motionController.setObjectValue(gpoMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Shunt);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPOMappingParameter.Shunt;
                        _motionController.setObjectValue(gpoMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Health);
                    // Health is stored like the other functions. IsHealthActive is not touched in
                    // this branch.
                    if (u8AssociatedGpio != 0 )
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPOMappingParameter.Health;
                        _motionController.setObjectValue(gpoMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.InternalGenerator);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPOMappingParameter.InternalGenerator;
                        _motionController.setObjectValue(gpoMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    u8AssociatedGpio = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.InternalLimit);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPOMappingParameter.InternalLimit;
                        _motionController.setObjectValue(gpoMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }

                    // The order is brake, shunt, health, internal generator, internal limit,
                    // target reached. A later function on the same GPO overwrites an earlier one.
                    u8AssociatedGpio = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.TargetReached);
                    if (u8AssociatedGpio != 0)
                    {
                        MCObject gpoMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                        u16Value = (UInt16)GPOMappingParameter.TargetReached;
                        _motionController.setObjectValue(gpoMappingParameter, u16Value.ToString());

                        associatedGPIOs.Add(u8AssociatedGpio);
                    }
                    
                    // Every output whose GPO carries no function is set to None in the 0x2A11
                    // table.
                    foreach (var digitalOutput in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
                    {
                        // Each output's own GPO number comes from its Name through
                        // GetValueFromOutput.
                        u8AssociatedGpio = SettingsIO.GetValueFromOutput(digitalOutput.Name);
                        // GPOs that carry a function are skipped, so only free outputs receive
                        // None.
                        if (!associatedGPIOs.Contains(u8AssociatedGpio))
                        {
                            MCObject gpiMappingParameter = _motionController.getObjectByIndex("0x2A11", "0x" + u8AssociatedGpio.ToString("X"));

                            u16Value = (UInt16)GPOMappingParameter.None;
                            _motionController.setObjectValue(gpiMappingParameter, u16Value.ToString());
                        }
                    }

                    #endregion
                }
            }
            else
            {
                #region Brake output
                if (_brakeOutputObject != null)
                {
                    // The brake output number is stored in "0x" plus hex form.
                    byte brakeIndex = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Brake);
                    _motionController.setObjectValue(_brakeOutputObject, "0x" + brakeIndex.ToString("X"));
                }
                #endregion


                #region Health output
                // IsHealthActive in the edited model is overwritten here before the flag is
                // stored.
                if (_healthAvailableObject != null)
                {
                    // The same rule as when writing to the drive: health available is true only
                    // when Health is "None".
                    if (_motionController.ConfigHelper.IOSettings.Health == "None")
                    {
                        _motionController.ConfigHelper.IOSettings.IsHealthActive = true;
                    }
                    else
                    {
                        _motionController.ConfigHelper.IOSettings.IsHealthActive = false;
                    }

                    // GetIsActiveValue turns the flag into the byte stored in "0x" plus hex form.
                    byte isActive = SettingsIO.GetIsActiveValue(_motionController.ConfigHelper.IOSettings.IsHealthActive);
                    _motionController.setObjectValue(_healthAvailableObject, "0x" + isActive.ToString("X"));
                }


                if (_healthOutputObject != null)
                {
                    // The health output number is stored in the same form as the brake.
                    byte healthIndex = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.Health);
                    _motionController.setObjectValue(_healthOutputObject, "0x" + healthIndex.ToString("X"));
                }
                #endregion


                #region Internal Generator output
                if (_internalGeneratorOutputObject != null)
                {
                    // The internal generator output number goes to 0x2436 subindex 4.
                    byte internalGeneratorOutputIndex = SettingsIO.GetValueFromOutput(_motionController.ConfigHelper.IOSettings.InternalGenerator);
                    _motionController.setObjectValue(_internalGeneratorOutputObject, "0x" + internalGeneratorOutputIndex.ToString("X"));
                }
                #endregion
            }
            #endregion


            #region Update automatic analog ouput
            // Each automatic output value goes to the dictionary whenever its object exists,
            // whether or not configuration is supported.
            if (_autoAnalogOutputIsEnabledObject != null)
            {
                // Enabled, source register and destination are stored as decimal text, while the
                // switch and output indexes above use the "0x" form.
                _motionController.setObjectValue(_autoAnalogOutputIsEnabledObject, SettingsIO.GetValueFromEnabledAutoOuput(_motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled).ToString());
            }
            if (_autoAnalogOutputSourceRegisterObject != null)
            {
                // The source register number is stored as decimal text.
                _motionController.setObjectValue(_autoAnalogOutputSourceRegisterObject, SettingsIO.GetValueFromSourceRegister(_motionController.ConfigHelper.IOSettings.SourceRegister).ToString());
            }
            if (_autoAnalogOutputDestinationOutputObject != null)
            {
                _motionController.setObjectValue(_autoAnalogOutputDestinationOutputObject, SettingsIO.GetValueFromDestinationOutput(_motionController.ConfigHelper.IOSettings.DestinationOutput).ToString());
            }
            // The maximum represented value is stored as decimal text, as written to the drive.
            if (_autoAnalogOutputMaxRepresentedValueObject != null)
            {
                _motionController.setObjectValue(_autoAnalogOutputMaxRepresentedValueObject, _motionController.ConfigHelper.IOSettings.MaxRepresentedValue.ToString());
            }
            #endregion
        }

        /// <summary>
        /// Updates the models from dictionary.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            // The dictionary already holds the values, so rebuilding the model is the same work as
            // a plain model update.
            UpdateModelFromMCObjects();
        }

        /// <summary>
        /// Gets the category text information.
        /// </summary>
        /// <returns></returns>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            // Rows are appended in a fixed order: analog outputs, input polarity, switch
            // functions, output states, output functions, then automatic output.
            ObservableCollection<ReviewParameterInfo> reviewInfo = new ObservableCollection<ReviewParameterInfo>();

            #region Create analog outputs text information
            // iIndex tracks the position in the drive list, so each analog row pairs with the
            // drive entry in the same position.
            int iIndex = 0;
            // Analog output rows are listed only when both sides have the same count; otherwise no
            // analog output row appears.
            if (_motionController.ConfigHelper.IOSettings.AnalogOutputs.Count == _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.Count)
            {
                // Each row is named by the output's Description. The write step instead looks rows
                // up by "Analog Output " plus Index.
                foreach(var analogOutput in _motionController.ConfigHelper.IOSettings.AnalogOutputs)
                {
                    // The arguments are name, drive value, edited value, units, and whether the
                    // two are equal.
                    reviewInfo.Add(new ReviewParameterInfo(analogOutput.Description, _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.ElementAt(iIndex).Value.ToString(), analogOutput.Value.ToString(), analogOutput.Units, _motionController.ConfigHelperSync.IOSettings.AnalogOutputs.ElementAt(iIndex).Value == analogOutput.Value));
                    iIndex++;
                }
            }
            #endregion


            #region Create digital inputs polarity text information
            // Polarity rows are created only when input polarity can be configured, in the same
            // way AreNotSynchedValues compares it.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureDigitalInputsPolarity)
            {
                iIndex = 0;
                // The input rows carry the input Description as their name. No write block looks
                // these rows up.
                foreach (var digitalInput in _motionController.ConfigHelper.IOSettings.DigitalInputs)
                {
                    string sValue = "";
                    if (digitalInput.ActiveHighPolarity)
                    {
                        sValue = "Active high";
                    }
                    else
                    {
                        sValue = "Active low";
                    }

                    string sValueSync = "";
                    foreach (var digitalInputSync in _motionController.ConfigHelperSync.IOSettings.DigitalInputs)
                    {
                        if (digitalInputSync.Description == digitalInput.Description)
                        {
                            if (digitalInputSync.ActiveHighPolarity)
                            {
                                sValueSync = "Active high";
                            }
                            else
                            {
                                sValueSync = "Active low";
                            }
                            break;
                        }
                    }

                    // The input Description is the row name. The drive value is "" when no drive
                    // input has that Description.
                    reviewInfo.Add(new ReviewParameterInfo(digitalInput.Description, sValueSync, sValue, digitalInput.Units, sValueSync == sValue));
                    iIndex++;
                }
            }
            #endregion


            #region Create digital inputs / outputs text information
            // These row names are the keys WriteParametersToDrive looks up ("Positive Switch",
            // "Negative Switch", "Home Switch", "PWM Capture"), so the texts must match exactly.
            reviewInfo.Add(new ReviewParameterInfo("Positive Switch", _motionController.ConfigHelperSync.IOSettings.PositiveSwitch, _motionController.ConfigHelper.IOSettings.PositiveSwitch, "-", _motionController.ConfigHelperSync.IOSettings.PositiveSwitch == _motionController.ConfigHelper.IOSettings.PositiveSwitch));
            // Each switch row's drive and edited values are the switch strings themselves, and the
            // last argument says whether they are equal.
            reviewInfo.Add(new ReviewParameterInfo("Negative Switch", _motionController.ConfigHelperSync.IOSettings.NegativeSwitch, _motionController.ConfigHelper.IOSettings.NegativeSwitch, "-", _motionController.ConfigHelperSync.IOSettings.NegativeSwitch == _motionController.ConfigHelper.IOSettings.NegativeSwitch));
            reviewInfo.Add(new ReviewParameterInfo("Home Switch", _motionController.ConfigHelperSync.IOSettings.HomeSwitch, _motionController.ConfigHelper.IOSettings.HomeSwitch, "-", _motionController.ConfigHelperSync.IOSettings.HomeSwitch == _motionController.ConfigHelper.IOSettings.HomeSwitch));
            reviewInfo.Add(new ReviewParameterInfo("PWM Capture", _motionController.ConfigHelperSync.IOSettings.PWMCapture, _motionController.ConfigHelper.IOSettings.PWMCapture, "-", _motionController.ConfigHelperSync.IOSettings.PWMCapture == _motionController.ConfigHelper.IOSettings.PWMCapture));
            // "Motor Enable" and "Fault Reset" rows exist only with mapping parameters, so without
            // them those functions are never written.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                reviewInfo.Add(new ReviewParameterInfo("Motor Enable", _motionController.ConfigHelperSync.IOSettings.EnableSignal, _motionController.ConfigHelper.IOSettings.EnableSignal, "-", _motionController.ConfigHelperSync.IOSettings.EnableSignal == _motionController.ConfigHelper.IOSettings.EnableSignal));
                reviewInfo.Add(new ReviewParameterInfo("Fault Reset", _motionController.ConfigHelperSync.IOSettings.FaultReset, _motionController.ConfigHelper.IOSettings.FaultReset, "-", _motionController.ConfigHelperSync.IOSettings.FaultReset == _motionController.ConfigHelper.IOSettings.FaultReset));
            }

            iIndex = 0;
            // Each output row reads "ON" or "OFF", with a polarity suffix when polarity is
            // configurable, and the drive text is built the same way.
            foreach (var digitalOutput in _motionController.ConfigHelper.IOSettings.DigitalOutputs)
            {
                string sValue = "";
                if (digitalOutput.State)
                {
                    sValue = "ON";
                }
                else
                {
                    sValue = "OFF";
                }
                // The polarity suffix is added only when it can be configured. Example: "ON,
                // Active low".
                if (_motionController.ConfigHelper.IOSettings.CanConfigureDigitalOutputsPolarity)
                {
                    if (digitalOutput.ActiveHighPolarity)
                    {
                        sValue += ", Active high";
                    }
                    else
                    {
                        sValue += ", Active low";
                    }
                }


                // A drive output with no matching Description leaves "", so its row shows as
                // differing.
                string sValueSync = "";
                foreach (var digitalOutputSync in _motionController.ConfigHelperSync.IOSettings.DigitalOutputs)
                {
                    if (digitalOutputSync.Description == digitalOutput.Description)
                    {
                        if (digitalOutputSync.State)
                        {
                            sValueSync = "ON";
                        }
                        else
                        {
                            sValueSync = "OFF";
                        }

                        // Without configurable polarity, the drive text stops at "ON" or "OFF",
                        // matching the edited text.
                        if (!_motionController.ConfigHelper.IOSettings.CanConfigureDigitalOutputsPolarity)
                        {
                            // The break ends the search at the first Description match in every
                            // case.
                            break;
                        }

                        if (digitalOutputSync.ActiveHighPolarity)
                        {
                            sValueSync += ", Active high";
                            break;
                        }
                        else
                        {
                            sValueSync += ", Active low";
                            break;
                        }
                    }
                }


                // The Description used as the row name is what getDOutputs2Save searches for.
                reviewInfo.Add(new ReviewParameterInfo(digitalOutput.Description, sValueSync, sValue, digitalOutput.Units, sValueSync == sValue));
                iIndex++;
            }


            // The output row names come from the *_FRIENDLY_TEXT constants, which are the same
            // keys used by the write lookups.
            if (_motionController.ConfigHelper.IOSettings.IsAvailableGPIOMappingParameters)
            {
                // With mapping parameters, all six output function rows are listed with their
                // plain values.
                reviewInfo.Add(new ReviewParameterInfo(BRAKE_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Brake, _motionController.ConfigHelper.IOSettings.Brake, "-", _motionController.ConfigHelperSync.IOSettings.Brake == _motionController.ConfigHelper.IOSettings.Brake));
                reviewInfo.Add(new ReviewParameterInfo(SHUNT_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Shunt, _motionController.ConfigHelper.IOSettings.Shunt, "-", _motionController.ConfigHelperSync.IOSettings.Shunt == _motionController.ConfigHelper.IOSettings.Shunt));
                reviewInfo.Add(new ReviewParameterInfo(HEALTH_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Health, _motionController.ConfigHelper.IOSettings.Health, "-", _motionController.ConfigHelperSync.IOSettings.Health == _motionController.ConfigHelper.IOSettings.Health));
                reviewInfo.Add(new ReviewParameterInfo(INTERNAL_GENERATOR_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.InternalGenerator, _motionController.ConfigHelper.IOSettings.InternalGenerator, "-", _motionController.ConfigHelperSync.IOSettings.InternalGenerator == _motionController.ConfigHelper.IOSettings.InternalGenerator));
                reviewInfo.Add(new ReviewParameterInfo(INTERNAL_LIMIT_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.InternalLimit, _motionController.ConfigHelper.IOSettings.InternalLimit, "-", _motionController.ConfigHelperSync.IOSettings.InternalLimit == _motionController.ConfigHelper.IOSettings.InternalLimit));
                reviewInfo.Add(new ReviewParameterInfo(TARGET_REACHED_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.TargetReached, _motionController.ConfigHelper.IOSettings.TargetReached, "-", _motionController.ConfigHelperSync.IOSettings.TargetReached == _motionController.ConfigHelper.IOSettings.TargetReached));
            }
            else
            {
                // Without mapping parameters, a brake inactive on the drive shows "None" as the
                // drive value. An inactive edited brake shows "None" as the edited value.
                if (!_motionController.ConfigHelperSync.IOSettings.IsBrakeActive)
                {
                    // Example: the drive brake is inactive and the edited brake is output 2, so
                    // the row shows "None" against the output 2 value and counts as differing.
                    reviewInfo.Add(new ReviewParameterInfo(BRAKE_OUTPUT_FRIENDLY_TEXT, "None", _motionController.ConfigHelper.IOSettings.Brake, "-", "None" == _motionController.ConfigHelper.IOSettings.Brake));
                }
                else if (!_motionController.ConfigHelper.IOSettings.IsBrakeActive)
                {
                    // This case is reached only when the drive brake is active and the edited one
                    // is not.
                    reviewInfo.Add(new ReviewParameterInfo(BRAKE_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Brake, "None", "-", _motionController.ConfigHelperSync.IOSettings.Brake == "None"));
                }
                else
                {
                    reviewInfo.Add(new ReviewParameterInfo(BRAKE_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Brake, _motionController.ConfigHelper.IOSettings.Brake, "-", _motionController.ConfigHelperSync.IOSettings.Brake == _motionController.ConfigHelper.IOSettings.Brake));
                }
                
                // Shunt follows the same rule, using the IsShuntActive flags.
                if (!_motionController.ConfigHelperSync.IOSettings.IsShuntActive)
                {
                    // Example: the drive shunt is inactive and the edited shunt is "None", so the
                    // row shows "None" on both sides and counts as equal.
                    reviewInfo.Add(new ReviewParameterInfo(SHUNT_OUTPUT_FRIENDLY_TEXT, "None", _motionController.ConfigHelper.IOSettings.Shunt, "-", "None" == _motionController.ConfigHelper.IOSettings.Shunt));
                }
                else if (!_motionController.ConfigHelper.IOSettings.IsShuntActive)
                {
                    reviewInfo.Add(new ReviewParameterInfo(SHUNT_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Shunt, "None", "-", _motionController.ConfigHelperSync.IOSettings.Shunt == "None"));
                }
                else
                {
                    reviewInfo.Add(new ReviewParameterInfo(SHUNT_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Shunt, _motionController.ConfigHelper.IOSettings.Shunt, "-", _motionController.ConfigHelperSync.IOSettings.Shunt == _motionController.ConfigHelper.IOSettings.Shunt));
                }

                // The health row appears only when a health mode exists, so otherwise health is
                // never written in this branch.
                if (_motionController.ConfigHelper.IOSettings.HealthModeExists)
                {
                    // The health row takes the plain health values on both sides.
                    reviewInfo.Add(new ReviewParameterInfo(HEALTH_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.Health, _motionController.ConfigHelper.IOSettings.Health, "-", _motionController.ConfigHelperSync.IOSettings.Health == _motionController.ConfigHelper.IOSettings.Health));
                }
                // The internal generator row is always listed in this branch.
                reviewInfo.Add(new ReviewParameterInfo(INTERNAL_GENERATOR_OUTPUT_FRIENDLY_TEXT, _motionController.ConfigHelperSync.IOSettings.InternalGenerator, _motionController.ConfigHelper.IOSettings.InternalGenerator, "-", _motionController.ConfigHelperSync.IOSettings.InternalGenerator == _motionController.ConfigHelper.IOSettings.InternalGenerator));
            }


            
            // The automatic output rows exist only when the feature is configurable; the write
            // step finds them by the same resource texts.
            if (_motionController.ConfigHelper.IOSettings.CanConfigureAutomaticAnalogOutput)
            {
                // Each automatic output row uses ToString of its value for display and == for the
                // equality flag.
                reviewInfo.Add(new ReviewParameterInfo(ResourceTexts.IOSettingsReviewAutomaticOutputEnabledText, _motionController.ConfigHelperSync.IOSettings.AutomaticAOutputEnabled.ToString(), _motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled.ToString(), "-", _motionController.ConfigHelperSync.IOSettings.AutomaticAOutputEnabled == _motionController.ConfigHelper.IOSettings.AutomaticAOutputEnabled));
                reviewInfo.Add(new ReviewParameterInfo(ResourceTexts.IOSettingsReviewSourceRegisterText, _motionController.ConfigHelperSync.IOSettings.SourceRegister.ToString(), _motionController.ConfigHelper.IOSettings.SourceRegister.ToString(), "-", _motionController.ConfigHelperSync.IOSettings.SourceRegister == _motionController.ConfigHelper.IOSettings.SourceRegister));
                reviewInfo.Add(new ReviewParameterInfo(ResourceTexts.IOSettingsReviewDestinationOutputText, _motionController.ConfigHelperSync.IOSettings.DestinationOutput.ToString(), _motionController.ConfigHelper.IOSettings.DestinationOutput.ToString(), "-", _motionController.ConfigHelperSync.IOSettings.DestinationOutput == _motionController.ConfigHelper.IOSettings.DestinationOutput));
                reviewInfo.Add(new ReviewParameterInfo(ResourceTexts.IOSettingsReviewMaxRepresentedValueText, _motionController.ConfigHelperSync.IOSettings.MaxRepresentedValue.ToString(), _motionController.ConfigHelper.IOSettings.MaxRepresentedValue.ToString(), "-", _motionController.ConfigHelperSync.IOSettings.MaxRepresentedValue == _motionController.ConfigHelper.IOSettings.MaxRepresentedValue));
            }
            #endregion

            return reviewInfo;
        }

        /// <summary>
        /// Gets the resume text information.
        /// </summary>
        /// <returns></returns>
        protected override string GetResumeCategoryInfo()
        {
            // A null collection counts as 0 in the summary instead of failing.
            string resumeCategoryInfo = "Inputs/Outputs resume:\n\n";

            // Example: 2 analog inputs, 1 analog output, 8 digital inputs and 4 digital outputs
            // give four counted lines, the last ending in "= 4" with no trailing newline.
            resumeCategoryInfo += "Number of Analog Inputs = " + ((_motionController.ConfigHelper.IOSettings.AnalogInputs != null) ? _motionController.ConfigHelper.IOSettings.AnalogInputs.Count.ToString() : "0") + "\n";

            resumeCategoryInfo += "Number of Analog Outputs = " + ((_motionController.ConfigHelper.IOSettings.AnalogOutputs != null) ? _motionController.ConfigHelper.IOSettings.AnalogOutputs.Count.ToString() : "0") + "\n";

            resumeCategoryInfo += "Number of Digital Inputs = " + ((_motionController.ConfigHelper.IOSettings.DigitalInputs != null) ? _motionController.ConfigHelper.IOSettings.DigitalInputs.Count.ToString() : "0") + "\n";

            resumeCategoryInfo += "Number of Digital Outputs = " + ((_motionController.ConfigHelper.IOSettings.DigitalOutputs != null) ? _motionController.ConfigHelper.IOSettings.DigitalOutputs.Count.ToString() : "0");

            // Only the edited model's counts appear in the summary. ConfigHelperSync is not
            // consulted.
            return resumeCategoryInfo;
        }

        /// <summary>
        /// Gets the IOs motion parameters.
        /// </summary>
        /// <returns></returns>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            // Returns an empty collection, never null, so callers can enumerate it without
            // checking.
            return new ObservableCollection<ReviewParameterInfo>();
        }
        #endregion
    }
}
