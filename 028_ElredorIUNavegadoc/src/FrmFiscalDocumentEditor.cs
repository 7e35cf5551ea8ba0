/*
 * Loads page 1 of a fiscal document, its image and OCR regions, into the semantic viewer for
 * editing, and saves the edited regions with the fiscal data. LoadDocument fills documentToLoad,
 * semanticRegions, adspxInvoicesInformation and taxc, and StoreOCR reads them back. Each save runs
 * through contamaticaBR.Invoke, and its completion returns through the ProcessFinish event to
 * OnProcessFinish, which switches on the id string. After "storeOCR" the form either closes with
 * OK or, when rtgEdicion is pressed, fetches the documents still to validate and loads the next
 * one that can be loaded. Ribbon checkboxes write straight into the user's Contamatica options,
 * and ProcessCmdKey maps Alt and Ctrl keys to viewer actions.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;

using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Utils;
using Elredor.ContamaticaUtils;

using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Threading;

using Elredor.Common.Controls;
using Elredor.NavegaDoc.Data;
using Elredor.ContamaticaUtils.Data;
using Elredor.IUContamatica;

namespace Elredor.IUNavegadoc
{
    public partial class FrmFiscalDocumentEditor : C1.Win.C1Ribbon.C1RibbonForm
    {
        /// <summary>
        /// Row number of the tax-group line that last took focus, or 0 when focus is elsewhere.
        /// DeleteTaxLine acts only when it is above 0.
        /// </summary>
        int _invoicenumber = 0;
        /// <summary>
        /// Fiscal values of the loaded document. StoreOCR saves only when this has at least one
        /// row, and it passes row 0.
        /// </summary>
        Elredor.NavegaDoc.Data.FiscalInvoiceData.ECAInvoiceValuesDataTable adspxInvoicesInformation;
        /// <summary>
        /// Set with an "as" cast, so it is null when ObtenerTercerosFiscales returns a table of
        /// another type. The same table goes to the viewer and to the save.
        /// </summary>
        Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ECADataTable taxc;

        /// <summary>
        /// The viewer edits this instance in place, and StoreOCR serializes this same object.
        /// Replacing it without calling SetDocument again would save regions the user never saw.
        /// </summary>
        Elredor.ContamaticaUtils.SemanticRegionCollection semanticRegions;

        /// <summary>
        /// While this is visible, StoreOCR does nothing and ProcessCmdKey hands every key to the
        /// base class.
        /// </summary>
        Elredor.Common.Controls.ShieldProgressBar shield_progress;

        Elredor.NavegaDoc.Utils.UserProfile userProfile;
        System.Xml.Linq.XElement Filter;
        Elredor.NavegaDoc.BusinessRules.ContamaticaBR contamaticaBR;

        /// <summary>
        /// Last document passed to LoadDocument. StoreOCR writes the OCR into it, and the error
        /// path in OnProcessFinish reads its guid.
        /// </summary>
        System.Xml.Linq.XElement documentToLoad;
        Elredor.ContamaticaUtils.ContamaticaUserProfileOptions userContamaticaConfiguration;
        NavegadocProfile navegadocProfile;

        /// <summary>
        /// Serializes LoadDocument calls. A Mutex is owned by the thread that waited on it, so it
        /// is released in the same method's finally block.
        /// </summary>
        Mutex load_mutex = new Mutex();

        /// <summary>
        /// Guids that LoadSearchCallback skips: documents already saved in this session and
        /// documents whose load failed. A failed save removes its guid again.
        /// </summary>
        List<string> _noteMissingOCR  = new List<string>();

        /// <summary>
        /// Returns true only when the viewer accepts the document. It returns false when page 1 is
        /// missing, when no image comes back, or when any exception is thrown; exceptions are
        /// logged and not rethrown.
        /// </summary>
        public bool LoadDocument(XElement document)
        {
            bool success = false;

            load_mutex.WaitOne();
            try
            {
                this.documentToLoad = document;

                Stream image_stream = null;
                MemoryStream ocr_stream = new MemoryStream();

                // Used only to fetch the third-party table. ObtainICompanyID returns -1 or 0 when
                // no usable company id is found.
                int ICompanyID = this.ObtainICompanyID();
                string guid = DocumentWraper.GetGuid(document);
                XElement page = DocumentWraper.GetPage(document, 1);

                if (page != null)
                {
                    string pageGuid = DocumentPageWrapper.GetGuid(page);
                    image_stream = this.contamaticaBR.GetDocumentImage(guid, pageGuid);

                    if (image_stream != null)
                    {
                        // Both streams are rewound after writing so their readers start at
                        // position 0.
                        XElement ocrelement = DocumentWraper.GetOCRData(document, 1);
                        Elredor.NavegaDoc.Utils.Utils.XElementToStream(ocrelement, ocr_stream);
                        image_stream.Seek(0, SeekOrigin.Begin);
                        ocr_stream.Seek(0, SeekOrigin.Begin);

                        // New instances on each load, so values and regions from the previous
                        // document do not carry over into this one.
                        this.adspxInvoicesInformation = new Elredor.NavegaDoc.Data.FiscalInvoiceData.ECAInvoiceValuesDataTable();
                        this.semanticRegions = new SemanticRegionCollection();
                        try
                        {
                            // If the OCR XML cannot be parsed, an empty collection is loaded so
                            // the image can still be shown and edited.
                            this.semanticRegions.Load(ocr_stream);
                        }
                        catch
                        {
                            this.semanticRegions.LoadEmpty();
                        }

                        this.contamaticaBR.ObtenerDatosFiscalesDocumento(guid, adspxInvoicesInformation, NavegaDocEnums.SoftwareGestion.Contamatica);
                        System.Data.DataTable terceros = this.contamaticaBR.ObtenerTercerosFiscales(ICompanyID, TerceroBR.TipoNombreTabla.Nombre, NavegaDocEnums.SoftwareGestion.Contamatica);
                        this.taxc = terceros as Elredor.ContamaticaUtils.Data.InvoiceFiscalContextData.ENTIDAD_ECADataTable;

                        this.semanticDocumentViewer.SetTaxGroupLines(3);

                        // The return value of the whole method comes from this call. The OCR
                        // stream has already been consumed by semanticRegions.Load.
                        success = this.semanticDocumentViewer.SetDocument(image_stream, semanticRegions, taxc, adspxInvoicesInformation);
                    }
                }
            }
            catch (Exception e)
            {
                success = false;
                this.contamaticaBR.WriteLog(e);
            }
            finally
            {
                // In finally so an exception in the load cannot leave the mutex owned and block
                // the next LoadDocument.
                load_mutex.ReleaseMutex();
            }

            return success;
        }

        /// <summary>
        /// Almacena el OCR con las modificaciones que se hayan realizado en el visor en el documento
        /// </summary>
        private void StoreOCR()
        {
            //validaciones
            if (this.shield_progress.Visible)
                return;


            // Runs before the regions are serialized, so the save reads the viewer's state after
            // validation.
            this.semanticDocumentViewer.Validate(false);

            InvoiceContextData data = new InvoiceContextData();
            // When no fiscal row was loaded, nothing is written and no async call starts, so the
            // form stays open.
            if (this.adspxInvoicesInformation != null && this.adspxInvoicesInformation.Rows.Count > 0)
            {
                XElement document = this.documentToLoad;

                MemoryStream stream = new MemoryStream();
                // Regions are serialized to XML, rewound and parsed into an XElement, which
                // replaces the page 1 OCR data in the document.
                this.semanticRegions.SaveXml(stream);
                stream.Seek(0, SeekOrigin.Begin);
                XElement ocr_data = XElement.Load(XmlReader.Create(stream));

                DocumentWraper.SetOCRData(document, 1, ocr_data);

                string guid = DocumentWraper.GetGuid(document);
                // Added before the save starts, so a search that follows will not reload this
                // document. OnProcessFinish removes it if the save fails.
                this._noteMissingOCR.Add(guid);

                // The fiscal save runs through contamaticaBR.Invoke, and its completion
                // reaches OnProcessFinish with the id "storeOCR". The id strings here and in
                // LoadSearchResult must match the case labels there.
                this.contamaticaBR.Invoke(new AsyncInvoker.MethodInvoker(delegate
                {
                    // The delegate reads adspxInvoicesInformation, taxc and userProfile when it
                    // runs, not when StoreOCR returns. The null result is not used by the
                    // "storeOCR" case.
                    this.contamaticaBR.SaveDocumentFiscalData(document, this.adspxInvoicesInformation[0], stream, this.taxc, this.userProfile);
                    return null;
                }), "storeOCR");
            }
        }
        /// <summary>
        /// Handler for contamaticaBR.ProcessFinish. When raised off the UI thread it marshals with
        /// Control.Invoke, which blocks the raising thread until the handling, including any Close,
        /// has finished.
        /// </summary>
        private void OnProcessFinish(AsyncInvokerEventArgs e)
        {
            if (this.InvokeRequired)
            {
                MethodInvoker del = delegate
                {
                    OnProcessFinish(e.Result, e.InvokeId, e.Error);
                };

                this.Invoke(del);
            }
            else
            {
                OnProcessFinish(e.Result, e.InvokeId, e.Error);
            }
        }
        /// <summary>
        /// Every ribbon handler except the rotate buttons is attached here. Because the constructor
        /// calls this after LoadContamaticaModeConfiguration, setting the checkboxes at startup
        /// does not trigger their handlers.
        /// </summary>
        private void InitializeEvents()
        {
            this.semanticDocumentViewer.FocusInvoiceControl += new EventHandler<FocusInvoiceControlArgs>(semanticDocumentViewer_FocusNextControl);

            this.rtbRegionMode.Click += new EventHandler(rtbRegionMode_Click);
            this.rbdConfigParams.Click += new EventHandler(rbdConfigParams_Click);

            this.rbnAncho.Click += new EventHandler(rbnAncho_Click);
            this.rbnAlto.Click += new EventHandler(rbnAlto_Click);

            this.rbnZoomIn.Click += new EventHandler(rbnZoomIn_Click);
            this.rbnZoomOut.Click += new EventHandler(rbnZoomOut_Click);

            this.rbnVentana.Click += new EventHandler(rbnVentana_Click);
            // rbnPantalla is created hidden. Its click closes the form with Cancel and saves
            // nothing.
            this.rbnPantalla.Click += new EventHandler(ClosingEventHandler);

            this.rbnRemoveRetencion.Click += new EventHandler(rbnRemoveRetencion_Click);
            // Handler names do not match the buttons. rbtHolderAsVendor runs SetHolderAsVendor and
            // rbtHolderAsRecipient runs SetHolderAsRecipient.
            this.rbtHolderAsVendor.Click += new EventHandler(rbnRemoveClient_Click);
            this.rbtHolderAsRecipient.Click += new EventHandler(rbnRemoveVendor_Click);

            this.rbnPrevious.Click += new EventHandler(rbnPrevious_Click);

            this.rbnAyudaIndice.Click += new EventHandler(rbnAyudaIndice_Click);
            this.rbnAyudaContenidos.Click += new EventHandler(rbnAyudaContenidos_Click);

            this.rchPercentaje.CheckedChanged += new EventHandler(rchPercentaje_CheckedChanged);
            this.rchSuggestion.CheckedChanged += new EventHandler(rchSuggestion_CheckedChanged);
            this.rchOcrValidation.CheckedChanged += new EventHandler(rchOcrValidation_CheckedChanged);
            this.rchUseRecargo.CheckedChanged += new EventHandler(rchUseRecargo_CheckedChanged);
            this.rchUseRetencion.CheckedChanged += new EventHandler(rchUseRetencion_CheckedChanged);
            this.rchCalcularConcepto.CheckedChanged += new EventHandler(rchCalcularConcepto_CheckedChanged);

            this.rtgEdicion.Click += new EventHandler(rtgEdicion_Click);

            this.Load += new EventHandler(FrmSemanticDocumentEditor_Load);
            this.rSplitFile.Click += new EventHandler(rDropInvoices_Click);

            this.UpdateRetencionMenu();
        }
        /// <summary>
        /// Copies each stored option into its ribbon control. The handlers are not attached yet, so
        /// nothing is written back.
        /// </summary>
        private void LoadContamaticaModeConfiguration()
        {
            this.rchPercentaje.Checked = this.userContamaticaConfiguration.GetCheckTaxPercent();
            this.rchSuggestion.Checked = this.userContamaticaConfiguration.GetAllowAmountSugestions();
            this.rchOcrValidation.Checked = this.userContamaticaConfiguration.GetWarmOnNifErrors();
            this.rchUseRecargo.Checked = this.userContamaticaConfiguration.GetUseRecargo();
            this.rchUseRetencion.Checked = this.userContamaticaConfiguration.GetUseRetencion();
            this.rchCalcularConcepto.Checked = this.userContamaticaConfiguration.GetRecalculateConcepto();

            this.rtgEdicion.Pressed = this.userContamaticaConfiguration.GetValidateNextDocumentAutomatically();
        }

        /// <summary>
        /// Closes with Cancel, so the caller can tell this apart from the OK results of a save or
        /// an exhausted search.
        /// </summary>
        private void ClosingEventHandler(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// The "Ventana" button saves, the same as Ctrl+S.
        /// </summary>
        private void rbnVentana_Click(object sender, EventArgs e)
        {
            StoreOCR();
        }

        /// <summary>
        /// Called once, from InitializeEvents. rchUseRetencion_CheckedChanged changes only the
        /// option, not this button's Enabled state.
        /// </summary>
        private void UpdateRetencionMenu()
        {
            this.rbnRetencion.Enabled = this.userContamaticaConfiguration.GetUseRetencion();
        }

        private void rtbRegionMode_Click(object sender, EventArgs e)
        {
            // Flips between showing all regions and the viewer's default display. The designer
            // starts it at false.
            this.semanticDocumentViewer.ShowAllRegions = !this.semanticDocumentViewer.ShowAllRegions;
        }

        private void rbdConfigParams_Click(object sender, EventArgs e)
        {
            // Flips the viewer between using OCR regions and not using them. The designer starts
            // it at true.
            this.semanticDocumentViewer.UseOCRRegions = !this.semanticDocumentViewer.UseOCRRegions;
        }

        private void rbnAncho_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.AdjustToAvailableWidth();
        }

        private void rbnAlto_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.AdjustToAvailableHeight();
        }

        private void rbnZoomIn_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.ZoomIn();
        }

        private void rbnZoomOut_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.ZoomOut();
        }

        private void FrmSemanticDocumentEditor_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Despite the "Ir a Terceros" caption, this swaps vendor and recipient in the viewer.
        /// </summary>
        private void rbnPrevious_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.SwapVendorRecipient();
        }

        private void semanticDocumentViewer_ValidateChanged(object sender, ChangeValidationArgs e)
        {

        }

        private void rchOcrValidation_CheckedChanged(object sender, EventArgs e)
        {
            // Each CheckedChanged handler below copies one checkbox into
            // userContamaticaConfiguration and does nothing else here.
            this.userContamaticaConfiguration.SetWarmOnNifErrors(this.rchOcrValidation.Checked);
        }

        private void rtgEdicion_Click(object sender, EventArgs e)
        {
            // The Pressed state is also read directly by OnProcessFinish to decide whether a save
            // moves on to the next document.
            this.userContamaticaConfiguration.SetValidateNextDocumentAutomatically(this.rtgEdicion.Pressed);
        }

        private void rchSuggestion_CheckedChanged(object sender, EventArgs e)
        {
            this.userContamaticaConfiguration.SetAllowAmountSugestions(this.rchSuggestion.Checked);
        }

        private void rchPercentaje_CheckedChanged(object sender, EventArgs e)
        {
            this.userContamaticaConfiguration.SetCheckTaxPercent(this.rchPercentaje.Checked);
        }

        private void rchUseRetencion_CheckedChanged(object sender, EventArgs e)
        {
            this.userContamaticaConfiguration.SetUseRetencion(this.rchUseRetencion.Checked);
        }

        private void rchCalcularConcepto_CheckedChanged(object sender, EventArgs e)
        {
            this.userContamaticaConfiguration.SetRecalcularConcepto(this.rchCalcularConcepto.Checked);
        }

        private void rchUseRecargo_CheckedChanged(object sender, EventArgs e)
        {
            this.userContamaticaConfiguration.SetUseRecargo(this.rchUseRecargo.Checked);
        }

        /// <summary>
        /// Handled keys return true so they never reach the focused control. Unhandled keys go to
        /// the base class, as do all keys while the shield is visible.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {

            if (this.shield_progress.Visible)
                return base.ProcessCmdKey(ref msg, keyData);

            switch (keyData)
            {
                case (Keys.Alt | Keys.Left):
                    Movimiento(SemanticDocumentViewer.ScrollMovement.Left);
                    break;

                case (Keys.Alt | Keys.Right):
                    Movimiento(SemanticDocumentViewer.ScrollMovement.Rigth);
                    break;

                case (Keys.Alt | Keys.Up):
                    Movimiento(SemanticDocumentViewer.ScrollMovement.Up);
                    break;

                case (Keys.Alt | Keys.Down):
                    Movimiento(SemanticDocumentViewer.ScrollMovement.Down);
                    break;

                case (Keys.Alt | Keys.Home):
                    Movimiento(SemanticDocumentViewer.ScrollMovement.Home);
                    break;

                case (Keys.Alt | Keys.End):
                    Movimiento(SemanticDocumentViewer.ScrollMovement.Final);
                    break;

                case (Keys.Alt | Keys.PageUp):
                    // Alt+PageUp rotates right and Alt+PageDown rotates left, through the two
                    // Rotate helpers.
                    RotatePagePanoramica();
                    break;

                case (Keys.Alt | Keys.PageDown):
                    RotatePageAperquitar();
                    break;

                case (Keys.Alt | Keys.Add):
                    semanticDocumentViewer.ZoomIn();
                    break;

                case (Keys.Alt | Keys.Subtract):
                    semanticDocumentViewer.ZoomOut();
                    break;

                case (Keys.Control | Keys.S):
                    StoreOCR();
                    break;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }

            return true;
        }

        /// <summary>
        /// Public, so code outside the form can also scroll the viewer.
        /// </summary>
        public void Movimiento(SemanticDocumentViewer.ScrollMovement tipo_moviemiento)
        {
            this.semanticDocumentViewer.DoScroll(tipo_moviemiento);
        }

        /// <summary>
        /// Layout is suspended around the zoom and resumed with performLayout true, so the form
        /// lays out once afterward.
        /// </summary>
        private void ZoomMore()
        {
            this.SuspendLayout();
            this.semanticDocumentViewer.ZoomIn();
            this.ResumeLayout(true);
        }

        private void ZoomLess()
        {
            this.SuspendLayout();
            this.semanticDocumentViewer.ZoomOut();
            this.ResumeLayout(true);
        }

        private void RotatePageAperquitar()
        {
            this.semanticDocumentViewer.RotateLeft();
        }

        private void RotatePagePanoramica()
        {
            this.semanticDocumentViewer.RotateRight();
        }

        private void rbnRemoveClient_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.SetHolderAsVendor();
        }

        private void rbnRemoveVendor_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.SetHolderAsRecipient();
        }

        private void rbnRemoveRetencion_Click(object sender, EventArgs e)
        {
            DeleteTaxLine();
        }

        /// <summary>
        /// Only tax-group controls keep their row number. Example: focus on tax row 2 gives
        /// _invoicenumber 2 and enables rbnRemoveRetencion. Focus on any non-tax field gives 0 and
        /// disables it.
        /// </summary>
        private void semanticDocumentViewer_FocusNextControl(object sender, FocusInvoiceControlArgs e)
        {
            int taxLine = e.IsTaxGroupControl ? e.RowNum : 0;
            EnableOcrEditionMenus(taxLine);
        }

        private void rbnRotateLeft_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.RotateLeft();
        }

        private void rbnRotateRight_Click(object sender, EventArgs e)
        {
            this.semanticDocumentViewer.RotateRight();
        }

        /// <summary>
        /// Obtiene el ICompanyId que se encuentra en el filtro XML que recibe el control
        /// </summary>
        /// <returns></returns>
        private int ObtainICompanyID()
        {
            // Stays -1 only when there is no filter. int.TryParse sets its out value to 0 on
            // failure, so an unparsable attribute returns 0.
            int ICompanyID = -1;

            if (this.Filter != null)
            {
                XElement element = Elredor.NavegaDoc.Utils.FiltersHelper.GetFirstPeriodata(this.Filter);

                int.TryParse(element.Attribute("ICompanyID").Value, out ICompanyID);
            }
            return ICompanyID;
        }

        private void DeleteTaxLine()
        {
            // Needs a focused tax line, so 0 means no tax line is selected.
            if (this._invoicenumber > 0)
            {
                this.semanticDocumentViewer.DeleteTaxLine(this._invoicenumber);
            }
        }

        private void EnableOcrEditionMenus(int line)
        {
            this._invoicenumber = line;
            this.rbnRemoveRetencion.Enabled = line > 0;
        }

        private void LoadSearchResult()
        {

            // ObtainDocument runs through the async invoker, and its result reaches
            // LoadSearchCallback by way of the "loadSearchResult" case.
            this.contamaticaBR.Invoke(ObtainDocument, "loadSearchResult");
        }

        /// <summary>
        /// Walks the rows in order and loads the first one that is not Completed, is not in
        /// _noteMissingOCR, and loads successfully; it then returns with the form open. Example: A
        /// is Completed, B is listed, C fails and D loads, so D is shown and C is added. With no
        /// such row, or a null table, the form closes with OK.
        /// </summary>
        private void LoadSearchCallback(DataTable e)
        {
            try
            {
                if (e != null)
                {
                    foreach (DataRow row in e.Rows)
                    {
                        // An empty OCRValidation is treated as Unchecked. Any other text that is
                        // not a MetadataState name makes Enum.Parse throw, which ends in the catch
                        // block.
                        string ocrval = String.IsNullOrEmpty(row["OCRValidation"].ToString()) ? DocumentEnums.MetadataState.Unchecked.ToString() : row["OCRValidation"].ToString();
                        DocumentEnums.MetadataState valstate = (DocumentEnums.MetadataState)Enum.Parse(typeof(DocumentEnums.MetadataState), ocrval);

                        if (valstate != DocumentEnums.MetadataState.Completed)
                        {
                            if (this._noteMissingOCR.Contains(row["SGUID"].ToString()) == false)
                            {
                                string guid = row["SGUID"].ToString();
                                System.Xml.Linq.XElement data = this.contamaticaBR.GetXDocument(guid);

                                bool loaded = LoadDocument(data);

                                // Recording failed loads stops a later search in this session from
                                // trying the same guid again.
                                if (!loaded)
                                    this._noteMissingOCR.Add(guid);
                                else
                                    return;
                            }
                        }
                    }
                }

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // Even on error, the form closes with OK after showing and logging the message.
                System.Windows.Forms.MessageBox.Show(this, ex.Message, Multilenguaje.Multilenguaje.GetString("tituloMensaje"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.contamaticaBR.WriteLog(ex);
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Completion handler, always run on the UI thread. Results are ignored once the form is
        /// hidden. A call that ended with an error is reported; the form stays open
        /// and the shield progress bar is not hidden here. "storeOCR" either starts the search for
        /// the next document or closes with OK, depending on rtgEdicion.Pressed.
        /// </summary>
        private void OnProcessFinish(object result, string InvokeID, Exception Error)
        {
            if (!this.Visible)
                return;

            if (Error != null)
            {
                MessageBox.Show(this, Error.Message, Multilenguaje.Multilenguaje.GetString("tituloMensaje"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.contamaticaBR.WriteLog(Error);
                // A failed save must not keep the document on the skip list, so it can be saved again.
                if (InvokeID == "storeOCR" && this.documentToLoad != null)
                    this._noteMissingOCR.Remove(DocumentWraper.GetGuid(this.documentToLoad));
                return;
            }

            // An id that matches neither case is ignored.
            switch (InvokeID)
            {
                case "loadSearchResult":
                    {
                        DataTable returnvalue = result as DataTable;
                        LoadSearchCallback(returnvalue);
                        // Runs after LoadSearchCallback, which may already have closed the form.
                        this.shield_progress.Hide();
                        break;
                    }

                case "storeOCR":
                    {
                        if (this.rtgEdicion.Pressed)
                            LoadSearchResult();
                        else
                        {
                            this.DialogResult = DialogResult.OK;
                            Close();
                        }
                        break;
                    }
            }
        }

        private void rDropInvoices_Click(object sender, EventArgs e)
        {
            // The sender is cast with "as", so this handler expects to be attached only to the
            // split button.
            C1.Win.C1Ribbon.RibbonSplitButton button = sender as C1.Win.C1Ribbon.RibbonSplitButton;
            button.DroppedDown = !button.DroppedDown;
        }

        private void rbnAyudaContenidos_Click(object sender, EventArgs e)
        {
            Uri helpfile = this.navegadocProfile.GetHelp(NavegadocProfile.HelpIndex.FiscalVisor);

            if (helpfile != null)
            {
                // Process.Start with the URI string opens it in whatever the system has registered
                // for that scheme.
                System.Diagnostics.Process.Start(helpfile.ToString());
            }
            else
            {
                MessageBox.Show(this, Multilenguaje.Multilenguaje.GetString("tituloSinAyudaDisponible"), Multilenguaje.Multilenguaje.GetString("tituloMensaje"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void rbnAyudaIndice_Click(object sender, EventArgs e)
        {
            // Opens a new window that does not block the editor on each click. Earlier windows
            // stay open.
            FormAyudaTeclasRapidasSemantic help = new FormAyudaTeclasRapidasSemantic();
            help.Show();          
        }

        private object ObtainDocument()
        {
            // Runs on the invoker's thread. OnProcessFinish casts the result with "as DataTable",
            // so a result of another type behaves like no documents, and the form closes with OK.
            return contamaticaBR.GetDocumentsToValidate(Filter, userProfile);
            
        }
    }
}
