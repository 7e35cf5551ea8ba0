using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	/// <summary>
	/// Command group, service and event interface ids the editor hands to MSHTML. The fields are not
	/// read-only because the interop calls take them by reference.
	/// </summary>
	internal static class Iid_Clsids
	{
		public static Guid Guid_MSHTML = new Guid("DE4BA900-59CA-11CF-9592-444553540000");
		public static Guid IID_IHTMLEditServices = new Guid("3050f663-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid SID_SHTMLEditServices = IID_IHTMLEditServices;
		public static Guid IID_IHTMLEditHost = new Guid("3050f6a0-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid SID_SHTMLEditHost = IID_IHTMLEditHost;

		public static Guid DIID_HTMLAnchorEvents2 = new Guid("3050f610-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLAreaEvents2 = new Guid("3050f611-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLControlElementEvents2 = new Guid("3050f612-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLStyleElementEvents2 = new Guid("3050f615-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLButtonElementEvents2 = new Guid("3050f617-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLFrameSiteEvents2 = new Guid("3050f7ff-98b5-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLLinkElementEvents2 = new Guid("3050f3cc-98b6-11cf-bb82-00aa00bdce0b");
		public static Guid DIID_HTMLElementEvents2 = typeof(HTMLElementEvents2).GUID;
		public static Guid DIID_HTMLFormElementEvents2 = typeof(HTMLFormElementEvents2).GUID;
		public static Guid DIID_HTMLImgEvents2 = typeof(HTMLImgEvents2).GUID;
		public static Guid DIID_HTMLInputFileElementEvents2 = typeof(HTMLInputFileElementEvents2).GUID;
		public static Guid DIID_HTMLInputImageEvents2 = typeof(HTMLInputImageEvents2).GUID;
		public static Guid DIID_HTMLInputTextElementEvents2 = typeof(HTMLInputTextElementEvents2).GUID;
		public static Guid DIID_HTMLLabelEvents2 = typeof(HTMLLabelEvents2).GUID;
		public static Guid DIID_HTMLMapEvents2 = typeof(HTMLMapEvents2).GUID;
		public static Guid DIID_HTMLMarqueeElementEvents2 = typeof(HTMLMarqueeElementEvents2).GUID;
		public static Guid DIID_HTMLScriptEvents2 = typeof(HTMLScriptEvents2).GUID;
		public static Guid DIID_HTMLSelectElementEvents2 = typeof(HTMLSelectElementEvents2).GUID;
		public static Guid DIID_HTMLTableEvents2 = typeof(HTMLTableEvents2).GUID;
		public static Guid DIID_HTMLTextContainerEvents2 = typeof(HTMLTextContainerEvents2).GUID;
	}

	internal static class WinApis
	{
		[DllImport("ole32.dll")]
		public static extern int CreateBindCtx(uint reserved, out System.Runtime.InteropServices.ComTypes.IBindCtx ppbc);

		[DllImport("user32.dll")]
		public static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

		[DllImport("user32.dll")]
		public static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

		[DllImport("user32.dll")]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>Horizontal dots per inch of the screen.</summary>
		public static int GetDPI()
		{
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
			{
				return (int)g.DpiX;
			}
		}
	}
}
