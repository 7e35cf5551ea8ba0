/*
 * Watches the first running process that matches the mono-user or the multi-user process name,
 * moves each of its detected windows to x = 5 at its current top, and raises CambioVentana once
 * per timer tick. The first call to EstablecerPosicionVentana wires and starts a one-second timer.
 * Each tick collects the process's windows into _listaIdsVentana, positions the new ones, notifies
 * subscribers and restarts the timer. Two handle lists carry state between ticks: the handles
 * found and the handles already moved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Timers;
using DTS_Utils;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Elredor.DTS.CPlus
{
    public class CPlusGestorVentanas
    {
        private System.Timers.Timer _timer = new System.Timers.Timer();
        /// <summary>
        /// Filled by EnumThreadWndProc; handles are only ever added, never removed.
        /// </summary>
        private List<IntPtr> _listaIdsVentana = new List<IntPtr>();
        /// <summary>
        /// Handles already moved; checking it keeps a window from being moved again on later ticks.
        /// </summary>
        private List<IntPtr> _listaIdsVentanaPosicionadas = new List<IntPtr>();
        private EventHandler _cambioVentana = null;
        /// <summary>
        /// Guards the Elapsed subscription; without it, every call would attach one more handler.
        /// </summary>
        private bool timerCreado = false;

        #region Constructor
        public CPlusGestorVentanas()
        {
        }
        #endregion

        public event EventHandler CambioVentana
        {
            // Compare-and-swap loop: if another thread replaced _cambioVentana after it was read,
            // CompareExchange returns that newer delegate, which differs from assumed, so the
            // combine is redone on it.
            add
            {
                EventHandler handler;
                handler = _cambioVentana;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler new_handler = (EventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _cambioVentana, new_handler, assumed);
                }
                while (!object.ReferenceEquals(handler, assumed));
            }
            remove
            {
                EventHandler handler;
                handler = _cambioVentana;
                EventHandler assumed;
                do
                {
                    assumed = handler;
                    EventHandler new_handler = (EventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _cambioVentana, new_handler, assumed);
                }
                while (!object.ReferenceEquals(handler, assumed));
            }
        }

        /// <summary>
        /// Returns 0 when no matching process runs; ExistenVentanas treats 0 as absent.
        /// </summary>
        public int GetMainProcessId()
        {
            Process p = TraerProcessId();
            if (p != null)
            {
                return (p.Id);
            }
            return 0;
        }
        /// <summary>
        /// Coloca en el borde izquierdo de la pantalla las ventanas detectadas del proceso de contaplus
        /// y devuelve una dimensión propuesta cuando no hay ventanas detectadas
        /// </summary>
        public Rectangle EstablecerPosicionVentana()
        {
            if (!timerCreado)
            {
                _timer.Elapsed += _timer_Elapsed;
                _timer.Interval = 1000;
                _timer.Enabled=true;
                timerCreado = true;
            }
            // The timer is paused while windows are positioned and enabled again before returning.
            _timer.Enabled = false;
            Rectangle rec = new Rectangle(0, 0, 0, 0);
            if (ExistenVentanas())
            {
                Rectangle rc = Screen.PrimaryScreen.WorkingArea;
                // The result stays empty unless the process runs but no window has been collected
                // yet; a 1920×1040 working area then gives (20, 20, 1900, 520).
                if (_listaIdsVentana.Count > 0)
                {
                    foreach (IntPtr hEventWnd in this._listaIdsVentana)
                    {
                        if (!this._listaIdsVentanaPosicionadas.Contains(hEventWnd))
                        {
                            Rectangle rect = new Rectangle();
                            NativeMethods.GetWindowRect(hEventWnd, ref rect);
                            // Width − Left and Height − Top give the window size when the call
                            // fills the struct in the Win32 RECT order left, top, right, bottom;
                            // only the horizontal position changes.
                            IntPtr result = NativeMethods.SetWindowPos(hEventWnd, 0, 5, rect.Top, rect.Width - rect.Left, rect.Height - rect.Top, 68);

                            bool res = (result != IntPtr.Zero);
                            // If SetWindowPos returns zero, MoveWindow is tried; only a successful
                            // move records the handle, so a failed window is retried on the next
                            // tick.
                            if (!res)
                            {
                                res = NativeMethods.MoveWindow(hEventWnd, 5, rect.Top, rect.Width - rect.Left, rect.Height - rect.Top, true);
                            }
                            if (res)
                            {
                                this._listaIdsVentanaPosicionadas.Add(hEventWnd);
                            }

                        }
                    }
                }
                else
                {
                    rec = new Rectangle(20, 20, rc.Width - 20, rc.Height / 2);
                }
            }
            _timer.Enabled = true;
            
            return rec;
        }

        #region métodos privados
        /// <summary>
        /// Si existen varias instancias de contaplus ejecutándose cogemos la primera disponible
        /// no comprobamos que nuestro proceso se haya ejecutado por completo pues en este caso 
        /// no tenemos electo en la transferencia que estamos realizando
        /// </summary>
        private Process TraerProcessId()
        {
            // The mono-user process name is checked first; the multi-user name is tried only when
            // none is found.
            Process[] proceso = Process.GetProcessesByName(CPlusResources.NombreProcesoMonousuario);
            if (proceso.Length > 0)
            {
                return proceso[0];
            }
            proceso = Process.GetProcessesByName(CPlusResources.NombreProcesoMultiusuario);
            if (proceso.Length > 0)
            {
                return proceso[0];
            }
            return null;
        }
        private void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabled during the work so that a slow enumeration does not overlap the next tick.
            _timer.Enabled = false;

            LimpiarListaVentanasExistentes();
            EstablecerPosicionVentana();
            if (_cambioVentana != null)
            {
                _cambioVentana(null, new EventArgs() );
            }
            _timer.Enabled = true;
        }
        bool ExistenVentanas()
        {
            int iid = GetMainProcessId();
            if (iid == 0) return false;
            return true;
        }

        private void LimpiarListaVentanasExistentes()
        {
            Process p = TraerProcessId();
            if (p != null)
            {
                foreach (ProcessThread pt in p.Threads)
                {

                    // Windows are enumerated per thread of the process; EnumThreadWndProc decides
                    // which handles to keep.
                    NativeMethods.EnumThreadWindows((uint)pt.Id, this.EnumThreadWndProc, IntPtr.Zero);
                }
            }
        }
        private bool EnumThreadWndProc(IntPtr hWnd, IntPtr lParam)
        {
            StringBuilder sbClass = new StringBuilder(100);
            NativeMethods.GetClassName(hWnd, sbClass, sbClass.Capacity);
            // Windows of class "Window" are kept only when their style equals the fixed value
            // below; splash-class windows are kept whatever their style.
            if (sbClass.ToString() == "Window")
            {
                NativeMethods.WINDOWINFO winfo_1 = new NativeMethods.WINDOWINFO();
                winfo_1.cbSize = (UInt32)Marshal.SizeOf(winfo_1);
                NativeMethods.GetWindowInfo(hWnd, ref winfo_1);
                if (winfo_1.dwStyle == (UInt32)382206080 && !this._listaIdsVentana.Contains(hWnd))
                {
                    this._listaIdsVentana.Add(hWnd);
                }
            }
            else if (sbClass.ToString() == "CinciSplashWClass")
            {
                if (!this._listaIdsVentana.Contains(hWnd))
                {
                    this._listaIdsVentana.Add(hWnd);
                }
            }
            // Returning true lets the enumeration continue to the thread's remaining windows.
            return true;
        }

    }
    #endregion
}
