using System.Data;

namespace Elredor.JalveZo.Data
{
    /// <summary>
    /// Sociedades y periodos que un usuario restringido puede ver.
    /// </summary>
    public class PermisosUsuarios : DataSet
    {
        public PermisosUsuarios()
        {
            DataSetName = "PermisosUsuarios";
            Tables.Add(new PermisosUsuariosDataTable());
        }

        public class PermisosUsuariosDataTable : DataTable
        {
            public PermisosUsuariosDataTable() : base("PermisosUsuarios")
            {
                // Por posición: 0-4 como las columnas de CompanyPeriodBR.GetCompaniesPeriodForPermission, 5 tipo, 6 elemento
                foreach (string column in new[] { "IdSociedad", "IdPeriodo", "NombreSociedad", "NombrePeriodo", "Ejercicio", "type", "element_id" })
                    Columns.Add(column, typeof(string));
            }
        }
    }
}
