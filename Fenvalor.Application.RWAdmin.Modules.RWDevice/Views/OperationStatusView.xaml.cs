/*
 * A WPF progress panel that acts as its own data context. Each settable property stores a field
 * and raises PropertyChanged under a constant name, so bindings refresh. Assigning StatusOfDevices
 * also writes the ListSource dependency property. Its callback moves a CollectionChanged
 * subscription from the old collection to the new one, and that handler attaches OnWorkItemChanged
 * to items as they are added and detaches it as they are removed. Cancel only records the request
 * in IsCancel, and OK closes the dialog through the injected IDialogService.
 */
using Microsoft.Practices.Prism.Events;
using Unity;
using System;
using System.Windows;
using System.Windows.Controls;

using Fenvalor.Application.RWAdmin.Common.Services;
using Fenvalor.Application.RWAdmin.Services;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Model;
using Fenvalor.Application.RWAdmin.Common;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using Fenvalor.Application.RWAdmin.Modules.RWDevice.Properties;
using System.ComponentModel;

namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.Views
{
    /// <summary>
    /// Interaction logic for OperationStatusView.xaml
    /// </summary>
    public partial class OperationStatusView : UserControl, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The change callback gives every newly assigned collection item tracking. No CLR wrapper
        /// exists, so StatusOfDevices writes this property through SetValue. WPF calls the callback
        /// only on a real change, so assigning the same instance twice does not subscribe twice.
        /// </summary>
        public static readonly DependencyProperty ListSourceProperty = DependencyProperty.Register("ListSource",
                                typeof(ObservableCollection<OperationStatusModel>),
                                typeof(OperationStatusView),
                                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnWorkItemsChanged)));
        /// <summary>
        /// Each constant must equal the property name it announces, or the bound element keeps a
        /// stale value. ISSHOWCANCEL therefore holds "IsCancel".
        /// </summary>
        private const string STATUSOFDEVICES = "StatusOfDevices";
        /// <summary>
        /// This initial empty collection is never written to ListSource. Its items get no tracking
        /// until a collection is assigned through the setter.
        /// </summary>
        private ObservableCollection<OperationStatusModel> _StatusOfDevices = new ObservableCollection<OperationStatusModel>();

        private const string OPERATIONALPROGRESS = "OperationalProgress";
        private long _OperationalProgress = 0;

        private const string STATUS = "Status";
        private string _Status = string.Empty;

        private const string STATUSVISIBILITY = "StatusVisibility";
        private Visibility _StatusVisibility = Visibility.Collapsed;

        private const string SHOWPROCESSING = "ShowProcessing";
        private bool _ShowProcessing = true;

        private const string ENABLEOK = "EnableOK";
        private bool _EnableOK = false;

        private const string SHOWCANCEL = "ShowCancel";
        private bool _ShowCancel = false;

        private const string ISSHOWCANCEL = "IsCancel";
        private bool _IsCancel = false;

        private const string OPRSTATUS = "OprStatus";
        /// <summary>
        /// Until OprStatus and OprColor are changed, the panel shows the OprComplete resource text
        /// in green.
        /// </summary>
        private string _OprStatus = Properties.Resources.OprComplete.ToString();

        private const string OPRCOLOR = "OprColor";
        private System.Windows.Media.Brush _OprColor = System.Windows.Media.Brushes.Green;

        private IDialogService _dialogService;

        public DelegateCommand ICancel { get; set; }

        public DelegateCommand IOK { get; set; }

        public OperationStatusView(IDialogService dialogService)
        {
            InitializeComponent();

            // Setting DataContext to the control itself lets the XAML bind straight to these
            // properties and commands.
            this.DataContext = this;
            // CanExecuteCancel and CanExecuteOK always return true, so the commands themselves
            // never disable their buttons.
            ICancel = new DelegateCommand(Cancel, CanExecuteCancel);
            IOK = new DelegateCommand(OK, CanExecuteOK);
            _dialogService = dialogService;
        }

        /// <summary>
        /// Sets IsCancel before hiding the Cancel button, which raises two notifications. An
        /// exception from either, such as one thrown by a subscriber, goes to RWExceptionHandler
        /// instead of escaping the command.
        /// </summary>
        private void Cancel()
        {
            try
            {
                IsCancel = true;
                ShowCancel = false;
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
            }
        }

        private bool CanExecuteCancel()
        {
            return true;
        }

        /// <summary>
        /// Calls CloseEmptyDialog on the service given to the constructor. A failure there is
        /// passed to RWExceptionHandler.
        /// </summary>
        private void OK()
        {
            try
            {
                _dialogService.CloseEmptyDialog();
            }
            catch (Exception ex)
            {
                RWExceptionHandler.HandleException(ex);
            }
        }

        private bool CanExecuteOK()
        {
            return true;
        }

        public ObservableCollection<OperationStatusModel> StatusOfDevices
        {
            get { return _StatusOfDevices; }
            // The field is stored first. SetValue then fires OnWorkItemsChanged to move the
            // subscription, and only after that are listeners notified. A null value drops the
            // subscription, and the getter then returns null.
            set
            {
                _StatusOfDevices = value;
                this.SetValue(OperationStatusView.ListSourceProperty, value);
                NotifyPropertyChanged(STATUSOFDEVICES);
            }
        }

        public long OperationalProgress
        {
            get { return _OperationalProgress; }
            set
            {
                _OperationalProgress = value;
                NotifyPropertyChanged(OPERATIONALPROGRESS);
            }

        }

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                NotifyPropertyChanged(STATUS);
            }
        }

        public Visibility StatusVisibility
        {
            get { return _StatusVisibility; }
            set
            {
                _StatusVisibility = value;
                NotifyPropertyChanged(STATUSVISIBILITY);
            }

        }

        public bool ShowProcessing
        {
            get { return _ShowProcessing; }
            set
            {
                _ShowProcessing = value;
                NotifyPropertyChanged(SHOWPROCESSING);
            }
        }

        public bool EnableOK
        {
            get { return _EnableOK; }
            set
            {
                _EnableOK = value;
                NotifyPropertyChanged(ENABLEOK);
            }
        }

        public bool ShowCancel
        {
            get { return _ShowCancel; }
            set
            {
                _ShowCancel = value;
                NotifyPropertyChanged(SHOWCANCEL);
            }
        }

        public bool IsCancel
        {
            get { return _IsCancel; }
            set
            {
                _IsCancel = value;
                NotifyPropertyChanged(ISSHOWCANCEL);
            }
        }

        public string OprStatus
        {
            get { return _OprStatus; }
            set
            {
                _OprStatus = value;
                NotifyPropertyChanged(OPRSTATUS);
            }
        }

        public System.Windows.Media.Brush OprColor
        {
            get { return _OprColor; }
            set
            {
                _OprColor = value;
                NotifyPropertyChanged(OPRCOLOR);
            }
        }

        /// <summary>
        /// A null old or new value skips that side, as on the first assignment or when clearing.
        /// For example, replacing collection A with B detaches the handler from A, so later changes
        /// to A no longer reach this control.
        /// </summary>
        private static void OnWorkItemsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            OperationStatusView view = sender as OperationStatusView;
            ObservableCollection<OperationStatusModel> items = e.OldValue as ObservableCollection<OperationStatusModel>;
            if (items != null)
                items.CollectionChanged -= view.OnWorkCollectionChanged;
            items = e.NewValue as ObservableCollection<OperationStatusModel>;
            if (items != null)
                items.CollectionChanged += view.OnWorkCollectionChanged;
        }

        /// <summary>
        /// An Add hooks each new item, a Remove unhooks each old one, and a Replace does both. A
        /// Reset, as from Clear, supplies neither list, so no handler is removed. Items already
        /// present when a collection is assigned are not hooked, because only changes raise this
        /// event.
        /// </summary>
        private void OnWorkCollectionChanged(object sender,
                                     System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                foreach (OperationStatusModel model in e.NewItems)
                {
                    model.PropertyChanged += this.OnWorkItemChanged;
                }
            if (e.OldItems != null)
                foreach (OperationStatusModel model in e.OldItems)
                {
                    model.PropertyChanged -= this.OnWorkItemChanged;
                }
        }

        private void OnWorkItemChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="PropertyChanged" /> event.
        /// </summary>
        /// <param name="propertyName">The name of the property which value has changed.</param>
        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null and nothing happens. The name is not checked
            // against the real properties.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDisposable Members
        public void Dispose()
        {
        }
        #endregion
    }
}
