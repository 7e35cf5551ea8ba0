/*
 * Checks the ledger accounts assigned to a recognized invoice against the candidate accounts an
 * AccountingExpert returns, and collects errors and suggested replacements in a ValidationResult.
 * Validate checks the total account first, because its code, or a suggested replacement for it, is
 * what the candidate queries for every tax group receive. It then walks tax groups 1 to 4. For
 * each group it reads seven amounts and rates from the invoice fields, using -1 for any value that
 * is missing or unreadable. It then checks the base, VAT, surcharge and withholding accounts, each
 * through ValidateTaxgroupAccount. The result is all right when there are no errors or when the
 * error and suggestion counts match.
 */
using System;
using System.Linq;
using Elredor.ContamaticaUtils.Data;
using System.Data;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Holds no state: every member is static, so each result depends only on the arguments and on
    /// what the AccountingExpert queries return.
    /// </summary>
    public class InvoiceAccountingValidator
    {
        //Maximo Numero de Grupos de datos tributarios en una factura
        public static readonly int MAX_TAG_GROUPS = 4;

        /// <summary>
        /// Builds a new ValidationResult on every call. asientos supplies the accounts already
        /// assigned, xml_validacion supplies the vendor and entity tables, and accounting_expert
        /// supplies candidate accounts. Errors and suggestions are keyed by tag names from Starts,
        /// and group tags carry the one-based group number.
        /// </summary>
        public static ValidationResult Validate(SemanticRegionCollection invoice_data, InvoiceContextData xml_validacion, InvoiceEntries asientos, DataRow third_party,
            AccountingExpert.InvoiceType invoice_type, AccountingExpert accounting_expert)
        {
            ValidationResult validation_result = new ValidationResult();

            // Any of these tables may be null or may hold rows for several groups. The lookups
            // below accept null and use only the first matching row.
            DataTable base_account_table = asientos.SUBCUENTABASEIMPONIBLE;
            DataTable vat_account_table = asientos.SUBCUENTAIVA;
            DataTable rec_account_table = asientos.SUBCUENTARECARGO;
            DataTable discount_account_table = asientos.SUBCUENTARETENCION;
            DataTable total_account_table = asientos.SUBCUENTATOTAL;

            // This is the same table the vendor lookup below queries through
            // xml_validacion.SUBCTA. It is also passed as all_accounts to
            // ValidateNetAmountAccount.
            DataTable vendor_account_table = xml_validacion.SUBCTA;


            // With no invoice data nothing is checked, so the result keeps zero errors and
            // AllRight ends true.
            if (invoice_data != null)
            {
                //Numero de grupos de impuestos
                int base_imponible_group_count = invoice_data.GetGroupCount("BASEIMPONIBLE");

                //Value suggested by the algorithm
                string suggested_value = string.Empty;
                // Every check below overwrites this value, so an error from one check never
                // carries over into the next.
                ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

                //Setup initial total account
                DataRow total_account = total_account_table != null && total_account_table.Rows.Count > 0 ? total_account_table.Rows[0] : null;
                // The as cast gives null when the column holds DBNull. Every group check sends
                // this code to its candidate query, so replacing it below changes the candidates
                // for all four groups.
                string current_total_account_code = total_account != null ? total_account[Starts.CODIGOSUBCUENTAFICHERO] as string : null;

                //Validate

                #region SemanticElements

                et = ValidateTotalAccount(accounting_expert, total_account, third_party, invoice_type, ref suggested_value);
                // This branch is taken when the total account is missing, or when it is not among
                // the accounts registered for the third party's CIF.
                if (et != ValidationResult.ErrorType.None)
                {
                    validation_result.AddError(new ValidationResult.Error(et, Starts.CUENTATOTAL));

                    //sugerencias

                    //la subcuenta total que deberíamos utilizar
                    if (suggested_value != string.Empty)
                    {
                        // Only a non-empty suggestion replaces the code. Without one, the groups
                        // are looked up with the rejected code.
                        validation_result.SuggestedValues.Add(Starts.CUENTATOTAL, suggested_value);

                        //Use it for internal validation
                        current_total_account_code = suggested_value;
                    }
                }
                else
                {
                    #region VendorData

                    //Valor sugerido para el tercero
                    string supplier_cif = third_party == null ? string.Empty : (string)third_party[Starts.CIFNIFTERCERO];

                    //Sin tercero, lo buscamos a partir de la subcuenta total
                    if (total_account != null && supplier_cif == string.Empty)
                    {
                        // Unlike the as cast above, this is a direct cast, so it relies on the
                        // code column holding a string.
                        string current_total_account = (string)total_account[Starts.CODIGOSUBCUENTAFICHERO];
                        // Finds the vendor sub-account rows whose code equals the total account
                        // code. Doubling single quotes keeps a code such as 12'3 a valid literal
                        // in the Select filter ('12''3').
                        DataRow[] vendor_candidates = xml_validacion.SUBCTA.Select(string.Format(" {0} = '{1}'", xml_validacion.SUBCTA.CODIGOSUBCUENTAColumn.ColumnName, current_total_account.Replace("'", "''")));
                        if (vendor_candidates.Length > 0 && vendor_candidates[0][Starts.CIFNIFTERCERO] != DBNull.Value)
                        {
                            // Only the first matching vendor row is used.
                            supplier_cif = (string)vendor_candidates[0][Starts.CIFNIFTERCERO];
                            //verificar que tengamos un NIF reconocido
                            if (supplier_cif != string.Empty && ValidateCIF(supplier_cif))
                            {
                                // Looks up the entity whose NIF equals the CIF, and only after
                                // ValidateCIF accepts that CIF.
                                DataRow[] third_party_candidates = xml_validacion.ENTIDAD.Select(string.Format(" {0} = '{1}'", xml_validacion.ENTIDAD.NIFColumn.ColumnName, supplier_cif.Replace("'", "''")));
                                // The suggestion stored is the whole first matching entity row,
                                // not a code string.
                                if (third_party_candidates.Length > 0)
                                {
                                    //Solamente Informamos del tercero
                                    validation_result.SuggestedValues.Add(Starts.CIFNIFTERCERO, third_party_candidates[0]);
                                }
                            }
                        }
                    }

                    #endregion
                }

                #endregion

                #region TaxableGroup

                // All four groups are visited whatever the invoice holds. Groups absent from the
                // invoice are therefore still checked, which is how an account left on an empty
                // group gets reported.
                for (int base_imponible_group = 1; base_imponible_group <= MAX_TAG_GROUPS; base_imponible_group++)
                {
                    // The group's fields are read once and shared by the four account checks.
                    // Missing or unreadable values come back as -1.
                    AccountingExpert.BaseImponibleStruct tax_group_data = GetTaxGroupData(invoice_data, base_imponible_group);

                    //Base
                    DataRow[] r = base_account_table != null ? base_account_table.Select(string.Format(" {0} = {1}", InvoiceBankFileStruct.Keys.GRUPOBASEIMPONIBLE, base_imponible_group - 1)) : null;
                    // Account tables number groups from zero, while invoice fields and tag names
                    // number them from one: group 1 matches rows where GRUPOBASEIMPONIBLE = 0.
                    // Only the first match is checked, and no match means no account is assigned.
                    DataRow netamout_account = r != null && r.Length > 0 ? r[0] : null;
                    // suggested_value is passed by ref. When a check is skipped it keeps an
                    // earlier value, but the result is then None, so that value is not read.
                    et = ValidateNetAmountAccount(accounting_expert, vendor_account_table, tax_group_data, netamout_account, third_party, invoice_type, current_total_account_code, ref suggested_value);
                    if (et != ValidationResult.ErrorType.None)
                    {
                        // Filling the Starts format string with the group number gives each group
                        // its own key. Errors and suggestions of different groups therefore never
                        // share a tag.
                        string tag_name = string.Format(Starts.CUENTABASEIMPONIBLE, base_imponible_group);
                        validation_result.AddError(new ValidationResult.Error(et, tag_name));

                        if (suggested_value != string.Empty)
                        {
                            validation_result.SuggestedValues.Add(tag_name, suggested_value);
                        }
                    }

                    //VAT
                    DataRow[] r1 = vat_account_table != null ? vat_account_table.Select(string.Format(" {0} = {1}", InvoiceBankFileStruct.Keys.GRUPOBASEIMPONIBLE, base_imponible_group - 1)) : null;
                    DataRow vat_account = r1 != null && r1.Length > 0 ? r1[0] : null;
                    // VAT, surcharge and withholding checks receive no account table, only the
                    // group data, the third party and the total account code.
                    et = ValidateVatRateAccount(accounting_expert, tax_group_data, vat_account, third_party, invoice_type, current_total_account_code, ref suggested_value);
                    if (et != ValidationResult.ErrorType.None)
                    {
                        string tag_name = string.Format(Starts.CUENTAIVA, base_imponible_group);
                        validation_result.AddError(new ValidationResult.Error(et, tag_name));

                        if (suggested_value != string.Empty)
                        {
                            validation_result.SuggestedValues.Add(tag_name, suggested_value);
                        }
                    }

                    //Rec
                    DataRow[] r2 = rec_account_table != null ? rec_account_table.Select(string.Format(" {0} = {1}", InvoiceBankFileStruct.Keys.GRUPOBASEIMPONIBLE, base_imponible_group - 1)) : null;
                    DataRow rec_account = r2 != null && r2.Length > 0 ? r2[0] : null;
                    et = ValidateRecAccount(accounting_expert, tax_group_data, rec_account, third_party, invoice_type, current_total_account_code, ref suggested_value);
                    if (et != ValidationResult.ErrorType.None)
                    {
                        string tag_name = string.Format(Starts.CUENTARECARGO, base_imponible_group);
                        validation_result.AddError(new ValidationResult.Error(et, tag_name));

                        if (suggested_value != string.Empty)
                        {
                            validation_result.SuggestedValues.Add(tag_name, suggested_value);
                        }
                    }

                    //Disccounts
                    DataRow[] r3 = discount_account_table != null ? discount_account_table.Select(string.Format(" {0} = {1}", InvoiceBankFileStruct.Keys.GRUPOBASEIMPONIBLE, base_imponible_group - 1)) : null;
                    DataRow disccount_account = r3 != null && r3.Length > 0 ? r3[0] : null;
                    // The account comes from SUBCUENTARETENCION and the field checked is
                    // porcentaje_retencion.
                    et = ValidateDiscountAccount(accounting_expert, tax_group_data, disccount_account, third_party, invoice_type, current_total_account_code, ref suggested_value);
                    if (et != ValidationResult.ErrorType.None)
                    {
                        string tag_name = string.Format(Starts.CUENTARETENCION, base_imponible_group);
                        validation_result.AddError(new ValidationResult.Error(et, tag_name));

                        if (suggested_value != string.Empty)
                        {
                            validation_result.SuggestedValues.Add(tag_name, suggested_value);
                        }
                    }
                }

                #endregion
            }

            //Propagate the conclusion
            validation_result.AllRight = validation_result.ErrorList.Count == 0
                || validation_result.ErrorList.Count == validation_result.SuggestedValues.Count;

            // AllRight, set just above, compares counts only and not which error each suggestion
            // belongs to. For example, two errors with two suggestions pass, and two errors with
            // one suggestion fail.
            return validation_result;
        }


        /// <summary>
        /// A group that has data but no readable taxable base is not checked and returns None.
        /// A wholly empty group is checked only for a superfluous account. all_accounts and
        /// tax_group_data's amount are not used to choose candidates.
        /// </summary>
        public static ValidationResult.ErrorType ValidateNetAmountAccount(
            AccountingExpert accounting_expert,
            DataTable all_accounts,
            AccountingExpert.BaseImponibleStruct tax_group_data,
            DataRow netamout_account,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code,
            ref string suggested_value)
        {
            ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

            // The base amount is passed as the rate argument. Any parsed base, even 0, lets the
            // check run, while -1 means the base was missing or unreadable.
            decimal taxable_amount = tax_group_data.baseimponible;
            //Caso1: Grupo completamente vacio y Cuenta 0 =>Valido
            bool group_is_empty = IsEmptyBaseImponibleStruct(tax_group_data);

            //Caso2: Grupo completamente vacio y Cuenta != 0 =>Error SUPERFLUOUS 
            if (group_is_empty || taxable_amount != -1m)
            {
                //obtenemos las cuentas candidatas
                DataView candidate_accounts = group_is_empty ? null : GetSubcuentasIngresoGasto(accounting_expert, third_party, invoice_type, total_account_code);
                //Validamos
                et = ValidateTaxgroupAccount(
                    tax_group_data,
                    candidate_accounts,
                    netamout_account,
                    true,
                    taxable_amount,
                    out suggested_value);
            }

            return et;
        }

        /// <summary>
        /// The VAT account is checked only when the group has a parsed VAT percentage or is wholly
        /// empty. That percentage selects the candidate accounts. third_party is not used.
        /// </summary>
        public static ValidationResult.ErrorType ValidateVatRateAccount(
            AccountingExpert accounting_expert,
            AccountingExpert.BaseImponibleStruct tax_group_data,            
            DataRow vat_account,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code,
            ref string suggested_value)
        {
            ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

            // The percentage also becomes the rate argument. A group that has a base but no
            // readable VAT percentage skips this check and returns None.
            decimal vat = tax_group_data.porcentaje_iva;
            //Caso1: Grupo completamente vacio y Cuenta 0 =>Valido
            bool group_is_empty = IsEmptyBaseImponibleStruct(tax_group_data);

            //Caso2: Grupo completamente vacio y Cuenta != 0 =>Error SUPERFLUOUS 
            if (group_is_empty || vat != -1m)
            {
                //obtenemos las cuentas candidatas
                DataView candidate_accounts = group_is_empty ? null : GetSubcuentasIva(accounting_expert, tax_group_data, invoice_type, total_account_code);
                //Validamos
                et = ValidateTaxgroupAccount(
                    tax_group_data,
                    candidate_accounts,
                    vat_account,
                    false,
                    vat,
                    out suggested_value);
            }

            return et;
        }

        /// <summary>
        /// The surcharge account is checked only when porcentaje_recequiv was parsed or the group
        /// is wholly empty. In a non-empty group with no surcharge the result is None, even if an
        /// account is present.
        /// </summary>
        public static ValidationResult.ErrorType ValidateRecAccount(
            AccountingExpert accounting_expert,
            AccountingExpert.BaseImponibleStruct tax_group_data,
            DataRow rec_account,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code,
            ref string suggested_value)
        {
            ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

            // The surcharge percentage both gates the check and selects candidates through
            // GetSubcuentasRecargo.
            decimal rec = tax_group_data.porcentaje_recequiv;
            //Caso1: Grupo completamente vacio y Cuenta 0 =>Valido
            bool group_is_empty = IsEmptyBaseImponibleStruct(tax_group_data);

            //Caso2: Grupo completamente vacio y Cuenta != 0 =>Error SUPERFLUOUS 
            if (group_is_empty || rec != -1m)
            {
                //obtenemos las cuentas candidatas
                DataView candidate_accounts = group_is_empty ? null : GetSubcuentasRecargo(accounting_expert, tax_group_data, invoice_type, total_account_code);
                //Validamos
                et = ValidateTaxgroupAccount(
                    tax_group_data,
                    candidate_accounts,
                    rec_account,
                    false,
                    rec,
                    out suggested_value);
            }

            return et;
        }

        /// <summary>
        /// The withholding account is checked only when porcentaje_retencion was parsed or the
        /// group is wholly empty. Its candidates come from getCuentaRetencion.
        /// </summary>
        public static ValidationResult.ErrorType ValidateDiscountAccount(
            AccountingExpert accounting_expert,
            AccountingExpert.BaseImponibleStruct tax_group_data,
            DataRow disccount_account,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code,
            ref string suggested_value)
        {
            ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

            // A parsed withholding percentage of 0 still counts as present and runs the check.
            // Only -1 skips it.
            decimal disccount = tax_group_data.porcentaje_retencion;
            //Caso1: Grupo completamente vacio y Cuenta 0 =>Valido
            bool group_is_empty = IsEmptyBaseImponibleStruct(tax_group_data);

            //Caso2: Grupo completamente vacio y Cuenta != 0 =>Error SUPERFLUOUS 
            if (group_is_empty || disccount != -1m)
            {
                //obtenemos las cuentas candidatas
                DataView candidate_accounts = group_is_empty ? null : GetSubcuentasRetencion(accounting_expert, tax_group_data, invoice_type, total_account_code);
                //Validamos
                et = ValidateTaxgroupAccount(
                    tax_group_data,
                    candidate_accounts,
                    disccount_account,
                    false,
                    disccount,
                    out suggested_value);
            }

            return et;
        }

        /// <summary>
        /// Checks the total account against the accounts registered for the third party's CIF. An
        /// absent or empty account gives AccountMissing, with a suggestion taken only from the
        /// first candidate. A non-empty account that is not among the candidates gives
        /// AccountWrong. Without a third party, an expert or a valid CIF the candidate view is
        /// empty, so any non-empty account is wrong.
        /// </summary>
        public static ValidationResult.ErrorType ValidateTotalAccount(
            AccountingExpert accounting_expert,
            DataRow total_account,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type,
            ref string suggested_value)
        {
            ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

            //obtenemos las cuentas candidatas
            DataView candidate_accounts = GetSubcuentasTercero(accounting_expert, third_party, invoice_type);
            // Cleared before any branch, so a value left by an earlier check never appears in this
            // result.
            suggested_value = string.Empty;

            string actual_value = total_account != null ? (string)total_account[Starts.CODIGOSUBCUENTAFICHERO] : string.Empty;

            //Caso1: Cuenta vacia
            if (actual_value == string.Empty)
            {
                et = ValidationResult.ErrorType.AccountMissing;
                if (candidate_accounts != null && candidate_accounts.Count > 0)
                {
                    DataRowView view = candidate_accounts[0];

                    // Integer division keeps the digits above the fifth: a type of 123456 gives 1
                    // and is suggested, while 400000 gives 4 and is not. Only the first candidate
                    // is examined here, unlike the full scan in ValidateTaxgroupAccount.
                    int group_type = (int)view[FileStructure.Panel.CuentasProveedorCliente.TIPOSUBCUENTA];
                    //Buscamos la que sea del grupo "1"
                    if (group_type / 100000 == 1)
                    {
                        suggested_value = (string)candidate_accounts[0][FileStructure.Panel.CuentasProveedorCliente.CODIGOSUBCUENTAFICHERO];
                    }
                }
            }
            //Caso2: Comprobamos que la cuenta es válida para nuestro proveedor
            else
            {
                string actual_account = (string)total_account[Starts.CODIGOSUBCUENTAFICHERO];
                // FindAccountInView compares codes as exact, case-sensitive strings.
                bool found_account = FindAccountInView(candidate_accounts, actual_account);

                if (!found_account)
                {
                    et = ValidationResult.ErrorType.AccountWrong;
                }
            }

            return et;
        }

        /// <summary>
        /// Makes the shared decision for every group account. If the group has data and a rate
        /// other than -1, an empty account is AccountMissing and an account outside the candidates
        /// is AccountWrong. If the group has data but the rate is -1, any account gives
        /// AccountMustBeMissing; the four callers here skip that case. If the group is empty, any
        /// account gives MissingTaxs and no account gives None.
        /// </summary>
        public static ValidationResult.ErrorType ValidateTaxgroupAccount(
            AccountingExpert.BaseImponibleStruct tax_group_data,
            DataView candidate_accounts,
            DataRow account_to_validate,
            bool allow_any_account,
            decimal tax_group_rate,
            out string suggested_value)
        {
            ValidationResult.ErrorType et = ValidationResult.ErrorType.None;

            // As an out parameter it is cleared on every call, so callers see a suggestion only
            // when this call made one.
            suggested_value = string.Empty;

            string actual_account = account_to_validate != null ? (string)account_to_validate[Starts.CODIGOSUBCUENTAFICHERO] : string.Empty;
            bool group_is_empty = IsEmptyBaseImponibleStruct(tax_group_data);

            //Caso1: La cuenta es válida (esta en la lista de candidatos);
            if (!group_is_empty && tax_group_rate != -1m)
            {
                // This result can still change below. When candidates exist, none matches and
                // allow_any_account is false, it becomes AccountWrong. The flag therefore only
                // decides which error an empty account reports.
                if (actual_account == string.Empty)
                    et = ValidationResult.ErrorType.AccountMissing;

                if (candidate_accounts != null && candidate_accounts.Count > 0)
                {
                    string sugested_accounnt = string.Empty;

                    //Comprobar si existe
                    int i = 0;
                    bool found = false;
                    // The loop stops at the first match. The suggestion is used only when nothing
                    // matches, and the scan has then covered every row. So the suggestion is the
                    // first candidate whose type divided by 100000 is 1.
                    while (i < candidate_accounts.Count && !found)
                    {
                        DataRowView view = candidate_accounts[i];

                        //Sino tenemos ninguna, sugerimos
                        string temp_account = (string)view[FileStructure.Panel.CuentasProveedorCliente.CODIGOSUBCUENTAFICHERO];
                        int group_type = (int)view[FileStructure.Panel.CuentasProveedorCliente.TIPOSUBCUENTA];
                        if (group_type / 100000 == 1 && sugested_accounnt == string.Empty)
                            sugested_accounnt = temp_account;

                        if (temp_account == actual_account)
                            found = true;
                        ++i;
                    }
                    if (!found)
                    {
                        //No existe en la lista
                        if (allow_any_account == false)
                            et = ValidationResult.ErrorType.AccountWrong;

                        // The suggestion stays empty if no candidate has a type in group 1.
                        suggested_value = sugested_accounnt;
                    }
                }
            }
            //Error: sin impuesto no debe haber cuenta
            else if (!group_is_empty && tax_group_rate == -1m && actual_account != string.Empty)
            {
                et = ValidationResult.ErrorType.AccountMustBeMissing;
            }
            //Error Superfluous
            else if (group_is_empty && actual_account != string.Empty)
            {
                et = ValidationResult.ErrorType.MissingTaxs;
            }

            // This second pass applies to a non-empty account that got through the first checks.
            // With allow_any_account true, an unmatched account arrives here with None and becomes
            // AccountWrong. The same happens to any account when the candidate view is null or
            // empty.
            if (et == ValidationResult.ErrorType.None && actual_account != string.Empty)
            {
                bool found_account = FindAccountInView(candidate_accounts, actual_account);

                if (!found_account)
                {
                    et = ValidationResult.ErrorType.AccountWrong;
                }
            }

            return et;
        }

        /// <summary>
        /// Scans linearly and compares codes as ordinal strings. A null view yields false, so
        /// callers treat having no candidates the same as not finding the account.
        /// </summary>
        private static bool FindAccountInView(DataView candidate_accounts, string actual_account)
        {
            bool found_account = false;
            if (candidate_accounts != null)
            {
                foreach (DataRowView view in candidate_accounts)
                {
                    if ((string)view[FileStructure.Panel.CuentasProveedorCliente.CODIGOSUBCUENTAFICHERO] == actual_account)
                    {
                        found_account = true;
                        break;
                    }
                }
            }

            return found_account;
        }

        /// <summary>
        /// Returns an empty view rather than null when there is no third party, no expert, or the
        /// CIF fails ValidateCIF. FindAccountInView then finds nothing in it.
        /// </summary>
        public static DataView GetSubcuentasTercero(
            AccountingExpert accounting_expert,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type)
        {
            DataView candidate_accounts = new DataView();
            if (third_party != null && accounting_expert != null)
            {
                //Obtenemos el NIF del tercero y comprobamos si parece valido
                string supplier_cif = (string)third_party[Starts.CIFNIFTERCERO];
                if (ValidateCIF(supplier_cif))
                {
                    candidate_accounts = accounting_expert.getCuentaTercero(supplier_cif, invoice_type);
                }
            }

            return candidate_accounts;
        }

        /// <summary>
        /// The third party only gates the query: when it or the expert is null the result is null.
        /// The candidates depend on the total account code and the invoice type.
        /// </summary>
        public static DataView GetSubcuentasIngresoGasto(
            AccountingExpert accounting_expert,
            DataRow third_party,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            DataView candidate_accounts = null;
            if (third_party != null && accounting_expert != null)
            {
                candidate_accounts = accounting_expert.getCuentaIngresoGasto(total_account_code, invoice_type);
            }

            return candidate_accounts;
        }

        /// <summary>
        /// Reads the group's fields from the invoice and hands them to the struct overload. The
        /// group number is the same one-based number Validate's loop uses.
        /// </summary>
        public static DataView GetSubcuentasIva(
            AccountingExpert accounting_expert,
            SemanticRegionCollection fields_collection,
            int base_imponible_group,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            AccountingExpert.BaseImponibleStruct tax_group = GetTaxGroupData(fields_collection, base_imponible_group);
            return GetSubcuentasIva(accounting_expert, tax_group, invoice_type, total_account_code);
        }

        public static DataView GetSubcuentasIva(
            AccountingExpert accounting_expert,
            AccountingExpert.BaseImponibleStruct tax_group,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            // Candidates are selected by the total account code, the group's VAT percentage and
            // the invoice type.
            return accounting_expert.getCuentaIVA(total_account_code, tax_group.porcentaje_iva, invoice_type);
        }

        public static DataView GetSubcuentasRetencion(
            AccountingExpert accounting_expert,
            SemanticRegionCollection fields_collection,
            int base_imponible_group,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            AccountingExpert.BaseImponibleStruct tax_group = GetTaxGroupData(fields_collection, base_imponible_group);
            return GetSubcuentasRetencion(accounting_expert, tax_group, invoice_type, total_account_code);
        }

        public static DataView GetSubcuentasRetencion(
            AccountingExpert accounting_expert,
            AccountingExpert.BaseImponibleStruct tax_group,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            DataView candidate_accounts = null;

            // Candidates are selected by the total account code, the withholding percentage and
            // the invoice type.
            candidate_accounts = accounting_expert.getCuentaRetencion(total_account_code, tax_group.porcentaje_retencion, invoice_type);

            return candidate_accounts;
        }

        public static DataView GetSubcuentasRecargo(
            AccountingExpert accounting_expert,
            SemanticRegionCollection fields_collection,
            int base_imponible_group,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            AccountingExpert.BaseImponibleStruct tax_group = GetTaxGroupData(fields_collection, base_imponible_group);
            return GetSubcuentasRecargo(accounting_expert, tax_group, invoice_type, total_account_code);
        }

        public static DataView GetSubcuentasRecargo(
            AccountingExpert accounting_expert,
            AccountingExpert.BaseImponibleStruct tax_group,
            AccountingExpert.InvoiceType invoice_type,
            string total_account_code)
        {
            DataView candidate_accounts = null;

            // Candidates are selected by the total account code, the surcharge percentage and the
            // invoice type.
            candidate_accounts = accounting_expert.getCuentaRecargoEquivalencia(total_account_code, tax_group.porcentaje_recequiv, invoice_type);

            return candidate_accounts;
        }

        /// <summary>
        /// Builds the group struct one field at a time. A field missing from the collection, or
        /// unreadable by decimal.TryParse under the current culture, becomes -1, so a real value of
        /// -1 looks the same as a missing one. For example, base "100" and VAT "21" with nothing
        /// else give 100, 21 and five -1 values.
        /// </summary>
        public static AccountingExpert.BaseImponibleStruct GetTaxGroupData(SemanticRegionCollection fields_collection, int base_imponible_group)
        {
            AccountingExpert.BaseImponibleStruct tax_group = new AccountingExpert.BaseImponibleStruct();

            //base
            FieldInfo field_info = null;
            field_info = fields_collection.FindByName(Starts.BASEIMPONIBLE, base_imponible_group);
            // TryParse writes straight into the struct field and leaves 0 there on failure, which
            // the -1 assignment then replaces.
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.baseimponible))
            {
                tax_group.baseimponible = -1m;
            }

            //porcentaje_iva
            field_info = fields_collection.FindByName(Starts.PORCENTAJEIVA, base_imponible_group);
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.porcentaje_iva))
            {
                tax_group.porcentaje_iva = -1m;
            }

            //importe_iva
            field_info = fields_collection.FindByName(Starts.IMPORTEIVA, base_imponible_group);
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.importe_iva))
            {
                tax_group.importe_iva = -1m;
            }

            //porcentaje_recequiv
            field_info = fields_collection.FindByName(Starts.PORCENTAJERECARGO, base_imponible_group);
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.porcentaje_recequiv))
            {
                tax_group.porcentaje_recequiv = -1m;
            }

            //importe_recequiv
            field_info = fields_collection.FindByName(Starts.IMPORTERECARGO, base_imponible_group);
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.importe_recequiv))
            {
                tax_group.importe_recequiv = -1m;
            }

            //porcentaje_retencion
            field_info = fields_collection.FindByName(Starts.PORCENTAJERETENCION, base_imponible_group);
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.porcentaje_retencion))
            {
                tax_group.porcentaje_retencion = -1m;
            }

            //importe_retencion
            field_info = fields_collection.FindByName(Starts.IMPORTERETENCION, base_imponible_group);
            if (field_info == null || !decimal.TryParse(field_info.Value, out tax_group.importe_retencion))
            {
                tax_group.importe_retencion = -1m;
            }

            return tax_group;
        }

        /// <summary>
        /// True only when all seven values are -1, meaning nothing for the group was found or
        /// readable. A single parsed value, even 0, makes the group non-empty.
        /// </summary>
        public static bool IsEmptyBaseImponibleStruct(AccountingExpert.BaseImponibleStruct tax_group)
        {
            bool ret = false;
            ret = tax_group.baseimponible == -1m &&
            tax_group.porcentaje_iva == -1m &&
            tax_group.importe_iva == -1m &&
            tax_group.porcentaje_recequiv == -1m &&
            tax_group.importe_recequiv == -1m &&
            tax_group.porcentaje_retencion == -1m &&
            tax_group.importe_retencion == -1m;

            return ret;
        }

        /// <summary>
        /// Rejects null or empty text here, before handing the format check to
        /// InvoiceMetatadaValidator.ValidateCIF.
        /// </summary>
        public static bool ValidateCIF(string cif)
        {
            bool ret = false;
            if (!string.IsNullOrEmpty(cif))
            {
                ret = InvoiceMetatadaValidator.ValidateCIF(cif);
            }

            return ret;
        }
    }
}
