/*
 * Drives the position-operation page of the wizard: profile acceleration, deceleration and
 * velocity, their display units, and a chart of position over time for one motor revolution.
 * Setting any profile value starts a background worker that rebuilds the chart. If the worker is
 * busy, a flag makes the completion handler start one more run, so changes made during a run merge
 * into one later refresh. The worker converts values to native counts, computes the curve, then
 * adds the new points on the UI thread before removing the old ones. The unit setters move the
 * stored values between units through the controller's units converter.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MCManager.ViewModels.ConfigurationWizard
{
    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;

    using MCManager.Models;
    using MCManager.Models.Chart;

    using System.Windows.Media;
    using System.Windows;

    internal class ConfigurationWizardOperationPositionViewModel : ViewModelBase
    {
        private MotionController _motionController;

        /// <summary>
        /// Set when a refresh is requested while the worker is running; it is cleared and acted on
        /// in WorkerRefreshChartWorkCompleted.
        /// </summary>
        private bool _mustRefreshChart;
        private BackgroundWorker _bWorkerRefreshChart;

        /// <summary>
        /// Chart points bound to the view. The worker adds and removes them only through the
        /// dispatcher, so the collection changes on the UI thread.
        /// </summary>
        private RadObservableCollection<ChartPoint> _motionChannel;

        private double _profileAcceleration;
        private double _profileDeceleration;
        private double _profileVelocity;
        /// <summary>
        /// Counts per revolution, used as the chart's target distance; the worker writes it on each
        /// refresh.
        /// </summary>
        private double _oneRevolution;
        /// <summary>
        /// Raised with null event data after each change of a profile value, alongside the chart
        /// refresh.
        /// </summary>
        public event EventHandler FieldsChanged;
        
        /// <summary>
        /// Current unit texts of the acceleration and velocity values. When a value is in "c/s2" or
        /// "c/s", the code skips the conversion back to native.
        /// </summary>
        private string _sAccelerationUnitsTo = "c/s2";
        private string _sVelocityUnitsTo = "c/s";

        public ConfigurationWizardOperationPositionViewModel(MotionController motionController)
        {
            this._motionController = motionController;

            // Create profile refresh Worker
            this._bWorkerRefreshChart = new BackgroundWorker();
            this._bWorkerRefreshChart.DoWork += new DoWorkEventHandler(WorkerRefreshChartDoWork);
            this._bWorkerRefreshChart.WorkerSupportsCancellation = true;
            // The completion handler restarts the worker when a change arrived during a run.
            this._bWorkerRefreshChart.RunWorkerCompleted += WorkerRefreshChartWorkCompleted;

            this._motionChannel = new RadObservableCollection<ChartPoint>();

            this._mustRefreshChart = false;
        }

        #region Properties

        public double ProfileAcceleration
        {
            get { return this._profileAcceleration; }
            set
            {
                this._profileAcceleration = value;

                // RunWorkerAsync throws InvalidOperationException while the worker is busy, so a
                // busy worker only gets the flag. The completion handler then starts one more run,
                // which reads the latest values.
                if (!this._bWorkerRefreshChart.IsBusy)
                {
                    this._bWorkerRefreshChart.RunWorkerAsync();
                }
                else
                {
                    this._mustRefreshChart = true;
                }

                this.OnPropertyChanged("ProfileAcceleration");

                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public double ProfileDeceleration
        {
            get { return this._profileDeceleration; }
            set
            {
                this._profileDeceleration = value;

                if (!this._bWorkerRefreshChart.IsBusy)
                {
                    this._bWorkerRefreshChart.RunWorkerAsync();
                }
                else
                {
                    this._mustRefreshChart = true;
                }

                this.OnPropertyChanged("ProfileDeceleration");

                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public String AccelerationUnitsTo
        {
            get
            {
                return this._sAccelerationUnitsTo;
            }
            set
            {
                // Converts each stored value from the old unit to native (skipped when the old
                // unit is already "c/s2"), then from native to the new unit. The unit field
                // changes only after both conversions, because the first step needs the old unit.
                // Assigning through ProfileAcceleration and ProfileDeceleration also triggers
                // chart refreshes and FieldsChanged.
                double tmpProfileAcceleration = this.ProfileAcceleration;
                if (this._sAccelerationUnitsTo != "c/s2")
                {
                    tmpProfileAcceleration = this._motionController.UnitsConverter.accelerationUserToNative(tmpProfileAcceleration, this._sAccelerationUnitsTo);
                }
                this.ProfileAcceleration =
                    this._motionController.UnitsConverter.accelerationNativeToUser(tmpProfileAcceleration, value);

                double tmpProfileDeceleration = this.ProfileDeceleration;
                if (this._sAccelerationUnitsTo != "c/s2")
                {
                    tmpProfileDeceleration = this._motionController.UnitsConverter.accelerationUserToNative(tmpProfileDeceleration, this._sAccelerationUnitsTo);
                }
                this.ProfileDeceleration =
                    this._motionController.UnitsConverter.accelerationNativeToUser(tmpProfileDeceleration, value);

                this._sAccelerationUnitsTo = value;
                OnPropertyChanged("AccelerationUnitsTo");
            }
        }

        public double ProfileVelocity
        {
            get { return this._profileVelocity; }
            set
            {
                this._profileVelocity = value;

                if (!this._bWorkerRefreshChart.IsBusy)
                {
                    this._bWorkerRefreshChart.RunWorkerAsync();
                }
                else
                {
                    this._mustRefreshChart = true;
                }

                this.OnPropertyChanged("ProfileVelocity");

                if (FieldsChanged != null)
                    FieldsChanged(this, null);
            }
        }

        public String VelocityUnitsTo
        {
            get
            {
                return this._sVelocityUnitsTo;
            }
            set
            {
                // Uses the same two-step conversion as acceleration: old unit to native unless it
                // is already "c/s", then native to the new unit, and only then the unit field is
                // updated.
                double tmpProfileVelocity = this.ProfileVelocity;
                if (this._sVelocityUnitsTo != "c/s")
                {
                    tmpProfileVelocity = this._motionController.UnitsConverter.velocityUserToNative(tmpProfileVelocity, this._sVelocityUnitsTo);
                }
                this.ProfileVelocity =
                    this._motionController.UnitsConverter.velocityNativeToUser(tmpProfileVelocity, value);

                this._sVelocityUnitsTo = value;
                OnPropertyChanged("VelocityUnitsTo");
            }
        }

        //Checkboxes
        public ObservableCollection<string> VelocityUnitsValues
        {
            get
            {
                // Works on a copy, so the converter's own list keeps all its entries. The two
                // removals drop the last two entries, and with fewer than two entries RemoveAt
                // throws ArgumentOutOfRangeException.
                ObservableCollection<string> tmp = new ObservableCollection<string>(this._motionController.UnitsConverter.VelocityUnitValues);
                tmp.RemoveAt(tmp.Count - 1);    // "RPM" is not allowed in this context
                tmp.RemoveAt(tmp.Count - 1);    // "% (of Vmax)" is not allowed in this context
                return tmp;
            }
        }

        public ObservableCollection<string> AccelerationUnitsValues
        {
            get
            {
                ObservableCollection<string> tmp = new ObservableCollection<string>(this._motionController.UnitsConverter.AccelerationUnitValues);
                tmp.RemoveAt(tmp.Count - 1);   // "RPM/sec" is not allowed in this context
                tmp.RemoveAt(tmp.Count - 1);    // "% (of Vmax/sec)" is not allowed in this context
                return tmp;
            }
        }

        // Chart
        public RadObservableCollection<ChartPoint> MotionChannel
        {
            get { return _motionChannel; }
            set
            {
                _motionChannel = value;
                OnPropertyChanged("MotionChannel");
            }
        }
        public string ChartHorizontalAxisTitle { get { return "Time (ms)"; } }
        public string ChartVerticalAxisTitle { get { return "Position (c)"; } }

        public MotionController MC
        {
            get { return this._motionController; }
        }

        public double OneRevolution { get => _oneRevolution; set { _oneRevolution = value; OnPropertyChanged("OneRevolution"); } }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the new curve off the UI thread. The old points are copied first so that, after
        /// the new points are added, exactly those old points are removed; for a moment the chart
        /// holds both sets.
        /// </summary>
        private void WorkerRefreshChartDoWork(object sender, DoWorkEventArgs e)
        {
            // First of all, keep a copy of the existing chart data
            List<ChartPoint> currentMotionPoints = new List<ChartPoint>(this._motionChannel);

            try
            {
                RadObservableCollection<ChartPoint> motionPoints = new RadObservableCollection<ChartPoint>();

				SolidColorBrush quickTestChartsColor = new SolidColorBrush((Color)ConfigParametersManager.Instance.GetValue("quick_test_color"));

                // Dividing by 1000 turns native counts per second into counts per millisecond, so
                // 10000 c/s gives 10 c/ms.
                double profileVelocityInCountsPerMillisecond =
                        this._motionController.UnitsConverter.velocityUserToNative(this.ProfileVelocity, this._sVelocityUnitsTo) * 1 / 1000;
                // Acceleration and deceleration are converted to native units the same way and
                // then divided by 1002.
                double profileAccelerationInCountsPerMillisecondPerSecond =
                        this._motionController.UnitsConverter.accelerationUserToNative(this.ProfileAcceleration, this._sAccelerationUnitsTo) * 1 / 1002;
                double profileDecelerationInCountsPerMillisecondPerSecond =
                        this._motionController.UnitsConverter.accelerationUserToNative(this.ProfileDeceleration, this._sAccelerationUnitsTo) * 1 / 1002;

                // theoretical (max) time to reach profile velocity, given profile acceleration in ms
                double theoreticalAccelerationTimeMS =
                        profileVelocityInCountsPerMillisecond /
                        profileAccelerationInCountsPerMillisecondPerSecond;

                // one revolution
                this.OneRevolution = 200;
                // One revolution in counts: 200 by default, the digital encoder's total resolution
                // for a digital encoder, or pole pairs times 6 for digital halls. A non-numeric PairPoles
                // makes long.Parse throw, which lands in the catch below.
                if (this._motionController.ConfigHelper.FeedbacksSettings.PositionSensor == MCManager.Models.Enums.PositionFeedbacks.DigitalEncoder)
                    this.OneRevolution = this._motionController.ConfigHelper.SensorsSettings.DigitalEncoderTotalResolution;

                else if (this._motionController.ConfigHelper.FeedbacksSettings.PositionSensor == MCManager.Models.Enums.PositionFeedbacks.DigitalHalls)
                    this.OneRevolution = long.Parse(this._motionController.ConfigHelper.MotorSettings.PairPoles) * 6;

                // theoretical (max) time to reach target position, given profile acceleration in ms
                double theoreticalTargetTimeMS =
                        Math.Sqrt(
                        this.OneRevolution / // in counts
                        (0.5 * profileAccelerationInCountsPerMillisecondPerSecond)
                        );

                // Samples 1001 points from time 0 to the earlier of the acceleration time (v / a)
                // and the target time (sqrt(rev / (½·a)), when one revolution is covered while
                // still accelerating). Position is ½·a·t², constant acceleration from rest.
                // Example: rev 200, a 1, v 10 c/ms gives 10 ms and 20 ms, so the curve runs to 10
                // ms and 50 counts. Double division does not throw, so a zero acceleration yields
                // infinite or NaN times instead of an exception.
                for (int i = 0, iMax = 1000; i <= iMax; i++)
                {
                    motionPoints.Add(new ChartPoint(
                           Math.Min(theoreticalAccelerationTimeMS, theoreticalTargetTimeMS) / iMax * i,
                            0.5 * profileAccelerationInCountsPerMillisecondPerSecond
                                * Math.Pow(Math.Min(theoreticalAccelerationTimeMS, theoreticalTargetTimeMS) / iMax * i,2)
                            ));
                }

                // Velocity is reached before one revolution, so one point closes the curve with a
                // straight constant-velocity segment. Its time is the remaining distance over
                // velocity plus the acceleration time: (200 − 50) / 10 + 10 = 25 ms at 200 counts.
                // Otherwise the parabola already ends at one revolution.
                if (theoreticalAccelerationTimeMS < theoreticalTargetTimeMS)
                {
                    // acceleration-deceleration profile
                    motionPoints.Add(new ChartPoint(
                        (this.OneRevolution - (0.5 * profileAccelerationInCountsPerMillisecondPerSecond
                            * Math.Pow(theoreticalAccelerationTimeMS, 2))) / profileVelocityInCountsPerMillisecond
                            + theoreticalAccelerationTimeMS, this.OneRevolution)
                    );
                }

                // Invoke blocks until the UI thread has added the points, so the removal of old
                // points further down always comes after the addition.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new Action(
                           delegate ()
                           {
                               this._motionChannel.AddRange(motionPoints);
                           }));
            }
            catch (Exception ex)
            {
                // On failure the message is shown on the UI thread and no new points are added.
                // The old points are still removed below, which leaves the chart empty.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new Action(
                           delegate ()
                           {
                               MCManagerClass.ShowError(ex.Message);
                           }));
            }

            // Finally, clean previous chart data
            this.RemoveMotionChannelPoints(currentMotionPoints);
        }

        /// <summary>
        /// Starts at most one extra run, however many changes arrived during the last one; that run
        /// reads the newest property values.
        /// </summary>
        private void WorkerRefreshChartWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this._mustRefreshChart)
            {
                this._mustRefreshChart = false;
                this._bWorkerRefreshChart.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Removes the given points on the UI thread, then raises MotionChannel so the chart
        /// redraws after the removal.
        /// </summary>
        private void RemoveMotionChannelPoints(IEnumerable<ChartPoint> pointsToRemove)
        {
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new Action(
                           delegate ()
                           {
                               MotionChannel.RemoveRange(pointsToRemove);

                               this.OnPropertyChanged("MotionChannel");
                           }));
        }
        #endregion
    }
}
