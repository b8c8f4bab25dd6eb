// Stand-in for ASP.NET SignalR (its package needs Owin packages that no registry serves): a hub
// context whose clients record each call in the host's log instead of pushing it to a browser.
using System.Dynamic;
using Newtonsoft.Json;
using SecondOpinion;

namespace Microsoft.AspNet.SignalR
{
    public static class GlobalHost
    {
        public static readonly ConnectionManager ConnectionManager = new ConnectionManager();
    }

    public class ConnectionManager
    {
        public IHubContext GetHubContext<T>()
        {
            return new HubContext(new HubClients(typeof(T).Name));
        }
    }

    public interface IHubContext
    {
        HubClients Clients { get; }
    }

    internal class HubContext : IHubContext
    {
        public HubContext(HubClients clients)
        {
            Clients = clients;
        }

        public HubClients Clients { get; private set; }
    }

    public class HubClients
    {
        private readonly string _Hub;

        public HubClients(string hub)
        {
            _Hub = hub;
        }

        public dynamic All { get { return new ClientProxy(_Hub + " All"); } }

        public dynamic Client(string connectionId)
        {
            return new ClientProxy(_Hub + " Client(" + connectionId + ")");
        }
    }

    /// <summary>Records each method called on it as "SignalR hub clients.method([arguments])".</summary>
    internal class ClientProxy : DynamicObject
    {
        private readonly string _Clients;

        public ClientProxy(string clients)
        {
            _Clients = clients;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            SecondOpinionBus.Instance.Log.Info("SignalR " + _Clients + "." + binder.Name + "(" + JsonConvert.SerializeObject(args) + ")");
            result = null;
            return true;
        }
    }
}
