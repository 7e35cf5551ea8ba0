/*
 * Tests that drive the batch manager from a batch's submission to its final state. Gestor builds a
 * manager and collects its CambioLote and FinProcesoLote events into lists, locking each list
 * because the handlers can run on other threads. Indice builds an in-memory task index with one
 * task per document. Esperar pumps the Windows Forms queue until a condition holds or a time limit
 * passes. One test runs a local web service and checks the states, progress values and result rows
 * of a two-document batch. The other submits a batch with no server started and expects only
 * NoDisponible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Elredor.Contamatica.ContamaticaWebClient;
using Elredor.Interfaces.IBatchManager;
using Elredor.JalveZo;
using Xunit;
using static Elredor.Interfaces.IBatchManager.Enumerados;

public class GestorLotesTests
{
    /// <summary>The batch manager as the application creates it, for a signed-in (offline) session.</summary>
    private static IBatchManager Gestor(string usuario, List<ArgumentosGestorLoteCambioLote> cambios, List<ArgumentosGestorLoteCambioLote> fines)
    {
        IBatchManager gestor = new GestorLotesFactoria().CreateBatchManager(usuario, new Session { logginOffLine = true });
        // Each handler locks the list itself, and readers lock the same object, so an add from
        // another thread never runs during a copy or a count.
        gestor.CambioLote += (s, e) => { lock (cambios) cambios.Add(e); };
        gestor.FinProcesoLote += (s, e) => { lock (fines) fines.Add(e); };
        return gestor;
    }

    /// <summary>An index as 005 ContamaticaBR builds it: one task per document, naming its result file, with its page.</summary>
    private static Stream Indice(params string[] documentos)
    {
        // Each document GUID becomes one Task that carries it in its Guid and Name and holds one
        // File with a fresh GUID of its own; two documents give two Task elements joined with no
        // separator.
        string tareas = string.Concat(documentos.Select(d => string.Format(
            "<Task Guid=\"{0}\" Name=\"contamatica_result_{0}.xml\" Type=\"1\"><File Guid=\"{1}\" Name=\"VALID_IMAGE_{1}.jpg\" /></Task>", d, Guid.NewGuid())));
        // The tasks go inside a TaskList root with an empty EntitiesDocument, and are returned as
        // a UTF-8 MemoryStream positioned at 0.
        return new MemoryStream(Encoding.UTF8.GetBytes("<TaskList ValidationSchema=\"Automatica\" EntitiesDocument=\"\">" + tareas + "</TaskList>"));
    }

    /// <summary>Runs the UI thread's queue (the progress window is updated through Invoke) until the condition holds.</summary>
    private static void Esperar(Func<bool> condicion, int segundos)
    {
        Stopwatch reloj = Stopwatch.StartNew();
        // The condition is tested before each round, so a condition that already holds returns at
        // once. A timeout does not throw; the caller's assertions report the failure.
        while (!condicion() && reloj.Elapsed.TotalSeconds < segundos)
        {
            // DoEvents runs pending messages, including Invoke calls made from the manager's
            // threads. The 50 ms sleep keeps the loop from spinning, so a 90-second limit gives at
            // most about 1800 rounds.
            Application.DoEvents();
            Thread.Sleep(50);
        }
    }

    [Fact]
    public void Batch_of_two_documents_is_processed_by_the_service_to_the_end()
    {
        // The server listens on port 18110 with data.xml from the test output folder. It is
        // started before the batch is added, and the finally block stops it even when an assertion
        // fails.
        WebServices.Server servidor = new WebServices.Server(18110, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));
        servidor.Start();
        try
        {
            var cambios = new List<ArgumentosGestorLoteCambioLote>();
            var fines = new List<ArgumentosGestorLoteCambioLote>();
            IBatchManager gestor = Gestor("lotes-ok", cambios, fines);
            string d1 = Guid.NewGuid().ToString(), d2 = Guid.NewGuid().ToString();

            // The entities stream is an empty Entidades element. The returned batch id is the key
            // used to pick this batch's events out of the shared lists.
            string id = gestor.AddLote(Indice(d1, d2), new MemoryStream(Encoding.UTF8.GetBytes("<Entidades />")), "Empresa", "2026");

            Esperar(() => fines.Count > 0, 90);
            // A condition that never holds makes this a fixed six-second wait after the end event,
            // so late state changes, or a second end event, arrive before the counts are checked.
            Esperar(() => false, 6);
            Assert.Single(fines);
            Assert.Equal(id, fines[0].IdLote);
            List<ArgumentosGestorLoteCambioLote> delLote;
            // The events are copied under the lock so the list cannot grow while it is enumerated.
            lock (cambios) delLote = cambios.Where(c => c.IdLote == id).ToList();
            List<EstadosLote> estados = delLote.Select(c => c.EstadoLote).ToList();
            // Distinct keeps the order of first appearance, so this checks the order in which each
            // state first shows up, not only which states occur.
            Assert.Equal(new[] { EstadosLote.EnProgreso, EstadosLote.Finalizado, EstadosLote.FinalizandoLote, EstadosLote.LoteTerminado, EstadosLote.SinDatosGestionarPorApp },
                estados.Distinct().ToArray());
            Assert.Equal(EstadosLote.SinDatosGestionarPorApp, estados.Last());
            // The EnProgreso events must carry exactly 0, 50 and 100, in that order; a repeated or
            // missing value fails the test.
            Assert.Equal(new long[] { 0, 50, 100 }, delLote.Where(c => c.EstadoLote == EstadosLote.EnProgreso).Select(c => c.ProgresoLote).ToArray());
            ArgumentosGestorLoteCambioLote terminado = delLote.Single(c => c.EstadoLote == EstadosLote.LoteTerminado);
            // Both sides are sorted because the order in which documents finish is not fixed.
            Assert.Equal(new[] { d1, d2 }.OrderBy(d => d), terminado.ElementosTerminadosOK.Select(r => (string)r["Documents_GUID"]).OrderBy(d => d));
            Assert.Empty(terminado.ElementosTerminadosERROR);
        }
        finally
        {
            servidor.Stop();
        }
    }

    [Fact]
    public void Batch_sent_while_the_service_is_down_ends_unavailable()
    {
        var cambios = new List<ArgumentosGestorLoteCambioLote>();
        var fines = new List<ArgumentosGestorLoteCambioLote>();
        IBatchManager gestor = Gestor("lotes-caido", cambios, fines);

        // No server is started in this test, so the batch has no service to reach.
        string id = gestor.AddLote(Indice(Guid.NewGuid().ToString()), new MemoryStream(Encoding.UTF8.GetBytes("<Entidades />")), "Empresa", "2026");

        // This waits up to 30 s for the first event of the batch, then 11 s more, so any later
        // state change would still be caught by the check that follows.
        Esperar(() => { lock (cambios) return cambios.Any(c => c.IdLote == id); }, 30);
        Esperar(() => false, 11);
        lock (cambios)
            Assert.Equal(new[] { EstadosLote.NoDisponible }, cambios.Where(c => c.IdLote == id).Select(c => c.EstadoLote).ToArray());
        Assert.Empty(fines);
    }
}
