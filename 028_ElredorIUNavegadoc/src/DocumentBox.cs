/*
 * Keeps in memory one list of document XElements for each pair of filter and document type. Every
 * operation reaches its list through Box, which creates an empty list on first use. Inside a list,
 * documents are matched by the GUID that DocumentWraper reads, so AddDocument keeps one element
 * per GUID.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Caché de documentos del clasificador: una lista por filtro y tipo de documento.
    /// </summary>
    internal class DocumentBox
    {
        private readonly Dictionary<string, List<XElement>> boxes = new Dictionary<string, List<XElement>>();

        private static string Key(XElement filter, DocumentEnums.Type type)
        {
            // Filters with the same XML text share a box, whatever element instance they come
            // from; a null filter gives a key that is just "|" followed by the type name.
            return (filter == null ? string.Empty : filter.ToString(SaveOptions.DisableFormatting)) + "|" + type;
        }

        private List<XElement> Box(XElement filter, DocumentEnums.Type type)
        {
            List<XElement> box;
            string key = Key(filter, type);
            if (!boxes.TryGetValue(key, out box))
            {
                box = new List<XElement>();
                boxes[key] = box;
            }
            return box;
        }

        public void Clean()
        {
            boxes.Clear();
        }

        public void CleanDocumentTypeBox(XElement filter, DocumentEnums.Type type)
        {
            boxes.Remove(Key(filter, type));
        }

        public void SetDocumentListForDocumentType(XElement filter, DocumentEnums.Type type, List<XElement> documents)
        {
            // Stores a copy, so later changes to the caller's list don't alter the cached one.
            boxes[Key(filter, type)] = new List<XElement>(documents);
        }

        public List<XElement> GetDocuments(XElement filter, DocumentEnums.Type type)
        {
            // Returns a copy so callers can't change the cache through it; asking for an unknown
            // pair still creates an empty entry for it.
            return new List<XElement>(Box(filter, type));
        }

        public void AddDocument(XElement filter, XElement document)
        {
            AddDocument(filter, document, DocumentWraper.GetType(document));
        }

        public void AddDocument(XElement filter, XElement document, DocumentEnums.Type type)
        {
            List<XElement> box = Box(filter, type);
            // Removes any element with the same GUID first, so adding a document again replaces
            // the old element and moves it to the end.
            box.RemoveAll(d => DocumentWraper.GetGuid(d) == DocumentWraper.GetGuid(document));
            box.Add(document);
        }

        public void RefreshElement(XElement filter, XElement document, DocumentEnums.Type type)
        {
            List<XElement> box = Box(filter, type);
            int index = box.FindIndex(d => DocumentWraper.GetGuid(d) == DocumentWraper.GetGuid(document));
            // Unlike AddDocument, a document not already in the box is ignored.
            if (index >= 0)
                box[index] = document;
        }

        public void DeleteDocuments(XElement filter, DocumentEnums.Type type, List<string> guids)
        {
            Box(filter, type).RemoveAll(d => guids.Contains(DocumentWraper.GetGuid(d)));
        }

        public void ChangeType(XElement filter, DocumentEnums.Type old_type, DocumentEnums.Type new_type, List<string> guids)
        {
            List<XElement> from = Box(filter, old_type);
            List<XElement> moved = from.FindAll(d => guids.Contains(DocumentWraper.GetGuid(d)));
            // Matches are collected before they are removed, then added to the new type's box in
            // their old order, each replacing any element there with the same GUID.
            from.RemoveAll(d => guids.Contains(DocumentWraper.GetGuid(d)));
            foreach (XElement document in moved)
                AddDocument(filter, document, new_type);
        }
    }
}
