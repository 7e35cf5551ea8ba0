/*
 * Exports invoice data held in a DataSet through InteropPS.EnlaceFiscal, but only after confirming
 * that InteropPS.dll in the application base directory has the expected public key and a valid
 * strong-name signature. ExportarFacturas walks the "document" table, joins each row to its
 * "taxes" row and then to that row's "tax" rows, and sorts documents by TIPO_INGRESO_GASTO into
 * income or expense lists. AddFacturaIngreso and AddFacturaGasto turn a row into an invoice
 * object. They use CleanInvoiceNumber for numbers, GetDecimal for amounts, and GetBaseIngresos or
 * GetBaseGastos for up to three tax bases, whose taxable amounts are summed through a shared ref
 * total. Income invoices are sent before expense invoices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Data;

using InteropPS;
using static InteropPS.EnlaceFiscal;

namespace Elredor.DTS.ECA.BRIDGE
{
    /// <summary>
    /// Holds no mutable state: the only field is the constant public key compared in
    /// CheckAssemblySign, and every method is static.
    /// </summary>
    public static class ECA_Export_Bridge // clase estaticas no se pueden heredar
    {
        //strong name de la  dll de contrapys
        private const string base64_expected_public_key = "ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQCRIfQyxkhqAfMGRaGJ0LyTP6tSGWPxobIacShaXzR3vKVH5oTfvsd5P9T321ltwd+1QnVKlTHZe1937C2Z7/CQvnJH6iuCQMCiUriX28HxTA2UctGk8tAIbApAF0EikznhEYHQbFa3q2kyOBGxVIUQMhe+rIWMRRAca1PnUupK1A==";

        //https://docs.microsoft.com/es-es/dotnet/framework/app-domains/how-runtime-locates-assemblies
        [DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool StrongNameSignatureVerificationEx([MarshalAs(UnmanagedType.LPWStr)] string wszFilePath, [MarshalAs(UnmanagedType.U1)] bool fForceVerification, [MarshalAs(UnmanagedType.U1)] ref bool pfWasVerified);

        /// <summary>
        /// Returns false without loading anything when InteropPS.dll is absent from the base
        /// directory. Otherwise it loads that file and checks it against the decoded constant key.
        /// </summary>
        private static bool CheckAssemblySign()
        {
            string interopPsPath = AppDomain.CurrentDomain.BaseDirectory + "InteropPS.dll";
            if (!File.Exists(interopPsPath))
                return false;

            // LoadFile loads the assembly from this exact path, so the check applies to this file
            // and not to a copy found by normal assembly binding.
            Assembly interopPsAssembly = Assembly.LoadFile(interopPsPath, new Evidence(Assembly.GetExecutingAssembly().Evidence));
            byte[] expected_public_key = Convert.FromBase64String(base64_expected_public_key);

            return CheckAssemblySign(interopPsAssembly, expected_public_key);
        }

        /// <summary>
        /// Runs two checks in order: a byte-by-byte comparison of public keys, then the runtime's
        /// strong-name verification of the file at assembly.Location. A null expected key skips the
        /// first check. A mismatch skips the second, and false is returned.
        /// </summary>
        private static bool CheckAssemblySign(Assembly assembly, byte[] expected_public_key)
        {
            AssemblyName assemblyName = assembly.GetName();
            byte[] assembly_publicKey = assemblyName.GetPublicKey();

            bool isValid = true;
            if (expected_public_key != null)
            {
                // An assembly without a public key (null), or one whose key differs in length,
                // fails before any bytes are compared.
                if (assembly_publicKey == null || assembly_publicKey.Length != expected_public_key.Length)
                {
                    isValid = false;
                }
                else
                {
                    // Compares every byte. Any differing byte sets isValid to false, and the loop
                    // still runs to the end.
                    for (int i = 0; i < assembly_publicKey.Length; i++)
                    {
                        if (assembly_publicKey[i] != expected_public_key[i])
                        {
                            isValid = false;
                        }
                    }
                }
            }

                        
            if (isValid)  //Confirma que la signatura del ensamblado es válida
            {
                bool wasVerified = false;
                // Passing true asks for verification even where the machine would skip it.
                // Requiring wasVerified as well means a call that returns true without verifying
                // still counts as a failure.
                isValid = StrongNameSignatureVerificationEx(assembly.Location, true, ref wasVerified) && wasVerified;
            }

            return isValid;
        }



        /// <summary>
        ///  Exporta las facturas a ECA en enlace fiscal.  
        ///  Llama a las funciones de InteropPS.EnlaceFiscal
        /// </summary>
        /// <param name="codigoEmpresa">Identificador de la empresa en ECA</param>
        /// <param name="anio">Año del periodo fiscal en formato YYYY</param>
        /// <param name="actividad">Identificador de la actividad en ECA</param>
        /// <param name="documentsToExport">DataSet que contiene los datos de la exportación</param>
        public static bool ExportarFacturas(int codigoEmpresa, int anio, int actividad, ref DataSet documentsToExport)
        {
            // When the check fails, nothing in the DataSet is read and nothing is exported.
            if (!CheckAssemblySign())
                return false;

            


            // Turns a four-digit year into its offset from 2000 before it is passed to
            // EnlaceFiscal, e.g. 2024 becomes 24.
            anio -= 2000;



            List<FacturaIngresos> facturasIngresos = new List<FacturaIngresos>();
            List<FacturaGastos> facturasGastos = new List<FacturaGastos>();

            DataRow[] taxes;
            DataRow[] taxrows;
            // This loop runs outside the try block, so an exception here, such as a missing table
            // or column, reaches the caller instead of being logged.
            foreach (DataRow documentRow in documentsToExport.Tables["document"].Rows)
            {
                taxrows = null;
                // Only the first matching taxes row is used. Its taxes_id selects the tax rows
                // that become the invoice's bases.
                taxes = documentsToExport.Tables["taxes"].Select(string.Format("document_id = '{0}'", documentRow["document_id"].ToString()));
                // A document with no taxes row is dropped, whatever its type.
                if (taxes.Length > 0)
                {
                    taxrows = documentsToExport.Tables["tax"].Select(string.Format("taxes_id = '{0}'", taxes[0]["taxes_id"].ToString()));

                    // ToUpper makes the match case-insensitive ("Ingreso", "ingreso"). Any other
                    // value, including empty, fails both tests, and the document is not exported.
                    if (documentRow["TIPO_INGRESO_GASTO"].ToString().ToUpper() == "INGRESO")
                        AddFacturaIngreso(facturasIngresos, documentRow, taxrows);

                    if (documentRow["TIPO_INGRESO_GASTO"].ToString().ToUpper() == "GASTO")
                        AddFacturaGasto(facturasGastos, documentRow, taxrows);
                }
            }

            // Starting at true means that when both lists are empty, no call is made and the
            // method returns true.
            bool importadoCorrectamente = true;
            try
            {
                // A false result from the income import stops the expense import from running.
                if (facturasIngresos.Count > 0)
                    importadoCorrectamente = EnlaceFiscal.ImportarFacturasIngresos(codigoEmpresa, anio, actividad, facturasIngresos);

                if (facturasGastos.Count > 0)
                {
                    if (importadoCorrectamente)
                        importadoCorrectamente = importadoCorrectamente && EnlaceFiscal.ImportarFacturasGastos(codigoEmpresa, anio, actividad, facturasGastos);
                }

            }
            catch (Exception ex)
            {
                // Overwrites the log with the last exception's message only. The temp folder must
                // already exist, or the write itself throws from inside this catch block.
                System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "temp\\DTS_Fiscal_ECA.log", ex.Message + Environment.NewLine);
                importadoCorrectamente = false;
            }



            return importadoCorrectamente;


        }


        /// <summary>
        /// Crea una instancia de FacturaIngresos y la añade a la lista de parámetro
        /// </summary>
        /// <param name="facturasIngresos">Lista de FacturaIngresos</param>
        private static void AddFacturaIngreso(List<FacturaIngresos> facturasIngresos, DataRow document, DataRow[]taxes)
        {
            string serie = document["InvoiceSerie"].ToString();
            int numero = CleanInvoiceNumber(document["InvoiceNumber"].ToString());
            DateTime fecha  = DateTime.Now;
            // Only the counterparty name (VatIdName) and VatId come from the row. The other Cuenta
            // arguments are fixed empty strings, 0 and false.
            Cuenta cuenta = new Cuenta(string.Empty, document["VatIdName"].ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, document["VatId"].ToString(), 0, false);
            int clave = -1;
            string clavesII = document["InvoiceConcepto"].ToString();
            int operacionEspecifica = -1;
            BaseIngresos base1 = null;
            BaseIngresos base2 = null;
            BaseIngresos base3 = null;
            decimal sumaBasesImponibles = 0;
            decimal totalFactura = 0;
            decimal importeMetalico = 0;

            // TryParse writes its out value even when it fails, so an unparseable date leaves
            // fecha as DateTime.MinValue, not DateTime.Now.
            DateTime.TryParse(document["InvoiceDate"].ToString(), out fecha);
            // For the same reason, a missing or non-numeric TipoIngreso or OperacionEspecifica
            // becomes 0, not -1.
            int.TryParse(document["TipoIngreso"].ToString(), out clave);
            int.TryParse(document["OperacionEspecifica"].ToString(), out operacionEspecifica);
            // A DBNull cell becomes an empty string, which GetDecimal cannot parse, so the amount
            // stays 0. The bool returned by GetDecimal is not checked.
            GetDecimal(document["InvoiceTotal"].ToString(), out totalFactura);
            GetDecimal(document["ImporteMetalico"].ToString(), out importeMetalico);

            



            // At most three tax rows become bases, and rows after the third are ignored. Each call
            // adds its base to sumaBasesImponibles, e.g. bases 100 and 50 give a sum of 150 and a
            // null base3.
            if (taxes.Length > 0)
                base1 = GetBaseIngresos(taxes[0], ref sumaBasesImponibles);
            if (taxes.Length > 1)
                base2 = GetBaseIngresos(taxes[1], ref sumaBasesImponibles);
            if (taxes.Length > 2)
                base3 = GetBaseIngresos(taxes[2], ref sumaBasesImponibles);

            FacturaIngresos facturaIngresos = new FacturaIngresos(serie,numero,fecha,cuenta,clave,clavesII,operacionEspecifica, base1, base2, base3, sumaBasesImponibles, totalFactura, importeMetalico);
            facturasIngresos.Add(facturaIngresos); // es por referencia


    }






        #region Invoice Number
        /// <summary>
        /// Convierte el contenido de la cadena de paremetro a un entero.
        /// Válido para el número de factura de ingresos o gastos
        /// (se eliminan los ceros a la izquierda y solo se admiten espacios y números)
        /// </summary>
        /// <param name="invoiceNumber">Número de factura</param>
        /// <returns>Entero</returns>
        private static int CleanInvoiceNumber(string invoiceNumber)
        {
            int nFactura = 0;
            string nFacturaON = string.Empty;
            // Zeros are skipped only while nothing has been kept yet. Non-digit characters are
            // dropped wherever they appear, e.g. "F-00123" gives "123", and "00012005" gives
            // "12005".
            foreach (char c in invoiceNumber.ToCharArray())
            {
                if (nFacturaON.Length != 0 || c != '0')
                {
                    if (char.IsNumber(c))
                        nFacturaON = nFacturaON + c;

                    // Stopping at six digits keeps the value at or below 999999, so it always fits
                    // in an int, e.g. "1234567" gives 123456.
                    if (nFacturaON.Length == 6)
                        break;

                }
            }
            // An empty result, such as from "", "0000" or text with no digits, parses to 0.
            int.TryParse(nFacturaON, out nFactura);
            return nFactura;
        }
        #endregion

        #region Ingresos
        /// <summary>
        /// A null row returns null and leaves the running sum unchanged. Each tax column is
        /// optional: an absent column or an unparseable value leaves that figure at 0.
        /// </summary>
        private static BaseIngresos GetBaseIngresos(DataRow taxRow, ref decimal sumaBasesImponibles)
        {
            if (taxRow == null)
                return null;

            decimal baseImponible = 0;
            decimal tipoIVA = 0;
            decimal cuotaIVA = 0;
            decimal tipoRE = 0;
            decimal cuotaRE = 0;
            decimal tipoRetencion = 0;
            decimal cuotaRetencion = 0;

            DataColumnCollection taxColumns = taxRow.Table.Columns;

            if (taxColumns.Contains("TaxableBase"))
                GetDecimal(taxRow["TaxableBase"].ToString(), out baseImponible);
            if (taxColumns.Contains("PorcentajeIVA"))
                GetDecimal(taxRow["PorcentajeIVA"].ToString(), out tipoIVA);
            if (taxColumns.Contains("CuotaIVA"))
                GetDecimal(taxRow["CuotaIVA"].ToString(), out cuotaIVA);
            if (taxColumns.Contains("PorcentajeRecargo"))
                GetDecimal(taxRow["PorcentajeRecargo"].ToString(), out tipoRE);
            if (taxColumns.Contains("CuotaRecargo"))
                GetDecimal(taxRow["CuotaRecargo"].ToString(), out cuotaRE);
            if (taxColumns.Contains("PorcentajeIRPF"))
                GetDecimal(taxRow["PorcentajeIRPF"].ToString(), out tipoRetencion);
            if (taxColumns.Contains("CuotaIRPF"))
                GetDecimal(taxRow["CuotaIRPF"].ToString(), out cuotaRetencion);

            // The total is shared through ref, so it accumulates across the up to three calls made
            // for one invoice.
            sumaBasesImponibles = sumaBasesImponibles + baseImponible;

            return new BaseIngresos(baseImponible, tipoIVA, cuotaIVA, tipoRE, cuotaRE, tipoRetencion, cuotaRetencion);
        }

        #endregion

        #region Gastos
        /// <summary>
        /// Crea una instancia de FacturaGastos y la añade a la lista de parámetro
        /// </summary>
        /// <param name="facturasGastos">Lista de FacturaGastos</param>
        private static void AddFacturaGasto(List<FacturaGastos> facturasGastos, DataRow document, DataRow[] taxes)
        {
            // The register number goes through the same six-digit cleaning as the invoice number.
            int numeroRegistro = CleanInvoiceNumber(document["NumeroDocumento"].ToString());
            int numero = CleanInvoiceNumber(document["InvoiceNumber"].ToString());
            DateTime fecha = DateTime.Now;
            DateTime fechaContable = DateTime.Now;
            Cuenta cuenta = new Cuenta(string.Empty, document["VatIdName"].ToString(), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, document["VatId"].ToString(), 0, false);
            int clave = -1;
            string claveOP = document["InvoiceConcepto"].ToString();            
            int tipoOT2 = -1;
            BaseGastos base1 = null;
            BaseGastos base2 = null;
            BaseGastos base3 = null;
            decimal sumaBasesImponibles = 0;
            decimal totalFactura = 0;
            decimal importeMetalico = 0;

            DateTime.TryParse(document["InvoiceDate"].ToString(), out fecha);
            DateTime.TryParse(document["fechaImputacion"].ToString(), out fechaContable);
            int.TryParse(document["tipoGasto"].ToString(), out clave);
            int.TryParse(document["origenGasto"].ToString(), out tipoOT2);
            GetDecimal(document["InvoiceTotal"].ToString(), out totalFactura);
            GetDecimal(document["ImporteMetalico"].ToString(), out importeMetalico);




            if (taxes.Length > 0)
                base1 = GetBaseGastos(taxes[0], ref sumaBasesImponibles);
            if (taxes.Length > 1)
                base2 = GetBaseGastos(taxes[1], ref sumaBasesImponibles);
            if (taxes.Length > 2)
                base3 = GetBaseGastos(taxes[2], ref sumaBasesImponibles);

            FacturaGastos facturaGastos = new FacturaGastos(numero,fecha, numeroRegistro, fechaContable, cuenta, clave,claveOP,tipoOT2,base1, base2, base3, sumaBasesImponibles, totalFactura, importeMetalico);
            facturasGastos.Add(facturaGastos); // es por referencia


        }

        /// <summary>
        /// Works like GetBaseIngresos, and also reads a Modelo180 or Modelo190 value as text for
        /// BaseGastos.
        /// </summary>
        private static BaseGastos GetBaseGastos(DataRow taxRow, ref decimal sumaBasesImponibles)
        {
            if (taxRow == null)
                return null;

            decimal baseImponible = 0;
            decimal tipoIVA = 0;
            decimal cuotaIVA = 0;
            decimal tipoRE = 0;
            decimal cuotaRE = 0;
            decimal tipoRetencion = 0;
            decimal cuotaRetencion = 0;
            string operation180Or190 = string.Empty;

            DataColumnCollection taxColumns = taxRow.Table.Columns;

            if (taxColumns.Contains("TaxableBase"))
                GetDecimal(taxRow["TaxableBase"].ToString(), out baseImponible);
            if (taxColumns.Contains("PorcentajeIVA"))
                GetDecimal(taxRow["PorcentajeIVA"].ToString(), out tipoIVA);
            if (taxColumns.Contains("CuotaIVA"))
                GetDecimal(taxRow["CuotaIVA"].ToString(), out cuotaIVA);
            if (taxColumns.Contains("PorcentajeRecargo"))
                GetDecimal(taxRow["PorcentajeRecargo"].ToString(), out tipoRE);
            if (taxColumns.Contains("CuotaRecargo"))
                GetDecimal(taxRow["CuotaRecargo"].ToString(), out cuotaRE);
            if (taxColumns.Contains("PorcentajeIRPF"))
                GetDecimal(taxRow["PorcentajeIRPF"].ToString(), out tipoRetencion);
            if (taxColumns.Contains("CuotaIRPF"))
                GetDecimal(taxRow["CuotaIRPF"].ToString(), out cuotaRetencion);
            if (taxColumns.Contains("Modelo180") && !string.IsNullOrEmpty(taxRow["Modelo180"].ToString()))
                operation180Or190 = taxRow["Modelo180"].ToString();
            // Modelo190 is checked after Modelo180, so when both columns hold text, the Modelo190
            // value is the one kept.
            if (taxColumns.Contains("Modelo190") && !string.IsNullOrEmpty(taxRow["Modelo190"].ToString()))
                operation180Or190 = taxRow["Modelo190"].ToString();

            sumaBasesImponibles = sumaBasesImponibles + baseImponible;

            return new BaseGastos(baseImponible, tipoIVA, cuotaIVA, tipoRE, cuotaRE, tipoRetencion, cuotaRetencion, operation180Or190);
        }
        #endregion

        #region Common
        /// <summary>
        /// Returns whether any culture parsed the text. When none did, result is 0.
        /// </summary>
        private static  bool GetDecimal(string value, out decimal result)
        {
            result = 0;

            // Cultures are tried in order: current, invariant, en-US, then current again with
            // thousands separators. NumberStyles.Any also accepts currency symbols, thousands
            // separators and parentheses. Under a Spanish current culture "1000.50" is read by the
            // invariant culture as 1000.50, not as 100050, and "1.234,56" by the last try as
            // 1234.56. A string that fits both cultures is read by the first one.
            if (!decimal.TryParse(value, NumberStyles.Any & ~NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out result))
                if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                    if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out result))
                        if (!decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
                            return false;

            return true;
        }
        #endregion

    }
}
