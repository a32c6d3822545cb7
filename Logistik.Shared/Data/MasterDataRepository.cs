using System.Data;

namespace Logistik.Data
{
    /// <summary>
    /// The own database's reference and master data.
    /// </summary>
    public class MasterDataRepository : Repository
    {
        public DataTable GetReferenceData()
        {
            return Query("SELECT refgroup, code, name FROM referencedata ORDER BY refgroup, code");
        }

        public DataTable GetOrgUnits()
        {
            return Query("SELECT ouid, name, place FROM orgunits ORDER BY ouid");
        }

        /// <summary>
        /// The org units that the given org unit may work for.
        /// </summary>
        public DataTable GetAllowedOUs(string ouid)
        {
            return Query("SELECT o.ouid, o.name, o.place FROM allowedous a JOIN orgunits o ON o.ouid = a.allowedouid WHERE a.ouid = @p0 ORDER BY o.ouid", ouid);
        }

        public DataTable GetPartners()
        {
            return Query("SELECT partnerid, name, tin, address, city FROM partners ORDER BY name");
        }
    }
}
