/*
 * Tests the shell view model's navigation, header and login handling against a container composed
 * for each test instance. The constructor seeds the database and registers every catalog module
 * with the tracker. It then sets the shared AppContext.Current to a fully set-up state with no
 * user, so each test starts from the same point. Navigation is observed through the recording
 * region manager: the last recorded view name is the one the shell most recently asked for. Login
 * results are read from the LoginCompletedEvent that the login view model publishes.
 */
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using GalaSoft.MvvmLight;
using Logistik.Modularity;
using Logistik.Shared;
using Logistik.ViewModels;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace Logistik.Tests
{
    /// <summary>
    /// The shell composed in a container of its own, with every catalog module tracked as
    /// AppInitializer tracks them; the client checker it starts publishes elsewhere.
    /// </summary>
    public class ShellTests
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the container exists before
        /// the database is seeded and the view models are resolved from it.
        /// </summary>
        private readonly CompositionContainer _container = Parts.Compose();
        private readonly ShellVM _shell;
        private readonly RecordingRegionManager _regions;
        private readonly IModuleTracker _tracker;

        public ShellTests()
        {
            Parts.SeedDatabase();
            _shell = (ShellVM)_container.Get<ViewModelBase>("ShellVM");
            _regions = (RecordingRegionManager)_container.Get<IRegionManager>();
            _tracker = _container.Get<IModuleTracker>();
            // Registering a tracking state per catalog module lets tests read a status such as
            // NCTSModule's through GetModuleTrackingState.
            foreach (ModuleInfo module in _container.Get<IModuleCatalog>().Modules)
                _tracker.AddTrackingState(new ModuleTrackingState { ModuleName = module.ModuleName });

            AppContext context = AppContext.Current;
            // Every setup flag starts true so navigation skips the setup screens; the Home test
            // clears them again to walk the setup steps.
            context.DBInitialized = context.CompanyInitialized = context.OUInitialized = context.AdminInitialized = context.IsActivated = true;
            context.AppParameters = new AppParamters { AppWorkRegime = "01" };
            context.GWParameters = new GWParameters { CommunicationAuthorizationID = "AUT-42" };
            // A null user counts as logged out, so protected commands such as ShowNCTSCommand are
            // expected to land on LoginView.
            context.User = null;
        }

        private string LastView
        {
            // Indexes from the end, so it throws if no view has been recorded yet; call it only
            // after a navigation.
            get { return _regions.Views[_regions.Views.Count - 1]; }
        }

        private string Login(string password)
        {
            string result = null;
            // The captured value is read right after Execute returns, so the test relies on the
            // event being published synchronously; otherwise null is returned.
            _container.Get<Microsoft.Practices.Prism.Events.IEventAggregator>().GetEvent<LoginCompletedEvent>().Subscribe(r => result = r);
            LoginVM login = (LoginVM)_container.Get<ViewModelBase>("LoginVM");
            login.UserName = "admin";
            login.Password = password;
            login.LoginCommand.Execute(null);
            return result;
        }

        [Fact]
        public void Home_LandsOnTheFirstUnfinishedSetupStep()
        {
            AppContext context = AppContext.Current;
            context.DBInitialized = context.CompanyInitialized = context.OUInitialized = context.AdminInitialized = context.IsActivated = false;
            // There are seven expected views but only six finish actions. The last Home press,
            // with everything done and an authenticated user, must show HomeView and needs no
            // further action.
            string[] expected = { "DBSetupView", "CompanySetupView", "OrgUnitSetupView", "UserSetupView", "ActivationView", "LoginView", "HomeView" };
            System.Action[] finish =
            {
                () => context.DBInitialized = true,
                () => context.CompanyInitialized = true,
                () => context.OUInitialized = true,
                () => context.AppParameters.AppWorkRegime = "02",
                () => context.IsActivated = true,
                () => context.User = new User { FullName = "Petar Petrović", IsAuthenticated = true },
            };

            // Each pass presses Home, checks the view, then completes that step. For example, pass
            // 0 expects DBSetupView with every flag false and then sets DBInitialized. Pass 3
            // expects UserSetupView and gets past it by changing the work regime to "02" while
            // AdminInitialized stays false.
            for (int step = 0; step < expected.Length; step++)
            {
                _shell.ShowHomeCommand.Execute(null);
                Assert.Equal(expected[step], LastView);
                if (step < finish.Length)
                    finish[step]();
            }
            Assert.True(_shell.IsHomeActive);
            Assert.Equal("1.0.0.0", _shell.AppVersion);
        }

        [Fact]
        public void StartupCompleted_ShowsTheHeaderAndStartsTheDataExchange()
        {
            // The header is expected as name and TIN joined by a comma, and the org unit as its id
            // in parentheses followed by its name.
            AppContext.Current.CompanyData = new CompanyData { CompanyName = "Špedicija d.o.o.", CompanyTIN = "12345678" };
            AppContext.Current.OrgUnitData = new OUData { OUID = "001", Name = "Centrala" };

            // Publishing the completion message directly drives the shell's startup handling
            // without running the initializer.
            _container.Get<Microsoft.Practices.Prism.Events.IEventAggregator>().GetEvent<AppInitializedEvent>().Publish("COMPLETED");

            Assert.Equal("Špedicija d.o.o., 12345678", _shell.CompanyData);
            Assert.Equal("(001) Centrala", _shell.OUData);
            Assert.Equal("LoginView", LastView);
            Assert.True(_shell.IsDataExchangeActive);
            Assert.Equal("VEZA PREKINUTA!", _shell.DataExchangeModel.StatusInfo);
        }

        [Fact]
        public void NCTS_GoesToLoginWhenLoggedOutAndLoadsItsModuleWhenLoggedIn()
        {
            _shell.ShowNCTSCommand.Execute(null);
            Assert.Equal("LoginView", LastView);
            // Navigating while logged out must not begin loading the module.
            Assert.Equal(ModuleInitializationStatus.NotStarted, _tracker.GetModuleTrackingState("NCTSModule").ModuleInitializationStatus);

            AppContext.Current.User = new User { IsAuthenticated = true };
            _shell.ShowNCTSCommand.Execute(null);

            Assert.Equal("NCTSMainView", LastView);
            Assert.Equal(ModuleInitializationStatus.Ready, _tracker.GetModuleTrackingState("NCTSModule").ModuleInitializationStatus);
            Assert.True(_shell.IsNCTSActive);
            Assert.False(_shell.IsHomeActive);
            Assert.Equal("1.0.0.0", _shell.AppVersion);
        }

        [Fact]
        public void Login_ShowsTheUserAndGmsWhenReadyAndALaterLoginNavigationLogsOut()
        {
            // GMSModule is loaded before logging in so that IsGMSVisible can become true when the
            // login succeeds.
            _container.Get<IModuleManager>().LoadModule("GMSModule");

            Assert.Equal("Ok", Login("lozinka"));
            Assert.Equal("HomeView", LastView);
            Assert.Equal("Petar Petrović", _shell.UserData);
            Assert.Equal("AUT-42", _shell.AuthorizationData);
            Assert.True(_shell.IsGMSVisible);
            // The client checker started with the login has written its first stamp.
            Parts.WaitFor(() => AppContext.Current.ClientTS.SequenceEqual(Parts.Scalar("SELECT stamp FROM clientseats WHERE clientno = @p0", AppContext.Current.ClientNo) as byte[] ?? new byte[1]), 10);

            // Navigating to login while logged in is expected to log out. User stays non-null but
            // is no longer authenticated.
            _shell.ShowLoginCommand.Execute(null);
            Assert.Equal("LoginView", LastView);
            Assert.False(AppContext.Current.User.IsAuthenticated);
            Assert.True(_shell.IsLoginActive);
        }

        [Fact]
        public void Login_WrongPasswordIsInvalidAndAFailingDatabaseAnError()
        {
            // A wrong password must not set a user.
            Assert.Equal("Invalid", Login("pogrešna"));
            Assert.Null(AppContext.Current.User);

            string result = null;
            // The same correct password that succeeds elsewhere yields "Error" when the database
            // cannot be reached.
            Parts.WithUnreachableDatabase(() => result = Login("lozinka"));
            Assert.Equal("Error", result);

            // Neither failed login navigates, the user header keeps its placeholder, and GMS stays
            // hidden.
            Assert.Empty(_regions.Views);
            Assert.Equal(" - ", _shell.UserData);
            Assert.False(_shell.IsGMSVisible);
        }
    }
}
