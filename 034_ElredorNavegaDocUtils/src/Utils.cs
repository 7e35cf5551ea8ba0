using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Elredor.NavegaDoc.Data;

namespace Elredor.NavegaDoc.Utils
{
    public static class Utils
    {
        /// <summary>
        /// Writes the element to the stream, which stays open at the end of the XML.
        /// </summary>
        public static bool XElementToStream(XElement source, Stream target)
        {
            XmlWriter writer = XmlWriter.Create(target);
            source.WriteTo(writer);
            writer.Flush();
            return true;
        }

        public static DataTable XElementToDataTable(XElement source)
        {
            DataTable table = new DataTable(source.Name.LocalName);
            XElementToDataTable(source, table);
            return table;
        }

        /// <summary>
        /// One row per child of the source; its attributes and the elements under it that hold a
        /// value fill the columns of the same name (the first one wins), columns the table lacks
        /// are added as text. An empty value in a typed column is left null.
        /// </summary>
        public static void XElementToDataTable(XElement source, DataTable table)
        {
            foreach (XElement item in source.Elements())
            {
                DataRow row = table.NewRow();
                var values = item.Attributes().Select(a => new { Name = a.Name.LocalName, a.Value })
                    .Concat(item.Descendants().Where(e => !e.HasElements).Select(e => new { Name = e.Name.LocalName, e.Value }));
                foreach (var value in values)
                {
                    if (!table.Columns.Contains(value.Name))
                        table.Columns.Add(value.Name, typeof(string));
                    DataColumn column = table.Columns[value.Name];
                    if (row[column] != DBNull.Value)
                        continue;
                    if (column.DataType == typeof(string))
                        row[column] = value.Value;
                    else if (!String.IsNullOrEmpty(value.Value))
                        row[column] = Convert.ChangeType(value.Value, column.DataType, System.Globalization.CultureInfo.InvariantCulture);
                }
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// The type from the assembly at the path; null when the file or the type is missing.
        /// </summary>
        public static Type GetTypeFromAssembly(string assembly_path, string type_name)
        {
            if (!File.Exists(assembly_path))
                return null;
            return Assembly.LoadFrom(assembly_path).GetType(type_name, false);
        }

        /// <summary>
        /// The contamatica state the filter's box asks for; TODOS when the box names none.
        /// </summary>
        public static DocumentEnums.ContamaticaStatus GetContamaticaStateFromFilter(XElement filter)
        {
            XElement box = FiltersHelper.GetFirstBoxData(filter);
            XAttribute state = box == null ? null : box.Attribute("ESTADO_CONTAMATICA");
            DocumentEnums.ContamaticaStatus result;
            return state != null && Enum.TryParse(state.Value, out result) ? result : DocumentEnums.ContamaticaStatus.TODOS;
        }

        /// <summary>
        /// A folder under the NavegaDoc root as NavegaDoc names it: its path from the root.
        /// Folders elsewhere keep their path.
        /// </summary>
        public static string TransformPhisicalFolderPathToNavegadocFolderPath(string path)
        {
            string root = Constantes.NAVEGADOC_ROOT.TrimEnd('\\');
            if (path != null && path.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return path.Substring(root.Length).Trim('\\');
            return path;
        }

        /// <summary>
        /// The page images, in order, as one PDF with a page per image (each page the size of its
        /// image at 72 dpi, the image kept as JPEG).
        /// </summary>
        public static Stream CombineDocuments(List<Stream> images)
        {
            MemoryStream result = new MemoryStream();
            List<long> offsets = new List<long>();
            Action<string> write = text => { byte[] bytes = Encoding.ASCII.GetBytes(text); result.Write(bytes, 0, bytes.Length); };
            Action<int> begin = number => { offsets.Add(result.Position); write(number + " 0 obj\n"); };

            write("%PDF-1.4\n");
            begin(1);
            write("<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
            begin(2);
            write("<< /Type /Pages /Count " + images.Count + " /Kids [" + String.Join(" ", Enumerable.Range(0, images.Count).Select(i => (3 + i * 3) + " 0 R")) + "] >>\nendobj\n");
            for (int i = 0; i < images.Count; i++)
            {
                int page = 3 + i * 3;
                byte[] jpeg;
                int width, height;
                using (Image image = Image.FromStream(images[i]))
                using (MemoryStream buffer = new MemoryStream())
                {
                    width = image.Width;
                    height = image.Height;
                    using (Bitmap rgb = new Bitmap(image))
                        rgb.Save(buffer, ImageFormat.Jpeg);
                    jpeg = buffer.ToArray();
                }
                string content = String.Format("q {0} 0 0 {1} 0 0 cm /Im Do Q", width, height);

                begin(page);
                write(String.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /XObject << /Im {2} 0 R >> >> /Contents {3} 0 R >>\nendobj\n", width, height, page + 1, page + 2));
                begin(page + 1);
                write(String.Format("<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {2} >>\nstream\n", width, height, jpeg.Length));
                result.Write(jpeg, 0, jpeg.Length);
                write("\nendstream\nendobj\n");
                begin(page + 2);
                write("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream\nendobj\n");
            }
            long xref = result.Position;
            write("xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
                write(offset.ToString("D10") + " 00000 n \n");
            write("trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        /// <summary>
        /// The combined document saved in the destination folder; its path.
        /// </summary>
        public static string CombineDocuments(string destinationPath, List<Stream> images)
        {
            string path = Path.Combine(destinationPath, Guid.NewGuid().ToString() + ".pdf");
            using (Stream combined = CombineDocuments(images))
            using (FileStream file = File.Create(path))
                combined.CopyTo(file);
            return path;
        }

        /// <summary>
        /// AES of the UTF-8 text with a key and IV derived from the password and seed, as base64.
        /// </summary>
        public static string Encrypt(string content, string password, string seed)
        {
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(seed)))
            using (Aes aes = Aes.Create())
            {
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
                byte[] data = Encoding.UTF8.GetBytes(content);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
