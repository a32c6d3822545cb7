/*
 * Drives InternalDataExchangeVM's start command against a local HTTP listener that stands in for
 * the gateway. It checks the status texts, the error count title and the reported module version.
 * One test answers the request and expects a connected state. The other points the gateway at a
 * port where nothing listens and expects a disconnected state and a growing error count.
 */
using System.ComponentModel.Composition.Hosting;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using Logistik.Shared;
using Logistik.ViewModels;
using Xunit;

namespace Logistik.Tests
{
    public class DataExchangeTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own container
        /// and view model. AppContext.Current stays shared, hence the LPSHasError reset.
        /// </summary>
        private readonly CompositionContainer _container = Parts.Compose();
        private readonly InternalDataExchangeVM _dataExchange;

        public DataExchangeTests()
        {
            _dataExchange = (InternalDataExchangeVM)_container.Get<ViewModelBase>("InternalDataExchangeVM");
            AppContext.Current.LPSHasError = false;
        }

        private static int FreePort()
        {
            // Port 0 makes the OS choose a free loopback port; stopping the listener leaves that
            // port closed, which the second test relies on.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void Status_ConnectedWhenTheGatewayAnswers()
        {
            string address = "http://127.0.0.1:" + FreePort() + "/";
            using (HttpListener gateway = new HttpListener())
            {
                gateway.Prefixes.Add(address);
                gateway.Start();
                // An answer of any status, even 404, is what this test treats as a reachable
                // gateway; only one request is served.
                Task.Run(() =>
                {
                    HttpListenerContext request = gateway.GetContext();
                    request.Response.StatusCode = 404;
                    request.Response.Close();
                });
                AppContext.Current.GWParameters = new GWParameters { GWURL = address + "gw" };

                // The assertions follow with no wait, after the listener is disposed, so they rely
                // on Execute finishing its check before it returns.
                _dataExchange.StartDataExchangeCommand.Execute(null);
            }

            Assert.True(_dataExchange.IsConnected);
            Assert.Equal("VEZA USPOSTAVLJENA!", _dataExchange.StatusInfo);
            Assert.Equal("Nema grešaka!", _dataExchange.ErrosCountTitle);
            Assert.Equal(typeof(DataExchangeService).Assembly.GetName().Version.ToString(), _dataExchange.ModuleVersion);
        }

        [Fact]
        public void Status_DisconnectedAndCountsErrorsWhenTheGatewayIsDown()
        {
            AppContext.Current.GWParameters = new GWParameters { GWURL = "http://127.0.0.1:" + FreePort() + "/gw" };

            _dataExchange.StartDataExchangeCommand.Execute(null);

            Assert.False(_dataExchange.IsConnected);
            Assert.Equal("VEZA PREKINUTA!", _dataExchange.StatusInfo);
            Assert.Equal("Postoje greške u razmeni! [1]", _dataExchange.ErrosCountTitle);

            AppContext.Current.LPSHasError = true;
            _dataExchange.StartDataExchangeCommand.Execute(null);
            // The count goes from 1 to 3, so the run with LPSHasError set adds two errors.
            Assert.Equal("Postoje greške u razmeni! [3]", _dataExchange.ErrosCountTitle);
            Assert.True(_dataExchange.HasErrors);
        }
    }
}
