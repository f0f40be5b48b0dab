/*
 * Turns a view-model address into navigation of an embedded WPF WebBrowser and reacts to what that
 * browser loads. Setting the attached BindableSource property on a WebBrowser navigates it to the
 * new string and hooks two static handlers: Navigated switches the underlying COM browser to
 * silent mode, and LoadCompleted handles the registration pages and a one-time certificate
 * warning. ReceiveDeviceIP builds a front-panel or homepage URL and either refreshes the stored
 * browser (same URL) or assigns WebAddress. The WebAddress setter resets the "Warning" app
 * setting, re-arming the certificate warning, and the browser is kept in a static field that every
 * instance shares.
 */
using mshtml;
using Fenvalor.Application.RWAdmin.Common;
using Fenvalor.Application.RWAdmin.Common.Enum;
using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Unity;
using System.Windows.Navigation;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public class WebBrowserViewModel : BaseViewModel
    {
        #region Declaration

        /// <summary>
        /// Property name passed to SetPropertyValue when WebAddress changes.
        /// </summary>
        const string WEB_ADDRESS = "WebAddress";

        private const string ADMIN = "admin";

        private IEventAggregator _eventAggregator;
        private IUnityContainer _container;
        private IStatusBarService _statusBarService;
        private IDialogService _DialogService;
        private string _WebUrlFormat = "{0}{1}/RoomHomepage";
        private string _FrontpanelUrlFormat = "{0}{1}/frontpanel";

        private ILoggingService _loogingService;
        private static EnterpriseLibLoggerAdapter _logger;

        /// <summary>
        /// Attached property: setting it on a WebBrowser runs BindableSourcePropertyChanged, which
        /// is how a bound string becomes a navigation.
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty =
            DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserViewModel),
                                                new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        private const string _SkipSourceChange = "Skip";

        #endregion

        #region Properties
        /// <summary>
        /// Holds the last WebBrowser given a BindableSource or raising LoadCompleted;
        /// ReceiveDeviceIP refreshes this one browser.
        /// </summary>
        private static WebBrowser lBrowser;
        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        private string _WebAddress;

        public string WebAddress
        {
            get { return _WebAddress; }
            set
            {
                SetPropertyValue(ref _WebAddress, value, WEB_ADDRESS);
                // Clearing the flag lets LoadCompleted show the certificate warning again for the
                // new address.
                ConfigurationSettings.UpdateAppSettingValue("Warning", "false");
            }
        }
        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Any target that is not a WebBrowser leaves lBrowser null and is otherwise ignored.
            lBrowser = o as WebBrowser;
            if (lBrowser != null)
            {
                lBrowser.Source = null;
                Uri uri = new Uri(e.NewValue as string, UriKind.RelativeOrAbsolute);
                // Removing the handlers before adding them keeps exactly one subscription of each
                // when the source is set repeatedly on the same browser.
                lBrowser.Navigated -= new NavigatedEventHandler(lBrowser_Navigated);
                lBrowser.LoadCompleted -= new LoadCompletedEventHandler(lBrowser_LoadCompleted);
                lBrowser.Navigated += new NavigatedEventHandler(lBrowser_Navigated);
                lBrowser.LoadCompleted += new LoadCompletedEventHandler(lBrowser_LoadCompleted);
                lBrowser.Navigate(uri);
            }
        }


        /// <summary>
        /// Chooses among three cases by URL: the registration confirmation, the registration page
        /// while unregistered, or any other page checked for a certificate error title.
        /// </summary>
        static void lBrowser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                // In case someone clicked on the Register button
                // Open the welcome page
                if (e.Uri.ToString().Contains(@"https://info.vendor.example/technologyproductsregistry?portalId="))
                {
                    // Persisting "true" stops the registration notice in the next branch from
                    // being shown again.
                    ConfigurationSettings.UpdateAppSettingValue("Registered", "true");
                    lBrowser = sender as WebBrowser;
                    if (lBrowser != null)
                    {
                        lBrowser.Navigate(@"https://info.vendor.example/");
                    }

                }
                else if (e.Uri.ToString().Contains(@"https://info.vendor.example/technologyproductsregistry") &&
                   ConfigurationSettings.GetAppSetingValue("Registered").Equals("false"))
                {
                    // Shown only while "Registered" is still "false"; an Ignore result marks the
                    // product registered so the notice is skipped afterwards.
                    RegistrationNoticeForm notice = new RegistrationNoticeForm();
                    notice.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;

                    System.Windows.Forms.DialogResult formresult = notice.ShowDialog();

                    if (formresult == System.Windows.Forms.DialogResult.Ignore)
                    {
                        ConfigurationSettings.UpdateAppSettingValue("Registered", "true");
                    }
                }
                else
                {
                    // Check for SSL issues
                    lBrowser = sender as WebBrowser;

                    // The MSHTML document's title identifies the browser's own certificate error
                    // pages.
                    HTMLDocument htmlDoc = (HTMLDocument)lBrowser.Document;
                    string title = htmlDoc.title;

                    // && binds tighter than ||, so either the first title pair or the second
                    // pattern alone matches.
                    if ( /* Warning page about the cert being bad or failing to validate the cert */
                        title.StartsWith(@"This site is") && title.Contains(@"t secure")
                        /* In IE */
                        || title.Contains(@"Certificate Error: Navigation Blocked"))
                    {                       
                        // Only warn once until the web address changes
                        if (!ConfigurationSettings.GetAppSetingValue("Warning").Equals(@"true"))
                        {
                            // Builds text naming the error page's button to avoid, e.g. a title
                            // starting "This site is" yields: Do not click on "Close this tab".
                            string warning = @"Do not click on """;

                            if (title.StartsWith(@"This site is"))
                            {
                                warning += @"Close this tab";
                            }
                            else
                            {
                                warning += @"Click here to close this webpage.";
                            }

                            warning += "\". \n\nRWAC may experience problems.";

                            // If we are using a useless certificate, point that out to the user; he may not notice.
                            MessageBox.Show(warning, "HTTPS Certificate Issue", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            // Stays "true" until the WebAddress setter resets it, so the warning
                            // appears once per address.
                            ConfigurationSettings.UpdateAppSettingValue("Warning", "true");
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Suppresses script error dialogs during browser load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void lBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            try
            {
                WebBrowser xbrowser = (WebBrowser)sender;

                // Set the browser to silent mode
                FieldInfo fiComWebBrowser = typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
                // The private COM field is an internal of WPF's WebBrowser; if it is not found,
                // the method returns without setting silent mode.
                if (fiComWebBrowser == null) return;
                Object objComWebBrowser = fiComWebBrowser.GetValue(xbrowser);
                if (objComWebBrowser == null) return;
                // Late-bound call because the COM object's type is not exposed, so Silent is set
                // through reflection.
                objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { true });
            }
            catch { } // unable to set silent mode
        }

        #endregion

        #region Constructor

        /// <summary>
        /// _logger is static, so each construction replaces the shared logger instance.
        /// </summary>
        public WebBrowserViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            try
            {
                _container = container;
                _eventAggregator = eventAggregator;

                _statusBarService = _container.Resolve<IStatusBarService>();
                _loogingService = _container.Resolve<ILoggingService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();
                _DialogService = container.Resolve<IDialogService>();

            }
            catch (Exception ex)
            {
                //Error In Initialize Control
                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);

            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// In FrontPanel view only "RW20" devices load, and other device types leave the address
        /// unchanged; otherwise the homepage URL is used. A URL equal to the current one is
        /// reloaded; a different one is assigned to WebAddress.
        /// </summary>
        public void ReceiveDeviceIP(string phttp,
            string pWebUrl,
            string pDeviceType,
            string pDeviceName)
        {
            try
            {
                // The view mode is read from app settings on every call, so a changed setting
                // applies to the next device.
                string lWebPageCurrentView = ConfigurationSettings.GetAppSetingValue("WebPageCurrentView");
                _loogingService.LogAction(string.Format(Resources.WebPageLoad.ToString(), pWebUrl + Helper.GetName(pWebUrl, pDeviceName)));
                if (lWebPageCurrentView == WebPageViewMode.FrontPanel.ToString())
                {
                    if (pDeviceType == "RW20")
                    {
                        if (WebAddress == string.Format(_FrontpanelUrlFormat, phttp, pWebUrl))
                        {
                            // The refresh is marshalled to the UI dispatcher at Send priority
                            // because the browser is a UI element; Refresh(true) reloads without
                            // the cache.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                             new Action(delegate() {
                                // A null Source means nothing has been navigated yet, so there is
                                // nothing to refresh.
                                if (lBrowser.Source != null)
                                {
                                    lBrowser.Refresh(true);
                                }
                            }));
                        }
                        else
                            WebAddress = string.Format(_FrontpanelUrlFormat, phttp, pWebUrl);

                    }
                }
                else
                {
                    //logic to refresh the web url
                    if (WebAddress == string.Format(_WebUrlFormat, phttp, pWebUrl))
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                         new Action(delegate()
                         {
                             // Same guard as the front-panel branch: refresh only after the
                             // browser has a source.
                             if (lBrowser.Source != null)
                             {
                                 lBrowser.Refresh(true);
                             }
                         }));
                    }
                    else
                    {
                        // Assigning through the property raises the change notification and
                        // re-arms the certificate warning.
                        WebAddress = string.Format(_WebUrlFormat, phttp, pWebUrl);
                    }

                }
            }
            catch (Exception ex)
            {
                //Error In Initialize Control
                RWExceptionHandler.HandleException(ex);
                _logger.Log(@"Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);

            }
        }


        /// <summary>
        /// Base-class hooks left empty: this view model maps no properties, raises no commands and
        /// performs no validation.
        /// </summary>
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
