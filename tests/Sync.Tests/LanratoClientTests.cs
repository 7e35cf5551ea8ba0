using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Elredor.DocumentRepository;
using Elredor.Interfaces.ILanratoClient;
using Elredor.JalveZo;
using Common = Elredor.LanratoClient.Common;
using Xunit;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Sync.Tests
{
    public class LanratoClientTests
    {
        private static Elredor.LanratoClient.LanratoClient Create()
        {
            Assert.NotNull(StandIn.BaseUrl);
            return new Elredor.LanratoClient.LanratoClient(new Session(), new RepositoryHelper(), new ParametrosConexion());
        }

        /// <summary>
        /// The products that carry the licence come from a service whose name is hidden (037), so
        /// no licence totals can be had: the pass fails before it begins.
        /// </summary>
        [Fact]
        public void Synchronize_WithoutLicenceData_FailsBeforeItBegins()
        {
            var client = Create();
            bool began = false, licensed_error = false;
            ManualResetEvent failed = new ManualResetEvent(false);
            LanratoOperation failure = null;
            client.SynchronizeBegin += (s, e) => began = true;
            client.LicenseError += (s, e) => licensed_error = true;
            // The outcome arrives through events, so the failure handler records the operation and
            // releases the wait below.
            client.DocumentSynchronizeFailed += (s, e) => { failure = e; failed.Set(); };

            client.Synchronize();

            Assert.True(failed.WaitOne(20000));
            Assert.Equal(Operation.ErrorSynchronize, failure.operation);
            Assert.False(began);
            Assert.False(licensed_error);
        }

        [Theory]
        [InlineData(false, 0, 10, 0, 0)]  // no licensed product
        [InlineData(true, -1, 10, 0, 0)]  // expired
        [InlineData(true, 30, 10, 11, 0)] // more documents on the server than licensed
        [InlineData(true, 30, 10, 0, 3)]  // more users than licensed
        public void CheckLicense_RefusesWithoutAValidLicence(bool licensed, int days_left, int max, int documents, int users)
        {
            // DateTime.MaxValue marks the case with no licensed product. In that case it is the
            // only value that differs from a valid licence, and CheckLicense still refuses.
            Common.license_expiration = licensed ? DateTime.Now.AddDays(days_left) : DateTime.MaxValue;
            Common.maximum_licensed_documents = max;
            Common.maximum_licensed_users = 2;
            Common.server_documents_count = documents;
            Common.actual_numbers_users = users;

            Assert.False(Common.CheckLicense());

            // Restores a valid state: 30 days left, a document count equal to the maximum (10) and
            // a user count equal to the maximum (2). A count that only reaches its limit therefore
            // passes.
            Common.license_expiration = DateTime.Now.AddDays(30);
            Common.server_documents_count = max;
            Common.actual_numbers_users = 2;
            Assert.True(Common.CheckLicense());
        }

        [Fact]
        public void GetElement_FromServer_FetchesTheServersCopy()
        {
            var client = Create();
            string id = Guid.NewGuid().ToString();
            XElement document = new XElement("Document", new XElement("Guid", id), new XElement("Type", "Document"));
            // The document is stored on the server alone by a PUT to the element path, so the
            // local lookup below finds nothing.
            using (WebClient web = new WebClient())
                web.UploadString(StandIn.BaseUrl + "lanrato/sync/element/" + id, "PUT", document.ToString());

            XElement fetched = client.GetElement(id, SourceLocation.Server);

            Assert.True(XNode.DeepEquals(document, fetched));
            Assert.Null(client.GetElement(id, SourceLocation.Local));
        }
    }
}
