/*
 * Dispatch-only sink for text-input element events that binds only the property-change DispId; no
 * other event has a method here.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050F618-98B5-11CF-BB82-00AA00BDCE0B"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport, ComVisible(true)]
	public interface HTMLInputTextElementEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange(IHTMLEventObj pEvtObj);
	}
}
