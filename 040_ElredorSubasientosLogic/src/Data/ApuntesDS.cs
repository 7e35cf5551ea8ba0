/*
 * Defines two data sets built in code. ApuntesDS holds the table Apuntes_SUB_Generados, with
 * decimal Debe and Haber and a string CodigoSubCuenta. SubasientoDS holds one table whose name and
 * twelve columns come from the TablesDB and ColumnDB constants, so code that reads those rows by
 * name can use the same constants.
 */
using System;
using System.Data;

namespace Elredor.SubasientosLogic.Data
{
    /// <summary>
    /// Apuntes generated while splitting: the table "Apuntes_SUB_Generados" whose detached rows back a new Apunte.
    /// </summary>
    public class ApuntesDS : DataSet
    {
        public ApuntesDS()
        {
            DataSetName = "ApuntesDS";
            // Tables.Add with a name creates and returns the table, so the columns go straight
            // onto it.
            DataTable tabla = Tables.Add("Apuntes_SUB_Generados");
            tabla.Columns.Add("Debe", typeof(decimal));
            tabla.Columns.Add("Haber", typeof(decimal));
            tabla.Columns.Add("CodigoSubCuenta", typeof(string));
        }
    }

    /// <summary>
    /// Header row of a sub-entry (table TablesDB._tabla_Subasiento, columns ColumnDB._col_*).
    /// </summary>
    public class SubasientoDS : DataSet
    {
        public SubasientoDS()
        {
            DataSetName = "SubasientoDS";
            // Changing a constant in TablesDB or ColumnDB renames the table or column itself, and
            // code that looks up the old name no longer finds it.
            DataTable tabla = Tables.Add(TablesDB._tabla_Subasiento);
            tabla.Columns.Add(ColumnDB._col_NApunte, typeof(int));
            tabla.Columns.Add(ColumnDB._col_Tipo, typeof(int));
            tabla.Columns.Add(ColumnDB._col_CategoriaSubAsiento, typeof(int));
            tabla.Columns.Add(ColumnDB._col__Cuenta, typeof(string));
            tabla.Columns.Add(ColumnDB._col_Fecha, typeof(DateTime));
            tabla.Columns.Add(ColumnDB._col_Orden, typeof(int));
            tabla.Columns.Add(ColumnDB._col_Saldo, typeof(decimal));
            tabla.Columns.Add(ColumnDB._col_DebeMenosHaberPos, typeof(int));
            // Grapada, Saldada and the two eDoc columns are typed int, not bool, so reading them
            // gives an int.
            tabla.Columns.Add(ColumnDB._col_Grapada, typeof(int));
            tabla.Columns.Add(ColumnDB._col_Saldada, typeof(int));
            tabla.Columns.Add(ColumnDB._col_eDocOK, typeof(int));
            tabla.Columns.Add(ColumnDB._col_eDocSincronizado, typeof(int));
        }
    }

    public static class TablesDB
    {
        public const string _tabla_Subasiento = "Subasiento";
    }

    public static class ColumnDB
    {
        public const string _col_NApunte = "NApunte";
        public const string _col_Tipo = "Tipo";
        public const string _col_CategoriaSubAsiento = "CategoriaSubAsiento";
        public const string _col__Cuenta = "_Cuenta";
        public const string _col_Fecha = "Fecha";
        public const string _col_Orden = "Orden";
        public const string _col_Saldo = "Saldo";
        public const string _col_DebeMenosHaberPos = "DebeMenosHaberPos";
        public const string _col_Grapada = "Grapada";
        public const string _col_Saldada = "Saldada";
        public const string _col_eDocOK = "eDocOK";
        public const string _col_eDocSincronizado = "eDocSincronizado";
    }
}
