/*
 * Checks that ClientNoChecker claims a seat row for client 07, with the stamp it keeps in
 * ClientTS. When another writer changes that stamp, the checker publishes one ClientCheckerEvent
 * error and no AppInitializedEvent, and then stores a new stamp in both places.
 */
using System.Collections.Generic;
using Logistik.Shared;
using Xunit;

namespace Logistik.Tests
{
    public class ClientSeatTests
    {
        /// <summary>
        /// The as cast turns a missing row (null) or a NULL stamp (DBNull) into null.
        /// </summary>
        private static byte[] SeatStamp()
        {
            return Parts.Scalar("SELECT stamp FROM clientseats WHERE clientno = @p0", AppContext.Current.ClientNo) as byte[];
        }

        [Fact]
        public void Checker_KeepsItsStampAndReportsASeatTakenByAnotherCopy()
        {
            // The subscriptions are made before StartChecker, so no message published while the
            // checker runs is missed.
            List<string> checker = Parts.Main.Published<ClientCheckerEvent>();
            List<string> initialized = Parts.Main.Published<AppInitializedEvent>();
            Parts.Scalar("DELETE FROM clientseats");
            AppContext.Current.ClientNo = "07";
            AppContext.Current.ClientTS = new byte[0];

            ClientNoChecker.Current.StartChecker();

            Parts.WaitFor(() => SeatStamp() != null && AppContext.Current.ClientTS.Length > 0, 10);
            byte[] first = AppContext.Current.ClientTS;
            Assert.Equal(first, SeatStamp());
            Assert.Empty(checker);

            Parts.Scalar("UPDATE clientseats SET stamp = @p1 WHERE clientno = @p0", "07", new byte[] { 1, 2, 3 });

            Parts.WaitFor(() => checker.Count > 0, 25);
            Assert.Equal(new[] { "Greška pri autorizaciji klijenta!" }, checker);
            Assert.Empty(initialized);
            // The != compares array references, so this waits until ClientTS is given a new array.
            Parts.WaitFor(() => AppContext.Current.ClientTS != first, 5);
            Assert.Equal(AppContext.Current.ClientTS, SeatStamp());
        }
    }
}
