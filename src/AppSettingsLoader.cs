/*
 * Checks database availability and turns the flat list of stored application settings into typed
 * parameter objects on AppContext.Current. AppInitializer calls the check methods and
 * LoadApplicationSettings. LoadSettings reads every row through AppSettingsRepository, and
 * ProcessSettings hands the same list to one Setup method per area. Each Setup method looks values
 * up by parameter ID and replaces its object on AppContext.Current. Derived flags such as
 * CompanyInitialized and OUInitialized are computed from the values just stored.
 */
using Logistik.Data;
using Logistik.Model;
using Logistik.Shared;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logistik
{
    /// <summary>
    /// Current lazily creates one shared instance; the class holds no other state.
    /// </summary>
    public class AppSettingsLoader
    {
        private static AppSettingsLoader _appSettingsLoader;

        public static AppSettingsLoader Current
        {
            get
            {
                if (_appSettingsLoader == null)
                    _appSettingsLoader = new AppSettingsLoader();

                return _appSettingsLoader;
            }
        }

        public bool CheckDB()
        {
            bool dbSettingsOK = false;

            using (DBCheckRepository repository = new DBCheckRepository())
            {
                dbSettingsOK = repository.CheckDB();
            }

            return dbSettingsOK;
        }

        /// <summary>
        /// Reads AppContext.Current.Logistic2007ConnString, so it must run after that string is
        /// set; the result is true only when the repository's check returns exactly "OK".
        /// </summary>
        public bool CheckLogisticDB()
        {
            bool dbSettingsOK = false;

            using (LogisticDBRepository logisticRepository = new LogisticDBRepository(AppContext.Current.Logistic2007ConnString))
            {
                dbSettingsOK = logisticRepository.CheckDB() == "OK";
            }

            return dbSettingsOK;
        }

        /// <summary>
        /// The repository is disposed when the using block exits, even though the result is
        /// returned from inside it.
        /// </summary>
        public bool CheckAdminAccount()
        {
            using (EmployeeRepository repository = new EmployeeRepository())
            {
                return repository.CheckAdmin();
            }
        }

        public void LoadApplicationSettings()
        {
            try
            {
                LoadSettings();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void LoadSettings()
        {
            using (AppSettingsRepository repository = new AppSettingsRepository())
            {
                var appSettings = repository.All;
                // ToList materializes the rows while the repository is still open, before the
                // using block disposes it.
                ProcessSettings(appSettings.ToList());
            }
        }

        private void ProcessSettings(List<AppSetting> settings)
        {
            // The areas do not depend on one another; each Setup method reads the same list and
            // writes its own AppContext property.
            SetupAppParameters(settings);
            SetupGateway(settings);
            SetupCompany(settings);
            SetupOrgUnit(settings);
            SetupLPS(settings);
        }

        private void SetupAppParameters(List<AppSetting> settings)
        {
            AppParamters parameters = new AppParamters();
            parameters.AppWorkRegime = GetSetting("APP001", settings).ParamValue;
            parameters.PartnersSource = GetSetting("APP009", settings).ParamValue;
            parameters.ExchangeRatesSource = GetSetting("APP010", settings).ParamValue;
            parameters.CustomsTariffSource = GetSetting("APP011", settings).ParamValue;
            // Date limits default to 5 and 15 and are replaced only by values that parse as
            // integers: "30" gives 30, while "abc" or an empty value keeps the default.
            int ndlimit = 5;
            int t1limit = 15;
            int value;
            if (int.TryParse(GetSetting("DLMTNT", settings).ParamValue, out value))
                ndlimit = value;
            if (int.TryParse(GetSetting("DLMTT1", settings).ParamValue, out value))
                t1limit = value;
            parameters.DateLimitNT = ndlimit;
            parameters.DateLimitT1 = t1limit;
            AppContext.Current.AppParameters = parameters;

        }

        private void SetupGateway(List<AppSetting> settings)
        {
            GWParameters parameters = new GWParameters();
            parameters.GWURL = GetSetting("GWADDR", settings).ParamValue;
            parameters.CommunicationAuthorizationID = GetSetting("GWCAUT", settings).ParamValue;
            parameters.PollingPassword = GetSetting("GWPSWD", settings).ParamValue;
            parameters.OUCommunicationAuthorizationID = GetSetting("GWCAUT", settings).ParamValue;
            parameters.OUPollingPassword = GetSetting("GWPSWD", settings).ParamValue;
            parameters.XSLTFolder = GetSetting("GWXSLT", settings).ParamValue;
            AppContext.Current.GWParameters = parameters;
        }

        private void SetupCompany(List<AppSetting> settings)
        {
            CompanyData parameters = new CompanyData();
            parameters.CompanyName = GetSetting("CMP001", settings).ParamValue;
            parameters.CompanyAddress = GetSetting("CMP002", settings).ParamValue;
            parameters.CompanyTIN = GetSetting("CMP003", settings).ParamValue;
            parameters.CompanyCity = GetSetting("CMP005", settings).ParamValue;
            parameters.CompanyPostCode = GetSetting("CMP004", settings).ParamValue;
            parameters.CompanyCountry = GetSetting("CMP006", settings).ParamValue;
            AppContext.Current.CompanyData = parameters;
            // True only for a TIN of at least eight characters: "12345678" qualifies, "1234567"
            // does not. A null TIN throws on Length.
            AppContext.Current.CompanyInitialized = AppContext.Current.CompanyData.CompanyTIN != "" & AppContext.Current.CompanyData.CompanyTIN.Length >= 8;
        }

        private void SetupOrgUnit(List<AppSetting> settings)
        {
            OUData parameters = new OUData();
            parameters.OUID = GetSetting("OU0001", settings).ParamValue;
            parameters.Name = GetSetting("OU0002", settings).ParamValue;
            parameters.OUPlace = GetSetting("OU0003", settings).ParamValue;
            AppContext.Current.OrgUnitData = parameters;
            // OUID must be exactly three characters, such as "001"; "01" or "0001" leave
            // OUInitialized false.
            AppContext.Current.OUInitialized = AppContext.Current.OrgUnitData.OUID != "" & AppContext.Current.OrgUnitData.OUID.Length == 3;
        }


        private void SetupLPS(List<AppSetting> settings)
        {
            LPSParameters parameters = new LPSParameters();
            parameters.ServiceURL = GetSetting("LPS001", settings).ParamValue;
            AppContext.Current.LPSParameters = parameters;
        }

        /// <summary>
        /// Returns the first row with the given ID, or null when none matches; callers read
        /// ParamValue directly, so every ID they ask for must be present.
        /// </summary>
        private AppSetting GetSetting(string parameterID, List<AppSetting> settings)
        {
            return settings.FirstOrDefault(s => s.ParameterID == parameterID);
        }

    }
}
