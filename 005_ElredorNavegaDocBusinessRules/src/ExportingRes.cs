/*
 * Pairs an output stream with a list of strings as public fields that callers fill in after
 * construction.
 */
using System.Collections.Generic;
using Elredor.NavegaDoc.BusinessRules;
using System.IO;

namespace Elredor.NavegaDoc.BusinessRules
{
    public class ExportingRes
    {

        public Stream universalXML;
        public List<string> documentList;

        /// <summary>
        /// Both fields start null, so readers must check before use.
        /// </summary>
        public ExportingRes()
        {
            universalXML = null;
            documentList = null;
        }
    }
}
