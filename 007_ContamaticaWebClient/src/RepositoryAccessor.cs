using Elredor.Contamatica;
using Elredor.Contamatica.ContamaticaWebClient;
using System.Data;
using System.IO;


/// <summary>
/// Holds the repository passed in; it is never null-checked here.
/// </summary>
internal sealed class RepositoryAccessor
{
    /// <summary>
    /// Ficheros de cada lote en la bandeja de salida: el lote serializado, su índice y sus entidades.
    /// </summary>
    private const string FICHERO_LOTE = "lote.xml";
    private const string FICHERO_INDICE = "index.xml";
    private const string FICHERO_ENTIDADES = "entities.xml";

    private Repositorio m_Repositorio;

    public RepositoryAccessor(Repositorio repositorio)
    {
        m_Repositorio = repositorio;
    }

    /// <summary>
    /// Guarda un lote nuevo en la bandeja de salida, donde queda hasta que termina.
    /// </summary>
    public void AddLoteDivisaEntrada(ContamaticaTransfer lote, Stream indice, Stream entidades)
    {
        m_Repositorio.EscribirFicheroBandejaSalida(lote.ObtenerId(), FICHERO_INDICE, indice);
        m_Repositorio.EscribirFicheroBandejaSalida(lote.ObtenerId(), FICHERO_ENTIDADES, entidades);
        GuardarLote(lote);
    }

    /// <summary>
    /// Identificadores de los lotes que siguen en la bandeja de salida.
    /// </summary>
    public string[] ObtenerLotesDivisaSalida()
    {
        string[] carpetas = m_Repositorio.ObtenerLotesBandejaSalida() ?? new string[0];
        string[] lotes = new string[carpetas.Length];
        for (int i = 0; i < carpetas.Length; i++)
        {
            lotes[i] = new DirectoryInfo(carpetas[i]).Name;
        }
        return lotes;
    }

    public bool ObtenerLoteDivisaSalida(string idLote, Stream contenido)
    {
        return m_Repositorio.ObtenerFicheroBandejaSalida(idLote, FICHERO_LOTE, contenido);
    }

    /// <summary>
    /// Guarda el estado nuevo del lote y, si el cambio trae un fichero resultado, lo deja en la
    /// bandeja de entrada del lote con su nombre.
    /// </summary>
    public void ActualizarElementoLote(ContamaticaTransfer lote, DataRow datosElemento, Stream elemento)
    {
        if (datosElemento != null && elemento != null)
        {
            m_Repositorio.EscribirFicheroBandejaEntrada(lote.ObtenerId(), (string)datosElemento[LoteContamatica.ColumnaNombre], elemento);
        }
        GuardarLote(lote);
    }

    private void GuardarLote(ContamaticaTransfer lote)
    {
        MemoryStream blob = new MemoryStream();
        lote.SerializeSendAndRetrieveBulkDataXml(blob);
        blob.Seek(0, SeekOrigin.Begin);
        m_Repositorio.EscribirFicheroBandejaSalida(lote.ObtenerId(), FICHERO_LOTE, blob);
    }
}
