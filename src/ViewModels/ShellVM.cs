/*
 * View model for the application shell that decides which view fills the main content region and
 * keeps the status-bar texts and menu highlight flags up to date. Menu commands call private
 * navigation methods, and each asks Prism's region manager to navigate and then resets the section
 * flags and the shown module version in the completion callback. Events from the event aggregator
 * drive the startup flow: app initialization refreshes company and unit data and routes home, and
 * a successful login starts the client checker and fills in user data. Most gates read the shared
 * AppContext.Current, so the order of setup and login checks there decides where the user lands.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Logistik.Modularity;
using Logistik.Shared;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;


namespace Logistik.ViewModels
{
    /// <summary>
    /// Represents the ViewModel for Shell
    /// </summary>
    [Export("ShellVM", typeof(ViewModelBase))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ShellVM : WorkspaceViewModel, IPartImportsSatisfiedNotification, INavigationAware, IViewIdData
    {
        #region Fields

        /// <summary>
        /// The four services are stored before any event subscription or command runs, because the
        /// handlers and navigation methods use them.
        /// </summary>
        private readonly IModuleManager _moduleManager;
        private readonly IModuleTracker _moduleTracker;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;

        private string _applicationTitle;
        private bool _isHomeActive;
        private bool _isSettingsActive;
        private bool _isLoginActive;
        private bool _isNCTSActive;
        private bool _isGMSActive;
        private bool _isHelpActive;
        private bool _isGMSVisible;
        private bool _isDataExchangeActive;

        private string _companyData;
        private string _ouData;
        /// <summary>
        /// " - " is the placeholder the status bar shows until a login or certificate selection
        /// replaces it; SelectCertificate writes the same placeholder back when selection fails.
        /// </summary>
        private string _userData = " - ";
        private string _authorizationData = " - ";
        private string _certificateInfo = " - ";
        private string _appVersion = " - ";
        private string _viewTitle;

        #endregion //Fields

        #region Constructors

        /// <summary>
        /// The moduleCatalog and uiService arguments are not kept; the catalog is fetched again
        /// through ServiceLocator in the helpers.
        /// </summary>
        [ImportingConstructor]
        public ShellVM(IModuleManager moduleManager, IModuleTracker moduleTracker, IModuleCatalog moduleCatalog, IRegionManager regionManager, IUIViewService uiService, IEventAggregator eventAggregator)
        {
            _moduleManager = moduleManager;
            _moduleTracker = moduleTracker;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;

            // Subscriptions are made in the constructor so that startup and login events published
            // later reach this shared instance. The title set after them is the initial header
            // text.
            SubscribeEventAggregator();
            InitializeCommands();

            ApplicationTitle = "Logistik [C]ustoms [M]anager";
       
        }

        #endregion //Constructors

        #region Commands

        /// <summary>
        /// Each command has no CanExecute predicate, so it is always enabled; any guarding, such as
        /// redirecting to login, happens inside the target method.
        /// </summary>
        public RelayCommand ShowHomeCommand { get; set; }
        public RelayCommand ShowLoginCommand { get; set; }
        public RelayCommand ShowSettingsCommand { get; set; }
        public RelayCommand ShowHelpCommand { get; set; }
        public RelayCommand ShowNCTSCommand { get; set; }
        public RelayCommand ShowGMSCommand { get; set; }
        public RelayCommand SelectCertificateCommand { get; set; }

        private void InitializeCommands()
        {
            ShowHomeCommand = new RelayCommand(NavigateToHomePage);
            ShowLoginCommand = new RelayCommand(NavigateToLoginPage);
            ShowSettingsCommand = new RelayCommand(NavigateToSettingsPage);
            ShowHelpCommand = new RelayCommand(NavigateToHelpPage);
            ShowNCTSCommand = new RelayCommand(NavigateToNCTS);
            ShowGMSCommand = new RelayCommand(NavigateToGMS);
            SelectCertificateCommand = new RelayCommand(SelectCertificate);
        }

        private void SubscribeEventAggregator()
        {
            // All four events carry a string payload. The handlers use it differently: ClientCheck
            // shows it, LoginCompleted switches on it, and the other two ignore it.
            _eventAggregator.GetEvent<AppInitializedEvent>().Subscribe(AppInitializationCompleted);
            _eventAggregator.GetEvent<LoginCompletedEvent>().Subscribe(LoginCompleted);
            _eventAggregator.GetEvent<CertificateSelectedEvent>().Subscribe(CertificateSelected);
            _eventAggregator.GetEvent<ClientCheckerEvent>().Subscribe(ClientCheck);
        }

        #endregion //Commands

        #region Bindable properties

        public string ApplicationTitle
        {
            get
            {
                return _applicationTitle;
            }

            set
            {
                _applicationTitle = value;
                RaisePropertyChanged("ApplicationTitle");
            }
        }

        public bool IsHomeActive
        {
            get
            {
                return _isHomeActive;
            }

            set
            {
                _isHomeActive = value;
                RaisePropertyChanged("IsHomeActive");
            }
        }

        public bool IsSettingsActive
        {
            get
            {
                return _isSettingsActive;
            }

            set
            {
                _isSettingsActive = value;
                RaisePropertyChanged("IsSettingsActive");
            }
        }

        public bool IsLoginActive
        {
            get
            {
                return _isLoginActive;
            }

            set
            {
                _isLoginActive = value;
                RaisePropertyChanged("IsLoginActive");
            }
        }
        public bool IsNCTSActive
        {
            get
            {
                return _isNCTSActive;
            }
            set
            {
                _isNCTSActive = value;
                RaisePropertyChanged("IsNCTSActive");
            }
        }

        public bool IsGMSActive
        {
            get
            {
                return _isGMSActive;
            }
            set
            {
                _isGMSActive = value;
                RaisePropertyChanged("IsGMSActive");
            }
        }

        public bool IsHelpActive
        {
            get
            {
                return _isHelpActive;
            }
            set
            {
                _isHelpActive = value;
                RaisePropertyChanged("IsHelpActive");
            }
        }

        /// <summary>
        /// Only ConfigureMainMenu sets this, and only to true; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool IsGMSVisible
        {
            get
            {
                return _isGMSVisible;
            }
            set
            {
                _isGMSVisible = value;
                RaisePropertyChanged("IsGMSVisible");
            }
        }

        public bool IsDataExchangeActive
        {
            get
            {
                return _isDataExchangeActive;
            }
            set
            {
                _isDataExchangeActive = value;
                RaisePropertyChanged("IsDataExchangeActive");
            }
        }

        /// <summary>
        /// AllowDefault = true lets composition succeed without a matching export and leave this
        /// null. Every use checks for null and treats that as "data exchange not available".
        /// </summary>
        [Import("InternalDataExchangeVM", typeof(ViewModelBase), AllowDefault = true)]
        public InternalDataExchangeVM DataExchangeModel { get; set; }

        public string CompanyData
        {
            get
            {
                return _companyData;
            }
            set
            {
                _companyData = value;
                RaisePropertyChanged("CompanyData");
            }
        }

        public string OUData
        {
            get
            {
                return _ouData;
            }
            set
            {
                _ouData = value;
                RaisePropertyChanged("OUData");
            }
        }

        public string UserData
        {
            get
            {
                return _userData;
            }
            set
            {
                _userData = value;
                RaisePropertyChanged("UserData");
            }
        }

        public string AuthorizationData
        {
            get
            {
                return _authorizationData;
            }
            set
            {
                _authorizationData = value;
                RaisePropertyChanged("AuthorizationData");
            }
        }

        public string CertificateInfo
        {
            get
            {
                return _certificateInfo;
            }
            set
            {
                _certificateInfo = value;
                RaisePropertyChanged("CertificateInfo");
            }
        }

        public string AppVersion
        {
            get
            {
                return _appVersion;
            }
            set
            {
                _appVersion = value;
                RaisePropertyChanged("AppVersion");
            }
        }

        #endregion //Bindable properties

        #region Methods

        #region Navigation

        /// <summary>
        /// Navigation goes through the same path whether or not the user is logged in. The callback
        /// runs whatever the navigation result is.
        /// </summary>
        private void NavigateToLoginPage()
        {
            _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("LoginView", UriKind.Relative),
                (result) =>
                {
                    // Only the login flag stays set, so the menu shows no other section as
                    // current.
                    IsNCTSActive = false;
                    IsGMSActive = false;
                    IsHomeActive = false;
                    IsHelpActive = false;
                    IsSettingsActive = false;
                    IsLoginActive = true;

                    // Reaching the login view ends any authenticated session. For example,
                    // clicking Login while signed in logs that user out after the view is shown.
                    if (AppContext.Current.User != null && AppContext.Current.User.IsAuthenticated)
                    {
                        AppContext.Current.Authentication.Logout(AppContext.Current.User.UserName);
                    }

                    AppVersion = GetModuleVersion("MainModule");
                });
        }

        /// <summary>
        /// Setup gates are checked in a fixed order, and the first one that fails picks the view
        /// and returns. For example, with the database ready but no company, the user gets
        /// CompanySetupView and the unit, admin, activation and login checks are not reached. Each
        /// gate is checked again on the next call, such as after a login completes.
        /// </summary>
        private void NavigateToHomePage()
        {
            try
            {
                if (!AppContext.Current.DBInitialized)
                {
                    NavigateToDBSetupPage();
                    return;
                }

                if (!AppContext.Current.CompanyInitialized)
                {
                    NavigateToCompanySetupPage();
                    return;
                }

                if (!AppContext.Current.OUInitialized)
                {
                    NavigateToOUSetupPage();
                    return;
                }

                // The admin account setup is required only when the work regime parameter equals
                // "01"; with any other value this gate is skipped even if no admin exists.
                if (!AppContext.Current.AdminInitialized && AppContext.Current.AppParameters.AppWorkRegime == "01")
                {
                    NavigateToUserAccountSetupPage();
                    return;
                }

                if (!AppContext.Current.IsActivated)
                {
                    NavigateToActivationPage();
                    return;
                }

                // Login comes last, so an authenticated user never reaches HomeView until every
                // setup step above is complete.
                if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
                {
                    NavigateToLoginPage();
                    return;
                }

                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("HomeView", UriKind.Relative),
                     (result) =>
                     {
                         // Home, NCTS, GMS and login callbacks clear every other section flag so
                         // that exactly one of those six is true afterwards.
                         IsNCTSActive = false;
                         IsGMSActive = false;
                         IsLoginActive = false;
                         IsHelpActive = false;
                         IsSettingsActive = false;
                         IsHomeActive = true;

                         AppVersion = GetModuleVersion("MainModule");
                     });
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// Only an authenticated user reaches the settings view. Anyone else is sent to login,
        /// which also sets IsLoginActive.
        /// </summary>
        private void NavigateToSettingsPage()
        {
            try
            {
                if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
                {
                    NavigateToLoginPage();
                    return;
                }

                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("SettingsView", UriKind.Relative),
                                (result) =>
                                {
                                    // Only IsSettingsActive is set here; the other section flags
                                    // keep whatever values they had.
                                    IsSettingsActive = true;
                                    AppVersion = GetModuleVersion("MainModule");
                                });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToHelpPage()
        {
            try
            {
                if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
                {
                    NavigateToLoginPage();
                    return;
                }

                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("HelpView", UriKind.Relative),
                                (result) =>
                                {
                                    // As with settings, only this flag changes, and the version
                                    // shown is the main module's.
                                    IsHelpActive = true;
                                    AppVersion = GetModuleVersion("MainModule");
                                });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToNCTS()
        {
            try
            {
                if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
                {
                    NavigateToLoginPage();
                    return;
                }

                // The module is loaded on demand the first time its section is opened. Once the
                // tracker reports Ready, later calls skip the load and navigate directly.
                if (_moduleTracker.GetModuleTrackingState("NCTSModule").ModuleInitializationStatus != ModuleInitializationStatus.Ready)
                {
                    _moduleManager.LoadModule("NCTSModule");
                }

                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("NCTSMainView", UriKind.Relative),
                                (result) =>
                                {
                                    IsHomeActive = false;
                                    IsGMSActive = false;
                                    IsLoginActive = false;
                                    IsHelpActive = false;
                                    IsSettingsActive = false;
                                    IsNCTSActive = true;

                                    // The status bar then shows this module's version instead of
                                    // the main module's, until another navigation sets it back.
                                    AppVersion = GetModuleVersion("NCTSModule");

                                });
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        private void NavigateToGMS()
        {
            try
            {
                if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
                {
                    NavigateToLoginPage();
                    return;
                }

                // The GMS section uses the same load-on-demand path as NCTS, keyed by "GMSModule".
                if (_moduleTracker.GetModuleTrackingState("GMSModule").ModuleInitializationStatus != ModuleInitializationStatus.Ready)
                {
                    _moduleManager.LoadModule("GMSModule");
                }

                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("GMSMainView", UriKind.Relative),
                    (result) =>
                    {
                        IsHomeActive = false;
                        IsNCTSActive = false;
                        IsLoginActive = false;
                        IsHelpActive = false;
                        IsSettingsActive = false;
                        IsGMSActive = true;

                        AppVersion = GetModuleVersion("GMSModule");

                    });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private string ParseVersionOfAssembly(string assemblyname)
        {
          
            var parts = assemblyname.Split(',');
            var items = parts.Select(x => x.Trim()).ToList();

            string name = items[0];
            string cultureInfo = items.Count < 2 ? null : items[1];
            string version = items.Count < 3 ? null : items[2];
            string publicKeyToken = items.Count < 4 ? null : items[3];
            string processor = items.Count < 5 ? null : items[4];

            if (version != null && !version.StartsWith("Version="))
            {
                throw new ArgumentException("Invalid version: " + version);
            }

            // TrimStart with a character array removes the whole leading run of characters from
            // the set V, e, r, s, i, o, n and =, not just the exact prefix. A numeric version
            // begins with a digit, which is not in that set, so trimming stops there.
            return version.TrimStart("Version=".ToCharArray()).Trim();
        }

        /// <summary>
        /// The setup pages below share one pattern: navigate to the setup view and mark Settings as
        /// the active section, without touching the other flags or the version text.
        /// </summary>
        private void NavigateToDBSetupPage()
        {
            try
            {
                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("DBSetupView", UriKind.Relative),
                   (result) =>
                   {
                       IsSettingsActive = true;
                   });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToLogistikDBSetupPage()
        {
            try
            {
                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("LogisticDBSetupView", UriKind.Relative),
                   (result) =>
                   {
                       IsSettingsActive = true;
                   });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToCompanySetupPage()
        {
            try
            {
                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("CompanySetupView", UriKind.Relative),
                    (result) =>
                    {
                        IsSettingsActive = true;
                    });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToOUSetupPage()
        {
            try
            {
                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("OrgUnitSetupView", UriKind.Relative),
                    (result) =>
                    {
                        IsSettingsActive = true;
                    });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToUserAccountSetupPage()
        {
            try
            {
                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("UserSetupView", UriKind.Relative),
                   (result) =>
                   {
                       IsSettingsActive = true;
                   });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void NavigateToActivationPage()
        {
            try
            {
                // The activation view is reached from NavigateToHomePage only after database,
                // company, unit and admin setup all pass.
                _regionManager.RequestNavigate(RegionNames.MainContentRegion, new Uri("ActivationView", UriKind.Relative),
                    (result) =>
                    {
                        IsSettingsActive = true;
                    });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion //Navigation

        #region Other

        /// <summary>
        /// SelectCertificate reports failure through the out message: an empty string means
        /// success. A non-empty message shows a warning dialog and resets the status text to the
        /// placeholder. An exception shows only its message and leaves CertificateInfo unchanged.
        /// </summary>
        private void SelectCertificate()
        {
            bool result = true;

            try
            {
                string message = "";
                // The selected certificate is assigned to the signer before the message is
                // checked, so the signer holds whatever SelectCertificate returned even on
                // failure.
                XAdESSigner.Current.Certificate = XAdESSigner.Current.SelectCertificate(out message);

                if (message != "")
                {
                    System.Windows.MessageBox.Show(message, "Greška u izboru sertifikata", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    result = false;
                    CertificateInfo = " - ";
                }
                else
                {
                    CertificateInfo = XAdESSigner.Current.Certificate.FriendlyName;
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
                result = false;
            }
        }

        #endregion //Other

        #region Event Handlers

        /// <summary>
        /// Handles AppInitializedEvent. The display is refreshed before routing, so company and
        /// unit texts are in place whichever setup or home view NavigateToHomePage picks.
        /// </summary>
        private void AppInitializationCompleted(string message)
        {
            RefreshDataDisplay();
            NavigateToHomePage();

            if (DataExchangeModel != null)
            {
                // Data exchange starts only when an InternalDataExchangeVM was composed; its
                // command gets a null parameter.
                DataExchangeModel.StartDataExchangeCommand.Execute(null);
            }

            // The flag mirrors whether the data exchange model exists, so it becomes false when
            // none was imported.
            IsDataExchangeActive = DataExchangeModel != null;
        }

        /// <summary>
        /// Each status text is updated only when its source object exists; otherwise the previous
        /// value stays.
        /// </summary>
        private void RefreshDataDisplay()
        {
            if (AppContext.Current.CompanyData != null)
            {
                // Builds "Name, TIN"; a company "Acme" with TIN "123" shows "Acme, 123".
                CompanyData = AppContext.Current.CompanyData.CompanyName + ", " + AppContext.Current.CompanyData.CompanyTIN;
            }

            if (AppContext.Current.OrgUnitData != null)
            {
                // Builds "(ID) Name"; a unit with OUID 5 named "Central" shows "(5) Central".
                OUData = "(" + AppContext.Current.OrgUnitData.OUID + ") " +
                              AppContext.Current.OrgUnitData.Name;
            }

            if (DataExchangeModel != null)
            {
                IsDataExchangeActive = true;
            }

            AppVersion = GetModuleVersion("MainModule");

        }

        /// <summary>
        /// Only "Ok" changes state. "Error", "Invalid" and any other string fall through to the
        /// menu configuration, which returns early when no user is authenticated.
        /// </summary>
        private void LoginCompleted(string result)
        {
            switch (result)
            {
                case "Ok":
                    // The client checker starts before navigation. Its failures come back as
                    // ClientCheckerEvent and are shown by ClientCheck.
                    ClientNoChecker.Current.StartChecker();
                    // After a login, NavigateToHomePage can still route to a setup or activation
                    // page if one of the earlier gates is unmet.
                    NavigateToHomePage();
                    // User and authorization texts are set after navigation has been requested,
                    // reading the user and gateway parameters in AppContext.
                    UserData = AppContext.Current.User.FullName;
                    AuthorizationData = AppContext.Current.GWParameters.CommunicationAuthorizationID;
                    break;

                case "Error":

                    break;

                case "Invalid":

                    break;
            }

            // Runs for every result so that the GMS menu item appears as soon as a login succeeds.
            ConfigureMainMenu();
        }

        private void CertificateSelected(string message)
        {
            // Shows the selected certificate's friendly name, or "-" when the signer holds no
            // certificate; the event payload is not used.
            CertificateInfo = XAdESSigner.Current.Certificate != null ? XAdESSigner.Current.Certificate.FriendlyName : "-";
        }

        private void ClientCheck(string message)
        {
            // The checker's message is shown as-is in a modal error dialog titled "Greška".
            System.Windows.MessageBox.Show(message, "Greška", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
        }
        #endregion //Event Handlers

        #region Helpers

        /// <summary>
        /// The GMS menu item is shown only when the user is authenticated, the catalog lists
        /// GMSModule and the tracker reports it Ready. Because NavigateToGMS loads that module on
        /// demand, the item may not appear at login until the module is ready.
        /// </summary>
        private void ConfigureMainMenu()
        {
            if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
            {
                return;
            }

            var modulesCatalog = ServiceLocator.Current.GetInstance<IModuleCatalog>();

            if (modulesCatalog.Modules.FirstOrDefault(m => m.ModuleName == "GMSModule") != null &&
                _moduleTracker.GetModuleTrackingState("GMSModule").ModuleInitializationStatus == ModuleInitializationStatus.Ready)
            {
                IsGMSVisible = true;
            }
        }

        /// <summary>
        /// Finds the catalog entry by exact module name and parses its ModuleType string with
        /// ParseVersionOfAssembly. The result feeds the AppVersion status text after each
        /// navigation.
        /// </summary>
        private string GetModuleVersion(string moduleName)
        {
            string version = "";

            var modulesCatalog = ServiceLocator.Current.GetInstance<IModuleCatalog>();
            
            var module = modulesCatalog.Modules.FirstOrDefault(m => m.ModuleName == moduleName);

            version = ParseVersionOfAssembly(module.ModuleType);
            
            return version;

        }

        #endregion //Helpers

        #endregion //Methods

        #region IPartImportsSatisfiedNotification

        /// <summary>
        /// Imports need no follow-up work; DataExchangeModel is read lazily where it is used.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        #endregion

        #region INavigationAware

        /// <summary>
        /// Returning false tells Prism's region navigation not to reuse an existing view for a
        /// request aimed at this model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return false;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Only a navigation to ShellView triggers the login check. An unauthenticated arrival
            // there is redirected to LoginView in the main content region.
            if (navigationContext.Uri == new Uri("ShellView", UriKind.Relative))
            {
                if (AppContext.Current.User == null || !AppContext.Current.User.IsAuthenticated)
                {
                    NavigateToLoginPage();
                }
            }
        }

        #endregion //INavigationAware


        #region IViewIdData

        /// <summary>
        /// ViewID and ViewTitle come from IViewIdData. Nothing in this class assigns them; only the
        /// ViewTitle setter raises change notification.
        /// </summary>
        public Guid ViewID { get; set; }

        public string ViewTitle
        {
            get
            {
                return _viewTitle;
            }
            set
            {
                _viewTitle = value;
                RaisePropertyChanged("ViewTitle");
            }
        }

        #endregion
    }
}
