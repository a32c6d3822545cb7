/*
 * Holds the process-wide client state in one object, reached through Current. Start-up code fills
 * in the settings, the initialization flags and the parameter objects. Login sets User, and the
 * master data is loaded into ReferenceData and MasterData. All members are plain properties with
 * no locking.
 */
using System;
using System.Data;
using System.Threading;

namespace Logistik.Shared
{
    /// <summary>
    /// The client's state for the whole run: settings, start-up results, the user and loaded data.
    /// </summary>
    public class AppContext
    {
        /// <summary>
        /// Built during static initialization, so Current is never null. The constructor stays
        /// public, so another `new AppContext()` would hold separate state.
        /// </summary>
        private static readonly AppContext _current = new AppContext();

        public static AppContext Current
        {
            get { return _current; }
        }

        public AppContext()
        {
            // Strings and the byte array start empty rather than null, so readers can compare or
            // measure them without a null check. AppParameters, GWParameters and the other
            // parameter objects stay null until assigned.
            Logistic2007ConnString = "";
            ClientNo = "";
            ClientTS = new byte[0];
            Authentication = new Authentication();
            MasterData = new DataSet("MasterData");
        }

        public Mutex AppMutex { get; set; }
        public int AppMutexMessage { get; set; }
        public string Logistic2007ConnString { get; set; }

        public bool DBInitialized { get; set; }
        public bool LogistikDBInitialized { get; set; }
        public bool AdminInitialized { get; set; }
        public bool CompanyInitialized { get; set; }
        public bool OUInitialized { get; set; }
        public bool IsActivated { get; set; }

        public AppParamters AppParameters { get; set; }
        public GWParameters GWParameters { get; set; }
        public CompanyData CompanyData { get; set; }
        public OUData OrgUnitData { get; set; }
        public LPSParameters LPSParameters { get; set; }

        public string ClientNo { get; set; }
        public byte[] ClientTS { get; set; }

        public User User { get; set; }
        /// <summary>
        /// Only the constructor sets this, so all callers share one Authentication object per
        /// context.
        /// </summary>
        public Authentication Authentication { get; private set; }
        public Guid ShellViewID { get; set; }
        public bool LPSHasError { get; set; }

        public DataTable ReferenceData { get; set; }
        public DataSet MasterData { get; set; }
    }
}
