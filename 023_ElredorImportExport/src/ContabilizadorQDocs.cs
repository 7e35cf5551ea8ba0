using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Elredor.NavegaDoc.Utils;
using Elredor.NavegaDoc.Data;
using System.Data;
using System.IO;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using static Elredor.Import_Export.Interfaces;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net;
using System.Globalization;

namespace Elredor.Import_Export
{
    public class ContabilizadorQDocs : AsyncInvoker
    {
        #region Variables

        // Variables necesarias para la inicialización de webservice del contabilizador externo a Navegadoc

        private ParametrosConexion ConnectionParams;        
        private string IdCuentaCliente;
        private IContabilizadorQDocs IContabilizador;
        private string periodGuid;        
        

        #endregion

        #region Constructores

        /// <summary>
        /// Constructor del Importador/Exportador (Contabilizador) de Navegadoc
        /// </summary>
        /// <param name="ConnectionParams">Propiedades de conexión con BBDD donde se encuentran los datos del arbol SWG</param>
        /// <param name="IdCuentaCliente">Cuenta cliente</param>
        public ContabilizadorQDocs(ParametrosConexion ConnectionParams, string IdCuentaCliente)
        {
            this.ConnectionParams = ConnectionParams;            
            this.IdCuentaCliente = IdCuentaCliente;
        }
        #endregion

        #region Metodos Base de datos
        /// <summary>
        /// Setter de propiedades de conexión de base de datos.
        /// </summary>
        /// <param name="connection_params">Propiedades de base de datos.</param>
        public void SetWorkingDataBase(ParametrosConexion connection_params)
        {            
            ConnectionParams = connection_params;
        }
        #endregion

        #region Metodos de Acceso

        /// <summary>
        /// Setter de propiedades de cuenta cliente
        /// </summary>
        /// <param name="IdCuentaCliente"></param>
        public void SetIdCuentaCliente(string IdCuentaCliente)
        {
            this.IdCuentaCliente = IdCuentaCliente;
        }


        /// <summary>
        /// Método que comprueba si la aplicación externa a Navegadoc está operativa.
        /// </summary>
        /// <param name="periodGuid">Guid del Periodo</param>
        /// <returns>Devuelve true si la aplicación con la que se comunica está operativa</returns>
        public bool CheckSoftwareOptions(string periodGuid)
        {
            //obtenemos la interface de importación contable del swg a partir del guid del periodo
            if (this.periodGuid != periodGuid || IContabilizador == null)
            {
                this.periodGuid = periodGuid;
                ObtenerInterfaceImportacion(periodGuid);
            }

            // Built with blank entry, document and date, so only the connection block filled from
            // the period data matters for this check.
            XElement entrada_contabilizador = BuildAsientoInfo(string.Empty, string.Empty, string.Empty, periodGuid);

            // With no plug-in loaded for the period, the software counts as operative.
            return IContabilizador == null? true: IContabilizador.CheckSoftwareOptions(entrada_contabilizador);            
        }

        /// <summary>
        /// Método que envía una request para enlazar el documento con la TID y devuelve el Id de TID generado.
        /// </summary>
        /// <param name="docGuid">Guid del Documento</param>
        /// <param name="numeroAsiento">Numero del asiento</param>
        /// <param name="fecha">Fecha del asiento</param>
        /// <param name="periodGuid">Guid del Periodo</param>        
        /// <returns>Devuelve un xml con datos del asiento</returns>
        public XElement LinkAsiento(string docGuid, string numeroAsiento, string fecha, string periodGuid)
        {
            //obtenemos la interface de importación contable del swg a partir del guid del periodo
            if (this.periodGuid != periodGuid || IContabilizador == null)
            {
                this.periodGuid = periodGuid;
                ObtenerInterfaceImportacion(periodGuid);
            }

            XElement entrada_contabilizador = BuildAsientoInfo(numeroAsiento, docGuid, fecha, periodGuid);
            if (IContabilizador != null) return IContabilizador.LinkAsiento(entrada_contabilizador);
            // With no plug-in, an empty ASIENTO element is returned. It has no RESULTADO, so
            // AssignEntries does not treat it as a failure.
            return new XElement("ASIENTO");
        }
    

        /// <summary>
        /// Método que envía una petición a la TID de desvinculacion de documento
        /// y devuelve True si el resultado es correcto, en caso contrario False.
        /// </summary>
        /// <param name="docGuid">Guid del documento</param>
        /// <param name="numeroAsiento">Numero del asiento</param>
        /// <param name="fecha">Fecha del asiento</param>
        /// <param name="periodGuid">Guid del Periodo</param>
        /// <returns>Si la operación fue correcta, devuelve true. En caso contrario, false</returns>
        public bool UnlinkAsiento(string docGuid, string numeroAsiento, string fecha, string periodGuid)
        {
            //obtenemos la interface de importación contable del swg a partir del guid del periodo
            if (this.periodGuid != periodGuid || IContabilizador == null)
            {
                this.periodGuid = periodGuid;
                ObtenerInterfaceImportacion(periodGuid);
            }

            XElement entrada_contabilizador = BuildAsientoInfo(numeroAsiento, docGuid, fecha, periodGuid);
            // Returns false when no plug-in is loaded for the period.
            return IContabilizador != null && IContabilizador.UnlinkAsiento(entrada_contabilizador);
        }

        /// <summary>
        /// Método que envía una petición al contabilizador de obtención de datos del asiento.
        /// </summary>
        /// <param name="docGuid">Guid del documento</param>
        /// <param name="numeroAsiento">Numero del asiento</param>
        /// <param name="periodGuid">Guid del Periodo</param>
        /// <returns></returns>
        public XElement ObtenerAsiento(string docGuid, string numeroAsiento,  string periodGuid)
        {
            //obtenemos la interface de importación contable del swg a partir del guid del periodo
            if (this.periodGuid != periodGuid || IContabilizador == null)
            {
                this.periodGuid = periodGuid;
                ObtenerInterfaceImportacion(periodGuid);
            }

            XElement entrada_contabilizador = BuildAsientoInfo(numeroAsiento, docGuid, string.Empty, periodGuid);
            if (IContabilizador != null) return IContabilizador.ObtenerAsiento(entrada_contabilizador);           
            // With no plug-in, the empty element yields no APUNTE lines, which callers read as an
            // empty list of entries.
            return new XElement("ASIENTO");
            
        }
      
        /// <summary>
        /// Metodo que valida el xml de entrada al contabilizador externo.
        /// Con XMLSchema.
        /// </summary>
        /// <param name="entrada_contabilizador">Xml de entrada que se validará.</param>
        /// <returns></returns>
        public static bool ValidarEntrada(XElement entrada_contabilizador)
        {
            // Only the last validation error is kept and rethrown, so the method either throws or
            // returns true; it never returns false.
            Exception error = null;
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            // The schema is read from an embedded resource with no target namespace, so the input
            // root must not carry a namespace.
            schemaSet.Add("", XmlReader.Create(new StringReader(Properties.Resources.ContabilizadorXSD)));

            XDocument x = new XDocument(entrada_contabilizador);

            // The final true argument adds post-schema-validation information to the document
            // being validated.
            x.Validate(schemaSet, (sender, e) =>error = e.Exception, true);

            if (error != null) throw error;
            return error == null;
        }

