/*
 * Suggests ledger accounts for an invoice's third party and for its income or expense, VAT,
 * withholding and equivalence surcharge lines, and records new accounts, entities and account
 * links, all in one in-memory InvoiceContextData dataset. The dataset is either read from an XML
 * stream in the constructor or taken from the caller, and the initialized flag decides whether the
 * lookups search it or return a fixed prefix-filtered view. Each getCuenta* lookup first resets an
 * ORDENSUGERENCIA column on every SUBCTA row to 200000. It then lowers that value on matched
 * accounts, to 100000 for a lone match or 20000 for several, and returns a DataView sorted
 * ascending on it, so suggestions come first. The links that AddAccount and UpdateRelationShips
 * write into SUBCTA_ENTIDAD and SUBCTA_SUBCTA are the ones later lookups read back. Because the
 * ordering lives in the shared SUBCTA table, each later lookup rewrites the order seen through
 * views returned earlier.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Elredor.ContamaticaUtils.Data;
using System.Globalization;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Accounting Expert information
    /// </summary>
    public class AccountingExpert
    {
        /// <summary>
        /// Invoice Metatada Base Imponible Struct
        /// </summary>
        public struct BaseImponibleStruct
        {
            /// <summary>
            /// Base Imponible Tax Group ID
            /// </summary>
            public int idbi;
            /// <summary>
            /// VAT Percentage (in thousandths)
            /// </summary>
            public decimal porcentaje_iva;
            /// <summary>
            /// VAT Totals
            /// </summary>
            public decimal importe_iva;
            /// <summary>
            /// Percentage Surcharge Equivalence (in thousandths)
            /// </summary>
            public decimal porcentaje_recequiv;
            /// <summary>
            /// Totals Surcharge Equivalence
            /// </summary>
            public decimal importe_recequiv;
            /// <summary>
            /// Percentage Withholding (in thousandths)
            /// </summary>
            public decimal porcentaje_retencion;
            /// <summary>
            /// Total Withholding
            /// </summary>
            public decimal importe_retencion;
            /// <summary>
            /// Tax Base
            /// </summary>
            public decimal baseimponible;
            /// <summary>
            /// Transaction  Date
            /// </summary>
            public DateTime fechaop;
            /// <summary>
            /// Invoice Issue Date
            /// </summary>
            public DateTime fechaex;
        }

        /*Combinación de filtro de naturaleza de cuenta para Cuenta del Emisor*/
        public const string FILTER_NATURALEZA_CUENTA_EMISOR = @"(SUBSTRING(CODIGOSUBCTA,1,2) IN ('40','41') OR SUBSTRING(CODIGOSUBCTA,1,3) IN ('161','162','173','174','511','512','523','524'))";
        /*Combinación de filtro de naturaleza de cuenta para Cuenta del Receptor*/
        public const string FILTER_NATURALEZA_CUENTA_RECEPTOR = @"(SUBSTRING(CODIGOSUBCTA,1,2) IN ('43','44'))";
        /*combinación de filtro de naturaleza de cuenta para Cuenta Emitida */
        public const string FILTER_NATURALEZA_CUENTA_EMITIDA = @"(SUBSTRING(CODIGO,1,2) IN ('43','44'))";
        /*combinación de filtro de naturaleza de cuenta para Cuenta Recibida */
        public const string FILTER_NATURALEZA_CUENTA_RECIBIDA = @"(SUBSTRING(CODIGO,1,2) IN ('40','41') OR SUBSTRING(CODIGO,1,3) IN ('161','162','173','174','511','512','523','524'))";
        /// <summary>
        /// Invoice type definition.
        /// </summary>
        public enum InvoiceType
        {
            /// <summary>
            /// Issued invoice.
            /// </summary>
            emitida,
            /// <summary>
            /// Received invoice.
            /// </summary>
            recibida,
            /// <summary>
            /// Invoice type not defined.
            /// </summary>
            non_defined,
            /// <summary>
            /// Each alias shares the underlying value of the member it names. So sales, INGRESO and
            /// Venta compare equal to emitida; purchase, GASTO and Compra to recibida; and unknown,
            /// NONE and Unknown to non_defined. Every branch below that tests emitida, recibida or
            /// non_defined therefore also catches these aliases.
            /// </summary>
            sales = emitida,
            INGRESO = emitida,
            purchase = recibida,
            GASTO = recibida,
            unknown = non_defined,
            NONE = non_defined,
            Venta = emitida,
            Compra = recibida,
            Unknown = non_defined
        }

        /// <summary>
        /// Tercero de la factura.
        /// </summary>
        public enum TerceroType
        {
            /// <summary>
            /// Invoice issuer.
            /// </summary>
            emisor,
            /// <summary>
            /// Invoice recipient.
            /// </summary>
            receptor,
            /// <summary>
            /// CLIENT carries the value of emisor and SUPPLIER that of receptor, so
            /// ExistsAccountEntity treats CLIENT exactly as emisor and applies the 40/41 account
            /// family to it.
            /// </summary>
            CLIENT = emisor,
            SUPPLIER = receptor
        }

        /// <summary>
        /// Roles de tercero para entidad.
        /// </summary>
        public enum ThirdPartyRole
        {
            /// <summary>
            /// Rol de proveedor.
            /// </summary>
            Proveedor,

            /// <summary>
            /// Rol de cliente.
            /// </summary>
            Cliente,

            /// <summary>
            /// Rol de ninguno (por defecto para cliente y proveedor).
            /// </summary>
            Ninguno,
            /// <summary>
            /// vendor equals Proveedor and recipient equals Cliente, so AddEntity sets the same S/N
            /// flags for an alias as for the member it names.
            /// </summary>
            vendor = Proveedor,
            recipient = Cliente
        }

        /// <summary>
        /// Estado de fila añadido.
        /// </summary>
        public const Int32 ESTADO_REGISTRO_AÑADIDO = 2;

        /// <summary>
        /// The single dataset every method reads and writes. With the second constructor it is the
        /// caller's own object, so rows added or reordered here are visible to the caller directly.
        /// </summary>
        private InvoiceContextData mContextData;
        /// <summary>
        /// Gates the getCuenta* lookups and ExistsAccountEntity: when false they skip their
        /// searches and return a fallback view or false. AddAccount, AddEntity and
        /// UpdateRelationShips do not test it.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Accounting Expert constructor.
        /// </summary>
        /// <param name="validationStream">Data contextual stream.</param>
        public AccountingExpert(Stream validationStream)
        {
            // The dataset is created before the read, so the field is non-null even when the XML
            // fails to load.
            mContextData = new InvoiceContextData();

            // Rewinding lets a stream that was already read be parsed from its start. A stream
            // that cannot seek is read from wherever its position stands.
            if (validationStream.CanSeek == true)
            {
                validationStream.Seek(0, SeekOrigin.Begin);
            }

            // Any exception from ReadXml is swallowed and only sets initialized to false, so a
            // failed read does not make the constructor throw. Callers see it only through
            // fallback views and false results.
            try
            {
                mContextData.ReadXml(validationStream);
                initialized = true;
            }
            catch
            {
                initialized = false;
            }
        }

        /// <summary>
        /// Constructor usando un objeto conteniendo parte de los datos de contexto
        /// </summary>
        /// <param name="contex_data">objeto conteniendo los datos de contexto</param>
        public AccountingExpert(InvoiceContextData contex_data)
        {
            // This is a reference assignment with no copy. The caller's dataset is taken as
            // loaded, so initialized becomes true without any check of its content.
            mContextData = contex_data;
            initialized = true;
        }

        /// <summary>
        /// Agregar un nuevo cuenta para este cliente
        /// </summary>
        /// <param name="account">Cuenta a añadir</param>
        /// <returns>True si la cuenta se añade con exito</returns>
        public bool AddAccount(InvoiceContextData.SUBCTARow account)
        {
            // Passing null skips the entity branch, so only the account row is attached and
            // stamped.
            return AddAccount(account, null);
        }

        /// <summary>
        /// Agregar una nueva cuenta para este cliente
        /// </summary>
        /// <param name="new_account">Cuenta a añadir</param>
        /// <param name="new_entity">entidad a la que estará asociada la cuenta</param>
        /// <returns></returns>
        public bool AddAccount(InvoiceContextData.SUBCTARow new_account, InvoiceContextData.ENTIDADRow new_entity)
        {
            // The exercise comes from the owner entity, the ENTIDAD row with ESTITULAR = 1. With
            // no such row, GetOwnerEntity yields null and reading IDEJERCICIO throws
            // NullReferenceException, so an owner row must exist before any account or entity is
            // added.
            int exercise = getExercise();

            // The role depends only on the code prefix: "4000012" gives Proveedor, "4300005" gives
            // Cliente, and anything else gives Ninguno. It is passed on to AddEntity.
            ThirdPartyRole role = getRole(new_account.CODIGO);

            // A detached row is attached and committed. AcceptChanges commits every pending change
            // in SUBCTA, not only this row, and leaves the new row Unchanged.
            if (new_account.RowState == DataRowState.Detached)
            {
                mContextData.SUBCTA.AddSUBCTARow(new_account);
                mContextData.SUBCTA.AcceptChanges();
            }

            // After AcceptChanges, RowState no longer shows the insertion, so the added status is
            // carried in IDESTADOREGISTRO. Rows that were already in the table receive the same
            // stamp.
            new_account.IDESTADOREGISTRO = ESTADO_REGISTRO_AÑADIDO;
            // The account stores the exercise as text (exercise 3 becomes "3"), while ENTIDAD and
            // the link tables store it as an int.
            new_account.IDEJERCICIO = exercise.ToString();

            if (new_entity != null)
            {

                // The NIF is read before AddEntity trims and upper-cases it, so the SUBCTA_ENTIDAD
                // link gets the value as passed in. For example, " b12 " is stored on the entity
                // as "B12" but linked as " b12 ".
                string nif = new_entity.NIF;

                // For a code outside the 40/41/43/44 prefixes the role is Ninguno, and the
                // entity's client and supplier flags are left as they were.
                AddEntity(new_entity, role);
                // addAccountEntity inserts only when no row already pairs this NIF with this code,
                // so calling AddAccount twice leaves a single link.
                addAccountEntity(exercise, nif, new_account.CODIGO);


            }



        
            // Every path that returns gives true. Failures surface only as exceptions, for example
            // when there is no owner entity.
            return true;
        }

        /// <summary>
        ///  Agregar una nueva entidad (usuario, cuenta del usuario en el programa Contabilidad)
        /// </summary>
        /// <param name="new_entity">Entidad a añadir</param>
        /// <param name="entity_role">Rol a asignar para el tercero</param>
        /// <returns></returns>
        public bool AddEntity(InvoiceContextData.ENTIDADRow new_entity, ThirdPartyRole entity_role)
        {
            // Same owner-entity precondition as AddAccount: with no ESTITULAR = 1 row this throws
            // NullReferenceException before the entity is touched.
            int exercise = getExercise();

            Boolean result = true;

            // Attaching and committing with AcceptChanges commits all pending changes in ENTIDAD,
            // not only the new row.
            if (new_entity.RowState == DataRowState.Detached)
            {
                mContextData.ENTIDAD.AddENTIDADRow(new_entity);
                mContextData.ENTIDAD.AcceptChanges();
            }

            // The NIF is normalised in place (" x1234 " becomes "X1234"), so lookups of this
            // ENTIDAD row by NIF must use the trimmed upper-case form.
            new_entity.NIF = new_entity.NIF.Trim().ToUpper();
            new_entity.IDESTADOREGISTRO = ESTADO_REGISTRO_AÑADIDO;
            new_entity.IDEJERCICIO = exercise;

            // The two flags are exclusive. Cliente gives ESCLIENTE "S" and ESPROVEEDOR "N", and
            // Proveedor gives the reverse. An entity flagged for one role loses that flag when
            // added again with the other.
            if (entity_role != ThirdPartyRole.Ninguno)
            {
                new_entity.ESCLIENTE = (entity_role == ThirdPartyRole.Cliente) ? "S" : "N";
                new_entity.ESPROVEEDOR =  (entity_role == ThirdPartyRole.Proveedor) ? "S" : "N";
            }

           // result is never changed from true.
           return result;
        }

        /// <summary>
        /// Inserts the entity-to-account link, keyed only on NIF and account code. The exercise is
        /// written into a new row but not used in the duplicate check, so a pair already present
        /// under another exercise is not added again.
        /// </summary>
        private void addAccountEntity(int idexercise, string entityNif, string accountCode)
        {
              InvoiceContextData.SUBCTA_ENTIDADDataTable cuentas = mContextData.SUBCTA_ENTIDAD;
              // Both values are placed inside single quotes in a DataTable.Select expression. With
              // NIF B12 and code 4300005, the entity column is compared to 'B12' and the account
              // column to '4300005'.
              DataRow[] cuenta = cuentas.Select(string.Format("{0} = '{1}' AND {2} = '{3}'", mContextData.SUBCTA_ENTIDAD.CODIGOENTIDADColumn.ColumnName, entityNif, mContextData.SUBCTA_ENTIDAD.CODIGOSUBCTAColumn.ColumnName, accountCode));


              if (cuenta.Length == 0)
              {
                  InvoiceContextData.SUBCTA_ENTIDADRow subctaEntidad = mContextData.SUBCTA_ENTIDAD.NewSUBCTA_ENTIDADRow();
                  subctaEntidad.IDEJERCICIO = idexercise;
                  // New links are flagged "S", which getCuentaTercero requires before it ranks the
                  // account for this NIF.
                  subctaEntidad.INCLUIRSUGERENCIA = "S";
                  subctaEntidad.CODIGOENTIDAD = entityNif;
                  subctaEntidad.CODIGOSUBCTA = accountCode;
                  mContextData.SUBCTA_ENTIDAD.AddSUBCTA_ENTIDADRow(subctaEntidad);
                  // Commits the whole SUBCTA_ENTIDAD table, not only the new link.
                  mContextData.SUBCTA_ENTIDAD.AcceptChanges();
              }
        }

        /// <summary>
        /// Maps an account code to a role by its first two digits: 40 or 41 give Proveedor, and 43
        /// or 44 give Cliente. Null, empty or any other prefix, such as "5720", gives Ninguno.
        /// </summary>
        private ThirdPartyRole getRole(string accountCode)
        {
            ThirdPartyRole role = ThirdPartyRole.Ninguno;

            if (!string.IsNullOrEmpty(accountCode))
            {
                
                if (accountCode.StartsWith("40") || accountCode.StartsWith("41"))
                {
                    role = ThirdPartyRole.Proveedor;
                }
                else if (accountCode.StartsWith("43") || accountCode.StartsWith("44"))
                {
                    role = ThirdPartyRole.Cliente;
                }

            }

            return role;
        }

        private int getExercise()
        {
            InvoiceContextData.ENTIDADRow thirdParty = GetOwnerEntity();
            return thirdParty.IDEJERCICIO;
        }

        /// <summary>
        /// Returns the first ENTIDAD row whose ESTITULAR column equals 1, or null when none does.
        /// If several rows match, only the first one Select returns is used.
        /// </summary>
        private InvoiceContextData.ENTIDADRow GetOwnerEntity()
        {
            InvoiceContextData.ENTIDADRow ownerEntity = null;

            DataRow[] entityRows = mContextData.ENTIDAD.Select(string.Format("{0} = {1}", mContextData.ENTIDAD.ESTITULARColumn.ColumnName, 1));

            if (entityRows.Length > 0)
            {
                ownerEntity = entityRows[0] as InvoiceContextData.ENTIDADRow;
            }

            return ownerEntity;
        }

        /// <summary>
        /// Actualizar entidad con la información de los tipos impositivos
        /// </summary>
        /// <param name="thirdParty">Entidad</param>
        /// <param name="invoiceEntries">Asientos generados</param>
        /// <param name="taxGroupList">Lista de grupos impositivos</param>
        /// <returns>True si se modificado la entidad con éxito</returns>
        public bool UpdateRelationShips(InvoiceContextData.ENTIDADRow thirdParty, InvoiceEntries invoiceEntries, List<InvoiceMetatadaValidator.TaxGroup> taxGroupList)
        {
            // Each guard returns false without touching the dataset. The cases are a null entity,
            // null entries, an entity with no exercise, or a SUBCUENTATOTAL table without exactly
            // one row.
            if (thirdParty == null)
            {
                return false;
            }

            if (invoiceEntries == null)
            {
                return false;
            }

            if (thirdParty.IsIDEJERCICIONull() == true)
            {
                return false;
            }

            // Zero total rows and several total rows both fail. The single row is the account from
            // which every other line of the invoice is linked.
            if (invoiceEntries.SUBCUENTATOTAL.Rows.Count != 1)
            {
                return false;
            }

            // The entity's exercise is stamped on each new link row, but it takes no part in
            // finding existing links.
            int idEjercicio = thirdParty.IDEJERCICIO;
            InvoiceEntries.SUBCUENTATOTALRow totalAccount = invoiceEntries.SUBCUENTATOTAL[0];

            // <totales> <subcuentas> -> <total>
            addAccountEntity(idEjercicio, thirdParty.NIF, totalAccount.COD_SUBCTA);

            // update total breakdown
            foreach (InvoiceEntries.SUBCUENTABASEIMPONIBLERow subTotalAccount in invoiceEntries.SUBCUENTABASEIMPONIBLE)
            {
                // -1 is the sentinel for "no percentage": base-account links are stored with a
                // null PORCENTAJEIMPUESTO and are found again only by the IS NULL search in
                // addAccountRelationship.
                addAccountRelationship(idEjercicio, totalAccount.COD_SUBCTA, subTotalAccount.COD_SUBCTA, -1);
            }

            foreach (InvoiceEntries.SUBCUENTAIVARow account in invoiceEntries.SUBCUENTAIVA)
            {
                // BI_Id is a zero-based index into taxGroupList, so it must lie within the list or
                // an ArgumentOutOfRangeException is thrown. A VatRate of -1 skips the row. For
                // example, BI_Id 0 with VatRate 21 links the total account to that VAT account at
                // 21.
                if (taxGroupList[account.BI_Id].VatRate != -1)
                {
                    addAccountRelationship(idEjercicio, totalAccount.COD_SUBCTA, account.COD_SUBCTA, taxGroupList[account.BI_Id].VatRate);
                }
            }

            // Same index rule with RecRate. A rate of -1 skips the row instead of storing a
            // null-percentage link.
            foreach (InvoiceEntries.SUBCUENTARECARGORow account in invoiceEntries.SUBCUENTARECARGO)
            {
                if (taxGroupList[account.BI_Id].RecRate != -1)
                {
                    addAccountRelationship(idEjercicio, totalAccount.COD_SUBCTA, account.COD_SUBCTA, taxGroupList[account.BI_Id].RecRate);
                }
            }

            // Same index rule with DiscountRate for withholding rows. A rate of -1 skips the row.
            foreach (InvoiceEntries.SUBCUENTARETENCIONRow account in invoiceEntries.SUBCUENTARETENCION)
            {
                if (taxGroupList[account.BI_Id].DiscountRate != -1)
                {
                    addAccountRelationship(idEjercicio, totalAccount.COD_SUBCTA, account.COD_SUBCTA, taxGroupList[account.BI_Id].DiscountRate);
                }
            }

            // True once all guards passed. Links that already exist are kept as they are, so
            // repeating the call with the same invoice adds nothing.
            return true;
        }

        /// <summary>
        /// Inserts a SUBCTA_SUBCTA link from codigoCuenta1 to codigoCuenta2 unless one with the
        /// same pair and percentage exists. -1 stands for a null percentage, both in the search and
        /// in the stored row.
        /// </summary>
        private void addAccountRelationship(int idEjercicio, string codigoCuenta1, string codigoCuenta2, decimal porcentajeImpuesto)
        {
            string strSearch;

            // In a Select filter a null column never equals a number, so the sentinel needs its
            // own IS NULL form to find existing null-percentage links.
            if (porcentajeImpuesto == -1)
            {
                strSearch = string.Format("{0} = '{1}' AND {2} = '{3}' AND {4} IS NULL", 
                    mContextData.SUBCTA_SUBCTA.CODIGOSUBCTA_1Column.ColumnName, codigoCuenta1, 
                    mContextData.SUBCTA_SUBCTA.CODIGOSUBCTA_2Column.ColumnName, codigoCuenta2, 
                    mContextData.SUBCTA_SUBCTA.PORCENTAJEIMPUESTOColumn.ColumnName);
            }
            else
            {
                // string.Format renders the decimal with the current culture, so the number's text
                // in the expression follows that culture's separator. A rate of 21 gives "... =
                // 21".
                strSearch = string.Format("{0} = '{1}' AND {2} = '{3}' AND {4} = {5}",
                    mContextData.SUBCTA_SUBCTA.CODIGOSUBCTA_1Column.ColumnName, codigoCuenta1, 
                    mContextData.SUBCTA_SUBCTA.CODIGOSUBCTA_2Column.ColumnName, codigoCuenta2, 
                    mContextData.SUBCTA_SUBCTA.PORCENTAJEIMPUESTOColumn.ColumnName, porcentajeImpuesto);
            }

            DataRow[] relacionAmortizacion = mContextData.SUBCTA_SUBCTA.Select(strSearch);
           

            if (relacionAmortizacion.Length == 0)
            {
                InvoiceContextData.SUBCTA_SUBCTARow relacionAmortizada = mContextData.SUBCTA_SUBCTA.NewSUBCTA_SUBCTARow();
                // Convert.ToInt32 on an int returns it unchanged.
                relacionAmortizada.IDEJERCICIO = Convert.ToInt32(idEjercicio);
                relacionAmortizada.CODIGOSUBCTA_1 = codigoCuenta1;
                relacionAmortizada.CODIGOSUBCTA_2 = codigoCuenta2;
                if (porcentajeImpuesto == -1)
                {
                    relacionAmortizada.SetPORCENTAJEIMPUESTONull();
                }
                else
                {
                    relacionAmortizada.PORCENTAJEIMPUESTO = porcentajeImpuesto;
                }
                // New links are flagged "S", which the getCuenta* lookups require in their
                // SUBCTA_SUBCTA searches.
                relacionAmortizada.INCLUIRSUGERENCIA = "S";
                mContextData.SUBCTA_SUBCTA.AddSUBCTA_SUBCTARow(relacionAmortizada);
                // This AcceptChanges runs on the whole dataset, so it commits pending changes in
                // every table, not only SUBCTA_SUBCTA.
                mContextData.AcceptChanges();
            }
        }

        


        /// <summary>
        /// Obtención de la cuenta del tercero.
        /// </summary>
        /// <param name="nif">NIF del tercero.</param>
        /// <param name="invoiceType">Invoice type.</param>
        /// <returns>Lista de cuentas con información proporcionada por Contabilidad.</returns>
        public DataView getCuentaTercero(string nif, InvoiceType invoiceType)
        {
            // The search depends on which inputs are present: no NIF and no type, no NIF with a
            // type, or a NIF. Only the NIF path ranks accounts after the reset, and every path
            // assigns a view before returning.
            DataView viewCuentasTercero = null;

            if (initialized == true)
            {
                

                // Resets every SUBCTA row to 200000, adding the column on first use, so marks left
                // by a previous lookup do not carry over.
                setSugerenciaCuenta(mContextData.SUBCTA);

                if (string.IsNullOrEmpty(nif) && (invoiceType == InvoiceType.non_defined))
                {

                    // The CUENTARECIBIDA table is looked up by name at run time, filtered to rows
                    // flagged "S" and sorted by ORDENSUGERENCIA.
                    viewCuentasTercero = new DataView(mContextData.Tables["CUENTARECIBIDA"],
                                               "INCLUIRSUGERENCIA = 'S'",
                                               "ORDENSUGERENCIA",
                                               DataViewRowState.CurrentRows);
                }
                else if (string.IsNullOrEmpty(nif) == true)
                {
                    string filter = string.Empty;

                    // With no NIF, the view lists every SUBCTA account of the invoice side's
                    // nature: prefixes 43/44 for emitida, and the 40/41 family with its
                    // three-digit codes for recibida.
                    if (invoiceType == InvoiceType.emitida)
                    {
                       filter = FILTER_NATURALEZA_CUENTA_EMITIDA;
                    }
                    else
                    {
                       filter = FILTER_NATURALEZA_CUENTA_RECIBIDA;
                    }

                  viewCuentasTercero = new DataView(mContextData.SUBCTA, filter, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                }
                else
                {
                    string filter = string.Empty;
                    string filterSign = string.Empty;

                    // The nature filter is retargeted from CODIGO to CODIGOSUBCTA so it can run
                    // against SUBCTA_ENTIDAD. Matching "CODIGO," with its comma turns
                    // "SUBSTRING(CODIGO,1,2)" into "SUBSTRING(CODIGOSUBCTA,1,2)".
                    if (invoiceType == InvoiceType.emitida)
                    {
                        filter = FILTER_NATURALEZA_CUENTA_EMITIDA.Replace("CODIGO,", "CODIGOSUBCTA,");
                       
                    }
                    else if (invoiceType == InvoiceType.recibida)
                    {
                        filter = FILTER_NATURALEZA_CUENTA_RECIBIDA.Replace("CODIGO,", "CODIGOSUBCTA,");
                    
                    }
                    else
                    {
                        filter = string.Empty;
                    }

                    // When invoiceType is non_defined, filter stays empty and only the entity is
                    // matched, so every linked account of any nature counts.
                    DataRow[] cuentasFicha = mContextData.SUBCTA_ENTIDAD.Select("CODIGOENTIDAD = '" + nif + "'" + (string.IsNullOrEmpty(filter) ? string.Empty : " AND " + filter));

                    // Collects the codes of links flagged "S" into a quoted list. Links to 4300005
                    // and 4300009 give "'4300005','4300009'".
                    foreach(DataRow cuentaFicha in cuentasFicha)
                    {
                        if (Convert.ToString(cuentaFicha["INCLUIRSUGERENCIA"]) == "S")
                        {
                            if (!string.IsNullOrEmpty(filterSign))
                            {
                                filterSign += ",";
                            }

                            filterSign = filterSign + "'" + cuentaFicha["CODIGOSUBCTA"].ToString() + "'";
                        }
                    }

                    DataRow[] rows = null;

                    // When the NIF has no flagged link, every SUBCTA row is selected, so all of
                    // them receive the lower order value below.
                    if (string.IsNullOrEmpty(filterSign))
                    {
                        rows = mContextData.SUBCTA.Select();
                    }
                    else
                    {
                        rows = mContextData.SUBCTA.Select(string.Format("CODIGO IN ({0})",filterSign));
                    }

                    // A lone match gets 100000 and several matches get 20000; both sort ahead of
                    // the 200000 reset. For example, one linked account ends at 100000 while the
                    // rest stay at 200000, so it is listed first.
                    if (rows.Length == 1)
                    {
                        setSugerenciaCuenta(rows, 100000);
                    }
                    else
                    {
                        setSugerenciaCuenta(rows, 20000);
                    }
                    
                    // The filter is turned back to CODIGO for use on SUBCTA, so
                    // "SUBSTRING(CODIGOSUBCTA,1,2)" becomes "SUBSTRING(CODIGO,1,2)". An empty
                    // filter, as for non_defined, stays empty and the view then holds every
                    // account.
                    filter = filter.Replace("CODIGOSUBCTA", "CODIGO");

                    // The view is not narrowed to the linked accounts. It holds all accounts of
                    // the matching nature, with the linked ones first because of their lower
                    // ORDENSUGERENCIA.
                    viewCuentasTercero = new DataView(mContextData.SUBCTA, filter, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                }

                return viewCuentasTercero;
            }

            // Without a loaded dataset the view is a fixed prefix filter with no sort, and
            // ORDENSUGERENCIA is not touched. The other getCuenta* lookups return the same
            // expression in this case.
            viewCuentasTercero = new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
           
            return viewCuentasTercero;
        }

        /// <summary>
        /// Obtención de la cuenta de Ingreso/Gasto.
        /// </summary>
        /// <param name="codSubctaTercero">Códio de subcuenta de tercero.</param>
        /// <param name="invoiceType">Tipo de factura.</param>
        /// <returns>Lista de cuentas contables asociadas a Ingreso/Gasto.</returns>
        public DataView getCuentaIngresoGasto(string codSubctaTercero, InvoiceType invoiceType)
        {
            // Returns income or expense accounts for the invoice. Those reached through
            // SUBCTA_SUBCTA links from the third party's account are ranked first.
            DataView viewCuentasGastoIngreso = new DataView();

            if (initialized == true)
            {
                setSugerenciaCuenta(mContextData.SUBCTA);

                // Only links flagged "S" whose CODIGOSUBCTA_2 equals the given code count, and
                // their CODIGOSUBCTA_1 values become prefixes in the chain below.
                DataRow[] rows = mContextData.SUBCTA_SUBCTA.Select("CODIGOSUBCTA_2 = '" + codSubctaTercero + "' AND INCLUIRSUGERENCIA = 'S'");

                string filterSign = @"SUBSTRING(CODIGO,1,1) IN ('6','7') OR SUBSTRING(CODIGO,1,2) IN ('32','33') OR SUBSTRING(CODIGO,1,3) IN ('322','323') OR SUBSTRING(CODIGO,1,4) IN('7093')";
                string filterCoincidence = string.Empty;

                // The invoice type picks the prefix list: one list for emitida, another for
                // recibida, and both lists together for any other value.
                if (invoiceType == InvoiceType.emitida)
                {
                    // Each list is wrapped in parentheses, because it is concatenated straight
                    // after "IN ".
                    filterCoincidence = "('61','71','33','323','7093') ";
                }
                else if (invoiceType == InvoiceType.recibida)
                {
                    filterCoincidence = "('60','70','32','322')";
                }
                else
                {
                    filterCoincidence = "('60','70','32','322','61','71','33','323','7093')";
                }
                // Each code is a group prefix of its own length, two to four digits.
                filterCoincidence = "(SUBSTRING(CODIGO,1,2) IN " + filterCoincidence + " OR SUBSTRING(CODIGO,1,3) IN " + filterCoincidence + " OR SUBSTRING(CODIGO,1,4) IN " + filterCoincidence + ")";

                //fitro de coincidencia para los criterios de la ficha
                foreach (DataRow row in rows)
                {
                    // Each linked code is ORed onto the chain as a prefix match, so code "6000001"
                    // adds " OR CODIGO LIKE '6000001%'". Trim removes padding that would otherwise
                    // sit before the wildcard.
                    filterSign = filterSign + " OR CODIGO LIKE '" + row["CODIGOSUBCTA_1"].ToString().Trim() + "%'"; 
                }

                filterSign += "";
                // The OR chain is parenthesised, because AND binds tighter than OR. The prefix IN
                // test therefore applies to the whole chain, not only to its last term.
                DataRow[] rowsSubcta = mContextData.SUBCTA.Select("(" + filterSign + ") AND " + filterCoincidence);

                // One selected account gets 100000 and several get 20000, so they sort ahead of
                // the 200000 reset.
                if (rowsSubcta.Length == 1)
                {
                    setSugerenciaCuenta(rowsSubcta, 100000);
                }
                else
                {
                    setSugerenciaCuenta(rowsSubcta, 20000);
                }

                     // The returned view uses only the type's prefix filter. It lists every
                     // account of that kind, with the rows ranked above first.
                     viewCuentasGastoIngreso = new DataView(mContextData.SUBCTA, filterCoincidence, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);

                    return viewCuentasGastoIngreso;
                }
            


            // When the dataset is not loaded, the view uses the same fixed prefix expression as
            // the other lookups' fallbacks, unsorted.
            viewCuentasGastoIngreso = new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);

            return viewCuentasGastoIngreso;
        }

        /// <summary>
        /// Obtención de la cuenta de IVA.
        /// </summary>
        /// <param name="codSubctaTercero">Código de subcuenta de tercero.</param>
        /// <param name="porcentajeIVA">Porcentaje de IVA.</param>
        /// <param name="invoiceType">Tipo de factura.</param>
        /// <returns>Lista de cuentas contables asociadas a IVA.</returns>
        public DataView getCuentaIVA(string codSubctaTercero, decimal porcentajeIVA, InvoiceType invoiceType)
        {
            // Candidates are SUBCTAIMPUESTO rows of tax type 1 at the requested rate. One
            // candidate is returned alone; several are ranked using SUBCTA_SUBCTA links from the
            // third party's account.
            DataView viewCuentasIVA = null;

            if (initialized == true)
            {
                // InvariantCulture fixes '.' as the decimal separator in the filter text, so 21.5m
                // becomes "PORCENTAJEIMPUESTO = 21.5" whatever the thread culture.
                NumberFormatInfo provider = CultureInfo.InvariantCulture.NumberFormat;
                string tipoImpuesto = "1";
                string stmFilter1 = "TIPOIMPOSITIVO = " + tipoImpuesto;
                string stmFilter2 = "PORCENTAJEIMPUESTO = " + porcentajeIVA.ToString(provider);
                string stmFilter3 = string.Empty;
                string stmFilter4 = string.Empty;
                string stmFilter5 = string.Empty;

                setSugerenciaCuenta(mContextData.SUBCTA);

                // The invoice side picks the first digit of the tax account: 4 for emitida, 2 for
                // recibida, and either for any other value.
                if (invoiceType == InvoiceType.emitida)
                {
                    stmFilter3 = "CODIGO LIKE '4%'";
                }
                else if (invoiceType == InvoiceType.recibida)
                {
                    stmFilter3 = "CODIGO LIKE '2%'";
                }
                else
                {
                    stmFilter3 = "(CODIGO LIKE '4%' OR CODIGO LIKE '2%')";
                }

                // For an emitida invoice at 21 this yields "TIPOIMPOSITIVO = 1 AND
                // PORCENTAJEIMPUESTO = 21 AND CODIGO LIKE '4%'".
                stmFilter1 = (stmFilter1 + " AND " + stmFilter2) + " AND " + stmFilter3;

                DataRow[] rowsSubctaImpuesto = mContextData.SUBCTAIMPUESTO.Select(stmFilter1);

                // With no tax account for this rate and side, the fixed fallback view is returned,
                // unsorted.
                if (rowsSubctaImpuesto.Length == 0)
                {
                    return new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
                }
                else
                {
                    // A single candidate is ranked 100000 and the view is restricted to that one
                    // code.
                    if (rowsSubctaImpuesto.Length == 1)
                    {
                        stmFilter4 = "CODIGO" + " = '" + rowsSubctaImpuesto[0]["CODIGO"] + "'";

                        DataRow[] rowsSubcta = mContextData.SUBCTA.Select(stmFilter4);

                        setSugerenciaCuenta(rowsSubcta, 100000);

                        viewCuentasIVA = new DataView(mContextData.SUBCTA, stmFilter4, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                        return viewCuentasIVA;
                    }
                    else
                    {
                        // With several candidates, links from the third party's account narrow
                        // them. A link must have the same rate, the same first digit on
                        // CODIGOSUBCTA_1, and '9' as its third character. SUBSTRING is 1-based, so
                        // "4790001" qualifies and "4720001" does not.
                        DataRow[] rowsSubcta = mContextData.SUBCTA_SUBCTA.Select("CODIGOSUBCTA_2 = '" + codSubctaTercero + "'" + " AND INCLUIRSUGERENCIA = 'S' AND " + stmFilter2.Replace(",", ".") + " AND " + stmFilter3.Replace("CODIGO", "CODIGOSUBCTA_1") + " AND SUBSTRING(CODIGOSUBCTA_1,3,1) = '9'");

                        // When no link qualifies, the view lists every candidate and none is
                        // ranked; all keep 200000.
                        if (rowsSubcta.Length == 0)
                        {
                            // The loop leaves a trailing ",'", closed here with "')". For codes A
                            // and B this gives "CODIGO IN ('A','B','')": every list built this way
                            // ends with an empty-string entry, which matches no account.
                            stmFilter4 = "CODIGO" + " IN ('";

                            foreach (DataRow rowSubctaImpuesto in rowsSubctaImpuesto)
                            {
                                stmFilter4 = stmFilter4 + rowSubctaImpuesto["CODIGO"].ToString().Trim() + "','";
                            }

                            stmFilter4 = stmFilter4 + "')";

                            viewCuentasIVA = new DataView(mContextData.SUBCTA, stmFilter4, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                            return viewCuentasIVA;
                        }
                        else
                        {
                            if (rowsSubcta.Length > 0)
                            {
                                stmFilter4 = "CODIGO" + " IN ('";

                                foreach (DataRow rowSubcta in rowsSubcta)
                                {
                                    stmFilter4 = stmFilter4 + rowSubcta["CODIGOSUBCTA_1"].ToString().Trim() + "','";
                                }

                                stmFilter4 = stmFilter4 + "')";

                                // Only the linked codes are ranked: 100000 for one and 20000 for
                                // several.
                                DataRow[] rows = mContextData.SUBCTA.Select(stmFilter4);

                                if (rows.Length == 1)
                                {
                                    setSugerenciaCuenta(rows, 100000);
                                }
                                else
                                {
                                    setSugerenciaCuenta(rows, 20000);
                                }


                                // The view is rebuilt from all candidates, so unlinked ones stay
                                // visible below the ranked ones.
                                stmFilter5 = "CODIGO" + " IN ('";

                                foreach (DataRow rowSubctaImpuesto in rowsSubctaImpuesto)
                                {
                                    stmFilter5 = stmFilter5 + rowSubctaImpuesto["CODIGO"].ToString().Trim() + "','";
                                }

                                stmFilter5 = stmFilter5 + "')";

                                viewCuentasIVA = new DataView(mContextData.SUBCTA, stmFilter5, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                            }
                        }
                    }
                }
            }
            else
            {
                // When the dataset is not loaded, the fixed fallback view is returned without a
                // sort.
                viewCuentasIVA = new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
            }

            return viewCuentasIVA;
        }

        /// <summary>
        /// Obtención de la cuenta de retención
        /// </summary>
        /// <param name="codSubctaTercero">Código de la subcuenta de tercero.</param>
        /// <param name="porcentajeRetencion">Porcentaje de retención.</param>
        /// <param name="invoiceType">Tipo de factura.</param>
        /// <returns>Lista de cuentas contables asociadas a Retención.</returns>
        public DataView getCuentaRetencion(string codSubctaTercero, decimal porcentajeRetencion, InvoiceType invoiceType)
        {
            // Follows the same flow as getCuentaIVA, but with tax type 2 and accounts under 4751.
            DataView viewCuentasRetencion = null;

            if (initialized == true)
            {
                NumberFormatInfo provider = CultureInfo.InvariantCulture.NumberFormat;
                string tipoImpuesto = "2";
                string stmFilter1 = "TIPOIMPOSITIVO = " + tipoImpuesto;
                string stmFilter2 = "PORCENTAJEIMPUESTO = " + porcentajeRetencion.ToString(provider);
                string stmFilter3 = string.Empty;
                string stmFilter4 = string.Empty;
                string stmSort = string.Empty;

                setSugerenciaCuenta(mContextData.SUBCTA);

                // emitida and recibida both use the 4751 prefix, while any other type requires the
                // code to equal '4751' exactly. "4751001" passes for a typed invoice but not for
                // non_defined.
                if (invoiceType == InvoiceType.emitida)
                {
                    stmFilter3 = "CODIGO LIKE '4751%'";
                }
                else if (invoiceType == InvoiceType.recibida)
                {
                    stmFilter3 = "CODIGO LIKE '4751%'";
                }
                else
                {
                    stmFilter3 = "CODIGO = '4751'";
                }

                stmFilter1 = stmFilter1 + " AND " + stmFilter2 + " AND " + stmFilter3;
                // The account filter is rewritten for a column named CODIGOSUBCTA, so "CODIGO LIKE
                // '4751%'" becomes "CODIGOSUBCTA LIKE '4751%'". This text becomes the row filter
                // of the view returned on the linked-account path.
                stmSort = stmFilter3.Replace("CODIGO", "CODIGOSUBCTA");

                DataRow[] rowsSubctaImpuesto = mContextData.SUBCTAIMPUESTO.Select(stmFilter1);

                // With no candidate for this rate, the fixed fallback view is returned, unsorted.
                if (rowsSubctaImpuesto.Length == 0)
                {
                    return new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
                }
                else
                {
                    // A single candidate is ranked 100000 and the view is restricted to that code.
                    if (rowsSubctaImpuesto.Length == 1)
                    {
                        stmFilter4 = "CODIGO = '" + rowsSubctaImpuesto[0]["CODIGO"] + "'";

                        DataRow[] rows =mContextData.SUBCTA.Select(stmFilter4);

                        setSugerenciaCuenta(rows, 100000);

                        viewCuentasRetencion = new DataView(mContextData.SUBCTA, stmFilter4, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                        return viewCuentasRetencion;
                    }
                    else
                    {
                        // The narrowing matches the VAT lookup: links from the third party's
                        // account at the same rate, under 4751 on CODIGOSUBCTA_1, with '9' as the
                        // third character.
                        DataRow[] rowsSubcta = mContextData.SUBCTA_SUBCTA.Select("CODIGOSUBCTA_2 = '" + codSubctaTercero + "'" + " AND INCLUIRSUGERENCIA = 'S' AND " + stmFilter2.Replace(",", ".") + " AND " + stmFilter3.Replace("CODIGO", "CODIGOSUBCTA_1") + " AND SUBSTRING(CODIGOSUBCTA_1,3,1) = '9'");

                        // When no link qualifies, the view lists every candidate unranked.
                        if (rowsSubcta.Length == 0)
                        {
                               stmFilter4 = "CODIGO IN ('";

                            foreach (DataRow rowSubctaImpuesto in rowsSubctaImpuesto)
                            {
                                stmFilter4 = stmFilter4 + rowSubctaImpuesto["CODIGO"].ToString().Trim() + "','";
                            }

                            stmFilter4 = stmFilter4 + "')";

                            viewCuentasRetencion = new DataView(mContextData.SUBCTA, stmFilter4, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                            return viewCuentasRetencion;
                        }
                        else
                        {
                            if (rowsSubcta.Length > 0)
                            {
                                stmFilter4 = "CODIGO IN ('";

                                foreach (DataRow rowSubcta in rowsSubcta)
                                {
                                    stmFilter4 = stmFilter4 + rowSubcta["CODIGOSUBCTA_1"].ToString().Trim() + "','";
                                }

                                stmFilter4 = stmFilter4 + "')";


                                 DataRow[] rows =mContextData.SUBCTA.Select(stmFilter4);

                                // Linked codes that exist in SUBCTA are ranked: 100000 for one and
                                // 20000 for several.
                                if (rows.Length == 1)
                                {
                                    setSugerenciaCuenta(rows, 100000);
                                }
                                else
                                {
                                    setSugerenciaCuenta(rows, 20000);
                                }

                                viewCuentasRetencion = new DataView(mContextData.SUBCTA, stmSort, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                            }

                        }
                    }
                }


            }
            else
            {
                viewCuentasRetencion = new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);

              
            }

            return viewCuentasRetencion;
        }

        /// <summary>
        /// Obtener cuentas de recargo de equivalencia
        /// </summary>
        /// <param name="codSubctaTercero">Código de la subcuenta de tercero.</param>
        /// <param name="porcentajeRecEquivalencia">Porcentaje de recargo de equivalencia.</param>
        /// <param name="invoiceType">Tipo de factura.</param>
        /// <returns>Lista de cuentas contables asociadas a Recargo de equivalencia.</returns>
        public DataView getCuentaRecargoEquivalencia(string codSubctaTercero, decimal porcentajeRecEquivalencia, InvoiceType invoiceType)
        {
            DataView viewCuentasRecEquivalencia = new DataView();

            if (initialized == true)
            {
                // The surcharge lookup runs only for emitida. recibida, non_defined and their
                // aliases get the fixed fallback view before any reset.
                if ((invoiceType == InvoiceType.recibida) || (invoiceType == InvoiceType.non_defined))
                {
                    return new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
                }

                NumberFormatInfo provider = CultureInfo.InvariantCulture.NumberFormat;
                // There is no account-prefix filter here, so a tax-type 3 row at this rate counts
                // whatever its code's first digit. The rate is rendered with '.' as the separator.
                string stmFilter = "PORCENTAJEIMPUESTO = " + porcentajeRecEquivalencia.ToString(provider);
                string stmFilterOp = string.Empty;
                string stmFilter1 = "TIPOIMPOSITIVO = " + "3";
                
                setSugerenciaCuenta(mContextData.SUBCTA);

                DataRow[] rowsSubctaImpuesto = mContextData.SUBCTAIMPUESTO.Select(stmFilter1 + " AND " + stmFilter);

                // With no candidate, the fixed fallback view is returned, unsorted.
                if (rowsSubctaImpuesto.Length == 0)
                {
                    return new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
                }
                else
                {
                    if (rowsSubctaImpuesto.Length == 1)
                    {

                        // A single candidate is ranked 100000 and the view is restricted to that
                        // code.
                        stmFilterOp = "CODIGO" + " = '" + rowsSubctaImpuesto[0]["CODIGO"] + "'";
                        DataRow[] rowsSubcta = mContextData.SUBCTA.Select(stmFilterOp);

                        setSugerenciaCuenta(rowsSubcta, 100000);

                        viewCuentasRecEquivalencia = new DataView(mContextData.SUBCTA, stmFilterOp, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);

                        return viewCuentasRecEquivalencia;
                    }
                    else
                    {
                        // The code is trimmed here, so a null codSubctaTercero throws
                        // NullReferenceException. The VAT and withholding lookups concatenate it
                        // without trimming.
                        DataRow[] rowsSubcta = mContextData.SUBCTA_SUBCTA.Select("CODIGOSUBCTA_2 = '" + codSubctaTercero.Trim() + "'" + " AND INCLUIRSUGERENCIA = 'S' AND " + stmFilter.Replace(",", ".") + " AND SUBSTRING(CODIGOSUBCTA_1,3,1) = '9'");

                        // When no link qualifies, the view lists every candidate unranked.
                        if (rowsSubcta.Length == 0)
                        {
                            stmFilterOp = "CODIGO" + " IN ('";

                            foreach (DataRow rowSubctaImpuesto in rowsSubctaImpuesto)
                            {
                                stmFilterOp = stmFilterOp + rowSubctaImpuesto["CODIGO"].ToString().Trim() + "','";
                            }

                            stmFilterOp = stmFilterOp + "')";

                            viewCuentasRecEquivalencia = new DataView(mContextData.SUBCTA, stmFilterOp, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);
                            return viewCuentasRecEquivalencia;
                        }
                        else
                        {
                            if (rowsSubcta.Length > 0)
                            {
                                stmFilterOp = "CODIGO" + " IN ('";

                                foreach (DataRow rowSubcta in rowsSubcta)
                                {
                                    stmFilterOp = stmFilterOp + rowSubcta["CODIGOSUBCTA_1"].ToString().Trim() + "','";
                                }

                                stmFilterOp = stmFilterOp + "')";

                                DataRow[] rows = mContextData.SUBCTA.Select(stmFilterOp);

                                // Linked codes are ranked: 100000 for one and 20000 for several.
                                if (rows.Length == 1)
                                {
                                    setSugerenciaCuenta(rows, 100000);
                                }
                                else
                                {
                                    setSugerenciaCuenta(rows, 20000);
                                }

                                // The list is rebuilt from all candidates, so the view shows
                                // unlinked ones below the ranked ones.
                                stmFilterOp = "CODIGO" + " IN ('";

                                foreach (DataRow rowSubctaImpuesto in rowsSubctaImpuesto)
                                {

                                    stmFilterOp = stmFilterOp + rowSubctaImpuesto["CODIGO"].ToString().Trim() + "','";
                                }

                                stmFilterOp = stmFilterOp + "')";
                            }
                        }

                        // This line is reached only after links were found, because the no-link
                        // case returned above, so stmFilterOp holds the full candidate list.
                        viewCuentasRecEquivalencia = new DataView(mContextData.SUBCTA, stmFilterOp, "ORDENSUGERENCIA", DataViewRowState.CurrentRows);

                        return viewCuentasRecEquivalencia;
                    }
                }
            }
            else
            {
                viewCuentasRecEquivalencia = new DataView(mContextData.SUBCTA, "SUBSTRING(CODIGO,1,2) IN ('40','41','43','44') OR SUBSTRING(CODIGO,1,3) IN('161','162','173','174','511','512','523') OR SUBSTRING(CODIGO,1,4) IN('5572')", string.Empty, DataViewRowState.CurrentRows);
            }

            return viewCuentasRecEquivalencia;
        }

        /// <summary>
        /// Validacion de entidad con cuentas asociadas
        /// </summary>
        /// <param name="NIF">NIF de la entidad</param>
        /// <param name="rolNIF">Indica si es Emisor o Receptor en factura</param>
        /// <returns></returns>
        public bool ExistsAccountEntity(string NIF, TerceroType rolNIF)
        {
            // The result is false both when the dataset is not loaded and when no link matches, so
            // the two cases cannot be told apart from it.
            if (initialized == true)
            {
                string accountFilter = string.Empty;

                if (rolNIF == TerceroType.emisor)
                {
                    // The nature filter is rewritten to the CUENTA column, so
                    // "SUBSTRING(CODIGOSUBCTA,1,2)" becomes "SUBSTRING(CUENTA,1,2)". emisor uses
                    // the 40/41 family, and receptor uses 43/44.
                    accountFilter = " AND ( " + FILTER_NATURALEZA_CUENTA_EMISOR.Replace("CODIGOSUBCTA", "CUENTA") + ")";
                }
                else if(rolNIF == TerceroType.receptor)
                {
                    accountFilter = " AND ( " + FILTER_NATURALEZA_CUENTA_RECEPTOR.Replace("CODIGOSUBCTA", "CUENTA") + ")";
                }
                else
                {
                    accountFilter = string.Empty;
                }

                // The NIF is matched exactly as given, with no trimming or case change. Any
                // matching row yields true.
                DataRow[] rows =mContextData.SUBCTA_ENTIDAD.Select("NIF = " + "'" + NIF + "'" + accountFilter);
                return rows.Length > 0 ? true : false;
            }

            return false;
        }

        /// <summary>
        /// definición del orden de sugerencia
        /// </summary>
        /// <param name="dataTable">Proporciona la tabla a la que se desea definir el orden de sugerencia</param>
        private static void setOrdenSugerencia(DataTable dataTable)
        {
            // Adds ORDENSUGERENCIA as an Int32 column only when it is absent, so repeated calls
            // leave the schema unchanged. Values in the new column start as DBNull until the reset
            // below fills them.
            if (dataTable.Columns.IndexOf("ORDENSUGERENCIA") == -1)
            {
                DataColumn dataColumn = new DataColumn();
                dataColumn.DataType = typeof(Int32);
                dataColumn.ColumnName = "ORDENSUGERENCIA";
                dataTable.Columns.Add(dataColumn);
            }
        }

        /// <summary>
        /// resetear el orden de sugerencia
        /// </summary>
        /// <param name="dataTable">Proporciona la tabla cuyo ordenación de sugerencia se quiere resetear</param>
        private static void setSugerenciaCuenta(DataTable dataTable)
        {
            // Ensures the column exists before any row is written, which the array overload relies
            // on when it is called afterwards on rows of this table.
            if (dataTable.Columns.IndexOf("ORDENSUGERENCIA") == -1)
            {
                setOrdenSugerencia(dataTable);
            }

            // Every row is set to 200000, above the 100000 and 20000 marks, so an ascending sort
            // on this column lists marked rows first.
            foreach (DataRow row in dataTable.Rows)
            {
                row["ORDENSUGERENCIA"] = 200000;
            }
        }

        /// <summary>
        /// establece el orden de sugerencia
        /// </summary>
        /// <param name="tableRows">filas a las que se desea sugerir una cuenta</param>
        /// <param name="order">orden de la sugerencia</param>
        private static void setSugerenciaCuenta(DataRow[] tableRows, int order)
        {
            // Writes the order only on the given rows; an empty array changes nothing. The rows'
            // table must already have the column, so the DataTable overload has to run first, as
            // each lookup does.
            foreach (DataRow row in tableRows)
            {
                row["ORDENSUGERENCIA"] = order;
            }
        }
    }
}
