/*
 * Drives the wizard page for torque operation: the user sets a torque slope, and a chart shows the
 * ramp from zero to the motor's rated torque at that slope. Each slope change starts a background
 * worker, or marks a pending rerun if one is already running, so chart rebuilds never overlap and
 * a burst of changes collapses into one extra rebuild. The worker computes the points off the UI
 * thread. It marshals every change to MotionChannel through the application dispatcher, because
 * the bound chart collection belongs to the UI thread.
 */
using MCManager.Models.Chart;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using System.Collections.ObjectModel;
using MCManager.Models;
using System.Windows;
using System.ComponentModel;

namespace MCManager.ViewModels.ConfigurationWizard
{
    class ConfigurationWizardOperationTorqueViewModel : ViewModelBase
    {
        /// <summary>
        /// This is the default unit. The vertical axis title strips its last two characters to turn
        /// the slope unit into a torque unit.
        /// </summary>
        private string _sTorqueSlopeUnit = "mNm/s";
        public ConfigurationWizardOperationTorqueViewModel(MCManager.Models.MotionController motionController) {
            _motionController = motionController;
            _bWorkerRefreshChart = new BackgroundWorker();
            _bWorkerRefreshChart.DoWork += new DoWorkEventHandler(WorkerRefreshChartDoWork);
            _bWorkerRefreshChart.WorkerSupportsCancellation = true;
            _bWorkerRefreshChart.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerRefreshChartWorkCompleted);
            _motionChannel = new RadObservableCollection<ChartPoint>();
            _mustRefreshChart = false;
        }

        #region Properties

        public double TorqueSlope
        {
            get
            {
                return _torqueSlope;
            }
            set
            {
                _torqueSlope = value;
                // RunWorkerAsync throws if the worker is busy, so a change during a rebuild only
                // sets the flag that the completion handler checks.
                if(!_bWorkerRefreshChart.IsBusy)
                {
                    _bWorkerRefreshChart.RunWorkerAsync();
                }
                else{
                    _mustRefreshChart=true;
                }
                OnPropertyChanged("TorqueSlope");
                if(FieldsChanged!=null)
                    FieldsChanged(this,null);
            }
        }

        public String TorqueUnit
        {
            get
            {
                return _sTorqueSlopeUnit;
            }
            set
            {
                _sTorqueSlopeUnit=value;
                OnPropertyChanged("TorqueUnit");
            }
        }

        public ObservableCollection<string> TorqueUnitsValues
        {
            get
            {
                return _motionController.UnitsConverter.RotaryTorqueUnitValues;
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
                // Drops the trailing two characters, so "mNm/s" becomes "Torque (mNm)". A unit
                // shorter than two characters makes Substring throw.
                return "Torque (" + TorqueUnit.Substring(0,TorqueUnit.Length-2) + ")";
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

        /// <summary>
        /// Snapshots the current points first, so they are removed only after the new ones are
        /// added and the chart does not go empty between the two steps. The removal also runs when
        /// the calculation fails.
        /// </summary>
        private void WorkerRefreshChartDoWork(object sender, DoWorkEventArgs e)
        {
            List<ChartPoint> listPoints = new List<ChartPoint>(_motionChannel);
            try
            {
                RadObservableCollection<ChartPoint> motionPoints = new RadObservableCollection<ChartPoint>();
                SolidColorBrush color = new SolidColorBrush(((System.Windows.Media.Color)(Models.ConfigParametersManager.Instance.GetValue("quick_test_color"))));
                MotionController mc = _motionController;

                double t_wanted = mc.ConfigHelper.MotorSettings.MotorRatedTorque;
                double d_torque = TorqueSlope; // mNm per sec; 
                // Gives the time to reach rated torque in milliseconds; for example, a rated
                // torque of 500 at a slope of 250 per second gives 500 / 250 * 1000 = 2000 ms. A
                // zero slope yields infinity or NaN rather than an exception, since this is double
                // division.
                double t_max = t_wanted / d_torque * 1000; //time in msec    

                motionPoints.Add(new ChartPoint(0, 0));
                motionPoints.Add(new ChartPoint(t_max, t_wanted));

                // Invoke blocks the worker until the dispatcher has added the points, so the
                // removal below happens after them.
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
        /// Runs one more rebuild when the slope changed while the worker was busy. The rerun reads
        /// the latest TorqueSlope, so any number of queued changes need only one pass.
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
        /// Removes exactly the snapshotted point instances, so the points added by the current pass
        /// stay, then notifies so bindings refresh the chart.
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
        private double _torqueSlope;
        public event EventHandler FieldsChanged;
    }
}
