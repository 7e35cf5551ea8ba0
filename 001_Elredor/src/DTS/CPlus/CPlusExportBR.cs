using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.IO;
using Microsoft.Win32;
using System.Reflection;
using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using System.Data;
using Elredor.Import_Export;
using Elredor.Import_Export.Data;
using Elredor.RALMEDEX;
using Elredor.Import_Export.Common;
using System.Diagnostics.CodeAnalysis;

namespace Elredor.DTS.CPlus
{
    /// <summary>
    /// Permite exportar los datos de un cliente de Navegadoc (configuraciones, asientos, plan contable)
    /// </summary>
    public class CPlusExportBR : AsyncInvoker
    {
        public CPlusExportBR()
        {
        }

        /// <summary>
        /// Sugiere el código de la próxima cuenta en contaplus
        /// </summary>
        public string ProposeNextAccountCode(DataRow account, MAESTROCONTABLE export_data)
        {
            // The code must be at least four characters long. Its first four characters are the
            // group, and AssignNextCode keeps them as the prefix, so "43000012" has group "4300".
            string code = account["CODIGO_NAVEGADOC"] as string;
            string group = code.Substring(0, 4);

            bool found = false;
            string last_code_plan = null;
                        
            // This opens the ContaPlus database for the owner company's folder and year. The
            // connection is closed before the collision loop, which checks only the in-memory
            // tables.
            string origin_path = GetContaPlusPath(export_data);
            ParametrosConexion parametersConexion = CPlusImportBR.getParametrosConexion(origin_path);
            Neutral_BBDD.Neutral_BBDD bd = new Neutral_BBDD.Neutral_BBDD();
            bd.connectDataBase(parametersConexion);

            DataTable dt = new DataTable();
            // Only the first returned row is used as the starting point, so the query's ordering
            // decides which plan code gets incremented.
            string query = string.Format(Resources.Strings.CPlusExportBR_Queries_GetLastAccountCodeFromPlan, group);
            bd.consulta(query, dt);
            bd.disconnectDataBase();
            bd.Dispose();

            if (dt.Rows.Count > 0)
            {
                DataRow last_plan_account = dt.Rows[0];
                last_code_plan = last_plan_account["CODIGO_NAVEGADOC"] as string;
                // A last plan code of "43000012" gives a proposal of "43000013".
                code = AssignNextCode(last_code_plan);
            }
            else
            {
                // When the group has no plan accounts, the proposal starts from the Navegadoc code
                // itself.
                code = AssignNextCode(code);
            }
                        
            //comprueba el código en la tabla de cuentas del plan y no se sugiere cuentas que existan
            //en estos casos se propone el código inmediatamente superior
            do
            {
                // found stays true unless a collision produces a new code. The loop ends once the
                // code is in neither CUENTANAVEGADOC nor CUENTANUEVA, or when the group filter
                // returns no rows. CUENTANUEVA is checked only when CUENTANAVEGADOC has no match.
                found = true;

                DataRow[] navegadoc_accounts_with_code = export_data.CUENTANAVEGADOC.Select(String.Format(Resources.Strings.CPlusExportBR_DataNavegadoc_SelectItemWithCode, code));
                if (navegadoc_accounts_with_code.Length > 0)
                {
                    DataView accounts = new DataView(export_data.CUENTANAVEGADOC);
                    // The next code comes from the first row of this sorted, group-filtered view,
                    // so the sort defined in the resource decides which code is incremented.
                    accounts.Sort = Resources.Strings.CPlusExportBR_AccountTable_CODIGO_NAVEGADOCColumn;
                    accounts.RowFilter = string.Format(Resources.Strings.CPlusExportBR_AccountTable_CODIGO_NAVEGADOCColumn_RowFilter, group);

                    if (accounts.Count > 0)
                    {
                        last_code_plan = accounts[0]["CODIGO_NAVEGADOC"] as string;
                        code = AssignNextCode(last_code_plan);
                        found = false;
                    }
                }
                else
                {
                    DataRow[] new_accounts_with_code = export_data.CUENTANUEVA.Select(String.Format(Resources.Strings.CPlusExportBR_DataNavegadoc_SelectItemWithCode, code));
                    if (new_accounts_with_code.Length > 0)
                    {
                        DataView accounts = new DataView(export_data.CUENTANUEVA);
                        accounts.Sort = Resources.Strings.CPlusExportBR_AccountTable_CODIGO_NAVEGADOCColumn;
                        accounts.RowFilter = string.Format(Resources.Strings.CPlusExportBR_AccountTable_CODIGO_NAVEGADOCColumn_RowFilter, group);

                        if (accounts.Count > 0)
                        {
                            last_code_plan = accounts[0]["CODIGO_NAVEGADOC"] as string;
                            code = AssignNextCode(last_code_plan);
                            found = false;
                        }
                    }
                }
            } while (!found);

            return code;
        }

