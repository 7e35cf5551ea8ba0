/*
 * Declares a managed proxy for a creatable, licensed COM control. None of its methods has a
 * managed body, so the runtime forwards each call to the underlying COM object and matches it by
 * the dispatch id in its DispId attribute. Many calls take a window handle as a 32-bit int, and
 * most return an int. Because of PreserveSig, that int reaches the caller unchanged instead of
 * being turned into an exception. Events come from the _DFiScnEvents source interface named in
 * ComSourceInterfaces, and the class also implements _DFiScnEvents_Event to expose them.
 */
namespace FiScnLib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [ComImport, Guid("383DF553-B568-4E66-99C6-8ABBEE951537"), ClassInterface(ClassInterfaceType.None), ComSourceInterfaces("FiScnLib._DFiScnEvents\0\0"), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FLicensed | TypeLibTypeFlags.FControl)]
    public partial class FiScnClass : _DFiScn, FiScn, _DFiScnEvents_Event {
        /// <summary>
        /// ScannerAvailable is the only call here that returns bool. The hWnd argument is an
        /// OLE_HANDLE carried as int, so a caller holding a window handle narrows it to int before
        /// passing it.
        /// </summary>
        [DispId(0x23), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern bool ScannerAvailable([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        [DispId(0x24), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern int OpenScanner([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        [DispId(0x25), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern int CloseScanner([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig, DispId(0x26)]
        public virtual extern int SelectSource([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x27)]
        public virtual extern int StartScan([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        /// <summary>
        /// 40 decimal equals 0x28, so the dispatch ids from ScannerAvailable through CallEEPROMTool
        /// run without a gap from 0x23 to 0x29.
        /// </summary>
        [DispId(40), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern int SetupDataSourceProperties([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        [DispId(0x29), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern int CallEEPROMTool([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x2d)]
        public virtual extern int ClearPage([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        /// <summary>
        /// SetCapability takes the capability code, the item type and the value as plain scalars.
        /// The int value is passed by value, so the control cannot write anything back through it.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x35)]
        public virtual extern int SetCapability(short nCap, short nItemType, int lItemValue);
        /// <summary>
        /// GetCapability returns its value through lpItemValue, which is marshaled by reference. C#
        /// requires the variable to be assigned before the call, and the caller reads it
        /// afterwards. The int return value is separate from that output.
        /// </summary>
        [DispId(0x36), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern int GetCapability(short nCap, short nMsg, short nItemType, ref int lpItemValue);
        [PreserveSig, DispId(0x51), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int GetSIpcTemplateCount();
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x52)]
        public virtual extern int GetSIpcTemplateSelect();
        [DispId(0x53), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int SetSIpcTemplateSelect(int nSIpcTemlate);
        /// <summary>
        /// The name comes back as a BSTR, which the marshaler converts to a managed string and
        /// frees. The index is passed to the control unchanged.
        /// </summary>
        [PreserveSig, DispId(0x54), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetSIpcTemplateName(int nSIpcTemplate);
        [DispId(0x58), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int CancelScan();
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x59)]
        public virtual extern int StartMonitor([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        /// <summary>
        /// 90 is 0x5a, which places StopMonitor between StartMonitor at 0x59 and
        /// GetScannerButtonStatus at 0x5b.
        /// </summary>
        [DispId(90), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int StopMonitor([ComAliasName("stdole.OLE_HANDLE")] int hWnd);
        /// <summary>
        /// Both values are written back through ref parameters, so a single call yields the button
        /// and function pair together.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x5b)]
        public virtual extern int GetScannerButtonStatus(ref int lpButtonValue, ref int lpFunctionValue);
        /// <summary>
        /// The TWAIN template members mirror the SIpc template members above under their own
        /// dispatch ids. Count, selection and names each take a separate call.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(0x61)]
        public virtual extern int GetTWAINTemplateCount();
        [DispId(0x62), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int GetTWAINTemplateSelect();
        [PreserveSig, DispId(0x63), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        public virtual extern int SetTWAINTemplateSelect(int nSIpcTemlate);
        [PreserveSig, DispId(100), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetTWAINTemplateName(int nSIpcTemplate);
        /// <summary>
        /// -552 is the standard dispatch id that COM reserves for showing a control's About box.
        /// This method returns nothing.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(-552)]
        public virtual extern void AboutBox();
    }
}
