/*
 * View model behind the application's menu bar. Most commands clear the status bar message and
 * then publish a Prism event through the event aggregator, leaving the actual work to subscribers
 * elsewhere. It also subscribes to two events that report search state and derives from them
 * whether searching and cancelling are enabled. A static attached property groups MenuItems so
 * that checking one unchecks the others in its group. The checked item's Tag is saved as the
 * WebPageCurrentView app setting and restored when grouped items load.
 */
using System;
using System.Collections.Generic;
using Fenvalor.Application.RWAdmin.Common;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Unity;
using Fenvalor.Application.RWAdmin.Common.Services;
using Microsoft.Practices.Prism.Logging;
using Fenvalor.Application.RWAdmin.Common.Events;
using System.Windows;
using System.Windows.Controls;
using Fenvalor.Application.RWAdmin.MenuBar.Properties;

namespace Fenvalor.Application.RWAdmin.MenuBar.ViewModels
{
    public class MenuBarViewModel: BaseViewModel
    {
        #region Private Members

        /// <summary>
        /// Property names passed to SetPropertyValue. ISSEARCHONENABLED holds "IsSearchEnabled",
        /// matching the property that uses it.
        /// </summary>
        private const string FILEPATH = "FilePath";
        private const string ISSEARCHCANCEL = "IsSearchCancel";
        private const string ISSEARCHON = "IsSearchOn";
        private const string ISSEARCHCANCELENABLED = "IsSearchCancelEnabled";
        private const string ISSEARCHONENABLED = "IsSearchEnabled";



        private string lFilePath = string.Empty;
        /// <summary>
        /// These initial values agree with the rule applied in the search setters: with no search
        /// running and no cancel pending, search is enabled and cancel is disabled.
        /// </summary>
        private bool _IsSearchCancel = false;
        private bool _IsSearchOn = false;
        private bool _IsSearchCancelEnabled = false;
        private bool _IsSearchEnabled = true;

        private IEventAggregator _eventAggregator;
        private IUnityContainer _container;
        private IStatusBarService _statusBarService;
        private ILoggingService _loogingService;
        private IDialogService _dialogService;
        private EnterpriseLibLoggerAdapter _logger;

        #endregion


        #region Public Properties

        public string FilePath
        {
            get
            {
                return lFilePath;
            }
            set
            {
                SetPropertyValue<string>(ref lFilePath, value, FILEPATH);
            }
        }


        public bool IsSearchCancel
        {
            get
            {
                return _IsSearchCancel;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSearchCancel, value, ISSEARCHCANCEL);
                // Recomputed on every change of either flag. Search is enabled only when no search
                // runs and no cancel is pending; cancel is enabled only while a search runs and
                // has not been cancelled. Example: IsSearchOn=true with IsSearchCancel=false gives
                // IsSearchEnabled=false and IsSearchCancelEnabled=true; then IsSearchCancel=true
                // turns both off.
                IsSearchEnabled = !_IsSearchOn && !_IsSearchCancel;
                IsSearchCancelEnabled = _IsSearchOn && !_IsSearchCancel;
            }
        }