        /// <summary>
        /// Valida y busca en contaplus la descripción de la cuentas a exportar 
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        /// <returns>
        /// nuevacuenta: Indica si la cuenta se insertará en Contaplus(1) o se usará la existente(0)
        /// descrip: Si cuenta existe, descripción en Contaplus de la cuenta
        /// </returns>
        public DataTable ValidateAccounts(MAESTROCONTABLE export_data)
        {
            string origen = GetContaPlusPath(export_data);

            // Only CUENTANUEVA rows that match the type filter, formatted with 2 and 5, are
            // validated.
            DataRow[] cuentas = export_data.CUENTANUEVA.Select(String.Format(Resources.Strings.CPlusExportBR_DataNavegadoc_SelectItemWithType,
                                                               2, 5));
          
            return ValidateAccounts(origen, cuentas);
        }

        /// <summary>
        /// Realiza la exportación a Contaplus
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        /// <returns>true:Éxito, False: No se ha podido realizar</returns>
        public bool GetExportResult(MAESTROCONTABLE export_data)
        {
            bool result = true;

            // Both steps always run, in this order. Each one records its per-row outcome in the
            // data set, RESULTADO for entries and ACCION for accounts.
            result = ExportSetupAccounts(export_data);
            result = ExportAccountingEntries(export_data);

            return result;
        }

        #region métodos privados

        ///<summary>
        ///Obtiene el directorio de contaplus 
        ///</summary>
        public string GetContaPlusPath(MAESTROCONTABLE current_export_data)
        {
            // This needs at least one COMPANYOWNER row. FIELD01 gives the Navegadoc folder, which
            // is mapped to a physical folder, and COD_EJER gives the year. Both are formatted into
            // the database path.
            MAESTROCONTABLE.COMPANYOWNERRow owner = (MAESTROCONTABLE.COMPANYOWNERRow)current_export_data.COMPANYOWNER.Rows[0];
            string original_database_folder_path = ((DataRow)owner)[current_export_data.COMPANYOWNER.FIELD01Column].ToString().Trim();
            string database_folder_path = DTS_Utils.Utils.TransformNavegadocFolderPathToPhisicalFolderPath(original_database_folder_path);
            string year = ((DataRow)owner)[current_export_data.COMPANYOWNER.COD_EJERColumn].ToString().Trim();

            string origin_path = string.Format(Resources.Strings.General_DtsParameters_CPlusDbPath, database_folder_path, year);

            return origin_path;
        }

