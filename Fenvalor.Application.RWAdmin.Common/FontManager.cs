/*
 * Holds the shared font choice and a sorted list of installed font families for binding. Instance
 * lazily creates one FontManager under a lock. MyFont and MyFontSize send writes through the base
 * class's SetPropertyValue with a fixed property name. LoadSystemFonts refills SystemFonts in
 * place.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Collections.ObjectModel;
namespace Fenvalor.Application.RWAdmin.Common
{
    public class FontManager : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// These are the defaults until a setter runs: Trebuchet MS at size 12.
        /// </summary>
        private FontFamily _myFont = new FontFamily("Trebuchet MS");
        private double _myFontSize = 12;
        private ObservableCollection<FontFamily> _systemFonts = new ObservableCollection<FontFamily>();

        /// <summary>
        /// These names are passed to SetPropertyValue and match the property names MyFont and
        /// MyFontSize.
        /// </summary>
        private const string MY_FONT = "MyFont";
        private const string MY_FONTSIZE = "MyFontSize";
        #endregion
        #region Public functions 
        public void LoadSystemFonts()
        {
            // Clearing and re-adding keeps the same collection object, so anything holding
            // SystemFonts sees the new list, and calling this twice does not duplicate entries.
            _systemFonts.Clear();
            // Families are ordered by the text their ToString returns.
            var fonts = from f in Fonts.SystemFontFamilies orderby f.ToString() select f;
            foreach (var item in fonts)
                _systemFonts.Add(item);
        }
        #endregion
        #region Singleton Helpers
        private static readonly Object padlock = new Object();

        /// <summary>
        /// The constructor is public, so new FontManager() gives an object separate from the one
        /// Instance returns.
        /// </summary>
        public FontManager() { }

        private static FontManager instance;
        /// <summary>
        /// Gets the single shared instance of the font manager.
        /// </summary>
        public static FontManager Instance
        {
            get
            {
                // The lock makes concurrent first reads of Instance create only one shared object.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new FontManager();

                    }
                }


                return instance;
            }
        }
        #endregion
        #region Properties
        public FontFamily MyFont
        {
            get
            {
                return _myFont;
            }
            set
            {
                SetPropertyValue(ref _myFont, value, MY_FONT);
            }
        }
        public double MyFontSize
        {
            get { return _myFontSize; }
            set
            {
                SetPropertyValue(ref _myFontSize, value, MY_FONTSIZE);
            }
        }
        public ObservableCollection<FontFamily> SystemFonts { get { return _systemFonts; } }
        #endregion
        #region Overridden methods
        protected override void RegisterPropertyMap()
        {
        }



        protected override void RaiseCommands()
        {
        }

        public override void Validate()
        {
        }
        #endregion
    }
}
