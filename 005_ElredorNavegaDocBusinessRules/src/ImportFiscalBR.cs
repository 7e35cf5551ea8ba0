/*
 * Imports companies, their fiscal years and activities, and their third parties from an
 * ImportDataFiscal dataset into the local database. Each imported row is either linked to an
 * existing record or used to create a new one. DoImport hands the dataset to loadFiscalData, which
 * takes each company row in turn. For each company it looks the company up by NIF and instance
 * guid, creates or updates it, and then processes the company's EjercicioActividad and Tercero
 * rows, which are selected in memory by Company_Id. Lookups and inserts write database ids and
 * guids back into the dataset rows, so each later step for a company relies on the earlier steps
 * having filled GuidEmpresa and Id. SQL text is built with string formatting, and string values
 * are passed through EscapeSql first.
 */
using System;
using System.Data;
using System.Linq;
using Elredor.NavegaDoc.Data;
using Elredor.DocumentRepository;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.NavegaDoc.Utils;

namespace Elredor.NavegaDoc.BusinessRules
{
    public class ImportFiscalBR : AsyncInvoker
    {
        /// <summary>
        /// Used to build a TerceroBR for each company in CargaTercerioEmpresa. The constructor also
        /// uses the same parameters to open _localDB.
        /// </summary>
        ParametrosConexion _connectionParams;
        RepositoryHelper _repository;
        /// <summary>
        /// Opened once in the constructor and shared by every query and command in this class.
        /// </summary>
        Elredor.Neutral_BBDD.Neutral_BBDD _localDB;

