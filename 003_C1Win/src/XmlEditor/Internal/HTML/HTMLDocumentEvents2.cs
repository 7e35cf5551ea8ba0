/*
 * Declares the late-bound COM event sink for document-level HTML events. The event source calls
 * IDispatch::Invoke with a DispId, the runtime finds the method carrying that DispId, and it
 * passes the event object in as an IHTMLEventObj interface pointer. Because the interface is
 * dispatch-only, method order and names play no part in binding: changing a DispId means that
 * event no longer reaches its method. The ids match members of HTMLEventDispIds, for example -600
 * is ID_ONCLICK and 1023 is ID_ONCONTEXTMENU.
 */
using System;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	/// <summary>
	/// ComImport with this Guid makes the runtime treat the interface as the existing COM interface
	/// with that id rather than a new managed one, so the Guid must stay unchanged. The TypeLibType
	/// flags only describe the interface and do not change how calls are dispatched.
	/// </summary>
	[Guid("3050f613-98b5-11cf-bb82-00aa00bdce0b"), ComVisible(true), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface HTMLDocumentEvents2
	{
		/// <summary>
		/// A handler with a bool result hands it back to the caller as a VARIANT_BOOL, so true
		/// arrives as -1 and false as 0. The void handlers return nothing.
		/// </summary>
		[DispId(-2147418102)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onhelp([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-600)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onclick([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-601)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool ondblclick([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-602)]
		void onkeydown([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-604)]
		void onkeyup([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-603)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onkeypress([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-605)]
		void onmousedown([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-606)]
		void onmousemove([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-607)]
		void onmouseup([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		/// <summary>
		/// The large negative DispIds and the small positive ones such as 1023 are equally plain
		/// ids. Only exact equality with the caller's id matters, not their size or sign.
		/// </summary>
		[DispId(-2147418103)]
		void onmouseout([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418104)]
		void onmouseover([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-609)]
		void onreadystatechange([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418108)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onbeforeupdate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418107)]
		void onafterupdate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418106)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onrowexit([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418105)]
		void onrowenter([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418101)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool ondragstart([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418100)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onselectstart([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418099)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onerrorupdate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1023)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool oncontextmenu([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1026)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onstop([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418080)]
		void onrowsdelete([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418079)]
		void onrowsinserted([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418078)]
		void oncellchange([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		/// <summary>
		/// This DispId, -2147418093, is the same as the onpropertychange id in every single-method
		/// sink interface in these files. A class implementing several of them can therefore
		/// satisfy all of them with one public onpropertychange method.
		/// </summary>
		[DispId(-2147418093)]
		void onpropertychange([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418098)]
		void ondatasetchanged([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418097)]
		void ondataavailable([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(-2147418096)]
		void ondatasetcomplete([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1027)]
		void onbeforeeditfocus([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1037)]
		void onselectionchange([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1036)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool oncontrolselect([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1033)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onmousewheel([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1048)]
		void onfocusin([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1049)]
		void onfocusout([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1044)]
		void onactivate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1045)]
		void ondeactivate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1047)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onbeforeactivate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

		[DispId(1034)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool onbeforedeactivate([In, MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);
	}
}
