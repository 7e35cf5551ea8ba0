using System.Data;
using System.Drawing;

namespace Elredor.DTS.CPlus
{
    /// <summary>
    /// Nombres de los procesos de ContaPlus (monopuesto y multipuesto) que vigilan el gestor de ventanas y la importación.
    /// Los nombres originales se han perdido: marcadores.
    /// </summary>
    internal static class CPlusResources
    {
        internal const string NombreProcesoMonousuario = "#NombreProcesoMonousuario";
        internal const string NombreProcesoMultiusuario = "#NombreProcesoMultiusuario";
    }

    /// <summary>
    /// Columna de código de cuenta del plan contable de ContaPlus.
    /// </summary>
    internal static class CORE005
    {
        internal static readonly DataColumn CODIGOColumn = new DataColumn("CODIGO");
    }

    /// <summary>
    /// Hojas XSLT de la exportación e iconos del árbol de empresas (marcadores en blanco).
    /// </summary>
    internal static class StringResources
    {
        // La maquetación de los ficheros de intercambio de ContaPlus se ha perdido: las hojas copian los datos tal cual.
        private const string IdentityXslt =
            "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
            "<xsl:template match=\"@*|node()\"><xsl:copy><xsl:apply-templates select=\"@*|node()\"/></xsl:copy></xsl:template>" +
            "</xsl:stylesheet>";

        internal static string Get_xsLASIENTOS()
        {
            return IdentityXslt;
        }

        internal static string Get_xsLCUENTAS()
        {
            return IdentityXslt;
        }

        internal static Bitmap Collapse()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap Expand()
        {
            return new Bitmap(16, 16);
        }

        internal static Bitmap State()
        {
            return new Bitmap(16, 16);
        }
    }
}
