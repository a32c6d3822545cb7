/*
 * Declares the Prism events that carry string payloads between modules, along with the shell's
 * region name. LoginCompletedEvent carries Login's result, and CertificateSelectedEvent carries a
 * certificate's friendly name, or "" when none is set.
 */
using Microsoft.Practices.Prism.Events;

namespace Logistik.Shared
{
    public class AppInitializedEvent : CompositePresentationEvent<string>
    {
    }

    public class LoginCompletedEvent : CompositePresentationEvent<string>
    {
    }

    public class CertificateSelectedEvent : CompositePresentationEvent<string>
    {
    }

    public class ClientCheckerEvent : CompositePresentationEvent<string>
    {
    }

    public static class RegionNames
    {
        /// <summary>
        /// Must match the region name declared in the shell's layout.
        /// </summary>
        public const string MainContentRegion = "MainContentRegion";
    }
}
