/*
 * Declares a motion view model contract and delegates for motion start and stop hooks, conversions
 * between user and native position values, and fetching a Telerik RadWindow owner. Implementers
 * stop motion, save and load configuration through text streams, and support load and unload.
 */
using System.IO;
using Telerik.Windows.Controls;

namespace MCTools.ViewModels
{
	public delegate void BeforeMotionStartDelegate();
	public delegate void AfterMotionStartDelegate();
	public delegate void AfterMotionStopDelegate();
	public delegate double GetUserPositionValueDelegate(double nativePostionValue);
	public delegate double GetNativePositionValueDelegate(double userPostionValue);
	public delegate RadWindow GetOwnerWindowDelegate();

	public interface IMotionViewModel
	{
		/// <summary>
		/// Each notification carries an ID, an object index and subindex, an object size, 64-bit
		/// data and a flag telling whether it was a read.
		/// </summary>
		void StatusWordNotificationReceived(byte u8ID, uint u32Index, byte u8SubIndex, uint dwObjSize,
											long i64Data, bool isReadOperation);
		void StopMotion();
		void LoadConfiguration(StreamReader streamReader);
		void SaveConfiguration(StreamWriter streamWriter);
		void Load();
		void Unload();
		event BeforeMotionStartDelegate BeforeMotionStart;
		event AfterMotionStartDelegate AfterMotionStart;
		event AfterMotionStopDelegate AfterMotionStop;
		event GetOwnerWindowDelegate GetOwnerWindow;
	}
}
