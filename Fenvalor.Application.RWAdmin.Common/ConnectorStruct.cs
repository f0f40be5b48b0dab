namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Structure of connector criteria.
	/// </summary>
	public abstract class ConnectorStruct
	{
		#region Public variables
		/// <summary>
		/// Gets or sets a value indicating whether connector support is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if connector is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool connector_enable
		{
			get;
			set;
		}
		/// <summary>
		/// A second flag kept apart from connector_enable; the two are stored independently with no
		/// rule tying them together.
		/// </summary>
		public bool connector_skip
		{
			get;
			set;
		}
		public string connector_url
		{
			get;
			set;
		}
		public string connector_authentication_mode
		{
			get;
			set;
		}
		public string connector_username
		{
			get;
			set;
		}
		/// <summary>
		/// Held as plain text in memory, together with the room password.
		/// </summary>
		public string connector_password
		{
			get;
			set;
		}
		/// <summary>
		/// A string, not a number, so it may hold any text until it is read.
		/// </summary>
		public string connector_poll_interval
		{
			get;
			set;
		}
		public string connector_time_from_server
		{
			get;
			set;
		}
		public string connector_room_ID
		{
			get;
			set;
		}
		public string connector_room_PW
		{
			get;
			set;
		}
		public string connector_prompt
		{
			get;
			set;
		}
		/// <summary>
		/// A file path or name kept as text; nothing here checks that the file exists.
		/// </summary>
		public string connector_CSVFile
		{
			get;
			set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectorStruct"/> class.
		/// </summary>
		protected ConnectorStruct()
		{
		}
		#endregion
	}
}
