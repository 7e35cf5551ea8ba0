using static Elredor.Interfaces.IBatchManager.Enumerados;
using System;
using System.Collections.Generic;
using System.Timers;


internal sealed partial class BatchMonitor
{
    /// <summary>
    /// Pone un lote bajo vigilancia: en cada vuelta del temporizador se da un paso en su proceso.
    /// </summary>
    public void EnviarFormularioLoteAEntrada(ContamaticaTransfer lote)
    {
        lock (m_Lock)
        {
            m_Lotes.Add(lote.ObtenerId(), lote);
        }
    }

    /// <summary>
    /// Revisa los lotes pendientes. Un lote terminado sale de la vigilancia y de la bandeja de
    /// salida; uno cuyo servicio no está disponible sale de la vigilancia pero sigue en la bandeja
    /// de salida, de donde se reanuda en el siguiente arranque. Los demás avanzan un paso.
    /// </summary>
    private void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
    {
        List<ContamaticaTransfer> lotes;
        lock (m_Lock)
        {
            // A check still running when the timer fires again is not overlapped.
            if (m_Procesando)
            {
                return;
            }
            m_Procesando = true;
            lotes = new List<ContamaticaTransfer>(m_Lotes.Values);
        }
        try
        {
            foreach (ContamaticaTransfer lote in lotes)
            {
                try
                {
                    EstadosLote estado = lote.ObtenerEstado();
                    if (estado == EstadosLote.SinDatosGestionarPorApp || estado == EstadosLote.NoDisponible)
                    {
                        lock (m_Lock)
                        {
                            m_Lotes.Remove(lote.ObtenerId());
                        }
                        if (estado == EstadosLote.SinDatosGestionarPorApp)
                        {
                            m_Repositorio.EliminarLoteBandejaSalida(lote.ObtenerId());
                        }
                        EscribirLog(lote.ObtenerId() + " " + estado);
                    }
                    else
                    {
                        lote.ProcesarLote();
                    }
                }
                catch (Exception ex)
                {
                    EscribirLog(lote.ObtenerId() + " " + ex);
                }
            }
        }
        finally
        {
            lock (m_Lock)
            {
                m_Procesando = false;
            }
        }
    }

    private static void EscribirLog(string texto)
    {
        lock (logFile)
        {
            logFile.WriteLine("{0:HH:mm:ss} {1}", DateTime.Now, texto);
            logFile.Flush();
        }
    }
}
