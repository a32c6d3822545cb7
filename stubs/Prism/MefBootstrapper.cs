// Stand-in for Prism 4's MEF bootstrapper (Microsoft.Practices.Prism.MefExtensions), which no
// registry serves: Run builds the module catalog, the MEF catalogs and container, sets the
// service locator, creates the shell and calls InitializeShell.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public abstract class MefBootstrapper
    {
        private IModuleCatalog _moduleCatalog;

        public AggregateCatalog AggregateCatalog { get; protected set; }

        public CompositionContainer Container { get; protected set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            Run(true);
        }

        public virtual void Run(bool runWithDefaultConfiguration)
        {
            _moduleCatalog = CreateModuleCatalog();
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);
            ConfigureContainer();

            MefServiceLocatorAdapter locator = new MefServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => locator);

            Shell = CreateShell();
            if (Shell != null)
                InitializeShell();
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MefBootstrapper).Assembly));
        }

        protected virtual void ConfigureContainer()
        {
            Container.ComposeExportedValue<IModuleCatalog>(_moduleCatalog);
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }
    }

    /// <summary>
    /// Resolves through the MEF container; a type of object matches an export of any type by name.
    /// </summary>
    public class MefServiceLocatorAdapter : IServiceLocator
    {
        private readonly CompositionContainer _container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            _container = container;
        }

        public TService GetInstance<TService>()
        {
            return _container.GetExportedValue<TService>();
        }

        public object GetInstance(Type serviceType, string key)
        {
            return _container.GetExports(serviceType, null, key).Single().Value;
        }
    }
}
