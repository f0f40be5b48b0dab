using System.Reflection;
using System.Windows;
using Microsoft.Practices.Prism;
using Fenvalor.Application.RWAdmin.Common.Localization;

namespace Fenvalor.Application.RWAdmin.Navigation
{
	/// <summary>
	/// Extends LocalizeExtension. Provide resources from this ProjectAssembly.
	/// <seealso cref="TargetAssembly" />
	/// </summary>
	public class RWDeviceLocalizeExtension : LocalizeExtension
    {
		/// <summary>
		/// .ctor.
		/// </summary>
		public RWDeviceLocalizeExtension(string key)
			: base(key)
		{
		}

		/// <summary>
		/// Both accessors pin TargetAssembly to this assembly and ignore any assigned value, so
		/// lookups always use this project's resources.
		/// </summary>
		public override Assembly TargetAssembly
		{
			get
			{
				base.TargetAssembly = Assembly.GetExecutingAssembly();
				return base.TargetAssembly;
			}
			set
			{
				base.TargetAssembly = Assembly.GetExecutingAssembly();
			}
		}
	}
}
