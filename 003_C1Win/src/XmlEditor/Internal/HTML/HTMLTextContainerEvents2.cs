/*
 * Dispatch-only sink for text-container events that binds only the property-change DispId; no
 * other event has a method here.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050F624-98B5-11CF-BB82-00AA00BDCE0B"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComVisible(true), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), ComImport]
	public interface HTMLTextContainerEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange(IHTMLEventObj pEvtObj);
	}
}
