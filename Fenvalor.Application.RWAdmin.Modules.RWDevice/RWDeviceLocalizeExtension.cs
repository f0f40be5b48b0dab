using Fenvalor.Application.RWAdmin.Common.Localization;
using System.Reflection;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice
{
    /// <summary>
    /// Class to localize the data.
    /// </summary>
    public class RWDeviceLocalizeExtension : LocalizeExtension
    {
        /// <summary>
        /// Initialize new instance of LocalizeExtension with specified localization key.
        /// </summary>
        /// <param name="key">Localization Key</param>
        public RWDeviceLocalizeExtension(string key)
            : base(key)
        {
        }

        /// <summary>
        /// Always points at this module's assembly, so lookups read this module's strings whatever
        /// the caller set. The setter ignores its value.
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
