using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// The helper with methods used while processing the XmlNodes.
	/// </summary>
	static internal class XmlNodeHelper
	{
		#region Constant fields
		static public readonly string SpaceSymbolString = " ";
		static private  readonly System.Text.RegularExpressions.Regex wsCleaningRegex = new System.Text.RegularExpressions.Regex(@"\s+", System.Text.RegularExpressions.RegexOptions.Compiled);
		#endregion

		#region Nodes relationship checking methods
		/// <summary>
		/// Determines whether one node is a descendant of another. If both types are in the parent-child
		/// relationship, <b>true</b> is returned, else - <b>false</b>.
		/// </summary>
		/// <param name="parentNode">The parent.</param>
		/// <param name="childNode">The child.</param>
		/// <returns><b>true</b> if specified node is a child of a parent, else false.</returns>
		static public bool AreNodesInParentChildRelationship(XmlNode parentNode, XmlNode childNode)
		{
			bool inRelationship = false;
			if (parentNode != null && childNode != null && parentNode.OwnerDocument == childNode.OwnerDocument)
			{
				for (XmlNode parent = childNode.ParentNode; parent != null; parent = parent.ParentNode)
				{
					if (parent == parentNode)
					{
						inRelationship = true;
						break;
					}
				}
			}
			return inRelationship;
		}

		/// <summary>
		/// Determines whether the specified nodes occur in <b>firstNode</b>/<b>subsequentNode</b> order. 
		/// </summary>
		/// <param name="firstNode">The first node.</param>
		/// <param name="subsequentNode">The subsequent node.</param>
		/// <returns><b>true</b> if <b>firstNode</b> precedes <b>subsequentNode</b>, else - false.</returns>
		static public bool AreNodesInRightOrder(XmlNode firstNode, XmlNode subsequentNode)
		{
			if (firstNode == null)
				throw new ArgumentNullException("firstNode");
			if (subsequentNode == null)
				throw new ArgumentNullException("subsequentNode");

			XmlNode nextNode = firstNode;
			// The walk is document order including descendants, bounded by subsequentNode, so
			// reaching null means subsequentNode was never met after firstNode; a node equal to
			// itself counts as in order.
			while (nextNode != subsequentNode && nextNode != null)
				nextNode = GetNextXmlNode(nextNode, subsequentNode, true);
			return nextNode != null;
		}

		/// <summary>
		/// Arguments of both methods must not be null (null reference assertion is performed).
		/// </summary>
		static public bool AreSiblingNodesInRightOrder(XmlNode firstNode, XmlNode subsequentNode)
		{
			if (firstNode == null)
				throw new ArgumentNullException("firstNode");
			if (subsequentNode == null)
				throw new ArgumentNullException("subsequentNode");

			// Nodes under different parents are never in sibling order, so the walk is skipped by
			// starting from null.
			XmlNode nextNode = firstNode.ParentNode != subsequentNode.ParentNode ? null : firstNode;
			while (nextNode != subsequentNode && nextNode != null)
				nextNode = nextNode.NextSibling;
			return nextNode != null;
		}
		#endregion

		#region XmlElement enclosure methods
		/// <summary>
		/// Inserts the specified node into a parent and wraps it within an element with specified name. 
		/// The node cannot be <b>null</b> and <b>node.ParentNode</b> cannot be null as well, otherwise
		/// <see cref="ArgumentException"/> is thrown.
		/// </summary>
		/// <param name="node">The node that are to be enclosed in a new parent node with given elementName.</param>
		/// <param name="elementName">A new element name.</param>
		/// <returns>A new element that encloses the specified XML node.</returns>
		static public XmlElement EncloseNodeInElement(XmlNode node, string elementName)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (node.ParentNode == null)
				throw new ArgumentException();
			if (elementName == null)
				throw new ArgumentNullException("elementName");

			// The new element takes the namespace of the document element, not of the wrapped
			// node, so a node from another namespace gets a wrapper in the root namespace.
			string namespaceURI = node.OwnerDocument.DocumentElement.NamespaceURI;
			XmlElement parentElement = node.OwnerDocument.CreateElement(elementName, namespaceURI);
			node.ParentNode.InsertBefore(parentElement, node);
			parentElement.AppendChild(node);
			return parentElement;
		}

		/// <summary>
		/// Inserts the specified node into a parent and wraps it within an element with specified name and
		/// attributes. The node cannot be <b>null</b> and <b>node.ParentNode</b> cannot be null as well, 
		/// otherwise <see cref="ArgumentException"/> is thrown.
		/// </summary>
		/// <param name="node">The node that are to be enclosed in a new parent node with given elementName.</param>
		/// <param name="elementName">A new element name.</param>
		/// <param name="elementAttributes">An element attributes collection provided as name/value pairs.</param>
		/// <returns>A new element that encloses the specified XML node.</returns>
		static public XmlElement EncloseNodeInElement(XmlNode node, string elementName, IDictionary<string, string> elementAttributes)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (node.ParentNode == null)
				throw new ArgumentException();
			if (elementName == null)
				throw new ArgumentNullException("elementName");

			// Attributes are set after wrapping, so a pair whose key already exists is overwritten
			// by the later pair in the dictionary order.
			XmlElement wrappingElement = EncloseNodeInElement(node, elementName);

			if (elementAttributes != null)
			{
				foreach (KeyValuePair<string, string> pair in elementAttributes)
					wrappingElement.SetAttribute(pair.Key, pair.Value);
			}
			return wrappingElement;
		}

		/// <summary>
		/// Wraps the range of sibling nodes from <b>firstSiblingNode</b> to <b>lastSiblingNode</b> within an element
		/// with specified name. The nodes must be siblings in the right order, otherwise
		/// <see cref="InvalidOperationException"/> is thrown.
		/// </summary>
		/// <param name="firstSiblingNode">The first node of the range.</param>
		/// <param name="lastSiblingNode">The last node of the range.</param>
		/// <param name="elementName">A new element name.</param>
		/// <returns>A new element that encloses the specified sibling nodes.</returns>
		static public XmlElement EncloseSiblingNodesInElement(XmlNode firstSiblingNode, XmlNode lastSiblingNode, string elementName)
		{
			if (elementName == null)
				throw new ArgumentNullException("elementName");
			if (firstSiblingNode == null)
				throw new ArgumentNullException("firstSiblingNode");
			if (lastSiblingNode == null)
				throw new ArgumentNullException("lastSiblingNode");
			if (!AreSiblingNodesInRightOrder(firstSiblingNode, lastSiblingNode))
				throw new InvalidOperationException();

			XmlElement wrappingElement = firstSiblingNode.OwnerDocument.CreateElement(elementName, firstSiblingNode.NamespaceURI);
			// The wrapper is inserted after the last node first so the loop below has a fixed stop
			// marker: moving each sibling into it shifts the next one up until the wrapper itself
			// is reached.
			firstSiblingNode.ParentNode.InsertAfter(wrappingElement, lastSiblingNode);

			// Moving the range of siblings into the new element until it is reached
			XmlNode child = firstSiblingNode;
			// The range check above guarantees the wrapper is reached; without it the loop would
			// run off the end of the sibling list and fail on a null child.
			while (child != wrappingElement)
			{
				// NextSibling is read before the move because appending detaches the child and its
				// NextSibling would then point inside the wrapper.
				XmlNode next = child.NextSibling;
				wrappingElement.AppendChild(child);
				child = next;
			}
			return wrappingElement;
		}

		/// <summary>
		/// Wraps the range of sibling nodes from <b>firstSiblingNode</b> to <b>lastSiblingNode</b> within an element
		/// with specified name and attributes.
		/// </summary>
		/// <param name="firstSiblingNode">The first node of the range.</param>
		/// <param name="lastSiblingNode">The last node of the range.</param>
		/// <param name="elementName">A new element name.</param>
		/// <param name="elementAttributes">An element attributes collection provided as name/value pairs.</param>
		/// <returns>A new element that encloses the specified sibling nodes.</returns>
		static public XmlElement EncloseSiblingNodesInElement(XmlNode firstSiblingNode, XmlNode lastSiblingNode, string elementName, IDictionary<string, string> elementAttributes)
		{
			if (elementName == null)
				throw new ArgumentNullException("elementName");
			if (firstSiblingNode == null)
				throw new ArgumentNullException("firstSiblingNode");
			if (lastSiblingNode == null)
				throw new ArgumentNullException("lastSiblingNode");
			if (!AreSiblingNodesInRightOrder(firstSiblingNode, lastSiblingNode))
				throw new InvalidOperationException();

			XmlElement wrappingElement = EncloseSiblingNodesInElement(firstSiblingNode, lastSiblingNode, elementName);

			if (wrappingElement != null && elementAttributes != null)
			{
				foreach (KeyValuePair<string, string> pair in elementAttributes)
					wrappingElement.SetAttribute(pair.Key, pair.Value);
			}
			return wrappingElement;
		}

		/// <summary>
		/// Inserts the specified node into a parent and wraps it with nested elements with specified names.
		/// The node cannot be <b>null</b> and <b>node.ParentNode</b> cannot be empty as well, otherwise
		/// <see cref="ArgumentException"/> is thrown.
		/// </summary>
		/// <param name="node">The node that are to be enclosed in a new parent node with given elementName.</param>
		/// <param name="elementNames">An array containing elements names that will be used as strings to wrap the provided node.</param>
		/// <returns>The parent element of a first created element.</returns>
		static public XmlElement EncloseNodeInElements(XmlNode node, string[] elementNames)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (node.ParentNode == null)
				throw new ArgumentException();
			if (elementNames == null)
				throw new ArgumentNullException("elementNames");

			// Walking through the hierarchy of nodes starting from deepest
			XmlElement parentElement = null;
			string namespaceURI = node.OwnerDocument.DocumentElement.NamespaceURI;
			// Names are applied from last to first so the first name ends up outermost; for
			// {"ul","li"} the node becomes ul > li > node and the ul is returned.
			for (int i = elementNames.Length-1; i >= 0; i--)
			{
				parentElement = node.OwnerDocument.CreateElement(elementNames[i], namespaceURI);
				node.ParentNode.InsertBefore(parentElement, node);
				parentElement.AppendChild(node);

				// Checks if "p"-element can be removed
				if (EnclosedElementCanBeRemoved(node, parentElement))
					RemoveNode(node, false);
				// The new element becomes the node to wrap next, so each iteration nests one level
				// further out.
				node = parentElement;
			}
			// An empty name array creates nothing and returns null.
			return parentElement;
		}

		/// <summary>
		/// Checks if provided node can be removed when new <b>node.ParentNode</b> parent node is created during the
		/// "Enclose" operations.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="parentNode">The parent node.</param>
		/// <returns><b>true</b> if <b>node</b> can be removed, otherwise - <b>false</b>.</returns>
		static public bool EnclosedElementCanBeRemoved(XmlNode node, XmlNode parentNode)
		{
			// Only lowercase names match, so "P" or "LI" are never unwrapped here.
			return node.Name == "p" && (parentNode.Name == "li" || parentNode.Name == "dd") && !NodeHasAttributes(node);
		}

		/// <summary>
		/// Checks if the node has attributes other than "id" and "xmlns".
		/// </summary>
		/// <param name="node">The node to check.</param>
		/// <returns><b>true</b> if the node has such attributes, otherwise - <b>false</b>.</returns>
		static public bool NodeHasAttributes(XmlNode node)
		{
			// Attributes is null for non-element nodes, so this throws if called on text or other
			// such nodes.
			foreach (XmlAttribute attribute in node.Attributes)
				if (attribute.Name != "id" && attribute.Name != "xmlns")
					return true;
			return false;
		}

		/// <summary>
		/// Copies attributes from one node to another.
		/// </summary>
		/// <param name="nodeFrom">The node to copy attributes from.</param>
		/// <param name="nodeTo">The node to copy attributes to.</param>
		static public void CopyAttributes(XmlNode nodeFrom, XmlNode nodeTo)
		{
			foreach (XmlAttribute attr in nodeFrom.Attributes)
			{
				// The attribute is created by name only, so a prefixed name keeps its text but not
				// the source namespace URI.
				XmlAttribute newAttr = nodeFrom.OwnerDocument.CreateAttribute(attr.Name);
				newAttr.Value = attr.Value;
				// Append replaces an existing attribute of the same name on nodeTo.
				nodeTo.Attributes.Append(newAttr);
			}
		}

		/// <summary>
		/// Checks if the provided node is contained within a specified element. The node cannot be
		/// <b>null</b> whereas <b>node.ParentNode</b> can be empty.
		/// </summary>
		/// <param name="node">Node to check.</param>
		/// <param name="elementName">An element name the node should be contained in.</param>
		/// <returns><b>true</b> if node is contained in an element, else - <b>false</b>.</returns>
		static public bool IsNodeEnclosedInElement(XmlNode node, string elementName)
		{
			XmlElement element;
			return IsNodeEnclosedInElement(node, elementName, out element);
		}

		/// <summary>
		/// Checks if the provided node is contained within a specified element. If element is found the method
		/// returns <b>true</b> and sets the <b>element</b> argument, otherwise returns <b>false</b> with a
		/// <b>null</b> <i>element</i> value.The node cannot be <b>null</b> whereas <b>node.ParentNode</b> can
		/// be empty.
		/// </summary>
		/// <param name="node">Node to check.</param>
		/// <param name="elementName">An element name the node should be contained in.</param>
		/// <param name="element">An element node is contained in or null.</param>
		/// <returns><b>true</b> if node is contained in an element, else - <b>false</b>.</returns>
		static public bool IsNodeEnclosedInElement(XmlNode node, string elementName, out XmlElement element)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (elementName == null)
				throw new ArgumentNullException("elementName");

			element = null;
			// The search starts at the parent, so a node whose own name matches is not counted as
			// enclosed by itself.
			for (XmlNode parentNode = node.ParentNode; parentNode != null; parentNode = parentNode.ParentNode)
			{
				if (parentNode.NodeType == XmlNodeType.Element && string.Equals(parentNode.Name, elementName))
				{
					element = parentNode as XmlElement;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks if provided node is of a text type.
		/// </summary>
		/// <param name="node">Node to check.</param>
		/// <returns><b>true</b> if node is a text node, otherwise - <b>false</b>.</returns>
		static public bool IsTextNode(XmlNode node)
		{
			return node != null && (node.NodeType == XmlNodeType.Text ||
				node.NodeType == XmlNodeType.Whitespace ||
				node.NodeType == XmlNodeType.SignificantWhitespace);
		}

		/// <summary>
		/// Checks if provided node is of an element type.
		/// </summary>
		/// <param name="node">Node to check.</param>
		/// <returns><b>true</b> if node is an element node, otherwise - <b>false</b>.</returns>
		static public bool IsElementNode(XmlNode node)
		{
			return node != null && node.NodeType == XmlNodeType.Element;
		}
		#endregion

		#region Text nodes methods
		/// <summary>
		/// Splits the specified character data into a pair. The argument must not be <b>null</b> and it
		/// must have parent, otherwise exceptions are thrown.
		/// </summary>
		/// <param name="node">The character data node to split.</param>
		/// <param name="offset">The offset at which the character data should be split.</param>
		/// <returns>The newly created <see cref="XmlText"/> node that is counterpart to the
		/// splitted node.</returns>
		static public XmlCharacterData SplitTextNode(XmlCharacterData node, int offset)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			// Offset is not checked against negative values here; Substring and DeleteData throw
			// on those. An offset equal to Length yields an empty trailing text node.
			if (offset > node.Length)
				throw new ArgumentOutOfRangeException("offset");
			if (node.ParentNode == null)
				throw new InvalidOperationException();

			int rightTextLength = node.Length - offset;
			string textData = node.Substring(offset, rightTextLength);

			// The tail is removed from the original before the new node is inserted, so the node
			// keeps its identity and the first offset characters; for "abcdef" at 2, node holds
			// "ab" and the new node "cdef".
			node.DeleteData(offset, rightTextLength);
			// The counterpart is always XmlText, even when the split node is whitespace or CDATA.
			XmlText newNode = node.OwnerDocument.CreateTextNode(textData);
			node.ParentNode.InsertAfter(newNode, node);
			return newNode;
		}
		#endregion

		#region Splitting nodes methods
		/// <summary>
		/// Splits the parent of the specified <b>node</b> in two.
		/// </summary>
		/// <param name="node">The node to split parent for.</param>
		/// <param name="maxSplitNode">Specifies highest level ancestor to split. May not split this specific level ancestor.</param>
		/// <param name="includeNode">If <b>true</b> includes <b>node</b>
		/// as the first node in the second half of the split ancestor. Otherwise <b>node</b> is not
		/// included in the second half.</param>
		/// <param name="validator">The <see cref="XmlValidator"/> for document.</param>
		/// <returns>The newly created node only if <b>node</b>'s ancestor was split. Otherwise <b>null</b>.</returns>
		static internal XmlNode SplitNode(XmlNode node, XmlNode maxSplitNode, bool includeNode, XmlValidator validator)
		{
			// Returns null if maxSplitNode is not a true ancestor, which also covers node being
			// maxSplitNode itself.
			if (!AreNodesInParentChildRelationship(maxSplitNode, node))
				return null;

			// Step 1: Creating a new node
			XmlNode parent = node.ParentNode;
			if (parent == null)
				return null;
			// A shallow clone copies the parent's name and attributes but no children, so it can
			// take the left half.
			XmlNode newParent = parent.CloneNode(false);

			// Step 2: Moving child nodes to the new node
			XmlNode child = parent.FirstChild;
			// With includeNode the node itself joins the left half; otherwise it stays as the
			// first child of the right half.
			XmlNode splitNode = includeNode ? node.NextSibling : node;
			// Every child before splitNode moves to the clone; if splitNode is null all children
			// move and the original is left empty.
			while (child != splitNode)
			{
				XmlNode next = child.NextSibling;
				newParent.AppendChild(child); //moves the child node automatically
				child = next;
			}

			// Step 4: Checking newly created element to ensure that it will be validated properly. This
			// operation prevents from creating text elements with whitespaces only, thus rendering parent
			// node uneditable.
			XmlNode cursorPositionNode = parent;
			// includeNode is reused for the next level: when the left half is kept, the split
			// continues after it so the left half goes to the left side of the grandparent split.
			includeNode = false;
			// A left half with only insignificant whitespace is never inserted, to avoid an
			// uneditable empty element in the document.
			if (ElementHasSignificantContent(newParent, validator))
			{
				parent.ParentNode.InsertBefore(newParent, parent);
				cursorPositionNode = newParent;
				includeNode = true;
			}
			// An original emptied by the move is removed, so the recursion below may continue from
			// a node that is already detached.
			if (!ElementHasSignificantContent(parent, validator))
				RemoveNode(parent);

			// Step 3: Performing a recursive call of the method with a new pair of nodes.
			if (parent != maxSplitNode)
				return SplitNode(cursorPositionNode, maxSplitNode, includeNode, validator);
			else
				return newParent; //returns newly created node - half of original ancestor node
		}
		#endregion

		#region Paragraph splitting methods
		/// <summary>
		/// Does paragraph splitting causing moving node to upper level (as result - two lists: selected nodes and unselected nodes).
		/// </summary>
		/// <param name="node">Node to move to upper level.</param>
		/// <param name="validator">The <see cref="XmlValidator"/> for document.</param>
		/// <param name="encloseContent">If <b>true</b> - enclose node's content by it's parent's clone; else - just splits parent and moves node to upper level.</param>
		static internal void MoveNodeToUpperLevel(XmlNode node, XmlValidator validator, bool encloseContent)
		{
			XmlNode parentNode = node.ParentNode;
			if (parentNode == null)
				return;

			XmlNode parentParentNode = parentNode.ParentNode;
			if (parentParentNode == null)
				return;

			if (encloseContent)
			{
				// Each node is replaced by a shallow clone of its parent holding deep copies of
				// its old children, so the content keeps the parent's formatting after moving up.
				XmlNode newNode = parentNode.CloneNode(false);
				SetNodeContent(node, newNode, false);
				// The outer copy replaces node's children with a clone of newNode, which now holds
				// the old content.
				SetNodeContent(newNode, node, true);
			}

			XmlNode newParentNode = parentNode.CloneNode(false);
			bool moveNode = false;
			List<XmlNode> childrenToRemove = new List<XmlNode>();
			// Moving after-child nodes of parent to the new parent using List.
			// Do not do this in one loop because we remove child nodes from parent node.
			foreach (XmlNode childNode in parentNode.ChildNodes)
			{
				// Children after node are collected first because moving them while enumerating
				// ChildNodes would change the live list.
				if (!moveNode)
					moveNode = childNode == node;
				else
					childrenToRemove.Add(childNode);
			}
			foreach (XmlNode childNode in childrenToRemove)
				newParentNode.AppendChild(childNode);

			// Move node to upper level
			if (ElementHasSignificantContent(newParentNode, validator))
				parentParentNode.InsertAfter(newParentNode, parentNode);
			// InsertAfter detaches node from parentNode first, so parentNode keeps only the
			// children that preceded node.
			parentParentNode.InsertAfter(node, parentNode);
			// Check for empty element
			if (!ElementHasSignificantContent(parentNode, validator))
				parentParentNode.RemoveChild(parentNode);
		}
		#endregion

		#region Getting next-previous text methods
		/// <summary>
		/// Returns displayable string representation for value of character data type node - XmlText, XmlWhiteSpace, XmlSignificantWhitespace.
		/// Every run of whitespace characters is replaced by a single <see cref="SpaceSymbolString"/>.
		/// </summary>
		/// <param name="text">String for representation.</param>
		/// <returns>The text with whitespace runs replaced.</returns>
		static public string GetDisplayableCharacterData(string text)
		{
			// Every whitespace run, including newlines and tabs, becomes one space; for "a \n\t b"
			// the result is "a b". Throws on null text.
			return ((wsCleaningRegex.Replace(text, XmlNodeHelper.SpaceSymbolString)));
		}

		/// <summary>
		/// This method gets next XmlNode by scanning document like XML text: this is the next &lt;TagName ... ... &gt; string.
		/// </summary>
		/// <param name="currentNode">Current <see cref="XmlNode"/>.</param>
		/// <param name="lastNode">Last <see cref="XmlNode"/>, is the border for iteration.</param>
		/// <param name="iterateThroughChildNodes">If <b>true</b> - iterates nodes through all children, else - without iterating through children.</param>
		/// <returns>Returns next <see cref="XmlNode"/>.</returns>
		static public XmlNode GetNextXmlNode(XmlNode currentNode, XmlNode lastNode, bool iterateThroughChildNodes)
		{
			return GetNextXmlNode(currentNode, lastNode, iterateThroughChildNodes, false);
		}

		/// <summary>
		/// This method gets next XmlNode by scanning document like XML text: this is the next &lt;TagName ... ... &gt; string.
		/// </summary>
		/// <param name="currentNode">Current <see cref="XmlNode"/>.</param>
		/// <param name="lastNode">Last <see cref="XmlNode"/>, is the border for iteration.</param>
		/// <param name="iterateThroughChildNodes">If <b>true</b> - iterates nodes through all children, else - without iterating through children.</param>
		/// <param name="elementsOnly">If <b>true</b> - iterates elements only, else - iterates any node.</param>
		/// <returns>Returns next <see cref="XmlNode"/>.</returns>
		static public XmlNode GetNextXmlNode(XmlNode currentNode, XmlNode lastNode, bool iterateThroughChildNodes, bool elementsOnly)
		{
			XmlNode nextNode = null;
			bool success = false;

			while (!success)
			{
				// Once currentNode equals lastNode or is null, nextNode stays as last computed; in
				// the first pass it stays null, which ends the loop.
				if (currentNode != lastNode && currentNode != null)
				{
					nextNode = iterateThroughChildNodes && currentNode.HasChildNodes ? currentNode.FirstChild : currentNode.NextSibling;
					if (nextNode == null)
					{
						XmlNode parentNode = currentNode.ParentNode;
						// Climbs until an ancestor has a next sibling; the climb stops at lastNode
						// so the walk never leaves the subtree bounded by it.
						while (parentNode != null && parentNode.NextSibling == null && parentNode != lastNode)
							parentNode = parentNode.ParentNode;
						if (parentNode != null)
							nextNode = parentNode != lastNode ? parentNode.NextSibling : lastNode;
					}
				}

				// With elementsOnly, non-element nodes are skipped by looping again from them;
				// null or lastNode always ends the loop.
				success = nextNode == null || nextNode == lastNode || !elementsOnly || nextNode.NodeType == XmlNodeType.Element;
				if (!success)
					currentNode = nextNode;
			}

			return nextNode;
		}

		/// <summary>
		/// This method gets prev XmlNode by scanning document like XML text: this is the prev &lt;TagName ... ... &gt; string.
		/// </summary>
		/// <param name="currentNode">Current <see cref="XmlNode"/>.</param>
		/// <param name="lastNode">Last <see cref="XmlNode"/>, is the border for iteration.</param>
		/// <param name="iterateThroughChildNodes">If <b>true</b> - iterates nodes through all children, else - without iterating through children.</param>
		/// <returns>Returns prev <see cref="XmlNode"/>.</returns>
		static public XmlNode GetPreviousXmlNode(XmlNode currentNode, XmlNode lastNode, bool iterateThroughChildNodes)
		{
			XmlNode prevNode = null;

			if (currentNode != lastNode && currentNode != null)
			{
				// This mirrors the forward walk but enters a node's last child, so it is not the
				// exact reverse of document order.
				prevNode = iterateThroughChildNodes && currentNode.HasChildNodes ? currentNode.LastChild : currentNode.PreviousSibling;
				if (prevNode == null)
				{
					XmlNode parentNode = currentNode.ParentNode;
					while (parentNode != null && parentNode.PreviousSibling == null && parentNode != lastNode)
						parentNode = parentNode.ParentNode;
					if (parentNode != null)
						prevNode = parentNode != lastNode ? parentNode.PreviousSibling : lastNode;
				}
			}
			return prevNode;
		}
		#endregion

		#region Nodes indexes manipulating methods
		/// <summary>
		/// Returns a node index.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>Node index.</returns>
		static public long GetNodeIndex(XmlNode node)
		{
			// The index is zero based among all sibling nodes of any type, counted by walking
			// back.
			long index = 0;
			XmlNode prevNode = node;
			while (prevNode.PreviousSibling != null)
			{
				prevNode = prevNode.PreviousSibling;
				index++;
			}
			return index;
		}

		/// <summary>
		/// Gets the node's parents array. Argument must not be <b>null</b>.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>An array of ancestors of <b>node</b>.</returns>
		static public XmlNode[] GetParents(XmlNode node)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (node.OwnerDocument == null)
				throw new ArgumentException();

			List<XmlNode> lst = new List<XmlNode>();

			XmlDocument owner = node.OwnerDocument;
			XmlNode parentNode = node;
			// The chain stops at the owner document; a null before reaching it means the node is
			// detached and the call throws.
			while (parentNode != owner && parentNode != null)
			{
				lst.Add(parentNode);
				parentNode = parentNode.ParentNode;
			}
			if (parentNode == owner)
				lst.Add(parentNode);
			else
				throw new InvalidOperationException();
			// Reversed so the array runs from the document down to the node itself, which lets
			// common-prefix comparisons start at the root.
			lst.Reverse();
			return lst.ToArray();
		}

		/// <summary>
		/// Gets the common parent for the two nodes or null if no one is found.
		/// </summary>
		/// <param name="node1">The node1.</param>
		/// <param name="node2">The node2.</param>
		/// <returns>The common parent of <b>node1</b> and <b>node2</b> or null if method call is invalid.</returns>
		static public XmlNode GetCommonParent(XmlNode node1, XmlNode node2)
		{
			// A null argument yields the other node rather than null.
			if (node1 == null)
				return node2;
			if (node2 == null)
				return node1;

			XmlNode commonParent = null;
			if (node1 != node2)
			{
				XmlNode[] parents1 = GetParents(node1);
				XmlNode[] parents2 = GetParents(node2);
				int len = Math.Min(parents1.Length, parents2.Length);
				// The last matching entry of the two root-first chains is the deepest shared
				// ancestor, which can be one of the nodes itself.
				for (int i = 0; i < len; i++)
				{
					if (parents1[i] != parents2[i])
						break;
					commonParent = parents1[i];
				}
			}
			else
				commonParent = node1;
			return commonParent;
		}
		#endregion

		#region Getting children methods
		/// <summary>
		/// Returns an index of a specified node with respect to the parent node. If <b>node</b> is not contained within
		/// a <b>parentNode</b> and is above the provided parent, <see cref="ArgumentException"/> is thrown.
		/// </summary>
		/// <param name="node">Node for which an index is aquired.</param>
		/// <param name="parentNode">A parent node used to search an index.</param>
		/// <returns>An index of a specified node with respect to the parent node.</returns>
		static public int GetIndexByNode(XmlNode node, XmlNode parentNode)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");
			if (!AreNodesInParentChildRelationship(parentNode, node))
				throw new ArgumentException();

			// The count starts at 1 for the first child, and the final increment puts node one
			// past its predecessor, so parentNode.FirstChild gets 2; GetNodeByIndex with the same
			// parent uses 1 for it, so the two numberings differ by one.
			int nodeIndex = 1;
			XmlNode tempNode = GetNextXmlNode(parentNode.FirstChild, node, true);
			while (tempNode != node && tempNode != null)
			{
				nodeIndex++;
				tempNode = GetNextXmlNode(tempNode, node, true);
			}
			if (tempNode == node)
				nodeIndex++;
			return nodeIndex;
		}

		/// <summary>
		/// Returns a node by its index with respect to the parent node. If an <b>index</b> is greater than a parent's children count,
		/// <b>null</b> is returned. If parent is empty, <see cref="ArgumentNullException"/> is thrown.
		/// </summary>
		/// <param name="index">Parent node's index, if zero - the parent is returned.</param>
		/// <param name="parentNode">A parent node.</param>
		/// <returns>The found node or <b>null</b>.</returns>
		static public XmlNode GetNodeByIndex(int index, XmlNode parentNode)
		{
			if (parentNode == null)
				throw new ArgumentNullException("parentNode");
			if (index < 0)
				throw new ArgumentOutOfRangeException("index");

			XmlNode lastNode = parentNode;
			// Index 0 returns the parent and 1 its first child; larger values step in document
			// order through descendants.
			if (index > 0)
			{
				lastNode = lastNode.FirstChild;
				for (int i = 1; i < index; i++)
				{
					// A null reached before the final step throws, while null reached on the final
					// step is returned.
					if (lastNode != null)
						lastNode = GetNextXmlNode(lastNode, parentNode, true);
					else
						throw new InvalidOperationException();
				}
			}
			return lastNode;
		}

		/// <summary>
		/// Gets the children array of the parentNode.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>All children of parameter node as array container.</returns>
		static public XmlNode[] GetChildrenArray(XmlNode node)
		{
			List<XmlNode> lst = new List<XmlNode>();
			foreach (XmlNode childNode in node.ChildNodes)
				lst.Add(childNode);
			return lst.ToArray();
		}
		#endregion

		#region Styles repository methods
		/// <summary>
		/// Returns s collection a qualified element names corresponding to element.
		/// </summary>
		/// <param name="element">The <see cref="XmlElement"/> with previously defined set of class names to search qualified tag names for.</param>
		/// <returns>A string array containing qualified element names.</returns>
		/// <example>
		/// Given instance of a p tag with class names first, second and div ancestor tag with class name parent,
		/// qualified names are: p.first, p.second, .first, .second, p, div.parent, .parent, div - in descending order (from deepest to top).
		/// </example>
		static public string[] GetQualifiedStyleNameCollection(XmlElement element)
		{
			List<string> styles = new List<string>();

			// Goes through element hierarchy top-down (to enable "inheritance" for styles)!
			// If is from head element, goes down to html element, from body - to body element corresponding to current document.
			XmlElement htmlElement = element != null && element.OwnerDocument != null ? element.OwnerDocument.DocumentElement : null;
			// Styles are listed from the element upwards and stop before the document element,
			// which is never included.
			while (element != null && element != htmlElement)
			{
				string[] classNames = GetClassNamesCollection(element);
				string tagName = element.Name;

				if (classNames.Length > 0)
				{
					foreach (string className in classNames)
						styles.Add(string.Format("{0}.{1}", tagName, className));
					foreach (string className in classNames)
						styles.Add(string.Format(".{0}", className));
				}

				styles.Add(tagName);
				XmlNode parent = element;
				// Climbs past non-element parents so that the next element up is found even
				// through non-element ancestors.
				while (parent != null && parent.ParentNode != null && parent.ParentNode.NodeType != XmlNodeType.Element)
					parent = parent.ParentNode;
				element = parent != null ? parent.ParentNode as XmlElement : null;
			}
			string[] stylesArray = styles.ToArray();
			styles.Clear();
			styles = null;

			return stylesArray;
		}
		#endregion

		#region Conversion methods
		/// <summary>
		/// Convertes specified node to text.
		/// </summary>
		/// <param name="node">The node to be converted to text.</param>
		static public void ConvertNodeToText(XmlNode node)
		{
			string text = node.InnerText;

			XmlNode newNode = node.OwnerDocument.CreateTextNode(text);
			ReplaceNode(node, newNode, false);
		}

		/// <summary>
		/// Replaces node with another element retaining all its attributes, if any. Default value for replaceContent is false.
		/// </summary>
		/// <param name="nodeFrom">The node that will be replaced - source node.</param>
		/// <param name="nodeTo">The node to replace first node with - destination node.</param>
		/// <param name="replaceContent">If <b>true</b>, a node is replaced by content and attributes; else - just content, but not attributes.</param>
		/// <returns>A new element with same attributes as old has.</returns>
		static public XmlNode ReplaceNode(XmlNode nodeFrom, string nodeTo, bool replaceContent)
		{
			return ReplaceNode(nodeFrom, nodeTo, replaceContent, true);
		}

		/// <summary>
		/// Replaces node with another element retaining all its attributes, if any. Default value for replaceContent is false.
		/// </summary>
		/// <param name="nodeFrom">The node that will be replaced - source node.</param>
		/// <param name="nodeTo">The node to replace first node with - destination node.</param>
		/// <param name="replaceContent">If <b>true</b>, a node is replaced by content and attributes; else - just content, but not attributes.</param>
		/// <param name="copyAttributes">If true, original attributes will be copied to the new node; otherwise - no.</param>
		/// <returns>A new element with same attributes as old (if procedure is called with copyAttributes = true).</returns>
		static public XmlNode ReplaceNode(XmlNode nodeFrom, string nodeTo, bool replaceContent, bool copyAttributes)
		{
			// CreateNode with a name only produces an element-like result for element sources; the
			// namespace comes from the replaced node.
			XmlNode result = nodeFrom.OwnerDocument.CreateNode(nodeFrom.NodeType, nodeTo, nodeFrom.NamespaceURI);
			if (copyAttributes)
				CopyAttributes(nodeFrom, result);
			ReplaceNode(nodeFrom, result, replaceContent);
			return result;
		}

		/// <summary>
		/// Replaces node with another element. Arguments must not be <b>null</b>.
		/// </summary>
		/// <param name="nodeFrom">The node that will be replaced - source node.</param>
		/// <param name="nodeTo">The node to replace first node with - destination node.</param>
		/// <param name="replaceContent">If <b>true</b>, a node is replaced by content and attributes; else - just content, but not attributes. Default value is <b>false</b>.</param>
		static public void ReplaceNode(XmlNode nodeFrom, XmlNode nodeTo, bool replaceContent)
		{
			if (nodeFrom == null)
				throw new ArgumentNullException("nodeFrom");
			if (nodeTo == null)
				throw new ArgumentNullException("nodeTo");

			XmlNode parentNode = nodeFrom.ParentNode;
			// A detached nodeFrom is left untouched and nothing is replaced.
			if (parentNode != null)
			{
				if (replaceContent)
				{
					// The new node is inserted first so the content can be moved while the old
					// node still marks the position.
					parentNode.InsertBefore(nodeTo, nodeFrom);
					// Each append detaches the first child, so the loop ends when nodeFrom is
					// empty.
					while (nodeFrom.FirstChild != null)
						nodeTo.AppendChild(nodeFrom.FirstChild); //appending removes child from initial node automatically
					parentNode.RemoveChild(nodeFrom);
				}
				else
					parentNode.ReplaceChild(nodeTo, nodeFrom);
			}
		}
		#endregion

		#region Node removing methods
		/// <summary>
		/// Removes node from its parent tree. <see cref="RemoveNode(System.Xml.XmlNode, bool)"/> with enabled deep removal marker.
		/// </summary>
		/// <param name="node">The node to remove.</param>
		static public void RemoveNode(XmlNode node)
		{
			RemoveNode(node, true);
		}

		/// <summary>
		/// Removes node from its parent tree retaining its childrens, if any. Operation may be deep or nondeep depending on the passed value
		/// of the second parameter.
		/// </summary>
		/// <param name="node">The node to remove.</param>
		/// <param name="deep">Use deep remove: nondeep - remove tree retaining childrens, true - remove all.</param>
		static public void RemoveNode(XmlNode node, bool deep)
		{
			RemoveNode(node, deep, false);
		}

		/// <summary>
		/// Removes node from its parent tree retaining its childrens, if any. Additionally merges text neighbours.
		/// </summary>
		/// <param name="node">The node to remove.</param>
		/// <param name="deep">Use deep remove: nondeep - remove tree retaining childrens, true - remove all.</param>
		/// <param name="mergeTextNeighbours">If <b>true</b> text neighbouring with node will be merged; else - no.</param>
		static public void RemoveNode(XmlNode node, bool deep, bool mergeTextNeighbours)
		{
			XmlNode parentNode = node.ParentNode;
			if (parentNode != null)
			{
				XmlNode leftSiblingsNode = null;
				XmlNode rightSiblingsNode = null;
				if (!deep)
				{
					if (mergeTextNeighbours)
					{
						// For a non-deep removal the text merge happens at the ends of the lifted
						// children; for a deep one at the old neighbours.
						leftSiblingsNode = node.FirstChild;
						rightSiblingsNode = node.LastChild;
					}
					XmlNodeList childNodes = node.ChildNodes;
					// Children are inserted after the node from last to first so they keep their
					// order in the parent; InsertAfter detaches each, which is why the index goes
					// downward over the live list.
					for (int i = childNodes.Count-1; i >= 0; i--)
						parentNode.InsertAfter(childNodes[i], node);
				}
				else if (mergeTextNeighbours)
				{
					leftSiblingsNode = node.PreviousSibling;
					rightSiblingsNode = node.NextSibling;
				}
				parentNode.RemoveChild(node);
				if (mergeTextNeighbours)
				{
					// The left end merges with its previous sibling and the right end with its
					// next; either does nothing unless it is a text node.
					MergeWithTextNeighbour(leftSiblingsNode, true);
					MergeWithTextNeighbour(rightSiblingsNode, false);
				}
			}
		}
		#endregion

		#region Node merging methods
		/// <summary>
		/// Merges text node value with neighbour node value. <see cref="MergeWithTextNeighbour(System.Xml.XmlNode, bool, out bool)"/> called with
		/// merge check and length.
		/// </summary>
		/// <param name="node">The node to merge with neighbour.</param>
		/// <param name="backward">If <b>true</b> - merges with previous neighbour, else - with next neighbour.</param>
		/// <returns>The number of ammounted merged chars.</returns>
		static public int MergeWithTextNeighbour(XmlNode node, bool backward)
		{
			bool merged = false;
			return MergeWithTextNeighbour(node, backward, out merged);
		}

		/// <summary>
		/// Merges text node value with neighbour node value. The node must be text node (whitespace, text or significant whitespace). The neighbour
		/// with which it will be merged either previous ("merge backwards") or next ("merge forwards") and must be of the same type. If merge is successful
		/// the parameter is set: "merge" - <b>true</b>.
		/// </summary>
		/// <param name="node">The node to merge with neighbour.</param>
		/// <param name="backward">If <b>true</b> - merges with previous neighbour, else - with next neighbour.</param>
		/// <param name="merged">If process was successfull - <b>true</b>, otherwise - <b>false</b>.</param>
		/// <returns>The number of ammounted merged chars.</returns>
		static public int MergeWithTextNeighbour(XmlNode node, bool backward, out bool merged)
		{
			int ammount = 0;
			merged = false;
			if (backward)
			{
				// Only an XmlText node absorbs a neighbour; the neighbour may be text or either
				// whitespace kind and is then removed.
				if (node != null && node.PreviousSibling != null && node.PreviousSibling.ParentNode != null && node.NodeType == XmlNodeType.Text &&
					(node.PreviousSibling.NodeType == XmlNodeType.Text || node.PreviousSibling.NodeType == XmlNodeType.Whitespace ||
						node.PreviousSibling.NodeType == XmlNodeType.SignificantWhitespace))
				{
					// Returns the length of the absorbed text, which is the shift a caret offset
					// inside node needs after a backward merge.
					ammount = node.PreviousSibling.Value.Length;
					node.Value = node.Value.Insert(0, node.PreviousSibling.Value);
					node.PreviousSibling.ParentNode.RemoveChild(node.PreviousSibling);
					merged = true;
				}
			}
			else
			{
				if (node != null && node.NextSibling != null && node.NextSibling.ParentNode != null && node.NodeType == XmlNodeType.Text)
				{
					if (node.NextSibling.NodeType == XmlNodeType.Text || node.NextSibling.NodeType == XmlNodeType.Whitespace ||
						node.NextSibling.NodeType == XmlNodeType.SignificantWhitespace)
					{
						ammount = node.NextSibling.Value.Length;
						node.Value += node.NextSibling.Value;
						node.NextSibling.ParentNode.RemoveChild(node.NextSibling);
						merged = true;
					}
				}
			}
			return ammount;
		}
		#endregion

		#region Children manipulation methods
		/// <summary>
		/// Adds a new child at specified index to node.
		/// </summary>
		/// <param name="node">The node to add child to.</param>
		/// <param name="elementName">The child element name.</param>
		/// <param name="refNode">The reference node to insert new child after; if null - child will be inserted as first one.</param>
		/// <returns>A created child node or <b>null</b> if couldn't create a child for specified node.</returns>
		static public XmlNode AddChildNode(XmlNode node, string elementName, XmlNode refNode)
		{
			if (node != null && node.NodeType == XmlNodeType.Element)
			{
				XmlNode newNode = node.OwnerDocument.CreateElement(elementName, node.OwnerDocument.DocumentElement.NamespaceURI);
				if (refNode == null)
					node.PrependChild(newNode);
				else
					node.InsertAfter(newNode, refNode);
				return newNode;
			}
			return null;
		}
		#endregion

		#region ID methods
		static private ulong ids = 0;

		/// <summary>
		/// Returns next free temporary id.
		/// </summary>
		/// <returns>Next unique temporary id.</returns>
		static public string GetNextID()
		{
			// IDs are process wide and only reset by SetIDs, so repeated calls keep increasing
			// until the next reset.
			ids++;
			return Const.IDs.PrefixTempID + ids;
		}

		/// <summary>
		/// Recursively sets IDs for all XML elements if theirs ids are null or empty.
		/// </summary>
		/// <param name="document">The document which IDs to set.</param>
		static public void SetIDs(XmlDocument document)
		{
			// Resetting the counter is only sound because the whole tree is then rescanned and
			// collisions resolved through the table.
			ids = 0; //resetting automatic ids
			Hashtable idsTable = new Hashtable();
			SetIDs(document.DocumentElement, idsTable);
		}

		/// <summary>
		/// Recursively sets ids for all XML elements if theirs ids are null or empty.
		/// </summary>
		/// <param name="node">Node from which recursive call is initialied.</param>
		/// <param name="ids">The hashtable with used ids.</param>
		static private void SetIDs(XmlNode node, Hashtable ids)
		{
			if (node == null)
				return;
			if (node is XmlElement)
				CreateID(node as XmlElement, ids);
			foreach (XmlNode child in node.ChildNodes)
				SetIDs(child, ids);
		}

		/// <summary>
		/// Recursively removes all auto generated ids from file before saving to file.
		/// </summary>
		/// <param name="node">Node from which recursive call is initialied.</param>
		static public void RemoveIDs(XmlNode node)
		{
			if (node == null)
				return;
			if (node is XmlElement)
			{
				XmlElement element = node as XmlElement;
				string id = element.GetAttribute(Const.IDs.ID);
				// Only ids with the temporary prefix are removed, so ids the user wrote stay.
				if (id.StartsWith(Const.IDs.PrefixTempID))
					element.RemoveAttribute(Const.IDs.ID);
			}
			foreach (XmlNode child in node.ChildNodes)
				RemoveIDs(child);
		}

		/// <summary>
		/// Creates an auto id for element.
		/// </summary>
		/// <param name="element">Element for which id is created.</param>
		/// <param name="ids"><see cref="Hashtable"/> with all already created ids; if id for this element is auto generated its id is also added to table.</param>
		static public void CreateID(XmlElement element, Hashtable ids)
		{
			string id = element.GetAttribute(Const.IDs.ID);
			string newId = null;

			// Check is there an id
			if (!string.IsNullOrEmpty(id))
			{
				// Check when element with this id already exists
				if (ids != null && ids.Contains(id) || ids == null && Common.GetXmlElementById(element.OwnerDocument, id) != null)
				{
					// If the id is auto generated it will always be unique => no problem
					if (!id.StartsWith(Const.IDs.PrefixTempID))
					{
						// This element id is not unique
						int counter = 1;
						while (true)
						{
							// A duplicated user id gets a numeric suffix; for "note" taken,
							// "note1" is tried, then "note2", until free.
							newId = id + counter;
							counter++;
							if (ids != null && ids.Contains(newId))
								continue;
							// With a table only the table decides; without one the document lookup
							// decides.
							if (ids != null || Common.GetXmlElementById(element.OwnerDocument, newId) == null)
								break;
						}
					}
					else
						newId = GetNextID();
				}
			}
			else
				newId = GetNextID();


			// If the id was generated set it to element
			if (newId != null)
			{
				element.SetAttribute(Const.IDs.ID, newId);
				id = newId;
			}
			// Add used id to list, if any
			if (ids != null)
				ids[id] = null;
		}
		#endregion

		#region Node definition methods
		/// <summary>
		/// Checks is specified node contained within xml document (is it's parent root HTML/document element or is any
		/// of it's parents).
		/// </summary>
		/// <param name="node">The node to check.</param>
		/// <returns>Returns <b>true</b> if child of document element - then it is in document; otherwise - returns <b>false</b>.</returns>
		static public bool IsNodeInDocument(XmlNode node)
		{
			if (node == null)
				return false;

			XmlNode parentNode = node.ParentNode;
			if (parentNode == null)
				return false;

			// A node is in the document only if some ancestor is a direct child of the document
			// element; the document element itself returns false.
			if (node.ParentNode == node.OwnerDocument.DocumentElement)
				return true;

			return IsNodeInDocument(parentNode);
		}
		#endregion

		#region Get children with definite names
		/// <summary>
		/// Gets all children which names matches given.
		/// </summary>
		/// <param name="nodes">List of nodes.</param>
		/// <param name="names">List of strings containing children names.</param>
		/// <returns>Returns list containing all found children.</returns>
		static public List<XmlNode> GetChildrenWithNames(List<XmlNode> nodes, List<string> names)
		{
			List<XmlNode> lst = new List<XmlNode>();
			for (int i = 0; i < nodes.Count; i++)
				GetChildrenWithNames(nodes[i], names, lst);
			return lst;
		}

		/// <summary>
		/// Gets children with defined names list.
		/// </summary>
		/// <param name="node">Node to check its children.</param>
		/// <param name="names">List of children names.</param>
		/// <param name="foundNodes">List of nodes to add found children to.</param>
		static private void GetChildrenWithNames(XmlNode node, List<string> names, List<XmlNode> foundNodes)
		{
			// A match stops the descent, so nested matches inside a found node are not returned.
			if (names.Contains(node.Name))
			{
				foundNodes.Add(node);
				return;
			}
			for (int i = 0; i < node.ChildNodes.Count; i++)
				GetChildrenWithNames(node.ChildNodes[i], names, foundNodes);
		}
		#endregion

		#region Get node's parents with defined names
		/// <summary>
		/// Gets parent with one of the defined names.
		/// </summary>
		/// <param name="node">Child node to get the parent for.</param>
		/// <param name="names">List of parent names; strings must be lowercase.</param>
		/// <returns>Returns found parent node; if is not found - <b>null</b>.</returns>
		static public XmlNode GetParentWithName(XmlNode node, List<string> names)
		{
			while (node != null)
			{
				// Only the node name is lowered, so the list must hold lowercase names to match.
				if (names.Contains(node.Name.ToLower()))
					return node;
				node = node.ParentNode;
			}
			return null;
		}
		#endregion

		#region Get leaves
		/// <summary>
		/// Gets leaves for a list of nodes.
		/// </summary>
		/// <param name="nodes">List of nodes to create leaves from.</param>
		/// <returns>Return a <see cref="List{T}"/> of leaves.</returns>
		static public List<XmlNode> GetLeaves(List<XmlNode> nodes)
		{
			List<XmlNode> lst = new List<XmlNode>();
			for (int i = 0; i < nodes.Count; i++)
				GetLeaves(nodes[i], lst);
			return lst;
		}

		/// <summary>
		/// Gets node leaves, if is a leaf - add to list, else - add all it's children.
		/// </summary>
		/// <param name="node">Node, from which method is currently called.</param>
		/// <param name="leaves">The <see cref="List{T}"/> of leaves to fill in.</param>
		static private void GetLeaves(XmlNode node, List<XmlNode> leaves)
		{
			// Every childless node is a leaf, including empty elements and attribute-free text.
			if (!node.HasChildNodes)
			{
				leaves.Add(node);
				return;
			}
			for (int i = 0; i < node.ChildNodes.Count; i++)
				GetLeaves(node.ChildNodes[i], leaves);
		}

		/// <summary>
		/// Checks if specified element has content (is not empty).
		/// </summary>
		/// <param name="node">Element to check.</param>
		/// <returns>Returns <b>true</b> if element has content; otherwise - <b>false</b>.</returns>
		static public bool NodeHasContent(XmlNode node)
		{
			if ((node.NodeType == XmlNodeType.Text) || (node.NodeType == XmlNodeType.Whitespace) || (node.NodeType == XmlNodeType.SignificantWhitespace))
				return node.Value.Length > 0;

			string name = node.Name;
			// These tags count as content even when empty because they render on their own.
			if (name == "br" || name == "hr" || name == "img" || name == "object" || name == "input")
				return true;
			if (node.ChildNodes.Count == 0)
				return false;
			foreach (XmlNode childNode in node.ChildNodes)
				if (NodeHasContent(childNode))
					return true;
			return false;
		}
		#endregion

		#region Getting specific xml elements
		/// <summary>
		/// Gets body content element from specified document. The element is returned if document element is HTML and there is only one child of
		/// name "body", otherwise - <b>null</b>.
		/// </summary>
		/// <param name="document">Document to get body element from.</param>
		/// <returns>Body element.</returns>
		static public XmlElement GetBodyElement(XmlDocument document)
		{
			return GetElementByName(document, "body");
		}

		/// <summary>
		/// Gets head element from specified document. The element is returned if document element is HTML and there is only one child of
		/// name "head", otherwise - <b>null</b>.
		/// </summary>
		/// <param name="document">Document to get head element from.</param>
		/// <returns>Head element.</returns>
		static public XmlElement GetHeadElement(XmlDocument document)
		{
			return GetElementByName(document, "head");
		}

		/// <summary>
		/// Gets element of defined name from specified document.
		/// </summary>
		/// <param name="document">Document containing such element.</param>
		/// <param name="name">Element name to get.</param>
		/// <returns>Needed element or <b>null</b> if element is not found or document does not contain root element as HTML, or there is more than
		/// one element of defined type or xml document.</returns>
		static public XmlElement GetElementByName(XmlDocument document, string name)
		{
			XmlElement element = null;
			if (document != null && document.DocumentElement != null && document.DocumentElement.Name.Trim().ToLower() == "html")
			{
				XmlNodeList list = document.DocumentElement.GetElementsByTagName(name);
				// A body or head present zero times or more than once gives null.
				if (list != null && list.Count == 1)
					element = list[0] as XmlElement;
			}
			return element;
		}
		#endregion

		#region NodeChanged
		/// <summary>
		/// Finds element for NodeChangedEventArgs.
		/// </summary>
		/// <param name="e">Event args.</param>
		/// <returns>Returns found element; if not found - <b>null</b>.</returns>
		static public XmlElement GetElement(XmlNodeChangedEventArgs e)
		{
			// The node, then the old parent, then the new parent is tried, so for a removal the
			// old location is reported.
			if (e.Node != null && e.Node is XmlElement)
				return e.Node as XmlElement;
			if (e.OldParent != null)
				return GetElement(e.OldParent);
			if (e.NewParent != null)
				return GetElement(e.NewParent);
			return null;
		}

		/// <summary>
		/// Finds element for xml node- checks node, attribute are in; if not found search next in parent; it not found - <b>null</b>.
		/// </summary>
		/// <param name="node">Node to get the element for.</param>
		/// <returns>Returns XmlElement if found.</returns>
		static public XmlElement GetElement(XmlNode node)
		{
			if (node == null)
				return null;
			if (node is XmlAttribute)
				return (node as XmlAttribute).OwnerElement;
			if (node is XmlElement)
				return node as XmlElement;
			return GetElement(node.ParentNode);
		}

		/// <summary>
		/// Finds attribute for NodeChangedEventArgs.
		/// </summary>
		/// <param name="e"><see cref="XmlNodeChangedEventArgs"/>to get attribute for.</param>
		/// <returns>Returns <see cref="XmlAttribute"/> if found; otherwise - <b>null</b>.</returns>
		static public XmlAttribute GetAttribute(XmlNodeChangedEventArgs e)
		{
			if (e.Node != null && e.Node is XmlAttribute)
				return e.Node as XmlAttribute;
			if (e.OldParent != null && e.OldParent is XmlAttribute)
				return e.OldParent as XmlAttribute;
			if (e.NewParent != null && e.NewParent is XmlAttribute)
				return e.NewParent as XmlAttribute;
			return null;
		}
		#endregion

		#region Node merging
		/// <summary>
		/// Merges neighbour nodes of the same type retaining all it's content or attributes if any. If all children of specific parent
		/// are merged should call merged.Normalize() to normalize it - merge seperate text tags and remove matching attributes.
		/// </summary>
		/// <param name="nodes">List of nodes to merge.</param>
		static public void MergeNeighbourNodesWithSameName(List<XmlNode> nodes, bool mergeNodesWithSameAttributes)
		{
			foreach (XmlNode node in nodes)
			{
				bool mergeWithPrev = false;
				bool mergeWithNext = false;
				XmlNode prev = node.PreviousSibling;
				// Neighbours that are themselves in the list are skipped so two listed nodes are
				// not merged with each other here.
				if (prev != null && !nodes.Contains(prev) && prev.NodeType == node.NodeType && prev.Name == node.Name)
					if (!mergeNodesWithSameAttributes || ElementsHasSameAttributes(prev as XmlElement, node as XmlElement))
						mergeWithPrev = true;
				XmlNode next = node.NextSibling;
				if (next != null && !nodes.Contains(next) && next.NodeType == node.NodeType && next.Name == node.Name)
					if (!mergeNodesWithSameAttributes || ElementsHasSameAttributes(next as XmlElement, node as XmlElement))
						if (!mergeWithPrev || ElementsHasSameAttributes(prev as XmlElement, next as XmlElement))
							mergeWithNext = true;
				if (mergeWithPrev)
					MergeNodes(prev, node, true);
				if (mergeWithNext)
					MergeNodes(mergeWithPrev ? prev : node, next, false);
				if (mergeWithPrev && !mergeWithNext)
					prev.Normalize();
				if (mergeWithNext)
					next.Normalize();
			}
		}

		/// <summary>
		/// Merges two nodes.
		/// </summary>
		/// <param name="node1">Node 1 to merge.</param>
		/// <param name="node2">Node 2 to merge.</param>
		/// <param name="useFirstNodeAsMain">If <b>true</b> - first node will be used as main merge node; else - second node will be used.</param>
		static public void MergeNodes(XmlNode node1, XmlNode node2, bool useFirstNodeAsMain)
		{
			XmlNode mainNode = useFirstNodeAsMain ? node1 : node2;
			// If node to merge is list - all list items becomes of the same style.
			bool isList = mainNode.Name == "ol" || mainNode.Name == "ul" || mainNode.Name == "dl";
			XmlNode itemNode = useFirstNodeAsMain ? node1.LastChild : node2.FirstChild;
			// For lists, the class of the boundary item of the main node is copied to matching
			// items moved over, so the merged list items share one style.
			string classProperty = isList && itemNode != null && itemNode is XmlElement ? (itemNode as XmlElement).GetAttribute("class") : null;
			string itemName = !string.IsNullOrEmpty(classProperty) ? itemNode.Name : null;
			// Children are taken from the start of node2 when appending, or from the end of node1
			// when prepending, so order is kept.
			XmlNode childNode = useFirstNodeAsMain ? node2.FirstChild : node1.LastChild;
			while (childNode != null)
			{
				if (childNode is XmlElement && !string.IsNullOrEmpty(classProperty) && childNode.Name == itemName)
					(childNode as XmlElement).SetAttribute("class", classProperty);
				if (useFirstNodeAsMain)
					node1.AppendChild(childNode); //appending removes child from source node automatically
				else
					node2.PrependChild(childNode);
				childNode = useFirstNodeAsMain ? node2.FirstChild : node1.LastChild;
			}
			if (useFirstNodeAsMain)
				RemoveNode(node2, true);
			else
				RemoveNode(node1, true);
		}

		/// <summary>
		/// Checks if both XmlElement objects has the same list of attributes (names and values).
		/// </summary>
		/// <param name="element1">The first element.</param>
		/// <param name="element2">The second element.</param>
		/// <returns><b>true</b> if two elements have the same set of attributes, otherwise - <b>false</b>.</returns>
		static public bool ElementsHasSameAttributes(XmlElement element1, XmlElement element2)
		{
			if (element1 == null)
				return false;
			if (element2 == null)
				return false;
			foreach (XmlAttribute attr in element1.Attributes)
				if (attr.Name != "id" && String.Compare(element2.GetAttribute(attr.Name), attr.Value, true) != 0)
					return false;
			foreach (XmlAttribute attr in element2.Attributes)
				if (attr.Name != "id" && String.Compare(element1.GetAttribute(attr.Name), attr.Value, true) != 0)
					return false;
			return true;
		}
		#endregion

		#region Cell-related methods
		/// <summary>
		/// Finds topmost TD/TH node corresponding to cell startig search from specified node.
		/// </summary>
		/// <param name="cell">The node of document: the child cell node or cell itself.</param>
		/// <returns>The node corresponding to TD/TH xml element.</returns>
		static public XmlNode GetTableCell(XmlNode cell)
		{
			if (cell == null)
				return null;
			if (IsTableCellTagName(cell.Name))
				return cell;
			return GetTableCell(cell.ParentNode);
		}

		/// <summary>
		/// Checks if passed <see cref="XmlNode"/> is TD or TH cell node, i.e. has names "th" or "td" (case-insensitive).
		/// </summary>
		/// <param name="node">Node to check.</param>
		/// <returns>Returns <b>true</b> if is table cell node (TD or TH); <b>false</b> - in other cases.</returns>
		static public bool IsTableCellTag(XmlNode node)
		{
			return (node != null) && IsTableCellTagName(node.Name);
		}

		/// <summary>
		/// Checks if passed string is TD or TH tag name, i.e. tag name is "th" or "td" (case-insensitive).
		/// </summary>
		/// <param name="name">Tag name (without angle braces) to check.</param>
		/// <returns>Returns <b>true</b> if is TD or TH tag name; <b>false</b> - in other cases.</returns>
		static public bool IsTableCellTagName(string name)
		{
			// Throws on a null name.
			return (name.ToLower() == "td") || (name.ToLower() == "th");
		}
		#endregion

		#region Read/Write attributes methods
		/// <summary>
		/// Reads string attribute value from specified attributes collection retaining default values if attribute not found or is empty.
		/// Does not set a property if attribute is not found or is empty.
		/// </summary>
		/// <param name="attrs">Attribute collection to search target attribute in.</param>
		/// <param name="attrName">Attribute name to read value for; is case-insensitive.</param>
		/// <param name="defaultValue">Default attribute value to be set if attribute doesn't exist or is empty.</param>
		static public string ReadStringAttribute(XmlAttributeCollection attrs, string attrName, string defaultValue)
		{
			// The collection indexer matches names exactly; an empty value is returned as is
			// rather than the default.
			XmlAttribute attr = attrs[attrName];
			if (attr == null)
				return defaultValue;
			return attr.Value;
		}

		/// <summary>
		/// Reads integer attribute value from specified attributes collection retaining default value if attribute not found, is empty or
		/// could't be converted to integer.
		/// </summary>
		/// <param name="attrs">Attribute collection to search target attribute in.</param>
		/// <param name="attrName">Attribute name to read value for; is case-insensitive.</param>
		/// <param name="defaultValue">Default attribute value to be set if attribute doesn't exist or is empty.</param>
		static public int ReadIntAttribute(XmlAttributeCollection attrs, string attrName, int defaultValue)
		{
			XmlAttribute attr = attrs[attrName];
			int value = defaultValue;
			if (attr != null && !string.IsNullOrEmpty(attr.Value))
			{
				try
				{
					// Any value that fails to convert, such as "12px" or one out of Int32 range,
					// leaves the default.
					value = System.Convert.ToInt32(attr.Value);
				}
				catch { }
			}
			return value;
		}

		/// <summary>
		/// Sets the attribute to node if new attribute value is <b>null</b> or empty - removes the attribute.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="attrName">Attribute name.</param>
		/// <param name="attrValue">New attribute value.</param>
		static public void SetAttribute(XmlNode node, string attrName, string attrValue)
		{
			// A null or empty value removes the attribute instead of writing an empty one.
			if (string.IsNullOrEmpty(attrValue))
			{
				XmlAttribute attr = node.Attributes[attrName];
				if (attr != null)
					node.Attributes.Remove(attr);
				return;
			}
			XmlAttribute a = node.OwnerDocument.CreateAttribute(attrName);
			a.Value = attrValue;
			node.Attributes.SetNamedItem(a);
		}
		#endregion

		#region Scope methods
		/// <summary>
		/// Builds scope from specified node up to highest parent of tags found in root HTML element.
		/// </summary>
		/// <param name="node">The node to start scope building from.</param>
		/// <param name="scope">The passed <see cref="List{T}"/> of nodes to write scope.</param>
		static public void BuildScope(XmlNode node, List<XmlNode> scope)
		{
			scope.Clear();
			// Only element ancestors below the first "html" node are kept, ordered from the top
			// down to the node.
			while (node != null && node.Name.ToLower() != "html")
			{
				if (node.NodeType == XmlNodeType.Element)
					scope.Insert(0, node);
				node = node.ParentNode;
			}
		}
		#endregion

		#region Private methods and variables
		/// <summary>
		/// Returns a string array of all specified class names in element.
		/// </summary>
		/// <param name="element">Element to search class attribute values.</param>
		/// <returns>Returns array of class names.</returns>
		static private string[] GetClassNamesCollection(XmlElement element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			List<string> classNameList = new List<string>();
			string classNames = element.GetAttribute("class");
			if (!string.IsNullOrEmpty(classNames))
			{
				// Classes are split on spaces only, so tabs or newlines between class names stay
				// inside one name.
				string[] classNameArray = classNames.Split(' ');
				foreach (string className in classNameArray)
				{
					string clearClassName = className.Trim();
					if (clearClassName != string.Empty)
						classNameList.Add(clearClassName);
				}
				Array.Clear(classNameArray, 0, classNameArray.Length);
				classNameArray = null;
			}

			string[] result = classNameList.ToArray();
			classNameList.Clear();
			classNameList = null;
			return result;
		}

		/// <summary>
		/// Checks if node contains any child that is not an unsignificant whitespace.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="validator">The <see cref="XmlValidator"/> for document.</param>
		/// <returns><b>true</b> if node contains significant content; <b>false</b> if it contains only unsignificant whitespaces or nothing.</returns>
		static private bool ElementHasSignificantContent(XmlNode node, XmlValidator validator)
		{
			foreach (XmlNode child in node)
			{
				// An element with no children, or only insignificant whitespace, has no
				// significant content.
				if (!validator.IsUnsignificantWhiteSpace(child))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces content of node to content of another node.
		/// </summary>
		/// <param name="nodeFrom">Node to move content from.</param>
		/// <param name="nodeTo">Node to move content to.</param>
		/// <param name="useOuterXml">If <b>true</b> uses outer xml content of node; else uses inner xml and children nodes.</param>
		static public void SetNodeContent(XmlNode nodeFrom, XmlNode nodeTo, bool useOuterXml)
		{
			// nodeTo is emptied first, so nodeFrom must not be nodeTo or a descendant of it.
			while (nodeTo.FirstChild != null)
				nodeTo.RemoveChild(nodeTo.FirstChild);

			if (useOuterXml)
				nodeTo.AppendChild(nodeFrom.CloneNode(true));
			else
			{
				// Deep copies are appended, so nodeFrom keeps its own children.
				foreach (XmlNode child in nodeFrom.ChildNodes)
					nodeTo.AppendChild(child.CloneNode(true));
			}
		}
		#endregion
	}
}
