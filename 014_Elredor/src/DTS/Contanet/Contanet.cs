/*
 * Connects the host's import, export, entry-linking and window-management interfaces to a Contanet
 * business layer held in the contanet field. Import stores the caller's window, output stream and
 * company and period tables, then runs a loop of modal dialogs. The loop goes from the
 * operation-type choice, through either the import path (doImport) or the update path
 * (dontImport), to a summary form whose accepted data is copied into the caller's stream. Each
 * step returns a StepType that tells the enclosing loop whether to finish, go back, or show the
 * type dialog again. Export reads an accounting dataset from XML, opens the company, asks for a
 * password when the company is protected, runs the export form, generates accounts and entries,
 * and returns the dataset as new XML. The fields parent, dataPath, contabilizar_data and contanet
 * are set by Import before the wizard steps read them, so those private steps rely on Import
 * having run first.
 */
using System;
using System.Windows.Forms;

#pragma warning disable CA1001 
#pragma warning restore CA1001

namespace Elredor.DTS.Contanet
{
    public class Contanet : Elredor.Import_Export.Interfaces.IContabilizadorQDocs, Elredor.Import_Export.Interfaces.IExportacion, Elredor.Import_Export.Interfaces.IGestionVentanas, Elredor.Import_Export.Interfaces.IImportacionContable
    {
        /// <summary>
        /// Field-length limits published as static fields; they are not readonly, so a change made
        /// through one reference is seen everywhere.
        /// </summary>
        public static int MAX_GUID_FIELD_LENGTH = 256;
        public static int MAX_REFERENCE_FIELD_LENGTH = 16;
        /// <summary>
        /// Constructor.
        /// </summary>
        public Contanet()
        {
        }

        #region private variables

        /// <summary>
        /// Business-layer connection shared by every wizard form and by Export; Import and Export
        /// each replace it with a new instance, so forms created afterwards receive the current
        /// one.
        /// </summary>
        private ContanetBR contanet;
        /// <summary>
        /// Set from the type dialog on each pass; importOrUpdate reads it to choose the update path
        /// or the import path.
        /// </summary>
        private TipoOperacionImportar opcionActualizar_importar;
        /// <summary>
        /// Stays null until a window-management member calls checkGestorVentanas, which creates it
        /// once.
        /// </summary>
        private ContanetGestorVentanas gestorVentanas;
        /// <summary>
        /// Backing delegates for the three public events; the custom accessors below change them
        /// only through a compare-and-swap loop.
        /// </summary>
        private EventHandler saltarDoc;
        private EventHandler grabarDoc;
        private EventHandler cambioVentana;
        private System.String m_dataPath;
        private System.Windows.Forms.IWin32Window m_parent;
        /// <summary>
        /// Output stream received by Import; showConfirmationForm copies the confirmed import
        /// result into it, so the caller reads the result from the stream it passed in.
        /// </summary>
        private System.IO.Stream m_contabilizar_data;
        /// <summary>
        /// Start as empty tables so these fields are never null before Import replaces them with
        /// the caller's own tables.
        /// </summary>
        private Elredor.Import_Export.Data.ImportData.CompanyDataTable companiesInNavegadoc_DT = new Elredor.Import_Export.Data.ImportData.CompanyDataTable();
        private Elredor.Import_Export.Data.ImportData.PeriodDataTable periodsInNavegadoc_DT = new Elredor.Import_Export.Data.ImportData.PeriodDataTable();

        #endregion enregion private variables

        #region private properties
        /// <summary>
        /// 
        /// </summary>
        private System.String dataPath
        {
            get { return this.m_dataPath; }
            set { this.m_dataPath = value; }
        }
        /// <summary>
        /// 
        /// </summary>
        private System.Windows.Forms.IWin32Window parent
        {
            get { return this.m_parent; }
            set { this.m_parent = value; }
        }
        /// <summary>
        /// 
        /// </summary>
        private System.IO.Stream contabilizar_data
        {
            get { return this.m_contabilizar_data; }
            set { this.m_contabilizar_data = value; }
        }
        #endregion endregion private properties

