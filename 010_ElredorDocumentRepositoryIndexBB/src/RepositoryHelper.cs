using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.DocumentRepository.Interfaces;
using Elredor.DocumentRepository.IndexBBDDImplements;

namespace Elredor.DocumentRepository
{
    /// <summary>
    /// The application's access to its document repository: opens one repository through
    /// RepositoryFactory and hands every call on to it.
    /// </summary>
    public class RepositoryHelper
    {
        public class FilterField
        {
            public string fieldName;
            public string indexName;
            public string value;
        }

        public class OrderField
        {
            public string fieldName;
            public string indexName;
            public string direction;
        }

        private Repository repository = null;
        private bool raise_document_changed = true;

        public event EventHandler<RepositoryOperation> DocumentChanged;

        public RepositoryHelper()
        {
        }

        /// <summary>
        /// Opens the repository named repository_path under the Repositories folder. A repository
        /// whose index file does not exist yet (the first sign-in of an account) is created; false
        /// is returned when it cannot be. The relationships schema is not read by the index
        /// repository.
        /// </summary>
        public bool OpenRepository(string repository_path, string user_id, string schema_path)
        {
            RepositoryFactory factory = new RepositoryFactory();
            Repository opened = factory.OpenRepository(repository_path, user_id) ?? factory.CreateRepository(repository_path, user_id);

            if (opened == null)
            {
                return false;
            }

            repository = opened;
            repository.DocumentChanged += OnRepositoryDocumentChanged;

            return true;
        }

        private void OnRepositoryDocumentChanged(object sender, RepositoryOperation operation)
        {
            EventHandler<RepositoryOperation> document_changed = DocumentChanged;
            if (raise_document_changed && document_changed != null)
            {
                document_changed(this, operation);
            }
        }

        public XElement Query(string document_id)
        {
            return repository.Get(document_id);
        }

        /// <summary>
        /// The expressions of a CabinetData element at the top of the query (ContamaticaBR puts
        /// its metadata condition there) are ANDed with the Filter.
        /// </summary>
        public XElement Query(XElement query)
        {
            XElement cabinet_data = query.Element("CabinetData");
            if (cabinet_data != null && cabinet_data.HasElements)
            {
                query = new XElement(query);
                cabinet_data = query.Element("CabinetData");
                cabinet_data.Remove();
                XElement filter = query.Element("Filter");
                if (filter == null)
                {
                    filter = new XElement("Filter");
                    query.Add(filter);
                }
                filter.Add(cabinet_data.Elements());
            }

            return repository.Get(query);
        }

        /// <summary>
        /// Builds the query: every filter field equal to its value, the order fields, and the rows
        /// from start, at most max_rows. A field without an index name is taken from index_name.
        /// </summary>
        public XElement Query(string index_name, List<FilterField> filters, List<OrderField> orders, int start, int max_rows, string result_type)
        {
            XElement query = new XElement("Query",
                new XElement("ResultSet", new XAttribute("type", result_type)),
                new XElement("Limits", new XAttribute("start", start), new XAttribute("max", max_rows)));

            if (filters != null)
            {
                query.Add(new XElement("Filter", filters.Select(filter =>
                    new XElement("Exp", new XAttribute("type", "EQUAL"),
                        new XElement("Index", GetIndexFieldName(index_name, filter.indexName, filter.fieldName)),
                        new XElement("Value", filter.value)))));
            }

            if (orders != null)
            {
                query.Add(new XElement("Order", orders.Select(order =>
                    new XElement("Index", new XAttribute("direction", order.direction ?? "ASC"), GetIndexFieldName(index_name, order.indexName, order.fieldName)))));
            }

            return repository.Get(query);
        }

        private static string GetIndexFieldName(string default_index_name, string index_name, string field_name)
        {
            return String.Format("{0}${1}", String.IsNullOrEmpty(index_name) ? default_index_name : index_name, field_name);
        }

