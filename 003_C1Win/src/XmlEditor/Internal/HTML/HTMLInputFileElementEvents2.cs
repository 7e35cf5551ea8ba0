/*
 * Dispatch-only sink for file-input element events that binds only the property-change DispId; no
 * other event has a method here.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050F61A-98B5-11CF-BB82-00AA00BDCE0B"), ComVisible(true), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
	public interface HTMLInputFileElementEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange(IHTMLEventObj pEvtObj);
	}
}
