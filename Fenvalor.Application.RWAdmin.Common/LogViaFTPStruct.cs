namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Structure of logviaftp criteria.
	/// </summary>
	public abstract class LogViaFTPStruct
	{
		/// <summary>
		/// Gets or sets a value indicating whether log upload is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if log upload is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool bisuploadLogEnabled_logUpload { get; set; }

		/// <summary>
		/// Gets or sets the FTP location.
		/// </summary>
		/// <value>
		/// The FTP location.
		/// </value>
		public string ftpLocation_logUpload { get; set; }

		/// <summary>
		/// Gets or sets the FTP username.
		/// </summary>
		/// <value>
		/// The FTP username.
		/// </value>
		public string ftpUserName_logUpload { get; set; }

		/// <summary>
		/// Gets or sets the FTP password.
		/// </summary>
		/// <value>
		/// The FTP password.
		/// </value>
		public string ftpPassword_logUpload { get; set; }
	}
}
