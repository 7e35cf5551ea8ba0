using System.Collections.Generic;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Trabajo de fondo de las órdenes de flujo de ContamaticaControl (se ejecuta dentro de
    /// contamaticaBR.Invoke; el resultado llega por ProcessFinish con el id de cada orden).
    /// </summary>
    public partial class ContamaticaControl
    {
        private bool ChangeContamaticaState(DocumentEnums.ExportState exportState, List<string> documents)
        {
            return contamaticaBR.SetExportState(documents, exportState);
        }

        private bool AddDocumentsToContamatica(List<string> documents_guids_list)
        {
            return contamaticaBR.AddDocumentsToContamaticaFlow(documents_guids_list);
        }

        private bool AddDocumentsToContamatica(XElement filters, string document_type)
        {
            return contamaticaBR.AddDocumentsToContamaticaFlow(filters, document_type);
        }
    }
}
