using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Unity;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System;
using System.ComponentModel;
using System.IO;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    /// <summary>
    /// CustomizationViewModel
    /// </summary>
    public class CustomizationViewModel : BaseViewModel, IDisposable
    {
        /// <summary>
        /// Ok button
        /// </summary>
        public DelegateCommand IOK { get; set; }


        /// <summary>
        /// Cancel button
        /// </summary>
        public DelegateCommand ICancel { get; set; }

        /// <summary>
        /// Visible button
        /// </summary>
        public DelegateCommand IView { get; set; }

        /// <summary>
        /// Open File Dialog for FavoritePlaceLogo.png
        /// </summary>
        public DelegateCommand IOpenFPLogoFileDialog { get; set; }

        /// <summary>
        /// Redcolor clicked
        /// </summary>
        public DelegateCommand RBRed { get; set; }

        /// <summary>
        /// Greencolor clicked
        /// </summary>
        public DelegateCommand RBGreen { get; set; }

        ///<summary>
        /// Bluecolor clicked
        /// </summary>
        public DelegateCommand RBBlue { get; set; }

        /// <summary>
        /// Blackcolor clicked
        /// </summary>
        public DelegateCommand RBBlack { get; set; }

        ///<summary>
        /// Yellowcolor clicked
        /// </summary>
        public DelegateCommand RBYellow { get; set; }

        /// <summary>
        /// Orangecolor clicked
        /// </summary>
        public DelegateCommand RBOrange { get; set; }

        ///<summary>
        /// Purplecolor clicked
        /// </summary>
        public DelegateCommand RBPurple { get; set; }

        /// <summary>
        /// Defaultcolor clicked
        /// </summary>
        public DelegateCommand RBDefault { get; set; }

        ///<summary>
        /// CustomColor clicked
        /// </summary>
        public DelegateCommand RBCustom { get; set; }

        ///<summary>
        /// Apply button to change the color
        /// </summary>
        public DelegateCommand ApplyColor { get; set; }

        /// <summary>
        /// No Color Change checkbox
        /// </summary>
        public DelegateCommand CBNoColorChange { get; set; }

        ///<summary>
        /// No Change in Logo checkbox clicked
        /// </summary>
        public DelegateCommand CBNoLogoChange { get; set; }

        /// <summary>
        /// No Change in URL checkbox currked
        /// </summary>
        public DelegateCommand CBNoURLChange { get; set; }

        /// <summary>
        /// Raised when the dialog is closing
        /// </summary>
        public event CancelEventHandler Closing;

        ///<summary>
        /// No Color Change checkbox bool value
        /// </summary>
        private const string BCOLORNOCHANGESELECTED = "bColorNoChangeSelected";
        /// <summary>
        /// Starts checked so the dialog opens in a "change nothing" state. The preset color
        /// handlers clear it and SetColorNoChange sets it back; CanExecute reads it to decide
        /// whether OK is enabled.
        /// </summary>
        private bool _bColorNoChangeSelected = true;
        public bool bColorNoChangeSelected
        {
            get { return _bColorNoChangeSelected; }
            set { SetPropertyValue(ref _bColorNoChangeSelected, value, BCOLORNOCHANGESELECTED); }
        }

        /// <summary>
        /// No Logo Change chekbox bool value
        /// </summary>
        private const string BLOGONOCHANGESELECTED = "bLogoNoChangeSelected";
        /// <summary>
        /// Starts checked. OpenFPLogoFileDialog clears it only when a different file passes all
        /// checks. While it is set, Validate skips the logo file checks.
        /// </summary>
        private bool _bLogoNoChangeSelected = true;
        public bool bLogoNoChangeSelected
        {
            get { return _bLogoNoChangeSelected; }
            set { SetPropertyValue(ref _bLogoNoChangeSelected, value, BLOGONOCHANGESELECTED); }
        }

        /// <summary>
        /// No URL Change checkbox bool value
        /// </summary>
        private const string BURLNOCHANGESELECTED = "bURLNoChangeSelected";
        /// <summary>
        /// Starts checked. While it is set, Validate skips the URL check, so a malformed URL cannot
        /// block OK.
        /// </summary>
        private bool _bURLNoChangeSelected = true;
        public bool bURLNoChangeSelected
        {
            get { return _bURLNoChangeSelected; }
            set { SetPropertyValue(ref _bURLNoChangeSelected, value, BURLNOCHANGESELECTED); }
        }
        /// <summary>
        /// Badge scale value
        /// </summary>
        private const string BADGESCALE = "BadgeScale";
        /// <summary>
        /// Scale and offsets are kept as strings because they are bound directly as text values.
        /// </summary>
        private string _BadgeScale = "1.0";
        public string BadgeScale
        {
            get { return _BadgeScale; }
            set { SetPropertyValue(ref _BadgeScale, value, BADGESCALE); }
        }

        /// <summary>
        /// Badge X transform value
        /// </summary>
        private const string BADGEXTRANSFORM = "BadgeXTransform";
        private string _BadgeXTransform = "";
        public string BadgeXTransform
        {
            get { return _BadgeXTransform; }
            set { SetPropertyValue(ref _BadgeXTransform, value, BADGEXTRANSFORM); }
        }

        /// <summary>
        /// Badge Y transform value
        /// </summary>
        private const string BADGEYTRANSFORM = "BadgeYTransform";
        private string _BadgeYTransform = "0";
        public string BadgeYTransform
        {
            get { return _BadgeYTransform; }
            set { SetPropertyValue(ref _BadgeYTransform, value, BADGEYTRANSFORM); }
        }

        /// <summary>
        /// Available View bool value
        /// </summary>
        private const string BAVAILABLEVIEW = "bAvailableView";
        private bool _bAvailableView = true;
        public bool bAvailableView
        {
            get { return _bAvailableView; }
            set { 
                // The flag is stored before the badge values are written, so bindings see the new
                // state first.
                SetPropertyValue(ref _bAvailableView, value, BAVAILABLEVIEW);

                // The badge is shown at full scale with no offset. Hiding it sets scale 0.0 and
                // shifts it by 20 horizontally and -10 vertically, so the two states are set as
                // fixed triples.
                if (value == true)
                {
                    //badge is visible in dialog, show it
                    BadgeScale = "1.0";
                    BadgeXTransform = "0";
                    BadgeYTransform = "0";
                }
                else
                {
                    //badge is not visible in dialog, hide it
                    BadgeScale = "0.0";
                    BadgeXTransform = "20";
                    BadgeYTransform = "-10";
                }
            }
        }

        /// <summary>
        /// FPLogoFile value
        /// </summary>
        private const string FPLOGOFILE = "FPLogoFile";
        private string _FPLogoFile = "";
        public string FPLogoFile
        {
            get { return _FPLogoFile; }
            set { SetPropertyValue(ref _FPLogoFile, value, FPLOGOFILE); }
        }

        /// <summary>
        /// WFPLogoURL value
        /// </summary>
        private const string WFPLOGOURL = "WFPLogoURL";
        private string _WFPLogoURL = "";
        public string WFPLogoURL
        {
            get { return _WFPLogoURL; }
            set { SetPropertyValue(ref _WFPLogoURL, value, WFPLOGOURL); }
        }

        /// <summary>
        /// Hidden value
        /// </summary>
        private const string HIDDEN = "Hidden";
        private string _Hidden = "";
        public string Hidden
        {
            get { return _Hidden; }
            set { SetPropertyValue(ref _Hidden, value, HIDDEN); }
        }

        /// <summary>
        /// Custom start color value
        /// </summary>
        private const string CUSTOMSTARTCOLOR = "CustomStartColor";
        /// <summary>
        /// Custom start color begins as the default blue, so choosing custom without typing still
        /// passes the hex check.
        /// </summary>
        private string _CustomStartColor = "#0000FF";
        public string CustomStartColor
        {
            get { return _CustomStartColor; }
            set { SetPropertyValue(ref _CustomStartColor, value, CUSTOMSTARTCOLOR); }
        }

        /// <summary>
        /// Custom end colro value
        /// </summary>
        private const string CUSTOMENDCOLOR = "CustomEndColor";
        private string _CustomEndColor ="#0000FF";
        public string CustomEndColor
        {
            get { return _CustomEndColor; }
            set { SetPropertyValue(ref _CustomEndColor, value, CUSTOMENDCOLOR); }
        }

        ///<summary>
        /// It gives the existing color code
        /// </summary>
        private const string STATUSCOLOR = "StatusColor";
        private string _StatusColor = "Black";
        public string StatusColor
        {
            get { return _StatusColor; }
            set { SetPropertyValue(ref _StatusColor, value, STATUSCOLOR); }
        }

        /// <summary>
        /// bRed value
        /// </summary>
        private const string BRED = "bRed";
        private bool _bRed = false;
        public bool bRed
        {
            get { return _bRed; }
            set { SetPropertyValue(ref _bRed, value, BRED); }
        }

        /// <summary>
        /// bBlack value
        /// </summary>
        private const string BBLACK = "bBlack";
        private bool _bBlack = false;
        public bool bBlack
        {
            get { return _bBlack; }
            set { SetPropertyValue(ref _bBlack, value, BBLACK); }
        }
        /// <summary>
        /// bBlue value
        /// </summary>
        private const string BBLUE = "bBlue";
        private bool _bBlue =false;
        public bool bBlue
        {
            get { return _bBlue; }
            set { SetPropertyValue(ref _bBlue, value, BBLUE); }
        }

        /// <summary>
        /// bGreen value
        /// </summary>
        private const string BGREEN = "bGreen";
        private bool _bGreen = false;
        public bool bGreen
        {
            get { return _bGreen; }
            set { SetPropertyValue(ref _bGreen, value, BGREEN); }
        }
        /// <summary>
        /// bYellow value
        /// </summary>
        private const string BYELLOW = "bYellow";
        private bool _bYellow = false;
        public bool bYellow
        {
            get { return _bYellow; }
            set { SetPropertyValue(ref _bYellow, value, BYELLOW); }
        }
        /// <summary>
        /// bOrange value
        /// </summary>
        private const string BORANGE = "bOrange";
        private bool _bOrange = false;
        public bool bOrange
        {
            get { return _bOrange; }
            set { SetPropertyValue(ref _bOrange, value, BORANGE); }
        }
        /// <summary>
        /// bPurple value
        /// </summary>
        private const string BPURPLE = "bPurple";
        private bool _bPurple = false;
        public bool bPurple
        {
            get { return _bPurple; }
            set { SetPropertyValue(ref _bPurple, value, BPURPLE); }
        }
        /// <summary>
        /// bDefault value
        /// </summary>
        private const string BDEFAULT = "bDefault";
        private bool _bDefault = false;
        public bool bDefault
        {
            get { return _bDefault; }
            set { SetPropertyValue(ref _bDefault, value, BDEFAULT); }
        }
        /// <summary>
        /// bCustom value
        /// </summary>
        private const string BCUSTOM = "bCustom";
        private bool _bCustom = false;
        public bool bCustom
        {

            get { return _bCustom; }
            set { SetPropertyValue(ref _bCustom, value, BCUSTOM); }
        }
        /// <summary>
        /// Storing the Dialog Oepraiton value
        /// </summary>
        public DialogOperation _DialogOperation = DialogOperation.None;

        /// <summary>
        /// Bool valie for showing the processing
        /// </summary>
        private const string SHOWPROCESSING = "ShowProcessing";
        private bool _ShowProcessing = false;
        public bool ShowProcessing
        {
            get { return _ShowProcessing; }
            set { SetPropertyValue(ref _ShowProcessing, value, SHOWPROCESSING); }
        }
        private IDialogService _dialogService;
        private IUnityContainer _container;
        private static IEventAggregator _eventAggregator;
        private ILoggingService _loogingService;
        private EnterpriseLibLoggerAdapter _logger;
        private IDevicePassWordService _DevicePassWordService;

        public CustomizationViewModel(IUnityContainer container, IDialogService dialogService)
        {
            try
            {
                _container = container;
                // If any Resolve call throws, the rest of the constructor is skipped. The commands
                // created after it stay null, and the exception is handled and logged.
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _dialogService = dialogService;
                _DevicePassWordService = _container.Resolve<IDevicePassWordService>();
                // Closing routes through CloseDialog, so a close that does not come from OK is
                // recorded as Cancel.
                this.Closing += new CancelEventHandler(dialog_Closing);
                IOK = new DelegateCommand(Save, CanExecute);
                ICancel = new DelegateCommand(CloseDialog, CanExecuteCancel);
                // The file picker uses the cancel predicate, so it is always available,
                // independent of validation.
                IOpenFPLogoFileDialog = new DelegateCommand(OpenFPLogoFileDialog, CanExecuteCancel);

                //Used to set the colors for each radiobutton
                RBRed = new DelegateCommand(SetColorRed);
                RBGreen = new DelegateCommand(SetColorGreen);
                RBBlue = new DelegateCommand(SetColorBlue);
                RBYellow = new DelegateCommand(SetColorYellow);
                RBOrange = new DelegateCommand(SetColorOrange);
                RBPurple = new DelegateCommand(SetColorPurple);
                RBBlack = new DelegateCommand(SetColorBlack);
                RBDefault = new DelegateCommand(SetColorDefault);
                RBCustom = new DelegateCommand(SetColorCustom);

                //commands for the no change checkboxes
                CBNoColorChange = new DelegateCommand(SetNoColorChange);
                CBNoLogoChange = new DelegateCommand(SetNoLogoChange);
                CBNoURLChange = new DelegateCommand(SetNoURLChange);

                //set the radio button default to default value
                bDefault = true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Save function gets called when Ok button is clicked
        /// </summary>
        private void Save()
        {
            try
            {
                // The dialog is closed before the operation is recorded. If closing throws,
                // _DialogOperation keeps its earlier value and the exception is handled and
                // logged.
                _dialogService.CloseEmptyDialog();
                // Callers read this field after the dialog closes to tell OK from Cancel.
                _DialogOperation = DialogOperation.OK;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// dialog_Closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dialog_Closing(object sender, CancelEventArgs e)
        {
            CloseDialog();
        }

        /// <summary>
        /// Close the Higher dialog
        /// </summary>
        private void CloseDialog()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
                // A cancel or window close marks the result Cancel. This replaces any earlier
                // value, including Ok if Save ran first.
                _DialogOperation = DialogOperation.Cancel;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Red color radiobutton.
        /// </summary>
        private void SetColorRed()
        {
            CustomStartColor = "#FF0000";//start color
            CustomEndColor = "#000000";  //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Green color radiobutton.
        /// </summary>
        private void SetColorGreen()
        {
            CustomStartColor ="#00FF00"; //start Color
            CustomEndColor = "#000000";  //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Blue color radiobutton.
        /// </summary>
        private void SetColorBlue()
        {
            CustomStartColor ="#0000FF"; //start color
            CustomEndColor = "#000000";  //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Black color radiobutton.
        /// </summary>
        private void SetColorBlack()
        {
            CustomStartColor = "#000000"; //start color
            CustomEndColor = "#000000"; //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Yellow color radiobutton.
        /// </summary>
        private void SetColorYellow()
        {
            // Each preset pairs a fixed start color with a black end color and unchecks "no color
            // change", which lets CanExecute enable OK.
            CustomStartColor = "#FFF000"; //start color
            CustomEndColor = "#000000";   //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Orange color radiobutton.
        /// </summary>
        private void SetColorOrange()
        {
            CustomStartColor ="#FFA500"; //start color
            CustomEndColor = "#000000"; //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Purple color radiobutton.
        /// </summary>
        private void SetColorPurple()
        {
            CustomStartColor ="#65187A"; //start color
            CustomEndColor = "#000000"; //end Color
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks Default color radiobutton.
        /// </summary>
        private void SetColorDefault()
        {
            // Default and no-change use the same blue for both ends. These match the initial field
            // values, so selecting default at startup does not change the colors.
            CustomStartColor = "#0000FF"; //start color
            CustomEndColor = "#0000FF"; //end color
            bColorNoChangeSelected = false;  //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User selects No Color Change Checkbox.
        /// </summary>
        private void SetColorNoChange()
        {
            // Resets to the default colors and marks the color as unchanged. Together with the
            // other two boxes, this can disable OK again.
            CustomStartColor = "#0000FF"; //start color
            CustomEndColor = "#0000FF"; //end color
            bColorNoChangeSelected = true;  //noColorChange Checkbox is set to checked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User Clicks CustomColor Radio Button
        /// </summary>
        private void SetColorCustom()
        {
            // An existing start color typed by the user is kept. Only an empty value is refilled
            // with the default blue, so switching to custom does not discard a value.
            if (CustomStartColor.Length == 0) //if the start color is empty
            {                                 
                CustomStartColor = "#0000FF"; //start color
            }
            // Unlike the default and no-change choices, custom pairs the start color with a black
            // end color, like the other presets.
            CustomEndColor = "#000000"; //end color     
            bColorNoChangeSelected = false; //noColorChange Checkbox is set to unchecked
        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks No Color Change Checkbox.
        /// </summary>
        private void SetNoColorChange()
        {

        }

        /// <summary>
        /// DataTriggered this gets Triggered when User clicks No Logo Change Checkbox.
        /// </summary>
        private void SetNoLogoChange()
        {

        }

        /// <summary>
        /// DataTriggered this gets Triggered when State changes in No URL cCheck Button Checked or Unchecked.
        /// </summary>
        private void SetNoURLChange()
        {

        }

        private void OpenFPLogoFileDialog()
        {
            try
            {
                string selectedfilename = "";
                // The path is captured before FPLogoFile is overwritten so the new choice can be
                // compared with the old one.
                string origFPLogoFile = FPLogoFile;

                using (System.Windows.Forms.OpenFileDialog openfiledialog = new System.Windows.Forms.OpenFileDialog())
                {
                    openfiledialog.Filter = Properties.Resources.msgLogoFileFilter;
                    openfiledialog.Title = Properties.Resources.msgUploadFPLogoFile;

                    // The OK result is checked first. If the picker is cancelled or returns an
                    // empty name, nothing changes.
                    if (openfiledialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && openfiledialog != null && !String.IsNullOrEmpty(openfiledialog.FileName))
                    {
                        selectedfilename = openfiledialog.FileName;

                        // The picker checks existence, then extension, then size. A rejected file
                        // only shows a message and leaves FPLogoFile untouched, so the previous
                        // choice stays in effect.
                        if (!(File.Exists(selectedfilename)))
                        {
                            System.Windows.MessageBox.Show("This file does not exist on the system");
                        }
                        else if (!selectedfilename.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) && !selectedfilename.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) && !selectedfilename.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) && !selectedfilename.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                        {
                            System.Windows.MessageBox.Show("File must be of type: " + Properties.Resources.msgLogoFileFilter);
                        }
                        else
                        {
                            FileInfo file = new FileInfo(selectedfilename);
                            // The limit is 1024 * 1024 * 5 = 5,242,880 bytes. A file of exactly
                            // that size is accepted; one byte more is rejected. Validate uses the
                            // same bound.
                            if (file.Length > (1024 * 1024 * 5))
                            {
                                System.Windows.MessageBox.Show("File must be smaller than 5Mb");
                            }
                            else
                            {
                                FPLogoFile = selectedfilename;

                                // Picking the same path again leaves the no-logo-change box as it
                                // was. Only a different file counts as a change.
                                if (!origFPLogoFile.Equals(FPLogoFile))
                                {
                                    bLogoNoChangeSelected = false;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure while picking a file is handled here and leaves FPLogoFile as it was.
                RWExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// CanExecute
        /// </summary>
        /// <returns></returns>
        private bool CanExecute()
        {
            try
            {
                // OK is enabled only when the base validation passes and at least one of the three
                // "no change" boxes is unchecked. With all three checked (their initial state)
                // there is nothing to apply, so OK stays disabled.
                return base.IsValid && !(bColorNoChangeSelected && bLogoNoChangeSelected && bURLNoChangeSelected);

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }

        /// <summary>
        /// CanExecuteCancel
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteCancel()
        {
            try
            {
                // Cancel and the file picker are always enabled, so the dialog can always be left
                // or a logo chosen.
                return true;

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                return false;
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        public override void Validate()
        {
            try
            {
                // The hex format is checked only for the custom radio button. Preset handlers
                // write fixed literals that already have this format.
                if (bCustom)
                {
                    // Exactly seven characters with a leading '#'. For example, "#1A2b3C" passes
                    // this test, while "#12345" or "1A2B3C0" fails it.
                    if (String.IsNullOrEmpty(CustomStartColor) || CustomStartColor.Length != 7 || !CustomStartColor.StartsWith("#"))
                    {
                        // Errors are keyed by the property name constant, so the message is
                        // attached to the matching bound field.
                        ErrorMessages.Add(CUSTOMSTARTCOLOR, "Color must be represented by 6 Character Hex Code with leading # symbol");
                    }
                    else
                    {
                        bool valid = true;
                        // Index 0 is the '#', so only positions 1 to 6 are checked. Both upper and
                        // lower case hex digits are allowed, and the loop stops at the first bad
                        // character.
                        for (int i = 1; i < 7; i++)
                        {
                            if (!((CustomStartColor[i] >= 'a' && CustomStartColor[i] <= 'f') || (CustomStartColor[i] >= 'A' && CustomStartColor[i] <= 'F') || (CustomStartColor[i] >= '0' && CustomStartColor[i] <= '9')))
                            {
                                valid = false;
                                break;
                            }
                        }
                        if (!valid)
                        {
                            ErrorMessages.Add(CUSTOMSTARTCOLOR, "Color must be represented by 6 Character Hex Code with leading # symbol");
                        }
                    }
                }

                // An empty path is never checked, even with the no-logo-change box unchecked. A
                // path is checked only when a change is requested.
                if (!String.IsNullOrEmpty(FPLogoFile) && !bLogoNoChangeSelected)
                {
                    if (!(File.Exists(FPLogoFile)))
                    {
                        ErrorMessages.Add(FPLOGOFILE, "This file does not exist on the system");
                    }
                    else
                    {
                        FileInfo file = new FileInfo(FPLogoFile);
                        // Extensions are compared without regard to case, so "LOGO.PNG" passes.
                        // This is the same list the file picker enforces.
                        if (!FPLogoFile.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) && !FPLogoFile.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) && !FPLogoFile.EndsWith(".bmp", StringComparison.OrdinalIgnoreCase) && !FPLogoFile.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                        {
                            ErrorMessages.Add(FPLOGOFILE, "File must be of type: " + Properties.Resources.msgLogoFileFilter);
                        }
                        else if (file.Length > (1024 * 1024 * 5))
                        {
                            ErrorMessages.Add(FPLOGOFILE, "File must be smaller than 5Mb");
                        }
                    }
                }

                if (!String.IsNullOrEmpty(WFPLogoURL) && !bURLNoChangeSelected)
                {
                    if (!Uri.IsWellFormedUriString(WFPLogoURL, UriKind.Absolute))
                    {
                        ErrorMessages.Add(WFPLOGOURL, "This URL is not well formed");
                    }
                }

            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        
        /// <summary>
        /// RegisterPropertyMap
        /// </summary>
        protected override void RegisterPropertyMap()
        {
        }

        /// <summary>
        /// RaiseCommands
        /// </summary>
        protected override void RaiseCommands()
        {
            try
            {
                // Re-querying OK after validation makes the button follow the no-change boxes and
                // the error state.
                IOK.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {

        }
    }
}
