using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Elredor.ContamaticaUtils;

namespace Elredor.IUContamatica
{
  /// <summary>
  /// Object used to show an document (as image) and its sematinc regions
  /// </summary>
  public class SemanticDocumentViewer : System.Windows.Forms.UserControl
  {
    #region private members
    /// <summary>
    /// Event to notify when the user completes a field assignment
    /// </summary>
    private System.EventHandler<FieldsArguments> _FieldAssignmentComplete;
    /// <summary>
    /// Event to notify when the user click over a field
    /// </summary>
    private System.EventHandler<FieldsArguments> _ClickOnField;
    /// <summary>
    /// Event to notify when the user mouse is over a field, not clicked
    /// </summary>
    private System.EventHandler<FieldsArguments> _MouseOverField;
    /// <summary>
    /// Event to notify when a field is not longer under the user mouse, not clicked
    /// </summary>
    private System.EventHandler<FieldsArguments> _MouseOutField;
    /// <summary>
    /// some language elements required in the designer
    /// </summary>
    System.ComponentModel.IContainer components;
    /// <summary>
    /// To share the buffer between graphics objects 
    /// </summary>
    BufferedGraphicsContext _buffer_context;
    /// <summary>
    /// the buffer to paint
    /// </summary>
    BufferedGraphics _buffer;
    /// <summary>
    /// the original docuemnt image
    /// </summary>
    Bitmap _inner_image;
    /// <summary>
    /// the visible image, could be a scaled copy of the orignal one
    /// </summary>
    Bitmap _inner_visible_image;
    /// <summary>
    /// the object to hold all document regions
    /// </summary>
    SemanticRegionCollection _regions;
    /// <summary>
    /// allow to paint all regions
    /// </summary>
    bool _show_all_regions;
    /// <summary>
    /// allow to show ocr regions instead of imaga fields
    /// </summary>
    bool _use_ocr_regions;
    /// <summary>
    /// The user slected zoom
    /// </summary>
    float _zoom = 1f;
    /// <summary>
    /// The selection rectangle
    /// </summary>
    Rectangle _mouse_selection;
    /// <summary>
    /// The field selecte to drag
    /// </summary>
    FieldInfo _dragged_field;
    /// <summary>
    /// The fields visible
    /// </summary>
    List<FieldInfo> _visible_fields;
    /// <summary>
    /// The field to highlight
    /// </summary>
    FieldInfo _highlighted_field;
    /// <summary>
    /// the name of the field waiting for a manual assignment
    /// </summary>
    string _search_field_name;
    /// <summary>
    /// the image fit to available height
    /// </summary>
    bool _fit_to_height;
    /// <summary>
    /// the image fit to available width
    /// </summary>
    bool _fit_to_width;
    /// <summary>
    /// the datagrifview used to hint the user what field it is been clicked
    /// </summary>
    DataGridView _hint_datagridview;
    /// <summary>
    /// the color to use when draw the field background
    /// </summary>
    Color _field_color;
    /// <summary>
    /// the opacity to use when draw the field background
    /// </summary>
    int _field_color_opacity;
    /// <summary>
    /// the color to use when draw the field border
    /// </summary>
    Color _field_border_color;
    /// <summary>
    /// the size of the field border
    /// </summary>
    int _field_border_size;
    Color _selection_color;
    int _selection_color_opacity;
    Color _selection_border_color;
    int _selection_border_size;
    DataGridViewCellStyle _informationbox_header_field_col_style;
    DataGridViewCellStyle _informationbox_header_conflict_col_style;
    DataGridViewCellStyle _informationbox_rowheader_fieldname_style;
    DataGridViewCellStyle _informationbox_rowheader_fieldvalue_style;
    DataGridViewCellStyle _informationbox_cell_fieldname_style;
    DataGridViewCellStyle _informationbox_cell_fieldvalue_style;
    DataGridViewCellStyle _informationbox_cell_fieldname_conflict_style;
    DataGridViewCellStyle _informationbox_cell_fieldvalue_conflict_style;
    /// <summary>
    /// the cursor drawed using the datagridview
    /// </summary>
    CursorBuilder _custom_drag_field_cursor;
    /// <summary>
    /// the names of the columns of the hint datagridview
    /// </summary>
    const string _hint_datagridview_rowheader_name = "rowheader";
    const string _hint_datagridview_fieldname = "fieldname";
    const string _hint_datagridview_assigment = "assigment";
    #endregion

    #region constructor
    /// <summary>
    /// constructor del control
    /// </summary>
    public SemanticDocumentViewer()
    {
      _field_color = Color.OrangeRed;
      _field_border_color = Color.OrangeRed;
      _field_color_opacity = 60;
      _field_border_size = 1;
      _selection_color = Color.Salmon;
      _selection_border_color = Color.Salmon;
      _selection_border_size = 1;
      _selection_color_opacity = 40;
      _hint_datagridview = new System.Windows.Forms.DataGridView();
      initialize_box_hintinstructions();
      initializeComponent();
      // Set the style of the control.
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.SupportsTransparentBackColor, false);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      // Init the shared buffer for the scale image and init colors
      _regions = new SemanticRegionCollection();
      _buffer_context = BufferedGraphicsManager.Current;
      // The buffer maximum is set to the initial control size plus one and is later set to the
      // image scroll size in prepare_graphics.
      _buffer_context.MaximumBuffer = new Size(this.Width + 1, this.Height + 1);
      _buffer = null;
      _inner_image = null;
      _inner_visible_image = null;
      _show_all_regions = false;
      _use_ocr_regions = false;
      _visible_fields = new List<FieldInfo>();
      _dragged_field = null;
      _highlighted_field = null;
      _search_field_name = string.Empty;
      _mouse_selection = new Rectangle(0, 0, 0, 0);
      _zoom = 1;
      this.AllowDrop = true;
      _fit_to_height = _fit_to_width = false;
      // Track user mouse movements for highlighting the validate fields
      this.MouseMove += new MouseEventHandler(OnMouseMove);
      this.MouseDown += new MouseEventHandler(OnMouseDown);
      this.MouseWheel += new MouseEventHandler(OnMouseWheel);
      this.DoubleClick += new EventHandler(OnControlDoubleClick);
      this.MouseUp += new MouseEventHandler(OnMouseUp);
      this.GiveFeedback += new GiveFeedbackEventHandler(OnGiveFeedback);
      this.QueryContinueDrag += new QueryContinueDragEventHandler(OnQueryContinueDrag);
      this.KeyUp += new KeyEventHandler(OnKeyUp);
      _custom_drag_field_cursor = null;
    }//constructor()

    #endregion


