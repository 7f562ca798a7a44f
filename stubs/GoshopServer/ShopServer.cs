// Stand-in for the GoShop shop's SOAP server, which is not here: it answers the test operation
// when the API key sent matches its own, and a SOAP Fault otherwise.
// Usage: GoshopServer.exe ADDRESS PORT API_KEY
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GoshopServer
{
    public class ShopServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private readonly HttpListener listener = new HttpListener();
        private readonly string apiKey;

        public ShopServer(string address, int port, string apiKey)
        {
            this.apiKey = apiKey;
            listener.Prefixes.Add("http://" + address + ":" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext http;
                try
                {
                    http = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                XElement answer;
                try
                {
                    answer = Answer(XDocument.Load(http.Request.InputStream));
                }
                catch (Exception e)
                {
                    answer = Fault(e.Message);
                }
                http.Response.StatusCode = answer.Name.LocalName == "Fault" ? 500 : 200;
                http.Response.ContentType = "text/xml; charset=utf-8";
                var body = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                    new XElement(Soap + "Body", answer)).ToString());
                http.Response.OutputStream.Write(body, 0, body.Length);
                http.Response.Close();
            }
        }

        private XElement Answer(XDocument request)
        {
            var operation = request.Root.Element(Soap + "Body").Elements().First();
            if (operation.Name.LocalName != "Test")
            {
                return Fault("Nieznana operacja: " + operation.Name.LocalName);
            }
            if ((string)operation.Element(operation.Name.Namespace + "api_key") != apiKey)
            {
                return Fault("Nieprawidłowy klucz API.");
            }
            return new XElement(operation.Name.Namespace + "TestResponse");
        }

        private static XElement Fault(string text)
        {
            return new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", text));
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            using (new ShopServer(args[0], int.Parse(args[1]), args[2]))
            {
                Console.WriteLine("Sklep testowy nasłuchuje na http://" + args[0] + ":" + args[1] + "/");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
