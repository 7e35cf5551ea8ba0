using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Elredor.UpdateManager
{
    /// <summary>
    /// Arranque de procesos y espera a que se cierren los que se van a actualizar.
    /// </summary>
    public static class ProcessHelper
    {
        private static int SEGUNDOS_ESPERA_CIERRE = 60;

        public static bool ExecProcess(string file_name, string arguments, bool wait_for_exit, bool show_window)
        {
            string return_value = string.Empty;
            return ExecProcess(file_name, arguments, wait_for_exit, show_window, false, ref return_value);
        }

        /// <summary>
        /// Con elevate se pide al sistema que lo ejecute como administrador; al esperar se devuelve
        /// la salida del proceso en return_value.
        /// </summary>
        public static bool ExecProcess(string file_name, string arguments, bool wait_for_exit, bool show_window, bool elevate, ref string return_value)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(file_name, arguments);
                info.CreateNoWindow = !show_window;
                info.WindowStyle = show_window ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
                info.UseShellExecute = elevate;
                if (elevate)
                {
                    info.Verb = "runas";
                }
                info.RedirectStandardOutput = wait_for_exit && !elevate;
                using (Process process = Process.Start(info))
                {
                    if (wait_for_exit && process != null)
                    {
                        if (info.RedirectStandardOutput)
                        {
                            return_value = process.StandardOutput.ReadToEnd();
                        }
                        process.WaitForExit();
                        return process.ExitCode == 0;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return_value = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Espera a que terminen los procesos de ese ejecutable (salvo el propio); false si siguen
        /// abiertos pasado el tiempo de espera.
        /// </summary>
        public static bool IsClosedProcess(string process_name)
        {
            string name = Path.GetFileNameWithoutExtension(process_name);
            int own_id = Process.GetCurrentProcess().Id;
            for (int i = 0; i < SEGUNDOS_ESPERA_CIERRE; i++)
            {
                bool open = false;
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    open = open || process.Id != own_id;
                    process.Dispose();
                }
                if (!open)
                {
                    return true;
                }
                Thread.Sleep(1000);
            }
            return false;
        }
    }
}
