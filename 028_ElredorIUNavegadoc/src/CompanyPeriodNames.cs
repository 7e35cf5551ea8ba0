using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.IUNavegadoc
{
    // Nombres con que CompanyPeriodControl lee el DataSet de CompanyPeriodBR.GetCompanyPeriod()
    // (tablas de empresas y ejercicios) y el XML de contadores.

    internal static class Tablenames
    {
        public const string COMPANY = CompanyPeriodBR.COMPANY_TABLE;
        public const string PERIOD = CompanyPeriodBR.PERIOD_TABLE;
    }

    internal static class MEntity
    {
        /// <summary>Identificador numérico de la empresa.</summary>
        public const string ID = CompanyPeriodBR.COMPANY_BD_COL_ID;
    }

    internal static class NaveDocNames
    {
        /// <summary>Clave de los contadores de la empresa y del ejercicio (su GUID).</summary>
        public const string COMPANY_ID = "GUID";
        public const string COMPANY_PERIOD_ID = "GUID";
        public const string COMPANY_NAME_FIELD = "NAME";
        public const string COMPANY_PERIOD_NAME_FIELD = "NAME";
        public const string COMPANY_PERIOD_CODE_FIELD = "YEAR";
    }

    internal static class NaveDocFormats
    {
        /// <summary>Nombre del ejercicio y su código.</summary>
        public const string F_NODE_PERIOD_ADF = "{0} {1}";
        /// <summary>Empresa y ejercicio en la ayuda emergente.</summary>
        public const string F_NODE_PERIOD_DIVISION_ADF = "{0} - {1}";
    }

    internal static class NaveDocQueries
    {
        /// <summary>Ejercicios de una empresa (su identificador numérico).</summary>
        public const string F_FILTER_PERIODS_FIGURES_BY_COMPANY_ADF = CompanyPeriodBR.COMPANY_BD_COL_ID + " = {0}";
    }

    internal static class XML
    {
        public const string X_COMPANYPERIODSELECTION = "CompanyPeriodSelection";
        public const string X_MANUAL_COMPANYS = "Manual";
        public const string X_AUTOMAT_COMPANYS = "Automatic";
        public const string X_CREATEDBY = "CreatedBy";
        public const string F_COUNTER_COMPANY_BY_ID = "descendant-or-self::Company[@GUID='{0}']";
        public const string F_COUNTER_PERIOD_BY_ID = "descendant-or-self::Period[@GUID='{0}']";
    }

    internal static class StylesNames
    {
        public const string STYLE_NODE_0 = "Node0";
        public const string STYLE_NODE_0_SELECTED = "Node0Selected";
        public const string STYLE_NODE_1 = "Node1";
        public const string STYLE_NODE_1_SELECTED = "Node1Selected";
    }
}
