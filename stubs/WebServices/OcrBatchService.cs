// Stand-in for the OCR batch service that 007 ContamaticaWebClient (ContamaticaTransfer) sends its
// batches to, under <base>ocr/. Plain stand-in: it accepts a batch, moves it one step on each state
// query and, once every task of the batch's index is done, returns for each task a result file
// computed from what was sent. Batches live in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace WebServices
{
    public partial class Server
    {
        private class OcrBatch
        {
            public string State = "EnCola";
            public int Done;
            public List<XElement> Tasks = new List<XElement>();
            public List<XElement> Files = new List<XElement>();
        }

        private readonly Dictionary<string, OcrBatch> ocrBatches = new Dictionary<string, OcrBatch>();

        /// <summary>
        /// POST ocr/Lote/Id/{id} (body: the batch with its index and entities, base64), GET
        /// ocr/Lote/Id/{id} (its state, one step further on each query), GET ocr/Resultado/Id/{id}
        /// (the result files, once finished).
        /// </summary>
        partial void AddOcrBatchRoutes()
        {
            Map("POST", "ocr/Lote/Id/[^/]+", call =>
            {
                XElement sent = XElement.Parse(call.Body);
                OcrBatch batch = new OcrBatch();
                try
                {
                    XElement index = XElement.Load(new MemoryStream(Convert.FromBase64String((string)sent.Element("Indice") ?? string.Empty)));
                    // A task is an index entry that names the result file it wants back.
                    batch.Tasks = index.Elements().Where(t => ResultName(t) != null).ToList();
                }
                catch (System.Xml.XmlException)
                {
                    // An index that is not XML holds no task the service can read.
                }
                ocrBatches[call.Segments[3]] = batch;
                return OcrState(call.Segments[3], batch);
            });
            Map("GET", "ocr/Lote/Id/[^/]+", call =>
            {
                OcrBatch batch;
                if (!ocrBatches.TryGetValue(call.Segments[3], out batch))
                    return new Reply { Status = 404, Body = new byte[0] };
                if (batch.State == "EnCola")
                    batch.State = "EnProgreso";
                else if (batch.State == "EnProgreso" && batch.Done < batch.Tasks.Count)
                    Recognise(batch, batch.Tasks[batch.Done++]);
                else if (batch.State == "EnProgreso")
                    batch.State = "Finalizado";
                return OcrState(call.Segments[3], batch);
            });
            Map("GET", "ocr/Resultado/Id/[^/]+", call =>
            {
                OcrBatch batch;
                if (!ocrBatches.TryGetValue(call.Segments[3], out batch) || batch.State != "Finalizado")
                    return new Reply { Status = 404, Body = new byte[0] };
                return Reply.Xml(new XElement("Resultado", new XAttribute("Id", call.Segments[3]), batch.Files));
            });
        }

        private static Reply OcrState(string id, OcrBatch batch)
        {
            int progress = batch.Tasks.Count == 0 ? 100 : batch.Done * 100 / batch.Tasks.Count;
            return Reply.Xml(new XElement("Lote", new XAttribute("Id", id), new XAttribute("Estado", batch.State), new XAttribute("Progreso", progress)));
        }

        private static string ResultName(XElement task)
        {
            return task.Attributes().Select(a => a.Value).FirstOrDefault(v => v.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The result of a task: the document with, for each page sent, the fields read from the
        /// task and the page in the imagedata block that SemanticRegionCollection loads, under
        /// Pages/Page/OCR as DocumentWraper reads it. A task without a document guid or without
        /// pages fails. The result goes back under the name the task asks for (read by 005
        /// ContamaticaBR) and as {document}.eff2o.xml (read by 028 ContamaticaControl).
        /// </summary>
        private static void Recognise(OcrBatch batch, XElement task)
        {
            string document = FirstGuid(task);
            List<XElement> pages = task.Elements().ToList();
            XElement result = new XElement("Document", new XElement("Guid", document),
                new XElement("Pages", pages.Select(page => new XElement("Page", new XElement("Guid", FirstGuid(page)),
                    new XElement("OCR", new XElement("imagedata",
                        new XElement("fields", task.Attributes().Concat(page.Attributes()).Select(a => OcrField(a.Name.LocalName, a.Value))),
                        new XElement("ocrfields"), new XElement("imageinf")))))));
            string content = Convert.ToBase64String(Encoding.UTF8.GetBytes(result.ToString()));
            string state = document != null && pages.Count > 0 ? "Terminado" : "Error";
            foreach (string name in new[] { ResultName(task), (document ?? ResultName(task)) + ".eff2o.xml" })
                batch.Files.Add(new XElement("Fichero", new XAttribute("Nombre", name), new XAttribute("Documento", document ?? string.Empty),
                    new XAttribute("Estado", state), content));
        }

        private static string FirstGuid(XElement element)
        {
            System.Guid guid;
            return element.Attributes().Select(a => a.Value).FirstOrDefault(v => System.Guid.TryParse(v, out guid));
        }

        private static XElement OcrField(string name, object value)
        {
            return new XElement("Field", new XElement("Name", name), new XElement("Value", value), new XElement("Confidence", 100), new XElement("Zone", "0,0,0,0"));
        }
    }
}