        /// <summary>
        /// Actualiza los datos de exportación con la cuenta existente o con el nuevo código asignado
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        /// <param name="navegadoc_account">Cuenta de Navegadoc</param>
        /// <param name="existing_account">Cuenta existente en Contaplus</param>
        /// <param name="new_code">Nuevo código de la cuenta</param>
        /// <param name="use_existing_account">Indica si se usa la cuenta existente</param>
        public void UpdateExportData(MAESTROCONTABLE export_data, DataRow navegadoc_account, DataRow existing_account, string new_code, bool use_existing_account)
        {
            // This does nothing unless the data set and both rows are present. new_code may be
            // null or empty.
            if (export_data != null && navegadoc_account != null && existing_account != null)
            {
                string code = navegadoc_account["CODIGO_NAVEGADOC"] as string;
                string descrip = navegadoc_account["DESCRIP"] as string;

                // An account with no description that gets a new code is duplicated into
                // CUENTANUEVA. The old code moves into DESCRIP and the new code becomes the
                // account code.
                if (string.IsNullOrEmpty(descrip) && !use_existing_account)
                {
                    DataRow new_account = export_data.CUENTANUEVA.NewCUENTANUEVARow();
                    new_account.ItemArray = navegadoc_account.ItemArray;
                    new_account["DESCRIP"] = new_account["CODIGO_NAVEGADOC"];
                    new_account["CODIGO_NAVEGADOC"] = new_code;
                    new_account["NUEVACUENTA"] = 0;
                    new_account["ACCION"] = 2;
                    export_data.CUENTANUEVA.Rows.Add(new_account);
                }

                // NIF and name always come from the existing ContaPlus account, even when a new
                // code is assigned.
                navegadoc_account["NIF"] = existing_account["NIF"];
                navegadoc_account[Resources.Strings.CPlusExportBR_AccountTable_NameColumn] = existing_account[Resources.Strings.CPlusExportBR_AccountTable_NameColumn];
                navegadoc_account["NUEVACUENTA"] = 0;

                if (string.IsNullOrEmpty(descrip) || use_existing_account)
                {
                    navegadoc_account["ACCION"] = 3;
                }

                // Both the account and the counter-account references to the old code are
                // rewritten, so no entry keeps pointing at the replaced code. The old code was
                // read before any row changed.
                if (!use_existing_account && !string.IsNullOrEmpty(new_code))
                {
                    DataRow[] entries = export_data.APUNTE.Select(string.Format(Resources.Strings.CPlusExportBR_DataNavegadoc_WhereAccountCode, code));
                    foreach (DataRow entry in entries)
                    {
                        entry[export_data.APUNTE.CTAPUNTEColumn] = new_code;
                    }

                    entries = export_data.APUNTE.Select(string.Format(Resources.Strings.CPlusExportBR_DataNavegadoc_WhereCounterAccountCode, code));
                    foreach (DataRow entry in entries)
                    {
                        entry[export_data.APUNTE.COSCONTRAColumn] = new_code;
                    }
                }
            }
        }

        /// <summary>
        /// Indica si el código de cuenta ya existe en Contaplus
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        /// <param name="new_code">Código de la cuenta</param>
        public bool ExitsAccountCodeInContaPlus(MAESTROCONTABLE export_data, string new_code)
        {
            string origen = GetContaPlusPath(export_data);
            ParametrosConexion parametersConexion = CPlusImportBR.getParametrosConexion(origen);
            Neutral_BBDD.Neutral_BBDD bd = new Neutral_BBDD.Neutral_BBDD();
            bd.connectDataBase(parametersConexion);

            string query = string.Format(Resources.Strings.CPlusExportBR_Queries_CountAccountsWithCode, new_code);
            object result;
            // The connection is released even if the query throws.
            try
            {
                result = bd.ejecutaScript(query);
            }
            finally
            {
                bd.disconnectDataBase();
                bd.Dispose();
            }

            if (result != null)
            {
                // The result must be a boxed int; any other numeric type makes this unboxing cast
                // throw. A null result is reported as a query failure.
                int count = (int)result;
                return count > 0;
            }

            throw new Exception(Resources.Strings.CPlusExportBR_Errors_AccountCodeQueryFailed);
        }

