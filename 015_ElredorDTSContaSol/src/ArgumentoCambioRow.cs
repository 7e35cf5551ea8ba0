using System;
using System.Data;

namespace Elredor.DTS.ContaSol
{
    /// <summary>
    /// Fila (empresa o ejercicio) que ContaSolBR está importando, para los avisos de progreso.
    /// </summary>
    public class ArgumentoCambioRow : EventArgs
    {
        public ArgumentoCambioRow(DataRow row)
        {
            this.Row = row;
        }

        public DataRow Row { get; private set; }
    }
}
