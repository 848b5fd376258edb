/*
 * Gathers the drive registers that fall in the unknown category and are not blacklisted, and
 * handles them generically with no model mapping: each object's Value is the edited value and its
 * SyncValue the drive value. GetMCObjects builds the list that the other overrides iterate, so an
 * empty list yields empty results. Review rows are keyed by the object's Name, which ties
 * GetFriendlyCategoryInfo to WriteParametersToDrive.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MCManager.Models
{
    public class UnknownCategoryHelper : BaseCategoryHelper
    {
        /// <summary>
        /// Filled by GetMCObjects with read-write top-level entries and read-write sub-objects.
        /// </summary>
        private List<MCObject> _unknownCategoryObjects;

        public UnknownCategoryHelper(MotionController motionController)
            : base(motionController)
        {
            _unknownCategoryObjects = new List<MCObject>();
        }

        #region IConfigHelper

        protected override void GetMCObjects()
        {
            try
            {
                // Cleared first so repeated calls do not accumulate duplicates.
                _unknownCategoryObjects.Clear();
                // Top-level entries are kept only when they have a non-empty subindex and are
                // read-write; the second query keeps every non-blacklisted unknown entry so its
                // sub-objects can be scanned below.
                var objects = _motionController.RegisterList.Where(mcObject => mcObject.Category == Category.Unknown && !MCManagerClass.Instance.IsInBlackList(DataConverter.getNumericValueU32(mcObject.Index)) && mcObject.SubIndex != string.Empty && mcObject.AccessType == AccessTypeValue.ReadWrite);
                var otherObjects = _motionController.RegisterList.Where(mcObject => mcObject.Category == Category.Unknown && !MCManagerClass.Instance.IsInBlackList(DataConverter.getNumericValueU32(mcObject.Index)));
                
                if (objects != null && objects.Count() > 0)
                    _unknownCategoryObjects.AddRange(objects);

                if (otherObjects != null && otherObjects.Count() > 0)
                {
                    foreach (var otherObject in otherObjects)
                    {
                        // Only read-write sub-objects are taken; an entry without sub-objects
                        // contributes nothing here.
                        if (otherObject.SubObjects != null && otherObject.SubObjects.Count > 0)
                            _unknownCategoryObjects.AddRange(otherObject.SubObjects.Where(mcObject => mcObject.AccessType == AccessTypeValue.ReadWrite));
                    }
                }
            }
            catch
            {
                // On failure the list is emptied before rethrowing, so later calls see no objects
                // rather than a partial set.
                _unknownCategoryObjects.Clear();
                throw;
            }
        }

        protected override bool AreNotSynchedValues()
        {
            // True if any collected object's Value differs from its SyncValue.
            return _unknownCategoryObjects.Where(mcObject => mcObject.Value != mcObject.SyncValue).Count() > 0;
        }

        protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
        {
            ObservableCollection<MCObjectIOResult> ioResults = new ObservableCollection<MCObjectIOResult>();

            foreach (MCObject unknownObject in _unknownCategoryObjects)
            {
                // Results are collected without updating any model.
                MCObjectIOResult ioResult = _motionController.readMCObjectFromNetworkConfirmed(unknownObject);
                ioResults.Add(ioResult);
            }

            return ioResults;
        }

        protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive(ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            ObservableCollection<MCObjectIOResult> ioResults = new ObservableCollection<MCObjectIOResult>();
            
            foreach (MCObject unknownObject in _unknownCategoryObjects)
            {
                // If two objects share a Name, both match the first row with that name.
                ReviewParameterInfo reviewValue = reviewValues.FirstOrDefault(value => value.Name == unknownObject.Name);
                if (reviewValue != null && reviewValue.IsActive == true)
                {
                    MCObjectIOResult ioResult = _motionController.writeMCObjectToNetworkConfirmed(unknownObject);
                    ioResults.Add(ioResult);
                }
            }

            return ioResults;
        }

        protected override void UpdateDictionaryFromApplicationModel()
        {
            //Not relevant
        }

        protected override void UpdateModelsFromDictionary()
        {
            //Not relevant
        }

        protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
        {
            ObservableCollection<ReviewParameterInfo> info = new ObservableCollection<ReviewParameterInfo>();

            foreach (MCObject unknownObject in _unknownCategoryObjects)
            {
                info.Add(new ReviewParameterInfo(unknownObject.Name, unknownObject.SyncValue, unknownObject.Value, unknownObject.DataTypeGrid, ((unknownObject.SyncValue == unknownObject.Value))));
            }

            return info;
        }

        protected override string GetResumeCategoryInfo()
        {
            // No summary is produced for this category.
            return string.Empty;
        }

        protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
        {
            //Not relevant

            return new ObservableCollection<ReviewParameterInfo>();
        }

        #endregion
    }
}
