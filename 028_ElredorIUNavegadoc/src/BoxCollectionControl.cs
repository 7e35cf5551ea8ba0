/*
 * Shows a list of "box" elements from an XML document as grid rows, each with an optional base64
 * image and a translated name, and reports the chosen box through the ChangeBoxSelected event.
 * SetBoxes builds the rows and stores each box element in its row's UserData.
 * SetCompanyPeriodDocumentCounters then adds counter text and a style to those rows, matching
 * counters by the box's subtype attribute. Selection comes from the grid's SelChange, from
 * SetValue (by subtype) or from SelectBox (by id), and SelectRow raises the event only when the
 * box id changes. Hovering a row rebuilds a tooltip from its document_counter child. SetBoxes must
 * run before the other public methods, because they all search the rows it creates.
 */
using System;
using System.Xml.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;

using C1.Win.C1FlexGrid;
using System.Collections;
using System.Drawing;


using Elredor.Common;
using System.Windows.Forms.VisualStyles;

namespace Elredor.IUNavegadoc {
    using Multilenguaje = Elredor.Multilenguaje.Multilenguaje;
    /// <summary>
    /// Description of UC_OpcionesImpresion.
    /// </summary>
    public partial class BoxCollectionControl : Elredor.Common.Controls.CollapsablePanel {
        public BoxCollectionControl () {
            InitializeComponent();
            _currentSelection = null;
            _currentCounters = null;
            // The SelChange handler is detached and reattached inside SetBoxes, so rebuilding the
            // rows does not raise selection events.
            _flexControl.SelChange += OnFlexControlSelChange;
            _flexControl.SelectionMode = SelectionModeEnum.Row;
            _flexControl.FocusRect = FocusRectEnum.None;
            _flexControl.HighLight = HighLightEnum.Always;
            _flexControl.AllowEditing = false;
            _flexControl.Styles["Normal"].BackColor = System.Drawing.Color.FromArgb(255, 255, 186, 16);
            // "SelectedRow" keeps the default look and is the style for ordinary rows.
            // "NoCountersRow" is the same style in bold, and SetCompanyPeriodDocumentCounters
            // chooses between the two.
            _flexControl.Styles.Add("SelectedRow");
            CellStyle customStyle = _flexControl.Styles.Add("NoCountersRow");
            customStyle.Font = new System.Drawing.Font(_flexControl.Font, System.Drawing.FontStyle.Bold);
            _flexControl.MouseMove += OnFlexControlMouseMove;
            // Maps a cell value in column 0 to the Image stored under that key, so a row shows its
            // picture by holding the box id as the cell value.
            _imageCache = new System.Collections.Hashtable();
            // Image column
            Column imageColumn = _flexControl.Cols[0];
            imageColumn.Width = 45;
            imageColumn.ImageAlign = ImageAlignEnum.CenterCenter;
            // With ImageAndText false, column 0 shows only the mapped image and never the key
            // text.
            imageColumn.ImageAndText = false;
            imageColumn.ImageMap = _imageCache;
            imageColumn.Visible = true;
            _toolTip = new System.Windows.Forms.ToolTip();
            this.SetTitle(string.Empty);
        }
        #region atributtes
        /// <summary>
        /// A copy of the selected box element holding only its attributes. SelectRow creates it and
        /// GetCurrentSelection returns it.
        /// </summary>
        private XElement _currentSelection;
        /// <summary>
        /// The grid row last passed to SelectRow. SelectRow compares its id with the incoming row's
        /// id to decide whether the selection really changed.
        /// </summary>
        private Row _currentBox;
        /// <summary>
        /// Maps box ids to Images decoded by AddImage. ClearImageMap disposes these images before
        /// each rebuild.
        /// </summary>
        private System.Collections.Hashtable _imageCache;
        /// <summary>
        /// The last element passed to SetCompanyPeriodDocumentCounters.
        /// </summary>
        private XElement _currentCounters;
        private System.Windows.Forms.ToolTip _toolTip;

