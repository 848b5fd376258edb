/*
 * Supports choosing a motor source in the wizard: a flag for using the motor database, a selected
 * database entry and a searchable list of the database's motors. MotorsFiltered is a single
 * collection created once from the shared database list. UpdateFilteredList refills it in place
 * whenever SearchText is set, so bound views get Clear and Add notifications instead of a new
 * collection. Changing the database flag or the selected motor raises FieldsChanged so the wizard
 * can react.
 */
using MCManager.Models;
using static MCManager.Models.MotorDatabase;
using MCManager.ViewModels.ViewHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardMotorSourceViewModel : ViewModelBase
    {
        public event EventHandler FieldsChanged;
        private MotionController _motionController;
        private ObservableCollection<MotorDatabaseEntry>                _MotorsFiltered;
        private bool                    _bIsMotorDatabaseChecked;
        private MotorDatabaseEntry      _motorDBEntrySelected;
        private MotorDatabaseEntry      _selectedMotor;
        private string _searchText = "";

        public ConfigurationWizardMotorSourceViewModel(MotionController motionController, bool bLoadMotorValues)
        {
            _motionController = motionController;
            // The filtered list starts as a copy of every database motor, matching what an empty
            // search shows.
            _MotorsFiltered = new ObservableCollection<MotorDatabaseEntry>(Motors);
        }

        public MotionController MotionController
        {
            get
            {
                return _motionController;
            }
            set
            {
                _motionController = value;
                OnPropertyChanged("MotionController");
            }
        }

        /// <summary>
        /// The field is set before FieldsChanged is raised, so handlers read the new value through
        /// the getter.
        /// </summary>
        public bool IsMotorDatabaseChecked
        {
            get
            {
                return _bIsMotorDatabaseChecked;
            }
            set
            {
                _bIsMotorDatabaseChecked = value;
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }
                OnPropertyChanged("IsMotorDatabaseChecked");
            }
        }

        /// <summary>
        /// Setting a motor raises FieldsChanged with null event args after the field is updated.
        /// </summary>
        public MotorDatabaseEntry MotorSelected
        {
            get { return _motorDBEntrySelected; }
            set
            {
                _motorDBEntrySelected = value;
                UpdateMotorSelected();
                if (FieldsChanged != null)
                {
                    FieldsChanged(this, null);
                }

            }
        }

        private void UpdateMotorSelected()
        {
            MotorDatabaseEntry entry = _motorDBEntrySelected;
            
        }

        public List<MotorDatabaseEntry> Motors
        {
            get
            {
                return Models.MotorDatabase.Instance.Motors;
            }
        }

        public ObservableCollection<MotorDatabaseEntry> MotorsFiltered
        {
            get
            {
                return _MotorsFiltered;
            }
        }

        public MotorDatabaseEntry SelectedMotor
        {
            get { return _selectedMotor;  }
            set { _selectedMotor = value;  }
        }

        /// <summary>
        /// Each assignment, including one with the same text, clears and rebuilds MotorsFiltered.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                UpdateFilteredList();
            }
        }

        /// <summary>
        /// Updates the filtered  motors list from a searched text
        /// </summary>
        public void UpdateFilteredList()
        {
            MotorsFiltered.Clear();

            // Null or empty search text shows all motors. Otherwise matching is a case-insensitive
            // substring test: for example, "bru" matches a motor named "BrushMotor".
            if (!String.IsNullOrEmpty(SearchText))
            {
                foreach (var motor in Motors)
                {
                    // Name, manufacturer and reference must not be null, because ToLower is called
                    // on each of them. A motor matches if any of the four fields contains the
                    // text.
                    if (motor.name.ToLower().Contains(SearchText.ToLower()) || motor.manufacturer.ToLower().Contains(SearchText.ToLower())
                        || motor.reference.ToLower().Contains(SearchText.ToLower()) || motor.MotorType.GetLocalizedDescription().ToLower().Contains(SearchText.ToLower()))
                    {
                        MotorsFiltered.Add(motor);
                    }
                }
            }
            else
            {
                foreach (var motor in Motors)
                {
                    MotorsFiltered.Add(motor);
                }
            }
            OnPropertyChanged("MotorsFiltered");
        }
    }
}
