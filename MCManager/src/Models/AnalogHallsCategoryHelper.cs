/*
 * Keeps six analog hall sensor settings in step between the drive and two string models. The six
 * settings are three offsets at object index 0x2341 and three gains at 0x2342, each at sub-indexes
 * 0x01 to 0x03. ConfigHelper holds the values being edited and ConfigHelperSync holds the values
 * last taken from the objects' SyncValue. The object fields stay null until GetMCObjects resolves
 * them, and reads, dictionary updates, review entries and the resume text each skip a null field.
 * Reads copy object values into both models, writes refresh only the drive-side model, and every
 * model update goes through the static UpdateModelFromMCObjects.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MCManager.ViewModels.ViewHelpers;
using MCLIB_NET;
using Unity;
using static MCManager.Models.DataConverter;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace MCManager.Models
{
    /// <summary>
    /// Category 5 - Properties - Analog Halls
    /// </summary>
    public class AnalogHallsCategoryHelper: BaseCategoryHelper
    {
        #region Constants

        /// <summary>
        /// Each label is both the Name of a review entry built in GetFriendlyCategoryInfo and the
        /// key WriteParametersToDrive searches for, so the two stay matched only while both use
        /// these constants; the resume text repeats the same words as separate literals.
        /// </summary>
        private const string LINEAR_HALLS_1_OFFSET_FRIENDLY_TEXT = "Linear hall 1 offset";
        private const string LINEAR_HALLS_2_OFFSET_FRIENDLY_TEXT = "Linear hall 2 offset";
        private const string LINEAR_HALLS_3_OFFSET_FRIENDLY_TEXT = "Linear hall 3 offset";
        private const string LINEAR_HALLS_1_GAIN_FRIENDLY_TEXT   = "Linear hall 1 gain";
        private const string LINEAR_HALLS_2_GAIN_FRIENDLY_TEXT   = "Linear hall 2 gain";
        private const string LINEAR_HALLS_3_GAIN_FRIENDLY_TEXT   = "Linear hall 3 gain";

        #endregion

        #region Objects

        /// <summary>
        /// Offsets are at index 0x2341 and gains at 0x2342, sub-indexes 0x01 to 0x03 each; all six
        /// stay null until GetMCObjects succeeds and are all reset to null if any lookup throws.
        /// </summary>
        private MCObject _linearHallsOffset1Object;
        private MCObject _linearHallsOffset2Object;
        private MCObject _linearHallsOffset3Object;
        private MCObject _linearHallsGain1Object;
        private MCObject _linearHallsGain2Object;
        private MCObject _linearHallsGain3Object;

        #endregion

        /// <summary>
        /// Resolves no objects itself, so the fields are null until GetMCObjects runs.
        /// </summary>
        public AnalogHallsCategoryHelper(MotionController motionController): base(motionController)
        {
        }

        /// <summary>
        /// Copies each non-null object into the models: its Value, passed through
        /// getNumericValueU16 and turned into a string, goes to ConfigHelper unless
        /// onlyUpdateDriveModel is true, and its SyncValue, converted the same way, always goes to
        /// ConfigHelperSync. Every object parameter defaults to null, so a caller naming just one,
        /// as the read and write paths do, changes only that setting and leaves the other five
        /// model fields as they were.
        /// </summary>
        private static void UpdateModelFromMCObjects(MotionController motionController, bool onlyUpdateDriveModel, MCObject linearHallsOffset1Object = null, MCObject linearHallsOffset2Object = null, MCObject linearHallsOffset3Object = null, MCObject linearHallsGain1Object = null, MCObject linearHallsGain2Object = null, MCObject linearHallsGain3Object = null)
        {
            if (linearHallsOffset1Object != null)
            {
                // The write path passes true so only the drive-side copy moves; reads and the
                // dictionary refresh pass false and overwrite the edited value as well.
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LinearHall1Offset = getNumericValueU16(linearHallsOffset1Object.Value).ToString();
                }
                // SyncValue is stored on every call, so the drive-side copy follows the object
                // whether the caller is reading, writing or refreshing.
                motionController.ConfigHelperSync.SensorsSettings.LinearHall1Offset = getNumericValueU16(linearHallsOffset1Object.SyncValue).ToString();
            }
            if (linearHallsOffset2Object != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LinearHall2Offset = getNumericValueU16(linearHallsOffset2Object.Value).ToString();
                }
                motionController.ConfigHelperSync.SensorsSettings.LinearHall2Offset = getNumericValueU16(linearHallsOffset2Object.SyncValue).ToString();
            }
            if (linearHallsOffset3Object != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LinearHall3Offset = getNumericValueU16(linearHallsOffset3Object.Value).ToString();
                }
                motionController.ConfigHelperSync.SensorsSettings.LinearHall3Offset = getNumericValueU16(linearHallsOffset3Object.SyncValue).ToString();
            }
            if (linearHallsGain1Object != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LinearGain1 = getNumericValueU16(linearHallsGain1Object.Value).ToString();
                }
                motionController.ConfigHelperSync.SensorsSettings.LinearGain1 = getNumericValueU16(linearHallsGain1Object.SyncValue).ToString();
            }
            if (linearHallsGain2Object != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LinearGain2 = getNumericValueU16(linearHallsGain2Object.Value).ToString();
                }
                motionController.ConfigHelperSync.SensorsSettings.LinearGain2 = getNumericValueU16(linearHallsGain2Object.SyncValue).ToString();
            }
            if (linearHallsGain3Object != null)
            {
                if (!onlyUpdateDriveModel)
                {
                    motionController.ConfigHelper.SensorsSettings.LinearGain3 = getNumericValueU16(linearHallsGain3Object.Value).ToString();
                }
                motionController.ConfigHelperSync.SensorsSettings.LinearGain3 = getNumericValueU16(linearHallsGain3Object.SyncValue).ToString();
            }
        }

        /// <summary>
        /// Looks up the six objects by index and sub-index strings, offsets first. If any lookup
        /// throws, every field is set back to null before rethrowing, so the helper never keeps a
        /// partial set: a failure on the second gain also clears the three offsets and the first
        /// gain already found.
        /// </summary>
        protected override void GetMCObjects()
        {
            try
            {
                this._linearHallsOffset1Object = this._motionController.getObjectByIndex("0x2341", "0x01");
                this._linearHallsOffset2Object = this._motionController.getObjectByIndex("0x2341", "0x02");
                this._linearHallsOffset3Object = this._motionController.getObjectByIndex("0x2341", "0x03");
                this._linearHallsGain1Object = this._motionController.getObjectByIndex("0x2342", "0x01");
                this._linearHallsGain2Object = this._motionController.getObjectByIndex("0x2342", "0x02");
                this._linearHallsGain3Object = this._motionController.getObjectByIndex("0x2342", "0x03");
            }
            catch
            {
                this._linearHallsOffset1Object = null;
                this._linearHallsOffset2Object = null;
                this._linearHallsOffset3Object = null;
                this._linearHallsGain1Object = null;
                this._linearHallsGain2Object = null;
                this._linearHallsGain3Object = null;
                // The bare throw passes the original exception and stack trace on to the caller.
                throw;
            }
        }

        /// <summary>
        /// Returns true when any of the six application values differs from its drive-side copy.
        /// The values are compared as strings with ordinal equality, so "5" and "05" count as
        /// different.
        /// </summary>
        protected override bool AreNotSynchedValues()
        {
            if (_motionController.ConfigHelperSync.SensorsSettings.LinearHall1Offset != _motionController.ConfigHelper.SensorsSettings.LinearHall1Offset ||
                _motionController.ConfigHelperSync.SensorsSettings.LinearHall2Offset != _motionController.ConfigHelper.SensorsSettings.LinearHall2Offset ||
                _motionController.ConfigHelperSync.SensorsSettings.LinearHall3Offset != _motionController.ConfigHelper.SensorsSettings.LinearHall3Offset ||
                _motionController.ConfigHelperSync.SensorsSettings.LinearGain1 != _motionController.ConfigHelper.SensorsSettings.LinearGain1 ||
                _motionController.ConfigHelperSync.SensorsSettings.LinearGain2 != _motionController.ConfigHelper.SensorsSettings.LinearGain2 ||
                _motionController.ConfigHelperSync.SensorsSettings.LinearGain3 != _motionController.ConfigHelper.SensorsSettings.LinearGain3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads each resolved object from the drive with a confirmed transfer, in the order
        /// offsets 1 to 3 then gains 1 to 3. After each read it copies the returned object's values
        /// into both models (onlyUpdateDriveModel is false), so a read replaces any unsaved edit in
        /// ConfigHelper. Unresolved objects are left out, so the list holds zero to six results in
        /// that order.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> resultsOperationList = new ObservableCollection<MCObjectIOResult>();

            // Each object is checked on its own, so a null field skips only its own read.
            if (_linearHallsOffset1Object != null)
            {
                MCObjectIOResult linearHallsOffset1 = _motionController.readMCObjectFromNetworkConfirmed(_linearHallsOffset1Object);
                // Passes the object carried by the result and names only one parameter, so the
                // other five settings are untouched.
                UpdateModelFromMCObjects(_motionController, false, linearHallsOffset1Object: linearHallsOffset1.Object);

                resultsOperationList.Add(linearHallsOffset1);
            }
            if (_linearHallsOffset2Object != null)
            {
                MCObjectIOResult linearHallsOffset2 = _motionController.readMCObjectFromNetworkConfirmed(_linearHallsOffset2Object);
                UpdateModelFromMCObjects(_motionController, false, linearHallsOffset2Object: linearHallsOffset2.Object);

                resultsOperationList.Add(linearHallsOffset2);
            }
            if (_linearHallsOffset3Object != null)
            {
                MCObjectIOResult linearHallsOffset3 = _motionController.readMCObjectFromNetworkConfirmed(_linearHallsOffset3Object);
                UpdateModelFromMCObjects(_motionController, false, linearHallsOffset3Object: linearHallsOffset3.Object);

                resultsOperationList.Add(linearHallsOffset3);
            }
            if (_linearHallsGain1Object != null)
            {
                MCObjectIOResult linearHallsGain1 = _motionController.readMCObjectFromNetworkConfirmed(_linearHallsGain1Object);
                UpdateModelFromMCObjects(_motionController, false, linearHallsGain1Object: linearHallsGain1.Object);

                resultsOperationList.Add(linearHallsGain1);
            }
            if (_linearHallsGain2Object != null)
            {
                MCObjectIOResult linearHallsGain2 = _motionController.readMCObjectFromNetworkConfirmed(_linearHallsGain2Object);
                UpdateModelFromMCObjects(_motionController, false, linearHallsGain2Object: linearHallsGain2.Object);

                resultsOperationList.Add(linearHallsGain2);
            }
            if (_linearHallsGain3Object != null)
            {
                MCObjectIOResult linearHallsGain3 = _motionController.readMCObjectFromNetworkConfirmed(_linearHallsGain3Object);
                UpdateModelFromMCObjects(_motionController, false, linearHallsGain3Object: linearHallsGain3.Object);

                resultsOperationList.Add(linearHallsGain3);
            }

            return resultsOperationList;
        }

        /// <summary>
        /// Writes only settings whose review entry, found by its friendly label, exists and is
        /// marked active; if several entries share a label, the first one decides. After each
        /// confirmed write only ConfigHelperSync is refreshed (onlyUpdateDriveModel is true), so
        /// the drive-side copy follows the object while ConfigHelper keeps the user's value. With
        /// an empty reviewValues nothing is written and an empty list is returned.
        /// </summary>
        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> resultsOperationList = new ObservableCollection<MCObjectIOResult>();

            // The Name must equal the constant exactly, as GetFriendlyCategoryInfo sets it;
            // entries with any other text are ignored.
            ReviewParameterInfo linearHalls1OffsetParameter = reviewValues.FirstOrDefault(value => value.Name == LINEAR_HALLS_1_OFFSET_FRIENDLY_TEXT);
            if (linearHalls1OffsetParameter != null && linearHalls1OffsetParameter.IsActive == true)
            {
                // The review entry only decides whether this setting is sent; the value written is
                // whatever the field object holds.
                MCObjectIOResult linearHallsOffset1 = _motionController.writeMCObjectToNetworkConfirmed(_linearHallsOffset1Object);
                UpdateModelFromMCObjects(_motionController, true, linearHallsOffset1Object: linearHallsOffset1.Object);

                resultsOperationList.Add(linearHallsOffset1);
            }

            ReviewParameterInfo linearHalls2OffsetParameter = reviewValues.FirstOrDefault(value => value.Name == LINEAR_HALLS_2_OFFSET_FRIENDLY_TEXT);
            if (linearHalls2OffsetParameter != null && linearHalls2OffsetParameter.IsActive == true)
            {
                MCObjectIOResult linearHallsOffset2 = _motionController.writeMCObjectToNetworkConfirmed(_linearHallsOffset2Object);
                UpdateModelFromMCObjects(_motionController, true, linearHallsOffset2Object: linearHallsOffset2.Object);

                resultsOperationList.Add(linearHallsOffset2);
            }

            ReviewParameterInfo linearHalls3OffsetParameter = reviewValues.FirstOrDefault(value => value.Name == LINEAR_HALLS_3_OFFSET_FRIENDLY_TEXT);
            if (linearHalls3OffsetParameter != null && linearHalls3OffsetParameter.IsActive == true)
            {
                MCObjectIOResult linearHallsOffset3 = _motionController.writeMCObjectToNetworkConfirmed(_linearHallsOffset3Object);
                UpdateModelFromMCObjects(_motionController, true, linearHallsOffset3Object: linearHallsOffset3.Object);

                resultsOperationList.Add(linearHallsOffset3);
            }

            ReviewParameterInfo linearHalls1GainParameter = reviewValues.FirstOrDefault(value => value.Name == LINEAR_HALLS_1_GAIN_FRIENDLY_TEXT);
            if (linearHalls1GainParameter != null && linearHalls1GainParameter.IsActive == true)
            {
                MCObjectIOResult linearHallsGain1 = _motionController.writeMCObjectToNetworkConfirmed(_linearHallsGain1Object);
                UpdateModelFromMCObjects(_motionController, true, linearHallsGain1Object: linearHallsGain1.Object);

                resultsOperationList.Add(linearHallsGain1);
            }

            ReviewParameterInfo linearHalls2GainParameter = reviewValues.FirstOrDefault(value => value.Name == LINEAR_HALLS_2_GAIN_FRIENDLY_TEXT);
            if (linearHalls2GainParameter != null && linearHalls2GainParameter.IsActive == true)
            {
                MCObjectIOResult linearHallsGain2 = _motionController.writeMCObjectToNetworkConfirmed(_linearHallsGain2Object);
                UpdateModelFromMCObjects(_motionController, true, linearHallsGain2Object: linearHallsGain2.Object);

                resultsOperationList.Add(linearHallsGain2);
            }

            ReviewParameterInfo linearHalls3GainParameter = reviewValues.FirstOrDefault(value => value.Name == LINEAR_HALLS_3_GAIN_FRIENDLY_TEXT);
            if (linearHalls3GainParameter != null && linearHalls3GainParameter.IsActive == true)
            {
                MCObjectIOResult linearHallsGain3 = _motionController.writeMCObjectToNetworkConfirmed(_linearHallsGain3Object);
                UpdateModelFromMCObjects(_motionController, true, linearHallsGain3Object: linearHallsGain3.Object);

                resultsOperationList.Add(linearHallsGain3);
            }

            return resultsOperationList;
        }

        /// <summary>
        /// Pushes each application-model string into its resolved object through setObjectValue,
        /// the reverse direction of UpdateModelsFromDictionary; the write path passes these same
        /// field objects to writeMCObjectToNetworkConfirmed.
        /// </summary>
        protected override void UpdateDictionaryFromApplicationModel()
        {
            if (_linearHallsOffset1Object != null)
            {
                _motionController.setObjectValue(_linearHallsOffset1Object, _motionController.ConfigHelper.SensorsSettings.LinearHall1Offset);
            }
            if (_linearHallsOffset2Object != null)
            {
                _motionController.setObjectValue(_linearHallsOffset2Object, _motionController.ConfigHelper.SensorsSettings.LinearHall2Offset);
            }
            if (_linearHallsOffset3Object != null)
            {
                _motionController.setObjectValue(_linearHallsOffset3Object, _motionController.ConfigHelper.SensorsSettings.LinearHall3Offset);
            }
            if (_linearHallsGain1Object != null)
            {
                _motionController.setObjectValue(_linearHallsGain1Object, _motionController.ConfigHelper.SensorsSettings.LinearGain1);
            }
            if (_linearHallsGain2Object != null)
            {
                _motionController.setObjectValue(_linearHallsGain2Object, _motionController.ConfigHelper.SensorsSettings.LinearGain2);
            }
            if (_linearHallsGain3Object != null)
            {
                _motionController.setObjectValue(_linearHallsGain3Object, _motionController.ConfigHelper.SensorsSettings.LinearGain3);
            }
        }

        /// <summary>
        /// Refreshes both models from all six objects in one call, using their current Value and
        /// SyncValue; null objects are skipped inside UpdateModelFromMCObjects.
        /// </summary>
        protected override void UpdateModelsFromDictionary()
        {
            UpdateModelFromMCObjects(_motionController, false, this._linearHallsOffset1Object, this._linearHallsOffset2Object, this._linearHallsOffset3Object, this._linearHallsGain1Object, this._linearHallsGain2Object, this._linearHallsGain3Object);
        }

        /// <summary>
        /// Builds one review entry per resolved object, in the same order as the reads. Each entry
        /// holds its label, the drive-side value, the application value, a "-" string and a flag
        /// that is true when the two values are equal as strings. WriteParametersToDrive later
        /// finds entries by these same labels.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> reviewValues = new ObservableCollection<ReviewParameterInfo>();

            if (_linearHallsOffset1Object != null)
            {
                // Both values come from the string models, not from the object, so the entry shows
                // what UpdateModelFromMCObjects or an edit last stored.
                reviewValues.Add(new ReviewParameterInfo(LINEAR_HALLS_1_OFFSET_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.LinearHall1Offset, _motionController.ConfigHelper.SensorsSettings.LinearHall1Offset, "-", _motionController.ConfigHelperSync.SensorsSettings.LinearHall1Offset == _motionController.ConfigHelper.SensorsSettings.LinearHall1Offset));
            }
            if (_linearHallsOffset2Object != null)
            {
                reviewValues.Add(new ReviewParameterInfo(LINEAR_HALLS_2_OFFSET_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.LinearHall2Offset, _motionController.ConfigHelper.SensorsSettings.LinearHall2Offset, "-", _motionController.ConfigHelperSync.SensorsSettings.LinearHall2Offset == _motionController.ConfigHelper.SensorsSettings.LinearHall2Offset));
            }
            if (_linearHallsOffset3Object != null)
            {
                reviewValues.Add(new ReviewParameterInfo(LINEAR_HALLS_3_OFFSET_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.LinearHall3Offset, _motionController.ConfigHelper.SensorsSettings.LinearHall3Offset, "-", _motionController.ConfigHelperSync.SensorsSettings.LinearHall3Offset == _motionController.ConfigHelper.SensorsSettings.LinearHall3Offset));
            }
            if (_linearHallsGain1Object != null)
            {
                reviewValues.Add(new ReviewParameterInfo(LINEAR_HALLS_1_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.LinearGain1, _motionController.ConfigHelper.SensorsSettings.LinearGain1, "-", _motionController.ConfigHelperSync.SensorsSettings.LinearGain1 == _motionController.ConfigHelper.SensorsSettings.LinearGain1));
            }
            if (_linearHallsGain2Object != null)
            {
                reviewValues.Add(new ReviewParameterInfo(LINEAR_HALLS_2_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.LinearGain2, _motionController.ConfigHelper.SensorsSettings.LinearGain2, "-", _motionController.ConfigHelperSync.SensorsSettings.LinearGain2 == _motionController.ConfigHelper.SensorsSettings.LinearGain2));
            }
            if (_linearHallsGain3Object != null)
            {
                reviewValues.Add(new ReviewParameterInfo(LINEAR_HALLS_3_GAIN_FRIENDLY_TEXT, _motionController.ConfigHelperSync.SensorsSettings.LinearGain3, _motionController.ConfigHelper.SensorsSettings.LinearGain3, "-", _motionController.ConfigHelperSync.SensorsSettings.LinearGain3 == _motionController.ConfigHelper.SensorsSettings.LinearGain3));
            }

            return reviewValues;
        }

        /// <summary>
        /// Builds a plain-text summary from the application model only: a localized category header
        /// and a blank line, then one "label = value" line per resolved object. Every line except
        /// the last gain's ends in a newline, so with only the offsets resolved and values 100, 200
        /// and 300 the text ends with "Linear hall 3 offset = 300" followed by a newline.
        /// </summary>
        protected override string GetResumeCategoryInfo()
        {
            string categoryInfo_AnalogHalls = Category.AnalogHalls.GetLocalizedDescription() + " resume:\n\n";

            if (_linearHallsOffset1Object != null)
            {
                categoryInfo_AnalogHalls += "Linear hall 1 offset = " + _motionController.ConfigHelper.SensorsSettings.LinearHall1Offset + "\n";
            }
            if (_linearHallsOffset2Object != null)
            {
                categoryInfo_AnalogHalls += "Linear hall 2 offset = " + _motionController.ConfigHelper.SensorsSettings.LinearHall2Offset + "\n";
            }
            if (_linearHallsOffset3Object != null)
            {
                categoryInfo_AnalogHalls += "Linear hall 3 offset = " + _motionController.ConfigHelper.SensorsSettings.LinearHall3Offset + "\n";
            }
            if (_linearHallsGain1Object != null)
            {
                categoryInfo_AnalogHalls += "Linear hall 1 gain = " + _motionController.ConfigHelper.SensorsSettings.LinearGain1 + "\n";
            }
            if (_linearHallsGain2Object != null)
            {
                categoryInfo_AnalogHalls += "Linear hall 2 gain = " + _motionController.ConfigHelper.SensorsSettings.LinearGain2 + "\n";
            }
            if (_linearHallsGain3Object != null)
            {
                categoryInfo_AnalogHalls += "Linear hall 3 gain = " + _motionController.ConfigHelper.SensorsSettings.LinearGain3;
            }

            return categoryInfo_AnalogHalls;
        }

        /// <summary>
        /// The category contributes no motion parameters, so this always returns a new empty
        /// collection.
        /// </summary>
        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            return new ObservableCollection<ReviewParameterInfo>();
        }
    }
}
