/*
 * Dispatch-only sink for option-button element events that binds only the property-change DispId;
 * no other event has a method here.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	[Guid("3050F619-98B5-11CF-BB82-00AA00BDCE0B"), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComImport, ComVisible(true)]
	public interface HTMLOptionButtonElementEvents2
	{
		[DispId(-2147418093)]
		void onpropertychange(IHTMLEventObj pEvtObj);
	}
}
