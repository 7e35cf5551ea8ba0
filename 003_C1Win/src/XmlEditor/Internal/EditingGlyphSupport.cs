/*
 * Builds a table of glyph images for tags and installs it in the browser's editing document, so
 * tags can show images while being edited. Info holds the XML that describes the glyphs and Path
 * the folder holding their image files; changing either one reparses, but a parse happens only
 * once both are set. Switching Active on sends the whole table through IDM_ADDTOGLYPHTABLE and
 * switching it off empties the browser's table, so LoadBrowser must supply the browser first, and
 * parsed changes reach the browser only on activation or Refresh.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using C1.Win.XmlEditor.Internal.HTML;

namespace C1.Win.XmlEditor.Internal
{
    internal class EditingGlyphSupport :IDisposable
    {
        #region ** fields
        private C1WebBrowserBase _editor;
        private string _path;
        /// <summary>
        /// Maps each lower-cased tag name to its open and close entries, concatenated.
        /// </summary>
        private Dictionary<string, string> _glyphTable;
        private string _table_xml;
        private bool _active;

        /// <summary>
        /// Each entry holds the tag name, the image's file URL, and its width and height twice; the
        /// close template differs from the open one only in its third field.
        /// </summary>
        const string glypOpenTemplate = @"%%{0}^^%%file:///{1}^^%%0^^%%3^^%%0^^%%4^^%%{2}^^%%{3}^^%%{2}^^%%{3}^^**";

        const string glypCloseTemplate = @"%%{0}^^%%file:///{1}^^%%1^^%%3^^%%0^^%%4^^%%{2}^^%%{3}^^%%{2}^^%%{3}^^**";
        #endregion

        public EditingGlyphSupport()
        {
            _editor = null;
            _glyphTable = new Dictionary<string, string>();
        }

        public string Info
        {
            get { return _table_xml; }
            set
            {
                if (_table_xml != value)
                {
                    _table_xml = value;
                    ParseInfo();
                }
            }
        }

        /// <summary>
        /// Empties the browser's table and sends it again, so a reparsed table takes effect.
        /// </summary>
        public void Refresh()
        {
            if (Active)
            {
                Active = false;
                Active = true;
            }
        }

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    if (value)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (string imagesPair in _glyphTable.Values)
                        {
                            sb.Append(imagesPair);
                        }

                        Common.ExecuteCommand(_editor.Document, MSHTML_COMMAND_IDS.IDM_ADDTOGLYPHTABLE, sb.ToString());
                    }
                    else
                    {
                        Common.ExecuteCommand(_editor.Document, MSHTML_COMMAND_IDS.IDM_EMPTYGLYPHTABLE);
                    }
                    _active = value;
                }
            }
        }

        public string Path
        {
            get { return _path; }
            set
            {
                if (_path != value)
                {
                    _path = value;
                    ParseInfo();
                }
            }
        }

        internal void LoadBrowser(C1WebBrowserBase browser)
        {
            _editor = browser;
            Refresh();
        }

        /// <summary>
        /// The table is cleared only after the XML loads, so malformed XML keeps the previous
        /// entries. Any exception is swallowed; a repeated tag name makes Dictionary.Add throw,
        /// which ends parsing with the glyphs read so far.
        /// </summary>
        private void ParseInfo()
        {
            if (string.IsNullOrEmpty(_table_xml) || string.IsNullOrEmpty(_path))
                return;
            //parse data
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(_table_xml);
                _glyphTable.Clear();

                XmlNodeList glyphList = doc.SelectNodes("//glyph");
                for (int i = 0; i < glyphList.Count; i++)
                {
                    XmlElement tag = glyphList[i]["tag-name"];
                    if (tag == null || string.IsNullOrEmpty(tag.Name))
                        continue;

                    string tagName = tag.InnerText.ToLower(), images = string.Empty;
                    XmlElement openElement = glyphList[i]["open-tag-image"],
                                closeElement = glyphList[i]["close-tag-image"];

                    if (openElement != null)
                    {
                        // Image files are relative to Path; a missing file drops that half, and a
                        // tag with neither image gets no entry.
                        string path = System.IO.Path.Combine(_path, openElement.InnerText);
                        if (File.Exists(path))
                        {
                            Size sz = GetSize(path); //set size
                            images += string.Format(glypOpenTemplate, tagName, path, sz.Width, sz.Height);
                        }
                    }
                    if (closeElement != null)
                    {
                        string path = System.IO.Path.Combine(_path, closeElement.InnerText);
                        if (File.Exists(path))
                        {
                            Size sz = GetSize(path); //set size
                            images += string.Format(glypCloseTemplate, tagName, path, sz.Width, sz.Height);
                        }
                    }
                    if (!string.IsNullOrEmpty(images))
                        _glyphTable.Add(tag.InnerText.ToLower(), images);
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads the image only to read its pixel size and disposes of it at once; a missing file
        /// gives a size of 0 by 0.
        /// </summary>
        private Size GetSize(string path)
        {
            Size sz;
            if (File.Exists(path))
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
                    sz = image.Size;
            }
            else
                return new Size(0,0);

            return sz;
        }

        public void Dispose()
        {
         
        }
    }
}
