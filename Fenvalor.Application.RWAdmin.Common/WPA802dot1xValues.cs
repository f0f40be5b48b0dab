/*
 * Concrete form of WPA802dot1xStruct whose constructor copies its thirteen arguments, in parameter
 * order, into the inherited 802.1x settings: enable flag, authentication type, TLS and PEAP
 * versions, identities, inner authentication type, credentials, private key password, and the
 * certificate and key values. Nothing is parsed or checked.
 */
namespace Fenvalor.Application.RWAdmin.Common
{
	public class WPA802dot1xValues : WPA802dot1xStruct
	{
		public WPA802dot1xValues(bool pbis_wpa_enable, string pwpa_auth_type, string pwpa_tls_version, string pwpa_identity, string pwpa_anonymousidentity, string pwpa_peap_version, string pwpa_inner_auth_type, string pwpa_username, string pwpa_password, string pwpa_privatekey_password, string pwpa_CACert, string pwpa_UserCert, string pwpa_PrivateKey)
		{
			bis_wpa_enable = pbis_wpa_enable;
			wpa_auth_type = pwpa_auth_type;
			wpa_tls_version = pwpa_tls_version;
			wpa_identity = pwpa_identity;
			wpa_anonymousidentity = pwpa_anonymousidentity;
			wpa_peap_version = pwpa_peap_version;
			wpa_inner_auth_type = pwpa_inner_auth_type;
			wpa_username = pwpa_username;
			wpa_password = pwpa_password;
			wpa_privatekey_password = pwpa_privatekey_password;
			wpa_CACert = pwpa_CACert;
			wpa_UserCert = pwpa_UserCert;
			wpa_PrivateKey = pwpa_PrivateKey;
		}
	}
}
