/*
 * Keeps three UART settings of a motion controller in step between the controller's object
 * dictionary (index 0x2000, subindices 0x03 to 0x05) and two settings models: ConfigHelper,
 * holding application values, and ConfigHelperSync, holding the values seen on the drive.
 * GetMCObjects has to run first, because the other methods work from the three objects it
 * resolves, and most of them skip an object that was not found and is still null. Reads from the
 * drive refresh both models, while writes refresh only the sync model. The review rows built here
 * carry the same names that WriteParametersToDrive later searches for, so the two methods depend
 * on each other.
 */
using MCLocalization.Resources;
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class CommunicationsCategoryHelper : BaseCategoryHelper
    {
        #region Variables declared.

        /// <summary>
        /// These names also serve as lookup keys: GetFriendlyCategoryInfo builds review rows with
        /// them and WriteParametersToDrive finds rows by exact match, so changing a name in only
        /// one place stops that setting from being written.
        /// </summary>
        private const string DAISY_CHAIN_FRIENDLY_TEXT = "Daisy chain";
        private const string UART_BASE_FORMAT_FRIENDLY_TEXT = "UART Base format";
        private const string UART_AUTO_STATUSWORD_FRIENDLY_TEXT = "UART Status Word notification";

        /// <summary>
        /// Subindex strings passed with index "0x2000" to getObjectByIndex; each one selects one of
        /// the three UART objects.
        /// </summary>
        private const string UART_DAISY_CHAIN_SUBINDEX = "0x03";
        private const string UART_BASE_FORMAT_SUBINDEX = "0x04";
        private const string UART_AUTO_STATUSWORD_SUBINDEX = "0x05";

        /// <summary>
        /// Each field stays null when GetMCObjects has not run or has thrown.
        /// </summary>
        private MCObject _uartDaisyChainObject;
        private MCObject _uartBaseFormatObject;
        private MCObject _uartAutoStatusWordObject;

        #endregion

        #region Constructor. 

        public CommunicationsCategoryHelper(MotionController motionController)
            : base(motionController)
        { }

        #endregion

        #region Methods.

        /// <summary>
        /// For each non-null object argument, the object's Value is converted into ConfigHelper and
        /// its SyncValue into ConfigHelperSync. Because each setting has its own positional slot, a
        /// caller updates a single setting by passing null for the others; for example, (mc, false,
        /// null, obj) updates only the base format.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject uartDaisyChainObject = null, MCObject uartBaseFormatObject = null, MCObject uartAutoStatusWordObject = null)
        {
            if (uartDaisyChainObject != null)
            {
                // Passing true leaves ConfigHelper alone, so after a write only the drive-side
                // copy is refreshed.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommunicationsSettings.UARTDaisyChain = DataConverter.getNumericValueU8(uartDaisyChainObject.Value);
                }

                motionController.ConfigHelperSync.CommunicationsSettings.UARTDaisyChain = DataConverter.getNumericValueU8(uartDaisyChainObject.SyncValue);
            }

            if (uartBaseFormatObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommunicationsSettings.UARTBaseFormat = DataConverter.getNumericValueU8(uartBaseFormatObject.Value);
                }

                motionController.ConfigHelperSync.CommunicationsSettings.UARTBaseFormat = DataConverter.getNumericValueU8(uartBaseFormatObject.SyncValue);
            }

            if (uartAutoStatusWordObject != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.CommunicationsSettings.UARTStatusWord = DataConverter.getNumericValueU8(uartAutoStatusWordObject.Value);
                }

                motionController.ConfigHelperSync.CommunicationsSettings.UARTStatusWord = DataConverter.getNumericValueU8(uartAutoStatusWordObject.SyncValue);
            }
        }

        /// <summary>
        /// Resolves all three objects under index 0x2000. If any lookup throws, every field is
        /// reset to null before the exception is rethrown, so no mix of resolved and stale objects
        /// remains.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                _uartDaisyChainObject = _motionController.getObjectByIndex("0x2000", UART_DAISY_CHAIN_SUBINDEX);
                _uartBaseFormatObject = _motionController.getObjectByIndex("0x2000", UART_BASE_FORMAT_SUBINDEX);
                _uartAutoStatusWordObject = _motionController.getObjectByIndex("0x2000", UART_AUTO_STATUSWORD_SUBINDEX);
            }
            catch
            {
                _uartDaisyChainObject = null;
                _uartBaseFormatObject = null;
                _uartAutoStatusWordObject = null;
                // A bare throw rethrows the original exception and keeps its stack trace for the
                // caller.
                throw;
            }
        }

        /// <summary>
        /// Returns true as soon as any of the three settings differs between the sync model and the
        /// application model; the comparison runs even for settings whose object was never
        /// resolved.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.CommunicationsSettings.UARTBaseFormat != _motionController.ConfigHelper.CommunicationsSettings.UARTBaseFormat
                || _motionController.ConfigHelperSync.CommunicationsSettings.UARTDaisyChain != _motionController.ConfigHelper.CommunicationsSettings.UARTDaisyChain
                || _motionController.ConfigHelperSync.CommunicationsSettings.UARTStatusWord != _motionController.ConfigHelper.CommunicationsSettings.UARTStatusWord
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each resolved object gets a confirmed read, the returned object is pushed into both
        /// models, and the I/O result is collected. Reads run in the order daisy chain, status
        /// word, base format, which is also the order of the returned results.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            var ioResults = new ObservableCollection<MCObjectIOResult>();

            if (_uartDaisyChainObject != null)
            {
                var ioResult = _motionController.readMCObjectFromNetworkConfirmed(_uartDaisyChainObject);
                // The returned object goes in the first optional slot, so only the daisy chain
                // setting is updated.
                UpdateModelFromMCObjects(_motionController, false, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_uartAutoStatusWordObject != null)
            {
                var ioResult = _motionController.readMCObjectFromNetworkConfirmed(_uartAutoStatusWordObject);
                // The object goes in the third slot, which updates only the status word setting.
                UpdateModelFromMCObjects(_motionController, false, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            if (_uartBaseFormatObject != null)
            {
                var ioResult = _motionController.readMCObjectFromNetworkConfirmed(_uartBaseFormatObject);
                UpdateModelFromMCObjects(_motionController, false, null, ioResult.Object);
                ioResults.Add(ioResult);
            }
                        
            return ioResults;
        }

        /// <summary>
        /// A setting is written only when a review row with its exact name exists and its IsActive
        /// is true; a missing row or an inactive one skips that setting. If two rows share a name,
        /// FirstOrDefault uses the first.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            var ioResults = new ObservableCollection<MCObjectIOResult>();

            var chainValue = reviewValues.FirstOrDefault(value => value.Name == DAISY_CHAIN_FRIENDLY_TEXT);
            if (chainValue != null && chainValue.IsActive == true)
            {
                var ioResult = _motionController.writeMCObjectToNetworkConfirmed(_uartDaisyChainObject); ;
                // Passing true keeps ConfigHelper as it is and copies only the confirmed result
                // into ConfigHelperSync.
                UpdateModelFromMCObjects(_motionController, true, ioResult.Object);
                ioResults.Add(ioResult);
            }

            var uartBaseFormatValue = reviewValues.FirstOrDefault(value => value.Name == UART_BASE_FORMAT_FRIENDLY_TEXT);
            if (uartBaseFormatValue != null && uartBaseFormatValue.IsActive == true)
            {
                var ioResult = _motionController.writeMCObjectToNetworkConfirmed(_uartBaseFormatObject); ;
                UpdateModelFromMCObjects(_motionController, true, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            var uartAutoStatusWordValue = reviewValues.FirstOrDefault(value => value.Name == UART_AUTO_STATUSWORD_FRIENDLY_TEXT);
            if (uartAutoStatusWordValue != null && uartAutoStatusWordValue.IsActive == true)
            {
                var ioResult = _motionController.writeMCObjectToNetworkConfirmed(_uartAutoStatusWordObject);
                UpdateModelFromMCObjects(_motionController, true, null, null, ioResult.Object);
                ioResults.Add(ioResult);
            }

            return ioResults;
        }

        /// <summary>
        /// Copies the application values into the resolved dictionary objects as their ToString
        /// text; for example, a daisy chain value of 1 is stored as "1".
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_uartDaisyChainObject != null)
            {
                _motionController.setObjectValue(_uartDaisyChainObject, _motionController.ConfigHelper.CommunicationsSettings.UARTDaisyChain.ToString());
            }

            if (_uartBaseFormatObject != null)
            {
                _motionController.setObjectValue(_uartBaseFormatObject, _motionController.ConfigHelper.CommunicationsSettings.UARTBaseFormat.ToString());
            }

            if (_uartAutoStatusWordObject != null)
            {
                _motionController.setObjectValue(_uartAutoStatusWordObject, _motionController.ConfigHelper.CommunicationsSettings.UARTStatusWord.ToString());
            }
        }

        /// <summary>
        /// Works in the opposite direction to UpdateDictionaryFromApplicationModel: each resolved
        /// object's Value and SyncValue are loaded into both models in a single call, and null
        /// fields are skipped.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, _uartDaisyChainObject, _uartBaseFormatObject, _uartAutoStatusWordObject);
        }

        /// <summary>
        /// Builds one review row for each resolved object. The arguments are passed in this order:
        /// the friendly name, the sync value, the application value, an empty string, and a flag
        /// that is true when the two values are equal.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            var output = new ObservableCollection<ReviewParameterInfo>();

            if (_uartDaisyChainObject != null)
            {
                output.Add(new ReviewParameterInfo(DAISY_CHAIN_FRIENDLY_TEXT,
                                                   _motionController.ConfigHelperSync.CommunicationsSettings.UARTDaisyChain.ToString(),
                                                   _motionController.ConfigHelper.CommunicationsSettings.UARTDaisyChain.ToString(),
                                                   "",
                                                   _motionController.ConfigHelperSync.CommunicationsSettings.UARTDaisyChain == _motionController.ConfigHelper.CommunicationsSettings.UARTDaisyChain
                                                   )
                          );
            }

            if (_uartBaseFormatObject != null)
            {
                output.Add(new ReviewParameterInfo(UART_BASE_FORMAT_FRIENDLY_TEXT,
                                                   _motionController.ConfigHelperSync.CommunicationsSettings.UARTBaseFormat.ToString(),
                                                   _motionController.ConfigHelper.CommunicationsSettings.UARTBaseFormat.ToString(),
                                                   "",
                                                   _motionController.ConfigHelperSync.CommunicationsSettings.UARTBaseFormat == _motionController.ConfigHelper.CommunicationsSettings.UARTBaseFormat
                                                   )
                          );
            }

            if (_uartAutoStatusWordObject != null)
            {
                output.Add(new ReviewParameterInfo(UART_AUTO_STATUSWORD_FRIENDLY_TEXT,
                                                   _motionController.ConfigHelperSync.CommunicationsSettings.UARTStatusWord.ToString(),
                                                   _motionController.ConfigHelper.CommunicationsSettings.UARTStatusWord.ToString(),
                                                   "",
                                                   _motionController.ConfigHelperSync.CommunicationsSettings.UARTStatusWord == _motionController.ConfigHelper.CommunicationsSettings.UARTStatusWord
                                                   )
                          );
            }

            return output;
        }

        /// <summary>
        /// Builds a multi-line summary from the application values, one "name = value" line for
        /// each resolved object, under a localized header line followed by a blank line.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string textToShow = Category.Shunt.GetLocalizedDescription() + " resume:\n\n";

            if (_uartDaisyChainObject != null)
            {
                textToShow += "Daisy chain = " + _motionController.ConfigHelper.CommunicationsSettings.UARTDaisyChain + "\n";
            }

            if (_uartBaseFormatObject != null)
            {
                textToShow += "UART Base format = " + _motionController.ConfigHelper.CommunicationsSettings.UARTBaseFormat + "\n";

            }

            if (_uartAutoStatusWordObject != null)
            {
                textToShow += "UART Status Word notification = " + _motionController.ConfigHelper.CommunicationsSettings.UARTStatusWord + "\n";
            }

            return textToShow;
        }

        /// <summary>
        /// Returns an empty collection, so this category adds no motion parameters.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
        #endregion
    }
}
