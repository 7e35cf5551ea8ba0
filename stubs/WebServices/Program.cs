// Stand-in for the web services the suite calls over HTTP (JalveZo session/balance/users,
// Lanrato permissions, licence server, updates, statistics): a loopback console server.
using System;
using System.IO;
using System.Threading;

namespace WebServices
{
    public static class Program
    {
        /// <summary>WebServices.exe [port] [data.xml]: serves http://127.0.0.1:port/ until killed.</summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : Server.DefaultPort;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            Server server = new Server(port, data);
            server.Start();
            Console.WriteLine("WebServices listening on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
