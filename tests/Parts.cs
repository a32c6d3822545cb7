/*
 * Test helpers that compose the application's MEF parts into containers and point the service
 * locator at one of them, Main. They also capture published events, run code against an
 * unreachable database, poll for conditions, run SQL against the test database and seed it.
 * Compose makes a fresh container on each call. Tests run one at a time because
 * AppContext.Current, the database and the configuration are shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Logistik.Modularity;
using Logistik.Modules;
using Logistik.Shared;
using Logistik.ViewModels;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Logistik.Tests
{
    /// <summary>
    /// The parts that the bootstrapper's catalogs find, composed as it composes them. An
    /// AssemblyCatalog over an assembly with WPF types does not load under Mono, so the parts are
    /// named; the region manager records navigation, since no view can be made here.
    /// </summary>
    public static class Parts
    {
        /// <summary>
        /// Initialized before the static constructor body runs, so the locator below always wraps a
        /// built container.
        /// </summary>
        public static readonly CompositionContainer Main = Compose();

        static Parts()
        {
            // ServiceLocator.Current resolves from Main, not from containers made by later Compose
            // calls.
            MefServiceLocatorAdapter locator = new MefServiceLocatorAdapter(Main);
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        public static CompositionContainer Compose()
        {
            // This TypeCatalog lists the part types by name, so a type left out of the list has no
            // exports here.
            CompositionContainer container = new CompositionContainer(new TypeCatalog(
                typeof(EventAggregator), typeof(ModuleManager), typeof(ModuleTracker), typeof(UIViewService),
                typeof(DataExchangeService), typeof(InternalDataExchangeVM), typeof(ShellVM), typeof(LoginVM),
                typeof(MainModule), typeof(NCTSModule), typeof(GMSModule)));
            // The module catalog is read from XAML compiled into the LogistikCM assembly, which
            // must therefore be loadable; ModuleManager imports it through its constructor.
            container.ComposeExportedValue<IModuleCatalog>(ModuleCatalog.CreateFromXaml(new Uri("/LogistikCM;component/Modularity/ModuleCatalog.xaml", UriKind.RelativeOrAbsolute)));
            container.ComposeExportedValue<IRegionManager>(new RecordingRegionManager());
            // ViewFactory is handed this same container and registered as an export of its own
            // type.
            AttributedModelServices.ComposeExportedValue(container, new ViewFactory(container));
            return container;
        }

        public static T Get<T>(this CompositionContainer container, string name = null)
        {
            // With no name, T's unnamed contract is used; MEF throws unless exactly one export
            // matches.
            return name == null ? container.GetExportedValue<T>() : container.GetExportedValue<T>(name);
        }

        public static List<string> Published<TEvent>(this CompositionContainer container) where TEvent : CompositePresentationEvent<string>, new()
        {
            List<string> messages = new List<string>();
            // Returns a live list that fills as events are published; the lock guards adds from
            // publisher threads.
            container.Get<IEventAggregator>().GetEvent<TEvent>().Subscribe(m => { lock (messages) messages.Add(m); });
            return messages;
        }

        /// <summary>
        /// Runs the action with the LogistikDatabase entry pointed at a closed port.
        /// </summary>
        public static void WithUnreachableDatabase(Action action)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["LogistikDatabase"];
            // Loaded configuration elements are read-only, so the private flag is cleared by
            // reflection before the assignment below; the first of the two field names found is
            // used.
            FieldInfo readOnly = typeof(ConfigurationElement).GetField("readOnly", BindingFlags.NonPublic | BindingFlags.Instance)
                ?? typeof(ConfigurationElement).GetField("_bReadOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            string connectionString = settings.ConnectionString;
            readOnly.SetValue(settings, false);
            settings.ConnectionString = "Host=127.0.0.1;Port=1;Database=logistik_test;Username=postgres;Timeout=3";
            try
            {
                action();
            }
            finally
            {
                // Restored in finally, so an action that throws does not leave later tests on the
                // unreachable string.
                settings.ConnectionString = connectionString;
            }
        }

        public static void WaitFor(Func<bool> condition, int seconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is checked before the clock, so a condition that is already true
            // returns at once; otherwise it polls every 50 ms, e.g. 10 seconds allows about 200
            // polls before the timed out failure.
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                Thread.Sleep(50);
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["LogistikDatabase"].ConnectionString))
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                // Values bind by position to @p0, @p1 and so on; ExecuteScalar returns the first
                // column of the first row, or null when there are no rows.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A set-up client: settings, an admin, org units, reference data and partners in both
        /// databases.
        /// </summary>
        public static void SeedDatabase()
        {
            // The UPDATE ... FROM VALUES changes only settings rows that already exist and adds
            // none; the TRUNCATE before the inserts makes seeding repeatable.
            Scalar(@"UPDATE appsettings SET paramvalue = v.value FROM (VALUES
                    ('APP001', '01'), ('APP009', '02'), ('APP010', '02'), ('APP011', '02'), ('DLMTNT', '7'), ('DLMTT1', '20'),
                    ('GWADDR', 'http://127.0.0.1:1/gw'), ('GWCAUT', 'AUT-42'), ('GWPSWD', 'tajna'), ('GWXSLT', 'xslt'),
                    ('CMP001', 'Špedicija d.o.o.'), ('CMP002', 'Glavna 1'), ('CMP003', '12345678'), ('CMP004', '11000'),
                    ('CMP005', 'Beograd'), ('CMP006', 'RS'), ('OU0001', '001'), ('OU0002', 'Centrala'), ('OU0003', 'Beograd'),
                    ('LPS001', 'http://127.0.0.1:1/lps')) AS v(id, value) WHERE parameterid = v.id;
                TRUNCATE employees, clientseats, referencedata, allowedous, orgunits, partners,
                    lm2007_partners, lm2007_exchangerates, lm2007_customstariff;
                INSERT INTO employees (username, password, fullname, isadmin) VALUES ('admin', 'lozinka', 'Petar Petrović', true);
                INSERT INTO referencedata VALUES ('VALUTA', 'EUR', 'Evro'), ('VALUTA', 'RSD', 'Dinar');
                INSERT INTO orgunits VALUES ('001', 'Centrala', 'Beograd'), ('002', 'Carinarnica', 'Novi Sad'), ('003', 'Skladište', 'Niš');
                INSERT INTO allowedous VALUES ('001', '002');
                INSERT INTO partners VALUES ('P1', 'Domaći partner', '11111111', '', '');
                INSERT INTO lm2007_partners VALUES ('L1', 'Partner iz LM 2007', '22222222', 'Put 2', 'Subotica');
                INSERT INTO lm2007_exchangerates VALUES ('EUR', '2026-12-01', 117.2);
                INSERT INTO lm2007_customstariff VALUES ('0101', 'Konji', 5);");
        }
    }

    /// <summary>
    /// Ignores the region name, records each source's OriginalString in call order and reports
    /// success at once, so tests can check navigation through the Views list.
    /// </summary>
    public class RecordingRegionManager : IRegionManager
    {
        public readonly List<string> Views = new List<string>();

        public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
        {
            Views.Add(source.OriginalString);
            navigationCallback(new NavigationResult(new NavigationContext(source), true));
        }
    }
}
