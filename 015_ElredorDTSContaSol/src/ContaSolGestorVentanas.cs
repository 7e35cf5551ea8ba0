using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using DTS_Utils;

namespace Elredor.DTS.ContaSol
{
    /// <summary>
    /// Watches the external "Cobol" process about once a second and raises CambioVentana whenever
    /// its main window handle changes, placing that window on the left of the primary screen.
    /// </summary>
    public class ContaSolGestorVentanas
    {
		#region Properties
		private const int SWP_NOZORDER = 0x0004;
		private const int SWP_SHOWWINDOW = 0x0040;

		private EventHandler _wndChangeHandler;
        private IntPtr mainWindowHandle;
        private IntPtr mainChildWindowHandle;
		private System.Timers.Timer tmr = new System.Timers.Timer();
		private bool timerEnabled = false;
		#endregion

        public ContaSolGestorVentanas()
        {
        }

        #region Public Methods
        public event EventHandler CambioVentana
        {
			add
			{
				// Lock-free subscription: if another thread changes the delegate between the read
				// and the CompareExchange, the loop retries with the new value, so no subscriber
				// is lost.
				EventHandler handler = _wndChangeHandler;
				EventHandler assumed;
				do
				{
					assumed = handler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(assumed, value);
					handler = Interlocked.CompareExchange<EventHandler>(
					ref _wndChangeHandler, newHandler, assumed);
				}
				while ((object)handler != (object)assumed);
			}
			remove
			{
				EventHandler handler = _wndChangeHandler;
				EventHandler assumed;
				do
				{
					assumed = handler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(assumed, value);
					handler = Interlocked.CompareExchange<EventHandler>(
					ref _wndChangeHandler, newHandler, assumed);
				}
				while ((object)handler != (object)assumed);
			}
        }

		/// <summary>
		/// Returns the area the caller should use beside the external window; a 0x0 rectangle at
		/// the origin when the process is not running.
		/// </summary>
		public Rectangle EstablecerPosicionVentana()
		{
			// The flag makes sure the Elapsed handler is attached only once, however many times
			// this is called.
			if (!timerEnabled)
			{
				this.tmr.Elapsed += new ElapsedEventHandler(this.cambioVentanaPrincipal);
				this.tmr.Interval = 1000;
				this.tmr.Enabled = true;
				timerEnabled = true;
			}

			// Al modificar el tamaño de una ventana el proceso pierde su ventana principal, 
			// por lo que debe desasignarse el handler de la ventana
			tmr.Enabled = false;
			mainChildWindowHandle = IntPtr.Zero;
			Rectangle rectPosition = new Rectangle(0, 0, 0, 0);
			
			// Sólo si el proceso existe...
			if (ActiveProcessExists())
			{
				IntPtr wndHandle = MainWindowHandle();
				Rectangle wa = Screen.PrimaryScreen.WorkingArea;
				// Si se ha podido localizar la ventana principal del proceso, desplazar dicha ventana a derecha e izquierda...
				if (wndHandle != IntPtr.Zero)
				{	// ... pero limitando su tamaño para que la ventana no se extienda más allá.
					Rectangle rPrincipal = new Rectangle();
					int left = 0;
					// Obtener los datos actuales de la ventana principal
					DTS_Utils.NativeMethods.GetWindowRect(wndHandle, ref rPrincipal);
					// Width minus Left is used both here and as the new width below, so left is
					// where the external window ends after moving it to x = 0; e.g. Left 100,
					// Width 900 gives 800.
					left = rPrincipal.Width - rPrincipal.Left;
					// Mover la ventana principal al borde izquierdo de la pantalla
					DTS_Utils.NativeMethods.SetWindowPos(wndHandle, 0, 0, rPrincipal.Top, rPrincipal.Width - rPrincipal.Left, rPrincipal.Height - rPrincipal.Top,
					  SWP_NOZORDER | SWP_SHOWWINDOW);
					// Definir el rectángulo de dibujo de la ventana del proceso externo en función del trabajo de editar datos de 
					// la conversión que se porta a cabo en la aplicación
					int height = Convert.ToInt32((wa.Height / 6) * 5);
					// Starts 20 px right of the external window and runs to the right edge of the
					// working area; e.g. width 1920 and left 800 give X 820, width 1100.
					rectPosition = new Rectangle(left + 20, 20, wa.Width - left - 20, height);
				}
				else
				{	// Si no se ha localizado la ventana principal, definir el rectángulo de dibujo de la ventana del proceso externo
					// en función del trabajo de editar datos de la conversión que se porta a cabo en la aplicación
					rectPosition = new Rectangle(20, 20, wa.Width - 20, wa.Height / 2);
				}
			}
			// Re-enabled on every path, including when no process was found, so polling never
			// stops here.
			tmr.Enabled = true;
			mainChildWindowHandle = IntPtr.Zero;

			return rectPosition;
		}

