using System.Drawing;
using System.IO;
using System.Reflection;

namespace Elredor.Import_Export.Properties
{
    /// <summary>
    /// Resources of the assembly: the request template and schema of the accounting link
    /// (ContabilizadorQDocs), read from the embedded files beside this class, and the state icons of
    /// CompanyTree (blank placeholders).
    /// </summary>
    internal static class Resources
    {
        internal static string ContabilizadorXSD
        {
            get { return ReadText("ContabilizadorXSD.xsd"); }
        }

        internal static string ContabilizadorEmptyXML
        {
            get { return ReadText("ContabilizadorEmptyXML.xml"); }
        }

        internal static Bitmap EstadoActivo_inactivo_16
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap Semaforo_Verde_16
        {
            get { return new Bitmap(16, 16); }
        }

        internal static Bitmap Semaforo_Amarillo_16
        {
            get { return new Bitmap(16, 16); }
        }

        private static string ReadText(string name)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Elredor.Import_Export.Properties." + name))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
