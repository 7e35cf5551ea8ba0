/*
 * Builds the on-disk layout of the document repositories and supplies shared helpers for
 * configuration, XML serialization and MD5 hashing. Every local path starts from the folder of the
 * executing assembly. Repositories sit under the parent of that folder, each with Index, Documents
 * and Original subfolders, and each document sits below Documents by its id. Most directory
 * getters create their folder on first request, so callers can write into the returned path at
 * once. Remote paths come from the ServerInstallPath element of repository.config and are only
 * composed, never created. Both configuration files are loaded lazily into static fields and
 * reused by later calls.
 */
using System;
using System.Text;
using System.Xml.Linq;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Reflection;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    internal static class Common
    {
        #region Fields
        private static readonly string REPOS_DIRNAME = "Repositories";
        private static readonly string INDEX_DIRNAME = "Index";
        private static readonly string DOCUMENTS_DIRNAME = "Documents";
        private static readonly string ORIGINAL_DIRNAME = "Original";
        private static readonly string IMAGES_DIR = "Images";
        private static readonly string CACHE_DIR = "Cache";
        private static readonly string RECYCLEBIN_DIRNAME = "RecycleBin";
        private static readonly string LOG_DIRNAME = "Log";

        /// <summary>
        /// The metadata folder and hash file names begin with a dot, and the metadata folder is
        /// also given the Hidden attribute when it is created.
        /// </summary>
        private static readonly string METADATA_DIRNAME = ".metadata";
        private static readonly string HASH_FILENAME = ".hashes";

        /// <summary>
        /// Both fields stay null until the first call to their getter, and then hold the loaded
        /// configuration for the rest of the process.
        /// </summary>
        private static XElement repository_config = null;
        private static BehaviorHelper repository_behavior = null;
        
        internal static readonly string IMG_EXTENSION = "img";
        #endregion

        internal enum ValueType
        { 
            Number,
            Date,
            String,
            LongString,
            Boolean,
            Unknown
        }

        internal static readonly int MAX_OP_RETRIES = 4;
        #region For Metadata
        internal static readonly string GENERAL_INDEX = "GENERAL_INDEX";
        internal static readonly string INDEX_TYPE_SINGLE_VALUE = "SingleValue";
        internal static readonly string INDEX_TYPE_MULTIPLE_VALUE = "MultiValue";
        #endregion
        #region Methods

        /// <summary>
        /// Loads repository.config from the assembly's folder on the first call and returns the
        /// same cached element afterwards, so edits to the file after that are not seen. If
        /// XElement.Load throws on a missing or malformed file, the field stays null and the next
        /// call tries again.
        /// </summary>
        internal static XElement GetRepositoryConfig()
        {
            if (repository_config == null)
            {
                // Reads the installation folder.
                string path = String.Format("{0}\\repository.config", System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

                repository_config = XElement.Load(path);
            }

            return repository_config;
        }

        /// <summary>
        /// Wraps behavior.config in a single BehaviorHelper that every caller shares, including
        /// every repository that RepositoryFactory opens or creates.
        /// </summary>
        internal static BehaviorHelper GetRepositoryBehavior()
        {
            if (repository_behavior == null)
            {
                // Reads the installation folder.
                string path = String.Format("{0}\\behavior.config", System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
                repository_behavior = new BehaviorHelper(XElement.Load(path));
            }

            return repository_behavior;
        }

        internal static string GetInstallRemoteDir()
        {
            string remote_dir = string.Empty;

            XElement repository_config = Common.GetRepositoryConfig();

            // Element returns null when ServerInstallPath is absent, so reading Value then throws
            // NullReferenceException.
            remote_dir = repository_config.Element("ServerInstallPath").Value;

            return remote_dir;
        }

        internal static string GetRepositoryBaseRemoteDir()
        {
            // For example, a ServerInstallPath of X:\App gives X:\App\Repositories. Paths are
            // joined with a literal backslash, as in every getter here.
            string remote_DIR = string.Format("{0}\\{1}", GetInstallRemoteDir(), REPOS_DIRNAME);

            return remote_DIR;
        }

        /// <summary>
        /// Goes up two levels from the assembly file. For C:\App\bin\x.dll, the first
        /// GetDirectoryName gives C:\App\bin and the second gives C:\App, so repositories live in
        /// C:\App\Repositories, beside the installation folder rather than inside it.
        /// </summary>
        internal static string GetRepositoryBaseDir()
        {
            string parent_dir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            parent_dir = System.IO.Path.GetDirectoryName(parent_dir);

            string dir = System.IO.Path.Combine(parent_dir, REPOS_DIRNAME);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        internal static string GetRepositoryRemoteDir(string repository_name)
        {
            string remote_DIR = string.Format("{0}\\{1}", GetRepositoryBaseRemoteDir(), repository_name);

            return remote_DIR;
        }

        /// <summary>
        /// Creates the repository root on demand. GetRepositoryInstances enumerates these folders.
        /// </summary>
        internal static string GetRepositoryDir(string repository_name)
        {
            string dir = string.Format("{0}\\{1}", GetRepositoryBaseDir(), repository_name);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        internal static string GetRepositoryOriginalsRecycleBinDir(string repository_name)
        {
            string dir = string.Format("{0}\\{1}", GetRepositoryOriginalsDir(repository_name), RECYCLEBIN_DIRNAME);

            // The recycle bin is marked Hidden only when this call creates it; a folder that
            // already exists keeps its attributes.
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                System.IO.DirectoryInfo dir_info = new DirectoryInfo(dir);
                dir_info.Attributes = dir_info.Attributes | FileAttributes.Hidden;
            }

            return dir;
        }

        internal static string GetRepositoryOriginalsDir(string repository_name)
        {
            string dir = string.Format("{0}\\{1}", GetRepositoryDir(repository_name), ORIGINAL_DIRNAME);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        /// <summary>
        /// Unlike the other cache getter, this creates Cache only when the document's Images folder
        /// already exists in the recycle bin. For a document never moved there, the returned path
        /// does not exist.
        /// </summary>
        internal static string GetRepositoryDocumentImagesCacheInRecycleBinDir(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentImagesDirInRecycleBinDir(repository_name, document_id);

            string cache = string.Format("{0}\\{1}", dir, CACHE_DIR);

            if (Directory.Exists(dir) && !Directory.Exists(cache))
            {
                Directory.CreateDirectory(cache);
            }

            return cache;
        }

        /// <summary>
        /// Only composes the path and creates nothing below the recycle bin, so callers must check
        /// whether it exists.
        /// </summary>
        internal static string GetRepositoryDocumentImagesDirInRecycleBinDir(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentInRecycleBinDir(repository_name, document_id);

            string images_dir = string.Format("{0}\\{1}", dir, IMAGES_DIR);

            return images_dir;
        }

        internal static string GetRepositoryDocumentInRecycleBinDir(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentsRecycleBinDir(repository_name);

            string document_dir = Path.Combine(dir, document_id);

            return document_dir;
        }

        internal static string GetRepositoryDocumentsRecycleBinDir(string repository_name)
        {
            string dir = string.Format("{0}\\{1}", GetRepositoryDocumentsDir(repository_name), RECYCLEBIN_DIRNAME);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
                System.IO.DirectoryInfo dir_info = new DirectoryInfo(dir);
                dir_info.Attributes = dir_info.Attributes | FileAttributes.Hidden;
            }

            return dir;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates missing parents, so this call creates
        /// Documents\&lt;id&gt;\Images\Original even when the document folder did not exist yet.
        /// </summary>
        internal static string GetRepositoryDocumentOriginalImage(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentImagesDir(repository_name, document_id);

            string original = string.Format("{0}\\{1}", dir, ORIGINAL_DIRNAME);

            if (!Directory.Exists(original))
            {
                Directory.CreateDirectory(original);
            }

            return original;
        }
        internal static string GetRepositoryDocumentImagesCache(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentImagesDir(repository_name, document_id);

            string cache = string.Format("{0}\\{1}", dir, CACHE_DIR);

            if (!Directory.Exists(cache))
            {
                Directory.CreateDirectory(cache);
            }

            return cache;
        }

        internal static string GetRepositoryDocumentImagesDir(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentDir(repository_name, document_id);

            string images_dir = string.Format("{0}\\{1}", dir, IMAGES_DIR);

            if (!Directory.Exists(images_dir))
            {
                Directory.CreateDirectory(images_dir);
            }

            return images_dir;
        }

        /// <summary>
        /// Composes the document folder path without creating it. GetRepositoryDocumentMetadataDir
        /// relies on this to tell whether the document exists.
        /// </summary>
        internal static string GetRepositoryDocumentDir(string repository_name, string document_id)
        {
            string dir = GetRepositoryDocumentsDir(repository_name);

            string document_dir = string.Format("{0}\\{1}", dir, document_id);

            return document_dir;
        }

        /// <summary>
        /// Returns an empty string when the document folder is missing, because the metadata
        /// directory is empty in that case.
        /// </summary>
        internal static string GetRepositoryDocumentMetadataHashFile(string repository_name, string document_id)
        {
            string result = string.Empty;

            string metadata_dir = GetRepositoryDocumentMetadataDir(repository_name, document_id);

            if (!string.IsNullOrEmpty(metadata_dir))
            {
                result = System.IO.Path.Combine(metadata_dir, HASH_FILENAME);
            }

            return result;
        }
        
        /// <summary>
        /// Returns an empty string for a document whose folder does not exist. Otherwise it returns
        /// the .metadata folder, creating it and marking it Hidden on first use.
        /// </summary>
        internal static string GetRepositoryDocumentMetadataDir(string repository_name, string document_id)
        {
            string result = string.Empty;

            string document_dir = GetRepositoryDocumentDir(repository_name, document_id);

            if (Directory.Exists(document_dir))
            {
                result = System.IO.Path.Combine(document_dir, METADATA_DIRNAME);

                if (!Directory.Exists(result))
                {
                    Directory.CreateDirectory(result);
                    System.IO.DirectoryInfo dir_info = new DirectoryInfo(result);
                    dir_info.Attributes = dir_info.Attributes | FileAttributes.Hidden;
                }
            }

            return result;
        }

        internal static string GetRepositoryDocumentsDir(string repository_name)
        {
            string dir = string.Format("{0}\\{1}", GetRepositoryDir(repository_name), DOCUMENTS_DIRNAME);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return dir;
        }

        /// <summary>
        /// RepositoryFactory looks for &lt;repository&gt;.data in this folder to decide whether a
        /// repository can be opened. The folder is created even when the repository is otherwise
        /// empty.
        /// </summary>
        internal static string GetRepositoryIndexLocalDir(string repository_name)
        {
            string dir_name = string.Format("{0}\\{1}", GetRepositoryDir(repository_name), INDEX_DIRNAME);

            if (!Directory.Exists(dir_name))
            {
                Directory.CreateDirectory(dir_name);
            }
            
            return dir_name;
        }

        internal static string GetRepositoryIndexRemoteDir(string repository_name)
        {
            string remote_DIR = string.Format("{0}\\{1}", GetRepositoryRemoteDir(repository_name), INDEX_DIRNAME);

            return remote_DIR;
        }


        /// <summary>
        /// The log folder sits beside the assembly, and the file name is the current day formatted
        /// as yyyyMMdd, so each day writes to its own file.
        /// </summary>
        internal static string GetRepositoryLogPath()
        {
            string dir = string.Format("{0}\\{1}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), LOG_DIRNAME);

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            string path = string.Format("{0}\\{1}.log",
                                                 dir,
                                                 DateTime.Today.ToString("yyyyMMdd"));

            return path;
        }

        /// <summary>
        /// Writes the element as an indented UTF-8 document with an XML declaration. Disposing the
        /// writer flushes it, and XmlWriter.Create leaves the target stream open by default, which
        /// GetHash(XElement) relies on to read it back. Always returns true; exceptions from
        /// writing propagate.
        /// </summary>
        internal static bool XElementToStream(XElement source, Stream target)
        {
            // open the stream XML
            XmlWriterSettings settings =
            new XmlWriterSettings();
            settings.OmitXmlDeclaration = false;
            settings.Indent = true;
            settings.CheckCharacters = true;
            settings.NewLineHandling = NewLineHandling.Replace;
            settings.ConformanceLevel = ConformanceLevel.Document;
            settings.Encoding = Encoding.UTF8;

            using (XmlWriter writer = XmlWriter.Create(target, settings))
            {
                source.Save(writer);
            }

            return true;
        }

        #region Files, Streams and Hash

        /// <summary>
        /// Copies in 6000-byte chunks until Read returns 0. The last pass writes zero bytes.
        /// Neither stream is rewound, so copying starts at the input's current position.
        /// </summary>
        internal static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[6000];
            int bytesRead = 0;
            do
            {
                bytesRead = input.Read(buffer, 0, buffer.Length);
                output.Write(buffer, 0, bytesRead);
            }
            while (bytesRead != 0);
        }

        /// <summary>
        /// BitConverter yields uppercase hex pairs joined by dashes, for example bytes 0x0A 0xFF
        /// become "0A-FF", which this turns into "0aff". An MD5 result is therefore always 32
        /// lowercase hex characters.
        /// </summary>
        internal static string GetHash(byte[] bytes)
        {
            MD5CryptoServiceProvider md5File = new MD5CryptoServiceProvider();

            byte[] hash = md5File.ComputeHash(bytes);
            string file_hash = BitConverter.ToString(hash);

            return file_hash.ToLower().Replace("-", "");
        }

        internal static string GetHash(Stream stream)
        {
            // Rewinding lets the whole content be hashed wherever the stream was left. A
            // non-seekable stream is hashed from its current position to its end.
            if (stream.CanSeek)
            { 
                stream.Seek(0, SeekOrigin.Begin);
            }

            MD5CryptoServiceProvider md5File = new MD5CryptoServiceProvider();

            byte[] hash = md5File.ComputeHash(stream);
            string file_hash = BitConverter.ToString(hash);

            return file_hash.ToLower().Replace("-", "");
        }

        internal static string GetHash(XElement document)
        {
            string result = string.Empty;

            MemoryStream stream = new MemoryStream();

            XElementToStream(document, stream);

            // Writing leaves the position at the end of the stream, so without this rewind the
            // hash would cover no bytes.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            // The hash covers the serialized text, so two elements give the same hash only when
            // they serialize to the same bytes.
            result = GetHash(stream);
            stream.Close();
            stream.Dispose();

            return result;
        }
        #endregion

        #region For Version Control
        /// <summary>
        /// Reports the version of the assembly holding this implementation, not the version stored
        /// in a repository's database.
        /// </summary>
        internal static Version GetImplementsVersion()
        {
            Assembly implements = Assembly.GetExecutingAssembly();
            AssemblyName im_name = implements.GetName();
            return im_name.Version; 
        }

        #endregion
        #endregion
    }
}