        /// <summary>
        /// Método que actualiza la información contable de un documento.
        /// </summary>
        /// <param name="document">Xml con la información del documento</param>
        /// <returns></returns>
        public XElement RefreshDocumentAccountingInfo(XElement document)
        {
            DocumentEnums.AccountingStatus contabilizacion = DocumentWraper.GetAccountingStatus(document);
            // Y se actualizan los datos de la contabilizacion del documento            
            string numAsientoDoc = DocumentWraper.GetAccountingEntries(document);

            string docGuid = DocumentWraper.GetGuid(document);

            string periodGuid = DocumentWraper.GetGUIDPeriod(document);
            // obtenemos datos del asiento por continuacion
            // buscamos en el contabilizador por Guid
            XElement xResultadoAsiento = this.ObtenerAsiento(docGuid, string.Empty, periodGuid);
            XElement xResultado = null;

            // A null response from ObtenerAsiento leaves the document unchanged and returns it as
            // it came in.
            if (xResultadoAsiento != null)
            {
                xResultado = xResultadoAsiento.XPathSelectElement("RESULTADO");
                // A response with no RESULTADO element counts as a success; only an explicit error
                // value makes the method return null instead of the document.
                if (xResultado == null || xResultado.Value != ResultadoContabilizacion.error.ToString())
                {
                    // se comprueba si la lista de asientos obtenida es valida
                    string numeroAsiento = ExtraerListaAsientos(xResultadoAsiento);
                    // Relinks when the external package returned entries, and also when it
                    // returned none but the document still lists some; in that case AssignEntries
                    // receives an empty list and unlinks and clears the document. A document with
                    // no entries on either side is left untouched.
                    if (!string.IsNullOrEmpty(numeroAsiento) || (string.IsNullOrEmpty(numeroAsiento) && !string.IsNullOrEmpty(numAsientoDoc)))
                    {
                        this.AssignEntries(document, numeroAsiento);
                    }
                }
                else
                {
                    return null;
                }
            }

            return document;
        }

