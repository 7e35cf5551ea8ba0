using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Linq;
using System.IO;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.Controls
{
    /// <summary>
    /// Clase utilizada para el contengo de las thumb imagenes de cada página en el visualizador PDF.
    /// </summary>
    public class xContenedorThumbs : FlowLayoutPanel, IDisposable
    {
        /// <summary>
        /// Called after every click-driven selection change and after SelectAll, always with zeros
        /// for both page arguments; LastClickedThumb is passed as sender and may be null.
        /// </summary>
        public ClickEvent_Handler ClickHandlerContenedor;
        private IDocumentImagesBR document_images_br;

        /// <summary>
        /// Double buffering and user painting are turned on before any thumbnail is added, so the
        /// strip repaints without flicker as thumbnails flow left to right and wrap.
        /// </summary>
        public xContenedorThumbs():base()
        {
            this.InitializeComponent();
            this.document_images_br = null;

            this.SuspendLayout();
            this.AutoScroll = true;

            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            this.BackColor = System.Drawing.Color.FromArgb(234, 241, 250);

            this.FlowDirection = FlowDirection.LeftToRight;
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WrapContents = true;
            this.ResumeLayout(false);

            // Both lists are created here and their setters are private, so callers may change
            // their contents but never replace them.
            this.Thumbnails = new List<xThumb>();
            this.SelectedThumbnails = new List<xThumb>();
        }

        #region Elements

        private xThumb lastClickedThumb;
        public xThumb LastClickedThumb
        {
            get
            {
                return lastClickedThumb;
            }
            private set
            {
                lastClickedThumb = value;
            }
        }

        private List<xThumb> thumbnails;
        public List<xThumb> Thumbnails
        {
            get
            {
                return thumbnails;
            }
            private set
            {
                thumbnails = value;
            }
        }

        private List<xThumb> selectedThumbnails;
        public List<xThumb> SelectedThumbnails
        {
            get
            {
                return selectedThumbnails;
            }
            private set
            {
                selectedThumbnails = value;
            }
        }

        #endregion

        #region Public Methods

        public void SetIDocumentImagesBR( IDocumentImagesBR document_images_br) {
            this.document_images_br = document_images_br;
        }

        /// <summary>
        /// Agrega una thumb del documento seleccionado continuo de sus pagina
        /// </summary>
        /// <param name="xPage"></param>
        /// <param name="xDocument"></param>
        public bool AddThumb(XElement xPage, XElement xDocument)
        {
            // Crea la generación del thumb destro de el contenedor
            xThumb thumb = new xThumb();
            thumb.SetIDocumentImagesBR(this.document_images_br);
            thumb.SetImage(xPage, xDocument);
            // Always returns true; the thumbnail is added at the end of the strip, so its control
            // index equals its page index.
            this.AddThumbToControl(thumb);
            return true;
        }

        /// <summary>
        /// Agrega una thumb del documento seleccionado continuo de sus pagina
        /// </summary>
        /// <param name="image"></param>
        public bool AddThumb(Image image)
        {
            // Crea la generación del thumb destro de el contenedor
            xThumb thumb = new xThumb();
            thumb.SetImage(image);
            this.AddThumbToControl(thumb);
            return true;
        }

        /// <summary>
        /// Controls and Thumbnails receive the thumbnail in the same order, which keeps control
        /// indexes and list indexes aligned for page numbers.
        /// </summary>
        private void AddThumbToControl(xThumb thumb)
        {
            this.Controls.Add(thumb);
            this.Thumbnails.Add(thumb);
            this.SetClickHandler(thumb);
            this.Invalidate();
        }

        /// <summary>
        /// Remueve una página de el documento seleccionado continuo de sus pagina
        /// </summary>
        /// <param name="xPage"></param>
        public bool RemoveThumb(XElement xPage)
        {
            // Every thumbnail whose page guid matches is removed. Removing shifts the list left,
            // so the element right after a removed one is skipped by the rising index.
            for (int i = 0; i < Thumbnails.Count; i++)
            {
                if (DocumentPageWrapper.GetGuid(xPage) == Thumbnails[i].GetPageID())
                {
                    this.RemoveThumb(Thumbnails[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// Remueve los documentos seleccionados de el documento seleccionado continuo de sus pagina
        /// </summary>
        public bool RemoveSelectedThumbs()
        {
            // The 1-based page number of the last clicked thumbnail is taken before removal;
            // afterwards the page just before it is selected, or the first page if none is before
            // it.
            int selectedIndex = this.GetSelectedPageNumber(LastClickedThumb);
            // Walks backwards because RemoveThumb also takes each thumbnail out of
            // SelectedThumbnails.
            for (int i = SelectedThumbnails.Count - 1; i >= 0; i--)
            {
                RemoveThumb(SelectedThumbnails[i]);
            }
            SetLastClikedThumb(selectedIndex);
            return true;
        }

        /// <summary>
        /// Remueve todas las miniaturas del contenedor
        /// </summary>
        public bool RemoveAllThumbs()
        {
            // Both lists are cleared first, so RemoveThumb only detaches each control; the
            // thumbnails are not disposed.
            lock (Thumbnails)
            {
                this.SetLastClikedThumb(null);
                // Quita control y lo limpia
                Thumbnails.Clear();
                SelectedThumbnails.Clear();
                for (int i = this.Controls.Count - 1; i >= 0; i--)
                {
                    // Assumes every child control is an xThumb; any other control would throw
                    // InvalidCastException here.
                    RemoveThumb((xThumb)this.Controls[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Remueve una miniatura del contenedor
        /// </summary>
        /// <param name="thumb"></param>
        private void RemoveThumb(xThumb thumb)
        {
            // A thumbnail that is no longer a child is ignored, so a repeated removal does
            // nothing.
            if (this.Controls.IndexOf(thumb) == -1)
                return;

            this.Controls.Remove(thumb);
            this.Invalidate();
            this.Thumbnails.Remove(thumb);
            this.SelectedThumbnails.Remove(thumb);
        }

        /// <summary>
        /// Selecciona la miniatura anterior
        /// </summary>
        public void MovePreviousPage()
        {
            // With nothing selected this does nothing. Otherwise it starts from the most recently
            // selected thumbnail and wraps from the first page to the last.
            if (SelectedThumbnails.Count > 0)
            {
                xThumb newSelected;
                xThumb selectedthumb = SelectedThumbnails[SelectedThumbnails.Count - 1];
                int position = Thumbnails.IndexOf(selectedthumb);
                this.UnselectAllThumbs();
                if (position - 1 >= 0)
                {
                    newSelected = Thumbnails[position - 1];
                }
                else
                {
                    newSelected = Thumbnails[Thumbnails.Count - 1];
                }
                // Goes through the same path as a user click, so the host is notified; a held
                // Shift or Ctrl key still changes the result.
                this.ClickHandler(newSelected, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Selecciona la miniatura siguiente
        /// </summary>
        public void MoveNextPage()
        {
            // Mirror of MovePreviousPage; from the last page it wraps to the first.
            if (SelectedThumbnails.Count > 0)
            {
                xThumb newSelected;
                xThumb itemtomove = SelectedThumbnails[SelectedThumbnails.Count - 1];
                int position = Thumbnails.IndexOf(itemtomove);
                this.UnselectAllThumbs();

                if (position + 1 < Thumbnails.Count)
                {
                    newSelected = Thumbnails[position + 1];
                }
                else
                {
                    newSelected = Thumbnails[0];
                }
                this.ClickHandler(newSelected, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Metodo che seleziona visualmente un documento di pagina mediante ID
        /// </summary>
        /// <param name="xPage"></param>
        public void SelectPage(XElement xPage)
        {
            // Only the first matching thumbnail gets the simulated click; a page with no thumbnail
            // leaves the selection unchanged.
            String id = DocumentPageWrapper.GetGuid(xPage);
            foreach (xThumb item in Thumbnails)
            {
                if (DocumentPageWrapper.GetGuid(item.xpage) == id)
                {
                    this.ClickHandler(item, EventArgs.Empty);
                    break;
                }
            }
        }

        /// <summary>
        /// Unlike RemoveAllThumbs, this also disposes every thumbnail and trims both lists. No
        /// selection event is raised.
        /// </summary>
        public void Clear()
        {
            this.Controls.Clear();
            foreach (xThumb thumb in this.Thumbnails)
            {
                thumb.Dispose();
            }
            SetLastClikedThumb(null);
            this.Thumbnails.Clear();
            this.Thumbnails.TrimExcess();
            this.SelectedThumbnails.Clear();
            this.SelectedThumbnails.TrimExcess();
        }

        /// <summary>
        /// Gets and return al numero de la página seleccionada.
        /// </summary>
        /// <returns></returns>
        public int GetSelectedPageNumber()
        {
            // 1-based page number; 0 when no thumbnail was clicked, because IndexOf returns -1.
            return (Controls.IndexOf(this.LastClickedThumb)) + 1;
        }

        /// <summary>
        /// Gets and returns the total number of pages existing in the visualizer.
        /// </summary>
        /// <returns></returns>
        public int GetTotalPageNumber()
        {
            // Counts child controls, which matches the thumbnail count as long as only thumbnails
            // are added.
            return Controls.Count;
        }

        #endregion

        #region Métodos para la selección de thumbnails

        /// <summary>
        /// Selecciona todas las miniaturas
        /// </summary>
        public void SelectAll()
        {
            // Each thumbnail not yet selected raises ThumbSelectionChange once. The last page
            // becomes the anchor for later Shift clicks.
            foreach (xThumb item in Thumbnails)
            {
                SelectItem(item);
            }
            if (this.Thumbnails.Count > 0)
            {
                this.SetLastClikedThumb(this.Thumbnails[this.Thumbnails.Count - 1]);
            }
            if (this.ClickHandlerContenedor != null)
            {
                ClickHandlerContenedor(LastClickedThumb, 0, 0);
            }
        }

        /// <summary>
        /// Registra el manejador de eventos del click para cada thumbnail
        /// </summary>
        /// <param name="pThumb"></param>
        private void SetClickHandler(xThumb pThumb)
        {
            pThumb.ClickHandler += new EventHandler(this.ClickHandler);
        }

        /// <summary>
        /// Manejador de eventos para los clics en los thumbnails
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClickHandler(Object sender, EventArgs e)
        {
            xThumb clickedThumb = (xThumb)sender;
            bool OralAltroMouse = false;
            if (e != null)
            {
                if (e is MouseEventArgs)
                {
                    // A right click selects the thumbnail but never toggles it off, so a context
                    // action works on the current selection.
                    OralAltroMouse = ((MouseEventArgs)e).Button == MouseButtons.Right; // vero se è stato premuto il tasto destro
                }
            }

            // Si se presiona la tecla SHIFT
            if (Control.ModifierKeys == Keys.Shift)
            {
                // Without an anchor, Shift acts like a Ctrl click on the clicked thumbnail.
                if (LastClickedThumb != null)
                {
                    foreach (xThumb itemCompare in this.Thumbnails)
                    {
                        // Adds the thumbnails strictly between the anchor and the clicked one; the
                        // two ends are handled on their own.
                        if (thumbConstraint(clickedThumb, LastClickedThumb, itemCompare))
                        {
                            SelectItem(itemCompare);
                        }
                    }
                }
            }
            else
            // Si no se presiona CONTROL o SHIFT, se desseleccionan todas las miniaturas
            if ((Control.ModifierKeys != Keys.Shift) && (Control.ModifierKeys != Keys.Control) && (OralAltroMouse != true))
            {
                this.UnselectAllThumbs();
            }

            // Si el elemento no está no está seleccionado se seleciona, sino se desselecciona
            if (!this.SelectedThumbnails.Contains(clickedThumb))
            {
                this.SelectItem(clickedThumb);
            }
            else if (OralAltroMouse!=true){
                this.UnselectItem(clickedThumb);
            }

            // Registra el ultimo thumb seleccionado
            this.SetLastClikedThumb(clickedThumb);

            if (this.ClickHandlerContenedor != null)
            {
                ClickHandlerContenedor(LastClickedThumb, 0, 0);
            }
        }

        /// <summary>
        /// The border is redrawn on every call, but the event fires only when the thumbnail newly
        /// joins the selection.
        /// </summary>
        private void SelectItem(xThumb thumbnail)
        {
            thumbnail.SetSelected();
            if (!this.SelectedThumbnails.Contains(thumbnail))
            {
                this.SelectedThumbnails.Add(thumbnail);

                SelectDocumentChangeEventArgs args = new SelectDocumentChangeEventArgs();
                args.document = thumbnail.xdocument;

                this.OnThumbSelectionChange(args);
            }
        }

        /// <summary>
        /// The event fires even when the thumbnail was not selected.
        /// </summary>
        private void UnselectItem(xThumb thumbnail)
        {
            thumbnail.SetUnselected();
            this.SelectedThumbnails.Remove(thumbnail);

            SelectDocumentChangeEventArgs args = new SelectDocumentChangeEventArgs();
            args.document = thumbnail.xdocument;

            this.OnThumbSelectionChange(args);
        }

        private delegate void ThumbAction();

        /// <summary>
        /// Desseleciona todas las miniaturas
        /// </summary>
        private void UnselectAllThumbs()
        {
            if (this.InvokeRequired)
            {
                ThumbAction deleg = new ThumbAction(this.UnselectAllThumbs);
                this.Invoke(deleg);
            }
            else
            {
                try
                {
                    foreach (xThumb item in this.Thumbnails)
                    {
                        item.SetUnselected();
                    }
                    this.SelectedThumbnails.Clear();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Indica si la miniatura c está entre las miniaturas a y b.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool thumbConstraint(xThumb a, xThumb b, xThumb c)
        {
            if (IsThumbBeforeTheOther(a, b))
            {
                return IsThumbBeforeTheOther(c, b) && IsThumbBeforeTheOther(a, c);
            }
            else
            {
                return IsThumbBeforeTheOther(b, c) && IsThumbBeforeTheOther(c, a);
            }
        }

        /// <summary>
        /// Indica si el primer Thumb está después que el otro en la lista
        /// </summary>
        /// <param name="thumb1"></param>
        /// <param name="thumb2"></param>
        /// <returns></returns>
        private bool IsThumbBeforeTheOther(xThumb thumb1,  xThumb thumb2 )
        {
            return Thumbnails.IndexOf(thumb1) > Thumbnails.IndexOf(thumb2);
        }

        /// <summary>
        /// Same 1-based numbering as the public overload, for any thumbnail.
        /// </summary>
        private int GetSelectedPageNumber(xThumb thumbnail) 
        {
            return Controls.IndexOf(thumbnail) + 1;
        }

        /// <summary>
        /// index is the 1-based page number of the old anchor. Example: index 5 selects
        /// Controls[3], the page before it; index 1 or 2 selects Controls[0].
        /// </summary>
        private void SetLastClikedThumb(int index)
        {
            // Selecciona otra thum de la lista
            int newSelectedIndex = 0 ;
            // The upper check stays true after a removal; the lower check keeps the first page
            // from going below zero.
            if (Thumbnails.Count >= index -1 && (index -1) > 0)
            {
                newSelectedIndex = index - 2;
            }
            if (Thumbnails.Count > 0)
            {
                // The pick is by control index, so it relies on Controls and Thumbnails staying in
                // the same order.
                xThumb newSelected = (xThumb)Controls[newSelectedIndex];
                SelectItem(newSelected);
                this.SetLastClikedThumb(newSelected);
            }
            else {
                this.SetLastClikedThumb(null);
            }
        }

        private void SetLastClikedThumb(xThumb thumbnailSelected)
        {
            this.LastClickedThumb = thumbnailSelected;
        }

        #endregion Métodos para la visualizacón de thumbnails

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region misc code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        #region Events Controls

        /// <summary>
        /// The ThumbSelectionChange event handler.
        /// </summary>
        public event EventHandler<SelectDocumentChangeEventArgs> ThumbSelectionChange;

        /// <summary>
        /// Metodo para arrojar el evento ThumbSelectionChange.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnThumbSelectionChange(SelectDocumentChangeEventArgs e)
        {
            // The delegate is copied first, so a handler removed on another thread cannot make the
            // invocation null after the check.
            EventHandler<SelectDocumentChangeEventArgs> handler = this.ThumbSelectionChange;

            if (handler != null) handler(this, e);
        }
        #endregion

        #region Image_Edition
        /// <summary>
        /// Rota las páginas seleccionadas.
        /// </summary>
        /// <param name="tipoRotar"></param>
        public void RotateSelectedPages(IDocumentImagesBR document_images_br, System.Drawing.RotateFlipType tipoRotar)
        {
            foreach (xThumb thumb in this.SelectedThumbnails)
            {
                RotatePage(document_images_br, thumb, tipoRotar);
            }
        }

        /// <summary>
        /// Rota la página mostrada en los thumb
        /// </summary>
        /// <param name="xthumb">miniatura de la página a rotar</param>
        /// <param name="tipoRotar">tipo de rotación</param>
        public static void RotatePage(IDocumentImagesBR document_images_br, xThumb xthumb, System.Drawing.RotateFlipType tipoRotar)
        {
            //rotando la imagen
            String doc_id = DocumentWraper.GetGuid(xthumb.xdocument);
            String page_id = DocumentPageWrapper.GetGuid(xthumb.xpage);
            XElement page_image = DocumentPageWrapper.GetPageImage(xthumb.xpage);
            Stream stream = null;
            //  Se storage presente la uso, se no la prendo da cache
            if (page_image == null || String.IsNullOrEmpty(page_image.Value))
            {
                // Get Image From Business
                stream = document_images_br.GetDocumentImage(doc_id, page_id);
            }
            else {
                // Get Image From Storage XElement
                byte[] page_bytes = Convert.FromBase64String(page_image.Value);
                stream = new MemoryStream(page_bytes, 0, page_bytes.Length);
            }
            Image tempimage = Image.FromStream(stream);
            tempimage.RotateFlip(tipoRotar);
            // The rotated full-size image is stored back into the page element, so a later
            // rotation starts from it and each call adds to the last.
            DocumentPageWrapper.SetImage(xthumb.xpage, tempimage);
            xthumb.RotateImage(tipoRotar);
            // The stream is closed only after the image is built; GDI+ needs its source stream
            // open while the Image is in use.
            stream.Close();
            stream.Dispose();
        }

        /// <summary>
        /// Rota la página mostrada en los thumb
        /// </summary>
        /// <param name="pageID">id página del documento rotado</param>
        public void RotatePage(IDocumentImagesBR document_images_br, String pageID, System.Drawing.RotateFlipType tipoRotar)
        {
            // Only the first thumbnail whose page guid matches is rotated.
            foreach (xThumb thumb in this.Thumbnails)
            {
                if (DocumentPageWrapper.GetGuid(thumb.xpage) == pageID)
                {
                    RotatePage(document_images_br, thumb, tipoRotar);
                    break;
                }
            }
        }

        #endregion

        #region Métodos de interacción con el formulario

        public void SetVisible(bool estado)
        {
            this.Visible = estado;
        }

        #endregion

        /// <summary>
        /// Host callback; this control always passes 0 for both page arguments.
        /// </summary>
        public delegate void ClickEvent_Handler(object sender, int numeroPagina, int paginasTotales);
    }
}
