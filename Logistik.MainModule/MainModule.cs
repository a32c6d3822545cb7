/*
 * Registers the main module with Prism through MEF and reports its lifecycle to the shared module
 * tracker. Construction and initialization are each recorded under the name "MainModule", so the
 * tracker can follow this module's progress.
 */
using System.ComponentModel.Composition;
using Logistik.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace Logistik
{
    [ModuleExport(typeof(MainModule))]
    public class MainModule : IModule
    {
        /// <summary>
        /// The tracker is supplied by MEF and is used both at construction and in Initialize.
        /// </summary>
        private readonly IModuleTracker _moduleTracker;

        [ImportingConstructor]
        public MainModule(IModuleTracker moduleTracker)
        {
            _moduleTracker = moduleTracker;
            // The string must match the name the tracker knows this module by, or the record lands
            // under another key.
            _moduleTracker.RecordModuleConstructed("MainModule");
        }

        public void Initialize()
        {
            // Prism calls this after construction, so "initialized" is always recorded after
            // "constructed".
            _moduleTracker.RecordModuleInitialized("MainModule");
        }
    }
}