        #region validate accounts table
        /// <summary>
        /// Valida si las cuentas pueden insertarse en Contaplus o se deben usar las existentes
        /// </summary>
        /// <param name="origen">Path a la BB.DD de Contaplus</param>
        /// <param name="cuentas">Cuentas a validar</param>
        private DataTable ValidateAccounts(string origen, DataRow[] cuentas)
        {
            ParametrosConexion parametersConexion = CPlusImportBR.getParametrosConexion(origen);
            Neutral_BBDD.Neutral_BBDD bd = new Neutral_BBDD.Neutral_BBDD();
            bd.connectDataBase(parametersConexion);
            
            DataTable accounts_from_plan = new DataTable();
            
            // With no accounts, no query runs and the returned table is empty.
            if (cuentas.Length > 0)
            {
                //montar filtro
                string filtro = string.Empty;
                // Builds one condition per account joined by " OR", so three accounts give "c1 OR
                // c2 OR c3". Codes are inserted verbatim into the SQL text.
                foreach (DataRow dr in cuentas)
                {
                    string code = dr["CODIGO_NAVEGADOC"] as string;
                    if (!string.IsNullOrEmpty(filtro))
                    {
                        filtro += " OR";
                    }
                    filtro += string.Format(Resources.Strings.CPlusExportBR_Queries_WhereCondition, code);
                }

                //comprobamos la estructura
                string query = string.Format(Resources.Strings.CPlusExportBR_Queries_GetAccountCodesWithFilter, filtro);
                bd.consulta(query, accounts_from_plan);
                bd.disconnectDataBase();
                bd.Dispose();

                foreach (DataRow row in cuentas)
                {
                    string code = row["CODIGO_NAVEGADOC"] as string;
                    // NIFs are normalised on both sides before comparing, so formatting
                    // differences are ignored. An empty NIF never counts as a match, even when the
                    // plan NIF is also empty.
                    string nif = Import_Export.Utils.NormalizeNIF(row["NIF"] as string);

                    DataRow[] plan_accounts_with_code = accounts_from_plan.Select(string.Format(Resources.Strings.CPlusExportBR_Queries_AccountCodesWithFilter_CodeColumtFilter, code));
                    //la cuenta no existe en el plan, inserción obligatoria
                    if (plan_accounts_with_code.Length == 0)
                    {
                        // NUEVACUENTA ends as 0 when the code is free, or when it exists with the
                        // same non-empty NIF. It ends as 1 when the code exists with a different
                        // or empty NIF. ACCION changes only in the reuse case.
                        row["NUEVACUENTA"] = 0;
                    }
                    else
                    {
                        DataRow account_plan = plan_accounts_with_code[0];
                        string nif_plan = Import_Export.Utils.NormalizeNIF(account_plan["NIF"] as string);

                        //la cuenta existe en el plan, se comprueban los nif
                        if (nif == nif_plan && !String.IsNullOrEmpty(nif))
                        {
                            //Existen y tienen el mismo NIF - utilizar en Contaplus
                            row["NUEVACUENTA"] = 0;
                            row["ACCION"] = 1;
                        }
                        else
                        {
                            //el NIF es diferente - asigna nuevo código
                            row["NUEVACUENTA"] = 1;
                        }
                    }

                    string descrip = row["DESCRIP"] as string;

                    if (String.IsNullOrEmpty(descrip))
                    {
                        // A null or DBNull description is stored as an empty string, because the
                        // "as string" cast yields null for both.
                        row["DESCRIP"] = string.Empty;
                    }
                }
            }

            return accounts_from_plan;
        }
        
        #endregion
        #region account settings

