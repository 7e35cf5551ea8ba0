using Elredor.Contamatica.ContamaticaWebClient;
using Elredor.WebHelper;
using static Elredor.Interfaces.IBatchManager.Enumerados;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;


/// <summary>
/// Envío del lote al servicio OCR y seguimiento de su estado hasta recoger los resultados.
/// </summary>
internal sealed partial class ContamaticaTransfer
{
    private const string SERVICIO_LOTE = "Lote";
    private const string SERVICIO_RESULTADO = "Resultado";

    private static readonly XmlSerializer s_Serializador = new XmlSerializer(typeof(LoteContamatica));

    private DataTable m_dtElementos;
    private DataTable m_dtLote;

    /// <summary>
    /// Guarda el índice y las entidades en el lote y lo envía; si el servicio no responde, el lote
    /// queda creado sin enviar y el siguiente procesado lo vuelve a intentar.
    /// </summary>
    private void SendAndRetrieveBulkDataXml(Stream metadata, Stream data)
    {
        lock (OperationResultLockObject)
        {
            OperationResult.IdLote = OperationId;
            OperationResult.Empresa = InvocadorId;
            OperationResult.Ejercicio = InterfazInvocacion;
            OperationResult.Desfase = m_tsOffset.Ticks;
            OperationResult.Indice = LeerBytes(metadata);
            OperationResult.Entidades = LeerBytes(data);
            OperationResult.Estado = EstadosLote.Creado;
            OperationResult.FechaCreacion = OperationResult.FechaUltimoCambio = Ahora();
        }
        lock (ThreadLockObject)
        {
            Enviar();
        }
    }

    /// <summary>
    /// Reconstruye el lote guardado por <see cref="SerializeSendAndRetrieveBulkDataXml"/>.
    /// </summary>
    private void DeserializeSendAndRetrieveBulkDataXml(Stream blob)
    {
        OperationResult = (LoteContamatica)s_Serializador.Deserialize(blob);
        OperationId = OperationResult.IdLote;
        InvocadorId = OperationResult.Empresa;
        InterfazInvocacion = OperationResult.Ejercicio;
        m_tsOffset = new TimeSpan(OperationResult.Desfase);
    }

    internal void SerializeSendAndRetrieveBulkDataXml(Stream blob)
    {
        lock (OperationResultLockObject)
        {
            s_Serializador.Serialize(blob, OperationResult);
        }
    }

    /// <summary>
    /// Da un paso en el proceso del lote: lo envía si el servicio aún no lo tiene, o consulta su
    /// estado y, cuando el servicio lo ha finalizado, recoge sus resultados.
    /// </summary>
    public void ProcesarLote()
    {
        lock (ThreadLockObject)
        {
            EstadosLote estado = ObtenerEstado();
            if (estado == EstadosLote.LoteTerminado || estado == EstadosLote.SinDatosGestionarPorApp)
            {
                return;
            }
            if (!OperationResult.Enviado)
            {
                if (!Enviar())
                {
                    CambiarEstado(EstadosLote.NoDisponible, ObtenerProgreso(), null, null, null, null);
                }
                return;
            }
            XElement respuesta = Invocar(Acciones.GET, SERVICIO_LOTE, null);
            if (respuesta == null)
            {
                CambiarEstado(EstadosLote.NoDisponible, ObtenerProgreso(), null, null, null, null);
                return;
            }
            EstadosLote nuevo = (EstadosLote)Enum.Parse(typeof(EstadosLote), (string)respuesta.Attribute("Estado"));
            long progreso = (long)respuesta.Attribute("Progreso");
            if (nuevo != estado || progreso != ObtenerProgreso())
            {
                CambiarEstado(nuevo, progreso, null, null, null, null);
            }
            if (nuevo == EstadosLote.Finalizado)
            {
                RecogerResultados();
            }
        }
    }

    public void SuscribirCambioLote(EventHandler<ArgumentoCambioLote> manejador)
    {
        m_CambioLote += manejador;
    }

    public string ObtenerId()
    {
        return OperationId;
    }

    public string ObtenerEmpresa()
    {
        return InvocadorId;
    }

    public string ObtenerEjercicio()
    {
        return InterfazInvocacion;
    }

    public EstadosLote ObtenerEstado()
    {
        lock (OperationResultLockObject)
        {
            return OperationResult.Estado;
        }
    }

    public long ObtenerProgreso()
    {
        lock (OperationResultLockObject)
        {
            return OperationResult.Progreso;
        }
    }

    public DateTime ObtenerFechaCreacion()
    {
        return OperationResult.FechaCreacion;
    }

    public DateTime ObtenerFechaUltimoCambio()
    {
        lock (OperationResultLockObject)
        {
            return OperationResult.FechaUltimoCambio;
        }
    }

    public DataRow ObtenerDatosLote()
    {
        lock (OperationResultLockObject)
        {
            if (m_dtLote == null)
            {
                m_dtLote = new DataTable("Lote");
                m_dtLote.Columns.Add("IdLote", typeof(string));
                m_dtLote.Columns.Add("Empresa", typeof(string));
                m_dtLote.Columns.Add("Ejercicio", typeof(string));
                m_dtLote.Rows.Add(OperationId, InvocadorId, InterfazInvocacion);
            }
            return m_dtLote.Rows[0];
        }
    }

