using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using Elredor.JalveZo;
using Elredor.NavegaDoc.BusinessRules;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>Usage statistics posted to the statistics service (the stubs/WebServices stand-in on 127.0.0.1:8085, set in App.config).</summary>
    public class StatisticsTests
    {
        const int Port = 8085;

        public StatisticsTests()
        {
            try
            {
                new TcpClient("127.0.0.1", Port).Close();
            }
            catch (SocketException)
            {
                new WebServices.Server(Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml")).Start();
            }
        }

        // Each check uses its own connection, so the statistics post never inherits one the server has closed.
        static int Received()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + "/admin/stats");
            request.KeepAlive = false;
            using (WebResponse response = request.GetResponse())
                return (int)XElement.Load(response.GetResponseStream()).Attribute("recibidas");
        }

        [Fact]
        public void SentOcrBatch_IsPostedToTheStatisticsService()
        {
            int before = Received();
            StadisticsBR stats = new StadisticsBR(null, new Session("MAQUINA-TEST"), Database.Parameters);

            Assert.True(stats.GenerateSendOCRStadistics(Guid.NewGuid().ToString(), 3, Guid.NewGuid().ToString(), Guid.NewGuid().ToString()));

            // The post runs on the thread pool; on a busy machine it can take a while.
            for (int i = 0; i < 300 && Received() == before; i++)
                Thread.Sleep(100);
            Assert.True(Received() > before);
        }
    }
}
