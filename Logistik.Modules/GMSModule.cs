/*
 * Defines the on-demand GMS module and its main view. The module is built by MEF with the shared
 * tracker. Initialize then marks the module's tracking state as Ready, which is the state the
 * shell waits for. The view is exported by name so that it can be placed in a region once the
 * module is loaded.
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
    [ModuleExport(typeof(GMSModule))]
    public class GMSModule : IModule
    {
        private readonly IModuleTracker _moduleTracker;

        [ImportingConstructor]
        public GMSModule(IModuleTracker moduleTracker)
        {
            // Unlike MainModule, records no "constructed" step, so the tracking state passes
            // straight to Ready.
            _moduleTracker = moduleTracker;
        }

        public void Initialize()
        {
            // Assumes a tracking state already exists under "GMSModule". What the tracker returns
            // for an unknown name is decided by the tracker itself.
            _moduleTracker.GetModuleTrackingState("GMSModule").ModuleInitializationStatus = ModuleInitializationStatus.Ready;
        }
    }

    [Export("GMSMainView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GMSMainView : UserControl
    {
        /// <summary>
        /// Created fresh for each request by the name "GMSMainView".
        /// </summary>
        public GMSMainView()
        {
            Content = new TextBlock { Text = "GMS - praćenje robe", FontSize = 20, Margin = new Thickness(20) };
        }
    }
}
