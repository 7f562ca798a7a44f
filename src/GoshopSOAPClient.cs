/*
 * Posts a SOAP 1.1 Test request holding the context's API key to context.service_url through one
 * WebClient, and turns a fault reply into an exception carrying the fault's text. The context's
 * fields are read on each call to Test, so changes made to it before a call are used; Dispose
 * releases the WebClient.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Broker.BrokerTypes;

namespace GoshopClient
{
    /// <summary>
    /// Client of the shop's SOAP 1.1 service at context.service_url.
    /// </summary>
    public class GoshopSOAPClient : IDisposable
    {
        private const string Namespace = "urn:goshop";
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly Context context;
        private readonly WebClient web = new WebClient { Encoding = Encoding.UTF8 };

        public GoshopSOAPClient(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Sends the API key to the shop; a SOAP Fault ends in an exception with the fault's text.
        /// </summary>
        public void Test()
        {
            XNamespace ns = Namespace;
            var envelope = new XElement(Soap + "Envelope",
                new XElement(Soap + "Body", new XElement(ns + "Test", new XElement(ns + "api_key", context.api_key))));
            web.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
            // SOAP 1.1 sends the action as a quoted string, here "urn:goshop/Test" in quotes.
            web.Headers["SOAPAction"] = "\"" + Namespace + "/Test\"";
            try
            {
                // UploadString without a method name posts the envelope; the reply body is not
                // read, so any successful HTTP status counts as a passed test.
                web.UploadString(context.service_url, envelope.ToString());
            }
            catch (WebException e) when (e.Response != null)
            {
                // Only failures that come with a response, such as the HTTP 500 a fault arrives
                // with, get here; a refused connection has none and propagates unchanged.
                string body;
                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                {
                    body = reader.ReadToEnd();
                }
                // A body that is not XML makes Parse throw, and that exception replaces the
                // WebException.
                var fault = XDocument.Parse(body).Descendants("faultstring").FirstOrDefault();
                if (fault == null)
                {
                    // Rethrowing with a bare throw keeps the original WebException and its stack
                    // trace.
                    throw;
                }
                throw new Exception(fault.Value, e);
            }
        }

        public void Dispose()
        {
            web.Dispose();
        }
    }
}
