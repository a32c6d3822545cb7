using System.Security.Cryptography.X509Certificates;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace Logistik.Shared
{
    /// <summary>
    /// Holds the certificate that signs the client's documents.
    /// </summary>
    public class XAdESSigner
    {
        private static XAdESSigner _current;
        private X509Certificate2 _certificate;

        public static XAdESSigner Current
        {
            get
            {
                if (_current == null)
                    _current = new XAdESSigner();

                return _current;
            }
        }

        /// <summary>
        /// Setting the certificate publishes CertificateSelectedEvent with its name.
        /// </summary>
        public X509Certificate2 Certificate
        {
            get { return _certificate; }
            set
            {
                _certificate = value;
                ServiceLocator.Current.GetInstance<IEventAggregator>().GetEvent<CertificateSelectedEvent>().Publish(value == null ? "" : value.FriendlyName);
            }
        }

        /// <summary>
        /// The user picks one of the current user's personal certificates that have a private key.
        /// When none is picked, returns null and a message; otherwise the message is "".
        /// </summary>
        public X509Certificate2 SelectCertificate(out string message)
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
            try
            {
                X509Certificate2Collection withKey = new X509Certificate2Collection();
                foreach (X509Certificate2 certificate in store.Certificates)
                {
                    if (certificate.HasPrivateKey)
                        withKey.Add(certificate);
                }

                X509Certificate2Collection picked = X509Certificate2UI.SelectFromCollection(withKey, "Izbor sertifikata", "Izaberite sertifikat za potpisivanje", X509SelectionFlag.SingleSelection);
                if (picked.Count == 0)
                {
                    message = "Sertifikat nije izabran!";
                    return null;
                }

                message = "";
                return picked[0];
            }
            finally
            {
                store.Close();
            }
        }
    }
}