        public event EventHandler ChangeBoxSelected;
        #endregion

        #region methods
        
        /// <summary>
        /// Clears the current selection
        /// </summary>
        public void ClearSelection() {
            // Row -1 removes the grid's highlight. _currentBox is reset as well, so the next
            // SelectRow call for any row with an id raises ChangeBoxSelected. This method raises
            // no event itself.
            _flexControl.Select(-1, 0);
            _currentSelection = null;
            _currentBox = null;
        }
        
        /// <summary>
        /// Sets a list of pairs doc type-document counter in this control
        /// </summary>
        /// <param name="document_counters">XML element with a xml document, some assigned/unassigned counters</param>
        public void SetCompanyPeriodDocumentCounters(XElement document_counters) {
            // A null argument leaves every row, the stored counters and the tooltip untouched.
            if (document_counters != null) {
                _currentCounters = document_counters;
                #region set tooltip
                if (_toolTip != null) {
                    // The tooltip is dropped because its cached text may describe old counters.
                    // UpdateTooltip builds a new one on the next hover, since a null tooltip gives
                    // no previous element to compare with.
                    _toolTip.Dispose();
                    _toolTip = null;
                }
                #endregion
                foreach (Row row in _flexControl.Rows) {
                    XElement element = row.UserData as XElement;
                    if (element != null) {
                        XAttribute nameAttribute = element.Attribute("name");
                        XAttribute subtypeAttribute = element.Attribute("subtype");
                        string strCounter = string.Empty;
                        // Counters are matched to a row by its subtype attribute. If several
                        // counters share a subtype, only the first is used.
                        XElement counter = document_counters.XPathSelectElement(string.Format("counter[@id_documentsubtype='{0}']", subtypeAttribute.Value));
                        XElement prev = element.Element("document_counter");
                        if (prev != null) {
                            // Any document_counter child left from an earlier call is emptied and
                            // detached before the new counter is attached.
                            prev.RemoveAll();
                            prev.Remove();
                        }
                        bool noCounters = false;

                        if (counter != null) {
                            // The counter already belongs to document_counters, so LINQ to XML
                            // adds a copy to the row's box element instead of moving it.
                            element.Add(counter);
                            #region Readable counter number
                            XElement number = counter.Element("format");
                            if (number != null) {
                                strCounter = number.Value;

                                System.Xml.Linq.XElement counterlastnumber = counter.Element("counterlastnumber");
                                if (counterlastnumber != null)
                                {
                                    strCounter = strCounter + counterlastnumber.Value;
                                    // The row is flagged for the bold style when the last-number
                                    // text is anything other than the largest DateTime date
                                    // written as dd/MM/yyyy.
                                    noCounters = (counterlastnumber.Value.Trim() != DateTime.MaxValue.Date.ToString("dd/MM/yyyy"));
                                }
                            }
                            System.Xml.Linq.XElement counterstartdate = counter.Element("counterstartdate");
                            if (counterstartdate != null) {
                                if (!string.IsNullOrEmpty(strCounter)) {
                                    strCounter = strCounter + " - ";
                                } else {
                                    strCounter = "";
                                }
                                // The closing parenthesis is added here, and the opening one comes
                                // from the format in the row text. For example, format "F", last
                                // number "12" and start date "S" give strCounter "F12 - S)", so
                                // the row reads "Name (F12 - S)".
                                strCounter = strCounter + counterstartdate.Value + ")";
                                if (!noCounters) {
                                    noCounters = (counterstartdate.Value.Trim() != DateTime.MaxValue.Date.ToString("dd/MM/yyyy"));
                                }
                            } else {
                                // Without a start date, format "F" and last number "12" give
                                // "F12)". If the counter has neither format nor start date,
                                // strCounter becomes just ")" and the row reads "Name ()".
                                strCounter = strCounter + ")";
                            }
                            #endregion
                        } else {
                            // With no matching counter the row shows only its translated name and
                            // keeps the ordinary style.
                            strCounter = string.Empty;
                        }
                        if (string.IsNullOrEmpty(strCounter)) {
                            row[1] = Multilenguaje.GetString(nameAttribute.Value);
                        } else {
                            row[1] = string.Format("{0} ({1}", Multilenguaje.GetString(nameAttribute.Value), strCounter);
                        }
                        if (noCounters) {
                            // Rows whose counter has a last number or start date that differs from
                            // the largest DateTime date are shown in bold.
                            row.Style = _flexControl.Styles["NoCountersRow"];
                        } else {
                            row.Style = _flexControl.Styles["SelectedRow"];
                        }
                    }
                }
            }
        }

