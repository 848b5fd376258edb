/*
 * Takes a list of object errors, each carrying an index, subindex, name and a previously read
 * value, and decides which of those values can be written to equivalent objects on a connected
 * motion controller. The constructor takes the list from the main region's context and builds a
 * table pairing deprecated addresses with the object that must exist on the controller.
 * SetMotionController then flags each entry as mappable or not and sets its explanatory text. OK
 * runs MapValues, which rewrites general-purpose input and output function slots and copies brake
 * delays and renamed values onto the controller, then closes the window; Cancel only closes it. A
 * shared flag lets only the first of these commands act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using MCLocalization;
using Telerik.Windows.Controls;
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Newtonsoft.Json.Converters;
using MCManager.Views;
using MCLIB_NET;
using System.Windows;
using System.Collections.ObjectModel;
using System.Management;
using System.Xml.Serialization;

namespace MCManager.ViewModels
{
    /// <summary>
    /// Needs this order: the caller stores the error collection as the MainRegion context before
    /// construction, assigns Window, and calls SetMotionController before either command fires.
    /// </summary>
    public class ReadErrorsWindowViewModel
    {

        /// <summary>
        /// Index and subindex strings are in the 0x-prefixed hexadecimal form used by the error
        /// entries; every comparison with the list ignores case, so "0x2a05" also matches.
        /// </summary>
        private const String REGISTER_BRAKE_OPTIONS_INDEX = "0x2A05";
        private const String REGISTER_BRAKE_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED = "0x02";
        private const String REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_BEFORE_RELEASE_BRAKE_DEPRECATED = "0x03";
        /// <summary>
        /// The new before-release delay sits at subindex 0x02, the same address as the deprecated
        /// digital-output entry, so an error at 0x2A05/0x02 is read as an output number while the
        /// controller's 0x2A05/0x02 receives the old 0x03 delay.
        /// </summary>
        private const String REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_BEFORE_RELEASE_BRAKE_NEW = "0x02";
        private const String REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_AFTER_RELEASE_BRAKE_DEPRECATED = "0x04";
        private const String REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_AFTER_RELEASE_BRAKE_NEW = "0x03";
        private const String REGISTER_HEALTH_OPTIONS_INDEX = "0x2A09";
        private const String REGISTER_HEALTH_OPTIONS_SUBINDEX_AVAILABLE = "0x01";
        private const String REGISTER_HEALTH_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED = "0x02";
        private const String REGISTER_SWITCHES_CONFIGURATION_INDEX = "0x2A06";
        private const String REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_POSITIVE_SWITCH_INPUT = "0x01";
        private const String REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_NEGATIVE_SWITCH_INPUT = "0x02";
        private const String REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_HOME_SWITCH_INPUT = "0x03";
        private const String REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_INDEX = "0x2436";
        private const String REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_SUBINDEX_DIGITAL_OUTPUT_SIGNALING = "0x04";
        private const String REGISTER_ENABLE_DISABLE_INPUT_INDEX = "0x2A07";
        private const String REGISTER_ENABLE_DISABLE_INPUT_SUBINDEX_AVAILABLE = "0x01";
        /// <summary>
        /// MapValues reads subindex 0x00 of each mapping object as the number of inputs or outputs
        /// and writes function codes into subindexes 1 up to that number.
        /// </summary>
        private const String REGISTER_GPI_MAPPING_PARAMETER_INDEX = "0x2A10";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE = "0x00";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_1_FUNCTION = "0x01";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_2_FUNCTION = "0x02";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_3_FUNCTION = "0x03";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_4_FUNCTION = "0x04";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_5_FUNCTION = "0x05";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_6_FUNCTION = "0x06";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_7_FUNCTION = "0x07";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_GPI_8_FUNCTION = "0x08";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_HS_GPI_1_FUNCTION = "0x09";
        private const String REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_HS_GPI_2_FUNCTION = "0x0A";
        private const String REGISTER_GPO_MAPPING_PARAMETER_INDEX = "0x2A11";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE = "0x00";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_1_FUNCTION = "0x01";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_2_FUNCTION = "0x02";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_3_FUNCTION = "0x03";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_4_FUNCTION = "0x04";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_5_FUNCTION = "0x05";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_6_FUNCTION = "0x06";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_7_FUNCTION = "0x07";
        private const String REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_GPO_8_FUNCTION = "0x08";
        /// <summary>
        /// Shown to the user through ErrorInfo: the first for entries found in the pair table, the
        /// second for objects matched by their old name at an unchanged address.
        /// </summary>
        private const String DESCRIPTION_MAPPABLE_REGISTER_TEXT = "Object deprecated, value can be mapped to new object";
        private const String DESCRIPTION_RENAME_REGISTER_TEXT = "Name modified, value can still be mapped to the object";

        /// <summary>
        /// Zero means no input or output in the read values, and is also the function code written
        /// when clearing each mapping slot.
        /// </summary>
        private const byte NOT_CONFIGURED_TO_ANY_GPO = 0;
        private const byte NOT_CONFIGURED_TO_ANY_GPI = 0;
        private const byte HEALTH_DEACTIVATED = 0;
        private const byte ENABLE_DISABLE_DEACTIVATED = 0;
        /// <summary>
        /// When enable/disable was active it is always mapped to input 1; the old entry's read
        /// value is only tested against zero.
        /// </summary>
        private const byte DEFAULT_ENABLE_DISABLE_INPUT = 1;

        /// <summary>
        /// Function codes written into GPO mapping slots; when two functions share one output, the
        /// one written last in MapValues wins.
        /// </summary>
        private const ushort GPO_FUNCTION_BRAKE_OUT = 1;
        private const ushort GPO_FUNCTION_HEALTH_OK = 2;
        private const ushort GPO_FUNCTION_ANALOG_INPUT_COMMAND_SOURCE = 5;
        /// <summary>
        /// Function codes written into GPI mapping slots, again with the last write to a slot
        /// winning.
        /// </summary>
        private const ushort GPI_FUNCTION_POSITIVE_LIMIT_SWITCH = 1;
        private const ushort GPI_FUNCTION_NEGATIVE_LIMIT_SWITCH = 2;
        private const ushort GPI_FUNCTION_HOME_SWITCH = 3;
        private const ushort GPI_FUNCTION_ENABLE_DISABLE_POWER = 4;

        private readonly IRegionManager _regionManager;
        private RadWindow _window;
        /// <summary>
        /// The same collection instance the caller put into the region context, since the cast does
        /// not copy it, so flag and text changes show wherever that collection is displayed.
        /// </summary>
        private ObservableCollection<MCObjectErrorInfo> _errorList;
        /// <summary>
        /// Set by the first OK or Cancel so that a repeated click or the other command does nothing
        /// afterwards.
        /// </summary>
        private bool _isCommandExecuted;
        private MotionController _motionController;
        /// <summary>
        /// Each tuple is (deprecated index, deprecated subindex, index and subindex of the object
        /// that must exist on the controller for the entry to be mappable).
        /// </summary>
        private List<Tuple<String, String, String, String>> _mappableRegistersList;

        public ReadErrorsWindowViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // The context must hold the error collection here: a null context leaves the list null
            // so UpdateActions later throws, and a value of another type makes this cast throw.
            _errorList = (ObservableCollection<MCObjectErrorInfo>)_regionManager.Regions["MainRegion"].Context;
            // Clearing the context means each list is picked up by one view model only;
            // constructing another before the context is refilled fails the cast on the empty
            // string.
            _regionManager.Regions["MainRegion"].Context = "";
            _isCommandExecuted = false;

            // No can-execute condition is given, so the commands are always enabled and the shared
            // flag is the only guard against running twice.
            OkCommand = new DelegateCommand<object>(OnOk);
            CancelCommand = new DelegateCommand<object>(OnCancel);

            _mappableRegistersList = new List<Tuple<String, String, String, String>>();
            // Each deprecated address appears only once in the table, so an error entry matches at
            // most one row.
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED, REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_BEFORE_RELEASE_BRAKE_DEPRECATED, REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_BEFORE_RELEASE_BRAKE_NEW));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_AFTER_RELEASE_BRAKE_DEPRECATED, REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_AFTER_RELEASE_BRAKE_NEW));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_HEALTH_OPTIONS_INDEX, REGISTER_HEALTH_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED, REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_INDEX, REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_SUBINDEX_DIGITAL_OUTPUT_SIGNALING, REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE));

            // Rows for the enable/disable and switch entries, which MapValues turns into GPI slot
            // assignments.
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_ENABLE_DISABLE_INPUT_INDEX, REGISTER_ENABLE_DISABLE_INPUT_SUBINDEX_AVAILABLE, REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_POSITIVE_SWITCH_INPUT, REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_NEGATIVE_SWITCH_INPUT, REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE));
            _mappableRegistersList.Add(new Tuple<String, String, String, String>(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_HOME_SWITCH_INPUT, REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE));
        }

        /// <summary>
        /// Assigned by whoever shows the window; both commands close it, so it must be set before
        /// either runs.
        /// </summary>
        public RadWindow Window
        {
            get
            {
                return _window;
            }
            set
            {
                _window = value;
            }
        }

        /// <summary>
        /// Read-only binding source; its items are updated in place by UpdateActions rather than
        /// replaced.
        /// </summary>
        public ObservableCollection<MCObjectErrorInfo> ErrorsList
        {
            get
            {
                return _errorList;
            }
        }

        /// <summary>
        /// Must run before OK: it stores the controller MapValues writes to and computes the
        /// IsMappable flags that MapValues checks for the renamed objects.
        /// </summary>
        public void SetMotionController(MotionController _motionController)
        {
            this._motionController = _motionController;
            // Flags are computed once here; later changes to the list are not reevaluated until
            // this is called again.
            UpdateActions();
        }

        /// <summary>
        /// Makes four passes over the error list: pair-table matches, the analog input pair at
        /// 0x2434, then three renamed objects matched by address and old name. Entries matched by
        /// none end with IsMappable false and their ErrorInfo unchanged.
        /// </summary>
        private void UpdateActions()
        {
            // Every entry is compared against all nine table rows.
            foreach (MCObjectErrorInfo mcobjectErrorInfo in _errorList)
            {
                bool processed = false;
                foreach (Tuple<String, String, String, String> tuple in _mappableRegistersList)
                {
                    if (string.Equals(tuple.Item1, mcobjectErrorInfo.Index, StringComparison.InvariantCultureIgnoreCase) && string.Equals(tuple.Item2, mcobjectErrorInfo.SubIndex, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Mappability depends only on whether the controller has the row's target
                        // object; a null lookup leaves the entry listed but not mappable.
                        MCObject objectMapping = _motionController.getObjectByIndex(tuple.Item3, tuple.Item4);
                        mcobjectErrorInfo.IsMappable = objectMapping != null;
                        // The text is set even when the target is missing, so a deprecated entry
                        // carries it whether or not it is mappable.
                        mcobjectErrorInfo.ErrorInfo = ReadErrorsWindowViewModel.DESCRIPTION_MAPPABLE_REGISTER_TEXT;
                        processed = true;
                    }
                }
                // Together with the assignment above, every entry's flag is rewritten on each
                // call, so calling SetMotionController again recomputes it for the new controller.
                if (!processed)
                {
                    mcobjectErrorInfo.IsMappable = false;
                }
            }

            // The note is added only when exactly two entries sit at 0x2434/0x02 or 0x2434/0x03
            // and the controller has 0x2434/0x04; for example entries at 0x02 and 0x03 count 2 and
            // qualify, while a lone 0x02 entry counts 1 and gets no note. These entries stay
            // unmappable; the user is only told to review them.
            if (_errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, "0x2434", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x02", StringComparison.InvariantCultureIgnoreCase) || string.Equals(mcobjectErrorInfo.Index, "0x2434", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x03", StringComparison.InvariantCultureIgnoreCase)).Count() == 2 && _motionController.getObjectByIndex("0x2434", "0x04") != null)
            {
                // FirstOrDefault picks up the entries counted above, and both get the same
                // message.
                _errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, "0x2434", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x02", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().ErrorInfo = "Command Source: Analog Input configuration has been improved. Review this section to set the new parameters.";
                _errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, "0x2434", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x03", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault().ErrorInfo = "Command Source: Analog Input configuration has been improved. Review this section to set the new parameters.";
            }

            // Renamed objects are matched by address and old name; the controller must have an
            // object at the same address, and MapValues copies the value only when this sets
            // IsMappable.
            MCObjectErrorInfo mcobjectErrorInfoVelocityModeUsePosition = _errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, "0x2507", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x05", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.Name, "Velocity mode use Position loop", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (mcobjectErrorInfoVelocityModeUsePosition != null && _motionController.getObjectByIndex("0x2507", "0x05") != null)
            {
                mcobjectErrorInfoVelocityModeUsePosition.IsMappable = true;
                mcobjectErrorInfoVelocityModeUsePosition.ErrorInfo = ReadErrorsWindowViewModel.DESCRIPTION_RENAME_REGISTER_TEXT;
            }

            MCObjectErrorInfo mcobjectErrorInfoTorqueLimit = _errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, "0x2102", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x02", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.Name, "Torque limit", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (mcobjectErrorInfoTorqueLimit != null && _motionController.getObjectByIndex("0x2102", "0x02") != null)
            {
                mcobjectErrorInfoTorqueLimit.IsMappable = true;
                mcobjectErrorInfoTorqueLimit.ErrorInfo = ReadErrorsWindowViewModel.DESCRIPTION_RENAME_REGISTER_TEXT;
            }

            // The list lookups ignore case, so this is the same entry MapValues finds as 0x243A.
            MCObjectErrorInfo mcobjectErrorInfoInternalTargetValue = _errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, "0x243a", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, "0x00", StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.Name, "Internal target value", StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (mcobjectErrorInfoInternalTargetValue != null && _motionController.getObjectByIndex("0x243a", "0x00") != null)
            {
                mcobjectErrorInfoInternalTargetValue.IsMappable = true;
                mcobjectErrorInfoInternalTargetValue.ErrorInfo = ReadErrorsWindowViewModel.DESCRIPTION_RENAME_REGISTER_TEXT;
            }
        }

        /// <summary>
        /// Returns the first entry at the address, ignoring case, or null when there is none;
        /// callers treat null as the old value being absent.
        /// </summary>
        private MCObjectErrorInfo GetMCObjectErrorInfoFromIndexAndSubIndex(string index, string subIndex)
        {
            return _errorList.Where(mcobjectErrorInfo => string.Equals(mcobjectErrorInfo.Index, index, StringComparison.InvariantCultureIgnoreCase) && string.Equals(mcobjectErrorInfo.SubIndex, subIndex, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        /// <summary>
        /// Writes to the controller in a fixed order: GPIO slot remapping, brake delays, then the
        /// renamed values. Every step sits inside one try, so the first exception stops all later
        /// steps while earlier writes stay in place.
        /// </summary>
        private void MapValues()
        {
            try
            {
                // These lookups read the controller's objects, not the error list.
                MCObject mcObjectGPINumber = _motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE);
                MCObject mcObjectGPONumber = _motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE);
                // If either count object is missing, both remapping blocks are skipped and only
                // the delay and rename copies below run.
                if (mcObjectGPINumber != null && mcObjectGPONumber != null)
                {
                    // Output slots are reset only when at least one old output setting is present,
                    // so a list without them leaves the controller's current output functions
                    // untouched.
                    if (GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_INDEX, REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_SUBINDEX_DIGITAL_OUTPUT_SIGNALING) != null || GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_HEALTH_OPTIONS_INDEX, REGISTER_HEALTH_OPTIONS_SUBINDEX_AVAILABLE) != null || GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED) != null)
                    {
                        // Clear GPO activation
                        MCObject mcObjectGPOMapping = _motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, REGISTER_GPO_MAPPING_PARAMETER_SUBINDEX_VALUE);
                        if (mcObjectGPOMapping != null)
                        {
                            // The count comes from the controller's current value, not from the
                            // read data; a value of 4 resets slots 1 to 4.
                            byte numberOfGPO = DataConverter.getNumericValueU8(mcObjectGPOMapping.Value);
                            for (byte gpo = 1; gpo <= numberOfGPO; gpo++)
                            {
                                // Slot subindexes are passed as decimal text such as "3". Clearing
                                // every slot first removes functions from earlier settings, so
                                // after the writes below only the old outputs found carry a
                                // function and all others are 0.
                                _motionController.setObjectValue(REGISTER_GPO_MAPPING_PARAMETER_INDEX, gpo.ToString(), NOT_CONFIGURED_TO_ANY_GPO.ToString());
                            }

                            // Analog input
                            MCObjectErrorInfo mcobjectErrorInfoInternalGeneratorCmdSourceDigitalOutput = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_INDEX, REGISTER_INTERNAL_GENERATOR_CMD_SOURCE_SUBINDEX_DIGITAL_OUTPUT_SIGNALING);
                            if (mcobjectErrorInfoInternalGeneratorCmdSourceDigitalOutput != null)
                            {
                                // The read value is the output number used for command-source
                                // signalling; with a read value of 3, slot "3" gets function 5,
                                // and 0 leaves every slot cleared.
                                byte analogInputSignalingOutput = DataConverter.getNumericValueU8(mcobjectErrorInfoInternalGeneratorCmdSourceDigitalOutput.ValueReaded);
                                if (analogInputSignalingOutput != NOT_CONFIGURED_TO_ANY_GPO)
                                {
                                    MCObject mcObjectGPO = _motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, analogInputSignalingOutput.ToString());
                                    _motionController.setObjectValue(mcObjectGPO, GPO_FUNCTION_ANALOG_INPUT_COMMAND_SOURCE.ToString());
                                }
                            }

                            // Health
                            MCObjectErrorInfo mcobjectErrorInfoHealthAvailable = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_HEALTH_OPTIONS_INDEX, REGISTER_HEALTH_OPTIONS_SUBINDEX_AVAILABLE);
                            if (mcobjectErrorInfoHealthAvailable != null)
                            {
                                // Availability is compared as text with "0", so a read value of
                                // "1" continues while "0" skips the health output.
                                if (mcobjectErrorInfoHealthAvailable.ValueReaded != HEALTH_DEACTIVATED.ToString())
                                {
                                    // This assumes the output-number entry is also in the list; if
                                    // only the availability entry is present, the lookup returns
                                    // null, the access throws, and the catch ends the mapping
                                    // here.
                                    byte healthValue = DataConverter.getNumericValueU8(GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_HEALTH_OPTIONS_INDEX, REGISTER_HEALTH_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED).ValueReaded);
                                    if (healthValue != NOT_CONFIGURED_TO_ANY_GPO)
                                    {
                                        MCObject mcObjectGPO = _motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, healthValue.ToString());
                                        _motionController.setObjectValue(mcObjectGPO, GPO_FUNCTION_HEALTH_OK.ToString());
                                    }
                                }
                            }

                            // Brake
                            MCObjectErrorInfo mcobjectErrorInfoBrake = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DIGITAL_OUTPUT_USED);
                            if (mcobjectErrorInfoBrake != null)
                            {
                                // Brake is written after analog input and health, so if the old
                                // data put both brake and health on output 2, slot 2 ends with
                                // function 1.
                                byte brakeValue = DataConverter.getNumericValueU8(mcobjectErrorInfoBrake.ValueReaded);
                                if (brakeValue != NOT_CONFIGURED_TO_ANY_GPO)
                                {
                                    MCObject mcObjectGPO = _motionController.getObjectByIndex(REGISTER_GPO_MAPPING_PARAMETER_INDEX, brakeValue.ToString());
                                    _motionController.setObjectValue(mcObjectGPO, GPO_FUNCTION_BRAKE_OUT.ToString());
                                }
                            }

                        }
                    }

                    // Input slots are reset only when an old switch or enable/disable entry is
                    // present, in the same way as the output block.
                    if (GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_HOME_SWITCH_INPUT) != null || GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_NEGATIVE_SWITCH_INPUT) != null || GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_POSITIVE_SWITCH_INPUT) != null || GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_ENABLE_DISABLE_INPUT_INDEX, REGISTER_ENABLE_DISABLE_INPUT_SUBINDEX_AVAILABLE) != null)
                    {
                        // Clear GPI activation
                        MCObject mcObjectGPIMapping = _motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, REGISTER_GPI_MAPPING_PARAMETER_SUBINDEX_VALUE);
                        if (mcObjectGPIMapping != null)
                        {
                            // The count is taken from the controller's current value; 8 resets
                            // inputs 1 to 8 to function 0.
                            byte numberOfGPI = DataConverter.getNumericValueU8(mcObjectGPIMapping.Value);
                            for (byte gpi = 1; gpi <= numberOfGPI; gpi++)
                            {
                                _motionController.setObjectValue(REGISTER_GPI_MAPPING_PARAMETER_INDEX, gpi.ToString(), NOT_CONFIGURED_TO_ANY_GPI.ToString());
                            }

                            // Home switch
                            MCObjectErrorInfo mcobjectErrorInfoSwitchesConfigurationSubIndex03 = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_HOME_SWITCH_INPUT);
                            if (mcobjectErrorInfoSwitchesConfigurationSubIndex03 != null)
                            {
                                // Each switch value is an input number; 0 means the switch was not
                                // assigned to any input, and its slot stays cleared.
                                byte homeSwitchValue = DataConverter.getNumericValueU8(mcobjectErrorInfoSwitchesConfigurationSubIndex03.ValueReaded);
                                if (homeSwitchValue != NOT_CONFIGURED_TO_ANY_GPI)
                                {
                                    MCObject mcObjectGPI = _motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, homeSwitchValue.ToString());
                                    _motionController.setObjectValue(mcObjectGPI, GPI_FUNCTION_HOME_SWITCH.ToString());
                                }
                            }

                            // Negative Limit switch
                            MCObjectErrorInfo mcobjectErrorInfoNegativeSwitch = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_NEGATIVE_SWITCH_INPUT);
                            if (mcobjectErrorInfoNegativeSwitch != null)
                            {
                                byte negativeSwitchValue = DataConverter.getNumericValueU8(mcobjectErrorInfoNegativeSwitch.ValueReaded);
                                if (negativeSwitchValue != NOT_CONFIGURED_TO_ANY_GPI)
                                {
                                    MCObject mcObjectGPI = _motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, negativeSwitchValue.ToString());
                                    _motionController.setObjectValue(mcObjectGPI, GPI_FUNCTION_NEGATIVE_LIMIT_SWITCH.ToString());
                                }
                            }

                            // Positive Limit switch
                            MCObjectErrorInfo mcobjectErrorInfoPositiveLimitSwitch = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_SWITCHES_CONFIGURATION_INDEX, REGISTER_SWITCHES_CONFIGURATION_SUBINDEX_POSITIVE_SWITCH_INPUT);
                            if (mcobjectErrorInfoPositiveLimitSwitch != null)
                            {
                                byte positiveLimitSwitchValue = DataConverter.getNumericValueU8(mcobjectErrorInfoPositiveLimitSwitch.ValueReaded);
                                if (positiveLimitSwitchValue != NOT_CONFIGURED_TO_ANY_GPI)
                                {
                                    MCObject mcObjectGPI = _motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, positiveLimitSwitchValue.ToString());
                                    _motionController.setObjectValue(mcObjectGPI, GPI_FUNCTION_POSITIVE_LIMIT_SWITCH.ToString());
                                }
                            }

                            // Enable-Disable activation
                            MCObjectErrorInfo mcobjectErrorInfoEnableDisable = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_ENABLE_DISABLE_INPUT_INDEX, REGISTER_ENABLE_DISABLE_INPUT_SUBINDEX_AVAILABLE);
                            if (mcobjectErrorInfoEnableDisable != null)
                            {
                                // Only whether the old feature was active matters: the value is
                                // parsed as an unsigned byte and compared with 0.
                                if (DataConverter.getNumericValueU8(mcobjectErrorInfoEnableDisable.ValueReaded) != ENABLE_DISABLE_DEACTIVATED)
                                {
                                    // Written last, so if the positive limit switch was on input 1
                                    // and enable/disable was active, input 1 ends with function 4.
                                    MCObject mcObjectGPI = _motionController.getObjectByIndex(REGISTER_GPI_MAPPING_PARAMETER_INDEX, DEFAULT_ENABLE_DISABLE_INPUT.ToString());
                                    _motionController.setObjectValue(mcObjectGPI, GPI_FUNCTION_ENABLE_DISABLE_POWER.ToString());
                                }
                            }

                        }
                    }

                }

                // Brake delays are copied whenever the old entries are present, regardless of the
                // GPIO counts or IsMappable; a parsed old 0x2A05/0x03 value of 100 is written to
                // 0x2A05/0x02.
                MCObjectErrorInfo mcobjectErrorInfoBrakeOptionsIndexSubIndex02 = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_BEFORE_RELEASE_BRAKE_DEPRECATED);
                if (mcobjectErrorInfoBrakeOptionsIndexSubIndex02 != null)
                {
                    // Parsed as 16-bit unsigned; the remapping above read the 0x2A05/0x02 entry
                    // only as an output number, so this write is the only one that reaches the
                    // controller's 0x2A05/0x02.
                    ushort delay = DataConverter.getNumericValueU16(mcobjectErrorInfoBrakeOptionsIndexSubIndex02.ValueReaded);
                    MCObject mcObject = _motionController.getObjectByIndex(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_BEFORE_RELEASE_BRAKE_NEW);
                    _motionController.setObjectValue(mcObject, delay.ToString());
                }

                MCObjectErrorInfo mcobjectErrorInfoBrakeOptionsIndexSubIndex03 = GetMCObjectErrorInfoFromIndexAndSubIndex(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_AFTER_RELEASE_BRAKE_DEPRECATED);
                if (mcobjectErrorInfoBrakeOptionsIndexSubIndex03 != null)
                {
                    ushort delay = DataConverter.getNumericValueU16(mcobjectErrorInfoBrakeOptionsIndexSubIndex03.ValueReaded);
                    MCObject mcObject = _motionController.getObjectByIndex(REGISTER_BRAKE_OPTIONS_INDEX, REGISTER_BRAKE_OPTIONS_SUBINDEX_DELAY_AFTER_RELEASE_BRAKE_NEW);
                    _motionController.setObjectValue(mcObject, delay.ToString());
                }

                // The three renamed values are copied only when UpdateActions flagged them, which
                // required the old name to match and the same address to exist on the controller.
                MCObjectErrorInfo mcobjectErrorInfoVelocityModeUsePositionLoop = GetMCObjectErrorInfoFromIndexAndSubIndex("0x2507", "0x05");
                if (mcobjectErrorInfoVelocityModeUsePositionLoop != null && mcobjectErrorInfoVelocityModeUsePositionLoop.IsMappable)
                {
                    // Parsed as an 8-bit unsigned value and widened, so the written text lies in 0
                    // to 255.
                    ushort velocityModeUsesPosition = DataConverter.getNumericValueU8(mcobjectErrorInfoVelocityModeUsePositionLoop.ValueReaded);
                    MCObject mcObject = _motionController.getObjectByIndex("0x2507", "0x05");
                    _motionController.setObjectValue(mcObject, velocityModeUsesPosition.ToString());
                }

                MCObjectErrorInfo mcobjectErrorInfoTorqueLimit = GetMCObjectErrorInfoFromIndexAndSubIndex("0x2102", "0x02");
                if (mcobjectErrorInfoTorqueLimit != null && mcobjectErrorInfoTorqueLimit.IsMappable)
                {
                    // Also parsed as 8-bit unsigned, so the written value lies in 0 to 255.
                    ushort torqueLimitValue = DataConverter.getNumericValueU8(mcobjectErrorInfoTorqueLimit.ValueReaded);
                    MCObject mcObject = _motionController.getObjectByIndex("0x2102", "0x02");
                    _motionController.setObjectValue(mcObject, torqueLimitValue.ToString());
                }

                MCObjectErrorInfo mcobjectErrorInfoInternalTargetValue = GetMCObjectErrorInfoFromIndexAndSubIndex("0x243A", "0x00");
                if (mcobjectErrorInfoInternalTargetValue != null && mcobjectErrorInfoInternalTargetValue.IsMappable)
                {
                    // Parsed as a signed 32-bit value and written back as decimal text.
                    int internalTargetValueValue = DataConverter.getNumericValue32(mcobjectErrorInfoInternalTargetValue.ValueReaded);
                    MCObject mcObject = _motionController.getObjectByIndex("0x243A", "0x00");
                    _motionController.setObjectValue(mcObject, internalTargetValueValue.ToString());
                }
            }
            catch
            {
                //Empty catch in case index or subindex are not in the dictionary version
            }

        }

        #region OkCommand

        /// <summary>
        /// Set once in the constructor to call OnOk.
        /// </summary>
        public ICommand OkCommand
        {
            get;
            private set;
        }

        public void OnOk(object arg)
        {
            // The flag is set before MapValues, so a second invocation during or after the mapping
            // returns without writing again.
            if (!_isCommandExecuted)
            {
                _isCommandExecuted = true;
                MapValues();
                // Window must already be assigned; otherwise this throws after the values have
                // been written.
                this.Window.Close();
            }
        }

        #endregion OkCommand

        #region CancelCommand

        public ICommand CancelCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Closes without writing anything to the controller; OK does nothing afterwards because
        /// the shared flag is already set.
        /// </summary>
        public void OnCancel(object arg)
        {
            if (!_isCommandExecuted)
            {
                _isCommandExecuted = true;
                this.Window.Close();
            }
        }

        #endregion CancelCommand
    }
}
