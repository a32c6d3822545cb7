/*
 * Defines how modules report their load progress. A tracking state per module name holds the
 * expected mode and timing, the current status and download byte counts. MainModule records each
 * lifecycle step through the Record methods. GMSModule and NCTSModule instead fetch their state by
 * name and set the status directly.
 */
using Microsoft.Practices.Prism.Modularity;

namespace Logistik.Modularity
{
    public interface IModuleTracker
    {
        /// <summary>
        /// A state must be added under its ModuleName before GetModuleTrackingState can find it.
        /// </summary>
        void AddTrackingState(IModuleTrackingState trackingState);
        void RecordModuleDownloading(string moduleName, long bytesReceived, long totalBytesToReceive);
        void RecordModuleConstructed(string moduleName);
        void RecordModuleInitialized(string moduleName);
        void RecordModuleLoaded(string moduleName);
        IModuleTrackingState GetModuleTrackingState(string moduleName);
    }

    public interface IModuleTrackingState
    {
        string ModuleName { get; set; }
        InitializationMode ExpectedInitializationMode { get; set; }
        DownloadTiming ExpectedDownloadTiming { get; set; }
        ModuleInitializationStatus ModuleInitializationStatus { get; set; }
        long BytesReceived { get; set; }
        long TotalBytesToReceive { get; set; }
    }

    public class ModuleTrackingState : IModuleTrackingState
    {
        public string ModuleName { get; set; }
        public InitializationMode ExpectedInitializationMode { get; set; }
        public DownloadTiming ExpectedDownloadTiming { get; set; }
        public ModuleInitializationStatus ModuleInitializationStatus { get; set; }
        public long BytesReceived { get; set; }
        public long TotalBytesToReceive { get; set; }
    }

    /// <summary>
    /// Has a single value, so every tracked module reports the same timing.
    /// </summary>
    public enum DownloadTiming
    {
        Initialization
    }

    /// <summary>
    /// Declared in lifecycle order from NotStarted to Ready. The on-demand modules can jump from an
    /// earlier value straight to Ready.
    /// </summary>
    public enum ModuleInitializationStatus
    {
        NotStarted,
        Downloading,
        Downloaded,
        Constructed,
        Initialized,
        Ready
    }
}
