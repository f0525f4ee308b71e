// Stand-in for the application server behind IKSoProcuWCF, another program that can't be had here.
// It hosts AppServerService on net.tcp (security None, a service instance per session) until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KSoProcuBD.ServiceReference;

namespace AppServer
{
    public static class Program
    {
        public static ServiceHost Open(string address)
        {
            var host = new ServiceHost(typeof(AppServerService));
            host.AddServiceEndpoint(typeof(IKSoProcuWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "net.tcp://localhost:8523/KSoProcu";
            Open(address);
            Console.WriteLine("Listening on " + address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
