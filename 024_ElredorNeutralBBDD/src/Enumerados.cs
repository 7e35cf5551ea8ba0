namespace Elredor.Neutral_BBDD
{
    //--------------------------------------------------------------------------
    //
    //    Enumerados de la capa neutral de acceso a bases de datos.
    //
    //--------------------------------------------------------------------------
    public class Enumerados
    {
        /// <summary>
        /// Motor de base de datos que Neutral_BBDD elige para una conexión.
        /// </summary>
        public enum TipoServidorBBDD
        {
            DBF_DISERT,
            JAVA,
            DBF_EXE,
            FIREBIRD,
            JET,
            DBC_TEXT,
            MYSQL,
            ACCESS,
            AccessJet4,
            OleDb
        }

        /// <summary>
        /// Tipo de dato de un ParametroBBDD.
        /// </summary>
        public enum DbType
        {
            String,
            Decimal,
            Date,
            DateTime
        }
    }
}
