/*
 * Static helpers over the executable's appSettings and a cached release version. The version is
 * read from the revision list in Revisions.xml and kept in CurrentReleaseVersion until a forced
 * refresh. The version converters read it through GetCurrentReleaseVersion.
 */
namespace Fenvalor.Application.RWAdmin.Common
{
    using System;
    using System.Configuration;
    using System.Collections.Generic;

    public class ConfigurationSettings
    {
        public static bool UpdateAppSettingValue(string pKey, string pValue)
        {
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                KeyValueConfigurationCollection confCollection = config.AppSettings.Settings;
                
                // Only keys that already exist are changed; a missing key returns false and
                // nothing is added or saved.
                if (confCollection[pKey] != null)
                {
                    confCollection[pKey].Value = pValue;
                    config.Save(ConfigurationSaveMode.Modified);
                    // Refreshing the section makes later ConfigurationManager.AppSettings reads
                    // see the saved value instead of the cached one.
                    ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string GetAppSetingValue(string pKey)
        {
            try
            {
                return ConfigurationManager.AppSettings[pKey];
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string CurrentReleaseVersion = "";

        public static string GetCurrentReleaseVersion(bool force)
        {
            try
            {
                // An empty cache, including one left empty by a failed load, triggers a reload on
                // every call.
                if (string.IsNullOrEmpty(CurrentReleaseVersion) || force)
                {
                    UpdateCurrentReleaseVersion();
                }
            
                return CurrentReleaseVersion;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void UpdateCurrentReleaseVersion()
        {
            var revisions = new List<RWRevision>();

            try
            {
                revisions = Helper.DeserializeObject<List<RWRevision>>("SC_FW\\RW20\\Revisions.xml");

                // The first entry is the fallback, and the loop replaces it with the first entry
                // marked IsRecommended. Example: A, B (recommended), C (recommended) gives B.
                CurrentReleaseVersion = revisions[0].Version;

                for (int i = 0; i < revisions.Count; i++)
                {
                    if (revisions[i].IsRecommended)
                    {
                        CurrentReleaseVersion = revisions[i].Version;
                        break;
                    }
                }
            }
            catch
            {
                // Any failure, such as a missing file or an empty list that makes revisions[0]
                // throw, leaves the version empty.
                CurrentReleaseVersion = "";
            }
        }
    }
}
