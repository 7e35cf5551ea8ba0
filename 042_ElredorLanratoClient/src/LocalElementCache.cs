using System;
using System.IO;
using System.Xml.Linq;

namespace Elredor.LanratoClient
{
    /// <summary>
    /// Copies of elements kept on disk while they are synchronized: the local copy and the server
    /// copy of a document (id.xml) and of its pages (document id\page id), so a conflict can show
    /// and restore either side.
    /// </summary>
    public class LocalElementCache
    {
        public enum Location { Local, Server }

        public static string RootPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LanratoCache"); }
        }

        private static string GetPath(Location location, string element_id)
        {
            // Location.ToString() names the folder, so renaming an enum member moves its copies. A
            // document "d1" in Local is read from the Local folder under RootPath, file d1.xml.
            return Path.Combine(Path.Combine(RootPath, location.ToString()), element_id + ".xml");
        }

        private static string GetPath(Location location, string parent_id, string element_id)
        {
            // Page files get no extension. A document's page folder is named by its id without
            // ".xml", next to the document's file.
            return Path.Combine(Path.Combine(Path.Combine(RootPath, location.ToString()), parent_id), element_id);
        }

        public bool ExistFile(Location location, string element_id)
        {
            return File.Exists(GetPath(location, element_id));
        }

        public bool ExistFile(Location location, string parent_id, string element_id)
        {
            return File.Exists(GetPath(location, parent_id, element_id));
        }

        public XElement GetXElement(Location location, string element_id)
        {
            // XElement.Load throws when the file is missing, so ExistFile is checked first, as
            // RestoreDocumentFromCache does.
            return XElement.Load(GetPath(location, element_id));
        }

        public Stream GetStream(Location location, string parent_id, string element_id)
        {
            // The file is read fully into memory and closed, so the returned stream does not hold
            // the cache file open.
            return new MemoryStream(File.ReadAllBytes(GetPath(location, parent_id, element_id)));
        }

        public void SaveXElement(Location location, string element_id, XElement element)
        {
            string path = GetPath(location, element_id);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            element.Save(path);
        }

        public void SaveStream(Location location, string parent_id, string element_id, Stream stream)
        {
            string path = GetPath(location, parent_id, element_id);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (stream.CanSeek)
            {
                // Rewinding a seekable stream saves it whole even after it was read, and
                // FileMode.Create truncates any older copy.
                stream.Seek(0, SeekOrigin.Begin);
            }
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(file);
            }
        }

        /// <summary>
        /// Removes both copies of the document and of its pages.
        /// </summary>
        public void DeleteAllFiles(string document_id)
        {
            foreach (Location location in new Location[] { Location.Local, Location.Server })
            {
                // Both locations are handled alike: the XML file is deleted if present, then the
                // page folder with all its contents.
                if (File.Exists(GetPath(location, document_id)))
                {
                    File.Delete(GetPath(location, document_id));
                }
                string pages = Path.Combine(Path.Combine(RootPath, location.ToString()), document_id);
                if (Directory.Exists(pages))
                {
                    Directory.Delete(pages, true);
                }
            }
        }
    }
}
