/*
 * Keeps an in-memory XHTML schema (strict or transitional, extended with custom tags) and uses it
 * to repair an XML fragment in place. CheckText loads the fragment under a temporary root element
 * in a private XmlDocument and can run the table fixer first. It then calls CheckNode, which walks
 * the tree: unknown tags are removed, and misplaced children are wrapped in default elements,
 * replaced, deleted or moved up to the parent. Missing required children and attributes are then
 * supplied, and duplicate ids are renamed. Document change events set a flag that CheckText
 * reports through isCorrected. Element.Compare ranks two descriptors by their flags and numeric
 * level to decide where a misplaced child belongs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Web;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// A single private document and id table are reused on every call, so the node that CheckText
	/// returns is replaced on the next call rather than copied.
	/// </summary>
	internal class XHTMLSchema
	{
		#region ** fields
		/// <summary>
		/// Passed to XmlNodeHelper.MoveNodeToUpperLevel when a child has to leave its parent.
		/// </summary>
		XmlValidator _xmlValidator;
		/// <summary>
		/// Its document element is the temporary parent created in the constructor, and every
		/// fragment being checked lives under it.
		/// </summary>
		XmlDocument _doc;
		/// <summary>
		/// Maps a tag name to its Element descriptor; Elem fills it during Initialize. Lookups are
		/// case-sensitive, so a tag written in another case counts as unknown and is removed.
		/// </summary>
		Hashtable _elements;
		/// <summary>
		/// Maps a CSS property name to a StyleAttribute that records every style type it was
		/// registered with; AllowedStyleAttributes fills it.
		/// </summary>
		Hashtable _styleAttributes;
		/// <summary>
		/// Set by OnNodeChanged on any insert, change or removal while tracking is on; CheckText
		/// clears it after loading and ORs it into isCorrected after checking.
		/// </summary>
		bool _changed;
		/// <summary>
		/// While true, OnNodeChanged ignores events, so loading the raw XML is not counted as a
		/// correction and does not assign ids.
		/// </summary>
		bool _trackingSuspended;
		#endregion ** fields

		#region ** private fields
		/// <summary>
		/// The order TableNodeChecker enforces among a table's direct children; names missing from
		/// this array are never reordered.
		/// </summary>
		readonly string[] _orderedTableElements = new string[] { "caption", "col", "colgroup", "thead", "tfoot", "tbody", "tr"};
		/// <summary>
		/// Maps an id value to the element that owns it. It is rebuilt whenever CheckNode starts at
		/// level 0 and shared by the recursive calls below it.
		/// </summary>
		public Hashtable _ids;

		/// <summary>
		/// Passed to the html descriptor as its default child, so content that html cannot hold
		/// directly is wrapped in body.
		/// </summary>
		const string _docTextAttr = "body";
		#endregion ** private fields

		#region ** ElementFlags definitions
		/// <summary>
		/// Bit masks combined with | into Element.Flags and tested with &amp;; each constant is a
		/// separate bit, so an element can carry several, such as tr with Table, ChildrenRequired
		/// and TableStructure.
		/// </summary>
		internal class ElementFlags
		{
			public const ulong Inline					= 0x00000001;
			public const ulong Paragraph				= 0x00000004;
			public const ulong Table					= 0x00000008;

			/// <summary>
			/// SupplementTag keeps only one kind of required child; table uses it so that either
			/// tbody or tr is accepted, not both.
			/// </summary>
			public const ulong OneTagTypeIsRequired		= 0x00000010;
		
			public const ulong TableCell				= 0x00000020;
		
			public const ulong Html						= 0x00000040;
			public const ulong Head						= 0x00000080;
			public const ulong Body						= 0x00000200;

			public const ulong PCDATA					= 0x00000400;
			/// <summary>
			/// An element with this flag and no child nodes at all gets its DefaultChildElement
			/// added by SupplementTag, for example an empty select gets an option.
			/// </summary>
			public const ulong ChildrenRequired			= 0x00000800;
			
			public const ulong List						= 0x00001000;
			public const ulong ListItem					= 0x00002000;

			public const ulong BlockContainer			= 0x00004000;
			public const ulong Form						= 0x00008000;
			/// <summary>
			/// An element with this flag and no child nodes gets placeholder text in SupplementTag.
			/// </summary>
			public const ulong TextRequired				= 0x00010000;

			/// <summary>
			/// Element.Compare uses this to tell table parts such as tr, tbody or col from cells
			/// and from other table-flagged elements.
			/// </summary>
			public const ulong TableStructure			= 0x00020000;
		}
		#endregion ** ElementFlags definitions
		
		#region ** constructor/ destructor
		/// <summary>
		/// The document and its event handlers are set up before Initialize builds the descriptor
		/// tables; Initialize reads only customTags and strict.
		/// </summary>
		public XHTMLSchema(XmlValidator validator, CustomTagSupport customTags, bool strict)
		{
			_xmlValidator = validator;
			_doc = new XmlDocument();
			// Whitespace-only text nodes are kept, so RecursiveCheckTags can tell them from real
			// text, and no external resources are resolved while parsing.
			_doc.PreserveWhitespace = true;
			_doc.XmlResolver = null;

			// A fragment can have several top-level elements or bare text, so it is parsed as the
			// inner XML of this placeholder root instead of as a document.
			XmlElement elem = _doc.CreateElement(Const.CustomTags.TempParentElement);
			_doc.AppendChild(elem);

			// One handler serves inserts, changes and removals; for all three it only has to raise
			// the change flag, and inserts also get an id.
			_doc.NodeChanged += new XmlNodeChangedEventHandler( OnNodeChanged );
			_doc.NodeInserted += new XmlNodeChangedEventHandler( OnNodeChanged );
			_doc.NodeRemoved += new XmlNodeChangedEventHandler( OnNodeChanged );

			_elements = new Hashtable();
			_styleAttributes = new Hashtable();
			_changed = false;

			Initialize( customTags, strict );
		}
		#endregion ** constructor/ destructor

		#region ** public methods
		/// <summary>
		/// Returns the temporary root holding the repaired content. isCorrected is only ever set to
		/// true, never cleared, so a caller can pass in an earlier result and keep it.
		/// </summary>
		public XmlNode CheckText(string xml, ref bool isCorrected, bool processTables)
		{
			// Tracking is suspended only around the parse, so the many inserts that InnerXml
			// causes are neither counted as changes nor given ids.
			StartupOldMode();
			_doc.FirstChild.InnerXml = xml; 
			ShutdownOldMode();

			// The flag is cleared after loading so that only edits made from here on count as
			// corrections.
			_changed = false;

			if (processTables)
			{
				// The table fixer runs before the schema walk so that CheckNode sees tables that
				// already have their required inner tags.
				XmlValidator.TableRequiredTagsFixer fixer = new XmlValidator.TableRequiredTagsFixer(_doc);
				fixer.Execute();
				isCorrected = isCorrected || fixer.IsCorrected;
			}

			// Starts at the temporary root at level 0, which gives the walk a fresh id table.
			CheckNode( _doc.FirstChild );

			isCorrected = isCorrected || _changed;
			return _doc.FirstChild;			
		}
		#endregion ** public methods

		#region ** internal methods
		/// <summary>
		/// Entry point at level 0, so each call starts with an empty id table.
		/// </summary>
		public void CheckNode(XmlNode node)
		{
			CheckNode( node, 0 );
		}

		/// <summary>
		/// Recursive check of one element and, through RecursiveCheckTags, its subtree. Non-element
		/// nodes are ignored. Attributes and ids are processed only when the subtree settled
		/// without sending children to the parent; otherwise the parent is checked again, and that
		/// pass reaches this node once more.
		/// </summary>
		public void CheckNode(XmlNode node, int level)
		{
			if (node == null || node.NodeType != XmlNodeType.Element)
				return;

			if (level == 0)
			{
				_ids = new Hashtable();
			}

			Element descriptor = null;
			string tagName = node.Name;
			// The placeholder root has no descriptor; it accepts any child and any text, and its
			// attributes are never touched.
			bool isTemp = tagName == Const.CustomTags.TempParentElement;

			if (!isTemp)
			{
				descriptor = _elements[tagName] as Element;

				// A tag missing from _elements is removed at once, including in strict mode for
				// transitional-only tags such as font or menu, which were never registered.
				if (descriptor == null) /*There isn't such element in the schema*/
				{
					XmlNodeHelper.RemoveNode( node );
					return;
				}
			}	

			XmlElement element = node as XmlElement;

			bool isOk = false;
	
			RecursiveCheckTags( element, descriptor, isTemp, level, out isOk );
		
			// Order matters: unknown attributes go first, then enum values and required or fixed
			// attributes are repaired, and last the id is registered so that a renamed id is the
			// one that ends up in _ids.
			if (isOk && !isTemp)
			{
				CleanupTagAttributes( element, descriptor );
				CheckTagAttributes( element, descriptor );
				CleanupTagID( element );
			}
		}

		/// <summary>
		/// Returns null for names the schema does not define; ModifyElement relies on this to skip
		/// unknown children.
		/// </summary>
		public Element GetElement(string name)
		{
			return _elements[name] as Element;
		}

		public StyleAttribute GetStyleAttribute(string name)
		{
			return _styleAttributes[name] as StyleAttribute;
		}
		#endregion ** internal methods

		#region ** implementation
		/// <summary>
		/// Names are gathered first and removed afterwards so the attribute collection is not
		/// changed while it is being enumerated. An attribute stays only if its exact name is a key
		/// in the descriptor's attribute table.
		/// </summary>
		private void CleanupTagAttributes(XmlElement node, Element descriptor)
		{
			List<string> notAllowedAttributes = new List<string>();

			foreach (XmlAttribute attribute in node.Attributes)
			{
				if (!descriptor.Attributes.ContainsKey( attribute.Name ))
					notAllowedAttributes.Add( attribute.Name );
			}

			foreach (string attrName in notAllowedAttributes)
			{
				node.RemoveAttribute( attrName );
			}
		}

		/// <summary>
		/// Repairs the values of the descriptor's attributes. An ENUM value that is not listed is
		/// lowered to lower case when that matches; otherwise align="middle" becomes "center" and
		/// valign="center" becomes "middle". A single-value enum is forced to its default, for
		/// example checked="true" becomes checked="checked". Any other unlisted value is removed.
		/// Then a missing Required attribute is added, and a Fixed one holding a different value is
		/// overwritten.
		/// </summary>
		private void CheckTagAttributes(XmlElement node, Element descriptor)
		{
			foreach (Attribute attr in descriptor.Attributes.Values)
			{
				string name = attr.Name;
				// An attribute counts only when it is present and Specified, so absent attributes
				// skip the enum repair and are handled by the Required check below.
				bool hasAttribute = node.HasAttribute( name ) && node.Attributes[name] != null && node.Attributes[name].Specified;
				// Missing attributes read as an empty string here.
				string value = node.GetAttribute(name) ?? string.Empty;

				if (hasAttribute && attr.AttrType == Attribute.Type.ENUM && !attr.EnumValues.Contains(value))
				{
					// Example: dir="RTL" is not in {ltr, rtl}, but "rtl" is, so the lower-cased
					// value is written back.
					if (attr.EnumValues.Contains(value.ToLower()))
					{
						node.SetAttribute(name, value = value.ToLower());
					}
					else if (string.Compare(name, "align", true) == 0 && string.Compare(value, "middle", true) == 0)
					{
						node.SetAttribute(name, value = "center");
					}
					else if (string.Compare(name, "valign", true) == 0 && string.Compare(value, "center", true) == 0)
					{
						node.SetAttribute(name, value = "middle");
					}
					else if (attr.EnumValues != null && attr.EnumValues.Count == 1 && value != attr.Value)
						node.SetAttribute(name, attr.Value ?? string.Empty);
					else
					{
						// The value is cleared as well, so the Fixed comparison below treats the
						// attribute as absent.
						node.RemoveAttribute(name);
						value = string.Empty;
					}
				}

				// Checked again because the enum repair may have just removed the attribute.
				hasAttribute = node.HasAttribute(name) && node.Attributes[name] != null && node.Attributes[name].Specified;

				// Example: img without alt gets alt="" (Value is null), style without type gets
				// type="text/css", and html's xmlns is overwritten with the fixed namespace when
				// it differs. A Fixed attribute that is absent is not added.
				if ((attr.Def == Attribute.Default.Required && !hasAttribute) || 
						(hasAttribute && attr.Def == Attribute.Default.Fixed && value != attr.Value))
				{
					string val = attr.Value ?? string.Empty;
					node.SetAttribute(name, val);
				}
			}
		}

		/// <summary>
		/// Registers the node's id in _ids, renaming it when another element already holds it. A
		/// normal id gets a numeric suffix: "x" becomes "x1", then "x2", and so on. Temporary ids
		/// (those with PrefixTempID) get a new generated id instead. An empty id is skipped.
		/// A newID that differs from id shows that the id was renamed and must be written back.
		/// </summary>
		private void CleanupTagID(XmlElement node)
		{
			string id = node.GetAttribute("id");
			// Temporary ids are recognised by their prefix; on a clash they are replaced by a
			// freshly generated id instead of a numbered one.
			bool isIDTemporary = id != null && id.StartsWith( Const.IDs.PrefixTempID );
			int counter = 1;
			string newID = id;

			if (string.IsNullOrEmpty( id ))
				return;

			bool registered = false;

			while (!registered)
			{
				// An entry that already points at this same node counts as free, so checking the
				// node again in the same pass keeps its id instead of renaming it against itself.
				XmlElement el = _ids[newID] as XmlElement;
				registered = el == null || el == node;

				if (registered)
				{
					_ids[newID] = node;
					if (newID != id)
					{
						node.SetAttribute( "id", newID );
					}
				}
				else if (isIDTemporary)
					newID = XmlNodeHelper.GetNextID(  );
				else 
				{
					// The counter keeps rising across attempts: if "x1" is also taken, the next
					// try is "x2".
					newID = id + counter;
					counter++;
				}
			}
		}

		/// <summary>
		/// Sorts each child into one of several queues, then applies the edits in a fixed order. If
		/// children had to move up, the parent is checked again and isOk is false. If anything was
		/// replaced or wrapped, the same node is checked again. Only when nothing changed are
		/// required content and the children themselves checked, and isOk set to true.
		/// </summary>
		private void RecursiveCheckTags(XmlElement node, Element descriptor, bool isTemp, int level, out bool isOk)
		{
			// Maps a child to the chain of element names it must be wrapped in, outermost first.
			Hashtable alteredNodes = new Hashtable();

			List<XmlNode> nodesToRemove = new List<XmlNode>();
			List<XmlNode> childNodesWithInvalidType = new List<XmlNode>();
			List<XmlNode> childNodesWithLowerLevel =  new List<XmlNode>();
			List<XmlNode> childNodesWithTheSameLevel = new List<XmlNode>();

			// Records which once-only child names have already been seen, so that a second
			// caption, thead or tfoot in a table is removed.
			Hashtable alreadyFoundOneTypeOfTagRequired = new Hashtable();

			// When text is allowed here, text children are skipped entirely; the placeholder root
			// always allows text.
			bool needsText = isTemp || descriptor.CanContainText();

			// True for descriptors with no allowed or required children, such as img, hr or input;
			// every element child of such a node is removed.
			bool noChildIsAllowed = !isTemp && descriptor.IsEmpty();

			bool hasAllowedOnceChildren = !isTemp && descriptor.AllowedOnceElements != null && descriptor.AllowedOnceElements.Count > 0;
		
			//fix html
			if (node.Name == "html")
				HtmlNodeChecker(node);

			//fix tables
			if (node.Name == "table")
				TableNodeChecker( node );

			// Edits are only queued during this loop, because removing or wrapping children while
			// enumerating ChildNodes would change the list being walked.
			foreach (XmlNode child in node.ChildNodes)
			{
				// Text that this element cannot hold directly.
				if (XmlNodeHelper.IsTextNode( child ) && !needsText)
				{
					// Whitespace-only text gets no chain and is not queued for removal, so it
					// stays where it is.
					bool hasRealText = Common.HasRealText( child.Value );

					string[] par = null;

					// Finds which default children would make the text legal. Example: body cannot
					// hold text, its default child is p and p allows text, so the chain is ["p"]
					// and the text gets wrapped in a new p.
					if (hasRealText)
				 		par = descriptor.FindChildElementChain( "#text" );
					
					if (par != null)
					{
						//trim whitespace from the beginning and the end of the text
						string s = child.Value;
						// Only spaces, newlines, carriage returns and tabs are trimmed, and only
						// when the text is about to be wrapped.
						string sch = child.Value.Trim( ' ', '\n', '\r', '\t' );

						if (s != sch)
						{
							child.Value = sch;
						}

						alteredNodes[child] = par;
					}
					else if (hasRealText)
						nodesToRemove.Add( child );				
				}
				else if (XmlNodeHelper.IsElementNode( child ))
				{
					// Element children of an element that allows no children are removed without
					// further classification.
					if (noChildIsAllowed)
					{
						nodesToRemove.Add( child );
						continue;
					}
					
					string childName = child.Name;

					bool ok = true;
		
					// Only the first occurrence of a once-only name is kept; later ones of the
					// same name are queued for removal.
					if (hasAllowedOnceChildren && descriptor.AllowedOnceElements.Contains( childName ))
					{
						if (alreadyFoundOneTypeOfTagRequired[childName] != null)
							ok = false;
						else
							alreadyFoundOneTypeOfTagRequired.Add( childName, "1" );
					}

					if (!ok)
						nodesToRemove.Add( child );
					else if (!isTemp && !descriptor.CanContainTag( childName ))
					{
						// A child tag with no descriptor goes to the invalid queue, where it is
						// replaced or removed.
						Element childDescriptor = _elements[childName] as Element;
						
						if (childDescriptor == null)
						{
							childNodesWithInvalidType.Add( child );
							continue;						
						}

						// Compare ranks this node against the child. Higher means the child
						// belongs below this node and may be wrapped; Lower or Equal means the
						// child belongs outside this node and is moved up; NonComparable means no
						// placement rule applies.
						Element.CompareResult compareResult = descriptor.Compare( childDescriptor );

						switch (compareResult)
						{
							case Element.CompareResult.Higher:
							{
								// Example: span directly inside ul. ul's default child li can hold
								// span, so the chain is ["li"] and the span is wrapped in an li.
								// With no chain, the child is treated as invalid.
								string [] childChainToDescriptor = descriptor.FindChildElementChain( childName );
								
								if (childChainToDescriptor != null)
									alteredNodes[child] = childChainToDescriptor;
								else
									childNodesWithInvalidType.Add( child );
							}
							break;
							case Element.CompareResult.Lower:
							{
								// Example: p inside span. Both are paragraph or inline, and span's
								// level 10 is greater than p's level 4, so the p has to leave the
								// span.
								childNodesWithLowerLevel.Add( child );
							}
							break;
							case Element.CompareResult.Equal:
							{
								// Example: h1 inside p. Both are paragraphs at level 4, so the h1
								// moves up as a sibling; the false flag passed later distinguishes
								// this case from Lower.
								childNodesWithTheSameLevel.Add( child );
							}
							break;
							default:
							{
								childNodesWithInvalidType.Add( child );
							}
							break;							
						}				
					}
				}
			}

			// Invalid children are replaced when ModifyElement offers a replacement tag this node
			// accepts; otherwise they are removed.
			foreach (XmlNode child in childNodesWithInvalidType)
			{
				string replacementElement = null;
				bool addContent = true;
				bool isContentNode = false;

				if (ModifyElement( descriptor, child, out replacementElement, out addContent, out isContentNode ))
				{
					// A replacement that needs content but has none gets a text node holding the
					// single character for code point 160, so the new element is not empty.
					if (addContent && !XmlNodeHelper.NodeHasContent( child ))
					{
						child.AppendChild( child.OwnerDocument.CreateTextNode( char.ConvertFromUtf32( 160 ) ) );
					 }
					XmlNodeHelper.ReplaceNode( child, replacementElement, true, isContentNode );
				}
				else
					XmlNodeHelper.RemoveNode( child, false );
			}

			// Removals run after replacements and before wrapping, so an id or text node already
			// queued for removal is never wrapped.
			foreach (XmlNode child in nodesToRemove)
			{
				XmlNodeHelper.RemoveNode( child, true );
			}

			// Each queued child is wrapped independently in its own chain; Hashtable enumeration
			// order is not defined, so the order of the wrapping calls is not fixed.
			foreach (DictionaryEntry entry in alteredNodes)
			{
				XmlNodeHelper.EncloseNodeInElements( entry.Key as XmlNode, entry.Value as string[] );
			}

			// Moving children out changes the parent's content, so the parent is checked again
			// instead of this node continuing.
			if (childNodesWithLowerLevel.Count > 0 || childNodesWithTheSameLevel.Count > 0)
			{
				// The parent is read before any move, so the later check targets the element that
				// originally held this node.
				XmlNode parent = node.ParentNode;

				foreach (XmlNode child in childNodesWithLowerLevel)
				{
					XmlNodeHelper.MoveNodeToUpperLevel( child, _xmlValidator, true );
				}

				foreach (XmlNode child in childNodesWithTheSameLevel)
				{
					XmlNodeHelper.MoveNodeToUpperLevel( child, _xmlValidator, false );
				}

				// level + 1 keeps the current id table instead of starting a new one.
				CheckNode( parent, level + 1 );

				// isOk false makes CheckNode skip this node's attribute and id handling; the
				// parent check just started covers them when it revisits the node.
				isOk = false;
				return;
			}
			else if (childNodesWithInvalidType.Count > 0 || alteredNodes.Count > 0)
			{
				// Replacement and wrapping create new elements that have not been checked yet, so
				// the whole classification runs again on the same node until a pass queues none of
				// these edits.
				RecursiveCheckTags( node, descriptor, isTemp, level, out isOk );
				return;
			}

			// Required content is added only after the children have settled, so the added
			// elements are not moved straight back out.
			if (!isTemp)
				SupplementTag( node, descriptor );
			
			// Children are checked one level deeper, sharing the same id table.
			CheckChildren( node, level );

			isOk = true;
		}

		/// <summary>
		/// Adds required content: placeholder text or a default child for empty elements that need
		/// them, then any required child elements that are missing. For OneTagTypeIsRequired
		/// descriptors, only one kind of required child is kept.
		/// </summary>
		private void SupplementTag(XmlElement node, Element descriptor)
		{
			//tags that have to have one of their special childen tags
			bool tagOneTypeIsRequired = (descriptor.Flags & ElementFlags.TextRequired) != 0;

			// Examples from Initialize: an empty tr gets a td, an empty select gets an option and
			// an empty dl gets a dt.
			bool oneTagTypeIsRequired = (descriptor.Flags & ElementFlags.ChildrenRequired) != 0;

			if (oneTagTypeIsRequired || tagOneTypeIsRequired)
			{
				// Any child node, including whitespace text, counts, so an element holding only
				// whitespace is not filled.
				if (node.ChildNodes.Count == 0)
				{
					if (oneTagTypeIsRequired)
						{
							XmlNode child = XmlNodeHelper.AddChildNode( node, descriptor.DefaultChildElement, null );
						}
					else if (tagOneTypeIsRequired)
					{
						// title is the only built-in descriptor with TextRequired; it gets
						// "Document Title", and any other element with the flag would get "???".
						node.InnerText = string.Compare( node.Name, "title", true ) == 0 ? "Document Title" : "???";
					}

				}
			}

			//fill the node with required children
			if (descriptor.RequiredElements == null || descriptor.RequiredElements.Count == 0)
				return;
			
			// Only the last child of each name is kept here, so a later duplicate replaces an
			// earlier one.
			Hashtable presentElements = new Hashtable();
			bool oneOfTheType = (descriptor.Flags & ElementFlags.OneTagTypeIsRequired) != 0;

			//gather info about existing node
			foreach (XmlNode childNode in node.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Element)
					presentElements[childNode.Name] = childNode;
			}

			XmlNode lastFound = null;

			// Required names are visited in schema order. The last found or added child is passed
			// to AddChildNode, so each addition is tied to the previous required child, for
			// example a missing body after head.
			foreach (string elementName in descriptor.RequiredElements)
			{
				if (presentElements.ContainsKey(elementName))
				{
					XmlNode found = presentElements[elementName] as XmlNode;

					// Example: a table holding both tbody and tr. tbody is found first and becomes
					// lastFound; the tr stored for that name differs from it and is removed.
					if (oneOfTheType && lastFound != null && found.Name != lastFound.Name)
						XmlNodeHelper.RemoveNode( found, true );
					else
						lastFound = found;
				}
				else
				{			
					// With OneTagTypeIsRequired, a missing name is not added on its own; the check
					// after the loop adds one only if none was present.
					if (!oneOfTheType)
						lastFound = XmlNodeHelper.AddChildNode( node, elementName, lastFound );
				}
			}

			// Example: a table with neither tbody nor tr gets an empty tbody, the first required
			// name, appended in the document element's namespace.
			if (oneOfTheType && lastFound == null)
			{
				XmlNode elem = node.OwnerDocument.CreateElement( descriptor.RequiredElements[0], node.OwnerDocument.DocumentElement.NamespaceURI );
				node.AppendChild( elem );
			}

		}


		/// <summary>
		/// level + 1 keeps the shared id table instead of resetting it.
		/// </summary>
		private void CheckChildren(XmlElement node, int level)
		{
			foreach (XmlNode childNode in node.ChildNodes)
			{
				CheckNode( childNode, level + 1 );
			}
		}


		/// <summary>
		/// Makes sure html holds a head followed by a body. Without either, an empty head is
		/// created as the first child and everything after it moves into a new body. With a body
		/// but no head, the elements before the body move into a new head. With a head but no body,
		/// the elements after the head move into a new body.
		/// </summary>
		private void HtmlNodeChecker( XmlElement html )
		{
			if (html == null)
				return;

			// Exceptions from the lookups or moves are caught and ignored, and the check carries
			// on with html as it stands at that point.
			try
			{
				XmlNodeList remove = null;
                XmlDocument doc = html.OwnerDocument;
				// Binds the prefix "xhtml" to html's own namespace so the XPath lookups below
				// match children in that namespace.
				XmlNamespaceManager nm = new XmlNamespaceManager( doc.NameTable );
				nm.AddNamespace( "xhtml", html.NamespaceURI );

				XmlElement head = html.SelectSingleNode( "xhtml:head", nm ) as XmlElement;
				XmlElement body = html.SelectSingleNode( "xhtml:body", nm ) as XmlElement;

				//The process of correcting the document structure.
				//xhtml dtd: head before body!
				if (head == null)
					if (body == null)
					{
						head = doc.CreateElement( "head", html.NamespaceURI );
						// InsertAfter with a null reference node inserts at the start, which puts
						// head before everything else.
						html.InsertAfter( head, null );
					}
					else
					{
						//transfer all elements before to head
						remove = body.SelectNodes( "preceding-sibling::*", nm );
						foreach (XmlNode node in remove)
						{
							html.RemoveChild( node );
						}

						head = doc.CreateElement( "head", html.NamespaceURI );
						html.InsertAfter( head, null );

						foreach (XmlNode node in remove)
						{
							head.AppendChild( node );
						}						
					}

				//the body element is absent
				if (body == null)
				{
					// Everything after head is moved into a new body appended at the end, keeping
					// its order.
					remove = head.SelectNodes( "following-sibling::*", nm );
					foreach (XmlNode node in remove)
					{
						html.RemoveChild( node );
					}

					body = doc.CreateElement( "body", html.NamespaceURI );
					html.AppendChild( body );

					foreach (XmlNode node in remove)
					{
						body.AppendChild( node );
					}					
				}

			}
			catch { }
		}
		
		/// <summary>
		/// Puts a table's direct children in the order given by _orderedTableElements and keeps
		/// only the first caption, thead and tfoot. Children with other names are neither moved nor
		/// removed.
		/// </summary>
		private void TableNodeChecker(XmlElement table)
		{
			Hashtable nodes = new Hashtable();
			foreach (XmlNode node in table.ChildNodes)
			{
				if (node is XmlElement)
				{
					string id = node.Name;

					// Children are grouped by tag name in document order, so within each name the
					// original order is kept.
					if (!nodes.ContainsKey(id))
						nodes[id] = new List<XmlNode>();

					(nodes[id] as List<XmlNode>).Add(node);
				}
			}

			bool col_found = false, tbody_found = false;
			bool was_removed = false;

			XmlNode prev = null;
			foreach (string id in _orderedTableElements)
			{
				if (nodes.ContainsKey( id ))
				{
					// The flags are reset for every name that is present, so the removal of extra
					// caption, thead or tfoot elements applies only within that same name.
					col_found = id == "col";
					tbody_found = id == "tbody";
					was_removed = false;
					
					foreach (XmlNode node  in nodes[id] as List<XmlNode> )
					{
						if ((col_found && id == "colgroup") || (tbody_found && id == "tr") || was_removed)
						{
							XmlNodeHelper.RemoveNode( node );
							continue;
						}

						// A node that XmlNodeHelper.AreNodesInRightOrder reports as out of order
						// after the previous kept node is moved directly after it.
						if (prev != null && !XmlNodeHelper.AreNodesInRightOrder(prev, node))
						{
							table.InsertAfter( node, prev );
						}

						// After the first caption, thead or tfoot, any further element of that
						// name is removed by the check at the top of the loop.
						if (id == "caption" || id == "thead" || id == "tfoot")
							was_removed = true;
						prev = node;
					}
				}
			}

		}

		#endregion ** implementation

		#region ** initialization

		/// <summary>
		/// Builds every Attribute, name set and Element descriptor. Elem registers each descriptor
		/// in _elements by name. In strict mode, transitional-only tags are never registered and
		/// transitional-only attributes are passed as null. Attrs and Set skip null entries because
		/// null is neither an Attribute, a string nor a list.
		/// </summary>
		private void Initialize(CustomTagSupport customTags, bool strict)
		{
			Attribute idAttr = new Attribute("id", Attribute.Type.ID, Attribute.Default.Implied, null, null);
			Attribute classAttr = new Attribute("class", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute styleAttr = new Attribute("style", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute titleAttr = new Attribute("title", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);

			// In strict mode the style attribute is left out of the core attributes, so
			// CleanupTagAttributes strips style from every element that uses them.
			List<Attribute> coreAttrs = Attrs(idAttr, classAttr, strict ? null : styleAttr, titleAttr);
			
			Attribute langAttr = new Attribute("lang", Attribute.Type.NMTOKEN, Attribute.Default.Implied, null, null);
			Attribute xml_langAttr = new Attribute("xml:lang", Attribute.Type.NMTOKEN, Attribute.Default.Implied, null, null);
			Attribute dirAttr_ltr = new Attribute("dir", Attribute.Type.ENUM, Attribute.Default.Implied, "ltr", new string[] { "ltr", "rtl" });
			Attribute dirAttr_req_ltr = new Attribute("dir", Attribute.Type.ENUM, Attribute.Default.Required, "ltr", new string[] { "ltr", "rtl" });

			List<Attribute> i18nAttrs = Attrs(langAttr, xml_langAttr, dirAttr_ltr);

			Attribute onclickAttr = new Attribute("onclick", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute ondblclickAttr = new Attribute("ondblclick", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onmousedownAttr = new Attribute("onmousedown", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onmouseupAttr = new Attribute("onmouseup", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onmousemoveAttr = new Attribute("onmousemove", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onmouseoutAttr = new Attribute("onmouseout", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onkeypressAttr = new Attribute("onkeypress", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onkeydownAttr = new Attribute("onkeydown", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onkeyupAttr = new Attribute("onkeyup", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);

			List<Attribute> event1Attrs = Attrs( onclickAttr, ondblclickAttr, onmousedownAttr, onmouseupAttr, onmousemoveAttr, onmouseoutAttr, onkeypressAttr, onkeydownAttr, onkeyupAttr);

			// Each custom attribute name becomes an optional CDATA attribute with no allowed-value
			// list.
			List<Attribute> customAttrs = Attrs(customTags.Attributes);

			// The shared attribute set for most body elements: core, language and direction, mouse
			// and key events, and the custom attributes.
			List<Attribute> commonAttrs = Attrs(coreAttrs, i18nAttrs, event1Attrs, customAttrs);

			Attribute alignAttr = new Attribute("align", Attribute.Type.ENUM, Attribute.Default.Implied, "left", new string[] { "left", "center", "right", "justify" });
			List<Attribute> cellhalignAttrs = Attrs(alignAttr);

			Attribute valignAttr = new Attribute("align", Attribute.Type.ENUM, Attribute.Default.Implied, "left", new string[] { "top", "bottom", "left", "right" });
			List<Attribute> imgalignAttrs = Attrs(valignAttr);
						
			Attribute alignAttrIE = new Attribute("align", Attribute.Type.ENUM, Attribute.Default.Implied, "left", new string[] { "left", "center", "right" });
			List<Attribute> tableAlignAttr = Attrs(alignAttrIE);

			Attribute valignAttrIE = new Attribute("align", Attribute.Type.ENUM, Attribute.Default.Implied, "left", new string[] { "top", "bottom", "left", "right" });
			List<Attribute> capalignAttrs = Attrs(valignAttrIE);

			Attribute accesskeyAttr = new Attribute("accesskey", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute tabindexAttr = new Attribute("tabindex", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onfocusAttr = new Attribute("onfocus", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onblurAttr = new Attribute("onblur", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			List<Attribute> focusAttrs = Attrs(accesskeyAttr, tabindexAttr, onfocusAttr, onblurAttr);

			Attribute onloadAttr = new Attribute("onload", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onunloadAttr = new Attribute("onunload", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			// Fixed, so CheckTagAttributes overwrites a differing xmlns on html with the XHTML
			// namespace constant.
			Attribute xmlnsAttr = new Attribute("xmlns", Attribute.Type.CDATA, Attribute.Default.Fixed, Const.Namespaces.XHTML, null);

			Attribute hrefAttr_implied = new Attribute("href", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute hrefAttr_required = new Attribute("href", Attribute.Type.CDATA, Attribute.Default.Required, null, null);			

			Attribute hreflangAttr = new Attribute("hreflang", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute targetAttr = new Attribute("target", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute languageAttr = new Attribute("language", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute typeAttr = new Attribute("type", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			// Required with a default value, so a style or script element without type gets these
			// values added.
			Attribute type_css_req_Attr = new Attribute("type", Attribute.Type.CDATA, Attribute.Default.Required, "text/css", null);
			Attribute type_js_req_Attr = new Attribute("type", Attribute.Type.CDATA, Attribute.Default.Required, "text/javascript", null);
			Attribute relAttr = new Attribute("rel", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute revAttr = new Attribute("rev", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute mediaAttr = new Attribute("media", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute charsetAttr_implied = new Attribute("charset", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute charsetAttr_req = new Attribute("charset", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute http_equivAttr = new Attribute("http-equiv", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute nameAttr = new Attribute("name", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute contentAttr = new Attribute("content", Attribute.Type.CDATA, Attribute.Default.Required, null, null);
			Attribute schemeAttr = new Attribute("scheme", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute profileAttr = new Attribute("profile", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute deferAttr_Impl = new Attribute("defer", Attribute.Type.CDATA, Attribute.Default.Implied, null, new string[] { "defer" });
			// Fixed to "preserve" and single-valued, so any other xml:space value on style, script
			// or pre is replaced.
			Attribute xml_spaceAttr = new Attribute("xml:space", Attribute.Type.ENUM, Attribute.Default.Fixed, "preserve", new string[] { "preserve" });

			Attribute backgroundAttr = new Attribute("background", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute bgcolorAttr = new Attribute("bgcolor", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute textAttr = new Attribute("text", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute linkAttr = new Attribute("link", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute vlinkAttr = new Attribute("vlink", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute alinkAttr = new Attribute("alink", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute citeAttr = new Attribute("cite", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute datetimeAttr = new Attribute("datetime", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute shapeAttr = new Attribute("shape", Attribute.Type.ENUM, Attribute.Default.Implied, "rect", new string[] { "rect" });
			Attribute coordsAttr = new Attribute("coords", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute declareAttr = new Attribute("declare", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute classidAttr = new Attribute("classid", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute codebaseAttr = new Attribute("codebase", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute codeAttr = new Attribute("code", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute objectAttr = new Attribute("object", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute dataAttr = new Attribute("data", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute codetypeAttr = new Attribute("codetype", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute archiveAttr = new Attribute("archive", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute standbyAttr = new Attribute("standby", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute heightAttr = new Attribute("height", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute widthAttr = new Attribute("width", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute useMapAttr = new Attribute("usemap", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute valueAttr = new Attribute("value", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute valuetypeAttr = new Attribute("valuetype", Attribute.Type.ENUM, Attribute.Default.Implied, "data", new string[] { "data", "ref", "object" });
			Attribute altAttr_implied = new Attribute("alt", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute altAttr_req = new Attribute("alt", Attribute.Type.CDATA, Attribute.Default.Required, null, null);
			Attribute srcAttr = new Attribute("src", Attribute.Type.CDATA, Attribute.Default.Required, null, null);			
			Attribute longdescAttr = new Attribute("longdesc", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute frameborderAttr = new Attribute("frameborder", Attribute.Type.ENUM, Attribute.Default.Implied, "1", new string[]{"0", "1"});
			Attribute isMapAttr = new Attribute("ismap", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute marginwidthAttr = new Attribute("marginwidth", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute marginheightAttr = new Attribute("marginheight", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute scrollingAttr = new Attribute("scrolling", Attribute.Type.ENUM, Attribute.Default.Implied, "auto", new string[] { "yes", "no", "auto" });
			Attribute compactAttr = new Attribute("compact", Attribute.Type.ENUM, Attribute.Default.Implied, "compact", new string[] { "compact" });
			Attribute startAttr = new Attribute("start", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute noShadeAttr = new Attribute("noshade", Attribute.Type.ENUM, Attribute.Default.Implied, "noshade", new string[] { "noshade" });
			Attribute clearAttr = new Attribute("clear", Attribute.Type.ENUM, Attribute.Default.Implied, "none", new string[] { "left", "all", "right", "none" });
			Attribute colorAttr = new Attribute("color", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute hspaceAttr = new Attribute("hspace", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute vspaceAttr = new Attribute("vspace", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute promptAttr = new Attribute("prompt", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute nowrapAttr = new Attribute("nowrap", Attribute.Type.ENUM, Attribute.Default.Implied, "nowrap", new string[] { "nowrap" });
			Attribute nohrefAttr = new Attribute("nohref", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute actionAttr = new Attribute("action", Attribute.Type.CDATA, Attribute.Default.Required, null, null);
			Attribute methodAttr = new Attribute("method", Attribute.Type.ENUM, Attribute.Default.Implied, "get", new string[] { "get", "post" });
			Attribute enctypeAttr = new Attribute("enctype", Attribute.Type.CDATA, Attribute.Default.Implied, "application/x-www-form-urlencoded", null);
			Attribute onsubmitAttr = new Attribute("onsubmit", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onresetAttr = new Attribute("onreset", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute acceptAttr = new Attribute("accept", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute accept_charsetAttr = new Attribute("accept-charset", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute forAttr_implied = new Attribute("for", Attribute.Type.IDREF, Attribute.Default.Implied, null, null);
			Attribute typeAttrIE = new Attribute("type", Attribute.Type.ENUM, Attribute.Default.Implied, "text", new string[] { "text", "password", "checkbox", "radio", "submit", "reset", "file", "hidden", "image", "button" });
			Attribute checkedAttr = new Attribute("checked", Attribute.Type.ENUM, Attribute.Default.Implied, "checked", new string[] { "checked" });
			Attribute disabledAttr = new Attribute("disabled", Attribute.Type.ENUM, Attribute.Default.Implied, "disabled", new string[] { "disabled" });
			Attribute readonlyAttr = new Attribute("readonly", Attribute.Type.ENUM, Attribute.Default.Implied, "readonly", new string[] { "readonly" });
			Attribute sizeAttr = new Attribute("size", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute maxlengthAttr = new Attribute("maxlength", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onselectAttr = new Attribute("onselect", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute onchangeAttr = new Attribute("onchange", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute alignAttrCell = new Attribute("align", Attribute.Type.ENUM, Attribute.Default.Implied, null, new string[] {"left", "center", "right", "justify", "char"});
			Attribute charAttr = new Attribute("char", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute charoffAttr = new Attribute("charoff", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			List<Attribute> cellAlignAttrs = Attrs(alignAttrCell, charAttr, charoffAttr);
			Attribute valignAttrCell = new Attribute("valign", Attribute.Type.ENUM, Attribute.Default.Implied, null, new string[] {"top", "middle", "bottom", "baseline"});
			List<Attribute> cellVAlignAttrs = Attrs(valignAttrCell);
			Attribute multipleAttr = new Attribute("multiple", Attribute.Type.ENUM, Attribute.Default.Implied, "multiple", new string[] { "multiple" });
			Attribute req_labelAttr_optionElem = new Attribute("label", Attribute.Type.CDATA, Attribute.Default.Required, null, null);
			Attribute labelAttr = new Attribute("label", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute rowsAttr = new Attribute("rows", Attribute.Type.CDATA, Attribute.Default.Required, null, null);
			Attribute colsAttr = new Attribute("cols", Attribute.Type.CDATA, Attribute.Default.Required, null, null);
			Attribute typeAttrButton = new Attribute("type", Attribute.Type.ENUM, Attribute.Default.Implied, "submit", new string[] {"button", "submit", "reset"});
			Attribute summaryAttr = new Attribute("summary", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute borderAttr = new Attribute("border", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute frameAttr = new Attribute("frame", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute rulesAttr = new Attribute("rules", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute cellspacingAttr = new Attribute("cellspacing", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute cellpaddingAttr = new Attribute("cellpadding", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute selectedAttr = new Attribute("selected", Attribute.Type.ENUM, Attribute.Default.Implied, "selected", new string[] {"selected"});
			Attribute spanAttr = new Attribute("span", Attribute.Type.CDATA, Attribute.Default.Implied, "1", null);
			Attribute abbrAttr = new Attribute("abbr", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute axisAttr = new Attribute("axis", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute headersAttr = new Attribute("headers", Attribute.Type.IDREFS, Attribute.Default.Implied, null, null);
			Attribute scopeAttr = new Attribute("scope", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute rowspanAttr = new Attribute("rowspan", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			Attribute colspanAttr = new Attribute("colspan", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			// Required with default "map", so a map without id gets id="map"; CleanupTagID then
			// renames duplicates to "map1", "map2" and so on.
			Attribute nameIdAttr = new Attribute("id", Attribute.Type.ID, Attribute.Default.Required, "map", null);
			Attribute faceAttrIE = new Attribute("face", Attribute.Type.CDATA, Attribute.Default.Implied, null, null);
			
			// Custom inline tag names join the inline sets, so they are allowed wherever span is.
			List<string> allInlineTags = GetTagNames(customTags.Elements, CustomTagSupport.ElementType.Inline);
			List<string> inlines = Set("span", "br", "bdo",  "map", allInlineTags);
			List<string> inlines1 = Set("span", "br", "bdo",  allInlineTags);
			List<string> special_misc = Set("object", "applet", "img", "map", "iframe");

			// Strict mode uses only the basic inline elements plus object and img; transitional
			// adds applet, iframe and map through special_misc.
			List<string> special = strict ? Set(inlines, "object", "img") : Set(inlines1, special_misc);
			List<string> fontstyle1 = Set("big", "small", "font", "basefont");
			List<string> fontstyle2 = Set("tt", "i", "b", "u", "s", "strike");
			List<string> fontstyle3 = strict ? Set("tt", "i", "b", "big", "small") : Set(fontstyle1, fontstyle2);
			List<string> phrase1 = Set("sub", "sup");
			List<string> phrase2 = Set("em", "strong", "dfn", "code", "q", "samp", "kbd", "var", "cite", "abbr", "acronym");
			List<string> phraseTags = strict ? Set("em", "strong", "dfn", "code", "q", "samp", "kbd", "var", "cite", "abbr", "acronym", "sub", "sup") : Set(phrase1, phrase2);
			List<string> formctrl = Set("input", "select", "textarea", "label", "button");
			List<string> misc1 = Set("ins", "del", "script");
			List<string> misc2 = Set("misc", misc1);
			List<string> fontstyle4 = Set(special, fontstyle3, phraseTags, formctrl, "a");
			// Content of paragraphs, headings and inline elements: text plus inline, phrase,
			// form-control and a elements, and ins, del and script.
			List<string> allowedTextNodes = Set("#text", fontstyle4, misc1);
			
			List<string> blockLevelCustomTagNames = GetTagNames(customTags.Elements, CustomTagSupport.ElementType.Block);
			List<string> blockContainerCustomTagNames = GetTagNames( customTags.Elements, CustomTagSupport.ElementType.Container );

			List<string> h123456 = Set( "h1", "h2", "h3", "h4", "h5", "h6" );
			List<string> ulolollist = strict ? Set( "ul", "ol", "dl" ) : Set( "ul" ,"ol", "dl", "menu", "dir" );
			List<string> hrpreblqu = strict ? Set("pre", "hr", "blockquote", "address") : Set( "pre", "hr", "blockquote", "address", "center", "noframes");
			// The block-level set, including custom block and container tags; it has no "#text",
			// so cells and other flow1 holders wrap loose text in their default child.
			List<string> flow1 = strict ? Set( "p", h123456, blockContainerCustomTagNames, "div", ulolollist, hrpreblqu, "fieldset", "table", blockLevelCustomTagNames) : Set("p", h123456, blockContainerCustomTagNames, "div", ulolollist, hrpreblqu, "fieldset", "table", "isindex", blockLevelCustomTagNames );
			List<string> blkflatainscphlist = Set(flow1, "form", misc2);
			// Mixed content for div-like containers: text, every block-level element, form, and
			// the inline set.
			List<string> containerContent = Set("#text", flow1, "form", fontstyle4, misc2);

			List<string> anchorContent = Set("#text", special, fontstyle3, phraseTags, formctrl);
			List<string> preformattedContent = strict ? Set("#text", "a", fontstyle3, inlines, misc1, formctrl) : Set("#text", "a", inlines1, fontstyle2, phrase2, formctrl, misc1);
			List<string> formContent = strict ? Set(flow1, misc2) : Set("#text", flow1, fontstyle4, misc2);
			List<string> buttonContent = strict ? Set("#text", "p", h123456, blockLevelCustomTagNames, blockContainerCustomTagNames, "div", ulolollist, hrpreblqu, "table", special, fontstyle3, phraseTags, misc2) : 
				Set("#text", "p", h123456, blockLevelCustomTagNames, blockContainerCustomTagNames, "div", ulolollist, hrpreblqu, "table", "br", "span", "bdo", "object", "applet", "img", "map", fontstyle3, phraseTags, misc2);

			// Registers each property in _styleAttributes with type Any, since no style type ends
			// this list. In strict mode all style lists are null, so each Element gets an empty
			// AllowedStyleAttributes list.
			List<string> styleAttrList = strict ? null : AllowedStyleAttributes(
				Const.HTMLStyleAttributes.Background, 
				Const.HTMLStyleAttributes.BackgroundAttachment,
				Const.HTMLStyleAttributes.BackgroundColor,
				Const.HTMLStyleAttributes.BackgroundImage,
				Const.HTMLStyleAttributes.BackgroundPosition,
				Const.HTMLStyleAttributes.BackgroundPositionX,
				Const.HTMLStyleAttributes.BackgroundPositionY,
				Const.HTMLStyleAttributes.BackgroundRepeat,
				Const.HTMLStyleAttributes.Behavior,
				Const.HTMLStyleAttributes.Border,
				Const.HTMLStyleAttributes.BorderBottom,
				Const.HTMLStyleAttributes.BorderBottomColor,
				Const.HTMLStyleAttributes.BorderBottomStyle,
				Const.HTMLStyleAttributes.BorderBottomWidth,
				Const.HTMLStyleAttributes.BorderColor,
				Const.HTMLStyleAttributes.BorderLeft,
				Const.HTMLStyleAttributes.BorderLeftColor,
				Const.HTMLStyleAttributes.BorderLeftStyle,
				Const.HTMLStyleAttributes.BorderLeftWidth,
				Const.HTMLStyleAttributes.BorderRight,
				Const.HTMLStyleAttributes.BorderRightColor,
				Const.HTMLStyleAttributes.BorderRightStyle,
				Const.HTMLStyleAttributes.BorderRightWidth,
				Const.HTMLStyleAttributes.BorderStyle,
				Const.HTMLStyleAttributes.BorderTop,
				Const.HTMLStyleAttributes.BorderTopColor,
				Const.HTMLStyleAttributes.BorderTopStyle,
				Const.HTMLStyleAttributes.BorderTopWidth,
				Const.HTMLStyleAttributes.BorderWidth,
				Const.HTMLStyleAttributes.Bottom,
				Const.HTMLStyleAttributes.Clear,
				Const.HTMLStyleAttributes.Clip,
				Const.HTMLStyleAttributes.Color,
				Const.HTMLStyleAttributes.Cursor,
				Const.HTMLStyleAttributes.Direction,
				Const.HTMLStyleAttributes.Display,
				Const.HTMLStyleAttributes.Filter,
				Const.HTMLStyleAttributes.Font,
				Const.HTMLStyleAttributes.FontFamily,
				Const.HTMLStyleAttributes.FontSize,
				Const.HTMLStyleAttributes.FontStyle,
				Const.HTMLStyleAttributes.FontVariant,
				Const.HTMLStyleAttributes.FontWeight,
				Const.HTMLStyleAttributes.Height,
				Const.HTMLStyleAttributes.LayoutGrid,
				Const.HTMLStyleAttributes.LayoutGridMode,
				Const.HTMLStyleAttributes.Left,
				Const.HTMLStyleAttributes.LetterSpacing,
				Const.HTMLStyleAttributes.LineHeight,
				Const.HTMLStyleAttributes.Margin,
				Const.HTMLStyleAttributes.MarginBottom,
				Const.HTMLStyleAttributes.MarginLeft,
				Const.HTMLStyleAttributes.MarginRight,
				Const.HTMLStyleAttributes.MarginTop,
				Const.HTMLStyleAttributes.MaxHeight,
				Const.HTMLStyleAttributes.MaxWidth,
				Const.HTMLStyleAttributes.MinHeight,
				Const.HTMLStyleAttributes.MinWidth,
				Const.HTMLStyleAttributes.Overflow,
				Const.HTMLStyleAttributes.OverflowX,
				Const.HTMLStyleAttributes.OverflowY,
				Const.HTMLStyleAttributes.Padding,
				Const.HTMLStyleAttributes.PaddingBottom,
				Const.HTMLStyleAttributes.PaddingLeft,
				Const.HTMLStyleAttributes.PaddingRight,
				Const.HTMLStyleAttributes.PaddingTop,
				Const.HTMLStyleAttributes.Position,
				Const.HTMLStyleAttributes.Right,
				Const.HTMLStyleAttributes.Float,
				Const.HTMLStyleAttributes.TextAutospace,
				Const.HTMLStyleAttributes.TextDecoration,
				Const.HTMLStyleAttributes.TextOverflow,
				Const.HTMLStyleAttributes.TextTransform,
				Const.HTMLStyleAttributes.TextUnderlinePosition,
				Const.HTMLStyleAttributes.Top,
				Const.HTMLStyleAttributes.UnicodeBidi,
				Const.HTMLStyleAttributes.Visibility,
				Const.HTMLStyleAttributes.WhiteSpace,
				Const.HTMLStyleAttributes.Width,
				Const.HTMLStyleAttributes.WordSpacing,
				Const.HTMLStyleAttributes.WordWrap,
				Const.HTMLStyleAttributes.WritingMode,
				Const.HTMLStyleAttributes.ZIndex,
				Const.HTMLStyleAttributes.Zoom
			);

			// The trailing C1StyleType is read by AllowedStyleAttributes as the type and ignored
			// by ListSet. Properties already registered gain the new type instead of being added
			// again.
			List<string> styleAttrListMisc = strict ? null : AllowedStyleAttributes(
				styleAttrList,
				Const.HTMLStyleAttributes.LayoutFlow,
				Const.HTMLStyleAttributes.VerticalAlign
			, C1StyleType.Character);

			List<string> styleAttrListParagraph = strict ? null : AllowedStyleAttributes(
				styleAttrList,
				Const.HTMLStyleAttributes.LayoutGridChar,
				Const.HTMLStyleAttributes.LayoutGridLine,
				Const.HTMLStyleAttributes.LayoutGridType,
				Const.HTMLStyleAttributes.LineBreak,
				Const.HTMLStyleAttributes.PageBreakAfter,
				Const.HTMLStyleAttributes.PageBreakBefore,
				Const.HTMLStyleAttributes.TextAlign,
				Const.HTMLStyleAttributes.TextAlignLast,
				Const.HTMLStyleAttributes.TextAutospace,
				Const.HTMLStyleAttributes.TextIndent,
				Const.HTMLStyleAttributes.TextJustify,
				Const.HTMLStyleAttributes.TextKashidaSpace,
				Const.HTMLStyleAttributes.TextOverflow,
				Const.HTMLStyleAttributes.VerticalAlign,
				Const.HTMLStyleAttributes.Visibility,
				Const.HTMLStyleAttributes.WordBreak
			, C1StyleType.Paragraph);

			List<string> styleAttrListList = strict ? null : AllowedStyleAttributes(
				styleAttrListParagraph,
				Const.HTMLStyleAttributes.ListStyle,
				Const.HTMLStyleAttributes.ListStyleImage,
				Const.HTMLStyleAttributes.ListStylePosition,
				Const.HTMLStyleAttributes.ListStyleType
			, C1StyleType.List);

			List<string> styleAttrListTable = strict ? null : AllowedStyleAttributes(
				styleAttrListParagraph
			, C1StyleType.Table);

			// Elem arguments in order: name, level, flags, required children, allowed children,
			// attributes, default child, once-only children and style properties. A smaller level
			// ranks higher in CompareLevels. html requires head and body, allows each only once
			// and wraps other content in body.
			Element html = Elem("html", 0, ElementFlags.Html, Set("head", "body"), null, Attrs(idAttr, xmlnsAttr, i18nAttrs), _docTextAttr, Set("head", "body"), null);
			// head requires a title and allows only one; content it cannot hold is wrapped in
			// title, since that is its default child.
			Element head = Elem("head", 1, ElementFlags.Head, Set("title"), Set("base", "meta", "link", "style", "script", "object", strict ? null : "isindex"), Attrs(i18nAttrs, idAttr, profileAttr), "title", Set("title"), null);
			Element title = Elem("title", 2, ElementFlags.Head | ElementFlags.TextRequired, null, Set("#text"), Attrs(i18nAttrs, idAttr, customAttrs), null, null, null);
			Element baseelem = Elem("base", 2, ElementFlags.Head, null, null, Attrs(strict ? hrefAttr_required : hrefAttr_implied, idAttr, strict ? null : targetAttr, customAttrs), null, null, null);
			Element meta = Elem("meta", 2, ElementFlags.Head, null, null, Attrs(idAttr, http_equivAttr, nameAttr, contentAttr, schemeAttr, customAttrs), null, null, null);
			Element link = Elem("link", 2, ElementFlags.Head, null, null, Attrs(commonAttrs, charsetAttr_implied, hrefAttr_implied, hreflangAttr, typeAttr, relAttr, revAttr, mediaAttr, strict ? null : targetAttr, customAttrs), null, null, null);
			Element style = Elem("style", 2, ElementFlags.Head, null, Set("#text"), Attrs(i18nAttrs, idAttr, type_css_req_Attr, mediaAttr, titleAttr, xml_spaceAttr, customAttrs), null, null, null);	
			Element script = Elem("script", 2, ElementFlags.Head, null, Set("#text"), Attrs(idAttr, charsetAttr_implied, type_js_req_Attr, charsetAttr_req, deferAttr_Impl, xml_spaceAttr, strict ? null : languageAttr, customAttrs), null, null, null);
			Element noscript = Elem("noscript", 2, ElementFlags.Head, null, blkflatainscphlist, commonAttrs, null, null, null);			
			Element iframe = null;
			Element noframes = null;

			// iframe and noframes exist only in transitional mode; the locals stay null because
			// Elem has already registered the descriptors.
			if (!strict)
			{
				iframe = Elem("iframe", 10, ElementFlags.Inline, null, containerContent, 
					Attrs(coreAttrs, longdescAttr, nameAttr, charsetAttr_req, frameborderAttr, marginwidthAttr, marginheightAttr, scrollingAttr, alignAttrCell, heightAttr, widthAttr), null, null, null);

				noframes = Elem("noframes", 3, ElementFlags.Paragraph, null, containerContent, commonAttrs, null, null, null);
			}

			// Loose text and inline elements in body are wrapped in p, its default child.
			Element body = Elem("body", 1, ElementFlags.Body, null, blkflatainscphlist,
				strict ? Attrs(commonAttrs, onloadAttr, onunloadAttr) : Attrs(commonAttrs, onloadAttr, onunloadAttr, backgroundAttr, bgcolorAttr, textAttr, linkAttr, vlinkAttr, alinkAttr),
				"p", null, null);

			// Level 2 with BlockContainer, so Compare ranks div above paragraphs and inline
			// elements.
			Element div = Elem("div", 2, ElementFlags.BlockContainer, null, containerContent, Attrs(commonAttrs, strict ? null : cellhalignAttrs), "p", null, styleAttrListParagraph);
			Element paragraph = Elem("p", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);
			Element heading1 = Elem("h1", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);
			Element heading2 = Elem("h2", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);
			Element heading3 = Elem("h3", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);
			Element heading4 = Elem("h4", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);
			Element heading5 = Elem("h5", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);
			Element heading6 = Elem("h6", 4, ElementFlags.Paragraph, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : cellhalignAttrs), null, null, styleAttrListParagraph);

			// li is required, so SupplementTag adds an li to a ul without one, and other content
			// is wrapped in li.
			Element ul = Elem("ul", 4, ElementFlags.List, Set("li"), null, strict ? commonAttrs : Attrs(commonAttrs, typeAttr, compactAttr), "li", null, styleAttrListList);
			Element ol = Elem("ol", 4, ElementFlags.List, Set("li"), null, strict ? commonAttrs : Attrs(commonAttrs, typeAttr, compactAttr, startAttr), "li", null, styleAttrListList);
			// In strict mode these are not registered at all, so CheckNode removes menu and dir
			// tags as unknown.
			Element menu = strict ? null : Elem("menu", 4, ElementFlags.List, Set("li"), null, Attrs(commonAttrs, compactAttr), "li", null, styleAttrListList);
			Element dir = strict ? null : Elem("dir", 4, ElementFlags.List, Set("li"), null, Attrs(commonAttrs, compactAttr), "li", null, styleAttrListList);
			Element listitem = Elem("li", 5, ElementFlags.List | ElementFlags.ListItem, null, containerContent, strict ? commonAttrs : Attrs(commonAttrs, typeAttr, valueAttr), null, null, styleAttrListParagraph);
			// ChildrenRequired with default dt, so an empty dl gets a dt.
			Element definitionList = Elem("dl", 4, ElementFlags.List | ElementFlags.ChildrenRequired, null, Set("dt", "dd"), strict ? commonAttrs : Attrs(commonAttrs, compactAttr), "dt", null, styleAttrListList);
			Element definitionTerm = Elem("dt", 5, ElementFlags.List | ElementFlags.ListItem, null, allowedTextNodes, commonAttrs, null, null, styleAttrListParagraph);
			Element definitionDescription = Elem("dd", 5, ElementFlags.List | ElementFlags.ListItem, null, containerContent, commonAttrs, null, null, styleAttrListParagraph);

			Element address = Elem("address", 4, ElementFlags.Paragraph, null, strict ? allowedTextNodes : Set("#text", fontstyle4, misc1, "p"), commonAttrs, null, null, styleAttrListParagraph);
			Element horisontalRule = Elem("hr", 4, ElementFlags.Paragraph, null, null, strict ? commonAttrs : Attrs(commonAttrs, alignAttrCell, noShadeAttr, sizeAttr, widthAttr), null, null, styleAttrListParagraph);
			Element preformatted = Elem("pre", 4, ElementFlags.Paragraph, null, preformattedContent, Attrs(commonAttrs, widthAttr, xml_spaceAttr), null, null, styleAttrListParagraph);			
			Element blockQuote  = Elem("blockquote", 3, ElementFlags.Paragraph, null, blkflatainscphlist, Attrs(commonAttrs, citeAttr), "p", null, styleAttrListParagraph);
			Element center = strict ? null : Elem("center", 3, ElementFlags.Paragraph, null, containerContent, commonAttrs, "p", null, styleAttrListParagraph);

			Element ins = Elem("ins", 10, ElementFlags.Inline, null, containerContent, Attrs(commonAttrs, citeAttr, datetimeAttr), null, null, styleAttrListMisc);
			Element del = Elem("del", 10, ElementFlags.Inline, null, containerContent, Attrs(commonAttrs, citeAttr, datetimeAttr), null, null, styleAttrListMisc);	
			Element anchor= Elem("a", 10, ElementFlags.Inline, null, anchorContent, 
                Attrs(commonAttrs, focusAttrs, charsetAttr_implied, typeAttr, nameAttr, hrefAttr_implied, hreflangAttr, relAttr, revAttr, shapeAttr, coordsAttr, strict ? null : targetAttr), null, null, styleAttrListMisc);
			Element span = Elem("span", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element bidirectional_override = Elem("bdo", 10, ElementFlags.Inline, null, allowedTextNodes, Attrs(coreAttrs, event1Attrs, langAttr, xml_langAttr, dirAttr_req_ltr), null, null, styleAttrListMisc);

			// br has no flags, so Compare treats it as neither inline nor paragraph and compares
			// it through the later flag tests and levels.
			Element breakElem = Elem("br", 10, 0, null, allowedTextNodes, Attrs(coreAttrs, strict ? null : clearAttr), null, null, styleAttrListMisc);
			Element emphasis = Elem("em", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element strong = Elem("strong", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element underline = strict ? null : Elem("u", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element strikethrough = strict ? null : Elem("s", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element strike = strict ? null : Elem("strike", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element baseFont = strict ? null : Elem("basefont", 10, ElementFlags.Inline, null, allowedTextNodes, Attrs(idAttr, sizeAttr, colorAttr, faceAttrIE), null, null, styleAttrListMisc);
			Element fontTag = strict ? null : Elem("font", 10, ElementFlags.Inline, null, allowedTextNodes, Attrs(coreAttrs, i18nAttrs, sizeAttr, colorAttr, faceAttrIE), null, null, styleAttrListMisc);
			Element definitionInstance = Elem("dfn", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element code = Elem("code", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element sample = Elem("samp", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
 			Element keyboard = Elem("kbd", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element variable = Elem("var", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element citation = Elem("cite", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element abbreviation = Elem("abbr", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element acronym = Elem("acronym", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element quotation = Elem("q", 10, ElementFlags.Inline, null, allowedTextNodes, Attrs(commonAttrs, citeAttr), null, null, styleAttrListMisc);
			Element subscript = Elem("sub", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element superscript = Elem("sup", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element teletype = Elem("tt", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element italic = Elem("i", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element bold = Elem("b", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element big = Elem("big", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			Element small = Elem("small", 10, ElementFlags.Inline, null, allowedTextNodes, commonAttrs, null, null, styleAttrListMisc);
			
			// object has no flags, so like br it is never ranked as inline or paragraph.
			Element objectTag = Elem("object", 10, 0, null, Set("#text", "param", flow1, "form", fontstyle4, misc2), 
				Attrs(commonAttrs, declareAttr, classidAttr, codebaseAttr, dataAttr, typeAttr, codetypeAttr, archiveAttr, standbyAttr, heightAttr, widthAttr, useMapAttr, nameAttr, tabindexAttr, strict ? null : alignAttrCell, strict ? null : borderAttr, strict ? null : hspaceAttr, strict ? null : vspaceAttr), null, null, styleAttrListMisc);				
			Element param = Elem("param", 11, ElementFlags.Inline, null, null, Attrs(idAttr, nameAttr, valueAttr, valuetypeAttr, typeAttr), null, null, null);
			Element applet = strict ? null : Elem("applet", 10, 0, null, Set("#text", "param", flow1, "form", fontstyle4, misc2), 
				Attrs(coreAttrs, codebaseAttr, archiveAttr, codeAttr, objectAttr, altAttr_implied, nameAttr, widthAttr, heightAttr, alignAttrCell, hspaceAttr, vspaceAttr), null, null, styleAttrListMisc);

			Element img = Elem("img", 10, ElementFlags.Inline, null, null, 
				Attrs(commonAttrs, srcAttr, altAttr_req, strict ? null : nameAttr, longdescAttr, heightAttr, widthAttr, useMapAttr, isMapAttr, strict ? null : alignAttrCell, strict ? null : borderAttr, strict ? null : hspaceAttr, strict ? null : vspaceAttr), null, null, styleAttrListMisc);

			// area is required, so SupplementTag adds one to a map that lacks it.
			Element map = Elem("map", 10, ElementFlags.Inline, Set("area"), null, Attrs(i18nAttrs, event1Attrs, nameIdAttr, classAttr, styleAttr, titleAttr, nameAttr), null, null, null);
			Element area = Elem("area", 11, ElementFlags.Inline, null, null, Attrs(commonAttrs, focusAttrs, shapeAttr, coordsAttr, hrefAttr_implied, nohrefAttr, altAttr_req, strict ? null : targetAttr), null, null, null);
			Element form = Elem("form", 4, ElementFlags.Form, null, formContent, Attrs(commonAttrs, actionAttr, methodAttr, strict ? null : nameAttr, enctypeAttr, onsubmitAttr, onresetAttr, acceptAttr, accept_charsetAttr, strict ? null : targetAttr), null, null, styleAttrList);
			Element label = Elem("label", 5, ElementFlags.Form, null, allowedTextNodes, Attrs(commonAttrs, forAttr_implied, accesskeyAttr, onfocusAttr, onblurAttr), null, null, styleAttrList);
			Element input = Elem("input", 5, ElementFlags.Form, null, null, Attrs(commonAttrs, focusAttrs, typeAttrIE, nameAttr, valueAttr, checkedAttr, disabledAttr, readonlyAttr, sizeAttr, maxlengthAttr, charsetAttr_req, altAttr_implied, useMapAttr, onselectAttr, onchangeAttr, acceptAttr, strict ? null : alignAttrCell), null, null, styleAttrList);
			// ChildrenRequired with default option, so an empty select gets an option.
			Element select = Elem("select", 5, ElementFlags.Form | ElementFlags.ChildrenRequired, null, Set("option", "optgroup"), Attrs(commonAttrs, nameAttr, sizeAttr, multipleAttr, disabledAttr, tabindexAttr, onfocusAttr, onblurAttr, onchangeAttr), "option", null, styleAttrList);			
			Element optionGroup = Elem("optgroup", 6, ElementFlags.Form, Set("option"), null, Attrs(commonAttrs, disabledAttr, req_labelAttr_optionElem), null, null, styleAttrList);
			Element option = Elem("option", 7, ElementFlags.Form, null, Set("#text"), Attrs(commonAttrs, selectedAttr, disabledAttr, labelAttr, valueAttr), null, null, styleAttrList);			
			Element textAreaTag = Elem("textarea", 5, ElementFlags.Form, null, Set("#text"), Attrs(commonAttrs, focusAttrs, nameAttr, rowsAttr, colsAttr, disabledAttr, readonlyAttr, onselectAttr, onchangeAttr), null, null, styleAttrList);
			Element fieldSet = Elem("fieldset", 4, ElementFlags.Form, null, Set("#text", "legend", flow1, "form", fontstyle4, misc2), commonAttrs, null, null, styleAttrList);
			Element legend = Elem("legend", 5, ElementFlags.Form, null, allowedTextNodes, Attrs(commonAttrs, accesskeyAttr, imgalignAttrs), null, null, styleAttrList);
			Element button = Elem("button", 5, ElementFlags.Form, null, buttonContent, Attrs(commonAttrs, focusAttrs, nameAttr, valueAttr, typeAttrButton, disabledAttr), null, null, styleAttrList);
			Element isindex = strict ? null : Elem("isindex", 5, ElementFlags.Form, null, null, Attrs(coreAttrs, i18nAttrs, promptAttr), null, null, styleAttrList);

			// Requires tbody or tr but, through OneTagTypeIsRequired, only one kind. Content it
			// cannot hold goes into tr, and caption, thead and tfoot are allowed once each.
			Element tableElem = Elem("table", 4, ElementFlags.Table | ElementFlags.OneTagTypeIsRequired, Set("tbody", "tr"), Set("caption", "col", "colgroup", "thead", "tfoot"),
                Attrs(commonAttrs, summaryAttr, widthAttr, borderAttr, frameAttr, rulesAttr, cellspacingAttr, cellpaddingAttr, strict ? null : tableAlignAttr, strict ? null : bgcolorAttr), "tr", Set("caption", "thead", "tfoot"), styleAttrListTable);
           
			Element tableCaption = Elem("caption", 5, ElementFlags.Table | ElementFlags.TableStructure, null, allowedTextNodes, Attrs(commonAttrs, strict ? null : capalignAttrs), null, null, styleAttrList);
			Element tableHeading = Elem("thead", 5, ElementFlags.Table | ElementFlags.TableStructure, Set("tr"), null, Attrs(commonAttrs, cellAlignAttrs, cellVAlignAttrs), "tr", null, styleAttrList);
			Element tableFooter = Elem("tfoot", 5, ElementFlags.Table | ElementFlags.TableStructure, Set("tr"), null, Attrs(commonAttrs, cellAlignAttrs, cellVAlignAttrs), "tr", null, styleAttrList);
			Element tableBody = Elem("tbody", 5, ElementFlags.Table | ElementFlags.TableStructure, Set("tr"), null, Attrs(commonAttrs, cellAlignAttrs, cellVAlignAttrs), "tr", null, styleAttrList);
			Element tableColGroup = Elem("colgroup", 5, ElementFlags.Table | ElementFlags.TableStructure, null, Set("col"), Attrs(commonAttrs, spanAttr, widthAttr, cellAlignAttrs, cellVAlignAttrs), "col", null, styleAttrList);
			Element tableCol = Elem("col", 6, ElementFlags.Table | ElementFlags.TableStructure, null, null, Attrs(commonAttrs, spanAttr, widthAttr, cellAlignAttrs, cellVAlignAttrs), null, null, styleAttrList);
			// ChildrenRequired with default td, so an empty row gets a cell.
			Element tableRow = Elem("tr", 6, ElementFlags.Table | ElementFlags.ChildrenRequired | ElementFlags.TableStructure, null, Set("td", "th"), Attrs(commonAttrs, cellAlignAttrs, cellVAlignAttrs, strict ? null : bgcolorAttr), "td", null, styleAttrList);
			// Cells allow flow1 only, so loose text or inline content in a cell is wrapped in p,
			// the default child.
			Element tableHeaderCell = Elem("th", 7, ElementFlags.Table | ElementFlags.TableCell, null, flow1, 
                Attrs(commonAttrs, abbrAttr, axisAttr, headersAttr, scopeAttr, rowspanAttr, colspanAttr, cellAlignAttrs, cellVAlignAttrs, strict ? null : nowrapAttr, strict ? null : bgcolorAttr, strict ? null : widthAttr, strict ? null : heightAttr), "p", null, styleAttrList);
			Element tableDataCell = Elem("td", 7, ElementFlags.Table | ElementFlags.TableCell, null, flow1, 
                Attrs(commonAttrs, abbrAttr, axisAttr, headersAttr, scopeAttr, rowspanAttr, colspanAttr, cellAlignAttrs, cellVAlignAttrs, strict ? null : nowrapAttr, strict ? null : bgcolorAttr, strict ? null : widthAttr, strict ? null : heightAttr), "p", null, styleAttrList);

            // Each custom tag gets the common attributes plus its own. An attribute with a
            // non-empty value list becomes an ENUM limited to those values; an empty list makes it
            // CDATA. Block tags become level-4 paragraphs, inline tags level-10 inline elements,
            // and any other type a level-2 container with default child p.
            foreach (CustomTagSupport.CustomElement el in customTags.Elements) {
                List<Attribute> atts = Attrs(commonAttrs);

                foreach (string k in el.Attributes.Keys) {
                    Attribute.Type attType = Attribute.Type.CDATA;
                    string[] valArray = null;
                    List<string> vals = (List<string>)el.Attributes[k];
                    if (vals.Count > 0)
                    {
                        valArray = new string[vals.Count];
                        attType = Attribute.Type.ENUM;
                        vals.CopyTo(valArray);
                    }
                    Attribute att = new Attribute(k, attType, Attribute.Default.Implied, null, valArray);
                    atts.Add(att);
                }

                if (el.Type == CustomTagSupport.ElementType.Block)
                    Elem(el.Name, 4, ElementFlags.Paragraph, null, allowedTextNodes, atts, null, null, styleAttrListParagraph);
                else if (el.Type == CustomTagSupport.ElementType.Inline)
                    Elem(el.Name, 10, ElementFlags.Inline, null, allowedTextNodes, atts, null, null, styleAttrListMisc);
                else Elem(el.Name, 2, ElementFlags.BlockContainer, null, blkflatainscphlist, atts, "p", null, styleAttrListParagraph);
	        }

		}

		/// <summary>
		/// Builds one Attribute from the given parts with no further processing.
		/// </summary>
		private Attribute Attr(string name, Attribute.Type type, Attribute.Default def, string value, string[] enumValues)
		{
			Attribute attr = new Attribute( name, type, def, value, enumValues );
			return attr;
		}

		/// <summary>
		/// Creates a descriptor and registers it under its name.
		/// </summary>
		private Element Elem(string name, int level, ulong flags, 
							List<string> requiredElements, 
							List<string> allowedElements, 
							List<Attribute> attributes, 
							string defaultChildElement, 
							List<string> allowedOnceElements,
							List<string> allowedStyleAttributes)
		{
			Element el = new Element( this, name, level, flags, requiredElements, allowedElements, attributes, defaultChildElement, allowedOnceElements, allowedStyleAttributes );
			// Hashtable.Add throws on a duplicate key, so a custom tag with the same name as a
			// built-in tag makes construction fail.
			_elements.Add( name, el );
			return el;
		}

		/// <summary>
		/// Flattens strings and string lists into one list; null and any other objects are skipped,
		/// and duplicates are kept.
		/// </summary>
		private List<string> Set(params object[] predefinedSets)
		{
			return ListSet( predefinedSets );
		}

		/// <summary>
		/// Flattens the names like Set and registers each in _styleAttributes. A C1StyleType given
		/// as the last argument becomes the type, otherwise Any. Names already present get the type
		/// added.
		/// </summary>
		private List<string> AllowedStyleAttributes(params object[] predefinedSets)
		{
			List<string> al = ListSet( predefinedSets );
			
			// Example: the paragraph list passes C1StyleType.Paragraph last, so every name in it,
			// including those inherited from the base list, gains the Paragraph type.
			C1StyleType type = (C1StyleType)((predefinedSets.Length > 0 && predefinedSets[predefinedSets.Length - 1] is C1StyleType) ? (int)(C1StyleType)predefinedSets[predefinedSets.Length - 1] : (int)C1StyleType.Any);

			foreach (string attrName in al)
			{
				if (!_styleAttributes.ContainsKey( attrName ))
					_styleAttributes.Add( attrName, new StyleAttribute( attrName, type ) );
				else
					(_styleAttributes[attrName] as StyleAttribute).AddType( type );
			}
			return al;
		}

		/// <summary>
		/// Returns the names of custom elements of the given type, in their original order; an
		/// empty input gives an empty list.
		/// </summary>
		private List<string> GetTagNames(List<CustomTagSupport.CustomElement> customTags, CustomTagSupport.ElementType type)
		{
			List<string> tmp = new List<string>();

			foreach (CustomTagSupport.CustomElement el in customTags)
			{
				if (el.Type == type)
					tmp.Add( el.Name );
			}

			return tmp;
		}


		/// <summary>
		/// Only one level is flattened: a string is added and a List&lt;string&gt; is appended,
		/// while anything else, such as null or a C1StyleType, is ignored.
		/// </summary>
		private List<string> ListSet(params object[] predefinedSets)
		{
			List<string> result = new List<string>();
			
			foreach (object obj in predefinedSets)
			{
				if (obj is string)
					result.Add( obj as string );
				else
					if (obj is List<string>)
						result.AddRange( obj as List<string> );
			}

			return result;
		}

		/// <summary>
		/// Every name becomes an optional CDATA attribute with no default value.
		/// </summary>
		private List<Attribute> Attrs(List<string> attrNames)
		{
			List<Attribute> attributes = new List<Attribute>();
			Attribute attr;

			foreach (string name in attrNames)
			{
				attr = new Attribute( name, Attribute.Type.CDATA, Attribute.Default.Implied, null, null );
				attributes.Add( attr ); 
			}

			return attributes;
		}

		/// <summary>
		/// Merges Attribute objects and attribute lists in argument order; null entries are
		/// skipped. Duplicate names stay in the list, and Element keeps the last one.
		/// </summary>
		private List<Attribute> Attrs(params object[] predefinedSets)
		{
			List<Attribute> attributes = new List<Attribute>();

			foreach (object obj in predefinedSets)
			{
				if (obj is Attribute)
					attributes.Add( obj as Attribute );
				else
					if (obj is List<Attribute>)
						attributes.AddRange( obj as List<Attribute> );				
			}

			return attributes;
		}

		/// <summary>
		/// Turns change tracking off; ShutdownOldMode must follow or later edits go unreported.
		/// </summary>
		private void StartupOldMode()
		{
			_trackingSuspended = true;
		}

		private void ShutdownOldMode()
		{
			_trackingSuspended = false;
		}

		/// <summary>
		/// Marks the document as changed and gives every newly inserted element an id through
		/// XmlNodeHelper.CreateID. Nothing happens while tracking is suspended.
		/// </summary>
		private void OnNodeChanged( object sender, XmlNodeChangedEventArgs e )
		{
			if (_trackingSuspended)
				return;

			_changed = true;

			//new node was inserted to the document
			if (e.Node.NodeType == XmlNodeType.Element && e.Action == XmlNodeChangedAction.Insert)
			{
				XmlNodeHelper.CreateID( e.Node as XmlElement, null );
			}
		}

		/// <summary>
		/// Handles only li and dd: when none of the child elements is a known non-inline element, p
		/// is offered as the replacement and content is to be added. Text nodes and names unknown
		/// to the schema do not prevent this. The result is true only if a replacement was chosen
		/// and the parent can contain it.
		/// </summary>
		private bool ModifyElement(Element descriptor, XmlNode childWithInvalidType, out string replacementElement, out bool addContent, out bool isContentNode)
		{
			replacementElement = null;
			addContent = false;
			isContentNode = false;

			string name = childWithInvalidType.Name;

			if (name == "li" || name == "dd")
			{
				bool probablyParagraph = true;
				isContentNode = false;

				//search for block elements inside li or dd.
				foreach (XmlNode node in childWithInvalidType)
				{
					if (XmlNodeHelper.IsTextNode( node ))
						continue;
					Element el = GetElement( node.Name );
					// The first known element that is not inline, such as a nested ul or p, rules
					// out turning this item into a paragraph.
					if (el != null && !el.IsInlineLevelElement())
					{
						probablyParagraph = false;
						break;
					}
				}

				if (probablyParagraph)
				{
					replacementElement = "p";
					addContent = true;
				}
			}

			// Example: an li directly in body has no wrapping chain, since p cannot hold li. If
			// its children are inline, p is offered, and body accepts p, so the li becomes a p.
			return replacementElement != null && descriptor.CanContainTag( replacementElement );
		}
		#endregion ** initialization

		#region ** C1.Win.XmlEditor.XHTMLSchema.Attribute
		/// <summary>
		/// One attribute rule: its name, value type, default kind, default or fixed value, and
		/// allowed values for enums.
		/// </summary>
		internal class Attribute
		{
			#region ** Default
			/// <summary>
			/// Implied attributes are optional; Required ones are added with Value when absent;
			/// Fixed ones are overwritten with Value when they differ.
			/// </summary>
			public enum Default
			{
				Implied,
				Required,
				Fixed
			}
			#endregion ** Default

			#region ** Type
			/// <summary>
			/// Only ENUM changes behaviour in this file, through the value checks in
			/// CheckTagAttributes and IsValidValue; the other kinds are stored only.
			/// </summary>
			public enum Type
			{
				CDATA,
				ID,
				IDREF,
				IDREFS,
				NMTOKEN,
				ENUM
			}
			#endregion ** Type

			#region ** fields
			public string Name;
			public Type AttrType;
			public Default Def;
			/// <summary>
			/// Used as the value added for Required attributes, the value enforced for Fixed ones,
			/// and the value forced for single-value enums. It may be null, in which case an empty
			/// string is written.
			/// </summary>
			public string Value;
			/// <summary>
			/// Never null; it is an empty list when no values are given.
			/// </summary>
			public List<string> EnumValues;
			#endregion ** fields

			#region ** constructors
			public Attribute( string name, Type type, Default def, string value, string[] enumValues  )
			{
				Name = name;
				AttrType = type;
				Def = def;
				Value = value; 

				if( enumValues != null )
					EnumValues = new List<string>( enumValues );
				else
					EnumValues = new List<string>();
			}
			#endregion ** constructors

			#region ** public methods
			/// <summary>
			/// Checks whether a value passes the rule. Enum membership is case-sensitive, and a
			/// Fixed attribute accepts only exactly Value. CDATA, ID and the other kinds accept any
			/// value.
			/// </summary>
			public bool IsValidValue(string value)
			{
				if( AttrType == XHTMLSchema.Attribute.Type.ENUM && !EnumValues.Contains( value ) )
				{
					return false;
				}
				
				if( Def == XHTMLSchema.Attribute.Default.Fixed && Value != value )
				{
					return false;
				}
				
				return true;
			}
			#endregion ** public methods
		}
		#endregion ** C1.Win.XmlEditor.XHTMLSchema.Attribute

		#region ** C1.Win.XmlEditor.XHTMLSchema.StyleAttribute
		/// <summary>
		/// A CSS property name together with the style types it was registered for.
		/// </summary>
		internal class StyleAttribute
		{
			#region ** fields
			public string Name;
			/// <summary>
			/// Each type appears once, since AddType skips types already present.
			/// </summary>
			public List<C1StyleType> Types;
			#endregion ** fields

			#region ** constructors
			public StyleAttribute( string name, C1StyleType type )
			{
				Name = name;
				Types = new List<C1StyleType>();
				Types.Add( type );
			}
			#endregion ** constructors

			#region ** public methods
			public void AddType(C1StyleType type)
			{
				if (!Types.Contains( type ))
					Types.Add( type );
			}

			/// <summary>
			/// Any always passes. Otherwise the check passes when at least one registered type
			/// shares a bit with the requested one.
			/// </summary>
			public bool IsTypeAllowed(C1StyleType type)
			{
				if (type == C1StyleType.Any)
					return true;
				foreach( C1StyleType t in Types )
					if ((t & type) != 0)
						return true;
				return false;
			}
			#endregion ** public methods
		}
		#endregion ** C1.Win.XmlEditor.XHTMLSchema.StyleAttribute

		#region ** C1.Win.XmlEditor.XHTMLSchema.Element
		/// <summary>
		/// A tag descriptor: rank (level and flags), allowed, required and once-only children,
		/// attributes, default child and allowed style properties.
		/// </summary>
		internal class Element
		{
			#region ** types
			public enum CompareResult
			{
				Equal,
				Lower,
				Higher,
				NonComparable
			}
			#endregion ** types

			#region ** fields
			public string Name;
			/// <summary>
			/// A smaller number ranks higher when levels are compared, for example div at 2 above p
			/// at 4 above span at 10.
			/// </summary>
			public long Level;
			public ulong Flags;

			public List<string> RequiredElements;
			public List<string> AllowedElements;
			/// <summary>
			/// Sorted union of allowed and required child names; CanContainTag and CanContainText
			/// depend on it being sorted. A "#text" entry means text is allowed.
			/// </summary>
			public List<string> AllElements;
			public List<string> AllowedOnceElements;
			public List<string> AllowedStyleAttributes;

			/// <summary>
			/// Keyed by attribute name, so when two attributes share a name, as the two charset
			/// entries of script do, the later one wins.
			/// </summary>
			public Hashtable Attributes;
			public string DefaultChildElement;

			/// <summary>
			/// Used to look up the DefaultChildElement descriptor when building wrapping chains.
			/// </summary>
			private XHTMLSchema _schema;

			#endregion ** fields

			#region ** constructor/ destructor

			/// <summary>
			/// All lists are copied. A null style list becomes an empty list, while null required,
			/// allowed or once-only lists stay null. attributes is enumerated, so it must not be
			/// null.
			/// </summary>
			public Element(XHTMLSchema schema, string name, long level, ulong flags, List<string> requiredElements, List<string> allowedElements, List<Attribute> attributes, string defaultChildElement, List<string> allowedOnceElements, List<string> allowedStyleAttributes)
			{
				Name = name;
				Level = level;
				Flags = flags;
				_schema = schema;

				if (requiredElements != null)
					RequiredElements = new List<string>( requiredElements );
				else
					RequiredElements = null;

				if (allowedElements != null)
					AllowedElements = new List<string>( allowedElements );
				else
					AllowedElements = null;

				if (allowedOnceElements != null)
					AllowedOnceElements = new List<string>( allowedOnceElements );
				else
					AllowedOnceElements = null;

				if (allowedStyleAttributes != null)
					AllowedStyleAttributes = new List<string>( allowedStyleAttributes );
				else
					AllowedStyleAttributes = new List<string>();

				Attributes = new Hashtable();
				foreach (Attribute attr in attributes)
				{
					Attributes[attr.Name] = attr;
				}

				AllElements = new List<string>();

				if (AllowedElements != null)
					AllElements.AddRange( AllowedElements );
				if (RequiredElements != null)
					AllElements.AddRange( RequiredElements );

				// Sorted with the default string comparer, the same one that BinarySearch uses in
				// the lookups below.
				AllElements.Sort();
				DefaultChildElement = defaultChildElement;
			}
			#endregion ** constructor/ destructor

			#region ** public methods

			/// <summary>
			/// Returns the element names to insert, outermost first, so that name fits inside this
			/// element. The result is an empty array if it fits directly and null if following
			/// default children leads nowhere. Example: body with "#text" gives ["p"]; ul with
			/// "span" gives ["li"].
			/// </summary>
			public string [] FindChildElementChain(string name)
			{
				// && binds tighter than ||, so this reads: text that is allowed here, or any name
				// listed among the children.
				if (name == "#text" && CanContainText() || CanContainTag( name ))
					return new string[0];

				if (DefaultChildElement == null)
					return null;

				Element descendant = _schema._elements[DefaultChildElement] as Element;
				List<string> chain = new List<string>();
				chain.Add( DefaultChildElement );

				// The chain continues down the default child's own default child, one level per
				// call.
				string [] set = descendant.FindChildElementChain( name );
				
				if (set != null)
				{
					chain.AddRange( set );
					return chain.ToArray();
				}
				else
					return null;
			}

			/// <summary>
			/// True when no child element or text is allowed or required; RecursiveCheckTags then
			/// removes every element child.
			/// </summary>
			public bool IsEmpty()
			{
				return AllElements.Count == 0;
			}

			public bool CanContainTag(string tagName)
			{
				return AllElements.BinarySearch( tagName ) >= 0;
			}

			public bool CanContainText()
			{
				return AllElements.BinarySearch( "#text" ) >= 0;
			}

			/// <summary>
			/// Checks a name and value against this element's attribute rules. A non-empty style
			/// value passes only if at least one of its properties, lower-cased, is in
			/// AllowedStyleAttributes; in strict mode that list is empty, so any non-empty style
			/// fails.
			/// </summary>
			public bool CanContainAttribute(string name, string value)
			{
				Attribute attr = (Attribute)Attributes[name];

				if (attr == null || !attr.IsValidValue( value ))
					return false;

				if (name == "style" && !string.IsNullOrEmpty( value ))
				{
					InlineStyleSupport style = new InlineStyleSupport(value);
					foreach (string attrName in style.Attributes)
					{
						if (AllowedStyleAttributes.Contains( attrName.ToLower() ))
							return true;
					}
					return false;
				}

				return true;
			}

			public bool IsParagraphElement()
			{
				return (Flags & ElementFlags.Paragraph) != 0; 
			}

			/// <summary>
			/// Block level means any of the paragraph, list, html, head, body, table or container
			/// flags is set; inline-only and flagless elements such as br do not qualify.
			/// </summary>
			public bool IsBlockLevelElement()
			{
				return 
					(Flags & ElementFlags.Paragraph) > 0 ||
					(Flags & ElementFlags.List) > 0 ||
					(Flags & ElementFlags.Html) > 0 ||
					(Flags & ElementFlags.Head) > 0 ||
					(Flags & ElementFlags.Body) > 0 ||
					(Flags & ElementFlags.Table) > 0 ||
					(Flags & ElementFlags.BlockContainer) != 0;
			}

			public bool IsBlockContainerElement()
			{
				return (Flags & ElementFlags.BlockContainer) != 0;
			}

			public bool IsInlineLevelElement()
			{
				return (Flags & ElementFlags.Inline) != 0;
			}
			public bool IsListElement()
			{
				return (Flags & ElementFlags.List) != 0;
			}

			public bool IsTableElement()
			{
				return (Flags & ElementFlags.Table) != 0;
			}

			/// <summary>
			/// Gives the same answer as IsEmpty.
			/// </summary>
			public bool IsEmptyElement()
			{
				return AllElements.Count == 0;
			}
			#endregion ** public methods

			#region ** private methods
			/// <summary>
			/// Ranks this element, as the parent, against tag, as the child. Html membership
			/// decides first. If both are paragraph or inline, levels decide. Otherwise a head or
			/// form mismatch is NonComparable, a body mismatch decides, and list, table or
			/// container parents rank above ordinary children. Then table and list differences are
			/// settled, and levels decide anything left. Example: p against div gives Lower.
			/// </summary>
			public CompareResult Compare(Element tag)
			{
				// Whichever side carries the Html flag ranks higher.
				if ((Flags & ElementFlags.Html) != (tag.Flags & ElementFlags.Html))
				{
					if ((Flags & ElementFlags.Html) <= 0)
						return CompareResult.Lower;
					return CompareResult.Higher;
				}
				else if (((Flags & ElementFlags.Paragraph) > 0 || (Flags & ElementFlags.Inline) > 0) &&
					((tag.Flags & ElementFlags.Paragraph) > 0 || (tag.Flags & ElementFlags.Inline) > 0))
				{
					return CompareLevels( tag );
				}
				else
				{
					// Head or form content cannot be ranked against other content, so such
					// children are treated as invalid.
					if ((Flags & ElementFlags.Head) != (tag.Flags & ElementFlags.Head) ||
						(Flags & ElementFlags.Form) != (tag.Flags & ElementFlags.Form))
						return CompareResult.NonComparable;

					if ((Flags & ElementFlags.Body) != (tag.Flags & ElementFlags.Body))
					{
						if ((Flags & ElementFlags.Body) <= 0)
							return CompareResult.Lower;						
						return CompareResult.Higher;
					}

					// A list, table, cell or container parent ranks above any child that is not a
					// table part or a cell, for example ul above span.
					if ((Flags & ElementFlags.List) > 0 || (Flags & ElementFlags.ListItem) > 0 ||
						(Flags & ElementFlags.Table) > 0 || (Flags & ElementFlags.TableCell) > 0 ||
						(Flags & ElementFlags.BlockContainer) > 0)
					{
						if ((tag.Flags & ElementFlags.TableStructure) ==	0 && 
							(tag.Flags & ElementFlags.TableCell) == 0)
						{
							return CompareResult.Higher;
						}
					}
					// Mirror of the test above: a plain parent, such as p, ranks below a list,
					// table, cell or container child, such as div.
					if ((tag.Flags & ElementFlags.List) > 0 || (tag.Flags & ElementFlags.ListItem) > 0 ||
						(tag.Flags & ElementFlags.Table) > 0 || (tag.Flags & ElementFlags.TableCell) > 0 ||
						(tag.Flags & ElementFlags.BlockContainer) > 0)
					{
						if ((Flags & ElementFlags.TableStructure) ==	0 && 
							(Flags & ElementFlags.TableCell) == 0)
						{
							return CompareResult.Lower;
						}
					}

					// Exactly one side is table-flagged here. A table part outranks the other
					// side, cells are compared by level, and otherwise the cell side ranks higher.
					if ((Flags & ElementFlags.Table) != (tag.Flags & ElementFlags.Table))
					{												
						if ((Flags & ElementFlags.TableStructure) > 0)
							return CompareResult.Higher;
						if ((tag.Flags & ElementFlags.TableStructure) > 0)
							return CompareResult.Lower;
						if ((Flags & ElementFlags.TableCell) == (tag.Flags & ElementFlags.TableCell))
							return CompareLevels( tag );
						if ((Flags & ElementFlags.TableCell) <= 0)
							return CompareResult.Lower;
						return CompareResult.Higher;
					}

					// Exactly one side is list-flagged here. Paragraph or inline elements rank
					// lower, and between list and non-list the list item side ranks higher.
					if ((Flags & ElementFlags.List) != (tag.Flags & ElementFlags.List))
					{
						if ((Flags & ElementFlags.Paragraph) > 0 || (Flags & ElementFlags.Inline) > 0)
							return CompareResult.Lower;
						if ((tag.Flags & ElementFlags.Paragraph) > 0 || (tag.Flags & ElementFlags.Inline) > 0)
							return CompareResult.Higher;
						if ((Flags & ElementFlags.ListItem) == (tag.Flags & ElementFlags.ListItem))
							return CompareLevels( tag );
						if ((Flags & ElementFlags.ListItem) <= 0)
							return CompareResult.Lower;
						return CompareResult.Higher;
					}
				}
			
				return CompareLevels( tag );
			}

			/// <summary>
			/// Equal levels give Equal, and a larger number gives Lower. Example: p (4) against
			/// span (10) gives Higher, while span against p gives Lower.
			/// </summary>
			private CompareResult CompareLevels(Element tag)
			{
				if( Level == tag.Level )
					return CompareResult.Equal;

				if( Level >= tag.Level )
					return CompareResult.Lower;

				return CompareResult.Higher;
			}
			#endregion ** private methods
		}
		#endregion ** C1.Win.XmlEditor.XHTMLSchema.Element
	}
}
