/*
 * Shows a small window in the bottom-right corner and a tray icon that follow the progress of
 * batches reported by an IBatchManager. Use subscribes to the manager's CambioLote event. Each
 * change is marshalled to the UI thread and inserted or updated by batch id in one DataTable, and
 * the grid is bound to that table's view, sorted by creation date. The grid's progress column is
 * owner-drawn: a green bar with a percentage while a batch runs, and OK and error counts once it
 * has finished. The first batch opens the window; later changes to progress or state either
 * reposition the visible window or, when it is hidden, appear as a balloon on the tray icon. A
 * user close or a minimize only hides the window, and a double click on the tray icon brings it
 * back.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Multilenguaje;
using Elredor.Interfaces.IBatchManager;
using static Elredor.Interfaces.IBatchManager.Enumerados;
using Elredor.IUJalveZo;

namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Ribbon-style form holding the batch table, the bound grid and the tray icon. A user close is
    /// cancelled and turned into hiding, so one instance keeps collecting updates after the window
    /// disappears.
    /// </summary>
    public class FormInformacionProgresoLotes : C1.Win.C1Ribbon.C1RibbonForm
    {
        /// <summary>
        /// Container for designer components; the tray icon is created inside it, so Dispose
        /// releases the icon together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Bound to m_dtLotes.DefaultView in CargarConfiguracion; its columns are looked up by the
        /// DataTable column names, so those lookups only work after the binding has created them.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid C1FlexGrid;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        /// <summary>
        /// One row per batch id; ModificarLote keeps ids unique by searching before adding. Hidden
        /// columns hold the raw state and the finished OK and error counts used by the cell painter
        /// and the summaries.
        /// </summary>
        private DataTable m_dtLotes;
        /// <summary>
        /// Set by Use and null until then; after subscribing, no shown method reads it again.
        /// </summary>
        private IBatchManager m_gestorLotes;
        /// <summary>
        /// True until the first batch row is added; ModificarLote clears it when it opens the
        /// window for that row, so the automatic opening happens once per form instance.
        /// </summary>
        private bool m_esPrimeraVez;

        public FormInformacionProgresoLotes()
        {
            // Order matters: the table must exist before CargarConfiguracion binds it, and the
            // grid columns can only be configured by name once that binding exists.
            InitializeComponent();

            m_gestorLotes = null;

            InicializarMostradorLotes();
            CargarConfiguracion();

            // The profile helper customises the form before any handler is wired, and its caller
            // id later decides the tray icon.
            ApplicationProfileHelper profileHelper = new ApplicationProfileHelper();
            profileHelper.Customize(this);

            this.Resize += new System.EventHandler(FormInformacionProgresoLotes_Resize);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormInformacionProgresoLotes_FormClosing);
            notifyIcon1.DoubleClick += new EventHandler(notifyIcon1_DoubleClick);
            this.Load += new System.EventHandler(FormInformacionProgresoLotes_Load);

            // Localized texts replace the empty designer values of the balloon title and the tray
            // tooltip.
            notifyIcon1.BalloonTipTitle = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosTitulo);
            notifyIcon1.Text = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosTituloVentana);

            // With an unknown caller, the icon loaded from the designer resources is kept.
            if (profileHelper.callerId != ApplicationProfileHelper.CallerId.DesconocidoCaller)
            {
                notifyIcon1.Icon = profileHelper.GetCompanyIcon();
            }

            // Hides the form's own scroll bars; ReposicionarVentana repeats this every time it
            // moves the window.
            this.VerticalScroll.Visible = this.HorizontalScroll.Visible = false;

            m_esPrimeraVez = true;

        }

        /// <summary>
        /// Standard designer dispose: frees the component container, including the tray icon, and
        /// then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. Several grid settings here (scroll options, editing, selection mode)
        /// are set again by CargarConfiguracion. The tray icon starts visible with an empty
        /// tooltip, which the constructor then fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormInformacionProgresoLotes));
            this.C1FlexGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.C1FlexGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // C1FlexGrid
            // 
            this.C1FlexGrid.AllowEditing = false;
            this.C1FlexGrid.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.C1FlexGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.C1FlexGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.C1FlexGrid.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.C1FlexGrid.ExtendLastCol = true;
            this.C1FlexGrid.Location = new System.Drawing.Point(2, 3);
            this.C1FlexGrid.Name = "C1FlexGrid";
            this.C1FlexGrid.Rows.Count = 4;
            this.C1FlexGrid.Rows.DefaultSize = 17;
            this.C1FlexGrid.Rows.MinSize = 24;
            this.C1FlexGrid.ScrollOptions = C1.Win.C1FlexGrid.ScrollFlags.AlwaysVisible;
            this.C1FlexGrid.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.C1FlexGrid.Size = new System.Drawing.Size(764, 71);
            this.C1FlexGrid.StyleInfo = resources.GetString("C1FlexGrid.StyleInfo");
            this.C1FlexGrid.TabIndex = 0;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "";
            this.notifyIcon1.Visible = true;
            // 
            // FormInformacionProgresoLotes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(767, 74);
            this.Controls.Add(this.C1FlexGrid);
            this.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormInformacionProgresoLotes";
            this.ShowInTaskbar = false;
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this.C1FlexGrid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Connects the form to a batch manager by subscribing OnCambioLote to its CambioLote
        /// event. Each call adds another subscription, so calling it twice makes every change be
        /// processed twice. Nothing here unsubscribes, and a null argument throws on the
        /// subscription line.
        /// </summary>
        public void Use(IBatchManager gestorLotes)
        {
            m_gestorLotes = gestorLotes;
            m_gestorLotes.CambioLote += new EventHandler<ArgumentosGestorLoteCambioLote>(OnCambioLote);
        }

        public void MostrarVentana()
        {
            // Moves the window to its corner before it becomes visible, so it never appears at a
            // stale position; the tray icon is kept visible as well.
            ReposicionarVentana();
            this.Visible = true;
            notifyIcon1.Visible = true;
        }

        public void OcultarVentana()
        {
            // Hides only the window; the tray icon stays, so a double click can restore it and
            // balloons can still be shown.
            this.Visible = false;            
            notifyIcon1.Visible = true;
        }

        public void SetBalloonTipTitle(string text)
        {
            // Overrides the localized title set in the constructor; m_MostrarProgresoBalloon
            // passes its own title directly to ShowBalloonTip.
            notifyIcon1.BalloonTipTitle = text;
        }

        public void SetNotifyIconText(string text)
        {
            // Windows Forms rejects NotifyIcon tooltip text beyond its length limit with an
            // exception; the same applies to RefrescarTextoVentana.
            notifyIcon1.Text = text;
        }

        public void SetWindowText(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// Matches the parameter list of the public-argument ModificarLote overload, so that
        /// overload can re-run itself on the UI thread through Control.Invoke.
        /// </summary>
        private delegate void BatchUpdateHandler(string idLote, string empresa, string ejercicio, EstadosLote estadoLote, DateTime fechaCreacion, DateTime fechaUltimoCambio, long progresoLote, System.Data.DataRow[] elementosTerminadosOK, System.Data.DataRow[] elementosTerminadosERROR);

        private void InicializarMostradorLotes()
        {
            // Builds the schema in a fixed column order, which is also the order the bound grid
            // shows.
            m_dtLotes = new DataTable();
            DataColumn nId = new DataColumn(MostradorLoteColumnNames.cId, typeof(string));
            DataColumn nEmpresa = new DataColumn(MostradorLoteColumnNames.cEmpresa, typeof(string));
            DataColumn nEjercicio = new DataColumn(MostradorLoteColumnNames.cEjercicio, typeof(string));
            DataColumn nEstado = new DataColumn(MostradorLoteColumnNames.cEstado, typeof(string));
            DataColumn nFechaCreacion = new DataColumn(MostradorLoteColumnNames.cFechaCreacion, typeof(DateTime));
            DataColumn nFechaUltimoCambio = new DataColumn(MostradorLoteColumnNames.cFechaUltimoCambio, typeof(DateTime));
            DataColumn nProgreso = new DataColumn(MostradorLoteColumnNames.cProgreso, typeof(long));
            DataColumn nLTOK = new DataColumn(MostradorLoteColumnNames.cLotesTerminadosOK, typeof(long));
            DataColumn nLTERROR = new DataColumn(MostradorLoteColumnNames.cLotesTerminadosERROR, typeof(long));
            // Raw state, kept next to the translated text in cEstado; the painter and
            // GetDescription read this column to detect a finished batch.
            DataColumn nEstadoLote = new DataColumn(MostradorLoteColumnNames.cEstadoLote, typeof(int));

            m_dtLotes.Columns.Add(nId);
            m_dtLotes.Columns.Add(nEmpresa);
            m_dtLotes.Columns.Add(nEjercicio);
            m_dtLotes.Columns.Add(nEstado);
            m_dtLotes.Columns.Add(nFechaCreacion);
            m_dtLotes.Columns.Add(nFechaUltimoCambio);
            m_dtLotes.Columns.Add(nProgreso);
            m_dtLotes.Columns.Add(nLTOK);
            m_dtLotes.Columns.Add(nLTERROR);
            m_dtLotes.Columns.Add(nEstadoLote);
            // The grid shows this view, so batches are listed by ascending creation date whatever
            // order their updates arrive in.
            m_dtLotes.DefaultView.Sort = MostradorLoteColumnNames.cFechaCreacion;
        }
        private void CargarConfiguracion()
        {
            // Binding first creates the grid columns that the captions, widths and formats below
            // refer to by name.
            this.C1FlexGrid.DataSource = m_dtLotes.DefaultView;            

            this.C1FlexGrid.DrawMode = DrawModeEnum.OwnerDraw;
            // The handler paints only the progress column; every other cell keeps its default
            // drawing.
            this.C1FlexGrid.OwnerDrawCell += new OwnerDrawCellEventHandler(C1FlexGridR_OwnerDrawCell);
            this.C1FlexGrid.DoubleBuffer = true;
            
            // Scrolling is turned off because ReposicionarVentana recomputes the window height
            // from the rows.
            this.C1FlexGrid.ScrollOptions = ScrollFlags.None;
            this.C1FlexGrid.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.C1FlexGrid.AllowEditing = false;

            this.C1FlexGrid.SelectionMode = SelectionModeEnum.Row;
            this.C1FlexGrid.FocusRect = FocusRectEnum.None;
            this.C1FlexGrid.HighLight = HighLightEnum.Always;
            // Selected rows use an opaque amber highlight; HighLight Always keeps it even when the
            // grid loses focus.
            this.C1FlexGrid.Styles["Highlight"].BackColor = Color.FromArgb(255, 255, 186, 16);

            C1.Win.C1FlexGrid.Column colId = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cId];
            colId.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblEtiquetaLote);
            colId.Width = 125;
            colId.Visible = true;

            C1.Win.C1FlexGrid.Column colEmpresa = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cEmpresa];
            colEmpresa.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblCabeceraEmpresa);
            colEmpresa.Width = 60;
            colEmpresa.Visible = true;

            C1.Win.C1FlexGrid.Column colEjercicio = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cEjercicio];
            colEjercicio.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblCabeceraEjercicio);
            colEjercicio.Width = 40;
            colEjercicio.Visible = true;

            C1.Win.C1FlexGrid.Column colEstado = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cEstado];
            colEstado.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblCabeceraEstado);
            colEstado.TextAlign = TextAlignEnum.CenterCenter;
            colEstado.Width = 140;
            colEstado.Visible = true;

            C1.Win.C1FlexGrid.Column colFCreacion = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cFechaCreacion];
            colFCreacion.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblCabeceraApertura);
            colFCreacion.TextAlign = TextAlignEnum.CenterCenter;
            // Both date columns take their display format from localized strings.
            colFCreacion.Format = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosFormatoFechaHoraDDMMYYYYHHMMSS);
            colFCreacion.Width = 100;
            colFCreacion.Visible = true;

            C1.Win.C1FlexGrid.Column colFUltCambio = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cFechaUltimoCambio];
            colFUltCambio.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblCabeceraCierre);
            colFUltCambio.TextAlign = TextAlignEnum.CenterCenter;
            colFUltCambio.Format = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosFormatoFechaHoraHHMMSS);
            colFUltCambio.Width = 80;
            colFUltCambio.Visible = true;

            C1.Win.C1FlexGrid.Column colProgreso = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cProgreso];
            colProgreso.Caption = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosLblCabeceraProgreso);
            colProgreso.Width = 100;
            colProgreso.Visible = true;

            C1.Win.C1FlexGrid.Column colLTOK = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cLotesTerminadosOK];
            // The count and raw-state columns stay hidden; they only feed the progress cell
            // drawing and the balloon text.
            colLTOK.Visible = false;

            C1.Win.C1FlexGrid.Column colLTERROR = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cLotesTerminadosERROR];
            colLTERROR.Visible = false;

            C1.Win.C1FlexGrid.Column colidEstadoLote = this.C1FlexGrid.Cols[MostradorLoteColumnNames.cEstadoLote];
            colidEstadoLote.Visible = false;
        }

        private void ModificarLote(string idLote, string empresa, string ejercicio, EstadosLote estadoLote, DateTime fechaCreacion, DateTime fechaUltimoCambio, long progresoLote, System.Data.DataRow[] elementosTerminadosOK, System.Data.DataRow[] elementosTerminadosERROR)
        {

            // Entry point for every batch change. Off the UI thread, it re-enters itself through
            // Invoke, which blocks the calling thread until the row has been updated on the UI
            // thread.
            if (this.InvokeRequired)
            {
                BatchUpdateHandler d = new BatchUpdateHandler(this.ModificarLote);
                this.Invoke(d, new object[] { idLote, empresa, ejercicio, estadoLote, fechaCreacion, fechaUltimoCambio, progresoLote, elementosTerminadosOK, elementosTerminadosERROR });
            }
            else
            {
                bool bModificado = false;
                // Finds the row with a DataTable filter expression. Single quotes are doubled so
                // an id containing an apostrophe cannot break the expression, and a null id is
                // matched as an empty string; only the first match is used.
                DataRow[] drBusqueda = m_dtLotes.Select(string.Format("{0} = '{1}'", MostradorLoteColumnNames.cId, (idLote ?? string.Empty).Replace("'", "''")));
                DataRow drFila = null;
                if (drBusqueda.Length > 0)
                {
                    //modificar lote ya existente en el ventanal
                    drFila = drBusqueda[0];
                    // An existing row is overwritten in place, and the flag reports whether its
                    // progress or state text changed.
                    bModificado = ModificarLote(drFila, empresa, ejercicio, idLote, estadoLote, fechaCreacion, fechaUltimoCambio, progresoLote, elementosTerminadosOK, elementosTerminadosERROR);
                }
                else
                {
                    //--- añadir nuevo lote al ventanal
                    drFila = m_dtLotes.NewRow();
                    // The new row is filled while still detached, which makes the overload report
                    // it as modified. It is added only afterwards, so the grid never sees a
                    // half-filled row.
                    bModificado = ModificarLote(drFila, empresa, ejercicio, idLote, estadoLote, fechaCreacion, fechaUltimoCambio, progresoLote, elementosTerminadosOK, elementosTerminadosERROR);
                    m_dtLotes.Rows.Add(drFila);
                }

                int numberLotesVentanal = m_dtLotes.Rows.Count;
                // Only the first batch ever added opens the window by itself; once the user hides
                // it, later batches are reported by balloon instead.
                if (numberLotesVentanal == 1 && m_esPrimeraVez)
                {
                    m_esPrimeraVez = false;
                    MostrarVentana();
                }

                //--- si ha ocurrido un cambio entonces repasar el lote
                if (bModificado)
                {
                    if (this.Visible)
                    {
                        // A new or changed row can change the height the window needs, so the
                        // visible window is resized and re-anchored.
                        ReposicionarVentana();                     

                        //--- mostrar lote
                        if (estadoLote == EstadosLote.LoteTerminado)
                        {
                            m_MostrarProgresoAlarma(drFila);
                        }
                    }
                    else
                    {
                        // mostrar el cambio como balloon
                        m_MostrarProgresoBalloon(drFila);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the one-line summary for a row. A finished batch shows its OK count, and adds the
        /// error count only when there are errors; any other state shows the exercise, the state
        /// text and the progress from the row. The row must already hold the hidden state and count
        /// columns, which ModificarLote always fills.
        /// </summary>
        private string GetDescription(DataRow drFila)
        {
            string description = string.Empty;

            EstadosLote estado = (EstadosLote)drFila[MostradorLoteColumnNames.cEstadoLote];
            if (estado == EstadosLote.LoteTerminado)
            {
                long numberTerminadosOK = (long)drFila[MostradorLoteColumnNames.cLotesTerminadosOK];
                long numberTerminadosERROR = (long)drFila[MostradorLoteColumnNames.cLotesTerminadosERROR];
                string sTextoComun = string.Empty;

                // With zero errors the success-only message is used; any error count selects the
                // message that shows both totals.
                if (numberTerminadosERROR == 0)
                {
                    description = string.Format(Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosTextoBalloonFinalizadoOKP), numberTerminadosOK, numberTerminadosOK > 1 ? sTextoComun : string.Empty);
                }
                else
                {
                    description = string.Format(Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosTextoBalloonFinalizadoEHOKP), numberTerminadosOK, numberTerminadosOK > 1 ? sTextoComun : string.Empty, numberTerminadosERROR, numberTerminadosERROR > 1 ? sTextoComun : string.Empty);
                }
            }
            else
            {
                description = string.Format(Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosTextoBalloon), drFila[MostradorLoteColumnNames.cEjercicio], drFila[MostradorLoteColumnNames.cEstado], drFila[MostradorLoteColumnNames.cProgreso]);
            }

            return description;
        }

        private void m_MostrarProgresoAlarma(DataRow drFila)
        {
        }

        private void m_MostrarProgresoBalloon(DataRow drFila)
        {
            // Shows a balloon with the row summary; the timeout argument is in milliseconds.
            string description = GetDescription(drFila);
            notifyIcon1.ShowBalloonTip(2000, Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosTitulo), description, System.Windows.Forms.ToolTipIcon.Info);
        }

        /// <summary>
        /// Writes every value into the row and returns whether it counts as a change. A row counts
        /// as changed if it is new (still detached) or if its progress or translated state text
        /// differs. Changes to dates, company, exercise or counts alone return false. The check
        /// runs before the writes because it compares against the old values. It tests the detached
        /// case first, so the empty columns of a new row are never cast.
        /// </summary>
        private bool ModificarLote(DataRow drFila, string empresa, string ejercicio, string idLote, Elredor.Interfaces.IBatchManager.Enumerados.EstadosLote estado, DateTime fechaCreacion, DateTime fechaUltimoCambio, long progreso, System.Data.DataRow[] elementosTerminadosOK, System.Data.DataRow[] elementosTerminadosERROR)
        {
            string estadoTexto = ObtenerTextoEstadoLote(estado);
            bool modificado = drFila.RowState == System.Data.DataRowState.Detached || (long)drFila[MostradorLoteColumnNames.cProgreso] != progreso || (string)drFila[MostradorLoteColumnNames.cEstado] != estadoTexto;

            drFila[MostradorLoteColumnNames.cId] = idLote;
            drFila[MostradorLoteColumnNames.cEmpresa] = empresa;
            drFila[MostradorLoteColumnNames.cEjercicio] = ejercicio;
            drFila[MostradorLoteColumnNames.cEstadoLote] = estado;
            drFila[MostradorLoteColumnNames.cEstado] = estadoTexto;
            drFila[MostradorLoteColumnNames.cFechaCreacion] = fechaCreacion;
            drFila[MostradorLoteColumnNames.cFechaUltimoCambio] = fechaUltimoCambio;
            drFila[MostradorLoteColumnNames.cProgreso] = progreso;
            // Only the number of finished elements is stored; a null array counts as zero.
            drFila[MostradorLoteColumnNames.cLotesTerminadosOK] = elementosTerminadosOK != null ? elementosTerminadosOK.Length : 0;
            drFila[MostradorLoteColumnNames.cLotesTerminadosERROR] = elementosTerminadosERROR != null ? elementosTerminadosERROR.Length : 0;

            return modificado;
        }

        /// <summary>
        /// Joins the summaries of all rows with " - " in table insertion order, not in the sorted
        /// view's order, and puts the result in the tray tooltip.
        /// </summary>
        private void RefrescarTextoVentana()
        {
            string text = string.Empty;
            foreach (DataRow drLote in m_dtLotes.Rows)
            {
                if (text != string.Empty)
                {
                    text += " - ";
                }
                text += GetDescription(drLote);
            }
            notifyIcon1.Text = text;
        }

        /// <summary>
        /// Maps each batch state to its localized caption. Any state not listed yields an empty
        /// string, which is still stored and compared like any other text.
        /// </summary>
        private string ObtenerTextoEstadoLote(Elredor.Interfaces.IBatchManager.Enumerados.EstadosLote estado)
        {
            string estadoTexto = string.Empty;

            switch (estado)
            {
                case EstadosLote.EnCola:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoEnCola);
                    break;
                case EstadosLote.EnProgreso:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoEnProgreso);
                    break;
                case EstadosLote.Finalizado:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoFinalizado);
                    break;
                case EstadosLote.VisualizandoResultado:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoVisualizando);
                    break;
                case EstadosLote.EnPausa:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoEnPausa);
                    break;
                case EstadosLote.Inactivo:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoNoIniciado);
                    break;
                case EstadosLote.Interrumpiendo:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoInterrumpiendo);
                    break;
                case EstadosLote.LoteInterrumpido:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoInterrumpido);
                    break;
                case EstadosLote.SinElementos:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoSinElementos);
                    break;
                case EstadosLote.NoDisponible:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoNoDisponible);
                    break;
                case EstadosLote.FinalizandoLote:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoFinalizandoLote);
                    break;
                case EstadosLote.LoteTerminado:
                    estadoTexto = Multilenguaje.Multilenguaje.GetString(Keys.NotificacionProcesosMasivosDescripcionEstadoTerminado);
                    break;
            }
            return estadoTexto;
        }

        #region guarrero
        /// <summary>
        /// Handler for the manager's CambioLote event; ModificarLote marshals to the UI thread when
        /// the event is raised on another thread.
        /// </summary>
        private void OnCambioLote(object sender, ArgumentosGestorLoteCambioLote argumentos)
        {
            ModificarLote(argumentos.IdLote, argumentos.Empresa, argumentos.Ejercicio, argumentos.EstadoLote, argumentos.FechaCreacion, argumentos.FechaUltimoCambio, argumentos.ProgresoLote, argumentos.ElementosTerminadosOK, argumentos.ElementosTerminadosERROR);
        }

        /// <summary>
        /// Height needed to show every grid row: the grid's top offset, a fixed 40-pixel allowance,
        /// and the displayed height of each row, including the header. For example, a header and
        /// two batch rows of 24 pixels give 3 + 40 + 72 = 115.
        /// </summary>
        private int ObtenerAlturaFormulario()
        {
            int altura = this.C1FlexGrid.Location.Y + 40;
            foreach (Row fila in this.C1FlexGrid.Rows)
            {
                altura += fila.HeightDisplay;
            }
            return altura;
        }
        /// <summary>
        /// Resizes the form to fit its rows and places its bottom-right corner at the bottom-right
        /// of the primary screen's working area. The position comes from the working area's size
        /// only, so it lines up exactly when that area starts at 0,0. For example, a 1920 x 1040
        /// working area and a 767 x 115 form give a location of 1153, 925.
        /// </summary>
        private void ReposicionarVentana()
        {
            System.Drawing.Rectangle wa = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea; 
            int primaryWorkingHeight = wa.Height;
            int primaryWorkingWidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;

            int winHeight = this.Height = this.ObtenerAlturaFormulario();
            int winWidth = this.Width;

            int deltaW = primaryWorkingWidth - winWidth;
            int deltaH = primaryWorkingHeight - winHeight;

            this.Location = new Point(deltaW, deltaH);
            this.VerticalScroll.Visible = this.HorizontalScroll.Visible = false;
            this.BringToFront();
        }

        /// <summary>
        /// Paints only the progress column of data rows (row 0 is the header) and sets Handled so
        /// the grid skips its default drawing there; all other cells fall through. The cell is
        /// drawn with the Normal style instead of the row highlight.
        /// </summary>
        private void C1FlexGridR_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            bool es_ProgresoIcono = this.C1FlexGrid.Cols[e.Col].Name == MostradorLoteColumnNames.cProgreso;
            if (es_ProgresoIcono && e.Row > 0)
            {
                Row row = this.C1FlexGrid.Rows[e.Row];

                // Progress is read from the bound row as a percentage.
                int progreso = Convert.ToInt32(row[MostradorLoteColumnNames.cProgreso]);
                e.Style = this.C1FlexGrid.Styles.Normal;
                e.DrawCell(DrawCellFlags.Background);

                //--- señalar a mano alzada
                if ((Elredor.Interfaces.IBatchManager.Enumerados.EstadosLote)row[MostradorLoteColumnNames.cEstadoLote] == EstadosLote.LoteTerminado)
                {
                    // Finished batch: draws a caption, the OK image and count, then the error
                    // image and count only when there were errors. x advances by each measured
                    // width plus a small gap.
                    long numberTerminadosOK = (long)row[MostradorLoteColumnNames.cLotesTerminadosOK];
                    long numberTerminadosERROR = (long)row[MostradorLoteColumnNames.cLotesTerminadosERROR];
                    float x = e.Bounds.X + 5;
                    float y = e.Bounds.Y + 4;
                    System.Drawing.Brush brush = new System.Drawing.SolidBrush(e.Style.ForeColor);

                    string text = Elredor.Contamatica.ContamaticaWebClient.Multilenguaje.Multilenguaje.GetString(Elredor.Contamatica.ContamaticaWebClient.Multilenguaje.Keys.NotificacionProcesosMasivosTituloS);
                    e.Graphics.DrawString(text, e.Style.Font, brush, new System.Drawing.PointF(x, y));
                    System.Drawing.SizeF textSize = e.Graphics.MeasureString(text, e.Style.Font);
                    x += textSize.Width + 8;

                    Image imgOK = global::ResourceStrings.GetOkImage();
                    e.Graphics.DrawImage(imgOK, x, y - 2);

                    text = string.Format(Elredor.Contamatica.ContamaticaWebClient.Multilenguaje.Multilenguaje.GetString(Elredor.Contamatica.ContamaticaWebClient.Multilenguaje.Keys.NotificacionProcesosMasivosTituloSS), numberTerminadosOK);
                    x += imgOK.Width + 3;
                    e.Graphics.DrawString(text, e.Style.Font, brush, new System.Drawing.PointF(x, y));
                    textSize = e.Graphics.MeasureString(text, e.Style.Font);
                    x += textSize.Width + 8;

                    if (numberTerminadosERROR > 0)
                    {
                        Image imgERR = global::ResourceStrings.GetErrorImage();
                        e.Graphics.DrawImage(imgERR, x, y - 2);

                        x += imgERR.Width + 3;
                        text = string.Format(Elredor.Contamatica.ContamaticaWebClient.Multilenguaje.Multilenguaje.GetString(Elredor.Contamatica.ContamaticaWebClient.Multilenguaje.Keys.NotificacionProcesosMasivosTituloSS), numberTerminadosERROR);
                        e.Graphics.DrawString(text, e.Style.Font, brush, new System.Drawing.PointF(x, y));
                        textSize = e.Graphics.MeasureString(text, e.Style.Font);

                    }
                }
                else
                {                    
                    // Running batch: a 100 x 20 bitmap is filled with a horizontal gradient from
                    // transparent to semi-transparent green. It is then stretched into the cell,
                    // inset by 2 pixels, with its width cut to the progress share.
                    Color color_1 = Color.FromArgb(200, Color.Green);
                    Pen pen = new Pen(color_1, 1); 

                    Bitmap myBitmap = new Bitmap(100, 20);
                    Rectangle rectangle = Rectangle.Empty;
                    rectangle.Size = myBitmap.Size;

                    Graphics bsGraphic = Graphics.FromImage(myBitmap);
                    System.Drawing.Brush colourBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rectangle, Color.Transparent, color_1, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                    bsGraphic.FillRectangle(colourBrush, rectangle);

                    rectangle = e.Bounds;
                    rectangle.Inflate(-5, -5);
                    rectangle = e.Bounds;
                    rectangle.Inflate(-2, -2);
                    // Integer scaling: a 100-pixel cell has an inset width of 96, and 50 percent
                    // gives 96 * 50 / 100 = 48 pixels. Multiplying before dividing keeps small
                    // percentages from truncating to zero.
                    rectangle.Width = rectangle.Width * progreso / 100;
                    e.Graphics.DrawImage(myBitmap, rectangle);
                    colourBrush.Dispose();
                    bsGraphic.Dispose();
                    myBitmap.Dispose();
                    pen.Dispose();

                    // The percentage text is drawn centred over the bar by letting the grid render
                    // only the cell content.
                    e.Text = string.Format("{0}%", progreso);
                    
                    e.Style.TextAlign = TextAlignEnum.CenterCenter;
                    e.DrawCell(DrawCellFlags.Content);
                }
                e.Handled = true;
            }
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            // A double click on the tray icon brings the window back at its corner position.
            MostrarVentana();
        }

        private void FormInformacionProgresoLotes_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A user close is cancelled and turned into hiding, so the form and its subscription
            // remain. Closes for other reasons, such as an application exit or a Windows shutdown,
            // go ahead.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                OcultarVentana();

                e.Cancel = true;
            }
        }

        private void FormInformacionProgresoLotes_Load(object sender, EventArgs e)
        {
            // Showing on Load positions the window before its first display.
            this.MostrarVentana();
        }

        #endregion /guarrero       

        private void FormInformacionProgresoLotes_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window to the tray; any other resize, including a restore,
            // shows and repositions it again.
            if (System.Windows.Forms.FormWindowState.Minimized == this.WindowState)
            {
                OcultarVentana();
            }
            else
            {
                MostrarVentana();
            }
        }       
    }
}
