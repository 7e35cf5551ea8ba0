/*
 * Declares managed views of a COM control: its dispatch interface, its event source interface, and
 * one delegate per event. Calls on _DFiScn are routed by DispId through IDispatch. PreserveSig
 * hands each native return value straight to the caller instead of turning it into an exception.
 * The runtime supplies every method body, since the interface is ComImport and its members are
 * InternalCall.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace FiScnLib
{
	[TypeLibType(((short)4112))]
	[Guid("383DF551-B568-4E66-99C6-8ABBEE951537")]
	[ComImport()]
	[InterfaceType(((short)2))]
	public partial interface _DFiScn
	{
		/// <summary>
		/// Each hWnd parameter carries a window handle typed as OLE_HANDLE and marshaled as a
		/// 32-bit int.
		/// </summary>
		[DispId(35)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool ScannerAvailable([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(36)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int OpenScanner([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(37)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int CloseScanner([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(38)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int SelectSource([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(39)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int StartScan([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(40)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int SetupDataSourceProperties([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(41)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int CallEEPROMTool([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(45)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int ClearPage([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(53)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int SetCapability(short nCap, short nItemType, int lItemValue);
		
		/// <summary>
		/// The capability value comes back through lpItemValue, so the caller reads it after the
		/// call; the int return is the control's own status, not an HRESULT.
		/// </summary>
		[DispId(54)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetCapability(short nCap, short nMsg, short nItemType, ref int lpItemValue);
		
		[DispId(81)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetSIpcTemplateCount();
		
		[DispId(82)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetSIpcTemplateSelect();
		
		[DispId(83)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int SetSIpcTemplateSelect(int nSIpcTemlate);
		
		/// <summary>
		/// The result is marshaled as a BSTR and converted to a managed string; the index is passed
		/// through unchecked here, as in the TWAIN variant.
		/// </summary>
		[DispId(84)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetSIpcTemplateName(int nSIpcTemplate);
		
		[DispId(88)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int CancelScan();
		
		[DispId(89)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int StartMonitor([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		[DispId(90)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int StopMonitor([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
		
		/// <summary>
		/// Both values are written back through the ref parameters rather than returned.
		/// </summary>
		[DispId(91)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetScannerButtonStatus(ref int lpButtonValue, ref int lpFunctionValue);
		
		[DispId(97)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetTWAINTemplateCount();
		
		[DispId(98)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int GetTWAINTemplateSelect();
		
		[DispId(99)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		int SetTWAINTemplateSelect(int nSIpcTemlate);
		
		[DispId(100)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetTWAINTemplateName(int nSIpcTemplate);
		
		/// <summary>
		/// -552 is the standard OLE dispatch ID for an about box.
		/// </summary>
		[DispId(-552)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void AboutBox();
	}
	
	/// <summary>
	/// TypeLibType 4096 is FDispatchable alone, so unlike _DFiScn this interface is not hidden;
	/// each event arrives through IDispatch.Invoke with the DispId shown.
	/// </summary>
	[Guid("383DF552-B568-4E66-99C6-8ABBEE951537")]
	[ComImport()]
	[InterfaceType(((short)2))]
	[TypeLibType(((short)4096))]
	public interface _DFiScnEvents
	{
		[DispId(1)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ScanToDib([ComAliasName("stdole.OLE_HANDLE")] int hDib);
		
		/// <summary>
		/// A handler must take these seven arguments in this order and with these types, matching
		/// the delegate below.
		/// </summary>
		[DispId(2)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ScanToRaw(short Resolution, int ImageWidth, int ImageLength, short BitPerPixel, short CompressionType, int Size, [ComAliasName("stdole.OLE_HANDLE")] int hRaw);
		
		[DispId(3)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void DetectJobSeparator();
		
		[DispId(4)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void NegotiateCapabilities();
		
		[DispId(5)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ScanToFile(int ScanCount, [MarshalAs(UnmanagedType.BStr)] string FileName);
		
		[DispId(6)]
		[PreserveSig()]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void BeforeScan();
	}
	
	/// <summary>
	/// Each of the six delegates mirrors one event of _DFiScnEvents with identical parameters and
	/// marshaling; ComVisible(false) keeps them from being exposed to COM.
	/// </summary>
	[ComVisible(false)]
	public delegate void _DFiScnEvents_ScanToDibEventHandler([ComAliasName("stdole.OLE_HANDLE")] int hDib);
	
	[ComVisible(false)]
	public delegate void _DFiScnEvents_ScanToRawEventHandler(short Resolution, int ImageWidth, int ImageLength, short BitPerPixel, short CompressionType, int Size, [ComAliasName("stdole.OLE_HANDLE")] int hRaw);
	
	[ComVisible(false)]
	public delegate void _DFiScnEvents_DetectJobSeparatorEventHandler();
	
	[ComVisible(false)]
	public delegate void _DFiScnEvents_NegotiateCapabilitiesEventHandler();
	
	[ComVisible(false)]
	public delegate void _DFiScnEvents_ScanToFileEventHandler(int ScanCount, [MarshalAs(UnmanagedType.BStr)] string FileName);
	
	[ComVisible(false)]
	public delegate void _DFiScnEvents_BeforeScanEventHandler();
}
