/*
 * A shared, MEF-exported view model that shows the state of a data exchange service: whether it is
 * connected, how many errors it has and its module version. All of these are recomputed in
 * LoadData. LoadData runs whenever the service raises ConnectionStatusChanged, and also through
 * ViewLoadedCommand, which queues it on the UI dispatcher. Commands let the view start the
 * exchange, open a small info view bound to this same instance, and show the service's errors only
 * when the count is positive. Bindings learn of changes through RaisePropertyChanged, including
 * for the computed IsConnected and HasErrors properties.
 */
using System;
using System.Reflection;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Logistik.Shared;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;

namespace Logistik.ViewModels
{
    /// <summary>
    /// The Shared creation policy gives every import of this contract one single instance, so the
    /// workspace and the info view display the same state.
    /// </summary>
    [Export("InternalDataExchangeVM", typeof(ViewModelBase))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class InternalDataExchangeVM : WorkspaceViewModel, IViewIdData
    {
        #region Fields
        private readonly IDataExchangeService _dataExchangeService;
        private readonly IUIViewService _uiService;
        private readonly IEventAggregator _eventAggregator;
        private int _errosCount;
        private string _statusInfo;
        private string _moduleVersion;
        private string _errosCountTitle;
        private string _message;
        #endregion
        #region Constructor
        [ImportingConstructor]
        public InternalDataExchangeVM(IDataExchangeService dataExchangeService, IUIViewService uiService, IEventAggregator eventAggregator)
        {
            _uiService = uiService;
            _eventAggregator = eventAggregator;
            _dataExchangeService = dataExchangeService;
            // The handler calls LoadData directly, on whatever thread raises the event, whereas
            // ViewLoaded marshals its call to the UI dispatcher.
            _dataExchangeService.ConnectionStatusChanged += (o, e) =>
            {
                LoadData();
            };
            this.ViewTitle = "Razmena podataka";
            InitializeCommands();
        }

        #endregion
        #region Commands

        public RelayCommand LoadUsersCommand { get; set; }
        public RelayCommand StartDataExchangeCommand { get; set; }
        public RelayCommand ShowInfoViewCommand { get; set; }
        public RelayCommand ShowDataExchangeErrorsCommand { get; set; }
        public RelayCommand ViewLoadedCommand { get; set; }

        private void InitializeCommands()
        {
            StartDataExchangeCommand = new RelayCommand(StartDataExchange);
            LoadUsersCommand = new RelayCommand(LoadUsers);
            ShowInfoViewCommand = new RelayCommand(ShowInfoView);
            ShowDataExchangeErrorsCommand = new RelayCommand(ShowDataExchangeErrors);
            ViewLoadedCommand = new RelayCommand(ViewLoaded);
        }
        #endregion
        #region Event subscription
        private void SubscribeEventAggregator()
        {

        }
        #endregion
        #region Public Props

        /// <summary>
        /// Computed from the service on each read with no backing field, so bindings see a new
        /// value only after an explicit RaisePropertyChanged("IsConnected").
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _dataExchangeService != null && _dataExchangeService.IsConnected;
            }
        }

        public bool HasErrors
        {
            get
            {
                return ErrosCount > 0;
            }
        }

        public int ErrosCount
        {
            get { return _errosCount; }
            // HasErrors is derived from this count, so it is announced here too; without that its
            // binding would keep a stale value.
            set 
            { 
                _errosCount = value;
                RaisePropertyChanged("ErrosCount");
                RaisePropertyChanged("HasErrors");
            }
        }

        public string StatusInfo
        {
            get
            {
                return _statusInfo;
            }
            set
            {
                _statusInfo = value;
                RaisePropertyChanged("StatusInfo");
            }
        }

        public string ModuleVersion
        {
            get { return _moduleVersion; }
            set 
            {
                _moduleVersion = value;
                RaisePropertyChanged("ModuleVersion");
            }
        }
        public string ErrosCountTitle
        {
            get { return _errosCountTitle; }
            set
            {
                _errosCountTitle = value;
                RaisePropertyChanged("ErrosCountTitle");
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        #endregion
        #region private methods

        private void StartDataExchange()
        {
            // IsConnected and StatusInfo are re-announced so bindings re-read them, although
            // StatusInfo is itself only reassigned in LoadData.
            _dataExchangeService.StartDataExchange();
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("StatusInfo");
        }

        private void LoadUsers()
        {

        }
       
        private void LoadData()
        {
            // The LPS error flag adds one to the service's count; for example, a service count of
            // 2 with the flag set gives 3, and the title then shows [3].
            ErrosCount = _dataExchangeService.GetErrorsCount() + (AppContext.Current.LPSHasError ? 1 : 0);
            Console.WriteLine("greške: " + ErrosCount.ToString());
            if (ErrosCount > 0)
            {
                ErrosCountTitle = "Postoje greške u razmeni! [" + ErrosCount.ToString() + "]";
            }
            else
            {
                ErrosCountTitle = "Nema grešaka!";
            }
            if (IsConnected)
            {
                StatusInfo = "VEZA USPOSTAVLJENA!";
            }
            else
            {
                StatusInfo = "VEZA PREKINUTA!";
            }
            // The version is read by reflection from the service's runtime type; when that type
            // has no ModuleVersion property, the version is set to an empty string.
            PropertyInfo verInfo = _dataExchangeService.GetType().GetProperty("ModuleVersion");
            var ver = verInfo == null ? "" : (string)verInfo.GetValue(_dataExchangeService, null);
            this.ModuleVersion = ver;

            // IsConnected has no setter, so this call is what refreshes its binding after the
            // status text changes.
            RaisePropertyChanged("IsConnected");
            RaisePropertyChanged("ErrosCount");
            RaisePropertyChanged("HasErrors");
        }

        private void LoadErrors()
        {
        }

        private void ShowInfoView()
        {
            try
            {
                // Hands this same view model to the info view, so the info view shows the values
                // that LoadData keeps current.
                _uiService.ShowView<InternalDataExchangeVM>("DataExchangeInfoView", this, ViewPosition.MiddleCenter, ViewLayout.NoShadowAndCloseButton, AppContext.Current.ShellViewID, ViewClosingModeEnum.CloseViewIfLost, 320, 160);
            }
            catch (Exception)
            {
            }
        }

        private void ShowDataExchangeErrors()
        {
            // ErrosCount includes the LPS flag, so this also passes when the service itself
            // reports no errors but the flag is set.
            if (HasErrors)
            {
                _dataExchangeService.ShowErrors();
            }
        }
        #endregion
        #region IViewIdData
        public Guid ViewID { get; set; }
        #endregion
        #region WorkspaceViewModel
        public string ViewTitle
        {
            get { return _viewTitle; }
            set
            {
                _viewTitle = value;
                RaisePropertyChanged("ViewTitle");
            }
        }
        private string _viewTitle;
        #endregion
        private void ViewLoaded()
        {
            // Queued at Loaded priority, so LoadData runs after the view has finished loading
            // rather than inside the command invocation.
            GalaSoft.MvvmLight.Threading.DispatcherHelper.UIDispatcher.BeginInvoke(new ThreadStart(() =>
            {
                LoadData();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }
    }
}
