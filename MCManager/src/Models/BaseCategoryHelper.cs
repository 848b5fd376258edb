/*
 * Defines the template shared by category helpers. Each public method first makes sure the helper
 * is bound to the given controller, fetching its objects again if needed, then calls the matching
 * abstract method in a subclass. Read and write calls wrap the subclass work in error handling.
 * They split the results into success objects, which are stored as the controller's network
 * values, and errors, which are returned and optionally printed. Two flags stop
 * model-to-dictionary updates while a read or a dictionary-to-model update is running.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    public abstract class BaseCategoryHelper
    {
        /// <summary>
        /// Set only through UpdateMotionController.
        /// </summary>
        protected MotionController _motionController;
        
        // Disable updating dictionary from application model or vice-versa 
        // when reading or updating parameters, to avoid erasing the network values
        private bool _isReadingParameters = false;
        /// <summary>
        /// Raised for the whole of UpdateModelsFromDictionary and cleared after it, even when the
        /// subclass call throws, because that exception is caught first.
        /// </summary>
        private bool _isUpdatingModelFromDictionary = false;

        protected abstract void GetMCObjects();
        protected abstract bool AreNotSynchedValues();

        // UPDATE from the drive
        protected abstract ObservableCollection<MCObjectIOResult> ReadParametersFromDrive();

        // WRITE to the drive
        protected abstract ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues);

        // UPDATE from/to the application
        protected abstract void UpdateDictionaryFromApplicationModel();
        protected abstract void UpdateModelsFromDictionary();

        // GET OTHER INFO
        protected abstract ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo();
        protected abstract string GetResumeCategoryInfo();
        protected abstract ObservableCollection<ReviewParameterInfo> GetMotionParameters();

        public BaseCategoryHelper(MotionController motionController)
        {
            // Starting from null makes the first call see a different controller, so GetMCObjects
            // runs. If null is passed in, the check fails and no objects are fetched.
            _motionController = null;
            UpdateMotionController(motionController);
        }

        /// <summary>
        /// Objects are fetched again only when a different controller instance is passed. If
        /// fetching throws, the error is shown and the controller is kept, so the calls go on with
        /// the objects the subclass left (null) instead of a null controller.
        /// </summary>
        private void UpdateMotionController(MotionController motionController)
        {
            if( _motionController != motionController )
            {
                _motionController = motionController;

                try
                {
                    GetMCObjects();
                }
                catch (Exception exc)
                {
                    MCManagerClass.ShowError(motionController, exc.Message);
                }
            }
        }

        public bool AreNotSynchedValues(MotionController motionController)
        {
            UpdateMotionController(motionController);
            return AreNotSynchedValues();
        }

        // UPDATE from the drive
        public ObservableCollection<MCObjectErrorInfo> ReadParametersFromDrive(MotionController motionController, bool printErrors)
        {
            // Raised before binding and reading, and cleared after the network values are stored.
            // While it is set, the public UpdateDictionaryFromApplicationModel does nothing.
            _isReadingParameters = true;
            UpdateMotionController(motionController);

            ObservableCollection<MCObjectIOResult> ioObjectsErrors = null;

            try
            {
                ioObjectsErrors = ReadParametersFromDrive();
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError(motionController, exc.Message);
                // After a failure, an empty result lets the rest of the method run normally: no
                // errors are printed, nothing is stored, and an empty error list is returned.
                ioObjectsErrors = new ObservableCollection<MCObjectIOResult>();
            }

            ObservableCollection<MCObject> successObjects = _motionController.getObjectsfromIOResult(ioObjectsErrors);
            ObservableCollection<MCObjectErrorInfo> errorsObjects = _motionController.getErrorsfromIOResult(ioObjectsErrors);

            if (printErrors && errorsObjects.Count > 0)
            {
                _motionController.printReadErrors(errorsObjects);
            }

            // Only objects that were read successfully become the controller's network values.
            _motionController.setControllerNetworkValues(successObjects);

            _isReadingParameters = false;

            return errorsObjects;
        }

        // WRITE to the drive
        public ObservableCollection<MCObjectErrorInfo> WriteParametersToDrive(
            MotionController motionController, 
            bool commitParameters, 
            bool printErrors, 
            bool writeOnlyModified, 
            bool updateDictionaryFromAppModelBeforeWriting, 
            ObservableCollection<ReviewParameterInfo> reviewValues)
	    {
            UpdateMotionController(motionController);

            // Keeps only entries whose IsSync is false. The subclass then writes just the settings
            // where the drive and application values differ.
            if (writeOnlyModified)
            {
                ObservableCollection<ReviewParameterInfo> reviewValuesFiltered = new ObservableCollection<ReviewParameterInfo>();
                foreach (ReviewParameterInfo value in reviewValues)
                {
                    if (!value.IsSync)
                    {
                        reviewValuesFiltered.Add(value);
                    }
                }
                reviewValues = reviewValuesFiltered;
            }

            ObservableCollection<MCObjectIOResult> ioObjectsErrors = null;

            try
            {
                // This runs inside the try, so if filling the dictionary fails, the write is
                // skipped and the result is empty.
                if (updateDictionaryFromAppModelBeforeWriting)
                {
                    UpdateDictionaryFromApplicationModel();
                }

                ioObjectsErrors = WriteParametersToDrive(reviewValues);
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError(motionController, exc.Message);
                ioObjectsErrors = new ObservableCollection<MCObjectIOResult>();
            }

            ObservableCollection<MCObject> successObjects = _motionController.getObjectsfromIOResult(ioObjectsErrors);
            ObservableCollection<MCObjectErrorInfo> errorsObjects = _motionController.getErrorsfromIOResult(ioObjectsErrors);

            if (printErrors && errorsObjects.Count > 0)
            {
                _motionController.printWriteErrors(errorsObjects);
            }

            _motionController.setControllerNetworkValues(successObjects);

            // Commit runs even when the write failed or wrote nothing. A commit failure is
            // reported with a fixed message instead of the exception text.
            if (commitParameters)
            {
                try
                {
                    _motionController.CommitParameters();
                }
                catch (Exception)
                {
                    MCManagerClass.ShowError(motionController, "Write parameters", "Unable to store parameters to non-volatile memory.");
                }
            }

            return errorsObjects;
        }

        // GET OTHER INFO
        public ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo(MotionController motionController, bool onlyModifiedObjects)
        {
            UpdateMotionController(motionController);
            ObservableCollection<ReviewParameterInfo> modifiedValues = GetFriendlyCategoryInfo();

            if (onlyModifiedObjects)
            {
                ObservableCollection<ReviewParameterInfo> modifiedValuesFiltered = new ObservableCollection<ReviewParameterInfo>();
                foreach (ReviewParameterInfo modifiedValue in modifiedValues)
                {
                    if (!modifiedValue.IsSync)
                    {
                        modifiedValuesFiltered.Add(modifiedValue);
                    }
                }
                modifiedValues = modifiedValuesFiltered;
            }

            return modifiedValues;
        }

        public void UpdateDictionaryFromApplicationModel(MotionController motionController)
        {
            // While either flag is set, the controller is not rebound either, because
            // UpdateMotionController is called only inside this guard.
            if( !_isReadingParameters && !_isUpdatingModelFromDictionary ) // Be aware, this setter is called when reading from the drive, so we have to 
            {                                                               // avoid overwritting the network values that are being read
                UpdateMotionController(motionController);

                try
                {
                    UpdateDictionaryFromApplicationModel();
                }
                catch (Exception exc)
                {
                    MCManagerClass.ShowError(motionController, exc.Message);
                }
            }
        }

        public void UpdateModelsFromDictionary(MotionController motionController)
        {
            // Raised so that any dictionary update set off while models change is ignored, instead
            // of writing model values back into the objects being read.
            _isUpdatingModelFromDictionary = true;
            UpdateMotionController(motionController);

            try
            {
                UpdateModelsFromDictionary();
            }
            catch (Exception exc)
            {
                MCManagerClass.ShowError(motionController, exc.Message);
            }

            _isUpdatingModelFromDictionary = false;
        }

        public string GetResumeCategoryInfo(MotionController motionController)
        {
            UpdateMotionController(motionController);
            return GetResumeCategoryInfo();
        }

        public string GetResumeModifiedCategoryInfo(MotionController motionController)
        {
            UpdateMotionController(motionController);
            string result = string.Empty;

            // Joins the out-of-sync entries with "\n" and no trailing newline. For example, two
            // such entries give "Motor type = A\nShunt available = B". If every entry is in sync,
            // the result is empty.
            bool isFirst = true;
            foreach (ReviewParameterInfo reviewParameterInfo in GetFriendlyCategoryInfo(motionController, true))
            {
                if (isFirst)
                {
                    isFirst = false;
                }
                else
                {
                    result += "\n";
                }

                // Units "-" means none, so nothing is appended. Any other unit follows the value
                // after one space.
                result += reviewParameterInfo.Name + " = " + reviewParameterInfo.UserValue + (reviewParameterInfo.Units != "-" ? " " + reviewParameterInfo.Units : string.Empty);
            }

            return result;
        }

        public ObservableCollection<ReviewParameterInfo> GetMotionParameters(MotionController motionController)
        {
            UpdateMotionController(motionController);
            return GetMotionParameters();
        }
    }
}
