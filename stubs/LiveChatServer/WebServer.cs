/*
 * Stand-in for the LiveChat server's web site, which is not part of this repository: it hosts the
 * two SOAP web services that the client calls, LiveChatService.asmx under the web root that the TCP
 * side hands out and LiveChat.asmx under /LiveChatCP/ on the same host and port, both served from
 * the store. It listens on the web root's host only (127.0.0.1 by default).
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace LiveChat.Server
{
    public class WebServer
    {
        private List<ServiceHost> hosts = new List<ServiceHost>();
        private Store store;
        private Uri root;

        /// <summary>
        /// webRoot: the URL of the web root, e.g. http://127.0.0.1:8081/livechat/.
        /// </summary>
        public WebServer(Store store, string webRoot)
        {
            this.store = store;
            root = new Uri(webRoot.TrimEnd('/') + "/");
        }

        public void Start()
        {
            Open(new LiveChatService(store), typeof(LiveChatServiceSoap), new Uri(root, "LiveChatService.asmx"));
            Open(new LiveChatWS(store), typeof(LiveChatWSSoap), new Uri(root, "/LiveChatCP/LiveChat.asmx"));
        }

        public void Stop()
        {
            foreach (ServiceHost host in hosts)
            {
                host.Close();
            }
        }

        /// <summary>
        /// SOAP 1.1 over HTTP with the limits of the client's LiveChatServiceSoap binding; Exact keeps
        /// the listener on the address's host instead of every interface.
        /// </summary>
        private void Open(object service, Type contract, Uri address)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.HostNameComparisonMode = HostNameComparisonMode.Exact;
            binding.MaxReceivedMessageSize = 67108864;
            binding.ReaderQuotas.MaxStringContentLength = 67108864;
            binding.ReaderQuotas.MaxArrayLength = 67108864;
            ServiceHost host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, binding, address);
            host.Open();
            hosts.Add(host);
            Console.WriteLine("web service at {0}", address);
        }
    }
}
