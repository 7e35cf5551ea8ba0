/*
 * Carries the data of one batch state change to event handlers: the batch id, the batch and
 * element data rows, state, progress, an element stream, both timestamps and the rows processed
 * with and without error.
 */
using static Elredor.Interfaces.IBatchManager.Enumerados;
using System;
using System.Data;
using System.IO;


namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Datos de un cambio en el estado de un lote.
    /// </summary>
    public class ArgumentoCambioLote : EventArgs
    {
        public ArgumentoCambioLote() { }

        public string IdLote { get; set; }

        public DataRow DatosLote { get; set; }

        public DataRow DatosElementoLote { get; set; }

        public EstadosLote EstadoLote { get; set; }

        public long ProgresoLote { get; set; }

        public Stream Elemento { get; set; }

        public DateTime FechaCreacion { get; set; }

        public DateTime FechaActualizacion { get; set; }

        public DataRow[] ProcesadosOK { get; set; }

        public DataRow[] ProcesadoERROR { get; set; }
    }
}
