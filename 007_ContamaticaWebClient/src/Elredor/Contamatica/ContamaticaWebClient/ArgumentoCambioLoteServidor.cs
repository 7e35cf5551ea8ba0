using Elredor.WebHelper;
using System;


namespace Elredor.Contamatica.ContamaticaWebClient
{
    /// <summary>
    /// Datos de un cambio en el estado de una petición en el servidor.
    /// </summary>
    public class ArgumentoCambioLoteServidor : EventArgs
    {
        public ArgumentoCambioLoteServidor() { }

        public string IdPeticion { get; set; }

        public EstadoPeticion Estado { get; set; }

        /// <summary>
        /// Total reported by the server for the request.
        /// </summary>
        public long Total { get; set; }

        public int Porcentaje { get; set; }

        /// <summary>
        /// True once the server reports the request fully finished.
        /// </summary>
        public bool IsAllDone { get; set; }
    }
}
