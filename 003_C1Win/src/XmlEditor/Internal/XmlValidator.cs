/*
 * Loads, validates and repairs XHTML for the editor and converts it between its XML and HTML
 * forms. The DTD text comes from the strict or transitional resource with custom tag and attribute
 * sections spliced in. It is written to a temp file that a DTD-validating XmlReader reads while
 * collecting errors into validateErrors. When validation fails, the text is either auto-corrected
 * through XHTMLConverter instances and the lazily built XHTMLSchema, or replaced by an error-page
 * document, and DoPostProcessing then normalises charset meta, whitespace, empty tags and script
 * types. The nested TableRequiredTagsFixer runs on every successful load to complete table
 * structure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Schema;
using C1.Win.Util;
using C1.Win.Util.Sgml;

using C1.Win.XmlEditor.Internal.HTML;

using C1.Win.XmlEditor.Resources;

namespace C1.Win.XmlEditor.Internal
{
    /// <summary>
    /// Each instance owns one temp DTD file, created in the constructor and deleted by the
    /// finalizer; the schema field stays null until SetXhtmlSchema builds it, and ResetSchema or
    /// LoadCustomization clear it.
    /// </summary>
    internal class XmlValidator
    {
        #region Constants and static data

        private const string TempFilePrefix = "c1";

        // Non-breaking space.
        private static char NBSP = char.ConvertFromUtf32(160).ToCharArray()[0];

        // Characters replaced by spaces in text nodes.
        private static char[] invalidChars = new char[] { '\n', '\r', '\t' };

        // Allowed Flash player parameters.
        private static string[] parameterMap = new string[] { "movie", "play", "loop" };

        #endregion

        #region Fields

        // ContentEditor.
        private C1XmlEditor editor;

        // Custom tags for the project.
        private CustomTagSupport customTags;

        // XHTMLSchema.
        private XHTMLSchema schema;

        // XHTML converter.
        private XHTMLConverter _xhtmlConverter;

        // Auto HTML converter.
        private XHTMLConverter _autocompleteConverter;

        // Auto HTML converter.
        private XHTMLConverter _bodyContentConverter;

        // XHTML Converter for correction only.
        private XHTMLConverter _xhtmlConvertorForCorrectionOnly;

        // ValidateError collection
        private List<ValidateError> validateErrors;

        // Current ValidateError collection
        private List<ValidateError> currentValidateErrors;

        // Temp DTD file.
        private string dtdFileName;

        // Entity text for DTD. This string includes DTD file name.
        private string dtdEntity;

        #endregion

        #region Ctor/Dtor

        /// <summary>
        /// Only fills fields; the DTD text is not written until the first LoadDTD or SetXhtmlSchema
        /// call, so the temp file stays empty until then.
        /// </summary>
        public XmlValidator(C1XmlEditor editor)
        {
            this.editor = editor;
            this.validateErrors = new List<ValidateError>();
            this.currentValidateErrors = new List<ValidateError>();

            this.customTags = new CustomTagSupport(editor);

            // Path.GetTempFileName creates a zero-length file on disk and returns its path, so a
            // file exists from construction onward.
            this.dtdFileName = Path.GetTempFileName();
            // dtdEntity is handed to Common.ReplaceDocType on every load, and its length is passed
            // into each ValidateError created by this class.
            this.dtdEntity = string.Format(Const.DTD.CustomDTD, this.dtdFileName);

            // Each converter has its own role: _xhtmlConverter serves SetHTMLElementToXmlNode,
            // _autocompleteConverter serves CorrectHTMLString and CorrectObjectTag, and
            // _bodyContentConverter and _xhtmlConvertorForCorrectionOnly serve the correction
            // paths of LoadXmlDocument.
            this._xhtmlConverter = new XHTMLConverter(36);
            this._autocompleteConverter = new XHTMLConverter(44);
            this._xhtmlConvertorForCorrectionOnly = new XHTMLConverter(34);
            this._bodyContentConverter = new XHTMLConverter(50);
            this.schema = null;
        }

        /// <summary>
        /// Any exception from the delete is swallowed, so finalization never throws, even when the
        /// file is already gone or still open.
        /// </summary>
        ~XmlValidator()
        {
            try { File.Delete(this.dtdFileName); }
            catch { }
        }

        #endregion

        #region Public methods.

        #region Check node using DTD functions.

        /// <summary>
        /// Clearing the schema first is what makes LoadDTD rebuild it; LoadDTD does nothing while a
        /// schema is cached, so the DTD file is rewritten only through this reset.
        /// </summary>
        public void ResetSchema()
        {
            this.schema = null;
            this.LoadDTD();
        }

        /// <summary>
        /// Checks without post-processing, using the strictness the editor currently reports.
        /// </summary>
        public void CheckNode(XmlNode node)
        {
            this.CheckNode(node, false);
        }

        public void CheckNode(XmlNode node, bool postProcess)
        {
            this.CheckNode(node, postProcess, this.UseStrictDTD);
        }

        /// <summary>
        /// SetXhtmlSchema builds the schema only when none is cached, so strict takes effect only
        /// on the first build; later calls reuse whatever schema already exists.
        /// </summary>
        internal void CheckNode(XmlNode node, bool postProcess, bool strict)
        {
            this.SetXhtmlSchema(strict);
            this.schema.CheckNode(node);

            // Hack to execute checking when only one node is specified.
            // For example, Style tree doesn't check correcting whitespaces.
            // If PostProcess is True, these white space removement method is executed.
            // Normally, since this function is for the one node, width of document 
            // is more than width of the node.
            // When outside of the document is used, the document may be become
            // invalid document.
            // That is possibility.
            if (postProcess)
            {
                // Post-processing runs over the node's whole owner document, not just the checked
                // node, so text outside the node can change as well.
                this.DoPostProcessing(node.OwnerDocument, ConvertExtraWhitespacesMode.Remove, true);
            }
        }

        /// <summary>
        /// Load Info XML into DTD object. 
        /// </summary>
        /// <param name="info">custom tag definition xml in info format.</param>
        public void LoadCustomization(string info)
        {
            // Uses the editor's current strictness; with no editor attached, UseStrictDTD is true.
            LoadCustomization(info, this.UseStrictDTD);
        }

        internal void LoadCustomization(string info, bool strict)
        {
            // Custom tags must be loaded before LoadDTD so that the DTD sections spliced in
            // reflect the new definitions.
            this.customTags.Load(info);

            // Writes the DTD file at once with the custom sections for the given strictness.
            this.LoadDTD(strict);

            // Dropping the schema after the file is written means the next SetXhtmlSchema builds a
            // fresh XHTMLSchema that reads the updated customTags, and it rewrites the DTD file
            // once more.
            this.schema = null;
        }

        #endregion

        /// <summary>
        /// Convert XHTML to HTML
        /// </summary>
        /// <param name="xml">XHTML string (may ve a fragment)</param>
        /// <param name="convertFragment">True means to convert as fragment</param>
        public string ConvertToHTML(string xml, bool convertFragment)
        {
            // For a fragment only the root's inner markup is returned, which leaves out the root
            // tag; a whole document keeps the root with its own tag.
            XmlElement r = this.ConvertToHTMLModeElement(xml, convertFragment);
            if (!convertFragment) return r.OuterXml;
            return r.InnerXml;
        }

        /// <summary>
        /// Convert XHTML to HTML
        /// </summary>
        /// <param name="xml">XHTML string (may ve a fragment)</param>
        /// <param name="convertFragment">True means to convert as fragment</param>
        /// <returns>Top element</returns>
        public XmlElement ConvertToHTMLModeElement(string xml, bool convertFragment)
        {
            // convert XHTML to XML
            XmlDocument doc = Common.CreateXmlDocument(xml, convertFragment);

            // replace entities
            XmlElement root = doc.DocumentElement;
            // Custom tags are turned back into HTML form before Common.SetEmptyElements adjusts
            // empty elements, so tags produced by the conversion are included in that pass.
            this.customTags.ConvertToHTML(root);

            Common.SetEmptyElements(root);
            return root;
        }

        /// <summary>
        /// Same two steps as ConvertToHTMLModeElement, applied in place to a node that is already
        /// parsed.
        /// </summary>
        public void ConvertToHTML(XmlNode node)
        {
            this.customTags.ConvertToHTML(node);
            Common.SetEmptyElements(node);
        }

        /// <summary>
        /// Replaces node's children with the XHTML form of a live browser element. The element's
        /// outerHTML is converted, custom tags are turned to XML, and the result is schema-checked
        /// and structurally corrected against url. The children of the first element in the result
        /// become node's children.
        /// </summary>
        public void SetHTMLElementToXmlNode(IHTMLElement element, XmlNode node, string url)
        {
            // An element with no outer HTML empties the node and skips every later step.
            string newHTML = element.outerHTML;
            if (string.IsNullOrEmpty(newHTML))
            {
                node.InnerXml = "";
                return;
            }

            // Converter output with no tags is plain text and is stored as-is, without a schema
            // check.
            string newXml = this._xhtmlConverter.Convert(newHTML);
            if (!Common.TextContainsTags(newXml))
            {
                node.InnerXml = newXml;
                return;
            }

            // Makes sure the schema exists before CheckText is called on it.
            this.LoadDTD();
            bool hasErrors = false;
            newXml = this.customTags.ConvertToXML(newXml, ref hasErrors);
            // CheckText returns a container node; GetChildElement below takes its first element
            // child, whose children become node's new content.
            XmlNode n = this.schema.CheckText(newXml, ref hasErrors, false);
            // Allow mode keeps runs of spaces but still turns newlines and tabs into spaces, drops
            // insignificant whitespace nodes, cleans Flash parameters and corrects src and href
            // against url.
            this.CorrectStructure(n, ConvertExtraWhitespacesMode.Allow, url);
            XmlElement outputElement = this.GetChildElement(n);
            node.InnerXml = outputElement != null ? outputElement.InnerXml : "";
            // An empty result for a non-empty paragraph element loses its line height, so the
            // browser text is checked for a literal non-breaking space to decide whether one
            // should be restored.
            if (string.IsNullOrEmpty(node.InnerText))
            {
                // if the node is empty paragraph - should put &nbsp for correct line height
                XHTMLSchema.Element se = this.editor.XMLValidator.GetSchemaElement(node.Name);
                if (se != null && se.IsParagraphElement() && !se.IsEmpty())
                {
                    IHTMLDocument2 doc = element.document as IHTMLDocument2;
                    IHTMLBodyElement body = doc.body as IHTMLBodyElement;

                    IHTMLTxtRange textRange = body.createTextRange();
                    textRange.moveToElementText(element);
                    string htmlText = textRange.htmlText ?? string.Empty;
                    if (htmlText.ToLower().Contains("&nbsp;"))
                    {
                        bool append = true;
                        if (!string.IsNullOrEmpty(node.InnerXml))
                        {
                            // Descends through a chain of only-children to the innermost node.
                            // Example: a p holding only an empty b ends on b, which receives the
                            // non-breaking space if it is an inline element other than img, object
                            // or param. With empty inner XML the space goes into the paragraph
                            // itself.
                            while (node != null && node.ChildNodes.Count == 1)
                            {                                
                                node = node.FirstChild;
                            }

                            append = node != null && node.ChildNodes.Count == 0 &&
                                editor.IsInlineElement(node.Name) &&
                                string.Compare(node.Name, "img", true) != 0 &&
                                string.Compare(node.Name, "object", true) != 0 &&
                                string.Compare(node.Name, "param", true) != 0;
                        }

                        if (append)
                            node.AppendChild(node.OwnerDocument.CreateTextNode(NBSP.ToString()));
                    }

                    // Releases the three COM objects obtained in this branch.
                    Common.ReleaseComObject(doc);
                    Common.ReleaseComObject(body);
                    Common.ReleaseComObject(textRange);
                }
            }
        }

        /// <summary>
        /// Returns corrected XHTML for an HTML string. isCorrected becomes true when custom tag
        /// conversion or the schema check reports a change, when the converter reports significant
        /// changes, or when a space-only paragraph is replaced.
        /// </summary>
        public string CorrectHTMLString(string html, bool useInnerHTML, out bool isCorrected)
        {
            isCorrected = false;
            // Null or empty input returns an empty string, and isCorrected stays false.
            if (string.IsNullOrEmpty(html)) return "";

            this.LoadDTD();

            // replace entities to XML string
            string xml = this._autocompleteConverter.Convert(html);
            // Text with no tags is returned before the HasSignificantChanges check, so isCorrected
            // stays false here even if the converter altered the text.
            if (!Common.TextContainsTags(xml)) return xml;
            xml = this.customTags.ConvertToXML(xml, ref isCorrected);

            // Add missing block to the text. Note that the result is fragment.
            XmlNode node = this.schema.CheckText(xml, ref isCorrected, true);
            this.customTags.ConvertToHTML(node);
            Common.SetEmptyElements(node);
            // Converter changes are added to the flag only after the schema step, so both sources
            // count.
            isCorrected = isCorrected || this._autocompleteConverter.HasSignificantChanges;
            this.ProcessSpaceOnlyParagraphs(node, ref isCorrected);
            // With useInnerHTML the first element child's inner markup is returned, otherwise
            // node's own; a null element in either case gives an empty string.
            XmlElement root = useInnerHTML ? GetChildElement(node) : node as XmlElement;
            return root != null ? root.InnerXml : "";
        }

        /// <summary>
        /// Passes no custom dialog, removes empty inline tags, and uses the editor's current
        /// strictness.
        /// </summary>
        public bool LoadXmlDocument(XmlDocument xmlDoc, string xml, bool autofix, bool useXhtmlDtd,
            ConvertExtraWhitespacesMode convertExtraWhitespacesMode)
        {
            return this.LoadXmlDocument(xmlDoc, xml, autofix, useXhtmlDtd,
                convertExtraWhitespacesMode, null, true, this.UseStrictDTD);
        }

        /// <summary>
        /// Same as above but with a caller-supplied dialog that replaces the message box.
        /// </summary>
        public bool LoadXmlDocument(XmlDocument xmlDoc, string xml, bool autofix, bool useXhtmlDtd,
            ConvertExtraWhitespacesMode convertExtraWhitespacesMode, CustomValidateErrorDialog customDialog)
        {
            return this.LoadXmlDocument(xmlDoc, xml, autofix, useXhtmlDtd,
                convertExtraWhitespacesMode, customDialog, true, this.UseStrictDTD);
        }

        /// <summary>
        /// Returns the live list, which every top-level load clears and refills; Validate copies it
        /// so the caller's list does not change on later loads.
        /// </summary>
        public List<ValidateError> ValidateErrors
        {
            get { return validateErrors; }
        }

        #endregion

        #region Internal methods.

        /// <summary>
        /// Load xml document. xml parameter is plain XHTML string.
        /// </summary>
        internal bool LoadXmlDocument(XmlDocument xmlDoc, string xml, bool autofix, bool useXhtmlDtd,
            ConvertExtraWhitespacesMode convertExtraWhitespacesMode, CustomValidateErrorDialog customDialog,
            bool removeEmptyInlineTags, bool strict)
        {
            // Builds the schema only if none is cached, so strict matters only when no schema
            // exists yet.
            this.SetXhtmlSchema(strict);

            bool result = true;

            // With autofix the text goes through a converter before parsing; the converter's
            // result flag false skips the load and goes straight to failure handling.
            if (autofix)
            {
                xml = useXhtmlDtd ? this._bodyContentConverter.Convert(xml, out result) :
                    this._xhtmlConvertorForCorrectionOnly.Convert(xml, out result);
            }

            if (result)
            {
                // The private overload's last argument is the negation of useXhtmlDtd, so link
                // targets are rewritten only when useXhtmlDtd is false here.
                result = this.LoadXmlDocument(xmlDoc, xml, autofix, true, !useXhtmlDtd);
            }

            if (!result)
            {
                // Without autofix, the user is asked first; Cancel or a declined custom dialog
                // returns false, with xmlDoc emptied by the failed load (the caller restores it).
                if (!autofix)
                {
                    // Inform user there are invalid tags. Option: Fix/No fix
                    if (customDialog != null)
                    {
                        // A custom dialog that returns false ends the call with false, and no fix
                        // is attempted.
                        if (!customDialog.Invoke())
                            return false;
                    }
                    else if (MessageBox.Show(this.GetErrorMessage(false), editor.ApplicationName,
                        MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        // Cancel in the message box returns false; OK goes on to the fix attempt.
                        return false;
                    }

                    // The retry loads with clearValidateErrorList false, so the errors from the
                    // first attempt stay in validateErrors for the error page below.
                    try
                    {
                        string fixedXml = useXhtmlDtd ?
                            this._bodyContentConverter.Convert(xml, out result) :
                            this._xhtmlConvertorForCorrectionOnly.Convert(xml, out result);

                        if (result)
                        {
                            // Fixed text that Common.IsEmptyXml reports as empty is replaced by a
                            // bare html element, so the retry still parses a document.
                            result = this.LoadXmlDocument(xmlDoc,
                                Common.IsEmptyXml(fixedXml) ? "<html></html>" : fixedXml,
                                true, false, useXhtmlDtd);
                        }
                    }
                    catch
                    {
                        // Any exception from the conversion or the retry load counts as failure
                        // and leads to the error page.
                        result = false;
                    }
                }
            }

            // The outer Format inserts a template that still holds a literal {0}, and the second
            // Format fills it with the messages. Example: with autofix the body becomes the
            // heading paragraph plus a paragraph of messages joined by br tags; for empty input
            // the body is empty and no messages appear.
            if (!result)
            {
                string errorHtml = string.Format(
                    "<html><body>{0}</body></html>",
                    Common.IsEmptyXml(xml) ? "" :
                    autofix ?
                        "<p><strong>Invalid XHTML found on loading the document, with the following errors:</strong></p>" +
                        "<p>{0}</p>" :
                        "<p><strong>Invalid XHTML found, with the following errors:" +
                        "</strong></p><p>{0}</p><p>You can revert to the previous state by pressing Ctrl-Z " +
                        "(Undo) in Design mode.</p>"
                );

                string pane = string.Format(errorHtml, GetErrorMessage(true));
                // The error page passes through the same converter as body content before it is
                // loaded.
                string paneConverted = _bodyContentConverter.Convert(pane);

                // Loaded with clearValidateErrorList false, so problems in the error page itself
                // do not replace the original messages in validateErrors.
                this.LoadXmlDocument(xmlDoc, paneConverted, true, false, false);

                // Not to try to validate document. It will load even if the document is invalid.
                result = true;
            }

            // Every path that reaches here has result true, so post-processing always runs and the
            // method returns true; false comes only from the two early returns when the user
            // declines.
            if (result)
                DoPostProcessing(xmlDoc, convertExtraWhitespacesMode, removeEmptyInlineTags);

            return true;
        }

        /// <summary>
        /// Validate XML document. Returned true if valid, otherwise false.
        /// </summary>
        internal bool Validate(string xml, out List<ValidateError> errors)
        {
            // Reports whether xml loads without validation errors or exceptions; nothing is
            // auto-fixed or post-processed.
            errors = new List<ValidateError>();

            XmlDocument xmlDoc = new XmlDocument();

            // Keeps whitespace nodes so that the validating reader sees the text exactly as given.
            xmlDoc.PreserveWhitespace = true;

            // The document's own resolver is cleared; the private loader gives its reader a
            // separate XmlUrlResolver to read the DTD.
            xmlDoc.XmlResolver = null;

            // autofix false makes any validation error produce false, and the last argument false
            // skips link-target rewriting.
            bool valid = LoadXmlDocument(xmlDoc, xml, false, true, false);
            // Takes a snapshot, because validateErrors is cleared by the next top-level load.
            errors = new List<ValidateError>(this.validateErrors);

            return valid;
        }

        /// <summary>
        /// Loads once to collect errors, and only if any were found reloads through the correcting
        /// path with Allow whitespace mode. Warnings count as errors here. A document with no
        /// errors is returned without post-processing.
        /// </summary>
        internal XmlDocument Fix(string xml, out bool hasErrors)
        {
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.PreserveWhitespace = true;

            xmlDoc.XmlResolver = null;

            LoadXmlDocument(xmlDoc, xml, false, true, false);

            // Any entry counts, including warnings and fatal parse errors.
            hasErrors = this.validateErrors.Count > 0;
            if (hasErrors)
            {
                // This reload clears validateErrors again, so after it the list holds the errors
                // of the corrected load, not those of the first one.
                this.LoadXmlDocument(xmlDoc, xml, true, true, ConvertExtraWhitespacesMode.Allow);
            }

            return xmlDoc;
        }

        /// <summary>
        /// Remove redundant inline XHTML tags.
        /// There can be spaces between such tags because the content of such
        /// tags is plain text.
        /// </summary>
        /// <param name="node">parent node</param>
        internal void ProcessEmptyInlineTags(XmlNode node)
        {
            // Children are visited last to first so removing one does not shift the indexes still
            // to be visited. Because children are handled before the parent, a parent emptied by
            // the removals can itself be removed. Example: b containing only an empty i loses the
            // i first, then b is removed, if both names are in Common.RemovingInlineTags.
            for (int ix = node.ChildNodes.Count - 1; ix >= 0; ix--)
            {
                XmlNode child = node.ChildNodes[ix];
                if (child.NodeType != XmlNodeType.Text &&
                    child.NodeType != XmlNodeType.Whitespace &&
                    child.NodeType != XmlNodeType.SignificantWhitespace)
                {
                    this.ProcessEmptyInlineTags(child);
                }
            }

            string nodeName = node.Name;

            // Remove redundant Inline tags. Refer to Common.RemovingInlineTags.
            if (Common.RemovingInlineTags.Contains(nodeName.ToLower()) &&
                node.ChildNodes.Count == 0)
            {
                XmlNodeHelper.RemoveNode(node, true, true);
            }

            // A span or div with no attributes is passed to XmlNodeHelper.RemoveNode whatever its
            // child count, with its first flag false, unlike the call above.
            if (nodeName == "span" ||
                nodeName == "div")
            {
                if (!XmlNodeHelper.NodeHasAttributes(node))
                {
                    XmlNodeHelper.RemoveNode(node, false, true);
                }
            }
        }

        /// <summary>
        /// Gives known non-inline paragraph elements visible content. Unknown names and inline
        /// elements end the descent, so their subtrees are not visited. hasChanges is set only when
        /// a node is added or replaced.
        /// </summary>
        internal void ProcessEmptyParagraphTags(XmlNode node, ref bool hasChanges)
        {
            XHTMLSchema.Element elementSchema = this.GetSchemaElement(node.Name);
            if (elementSchema == null || elementSchema.IsInlineLevelElement()) return;

            // Walks children last to first, so replacements made inside a child do not shift the
            // indexes still to be visited.
            for (int ix = node.ChildNodes.Count - 1; ix >= 0; ix--)
            {
                this.ProcessEmptyParagraphTags(node.ChildNodes[ix], ref hasChanges);
            }

            // Example: an empty p gets a non-breaking space; a p whose only child is a whitespace
            // node of any length, or a one-character whitespace text other than a non-breaking
            // space, has that child replaced by one. Two spaces in a Text node are kept.
            if (elementSchema.IsParagraphElement() && !elementSchema.IsEmptyElement())
            {
                if (node.ChildNodes.Count == 0)
                {
                    hasChanges = true;
                    node.AppendChild(node.OwnerDocument.CreateTextNode(NBSP.ToString()));
                }
                else if (node.ChildNodes.Count == 1)
                {
                    bool replace = false;
                    XmlNode child = node.ChildNodes[0];
                    replace = child.NodeType == XmlNodeType.Whitespace ||
                        child.NodeType == XmlNodeType.SignificantWhitespace;
                    if (!replace && child.NodeType == XmlNodeType.Text)
                    {
                        string text = child.InnerXml ?? string.Empty;
                        replace = text.Length == 1 && char.IsWhiteSpace(text[0]) && 
                            (text[0] != NBSP);
                    }

                    if (replace)
                    {
                        hasChanges = true;
                        node.ReplaceChild(node.OwnerDocument.CreateTextNode(NBSP.ToString()), child);
                    }
                }
            }
        }

        /// <summary>
        /// Only a body with no child nodes at all gets the new paragraph; a whitespace child counts
        /// as content. The body is looked up in the root element's namespace.
        /// </summary>
        internal void CheckEmptyBody(XmlDocument doc)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            XmlElement root = doc.DocumentElement;
            manager.AddNamespace("xhtml", root.NamespaceURI);
            manager.AddNamespace(Const.Namespaces.C1Prefix, Const.Namespaces.C1);

            XmlElement body = root.SelectSingleNode("//xhtml:body", manager) as XmlElement;
            if (body == null) return;

            if (body.ChildNodes.Count != 0) return;

            // The paragraph is created in the root's namespace, so it matches the other XHTML
            // elements.
            XmlElement p = doc.CreateElement("p", root.NamespaceURI);
            body.AppendChild(p);
            p.AppendChild(doc.CreateTextNode(NBSP.ToString()));
        }

        /// <summary>
        /// Rewrites media paths in object markup and returns the new XML, or null when no path
        /// changed. Only direct children of the document element are examined. LoadXml throws
        /// XmlException if the converted text is not well-formed.
        /// </summary>
        internal string CorrectObjectTag(string html)
        {
            bool corrected = false;
            string xhtml = this._autocompleteConverter.Convert(html);
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.XmlResolver = null;
            doc.LoadXml(xhtml);

            foreach (XmlNode node in doc.DocumentElement)
            {
                XmlElement element = node as XmlElement;
                if (element == null) continue;

                // correct path
                string attrName = null;
                // Element names are compared case-sensitively, and the param name
                // case-insensitively; other elements are left alone.
                if (element.Name == "param")
                {
                    // for movie/url attribute, we use "value"
                    string nameAttr = element.GetAttribute(
                        "name").ToLower();
                    if (nameAttr == "movie" ||
                        nameAttr == "src")
                    {
                        attrName = "value";
                    }
                }
                else if (element.Name == "embed")
                {
                    // for embedded movie, we use "src"
                    attrName = "src";
                }

                if (attrName != null)
                {
                    // fix path
                    string newPath = Common.GetLocalMediaPath(
                        element.GetAttribute(attrName), this.editor.ProjectPath,
                        this.editor.MediaPath, this.editor.DocPath);

                    // Common.GetLocalMediaPath returning null leaves the attribute unchanged, and
                    // the element does not count as corrected.
                    if (newPath != null)
                    {
                        element.SetAttribute(attrName, newPath);
                        corrected = true;
                    }
                }
            }

            if (!corrected)
            {
                return null;
            }

            return doc.OuterXml;
        }

        #endregion

        #region Handle paragraph

        /// <summary>
        /// A paragraph whose only child is a text node holding exactly one space gets a
        /// non-breaking space instead, and its children are not visited; every other node recurses
        /// into all of its children.
        /// </summary>
        private void ProcessSpaceOnlyParagraphs(XmlNode node, ref bool hasChanges)
        {
            XHTMLSchema.Element elementSchema = this.GetSchemaElement(node.Name);
            if (elementSchema != null && elementSchema.IsParagraphElement())
            {
                if (node.ChildNodes.Count == 1 &&
                    node.FirstChild != null &&
                    XmlNodeHelper.IsTextNode(node.FirstChild) &&
                    node.FirstChild.Value == " ")
                {
                    node.ReplaceChild(node.OwnerDocument.CreateTextNode(NBSP.ToString()),
                        node.FirstChild);
                    hasChanges = true;
                    return;
                }
            }

            foreach (XmlNode child in node)
            {
                this.ProcessSpaceOnlyParagraphs(child, ref hasChanges);
            }
        }

        #endregion

        #region Correct structure

        /// <summary>
        /// Handles one node without recursion into whitespace and then recurses itself, so each
        /// node is visited once. All three helpers return at once for non-elements. The whitespace
        /// step removes its nodes before this loop starts enumerating children.
        /// </summary>
        private void CorrectStructure(XmlNode node, ConvertExtraWhitespacesMode mode, string url)
        {
            CorrectExtraWhitespaces(node, mode, false);
            ConvertObjectParameters(node);
            CorrectPath(node, url);

            // Recursively correct whitespaces.
            foreach (XmlNode child in node)
                CorrectStructure(child, mode, url);
        }

        /// <summary>
        /// Correct extra whitespaces.
        /// </summary>
        /// <param name="node">node to delete extra whitespaces</param>
        /// <param name="mode">mode to remove extra whitespace</param>
        private void CorrectExtraWhitespaces(XmlNode node, ConvertExtraWhitespacesMode mode)
        {
            // The recursive form used by DoPostProcessing, which walks element children on its
            // own.
            CorrectExtraWhitespaces(node, mode, true);
        }

        /// <summary>
        /// Correct extra whitespaces.
        /// </summary>
        /// <param name="node">node to delete extra whitespaces</param>
        /// <param name="mode">mode to remove extra whitespace</param>
        /// <param name="recursively">whether recursive deleting is needed or not.</param>
        private void CorrectExtraWhitespaces(XmlNode node, ConvertExtraWhitespacesMode mode,
            bool recursively)
        {
            // Script and style content is left exactly as is; the names are compared
            // case-sensitively.
            if (node.NodeType != XmlNodeType.Element) return;
            if (node.Name == "script" || node.Name == "style") return;

            XHTMLSchema.Element nodeElement = this.schema.GetElement(node.Name);
            // Elements the schema does not know are treated as unable to hold text, so only their
            // insignificant whitespace nodes are removed.
            bool nodeCanContainText = nodeElement != null ? nodeElement.CanContainText() : false;

            // Removals and replacements are gathered and applied after the foreach, because
            // changing the child list while enumerating it would disturb the iteration.
            List<XmlNode> removeNodes = new List<XmlNode>();
            Hashtable replacements = new Hashtable();
            foreach (XmlNode child in node)
            {
                if (child.NodeType == XmlNodeType.Text ||
                    child.NodeType == XmlNodeType.Whitespace ||
                    child.NodeType == XmlNodeType.SignificantWhitespace)
                {
                    if (IsUnsignificantWhiteSpace(child))
                    {
                        removeNodes.Add(child);
                        continue;
                    }

                    if (!nodeCanContainText)
                        continue;

                    string value = child.Value;
                    StringBuilder buf = new StringBuilder(value);
                    // Newlines and tabs become single spaces, with CRLF and LFCR pairs first
                    // collapsed to one space each. Example: "a\r\n\tb" becomes "a  b", which the
                    // loop below then treats as a run of spaces.
                    bool corrected = value.IndexOfAny(invalidChars) >= 0;

                    if (corrected)
                    {
                        buf.Replace("\r\n", " ");
                        buf.Replace("\n\r", " ");
                        buf.Replace("\n", " ");
                        buf.Replace("\r", " ");
                        buf.Replace("\t", " ");
                        value = buf.ToString();
                    }

                    // Scans value while editing buf; rsum counts characters already removed so
                    // positions in value map back into buf. Example in Remove mode, "a   b": the
                    // run starts at 1, the spaces at 2 and 3 are removed at buf indexes 2 and 2,
                    // giving "a b". In ToNBSP mode buf indexes 1 and 2 become non-breaking spaces,
                    // leaving only the last space of the run ordinary.
                    int ix = 0;
                    int rsum = 0;
                    int len = value.Length;
                    bool containsMultipleSpaces = false;
                    while (ix < len)
                    {
                        ix = value.IndexOf("  ", ix);
                        if (ix < 0) break;

                        // Any double space marks the text corrected, even in Allow mode, where the
                        // value is written back unchanged apart from the newline replacements.
                        if (!corrected) corrected = true;

                        int ix2 = ix + 1;
                        for (; (ix2 < len && value[ix2] == ' '); ix2++)
                        {
                            if (mode == ConvertExtraWhitespacesMode.Remove)
                            {
                                buf.Remove(ix2 - rsum, 1);
                                rsum++;
                            }
                            else if (mode == ConvertExtraWhitespacesMode.ToNBSP)
                            {
                                buf[ix2 - 1] = NBSP;
                                containsMultipleSpaces = true;
                            }
                        }//for

                        ix = ix2;
                    }//while

                    // Also drops one leading space after a br or at the start of a block element.
                    corrected |= CorrectExtraSpaceBeforeBR(child, buf);

                    if (corrected)
                    {
                        // not need to create whitespace node for nbsp string 
                        if (containsMultipleSpaces)
                        {
                            if (child.NodeType == XmlNodeType.Whitespace ||
                                child.NodeType == XmlNodeType.SignificantWhitespace)
                            {
                                replacements[child] = buf.ToString();
                                continue;
                            }
                        }

                        child.Value = buf.ToString();
                    }
                }//if..Text..
                else if (recursively)
                {
                    CorrectExtraWhitespaces(child, mode);
                }//else..recursively
            }//foreach

            foreach (XmlNode remove in removeNodes)
                XmlNodeHelper.RemoveNode(remove);

            // Replacement happens after the removals, on nodes that were not among those removed.
            foreach (XmlNode originalNode in replacements.Keys)
            {
                XmlText textNode = originalNode.OwnerDocument.CreateTextNode(replacements[originalNode] as string);
                XmlNodeHelper.ReplaceNode(originalNode, textNode, false);
            }
        }

        /// <summary>
        /// Removes one leading space from buf when the text node directly follows a br, or is the
        /// first child of a block-level parent. Example: " next" after a br becomes "next". A text
        /// node or whitespace node between the br and this node blocks the trim.
        /// </summary>
        private bool CorrectExtraSpaceBeforeBR(XmlNode textNode, StringBuilder buf)
        {
            if (buf.Length == 0 || buf[0] != ' ') return false;
            bool correct = false;

            XmlNode previousSibling = textNode.PreviousSibling;
            if (previousSibling == null)
            {
                XmlNode parent = textNode.ParentNode;
                XHTMLSchema.Element parentSchema = parent != null ?
                    this.GetSchemaElement(parent.Name) : null;

                if (parentSchema != null && parentSchema.IsBlockLevelElement())
                {
                    correct = true;
                }
            }
            else if (previousSibling.Name == "br")
            {
                correct = true;
            }
            
            if (correct) buf.Remove(0, 1);

            return correct;
        }

        /// <summary>
        /// Acts only on object elements whose classid matches the Flash player CLSID, compared
        /// case-insensitively. Param children named movie, play or loop in any case are kept, with
        /// their names lowercased. play and loop values "-1" and "0" become "true" and "false". Any
        /// other param is removed. Example: name="PLAY" value="-1" becomes name="play"
        /// value="true", while name="quality" is removed.
        /// </summary>
        private void ConvertObjectParameters(XmlNode node)
        {
            XmlElement element = node as XmlElement;
            if (element == null || element.Name != "object") return;
            if (string.Compare(element.GetAttribute("classid") ?? "",
                Const.CLSID.FlashPlayer, true) != 0) return;

            List<XmlNode> removeNodes = new List<XmlNode>();
            foreach (XmlNode child in node)
            {
                if (child.NodeType != XmlNodeType.Element) continue;
                if (child.Name != "param") continue;

                XmlElement param = child as XmlElement;
                if (param == null) continue;

                string nameAttr = param.GetAttribute("name") ?? "";
                bool ok = false;
                foreach (string name in parameterMap)
                {
                    if (string.Compare(name, nameAttr, true) != 0) continue;

                    if (name != nameAttr) param.SetAttribute("name", name);

                    if (name == "play" || name == "loop")
                    {
                        // set correct play value ( -> play="true" )
                        string attr = param.GetAttribute("value") ?? "";
                        string fix = "";
                        const string PLAY = "-1";
                        const string STOP = "0";
                        if (attr == PLAY) fix = "true";
                        else if (attr == STOP) fix = "false";
                        if (fix != "") param.SetAttribute("value", fix);
                    }

                    ok = true;
                    break;
                }

                // Later, remove not contained node, because this node is used when 
                // above for-ext is executing.
                if (!ok) removeNodes.Add(child);
            }//foreach node

            foreach (XmlNode n in removeNodes)
                XmlNodeHelper.RemoveNode(n);
        }//function

        /// <summary>
        /// Correct xhtml path value of src and href attributes.
        /// </summary>
        /// <param name="node">Node to be executed path correction.</param>
        /// <param name="url">Base url.</param>
        private void CorrectPath(XmlNode node, string url)
        {
            // Only explicitly specified src and href attributes are considered, and a value
            // changes only when Common.CorrectUri returns true.
            if (node.NodeType != XmlNodeType.Element) return;

            foreach (XmlAttribute attr in node.Attributes)
            {
                if (!attr.Specified) continue;

                if (attr.Name == "src" ||
                    attr.Name == "href")
                {
                    string s = attr.Value;
                    if (Common.CorrectUri(url, ref s))
                    {
                        attr.Value = s;
                    }
                }
            }//foreach attr
        }

        /// <summary>
        /// Makes sure a Content-Type meta exists and returns whether the document changed; encoding
        /// defaults to UTF-8. If no meta with http-equiv exists, a UTF-8 one is appended to head.
        /// If such metas exist but none is Content-Type, nothing is added and encoding stays UTF-8.
        /// </summary>
        internal bool CorrectCharset(XmlDocument xmlDoc, bool convertToUTF8, out Encoding encoding)
        {
            bool corrected = false;
            encoding = Encoding.UTF8;
            XmlElement root = xmlDoc.DocumentElement;

            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            manager.AddNamespace("xhtml", root.NamespaceURI);
            manager.AddNamespace(Const.Namespaces.C1Prefix, Const.Namespaces.C1);

            XmlElement head = root.SelectSingleNode("//xhtml:head", manager) as XmlElement;

            XmlNodeList nl = head.SelectNodes("//xhtml:meta[@http-equiv]", manager);
            if (nl.Count == 0)
            {
                XmlElement meta = xmlDoc.CreateElement("meta", root.NamespaceURI);
                meta.SetAttribute("http-equiv", "Content-Type");
                meta.SetAttribute("content", "text/html; charset=utf-8");
                head.AppendChild(meta);
                corrected = true;
            }
            else
            {
                // use UTF-8 Encoding
                string utf8 = "charset=utf-8";
                // For each Content-Type meta, http-equiv is compared case-insensitively; with
                // convertToUTF8 a content lacking "charset=utf-8" is rewritten, otherwise the
                // encoding is read from the meta's text. Example: "text/html; charset=ISO-8859-1"
                // with convertToUTF8 false leaves corrected false and takes the encoding from that
                // meta. With several such metas, the last one that is not rewritten decides.
                foreach (XmlElement meta in nl)
                {
                    string attr = meta.GetAttribute("http-equiv").ToLower();
                    if (attr == "content-type")
                    {
                        string content = meta.GetAttribute("content").ToLower();
                        if (convertToUTF8 && !content.Contains(utf8))
                        {
                            meta.SetAttribute("content", "text/html; charset=utf-8");
                            corrected = true;
                        }
                        else
                        {
                            encoding = XHTMLUtils.GetEncodingFromText(meta.OuterXml);
                        }
                    }
                }
            }

            return corrected;
        }

        /// <summary>
        /// Changes a script type of exactly "text/css" after trimming, compared case-sensitively,
        /// to "text/javascript" and sets corrected. A document without a head in the node's
        /// namespace is left alone.
        /// </summary>
        private void CorrectScript(XmlNode node, ref bool corrected)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(node.OwnerDocument.NameTable);
            manager.AddNamespace("xhtml", node.NamespaceURI);

            XmlElement head = node.SelectSingleNode("//xhtml:head", manager) as XmlElement;
            if (head == null) return;

            XmlNodeList scripts = head.SelectNodes("//xhtml:script[@type]", manager);
            foreach (XmlNode script in scripts)
            {
                XmlElement element = script as XmlElement;
                if (element != null && element.HasAttribute("type"))
                {
                    string type = element.GetAttribute("type");
                    if (string.Compare(type.Trim(), "text/css") == 0)
                    {
                        element.SetAttribute("type", "text/javascript");
                        corrected = true;
                    }
                }
            }
        }

        #endregion

        #region Check schema

        /// <summary>
        /// Builds the schema on first use. Callers treat a null result as an element the schema
        /// does not define.
        /// </summary>
        public XHTMLSchema.Element GetSchemaElement(string name)
        {
            this.LoadDTD();
            return this.schema.GetElement(name);
        }

        /// <summary>
        /// Like GetSchemaElement, but for style attributes.
        /// </summary>
        public XHTMLSchema.StyleAttribute GetStyleAttribute(string name)
        {
            this.LoadDTD();
            return this.schema.GetStyleAttribute(name);
        }

        #endregion

        #region Properties

        internal CustomTagSupport CustomTags
        {
            get { return this.customTags; }
            set { this.customTags = value; }
        }

        #endregion

        #region Sibling node 

        /// <summary>
        /// Skips insignificant whitespace only; col and colgroup count as real siblings.
        /// </summary>
        internal XmlNode GetRealSibling(XmlNode node, bool forward)
        {
            return GetRealSibling(node, forward, true);
        }

        /// <summary>
        /// Returns the nearest sibling in the chosen direction that is not insignificant, or null
        /// at the end of the list. With useAllElements false, col and colgroup are skipped as well.
        /// </summary>
        internal XmlNode GetRealSibling(XmlNode node, bool forward, bool useAllElements)
        {
            if (node == null) return null;

            node = forward ? node.NextSibling : node.PreviousSibling;
            while (node != null &&
                (useAllElements ? IsUnsignificantWhiteSpace(node) : IsUnsignificantNode(node)))
            {
                node = forward ? node.NextSibling : node.PreviousSibling;
            }

            return node;
        }

        internal bool IsUnsignificantNode(XmlNode node)
        {
            if (node != null && (node.Name == "col" || node.Name == "colgroup"))
                return true;

            return IsUnsignificantWhiteSpace(node);
        }

        /// <summary>
        /// Decides whether a text node with no real text can be dropped. Unknown parents and
        /// parents that cannot hold text make it insignificant, and inline parents make it
        /// significant. Inside other parents it is insignificant after a br, or when a neighbour on
        /// either side is missing, unknown or block-level. Example: in a p, the space between two
        /// inline elements is kept, but a leading space before the first one is not.
        /// </summary>
        internal bool IsUnsignificantWhiteSpace(XmlNode node)
        {
            if (node == null || !XmlNodeHelper.IsTextNode(node) || Common.HasRealText(node.Value)) return false;

            XHTMLSchema.Element parentElement = this.GetSchemaElement(node.ParentNode.Name);
            if (parentElement == null) return true; // user defined element. Unsignificant.
            if (!parentElement.CanContainText()) return true;
            if (parentElement.IsInlineLevelElement()) return false;

            // Find previous real sibling.
            XmlNode sibling = node.PreviousSibling;
            // Only Whitespace and SignificantWhitespace siblings are skipped; a plain Text sibling
            // stops the search.
            while (sibling != null &&
                (sibling.NodeType == XmlNodeType.Whitespace ||
                 sibling.NodeType == XmlNodeType.SignificantWhitespace))
            {
                sibling = sibling.PreviousSibling;
            }

            // Find next real sibling.
            XmlNode nextSibling = node.NextSibling;
            while (nextSibling != null &&
                (nextSibling.NodeType == XmlNodeType.Whitespace ||
                 nextSibling.NodeType == XmlNodeType.SignificantWhitespace))
            {
                nextSibling = nextSibling.NextSibling;
            }

            if (sibling != null && sibling.Name == "br")
                return true;

            XHTMLSchema.Element previousElement = sibling != null ?
                this.GetSchemaElement(sibling.Name) : null;
            XHTMLSchema.Element nextElement = nextSibling != null ?
                this.GetSchemaElement(nextSibling.Name) : null;

            if (previousElement == null || previousElement.IsBlockLevelElement() ||
                nextElement == null || nextElement.IsBlockLevelElement())
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Load xml document using the DTD.
        /// </summary>
        /// <param name="xmlDoc">document to load into</param>
        /// <param name="xml">xml text</param>
        /// <param name="autofix">whether invalid document is corrected by the schema</param>
        /// <param name="clearValidateErrorList">If true, ValidateErrors list is cleared.
        /// But if this function is called as member, you should not clear the list.
        /// It will be not error. since ValidateErrors list member retains validation errors.</param>
        /// <param name="useXhtmlDtd">whether link targets are processed</param>
        private bool LoadXmlDocument(XmlDocument xmlDoc, string xml, bool autofix,
            bool clearValidateErrorList, bool useXhtmlDtd)
        {
            // Only top-level calls clear the shared list; currentValidateErrors always starts
            // empty, so it holds just this load's reader events.
            if (clearValidateErrorList)
                this.validateErrors.Clear();

            this.currentValidateErrors.Clear();

            // Hack for load XHTML is only body contents...
            xml = Common.ReplaceDocType(xml, this.dtdEntity);
            // dtdEntity, built from the temp file path, replaces the document type before parsing.
            // Because of this, the DTD file must have been written by LoadDTD beforehand.
            StringReader sr = new StringReader(xml);

            XmlReaderSettings settings = new XmlReaderSettings();
            // Validation problems go to the attached handler instead of throwing, while malformed
            // XML still throws an XmlException, which is caught below.
            settings.ValidationType = ValidationType.DTD;
            settings.ProhibitDtd = false;
            // The custom DTD is a local file; it is read only through a resolver, which net48 no
            // longer sets by default.
            settings.XmlResolver = new XmlUrlResolver();
            settings.ValidationEventHandler += new ValidationEventHandler(SchemaValidationEventHandler);
            settings.IgnoreWhitespace = false;

            XmlReader xmlReader = XmlReader.Create(sr, settings);

            bool ret = false;
            try
            {
                xmlDoc.Load(xmlReader);

                // Link-target rewriting also runs ProcessHorzAlign.
                if (useXhtmlDtd)
                    ProcessLinkTargets(xmlDoc);

                // Tables are fixed on every successful parse, whether or not validation errors
                // were reported; the fixer's IsCorrected flag is not consulted.
                TableRequiredTagsFixer fixer = new TableRequiredTagsFixer(xmlDoc);
                fixer.Execute();

                // With validation errors and no autofix the result is false, though xmlDoc keeps
                // the parsed tree; with autofix the schema corrects it in place and the result is
                // true.
                if (this.currentValidateErrors.Count > 0)
                {
                    // If wrong DOCTYPE is set, this.schema is not initialized.
                    if (autofix)
                    {
                        this.schema.CheckNode(xmlDoc.DocumentElement);
                        ret = true;
                    }
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                // Parse and DTD failures become one Fatal entry, with a line and position only for
                // XmlException. Nested calls record nothing.
                if (clearValidateErrorList)
                {
                    this.validateErrors.Add(new ValidateError(
                        ValidateErrorType.Fatal, e.Message,
                        e is XmlException ? ((XmlException)e).LineNumber : 0,
                        e is XmlException ? ((XmlException)e).LinePosition : 0,
                        this.dtdEntity.Length));
                }
            }

            if (clearValidateErrorList)
            {
                // Validation messages are placed ahead of any fatal entry. Example: two validation
                // errors and then an XmlException give the order error, error, fatal.
                this.validateErrors.InsertRange(0, this.currentValidateErrors);
            }

            return ret;
        }

        private void SchemaValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Warnings and errors are kept apart by severity; the position comes from the
            // exception carried by the event.
            this.currentValidateErrors.Add(new ValidateError(
                e.Severity == XmlSeverityType.Warning ? ValidateErrorType.Warning : ValidateErrorType.Error,
                e.Exception.Message, e.Exception.LineNumber, e.Exception.LinePosition,
                this.dtdEntity.Length));
        }

        /// <summary>
        /// Does nothing while a schema is cached, so the DTD file is rewritten only when the schema
        /// is rebuilt.
        /// </summary>
        private void LoadDTD()
        {
            this.SetXhtmlSchema(this.UseStrictDTD);
        }

        /// <summary>
        /// The schema is built before the DTD file is written and is given this validator and the
        /// current custom tags.
        /// </summary>
        private void SetXhtmlSchema(bool useStrictDTD)
        {
            if (this.schema != null) return;

            this.schema = new XHTMLSchema(this, this.customTags, useStrictDTD);

            this.LoadDTD(useStrictDTD);
        }

        /// <summary>
        /// Each custom section keeps the text before its BEGIN marker and everything from its END
        /// marker on, so the BEGIN marker and the old section are replaced by the custom text.
        /// Example: "x&lt;!--CUSTOMINLINEBEGIN--&gt;old&lt;!--CUSTOMINLINEEND--&gt;y" becomes "x",
        /// then the inline entity text, then "&lt;!--CUSTOMINLINEEND--&gt;y".
        /// </summary>
        private void LoadDTD(bool useStrictDTD)
        {
            string dtd;
            if (useStrictDTD) dtd = Resources.Resources.c1_xhtml_strict;
            else dtd = Resources.Resources.c1_xhtml_transitional;

            if (customTags.HasTags())
            {
                // Overwrite tag definition
                int begin = dtd.IndexOf("<!--CUSTOMINLINEBEGIN-->");
                int end = dtd.IndexOf("<!--CUSTOMINLINEEND-->");
                dtd =
                    dtd.Substring(0, begin) +
                    customTags.DTDEntityInlineTags +
                    dtd.Substring(end);

                int bbegin = dtd.IndexOf("<!--CUSTOMBLOCKBEGIN-->");
                int bend = dtd.IndexOf("<!--CUSTOMBLOCKEND-->");
                dtd =
                    dtd.Substring(0, bbegin) +
                    customTags.DTDEntityBlockTags +
                    dtd.Substring(bend);

                int cbegin = dtd.IndexOf("<!--CUSTOMCONTAINERBEGIN-->");
                int cend = dtd.IndexOf("<!--CUSTOMCONTAINEREND-->");
                dtd =
                    dtd.Substring(0, cbegin) +
                    customTags.DTDEntityContainerTags +
                    dtd.Substring(cend);

                // Tag definitions are inserted in front of the CUSTOMTAGS marker, which stays in
                // place.
                int tbegin = dtd.IndexOf("<!--CUSTOMTAGS-->");
                dtd =
                    dtd.Substring(0, tbegin) +
                    customTags.DTDTagsDefinition +
                    dtd.Substring(tbegin);
            }

            if (customTags.HasAttributes())
            {
                // Overwrite attributes definition
                int begin = dtd.IndexOf("<!--CUSTOMATTRIBUTESBEGIN-->");
                int end = dtd.IndexOf("<!--CUSTOMATTRIBUTESEND-->");
                dtd =
                    dtd.Substring(0, begin) +
                    customTags.DTDAttributesDefinition +
                    dtd.Substring(end);
            }

            // The file is overwritten, not appended, on each call.
            using (StreamWriter s = new StreamWriter(this.dtdFileName, false))
            {
                s.Write(dtd);
            }
        }

        private bool UseStrictDTD
        {
            get
            {
                // With no editor attached the strict DTD is used.
                return editor == null || editor.XhtmlType == XhtmlType.Strict;
            }
        }

        // Returned error message string. This value is used message box
        // and xhtml pane. if param is true, errors are separated with <br /> tag.
        // (for pane) Otherwise, errors are separated with '\n' (for message box).
        private string GetErrorMessage(bool forPane)
        {
            // Every message is followed by its separator, so the text ends with a trailing br tag
            // or newline.
            StringBuilder buf = new StringBuilder();
            foreach (ValidateError e in this.validateErrors)
            {
                buf.Append(e.Message);
                buf.Append(forPane ? "<br />" : "\n");
            }

            if (!forPane)
            {
                return string.Format("Cannot load or validate XML document because " +
                    "of the following errors: \n{0}\n Press OK to fix errors " +
                    "automatically.", buf.ToString());
            }

            return buf.ToString();
        }

        /// <summary>
        /// Returns the first element child, skipping text, whitespace and comments, or null when
        /// there is none.
        /// </summary>
        private XmlElement GetChildElement(XmlNode xmlNode)
        {
            foreach (XmlNode child in xmlNode)
            {
                if (child is XmlElement)
                {
                    return child as XmlElement;
                }
            }
            return null;
        }

        /// <summary>
        /// Runs in a fixed order: charset, whitespace (unless mode is None), optional empty-inline
        /// removal, empty-paragraph filling, empty-body filling, and script types. Empty inline
        /// tags are removed before paragraphs are filled, so a paragraph emptied by that removal
        /// still gets a non-breaking space.
        /// </summary>
        private void DoPostProcessing(XmlDocument xmlDoc, ConvertExtraWhitespacesMode convertExtraWhitespacesMode,
            bool removeEmptyInlineTags)
        {
            Encoding dummy;
            // With no editor attached, the charset is converted to UTF-8.
            this.CorrectCharset(xmlDoc, this.editor == null || this.editor.ConvertToUTF8, out dummy);

            if (convertExtraWhitespacesMode != ConvertExtraWhitespacesMode.None)
            {
                this.CorrectExtraWhitespaces(xmlDoc.DocumentElement, convertExtraWhitespacesMode);
            }

            bool hasChanges = false;
            if (removeEmptyInlineTags) this.ProcessEmptyInlineTags(xmlDoc.DocumentElement);

            this.ProcessEmptyParagraphTags(xmlDoc.DocumentElement, ref hasChanges);
            this.CheckEmptyBody(xmlDoc);
            this.CorrectScript(xmlDoc.DocumentElement, ref hasChanges);
            // The editor is marked dirty only for changes made by the paragraph or script passes;
            // charset, whitespace and inline-tag changes leave the flag as it was.
            if (hasChanges && this.editor != null) this.editor.SetDirty(true);
        }

        /// <summary>
        /// Each a element with a non-empty target and no rel loses target and gets rel set to "c1"
        /// plus the target. Example: target="_blank" becomes rel="c1_blank".
        /// </summary>
        private void ProcessLinkTargets(XmlDocument xmlDoc)
        {
            XmlElement root = xmlDoc.DocumentElement;
            if (root == null) return;

            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            manager.AddNamespace("xhtml", root.NamespaceURI);

            const string QUERY_LINK = "//xhtml:a[@target]";
            XmlNodeList nodes = root.SelectNodes(QUERY_LINK, manager);
            foreach (XmlNode node in nodes)
            {
                XmlElement elem = node as XmlElement;
                if (elem != null && string.IsNullOrEmpty(elem.GetAttribute("rel")))
                {
                    string value = elem.GetAttribute("target");
                    if (!string.IsNullOrEmpty(value))
                    {
                        elem.RemoveAttribute("target");
                        elem.SetAttribute("rel", "c1" + value);
                    }
                }
            }

            this.ProcessHorzAlign(xmlDoc);
        }
        #endregion

        /// <summary>
        /// The ancestors that can receive an align value moved up from block content.
        /// </summary>
        private static readonly List<string> HorzAlignElements = new List<string>(new string[] { "td", "th" });

        /// <summary>
        /// For each element with an align value that the schema lists as block-level without an
        /// align attribute, the value is copied to the nearest td or th ancestor that has none. The
        /// element's own align is left in place.
        /// </summary>
        private void ProcessHorzAlign(XmlDocument xmlDoc)
        {
            XmlElement root = xmlDoc.DocumentElement;
            if (root == null) return;

            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            manager.AddNamespace("xhtml", root.NamespaceURI);

            const string QUERY_LINK = "//xhtml:*[@align]";
            XmlNodeList nodes = root.SelectNodes(QUERY_LINK, manager);
            foreach (XmlNode node in nodes)
            {
                XmlElement elem = node as XmlElement;
                if (elem != null)
                {
                    XHTMLSchema.Element se = this.GetSchemaElement(elem.Name);
                    if (se != null && se.IsBlockLevelElement() && !se.Attributes.ContainsKey("align"))
                    {
                        string value = elem.GetAttribute("align");
                        if (!string.IsNullOrEmpty(value))
                        {
                            XmlNode p = XmlNodeHelper.GetParentWithName(elem, HorzAlignElements);
                            if (p != null && p is XmlElement && !(p as XmlElement).HasAttribute("align"))
                            {
                                (p as XmlElement).SetAttribute("align", value);
                            }
                        }
                    }
                }
            }//foreach node
        }

        /// <summary>
        /// Completes table structure for every table in the document, in this order: colgroups,
        /// cols, tbody, cell paragraphs. _corrected is set whenever an element is created, a span
        /// removed or a row moved.
        /// </summary>
        internal class TableRequiredTagsFixer
        {
            /// <summary>
            /// The // path finds nested tables too, and each is processed in its own pass.
            /// </summary>
            private const string TableSearch = "//xhtml:table";
            private const string TBodySearch = "xhtml:tbody";
            /// <summary>
            /// Matches tr elements directly under the table or one level down, such as inside
            /// thead, tbody or tfoot.
            /// </summary>
            private const string RowGroupSearch = "*/xhtml:tr | xhtml:tr";
            private const string ColGroupSearch = "xhtml:colgroup";
            private const string ColSearch = "*/xhtml:col | xhtml:col";
            /// <summary>
            /// Matches td and th cells at the same two depths as the row search.
            /// </summary>
            private const string TableCellSearch = "*/xhtml:tr/xhtml:td | xhtml:tr/xhtml:td | */xhtml:tr/xhtml:th | xhtml:tr/xhtml:th";
            private const string TableTag = "table";
            private const string TBodyTag = "tbody";
            private const string ColGroupTag = "colgroup";
            private const string ColTag = "col";
            private const string CellTag = "td";
            private const string HeaderCellTag = "th";
            private const string ParagraphTag = "p";
            private const string SpanAttribute = "span";
            private const string ColSpanAttribute = "colspan";
            private const string RowSpanAttribute = "rowspan";
            private const string WidthAttribute = "width";

            public TableRequiredTagsFixer(XmlDocument document)
            {
                this._document = document;
                this._namespaceManager = new XmlNamespaceManager(this._document.NameTable);
                // The prefix is bound to the document element's namespace, so the document must
                // have a root element.
                this._namespaceManager.AddNamespace("xhtml", this._document.DocumentElement.NamespaceURI);
            }

            public void Execute()
            {
                XmlNodeList tables = this._document.DocumentElement.SelectNodes(
                    TableSearch, this._namespaceManager);
                for (int i = 0; i < tables.Count; i++)
                {
                    this.CheckColGroups(tables[i]);
                    this.CheckCols(tables[i]);
                    this.CheckTBodies(tables[i]);
                    this.CheckGridCells(tables[i]);
                }
            }

            /// <summary>
            /// Returns the first matching td or th, or null for a table without cells.
            /// </summary>
            public XmlNode GetFirstCell(XmlNode table)
            {
                XmlNodeList tableCells = table.SelectNodes(TableCellSearch, this._namespaceManager);
                if (tableCells.Count != 0)
                {
                    return tableCells[0];
                }
                return null;
            }

            public bool IsCorrected
            {
                get { return this._corrected; }
            }

            /// <summary>
            /// Every element made here counts as a correction.
            /// </summary>
            private XmlNode CreateElement(string name)
            {
                this._corrected = true;
                return this._document.CreateElement(name, this._document.DocumentElement.NamespaceURI);
            }

            /// <summary>
            /// A missing, empty, unparsable or out-of-range value returns defaultValue. Example:
            /// "2" gives 2, "50%" gives the default, and "-3" gives -3, which callers clamp with
            /// Math.Max.
            /// </summary>
            private int GetIntAttributeOrDefault(XmlAttributeCollection attributes, string attributeName,
                int defaultValue)
            {
                XmlAttribute attribute = attributes[attributeName];
                int attributeValue = defaultValue;
                if (attribute != null && !string.IsNullOrEmpty(attribute.Value))
                {
                    try { attributeValue = Convert.ToInt32(attribute.Value); }
                    catch { }
                }
                return attributeValue;
            }

            /// <summary>
            /// Changes value of the specified attribute. If the value is not specified,
            /// attribute will be removed.
            /// </summary>
            /// <param name="element"></param>
            /// <param name="attributeName"></param>
            /// <param name="value"></param>
            private void SetAttributeValue(XmlNode element, string attributeName, string value)
            {
                // A null or empty value removes the attribute; otherwise SetNamedItem replaces any
                // existing attribute of that name.
                if (string.IsNullOrEmpty(value))
                {
                    XmlAttribute attribute = element.Attributes[attributeName];
                    if (attribute != null) element.Attributes.Remove(attribute);
                    return;
                }

                XmlAttribute a = element.OwnerDocument.CreateAttribute(attributeName);
                a.Value = value;
                element.Attributes.SetNamedItem(a);
            }

            /// <summary>
            /// Totals each row's columns from colspan, adding a cell's span to the rows its rowspan
            /// covers within the row list. Widths are kept only for colspan 1 cells, at the column
            /// where the cell ends, and the first width wins. Example: row one has colspan 2 then
            /// width 50, and row two has width 20 and two plain cells; the result is 3 with widths
            /// 20, -1 and 50. Without rows the result is -1 and the widths list is empty.
            /// </summary>
            private int GetColumnCount(XmlNode table, out List<int> columnWidths)
            {
                columnWidths = new List<int>();
                XmlNodeList rows = 
                    table.SelectNodes(RowGroupSearch, this._namespaceManager);
                int rowCount = rows.Count;
                List<int> columnCounts = new List<int>(rowCount);
                for (int i = 0; i < rowCount; i++)
                {
                    columnCounts.Add(0);
                }

                for (int i = 0; i < rowCount; i++)
                {
                    XmlNode row = rows[i];
                    for (int cellIx = 0; cellIx < row.ChildNodes.Count; ++cellIx)
                    {
                        XmlNode cell = row.ChildNodes[cellIx];
                        bool isTableCell = string.Compare(cell.Name, CellTag, true) == 0 ||
                            string.Compare(cell.Name, HeaderCellTag, true) == 0;
                        if (isTableCell)
                        {
                            int colSpan = Math.Max(GetIntAttributeOrDefault(cell.Attributes, ColSpanAttribute, 1), 1);

                            int rowSpan = Math.Max(GetIntAttributeOrDefault(cell.Attributes, RowSpanAttribute, 1), 1);
                            for (int rowSpanIx = 0; rowSpanIx < rowSpan; ++rowSpanIx)
                            {
                                // Rowspans reaching past the last row are cut off.
                                if (i + rowSpanIx >= rowCount) break;
                                columnCounts[i + rowSpanIx] += colSpan;
                            }

                            if (colSpan == 1)
                            {
                                // Negative widths are clamped to -1, which means unset.
                                int width = Math.Max(GetIntAttributeOrDefault(cell.Attributes, WidthAttribute, -1), -1);
                                int ci = columnCounts[i];

                                // initialize collumn width array
                                while (columnWidths.Count < ci) columnWidths.Add(-1);

                                // set width if it is not specified
                                int k = ci - 1;
                                if (columnWidths[k] == -1)
                                {
                                    columnWidths[k] = width;
                                }
                            }
                        }
                    }
                }

                int columnCount = -1;
                for (int i = 0; i < rowCount; i++)
                {
                    columnCount = Math.Max(columnCount, columnCounts[i]);
                }

                while (columnWidths.Count < columnCount) columnWidths.Add(-1);
                return columnCount;
            }

            /// <summary>
            /// Pads each direct colgroup with empty col elements until their spans reach the
            /// colgroup span, then removes the span attribute. Example: span 3 with one col gives
            /// three cols. A colgroup with no cols always gets at least one.
            /// </summary>
            private void CheckColGroups(XmlNode table)
            {
                XmlNodeList colGroups = table.SelectNodes(ColGroupSearch, this._namespaceManager);
                for (int i = 0; i < colGroups.Count; i++)
                {
                    int span = Math.Max(this.GetIntAttributeOrDefault(colGroups[i].Attributes,
                        SpanAttribute, 1), 1);
                    int colSpan = 0;
                    XmlNodeList cols = colGroups[i].SelectNodes(ColSearch, this._namespaceManager);
                    int j;
                    for (j = 0; j < cols.Count; j++)
                    {
                        colSpan += Math.Max(this.GetIntAttributeOrDefault(cols[j].Attributes,
                            SpanAttribute, 1), 1);
                    }

                    if (span > colSpan)
                    {
                        for (j = 0; j < span - colSpan; j++)
                        {
                            colGroups[i].AppendChild(this.CreateElement(ColTag));
                        }
                    }

                    XmlAttribute spanAttr = colGroups[i].Attributes[SpanAttribute];
                    if (spanAttr != null)
                    {
                        colGroups[i].Attributes.Remove(spanAttr);
                        this._corrected = true;
                    }
                }
            }

            /// <summary>
            /// Runs after CheckColGroups, so the col list includes any added there. Without cols a
            /// new colgroup is prepended with one col per column, carrying positive widths.
            /// Otherwise spans are summed: the col that reaches the count has its span trimmed, and
            /// later cols with the same parent are removed. A short total gets cols added after the
            /// last one. Example: a count of 3 with spans 2 and 2 trims the second to 1, which
            /// removes its span attribute.
            /// </summary>
            private void CheckCols(XmlNode table)
            {
                XmlNodeList cols = table.SelectNodes(ColSearch, this._namespaceManager);

                // get column count
                List<int> columnWidths;
                int columnCount = this.GetColumnCount(table, out columnWidths);

                // insert/set columns
                if (cols.Count == 0)
                {
                    XmlNode colGroup = table.PrependChild(this.CreateElement(ColGroupTag));
                    for (int i = 0; i < columnCount; ++i)
                    {
                        XmlNode col = this.CreateElement(ColTag);
                        if (columnWidths[i] > 0)
                        {
                            this.SetAttributeValue(col, WidthAttribute, columnWidths[i].ToString());
                        }
                        colGroup.AppendChild(col);
                    }
                    return;
                }

                int columns = 0;
                for (int i = 0; i < cols.Count; ++i)
                {
                    XmlNode col = cols[i];
                    int spanValue = Math.Max(
                        this.GetIntAttributeOrDefault(col.Attributes, SpanAttribute, 1), 1);
                    columns += spanValue;
                    if (columns >= columnCount)
                    {
                        // When columnCount is at least 1, the previous total is below the count
                        // here, so newSpan stays between 1 and the col's span.
                        int newSpan = spanValue - (columns - columnCount);
                        if (newSpan != spanValue)
                        {
                            this.SetAttributeValue(col, SpanAttribute,
                                newSpan == 1 ? "" : newSpan.ToString());
                        }

                        // Every later col that shares a parent with the one that reaches the
                        // count is removed.
                        for (int j = i + 1; j < cols.Count; ++j)
                        {
                            if (cols[j].ParentNode == col.ParentNode)
                                col.ParentNode.RemoveChild(cols[j]);
                        }
                        return;
                    }
                }

                // New cols are all inserted right after the same last col; they are empty, so
                // their order does not matter.
                XmlNode lastCol = cols[cols.Count - 1];
                for (int i = 0; i < columnCount - columns; ++i)
                {
                    lastCol.ParentNode.InsertAfter(this.CreateElement(ColTag), lastCol);
                }
            }

            /// <summary>
            /// Uses the first tbody directly under the table, or appends a new one, so a table with
            /// only thead also gets an empty tbody. Only tr elements directly under the table are
            /// moved.
            /// </summary>
            private void CheckTBodies(XmlNode table)
            {
                XmlNode tbody = table.SelectSingleNode(TBodySearch, this._namespaceManager);
                if (tbody == null)
                {
                    tbody = table.AppendChild(this.CreateElement(TBodyTag));
                }

                // Not recognize below table definition: 
                //  <table>
                //   <tr>...</tr>
                //   <tr>...</tr>
                //
                XmlNodeList rows = table.SelectNodes(RowGroupSearch, this._namespaceManager);
                // Walking backward and prepending keeps the rows' order, placing them ahead of
                // rows already in the tbody. Example: rows A and B become A, B.
                for (int i = rows.Count - 1; i >= 0; i--)
                {
                    if (string.Compare(rows[i].ParentNode.Name, TableTag, true) == 0)
                    {
                        tbody.PrependChild(rows[i]);
                        this._corrected = true;
                    }
                }
            }

            /// <summary>
            /// An empty cell gets a paragraph holding a non-breaking space, and a single text or
            /// whitespace child is wrapped in a paragraph. A single element child is left as is,
            /// and several children go to CheckParagraphs.
            /// </summary>
            private void CheckGridCells(XmlNode table)
            {
                XmlNodeList cells = table.SelectNodes(TableCellSearch, this._namespaceManager);
                foreach (XmlNode cell in cells)
                {
                    if (cell.ChildNodes.Count == 0)
                    {
                        XmlNode paragraph = this.CreateElement(ParagraphTag);
                        paragraph.AppendChild(this._document.CreateTextNode(Common.NBSP));
                        cell.AppendChild(paragraph);
                    }
                    else if (cell.ChildNodes.Count == 1)
                    {
                        XmlNode inline = cell.ChildNodes[0];
                        if (inline.NodeType == XmlNodeType.Text ||
                            inline.NodeType == XmlNodeType.Whitespace ||
                            inline.NodeType == XmlNodeType.SignificantWhitespace)
                        {
                            XmlNode paragraph = this.CreateElement(ParagraphTag);
                            // AppendChild moves the text out of the cell into the new paragraph,
                            // leaving the paragraph as the cell's only child.
                            paragraph.AppendChild(inline);
                            cell.AppendChild(paragraph);
                        }
                    }
                    else
                    {
                        // Structured content
                        this.CheckParagraphs(cell);
                    }
                }
            }

            /// <summary>
            /// Wraps each run of inline nodes in a new paragraph. Whitespace nodes inside a run are
            /// carried along, while whitespace after the last inline stays outside. Example: div,
            /// "a", b, whitespace, ul gives div, p containing "a" and b, whitespace, ul.
            /// </summary>
            private void CheckParagraphs(XmlNode cell)
            {
                XmlNode child = cell.FirstChild;
                while (child != null)
                {
                    if (!this.IsInlineNode(child))
                    {
                        child = child.NextSibling;
                        continue;
                    }

                    // Create paragraph element.
                    XmlNode paragraph = this.CreateElement(ParagraphTag);
                    // The paragraph goes in front of the run, so the move loop below can keep
                    // taking its next sibling.
                    cell.InsertBefore(paragraph, child);

                    // Find all inline content between next block node.
                    XmlNode lastInline = child;
                    child = child.NextSibling;
                    while (child != null)
                    {
                        if (this.IsInlineNode(child))
                        {
                            lastInline = child;
                            child = child.NextSibling;
                        }
                        else if (child.NodeType == XmlNodeType.Whitespace ||
                            child.NodeType == XmlNodeType.SignificantWhitespace)
                        {
                            // Skip whitespaces, they will be moved into paragraph below.
                            child = child.NextSibling;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Move inlines into newly created paragraph.
                    while (paragraph.LastChild != lastInline)
                    {
                        // Each append pulls the paragraph's next sibling inside, until lastInline
                        // becomes its last child.
                        paragraph.AppendChild(paragraph.NextSibling);
                    }

                    // Block node is in the end of above loop, go to next node.
                    child = paragraph.NextSibling;
                }
            }

            /// <summary>
            /// Text nodes and lowercased names from Common.StandardInlineXHTMLElements count as
            /// inline; whitespace-type nodes, comments and custom tags do not.
            /// </summary>
            private bool IsInlineNode(XmlNode node)
            {
                return Common.StandardInlineXHTMLElements.Contains(node.Name.ToLower()) ||
                    node.NodeType == XmlNodeType.Text;
            }

            private XmlNamespaceManager _namespaceManager;
            private XmlDocument _document;
            private bool _corrected;
        }
    }
}