		public int GetMainProcessId()
		{
			Process proc = FindActiveProcess();
			if (proc != null)
				return proc.Id;
			else
				return 0;
		}

        #endregion

        #region Private Methods
		/// <summary>
		/// Obtiene el identificador del proceso externo
		/// </summary>
		/// <returns>Identificador del proceso</returns>
		private Process FindActiveProcess()
		{
			// Only the first process with this name is used; with none, callers get null or 0.
			Process[] ps = Process.GetProcessesByName("Cobol");
			if (ps.Length <= 0)
				return null;

			// Sólo puede haber un proceso activo
			return ps[0];
		}

		/// <summary>
		/// Obtiene un valor booleano que indica si existe o no existe la ventana del proceso externo
		/// </summary>
		/// <returns>Valor booleano que indica si existe o no existe la ventana del proceso externo</returns>
		private bool ActiveProcessExists()
		{
			// 0 is taken as "not found".
			return GetMainProcessId() != 0;
		}

       	#region Event Handling Methods
		private void cambioVentanaPrincipal(object source, ElapsedEventArgs e)
		{
			// The timer is stopped while handling a tick so a slow reposition cannot overlap the
			// next tick.
			tmr.Enabled = false;
			mainChildWindowHandle = IntPtr.Zero;
			IntPtr wndHwnd = this.MainWindowHandle();

			// Fires only for a non-zero handle different from the last one; since the stored
			// handle starts at zero, the first window found also fires. Subscribers receive a null
			// sender.
			if (wndHwnd != IntPtr.Zero && wndHwnd != this.mainWindowHandle)
			{
				EstablecerPosicionVentana();
				if (this._wndChangeHandler != null)
					this._wndChangeHandler(null, new EventArgs());
			}
			// Stored even when zero, so a window that disappears and comes back raises the event
			// again.
			this.mainWindowHandle = wndHwnd;
			mainChildWindowHandle = IntPtr.Zero;
			tmr.Enabled = true;
		}
       	#endregion

		#region Window Searching Methods
		/// <summary>
		/// EnumChild writes its result into mainChildWindowHandle, so the last matching window
		/// across all threads wins; callers clear the field first so a stale handle is not
		/// returned.
		/// </summary>
		private IntPtr MainWindowHandle()
		{
			Process proc = FindActiveProcess();
			if(proc != null)
			{
				foreach (ProcessThread pt in proc.Threads)
				{
					DTS_Utils.NativeMethods.EnumThreadWindows((uint)pt.Id,
						new DTS_Utils.NativeMethods.EnumThreadDelegate(EnumChild),
						IntPtr.Zero);
				}
			}

			return mainChildWindowHandle;
		}

		private bool EnumChild(IntPtr hWnd, IntPtr lParam)
		{
			StringBuilder className = new StringBuilder(100);
			int nRet = DTS_Utils.NativeMethods.GetClassName(hWnd, className, className.Capacity);

			// Case-insensitive match on the whole class name.
			if (className.ToString().ToUpper() == "WINDOWSFORMS10.WINDOW.8.APPX")
			{	// Esta comprobación es necesaria por el comportamiento propio de la máquina virtual .NET,
				// que en determinados momentos lanza ventanas de clase "WindowsForms10.WINDOW..." y,
				// en realidad, son "caretakers" de la ventana principal sin las características apropiadas
				DTS_Utils.NativeMethods.WINDOWINFO info = new DTS_Utils.NativeMethods.WINDOWINFO();
				// GetWindowInfo requires cbSize to be set before the call.
				info.cbSize = (uint)Marshal.SizeOf(info);
				DTS_Utils.NativeMethods.GetWindowInfo(hWnd, ref info);
				// Only these two exact style values are accepted; any other window of this class
				// leaves the field unchanged.
				if (info.dwStyle == 0x16C80000U || info.dwStyle == 0x16C80080U)
					mainChildWindowHandle = hWnd;
			}
			// Returning true keeps the enumeration going over the remaining windows.
			return true;
		}
		#endregion
		#endregion
    }
}