        public ImportFiscalBR(ParametrosConexion connection_params, RepositoryHelper working_repository)
        {
            _connectionParams = connection_params;
            _repository = working_repository;
            _localDB = new Elredor.Neutral_BBDD.Neutral_BBDD();
            _localDB.connectDataBase(connection_params);
        }
        /// <summary>
        /// Returns whatever loadFiscalData reports. loadFiscalData never sets its result to
        /// anything but true, so a failure reaches the caller only as an exception from one of the
        /// calls it makes.
        /// </summary>
        public bool DoImport(ImportDataFiscal import_data)
        {
            bool ret = true;

            ret = loadFiscalData(import_data);
        

            return ret;
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a quoted SQL literal, so a'b
        /// becomes a''b. A null value stays null, and string.Format then renders it as empty text.
        /// </summary>
        static string EscapeSql(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Looks up the company by NIF and instance guid. On a match it copies IdInSWG,
        /// Guid_InstanceSWG, GuidEmpresa and Id from the database row into the import row and
        /// returns true. With no match it returns false and leaves the import row unchanged.
        /// </summary>
        bool LoadTableImportDataFiscal_DataEmpresa(ImportDataFiscal.EmpresaRow empresa)
        {
            bool ret = false;
            string consultaEmpresa = string.Format(@"SELECT *  FROM Empresa with(nolock) where NIF='{0}' and Guid_InstanceSWG='{1}'", EscapeSql(empresa.NIF), EscapeSql(empresa.Guid_InstanceSWG));
            ImportDataFiscal.EmpresaDataTable dtEmpresa = new ImportDataFiscal.EmpresaDataTable();
            _localDB.consulta(consultaEmpresa, dtEmpresa);
            if (dtEmpresa.Rows.Count > 0)
            {
                ret = true;

                // If several database rows share the same NIF and instance guid, only the first
                // one returned is used.
                ImportDataFiscal.EmpresaRow rowEmpresa = dtEmpresa[0];
                empresa.IdInSWG = rowEmpresa.IdInSWG;
                empresa.Guid_InstanceSWG = rowEmpresa.Guid_InstanceSWG;
                empresa.GuidEmpresa = rowEmpresa.GuidEmpresa;
                empresa.Id = rowEmpresa.Id;

            }
            return ret;
        }


          
         /// <summary>
         /// Companies are processed in dataset order. A company not yet in the database first gets
         /// an import id and is then inserted, receiving its new Id and GuidEmpresa. An existing
         /// company is updated instead. Both paths leave Id and GuidEmpresa set on the row, and the
         /// period and third-party steps below need those values.
         /// </summary>
         bool loadFiscalData(ImportDataFiscal importFiscalData)
        {
            bool ret = true;
            // The first SoftwareFiscal row serves every company. An empty SoftwareFiscal table
            // makes this index throw before any company is processed.
            ImportDataFiscal.SoftwareFiscalRow softwareFiscalRow = importFiscalData.SoftwareFiscal[0];

                foreach (ImportDataFiscal.EmpresaRow empresa in importFiscalData.Empresa)
                {

                    if (!LoadTableImportDataFiscal_DataEmpresa(empresa))
                    {
                        // This runs before InsertCompany, so the row's IdInSWG is already filled
                        // when the insert receives the row.
                        LoadTableImportDataFiscal_IdInSWG(empresa, softwareFiscalRow);

                        // The returned id and guid replace whatever the dataset held, so the
                        // periods and third parties below point at the stored company.
                        ImportBR.GUID_ID idGuid = CompanyPeriodBR.InsertCompany(empresa, empresa.Guid_InstanceSWG, _localDB, _repository);
                        empresa.Id = idGuid.id;
                        empresa.GuidEmpresa = idGuid.guid;

                    }
                    else
                    {
                        // Existing company: its Id and GuidEmpresa were already copied in by the
                        // lookup, so the later steps can use them directly.
                        CompanyPeriodBR.UpdateCompany(empresa, _localDB, _repository);
                    }
                    // Runs for new and existing companies alike, after the company's Id and
                    // GuidEmpresa have been settled.
                    LoadImportDataFiscal_CargaEjercicioActividadRows(empresa, importFiscalData);

                    // Third parties are handled after the periods, using the same software row for
                    // every company.
                    CargaTercerioEmpresa(empresa, importFiscalData, softwareFiscalRow);

                }

            
            
            return ret;
        }


        /// <summary>
        /// Finds the import id for this software and instance pair, creating one if it is missing.
        /// The new id is the current maximum plus one (1 on an empty table).
        /// </summary>
        bool LoadTableImportDataFiscal_IdInSWG(ImportDataFiscal.EmpresaRow empresa,ImportDataFiscal.SoftwareFiscalRow software)
        {
            bool ret =true;
            int idInSWG =0;
            // A null or empty PATHINSWG is stored as empty text, never as NULL.
            string pathInSWG = string.IsNullOrEmpty(empresa.PATHINSWG)? string.Empty:empresa.PATHINSWG;
            // Keeps one import id for each pair of software guid and instance guid.
            // ejecutaScript's result is treated as a single value.
            string consulta = string.Format(@" select idempresadata from empresadataimport where guidsoftware='{0}' and Guid_InstanceSWG='{1}'",EscapeSql(software.GUIDSoftware),EscapeSql(empresa.Guid_InstanceSWG));
            object resScript = _localDB.ejecutaScript(consulta);
            // A null or DBNull result means this pair has no row yet, so a new id must be created.
            if (resScript == null || resScript == DBNull.Value)
            {
                string consultaMaxId = @"select coalesce(max(idempresadata),0) from empresadataimport";
                 // Example: with ids 3 and 7 stored, Convert turns the maximum into 7 and the new
                 // id is 8.
                 idInSWG = Convert.ToInt32(_localDB.ejecutaScript(consultaMaxId)) + 1;
                string insertSelect = @"INSERT INTO EMPRESADATAIMPORT (IDEMPRESADATA, GUIDSOFTWARE, GUID_INSTANCESWG, PATHINSWG) VALUES 
                                ({0}, '{1}', '{2}', '{3}')";
                string insert = string.Format(insertSelect, idInSWG, EscapeSql(software.GUIDSoftware), EscapeSql(empresa.Guid_InstanceSWG), EscapeSql(pathInSWG));
                // ret reflects only this insert. When the pair already exists, ret stays true.
                ret = _localDB.ejecutaCommando(insert);
            }
            else
            {
                 // A direct cast only works if the column comes back as a boxed int. Any other
                 // numeric type would throw InvalidCastException here.
                 idInSWG = (int)resScript;
            }
            // The number is stored as text because the row's IdInSWG property takes a string.
            empresa.IdInSWG = idInSWG.ToString();
            return ret;
        }

        /// <summary>
        /// Finds an existing period by year, company guid and activity code. On a match it copies
        /// GuidPeriod and Id from the first row into the import row and returns true; otherwise it
        /// returns false.
        /// </summary>
        bool LoadTableImportDataFiscal_BuscaEjercicioActividadRow(ImportDataFiscal.EjercicioActividadRow ejercicioActividad)
        {
            bool ret = false;
            // Anyo and CodActividad go into the SQL unquoted, as numbers. Only GuidEmpresa is
            // quoted and escaped.
            string selectEjercicio = string.Format(@"SELECT * FROM EjercicioActividad with(nolock) where Anyo={0} and GuidEmpresa='{1}' and CodActividad={2}", ejercicioActividad.Anyo, EscapeSql(ejercicioActividad.GuidEmpresa), ejercicioActividad.CodActividad);
            ImportDataFiscal.EjercicioActividadDataTable dtEjercicio = new ImportDataFiscal.EjercicioActividadDataTable();
            _localDB.consulta(selectEjercicio, dtEjercicio);
            if (dtEjercicio.Rows.Count > 0)
            {
                ret = true;

                ImportDataFiscal.EjercicioActividadRow rowEjercicio = dtEjercicio[0];
                ejercicioActividad.GuidPeriod = rowEjercicio.GuidPeriod;
                ejercicioActividad.Id = rowEjercicio.Id;
            }

          
            return ret;
         }

        /// <summary>
        /// Handles the periods of one company. Rows are selected in memory by Company_Id, stamped
        /// with the company's GuidEmpresa, and then either inserted or updated. The method always
        /// returns true.
        /// </summary>
        bool LoadImportDataFiscal_CargaEjercicioActividadRows(ImportDataFiscal.EmpresaRow empresaRow,ImportDataFiscal importFiscalData)
        {
            bool ret = true;

            // This builds a DataTable.Select filter such as Company_Id =5. The value is unquoted,
            // so the comparison is numeric.
            DataRow[] rowsEjResult = importFiscalData.EjercicioActividad.Select(string.Format(@"{0} ={1}", importFiscalData.EjercicioActividad.Company_IdColumn.ColumnName,empresaRow.Company_Id ));

            
            foreach (DataRow rowData in rowsEjResult)
            {
                
                ImportDataFiscal.EjercicioActividadRow rowEjercicio = (ImportDataFiscal.EjercicioActividadRow)rowData;
                // GuidEmpresa must be set before the lookup, because the lookup's WHERE clause
                // filters on it.
                rowEjercicio.GuidEmpresa = empresaRow.GuidEmpresa;

                if (!LoadTableImportDataFiscal_BuscaEjercicioActividadRow(rowEjercicio))
                {
               
                    // A new period is created with the company's instance guid, guid and database
                    // Id. The returned id and guid are written back to the row.
                    ImportBR.GUID_ID idGuidPeriodo = CompanyPeriodBR.InsertPeriod(rowEjercicio, empresaRow.Guid_InstanceSWG, rowEjercicio.GuidEmpresa, empresaRow.Id, null, _localDB, _repository);
                    rowEjercicio.GuidPeriod = idGuidPeriodo.guid;
                    rowEjercicio.Id = idGuidPeriodo.id;
                }
                else
                {
                    // Existing period: the update uses the GuidPeriod that the lookup has just
                    // copied into the row.
                    CompanyPeriodBR.UpdatePeriod(rowEjercicio, rowEjercicio.GuidPeriod, _localDB, false);
                }
            }
            return ret;
        }

   
          //Carga los datos del Tercero el el que los va
        bool CargaTercerioEmpresa(ImportDataFiscal.EmpresaRow empresaRow, ImportDataFiscal importFiscalData,ImportDataFiscal.SoftwareFiscalRow software )
        { 
            //Para asignar el tercero tenemos que
            // 1.-  Crear el tercero de cada empresa que nos traemos
            //2.-  Asignar correctamente la empresa a la que pertenece el tercero

            TerceroBR terceroBR = new TerceroBR(_connectionParams, _repository);
            // Called once per company, with the company's database Id, before any of its imported
            // third parties are inserted.
            terceroBR.AddSimpleTerceroOwner(empresaRow.Id, empresaRow);

            // Selects this company's third parties from the dataset by Company_Id, using the same
            // numeric filter as for periods.
            DataRow[] rowsTerceroResult = importFiscalData.Tercero.Select(string.Format(@"{0} ={1}", importFiscalData.Tercero.Company_IdColumn.ColumnName,empresaRow.Company_Id ));
            
            foreach (DataRow rowData in rowsTerceroResult)
            {
               
                ImportDataFiscal.TerceroRow rowTercero = (ImportDataFiscal.TerceroRow)rowData;
                
                // Each third party is linked to the company through the company's database Id,
                // passed as text, together with the empresa table type.
                bool ok = terceroBR.InsertTercero(rowTercero, empresaRow.Id.ToString(), TerceroBR.TipoNombreTabla.empresa);

                // Purchase and sales settings are loaded only for third parties whose insert
                // succeeded. They are loaded only when the software guid maps to one of the two
                // SoftwareGestion values checked below; any other software adds no settings.
                if (ok)
                {
                 
                    if (NavegaDocEnums.ObtenerSoftwareGestionFromGuid(software.GUIDSoftware) == NavegaDocEnums.SoftwareGestion.dbcontaplus)
                    {
                        LoadTableImportDataFiscal_DBCONTAPLUS_Tercero(rowTercero,importFiscalData);
                    }
                    else if (NavegaDocEnums.ObtenerSoftwareGestionFromGuid(software.GUIDSoftware) == NavegaDocEnums.SoftwareGestion.lloyd)
                    {
                        LoadTableImportDataFiscal_LLOYD_Tercero(rowTercero,importFiscalData);
                    }

                }
            }
       


            // Always returns true, whatever InsertTercero or the settings loaders report.
            return true;
        }




        bool LoadTableImportDataFiscal_DBCONTAPLUS_Tercero(ImportDataFiscal.TerceroRow terceroRow,ImportDataFiscal importFiscalData)
        {
            
         
              //Buscando en compras


            DataRow[] rowsCompra = importFiscalData.DatosCompras.Select(string.Format(@"{0} ='{1}' and {2} = {3}", importFiscalData.DatosCompras.NIFColumn.ColumnName, terceroRow.NIF,
                importFiscalData.DatosCompras.Company_IdColumn.ColumnName,terceroRow.Company_Id));
            // The NIF is quoted in the filter and Company_Id is not. Only the first match from
            // each table is kept, and either row may remain null.
            ImportDataFiscal.DatosComprasRow rowDatosCompra = null;
            if (rowsCompra.Length>0)
            {
                rowDatosCompra = rowsCompra[0] as ImportDataFiscal.DatosComprasRow;
            }

            //Ventas
            DataRow[] rowsVentas = importFiscalData.DatosVentas.Select(string.Format(@"{0} ='{1}' and {2} = {3}", importFiscalData.DatosVentas.NIFColumn.ColumnName, terceroRow.NIF,
                importFiscalData.DatosVentas.Company_IdColumn.ColumnName,terceroRow.Company_Id));

            ImportDataFiscal.DatosVentasRow datosVentasRow = null;
            if (rowsVentas.Length > 0)
            {
                datosVentasRow = rowsVentas[0] as ImportDataFiscal.DatosVentasRow;
            }
            // If neither a purchase row nor a sales row was found, this call writes nothing and
            // returns true.
            bool actualiza = ActualizaDatosCompraVentaTercero(terceroRow, rowDatosCompra, datosVentasRow);

            return actualiza;
        }

        /// <summary>
        /// The row of the third party in TABLE_DATOSCOMPRAS is inserted or, when it exists,
        /// updated. When both settings rows are null nothing is written and the method
        /// returns true. TipoGasto and OrigenGasto are written unquoted as numbers, while
        /// TipoIngreso and OperacionEspecifica are written quoted.
        /// </summary>
        bool ActualizaDatosCompraVentaTercero(ImportDataFiscal.TerceroRow terceroRow,ImportDataFiscal.DatosComprasRow datosCompraRow,
                                                ImportDataFiscal.DatosVentasRow datosVentasRow)
        {
            bool ret = true;
            // The count of rows for this IDTERCERO decides between an INSERT and an UPDATE.
            string queryBusquedaTercero = string.Format(@"select count(idTercero) from TABLE_DATOSCOMPRAS where idTercero ={0}", terceroRow.IDTERCERO);
            object resQuery = _localDB.ejecutaScript(queryBusquedaTercero);
            int numeroTerceros = Convert.ToInt32(resQuery);

            string queryTipoGastoOrigen = "";
            if ((datosCompraRow != null) || (datosVentasRow != null))
            {
                string updatesql;
                if (numeroTerceros == 0)
                {
                    // The column list and the values list grow in step, so each present setting
                    // adds its name and its value in the same position. Example: for IDTERCERO 15
                    // with TipoGasto 2 and TipoIngreso A, the result is INSERT INTO
                    // TABLE_DATOSCOMPRAS (IDTERCERO,TIPOGASTO,TIPOINGRESO) values (15,2,'A').
                    queryTipoGastoOrigen = @"INSERT INTO TABLE_DATOSCOMPRAS (IDTERCERO";
                    string datos = terceroRow.IDTERCERO.ToString();
                    if (datosCompraRow != null)
                    {
                        if (!datosCompraRow.IsTipoGastoNull())
                        {
                            queryTipoGastoOrigen += ",TIPOGASTO";
                            datos += string.Format(@",{0}", datosCompraRow.TipoGasto.ToString());
                        }
                        if (!datosCompraRow.IsOrigenGastoNull())
                        {
                            queryTipoGastoOrigen += ",ORIGENGASTO";
                            datos += string.Format(@",{0}", datosCompraRow.OrigenGasto.ToString());
                        }
                    }
                    if (datosVentasRow != null)
                    {
                        if (!datosVentasRow.IsTipoIngresoNull())
                        {
                            queryTipoGastoOrigen += ",TIPOINGRESO";
                            datos += string.Format(@",'{0}'",EscapeSql(datosVentasRow.TipoIngreso.ToString()));
                        }
                        if (!datosVentasRow.IsOperacionEspecificaNull())
                        {
                            queryTipoGastoOrigen += ",OPERACIONESPECIFICA";
                            datos += string.Format(@",'{0}'",EscapeSql(datosVentasRow.OperacionEspecifica.ToString()));
                        }
                    }
                    
                     // The opening parenthesis already sits in queryTipoGastoOrigen, so only the
                     // closing one is added here. If every setting is null, the insert carries
                     // only IDTERCERO.
                     updatesql = string.Format(@" {0}) values ({1})",queryTipoGastoOrigen,datos);
                    ret = _localDB.ejecutaCommando(updatesql);

                }
                else
                {
                    // datos starts empty, and a comma is added only before the second and later
                    // assignments. For example, OrigenGasto 1 and OperacionEspecifica X give
                    // ORIGENGASTO=1,OPERACIONESPECIFICA='X'.
                    string datos = string.Empty;
                    if (datosCompraRow != null)
                    {
                        if (!datosCompraRow.IsTipoGastoNull())
                        {
                            if (!string.IsNullOrEmpty(datos))
                            {
                                datos += @",";
                            }
                            datos += string.Format(@"TIPOGASTO={0}", datosCompraRow.TipoGasto.ToString());
                        }
                        if (!datosCompraRow.IsOrigenGastoNull())
                        {
                            if (!string.IsNullOrEmpty(datos))
                            {
                                datos += @",";
                            }
                            datos += string.Format(@"ORIGENGASTO={0}", datosCompraRow.OrigenGasto.ToString());
                        }
                    }
                    if (datosVentasRow != null)
                    {
                        if (!datosVentasRow.IsTipoIngresoNull())
                        {
                            if (!string.IsNullOrEmpty(datos))
                            {
                                datos += @",";
                            }
                            datos += string.Format(@"TIPOINGRESO='{0}'", EscapeSql(datosVentasRow.TipoIngreso.ToString()));
                        }
                        if (!datosVentasRow.IsOperacionEspecificaNull())
                        {
                            if (!string.IsNullOrEmpty(datos))
                            {
                                datos += @",";
                            }
                            datos += string.Format(@"OPERACIONESPECIFICA='{0}'", EscapeSql(datosVentasRow.OperacionEspecifica.ToString()));
                        }
                    }
                    // When every setting is null, no UPDATE is sent and ret stays true.
                    if (!string.IsNullOrEmpty(datos))
                    {
                        updatesql = string.Format(@"update TABLE_DATOSCOMPRAS set {0} where idTercero ={1}", datos, terceroRow.IDTERCERO.ToString());

                        ret = _localDB.ejecutaCommando(updatesql);
                    }
                }
            }


            return ret;
        }
        /// <summary>
        /// Performs the same NIF and Company_Id lookup as the other per-software loader, then hands
        /// the first matches to the narrower writer below.
        /// </summary>
        bool LoadTableImportDataFiscal_LLOYD_Tercero(ImportDataFiscal.TerceroRow terceroRow, ImportDataFiscal importFiscalData)
        {
            DataRow[] rowsCompra = importFiscalData.DatosCompras.Select(string.Format(@"{0} ='{1}' and {2} = {3}", importFiscalData.DatosCompras.NIFColumn.ColumnName, terceroRow.NIF,
                importFiscalData.DatosCompras.Company_IdColumn.ColumnName,terceroRow.Company_Id));
            ImportDataFiscal.DatosComprasRow rowDatosCompra = null;
            if (rowsCompra.Length>0)
            {
                rowDatosCompra = rowsCompra[0] as ImportDataFiscal.DatosComprasRow;
            }

            DataRow[] rowsVentas = importFiscalData.DatosVentas.Select(string.Format(@"{0} ='{1}' and {2} = {3}", importFiscalData.DatosVentas.NIFColumn.ColumnName, terceroRow.NIF,
                importFiscalData.DatosVentas.Company_IdColumn.ColumnName,terceroRow.Company_Id));
            
            ImportDataFiscal.DatosVentasRow rowDatosVentas=null;

            if (rowsVentas.Length > 0)
            {
                rowDatosVentas = rowsVentas[0] as ImportDataFiscal.DatosVentasRow;
            }
           
           bool actualiza= ActualizaDatosCompraVentaTerceroLloyd(terceroRow, rowDatosCompra, rowDatosVentas);
            return actualiza;
        }

        /// <summary>
        /// Insert-only writer. An existing TABLE_DATOSCOMPRAS row for the third party is left
        /// untouched, and only TIPOGASTO and TIPOINGRESO are ever written. If the row already
        /// exists, or both settings rows are null, the method returns true without writing.
        /// </summary>
        bool ActualizaDatosCompraVentaTerceroLloyd(ImportDataFiscal.TerceroRow terceroRow, ImportDataFiscal.DatosComprasRow datosCompraRow,
                                                ImportDataFiscal.DatosVentasRow datosVentasRow)
        {
            bool ret = true;
            string queryBusquedaTercero = string.Format(@"select count(idTercero) from TABLE_DATOSCOMPRAS where idTercero ={0}", terceroRow.IDTERCERO);
            object resQuery = _localDB.ejecutaScript(queryBusquedaTercero);
            int numeroTerceros = Convert.ToInt32(resQuery);

            if (numeroTerceros == 0)
            {
                if ((datosCompraRow != null) || (datosVentasRow != null))
                {
                    string queryTipoGastoOrigen = @"INSERT INTO TABLE_DATOSCOMPRAS (IDTERCERO";
                    string datos = terceroRow.IDTERCERO.ToString();
                    if (datosCompraRow != null && !datosCompraRow.IsTipoGastoNull())
                    {
                        queryTipoGastoOrigen += ",TIPOGASTO";
                        datos += string.Format(@",{0}", datosCompraRow.TipoGasto.ToString());
                    }
                    // TIPOINGRESO is quoted and escaped, while TIPOGASTO goes in as a bare number.
                    if (datosVentasRow != null && !datosVentasRow.IsTipoIngresoNull())
                    {
                        queryTipoGastoOrigen += ",TIPOINGRESO";
                        datos += string.Format(@",'{0}'", EscapeSql(datosVentasRow.TipoIngreso.ToString()));
                    }

                    string insertsql = string.Format(@"{0}) values ({1})", queryTipoGastoOrigen, datos);
                    ret = _localDB.ejecutaCommando(insertsql);
                }
            }

            return ret;
        }
    }
}
