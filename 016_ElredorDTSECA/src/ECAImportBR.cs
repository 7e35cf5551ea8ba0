/*
 * Reads companies, fiscal years, activities and third parties from the Access databases of an ECA
 * installation into an ImportDataFiscal dataset. The listing step fills Empresa from the master
 * database and takes the years from the company database file names. It reads the activities from
 * each company database and writes one EjercicioActividad row per year and activity.
 * FiltrarImporData then cuts both tables down to the rows the user picked. ObtenerDatosImportacion
 * walks the remaining Empresa rows, stamps the software GUID and loads suppliers and customers
 * into Tercero, DatosCompras and DatosVentas. Every database read goes through ExecuteQuery, which
 * opens and closes its own connection per call.
 */
using Elredor.NavegaDoc.Data;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Elredor.DTS.ECA
{
    /// <summary>
    /// The base AsyncInvoker supplies WriteLog, which ExecuteQuery uses to record failing queries.
    /// </summary>
    class ECAImportBR : NavegaDoc.Utils.AsyncInvoker
    {
        /// <summary>
        /// Carga la lista de empresas y ejercicios del ECA para que sea seleccionados para importar
        /// </summary>
        /// <param name="eca_app_path"></param>
        /// <param name="import_data"></param>
        /// <returns></returns>
        internal bool ObtenerListadoEmpresasEjerciciosActividades(string eca_app_path, ImportDataFiscal import_data)
        {
            // An empty code list adds no WHERE filter, so every company in the master database is
            // listed.
            return this.ObtenerListadoEmpresasEjerciciosActividades(new List<string>(), eca_app_path, import_data);
        }
        /// <summary>
        /// Filtra por los elementos seleccionados para importar
        /// </summary>
        /// <param name="import_data"></param>
        /// <param name="selected_items"></param>
        /// <returns></returns>
        internal bool FiltrarImporData(ImportDataFiscal import_data, List<DataRow> selected_items)
        {
            // Two comma-separated lists of quoted keys are built from the selection; rows of any
            // other type in selected_items are ignored.
            string codigos_empresa_validos = string.Empty;
            string codigos_EjercicioActividad_validos = string.Empty;

            foreach (DataRow selected_item in selected_items)
            {
                ImportDataFiscal.EjercicioActividadRow ejercicio_actividad_row = selected_item as ImportDataFiscal.EjercicioActividadRow;
                ImportDataFiscal.EmpresaRow empresa_row = selected_item as ImportDataFiscal.EmpresaRow;
                if (empresa_row != null)
                {
                    if (!string.IsNullOrEmpty(codigos_empresa_validos))
                    {
                        codigos_empresa_validos += ", ";
                    }
                    // Company codes are quoted as they are, so the list reads like '01', '02'
                    // inside the IN clause.
                    codigos_empresa_validos += string.Format("'{0}'", empresa_row.Codigo);
                }
                else if (ejercicio_actividad_row != null)
                {
                    if (!string.IsNullOrEmpty(codigos_EjercicioActividad_validos))
                    {
                        codigos_EjercicioActividad_validos += ", ";
                    }
                    // The key joins year, activity code and company id as text: Anyo "2021",
                    // CodActividad 3 and Company_Id 7 give '202137'. The filter below compares it
                    // against the same three columns combined.
                    codigos_EjercicioActividad_validos += string.Format("'{0}'", ejercicio_actividad_row.Anyo + ejercicio_actividad_row.CodActividad + ejercicio_actividad_row.Company_Id);
                }
            }
            // An empty list leaves its table untouched. Choosing only years and activities keeps
            // every company, and choosing only companies keeps every year and activity row.
            if (!string.IsNullOrEmpty(codigos_empresa_validos))
            {
                DataRow[] rows_to_delete = import_data.Empresa.Select(string.Format("CODIGO NOT IN ({0})", codigos_empresa_validos));
                foreach (DataRow row_to_delete in rows_to_delete)
                {
                    row_to_delete.Delete();
                }
                // AcceptChanges removes the deleted rows from the table. Otherwise they would stay
                // in the Deleted state, and reading their fields while iterating Empresa later
                // would throw.
                import_data.Empresa.AcceptChanges();
            }
            if (!string.IsNullOrEmpty(codigos_EjercicioActividad_validos))
            {
                DataRow[] rows_to_delete = import_data.EjercicioActividad.Select(string.Format("(Anyo + CodActividad + Company_Id) NOT IN ({0})", codigos_EjercicioActividad_validos));
                foreach (DataRow row_to_delete in rows_to_delete)
                {
                    row_to_delete.Delete();
                }
                import_data.EjercicioActividad.AcceptChanges();
            }
            // Always returns true; a non-empty list that matches nothing deletes every row of that
            // table.
            return true;
        }
        /// <summary>
        /// Obtiene datos comunes necesarios para la importacion de fachas
        /// </summary>
        /// <param name="import_data"></param>
        /// <returns></returns>
        internal bool ObtenerDatosSoftware(ImportDataFiscal import_data)
        {
            ImportDataFiscal.SoftwareFiscalRow software_fiscal_row = null;
            // Only one SoftwareFiscal row is kept: the first existing one is reused, otherwise one
            // is created, so repeated calls add no rows.
            if (import_data.SoftwareFiscal.Rows.Count == 0)
            {
                software_fiscal_row = import_data.SoftwareFiscal.NewSoftwareFiscalRow();
                import_data.SoftwareFiscal.AddSoftwareFiscalRow(software_fiscal_row);
            }
            else
            {
                software_fiscal_row = import_data.SoftwareFiscal[0];
            }

            // The row is tagged as coming from ECA through the shared GUID constant.
            software_fiscal_row.GUIDSoftware = NavegaDoc.Data.FiscalEnums.GUID_ECA;

            return true;
        }
        /// <summary>
        /// Obtiene datos de importacion para la importacion de facturas
        /// </summary>
        /// <param name="eca_app_path"></param>
        /// <param name="import_data"></param>
        /// <returns></returns>
        internal bool ObtenerDatosImportacion(string eca_app_path, ImportDataFiscal import_data)
        {
            // Software data is set once, then third parties are loaded per company. Only companies
            // present in Empresa are read, so Empresa has to be filled beforehand, otherwise no
            // third parties are loaded.
            this.ObtenerDatosSoftware(import_data);
            foreach (ImportDataFiscal.EmpresaRow empresa in import_data.Empresa)
            {
                this.ObtenerTerceros(eca_app_path, empresa, import_data);
            }
            return true;
        }
        /// <summary>
        /// Obtiene la relación de terceros de la empresa desde el ECA y añade los terceros como clientes y proveedores
        /// </summary>
        /// <param name="eca_app_path"></param>
        /// <param name="empresa"></param>
        /// <param name="import_data"></param>
        /// <returns></returns>
        private bool ObtenerTerceros(string eca_app_path, ImportDataFiscal.EmpresaRow empresa, ImportDataFiscal import_data)
        {
            #region Proveedores

            // ECA columns are positional (Campo1, Campo7, ...) and are aliased to the names read
            // in the loop below.
            string query_proveedores = @"SELECT Campo1 as Nombre, Campo7 as NIF, 
                                                      Campo2 as Direccion_1, Campo3 as CODPOSTAL,
                                                      Campo4 as Poblacion, Campo5 as Telefono1,
                                                      Campo8 as TipoGasto,
                                                      Campo9 as USARECARGOQUIVALENCIA 
                                                   FROM MPROVEEDORES";

            DataTable proveedores_result = new DataTable();
            // The company code selects E{code}GE.MDB. The return value is ignored, so a missing or
            // failing database leaves the table empty and adds no suppliers.
            ExecuteQuery(query_proveedores, empresa.Codigo, eca_app_path, proveedores_result);

            foreach (DataRow row in proveedores_result.Rows)
            {
                bool usa_recargo_equivalencia = false;
                // DBNull and empty text give false, "0" gives false, and any other value such as
                // "1" or "-1" gives true.
                string str_usa_recargo = row["USARECARGOQUIVALENCIA"].ToString();
                if (!string.IsNullOrEmpty(str_usa_recargo))
                {
                    usa_recargo_equivalencia = str_usa_recargo == "0" ? false : true;
                }

                // The expense code is trimmed before mapping, so "04 " still maps to 1.
                int tipo_gasto_navegadoc = this.ObtenerTipoGastoNavegaDoc(row["TipoGasto"].ToString().Trim());
                this.AñadirTerceroComoProveedor(import_data, empresa.Company_Id, row["Nombre"].ToString(), row["NIF"].ToString(), row["CODPOSTAL"].ToString(),
                                row["Poblacion"].ToString(), row["Telefono1"].ToString(), usa_recargo_equivalencia, tipo_gasto_navegadoc);
            }
            #endregion

            #region Clientes

            // Same column layout as suppliers, with Campo8 read as the income type instead of the
            // expense type.
            string query_clientes = @"SELECT Campo1 as Nombre, Campo7 as NIF, 
                                                      Campo2 as Direccion_1, Campo3 as CODPOSTAL,
                                                      Campo4 as Poblacion, Campo5 as Telefono1,
                                                      Campo8 as TipoIngreso,
                                                      Campo9 as USARECARGOQUIVALENCIA 
                                                   FROM MCLIENTES";
            DataTable clientes_result = new DataTable();
            ExecuteQuery(query_clientes, empresa.Codigo, eca_app_path, clientes_result);

            foreach (DataRow row in clientes_result.Rows)
            {
                bool usa_recargo_equivalencia = false;
                string str_usa_recargo = row["USARECARGOQUIVALENCIA"].ToString();
                if (!string.IsNullOrEmpty(str_usa_recargo))
                {
                    usa_recargo_equivalencia = str_usa_recargo == "0" ? false : true;
                }

                int tipo_ingreso_navegadoc = this.ObtenerTipoIngresoNavegaDoc(row["TipoIngreso"].ToString().Trim());
                this.AñadirTerceroComoCliente(import_data, empresa.Company_Id, row["Nombre"].ToString(), row["NIF"].ToString(), row["CODPOSTAL"].ToString(),
                                row["Poblacion"].ToString(), row["Telefono1"].ToString(), usa_recargo_equivalencia, tipo_ingreso_navegadoc);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Maps ECA income codes to the NavegaDoc income type: "01" gives 0, "02" gives 1 and "04"
        /// gives 2. Empty or unlisted codes such as "03" default to 1.
        /// </summary>
        private int ObtenerTipoIngresoNavegaDoc(string str_tipo_ingreso)
        {
            int tipo_ingreso = 1; //Nacional by default
            if (!string.IsNullOrEmpty(str_tipo_ingreso))
            {
                switch (str_tipo_ingreso)
                {
                    case "01":
                        tipo_ingreso = 0;//Exportación
                        break;
                    case "02":
                        tipo_ingreso = 1;//Nacional
                        break;
                    case "04":
                        tipo_ingreso = 2;//Intracomunitario
                        break;
                }
            }

            return tipo_ingreso;
        }

        /// <summary>
        /// Maps ECA expense codes to values 0 to 11. Unlisted codes such as "02", "03" or "11", and
        /// empty text, give -1.
        /// </summary>
        private int ObtenerTipoGastoNavegaDoc(string str_tipo_gasto)
        {
            int tipo_gasto = -1;//null
            if (!string.IsNullOrEmpty(str_tipo_gasto))
            {
                switch (str_tipo_gasto)
                {
                    case "01":
                        tipo_gasto = 0;//ARRENDAMIENTOS 
                        break;
                    case "04":
                        tipo_gasto = 1;//COMPRAS
                        break;

                    case "05":
                        tipo_gasto = 2;//SERVICIOS
                        break;
                    case "06":
                        tipo_gasto = 3;//PROFESIONALES
                        break;
                    case "07":
                        tipo_gasto = 4;//SUMINISTROS
                        break;
                    case "08":
                        tipo_gasto = 5;//MANTENIMIENTOS
                        break;
                    case "09":
                        tipo_gasto = 6;//SEGUROS
                        break;
                    case "10":
                        tipo_gasto = 7;//COMISIONES
                        break;
                    case "12":
                        tipo_gasto = 8;//AMORT. INMOVILIZADO
                        break;
                    case "13":
                        tipo_gasto = 9;//OTROS
                        break;
                    case "14":
                        tipo_gasto = 10;//INGRESOS A CUENTA
                        break;
                    case "15":
                        tipo_gasto = 11;//SUMINISTROS CON VENCIMIENTOS INTERB
                        break;
                }
            }

            return tipo_gasto;
        }
        /// <summary>
        /// Adds or reuses the third party, marks it as customer and keeps one DatosVentas row per
        /// NIF and company. A blank NIF skips everything, so customers without a NIF are not
        /// imported.
        /// </summary>
        private bool AñadirTerceroComoCliente(ImportDataFiscal import_data, int company_id, string nombre, string nif, string cod_postal, string poblacion, string telefono,
                                            bool usa_recargo, int tipo_ingreso)
        {
            if (!string.IsNullOrEmpty(nif.Trim()))
            {
                ImportDataFiscal.TerceroRow tercero_row = this.AñadirTercero(import_data, company_id, nombre, nif, cod_postal, poblacion, telefono, usa_recargo);
                // A party already added as supplier keeps ESPROVEEDOR and also gains ESCLIENTE,
                // because AñadirTercero returns the same row for the same NIF and company.
                tercero_row.ESCLIENTE = true;
                tercero_row.ESTITULAR = false;

                ImportDataFiscal.DatosVentasDataTable datos_ventas_table = import_data.DatosVentas;
                // Single quotes in the NIF are doubled so the DataTable filter literal stays well
                // formed; the NIF is matched untrimmed.
                DataRow[] matches_datos_ventas = datos_ventas_table.Select(String.Format("{0} = '{1}' AND {2} ='{3}' ", datos_ventas_table.NIFColumn.ColumnName, nif.Replace("'", "''"), datos_ventas_table.Company_IdColumn.ColumnName, company_id));

                ImportDataFiscal.DatosVentasRow datos_ventas_row = null;
                if (matches_datos_ventas.Length > 0)
                {
                    datos_ventas_row = matches_datos_ventas[0] as ImportDataFiscal.DatosVentasRow;
                }
                else
                {
                    datos_ventas_row = datos_ventas_table.NewDatosVentasRow();
                    datos_ventas_row.Company_Id = company_id;
                    datos_ventas_row.NIF = nif;
                    if (tipo_ingreso > 0)
                    {
                        datos_ventas_row.TipoIngreso = tipo_ingreso;
                    }
                    else
                    {
                        datos_ventas_row.SetTipoIngresoNull();
                    }
                    datos_ventas_table.AddDatosVentasRow(datos_ventas_row);
                }
                datos_ventas_row.TipoIngreso = tipo_ingreso;
            }

            return true;
        }
        /// <summary>
        /// Supplier counterpart of AñadirTerceroComoCliente: marks the third party as supplier and
        /// keeps one DatosCompras row per NIF and company, skipping blank NIFs.
        /// </summary>
        private bool AñadirTerceroComoProveedor(ImportDataFiscal import_data, int company_id, string nombre, string nif, string cod_postal, string poblacion, string telefono, bool usa_recargo
                                                , int tipo_gasto)
        {
            if (!string.IsNullOrEmpty(nif.Trim()))
            {
                ImportDataFiscal.TerceroRow tercero_row = this.AñadirTercero(import_data, company_id, nombre, nif, cod_postal, poblacion, telefono, usa_recargo);
                tercero_row.ESPROVEEDOR = true;
                tercero_row.ESTITULAR = false;

                ImportDataFiscal.DatosComprasDataTable datos_compras_table = import_data.DatosCompras;
                // Same quote doubling and untrimmed NIF match as the sales lookup; the first match
                // is used when several exist.
                DataRow[] matches_datos_compras = datos_compras_table.Select(String.Format("{0} = '{1}' AND {2} ='{3}' ", datos_compras_table.NIFColumn.ColumnName, nif.Replace("'", "''"), datos_compras_table.Company_IdColumn.ColumnName, company_id));

                ImportDataFiscal.DatosComprasRow datos_compras_row = null;
                if (matches_datos_compras.Length > 0)
                {
                    datos_compras_row = matches_datos_compras[0] as ImportDataFiscal.DatosComprasRow;
                }
                else
                {
                    datos_compras_row = datos_compras_table.NewDatosComprasRow();
                    datos_compras_row.Company_Id = company_id;
                    datos_compras_row.NIF = nif;
                    if (tipo_gasto > 0)
                    {
                        datos_compras_row.TipoGasto = tipo_gasto;
                    }
                    else
                    {
                        datos_compras_row.SetTipoGastoNull();
                    }
                    datos_compras_table.AddDatosComprasRow(datos_compras_row);
                }
                datos_compras_row.TipoGasto = tipo_gasto;
            }

            return true;
        }

        /// <summary>
        /// Looks up the third party by NIF and company and creates it only when absent. An existing
        /// row keeps its first name, postal code, town, phone and surcharge flag. A blank NIF
        /// returns null, which both callers avoid by checking the NIF first.
        /// </summary>
        private ImportDataFiscal.TerceroRow AñadirTercero(ImportDataFiscal import_data, int company_id, string nombre, string nif, string cod_postal, string poblacion, string telefono, bool usa_recargo)
        {
            ImportDataFiscal.TerceroRow tercero_row = null;
            if (!string.IsNullOrEmpty(nif.Trim()))
            {
                // Quotes in the NIF are doubled to keep the filter literal valid; the first match
                // wins if several exist.
                DataRow[] clientes_encontrados = import_data.Tercero.Select(String.Format("NIF = '{0}' AND Company_Id = '{1}'", nif.Replace("'", "''"), company_id));
                if (clientes_encontrados.Length > 0)//Ya existe el tercero
                {
                    tercero_row = clientes_encontrados[0] as ImportDataFiscal.TerceroRow;
                }
                else//creamos un nuevo tercero
                {
                    tercero_row = import_data.Tercero.NewTerceroRow();
                    tercero_row.Company_Id = company_id;
                    // The NIF is stored as received, without trimming.
                    tercero_row.NIF = nif;
                    tercero_row.NOMBRE = nombre;
                    tercero_row.CODPOSTAL = cod_postal;
                    tercero_row.POBLACION = poblacion;
                    tercero_row.TELEFONO_1 = telefono;
                    tercero_row.USARECARGOEQUIVALENCIA = usa_recargo;

                    import_data.Tercero.AddTerceroRow(tercero_row);
                }
            }
            return tercero_row;
        }
        /// <summary>
        /// Carga los datos para el listado de empresas y ejercicios para la importacion de datos
        /// </summary>
        /// <param name="codigos_empresa"></param>
        /// <param name="eca_app_path"></param>
        /// <param name="import_data"></param>
        /// <returns></returns>
        private bool ObtenerListadoEmpresasEjerciciosActividades(List<string> codigos_empresa, string eca_app_path, ImportDataFiscal import_data)
        {
            bool result = true;

            // Companies come from the master database; if that read returns false, nothing else is
            // loaded and false is returned.
            result = this.ObtenerDatosEmpresas(codigos_empresa, eca_app_path, import_data.Empresa);
            if (result)
            {
                foreach (ImportDataFiscal.EmpresaRow empresa_row in import_data.Empresa)
                {
                    // Rows without a code are skipped, because the code names both the company
                    // database and its year files.
                    if (!empresa_row.IsCodigoNull() && !string.IsNullOrEmpty(empresa_row.Codigo))
                    {
                        DataTable actividades = this.ObtenerActividades(empresa_row.Codigo, eca_app_path);
                        List<int> ejercicios = this.ObtenerEjerciciosEmpresa(empresa_row.Codigo, eca_app_path);
                        ImportDataFiscal.EjercicioActividadDataTable ejercicios_actividades_result = import_data.EjercicioActividad;

                        // Each year is crossed with each activity: 2 years and 3 activities give 6
                        // EjercicioActividad rows. A company with no year files or no activities
                        // gets none.
                        foreach (int ejercicio in ejercicios)
                        {
                            foreach (DataRow actividad in actividades.Rows)
                            {
                                ImportDataFiscal.EjercicioActividadRow ejercicio_actividad = ejercicios_actividades_result.NewEjercicioActividadRow();
                                // The year is stored as text, for example "2021", and forms the
                                // first part of the key FiltrarImporData builds.
                                ejercicio_actividad.Anyo = ejercicio.ToString();
                                ejercicio_actividad.Company_Id = empresa_row.Company_Id;
                                // A null in any of these activity columns makes Convert.ToInt32
                                // throw, and the exception is not caught in this method.
                                ejercicio_actividad.CodActividad = Convert.ToInt32(actividad["CodActividad"]);
                                ejercicio_actividad.TipoActividad = Convert.ToInt32(actividad["TipoActividad"]);
                                ejercicio_actividad.RamoActividad = Convert.ToInt32(actividad["RamoActividad"]);
                                ejercicio_actividad.RegimenIRPF = Convert.ToInt32(actividad["RegimenIRPF"]);
                                ejercicio_actividad.RegimenIVA = Convert.ToInt32(actividad["RegimenIVA"]);
                                // The description is built after the codes are set, since it reads
                                // them from this row.
                                ejercicio_actividad.DescripcionActividad = ECACommon.ObtenerDescripcionActividad(ejercicio_actividad);
                                ejercicios_actividades_result.AddEjercicioActividadRow(ejercicio_actividad);
                            }
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Obtiene los datos de las empresas del ECA
        /// </summary>
        /// <param name="codigos_empresa"></param>
        /// <param name="eca_app_path"></param>
        /// <param name="empresas_data"></param>
        /// <returns></returns>
        private bool ObtenerDatosEmpresas(List<string> codigos_empresa, string eca_app_path, ImportDataFiscal.EmpresaDataTable empresas_data)
        {
            bool result = true;
            // The installation path is stored in host-qualified form as a constant column on every
            // company row.
            string instance_path = ECACommon.TransformPhisicalPathToNavegadocPath(eca_app_path);
            // Runs against the master database, because the company code is empty. The GUID and
            // the path become literal columns, with quotes in the path doubled. Direccion joins
            // five address fields with single spaces.
            string query_empresas = string.Format(@"SELECT Campo0 as Codigo, Campo4 as NIF, Campo5 as Nombre,
                                                          Campo7 + ' ' + Campo8 + ' ' + Campo9 + ' ' + Campo10 + ' ' + Campo11 as Direccion,
                                                          Campo12 as CodPostal, Campo13 as Poblacion, Campo14 as Provincia, 
                                                          Campo15 as Telefono, '{0}' as Guid_InstanceSWG, '{1}' as PATHINSWG
                                                   FROM EMPRESAS", FiscalEnums.GUID_INSTANCE_ECA, instance_path.Replace("'", "''"));
            string where_empresas = string.Empty;
            // Codes are combined with OR: ["01", "02"] gives Campo0 = '01' OR Campo0 = '02'. Null
            // codes become '' and quotes are doubled.
            foreach (string empresa_row in codigos_empresa)
            {
                if (!string.IsNullOrEmpty(where_empresas))
                {
                    where_empresas += " OR ";
                }
                where_empresas += string.Format(" Campo0 = '{0}' ", (empresa_row ?? string.Empty).Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(where_empresas))
            {
                query_empresas += " WHERE " + where_empresas;
            }
            // Results are loaded straight into the typed Empresa table, so the aliases must match
            // its column names.
            result = this.ExecuteQuery(query_empresas, string.Empty, eca_app_path, empresas_data);

            return result;
        }

        private DataTable ObtenerActividades(string codigo_empresa, string eca_app_path)
        {
            DataTable actividades_result = new DataTable();
            // Reads the activities of one company from its own database. Only rows with a
            // non-empty Campo10 are kept, and the company code is echoed back as the CodEmpresa
            // column.
            string query_ejercicios = string.Format(@"Select '{0}' as CodEmpresa, 
                                                            Campo0 as CodActividad,  Campo1 as TipoActividad, Campo2 as RamoActividad,
                                                            Campo3 as RegimenIRPF, Campo4 as RegimenIVA
                                                       FROM MACTIVIDAD WHERE Campo10 is not null and Campo10 <> ''", (codigo_empresa ?? string.Empty).Replace("'", "''"));
            // The return value is ignored; a missing database gives an empty table and therefore
            // no activity rows.
            this.ExecuteQuery(query_ejercicios, codigo_empresa, eca_app_path, actividades_result);
            return actividades_result;
        }

        private List<int> ObtenerEjerciciosEmpresa(string codigo_empresa, string eca_app_path)
        {
            List<int> ejercicios_result = new List<int>();
            // The search folder is the DATOS directory of the company database path, since the
            // fiscal years come from file names rather than from a table.
            string company_path = Path.GetDirectoryName(ECACommon.GetDatabasePath(eca_app_path, codigo_empresa));
            if (Directory.Exists(company_path))
            {
                string initial_file_name = ("E" + codigo_empresa);
                // Company "01" matches E01*.MDB, which includes E01GE.MDB and year files such as
                // E0121.MDB.
                string files_filter = String.Format("{0}*.MDB", initial_file_name);
                string[] db_files = Directory.GetFiles(company_path, files_filter, SearchOption.TopDirectoryOnly);
                foreach (string db_file in db_files)
                {
                    string db_file_name = Path.GetFileNameWithoutExtension(db_file);
                    // The text after E{code} is parsed: "21" gives 2021, while "GE" fails to parse
                    // and that file is skipped.
                    string year_str = db_file_name.Substring(initial_file_name.Length);

                    int year = 0;
                    if (Int32.TryParse(year_str, out year))
                    {
                        // The parsed suffix is added to 2000, so "05" gives 2005.
                        ejercicios_result.Add(2000 + year);
                    }
                }
            }
            return ejercicios_result;
        }
        /// <summary>
        /// Ejecuta la consulta en la BBDD del ECA
        /// </summary>
        internal bool ExecuteQuery(string query, string company_code, string eca_app_path, DataTable result)
        {
            // A new Neutral_BBDD per call means each query opens and closes its own connection,
            // against the company database or, for an empty code, the master one.
            Neutral_BBDD.Neutral_BBDD _bbdd = new Neutral_BBDD.Neutral_BBDD();

            ParametrosConexion param = ECACommon.GetBBDDConection(eca_app_path, company_code);

            // A missing database file returns false before any connection is attempted; callers
            // that ignore the result get an empty table.
            if (!File.Exists(param.baseDatos))
            {
                return false;
            }
            bool query_result = false;
            try
            {
                _bbdd.connectDataBase(param);
                // The method returns whatever consulta reports when no exception occurs.
                query_result = _bbdd.consulta(query, result);
            }
            catch (Exception ex)
            {
                // The query text and then the exception are logged through the inherited WriteLog.
                // The exception is not rethrown, so the method returns false.
                this.WriteLog(query);
                this.WriteLog(ex);
            }
            finally
            {
                // Disconnect runs in finally, so it also runs after a failed connect or query.
                _bbdd.disconnectDataBase();
            }
            return query_result;
        }
    }
}
