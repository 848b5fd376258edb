/*
 * Drives the wizard page for profile velocity: the user sets acceleration and deceleration in a
 * chosen unit, and a chart shows a trapezoid velocity profile up to the motor's maximum speed.
 * Changing either value starts a background chart rebuild or, if one is running, flags a single
 * rerun for the completion handler. Changing the unit converts both values through native counts
 * into the new unit, which in turn triggers the rebuild and FieldsChanged. The worker adds the new
 * points and then removes the old ones, both through the UI dispatcher, because the chart
 * collection is bound to the view.
 */
using MCManager.Models.Chart;
using System;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using System.Collections.ObjectModel;
using MCManager.Models;
using MCManager.Models.Enums;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardOperationVelocityViewModel : ViewModelBase
    {
        /// <summary>
        /// "c/s2" is treated as the native unit, so the unit setter skips conversion from it.
        /// </summary>
        private string _sAccelerationUnitsTo = "c/s2";
        public ConfigurationWizardOperationVelocityViewModel(MCManager.Models.MotionController motionController) {
            _motionController = motionController;
            _bWorkerRefreshChart = new BackgroundWorker();
            _bWorkerRefreshChart.DoWork += new DoWorkEventHandler(WorkerRefreshChartDoWork);
            _bWorkerRefreshChart.WorkerSupportsCancellation = true;
            _bWorkerRefreshChart.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRefreshChartWorkCompleted);
            _motionChannel = new RadObservableCollection<ChartPoint>();
            _mustRefreshChart = false;
        }

        #region Properties

        public double ProfileAcceleration
        {
            get
            {
                return _profileAcceleration;
            }
            set
            {
                _profileAcceleration = value;
                // RunWorkerAsync throws on a busy worker, so a change during a rebuild only sets
                // the rerun flag; ProfileDeceleration follows the same rule.
                if(!_bWorkerRefreshChart.IsBusy)
                {
                    _bWorkerRefreshChart.RunWorkerAsync();
                }
                else{
                    _mustRefreshChart=true;
                }
                OnPropertyChanged("ProfileAcceleration");
                if(FieldsChanged!=null)
                    FieldsChanged(this,null);
            }
        }

        public double ProfileDeceleration
        {
            get
            {
                return _profileDeceleration;
            }
            set
            {
                _profileDeceleration = value;
                if(!_bWorkerRefreshChart.IsBusy)
                {
                    _bWorkerRefreshChart.RunWorkerAsync();
                }
                else{
                    _mustRefreshChart=true;
                }
                OnPropertyChanged("ProfileDeceleration");
                if(FieldsChanged!=null)
                    FieldsChanged(this,null);
            }
        }

        public String AccelerationUnitsTo
        {
            get
            {
                return _sAccelerationUnitsTo;
            }

            // The field still holds the old unit during both conversions and is updated only at
            // the end. For example, switching away from "c/s2" skips the first conversion and only
            // converts from native to the new unit. Each assignment goes through its property
            // setter, so a unit change starts chart rebuilds and raises FieldsChanged twice in
            // all.
            set
            {
                double acc = ProfileAcceleration;
                if(_sAccelerationUnitsTo != "c/s2")
                {   //CONVERT UNITS FROM USER TO NATIVE
                    acc = _motionController.UnitsConverter.accelerationUserToNative(acc, _sAccelerationUnitsTo);
                }
                //Convert the native to the new units
                ProfileAcceleration = _motionController.UnitsConverter.accelerationNativeToUser(acc, value);

                double dcc = ProfileDeceleration;
                if(_sAccelerationUnitsTo != "c/s2")
                {   //CONVERT UNITS FROM USER TO NATIVE
                    dcc = _motionController.UnitsConverter.accelerationUserToNative(dcc, _sAccelerationUnitsTo);
                }
                //Convert the native to the new units
                ProfileDeceleration = _motionController.UnitsConverter.accelerationNativeToUser(dcc, value);

                _sAccelerationUnitsTo=value;
                OnPropertyChanged("AccelerationUnitsTo");
            }
        }

        public ObservableCollection<string> AccelerationUnitsValues
        {
            get
            {
                // Copies the converter's list and trims its last two entries. The list must
                // therefore end with the two excluded units and hold at least two items, or
                // RemoveAt throws. A new collection is built on every read.
                ObservableCollection<string> ocAcceleration=new ObservableCollection<string>(_motionController.UnitsConverter.AccelerationUnitValues);
                //Rpm unit is not allowed for profile
                ocAcceleration.RemoveAt(ocAcceleration.Count - 1);
                //RPM/s unit is not allowed for profile
                ocAcceleration.RemoveAt(ocAcceleration.Count - 1);

                return ocAcceleration;
            }
        }

        public RadObservableCollection<ChartPoint> MotionChannel {
            get {
                return _motionChannel;
            }
            set {
                _motionChannel = value;
                OnPropertyChanged("MotionChannel");
            }
        }

        public String ChartHorizontalAxisTitle
        {
            get
            {
                return "Time (ms)";
            }
        }

        public String ChartVerticalAxisTitle
        {
            get
            {
                return "Velocity (c/s)";
            }
        }

        public String VelocityUnit
        {
            get
            {
                return _motionController.UnitsConverter.VelocityUnit;
            }
        }

        #endregion

        public MCManager.Models.MotionController MC
        {
            get
            {
                return _motionController;
            }
        }

        private void WorkerRefreshChartDoWork(object sender, DoWorkEventArgs e)
        {
            // Snapshots the old points, which are removed after the new ones are in place,
            // including when the calculation throws.
            List<ChartPoint> listPoints = new List<ChartPoint>(_motionChannel);
            try
            {
                RadObservableCollection<ChartPoint> motionPoints = new RadObservableCollection<ChartPoint>();
                SolidColorBrush color = new SolidColorBrush(((System.Windows.Media.Color)(Models.ConfigParametersManager.Instance.GetValue("quick_test_color"))));
                MotionController mc = _motionController;

                // Worked trace: a max speed of 10000 gives v_wanted 10. A native acceleration of
                // 5010 gives acc 5 and v_max 2, and a native deceleration of 10020 gives dec 10
                // and t_down 1. The points below are then (0,0), (2,10000), (4,10000) and (5,0).
                double v_wanted = mc.ConfigHelper.MotorSettings.MaxMotorSpeed * 1.0 / 1000.0; //cnt/s
                double acc = mc.UnitsConverter.accelerationUserToNative(ProfileAcceleration, _sAccelerationUnitsTo) * 1.0 / 1002.0; // c/s/s
                double dec = mc.UnitsConverter.accelerationUserToNative(ProfileDeceleration, _sAccelerationUnitsTo) * 1.0 / 1002.0; // c/s/s
                // Holds the ramp-up time v_wanted / acc, used as an x coordinate. A zero
                // acceleration makes it infinite through double division rather than throwing.
                double v_max = v_wanted / acc; //when V is acchieved in  sec;
                double t_down = (v_wanted / dec) * 1; // sec

                motionPoints.Add(new ChartPoint(0, 0));
                motionPoints.Add(new ChartPoint(v_max, v_wanted*1000));
                // The constant-speed segment lasts as long as the ramp-up, so the plateau ends at
                // twice the ramp-up time, followed by a deceleration ramp of t_down.
                motionPoints.Add(new ChartPoint(v_max*2,v_wanted*1000));
                motionPoints.Add(new ChartPoint(v_max*2 + t_down, 0));


                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                {
                    _motionChannel.AddRange(motionPoints);
                });
            }
            catch(Exception ex)
            {
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
                {
                    Models.MCManagerClass.ShowError(ex.Message);
                });
            }
            RemoveMotionChannelPoints(listPoints);
        }

        /// <summary>
        /// Starts the single pending rerun. It reads the current acceleration, deceleration and
        /// unit, so several changes made during one pass are covered by one rebuild.
        /// </summary>
        private void WorkerRefreshChartWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(_mustRefreshChart)
            {
                _mustRefreshChart=false;
                _bWorkerRefreshChart.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs on the UI thread and blocks the worker until done. It removes only the snapshotted
        /// instances, then notifies the binding.
        /// </summary>
        private void RemoveMotionChannelPoints(IEnumerable<ChartPoint> pointsToRemove)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                _motionChannel.RemoveRange(pointsToRemove);
                OnPropertyChanged("MotionChannel");
            });
        }

        private MotionController _motionController;
        private bool _mustRefreshChart;
        private BackgroundWorker _bWorkerRefreshChart;
        private RadObservableCollection<ChartPoint> _motionChannel;
        private double _profileAcceleration;
        private double _profileDeceleration;
        public event EventHandler FieldsChanged;
    }
}
