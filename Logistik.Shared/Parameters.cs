/*
 * Typed holders for parameter groups kept in AppContext: application settings, gateway access,
 * company and org unit data, and the service address. They are plain property bags with no
 * defaults, so each string is null until set.
 */
namespace Logistik.Shared
{
    public class AppParamters
    {
        public string AppWorkRegime { get; set; }
        /// <summary>
        /// The three Source properties name where partners, exchange rates and the customs tariff
        /// are loaded from.
        /// </summary>
        public string PartnersSource { get; set; }
        public string ExchangeRatesSource { get; set; }
        public string CustomsTariffSource { get; set; }
        public int DateLimitNT { get; set; }
        public int DateLimitT1 { get; set; }
    }

    public class GWParameters
    {
        /// <summary>
        /// Polled by DataExchangeService. A null or invalid value makes every check fail and log an
        /// error.
        /// </summary>
        public string GWURL { get; set; }
        public string CommunicationAuthorizationID { get; set; }
        public string PollingPassword { get; set; }
        public string OUCommunicationAuthorizationID { get; set; }
        public string OUPollingPassword { get; set; }
        public string XSLTFolder { get; set; }
    }

    public class CompanyData
    {
        public string CompanyName { get; set; }
        public string CompanyAddress { get; set; }
        public string CompanyTIN { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyPostCode { get; set; }
        public string CompanyCountry { get; set; }
    }

    /// <summary>
    /// Matches one orgunits row as read by MasterDataRepository: the id, the name and the place.
    /// </summary>
    public class OUData
    {
        public string OUID { get; set; }
        public string Name { get; set; }
        public string OUPlace { get; set; }
    }

    public class LPSParameters
    {
        public string ServiceURL { get; set; }
    }
}
