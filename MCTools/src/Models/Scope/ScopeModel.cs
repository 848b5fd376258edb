using MCManager.Models;
using MCTools.Models.Scope.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MCTools.Models.Scope
{
	/// <summary>
	/// Polling scope: while Worker runs, every enabled register channel is read about every
	/// SampleRate milliseconds and plotted against elapsed seconds; the view keeps the last
	/// Duration seconds.
	/// </summary>
	public class ScopeModel : ViewModelBase
	{
		protected readonly MotionController _motionController;
		public BackgroundWorker _bWorkerScopePosition;
		private ObservableCollection<IScopeChannel> _channels;
		private uint _u32RatedCurrentValue;
		private double _dChartTime;
		private double _minX;
		private double _maxX;
		private double _duration;
		private ScopeState _state;

		public ScopeModel(MotionController motionController)
		{
			_motionController = motionController;
			_channels = new ObservableCollection<IScopeChannel>();
			_bWorkerScopePosition = new BackgroundWorker();
			_bWorkerScopePosition.DoWork += WorkerScopeDoWork;
			_bWorkerScopePosition.WorkerSupportsCancellation = true;
			SampleRate = 20;
			_duration = 10;
			_maxX = 10;
		}

		public BackgroundWorker Worker { get { return _bWorkerScopePosition; } }

		/// <summary>
		/// Taken up by the worker at its next pass: clears every curve and restarts the clock.
		/// </summary>
		public bool IsResetActive { get; set; }

		public uint SampleRate { get; set; }

		public ObservableCollection<IScopeChannel> Channels
		{
			get { return _channels; }
			set { _channels = value; OnPropertyChanged("Channels"); }
		}

		public string ChartHorizontalAxisTitle { get { return "Time (s)"; } }

		public ScopeState State
		{
			get { return _state; }
			set { _state = value; OnPropertyChanged("State"); }
		}

		public double Duration
		{
			get { return _duration; }
			set { _duration = value; OnPropertyChanged("Duration"); }
		}

		public double MinX
		{
			get { return _minX; }
			set { if (_minX != value) { _minX = value; OnPropertyChanged("MinX"); } }
		}

		public double MaxX
		{
			get { return _maxX; }
			set { if (_maxX != value) { _maxX = value; OnPropertyChanged("MaxX"); } }
		}

		private void WorkerScopeDoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker worker = (BackgroundWorker)sender;
			State = ScopeState.Preparing;
			try
			{
				MCObject ratedCurrent = _motionController.getObjectByIndex("0x6075", "0x0");
				_u32RatedCurrentValue = DataConverter.getNumericValueU32(_motionController.readMCObjectFromNetwork(ratedCurrent).Value);
			}
			catch (Exception)
			{
			}

			Stopwatch watch = Stopwatch.StartNew();
			long lastLoopTime = watch.ElapsedTicks;
			State = ScopeState.CollectingData;
			while (!worker.CancellationPending)
			{
				double elapsed_ms = (double)(watch.ElapsedTicks - lastLoopTime) / Stopwatch.Frequency * 1000;
				if (elapsed_ms <= SampleRate)
				{
					Thread.Sleep(Math.Max((int)(SampleRate - elapsed_ms), 0));
				}
				else
				{
					try
					{
						List<ScopeRegisterChannel> channels = Channels.OfType<ScopeRegisterChannel>().Where(ch => ch.ChannelEnabled).ToList();
						List<decimal?> values = channels.Select(ch => ConvertValueToDecimal(_motionController,
							_motionController.readMCObjectFromNetwork(ch.Object), ch.Type, _u32RatedCurrentValue)).ToList();

						// The sample is stamped when the reads finish, so slow reads stretch the
						// time axis instead of bunching the points.
						long now = watch.ElapsedTicks;
						_dChartTime += (double)(now - lastLoopTime) / Stopwatch.Frequency;
						lastLoopTime = now;
						double time = Math.Round(_dChartTime, 3);
						MinX = Math.Max(_dChartTime - Duration, 0);
						MaxX = Math.Max(_dChartTime, Duration);

						Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
						{
							for (int i = 0; i < channels.Count; i++)
							{
								AddPoint(channels[i].ChartPoints, new ScopeChartPoint(values[i], time), MinX);
							}
						}));
					}
					catch (Exception)
					{
					}
				}

				if (IsResetActive)
				{
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
					{
						foreach (IScopeChannel ch in Channels)
						{
							ch.ChartPoints.Clear();
						}
					}));
					_dChartTime = 0;
					watch.Restart();
					lastLoopTime = watch.ElapsedTicks;
					IsResetActive = false;
				}
			}
			e.Cancel = true;
			State = ScopeState.IDLE;
		}

		/// <summary>
		/// Adds one sample to a curve held in ascending time order. A flat run keeps only its first
		/// and its newest point, and the points older than minX leave the curve.
		/// </summary>
		internal static void AddPoint(RadObservableCollection<ScopeChartPoint> points, ScopeChartPoint point, double minX)
		{
			int count = points.Count;
			if (count > 1 && points[count - 2].Value == point.Value && points[count - 1].Value == point.Value)
			{
				points.RemoveAt(count - 1);
			}
			points.Add(point);
			points.RemoveRange(points.TakeWhile(p => p.Time < minX).ToList());
		}

		/// <summary>
		/// Converts a register's synchronised raw value into user units for the register type;
		/// null when the object, its SyncValue or its data type gives no number.
		/// </summary>
		internal static decimal? ConvertValueToDecimal(MotionController motionController, MCObject obj, RegisterType regType, uint ratedCurrentValue)
		{
			if (obj == null || obj.SyncValue == null)
				return null;

			int fromBase = obj.Value.StartsWith("0x") ? 16 : 10;
			double val;
			switch (obj.DataType)
			{
				case DataTypeValue.UInt8:
				case DataTypeValue.UInt16:
				case DataTypeValue.UInt32:
				case DataTypeValue.UInt64:
					val = Convert.ToUInt64(obj.SyncValue, fromBase);
					break;
				case DataTypeValue.Int8:
					val = Convert.ToSByte(obj.SyncValue, fromBase);
					break;
				case DataTypeValue.Int16:
					val = Convert.ToInt16(obj.SyncValue, fromBase);
					break;
				case DataTypeValue.Int32:
					val = Convert.ToInt32(obj.SyncValue, fromBase);
					break;
				case DataTypeValue.Int64:
					val = Convert.ToInt64(obj.SyncValue, fromBase);
					break;
				default:
					return null;
			}

			// A Motion register is converted as the quantity the current operation mode moves.
			if (regType == RegisterType.Motion)
			{
				var mode = motionController.ConfigHelperSync.MotionSettings.OperationMode;
				regType = SettingsMotion.IsPositionOperationMode(mode) ? RegisterType.Position
					: SettingsMotion.IsVelocityOperationMode(mode) ? RegisterType.Velocity
					: SettingsMotion.IsTorqueOperationMode(mode) ? RegisterType.Torque : RegisterType.Regular;
			}

			UnitsConverter units = motionController.UnitsConverter;
			switch (regType)
			{
				case RegisterType.Position:
					val = units.positionNativeToUser(val, units.PositionUnit);
					break;
				case RegisterType.Velocity:
					val = units.velocityNativeToUser(val, units.VelocityUnit);
					break;
				case RegisterType.Acceleration:
					val = units.accelerationNativeToUser(val, units.AccelerationUnit);
					break;
				case RegisterType.Torque:
					val = units.torqueNativeToUser(val, units.RotaryTorqueUnit);
					break;
				case RegisterType.Current:
					val = units.currentRatedToValue(val, ratedCurrentValue);
					break;
			}

			return Convert.ToDecimal(val);
		}
	}
}
