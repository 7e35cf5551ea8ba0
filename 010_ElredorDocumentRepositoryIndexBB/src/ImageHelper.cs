/*
 * Serves, writes and removes a document's page images, kept as one file per image id, together
 * with reduced JPEG copies for the Medium and Small qualities. GetDocumentImage resolves the
 * folders and checks that the full file exists. It then returns either that file or a cached copy,
 * which SaveResizedImage writes the first time it is missing; every read comes back as an
 * in-memory stream. SaveImage and DeleteImage change the full file first and then call
 * DeleteCachedImages, so the next reduced request is rebuilt from the current content. Only
 * GetDocumentImage ever reads from the recycle-bin folders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Elredor.DocumentRepository.Interfaces;

namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    /// <summary>
    /// Images of a document are stored as given in its Images folder as &lt;image_id&gt;.img. The
    /// Medium and Small sizes are made on first request and kept in the Images\Cache folder; a
    /// document in the recycle bin is read from there.
    /// </summary>
    internal static class ImageHelper
    {
        /// <summary>
        /// Longest side, in pixels, allowed for a Medium copy; an image already within it keeps its
        /// size.
        /// </summary>
        private static readonly int MEDIUM_SIZE = 1024;
        /// <summary>
        /// Longest side, in pixels, allowed for a Small copy, e.g. a 4000x3000 image becomes
        /// 160x120.
        /// </summary>
        private static readonly int SMALL_SIZE = 160;

        /// <summary>
        /// Returns null when the full image file does not exist; otherwise a MemoryStream at
        /// position 0 that the caller owns.
        /// </summary>
        internal static Stream GetDocumentImage(string repository_name, string document_id, string image_id, ImageQuality image_quality)
        {
            // Starts from the recycle-bin folders, and the live ones replace them below, so a
            // deleted document can still serve its images.
            string images_dir = Common.GetRepositoryDocumentImagesDirInRecycleBinDir(repository_name, document_id);
            string cache_dir = Common.GetRepositoryDocumentImagesCacheInRecycleBinDir(repository_name, document_id);

            // Only a live document's folders are touched, so a deleted one can still be restored.
            if (Directory.Exists(Common.GetRepositoryDocumentDir(repository_name, document_id)))
            {
                images_dir = Common.GetRepositoryDocumentImagesDir(repository_name, document_id);
                cache_dir = Common.GetRepositoryDocumentImagesCache(repository_name, document_id);
            }

            string image_path = GetImagePath(images_dir, image_id);

            // A missing image gives null rather than an exception, whatever quality was asked for.
            if (!File.Exists(image_path))
            {
                return null;
            }

            if (image_quality != ImageQuality.Full)
            {
                // The quality name goes before the extension, e.g. image "p1" at Medium is cached
                // as "p1.Medium." plus the extension.
                string cache_path = String.Format("{0}\\{1}.{2}.{3}", cache_dir, image_id, image_quality, Common.IMG_EXTENSION);

                // An existing cached copy is reused without being compared to the full image,
                // which SaveImage and DeleteImage allow for by clearing it; when resizing fails,
                // image_path stays on the full file.
                if (File.Exists(cache_path) || SaveResizedImage(image_path, cache_path, image_quality == ImageQuality.Medium ? MEDIUM_SIZE : SMALL_SIZE))
                {
                    image_path = cache_path;
                }
            }

            // The whole file is read into memory, so no file handle stays open while the caller
            // uses the stream.
            MemoryStream stream = new MemoryStream(File.ReadAllBytes(image_path));

            return stream;
        }

        /// <summary>
        /// Scales the image to fit in a square of the given side, never enlarging it. An image that
        /// cannot be decoded is not cached, so the full image is served instead.
        /// </summary>
        private static bool SaveResizedImage(string image_path, string cache_path, int size)
        {
            try
            {
                // The image is decoded from an in-memory copy, so the file itself is already
                // closed; the source stream must outlive the Image, hence the nested usings.
                using (MemoryStream source = new MemoryStream(File.ReadAllBytes(image_path)))
                using (Image image = Image.FromStream(source))
                {
                    // The scale fits both sides and is capped at 1: 4000x3000 at 1024 gives
                    // min(0.256, 0.341) = 0.256, i.e. 1024x768, while 100x50 at 160 keeps scale 1.
                    double scale = Math.Min(1.0, Math.Min((double)size / image.Width, (double)size / image.Height));
                    // Truncation can reach 0 on very thin images (10000x10 at 160 gives 0.16), so
                    // each side is held to at least 1 pixel.
                    int width = Math.Max(1, (int)(image.Width * scale));
                    int height = Math.Max(1, (int)(image.Height * scale));

                    using (Bitmap resized = new Bitmap(width, height))
                    {
                        using (Graphics graphics = Graphics.FromImage(resized))
                        {
                            // JPEG has no alpha channel, so painting white first makes transparent
                            // parts of the source come out white.
                            graphics.Clear(Color.White);
                            graphics.DrawImage(image, 0, 0, width, height);
                        }

                        // FileMode.Create replaces any earlier file of the same name.
                        using (FileStream target = new FileStream(cache_path, FileMode.Create, FileAccess.Write))
                        {
                            resized.Save(target, ImageFormat.Jpeg);
                        }
                    }
                }

                return true;
            }
            catch
            {
                // Any failure, including a cache folder that cannot be written, gives false, and
                // GetDocumentImage then serves the full image.
                return false;
            }
        }

        /// <summary>
        /// Image ids are the file names without extension; GetFiles searches only the top folder,
        /// so copies in the Cache subfolder are not listed.
        /// </summary>
        internal static List<string> GetDocumentImagesList(string repository_name, string document_id)
        {
            string images_dir = Common.GetRepositoryDocumentImagesDir(repository_name, document_id);

            return Directory.GetFiles(images_dir, "*." + Common.IMG_EXTENSION).Select(path => Path.GetFileNameWithoutExtension(path)).ToList();
        }

        internal static bool ExistsImage(string repository_name, DocumentHelper document, string image_id)
        {
            // Looks only in the live images folder, so an image of a document in the recycle bin
            // counts as absent.
            return File.Exists(GetImagePath(Common.GetRepositoryDocumentImagesDir(repository_name, document.GetId()), image_id));
        }

        /// <summary>
        /// Writes the image and drops its cached sizes, which belonged to the previous content.
        /// </summary>
        internal static bool SaveImage(string repository_name, DocumentHelper document, string image_id, byte[] image_data)
        {
            string document_id = document.GetId();

            // WriteAllBytes replaces an existing image; a failed write throws, because the method
            // itself only ever returns true.
            File.WriteAllBytes(GetImagePath(Common.GetRepositoryDocumentImagesDir(repository_name, document_id), image_id), image_data);
            DeleteCachedImages(repository_name, document_id, image_id);

            return true;
        }

        internal static string GetImageHash(string repository_name, string document_id, string image_id)
        {
            string image_path = GetImagePath(Common.GetRepositoryDocumentImagesDir(repository_name, document_id), image_id);

            // FileShare.ReadWrite lets the hash be read while another handle has the file open for
            // writing.
            using (FileStream stream = new FileStream(image_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Common.GetHash(stream);
            }
        }

        internal static bool DeleteImage(string repository_name, DocumentHelper document, string image_id)
        {
            string document_id = document.GetId();
            string image_path = GetImagePath(Common.GetRepositoryDocumentImagesDir(repository_name, document_id), image_id);

            if (File.Exists(image_path))
            {
                File.Delete(image_path);
            }
            // Cached sizes are removed even when the full image was already gone.
            DeleteCachedImages(repository_name, document_id, image_id);

            return true;
        }

        private static void DeleteCachedImages(string repository_name, string document_id, string image_id)
        {
            string cache_dir = Common.GetRepositoryDocumentImagesCache(repository_name, document_id);

            // The pattern "<image_id>.*" matches the cached names built in GetDocumentImage, such
            // as the "p1.Medium." and "p1.Small." copies.
            foreach (string cached in Directory.GetFiles(cache_dir, String.Format("{0}.*", image_id)))
            {
                File.Delete(cached);
            }
        }

        private static string GetImagePath(string images_dir, string image_id)
        {
            // Cached names in GetDocumentImage are built with the same backslash join.
            return String.Format("{0}\\{1}.{2}", images_dir, image_id, Common.IMG_EXTENSION);
        }
    }
}
