/*
 * Reads taxpayers, their fiscal activities per year and their third parties from the external
 * application's .mdb database into an ImportDataFiscal set.
 * ObtenerListadoSujPasivosEjerciciosActividades fills Empresa and EjercicioActividad.
 * FiltrarImporData deletes the rows the user did not select. ObtenerDatosImportacion stamps the
 * software GUID and adds third parties for each company still in Empresa, so after filtering only
 * the kept companies get them. Every query goes through the static ExecuteQuery, which opens a
 * connection per call, logs failures and reports them as false instead of throwing.
 */
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Elredor.DTS.Alritra
{
    /// <summary>
    /// ExecuteQuery is static and logs through its own new AsyncInvoker, not through this instance.
    /// </summary>
    class AlritraImportBR : AsyncInvoker
    {

        /// <summary>
        /// Carga los sujetos pasivos y sus actividades por ejercicio en los datos de importación
        /// </summary>
        /// <param name="alritraAppPath"></param>
        /// <param name="importedData"></param>
        /// <returns></returns>
        internal bool ObtenerListadoSujPasivosEjerciciosActividades(string alritraAppPath,
                                                             ImportDataFiscal importedData)
        {
            // An empty id list adds no filter, so every taxpayer that passes the leaving-date
            // condition is loaded.
            return ObtenerListadoSujPasivosEjerciciosActividades(new List<string>(), alritraAppPath, importedData);
        }
        private bool ObtenerListadoSujPasivosEjerciciosActividades(List<string> idsSujPasivo, string alritraAppPath, ImportDataFiscal importedData)
        {
            bool salida = true;

            // Activities are read only when the taxpayer query succeeds. They are read for every
            // row then in importedData.Empresa, not only for the newly added ones.
            salida = ObtenerDatosSujetosPasivos(idsSujPasivo, alritraAppPath, importedData.Empresa);

            if (salida)
            {
                DataTable dt_ej_act;
                ImportDataFiscal.EjercicioActividadDataTable ej_act_table;

                int TipoActividad, RegimenIRPF, RegimenIVA;
                int CodActividad, RamoActividad;
                bool parse_salida;
                ImportDataFiscal.EjercicioActividadRow ej_act_row;

                foreach (ImportDataFiscal.EmpresaRow sujetoPasivo
                                    in importedData.Empresa)
                {
                    dt_ej_act = ObtenerActividades(sujetoPasivo.Id, alritraAppPath);
                    ej_act_table = importedData.EjercicioActividad;

                    foreach (DataRow act in dt_ej_act.Rows)
                    {

                        // A non-numeric or empty value leaves the regime and type fields at 0,
                        // because a failed TryParse sets its out value to 0.
                        TipoActividad = 0;
                        int.TryParse(act["TipoActividad"].ToString(), out TipoActividad);
                        RegimenIRPF = 0;
                        int.TryParse(act["RegimenIRPF"].ToString(), out RegimenIRPF);
                        RegimenIVA = 0;
                        int.TryParse(act["RegimenIVA"].ToString(), out RegimenIVA);

                        // A row is kept only if CodActividad and RamoActividad both parse; &&
                        // skips the second parse once the first fails. The query returns
                        // RamoActividad as the constant 0, so Dat_ID decides in practice.
                        CodActividad = 0;
                        parse_salida = true;
                        parse_salida = int.TryParse(act["CodActividad"].ToString(), out CodActividad);
                        RamoActividad = 0;
                        parse_salida = parse_salida && int.TryParse(act["RamoActividad"].ToString(), out RamoActividad);

                        if (parse_salida)
                        {
                            ej_act_row = ej_act_table.NewEjercicioActividadRow();

                            // The year is kept as text, e.g. 2015. FiltrarImporData concatenates
                            // it with CodActividad and Company_Id to identify a selected activity.
                            ej_act_row.Anyo = act["Dat_Ejercicio"].ToString();
                            // Ties the activity to its taxpayer through Company_Id.
                            ej_act_row.Company_Id = sujetoPasivo.Company_Id;
                            ej_act_row.CodActividad = CodActividad;
                            ej_act_row.TipoActividad = string.IsNullOrEmpty(act["TipoActividad"].ToString()) ? 0 : TipoActividad;
                            ej_act_row.RamoActividad = RamoActividad;
                            ej_act_row.RegimenIRPF = string.IsNullOrEmpty(act["RegimenIRPF"].ToString()) ? 0 : RegimenIRPF;
                            ej_act_row.RegimenIVA = string.IsNullOrEmpty(act["RegimenIVA"].ToString()) ? 0 : RegimenIVA;
                            ej_act_row.DescripcionActividad = act["DescripAct"].ToString();

                            ej_act_table.AddEjercicioActividadRow(ej_act_row);
                        }

                    }
                }
            }

            return salida;
        }

        /// <summary>
        /// Carga todos los SujetoPasivo de la BD ALRITRA en el DataTable suministrado
        /// </summary>
        /// <param name="sujetosPasivoData"></param>
        /// <returns></returns>
        private bool ObtenerDatosSujetosPasivos(List<string> idSujPasivo, string alritraAppPath, ImportDataFiscal.EmpresaDataTable sujetosPasivoData)
        {
            // Builds one SELECT over ISSUJETOS, with the province joined in and the instance GUID
            // and NavegaDoc-format folder added as constant columns on every row. Nombre is the
            // legal name when Suj_Persona is 'J'; otherwise it is surname1, surname2 and name,
            // with nulls as empty. Only taxpayers with no leaving date, or leaving on or after 1
            // Jan 2011, are read. Both constants are quote-escaped before being placed inside
            // literals.
            bool salida = true;
            string where_filter = string.Empty;

            string alritraAppPathNavegaDocFormat = DTS_Utils.Utils.TransformPhisicalFolderPathToNavegadocFolderPath(alritraAppPath);

            string querySujPasivos = string.Format(@"SELECT Suj_ID as ID, Suj_Codigo as Codigo, Suj_GUID as GuidEmpresa, Suj_Nif as NIF, 
                                                      iif( Suj_Persona = 'J', Suj_RazonSocial, iif(Suj_Apellido1 is null, '', Suj_Apellido1) + ' ' + iif (Suj_Apellido2 is null, '', Suj_Apellido2) + ' ' + iif(Suj_Nombre is null, '', Suj_Nombre)) as Nombre,  
                                                      Suj_CallePlaza + ' ' + Suj_Direccion + ' ' + Suj_Numero + ' ' + Suj_Escalera + ' ' + Suj_Piso + ' ' + Suj_Puerta as Direccion, 
                                                      Suj_CodigoPostal as CodPostal, Suj_Municipio as PoblCacion, ISPROVINCIAS.Pro_Tipo as Provincia, '{0}' as Guid_InstanceSWG, '{1}' as PATHINSWG
                                               FROM ISSUJETOS
                                               LEFT JOIN ISPROVINCIAS ON ISSUJETOS.Suj_Pro_ID = ISPROVINCIAS.Pro_ID
                                               WHERE (ISSUJETOS.Suj_FechaBaja Is Null OR ISSUJETOS.Suj_FechaBaja >= #01/01/2011#)"
                , EscaparComillas(AlritraCommon.getGUIDInstanceSWG(alritraAppPath)), EscaparComillas(alritraAppPathNavegaDocFormat));

            // Each id adds an OR term, e.g. ids 3 and 7 give Suj_ID = '3' OR Suj_ID = '7'. With
            // the empty list from the internal overload, the loop adds nothing and no AND clause
            // is appended.
            foreach (string id_suj in idSujPasivo)
            {
                if (!string.IsNullOrEmpty(where_filter))
                {
                    where_filter += " OR ";
                }

                where_filter += string.Format(" Suj_ID = '{0}' ", EscaparComillas(id_suj));
            }

            if (!string.IsNullOrEmpty(where_filter))
            {
                querySujPasivos += " AND " + where_filter;
            }

            // Rows go straight into the typed Empresa table passed in, so the query's aliases are
            // what fill its columns.
            salida = ExecuteQuery(querySujPasivos, alritraAppPath, sujetosPasivoData);

            return salida;
        }

        /// <summary>
        /// Obtiene las actividades del Sujeto pasivo desde el ejercicio 2011 en adelante
        /// </summary>
        /// <param name="idSujetoPasivo"></param>
        /// <param name="alritraAppPath"></param>
        /// <returns></returns>
        private DataTable ObtenerActividades(int idSujetoPasivo, string alritraAppPath)
        {
            // Returns the activities of one taxpayer with Dat_Ejercicio at or above the literal
            // '2011'. The int id is inlined with no quotes, so it needs no escaping. The column
            // aliases match the names read by the caller's parse loop.
            DataTable resultMedioPago = new DataTable();

            string queryEjercicioActividad = string.Format(@"SELECT SUJ.Suj_Codigo, DF.Dat_ID as CodActividad, DF.Dat_Adm_ID as TipoActividad, 0 as RamoActividad, 
                                                    Dat_TipoIRPF as RegimenIRPF, Dat_TipoIVA as RegimenIVA, Dat_Ejercicio, DF.Dat_DescripAct as DescripAct
                                                        FROM (IFDATOSFISCALES DF
                                                        LEFT JOIN ISSUJETOS SUJ ON DF.Dat_Suj_ID = SUJ.Suj_ID) 
                                                        WHERE DF.Dat_Suj_ID = {0} AND DF.Dat_Ejercicio >= '2011'"
                , idSujetoPasivo.ToString());


            ExecuteQuery(queryEjercicioActividad, alritraAppPath, resultMedioPago);

            return resultMedioPago;
        }

        /// <summary>
        /// Stamps the software GUID, then loads all of IFCLIPRO once per company. The third-party
        /// query has no company filter, so with two companies each third party is added twice, once
        /// under each Company_Id. Always returns true.
        /// </summary>
        internal bool ObtenerDatosImportacion(string alritraAppPath, ImportDataFiscal importedData)
        {
            ObtenerDatosSoftware(importedData);

            foreach (ImportDataFiscal.EmpresaRow empresa in importedData.Empresa)
            {
                ObtenerTerceros(alritraAppPath, empresa, importedData);
            }
            return true;
        }




        /// <summary>
        /// Keeps a single SoftwareFiscal row: it is created when the table is empty, otherwise row
        /// 0 is reused, and GUIDSoftware is overwritten either way.
        /// </summary>
        internal bool ObtenerDatosSoftware(ImportDataFiscal importedData)
        {
            ImportDataFiscal.SoftwareFiscalRow softdata;

            if (importedData.SoftwareFiscal.Rows.Count == 0)
            {
                softdata = importedData.SoftwareFiscal.NewSoftwareFiscalRow();
                importedData.SoftwareFiscal.AddSoftwareFiscalRow(softdata);
            }
            else
            {
                softdata = importedData.SoftwareFiscal[0];
            }
            softdata.GUIDSoftware = FiscalEnums.GUID_ALRITRA;

            return true;
        }

        private bool ObtenerTerceros(string alritraAppPath, ImportDataFiscal.EmpresaRow empresa, ImportDataFiscal importedData)
        {
            // Nombre is given name plus surnames when Cli_NombreoRazon is 'N', otherwise the legal
            // name, with null name parts treated as empty.
            string queryTerceros = @"SELECT Cli_GUID as GUID_Tercero, 
                                           iif (Cli_NombreoRazon = 'N', iif(Cli_Nombre is null, '', Cli_Nombre )+ ' ' + iif (Cli_Apellido1 is null, '',Cli_Apellido1) + ' ' + iif(Cli_Apellido2 is null, '',Cli_Apellido2) , Cli_Razonsocial) as Nombre, 
                                           Cli_CIF as NIF, Cli_Direccion, Cli_CodigoPostal as CodPostal, Cli_Municipio as Poblacion,
                                           Cli_Telefono1 as Telefono1, '' as TipoGasto, '' as UsarRecargoQuivalencia, Cli_Cliente, Cli_Proveedor, Cli_Perceptor
                                           FROM IFCLIPRO";

            DataTable tercerosTable = new DataTable();
            ExecuteQuery(queryTerceros, alritraAppPath, tercerosTable);

            foreach (DataRow tercero in tercerosTable.Rows)
            {
                // A party flagged as both client and supplier is imported in both roles. A
                // party with neither flag falls through to perceptor.
                if (Convert.ToBoolean(tercero["Cli_Cliente"]))
                {
                    // The value is read as CODPOSTAL although the query alias is CodPostal;
                    // DataTable column lookup by name falls back to a case-insensitive match, so
                    // it resolves.
                    AddTerceroComoCliente(importedData, empresa.Company_Id, tercero["Nombre"].ToString(), tercero["NIF"].ToString(), tercero["CODPOSTAL"].ToString(), tercero["Poblacion"].ToString(), tercero["Telefono1"].ToString(), false, 0, tercero["GUID_Tercero"].ToString());
                }
                if (Convert.ToBoolean(tercero["Cli_Proveedor"]))
                {
                    AddTerceroComoProveedor(importedData, empresa.Company_Id, tercero["Nombre"].ToString(), tercero["NIF"].ToString(), tercero["CODPOSTAL"].ToString(), tercero["Poblacion"].ToString(), tercero["Telefono1"].ToString(), false, 0, tercero["GUID_Tercero"].ToString());
                }
                else if (!Convert.ToBoolean(tercero["Cli_Cliente"]))
                {
                    AddTerceroComoPerceptor(importedData, empresa.Company_Id, tercero["Nombre"].ToString(), tercero["NIF"].ToString(), tercero["CODPOSTAL"].ToString(), tercero["Poblacion"].ToString(), tercero["Telefono1"].ToString(), false, 0, tercero["GUID_Tercero"].ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Skips third parties whose NIF is empty or whitespace, and returns true either way.
        /// Otherwise it gets or creates the Tercero row for that NIF and company, sets ESCLIENTE
        /// and clears ESTITULAR, and ensures one DatosVentas row per NIF and company. A party first
        /// added as supplier shares the same Tercero row and keeps ESPROVEEDOR.
        /// </summary>
        private bool AddTerceroComoCliente(ImportDataFiscal importedData, int company_id, string nombre, string nif, string cod_postal, string poblacion, string telefono, bool usa_recargo, int tipo_ingreso, string GUIDTercero)
        {
            if (!string.IsNullOrEmpty(nif.Trim()))
            {
                ImportDataFiscal.TerceroRow tercero = AddTercero(importedData, company_id, nombre, nif, cod_postal, poblacion, telefono, usa_recargo, GUIDTercero);
                tercero.ESCLIENTE = true;
                tercero.ESTITULAR = false;

                ImportDataFiscal.DatosVentasDataTable tablaVentas = importedData.DatosVentas;
                // Example filter: NIF = 'B12' AND Company_Id ='5', with the NIF quote-escaped and
                // the company id written as a quoted literal.
                DataRow[] result = tablaVentas.Select(string.Format("{0} = '{1}' AND {2} ='{3}' ", tablaVentas.NIFColumn.ColumnName, EscaparComillas(nif),
                                                                                tablaVentas.Company_IdColumn.ColumnName, company_id));
                ImportDataFiscal.DatosVentasRow row = null;
                if (result.Length > 0)
                {
                    row = (result[0] as ImportDataFiscal.DatosVentasRow);
                }
                else
                {
                    row = tablaVentas.NewDatosVentasRow();
                    row.Company_Id = company_id;
                    row.NIF = nif;

                    if (tipo_ingreso > 0)
                    {
                        row.TipoIngreso = tipo_ingreso;
                    }
                    else
                    {
                        row.SetTipoIngresoNull();
                    }

                    tablaVentas.AddDatosVentasRow(row);
                }

                // Runs for found and new rows alike, so the row keeps the tipo_ingreso passed by
                // the most recent call.
                row.TipoIngreso = tipo_ingreso;
            }
            return true;
        }
        /// <summary>
        /// Mirrors AddTerceroComoCliente for DatosCompras and TipoGasto, setting ESPROVEEDOR
        /// instead of ESCLIENTE.
        /// </summary>
        private bool AddTerceroComoProveedor(ImportDataFiscal importedData, int company_id, string nombre, string nif, string cod_postal, string poblacion,
                                         string telefono, bool usa_recargo, int tipo_gasto, string GUIDTercero)
        {
            if (!string.IsNullOrEmpty(nif.Trim()))
            {
                ImportDataFiscal.TerceroRow tercero = AddTercero(importedData, company_id, nombre, nif, cod_postal, poblacion, telefono, usa_recargo, GUIDTercero);
                tercero.ESPROVEEDOR = true;
                tercero.ESTITULAR = false;

                ImportDataFiscal.DatosComprasDataTable tablaCompras = importedData.DatosCompras;
                DataRow[] result = tablaCompras.Select(string.Format("{0} = '{1}' AND {2} ='{3}' ", tablaCompras.NIFColumn.ColumnName, EscaparComillas(nif),
                                                                                tablaCompras.Company_IdColumn.ColumnName, company_id));
                ImportDataFiscal.DatosComprasRow row = null;
                if (result.Length > 0)
                {
                    row = (result[0] as ImportDataFiscal.DatosComprasRow);
                }
                else
                {
                    row = tablaCompras.NewDatosComprasRow();
                    row.Company_Id = company_id;
                    row.NIF = nif;

                    if (tipo_gasto > 0)
                    {
                        row.TipoGasto = tipo_gasto;
                    }
                    else
                    {
                        row.SetTipoGastoNull();
                    }

                    tablaCompras.AddDatosComprasRow(row);
                }

                row.TipoGasto = tipo_gasto;
            }
            return true;
        }
        /// <summary>
        /// Perceptors are stored the same way as clients: ESCLIENTE is set and a DatosVentas row is
        /// created.
        /// </summary>
        private bool AddTerceroComoPerceptor(ImportDataFiscal importedData, int company_id, string nombre, string nif, string cod_postal, string poblacion,
                                         string telefono, bool usa_recargo, int tipo_ingreso, string GUIDTercero)
        {
            return AddTerceroComoCliente(importedData, company_id, nombre, nif, cod_postal, poblacion, telefono, usa_recargo, tipo_ingreso, GUIDTercero);
        }
        /// <summary>
        /// Returns the existing Tercero row with the same NIF and company, or a new row filled from
        /// the arguments. A found row keeps its first name, postcode, phone and GUID. Returns null
        /// for a blank NIF, which both callers exclude before calling.
        /// </summary>
        private ImportDataFiscal.TerceroRow AddTercero(ImportDataFiscal importedData,
                                                       int company_id,
                                                       string nombre,
                                                       string nif,
                                                       string cod_postal,
                                                       string poblacion,
                                                       string telefono,
                                                       bool usa_recargo,
                                                       string GUIDTercero)
        {
            ImportDataFiscal.TerceroRow tercero = null;

            if (!string.IsNullOrEmpty(nif.Trim()))
            {
                //----Comprobar si existe el tercero. La comprobación se hace por el nif.
                DataRow[] terceroNif = importedData.Tercero.Select(string.Format("NIF = '{0}' AND Company_Id = '{1}'", EscaparComillas(nif), company_id));

                if (terceroNif.Length > 0)
                {
                    tercero = terceroNif[0] as ImportDataFiscal.TerceroRow;
                }
                else
                {
                    //-- creamos la entrada para el tercero
                    tercero = importedData.Tercero.NewTerceroRow();

                    tercero.Company_Id = company_id;
                    tercero.GUIDTERCERO = GUIDTercero;
                    tercero.NIF = nif;
                    tercero.NOMBRE = nombre;
                    tercero.CODPOSTAL = cod_postal;
                    tercero.POBLACION = poblacion;
                    tercero.TELEFONO_1 = telefono;
                    tercero.USARECARGOEQUIVALENCIA = usa_recargo;

                    importedData.Tercero.AddTerceroRow(tercero);
                }
            }
            return tercero;
        }

        /// <summary>
        /// Deletes the Empresa rows whose CODIGO is not among the selected companies, and the
        /// EjercicioActividad rows whose year-activity-company key is not among the selected
        /// activities. If nothing of one kind is selected, that table is left whole instead of
        /// cleared. Rows of other types in the list are ignored. Always returns true.
        /// </summary>
        internal bool FiltrarImporData(ImportDataFiscal import_data, List<DataRow> selected_items)
        {
            string empresa_selected = string.Empty;
            string ejAct_selected = string.Empty;
            foreach (DataRow selectedItem in selected_items)
            {
                ImportDataFiscal.EjercicioActividadRow ej_act = selectedItem as ImportDataFiscal.EjercicioActividadRow;
                ImportDataFiscal.EmpresaRow empr = selectedItem as ImportDataFiscal.EmpresaRow;

                if (empr != null)
                {
                    if (!string.IsNullOrEmpty(empresa_selected))
                    {
                        empresa_selected += ", ";
                    }
                    // Example: codes 001 and 0'2 build '001', '0''2' for the NOT IN list.
                    empresa_selected += string.Format("'{0}'", EscaparComillas(empr.Codigo));
                }
                else if (ej_act != null)
                {
                    if (!string.IsNullOrEmpty(ejAct_selected))
                    {
                        ejAct_selected += ", ";
                    }
                    // The key is string concatenation: Anyo 2015, CodActividad 12 and Company_Id 3
                    // give '2015123'. The Select expression below builds the same concatenation
                    // from each row's columns.
                    ejAct_selected += string.Format("'{0}'", EscaparComillas(ej_act.Anyo + ej_act.CodActividad + ej_act.Company_Id));
                }
            }

            if (!string.IsNullOrEmpty(empresa_selected))
            {
                DataRow[] items_to_delete = import_data.Empresa.Select(string.Format("CODIGO NOT IN ({0})", empresa_selected));
                foreach (DataRow item in items_to_delete)
                {
                    // Delete marks a loaded row as deleted; AcceptChanges then removes it, so
                    // ObtenerDatosImportacion no longer iterates it.
                    item.Delete();
                }
                import_data.Empresa.AcceptChanges();
            }

            if (!string.IsNullOrEmpty(ejAct_selected))
            {
                DataRow[] items_to_delete = import_data.EjercicioActividad.Select(string.Format("(Anyo + CodActividad + Company_Id) NOT IN ({0})", ejAct_selected));
                foreach (DataRow item in items_to_delete)
                {
                    item.Delete();
                }
                import_data.EjercicioActividad.AcceptChanges();
            }

            return true;
        }

        /// <summary>
        /// Doubles single quotes so values placed in quoted SQL or DataTable literals stay inside
        /// them, e.g. O'Neil becomes O''Neil. Null passes through as null.
        /// </summary>
        private static string EscaparComillas(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Each call connects to the master .mdb in alritraAppPath, fills result, and returns the
        /// query's success flag. Any exception while connecting or querying is caught and turned
        /// into false. On false, the exception (if any), the query text and the folder are logged.
        /// disconnectDataBase is called on the success path; Dispose is called in both cases.
        /// </summary>
        internal static bool ExecuteQuery(string query, string alritraAppPath, DataTable result)
        {
            AsyncInvoker invoker = new AsyncInvoker();

            bool salida = false;
            Exception exception_thrown = null;
            Elredor.Neutral_BBDD.Neutral_BBDD bbdd = new Elredor.Neutral_BBDD.Neutral_BBDD();
            try
            {

                Elredor.Neutral_BBDD.Estructuras.ParametrosConexion parametros_conexion = AlritraCommon.GetBBDDConection(alritraAppPath);

                bbdd.connectDataBase(parametros_conexion);

                salida = bbdd.consulta(query, result);
            }
            catch (Exception ex)
            {
                exception_thrown = ex;
                salida = false;
            }

            if (!salida)
            {
                if (exception_thrown != null)
                {
                    invoker.WriteLog(exception_thrown);
                }
                invoker.WriteLog(query);
                invoker.WriteLog(alritraAppPath);
            }
            else
            {
                bbdd.disconnectDataBase();
            }
            bbdd.Dispose();
            return salida;
        }

    }
}
