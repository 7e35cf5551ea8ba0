/*
 * Keeps one repository's index in a Firebird database and answers queries on it as XML. Every call
 * opens its own connection from the repository config. Every write runs through Write, which
 * commits one transaction or logs the error to a file and returns false. The tables are built from
 * an embedded script plus tables generated from the behavior's index definitions. Saves replace
 * all of a document's rows in one transaction. Queries turn the QueryHelper's XML into SQL, adding
 * positional parameters to the command as each condition is built, and ToXml maps the result
 * columns back onto index and field elements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;
using Elredor.DocumentRepository.IndexBBDDImplements.Properties;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    /// <summary>
    /// Index database of one repository on a Firebird server: the file Index\&lt;name&gt;.data holds
    /// the fixed tables of EMPTY_REPOSITORY, GENERAL_INDEX (one column per single-value index field,
    /// named index$field) and one table per multi-value index. Results are XML rows keyed by ID_DOC.
    /// </summary>
    internal class DatabaseHelperForFirebird : IBBDDHelper
    {
        private string repository_name;
        /// <summary>
        /// LockDocument, UnLockDocument and LogEvent take a user_id parameter that hides this field
        /// inside them; DeleteDocumentIndex and the log file use this field.
        /// </summary>
        private string user_id;
        /// <summary>
        /// The behavior's index definitions decide the tables, columns, value types and names used
        /// by schema creation, saves, queries and ToXml.
        /// </summary>
        private BehaviorHelper behavior;

        internal DatabaseHelperForFirebird(string repository_name, string user_id, BehaviorHelper behavior)
        {
            this.repository_name = repository_name;
            this.user_id = user_id;
            this.behavior = behavior;
        }

        #region Connection

        /// <summary>
        /// The file as the server sees it. An empty ServerInstallPath means the server runs on this
        /// machine and sees the local Index folder.
        /// </summary>
        private string GetDatabaseDir()
        {
            // Only whether the remote install dir is empty matters here; when it is not empty, the
            // repository's remote index dir is used instead of the local one.
            string dir = String.IsNullOrEmpty(Common.GetInstallRemoteDir()) ? Common.GetRepositoryIndexLocalDir(repository_name) : Common.GetRepositoryIndexRemoteDir(repository_name);

            // Backslashes become forward slashes, so C:\Repo\Index turns into C:/Repo/Index for
            // both the database path and the backup path.
            return dir.Replace('\\', '/');
        }

        private string GetConnectionString()
        {
            XElement config = Common.GetRepositoryConfig();

            FbConnectionStringBuilder builder = new FbConnectionStringBuilder();
            // Each setting falls back to its default when its element is missing or empty in the
            // repository config.
            builder.DataSource = GetConfigValue(config, "Server", "localhost");
            // Int32.Parse throws on a non-numeric Port; inside Write or a try block that becomes a
            // logged false, but GetVersion and the queries pass the exception to their caller.
            builder.Port = Int32.Parse(GetConfigValue(config, "Port", "3069"));
            builder.UserID = GetConfigValue(config, "User", "SYSDBA");
            builder.Password = GetConfigValue(config, "Password", "masterkey");
            // Example: a dir of D:/Index and a repository named Docs give the database
            // D:/Index/Docs.data.
            builder.Database = String.Format("{0}/{1}.data", GetDatabaseDir(), repository_name);
            builder.Charset = "UTF8";
            builder.Dialect = 3;
            builder.ServerType = FbServerType.Default;

            return builder.ToString();
        }

        private static string GetConfigValue(XElement config, string name, string default_value)
        {
            // Only direct children of the config element are read, and an empty value can never
            // override a default.
            XElement element = config.Element(name);

            return (element == null || String.IsNullOrEmpty(element.Value)) ? default_value : element.Value;
        }

        private FbConnection OpenConnection()
        {
            // A new connection is made on each call and the callers dispose it with using, so
            // between calls nothing is kept here beyond the provider's pool.
            FbConnection connection = new FbConnection(GetConnectionString());
            connection.Open();

            return connection;
        }

        private static int Execute(FbConnection connection, FbTransaction transaction, string sql, params object[] values)
        {
            using (FbCommand command = new FbCommand(sql, connection, transaction))
            {
                // Values are named by position (@p0, @p1, ...), so the SQL must use those names in
                // the order of values; null is bound as DBNull, which gives SQL NULL.
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.Add(new FbParameter("@p" + i, values[i] ?? DBNull.Value));
                }

                // The affected row count is returned; UnLockDocument uses it to tell whether a
                // lock was removed.
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The whole result is read into memory, and the column names come from the select list,
        /// which ToXml uses to map columns back to index fields.
        /// </summary>
        private static DataTable Fill(FbCommand command)
        {
            DataTable table = new DataTable();

            using (FbDataAdapter adapter = new FbDataAdapter(command))
            {
                adapter.Fill(table);
            }

            return table;
        }

        /// <summary>
        /// Runs a write in one transaction, which fails at once on a lock unless options say to
        /// wait. A failure is written to the repository log file and reported as false.
        /// </summary>
        private bool Write(string operation, Action<FbConnection, FbTransaction> work, FbTransactionOptions options = null)
        {
            try
            {
                // The connection and transaction are disposed on leaving. An exception from work
                // skips Commit, and the uncommitted transaction is rolled back when it is
                // disposed.
                using (FbConnection connection = OpenConnection())
                using (FbTransaction transaction = options == null ? connection.BeginTransaction() : connection.BeginTransaction(options))
                {
                    // work returns nothing, so callers that need a value set a captured variable,
                    // as LockDocument and UnLockDocument do.
                    work(connection, transaction);
                    transaction.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Only the message is logged, and the caller sees only false.
                WriteLogFile(operation, ex.Message);

                return false;
            }
        }

        private void WriteLogFile(string operation, string incident)
        {
            // Any error while writing the log is swallowed, so logging can never change the result
            // the caller gets.
            try
            {
                // Each entry is one tab-separated line: local time, repository, user, operation
                // and incident.
                File.AppendAllText(Common.GetRepositoryLogPath(), String.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}\t{3}\t{4}{5}", DateTime.Now, repository_name, user_id, operation, incident, Environment.NewLine));
            }
            catch
            {
            }
        }

        #endregion

        #region Schema

        public bool CreateRepositoryBBDD()
        {
            try
            {
                // The arguments are a page size of 8192, forced writes on and overwrite off, so an
                // existing file makes this fail and log CREATE.
                FbConnection.CreateDatabase(GetConnectionString(), 8192, true, false);
            }
            catch (Exception ex)
            {
                WriteLogFile("CREATE", ex.Message);

                return false;
            }

            // Because of &&, SetVersion runs only if CreateTables succeeds; either failure returns
            // false and leaves the new file as it is.
            return CreateTables() && SetVersion(Common.GetImplementsVersion().ToString());
        }

        public bool RecreateRepositoryBBDD()
        {
            // Pooled connections from earlier calls stay attached to the database; clearing the
            // pool first lets the drops below go ahead.
            FbConnection.ClearAllPools();

            bool result = Write("RECREATE", (connection, transaction) =>
            {
                // Only user tables are listed, because system relations and views are filtered
                // out; TRIM strips the padding of the fixed-width name so DROP TABLE gets the bare
                // name.
                DataTable tables = Fill(new FbCommand("SELECT TRIM(RDB$RELATION_NAME) FROM RDB$RELATIONS WHERE RDB$SYSTEM_FLAG = 0 AND RDB$VIEW_BLR IS NULL", connection, transaction));

                foreach (DataRow row in tables.Rows)
                {
                    // All drops share one transaction, so on any error none of them is committed,
                    // result is false and no tables are created again.
                    Execute(connection, transaction, "DROP TABLE " + row[0]);
                }
            },
            // A pooled connection that ClearAllPools has just closed may still hold a table until the
            // server has finished detaching it; the drop waits for it, for a bounded time.
            new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.ReadCommitted | FbTransactionBehavior.RecVersion | FbTransactionBehavior.Wait, WaitTimeout = TimeSpan.FromSeconds(30) });

            return result && CreateTables() && SetVersion(Common.GetImplementsVersion().ToString());
        }

        /// <summary>
        /// Each statement commits on its own, since Firebird cannot use a table in the transaction
        /// that created it.
        /// </summary>
        private bool CreateTables()
        {
            // The embedded script is split on semicolons and blank pieces are dropped, so a
            // semicolon may appear in it only as a statement terminator.
            List<string> statements = Encoding.UTF8.GetString(Resources.EMPTY_REPOSITORY).Split(';').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();

            // Every single-value index shares the GENERAL_INDEX table; each multi-value index has
            // a table of its own.
            List<string> general_columns = new List<string>();
            // ID_DOC is the key of the general table, so each document has at most one row there;
            // multi-value tables have no key and may hold any number of rows per document.
            general_columns.Add("ID_DOC VARCHAR(100) NOT NULL PRIMARY KEY");
            general_columns.Add("DOC_TYPE VARCHAR(100)");

            foreach (XElement index in behavior.GetIndexes().Elements())
            {
                // Each column is the field's index name plus its SQL type, e.g. a Number field
                // gives "name DOUBLE PRECISION".
                List<string> columns = index.Elements().Select(field => String.Format("{0} {1}", behavior.GetFieldIndexName(field), GetColumnType(behavior.GetIndexValueType(field)))).ToList();

                if (behavior.GetIndexType(index) == BehaviorHelper.IndexType.SingleValueIndex)
                {
                    general_columns.AddRange(columns);
                }
                else
                {
                    string table = behavior.GetIndexRoleName(index);
                    statements.Add(String.Format("CREATE TABLE {0} (ID_DOC VARCHAR(100) NOT NULL, {1})", table, String.Join(", ", columns)));
                    // The ID_DOC index serves the per-document deletes and the EXISTS and MIN
                    // subqueries, which all look up rows by ID_DOC.
                    statements.Add(String.Format("CREATE INDEX {0}_ID_DOC ON {0} (ID_DOC)", table));
                }
            }

            // The general table is added last, once every single-value column has been gathered.
            statements.Add(String.Format("CREATE TABLE {0} ({1})", Common.GENERAL_INDEX, String.Join(", ", general_columns)));

            foreach (string statement in statements)
            {
                // The first failing statement stops the loop with false, and the tables already
                // committed stay in place.
                if (!Write("CREATE", (connection, transaction) => Execute(connection, transaction, statement)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// String and any value type not listed here become VARCHAR(1000).
        /// </summary>
        private static string GetColumnType(Common.ValueType type)
        {
            switch (type)
            {
                case Common.ValueType.Number:
                    return "DOUBLE PRECISION";
                case Common.ValueType.Date:
                    return "TIMESTAMP";
                case Common.ValueType.LongString:
                    return "BLOB SUB_TYPE TEXT";
                case Common.ValueType.Boolean:
                    return "BOOLEAN";
                default:
                    return "VARCHAR(1000)";
            }
        }

        public string GetVersion()
        {
            // Unlike the writes, nothing here is caught: a missing file or table throws to the
            // caller.
            using (FbConnection connection = OpenConnection())
            using (FbCommand command = new FbCommand("SELECT FIRST 1 VERSION FROM REPOSITORY_VERSION", connection))
            {
                object version = command.ExecuteScalar();

                // ExecuteScalar gives null when there is no row, and a NULL column comes back as
                // DBNull, whose ToString is also empty.
                return version == null ? String.Empty : version.ToString();
            }
        }

        public bool SetVersion(string version)
        {
            return Write("VERSION", (connection, transaction) =>
            {
                // The delete and the insert share one transaction, so a success leaves exactly one
                // version row and a failure keeps the old one.
                Execute(connection, transaction, "DELETE FROM REPOSITORY_VERSION");
                Execute(connection, transaction, "INSERT INTO REPOSITORY_VERSION (VERSION) VALUES (@p0)", version);
            });
        }

        /// <summary>
        /// The server writes the backup beside the index file as &lt;back_up_name&gt;.fbk.
        /// </summary>
        public bool BackUp(string back_up_name)
        {
            try
            {
                // The backup runs as a server service with the same connection settings; the
                // target path is taken from GetDatabaseDir, so it is read on the server's side.
                FbBackup backup = new FbBackup(GetConnectionString());
                backup.BackupFiles.Add(new FbBackupFile(String.Format("{0}/{1}.fbk", GetDatabaseDir(), back_up_name)));
                backup.Execute();

                return true;
            }
            catch (Exception ex)
            {
                // Any error while building or running the service is logged as BACKUP and turns
                // into false.
                WriteLogFile("BACKUP", ex.Message);

                return false;
            }
        }

        #endregion

        #region Index rows

        /// <summary>
        /// The four public saves differ only in the operation name that Write logs on failure.
        /// </summary>
        public bool AddDocumentIndex(DocumentHelper document)
        {
            return SaveDocumentIndex("ADD", document);
        }

        public bool UpdateDocumentIndex(DocumentHelper document)
        {
            return SaveDocumentIndex("UPDATE", document);
        }

        public bool RefreshDocumentIndex(DocumentHelper document)
        {
            return SaveDocumentIndex("REINDEX", document);
        }

        public bool RestoreDocument(DocumentHelper document)
        {
            return SaveDocumentIndex("RESTORE", document);
        }

        /// <summary>
        /// Replaces the document's rows in every index table and takes it off the deleted list.
        /// </summary>
        private bool SaveDocumentIndex(string operation, DocumentHelper document)
        {
            string doc_id = document.GetId();
            Dictionary<string, List<Dictionary<string, string>>> index_values = document.GetIndexValuesFromDocument();

            // A general entry is forced in so that every saved document gets a row holding ID_DOC
            // and DOC_TYPE, which every query starts from.
            if (!index_values.ContainsKey(Common.GENERAL_INDEX))
            {
                index_values[Common.GENERAL_INDEX] = new List<Dictionary<string, string>>();
            }
            // Example: a document with only multi-value values ends up with a general list of one
            // empty row, which inserts just ID_DOC and DOC_TYPE.
            if (index_values[Common.GENERAL_INDEX].Count == 0)
            {
                index_values[Common.GENERAL_INDEX].Add(new Dictionary<string, string>());
            }

            return Write(operation, (connection, transaction) =>
            {
                // The old rows go first, so a second save replaces them instead of adding more;
                // dropping the DELETED_DOCUMENTS entry makes a restored document live again.
                DeleteIndexRows(connection, transaction, doc_id);
                Execute(connection, transaction, "DELETE FROM DELETED_DOCUMENTS WHERE ID_DOC = @p0", doc_id);

                // Each key is used as a table name as it stands, so it must match a table made by
                // CreateTables.
                foreach (string table in index_values.Keys)
                {
                    bool general = table == Common.GENERAL_INDEX;

                    // Each dictionary is one row: a document with three values for a multi-value
                    // index gives three inserts into that index's table.
                    foreach (Dictionary<string, string> row in index_values[table])
                    {
                        List<string> columns = new List<string>();
                        List<object> values = new List<object>();

                        columns.Add("ID_DOC");
                        values.Add(doc_id);
                        if (general)
                        {
                            columns.Add("DOC_TYPE");
                            values.Add(document.GetDocumentType());
                        }

                        foreach (string field_index_name in row.Keys)
                        {
                            columns.Add(field_index_name);
                            // Row keys are used as column names, and each value is converted to
                            // its field's declared type before it is bound.
                            values.Add(ConvertValue(behavior.GetIndexFieldByName(field_index_name), row[field_index_name]));
                        }

                        // The placeholders follow column positions: columns ID_DOC, DOC_TYPE and
                        // one field give VALUES (@p0, @p1, @p2), matching how Execute names
                        // values.
                        string sql = String.Format("INSERT INTO {0} ({1}) VALUES ({2})", table, String.Join(", ", columns), String.Join(", ", columns.Select((c, i) => "@p" + i)));
                        // A failing insert throws out of the lambda, so Write rolls back the
                        // deletes as well and the old rows remain.
                        Execute(connection, transaction, sql, values.ToArray());
                    }
                }
            });
        }

        private void DeleteIndexRows(FbConnection connection, FbTransaction transaction, string doc_id)
        {
            // Only multi-value tables are visited here, because single-value data lives in the
            // general table, which is cleared once afterwards.
            foreach (XElement index in behavior.GetIndexes().Elements())
            {
                if (behavior.GetIndexType(index) == BehaviorHelper.IndexType.MultiValueIndex)
                {
                    Execute(connection, transaction, String.Format("DELETE FROM {0} WHERE ID_DOC = @p0", behavior.GetIndexRoleName(index)), doc_id);
                }
            }

            Execute(connection, transaction, "DELETE FROM " + Common.GENERAL_INDEX + " WHERE ID_DOC = @p0", doc_id);
        }

        /// <summary>
        /// Converts the text of a document field to the column's type; text that does not convert
        /// is stored as null.
        /// </summary>
        private object ConvertValue(XElement field, string value)
        {
            // Null or empty text becomes NULL for every type, which GetFieldCondition relies on to
            // turn equality with an empty value into IS NULL.
            if (String.IsNullOrEmpty(value))
            {
                return DBNull.Value;
            }

            switch (behavior.GetIndexValueType(field))
            {
                case Common.ValueType.Number:
                    double number;
                    // The invariant culture is tried first, then the current one: "1.5" gives 1.5
                    // either way, and "1,5" fails the invariant parse but gives 1.5 under a
                    // culture that writes decimals with a comma.
                    if (Double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || Double.TryParse(value, out number))
                    {
                        return number;
                    }
                    return DBNull.Value;

                case Common.ValueType.Date:
                    DateTime date;
                    // For dates the order is reversed: the current culture first, then the
                    // invariant one.
                    if (DateTime.TryParse(value, out date) || DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    {
                        return date;
                    }
                    return DBNull.Value;

                case Common.ValueType.Boolean:
                    bool flag;
                    // "true" and "false" parse in any letter case; otherwise only "1" is true, and
                    // other text such as "yes" becomes false rather than NULL.
                    return Boolean.TryParse(value, out flag) ? flag : value == "1";

                default:
                    return value;
            }
        }

        public bool DeleteDocumentIndex(string doc_id)
        {
            // Local time is used, the same clock as the log and lock rows.
            return DeleteDocumentIndex(doc_id, DateTime.Now);
        }

        /// <summary>
        /// Takes the document out of the index tables and lists it as deleted at delete_time.
        /// </summary>
        public bool DeleteDocumentIndex(string doc_id, DateTime delete_time)
        {
            return Write("DELETE", (connection, transaction) =>
            {
                DeleteIndexRows(connection, transaction, doc_id);
                // The old entry is removed before the insert, so deleting twice leaves one entry
                // with the latest time and user.
                Execute(connection, transaction, "DELETE FROM DELETED_DOCUMENTS WHERE ID_DOC = @p0", doc_id);
                Execute(connection, transaction, "INSERT INTO DELETED_DOCUMENTS (ID_DOC, DELETE_TIME, USER_ID) VALUES (@p0, @p1, @p2)", doc_id, delete_time, user_id);
            });
        }

        public bool RemoveDocument(string doc_id)
        {
            // The document's index rows, deletion entry and lock are all removed, and it is never
            // listed by GetDeletedDocuments afterwards.
            return Write("REMOVE", (connection, transaction) =>
            {
                DeleteIndexRows(connection, transaction, doc_id);
                Execute(connection, transaction, "DELETE FROM DELETED_DOCUMENTS WHERE ID_DOC = @p0", doc_id);
                Execute(connection, transaction, "DELETE FROM LOCKED_DOCUMENTS WHERE ID_DOC = @p0", doc_id);
            });
        }

        public XElement GetDeletedDocuments(DateTime from_date, DateTime to_date)
        {
            // BETWEEN includes both bounds, and the rows come back oldest first.
            using (FbConnection connection = OpenConnection())
            using (FbCommand command = new FbCommand("SELECT ID_DOC, DELETE_TIME, USER_ID FROM DELETED_DOCUMENTS WHERE DELETE_TIME BETWEEN @p0 AND @p1 ORDER BY DELETE_TIME", connection))
            {
                command.Parameters.Add(new FbParameter("@p0", from_date));
                command.Parameters.Add(new FbParameter("@p1", to_date));

                return ToXml("DeletedDocuments", Fill(command));
            }
        }

        #endregion

        #region Locks and log

        /// <summary>
        /// True when the document is now locked by this user, process and machine; false when
        /// someone else holds it.
        /// </summary>
        public bool LockDocument(string doc_id, string user_id, string process_id, string computer_name)
        {
            // locked is set inside the transaction but read only after Write returns, so a failed
            // commit makes the result false even if locked was set.
            bool locked = false;

            bool result = Write("LOCK", (connection, transaction) =>
            {
                using (FbCommand command = new FbCommand("SELECT USER_ID, PROCESS_ID, COMPUTER_NAME FROM LOCKED_DOCUMENTS WHERE ID_DOC = @p0", connection, transaction))
                {
                    command.Parameters.Add(new FbParameter("@p0", doc_id));
                    DataTable owner = Fill(command);

                    if (owner.Rows.Count == 0)
                    {
                        Execute(connection, transaction, "INSERT INTO LOCKED_DOCUMENTS (ID_DOC, USER_ID, PROCESS_ID, COMPUTER_NAME, LOCK_TIME) VALUES (@p0, @p1, @p2, @p3, @p4)", doc_id, user_id, process_id, computer_name, DateTime.Now);
                        locked = true;
                    }
                    else
                    {
                        DataRow row = owner.Rows[0];
                        // An existing lock counts as the caller's only when all three values match
                        // exactly; locking again as the same owner returns true and leaves
                        // LOCK_TIME unchanged.
                        locked = row[0].ToString() == user_id && row[1].ToString() == process_id && row[2].ToString() == computer_name;
                    }
                }
            });

            return result && locked;
        }

        public bool UnLockDocument(string doc_id, string user_id, string process_id, string computer_name)
        {
            int removed = 0;

            bool result = Write("UNLOCK", (connection, transaction) =>
            {
                // All four values must match, so only the owner removes the lock; no matching row
                // gives 0, and the method then returns false, as it does on a write failure.
                removed = Execute(connection, transaction, "DELETE FROM LOCKED_DOCUMENTS WHERE ID_DOC = @p0 AND USER_ID = @p1 AND PROCESS_ID = @p2 AND COMPUTER_NAME = @p3", doc_id, user_id, process_id, computer_name);
            });

            return result && removed > 0;
        }

        public bool LogEvent(string user_id, string computer_name, string operation, string target, string incident)
        {
            // The operation is both a column of the log row and the name Write puts in the log
            // file if this insert fails.
            return Write(operation, (connection, transaction) =>
            {
                Execute(connection, transaction, "INSERT INTO REPOSITORY_LOG (LOG_TIME, USER_ID, COMPUTER_NAME, OPERATION, TARGET, INCIDENT) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)", DateTime.Now, user_id, computer_name, operation, target, incident);
            });
        }

        #endregion

        #region Queries

        /// <summary>
        /// Rows of GENERAL_INDEX that pass the Filter, in the Order asked, limited by
        /// &lt;Limits start="" max=""/&gt;.
        /// </summary>
        public XElement GetDocuments(QueryHelper query)
        {
            // GetFilter adds its parameters to this command while it builds the SQL, so the
            // command must exist first.
            using (FbConnection connection = OpenConnection())
            using (FbCommand command = new FbCommand())
            {
                command.Connection = connection;

                string limits = String.Empty;
                XElement limit_values = query.GetLimitValues();
                if (limit_values != null)
                {
                    // Example: start 20 and max 10 give "FIRST 10 SKIP 20 ", which is rows 21 to
                    // 30; without max only SKIP is written. A non-integer attribute throws on the
                    // cast.
                    int start = (int?)limit_values.Attribute("start") ?? 0;
                    XAttribute max = limit_values.Attribute("max");
                    limits = (max != null ? String.Format("FIRST {0} ", (int)max) : String.Empty) + String.Format("SKIP {0} ", start);
                }

                List<string> order = new List<string>();
                XElement order_fields = query.GetOrderByFieldsList();
                if (order_fields != null)
                {
                    foreach (XElement field in order_fields.Elements())
                    {
                        // Only text starting with DESC, in any letter case, sorts descending; a
                        // missing attribute or any other text sorts ascending.
                        string direction = ((string)field.Attribute("direction") ?? String.Empty).ToUpper().StartsWith("DESC") ? " DESC" : " ASC";
                        order.Add(GetOperandColumn(query, field) + direction);
                    }
                }
                // g.ID_DOC is always the last sort key, so rows with equal sort values keep a
                // fixed order from page to page.
                order.Add("g.ID_DOC");

                // With no filter, order or limits this becomes SELECT g.* FROM the general table g
                // WHERE 1=1 ORDER BY g.ID_DOC.
                command.CommandText = String.Format("SELECT {0}g.* FROM {1} g WHERE {2} ORDER BY {3}", limits, Common.GENERAL_INDEX, GetFilter(query, command), String.Join(", ", order));

                // Only general-table columns are selected, so multi-value index values are never
                // part of the result.
                return ToXml("Index", Fill(command));
            }
        }

        /// <summary>
        /// With no query, or no GROUP element, the element's value is the number of indexed
        /// documents passing the Filter. With &lt;GROUP&gt;&lt;Index&gt;index$field&lt;/Index&gt;...&lt;/GROUP&gt;
        /// each row holds the group's values and DOC_COUNT.
        /// </summary>
        public XElement GetDocumentsCount(QueryHelper query)
        {
            using (FbConnection connection = OpenConnection())
            using (FbCommand command = new FbCommand())
            {
                command.Connection = connection;

                // A null query counts every general row, which is one per indexed document because
                // each save writes one.
                string filter = query == null ? "1=1" : GetFilter(query, command);
                XElement group = query == null ? null : query.GetGroupByFieldsList();

                if (group == null)
                {
                    command.CommandText = String.Format("SELECT COUNT(*) FROM {0} g WHERE {1}", Common.GENERAL_INDEX, filter);

                    // The scalar count becomes the element's text, e.g. a Count element holding
                    // 42.
                    return new XElement("Count", command.ExecuteScalar());
                }

                List<string> columns = group.Elements().Select(field => GetOperandColumn(query, field)).ToList();
                // Each group column appears in both the select list and GROUP BY; a multi-value
                // field appears in both as the MIN subquery from GetOperandColumn.
                command.CommandText = String.Format("SELECT {0}, COUNT(*) AS DOC_COUNT FROM {1} g WHERE {2} GROUP BY {0}", String.Join(", ", columns), Common.GENERAL_INDEX, filter);

                return ToXml("Count", Fill(command));
            }
        }

        private string GetFilter(QueryHelper query, FbCommand command)
        {
            XElement filter = query.GetFilterExp();

            // The Filter's children are joined with AND; a missing Filter matches every row.
            return filter == null ? "1=1" : GetGroupCondition(query, filter.Elements(), " AND ", command);
        }

        private string GetGroupCondition(QueryHelper query, IEnumerable<XElement> expresions, string join, FbCommand command)
        {
            List<string> conditions = expresions.Select(expresion => GetCondition(query, expresion, command)).ToList();

            // Example: two conditions under OR give "(a OR b)"; an empty group gives 1=1 whatever
            // its join, so it matches everything.
            return conditions.Count == 0 ? "1=1" : "(" + String.Join(join, conditions) + ")";
        }

        /// <summary>
        /// An Exp compares its operand (Index holding index$field, ID or Type) with its Value, groups
        /// Exp children with AND or OR, or searches its Value text in the searchable fields.
        /// </summary>
        private string GetCondition(QueryHelper query, XElement expresion, FbCommand command)
        {
            QueryHelper.OperatorType operator_type = query.GetOperatorType(expresion);

            switch (operator_type)
            {
                // Group and AND both join their children with AND.
                case QueryHelper.OperatorType.Group:
                case QueryHelper.OperatorType.AND:
                    return GetGroupCondition(query, expresion.Elements(), " AND ", command);

                case QueryHelper.OperatorType.OR:
                    return GetGroupCondition(query, expresion.Elements(), " OR ", command);

                case QueryHelper.OperatorType.Search:
                    return GetSearchCondition(query, (string)expresion.Element("Value") ?? String.Empty, command);
            }

            // Any other operator type becomes LIKE with no % added, so only wildcards written in
            // the Value apply.
            string sql_operator = operator_type == QueryHelper.OperatorType.Equal ? "=" :
                                  operator_type == QueryHelper.OperatorType.NotEqual ? "<>" :
                                  operator_type == QueryHelper.OperatorType.Greater ? ">" :
                                  operator_type == QueryHelper.OperatorType.Lesser ? "<" : "LIKE";

            // The operand is the first child that is not a Value; First throws when there is no
            // such child.
            XElement operand = expresion.Elements().First(e => query.GetExpresionType(e) != QueryHelper.ExpresionType.Value);
            string value = (string)expresion.Element("Value");

            if (query.GetExpresionType(operand) == QueryHelper.ExpresionType.Index)
            {
                XElement field = behavior.GetIndexFieldByName(operand.Value);

                // An index value is converted just as a stored one is: an empty Value becomes IS
                // NULL or IS NOT NULL, and "3" on a Number field compares as 3.0.
                return GetFieldCondition(field, sql_operator, ConvertValue(field, value), command);
            }

            // ID and Type operands are compared as plain text parameters, with no conversion.
            return String.Format("{0} {1} {2}", GetOperandColumn(query, operand), sql_operator, AddParameter(command, value));
        }

        /// <summary>
        /// Every word must be found: a text word in any searchable text field, a number or date in
        /// a searchable field of its type or, as written, in a searchable text field.
        /// </summary>
        private string GetSearchCondition(QueryHelper query, string search, FbCommand command)
        {
            List<string> conditions = new List<string>();
            SearchTokens tokens = query.SplitSearchString(search);

            // Tokens come grouped by type; each token gives one OR group of field matches, and the
            // groups are joined with AND.
            foreach (Common.ValueType type in tokens.Keys)
            {
                foreach (SearchTokenValue token in tokens[type])
                {
                    List<string> matches = new List<string>();

                    if (type != Common.ValueType.String)
                    {
                        foreach (XElement field in behavior.GetIndexesByType(type))
                        {
                            matches.Add(GetFieldCondition(field, "=", token.search_value, command));
                        }
                    }

                    foreach (XElement field in behavior.GetIndexesByType(Common.ValueType.String))
                    {
                        // CONTAINING is Firebird's case-insensitive substring test; text tokens
                        // pass search_value, other tokens pass token_value.
                        matches.Add(GetFieldCondition(field, "CONTAINING", type == Common.ValueType.String ? token.search_value : token.token_value, command));
                    }

                    // A token with no field to search gives 1=0, so the whole search matches
                    // nothing. Example: a Number token with one number field n and one text field
                    // t gives (g.n = @p0 OR g.t CONTAINING @p1).
                    conditions.Add(matches.Count == 0 ? "1=0" : "(" + String.Join(" OR ", matches) + ")");
                }
            }

            // An empty search, which has no tokens, matches every row.
            return conditions.Count == 0 ? "1=1" : "(" + String.Join(" AND ", conditions) + ")";
        }

        private string GetFieldCondition(XElement field, string sql_operator, object value, FbCommand command)
        {
            // Empty values are indexed as NULL: equal to an empty value is IS NULL, not equal IS NOT NULL.
            string condition = value == DBNull.Value && (sql_operator == "=" || sql_operator == "<>")
                ? String.Format("{0} IS {1}NULL", behavior.GetFieldIndexName(field), sql_operator == "=" ? String.Empty : "NOT ")
                : String.Format("{0} {1} {2}", behavior.GetFieldIndexName(field), sql_operator, AddParameter(command, value));

            // field.Parent is the index element. Single-value fields are columns of the outer row
            // g; multi-value ones are tested with EXISTS, so a document matches when any one of
            // its rows does.
            if (behavior.GetIndexType(field.Parent) == BehaviorHelper.IndexType.SingleValueIndex)
            {
                return "g." + condition;
            }

            return String.Format("EXISTS (SELECT 1 FROM {0} m WHERE m.ID_DOC = g.ID_DOC AND m.{1})", behavior.GetIndexRoleName(field.Parent), condition);
        }

        private string GetOperandColumn(QueryHelper query, XElement operand)
        {
            switch (query.GetExpresionType(operand))
            {
                case QueryHelper.ExpresionType.DocumentId:
                    return "g.ID_DOC";

                case QueryHelper.ExpresionType.DocumentType:
                    return "g.DOC_TYPE";

                case QueryHelper.ExpresionType.Index:
                    XElement field = behavior.GetIndexFieldByName(operand.Value);
                    string column = behavior.GetFieldIndexName(field);
                    if (behavior.GetIndexType(field.Parent) == BehaviorHelper.IndexType.SingleValueIndex)
                    {
                        return "g." + column;
                    }
                    // A multi-value field yields its smallest value per document, so ordering and
                    // grouping get one value per row; a document with no rows there gives NULL.
                    return String.Format("(SELECT MIN(m.{1}) FROM {0} m WHERE m.ID_DOC = g.ID_DOC)", behavior.GetIndexRoleName(field.Parent), column);

                default:
                    // A Value or any other expression type cannot be a column, and the whole query
                    // fails with this exception.
                    throw new NotImplementedException(String.Format("Expression {0} is not a column.", operand.Name.LocalName));
            }
        }

        private static string AddParameter(FbCommand command, object value)
        {
            // The name comes from the current count, so parameters are numbered in the order
            // conditions are built; the names stay unique only while every parameter on the
            // command is added here.
            string name = "@p" + command.Parameters.Count;
            command.Parameters.Add(new FbParameter(name, value ?? DBNull.Value));

            return name;
        }

        /// <summary>
        /// One Row per record; a column index$field becomes &lt;index&gt;&lt;field&gt;value&lt;/field&gt;&lt;/index&gt;
        /// with the names as behavior.config writes them.
        /// </summary>
        private XElement ToXml(string root_name, DataTable table)
        {
            // Column names are matched in upper case, since Firebird returns unquoted names that
            // way; two fields with the same column name would share one entry, and the last one
            // wins.
            Dictionary<string, XElement> fields = new Dictionary<string, XElement>();
            foreach (XElement index in behavior.GetIndexes().Elements())
            {
                foreach (XElement field in index.Elements())
                {
                    fields[behavior.GetFieldIndexName(field).ToUpper()] = field;
                }
            }

            XElement result = new XElement(root_name);

            foreach (DataRow row in table.Rows)
            {
                XElement xml_row = new XElement("Row");

                foreach (DataColumn column in table.Columns)
                {
                    // DBNull becomes null, which gives an empty element.
                    object value = row[column] is DBNull ? null : row[column];
                    XElement field;

                    if (fields.TryGetValue(column.ColumnName.ToUpper(), out field))
                    {
                        string index_name = field.Parent.Name.LocalName;
                        // All fields of one index share one element per row, created the first
                        // time one of them is met.
                        XElement index_element = xml_row.Element(index_name);
                        if (index_element == null)
                        {
                            index_element = new XElement(index_name);
                            xml_row.Add(index_element);
                        }
                        index_element.Add(new XElement(field.Name.LocalName, value));
                    }
                    else
                    {
                        // Any other column, such as ID_DOC, DOC_TYPE, DOC_COUNT or DELETE_TIME,
                        // keeps its column name as the element name.
                        xml_row.Add(new XElement(column.ColumnName, value));
                    }
                }

                result.Add(xml_row);
            }

            return result;
        }

        #endregion
    }
}
