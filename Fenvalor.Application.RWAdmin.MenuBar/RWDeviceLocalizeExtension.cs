/*
 * Localization extension, built from a resource key, whose target assembly is pinned to the
 * assembly that contains this class.
 */
using System.Reflection;
using Fenvalor.Application.RWAdmin.Common.Localization;

namespace Fenvalor.Application.RWAdmin.MenuBar
{
    public class RWDeviceLocalizeExtension : LocalizeExtension
    {
        public RWDeviceLocalizeExtension(string key)
            : base(key)
        {
        }

        public override Assembly TargetAssembly
        {
            get
            {
                base.TargetAssembly = Assembly.GetExecutingAssembly();
                return base.TargetAssembly;
            }
            set
            {
                // Any value assigned here is ignored, and the executing assembly is stored
                // instead.
                base.TargetAssembly = Assembly.GetExecutingAssembly();
            }
        }
    }
}
