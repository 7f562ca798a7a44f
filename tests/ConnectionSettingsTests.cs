/*
 * Drives a ConnectionSettings page, hosted in a shown Form, through its named text boxes and test
 * button, and runs GoshopClient against a ShopServer on a free loopback port. xUnit builds a new
 * instance of this class for each test and disposes it afterwards, so each test starts with a
 * fresh, empty page and form.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using Broker.BrokerTypes;
using GoshopClient.Config;
using GoshopServer;
using Xunit;

namespace GoshopClient.Tests
{
    public class ConnectionSettingsTests : IDisposable
    {
        private readonly Form form = new Form();
        private readonly ConnectionSettings page = new ConnectionSettings();

        public ConnectionSettingsTests()
        {
            form.Controls.Add(page);
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        /// <summary>
        /// The Controls indexer finds only direct children with exactly these names.
        /// </summary>
        private void Fill(string url, string key)
        {
            page.Controls["textBoxGoshopServiceUrl"].Text = url;
            page.Controls["textBoxGoshopApiKey"].Text = key;
        }

        /// <summary>
        /// Binding to port 0 lets the system pick an unused port, which is read and released for
        /// ShopServer to take.
        /// </summary>
        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void RequiredFields()
        {
            Assert.Equal(new[] { "Połączenie ze sklepem > Adres sklepu", "Połączenie ze sklepem > Klucz API" },
                page.CheckRequiredFields());
            Fill("http://127.0.0.1/", "klucz");
            Assert.Empty(page.CheckRequiredFields());
            // Whitespace counts as filled, so no field is reported here.
            Fill(" ", " ");
            Assert.Empty(page.CheckRequiredFields());
        }

        [Fact]
        public void ContextFromPage()
        {
            Fill("http://127.0.0.1/", "klucz");
            var context = page.GetBrokerContext();
            Assert.Equal(StorePlatform.GOSHOP, context.platform);
            Assert.Equal("http://127.0.0.1/", context.service_url);
            Assert.Equal("klucz", context.api_key);

            // Instead of blocking on Result, the UI thread keeps processing its messages with
            // DoEvents until the task ends, so anything the page hands back to this thread can
            // still run.
            var worker = Task.Run(() => page.GetBrokerContext());
            while (!worker.IsCompleted)
            {
                Application.DoEvents();
            }
            Assert.Equal("klucz", worker.Result.api_key);
        }

        private string ClickTest()
        {
            string caption = null;
            // This Windows Forms timer ticks on the UI thread, even while the click is still
            // showing a modal window. It takes the first open form other than the test form,
            // records its title and closes it, which lets PerformClick return.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                if (box != null)
                {
                    timer.Stop();
                    caption = box.Text;
                    box.Close();
                }
            };
            timer.Start();
            ((Button)page.Controls["buttonTest"]).PerformClick();
            // If no other window appeared, caption is still null.
            timer.Dispose();
            return caption;
        }

        [Fact]
        public void ConnectionTest()
        {
            var port = FreePort();
            var url = "http://127.0.0.1:" + port + "/";
            Fill(url, "klucz");
            // Nothing is listening on the port yet, so the page reports the failure.
            Assert.Equal("Błąd", ClickTest());
            using (new ShopServer("127.0.0.1", port, "klucz"))
            {
                Assert.Equal("Sukces", ClickTest());
            }
        }

        [Fact]
        public void ShopClient()
        {
            var port = FreePort();
            using (new ShopServer("127.0.0.1", port, "klucz"))
            {
                var context = new Context(StorePlatform.GOSHOP, false)
                {
                    service_url = "http://127.0.0.1:" + port + "/",
                    api_key = "klucz"
                };
                using (var client = new GoshopClient(context))
                {
                    client.Test();
                }
                context.api_key = "zły";
                using (var client = new GoshopClient(context))
                {
                    // Assert.Throws matches only the exact Exception type, so a WebException or
                    // another subclass would fail this check.
                    Assert.Equal("Nieprawidłowy klucz API.", Assert.Throws<Exception>(() => client.Test()).Message);
                }
            }
        }
    }
}
