/*
 * Manages documents that have gone to the repository's recycle bin. It lists them by date range,
 * restores them, and deletes them for good from both the database and the repository. Before a
 * restore, each document's period or company is checked against the EJERCICIOACTIVIDAD and EMPRESA
 * tables. Documents whose owner no longer exists are, after the restore, cleared of masters and
 * turned into generic documents for the current user. Permanent deletion removes DESCRIPTORES,
 * RELACIONES and CONTABILIDAD rows in one transaction, and only after that asks the repository to
 * delete. The image methods hand their calls straight to the repository.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.DocumentRepository;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.JalveZo;

namespace Elredor.NavegaDoc.BusinessRules
{

    public class RecycleBinBR : Elredor.NavegaDoc.Utils.AsyncInvoker, IDocumentImagesBR
    {
        private RepositoryHelper _repository;
        private ParametrosConexion _connectionParams;
        /// <summary>
        /// SetWorkingDataBase replaces this connection after disconnecting and disposing the old
        /// one.
        /// </summary>
        private Elredor.Neutral_BBDD.Neutral_BBDD _navegadocDB;
        private Session _currentSession;

        public RecycleBinBR(RepositoryHelper working_repository, ParametrosConexion connection_params, Session current_session)
        {
            _repository = working_repository;
            _connectionParams = connection_params;
            _currentSession = current_session;
            _navegadocDB = new Elredor.Neutral_BBDD.Neutral_BBDD();
            _navegadocDB.connectDataBase(connection_params);
        }

        /// <summary>
        /// Collects every element named by keyTagHDDOCUMENTO, at any depth of the repository
        /// result, in document order.
        /// </summary>
        public List<XElement> GetDeletedDocuments(DateTime from_date, DateTime to_date)
        {
            XElement result = _repository.GetDeletedDocuments(from_date, to_date);
            List<XElement> retVal = new List<XElement>();
            foreach (System.Xml.Linq.XElement doc in result.XPathSelectElements("//" + NavegaDocConstants.keyTagHDDOCUMENTO))
            {
                retVal.Add(doc);
            }
            return retVal;
        }

        public bool EmptyRecycleBin()
        {
            List<string> guids = new List<string>();
            // MinValue and MaxValue take every deleted document regardless of date. The text of
            // each keyTagGUID element becomes one guid to delete.
            XElement result = _repository.GetDeletedDocuments(DateTime.MinValue, DateTime.MaxValue);
            foreach (XElement elem in result.XPathSelectElements("//" + NavegaDocConstants.keyTagGUID))
            {
                guids.Add(elem.Value);
            }
            return this.DeleteDocumentsDefinitely(guids);
        }

        /// <summary>
        /// document_guids decides what the repository restores, while documents only decides which
        /// restored documents are reset afterwards. The two lists are not checked against each
        /// other.
        /// </summary>
        public bool RestoreDocuments(List<string> document_guids, List<XElement> documents)
        {

            DataTable dt = new DataTable();
            DataTable dtEmp = new DataTable();

            List<string> docsEliminados = new List<string>();


            // Both tables are read whole once, so each document check below is an in-memory Select
            // rather than a database query.
            _navegadocDB.consulta("select * from EJERCICIOACTIVIDAD", dt);

            _navegadocDB.consulta("select * from EMPRESA", dtEmp);

            ClassifierBR clasiBR = new ClassifierBR(_repository, _currentSession, _connectionParams);

            foreach (XElement doc in documents)
            {
                string guidEje = DocumentWraper.GetGUIDPeriod(doc);
                string guidEmp = DocumentWraper.GetGUIDCompany(doc);
                // A document that has a period guid is checked against periods only. A document
                // without one is checked against companies.
                if (!string.IsNullOrEmpty(guidEje))
                {
                    DataRow[] ejercicio = dt.Select(@"GuidPeriod  ='" + guidEje + @"'");
                    // Zero matches means no period with this guid exists any more, so the document
                    // is queued to be reset after the restore.
                    if (ejercicio.Length == 0)
                    {
                        string guidd = DocumentWraper.GetGuid(doc);
                        docsEliminados.Add(guidd);
                    }
                }
                else
                {
                    DataRow[] empresa = dtEmp.Select(@"GuidEmpresa='" + guidEmp + @"'");
                    if (empresa.Length == 0)
                    {
                        string guidd = DocumentWraper.GetGuid(doc);
                        docsEliminados.Add(guidd);
                    }
                }
            }

            // The reset below runs only when the repository reports that the restore succeeded.
            bool ok = _repository.RestoreDocuments(document_guids);

            if (ok)
            {
                foreach (string guid in docsEliminados)
                {
                    // Each queued document is read back from the repository, stripped of its
                    // masters, retyped as GENERIC, assigned to the session user and written back,
                    // one document at a time.
                    XElement doc = _repository.Query(guid);
                    DocumentWraper.ClearMasters(doc);
                    DocumentWraper.SetType(doc, DocumentEnums.Type.GENERIC);
                    DocumentWraper.SetUserId(doc, _currentSession.UserId);

                    _repository.UpdateDocument(doc);
                }
            }

            return ok;
        }

        public bool DeleteDocuments(List<string> document_guids)
        {
            return DeleteDocumentsDefinitely(document_guids);
        }

        /// <summary>
        /// An empty list does nothing and returns true. The database rows are deleted inside a
        /// transaction, and only after the commit succeeds the repository deletes each document once
        /// (a live one into the recycle bin, one in the bin for good). Guids are quote-escaped and
        /// joined into one IN list.
        /// </summary>
        public bool DeleteDocumentsDefinitely(List<string> document_guids)
        {
            bool ok = true;
            if (document_guids.Count() > 0)
            {
                Exception excepcion = null;
                string consulta = string.Empty;
                foreach (string guidDocmnt in document_guids)
                {
                    if (consulta != string.Empty)
                    {
                        consulta += @",";
                    }
                    // Builds one comma-separated list of quoted guids; for example, a and b'c give
                    // 'a','b''c'.
                    consulta += string.Format(@"'{0}'", guidDocmnt == null ? null : guidDocmnt.Replace("'", "''"));
                }

                {

                    List<string> deleteSqlCommand = new List<string>();
                    // All three deletes use the same IN list. Once a command fails, ok becomes
                    // false and the && skips the remaining commands.
                    deleteSqlCommand.Add(string.Format(@"delete from DESCRIPTORES where GuidDescriptor in ( {0} ) ", consulta));
                    deleteSqlCommand.Add(string.Format(@"delete from RELACIONES where GuidDocumentoOrigen in ( {0} ) ", consulta));
                    deleteSqlCommand.Add(string.Format(@"delete from CONTABILIDAD where Guid in ( {0} ) ", consulta));

                    _navegadocDB.startTransaction();

                    try
                    {
                        foreach (string delete in deleteSqlCommand)
                        {
                            ok = ok && _navegadocDB.ejecutaCommando(delete);
                        }
                        if (ok)
                        {
                            ok = _navegadocDB.commitTransaction();
                        }
                        if (ok)
                        {
                            // The repository is only asked to delete after the database commit
                            // succeeds. A database failure therefore leaves the repository
                            // documents where they are.
                            _repository.DeleteDefinitely(document_guids);
                        }
                        else
                        {
                            _navegadocDB.rollbackTransaction();
                        }


                        if (excepcion != null)
                        {
                            throw excepcion;
                        }
                    }
                    catch (Exception e)
                    {
                        ok = false;
                        excepcion = e;
                    }
                    if (ok)
                    {
                        _navegadocDB.commitTransaction();
                    }
                    else
                    {
                        _navegadocDB.rollbackTransaction();
                    }


                    if (excepcion != null)
                    {
                        throw excepcion;
                    }


                }

            }



            return ok;
        }

        /// <summary>
        /// Swaps the database connection and always returns true. The new connection is not checked
        /// here.
        /// </summary>
        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            _connectionParams = connection_params;

            if (_navegadocDB != null)
            {
                _navegadocDB.disconnectDataBase();
                _navegadocDB.Dispose();
            }
            _navegadocDB = new Elredor.Neutral_BBDD.Neutral_BBDD();
            _navegadocDB.connectDataBase(connection_params);
            return true;
        }


        /// <summary>
        /// This method and the two below hand the call to the repository and return its stream
        /// unchanged.
        /// </summary>
        public System.IO.Stream GetDocumentImage(string document_id, string image_id)
        {
            return _repository.GetDocumentImage(document_id, image_id);
        }

        public System.IO.Stream GetDocumentImageThumbnail(string document_id, string image_id)
        {
            return _repository.GetDocumentThumbnail(document_id, image_id);
        }

        public System.IO.Stream GetDocumentImageForOCR(string document_id, string image_id)
        {
            return _repository.GetDocumentOCRImage(document_id, image_id);
        }

    }
}
