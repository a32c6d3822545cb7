using System;

namespace Logistik.Data
{
    /// <summary>
    /// The client seats: one row a client number, stamped by the copy that last checked it.
    /// </summary>
    public class ClientCheckRepository : Repository
    {
        public void DeleteClientNo(string clientNo)
        {
            Execute("DELETE FROM clientseats WHERE clientno = @p0", clientNo);
        }

        /// <summary>
        /// The seat's stored stamp, empty when there is no row.
        /// </summary>
        public byte[] CheckClientNo(string clientNo)
        {
            return Scalar("SELECT stamp FROM clientseats WHERE clientno = @p0", clientNo) as byte[] ?? new byte[0];
        }

        /// <summary>
        /// Writes a new stamp for the seat, adding the row when there is none, and returns it.
        /// </summary>
        public byte[] UpdateClient(string clientNo)
        {
            byte[] stamp = Guid.NewGuid().ToByteArray();
            Execute("INSERT INTO clientseats (clientno, stamp) VALUES (@p0, @p1) ON CONFLICT (clientno) DO UPDATE SET stamp = EXCLUDED.stamp", clientNo, stamp);
            return stamp;
        }
    }
}
