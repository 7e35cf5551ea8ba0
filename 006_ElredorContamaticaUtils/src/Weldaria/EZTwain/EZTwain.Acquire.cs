using System;
using System.Runtime.InteropServices;

namespace Weldaria.EZTwain
{
	// Declarations of the Eztwain3.dll functions that Scanner calls to open the default source,
	// set up the scan and acquire the pages into one multipage file.
	public abstract partial class EZTwain
	{
		/// <summary>
		/// Pixel type codes for SetPixelType: black and white, gray, colour.
		/// </summary>
		public const int TWPT_BW = 0;
		public const int TWPT_GRAY = 1;
		public const int TWPT_RGB = 2;

		/// <summary>
		/// Strings are passed to the DLL as ANSI, the DllImport default. Characters outside the
		/// current code page are lost.
		/// </summary>
		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetVendorKey")]
		public static extern void SetVendorKey(string vendorName, int key);

		/// <summary>
		/// Each bool is marshalled as a 4-byte Win32 BOOL, the DllImport default, in both
		/// directions.
		/// </summary>
		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_OpenDefaultSource")]
		public static extern bool OpenDefaultSource();

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_CloseSource")]
		public static extern bool CloseSource();

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SelectImageSource")]
		public static extern int SelectImageSource(IntPtr hwnd);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetHideUI")]
		public static extern void SetHideUI(bool hide);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetResolution")]
		public static extern bool SetResolution(double resolution);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetPixelType")]
		public static extern bool SetPixelType(int pixelType);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SelectFeeder")]
		public static extern bool SelectFeeder(bool feeder);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_EnableDuplex")]
		public static extern bool EnableDuplex(bool duplex);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetBlankPageMode")]
		public static extern bool SetBlankPageMode(int mode);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetAutoDeskew")]
		public static extern bool SetAutoDeskew(int mode);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetXferCount")]
		public static extern bool SetXferCount(int count);

		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetAutoScan")]
		public static extern bool SetAutoScan(bool autoScan);

		/// <summary>
		/// This call has no return value, so its failure cannot be detected here.
		/// </summary>
		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_SetMultiTransfer")]
		public static extern void SetMultiTransfer(bool multiTransfer);

		/// <summary>
		/// Acquires every page the source delivers into one multipage file; 0 on success.
		/// </summary>
		[DllImport("Eztwain3.dll", EntryPoint = "TWAIN_AcquireMultipageFile")]
		public static extern int AcquireMultipageFile(IntPtr hwndApp, string fileName);
	}
}
