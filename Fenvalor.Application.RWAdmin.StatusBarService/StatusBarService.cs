using System.Linq;
using Fenvalor.Application.RWAdmin.Common;
using System.Threading;

using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.StatusBarService.ViewModels;
using Microsoft.Practices.Prism.Commands;

namespace Fenvalor.Application.RWAdmin.StatusBarService
{
	public class StatusBarService : IStatusBarService
	{
		#region Member Variables

		/// <summary>
		/// Static, so every instance of this service shares one lock, although each instance keeps
		/// its own level counter.
		/// </summary>
		static Semaphore _ProcessingLock = new Semaphore(1, 1);
		private ProgressBarViewModel _statusBarViewModel;

		#endregion


		#region Constructors

		public StatusBarService(ProgressBarViewModel pStatusBarViewModel)
		{
			_statusBarViewModel = pStatusBarViewModel;
		}

		#endregion

		#region Variables

		/// <summary>
		/// Nesting depth of ProcessingOn calls; the bar is hidden only when it falls back to zero.
		/// </summary>
		int level = 0;
		#endregion

		#region Public Methods


		public void ProcessingOn()
		{
			// The bar is shown before the lock is taken, so showing repeats on every nested call
			// and resets Percent to 0 each time through IsStarted.
			_statusBarViewModel.ShowProgressBar();

			_ProcessingLock.WaitOne();
			level++;
			_ProcessingLock.Release();
		}


		public void ProcessingOn(string pMessage)
		{
			_statusBarViewModel.ShowProgressBar();

			_ProcessingLock.WaitOne();
			level ++;
			_ProcessingLock.Release();

			_statusBarViewModel.DisplayMessage(pMessage);
		}

		/// <remarks>
		/// Stop the ProgressBar from being displayed if there are no outstanding calls.
		/// A semaphore is used here to limit access to the "level" variable.
		/// This is so that calls to StatusBarService are thread safe.
		/// </remarks>
		public void ProcessingOff()
		{			

			_ProcessingLock.WaitOne();
			level--;

			// An unmatched ProcessingOff clamps level back to 0 rather than letting it go
			// negative, so a later ProcessingOn still shows the bar.
			if (level <= 0)
			{
				_statusBarViewModel.HideProgressBar();
				level = 0;
			}
			_ProcessingLock.Release();

		}


		/// <remarks>
		/// Stop the ProgressBar from being displayed if there are no outstanding calls.
		/// A semaphore is used here to limit access to the "level" variable.
		/// This is so that calls to StatusBarService are thread safe.
		/// </remarks>
		public void ProcessingOff(string pMessage)
		{
			_ProcessingLock.WaitOne();
			level--;

			if (level <= 0)
			{
				_statusBarViewModel.HideProgressBar();
				level = 0;
			}
			_ProcessingLock.Release();

			_statusBarViewModel.DisplayMessage(pMessage);

		}


		public void DisplayMessage(string pMessage)
		{
			_statusBarViewModel.DisplayMessage(pMessage);
		}


		public void SetIndeterminent(bool pValue)
		{
			_statusBarViewModel.IsIndeterminent = pValue;
		}



		public void SetCanCancel(bool pValue)
		{
			// Turning cancel on or off also clears any pending cancel, so a cancel from an earlier
			// operation is not seen by the next one.
			_statusBarViewModel.CanCancel = pValue;
			_statusBarViewModel.CancelFired = false;
		}

		/// <summary>
		/// Returns whether a cancel event has been triggered
		/// This could occur if the CanCancel has been set to True
		/// </summary>
		/// <returns>Whether a cancel event has been triggered</returns>
		/// <remarks>
		/// If a cancel has been triggered, reset the CancelFired to false so that the next call will not be true unless the call
		/// is again triggered
		/// </remarks>
		public bool IsCancelFired()
		{
			// Reading consumes the flag: a second call after a single click returns false.
			if (_statusBarViewModel.CancelFired)
			{
				_statusBarViewModel.CancelFired = false;
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Returns whether the ProgressBar is active or not
		/// </summary>
		/// <returns>Returns whether Progressbar is active</returns>
		public bool IsProcessingOn()
		{
			// Read without taking the lock, so the result may lag a concurrent on or off call.
			return (level > 0);
		}


		/// <summary>
		/// Display a count on the ProgressBar
		/// </summary>
		/// <param name="pCount">Set the count to display</param>
		public void DisplayCount(int pCount)
		{
			string displayString = "Count = " + pCount.ToString();
			_statusBarViewModel.CountString = displayString;
			// Count doubles as the denominator for SetCountComplete, so displaying a count also
			// changes what later percentages are measured against.
			_statusBarViewModel.Count = pCount;
		}

		/// <summary>
		/// Return the count being displayed in the ProgressBar
		/// This is used to provide a running count of requests etc.
		/// </summary>
		/// <remarks>
		/// This could be used when the ProgressBar does not have a total count of events, but wishes to keep a count of events.
		/// Example.  The Max amount could be the interval + 10, however the count must keep increasing past the interval.  
		/// In this case a "running count" could be used.
		/// </remarks>
		/// <returns>Returns the value of the current count being displayed in the ProgressBar</returns>
		public int GetCount()
		{
			return _statusBarViewModel.Count;
	
		}


		/// <summary>
		/// Set the percentage of the ProgressBar's value
		/// </summary>
		/// <param name="pPercent">Value of the percent to display (0 - 100)</param>
		public void SetPercentComplete(int pPercent)
		{
			_statusBarViewModel.Percent = pPercent;
		}


		/// <summary>
		/// Set the percentage of ProgressBar based on the current count being displayed
		/// </summary>
		/// <param name="pCount">Current count to display</param>
		public void SetCountComplete(int pCount)
		{
			// Integer arithmetic that truncates: with Count 40 and pCount 13, 1300 / 40 gives 32.
			// With no count displayed (0) the percentage is left as it is.
			if (_statusBarViewModel.Count != 0)
				_statusBarViewModel.Percent = (100 * pCount) / _statusBarViewModel.Count;

		}

		public void HideMessage()
		{
			_statusBarViewModel.HideMessage();
		}
		#endregion


	}
}
