using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Elredor.UpdateManager;
using Microsoft.CSharp;
using Xunit;

namespace Sync.Tests
{
    public class UpdaterTests : IDisposable
    {
        private Updater updater;

        /// <summary>
        /// An Updater holds its day's log open for its life (the program makes one per process);
        /// the next test's Updater opens the same log.
        /// </summary>
        public void Dispose()
        {
            // The log stream is a private field, so it is read by reflection and closed here.
            if (updater != null)
                ((FileStream)typeof(Updater).GetField("log_file", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(updater)).Close();
        }

        /// <summary>An Updater for this test assembly (product version 1.0.0.100) under the given product name.</summary>
        private Updater Create(string product, out CheckUpdateData[] last, out AutoResetEvent changed)
        {
            Assert.NotNull(StandIn.BaseUrl);
            string assembly = typeof(UpdaterTests).Assembly.Location;
            // A download left by an earlier test would be offered as ready to install.
            string temporal = Path.Combine(Path.GetDirectoryName(assembly), ".TmpUpd");
            if (Directory.Exists(temporal))
                Directory.Delete(temporal, true);
            updater = new Updater(assembly, product, FileVersionInfo.GetVersionInfo(assembly));
            // Lambdas cannot capture out parameters, so the handler writes into a one-slot array
            // and signals an event, and both are handed out through the out parameters.
            CheckUpdateData[] data = new CheckUpdateData[1];
            AutoResetEvent signal = new AutoResetEvent(false);
            // Only errors and the found and downloaded steps are recorded, so each wait ends on
            // one of those steps. AutoResetEvent clears itself on each wake, so a later WaitOne
            // needs a new signal.
            updater.UpdateDataChanged += (s, e) => { if (e.Error || e.CurrentCheckStatus == CheckStatus.NewVersionFound || e.CurrentCheckStatus == CheckStatus.NewVersionDownloaded) { data[0] = e; signal.Set(); } };
            last = data;
            changed = signal;
            return updater;
        }

        [Theory]
        [InlineData("ACTUAL", ProductStatus.UpToDate)]
        [InlineData("PENDIENTE", ProductStatus.UpdateAvailable)]
        [InlineData("OBLIGATORIA", ProductStatus.UpdateRequired)]
        public void CheckForNewVersions_ReportsTheServersStatus(string product, ProductStatus expected)
        {
            CheckUpdateData[] last;
            AutoResetEvent changed;
            Updater updater = Create(product, out last, out changed);

            updater.CheckForNewVersions();

            Assert.True(changed.WaitOne(20000));
            Assert.False(last[0].Error);
            Assert.Equal(CheckStatus.NewVersionFound, last[0].CurrentCheckStatus);
            Assert.Equal(expected, last[0].CurrentProductStatus);
            Assert.Equal("1.0.0.10", last[0].VersionInstalada);
        }

        [Fact]
        public void CheckForNewVersions_TakesAProductVersionShorterThanEightCharacters()
        {
            Assert.NotNull(StandIn.BaseUrl);
            string program = Path.Combine(Path.GetTempPath(), "short-" + Guid.NewGuid().ToString("N") + ".exe");
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = program },
                "[assembly: System.Reflection.AssemblyInformationalVersion(\"1.0.0.1\")] class P { static void Main() { } }");
            Assert.Empty(built.Errors);
            updater = new Updater(program, "ACTUAL", FileVersionInfo.GetVersionInfo(program));
            CheckUpdateData last = null;
            AutoResetEvent changed = new AutoResetEvent(false);
            updater.UpdateDataChanged += (s, e) => { if (e.Error || e.CurrentCheckStatus == CheckStatus.NewVersionFound) { last = e; changed.Set(); } };

            updater.CheckForNewVersions();

            Assert.True(changed.WaitOne(20000));
            Assert.False(last.Error);
            Assert.Equal(ProductStatus.UpToDate, last.CurrentProductStatus);
            Assert.Equal("1.0.0.1", last.VersionInstalada);
            File.Delete(program);
        }

        /// <summary>A second instance (the elevated relaunch, Update.exe) opens the day's log while the first holds it.</summary>
        [Fact]
        public void A_second_Updater_opens_the_log_that_the_first_holds()
        {
            CheckUpdateData[] last;
            AutoResetEvent changed;
            Create("ACTUAL", out last, out changed);
            string assembly = typeof(UpdaterTests).Assembly.Location;

            // This Updater is built while the first still holds the day's log, and the check is
            // that construction succeeds. Its stream is closed here because Dispose closes only
            // the one stored in the field.
            Updater second = new Updater(assembly, "ACTUAL", FileVersionInfo.GetVersionInfo(assembly));

            ((FileStream)typeof(Updater).GetField("log_file", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(second)).Close();
        }

        [Fact]
        public void DownloadNewVersion_ChecksTheMd5AndLeavesTheVersionReadyToInstall()
        {
            CheckUpdateData[] last;
            AutoResetEvent changed;
            Updater updater = Create("PENDIENTE", out last, out changed);
            updater.CheckForNewVersions();
            Assert.True(changed.WaitOne(20000));
            // Nothing has been downloaded yet, because Create cleared the .TmpUpd folder.
            Assert.False(updater.IsThereAVersionReadyToInstall());

            Assert.True(updater.DownloadNewVersion());

            // The found signal was already consumed above, so this wait ends only on the
            // downloaded step or an error.
            Assert.True(changed.WaitOne(20000));
            Assert.False(last[0].Error);
            Assert.Equal(CheckStatus.NewVersionDownloaded, last[0].CurrentCheckStatus);
            Assert.Equal("9.0.0.0", last[0].Version);
            Assert.True(updater.IsThereAVersionReadyToInstall());
        }

        /// <summary>
        /// Update.exe as the updater starts it: the new version is downloaded from the stand-in, its
        /// package run from the program's .TmpUpd folder and the program started again. One small
        /// program stands for both; each run leaves a file "ran" in its own folder.
        /// </summary>
        [Fact]
        public void UpdateExe_InstallsTheNewVersionAndStartsTheProgramAgain()
        {
            Assert.NotNull(StandIn.BaseUrl);
            string folder = Path.Combine(Path.GetTempPath(), "update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string program = Path.Combine(folder, "INSTALAR.exe");
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = program },
                "[assembly: System.Reflection.AssemblyInformationalVersion(\"1.0.0.100\")] class P { static void Main() { System.IO.File.WriteAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, \"ran\"), \"\"); } }");
            Assert.Empty(built.Errors);
            File.Copy(program, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files", "INSTALAR_9.0.0.0.exe"), true);
            string installed = Path.Combine(folder, ".TmpUpd", "ran");
            string restarted = Path.Combine(folder, "ran");

            // Update.exe gets the product name and the program path as its arguments.
            Process update = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update.exe"), "INSTALAR " + program) { UseShellExecute = false });

            Assert.True(update.WaitForExit(60000));
            // After Update.exe exits, the test checks up to 100 times, 200 ms apart (20 seconds in
            // all), because the restarted program may not have written its file yet.
            for (int i = 0; i < 100 && !(File.Exists(installed) && File.Exists(restarted)); i++)
                Thread.Sleep(200);
            Assert.True(File.Exists(installed));
            Assert.True(File.Exists(restarted));
            // After installation, the update data file in .TmpUpd must be gone.
            Assert.False(File.Exists(Path.Combine(folder, ".TmpUpd", "update.dat.xml")));
            Directory.Delete(folder, true);
        }
    }
}