    #region IDisposable
    /// <summary>
    /// Limpiar todos los recursos que se estén utilizando.
    /// </summary>
    /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
        // The shared paint buffer is released here together with the designer components.
        this.OnDispose(null, null);
      }
      base.Dispose(disposing);
    }//void Dispose(bool disposing)

    /// <summary>
    /// Represents the destructor of the viewer instance
    /// </summary>
    ~SemanticDocumentViewer()
    {
      this.Dispose(false);
    }//void ~SemanticDocumentViewer()

    #endregion


    #region Private methods
    private void initializeComponent()
    {
      this.SuspendLayout();
      // 
      // SemanticDocumentViewer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(241)))), ((int)(((byte)(250)))));
      this.DoubleBuffered = true;
      this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.Name = "SemanticDocumentViewer";
      this.Size = new System.Drawing.Size(764, 669);
      this.ResumeLayout(false);
    }
    #endregion


    #region APIs Properties
    /// <summary>
    /// return if the regions of ocr source also should be draw
    /// </summary>
    public bool UseOCRRegions
    {
      get
      {
        return _use_ocr_regions;
      }
      set
      {
        _use_ocr_regions = value;
        this.Invalidate();
      }
    }//bool UseOCRRegions

    /// <summary>
    /// return if the regions of image source and ocr source also should be draw
    /// </summary>
    public bool ShowAllRegions
    {
      get
      {
        return _show_all_regions;
      }
      set
      {
        _show_all_regions = value;
        this.Invalidate();
      }
    }//bool ShowAllRegions

    [Browsable(false)]
    public FieldInfo[] SelectedFields
    {
      get
      {
        return this._get_selected_fields();
      }
    }

    [
    Category("Image Filed Zone"),
    Browsable(true),
    Description("Set the Image Field background color"),
    ]
    public Color FieldColor
    {
      get
      {
        return _field_color;
      }
      set
      {
        _field_color = value;
        this.Invalidate();
      }
    }

    [
    Category("Image Filed Zone"),
    Browsable(true),
    Description("Set the Image Field background opacity"),
    ]
    public int FieldColorOpacity
    {
      get
      {
        return _field_color_opacity;
      }
      set
      {
        _field_color_opacity = value;
        this.Invalidate();
      }
    }

    [
    Category("Image Filed Zone"),
    Browsable(true),
    Description("Set the Image Field border color"),
    ]
    public Color FieldBorderColor
    {
      get
      {
        return _field_border_color;
      }
      set
      {
        _field_border_color = value;
        this.Invalidate();
      }
    }

    [
    Category("Image Filed Zone"),
    Browsable(true),
    Description("Set the Image Field border size"),
    ]
    public int FieldBorderSize
    {
      get
      {
        return _field_border_size;
      }
      set
      {
        _field_border_size = value;
        this.Invalidate();
      }
    }

    [
    Category("Image Mouse Selection"),
    Browsable(true),
    Description("Set the Mouse Selection rectangle background color"),
    ]
    public Color SelectionColor
    {
      get
      {
        return _selection_color;
      }
      set
      {
        _selection_color = value;
        this.Invalidate();
      }
    }


    [
    Category("Image Mouse Selection"),
    Browsable(true),
    Description("Set the Mouse Selection rectangle background opacity"),
    ]
    public int SelectionColorOpacity
    {
      get
      {
        return _selection_color_opacity;
      }
      set
      {
        _selection_color_opacity = value;
        this.Invalidate();
      }
    }

    [
    Category("Image Mouse Selection"),
    Browsable(true),
    Description("Set the Mouse Selection rectangle border color"),
    ]
    public Color SelectionBorderColor
    {
      get
      {
        return _selection_border_color;
      }
      set
      {
        _selection_border_color = value;
        this.Invalidate();
      }
    }

    [
    Category("Image Mouse Selection"),
    Browsable(true),
    Description("Set the Mouse Selection rectangle border size"),
    ]
    public int SelectionBorderSize
    {
      get
      {
        return _selection_border_size;
      }
      set
      {
        _selection_border_size = value;
        this.Invalidate();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the header of the field column in the information box shown on field mouse over and as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxHeaderFieldColumnStyle
    {
      get
      {
        return _informationbox_header_field_col_style;
      }
      set
      {
        _informationbox_header_field_col_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the header of the conflict field column in the information box shown as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxHeaderConflictColumnStyle
    {
      get
      {
        return _informationbox_header_conflict_col_style;
      }
      set
      {
        _informationbox_header_conflict_col_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the row header of fields names rows in the information box on field mouse over and as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxRowHeaderFieldNameStyle
    {
      get
      {
        return _informationbox_rowheader_fieldname_style;
      }
      set
      {
        _informationbox_rowheader_fieldname_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the row header of fields values rows in the information box on field mouse over and as mouse cursor for field assigment")
    ]
    public DataGridViewCellStyle InformationBoxRowHeaderFieldValueStyle
    {
      get
      {
        return _informationbox_rowheader_fieldvalue_style;
      }
      set
      {
        _informationbox_rowheader_fieldvalue_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the field name cell in the information box on field mouse over and as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxCellFieldNameStyle
    {
      get
      {
        return _informationbox_cell_fieldname_style;
      }
      set
      {
        _informationbox_cell_fieldname_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the field value cell in the information box on field mouse over and as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxCellFieldValueStyle
    {
      get
      {
        return _informationbox_cell_fieldvalue_style;
      }
      set
      {
        _informationbox_cell_fieldvalue_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the conflict field name cell in the information box on field mouse over and as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxCellConflictFieldNameStyle
    {
      get
      {
        return _informationbox_cell_fieldname_conflict_style;
      }
      set
      {
        _informationbox_cell_fieldname_conflict_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    [
    Category("Field Info Styles"),
    Browsable(true),
    Editor(
    "System.Drawing.Design.DataGridViewCellStyleEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor)),
    Description("Gets or Sets the style of the conflict field name cell in the information box on field mouse over and as mouse cursor for field assigment"),
    ]
    public DataGridViewCellStyle InformationBoxCellConflictFieldValueStyle
    {
      get
      {
        return _informationbox_cell_fieldvalue_conflict_style;
      }
      set
      {
        _informationbox_cell_fieldvalue_conflict_style = value;
        this.ApplyHintDataGridViewStyles();
      }
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Removes the contents of the document viewer and the regions
    /// </summary>
    /// <returns>always true</returns>
    public bool Clear()
    {
      _regions.Clear();
      _highlighted_field = null;
      _search_field_name = String.Empty;
      try
      {
        this.CreateInternalImage(null);
      }
      catch
      { }
      return true;
    }//bool Clear()

    /// <summary>
    /// Sets only the image to be used by the viewer
    /// </summary>
    /// <param name="image">the data of the image to show, in jpg format</param>
    /// <returns>if the image has been correctly set</returns>
    public bool SetDocument(Stream image)
    {
      _regions.Clear();
      CreateInternalImage(image);
      return true;
    }//bool SetDocument(Stream image)

    /// <summary>
    /// Clears the old regions and sets the new ones before set the image to be used by the viewer
    /// </summary>
    /// <param name="image">the data of the image to show, in jpg format</param>
    /// <param name="semantic_xml">the data of the regions semantic metadata</param>
    /// <returns>if the image has been correctly set</returns>
    public bool SetDocument(Stream image, Stream semantic_xml)
    {
      CreateRegions(semantic_xml);
      CreateInternalImage(image);
      return true;
    }//bool SetDocument(Stream image, Stream semantic_xml)

    /// <summary>
    /// Sets the image and the metadata already loaded by the programmer 
    /// </summary>
    /// <param name="image">the data of the image to show, in jpg format</param>
    /// <param name="regions">the data of the regions semantic metadata</param>
    /// <returns>if the image has been correctly set</returns>
    public bool SetDocument(Stream image, SemanticRegionCollection regions)
    {
      _regions = regions;
      CreateInternalImage(image);
      return true;
    }//bool SetDocument(Stream image, SemanticRegionCollection regions)

    /// <summary>
    /// To swap the contents of the field1 for the contents of the field2 and vice vesa
    /// </summary>
    public bool SwapFields(String field1_name, String field2_name)
    {
      // check both fields are in the regions area and do swap if all right
      FieldInfo field1 = _regions.FindByName(field1_name);
      FieldInfo field2 = _regions.FindByName(field2_name);
      if (field2 != null)
        field2.Rename("$$$temp_field_name$$$");
      if (field1 != null)
        field1.Rename(field2_name);
      if (field2 != null)
        field2.Rename(field1_name);
      return true;
    }//bool SwapFields(string field1_name, string field2_name)

    /// <summary>
    /// This method ensures that the given field is visible in the image area and highlighted
    /// performing the scrolling operation
    /// </summary>
    /// <param name="field">the field to show</param>
    /// <returns>if the opration has been correctly done</returns>
    public bool ShowField(FieldInfo field)
    {
      // Showing a field clears the hover list, so only the given field is drawn highlighted.
      _visible_fields.Clear();
      _highlighted_field = field;
      if (field != null)
        this.ScrollToField(field);
      this.Invalidate();
      return true;
    }//bool ShowField(FieldInfo field)

    /// <summary>
    /// This method ensures that the given field is visible in the image area and highlighted
    /// performing the scrolling operation
    /// </summary>
    /// <param name="field_name">the name of the field to show</param>
    /// <returns>if the opration has been correctly done</returns>
    public bool ShowField(string field_name)
    {
      // The name is searched in the regions; an unknown name gives null, which clears the
      // highlight without scrolling.
      _visible_fields.Clear();
      FieldInfo field = _regions.FindByName(field_name);
      return ShowField(field);
    }//bool ShowField(string field_name)

    /// <summary>
    /// This method prepares user and component to set the given field as assigment complete for the given field
    /// </summary>
    /// <param name="field_name">the name of the field to be manually assigned</param>
    /// <returns>if the opration has been correctly done</returns>
    public bool SearchFieldAsignment(string field_name)
    {
      // A null or empty name cancels any assignment in progress instead of starting one.
      if (field_name != null && field_name != string.Empty)
        this.PrepareToSearchFieldAssignment(field_name);
      else
        this.CancelFieldAssignment(true);
      return true;
    }//bool SearchFieldAsignment(string field_name)

    /// <summary>
    /// Magnifica/reduce la imagen para que ocupe exactamente el alto disponible en el control.
    /// </summary>
    public void AdjustToAvailableHeight()
    {
      _fit_to_height = true;
      _fit_to_width = false;
      if (_inner_image != null)
      {
        float zoom = adjust_zoom_to_fit();
        this.set_zoom(zoom);
      }
    }

    /// <summary>
    /// Magnifica/reduce la imagen para que ocupe exactamente el ancho disponible en el control.
    /// </summary>
    public void AdjustToAvailableWidth()
    {
      _fit_to_width = true;
      _fit_to_height = false;
      if (_inner_image != null)
      {
        float zoom = adjust_zoom_to_fit();
        this.set_zoom(zoom);
      }
    }

    /// <summary>
    /// Magnifica/reduce la imagen para que ocupe exactamente lo que ocupa la imagen en la dimensión visibles.
    /// </summary>
    public void AdjustToDocument()
    {
      if (_inner_image != null)
      {
        // Portrait pages are fitted to height and landscape or square pages to width.
        if (_inner_image.Height > _inner_image.Width)
          this.AdjustToAvailableHeight();
        else
          this.AdjustToAvailableWidth();
      }
    }

    /// <summary>
    /// Gira la imagen 
    /// </summary>
    public void RotateImage(RotateFlipType angle)
    {
      if (_inner_image != null)
      {
        // The original bitmap is rotated in place; the zoom is recalculated for the fit option in
        // force, and the scaled copy, buffer and scroll area are rebuilt.
        _inner_image.RotateFlip(angle);
        this._zoom = adjust_zoom_to_fit();
        this.OnDispose(null, null);
        this.draw_image_zone(this._zoom);
        this.prepare_graphics();
        this.Refresh();
      }
    }


    /// <summary>
    /// To zoom in the current image
    /// </summary>
    public void ZoomIn()
    {
      _fit_to_height = _fit_to_width = false;
      if (_inner_image != null)
      {
        // Redimension the bitmap
        var new_zoom = _zoom * 1.25F;
        this.set_zoom(new_zoom);
      }
    }

    /// <summary>
    /// To zoom out the current image
    /// </summary>
    public void ZoomOut()
    {
      _fit_to_height = _fit_to_width = false;
      if (_inner_image != null)
      {
        // Redimension the bitmap
        var new_zoom = _zoom / 1.25F;
        this.set_zoom(new_zoom);
      }
    }//void ZoomOut()

    /// <summary>
    /// To copy the content of the field in the image (using his zone property) and a padding to the given bitmap
    /// </summary>
    /// <param name="recipient">the resulting bitmpa</param>
    /// <param name="field">the field to copy using his zone</param>
    /// <param name="padding">the size of the padding to add to the field size</param>
    public void CopyImageFieldToBitMap(Bitmap recipient, FieldInfo field, Size padding)
    {
      // The field zone is scaled to the current zoom and padded, then that area of the scaled
      // image is stretched into the whole recipient bitmap.
      Rectangle real_zone = DrawingHelper.ScaleRectangle(field.Zone, _zoom);
      real_zone.Inflate(padding);
      copy_source_image_to_bitmap(recipient, real_zone);
    }//void CopyImageFieldToBitMap(Bitmap recipient, FieldInfo field, Size padding)

    /// <summary>
    /// To move the scroll of the image
    /// </summary>
    /// <param name="movement">the scroll movement to perform</param>
    public void DoScroll(ScrollMovement movement)
    {
      // An axis that the movement does not touch keeps its current scroll value.
      int vertical=this.VerticalScroll.Value;
      int horizontal=this.HorizontalScroll.Value;
      // One step is halfway between the small and the large scroll change.
      int vertical_step = (this.VerticalScroll.LargeChange + this.VerticalScroll.SmallChange) / 2;
      int horizontal_step = (this.HorizontalScroll.LargeChange + this.HorizontalScroll.SmallChange) / 2;
      switch (movement)
      {
        case ScrollMovement.LeftStep:
          horizontal = this.HorizontalScroll.Value - horizontal_step;
          break;
        case ScrollMovement.RightStep:
          horizontal = this.HorizontalScroll.Value + horizontal_step;
          break;
        case ScrollMovement.UpStep:
          vertical = this.VerticalScroll.Value - vertical_step;
          break;
        case ScrollMovement.DownStep:
          vertical = this.VerticalScroll.Value + vertical_step;
          break;
        case ScrollMovement.VerticalTop:
          vertical = 0;
          break;
        case ScrollMovement.VerticalBottom:
          vertical = this.VerticalScroll.Maximum;
          break;
        case ScrollMovement.HorizontalTop:
          horizontal = 0;
          break;
        case ScrollMovement.HorizontalBottom:
          horizontal = this.HorizontalScroll.Maximum;
          break;
        case ScrollMovement.LeftUpperCorner:
          vertical = 0;
          horizontal = 0;
          break;
        case ScrollMovement.RightUpperCorner:
          vertical = 0;
          horizontal = this.HorizontalScroll.Maximum;
          break;
      }
      this.ScrollTo(vertical, horizontal);
    }//void DoScroll(ScrollMovement movement)

    /// <summary>
    /// To save the current regions to a File (Xml format)
    /// </summary>
    /// <param name="metadata">the file where the metadata wou'll be writed in Xml format</param>
    /// <returns>is false in advanced error cases</returns>
    public bool SaveMetaData(Stream metadata)
    {
      _regions.SaveXml(metadata);
      return true;
    }//bool SaveMetaData(Stream metadata)

    /// <summary>
    /// To save the current document image to a stream in the given format
    /// </summary>
    /// <param name="image">the stream where the image wou'll be writed</param>
    /// <param name="image_format">the format of the image</param>
    /// <returns>is false in advanced error cases</returns>
    public bool SaveImage(Stream image, ImageFormat image_format)
    {
      _inner_image.Save(image, image_format);
      return true;
    }//bool SaveImage(Stream image, ImageFormat image_format)

    #endregion

    #region Private APIs
    /// <summary>
    /// Metodo interno para recalcular el zoom(escala) de la imagen original en función a la relación configurada entre el alto y el acho
    /// </summary>
    private void prepare_image()
    {
      if (_inner_image != null)
      {
        // adjust zoom if requested
        float zoom = adjust_zoom_to_fit();
        this.set_zoom(zoom);
      }
      else
        this.Invalidate();
    }//void prepare_image()

    /// <summary>
    /// Metodo obtener la lista de los validadores seleccionados
    /// </summary>
    private FieldInfo[] _get_selected_fields()
    {
      // Returns null rather than an empty array when no field is under the mouse.
      FieldInfo[] fields = null;
      if (_visible_fields.Count > 0)
      {
        fields = new FieldInfo[_visible_fields.Count];
        _visible_fields.CopyTo(fields);
      }
      return fields;
    }//FieldInfo[] _get_selected_fields()

    /// <summary>
    /// The image zoom property
    /// </summary>
    private bool set_zoom(float new_zoom)
    {
      // The zoom field is only updated when the scaled image could be built, so a refused zoom
      // keeps the viewer in its previous consistent state.
      bool done=true;
      done = this.draw_image_zone(new_zoom);
      if (done)
      {
        _zoom = new_zoom;
        this.prepare_graphics();
        this.Invalidate();
      }
      return done;
    }//bool set_zoom(float new_zoom)

    /// <summary>
    /// Prepara el buffer de dibujo y el area de desplazamiento en función del tamaño de la imagen visible
    /// </summary>
    private void prepare_graphics()
    {
      // The previous paint buffer is released before a new one is allocated.
      this.OnDispose(null, null);

      // Reservar un area del control para el pintado large image
      Size new_size;
      Size draw_size = _inner_visible_image.Size;
      new_size = new Size(draw_size.Width, _inner_visible_image.Size.Height);
      // The scroll area is never smaller than the client area, so a small image still fills the
      // whole buffer and the paint source rectangle stays within it.
      if (new_size.Width < this.ClientSize.Width) new_size.Width = this.ClientSize.Width;
      if (new_size.Height < this.ClientSize.Height) new_size.Height = this.ClientSize.Height;
      // Scroll positions are reset to zero on every rebuild, so any zoom, rotation or resize sends
      // the view back to the top left corner.
      this.VerticalScroll.Value = this.HorizontalScroll.Value = 0;
      this.AutoScrollMinSize = new_size;

      // Changes In Zoom Perform to draw
      _buffer_context.MaximumBuffer = new_size;
      // The paint buffer covers the whole scrollable image, not just the client area, and is
      // disposed and reallocated on every rebuild.
      _buffer = _buffer_context.Allocate(this.CreateGraphics(), new Rectangle(new Point(0, 0), new_size));
    }//void prepare_graphics()

    /// <summary>
    /// Loads the regions from the given stream
    /// </summary>
    /// <param name="stream">the stream from a read it</param>
    private void CreateRegions(Stream stream)
    {
      _regions.Load(stream);
    }//void CreateRegions(Stream stream)

    /// <summary>
    /// Prepare the document for being shown (change original awaiting for some logical aspects) as the  zoom to use
    /// </summary>
    /// <param name="image">the stream where the image is writted</param>
    private void CreateInternalImage(Stream image)
    {
      // Make sure the read pointer is at begin, if streaming supported
      if (image != null && image.CanSeek)
        image.Seek(0, SeekOrigin.Begin);

      Bitmap old_image = _inner_image;

      // generate a standar buffered image for speed and internal cache
      if (image == null || (image.CanSeek && image.Length == 0))
        _inner_image = new Bitmap(this.Width, this.Height);
      else
      {
        // The decoded bitmap is copied into a fresh one and then disposed, so the viewer never
        // keeps the source stream locked and owns a bitmap independent of it.
        Bitmap _image = new Bitmap(image);
        _inner_image = new Bitmap(_image.Width, _image.Height);
        Rectangle srcRect = new Rectangle(0, 0, _image.Width, _image.Height);
        DrawingHelper.CopyBitmap(_image, srcRect, _inner_image, srcRect);
        _image.Dispose();
      }
      // to deallocate the resources for decoding
      if (old_image != null)
        old_image.Dispose();
      this._fit_to_height = false;
      // Every newly loaded document starts fitted to width; any earlier fit or zoom choice is
      // reset here.
      this._fit_to_width = true;
      _zoom = adjust_zoom_to_fit();
      this.draw_image_zone(_zoom);
      this.prepare_graphics();
      this.Refresh();
    }//void CreateInternalImage(Stream image)

    /// <summary>
    /// evaluar las opciones de ajuste a pantalla configuradas
    /// </summary>
    /// <returns>el zoom calculado</returns>
    private float adjust_zoom_to_fit()
    {
      // With neither fit flag set the current zoom is returned unchanged.
      float zoom = _zoom;
      if (_fit_to_height)
      {
        int height = this.Height;
        // The control size is clamped to the range 100 to 6000 before computing the ratio,
        // matching the limits that draw_image_zone accepts. For example a 764 pixel wide control
        // and a 2480 pixel wide page give a zoom of about 0.308.
        height = Math.Max(height, 100);
        height = Math.Min(height, 6000);
        zoom = (float)height / (float)_inner_image.Height;
      }
      else if (_fit_to_width)
      {
        int width = this.Width;
        width = Math.Max(width, 100);
        width = Math.Min(width, 6000);
        zoom = (float)width / (float)_inner_image.Width;
      }
      return zoom;
    }//float adjust_zoom_to_fit()

    /// <summary>
    /// To paint a sample of the control contents in design mode
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    private void PaintInactive(Graphics drawingArea)
    {
      _mouse_selection.X = 10;
      _mouse_selection.Y = 10;
      _mouse_selection.Size = new Size(200, 50);
      this.DrawSelectionRectangle(drawingArea);
      _mouse_selection.X = _mouse_selection.Y = _mouse_selection.Width = _mouse_selection.Height = 0;
      FieldInfo images = new FieldInfo("VISOR_IMAGENES_TEXT",
                          "VISOR_IMAGENES_VALUE",
                          FieldInfo.FieldSource.image,
                          new Rectangle(60, 250, 150, 35));
      FieldInfo cursor = new FieldInfo("VISOR_CURSOR_TEXT",
                          "VISOR_CURSOR_VALUE",
                          FieldInfo.FieldSource.image,
                          new Rectangle(350, 250, 150, 35));

      this.DrawField(drawingArea, images);
      this.PopulateHintDataGridView(_hint_datagridview, cursor, images);
      this.DrawDataBox(drawingArea, _hint_datagridview, new Rectangle(400, 300, 150, 35));
      this.DrawField(drawingArea, cursor);
      this.DrawFieldDataBox(drawingArea, images, string.Empty);
      Cursors.Hand.Draw(drawingArea, new Rectangle(375, 280, 150, 35));
    }//void PaintInactive(Graphics drawingArea)

    /// <summary>
    /// Prepara el cambio de tamaño de la ventana del panel
    /// </summary>
    /// <param name="e">argumentos del evento</param>
    protected override void OnResize(System.EventArgs e)
    {
      base.OnResize(e);
      // A resize refits the image when a fit option is set and rebuilds the buffer for the new
      // size.
      this.prepare_image();
    }//void OnResize(System.EventArgs e)

    /// <summary>
    /// Evento que se ejecuta para capturar el movimiento de la rueda del Mouse.
    /// </summary>
    /// <param name="e">argumentos del evento.</param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);
      Invalidate();
    }//void OnMouseWheel(MouseEventArgs e)

    /// <summary>
    /// Evento que se ejecuta para capturar el evento del scroll in Win32.
    /// </summary>
    /// <param name="e">argumentos del evento.</param>
    protected override void OnScroll(ScrollEventArgs e)
    {
      base.OnScroll(e);
      Invalidate();
    }//void OnScroll(ScrollEventArgs e)

    /// <summary>
    /// Method to handle the paint methods
    /// </summary>
    /// <param name="pe">the event argument</param>
    protected override void OnPaint(PaintEventArgs pe)
    {
      // In design mode a sample with a selection, two fields and their boxes is painted instead of
      // a document.
      if (this.DesignMode)
        this.PaintInactive(pe.Graphics);
      else if (_buffer != null && _buffer.Graphics != null)
      {
        // The full frame is painted into the off screen buffer and then copied to the screen in
        // one render.
        this.PaintActive(_buffer.Graphics);
        _buffer.Render(pe.Graphics);
      }
    }//void OnPaint(PaintEventArgs pe)

    /// <summary>
    /// Evento que se ejecuta de forma previa a la destrucción del objeto.
    /// </summary>
    /// <param name="sender">objeto que envía el evento</param>
    /// <param name="e">argumentos del evento.</param>
    private void OnDispose(object sender, System.EventArgs e)
    {
      if (_buffer != null)
        _buffer.Dispose();
    }//void OnDispose(object sender, System.EventArgs e)

    /// <summary>
    /// Repaint the image
    /// </summary>
    private void DoRepaint()
    {
      // show the btomap in the controls area
      if (_buffer != null)
        this.PaintActive(_buffer.Graphics);
    }//void DoRepaint()

    /// <summary>
    /// To paint the document and its fields
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    private void PaintActive(Graphics drawingArea)
    {
      if (drawingArea == null)
        return;
      if (_inner_image != null)
      {
        int width = this.Width;
        int height = this.Height;
        int hscroll = this.HScroll ? this.HorizontalScroll.Value : 0;
        int vscroll = this.VScroll ? this.VerticalScroll.Value : 0;

        drawingArea.Clear(Color.White);
        // Only the part of the scaled image under the current scroll offsets is copied, at a one
        // to one pixel ratio.
        drawingArea.DrawImage(_inner_visible_image,
          new Rectangle(0, 0, width, height),
          new Rectangle(hscroll, vscroll, width, height), GraphicsUnit.Pixel);
        // While a zoom selection rectangle is being dragged the fields are not drawn, only the
        // selection.
        if (_mouse_selection.IsEmpty)
          DrawFields(drawingArea);
        else
          DrawSelectionRectangle(drawingArea);
      }
    }//void PaintActive(Graphics drawingArea)

    /// <summary>
    /// To paint the selction control area
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    private void DrawSelectionRectangle(Graphics drawingArea)
    {
      Rectangle mouse_selection = _mouse_selection;
      // A drag up or left gives a negative width or height; it is flipped here so the rectangle
      // drawn is the same area with positive size, without changing the stored selection.
      if (mouse_selection.Width < 0)
      {
        mouse_selection.Width = Math.Abs(mouse_selection.Width);
        mouse_selection.X = mouse_selection.X - mouse_selection.Width;
      }
      if (mouse_selection.Height < 0)
      {
        mouse_selection.Height = Math.Abs(mouse_selection.Height);
        mouse_selection.Y = mouse_selection.Y - mouse_selection.Height;
      }
      DrawingHelper.DrawRectangle(
        drawingArea, mouse_selection,
        this.SelectionColor, this.SelectionBorderColor,
        this.SelectionBorderSize, this.SelectionColorOpacity);
    }//void DrawSelectionRectangle(Graphics drawingArea)

    /// <summary>
    /// To paint the fields
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    private void DrawFields(Graphics drawingArea)
    {
      int hscroll = this.HScroll ? this.HorizontalScroll.Value : 0;
      int vscroll = this.VScroll ? this.VerticalScroll.Value : 0;
      int width = this.Width;
      int height = this.Height;
      int lastFieldsCount = _visible_fields.Count;
      // The visible list is copied before drawing so that hover changes made during painting do
      // not alter the arrays being walked.
      FieldInfo[] lastfields = new FieldInfo[lastFieldsCount];
      _visible_fields.CopyTo(lastfields);
      FieldInfo[] fields = null;

      // Se dibujan todas las zonas primero
      if (ShowAllRegions)
      {
        fields = new FieldInfo[_regions.Fields.Count];
        _regions.Fields.CopyTo(fields, 0);
      }
      else
        fields = lastfields;

      if (fields.Length > 0)
      {
        for (int i = 0; i < fields.Length; i++)
        {
          FieldInfo field = fields[i];
          // The highlighted field is skipped in both passes and drawn last, so its marker and box
          // are painted on top of the others.
          if (field != null && field != _highlighted_field)
          {
            // Unless OCR regions are enabled, only fields whose source is image are drawn.
            if (!_use_ocr_regions)
            {
              if (field.Source == FieldInfo.FieldSource.image)
                this.DrawField(drawingArea, field);
            }
            else
              this.DrawField(drawingArea, field);
          }
        }
      }

      // Se dibujan las burbujas
      if (lastFieldsCount > 0 && !this.IsSearchingFieldAsignment())
      {
        for (int i = 0; i < lastfields.Length; i++)
        {
          FieldInfo field = lastfields[i];
          if (field != null && field != _highlighted_field)
          {
            if (!_use_ocr_regions)
            {
              if (field.Source == FieldInfo.FieldSource.image)
                this.DrawFieldDataBox(drawingArea, field, string.Empty);
            }
            else
              this.DrawFieldDataBox(drawingArea, field, string.Empty);
          }
        }
      }

      // se busca dibujar la zona el ultimo para pintarla en la parte superior
      if (_highlighted_field != null)
      {
        this.DrawField(drawingArea, _highlighted_field);
        this.DrawFieldDataBox(drawingArea, _highlighted_field, string.Empty);
      }
    }//void DrawFields(Graphics drawingArea)

    /// <summary>
    /// to draw the individual highligted field
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    /// <param name="field">the field to paint</param>
    private void DrawField(Graphics drawingArea, FieldInfo field)
    {
      int hscroll = this.HScroll ? this.HorizontalScroll.Value : 0;
      int vscroll = this.VScroll ? this.VerticalScroll.Value : 0;
      Rectangle zone = field.Zone;
      // Field zones are stored in original image coordinates; they are scaled by the zoom and
      // shifted by the scroll offsets to get client coordinates.
      Rectangle field_width = DrawingHelper.ScaleRectangle(zone, _zoom);
      field_width.Offset(-hscroll, -vscroll);

      // to show the marker only if the theorical position of the field is visible (the stored rectangle position, no the scored one)
      // to get the overlay last letters
      if (field_width.IntersectsWith(this.ClientRectangle))
      {
        field_width.Inflate(15, 5);
        DrawingHelper.DrawRectangle(
          drawingArea, field_width,
          this.FieldColor, this.FieldBorderColor,
          this.FieldBorderSize, this.FieldColorOpacity);
      }
    }//void DrawField(Graphics drawingArea, FieldInfo field)

    /// <summary>
    /// to draw the individual highligted field and the contents
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    /// <param name="field">the field to paint</param>
    /// <param name="assigment_name">the name of the field in conflict, empty for none</param>
    private void DrawFieldDataBox(Graphics drawingArea, FieldInfo field, string assigment_name)
    {
      int hscroll = this.HScroll ? this.HorizontalScroll.Value : 0;
      int vscroll = this.VScroll ? this.VerticalScroll.Value : 0;
      Rectangle zone = field.Zone;
      Rectangle field_width = DrawingHelper.ScaleRectangle(zone, _zoom);
      field_width.Offset(-hscroll, -vscroll);

      // to show the marker only if the theorical position of the field is visible (the stored rectangle position, no the scored one)
      // to get the overlay last letters
      if (field_width.IntersectsWith(this.ClientRectangle))
      {
        field_width.Inflate(15, 5);
        FieldInfo conflict = this.search_viewfield(assigment_name);
        this.DrawValidatorBox(drawingArea, field_width, field, conflict);
      }
    }//void DrawFieldDataBox(Graphics drawingArea, FieldInfo field, string assigment_name)

    /// <summary>
    /// to find the field with the given name, or a computed empty one if there is none
    /// </summary>
    /// <param name="name">the name of the field, empty for none</param>
    /// <returns>the field found, null when no name is given</returns>
    private FieldInfo search_viewfield(string name)
    {
      FieldInfo field = null;
      // An empty name means no conflict field, and null is returned; a name not found in the
      // regions gives a placeholder field with source computed, an empty value and an empty zone.
      if (name != string.Empty)
      {
        field = _regions.FindByName(name);
        if (field == null)
          field = new FieldInfo(name, string.Empty, FieldInfo.FieldSource.computed, default(Rectangle));
      }
      return field;
    }//FieldInfo search_viewfield(string name)

    /// <summary>
    /// show the hint data box
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    /// <param name="region">the image zone location</param>
    /// <param name="field">the assigned field</param>
    /// <param name="conflict">the field that displays the info box (could be an empty field meaning than the info box is show for cursor assigment)</param>
    private void DrawValidatorBox(Graphics drawingArea, Rectangle region, FieldInfo field, FieldInfo conflict)
    {
      const int boxheader = 30;
      const int boxarrow = 15;
      int offsetx = -5;
      int offsety = 2;
      this.PopulateHintDataGridView(_hint_datagridview, field, conflict);
      Size width_box = new Size(_hint_datagridview.Width, _hint_datagridview.Height);
      Size marker_size = new Size(boxarrow, boxheader);
      Point marker_offset = new Point(offsetx, offsety);
      Rectangle point;
      point = default(Rectangle);
      FieldBoxPlacement orientation = this.ScoreHintBoxScreenLocation(ref point, region, width_box, marker_size, marker_offset);

      Rectangle final_box_location = default(Rectangle);
      switch (orientation)
      {
        case FieldBoxPlacement.down:
        case FieldBoxPlacement.leftdown:
          final_box_location.Location = point.Location;
          final_box_location.Size = width_box;
          break;
        case FieldBoxPlacement.up:
        case FieldBoxPlacement.leftup:
          final_box_location.Location = point.Location;
          // For up placements the box sits below the field, so it is moved down by the marker
          // height to leave room for the arrow above it.
          final_box_location.Y = final_box_location.Y + marker_size.Height;
          final_box_location.Size = width_box;
          break;
      }
      this.DrawDataBox(drawingArea,
        field, _hint_datagridview,
        point, final_box_location,
        region, orientation, marker_size);
    }//void DrawValidatorBox(Graphics drawingArea, Rectangle region, FieldInfo field, FieldInfo conflict)
  
    /// <summary>
    /// to paint the information box
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    /// <param name="marker_point">the marker information</param>
    /// <param name="box_point">the datagrivew information</param>
    /// <param name="region">the image zone location</param>
    /// <param name="orientation">the box to image location</param>
    /// <param name="marker_size">the marker size</param>
    private void DrawDataBox(Graphics drawingArea, FieldInfo field, DataGridView datagrid,
      Rectangle marker_point, Rectangle box_point,
      Rectangle region, FieldBoxPlacement orientation, Size marker_size)
    {
      Rectangle final_marker_location = marker_point;
      Point[] marker_points = new Point[3];
      Point marker_point_base = new Point(0, 0);
      Point marker_point_left = new Point(0, 0);
      Point marker_point_right = new Point(0, 0);
      const int cursor_xoffset = 40;
      switch (orientation)
      {
        case FieldBoxPlacement.down:
          // The marker area loses the box height part it shares; the arrow tip sits 40 pixels in
          // from the box side and is moved to the middle of the field when that would pass the
          // field's right edge.
          final_marker_location.Height = final_marker_location.Height - marker_size.Height;
          marker_point_base.Offset(final_marker_location.X + cursor_xoffset,
            final_marker_location.Y + final_marker_location.Height - 2);
          if (marker_point_base.X > region.X + region.Width)
            marker_point_base.X = region.X + region.Width / 2;
          marker_point_left.Offset(marker_point_base.X + marker_size.Width, marker_point_base.Y - 2);
          marker_point_right.Offset(marker_point_base.X, marker_point_base.Y + marker_size.Height);
          break;
        case FieldBoxPlacement.up:
          final_marker_location.Y = final_marker_location.Y + marker_size.Height;
          final_marker_location.Height = final_marker_location.Height - marker_size.Height;
          marker_point_base.Offset(final_marker_location.X + cursor_xoffset, final_marker_location.Y + 2);
          if (marker_point_base.X > region.X + region.Width)
            marker_point_base.X = region.X + region.Width / 2;
          marker_point_left.Offset(marker_point_base.X + marker_size.Width, marker_point_base.Y + 2);
          marker_point_right.Offset(marker_point_left.X, marker_point_base.Y - marker_size.Height);
          break;
        case FieldBoxPlacement.leftdown:
          final_marker_location.Height = final_marker_location.Height - marker_size.Height;
          marker_point_base.Offset(final_marker_location.X + final_marker_location.Width - cursor_xoffset,
            final_marker_location.Y + final_marker_location.Height - 2);
          if (marker_point_base.X > region.X + region.Width)
            marker_point_base.X = region.X + region.Width / 2;
          marker_point_left.Offset(marker_point_base.X + marker_size.Width, marker_point_base.Y - 2);
          marker_point_right.Offset(marker_point_left.X, marker_point_base.Y + marker_size.Height);
          break;
        case FieldBoxPlacement.leftup:
          final_marker_location.Y = final_marker_location.Y + marker_size.Height;
          final_marker_location.Height = final_marker_location.Height - marker_size.Height;
          marker_point_base.Offset(final_marker_location.X + final_marker_location.Width - cursor_xoffset,
            final_marker_location.Y + 2);
          if (marker_point_base.X > region.X + region.Width)
            marker_point_base.X = region.X + region.Width / 2;
          marker_point_left.Offset(marker_point_base.X + marker_size.Width, marker_point_base.Y + 2);
          marker_point_right.Offset(marker_point_left.X, marker_point_base.Y - marker_size.Height);
          break;
      }

      marker_points[0] = marker_point_base;
      marker_points[1] = marker_point_right;
      marker_points[2] = marker_point_left;

      // The arrow is filled with the row header background color and outlined with a darker
      // version of it.
      SolidBrush pen_marker = new SolidBrush(_hint_datagridview.RowHeadersDefaultCellStyle.BackColor);
      Pen outline_marker = new Pen(ControlPaint.DarkDark(_hint_datagridview.RowHeadersDefaultCellStyle.BackColor));
      drawingArea.FillPolygon(pen_marker, marker_points);
      drawingArea.DrawPolygon(outline_marker, marker_points);
      this.DrawDataBox(drawingArea, datagrid, box_point);
      pen_marker.Dispose();
      outline_marker.Dispose();
    }//void DrawDataBox(Graphics drawingArea, FieldInfo field, DataGridView datagrid, ...)

    /// <summary>
    /// Paint the datagridview 
    /// </summary>
    /// <param name="drawingArea">the graphicts where to paint</param>
    /// <param name="datagrid">the datagridview to paint</param>
    /// <param name="box_point">the location where to paint</param>
    private void DrawDataBox(Graphics drawingArea, DataGridView datagrid, Rectangle box_point)
    {
      // The grid is rendered into a temporary bitmap and its background color is made transparent,
      // so only the cells appear over the page.
      Rectangle darawing_rectangle = new Rectangle(0, 0, datagrid.Width, datagrid.Height);

      // in 2 steps to prevent marshalling exception
      Bitmap buffer;
      Size tmpSize = darawing_rectangle.Size;
      // The grid never sits on a form; its Width and Height set by PopulateHintDataGridView decide
      // the size of the rendered bitmap.
      buffer = new Bitmap(tmpSize.Width, darawing_rectangle.Size.Height);

      // draw the bitmap
      _hint_datagridview.DrawToBitmap(buffer, darawing_rectangle);
      buffer.MakeTransparent(DrawingHelper.MaskTransparentColor);
      drawingArea.DrawImage(buffer, box_point.Location);
      buffer.Dispose();
    }//void DrawDataBox(Graphics drawingArea, DataGridView datagrid, Rectangle box_point)

    /// <summary>
    /// to update the fraction of the source image to display in the viewer area when the scale is changed
    /// </summary>
    /// <param name="zoom">the scale to use</param>
    private bool draw_image_zone(float zoom)
    {
      bool done = true;
      // At zoom 1 the visible image is the original bitmap itself, not a copy; code that disposes
      // the visible image must check it is not the original first.
      if (zoom == 1)
        _inner_visible_image = _inner_image;
      else
      {
        // Fraction to scale the image area
        int zone_width = _inner_image.Width;
        int zone_height = _inner_image.Height;
        int zone_x = 0;
        int zone_y = 0;
        int new_width = (int)(zone_width * zoom);
        int new_height = (int)(zone_height * zoom);
        // Scaled sizes below 100 or at 6000 and above are refused and the method returns false,
        // leaving the previous visible image and zoom untouched. For example a 2480 pixel wide
        // page at zoom 2.5 gives 6200 and is refused.
        if ((new_width < 100) || (new_width >= 6000) || (new_height < 100) || (new_height >= 6000))
          done = false;
        else
        {

          // Dipose the old bitmap pfm lost
          if (_inner_visible_image != null && _inner_visible_image != _inner_image)
            _inner_visible_image.Dispose();

          // Redimension the bitmap
          _inner_visible_image = new Bitmap(new_width, new_height);
          Rectangle source_area = new Rectangle(zone_x, zone_y, zone_width, zone_height);
          Rectangle recipient_area = new Rectangle(0, 0, _inner_visible_image.Width, _inner_visible_image.Height);
          done = DrawingHelper.CopyBitmap(_inner_image, source_area, _inner_visible_image, recipient_area);
        }
      }
      return done;
    }//bool draw_image_zone(float zoom)

    /// <summary>
    /// Safely copy a part of the displayed image to a recipient bitmap area
    /// </summary>
    /// <param name="recipient">the recipient bitmap to draw to</param>
    /// <param name="recipient_rect">the displayed image area to copy</param>
    private void copy_source_image_to_bitmap(Bitmap recipient, Rectangle recipient_rect)
    {
      Rectangle source_rect = new Rectangle(0, 0, recipient.Width, recipient.Height);
      DrawingHelper.CopyBitmap(_inner_visible_image, recipient_rect, recipient, source_rect);
    }//void copy_source_image_to_bitmap(Bitmap recipient, Rectangle recipient_rect)

    /// <summary>
    /// to ensure the zone of the given field is visible 
    /// </summary>
    /// <param name="field">the field to ensure is visible</param>
    private void ScrollToField(FieldInfo field)
    {
      if (field != null)
      {
        Rectangle scaled_zone;
        if (!field.Zone.IsEmpty)
        {
          scaled_zone = DrawingHelper.ScaleRectangle(field.Zone, _zoom);
          this.ScrollZone(scaled_zone);
        }
      }
    }//void ScrollToField(FieldInfo field)

    /// <summary>
    /// to ensure the givenzone of the image is visible 
    /// </summary>
    /// <param name="region">the zone to ensure is visible</param>
    private void ScrollZone(Rectangle region)
    {
      // to check if the current source image is near the region to show
      if (!this.VisibleArea().Contains(region))
      {
        // The scroll centers the region in the control, and ScrollTo clamps it to the scroll
        // range.
        int vertical = region.Y + region.Height / 2 - this.Height / 2;
        int horizontal = region.X + region.Width / 2 - this.Width / 2;
        this.ScrollTo(vertical, horizontal);
      }
    }

    /// <summary>
    /// to move the image visible area to a new visible area
    /// </summary>
    /// <param name="y">the vertical scroll value to move to</param>
    /// <param name="x">the horizontal scroll value to move to</param>
    private void ScrollTo(int y, int x)
    {
      bool moved = false;

      // move down and up on the image
      if (this.VScroll)
      {
        // Values are clamped between the scroll bar minimum and maximum, and an axis without a
        // scroll bar is left alone.
        y = Math.Min(Math.Max(y, this.VerticalScroll.Minimum), this.VerticalScroll.Maximum);
        if (this.VerticalScroll.Value != y)
        {
          this.VerticalScroll.Value = y;
          moved = true;
        }
      }

      // move rigth and left on the image
      if (this.HScroll)
      {
        x = Math.Min(Math.Max(x, this.HorizontalScroll.Minimum), this.HorizontalScroll.Maximum);
        if (this.HorizontalScroll.Value != x)
        {
          this.HorizontalScroll.Value = x;
          moved = true;
        }
      }

      // update the scroll values
      if (moved)
        this.PerformLayout();
    }//void ScrollTo(int y, int x)

    /// <summary>
    /// Get the visible area of the image
    /// </summary>
    private Rectangle VisibleArea()
    {
      int width = this.Width;
      int height = this.Height;
      int x = this.HScroll ? this.HorizontalScroll.Value : 0;
      int y = this.VScroll ? this.VerticalScroll.Value : 0;
      return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// give the coordinates of the box to show in a free area of the control close to the image area (when possible)
    /// </summary>
    /// <param name="final_point">the resulting box and marker area</param>
    /// <param name="image_area">the image visible area of the control</param>
    /// <param name="width_box">the box size</param>
    /// <param name="marker_point">the marker size</param>
    /// <param name="marker_offset">a extra maker size to ensure free space around</param>
    /// <returns>the placement of the box around the image area</returns>
    private FieldBoxPlacement ScoreHintBoxScreenLocation(ref Rectangle final_point,
      Rectangle image_area,
      Size width_box,
      Size marker_point,
      Point marker_offset)
    {
      FieldBoxPlacement rc = FieldBoxPlacement.down;

      // tamaño de la zona complementaria para no formar capa
      Size themarker = new Size(width_box.Width, width_box.Height);

      // recalcular con el posible tamaño de la zona complementaria
      themarker.Height = themarker.Height + marker_point.Height;
      int ptox = image_area.X + marker_offset.X;
      // The box is first placed above the field, its bottom leaving a gap of the marker height
      // plus offsety. If that goes above the top it moves below the field and the placement
      // becomes up.
      int ptoy = image_area.Y - (themarker.Height + marker_offset.Y);
      // A negative x is moved to the marker offset margin, so the box starts 5 pixels in from the
      // left edge.
      if (ptox < 0)
        ptox = -marker_offset.X;
      if (ptoy < 0)
      {
        rc = FieldBoxPlacement.up;
        ptoy = image_area.Y + image_area.Height;
      }
      // If the box would run past the right edge it is aligned to the right edge minus twice the
      // offset margin, and the placement becomes the left variant.
      if (ptox + themarker.Width > this.ClientRectangle.Width)
      {
        rc = (rc == FieldBoxPlacement.up) ? FieldBoxPlacement.leftup : FieldBoxPlacement.leftdown;
        ptox = this.ClientRectangle.Width - (width_box.Width + (-(marker_offset.X * 2)));
      }

      final_point.X = ptox;
      final_point.Y = ptoy;
      // The returned rectangle holds the box plus the marker height; callers split it into the box
      // and the arrow.
      final_point.Width = themarker.Width;
      final_point.Height = themarker.Height;
      return rc;
    }//FieldBoxPlacement ScoreHintBoxScreenLocation(...)

    /// <summary>
    /// Give style to the data grid and header for presentation
    /// </summary>
    private void initialize_box_hintinstructions()
    {
      _hint_datagridview.AutoSize = true;
      _hint_datagridview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
      _hint_datagridview.BorderStyle = BorderStyle.None;
      _hint_datagridview.ReadOnly = true;
      _hint_datagridview.ShowEditingIcon = false;
      _hint_datagridview.ShowRowErrors = true;
      _hint_datagridview.AllowUserToAddRows = false;
      _hint_datagridview.AllowUserToDeleteRows = false;
      _hint_datagridview.RowHeadersVisible = false;
      _hint_datagridview.BackgroundColor = DrawingHelper.MaskTransparentColor;
      _hint_datagridview.ScrollBars = ScrollBars.None;
      _hint_datagridview.MultiSelect = false;
      _hint_datagridview.EnableHeadersVisualStyles = false;
      _hint_datagridview.SelectionMode = DataGridViewSelectionMode.CellSelect;
      // The style fields start out as the grid's own default style objects, so several of them
      // share one instance and a change to one shows in the others.
      _informationbox_rowheader_fieldname_style = _hint_datagridview.RowHeadersDefaultCellStyle;
      _hint_datagridview.RowHeadersDefaultCellStyle.SelectionBackColor = _hint_datagridview.RowHeadersDefaultCellStyle.BackColor;
      _hint_datagridview.RowHeadersDefaultCellStyle.SelectionForeColor = _hint_datagridview.RowHeadersDefaultCellStyle.ForeColor;
      _hint_datagridview.DefaultCellStyle.SelectionBackColor = _hint_datagridview.DefaultCellStyle.BackColor;
      _hint_datagridview.DefaultCellStyle.SelectionForeColor = _hint_datagridview.DefaultCellStyle.ForeColor;

      _informationbox_rowheader_fieldvalue_style = _hint_datagridview.RowHeadersDefaultCellStyle;
      _informationbox_header_field_col_style = _hint_datagridview.ColumnHeadersDefaultCellStyle;
      _informationbox_header_conflict_col_style = _hint_datagridview.ColumnHeadersDefaultCellStyle;
      _informationbox_cell_fieldname_style = _hint_datagridview.DefaultCellStyle;
      _informationbox_cell_fieldvalue_style = _hint_datagridview.DefaultCellStyle;
      _informationbox_cell_fieldname_conflict_style = _hint_datagridview.DefaultCellStyle;
      _informationbox_cell_fieldvalue_conflict_style = _hint_datagridview.DefaultCellStyle;

      // crear las filas y columnas previstas
      this.AddDataGridViewColumns(_hint_datagridview);
    }//void initialize_box_hintinstructions()

    /// <summary>
    /// Outside the designer a style change is not repainted here; it is picked up when the next
    /// hint box is drawn.
    /// </summary>
    private void ApplyHintDataGridViewStyles()
    {
      if (this.DesignMode)
        this.Invalidate();
    }//void ApplyHintDataGridViewStyles()

    private void AddDataGridViewColumns(DataGridView datagrid)
    {
      // la columna del encabezado de fila
      datagrid.Columns.Clear();
      DataGridViewTextBoxColumn rowheader_column =
        new DataGridViewTextBoxColumn();
      rowheader_column.DataPropertyName = rowheader_column.Name = _hint_datagridview_rowheader_name;
      rowheader_column.HeaderText = string.Empty;
      rowheader_column.DefaultCellStyle = _informationbox_rowheader_fieldname_style;
      rowheader_column.SortMode = DataGridViewColumnSortMode.NotSortable;
      datagrid.Columns.Add(rowheader_column);
      rowheader_column.Visible = false;

      // la columna del campo
      DataGridViewTextBoxColumn fieldcolumn =
        new DataGridViewTextBoxColumn();
      fieldcolumn.DataPropertyName = fieldcolumn.Name = _hint_datagridview_fieldname;
      fieldcolumn.HeaderText = Multilenguaje.Multilenguaje.GetString("CAMPO_CONFLICTIVO");
      fieldcolumn.SortMode = DataGridViewColumnSortMode.NotSortable;
      datagrid.Columns.Add(fieldcolumn);

      // la columna del metodo
      DataGridViewTextBoxColumn methodcolumn =
        new DataGridViewTextBoxColumn();
      methodcolumn.DataPropertyName = methodcolumn.Name = _hint_datagridview_assigment;
      methodcolumn.HeaderText = Multilenguaje.Multilenguaje.GetString("METODO_ASIGNACION");
      methodcolumn.SortMode = DataGridViewColumnSortMode.NotSortable;
      datagrid.Columns.Add(methodcolumn);

      datagrid.ClearSelection();
    }//void AddDataGridViewColumns(DataGridView datagrid)

    private void ApplyStyleHintDataGridView(DataGridView datagrid)
    {
      // The styles are applied only when both rows are present, that is the name row and the
      // content row; an empty grid only has its selection cleared.
      if (datagrid.RowCount == 2)
      {
        DataGridViewRow row_last = datagrid.Rows[0];
        DataGridViewRow row_ocr = datagrid.Rows[1];

        // obtener las columnas
        DataGridViewColumn col_method = datagrid.Columns[_hint_datagridview_assigment];
        DataGridViewColumn col_field = datagrid.Columns[_hint_datagridview_fieldname];
        DataGridViewColumn col_rowheader = datagrid.Columns[_hint_datagridview_rowheader_name];
        // The row header column is hidden, and its header is painted in the mask color so it
        // renders transparent.
        col_rowheader.HeaderCell.Style.BackColor = DrawingHelper.MaskTransparentColor;
        col_field.HeaderCell.Style = this._informationbox_header_field_col_style;
        col_method.HeaderCell.Style = this._informationbox_header_conflict_col_style;

        row_last.Cells[_hint_datagridview_rowheader_name].Style = this._informationbox_rowheader_fieldname_style;
        row_last.Cells[_hint_datagridview_fieldname].Style = this._informationbox_cell_fieldname_style;
        row_last.Cells[_hint_datagridview_assigment].Style = this._informationbox_cell_fieldname_conflict_style;

        row_ocr.Cells[_hint_datagridview_rowheader_name].Style = this._informationbox_rowheader_fieldvalue_style;
        row_ocr.Cells[_hint_datagridview_fieldname].Style = this._informationbox_cell_fieldvalue_style;
        row_ocr.Cells[_hint_datagridview_assigment].Style = this._informationbox_cell_fieldvalue_conflict_style;
      }
      datagrid.ClearSelection();
    }//void ApplyStyleHintDataGridView(DataGridView datagrid)

    private void PopulateHintDataGridView(DataGridView datagrid, FieldInfo field, FieldInfo conflict)
    {
      // columns size
      this.AddDataGridViewColumns(datagrid);
      int datagrid_width = 0;
      int datagrid_height = 0;
      FieldInfo last_field = null;
      FieldInfo ocr_field = null;
      string field_name = string.Empty;
      string field_last = string.Empty;
      string field_method = string.Empty;
      string ocr_value = string.Empty;

      // obtener los datos
      ocr_field = conflict != null ? field : null;
      last_field = conflict != null ? conflict : field;

      // datagrid.center and view
      datagrid.Rows.Clear();
      if (field != null || conflict != null)
      {
        // A missing field or a computed placeholder is shown with the localized text for a
        // nonexistent field.
        field_name = last_field != null && last_field.Source != FieldInfo.FieldSource.computed ? Multilenguaje.Multilenguaje.GetString(last_field.Name) : Multilenguaje.Multilenguaje.GetString("CAMPO_INEXISTENTE");
        field_method = ocr_field != null
          && ocr_field.Source == FieldInfo.FieldSource.image ? Multilenguaje.Multilenguaje.GetString(ocr_field.Name) : Multilenguaje.Multilenguaje.GetString("CAMPO_INEXISTENTE");
        field_last = last_field != null ? last_field.ValidatorValue: string.Empty;
        ocr_value = ocr_field != null ? ocr_field.OcrValue : string.Empty;

        // to remove the in cnversing field
        if (ocr_field != null
          && last_field != null
          && ocr_field.Source != FieldInfo.FieldSource.image
          && last_field.Value == string.Empty)
        {
          field_last = ocr_field.OcrValue;
          ocr_field = null;
        }

        // to hidde or show the last column is there is a information the ocr info
        datagrid.Columns[_hint_datagridview_assigment].Visible = !(ocr_field == null);
        datagrid.Rows.Add(Multilenguaje.Multilenguaje.GetString("CAMPO"), field_name, field_method);
        datagrid.Rows.Add(Multilenguaje.Multilenguaje.GetString("CONTENIDO"), field_last, ocr_value);
      }

      // apply styles and more behaivour
      this.ApplyStyleHintDataGridView(datagrid);
      datagrid.ClearSelection();
      datagrid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
      datagrid.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
      datagrid.Refresh();

      // compute datagrid size
      foreach (DataGridViewColumn column in datagrid.Columns)
      {
        if (column.Visible)
          datagrid_width = datagrid_width + column.Width + 15;
      }
      datagrid_height = _hint_datagridview.ColumnHeadersHeight;
      foreach (DataGridViewRow row in datagrid.Rows)
      {
        datagrid_height = datagrid_height + row.Height;
      }
      datagrid_width = datagrid_width + 1;
      datagrid_height = datagrid_height + 1;
      datagrid.Width = datagrid_width;
      datagrid.Height = datagrid_height;
    }//void PopulateHintDataGridView(DataGridView datagrid, FieldInfo field, FieldInfo conflict)

    /// <summary>
    /// The cursor built here is kept in a field so it lives as long as it is shown; the previous
    /// one is disposed before being replaced.
    /// </summary>
    private Cursor CreateDataGridViewCursor(DataGridView datagrid, Cursor marker_valid)
    {
      // to construct a bitmap with the datagridview image content
      Rectangle datagrid_position = new Rectangle(0, 0, 0, 0);
      datagrid_position.Size = new Size(datagrid.Width, datagrid.Height);
      Bitmap buffer;
      Size tmpSize = datagrid_position.Size;
      buffer = new Bitmap(tmpSize.Width, datagrid_position.Size.Height);
      _hint_datagridview.DrawToBitmap(buffer, datagrid_position);

      // create the cursor and return it
      if (_custom_drag_field_cursor != null)
        _custom_drag_field_cursor.Dispose();
      _custom_drag_field_cursor = new CursorBuilder();
      // The grid image and the given marker cursor are combined by CursorBuilder into the cursor
      // returned below.
      _custom_drag_field_cursor.n(buffer, marker_valid);
      buffer.Dispose();
      return _custom_drag_field_cursor.n();
    }//Cursor CreateDataGridViewCursor(DataGridView datagrid, Cursor marker_valid)

    private void DragValidateToField(FieldInfo field)
    {
      PopulateHintDataGridView(_hint_datagridview, field, null);
      // During a drag the cursor is set through Cursor.Current, which only lasts for the drag,
      // whereas the assignment variant sets the control's own Cursor so it persists between mouse
      // moves.
      Cursor.Current = this.CreateDataGridViewCursor(_hint_datagridview, Cursors.Hand);
    }//void DragValidateToField(FieldInfo field)

    private void DragValidateToField(FieldInfo field, string methodname)
    {
      FieldInfo conflict = this.search_viewfield(methodname);
      PopulateHintDataGridView(_hint_datagridview, field, conflict);
      this.Cursor = this.CreateDataGridViewCursor(_hint_datagridview, Cursors.Arrow);
    }//void DragValidateToField(FieldInfo field, string methodname)

    #region search frield assgnment custom tools
    private bool IsSearchingFieldAsignment()
    {
      // this method is called to indicate the user must pick a new validator to set as new owner of the given 
      // field, empty string fot not process and evaluate not already asigned fields
      return _search_field_name != string.Empty;
    }//bool IsSearchingFieldAsignment()
    
    private void PrepareToSearchFieldAssignment(string name)
    {
      // this method is called to indicate the user must pick a new validator to set as new owner of the given 
      // field, empty string fot not process and evaluate not already asigned fields
      _search_field_name = name;

      // show some help to find the field
      FieldInfo search = _regions.FindByName(name);
      // With no field under the mouse, the hint cursor shows only the name being searched for, and
      // the current field with that name is scrolled into view and highlighted.
      this.DragValidateToField(null, name);
      ShowField(search);
    }//void PrepareToSearchFieldAssignment(string name)

    private void CheckFieldAssignment(MouseEventArgs e)
    {
      // this method is called to update the assignment hint while the user moves the mouse over the fields
      if (this.IsSearchingFieldAsignment())
      {
        bool changed = this.CheckFieldsHover(e);
        if (changed)
        {
          // While searching, hovering over fields shows the innermost one as the candidate;
          // leaving all fields highlights the field that currently holds the searched name.
          if (_visible_fields.Count > 0)
          {
            FieldInfo m = this.search_major_field();
            this.DragValidateToField(m, _search_field_name);
          }
          else
          {
            this.DragValidateToField(null, _search_field_name);
            FieldInfo fieldfound = _regions.FindByName(_search_field_name);
            _highlighted_field = fieldfound;
          }
          this.Invalidate();
        }
      }
    }//void CheckFieldAssignment(MouseEventArgs e)

    private bool CancelFieldAssignment(bool force)
    {
      // force the hiddend of the not assigned fields out of the image field zone
      if (this.IsSearchingFieldAsignment())
      {
        // A forced cancel, from Escape or an empty name, ends the search without renaming; an
        // unforced one assigns the name to the innermost field under the mouse.
        if (_visible_fields.Count > 0 && !force)
        {
          FieldInfo m = this.search_major_field();
          String oldname = m.GetIndexFieldName();
          // The rename is skipped when the field already has the name, but the completion event is
          // still raised with the old name.
          if (oldname != _search_field_name)
            m.Rename(_search_field_name);
          NotifyFieldAssignmentComplete(m, oldname);
        }
        _search_field_name = string.Empty;
        _highlighted_field = null;
        this.Cursor = Cursors.Default;
        this.Invalidate();
      }
      return true;
    }//bool CancelFieldAssignment(bool force)
    #endregion
   
    private bool IsDraggingField()
    {
      return _dragged_field != null;
    }//bool IsDraggingField()
    
    private void BeginDragField(MouseEventArgs e)
    {
      // Check if a validate is located on the cursor position
      Point position = e.Location;
      List<FieldInfo> markers = this.FindValidateViewByLocation(position);
      if (markers.Count > 0)
      {
        FieldInfo marker = markers[0];
        _dragged_field = marker;
        // Two drags run one after the other: the first carries the field object for use inside the
        // process, the second its value as text for other targets.
        this.DoDragDrop(marker, DragDropEffects.Link); // for internal pourposes
        this.DoDragDrop(marker.Value, DragDropEffects.Copy); // for outter pourpouses
      }
    }//void BeginDragField(MouseEventArgs e)
    
    private void BeginManageDragFieldCursor(GiveFeedbackEventArgs e)
    {
      // The custom cursor replaces the default one only once per drag, while the default cursors
      // are still in use.
      if (this.IsDraggingField() && e.UseDefaultCursors)
      {
        e.UseDefaultCursors = false;
        if (_custom_drag_field_cursor != null)
          _custom_drag_field_cursor.Dispose();
        this.DragValidateToField(_dragged_field);
      }
    }//void BeginManageDragFieldCursor(GiveFeedbackEventArgs e)
    
    private void FinishDragField()
    {
      _dragged_field = null;
      _highlighted_field = null;
      this.Invalidate();
    }//void FinishDragField()
    #endregion
    
    #region new Zoom Tool
    /// <summary>
    /// to check if there is a active region and it has a valid size
    /// </summary>
    /// <returns>the status</returns>
    private bool HaveToShowMouseSelector()
    {
      return !_mouse_selection.IsEmpty;
    }//HaveToShowMouseSelector()

    private void BeginMouseSelection(Point position)
    {
      _mouse_selection.Location = position;
      // Inflating by one makes the rectangle non empty from the first press, so mouse moves are
      // handled as selection rather than as hover or drag.
      _mouse_selection.Inflate(1, 1);
      this.Invalidate();
    }//void BeginMouseSelection(Point position)

    private void DoMouseSelection(Point position)
    {
      _mouse_selection.Width = position.X - _mouse_selection.Location.X;
      _mouse_selection.Height = position.Y - _mouse_selection.Location.Y;
      this.Invalidate();
    }//void DoMouseSelection(Point position)

    private void EndMouseSelection(Point position)
    {
      if (this.HaveToShowMouseSelector())
      {
        bool scale_changed = this.SelectZone(_mouse_selection);
        this.CleanMouseSelection();
        if (scale_changed)
          this.Invalidate();
      }
    }//void EndMouseSelection(Point position)

    private void CleanMouseSelection()
    {
      _mouse_selection.X = _mouse_selection.Y = _mouse_selection.Width = _mouse_selection.Height = 0;
    }//void CleanMouseSelection()

    /// <summary>
    /// to zoom the image so the given zone fills the visible area
    /// </summary>
    /// <param name="zone">the selected zone of the visible area</param>
    /// <returns>if the scale has been changed</returns>
    private bool SelectZone(Rectangle zone)
    {
      Rectangle client_area = this.ClientRectangle;
      // The zoom factor is the smaller of the two ratios so the whole selection fits. For example
      // a 200 by 100 selection in a 764 by 669 area gives min(3.82, 6.69) = 3.82, so the zoom is
      // multiplied by 3.82.
      float scale_x = (float)client_area.Width / (float)Math.Abs(zone.Width);
      float scale_y = (float)this.ClientRectangle.Height / (float)Math.Abs(zone.Height);
      float scale = Math.Min(scale_x, scale_y);
      bool changed = true;
      if (scale == 1)
        changed = false;
      else
      {
        zone.Offset(this.HScroll ? this.HorizontalScroll.Value : 0, this.VScroll ? this.VerticalScroll.Value : 0);
        changed = this.set_zoom(scale * _zoom);
        if (changed)
        {
          // The selected zone is scaled only by the step just applied, not the full zoom.
          Rectangle scaled_zone = DrawingHelper.ScaleRectangle(zone, scale);
          this.ScrollZone(scaled_zone);
        }
      }
      return changed;
    }//bool SelectZone(Rectangle zone)

    private void BeginMouseControl(MouseEventArgs e)
    {
      Point position = e.Location;
      // A zoom selection starts only when the button is pressed with both Shift and Control held.
      bool ShiftPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
      bool ControlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
      if (ShiftPressed)
      {
        if (ControlPressed)
          this.BeginMouseSelection(position);
      }
    }//void BeginMouseControl(MouseEventArgs e)

    private void FinishFieldAssigment()
    {
      if (this.IsSearchingFieldAsignment())
        this.CancelFieldAssignment(false);
    }//void FinishFieldAssigment()
    
    private void ManageMouseSelector(MouseEventArgs e)
    {
      this.EndMouseSelection(e.Location);
    }//void ManageMouseSelector(MouseEventArgs e)
    #endregion

    #region new Validators hover and hit functions
    private FieldInfo search_major_field()
    {
      FieldInfo found = null;
      // Among overlapping fields the one whose zone is contained in the current choice wins, so
      // the result tends to the innermost zone; with no fields it returns null.
      foreach (FieldInfo marker in _visible_fields)
      {
        if (found == null)
          found = marker;
        else if (found.Zone.Contains(marker.Zone))
          found = marker;
      }
      return found;
    }//search_major_field()

    private bool CheckFieldsHover(MouseEventArgs e)
    {
      // check if there is any marker on the cursor position
      Point position = e.Location;
      List<FieldInfo> markers = this.FindValidateViewByLocation(position);
      bool changed = this.ListFieldChanges(markers);

      // if something changed, select the right markers, put the right color and invalidate
      // if there is just a marker, show hover info only
      if (changed)
      {
        // highlight the hover region not if there is something to highlight
        if (markers.Count > 0)
        {
          _visible_fields.Clear();
          for (int i = 0; i < markers.Count; i++)
          {
            _visible_fields.Add(markers[i]);
          }
          _highlighted_field = null;
          this.ExecMouseOverField(this.search_major_field());
        }
        // dehighlight any selected or hover field not if there is something to highlight
        else
        {
          this.ExecMouseOutField(this.search_major_field());
          _visible_fields.Clear();
        }
      }
      return changed;
    }//bool CheckFieldsHover(MouseEventArgs e)
    
    private void ManageHoverValidator(MouseEventArgs e)
    {
      bool changed = this.CheckFieldsHover(e);
      if (changed)
      {
        if (_visible_fields.Count > 0)
          this.Cursor = Cursors.Hand;
        else
          this.Cursor = Cursors.Default;
        _highlighted_field = null;
      }
      this.Invalidate();
    }//void ManageHoverValidator(MouseEventArgs e)

    private void ManageDragField(MouseEventArgs e)
    {
      Point position = e.Location;
      if (this.HaveToShowMouseSelector())
      {
        bool ShiftPressed = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
        bool ControlPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
        // Releasing Shift, Control or the left button during a selection ends it and applies the
        // zoom.
        if (ShiftPressed && ControlPressed && e.Button == MouseButtons.Left)
        {
          this.DoMouseSelection(position);
          return;
        }
        this.EndMouseSelection(position);
        return;
      }
      // Moving with the left button down over a field starts a drag, unless a drag is already
      // active.
      if (_dragged_field == null && e.Button == MouseButtons.Left)
        this.BeginDragField(e);
      else if (this.IsSearchingFieldAsignment())
        this.CheckFieldAssignment(e);
      else
        this.ManageHoverValidator(e);
    }//void ManageDragField(MouseEventArgs e)
    
    private List<FieldInfo> FindValidateViewByLocation(Point position)
    {
      // Mouse positions are converted from client coordinates to original image coordinates by
      // adding the scroll offsets and dividing by the zoom. For example at zoom 0.5 with vertical
      // scroll 100, a point at (40, 60) maps to (80, 320).
      Point real_source_position = new Point(
        position.X + this.HorizontalScroll.Value,
        position.Y + this.VerticalScroll.Value);

      // scale the image to the current image scale
      Point scaled_image_position = DrawingHelper.ScalePoint(real_source_position, 1 / _zoom);

      // search the region in the original sources
      List<FieldInfo> found_markers = _regions.FindByPoint(scaled_image_position);
      return found_markers;
    }//List<FieldInfo> FindValidateViewByLocation(Point position)
    
    private bool ListFieldChanges(List<FieldInfo> markers)
    {
      bool changed = false;
      int lastcount = _visible_fields.Count;
      int newcount = markers.Count;
      // The lists differ when their sizes differ, or when any element at the same position is not
      // equal.
      if (lastcount != newcount)
        changed = true;
      else
      {
        for (int i = 0; i < markers.Count; i++)
        {
          if (_visible_fields[i] == null || !markers[i].Equals(_visible_fields[i]))
          {
            changed = true;
            break;
          }
        }
      }
      return changed;
    }//bool ListFieldChanges(List<FieldInfo> markers)

    private void DoCopy()
    {
      // Ctrl+C copies the value of the innermost hovered field, or of the highlighted field when
      // nothing is hovered.
      if (_visible_fields != null && _visible_fields.Count > 0)
      {
        FieldInfo marker = this.search_major_field();
        if (!string.IsNullOrEmpty(marker.Value))
          Clipboard.SetText(marker.Value);
      }
      else if (_highlighted_field != null && !string.IsNullOrEmpty(_highlighted_field.Value))
        Clipboard.SetText(_highlighted_field.Value);
    }
    #endregion

    #region Assignment events 
    public event EventHandler<FieldsArguments> FieldAssignmentComplete
    {
      add { _FieldAssignmentComplete += value; }
      remove { _FieldAssignmentComplete -= value; }
    }//event EventHandler<FieldsArguments> FieldAssignmentComplete

    private void NotifyFieldAssignmentComplete(FieldInfo field, string oldname)
    {
      FieldsArguments e = new FieldsArguments();
      e.Field = field;
      e.OldName = oldname;
      OnFieldAssignmentComplete(e);
    }//void NotifyFieldAssignmentComplete(FieldInfo field, string oldname)

    public virtual void OnFieldAssignmentComplete(FieldsArguments e)
    {
      if (_FieldAssignmentComplete != null)
        _FieldAssignmentComplete(this, e);
    }//void OnFieldAssignmentComplete(FieldsArguments e)
    #endregion

    #region click on field events
    public event EventHandler<FieldsArguments> ClickOnField
    {
      add { _ClickOnField += value; }
      remove { _ClickOnField -= value; }
    }//event EventHandler<FieldsArguments> ClickOnField
    
    private void ExecFieldClicl(FieldInfo search_major_field)
    {
      FieldsArguments e = new FieldsArguments();
      e.Field = search_major_field;
      this.OnClickOnField(e);
    }//void ExecFieldClicl(FieldInfo search_major_field)
    
    public virtual void OnClickOnField(FieldsArguments e)
    {
      if (_ClickOnField != null)
        _ClickOnField(this, e);
    }//void OnClickOnField(FieldsArguments e)
    #endregion
    
    #region mouse over field events
    public event EventHandler<FieldsArguments> MouseOverField
    {
      add { _MouseOverField += value; }
      remove { _MouseOverField -= value; }
    }//event EventHandler<FieldsArguments> MouseOverField
    
    private void ExecMouseOverField(FieldInfo search_major_field)
    {
      FieldsArguments e = new FieldsArguments();
      e.Field = search_major_field;
      this.OnMouseOverField(e);
    }//void ExecMouseOverField(FieldInfo search_major_field)
    
    public virtual void OnMouseOverField(FieldsArguments e)
    {
      if (_MouseOverField != null)
        _MouseOverField(this, e);
    }//void OnMouseOverField(FieldsArguments e)
    #endregion
    
    #region mouse out field events
    public event EventHandler<FieldsArguments> MouseOutField
    {
      add { _MouseOutField += value; }
      remove { _MouseOutField -= value; }
    }//event EventHandler<FieldsArguments> MouseOutField
    
    private void ExecMouseOutField(FieldInfo search_major_field)
    {
      FieldsArguments e = new FieldsArguments();
      e.Field = search_major_field;
      this.OnMouseOutField(e);
    }//void ExecMouseOutField(FieldInfo search_major_field)
    
    public virtual void OnMouseOutField(FieldsArguments e)
    {
      if (_MouseOutField != null)
        _MouseOutField(this, e);
    }//void OnMouseOutField(FieldsArguments e)
    #endregion

    #region manejadores de control
    /// <summary>
    /// Notifies the click over the main field under the mouse
    /// </summary>
    /// <param name="e">argumentos del evento</param>
    protected override void OnClick(EventArgs e)
    {
      // The click event carries the innermost field under the mouse and is raised only when some
      // field is hovered.
      if (_visible_fields.Count > 0)
        this.ExecFieldClicl(this.search_major_field());
      base.OnClick(e);
    }//void OnClick(EventArgs e)

    private void OnControlDoubleClick(object sender, EventArgs e)
    {
      // Asegurarnos de que se restauran los cursores originales.
      this.FinishFieldAssigment();
    }//void OnControlDoubleClick(object sender, EventArgs e)

    private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      this.ManageDragField(e);
    }//void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)

    private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      this.BeginMouseControl(e);
    }//void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)

    private void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      this.ManageMouseSelector(e);
    }//void OnMouseUp(object sender, System.Windows.Forms.MouseEventArgs e)

    private void OnGiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)
    {
      this.BeginManageDragFieldCursor(e);
    }//void OnGiveFeedback(object sender, System.Windows.Forms.GiveFeedbackEventArgs e)

    private void OnQueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)
    {
      // A drop or a cancel ends the drag and clears the dragged and highlighted field.
      if (e.Action == DragAction.Drop || e.Action == DragAction.Cancel)
        this.FinishDragField();
    }//void OnQueryContinueDrag(object sender, System.Windows.Forms.QueryContinueDragEventArgs e)

    private void OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.Control && e.KeyCode == Keys.C)
        DoCopy();
      else if (e.KeyCode == Keys.Escape)
        CancelFieldAssignment(true);
    }//void OnKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)

    /// <summary>
    /// Gestiona la rueda del ratón con originador este control
    /// </summary>
    /// <param name="sender">objeto que envía el evento</param>
    /// <param name="e">argumentos del evento</param>
    private void OnMouseWheel(object sender, MouseEventArgs e)
    {
      // Each wheel notch scrolls one step vertically, or horizontally while Control is held.
      if (e.Delta > 0)
      {
        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
          DoScroll(ScrollMovement.LeftStep);
        else
          DoScroll(ScrollMovement.UpStep);
      }
      else
      {
        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
          DoScroll(ScrollMovement.RightStep);
        else
          DoScroll(ScrollMovement.DownStep);
      }
      return;
    }//void OnMouseWheel(object sender, MouseEventArgs e)

    #endregion
    #region ENUMERATORS
    public enum ScrollMovement
    {
      LeftStep,
      RightStep,
      UpStep,
      DownStep,
      VerticalTop,
      VerticalBottom,
      HorizontalTop,
      HorizontalBottom,
      LeftUpperCorner,
      RightUpperCorner,
      // Names the fiscal editors (028) use for the same movements.
      Left = LeftStep,
      Rigth = RightStep,
      Up = UpStep,
      Down = DownStep,
      Home = VerticalTop,
      Final = VerticalBottom,
      HorizontalIzquierda = LeftStep,
      HorizontalDerecha = RightStep,
      VerticalArriba = UpStep,
      VerticalAbajo = DownStep,
      PagPrevia = VerticalTop,
      PagSiguiente = VerticalBottom
    }//enum ScrollMovement

    /// <summary>
    /// placement of the information box around the field
    /// </summary>
    private enum FieldBoxPlacement
    {
      down,
      leftdown,
      up,
      leftup
    }//enum FieldBoxPlacement
    #endregion
  }//class SemanticDocumentViewer
}//namespace Elredor.IUContamatica
