/*
 * Two modal editors for page 1 of a document. FrmInvoiceDocumentEditor works on an XElement the
 * caller already holds. Its EditDocument feeds the page image and OCR data to
 * SemanticInvoiceEditor and shows the dialog; on save it writes the OCR data, accounting status
 * and description back into that element. FrmSemanticDocumentClientEditor loads the document, its
 * image and its context data through ContamaticaBR in LoadDocument, which has to run before the
 * dialog is shown. Its Save button writes the OCR data into that document and stores it through
 * the same ContamaticaBR, and the dialog stays open when saving fails.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Elredor.ContamaticaUtils.Data;
using Elredor.Import_Export;
using Elredor.IUContamatica;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Editor de una factura del buzón de validación: imagen de la página 1 y datos reconocidos en
    /// SemanticInvoiceEditor. Al guardar, los datos vuelven a la página 1 del documento junto con su
    /// estado contable y comentario.
    /// </summary>
    public class FrmInvoiceDocumentEditor : Form
    {
        private readonly SemanticInvoiceEditor editor = new SemanticInvoiceEditor();
        public FrmInvoiceDocumentEditor(XElement filter, NavegadocProfile app_profile, UserProfile user_profile, ContamaticaBR contamatica_br, ContabilizadorQDocs contabilizador_qdocs)
        {
            Text = Multilenguaje.Multilenguaje.GetString("FrmInvoiceDocumentEditor");
            Icon = app_profile.GetProductIcon();
            Size = new Size(1100, 760);
            StartPosition = FormStartPosition.CenterParent;
            editor.Dock = DockStyle.Fill;
            if (user_profile != null)
                editor.SetUserProfile(new Elredor.ContamaticaUtils.ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(Elredor.ContamaticaUtils.ContamaticaUserProfileOptions.Name)));

            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            Button btnSave = new Button { Text = Multilenguaje.Multilenguaje.GetString("Guardar"), Anchor = AnchorStyles.Right | AnchorStyles.Top, DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = Multilenguaje.Multilenguaje.GetString("Cancelar"), Anchor = AnchorStyles.Right | AnchorStyles.Top, DialogResult = DialogResult.Cancel };
            btnSave.SetBounds(bottom.Width - 170, 8, 75, 24);
            btnCancel.SetBounds(bottom.Width - 88, 8, 75, 24);
            bottom.Controls.AddRange(new Control[] { btnSave, btnCancel });
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            // The Fill editor is added before the Bottom panel so the panel docks first and the
            // editor takes the space left above it.
            Controls.Add(editor);
            Controls.Add(bottom);
        }

        /// <summary>El editor de facturas no tiene botones contables propios; se guarda lo pedido.</summary>
        public bool ShowAccountingButtons { get; set; }

        public bool ShowAccountingFields
        {
            get { return editor.ShowAccountingFields; }
            set { editor.ShowAccountingFields = value; }
        }

        /// <summary>
        /// Muestra el documento y, si el usuario guarda, escribe los datos editados en él. Devuelve
        /// true cuando el documento ha cambiado (el llamador lo guarda en el repositorio).
        /// </summary>
        public bool EditDocument(XElement document, DataTable terceros, Stream image)
        {
            // A document without OCR data on page 1 is passed to the editor as an empty stream,
            // not null.
            MemoryStream ocr_stream = new MemoryStream();
            XElement ocr = DocumentWraper.GetOCRData(document, 1);
            if (ocr != null)
                Elredor.NavegaDoc.Utils.Utils.XElementToStream(ocr, ocr_stream);
            ocr_stream.Seek(0, SeekOrigin.Begin);
            // Both streams are rewound before the editor reads them; the image stream therefore
            // has to be seekable, and a caller that has already read it still gets the whole
            // image.
            image.Seek(0, SeekOrigin.Begin);
            if (!editor.SetDocument(image, ocr_stream, terceros))
                return false;
            editor.SetAccountingData(DocumentWraper.GetAccountingStatus(document), DocumentWraper.GetDescription(document), DocumentWraper.GetAccountingEntries(document));

            // Nothing has been written into the document yet, so a cancel here, or a failed
            // SaveMetaData below, leaves it exactly as it was.
            if (ShowDialog() != DialogResult.OK)
                return false;

            MemoryStream metadata = new MemoryStream();
            DocumentEnums.AccountingStatus status;
            string description;
            if (!editor.SaveMetaData(metadata, out status, out description))
                return false;
            metadata.Seek(0, SeekOrigin.Begin);
            // Page 1's OCR data is replaced by what the editor saved, then status and description
            // follow; the element is changed in place before true is returned.
            DocumentWraper.SetOCRData(document, 1, XElement.Load(XmlReader.Create(metadata)));
            DocumentWraper.SetAccountingStatus(document, status);
            DocumentWraper.SetDescription(document, description);
            return true;
        }
    }

    /// <summary>
    /// Editor de cliente de un documento del buzón de validación: datos reconocidos, cuentas,
    /// terceros y asientos (SemanticDocumentClientEditor) con el contexto contable del ejercicio.
    /// </summary>
    public class FrmSemanticDocumentClientEditor : Form
    {
        private readonly SemanticDocumentClientEditor editor = new SemanticDocumentClientEditor();
        private readonly ContamaticaBR contamaticaBR;
        private readonly string companyId;
        private readonly UserProfile userProfile;
        private XElement document;
        private InvoiceContextData contextData;

        public FrmSemanticDocumentClientEditor(XElement filter, ContamaticaBR contamatica_br, NavegadocProfile app_profile, UserProfile user_profile, string company_id)
        {
            this.contamaticaBR = contamatica_br;
            this.companyId = company_id;
            this.userProfile = user_profile;
            Text = Multilenguaje.Multilenguaje.GetString("FrmSemanticDocumentClientEditor");
            Icon = app_profile.GetProductIcon();
            Size = new Size(1200, 800);
            StartPosition = FormStartPosition.CenterParent;
            editor.Dock = DockStyle.Fill;
            if (user_profile != null)
                editor.SetUserProfile(new Elredor.ContamaticaUtils.ContamaticaUserProfileOptions(user_profile.GetUserProfileSectionValue(Elredor.ContamaticaUtils.ContamaticaUserProfileOptions.Name)));
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            Button btnSave = new Button { Text = Multilenguaje.Multilenguaje.GetString("Guardar") };
            Button btnCancel = new Button { Text = Multilenguaje.Multilenguaje.GetString("Cancelar"), DialogResult = DialogResult.Cancel };
            btnSave.SetBounds(8, 8, 75, 24);
            btnCancel.SetBounds(90, 8, 75, 24);
            // The Save button has no DialogResult of its own, so the dialog closes with OK only
            // when Save succeeds; a failed save keeps it open for another try.
            btnSave.Click += (s, e) => { if (Save()) { DialogResult = DialogResult.OK; Close(); } };
            bottom.Controls.AddRange(new Control[] { btnSave, btnCancel });
            CancelButton = btnCancel;
            Controls.Add(editor);
            Controls.Add(bottom);
        }

        /// <summary>Carga la imagen de la página 1, los datos reconocidos y el contexto contable del documento.</summary>
        public bool LoadDocument(XElement document_to_load)
        {
            string guid = DocumentWraper.GetGuid(document_to_load);
            // The copy returned by ContamaticaBR is preferred, and the given element is used only
            // when that call returns null; later edits go into this field, which need not be the
            // caller's element.
            document = contamaticaBR.GetXDocument(guid) ?? document_to_load;
            XElement page = DocumentWraper.GetPage(document, 1);
            if (page == null)
                return false;
            Stream image = contamaticaBR.GetDocumentImage(guid, DocumentPageWrapper.GetGuid(page));
            if (image == null)
                return false;

            MemoryStream ocr_stream = new MemoryStream();
            XElement ocr = DocumentWraper.GetOCRData(document, 1);
            if (ocr != null)
                Elredor.NavegaDoc.Utils.Utils.XElementToStream(ocr, ocr_stream);
            ocr_stream.Seek(0, SeekOrigin.Begin);

            MemoryStream context_stream = new MemoryStream();
            contextData = new InvoiceContextData();
            // Context data is optional: when none is returned, the editor gets an empty
            // InvoiceContextData.
            if (contamaticaBR.GetEntitiesContextData(guid, context_stream))
            {
                context_stream.Seek(0, SeekOrigin.Begin);
                contextData.ReadXml(context_stream);
            }
            MemoryStream entries = new MemoryStream();
            image.Seek(0, SeekOrigin.Begin);
            // The result of SetDocument becomes the result of LoadDocument, so false means there
            // is no page 1, no image, or the editor did not take the data.
            return editor.SetDocument(image, ocr_stream, entries, contextData, 0, 0);
        }

        private bool Save()
        {
            MemoryStream metadata = new MemoryStream();
            MemoryStream entries = new MemoryStream();
            // SaveData may replace contextData through ref; a false result skips every write
            // below.
            if (!editor.SaveData(metadata, entries, ref contextData))
                return false;
            metadata.Seek(0, SeekOrigin.Begin);
            DocumentWraper.SetOCRData(document, 1, XElement.Load(XmlReader.Create(metadata)));
            // companyId goes through Convert.ToInt32: a null string becomes 0, and a non-numeric
            // one throws FormatException out of the Save click handler.
            return contamaticaBR.UpdateMetadataStatusAndSaveDocument(document, Convert.ToInt32(companyId), userProfile);
        }
    }
}
