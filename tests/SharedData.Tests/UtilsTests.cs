/*
 * Checks the filter helpers that read a company and period selection and a document box from a
 * filter element. It also checks several utilities: loading XML into a table, merging images into
 * one PDF, per-user profile files, the help lookup and the asynchronous invoker. Every filter
 * comes from the two helpers at the top of FiltersHelperTests, so all of them have the same box of
 * invoices in the PROCESSED state and differ only in their selection rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Xunit;

namespace SharedData.Tests
{
    public class FiltersHelperTests
    {
        /// <summary>
        /// Wraps the given rows in a CompanyPeriodSelection and adds a box element. The type and
        /// status readers are expected to pick up the box's type and ESTADO_CONTAMATICA attributes.
        /// </summary>
        private static XElement Filter(params XElement[] rows)
        {
            return new XElement("filters", new XElement("CompanyPeriodSelection", rows), new XElement("box", new XAttribute("type", "INVOICE"), new XAttribute("ESTADO_CONTAMATICA", "PROCESSED")));
        }

        /// <summary>
        /// Builds a period row whose GUID is "g" followed by the id, so period "7" gets GUID "g7".
        /// The fiscal and manual arguments fill the EDOC_FISCAL and EDOC_CREADO_MANUAL flags with
        /// "0" or "1".
        /// </summary>
        private static XElement Period(string id, string fiscal, string manual)
        {
            return new XElement("Period", new XAttribute("period_id", id), new XAttribute("GUID", "g" + id),
                new XAttribute("NAME", "2020"), new XAttribute("COMPANY_GUID", "c1"), new XAttribute("COMPANY_NAME", "Empresa"), new XAttribute("VAT", "B1"),
                new XAttribute("GUID_SWG", FiscalEnums.GUID_ECA), new XAttribute("EDOC_FISCAL", fiscal), new XAttribute("EDOC_CREADO_MANUAL", manual));
        }

        [Fact]
        public void CompanyPeriodSelection_IsReadFromTheFilterOrTheSelection()
        {
            // One company row is followed by periods 7 and 8 in that order, and the readers that
            // return a single value use the first period.
            XElement filter = Filter(new XElement("Company", new XAttribute("company_id", "c")), Period("7", "0", "0"), Period("8", "0", "0"));

            Assert.True(FiltersHelper.IsFilteredByCompany(filter));
            Assert.True(FiltersHelper.IsFilteredByPeriod(FiltersHelper.GetCompanyPeriodInfo(filter)));
            Assert.True(FiltersHelper.IsPeriodInFilter(filter, "8"));
            Assert.False(FiltersHelper.IsCompanyInFilter(filter, "x"));
            Assert.Equal("7", FiltersHelper.GetFirstPeriodId(filter));
            Assert.Equal(new List<string> { "7", "8" }, FiltersHelper.GetPeriodIds(filter));
            Assert.Equal(NavegaDocEnums.SoftwareGestion.ECA, FiltersHelper.GetSoftwareSourceFromfilter(filter));
            Assert.Equal(DocumentEnums.Type.INVOICE, FiltersHelper.GetFilteredDocumentType(filter));
            Assert.Equal(DocumentEnums.ContamaticaStatus.PROCESSED, Utils.GetContamaticaStateFromFilter(filter));

            string name = null, vat = null, company = null, period_name = null, period = null;
            FiltersHelper.GetCompanyPeriodDataFromFilter(filter, ref name, ref vat, ref company, ref period_name, ref period);
            // The out values come from the first period, so the period GUID is g7 and not g8.
            Assert.Equal(new[] { "Empresa", "B1", "c1", "2020", "g7" }, new[] { name, vat, company, period_name, period });

            XElement empty = new XElement("root");
            Assert.False(FiltersHelper.IsFilteredByPeriod(empty));
            Assert.Equal(string.Empty, FiltersHelper.GetFirstPeriodId(empty));
            Assert.Equal(DocumentEnums.Type.UNDEFINED_TYPE, FiltersHelper.GetFilteredDocumentType(empty));
            Assert.Equal(DocumentEnums.ContamaticaStatus.TODOS, Utils.GetContamaticaStateFromFilter(empty));
        }

        [Fact]
        public void ImportSource_FiscalGoesBeforeManual()
        {
            // When both flags are "1" the result is Fiscal. Manual alone gives Manual, neither
            // flag gives Contable, and a filter with no period at all gives Desconocido.
            Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Fiscal, FiltersHelper.GetImportSourceTypeFromFilter(Filter(Period("1", "1", "1"))));
            Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Manual, FiltersHelper.GetImportSourceTypeFromFilter(Filter(Period("1", "0", "1"))));
            Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Contable, FiltersHelper.GetImportSourceTypeFromFilter(Filter(Period("1", "0", "0"))));
            Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Desconocido, FiltersHelper.GetImportSourceTypeFromFilter(Filter()));
        }

        [Fact]
        public void ImportSource_AFiscalPeriodOpensTheValidationPagesFiscalEditor()
        {
            // A period flagged fiscal but not manually created.
            XElement filter = Filter(Period("1", "1", "0"));
            Assert.Equal(NavegaDocEnums.TipoOrigenImportacion.Instance, FiltersHelper.GetImportSourceTypeFromFilter(filter));
            Assert.NotEqual(NavegaDocEnums.TipoOrigenImportacion.Manual, FiltersHelper.GetImportSourceTypeFromFilter(filter));
            Assert.Equal(NavegaDocEnums.SoftwareGestion.Contamatica, FiltersHelper.GetSoftwareSourceFromfilter(filter));
        }

        [Fact]
        public void EfdocsFilter_OrsTheSelectedPeriodsAndAddsTheBoxCondition()
        {
            XElement filter = Filter(Period("1", "0", "0"), Period("2", "0", "0"));
            // The expected expression is an "and" of three parts in this order: an "or" with one
            // condition per selected period GUID, a condition on the box type, and a condition on
            // the CabinetData$Contamatica index with the box status.
            XElement expression = FiltersHelper.GetEfdocsFilter(filter, DocumentWraper.XN_PAGE);

            Assert.Equal("and", (string)expression.Attribute("type"));
            XElement periods = (XElement)expression.FirstNode;
            Assert.Equal("or", (string)periods.Attribute("type"));
            Assert.Equal(new[] { "g1", "g2" }, new[] { (string)((XElement)periods.FirstNode).Element("Value"), (string)((XElement)periods.LastNode).Element("Value") });
            Assert.Equal("INVOICE", (string)((XElement)expression.LastNode.PreviousNode).Element("Value"));
            Assert.Equal("CabinetData$Contamatica", (string)((XElement)expression.LastNode).Element("Index"));
            Assert.Equal("PROCESSED", (string)((XElement)expression.LastNode).Element("Value"));
        }
    }

    public class UtilsAndProfileTests
    {
        [Fact]
        public void XElementToDataTable_FillsColumnsAndLeavesEmptyTypedValuesNull()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Total", typeof(decimal));
            // The table declares only Total, so the ID_DOC column must be added as the rows are
            // read. Values are found as child elements, including nested ones such as
            // General/Total, and as attributes such as ID_DOC='b'.
            Utils.XElementToDataTable(XElement.Parse("<rows><Row><ID_DOC>a</ID_DOC><General><Total>1.5</Total></General></Row><Row ID_DOC='b'><Total/></Row></rows>"), table);

            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("a", table.Rows[0]["ID_DOC"]);
            Assert.Equal(1.5m, table.Rows[0]["Total"]);
            Assert.Equal("b", table.Rows[1]["ID_DOC"]);
            // The empty Total element of row b gives no decimal, so the cell is left DBNull
            // instead of holding an empty string.
            Assert.Equal(DBNull.Value, table.Rows[1]["Total"]);
        }

        [Fact]
        public void CombineDocuments_MakesOnePdfPagePerImage()
        {
            List<System.IO.Stream> images = new List<System.IO.Stream>();
            for (int i = 0; i < 2; i++)
            {
                System.IO.MemoryStream image = new System.IO.MemoryStream();
                // Widths 30 and 31 tell the two pages apart: the second image (i = 1) is 31 by 20,
                // and that is the MediaBox the PDF must contain.
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(30 + i, 20))
                    bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Png);
                image.Seek(0, System.IO.SeekOrigin.Begin);
                images.Add(image);
            }

            string pdf;
            // Code page 28591 (ISO-8859-1) maps each byte to one character, so string positions
            // match the byte offsets that the PDF uses.
            using (System.IO.Stream combined = Utils.CombineDocuments(images))
            using (System.IO.StreamReader reader = new System.IO.StreamReader(combined, System.Text.Encoding.GetEncoding(28591)))
                pdf = reader.ReadToEnd();

            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("/Count 2 ", pdf);
            Assert.Contains("/MediaBox [0 0 31 20]", pdf);
            // startxref holds the byte offset of the cross-reference table, so finding "xref" at
            // that offset shows that the offset written into the PDF is right.
            int startxref = int.Parse(System.Text.RegularExpressions.Regex.Match(pdf, @"startxref\n(\d+)").Groups[1].Value);
            Assert.Equal("xref", pdf.Substring(startxref, 4));
        }

        [Fact]
        public void UserProfile_SavesItsSectionsPerUserAndReadsThemBack()
        {
            string app_data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "profile-" + Guid.NewGuid());
            string previous = Environment.GetEnvironmentVariable("AppData");
            // AppData is pointed at a fresh temporary folder for this run, and the finally block
            // restores it and deletes the folder.
            Environment.SetEnvironmentVariable("AppData", app_data);
            try
            {
                UserProfile profile = new UserProfile("ana");
                profile.UpdateUserProfileSection(Constantes.s_COD_USER_PROFILE_LANGUAGE, new XElement("culture", "es-ES"));
                Assert.True(profile.SaveUserProfile());

                // A new UserProfile for the same user reads back the section that the first object
                // saved.
                Assert.Equal("es-ES", new UserProfile("ana").GetUserProfileSectionValue(Constantes.s_COD_USER_PROFILE_LANGUAGE).Value);
                // An empty section gives an element named after its key.
                Assert.Equal("Other", new UserProfile("luis").GetUserProfileSectionValue("Other").Name.LocalName);
            }
            finally
            {
                Environment.SetEnvironmentVariable("AppData", previous);
                if (System.IO.Directory.Exists(app_data))
                    System.IO.Directory.Delete(app_data, true);
            }
        }

        [Fact]
        public void GetHelp_IsNullWithoutTheHelpPage()
        {
            Assert.Null(new NavegadocProfile().GetHelp(NavegadocProfile.HelpIndex.ImportingWizard));
        }

        [Fact]
        public void AsyncInvoker_RaisesProcessFinishWithResultIdAndUnwrappedError()
        {
            // A failed call is logged in <base directory>temp before it is reported (the test host's
            // base directory has no trailing separator).
            System.IO.Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "temp");
            AsyncInvoker invoker = new AsyncInvoker();
            List<AsyncInvokerEventArgs> results = new List<AsyncInvokerEventArgs>();
            // The count of 2 is reached only when both invocations have raised ProcessFinish. The
            // handler locks the list because both events can arrive from other threads at the same
            // time.
            using (CountdownEvent done = new CountdownEvent(2))
            {
                invoker.ProcessFinish += delegate (AsyncInvokerEventArgs e) { lock (results) results.Add(e); done.Signal(); };
                Assert.True(invoker.Invoke(delegate { return 42; }, "ok"));
                // The thrown TargetInvocationException wraps an InvalidOperationException, and the
                // event is expected to report the inner exception, not the wrapper.
                Assert.True(invoker.Invoke(delegate { throw new System.Reflection.TargetInvocationException(new InvalidOperationException("inner")); }, "fail"));
                // The 10-second limit makes a lost event fail the test instead of hanging it.
                Assert.True(done.Wait(10000));
            }

            AsyncInvokerEventArgs ok = results.Find(r => r.InvokeId == "ok");
            AsyncInvokerEventArgs fail = results.Find(r => r.InvokeId == "fail");
            Assert.Equal(42, ok.Result);
            Assert.Null(ok.Error);
            Assert.IsType<InvalidOperationException>(fail.Error);
        }
    }
}