        /// <summary>
        /// Realiza la exportación a Contaplus de los asientos
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        /// <returns>true en todos los casos; el resultado de cada asiento queda en la tabla de asientos</returns>
        private bool ExportSetupAccounts(MAESTROCONTABLE export_data)
        {
            string origen = GetContaPlusPath(export_data);
            string customer_account = GetCustomerAccount(export_data);
            ParametrosConexion parametersConexion = CPlusImportBR.getParametrosConexion(origen);
            Neutral_BBDD.Neutral_BBDD bd = new Neutral_BBDD.Neutral_BBDD();
            bd.connectDataBase(parametersConexion);

            foreach (MAESTROCONTABLE.ASIENTORow row in export_data.ASIENTO.Rows)
            {
                // Every ASIENTO row gets a RESULTADO. It stays FAILURE when there is no entry line
                // or any exception occurs, becomes NOT_EXPORTED when the insert returns no rows,
                // and SUCCESS otherwise.
                ImportExportEnums.ExportResult exportResult = ImportExportEnums.ExportResult.FAILURE;
                string i = row[export_data.ASIENTO.IDASIENTOColumn] as string;
                string document_reference = string.Empty;

                //RECUPERAMOS LOS DATOS DEL PRIMER APUNTE
                DataRow[] row1 = export_data.APUNTE.Select(string.Format(Resources.Strings.CPlusExportBR_DataNavegadoc_WhereEntryID, i));

                if (row1.Length > 0)
                {
                    // An empty TAGERef14 makes the entry definitive; otherwise it is inserted as a
                    // draft carrying that reference.
                    string documentoRef = row1[0][export_data.APUNTE.TAGERef14Column].ToString();

                    string borrador_o_definitivo = string.Empty;
                    document_reference = row1[0][export_data.APUNTE.FACTURA_NUMEROColumn].ToString();

                    if (string.IsNullOrEmpty(documentoRef))
                    {
                        borrador_o_definitivo = Resources.Strings.CPlusExportBR_Queries_DefinitiveExpediente;
                    }
                    else
                    {
                        borrador_o_definitivo = string.Format(Resources.Strings.CPlusExportBR_Queries_DraftExpediente, documentoRef);
                    }

                    string importe_string = row1[0][export_data.APUNTE.IMPORTEColumn] as string;
                    // The amount is parsed in the current culture but written in the invariant
                    // culture. With a comma-decimal culture, "1.234,56" becomes "1234.56" in the
                    // query.
                    decimal importe = Decimal.Parse(importe_string, System.Globalization.CultureInfo.CurrentCulture);
                    // The date must have three '/'-separated parts. They are passed to the query
                    // in the order 1, 0, 2, so dd/MM/yyyy is supplied as MM, dd, yyyy.
                    string[] fecha = (row1[0][export_data.APUNTE.FECHAEntryColumn] as string).Split('/');
                    string debehaber = row1[0][export_data.APUNTE.DEBEHABERColumn] as string;
                    // DEBEHABER "0" selects the assets fragment; any other value, including null,
                    // selects the other one.
                    string debehaber_query = (debehaber == "0" ? Resources.Strings.CPlusExportBR_Queries_AssetsWithoutCustomerAccount : Resources.Strings.CPlusExportBR_Queries_AccountsWhitoutCustomerAccount);

                    string query = string.Format(Resources.Strings.CPlusExportBR_Queries_EntryTableInsert,
                                                            borrador_o_definitivo, debehaber_query,
                                                            importe.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                            fecha[1], fecha[0], fecha[2]);

                    exportResult = ImportExportEnums.ExportResult.FAILURE;

                    // Any exception in this block leaves the entry as FAILURE, and the loop
                    // continues with the next entry on the same connection.
                    try
                    {
                        string transformedDocumentReference = DTS_Utils.Utils.GetUniversalDocumentReference(customer_account, document_reference, CPlus.MAX_DOCUMENT_REFERENCE_LENGTH);

                        //EJECUTAMOS EL INSERT
                        DataTable dataTable = new DataTable();

                        // The insert runs through consulta, and its returned rows are counted. The
                        // resource must therefore return the inserted lines, with ncontaapun as a
                        // double and R_INMOVILIZADO.
                        bd.consulta(query, dataTable);

                        int countResults = dataTable.Rows.Count;

                        // la referencia va entre comillas dobles en la sentencia, no puede contenerlas
                        bool referenceFitsLiteral = transformedDocumentReference != null && transformedDocumentReference.IndexOf('"') < 0;

                        if (countResults > 0)
                        {
                            // The list makes each ncontaapun get the reference update once, even
                            // when several returned rows share it. Rows with a non-null
                            // R_INMOVILIZADO are skipped.
                            List<double> list = new List<double>();

                            exportResult = ImportExportEnums.ExportResult.SUCCESS;
                            foreach (DataRow r in dataTable.Rows)
                            {
                                double ncontaapun = (double)r["ncontaapun"];

                                if (referenceFitsLiteral && !list.Contains(ncontaapun) && r["R_INMOVILIZADO"] == DBNull.Value)
                                {
                                    // Only lines whose ctapunte contains the customer account get
                                    // the reference. With an empty customer account, LIKE "%%"
                                    // matches every line of that ncontaapun.
                                    string updateQuery = string.Format("UPDATE savasien SET ccbenro = \"{0}\" where ctapunte LIKE \"%{2}%\" and ncontaapun = {1}", transformedDocumentReference, ncontaapun, customer_account);
                                    bd.ejecutaCommando(updateQuery);

                                    list.Add(ncontaapun);
                                }
                            }
                        }
                        else
                        {
                            exportResult = ImportExportEnums.ExportResult.NOT_EXPORTED;
                        }
                    }
                    catch
                    {

                    }
                }

                row[export_data.ASIENTO.RESULTADOExportColumn] = (int)exportResult;

            }
            
            bd.disconnectDataBase();
            bd.Dispose();

            return true;
        }

        /// <summary>
        /// En Navegadoc la cuenta de cliente va asociada a la empresa, en contar Más no ese ha encontado un campo equivalente prefiero utilizar esta configuración global de cuenta
        /// del subcuenta configurada.
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        /// <returns>Cuenta de cliente configurada o cadena vacía</returns>
        public string GetCustomerAccount(MAESTROCONTABLE export_data)
        {
            string result = string.Empty;

            // Returns an empty string when there is no DATOSUSUARIO row or its IDCUENTACLIENTE is
            // null.
            if (export_data.DATOSUSUARIO.Count > 0 && !export_data.DATOSUSUARIO[0].IsIDCUENTACLIENTENull())
            {
                result = export_data.DATOSUSUARIO[0].IDCUENTACLIENTE;
            }

            return result;
        }

