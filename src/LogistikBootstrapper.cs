/*
 * Starts a Prism desktop application on MEF: it shows a splash screen, composes parts from four
 * known assemblies plus a Modules folder, registers a view factory, and resolves the shell window.
 * Prism's MefBootstrapper calls these overrides during Run, and the shell is shown only after app
 * initialization reports success.
 */
using Logistik.Printing;
using Logistik.Shared;
using Microsoft.Practices.Prism.Modularity;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Windows;

namespace Logistik
{
    public class LogistikBootstrapper : Microsoft.Practices.Prism.MefExtensions.MefBootstrapper
    {
        public override void Run(bool runWithDefaultConfiguration)
        {
            // Shown before base.Run so the splash covers catalog and container setup.
            SplashView.ShowSplash();
            base.Run(runWithDefaultConfiguration);
        }

        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();

            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(LogistikBootstrapper).Assembly));

            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Logistik.Shared.UIViewService).Assembly));

            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Logistik.Printing.PrintService).Assembly));

            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(Logistik.MainModule).Assembly));

            // Picks up assemblies in a Modules folder, so modules can be added without being
            // referenced here.
            DirectoryCatalog catalog = new DirectoryCatalog("Modules");

            this.AggregateCatalog.Catalogs.Add(catalog);
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();

            // Exported as a ready-made value, so imports of ViewFactory get this instance, which
            // holds the container.
            AttributedModelServices.ComposeExportedValue(Container, new ViewFactory(Container));
        }

        protected override DependencyObject CreateShell()
        {
            return this.Container.GetExportedValue<ShellView>();
        }

        protected override void InitializeShell()
        {
            Application.Current.MainWindow = (Window)this.Shell;

            // Subscribed before StartInitialization so a completion raised during that call is not
            // missed.
            AppInitializer.Current.InitializationCompleted += new Action<string>(OnInitializationCompleted);

            AppInitializer.Current.StartInitialization();       
        }

        private void OnInitializationCompleted(string message)
        {
            // Any message other than "COMPLETED" shuts the application down without ever showing
            // the main window.
            switch (message)
            {
                case "COMPLETED":
                    SplashView.CloseSplash();
                    Application.Current.MainWindow.Show();
                    break;
                default:
                    Application.Current.Shutdown();
                    break;
            }
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            return ModuleCatalog.CreateFromXaml(new Uri("/LogistikCM;component/Modularity/ModuleCatalog.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
