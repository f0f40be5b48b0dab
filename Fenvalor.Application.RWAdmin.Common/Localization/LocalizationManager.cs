/*
 * Keeps one localization manager per assembly name, each owning a lazily built resource manager
 * and a list of the LocalizeExtension instances registered against it. Extensions add themselves
 * through AddLocalization. Setting UICulture changes the current thread's UI culture and then asks
 * every extension in every cached manager to refresh its targets, so one culture switch reaches
 * all assemblies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace Fenvalor.Application.RWAdmin.Common.Localization
{
    public class LocalizationManager
    {
        private static LocalizationManager _currlocManager = null;
        /// <summary>
        /// Keyed by the assembly's simple name, so two assemblies sharing that name share one
        /// manager.
        /// </summary>
        private static Dictionary<string, LocalizationManager> _listLocManager = new Dictionary<string, LocalizationManager>();

        /// <summary>
        /// Returns the cached manager for the assembly's name or creates and caches one;
        /// _currlocManager ends up as the most recently returned manager.
        /// </summary>
        public static LocalizationManager GetLocalizationManager(Assembly assembly)
        {
            

            if (_listLocManager.ContainsKey(assembly.GetName().Name))
            {
                _currlocManager = _listLocManager[assembly.GetName().Name];
            }
            else
            {
                _currlocManager = new LocalizationManager(assembly);
                _listLocManager.Add(assembly.GetName().Name, _currlocManager);
            }

            return _currlocManager;
        }

        private Assembly _assembly;
        private ResourceManager _resourceManager;
        /// <summary>
        /// Counts additions since the last purge of extensions whose targets are gone.
        /// </summary>
        private int _localizationPurgeCount;
        private List<LocalizeExtension> _localizations = new List<LocalizeExtension>();

        private LocalizationManager(Assembly assembly)
        {
            _assembly = assembly;
        }

        public ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                {
                    _resourceManager = GetResourceManager();
                }
                return _resourceManager;
            }
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
                _resourceManager = value;
            }
        }

        public CultureInfo UICulture
        {
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                if (value == null) { throw new ArgumentNullException("value"); }
                Thread.CurrentThread.CurrentUICulture = value;
                UpdateLocalizations();
            }
        }

        internal void AddLocalization(LocalizeExtension localization)
        {
            if (localization == null) { throw new ArgumentNullException("localization"); }

            // Once more than 50 additions have happened since the last purge (on the 52nd call),
            // extensions with no live targets are dropped before the new one is added, and the
            // count is 1 after that add.
            if (_localizationPurgeCount > 50)
            {
                var newLocalizations = new List<LocalizeExtension>(_localizations.Count);
                foreach (LocalizeExtension loc in _localizations)
                {
                    if (loc.IsAlive) { newLocalizations.Add(loc); }
                }
                _localizations = newLocalizations;
                _localizationPurgeCount = 0;
            }

            _localizations.Add(localization);
            _localizationPurgeCount++;
        }

        private ResourceManager GetResourceManager()
        {

            if (_assembly != null)
            {
                try
                {
                    // The base name is the assembly's simple name plus .Properties.Resources, so
                    // an assembly named Admin reads Admin.Properties.Resources.
                    return new ResourceManager(_assembly.GetName().Name + ".Properties.Resources", _assembly);
                }
                catch (System.Resources.MissingManifestResourceException)
                {

                }
            }
            // A null result leaves the ResourceManager getter to try again on its next read, and
            // LocalizeExtension then shows an empty string.
            return null;
        }

        private void UpdateLocalizations()
        {
            foreach(LocalizationManager _localizationinManager in _listLocManager.Values){
                foreach (LocalizeExtension loc in _localizationinManager._localizations)
                {
                    loc.UpdateTargetValue();
                }
            }
        }
    }
}
