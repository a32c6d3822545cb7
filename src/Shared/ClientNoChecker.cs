/*
 * Periodically checks that the client number in AppContext.Current still matches its database
 * record and reports a mismatch through a Prism ClientCheckerEvent. StartChecker calls
 * DeleteClientNo for the client number, runs one check at once and starts a 20-second timer whose
 * ticks queue further checks on a BackgroundWorker. Each check compares the value read from the
 * database with the one the previous check stored in AppContext.Current.ClientTS. It then calls
 * UpdateClient and keeps the returned value for the next comparison.
 */
using System;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using System.Threading;
using Logistik.Data;
using Microsoft.Practices.Prism.Events;

namespace Logistik.Shared
{
    public class ClientNoChecker
    {
        private static ClientNoChecker _clientNoChecker;

        public static ClientNoChecker Current
        {
            get
            {
                if (_clientNoChecker == null)
                    _clientNoChecker = new ClientNoChecker();

                return _clientNoChecker;
            }
        }

        System.ComponentModel.BackgroundWorker _backgroundWorker = new System.ComponentModel.BackgroundWorker();
        /// <summary>
        /// Created lazily by StartChecker; its Elapsed event is raised on a thread-pool thread.
        /// </summary>
        System.Timers.Timer _checkTimer;
        readonly IEventAggregator _eventAggregator;
        public ClientNoChecker()
        {
            _backgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(_backgroundWorker_DoWork);
            _backgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
        }

        private void InitializeTimer()
        {
            // 20000 ms interval with AutoReset, so it repeats every 20 seconds until StopChecker.
            _checkTimer = new System.Timers.Timer(20000);
            _checkTimer.AutoReset = true;
            _checkTimer.Elapsed += new System.Timers.ElapsedEventHandler(CheckClientAsync);

        }

        public void StartChecker()
        {
            if (_checkTimer == null)
                InitializeTimer();
            
            // Clears the stored client record before the first check; failures are ignored so the
            // checker still starts.
            ResetClient();
            _backgroundWorker.RunWorkerAsync();
            _checkTimer.Start();
         }

        public void StopChecker()
        {
            _checkTimer.Stop();
        }

        /// <summary>
        /// Each tick only queues CheckClient on the worker; the timer itself does no database work.
        /// </summary>
        private void CheckClientAsync(object sender, System.Timers.ElapsedEventArgs e)
        {
            _backgroundWorker.RunWorkerAsync();
        }

        private void ResetClient()
        {
            try
            {
                using (ClientCheckRepository repository = new ClientCheckRepository())
                {
                    repository.DeleteClientNo(AppContext.Current.ClientNo);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The comparison must come before UpdateClient: ClientTS holds the value returned by the
        /// previous UpdateClient and is overwritten only after the check. Exceptions are swallowed,
        /// which also skips that update, so the next tick compares against the older value.
        /// </summary>
        private void CheckClient()
        {
            try
            {
                using (ClientCheckRepository repository = new ClientCheckRepository())
                {
                    byte[] DBts = repository.CheckClientNo(AppContext.Current.ClientNo);
                    
                    bool TSOK = CompareTS(DBts, AppContext.Current.ClientTS);
                    
                    if (!TSOK)
                    {
                        _eventAggregator.GetEvent<ClientCheckerEvent>().Publish("Greška pri autorizaciji klijenta!");
                    }

                    AppContext.Current.ClientTS = repository.UpdateClient(AppContext.Current.ClientNo);

                 }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns true only when both arrays have the same length and equal bytes at every index;
        /// the length test keeps ts2[i] within bounds.
        /// </summary>
        private bool CompareTS(byte[] ts1, byte[] ts2)
        {

            if (ts1.Length != ts2.Length)
            {
                return false;
            }

            int i = 0;
            foreach (byte val in ts1)
            {
                if (val != ts2[i])
                    return false;
                i++;
            }

            return true;

        }

        void _backgroundWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            CheckClient();
        }

        void _backgroundWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
        }

    }
}
