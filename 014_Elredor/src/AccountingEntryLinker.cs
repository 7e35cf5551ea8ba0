using System.Linq;
using System.Xml.Linq;
using Elredor.DTS.Contanet;
using static Elredor.Import_Export.Interfaces;

/// <summary>
/// Vinculación de asientos de Contanet con los documentos, por el servidor OLE de Contanet (ver ContanetBR) en la
/// empresa de la conexión (PROGRAMA/CONEXION/PATHINSWG): IDENTIFICADOR es el número del asiento y DOCUMENTO/GUID el
/// documento. Sin servidor o sin empresa, RESULTADO error.
/// </summary>
internal sealed partial class AccountingEntryLinker
{
    public XElement Exec(XElement info_asiento)
    {
        ContanetBR contanet = Open(info_asiento);
        if (contanet == null)
            return Respuesta(ResultadoContabilizacion.error);
        bool linked = (bool)contanet.Call("VincularDocumento", Number(info_asiento), Document(info_asiento));
        Close(contanet);
        return Respuesta(linked ? ResultadoContabilizacion.correcto : ResultadoContabilizacion.incorrecto);
    }

    /// <summary>Desvincula el documento del asiento, o de todos sus asientos sin IDENTIFICADOR.</summary>
    public bool anula(XElement info_asiento)
    {
        ContanetBR contanet = Open(info_asiento);
        if (contanet == null)
            return false;
        bool unlinked = (bool)contanet.Call("DesvincularDocumento", Number(info_asiento), Document(info_asiento));
        Close(contanet);
        return unlinked;
    }

    /// <summary>Los asientos vinculados al documento, como APUNTE NUMERO_ASIENTO.</summary>
    public XElement obtener_asiento(XElement info_asiento)
    {
        ContanetBR contanet = Open(info_asiento);
        if (contanet == null)
            return Respuesta(ResultadoContabilizacion.error);
        int[] numbers = (int[])contanet.Call("AsientosDocumento", Document(info_asiento));
        Close(contanet);
        XElement result = Respuesta(ResultadoContabilizacion.correcto);
        result.Add(numbers.Select(n => new XElement("APUNTE", new XAttribute("NUMERO_ASIENTO", n))));
        return result;
    }

    private static ContanetBR Open(XElement info_asiento)
    {
        ContanetBR contanet = new ContanetBR();
        string password = string.Empty;
        string path = (string)info_asiento.Element("PROGRAMA")?.Element("CONEXION")?.Element("PATHINSWG");
        if (contanet.InitializeOleServer() && contanet.OpenCompany(ref password, path) == ContanetBR.TipoEmpresa.abierta)
            return contanet;
        contanet.Dispose();
        return null;
    }

    private static void Close(ContanetBR contanet)
    {
        contanet.CloseCompany();
        contanet.Dispose();
    }

    private static int Number(XElement info_asiento)
    {
        int number;
        int.TryParse((string)info_asiento.Element("IDENTIFICADOR"), out number);
        return number;
    }

    private static string Document(XElement info_asiento)
    {
        return (string)info_asiento.Element("DOCUMENTO")?.Element("GUID");
    }

    private static XElement Respuesta(ResultadoContabilizacion resultado)
    {
        return new XElement("ASIENTO", new XElement("RESULTADO", resultado.ToString()));
    }
}
