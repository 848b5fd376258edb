using System.ComponentModel;

namespace MCTools.ViewModels
{
	/// <summary>
	/// One target of the multi-point move. The position is kept in drive units and shown in user
	/// units through the two delegates, so a unit change only needs the display refreshed.
	/// </summary>
	public class MultiPoint : INotifyPropertyChanged
	{
		private readonly GetUserPositionValueDelegate _getUserPositionValue;
		private readonly GetNativePositionValueDelegate _getNativePositionValue;
		private double? _nativePosition;
		private bool _canCapturePosition;

		public event PropertyChangedEventHandler PropertyChanged;

		public MultiPoint(double? position, GetUserPositionValueDelegate getUserPositionValue, GetNativePositionValueDelegate getNativePositionValue)
		{
			_getUserPositionValue = getUserPositionValue;
			_getNativePositionValue = getNativePositionValue;
			_nativePosition = position.HasValue ? _getNativePositionValue(position.Value) : (double?)null;
		}

		/// <summary>
		/// Position in user units; null marks an empty slot.
		/// </summary>
		public double? Position
		{
			get { return _nativePosition.HasValue ? _getUserPositionValue(_nativePosition.Value) : (double?)null; }
			set
			{
				_nativePosition = value.HasValue ? _getNativePositionValue(value.Value) : (double?)null;
				OnPropertyChanged("Position");
			}
		}

		public bool CanCapturePosition
		{
			get { return _canCapturePosition; }
			set { _canCapturePosition = value; OnPropertyChanged("CanCapturePosition"); }
		}

		private void OnPropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}
	}
}
