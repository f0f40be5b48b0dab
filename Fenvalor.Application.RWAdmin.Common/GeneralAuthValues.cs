/*
 * Concrete form of GeneralAuthStruct whose constructor copies its seven arguments into the LDAP
 * enable flag, search domain, credentials, search base, search attribute and server properties,
 * with no checks.
 */
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Common
{
	public class GeneralAuthValues : GeneralAuthStruct
	{
		public GeneralAuthValues(bool pbldapauthenable, string pldapsearchdomain, string pldapusername, string pldappassword, string pldapsearchbasedoncn, string pldapsearchattribute, string pldapserver)
		{
			bldapauthenable = pbldapauthenable;
			ldapsearchdomain = pldapsearchdomain;
			ldapusername = pldapusername;
			ldappassword = pldappassword;
			ldapsearchbasedoncn = pldapsearchbasedoncn;
			ldapsearchattribute = pldapsearchattribute;
			ldapserver = pldapserver;
		}
	}
}
