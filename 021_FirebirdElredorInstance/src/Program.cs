/*
 * Either manages the service registration or runs the service. With /install, /uninstall or /stop
 * as the first argument, matched case-insensitively, it drives NET and SC through Utilidad and
 * returns; each call waits up to 50 seconds. Otherwise it hands the FBElredor instance to the
 * service control manager.
 */
using System;
using System.ServiceProcess;
using System.Reflection;
using FirebirdElredorInstance;
using Microsoft.Win32;


namespace FirebirdElredorInstance {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args) {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new FBElredor() 
			};
            String CurrentAssPath = System.Reflection.Assembly.GetAssembly(ServicesToRun[0].GetType()).Location;
            int lastIndex = CurrentAssPath.LastIndexOf("\\");
            // Folder of this executable with its trailing backslash, used to locate both the
            // service binary and the Firebird server.
            string DirInstalazione = CurrentAssPath.Substring(0, lastIndex + 1);

            #region gestione utilita'
            
            //INSTALL SERVICE
            if (args.Length != 0 && args[0].ToLower() == "/install") {
                Utilidad u = new Utilidad();
                // Stopping and deleting first lets install run over an existing registration; the
                // results of ExecProcess are not checked, so failures here are ignored.
                u.ExecProcess("NET", "STOP \"Firebird Server - Elredor\"");
                u.ExecProcess("SC", "DELETE \"Firebird Server - Elredor\"");
                // SC needs a space after binpath= and start=. The escaped quotes give binpath=
                // "\"C:\Svc\FirebirdElredorInstance.exe\"", so a path with spaces stays one
                // argument.
                u.ExecProcess("SC", "CREATE \"Firebird Server - Elredor\" binpath= \"\\\"" + DirInstalazione + "FirebirdElredorInstance.exe\\\"\" start= auto");
                u.ExecProcess("NET", "START \"Firebird Server - Elredor\"");
                return;
            }
            //UNINSTALL SERVICE
            if (args.Length != 0 && args[0].ToLower() == "/uninstall") {
                Utilidad u = new Utilidad();
                u.ExecProcess("NET", "STOP \"Firebird Server - Elredor\"");
                u.ExecProcess("SC", "DELETE \"Firebird Server - Elredor\"");

                FBElredor fb = new FBElredor();
                // Kills any fbserver from this install, then every other running copy of this
                // program; the one-argument overload skips the current process.
                fb.KillProcess("fbserver", DirInstalazione + "Firebird\\bin\\fbserver.exe");
                fb.KillProcess(System.IO.Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName));
                return;
            }

            //STOP SERVICE
            if (args.Length != 0 && args[0].ToLower() == "/stop") {
                Utilidad u = new Utilidad();
                u.ExecProcess("NET", "STOP \"Firebird Server - Elredor\"");

                FBElredor fb = new FBElredor();
                fb.KillProcess("fbserver", DirInstalazione + "Firebird\\bin\\fbserver.exe");
                fb.KillProcess(System.IO.Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName));
                return;
            } 
            #endregion

            #region start service
            // Blocks while the service control manager calls OnStart, OnStop and OnShutdown.
            ServiceBase.Run(ServicesToRun);
            #endregion
        }
        /// <summary>
        /// Deletes the service's key and subkeys under HKLM\SYSTEM\CurrentControlSet\Services.
        /// Returns false if the Services key cannot be opened for writing or if the deletion
        /// throws.
        /// </summary>
        private static bool DeleteRegistryKeyService() {
            try {
                string RegistryRefService = "SYSTEM\\CurrentControlSet\\Services";
                using (RegistryKey Services = Registry.LocalMachine.OpenSubKey(RegistryRefService, true)) {
                    if (Services != null) {
                        Services.DeleteSubKeyTree("Firebird Server - Elredor");
                        return true;
                    }
                }
            } catch { }
            return false;
        }
    }
}
