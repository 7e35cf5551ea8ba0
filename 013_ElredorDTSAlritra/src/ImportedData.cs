using System.Data;

namespace Elredor.DTS.Alritra
{
    /// <summary>
    /// Datos fiscales ya importados en NavegaDoc que llegan al conector; sus tablas se leen del XML recibido.
    /// </summary>
    public class ImportedData : DataSet
    {
    }
}