        public void SetBoxes(XElement boxes) {
            // Clearing the rows first means a null argument leaves an empty grid, but the title
            // from the previous call stays.
            _flexControl.Rows.Count = 0;
            _flexControl.SelChange -= OnFlexControlSelChange;
            // Releases the images of the previous box list before new ones are decoded into the
            // same cache.
            ClearImageMap();
            if (boxes != null) {
                XAttribute titleAttribute = boxes.Attribute("title");
                string title = (titleAttribute != null ? Multilenguaje.GetString(titleAttribute.Value) : String.Empty);
                SetTitle(title);
                foreach (XElement box in boxes.Elements("box")) {
                    // A row is added for every box. When name or id is missing, the row stays
                    // blank and has no UserData, so every search and selection method skips it.
                    Row row = _flexControl.Rows.Add();
                    XAttribute nameAttribute = box.Attribute("name");
                    XAttribute idAttribute = box.Attribute("id");
                    if (nameAttribute != null && idAttribute != null) {
                        XElement image_element = box.Element("image");
                        // The image is stored under the box id, not the subtype, and the row's
                        // image cell holds that id.
                        AddImage(image_element, idAttribute.Value, row);
                        row[1] = Multilenguaje.GetString(nameAttribute.Value);
                        row.Style = _flexControl.Styles["SelectedRow"];
                        row.UserData = box;
                    }
                }
            }
            _flexControl.SelChange += OnFlexControlSelChange;
        }

        /// <summary>
        /// Retorna el comando Render seleccionado
        /// </summary>
        /// <returns></returns>
        public XElement GetCurrentSelection() {
            // Returns the attribute-only copy made by SelectRow, or null before any selection and
            // after ClearSelection.
            return _currentSelection;
        }

