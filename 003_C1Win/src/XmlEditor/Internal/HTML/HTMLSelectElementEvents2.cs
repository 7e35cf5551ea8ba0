/*
 * Dispatch-only sink for select element events that binds only the property-change DispId; its
 * argument is explicitly marshaled as an interface.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050f622-98b5-11cf-bb82-00aa00bdce0b"), ComVisible(true), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface HTMLSelectElementEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange([MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);
	}
}
