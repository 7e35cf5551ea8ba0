/*
 * Builds the XML and text files that move company and chart-of-accounts data out of A3 `.mdb`
 * databases. The databases are read through the Jet OLE DB provider. `getCompanyPeriod` runs a
 * dialog sequence in which the user picks database files. `PreCleaningData` matches each file
 * against `dtCompanies`, and each match is stored as an `ImportedFile` in `empresasA3`; a
 * company/period summary is then written to the caller's stream. `getMaestroContabilidadData`
 * reads such a summary back and relies on the `empresasA3` entries from an earlier
 * `getCompanyPeriod` call on the same instance. For each company and period it writes accounts,
 * retentions, fixed IVA rates and customer/supplier entities. `Export` turns an XML dataset into
 * fixed-width lines appended to `SUBDATA.TXT`, and `Import` is not supported.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Elredor.Import_Export.Interfaces;
using System.Xml;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;
using Elredor.DTS;
using System.IO;
using Elredor.NavegaDoc.Data;
using Elredor.SubasientosLogic;

public partial class A3Accounting : IExportacion, IImportacionContable
{
    #region Declaraciones Privadas
        /// <summary>
        /// Created anew for every database in `PreCleaningData`, which also opens, closes and
        /// disposes it, so it holds no open connection between calls.
        /// </summary>
        OleDbConnection connection;
        /// <summary>
        /// Created each time `getCompanyPeriod` reaches the file-selection step; it allows several
        /// `.mdb` files in one pick.
        /// </summary>
        OpenFileDialog dlgOpen;
        /// <summary>
        /// Created on every `Export` call, including calls that return early because the data
        /// stream is empty.
        /// </summary>
        FolderBrowserDialog dlgFolder;
        /// <summary>
        /// Lookup table whose `Codigo` column `PreCleaningData` searches for each database's
        /// company code; `getCompanyPeriod` clones its schema for the summary shown to the user.
        /// </summary>
        DataTable dtCompanies = new DataTable();
        /// <summary>
        /// Searched by `Codigo` and `Periodo` for each selected database; matching rows are copied
        /// into the summary period table, and a database whose year has no row here stops the
        /// selection.
        /// </summary>
        DataTable dtPeriods = new DataTable();


        /// <summary>
        /// One loaded database. Being a struct, a failed lookup in `getEmpresaPeriodo` yields a
        /// value with null tables and rows and `Periodo` 0 rather than a null reference.
        /// </summary>
        struct ImportedFile
        {
            public string Archivo;
            /// <summary>
            /// Holds `RowComp["Codigo"]` untrimmed, and the `getEmpresaPeriodo` lookups compare it
            /// exactly with trimmed codes read from XML.
            /// </summary>
            public string Codigo;
            /// <summary>
            /// Year derived in `PreCleaningData` from `plan_contable` or from the database name;
            /// with `Codigo` it distinguishes two databases of the same company.
            /// </summary>
            public int Periodo;
            /// <summary>
            /// Independent copy of the rows read with `select * from EMPRESA`;
            /// `getMaestroContabilidadData` feeds these rows to `WritePdCntbDetail` and
            /// `WriteNaturaleza`.
            /// </summary>
            public DataTable tblEmpresa;
            /// <summary>
            /// Independent copy of the rows read from `plan_contable`; `getMaestroContabilidadData`
            /// passes it to `WriteTipoIva` as the entry table grouped by `NumAsiento`.
            /// </summary>
            public DataTable tblPeriodo;
            /// <summary>
            /// Reference to the matching row inside `dtCompanies`, not a copy, so it reflects any
            /// later change to that table.
            /// </summary>
            public DataRow rowEmpresa;
        }
        /// <summary>
        /// Cleared at the start of each file selection and filled in the order the files were
        /// picked; both `getEmpresaPeriodo` overloads return the first match in that order.
        /// </summary>
        List<ImportedFile> empresasA3 = new List<ImportedFile>();
    #endregion

    #region Tipos Internos

        /// <summary>
        /// The two members carry explicit values 0 and 1, so their integer forms stay fixed even if
        /// members are reordered.
        /// </summary>
        public enum TipoOperacionImportar
        {
            importar = 0,
            actualizar = 1,
        }

        #endregion

    #region Propiedades Privadas
        /// <summary>
        /// Set only by `getCompanyPeriod`; `GetCompaniesPeriodsInA3`, `HasCompanyCode` and
        /// `HasCompanyName` read it, and it is null until `getCompanyPeriod` has run.
        /// </summary>
        private Elredor.Import_Export.Data.ImportData.CompanyDataTable _companiesNavegadoc;
        private Elredor.Import_Export.Data.ImportData.CompanyDataTable companiesNavegadoc
        {
            get { return _companiesNavegadoc; }
            set { _companiesNavegadoc = value; }
        }
        /// <summary>
        /// Set only by `getCompanyPeriod` and read by `HasPeriod` and `GetCompaniesPeriodsInA3`;
        /// null before that call.
        /// </summary>
        private Elredor.Import_Export.Data.ImportData.PeriodDataTable _periodsNavegadoc;
        private Elredor.Import_Export.Data.ImportData.PeriodDataTable periodsNavegadoc
        {
            get { return _periodsNavegadoc; }
            set { _periodsNavegadoc = value; }
        }

        #endregion
    #region Eventos Internos

        /// <summary>
        /// Backing delegate for the `AdditionalProgressInformation` event;
        /// `OnAdditionalInformationNeeded` copies and invokes it.
        /// </summary>
        private  EventHandler<AdditionalProgressInformationEventArgs> _AdditionalProgressInformation;
        
    #endregion

    #region IExportacion Members

    #region Eventos

    /// <summary>
    /// The explicit accessors store subscribers in `_AdditionalProgressInformation`, which is the
    /// delegate `OnAdditionalInformationNeeded` raises.
    /// </summary>
    public event EventHandler<AdditionalProgressInformationEventArgs> AdditionalProgressInformation
    {
        add { _AdditionalProgressInformation += value; }
        remove { _AdditionalProgressInformation -= value; }
    }

    #endregion

    /// <summary>
    /// Writes a `Contabilidad` document to `Data` from the companies and periods listed in
    /// `CompanyPeriodStream`. The source rows come from `empresasA3`, so every exported company
    /// code and year must have been loaded by `getCompanyPeriod` on this instance. A code with no
    /// loaded database leaves `empresa.rowEmpresa` null and `WriteEmpresasData` fails on it.
    /// </summary>
    public void getMaestroContabilidadData(System.IO.Stream Data, System.IO.Stream CompanyPeriodStream)
    {

        // The writer is flushed at the end but never closed, which leaves the caller's `Data`
        // stream open for further use.
        XmlTextWriter xmlWriter = new XmlTextWriter(Data, System.Text.Encoding.UTF8);
        xmlWriter.Formatting = System.Xml.Formatting.Indented;
        xmlWriter.WriteStartDocument();

        xmlWriter.WriteStartElement("Contabilidad");

        // Rewinds so `ReadXml` sees the whole document even if the caller has just written it and
        // left the position at the end.
        if (CompanyPeriodStream.CanSeek)
            CompanyPeriodStream.Seek(0, SeekOrigin.Begin);
        DataSet ds = new DataSet();
        // `ReadXml` names tables after the repeating elements, so the input must contain
        // `Export_getMaestroContabilidadData_Empresa` and
        // `Export_getMaestroContabilidadData_Periodo` elements, or the table lookups below return
        // null.
        ds.ReadXml(CompanyPeriodStream);

        //Recorremos las empresas cargadas al querer exportar
        if (CompanyPeriodStream.CanSeek)
            CompanyPeriodStream.Seek(0, SeekOrigin.Begin);

        foreach (DataRow RowEmp in ds.Tables["Export_getMaestroContabilidadData_Empresa"].Rows)
        {
            // This element stays open until the period loop ends, so each period element nests
            // inside its company.
            xmlWriter.WriteStartElement("Export_getMaestroContabilidadData_Empresa");
            //Escribimos los datos de la empresa en el xml
            string Codigo = RowEmp["Codigo"].ToString().Trim();
            // Same trimmed value as `Codigo`; it keys both `getEmpresaPeriodo` lookups, which
            // compare it exactly with the untrimmed code stored in `empresasA3`.
            string CodigoArchivo = RowEmp["Codigo"].ToString().Trim();
            // Lookup by code alone returns the first database loaded for the company, whatever its
            // year; only its `rowEmpresa` and `Periodo` are used.
            ImportedFile empresa = getEmpresaPeriodo(CodigoArchivo);
            WriteEmpresasData(xmlWriter, empresa.rowEmpresa);

            //Ahora recorremos periodos de cada una de ellas 
            foreach (DataRow RowPer in ds.Tables["Export_getMaestroContabilidadData_Periodo"].Select("Codigo = '" + Codigo + "'"))
            {
                // Uses the period row's own `Periodo` column when the XML has it, and otherwise
                // the year of the first database found for the company. For example, a row with
                // `Periodo` 2019 looks up the database with this code and year 2019.
                int Ano = RowPer.Table.Columns.Contains("Periodo") ? System.Convert.ToInt32(RowPer["Periodo"]) : empresa.Periodo;
                // When two databases of one company were loaded, this is where the year picks the
                // right one. With no match, `ep` has null tables and the loops below fail on them.
                ImportedFile ep = getEmpresaPeriodo(CodigoArchivo, Ano);
                xmlWriter.WriteStartElement("Export_getMaestroContabilidadData_Periodo");
                // The period fields come from the XML row, not from the database, so the
                // description and address are whatever the summary carried.
                WritePeriodoData(xmlWriter, RowPer);
                
                //Escribimos datos correspondientes al detalle del Plan Contable
                foreach (DataRow PdCntb in ep.tblEmpresa.Rows)
                {
                    // Every row of the database's `EMPRESA` copy goes through `WritePdCntbDetail`,
                    // which drops codes longer than three characters that start with 591 or 691;
                    // `WritePlanFijo` then adds those two accounts in fixed form.
                    WritePdCntbDetail(xmlWriter, PdCntb);
                }

                //Escribimos las cuentas fijas del plan
                WritePlanFijo(xmlWriter);

                // Progress messages go through `OnAdditionalInformationNeeded`, which swallows
                // subscriber exceptions so a failing listener cannot stop the export.
                OnAdditionalInformationNeeded("Exportando TipoIva");
                // `tblPeriodo`, the `plan_contable` copy, is passed as the entries to split into
                // sub-entries; `tblEmpresa` is passed as the chart but is not read by
                // `WriteTipoIva`.
                WriteTipoIva(xmlWriter, ep.tblPeriodo, ep.tblEmpresa);
                // Writes the same fixed list of rates for every period; the row argument is null.
                WriteTasasIva(xmlWriter, null);

                OnAdditionalInformationNeeded("Exportando Naturaleza");
                //Escribimos datos correspondientes a la Naturaleza
                WriteNaturaleza(xmlWriter, ep.tblEmpresa);

                // Closes the period element opened at the start of this iteration.
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        ds.Dispose();

        // `WriteEndDocument` closes the still-open `Contabilidad` root as well.
        xmlWriter.WriteEndDocument();
        // Flush is required because the writer is not closed; without it buffered output could
        // remain unwritten to `Data`.
        xmlWriter.Flush();

    }

    /// <summary>
    /// Drives the interactive selection and returns the next wizard step. A cancelled form or file
    /// dialog gives step0, and a step other than step3 from the form is passed back unchanged. A
    /// database that cannot be matched, or whose year is not among the known periods, gives step5.
    /// Confirming the summary writes it to `Data` and gives step7.
    /// </summary>
    public StepType getCompanyPeriod(IWin32Window parent, System.IO.Stream Data, Elredor.Import_Export.Data.ImportData.CompanyDataTable companiesInNavegadoc, Elredor.Import_Export.Data.ImportData.PeriodDataTable periodsInNavegadoc)
    {
        // Stored before the form is shown because the form receives this instance, and the lookup
        // helpers read these tables.
        companiesNavegadoc = companiesInNavegadoc;
        periodsNavegadoc = periodsInNavegadoc;

        FrmCompany_A3 frmIn = new FrmCompany_A3(this);
        if (frmIn.ShowDialog() == DialogResult.OK)
        {
            // The chosen step is read before `Dispose`, since the form is not used afterwards.
            StepType stepType = frmIn.stepType;
            frmIn.Dispose();
            if (stepType == StepType.step3)
            {

                // Restricted to `.mdb` files and multi-select, so several databases, for example
                // one per year of a company, can be loaded at once.
                dlgOpen = new OpenFileDialog();
                dlgOpen.Filter = "Access databases (*.mdb)|*.mdb";
                dlgOpen.Multiselect = true;

                List<string> Errores = new List<string>();

                if (dlgOpen.ShowDialog() == DialogResult.OK)
                {
                    // `Clone` copies only the schema, so the summary tables start empty and hold
                    // just the companies and periods of the selected databases.
                    DataTable dtA3Comp = dtCompanies.Clone();
                    DataTable dtA3Per = dtPeriods.Clone();

                    // Cleared so that databases from an earlier selection on the same instance are
                    // not found by the later export.
                    empresasA3.Clear();
                    foreach (string File in dlgOpen.FileNames)
                    {

                        DataTable dtCompProv = new DataTable();
                        DataTable dtPerioProv = new DataTable();
                        int yearPeriodo = 0;
                        // Fills `dtCompProv` with the `EMPRESA` rows and `dtPerioProv` with the
                        // `plan_contable` rows and sets `yearPeriodo`. It returns the matching
                        // `dtCompanies` row, or null.
                        DataRow RowComp = PreCleaningData(File, dtCompanies, ref dtCompProv, ref dtPerioProv, ref yearPeriodo);
                        if (RowComp != null)
                        {
                            string codeEmpresa = RowComp["Codigo"].ToString();
                            // Two databases of one company add the company to the summary only
                            // once; the second finds the row already present.
                            DataRow[] rowsComp = dtA3Comp.Select("Codigo = '" + codeEmpresa + "'");
                            if (rowsComp.Length == 0)
                                dtA3Comp.ImportRow(RowComp);

                            string Codigo = RowComp["Codigo"].ToString();
                            // The filter joins code and year, for example `Codigo = 'E1' and
                            // Periodo = 2019`, with the year unquoted as a number.
                            DataRow[] rowsPer = dtPeriods.Select("Codigo = '" + Codigo + "' and Periodo = " + yearPeriodo.ToString());

                            if (rowsPer.Length == 0)
                            {
                                // Any missing period abandons the whole selection. Databases
                                // processed before this one stay in `empresasA3`, but nothing is
                                // written to `Data`.
                                MessageBox.Show("El fichero " + File + " con el periodo " + yearPeriodo.ToString() + ".\n\nDicho periodo no está cargado en el directorio.", Multilenguaje.Multilenguaje.GetString("144"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return StepType.step5;
                            }
                            foreach (DataRow rowPeriodos in rowsPer)
                            {
                                // `ImportRow` copies the row into the summary table, which shares
                                // the schema cloned from `dtPeriods`.
                                dtA3Per.ImportRow(rowPeriodos);
                            }

                            ImportedFile clsEP = new ImportedFile();
                            clsEP.Archivo = File;
                            clsEP.Codigo = RowComp["Codigo"].ToString();
                            clsEP.Periodo = yearPeriodo;
                            // `Copy` gives the stored entry its own tables, so clearing
                            // `dtCompProv` and `dtPerioProv` after this iteration does not empty
                            // them.
                            clsEP.tblEmpresa = dtCompProv.Copy();
                            clsEP.tblPeriodo = dtPerioProv.Copy();
                            // Keeps a reference into `dtCompanies`, which `WriteEmpresasData`
                            // later reads for the company fields.
                            clsEP.rowEmpresa = RowComp;
                            empresasA3.Add(clsEP);
                        }
                        else
                        {
                            // A null row means the database had no `EMPRESA` rows, `dtCompanies`
                            // was empty, or its `COD_EMPRESA` matched no `Codigo`; the selection
                            // stops with step5.
                            Errores.Add(File);
                            MessageBox.Show("El fichero " + File + " ya está cargada en el directorio.\n Debe de comprobar que esté referenciada o elimine la empresa del directorio.", Multilenguaje.Multilenguaje.GetString("144"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return StepType.step5;
                        }

                        // Clearing after the copies keeps the stored tables intact while releasing
                        // the rows of the working tables.
                        dtCompProv.Clear();
                        dtPerioProv.Clear();
                    }

                    // The loop runs at most once: confirming returns step7, and any other result
                    // clears `Salir` and falls through to step0.
                    bool Salir = true;
                    while (Salir)
                    {
                        // Shows only the rows accumulated from the selected databases, not the
                        // full `dtCompanies` and `dtPeriods`.
                        frmResumen _Resumen = new frmResumen(dtA3Comp, dtA3Per);
                        if (_Resumen.ShowDialog() == DialogResult.OK)
                        {
                            // `Data` is written only after the user confirms the summary, so a
                            // cancelled summary leaves the stream untouched.
                            CrearData(Data, dtA3Comp, dtA3Per);
                            _Resumen.Dispose();
                            frmIn.Dispose();
                            return StepType.step7;
                        }
                        _Resumen.Dispose();
                        Salir = false;
                    }
                    return StepType.step0;
                }
                else
                    return StepType.step0;
            }

            else
                return stepType;
        }
        else
            return StepType.step0;
    }

    #endregion

    /// <summary>
    /// Reads one A3 database and identifies its company and year. The `ref` tables are filled in
    /// place with the `EMPRESA` and `plan_contable` contents. Only the first `EMPRESA` row's
    /// `COD_EMPRESA` is matched, trimmed, against `dtCA3compl.Codigo`. The matching row is
    /// returned; on a null return `Ejercicio` keeps the caller's value.
    /// </summary>
    DataRow PreCleaningData(string path, DataTable dtCA3compl, ref DataTable tblCmp, ref DataTable tblPer, ref int Ejercicio)
    {
        #region Limpiado de datos A3accounting a nuestro Navegadoc y para Exportacion a otro programa.
        // The path is appended to the Jet provider string built by `ConnectionString`.
        connection = new OleDbConnection(ConnectionString(path));

        #region Cargamos en variables el fichero de empresas de A3
        OleDbCommand command = new OleDbCommand("select * from EMPRESA", connection);
        OleDbDataAdapter adapter = new OleDbDataAdapter(command);

        // Opening explicitly lets both `Fill` calls share one open connection instead of each
        // opening and closing it.
        connection.Open();

        // `Fill` appends to the table it receives, so the caller passes a fresh table for each
        // database.
        adapter.Fill(tblCmp);
        #endregion

        #region Cargamos en variables el fichero de plan_contable de A3
        command = new OleDbCommand("select * from plan_contable", connection);
        adapter = new OleDbDataAdapter(command);

        adapter.Fill(tblPer);

        // Everything after this works on the in-memory tables; the database is no longer needed.
        connection.Close();
        connection.Dispose();
        #endregion

        #region Unimos los datos de las empresas en un único fichero
        //Comprobación si la empresa ya se encuentra cargada en el directorio.
        if (tblCmp.Rows.Count > 0 && dtCA3compl.Rows.Count > 0)
        {
            string cod = tblCmp.Rows[0]["COD_EMPRESA"].ToString().Trim();
            DataRow[] foundCompYet = dtCA3compl.Select("Codigo = '" + cod + "'");
            if (foundCompYet.Length > 0)
            {
                if (tblPer.Rows.Count > 0)
                {
                    DateTime date;
                    date = new DateTime();
                    // The year comes from the first `plan_contable` row's `FECHA_INICIO` parsed in
                    // the current culture, so `01/01/2019` gives 2019. If parsing fails, `date` is
                    // the minimum `DateTime` and the year becomes 1.
                    DateTime.TryParse(tblPer.Rows[0]["FECHA_INICIO"].ToString(), out date);
                    Ejercicio = date.Year;
                }
                else
                {
                    System.IO.FileInfo FI = new System.IO.FileInfo(path);
                    // Without `plan_contable` rows, the year is "20" plus the 10th and 11th
                    // characters of the database name, so a name whose characters there are 19
                    // gives 2019. Shorter names or non-digits there make this throw.
                    Ejercicio = System.Convert.ToInt32("20" + FI.Name.Substring(9, 2));
                }
                // Returns the row inside the caller's table, not a copy; only the first match is
                // used if the code repeats.
                return foundCompYet[0];
            }
            else
                return null;
        }
        else
            return null;
        #endregion
        #endregion
    }

    #region Métodos Privados

    #region Escribir en el XML

    /// <summary>
    /// Escribe de la empresa en el XML.
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="row"></param>
    private void WriteEmpresasData(XmlTextWriter xmlWriter,DataRow row)
    {
        // Writes the fields inside the element the caller opened and opens none of its own. The
        // row must have the `CodigoEmpresa`, `NombreEmpresa`, `Direccion` and `Codigo` columns, or
        // the indexer throws.
        WriteElement(xmlWriter, "CodigoEmpresa", row["CodigoEmpresa"].ToString().Trim());
        WriteElement(xmlWriter, "NombreEmpresa", row["NombreEmpresa"].ToString().Trim());
        WriteElement(xmlWriter, "Direccion", row["Direccion"].ToString().Trim());
        WriteElement(xmlWriter, "Codigo", row["Codigo"].ToString().Trim());
        // `Identificador` repeats `Codigo` here, unlike `WriteEmpresasPeriodos`, which fills it
        // from `Direccion`.
        WriteElement(xmlWriter, "Identificador", row["Codigo"].ToString().Trim());
        // Unfilled fields are still written as empty elements, so every company element has the
        // same set of children.
        WriteElement(xmlWriter, "ConveccaoCodigo", string.Empty);
        WriteElement(xmlWriter, "ConveccaoDescricao", string.Empty);
        WriteElement(xmlWriter, "Localidade", string.Empty);
        WriteElement(xmlWriter, "CodigoPostal", string.Empty);
        WriteElement(xmlWriter, "Pais", string.Empty);
        WriteElement(xmlWriter, "Telefone", string.Empty);
        WriteElement(xmlWriter, "Fax", string.Empty);
        WriteElement(xmlWriter, "Web", string.Empty);
        WriteElement(xmlWriter, "Email", string.Empty);
        // A fixed marker text is written in place of any series data read from the database.
        WriteElement(xmlWriter, "ProprietarioSerie", "____ATENCAO_____ : Verificar séries de IVA.");
    }

    /// <summary>
    /// Escribe los datos del periodo en el xml.
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="row"></param>
    private void WritePeriodoData(XmlTextWriter xmlWriter, DataRow row)
    {

        // Like `WriteEmpresasData`, it writes into an element the caller opened; `Identificador`
        // again repeats `Codigo`.
        WriteElement(xmlWriter, "Codigo", row["Codigo"].ToString().Trim());
        WriteElement(xmlWriter, "DescricaoPeriodo", row["DescricaoPeriodo"].ToString().Trim());
        WriteElement(xmlWriter, "Direccion", row["Direccion"].ToString().Trim());
        WriteElement(xmlWriter, "Identificador", row["Codigo"].ToString().Trim());
        WriteElement(xmlWriter, "CodigoEmpresa", row["CodigoEmpresa"].ToString().Trim());
        // Always empty, since no source column is mapped to it.
        WriteElement(xmlWriter, "RegimenIvaCaducidad", string.Empty);
    }

    /// <summary>
    /// Escribe las cuentas fijas del plan contable
    /// </summary>
    /// <param name="xmlWriter"></param>
    private static void WritePlanFijo(XmlTextWriter xmlWriter)
    {
        // These two fixed entries stand in for the 591 and 691 accounts that the row-based
        // overload skips.
        WritePdCntbDetail(xmlWriter, "591", "Cuenta 591");
        WritePdCntbDetail(xmlWriter, "691", "Cuenta 691");
    }

    /// <summary>
    /// Escribe el detalle de una cuenta fija del plan Contable
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="Cuenta"></param>
    /// <param name="Descripcion"></param>
    private static void WritePdCntbDetail(XmlTextWriter xmlWriter, string Cuenta, string Descripcion)
    {
        // Uses the same element names and order as the row-based overload, so consumers see one
        // shape whether an account is fixed or read from the database.
        xmlWriter.WriteStartElement("PdContbDetail");
        WriteElement(xmlWriter, "Codigo", Cuenta);
        WriteElement(xmlWriter, "Descripcion", Descripcion);
        WriteElement(xmlWriter, "Direccion", string.Empty);
        WriteElement(xmlWriter, "CodigoPostal", string.Empty);
        WriteElement(xmlWriter, "ConveccaoCodigo", string.Empty);
        WriteElement(xmlWriter, "Localidade", string.Empty);
        WriteElement(xmlWriter, "ConveccaoDescricao", string.Empty);
        WriteElement(xmlWriter, "Pais", string.Empty);
        WriteElement(xmlWriter, "CodigoActividad", string.Empty);
        WriteElement(xmlWriter, "Fax", string.Empty);
        WriteElement(xmlWriter, "Email", string.Empty);
        WriteElement(xmlWriter, "CodigoTipoDocumento", "0");
        WriteElement(xmlWriter, "CodigoTipoIva", string.Empty);
        WriteElement(xmlWriter, "CodigoSerieIva", string.Empty);
        WriteElement(xmlWriter, "TipoReferencia", "0");
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Escribe los datos del detalle del plan Contable
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="row"></param>
    private static void WritePdCntbDetail(XmlTextWriter xmlWriter, DataRow row)
    {
        //HACEMOS ESTA VALIDACION PARA QUE NO ESCRIBA CUENTAS QUE COMIENCEN POR LOS SIGUIENTES CODIGOS
        string Formatted = Formatear(row["CUENTA"].ToString().Trim());
        // `Formatear` has already cut the code at `#`. Only codes longer than three characters are
        // filtered: `59100001` is skipped, while a bare `591` is written like any other account.
        if (Formatted.Length > 3)
        {
            string NCar3 = Formatted.Substring(0, 3);
            if (NCar3 == "591" || NCar3 == "691")
                return;
        }

        xmlWriter.WriteStartElement("PdContbDetail");
        WriteElement(xmlWriter, "Codigo", Formatted);
        // The row must carry `CUENTA`, `DESCRIPCION`, `Direccion`, `CodigoPostal`, `DEDUCCION_DF`,
        // `RETENCION_JUS_FIS`, `INTERVENCION_FISC`, `Pais`, `REG_FISCALIDAD` and `Fax`; a missing
        // column throws.
        WriteElement(xmlWriter, "Descripcion", row["DESCRIPCION"].ToString().Trim());
        WriteElement(xmlWriter, "Direccion", row["Direccion"].ToString().Trim());
        WriteElement(xmlWriter, "CodigoPostal", row["CodigoPostal"].ToString().Trim());
        // Element names differ from source columns: `DEDUCCION_DF` feeds `ConveccaoCodigo`,
        // `RETENCION_JUS_FIS` feeds `Localidade`, `INTERVENCION_FISC` feeds `ConveccaoDescricao`
        // and `REG_FISCALIDAD` feeds `CodigoActividad`. `WriteNaturaleza` reads the same columns
        // under other names.
        WriteElement(xmlWriter, "ConveccaoCodigo", row["DEDUCCION_DF"].ToString().Trim());
        WriteElement(xmlWriter, "Localidade", row["RETENCION_JUS_FIS"].ToString().Trim());
        WriteElement(xmlWriter, "ConveccaoDescricao", row["INTERVENCION_FISC"].ToString().Trim());
        WriteElement(xmlWriter, "Pais", row["Pais"].ToString().Trim());
        WriteElement(xmlWriter, "CodigoActividad", row["REG_FISCALIDAD"].ToString().Trim());
        WriteElement(xmlWriter, "Fax", row["Fax"].ToString().Trim());
        WriteElement(xmlWriter, "Email", string.Empty);
        WriteElement(xmlWriter, "CodigoTipoDocumento", "0");
        WriteElement(xmlWriter, "CodigoTipoIva", string.Empty);
        WriteElement(xmlWriter, "CodigoSerieIva", string.Empty);
        WriteElement(xmlWriter, "TipoReferencia", "0");
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Escribe las retenciones obtenidas de los subasientos de cada asiento
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="dtApuntes"></param>
    /// <param name="dtPlan"></param>
    private static void WriteTipoIva(XmlTextWriter xmlWriter, DataTable dtApuntes, DataTable dtPlan)
    {
        // Groups the entry rows by `NumAsiento`, splits each complete group into sub-entries and
        // writes one `Retencion` element per distinct account triple. Rows of one `NumAsiento`
        // must be adjacent in `dtApuntes`. When the number changes the working table is cleared,
        // so a group split by other rows never reaches its full count.
        Dictionary<string, string> escritas = new Dictionary<string, string>();
        RN_SepararSubasientos separador = new RN_SepararSubasientos();
        ListaSubAsientos subasientos = new ListaSubAsientos();
        string ultimoAsiento = "0";
        string cuentaReferencia = string.Empty;
        string cuentaLocalizador = string.Empty;
        string cuentaRetencion = string.Empty;
        Elredor.NavegaDoc.Data.Apuntes.ApuntesDataTable apuntes = new Elredor.NavegaDoc.Data.Apuntes.ApuntesDataTable();
        int totalApuntes = 0;

        foreach (DataRow row in dtApuntes.Rows)
        {
            string numAsiento = row["NumAsiento"].ToString();
            if (numAsiento != ultimoAsiento)
            {
                apuntes.Clear();
                // Counts all rows of the new entry in the whole table, quoted as text. For
                // example, entry 12 with three rows sets `totalApuntes` to 3 and is split after
                // its third row is imported.
                DataRow[] filas = dtApuntes.Select("NumAsiento = '" + numAsiento + "'");
                totalApuntes = filas.Length;
            }
            apuntes.ImportRow(row);
            ultimoAsiento = numAsiento;

            //Cuando el asiento está completo se separa en subasientos
            if (totalApuntes == apuntes.Rows.Count)
            {
                // Empties the previous entry's sub-entries before a new separator replaces the
                // list.
                if (subasientos != null)
                    subasientos.listaSubAsientos.Clear();

                // A new separator is built for every entry and told the column names of the
                // `Apuntes` table before `ConstruirFiltros` and `GenerarSubasientosInicio` are
                // called on it.
                separador = new RN_SepararSubasientos();
                separador.setNombreCampoCodigoSubcta = "CodigoSubcuenta";
                separador.setNombreCampoDebe = "Debe";
                separador.setNombreCampoHaber = "Haber";
                separador.setNombreCampoIdApunte = "IdApunte";
                separador.setNombreCampoNumAsiento = "NumAsiento";
                separador.ConstruirFiltros();
                // `default` of the analysis enum passes its zero value.
                subasientos = separador.GenerarSubasientosInicio(apuntes, default(RN_SepararSubasientos.TipoAnalisisDocumentos));

                foreach (KeyValuePair<string, SubAsiento> par in subasientos.listaSubAsientos)
                {
                    SubAsiento subasiento = par.Value;
                    // Only sub-entries of type 24 or 25 whose category is not 5 produce a
                    // retention element.
                    if (subasiento.tipo_SubAsiento == 24 || subasiento.tipo_SubAsiento == 25)
                    {
                        if (subasiento.categoria_SubAsiento != 5)
                        {
                            cuentaReferencia = subasiento.codigoSubcuentaReferencia.Trim();
                            DataRow apunteLocalizador = subasiento.getApunteLocalizador;
                            // When a sub-entry has no locator or retention row, the corresponding
                            // account stays empty thanks to the reset after each write.
                            if (apunteLocalizador != null)
                                cuentaLocalizador = apunteLocalizador["CodigoSubcuenta"].ToString().Trim();
                            DataRow apunteRetencion = subasiento.getApunteRetencion;
                            if (apunteRetencion != null)
                                cuentaRetencion = apunteRetencion["CodigoSubcuenta"].ToString();

                            // The key joins the three accounts with `|`, for example `A|B|C`, so
                            // the same combination seen in several entries is written only once
                            // per period.
                            string clave = cuentaReferencia + "|" + cuentaLocalizador + "|" + cuentaRetencion;
                            if (!escritas.ContainsKey(clave))
                            {
                                WriteRetencion(xmlWriter, cuentaReferencia, cuentaLocalizador, cuentaRetencion);
                                escritas.Add(clave, string.Empty);
                            }

                            // Reset so the next sub-entry cannot inherit accounts when its own
                            // locator or retention row is missing.
                            cuentaReferencia = string.Empty;
                            cuentaLocalizador = string.Empty;
                            cuentaRetencion = string.Empty;
                        }
                    }
                }
            }
        }
    }

    private static void WriteRetencion(XmlTextWriter xmlWriter, string CuentaReferencia, string CuentaLocalizador, string CuentaRetencion)
    {
        // The three account codes are written exactly as the caller passes them.
        xmlWriter.WriteStartElement("Retencion");
        WriteElement(xmlWriter, "CuentaReferencia", CuentaReferencia);
        WriteElement(xmlWriter, "CuentaLocalizador", CuentaLocalizador);
        WriteElement(xmlWriter, "CuentaRetencion", CuentaRetencion);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Escribe los porcentajes de IVA de las cuentas fijas
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="row"></param>
    private static void WriteTasasIva(XmlTextWriter xmlWriter, DataRow row)
    {
        // Writes a `TipoIva` element for every pair of the two fixed accounts and the twelve
        // listed rates, 24 elements in all, each with `Tipo` 1. The row argument is not read.
        List<string> cuentas = new List<string>();
        cuentas.Add("591");
        cuentas.Add("691");
        List<string> descripciones = new List<string>();
        descripciones.Add("Cuenta 591");
        descripciones.Add("Cuenta 691");
        List<decimal> tasas = new List<decimal>();
        tasas.Add(0m);
        tasas.Add(4m);
        tasas.Add(7m);
        tasas.Add(8m);
        tasas.Add(16m);
        tasas.Add(18m);
        tasas.Add(2m);
        tasas.Add(5m);
        tasas.Add(9m);
        tasas.Add(13m);
        tasas.Add(20m);
        tasas.Add(35m);

        int tipo = 1;
        int indice = 0;
        foreach (string cuenta in cuentas)
        {
            for (int i = 0; i < tasas.Count; i++)
            {
                xmlWriter.WriteStartElement("TipoIva");
                WriteElement(xmlWriter, "Codigo", cuenta);
                WriteElement(xmlWriter, "Descripcion", descripciones[indice]);
                // The decimal literals carry no scale, so each rate prints as a whole number such
                // as `16`.
                WriteElement(xmlWriter, "Porcentaje", tasas[i].ToString());
                WriteElement(xmlWriter, "Tipo", tipo.ToString());
                WriteElement(xmlWriter, "TipoReferencia", string.Empty);
                WriteElement(xmlWriter, "CodigoSerieIva", string.Empty);
                xmlWriter.WriteEndElement();
            }
            // `indice` moves with the outer loop, so it picks the description that matches the
            // current account.
            indice++;
        }
    }

    /// <summary>
    /// Escribe las entidades de las cuentas de cliente/proveedor y su relación con la subcuenta
    /// </summary>
    /// <param name="xmlWriter"></param>
    /// <param name="dtPlan"></param>
    private static void WriteNaturaleza(XmlTextWriter xmlWriter, DataTable dtPlan)
    {
        // The filter drops rows with an empty `CUENTA`; the remaining rows are then screened by
        // `ContieneCuentaEspecifica`.
        string filtro = "CUENTA <> ''";
        DataRow[] cuentas = dtPlan.Select(filtro);
        TablasNavegadoc.CMT_SUBCTA_ENTIDADDataTable subctaEntidad = new TablasNavegadoc.CMT_SUBCTA_ENTIDADDataTable();

        foreach (DataRow row in cuentas)
        {
            string cuenta = row["CUENTA"].ToString().Trim();
            if (ContieneCuentaEspecifica(cuenta))
            {
                // Decides the `EsProveedor` and `EsCliente` flags below. Accounts mapped to
                // `acreedor` get 0 in both flags.
                EntityType tipo = WhatNaturaleza(cuenta);

                xmlWriter.WriteStartElement("Entidad");
                WriteElement(xmlWriter, "CodigoEntidad", string.Empty);
                // The `NIF` column is written into `Direccion` here, and the same value becomes
                // `CODIGO_ENTIDAD` in the account/entity link.
                WriteElement(xmlWriter, "Direccion", row["NIF"].ToString().Trim());
                WriteElement(xmlWriter, "Nombre", row["NOMBRE"].ToString().Trim());
                // Joins `SIGLA_VIA` and `DEDUCCION_DF` with a space, so two empty columns still
                // give a single space.
                WriteElement(xmlWriter, "Morada", row["SIGLA_VIA"].ToString().Trim() + " " + row["DEDUCCION_DF"].ToString().Trim());
                WriteElement(xmlWriter, "Morada2", string.Empty);
                WriteElement(xmlWriter, "Poblacion", row["RETENCION_JUS_FIS"].ToString().Trim());
                WriteElement(xmlWriter, "CodPostal", row["CodigoPostal"].ToString().Trim());
                WriteElement(xmlWriter, "Provincia", row["INTERVENCION_FISC"].ToString().Trim());
                WriteElement(xmlWriter, "PaisEntidad", string.Empty);
                // As in the account detail, columns land under other names: `Pais` feeds
                // `Telefono` and `REG_FISCALIDAD` feeds `EmailEntidad`.
                WriteElement(xmlWriter, "Telefono", row["Pais"].ToString().Trim());
                WriteElement(xmlWriter, "Movil", string.Empty);
                WriteElement(xmlWriter, "FaxEntidad", row["Fax"].ToString().Trim());
                WriteElement(xmlWriter, "EmailEntidad", row["REG_FISCALIDAD"].ToString().Trim());
                WriteElement(xmlWriter, "WebEntidad", string.Empty);
                WriteElement(xmlWriter, "Bloqueada", "0");
                if (tipo == EntityType.proveedor)
                    WriteElement(xmlWriter, "EsProveedor", "1");
                else
                    WriteElement(xmlWriter, "EsProveedor", "0");
                if (tipo == EntityType.cliente)
                    WriteElement(xmlWriter, "EsCliente", "1");
                else
                    WriteElement(xmlWriter, "EsCliente", "0");
                xmlWriter.WriteEndElement();

                // Links are collected first and written after the loop, so all `SubcuentaEntidad`
                // elements follow all `Entidad` elements in the output.
                DataRow relacion = subctaEntidad.NewRow();
                // The raw `CUENTA` and `NIF` values are stored and only trimmed when written.
                relacion["CODIGO_SUBCUENTA"] = row["CUENTA"];
                relacion["CODIGO_ENTIDAD"] = row["NIF"];
                subctaEntidad.Rows.Add(relacion);
            }
        }

        foreach (DataRow relacion in subctaEntidad.Rows)
        {
            xmlWriter.WriteStartElement("SubcuentaEntidad");
            WriteElement(xmlWriter, "CODIGO_SUBCUENTA", relacion["CODIGO_SUBCUENTA"].ToString().Trim());
            WriteElement(xmlWriter, "CODIGO_ENTIDAD", relacion["CODIGO_ENTIDAD"].ToString().Trim());
            xmlWriter.WriteEndElement();
        }

        subctaEntidad.Clear();
        subctaEntidad.Dispose();
    }

    private static void WriteElement(XmlTextWriter xmlWriter, string field, string data)
    {
        // `WriteString` escapes characters such as `&` and `<`, so text copied from the database
        // cannot break the XML structure.
        xmlWriter.WriteStartElement(field);
        xmlWriter.WriteString(data);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Escribe las empresas seleccionadas y sus periodos en el xml
    /// </summary>
    private void WriteEmpresasPeriodos(DataTable dtEmpresas, DataTable dtPeriodos, XmlTextWriter xmlWriter, bool conDetalle)
    {
        // Writes one company element with nested periods per row, skipping a row whose non-empty
        // `Direccion` was already written. Rows with an empty `Direccion` are always written, so
        // blank identifiers are never merged.
        List<string> escritas = new List<string>();
        string filtro = string.Empty;

        foreach (DataRow rowEmp in dtEmpresas.Rows)
        {
            string codigo = string.Empty;
            // The period filter follows the company table's key column. If neither column exists,
            // `filtro` keeps the previous row's value, and on the first row stays empty, so
            // `Select` returns every period.
            if (dtEmpresas.Columns.Contains("Codigo"))
            {
                codigo = rowEmp["Codigo"].ToString().Trim();
                // Produces a filter such as `Codigo = 'E1'`, matched against the period table's
                // `Codigo` column.
                filtro = "Codigo = '" + codigo.Trim() + "'";
            }
            else if (dtEmpresas.Columns.Contains("IdEmpresa"))
            {
                codigo = rowEmp["IdEmpresa"].ToString().Trim();
                // `IdEmpresa` is compared without quotes, so it must hold a number.
                filtro = "IdEmpresa = " + codigo.Trim();
            }

            string identificador = rowEmp["Direccion"].ToString().Trim();
            if (!escritas.Contains(identificador) || string.IsNullOrEmpty(identificador))
            {
                escritas.Add(identificador);
                xmlWriter.WriteStartElement("Export_getMaestroContabilidadData_Empresa");
                WriteElement(xmlWriter, "CodigoEmpresa", rowEmp["CodigoEmpresa"].ToString().Trim());
                WriteElement(xmlWriter, "NombreEmpresa", rowEmp["NombreEmpresa"].ToString().Trim());
                WriteElement(xmlWriter, "Direccion", rowEmp["Direccion"].ToString().Trim());
                WriteElement(xmlWriter, "Codigo", rowEmp["Codigo"].ToString().Trim());
                // `Identificador` comes from `Direccion` here, the same value used for the
                // duplicate check.
                WriteElement(xmlWriter, "Identificador", rowEmp["Direccion"].ToString().Trim());
                WriteElement(xmlWriter, "ConveccaoCodigo", string.Empty);
                WriteElement(xmlWriter, "ConveccaoDescricao", string.Empty);
                WriteElement(xmlWriter, "Localidade", string.Empty);
                WriteElement(xmlWriter, "CodigoPostal", string.Empty);
                WriteElement(xmlWriter, "Pais", string.Empty);
                WriteElement(xmlWriter, "Telefone", string.Empty);
                WriteElement(xmlWriter, "Fax", string.Empty);
                WriteElement(xmlWriter, "Web", string.Empty);
                WriteElement(xmlWriter, "Email", string.Empty);
                // A shorter marker than the one `WriteEmpresasData` writes.
                WriteElement(xmlWriter, "ProprietarioSerie", "____ATENCAO_____");

                // Without a period table, a single period with blank fields and empty detail
                // elements is written so the company element keeps its usual structure.
                if (dtPeriodos != null)
                {
                    foreach (DataRow rowPer in dtPeriodos.Select(filtro))
                    {
                        xmlWriter.WriteStartElement("Export_getMaestroContabilidadData_Periodo");
                        WriteElement(xmlWriter, "Codigo", rowPer["Codigo"].ToString().Trim());
                        WriteElement(xmlWriter, "DescricaoPeriodo", rowPer["DescricaoPeriodo"].ToString().Trim());
                        WriteElement(xmlWriter, "Direccion", rowPer["Direccion"].ToString().Trim());
                        WriteElement(xmlWriter, "Identificador", rowPer["Codigo"].ToString().Trim());
                        WriteElement(xmlWriter, "CodigoEmpresa", rowPer["CodigoEmpresa"].ToString().Trim());
                        // Only adds empty placeholder elements; `CrearData` passes `false`, so its
                        // summaries omit them.
                        if (conDetalle)
                        {
                            xmlWriter.WriteStartElement("PdContbDetail");
                            xmlWriter.WriteEndElement();
                            xmlWriter.WriteStartElement("Entidades");
                            xmlWriter.WriteEndElement();
                        }
                        xmlWriter.WriteEndElement();
                    }
                }
                else
                {
                    xmlWriter.WriteStartElement("Export_getMaestroContabilidadData_Periodo");
                    WriteElement(xmlWriter, "Codigo", string.Empty);
                    WriteElement(xmlWriter, "DescricaoPeriodo", string.Empty);
                    WriteElement(xmlWriter, "Direccion", string.Empty);
                    WriteElement(xmlWriter, "Identificador", string.Empty);
                    xmlWriter.WriteStartElement("PdContbDetail");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Entidades");
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
                // Closes the company element opened before its periods.
                xmlWriter.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Escribe en el stream las empresas y periodos seleccionados
    /// </summary>
    private void CrearData(System.IO.Stream Data, DataTable dtEmpresas, DataTable dtPeriodos)
    {
        // Rewinds so the summary is written from the start of the stream.
        if (Data.CanSeek)
            Data.Seek(0, SeekOrigin.Begin);
        XmlTextWriter xmlWriter = new XmlTextWriter(Data, System.Text.Encoding.UTF8);
        xmlWriter.Formatting = System.Xml.Formatting.Indented;
        xmlWriter.WriteStartDocument();
        // The `Cabecera` element records origin `A3` and version `1.0` ahead of the company list.
        xmlWriter.WriteStartElement("Importacion");
        xmlWriter.WriteStartElement("Cabecera");
        WriteElement(xmlWriter, "Origen", "A3");
        WriteElement(xmlWriter, "Version", "1.0");
        xmlWriter.WriteEndElement();
        WriteEmpresasPeriodos(dtEmpresas, dtPeriodos, xmlWriter, false);
        // `WriteEndDocument` also closes the `Importacion` root left open after
        // `WriteEmpresasPeriodos`.
        xmlWriter.WriteEndDocument();
        // The writer is only flushed, so `Data` stays open for the caller to read.
        xmlWriter.Flush();
    }

    #endregion
    /// <summary>
    /// Matches on the code alone, so with databases of one company for 2018 and 2019 it returns
    /// whichever was picked first. With no match it returns an empty struct.
    /// </summary>
    private ImportedFile getEmpresaPeriodo(string Codigo)
    {
        foreach (ImportedFile ep in this.empresasA3)
        {
            if (ep.Codigo == Codigo)
            {
                return ep;
            }
        }
        return new ImportedFile();
    }
    /// <summary>
    /// Requires both code and year to match; otherwise it returns an empty struct with null tables.
    /// </summary>
    private ImportedFile getEmpresaPeriodo(string Codigo, int Ejercicio)
    {
        foreach (ImportedFile ep in this.empresasA3)
        {
            if (ep.Codigo == Codigo && ep.Periodo == Ejercicio)
            {
                return ep;
            }
        }
        return new ImportedFile();
    }
    #region metodos para onAdditionalInformationNeeded

    /// <summary>
    /// Raises the progress event with the given text.
    /// </summary>
    protected virtual void OnAdditionalInformationNeeded(string informationMessage)
    {
       
        AdditionalProgressInformationEventArgs eva = new AdditionalProgressInformationEventArgs(informationMessage);

        // Copying the delegate to a local keeps the null check and the call on the same list even
        // if a handler is removed in between.
        EventHandler<AdditionalProgressInformationEventArgs> e = _AdditionalProgressInformation;
        if (e != null)
        {
            try
            {
                // Exceptions from subscribers are swallowed so progress reporting never aborts the
                // export. A throwing handler still stops any later handlers in the list from
                // running.
                e(this, eva);
            }
            catch { }
        }
    }

    #endregion

#endregion



    #region Exportacion: FichAsientoAltaModificacionSubcuenta
    /// <summary>
    /// Obtenemos las empresas y periodos cargados en el Navegadoc
    /// </summary>
    public void GetCompaniesPeriodsInA3(ref DataTable companies,ref DataTable periods)
    {
        // Hands back the same table references stored by `getCompanyPeriod`, not copies; both are
        // null before that call.
        companies = companiesNavegadoc;
        periods = periodsNavegadoc;
    }

    public System.IO.Stream Export(IWin32Window parent, System.IO.Stream Data)
    {
        dlgFolder = new FolderBrowserDialog();
        // A null or empty stream returns before the folder dialog is shown; `Length` needs a
        // stream that reports its size.
        if (Data == null || Data.Length == 0) return null;

        if (dlgFolder.ShowDialog() == DialogResult.OK)
        {

            // The output name is fixed, so every export to the same folder targets the same file.
            string fichero = dlgFolder.SelectedPath + @"\SUBDATA.TXT";
            try
            {
                if (Data.CanSeek)
                    Data.Seek(0, System.IO.SeekOrigin.Begin);
                DataSet ds = new DataSet();
                // The XML must contain `Entidades`, `Export_getMaestroContabilidadData_Periodo`
                // and `PdContbDetail` elements. A missing one yields a null table, and the error
                // is reported by the catch below.
                ds.ReadXml(Data);

                // Opens in append mode with code page 1250, so repeated exports add lines after
                // the existing content instead of replacing it.
                StreamWriter Sw = new StreamWriter(fichero, true, Encoding.GetEncoding(1250));

                /*Apuntes agrupados por naturaleza*/
                WriteFilePSEModificar(
                    ds.Tables["Entidades"],
                    ds.Tables["Export_getMaestroContabilidadData_Periodo"], Sw);

                /*Altas de subcuentas*/
                WriteFileLineSEModificar(
                    ds.Tables["PdContbDetail"], 
                    ds.Tables["Export_getMaestroContabilidadData_Periodo"], 
                    ds.Tables["Entidades"],Sw);

                // The grouped entry lines are written before the subaccount lines, and the writer
                // is closed only when both steps succeed.
                Sw.Close();
                Sw.Dispose();
                ds.Dispose();
              
            }
            catch (Exception ex)
            {
                // Any failure is reported to the user and the method still returns null, as it
                // does on success.
                MessageBox.Show(parent, ex.Message, Multilenguaje.Multilenguaje.GetString("144"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        return null;
    }

    /// <summary>
    /// Escribe las líneas de alta de subcuentas
    /// </summary>
    private static void WriteFileLineSEModificar(DataTable dtElementos, DataTable dtResumen, DataTable EmpBBDD, StreamWriter sw)
    {
        // Only the first period row and the first `Entidades` row are used, so every line gets the
        // same company code and date. Either table being empty throws.
        DataRow[] rowsSub = dtElementos.Select("Cuenta <> ''");
        DataRow rowResumen = dtResumen.Rows[0];
        DataRow rowEmpBBDD = EmpBBDD.Rows[0];

        // Despite its name, `Ano` holds the full `FECHA_INICIO` text, which `FormatearFecha` turns
        // into an eight-digit date.
        string Ano = rowEmpBBDD["FECHA_INICIO"].ToString();
        foreach (DataRow rowCta in rowsSub)
        {
            sw.WriteLine(WriteFileLineSEModificar(rowCta, rowResumen["CodigoEmpresa"].ToString().Trim(), Ano));
        }
    }

    /// <summary>
    /// Escribe los apuntes agrupados por naturaleza
    /// </summary>
    private static void WriteFilePSEModificar(DataTable dtElementos, DataTable dtResumen, StreamWriter sw)
    {
        // Each distinct `Naturaleza` value is handled once, in the order it first appears. For
        // example, values A, B, A give the groups A then B.
        List<string> listaNatureza = new List<string>();
        string tipoEntidad = string.Empty;

        foreach (DataRow row in dtElementos.Rows)
        {
            tipoEntidad = row["Naturaleza"].ToString();
            if (!listaNatureza.Contains(tipoEntidad))
            {
                // The matching rows become the group that `SetearGrupoNatures` uses for the header
                // line and as the source of the base account.
                DataRow[] foundNat = dtElementos.Select("Naturaleza ='" + tipoEntidad + "'");

                SetearGrupoNatures(foundNat, dtElementos, sw, tipoEntidad, dtResumen);

                listaNatureza.Add(tipoEntidad);
            }
        }
    }

    #endregion

    #region MÉTODOS PRIVADOS
	/// <summary>
	/// Escribe la cabecera del grupo y una línea de detalle por cada apunte de la misma naturaleza.
	/// </summary>
	/// <param name="foundNat"></param>
	/// <param name="dtElementos"></param>
	/// <param name="sw"></param>
	/// <param name="tipoEntidad"></param>
    private static void SetearGrupoNatures(DataRow[] foundNat, DataTable dtElementos, StreamWriter sw, string tipoEntidad, DataTable dtResumen)
    {
        // Writes the header line from the group's entity account, then one detail line per row of
        // the same `Naturaleza`. Every detail line is marked `M` except the last, which is marked
        // `U`: three rows give M, M, U.
        DataRow rowResumen = dtResumen.Rows[0];
        sw.WriteLine(WriteFileLineFactura(foundNat, rowResumen["CodigoEmpresa"].ToString().Trim()));

        // Repeats the same filter as the caller, so `found` and `foundNat` hold the same rows.
        DataRow[] found = GetNaturaleza(dtElementos, tipoEntidad);
        int linea = 1;
        foreach (DataRow rFound in found)
        {
            RecordPosition posicion = RecordPosition.Middle;
            if (linea == found.Length)
                posicion = RecordPosition.Last;
            sw.WriteLine(WriteFileLineApunte(rFound, foundNat, posicion, rowResumen["CodigoEmpresa"].ToString().Trim()));
            linea++;
        }
    }

    #endregion

    #region métodos auxiliares
    private static string ConnectionString(string path)
    {
        // The path is appended as is after `data source=`, naming the database for the Jet 4.0
        // provider.
        return @"provider=Microsoft.Jet.OLEDB.4.0;data source=" + path;
    }

    private static string Formato(string A3Elemento, string Filler, int Tamaño)
    {
        // Right-pads with the filler and never truncates, so `Formato("43", "0", 5)` gives
        // `43000`. An empty filler would never lengthen the text, and the loop would not end.
        while (A3Elemento.Length < Tamaño)
        {
            A3Elemento += Filler;
        }

        return A3Elemento;
    }

    private static string FormatoTruncado(string A3Elemento, string Filler, int Tamaño)
    {
        // Keeps the rightmost characters when too long: `ABCDEFG` at width 3 gives `EFG`. Shorter
        // text is right-padded.
        if (A3Elemento.Length > Tamaño)
            return A3Elemento.Substring(A3Elemento.Length - Tamaño, Tamaño);

        while (A3Elemento.Length < Tamaño)
        {
            A3Elemento += Filler;
        }

        return A3Elemento;
    }

    private static string FormatoIzquierda(string A3Elemento, string Filler, int Tamaño)
    {
        // Left-pads without truncating: `12` at width 5 with `0` gives `00012`. A longer value is
        // returned whole and widens the fixed-width line.
        while (A3Elemento.Length < Tamaño)
        {
            A3Elemento = Filler + A3Elemento;
        }

        return A3Elemento;
    }

    private static string FormatoIzquierdaTruncado(string A3Elemento, string Filler, int Tamaño)
    {
        // Keeps the rightmost characters when too long, otherwise left-pads, so the field width is
        // always exactly `Tamaño`.
        if (A3Elemento.Length > Tamaño)
            return A3Elemento.Substring(A3Elemento.Length - Tamaño, Tamaño);

        while (A3Elemento.Length < Tamaño)
        {
            A3Elemento = Filler + A3Elemento;
        }

        return A3Elemento;
    }

    private static string Formatear(string A3Cuenta)
    {
        // Returns the text before the first `#` only when splitting yields more than one piece.
        // `43000001#X` gives `43000001`, while `ABC#` and `#123` come back unchanged.
        string[] Cuenta = A3Cuenta.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
        if (Cuenta.Length > 1)
            return Cuenta[0];
        else
            return A3Cuenta;
    }

    /// <summary>
    /// Nos quedamos con los apuntes de la naturaleza indicada
    /// </summary>
    private static DataRow[] GetNaturaleza(DataTable dtElementos, string Nat)
    {
        // The nature value is embedded in quotes in the filter expression.
        return dtElementos.Select("Naturaleza ='" + Nat +"'");
    }

    /// <summary>
    /// Línea de detalle de un apunte
    /// </summary>
    private static string WriteFileLineApunte(DataRow row, DataRow[] grupo, RecordPosition posicion, string CodigoEmpresa)
    {
        // Builds one detail line. The first row of the group supplies the date, and the group's
        // base account, the first whose code starts with 6, 7 or 2, supplies the account fields.
        // The current row supplies the amounts and rates. A group without such an account makes
        // `cuentaBase` null and the line fails.
        StringBuilder sb = new StringBuilder();
        DataRow primera = grupo[0];
        DataRow cuentaBase = FindCuentaBase(grupo);

        sb.Append("5");
        sb.Append(FormatoIzquierda(CodigoEmpresa, "0", 5));
        sb.Append(FormatearFecha(primera["FECHA_INICIO"].ToString()));
        sb.Append("9");
        // Account codes are right-padded with zeros to 12 characters, for example `6000001`
        // becomes `600000100000`.
        sb.Append(Formato(cuentaBase["Cuenta"].ToString(), "0", 12));
        // The description is left-padded, so it is right-aligned, and longer text is not cut.
        sb.Append(FormatoIzquierda(cuentaBase["DescripcionCuenta"].ToString(), " ", 30));
        // The sign letter follows the base account's `Importe`, not the current row's.
        sb.Append(TipoImporte(cuentaBase));
        sb.Append(FormatoIzquierdaTruncado(cuentaBase["Referencia"].ToString(), " ", 10));
        if (posicion == RecordPosition.Middle)
            sb.Append("M");
        else
            sb.Append("U");
        sb.Append(FormatoTruncado(cuentaBase["DescripcionApunte"].ToString(), " ", 30));
        // Always yields `S`, but it still converts the row's `TipoFactura`, so that column must
        // hold a convertible value.
        sb.Append(SubtipoFactura(row));
        sb.Append(FormatearImporte(row, "BaseImponible"));
        sb.Append(FormatearPorcentaje(row, "PorcentajeIva"));
        sb.Append(FormatearImporte(row, "Importe"));
        sb.Append(FormatearPorcentaje(row, "PorcentajeRecargo"));
        // The charge amount is computed from the base and the percentage rather than read from a
        // column; a blank percentage leaves 14 spaces.
        sb.Append(FormatearCuota(row, "BaseImponible", "PorcentajeRecargo"));
        sb.Append(FormatearPorcentaje(row, "PorcentajeRetencion"));
        sb.Append(FormatearCuota(row, "BaseImponible", "PorcentajeRetencion"));
        sb.Append(IndicadorAsiento());
        sb.Append("N");
        // A block of 76 spaces holds the field positions that this export leaves empty.
        sb.Append(FormatoIzquierda(string.Empty, " ", 76));
        sb.Append(" ");
        sb.Append("E");
        sb.Append("N");
        sb.Append(string.Empty);

        return sb.ToString();
    }

    private static string IndicadorAsiento()
    {
        // The same indicator is written on every detail line.
        return "S";
    }

    /// <summary>
    /// Línea de cabecera de un grupo de apuntes
    /// </summary>
    private static string WriteFileLineFactura(DataRow[] grupo, string CodigoEmpresa)
    {
        // Builds the header line of a group from its customer/supplier account, the first whose
        // code starts with 400, 430, 410 or 440. The `1` here versus `9` in detail lines marks the
        // record kind. A group without such an account fails on a null row.
        StringBuilder sb = new StringBuilder();
        DataRow primera = grupo[0];
        DataRow entidad = FindCuentaEntidad(grupo);

        sb.Append("5");
        sb.Append(FormatoIzquierda(CodigoEmpresa, "0", 5));
        sb.Append(FormatearFecha(primera["FECHA_INICIO"].ToString()));
        sb.Append("1");
        sb.Append(Formato(entidad["Cuenta"].ToString(), "0", 12));
        sb.Append(FormatoIzquierda(entidad["DescripcionCuenta"].ToString(), " ", 30));
        // The invoice-type digit depends only on the entity account's prefix.
        sb.Append(TipoFactura(entidad["Cuenta"].ToString()));
        sb.Append(FormatoIzquierdaTruncado(entidad["Referencia"].ToString(), " ", 10));
        sb.Append("I");
        sb.Append(FormatoTruncado(entidad["DescripcionApunte"].ToString(), " ", 30));
        sb.Append(FormatearImporte(entidad, "Importe"));
        // 139 spaces fill the positions a header line does not use, after the amount field.
        sb.Append(FormatoIzquierda(string.Empty, " ", 139));
        sb.Append("E");
        sb.Append("N");
        sb.Append(string.Empty);

        return sb.ToString();
    }

    private static string TipoFactura(string Cuenta)
    {
        // `400` and `430` give `2`; every other prefix, and codes shorter than three characters,
        // give `1`.
        if (string.IsNullOrEmpty(Cuenta)) return "1";
        if (Cuenta.Length < 3) return "1";
        string Prefijo = Cuenta.Substring(0, 3);
        if (Prefijo == "400" || Prefijo == "430")
            return "2";

        if (Prefijo == "410" || Prefijo == "440")
            return "1";

        return "1";
    }

    /// <summary>
    /// Línea de alta de subcuenta
    /// </summary>
    /// <param name="row"></param>
    /// <param name="CodigoEmpresa"></param>
    /// <param name="AnoEjercicio"></param>
    /// <returns></returns>
    private static string WriteFileLineSEModificar(DataRow row, string CodigoEmpresa, string AnoEjercicio)
    {
        // Builds one subaccount line, record kind `C`, from a `PdContbDetail` row. The row's
        // `CodigoEmpresa` is padded as the 12-character account, and the balance is always zero.
        // The row must have every column read below, or the indexer throws.
        StringBuilder sb = new StringBuilder();

        sb.Append("5");
        sb.Append(FormatoIzquierda(CodigoEmpresa, "0", 5));
        sb.Append(FormatearFecha(AnoEjercicio));
        sb.Append("C");
        sb.Append(Formato(row["CodigoEmpresa"].ToString(), "0", 12));
        // The name is cut to its last 30 characters if longer, so the field width is kept.
        sb.Append(FormatoTruncado(row["NombreFiscal"].ToString(), " ", 30));
        sb.Append("N");
        sb.Append(FormatearImporte("0"));
        sb.Append(" ");
        sb.Append(FormatoIzquierda(string.Empty, " ", 4));
        // `Direccion` is written as the NIF, right-padded to 14 characters without truncation.
        sb.Append(FormatearNif(row["Direccion"].ToString()));
        sb.Append(CodigoPais());
        sb.Append(FormatoIzquierda(row["Domicilio"].ToString(), " ", 30));
        // Padding a single space to these widths yields runs of 5, 2, 2 and 2 spaces for fields
        // left empty.
        sb.Append(FormatoIzquierda(" ", " ", 5));
        sb.Append(FormatoIzquierda(" ", " ", 2));
        sb.Append(FormatoIzquierda(" ", " ", 2));
        sb.Append(FormatoIzquierda(" ", " ", 2));
        sb.Append(FormatoIzquierda(row["Poblacion"].ToString(), " ", 20));
        sb.Append(FormatoIzquierda(row["Provincia"].ToString(), " ", 5));
        sb.Append(FormatoIzquierda(row["CodPostal"].ToString(), " ", 15));
        sb.Append("N");
        sb.Append(FormatoIzquierda(row["TelefonoEntidad"].ToString(), " ", 12));
        sb.Append(FormatoIzquierda(" ", " ", 4));
        sb.Append(FormatoIzquierda(row["FaxEntidad"].ToString(), " ", 12));
        sb.Append(FormatoIzquierda(row["EmailEntidad"].ToString(), " ", 30));
        sb.Append(FormatoIzquierda(" ", " ", 17));
        sb.Append("E");
        sb.Append("N");
        sb.Append(string.Empty);

        return sb.ToString();
    }

    /// <summary>
    /// Convierte una fecha dd/mm/aaaa al formato aaaammdd
    /// </summary>
    private static string FormatearFecha(string Fecha)
    {
        // Splits on `/`: `05/03/2019 0:00:00` gives `05`, `03` and `2019 0:00:00`, and then
        // `20190305`. Text without a slash gives `00000000`. Text with exactly one slash has no
        // third part and throws.
        string[] partes = Fecha.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length > 1)
        {
            // Cuts a trailing time off the year part so the result stays eight characters.
            if (partes[2].Length > 4)
                partes[2] = partes[2].Substring(0, 4);
            return partes[2] + partes[1] + partes[0];
        }
        return "00000000";
    }

    /// <summary>
    /// Busca el apunte de la cuenta de cliente/proveedor del grupo
    /// </summary>
    private static DataRow FindCuentaEntidad(DataRow[] grupo)
    {
        foreach (DataRow row in grupo)
        {
            string cuenta = row["Cuenta"].ToString();
            // Every account checked must have at least three characters, or `Substring` throws
            // before a match is found.
            string prefijo = cuenta.Substring(0, 3);
            if (prefijo == "400" || prefijo == "430" || prefijo == "410" || prefijo == "440")
                return row;
        }
        return null;
    }

    /// <summary>
    /// Busca el apunte de la cuenta base del grupo
    /// </summary>
    private static DataRow FindCuentaBase(DataRow[] grupo)
    {
        foreach (DataRow row in grupo)
        {
            string cuenta = row["Cuenta"].ToString();
            // An empty account code makes `Substring` throw; the first row starting with 6, 7 or 2
            // wins.
            string prefijo = cuenta.Substring(0, 1);
            if (prefijo == "6" || prefijo == "7" || prefijo == "2")
                return row;
        }
        return null;
    }

    private static string FormatearImporte(DataRow row, string Campo)
    {
        // `Convert.ToDecimal` throws on `DBNull`, so the amount column must be filled on every row
        // written.
        decimal importe = System.Convert.ToDecimal(row[Campo]);
        decimal entero = Math.Truncate(importe);
        decimal decimales = Math.Abs(importe - entero);
        // The integer part is left-padded with zeros to 10 digits and the fraction is right-padded
        // to 2; the "0," strip assumes a comma decimal separator, so the result follows the thread
        // culture. Example: 1234,5 gives "+0000001234#5" then padded to "+0000001234#50". The
        // fraction is taken as an absolute value, so a credit keeps its sign only in the integer
        // part: -44,10 gives "+0000000-44#10".
        string resultado = "+" + FormatoIzquierda(entero.ToString(), "0", 10) + "#" + Formato(decimales.ToString().Replace("0,", string.Empty), "0", 2);
        return resultado;
    }

    private static string FormatearImporte(string Valor)
    {
        // The string is parsed with the current culture.
        decimal importe = System.Convert.ToDecimal(Valor);
        decimal entero = Math.Truncate(importe);
        // The fraction is taken as an absolute value, as in the other overload; with the only
        // shown input "0" the field becomes "+0000000000#00".
        decimal decimales = Math.Abs(importe - entero);
        string resultado = "+" + FormatoIzquierda(entero.ToString(), "0", 10) + "#" + Formato(decimales.ToString(), "0", 2);
        return resultado;
    }

    private static string SubtipoFactura(DataRow row)
    {
        int tipoFactura = System.Convert.ToInt32(row["TipoFactura"]);
        string subtipo = "S";
        return subtipo;
    }

    private static string FormatearPorcentaje(DataRow row, string Campo)
    {
        // A null or empty percentage becomes five spaces, the width of a formatted value such as
        // `21#00`.
        if (row[Campo] == DBNull.Value || string.IsNullOrEmpty(row[Campo].ToString()))
            return FormatoIzquierda(string.Empty, " ", 5);

        // Traced: `21` gives `21#00`, `10,5` gives `10#50` and `7` gives `07#00`. Three-digit
        // rates widen the field because nothing is truncated.
        decimal porcentaje = System.Convert.ToDecimal(row[Campo]);
        decimal entero = Math.Truncate(porcentaje);
        decimal decimales = porcentaje - entero;
        // Here the strip uses the current culture's decimal separator, so the "0" prefix of the
        // fraction text is removed in any culture; the integer part is left-padded to 2 digits.
        string resultado = FormatoIzquierda(entero.ToString(), "0", 2) + "#" + Formato(decimales.ToString().Replace("0" + System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, string.Empty), "0", 2);
        return resultado;
    }

    private static string FormatearCuota(DataRow row, string CampoBase, string CampoPorcentaje)
    {
        // A null or empty percentage becomes 14 spaces, matching the width of `+`, ten digits, `#`
        // and two digits.
        if (row[CampoPorcentaje] == DBNull.Value || string.IsNullOrEmpty(row[CampoPorcentaje].ToString()))
            return FormatoIzquierda(string.Empty, " ", 14);

        decimal baseImponible = System.Convert.ToDecimal(row[CampoBase]);
        decimal porcentaje = System.Convert.ToDecimal(row[CampoPorcentaje]);
        // `Math.Round` uses banker's rounding by default. Base 1000 at 21 gives 210.00 and
        // `+0000000210#00`. Base 100,50 at 4 gives 4.02 and `+0000000004#02`.
        decimal cuota = Math.Round(baseImponible / 100m * porcentaje, 2);
        decimal entero = Math.Truncate(cuota);
        // Cents come from the absolute fraction, so a negative charge carries its sign only in the
        // integer part.
        int centimos = System.Convert.ToInt32(Math.Abs(cuota - entero) * 100m);
        string resultado = "+" + FormatoIzquierda(entero.ToString(), "0", 10) + "#" + FormatoIzquierda(centimos.ToString(), "0", 2);
        return resultado;
    }

    private static string FormatearNif(string Nif)
    {
        // Right-pads to 14 characters without truncating longer identifiers.
        return Formato(Nif, " ", 14);
    }

    private static string CodigoPais()
    {
        // The country code is always written as `000`.
        return "000";
    }

    private static string TipoImporte(DataRow row)
    {
        // Negative amounts give `A`; zero and positive amounts give `C`.
        decimal importe = System.Convert.ToDecimal(row["Importe"]);
        if (importe < 0)
            return "A";
        return "C";
    }

    #endregion

    /// <summary>
    /// Nos quedamos con las cuentas de los tipos cliente/proveedor
    /// </summary>
    /// <returns>El tipo de entidad de la cuenta</returns>
    private static EntityType WhatNaturaleza(string Cuenta)
    {
        // Empty or short codes count as `acreedor`. `400` and `430` give `cliente`, `410` and
        // `440` give `proveedor`, and anything else, such as `4720001`, gives `acreedor`.
        if (string.IsNullOrEmpty(Cuenta)) return EntityType.acreedor;
        if (Cuenta.Length < 3) return EntityType.acreedor;
        string Prefijo = Cuenta.Substring(0,3);
        if (Prefijo == "400" || Prefijo == "430")
            return EntityType.cliente;

        if (Prefijo == "410" || Prefijo == "440")
            return EntityType.proveedor;

        return EntityType.acreedor;
    }

    private static bool ContieneCuentaEspecifica(string cuenta)
    {
        // Codes shorter than three characters are never selected.
        if (cuenta.Length < 3) return false;

        string P2 = cuenta.Substring(0, 2);
        string P3 = cuenta.Substring(0, 3);

        // Because the two-character tests already cover 406, 410, 430 and 440, the accepted
        // prefixes in effect are 40, 41, 43, 44, 450, 451, 452 and 470.
        return P2 == "40" || P2 == "41" || P2 == "43" || P2 == "44" ||
            P3 == "406" || P3 == "410" || P3 == "430" || P3 == "440" || 
            P3 == "450" || P3 == "451" || P3 == "452" || P3 == "470";
    }

    /// <summary>
    /// Comprobamos si la empresa está cargada en el Navegadoc
    /// </summary>
    /// <param name="Codigo"></param>
    /// <returns></returns>
    internal bool HasCompanyCode(string Codigo)
    {
        // Needs `getCompanyPeriod` to have stored `companiesNavegadoc` first; the code is matched
        // against the `CodigoEmpresa` column.
        DataRow[] found = 
            companiesNavegadoc.Select("CodigoEmpresa = '" + Codigo + "'");

        return found.Length > 0;
    }

    internal bool HasCompanyName(string Codigo)
    {
        // Matches against the `Codigo` column of the same table.
        DataRow[] found = 
            companiesNavegadoc.Select("Codigo = '" + Codigo + "'");

        return found.Length > 0;
    }

    internal bool HasPeriod(string CodigoEmpr, string Anyo, string CodigoPlan)
    {
        // All three values are compared as quoted text, including the year in `Anyo`.
        DataRow[] found =
            periodsNavegadoc.Select("CodigoEmpresa = '" + CodigoEmpr + "' AND Anyo = '" + Anyo + "'" + 
                " AND CodigoPlanEntidad = '" + CodigoPlan + "'");

        return found.Length > 0;
    }



    #region IImportacionContable Members
    
    public StepType Import(IWin32Window parent, Stream xmlResult, Elredor.Import_Export.Data.ImportData.CompanyDataTable companiesInNavegadoc, Elredor.Import_Export.Data.ImportData.PeriodDataTable periodsInNavegadoc)
    {
        // Import is not supported for A3 and always throws, so callers must route imports
        // elsewhere.
        throw new NotSupportedException();
    }
    
    #endregion
}
