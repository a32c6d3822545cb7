/*
 * Reads the external Logistic manager 2007 database, given its own connection string. CheckDB
 * reports reachability as text. Each Get method returns a whole table, sorted, for loading into
 * the client.
 */
using System;
using System.Data;

namespace Logistik.Data
{
    /// <summary>
    /// Reads the Logistic manager 2007 database.
    /// </summary>
    public class LogisticDBRepository : Repository
    {
        /// <summary>
        /// Only the connection string is replaced. The ADO.NET provider still comes from the
        /// LogistikDatabase entry, so both databases must use the same provider.
        /// </summary>
        public LogisticDBRepository(string connectionString)
            : base(connectionString)
        {
        }

        /// <summary>
        /// "OK" when the database answers with its partner table, else the error's message.
        /// </summary>
        public string CheckDB()
        {
            try
            {
                Scalar("SELECT COUNT(*) FROM lm2007_partners");
                return "OK";
            }
            catch (Exception ex)
            {
                // Callers must compare with "OK" exactly, because any other string is an error
                // text.
                return ex.Message;
            }
        }

        public DataTable GetPartners()
        {
            // Sorted by name, for example for display in a list.
            return Query("SELECT partnerid, name, tin, address, city FROM lm2007_partners ORDER BY name");
        }

        public DataTable GetExchangeRates()
        {
            // Sorted by date first, so all currencies for one date stay together.
            return Query("SELECT currency, ratedate, rate FROM lm2007_exchangerates ORDER BY ratedate, currency");
        }

        public DataTable GetCustomsTariff()
        {
            return Query("SELECT tariffno, description, dutyrate FROM lm2007_customstariff ORDER BY tariffno");
        }
    }
}
