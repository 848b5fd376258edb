/*
 * Backs a dialog for checking parameters before they are written to a motion controller. The
 * constructor takes a WriteParametersReview handed over in the main region's Context and loads the
 * parameter rows for its controller through CategoryHelper. It then sets the selection, commit and
 * show-only-modified options. OK closes the window and runs that object's SaveCommand with the
 * chosen options. The header's AllSelected state is derived from the rows each time it is read.
 */
using MCManager.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace MCManager.ViewModels
{
    public class WriteParametersWindowViewModel : ViewModelBase
    {
        private readonly IRegionManager _regionManager;
        private MCManager.Models.WriteParametersReview _saveReview;
        private RadWindow _window;
        private bool? _bAllSelected;
        private bool _bCommitChanges;
        private bool _bShowOnlyModified;
        ObservableCollection<ReviewParameterInfo> _parametersInfoValues;


        public WriteParametersWindowViewModel()
        {
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
            // The Context must hold a WriteParametersReview when this is built, or the cast
            // throws. It is then replaced with an empty string, so a later reader of Context no
            // longer finds this object.
            _saveReview = (MCManager.Models.WriteParametersReview)_regionManager.Regions[RegionNames.MainRegion].Context;
            _regionManager.Regions[RegionNames.MainRegion].Context = "";

             
            // Must run before AllSelected is set, because that setter walks _parametersInfoValues.
            InitializeReviewParametersInfo();

            AllSelected = true;
            CommitChanges = Convert.ToBoolean(MCManager.Models.ConfigurationManager.Instance.GetValue("IsSaveToNonVolatileCheckedInWriteWindow"));
            ShowOnlyModified = false;

            this.OkCommand = new DelegateCommand<object>(this.OnOk);
            this.CancelCommand = new DelegateCommand<object>(this.OnCancel);
        }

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

        


        public bool ShowOnlyModified
        {
            get
            {
                return _bShowOnlyModified;
            }
            set
            {
                _bShowOnlyModified = value;
                OnPropertyChanged("ShowOnlyModified");
            }
        }

        /// <summary>
        /// When rows exist, the stored value is ignored and the state is computed. It is true when
        /// every row's IsActive is true, false when every one is false, and null when they are
        /// mixed or any row is null. Example: true, true gives true; false, true gives null. With
        /// no rows, the last value set is returned.
        /// </summary>
        public bool? AllSelected
        {
            get
            {
                if (_parametersInfoValues.Count > 0)
                {
                    bool? bTemp;

                    bool? bReturn = null;
                    bool? bReturnFalse = null;

                    foreach (ReviewParameterInfo pInfo in _parametersInfoValues)
                    {
                        bTemp = pInfo.IsActive;

                        if( bTemp.HasValue == false)
                        {
                            bReturn = false;
                            bReturnFalse = false;
                        }
                        else
                        {
                            // Setting bReturnFalse to false records that some row is on. bReturn
                            // stays true only while no earlier row was off or null.
                            if (bTemp.HasValue && (bool)bTemp == true)
                            {
                                bReturnFalse = false;

                                if (bReturn != null)
                                    continue;

                                bReturn = true;
                            }
                            else
                            {
                                bReturn = false;

                                if (bReturnFalse == null)
                                    bReturnFalse = true;
                            }
                        }
                    }

                    if (bReturn == true)
                        return true;
                    else if (bReturnFalse == true)
                        return false;
                    else
                        return null;
                }
                else
                {
                    return _bAllSelected;
                }
            }
            set
            {
                _bAllSelected = value;

                OnPropertyChanged("AllSelected");
                UpdateSelectedValues(value);
            }
        }

        public ObservableCollection<ReviewParameterInfo> ParametersInfoValues
        {
            get
            {
                return _parametersInfoValues;
            }
            set
            {
                _parametersInfoValues = value;
                OnPropertyChanged("ParametersInfoValues");
            }
        }

        public bool CommitChanges
        {
            get
            {
                return _bCommitChanges;
            }
            set
            {
                _bCommitChanges = value;
                OnPropertyChanged("CommitChanges");
            }
        }


        public ICommand OkCommand { get; private set; }
        /// <summary>
        /// The window closes before saving. The argument list is positional: the commit flag first,
        /// then ShowOnlyModified, then the parameter collection, and SaveCommand receives all three
        /// as one object.
        /// </summary>
        public void OnOk(object arg)
        {
            _window.Close();

            List<object> args = new List<object>();

            args.Add(CommitChanges);
            args.Add(ShowOnlyModified);
            args.Add(ParametersInfoValues);

            _saveReview.SaveCommand.Execute(args);
        }

        public ICommand CancelCommand { get; private set; }
        public void OnCancel(object arg)
        {
            _window.Close();
        }

        /// <summary>
        /// Each row is asked to refresh its IsActive state first. AllSelected is announced
        /// afterwards, so the view re-reads the computed header.
        /// </summary>
        internal void UpdateSelected()
        {
            foreach(ReviewParameterInfo pInfo in _parametersInfoValues)
            {
                pInfo.UpdateRecursiveIsActiveProperty();
            }

            OnPropertyChanged("AllSelected");
        }

        private void UpdateSelectedValues(bool? bValue)
        {
            // Null, the mixed header state, changes no row.
            if (bValue.HasValue)
            {
                bool bToggle = bValue.Value;

                foreach( ReviewParameterInfo parameterInfo in _parametersInfoValues)
                {
                    parameterInfo.IsActive = bToggle;
                }
            }
        }

        private void InitializeReviewParametersInfo()
        {
            _parametersInfoValues = MCManager.Models.CategoryHelper.GetReviewParametersInfo(_saveReview.CurrentMotionController);
            OnPropertyChanged("ParametersInfoValues");
        }
    }
}
