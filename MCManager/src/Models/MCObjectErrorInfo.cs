/*
 * Describes one object whose transfer failed, for display in a bindable error list. It holds the
 * index and subindex, the name, the value to write, the value read back, the error text and the
 * action the user picks. Actions holds the choices offered for the object and is filled by writing
 * IsMappable. SelectedAction holds the pick, and IsArrayIndex gives bold text to entries with an
 * empty subindex.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using MCLocalization;
using MCManager.Models.Enums;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class MCObjectErrorInfo : ViewModelBase
    {
        private string  _index;
        private string  _subIndex;
        private string  _name;
        private string  _value2Write;
        private string  _valueReaded;
        private string  _errorInfo;
        private ReadErrorsActionTypes _currentAction;
        private bool    _isMappable;
        private ObservableCollection<ReadErrorsActionTypes> _actions;

        public MCObjectErrorInfo(string index, string subindex, string name, string value_2write, string value_readed, string error_info, ReadErrorsActionTypes current_action)
        {
            this._index = index;
            this._subIndex = subindex;
            this._name = name;
            this._value2Write = value_2write;
            this._valueReaded = value_readed;
            this._errorInfo = error_info;
            this._currentAction = current_action;
            // The list starts empty and the constructor does not set IsMappable, so no choice is
            // offered until IsMappable is assigned. Meanwhile the given current_action stays
            // selected even though it is not in the list.
            this._actions = new ObservableCollection<ReadErrorsActionTypes>();
        }

        /// <summary>
        /// These plain setters raise no change notification, so a bound view keeps showing the old
        /// text after a write.
        /// </summary>
        public string Index 
        { 
            get { return this._index; } 
            set { this._index = value; }
        }

        public string SubIndex 
        { 
            get { return this._subIndex; } 
            set { this._subIndex = value; } 
        }

        public string Name 
        { 
            get { return this._name; } 
            set { this._name = value;  } 
        }

        public string Value2Write 
        { 
            get { return this._value2Write; } 
            set { this._value2Write = value; }
        }

        public string ValueReaded 
        { 
            get { return this._valueReaded; } 
            set { this._valueReaded = value; }
        }

        public string ErrorInfo 
        { 
            get { return this._errorInfo; } 
            set { this._errorInfo = value; }
        }

        /// <summary>
        /// Each write rebuilds the choices. None is always offered. True also offers
        /// MapToNewObject and selects it, while false leaves SelectedAction as it was.
        /// </summary>
        public bool IsMappable
        {
            get { return this._isMappable; }
            set { 
                this._isMappable = value;
                // The existing collection is cleared rather than replaced, so a list assigned
                // earlier through the Actions setter is the one that gets refilled.
                this._actions.Clear();
                this._actions.Add(ReadErrorsActionTypes.None);
                if (value)
                {
                    this._actions.Add(ReadErrorsActionTypes.MapToNewObject);
                    this.SelectedAction = ReadErrorsActionTypes.MapToNewObject;
                }
                this.OnPropertyChanged("Actions");
                this.OnPropertyChanged("IsArrayIndex");
            }
        }

        public ObservableCollection<ReadErrorsActionTypes> Actions
        {
            get { return this._actions; }
            set
            {
                this._actions = value;
                this.OnPropertyChanged("Actions");
            }
        }

        public ReadErrorsActionTypes SelectedAction
        {
            get { return this._currentAction; }
            set
            {
                this._currentAction = value;
                this.OnPropertyChanged("SelectedAction");
            }
        }

        public FontWeight IsArrayIndex
        {
            get {
                // An empty SubIndex gives Bold. A null SubIndex or any text gives Normal, because
                // String.Equals returns false when comparing null with an empty string.
                if (String.Equals(this.SubIndex, "", StringComparison.InvariantCultureIgnoreCase))
                    return FontWeights.Bold;
                return FontWeights.Normal;
            }
        }



    }
}
