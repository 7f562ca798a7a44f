// Stand-in for the host program's types, which are not here: only what the plug-in uses.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Broker
{
    public abstract class ConfigPage : UserControl
    {
        public abstract IEnumerable<string> CheckRequiredFields();
    }
}

namespace Broker.BrokerTypes
{
    public enum StorePlatform
    {
        GOSHOP
    }

    public class Context
    {
        public readonly StorePlatform platform;
        public string service_url;
        public string api_key;

        public Context(StorePlatform platform, bool flag)
        {
            this.platform = platform;
        }
    }
}
