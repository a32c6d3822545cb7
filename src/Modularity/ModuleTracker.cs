/*
 * Keeps Prism module tracking states in memory, one per module name, and updates their status
 * through the Record methods. It is exported through MEF as the IModuleTracker implementation.
 * AppInitializer registers a state for each catalog module and then reads the states to decide
 * which modules to load. Record calls for names that were never added change nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel.Composition;

namespace Logistik.Modularity
{
    [Export(typeof(IModuleTracker))]
    public class ModuleTracker : IModuleTracker 
    {
           /// <summary>
           /// Unique by ModuleName, which AddTrackingState enforces and the SingleOrDefault in
           /// GetModuleTrackingState relies on.
           /// </summary>
           List<IModuleTrackingState> _trackingStates;

        public ModuleTracker()
        {
            _trackingStates = new List<IModuleTrackingState>();

        }

        public void AddTrackingState(IModuleTrackingState trackingState)
        {
            // A state for a name already present is dropped, so the first registration wins.
            if (!_trackingStates.Any(s => s.ModuleName == trackingState.ModuleName))
            {
                _trackingStates.Add(trackingState);

            }

        }

        public void RecordModuleDownloading(string moduleName, long bytesReceived, long totalBytesToReceive)
        {
            IModuleTrackingState track = GetModuleTrackingState(moduleName);
            if (track != null)
            {
                track.BytesReceived = bytesReceived;
                track.TotalBytesToReceive = totalBytesToReceive;

                // Downloading while bytes remain and Downloaded once the received count reaches
                // the total: 500 of 1000 gives Downloading, 1000 of 1000 gives Downloaded.
                if (bytesReceived < totalBytesToReceive)
                {
                    track.ModuleInitializationStatus = ModuleInitializationStatus.Downloading;
                }
                else
                {
                    track.ModuleInitializationStatus = ModuleInitializationStatus.Downloaded;
                }
            }
        }

        public void RecordModuleConstructed(string moduleName)
        {
            IModuleTrackingState track = GetModuleTrackingState(moduleName);
            if (track != null)
            {
                track.ModuleInitializationStatus = ModuleInitializationStatus.Constructed;
            }
        }

        public void RecordModuleInitialized(string moduleName)
        {
            IModuleTrackingState track = GetModuleTrackingState(moduleName);
            if (track != null)
            {
                track.ModuleInitializationStatus = ModuleInitializationStatus.Initialized;
            }
        }

        public void RecordModuleLoaded(string moduleName)
        {
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public IModuleTrackingState GetModuleTrackingState(string moduleName)
        {
            return _trackingStates.SingleOrDefault(s => s.ModuleName == moduleName);

        }


    }
}
