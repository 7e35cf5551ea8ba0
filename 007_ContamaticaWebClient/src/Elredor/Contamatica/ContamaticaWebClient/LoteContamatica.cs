using static Elredor.Interfaces.IBatchManager.Enumerados;
using System;

namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Datos de un lote: lo que se envía al servicio OCR (índice y entidades) y su estado. Se
    /// serializa tal cual en la bandeja de salida, de donde se reanuda el lote.
    /// </summary>
    public class LoteContamatica
    {
        /// <summary>
        /// Columnas de las filas de elementos del lote; la del documento es la que leen los
        /// receptores de los resultados.
        /// </summary>
        public const string ColumnaDocumento = "Documents_GUID";
        public const string ColumnaNombre = "Nombre";
        public const string ColumnaEstado = "Estado";

        public string IdLote { get; set; }

        public string Empresa { get; set; }

        public string Ejercicio { get; set; }

        public EstadosLote Estado { get; set; }

        public long Progreso { get; set; }

        /// <summary>
        /// True una vez que el servicio ha aceptado el lote; a partir de ahí sólo se consulta.
        /// </summary>
        public bool Enviado { get; set; }

        public DateTime FechaCreacion { get; set; }

        public DateTime FechaUltimoCambio { get; set; }

        /// <summary>
        /// Diferencia con la hora de red, en ticks.
        /// </summary>
        public long Desfase { get; set; }

        public byte[] Indice { get; set; }

        public byte[] Entidades { get; set; }
    }
}