        /// <summary>
        /// Selects the render item from the group with that subtype
        /// </summary>
        /// <param name="value">XML element with the render item and subtype</param>
        /// <returns>True if the subtype is in this list</returns>
        public bool SetValue(XElement value) {
            bool retval = false;
            if(value != null && value.Attribute("subtype") != null) {
                string subtype = value.Attribute("subtype").Value;
                int rowIndex = 0;
                foreach (Row row in _flexControl.Rows ) {
                    // Rows without UserData are skipped. The others must carry a "subtype" attribute.
                    XElement element = row.UserData as XElement;
                    if (element == null) {
                        continue;
                    }
                    // Rows are searched in grid order, and the first box whose subtype matches
                    // wins.
                    string itemSubtype = element.Attribute("subtype").Value;
                    if( itemSubtype == subtype ) {
                        rowIndex = row.Index;
                        retval = true;
                        break;
                    }
                }
                if( retval ) {
                    // SelectRow is called directly, so the box is reported even if the grid raises
                    // no SelChange. If it does raise one, the repeated SelectRow call sees the
                    // same id and raises nothing more.
                    _flexControl.Select(rowIndex, 0, true);
                    SelectRow(_flexControl.Rows[rowIndex]);
                }
            }
            if (!retval) {
                // A missing value, a missing subtype or no matching row all fall back to the first
                // row. In every case the method returns true, even when the grid is empty.
                SelectFirstRow();
                retval = true;//Always in this case
            }
            return retval;
        }
        #endregion
        #region private methods
        private bool ClearImageMap() {
            foreach (object obj in _imageCache.Values) {
                Image img = obj as Image;
                if (img != null) {
                    // The images are disposed before the map is cleared, so any cell still showing
                    // one of them must be removed first, as SetBoxes does by resetting the row
                    // count.
                    img.Dispose();
                }
            }
            _imageCache.Clear();
            return true;
        }
        private bool AddImage(XElement size_element, string subtype, Row row) {
            bool retval = false;
            try
            {
                if (size_element != null && size_element.Value.Length > 0)
                {

                    // Invalid base64, an unreadable image or an id already in the cache all throw.
                    // The catch below then leaves the image cell empty.
                    byte[] imageBytes = Convert.FromBase64String(size_element.Value);

                    // The stream is kept open, not disposed, after Image.FromStream reads from it.
                    System.IO.MemoryStream logo_stream = new System.IO.MemoryStream(imageBytes);
                    _imageCache.Add(subtype, Image.FromStream(logo_stream));

                    row[0] = subtype;
                    retval = true;
                }
            }
            catch
            {
                //Don't care. Maybe the image is invalid
                retval = false;
                row[0] = String.Empty;
            }
            return retval;
        }

        private string GetCounterInfo(XElement element) {
            XAttribute nameAttribute = element.Attribute("name");
            // The tooltip starts with the raw name attribute, not its translation.
            string retVal = nameAttribute.Value;
            XElement documentCounter = element.XPathSelectElement("document_counter");
            if (documentCounter != null) {
                XElement range = documentCounter.Element("format");
                if (range != null) {
                    // Each piece of text comes from a localized format string filled with the
                    // counter's values. The last-number part is added only when a format element
                    // exists.
                    retVal += string.Format(Multilenguaje.GetString("IUNavegadoc.CollectionBoxControl.QCombo"), range.Value);
                    XElement numberCounter = documentCounter.Element("counterlastnumber");
                    if (numberCounter != null) {
                        retVal += string.Format(Multilenguaje.GetString("IUNavegadoc.CollectionBoxControl.Current"), numberCounter.Value);
                    }
                }
                XElement fromCounter = documentCounter.Element("counterstartdate");
                if (fromCounter != null) {
                    if (range != null) {
                        retVal += string.Format(
                            Multilenguaje.GetString("IUNavegadoc.CollectionBoxControl.FromTo"),
                            fromCounter.Value,
                            Multilenguaje.GetString("IUNavegadoc.CollectionBoxControl.Present"));
                    } else {
                        retVal += string.Format(
                            Multilenguaje.GetString("IUNavegadoc.CollectionBoxControl.From"),
                            fromCounter.Value,
                            Multilenguaje.GetString("IUNavegadoc.CollectionBoxControl.Present"));
                    }
                } else {
                    // Without a start date, only a closing parenthesis is added after the format
                    // text.
                    retVal += ")";
                }
            }
            return retVal;
        }

        private void UpdateTooltip(XElement element) {
            string toolTipText = string.Empty;
            if (element != null) {
                XElement lastObject = _toolTip != null ? _toolTip.Tag as XElement : null;
                // The tooltip is rebuilt only when the mouse moves to a different box element than
                // the one stored in its Tag. Moving within the same row keeps the current tooltip.
                if ((lastObject == null) || (element != lastObject)) {
                    toolTipText = GetCounterInfo(element);
                    if (string.IsNullOrEmpty(toolTipText)) {
                        _toolTip.Hide(_flexControl);
                        if (_toolTip != null) {
                            _toolTip.Dispose();
                        }
                    } else {
                        if (_toolTip != null) {
                            _toolTip.Dispose();
                        }
                        // A new ToolTip is created on every change, with a one-second delay. Its
                        // Tag records which element it describes.
                        _toolTip = new System.Windows.Forms.ToolTip();
                        _toolTip.InitialDelay = 1000;
                        _toolTip.SetToolTip(_flexControl, toolTipText);
                        _toolTip.Tag = element;
                    }
                }
            }
        }

