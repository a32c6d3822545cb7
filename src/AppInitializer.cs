/*
 * Runs the application's startup sequence on a BackgroundWorker thread and announces its end
 * through the Prism event aggregator and an optional callback. StartInitialization starts the
 * worker. InitializeApplication then resolves the legacy database connection string, checks both
 * databases and loads settings and data into AppContext.Current. After that it checks the admin
 * account and activation, registers module tracking states and loads modules. The steps share
 * state only through AppContext.Current and the Prism services resolved in the constructor, so
 * their order matters: later steps read values that earlier ones stored. An exception that reaches
 * InitializeApplication stops the sequence and is published as a message before the completion
 * notice.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;
using Logistik.Shared;
using System.Xml.Linq;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.IO;
using Logistik.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Events;

namespace Logistik
{
    /// <summary>
    /// Current hands out one shared instance, created on first access.
    /// </summary>
    public class AppInitializer
    {
        private static AppInitializer _appInitializer;
        /// <summary>
        /// Runs InitializeApplication off the calling thread; its handlers are wired in the
        /// constructor.
        /// </summary>
        BackgroundWorker _mainBgWorker = new BackgroundWorker();


        public static AppInitializer Current
        {
            get
            {
                if (_appInitializer == null)
                    _appInitializer = new AppInitializer();

                return _appInitializer;
            }
        }

        readonly IModuleManager _moduleManager;
        readonly IModuleTracker _moduleTracker;
        readonly IEventAggregator _eventAggregator;
        public Action<string> InitializationCompleted { get; set; }

        /// <summary>
        /// Resolves the Prism services through ServiceLocator, so the locator must be configured
        /// before Current is first read; it also wires the worker handlers that StartInitialization
        /// relies on.
        /// </summary>
        public AppInitializer()
        {
            _moduleManager = ServiceLocator.Current.GetInstance<IModuleManager>();
            _moduleTracker = ServiceLocator.Current.GetInstance<IModuleTracker>();
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            _mainBgWorker.DoWork += new DoWorkEventHandler(_mainBgWorker_DoWork);
            _mainBgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_mainBgWorker_RunWorkerCompleted);
        }

        /// <summary>
        /// Returns at once; the work runs on a thread-pool thread and completion is reported by
        /// _mainBgWorker_RunWorkerCompleted. Calling it again while the worker is still busy makes
        /// BackgroundWorker throw InvalidOperationException.
        /// </summary>
        public void StartInitialization()
        {
            _mainBgWorker.RunWorkerAsync();
        }


        private void InitializeApplication()
        {
            try
            {
                // Must come first: CheckLogisticDBSettings below opens its repository with the
                // connection string stored here.
                SetLogistic2007ConnString(GetLogistic2007AppLocation());

                // LoadAppSettings fills AppContext.Current.AppParameters, CompanyData and
                // OrgUnitData, which the source checks below and CheckActivation read.
                if (CheckDatabaseSettings())
                {
                    //Settings initialization
                    LoadAppSettings();

                    //Reference data initialization
                    LoadReferenceData();
                    LoadMasterData();
                 }

                 if (CheckLogisticDBSettings())
                 {
                     if (AppContext.Current.LogistikDBInitialized)
                     {
                         // A source value of "02" selects the LM2007 loaders; for partners any
                         // other value falls back to LoadPartners, while exchange rates and
                         // customs tariff are then skipped.
                         if (AppContext.Current.AppParameters.PartnersSource == "02")
                             LoadLM2007Partners();
                         else
                             LoadPartners();

                         if (AppContext.Current.AppParameters.ExchangeRatesSource == "02")
                             LoadLM2007ExchangeRates();

                         if (AppContext.Current.AppParameters.CustomsTariffSource == "02")
                             LoadLM2007CustomsTariff();

                     }
                 }

                CheckAdminAccount();
                CheckActivation();
                // Tracking states must be registered before LoadModules, which reads the state of
                // every catalog module by name.
                InitializeModuleTracker();
                SetServices();
       
                LoadModules();
                LoadUIData();
                SetupLPSClient();

            }
            catch (Exception ex)
            {
                // The exception is handled here, so the worker reports no error: subscribers
                // receive this message first and then the "COMPLETED" notice from
                // _mainBgWorker_RunWorkerCompleted.
                _eventAggregator.GetEvent<AppInitializedEvent>().Publish(ex.GetInnerExceptionMessage());
            }
        }


        /// <summary>
        /// Registers one tracking state per catalog module, each expecting download at
        /// initialization; ModuleTracker ignores a second state for a name it already holds.
        /// </summary>
        private void InitializeModuleTracker()
        {
            IModuleCatalog catalog = ServiceLocator.Current.GetInstance<IModuleCatalog>();
            foreach (ModuleInfo module in catalog.Modules)
            {
                
                _moduleTracker.AddTrackingState(
                    new ModuleTrackingState
                    {
                        ModuleName = module.ModuleName,
                        ExpectedInitializationMode = module.InitializationMode,
                        ExpectedDownloadTiming = DownloadTiming.Initialization
                    }
                    );
            }

        }

        private void LoadReferenceData()
        {
            Logistik.ReferenceData.ReferenceDataLoader referenceLoader = new ReferenceData.ReferenceDataLoader();
            referenceLoader.LoadReferenceData();
        }
        private void LoadMasterData()
        {
            MasterData.MasterDataLoader masterLoader = new MasterData.MasterDataLoader();
            masterLoader.LoadMasterData();
            masterLoader.LoadAllowedOUs();
        }

        /// <summary>
        /// Stores the legacy database connection string in
        /// AppContext.Current.Logistic2007ConnString, first from DBSetup.xml relative to the
        /// installation path, then from the connections.config file in the folder named by the
        /// registry.
        /// </summary>
        private void SetLogistic2007ConnString(string apppath)
        {
            try
            {

                // The path is plain concatenation, so apppath must end with a separator: for
                // "Dir\App\" the file read is "Dir\App\..\Pomocni\DBSetup.xml", a sibling folder;
                // an empty apppath makes the path relative to the current directory.
                if (File.Exists(apppath + @"..\Pomocni\DBSetup.xml"))
                {
                    XDocument xmlDoc = XDocument.Load(apppath + @"..\Pomocni\DBSetup.xml");

                    if (xmlDoc == null)
                    {
                        AppContext.Current.Logistic2007ConnString = "";
                    }
                    else
                    {
                        // The root element must be BazaPodataka with Server, Baza, Username and
                        // Password children; a missing one throws and is reported through the
                        // catch below.
                        XElement elDBSetup = xmlDoc.Element("BazaPodataka");

                        SqlConnectionStringBuilder sb = new SqlConnectionStringBuilder();
                        sb.DataSource = elDBSetup.Element("Server").Value;
                        sb.InitialCatalog = elDBSetup.Element("Baza").Value;
                        sb.UserID = elDBSetup.Element("Username").Value;
                        sb.Password = elDBSetup.Element("Password").Value;

                        AppContext.Current.Logistic2007ConnString = sb.ConnectionString;
                    }
                }
                // Runs only when the step above stored no string, so a value from DBSetup.xml
                // takes precedence over the registry.
                if (AppContext.Current.Logistic2007ConnString == "")
                {
                    //Get path from registry
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Digital solutions\Logistik CM", false);
                    if (key == null)
                    {
                        // When the key is absent from the process's own registry view, the other
                        // view is tried: 32-bit from a 64-bit process, 64-bit from a 32-bit one.
                        key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitProcess ? RegistryView.Registry32 : RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Digital solutions\Logistik CM", false);
                    }

                    string appPath = key.GetValue("Path", "").ToString();
                    key.Close();

                    XDocument xmlDoc = XDocument.Load(appPath + @"\connections.config");

                    if (xmlDoc == null)
                    {
                        AppContext.Current.Logistic2007ConnString = "";
                        return;

                    }

                    // Takes the first connectionStrings element and, among its descendants, the
                    // first whose name attribute is LogistikDatabase; its connectionString
                    // attribute becomes the stored string.
                    XElement elDBSetup = xmlDoc.Descendants("connectionStrings").FirstOrDefault().Descendants().FirstOrDefault(d=> (string)d.Attribute("name") == "LogistikDatabase");
                    
                    AppContext.Current.Logistic2007ConnString = elDBSetup.Attributes().FirstOrDefault(a => a.Name == "connectionString").Value;
                }

            }
            catch (Exception ex)
            {
                // Any failure is rethrown with a prefixed message, which InitializeApplication
                // catches and publishes, stopping the rest of startup.
                throw new Exception("Greška pri čitanju ConnString-a!\r\n" + ex.Message);
            }
        }


        /// <summary>
        /// Returns the LocalPath value of the Logistic manager 2007 key, trying both registry views
        /// as above, or an empty string when neither view has the key.
        /// </summary>
        private string GetLogistic2007AppLocation()
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Logistic manager 2007", false);
                if (key == null)
                {
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitProcess ? RegistryView.Registry32 : RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Logistic manager 2007", false);
                }


                if (key != null)
                    return key.GetValue("LocalPath", "").ToString();
                else
                    return "";
            }
            catch (Exception ex)
            {
                throw new Exception("Greška pri čitanju instalacione putanje softvera!\r\n" + ex.Message);
            }
        }
        

        private void LoadPartners()
        {
            MasterData.MasterDataLoader masterLoader = new MasterData.MasterDataLoader();
            masterLoader.LoadPartners();

        }

        private void LoadLM2007Partners()
        {
            MasterData.MasterDataLoader masterLoader = new MasterData.MasterDataLoader();
            masterLoader.LoadLM2007Partners();

        }

        private void LoadLM2007ExchangeRates()
        {
            MasterData.MasterDataLoader masterLoader = new MasterData.MasterDataLoader();
            masterLoader.LoadLM2007ExchangeRates();

        }


        private void LoadLM2007CustomsTariff()
        {
            MasterData.MasterDataLoader masterLoader = new MasterData.MasterDataLoader();
            masterLoader.LoadLM2007CustomsTariff();
        }

        private void SetServices()
        {
        }

        /// <summary>
        /// Loads every catalog module whose tracked status is not yet Constructed, so modules
        /// already built are not loaded again.
        /// </summary>
        private void LoadModules()
        {

            IModuleCatalog catalog = ServiceLocator.Current.GetInstance<IModuleCatalog>();
            foreach (ModuleInfo module in catalog.Modules)
            {
                if (_moduleTracker.GetModuleTrackingState(module.ModuleName).ModuleInitializationStatus != ModuleInitializationStatus.Constructed)
                {
                    _moduleManager.LoadModule(module.ModuleName);
                }

            }


        }

        private void LoadUIData()
        {
            UIData.DateInterval = new DateIntervalModel();
        }

        /// <summary>
        /// Sets ClientNo and IsActivated only when every check passes; a missing actv.key file, a
        /// short key or any exception leaves both untouched.
        /// </summary>
        private void CheckActivation()
        {
            try
            {
                // Relative path, so the file is looked up in the process's current directory.
                if (!File.Exists("actv.key"))
                    return;

                string activationKey = File.ReadAllText("actv.key");

                SKGL.Validate validate = new SKGL.Validate();
                // Key layout: the first five characters are a location code and the next twenty
                // the serial key, so the file must hold at least 25 characters or Substring
                // throws.
                validate.Key = activationKey.Substring(5, 20);
                validate.secretPhase = "ACTIVATION_SECRET_PLACEHOLDER";

                if (validate.IsValid)
                {
                    // The location data's first four characters must match the company hash and
                    // the next two are the client number; for "123407" that is "1234" and "07". An
                    // empty result makes Substring throw, which the catch absorbs.
                    string locationData = GetLocationID(activationKey.Substring(0, 5));
                    string clientNo = locationData.Substring(4, 2);
                    string clientTIN = locationData.Substring(0, 4);


                    SKGL.SerialKeyConfiguration serialConfig = new SKGL.SerialKeyConfiguration();

                    // Concatenates values set by LoadAppSettings, so the hash ties the activation
                    // to this company TIN and organisational unit ID.
                    string tin = AppContext.Current.CompanyData.CompanyTIN + AppContext.Current.OrgUnitData.OUID;
                    if (serialConfig.Get8BitHash(tin, 10000).ToString() == clientTIN)
                        if (validate.IsOnRightMachine)
                        {
                            AppContext.Current.ClientNo = clientNo;
                            AppContext.Current.IsActivated = true;
                        }


                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the LocationID for a valid location code, and an empty string when the code is
        /// invalid or validation throws.
        /// </summary>
        private string GetLocationID(string locationCode)
        {
            try
            {
                SKGL.ValidateLocation validateLocation = new SKGL.ValidateLocation();
                validateLocation.Key = locationCode;
                if (validateLocation.IsValid)
                {
                    return validateLocation.LocationID;
                }
                return "";
            }
            catch (Exception)
            {
                return "";
            }


        }

        /// <summary>
        /// Stores each check's result in AppContext.Current so later code can read the flag without
        /// repeating the check.
        /// </summary>
        private bool CheckDatabaseSettings()
        {
            bool result = AppSettingsLoader.Current.CheckDB();
            AppContext.Current.DBInitialized = result;
            return result;
        }

        /// <summary>
        /// Depends on the connection string stored by SetLogistic2007ConnString.
        /// </summary>
        private bool CheckLogisticDBSettings()
        {
            bool result = AppSettingsLoader.Current.CheckLogisticDB();
            AppContext.Current.LogistikDBInitialized = result;
            return result;
        }

        private void CheckAdminAccount()
        {
            AppContext.Current.AdminInitialized= AppSettingsLoader.Current.CheckAdminAccount();
        }

        
        private void LoadAppSettings()
        {
            AppSettingsLoader.Current.LoadApplicationSettings();
        }


        private void SetupLPSClient()
        {
            IModuleCatalog catalog = ServiceLocator.Current.GetInstance<IModuleCatalog>();
            if (catalog.Modules.FirstOrDefault(m => m.ModuleName == "LPSClientModule") != null)
                if (_moduleTracker.GetModuleTrackingState("LPSClientModule").ModuleInitializationStatus == ModuleInitializationStatus.Constructed)
                {
                    ModuleInfo info = catalog.Modules.FirstOrDefault(m => m.ModuleName == "LPSClientModule");
                }

        }
        void _mainBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            InitializeApplication();
        }

        /// <summary>
        /// Runs after InitializeApplication returns, whether it succeeded or published an error;
        /// when the worker was started from the UI thread, it runs there through that thread's
        /// synchronization context. The event is published before the optional callback is invoked.
        /// </summary>
        void _mainBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _eventAggregator.GetEvent<AppInitializedEvent>().Publish("COMPLETED");

            if (InitializationCompleted != null)
                InitializationCompleted("COMPLETED");
        }

    }
}
