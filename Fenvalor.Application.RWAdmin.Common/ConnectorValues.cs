using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Connector support values.
	/// Parameters:
	/// Connector support and skip flags, server URL, authentication mode, server credentials,
	/// poll interval, time from server, room ID and password, prompt, CSV file.
	/// </summary>
	/// 
	public class ConnectorValues : ConnectorStruct 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectorValues"/> class.
		/// </summary>
		public ConnectorValues(bool pconnector_enable, bool pconnector_skip, string pconnector_url,
													 string pconnector_authentication_mode, string pconnector_username,
													 string pconnector_password, 
													 string pconnector_poll_interval, string pconnector_time_from_server, string pconnector_room_ID, 
													 string pconnector_room_PW, string pconnector_prompt, string pconnector_CSVFile)
		{
			// The values are copied as given with no checks, so null or empty strings are stored
			// unchanged.
			connector_enable = pconnector_enable;
			connector_skip = pconnector_skip;
			connector_url = pconnector_url;
			connector_authentication_mode = pconnector_authentication_mode;
			connector_username = pconnector_username;
			connector_password = pconnector_password;
			// The poll interval and the time-from-server setting are kept as strings, so any
			// parsing happens wherever they are used.
			connector_poll_interval = pconnector_poll_interval;
			connector_time_from_server = pconnector_time_from_server;
			connector_room_ID = pconnector_room_ID;
			connector_room_PW = pconnector_room_PW;
			// Every argument maps one to one onto the property of the same name, and the long
			// parameter list must be kept in this order by callers.
			connector_prompt = pconnector_prompt;
			connector_CSVFile = pconnector_CSVFile;
		}
	}
}
