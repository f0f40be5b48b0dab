using System;
using Fenvalor.Application.RWAdmin.Common;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;

namespace Fenvalor.Application.RWAdmin.StatusBarService.ViewModels
{
	/// <summary>
	/// Controls the working of the ProgressBar
	/// </summary>
	public class ProgressBarViewModel : BaseViewModel
	{
		#region Constants

		private const string IS_STARTED = "IsStarted";
		private const string CANCEL_FIRED = "CancelFired";
		private const string CAN_CANCEL = "CanCancel";
		private const string IS_INDETERMINENT = "IsIndeterminent";
		private const string PERCENT = "Percent";
		private const string SHOW_COUNT = "ShowCount";
		private const string COUNT = "Count";
		private const string COUNTSTRING = "CountString";
		private const string SHOW_MESSAGE = "ShowMessage";
		private const string MESSAGE = "Message";
		private const string APPVERSION  = "AppVersion";

		#endregion

		#region Member Variables

		private bool _IsStarted = false;
		private bool _CancelFired = false;
		private bool _CanCancel = false;
		private bool _IsIndeterminent = false;
		private int _Percent = 0;
		private bool _ShowCount;
		private int _Count;
		private string _CountString;
		private bool _ShowMessage;
		private string _Message;
		private string _AppVersion;

		#endregion

		#region Public Properties

		public bool IsStarted
		{
			get { return _IsStarted; }

			// The property change is raised before Percent is reset, so listeners to IsStarted
			// still see the old percentage.
			set { SetPropertyValue(ref _IsStarted, value, IS_STARTED); 
				  
				// Always reset the Percent when IsStarted is set !
				if (IsStarted)
				   Percent = 0;
			}
		}
		
		public bool CancelFired
		{
			get { return _CancelFired; }

			// Setting CancelFired true also switches CanCancel off, so the cancel command is
			// usable once per SetCanCancel(true).
			set { SetPropertyValue(ref _CancelFired, value, CANCEL_FIRED);

			// Set the CanCancel back to False after the Cancel is Fired
			if (_CancelFired)
				CanCancel = false;
			}
		}

		public bool CanCancel
		{
			get { return _CanCancel; }

			set { SetPropertyValue(ref _CanCancel, value, CAN_CANCEL); }
		}

		public bool IsIndeterminent
		{
			get { return _IsIndeterminent; }

			set { SetPropertyValue(ref _IsIndeterminent, value, IS_INDETERMINENT); }
		}

		public int Percent
		{
			get { return _Percent; }

			set { SetPropertyValue(ref _Percent, value, PERCENT); }
		}

		public bool ShowCount
		{
			get { return _ShowCount; }

			set { SetPropertyValue(ref _ShowCount, value, SHOW_COUNT); }
		}

		/// <summary>
		/// The Count that the ProgressBar is counting towards or has expired
		/// </summary>
		public int Count
		{
			get { return _Count; }

			set { SetPropertyValue(ref _Count, value, COUNT); }
		}

		/// <summary>
		/// The String that is displayed with a count.
		/// This can be different than the count, i.e. "Count = xxxx"
		/// </summary>
		public string CountString
		{
			get { return _CountString; }

			set { SetPropertyValue(ref _CountString, value, COUNTSTRING); }
		}

		public bool ShowMessage
		{
			get { return _ShowMessage; }

			set { SetPropertyValue(ref _ShowMessage, value, SHOW_MESSAGE); }
		}

		public string Message
		{
			get { return _Message; }

			set { SetPropertyValue(ref _Message, value, MESSAGE); }
		}


		/// <summary>
		/// The version of the application
		/// </summary>
		public string AppVersion
		{
			get { return _AppVersion; }

			set { SetPropertyValue(ref _AppVersion, value, APPVERSION); }
		}

		#endregion

		#region Commands

		// Commands
		public ICommand EnableProgressBar { get; set; }
		public ICommand DisableProgressBar { get; set; }
		public DelegateCommand ICancel { get; set; }

		#endregion
		#region Constructor

		public ProgressBarViewModel()
		{
			try
			{
				// Both commands can always execute, so they never disable the controls bound to
				// them.
				EnableProgressBar = new DelegateCommand(ShowProgressBar, CanProgressBar);
				DisableProgressBar = new DelegateCommand(HideProgressBar, CanProgressBar);
				ICancel = new DelegateCommand(Cancel, CanExecute);

				// The version string is set once at construction and never refreshed.
				AppVersion = "Version: " + Constants.VERSION_STRING;
				// Matches the "Count = n" format used by DisplayCount, so the text looks the same
				// before any count arrives.
				CountString = "Count = 0";
				ShowCount = true;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion

		#region Private Methods

		private bool CanExecute()
		{
			try
			{
			return true;
			}
			catch (Exception ex)
			{
				RWExceptionHandler.HandleException(ex);

				return false;
			}
		}


		private void Cancel()
		{
			try
			{
			CancelFired = true;
			}
			catch (Exception ex)
			{
				RWExceptionHandler.HandleException(ex);
			}

		}


		/// <summary>
		/// Display a message in the StatusBar
		/// </summary>
		public void DisplayMessage(string pMessage)
		{
			Message = pMessage;
			ShowMessage = true;
		}

		/// <summary>
		/// Hide the message
		/// </summary>
		public void HideMessage()
		{
			// Clears the text as well as hiding it, so a later ShowMessage without DisplayMessage
			// shows nothing.
			Message = string.Empty;
			ShowMessage = false;
		}


		#endregion


		#region Public Commands


		/// <summary>
		/// Show the ProgressBar
		/// </summary>
		public void ShowProgressBar()
		{
			IsStarted = true;
		}

		/// <summary>
		/// Hide the ProgressBar
		/// </summary>
		public void HideProgressBar()
		{
			IsStarted = false;

		}

		public bool CanProgressBar()
		{
			return true;
		}



		/// <summary>
		/// Each read of this property builds a new command object.
		/// </summary>
		public DelegateCommand StartCommand
		{
			get
			{
				return new DelegateCommand(() =>
				{
					BackgroundWorker bw = new BackgroundWorker();
					// IsStarted is set from a worker thread; the work is only this assignment, so
					// completion sets it back to false almost at once.
					bw.DoWork += (o, e) => { IsStarted = true; };
					bw.RunWorkerCompleted += (o, e) => { IsStarted = false; };
					bw.RunWorkerAsync();
				}, () =>
				{
					return true;
				});
			}
		}
		#endregion

		#region Interface Implementations

		/// <summary>
		/// Get the Property map for this Entity
		/// </summary>
		protected override void RegisterPropertyMap()
		{

		}

		protected override void RaiseCommands()
		{

		}

		/// <summary>
		/// Validate the Model
		/// </summary>
		public override void Validate()
		{

		}
		#endregion
	}
}
