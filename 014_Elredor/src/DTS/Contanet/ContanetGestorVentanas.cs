using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using DTS_Utils;
using System.Windows.Forms;
using System.Diagnostics;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Gestor de ventanas asociadas a conta.racó
    /// </summary>
    public class ContanetGestorVentanas
    {

        #region Atributos
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_SHOWWINDOW = 0x0040;

        private System.Timers.Timer _timer = new System.Timers.Timer();
        
        // EVENTOS
        public event EventHandler CambioVentana;
        private bool timerEnabled;

        /// <summary>
        /// Lista de ventanas visibles de conta.racó
        /// </summary>
        private List<IntPtr> _listaVentanasConta = new List<IntPtr>();

        /// <summary>
        /// Lista de ventanas visibles de conta.racó con coordenadas ajustadas
        /// </summary>
        private List<IntPtr> _listaVentanasContaAjustadas = new List<IntPtr>();

        #endregion

        #region Constructores
        public ContanetGestorVentanas()
        {
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Obtiene el id del proceso asociado a conta.racó
        /// </summary>
        public int GetMainProcessId()
        {
            System.Diagnostics.Process[] procesos = System.Diagnostics.Process.GetProcesses();

            foreach (System.Diagnostics.Process proceso in procesos)
            {
                // The process name is upper-cased before comparing, so the constant must be in
                // upper case. The first match wins, and 0 means the program is not running.
                if (proceso.ProcessName.ToUpper() == Constantes.MODULO_CONTANET)
                {
                    return proceso.Id;
                }
            }
            return 0;
        }

        /// <summary>
        /// Colocamos las ventanas de Contanet en el borde izquierdo de la pantalla
        /// </summary>
        public Rectangle EstablecerPosicionVentana()
        {
            // Para que no se produzca un evento de cambio de ventana, deshabilitamos el timer
            // Asignamos el evento para el cambio de ventana si no lo tenemos inicializado
            if (!timerEnabled)
            {
                _timer.Elapsed += new ElapsedEventHandler(MiTic);
                _timer.Interval = 1000; // En milisegundos
                _timer.Enabled = true;
                timerEnabled = true;
            }
            _timer.Enabled = false;

            Rectangle ventanaConta = new Rectangle(0,0,0,0);
            int idProceso = 0;
            if (GetContanetProcessId(out idProceso))
            {
                // Buscamos la resolucion del monitor primario de windows
                System.Drawing.Rectangle rectanguloMonitor = Screen.PrimaryScreen.WorkingArea;

                if (_listaVentanasConta.Count > 0)
                {
                    foreach (IntPtr ptrVentana in _listaVentanasConta)
                    {
                        // Each handle is moved only once, so the user can move it afterwards
                        // without it snapping back on the next tick. Handles are never removed
                        // from either list.
                        if (!_listaVentanasContaAjustadas.Contains(ptrVentana))
                        {
                            Rectangle rectVentanaActual = new Rectangle();
                            NativeMethods.GetWindowRect(ptrVentana, ref rectVentanaActual);

                            // X is set to 0 to place the window on the left edge. Its top is kept
                            // and its z-order is left unchanged.
                            NativeMethods.SetWindowPos(ptrVentana, 0, 0, rectVentanaActual.Top, rectVentanaActual.Width - rectVentanaActual.Left, rectVentanaActual.Height - rectVentanaActual.Top, SWP_NOZORDER | SWP_SHOWWINDOW);
                            _listaVentanasContaAjustadas.Add(ptrVentana);
                        }
                    }
                }
                else
                {
                    // The rectangle is only filled when no window of the program has been found
                    // yet. Example: with a working area of 1920x1040 it is (20, 20, 1900, 520). In
                    // every other case an empty rectangle is returned.
                    ventanaConta = new Rectangle(20, 20, rectanguloMonitor.Width - 20, rectanguloMonitor.Height / 2);
                }
            }

            _timer.Enabled = true;

            return ventanaConta;
        }

        /// <summary>
        /// Obtenemos el proceso de conta.racó
        /// </summary>
        private Process GetMainProcess()
        {
            System.Diagnostics.Process result = null;
            System.Diagnostics.Process[] procesos = System.Diagnostics.Process.GetProcesses();

            foreach (System.Diagnostics.Process proceso in procesos)
            {
                if (proceso.ProcessName.ToUpper() == Constantes.MODULO_CONTANET)
                {
                    result = proceso;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// This runs on a thread-pool thread of System.Timers.Timer, so CambioVentana is raised off
        /// the UI thread. Subscribers must marshal any control access themselves.
        /// </summary>
        private void MiTic(object sender, ElapsedEventArgs e)
        {
            // Para que no se dispare el evento muchas veces, deshabilitamos el EVENT del timer
            _timer.Enabled = false;

            EnumWindowsContaContaRacó();

            EstablecerPosicionVentana();

            if (CambioVentana != null)
                CambioVentana(null, new EventArgs());

            _timer.Enabled = true;
        }

        private bool GetContanetProcessId(out int processId)
        {
            processId = GetMainProcessId();
            return (processId != 0);
        }

        /// <summary>
        /// Busca las ventanas asociadas a conta.racó en su proceso
        /// y las añade a la lista de ventanas.
        /// </summary>
        private void EnumWindowsContaContaRacó()
        {
            System.Diagnostics.Process proceso = GetMainProcess();
            if (proceso != null)
            {
                foreach (ProcessThread hilo in proceso.Threads)
                {
                    NativeMethods.EnumThreadWindows((uint)hilo.Id, new NativeMethods.EnumThreadDelegate(EnumWindowsProc), IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Función de procesamiento de ventanas durante la enumeración de las ventanas
        /// de conta.racó
        /// </summary>
        private bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam)
        {
            // Class names longer than the buffer come back cut short and will not match either
            // constant.
            StringBuilder sbClass = new StringBuilder(100);
            NativeMethods.GetClassName(hWnd, sbClass, sbClass.Capacity);

            if (sbClass.ToString() == Constantes.CONTA_CONSULTAS_CLASS)
            {
                NativeMethods.WINDOWINFO m_WinInfo = new NativeMethods.WINDOWINFO();
                // GetWindowInfo requires cbSize to be set before the call.
                m_WinInfo.cbSize = (uint)Marshal.SizeOf(m_WinInfo);
                NativeMethods.GetWindowInfo(hWnd, ref m_WinInfo);

                // Only windows of this class whose style equals one of these exact values are
                // tracked. Any other style is ignored, so a window shown in another state is never
                // moved.
                if ((m_WinInfo.dwStyle == 382206080u || m_WinInfo.dwStyle == 516423808u || m_WinInfo.dwStyle == 382205952u
                    || m_WinInfo.dwStyle == 3824680936u || m_WinInfo.dwStyle == 382468096u || m_WinInfo.dwStyle == 348651648u) && !_listaVentanasConta.Contains(hWnd))
                    _listaVentanasConta.Add(hWnd);
            }
            else if (sbClass.ToString() == Constantes.CONTA_DOCUMENTO_EDICION_CLASS && !_listaVentanasConta.Contains(hWnd))
            {
                _listaVentanasConta.Add(hWnd);
           
            }

            // Returning true keeps the enumeration going through every window of the thread.
            return true;
        }

        #endregion
    }
}
