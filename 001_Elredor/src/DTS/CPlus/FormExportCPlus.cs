/*
 * Shows the ContaPlus export data and checks it for account-number conflicts before the user can
 * accept it. On load it fills the header and the grid, then asks the ContaPlus business object to
 * validate the accounts through its AsyncInvoker. The result comes back on the ProcessFinish
 * event, is moved to the UI thread and is routed by invoke id. A successful result is kept in
 * m_newAccounts and drives the buttons; it can also open FormAccountConflictResolution, which
 * re-runs validation when it returns OK. On an error the message is logged to a file and the user
 * can retry or cancel. OK is only enabled while no conflicts remain.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Elredor.Import_Export.Common;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;

namespace Elredor.DTS.CPlus
{
    public class FormExportCPlus : C1.Win.C1Ribbon.C1RibbonForm
    {
        #region Miembros

		#region Miembros de control

		IContainer components;
		Panel panelHeadComp;
		Label lblPath;
		Label lblCompany;
		Label lblInformation;
		Elredor.Import_Export.Common.ExportAccountVerification exportData;
		Button btnOK;
        Button btnSolveConflicts;
		Label label1;
		Label lblCompanyError;
		Label lblPeriodoError;


		#endregion

		#region Miembros de clase

        /// <summary>
        /// Tags the verification request. The completion handler only acts on results carrying this
        /// id and ignores any other.
        /// </summary>
        const string VerifyExportInvokeId = "VerifyExport";
        /// <summary>
        /// Name of the error log. It is appended directly to the application's base directory.
        /// </summary>
        const string ExportExceptionLogFile = "ExportExceptions.log";

        MAESTROCONTABLE m_exportData;
        CPlusExportBR m_contaplusBr;
		/// <summary>
		/// Result of the last successful verification, or null before the first one finishes. It is
		/// passed to the resolution form as its table of conflicting ContaPlus accounts.
		/// </summary>
		private DataTable m_newAccounts;

		#endregion

		#endregion
        
		#region Constructores y destructores

        /// <summary>
        /// Constructor predeterminado del formulario de exportación a ContaPlus
        /// </summary>
        public FormExportCPlus(MAESTROCONTABLE export_data, CPlusExportBR contaplus_br)
        {
			InitializeComponent();
            this.CenterToScreen();

            m_exportData = export_data;
            m_contaplusBr = contaplus_br;
            m_newAccounts = null;

            FormAppProfile.Customize(this);

            // The completion event can arrive off the UI thread, so OnFinishVerifyAsyncInvoker
            // marshals it before touching controls.
            m_contaplusBr.ProcessFinish += new AsyncInvoker.ProcessFinishHandler(OnFinishVerifyAsyncInvoker);
            this.Load += new System.EventHandler(this.FormCPlus_Load);
        }

		#region Metodos auxiliares internos

		/// <summary>
        /// Disposición del formulario
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inicialización del contenido del formulario
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormExportCPlus));
            this.panelHeadComp = new System.Windows.Forms.Panel();
            this.lblPeriodoError = new System.Windows.Forms.Label();
            this.lblCompanyError = new System.Windows.Forms.Label();
            this.lblPath = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
            this.lblInformation = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnSolveConflicts = new System.Windows.Forms.Button();
            this.exportData = new Elredor.Import_Export.Common.ExportAccountVerification();
            this.panelHeadComp.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelHeadComp
            // 
            this.panelHeadComp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(255)))));
            this.panelHeadComp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHeadComp.Controls.Add(this.lblPeriodoError);
            this.panelHeadComp.Controls.Add(this.lblCompanyError);
            this.panelHeadComp.Controls.Add(this.lblPath);
            this.panelHeadComp.Controls.Add(this.lblCompany);
            this.panelHeadComp.Controls.Add(this.lblInformation);
            this.panelHeadComp.Controls.Add(this.label1);
            this.panelHeadComp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelHeadComp.ForeColor = System.Drawing.Color.Black;
            this.panelHeadComp.Location = new System.Drawing.Point(24, 26);
            this.panelHeadComp.Name = "panelHeadComp";
            this.panelHeadComp.Size = new System.Drawing.Size(700, 79);
            this.panelHeadComp.TabIndex = 1;
            // 
            // lblPeriodoError
            // 
            this.lblPeriodoError.AutoSize = true;
            this.lblPeriodoError.Location = new System.Drawing.Point(366, 45);
            this.lblPeriodoError.Name = "lblPeriodoError";
            this.lblPeriodoError.Size = new System.Drawing.Size(19, 13);
            this.lblPeriodoError.TabIndex = 277;
            this.lblPeriodoError.Text = "***";
            // 
            // lblCompanyError
            // 
            this.lblCompanyError.AutoSize = true;
            this.lblCompanyError.Location = new System.Drawing.Point(11, 45);
            this.lblCompanyError.Name = "lblCompanyError";
            this.lblCompanyError.Size = new System.Drawing.Size(84, 13);
            this.lblCompanyError.TabIndex = 276;
            this.lblCompanyError.Text = "***-0000-9999";
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPath.Location = new System.Drawing.Point(51, 15);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(144, 13);
            this.lblPath.TabIndex = 0;
            this.lblPath.Text = "$ContaplusPathDescriptor";
            // 
            // lblCompany
            // 
            this.lblCompany.BackColor = System.Drawing.Color.White;
            this.lblCompany.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblCompany.Location = new System.Drawing.Point(389, 41);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(291, 20);
            this.lblCompany.TabIndex = 3;
            this.lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInformation
            // 
            this.lblInformation.BackColor = System.Drawing.Color.White;
            this.lblInformation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblInformation.Location = new System.Drawing.Point(101, 41);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new System.Drawing.Size(259, 20);
            this.lblInformation.TabIndex = 5;
            this.lblInformation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.Location = new System.Drawing.Point(7, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 43);
            this.label1.TabIndex = 280;
            // 
            // btnOK
            // 
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(649, 604);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "$OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnSolveConflicts
            // 
            this.btnSolveConflicts.Enabled = false;
            this.btnSolveConflicts.Location = new System.Drawing.Point(520, 604);
            this.btnSolveConflicts.Name = "btnSolveConflicts";
            this.btnSolveConflicts.Size = new System.Drawing.Size(123, 25);
            this.btnSolveConflicts.TabIndex = 4;
            this.btnSolveConflicts.Text = "$ResolveAccountConflicts";
            this.btnSolveConflicts.UseVisualStyleBackColor = true;
            this.btnSolveConflicts.Click += new System.EventHandler(this.btnSolveConflicts_Click);
            // 
            // exportData
            // 
            this.exportData.BackColor = System.Drawing.Color.White;
            this.exportData.Location = new System.Drawing.Point(24, 120);
            this.exportData.Name = "exportData";
            this.exportData.Size = new System.Drawing.Size(707, 491);
            this.exportData.TabIndex = 2;
            // 
            // FormExportCPlus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(751, 641);
            this.Controls.Add(this.btnSolveConflicts);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.exportData);
            this.Controls.Add(this.panelHeadComp);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormExportCPlus";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FormContaplusExportTitle";
            this.panelHeadComp.ResumeLayout(false);
            this.panelHeadComp.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Chequea el estado de los conflictos de nomenclatura de cuentas
        ///  tras la última modificación del usuario sobre estos
        /// </summary>
        void CheckAccountConflicts()
        {
            // The header is filled first, so the path and company are visible while the background
            // check runs.
            lblCompany.Text = GetContaPlusPath(m_exportData);
            lblInformation.Text = GetRespectiveCompany(m_exportData);

            this.exportData.ShowData(m_exportData);
        }

        /// <summary>
        /// Trata la finalización del proceso de verificación de los datos
        /// de exportación
        /// </summary>
        /// <param name="caller">Objeto que realiza la llamada</param>
        /// <param name="invoke_id">Id de invocación del proceso</param>
        /// <param name="exception">Excepción disparada</param>
        void BeginExportDataVerification(object caller, string invoke_id, Exception exception)
        {
            if (exception == null)
            {
                switch (invoke_id)
                {
                    case VerifyExportInvokeId:
                        // caller is the event's Result. The as cast yields null when that result
                        // is not a DataTable.
                        BeginExportDataVerification(caller as DataTable);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The empty catch keeps a failed log write from stopping the Retry/Cancel prompt.
                try
                {
                    string bounded_directory = AppDomain.CurrentDomain.BaseDirectory;
                    File.AppendAllText(bounded_directory + ExportExceptionLogFile, exception.Message + Environment.NewLine +
                        exception.Source + Environment.NewLine);
                }
                catch { }

                DialogResult result = MessageBox.Show(Multilenguaje.Multilenguaje.GetString("ElementNotFound"), 
                    Multilenguaje.Multilenguaje.GetString("FormContaplusExportTitle"), MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk);

                // Retry restarts the whole asynchronous verification. Cancel closes the form with
                // DialogResult.Cancel.
                if (result == DialogResult.Retry)
                {
                    this.BeginExportDataVerification();
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Busca los nuevos registros de cuentas y actualiza la salida visual
        /// </summary>
        /// <param name="new_accounts">Nuevos registros de cuentas</param>
        void BeginExportDataVerification(DataTable new_accounts)
        {
            m_newAccounts = new_accounts;

            // Buttons are set before the modal resolution dialog may open, so they already match
            // the current state.
            EnableResolveConflictsButton();

            // When conflicts exist, the resolution dialog opens on its own without waiting for the
            // button.
            if (ExistsConflictedAccounts())
            {
                SolveConflicts();
            }
                       
            // Resets the wait cursor set by the parameterless BeginExportDataVerification.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Habilita o deshabilita el botón de resolución de conflictos
        /// </summary>
        void EnableResolveConflictsButton()
        {
            bool exists_conflicts = ExistsConflictedAccounts();

            // The resolve button is shown and enabled only while conflicts exist, and OK only
            // while none do. The two are therefore never enabled together.
            btnSolveConflicts.Visible = exists_conflicts;
            btnSolveConflicts.Enabled = exists_conflicts;

            btnOK.Enabled = !exists_conflicts;
        }

        /// <summary>
        /// Proceso de resolución de conflictos de nomenclatura de cuentas
        /// </summary>
        void SolveConflicts()
        {
            FormAccountConflictResolution fAccountsCorrection = 
                new FormAccountConflictResolution(m_contaplusBr);
            // Modal call. m_newAccounts supplies the ContaPlus rows that the resolution form
            // matches on CUENTASNAVEGADOC_CODIGO.
            DialogResult result = fAccountsCorrection.SolveConflicts(this, m_exportData, m_newAccounts);
            if (result == DialogResult.OK)
            {
                // The resolution form returns OK once no level-2 new accounts remain. Validation
                // is run again so the table and buttons reflect the changes.
                BeginExportDataVerification();
            }
            else
            {
                EnableResolveConflictsButton();
            }
        }

        /// <summary>
        /// Obtiene las cuentas que tienen conflictos de numeración
        /// </summary>
        /// <returns>Vector de filas de cuentas con conflictos de nomenclatura</returns>
        DataRow[] GetConflictedAccounts()
        {
            // A new account counts as conflicted when its CODIGO differs from
            // CUENTASNAVEGADOC_CODIGO. For example, CODIGO "4300005" with CUENTASNAVEGADOC_CODIGO
            // "4300001" is selected, while equal codes are not.
            DataRow[] rows = m_exportData.CUENTANUEVA.Select(
                "CODIGO<>CUENTASNAVEGADOC_CODIGO");

            return rows;
        }

        /// <summary>
        /// Obtiene si existen cuentas con conflictos de numerición
        /// </summary>
        /// <returns>Un valor que especifica si existen cuentas con conflictos de 
        /// numeración</returns>
        bool ExistsConflictedAccounts()
        {
            DataRow[] rows = GetConflictedAccounts();
            bool exists = rows.Length > 0;

            return exists;
        }

        #region Manejadores de eventos

        /// <summary>
        /// Carga del formulario: muestra los datos de exportación y lanza la verificación
        /// </summary>
        /// <param name="sender">Control que emisor del mensaje</param>
        /// <param name="e">Estado del evento</param>
        private void FormCPlus_Load(object sender, EventArgs e)
        {
            // The header and grid are drawn synchronously, then the verification starts in the
            // background.
            CheckAccountConflicts();
            BeginExportDataVerification();
        }

        private void btnSolveConflicts_Click(object sender, EventArgs e)
        {
            SolveConflicts();
        }

        /// <summary>
        /// Pulsación uf botón Aceptar
        /// </summary>
        /// <param name="sender">Control que emisor del mensaje</param>
        /// <param name="e">Estado del evento</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Obtiene el texto descriptivo del ejercicio y la empresa propietaria
        /// </summary>
        /// <param name="exportData">Datos de exportación</param>
        /// <returns>Texto con año, código de ejercicio y nombre de la empresa</returns>
        private string GetRespectiveCompany(MAESTROCONTABLE exportData)
        {
            // Only the first COMPANYOWNER row is read. An empty table throws here.
            MAESTROCONTABLE.COMPANYOWNERRow owner = (MAESTROCONTABLE.COMPANYOWNERRow)exportData.COMPANYOWNER.Rows[0];
            string exercise_code = owner[m_exportData.COMPANYOWNER.COD_EJERColumn].ToString().Trim();
            // Produces "<year> - <exercise code> - <name>" with each part trimmed.
            string company = string.Format("{0} - {1} - {2}",
                owner[m_exportData.COMPANYOWNER.YEAR_EJERColumn].ToString().Trim(), exercise_code,
                owner[m_exportData.COMPANYOWNER.NOMBREColumn].ToString().Trim());
            return company;
        }

        private string GetContaPlusPath(MAESTROCONTABLE exportData)
        {
            string path = m_contaplusBr.GetContaPlusPath(exportData);
            return path;
        }
        
        #endregion

        #region Metodo manejador del evento del hilo ejecutor de la exportacion

        /// <summary>
        /// Ejecuta el proceso de verificación
        /// </summary>
        private void BeginExportDataVerification()
        {
            // The wait cursor stays until BeginExportDataVerification(DataTable) resets it after a
            // successful result.
            this.Cursor = Cursors.WaitCursor;
            // Hands the work method to the business object under VerifyExportInvokeId. Completion
            // is reported through ProcessFinish, not through a return value.
            m_contaplusBr.Invoke(new AsyncInvoker.MethodInvoker(OnFinishVerifyAsyncInvokerFinish), VerifyExportInvokeId);
        }

        private object OnFinishVerifyAsyncInvokerFinish()
        {
            // Its return value becomes the event's Result, which the handler expects to be the
            // DataTable of new accounts.
            return m_contaplusBr.ValidateAccounts(m_exportData);
        }

        /// <summary>
        /// Manejador del evento de finalización de carga de datos, tanto exitoso como con error
        /// </summary>
        /// <param name="e">Estado del evento</param>
        private void OnFinishVerifyAsyncInvoker(AsyncInvokerEventArgs e)
        {
            // When the event is raised on another thread, Invoke runs the dispatcher synchronously
            // on the UI thread, because it updates controls.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)
                    (() => this.BeginExportDataVerification(e.Result,
                        e.InvokeId, e.Error)));
            }
            else
            {
                this.BeginExportDataVerification(e.Result,
                        e.InvokeId, e.Error);
            }
        }

        #endregion

        #endregion

        #endregion
        
    }
}
