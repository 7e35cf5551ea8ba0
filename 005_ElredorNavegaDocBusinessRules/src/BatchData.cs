namespace Elredor.NavegaDoc.BusinessRules
{
    using System.Collections.Generic;
    using System.IO;

    /// <summary>Clase para cargar los datos de un proceso batch en memoria</summary>
    public class BatchData
    {
        /// <summary>Constructor que inicializa los miembros públicos</summary>
        public BatchData()
        {
            // The streams start empty with position zero; callers that fill them must rewind
            // before reading.
            this.IndexXml = new MemoryStream();
            this.EntitiesXml = new MemoryStream();
            // The list starts empty, so a batch with no files leaves it with Count zero rather
            // than null.
            this.BatchStructList = new List<BatchStruct>();
        }

        /// <summary>
        ///     Contiene los datos sobre un fichero de batch <see cref="MemoryStream" />
        ///     y su nombre
        /// </summary>
        public struct BatchStruct
        {
            /// <summary>
            /// BatchStruct is a value type, so a copy taken from the list shares this stream
            /// reference but not later field assignments.
            /// </summary>
            public MemoryStream Eff3Stream;
            public string Eff3Name;
        }

        /// <summary>Stream de memoria del index.xml</summary>
        public MemoryStream IndexXml;

        /// <summary>Stream de memoria del entities.xml</summary>
        public MemoryStream EntitiesXml;

        /// <summary>Lista con los datos de los ficheros efilezip de batch</summary>
        public List<BatchStruct> BatchStructList;
    }
}
