/*
 * Runs the application start-up and the settings loader against a seeded database, with install
 * locations supplied through the local machine registry and a temporary folder. Each test instance
 * gets its own folder and a freshly seeded database. The Logistic2007 registry key is removed, and
 * the connection string and activation flag are reset. Dispose removes both registry keys, the
 * folder and the activation key file in the working directory. RunStartup starts the initializer,
 * waits up to a minute for its completion callback, and returns the AppInitializedEvent messages
 * gathered from the main container.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using Logistik.Modularity;
using Logistik.Shared;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Win32;
using Xunit;

namespace Logistik.Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test, so registry and file changes do not carry over to the
    /// next one.
    /// </summary>
    public class StartupTests : IDisposable
    {
        private const string LogistikKey = @"SOFTWARE\Digital solutions\Logistik CM";
        private const string Logistic2007Key = @"SOFTWARE\Logistic manager 2007";
        /// <summary>
        /// The "N" format gives 32 hex digits without dashes, so each instance writes to its own
        /// folder name.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "logistik-" + Guid.NewGuid().ToString("N"));

        public StartupTests()
        {
            Parts.SeedDatabase();
            Directory.CreateDirectory(_folder);
            // Passing false makes the delete a no-op when the key is absent rather than an error.
            Registry.LocalMachine.DeleteSubKeyTree(Logistic2007Key, false);
            // Emptied so the DBSetup test can show that start-up itself fills in this connection
            // string.
            AppContext.Current.Logistic2007ConnString = "";
            AppContext.Current.IsActivated = false;
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(LogistikKey, false);
            Registry.LocalMachine.DeleteSubKeyTree(Logistic2007Key, false);
            Directory.Delete(_folder, true);
            File.Delete("actv.key");
        }

        /// <summary>
        /// Points the Logistik CM install path at a folder whose connections.config holds the
        /// given connection string.
        /// </summary>
        private void InstallConnections(string connectionString)
        {
            // The string is inserted into the attribute as is, so callers must pass one without
            // double quotes or XML markup characters.
            File.WriteAllText(Path.Combine(_folder, "connections.config"),
                "<connectionStrings><add name=\"LogistikDatabase\" providerName=\"Npgsql\" connectionString=\"" + connectionString + "\" /></connectionStrings>");
            // CreateSubKey opens the key if it exists, and the using block releases the handle.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(LogistikKey))
                key.SetValue("Path", _folder);
        }

        /// <summary>
        /// Runs the start-up sequence as the bootstrapper starts it and returns what it published.
        /// </summary>
        private static List<string> RunStartup()
        {
            // The list is obtained before StartInitialization, so messages published during the
            // run end up in it, as the callers' assertions expect.
            List<string> published = Parts.Main.Published<AppInitializedEvent>();
            using (ManualResetEvent completed = new ManualResetEvent(false))
            {
                string result = null;
                // The callback stores the message and signals the event. WaitOne fails the test if
                // completion takes longer than 60000 ms.
                AppInitializer.Current.InitializationCompleted = m => { result = m; completed.Set(); };
                AppInitializer.Current.StartInitialization();
                Assert.True(completed.WaitOne(60000));
                Assert.Equal("COMPLETED", result);
            }
            return published;
        }

        [Fact]
        public void Startup_LoadsSettingsDataAndModules()
        {
            // Uses the test project's own configured connection string so that start-up reaches
            // the seeded database.
            InstallConnections(System.Configuration.ConfigurationManager.ConnectionStrings["LogistikDatabase"].ConnectionString);
            // A key file is present, yet IsActivated is later expected to stay false.
            File.WriteAllText("actv.key", "ABCDE-FGHIJ-KLMNO-PQRST-UVWXY");

            Assert.Equal(new[] { "COMPLETED" }, RunStartup());

            AppContext context = AppContext.Current;
            Assert.True(context.DBInitialized);
            Assert.True(context.LogistikDBInitialized);
            Assert.Equal("01", context.AppParameters.AppWorkRegime);
            // 7 and 20 come from the seeded settings; the empty-value test expects the defaults 5
            // and 15 instead.
            Assert.Equal(7, context.AppParameters.DateLimitNT);
            Assert.Equal(20, context.AppParameters.DateLimitT1);
            Assert.Equal("http://127.0.0.1:1/gw", context.GWParameters.GWURL);
            Assert.Equal("AUT-42", context.GWParameters.OUCommunicationAuthorizationID);
            Assert.Equal("Beograd", context.CompanyData.CompanyCity);
            Assert.Equal("11000", context.CompanyData.CompanyPostCode);
            Assert.Equal("Centrala", context.OrgUnitData.Name);
            Assert.Equal("http://127.0.0.1:1/lps", context.LPSParameters.ServiceURL);
            Assert.True(context.CompanyInitialized);
            Assert.True(context.OUInitialized);

            // The row counts match the seeded reference and master data, including one partner
            // taken from the seeded Logistic2007 data.
            Assert.Equal(2, context.ReferenceData.Rows.Count);
            Assert.Equal(3, context.MasterData.Tables["OrgUnits"].Rows.Count);
            Assert.Equal("002", context.MasterData.Tables["AllowedOUs"].Rows[0]["ouid"]);
            DataRow partner = Assert.Single(context.MasterData.Tables["Partners"].Rows.Cast<DataRow>());
            Assert.Equal("Partner iz LM 2007", partner["name"]);
            Assert.Single(context.MasterData.Tables["ExchangeRates"].Rows.Cast<DataRow>());
            Assert.Single(context.MasterData.Tables["CustomsTariff"].Rows.Cast<DataRow>());

            Assert.True(context.AdminInitialized);
            Assert.False(context.IsActivated);
            Assert.NotNull(UIData.DateInterval);

            IModuleTracker tracker = Parts.Main.Get<IModuleTracker>();
            // Only MainModule is expected to be initialized at start-up. NCTS and GMS are only
            // Ready, and GMS is loaded on demand.
            Assert.Equal(ModuleInitializationStatus.Initialized, tracker.GetModuleTrackingState("MainModule").ModuleInitializationStatus);
            Assert.Equal(ModuleInitializationStatus.Ready, tracker.GetModuleTrackingState("NCTSModule").ModuleInitializationStatus);
            Assert.Equal(ModuleInitializationStatus.Ready, tracker.GetModuleTrackingState("GMSModule").ModuleInitializationStatus);
            Assert.Equal(InitializationMode.OnDemand, tracker.GetModuleTrackingState("GMSModule").ExpectedInitializationMode);
        }

        [Fact]
        public void Settings_ShortTinAndOuidLeaveCompanyAndOrgUnitUnset()
        {
            // Sets CMP003 to a seven-digit value and OU0001 to "01"; the test expects both to be
            // rejected, leaving the company and org unit flags false.
            Parts.Scalar("UPDATE appsettings SET paramvalue = CASE parameterid WHEN 'CMP003' THEN '1234567' ELSE '01' END WHERE parameterid IN ('CMP003', 'OU0001')");

            AppSettingsLoader.Current.LoadApplicationSettings();

            Assert.False(AppContext.Current.CompanyInitialized);
            Assert.False(AppContext.Current.OUInitialized);
        }

        [Fact]
        public void Settings_EmptyDateLimitsKeepTheirDefaults()
        {
            // Empty values for both date limits must leave the defaults 5 and 15 in place rather
            // than failing or storing zero.
            Parts.Scalar("UPDATE appsettings SET paramvalue = '' WHERE parameterid IN ('DLMTNT', 'DLMTT1')");

            AppSettingsLoader.Current.LoadApplicationSettings();

            Assert.Equal(5, AppContext.Current.AppParameters.DateLimitNT);
            Assert.Equal(15, AppContext.Current.AppParameters.DateLimitT1);
        }

        [Fact]
        public void Startup_UnreachableDatabasePublishesItsErrorBeforeCompleted()
        {
            // Port 1 with a three-second timeout makes the connection attempt fail quickly.
            InstallConnections("Host=127.0.0.1;Port=1;Database=lm2007;Username=postgres;Timeout=3");
            List<string> published = null;

            Parts.WithUnreachableDatabase(() => published = RunStartup());

            Assert.False(AppContext.Current.DBInitialized);
            Assert.False(AppContext.Current.LogistikDBInitialized);
            // Start-up still completes: the connection error is published first, and then
            // COMPLETED.
            Assert.Equal(2, published.Count);
            Assert.Contains("refused", published[0]);
            Assert.Equal("COMPLETED", published[1]);
        }

        [Fact]
        public void Startup_TakesTheLogistic2007ConnectionFromDBSetupXml()
        {
            // The registry LocalPath points at Bin with a trailing separator, and DBSetup.xml sits
            // in the sibling Pomocni folder. The expected string is built from its Server, Baza,
            // Username and Password elements.
            Directory.CreateDirectory(Path.Combine(_folder, "Bin"));
            Directory.CreateDirectory(Path.Combine(_folder, "Pomocni"));
            File.WriteAllText(Path.Combine(_folder, "Pomocni", "DBSetup.xml"),
                "<BazaPodataka><Server>lmserver</Server><Baza>LM2007</Baza><Username>lm</Username><Password>tajna</Password></BazaPodataka>");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Logistic2007Key))
                key.SetValue("LocalPath", Path.Combine(_folder, "Bin") + Path.DirectorySeparatorChar);

            // No Logistik CM path is installed here, but RunStartup still requires a COMPLETED
            // result.
            RunStartup();

            Assert.Equal("Data Source=lmserver;Initial Catalog=LM2007;User ID=lm;Password=tajna", AppContext.Current.Logistic2007ConnString);
        }
    }
}
