/*
 * Dialog that links a folder id chosen from the table t_erp_folders_linked to a repository folder
 * that the user picks on disk. On load, a background worker reads the table's candidate rows. Its
 * completion handler fills the combo box and enables the Link button. Clicking Link disables the
 * button and runs a second worker that calls Link with the selected id and the typed path. Link
 * checks the directories, reads or creates a GUID in a marker file inside the chosen folder, and
 * then inserts and updates rows so that GUID ties the folder to the selected row. The database
 * connection opens in the constructor and closes only in the finalizer.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using Multilenguaje;

using C1.Win.C1FlexGrid;

public sealed class ProfileInstallerForm : C1.Win.C1Ribbon.C1RibbonForm
{
    /// <summary>
    /// Opened in the constructor and used from both workers' threads. It is disconnected only by
    /// the finalizer.
    /// </summary>
    Neutral_BBDD _neutralBBDD;
    BackgroundWorker bwInit; 
    BackgroundWorker bwLink;
    /// <summary>
    /// Filled on the worker thread in bwInit_DoWork and read on the UI thread in
    /// bwInit_RunWorkerCompleted.
    /// </summary>
    DataTable _dt;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lblFoldersErp;
    private System.Windows.Forms.TextBox txtDoc;
    private System.Windows.Forms.Label lblDoc;
    private System.Windows.Forms.Button btnAssociate;
    private System.Windows.Forms.Button btnNavegar;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    private System.Windows.Forms.Panel panelMain;
    protected internal System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.Label lblHint;
    private System.Windows.Forms.ComboBox cmbFoldersErp;
    
    string _productName = string.Empty;
    /// <summary>
    /// Only the INSERT in Link and the bwInit query read this field. The other statements name the
    /// table literally, so renaming the table means changing both.
    /// </summary>
    string TABLE_NAME_WE_USE = "t_erp_folders_linked";

    /// <summary>
    /// Connects at once. Both workers are only wired here; bwInit is started from the Load handler.
    /// </summary>
    public ProfileInstallerForm(Elredor.Neutral_BBDD.Estructuras.ParametrosConexion pc)
    {
        InitializeComponent();
        // Objeto para conectar y realizar operaciones en base de datos
        _neutralBBDD = new Neutral_BBDD();
        _neutralBBDD.connectDataBase(pc);
        // BackgroundWorker para inicializar los componentes del formulario
        bwInit = new BackgroundWorker();
        bwInit.DoWork +=new DoWorkEventHandler(bwInit_DoWork);
        bwInit.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwInit_RunWorkerCompleted); 
        // BackGroundWorker para ejecutar el proceso de vincular una carpeta de erp al repositorio nd
        bwLink = new BackgroundWorker();
        bwLink.DoWork += new DoWorkEventHandler(bwLink_DoWork);
        bwLink.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwLink_RunWorkerCompleted);
    }

    /// <summary>
    /// Runs on the finalizer thread when the object is collected, not when the form closes. Dispose
    /// below does not touch the connection.
    /// </summary>
    ~ProfileInstallerForm()
    {
        _neutralBBDD.disconnectDataBase();
        _neutralBBDD.Dispose();
    }

    #region BBDD

    /// <summary>
    /// ErpFolderPath is the application's base directory, passed in by bwLink_DoWork. The checks
    /// run in order and throw before any file or database change.
    /// </summary>
    private void Link(string ErpFolderPath, string ErpFolderId, string NavegadocFolderPath)
    {
        // A subdirectory of the chosen folder that must already exist. It holds the marker file
        // read below.
        string phisicalErpFolderId = Path.Combine(NavegadocFolderPath, NADOC_WE_USE.NAVEGADOC_LINKED_TO_FOLDER); 
        // Comprobamos que la carpeta de ErpFolderPath existe
        if (!Directory.Exists(ErpFolderPath)) throw new Exception(string.Format("The <<{0}>> path does not exist", _productName));
        // Comprobamos que tenemos un Id de carpeta del erp para vincular
        if (string.IsNullOrEmpty(ErpFolderId)) throw new Exception(string.Format("No folder has been selected to link"));
        // Comprobamos que existe la carpeta seleccionada
        if (!Directory.Exists(NavegadocFolderPath)) throw new Exception(string.Format("The folder that you want to link does not exists"));
        // Comprobamos que la carpeta tenga el fichero necesario para relacinar la carpeta con la carpeta del erp
        if (!Directory.Exists(phisicalErpFolderId)) throw new Exception(string.Format("The folder that you want to link does not exists"));
        // Obtenemos el Id de carpeta del erp para realiazr la vinculación 
        // Comprueba el fichero de la carpeta nd y coge el id de vinculación
        string _erpFolderId = string.Empty;
        string _erpFolderSelectedId = ErpFolderId;
        // Converts the physical path into the form stored in nddb_folder_id.
        string _navegadocFoldePathAsNddbFolderParameter = DTS_Utils.Utils.TransformPhisicalFolderPathToNavegadocFolderPath(NavegadocFolderPath); 
        string _fileFolderLinked = Path.Combine(phisicalErpFolderId, NADOC_WE_USE.FILE_NAVEGADOC_LINKED_TO_FOLDER);
        if (File.Exists(_fileFolderLinked))
        {
            // Only the first line is used, trimmed. An empty or whitespace-only file leaves the id
            // empty.
            string[] contentFile = File.ReadAllLines(_fileFolderLinked);
            if (contentFile.Length != 0) { _erpFolderId = contentFile[0]; }
            _erpFolderId = _erpFolderId.Trim();
        }
        // A missing or empty marker gets a new GUID. It is written back so the next run reads the
        // same id. The file write stays in place even if a later check throws.
        if (string.IsNullOrEmpty(_erpFolderId))
        {
            // Es que el fichero no existe o está vacio, con lo que le ponemos un id de los valores
            _erpFolderId = Guid.NewGuid().ToString();
            File.WriteAllText(_fileFolderLinked, _erpFolderId);
        }
        // Comprobamos el valor del Id de la carpeta erp que tenemos en base de datoss para esta carpeta nd
        string _selectedErpFolderId = GetErpFolderId(_erpFolderSelectedId);
        // Looks up the row whose nddb_folder_id equals the converted path and takes its
        // erp_folder_id. It is then compared with the GUID from the marker file.
        string _navFolderIdWeHave = GetFolderLinkedId(_navegadocFoldePathAsNddbFolderParameter);
        if (string.IsNullOrEmpty(_selectedErpFolderId)) throw new Exception(string.Format("The selected folder to link does not exist in the database", _productName));
        string cmd; 
        // No row for this path yet. Insert one with the GUID as erp_folder_id, the path as
        // nddb_folder_id, a null date and a fixed observation text.
        if (string.IsNullOrEmpty(_navFolderIdWeHave))
        {
            // Es que aun no tenemos en base de datos _erpFolderId  lo incluimos en la base de datos
            _navFolderIdWeHave = _erpFolderId;
            cmd = string.Format("INSERT INTO {0} (erp_folder_id, nddb_folder_id, service_frontier_date, observaciones) VALUES ('{1}', '{2}', null,'nddb path could not be linked with erp folder')", TABLE_NAME_WE_USE, EscapeSql(_navFolderIdWeHave), EscapeSql(_navegadocFoldePathAsNddbFolderParameter));
            _neutralBBDD.ejecutaCommando(cmd);
        }  
        else if (_navFolderIdWeHave != _erpFolderId)
        {
            // Es que el Id que tenemos en la base de datos y en el fichero no coincide , con lo que no se puede vincular la carpeta
            throw new Exception(string.Format("The selected folder cannot be linked with the erp folder", _productName));

        }
        // Vinculamos la carpeta seleccionada del erp en nuestra carpeta
        string cmdUpdate = string.Format("UPDATE t_erp_folders_linked SET nddb_folder_id = '{0}' WHERE erp_folder_id = '{1}'", EscapeSql(_navFolderIdWeHave), EscapeSql(_selectedErpFolderId));
        // Points the selected row at the GUID. This must run before the next statement, which
        // excludes the selected row by its id.
        _neutralBBDD.ejecutaCommando(cmdUpdate); 
        // mirar que el id de carpeta  no este enlazado a dos direccions nd distintas
        string cmdRepetidos = string.Format("UPDATE t_erp_folders_linked SET nddb_folder_id = NULL WHERE erp_folder_id != '{1}' AND nddb_folder_id = '{0}'", EscapeSql(_navFolderIdWeHave), EscapeSql(_selectedErpFolderId));
        // Clears the GUID from every other row, so afterwards only the selected row carries it in
        // nddb_folder_id.
        _neutralBBDD.ejecutaCommando(cmdRepetidos);
    }

    /// <summary>
    /// Obtiene el id externo que tiene la carpeta
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string GetFolderLinkedId(string path)
    {
        string r = string.Empty;
        string cmd = string.Format("SELECT * FROM t_erp_folders_linked WHERE nddb_folder_id = '{0}'", EscapeSql(path));
        DataTable _d = new DataTable();
        _neutralBBDD.consulta(cmd , _d); 
        if (_d.Rows.Count == 1)
        {
            r = _d.Rows[0]["erp_folder_id"].ToString().Trim();
        }
        return r;
    }

    /// <summary>
    /// Obtiene el id de la carpeta del erp elegida, si está en la tabla
    /// </summary>
    private string GetErpFolderId(string erpFolderId)
    {
        string r = string.Empty;
        DataTable _d = new DataTable();
        // Passes the id as a parameter instead of formatting it into the SQL text.
        _neutralBBDD.consulta("SELECT * FROM t_erp_folders_linked WHERE erp_folder_id = @id", _d, new System.Collections.Generic.List<object> { erpFolderId });
        if (_d.Rows.Count == 1)
        {
            r = _d.Rows[0]["erp_folder_id"].ToString().Trim();
        }
        return r;
    }

    /// <summary>
    /// Escapa las comillas simples de un valor que se incluye en una sentencia SQL
    /// </summary>
    private static string EscapeSql(string value)
    {
        // Doubles each single quote, so a'b becomes a''b. A null value passes through unchanged.
        return value == null ? null : value.Replace("'", "''");
    }
    
    #endregion

    #region ..:: EVENTOS DE LOS BACKGROUND WORKERS ::..

    /// <summary>
    /// Evento que realiza el trabajo en 2º plano.
    /// </summary>
    private void bwLink_DoWork(object sender, DoWorkEventArgs e)
    {
        string[] argumentos = e.Argument as string[];
        // The argument array is [selected id, repository path], built in btnDesjarDoc_Click. Any
        // exception thrown by Link reaches the completion handler as e.Error.
        Link(AppDomain.CurrentDomain.BaseDirectory, argumentos[0] ,argumentos[1]);
    }

    private void bwLink_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // Re-enabled on both outcomes. Only a successful link closes the form.
        this.btnAssociate.Enabled = true;
        if (e.Error != null)
        {
            MessageBox.Show(e.Error.Message, Multilenguaje.Multilenguaje.GetString("Error in the data base"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        else
        {
            MessageBox.Show(Multilenguaje.Multilenguaje.GetString("Folders linked in Repository"), _productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            this.Close();
        }
    }
    
    private void bwInit_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // If the query in DoWork threw, _dt is already a new, empty table. The loop then adds
        // nothing, and the button is still enabled with an empty combo box.
        if (this._dt != null)
        {
            foreach (DataRow r in this._dt.Rows)
            {
                this.cmbFoldersErp.Items.Add(Convert.ToString(r["erp_folder_id"]));
            }
            this.btnAssociate.Enabled = true;
        }
    }

    private void bwInit_DoWork(object sender, DoWorkEventArgs e)
    {
        // Selects rows whose nddb_folder_id is NULL or equals the string held in
        // TABLE_NAME_WE_USE.
        string cmd = string.Format("SELECT * FROM t_erp_folders_linked WHERE nddb_folder_id is NULL OR nddb_folder_id = '{0}'", TABLE_NAME_WE_USE);
        // Puede ser que no este enlzada a ninguna carpeta del repositorio
        _dt = new DataTable();
        _neutralBBDD.consulta(cmd, _dt);
    }

    #endregion

    #region ..:: FORMULARIO ::..

    private void UnjarRelanzarFrm_Load(object sender, EventArgs e)
    {
        NavegadocProfile _profile = new NavegadocProfile();
        _productName = _profile.GetProductName();
        this.Icon = _profile.GetProductIcon();
        this.Text = _productName + Constantes.SEPARATOR_TITLE_PRODUCT + this.Text;
        bwInit.RunWorkerAsync();            
        // Disabling after RunWorkerAsync is still in time. The completion handler runs on the UI
        // thread after Load returns, and it enables the button again.
        this.btnAssociate.Enabled = false;
    }

    #region ..:: NAVEGAR ENTRE CARPETAS ::..

    private void btnNavegar_Click(object sender, EventArgs e)
    {
        // An empty or non-existent path opens the dialog at the repository root instead.
        if (string.IsNullOrEmpty(txtDoc.Text) || !Directory.Exists(txtDoc.Text))
        {
            // POR DEFECTO EN LA RAIZ DEL NAVEGADOC
            this.folderBrowserDialog.SelectedPath = Constantes.NAVEGADOC_ROOT;
        }
        else
        {
            this.folderBrowserDialog.SelectedPath = txtDoc.Text;
        }
        this.folderBrowserDialog.Description = "Carpetas del navegadoc para vincular";
        if (this.folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            this.txtDoc.Text = this.folderBrowserDialog.SelectedPath;
        }
    }
    #endregion

    private void btnDesjarDoc_Click(object sender, EventArgs e)
    {
        // Disabled so that a second click cannot call RunWorkerAsync while the worker is busy,
        // which throws. With no combo selection, Convert.ToString gives an empty id, and Link
        // throws its "no folder selected" error.
        this.btnAssociate.Enabled = false;
        string[] arguments = new string[] { Convert.ToString(cmbFoldersErp.SelectedItem), Convert.ToString(txtDoc.Text) };
        bwLink.RunWorkerAsync(arguments);
    }

    #region ..:: EVENTOS EN EL FORMULARIO ::..

    /// <summary>
    /// Evento que se dispara cuando un control del formulario pierde el foco del ratón.
    /// </summary>
    private void controles_Validated(Object sender, EventArgs e)
    {
        TextBox tb = sender as TextBox; 
    }
    #endregion

    
    #endregion

    #region ..:: DISEÑO DEL FORMULARIO ::..

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout and wires the handlers: the Link button calls btnDesjarDoc_Click, and the
    /// Load event calls UnjarRelanzarFrm_Load.
    /// </summary>
    private void InitializeComponent()
    {
        this.lblFoldersErp = new System.Windows.Forms.Label();
        this.txtDoc = new System.Windows.Forms.TextBox();
        this.lblDoc = new System.Windows.Forms.Label();
        this.btnAssociate = new System.Windows.Forms.Button();
        this.btnNavegar = new System.Windows.Forms.Button();
        this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
        this.panelMain = new System.Windows.Forms.Panel();
        this.cmbFoldersErp = new System.Windows.Forms.ComboBox();
        this.lblHint = new System.Windows.Forms.Label();
        this.titleLabel = new System.Windows.Forms.Label();
        this.panelMain.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblFoldersErp
        // 
        this.lblFoldersErp.AutoSize = true;
        this.lblFoldersErp.Location = new System.Drawing.Point(11, 45);
        this.lblFoldersErp.Name = "lblFoldersErp";
        this.lblFoldersErp.Size = new System.Drawing.Size(282, 13);
        this.lblFoldersErp.TabIndex = 2;
        this.lblFoldersErp.Text = "Select the erp folder to link with the repository:";
        // 
        // txtDoc
        // 
        this.txtDoc.Location = new System.Drawing.Point(14, 128);
        this.txtDoc.Name = "txtDoc";
        this.txtDoc.Size = new System.Drawing.Size(408, 20);
        this.txtDoc.TabIndex = 4;
        this.txtDoc.Validated += new System.EventHandler(this.controles_Validated);
        // 
        // lblDoc
        // 
        this.lblDoc.AutoSize = true;
        this.lblDoc.Location = new System.Drawing.Point(11, 105);
        this.lblDoc.Name = "lblDoc";
        this.lblDoc.Size = new System.Drawing.Size(205, 13);
        this.lblDoc.TabIndex = 4;
        this.lblDoc.Text = "Repository folder to link:";
        // 
        // btnAssociate
        // 
        this.btnAssociate.Location = new System.Drawing.Point(415, 219);
        this.btnAssociate.Name = "btnAssociate";
        this.btnAssociate.Size = new System.Drawing.Size(75, 25);
        this.btnAssociate.TabIndex = 1;
        this.btnAssociate.Text = "Link";
        this.btnAssociate.UseVisualStyleBackColor = true;
        this.btnAssociate.Click += new System.EventHandler(this.btnDesjarDoc_Click);
        // 
        // btnNavegar
        // 
        this.btnNavegar.Location = new System.Drawing.Point(426, 127);
        this.btnNavegar.Name = "btnNavegar";
        this.btnNavegar.Size = new System.Drawing.Size(24, 22);
        this.btnNavegar.TabIndex = 9;
        this.btnNavegar.Text = "...";
        this.btnNavegar.UseVisualStyleBackColor = true;
        this.btnNavegar.Click += new System.EventHandler(this.btnNavegar_Click);
        // 
        // folderBrowserDialog
        // 
        this.folderBrowserDialog.ShowNewFolderButton = false;
        // 
        // panelMain
        // 
        this.panelMain.BackColor = System.Drawing.Color.FromArgb(239, 243, 255);
        this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.panelMain.Controls.Add(this.cmbFoldersErp);
        this.panelMain.Controls.Add(this.lblHint);
        this.panelMain.Controls.Add(this.titleLabel);
        this.panelMain.Controls.Add(this.btnNavegar);
        this.panelMain.Controls.Add(this.lblFoldersErp);
        this.panelMain.Controls.Add(this.lblDoc);
        this.panelMain.Controls.Add(this.txtDoc);
        this.panelMain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.panelMain.ForeColor = System.Drawing.Color.Black;
        this.panelMain.Location = new System.Drawing.Point(24, 26);
        this.panelMain.Name = "panelMain";
        this.panelMain.Size = new System.Drawing.Size(466, 181);
        this.panelMain.TabIndex = 0;
        // 
        // cmbFoldersErp
        // 
        this.cmbFoldersErp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbFoldersErp.FormattingEnabled = true;
        this.cmbFoldersErp.Location = new System.Drawing.Point(14, 70);
        this.cmbFoldersErp.Name = "cmbFoldersErp";
        this.cmbFoldersErp.Size = new System.Drawing.Size(436, 21);
        this.cmbFoldersErp.TabIndex = 3;
        // 
        // lblHint
        // 
        this.lblHint.AutoSize = true;
        this.lblHint.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblHint.Location = new System.Drawing.Point(265, 151);
        this.lblHint.Name = "lblHint";
        this.lblHint.Size = new System.Drawing.Size(157, 13);
        this.lblHint.TabIndex = 11;
        this.lblHint.Text = "(Select a repository folder)";
        // 
        // titleLabel
        // 
        this.titleLabel.AutoSize = true;
        this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
        this.titleLabel.Location = new System.Drawing.Point(11, 15);
        this.titleLabel.Name = "titleLabel";
        this.titleLabel.Size = new System.Drawing.Size(146, 13);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = "Link erp folders";
        this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // ProfileInstallerForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(510, 256);
        this.Controls.Add(this.panelMain);
        this.Controls.Add(this.btnAssociate);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "frmVincular";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Link folders";
        this.Load += new System.EventHandler(this.UnjarRelanzarFrm_Load);
        this.panelMain.ResumeLayout(false);
        this.panelMain.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion

}