        #region implementation of IImportacionContable
        /// <summary>
        /// 
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        #pragma warning disable CA2000 
        #pragma warning restore CA2000

        public Elredor.Import_Export.Interfaces.StepType Import(
            IWin32Window parent,
            System.IO.Stream Data,
            Import_Export.Data.ImportData.CompanyDataTable companiesInNavegadoc,
            Import_Export.Data.ImportData.PeriodDataTable periodsInNavegadoc)
        {
            // Stored so that the wizard steps can show their dialogs over this window and write
            // their result into this stream.
            this.parent = parent;
            this.contabilizar_data = Data;

            this.periodsInNavegadoc_DT = periodsInNavegadoc;
            this.companiesInNavegadoc_DT = companiesInNavegadoc;

            // Built from the caller's tables, so the business layer and the dialogs created later
            // work on the same table objects.
            contanet = new ContanetBR(companiesInNavegadoc, periodsInNavegadoc);

            // Runs on the same table instances handed to ContanetBR just above, so any change it
            // makes to them is also seen by that instance.
            ContanetBR.normalizePeriodData(companiesInNavegadoc_DT, periodsInNavegadoc_DT);

            Elredor.Import_Export.Interfaces.StepType m_step = Elredor.Import_Export.Interfaces.StepType.import;
            this.opcionActualizar_importar = TipoOperacionImportar.importar;

            // Without the OLE server nothing can be read, so the user is warned and the import
            // step is returned instead of finish or previous.
            if(!contanet.InitializeOleServer())
            {
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.ServerPathNotFound"),
                Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return Elredor.Import_Export.Interfaces.StepType.import;
            }

            // Created once and shown again on every pass of the loop, so its fields keep their
            // last values; it starts from the business layer's active directory.
            frmTipoImportacion frmTipoImport = new frmTipoImportacion(this.contanet, this.parent, this.contanet.GetActiveDirectory());
            System.Boolean bOK = true;

            // Loops until a step returns finish or previous, or until the type dialog is left with
            // anything but OK. For example, the user picks update, then presses Retry in the
            // company list: dontImport returns import, the default case keeps bOK true, and the
            // type dialog appears again.
            while (bOK)
            {
                if (frmTipoImport.ShowDialog(this.parent) == System.Windows.Forms.DialogResult.OK)
                {
                    // The operation and directory must be stored in fields before importOrUpdate
                    // runs, because that method and the forms it creates read them from there.
                    this.opcionActualizar_importar = frmTipoImport.tipoOperacion;
                    this.dataPath = frmTipoImport.activeDirectory;
                    m_step = this.importOrUpdate();

                    switch (m_step)
                    {
                        case Elredor.Import_Export.Interfaces.StepType.finish:
                            bOK = false;
                            break;

                        case Elredor.Import_Export.Interfaces.StepType.previous:
                            bOK = false;
                            break;

                        default:
                            {
                                break;
                            }
                    }
                }
                else
                {
                    // Closing or cancelling the type dialog ends the wizard by going back.
                    m_step = Elredor.Import_Export.Interfaces.StepType.previous;

                    bOK = false;
                }
            }

            // The type dialog is disposed only here, and every path after its creation reaches
            // this line.
            frmTipoImport.Dispose();
            return m_step;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        #pragma warning disable CA2000 
        #pragma warning restore CA2000

        public System.IO.Stream Export(
            IWin32Window parent,
            System.IO.Stream Data)
        {
            this.parent = parent;

            // Filled by getCompanyPath or by the password dialog, then passed by reference to both
            // OpenCompany calls.
            string password = String.Empty;
            // Result stream: it is returned empty on every failure after the dataset is read, and
            // holds the updated XML only when the export form is accepted.
            System.IO.MemoryStream exportResultData = new System.IO.MemoryStream();
            this.contanet = new ContanetBR();

            // If the OLE server cannot start, the input stream is returned untouched, as in the
            // empty-input case.
            if (!contanet.InitializeOleServer())
            {
                return Data;
            }

            // si no ha seleccionado el fichero de exportación para solicitar los registros
            // pongo como resultado de la exportación lo mismo que me han pasado
            // para no quedarme atrascado
            if (Data == null || Data.Length == 0)
            {
                // A null Data is returned as null, and an empty one is returned as itself.
                return Data;
            }

            // Rewinds so that ReadXml parses from the start even if the caller left the position
            // at the end; a stream that cannot seek is read from its current position.
            if (Data.CanSeek)
            {
                Data.Seek(0, System.IO.SeekOrigin.Begin);
            }

            Import_Export.Data.MAESTROCONTABLE maestroContable = new Import_Export.Data.MAESTROCONTABLE();
            maestroContable.ReadXml(Data);
            // getCompanyPath can also supply a password through the ref argument, before the
            // protection check below.
            string companyPath = ContanetBR.getCompanyPath(maestroContable.COMPANYOWNER, ref password);
            // Built from the codigodts column of the first COMPANYOWNER row; this physical path is
            // used only in the failure message below.
            string companyPhisicalPath = DTS_Utils.Utils.TransformNavegadocFilePathToPhisicalFilePath(maestroContable.COMPANYOWNER.Rows[0]["codigodts"].ToString());

            // This overload, called with the password first, reports the company type; the later
            // overload, called with the path first, returns a success flag.
            ContanetBR.TipoEmpresa tipoEmpresa = contanet.OpenCompany(ref password, companyPath);

            if (tipoEmpresa == ContanetBR.TipoEmpresa.no_existe_ruta)
            {
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("contanet.Export.Type.CantOpenCompany") + companyPhisicalPath,
                Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return exportResultData;
            }

            // A protected company needs the password dialog, and cancelling it stops the export
            // with an empty result.
            if (tipoEmpresa == ContanetBR.TipoEmpresa.protegida)
            {
                frmPassword frmPass = new frmPassword(companyPath,
                    contanet);

                System.Windows.Forms.DialogResult ret_dial = frmPass.ShowDialog(parent);
                // The password is read before the dialog result is checked; on Cancel it is simply
                // not used.
                password = frmPass.password;

                if (ret_dial == System.Windows.Forms.DialogResult.Cancel)
                {
                    System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("contanet.Export.Type.CantOpenCompany") + companyPath,
                        Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    frmPass.Dispose();
                    return exportResultData;
                }

                frmPass.Dispose();
            }

            FormExportContanet fExportContanet = new FormExportContanet(maestroContable, contanet);
            // The dialog result is kept and acted on only after the company has been reopened
            // below.
            System.Windows.Forms.DialogResult result = fExportContanet.ShowDialog(parent);

            // The company is closed after the export form and reopened with the known password,
            // and the connection is checked again; if either fails, nothing is generated and the
            // result stays empty.
            contanet.CloseCompany();

            if (!contanet.OpenCompany(companyPath, ref password) || !contanet.isConnectionWithContanetOK())
            {
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("contanet.Export.Type.CantOpenCompany") + companyPath,
                Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                fExportContanet.Dispose();
                return exportResultData; 
            }

            fExportContanet.Dispose();

            // Entries are generated only when account generation reports success, but the result
            // form and the XML write run in both cases.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                if(contanet.generateBookAccounts(maestroContable.CUENTANUEVA))
                {
                    contanet.generateEntries(maestroContable);
                }

                FormExportResult fResult = new FormExportResult(contanet);
                fResult.ShowExportResult(maestroContable, parent);
                fResult.Dispose();

                // The dataset that was passed to the generation calls and to the result form is
                // written out, then rewound so that the caller reads it from the start.
                maestroContable.WriteXml(exportResultData);
                exportResultData.Seek(0, System.IO.SeekOrigin.Begin);
            }
            else
            {
                // On cancel the user is told, and the returned stream stays empty.
                System.Windows.Forms.MessageBox.Show(Multilenguaje.Multilenguaje.GetString("contanet.Export.Type.ExportationCancelled"),
                Multilenguaje.Multilenguaje.GetString("contanet.Import_Export.Type.title"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }

            // This close-and-dispose step is reached only after a successful reopen; the earlier
            // returns do not pass through it.
            contanet.CloseCompany();
            contanet.Dispose();

            return exportResultData;
        }

        #endregion endregion implementation of IImportacionContable


        #region implementation of IContabilizadorQDocs
        /// <summary>
        /// 
        /// </summary>
        /// <param name="info_asiento"></param>
        /// <returns></returns>
        public System.Xml.Linq.XElement LinkAsiento(System.Xml.Linq.XElement info_asiento)
        {
            // Each linking call builds a fresh AccountingEntryLinker, so no state is kept on this
            // object or carried between calls.
            AccountingEntryLinker myapp = new AccountingEntryLinker();
            return (myapp.Exec(info_asiento));
        }

        public bool UnlinkAsiento(System.Xml.Linq.XElement info_asiento)
        {
            // Same per-call pattern; the returned flag comes from the linker's anula method.
            AccountingEntryLinker myapp = new AccountingEntryLinker();
            return (myapp.anula(info_asiento));
        }

        public System.Xml.Linq.XElement ObtenerAsiento(System.Xml.Linq.XElement info_asiento)
        {
            // Same per-call pattern, returning whatever entry XML obree_asiento produces.
            AccountingEntryLinker myapp = new AccountingEntryLinker();
            return (myapp.obtener_asiento(info_asiento));
        }

        public bool CheckSoftwareOptions(System.Xml.Linq.XElement connection_info)
        {
            // Reports support without reading connection_info.
            return true;
        }

        #endregion endregion implementation of IContabilizadorQDocs

        #region interface IGestionVentanas
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Rectangle EstablecerPosicionVentana()
        {
            // Makes sure the manager exists and is wired to CambioVentana before delegating to it.
            this.checkGestorVentanas();
            return this.gestorVentanas.EstablecerPosicionVentana();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public int GetMainProcessId()
        {
            // Same lazy creation as above, then returns the manager's process id.
            this.checkGestorVentanas();
            return this.gestorVentanas.GetMainProcessId();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cambioVentana_handler(object sender, System.EventArgs e)
        {
            // Relays the manager's window-change notification to this object's subscribers; when
            // there are none, the notification is dropped.
            if (this.cambioVentana != null)
            {
                this.cambioVentana(sender, e);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        private void checkGestorVentanas()
        {
            if (this.gestorVentanas == null)
            {
                // Subscribing only at creation means the relay handler is attached once, however
                // many times the window members are called.
                this.gestorVentanas = new ContanetGestorVentanas();
                this.gestorVentanas.CambioVentana += new System.EventHandler(this.cambioVentana_handler);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public event System.EventHandler SaltarDocumento
        {
            // Adds a handler without a lock: it combines it with a snapshot and retries if another
            // thread changed saltarDoc in the meantime. For example, the snapshot is A, another
            // thread stores B, and CompareExchange returns B instead of A, so the loop runs again
            // with B.
            add
            {
                System.EventHandler SaltarDocumentoParm;
                System.EventHandler SaltarDocumentoParmTemp;
                SaltarDocumentoParm = this.saltarDoc;
                do
                {
                    SaltarDocumentoParmTemp = SaltarDocumentoParm;
                    System.EventHandler eh = (System.EventHandler)System.Delegate.Combine(SaltarDocumentoParmTemp, value);
                    SaltarDocumentoParm = System.Threading.Interlocked.CompareExchange(ref this.saltarDoc, eh, SaltarDocumentoParmTemp);
                }
                while ((object)SaltarDocumentoParm != (object)SaltarDocumentoParmTemp);
            }
            // Same retry loop using Delegate.Remove; removing a handler that is not subscribed
            // leaves the list as it was.
            remove
            {
                System.EventHandler SaltarDocumentoParm;
                System.EventHandler SaltarDocumentoParmTemp;
                SaltarDocumentoParm = this.saltarDoc;
                do
                {
                    SaltarDocumentoParmTemp = SaltarDocumentoParm;
                    System.EventHandler eh = (System.EventHandler)System.Delegate.Remove(SaltarDocumentoParmTemp, value);
                    SaltarDocumentoParm = System.Threading.Interlocked.CompareExchange(ref this.saltarDoc, eh, SaltarDocumentoParmTemp);
                }
                while ((object)SaltarDocumentoParm != (object)SaltarDocumentoParmTemp);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public event System.EventHandler GrabarDocumento
        {
            // Same compare-and-swap add as SaltarDocumento, applied to grabarDoc.
            add
            {
                System.EventHandler GrabarDocumentoParm;
                System.EventHandler GrabarDocumentoParmTemp;
                GrabarDocumentoParm = this.grabarDoc;
                do
                {
                    GrabarDocumentoParmTemp = GrabarDocumentoParm;
                    System.EventHandler eh = (System.EventHandler)System.Delegate.Combine(GrabarDocumentoParmTemp, value);
                    GrabarDocumentoParm = System.Threading.Interlocked.CompareExchange(ref this.grabarDoc, eh, GrabarDocumentoParmTemp);
                }
                while ((object)GrabarDocumentoParm != (object)GrabarDocumentoParmTemp);
            }
            // Same compare-and-swap remove, applied to grabarDoc.
            remove
            {
                System.EventHandler GrabarDocumentoParm;
                System.EventHandler GrabarDocumentoParmTemp;
                GrabarDocumentoParm = this.grabarDoc;
                do
                {
                    GrabarDocumentoParmTemp = GrabarDocumentoParm;
                    System.EventHandler eh = (System.EventHandler)System.Delegate.Remove(GrabarDocumentoParmTemp, value);
                    GrabarDocumentoParm = System.Threading.Interlocked.CompareExchange(ref this.grabarDoc, eh, GrabarDocumentoParmTemp);
                }
                while ((object)GrabarDocumentoParm != (object)GrabarDocumentoParmTemp);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        public event System.EventHandler CambioVentana
        {
            // Same compare-and-swap add, applied to cambioVentana, which cambioVentana_handler
            // raises.
            add
            {
                System.EventHandler CambioVentanaParm;
                System.EventHandler CambioVentanaParmTemp;
                CambioVentanaParm = this.cambioVentana;
                do
                {
                    CambioVentanaParmTemp = CambioVentanaParm;
                    System.EventHandler eh = (System.EventHandler)System.Delegate.Combine(CambioVentanaParmTemp, value);
                    CambioVentanaParm = System.Threading.Interlocked.CompareExchange(ref this.cambioVentana, eh, CambioVentanaParmTemp);
                }
                while ((object)CambioVentanaParm != (object)CambioVentanaParmTemp);
            }
            // Same compare-and-swap remove, applied to cambioVentana.
            remove
            {
                System.EventHandler CambioVentanaParm;
                System.EventHandler CambioVentanaParmTemp;
                CambioVentanaParm = this.cambioVentana;
                do
                {
                    CambioVentanaParmTemp = CambioVentanaParm;
                    System.EventHandler eh = (System.EventHandler)System.Delegate.Remove(CambioVentanaParmTemp, value);
                    CambioVentanaParm = System.Threading.Interlocked.CompareExchange(ref this.cambioVentana, eh, CambioVentanaParmTemp);
                }
                while ((object)CambioVentanaParm != (object)CambioVentanaParmTemp);
            }
        }
        #endregion endregion interface IGestionVentanas
        
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private Elredor.Import_Export.Interfaces.StepType importOrUpdate()
        {
            // Only actualizar takes the update path; any other value, including the default
            // importar, goes to doImport.
            if (this.opcionActualizar_importar == TipoOperacionImportar.actualizar)
            {
                return this.dontImport();
            }
            else
            {
                return this.doImport();
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private Elredor.Import_Export.Interfaces.StepType dontImport()
        {
            // Empty tables that the company dialog's SaveData fills by reference, then passes on
            // to the updater and confirmation forms.
            System.Data.DataTable datosTotalesSelecionados_DT = new System.Data.DataTable();
            System.Data.DataTable datosIndividualesSelecionados_DT = new System.Data.DataTable();

            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.Cancel;
            // Created once and shown again on each pass, so the user's selection survives a Retry
            // from the confirmation form.
            frmCompaniesUpdater f_empresasParaActualizar = new frmCompaniesUpdater(this.companiesInNavegadoc_DT, this.periodsInNavegadoc_DT, this.contanet);

            System.Boolean bOK = true;

            while (bOK)
            {
                result = f_empresasParaActualizar.ShowDialog(this.parent);

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    // Passed by reference, so SaveData may replace the table objects as well as
                    // fill them.
                    f_empresasParaActualizar.SaveData(ref datosTotalesSelecionados_DT, ref datosIndividualesSelecionados_DT);

                    frmActualizador frmActualizar = new frmActualizador(datosTotalesSelecionados_DT, datosIndividualesSelecionados_DT);
                    result = frmActualizar.ShowDialog(this.parent);
                    
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        // The update parameters and path are stored before the confirmation form
                        // opens, so the business layer it receives already holds them.
                        this.contanet.AddUpdatingParams(frmActualizar.getUpdatingParams());
                        this.dataPath = frmActualizar.getContanetPath();

                        Elredor.Import_Export.Interfaces.StepType iStep2 = this.showConfirmationForm(ref datosTotalesSelecionados_DT, ref datosIndividualesSelecionados_DT);

                        // A confirmation result of import (its Retry) goes back to the company
                        // list; finish or previous ends the update path.
                        if (iStep2 == Elredor.Import_Export.Interfaces.StepType.finish || iStep2 == Elredor.Import_Export.Interfaces.StepType.previous)
                        {
                            frmActualizar.Dispose();
                            return iStep2;
                        }
                    }
                    else
                    {
                        frmActualizar.Dispose();
                        f_empresasParaActualizar.Dispose();
                        return Elredor.Import_Export.Interfaces.StepType.previous;
                    }

                }
                else
                {
                    // Retry in the company list returns import, which makes Import show the type
                    // dialog again.
                    if (result == System.Windows.Forms.DialogResult.Retry)
                    {
                        f_empresasParaActualizar.Dispose();
                        return Elredor.Import_Export.Interfaces.StepType.import;
                    }
                    else
                    {
                        // si pulsan el botón cancelar x o el botón Cancelar
                        // pues vuelvo a la pantalla anterior
                        f_empresasParaActualizar.Dispose();
                        return Elredor.Import_Export.Interfaces.StepType.previous;
                    }
                } // esle if ok
            }//while (bOK)

            return Elredor.Import_Export.Interfaces.StepType.previous;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private Elredor.Import_Export.Interfaces.StepType doImport()
        {
            System.Data.DataTable datosTotalesSelecionados_DT = new System.Data.DataTable();
            System.Data.DataTable datosIndividualesSelecionados_DT = new System.Data.DataTable();
            System.Windows.Forms.DialogResult result = System.Windows.Forms.DialogResult.Cancel;

            // Uses the directory chosen in the type dialog, which Import stored in dataPath just
            // before.
            frmCompanies f_empresaElegir = new frmCompanies(this.contanet, this.periodsInNavegadoc_DT, this.dataPath, this.companiesInNavegadoc_DT);
            System.Boolean bOK = true;

            while (bOK)
            {
                result = f_empresaElegir.ShowDialog(this.parent);

                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    f_empresaElegir.SaveData(ref datosTotalesSelecionados_DT, ref datosIndividualesSelecionados_DT);
                    Elredor.Import_Export.Interfaces.StepType iStep2 = this.showConfirmationForm(ref datosTotalesSelecionados_DT, ref datosIndividualesSelecionados_DT);

                    // As on the update path, an import result from confirmation shows the company
                    // list again, and finish or previous is returned.
                    if (iStep2 == Elredor.Import_Export.Interfaces.StepType.finish || iStep2 == Elredor.Import_Export.Interfaces.StepType.previous)
                    {
                        f_empresaElegir.Dispose();
                        return iStep2;
                    }

                }
                else
                {
                    // Cancel goes back; any other non-OK result returns import, which sends Import
                    // back to the type dialog.
                    if (result == System.Windows.Forms.DialogResult.Cancel)
                    {
                        f_empresaElegir.Dispose();
                        return Elredor.Import_Export.Interfaces.StepType.previous;
                    }
                    else
                    {
                        return Elredor.Import_Export.Interfaces.StepType.import;
                    }
                }
            } //while ( bOK )

            return Elredor.Import_Export.Interfaces.StepType.previous;
        }

        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="datosTotalesSelecionados_DT"></param>
        /// <param name="datosIndividualesSelecionados_DT"></param>
        /// <returns></returns>
        private Elredor.Import_Export.Interfaces.StepType showConfirmationForm(ref System.Data.DataTable datosTotalesSelecionados_DT, ref System.Data.DataTable datosIndividualesSelecionados_DT)
        {
            // Shows the summary of the selected tables and maps its result to a step: OK gives
            // finish, Cancel gives previous, and anything else gives import.
            frmResumen frmResumen_instance = new frmResumen(datosTotalesSelecionados_DT, datosIndividualesSelecionados_DT, this.contanet);

            System.Windows.Forms.DialogResult result = frmResumen_instance.ShowDialog(this.parent);

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The summary form's imported data is rewound and copied into the stream given to
                // Import; this copy is the wizard's output.
                System.IO.MemoryStream kk = frmResumen_instance.ImportedGlobalData;
                if (kk.CanSeek)
                {
                    kk.Seek(0, System.IO.SeekOrigin.Begin);
                }
                DTS_Utils.Utils.CopyStream(kk, this.contabilizar_data);

                frmResumen_instance.Dispose();
                return Elredor.Import_Export.Interfaces.StepType.finish;

            }
            else
            {
                if (result == System.Windows.Forms.DialogResult.Retry)
                {
                    // Retry clears both selection tables in place, so the caller's next SaveData
                    // starts from empty tables.
                    if (datosTotalesSelecionados_DT != null) datosTotalesSelecionados_DT.Clear();
                    if (datosIndividualesSelecionados_DT != null) datosIndividualesSelecionados_DT.Clear();
                }
                else if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    frmResumen_instance.Dispose();
                    return Elredor.Import_Export.Interfaces.StepType.previous;
                }
            }

            // Reached after Retry and for any result other than OK or Cancel, so the caller shows
            // its selection form again.
            return Elredor.Import_Export.Interfaces.StepType.import;

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static string getHelpingURL()
        {
            // Returns the generic import/export help address from the profile, or an empty string
            // when the profile gives no address.
            Elredor.NavegaDoc.Utils.NavegadocProfile navProfile = new Elredor.NavegaDoc.Utils.NavegadocProfile();
            System.Uri helpingUri = navProfile.GetHelp(Elredor.NavegaDoc.Utils.NavegadocProfile.HelpIndex.HelpingImportExportGeneric);
            
            if (helpingUri != null)
            {
                return helpingUri.ToString();
            }
            else return System.String.Empty;
        }

        /// <summary>
        /// 
        /// </summary>
        public enum TipoOperacionImportar : int
        {
            /// <summary>
            /// 
            /// </summary>
            importar = 0,
            /// <summary>
            /// 
            /// </summary>
            actualizar
        }  
    }
}
