using System;

namespace Logistik.Data
{
    public class DBCheckRepository : Repository
    {
        /// <summary>
        /// True when the database answers and holds the settings table; false on any failure.
        /// </summary>
        public bool CheckDB()
        {
            try
            {
                Scalar("SELECT COUNT(*) FROM appsettings");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
