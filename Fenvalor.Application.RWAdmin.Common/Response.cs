using System;

namespace Fenvalor.Application.RWAdmin.Common
{


	public class Response
	{
    #region Private variables
    /// <summary>
    /// The starting value is a marker showing that no exit status has been set yet.
    /// </summary>
    private int exitStatus = Constants.GENERAL_EXITSTATUS;
    #endregion
			
    #region Public variables
    /// <summary>
    /// Gets or sets the result.
    /// </summary>
    /// <value>The result.</value>
    public string Result { get; set; }
		/// <summary>
		/// Gets or sets the operation status.
		/// </summary>
		/// <value>The operation status.</value>
		public Enum.Status OperationStatus { get; set; }

		/// <summary>
		/// Gets or sets the error message.
		/// </summary>
		/// <value>The error message.</value>
		public string ErrorMessage { get; set; }
    /// <summary>
    /// Gets or sets the error info.
    /// </summary>
    /// <value>The error info.</value>
    public string ErrorInfo { get; set; }
		/// <summary>
		/// Gets or sets the exit status.
		/// </summary>
		/// <value>The exit status.</value>
		public int ExitStatus
    {
      // Keeps the marker until it is set, so an unset status can be told apart from zero.
      get { return exitStatus; }
      set { exitStatus = value; }
    }
		/// <summary>
		/// Gets or sets any additional information being returned.
		/// </summary>
		/// <value>The return information.</value>
		public string ReturnInformation { get; set; }
		/// <summary>
		/// Gets or sets the configuration version; the older front-panel operations also return
		/// their information text (connector, saved file) in it.
		/// </summary>
		public string ConfigVersion { get; set; }
		/// <summary>
		/// Gets or sets the local configuration checksum.
		/// </summary>
		public string LocalCRC { get; set; }
		/// <summary>
		/// Gets or sets the central configuration checksum.
		/// </summary>
		public string CentralCRC { get; set; }
		/// <summary>
		/// Gets or sets whether the UI is to be updated with this response.
		/// </summary>
		public bool UpdateUI { get; set; }
		#endregion
	}
}
