/*
 * Starts one in-process web server on port 8097, serving data.xml from the test base directory,
 * before BaseUrl first reads the field. BaseUrl then gives the server's address.
 */
using System;
using System.IO;

namespace Sync.Tests
{
    /// <summary>The tests' own stand-in server on 127.0.0.1:8097, started once.</summary>
    public static class StandIn
    {
        public const int Port = 8097;
        private static readonly object started = Start();

        private static object Start()
        {
            WebServices.Server server = new WebServices.Server(Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));
            server.Start();
            return server;
        }

        public static string BaseUrl { get { return started == null ? null : "http://127.0.0.1:" + Port + "/"; } }
    }
}
