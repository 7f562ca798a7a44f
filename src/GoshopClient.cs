/*
 * Subclass of the SOAP client passing its Context to the base.
 */
using Broker.BrokerTypes;

namespace GoshopClient
{
    public class GoshopClient : GoshopSOAPClient
    {
        public GoshopClient(Context context) : base(context) {}
    }
}
