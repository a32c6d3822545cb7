/*
 * Reads every row of the appsettings table as an AppSetting. A null paramvalue becomes "".
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Logistik.Model;

namespace Logistik.Data
{
    public class AppSettingsRepository : Repository
    {
        public IEnumerable<AppSetting> All
        {
            get
            {
                // The query runs again on each read of All. A null parameterid would make the
                // string cast throw.
                return Query("SELECT parameterid, paramvalue FROM appsettings").Rows.Cast<DataRow>()
                    .Select(r => new AppSetting { ParameterID = (string)r["parameterid"], ParamValue = r["paramvalue"] as string ?? "" });
            }
        }
    }
}
