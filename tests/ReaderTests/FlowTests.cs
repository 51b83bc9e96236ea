/*
 * Tests Get DB Info by serving a preferences document over HTTP on loopback and pressing the
 * button on a real window. Serve starts a listener on a free port and a background thread that
 * answers requests with the document. The test then types the returned URL and checks which
 * database fields change, which messages appear and what is logged. Dispose closes the listener
 * after the window.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using dummyReader;
using Telerik.WinControls.UI;
using Xunit;

namespace ReaderTests
{
    /// <summary>Get DB Info from Flow URL, against a Flow server on loopback.</summary>
    public class FlowTests : FormTest
    {
        /// <summary>
        /// Climbs five folders up from the test output folder to the preferences document kept with
        /// the sources, so the test serves that same file.
        /// </summary>
        static readonly string shippedPreferences = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "flow-server", "chameleon", "preferences.xml");

        private HttpListener server;

        public override void Dispose()
        {
            base.Dispose();
            // Still null when the test never called Serve.
            server?.Close();
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free loopback port, which is read back and released
            // for the caller. With nothing then bound to it, the same port also gives an address
            // where no server answers.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Serves the document at /chameleon/preferences.xml and gives the URL to type.</summary>
        private string Serve(string document)
        {
            int port = FreePort();
            server = new HttpListener();
            // HttpListener prefixes must end in '/'. This prefix covers /chameleon/ and every path
            // below it.
            server.Prefixes.Add("http://127.0.0.1:" + port + "/chameleon/");
            server.Start();
            new Thread(() =>
            {
                // The loop ends when Close makes GetContext throw, and the catch turns that into a
                // return.
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = server.GetContext();
                        byte[] body = Encoding.UTF8.GetBytes(document);
                        // Any other path still gets the body, but with status 404, so a wrong
                        // request path shows up as a failure.
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/chameleon/preferences.xml" ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }) { IsBackground = true }.Start();
            return "127.0.0.1:" + port + "/chameleon";
        }

        /// <summary>Types the URL on the Setup page and presses the button, as a user does.</summary>
        private void GetDBInfo(string url)
        {
            // The Setup page is selected first, as a user would reach the URL box.
            Ui.Get<RadPageView>(form, "radPageViewMain").SelectedPage = Ui.Get<RadPageViewPage>(form, "radPageSetup");
            Ui.Get<TextBox>(form, "textBoxFlowURL").Text = url;
            Ui.Call(form, "radButtonGetDBInfo_Click", form, EventArgs.Empty);
        }

        [Fact]
        public void TheFieldsAreFilledFromTheFlowPreferencesAndTheConnectionIsTested()
        {
            Db.Reset();
            Instance instance = Db.Instance();
            // Server, database and port start out wrong, so each value asserted below can only
            // have come from the served preferences.
            instance.MySQLServer = "localhost.invalid";
            instance.DatabaseName = "elsewhere";
            instance.MySQLPort = 3399;
            form = Db.Open(instance);
            string url = Serve(File.ReadAllText(shippedPreferences));

            using (MessageBoxes boxes = new MessageBoxes())
            {
                GetDBInfo(url);
                // The single success box shows that the connection was tested with the filled-in
                // values.
                Assert.Equal(new[] { "Successful connection to database." }, boxes.Texts);
            }
            Assert.Equal("127.0.0.1", Ui.Get<TextBox>(form, "textBoxMysqlServer").Text);
            Assert.Equal("superticker", Ui.Get<TextBox>(form, "textBoxMysqlDatabase").Text);
            Assert.Equal(3306, Ui.Get<NumericUpDown>(form, "numericUpDownMySQLPort").Value);
            Assert.True(Ui.Get<bool>(form, "dbOK"));
            // The typed URL is kept as the instance's flowURL for saving.
            Assert.Equal(url, form.GetInstance().flowURL);
        }

        [Fact]
        public void WithoutAllThreeValuesTheFieldsStayAndTheUserIsTold()
        {
            Db.Reset();
            form = Db.Open(Db.Instance());
            // A well-formed document with a location and a database name but no port.
            string lacksPort = Serve("<preferences><preference name=\"DBLocation\">db.example</preference><preference name=\"DBName\">other</preference></preferences>");
            // A free port with no listener, so the request fails to connect.
            string nothingAnswers = "127.0.0.1:" + FreePort() + "/chameleon";

            using (MessageBoxes boxes = new MessageBoxes())
            {
                GetDBInfo("");
                GetDBInfo(lacksPort);
                GetDBInfo(nothingAnswers);
                // An empty URL is refused before any request is made, and both failed lookups give
                // the same message.
                Assert.Equal(new[] { "Please enter a Flow URL", "Couldn't get attributes from that url", "Couldn't get attributes from that url" }, boxes.Texts);
            }
            Assert.Equal("127.0.0.1", Ui.Get<TextBox>(form, "textBoxMysqlServer").Text);
            Assert.Equal("superticker", Ui.Get<TextBox>(form, "textBoxMysqlDatabase").Text);
            // The connection failure is logged with the full address that FlowConnect built.
            Assert.Contains("Flow preferences from http://" + nothingAnswers + "/preferences.xml: ", Ui.ErrorLog());
        }
    }
}
