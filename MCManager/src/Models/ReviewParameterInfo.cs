/*
 * Represents one row of the review tree: a parameter's name, drive value, user value, units and
 * sync flag, plus child rows of the same type. Each property setter raises a change notification
 * for binding. IsActive is derived: a node with children reports a tri-state summary of them, a
 * leaf reports its own stored value, and setting it pushes the value down to every descendant. A
 * parent is not notified when a child changes, so UpdateRecursiveIsActiveProperty re-raises
 * IsActive across a subtree to refresh bound views.
 */
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// To show the syncronization status in the "Review configurations" panel
    /// </summary>
    public class ReviewParameterInfo : ViewModelBase
    {


        private string _name;

        /// <summary>
        /// Parameter Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                this.OnPropertyChanged("Name");
            }
        }

        private string _syncValue;

        /// <summary>
        /// Drive parameter value
        /// </summary>
        public string SyncValue
        {
            get { return _syncValue; }
            set
            {
                _syncValue = value;
                this.OnPropertyChanged("SyncValue");
            }
        }

        private string _userValue;

        /// <summary>
        /// User selected value
        /// </summary>
        public string UserValue
        {
            get { return _userValue; }
            set
            {
                _userValue = value;
                this.OnPropertyChanged("UserValue");
            }
        }

        private string _units;

        /// <summary>
        /// Register units
        /// </summary>
        public string Units
        {
            get { return _units; }
            set
            {
                _units = value;
                this.OnPropertyChanged("Units");
            }
        }

        private bool _isSync;

        /// <summary>
        /// If the parameter is syncronized or not
        /// </summary>
        public bool IsSync
        {
            get { return _isSync; }
            set
            {
                _isSync = value;
                this.OnPropertyChanged("IsSync");
            }
        }

        /// <summary>
        /// Used only while the node has no children; once it has children, the getter ignores this
        /// field.
        /// </summary>
        private bool? _isActive;

        public bool? IsActive
        {
            get
            {
                // Example: children true, true give true; false, false give false; true, false
                // give null; and any null child forces both flags to false, which gives null.
                if (_parametersInfoValues.Count > 0)
                {
                    // Both flags start unknown (null); each becomes true only on the first
                    // matching child and stays false once any child contradicts it.
                    bool? bAllIsActive = null;
                    bool? bAllIsNotActive = null;

                    foreach (ReviewParameterInfo childParameterInfo in _parametersInfoValues)
                    {
                        if (childParameterInfo.IsActive == null)
                        {
                            bAllIsActive = false;
                            bAllIsNotActive = false;
                        }
                        else if (childParameterInfo.IsActive == true)
                        {
                            bAllIsNotActive = false;
                            if (bAllIsActive == null)
                                bAllIsActive = true;
                        }
                        else
                        {
                            bAllIsActive = false;
                            if (bAllIsNotActive == null)
                                bAllIsNotActive = true;
                        }
                    }
                    if (bAllIsActive == true)
                        return true;
                    else if (bAllIsNotActive == true)
                        return false;
                    else
                        return null;
                }
                else
                {
                    return _isActive;
                }
            }
            set
            {
                _isActive = value;
                // Each child's own setter repeats this step for its children, so the value reaches
                // the whole subtree and every node raises its own notification.
                foreach (ReviewParameterInfo childParameterInfo in _parametersInfoValues)
                {
                    childParameterInfo.IsActive = value;
                }
                // Ancestors are not notified here; call UpdateRecursiveIsActiveProperty on the
                // root to refresh their summaries.
                this.OnPropertyChanged("IsActive");
            }
        }

        private ObservableCollection<ReviewParameterInfo> _parametersInfoValues;

        public ObservableCollection<ReviewParameterInfo> ParametersInfoValues
        {
            get { return _parametersInfoValues; }
            set
            {
                _parametersInfoValues = value;
                this.OnPropertyChanged("ParametersInfoValues");
            }
        }



        /// <summary>
        /// Builds the object ReviewParameterInfo
        /// </summary>
        /// <param name="name">Reading register name</param>
        /// <param name="syncValue">Drive parameter value</param>
        /// <param name="userValue">User selected value</param>
        /// <param name="units">Register units</param>
        /// <param name="isSync">If the parameter is syncronized or not</param>
        public ReviewParameterInfo(string name, string syncValue, string userValue, string units, bool isSync)
        {
            _name = name;
            _syncValue = syncValue;
            _userValue = userValue;
            _units = units;
            _isSync = isSync;
            // A new node starts active with an empty child list, so IsActive returns true until
            // children are added.
            _isActive = true;
            _parametersInfoValues = new ObservableCollection<ReviewParameterInfo>();
        }


        /// <summary>
        /// Just to update the IsActive property of all the level if any of the leaves is updated
        /// </summary>
        public void UpdateRecursiveIsActiveProperty()
        {
            // Raising on this node before recursing means one call on the root refreshes the
            // summary at every level.
            this.OnPropertyChanged("IsActive");
            foreach(ReviewParameterInfo childParameterInfo in _parametersInfoValues)
            {
                childParameterInfo.UpdateRecursiveIsActiveProperty();
            }
        }

    }


}
