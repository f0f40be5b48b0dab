namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Structure of general authentication criteria.
	/// </summary>
	public abstract class GeneralAuthStruct
	{
		/// <summary>
		/// Gets or sets a value indicating whether ldap is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if ldap authentication is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool bldapauthenable { get; set; }

		/// <summary>
		/// Gets or sets the ldap search domain.
		/// </summary>
		/// <value>
		/// The ldap search domain.
		/// </value>
		public string ldapsearchdomain { get; set; }

		/// <summary>
		/// Gets or sets the name of the ldap username.
		/// </summary>
		/// <value>
		/// The name of the ldap username.
		/// </value>
		public string ldapusername { get; set; }

		/// <summary>
		/// Gets or sets the ldap password.
		/// </summary>
		/// <value>
		/// The ldap password.
		/// </value>
		public string ldappassword { get; set; }

		/// <summary>
		/// Gets or sets the ldap search base CN.
		/// </summary>
		/// <value>
		/// The ldap search base CN.
		/// </value>
		public string ldapsearchbasedoncn { get; set; }

		/// <summary>
		/// Gets or sets the ldap search attribute.
		/// </summary>
		/// <value>
		/// The ldap search attribute.
		/// </value>
		public string ldapsearchattribute { get; set; }

		/// <summary>
		/// Gets or sets the name of the ldap server.
		/// </summary>
		/// <value>
		/// The name of the ldap server.
		/// </value>
		public string ldapserver { get; set; }
	}
}
