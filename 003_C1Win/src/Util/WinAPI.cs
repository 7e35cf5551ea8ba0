/*
 * Thin Win32 wrappers for locking window redraw, showing, positioning and raising windows, listing
 * a process's top-level windows, reading window text, joining the clipboard viewer chain and
 * moving scroll bars. WindowEnumerator hands its target process id, filter and result list to the
 * EnumWindows callback through instance fields. Each GetWindowsByProcessId call resets those
 * fields, and the results are complete when EnumWindows returns.
 */
using System;
using System.Security ;
using System.Runtime.InteropServices ;
using System.Text;
using System.Collections.Generic;

namespace C1.Win.Util
{
	/// <summary>
	/// Win32API の概要の説明です。
	/// </summary>
	internal class WinAPI
	{
		/// <summary>
		/// Returning true from the callback lets enumeration continue.
		/// </summary>
		private delegate bool EnumWindowsCallBack(int hWnd, int lParam);

        [DllImport("user32.dll", EntryPoint = "LockWindowUpdate", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
		private static extern int LockWindowUpdate(IntPtr hWnd);


		#region メソッド : LockWindow(IntPtr handle)
		/// <summary>
		/// Win32 allows only one locked window at a time, and the result of the call is ignored.
		/// </summary>
		public static void LockWindow(IntPtr handle)
		{
		    LockWindowUpdate(handle);
		}
		#endregion

		#region メソッド : UnlockWindow()
		public static void UnlockWindow()
		{
		    // Passing zero releases the current lock, whichever window holds it.
		    LockWindowUpdate(IntPtr.Zero);
		}
		#endregion

		/// <summary>
		/// The insert-after values used with SetWindowPos; -1 keeps a window above non-topmost
		/// ones.
		/// </summary>
		internal const int	HWND_TOP		= 0 ;
		internal const int	HWND_BOTTOM		= 1 ;
		internal const int	HWND_TOPMOST	= -1 ;
		internal const int	HWND_NOTOPMOST	= -2 ;
		internal const uint	SWP_NOSIZE		= 0x0001 ;
		internal const uint	SWP_NOMOVE		= 0x0002 ;
		internal const uint	SWP_SHOWWINDOW	= 0x0040 ;

		internal const int WM_VSCROLL = 0x115;
		internal const int WM_HSCROLL = 0x114;
        /// <summary>
        /// The clipboard viewer messages a window registered with SetClipboardViewer receives.
        /// </summary>
        internal const int WM_DRAWCLIPBOARD = 776;
        internal const int WM_CHANGECBCHAIN = 781;

		// ShowWindowコマンドをRestoreにする
		internal const int SW_RESTORE = 9 ;

		[DllImport("user32.dll", EntryPoint="SetForegroundWindow")]
		internal static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="ShowWindow")]
		internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll", EntryPoint="ShowWindowAsync")]
		internal static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

		[DllImport("user32.dll", EntryPoint="SetWindowPos")]
		internal static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, 
			uint uFlags);		

		#region WindowEnumerator
        internal class WindowEnumerator
        {
            List<int> _handles;
            int _currentProcesID;
            bool _visibleOnly = false;

            #region getWindowsByProcessID(IntPtr hWnd) メソッド
            /// <summary>
            /// Finds the process that owns hWnd, then lists that process's windows.
            /// </summary>
            public int[] GetWindowsByProcessId(IntPtr hWnd, bool visibleOnly)
            {
                int processID = 0;
                WinAPI.GetWindowThreadProcessId(hWnd.ToInt32(), out processID);
                return GetWindowsByProcessId(processID, visibleOnly);
            }
            #endregion

            #region ProcessIDによる WindowsのrCtrlを取得
            public int[] GetWindowsByProcessId(int id, bool visibleOnly)
            {
                _currentProcesID = id;
                _handles = new List<int>();
                _visibleOnly = visibleOnly;

                // EnumWindows visits only top-level windows and calls AddCallback synchronously,
                // so _handles is complete when it returns.
                WinAPI.EnumWindows(new WinAPI.EnumWindowsCallBack(this.AddCallback), 0);
                return _handles.ToArray();
            }
            #endregion

