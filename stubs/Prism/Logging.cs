// Stand-in for Prism 4's logging namespace (Microsoft.Practices.Prism.Logging), which no registry
// serves: AppSettingsLoader names the namespace and calls nothing in it.
namespace Microsoft.Practices.Prism.Logging
{
    public interface ILoggerFacade
    {
    }
}
