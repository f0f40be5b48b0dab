namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Structure of WPA 802.1x criteria.
	/// </summary>
	public abstract class WPA802dot1xStruct
	{
		#region Public Variables
		/// <summary>
		/// Stored on its own; turning it off does not clear any of the other settings.
		/// </summary>
		public bool bis_wpa_enable
		{
			get;
			set;
		}

		/// <summary>
		/// The authentication type
		/// </summary>
		public string wpa_auth_type
		{
			// Free text that is not checked against the TLS or PEAP fields below.
			get;
			set;
		}

		/// <summary>
		/// The TLS version
		/// </summary>
		public string wpa_tls_version
		{
			get;
			set;
		}

		/// <summary>
		/// The identity
		/// </summary>
		public string wpa_identity
		{
			get;
			set;
		}

		/// <summary>
		/// The anonymous identity
		/// </summary>
		public string wpa_anonymousidentity
		{
			get;
			set;
		}

		/// <summary>
		/// The PEAP version
		/// </summary>
		public string wpa_peap_version
		{
			get;
			set;
		}

		/// <summary>
		/// The inner authentication type
		/// </summary>
		public string wpa_inner_auth_type
		{
			get;
			set;
		}

		/// <summary>
		/// The username
		/// </summary>
		public string wpa_username
		{
			get;
			set;
		}

		/// <summary>
		/// The password
		/// </summary>
		public string wpa_password
		{
			// This password and the private key password are held as plain text.
			get;
			set;
		}

		/// <summary>
		/// The privatekey password
		/// </summary>
		public string wpa_privatekey_password
		{
			get;
			set;
		}

		/// <summary>
		/// The CACert value
		/// </summary>
		public string wpa_CACert
		{
			get;
			set;
		}

		/// <summary>
		/// The UserCert value
		/// </summary>
		public string wpa_UserCert
		{
			get;
			set;
		}

		/// <summary>
		/// The PrivateKey value
		/// </summary>
		public string wpa_PrivateKey
		{
			// Kept as a plain string next to its password.
			get;
			set;
		}
		#endregion
	}
}