        /// <summary>
        /// The general index row of the document, or null when it is not indexed.
        /// </summary>
        public XElement GetGeneralIndex(string document_id)
        {
            XElement query = new XElement("Query",
                new XElement("Filter",
                    new XElement("Exp", new XAttribute("type", "EQUAL"), new XElement("ID"), new XElement("Value", document_id))));

            XElement result = repository.Get(query);

            return result == null ? null : result.Elements().FirstOrDefault();
        }

        public bool AddDocument(XElement document)
        {
            return repository.Add(document);
        }

        /// <summary>
        /// With raise_document_changed false the update is not announced through DocumentChanged.
        /// </summary>
        public bool UpdateDocument(XElement document, bool raise_document_changed = true)
        {
            this.raise_document_changed = raise_document_changed;
            try
            {
                return repository.Update(document);
            }
            finally
            {
                this.raise_document_changed = true;
            }
        }

        /// <summary>
        /// Sets each cabinet value on the element its key's path names in the document, then
        /// saves the document. An element the document lacks (a new document has no CompanyName,
        /// PeriodName or NumReference) is added on that path.
        /// </summary>
        public bool UpdateDocumentAndCabinet(XElement document, Dictionary<string, string> cabinet_values)
        {
            foreach (KeyValuePair<string, string> cabinet_value in cabinet_values)
            {
                XElement element = document;
                foreach (string name in cabinet_value.Key.Split('/'))
                {
                    if (element.Element(name) == null)
                    {
                        element.Add(new XElement(name));
                    }
                    element = element.Element(name);
                }

                element.Value = cabinet_value.Value ?? String.Empty;
            }

            return UpdateDocument(document);
        }

        public bool UpdateDocumentCabinet(string document_id, string cabinet_label, string cabinet_value)
        {
            Dictionary<string, string> cabinet_values = new Dictionary<string, string>();
            cabinet_values.Add(cabinet_label, cabinet_value);

            return UpdateDocumentAndCabinet(Query(document_id), cabinet_values);
        }

        public bool LockDocument(string document_id)
        {
            return repository.Lock(document_id);
        }

        public bool UnLockDocument(string document_id)
        {
            return repository.UnLock(document_id);
        }

        public bool ExistsDocument(string document_id)
        {
            return repository.ExistsDocument(document_id);
        }

        public int GetDocumentsCount()
        {
            return repository.GetDocumentsCount();
        }

        public XElement GetDocumentHash(string document_id)
        {
            return repository.GetDocumentHash(document_id);
        }

        public Stream GetDocumentImage(string document_id, string image_id)
        {
            return repository.GetDocumentImage(document_id, image_id, ImageQuality.Full);
        }

        public Stream GetDocumentOCRImage(string document_id, string image_id)
        {
            return repository.GetDocumentImage(document_id, image_id, ImageQuality.Medium);
        }

        public Stream GetDocumentThumbnail(string document_id, string image_id)
        {
            return repository.GetDocumentImage(document_id, image_id, ImageQuality.Small);
        }

        public XElement GetDeletedDocuments(DateTime from_time, DateTime to_time)
        {
            return repository.GetDeleted(from_time, to_time);
        }

        /// <summary>
        /// A live document goes to the recycle bin (Delete); one already in the bin is removed for good.
        /// </summary>
        public bool DeleteDefinitely(string document_id)
        {
            return repository.ExistsDocument(document_id) ? repository.Delete(document_id) : repository.RemoveDefinitely(document_id);
        }

        public bool DeleteDefinitely(List<string> document_ids)
        {
            bool result = true;
            foreach (string document_id in document_ids)
            {
                result = DeleteDefinitely(document_id) && result;
            }

            return result;
        }

        public bool RestoreDocuments(List<string> document_ids)
        {
            bool result = true;
            foreach (string document_id in document_ids)
            {
                result = repository.RestoreDeleted(document_id) && result;
            }

            return result;
        }
    }
}
