namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Structure of SNMP criteria.
	/// </summary>
	public abstract class SNMPStruct
	{
		#region Public variables
		/// <summary>
		/// Gets or sets a value indicating whether SNMP is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if SNMP is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool bissnmpenabled
		{
			// Stored apart from the v3 settings; turning it off does not clear any other field.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the SNMP community.
		/// </summary>
		/// <value>
		/// The SNMP community.
		/// </value>
		public string snmpcommunity
		{
			// Held as plain text alongside the v3 keys.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the SNMP Manager string.
		/// </summary>
		/// <value>The SNMP Manager.</value>
		public string snmpManager  { get; set; }

		/// <summary>
		/// Gets or sets the SNMP Location string.
		/// </summary>
		/// <value>The SNMP Location.</value>
		public string snmpLocation { get; set; }


		/// <summary>
		/// Gets or sets the SNMP Contact string.
		/// </summary>
		/// <value>The SNMP Contact.</value>
		public string snmpContact  { get; set; }

		/// <summary>
		/// Gets or sets the SNMP IP List string.
		/// </summary>
		/// <value>The SNMP IP List.</value>
		public string snmpIPList { get; set; }

		/// <summary>
		/// Gets or sets the authentication state.
		/// </summary>
		/// <value>The authentication state.</value>
		public bool bsnmpV3SecurityLevel { get; set; }

		/// <summary>
		/// Gets or sets the SNMP v3 security name.
		/// </summary>
		/// <value>
		/// The SNMP v3 security name.
		/// </value>
		public string snmpV3SecName  { get; set; }
		/// <summary>
		/// Gets or sets the SNMP v3 authentication protocol.
		/// </summary>
		/// <value>
		/// The SNMP v3 authentication protocol.
		/// </value>
		public string snmpV3AuthProto { get; set; }
		/// <summary>
		/// Gets or sets the SNMP v3 authentication key.
		/// </summary>
		/// <value>
		/// The SNMP v3 authentication key.
		/// </value>
		public string snmpV3AuthKey { get; set; }
		/// <summary>
		/// Gets or sets the SNMP v3 privacy protocol .
		/// </summary>
		/// <value>
		/// The SNMP v3 privacy protocol.
		/// </value>
		public string snmpV3PrivProto { get; set; }
		/// <summary>
		/// Gets or sets the SNMP v3 privacy key.
		/// </summary>
		/// <value>
		/// The SNMP v3 privacy key.
		/// </value>
		public string snmpV3PrivKey { get; set; }


		/// <summary>
		/// Initializes a new instance of the <see cref="SNMPStruct"/> class.
		/// </summary>
		protected SNMPStruct()
		{
		}
		#endregion
	}
}
