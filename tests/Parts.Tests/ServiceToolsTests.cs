/*
 * Runs service helpers as real processes, so it needs Unix tools such as true, sh, chmod and mono.
 * Utilidad.ExecProcess must report a program that ran and one that cannot start. The
 * FirebirdElredorInstance exe must exit with 0 on /stop. FBElredor.OnStart must return while its
 * server process keeps running. LorviTec must refuse an unknown service. In ThirdPartybridgeTests,
 * IsCallerThirdParty runs in a fresh AppDomain and must follow the presence of
 * config/AppSettings.xml, and ThirdPartyAsyncInvoker must report a failing job.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace Parts.Tests
{
    public class ServiceToolsTests
    {
        [Fact]
        public void ExecProcess_reports_a_finished_program_and_one_that_cannot_start()
        {
            var u = new FirebirdElredorInstance.Utilidad();
            // "true" exits at once with success. A missing program has to give false, because an
            // exception escaping here would fail the test.
            Assert.True(u.ExecProcess("true", ""));
            Assert.False(u.ExecProcess("no-such-program-here", ""));
        }

        [Fact]
        public void FirebirdElredorInstance_stop_ends_normally()
        {
            string exe = typeof(FirebirdElredorInstance.FBElredor).Assembly.Location;
            // The exe runs as its own process under mono, so its entry point handles /stop. The
            // quotes keep a path with spaces intact.
            using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" /stop") { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        [Fact]
        public void FirebirdElredorInstance_start_returns_while_the_server_runs()
        {
            // A server that keeps running for 15 seconds.
            string server = Path.Combine(Path.GetTempPath(), "fbserver-" + Guid.NewGuid().ToString("N"));
            // The script only sleeps, so it outlives the 10-second bound checked below.
            File.WriteAllText(server, "#!/bin/sh\nsleep 15\n");
            System.Diagnostics.Process.Start("chmod", "+x " + server).WaitForExit();
            var service = new FirebirdElredorInstance.FBElredor();
            // The private processPath is overwritten, so OnStart launches the script.
            typeof(FirebirdElredorInstance.FBElredor).GetField("processPath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, server);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            typeof(FirebirdElredorInstance.FBElredor).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { new string[0] });
            // Finishing under 10 seconds shows that OnStart did not wait for the 15-second
            // process.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "OnStart took " + watch.Elapsed);
            File.Delete(server);
        }

        // LorviTec's Program is internal to its exe.
        private static MethodInfo LorviTec(string name)
        {
            // NonPublic is included so that non-public methods of Program are found as well.
            return Assembly.Load("LorviTec").GetType("LorviTec.Program")
                .GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        }

        [Fact]
        public void LorviTec_reports_a_service_it_cannot_control_as_not_done()
        {
            // Both calls must return false for a service name that does not exist.
            Assert.False((bool)LorviTec("StartService").Invoke(null, new object[] { "nosuchservice" }));
            Assert.False((bool)LorviTec("StopService").Invoke(null, new object[] { "nosuchservice" }));
        }
    }

    public class ThirdPartybridgeTests
    {
        // Runs IsCallerThirdParty in a domain whose base folder ends with a separator, as a program's does.
        private static bool IsCallerThirdPartyIn(string baseDir)
        {
            // Each call gets a new domain whose base folder ends with exactly one separator.
            var setup = new AppDomainSetup { ApplicationBase = baseDir + Path.DirectorySeparatorChar };
            AppDomain domain = AppDomain.CreateDomain("bridge", null, setup);
            try
            {
                // The delegate cannot return a value across domains, so Ask leaves its answer in
                // the domain's "answer" slot.
                domain.DoCallBack(Ask);
                return (bool)domain.GetData("answer");
            }
            finally
            {
                // The domain is unloaded even when Ask throws.
                AppDomain.Unload(domain);
            }
        }

        private static void Ask()
        {
            AppDomain.CurrentDomain.SetData("answer", Elredor.ThirdPartybridge.ThirdPartybridge.IsCallerThirdParty());
        }

        [Fact]
        public void A_failing_job_is_reported_finished_where_its_log_cannot_be_written()
        {
            // The log goes to a temp folder beside the program, which the tests' folder lacks.
            Assert.False(Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp")));
            var invoker = new Elredor.ThirdPartybridge.ThirdPartyAsyncInvoker();
            // The job finishes on another thread, so the test waits on this event for up to 10
            // seconds.
            var finished = new System.Threading.ManualResetEvent(false);
            Exception error = null;
            invoker.ProcessFinish += args => { error = args.Error; finished.Set(); };

            // The job throws at once, and the handler must receive that same exception as Error.
            invoker.Invoke(() => { throw new InvalidOperationException("job failed"); }, "job", null);

            Assert.True(finished.WaitOne(10000));
            Assert.IsType<InvalidOperationException>(error);
        }

        [Fact]
        public void IsCallerThirdParty_follows_config_AppSettings_when_there_is_no_InteropPS()
        {
            // Trailing separators are trimmed so that IsCallerThirdPartyIn adds exactly one.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string file = Path.Combine(baseDir, "config", "AppSettings.xml");
            // Starts with no file: the answer must then be false, and GetCuentaCliente must return
            // an empty string.
            if (File.Exists(file)) File.Delete(file);
            Assert.False(IsCallerThirdPartyIn(baseDir));
            Assert.Equal(string.Empty, Elredor.ThirdPartybridge.ThirdPartybridge.GetCuentaCliente());
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // An empty AppSettings root is enough for the answer to become true.
            File.WriteAllText(file, "<AppSettings/>");
            try
            {
                Assert.True(IsCallerThirdPartyIn(baseDir));
            }
            finally
            {
                // Removed in the finally, so later tests start without the file.
                File.Delete(file);
            }
        }
    }
}
