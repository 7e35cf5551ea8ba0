/*
 * A Windows Forms control that shows a list of document XML elements as thumbnails of their first
 * pages, the pages of one active document in a second strip, and the selected page at full size.
 * Selecting a document thumbnail calls ShowDocument, which rebuilds the page strip and selects the
 * first page. Selecting a page thumbnail loads its image through the IDocumentImagesBR given to
 * SetIDocumentImagesBR. AddDocument, RefreshDocument and DeleteDocuments keep the document list
 * and the document strip in step, matching documents by guid. The page view owns its current image
 * and disposes it when it is replaced.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;

namespace Elredor.Controls
{
    /// <summary>
    /// Document and page navigator: a strip with one thumbnail per document (its first page), a
    /// strip with the pages of the active document and the selected page at full size. The images
    /// come from the business rule set with SetIDocumentImagesBR.
    /// </summary>
    public class xVisor : UserControl
    {
        private readonly Button selectAllButton = new Button();
        private readonly xContenedorThumbs documentsPanel = new xContenedorThumbs();
        private readonly Splitter documentsSplitter = new Splitter();
        private readonly xContenedorThumbs pagesPanel = new xContenedorThumbs();
        private readonly Splitter pagesSplitter = new Splitter();
        private readonly PictureBox pageView = new PictureBox();
        /// <summary>
        /// Kept parallel to the thumbnails in documentsPanel. Documents exposes this list itself,
        /// while GetAllDocuments returns a copy.
        /// </summary>
        private readonly List<XElement> documents = new List<XElement>();
        private IDocumentImagesBR document_images_br;
        /// <summary>
        /// Null when no document is shown.
        /// </summary>
        private XElement active_document;

        public event EventHandler<SelectDocumentChangeEventArgs> DocumentSelectionChange;
        public event EventHandler<ReloadDocumentdEventArgs> DocumentReloadNeeded;

        public xVisor()
        {
            pageView.Dock = DockStyle.Fill;
            pageView.SizeMode = PictureBoxSizeMode.Zoom;
            pagesSplitter.Dock = DockStyle.Top;
            pagesPanel.Dock = DockStyle.Top;
            pagesPanel.Height = 140;
            documentsSplitter.Dock = DockStyle.Top;
            documentsPanel.Dock = DockStyle.Top;
            documentsPanel.Height = 140;
            selectAllButton.Dock = DockStyle.Top;
            selectAllButton.Text = "Select all";
            selectAllButton.Visible = false;
            // Selects every thumbnail in the documents strip only; the page strip is not affected.
            selectAllButton.Click += delegate { documentsPanel.SelectAll(); };
            // Docked controls are laid out from the last added: button, documents, pages, then the page view fills the rest.
            Controls.Add(pageView);
            Controls.Add(pagesSplitter);
            Controls.Add(pagesPanel);
            Controls.Add(documentsSplitter);
            Controls.Add(documentsPanel);
            Controls.Add(selectAllButton);
            documentsPanel.ThumbSelectionChange += OnDocumentThumbSelectionChange;
            pagesPanel.ThumbSelectionChange += OnPageThumbSelectionChange;
        }

        #region Properties

        public List<XElement> Documents
        {
            get { return documents; }
        }

        /// <summary>The document whose pages are shown; setting null empties the page strip and view.</summary>
        public XElement ActiveDocument
        {
            get { return active_document; }
            set { ShowDocument(value); }
        }

        public bool DocumentsPanelVisible
        {
            get { return documentsPanel.Visible; }
            // The splitter is hidden together with the strip, so no bare splitter bar remains.
            set { documentsPanel.Visible = value; documentsSplitter.Visible = value; }
        }

        public bool SelectAllButtonVisible
        {
            get { return selectAllButton.Visible; }
            set { selectAllButton.Visible = value; }
        }

        public int eDocSplitterHeight
        {
            get { return documentsPanel.Height; }
            set { documentsPanel.Height = value; }
        }

        public int pagesSplitterHeight
        {
            get { return pagesPanel.Height; }
            set { pagesPanel.Height = value; }
        }

        #endregion

        public void SetIDocumentImagesBR(IDocumentImagesBR document_images_br)
        {
            this.document_images_br = document_images_br;
            // One source feeds both strips and ShowPage. Until it is set, ShowPage shows the
            // placeholder image.
            documentsPanel.SetIDocumentImagesBR(document_images_br);
            pagesPanel.SetIDocumentImagesBR(document_images_br);
        }

        /// <summary>Shows the documents and activates the one with guid_selected.</summary>
        public void PaintDocuments(List<XElement> document_list, string guid_selected)
        {
            // Clean runs first, so repeated calls do not duplicate documents. A guid with no match
            // leaves no document active.
            Clean();
            foreach (XElement document in document_list)
                AddDocument(document);
            SelectDocument(guid_selected);
        }

        public void AddDocument(XElement document)
        {
            documents.Add(document);
            // Page number 1 is the first page. A document without one gets the placeholder
            // thumbnail.
            XElement first_page = DocumentWraper.GetPage(document, 1);
            if (first_page != null)
                documentsPanel.AddThumb(first_page, document);
            else
                documentsPanel.AddThumb(ResourceAccessor.PageWithoutImage);
        }

        /// <summary>Puts the new version of a document (same guid) in place of the one shown.</summary>
        public void RefreshDocument(XElement document)
        {
            string guid = DocumentWraper.GetGuid(document);
            // Only a document already in the list is replaced; an unknown guid is ignored.
            int index = documents.FindIndex(d => DocumentWraper.GetGuid(d) == guid);
            if (index < 0)
                return;
            documents[index] = document;
            xThumb thumb = documentsPanel.Thumbnails.FirstOrDefault(t => t.xdocument != null && DocumentWraper.GetGuid(t.xdocument) == guid);
            XElement first_page = DocumentWraper.GetPage(document, 1);
            // A new version without a first page keeps the old thumbnail image.
            if (thumb != null && first_page != null)
                thumb.SetImage(first_page, document);
            // Compared by guid rather than by reference, because the new version is a different
            // element. It is shown again so its pages are rebuilt.
            if (active_document != null && DocumentWraper.GetGuid(active_document) == guid)
                ShowDocument(document);
        }

        /// <summary>Selects and activates the document with the guid, as a click on its thumbnail does.</summary>
        public void SelectDocument(string guid_document)
        {
            // Takes the first thumbnail whose document has this guid; when none matches, the
            // selection stays unchanged.
            xThumb thumb = documentsPanel.Thumbnails.FirstOrDefault(t => t.xdocument != null && DocumentWraper.GetGuid(t.xdocument) == guid_document);
            if (thumb != null)
                documentsPanel.SelectPage(thumb.xpage);
        }

        public void DeleteDocuments(List<string> guid_documents)
        {
            foreach (string guid in guid_documents)
            {
                // Unknown guids are skipped, and only the first document with each guid is
                // removed.
                XElement document = documents.FirstOrDefault(d => DocumentWraper.GetGuid(d) == guid);
                if (document == null)
                    continue;
                documents.Remove(document);
                // ToList snapshots the matching thumbnails so removing them does not disturb the
                // enumeration. They are matched by reference to the removed element.
                foreach (xThumb thumb in documentsPanel.Thumbnails.Where(t => t.xdocument == document).ToList())
                    documentsPanel.RemoveThumb(thumb.xpage);
                // Removing the shown document also empties the page strip and the page view.
                if (active_document == document)
                    ShowDocument(null);
            }
        }

        public void DeleteDocuments(List<XElement> document_list)
        {
            DeleteDocuments(document_list.Select(d => DocumentWraper.GetGuid(d)).ToList());
        }

        public void DeleteSelectedDocuments()
        {
            DeleteDocuments(GetSelectedDocuments());
        }

        /// <summary>Removes every document.</summary>
        public void Clean()
        {
            documentsPanel.Clear();
            documents.Clear();
            ShowDocument(null);
        }

        /// <summary>Empties the page strip and the page view; the documents stay.</summary>
        public new void Clear()
        {
            ShowDocument(null);
        }

        public List<XElement> GetAllDocuments()
        {
            return new List<XElement>(documents);
        }

        public List<XElement> GetSelectedDocuments()
        {
            return documentsPanel.SelectedThumbnails.Where(t => t.xdocument != null).Select(t => t.xdocument).ToList();
        }

        /// <summary>The guids of the selected documents.</summary>
        public List<string> GetActiveGUIDDocumentList()
        {
            return GetSelectedDocuments().Select(d => DocumentWraper.GetGuid(d)).ToList();
        }

        private void OnDocumentThumbSelectionChange(object sender, SelectDocumentChangeEventArgs e)
        {
            // The document is shown only when it is among the selected thumbnails, so a
            // deselection does not activate it. The event is passed on to the host in either case.
            if (e.document != null && documentsPanel.SelectedThumbnails.Any(t => t.xdocument == e.document))
                ShowDocument(e.document);
            EventHandler<SelectDocumentChangeEventArgs> handler = DocumentSelectionChange;
            if (handler != null)
                handler(this, e);
        }

        private void OnPageThumbSelectionChange(object sender, SelectDocumentChangeEventArgs e)
        {
            // The event arguments are not used. The last clicked page is shown only while it is
            // still selected.
            xThumb thumb = pagesPanel.LastClickedThumb;
            if (thumb != null && pagesPanel.SelectedThumbnails.Contains(thumb))
                ShowPage(thumb.xdocument, thumb.xpage);
        }

        /// <summary>
        /// Shows the pages of the document and its first page. A document whose pages are still
        /// being imported asks its host to load it again.
        /// </summary>
        private void ShowDocument(XElement document)
        {
            active_document = document;
            // The strip and the view are cleared before the null check, so ShowDocument(null)
            // leaves both empty.
            pagesPanel.Clear();
            SetPageImage(null);
            if (document == null)
                return;
            XElement pages = DocumentWraper.GetAllPages(document);
            if (pages != null)
                foreach (XElement page in pages.Elements(DocumentWraper.XN_PAGE))
                    pagesPanel.AddThumb(page, document);
            XElement first_page = DocumentWraper.GetPage(document, 1);
            if (first_page != null)
                pagesPanel.SelectPage(first_page);
            // The reload request comes after the pages are shown, so the host receives the partial
            // document and may answer with RefreshDocument.
            if (DocumentWraper.GetImportState(document) == DocumentEnums.ImportState.PendingPageProcessing)
            {
                EventHandler<ReloadDocumentdEventArgs> handler = DocumentReloadNeeded;
                if (handler != null)
                    handler(this, new ReloadDocumentdEventArgs { guid_document = DocumentWraper.GetGuid(document), document = document });
            }
        }

        private void ShowPage(XElement document, XElement page)
        {
            Image image = null;
            if (document_images_br != null && document != null && page != null)
            {
                Stream stream = document_images_br.GetDocumentImage(DocumentWraper.GetGuid(document), DocumentPageWrapper.GetGuid(page));
                if (stream != null)
                {
                    // The image is copied into a Bitmap because an image loaded from a stream
                    // needs that stream kept open, and the stream is disposed here.
                    using (stream)
                    using (Image loaded = Image.FromStream(stream))
                        image = new Bitmap(loaded);
                }
            }
            // No image source, no document, no page or no stream all lead to the placeholder.
            SetPageImage(image ?? ResourceAccessor.PageWithoutImage);
        }

        private void SetPageImage(Image image)
        {
            // The previous image is disposed only after the view holds the new one, so the
            // PictureBox never holds a disposed image.
            Image previous = pageView.Image;
            pageView.Image = image;
            if (previous != null)
                previous.Dispose();
        }
    }
}