        /// <summary>
        /// Metodo que asigna una lista de asientos a un documento, y genera el comentario a partir de 
        /// los datos de la respuesta del contabilizador.
        /// </summary>
        /// <param name="document">Documento al que se asociaran los asientos</param>
        /// <param name="numAsiento">Numero de asiento</param>
        /// <returns></returns>
        public bool AssignEntries(XElement document, string numAsiento)
        {
            // Stays true unless some link response reports a result other than success.
            bool vinculado = true;
            // This row is never used afterwards, but the lookup still runs one database query.
            DataRow Datos_Periodo = this.getPeriodData(DocumentWraper.GetGUIDPeriod(document));
            string docGuid = DocumentWraper.GetGuid(document);
            string periodGuid = DocumentWraper.GetGUIDPeriod(document);            
            if (string.IsNullOrEmpty(numAsiento))
            {                
                // An empty list unlinks every entry of the document, because the entry number is
                // blank, and resets its status, entries, date and description.
                this.UnlinkAsiento(docGuid, string.Empty, string.Empty, periodGuid);
                DocumentWraper.SetAccountingStatusSrc(document, DocumentEnums.AccountingStatusSrc.CONTABILIZACION_NO_REALIZADA);
                DocumentWraper.SetAccountingEntries(document, string.Empty);

                DocumentWraper.SetDocumentDate(document, string.Empty);

                DocumentWraper.SetDescription(document, string.Empty);
            }
            else
            {
                // Entry numbers are comma-separated with no trimming, so "12, 15" yields " 15",
                // which is passed to the external package as it stands.
                string[] arrayNumAsiento = numAsiento.Split(new char[] { ',' });
                // numAsiento is rebuilt below from only the entries the external package confirms
                // as linked, so rejected numbers never reach the document.
                numAsiento = string.Empty;

                // eliminamos los asientos no utilizados                
                // numAsiento del documento.
                string numAsientoDoc = DocumentWraper.GetAccountingEntries(document);
                // asientos del contabilizador externo
                XElement xResultadoAsiento = this.ObtenerAsiento(docGuid, string.Empty, periodGuid);
                string numAsientosContabilizador = this.ExtraerListaAsientos(xResultadoAsiento);

                // Entries are unlinked one by one only when the document's list and the external
                // package's list match exactly as strings, order included. Example: "12,15"
                // against "15,12" skips this step.
                if (numAsientoDoc == numAsientosContabilizador)
                {
                    string[] arrayAsientosDoc = numAsientoDoc.Split(new char[] { ','});

                    foreach (string numAsientoDoctmp in arrayAsientosDoc)
                    {
                        // The document's entries are compared with the requested entries as whole
                        // strings. Example: with a document list of "12,15" and a request of "12",
                        // entry 15 is unlinked.
                        if (!arrayNumAsiento.Contains(numAsientoDoctmp))
                        {
                            this.UnlinkAsiento(docGuid, numAsientoDoctmp, string.Empty, periodGuid);
                        }
                    }
                }

                string comentarios = string.Empty;

                foreach (string xnumasiento in arrayNumAsiento)
                {
                    XElement xLink = this.LinkAsiento(docGuid, xnumasiento, DocumentInvoiceWrapper.GetInvoiceDate(document), periodGuid);                                          
                    XElement xResultado = xLink.XPathSelectElement("//RESULTADO");
                    if (xResultado != null)
                    {
                        string sResultado = xResultado.Value;
                        // Any RESULTADO other than the "correcto" value marks the whole assignment
                        // as failed, but the other entries are still linked. A link response with
                        // no RESULTADO is skipped without changing vinculado, and its number is
                        // left out of the stored list.
                        if (sResultado != ResultadoContabilizacion.correcto.ToString())
                        {
                            vinculado = false;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(numAsiento))
                            {
                                numAsiento += ",";
                            }

                            numAsiento += xnumasiento;

                            // xLink has already been dereferenced above, so this check never
                            // changes the result here.
                            vinculado = xLink != null && vinculado;
                            comentarios += GenerateDescription(xLink, document) + System.Environment.NewLine;
                        }
                    }
                }
                
                if (arrayNumAsiento.Length > 0)
                {
                    // The date is read only from the first requested entry. That happens when
                    // there is exactly one entry, or when the document has no date yet
                    // (DateTime.MinValue). An entry that failed to link can still supply the date.
                    if (arrayNumAsiento.Length == 1 || DocumentWraper.GetDocumentDate(document) == DateTime.MinValue)
                    {
                        // buscamos la Fecha del Asiento
                        XElement xDatosAsiento = this.ObtenerAsiento(docGuid, arrayNumAsiento[0], periodGuid);
                        if (xDatosAsiento != null)
                        {
                            XElement xResultado = xDatosAsiento.XPathSelectElement("//DATOS_ASIENTO//ASIENTO");
                            if (xResultado != null)
                            {
                                XAttribute xFecha = xResultado.Attribute("FECHA");
                                if (xFecha != null && xFecha.Value != null)
                                {
                                    DocumentWraper.SetDocumentDate(document, xFecha.Value.ToString());

                                    // Invoices keep their invoice date in step with the entry
                                    // date; other types only get the document date.
                                    if (DocumentWraper.GetType(document) == DocumentEnums.Type.INVOICE)
                                    {
                                        DocumentInvoiceWrapper.SetInvoiceDate(document, xFecha.Value.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                
                DocumentWraper.SetAccountingEntries(document, numAsiento.ToString());

                DocumentWraper.SetDescription(document, comentarios);
            }

            return vinculado;
        }

        /// <summary>
        /// Metodo que extrae un conjunto de asientos de una lista contenida en una xml,
        /// </summary>
        /// <param name="xAsientos">Lista de apuntes/asientos</param>
        /// <returns></returns>
        private string ExtraerListaAsientos(XElement xAsientos)
        {
            string numAsientos = string.Empty;
            if (xAsientos != null)
            {

                List<string> lista_asientos = new List<string>();
                // "descendant::APUNTE" finds journal lines at any depth under the response.
                foreach (XElement result in xAsientos.XPathSelectElements("descendant::APUNTE"))
                {
                    XAttribute xnumAsiento = result.Attribute("NUMERO_ASIENTO");
                    if (xnumAsiento != null)
                    {
                        string numAsiento = xnumAsiento.Value;
                        // Duplicate entry numbers across several journal lines are kept only once,
                        // in order of first appearance. Example: lines for 7, 7 and 9 give "7,9".
                        // A null input gives an empty string.
                        if (!lista_asientos.Contains(numAsiento))
                        {
                            lista_asientos.Add(numAsiento);
                            if (string.IsNullOrEmpty(numAsientos))
                            {
                                numAsientos = numAsiento;
                            }
                            else
                            {
                                numAsientos += "," + numAsiento;
                            }
                        }
                    }
                }
            }
            return numAsientos;
        }

        /// <summary>
        /// Metdodo que genera la descripcion per valor (campo sin mot-eval) con la informacion de un asiento.
        /// </summary>
        /// <param name="result">XMLDocument que contiene la conexion a la TID</param>
        /// <param name="document">Documento que se actualiza</param>
        /// <returns></returns>
        public string GenerateDescription(XElement result, XElement document)
        {
            DocumentEnums.Type tipoDocumento = DocumentWraper.GetType(document);
            string comentarios = string.Empty;
            switch (tipoDocumento)
            {
                case DocumentEnums.Type.INVOICE:
                case DocumentEnums.Type.SIMPLIFIED_INVOICE:
                case DocumentEnums.Type.RECTIFYING_INVOICE:
                    {
                        comentarios = this.GenerateFacturaDescription(result);
                        break;
                    }
                case DocumentEnums.Type.RECEIPT:
                case DocumentEnums.Type.BANK_RECEIPT:
                    {
                        comentarios = this.GenerateReciboDescription(result);
                        break;
                    }
                case DocumentEnums.Type.PAYROLL:
                    {
                        comentarios = this.GenerateNominaDescription(result);
                        break;
                    }
                case DocumentEnums.Type.COMMERCIAL_EFECT:
                    {
                        comentarios = this.GenerateEfectoComercialDescription(result);
                        break;
                    }
                case DocumentEnums.Type.TAX:
                    {
                        comentarios = this.GenerateImpuestoDescription(result);
                        break;
                    }
                default:
                    {
                        comentarios = this.GenerateGeneralDescription(result);
                        break;
                    }
            }

            return comentarios;
        }

        /// <summary>
        /// Metodo que genera la descripcion de los asientos de una factura.
        /// </summary>
        /// <param name="result">Resultado con la información de cada asiento.</param>
        /// <returns></returns>
        private string GenerateFacturaDescription(XElement result)
        {
            string proveedor = string.Empty;
            string total = string.Empty;
            string asiento = string.Empty;
                      
            // "//" searches from the document root, so with a shared document it can match nodes
            // outside the result element.
            XElement asientoResult = result.XPathSelectElement("//DATOS_ASIENTO//ASIENTO");
            string fecha = string.Empty;
            if (asientoResult != null)
            {
                XAttribute xFecha = asientoResult.Attribute("FECHA");
                
                if (xFecha != null && xFecha.Value != null)
                {
                    fecha = xFecha.Value.ToString();
                }
            }

            foreach (XElement apuntes in result.XPathSelectElements("//APUNTE"))
            {
                // Every journal line must carry NUMERO_ASIENTO, CUENTA, TITULOCUENTA, NIF and
                // IMPORTE, or this throws NullReferenceException. The entry number shown is the
                // one from the last line.
                asiento = apuntes.Attribute("NUMERO_ASIENTO").Value;
                string cuenta = apuntes.Attribute("CUENTA").Value.ToString();
                string descripcion = apuntes.Attribute("TITULOCUENTA").Value.ToString();
                string nif = apuntes.Attribute("NIF").Value.ToString();
                decimal importeDecimal = new decimal(0);

                // Amounts are parsed with the invariant culture and shown in the current culture.
                // Example: "1234.5" shows as "1.234,50" under es-ES. If the parse fails, the
                // amount is 0.
                decimal.TryParse(apuntes.Attribute("IMPORTE").Value, NumberStyles.Currency, CultureInfo.InvariantCulture, out importeDecimal);
                string importe = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:N}", importeDecimal);

                if (!string.IsNullOrEmpty(cuenta))
                {
                    if (EsCuentaTercero(cuenta))
                    {
                        proveedor += string.Format("{0} {1}, ", descripcion, nif);
                        // Only the first third-party line supplies the total, while every
                        // third-party line adds its name and tax id to the list.
                        if (string.IsNullOrEmpty(total))
                        {
                            total = importe;
                        }
                    }
                }
            }


            // Removes the trailing ", " left by the last appended item.
            if (proveedor.Length > 2)
            {
                proveedor = proveedor.Substring(0, proveedor.Length - 2);
            }

            string comentarioAsiento = string.Format("[AS{0}] - {1} - {2} - {3}" + System.Environment.NewLine
                                            , asiento.Trim(), fecha.Trim(), proveedor.Trim(), total.Trim());
            // Collapses a separator left by an empty middle field. Example: "[AS5] - 01/02 -  -
            // 100" becomes "[AS5] - 01/02 - 100". An empty last field still leaves a trailing " -
            // ".
            comentarioAsiento = comentarioAsiento.Replace(" -  - ", " - ");
            // Only one pass is made, so runs of three or more spaces are not fully collapsed.
            comentarioAsiento = comentarioAsiento.Replace("  ", " ");                

            return comentarioAsiento;
        }

        /// <summary>
        /// Metodo que genera la descripcion de los asientos de un documento de tipo recibo.
        /// </summary>
        /// <param name="result">Resultado con la información de cada asiento.</param>
        /// <returns></returns>
        private string GenerateReciboDescription(XElement result)
        {
            string cliente = string.Empty;
            string otroCliente = string.Empty;
            string descripcionAsientoDif = string.Empty;
            string importeAsiento = string.Empty;
            string asiento = string.Empty;

            XElement asientoResult = result.XPathSelectElement("//DATOS_ASIENTO//ASIENTO");
            string fecha = string.Empty;
            if (asientoResult != null)
            {
                XAttribute xFecha = asientoResult.Attribute("FECHA");
                
                if (xFecha != null && xFecha.Value != null)
                {
                    fecha = xFecha.Value.ToString();
                }
            }

            foreach (XElement apuntes in result.XPathSelectElements("//APUNTE"))
            {
                asiento = apuntes.Attribute("NUMERO_ASIENTO").Value;
                string codigoCuenta = apuntes.Attribute("CUENTA").Value.ToString();
                string descripcionCuenta = apuntes.Attribute("TITULOCUENTA").Value.ToString();
                // Receipts also need DESCRIPCION on every journal line.
                string descripcionAsiento = apuntes.Attribute("DESCRIPCION").Value.ToString();
                decimal importeDecimal = new decimal(0);

                decimal.TryParse(apuntes.Attribute("IMPORTE").Value, NumberStyles.Currency, CultureInfo.InvariantCulture, out importeDecimal);
                string importe = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:N}", importeDecimal);

                if (!string.IsNullOrEmpty(codigoCuenta))
                {
                    // The bank line's entry description and amount come from the first matching
                    // line only. All bank account titles are listed.
                    if (EsCuentaBanco(codigoCuenta))
                    {
                        cliente += string.Format("{0}, ", descripcionCuenta);
                        
                        if (string.IsNullOrEmpty(descripcionAsientoDif))
                        {
                            descripcionAsientoDif = descripcionAsiento;
                            importeAsiento = importe;
                        }
                    }

                    // This is not an else branch, so an account can appear both as bank and as
                    // third party if its prefix matches both lists.
                    if (EsCuentaTercero(codigoCuenta))
                    {
                        otroCliente += string.Format("{0}, ", descripcionCuenta);
                    }
                }
            }


            if (cliente.Length > 2)
            {
                cliente = cliente.Substring(0, cliente.Length - 2);
            }

            if (otroCliente.Length > 2)
            {
                otroCliente = otroCliente.Substring(0, otroCliente.Length - 2);
            }

            string comentarioAsiento = string.Format("[AS{0}] - {1} - {2} - {3} - {4} - {5}" + System.Environment.NewLine
                                            , asiento.Trim(), fecha.Trim(), cliente.Trim(), descripcionAsientoDif.Trim(), otroCliente.Trim(), importeAsiento.Trim());
            comentarioAsiento = comentarioAsiento.Replace(" -  - ", " - ");
            comentarioAsiento = comentarioAsiento.Replace("  ", " ");

            return comentarioAsiento;
        }

        /// <summary>
        /// Metodo que genera la descripcion de los asientos de un documento de tipo nomina.
        /// </summary>
        /// <param name="result">Resultado con la información de cada asiento.</param>
        /// <returns></returns>
        private string GenerateNominaDescription(XElement result)
        {
            string detalles = string.Empty;
            string descripcionEmpleado = string.Empty;
            string importeAsiento = string.Empty;
            string asiento = string.Empty;

            foreach (XElement apuntes in result.XPathSelectElements("//APUNTE"))
            {
                asiento = apuntes.Attribute("NUMERO_ASIENTO").Value;
                string cuenta = apuntes.Attribute("CUENTA").Value.ToString();
                string descripcionCuenta = apuntes.Attribute("TITULOCUENTA").Value.ToString();
                string descripcionAsiento = apuntes.Attribute("DESCRIPCION").Value.ToString();
                decimal importeDecimal = new decimal(0);

                decimal.TryParse(apuntes.Attribute("IMPORTE").Value, NumberStyles.Currency, CultureInfo.InvariantCulture, out importeDecimal);
                string importe = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:N}", importeDecimal);

                if (!string.IsNullOrEmpty(cuenta))
                {
                    // The last matching payroll line wins, overwriting employee, detail and amount
                    // from earlier lines.
                    if (EsCuentaTerceroNomina(cuenta))
                    {
                        descripcionEmpleado = descripcionCuenta;
                        detalles = descripcionAsiento;
                        importeAsiento = importe;
                    }
                }
            }

            string comentarioAsiento = string.Format("[AS{0}] - {1} - {2} - {3}" + System.Environment.NewLine
                                            , asiento.Trim(), descripcionEmpleado.Trim(), detalles.Trim(), importeAsiento.Trim());
            comentarioAsiento = comentarioAsiento.Replace(" -  - ", " - ");
            comentarioAsiento = comentarioAsiento.Replace("  ", " ");

            return comentarioAsiento;
        }

        /// <summary>
        /// Metodo que genera la descripcion de los asientos de un documento de tipo impuesto.
        /// </summary>
        /// <param name="result">Resultado con la información de cada asiento.</param>
        /// <returns></returns>
        private string GenerateImpuestoDescription(XElement result)
        {
            string detalles = string.Empty;
            string impuesto = string.Empty;
            string importeAsiento = string.Empty;
            string asiento = string.Empty;

            foreach (XElement apuntes in result.XPathSelectElements("//APUNTE"))
            {
                asiento = apuntes.Attribute("NUMERO_ASIENTO").Value;
                string cuenta = apuntes.Attribute("CUENTA").Value.ToString();
                string descripcionCuenta = apuntes.Attribute("TITULOCUENTA").Value.ToString();
                string descripcionAsiento = apuntes.Attribute("DESCRIPCION").Value.ToString();
                decimal importeDecimal = new decimal(0);

                decimal.TryParse(apuntes.Attribute("IMPORTE").Value, NumberStyles.Currency, CultureInfo.InvariantCulture, out importeDecimal);
                string importe = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:N}", importeDecimal);

                if (!string.IsNullOrEmpty(cuenta))
                {
                    // The last matching tax line wins.
                    if (EsCuentaImpuesto(cuenta))
                    {
                        impuesto = descripcionCuenta;
                        detalles = descripcionAsiento;
                        importeAsiento = importe;
                    }
                }
            }

            string comentarioAsiento = string.Format("[AS{0}] - {1} - {2} - {3}" + System.Environment.NewLine
                                            , asiento.Trim(), impuesto.Trim(), detalles.Trim(), importeAsiento.Trim());
            comentarioAsiento = comentarioAsiento.Replace(" -  - ", " - ");
            comentarioAsiento = comentarioAsiento.Replace("  ", " ");

            return comentarioAsiento;
        }

        /// <summary>
        /// Metodo que genera la descripcion de los asientos de un documento de tipo efecto comercial.
        /// </summary>
        /// <param name="result">Resultado con la información de cada asiento.</param>
        /// <returns></returns>
        private string GenerateEfectoComercialDescription(XElement result)
        {
            string detalles = string.Empty;
            string efecto = string.Empty;
            string importeAsiento = string.Empty;
            string asiento = string.Empty;

            foreach (XElement apuntes in result.XPathSelectElements("//APUNTE"))
            {
                asiento = apuntes.Attribute("NUMERO_ASIENTO").Value;
                string cuenta = apuntes.Attribute("CUENTA").Value.ToString();
                string descripcionCuenta = apuntes.Attribute("TITULOCUENTA").Value.ToString();
                string descripcionAsiento = apuntes.Attribute("DESCRIPCION").Value.ToString();
                decimal importeDecimal = new decimal(0);

                decimal.TryParse(apuntes.Attribute("IMPORTE").Value, NumberStyles.Currency, CultureInfo.InvariantCulture, out importeDecimal);
                string importe = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0:N}", importeDecimal);

                if (!string.IsNullOrEmpty(cuenta))
                {
                    // The last matching commercial-effect line wins.
                    if (EsCuentaTerceroEfectoComercial(cuenta))
                    {
                        efecto = descripcionCuenta;
                        detalles = descripcionAsiento;
                        importeAsiento = importe;
                    }
                }
            }

            string comentarioAsiento = string.Format("[AS{0}] - {1} - {2} - {3}" + System.Environment.NewLine
                                            , asiento.Trim(), efecto.Trim(), detalles.Trim(), importeAsiento.Trim());
            comentarioAsiento = comentarioAsiento.Replace(" -  - ", " - ");
            comentarioAsiento = comentarioAsiento.Replace("  ", " ");

            return comentarioAsiento;
        }

        /// <summary>
        /// Default summary: the entry date on its own line, then one line per journal line with
        /// number, description and raw IMPORTE text. The amount is not reformatted.
        /// </summary>
        private string GenerateGeneralDescription(XElement result)
        {
            string descripcion = string.Empty;
            StringBuilder build = new StringBuilder();

            XElement asientoResult = result.XPathSelectElement("//DATOS_ASIENTO//ASIENTO");
            if (asientoResult != null)
            {
                XAttribute xFecha = asientoResult.Attribute("FECHA");
                if (xFecha != null && xFecha.Value != null)
                {
                    build.Append(xFecha.Value.ToString() + System.Environment.NewLine);
                }
            }

            foreach (XElement apuntes in result.XPathSelectElements("//APUNTE"))
            {
                build.AppendFormat("[AS{0}]",apuntes.Attribute("NUMERO_ASIENTO").Value);
                build.AppendFormat(" {0}", apuntes.Attribute("DESCRIPCION").Value.ToString());
                build.AppendFormat(" {0}", apuntes.Attribute("IMPORTE").Value.ToString());
                build.AppendFormat(System.Environment.NewLine);
            }
            return build.ToString();
        }

        /// <summary>
        /// Indica si una cuenta es tipo banco según el código.
        /// </summary>
        /// <param name="codSubcta">Código de la Cuenta</param>
        /// <returns></returns>
        private static bool EsCuentaBanco(string codSubcta)
        {
            // Bank accounts are those whose code starts with "57". Codes shorter than two
            // characters never match.
            if (codSubcta.Length < 2) return false;
            
            string prefijo = codSubcta.Substring(0, 2);
            return prefijo == "57";
        }

        /// <summary>
        /// Indica si una cuenta es tipo tercero según el código.
        /// </summary>
        /// <param name="codSubcta">Código de la Cuenta</param>
        /// <returns></returns>
        private static bool EsCuentaTercero(string codSubcta)
        {
            // Holds two-character and three-character prefixes. "52" appears twice, which has no
            // effect on Contains.
            List<string> involucrados = new List<string> { "16", "17", "24", "25", "50", "51", "52", "53", "54", "40", "41", "43", "44", "46"
                                                                , "470", "471", "476", "52", "55", "630", "631", "640" };

            // Requires at least three characters even for the two-digit prefixes, so a code such
            // as "43" alone never matches.
            if (codSubcta.Length < 3) return false;
            
            string prefijo = codSubcta.Substring(0, 2);
            string prefijoadicional = codSubcta.Substring(0, 3);
            return involucrados.Contains(prefijo) || involucrados.Contains(prefijoadicional);
        }

        /// <summary>
        /// Indica si una cuenta es tipo tercero, subtipo nomina según el código.
        /// </summary>
        /// <param name="codSubcta">Código de la Cuenta</param>
        /// <returns></returns>
        private static bool EsCuentaTerceroNomina(string codSubcta)
        {
            // Payroll counts only accounts starting with "640".
            if (codSubcta.Length < 3) return false;
            
            string prefijo = codSubcta.Substring(0, 3);
            return prefijo == "640";
        }

        /// <summary>
        /// Indica si una cuenta es tipo tercero, subtipo efecto comercial según el código.
        /// </summary>
        /// <param name="codSubcta">Código de la Cuenta</param>
        /// <returns></returns>
        private static bool EsCuentaTerceroEfectoComercial(string codSubcta)
        {
            // At least four characters are needed before the three- and four-character prefixes
            // are compared. Example: "4011" matches through "401".
            if (codSubcta.Length < 4) return false;

            string prefijo3 = codSubcta.Substring(0, 3);
            string prefijo4= codSubcta.Substring(0, 4);
            List<string> efectos = new List<string> { "401", "411", "431", "441"};
            return efectos.Contains(prefijo3) || efectos.Contains(prefijo4);
        }

        /// <summary>
        /// Indica si una cuenta es tipo impuesto según el código.
        /// </summary>
        /// <param name="codSubcta">Código de la Cuenta</param>
        /// <returns></returns>
        private static bool EsCuentaImpuesto(string codSubcta)
        {
            // "4700" and the other four-digit items match only through the four-character prefix;
            // "630" matches codes of four or more characters.
            if (codSubcta.Length < 4) return false;

            string prefijo3 = codSubcta.Substring(0, 3);
            string prefijo4 = codSubcta.Substring(0, 4);
            List<string> efectos = new List<string> { "630", "631", "642", "4700", "4750", "4751" };
            return efectos.Contains(prefijo3) || efectos.Contains(prefijo4);
        }

        /// <summary>
        /// Construye los XML de entrada del proceso de contabilización.
        /// </summary>
        /// <param name="numeroAsiento">Número de asiento</param>
        /// <param name="docGuid">Guid del documento</param>
        /// <param name="fecha">Fecha del documento</param>
        /// <param name="periodGuid">Guid del período</param>
        /// <returns></returns>
        public XElement BuildAsientoInfo(string numeroAsiento, string docGuid, string fecha, string periodGuid)
        {            
            // xml
            DataRow Datos_Periodo = this.getPeriodData(periodGuid);
            // The template comes from an embedded resource and must contain IDENTIFICADOR,
            // DOCUMENTO (GUID, CUENTA_CLIENTE, FECHA) and PROGRAMA/CONEXION, or these assignments
            // throw.
            XElement xContabilizador = XElement.Parse(Properties.Resources.ContabilizadorEmptyXML);
            // If the period is unknown, the blank template is returned unfilled.
            if (Datos_Periodo != null)
            {                               
                xContabilizador.Element("IDENTIFICADOR").Value = numeroAsiento;
                xContabilizador.Element("DOCUMENTO").Element("GUID").Value = docGuid;
                xContabilizador.Element("DOCUMENTO").Element("CUENTA_CLIENTE").Value = IdCuentaCliente;
                xContabilizador.Element("DOCUMENTO").Element("FECHA").Value = fecha;
                XElement xConexionTID = xContabilizador.Element("PROGRAMA").Element("CONEXION");
                // The stored paths are turned into paths valid on this machine before they go to
                // the plug-in.
                xConexionTID.Add(new XElement("PATHINSWG", TransformFilePathToPhisicalFilePath(Datos_Periodo["PATHINSWG"].ToString())));
                xConexionTID.Add( new XElement("FIELD01", TransformNavegadocFolderPathToPhisicalFolderPath(Datos_Periodo["FIELD01"].ToString())));
                xConexionTID.Add(new XElement("CODIGO_EMPRESA", Datos_Periodo["IDINSWG"].ToString()));
                xConexionTID.Add(new XElement("CODIGO_EMPRESA_USUARIO", Datos_Periodo["CODIGO"].ToString()));
                xConexionTID.Add(new XElement("NOMBRE_EMPRESA", Datos_Periodo["NOMBRE"].ToString()));
                xConexionTID.Add(new XElement("ENTRADA", Datos_Periodo["ENTRADA"].ToString()));
                xConexionTID.Add(new XElement("ANYO", Datos_Periodo["ANYO"].ToString()));
            }

            return xContabilizador;
        }

        /// <summary>
        /// Transforma el path guardado en BBDD a path físico del equipo
        /// </summary>
        /// <param name="navegadocPath">Path almacenado en BBDD.</param>        
        /// <returns>Devuelve un path físico comprobado si ha sido necesario.</returns>
        private string TransformNavegadocFolderPathToPhisicalFolderPath(string navegadocPath)
        {
            // Paths are normalised first so that a stored value without a drive or leading
            // backslashes is treated as a network path.
            if (string.IsNullOrEmpty(navegadocPath)) return navegadocPath;

            navegadocPath = NormalizeUNCPathStoredFromLocal(navegadocPath);

            DirectoryInfo BDService = new DirectoryInfo(navegadocPath);
            if (BDService.Exists)
            {
                // Comprobar si la unidad de red existe y es la misma donde se quiere guardar. Cuando el SO está en ingles y se comprueba por path (\\server\...), no lo detecta. Se sustituirá por unidad locales.
                // Creamos un recorrido por el servidor donde se guarda el path a partir del path guardado.
                // Se sobre escribe el path guardado para saber si se debe guardar en una unidad que apunta a esa ruta, haciendo un mapping de servidor a letra de unidad.
                // Si no encuentra el path en el mapping entonces se guardará en la unidad actual.
                foreach (DriveInfo soloServidor in DriveInfo.GetDrives())
                {
                    string pathUNCLetter = this.GetUNCPath(soloServidor.Name);
                    // If the folder lies on a drive root, it is already local and is returned as
                    // it stands.
                    if (BDService.Root.FullName == soloServidor.Name)
                    {
                        return navegadocPath;
                    }
                    else if (navegadocPath.ToUpper().IndexOf(pathUNCLetter.ToUpper()) != -1)
                    {
                        string file_path = navegadocPath.ToUpper().Replace(pathUNCLetter.ToUpper() + "\\", soloServidor.Name);
                        return file_path;
                    }
                }
                
                // Si llega a este punto es que no se ha encontrado el UNC o que se guarda en local.
                string pcName = string.Empty;
                // Only the first address of this machine is compared with the path segments.
                IPAddress[] IPs = Dns.GetHostAddresses(Environment.MachineName);
                string[] path_split = navegadocPath.Split('\\');

                for (int i = 0; i < path_split.Length; i++)
                {
                    if (!string.IsNullOrEmpty(path_split[i]) && path_split[i] == IPs[0].ToString())
                    {
                        // Replaces the IP segment, uppercased, with the machine name, and also
                        // drops its leading backslash. The result is then resolved against local
                        // drives.
                        pcName = navegadocPath.Replace("\\" + path_split[i].ToUpper(), Environment.MachineName);
                        string dirPath = this.GetDirWhenFolderNotExists(pcName);
                        return dirPath;                        
                    }
                }
            }

            string dirPath2 = this.GetDirWhenFolderNotExists(navegadocPath);
            return dirPath2;
        }

        /// <summary>
        /// Transforma el path guardado en BBDD a path físico donde está guardado el archivo
        /// </summary>
        /// <param name="resultPath">Path almacenado en BBDD.</param>        
        /// <returns>Devuelve un path físico comprobado si ha sido necesario.</returns>
        private string TransformFilePathToPhisicalFilePath(string resultPath)
        {
            // Same resolution as for folders, but a path on a drive root is not short-circuited.
            if (string.IsNullOrEmpty(resultPath)) return resultPath;

            resultPath = NormalizeUNCPathStoredFromLocal(resultPath);

            FileInfo BDService = new FileInfo(resultPath);
            if (BDService.Exists)
            {
                // Comprobar si la unidad de red existe y es la misma donde se quiere guardar. Cuando el SO está en ingles y se comprueba por path (\\server\...), no lo detecta. Se sustituirá por unidad locales.
                // Creamos un recorrido por el servidor donde se guarda el path a partir del path guardado.
                // Se sobre escribe el path guardado para saber si se debe guardar en una unidad que apunta a esa ruta, haciendo un mapping de servidor a letra de unidad.
                // Si no encuentra el path en el mapping entonces se guardará en la unidad actual.
                foreach (DriveInfo soloServidor in DriveInfo.GetDrives())
                {
                    string pathUNCLetter = this.GetUNCPath(soloServidor.Name);
                    if (resultPath.ToUpper().IndexOf(pathUNCLetter.ToUpper()) != -1)
                    {
                        string file_path = resultPath.ToUpper().Replace(pathUNCLetter.ToUpper() + "\\", soloServidor.Name);
                        return file_path;
                    }
                }

                // Si llega a este punto es que no se ha encontrado el UNC o que se guarda en local.
                string pcName = string.Empty;
                IPAddress[] IPs = Dns.GetHostAddresses(Environment.MachineName);
                string[] path_split = resultPath.Split('\\');
                for (int i = 0; i < path_split.Length; i++)
                {
                    if (!string.IsNullOrEmpty(path_split[i]) && path_split[i] == IPs[0].ToString())
                    {
                        pcName = resultPath.Replace("\\" + path_split[i].ToUpper(), Environment.MachineName);
                        string file_path = this.GetFileWhenFileNotExists(pcName);
                        return file_path;
                    }
                }
                
                return this.GetFileWhenFileNotExists(resultPath);
            }

            return this.GetFileWhenFileNotExists(resultPath);
        }

        /// <summary>
        /// Devuelve el path UNC de una unidad local.
        /// </summary>
        /// <param name="originalPath">Path de unidad local.</param>        
        /// <returns>Devuelve el Path UNC de una unidad local}.</returns>
        private string GetUNCPath(string originalPath)
        {
            StringBuilder sb = new StringBuilder(512);
            int size = sb.Capacity;

            // look for the {LETTER}: combination ...
            if (originalPath.Length > 2 && originalPath[1] == ':')
            {
                // don't use char.IsLetter here - as that can be misleading
                // the only valid drive letters are a-z && A-Z.
                char c = originalPath[0];
                if ((c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z'))
                {
                    // A return of 0 from WNetGetConnection means the drive is a mapped network
                    // connection, and sb receives its remote name.
                    int error = WNetGetConnection(originalPath.Substring(0, 2), sb, ref size);
                    if (error == 0)
                    {
                        if(Path.GetPathRoot(originalPath) != null)
                        {
                            string path = Path.GetFullPath(originalPath).Substring(Path.GetPathRoot(originalPath).Length);

                            // Combines the remote share with the rest of the path. For a drive
                            // root such as "Z:\" the rest is empty, so the share alone is
                            // returned.
                            return Path.Combine(sb.ToString().TrimEnd(new char[0]), path);
                        }                        
                    }
                }
            }

            // For a local or unmapped drive the input comes back unchanged, which lets callers
            // detect the case by comparing with the drive name.
            return originalPath;
        } 

        /// <summary>
        /// Devuelve el path físico en caso de que no se encuentre el path guardado.
        /// Si el archivo esta en local y se guarda en la propia maquina, returna la ruta.
        /// Si es en red si se guarda en la propia maquina returna la ruta.
        /// Si se guarda en red se buscará si la unidad de red está mapeada en un servidor diferente y se sustituirá por la conexión local.
        /// </summary>
        /// <param name="navegadocPath">Path guardado en BBDD</param>
        /// <returns>Returna un path físico retocado por si no existe el path del servicio de BBDD.</returns>
        private string GetDirWhenFolderNotExists(string navegadocPath)
        {
            //Obternemos el nombre de la maquina
            string pcName = Environment.MachineName;

            // Each non-empty segment is tried as either this machine's name or a resolvable host.
            // Resolution stops at the first hit.
            string[] pathSplit = navegadocPath.Split('\\');
            string pathWithoutBuild = string.Empty;
            for (int i = 0; i < pathSplit.Length; i++)
            {
                if (!string.IsNullOrEmpty(pathSplit[i]))
                {
                    //Si el path se guarda en la máquina local returna el path.
                    if (pathSplit[i].ToUpper() == pcName.ToUpper())
                    {
                        // Strips "\" plus this machine's name and tries the remainder under every
                        // fixed or network drive.
                        pathWithoutBuild = navegadocPath.ToUpper().Replace("\\" + pcName, string.Empty);
                        foreach (DriveInfo myDsk in DriveInfo.GetDrives())
                        {
                            string driveName = myDsk.Name.Replace("\\", string.Empty);
                            string fullPath = driveName + pathWithoutBuild;
                            if (myDsk.DriveType == DriveType.Fixed || myDsk.DriveType == DriveType.Network)
                            {
                                if (Directory.Exists(fullPath))
                                {
                                    return fullPath;
                                }
                            }
                        }
                    }
                    else //Si no es de tipo local el /192.168.0.X/... el pc 192.168.0.X es diferente
                    {
                        // Any segment that is not this machine's name is resolved as a host. A
                        // resolution failure makes the whole method return the input path.
                        IPHostEntry iphostentry;
                        try
                        {
                            iphostentry = Dns.GetHostEntry(pathSplit[i]);
                            string pathWithoutServer = navegadocPath.Replace(pathSplit[i] + "\\", string.Empty);
                            
                            //Recorrido por las diferentes IPS.
                            for (int j = 0; j < iphostentry.AddressList.Length; j++)
                            {             
                                DirectoryInfo diFolder = null;
                                try
                                {
                                    // IPv6 link-local, multicast and site-local addresses are
                                    // skipped because they cannot form a usable "\\address\..."
                                    // path here.
                                    if (!iphostentry.AddressList[j].IsIPv6LinkLocal && !iphostentry.AddressList[j].IsIPv6Multicast
                                        && !iphostentry.AddressList[j].IsIPv6SiteLocal)
                                    {
                                        diFolder = new DirectoryInfo("\\\\" + iphostentry.AddressList[j] + pathWithoutServer);
                                    }
                                }
                                catch
                                {
                                    //do nothing
                                }

                                //Solo si el diFolder no es null.
                                if (diFolder != null)
                                {
                                    if (diFolder.Exists)
                                    {
                                        foreach (DriveInfo myDsk in DriveInfo.GetDrives())
                                        {
                                            if (myDsk.DriveType == DriveType.Fixed || myDsk.DriveType == DriveType.Network || myDsk.DriveType == DriveType.Removable)
                                            {
                                                string pathUNC = this.GetUNCPath(myDsk.Name);
                                                string pathUNCMachine = string.Empty;
                                                // Only drives that map to a network share are used
                                                // to rewrite the path.
                                                if (pathUNC != myDsk.Name)
                                                {
                                                    //Conexiones mediante la letra del equipo.
                                                    string[] pathUNCSplit = pathUNC.Split('\\');
                                                    for (int k = 0; k < pathUNCSplit.Length; k++)
                                                    {
                                                        if (!string.IsNullOrEmpty(pathUNCSplit[k]))
                                                        {
                                                            // Builds "\\address\share..." from the share
                                                            // segments that also appear in the found folder, so
                                                            // a server known by name can be matched by its IP.
                                                            if (pathUNCSplit[k].ToUpper() == pathSplit[i].ToUpper())
                                                            {                                                                
                                                                pathUNCMachine = string.Format("\\\\{0}", iphostentry.AddressList[j]);
                                                                bool foundBuild = false;

                                                                //Generar posible path del equipo, puede contener más información.
                                                                for (int l = k + 1; l < pathUNCSplit.Length; l++)
                                                                {
                                                                    if (diFolder.FullName.ToUpper().IndexOf((pathUNCMachine + "\\" + pathUNCSplit[l]).ToUpper()) != -1)
                                                                    {                                                                        
                                                                        pathUNCMachine = pathUNCMachine + "\\" + pathUNCSplit[l];
                                                                        foundBuild = true;                                                                        
                                                                    }
                                                                }

                                                                //Si no se han encontrado mas datos pasar directamente al siguiente.
                                                                if (!foundBuild)
                                                                {
                                                                    // This continue applies to the inner loop over share
                                                                    // segments, so the search goes on with the next
                                                                    // segment.
                                                                    continue;
                                                                }

                                                                break;
                                                            }
                                                            else
                                                            {
                                                                pathUNCMachine = string.Format("\\\\{0}", pathUNCSplit[k]);
                                                            }
                                                        }
                                                    }
                                                    

                                                    // The mapped UNC is matched first and the
                                                    // address-based share form second. The match turns
                                                    // the folder into the drive letter form, uppercased.
                                                    if (diFolder.FullName.ToUpper().IndexOf(pathUNC.ToUpper()) != -1)
                                                    {
                                                        //Conexiones mediante la IP del equipo. Se ha encontrado mediante la letra del servidor que es local en el equipo.
                                                        string folder_path = diFolder.FullName.ToUpper().Replace(pathUNC.ToUpper() + "\\", myDsk.Name);
                                                        return folder_path;
                                                    }
                                                    else if (diFolder.FullName.ToUpper().IndexOf(pathUNCMachine.ToUpper()) != -1)
                                                    {                                                        
                                                        //Conexiones mediante el nombre del equipo. Se ha encontrado mediante el nombre del servidor que no es local en el equipo.
                                                        string folder_path = diFolder.FullName.ToUpper().Replace(pathUNCMachine.ToUpper() + "\\", myDsk.Name);
                                                        return folder_path;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            //Si falla la conexión con el equipo mediante la IP lo devolvemos tal y como está
                            return navegadocPath;
                        }
                    }
                }
            }

            // If no segment resolves to an existing folder, the stored path is returned unchanged.
            return navegadocPath;
        }

        /// <summary>
        /// Retocar para obtener el archivo fisico completo en caso de que la ruta guardada en la bbdd no coincida con la del servicio.
        /// </summary>
        /// <param name="path">Path completo del archivo guardado en bbdd.</param>
        /// <returns>Returna el path completo del archivo si coincide con alguna unidad local.</returns>
        private string GetFileWhenFileNotExists(string path)
        {
            //Nombre de la maquina.
            string pcName = Environment.MachineName;
            string[] pathSplit = path.Split('\\');
            string pathWithoutBuild = string.Empty;
            for (int i = 0; i < pathSplit.Length; i++)
            {
                if (!string.IsNullOrEmpty(pathSplit[i]))
                {
                    //Verificar si la ruta es LOCAL.
                    if (pathSplit[i].ToUpper() == pcName.ToUpper())
                    {
                        pathWithoutBuild = string.Empty;
                        // Rebuilds the rest of the path after the machine-name segment and tries
                        // it on every drive.
                        for (int j = i + 1; j < pathSplit.Length; j++)
                        {
                            pathWithoutBuild += "\\" + pathSplit[j];
                        }

                        foreach (DriveInfo myDsk in DriveInfo.GetDrives())
                        {
                            string driveName = myDsk.Name.Replace("\\", string.Empty);
                            string fullPath = driveName + pathWithoutBuild;                            
                            if (File.Exists(fullPath))
                            {
                                return fullPath;
                            }
                        }
                    }
                    else
                    {
                        //Si no es de tipo local el /192.168.0.X/...
                        IPHostEntry iphostentry;
                        try
                        {
                            // Host resolution failures are ignored here, and the next segment is
                            // tried.
                            iphostentry = Dns.GetHostByName(pathSplit[i]);
                            string pathWithoutServer = path.Replace(pathSplit[i] + "\\", string.Empty);
                            for (int j = 0; j < iphostentry.AddressList.Length; j++)
                            {
                                FileInfo fiFile = null;
                                try
                                {
                                    if (!iphostentry.AddressList[j].IsIPv6LinkLocal && !iphostentry.AddressList[j].IsIPv6Multicast
                                        && !iphostentry.AddressList[j].IsIPv6SiteLocal)
                                    {
                                        fiFile = new FileInfo("\\\\" + iphostentry.AddressList[j] + pathWithoutServer);
                                    }
                                }
                                catch
                                {
                                    //do nothing
                                }

                                if (fiFile != null && fiFile.Exists)
                                {
                                    foreach (DriveInfo myDsk in DriveInfo.GetDrives())
                                    {
                                        string pathUNC = this.GetUNCPath(myDsk.Name);
                                        if (fiFile.FullName.ToUpper().IndexOf(pathUNC.ToUpper()) != -1)
                                        {
                                            string filePath = fiFile.FullName.ToUpper().Replace(pathUNC.ToUpper() + "\\", myDsk.Name);
                                            return filePath;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            //do nothing
                        }
                    }
                }
            }

            return path;
        } 

        /// <summary>
        /// Función que pasa el Path registro local a UNC
        /// </summary>
        /// <param name="path">Path a normalizar.</param>
        /// <returns>Returna el path UNC normalizado</returns>
        private string NormalizeUNCPathStoredFromLocal(string path)
        {
            // Assumes at least two characters; a shorter non-empty path throws
            // ArgumentOutOfRangeException. A relative path gets one leading backslash, so
            // "srv\share" becomes "\srv\share".
            if (path.Substring(0, 2) != "\\\\" && path.Substring(1, 1) != ":")
            {
                return "\\" + path;
            }

            return path;
        }         

        #endregion

        #region metodos de auxiliares

        /// <summary>
        /// Obtiene la dll con la implementacion de la interfaz de ImportacionContable del swg,
        /// a partir del guid del periodo.
        /// </summary>
        /// <param name="periodGuid">Guid del Periodo</param>
        /// <returns></returns>
        private void ObtenerInterfaceImportacion(string periodGuid)
        {
            // The list of data sources is read from the application folder each time the period
            // changes.
            IContabilizador = null;
            XElement xOrigenes = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "OrigenesDatos.xml");            
            DataRow Datos_Periodo = this.getPeriodData(periodGuid);            
            if (Datos_Periodo != null)
            {
                string GuidSWG = Datos_Periodo["GUID_SWG"].ToString();
                foreach (XElement origen in xOrigenes.XPathSelectElements("//OrigenDatos"))
                {
                    XElement xGuidSWG = origen.XPathSelectElement("descendant::GUID");
                    if (xGuidSWG != null && GuidSWG == xGuidSWG.Value.ToString())
                    {
                        XElement xDllName = origen.XPathSelectElement("descendant::Assembly");
                        // An OrigenDatos entry without an Assembly element throws here.
                        string dllPath = AppDomain.CurrentDomain.BaseDirectory + xDllName.Value.ToString();
                        if (File.Exists(dllPath))
                        {
                            try
                            {
                                Assembly dll = Assembly.LoadFile(dllPath);
                                // Every public concrete type implementing IContabilizadorQDocs is
                                // instantiated. The last one found becomes the plug-in.
                                foreach (Type type in dll.GetTypes())
                                {
                                    if (type.IsClass && !type.IsAbstract && type.IsPublic)
                                    {
                                        Type typeInterface = type.GetInterface("IContabilizadorQDocs", true);
                                        if (typeInterface != null)
                                        {
                                            // Any load failure leaves IContabilizador empty and is
                                            // passed on to the caller.
                                            IContabilizador = Activator.CreateInstance(type) as IContabilizadorQDocs;
                                        }
                                    }
                                }                                
                            }
                            catch 
                            {
                                IContabilizador = null;
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Método que obtiene la información de un ejercicio a partir de su guid, para la conexión con la TID obsoleta.
        /// </summary>
        /// <param name="PeriodGUID">Guid del Periodo.</param>
        /// <returns></returns>
        public DataRow getPeriodData(string PeriodGUID)
        {
            DataTable Ejercicio = new DataTable();
            string Sqlcmd = String.Format(@"SELECT EJE.*, INSWG.FIELD01, INSWG.GUID_SWG, EMP.NOMBRE
                FROM CMT_EJERCICIO EJE
                INNER JOIN INSTANCESSWG INSWG ON EJE.GUID_INSTANCESWG = INSWG.GUID_INSTANCESWG
                INNER JOIN CMT_EMPRESA EMP ON EJE.GUIDEMPRESA = EMP.GUIDEMPRESA
                WHERE EJE.GUIDEJERCICIO = '{0}' ", PeriodGUID == null ? null : PeriodGUID.Replace("'", "''"));

            Neutral_BBDD.Neutral_BBDD db = new Neutral_BBDD.Neutral_BBDD();
            db.connectDataBase(ConnectionParams);
            db.consulta(Sqlcmd, Ejercicio);
            db.disconnectDataBase();
            db = null;
            // Only the first row is used; null means the period was not found.
            if (Ejercicio.Rows.Count > 0)
            {
                return Ejercicio.Rows[0];
            }
            else
                return null;
        }

        #endregion

        #region DLL

        /// <summary>
        /// Mapear la letra de la unidad a UNC.
        /// </summary>
        /// <param name="localName">Nombre de la unidad.</param>
        /// <param name="remoteName">Out con el UNC de la ruta</param>
        /// <param name="length">Longitud del path</param>
        /// <returns>Devuelve un entero</returns>
        [DllImport("mpr.dll", EntryPoint = "WNetGetConnection", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localName,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
            ref int length);

        #endregion
    }
}
