using System;
using System.Threading;
using Elredor.JalveZo;
using Elredor.NavegaDoc.BusinessRules;
using Xunit;
using Xunit.Abstractions;
namespace BusinessRules.Tests
{
    public class Scratch
    {
        readonly ITestOutputHelper o; public Scratch(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void Show()
        {
            new StatisticsTests();
            AppDomain.CurrentDomain.UnhandledException += (s, e) => o.WriteLine("UNHANDLED " + e.ExceptionObject);
            StadisticsBR stats = new StadisticsBR(null, new Session("MAQUINA-TEST"), Database.Parameters);
            try { o.WriteLine("r=" + stats.GenerateSendOCRStadistics("b", 3, "e", "p")); } catch (Exception e) { o.WriteLine(e.ToString()); }
            Thread.Sleep(3000);
            using (var c = new System.Net.WebClient()) o.WriteLine(c.DownloadString("http://127.0.0.1:8085/admin/stats"));
        }
    }
}