    /// <summary>
    /// Envía el lote (índice y entidades) al servicio; devuelve false si no lo ha aceptado.
    /// </summary>
    private bool Enviar()
    {
        MemoryStream cuerpo = new MemoryStream();
        SerializeSendAndRetrieveBulkDataXml(cuerpo);
        cuerpo.Seek(0, SeekOrigin.Begin);
        XElement respuesta = Invocar(Acciones.POST, SERVICIO_LOTE, cuerpo);
        if (respuesta == null)
        {
            return false;
        }
        lock (OperationResultLockObject)
        {
            OperationResult.Enviado = true;
        }
        CambiarEstado((EstadosLote)Enum.Parse(typeof(EstadosLote), (string)respuesta.Attribute("Estado")), (long)respuesta.Attribute("Progreso"), null, null, null, null);
        return true;
    }

    /// <summary>
    /// Descarga los ficheros resultado; cada uno se entrega como elemento del lote para que se
    /// guarde en la bandeja de entrada, y luego el lote se da por terminado.
    /// </summary>
    private void RecogerResultados()
    {
        XElement respuesta = Invocar(Acciones.GET, SERVICIO_RESULTADO, null);
        if (respuesta == null)
        {
            CambiarEstado(EstadosLote.NoDisponible, ObtenerProgreso(), null, null, null, null);
            return;
        }
        foreach (XElement fichero in respuesta.Elements("Fichero"))
        {
            DataRow elemento = ObtenerTablaElementos().Rows.Add((string)fichero.Attribute("Documento"), (string)fichero.Attribute("Nombre"), (string)fichero.Attribute("Estado"));
            MemoryStream contenido = new MemoryStream(Convert.FromBase64String(fichero.Value));
            CambiarEstado(EstadosLote.FinalizandoLote, 100, elemento, contenido, null, null);
            contenido.Dispose();
        }
        // A document may come back in several files; the results are counted per document.
        DataTable documentos = ObtenerTablaElementos().DefaultView.ToTable(true, LoteContamatica.ColumnaDocumento, LoteContamatica.ColumnaEstado);
        string filtroOK = string.Format("{0} = '{1}'", LoteContamatica.ColumnaEstado, EstadoElementosLote.Terminado);
        DataRow[] ok = documentos.Select(filtroOK);
        DataRow[] error = documentos.Select("NOT (" + filtroOK + ")");
        CambiarEstado(EstadosLote.LoteTerminado, 100, null, null, ok, error);
        CambiarEstado(EstadosLote.SinDatosGestionarPorApp, 100, null, null, ok, error);
    }

    private DataTable ObtenerTablaElementos()
    {
        if (m_dtElementos == null)
        {
            m_dtElementos = new DataTable("ElementosLote");
            m_dtElementos.Columns.Add(LoteContamatica.ColumnaDocumento, typeof(string));
            m_dtElementos.Columns.Add(LoteContamatica.ColumnaNombre, typeof(string));
            m_dtElementos.Columns.Add(LoteContamatica.ColumnaEstado, typeof(string));
        }
        return m_dtElementos;
    }

    private void CambiarEstado(EstadosLote estado, long progreso, DataRow elemento, Stream contenido, DataRow[] ok, DataRow[] error)
    {
        ArgumentoCambioLote argumentos = new ArgumentoCambioLote();
        lock (OperationResultLockObject)
        {
            OperationResult.Estado = estado;
            OperationResult.Progreso = progreso;
            OperationResult.FechaUltimoCambio = Ahora();
            argumentos.FechaCreacion = OperationResult.FechaCreacion;
            argumentos.FechaActualizacion = OperationResult.FechaUltimoCambio;
        }
        argumentos.IdLote = OperationId;
        argumentos.DatosLote = ObtenerDatosLote();
        argumentos.DatosElementoLote = elemento;
        argumentos.Elemento = contenido;
        argumentos.EstadoLote = estado;
        argumentos.ProgresoLote = progreso;
        argumentos.ProcesadosOK = ok;
        argumentos.ProcesadoERROR = error;
        EventHandler<ArgumentoCambioLote> temp = m_CambioLote;
        if (temp != null)
        {
            temp(this, argumentos);
        }
    }

    /// <summary>
    /// Llama al servicio OCR para este lote; devuelve la raíz de la respuesta, o null si el
    /// servicio no está disponible o no la da.
    /// </summary>
    private XElement Invocar(Acciones accion, string servicio, Stream cuerpo)
    {
        try
        {
            WebWrapper web = new WebWrapper(ObtenerUrlServicio());
            MemoryStream resultado = new MemoryStream();
            if (!web.InvocarSincrono(accion, servicio, "Id/" + Uri.EscapeDataString(OperationId), cuerpo, ContentType.XML, resultado) || resultado.Length == 0)
            {
                return null;
            }
            resultado.Seek(0, SeekOrigin.Begin);
            return XElement.Load(resultado);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Dirección del servicio OCR, tomada de la configuración de la aplicación; sin ella el
    /// servicio no está disponible.
    /// </summary>
    private static string ObtenerUrlServicio()
    {
        return ConfigurationManager.AppSettings["ContamaticaWebClient.ServicioOCR"];
    }

    private DateTime Ahora()
    {
        return DateTime.Now + m_tsOffset;
    }

    private static byte[] LeerBytes(Stream origen)
    {
        MemoryStream copia = new MemoryStream();
        origen.CopyTo(copia);
        return copia.ToArray();
    }
}
