/*
 * A test of the licence overview control, fed by a stub of the cloud client interface.
 * LicensedClient returns the licence figures and product table set on it. Every other method
 * throws NotSupportedException, so any call the overview should not make fails the test, and its
 * events accept and drop handlers. The test fills two products, sets a past expiry and server
 * usage above the limit, calls Setup, and reads the resulting labels by name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.Interfaces.ILanratoClient;
using Elredor.IULanrato;
using Xunit;

namespace Navegadoc.Tests
{
    public class OverviewLanratoTests
    {
        // Only the licence figures answer; the overview asks nothing else of the cloud client.
        private class LicensedClient : ILanratoClient
        {
            public DateTime Expiration;
            public long Used, Max;
            /// <summary>
            /// All columns are added as strings, so the overview has to parse each product value
            /// from text.
            /// </summary>
            public DataTable Products = new DataTable();

            public long GetActualServerDocumentsCount() { return Used; }
            public long GetMaxLicensedDocuments() { return Max; }
            public DateTime GetLicenseExpiration() { return Expiration; }
            public DataTable GetProducts() { return Products; }
            public long GetMaxLicensedUsers() { throw new NotSupportedException(); }
            public bool IsSynchronizationPaused() { throw new NotSupportedException(); }
            public void PauseSynchronization(bool pause) { throw new NotSupportedException(); }
            public void Synchronize() { throw new NotSupportedException(); }
            public void SetPrioritySync(Dictionary<string, string> documentsMetadata) { throw new NotSupportedException(); }
            public bool ResolveConflict(string element_id, LanratoOperation lanratoOperation, bool use_server) { throw new NotSupportedException(); }
            public XElement GetElement(string element_id, SourceLocation source_location) { throw new NotSupportedException(); }
            public Stream GetElement(string element_id, string parent_id, SourceLocation source_location) { throw new NotSupportedException(); }
            public event EventHandler<LanratoOperation> DocumentChanged { add { } remove { } }
            public event EventHandler<LanratoOperation> DocumentBeginSynchronize { add { } remove { } }
            public event EventHandler<LanratoOperation> DocumentSynchronizeFailed { add { } remove { } }
            public event EventHandler<LanratoOperation> DocumentSynchronizeConflict { add { } remove { } }
            public event EventHandler<LicenseError> LicenseError { add { } remove { } }
            public event EventHandler SynchronizeBegin { add { } remove { } }
            public event EventHandler SynchronizeFinish { add { } remove { } }
        }

        private static Label Label(Control overview, string name)
        {
            // Find with true searches nested controls too; [0] throws if no control has that name,
            // and the cast throws if it is not a Label.
            return (Label)overview.Controls.Find(name, true)[0];
        }

        // The overview names the product whose expiry is the licence's, shows an expired licence
        // in red and the free documents (limit minus server count), red when the local documents
        // exceed the limit.
        [Fact]
        public void ExpiredLicenceAndDocumentsOverTheLimitShowInRed()
        {
            DateTime expired = new DateTime(2020, 1, 31);
            // The server count of 2100 is above the limit of 2000; the local count is passed
            // separately to Setup.
            LicensedClient client = new LicensedClient { Expiration = expired, Used = 2100, Max = 2000 };
            foreach (string column in new[] { "Activo", "Documentos", "Usuarios", "Periodo", "Descripcion", "Precio", "Vencimiento", "Expirable" })
                client.Products.Columns.Add(column);
            // This row's Vencimiento equals the licence expiry, so it is the product the label
            // must name, with its Periodo 12; the second row expires a year later and must be
            // passed over.
            client.Products.Rows.Add("1", "2000", "1", "12", "Plan", "10", expired.ToString(), "1");
            client.Products.Rows.Add("1", "500", "1", "1", "Extra", "5", expired.AddYears(1).ToString(), "1");

            using (OverviewLanrato overview = new OverviewLanrato(null))
            {
                // 2050 is the local document count, which is above the limit of 2000 and so turns
                // the free figure red.
                overview.Setup(2050, client, "http://127.0.0.1/store?t={0}");

                Assert.StartsWith("Plan - 12 ", Label(overview, "lblProducto").Text);
                Assert.Equal(Color.Red, Label(overview, "lblFechaLicencia").ForeColor);
                Assert.Equal(expired.ToString("dd/MM/yyyy"), Label(overview, "lblFechaLicencia").Text);
                // Worked through: 2000 - 2100 = -100, shown in parentheses.
                Assert.Equal("(-100)", Label(overview, "lblDocumentosLibres").Text);
                Assert.Equal(Color.Red, Label(overview, "lblDocumentosLibres").ForeColor);
            }
        }
    }
}
