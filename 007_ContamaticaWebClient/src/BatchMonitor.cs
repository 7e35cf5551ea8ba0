/*
 * Polls pending batches on a timer: the constructor keeps the repository and session, starts with
 * an empty batch dictionary and arms a five-second timer that calls m_Timer_Elapsed.
 */
using Elredor.Contamatica;
using Elredor.JalveZo;
using System;
using System.Threading;
using System.Timers;


internal sealed partial class BatchMonitor
{
    private BatchDictionary m_Lotes;
    private System.Timers.Timer m_Timer;
    private Repositorio m_Repositorio;
    private bool m_Procesando;
    private object m_Lock;
    private Session m_Session;

    /// <summary>
    /// Crea un nuevo <see cref="BatchMonitor"/>.
    /// </summary>
    /// <param name="repositorio">El repositorio heredado de la sesión.</param>
    /// <param name="session">La sesión de la BBDD del repositorio.</param>
    public BatchMonitor(Repositorio repositorio, Session session)
    {
        m_Session = session;
        m_Repositorio = repositorio;
        m_Lotes = new BatchDictionary();
        m_Timer = new System.Timers.Timer();
        m_Timer.Interval = 5000;
        m_Timer.Elapsed += m_Timer_Elapsed;
        // Elapsed fires on a thread-pool thread and, by default, repeatedly, even while an earlier
        // call is still running.
        m_Timer.Enabled = true;
        m_Procesando = false;
        m_Lock = new object();
    }

    private static readonly String LOGPATH = "{0}ContamaticaWebClient_{1}.log";
    /// <summary>
    /// CreateText overwrites an existing file, so a restart on the same day replaces that day's
    /// log.
    /// </summary>
    private static System.IO.StreamWriter logFile = System.IO.File.CreateText(String.Format(LOGPATH, System.IO.Path.GetTempPath(), DateTime.Now.ToString("dd-MM-yyyy")));
}
