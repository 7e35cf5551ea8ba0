/*
 * Holds the client account's users in one string-typed table named "Usuario": the typed Usuario
 * property returns that table, and its indexer returns a row by position.
 */
using System.Data;

namespace Elredor.JalveZo.Data
{
    /// <summary>
    /// Usuarios de la cuenta cliente, tal como los devuelve el servicio ConsultarUsuario.
    /// </summary>
    public class UserData : DataSet
    {
        public UserData()
        {
            DataSetName = "UserData";
            Tables.Add(new UsuarioDataTable());
        }

        public UsuarioDataTable Usuario
        {
            // The cast finds the table that the constructor added under the same name, "Usuario".
            get { return (UsuarioDataTable)Tables["Usuario"]; }
        }

        public class UsuarioDataTable : DataTable
        {
            public UsuarioDataTable() : base("Usuario")
            {
                foreach (string column in new[] { "user_remote_id", "account_id", "user_name", "email", "rol" })
                    Columns.Add(column, typeof(string));
            }

            public DataRow this[int index]
            {
                get { return Rows[index]; }
            }
        }
    }
}
