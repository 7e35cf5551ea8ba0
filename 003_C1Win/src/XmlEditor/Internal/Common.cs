using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Security.Permissions;
using C1.Win.XmlEditor.Internal.HTML;
using C1.Win.Util;

namespace C1.Win.XmlEditor.Internal
{
	/// <summary>
	/// Provides utilities to work with XML and HTML documents
	/// </summary>
	internal class Common
	{
		#region CustomElements
		private const string cClipImgFile = "clip_image";
		#endregion
		#region CSS Regexes
		private static readonly Regex cUrlImportRegex = new Regex(@"^(?:(?:@charset\s+\""\w{5,6}\""\s*;)?\s*(?:@import\s+url\(\""(?<filename>.*?){1}\""\)))",
			RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex cCharsetRegex = new Regex(@"\s*@charset\s+(?<charset>\s*[^\{\r\n\f]*)",
			RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		#endregion
		#region XHMTL Regexes
		private static readonly Regex cPublicRegEx = new Regex(@"\r*<!DOCTYPE\s+[^\s]*\s+[^\s]*\s+""*(?<registration>[^""]*)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex cVersionRegex = new Regex(@"\s*-//W3C//DTD\s+XHTML\s+(?<version>[^\s|/]*)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		#endregion
		#region Private vars
		private const int MemoryVariantSize = 1024;
		private const uint cExecPromptUser = 1;
		private const uint cExecDontPromptUser = 2;
		private static IntPtr mshtmlCommandGroup;
		#endregion
		#region Public vars
		static public string NBSP = Char.ConvertFromUtf32(160);
		public static readonly List<string> ParagraphXHTMLElements = new List<string>(new string[] { "pre", "h1", "h2", "h3", "h4", "h5", "h6", "p" });
		public static readonly List<string> StandardBlockXHTMLElements = 
			new List<string>(
				new string[] { "address", "blockquote", "body", "del", "div", "dl", "fieldset", "form", "h1", "h2", "h3", 
							   "h4", "h5", "h6", "head", "hr", "html", "ins", "noscript", "ol", "p", "pre", "script", "table", "ul" } );
		public static readonly List<string> StandardInlineXHTMLElements = new List<string>(new string[] { "a", "abbr", "acronym", "b", "bdo", "big", "br", "button", "cite", "code",
		  "del", "dfn", "em", "i", "img", "input", "ins", "kbd", "label", "map", "object", "q", "ruby", "samp", "script",
		  "select", "small", "span", "strong", "sub", "sup", "textarea", "tt", "var", "param", "legend", "optgroup", "option", "area",
		/* "script" - special element defined in StandardInlineXHTMLElements and StandardHeadXHTMLElements lists */ });

		public static readonly List<string> RemovingInlineTags = new List<string>(new string[] {
			"strong", "em", "b", "i", "big", "small", "sub", "sup", "span", "u", "s", "strike", "basefont", "font" });
		public static readonly List<string> StandardEmptyXHTMLElements = new List<string>(new string[] { "base", "br", "hr", "img", "link", "meta", "param", "col", "input", "area" });
		public static readonly List<string> StandardHeadXHTMLElements = new List<string>(new string[] { "base", "link", "meta", "script", "style", "title" });
		public static readonly List<string> ListItemXHTMLElements = new List<string>(new string[] { "dd", "dt", "li" });
		public static readonly List<string> TableContentXHTMLElements = new List<string>(new string[] { "caption", "col", "colgroup", "tbody", "td", "tfoot", "th", "thead", "tr" });
		#endregion

		static Common()
		{
			byte[] guidBytes = Iid_Clsids.Guid_MSHTML.ToByteArray();
			// The buffer is twice the GUID size, but only the 16 GUID bytes are copied. It is
			// never freed, so the pointer stays valid for every Exec call made for the life of the
			// process.
			mshtmlCommandGroup = Marshal.AllocCoTaskMem(guidBytes.Length * 2);
			Marshal.Copy(guidBytes, 0, mshtmlCommandGroup, guidBytes.Length);
		}

		/// <summary>
		/// HTML -> XML
		/// </summary>
		/// <param name="htmlElement">Source HTML element</param>
		/// <param name="xmlElement">Target XML element</param>
		/// <param name="baseUrl">Base url for converting URLs</param>
		/// <param name="attrName">Attrinute to convert (null if all)</param>
		public static void CopyAttributesFromHTMLtoXml(IHTMLElement htmlElement, XmlElement xmlElement, string baseUrl, string attrName)
		{
			if (htmlElement == null || xmlElement == null)
				return;
			bool isAll = string.IsNullOrEmpty(attrName);
			// With a single id attribute, only the id is copied, and other attributes are left
			// untouched.
			var isId = !isAll && attrName.ToLower() == "id";
			var xmlAttrName = isAll ? null : GetXMLAttributeName(attrName);
			if (isAll)
				xmlElement.RemoveAllAttributes();
			if (isAll || isId)
			{
				xmlElement.SetAttribute(Const.IDs.ID, htmlElement.id);
				if (isId)
					return;
			}

			var attributes = htmlElement as IHTMLDOMNode;
			bool anyAttributeSet = false;
			foreach (IHTMLDOMAttribute attribute in attributes.attributes)
			{
				if (attribute.specified)
				{
					var name = GetXMLAttributeName(attribute.nodeName);
					// The id and the custom namespace attribute are never copied from the
					// attribute loop. The id is taken from htmlElement.id instead.
					if (name == Const.IDs.ID || name == Const.CustomTags.XMLNSC1)
						continue;
					if (isAll || string.Compare(xmlAttrName, name) == 0)
					{
						var value = GetHTMLAttributeValue(htmlElement, name, attribute);
						if (value != null)
						{
							xmlElement.SetAttribute(name, ConvertHTMLAttributeValueToXml(name, value, baseUrl));
							anyAttributeSet = true;
						}
					}
				}
				Common.ReleaseComObject(attribute);
			}
			var className = htmlElement.className;
			if (!string.IsNullOrEmpty(className))
			{
				// A class set through the attribute loop wins. className only fills it when it is
				// still empty.
				if (string.IsNullOrEmpty(xmlElement.GetAttribute("class")))
					xmlElement.SetAttribute("class", className);
			}
			// When a single named attribute yields no value, it is removed from XML, keeping XML
			// in step with HTML.
			if (!anyAttributeSet && !isAll)
			{
				// workaround - sometimes MSHTML doesn't return value for "readonly" attribute.
				xmlElement.RemoveAttribute(GetXMLAttributeName(attrName));
			}
		}

		/// <summary>
		/// Sets HTML attributes from XML.
		/// </summary>
		/// <param name="xmlElement">Source XML element</param>
		/// <param name="htmlElement">Target HTML element</param>
		public static void CopyAttributesFromXmlToHTML(XmlElement xmlElement, IHTMLElement htmlElement)
		{
			IHTMLDOMNode element = htmlElement as IHTMLDOMNode;
			// Remove attributes
			foreach (IHTMLDOMAttribute attribute in element.attributes)
			{
				// The id is kept while the other attributes are cleared. It is the key that links
				// the HTML element to its XML element.
				if (attribute.specified && attribute.nodeName != "id")
				{
					var name = GetHTMLAttributeName(attribute.nodeName);
					RemoveHTMLAttribute(htmlElement, name);
				}
				Common.ReleaseComObject(attribute);
			}

			foreach (XmlAttribute attribute in xmlElement.Attributes)
			{
				// xmlns is not copied because it belongs to XML only, and the id is set once at
				// the end.
				if (attribute.Specified && attribute.Name != "id" && attribute.Name != "xmlns")
				{
					var name = GetHTMLAttributeName(attribute.Name);
					SetHTMLAttribute(htmlElement, name, attribute.Value);
				}
			}
			// A missing XML id yields an empty string, which clears the HTML id.
			htmlElement.id = xmlElement.GetAttribute("id");
		}

		/// <summary>
		/// Sets HTML attribute taking into account "style" attribute.
		/// </summary>
		/// <param name="htmlElement">Target HTML element</param>
		/// <param name="name">Attribute name</param>
		/// <param name="value">Attribute value</param>
		public static void SetHTMLAttribute(IHTMLElement htmlElement, string name, string value)
		{
			if (string.Compare(name, "style", true) == 0)
			{
				// The old style is cleared first, so properties absent from the new value do not
				// persist.
				RemoveHTMLAttribute(htmlElement, "style"); // reset
				IHTMLStyle style = htmlElement.style;
				InlineStyleSupport parser = new InlineStyleSupport(value);
				// Each property is applied on its own; a property MSHTML rejects is logged and
				// skipped without stopping the others.
				foreach (string item in parser.Attributes)
				{
					try
					{
						// "ms-" attributes are taken from style attribute as well
						string itemValue = parser.GetAttribute(item);
						// Some names for properties are different for attribute and HTML style values
						if (Const.HTMLStyleAttributes.NamesByHTMLName.ContainsKey(item))
							style.setAttribute((string)Const.HTMLStyleAttributes.NamesByHTMLName[item], itemValue, 0);
						else
							style.setAttribute(item, itemValue, 0);
					}
					catch (Exception e)
					{
						System.Diagnostics.Debug.WriteLine("Unable to set style attribute {0}. {1}", item, e.ToString());
					}
				}
				Common.ReleaseComObject(style);
			}
			else
			{
				try
				{
					htmlElement.setAttribute(name, value, 0);
				}
				catch (Exception e)
				{
					System.Diagnostics.Debug.WriteLine("Unable to set attribute {0}. {1}", name, e.ToString());
				}
			}
		}

		/// <summary>
		/// Removes HTML attribute taking into account "style" attribute.
		/// </summary>
		/// <param name="htmlElement">HTML element to remove attribute from</param>
		/// <param name="name">Attribute name to remove</param>
		public static void RemoveHTMLAttribute(IHTMLElement htmlElement, string name)
		{
			if (string.Compare(name, "style", true) == 0)
			{
				// reset
				IHTMLStyle style = htmlElement.style;
				// Style properties are removed one by one from the known name list, since an
				// inline style cannot be removed as a single attribute here.
				foreach (string item in Const.HTMLStyleAttributes.Names)
					style.removeAttribute(item, 0);
				Common.ReleaseComObject(style);
			}
			else
				htmlElement.removeAttribute(name, 0);
		}

		/// <summary>
		/// Returns HTML attribute taking into account "style" attribute.
		/// Also supports "null" returning for attributes that don't store the value (like "style" and attributes like "contenteditable" of "editarea").
		/// </summary>
		/// <param name="element">HTML element to read attribute from</param>
		/// <param name="name">Attribute name to read</param>
		/// <param name="attribute">Attribute to read the value from.</param>
		/// <returns>Attribute value</returns>
		public static string GetHTMLAttributeValue(IHTMLElement element, string name, IHTMLDOMAttribute attribute)
		{
			string ret = "";
			// Style is read through cssText rather than the attribute node, which gives the whole
			// inline style text.
			if (name == "style")
			{
				IHTMLStyle style = element.style;
				if (style != null)
				{
					ret = style.cssText;
					Common.ReleaseComObject(style);
				}
			}
			else
			{
				// An attribute with no node value, such as a bare boolean like readonly, is stored
				// as "true", except class, which stays null and is skipped by the caller.
				ret = attribute.nodeValue != null ? attribute.nodeValue.ToString() : null;
				if (ret == null && name != "class")
					ret = "true";
			}
			return ret;
		}

		public static ElementComparePosition CompareElements(IMarkupServices markupServices, IHTMLElement element1, IHTMLElement element2)
		{
			// Unsupported is returned when any pointer cannot be created or positioned, or when no
			// relation matches, such as partial overlap.
			ElementComparePosition ret = ElementComparePosition.Unsupported;
			IMarkupPointer pointer1StartBegin;
			IMarkupPointer pointer2StartBegin;
			IMarkupPointer pointer1EndEnd;
			IMarkupPointer pointer2EndEnd;
			if (markupServices.CreateMarkupPointer(out pointer1StartBegin) == 0 &&
			   markupServices.CreateMarkupPointer(out pointer2StartBegin) == 0 &&
			   markupServices.CreateMarkupPointer(out pointer1EndEnd) == 0 &&
			   markupServices.CreateMarkupPointer(out pointer2EndEnd) == 0)
			{
				if (pointer1StartBegin.MoveAdjacentToElement(element1, (int)ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin) == 0 &&
					pointer2StartBegin.MoveAdjacentToElement(element2, (int)ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin) == 0 &&
					pointer1EndEnd.MoveAdjacentToElement(element1, (int)ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd) == 0 &&
					pointer2EndEnd.MoveAdjacentToElement(element2, (int)ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd) == 0)
				{
					bool isEqualStart;
					bool isEqualEnd;
					// Are elements the same
					if (pointer1StartBegin.IsEqualTo(pointer2StartBegin, out isEqualStart) == 0 &&
						pointer1EndEnd.IsEqualTo(pointer2EndEnd, out isEqualEnd) == 0 &&
						isEqualStart != false && isEqualEnd != false)
					{
						ret = ElementComparePosition.Equal;
					}
					else
					{
						bool isLeftOf1Start;
						bool isLeftOf2Start;
						pointer1StartBegin.IsLeftOf(pointer2StartBegin, out isLeftOf1Start);
						pointer2StartBegin.IsLeftOf(pointer1StartBegin, out isLeftOf2Start);
						bool isRightOf1End;
						bool isRightOf2End;
						pointer1EndEnd.IsRightOf(pointer2EndEnd, out isRightOf1End);
						pointer2EndEnd.IsRightOf(pointer1EndEnd, out isRightOf2End);
						// Does first element include second
						if (isLeftOf1Start && isRightOf1End != false)
						{
							ret = ElementComparePosition.Parent;
						}
						else if (isLeftOf2Start && isRightOf2End != false)
						{
							ret = ElementComparePosition.Child;
						}
						else if (isLeftOf1Start)
						{
							ret = ElementComparePosition.Left;
						}
						else if (isRightOf1End)
						{
							ret = ElementComparePosition.Right;
						}
					}
				}
				Common.ReleaseComObject(pointer1StartBegin);
				Common.ReleaseComObject(pointer2StartBegin);
				Common.ReleaseComObject(pointer1EndEnd);
				Common.ReleaseComObject(pointer2EndEnd);
			}
			return ret;
		}

		/// <summary>
		/// Returns edit services
		/// </summary>
		/// <param name="htmlDocument">HTML documwent (browser)</param>
		/// <returns>Edit services interface</returns>
		public static IHTMLEditServices GetEditServices(IHTMLDocument2 htmlDocument)
		{
			HTML.IServiceProvider serviceProvider = htmlDocument as HTML.IServiceProvider;
			IntPtr ppvObject = IntPtr.Zero;
			serviceProvider.QueryService(ref Iid_Clsids.SID_SHTMLEditServices, ref Iid_Clsids.IID_IHTMLEditServices, out ppvObject);
			// GetObjectForIUnknown takes its own reference for the RCW. Releasing ppvObject
			// balances the reference returned by QueryService.
			IHTMLEditServices editServices = (IHTMLEditServices)Marshal.GetObjectForIUnknown(ppvObject);
			serviceProvider = null;
			Marshal.Release(ppvObject);
			
			return editServices;
		}

		/// <summary>
		/// Registers editing designer in HTML document
		/// </summary>
		/// <remarks>
		/// This allows to receive editing events and process them
		/// Each HTML document can have only one designer and it must be registered in each new document.
		/// </remarks>
		/// <param name="htmlDocument">HTML documwent (browser)</param>
		/// <param name="designer">Designer (event receiver)</param>
		public static void RegisterDesigner(IHTMLDocument2 htmlDocument, IHTMLEditDesigner designer)
		{
			IHTMLEditServices editServices = GetEditServices(htmlDocument);
			if (editServices != null)
			{
				editServices.AddDesigner(designer);
				Common.ReleaseComObject(editServices);
			}
		}

		/// <summary>
		/// Executes WinHTML editor command
		/// </summary>
		/// <param name="htmlDocument">Document to executed command on (WebBrowser)</param>
		/// <param name="command">Command to execute</param>
		/// <returns>S_OK in case of success or any error code</returns>
		public static bool ExecuteCommand(IHTMLDocument2 htmlDocument, MSHTML_COMMAND_IDS command)
		{
			IOleCommandTarget target = htmlDocument as IOleCommandTarget;
			if (target != null)
			{
				// Status - null; In - IDM which enum
				int code = target.Exec(mshtmlCommandGroup, (uint)command, cExecDontPromptUser, IntPtr.Zero, IntPtr.Zero);
				// Only S_OK counts as success; S_FALSE and failure codes both return false.
				return code == (int)StatusCode.S_OK;
			}
			return false;
		}

		/// <summary>
		/// Executes WinHTML editor command
		/// </summary>
		/// <param name="htmlDocument">Document to execute command on (WebBrowser)</param>
		/// <param name="command">Command to execute</param>
		/// <param name="pIn">Input variant (command dependent)</param>
		/// <returns>S_OK in case of success or any error code</returns>
		public static bool ExecuteCommand(IHTMLDocument2 htmlDocument, MSHTML_COMMAND_IDS command, object pIn)
		{
			IOleCommandTarget target = htmlDocument as IOleCommandTarget;
			if (target != null)
			{
				IntPtr variant = IntPtr.Zero;
				try
				{
					// The block is larger than a VARIANT, so any value fits. It is freed in
					// finally even when Exec throws.
					variant = Marshal.AllocCoTaskMem(MemoryVariantSize);
					Marshal.GetNativeVariantForObject(pIn, variant);
					// Status - null; In - IDM which enum
					int code = target.Exec(mshtmlCommandGroup, (uint)command, cExecDontPromptUser, variant, IntPtr.Zero);
					return code == (int)StatusCode.S_OK;
				}
				finally
				{
					Marshal.FreeCoTaskMem(variant);
					variant = IntPtr.Zero;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Executes WinHTML editor command
		/// </summary>
		/// <param name="htmlDocument">Document to execute command on (WebBrowser)</param>
		/// <param name="command">Command to execute</param>
		/// <param name="promptUser">true if default editing prompt-ups should be shown</param>
		/// <param name="pIn">Input variant (command dependent)</param>
		/// <returns>S_OK in case of success or any error code</returns>
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public static bool ExecuteCommand(IHTMLDocument2 htmlDocument, MSHTML_COMMAND_IDS command, object pIn, bool promptUser)
		{
			IOleCommandTarget target = htmlDocument as IOleCommandTarget;
			if (target != null)
			{
				IntPtr variant = IntPtr.Zero;
				try
				{
					variant = Marshal.AllocCoTaskMem(MemoryVariantSize);
					Marshal.GetNativeVariantForObject(pIn, variant);
					// Status - null; In - IDM which enum
					uint execOption = promptUser ? cExecPromptUser : cExecDontPromptUser;
					int code = target.Exec(mshtmlCommandGroup, (uint)command, execOption, variant, IntPtr.Zero);
					return code == (int)StatusCode.S_OK;
				}
				finally
				{
					Marshal.FreeCoTaskMem(variant);
					variant = IntPtr.Zero;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Selects specified element in document.
		/// </summary>
		/// <param name="htmlElement"></param>
		/// <returns></returns>
		public static bool SelectHtmlElement(IHTMLElement htmlElement)
		{
			if (htmlElement == null)
				throw new ArgumentNullException("htmlElement");
			bool isDone = false;
			IHTMLDocument2 htmlDoc = htmlElement.document as IHTMLDocument2;
			if (htmlDoc != null)
			{
				// Try to set control selection
				bool selected = false;
				string tagName = htmlElement.tagName.ToLower();
				// Images and objects are selected as controls. Text-range selection is used for
				// everything else, and as a fallback when the control range fails.
				if (tagName == "img" || tagName == "object")
				{
					IHTMLControlRange range = CreateControlRange(htmlDoc);
					try
					{
						range.Add(htmlElement as IHTMLControlElement);
						range.Select();
						selected = true;
					}
					catch { };
					ReleaseComObject(range);
					range = null;
				}

				if (!selected)
				{
					// Try to select HTML element text
					IHTMLBodyElement body = htmlDoc.body as IHTMLBodyElement;
					IHTMLTxtRange range = body.createTextRange();
					try
					{
						range.moveToElementText(htmlElement);
					}
					catch (ArgumentException) // Unable to move range to <HTML> or <HEAD> element
					{
						// html and head cannot hold a text range, so the caret goes to the start
						// of the body instead.
						htmlElement = body as IHTMLElement;
						range.moveToElementText(htmlElement);
						range.collapse(true);
					}
					range.select();
					ReleaseComObject(range);
					range = null;
					ReleaseComObject(body);
					body = null;
				}
				ReleaseComObject(htmlDoc);
				htmlDoc = null;
				isDone = true;
			}
			return isDone;
		}

		public static void SelectHtmlRange(IMarkupPointer startMarkupPointer, IMarkupPointer endMarkupPointer, IHTMLDocument2 htmlDocument)
		{
			if (htmlDocument == null)
				throw new ArgumentNullException("htmlDocument");
			if (startMarkupPointer == null)
				throw new ArgumentNullException("startMarkupPointer");
			if (endMarkupPointer == null)
				throw new ArgumentNullException("endMarkupPointer");
			IMarkupServices markupServices = htmlDocument as IMarkupServices;
			IHTMLBodyElement body = htmlDocument.body as IHTMLBodyElement;
			IHTMLTxtRange range = body.createTextRange();
			markupServices.MoveRangeToPointers(startMarkupPointer, endMarkupPointer, range);
			try
			{
				range.select();
			}
			catch (COMException)
			{
				// If the markup range cannot be selected, the whole body text is selected instead.
				IHTMLElement element = body as IHTMLElement;
				range.moveToElementText(element);
				element = null;
				range.select();
			}
			ReleaseComObject(range);
			range = null;
			ReleaseComObject(body);
			body = null;
			markupServices = null;
		}

		public static void SelectPointer(IMarkupPointer markupPointer, IHTMLDocument2 htmlDocument)
		{
			if (htmlDocument == null)
				throw new ArgumentNullException("htmlDocument");
			if (markupPointer == null)
				throw new ArgumentNullException("startMarkupPointer");
			try
			{
				IDisplayServices disp = htmlDocument as IDisplayServices;
				IDisplayPointer pDispPointer;
				disp.CreateDisplayPointer(out pDispPointer);
				IHTMLCaret caret;
				disp.GetCaret(out caret);
				pDispPointer.MoveToMarkupPointer(markupPointer, null);
				caret.MoveCaretToPointerEx(pDispPointer, true, true, 0);
				Common.ReleaseComObject(pDispPointer);
				Common.ReleaseComObject(caret);
			}
			catch // if failed create text range around the markup pointer and select that
			{
				SelectHtmlRange(markupPointer, markupPointer, htmlDocument);
			}
		}

		/// <summary>
		/// Sets selection to the document beginning
		/// </summary>
		/// <param name="htmlDocument">Document to be changed</param>
		public static void GotoBeginning(IHTMLDocument2 htmlDocument)
		{
			if (htmlDocument == null)
				throw new ArgumentNullException("htmlDocument");
			try
			{
				IHTMLElement element = htmlDocument.body;
				// The walk descends through first children, skipping col/colgroup, until an
				// element has no child elements. The caret is then placed inside it, or before it
				// if it has no nodes at all.
				while (element != null)
				{
					IHTMLElementCollection children = element.children as IHTMLElementCollection;
					if (children != null)
					{
						bool found = false;
						foreach (IHTMLElement child in children)
						{
							var tagName = child.tagName.ToLower();
							// Ignore column tags (COL seems to pass IHTMLElement test)
							if (tagName != "colgroup" && tagName != "col")
							{
								Common.ReleaseComObject(element);
								element = child;
								found = true;
								break;
							}
							else
								ReleaseComObject(child);
						}
						if (!found)
						{
							IHTMLDOMNode domNode = element as IHTMLDOMNode;
							IHTMLTxtRange range = null;
							if (domNode.childNodes.length > 0) // place cursor inside element
								range = GetHTMLRangeByElement(htmlDocument, element, ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin, ELEMENT_ADJACENCY.ELEM_ADJ_AfterBegin);
							else // place it before element
								range = GetHTMLRangeByElement(htmlDocument, element, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin);
							range.select();
							ReleaseComObject(range);
							ReleaseComObject(element);
							element = null;
						}
						ReleaseComObject(children);
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Selects text area in open document
		/// </summary>
		/// <param name="htmlDocument">Document to be changed.</param>
		/// <param name="startPosition">Selection start.</param>
		/// <param name="length">Selection length.</param>
		/// <returns>Did selectionhappen</returns>
		public static bool SetSelection(IHTMLDocument2 htmlDocument, int startPosition, int length)
		{
			if (htmlDocument == null)
				throw new ArgumentNullException("htmlDocument");
			// Negative inputs are rejected without an exception and reported as false.
			if (startPosition < 0 || length < 0)
				return false;
			IHTMLBodyElement body = htmlDocument.body as IHTMLBodyElement;
			if (body != null)
			{
				try
				{
					IHTMLTxtRange range = body.createTextRange();
					// Move to start, then to end of length
					range.move("character", startPosition);
					range.moveEnd("character", length);
					range.select();
					ReleaseComObject(body);
					body = null;
					ReleaseComObject(range);
					range = null;
					return true;
				}
				catch { }
			}
			else
				return false;
			return false;
		}

		/// <summary>
		/// Gets selection of the document
		/// </summary>
		/// <param name="startPosition">Start position</param>
		/// <param name="endPosition">End position</param>
		public static void GetSelection(IHTMLDocument2 htmlDocument, ref int startPosition, ref int endPosition)
		{
			if (htmlDocument == null)
				throw new ArgumentNullException("htmlDocument");
			// -1 is left in both values when there is no selection, no text range (for example, a
			// control selection), or the range throws.
			startPosition = endPosition = -1;
			IHTMLSelectionObject selection = htmlDocument.selection as IHTMLSelectionObject;
			if (selection != null)
			{
				try
				{
					object o = selection.CreateRange();
					IHTMLTxtRange selectionRange = o as IHTMLTxtRange;
					if (selectionRange != null)
					{
						// Move to start of range
						IHTMLTxtRange range = selectionRange.duplicate();
						// Moving back by -int.MaxValue stops at the document start and returns the
						// negative number of characters moved. Negating it gives the offset from
						// the start; for example, a return of -42 means position 42.
						startPosition = -range.move("character", -int.MaxValue);
						ReleaseComObject(range);

						// Uncollapse selection range
						range = selectionRange.duplicate();
						// The range is collapsed to its end before the backward move, so the same
						// technique gives the end offset.
						range.collapse(false);
						endPosition = -range.move("character", -int.MaxValue);
						ReleaseComObject(range);
					}
					ReleaseComObject(o);
				}
				catch (Exception) // Wrong selection
				{ }
			}
		}

		/// <summary>
		/// Returns XML element by given id
		/// </summary>
		/// <param name="xmlDocument">Document to search in</param>
		/// <param name="id">Element id</param>
		/// <returns>XML element or null if not found</returns>
		public static XmlElement GetXmlElementById(XmlDocument xmlDocument, string id)
		{
			if (string.IsNullOrEmpty(id)) return null;
			// XmlDocument.GetElementById only finds attributes declared as ID by a DTD, so it is
			// used only when a DOCTYPE exists. Otherwise an XPath search on the literal id
			// attribute is used.
			if (xmlDocument.DocumentType != null)
				return xmlDocument.GetElementById(id);
			else
				return xmlDocument.SelectSingleNode(string.Format("//*[@id={0}]", GetXPathLiteral(id ?? string.Empty))) as XmlElement; // Method returns incorrect XmlElement when no DOCTYPE is present in XML document.
		}

		private static string GetXPathLiteral(string value)
		{
			// Apostrophe-free values are wrapped in apostrophes. For example, x"y becomes 'x"y'.
			if (value.IndexOf('\'') < 0)
				return "'" + value + "'";
			if (value.IndexOf('"') < 0)
				return "\"" + value + "\"";
			// Both quote kinds are present, so the value is split on apostrophes and rejoined with
			// concat. For example, a'b"c becomes concat('a',"'",'b"c'), which is a literal XPath
			// cannot express with a single quote pair.
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		/// <summary>
		/// Returns XML element by HTML element
		/// </summary>
		/// <param name="xmlDocument">Document to search in</param>
		/// <param name="xmlElement">Found element</param>
		/// <param name="htmlElement">Element to search</param>
		/// <returns>True if success</returns>
		public static bool TryGetXmlElement(XmlDocument xmlDocument, out XmlElement xmlElement, IHTMLElement htmlElement)
		{
			return TryGetXmlElement(xmlDocument, out xmlElement, htmlElement, true);
		}

		/// <summary>
		/// Returns XML element by HTML element
		/// </summary>
		/// <param name="xmlDocument">Document to search in</param>
		/// <param name="xmlElement">Found element</param>
		/// <param name="htmlElement">Element to search</param>
		/// <param name="assertIfNotFound">Raise assert in Debug if HTML element not found in XML</param>
		/// <returns>True if success</returns>
		public static bool TryGetXmlElement(XmlDocument xmlDocument, out XmlElement xmlElement, IHTMLElement htmlElement, bool assertIfNotFound)
		{
			bool found = false;
			xmlElement = null;
			if (htmlElement != null)
			{
				xmlElement = GetXmlElementById(xmlDocument, htmlElement.id);
				found = xmlElement != null;
				if (!found)
				{
					// HTML, HEAD, BODY doesn't keep ids -> get them by tags
					if (string.Compare(htmlElement.tagName, "html", true) == 0)
						xmlElement = xmlDocument.DocumentElement;
					else if (string.Compare(htmlElement.tagName, "head", true) == 0)
					{
						foreach (XmlNode child in xmlDocument.DocumentElement.ChildNodes)
						{
							if (string.Compare(child.Name, "head", true) == 0)
							{
								xmlElement = child as XmlElement;
								break;
							}
						}
					}
					else if (string.Compare(htmlElement.tagName, "body", true) == 0)
					{
						foreach (XmlNode child in xmlDocument.DocumentElement.ChildNodes)
						{
							if (string.Compare(child.Name, "body", true) == 0)
							{
								xmlElement = child as XmlElement;
								break;
							}
						}
					}
					found = xmlElement != null;
				}
			}
			return found;
		}

		/// <summary>
		/// Copies attributes from one XmlElement to another
		/// </summary>
		/// <param name="fromElement"></param>
		/// <param name="toElement"></param>
		/// <param name="exceptAttributes">List of attributes that shouldn't be copied</param>
		public static void CopyAttributes(XmlElement fromElement, XmlElement toElement, List<string> exceptAttributes)
		{
			XmlAttribute[] attributes = new XmlAttribute[fromElement.Attributes.Count];
			fromElement.Attributes.CopyTo(attributes, 0);
			for (int i = 0; i < attributes.Length; i++)
			{
				XmlAttribute attribute = attributes[i];
				if (attribute.Specified)
				{
					string name = attribute.Name;
					if (exceptAttributes == null || !exceptAttributes.Contains(name))
						toElement.SetAttribute(name, attribute.Value);
				}
			}
		}

		/// <summary>
		/// Check path and correct it if it is relative
		/// </summary>
		/// <param name="url">Path to correct</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public static bool CorrectUri(string sBaseUrl, ref string sUrl)
		{
			try
			{
				if (!string.IsNullOrEmpty(sUrl))
				{
					// Only absolute file URIs are rewritten; http and other schemes return false
					// and leave sUrl untouched.
					Uri uri = new Uri(ConvertUriToPath(sUrl, true));
					if (uri.IsFile && uri.IsAbsoluteUri)
					{
						Uri baseUri = new Uri(sBaseUrl);
						Uri uriBase = baseUri.MakeRelativeUri(uri);
						// If MakeRelativeUri cannot relate the two, for example on another drive,
						// it returns an absolute path. That path is normalized and kept absolute.
						if (Path.IsPathRooted(uriBase.OriginalString))
						{
							// uri is relative
							Uri uriRelative = new Uri(ConvertUriToPath(uriBase.OriginalString, true));
							sUrl = Uri.UnescapeDataString(uriRelative.AbsoluteUri);
						}
						else
						{
							sUrl = Uri.UnescapeDataString(uriBase.OriginalString);
						}
						return true;
					}
				}
			}
			catch
			{
				return false;
			}
			return false;
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public static string ConvertUriToPath(string url, bool unescape)
		{
			Uri uri;
			try
			{
				// remove prefix
				uri = new Uri(url);
				// Non-file schemes and unparsable text are returned as given.
				if (!uri.IsFile)
					return url; // not File scheme -> "http://", etc
				if (uri.IsUnc)
				{
					return uri.LocalPath;
				}
			}
			catch
			{ // wrong url format!
				return url;
			}

			string fileName;
			if (url.StartsWith("file:///"))
				fileName = url.Remove(0, 8);
			else if (url.StartsWith("file://"))
				fileName = url.Remove(0, 7);
			else
				fileName = url;
			fileName = fileName.Replace("/", "\\");
			if (!unescape)  // &amp; is not escaped
				return fileName;

			return Uri.UnescapeDataString(fileName);
		}

		public static string MakeAbsolutePath(string sBaseUrl, bool isDirectory, string url)
		{
			if (isDirectory)
			{
				// Hack to fool URI that URL is actually directory
				if (!sBaseUrl.EndsWith("/") && !sBaseUrl.EndsWith(@"\"))
					sBaseUrl = sBaseUrl + "/";
			}

			Uri baseUri = new Uri(sBaseUrl, UriKind.Absolute);
			Uri relativeUri = new Uri(baseUri, url);
			return relativeUri.LocalPath;
		}

		public static object QueryInterface(object obj, Guid guid)
		{
			// Get IUnknown from whatever object we have.
			IntPtr iunkPtr = Marshal.GetIUnknownForObject(obj);
			IntPtr interfacePointer = IntPtr.Zero;
			Marshal.QueryInterface(iunkPtr, ref guid, out interfacePointer);
			// GetUniqueObjectForIUnknown gives a wrapper that is not shared with other RCWs for
			// the same object. It holds its own reference, so both raw pointers are released.
			object ret = Marshal.GetUniqueObjectForIUnknown(interfacePointer);

			// CLR creates RCW's of the interface pointers so we don't call Release() on them
			Marshal.Release(iunkPtr);
			Marshal.Release(interfacePointer);
			return ret;
		}

		/// Releases a COM object
		public static int ReleaseComObject(object o)
		{
			int ret = Marshal.ReleaseComObject(o);
			return ret;
		}

		[Conditional("DEBUG")]
		public static void Assert(bool condition)
		{
			if (!condition)
			{
				if (Debugger.IsAttached)
					Debugger.Break();
				else
					Debugger.Launch();
			}
		}

		/// <summary>
		/// Replaces XHTML doctype
		/// </summary>
		/// <param name="xml">XHTML to replace DOCTYPE</param>
		/// <param name="newDocType">New DocType declaration</param>
		public static string ReplaceDocType(string xml, string newDocType)
		{
			string result = null;

			bool docTypeFound = false;
			int docTypeStart = xml.IndexOf("<!DOCTYPE");
			// Scanning starts one past '<' of "<!DOCTYPE". That '<' has already been counted as
			// braceCount 1, so it is not counted again.
			int docTypeEnd = docTypeStart + 1; // start search right from '<!DOCTYPE'
			if (docTypeStart >= 0)
			{
				int braceCount = 1;
				// Angle brackets are counted so that an internal subset such as <!DOCTYPE x
				// [<!ENTITY e "v">]> ends only at the matching outer '>'.
				while (!docTypeFound)
				{
					docTypeEnd = xml.IndexOfAny(new char[] { '<', '>' }, docTypeEnd);
					// If the brackets never balance, the DOCTYPE is treated as absent and the new
					// one is inserted as if none existed.
					if (docTypeEnd < 0) // found end
						break;
					if (xml[docTypeEnd] == '<')
						braceCount++;
					else
						braceCount--;
					if (braceCount == 0)
						docTypeFound = true;
					// After the closing '>' this leaves docTypeEnd one past it, so the Substring
					// below keeps everything after the old declaration.
					docTypeEnd++; // try next
				}
			}
			if (docTypeFound)
			{
				// <!DOCTYPE ....  >
				result = xml.Substring(0, docTypeStart) + newDocType + xml.Substring(docTypeEnd);
			}
			else
			{
				// With no DOCTYPE, the new one goes right after the "?>" of an XML declaration, or
				// at position 0 when there is none.
				int xmlDeclEnd = 0;
				int xmlDeclStart = xml.IndexOf("<?xml"); // is it XML?
				if (xmlDeclStart >= 0)
				{
					int xmlDeclEndPos = xml.IndexOf("?>", xmlDeclStart);
					if (xmlDeclEndPos >= 0)
						xmlDeclEnd = xmlDeclEndPos + 2;
				}
				result = xml.Insert(xmlDeclEnd, newDocType);
			}
			return result;
		}

		/// <summary>
		/// Creates HTML range for HTML document
		/// </summary>
		/// <param name="document">Document to create range from</param>
		/// <returns>HTML range</returns>
		public static IHTMLTxtRange CreateHTMLRange(IHTMLDocument2 document)
		{
			IHTMLBodyElement body = document.body as IHTMLBodyElement;
			IHTMLTxtRange range = body.createTextRange();
			ReleaseComObject(body);
			return range;
		}

		/// <summary>
		/// Creates HTML control range for HTML document
		/// </summary>
		/// <param name="document">Document to create range from</param>
		/// <returns>HTML range</returns>
		public static IHTMLControlRange CreateControlRange(IHTMLDocument2 document)
		{
			IHTMLElement2 body = document.body as IHTMLElement2;
			IHTMLControlRange range = body.createControlRange() as IHTMLControlRange;
			ReleaseComObject(body);
			return range;
		}

		/// <summary>
		/// Creates HTML range related to document
		/// </summary>
		/// <param name="document">Document</param>
		/// <param name="element">Element</param>
		/// <param name="position1">Start position</param>
		/// <param name="position2">End position</param>
		/// <returns>Range for document/element</returns>
		public static IHTMLTxtRange GetHTMLRangeByElement(IHTMLDocument2 document, IHTMLElement element, ELEMENT_ADJACENCY position1, ELEMENT_ADJACENCY position2)
		{
			if (document == null || element == null)
				return null;
			IHTMLTxtRange range = CreateHTMLRange(document);
			if (range != null)
			{
				bool ok = false;
				IMarkupServices markupServices = document as IMarkupServices;
				if (markupServices != null)
				{
					IMarkupPointer markupPointer1 = null;
					IMarkupPointer markupPointer2 = null;
					if (markupServices.CreateMarkupPointer(out markupPointer1) == 0 &&
						markupServices.CreateMarkupPointer(out markupPointer2) == 0)
					{
						if (markupPointer1.MoveAdjacentToElement(element, (int)position1) == 0 &&
							markupPointer2.MoveAdjacentToElement(element, (int)position2) == 0 &&
							markupServices.MoveRangeToPointers(markupPointer1, markupPointer2, range) == 0)
						{
							ok = true;
						}
						ReleaseComObject(markupPointer1);
						ReleaseComObject(markupPointer2);
					}
				}
				if (!ok)
					range = null;
			}
			return range;
		}

		public static IHTMLElement GetElementByPointers(IHTMLDocument2 document, IMarkupPointer pointer1, IMarkupPointer pointer2)
		{
			if (document == null || pointer1 == null || pointer2 == null)
				return null;
			IHTMLElement ret = null;
			IHTMLTxtRange range = CreateHTMLRange(document);
			if (range != null)
			{
				IMarkupServices markupServices = document as IMarkupServices;
				if (markupServices != null)
				{
					markupServices.MoveRangeToPointers(pointer1, pointer2, range);
					ret = range.parentElement();
				}
				Common.ReleaseComObject(range);
			}
			return ret;
		}

		public static IHTMLElement[] GetRangeElements(IHTMLDocument2 document, IHTMLTxtRange range)
		{
			List<IHTMLElement> elementsList = new List<IHTMLElement>();
			IMarkupServices markupServices = document as IMarkupServices;
			IMarkupPointer startPointer = null;
			IMarkupPointer endPointer = null;
			markupServices.CreateMarkupPointer(out startPointer);
			markupServices.CreateMarkupPointer(out endPointer);
			markupServices.MovePointersToRange(range, startPointer, endPointer);
			bool isleft = false;
			startPointer.IsLeftOf(endPointer, out isleft);
			// Each element met to the right is added with all of its descendants, and the pointer
			// jumps past its end, so nested elements are not visited twice.
			while (isleft == true)
			{
				MARKUP_CONTEXT_TYPE contextType = MARKUP_CONTEXT_TYPE.MARKUP_CONTEXT_TYPE_Max;
				IHTMLElement element = null;
				string text = null;
				int charCount = -1;
				startPointer.Right(true, out contextType, out element, ref charCount, out text);
				if (element != null)
				{
					elementsList.Add(element);
					IHTMLElementCollection children = element.all as IHTMLElementCollection;
					foreach (IHTMLElement e in children)
					{
						elementsList.Add(e);
					}
					startPointer.MoveAdjacentToElement(element, (int)ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
				}
				startPointer.IsLeftOf(endPointer, out isleft);
			}
			ReleaseComObject(startPointer);
			ReleaseComObject(endPointer);
			return elementsList.ToArray();
		}

		/// <summary>
		/// Restores range by markers from the document
		/// </summary>
		/// <param name="document">Markup document</param>
		/// <param name="range">Range to restore.</param>
		/// <param name="pointer1"></param>
		/// <param name="pointer2"></param>
		public static void RestoreRangeByMarkers(IHTMLDocument2 document, IHTMLTxtRange range, IMarkupPointer pointer1, IMarkupPointer pointer2)
		{
			// Move range to pointer
			IMarkupServices markupServices = document as IMarkupServices;
			markupServices.MoveRangeToPointers(pointer1, pointer2, range);
			// Delete end markers
			MARKUP_CONTEXT_TYPE type = MARKUP_CONTEXT_TYPE.MARKUP_CONTEXT_TYPE_Max;
			IHTMLElement element = null;
			string pch = null;
			int pcch = -1;
			pointer1.Right(false, out type, out element, ref pcch, out pch);
			type = MARKUP_CONTEXT_TYPE.MARKUP_CONTEXT_TYPE_Max;
			element = null;
			pch = null;
			pcch = -1;
			bool isPositioned;
			pointer2.IsPositioned(out isPositioned);
			pointer2.Right(false, out type, out element, ref pcch, out pch);
		}

		/// <summary>
		/// Tests whether one element is located inside another one
		/// </summary>
		/// <param name="element1">Element to test</param>
		/// <param name="element2">Element that may include element1</param>
		/// <returns>True if element1 is inside element2</returns>
		public static bool IsHTMLElementWithinElement(IHTMLElement element1, IHTMLElement element2)
		{
			IHTMLElement parent = element1.parentElement;
			IHTMLElement grandParent = null;
			bool isWithin = false;
			while (!isWithin && parent != null)
			{
				// This is a reference comparison of the COM wrappers, so the same element reached
				// through a different wrapper is not matched.
				if (parent == element2)
					isWithin = true;
				if (!isWithin)
					grandParent = parent.parentElement;
				ReleaseComObject(parent);

				if (!isWithin)
					parent = grandParent;
			}
			return isWithin;
		}

		public static bool TextContainsTags(string value)
		{
			return value == null ? false : value.IndexOfAny(new char[] { '<', '>' }) >= 0;
		}

		public static void SetEmptyElements(System.Xml.XmlNode node)
		{
			// Only the listed void elements stay self-closing. Every other element is forced to
			// have a separate end tag, even when empty.
			if (node is XmlElement)
				(node as XmlElement).IsEmpty = StandardEmptyXHTMLElements.Contains(node.Name);
			foreach (XmlNode child in node.ChildNodes)
				SetEmptyElements(child);
		}

		public static XmlDocument CreateXmlDocument(string xml, bool convertFragment)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// Whitespace is preserved so that text spacing round-trips to the editor unchanged.
			xmlDocument.PreserveWhitespace = true;
			// No resolver means an external DTD referenced by the DOCTYPE is never fetched.
			xmlDocument.XmlResolver = null; // do not validate
			// When convertFragment is set, the text is wrapped in an html root so that several
			// top-level nodes still form a well-formed document.
			xmlDocument.LoadXml(convertFragment ? "<html>" + xml + "</html>" : xml);
			return xmlDocument;
		}

		/// <summary>
		/// Returns current range from document selection
		/// </summary>
		/// <param name="document"></param>
		/// <returns>Current range or null, if selection doesn't have range</returns>
		public static IHTMLTxtRange GetCurrentRange(IHTMLDocument2 document)
		{
			IHTMLSelectionObject selection = document.selection as IHTMLSelectionObject;
			try
			{
				// The selection is released even when a range is returned; the caller owns the
				// returned range.
				return (selection == null) ? null : (selection.CreateRange() as IHTMLTxtRange);
			}
			finally
			{
				ReleaseComObject(selection);
				selection = null;
			}
		}

        /// <summary>
        /// Checks the string on real content (meaning that not all chars are blank).
        /// </summary>
        /// <param name="text">The tested string</param>
        public static bool HasRealText(string text)
        {
            // Only spaces, CR, LF and tabs count as blank. A non-breaking space counts as real
            // text.
            return (text.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("\t", "").Length > 0);
	    }
		public static void RefreshElementHtml(IHTMLDocument2 htmlDocument, IHTMLElement element)
		{
			IMarkupServices markupServices = htmlDocument as IMarkupServices;
			IMarkupPointer pointerStart = null;
			IMarkupPointer pointerFinish = null;
			markupServices.CreateMarkupPointer(out pointerStart);
			markupServices.CreateMarkupPointer(out pointerFinish);
			IHTMLTxtRange range = (htmlDocument.body as IHTMLBodyElement).createTextRange();
			try
			{
				pointerStart.MoveAdjacentToElement(element, (int)ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin);
				pointerFinish.MoveAdjacentToElement(element, (int)ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
				markupServices.MoveRangeToPointers(pointerStart, pointerFinish, range);
				// The outer HTML is pasted over the element so MSHTML re-parses it and rebuilds
				// its rendering.
				range.pasteHTML(element.outerHTML); // Unfortunately this doesn't work on HTML element
			}
			finally
			{
				ReleaseComObject(range);
				ReleaseComObject(pointerStart);
				ReleaseComObject(pointerFinish);
			}
		}

		public static string GetHTMLAttributeName(string name)
		{
			if (name.ToLower() == "class")
				return "classname";
			return name;
		}

		public static string GetXMLAttributeName(string name)
		{
			if (name.ToLower() == "classname")
				return "class";
			else if (name.StartsWith("style."))
				return "style";
			// Names are lowercased, and any "style." property name collapses to the single style
			// attribute.
			return name.ToLower();
		}
		public static IHTMLElement GetHTMLBlockElement(C1XmlEditor editor, IHTMLElement element)
		{
			IHTMLElement retElement = element;
			string nodeName = retElement.tagName.ToLower();
			// The loop climbs until a block or list-item element is found. The original element is
			// never released, and only ancestors fetched on the way are.
			while (!editor.IsBlockElement(nodeName) && !ListItemXHTMLElements.Contains(nodeName))
			{
				IHTMLElement parentElement = retElement.parentElement;
				if (retElement != element)
					ReleaseComObject(retElement);
				retElement = parentElement;
				nodeName = retElement.tagName.ToLower();
			}
			return retElement;
		}

		public static void GetNeighbourHTMLElements(IHTMLElement element1, IHTMLElement element2, out IHTMLElement neighbourElement1, out IHTMLElement neighbourElement2)
		{
			neighbourElement1 = element1;
			neighbourElement2 = element2;
			IMarkupServices markupServices = element1.document as IMarkupServices;
			// Equal elements are returned unchanged as their own neighbours.
			if (CompareElements(markupServices, element1, element2) != ElementComparePosition.Equal)
				// one parent for both elements (elements themselves)
			{
				IHTMLElement neighbour1 = null;
				IHTMLElement current1 = null;

				IHTMLElement child2 = element2;
				IHTMLElement parent2 = element2.parentElement;
				bool parent1Expanded = false;
				bool parent2Expanded = false;

				bool isNeighboursFound = false;

				// try to find neighbour ancestors for element1 and element2. Expand parents for element1 and element2 while one for two  is found.
				while (isNeighboursFound == false)
				{
					neighbour1 = element1;
					current1 = element1.parentElement;
					parent1Expanded = false;
					while (isNeighboursFound == false)
					{
						if (CompareElements(markupServices, current1, parent2) == ElementComparePosition.Equal)
						{
							isNeighboursFound = true;
						}
						else
						{
							if (parent1Expanded == false)
							{
								// The first step keeps element1 itself, which belongs to the
								// caller. Only ancestors fetched here are released when replaced.
								parent1Expanded = true;
							}
							else
							{
								ReleaseComObject(neighbour1);
							}
							neighbour1 = current1;
							current1 = neighbour1.parentElement;
							if (current1 == null)
							{
								break;
							}
						}
					}
					if (isNeighboursFound == false)
					{
						if (parent2Expanded == false)
						{
							parent2Expanded = true;
						}
						else
						{
							ReleaseComObject(child2);
						}
						child2 = parent2;
						parent2 = parent2.parentElement;
						if (parent2 == null)
						{
							break;
						}
					}
				}

				if (current1 != null)
				{
					ReleaseComObject(current1);
				}
				if (parent2 != null)
				{
					ReleaseComObject(parent2);
				}
				// Outputs change only for a side that actually climbed; otherwise the original
				// element is returned.
				if (parent1Expanded)
				{
					neighbourElement1 = neighbour1;
				}
				if (parent2Expanded)
				{
					neighbourElement2 = child2;
				}
			}
		}

		public static string ConvertToPoints(string value)
		{
			value = value.Trim();
			int stringTrimIndex = 0;
			double div = 0;
			var isScreenUnits = true;
			// A px value matches none of the unit branches below, so it reaches the final else and
			// is returned unchanged.
			if (value.EndsWith("px"))
			{
				stringTrimIndex = 2;
				div = 1;
				isScreenUnits = false;
			}
			if (value.EndsWith("pt"))
			{
				stringTrimIndex = 2;
				div = 1.333;
			}
			else if (value.EndsWith("in"))
			{
				stringTrimIndex = 2;
				div = 96;
			}
			else if (value.EndsWith("cm"))
			{
				stringTrimIndex = 2;
				div = 37.795;
			}
			else if (value.EndsWith("mm"))
			{
				stringTrimIndex = 2;
				div = 3.78;
			}
			else if (value.EndsWith("pc"))
			{
				stringTrimIndex = 2;
				// A divisor of 0 skips the conversion, so pc values are returned as given.
				div = 0;
			}
			else
			{
				return value;
			}
			if (div != 0)
			{
				var newValue = value.Remove(value.Length - stringTrimIndex);
				double d;
				// Invariant culture is used so that "1.5in" parses with a dot whatever the user
				// locale. Unparsable numbers leave the value unchanged.
				if (double.TryParse(newValue, System.Globalization.NumberStyles.Any,
					 System.Globalization.NumberFormatInfo.InvariantInfo, out d))
				{
					// The value is multiplied by pixels-per-unit at 96 DPI, then scaled to the
					// actual DPI. For example, "12pt" gives 12 * 1.333 = 15.996, which rounds to
					// 16. At 120 DPI this becomes 16 * 120 / 96 = 20.
					d = Math.Round(d * div);
					if (isScreenUnits)
						d = d * WinApis.GetDPI() / 96;
					value = Math.Round(d).ToString();
				}
			}
			return value;
		}


		/// <summary>
		/// Compares binary content of two files
		/// </summary>
		/// <param name="fileName1">First file to compare</param>
		/// <param name="fileName2">Second file to compare</param>
		/// <returns>True if the content is same</returns>
		public static bool CompareFiles(string fileName1, string fileName2)
		{
			try
			{
				if (!File.Exists(fileName1) || !File.Exists(fileName2))
					return false;
				FileInfo f1 = new FileInfo(fileName1);
				FileInfo f2 = new FileInfo(fileName2);
				if (f1.Length != f2.Length)
					return false;
				FileStream fs1 = new FileStream(fileName1, FileMode.Open);
				FileStream fs2 = new FileStream(fileName2, FileMode.Open);
				// The first byte pair is read before the loop and never compared. Equal lengths
				// were already checked above.
				int data1 = fs1.ReadByte();
				int data2 = fs2.ReadByte();
				do
				{
					data1 = fs1.ReadByte();
					data2 = fs2.ReadByte();
				}
				while ((data1 == data2) && (data1 != -1) && (data2 != -1));
				fs1.Close();
				fs2.Close();
				return data1 == data2;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Copies image referenced by full path fileName to media directory and makes copied image document (documentFileName) relative
		/// </summary>
		/// <param name="mediaPath">Path to put media in</param>
		/// <param name="documentFileName">Document file name to use as a base</param>
		/// <param name="fileName">File name to reference media</param>
		/// <returns>File name to reference local copy of media (fileName)</returns>
		public static string GetPathRelativeFileName(string mediaPath, string documentFileName, string fileName)
		{
			bool doCopy = true;
			string mediaFileName = GetUniqueFileName(mediaPath, fileName, out doCopy);
			if (doCopy == true)
			{
				if (!Directory.Exists(mediaPath))
				{
					Directory.CreateDirectory(mediaPath);
				}
				File.Copy(fileName, mediaFileName);
			}
			// Make absolute path relative
			Uri folder = new Uri(documentFileName);
			Uri file = new Uri(mediaFileName);
			Uri relativeUri = folder.MakeRelativeUri(file);
			return Uri.UnescapeDataString(new Uri(relativeUri.ToString(), UriKind.RelativeOrAbsolute).ToString());
		}

		/// <summary>
		/// Replaces clipboard content with its HTML/text representation if it was converted
		/// </summary>
		[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		[UIPermission(SecurityAction.LinkDemand, Unrestricted = true)]
		public static void CorrectClipboardBuffer()
		{
			bool changed = false;
			// Create HTML data object for drag/drop operations or HTML + Text for clipboard operations
			DataObject objHTML = GetHTMLDataObject(Clipboard.GetDataObject(), HTMLDataObjectMode.Clipboard, out changed);
			if (objHTML != null)
			{
				if (changed)
					Clipboard.SetDataObject(objHTML, true);
			}
		}

		/// <summary>
		/// Returns data object with HTML and/or text content prepared for the specified usage
		/// </summary>
		/// <param name="pDataObj">Source data object</param>
		/// <param name="mode">How the data will be used</param>
		/// <param name="isChanged">Data was changed or not</param>
		/// <returns>Converted data object</returns>
		internal static DataObject GetHTMLDataObject(object pDataObj, HTMLDataObjectMode mode, out bool isChanged)
		{
			isChanged = false;
			DataObject data = new DataObject(pDataObj);
			DataObject ret = null;
			try
			{
				List<string> formats = new List<string>(data.GetFormats());
				// Is HTML or text data
				bool hasHTML = formats.Contains(DataFormats.Html);
				bool hasText = formats.Contains(DataFormats.Text);
				// The two custom formats count as HTML-like data even when no standard HTML or
				// text format is present.
				bool isD2HML = formats.Contains("C1 D2HML") || formats.Contains("C1 D2HML Text");
				if (hasHTML || hasText || isD2HML)
				{
					// In Text mode, HTML is reduced to plain text. The Text format is preferred,
					// and the raw HTML is stored as text only when no Text format exists.
					if (mode == HTMLDataObjectMode.Text && hasHTML)
					{
						// Create text-only clipboard buffer
						ret = new DataObject();
						ret.SetData(DataFormats.Text, data.GetData(hasText ? DataFormats.Text : DataFormats.Html));
						if (formats.Contains("C1 D2HML Text"))
							ret.SetData("C1 D2HML Text", data.GetData("C1 D2HML Text")); // preserve TextBox designer native code
						isChanged = true;
					}
					else
					{
						ret = data;
					}
				}
				else if (data.ContainsFileDropList()) // explorer list contains only file names. Explorer list item also can contain a text
				{
					StringCollection fileNames = data.GetFileDropList();
					string txtData = "";
					string htmlData = "";
					foreach (string fileName in fileNames)
					{
						var ext = Path.GetExtension(fileName).ToLower();
						// Only these extensions are turned into content; other dropped files are
						// ignored and, when nothing matches, ret stays null.
						bool imgFormat = ext == ".jpeg" || ext == ".jpg" || ext == ".png" || ext == ".bmp" ||
							ext == ".tif" || ext == ".tiff" || ext == ".exf" || ext == ".exif" ||
							ext == ".ico" || ext == ".wmf" || ext == ".emf" || ext == ".gif";
						bool swfFormat = ext == ".swf";
						bool txtFormat = ext == ".txt";
						bool htmFormat = ext == ".htm" || ext == ".html" || ext == ".xml";
						if (imgFormat || swfFormat || txtFormat || htmFormat)
						{
							if (imgFormat || swfFormat)
							{
								string uri = "file:///" + fileName.Replace("\\", "/");
								string fileNameOnly = Path.GetFileName(fileName);
								if (imgFormat)
									htmlData += string.Format("<img alt=\"{0}\" border=0 src=\"{1}\" />", fileNameOnly, uri);
								else
									htmlData += string.Format("<object classid=\"clsid:D27CDB6E-AE6D-11CF-96B8-444553540000\"><param name=\"movie\" value=\"{0}\" /><param name=\"play\" value=\"true\" /><param name=\"loop\" value=\"false\" /></object>", uri);
							}
							else
							{
								// HTML and XML files are read with their detected encoding; .txt
								// files use the system ANSI code page.
								StreamReader reader = new StreamReader(fileName, htmFormat ? XHTMLUtils.GetEncoding(fileName) : Encoding.Default);
								try
								{
									string localContent = reader.ReadToEnd();
									txtData += localContent;
									if (htmFormat)
										htmlData += localContent;
									else
										htmlData += Common.ConvertHTMLToText(localContent);
								}
								finally
								{
									if (reader != null)
										reader.Close();
								}
							}
						}
					}
					if (!string.IsNullOrEmpty(txtData) || !string.IsNullOrEmpty(htmlData))
					{
						ret = new DataObject();
						switch (mode)
						{
							case HTMLDataObjectMode.HTML:
								if (!string.IsNullOrEmpty(htmlData))
									ret.SetData(DataFormats.Html, htmlData);
								break;
							case HTMLDataObjectMode.Text:
								if (!string.IsNullOrEmpty(txtData))
									ret.SetData(DataFormats.Text, txtData);
								break;
							case HTMLDataObjectMode.Clipboard:
								if (!string.IsNullOrEmpty(txtData))
									ret.SetData(DataFormats.Text, txtData);
								if (!string.IsNullOrEmpty(htmlData))
									ret.SetData(DataFormats.Html, htmlData);
								break;
						}
						isChanged = true;
					}
				}
			}
			catch
			{
				ret = null;
			}
			return ret;
		}

		public static string ConvertHTMLToText(string html)
		{
			// The text is HTML-encoded first, so any '<' in plain text appears literally rather
			// than as markup.
			StringBuilder str = new StringBuilder(System.Web.HttpUtility.HtmlEncode(html));
			// lines handling
			if (html.IndexOf('\n') > 0 || html.IndexOf('\r') > 0)
			{
				// "\r\n" is replaced before the single characters so that one line break yields
				// one paragraph break, not two.
				str.Replace("\r\n", "</p><p>");
				str.Replace("\n\r", "</p><p>");
				str.Replace("\r", "</p><p>");
				str.Replace("\n", "</p><p>");
				// quick workaround
				str.Insert(0, "<p>");
				str.Append("</p>");
				// Empty paragraphs get a non-breaking space so blank lines keep their height. For
				// example, "a\n\nb" gives <p>a</p><p>&nbsp;</p><p>b</p>.
				str.Replace("<p></p>", "<p>&nbsp;</p>");
			}
			return str.ToString();
		}

		public static bool AreXMLandHTMLDocumentsSynchronized(XmlDocument xmlDoc, IHTMLDocument2 htmlDoc)
		{
			try
			{
				Hashtable ids = new Hashtable();
				// first, check that all xml element exists in html document
				IHTMLDocument3 doc = htmlDoc as IHTMLDocument3;
				// The check runs in both directions. First every XML element must have an HTML
				// match, then the id set is cleared and reused for the HTML-side pass.
				if (!AreXmlAndHtmlChildrenSynchronized(xmlDoc.DocumentElement, doc, ids))
					return false;

				ids.Clear();
				// and then check that each tag from html document has a corresponding element in xml document
				IHTMLElement htmlBody = htmlDoc.body;
				IHTMLElementCollection bodyChildren = htmlBody.all as IHTMLElementCollection;
				bool equal = true;
				foreach (IHTMLElement child in bodyChildren)
				{
					// ignore comments
					string tagName = child.tagName;
					// MSHTML reports comments with the tag name "!"; they have no XML counterpart
					// and are skipped.
					if (tagName == "!")
						equal = true;
					else
					{
						var id = child.id;
						// Missing or repeated ids fail the check, since each HTML element must map
						// to exactly one XML element.
						if (id == null || ids.ContainsKey(id)) // missing ids are not equal and ids can't be duplicated
							equal = false;
						else
						{
							ids[id] = null;
							equal = GetXmlElementById(xmlDoc, child.id) != null;
						}
					}
					ReleaseComObject(child);
					if (!equal)
						break;
				}
				ReleaseComObject(bodyChildren);
				ReleaseComObject(htmlBody);
				return equal;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Gets import filename from specified css text, if any.
		/// </summary>
		/// <param name="cssText">Css text to extract import filename from.</param>
		/// <returns>Import filename string if applicable; otherwise, returns null.</returns>
		public static string GetImportedFileName(string cssText)
		{
			if (cssText == null)
				throw new ArgumentNullException("cssText");
			string result = null;
			Match url = cUrlImportRegex.Match(cssText);
			if (url != null && url.Success && url.Groups["filename"].Success)
			{
				// Only an @import at the very start, optionally after a five- or six-letter
				// @charset, is recognised.
				result = url.Groups["filename"].Value.Trim();
			}
			return result;
		}
		/// <summary>
		/// Gets charset value from specified css text, if any.
		/// </summary>
		/// <param name="cssText">Css text to extract charset value from.</param>
		/// <returns>Charset value if applicable; otherwise, returns null.</returns>
		public static string GetCharset(string cssText)
		{
			if (cssText == null)
				throw new ArgumentNullException("cssText");
			string result = null;
			Match url = cCharsetRegex.Match(cssText);
			if (url != null && url.Success && url.Groups["charset"].Success)
			{
				string charset = url.Groups["charset"].Value;
				// remove spaces, quotes, trailing semicolon
				result = charset.Trim(new char[] { ' ', '\'', '\"', ';' });
			}
			return result;
		}

		/// <summary>
		/// Ensures that all XML elements are exist in HTML
		/// and each XML element has a unique ID attribute that is present in HTML
		/// </summary>
		private static bool AreXmlAndHtmlChildrenSynchronized(XmlNode xml, IHTMLDocument3 html, Hashtable ids)
		{
			foreach(XmlNode xmlChild in xml)
			{
				// there is no HTML relevant to HEAD, and also don't check comments
				if (xmlChild is XmlElement)
				{
                    XmlElement e = xmlChild as XmlElement;
					// head and its subtree have no editable HTML counterpart, so they are not
					// checked.
					if (e.Name == "head")
						continue;

					// html, body and param elements carry no id in HTML, so only their children
					// are checked.
					if (e.Name != "html" &&
						e.Name != "body" &&
						e.Name != "param" &&
						e.Name != "!")
					{
						// each XML element should be present in html document and have a corresponding id attribute
						var id = e.GetAttribute("id");
						if (id == null || ids.ContainsKey(id)) // missing ids are not equal and ids can't be duplicated
							return false;
						ids[id] = null;

						IHTMLElement htmlElement = html.getElementById(id);
						if (htmlElement == null)
							return false;
						ReleaseComObject(htmlElement);
					}

					if (!AreXmlAndHtmlChildrenSynchronized(xmlChild, html, ids))
						return false;
				}
			}
			return true;
		}

		public static string GetLocalMediaPath(string src, string projectPath, string mediaPath, string docPath)
		{
			try
			{
				if (docPath == null)
					return null;

				Uri docUri = new Uri(docPath);
				Uri fileUri = new Uri(docUri, src);
				if (fileUri.IsFile)
				{
					Uri projectUri = new Uri(projectPath ?? docPath);
					var relativeFileToProject = projectUri.MakeRelativeUri(fileUri).OriginalString;
					// A file outside the project folder, which yields an absolute path or one
					// starting with "..", is copied into the media folder. A file inside it is
					// left as referenced.
					if (!IsRelativePath(relativeFileToProject) || relativeFileToProject.StartsWith(".."))
					{
						// +Copy image to a media folder
						var newSrc = Common.GetPathRelativeFileName(mediaPath ?? docPath, docPath, fileUri.LocalPath);
						// A null result means the src needs no change, including when any step
						// throws.
						if (src != newSrc)
							return newSrc;
					}
				}

			}
			catch
			{ }
			return null;
		}

		private static string GetUniqueFileName(string path, string fileName, out bool doCopy)
		{
			doCopy = true;
			string ext = Path.GetFileNameWithoutExtension(fileName);
			string name = Path.GetExtension(fileName);
			string resultFileName = null;
			int ind;
			// The variable named ext holds the file name without its extension, and name holds the
			// extension. A clip image such as "clip_image_007.png" has the text after "clip_image"
			// plus one character parsed as a number. On a match, the base collapses to
			// "clip_image" and the first candidate becomes "clip_image_001.png".
			if (ext.StartsWith(cClipImgFile) && ext.Length > cClipImgFile.Length && int.TryParse(ext.Substring(cClipImgFile.Length + 1), out ind))
			{
				ext = cClipImgFile;
				resultFileName = Path.Combine(path, ext + "_001" + name);
			}
			else
			{
				resultFileName = Path.Combine(path, ext + name);
			}
			if (!Directory.Exists(path))
			{
				return resultFileName;
			}
			// Every file in the media folder that starts with the base name and ends with the same
			// extension is a candidate. So "photo.png" also matches "photo_002.png" and
			// "photograph.png".
			List<string> files = new List<string>(Directory.GetFiles(path, ext + "*" + name, SearchOption.TopDirectoryOnly));
			if (files.Count == 0)
			{
				return resultFileName;
			}
			// Ordinal-style sorting puts the highest zero-padded suffix last. That is why the last
			// entry is used below to derive the next number.
			files.Sort();
			foreach (string f in files)
			{
				// If an existing file has identical bytes, it is reused and doCopy is cleared.
				// Dropping the same image twice therefore never creates a second copy.
				if (CompareFiles(fileName, f))
				{
					doCopy = false;
					return f;
				}
			}
			string last = files[files.Count - 1];
			string lastFileName = Path.GetFileNameWithoutExtension(last);
			int pos = lastFileName.LastIndexOf('_');
			// This is the fallback name when the last file has no numeric suffix. For example,
			// "photo.png" as the last entry yields "photo_001.png".
			resultFileName = Path.Combine(path, lastFileName + "_001" + name);
			// With no '_' at all, or a trailing '_', there is nothing to increment, so the
			// fallback name is used.
			if (pos < 0 || pos == lastFileName.Length - 1)
				return resultFileName;
			string sn1 = lastFileName.Substring(0, pos + 1);
			string sn2 = lastFileName.Substring(pos + 1);
			if (int.TryParse(sn2, out ind))
			{
				ind++;
				// The suffix is incremented and padded to three digits. For example, "photo_004"
				// gives "photo_005.png", and "photo_999" gives "photo_1000.png".
				string newName1 = Path.Combine(path, sn1 + ind.ToString("D3") + name);
				// If the incremented name is already taken, the "_001" appended name is returned
				// instead. For example, "photo_004_001.png".
				if (File.Exists(newName1))
				{
					return resultFileName;
				}
				return newName1;
			}
			return resultFileName;
		}

		public static string AddBackSlashIfNeeded(string value)
		{
			// Null and empty values are returned unchanged, without a backslash.
			return string.IsNullOrEmpty(value) || value.EndsWith(@"\") ? value : value + @"\";
		}

		/// <summary>
		/// Normalizes attribute value. I.e. handles local media paths.
		/// </summary>
		/// <param name="name">Name of the attribute.</param>
		/// <param name="value">Value od the attribute.</param>
		/// <param name="baseUrl">Base XHTML url to resolve relative links.</param>
		/// <returns>Normalized attribute value</returns>
		private static string ConvertHTMLAttributeValueToXml(string name, string value, string baseUrl)
		{
			name = name.ToLower();
			if (name == "src" || name == "href")
			{
				// Only src and href are rebased, and a failed conversion leaves the value as
				// given.
				CorrectUri(baseUrl, ref value);
			}
			return value;
		}

		public static void RemoveHTMLElement(IHTMLElement element)
		{
			IHTMLDOMNode domNode = element as IHTMLDOMNode;
			if (domNode != null)
				domNode.removeNode(true);
		}

		public static bool IsEmptyXml(string xml)
		{
			StringBuilder builder = new StringBuilder(xml);
			builder.Replace("\n", "");
			builder.Replace("\r", "");
			builder.Replace("\t", "");
			builder.Replace(" ", "");
			return builder.Length == 0;
		}

		public static bool IsRelativePath(string fileName)
		{
			try
			{
				if (Path.IsPathRooted(fileName))
					return false;
				Uri uri;
				try
				{
					uri = new Uri(fileName, UriKind.RelativeOrAbsolute);
					return !uri.IsAbsoluteUri;
				}
				catch
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
		}

		public static string GetUriFromPath(string path)
		{
			try
			{
				Uri uri = new Uri(path.Replace("/", "\\"), UriKind.RelativeOrAbsolute);
				return uri.AbsoluteUri;
			}
			catch
			{
				return path;
			}
		}

		public static IHTMLElement GetWholeSelectedTable(IHTMLDocument2 htmlDocument)
		{
			IHTMLElement ret = null;
			var range = GetCurrentRange(htmlDocument);
			if (range != null)
			{
				IHTMLElement p = range.parentElement();
				if (p != null)
				{
					// A range inside a table usually reports tbody as its parent, so its parent is
					// taken as the table.
					if (string.Equals(p.tagName, "tbody", StringComparison.OrdinalIgnoreCase))
						ret = p.parentElement;
					else if (string.Equals(p.tagName, "table", StringComparison.OrdinalIgnoreCase))
						ret = p;
					if (ret != p)
						ReleaseComObject(p);
				}
				if (ret != null)
				{
					var ms = htmlDocument as IMarkupServices;
					IMarkupPointer mpStart, mpEnd;
					ms.CreateMarkupPointer(out mpStart);
					ms.CreateMarkupPointer(out mpEnd);
					ms.MovePointersToRange(range, mpStart, mpEnd);
					IHTMLElement eStart, eEnd;
					mpStart.CurrentScope(out eStart);
					ReleaseComObject(mpStart);
					mpEnd.CurrentScope(out eEnd);
					ReleaseComObject(mpEnd);
					// NOTE: eStart and eEnd may not be table cells, may inside tables inside tables.
					var rs = eStart;
					// The start and end scopes are walked up to the enclosing cells. A caret in
					// nested content, such as a table inside a cell, still maps to a cell.
					while (rs != null && !(rs is IHTMLTableCell))
					{
						var temp1 = rs;
						rs = rs.parentElement;
						ReleaseComObject(temp1);
					}
					var lt = eEnd;
					while (lt != null && !(lt is IHTMLTableCell))
					{
						var temp1 = lt;
						lt = lt.parentElement;
						ReleaseComObject(temp1);
					}
					// NOTE: compare table cell positions vs. the start and end elements
					IHTMLTableCell rsCell = null, ltCell = null;
					var thistable = ret as IHTMLTable;
					IHTMLElementCollection tablerows = thistable.rows;
					foreach (IHTMLTableRow row in tablerows)
					{
						var rowcells = row.cells;
						// The first cell of row 0 and the last cell of the last row mark the table
						// corners for the comparison below.
						if (row.rowIndex == 0)
						{
							foreach (IHTMLTableCell cell in rowcells)
							{
								rsCell = cell;
								break;
							}
						}
						if (row.rowIndex == tablerows.length - 1)
						{
							foreach (IHTMLTableCell cell in rowcells)
							{
								if (cell.cellIndex == rowcells.length - 1)
								{
									ltCell = cell;
									break;
								}
								ReleaseComObject(cell);
							}
						}
						ReleaseComObject(row);
						ReleaseComObject(rowcells);
					}
					ReleaseComObject(tablerows);
					// The whole table counts as selected only when the selection starts at the
					// first cell, or has no start cell, and ends at the last cell.
					if (!(rs == rsCell || rs == null) || lt != ltCell)
					{
						ReleaseComObject(ret);
						ret = null;
					}
					ReleaseComObject(rsCell);
					ReleaseComObject(ltCell);
					if (rs != null) ReleaseComObject(rs);
					if (lt != null) ReleaseComObject(lt);
				}
				ReleaseComObject(range);
			}
			return ret;
		}

		public static bool CutTable(IHTMLDocument2 htmlDocument, IHTMLElement table)
		{
			bool ret = false;
			var range = GetHTMLRangeByElement(htmlDocument, table, ELEMENT_ADJACENCY.ELEM_ADJ_BeforeBegin, ELEMENT_ADJACENCY.ELEM_ADJ_AfterEnd);
			if (range != null)
			{
				range.select();
				// The range around the whole table is selected first so the cut command removes
				// the table, not just its contents.
				ExecuteCommand(htmlDocument, MSHTML_COMMAND_IDS.IDM_CUT);
				ReleaseComObject(range);
				ret = true;
			}
			return ret;
		}

		internal static void ScaleSize(ref int width, ref int height, int maxWidth, int maxHeight)
		{
			// Calc ratio.
			double ratioWidth = maxWidth > 0 ? (double)width / maxWidth : 0;
			double ratioHeight = maxHeight > 0 ? (double)height / maxHeight : 0;
			if (ratioWidth > 1 || ratioHeight > 1)
			{
				// Calc current ratio.
				double ratio = height > 0 ? (double)width / height : 0;
				// Scaling follows the axis that overflows most, keeping the aspect ratio. For
				// example, 800x600 with a 400x400 limit gives ratios 2 and 1.5, so width becomes
				// 400 and height becomes 400 / 1.333 = 300.
				if (ratioWidth > ratioHeight)
				{
					// Scale by width.
					width = maxWidth;
					height = ratio > 0 ? (int)(maxWidth / ratio) : 0;
				}
				else
				{
					// Scale by height.
					width = ratio > 0 ? (int)(maxHeight * ratio) : 0;
					height = maxHeight;
				}
			}
			// Both sizes are clamped to at least 1, so a zero height or width never yields an
			// empty size.
			if (width < 1) width = 1;
			if (height < 1) height = 1;
		}

		public static Image CombineImages(Image img1, Image img2, AnchorStyles anchor)
		{
			// The result is a new bitmap; img1 and img2 are not modified, and the caller owns the
			// returned image.
			Bitmap bmp = new Bitmap(img1);
			using (Graphics g = Graphics.FromImage(bmp))
			{
				Rectangle rt1 = new Rectangle(Point.Empty, img1.Size);
				Rectangle rt2 = new Rectangle(Point.Empty, img2.Size);
				if ((anchor & AnchorStyles.Bottom) == AnchorStyles.Bottom)
				{
					// Bottom and Right are applied independently, so Bottom|Right places img2 in
					// the lower-right corner. With Top/Left only, it stays at the origin.
					rt2.Offset(0, img1.Height - img2.Height);
				}
				if ((anchor & AnchorStyles.Right) == AnchorStyles.Right)
				{
					rt2.Offset(img1.Width - img2.Width, 0);
				}
				if (anchor == AnchorStyles.None)
				{
					// AnchorStyles.None means centre. Odd size differences round toward the
					// top-left through integer division.
					rt2.Offset((img1.Width - img2.Width) / 2, (img1.Height - img2.Height) / 2);
				}
				g.DrawImage(img2, rt2);
			}
			return bmp;
		}

		public static Image AddBorder(Image image, int width, Color color)
		{
			if (image == null || width <= 0)
				return image;
			int newWidth = image.Width + width * 2;
			int newHeight = image.Height + width * 2;
			Rectangle[] rects = new Rectangle[width];
			for (int i = 1; i <= width; i++)
			{
				// Each ring is inset by one pixel. The size is reduced by 2i-1 because
				// DrawRectangles draws one pixel past width and height. For example, with width 1
				// on a 10x10 image, the single rectangle is (0,0,11,11) on a 12x12 bitmap.
				rects[i - 1] = new Rectangle(i - 1, i - 1, newWidth - i * 2 + 1, newHeight - i * 2 + 1);
			}
			Bitmap border = new Bitmap(newWidth, newHeight);
			using (Graphics g = Graphics.FromImage(border))
			{
				using (Pen pen = new Pen(color))
				{
					g.DrawRectangles(pen, rects);
				}
			}
			// The original image is centred over the border bitmap, leaving exactly width pixels
			// of border on each side.
			return Common.CombineImages(border, image, AnchorStyles.None);
		}
		public static void UnbindControl(Control control, object boundObject)
		{
			if (control != null && boundObject != null)
			{
				// Unbind all controls from collection
				foreach (Control childControl in control.Controls)
				{
					if (childControl.DataBindings != null)
					{
						// Save all attached bindings to list
						List<Binding> bindings = new List<Binding>();
						foreach (Binding binding in childControl.DataBindings)
						{
							// Only bindings to the given object are removed; bindings to other
							// sources stay. All child levels are processed recursively.
							if (binding.DataSource == boundObject)
								bindings.Add(binding);
						}
						// Remove bindings
						foreach (Binding removingBinding in bindings)
							childControl.DataBindings.Remove(removingBinding);
						// Unbind child controls
						UnbindControl(childControl, boundObject);
					}
				}
			}
		}

		public static XhtmlType DetectXhtmlType(string xml, XhtmlType defaultMode)
		{
			Match pub = cPublicRegEx.Match(xml);
			//DOCTYPE HTML ... 
			if (pub != null && pub.Success && pub.Groups["registration"].Success)
			{
				string reg = pub.Groups["registration"].Value.Trim();
				Match ver = cVersionRegex.Match(reg);
				if (ver != null && ver.Success && ver.Groups["version"].Success)
				{
					string version = ver.Groups["version"].Value.Trim();
					// XHTML 1.0 maps to Transitional and 1.1 to Strict; any other version, or a
					// missing DOCTYPE, uses defaultMode.
					if (version == "1.0")
					{
						return XhtmlType.Transitional;
					}
					else if (version == "1.1")
					{
						return XhtmlType.Strict;
					}
					else
						return defaultMode;
				}
			}
			return defaultMode;
		}
		#region Helpder Types
		public static class Tags
		{
			static Dictionary<XHTMLTagIndexes, string> dict;
			static Tags()
			{
				dict = new Dictionary<XHTMLTagIndexes, string>();
				dict.Add(XHTMLTagIndexes.Image, "img");
				dict.Add(XHTMLTagIndexes.Object, "object");
				dict.Add(XHTMLTagIndexes.Table, "table");
				// TableCell and TableColumn share "td|th", a pattern string rather than a single
				// tag name.
				dict.Add(XHTMLTagIndexes.TableCell, "td|th");
				dict.Add(XHTMLTagIndexes.TableColumn, "td|th");
				dict.Add(XHTMLTagIndexes.TableRow, "tr");
				dict.Add(XHTMLTagIndexes.Anchor, "a");
				dict.Add(XHTMLTagIndexes.Hyperlink, "a");
				dict.Add(XHTMLTagIndexes.Bookmark, "a");
			}
			internal static string GetTag(XHTMLTagIndexes index)
			{
				// An index missing from the dictionary throws KeyNotFoundException.
				return dict[index];
			}
			internal static XHTMLTagIndexes? GetIndex(string tag)
			{
				// Table cells and "a" are matched before the dictionary. td/th resolve to
				// TableCell, and "a" always to Anchor, never Hyperlink or Bookmark.
				if (XmlNodeHelper.IsTableCellTagName(tag))
					return XHTMLTagIndexes.TableCell;
				else if (tag.Equals("col"))
					return XHTMLTagIndexes.TableColumn;
				else if (tag.Equals("a"))
					return XHTMLTagIndexes.Anchor;
				foreach (XHTMLTagIndexes key in dict.Keys)
				{
					if (dict[key].Equals(tag))
					{
						return key;
					}
				}
				return null;
			}
		}
		public class LoopList
		{
			private int capacity;
			private List<object> list;
			private bool releaseWhenOverride;
			private int count = 0;
			private int curIndex = 0;
			/// <summary>
			/// Initializes new instance of the LoopList.
			/// </summary>
			/// <param name="capacity">Fixed capicity.</param>
			/// <param name="releaseWhenOverride">Specifies whether release by Marshal.</param>
			public LoopList(int capacity, bool releaseWhenOverride)
			{
				this.capacity = capacity;
				this.releaseWhenOverride = releaseWhenOverride;
				this.list = new List<object>(capacity);
				// The slots are pre-filled with null so that indexing by curIndex works before the
				// list has wrapped.
				for (int i = 0; i < capacity; i++)
				{
					this.list.Add(null);
				}
			}

			/// <summary>
			/// Gets count of items.
			/// </summary>
			public int Count
			{
				get { return this.count; }
			}

			/// <summary>
			/// Adds an item to the cycled list.
			/// </summary>
			/// <param name="value">A value of the item.</param>
			public void Add(object value)
			{
				if (this.curIndex == this.capacity)
				{
					this.curIndex = 0;
				}
				// An overwritten slot has its COM object released first, when requested, so the
				// list holds at most capacity live references.
				if (this.releaseWhenOverride && this.list[this.curIndex] != null)
				{
					Common.ReleaseComObject(this.list[this.curIndex]);
				}
				this.list[this.curIndex] = value;
				// count keeps growing past capacity, so it is the total number of additions, not
				// the number of stored slots.
				this.count++;
				this.curIndex++;
			}

			/// <summary>
			/// Gets a value of the item by index.
			/// </summary>
			/// <param name="index">The index of the item in the cycled list.</param>
			/// <param name="releaseOther">Specifies whether to release other items.</param>
			/// <returns>A value of the item.</returns>
			public object GetValue(int index, bool releaseOther)
			{
				// The index wraps with modulo. For example, with capacity 4, index 6 reads slot 2.
				// Only the last capacity additions are kept.
				int i = index % this.capacity;
				if (releaseOther)
				{
					int count = this.list.Count;
					for (int j = 0; j < count; j++)
					{
						if (j != i && this.list[j] != null)
						{
							// Releasing other slots leaves their references in the list. Later Add
							// calls may release the same objects again when they overwrite them.
							Common.ReleaseComObject(this.list[j]);
						}
					}
				}
				return this.list[i];
			}
		}
		#endregion
	}
}
