/*
 * Dispatch-only sink for script events that binds only the property-change DispId; its argument is
 * marked [In] and marshaled explicitly as an interface.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050f621-98b5-11cf-bb82-00aa00bdce0b"), ComVisible(true), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface HTMLScriptEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);
	}
}
