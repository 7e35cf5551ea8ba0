/*
 * Checks and exports invoice fiscal data that is held partly in a database and partly in a
 * document repository. CheckInvoiceData flags documents whose fiscal date falls outside the year
 * that ValidarFecha reads. Both export methods follow the same steps. They read company and office
 * details for a period, then fetch the Fact and comprob rows for all selected guids in one query.
 * Each guid with a row then becomes a NavegaDocDocument element that merges those columns with the
 * repository's accounting metadata, with one nested Bases per output tax to which withheld taxes
 * are attached afterwards. The constructor opens the database connection once, and the export
 * queries and ValidarFecha all reuse it.
 */
using System;
using System.IO;
using System.Data;
using System.Xml;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.NavegaDoc.Utils;
using System.Linq;
using Elredor.NavegaDoc.Data;
using Elredor.DocumentRepository;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using Elredor.JalveZo;
using System.Globalization;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// An instance holds one open connection and a session, so the same object can serve several
    /// checks and exports; no method changes these fields.
    /// </summary>
    public class ExportFiscalBR
    {
        /// <summary>
        /// These parameters are passed on to the FiscalBR and AccountingExpertBR helpers that each
        /// call creates.
        /// </summary>
        private ParametrosConexion connection_params;
        /// <summary>
        /// The exports read each document's XML from this repository, and it is also handed to the
        /// helper objects.
        /// </summary>
        private RepositoryHelper working_repository;
        /// <summary>
        /// Connected in the constructor; it runs the Fact/comprob queries in the exports and the
        /// Empresa lookup in ValidarFecha.
        /// </summary>
        private Neutral_BBDD.Neutral_BBDD connection;

        /// <summary>
        /// Read only for IdCuentaCliente, which the Alritra export writes as NumeroAsesor.
        /// </summary>
        private Session current_session;

        /// <summary>
        /// The connection is made here, before any method runs, and lasts as long as the object.
        /// </summary>
        public ExportFiscalBR(ParametrosConexion connection_params, RepositoryHelper working_repository, Session session)
        {
            this.connection_params = connection_params;
            this.working_repository = working_repository;
            connection = new Neutral_BBDD.Neutral_BBDD();
            connection.connectDataBase(connection_params);
            current_session = session;
        }

        /// <summary>
        /// Returns the guids of documents whose fiscal date lies outside the expected year, each
        /// mapped to "FechaIncoherente". Documents with no fiscal row are never flagged. If the
        /// same guid is flagged twice, Dictionary.Add throws.
        /// </summary>
        public Dictionary<string, string> CheckInvoiceData(XElement filter, XElement xDocuments)
        {
            Dictionary<string, string> to_disable_guids = new Dictionary<string, string>();
            var periodata = FiltersHelper.GetFirstPeriodata(filter);
            // The year comes from the first period node of the filter; if the attribute is
            // missing, reading its Value throws.
            string yearFilter = periodata.Attribute(DataNames.PeriodataYearEjercicio).Value.ToString();

            // The software source is passed through to FiscalBR for every document.
            NavegaDocEnums.SoftwareGestion software_gestion = FiltersHelper.GetSoftwareSourceFromfilter(filter);

            foreach (var xDocument in xDocuments.XPathSelectElements(TagResources.xTreeDocumentNode))
            {
                var xtype = xDocument.XPathSelectElement(TagResources.xTIpoComprobante);
                var xguid = xDocument.XPathSelectElement(TagResources.DocumentoGUID);
                // A missing node becomes empty text rather than null, so the fiscal lookup still
                // runs with an empty guid.
                string document_guid = xguid != null ? xguid.Value.ToString() : string.Empty;
                string type = xtype != null ? xtype.Value.ToString() : string.Empty;

                var data = new DataTable();
                // A new FiscalBR is created for each document, and it fills the fresh table with
                // that document's fiscal rows.
                FiscalBR fiscal_drb = new FiscalBR(connection_params, working_repository);
                fiscal_drb.GetDocumentFiscalData(document_guid, data, software_gestion);

                if (data.Rows.Count > 0)
                {
                    DateTime _d = DateTime.MinValue;
                    // When the date text does not parse, TryParse leaves DateTime.MinValue, which
                    // lies outside the range for any year after 1, so the document is flagged.
                    DateTime.TryParse(data.Rows[0]["Fecha"].ToString(), out _d);

                    // ValidarFecha runs its own query on each call, so there is one extra query
                    // per document that has fiscal data.
                    if (!ValidarFecha(_d, yearFilter))
                    {
                        // The key is the document guid.
                        to_disable_guids.Add(document_guid, "FechaIncoherente");
                    }
                }
            }

            return to_disable_guids;
        }

        /// <summary>
        /// Builds the Alritra export: one Empresa element, then one NavegaDocDocument per selected
        /// guid that has a Fact row, saved as XML into a new MemoryStream. documentList receives
        /// the whole input list, including guids that produced no element.
        /// </summary>
        public ExportingRes ExportarDatosFiscalesAlritra(List<string> selected_guids_eff2, int period_id)
        {
            XElement result = new XElement("NavegaDocDocuments");
            ExportingRes exp_res = new ExportingRes();

            //Informacion del despacho y de la empresa asociada al periodo
            var accbr = new AccountingExpertBR(connection_params, working_repository);
            // With no company row, every company and office value stays empty text.
            DataTable company_info = accbr.GetCompanyInfo(period_id);
            string id = string.Empty, vatNumber = string.Empty, addressInfo = string.Empty, officeName = string.Empty;
            string officeAddressInfo = string.Empty, officePostCode = string.Empty;
            string officeTown = string.Empty, officeCountryCode = string.Empty, officePhone = string.Empty;
            if (company_info.Rows.Count > 0)
            {
                id = company_info.Rows[0]["CPartyId"].ToString();
                addressInfo = company_info.Rows[0]["CAddressInfo"].ToString();
                officeName = company_info.Rows[0]["DPartyName"].ToString();
                officeAddressInfo = company_info.Rows[0]["DAddressInfo"].ToString();
                officePostCode = company_info.Rows[0]["DPostCode"].ToString();
                officeTown = company_info.Rows[0]["DTown"].ToString();
                officeCountryCode = company_info.Rows[0]["DCountryCode"].ToString();
                officePhone = company_info.Rows[0]["DPhone"].ToString();
            }
            XElement xEmpresa = new XElement("Empresa");

            xEmpresa.Add(new XElement("Segmento", vatNumber));
            xEmpresa.Add(new XElement("Identificador", id));
            // The advisor number comes from the session, not from the company row.
            xEmpresa.Add(new XElement("NumeroAsesor", current_session.IdCuentaCliente));
            xEmpresa.Add(new XElement("DireccionDomicilio", addressInfo));
            xEmpresa.Add(new XElement("NombreDespacho", officeName));
            xEmpresa.Add(new XElement("DireccionCompAseso", officeAddressInfo));
            xEmpresa.Add(new XElement("PoblacionDePoblacioSede", officeTown));
            xEmpresa.Add(new XElement("CodigoPostalDeCodPost", officePostCode));
            xEmpresa.Add(new XElement("PaisDeEstado", officeCountryCode));
            xEmpresa.Add(new XElement("TelefonoSedDTO", officePhone));
            result.Add(xEmpresa);

            // Builds the IN list: guids a and o'b give ('a','o''b'), because doubling the quote
            // keeps each guid inside its literal. An empty list yields ().
            string guid_where_clause = "(";
            foreach (string a_guid in selected_guids_eff2) guid_where_clause += (@"'" + a_guid.Replace("'", "''") + "',");

            char[] trimChars = { ',' };
            guid_where_clause = guid_where_clause.TrimEnd(trimChars);
            guid_where_clause += ")";

            string query = string.Format(@"SELECT DISTINCT C.GUID, C.Concepto, F.Serie , F.Numero, F.FechaContable, C.TipoComprobante, F.RetencionGarantia, F.TraspasadaConta, F.TotalPagado, F.IRPF
                                          FROM Fact F
                                          JOIN comprob C ON C.GUID = F.GUID
                                          WHERE C.GUID IN {0}
                                          AND (C.GUID = F.GUID)", guid_where_clause);

            DataTable result_table = new DataTable();
            // One query serves all guids; the loop below matches its rows to each guid in memory.
            connection.consulta(query, result_table);
            foreach (string a_guid in selected_guids_eff2)
            {
                // The repository XML supplies dates, numbers, parties and taxes; the database row
                // supplies the paid, withholding, IRPF and transfer columns.
                XElement selected_document = working_repository.Query(a_guid);
                // DataTable.Select filters the loaded rows, and only the first match is used.
                DataRow[] result_rows = result_table.Select(string.Format("GUID={0}", "'" + a_guid + "'"));

                // Guids without a Fact row are skipped and get no element.
                if (result_rows.Length > 0)
                {
                    DataRow dr = result_rows[0];
                    XElement xDocument = new XElement("NavegaDocDocument");
                    var xmlAccounting = DocumentWraper.GetAccountingMetadata(selected_document);

                    var xmlTaxes = DocumentInvoiceWrapper.GetTaxesOutputs(xmlAccounting);
                    var xmlTaxesWithheld = DocumentInvoiceWrapper.GetTaxesWithheld(xmlAccounting);

                    xDocument.Add(new XElement("GUID", a_guid));
                    xDocument.Add(new XElement("Empresaid", id));
                    xDocument.Add(new XElement("Fecha", DocumentInvoiceWrapper.GetInvoiceDate(xmlAccounting)));
                    // PadLeft(12) right-aligns the number with leading spaces, so "123" gets nine
                    // spaces in front; a number longer than 12 characters is kept whole.
                    xDocument.Add(new XElement("Numero", DocumentInvoiceWrapper.GetInvoiceNumber(xmlAccounting).PadLeft(12)));

                    // DateTime.Parse uses the current culture and throws on text it cannot read,
                    // which stops the whole export. The second Fecha element splits the date, so 7
                    // March 2015 gives 07, 03 and 2015.
                    DateTime fecha =  DateTime.Parse(DocumentInvoiceWrapper.GetInvoiceDate(xmlAccounting));
                    XElement xFecha = new XElement("Fecha");
                    xFecha.Add(new XElement("DiaFactura", fecha.ToString("dd")));
                    xFecha.Add(new XElement("MesFactura", fecha.ToString("MM").ToUpper()));
                    xFecha.Add(new XElement("AñoFactuya", fecha.ToString("yyyy")));

                    xDocument.Add(xFecha);
                    // FSC invoices carry RetencionGarantia here and other types carry
                    // TraspasadaConta; TraspasadaConta is added again below for every type, so
                    // non-FSC documents hold it twice.
                    if (DocumentInvoiceWrapper.GetInvoiceType(selected_document) == DocumentEnums.Type.FSC)
                        xDocument.Add(new XElement("RetencionGarantia", dr["RetencionGarantia"].ToString()));
                    else
                        xDocument.Add(new XElement("TraspasadaConta", dr["TraspasadaConta"].ToString()));
                    // For FSC invoices the tax id and name come from the third party, otherwise
                    // from the holder; the name is upper-cased.
                    xDocument.Add(new XElement("NIF", DocumentInvoiceWrapper.GetInvoiceType(selected_document) == DocumentEnums.Type.FSC ? DocumentInvoiceWrapper.GetTerceroPartyVatId(xmlAccounting) : DocumentInvoiceWrapper.GetTitularPartyVatId(xmlAccounting)));
                    xDocument.Add(new XElement("Nombre", (DocumentInvoiceWrapper.GetInvoiceType(selected_document) == DocumentEnums.Type.FSC ? DocumentInvoiceWrapper.GetTerceroPartyName(xmlAccounting) : DocumentInvoiceWrapper.GetTitularPartyName(xmlAccounting)).ToUpper()));
                    xDocument.Add(new XElement("DomicilioFiscal", ""));
                    xDocument.Add(new XElement("PaisEmisor", ""));
                    xDocument.Add(new XElement("Total", DocumentInvoiceWrapper.GetInvoiceTotal(xmlAccounting)));
                    // Only the exact text "0" becomes empty; "0.00" or "0,00" is kept as it is.
                    xDocument.Add(new XElement("TotalPagado", dr["TotalPagado"].ToString() == "0" ? string.Empty : dr["TotalPagado"].ToString()));
                    xDocument.Add(new XElement("IRPF", dr["IRPF"].ToString()));
                    xDocument.Add(new XElement("TipoComprobante", dr["TipoComprobante"].ToString()));
                    xDocument.Add(new XElement("TraspasadaConta", dr["TraspasadaConta"].ToString()));


                    string description = DocumentWraper.GetDescription(selected_document);
                    XElement xbases = new XElement("Bases");

                    // Adds one Bases child per output tax entry; every one repeats the document
                    // description as Concepto.
                    foreach (XElement taxItem in xmlTaxes.XPathSelectElements(TagResources.xTreeDocumentNode))
                    {

                        System.Xml.Linq.XElement Bases = new System.Xml.Linq.XElement("Bases");
                        Bases.Add(new XElement("Concepto", description));
                        var rate = DocumentInvoiceWrapper.GetTaxRate(taxItem);
                        if (!string.IsNullOrEmpty(rate))
                        {
                            Bases.Add(new XElement("BaseBruta", Convert.ToDouble(rate.Replace('.', ',')).ToString("0.00", CultureInfo.InvariantCulture)));
                        }
                        else {
                            // An empty rate gives an empty BaseBruta, which the withholding XPath
                            // below compares as NaN, so that Bases never matches.
                            Bases.Add(new XElement("BaseBruta"));

                        }

                        var recrate = DocumentInvoiceWrapper.GetTaxRecRate(taxItem);

                        if (!string.IsNullOrEmpty(recrate))
                        {
                            // BaseNoTributable holds the surcharge rate, converted the same way as
                            // BaseBruta.
                            Bases.Add(new XElement("BaseNoTributable", Convert.ToDouble(recrate.Replace('.', ',')).ToString("0.00", CultureInfo.InvariantCulture)));
                        }
                        else {
                            Bases.Add(new XElement("BaseNoTributable"));
                        }


                        Double totalamount = 0;
                        // Each amount is parsed with the invariant culture, and text that fails
                        // leaves 0, so a missing surcharge adds nothing.
                        Double.TryParse(DocumentInvoiceWrapper.GetTaxableBase(taxItem), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out totalamount);
                        Double taxAmount = 0;
                        Double.TryParse(DocumentInvoiceWrapper.GetTaxAmount(taxItem), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out taxAmount);
                         
                        Double recAmount = 0;
                        Double.TryParse(DocumentInvoiceWrapper.GetTaxRecAmount(taxItem), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out recAmount);

                        Bases.Add(new XElement("TotalBase", DocumentInvoiceWrapper.GetTaxableBase(taxItem)));
                        // TotalCuota is base plus tax plus surcharge: 100 + 21 + 5.2 gives 126.2,
                        // which XElement writes in invariant form.
                        Bases.Add(new XElement("TotalCuota", (totalamount+taxAmount+recAmount)));
                        xbases.Add(Bases);
                    }

                    // Each withheld tax is attached to the first Bases whose BaseBruta, compared
                    // as a number, is no greater than the withheld taxable base.
                    foreach (XElement taxItem in xmlTaxesWithheld.XPathSelectElements(TagResources.xTreeDocumentNode))
                    {
                        // The taxable base is inserted without quotes so that XPath compares
                        // numbers; a missing TaxableBase child throws here. The [1] limits the
                        // result to one element at most.
                        var xpath = string.Format("(.//Bases[BaseBruta<={0}])[1]", taxItem.Element("TaxableBase").Value.ToString());

                        foreach (var tax in xbases.XPathSelectElements(xpath))
                        {
                            // A Bases that already holds a BaseRetenidaNoRepEC other than "0.00"
                            // is passed over; because [1] selected only that element, the
                            // withholding is then not written anywhere.
                            if (tax.Element("BaseRetenidaNoRepEC") == null || tax.Element("BaseRetenidaNoRepEC").Value == "0.00")
                            {
                                tax.Add(new XElement("BaseRetenidaNoRepEC", DocumentInvoiceWrapper.GetTaxRate(taxItem)));

                                double totalamount = 0;
                                double.TryParse(tax.Element("TotalCuota").Value,System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out totalamount);
                                double taxAmount = 0;
                                double.TryParse(DocumentInvoiceWrapper.GetTaxAmount(taxItem), System.Globalization.NumberStyles.Number, CultureInfo.InvariantCulture, out taxAmount);
                                // The withheld amount is subtracted from TotalCuota: 126.2 - 15
                                // gives 111.2, which forceDecimalFormat rewrites as 111.20 with
                                // the current culture's decimal separator.
                                totalamount = totalamount - taxAmount;
                                tax.Element("TotalCuota").Value = forceDecimalFormat(totalamount.ToString());
                                break;
                            }
                        }
                    }
                    xDocument.Add(xbases);
                    result.Add(xDocument);
                }
            }

            exp_res.documentList = selected_guids_eff2;
            exp_res.universalXML = new MemoryStream();
            // Closing the writer flushes the XML into the stream. XmlWriter.Create leaves the
            // MemoryStream open by default, with its position at the end of the written data.
            var xmlWriter = XmlWriter.Create(exp_res.universalXML);
            result.Save(xmlWriter);
            xmlWriter.Close();

            return exp_res;
        }

        /// <summary>
        /// Builds the ECA export with the same steps as the Alritra export, but with different
        /// fields. Amounts, periods and dates go through the helpers below. Each withheld tax is
        /// attached to the Bases whose BaseImponible text equals the formatted withheld base.
        /// </summary>
        public ExportingRes ExportarDatosFiscalesECA(List<string> selected_guids_eff2, int period_id)
        {
            XElement result = new XElement("NavegaDocDocuments");
            ExportingRes exp_res = new ExportingRes();

            //Informacion del despacho y de la empresa asociada al periodo
            var accbr = new AccountingExpertBR(connection_params, working_repository);
            // With no company row, every company and office value stays empty text.
            DataTable company_info = accbr.GetCompanyInfo(period_id);
            string id = string.Empty, vatNumber = string.Empty, addressInfo = string.Empty, officeName = string.Empty;
            string officeAddressInfo = string.Empty, officePostCode = string.Empty;
            string officeTown = string.Empty, officeCountryCode = string.Empty,
                   sucursalNumber = string.Empty;

            if (company_info.Rows.Count > 0)
            {
                id = company_info.Rows[0]["CPartyId"].ToString();
                addressInfo = company_info.Rows[0]["CAddressInfo"].ToString();
                officeName = company_info.Rows[0]["DPartyName"].ToString();
                officeAddressInfo = company_info.Rows[0]["DAddressInfo"].ToString();
                officePostCode = company_info.Rows[0]["DPostCode"].ToString();
                officeTown = company_info.Rows[0]["DTown"].ToString();
                officeCountryCode = company_info.Rows[0]["DCountryCode"].ToString();
                sucursalNumber = company_info.Rows[0]["Numsucr"].ToString();
            }

            XElement xEmpresa = new XElement("Empresa");

            xEmpresa.Add(new XElement("Segmento", vatNumber));
            xEmpresa.Add(new XElement("Identificador", id));
            xEmpresa.Add(new XElement("DireccionDomicilio", addressInfo));
            xEmpresa.Add(new XElement("NombreDespacho", officeName));
            xEmpresa.Add(new XElement("DireccionCompAseso", officeAddressInfo));
            xEmpresa.Add(new XElement("PoblacionDePoblacioSede", officeTown));
            xEmpresa.Add(new XElement("CodigoPostalDeCodPost", officePostCode));
            xEmpresa.Add(new XElement("PaisDeEstado", officeCountryCode));

            result.Add(xEmpresa);

            string guid_where_clause = "(";
            // Builds the same quoted, comma-separated IN list as the Alritra export, giving () for
            // an empty selection.
            foreach (string a_guid in selected_guids_eff2) guid_where_clause += (@"'" + a_guid.Replace("'", "''") + "',");

            char[] trimChars = { ',' };
            guid_where_clause = guid_where_clause.TrimEnd(trimChars);
            guid_where_clause += ")";

            // This query also returns ImportePagado, BaseImpRetenida and PaseContaImpAj, which
            // only this export writes.
            string query = string.Format(@"SELECT DISTINCT C.GUID, C.Concepto, F.Serie + '/' + F.Numero AS [Numero Factura], C.TipoComprobante, F.SerieNumero AS Serie, F.Numero,
                                          F.TotalPagado, F.ImportePagado, F.TraspasadaConta, F.IRPF, F.RetencionGarantia, F.BaseImpRetenida, F.PaseContaImpAj
                                          FROM Fact F
                                          JOIN comprob C ON C.GUID = F.GUID
                                          WHERE C.GUID IN {0}
                                          AND (C.GUID = F.GUID)", guid_where_clause);

            DataTable result_table = new DataTable();
            connection.consulta(query, result_table);

            foreach (string a_guid in selected_guids_eff2)
            {
                XElement selected_document = working_repository.Query(a_guid);
                // Rows are matched in memory and only the first match is used; guids with no row
                // produce no element.
                DataRow[] result_rows = result_table.Select(string.Format("GUID={0}", "'" + a_guid + "'"));

                if (result_rows.Length > 0)
                {
                    DataRow dr = result_rows[0];
                    XElement xDocument = new XElement("NavegaDocDocument");
                    var xmlAccounting = DocumentWraper.GetAccountingMetadata(selected_document);

                    var xmlTaxes = DocumentInvoiceWrapper.GetTaxesOutputs(xmlAccounting);
                    var xmlTaxesWithheld = DocumentInvoiceWrapper.GetTaxesWithheld(xmlAccounting);

                    xDocument.Add(new XElement("GUID", a_guid));
                    // TipoFactura is E for FSC invoices and R for any other type.
                    xDocument.Add(new XElement("TipoFactura", DocumentInvoiceWrapper.GetInvoiceType(selected_document) == DocumentEnums.Type.FSC ? "E" : "R"));
                    xDocument.Add(new XElement("Numero", DocumentInvoiceWrapper.GetInvoiceNumber(xmlAccounting)));
                    xDocument.Add(new XElement("Fecha", DocumentInvoiceWrapper.GetInvoiceDate(xmlAccounting)));
                    xDocument.Add(new XElement("Serie", DocumentInvoiceWrapper.GetInvoiceSerie(xmlAccounting)));
                    xDocument.Add(new XElement("FacturaRef", DocumentWraper.GetNumReference(selected_document)));

                    // For FSC invoices the tax id and name come from the third party, otherwise
                    // from the holder; unlike the Alritra export, the name keeps its case.
                    var nif = DocumentInvoiceWrapper.GetInvoiceType(selected_document) == DocumentEnums.Type.FSC ? DocumentInvoiceWrapper.GetTerceroPartyVatId(xmlAccounting) : DocumentInvoiceWrapper.GetTitularPartyVatId(xmlAccounting);
                    xDocument.Add(new XElement("NIF", nif));
                    xDocument.Add(new XElement("Nombre", DocumentInvoiceWrapper.GetInvoiceType(selected_document) == DocumentEnums.Type.FSC ? DocumentInvoiceWrapper.GetTerceroPartyName(xmlAccounting) : DocumentInvoiceWrapper.GetTitularPartyName(xmlAccounting)));
                    xDocument.Add(new XElement("Concepto", DocumentInvoiceWrapper.GetInvoiceConcepto(xmlAccounting)));
                    // Total goes through forceDecimalFormat, so "1234.5" becomes 1234.50 with the
                    // current decimal separator; text that does not parse passes through
                    // unchanged.
                    xDocument.Add(new XElement("Total", forceDecimalFormat(DocumentInvoiceWrapper.GetInvoiceTotal(xmlAccounting))));
                    xDocument.Add(new XElement("TotalPagado", dr["TotalPagado"].ToString()));
                    // ImportePagado and IRPF use the signed format, which puts the sign after the
                    // number.
                    xDocument.Add(new XElement("ImportePagado", getFormattedString(dr["ImportePagado"].ToString())));
                    // TraspasadaConta becomes a month label such as "Ene 2015", or empty text when
                    // the column does not hold a date.
                    xDocument.Add(new XElement("TraspasadaConta", formatPeriod(dr["TraspasadaConta"].ToString())));
                    xDocument.Add(new XElement("IRPF", getFormattedString(dr["IRPF"].ToString())));
                    // RetencionGarantia goes through ToBool, which maps three fixed strings to
                    // month labels and turns anything else into empty text.
                    xDocument.Add(new XElement("RetencionGarantia", ToBool(dr["RetencionGarantia"].ToString())));
                    xDocument.Add(new XElement("TipoComprobante", dr["TipoComprobante"].ToString()));

                    XElement bases2 = new XElement("Bases");

                    // Each output tax becomes a Bases whose five values all pass through
                    // forceDecimalFormat and so share one text format; TotalBase holds the tax
                    // amount, not the base.
                    foreach (XElement taxItem in xmlTaxes.XPathSelectElements(TagResources.xTreeDocumentNode))
                    {
                        System.Xml.Linq.XElement Bases = new System.Xml.Linq.XElement("Bases");
                        Bases.Add(new XElement("BaseImponible", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxableBase(taxItem))));
                        Bases.Add(new XElement("PorCentImp", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxRate(taxItem))));
                        Bases.Add(new XElement("TotalBase", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxAmount(taxItem))));
                        Bases.Add(new XElement("PorCentImpRec", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxRecRate(taxItem))));
                        Bases.Add(new XElement("TotalRecargo", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxRecAmount(taxItem))));

                        bases2.Add(Bases);
                    }

                    foreach (XElement taxItem in xmlTaxesWithheld.XPathSelectElements(TagResources.xTreeDocumentNode))
                    {
                        // The withheld base is formatted like BaseImponible before the comparison
                        // because this XPath compares text: "100" and "100.00" would not match,
                        // but both become 100.00. The [1] keeps only the first match.
                        var xpath = string.Format("(.//Bases[BaseImponible='{0}'])[1]", forceDecimalFormat(taxItem.Element("TaxableBase").Value.ToString()));

                        foreach (var tax in bases2.XPathSelectElements(xpath))
                        {
                            // A Bases takes one withholding only; a second withholding with the
                            // same base finds the same element, already holding TotalRetenida, and
                            // is not written.
                            if (tax.Element("TotalRetenida") == null)
                            {
                                tax.Add(new XElement("PorCentReten", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxRate(taxItem))));
                                tax.Add(new XElement("TotalRetenida", forceDecimalFormat(DocumentInvoiceWrapper.GetTaxAmount(taxItem))));
                                // forceDecimalFormat with false uses the signed formatter's
                                // second format set.
                                tax.Add(new XElement("BaseImpRetenida", forceDecimalFormat(dr["BaseImpRetenida"].ToString(), false)));
                                // PaseContaImpAj goes through formatDate, which recognizes only
                                // three strings.
                                tax.Add(new XElement("PaseContaImpAj", formatDate(dr["PaseContaImpAj"].ToString())));
                                break;
                            }
                        }
                    }

                    xDocument.Add(bases2);
                    result.Add(xDocument);
                }
            }

            exp_res.documentList = selected_guids_eff2;
            exp_res.universalXML = new MemoryStream();
            // Closing the writer flushes the XML; the MemoryStream stays open with its position at
            // the end of the data.
            var xmlWriter = XmlWriter.Create(exp_res.universalXML);
            result.Save(xmlWriter);
            xmlWriter.Close();

            return exp_res;
        }

        /// <summary>
        /// Returns the value with two decimals in the current culture, so "7" becomes 7.00 under
        /// en-US and 7,00 under es-ES. Text that no culture parses is returned unchanged, so empty
        /// text stays empty.
        /// </summary>
        private string forceDecimalFormat(string input)
        {
            decimal d = 0;
            if (forceDecimalFormat(input, out d))
            {
                return string.Format(CultureInfo.CurrentCulture, "{0:0.00}", d);
            }
            else {
                return input;
            } 
        }

        /// <summary>
        /// Tries the invariant culture, then the current one, then en-US, stopping at the first
        /// success; on failure d is 0. NumberStyles.Any allows thousands separators and
        /// parentheses. Under the invariant culture "12,5" therefore parses as 125 and the later
        /// cultures are never tried, while "(5)" parses as -5.
        /// </summary>
        private bool forceDecimalFormat(string input, out decimal d)
        {
            d = 0;
            if(!decimal.TryParse(input, NumberStyles.Any, CultureInfo.InvariantCulture, out d) && 
               !decimal.TryParse(input, NumberStyles.Any, CultureInfo.CurrentCulture, out d) && 
               !decimal.TryParse(input, NumberStyles.Any, CultureInfo.GetCultureInfo("en-US"), out d)){
                return false;
            }
            return true;
        }

        /// <summary>
        /// Always uses the signed format with the trailing blank; ImportePagado and IRPF in the ECA
        /// export go through here.
        /// </summary>
        private string getFormattedString(string input) {
            return forceDecimalFormat(input, true);
        }

        /// <summary>
        /// Returns month labels, not a boolean value. Three fixed strings map to a label, so
        /// "3/2/2015" gives "Feb 2015", and any other input, including "True", gives empty text.
        /// </summary>
        private string ToBool(string strBool) {
            switch (strBool)
            {
                case "3/1/2015":
                    strBool = "Ene 2015";
                    break;
                case "3/2/2015":
                    strBool = "Feb 2015";
                    break;
                case "3/3/2015":
                    strBool = "Mar 2015";
                    break;
                default:
                    strBool = string.Empty;
                    break;
            }
            return strBool;
        }

        /// <summary>
        /// A day/month/year date becomes its month and year, "3/1/2015" giving "Ene 2015". Text
        /// that is not a date becomes empty text.
        /// </summary>
        private string formatPeriod(string strPeriod) {
            // The fixed strings are checked before any parsing, and "2/5/2015" and "2/6/2015" map
            // to May and June. Other text is parsed with es-ES, day first, so "15/07/2014" gives
            // "Jul 2014".
            switch (strPeriod)
            {
                case "3/1/2015":
                    strPeriod = "Ene 2015";
                    break;
                case "3/2/2015":
                    strPeriod = "Feb 2015";
                    break;
                case "3/3/2015":
                    strPeriod = "Mar 2015";
                    break;
                case "3/4/2015":
                    strPeriod = "Abr 2015";
                    break;
                case "2/5/2015":
                    strPeriod = "May 2015";
                    break;
                case "2/6/2015":
                    strPeriod = "Jun 2015";
                    break;
                case "3/7/2015":
                    strPeriod = "Jul 2015";
                    break;
                case "3/8/2015":
                    strPeriod = "Ago 2015";
                    break;
                case "3/9/2015":
                    strPeriod = "Sep 2015";
                    break;
                case "3/10/2015":
                    strPeriod = "Oct 2015";
                    break;
                case "3/11/2015":
                    strPeriod = "Nov 2015";
                    break;
                case "3/12/2015":
                    strPeriod = "Dic 2015";
                    break;
                default:
                    DateTime date;
                    // date.Month runs from 1 to 12, so Month - 1 always indexes one of the twelve
                    // abbreviations.
                    strPeriod = DateTime.TryParse(strPeriod, CultureInfo.GetCultureInfo("es-ES"), DateTimeStyles.None, out date)
                        ? string.Format("{0} {1}", "Ene Feb Mar Abr May Jun Jul Ago Sep Oct Nov Dic".Split(' ')[date.Month - 1], date.Year) : string.Empty;
                    break;
            }
            return strPeriod;
        }

        /// <summary>
        /// The value is parsed as a decimal; text that does not parse, such as "", returns empty
        /// text.
        /// </summary>
        private string forceDecimalFormat(string strDecimal, bool addSignedSign) {
            // With the sign off, 4 gives "4.00+" and -3 gives " 3.00-", with the blank in front.
            string format = addSignedSign ? "{0:0.00+ ;0.00- ; +;-}" : "{0:0.00+; 0.00-;}";

            decimal dec_value = 0;
            if (forceDecimalFormat(strDecimal, out dec_value)) {
                // With the sign on, "4" is written "4.00+ ". "-3" is written "3.00-
                // ". "0" is written " +". The decimal separator follows the current
                // culture.
                strDecimal = string.Format(format, dec_value);
                return strDecimal;
            }
            return string.Empty;
        }

        /// <summary>
        /// Like ToBool, it recognizes only three strings; it has no parsing fallback as
        /// formatPeriod does, so "3/4/2015" gives empty text.
        /// </summary>
        private string formatDate(string strDate) {
            switch (strDate)
            {
                case "3/1/2015":
                    strDate = "Ene 2015";
                    break;
                case "3/2/2015":
                    strDate = "Feb 2015";
                    break;
                case "3/3/2015":
                    strDate = "Mar 2015";
                    break;
                default:
                    strDate = string.Empty;
                    break;
            }
            return strDate;
        }

        /// <summary>
        /// Runs a query with one positional parameter, the year filter text, and reads VALORLIBRE2
        /// from the first row as a year. It then checks that fecha lies between 1 January and 31
        /// December of that year, both ends included. An empty result makes Rows[0] throw, and a
        /// null or non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        private bool ValidarFecha(DateTime fecha, string yearFilter)
        {
            string sql = @"SELECT VALORLIBRE2 FROM Empresa WHERE GUID = @GUID";

            DataTable dt = new DataTable();
            List<object> param = new List<object>();

            param.Add(yearFilter);
            connection.consulta(sql, dt, param);

            int ejercicioEmpresa = Convert.ToInt32(dt.Rows[0]["VALORLIBRE2"]);

            // The end bound is midnight on 31 December, so a date carrying a later time that day
            // falls outside the range, as 2015-12-31 10:00 does for 2015.
            DateTime finejer = new DateTime(ejercicioEmpresa, 12, 31);
            DateTime inieger = new DateTime(ejercicioEmpresa, 1, 1);
            dt.Dispose();

            return inieger <= fecha && fecha <= finejer;
        }
    }
}