        /// <summary>
        /// Sugiere el siguiente código del plan contable de CPlus
        /// </summary>
        /// <param name="code">Último código asignado</param>
        private string AssignNextCode(string code)
        {
            string result = string.Empty;
            int next_code = 0;

            // Substring(4) throws for codes shorter than four characters. An empty or non-integer
            // suffix returns an empty string. "43000099" becomes "43000100", but "4300999" becomes
            // "43001000", which is longer than the input.
            if (Int32.TryParse(code.Substring(4), out next_code))
            {
                next_code += 1;

                result = next_code.ToString();

                // se rellena con ceros a la izquierda hasta la longitud del código original
                for (int i = 0, j = code.Length - 4 - result.Length; i < j; i++)
                {
                    result = "0" + result;
                }

                result = code.Substring(0, 4) + result;
            }

            return result;
        }

        /// <summary>
        /// Comprueba en Contaplus las cuentas nuevas exportadas y actualiza su acción
        /// </summary>
        /// <param name="export_data">Datos a exportar</param>
        private bool ExportAccountingEntries(MAESTROCONTABLE export_data)
        {
            string origen = GetContaPlusPath(export_data);
            ParametrosConexion parametersConexion = CPlusImportBR.getParametrosConexion(origen);
            Neutral_BBDD.Neutral_BBDD bd = new Neutral_BBDD.Neutral_BBDD();
            bd.connectDataBase(parametersConexion);

            // Select() without a filter returns every row, including those UpdateExportData added.
            DataRow[] cuentas = export_data.CUENTANUEVA.Select();

            foreach (DataRow row in cuentas)
            {
                string code = row["CODIGO_NAVEGADOC"] as string;
                string nif = Import_Export.Utils.NormalizeNIF(row["NIF"] as string);

                if (string.IsNullOrEmpty(nif))
                {
                    nif = Resources.Strings.CPlusExportBR_Queries_EmptyNifCondition;
                }
                else
                {
                    nif = string.Format(Resources.Strings.CPlusExportBR_Queries_NifCondition, nif);
                }

                string query = string.Format(Resources.Strings.CPlusExportBR_Queries_CountAccountsWithCodeAndNif, code, nif);
                int count = 0;

                try
                {
                    // A failed query, a null result or a non-int result leaves count at 0, so the
                    // account is marked 6.
                    count = (int)bd.ejecutaScript(query);
                }
                catch
                {
                }

                // 6 means no ContaPlus account has this code and NIF. For existing accounts, only
                // ACCION values 2 and 5 become 1; other values are kept.
                if (count == 0)
                {
                    row["ACCION"] = 6;
                }
                else
                {
                    // ACCION must hold numeric text here; null or non-numeric content makes
                    // int.Parse throw.
                    string accion_string = row["ACCION"] as string;
                    int accion = int.Parse(accion_string);

                    if (accion == 2 || accion == 5)
                    {
                        row["ACCION"] = 1;
                    }
                }
            }

            bd.disconnectDataBase();
            bd.Dispose();

            return true;
        }

        /// <summary>
        /// Ejecuta la herramienta externa de Contaplus si existe en el directorio indicado
        /// </summary>
        /// <param name="origen">Primer archivo o ruta que se pasa a la herramienta</param>
        /// <param name="destino">Segundo archivo o ruta que se pasa a la herramienta</param>
        /// <param name="ruta_comando">Directorio donde está la herramienta</param>
        /// <param name="empresa">Identificador de la empresa</param>
        /// <param name="owner">Ventana propietaria</param>
        internal bool RunContaPlusTool(string origen, string destino, string ruta_comando, string empresa, System.Windows.Forms.IWin32Window owner)
        {
            bool result = true;

            // ruta_comando is concatenated directly, so it must end with a path separator. A
            // missing tool counts as success.
            if (File.Exists(ruta_comando + Resources.Strings.CPlusExportBR_Tool_ExecutableName))
            {
                // For empresa "01", origen "A" and destino "B", this gives the prefix followed by
                // "01-A-B". Hyphens inside the values are passed through unchanged.
                string arguments = string.Concat(Resources.Strings.CPlusExportBR_Tool_ArgumentsPrefix, empresa, "-", origen, "-", destino);
                result = DTS_Utils.Utils.ExecProcess(ruta_comando + Resources.Strings.CPlusExportBR_Tool_ExecutableName, arguments);
            }

            return result;
        }

