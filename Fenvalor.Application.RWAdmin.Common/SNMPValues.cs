/*
 * Concrete form of SNMPStruct whose constructor copies its twelve arguments into the inherited
 * properties: the enable flag, community, manager, location, contact and IP list, then the SNMP v3
 * security-level flag, security name, and authentication and privacy protocols and keys. Every
 * value is stored exactly as passed, without parsing or checks.
 */
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// SNMP values.
	/// Parameters:
	/// SNMP enable flag.
	/// </summary>
	/// 
	public class SNMPValues : SNMPStruct 
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SNMPValues"/> class.
		/// </summary>
		public SNMPValues(bool pbissnmpenabled, string psnmpcommunity, string psnmpManager, string psnmpLocation, string psnmpContact, string psnmpIPList, bool pbsnmpV3SecurityLevel, string psnmpV3SecName, string psnmpV3AuthProto, string psnmpV3AuthKey, string psnmpV3PrivProto, string psnmpV3PrivKey)
		{
				bissnmpenabled=pbissnmpenabled;
				snmpcommunity=psnmpcommunity;
				snmpManager=psnmpManager;
				snmpLocation=psnmpLocation;
				snmpContact=psnmpContact;
				snmpIPList=psnmpIPList;
				bsnmpV3SecurityLevel = pbsnmpV3SecurityLevel;
				snmpV3SecName=psnmpV3SecName;
				snmpV3AuthProto=psnmpV3AuthProto;
				snmpV3AuthKey=psnmpV3AuthKey;
				snmpV3PrivProto=psnmpV3PrivProto;
				snmpV3PrivKey=psnmpV3PrivKey;
				
		}
	}
}
