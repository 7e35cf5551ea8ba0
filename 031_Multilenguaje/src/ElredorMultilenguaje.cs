using System.Globalization;

namespace Elredor.Multilenguaje
{
    /// <summary>
    /// Inside Elredor.* namespaces "Multilenguaje.Multilenguaje" names this class; it hands every
    /// call on to the one global Multilenguaje, so the table and the culture are not split.
    /// </summary>
    public static class Multilenguaje
    {
        public static CultureInfo culture
        {
            get { return global::Multilenguaje.Multilenguaje.culture; }
            set { global::Multilenguaje.Multilenguaje.culture = value; }
        }

        public static string GetString(string texto)
        {
            return global::Multilenguaje.Multilenguaje.GetString(texto);
        }
    }

    /// <summary>
    /// Numbered keys of the lost string table (026 SemanticInvoiceEditor); each is a placeholder
    /// made of its id.
    /// </summary>
    public static class Key
    {
        public const string _425385 = "#425385";
        public const string _425391 = "#425391";
        public const string _425414 = "#425414";
        public const string _425463 = "#425463";
    }
}
