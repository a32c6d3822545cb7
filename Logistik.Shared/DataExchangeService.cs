/*
 * Tracks whether the gateway is reachable. StartDataExchange checks it at once and then on a
 * one-minute timer. Each check sets IsConnected and raises ConnectionStatusChanged. Failures are
 * stored as timestamped texts that GetErrorsCount and ShowErrors read, under a lock, because the
 * checks run on timer threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net;
using System.Threading;
using System.Windows;

namespace Logistik.Shared
{
    public interface IDataExchangeService
    {
        event EventHandler ConnectionStatusChanged;

        bool IsConnected { get; }

        void StartDataExchange();

        int GetErrorsCount();

        void ShowErrors();
    }

    /// <summary>
    /// Polls the gateway at GWParameters.GWURL: any HTTP answer counts as connected, a failure as
    /// disconnected and is recorded as an error.
    /// </summary>
    [Export(typeof(IDataExchangeService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DataExchangeService : IDataExchangeService
    {
        /// <summary>
        /// In milliseconds: 60000 is one minute, used both as the first delay and as the period.
        /// </summary>
        private const int PollingInterval = 60000;

        /// <summary>
        /// Shared between timer callbacks and UI calls, so every access locks it. The list is never
        /// cleared, so the count only grows.
        /// </summary>
        private readonly List<string> _errors = new List<string>();
        private Timer _pollingTimer;

        public event EventHandler ConnectionStatusChanged;

        public bool IsConnected { get; private set; }

        public string ModuleVersion
        {
            // Taken from the assembly that holds this class.
            get { return GetType().Assembly.GetName().Version.ToString(); }
        }

        /// <summary>
        /// Checks at once; the first call also starts the polling timer.
        /// </summary>
        public void StartDataExchange()
        {
            // The timer's first tick comes only after a full interval, so the direct call below
            // gives the first answer at once.
            if (_pollingTimer == null)
                _pollingTimer = new Timer(o => CheckConnection(), null, PollingInterval, PollingInterval);

            // Runs on the caller's thread and can block for up to the 10-second timeout.
            CheckConnection();
        }

        private void CheckConnection()
        {
            try
            {
                WebRequest request = WebRequest.Create(AppContext.Current.GWParameters.GWURL);
                // 10000 ms is 10 seconds, well below the one-minute interval.
                request.Timeout = 10000;
                request.GetResponse().Close();
                IsConnected = true;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // An HTTP error status, such as 404, still proves the gateway answered. The
                // response is closed to free the connection.
                ex.Response.Close();
                IsConnected = true;
            }
            catch (Exception ex)
            {
                // Also reached when GWParameters is null, because the NullReferenceException lands
                // here and is recorded as an error.
                IsConnected = false;
                lock (_errors)
                {
                    // "G" is the general date and time pattern of the current culture.
                    _errors.Add(DateTime.Now.ToString("G") + " " + ex.Message);
                }
            }

            // Copying the handler first avoids a race with unsubscription. Handlers run on the
            // checking thread, which is a timer thread for polls.
            EventHandler handler = ConnectionStatusChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public int GetErrorsCount()
        {
            lock (_errors)
            {
                return _errors.Count;
            }
        }

        public void ShowErrors()
        {
            lock (_errors)
            {
                // With no errors the message box is empty. The lock is held until the user closes
                // the box, so a timer check that fails meanwhile waits.
                MessageBox.Show(string.Join(Environment.NewLine, _errors), "Greške u razmeni podataka", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }
    }
}
