/*
 * Gives the business-rule tests one set of MySQL-type connection parameters for a local
 * TRAZABILIDADDB. Execute and Query each open a new connection, run one statement with positional
 * ? parameters, and dispose the connection before returning.
 */
using System.Collections.Generic;
using System.Data;
using Elredor.Neutral_BBDD;

namespace BusinessRules.Tests
{
    /// <summary>The application's database (TRAZABILIDADDB) on MariaDB, as the program connects to it.</summary>
    static class Database
    {
        public static readonly Estructuras.ParametrosConexion Parameters = new Estructuras.ParametrosConexion
        {
            tipoServidorBBDD = Enumerados.TipoServidorBBDD.MYSQL,
            servidor = "127.0.0.1", puerto = "3306", usuario = "elredor", password = "elredor",
            baseDatos = "TRAZABILIDADDB", charset = "utf8mb4"
        };

        public static Neutral_BBDD Open()
        {
            Neutral_BBDD db = new Neutral_BBDD();
            db.connectDataBase(Parameters);
            return db;
        }

        public static void Execute(string sql, params object[] parameters)
        {
            using (Neutral_BBDD db = Open())
                db.ejecutaCommando(sql, new List<object>(parameters));
        }

        public static DataTable Query(string sql, params object[] parameters)
        {
            DataTable result = new DataTable();
            using (Neutral_BBDD db = Open())
                db.consulta(sql, result, new List<object>(parameters));
            return result;
        }
    }
}
