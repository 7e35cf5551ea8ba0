using System.Xml.Linq;
using static Elredor.Import_Export.Interfaces;

/// <summary>
/// Vinculación de asientos de Contanet con los documentos. Contanet se consulta por su servidor OLE, que no está
/// (ver ContanetBR): cada petición responde RESULTADO error.
/// </summary>
internal sealed partial class AccountingEntryLinker
{
    public XElement Exec(XElement info_asiento)
    {
        return Respuesta();
    }

    public bool anula(XElement info_asiento)
    {
        return false;
    }

    public XElement obtener_asiento(XElement info_asiento)
    {
        return Respuesta();
    }

    private static XElement Respuesta()
    {
        return new XElement("ASIENTO", new XElement("RESULTADO", ResultadoContabilizacion.error.ToString()));
    }
}