        /// <summary>
        /// Genera los archivos XML de asientos y de cuentas para Contaplus
        /// </summary>
        /// <param name="data_export">Datos a exportar</param>
        /// <param name="entries_file_path">Archivo de destino de los asientos</param>
        /// <param name="accounts_file_path">Archivo de destino de las cuentas</param>
        /// <returns>true si ambos archivos se han generado</returns>
        internal bool ExportAccountsDocument(MAESTROCONTABLE data_export, string entries_file_path, string accounts_file_path)
        {
            bool result = true;

            // This fills third-party data in data_export itself before anything is serialised.
            KillMultiuserAccounts(data_export);

            MAESTROCONTABLE dts = data_export;

            MemoryStream entriesStream = new MemoryStream();
            dts.ASIENTOS.WriteXml(entriesStream);
            entriesStream.Seek(0, SeekOrigin.Begin);
            string xsLASIENTOS = StringResources.Get_xsLASIENTOS();

            // The accounts file is produced only if the entries transformation succeeded.
            if (Transform(entriesStream, entries_file_path, xsLASIENTOS))
            {
                DataTable newAccountsXml = dts.CUENTANUEVA.Clone();
                newAccountsXml.TableName = "ACCOUNT";
                DataSet exchangeFormat = new DataSet();
                List<string> accounts = new List<string>();

                // Each code used by any entry line, as account or counter-account, is added once.
                // Only codes found in CUENTANUEVA produce a row.
                foreach (DataRow r in dts.APUNTE.Rows)
                {
                    string codeAccount1 = r[dts.APUNTE.CTAPUNTEColumn].ToString().Trim();
                    string codeAccount2 = r[dts.APUNTE.COSCONTRAColumn].ToString().Trim();

                    AddAccountToDataTable(accounts, dts, newAccountsXml, codeAccount1);
                    AddAccountToDataTable(accounts, dts, newAccountsXml, codeAccount2);
                }
                // Passed by ref so the sorted copy replaces the local table; the original instance
                // is cleared inside.
                OrderXmlTable(ref newAccountsXml);

                exchangeFormat.DataSetName = "EXCHANGEFORMAT";
                // The sorted copy belongs to no DataSet and keeps the "ACCOUNT" name that Clone
                // and Copy carry over, so it can be added here.
                exchangeFormat.Tables.Add(newAccountsXml);

                using (MemoryStream ms = new MemoryStream())
                {
                    exchangeFormat.WriteXml(ms);
                    ms.Seek(0, SeekOrigin.Begin);
                    string xsLCUENTAS = StringResources.Get_xsLCUENTAS();

                    result = Transform(ms, accounts_file_path, xsLCUENTAS);

                    ms.Dispose();
                    newAccountsXml.Dispose();
                    exchangeFormat.Dispose();
                }
            }
            else
            {
                result = false;
            }

            entriesStream.Dispose();
            // The caller's data set is disposed here, so callers must not use it after this call.
            data_export.Dispose();

            return result;
        }

        /// <summary>
        /// Completa los datos del tercero de los apuntes antes de exportarlos a contaplus
        /// </summary>
        /// <param name="data_export">Datos a exportar</param>
        private void KillMultiuserAccounts(MAESTROCONTABLE data_export)
        {
            // This needs a COMPANYOWNER row with a non-null NIF.
            MAESTROCONTABLE.COMPANYOWNERRow ownerRow = (MAESTROCONTABLE.COMPANYOWNERRow)data_export.COMPANYOWNER.Rows[0];
            string owner_nif = ownerRow.NIF;

            foreach (DataRow row in data_export.APUNTE)
            {
                MAESTROCONTABLE.APUNTERow apunte = (MAESTROCONTABLE.APUNTERow)row;

                // Third-party data is filled only for lines with a counterpart code and no TERNIF.
                // If the company owner is the invoice holder, the third party is the invoice's
                // tercero; otherwise it is the holder. FACTURA_TITULAR_NIF must not be null here.
                if (!string.IsNullOrEmpty(apunte.COD_CONTRA) && string.IsNullOrEmpty(apunte.TERNIF))
                {
                    if (owner_nif.Trim() != apunte.FACTURA_TITULAR_NIF.Trim())
                    {
                        apunte.TERNIF = apunte.FACTURA_TITULAR_NIF;
                        apunte.TERNOM = apunte.FACTURA_TITULAR_NOMBRE;
                    }
                    else
                    {
                        apunte.TERNIF = apunte.FACTURA_TERCERO_NIF;
                        apunte.TERNOM = apunte.FACTURA_TERCERO_NOMBRE;
                    }
                }

                // Lines without a counterpart code always export a taxable base of "0".
                if (string.IsNullOrEmpty(apunte.COD_CONTRA) && !string.IsNullOrEmpty(apunte.BASEIMPONIBLE))
                {
                    apunte.BASEIMPONIBLE = "0";
                }
            }
        }

