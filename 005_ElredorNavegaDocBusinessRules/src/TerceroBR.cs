/*
 * Reads and writes the Tercero table for a company (IDEMPRESA) or a period (IDEJERCICIO), through
 * a database connection that the constructor opens and SetWorkingDataBase can replace. Every query
 * and command goes through the current connection with positional ? parameters, so each parameter
 * list must follow the order of its placeholders. InsertTercero is the single insert path:
 * AddSimpleTerceroOwner and the Added rows of SaveData each build a one-row table and hand it
 * over. The grid methods (DeleteTercero, SaveData) read the columns ThirdPartyCode and Name and
 * find rows by NIF within the company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Elredor.DocumentRepository;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// The third parties (Tercero table) of a company or, for periods created by hand, of a period.
    /// </summary>
    public class TerceroBR
    {
        /// <summary>
        /// Only two members change behaviour in this class: ejercicio keys rows by IDEJERCICIO, and
        /// TNORMAL picks the grid query. Every other value is treated as a company.
        /// </summary>
        public enum TipoNombreTabla { none, empresa, ejercicio, TNORMAL, Nombre, RECIBIDA, TercerosFiscales }

        /// <summary>
        /// KeyColumn fills {0} with IDEJERCICIO or IDEMPRESA. The client and supplier flags come
        /// back as 'S'/'N' text, and IDESTADOREGISTRO is 1 on every row.
        /// </summary>
        private const string SELECT_ENTIDAD = "SELECT idTercero AS ID, GUIDTERCERO, NIF, NOMBRE, ESTITULAR, CASE WHEN ESCLIENTE=1 THEN 'S' ELSE 'N' END AS ESCLIENTE, CASE WHEN ESPROVEEDOR=1 THEN 'S' ELSE 'N' END AS ESPROVEEDOR, 1 AS IDESTADOREGISTRO, IDEJERCICIO FROM Tercero WHERE {0}=?";
        /// <summary>
        /// Always filtered by company, whatever type GetTerceros is given. ThirdParty_Del comes
        /// back as 0 for every row.
        /// </summary>
        private const string SELECT_GRID = "SELECT NIF AS ThirdPartyCode, NOMBRE AS Name, 0 AS ThirdParty_Del FROM Tercero WHERE IDEMPRESA=?";
        /// <summary>
        /// Twelve placeholders. InsertTercero builds its parameter list in exactly this column
        /// order, so a new column needs its value at the same position there.
        /// </summary>
        private const string INSERT = "INSERT INTO Tercero (GUIDTERCERO, NIF, NOMBRE, CODPOSTAL, POBLACION, TELEFONO_1, ESCLIENTE, ESPROVEEDOR, ESTITULAR, USARECARGOEQUIVALENCIA, IDEMPRESA, IDEJERCICIO) VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";

        /// <summary>
        /// Replaced by SetWorkingDataBase; every method uses whichever connection is current.
        /// </summary>
        private Neutral_BBDD.Neutral_BBDD _working_database;
        private RepositoryHelper _working_repository;

        public TerceroBR(ParametrosConexion connection_params, RepositoryHelper working_repository)
        {
            _working_repository = working_repository;
            SetWorkingDataBase(connection_params);
        }

        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            // The earlier connection is closed and disposed before a new one is made, so calling
            // this again switches the database without keeping the old one open.
            if (_working_database != null)
            {
                _working_database.disconnectDataBase();
                _working_database.Dispose();
            }
            _working_database = new Neutral_BBDD.Neutral_BBDD();
            // Returns whether the new connection opened. The new object is kept even when it did
            // not open, and later calls use it.
            return _working_database.connectDataBase(connection_params);
        }

        /// <summary>
        /// The third parties of the period (ejercicio) or of the company (any other kind), as the
        /// ENTIDAD table of the validation context; TNORMAL gives the columns of the third-party list.
        /// </summary>
        public DataTable GetTerceros(int id, TipoNombreTabla tipo)
        {
            // The table is named ENTIDAD for both queries, the grid one included.
            DataTable result = new DataTable("ENTIDAD");
            // Example: tipo ejercicio with id 7 runs "... FROM Tercero WHERE IDEJERCICIO=?" with
            // 7. TNORMAL ignores the key column and uses the company filter of SELECT_GRID.
            string sql = tipo == TipoNombreTabla.TNORMAL ? SELECT_GRID : string.Format(SELECT_ENTIDAD, KeyColumn(tipo));
            _working_database.consulta(sql, result, new List<object> { id });
            return result;
        }

        /// <summary>
        /// Adds the row's third party to the company or period id; its new id is written back to
        /// the row's ID/IDTERCERO column when it has one.
        /// </summary>
        public bool InsertTercero(DataRow tercero, string id, TipoNombreTabla tipo)
        {
            // A row without GUIDTERCERO gets a fresh GUID. That GUID is also the key used below to
            // read the new id back.
            string guid = Text(tercero, "GUIDTERCERO");
            if (string.IsNullOrEmpty(guid))
                guid = Guid.NewGuid().ToString();
            // Convert.ToInt32 throws on text that is not a number, before anything is written.
            int owner = Convert.ToInt32(id);
            // The last two values fill IDEMPRESA and IDEJERCICIO. For ejercicio the company column
            // gets NULL and the id goes to the period; for any other type it is the reverse.
            // Example: id "12" with ejercicio gives (DBNull, 12).
            List<object> parameters = new List<object>
            {
                guid, Text(tercero, "NIF"), Text(tercero, "NOMBRE"), Text(tercero, "CODPOSTAL"), Text(tercero, "POBLACION"), Text(tercero, "TELEFONO_1"),
                Flag(tercero, "ESCLIENTE"), Flag(tercero, "ESPROVEEDOR"), Flag(tercero, "ESTITULAR"), Flag(tercero, "USARECARGOEQUIVALENCIA"),
                tipo == TipoNombreTabla.ejercicio ? (object)DBNull.Value : owner,
                tipo == TipoNombreTabla.ejercicio ? (object)owner : DBNull.Value
            };
            if (!_working_database.ejecutaCommando(INSERT, parameters))
                return false;
            DataTable ids = new DataTable();
            // The new id is read back by GUID because the insert returns none. If several rows
            // share the GUID, the first row returned is used.
            _working_database.consulta("SELECT idTercero FROM Tercero WHERE GUIDTERCERO=?", ids, new List<object> { guid });
            if (ids.Rows.Count == 0)
                return false;
            // Write-back is skipped for absent or read-only columns. A table like the one
            // AddSimpleTerceroOwner builds therefore only causes the insert.
            foreach (string column in new[] { "ID", "IDTERCERO" })
                if (tercero.Table.Columns.Contains(column) && !tercero.Table.Columns[column].ReadOnly)
                    tercero[column] = Convert.ChangeType(ids.Rows[0][0], tercero.Table.Columns[column].DataType);
            return true;
        }

        /// <summary>Adds the company itself as the owner (titular) third party of the company.</summary>
        public bool AddSimpleTerceroOwner(int id_empresa, DataRow company)
        {
            // Only NIF, NOMBRE and ESTITULAR are given. InsertTercero generates the GUID and
            // writes empty text or 0 for everything else.
            DataTable owner = new DataTable();
            owner.Columns.Add("NIF");
            owner.Columns.Add("NOMBRE");
            owner.Columns.Add("ESTITULAR", typeof(int));
            owner.Rows.Add(Text(company, "NIF"), Text(company, "NOMBRE"), 1);
            return InsertTercero(owner.Rows[0], id_empresa.ToString(), TipoNombreTabla.empresa);
        }

        public bool DeleteTerceroByCompany(string nif, int id_empresa, int id_ejercicio)
        {
            // Removes the NIF from the company and from the period in one statement.
            return _working_database.ejecutaCommando("DELETE FROM Tercero WHERE NIF=? AND (IDEMPRESA=? OR IDEJERCICIO=?)", new List<object> { nif, id_empresa, id_ejercicio });
        }

        public bool DeleteTerceroByPeriod(string nif, int id_ejercicio)
        {
            return _working_database.ejecutaCommando("DELETE FROM Tercero WHERE NIF=? AND IDEJERCICIO=?", new List<object> { nif, id_ejercicio });
        }

        /// <summary>Deletes a row of the third-party list (ThirdPartyCode = NIF) from the company.</summary>
        public bool DeleteTercero(DataRow tercero, int id_empresa)
        {
            return _working_database.ejecutaCommando("DELETE FROM Tercero WHERE NIF=? AND IDEMPRESA=?", new List<object> { GridCode(tercero), id_empresa });
        }

        /// <summary>Stores the changes of the third-party list of the company: new, renamed and deleted rows.</summary>
        public bool SaveData(DataTable terceros, int id_empresa)
        {
            bool result = true;
            foreach (DataRow row in terceros.Rows.Cast<DataRow>().ToList())
            {
                switch (row.RowState)
                {
                    case DataRowState.Added:
                        DataTable one = new DataTable();
                        one.Columns.Add("NIF");
                        one.Columns.Add("NOMBRE");
                        one.Rows.Add(GridCode(row), row["Name"].ToString());
                        // The call comes before && result, so every row is still tried after an
                        // earlier failure. Added rows pass only their code and name to
                        // InsertTercero.
                        result = InsertTercero(one.Rows[0], id_empresa.ToString(), TipoNombreTabla.empresa) && result;
                        break;
                    case DataRowState.Modified:
                        // Only NOMBRE is updated, and the row is found by its current
                        // ThirdPartyCode.
                        result = _working_database.ejecutaCommando("UPDATE Tercero SET NOMBRE=? WHERE NIF=? AND IDEMPRESA=?", new List<object> { row["Name"].ToString(), GridCode(row), id_empresa }) && result;
                        break;
                    case DataRowState.Deleted:
                        // Deleted rows can only be read through their Original version, which
                        // GridCode handles.
                        result = DeleteTercero(row, id_empresa) && result;
                        break;
                }
            }
            // AcceptChanges runs only when every row succeeded. Otherwise every row keeps its
            // pending state, including the rows already stored.
            if (result)
                terceros.AcceptChanges();
            return result;
        }

        /// <summary>A tax id without spaces, dots or dashes, in upper case: "es b-12.345.678" gives "ESB12345678".</summary>
        public static string NormalizeNIF(string nif)
        {
            // Null gives an empty string instead of an exception. char.IsLetterOrDigit also keeps
            // letters outside A–Z, such as Ñ.
            if (nif == null)
                return string.Empty;
            return new string(nif.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
        }

        private static string KeyColumn(TipoNombreTabla tipo)
        {
            return tipo == TipoNombreTabla.ejercicio ? "IDEJERCICIO" : "IDEMPRESA";
        }

        private static string GridCode(DataRow row)
        {
            // Reading the Current version of a Deleted row throws, so the Original version is
            // used.
            DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
            return row["ThirdPartyCode", version].ToString().Trim();
        }

        private static string Text(DataRow row, string column)
        {
            // A missing column and DBNull both come back as empty text, which callers treat as no
            // value.
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? row[column].ToString() : string.Empty;
        }

        // Flags come as bool, 0/1 or "S"/"N".
        private static int Flag(DataRow row, string column)
        {
            // Example: "s " becomes "S" and gives 1, and a bool true reads as "True" and becomes
            // "TRUE". Empty text, "N", "0" or anything else gives 0.
            string value = Text(row, column).Trim().ToUpperInvariant();
            return value == "TRUE" || value == "1" || value == "S" ? 1 : 0;
        }
    }
}