        public bool IsSearchOn
        {
            get
            {
                return _IsSearchOn;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSearchOn, value, ISSEARCHON);
                // Must stay identical to the derivation in IsSearchCancel, so the two enable flags
                // are right whichever search event arrives first.
                IsSearchEnabled = !_IsSearchOn && !_IsSearchCancel;
                IsSearchCancelEnabled = _IsSearchOn && !_IsSearchCancel;
            }
        }

        /// <summary>
        /// Normally set only as a side effect of IsSearchOn and IsSearchCancel. A direct assignment
        /// lasts only until either of those changes.
        /// </summary>
        public bool IsSearchCancelEnabled
        {
            get
            {
                return _IsSearchCancelEnabled;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSearchCancelEnabled, value, ISSEARCHCANCELENABLED);
            }
        }

        public bool IsSearchEnabled
        {
            get
            {
                return _IsSearchEnabled;
            }
            set
            {
                SetPropertyValue<bool>(ref _IsSearchEnabled, value, ISSEARCHONENABLED);
            }
        }

        #endregion 

        #region Commands


        /// <summary>
        /// Each command below is created once in the constructor, pairing an execute method from
        /// the Command Events region with CanExecute.
        /// </summary>
        private DelegateCommand lISave;
        public DelegateCommand ISave
        {
            get { return lISave; }
            set { lISave = value; }
        }


        private DelegateCommand lILoad;
        public DelegateCommand ILoad
        {
            get { return lILoad; }
            set { lILoad = value; }
        }


        private DelegateCommand lIFindAll;
        public DelegateCommand IFindAll
        {
            get { return lIFindAll; }
            set { lIFindAll = value; }
        }


        private DelegateCommand lISetConfigurations;
        public DelegateCommand ISetConfigurations
        {
            get { return lISetConfigurations; }
            set { lISetConfigurations = value; }
        }


        private DelegateCommand lIShowUserGuide;
        public DelegateCommand IShowUserGuide
        {
            get { return lIShowUserGuide; }
            set { lIShowUserGuide = value; }
        }

        private DelegateCommand lIViewWebPage;

        public DelegateCommand IViewWebPage
        {
            get { return lIViewWebPage; }
            set { lIViewWebPage = value; }
        }

        private DelegateCommand lIAddUnit;

        public DelegateCommand IAddUnit
        {
            get { return lIAddUnit; }
            set { lIAddUnit = value; }
        }

        private DelegateCommand lIFindNew;

        public DelegateCommand IFindNew
        {
            get { return lIFindNew; }
            set { lIFindNew = value; }
        }

        private DelegateCommand lIFindCancel;

        public DelegateCommand IFindCancel
        {
            get { return lIFindCancel; }
            set { lIFindCancel = value; }
        }

        /// <summary>
        /// Bound to ResolveRed, which publishes ResolveDuplicateDevice.
        /// </summary>
        private DelegateCommand lIResolveRed;

        public DelegateCommand IResolveRed
        {
            get { return lIResolveRed; }
            set { lIResolveRed = value; }
        }

        private DelegateCommand lIAbout;

        public DelegateCommand IAbout
        {
            get { return lIAbout; }
            set { lIAbout = value; }
        }

        #endregion 

        #region Attached Property

        /// <summary>
        /// Attached "GroupName" property that can be set on MenuItems. Its default is the empty
        /// string, and every change runs OnGroupNameChanged, which keeps ElementToGroupNames up to
        /// date.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty =
            DependencyProperty.RegisterAttached("GroupName", typeof(string), typeof(MenuBarViewModel),
                new PropertyMetadata(string.Empty, OnGroupNameChanged));

        /// <summary>
        /// Static registry shared by every instance, mapping each grouped MenuItem to its group
        /// name. An entry is added when a non-empty name is set and removed when the name is
        /// cleared or replaced. The dictionary holds the MenuItems themselves as keys.
        /// </summary>
        public static Dictionary<MenuItem, string>
          ElementToGroupNames = new Dictionary<MenuItem, string>();
        public static void SetGroupName(MenuItem element, string value)
        {
            element.SetValue(GroupNameProperty, value);
        }

        /// <summary>
        /// Returns the stored value's string form, which is the empty string for an item that was
        /// never grouped, because of the registered default.
        /// </summary>
        public static string GetGroupName(MenuItem element)
        {
            return element.GetValue(GroupNameProperty).ToString();
        }

        /// <summary>
        /// Empty new name: unregister the item. New non-empty name that differs from the old one:
        /// unregister any old entry, then register under the new name and hook Loaded and Checked.
        /// Same name: nothing happens. Removing first matters because Dictionary.Add throws for a
        /// key that is already present.
        /// </summary>
        private static void OnGroupNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Targets that are not MenuItems are ignored.
            MenuItem checkBox = d as MenuItem;

            if (null != checkBox)
            {
                string newGroupName = e.NewValue.ToString();
                string oldGroupName = e.OldValue.ToString();

                if (string.IsNullOrEmpty(newGroupName))
                {
                    RemoveCheckboxFromGrouping(checkBox);
                }
                else if (newGroupName != oldGroupName)
                {
                    if (!string.IsNullOrEmpty(oldGroupName))
                    {
                        RemoveCheckboxFromGrouping(checkBox);
                    }

                    ElementToGroupNames.Add(checkBox, e.NewValue.ToString());

                    // Loaded restores the checked state from the saved setting; Checked enforces
                    // one checked item per group and saves the choice.
                    checkBox.Loaded +=
                      new RoutedEventHandler(MenuItemLoaded);
                    checkBox.Checked +=
                      new RoutedEventHandler(MenuItemChecked);

                }
            }
        }

        /// <summary>
        /// Removing an absent key or an unattached handler has no effect. Once the Checked handler
        /// is detached, checking the item no longer affects its former group.
        /// </summary>
        private static void RemoveCheckboxFromGrouping(MenuItem checkBox)
        {
            ElementToGroupNames.Remove(checkBox);
            checkBox.Checked -= new RoutedEventHandler(MenuItemChecked);
        }

        /// <summary>
        /// Walks the whole registry: every other item in the checked item's group is unchecked, and
        /// every other entry writes the checked item's Tag to WebPageCurrentView. Example: with X
        /// and Y in group A and Z in group B, checking X unchecks Y and writes X's Tag twice, once
        /// for X and once for Z.
        /// </summary>
        public static void MenuItemChecked(object sender,
            RoutedEventArgs e)
        {
            // OriginalSource is the item that was actually checked, even when the routed event
            // reaches this handler through a grouped ancestor item.
            MenuItem checkBox = e.OriginalSource as MenuItem;

          foreach (
            KeyValuePair<MenuItem, string> checkboxAndGroupName
              in ElementToGroupNames)
          {
            if ((checkboxAndGroupName.Key != checkBox)
                && (checkboxAndGroupName.Value
                == GetGroupName(checkBox)))
            {
                // Setting IsChecked to false raises Unchecked, not Checked, so this loop never
                // re-enters the handler or changes the dictionary while enumerating it.
                checkboxAndGroupName.Key.IsChecked = false;
            }
            else
            {
                // Requires a non-null Tag on the checked item; its string form is the value that
                // gets saved.
                ConfigurationSettings.UpdateAppSettingValue("WebPageCurrentView", checkBox.Tag.ToString());
            }
          }
        }

        /// <summary>
        /// Checks the item whose Tag matches the saved WebPageCurrentView value. Nothing happens
        /// when the setting is missing or blank or the item has no Tag. Trim is used only for the
        /// blank test, so a saved " ab" does not match a Tag of "ab". Checking the item raises
        /// Checked, which unchecks its group mates and writes the same value again.
        /// </summary>
        public static void MenuItemLoaded(object sender, RoutedEventArgs e) {
            MenuItem checkBox = e.OriginalSource as MenuItem;
            string webPageCurrentView = ConfigurationSettings.GetAppSetingValue("WebPageCurrentView");
            if (webPageCurrentView != null && checkBox.Tag != null && webPageCurrentView.Trim().ToString().Length > 0 )  {
                if (webPageCurrentView == checkBox.Tag.ToString()) checkBox.IsChecked = true;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The status bar, logging and dialog services must be registered in the container first.
        /// If a resolve fails, the catch skips every command and subscription set up after it.
        /// </summary>
        public MenuBarViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            try
            {
                _container = container;
                _eventAggregator = eventAggregator;

                _statusBarService = _container.Resolve<IStatusBarService>();
                _loogingService = _container.Resolve<ILoggingService>();
                _dialogService = _container.Resolve<IDialogService>();
                _logger = EnterpriseLibLoggerAdapter.GetInstance();

                ISave = new DelegateCommand(Save, CanExecute);
                ILoad = new DelegateCommand(Load, CanExecute);
                IViewWebPage = new DelegateCommand(ViewWebPage, CanExecute);
                IFindAll = new DelegateCommand(FindAll, CanExecute);
                ISetConfigurations = new DelegateCommand(SetConfigurations, CanExecute);
                IShowUserGuide = new DelegateCommand(ShowUserGuide, CanExecute);
                IAddUnit = new DelegateCommand(AddUnit, CanExecute);
                IFindNew = new DelegateCommand(FindNew,CanExecute);
                IFindCancel = new DelegateCommand(FindCancel,CanExecute);
                IAbout = new DelegateCommand(About, CanExecute);
                IResolveRed = new DelegateCommand(ResolveRed, CanExecute);

                // These subscriptions are the only route by which the search flags change; the
                // searching code reports its state by publishing these events.
                _eventAggregator.GetEvent<SetIsSearchOnMenu>().Subscribe(DoSetIsSearchOn);
                _eventAggregator.GetEvent<SetIsSearchCancel>().Subscribe(DoSetIsSearchCancel);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        #region Command Events


        /// <summary>
        /// Unlike most commands here, this one does not hide the status bar message or log;
        /// exceptions only go to RWExceptionHandler.
        /// </summary>
        private void SetConfigurations()
        {
            try
            {
                _eventAggregator.GetEvent<OpenConfigurationEvent>().Publish(string.Empty);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
            }
        }

        private void ShowUserGuide()
        {
            try
            {
                _eventAggregator.GetEvent<OpenUserGuideEvent>().Publish(string.Empty);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Clears the status bar message, then publishes SaveTreeView with a null payload;
        /// subscribers perform the save.
        /// </summary>
        private void Save()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<SaveTreeView>().Publish(null); 
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void Load()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<LoadTreeView>().Publish(null); 
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void ViewWebPage()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<WbPageSelectionEvent>().Publish(null);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Publishes SearchNetwork. The menu's search state is updated later through the
        /// SetIsSearchOnMenu subscription, not here.
        /// </summary>
        private void FindAll()
        {
            try
            {
                bool isFindOn = false;
                    _statusBarService.HideMessage();
                    _eventAggregator.GetEvent<SearchNetwork>().Publish(null);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void AddUnit()
        {

            try
            {
                _statusBarService.HideMessage();
                // Publishes false as the payload; its meaning is up to the AddUnit subscribers.
                _eventAggregator.GetEvent<AddUnit>().Publish(false);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Returns true, so every command stays enabled; enabling for search is exposed separately
        /// through IsSearchEnabled and IsSearchCancelEnabled.
        /// </summary>
        private bool CanExecute()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        private bool CanObjectExecute(object objValue)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
                return false;
            }
        }

        private void FindNew()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<SearchNewDevice>().Publish(null);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        /// <summary>
        /// Publishes SearchCancel. IsSearchCancel changes only when a SetIsSearchCancel event is
        /// received.
        /// </summary>
        private void FindCancel()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<SearchCancel>().Publish(null);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void ResolveRed()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<ResolveDuplicateDevice>().Publish(null);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }

        private void About()
        {
            try
            {
                _statusBarService.HideMessage();
                _eventAggregator.GetEvent<About>().Publish(null);
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
                _logger.Log("Exception occurred :" + ex.ToString(), Category.Exception, Priority.High);
            }
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Unboxing with (bool) throws for a null or non-bool payload, and unlike the command
        /// handlers there is no catch here.
        /// </summary>
        private void DoSetIsSearchOn(object pValue)
        {
            IsSearchOn = (bool)pValue;
        }

        private void DoSetIsSearchCancel(object pValue)
        {
            IsSearchCancel = (bool)pValue;
        }


        #endregion

        #region BaseViewModel Related

        /// <summary>
        /// No-op overrides required by BaseViewModel.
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
