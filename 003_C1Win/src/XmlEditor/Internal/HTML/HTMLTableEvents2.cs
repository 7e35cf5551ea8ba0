/*
 * Dispatch-only sink for table events that binds only the property-change DispId; this interface
 * declares no method for any other event.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050F623-98B5-11CF-BB82-00AA00BDCE0B"), ComVisible(true), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport]
	public interface HTMLTableEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange(IHTMLEventObj pEvtObj);
	}
}
