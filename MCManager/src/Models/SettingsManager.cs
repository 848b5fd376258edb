/*
 * Reads and writes motion-controller configuration groups through one shared MotionController.
 * Each Get/Set pair converts between a settings object and a series of parameter calls, and every
 * method returns the library's int code, where MCLIB_SUCCESSFUL means all steps worked. Multi-step
 * methods stop at the first failing call and return its code. Values already read stay in the out
 * object, and writes already made are not undone. Some setters then save to flash, and some ask
 * the controller to load the adjusted values, through a PDO update when PDOs are present or a
 * control-word write otherwise. A few calls go through callMCLIBFunction, which retries a failing
 * call once after a pause.
 */
using MCLIB_NET;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MCManager.Models
{
    // Class that performs all the required operations to change the configuration of the motion controller
    internal class SettingsManager
    {
        // Class fields
        private MotionController m_motionController = null;

        // Class constructor
        public SettingsManager(MotionController motionController)
        {
            // Only stores the controller; nothing is read from or written to the device until a
            // Get or Set method runs.
            m_motionController = motionController;
        }

        // Class methods

        #region Preferences

        public int GetCyclicalLogs()
        {
            // The readflash result is returned as is, so the caller gets the value and any error
            // code through the same int.
            return m_motionController.MCLIB_CSP_readflash();
        }

        public int SetCyclicalLogs(int iCyclicalLogsValue)
        {
            // This is the same writeflash call the setters below use to save parameters, here with
            // the caller's value as its argument.
            return m_motionController.MCLIB_CSP_writeflash(iCyclicalLogsValue);
        }

        public int GetOpenEtherCATBusAtStart()
        {
            // On success the parameter value is returned; otherwise the library code is returned
            // in its place, so both share one int.
            int ret = m_motionController.MCLIB_USP_getNextParam(Constants.ENABLE_OPEN_ETHERCAT_BUS_AT_START_INDEX, out int iAux);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                return iAux;
            }
            else
            {
                return ret;
            }
        }

        public int SetOpenEtherCATBusAtStart(int iEnableValue)
        {
            // No index is passed here, while the getter passes
            // ENABLE_OPEN_ETHERCAT_BUS_AT_START_INDEX to getNextParam.
            return m_motionController.MCLIB_USP_writeNextParam(iEnableValue);
        }
        #endregion

        #region Drive Settings

        public int GetOpMode(out int iOperationMode)
        {
            // A C# lambda cannot capture an out parameter, so the retried call writes into the
            // local iMode, which is copied out afterwards. If both tries fail, iOperationMode gets
            // whatever the last try left there, starting from 0.
            int iMode = 0;
            int ret = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_getOpModeReg(out iMode); });
            iOperationMode = iMode;
            return ret;
        }

        public int SetOpMode(int iOperationMode)
        {
            // Goes through callMCLIBFunction, so a failed write is tried once more after
            // MCLIB_FUNCTION_TIMING before its code is returned.
            return callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_setOpModeReg(iOperationMode); });
        }
        #region SSI Sensors
        /// <summary>
        /// Reads nine SSI encoder parameters, each with no index and Constants.TIMEOUT, into the
        /// matching SettingsSensors property. The first failing read returns its code, and the
        /// later properties keep the defaults of the new object.
        /// </summary>
        public int GetSensorsSettings(out SettingsSensors sensors)
        {
            sensors = new SettingsSensors();

            int ret;

            // Get SSI Encoder Size
            int iBytes;
            // iBytes is reused as the out target for every read; each value is copied into sensors
            // before the next read overwrites it.
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.SSIEncoderSizeInBytes, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderSize = iBytes;
            }
            else 
            {
                return ret;
            }

            // Get SSI Codification
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.EncoderCodification, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderCodification = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Max Clock Rate
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.EncoderMaximumClockRate, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderMaxClockRate = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Single Turn Bits
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.EncoderNumberOfSingleTurnBits, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderNumberOfSingleTurnBits = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Single Turn Start Bit
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.EncoderSingleTurnStartBit, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderSingleTurnStartBit = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Multi Turn Bits
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.EncoderNumberOfMultiTurnBits, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderNumberOfMultiTurnBits = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Multi Turn Start Bit
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.EncoderMultiTurnStartBit, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderMultiTurnStartBit = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Endianness
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.SSIEncoderEndianness, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderEndianness = iBytes;
            }
            else
            {
                return ret;
            }

            // Get SSI Flags
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.SSIEncoderFlags, null, 0, out iBytes, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                sensors.SSIAbsoluteEncoderFlags = iBytes;
            }
            else
            {
                return ret;
            }

            // Reached only when all nine reads succeeded, so sensors then holds every value.
            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Writes the same nine parameters in the order GetSensorsSettings reads them and saves to
        /// flash only after all of them succeed. A failing write returns its code at once, so the
        /// earlier writes are made but this method does not save them.
        /// </summary>
        public int SetSensorsSettings(SettingsSensors sensors)
        {
            int ret;

            // Set SSI Size
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.SSIEncoderSizeInBytes, null, 0, sensors.SSIAbsoluteEncoderSize, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Codification
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.EncoderCodification, null, 0, sensors.SSIAbsoluteEncoderCodification, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Max Clock Rate
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.EncoderMaximumClockRate, null, 0, sensors.SSIAbsoluteEncoderMaxClockRate, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Single Turn Bits
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.EncoderNumberOfSingleTurnBits, null, 0, sensors.SSIAbsoluteEncoderNumberOfSingleTurnBits, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Single Turn Start Bit
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.EncoderSingleTurnStartBit, null, 0, sensors.SSIAbsoluteEncoderSingleTurnStartBit, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Multi Turn Bits
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.EncoderNumberOfMultiTurnBits, null, 0, sensors.SSIAbsoluteEncoderNumberOfMultiTurnBits, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Multi Turn Start Bit
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.EncoderMultiTurnStartBit, null, 0, sensors.SSIAbsoluteEncoderMultiTurnStartBit, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Endianness
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.SSIEncoderEndianness, null, 0, sensors.SSIAbsoluteEncoderEndianness, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Set SSI Flags
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.SSIEncoderFlags, null, 0, sensors.SSIAbsoluteEncoderFlags, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Save parameters in flash
            ret = m_motionController.MCLIB_CSP_writeflash(0);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            return Constants.MCLIB_SUCCESSFUL;
        }
        #endregion

        #region Digital Filters

        /// <summary>
        /// Reads six filter parameters, first for the speed loop and then for the position loop, in
        /// the order attenuation, bandwidth, frequency. It stops at the first failure with that
        /// code.
        /// </summary>
        public int GetDigitalFilterSettings(out SettingsDigitalFilters settingsDigitalFilters)
        {
            settingsDigitalFilters = new SettingsDigitalFilters();

            int iAttenuation, iBandwidth;
            double dFrequency;

            // The two int locals and the double are reused for both loops; each value is stored
            // before the next read replaces it.
            int ret = m_motionController.MCLIB_CSP_readData(ParameterId.SpeedLoopDigitalFilterAttenuation, null, 0, out iAttenuation, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDigitalFilters.SpeedLoopAttenuation = iAttenuation;
            }
            else
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_readData(ParameterId.SpeedLoopDigitalFilterBandwidth, null, 0, out iBandwidth, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDigitalFilters.SpeedLoopBandwidth = iBandwidth;
            }
            else
            {
                return ret;
            }

            // Frequency is read into a double, unlike attenuation and bandwidth, and is stored as
            // a double.
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.SpeedLoopDigitalFilterFrequency, null, 0, out dFrequency, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDigitalFilters.SpeedLoopFrequency = dFrequency;
            }
            else
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_readData(ParameterId.PositionLoopDigitalFilterAttenuation, null, 0, out iAttenuation, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDigitalFilters.PositionLoopAttenuation = iAttenuation;
            }
            else
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_readData(ParameterId.PositionLoopDigitalFilterBandwidth, null, 0, out iBandwidth, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDigitalFilters.PositionLoopBandwidth = iBandwidth;
            }
            else
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_readData(ParameterId.PositionLoopDigitalFilterFrequency, null, 0, out dFrequency, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDigitalFilters.PositionLoopFrequency = dFrequency;
            }
            else
            {
                return ret;
            }

            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Writes the six filter values in the getter's order, saves to flash, and then asks the
        /// controller to apply all adjusted values. Each step returns its failure code at once, so
        /// a failed write skips both the save and the apply request.
        /// </summary>
        public int SetDigitalFilterSettings(SettingsDigitalFilters settingsDigitalFilters)
        {
            int ret;

            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.SpeedLoopDigitalFilterAttenuation, null, 0, settingsDigitalFilters.SpeedLoopAttenuation, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.SpeedLoopDigitalFilterBandwidth, null, 0, settingsDigitalFilters.SpeedLoopBandwidth, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // The double frequency is passed as is, matching the double read in
            // GetDigitalFilterSettings.
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.SpeedLoopDigitalFilterFrequency, null, 0, settingsDigitalFilters.SpeedLoopFrequency, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.PositionLoopDigitalFilterAttenuation, null, 0, settingsDigitalFilters.PositionLoopAttenuation, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.PositionLoopDigitalFilterBandwidth, null, 0, settingsDigitalFilters.PositionLoopBandwidth, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.PositionLoopDigitalFilterFrequency, null, 0, settingsDigitalFilters.PositionLoopFrequency, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Digital filters apply after saving into flash and after ALL_PARAM_UPD_REQ = 0 in the control word
            // Save Parameters in Flash
            ret = m_motionController.MCLIB_CSP_writeflash(0);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // ALL_PARAM_UPD update new adjustment values
            Boolean presencePDO = false;
            // The presence query gets a second try through callMCLIBFunction. If it still fails,
            // the method returns before presencePDO is used.
            ret = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_getPDOPresence(out presencePDO); });
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // With PDOs present the request goes out as a PDO update; without them
            // ALL_PARAM_UPD_REQ is written to the control word, with 1 as the first argument.
            if (presencePDO)
            {

                ret = m_motionController.MCLIB_CSP_UpdateAllAtOnceTxPDOParameters(Constants.ALL_PARAM_UPD_REQ);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }
            }
            else
            {
                ret = m_motionController.MCLIB_CSP_writeControlWord(1, Constants.ALL_PARAM_UPD_REQ);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }
            }

            // Every failure above returns early, so ret is MCLIB_SUCCESSFUL whenever this line is
            // reached.
            return ret;

        }
        #endregion

        #region Internal Generator

        /// <summary>
        /// Derives IsActive from the control word and reads the frequency only when the generator
        /// is active. When it is inactive, no frequency read is made and Frequency keeps the
        /// default of a new SettingsInternalGenerator.
        /// </summary>
        public int GetInternalGeneratorSettings(out SettingsInternalGenerator settingsInternalGenerator)
        {
            settingsInternalGenerator = new SettingsInternalGenerator();

            int ret;
            int iControlValue = 0, iTempValue;

            // Read Control Word Status Bit 'Reference began'
            ret = m_motionController.MCLIB_CSP_readControlWord(ref iControlValue);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Filter Control Word Status Bit 'Reference began'
            iTempValue = iControlValue & Constants.INTERNAL_GENERATOR_FLAG;
            if (iTempValue == Constants.INTERNAL_GENERATOR_FLAG)
            {
                // Activate it
                settingsInternalGenerator.IsActive = true;
            }
            else
            {
                // Inactivate it
                settingsInternalGenerator.IsActive = false;
            }

            // Get internal generator frequency only in enabled
            if (settingsInternalGenerator.IsActive == true)
            {
                double dFrequency;
                // Get frequency (Hz)
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalGeneratorFrequency, null, 0, out dFrequency, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    settingsInternalGenerator.Frequency = dFrequency;
                }
                else
                {
                    return ret;
                }
            }

            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Reads the control word first so that only the generator flag changes and every other bit
        /// is written back as it was read. The frequency is written after any flag change and only
        /// when IsActive is true.
        /// </summary>
        public int SetInternalGeneratorSettings(SettingsInternalGenerator settingsInternalGenerator)
        {
            int ret;
            int iControlValue = 0, iTempValue;
            // Read Control Word Status Bit 'Reference began'
            ret = m_motionController.MCLIB_CSP_readControlWord(ref iControlValue);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Filter and toggle the Control Word Status Bit 'Reference began'
            iTempValue = iControlValue & Constants.INTERNAL_GENERATOR_FLAG;

            // Changing from OFF (0) to ON (1)
            if (iTempValue == 0 && settingsInternalGenerator.IsActive == true)
            {
                // Create new control value
                iControlValue = iControlValue + Constants.INTERNAL_GENERATOR_FLAG;
                // Modify input word
                ret = m_motionController.MCLIB_CSP_writeControlWord(iControlValue);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }
            }
            // Changing from ON (1) to OFF (0)
            else if (iTempValue == Constants.INTERNAL_GENERATOR_FLAG && settingsInternalGenerator.IsActive == false)
            {
                // Create new control value
                iControlValue = iControlValue - Constants.INTERNAL_GENERATOR_FLAG;
                // Modify input word
                ret = m_motionController.MCLIB_CSP_writeControlWord(iControlValue);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }
            }
            else
            {
                // Update control word no needed
            }

            // Set frequency (Hz) in ONLY case is active
            if (settingsInternalGenerator.IsActive == true)
            {
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalGeneratorFrequency, null, 0, settingsInternalGenerator.Frequency, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }
            }

            return Constants.MCLIB_SUCCESSFUL;
        }
        #endregion

        #region Internal Triggers

        /// <summary>
        /// Builds NUM_EXTERNAL_TRIGGER stages, reading ten parameters for each with the zero-based
        /// loop index as the single index value. StageNumber is that index plus 1. Any failing read
        /// returns at once, and the stages already finished stay in Stages.
        /// </summary>
        public int GetInternalTriggerSettings(out SettingsInternalTrigger settingsInternalTrigger)
        {
            settingsInternalTrigger = new SettingsInternalTrigger();
            // The stage count comes from a constant, not from the device or from any existing
            // list.
            int iNumTriggers = Constants.NUM_EXTERNAL_TRIGGER;

            settingsInternalTrigger.Stages = new List<InternalTriggerStages>();

            for (int i = 0; i < iNumTriggers; i++)
            {
                // Trigger Stage number
                InternalTriggerStages triggerStage = new InternalTriggerStages();
                triggerStage.StageNumber = i + 1;

                int ret;
                // Trigger is active?
                int iActive;
                // Each read passes a new one-element index array holding the zero-based stage
                // index, with an index count of 1.
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerActive, new int[] { i }, 1, out iActive, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.IsActive = iActive;
                }
                else
                {
                    return ret;
                }

                // Trigger input source
                int iSourceAddress, iBitMask;
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerTestDataSourceAddress, new int[] { i }, 1, out iSourceAddress, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.Src = iSourceAddress;
                }
                else
                {
                    return ret;
                }

                // Trigger input source bit index
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerTestDataMask, new int[] { i }, 1, out iBitMask, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    // Turns the device mask into a bit index. Mask 0 becomes -1 for no bit, and a
                    // power of two becomes its exponent, so mask 2 gives Log2 = 1. For a mask with
                    // several bits the cast truncates to the highest set bit: mask 6 gives 2,
                    // which the setter writes back as 4.
                    triggerStage.BitMask = iBitMask == 0 ? -1 : (int)Math.Log(iBitMask, 2);
                }
                else
                {
                    return ret;
                }

                // Trigger test value
                char TestValue;
                // The reference value is read into a char and kept only as zero or non-zero,
                // mapped to false or true.
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerTestDataReferenceValue, new int[] { i }, 1, out TestValue, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.TestDataValue = TestValue != 0;
                }
                else
                {
                    return ret;
                }

                // Trigger test mode
                int iTestMode;
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerTestMode, new int[] { i }, 1, out iTestMode, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.TestMode = iTestMode;
                }
                else
                {
                    return ret;
                }

                // ActionWhenTriggered
                int iAction;
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerActionWhenTriggered, new int[] { i }, 1, out iAction, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    // The raw int is cast to ActionWhenTriggered without a range check; C# keeps
                    // an unlisted value as is in the enum.
                    triggerStage.ActionWhenTriggered = (ActionWhenTriggered)iAction;
                }
                else
                {
                    return ret;
                }

                // BehaviorIfRangeExceeds
                int iBehaviorOutsideRange;
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerBehaviorIfRangeExceeds, new int[] { i }, 1, out iBehaviorOutsideRange, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.BehaviorIfRangeExceeds = iBehaviorOutsideRange;
                }
                else
                {
                    return ret;
                }

                // RangeLowerLimit
                int iLowLimit;
                // The lower and higher limits are read separately and stored as read; nothing here
                // compares them.
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerRangeLowerLimit, new int[] { i }, 1, out iLowLimit, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.Trig_LowLimit = iLowLimit;
                }
                else
                {
                    return ret;
                }

                // RangeHigherLimit
                int iHighLimit;
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerRangeHigherLimit, new int[] { i }, 1, out iHighLimit, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.Trig_HighLimit = iHighLimit;
                }
                else
                {
                    return ret;
                }

                // AxisReturnPositioning
                int iAxisReturn;
                ret = m_motionController.MCLIB_CSP_readData(ParameterId.InternalTriggerAxisReturnPositioning, new int[] { i }, 1, out iAxisReturn, Constants.TIMEOUT);
                if (ret == Constants.MCLIB_SUCCESSFUL)
                {
                    triggerStage.AxisReturnPositioning = iAxisReturn;
                }
                else
                {
                    return ret;
                }

                // Add stage settings
                settingsInternalTrigger.Stages.Add(triggerStage);
            }
            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Writes as many stages as Stages holds, stage i to device index i, then saves to flash
        /// once at the end. BitMask goes back out as 1 &lt;&lt; BitMask, so index 3 is sent as mask
        /// 8, and a negative index is sent as mask 0. A null TestDataValue is written as 0, and TestMode is cast to byte, so only its low 8
        /// bits are sent. The first failed write returns at once without a flash save.
        /// </summary>
        public int SetInternalTriggerSettings(SettingsInternalTrigger settingsInternalTrigger)
        {
            int iNumTriggers = settingsInternalTrigger.Stages.Count;
            int ret;

            // Write all the data
            for (int i = 0; i < iNumTriggers; i++)
            {
                // Trigger is active?
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerActive, new int[] { i }, 1, settingsInternalTrigger.Stages[i].IsActive, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Trigger input source
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerTestDataSourceAddress, new int[] { i }, 1, settingsInternalTrigger.Stages[i].Src, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Trigger input source bit index
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerTestDataMask, new int[] { i }, 1, settingsInternalTrigger.Stages[i].BitMask < 0 ? 0 : 1 << settingsInternalTrigger.Stages[i].BitMask, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Trigger test value
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerTestDataReferenceValue, new int[] { i }, 1, (settingsInternalTrigger.Stages[i].TestDataValue ?? false) ? 1 : 0, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Trigger test mode
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerTestMode, new int[] { i }, 1, (byte)settingsInternalTrigger.Stages[i].TestMode, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Action When triggered
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerActionWhenTriggered, new int[] { i }, 1, (int)settingsInternalTrigger.Stages[i].ActionWhenTriggered, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Behavior outside range
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerBehaviorIfRangeExceeds, new int[] { i }, 1, settingsInternalTrigger.Stages[i].BehaviorIfRangeExceeds, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Range low limit
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerRangeLowerLimit, new int[] { i }, 1, settingsInternalTrigger.Stages[i].Trig_LowLimit, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Range high limit
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerRangeHigherLimit, new int[] { i }, 1, settingsInternalTrigger.Stages[i].Trig_HighLimit, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }

                // Axis Return
                ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InternalTriggerAxisReturnPositioning, new int[] { i }, 1, settingsInternalTrigger.Stages[i].AxisReturnPositioning, Constants.TIMEOUT);
                if (ret != Constants.MCLIB_SUCCESSFUL)
                {
                    return ret;
                }
            }

            // Save Parameters in Flash
            ret = m_motionController.MCLIB_CSP_writeflash(Constants.WRITE_FLASH_VALUE);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            return Constants.MCLIB_SUCCESSFUL;

        }
        #endregion

        #region Current Threshold

        public int GetCurrentThreshold(ref int iCurrentThreshold)
        {
            iCurrentThreshold = 20;
            return Constants.MCLIB_SUCCESSFUL;
        }

        public int SetCurrentThreshold(int iCurrentThreshold)
        {
            return Constants.MCLIB_SUCCESSFUL;
        }
        #endregion

        #region KP position
        /// <summary>
        /// On failure the out object is still a new SettingsKpLoopPosition with its default value,
        /// and the read's code is returned.
        /// </summary>
        public int GetKpLoopPositionSettings(out SettingsKpLoopPosition settingsKpLoopPosition)
        {
            settingsKpLoopPosition = new SettingsKpLoopPosition();

            int iValue;
            int res = m_motionController.MCLIB_CSP_readData(ParameterId.PositionLoopKP, null, 0, out iValue, Constants.TIMEOUT);
            if (res == Constants.MCLIB_SUCCESSFUL)
            {
                settingsKpLoopPosition.KPLoopPositionValue = iValue;
            }
            return res;
        }

        /// <summary>
        /// Writes the KP value and then asks the controller to apply it as SetDigitalFilterSettings
        /// does, but without a flash save. A failing write or presence query returns its code and
        /// skips the apply request.
        /// </summary>
        public int SetKpLoopPositionSettings(SettingsKpLoopPosition settingsKpLoopPosition)
        {
            int res = m_motionController.MCLIB_CSP_writeData(ParameterId.PositionLoopKP, null, 0, settingsKpLoopPosition.KPLoopPositionValue, Constants.TIMEOUT);
            if (res == Constants.MCLIB_SUCCESSFUL)
            {
                // ALL_PARAM_UPD update new adjustment values
                Boolean presencePDO = false;
                res = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_getPDOPresence(out presencePDO); });
                if (res == Constants.MCLIB_SUCCESSFUL)
                {
                    if (presencePDO)
                    {
                        res = m_motionController.MCLIB_CSP_UpdateAllAtOnceTxPDOParameters(Constants.ALL_PARAM_UPD_REQ);
                        if (res != Constants.MCLIB_SUCCESSFUL)
                        {
                            return res;
                        }
                    }
                    else
                    {
                        res = m_motionController.MCLIB_CSP_writeControlWord(1, Constants.ALL_PARAM_UPD_REQ);
                        if (res != Constants.MCLIB_SUCCESSFUL)
                        {
                            return res;
                        }
                    }
                }
            }
            return res;
        }
        #endregion

        #region KP velocity
        public int GetKpLoopVelocitySettings(out SettingsKpLoopVelocity settingsKpLoopVelocity)
        {
            settingsKpLoopVelocity = new SettingsKpLoopVelocity();

            int iValue;
            int res = m_motionController.MCLIB_CSP_readData(ParameterId.VelocityLoopKP, null, 0, out iValue, Constants.TIMEOUT);
            if (res == Constants.MCLIB_SUCCESSFUL)
            {
                settingsKpLoopVelocity.KPLoopVelocityValue = iValue;
            }
            return res;
        }

        /// <summary>
        /// Follows the same sequence as SetKpLoopPositionSettings, using the velocity-loop KP
        /// parameter.
        /// </summary>
        public int SetKpLoopVelocitySettings(SettingsKpLoopVelocity settingsKpLoopVelocity)
        {
            int res = m_motionController.MCLIB_CSP_writeData(ParameterId.VelocityLoopKP, null, 0, settingsKpLoopVelocity.KPLoopVelocityValue, Constants.TIMEOUT);
            if (res == Constants.MCLIB_SUCCESSFUL)
            {
                // ALL_PARAM_UPD update new adjustment values
                Boolean presencePDO = false;
                res = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_getPDOPresence(out presencePDO); });
                if (res == Constants.MCLIB_SUCCESSFUL)
                {
                    if (presencePDO)
                    {
                        res = m_motionController.MCLIB_CSP_UpdateAllAtOnceTxPDOParameters(Constants.ALL_PARAM_UPD_REQ);
                        if (res != Constants.MCLIB_SUCCESSFUL)
                        {
                            return res;
                        }
                    }
                    else
                    {
                        res = m_motionController.MCLIB_CSP_writeControlWord(1, Constants.ALL_PARAM_UPD_REQ);
                        if (res != Constants.MCLIB_SUCCESSFUL)
                        {
                            return res;
                        }
                    }
                }
            }
            return res;
        }
        #endregion
        #endregion

        #region Drive Execution

        /// <summary>
        /// Reads the inverter control value, the NMT operating state and the velocity offset in
        /// that order; any failure returns its code at once.
        /// </summary>
        public int GetDriveExecutionSettings(out SettingsDriveExecution settingsDriveExecution)
        {
            settingsDriveExecution = new SettingsDriveExecution();

            int ret;
            int iValue;

            // Control Value Op: Start(1) - Stop(0)
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.InverterControlValue, null, 0, out iValue, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDriveExecution.ControlValue = iValue;
            }
            else
            {
                return ret;
            }

            int iOpState;
            // The operating state goes through the plain call, unlike the NMT transitions in the
            // setter, so it gets no second try.
            ret = m_motionController.MCLIB_CSP_getOpState(out iOpState);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                // Only the four known state codes are mapped. Any other value leaves NMTState at
                // the default of a new SettingsDriveExecution, and the method still goes on and
                // can return success.
                if (iOpState == Constants.MCL_OP_NMT_STATE_OPER)
                {
                    settingsDriveExecution.NMTState = NMTState.OPERATIONAL;
                }
                else if (iOpState == Constants.MCL_OP_NMT_STATE_PREOP)
                {
                    settingsDriveExecution.NMTState = NMTState.PRE_OPERATIONAL;
                }
                else if (iOpState == Constants.MCL_OP_NMT_STATE_STOP)
                {
                    settingsDriveExecution.NMTState = NMTState.STOPPED;
                }
                else if (iOpState == Constants.MCL_OP_NMT_STATE_INIT)
                {
                    settingsDriveExecution.NMTState = NMTState.START;
                }
            }
            else
            {
                return ret;
            }

            // Update speed offset MOTION_GEN_OFFSET_WORD_REG_ADDR_INDEX
            ret = m_motionController.MCLIB_CSP_readData(ParameterId.OffsetCommandVelocity, null, 0, out iValue, Constants.TIMEOUT);
            if (ret == Constants.MCLIB_SUCCESSFUL)
            {
                settingsDriveExecution.OffsetCommandVelocity = iValue;
            }
            else
            {
                return ret;
            }

            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Writes the control value, moves the node to the requested NMT state, writes the velocity
        /// offset and saves to flash, stopping at the first failure. Each state change goes through
        /// callMCLIBFunction, so it gets a second try.
        /// </summary>
        public int SetDriveExecutionSettings(SettingsDriveExecution settingsDriveExecution)
        {
            int ret;

            // Control Value Op: Start(1) - Stop(0)
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.InverterControlValue, null, 0, settingsDriveExecution.ControlValue, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            // Report State Op: OPERATIONAL, PRE_OPERATIONAL, STOPPED, START
            switch (settingsDriveExecution.NMTState)
            {
                case NMTState.OPERATIONAL:
                    ret = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_goToOp(); });
                    if (ret != Constants.MCLIB_SUCCESSFUL)
                    {
                        return ret;
                    }

                    break;
                case NMTState.PRE_OPERATIONAL:
                    ret = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_goToPreOp(); });
                    if (ret != Constants.MCLIB_SUCCESSFUL)
                    {
                        return ret;
                    }

                    break;
                case NMTState.STOPPED:
                    ret = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_goToStop(); });
                    if (ret != Constants.MCLIB_SUCCESSFUL)
                    {
                        return ret;
                    }

                    break;
                case NMTState.START:
                    ret = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_goToStart(); });
                    if (ret != Constants.MCLIB_SUCCESSFUL)
                    {
                        return ret;
                    }

                    break;
            }

            // Update speed offset MOTION_GEN_OFFSET_WORD_REG_ADDR_INDEX
            ret = m_motionController.MCLIB_CSP_writeData(ParameterId.OffsetCommandVelocity, null, 0, settingsDriveExecution.OffsetCommandVelocity, Constants.TIMEOUT);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }
            // Save Parameters in Flash
            ret = m_motionController.MCLIB_CSP_writeflash(Constants.WRITE_FLASH_VALUE);
            if (ret != Constants.MCLIB_SUCCESSFUL)
            {
                return ret;
            }

            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Reads only the polarity flags; on failure the out object keeps its default flags and the
        /// read's code is returned.
        /// </summary>
        public int GetDriveExecutionFlagsSettings(out SettingsDriveExecutionFlags settingsFlags)
        {
            settingsFlags = new SettingsDriveExecutionFlags();

            // Get Polarity Flags
            int iValue;
            int res = m_motionController.MCLIB_CSP_readData(ParameterId.PolarityFlags, null, 0, out iValue, Constants.TIMEOUT);
            if (res == Constants.MCLIB_SUCCESSFUL)
            {
                settingsFlags.PolarityFlags = iValue;
                return Constants.MCLIB_SUCCESSFUL;
            }
            else
            {
                return res;
            }
        }

        /// <summary>
        /// Writes the polarity flags and then asks the controller to apply them as
        /// SetDigitalFilterSettings does, without a flash save. A failing write or apply request
        /// returns its code.
        /// </summary>
        public int SetDriveExecutionFlagsSettings(SettingsDriveExecutionFlags settingsFlags)
        {
            // Set Polarity Flags
            int res = m_motionController.MCLIB_CSP_writeData(ParameterId.PolarityFlags, null, 0, settingsFlags.PolarityFlags, Constants.TIMEOUT);
            if (res == Constants.MCLIB_SUCCESSFUL)
            {
                Boolean presencePDO = false;
                res = callMCLIBFunction(() => { return m_motionController.MCLIB_CSP_getPDOPresence(out presencePDO); });
                if (res == Constants.MCLIB_SUCCESSFUL)
                {
                    if (presencePDO)
                    {
                        res = m_motionController.MCLIB_CSP_UpdateAllAtOnceTxPDOParameters(Constants.ALL_PARAM_UPD_REQ);
                        if (res != Constants.MCLIB_SUCCESSFUL)
                        {
                            return res;
                        }
                    }
                    else
                    {
                        res = m_motionController.MCLIB_CSP_writeControlWord(1, Constants.ALL_PARAM_UPD_REQ);
                        if (res != Constants.MCLIB_SUCCESSFUL)
                        {
                            return res;
                        }
                    }
                }
                return Constants.MCLIB_SUCCESSFUL;
            }
            else
            {
                return res;
            }
        }

        #endregion

        /// <summary>
        /// Calls func at most twice. The loop runs while the last result is not MCLIB_SUCCESSFUL
        /// and fewer than two tries have failed, and it pauses MCLIB_FUNCTION_TIMING after each
        /// failure, including the second. For example, a first failure followed by a success
        /// returns success after one pause.
        /// </summary>
        private int callMCLIBFunction(MCLIBFunction func)
        {
            // ERR_USB_ERR_CMD is also what comes back if the first call throws; if the second call
            // throws, the first call's failure code is returned.
            int iRet = Constants.ERR_USB_ERR_CMD;
            try
            {
                int iTries = 0;
                // Execute the function, and return the result if success
                while (iRet != Constants.MCLIB_SUCCESSFUL && iTries < 2)
                {
                    iRet = func.Invoke();

                    if (iRet != Constants.MCLIB_SUCCESSFUL)
                    {
                        System.Threading.Thread.Sleep(Constants.MCLIB_FUNCTION_TIMING);
                        iTries++;
                    }
                }

                return iRet;
            }
            catch
            {
                return iRet;
            }
        }

        #region Motor XML
        /// <summary>
        /// Reads the motor parameter block, then the ID, name, MAC address and manufacturer ID,
        /// storing each right after its read. A failing read returns its code, with the earlier
        /// fields already set on settingsMotor.
        /// </summary>
        public int GetMotorData(out SettingsMotorData settingsMotor) 
        {
            settingsMotor = new SettingsMotorData();

            int res;

            MCLIB_InMotorData motorData = new MCLIB_InMotorData();

            // motorData is passed by ref and filled by the read before it is stored in
            // MotorParameters.
            res = m_motionController.MCLIB_MTR_read(ref motorData);
            if (res != Constants.MCLIB_SUCCESSFUL)
            {
                return res;
            }
            settingsMotor.MotorParameters = motorData;

            // iValue is reused for the ID, MAC address and manufacturer ID reads, each copied out
            // before the next read.
            uint iValue;
            res = m_motionController.MCLIB_MTR_readMotorID(out iValue);
            if (res != Constants.MCLIB_SUCCESSFUL)
            {
                return res;
            }
            settingsMotor.MotorID = iValue;

            string name;
            res = m_motionController.MCLIB_MTR_readMotorName(out name);
            if (res != Constants.MCLIB_SUCCESSFUL)
            {
                return res;
            }
            settingsMotor.MotorName = name;

            res = m_motionController.MCLIB_MTR_readMotorMACaddress(out iValue);
            if (res != Constants.MCLIB_SUCCESSFUL)
            {
                return res;
            }
            settingsMotor.MotorMACAddress = iValue;

            res = m_motionController.MCLIB_MTR_readMotorManID(out iValue);
            if (res != Constants.MCLIB_SUCCESSFUL)
            {
                return res;
            }
            settingsMotor.MotorManuID = iValue;

            return Constants.MCLIB_SUCCESSFUL;
        }

        /// <summary>
        /// Copies the drive parameter block read by MCLIB_DRV_read into DriveParameters; on failure
        /// DriveParameters keeps its default.
        /// </summary>
        public int GetDriveData(out SettingsDriveData settingsDrive)
        {
            settingsDrive = new SettingsDriveData();

            MCLIB_InDriveData driveData = new MCLIB_InDriveData();
            int res;

            res = m_motionController.MCLIB_DRV_read(ref driveData);
            if (res != Constants.MCLIB_SUCCESSFUL)
            {
                return res;
            }
            settingsDrive.DriveParameters = driveData;

            return Constants.MCLIB_SUCCESSFUL;
        }
        #endregion
    }
}
