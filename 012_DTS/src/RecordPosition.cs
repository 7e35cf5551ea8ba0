/// <summary>
/// Posición de una línea de detalle dentro de su grupo en SUBDATA.TXT: las intermedias van con "M" y la última con "U".
/// </summary>
public enum RecordPosition
{
    Middle,
    Last
}