        private void SelectFirstRow() {
            if (_flexControl.Rows.Count > 0) {
                // Does nothing on an empty grid, so the current selection and _currentBox stay as
                // they were.
                _flexControl.Select(0, 0, true);
                SelectRow(_flexControl.Rows[0]);
            }
        }

        private void SelectRow(Row row) {
            String lastName = String.Empty;
            String currentName = string.Empty;
            if (_currentBox != null && _currentBox.UserData != null) {
                XElement el = _currentBox.UserData as XElement;
                lastName = (el != null && el.Attribute("id") != null ? el.Attribute("id").Value : string.Empty);
            }
            if (row != null && row.UserData != null) {
                XElement el = row.UserData as XElement;
                currentName = (el != null && el.Attribute("id") != null ? el.Attribute("id").Value : string.Empty);
            }
            // The event fires only when the id changes. For example, moving from box "A" to
            // another row with id "A" raises nothing, and neither does moving between two rows
            // without ids.
            if (lastName != currentName && row != null && row.UserData is XElement) {
                _currentBox = row;
                _currentSelection = new XElement((XElement)_currentBox.UserData);
                // The copy keeps the attributes but drops all child nodes, so listeners never
                // receive the image or the attached counter, and changes to the copy do not reach
                // the row's element.
                _currentSelection.ReplaceNodes();
                ChangeBoxSelectedEventArgs e = new ChangeBoxSelectedEventArgs();
                e.current_selection = _currentSelection;
                OnChangeBoxSelected(e);
            }
        }

        #endregion protected methods

        #region events
        public virtual void OnChangeBoxSelected(ChangeBoxSelectedEventArgs e) {
            if (ChangeBoxSelected != null) {
                // The sender is this control, and the argument carries the same element that
                // GetCurrentSelection returns.
                ChangeBoxSelected(this, e);
            }
        }

        private void OnFlexControlSelChange(object sender, EventArgs e) {
            // RowSel is checked against the row range because the grid can report -1 when nothing
            // is selected.
            if (_flexControl.RowSel >= 0 && _flexControl.RowSel < _flexControl.Rows.Count) {
                Row row = _flexControl.Rows[_flexControl.RowSel];
                SelectRow(row);
            }
        }

        private void OnFlexControlMouseMove(object sender, MouseEventArgs e) {
            // MouseRow is -1 when the pointer is not over a row, and then the tooltip is left as
            // it is.
            int row = _flexControl.MouseRow;
            if (row >= 0) {
                Row rw = _flexControl.Rows[row];
                if (rw != null) {
                    XElement userData = (rw.UserData as XElement);
                    if (userData != null) {
                        UpdateTooltip(userData);
                        return;
                    }
                }
            }
        }
        #endregion

        #region public methods
        public bool SelectBox( string idBox ) {
            int index = 0;
            if (string.IsNullOrEmpty(idBox)) {
                // An empty or null id selects nothing and still returns true. Every other path
                // returns true as well, whether or not a box matched.
                return true;
            }
            foreach (Row row in _flexControl.Rows) {
                // Rows without an XElement or an "id" attribute never match.
                XElement el = row.UserData as XElement;
                XAttribute att = el != null ? el.Attribute("id") : null;

                if (att != null && att.Value.ToString() == idBox) {
                    // Only the grid's RowSel is set, and SelectRow is not called here. The loop
                    // stops at the first row whose id matches.
                    row.Grid.RowSel = index;
                    break;
                }

                index++;
            }

            return true;
        }
        #endregion
    }
}