        /// <summary>
        /// Adiciona cuentas y su información al data table que contiene la información de las cuentas que se exportan a contaplus
        /// </summary>
        /// <param name="accounts">Cuentas ya exportadas</param>
        /// <param name="dts">XML original de exportación a contaplus</param>
        /// <param name="newAccountsXml">XML de las cuentas</param>
        /// <param name="codeAccount">Código de la cuenta que se quiere sincronizar</param>
        private void AddAccountToDataTable(List<string> accounts, MAESTROCONTABLE dts, DataTable newAccountsXml, string codeAccount)
        {
            if (string.IsNullOrEmpty(codeAccount))
            {
                return;
            }
            if (!accounts.Contains(codeAccount))
            {
                accounts.Add(codeAccount);
                // Only the first matching CUENTANUEVA row is imported; the code is placed between
                // the resource prefix and suffix.
                DataRow[] ac = dts.CUENTANUEVA.Select(Resources.Strings.CPlusExportBR_Queries_WhereCUENTADOCNAVEGADOC + codeAccount + Resources.Strings.CPlusExportBR_Queries_Finalizar);

                if (ac.Length > 0)
                {
                    newAccountsXml.ImportRow(ac[0]);
                }
            }
            
        }

        /// <summary>
        /// Ordena los nodos del documento XML por código de cuenta
        /// </summary>
        /// <param name="newAccountsXml">Tabla de cuentas a ordenar</param>
        private void OrderXmlTable(ref DataTable newAccountsXml)
        {
            // The sort column must exist in the cloned CUENTANUEVA schema. Importing rows in view
            // order makes the physical row order, which WriteXml follows, match the sort.
            newAccountsXml.DefaultView.Sort = "cod_navegadoc ASC";
            DataView dw = newAccountsXml.DefaultView;
            DataTable orderedXml = newAccountsXml.Clone();

            foreach (DataRowView dr in dw)
            {
                orderedXml.ImportRow(dr.Row);
            }
            newAccountsXml.Clear();
            newAccountsXml = orderedXml.Copy();
        }

        /// <summary>
        /// Transforma el archivo XML con la hoja XSLT indicada y guarda el resultado
        /// </summary>
        /// <param name="exchange_format_xml_stream">XML de origen</param>
        /// <param name="resultPath">Archivo de destino</param>
        /// <param name="xsLCUENTAS">Hoja XSLT</param>
        private static bool Transform(Stream exchange_format_xml_stream, String resultPath, string xsLCUENTAS)
        {
            bool correct = false;

            // Rewinds so the XML is read from the start, regardless of where the caller left the
            // stream.
            if (exchange_format_xml_stream.CanSeek) exchange_format_xml_stream.Seek(0, SeekOrigin.Begin);

            // Any error in loading, transforming or writing returns false; a partially written
            // result file may remain.
            try
            {
                XPathDocument fileresult = new XPathDocument(exchange_format_xml_stream);
                XslCompiledTransform transform = new XslCompiledTransform();
                var reader = XmlReader.Create(new StringReader(xsLCUENTAS));
                transform.Load(reader);

                XsltArgumentList argumentList = new XsltArgumentList();
                CustomDate estatica = new CustomDate();
                // CustomDate is exposed to the stylesheet under the extension namespace taken from
                // the resource.
                argumentList.AddExtensionObject(Resources.Strings.CPlusExportBR_XSLT_ExtensionObject, estatica);

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;
                settings.Encoding = System.Text.Encoding.UTF32;

                XmlWriter writer = XmlWriter.Create(resultPath, transform.OutputSettings);
                transform.Transform(fileresult, argumentList, writer);
                writer.Close();

                correct = true;
            }
            catch
            {
                correct = false;
            }

            return correct;
        }

        #endregion
        #region Exchange file Management

        #region getData_Methods
        /// <summary>
        /// Obtiene el directorio del ensamblado en ejecución
        /// </summary>
        internal static string GetAssemblyDirectory()
        {
            //carpeta donde esta este exe
            return Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        }

        #endregion
        #endregion
        #endregion
    }
}
