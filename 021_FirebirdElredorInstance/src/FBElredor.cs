/*
 * Runs as a Windows service that keeps a Firebird server, fbserver.exe under Firebird\bin next to
 * this assembly, running while the service runs. The constructor fixes that path. OnStart kills
 * any leftover copy from it and launches a new one without waiting. OnStop, OnShutdown and
 * disposal kill it again, matching both the process name and the full path.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;

namespace FirebirdElredorInstance {
    public class FBElredor : ServiceBase {
        private System.ComponentModel.IContainer components = null;
        private string processPath;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.CanShutdown = true;            
            this.ServiceName = "Firebird - Elredor Instance";
        }
        /// <summary>
        /// Builds processPath from the assembly's folder, keeping the trailing backslash. For
        /// C:\Svc\Elredor.exe, lastIndex is the last backslash, the substring is C:\Svc\ and the
        /// result is C:\Svc\Firebird\bin\fbserver.exe.
        /// </summary>
        public FBElredor() {
            String CurrentAssPath = System.Reflection.Assembly.GetAssembly(this.GetType()).Location;
            int lastIndex = CurrentAssPath.LastIndexOf("\\");
            string DirInstalazione = CurrentAssPath.Substring(0, lastIndex + 1);
            string FirebirdBinDirectory = DirInstalazione + "Firebird\\bin";
            processPath = FirebirdBinDirectory + "\\fbserver.exe";
            InitializeComponent();
            this.Disposed += new EventHandler(FBElredor_Disposed);
        }

        /// <summary>
        /// Recomputes the constructor's path and kills the server, so disposing the service object
        /// also stops it.
        /// </summary>
        private void FBElredor_Disposed(object sender, EventArgs e) {
            String CurrentAssPath = System.Reflection.Assembly.GetAssembly(this.GetType()).Location;
            int lastIndex = CurrentAssPath.LastIndexOf("\\");
            string DirInstalazione = CurrentAssPath.Substring(0, lastIndex + 1);
            string FirebirdBinDirectory = DirInstalazione + "Firebird\\bin";
            processPath = FirebirdBinDirectory + "\\fbserver.exe";
            KillProcess("fbserver", processPath);
        }

        protected override void OnStart(string[] args) {
            // Any fbserver already running from this path is killed first, so only the newly
            // started copy remains.
            KillProcess("fbserver", processPath);
            Utilidad u = new Utilidad();
            // The server runs until the service stops, so it is started without waiting for it.
            u.ExecProcess(processPath, @"-a -n", 0);
            base.OnStart(args);
        }

        /// <summary>
        /// CanShutdown is set, so Windows calls this on system shutdown, and routing it through
        /// OnStop kills the server there too.
        /// </summary>
        protected override void OnShutdown() {
            OnStop();
            base.OnShutdown();
        }

        protected override void OnStop() {
            KillProcess("fbserver", processPath);
            base.OnStop();
        }

        /// <summary>
        /// Compares name and full executable path case-insensitively, so an fbserver from another
        /// folder is left alone. Returns true on a match even if Kill failed. If reading MainModule
        /// throws for some process, the outer catch ends the whole scan and returns what was found
        /// so far.
        /// </summary>
        public bool KillProcess(string processName, string processPath) {
            bool result = false;
            try {
                Process[] processlist = Process.GetProcessesByName(processName);
                foreach (Process process in processlist) {
                    if (process.ProcessName.ToUpper() == processName.ToUpper() && process.MainModule.FileName.ToUpper() == processPath.ToUpper()) {
                        try {
                            process.Kill();
                        } catch { }
                        result = true;
                    }
                }
            } catch { }
            return result;
        }
        /// <summary>
        /// Kills every other process with this name whatever its path, never the calling one.
        /// Returns true if any was found.
        /// </summary>
        public bool KillProcess(string processName) {
            bool result = false;
            Process[] processlist = Process.GetProcessesByName(processName);
            foreach (Process process in processlist) {
                if (process.Id == Process.GetCurrentProcess().Id)
                    continue;
                try {
                    process.Kill();
                } catch { }
                result = true;
            }
            return result;
        }
        private bool ExistProcess(string processPath) {
            foreach (Process p in System.Diagnostics.Process.GetProcesses()) {
                if (p.MainModule.FileName == processPath)
                    return true;
            }
            return false;
        }
    }
}
