/*
 * Holds one bulk data operation: its OperationId, InvocadorId, InterfazInvocacion, result batch,
 * lock objects and a change-event handler. One constructor starts it from caller streams,
 * rewinding the seekable ones and taking a time offset before calling SendAndRetrieveBulkDataXml.
 * The other rebuilds it from a serialized blob through DeserializeSendAndRetrieveBulkDataXml.
 */
using Elredor.Contamatica.ContamaticaWebClient;
using Elredor.ContamaticaUtils;
using static Elredor.Interfaces.IBatchManager.Enumerados;
using System;
using System.IO;
using System.Xml.Serialization;


/// <summary>
/// Objeto de serialización para la lógica de cada procesamiento.
/// </summary>
internal sealed partial class ContamaticaTransfer
{
    private string OperationId;
    private LoteContamatica OperationResult;
    private object OperationResultLockObject;
    private object ThreadLockObject;
    private TimeSpan m_tsOffset;
    private string InvocadorId;
    private string InterfazInvocacion;
    private EventHandler<ArgumentoCambioLote> m_CambioLote;

    public ContamaticaTransfer(string operationId, Stream metadata, Stream data, string invocadorID, string interfazInvocacion)
    {
        OperationId = operationId;
        InvocadorId = invocadorID;
        InterfazInvocacion = interfazInvocacion;
        OperationResult = new LoteContamatica();
        OperationResultLockObject = new object();
        ThreadLockObject = new object();
        // Seekable streams are rewound so the send reads them from the start; a non-seekable
        // stream is used from wherever it stands.
        if (metadata.CanSeek)
            metadata.Seek(0, SeekOrigin.Begin); //reset pos
        if (data.CanSeek)
            data.Seek(0, SeekOrigin.Begin); //reset pos
        m_tsOffset = Miscellaneous.GetTimeOffset();
        SendAndRetrieveBulkDataXml(metadata, data);
    }


    /// <summary>
    /// Unlike the first constructor, this one sets none of the id, InvocadorId, InterfazInvocacion
    /// or offset fields itself.
    /// </summary>
    public ContamaticaTransfer(Stream blob)
    {
        OperationResult = new LoteContamatica();
        OperationResultLockObject = new object();
        ThreadLockObject = new object();
        DeserializeSendAndRetrieveBulkDataXml(blob);
    }

    internal static String SettingKey1 = "208c4c7e-c4e6-452e-8b35-f066c5bbecc7";
    internal static String SettingKey2 = "0c10b8e4-3cbc-4a9d-abb5-12292875ee36";
    internal static String SettingKey3 = "75d7cc7b-a01f-40ed-8cef-420189f2de27";
    internal static String SettingKey4 = "2473ae55-7cc4-493b-8e15-39f07010aba3";
    internal static String SettingKey5 = "92d4f76c-763f-4b28-88a1-5c565dc6480f";

    internal static String SettingKey6 = "825ac215-b5de-45bf-a19d-c8c57122560d";

}
