// Stand-in for the Common Service Locator 1.x (Microsoft.Practices.ServiceLocation), which no
// registry serves: only the members this project calls.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator
    {
        TService GetInstance<TService>();

        object GetInstance(Type serviceType, string key);
    }

    public delegate IServiceLocator ServiceLocatorProvider();

    public static class ServiceLocator
    {
        private static ServiceLocatorProvider _currentProvider;

        public static IServiceLocator Current
        {
            get { return _currentProvider(); }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            _currentProvider = newProvider;
        }
    }
}
