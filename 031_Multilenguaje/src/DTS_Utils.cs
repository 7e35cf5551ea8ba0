using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DTS_Utils
{
    /// <summary>
    /// Utilidades comunes de los conectores DTS (CPlus, Alritra, Contanet, ContaSOL): rutas, procesos,
    /// cuentas y tipos de IVA.
    /// </summary>
    public static class Utils
    {
        public enum TiposIva
        {
            _IT0,
            _ITEX
        }

        // Tipos vigentes: IVA general, reducido y superreducido; 477 añade el recargo de equivalencia;
        // 4751 las retenciones de IRPF.
        public static readonly List<string> taxesList_iva = new List<string> { "21", "10", "4" };
        public static readonly List<string> taxesList_477 = new List<string> { "21", "10", "4", "5.2", "1.4", "0.5" };
        public static readonly List<string> taxesList_4751 = new List<string> { "15", "7", "19" };

        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[32768];
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        public static bool ExecProcess(string file_name, string arguments)
        {
            string error_message = string.Empty;
            return ExecProcess(file_name, arguments, true, false, ref error_message);
        }

        /// <summary>
        /// Lanza el proceso; si se espera, el resultado es su código de salida 0.
        /// </summary>
        public static bool ExecProcess(string file_name, string arguments, bool wait_for_exit, bool show_window, ref string error_message)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(file_name, arguments);
                info.UseShellExecute = false;
                info.CreateNoWindow = !show_window;
                info.WorkingDirectory = Path.GetDirectoryName(file_name);
                using (Process process = Process.Start(info))
                {
                    if (wait_for_exit && process != null)
                    {
                        process.WaitForExit();
                        return process.ExitCode == 0;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                error_message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Referencia del documento que entiende el programa contable: cuenta del cliente seguida de la
        /// referencia, cortada a la longitud máxima del campo.
        /// </summary>
        public static string GetUniversalDocumentReference(string customer_account, string document_reference, int max_length)
        {
            string reference = (customer_account ?? string.Empty).Trim() + (document_reference ?? string.Empty).Trim();
            return reference.Length > max_length ? reference.Substring(0, max_length) : reference;
        }

        public static bool IsCuentaCliente(string account)
        {
            return account != null && account.StartsWith("43");
        }

        public static bool IsCuentaProveedor(string account)
        {
            return account != null && (account.StartsWith("40") || account.StartsWith("41"));
        }

        /// <summary>
        /// Ruta local a ruta de NavegaDoc: una unidad de red mapeada se guarda con su ruta UNC.
        /// </summary>
        public static string TransformPhisicalFolderPathToNavegadocFolderPath(string path)
        {
            if (string.IsNullOrEmpty(path) || path.Length < 2 || path[1] != ':')
                return path;
            try
            {
                StringBuilder remote = new StringBuilder(512);
                int length = remote.Capacity;
                if (WNetGetConnection(path.Substring(0, 2), remote, ref length) == 0)
                    return remote.ToString().TrimEnd('\\') + path.Substring(2);
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }
            return path;
        }

        /// <summary>
        /// Ruta de NavegaDoc a ruta local: una ruta UNC se lleva a la unidad mapeada que la sirve.
        /// </summary>
        public static string TransformNavegadocFolderPathToPhisicalFolderPath(string path)
        {
            if (string.IsNullOrEmpty(path) || !path.StartsWith("\\\\"))
                return path;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType != DriveType.Network)
                    continue;
                string unc = TransformPhisicalFolderPathToNavegadocFolderPath(drive.Name.TrimEnd('\\'));
                if (unc.StartsWith("\\\\") && path.StartsWith(unc, StringComparison.OrdinalIgnoreCase))
                    return drive.Name.TrimEnd('\\') + path.Substring(unc.Length);
            }
            return path;
        }

        public static string TransformPhisicalFilePathToNavegadocFilePath(string path)
        {
            return TransformPhisicalFolderPathToNavegadocFolderPath(path);
        }

        public static string TransformNavegadocFilePathToPhisicalFilePath(string path)
        {
            return TransformNavegadocFolderPathToPhisicalFolderPath(path);
        }
    }

    /// <summary>
    /// Llamadas a user32 con las que los gestores de ventanas colocan las ventanas del programa contable.
    /// </summary>
    public static class NativeMethods
    {
        public delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWINFO
        {
            public uint cbSize;
            public Rectangle rcWindow;
            public Rectangle rcClient;
            public uint dwStyle;
            public uint dwExStyle;
            public uint dwWindowStatus;
            public uint cxWindowBorders;
            public uint cyWindowBorders;
            public ushort atomWindowType;
            public ushort wCreatorVersion;
        }

        // El RECT de Win32 (izquierda, arriba, derecha, abajo) queda en X, Y, Width, Height.
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref Rectangle rect);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [DllImport("user32.dll")]
        public static extern bool EnumThreadWindows(uint dwThreadId, EnumThreadDelegate lpfn, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll")]
        public static extern bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO pwi);
    }
}
