/*
 * Defines the on-demand NCTS module and its main view, following the same pattern as the GMS
 * module. Initialize sets the module's tracking state straight to Ready, which the shell waits for
 * while loading. The view is exported by name so it can be shown once the module has loaded.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Logistik.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace Logistik.Modules
{
    /// <summary>
    /// Loaded on demand; the shell loads it until its tracking state is Ready.
    /// </summary>
    [ModuleExport(typeof(NCTSModule))]
    public class NCTSModule : IModule
    {
        private readonly IModuleTracker _moduleTracker;

        [ImportingConstructor]
        public NCTSModule(IModuleTracker moduleTracker)
        {
            // Records no "constructed" step, so the tracking state passes directly from its
            // earlier value to Ready.
            _moduleTracker = moduleTracker;
        }

        public void Initialize()
        {
            // Uses the name "NCTSModule", which must match the key under which the tracking state
            // was added.
            _moduleTracker.GetModuleTrackingState("NCTSModule").ModuleInitializationStatus = ModuleInitializationStatus.Ready;
        }
    }

    [Export("NCTSMainView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NCTSMainView : UserControl
    {
        /// <summary>
        /// Created fresh for each request by the name "NCTSMainView".
        /// </summary>
        public NCTSMainView()
        {
            Content = new TextBlock { Text = "NCTS - tranzitni postupak", FontSize = 20, Margin = new Thickness(20) };
        }
    }
}
