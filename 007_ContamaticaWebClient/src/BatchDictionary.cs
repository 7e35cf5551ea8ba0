using System.Collections.Generic;

/// <summary>
/// Transferencias pendientes indexadas por su identificador.
/// </summary>
internal sealed class BatchDictionary : Dictionary<string, ContamaticaTransfer>
{
    /// <summary>
    /// Keys are operation identifiers, so adding a second transfer with an existing identifier
    /// throws.
    /// </summary>
    public BatchDictionary() { }

}
