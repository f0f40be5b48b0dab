/*
 * Revision metadata, deserialized from Revisions.xml as a list of RWRevision by
 * ConfigurationSettings, which uses Version and IsRecommended to pick the current release.
 */
namespace Fenvalor.Application.RWAdmin.Common
{
    using System;

    public abstract class RevisionClass
    {
        #region Properties

        public string Version { get; set; }

        public string Password { get; set; }

        public string Description { get; set; }
      
        public bool IsRequiredStep { get; set; }
      
        public bool IsRecommended { get; set; }
      
        public bool IsVisible { get; set; }
      
        public long FileSize { get; set; }
      
        public int Reboots { get; set; }

        #endregion

        #region Constructors

        protected RevisionClass()
        {

        }

        #endregion
    }

    public class RWRevision : RevisionClass
    {
        #region Constructors

        /// <summary>
        /// Starting values before any property is set: empty strings, false flags, FileSize 0 and
        /// Reboots 1.
        /// </summary>
        public RWRevision()
        {
            Version = string.Empty;
            Password = string.Empty;
            Description = string.Empty;
            IsRequiredStep = false;
            IsRecommended = false;
            IsVisible = false;
            FileSize = 0;
            Reboots = 1;
        }
        #endregion
    }
}
