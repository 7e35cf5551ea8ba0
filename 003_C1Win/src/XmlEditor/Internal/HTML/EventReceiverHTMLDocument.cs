/*
 * Subscribes one COM event sink to every element of an MSHTML document and re-raises selected
 * element events as .NET events. Connect stores the document and walks its all collection. For
 * each element it picks a connection point by tag name and advises this object on it. Add
 * re-subscribes a single element, and Disconnect or Dispose walk the collection again to unadvise.
 * Advise cookies are not kept, so unsubscribing enumerates the connections on each element's point
 * instead. Property changes from every element kind funnel into one event, while cut, copy and
 * paste each get their own event.
 */
using C1.Win.XmlEditor.Internal.HTML;
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal.HTML
{
	/// <summary>
	/// A helper class to attach events to HTML elements.
	/// Typically used for attaching events to the System.Windows.Forms.WebBrowser control.
	/// When an event has fired, the events are exposed by the EventReceiverHTML class via
	/// C#-esque event handlers.
	/// </summary>
	[ComVisible(true)]
	//The class handles all HTML element events
	public class EventReceiverHTMLDocument : HTMLElementEvents2,
		HTMLAnchorEvents2,
		HTMLAreaEvents2,
		HTMLButtonElementEvents2,
		HTMLControlElementEvents2,
		HTMLFormElementEvents2,
		HTMLImgEvents2,
		HTMLInputFileElementEvents2,
		HTMLInputImageEvents2,
		HTMLInputTextElementEvents2,
		HTMLLabelEvents2,
		HTMLMapEvents2,
		HTMLMarqueeElementEvents2,
		HTMLOptionButtonElementEvents2,
		HTMLScriptEvents2,
		HTMLSelectElementEvents2,
		HTMLTableEvents2,
		HTMLTextContainerEvents2,
		IDisposable
	{
		/// <summary>
		/// The MSHTML.IHTMLDocument2 this class is to receive events from
		/// </summary>
		IHTMLDocument2 m_HTMLDocument2;
		/// <summary>
		/// Set from the document passed to Connect by a cast, so it is null when that document does
		/// not also implement this interface.
		/// </summary>
		IHTMLDocument3 m_HTMLDocument3;

		public delegate void OnDocumentEventHandler(IHTMLEventObj pEvtObj);

		/// <summary>
		/// Raised for a property change on any connected element, whatever event interface the
		/// notification arrived through.
		/// </summary>
		public event OnDocumentEventHandler OnPropertyChange;
		public event OnDocumentEventHandler OnBeforeCut;
		public event OnDocumentEventHandler OnBeforeCopy;
		public event OnDocumentEventHandler OnBeforePaste;

		/// <summary>
		/// Connects to all HTML elements in the document
		/// </summary>
		/// <param name="document">The MSHTML.IHTMLDocument2 object to connect to</param>
		public void Connect(IHTMLDocument2 document)
		{
			// The document is kept so Disconnect can walk the same all collection later; it is not
			// cleared afterwards, so a second Disconnect walks the collection again.
			this.m_HTMLDocument2 = document;
			this.m_HTMLDocument3 = document as IHTMLDocument3;

			//Connect all HTML elements in the document!
			this.ConnectAll();
		}

		/// <summary>
		/// Disconnects from the document
		/// </summary>
		public void Disconnect()
		{
			// Before any Connect there is no document and nothing to undo.
			if (this.m_HTMLDocument2 == null)
			{
				return;
			}

			//Disconnect all elements in the collection
			IHTMLElementCollection col = m_HTMLDocument2.all as IHTMLElementCollection;

			foreach (IHTMLElement el in col)
			{
				this.DisconnectElement(el);
				Common.ReleaseComObject(el);
			}

			Common.ReleaseComObject(col);
		}

		/// <summary>
		/// Re-subscribes one element, for example one inserted after Connect ran. Disconnecting
		/// first removes any existing connections on its point, so the sink is not advised twice.
		/// Both steps swallow every exception, so an element that fails is left unconnected without
		/// notice.
		/// </summary>
		public void Add(IHTMLElement element)
		{
			try
			{
				DisconnectElement(element);
			}
			catch { }

			try
			{
				ConnectToHtmlElement(element);
			}
			catch { }
		}

		/// <summary>
		/// Connects to the elements in the document
		/// </summary>
		private void ConnectAll()
		{
			if (this.m_HTMLDocument2 == null)
			{
				return;
			}

			//To connect to all the elements, we have to access all.
			IHTMLElementCollection col = m_HTMLDocument2.all as IHTMLElementCollection;

			foreach (IHTMLElement element in col)
			{
				ConnectToHtmlElement(element);
				Common.ReleaseComObject(element);
			}

			Common.ReleaseComObject(col);
		}

		private void ConnectToHtmlElement(IHTMLElement element)
		{
			System.Runtime.InteropServices.ComTypes.IConnectionPoint ipCP = null;
			GetElementConnectionPoint(element, out ipCP);

			// A failed lookup, or a tag with no chosen interface (such as object, hr or input
			// types other than text, image and file), yields null and the element stays
			// unsubscribed.
			if (ipCP == null)
			{
				return;
			}
			int retVar = 0;
			// The returned cookie is discarded; DisconnectElement later finds connections by
			// enumerating them rather than by cookie.
			ipCP.Advise(this, out retVar);
		}

		/// <summary>
		/// Unadvises every connection on the element's connection point, not only ones made by this
		/// instance, because no record of its own cookies exists.
		/// </summary>
		public void DisconnectElement(IHTMLElement htmlElement)
		{
			if (htmlElement == null)
			{
				return;
			}
			System.Runtime.InteropServices.ComTypes.IConnectionPoint ipCP = null;

			GetElementConnectionPoint(htmlElement, out ipCP);

			if (ipCP == null)
			{
				return;
			}

			System.Runtime.InteropServices.ComTypes.IEnumConnections connect;
			ipCP.EnumConnections(out connect);

			if (connect != null)
			{
				// Connections are fetched one at a time into this single-slot array.
				System.Runtime.InteropServices.ComTypes.CONNECTDATA[] cd = new System.Runtime.InteropServices.ComTypes.CONNECTDATA[1];
				// A zero pointer, so Next does not report the fetched count and the loop relies on
				// its return code alone.
				IntPtr fetched = new IntPtr();
				int ret = connect.Next(1, cd, fetched);
				// Next returns 0 (S_OK) while it still delivers a connection and a nonzero code
				// once the enumeration is exhausted.
				while (ret == 0)
				{
					try
					{
						// A failing Unadvise is ignored so the remaining connections are still
						// tried.
						ipCP.Unadvise(cd[0].dwCookie);
					}
					catch
					{ }
					ret = connect.Next(1, cd, fetched);
				}
			}
		}

		/// <summary>
		/// GetElementConnectionPoint
		/// Gets a connection point for a HTML element.
		/// </summary>
		/// <param name="htmlElement">The element to get the connection point for</param>
		/// <param name="ipCP">The connection point on return</param>
		private void GetElementConnectionPoint(IHTMLElement htmlElement, out System.Runtime.InteropServices.ComTypes.IConnectionPoint ipCP)
		{
			// Null if the element is not a connection point container; the FindConnectionPoint
			// call below then throws, and the catch returns null.
			System.Runtime.InteropServices.ComTypes.IConnectionPointContainer ipCPC = htmlElement as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;

			// Lower-cased so tag comparisons ignore the case MSHTML reports; for example, TD
			// matches td.
			string tagName = htmlElement.tagName.ToLower();

			ipCP = null;

			try
			{
				// Each tag is matched to its most specific events interface; for example, body and
				// td both use the text-container interface.
				if (tagName == "body" || tagName == "td" || tagName == "th" || tagName == "textarea" || tagName == "caption" || tagName == "fieldset")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLTextContainerEvents2, out ipCP);
				}
				else if (tagName == "a")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLAnchorEvents2, out ipCP);
				}
				else if (tagName == "img")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLImgEvents2, out ipCP);
				}
				else if (tagName == "table")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLTableEvents2, out ipCP);
				}
				else if (tagName == "tr")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLControlElementEvents2, out ipCP);
				}
				else if (tagName == "area")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLAreaEvents2, out ipCP);
				}
				else if (tagName == "style")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLStyleElementEvents2, out ipCP);
				}
				else if (tagName == "select")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLSelectElementEvents2, out ipCP);
				}
				else if (tagName == "script")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLScriptEvents2, out ipCP);
				}
				else if (tagName == "marquee")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLMarqueeElementEvents2, out ipCP);
				}
				else if (tagName == "map")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLMapEvents2, out ipCP);
				}
				else if (tagName == "link")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLLinkElementEvents2, out ipCP);
				}
				else if (tagName == "label")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLLabelEvents2, out ipCP);
				}
				else if (tagName == "input")
				{
					IHTMLInputElement iHTMLInputElement = htmlElement as IHTMLInputElement;
					if (iHTMLInputElement == null)
					{
						return;
					}

					// The input type is compared exactly, so only text, image and file get a
					// connection point; any other type leaves ipCP null.
					if (iHTMLInputElement.type == "text")
					{
						ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLInputTextElementEvents2, out ipCP);
					}
					else if (iHTMLInputElement.type == "image")
					{
						ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLInputImageEvents2, out ipCP);
					}
					else if (iHTMLInputElement.type == "file")
					{
						ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLInputFileElementEvents2, out ipCP);
					}
				}
				else if (tagName == "frame")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLFrameSiteEvents2, out ipCP);
				}
				else if (tagName == "form")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLFormElementEvents2, out ipCP);
				}
				else if (tagName == "button")
				{
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLButtonElementEvents2, out ipCP);
				}
				else if (tagName == "object" || tagName == "hr")
				{
				}
				else
				{
					// Any tag not listed above falls back to the generic element events interface;
					// object and hr are excluded and stay null.
					ipCPC.FindConnectionPoint(ref Iid_Clsids.DIID_HTMLElementEvents2, out ipCP);
				}

			}
			catch
			{
				// Any failure in the lookup means no subscription rather than an error for the
				// caller.
				ipCP = null;
			}
		}

		void IDisposable.Dispose()
		{
			// Dispose only unadvises; the stored document references are not cleared.
			this.Disconnect();
		}

		void HTMLElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			// Forwards only when at least one handler is attached.
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}

		bool HTMLElementEvents2.onbeforecut(IHTMLEventObj pEvtObj)
		{
			// Every element is advised to this same sink, so a bubbling event would reach it again
			// from each ancestor; stopping the bubble raises OnBeforeCut only for the element
			// where the event fired.
			pEvtObj.CancelBubble = true;

			if (OnBeforeCut != null)
			{
				OnBeforeCut(pEvtObj);
			}

			// Returns true whatever subscribers do; they can affect the event only through
			// pEvtObj.
			return true;
		}

		bool HTMLElementEvents2.onbeforecopy(IHTMLEventObj pEvtObj)
		{
			// Bubbling is stopped for the same reason as in onbeforecut, so OnBeforeCopy fires
			// once and not again for each ancestor.
			pEvtObj.CancelBubble = true;

			if (OnBeforeCopy != null)
			{
				OnBeforeCopy(pEvtObj);
			}

			return true;
		}
		bool HTMLElementEvents2.onbeforepaste(IHTMLEventObj pEvtObj)
		{
			// As with cut and copy, stopping the bubble keeps ancestors from raising OnBeforePaste
			// a second time.
			pEvtObj.CancelBubble = true;

			if (OnBeforePaste != null)
			{
				OnBeforePaste(pEvtObj);
			}

			return true;
		}


		/// <summary>
		/// Each interface's onpropertychange below forwards to the one shared OnPropertyChange
		/// event, so subscribers need not know which element kind fired it.
		/// </summary>
		void HTMLImgEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}

		void HTMLAnchorEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}

		void HTMLTableEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}

		/// <summary>
		/// Reached for body, td, th, textarea, caption and fieldset, which all map to the
		/// text-container interface.
		/// </summary>
		void HTMLTextContainerEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLControlElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLMapEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLAreaEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLScriptEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLSelectElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLButtonElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLFormElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		/// <summary>
		/// Reached for input elements whose type is file.
		/// </summary>
		void HTMLInputFileElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		/// <summary>
		/// Reached for input elements whose type is image.
		/// </summary>
		void HTMLInputImageEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		/// <summary>
		/// Reached for input elements whose type is text.
		/// </summary>
		void HTMLInputTextElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLLabelEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLMarqueeElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
		void HTMLOptionButtonElementEvents2.onpropertychange(IHTMLEventObj pEvtObj)
		{
			if (OnPropertyChange != null)
			{
				OnPropertyChange(pEvtObj);
			}
		}
	}
}
