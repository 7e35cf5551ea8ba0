/*
 * Queues XmlDocument change events and later replays them onto the live MSHTML document, matching
 * XML and HTML elements by their ID attribute. Add turns each event into a NodeAction in a shared
 * list. Apply first runs prepareElements, whose passes run in a fixed order: drop stale entries,
 * fold attribute edits into element edits, reduce each ID to its net action, drop edits inside
 * changed ancestors, sort, merge adjacent inserts and lift table parts to their containers. Then
 * updateElements writes each surviving action into HTML inside one undo unit and restores caret
 * and selection. The passes mark entries with NeedToProcess instead of removing them; only
 * RemoveFrom shortens the list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Xml;
using C1.Win.XmlEditor.Internal.HTML;
using System.Web;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace C1.Win.XmlEditor.Internal
{
	internal class XmlChangedElements
	{

		/// <summary>
		/// One recorded change: the target node, the kind of action, and derived properties that
		/// tell updateElements which HTML element to anchor on, which range to replace and what
		/// HTML to write.
		/// </summary>
		private class NodeAction
		{
			/// <summary>
			/// Value of the Const.IDs.ID attribute on the owning element; used as the lookup key in
			/// HTML for every action except element inserts.
			/// </summary>
			public string ID;
			public XmlNodeChangedAction Action;
			public bool IsAttribute;
			public XmlNode Node;
			/// <summary>
			/// Cleared by the prepare passes to disable an entry; disabled entries stay in the list
			/// and are skipped by later passes and by updateElements.
			/// </summary>
			public bool NeedToProcess;
			/// <summary>
			/// True when the element name is in StandardHeadXHTMLElements; such inserts skip
			/// grouping and solid-node lifting and are written by updateNode.
			/// </summary>
			public bool IsHeadAction;
			/// <summary>
			/// Set by indicateSolidNodes for element inserts; drives AnchorID, LeftPosition and
			/// InsertWhere, and stays Undefined otherwise.
			/// </summary>
			public CreateElementMethod CreateElementMethod;
			/// <summary>
			/// Following sibling inserts merged into this action by groupElements; their OuterXml
			/// is written right after Node's.
			/// </summary>
			public List<XmlNode> Neighbours;

			// parent's IDs hierarchy
			public List<string> ParentIDs;

			/// <summary>
			/// Back-reference used to reach _editor.XMLValidator for sibling lookup and HTML
			/// conversion.
			/// </summary>
			private XmlChangedElements _parent;

			public NodeAction (XmlChangedElements parent)
			{
				_parent = parent;
				ID = null;
				NeedToProcess = true;
				Neighbours = null;
				ParentIDs = null;
				CreateElementMethod = CreateElementMethod.Undefined;
			}

			public XmlNode PreviousSibling
			{
				get
				{
					return _parent._editor.XMLValidator.GetRealSibling (Node, false);
				}
			}

			public XmlNode NextSibling
			{
				get
				{
					// Starts from the last merged neighbour when there is one, so a merged run is
					// treated as one span: Node A with Neighbours [B, C] asks for the sibling
					// after C.
					return _parent._editor.XMLValidator.GetRealSibling ((Neighbours != null && Neighbours.Count > 0) ? Neighbours [Neighbours.Count - 1] : Node, true);
				}
			}

			/// <summary>
			/// Insert yields Node plus all Neighbours as outer XML. Change yields outer XML for
			/// solid nodes, because their HTML range spans the whole element (see LeftPosition),
			/// and inner XML otherwise. Remove yields an empty string.
			/// </summary>
			public string XMLString
			{
				get
				{
					StringBuilder sb = new StringBuilder ();
					if (Action == XmlNodeChangedAction.Insert) {
						sb.Append (Node.OuterXml);
						if (Neighbours != null && Neighbours.Count > 0) {
							foreach (XmlNode node in Neighbours) {
								sb.Append (node.OuterXml);
							}
						}
					} else if (Action == XmlNodeChangedAction.Change) {
						// if change solid element send OuterXml
						sb.Append (IsSolidNode () ? Node.OuterXml : Node.InnerXml);
					}

					return sb.ToString ();
				}
			}

			public string HTMLString
			{
				get
				{
					return _parent._editor.XMLValidator.ConvertToHTML (XMLString, true);
				}
			}

			/// <summary>
			/// For element inserts, the ID of the element the new markup is placed relative to: the
			/// parent for inside placements, the previous sibling for afterEnd, the next sibling
			/// for beforeBegin, and the node itself only for head inserts. A non-element anchor
			/// gives null, and a missing attribute gives an empty string; updateElements skips the
			/// action in both cases.
			/// </summary>
			public string AnchorID
			{
				get
				{
					if (Action == XmlNodeChangedAction.Insert && !IsAttribute) {
						// try to find any neighbour element
						XmlElement anchorElement = null;
						switch (CreateElementMethod) {
							case CreateElementMethod.LeftInside:
							case CreateElementMethod.RightInside:
								anchorElement = Node.ParentNode as XmlElement;
								break;

							case CreateElementMethod.RightNeighbour: // afterEnd
								anchorElement = PreviousSibling as XmlElement;
								break;

							case CreateElementMethod.LeftNeighbour: // beforeBegin
								anchorElement = NextSibling as XmlElement;
								break;

							default: // new element in head tag
								if (IsHeadAction) {
									anchorElement = Node as XmlElement;
								}
								break;
						}
						if (anchorElement != null) {
							return anchorElement.GetAttribute (Const.IDs.ID);
						} else {
							return null;
						}
					} else {
						return ID;
					}
				}
			}

			/// <summary>
			/// For element inserts, maps CreateElementMethod to an adjacency, and RightPosition
			/// returns the same value, so both ends name one point. For other actions, solid nodes
			/// get the outside of the element and others the inside of it.
			/// </summary>
			public ELEMENT_ADJACENCY LeftPosition
			{
				get
				{
					if (Action == XmlNodeChangedAction.Insert && !IsAttribute) {
						switch (CreateElementMethod) {
							case CreateElementMethod.LeftInside:
								return ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin;
							case CreateElementMethod.RightInside:
								return ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd;
							case CreateElementMethod.LeftNeighbour:
								return ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin;
							case CreateElementMethod.RightNeighbour:
								return ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd;
							default:
								return ELEMENT_ADJACENCY.ELEMENT_ADJACENCY_Max;
						}
					} else {
						// for tables
						return IsSolidNode () ? ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin : ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin;
					}
				}
			}

			public ELEMENT_ADJACENCY RightPosition
			{
				get
				{
					if (Action == XmlNodeChangedAction.Insert && !IsAttribute) {
						return LeftPosition;
					} else {
						// for tables
						return IsSolidNode () ? ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd : ELEMENT_ADJACENCY.ELEM_ADJ_BeforeEnd;
					}
				}
			}

			/// <summary>
			/// Same mapping as LeftPosition, but as the where-strings of insertAdjacentHTML; used
			/// only by the fallback path in updateElements, and empty when no method was set.
			/// </summary>
			public string InsertWhere
			{
				get
				{
					switch (CreateElementMethod) {
						case CreateElementMethod.LeftInside:
							return "afterBegin";
						case CreateElementMethod.RightInside:
							return "beforeEnd";
						case CreateElementMethod.LeftNeighbour:
							return "beforeBegin";
						case CreateElementMethod.RightNeighbour:
							return "afterEnd";
						default:
							return "";
					}
				}
			}

			/// <summary>
			/// Text returned by Add, for example "attribute Change" or "node Insert".
			/// </summary>
			public override string ToString ()
			{
				string nameType = (IsAttribute) ? "attribute" : "node";
				string actionType = null;
				switch (Action) {
					case XmlNodeChangedAction.Insert:
						actionType = "Insert";
						break;
					case XmlNodeChangedAction.Remove:
						actionType = "Remove";
						break;
					case XmlNodeChangedAction.Change:
						actionType = "Change";
						break;
				}

				return string.Format ("{0} {1}", nameType, actionType);
			}

			/// <summary>
			/// Case-sensitive match on table, object, map and img elements; such elements are
			/// replaced as a whole rather than by their inner content.
			/// </summary>
			public bool IsSolidNode ()
			{
				if (Node is XmlElement) {
					string nodeName = Node.Name;
					return nodeName == "table" || nodeName == "object" || nodeName == "map" || nodeName == "img";
				}
				return false;
			}
		}

		private XmlEditor.C1XmlEditor _editor;
		private C1WebBrowserBase _browser;
		/// <summary>
		/// Pending actions in arrival order until prepareElements sorts them; shared by every pass.
		/// </summary>
		private List<NodeAction> _elements;

		public XmlChangedElements (XmlEditor.C1XmlEditor editor, C1WebBrowserBase browser)
		{
			_editor = editor;
			_browser = browser;
			_elements = new List<NodeAction> ();
		}

		/// <summary>
		/// Returns null for a Change that moved nothing and changed no value, and "Empty action"
		/// when no element can be resolved, the element is outside the document, or the attribute
		/// is xmlns or not specified. Otherwise it records the action and returns its description.
		/// </summary>
		public string Add (XmlNodeChangedEventArgs e)
		{
			if (e.Action == XmlNodeChangedAction.Change && e.NewParent == e.OldParent && e.NewValue == e.OldValue) {
				return null;
			}
            
			XmlAttribute attr = XmlNodeHelper.GetAttribute (e);
			XmlElement el = XmlNodeHelper.GetElement (e);

			bool isAttribute = attr != null;

			if (el == null || !XmlNodeHelper.IsNodeInDocument (el) || (isAttribute && (attr.Name == "xmlns" || !attr.Specified))) {
				return "Empty action";
			}

			// The stored node is the attribute itself for attribute events and the owning element
			// otherwise.
			XmlNode node = (isAttribute) ? attr as XmlNode : el as XmlNode;

			// ignore text node - as text changed - element changed too
			bool isTextNode = e.Node.NodeType == XmlNodeType.Text || e.Node.NodeType == XmlNodeType.Whitespace || e.Node.NodeType == XmlNodeType.SignificantWhitespace;

			NodeAction na = new NodeAction (this);
			na.IsAttribute = isAttribute;
			na.IsHeadAction = XmlEditor.Internal.Common.StandardHeadXHTMLElements.Contains (el.Name);
			na.Node = node;
			na.ID = (el != null) ? el.GetAttribute (Const.IDs.ID) : null;
			// Example: a text node inserted under <p> is recorded as a Change of <p>, not as an
			// Insert.
			na.Action = (isTextNode) ? XmlNodeChangedAction.Change : e.Action;

			// save parent hierarchy for remove action (so it's impossible to obtain their real)
			if (na.Action == XmlNodeChangedAction.Remove) {
				// With addTop true, element removals also record the ID of the element resolved
				// from the old parent; attribute removals record only its ancestors.
				na.ParentIDs = getParentIDs (XmlNodeHelper.GetElement (e.OldParent), !isAttribute);
			}

			_elements.Add (na);

			return na.ToString ();
		}

		// synchronize treeview elements with HTML Document
		public void Apply (IHTMLDocument2 htmlDocument2, string undoUnitTitle)
		{
			// Every filter and ordering step must finish before HTML is touched, because
			// updateElements trusts NeedToProcess, the sort order, Neighbours and
			// CreateElementMethod.
			prepareElements ();

			IMarkupServices markupService = htmlDocument2 as IMarkupServices;

			// The caret pointers start unpositioned; successful pastes widen them over the edited
			// ranges, and only when both were set is the external-change notification raised.
			IMarkupPointer caretMarkupStart, caretMarkupEnd;
			markupService.CreateMarkupPointer (out caretMarkupStart);
			markupService.CreateMarkupPointer (out caretMarkupEnd);

			// apply
			try {
				updateElements (htmlDocument2, undoUnitTitle, caretMarkupStart, caretMarkupEnd);

				// trigger NotifyExternalChange for ev.
				// click event raised after post processing action (for caret)
				if (isMarkupPointerPositioned (caretMarkupStart) && isMarkupPointerPositioned (caretMarkupEnd)) {
					_browser.RaiseOnNotifyExternalChange (caretMarkupStart, caretMarkupEnd);
				}
			} finally {
				// Released in finally so the COM pointers are freed even when an update throws.
				XmlEditor.Internal.Common.ReleaseComObject (caretMarkupStart);
				XmlEditor.Internal.Common.ReleaseComObject (caretMarkupEnd);
			}
		}

		/// <summary>
		/// Truncates the queue from index onwards; index must lie between 0 and Count. Example:
		/// with Count 5, index 3 drops entries 3 and 4.
		/// </summary>
		public void RemoveFrom (int index)
		{
			if (index == 0) {
				_elements.Clear ();
			} else {
				_elements.RemoveRange (index, Count - index);
			}
		}

		public int Count
		{
			get
			{
				return _elements.Count;
			}
		}

		bool isMarkupPointerPositioned (IMarkupPointer pointer)
		{
			bool isPositioned;
			pointer.IsPositioned (out isPositioned);
			return isPositioned;
		}

		/// <summary>
		/// Widens a caret pointer to cover an edited range: it takes correctPosition when
		/// unpositioned, or when correctPosition lies further left (start) or further right (end).
		/// After edits spanning 10–20 and 5–12, start is at 5 and end at 20.
		/// </summary>
		void correctMarkupPointerPosition (IMarkupPointer pointer, IMarkupPointer correctPosition, bool isLeftPos)
		{
			// correcting position
			bool needToCorrect = !isMarkupPointerPositioned (pointer);
			if (!needToCorrect) {
				if (isLeftPos) {
					correctPosition.IsLeftOf (pointer, out needToCorrect);
				} else {
					correctPosition.IsRightOf (pointer, out needToCorrect);
				}
			}
			if (needToCorrect) {
				pointer.MoveToPointer (correctPosition);
			}
		}

		// begin processing XmlDocument changes
		void prepareElements ()
		{
			// cutting off non-existing elements
			removeUnnecessaryElements ();

			// grouping attributes
			groupAttributes ();

			// IDsMap maps an element ID to its sequence of actions; attrsMap maps
			// "ID_attributeName" to the last action seen.
			Hashtable IDsMap = new Hashtable ();
			Hashtable attrsMap = new Hashtable ();
			processIDsMaps (IDsMap, attrsMap);
			removeUnnecessaryActions (IDsMap, attrsMap);

			// Drops actions inside elements that change themselves; true also drops attribute
			// actions on tables, images and elements whose net actions lack Change.
			removeOuterElementsWithChanges (IDsMap, true);
			// Order after sorting: processable first, elements before attributes, removes, then
			// inserts in document order, then changes. List.Sort is not stable, so entries the
			// comparer calls equal may swap.
			_elements.Sort (new ElementsComparer ());

			// grouping elements
			groupElements ();

			// indicate solid nodes
			indicateSolidNodes ();
		}

		// update each element in htmlDoc
		void updateElements (IHTMLDocument2 htmlDoc, string undoString, IMarkupPointer caret_MarkupStart, IMarkupPointer caret_MarkupEnd)
		{
			IHTMLDocument3 htmlDocument3 = htmlDoc as IHTMLDocument3;
			IMarkupServices markupServices = htmlDoc as IMarkupServices;

			// True while no undo unit is open. The unit, caret snapshot and selection snapshot are
			// taken lazily on the first action that reaches the document, so a batch with nothing
			// to apply leaves undo history and selection alone.
			bool isUndoTransaction = true;
			CaretInfo ci = null;

			int selectionLeft = -1, selectionRight = -1;
            
			foreach (NodeAction nodeAction in _elements) {

				if (!nodeAction.NeedToProcess || string.IsNullOrEmpty (nodeAction.AnchorID)) {
					continue;
				}

				// A head insert has no existing HTML counterpart, because its anchor is the new
				// node itself, so element stays null and updateNode appends into <head>.
				bool isHeadInsertAction = !nodeAction.IsAttribute && nodeAction.Action == XmlNodeChangedAction.Insert && nodeAction.IsHeadAction;

				// working with head node
				IHTMLElement element = null;
				try {
					if (isHeadInsertAction) {
						element = null;
					} else {
						// getElementById failures are caught below and treated as not found, which
						// skips the action.
						element = htmlDocument3.getElementById (nodeAction.AnchorID);
					}
				} catch {
					element = null;
				}
				if (!isHeadInsertAction && element == null) {
					continue;
				}

				// begin logging
				if (isUndoTransaction) {
					markupServices.BeginUndoUnit (undoString);

					// save caret position
					ci = new CaretInfo (htmlDoc);

					// Selection is kept as character offsets from the body ends, because the edits
					// below invalidate live ranges.
					getSelectionByRange (htmlDoc, out selectionLeft, out selectionRight);
					isUndoTransaction = false;
				}

				// Insert and Change of an attribute are both written as a set of the current
				// Node.Value under the mapped HTML name.
				if (nodeAction.IsAttribute) {
					string attrName = XmlEditor.Internal.Common.GetHTMLAttributeName (nodeAction.Node.Name);
					if (nodeAction.Action == XmlNodeChangedAction.Remove) {
						XmlEditor.Internal.Common.RemoveHTMLAttribute (element, attrName);
					} else {
						XmlEditor.Internal.Common.SetHTMLAttribute (element, attrName, nodeAction.Node.Value);
					}
				} else {
					if (nodeAction.Action == XmlNodeChangedAction.Remove) {
						XmlEditor.Internal.Common.RemoveHTMLElement (element);
					} else {
						if (nodeAction.IsHeadAction) {
							// change with error fix
							updateNode (htmlDoc, htmlDocument3, element, nodeAction);
						} else {
							// correct node if error exist 
							bool isSuccessful = false;

							// Event handlers are detached from elements in the old range before
							// pasting and attached to the new ones afterwards.
							IHTMLTxtRange htmlRange = XmlEditor.Internal.Common.GetHTMLRangeByElement (htmlDoc, element, nodeAction.LeftPosition, nodeAction.RightPosition);
							unregisterChange (htmlRange);
							if (htmlRange != null) {
								IMarkupPointer markupStart = null, markupEnd = null;
								try {
									// Start and end pointers with left and right gravity stay
									// outside pasted content, so RestoreRangeByMarkers can stretch
									// the range over exactly the new HTML.
									saveHTMLNodeLimits (htmlRange, out markupStart, out markupEnd);

									htmlRange.pasteHTML (nodeAction.HTMLString);
									XmlEditor.Internal.Common.RestoreRangeByMarkers (_browser.Document, htmlRange, markupStart, markupEnd);

									registerChange (htmlRange);

									// updating editor actions by new offsets
									correctMarkupPointerPosition (caret_MarkupStart, markupStart, true);
									correctMarkupPointerPosition (caret_MarkupEnd, markupEnd, false);

									isSuccessful = true;

								} catch (COMException) {
								} finally {
									XmlEditor.Internal.Common.ReleaseComObject (htmlRange);
									htmlRange = null;

									XmlEditor.Internal.Common.ReleaseComObject (markupStart);
									XmlEditor.Internal.Common.ReleaseComObject (markupEnd);
								}
							}

							// correction failed
							if (!isSuccessful) {
								// Reached when no range was built or a COM call failed: inserts
								// fall back to insertAdjacentHTML on the anchor, and changes to
								// replacing innerHTML.
								if (nodeAction.Action == XmlNodeChangedAction.Insert) {
									// insert html <before>, </before> or <within>(?), </within>
									IHTMLElement parentElement = element.parentElement;

									element.insertAdjacentHTML (nodeAction.InsertWhere, nodeAction.HTMLString);

									if (parentElement != null) {
										_browser.AddElementEventHandler (parentElement, true);
									}
								} else {
									// change - replace existing by inner content
									// remove editor UI handler from chldren before changing, we don't need to save still retreived element
									try {
										// Handlers are removed before the content is replaced and
										// added again afterwards on the new children.
										_browser.RemoveElementEventHandler (element, true);
										element.innerHTML = nodeAction.HTMLString;
										_browser.AddElementEventHandler (element, true);
									} catch (COMException) {
									}
								}
							}
						}
					}
				}

				if (element != null) {
					XmlEditor.Internal.Common.ReleaseComObject (element);
				}
			}

			if (ci != null) {
				ci.RestoreCaret ();
			}

			// Runs after the caret restore, so a saved non-empty selection is what remains
			// selected.
			applySelectionByRange (htmlDoc, selectionLeft, selectionRight);

			// finish logging
			if (!isUndoTransaction) {
				// Closes the undo unit only if one was opened above.
				markupServices.EndUndoUnit ();
			}
		}

		// updating node in head
		void updateNode (IHTMLDocument2 htmlDoc, IHTMLDocument3 htmlDoc3, IHTMLElement currElement, NodeAction nodeAction)
		{
			XmlElement changedElement = nodeAction.Node as XmlElement;
			if (changedElement == null) {
				return;
			}

			// Only elements carrying a literal "id" attribute are handled here, which is also the
			// key used to find their style sheet.
			string elementID = changedElement.GetAttribute ("id");
			if (string.IsNullOrEmpty (elementID)) {
				return;
			}

			// The converted result must be a wrapper with exactly one child element; any other
			// shape returns without changes.
			XmlElement changedHTMLElement = _editor.XMLValidator.ConvertToHTMLModeElement (changedElement.OuterXml, true);
			XmlElement childHTMLElement = (changedHTMLElement != null && changedHTMLElement.ChildNodes.Count == 1) ? changedHTMLElement.ChildNodes [0] as XmlElement : null;
			if (childHTMLElement == null) {
				return;
			}

			IHTMLElement requiredElement = null;
			if (nodeAction.Action == XmlNodeChangedAction.Insert) {
				// Insert builds a fresh element with the same tag, copies only specified non-xmlns
				// attributes and appends it to the document's single <head>; with zero or several
				// heads it returns.
				requiredElement = htmlDoc.createElement (childHTMLElement.Name);

				// setting attributes
				foreach (XmlAttribute attr in childHTMLElement.Attributes) {
					if (attr.Specified && attr.Name != "xmlns") {
						requiredElement.setAttribute (attr.Name, attr.Value, 0x0);
					}
				}

				// appending in head tag
				IHTMLElement2 htmlElement2Body = htmlDoc3.documentElement as IHTMLElement2;
				if (htmlElement2Body == null) {
					return;
				}

				IHTMLElementCollection htmlBodyHeadCollection = htmlElement2Body.getElementsByTagName ("head");
				if (htmlBodyHeadCollection == null || htmlBodyHeadCollection.length != 1) {
					return;
				}

				IHTMLDOMNode nodeParent = htmlBodyHeadCollection.item (null, 0x0) as IHTMLDOMNode;
				if (nodeParent == null) {
					return;
				}

				nodeParent.appendChild (requiredElement as IHTMLDOMNode);
				XmlEditor.Internal.Common.ReleaseComObject (nodeParent);

				XmlEditor.Internal.Common.ReleaseComObject (htmlBodyHeadCollection);
				XmlEditor.Internal.Common.ReleaseComObject (htmlElement2Body);
			} else {
				// changing
				requiredElement = currElement;
			}

			// incorrect link
			if (requiredElement == null) {
				return;
			}

			// replacing element content
			if (!string.IsNullOrEmpty (childHTMLElement.InnerXml)) {
				string htmlInner = childHTMLElement.InnerXml;
				if (!string.IsNullOrEmpty (htmlInner)) {
					if (childHTMLElement.Name == "style") {
						// changing css definition
						IHTMLStyleSheetsCollection htmlStyleSheets = htmlDoc.styleSheets as IHTMLStyleSheetsCollection;
						foreach (IHTMLStyleSheet htmlStyleSheet in htmlStyleSheets) {
							if (htmlStyleSheet.id == elementID) {
								htmlStyleSheet.cssText = htmlInner;
								break;
							}
						}
					} else if (childHTMLElement.Name == "title") {
						IHTMLTitleElement titleElement = requiredElement as IHTMLTitleElement;
						if (titleElement != null) {
							titleElement.text = htmlInner;
						}
					} else if (childHTMLElement.Name == "script") {
						IHTMLScriptElement scriptElement = requiredElement as IHTMLScriptElement;
						if (scriptElement != null) {
							scriptElement.text = htmlInner;
						}
					} else {
						requiredElement.innerHTML = htmlInner;
					}
				}
			}

			// Only an element created here is released; on Change it is currElement, which
			// updateElements releases.
			if (nodeAction.Action == XmlNodeChangedAction.Insert) {
				XmlEditor.Internal.Common.ReleaseComObject (requiredElement);
			}
		}

		/// <summary>
		/// Attaches editor event handlers to every element inside the range and releases each
		/// returned element.
		/// </summary>
		private void registerChange (IHTMLTxtRange htmlRange)
		{
			IHTMLElement[] eArray = XmlEditor.Internal.Common.GetRangeElements (_browser.Document, htmlRange);
			foreach (IHTMLElement el in eArray) {
				_browser.AddElementEventHandler (el);
				XmlEditor.Internal.Common.ReleaseComObject (el);
			}
		}

		/// <summary>
		/// Counterpart of registerChange, detaching handlers before the range content is replaced.
		/// </summary>
		void unregisterChange (IHTMLTxtRange htmlRange)
		{
			IHTMLElement[] eArray = XmlEditor.Internal.Common.GetRangeElements (_browser.Document, htmlRange);
			foreach (IHTMLElement el in eArray) {
				_browser.RemoveElementEventHandler (el);
				XmlEditor.Internal.Common.ReleaseComObject (el);
			}
		}

		/// <summary>
		/// Creates pointers at the range ends; the caller owns them and must release both.
		/// </summary>
		private void saveHTMLNodeLimits (IHTMLTxtRange htmlRange, out IMarkupPointer markupStart, out IMarkupPointer markupEnd)
		{
			IMarkupServices markupSrv = _browser.Document as IMarkupServices;
			markupSrv.CreateMarkupPointer (out markupStart);
			markupSrv.CreateMarkupPointer (out markupEnd);
			markupSrv.MovePointersToRange (htmlRange, markupStart, markupEnd);
			markupStart.SetGravity (_POINTER_GRAVITY.POINTER_GRAVITY_Left);
			markupEnd.SetGravity (_POINTER_GRAVITY.POINTER_GRAVITY_Right);
		}

		/// <summary>
		/// Remove from list changes that has not changed elements in HTML Document
		/// </summary>
		void removeUnnecessaryElements ()
		{
			// Remove actions are kept, since their node is already detached; any other action
			// whose element is no longer inside the document is disabled.
			foreach (NodeAction na in _elements) {
				if (na.Action != XmlNodeChangedAction.Remove) {
					XmlElement element = XmlNodeHelper.GetElement (na.Node);
					// check that node is inside XmlDocument root
					if (!XmlNodeHelper.IsNodeInDocument (element)) {
						na.NeedToProcess = false;
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Turns some attribute edits into a Change of an element: width or height on img with a
		/// non-integer value (for example "50%") becomes a Change of the img, and any attribute on
		/// param becomes a Change of its parent object. Width "50" stays an attribute action.
		/// </summary>
		void groupAttributes ()
		{
			foreach (NodeAction na in _elements) {
				if (na.NeedToProcess && na.IsAttribute && na.Node != null && na.Action != XmlNodeChangedAction.Remove) {

					XmlElement parentElement = XmlNodeHelper.GetElement (na.Node);
					if (processChangeWidthHeight (ref parentElement, na) || processParamInObject (ref parentElement, na)) {
						na.IsAttribute = false;
						na.Node = parentElement;
						na.ID = parentElement.GetAttribute (Const.IDs.ID);
						na.Action = XmlNodeChangedAction.Change;
					}
				}
			}
		}

		/// <summary>
		/// Fills a missing ID from the owning element, disables actions still without one, and
		/// records ancestor IDs for non-remove actions. Element actions build the per-ID sequence
		/// through AddNodeAction; when that returns false the ID leaves the map, so every action
		/// for it is later disabled. For attributes the last action wins.
		/// </summary>
		private void processIDsMaps (Hashtable IDsMap, Hashtable attrsMap)
		{
			foreach (NodeAction na in _elements) {
				// neither attribute or element can't found -> skip action
				if (String.IsNullOrEmpty (na.ID)) {
					XmlElement parentElement = XmlNodeHelper.GetElement (na.Node);
					if (parentElement != null) {
						na.ID = parentElement.GetAttribute (Const.IDs.ID);
					}
				}
				if (String.IsNullOrEmpty (na.ID)) {
					na.NeedToProcess = false;
					continue;
				}

				if (na.Action != XmlNodeChangedAction.Remove) {
					na.ParentIDs = getParentIDs (XmlNodeHelper.GetElement (na.Node), false);
				}

				if (!na.IsAttribute) {

					if (IDsMap.ContainsKey (na.ID)) {
						if (!AddNodeAction ((List<XmlNodeChangedAction>)IDsMap [na.ID], na.Action)) {
							IDsMap.Remove (na.ID);
						}
					} else {
						IDsMap [na.ID] = makeNodeActions (na.Action);
					}

				} else {

					attrsMap [na.ID + "_" + na.Node.Name] = na.Action;
				}
			}
		}

		// skip repeated actions and actions that don't match the resulting actions of their node or attribute
		private void removeUnnecessaryActions (Hashtable IDsMap, Hashtable attrsMap)
		{
			// Element keys are "ID_Action", so only the first action of each kind per element
			// survives; attribute keys are "ID_name", so only the first action per attribute
			// survives, and only if it matches attrsMap. The value is read from Node when applied.
			Hashtable processedRemoves = new Hashtable ();
			Hashtable processedAttrs = new Hashtable ();

			foreach (NodeAction na in _elements) {
				if (!na.NeedToProcess) {
					continue;
				}
				if (!na.IsAttribute) {
					processActionInMap (na, na.ID, na.ID + "_" + na.Action, IDsMap, processedRemoves);
				} else {
					processActionInMap (na, na.ID + "_" + na.Node.Name, na.ID + "_" + na.Node.Name, attrsMap, processedAttrs);
				}
			}
		}

		/// <summary>
		/// Merges a run of processable non-head element inserts when each node is the real next
		/// sibling of the run so far. Example: &lt;p id=a&gt; then &lt;p id=b&gt; right after it
		/// gives a.Neighbours [b], and b is disabled. Any other entry ends the run.
		/// </summary>
		private void groupElements ()
		{
			NodeAction previousNA = null;
			foreach (NodeAction na in _elements) {
				if (na.NeedToProcess && !na.IsAttribute && na.Action == XmlNodeChangedAction.Insert && !na.IsHeadAction) {
					if (previousNA != null) {
						if (previousNA.NextSibling == na.Node) {
							if (previousNA.Neighbours == null) {
								previousNA.Neighbours = new List<XmlNode> ();
							}
							na.NeedToProcess = false;
							previousNA.Neighbours.Add (na.Node);
						} else {
							previousNA = na;
						}
					} else {
						previousNA = na;
					}
				} else {
					previousNA = null;
				}
			}
		}

		/// <summary>
		/// Indicate all solid tags to editor do right updating ID hierarchy 
		/// </summary>
		void indicateSolidNodes ()
		{
			// Collects the ancestors that element actions were lifted to, keyed by their ID, so
			// duplicates can be disabled and their descendants' actions dropped below.
			Hashtable changedIDs = new Hashtable ();
			foreach (NodeAction na in _elements) {
				if (!na.NeedToProcess || na.IsAttribute || na.IsHeadAction) {
					continue;
				}

				// Inserts, and changes of table parts, param or area, climb ParentNode until an
				// insert position exists or a change reaches a node that is not such a part.
				// Example: a <tr> inserted under <tbody> in <table id=t> climbs to the table,
				// which becomes a Change of t.
				if (na.Action == XmlNodeChangedAction.Insert || (na.Action == XmlNodeChangedAction.Change && na.Node is XmlElement && IsSolidTagChildName (na.Node.Name))) {
					bool foundElement = false;
					bool changedParent = false;
					while (!foundElement) {
						CreateElementMethod cem = CreateElementMethod.Undefined;
						bool foundCorrectParent = false;
						if (na.Action == XmlNodeChangedAction.Insert) {
							cem = getCreateElementMethod (na);
							foundCorrectParent = (cem != CreateElementMethod.Undefined);
						} else {
							foundCorrectParent = !IsSolidTagChildName (na.Node.Name);
						}

						if (foundCorrectParent) {
							if (na.Action == XmlNodeChangedAction.Insert) {
								na.CreateElementMethod = cem;
							}
							// After climbing, the action becomes a Change of the ancestor; an
							// earlier action lifted to the same ID is disabled so the ancestor is
							// rewritten once.
							if (changedParent) {
								changedIDs.Remove (na.ID);
								na.ID = (na.Node as XmlElement).GetAttribute (Const.IDs.ID);
								na.Action = XmlNodeChangedAction.Change;
								na.ParentIDs = getParentIDs (XmlNodeHelper.GetElement (na.Node), false);
								if (changedIDs.ContainsKey (na.ID)) {
									((NodeAction)changedIDs [na.ID]).NeedToProcess = false;
								}
								changedIDs [na.ID] = na;
							}
							foundElement = true;
						} else {
							changedParent = true;
							na.Node = na.Node.ParentNode;
							if (na.Node == null) {
								na.NeedToProcess = false;
							}
						}
					}
				}
			}

			// processing solid variations
			if (changedIDs.Count > 0) {
				// Disables actions nested inside the lifted ancestors, since their own rewrite
				// already covers them.
				removeOuterElementsWithChanges (changedIDs, false);
			}
		}

		// remove non-necessary Change actions of elements, that has in _elements changed parents
		private void removeOuterElementsWithChanges (Hashtable IDsMap, bool attrChanges)
		{
			// Any action whose recorded ancestor IDs include a key of the map is disabled.
			// Example: a Change of <td id=c> is dropped while <table id=t>, one of its ancestors,
			// has an element action.
			foreach (NodeAction na in _elements) {
				if (!na.NeedToProcess) {
					continue;
				}

				// remove by all parents ids
				if (na.ParentIDs != null && na.ParentIDs.Count > 0) {
					foreach (string parentID in na.ParentIDs) {
						if (IDsMap.ContainsKey (parentID)) {
							na.NeedToProcess = false;
							continue;
						}
					}
				}

				if (attrChanges && na.NeedToProcess && na.IsAttribute && IDsMap.ContainsKey (na.ID)) {
					List<XmlNodeChangedAction> actions = (List<XmlNodeChangedAction>)IDsMap [na.ID];
					XmlElement el = XmlNodeHelper.GetElement (na.Node);
					// element is deleted
					if (el == null && na.Action == XmlNodeChangedAction.Remove && _editor != null && _editor.Document != null) {
						el = XmlEditor.Internal.Common.GetXmlElementById (_editor.Document, na.AnchorID);
					}

					if (el != null && (el.Name == "table" || el.Name == "img") || !actions.Contains (XmlNodeChangedAction.Change)) {
						na.NeedToProcess = false;
						continue;
					}
				}
			}
		}

		/// <summary>
		/// Accepts an action only when checkID is in checkHash, the recorded value matches (equal
		/// to a single action, or contained in a list), and addID was not accepted before;
		/// acceptance then marks addID.
		/// </summary>
		private void processActionInMap (NodeAction na, string checkID, string addID, Hashtable checkHash, Hashtable addHash)
		{
			if (addHash.ContainsKey (addID)) {
				na.NeedToProcess = false;
				return;
			}

			if (!checkHash.ContainsKey (checkID)) {
				na.NeedToProcess = false;
				return;
			}

			object checkValue = checkHash [checkID];
			if (checkValue is XmlNodeChangedAction && na.Action != (XmlNodeChangedAction)checkValue) {
				na.NeedToProcess = false;
				return;
			}
			if (checkValue is List<XmlNodeChangedAction> && !((List<XmlNodeChangedAction>)checkValue).Contains (na.Action)) {
				na.NeedToProcess = false;
				return;
			}
			addHash [addID] = null;
		}

		/// <summary>
		/// Table parts never get an insert position. A missing previous sibling gives LeftInside
		/// and a previous element gives RightNeighbour. Otherwise the next sibling is checked:
		/// missing gives RightInside, an element gives LeftNeighbour, and anything else gives
		/// Undefined. Example: a node between text and &lt;b&gt; gets LeftNeighbour of &lt;b&gt;.
		/// </summary>
		private CreateElementMethod getCreateElementMethod (NodeAction na)
		{
			if (na.Node is XmlElement && IsSolidTagChildName (na.Node.Name)) {
				return CreateElementMethod.Undefined;
			}

			for (int siblingIndex = 0; siblingIndex < 2; siblingIndex++) {

				XmlNode neighbour = (siblingIndex == 0) ? na.PreviousSibling : na.NextSibling;
				if (neighbour == null) {
					// insert/append/prepend
					return (siblingIndex == 0) ? CreateElementMethod.LeftInside : CreateElementMethod.RightInside;
				}

				if (neighbour.NodeType == XmlNodeType.Element) {
					return (siblingIndex == 0) ? CreateElementMethod.RightNeighbour : CreateElementMethod.LeftNeighbour;
				}
			}

			return CreateElementMethod.Undefined;
		}

		// grouping actions by execuion order
		private bool AddNodeAction (List<XmlNodeChangedAction> actions, XmlNodeChangedAction newAction)
		{
			// Net-action rules: a repeat changes nothing. Remove then Insert is kept as a
			// replacement, and Remove then Change is ignored. Insert then Remove cancels the pair,
			// and returns false when the Insert was the only entry. Insert then Change is ignored.
			// A last Change is overwritten. Example: [Remove, Insert] plus Remove gives [Remove].
			XmlNodeChangedAction lastAction = actions [actions.Count - 1];
			if (newAction == lastAction) {
				return true;
			}

			if (lastAction == XmlNodeChangedAction.Remove) {
				if (newAction == XmlNodeChangedAction.Insert) {
					actions.Add (newAction);
				}
			} else if (lastAction == XmlNodeChangedAction.Insert) {
				if (newAction == XmlNodeChangedAction.Remove) {
					if (actions.Count == 1) {
						return false;
					}
					actions.RemoveAt (actions.Count - 1);
				}
			} else {
				actions [actions.Count - 1] = newAction;
			}

			return true;
		}

		// create actions queue for node Action
		private List<XmlNodeChangedAction> makeNodeActions (XmlNodeChangedAction newAction)
		{
			List<XmlNodeChangedAction> lstActions = new List<XmlNodeChangedAction> ();
			lstActions.Add (newAction);

			return lstActions;
		}

		// return parents hierarchy
		private List<string> getParentIDs (XmlElement el, bool addTop)
		{
			// Collects non-empty IDs upward, nearest first, stopping at <html> or at a non-element
			// parent; addTop adds el's own ID even when empty. Example: td inside tr id=r inside
			// table id=t gives [r, t].
			if (el == null) {
				return null;
			}
			List<string> parents = new List<string> ();

			XmlNode node = el;
			if (addTop && (node is XmlElement)) {
				parents.Add ((node as XmlElement).GetAttribute (Const.IDs.ID));
			}
			while (true) {
				// get parent of current node
				XmlElement parent = node.ParentNode as XmlElement;
				if (parent == null || (parent.Name == "html")) {
					break;
				}

				// retreive parent's id
				string parentId = parent.GetAttribute (Const.IDs.ID);
				if (!string.IsNullOrEmpty (parentId)) {
					parents.Add (parentId);
				}

				node = parent;
			}

			return parents;
		}

		/// <summary>
		/// Case-insensitive match on table parts, param and area; such nodes are never used as an
		/// insertion point and are lifted to their container.
		/// </summary>
		public static bool IsSolidTagChildName (string name)
		{
			name = name.ToLower ();
			return (name == "tbody" || name == "td" || name == "tfoot" || name == "th" || name == "thead" || name == "tr" ||
			name == "col" || name == "colgroup" || name == "caption" || name == "param" || name == "area");
		}

		/// <summary>
		/// Converts a non-empty selection into two character counts: selLeft from body start to
		/// selection start, and selRight from selection end to body end. A collapsed selection or
		/// any exception leaves both at -1.
		/// </summary>
		private void getSelectionByRange (IHTMLDocument2 document, out int selLeft, out int selRight)
		{
			selLeft = -1;
			selRight = -1;
			IHTMLSelectionObject selection = document.selection as IHTMLSelectionObject;
			if (selection != null) {
				try {
					object pselected = selection.CreateRange ();
					if (pselected is ISegmentList) {
						IMarkupServices markupSerivice = document as IMarkupServices;

						IMarkupPointer pStart, pFinish;
						markupSerivice.CreateMarkupPointer (out pStart);
						markupSerivice.CreateMarkupPointer (out pFinish);

						ISegmentList segments = pselected as ISegmentList;

						// make range by aligned pointers
						ISegmentListIterator segmentIterator;
						segments.CreateIterator (out segmentIterator);
						segmentIterator.First ();
						ISegment segment;
						segmentIterator.Current (out segment);
						segment.GetPointers (pStart, pFinish);
						bool isPointersEqual = false;
						pStart.IsEqualTo (pFinish, out isPointersEqual);
						if (!isPointersEqual) {
							IHTMLTxtRange htmlRange = ((IHTMLBodyElement)document.body).createTextRange ();
							markupSerivice.MoveRangeToPointers (pStart, pFinish, htmlRange);

							IHTMLTxtRange htmlRangeDup = htmlRange.duplicate ();
							// Moves the end to the body end to count the trailing characters, then
							// moves it back by the same count; when it lands before the original
							// end, the count is reduced by one.
							selRight = htmlRange.moveEnd ("character", int.MaxValue);
							htmlRange.moveEnd ("character", -selRight);
							int rightCompare = htmlRange.compareEndPoints ("EndToEnd", htmlRangeDup);

							if (rightCompare == -1) {
								--selRight;
							}

							// Moving the start as far back as possible returns a negative count,
							// whose negation is the start offset.
							int move = htmlRange.moveStart ("character", -2147483647);
							selLeft = -move;

							XmlEditor.Internal.Common.ReleaseComObject (htmlRange);
							XmlEditor.Internal.Common.ReleaseComObject (htmlRangeDup);
						}

						// free all
						XmlEditor.Internal.Common.ReleaseComObject (segmentIterator);
						XmlEditor.Internal.Common.ReleaseComObject (segment);
						XmlEditor.Internal.Common.ReleaseComObject (pStart);
						XmlEditor.Internal.Common.ReleaseComObject (pFinish);

						segments = null;
						markupSerivice = null;
					}
					if (pselected != null) {
						XmlEditor.Internal.Common.ReleaseComObject (pselected);
					}
				} catch (Exception) {
				}
			}
		}

		// applies selection by character from range boundaries
		private void applySelectionByRange (IHTMLDocument2 document, int selLeft, int selRight)
		{
			// Rebuilds the range from the body range by pulling the end back selRight characters
			// and pushing the start forward selLeft characters; an img or object parent is
			// selected as an element instead of as text.
			if (selLeft < 0 || selRight < 0) {
				return;
			}

			try {
				//creat a range
				IHTMLTxtRange selTxtRange = ((IHTMLBodyElement)document.body).createTextRange ();
				selTxtRange.moveEnd ("character", -selRight);
				selTxtRange.moveStart ("character", selLeft);

				IHTMLElement element = selTxtRange.parentElement ();
				bool shored = false;
				if (element != null) {
					string tagName = element.tagName.ToLower ();
					if (tagName == "img" || tagName == "object") {
						XmlEditor.Internal.Common.SelectHtmlElement (element);
						shored = true;
					}
					XmlEditor.Internal.Common.ReleaseComObject (element);
				}
				if (!shored) {
					//set selected range
					selTxtRange.select ();
				}

				XmlEditor.Internal.Common.ReleaseComObject (selTxtRange);
			} catch {
			}
		}

		/// <summary>
		/// The flag is true when the value parses as an integer; only width or height on img with a
		/// non-integer value, such as "50%" or an empty string, returns true.
		/// </summary>
		private bool processChangeWidthHeight (ref XmlElement element, NodeAction na)
		{
			if (element != null && element.Name == "img") {
				string nodeName = na.Node.Name;
				string nodeValue = na.Node.Value;

				int iValue = 0;
				bool nodeIsString = int.TryParse (nodeValue, out iValue);

				if (!nodeIsString && (String.Compare (nodeName, "width", true) == 0 || String.Compare (nodeName, "height", true) == 0)) {
					return true;
				}
			}
			return false;
		}

		// <PARAM name="index" value="21">
		// creates change element <OBJECT>
		private bool processParamInObject (ref XmlElement element, NodeAction na)
		{
			// Replaces the element reference with the param's parent, so the caller records a
			// Change of that parent.
			if (element != null && element.Name == "param") {
				element = element.ParentNode as XmlElement;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Orders actions for replay: processable before disabled, elements before attributes, then
		/// Remove, Insert and Change. Equal element inserts follow document order, and everything
		/// else compares as equal.
		/// </summary>
		private class ElementsComparer : IComparer<NodeAction>
		{
			public int Compare (NodeAction x, NodeAction y)
			{
				// same pointers
				if (x == y) {
					return 0;
				}
				// remove processing actions to end
				if (x.NeedToProcess != y.NeedToProcess) {
					return (x.NeedToProcess) ? -1 : 1;
				}
				// same actions
				if (!x.NeedToProcess) {
					return 0;
				}
				// attributes to end if action needs
				if (x.IsAttribute != y.IsAttribute) {
					return (x.IsAttribute) ? 1 : -1;
				}

				if (x.Action == y.Action) {
					// for nodes sort by execution order
					if (x.Action == XmlNodeChangedAction.Insert && !x.IsAttribute) {
						if (x.Node == y.Node) {
							return 0;
						}
						if (XmlNodeHelper.AreNodesInRightOrder (x.Node, y.Node)) {
							return -1;
						}
						if (XmlNodeHelper.AreNodesInRightOrder (y.Node, x.Node)) {
							return 1;
						}
						// Nodes with no known relative order compare as equal.
						return 0;
					} else {
						// unordered
						return 0;
					}
				}

				// remove action is first always
				if (x.Action == XmlNodeChangedAction.Remove) {
					return -1;
				}
				if (y.Action == XmlNodeChangedAction.Remove) {
					return 1;
				}

				// select first action
				if (x.Action == XmlNodeChangedAction.Insert) {
					return -1;
				}
				return 1;
			}
		}
	}

}