            #region AddCallback メソッド
            bool AddCallback(int hWnd, int lParam)
            {
                // The initial value is overwritten by the out parameter.
                int pid = 1;
                WinAPI.GetWindowThreadProcessId(hWnd, out pid);
                if (pid == _currentProcesID)
                {
                    if (_visibleOnly)
                    {
                        if (WinAPI.IsWindowVisible(hWnd))
                        {
                            _handles.Add(hWnd);
                        }
                    }
                    else
                    {
                        _handles.Add(hWnd);
                    }

                }
                // Always true, so every top-level window is visited.
                return true;
            }
            #endregion

        }

        [DllImport("user32", EntryPoint = "EnumWindows")]
        private static extern int EnumWindows(EnumWindowsCallBack callback, int lParam);

        [DllImport("user32", EntryPoint = "GetWindowThreadProcessId")]
        private static extern int GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);

        [DllImport("user32", EntryPoint = "GetWindowText")]
        private static extern int GetWindowText(int hWnd, StringBuilder text, int nMaxCount);

        [DllImport("user32", EntryPoint = "IsWindowVisible")]
        private static extern bool IsWindowVisible(int hWnd);
		#endregion

		#region GetWindowText(IntPtr hWnd)
		public static string GetWindowText(int hWnd)
		{  
			StringBuilder buff = new StringBuilder(255);  
			// nMaxCount includes the terminating null, so titles longer than 254 chars are cut
			// off.
			GetWindowText(hWnd, buff, 255);        
			return buff.ToString();
		}
		#endregion

		#region SetClipboardViewer(IntPtr hWnd)
        /// <summary>
        /// Returns the next viewer in the chain. The window must pass that handle to
        /// ChangeClipboardChain when it leaves, and forward clipboard messages to it.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetClipboardViewer")]
        internal static extern IntPtr SetClipboardViewer(IntPtr hWnd);
		#endregion

		#region ChangeClipboardChain(IntPtr hWnd, IntPtr hWndNext)
		[DllImport("user32", EntryPoint = "ChangeClipboardChain")]
		internal static extern int ChangeClipboardChain(IntPtr hWnd,IntPtr hWndNext);
		#endregion

		#region SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32", EntryPoint = "SendMessage", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		internal static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
		#endregion

		#region enum ScrollBarCommands
		/// <summary>
		/// The vertical and horizontal names share codes, since the message (WM_VSCROLL or
		/// WM_HSCROLL) carries the direction.
		/// </summary>
		internal enum ScrollBarCommands
		{
			SB_LINEUP             = 0,
			SB_LINELEFT           = 0,
			SB_LINEDOWN           = 1,
			SB_LINERIGHT          = 1,
			SB_PAGEUP             = 2,
			SB_PAGELEFT           = 2,
			SB_PAGEDOWN           = 3,
			SB_PAGERIGHT          = 3,
			SB_THUMBPOSITION      = 4,
			SB_THUMBTRACK         = 5,
			SB_TOP                = 6,
			SB_LEFT               = 6,
			SB_BOTTOM             = 7,
			SB_RIGHT              = 7,
			SB_ENDSCROLL          = 8
		}
		#endregion

		#region enum ScrollBarDirection
		internal enum ScrollBarDirection
		{
			SB_HORZ = 0,
			SB_VERT = 1,
			SB_CTL = 2,
			SB_BOTH = 3
		}
		#endregion

		#region SetScrollPos(IntPtr hWnd,int nBar,int nPos,bool bRedraw)
		/// <summary>
		/// This moves only the thumb; the window is not sent a scroll message, so its contents do
		/// not move.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SetScrollPos")]
		internal static extern int SetScrollPos(IntPtr hWnd,int nBar,int nPos,bool bRedraw);
		#endregion

		#region GetScrollPos(IntPtr hWnd, int nBar)
		[DllImport("user32.dll", EntryPoint="GetScrollPos", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		internal static extern int GetScrollPos(IntPtr hWnd, int nBar);
		#endregion
	}
}
