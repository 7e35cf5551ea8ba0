/*
 * Keeps the recognised data of one scanned document as an XML tree with a fields section
 * (optionally grouped into Row elements), an ocrfields section and an imageinf section. Three
 * in-memory indexes mirror that tree: a list of every FieldInfo built, a map from index name
 * (field name plus row) to field, and a map from zone rectangle to field. Load or LoadEmpty must
 * run first; it parses the XML and walks both sections with AdjustNodeWithRowX, which turns each
 * element into a FieldInfo through InternalAddField. Later calls such as AddField, UpdateFieldPair
 * and ChangeImageFeatures change the XML and the indexes together.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security;
using System.Xml;
using System.Collections.Generic;

namespace Elredor.ContamaticaUtils
{
    public class SemanticRegionCollection
    {
        /// <summary>
        /// Several members are alternate names; FindField maps them through m_FieldAliases to the
        /// name stored in the data.
        /// </summary>
        public enum InvoiceFields
        {
            InvoiceDate,
            InvoiceNumber,
            InvoiceDescription,
            InvoiceNumRefNumber,
            NetAmount,
            VatRate,
            VatAmount,
            RecRate,
            RecAmount, //Rivalsa y entrata
            DiscountRate,
            DiscountAmount,
            TotalAmount,
            InvoiceVendorName,
            InvoiceVendorVATID,
            InvoiceRecipientName,
            InvoiceRecipientVATID,
            InvoiceElredorType,
            InvoiceSerial,
            NUM_IN_EDOC,
            VATIDInvoiceParty,
            VATIDReceiptParty,
            VATIdVendor,
            VendorName,
            VendorVATID,
            RecipientName,
            RecipientVATID,
            Retention
        }

        /// <summary>
        /// Holds every field built, including plain-text ones missing from both maps;
        /// ScaleFieldCoordinates rebuilds the rectangle map from it.
        /// </summary>
        List<FieldInfo> m_Index_Fields = null;
        /// <summary>
        /// Keyed by FieldInfo.GetIndexFieldName; holds only Invoice and Validation fields, and the
        /// first field with a given name wins.
        /// </summary>
        Dictionary<string, FieldInfo> m_Index_Name2Field = null;
        /// <summary>
        /// The first field with a given rectangle wins; a plain-text field gets in only when its
        /// zone touches no rectangle already present.
        /// </summary>
        Dictionary<Rectangle, FieldInfo> m_Index_Rect2Field = null;
        XmlDocument m_dom = null;

        /// <summary>
        /// Leaves m_dom null, so the XML properties return null and AddField returns null until
        /// Load or LoadEmpty runs.
        /// </summary>
        public SemanticRegionCollection()
        {
            m_Index_Name2Field = new Dictionary<string, FieldInfo>();
            m_Index_Rect2Field = new Dictionary<Rectangle, FieldInfo>();
            m_Index_Fields = new List<FieldInfo>();
        }

        public SemanticRegionCollection(Stream xml_data)
        {
            m_Index_Name2Field = new Dictionary<string, FieldInfo>();
            m_Index_Rect2Field = new Dictionary<Rectangle, FieldInfo>();
            m_Index_Fields = new List<FieldInfo>();
            Load(xml_data);
        }

        public XmlDocument DomData
        {
            get
            {
                return m_dom;
            }
        }

        /// <summary>
        /// Returns null as well when the loaded document has no imagedata/fields element.
        /// </summary>
        public XmlNode IndexFields
        {
            get
            {
                if (m_dom == null)
                    return null;

                return m_dom.SelectSingleNode("imagedata/fields");
            }
        }

        public XmlNode OcrFields
        {
            get
            {
                if (m_dom == null)
                    return null;

                return m_dom.SelectSingleNode("imagedata/ocrfields");
            }
        }

        public XmlNode ImageInf
        {
            get
            {
                if (m_dom == null)
                    return null;

                return m_dom.SelectSingleNode("imagedata/imageinf");
            }
        }

        /// <summary>
        /// These collections are live views of the maps, so they change as fields are added or
        /// renamed.
        /// </summary>
        public Dictionary<string, FieldInfo>.KeyCollection Names
        {
            get
            {
                return m_Index_Name2Field.Keys;
            }
        }

        public Dictionary<Rectangle, FieldInfo>.KeyCollection Regions
        {
            get
            {
                return m_Index_Rect2Field.Keys;
            }
        }

        /// <summary>
        /// Lists only fields that have a rectangle entry, not every field in m_Index_Fields.
        /// </summary>
        public Dictionary<Rectangle, FieldInfo>.ValueCollection Fields
        {
            get
            {
                return m_Index_Rect2Field.Values;
            }
        }

        /// <summary>
        /// field_name may carry a row number, which GetRealFieldName splits off. An existing field
        /// with that name and row gets the escaped value in Value, OcrValue and ValidatorValue and
        /// takes the new zone. Otherwise a new Field element with confidence 100 is built, indexed
        /// as a Validation field and placed under its row. field_value must not be null, because
        /// ToString is called on it.
        /// </summary>
        public FieldInfo AddField(string field_name, object field_value, Rectangle zone)
        {
            FieldInfo field = null;

            XmlNode node_fields = IndexFields;
            if (node_fields != null)
            {
                string name = string.Empty;
                int row_num = 0;
                FieldInfo.GetRealFieldName(field_name, out name, out row_num);

                FieldInfo finfo = FindByName(name, row_num);
                if (finfo != null)
                {
                    field = finfo;
                    finfo.Value = finfo.OcrValue = finfo.ValidatorValue = SecurityElement.Escape(field_value.ToString());
                    finfo.setZone(zone);
                }
                else
                {
                    XmlNode node = DomData.CreateNode(XmlNodeType.Element, "Field", node_fields.NamespaceURI);
                    // The value is escaped so characters such as < or & cannot break the InnerXml;
                    // the name is inserted as is and must be valid element text.
                    string sXML = string.Format("<Name>{0}</Name><Value>{1}</Value><OcrValue>{1}</OcrValue><ValidatorValue>{1}</ValidatorValue><Confidence>{2}</Confidence><Zone>{3}</Zone>",
                                                                            name,
                                                                            SecurityElement.Escape(field_value.ToString()),
                                                                            100,
                                                                            FieldInfo.Rectangle2String(zone));
                    node.InnerXml = sXML;
                    // The field is indexed before its node is attached, because GetOrCreateRow
                    // needs the row number stored in the FieldInfo.
                    field = InternalAddField(node, row_num, FieldInfo.FieldSource.Validation);

                    XmlNode node_data = GetOrCreateRow(field);
                    node_data.AppendChild(node);
                }
            }

            return field;
        }

        /// <summary>
        /// Exact lookup on the index name; returns null when no field has it.
        /// </summary>
        public FieldInfo FindByName(string field_name)
        {
            FieldInfo finfo = null;
            m_Index_Name2Field.TryGetValue(field_name, out finfo);
            return finfo;
        }

        // Names the callers give to fields that the recognised data holds under another name.
        private static readonly Dictionary<InvoiceFields, InvoiceFields> m_FieldAliases = new Dictionary<InvoiceFields, InvoiceFields>
        {
            { InvoiceFields.VATIDInvoiceParty, InvoiceFields.InvoiceVendorVATID },
            { InvoiceFields.VATIDReceiptParty, InvoiceFields.InvoiceRecipientVATID },
            { InvoiceFields.VATIdVendor, InvoiceFields.InvoiceVendorVATID },
            { InvoiceFields.VendorVATID, InvoiceFields.InvoiceVendorVATID },
            { InvoiceFields.VendorName, InvoiceFields.InvoiceVendorName },
            { InvoiceFields.RecipientVATID, InvoiceFields.InvoiceRecipientVATID },
            { InvoiceFields.RecipientName, InvoiceFields.InvoiceRecipientName },
            { InvoiceFields.Retention, InvoiceFields.DiscountAmount }
        };

        /// <summary>
        /// Example: VendorVATID maps to "InvoiceVendorVATID" and Retention to "DiscountAmount",
        /// while NetAmount, which has no alias, stays "NetAmount".
        /// </summary>
        private static string GetFieldName(InvoiceFields field)
        {
            InvoiceFields real_field;
            return (m_FieldAliases.TryGetValue(field, out real_field) ? real_field : field).ToString();
        }

        public FieldInfo FindField(InvoiceFields field)
        {
            return FindByName(GetFieldName(field));
        }

        public FieldInfo FindByName(string field_name, int row)
        {
            string name = FieldInfo.GetIndexFieldName(field_name, row);
            return FindByName(name);
        }

        public FieldInfo FindField(InvoiceFields field, int row)
        {
            return FindByName(GetFieldName(field), row);
        }

        /// <summary>
        /// Scans the rectangle map in full, so overlapping zones all match; plain-text fields left
        /// out of that map are never found, and no match gives an empty list.
        /// </summary>
        public List<FieldInfo> FindByPoint(Point point)
        {
            List<FieldInfo> fields = new List<FieldInfo>();

            foreach (FieldInfo field in m_Index_Rect2Field.Values)
            {
                if (field.Zone.Contains(point))
                {
                    fields.Add(field);
                }
            }

            return fields;
        }

        /// <summary>
        /// A null stream still clears everything and returns false, leaving an empty document with
        /// no sections.
        /// </summary>
        public bool Load(Stream xml_data)
        {
            bool loaded = false;

            Clear();

            if (xml_data != null)
            {
                loaded = internalLoad(xml_data);
            }

            return loaded;
        }

        /// <summary>
        /// Loads a template with the three empty sections so that the properties return nodes and
        /// AddField can add fields.
        /// </summary>
        public bool LoadEmpty()
        {
            string template_dom = "<imagedata><fields></fields><ocrfields></ocrfields><imageinf></imageinf></imagedata>";
            MemoryStream data = new MemoryStream();
            StreamHelper.AppendStringToStream(data, template_dom);
            data.Seek(0, SeekOrigin.Begin);

            bool ret = Load(data);

            data.Close();
            data.Dispose();

            return ret;
        }

        /// <summary>
        /// group_name is an XPath relative to the fields node; for example "Row" counts the row
        /// groups. Returns 0 when nothing is loaded.
        /// </summary>
        public int GetGroupCount(string group_name)
        {
            int count = 0;
            if (IndexFields != null)
            {
                XmlNodeList fields = IndexFields.SelectNodes(group_name);
                count = fields.Count;
            }

            return count;
        }

        /// <summary>
        /// Always returns true; a new XmlDocument replaces the old one, so nodes handed out earlier
        /// no longer belong to this collection.
        /// </summary>
        public bool Clear()
        {
            m_Index_Name2Field.Clear();
            m_Index_Rect2Field.Clear();
            m_Index_Fields.Clear();

            if (m_dom != null)
                m_dom.RemoveAll();

            m_dom = new XmlDocument();

            return true;
        }

        /// <summary>
        /// Change the image features and all the fields properties related
        /// </summary>
        /// <param name="newWidth">The new image width</param>
        /// <param name="newHeight">The new image height</param>
        /// <param name="newVerticalResolution">The new image vertical DPI</param>
        /// <param name="newHorizontalResolution">The new image horizaontal DPI</param>
        /// <returns></returns>
        public bool ChangeImageFeatures(int newWidth, int newHeight, int newVerticalResolution, int newHorizontalResolution)
        {
            int oldWidth = 0, oldHeight = 0;
            //Il DPI orizzontale ha importanza per il calcolo delle percentuali orizzontali q
            //Quello verticale ha importanza per il calcolo delle percentuali verticali.
            //Siccome la nostra elaborazione si basa su immagini quadrate, mette pi conto il minore tra i due, anche perch  non  detto che corrisponda all'orientazione dell'elaborazione
            //Prendo il maggiore tra i due!
            int tempNewDpi = Math.Max(newVerticalResolution, newHorizontalResolution);

            // imageinf must contain Width, Height and Rect elements; a missing one makes this
            // method throw.
            XmlNode nodeWidth = this.ImageInf.SelectSingleNode("Width");
            int.TryParse(nodeWidth.InnerText, out oldWidth);

            XmlNode nodeHeight = this.ImageInf.SelectSingleNode("Height");
            int.TryParse(nodeHeight.InnerText, out oldHeight);

            XmlNode nodeRect = this.ImageInf.SelectSingleNode("Rect");
            Rectangle temp = FieldInfo.String2Rectangle(nodeRect.InnerText);

            // Only the width sets the scale. Example: a Rect 1000 wide and newWidth 2480 give
            // 2.48, which is also applied to every Y and height.
            float ratio = (float)newWidth / temp.Width;

            float newRatio = ratio;
            ScaleFieldCoordinates(newRatio);
            
            // Both the Width and the Height element receive the larger of the two resolutions.
            nodeWidth.InnerText = tempNewDpi.ToString();
            nodeHeight.InnerText = tempNewDpi.ToString();
            temp.Width = newWidth;
            temp.Height = newHeight;
            nodeRect.InnerText = FieldInfo.Rectangle2String(temp);

            return true;
        }

        /// <summary>
        /// Writes nothing when m_dom is null, which happens only after the default constructor.
        /// </summary>
        public void SaveXml(Stream xml_stream)
        {
            if (m_dom != null)
                m_dom.Save(xml_stream);
        }

        /// <summary>
        /// Drops the field from the name map, renames it to unknown in row 0 and detaches its node.
        /// A field that is not a Validation field and has a zone moves into ocrfields as plain
        /// text; any other field's node leaves the document while the FieldInfo stays in the list.
        /// All values are then reset to the OCR value.
        /// </summary>
        public void ReindexFieldAsUnknown(FieldInfo field)
        {
            string old_name = field.GetIndexFieldName();

            m_Index_Name2Field.Remove(old_name);

            field.setName("unknown", 0, false);
            XmlNode node = field.getXmlNode();
            if (node != null)
                node.ParentNode.RemoveChild(node);

            if (field.Source != FieldInfo.FieldSource.Validation && field.Zone != Rectangle.Empty)
            {
                field.setSource(FieldInfo.FieldSource.Plain_text);
                OcrFields.AppendChild(node);
            }

            field.Value = field.ValidatorValue = field.OcrValue;
        }

        /// <summary>
        /// A field already holding the target name and row is demoted to unknown first; this frees
        /// the key that ReorderFieldAsInvoice adds. The field's old name is removed for the same
        /// reason. Always returns true.
        /// </summary>
        internal bool UpdateFieldPair(FieldInfo field, string name, int row_num)
        {
            string search_name = FieldInfo.GetIndexFieldName(name, row_num);
            if (m_Index_Name2Field.ContainsKey(search_name))
            {
                FieldInfo old_field = m_Index_Name2Field[search_name];

                ReindexFieldAsUnknown(old_field);
            }

            string field_name = field.GetIndexFieldName();
            if (m_Index_Name2Field.ContainsKey(field_name))
            {
                m_Index_Name2Field.Remove(field_name);
            }

            // Imposta il nome del campo
            field.setName(name, row_num, false);
            ReorderFieldAsInvoice(field);

            return true;
        }

        /// <summary>
        /// The int casts drop fractions, e.g. X 101 with factor 0.5 becomes 50. The map is rebuilt
        /// from every field in the list, and the first field wins on equal rectangles.
        /// </summary>
        private void ScaleFieldCoordinates(float factor)
        {
            m_Index_Rect2Field.Clear();

            foreach (FieldInfo field in m_Index_Fields)
            {
                Rectangle rect = field.Zone;

                rect.X = (int)((rect.X * factor));
                rect.Y = (int)((rect.Y * factor));
                rect.Width = (int)((rect.Width * factor));
                rect.Height = (int)((rect.Height * factor));

                field.setZone(rect);

                if (!m_Index_Rect2Field.ContainsKey(rect))
                {
                    m_Index_Rect2Field.Add(rect, field);
                }
            }
        }

        /// <summary>
        /// Row 0 means the fields node itself; row n means the n-th direct Row child, and missing
        /// rows are appended first. Example: with one Row present and row 3 asked for, two rows are
        /// created and the last one is returned.
        /// </summary>
        private XmlNode GetOrCreateRow(FieldInfo field)
        {
            XmlNode ret = null;
            int row = field.RowNum;
            if (row == 0)
                ret = IndexFields;
            else
            {
                XmlNodeList rows = IndexFields.SelectNodes("Row");
                int count = rows.Count;
                if (count < row)
                {
                    for (; count < row; count++)
                    {
                        XmlNode nd = m_dom.CreateNode(XmlNodeType.Element, "Row", IndexFields.NamespaceURI);
                        IndexFields.AppendChild(nd);

                        ret = nd;
                    }
                }
                else
                {
                    ret = rows[row - 1];
                }
            }

            return ret;
        }

        /// <summary>
        /// Moves the node under its row and marks the field as Invoice. Add throws if the name is
        /// already indexed, so callers must free that key first.
        /// </summary>
        private void ReorderFieldAsInvoice(FieldInfo field)
        {
            XmlNode nodo_da_spostare = field.getXmlNode();
            nodo_da_spostare.ParentNode.RemoveChild(nodo_da_spostare);

            XmlNode target = GetOrCreateRow(field);
            target.AppendChild(nodo_da_spostare);

            field.setSource(FieldInfo.FieldSource.Invoice); // Fix bug sulla Type mantenuta in memoria.
            string name = field.GetIndexFieldName();
            m_Index_Name2Field.Add(name, field);
        }

        /// <summary>
        /// Walks the tree recursively and gives each element its row number. "data" resets the
        /// shared counter to 0 before and after its contents, and each "field" raises it by one.
        /// Each Row child gets a count kept locally for this node, so the first Row is 1 and the
        /// second is 2. Any other element becomes a field with the current count. Loaded through
        /// internalLoad, a Field directly under fields gets row -1, the start value.
        /// </summary>
        private void AdjustNodeWithRowX(XmlNode node, ref int row_num, FieldInfo.FieldSource source)
        {
            int newRowNum = 0;
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "data":
                        row_num = 0;
                        AdjustNodeWithRowX(child, ref row_num, source);
                        row_num = 0;
                        break;
                    case "field":
                        row_num++;
                        AdjustNodeWithRowX(child, ref row_num, source);
                        break;
                    case "Row":
                        newRowNum++;
                        AdjustNodeWithRowX(child, ref newRowNum, source);
                        break;
                    default:
                        InternalAddField(child, row_num, source);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the FieldInfo, fills the maps by source and always links the field back to this
        /// collection and appends it to the list.
        /// </summary>
        private FieldInfo InternalAddField(XmlNode node, int row, FieldInfo.FieldSource source)
        {
            FieldInfo field = new FieldInfo(node, source, row);
            string name = field.GetIndexFieldName();

            if (field.Source == FieldInfo.FieldSource.Invoice || field.Source == FieldInfo.FieldSource.Validation)
            {
                if (!m_Index_Name2Field.ContainsKey(name))
                    m_Index_Name2Field.Add(name, field);

                if (!field.Zone.IsEmpty)
                {
                    if (!m_Index_Rect2Field.ContainsKey(field.Zone))
                        m_Index_Rect2Field.Add(field.Zone, field);
                }
            }
            else if (field.Source == FieldInfo.FieldSource.Plain_text)
            {
                // Because fields are loaded before ocrfields, recognised fields claim their
                // regions first and overlapping OCR text stays out of the rectangle map.
                bool found = true;
                foreach (Rectangle rect in this.Regions)
                {
                    if (rect.IntersectsWith(field.Zone) || rect == field.Zone)
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                    m_Index_Rect2Field.Add(field.Zone, field);
            }

            field.SemanticRegions = this;
            m_Index_Fields.Add(field);
            return field;
        }

        private bool internalLoad(Stream stream)
        {
            if (m_dom != null)
                m_dom = null;

            bool ret = false;

            m_dom = new XmlDocument();
            // A null resolver stops the loader from fetching external resources referenced by the
            // XML.
            m_dom.XmlResolver = null;
            try
            {
                // A stream that cannot seek or is empty yields false without parsing; a parse
                // error yields false too, leaving the maps empty.
                if (stream.CanSeek)
                {
                    if (stream.Length > 0)
                    {
                        m_dom.Load(stream);
                        ret = true;
                    }
                }
            }
            catch
            {
                ret = false;
            }

            if (ret)
            {
                XmlNode node = IndexFields; // data, row, field 
                int row_num = -1;
                // Runs outside the try, so a document lacking the fields or ocrfields element
                // throws here. The same row counter carries over into the ocrfields walk.
                AdjustNodeWithRowX(node, ref row_num, FieldInfo.FieldSource.Invoice);

                XmlNode nodeplain = OcrFields; // data, row, field 
                AdjustNodeWithRowX(nodeplain, ref row_num, FieldInfo.FieldSource.Plain_text);
            }

            return ret;
        }
    }
}
