/*
 * Runs a data export wizard over an XML data stream passed in by the caller. At load it reads the
 * source software id from the stream's COMPANYOWNER table, asks the controller for the list of
 * destinations matching that id, and binds that list to the destinations grid. SetState then shows
 * the controls and text for the current step. Next, or a double-click on either grid, reads the
 * selected destination row. If the destination software matches the source, the controller exports
 * the stream into the caller's result stream and the form closes with DialogResult.OK. Each read
 * of the input stream rewinds it to the start before and after, when the stream can seek, so later
 * readers also start at the beginning.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;

using Elredor.NavegaDoc.Utils;
using Multilenguaje;

using C1.Win.C1FlexGrid;

namespace Elredor.Import_Export.Wizard
{
    /// <summary>
    /// Esta forma es utilizada para realizar la exportación de datos
    /// </summary>
    public partial class frmExportacion : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region "Enumerados"

        /// <summary>
        /// Steps of the wizard. PasoDestino is the first member, so an unset pasoWizard field
        /// starts the wizard on the destination step.
        /// </summary>
        public enum PasoWizard
        {
            PasoDestino,
            PasoMetodo,
            PasoSeleccionCarpeta
        }

        #endregion

        #region "Atributos"
               
        public delegate void GetEntriesHandler(int idEjercicio, System.IO.Stream entriesId);
        public GetEntriesHandler GetEntries_Handler;

        /// <summary>
        /// datos del XML de exportación
        /// </summary>      
        public DataSet xmlExportingData { get; set; }

        /// <summary>
        /// identificador del software de origen
        /// </summary>
        public string idOrigenContable { get; set; } 

        /// <summary>
        /// Stream resultado de la exportación
        /// </summary>
        public System.IO.Stream ExportationDataResult { get; set; }

        /// <summary>
        /// Url de la ayuda de la ventana
        /// </summary>
        private string HelpURL { get; set; }

        /// <summary>
        /// Fuente de datos de los destinos
        /// </summary>
        private DataView dsDestinoDatos;

        /// <summary>
        /// objetos CurrencyManager para el control del DataSource
        /// </summary>      
        private CurrencyManager currencyManagerDestinos, currencyManagerMetodos;

        /// <summary>
        ///  Controlador del formulario
        /// </summary>
        public frmExportacionController controller;

        /// <summary>
        /// Cabecera del global
        /// </summary>
        private string cabeceraOrigen = Multilenguaje.Multilenguaje.GetString("Destino de datos");

        /// <summary>
        /// Texto que se muestra cuando seleccionamos la aplicación
        /// </summary>
        private string textoOrigen = Multilenguaje.Multilenguaje.GetString("Seleccione la aplicación donde desea añadir los datos que se exportarán");

        /// <summary>
        /// Texto que se muestra cuando seleccionamos el método
        /// </summary>
        private string textoMetodo = Multilenguaje.Multilenguaje.GetString("Seleccione el método de conexión para realizar la exportación");

        /// <summary>
        /// Stream de entrada con el fichero XML de Exportación de Datos
        /// </summary>
        private System.IO.Stream UniversalXMLDataStream;
                
        /// <summary>
        /// Profile passed to the constructor. SetState reads the help address for this window from
        /// it.
        /// </summary>
        NavegadocProfile App_profile;

        /// <summary>
        /// Paso actual del wizard
        /// </summary>
        private PasoWizard pasoWizard;

        #endregion

        #region "Constructores"

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="universalXML">Input XML de Exportación</param>
        public frmExportacion(Stream universalXML, NavegadocProfile app_profile,
            Stream exportationDataResult)
        {
            // Runs first so that the grids and buttons exist before events are attached and before
            // OnLoad binds data.
            InitializeComponent();

            // Must be stored before SetExportationType is called, because the controller receives
            // this stream right after.
            UniversalXMLDataStream = universalXML;
            ExportationDataResult = exportationDataResult;

            // The controller gets a reference back to this form and performs the XML reading and
            // the export for it.
            this.controller = new frmExportacionController(this);
            this.controller.SetExportationType(UniversalXMLDataStream);
            
            // Cargamos el icono del producto
            NavegadocProfile app_p = new NavegadocProfile();
            this.Icon = app_p.GetProductIcon();

            Utils.SetMultiLanguage(this);

            this.AssociateEvents();

            App_profile = app_profile;

            // Sets a help address right away, so the help button works even before OnLoad.
            // SetState and ProcesoElegirSiguiente refresh it later.
            System.Uri uri = app_p.GetHelp(NavegadocProfile.HelpIndex.IE_EXPORTAR);
            if (uri != null)
            {
                this.HelpURL = uri.ToString();
            }
        }

        #endregion

        #region Load

        /// <summary>
        /// Load order matters: the source id must be known before destinations are read, because
        /// the controller filters the list with it, and SetState must run after binding so the grid
        /// columns exist when they are formatted.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //COAIN01-4797
            string archivoXMLDestinos = Import.getExePath() + "DestinoDatos.xml";
            // Reads and rewinds the input stream, and leaves an empty id for files without a
            // COMPANYOWNER table.
            this.idOrigenContable = this.getIdSourceSoft();
            // The returned flag is ignored. When loading fails the grid keeps no data source, and
            // FormatGridDestinos then only hides columns.
            this.readXMLDestinoDatos(archivoXMLDestinos);

            this.SetState();
        }

        #endregion  

        #region Eventos

        /// <summary>
        /// Escape closes the form through the cancel handler. The key is still passed to the base
        /// implementation, and its result is returned unchanged.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            Keys key = keyData;

            switch (key)
            {
                case System.Windows.Forms.Keys.Escape:
                    this.btnCancelar_Click(null, EventArgs.Empty);
                    break;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Asocia los eventos de los componentes del formulario
        /// </summary>
        private void AssociateEvents()
        {
            gridDestinos.DoubleClick += new System.EventHandler(gridDestinos_DoubleClick);
            gridMetodosConexion.DoubleClick += new System.EventHandler(gridMetodosConexion_DoubleClick);
            btnCancelar.Click += new EventHandler(btnCancelar_Click);
            btnSiguiente.Click += new EventHandler(btnSiguiente_Click);
            btnAtras.Click += new EventHandler(btnAtras_Click);
            btnExportar.Click += new EventHandler(btnExportar_Click);
            btnHelp.Click += new EventHandler(btnHelp_Click);
        }

        /// <summary>
        /// Función que determina el estado del formulario.
        /// </summary>
        private void SetState()
        {
            // Uses the profile given to the constructor. The address is kept only when one is
            // found, so an earlier value survives a null result.
            System.Uri uri = App_profile.GetHelp(NavegadocProfile.HelpIndex.IE_EXPORTAR);
            if (uri != null)
            {
                this.HelpURL = uri.ToString();
            }

            // Only two steps are handled here. Any other value leaves the controls as they are.
            switch (this.pasoWizard)
            {
                case PasoWizard.PasoDestino:
                    this.gridDestinos.Visible = true;
                    this.gridMetodosConexion.Visible = false;
                    this.btnSiguiente.Visible = true;
                    this.btnCancelar.Visible = true;
                    this.btnAtras.Visible = false;
                    this.btnExportar.Visible = false;

                    lblDescripcion.Text = Multilenguaje.Multilenguaje.GetString(this.textoOrigen);
                    lblCabecera.Text = Multilenguaje.Multilenguaje.GetString(this.cabeceraOrigen);

                    // Reapplies column visibility and captions each time this step is shown,
                    // because each pass starts by hiding every column.
                    this.FormatGridDestinos();
                    break;

                case PasoWizard.PasoMetodo:
                    this.gridDestinos.Visible = false;
                    this.gridMetodosConexion.Visible = true;
                    this.btnSiguiente.Visible = true;
                    this.btnCancelar.Visible = true;
                    this.btnAtras.Visible = true;
                    this.btnExportar.Visible = false;

                    lblDescripcion.Text = Multilenguaje.Multilenguaje.GetString(this.textoOrigen);
                    lblCabecera.Text = Multilenguaje.Multilenguaje.GetString(this.textoMetodo);

                    this.FormatGridMetodos();
                    break;

            }
        }

        /// <summary>
        /// Muestra la ayuda de la ventana actual
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            // With an address, the URL is handed to the system to open. Without one, the user gets
            // an information message instead.
            if (!String.IsNullOrEmpty(this.HelpURL))
            {
                System.Diagnostics.Process.Start(this.HelpURL.ToString());
            }
            else
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("HELP_URL_NOT_AVAILABLE"),
                        Multilenguaje.Multilenguaje.GetString("Navegadoc"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
            }
        }

        private void btnExportar_Click(object sender, EventArgs e)
        {
        }

        private void btnAtras_Click(object sender, EventArgs e)
        {
            // The wait cursor covers only the synchronous step change, and the arrow cursor is
            // restored right after.
            Cursor.Current = Cursors.WaitCursor;
            ProcesoElegirAnterior();
            Cursor.Current = Cursors.Arrow;
        }

        private void btnCancelar_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSiguiente_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            ProcesoElegirSiguiente();
            Cursor.Current = Cursors.Arrow;
        }

        private void gridDestinos_DoubleClick(object sender, EventArgs e)
        {
            // A double-click on a destination acts exactly like pressing Next with that row
            // selected.
            this.btnSiguiente_Click(sender, EventArgs.Empty);
        }

        private void gridMetodosConexion_DoubleClick(object sender, EventArgs e)
        {
            // Same body as the Next handler: it depends on the destination row, not on the clicked
            // method grid.
            Cursor.Current = Cursors.WaitCursor;
            ProcesoElegirSiguiente();
            Cursor.Current = Cursors.Arrow;
        }

        #endregion  

        #region "Procesos"
        /// <summary>
        /// Proceso que se realiza al pulsar el botón anterior del wizard
        /// </summary>
        private void ProcesoElegirAnterior()
        {
            // Only the method step has a previous step. On any other step pasoWizard stays the
            // same, and SetState just redraws it.
            PasoWizard pasoAnterior = this.pasoWizard;

            switch (pasoAnterior)
            {
                case PasoWizard.PasoMetodo:
                    pasoWizard = PasoWizard.PasoDestino;
                    break;
            }
            this.SetState();
        }

        /// <summary>
        /// Proceso que se realiza al pulsar el botón siguiente del wizard
        /// </summary>
        private void ProcesoElegirSiguiente()
        {
            // There is nothing to export until readXMLDestinoDatos has bound a non-empty list and
            // a row is current.
            if (this.currencyManagerDestinos == null || this.currencyManagerDestinos.Current == null)
                return;

            //COAIN01-1233
            DataRow currentRow = ((System.Data.DataRowView) (this.currencyManagerDestinos.Current)).Row;
            String xslt_entries = currentRow["Xslt_Asientos"].ToString();
            String xslt_accounts = currentRow["Xslt_Cuentas"].ToString();
            String assemblyName = currentRow["Assembly"].ToString();
            String destinationSoftId = currentRow["IDSoftware"].ToString();
            // TipoOrigen is compared without regard to case, so "Fiscal" or "fiscal" selects
            // IExportacionFiscal. Any other value, including empty, selects IExportacion.
            String className = currentRow["TipoOrigen"].ToString().ToUpper() == "FISCAL" ? "IExportacionFiscal" : "IExportacion";

            NavegadocProfile app_p = new NavegadocProfile();
            System.Uri uri = app_p.GetHelp(NavegadocProfile.HelpIndex.IE_EXPORTAR);
            if (uri != null)
            {
                this.HelpURL = uri.ToString();
            }

            // Export happens only on the destination step. On other steps this method only
            // refreshes the view.
            if (this.pasoWizard == PasoWizard.PasoDestino)
            {
                // Example: source GUID_SWG "A" with a destination IDSoftware "A" passes, while
                // IDSoftware "B" shows the warning and keeps the wizard open.
                bool sameSourceDestinationSoftware = this.SameSourceDestinationSoftware(destinationSoftId);
                if (!sameSourceDestinationSoftware)
                {
                    MessageBox.Show(Multilenguaje.Multilenguaje.GetString("No es posible exportar a un software destino distinto del origen"),
                                           Multilenguaje.Multilenguaje.GetString("Atención"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // The controller writes into the result stream the caller supplied. Setting
                // DialogResult to OK before closing lets the caller tell a finished export from a
                // cancelled one.
                controller.Export(this.UniversalXMLDataStream, assemblyName, className, this.ExportationDataResult);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            
            this.SetState();
        }

        /// <summary>
        /// Da formato a la tabla de destinos
        /// </summary>
        private void FormatGridDestinos()
        {
            // Every column starts hidden, so only the columns named below are shown, whatever the
            // bound table contains.
            foreach (Column c in gridDestinos.Cols)
            {
                c.Visible = false;
            }

            if (this.dsDestinoDatos != null)
            {
                C1.Win.C1FlexGrid.Column col;

                // Each column is looked up by the name of a field in the destinations list.
                col = gridDestinos.Cols["Fabricante"];
                if (col != null)
                {
                    col.Caption = "Fabricante";
                    col.Width = 150;
                    col.Visible = true;
                    // Moves this column to index 2. TextoGrid is moved to index 1 afterwards, so
                    // the data-source text comes first among the visible columns after column 0.
                    col.Move(2);
                }

                if (col != null)
                {
                    col = gridDestinos.Cols["Version"];
                    col.Caption = "Versión";
                    col.Width = 150;
                    col.Visible = true;
                }

                if (col != null)
                {
                    col = gridDestinos.Cols["Revision"];
                    col.Caption = "Revisión";
                    col.Width = 70;
                    // Gets a caption and width but stays hidden.
                    col.Visible = false;
                }

                if (col != null)
                {
                    col = gridDestinos.Cols["TextoGrid"];
                    col.Caption = "Origen de datos";
                    col.Width = 250;
                    col.Visible = true;
                    col.Move(1);
                }
            }

            Import_Export.GridStyle.SetGridStyle(this.gridDestinos);
        }

        /// <summary>
        /// Da formato a la tabla de Métodos de conexión.
        /// </summary>
        private void FormatGridMetodos()
        {
            foreach (Column c in gridMetodosConexion.Cols)
            {
                c.Visible = false;
            }

            C1.Win.C1FlexGrid.Column col;

            // Only the Descripcion column is shown in the methods grid.
            col = gridMetodosConexion.Cols["Descripcion"];
            col.Caption = "Descripción";
            col.Visible = true;

            Import_Export.GridStyle.SetGridStyle(this.gridMetodosConexion);
        }
        #endregion

        #region "Métodos o Funciones Privadas"

        private string getIdSourceSoft()
        {
            // Reads the whole XML into a temporary DataSet just to get one value, and disposes the
            // DataSet afterwards.
            DataSet xmlData = new DataSet();
            if (UniversalXMLDataStream.CanSeek)
            {
                UniversalXMLDataStream.Seek(0, System.IO.SeekOrigin.Begin);
            }
            xmlData.ReadXml(UniversalXMLDataStream);

            string id = string.Empty;
            if (xmlData.Tables["COMPANYOWNER"] != null)
            {
                // Takes GUID_SWG from the first COMPANYOWNER row and trims surrounding spaces.
                id = xmlData.Tables["COMPANYOWNER"].Rows[0]["GUID_SWG"].ToString().Trim();
            }
            else
            { //Si el fichero es uno antiguo no está insertado el COMPANYOWNER en el xml
                id = string.Empty;
            }
            xmlData.Dispose();

            if (UniversalXMLDataStream.CanSeek)
            {
                UniversalXMLDataStream.Seek(0, System.IO.SeekOrigin.Begin);
            }

            return id;
        }

        /// <summary>
        /// Reads the source id from the stream the same way getIdSourceSoft does, and compares it
        /// with the id of the chosen destination.
        /// </summary>
        private bool SameSourceDestinationSoftware(string idDestinationSoft) 
        {
            DataSet xmlData = new DataSet();
            if (UniversalXMLDataStream.CanSeek)
            {
                UniversalXMLDataStream.Seek(0, System.IO.SeekOrigin.Begin);
            }
            xmlData.ReadXml(UniversalXMLDataStream);

            string id = string.Empty;
            if (xmlData.Tables["COMPANYOWNER"] != null)
            {
                id = xmlData.Tables["COMPANYOWNER"].Rows[0]["GUID_SWG"].ToString().Trim();
            }
            else
            { //Si el fichero es uno antiguo no está insertado el COMPANYOWNER en el xml
                // Using the destination id as the source id makes the comparison true, so files
                // without COMPANYOWNER accept any destination.
                id = idDestinationSoft;
            }

            if (UniversalXMLDataStream.CanSeek)
            {
                UniversalXMLDataStream.Seek(0, System.IO.SeekOrigin.Begin);
            }
            xmlData.Dispose();

            // Exact, case-sensitive comparison. Only the source id is trimmed, not the destination
            // id.
            return idDestinationSoft == id;
        }

        /// <summary>
        /// Returns false when the controller returns null or an empty view, or when any exception
        /// occurs. In those cases the fields and the grid binding stay as they were.
        /// </summary>
        public bool readXMLDestinoDatos(string rutaXML) 
        {
            bool returnCode = true;
            try
            {
                DataView tempDsDestinos = this.controller.readXMLDestinoDatos(rutaXML, this.idOrigenContable);
                if (tempDsDestinos == null || tempDsDestinos.Count == 0)
                    return false;

                this.dsDestinoDatos = tempDsDestinos;

                this.gridDestinos.DataSource = this.dsDestinoDatos;
                // The CurrencyManager follows the row the user selects in the grid.
                // ProcesoElegirSiguiente reads the chosen destination through it.
                this.currencyManagerDestinos = (this.BindingContext[gridDestinos.DataSource] as CurrencyManager);
            }            
            catch 
            {
                returnCode = false;
            }
            return returnCode;
        }

        #endregion

   
    }
}
