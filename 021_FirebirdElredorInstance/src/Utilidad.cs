using System.Diagnostics;

namespace FirebirdElredorInstance {
    public class Utilidad {
        /// <summary>
        /// Starts the program hidden, with output redirected, and waits up to espera milliseconds
        /// (50 seconds unless given). Returns false if it could not start or was still running
        /// after the wait.
        /// </summary>
        public bool ExecProcess(string ejecutable, string parametros, int espera = 50000) {
            Process objproc = new Process();
            ProcessStartInfo objpsi = new ProcessStartInfo(ejecutable);
            objpsi.CreateNoWindow = true;
            objpsi.FileName = ejecutable;
            objpsi.Arguments = parametros;
            objpsi.WindowStyle = ProcessWindowStyle.Hidden;
            objpsi.UseShellExecute = false;
            objpsi.RedirectStandardOutput = true;
            objproc.StartInfo = objpsi;
            
            try {
                objproc.Start();
            } catch {
                return false;
            }
            objproc.WaitForExit(espera);
            return objproc.HasExited;
        }
    }
}
