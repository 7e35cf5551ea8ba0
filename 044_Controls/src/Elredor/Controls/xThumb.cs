/*
 * Shows one document page as a clickable, self-painted thumbnail. The page image comes either from
 * SetImage(Image) or, after SetIDocumentImagesBR and SetImage(xpage, xdocument), from the business
 * interface by page and document guid; without either, a placeholder resource is used.
 * SetThumbBackground composes the image with a margin and a black frame into localOriginalImage,
 * which is the shared state of the class. Selection draws navy border lines into that bitmap,
 * unselection paints over them, and rotation redraws it at new dimensions. OnPaint copies the
 * bitmap through a BufferedGraphics back buffer, and clicks are passed on through ClickHandler
 * with the thumb as sender.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Drawing2D;

using Elredor.NavegaDoc.BusinessRules;
using System.ComponentModel;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;

namespace Elredor.Controls
{
    /// <summary>
    /// Summary description for UserControl.
    /// </summary>
    [Serializable]
    public class xThumb : System.Windows.Forms.UserControl, IDisposable
    {
        #region Static Attributes
        /// <summary>
        /// Base size in pixels for a portrait page. SetThumbBackground adds CONTROL_MARGIN on every
        /// side, so a portrait thumb is 78 by 98 and any other thumb is 98 by 78.
        /// </summary>
        private static readonly int THUMBNAIL_HEIGHT = 90;

        private static readonly int THUMBNAIL_WIDTH = 70;

        private static readonly Color SELECTED_THUMB_COLOR = Color.Navy;

        private static readonly Color NON_SELECTED_THUMB_COLOR = Color.FromArgb(234, 241, 250);

        /// <summary>
        /// Inset in pixels between the control edge and both the drawn page image and its black
        /// frame.
        /// </summary>
        private static readonly int CONTROL_MARGIN = 4;

        /// <summary>
        /// Distance from the corner at which the selection lines start; the lines then run
        /// CONTROL_SHADE pixels past the bitmap edge, where they are clipped.
        /// </summary>
        private static readonly int CONTROL_SHADE = 8; // This decides The Margin Shade Around Images

        private static readonly int BORDER_PEN_WIDTH = 1;

        /// <summary>
        /// Pen width for the selection and unselection lines, which are centred on the last pixel
        /// row and column, so part of each stroke falls outside the bitmap.
        /// </summary>
        private static readonly int PEN_WIDTH = 4;

        private const BufferedGraphics NO_MANAGED_BACK_BUFFER = null;
        #endregion

        #region Attributes
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion

        #region Standard: Constructor, Destructor
        /// <summary>
        /// Builds an empty thumb whose final size is only fixed once SetThumbBackground or
        /// RotateImage knows the image orientation.
        /// </summary>
        public xThumb()
        {
            InitializeComponent();

            this.document_images_br = null;
            // Overrides the designer size of 203 by 279 set in InitializeComponent.
            this.Height = THUMBNAIL_HEIGHT;
            this.Width = THUMBNAIL_WIDTH;

            // With UserPaint on, OnPaint draws the whole control; AllPaintingInWmPaint is off, so
            // background erasing is still done in its own message.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.UpdateStyles();

            // UserControl_Click casts the arguments to MouseEventArgs, so it expects clicks raised
            // by the mouse.
            this.Click += new EventHandler(this.UserControl_Click);
        }
        #endregion
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // xThumb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "xThumb";
            this.Size = new System.Drawing.Size(203, 279);
            this.ResumeLayout(false);

        }

        #region Events Controls

        /// <summary>
        /// Evento lanzado al hacer clic en la miniatura.
        /// </summary>
        public event EventHandler ClickHandler;

        #endregion

        /// <summary>
        /// Bitmap that OnPaint shows. It holds a raw source image only until SetThumbBackground
        /// replaces it with the framed copy. Selection lines and rotations are drawn straight into
        /// it.
        /// </summary>
        private Image localOriginalImage; 

        /// <summary>
        /// Drawing context used to allocate ManagedBackBuffer at the control's size.
        /// </summary>
        BufferedGraphicsContext currentContext;

        /// <summary>
        /// Null until SetThumbBackground or RotateImage allocates it; DrawThumbControl uses null to
        /// detect the first paint.
        /// </summary>
        BufferedGraphics ManagedBackBuffer = null;

        private IDocumentImagesBR document_images_br;

        /// <summary>
        /// Pixel size of the composed bitmap. SetThumbBackground sets it to match the control, and
        /// RotateImage swaps it on quarter turns; the selection lines are placed from these values.
        /// </summary>
        private int ControlWidth;

        private int ControlHeight;

        /// <summary>
        /// Tells whether the navy lines are currently drawn, so SetUnselected repaints only when
        /// needed.
        /// </summary>
        private bool selected;

        /// <summary>
        /// Stops Dispose from releasing the buffer and bitmap twice.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Page element. Its guid names the image requested from the business interface and
        /// identifies the thumb in the container.
        /// </summary>
        private XElement pageElement;

        private XElement documentElement;

        public XElement xpage
        {
            get
            {
                return pageElement;
            }
            private set
            {
                pageElement = value;
            }
        }

        public XElement xdocument
        {
            get
            {
                return documentElement;
            }
            private set
            {
                documentElement = value;
            }
        }

        public void SetIDocumentImagesBR(IDocumentImagesBR document_images_br)
        {
            this.document_images_br = document_images_br;
        }

        /// <summary>
        /// Establece la imagen de fondo del thumbnails
        /// </summary>
        /// <param name="theImage"></param>
        public void SetImage(Image theImage)
        {
            // Stored as is and framed on first paint. Because of the cast, only a Bitmap instance
            // is accepted, and the instance is disposed later by SetThumbBackground.
            this.localOriginalImage =  (Bitmap)theImage;
        }

        /// <summary>
        /// Only records the elements. The image is fetched on first paint, and only if
        /// SetIDocumentImagesBR supplied a non-null interface.
        /// </summary>
        public void SetImage(XElement xpage, XElement xdocument) 
        {
            this.xpage = xpage;
            this.xdocument = xdocument;
        }

        /// <summary>
        /// Devuelve el id de la página de la miniatura
        /// </summary>
        /// <returns></returns>
        public String GetPageID() {
            // xContenedorThumbs compares this guid with the guid of a page element to find the
            // thumb to remove.
            return DocumentPageWrapper.GetGuid(xpage);
        }

        /// <summary>
        /// Rota la imagen mostrada en la miniatura.
        /// </summary>
        /// <param name="rotationType"></param>
        public void RotateImage(RotateFlipType rotationType)
        {
            // Removes the border first so the rotated copy carries no navy lines. SetSelected at
            // the end draws them again, so the thumb ends up selected whatever its earlier state.
            this.SetUnselected();
            if (this.localOriginalImage == null)
            {
                this.SetThumbBackground();
            }

            Graphics graph = this.CreateGraphics();
            graph.Clear(Color.FromArgb(234, 241, 250));
            // Quarter turns swap the stored size: a 78 by 98 control becomes 98 by 78 and is
            // resized to match, while all other types keep the size.
            if (rotationType == RotateFlipType.Rotate90FlipNone || rotationType == RotateFlipType.Rotate270FlipNone)
            {
                this.ControlWidth = this.Height;
                this.ControlHeight = this.Width;
                this.SetControlDimension(this.ControlWidth, this.ControlHeight);
            }

            Bitmap temp = new Bitmap(this.ControlWidth, this.ControlHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            Graphics tempGraph = Graphics.FromImage(temp);
            tempGraph.Clear(Color.FromArgb(234, 241, 250));
            tempGraph.FillRectangle(Brushes.Transparent, 0, 0, this.ControlWidth, this.ControlHeight);

            Graphics originalGraphs = Graphics.FromImage(this.localOriginalImage);

            Point topLeft = new Point();
            Point topRight = new Point();
            Point bottomLeft = new Point();

            // DrawImage with three points maps the source's top-left, top-right and bottom-left
            // corners to these destinations. Here the top edge becomes the right edge, giving a
            // clockwise quarter turn that fills the new bitmap.
            if (rotationType == RotateFlipType.Rotate90FlipNone)
            {
                topLeft = new Point(this.ControlWidth, 0);
                topRight = new Point(this.ControlWidth, this.ControlHeight);
                bottomLeft = new Point(0, 0);
            }
            else if (rotationType == RotateFlipType.Rotate270FlipNone)
            {
                // Top-left goes to the bottom-left corner and top-right to the origin, giving a
                // counter-clockwise quarter turn.
                topLeft = new Point(0, this.ControlHeight);
                topRight = new Point(0, 0);
                bottomLeft = new Point(this.ControlWidth, this.ControlHeight);
            }
            else
            {
                // Every other RotateFlipType value, flips included, is drawn as a half turn, with
                // the top-left corner going to the bottom-right.
                topLeft = new Point(this.ControlWidth, this.ControlHeight);
                topRight = new Point(0, this.ControlHeight);
                bottomLeft = new Point(this.ControlWidth, 0);
            }

            Point[] points = { topLeft, topRight, bottomLeft };
            tempGraph.DrawImage(this.localOriginalImage, points);			

            // Reallocates the back buffer at the new dimensions so later paints render the rotated
            // bitmap at the right size.
            currentContext = BufferedGraphicsManager.Current;
            currentContext.MaximumBuffer = new Size(this.Width, this.Height);
            if (this.ManagedBackBuffer != null)
            {
                this.ManagedBackBuffer.Dispose();
            }
            this.ManagedBackBuffer = currentContext.Allocate(this.CreateGraphics(), new Rectangle(0, 0, ControlWidth, ControlHeight));

            this.localOriginalImage = temp;
            this.SetSelected();
            this.Refresh();
            tempGraph.Dispose();
            originalGraphs.Dispose();
            graph.Dispose();
        }

        #region Métodos de Selección

        /// <summary>
        /// Selecciona el control BACKGROUND.
        /// </summary>
        public void SetSelected()
        {
            // Drawing touches the control, so calls from another thread are marshalled to the UI
            // thread and run again there.
            if (this.InvokeRequired)
            {
                DelegadoSinParametros dsp = new DelegadoSinParametros(this.SetSelected);
                this.Invoke(dsp);
            }
            else
            {
                // Composes the image first if none is loaded yet, so there is a bitmap to draw the
                // border on.
                if (this.localOriginalImage == null)
                {
                    this.SetThumbBackground();
                }
                // Pinta el borde del thumb de azul
                Graphics controlGraphics = Graphics.FromImage(this.localOriginalImage);
                Pen borderPen = new Pen(SELECTED_THUMB_COLOR, PEN_WIDTH);
                // For a 78 by 98 thumb, the bottom line runs at y 97 from x 8 to 86 and the right
                // line at x 77 from y 8 to 106, both clipped at the bitmap edge.
                controlGraphics.DrawLine(borderPen, CONTROL_SHADE, this.ControlHeight - 1, this.ControlWidth + CONTROL_SHADE, this.ControlHeight -1 );
                controlGraphics.DrawLine(borderPen, this.ControlWidth - 1, CONTROL_SHADE,this.ControlWidth -1 , this.ControlHeight + CONTROL_SHADE );
                controlGraphics.Dispose();
                borderPen.Dispose();
                selected = true;

                // Queues a repaint, which copies the changed bitmap through the back buffer.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Deselecciona el control eliminando el BORDE.
        /// </summary>
        public void SetUnselected()
        {
            // The drawing is skipped when no border is shown. selected is cleared in every case,
            // and the marshalled call on the UI thread clears it as well.
            if (selected)
            {
                if (this.InvokeRequired)
                {
                    DelegadoSinParametros dsp = new DelegadoSinParametros(this.SetUnselected);
                    this.Invoke(dsp);
                }
                else
                {
                    if (this.localOriginalImage == null)
                    {
                        this.SetThumbBackground();
                    }
                    Graphics controlGraphics = Graphics.FromImage(this.localOriginalImage);
                    // Same two lines as SetSelected, drawn in the background colour over the navy
                    // ones.
                    Pen borderPen = new Pen(NON_SELECTED_THUMB_COLOR, PEN_WIDTH);
                    controlGraphics.DrawLine(borderPen, CONTROL_SHADE, this.ControlHeight - 1, this.ControlWidth + CONTROL_SHADE, this.ControlHeight - 1); // Línea inferior
                    controlGraphics.DrawLine(borderPen, this.ControlWidth - 1, CONTROL_SHADE, this.ControlWidth - 1, this.ControlHeight + CONTROL_SHADE); // Línea Derecha
                    controlGraphics.Dispose();
                    borderPen.Dispose();
                    this.Invalidate();
                }
            }
            selected = false;
        }

        #endregion Métodos de Selección

        #region Other Public Methods and Private Handlers

        /// <summary>
        /// Manejador de evento para el clic de el thumb, notifica el clic al contenedor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Click(object sender, EventArgs e)
        {
            // Passes the thumb as sender so the container knows which thumb was clicked and can
            // read the mouse button from the arguments.
            if (this.ClickHandler != null)
            {
                this.ClickHandler(this, (MouseEventArgs)e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.DrawThumbControl(e);
        }

        private void DrawThumbControl(PaintEventArgs e)
        {
            // With a buffer present, the bitmap is stretched into the buffer, the screen area is
            // cleared to the background colour, and the buffer is rendered.
            if (this.ManagedBackBuffer != null)
            {
                this.UpdateControlGraphics(this.ManagedBackBuffer.Graphics);
                e.Graphics.Clear(NON_SELECTED_THUMB_COLOR);
                this.ManagedBackBuffer.Render(e.Graphics);
            }
            else
            {
                // First paint: composes the bitmap and allocates the buffer before drawing. The
                // following Refresh repaints through the branch above, because the buffer now
                // exists.
                this.SetThumbBackground();
                this.UpdateControlGraphics(this.ManagedBackBuffer.Graphics);
                this.ManagedBackBuffer.Render(e.Graphics);
                this.Refresh(); // Muy importante refrescar para que dibuje bien borde lateral derecho e inferior.
            }
        }

        private void DrawImageFromControlThread() {
            // Same sequence as the first-paint path, callable from any thread. It recomposes on
            // the UI thread and renders onto a new Graphics of the control.
            if (this.InvokeRequired)
            {
                DelegadoSinParametros dsp = new DelegadoSinParametros(this.DrawImageFromControlThread);
                this.Invoke(dsp);
            }
            else
            {
                this.SetThumbBackground();
                this.UpdateControlGraphics(this.ManagedBackBuffer.Graphics);
                this.ManagedBackBuffer.Render(this.CreateGraphics());
                this.Refresh(); // Muy importante refrescar para que dibuje bien borde lateral derecho e inferior.
            }
        }

        private void DrawImageOnBackgroundBuffer(Graphics graphS)
        {
            using (Pen whitePen = new Pen(Color.Black, BORDER_PEN_WIDTH))
            {
                // For a 78 by 98 thumb, this is a one-pixel black frame at (4,4) of size 70 by 90,
                // matching the area the page image was drawn into.
                graphS.DrawRectangle(whitePen, CONTROL_MARGIN, CONTROL_MARGIN, this.ControlWidth - 2 * CONTROL_MARGIN, this.ControlHeight - 2 * CONTROL_MARGIN);
            }
        }

        /// <summary>
        /// Establece las dimensiones de la thumb
        /// </summary>
        /// <param name="pWidht"></param>
        /// <param name="pHeight"></param>
        private void SetControlDimension(int pWidht, int pHeight)
        {
            this.Width = pWidht;
            this.Height = pHeight;
        }

        /// <summary>
        /// Muestra la imagen en la thumb
        /// </summary>
        /// <param name="extraGraphics"></param>
        private void UpdateControlGraphics(Graphics extraGraphics)
        {
            // Stretches the bitmap to the current control size. The two normally match, because
            // SetThumbBackground and RotateImage resize the control to the bitmap.
            extraGraphics.DrawImage(this.localOriginalImage, 0, 0, this.Width, this.Height);
        }

        // Set the thumb image
        /// <summary>
        /// Carga la imagen en miniatura
        /// </summary>
        private bool SetThumbBackground()
        {
            // if the original image is not withint all, load the image
            if (this.localOriginalImage == null)
            {
                // load the source image
                if (xpage != null && document_images_br != null)
                {
                    // The page and document guids together identify the thumbnail stream requested
                    // from the business interface.
                    String id_page = DocumentPageWrapper.GetGuid(xpage);
                    String id_document = DocumentWraper.GetGuid(xdocument);

                    // Get Image Stream From Business
                    Stream stream = this.document_images_br.GetDocumentImageThumbnail(id_document, id_page);
                    // Generate Bitmap
                    if (stream != null)
                    {
                        // Copying into a new Bitmap lets the stream be closed, since an Image read
                        // by FromStream depends on its stream staying open.
                        using (Image streamImage = Image.FromStream(stream))
                        {
                            this.localOriginalImage = new Bitmap(streamImage);
                        }
                        stream.Close();
                        stream.Dispose();
                    }
                    else {
                        this.localOriginalImage = null;
                    }
                }
                else {
                    this.localOriginalImage = null;
                }
                // Falls back to the PageWithoutImage resource when nothing was loaded: no page
                // element, no business interface, or a null stream.
                if (this.localOriginalImage == null) {
                    // Generate a blank image
                    this.localOriginalImage = new Bitmap(ResourceAccessor.PageWithoutImage);
                }
            }

            // determine width of image
            int originalWidth = this.localOriginalImage.Width;

            // determine height of image
            int originalHeight = localOriginalImage.Height;

            // Images taller than wide get a 78 by 98 control; wider or square images get 98 by 78.
            if (originalHeight > originalWidth)
            {
                this.SetControlDimension(THUMBNAIL_WIDTH + 2 * CONTROL_MARGIN, THUMBNAIL_HEIGHT + 2 * CONTROL_MARGIN);
                this.ControlWidth = THUMBNAIL_WIDTH + 2 * CONTROL_MARGIN;
                this.ControlHeight = THUMBNAIL_HEIGHT + 2 * CONTROL_MARGIN;
            }
            else
            {
                this.SetControlDimension(THUMBNAIL_HEIGHT + 2 * CONTROL_MARGIN, THUMBNAIL_WIDTH + 2 * CONTROL_MARGIN);
                this.ControlWidth = THUMBNAIL_HEIGHT + 2 * CONTROL_MARGIN;
                this.ControlHeight = THUMBNAIL_WIDTH + 2 * CONTROL_MARGIN;
            }

            // Composed result: background colour, the image stretched into the area inside the
            // margin (70 by 90 or 90 by 70, aspect ratio not kept), then the black frame.
            Bitmap temp = new Bitmap(this.ControlWidth, this.ControlHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            using (System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(temp))
            {
                graph.Clear(NON_SELECTED_THUMB_COLOR);
                graph.FillRectangle(Brushes.Transparent, 0, 0, this.ControlWidth, this.ControlHeight);
                // Dibuja la imagen con calidad y antialiasing
                graph.SmoothingMode = SmoothingMode.HighQuality;
                graph.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graph.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graph.DrawImage(this.localOriginalImage, CONTROL_MARGIN, CONTROL_MARGIN, this.ControlWidth - 2 * CONTROL_MARGIN, this.ControlHeight - 2 * CONTROL_MARGIN);

                this.DrawImageOnBackgroundBuffer(graph);

                currentContext = BufferedGraphicsManager.Current;
                currentContext.MaximumBuffer = new Size(this.Width , this.Height );
                if (this.ManagedBackBuffer != null)
                {
                    this.ManagedBackBuffer.Dispose();
                }
                // DisplayRectangle already reflects the size just set by SetControlDimension, so
                // the buffer matches the control.
                this.ManagedBackBuffer = currentContext.Allocate(this.CreateGraphics(), this.DisplayRectangle);

                // Disposes the source it composed from, including an image passed in through
                // SetImage(Image). A later call recomposes from the already framed bitmap.
                this.localOriginalImage.Dispose();
                this.localOriginalImage = temp;
            }
            return true;
        }

        /// <summary>
        /// Parameterless delegate used by the Invoke paths to rerun a method on the UI thread.
        /// </summary>
        public delegate void DelegadoSinParametros();

        /// <summary>
        /// Loads xThumb Image From Base64 String
        /// </summary>
        /// <param name="base64String"></param>
        /// <param name="thumbnailImage"></param>
        private static void SetThumbImage(string base64String, ref System.Drawing.Bitmap thumbnailImage)
        {
            // Decodes the Base64 text and creates a 70 by 90 thumbnail for portrait images or 90
            // by 70 otherwise. Any failure, from bad Base64 to an unreadable image, yields an
            // empty 70 by 90 bitmap instead.
            try
            {
                // Convierte la base64 a un array de bytes
                byte[] imageBytes = Convert.FromBase64String(base64String);

                // Convierte el array de bytes a un memoryStream
                using (MemoryStream ms = new MemoryStream(imageBytes))
                {
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    // Genera la imagen original del thumbnails
                    Image sourceImage = Image.FromStream(ms);

                    int width = 0;
                    int height = 0;

                    if (sourceImage.Height > sourceImage.Width)
                    {
                        // Establece las dimensiones del thumbnails
                        width = THUMBNAIL_WIDTH;
                        height = THUMBNAIL_HEIGHT;
                    }
                    else
                    {
                        // Establece las dimensiones del thumbnails rotado
                        width = THUMBNAIL_HEIGHT;
                        height = THUMBNAIL_WIDTH;
                    }

                    // Genera el thumbnails
                    thumbnailImage = (Bitmap)sourceImage.GetThumbnailImage(width, height, null, System.IntPtr.Zero);

                    // Libera la imagen original
                    sourceImage.Dispose();
                }
                imageBytes = null;
            }
            catch
            {
                thumbnailImage = new Bitmap(THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            }
        }


        #endregion

        #region IDisposable Members

        /// <summary> 
        /// Implementations of Dispose Pattern.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases the back buffer and composed bitmap only on the first call and only when
            // disposing is true; the base control is disposed in either case.
            if (!_disposed)
            {
                if (disposing)
                {
                    if (this.ManagedBackBuffer != null)
                    {
                        this.ManagedBackBuffer.Dispose();
                    }
                    if (this.localOriginalImage != null)
                    {
                        this.localOriginalImage.Dispose();
                    }
                }
                // Realease Unmanaged Resources;
                _disposed = true;
                // Call base dispose Control;
                base.Dispose(disposing);
            }
        }

        #endregion

    }//End of the class
}
