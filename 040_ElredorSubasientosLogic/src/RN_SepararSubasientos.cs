/*
 * Splits the accounting rows (apuntes) of a DataTable into SubAsiento groups held in a
 * ListaSubAsientos. GenerarSubasientosInicio drives the process. For each asiento number, the
 * Filtro* methods use DataTable.Select filters built by ConstruirFiltros to record candidate
 * groupings in apuntesSeparacion. A candidate becomes a subasiento when its obligatory rows are
 * present and its rows balance, when it is paired as compra/venta or pago/cobro, or when a
 * zero-sum combinatorial search matches it; rows left over go into catch-all groups. Subasientos
 * holding too many documents are regrouped at the end. The static column names must be set, and
 * ConstruirFiltros run, before generation; each subasiento created marks its apuntes as taken so
 * that later steps skip them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;

namespace Elredor.SubasientosLogic
{
    /// <summary>
    /// Holds the state of one split. subasientos, apuntesSeparacion and the start/end asiento
    /// numbers build up across calls to GenerarSubasientosInicio, and nothing here clears them, so
    /// a second call on the same instance builds on the results of the first.
    /// </summary>
    public class RN_SepararSubasientos
    {
        /// <summary>
        /// Only the result container is created here. The static filter strings stay empty until
        /// ConstruirFiltros runs.
        /// </summary>
        public RN_SepararSubasientos()
        {
            subasientos = new ListaSubAsientos();
        }
        public enum TipoAnalisisDocumentos { solo_facturas, todo }
        /// <summary>
        /// Overwritten at the start of every GenerarSubasientosInicio call and read by every later
        /// step of that call, so changing it in between changes which families run.
        /// </summary>
        public TipoAnalisisDocumentos tipoAnalisisDocs;
        /// <summary>
        /// The collection that GenerarSubasientosInicio fills and returns. It is the same object on
        /// every call.
        /// </summary>
        private ListaSubAsientos subasientos;

        /// <summary>
        /// Master list of candidate entries for every asiento processed. The first pass of
        /// GenerarSubasientosInicio fills it, and MarcarApunteEnSubasiento flags entries as
        /// subasientos claim their rows.
        /// </summary>
        private List<tipoApunteSeparacion> apuntesSeparacion = new List<tipoApunteSeparacion>();
        /// <summary>
        /// Groups for the combinatorial search of the current asiento. AjustarCombinatoria replaces
        /// this list for each asiento.
        /// </summary>
        private List<tipoCombinatoria> combinatorias = new List<tipoCombinatoria>();
        /// <summary>
        /// Number of the first asiento that passes ComprobarAsientoInicial, and (in the next field)
        /// of the first that passes ComprobarAsientoFinal. Both keep their looked-up starting value
        /// until such an asiento is found. AnnadirApunteAgrupado compares row numbers with them.
        /// </summary>
        private string numeroAsientoInicioPagoCobro = StringLookup.j(-1560407541);
        private string numeroAsientoFinPagoCobro = StringLookup.j(-1560407541);
        /// <summary>
        /// Shared inputs for the List predicates CoincideNumeroAsiento, CoincideIdApunte and
        /// CoincideIdSubasiento. Each search sets the field it needs immediately before calling
        /// FindAll or FindIndex.
        /// </summary>
        private string valorBusqueda;
        private int idSubasientoBusqueda;

        #region variablesPublicasPropiedades

        /// <summary>
        /// Column names of the apuntes table. They are static, so every instance shares them.
        /// ConstruirFiltros embeds them in the filters and every row access reads them, so they
        /// must be set before either happens.
        /// </summary>
        public static string NOMBRE_CAMPO_IDAPUNTE = string.Empty;
        public static string NOMBRE_CAMPO_NUMERO_ASIENTO = string.Empty;
        public static string NOMBRE_CAMPO_DEBE = string.Empty;
        public static string NOMBRE_CAMPO_HABER = string.Empty;
        public static string NOMBRE_CAMPO_CODIGO_SUBCTA = string.Empty;

        /// <summary>
        /// These instance properties read and write the static names. Setting one through any
        /// instance changes it for all instances.
        /// </summary>
        public string setNombreCampoNumAsiento
        {
            get { return NOMBRE_CAMPO_NUMERO_ASIENTO; }
            set { NOMBRE_CAMPO_NUMERO_ASIENTO = value; }
        }

        public string setNombreCampoIdApunte
        {
            get { return NOMBRE_CAMPO_IDAPUNTE; }
            set { NOMBRE_CAMPO_IDAPUNTE = value; }
        }

        public string setNombreCampoDebe
        {
            get { return NOMBRE_CAMPO_DEBE; }
            set { NOMBRE_CAMPO_DEBE = value; }
        }

        public string setNombreCampoHaber
        {
            get { return NOMBRE_CAMPO_HABER; }
            set { NOMBRE_CAMPO_HABER = value; }
        }

        public string setNombreCampoCodigoSubcta
        {
            get { return NOMBRE_CAMPO_CODIGO_SUBCTA; }
            set { NOMBRE_CAMPO_CODIGO_SUBCTA = value; }
        }

        #endregion

        #region Tipos Públicos Grupos

        /// <summary>
        /// One candidate placement of a table row in a candidate subasiento. The same idApunte can
        /// occur in several entries, once for each candidate it matched. Because this is a struct,
        /// foreach and FindAll hand out copies, and any change must be written back into the list
        /// by index.
        /// </summary>
        public struct tipoApunteSeparacion
        {
            public int idApunte;
            public string numeroAsiento;
            /// <summary>
            /// Candidate id taken from CrearFiltroConsulta's counter. Entries sharing it form one
            /// candidate and are stored next to each other in apuntesSeparacion.
            /// </summary>
            public int idSubasiento;
            public string tipoSubasiento;
            /// <summary>
            /// Role flags copied from the tipoConsulta that matched the row. Together with STap
            /// they form the key that AjustarCombinatoria groups by.
            /// </summary>
            public bool esLocalizador;
            public bool esPrincipal;
            public bool esOtros;
            public tipoSTap STap;
            /// <summary>
            /// SI and FU count toward numeroTotalObligatorios; NO does not.
            /// </summary>
            public tipoObligatorio tipoObligatorio;
            public string codSubcta;
            /// <summary>
            /// Debe minus haber of the row: positive for a net debit, negative for a net credit.
            /// </summary>
            public decimal debemenoshaber;
            /// <summary>
            /// Threshold given by the Filtro* method. The same value is stored in every entry of a
            /// candidate, and TieneObligatoriosCompletos reads it from the first entry.
            /// </summary>
            public int numeroTotalObligatorios;
            /// <summary>
            /// Set to true by MarcarApunteEnSubasiento when a subasiento claims the row. Steps that
            /// work only on free entries then skip it.
            /// </summary>
            public bool apunteYaEnAlgunSubasiento;
        }

        /// <summary>
        /// One group of free apuntes in the combinatorial search. posicionEltoDeListaACombinar is
        /// this group's digit in the odometer that BuscarCombinacion and SiguienteCombinacion
        /// advance through listaCombinaciones.
        /// </summary>
        public struct tipoCombinatoria
        {
            public bool esObligatorio;
            public int posicionEltoDeListaACombinar;
            public List<tipoApunteSeparacion> apuntesSeparacion;
            /// <summary>
            /// Every candidate subset of apuntesSeparacion, as produced by CalcularCombinaciones.
            /// It is recomputed whenever an apunte is added to the group.
            /// </summary>
            public List<tipoSumaImporte> listaCombinaciones;
            public bool esLocalizador;
            public bool esPrincipal;
            public bool esOtros;
            public tipoSTap sTap;
        }

        /// <summary>
        /// One candidate subset: its ids joined with a separator, and the sum of their debe minus
        /// haber.
        /// </summary>
        public struct tipoSumaImporte
        {
            public string eltosCombinados;
            public Decimal debemenoshaberEltosCombinados;
        }

        /// <summary>
        /// A filter together with the role flags, step, obligation and type that
        /// CrearFiltroConsulta gives every row it matches.
        /// </summary>
        public struct tipoConsulta
        {
            public string filtro;
            public tipoSTap sTap;
            public tipoObligatorio tObligatorio;
            public bool esLocalizador;
            public bool esPrincipal;
            public bool esOtros;
            public string tipoSubasiento;
        }

        /// <summary>
        /// FU counts as obligatory, just like SI, in ContarObligatorios and
        /// CrearCombinatoriaParaApunte.
        /// </summary>
        public enum tipoObligatorio { SI, NO, FU }
        /// <summary>
        /// The step is part of the combinatoria grouping key, so otros consultas with the same step
        /// end up in one group.
        /// </summary>
        public enum tipoSTap { Step01, Step02, Step03, Step04, Step05, Step06 }

        [Category("Counteam")]
        [DefaultValue(0)]
        public enum TiposSubcuentasEspeciales
        {
            ImpuestoSoportado,
            ImpuestoRepercutido,
            RetencionesPracticadas,
            RetencionesACuenta,
            VISA,
            GatosBancarios
        }

        /// <summary>
        /// The explicit values fix each member's integer, so stored numbers keep their meaning if
        /// members are added or reordered.
        /// </summary>
        [Category("Counteam")]
        [DefaultValue(0)]
        public enum TipoTraspaso
        {
            Deudores = 0,
            Acreedores = 1,
            Mov_Financiero = 2,
            Otros = 3
        }

        [Category("Counteam")]
        [DefaultValue(0)]
        public enum TipoFactura
        {
            Emitida = 0,
            Recibida = 1,
            Otros = 2
        }

        #endregion

        /// <summary>
        /// Filter strings for DataTable.Select, one set per document family (localizador,
        /// principal, otros). They are static, start empty and are filled only by ConstruirFiltros,
        /// so every instance sees the set built most recently.
        /// </summary>
        public static string _filtroApuntesRetencion = "";
        public static string _filtroLocalizadorFacturaEstandarRecapitulativaRecibida = "";
        public static string _filtroPrincipalFacturaEstandarRecapitulativaRecibida = "";
        public static string _filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_1 = "";
        public static string _filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_2 = "";
        public static string _filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_3 = "";
        public static string _filtroLocalizadorFacturaEstandarRecapitulativaEmitida = "";
        public static string _filtroPrincipalFacturaEstandarRecapitulativaEmitida = "";
        public static string _filtroOtrosFacturaEstandarRecapitulativaEmitida_1 = "";
        public static string _filtroOtrosFacturaEstandarRecapitulativaEmitida_2 = "";
        public static string _filtroOtrosFacturaEstandarRecapitulativaEmitida_3 = "";
        public static string _filtroLocalizadorFacturaRectificativaRecibida = "";
        public static string _filtroPrincipalFacturaRectificativaRecibida = "";
        public static string _filtroOtrosFacturaRectificativaRecibida_1 = "";
        public static string _filtroOtrosFacturaRectificativaRecibida_2 = "";
        public static string _filtroOtrosFacturaRectificativaRecibida_3 = "";
        public static string _filtroLocalizadorFacturaRectificativaEmitida = "";
        public static string _filtroPrincipalFacturaRectificativaEmitida = "";
        public static string _filtroOtrosFacturaRectificativaEmitida_1 = "";
        public static string _filtroOtrosFacturaRectificativaEmitida_2 = "";
        public static string _filtroOtrosFacturaRectificativaEmitida_3 = "";
        /***Pago/Cobro***/
        public static string _filtroLocalizadorPagoCobroPositivo = "";
        public static string _filtroPrincipalPagoCobroPositivo = "";
        public static string _filtroOtrosPagoCobroPositivo = "";
        public static string _filtroLocalizadorPagoCobroNegativo = "";
        public static string _filtroPrincipalPagoCobroNegativo = "";
        public static string _filtroOtrosPagoCobroNegativo = "";
        /***Movimiento Financiero***/
        public static string _filtroLocalizadorMovFinancieroPositivo = "";
        public static string _filtroPincipalMovFinancieroPositivo = "";
        public static string _filtroOtrosMovFinancieroPositivo_1 = "";
        public static string _filtroOtrosMovFinancieroPositivo_2 = "";
        public static string _filtroLocalizadorMovFinancieroNegativo = "";
        public static string _filtroPincipalMovFinancieroNegativo = "";
        public static string _filtroOtrosMovFinancieroNegativo_1 = "";
        public static string _filtroOtrosMovFinancieroNegativo_2 = "";
        /***Abono***/
        public static string _filtroLocalizadorAbono = "";
        public static string _filtroPrincipalAbono = "";
        public static string _filtroOtrosAbono_1 = "";
        public static string _filtroOtrosAbono_2 = "";
        public static string _filtroOtrosAbono_3 = "";
        /***Amort. Prestamo***/
        public static string _filtroLocalizadorAmortPrestamo = "";
        public static string _filtroPrincipalAmortPrestamo = "";
        public static string _filtroOtrosAmortPrestamo_1 = "";
        public static string _filtroOtrosAmortPrestamo_2 = "";
        public static string _filtroOtrosAmortPrestamo_3 = "";
        /***Leasing***/
        public static string _filtroLocalizadorLeasing = "";
        public static string _filtroPrincipalLeasing = "";
        public static string _filtroOtrosLeasing_1 = "";
        public static string _filtroOtrosLeasing_2 = "";
        public static string _filtroOtrosLeasing_3 = "";
        /***Venta Contrato***/
        public static string _filtroLocalizadorVentaContrato = "";
        public static string _filtroPrincipalVentaContrato = "";
        public static string _filtroOtrosVentaContrato_1 = "";
        public static string _filtroOtrosVentaContrato_2 = "";
        public static string _filtroOtrosVentaContrato_3 = "";
        /***Recibo Prestamo Normal***/
        public static string _filtroLocalizadorReciboPrestNormal = "";
        public static string _filtroPrincipalReciboPrestNormal = "";
        public static string _filtroOtrosReciboPrestNormal_1 = "";
        public static string _filtroOtrosReciboPrestNormal_2 = "";
        public static string _filtroOtrosReciboPrestNormal_3 = "";
        public static string _filtroOtrosReciboPrestNormal_4 = "";
        /***Recibo Leasing***/
        public static string _filtroLocalizadorReciboLeasing = "";
        public static string _filtroPrincipalReciboLeasing = "";
        public static string _filtroOtrosReciboLeasing_1 = "";
        public static string _filtroOtrosReciboLeasing_2 = "";
        public static string _filtroOtrosReciboLeasing_3 = "";
        public static string _filtroOtrosReciboLeasing_4 = "";
        /***Operaciones Financieras***/
        /***Compra Producto Financiero***/
        public static string _filtroLocalizadorCompraProdFinan = "";
        public static string _filtroPrincipalCompraProdFinan = "";
        public static string _filtroOtrosCompraProdFinan_1 = "";
        public static string _filtroOtrosCompraProdFinan_2 = "";
        /***Venta Producto Financiero***/
        public static string _filtroLocalizadorVentaProdFinan = "";
        public static string _filtroPrincipalVentaProdFinan = "";
        public static string _filtroOtrosVentaProdFinan_1 = "";
        public static string _filtroOtrosVentaProdFinan_2 = "";
        public static string _filtroOtrosVentaProdFinan_3 = "";
        public static string _filtroOtrosVentaProdFinan_4 = "";
        public static string _filtroOtrosVentaProdFinan_5 = "";
        /***Nóminas***/
        public static string _filtroLocalizadorNominas = "";
        public static string _filtroPrincipalNominas = "";
        public static string _filtroOtrosNominas_1 = "";
        public static string _filtroOtrosNominas_2 = "";
        public static string _filtroOtrosNominas_3 = "";
        public static string _filtroOtrosNominas_4 = "";
        public static string _filtroOtrosNominas_5 = "";
        /***Liquidación Trimestral IVA***/
        public static string _filtroLocalizadorIVA = "";
        public static string _filtroPrincipalIVA = "";
        public static string _filtroOtrosIVA_1 = "";
        public static string _filtroOtrosIVA_2 = "";
        public static string _filtroOtrosIVA_3 = "";
        public static string _filtroOtrosIVA_4 = "";
        /***Liquidación Mensual SS***/
        public static string _filtroLocalizadorSS = "";
        public static string _filtroPrincipalSS = "";
        /***Ejercicio Pérdidas***/
        public static string _filtroLocalizadorEjercicioPerdidas = "";
        public static string _filtroPrincipalEjercicioPerdidas = "";
        public static string _filtroOtrosEjercicioPerdidas_1 = "";
        public static string _filtroOtrosEjercicioPerdidas_2 = "";
        /***Ejercicio Ganancias***/
        public static string _filtroLocalizadorEjercicioGanancias = "";
        public static string _filtroPrincipalEjercicioGanancias = "";
        public static string _filtroOtrosEjercicioGanancias_1 = "";
        public static string _filtroOtrosEjercicioGanancias_2 = "";
        public static string _filtroOtrosEjercicioGanancias_3 = "";
        /***Liquidación Trimestral IRPF Profesional***/
        public static string _filtroLocalizadorIRPF = "";
        public static string _filtroPrincipalIRPF = "";
        /***Efectos Emitidos***/
        public static string _filtroLocalizadorEfectosEmitidos = "";
        public static string _filtroPrincipalEfectosEmitidos = "";
        /***Efectos Recibidos***/
        public static string _filtroLocalizadorEfectosRecibidos = "";
        public static string _filtroPrincipalEfectosRecibidos = "";
        /***Cobro Efectos Desc***/
        public static string _filtroLocalizadorCobroEfectosDesc = "";
        public static string _filtroPrincipalCobroEfectosDesc = "";
        public static string _filtroOtrosCobroEfectosDesc_1 = "";
        public static string _filtroOtrosCobroEfectosDesc_2 = "";
        public static string _filtroOtrosCobroEfectosDesc_3 = "";
        /***Vencimiento Efectos Desc***/
        public static string _filtroLocalizadorVencimientoEfectosDesc = "";
        public static string _filtroPrincipalVencimientoEfectosDesc = "";
        public static string _filtroOtrosVencimientoEfectosDesc_1 = "";
        public static string _filtroOtrosVencimientoEfectosDesc_2 = "";
        public static string _filtroOtrosVencimientoEfectosDesc_3 = "";
        public static string _filtroOtrosVencimientoEfectosDesc_4 = "";
        /***Pago Intermedio***/
        public static string _filtroLocalizadorPagoIntermedio = "";
        public static string _filtroPrincipalPagoIntermedio = "";

        public static string _filtroLocalizadorPagoIntermedio_TraspasoTerceros = "";
        public static string _filtroPrincipalPagoIntermedio_TraspasoTerceros = "";

        /// <summary>
        /// Builds every filter by interleaving looked-up fragments with the NOMBRE_CAMPO_* column
        /// names. It must therefore run after those names are set, and again whenever they change.
        /// A principal filter set to string.Empty marks a family whose localizador also serves as
        /// principal.
        /// </summary>
        public void ConstruirFiltros()
        {
            /***Factura Estandar o Resumen Recapitulativo de Facturas -- Recibidas***/
            _filtroLocalizadorFacturaEstandarRecapitulativaRecibida = StringLookup.j(-1560407549) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407530) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407448) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407163) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalFacturaEstandarRecapitulativaRecibida = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407061) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407271) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407246);
            _filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407232) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);
            _filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407175) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407232) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406882);
            _filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406867) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406857);

            /***Factura Estandar o Resumen Recapitulativo de Facturas -- Emitidas***/
            _filtroLocalizadorFacturaEstandarRecapitulativaEmitida = StringLookup.j(-1560406844) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406806) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407026) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406990) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406929) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalFacturaEstandarRecapitulativaEmitida = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406594) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406548) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406777) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406750) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407246);
            _filtroOtrosFacturaEstandarRecapitulativaEmitida_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406719) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroOtrosFacturaEstandarRecapitulativaEmitida_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406677) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosFacturaEstandarRecapitulativaEmitida_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407175) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407232) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);

            /***Factura Rectificativa -- Recibida***/
            _filtroLocalizadorFacturaRectificativaRecibida = StringLookup.j(-1560406386) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406382) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalFacturaRectificativaRecibida = StringLookup.j(-1560406386) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407061) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406306) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406777) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406519) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406508);
            _filtroOtrosFacturaRectificativaRecibida_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406867) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroOtrosFacturaRectificativaRecibida_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407232) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406882);
            _filtroOtrosFacturaRectificativaRecibida_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407175) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407232) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);

            /***Factura Rectificativa -- Emitida***/
            _filtroLocalizadorFacturaRectificativaEmitida = StringLookup.j(-1560407549) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406806) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406494) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406419) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalFacturaRectificativaEmitida = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406114) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406548) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406067) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406750) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406040);
            _filtroOtrosFacturaRectificativaEmitida_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406719) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosFacturaRectificativaEmitida_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406677) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroOtrosFacturaRectificativaEmitida_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407175) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560407232) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);

            /***Pago/Cobro Positivo/Negativo***/
            _filtroLocalizadorPagoCobroPositivo = StringLookup.j(-1560406030) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406266) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            // The positive and negative pago/cobro principal filters are assembled from the same
            // pieces except the final fragment. The same holds for the two otros filters below.
            _filtroPrincipalPagoCobroPositivo = StringLookup.j(-1560406237) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406218) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406146) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409893) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroOtrosPagoCobroPositivo = StringLookup.j(-1560409865) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410085) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560410052);
            _filtroLocalizadorPagoCobroNegativo = StringLookup.j(-1560406386) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410035) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalPagoCobroNegativo = StringLookup.j(-1560406237) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406218) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560406146) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409893) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosPagoCobroNegativo = StringLookup.j(-1560409865) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410085) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560410028);

            /***Mov. Financiero Positivo/Negativo***/
            _filtroLocalizadorMovFinancieroPositivo = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410035) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            // Mov. financiero has no principal filter. AnnadirApuntesPrincipales skips empty
            // filters, and FiltroMovimiento_Financiero_* flags its localizador consulta as
            // principal instead; every other principal set to string.Empty below works the same
            // way.
            _filtroPincipalMovFinancieroPositivo = string.Empty;
            _filtroOtrosMovFinancieroPositivo_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410035) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroOtrosMovFinancieroPositivo_2 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410011) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            // The negative localizador uses the same pieces as the positive first otros filter,
            // and the positive localizador uses the same pieces as the negative first otros
            // filter. Both second otros filters are identical.
            _filtroLocalizadorMovFinancieroNegativo = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410035) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroPincipalMovFinancieroNegativo = string.Empty;
            _filtroOtrosMovFinancieroNegativo_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410035) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosMovFinancieroNegativo_2 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410011) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Abono***/
            _filtroLocalizadorAbono = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409722) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409641) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409850) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409782) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroPrincipalAbono = string.Empty;
            _filtroOtrosAbono_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410035) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroOtrosAbono_2 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410011) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosAbono_3 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409746) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Amort. Prestamo***/
            _filtroLocalizadorAmortPrestamo = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409462) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409641) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409850) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409782) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroPrincipalAmortPrestamo = string.Empty;
            _filtroOtrosAmortPrestamo_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409391) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560409347);
            _filtroOtrosAmortPrestamo_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosAmortPrestamo_3 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409746) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Leasing***/
            _filtroLocalizadorLeasing = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409558) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroPrincipalLeasing = string.Empty;
            _filtroOtrosLeasing_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409512) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560409477);
            _filtroOtrosLeasing_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosLeasing_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409482) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Venta Contrato***/
            _filtroLocalizadorVentaContrato = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409558) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroPrincipalVentaContrato = string.Empty;
            _filtroOtrosVentaContrato_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409512) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560409347);
            _filtroOtrosVentaContrato_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosVentaContrato_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409482) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Recibo Prestamo Normal***/
            _filtroLocalizadorReciboPrestNormal = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409462) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409641) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409850) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409782) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroPrincipalReciboPrestNormal = string.Empty;
            // These two otros filters are built around the subcuenta column name alone; the debe
            // and haber names are not inserted.
            _filtroOtrosReciboPrestNormal_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409198);
            _filtroOtrosReciboPrestNormal_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409155);
            _filtroOtrosReciboPrestNormal_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosReciboPrestNormal_4 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409746) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);

            /***Recibo Leasing***/
            _filtroLocalizadorReciboLeasing = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409558) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroPrincipalReciboLeasing = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409147) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);
            _filtroOtrosReciboLeasing_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409119) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406882);
            _filtroOtrosReciboLeasing_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409332) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406882);
            _filtroOtrosReciboLeasing_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosReciboLeasing_4 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409482) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);

            /***Compra Producto Financiero***/
            _filtroLocalizadorCompraProdFinan = StringLookup.j(-1560406386) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409301) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409251) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalCompraProdFinan = string.Empty;
            _filtroOtrosCompraProdFinan_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409391) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);
            _filtroOtrosCompraProdFinan_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Venta Producto Financiero***/
            _filtroLocalizadorVentaProdFinan = StringLookup.j(-1560406386) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409301) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409251) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalVentaProdFinan = string.Empty;
            _filtroOtrosVentaProdFinan_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409391) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406882);
            _filtroOtrosVentaProdFinan_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408948) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407190);
            _filtroOtrosVentaProdFinan_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408927) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosVentaProdFinan_4 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosVentaProdFinan_5 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408871) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);

            /***Nóminas***/
            _filtroLocalizadorNominas = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408859) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalNominas = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409088) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407246);
            _filtroOtrosNominas_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409041) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407246);
            _filtroOtrosNominas_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409011) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroOtrosNominas_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408983) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroOtrosNominas_4 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408971) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosNominas_5 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408687) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Liquidación Trimestral IVA***/
            _filtroLocalizadorIVA = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408643) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406777) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408613);
            _filtroPrincipalIVA = string.Empty;
            _filtroOtrosIVA_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408603) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosIVA_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408831) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);
            _filtroOtrosIVA_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408787) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408761) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);
            _filtroOtrosIVA_4 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408734) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);

            /***Liquidación Mensual SS***/
            _filtroLocalizadorSS = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408447) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalSS = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408404) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);

            /***Ejercicio Pérdidas***/
            _filtroLocalizadorEjercicioPerdidas = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408373) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalEjercicioPerdidas = string.Empty;
            _filtroOtrosEjercicioPerdidas_1 = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408362) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408564) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosEjercicioPerdidas_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408534) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408511) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408453) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);

            /***Ejercicio Ganancias***/
            _filtroLocalizadorEjercicioGanancias = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408373) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalEjercicioGanancias = string.Empty;
            _filtroOtrosEjercicioGanancias_1 = StringLookup.j(-1560406612) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408173) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroOtrosEjercicioGanancias_2 = StringLookup.j(-1560406131) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408362) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408564) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosEjercicioGanancias_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408534) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408511) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408453) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406042);

            /***Liquidación Trimestral IRPF Profesional***/
            _filtroLocalizadorIRPF = StringLookup.j(-1560406386) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408143) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408107) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            // Like the two ReciboPrestNormal otros filters, the IRPF principal filter inserts only
            // the subcuenta column name.
            _filtroPrincipalIRPF = StringLookup.j(-1560408078) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408315);

            /***Efectos Emitidos***/
            _filtroLocalizadorEfectosEmitidos = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408278) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalEfectosEmitidos = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408241) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);

            /***Efectos Recibidos***/
            _filtroLocalizadorEfectosRecibidos = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408210) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalEfectosRecibidos = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560412029) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);

            /***Cobro Efectos Desc***/
            _filtroLocalizadorCobroEfectosDesc = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411998) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalCobroEfectosDesc = string.Empty;
            _filtroOtrosCobroEfectosDesc_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411943) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosCobroEfectosDesc_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411931) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosCobroEfectosDesc_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Vencimiento Efectos Desc***/
            _filtroLocalizadorVencimientoEfectosDesc = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411998) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroPrincipalVencimientoEfectosDesc = string.Empty;
            _filtroOtrosVencimientoEfectosDesc_1 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560412160) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroOtrosVencimientoEfectosDesc_2 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560412121) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);
            _filtroOtrosVencimientoEfectosDesc_3 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560412091) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroOtrosVencimientoEfectosDesc_4 = StringLookup.j(-1560407098) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560409592) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406670);

            /***Pago Intermedio***/
            _filtroLocalizadorPagoIntermedio = StringLookup.j(-1560412064) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560412044) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411688) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalPagoIntermedio = StringLookup.j(-1560411650) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560408241) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);

            // The traspaso-terceros localizador and principal filters differ only in their final
            // fragment.
            _filtroLocalizadorPagoIntermedio_TraspasoTerceros = StringLookup.j(-1560412064) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411901) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560406639);
            _filtroPrincipalPagoIntermedio_TraspasoTerceros = StringLookup.j(-1560412064) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411901) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560407119) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560407093);

            /***Apuntes Retención***/
            _filtroApuntesRetencion = StringLookup.j(-1560411650) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411868) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411814);
        }

        /// <summary>
        /// Runs the whole split over laTablaApuntes and returns the accumulated subasientos. Both
        /// passes detect a new asiento only when the number differs from the previous row's, so
        /// rows are expected to be grouped by asiento. An asiento whose rows are not contiguous is
        /// processed once for each run of rows. Precondition: the NOMBRE_CAMPO_* names are set and
        /// ConstruirFiltros has run.
        /// </summary>
        public ListaSubAsientos GenerarSubasientosInicio(DataTable laTablaApuntes, TipoAnalisisDocumentos tipoAnalisisDocumentos)
        {
            // Candidate id counter, passed by ref through every Filtro* method.
            // CrearFiltroConsulta increments it before use, so ids start at 1 and never repeat
            // within a call. That lets 0 mean "none yet" in the second pass.
            int intPosUltmoSubasientoCreado = 0;
            // Starts at the same looked-up value as the pago/cobro asiento fields. A first row
            // whose number equalled that value would not count as a new asiento.
            string strUltimoNumeroAsiento = StringLookup.j(-1560407541);
            bool bCambioNumeroAsientoInicial = false, bCambioNumeroAsientoFinal = false;
            tipoAnalisisDocs = tipoAnalisisDocumentos;
            // A null table skips both passes and the loose-row step. An empty table skips only the
            // passes.
            if (laTablaApuntes != null)
            {
                if (laTablaApuntes.Rows.Count > 0)
                {
                    string strNumeroAsientoActual;
                    // First pass. On each change of asiento number it appends that asiento's
                    // candidates to apuntesSeparacion. No subasiento is created during this pass.
                    foreach (DataRow filaActual in laTablaApuntes.Rows)
                    {
                        strNumeroAsientoActual = filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString();
                        if (strUltimoNumeroAsiento != strNumeroAsientoActual)
                        {
                            // Each check runs only until it succeeds once; later asientos are not
                            // tested, so only the first qualifying asiento is recorded for start
                            // and for end.
                            if (bCambioNumeroAsientoInicial == false && ComprobarAsientoInicial(strNumeroAsientoActual, laTablaApuntes))
                            {
                                bCambioNumeroAsientoInicial = true;
                                numeroAsientoInicioPagoCobro = strNumeroAsientoActual;
                            }

                            if (bCambioNumeroAsientoFinal == false && ComprobarAsientoFinal(strNumeroAsientoActual, laTablaApuntes))
                            {
                                bCambioNumeroAsientoFinal = true;
                                numeroAsientoFinPagoCobro = strNumeroAsientoActual;
                            }

                            // Calls every applicable Filtro* method for this asiento, advancing
                            // the shared id counter for each localizador row found.
                            CrearFiltrosPorNumeroAsiento(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsientoActual);

                            strUltimoNumeroAsiento = filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString();
                        }
                    }

                    // Second pass. The change-of-asiento marker is reset, and the rows are walked
                    // again to turn candidates into subasientos.
                    strUltimoNumeroAsiento = StringLookup.j(-1560407541);
                    string strActualNumeroAsiento;
                    int posActual = 0;
                    int posIdApActual;
                    List<tipoApunteSeparacion> apuntesDelNumeroAsientoActual;
                    List<tipoApunteSeparacion> apuntesDelSubasiento;
                    DataRow[] IdApuntesXSeleccionables;
                    foreach (DataRow filaActual in laTablaApuntes.Rows)
                    {
                        strActualNumeroAsiento = filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString();
                        if (strUltimoNumeroAsiento != strActualNumeroAsiento)
                        {
                            // A snapshot: the structs are copied, so flags set in
                            // apuntesSeparacion during this loop are not visible through
                            // apunteActual. The per-subasiento lists fetched below are read fresh
                            // and do see them.
                            apuntesDelNumeroAsientoActual = SacarApuntesPorNumeroAsiento(strActualNumeroAsiento, apuntesSeparacion);
                            posActual = 0;
                            foreach (tipoApunteSeparacion apunteActual in apuntesDelNumeroAsientoActual)
                            {
                                posIdApActual = apunteActual.idSubasiento;
                                // CrearFiltroConsulta stores the entries of one candidate
                                // consecutively, so comparing with the previous id evaluates each
                                // candidate once. Example: ids 3, 3, 3, 4, 4 evaluate candidates 3
                                // and 4, each at its first entry.
                                if (posIdApActual != posActual)
                                {
                                    apuntesDelSubasiento = SacarApuntesSegunSubasiento(posIdApActual, laTablaApuntes);
                                    IdApuntesXSeleccionables = ObtenerFilasSubasiento(posIdApActual, laTablaApuntes);
                                    // A candidate is used only if its SI/FU entries reach
                                    // numeroTotalObligatorios and its still-free rows sum to zero.
                                    // Otherwise its apuntes stay free for the compra/venta,
                                    // combinatoria and loose-row steps.
                                    if (TieneObligatoriosCompletos(apuntesDelSubasiento) && SubasientoCuadrado(posIdApActual, apuntesDelSubasiento, laTablaApuntes))
                                    {
                                        // For the type that EsInicioPagoCobro recognises, only the
                                        // free entries go on to CrearSubasientosPagoCobro. That
                                        // method splits them by sign into two linked subasientos.
                                        if (EsInicioPagoCobro(apuntesDelSubasiento[0].tipoSubasiento))
                                        {
                                            apuntesDelSubasiento = SacarApuntesLibres(apuntesDelSubasiento);
                                            CrearSubasientosPagoCobro(apuntesDelSubasiento, laTablaApuntes);
                                        }
                                        else
                                        {
                                            // Drops rows already claimed by an earlier subasiento.
                                            // The rows that remain belong to a copied table, not
                                            // to laTablaApuntes.
                                            IdApuntesXSeleccionables = QuitarApuntesYaEnSubasiento(apuntesDelSubasiento, IdApuntesXSeleccionables);
                                            if (tipoAnalisisDocs == TipoAnalisisDocumentos.solo_facturas && apuntesDelSubasiento[0].tipoSubasiento == StringLookup.j(-1560411806))
                                            {
                                                CrearSubasiento(apuntesDelSubasiento[0].tipoSubasiento, StringLookup.j(-1560411779), ObtenerSubcuentaPrincipal(apuntesDelSubasiento), IdApuntesXSeleccionables, ObtenerIdApuntePrincipal(apuntesDelSubasiento), ObtenerDebeMenosHaberPrincipal(apuntesDelSubasiento), apuntesDelSubasiento, false, false);
                                            }
                                        }
                                    }

                                    posActual = posIdApActual;
                                }
                            }

                            if (strUltimoNumeroAsiento != strActualNumeroAsiento)
                            {
                                // Runs once per asiento, after all its candidates have been tried.
                                // Pairing of candidates without a principal comes first, then the
                                // zero-sum search over whatever is still free, so the search sees
                                // only apuntes that pairing left.
                                CrearSubasientosCompraVenta(strActualNumeroAsiento, laTablaApuntes);
                                AjustarApuntesDelAsiento(strActualNumeroAsiento, laTablaApuntes);
                            }

                            strUltimoNumeroAsiento = strActualNumeroAsiento;
                        }
                    }
                }

                // Rows that no subasiento holds after both passes are grouped, per asiento, into
                // catch-all subasientos.
                CrearSubasientosApuntesSueltos(laTablaApuntes);
            }

            // Runs even when laTablaApuntes is null; it then works only over subasientos already
            // in the collection.
            AgruparSubasientosOcupados(laTablaApuntes);
            return subasientos;
        }

        #region Funciones Internas

        /// <summary>
        /// Final regrouping. It acts only if some subasiento holds more document rows than its type
        /// allows, as judged by HaySubasientoConVariosDocumentos. If several subasientos exist, all
        /// are replaced by one grouping over the whole table; if only one exists, it is regrouped
        /// from its own rows. Otherwise nothing changes.
        /// </summary>
        private void AgruparSubasientosOcupados(DataTable laTablaApuntesTotal)
        {
            List<DataRow[]> laListaFilasDelSubAsientoActual = new List<DataRow[]>();
            List<SubAsiento> listaSubAsientosAux = new List<SubAsiento>();
            // The subasientos are copied into a list first. The regrouping below adds and removes
            // entries, so it must not enumerate the collection that is changing.
            foreach (KeyValuePair<string, SubAsiento> item in subasientos.listaSubAsientos)
            {
                listaSubAsientosAux.Add(item.Value);
            }

            if (HaySubasientoConVariosDocumentos(listaSubAsientosAux, laTablaApuntesTotal))
            {
                if (HayVariosSubasientos())
                {
                    // Debemos hacer una primera pasada con los identificadores de subasientos existentes para borrarlos
                    int subasientosDisponibles = subasientos.listaSubAsientos.Count;
                    // The count is read once before the loop, so the number of BorrarSubasiento(0)
                    // calls does not depend on the collection's size as entries are removed.
                    for (int count = 0; count < subasientosDisponibles; count++)
                    {
                        subasientos.BorrarSubasiento(0);
                    }

                    // Ahora creamos un subasiento para todas las facturas
                    CrearSubasientoAgrupado(null, ListarFilasPrincipales(laTablaApuntesTotal), laTablaApuntesTotal, laTablaApuntesTotal);
                }
                else
                {
                    DataTable laTablaApuntesActual;
                    Apunte apunteActual;
                    // Reached only when HaySubasientoConVariosDocumentos found an over-full
                    // subasiento and HayVariosSubasientos found no more than one, so this loop
                    // body runs once. Its rows are rebuilt in an empty clone of the table, so its
                    // documents are counted and grouped from its own rows only.
                    foreach (SubAsiento subasientoActual in listaSubAsientosAux)
                    {
                        laTablaApuntesActual = laTablaApuntesTotal.Clone();
                        laListaFilasDelSubAsientoActual.Clear();
                        foreach (KeyValuePair<string, Apunte> itemApunte in subasientoActual.listaApuntes)
                        {
                            apunteActual = itemApunte.Value;
                            laTablaApuntesActual.ImportRow(apunteActual.filaApunte);
                        }

                        laListaFilasDelSubAsientoActual = ListarFilasPrincipales(laTablaApuntesActual);
                        CrearSubasientoAgrupado(subasientoActual, laListaFilasDelSubAsientoActual, laTablaApuntesActual, laTablaApuntesTotal);
                    }
                }
            }
        }
        /// <summary>
        /// Counts distinct idApunte values across all selections, so a row matched by several
        /// filters counts once. Example: selections [5, 7] and [5] give 2. An empty list, or only
        /// empty arrays, gives 0.
        /// </summary>
        private int ContarDocumentos(List<DataRow[]> laListaFilasDelSubAsiento)
        {
            int numeroTotalDocumentos = 0;
            List<string> listaIdApuntes = new List<string>();
            foreach (DataRow[] filasDeUnapartado in laListaFilasDelSubAsiento)
            {
                if (filasDeUnapartado.Length > 0)
                {
                    foreach (DataRow filaActual in filasDeUnapartado)
                    {
                        if (!listaIdApuntes.Contains(filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString()))
                        {
                            ++numeroTotalDocumentos;
                            listaIdApuntes.Add(filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString());
                        }
                    }
                }
            }

            return numeroTotalDocumentos;
        }
        /// <summary>
        /// Makes every document row found in laListaFilasDelSubAsiento its own single-row
        /// subasiento through AnnadirApunteAgrupado. It then creates one further subasiento from
        /// the rows that the accumulated id clause selects, and finally removes the source
        /// subasiento, if one was given. With a null subasientoActual (the whole-table case) the
        /// size check always passes.
        /// </summary>
        private void CrearSubasientoAgrupado(SubAsiento subasientoActual, List<DataRow[]> laListaFilasDelSubAsiento,
                                                                                DataTable laTablaApuntes, DataTable laTablaApuntesTotal)
        {
            string where = NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411788);
            List<string> listaIdApuntes = new List<string>();
            int numeroTotalDocumentos = ContarDocumentos(laListaFilasDelSubAsiento);
            decimal valorDebMenosHab = 0;
            // Uses the same threshold as HaySubasientoConVariosDocumentos: tipo_SubAsiento 23 is
            // regrouped from one document up, any other type from two.
            if (subasientoActual == null || (numeroTotalDocumentos > 0 && subasientoActual.tipo_SubAsiento == 23) || (numeroTotalDocumentos > 1 && subasientoActual.tipo_SubAsiento != 23))
            {
                foreach (DataRow[] filasDelAsiento in laListaFilasDelSubAsiento)
                {
                    foreach (DataRow filaActual in filasDelAsiento)
                    {
                        if (!listaIdApuntes.Contains(filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString()))
                        {
                            AnnadirApunteAgrupado(listaIdApuntes, filaActual, laTablaApuntes, ref where, ref valorDebMenosHab);
                        }
                    }
                }

                where = where + StringLookup.j(-1560411513);
                if (where != NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411489))
                {
                    DataRow[] IdApuntesXSeleccionables = laTablaApuntes.Select(where);
                    decimal deb = valorDebMenosHab;
                    if (IdApuntesXSeleccionables.Length > 0)
                    {
                        // The grouped subasiento is created only if the clause selects at least
                        // one row. It gets no subcuenta, principal id 0, and the total of absolute
                        // amounts that AnnadirApunteAgrupado summed.
                        CrearSubasiento(StringLookup.j(-1560411487), StringLookup.j(-1560411779), string.Empty, IdApuntesXSeleccionables, 0, deb, null, false, false);
                    }

                    // The source is removed only after its replacements exist. In the whole-table
                    // case there is nothing to remove, because every subasiento was deleted
                    // beforehand.
                    if (subasientoActual != null)
                    {
                        subasientos.BorrarSubasiento(subasientoActual);
                    }
                }
            }
        }
        /// <summary>
        /// Appends one document's id to the caller's where clause and adds its absolute amount to
        /// the running total. It also creates a single-row subasiento whose secondary type depends
        /// on the row's asiento: the recorded pago/cobro start asiento, the recorded end asiento,
        /// or any other. listaIdApuntes stops an id from being handled twice when it appears in
        /// several selections.
        /// </summary>
        private void AnnadirApunteAgrupado(List<string> listaIdApuntes, DataRow filaActual, DataTable laTablaApuntes, ref string where, ref Decimal valorDebMenosHab)
        {
            string strTipoSubasiento = string.Empty;
            if (!listaIdApuntes.Contains(filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString()))
            {
                where = where + StringLookup.j(-1560411464) + filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString();
                decimal deb = Convert.ToDecimal(filaActual[NOMBRE_CAMPO_DEBE]) - Convert.ToDecimal(filaActual[NOMBRE_CAMPO_HABER]);
                // The absolute value makes debit and credit documents add up instead of
                // cancelling: 100 and -40 add 140 to the total, not 60.
                valorDebMenosHab += Math.Abs(deb);

                // If the start and end asiento share a number, the start branch wins because it is
                // tested first.
                if (filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString() == numeroAsientoInicioPagoCobro)
                {
                    strTipoSubasiento = StringLookup.j(-1560411472);
                }
                else if (filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString() == numeroAsientoFinPagoCobro)
                {
                    strTipoSubasiento = StringLookup.j(-1560411445);
                }
                else
                {
                    strTipoSubasiento = StringLookup.j(-1560411779);
                }

                // The row is selected again by id from laTablaApuntes, so the subasiento holds
                // that table's row; in the single-subasiento case this is the copy built in
                // AgruparSubasientosOcupados. The signed amount deb is passed here, not its
                // absolute value.
                CrearSubasiento(StringLookup.j(-1560411454), strTipoSubasiento, filaActual[NOMBRE_CAMPO_CODIGO_SUBCTA].ToString().Trim(), laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411427) + filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString() + StringLookup.j(-1560411434)), Convert.ToInt32(filaActual[NOMBRE_CAMPO_IDAPUNTE]), deb, null, false, false);
                listaIdApuntes.Add(filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString());
            }
        }
        /// <summary>
        /// Returns the given rows minus those whose candidate entry is already marked as taken. The
        /// work is done on a copy, so the source table is never changed. Precondition: the array is
        /// not empty, since its first row supplies the table schema.
        /// </summary>
        private DataRow[] QuitarApuntesYaEnSubasiento(List<tipoApunteSeparacion> apuntesDelSubasiento, DataRow[] IdApuntes_XSeleccionables)
        {
            DataTable dtCopia = IdApuntes_XSeleccionables[0].Table.Clone();
            foreach (DataRow fila in IdApuntes_XSeleccionables)
            {
                dtCopia.ImportRow(fila);
            }

            DataRow[] filasBorradas;
            foreach (tipoApunteSeparacion apuntesXSeleccionables in apuntesDelSubasiento)
            {
                if (apuntesXSeleccionables.apunteYaEnAlgunSubasiento)
                {
                    int idActual = apuntesXSeleccionables.idApunte;
                    if (!string.IsNullOrEmpty(idActual.ToString()))
                    {
                        filasBorradas = dtCopia.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411410) + apuntesXSeleccionables.idApunte);
                        foreach (DataRow fila in filasBorradas)
                        {
                            // Delete followed by AcceptChanges removes the row from the copy at
                            // once, so the final Select does not return it.
                            fila.Delete();
                            fila.AcceptChanges();
                        }
                    }
                }
            }

            dtCopia.AcceptChanges();
            // Select() with no filter returns every remaining row of the copy. Callers receive
            // rows of dtCopia, not of the original table.
            return dtCopia.Select();
        }
        /// <summary>
        /// Keeps the entries not yet marked. The entries are structs, so the returned list is a
        /// snapshot of their flags at this moment.
        /// </summary>
        private List<tipoApunteSeparacion> SacarApuntesLibres(List<tipoApunteSeparacion> listaImportes)
        {
            List<tipoApunteSeparacion> listaImportesNueva = new List<tipoApunteSeparacion>();
            foreach (tipoApunteSeparacion sumaImporte in listaImportes)
            {
                if (!sumaImporte.apunteYaEnAlgunSubasiento)
                {
                    listaImportesNueva.Add(sumaImporte);
                }
            }

            return listaImportesNueva;
        }
        private bool HayVariosSubasientos()
        {
            return subasientos.listaSubAsientos.Count > 1;
        }
        /// <summary>
        /// Collects, per document family, the rows that ContarDocumentos counts as one document
        /// each. In solo_facturas mode only the two *Recibida principal selections are taken. The
        /// emitida, Mov. financiero and Venta contrato families never contribute here.
        /// </summary>
        private List<DataRow[]> ListarFilasPrincipales(DataTable laTablaApuntes)
        {
            List<DataRow[]> laListaFilasDelSubAsiento = new List<DataRow[]>();
            // These selections use the static filters, so ConstruirFiltros must have run first;
            // DataTable.Select with an empty filter string returns every row.
            laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalFacturaEstandarRecapitulativaRecibida));
            laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalFacturaRectificativaRecibida));

            if (tipoAnalisisDocs != TipoAnalisisDocumentos.solo_facturas)
            {
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalPagoCobroPositivo));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalPagoCobroNegativo));
                // Families whose principal filter is string.Empty contribute their localizador
                // selection instead: Abono, AmortPrestamo, Leasing, ReciboPrestNormal, both
                // ProdFinan families, IVA, both Ejercicio families and both EfectosDesc families.
                // In each of their Filtro* methods that localizador is also flagged principal.
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorAbono));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorAmortPrestamo));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorLeasing));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorReciboPrestNormal));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalReciboLeasing));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorVentaProdFinan));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorCompraProdFinan));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalNominas));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorIVA));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalSS));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorEjercicioPerdidas));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorEjercicioGanancias));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalEfectosEmitidos));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalEfectosRecibidos));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorCobroEfectosDesc));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroLocalizadorVencimientoEfectosDesc));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalPagoIntermedio));
                laListaFilasDelSubAsiento.Add(laTablaApuntes.Select(_filtroPrincipalIRPF));
            }

            return laListaFilasDelSubAsiento;
        }
        /// <summary>
        /// Returns true as soon as one subasiento holds too many documents: at least one document
        /// row for tipo_SubAsiento 23, at least two for any other type. Each subasiento's rows are
        /// copied into an empty clone, so the filters see only its own rows.
        /// </summary>
        private bool HaySubasientoConVariosDocumentos(List<SubAsiento> subasi, DataTable LaTablaApuntes)
        {
            List<DataRow[]> laListaFilasDelSubAsiento = new List<DataRow[]>();
            int numeroTotalDocumentos = 0;
            DataTable laTablaApuntesActual;
            Apunte apunteActual;
            foreach (SubAsiento subasientoActual in subasi)
            {
                laTablaApuntesActual = LaTablaApuntes.Clone();
                laListaFilasDelSubAsiento.Clear();
                foreach (KeyValuePair<string, Apunte> itemApunte in subasientoActual.listaApuntes)
                {
                    apunteActual = itemApunte.Value;
                    laTablaApuntesActual.ImportRow(apunteActual.filaApunte);
                }

                laListaFilasDelSubAsiento = ListarFilasPrincipales(laTablaApuntesActual);
                numeroTotalDocumentos = ContarDocumentos(laListaFilasDelSubAsiento);
                // && binds tighter than ||, so this reads as (type 23 and at least one) or (other
                // type and at least two). That matches the parenthesised test in
                // CrearSubasientoAgrupado.
                if (numeroTotalDocumentos > 0 && subasientoActual.tipo_SubAsiento == 23 || numeroTotalDocumentos > 1 && subasientoActual.tipo_SubAsiento != 23)
                {
                    return true;
                }
            }

            return false;
        }
        private void CrearFiltrosPorNumeroAsiento(DataTable laTablaApuntes, ref int posUltmoSubasientoCreado, string numeroAsientoActual)
        {
            FiltroFacturaEstandarRecapitulativaRecibida(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
            FiltroFacturaEstandarRecapitulativaEmitida(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
            FiltroFacturaRectificativaRecibida(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
            FiltroFacturaRectificativaEmitida(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);

            if (tipoAnalisisDocs != TipoAnalisisDocumentos.solo_facturas)
            {
                FiltroPagoCobroPositivo(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroPagoCobroNegativo(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroMovimiento_Financiero_Positivo(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroMovimiento_Financiero_Negativo(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroAbono(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroAmortPrestamo(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroLeasing(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroVentaContrato(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroReciboPrestNormal(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroReciboLeasing(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroCompraProdFinan(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroVentaProdFinan(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroNominas(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroIVA(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroSS(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroEjercicioPerdidas(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroEjercicioGanancias(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroIRPF(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroEfectosEmitidos(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroEfectosRecibidos(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroCobroEfectosDesc(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroVencimientoEfectosDesc(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroPagoIntermedio(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
                FiltroPagoIntermedio_TraspasoTerceros(laTablaApuntes, ref posUltmoSubasientoCreado, numeroAsientoActual);
            }
        }
        /// <summary>
        /// Overload that appends to the instance's apuntesSeparacion.
        /// </summary>
        private void AnnadirApunteSeparacion(int idApunte, string tipoSubasiento, bool esLocalizador, bool esPrincipal, bool esOtros, tipoSTap sTap, tipoObligatorio tObligatorio, int idSubasiento, string numeroAsiento, string codSubcta, int numeroTotalObligatorios, decimal debemenoshaber)
        {
            AnnadirApunteSeparacion(idApunte, tipoSubasiento, esLocalizador, esPrincipal, esOtros, sTap, tObligatorio, idSubasiento, numeroAsiento, codSubcta, numeroTotalObligatorios, debemenoshaber, apuntesSeparacion);
        }
        /// <summary>
        /// Builds one candidate entry and appends it to listaApuntes. Every entry starts out
        /// untaken.
        /// </summary>
        private void AnnadirApunteSeparacion(int idApunte, string tipoSubasiento, bool esLocalizador, bool esPrincipal, bool esOtros, tipoSTap sTap, tipoObligatorio tObligatorio, int idSubasiento, string numeroAsiento, string codSubcta, int numeroTotalObligatorios, decimal debemenoshaber, List<tipoApunteSeparacion> listaApuntes)
        {
            tipoApunteSeparacion apunteSeparacion = new tipoApunteSeparacion();
            apunteSeparacion.idApunte = idApunte;
            apunteSeparacion.idSubasiento = idSubasiento;
            apunteSeparacion.esLocalizador = esLocalizador;
            apunteSeparacion.esOtros = esOtros;
            apunteSeparacion.STap = sTap;
            apunteSeparacion.tipoObligatorio = tObligatorio;
            apunteSeparacion.esPrincipal = esPrincipal;
            apunteSeparacion.tipoSubasiento = tipoSubasiento;
            apunteSeparacion.numeroAsiento = numeroAsiento;
            apunteSeparacion.codSubcta = codSubcta;
            apunteSeparacion.numeroTotalObligatorios = numeroTotalObligatorios;
            apunteSeparacion.apunteYaEnAlgunSubasiento = false;
            apunteSeparacion.debemenoshaber = debemenoshaber;
            listaApuntes.Add(apunteSeparacion);
        }
        /// <summary>
        /// Adds every row of the asiento that matches the principal filter to candidate
        /// idSubasiento, flagged principal. An empty filter adds nothing, which is how families
        /// without a principal filter skip this step.
        /// </summary>
        private void AnnadirApuntesPrincipales(DataTable laTablaApuntes, int idSubasiento, string strNumeroAsiento, tipoConsulta consultaPrincipal, int numeroTotalObligatorios)
        {
            if (!string.IsNullOrEmpty(consultaPrincipal.filtro))
            {
                DataRow[] apuntesPrincipales = laTablaApuntes.Select(StringLookup.j(-1560411400) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + strNumeroAsiento.ToString() + StringLookup.j(-1560411408) + consultaPrincipal.filtro);
                foreach (DataRow valorApunteDataRow in apuntesPrincipales)
                {
                    AnnadirApunteSeparacion(Convert.ToInt32(valorApunteDataRow[NOMBRE_CAMPO_IDAPUNTE]), consultaPrincipal.tipoSubasiento, false, true, false, consultaPrincipal.sTap, consultaPrincipal.tObligatorio, idSubasiento, valorApunteDataRow[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString(), valorApunteDataRow[NOMBRE_CAMPO_CODIGO_SUBCTA].ToString(), numeroTotalObligatorios, Convert.ToDecimal(valorApunteDataRow[NOMBRE_CAMPO_DEBE]) - Convert.ToDecimal(valorApunteDataRow[NOMBRE_CAMPO_HABER]));
                }
            }
        }
        /// <summary>
        /// Does the same for each otros consulta in order, taking the role flags, step and
        /// obligation from the consulta. Empty filters are skipped.
        /// </summary>
        private void AnnadirApuntesOtros(DataTable laTablaApuntes, int idSubasiento, string strNumeroAsiento, List<tipoConsulta> consultasOtros, int numeroTotalObligatorios)
        {
            DataRow[] apuntesOtros;
            foreach (tipoConsulta subComplemen in consultasOtros)
            {
                if (!string.IsNullOrEmpty(subComplemen.filtro))
                {
                    apuntesOtros = laTablaApuntes.Select(StringLookup.j(-1560411400) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + strNumeroAsiento.ToString() + StringLookup.j(-1560411408) + subComplemen.filtro);
                    foreach (DataRow valorApunteDataRow in apuntesOtros)
                    {
                        AnnadirApunteSeparacion(Convert.ToInt32(valorApunteDataRow[NOMBRE_CAMPO_IDAPUNTE]), subComplemen.tipoSubasiento, subComplemen.esLocalizador, subComplemen.esPrincipal, subComplemen.esOtros, subComplemen.sTap, subComplemen.tObligatorio, idSubasiento, valorApunteDataRow[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString(), valorApunteDataRow[NOMBRE_CAMPO_CODIGO_SUBCTA].ToString(), numeroTotalObligatorios, Convert.ToDecimal(valorApunteDataRow[NOMBRE_CAMPO_DEBE]) - Convert.ToDecimal(valorApunteDataRow[NOMBRE_CAMPO_HABER]));
                    }
                }
            }
        }
        /// <summary>
        /// Returns the amount of the first entry flagged principal, or 0 when none is; a candidate
        /// without a principal is therefore created with a zero amount.
        /// </summary>
        private decimal ObtenerDebeMenosHaberPrincipal(List<tipoApunteSeparacion> importeActu)
        {
            foreach (tipoApunteSeparacion sumaImporte in importeActu)
            {
                if (sumaImporte.esPrincipal)
                {
                    return sumaImporte.debemenoshaber;
                }
            }

            return 0;
        }
        /// <summary>
        /// Marks the candidate entries as taken and adds the subasiento or subasientos through
        /// AnnadirSubasiento, converting the type strings with ObtenerTipoSubasiento and
        /// ObtenerTipoSecundario. For the PagoIntermedio type each row becomes its own subasiento;
        /// for other types all rows form one. Returns the last subasiento added. It returns null
        /// when the early exit applies or the per-row branch has no rows.
        /// </summary>
        private SubAsiento CrearSubasiento(string tipoSubasientoPrincipal, string tipoSubasientoSecundario, string subcuenta, DataRow[] filasAIntroducir, int idApuntoPrincipal, decimal importeTotal, List<tipoApunteSeparacion> importeConCuentas, bool disponiblePresentacion, bool permitirCompraVenta)
        {
            SubAsiento subaSientoWhile = null;
            // For the PagoIntermedio type, if the first and second rows have the same trimmed
            // subcuenta, the method stops before anything happens: no entry is marked and nothing
            // is added. With fewer than two rows this check is skipped.
            if (tipoSubasientoPrincipal == StringLookup.j(-1560411633) && filasAIntroducir.Length >= 2 && filasAIntroducir[0][NOMBRE_CAMPO_CODIGO_SUBCTA].ToString().Trim() == filasAIntroducir[1][NOMBRE_CAMPO_CODIGO_SUBCTA].ToString().Trim())
            {
                return null; //Si las subcuentas son iguales no se crea el subasiento
            }

            // Marking happens before the subasiento is added and is done by idApunte across all of
            // apuntesSeparacion. Every candidate entry of these rows, in any candidate, therefore
            // becomes taken.
            if (importeConCuentas != null)
            {
                foreach (tipoApunteSeparacion importeConCuenta in importeConCuentas)
                {
                    MarcarApunteEnSubasiento(importeConCuenta, apuntesSeparacion);
                }
            }

            int tipoSub = ObtenerTipoSubasiento(tipoSubasientoPrincipal);
            int tipoSubSecundario = ObtenerTipoSecundario(tipoSubasientoSecundario);
            // Per-row branch. Each row gets its own amount and a fixed secondary type instead of
            // the one passed in; importeTotal, idApuntoPrincipal and subcuenta are not used here.
            if (tipoSub == ObtenerTipoSubasiento(StringLookup.j(-1560411633)))
            {
                foreach (DataRow filaActual in filasAIntroducir)
                {
                    DataRow[] imyudImporteUnico = new DataRow[1];
                    imyudImporteUnico[0] = filaActual;
                    // Math.Round on a decimal rounds half to even: 10.005 becomes 10.00 and 10.015
                    // becomes 10.02.
                    decimal i = Math.Round(Convert.ToDecimal(filaActual[NOMBRE_CAMPO_DEBE]) - Convert.ToDecimal(filaActual[NOMBRE_CAMPO_HABER]), 2);
                    int tiptip = ObtenerTipoSecundario(StringLookup.j(-1560411806));
                    string codFila = filaActual[NOMBRE_CAMPO_CODIGO_SUBCTA].ToString().Trim();
                    subaSientoWhile = subasientos.AnnadirSubasiento(tipoSub, tiptip, codFila, imyudImporteUnico, Convert.ToInt32(filaActual[NOMBRE_CAMPO_IDAPUNTE]), i, false, false);
                }
            }
            else
            {
                subaSientoWhile = subasientos.AnnadirSubasiento(tipoSub, tipoSubSecundario, subcuenta, filasAIntroducir, idApuntoPrincipal, importeTotal, disponiblePresentacion, permitirCompraVenta);
            }

            return subaSientoWhile;
        }
        /// <summary>
        /// Creates one candidate per localizador row of the asiento, holding the localizador
        /// itself, then all principal rows, then all otros rows of the same asiento, all under the
        /// new id. Principal and otros rows are not tied to any particular localizador, so an
        /// asiento with two localizador rows yields two candidates that share those rows.
        /// </summary>
        private void CrearFiltroConsulta(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento, tipoConsulta consultaLocalizador, tipoConsulta consultaPrincipal, List<tipoConsulta> consultasOtros, int numeroTotalObligatorios)
        {
            DataRow[] apuntesLocalizadores = laTablaApuntes.Select(NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + strNumeroAsiento.ToString() + StringLookup.j(-1560411408) + consultaLocalizador.filtro);
            foreach (DataRow valorApunteDataRow in apuntesLocalizadores)
            {
                // The counter is incremented before use, so each localizador row receives a new
                // id.
                intPosUltmoSubasientoCreado = intPosUltmoSubasientoCreado + 1;
                // The localizador is always stored as Step01 and SI, whatever the consulta says;
                // only the consulta's filter, type and esPrincipal flag are used.
                AnnadirApunteSeparacion(Convert.ToInt32(valorApunteDataRow[NOMBRE_CAMPO_IDAPUNTE]), consultaLocalizador.tipoSubasiento, true, consultaLocalizador.esPrincipal, false, tipoSTap.Step01, tipoObligatorio.SI, intPosUltmoSubasientoCreado, valorApunteDataRow[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString(), valorApunteDataRow[NOMBRE_CAMPO_CODIGO_SUBCTA].ToString(), numeroTotalObligatorios, Convert.ToDecimal(valorApunteDataRow[NOMBRE_CAMPO_DEBE]) - Convert.ToDecimal(valorApunteDataRow[NOMBRE_CAMPO_HABER]));
                AnnadirApuntesPrincipales(laTablaApuntes, intPosUltmoSubasientoCreado, strNumeroAsiento, consultaPrincipal, numeroTotalObligatorios);
                AnnadirApuntesOtros(laTablaApuntes, intPosUltmoSubasientoCreado, strNumeroAsiento, consultasOtros, numeroTotalObligatorios);
            }
        }
        private tipoConsulta AnnadirTipoConsulta(string filtro, bool esLocalizador, bool esPrincipal, bool esOtros, tipoSTap sTap, tipoObligatorio tObligatorio, string tipoDeSubasiento)
        {
            tipoConsulta newTipoConsulta = new tipoConsulta();
            newTipoConsulta.filtro = filtro;
            newTipoConsulta.esLocalizador = esLocalizador;
            newTipoConsulta.esPrincipal = esPrincipal;
            newTipoConsulta.esOtros = esOtros;
            newTipoConsulta.sTap = sTap;
            newTipoConsulta.tObligatorio = tObligatorio;
            newTipoConsulta.tipoSubasiento = tipoDeSubasiento;
            return newTipoConsulta;
        }
        /// <summary>
        /// Runs the combinatorial search only when the asiento has between 1 and 9 free apuntes.
        /// With 10 or more, they stay free for CrearSubasientosApuntesSueltos.
        /// </summary>
        private void AjustarApuntesDelAsiento(string numeroAsientoActual, DataTable laTablaApuntes)
        {
            List<tipoApunteSeparacion> apuntesDelNumeroAsientoActual = SacarApuntesLibresDelAsiento(numeroAsientoActual);
            if (apuntesDelNumeroAsientoActual.Count > 0 && apuntesDelNumeroAsientoActual.Count < 10)
            {
                AjustarCombinatoria(apuntesDelNumeroAsientoActual, laTablaApuntes);
            }
        }
        /// <summary>
        /// Returns the free entries of one asiento, keeping only the first entry for each idApunte,
        /// since one row can sit in several candidates. The flags and step of the kept entry decide
        /// its combinatoria group.
        /// </summary>
        private List<tipoApunteSeparacion> SacarApuntesLibresDelAsiento(string numeroAsiento)
        {
            List<tipoApunteSeparacion> apuntesDelAsiento = new List<tipoApunteSeparacion>();
            foreach (tipoApunteSeparacion apunteActual in apuntesSeparacion)
            {
                if (apunteActual.numeroAsiento == numeroAsiento && !apunteActual.apunteYaEnAlgunSubasiento && !ContieneApunte(apuntesDelAsiento, apunteActual.idApunte))
                {
                    apuntesDelAsiento.Add(apunteActual);
                }
            }

            return apuntesDelAsiento;
        }
        /// <summary>
        /// Sets the shared valorBusqueda, so no other search may run between this assignment and
        /// its FindAll.
        /// </summary>
        private bool ContieneApunte(List<tipoApunteSeparacion> subasientoList, int idApunte)
        {
            valorBusqueda = idApunte.ToString();
            List<tipoApunteSeparacion> combinatoriaBuscada = subasientoList.FindAll(CoincideIdApunte);
            return combinatoriaBuscada.Count > 0;
        }
        /// <summary>
        /// Walks apuntesSeparacion by index. For each free candidate of this asiento that has no
        /// principal entry, it looks for a partner in the same asiento. apuntesSeparacion[f] is
        /// read afresh each time, so entries taken by a pairing made earlier in the loop are
        /// skipped.
        /// </summary>
        private void CrearSubasientosCompraVenta(string strActualNumeroAsiento, DataTable laTablaApuntes)
        {
            int antSub = 0;
            for (int f = 0; f < apuntesSeparacion.Count; f++)
            {
                tipoApunteSeparacion apunteActual = apuntesSeparacion[f];
                // antSub holds the previous entry's id, so a run of entries of one candidate is
                // examined only once, at its first free entry.
                if (apunteActual.numeroAsiento == strActualNumeroAsiento && !apunteActual.apunteYaEnAlgunSubasiento && antSub != apunteActual.idSubasiento)
                {
                    List<tipoApunteSeparacion> subasientoList = SacarApuntesSegunSubasiento(apunteActual.idSubasiento, laTablaApuntes);
                    if (EsSubasientoSinPrincipal(subasientoList))
                    {
                        BuscarSubasientoCompraVenta(apunteActual.idSubasiento, strActualNumeroAsiento, laTablaApuntes, subasientoList);
                    }
                }

                antSub = apunteActual.idSubasiento;
            }
        }
        /// <summary>
        /// Answers only for the factura estándar, factura rectificativa, pago/cobro, nóminas and
        /// recibo types, that is, the type strings their Filtro* methods use. Any other type
        /// returns false. Precondition: the list is not empty.
        /// </summary>
        private bool EsSubasientoSinPrincipal(List<tipoApunteSeparacion> subasientoList)
        {
            string strTipoSubasiento = subasientoList[0].tipoSubasiento;
            if (strTipoSubasiento == StringLookup.j(-1560411806) || strTipoSubasiento == StringLookup.j(-1560411472) || strTipoSubasiento == StringLookup.j(-1560411642) || strTipoSubasiento == StringLookup.j(-1560411631) || strTipoSubasiento == StringLookup.j(-1560411608))
            {
                foreach (tipoApunteSeparacion apuntesSeparacionActual in subasientoList)
                {
                    if (apuntesSeparacionActual.esPrincipal)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Scans the other candidates of the asiento for one that also lacks a principal, whose
        /// amounts cancel the current candidate's after rounding to two places, and whose type
        /// TiposSubasientoCompatibles accepts. Each candidate that meets all three tests is stapled
        /// to the current one with CrearSubasientosGrapados.
        /// </summary>
        private void BuscarSubasientoCompraVenta(int numSubas, String nAsiento, DataTable laTablaApuntes, List<tipoApunteSeparacion> subasientoListActual)
        {
            List<tipoApunteSeparacion> subasientoListSiguiente = SacarApuntesPorNumeroAsiento(nAsiento, apuntesSeparacion);
            int antSub = 0;
            List<tipoApunteSeparacion> subasientoListActual2;
            foreach (tipoApunteSeparacion apunteActual in subasientoListSiguiente)
            {
                //siempre que sea diferente del subasiento actual.
                if (apunteActual.idSubasiento != numSubas && !apunteActual.apunteYaEnAlgunSubasiento && antSub != apunteActual.idSubasiento)
                {
                    if (EsSubasientoSinPrincipal(SacarApuntesSegunSubasiento(apunteActual.idSubasiento, laTablaApuntes)))
                    {
                        subasientoListActual2 = SacarApuntesSegunSubasiento(apunteActual.idSubasiento, laTablaApuntes);
                        // Example: a candidate totalling -250.00 and one totalling 250.00 sum to 0
                        // and pass the amount test. The type test comes from
                        // TiposSubasientoCompatibles.
                        if (SumarDebeMenosHaber(subasientoListActual) + SumarDebeMenosHaber(subasientoListActual2) == 0 && MismoTipoSubasiento(subasientoListActual[0], subasientoListActual2[0]))
                        {
                            CrearSubasientosGrapados(subasientoListActual, subasientoListActual2, laTablaApuntes);
                        }
                    }

                    antSub = apunteActual.idSubasiento;
                }
            }
        }
        /// <summary>
        /// Decided wholly by TiposSubasientoCompatibles, applied to the type strings of the two
        /// entries.
        /// </summary>
        private bool MismoTipoSubasiento(tipoApunteSeparacion subasientoActual, tipoApunteSeparacion subasientoDestino)
        {
            return TiposSubasientoCompatibles(subasientoActual.tipoSubasiento, subasientoDestino.tipoSubasiento);
        }
        /// <summary>
        /// Rounds the total, not each term: 33.333 and -33.33 give 0.003, which rounds to 0.00.
        /// </summary>
        private decimal SumarDebeMenosHaber(List<tipoApunteSeparacion> subasientoList)
        {
            decimal ret = 0;
            foreach (tipoApunteSeparacion ret2 in subasientoList)
            {
                ret = ret + ret2.debemenoshaber;
            }

            return Math.Round(ret, 2);
        }
        /// <summary>
        /// Creates both subasientos with both flags set to true and links the first to the second.
        /// Each takes its rows from ObtenerFilasSubasiento, and its subcuenta, principal id and
        /// amount from its first principal entry, or empty/0 when it has none.
        /// </summary>
        private void CrearSubasientosGrapados(List<tipoApunteSeparacion> subasientosOrigen, List<tipoApunteSeparacion> subasientosDestino, DataTable laTablaApuntes)
        {
            SubAsiento subCompraVenta = null;
            SubAsiento subCompraVentaObligatorio = null;
            subCompraVenta = CrearSubasiento(subasientosOrigen[0].tipoSubasiento, StringLookup.j(-1560411806), ObtenerSubcuentaPrincipal(subasientosOrigen), ObtenerFilasSubasiento(subasientosOrigen[0].idSubasiento, laTablaApuntes), ObtenerIdApuntePrincipal(subasientosOrigen), ObtenerDebeMenosHaberPrincipal(subasientosOrigen), subasientosOrigen, true, true);
            subCompraVentaObligatorio = CrearSubasiento(subasientosDestino[0].tipoSubasiento, StringLookup.j(-1560411806), ObtenerSubcuentaPrincipal(subasientosDestino), ObtenerFilasSubasiento(subasientosDestino[0].idSubasiento, laTablaApuntes), ObtenerIdApuntePrincipal(subasientosDestino), ObtenerDebeMenosHaberPrincipal(subasientosDestino), subasientosDestino, true, true);

            subCompraVenta.SubasientoGrapaDestino = subCompraVentaObligatorio; //En el principal ponemos el secundario.
        }
        /// <summary>
        /// Splits the free entries of a pago/cobro start candidate into two linked subasientos:
        /// positive amounts on one side, zero or negative amounts on the other. Example: 500, -480
        /// and -20 give {500} and {-480, -20}. Each side takes its subcuenta and principal id from
        /// the last entry whose subcuenta starts with a fixed two-character prefix. Both
        /// subasientos are created with amount 0.
        /// </summary>
        private void CrearSubasientosPagoCobro(List<tipoApunteSeparacion> apuntesDelNumeroAsientoActual, DataTable laTablaApuntes)
        {
            List<tipoApunteSeparacion> apuntesDelSubasientoActual = new List<tipoApunteSeparacion>();
            List<tipoApunteSeparacion> apuntesDelSubasientoDestino = new List<tipoApunteSeparacion>();
            SubAsiento subAsientoWhile = null;
            SubAsiento subAsientoCompraVentaObligatorio = null;
            string codigoObligatorio = string.Empty;
            string codigoRepetitivo = string.Empty;
            int idApuntoObligatorio = 0;
            int idApuntoCompraVenta = 0;
            string strListaIdApuntesWhereInsertar = StringLookup.j(-1560411613);
            string strListaIdApuntesWhereNoInsertar = StringLookup.j(-1560411613);
            bool inicioPagoCobro = false, finPagoCobro = false;
            foreach (tipoApunteSeparacion apunteActualNumAsiento in apuntesDelNumeroAsientoActual)
            {
                if (apunteActualNumAsiento.esLocalizador)
                {
                    inicioPagoCobro = true;
                }

                if (apunteActualNumAsiento.esOtros && apunteActualNumAsiento.tipoObligatorio == tipoObligatorio.SI)
                {
                    finPagoCobro = true;
                }
            }

            // Nothing is created unless the list has a localizador entry and an otros entry marked
            // SI.
            if (!inicioPagoCobro || !finPagoCobro)
            {
                return;
            }

            foreach (tipoApunteSeparacion ApunteActualNumAsiento in apuntesDelNumeroAsientoActual)
            {
                if (ApunteActualNumAsiento.debemenoshaber > 0)
                {
                    apuntesDelSubasientoActual.Add(ApunteActualNumAsiento);
                    // Precondition: codSubcta has at least two characters, since Substring(0, 2)
                    // reads them. If no entry on a side matches the prefix, that side keeps an
                    // empty subcuenta and principal id 0.
                    if (ApunteActualNumAsiento.codSubcta.Substring(0, 2) == StringLookup.j(-1560411589))
                    {
                        codigoObligatorio = ApunteActualNumAsiento.codSubcta;
                        idApuntoObligatorio = ApunteActualNumAsiento.idApunte;
                    }

                    strListaIdApuntesWhereInsertar += ApunteActualNumAsiento.idApunte + StringLookup.j(-1560411464);
                }
                else
                {
                    apuntesDelSubasientoDestino.Add(ApunteActualNumAsiento);
                    if (ApunteActualNumAsiento.codSubcta.Substring(0, 2) == StringLookup.j(-1560411589))
                    {
                        codigoRepetitivo = ApunteActualNumAsiento.codSubcta;
                        idApuntoCompraVenta = ApunteActualNumAsiento.idApunte;
                    }

                    strListaIdApuntesWhereNoInsertar += ApunteActualNumAsiento.idApunte + StringLookup.j(-1560411464);
                }
            }

            // Closes both id lists so that the selects below take each side's rows from
            // laTablaApuntes. Precondition: both sides have at least one entry, since element [0]
            // supplies their types.
            strListaIdApuntesWhereInsertar += StringLookup.j(-1560411598);
            strListaIdApuntesWhereNoInsertar += StringLookup.j(-1560411598);
            DataRow[] IdApuntesXSeleccionablesOriginal = laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411571) + strListaIdApuntesWhereInsertar);
            DataRow[] IdApuntesXSeleccionablesDestino = laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411571) + strListaIdApuntesWhereNoInsertar);
            // Both subasientos are created with both flags true, like the compra/venta pair, and
            // the first is linked to the second.
            subAsientoWhile = CrearSubasiento(apuntesDelSubasientoActual[0].tipoSubasiento, StringLookup.j(-1560411806), codigoObligatorio, IdApuntesXSeleccionablesOriginal, idApuntoObligatorio, 0, apuntesDelSubasientoActual, true, true);
            subAsientoCompraVentaObligatorio = CrearSubasiento(apuntesDelSubasientoDestino[0].tipoSubasiento, StringLookup.j(-1560411806), codigoRepetitivo, IdApuntesXSeleccionablesDestino, idApuntoCompraVenta, 0, apuntesDelSubasientoDestino, true, true);
            subAsientoWhile.SubasientoGrapaDestino = subAsientoCompraVentaObligatorio; //En el principal ponemos el secundario.
        }
        /// <summary>
        /// ObtenerTipoSubasiento adds 22 to values below 20, so only a type string that converts to
        /// 6 qualifies (6 + 22 = 28). Values from 20 up map to 41 or more.
        /// </summary>
        private bool EsInicioPagoCobro(string tipoSubasiento)
        {
            return ObtenerTipoSubasiento(tipoSubasiento) == 28;
        }
        /// <summary>
        /// Returns true when the asiento has rows for both filters of the first pair, or for both
        /// filters of the second pair. GenerarSubasientosInicio keeps only the first asiento for
        /// which this holds.
        /// </summary>
        private bool ComprobarAsientoInicial(string numeroAsiento, DataTable laTablaApuntes)
        {
            DataRow[] filasConsulta1 = laTablaApuntes.Select(StringLookup.j(-1560411578) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411539) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411260) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560411229) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560411204) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411173) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560411229) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560411162) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + numeroAsiento.ToString() + StringLookup.j(-1560411434));
            DataRow[] filasConsulta2 = laTablaApuntes.Select(StringLookup.j(-1560411381) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411364) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560411229) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560411337) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + numeroAsiento.ToString() + StringLookup.j(-1560411434));
            if (filasConsulta1.Length > 0 && filasConsulta2.Length > 0)
            {
                return true;
            }

            DataRow[] filasConsulta3 = laTablaApuntes.Select(StringLookup.j(-1560411381) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411322) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + numeroAsiento.ToString() + StringLookup.j(-1560411434));
            DataRow[] filasConsulta4 = laTablaApuntes.Select(StringLookup.j(-1560411381) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560411291) + NOMBRE_CAMPO_DEBE + StringLookup.j(-1560411229) + NOMBRE_CAMPO_HABER + StringLookup.j(-1560410981) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + numeroAsiento.ToString() + StringLookup.j(-1560411434));
            return filasConsulta3.Length > 0 && filasConsulta4.Length > 0;
        }
        /// <summary>
        /// Returns true when at least one row of the asiento matches the filter. Only the first
        /// such asiento is recorded.
        /// </summary>
        private bool ComprobarAsientoFinal(string numeroAsiento, DataTable laTablaApuntes)
        {
            DataRow[] filasConsulta = laTablaApuntes.Select(StringLookup.j(-1560410966) + NOMBRE_CAMPO_CODIGO_SUBCTA + StringLookup.j(-1560410946) + NOMBRE_CAMPO_NUMERO_ASIENTO + StringLookup.j(-1560411427) + numeroAsiento.ToString() + StringLookup.j(-1560411434));
            if (filasConsulta.Length > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Collects, per asiento, the ids of rows that no subasiento holds yet, and adds one
        /// catch-all subasiento for them when the asiento ends, plus one for the last asiento after
        /// the loop. Membership is checked against the subasientos themselves through
        /// ApunteEnAlgunSubasiento, not against the candidate flags.
        /// </summary>
        private void CrearSubasientosApuntesSueltos(DataTable laTablaApuntes)
        {
            string strUltimoNumeroAsiento = StringLookup.j(-1560407541);
            string strListaIdApuntes = string.Empty;
            DataRow filaAnterior = null;
            string strNumeroAsientoActual;
            DataRow[] filasSueltas;
            foreach (DataRow filaActual in laTablaApuntes.Rows)
            {
                strNumeroAsientoActual = filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString();
                // The first row always takes the else branch, because the previous number still
                // holds its starting value. So filaAnterior is set whenever the table has rows.
                if (strUltimoNumeroAsiento != strNumeroAsientoActual && strUltimoNumeroAsiento != StringLookup.j(-1560407541))
                {
                    filasSueltas = laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560410916) + strListaIdApuntes + StringLookup.j(-1560410904));
                    if (filasSueltas.Length > 0)
                    {
                        CrearSubasiento(StringLookup.j(-1560411779), StringLookup.j(-1560411779), string.Empty, filasSueltas, Convert.ToInt32(filaActual[NOMBRE_CAMPO_IDAPUNTE]), 0, null, false, false);
                    }

                    // After the flush, the list restarts with the current row, which belongs to
                    // the new asiento.
                    strListaIdApuntes = string.Empty;
                    if (!ApunteEnAlgunSubasiento(Convert.ToInt32(filaActual[NOMBRE_CAMPO_IDAPUNTE])))
                    {
                        strListaIdApuntes = strListaIdApuntes + filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString() + StringLookup.j(-1560411464);
                    }
                }
                else
                {
                    if (!ApunteEnAlgunSubasiento(Convert.ToInt32(filaActual[NOMBRE_CAMPO_IDAPUNTE])))
                    {
                        strListaIdApuntes = strListaIdApuntes + filaActual[NOMBRE_CAMPO_IDAPUNTE].ToString() + StringLookup.j(-1560411464);
                    }

                    filaAnterior = filaActual;
                }

                strUltimoNumeroAsiento = filaActual[NOMBRE_CAMPO_NUMERO_ASIENTO].ToString();
            }

            // Flushes the last asiento, whose end is not marked by any change of number.
            if (laTablaApuntes.Rows.Count > 0)
            {
                filasSueltas = laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560410916) + strListaIdApuntes + StringLookup.j(-1560410904));
                if (filasSueltas.Length > 0)
                {
                    CrearSubasiento(StringLookup.j(-1560411779), StringLookup.j(-1560411779), string.Empty, filasSueltas, Convert.ToInt32(filaAnterior[NOMBRE_CAMPO_IDAPUNTE]), 0, null, false, false);
                }
            }
        }
        /// <summary>
        /// Linear scan over every apunte of every subasiento, comparing ids read from their rows.
        /// CrearSubasientosApuntesSueltos calls it once per table row.
        /// </summary>
        private bool ApunteEnAlgunSubasiento(int idApunte)
        {
            foreach (KeyValuePair<string, SubAsiento> subasientoActual in subasientos.listaSubAsientos)
            {
                SubAsiento subAsiento = subasientoActual.Value;
                foreach (KeyValuePair<string, Apunte> apunteDelSubAsientoActual in subAsiento.listaApuntes)
                {
                    Apunte apunte = apunteDelSubAsientoActual.Value;
                    if (Convert.ToInt32(apunte.filaApunte[NOMBRE_CAMPO_IDAPUNTE]) == idApunte)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Returns false when any id in the string belongs to an entry already taken. Ids not
        /// present in listaApuntes count as free, and an empty string gives true. Empty pieces from
        /// the split are skipped.
        /// </summary>
        private bool ApuntesCombinacionLibres(string idsCombinados, List<tipoApunteSeparacion> listaApuntes)
        {
            string[] listaIds = idsCombinados.Split(',');
            foreach (string idActual in listaIds)
            {
                foreach (tipoApunteSeparacion apunteActual in listaApuntes)
                {
                    if (!string.IsNullOrEmpty(idActual))
                    {
                        if (apunteActual.idApunte.ToString() == idActual && apunteActual.apunteYaEnAlgunSubasiento)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
        private bool TiposSubasientoCompatibles(string tipoSubasientoOrigen, string tipoSubasientoDestino)
        {
            return false;
        }
        /// <summary>
        /// Examples: "3" gives 25 and "20" gives 41. A non-numeric string makes Convert throw, and
        /// the result is 0. Convert.ToInt32 of a null string is 0, which gives 22.
        /// </summary>
        private int ObtenerTipoSubasiento(string tipoSubasiento)
        {
            try
            {
                if (Convert.ToInt32(tipoSubasiento) < 20)
                {
                    return Convert.ToInt32(tipoSubasiento) + 22;
                }

                return Convert.ToInt32(tipoSubasiento) + 21;
            }
            catch
            {
            }

            return 0;
        }
        /// <summary>
        /// "1" gives 4, a non-numeric string gives 0, and null converts to 0 and gives 3.
        /// </summary>
        private int ObtenerTipoSecundario(string tipoSubasiento)
        {
            try
            {
                return Convert.ToInt32(tipoSubasiento) + 3;
            }
            catch
            {
            }

            return 0;
        }
        #endregion

        #region Combinatoria

        /// <summary>
        /// Sorts the asiento's free apuntes into groups keyed by esLocalizador, esOtros,
        /// esPrincipal and STap. Each group holds every candidate subset of its apuntes. The search
        /// then looks for one subset per group whose amounts sum to zero.
        /// </summary>
        private void AjustarCombinatoria(List<tipoApunteSeparacion> listaApuntes, DataTable laTablaApuntes)
        {
            // The groups are rebuilt from scratch for each asiento, so no group state carries over
            // between asientos.
            combinatorias = new List<tipoCombinatoria>();
            foreach (tipoApunteSeparacion apunteActual in listaApuntes)
            {
                if (ExisteCombinatoria(apunteActual))
                {
                    AnnadirACombinatoriaExistente(apunteActual);
                }
                else
                {
                    CrearCombinatoriaParaApunte(apunteActual);
                }
            }

            // With a single group there is nothing to combine across groups, so no search runs.
            if (combinatorias.Count > 1)
            {
                BuscarCombinacion(0, 0, string.Empty, listaApuntes, laTablaApuntes);
            }
        }
        /// <summary>
        /// Example: with groups of 2 and 3 combinations, positions (0, 2) move to (1, 0), and at
        /// (1, 2) the method returns false.
        /// </summary>
        private bool SiguienteCombinacion()
        {
            List<tipoCombinatoria> listaCombinatorias = combinatorias;
            int posicion = listaCombinatorias.Count - 1;
            while (posicion >= 0)
            {
                // Advances the last group that still has untried combinations, like the rightmost
                // digit of an odometer. Groups to its right reset to 0. The
                // method returns false once every group is at its last combination.
                int posicionActual = listaCombinatorias[posicion].posicionEltoDeListaACombinar;
                int posicionUltima = listaCombinatorias[posicion].listaCombinaciones.Count - 1;
                if (posicionActual < posicionUltima)
                {
                    // tipoCombinatoria is a struct, so a copy is changed and written back.
                    // Assigning to a field of listaCombinatorias[posicion] directly would not
                    // compile.
                    tipoCombinatoria combinatoria = listaCombinatorias[posicion];
                    combinatoria.posicionEltoDeListaACombinar = combinatoria.posicionEltoDeListaACombinar + 1;
                    listaCombinatorias[posicion] = combinatoria;
                    for (int i = posicion + 1; i < listaCombinatorias.Count; i++)
                    {
                        tipoCombinatoria siguiente = listaCombinatorias[i];
                        siguiente.posicionEltoDeListaACombinar = 0;
                        listaCombinatorias[i] = siguiente;
                    }

                    return true;
                }

                posicion--;
            }

            return false;
        }
        /// <summary>
        /// Depth-first over the groups. posicion is the group being added; importe and
        /// idsCombinados hold the running sum and the ids chosen so far. At the end of the groups
        /// it either creates a subasiento for a zero sum of free apuntes or moves on to the next
        /// selection, restarting from group 0.
        /// </summary>
        private void BuscarCombinacion(int posicion, decimal importe, string idsCombinados, List<tipoApunteSeparacion> listaApuntes, DataTable laTablaApuntes)
        {
            List<tipoCombinatoria> listaCombinatorias = combinatorias;
            if (posicion == listaCombinatorias.Count)
            {
                // Example: group 0 offers {A 100}; group 1 offers B -60, C -40 and B+C -100. A+B =
                // 40 fails and A+C = 60 fails, but A+B+C = 0 matches and becomes a subasiento.
                // Group 0 has no further combination, so the search ends.
                if (Math.Round(importe, 2) == 0 && ApuntesCombinacionLibres(idsCombinados, listaApuntes))
                {
                    CrearSubasientoCombinacion(idsCombinados, listaApuntes, laTablaApuntes);
                    // After a match only the first group is advanced, and the others are reset.
                    // When the first group is already at its last combination, the search ends
                    // without trying further combinations of the later groups.
                    if (combinatorias[0].posicionEltoDeListaACombinar < combinatorias[0].listaCombinaciones.Count - 1)
                    {
                        tipoCombinatoria primera = listaCombinatorias[0];
                        primera.posicionEltoDeListaACombinar = primera.posicionEltoDeListaACombinar + 1;
                        listaCombinatorias[0] = primera;
                        for (int i = 1; i < combinatorias.Count; i++)
                        {
                            tipoCombinatoria siguiente = listaCombinatorias[i];
                            siguiente.posicionEltoDeListaACombinar = 0;
                            listaCombinatorias[i] = siguiente;
                        }

                        BuscarCombinacion(0, 0, string.Empty, listaApuntes, laTablaApuntes);
                    }

                    return;
                }

                // No match: the odometer advances and the search restarts. When every group is
                // exhausted, it ends.
                if (SiguienteCombinacion())
                {
                    BuscarCombinacion(0, 0, string.Empty, listaApuntes, laTablaApuntes);
                }

                return;
            }

            List<tipoSumaImporte> combinaciones = listaCombinatorias[posicion].listaCombinaciones;
            int posicionElto = listaCombinatorias[posicion].posicionEltoDeListaACombinar;
            // Stops going deeper once any apunte already chosen has been taken. In that case the
            // search moves on to the next selection.
            if (ApuntesCombinacionLibres(idsCombinados, listaApuntes))
            {
                // This group's current ids are placed in front of the earlier ones, so the final
                // string lists the last group first and ends with the separator.
                BuscarCombinacion(posicion + 1, importe + combinaciones[posicionElto].debemenoshaberEltosCombinados, combinaciones[posicionElto].eltosCombinados + StringLookup.j(-1560411464) + idsCombinados, listaApuntes, laTablaApuntes);
            }
            else if (SiguienteCombinacion())
            {
                BuscarCombinacion(0, 0, string.Empty, listaApuntes, laTablaApuntes);
            }
        }
        /// <summary>
        /// Creates one subasiento from the ids of a zero-sum selection. For each id it gathers
        /// every candidate entry with that id from apuntesSeparacion and marks the id as taken in
        /// the asiento's free list, so later ApuntesCombinacionLibres checks reject it.
        /// CrearSubasiento then marks the same entries in apuntesSeparacion. Precondition: at least
        /// one id is found, since the type comes from the first gathered entry.
        /// </summary>
        private void CrearSubasientoCombinacion(string idsCombinados, List<tipoApunteSeparacion> listaApuntesSeparacion, DataTable laTablaApuntes)
        {
            int difContrapar = 0;
            string strConstrapar = string.Empty;
            DataRow[] IdApuntesXSeleccionables = laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560410916) + idsCombinados + StringLookup.j(-1560411513));

            List<tipoApunteSeparacion> apuntesDelNumeroAsiento = new List<tipoApunteSeparacion>();
            List<tipoApunteSeparacion> combinatoriaPorId;
            string[] consultaCombinatoria = idsCombinados.Split(',');
            foreach (string idApunteXContrapartida in consultaCombinatoria)
            {
                if (!string.IsNullOrEmpty(idApunteXContrapartida))
                {
                    combinatoriaPorId = BuscarApuntesPorId(Convert.ToInt32(idApunteXContrapartida), apuntesSeparacion);
                    for (int e = 0; e < combinatoriaPorId.Count; e++)
                    {
                        apuntesDelNumeroAsiento.Add(combinatoriaPorId[e]);
                        MarcarApunteEnSubasiento(combinatoriaPorId[e], listaApuntesSeparacion);
                    }

                    combinatoriaPorId = BuscarApuntesPorId(Convert.ToInt32(idApunteXContrapartida), listaApuntesSeparacion);
                    for (int e = 0; e < combinatoriaPorId.Count; e++)
                    {
                        // The principal id and subcuenta come from the last principal entry found
                        // for any id. With none found, the subasiento gets 0 and an empty
                        // subcuenta.
                        if (combinatoriaPorId[e].esPrincipal)
                        {
                            difContrapar = combinatoriaPorId[e].idApunte;
                            strConstrapar = combinatoriaPorId[e].codSubcta;
                        }
                    }
                }
            }

            CrearSubasiento(apuntesDelNumeroAsiento[0].tipoSubasiento, StringLookup.j(-1560411779), strConstrapar, IdApuntesXSeleccionables, difContrapar, 0, apuntesDelNumeroAsiento, false, false);
        }
        /// <summary>
        /// Sets apunteYaEnAlgunSubasiento on every entry of listaApuntes with this idApunte, not
        /// only on the entry passed, because one row can appear in several candidates. FindIndex
        /// resumes after each hit.
        /// </summary>
        private void MarcarApunteEnSubasiento(tipoApunteSeparacion apunte, List<tipoApunteSeparacion> listaApuntes)
        {
            valorBusqueda = apunte.idApunte.ToString();
            int inicio = 0;
            int posicion = 0;
            while (inicio != -1)
            {
                posicion = listaApuntes.FindIndex(inicio, CoincideIdApunte);
                if (posicion != -1)
                {
                    // Struct element: the copy is updated and stored back by index.
                    tipoApunteSeparacion apunteMarcado = listaApuntes[posicion];
                    apunteMarcado.apunteYaEnAlgunSubasiento = true;
                    listaApuntes[posicion] = apunteMarcado;
                    inicio = posicion + 1;
                }
                else
                {
                    inicio = -1;
                }
            }
        }
        /// <summary>
        /// Adds the apunte to the group with the same key and recomputes that group's combinations.
        /// ExisteCombinatoria returned true beforehand, so a match exists. Groups are created only
        /// for keys not yet present, so exactly one group matches.
        /// </summary>
        private void AnnadirACombinatoriaExistente(tipoApunteSeparacion apunte)
        {
            int posicion = 0;
            int posicionEncontrada = 0;
            foreach (tipoCombinatoria combinatoria in combinatorias)
            {
                if (combinatoria.esLocalizador == apunte.esLocalizador && combinatoria.esOtros == apunte.esOtros && combinatoria.esPrincipal == apunte.esPrincipal && combinatoria.sTap == apunte.STap)
                {
                    // This works inside foreach because the List is shared by the struct copy and
                    // the stored element. listaCombinaciones is reassigned instead, so that change
                    // is written back below.
                    combinatoria.apuntesSeparacion.Add(apunte);
                    posicionEncontrada = posicion;
                }

                posicion++;
            }

            tipoCombinatoria combinatoriaEncontrada = combinatorias[posicionEncontrada];
            combinatoriaEncontrada.listaCombinaciones = CalcularCombinaciones(combinatoriaEncontrada.apuntesSeparacion);
            combinatorias[posicionEncontrada] = combinatoriaEncontrada;
        }
        /// <summary>
        /// FU counts as obligatory here, as it does in ContarObligatorios.
        /// </summary>
        private void CrearCombinatoriaParaApunte(tipoApunteSeparacion apunte)
        {
            AnnadirCombinatoria(apunte.tipoObligatorio == tipoObligatorio.SI || apunte.tipoObligatorio == tipoObligatorio.FU, apunte, apunte.tipoSubasiento, apunte.STap, apunte.esLocalizador, apunte.esPrincipal, apunte.esOtros);
        }
        private bool ExisteCombinatoria(tipoApunteSeparacion apunte)
        {
            foreach (tipoCombinatoria combinatoria in combinatorias)
            {
                if (combinatoria.esLocalizador == apunte.esLocalizador && combinatoria.esOtros == apunte.esOtros && combinatoria.esPrincipal == apunte.esPrincipal && combinatoria.sTap == apunte.STap)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// A new group holds a single apunte, so it has one combination and starts at position 0.
        /// </summary>
        private void AnnadirCombinatoria(bool esObligatorio, tipoApunteSeparacion apunte, string tipoSubasiento, tipoSTap sTap, bool esLocalizador, bool esPrincipal, bool esOtros)
        {
            tipoCombinatoria nuevaCombinatoria = new tipoCombinatoria();
            nuevaCombinatoria.esObligatorio = esObligatorio;
            nuevaCombinatoria.apuntesSeparacion = new List<tipoApunteSeparacion>();
            nuevaCombinatoria.apuntesSeparacion.Add(apunte);
            nuevaCombinatoria.listaCombinaciones = CalcularCombinaciones(nuevaCombinatoria.apuntesSeparacion);
            nuevaCombinatoria.posicionEltoDeListaACombinar = 0;
            nuevaCombinatoria.esLocalizador = esLocalizador;
            nuevaCombinatoria.esPrincipal = esPrincipal;
            nuevaCombinatoria.esOtros = esOtros;
            nuevaCombinatoria.sTap = sTap;
            combinatorias.Add(nuevaCombinatoria);
        }
        /// <summary>
        /// Lists candidate subsets with their ids and summed amounts. It gives each single apunte,
        /// then, for each size k from 2 up, a run of k-1 consecutive apuntes followed by any one
        /// later apunte. For up to three apuntes this is every subset. For four (A, B, C, D) it
        /// yields 14 entries, including A+B+D but not A+C+D. In general n apuntes give n + C(n+1,
        /// 3) entries, so 9 apuntes give 129.
        /// </summary>
        private List<tipoSumaImporte> CalcularCombinaciones(List<tipoApunteSeparacion> listaApuntes)
        {
            List<tipoSumaImporte> combinaciones = new List<tipoSumaImporte>();
            foreach (tipoApunteSeparacion apunteActual in listaApuntes)
            {
                tipoSumaImporte sumaImporte = new tipoSumaImporte();
                sumaImporte.eltosCombinados = apunteActual.idApunte.ToString();
                sumaImporte.debemenoshaberEltosCombinados = apunteActual.debemenoshaber;
                combinaciones.Add(sumaImporte);
            }

            for (int tamanno = 2; tamanno <= listaApuntes.Count; tamanno++)
            {
                int longitudPrefijo = tamanno - 1;
                // inicio stops where a full prefix still leaves room for a last apunte: for 4
                // apuntes and size 3, prefixes start at 0 and 1.
                for (int inicio = 0; inicio < listaApuntes.Count - longitudPrefijo; inicio++)
                {
                    decimal importePrefijo = 0;
                    string prefijo = ConcatenarIdApuntes(listaApuntes, inicio, longitudPrefijo, ref importePrefijo);
                    for (int fin = inicio + longitudPrefijo; fin < listaApuntes.Count; fin++)
                    {
                        tipoSumaImporte sumaImporte = new tipoSumaImporte();
                        sumaImporte.eltosCombinados = prefijo + StringLookup.j(-1560411464) + listaApuntes[fin].idApunte.ToString();
                        sumaImporte.debemenoshaberEltosCombinados = listaApuntes[fin].debemenoshaber + importePrefijo;
                        combinaciones.Add(sumaImporte);
                    }
                }
            }

            return combinaciones;
        }
        /// <summary>
        /// Joins longitud ids starting at inicio and adds their amounts to importe, which the
        /// caller starts at 0. Example: ids 7, 8, 9 with inicio 1 and longitud 2 give 8 and 9
        /// joined, and importe becomes their sum.
        /// </summary>
        private string ConcatenarIdApuntes(List<tipoApunteSeparacion> listaApuntes, int inicio, int longitud, ref decimal importe)
        {
            string resultado = string.Empty;
            bool primeroAnnadido = false;
            for (int i = inicio; i < inicio + longitud; i++)
            {
                if (!primeroAnnadido)
                {
                    resultado = resultado + listaApuntes[i].idApunte.ToString();
                    importe = importe + listaApuntes[i].debemenoshaber;
                    primeroAnnadido = true;
                }
                else
                {
                    resultado = resultado + StringLookup.j(-1560411464) + listaApuntes[i].idApunte.ToString();
                    importe = importe + listaApuntes[i].debemenoshaber;
                }
            }

            return resultado;
        }
        #endregion

        #region Filtros Apuntes
        /// <summary>
        /// Each Filtro* method describes one document family for CrearFiltroConsulta: a type string
        /// shared by all its rows, a localizador consulta, a principal consulta, otros consultas
        /// with their own step and obligation, and the number of SI/FU entries
        /// TieneObligatoriosCompletos requires. Here the localizador is not principal and the
        /// principal is FU, so a complete candidate needs the localizador plus at least one
        /// principal row.
        /// </summary>
        private void FiltroFacturaEstandarRecapitulativaRecibida(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411806);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorFacturaEstandarRecapitulativaRecibida, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalFacturaEstandarRecapitulativaRecibida, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_1, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            // The three otros consultas are NO, so they never count toward the 2 obligatorios.
            // Their distinct steps put them in separate combinatoria groups.
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroFacturaEstandarRecapitulativaEmitida(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411806);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorFacturaEstandarRecapitulativaEmitida, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalFacturaEstandarRecapitulativaEmitida, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaEstandarRecapitulativaEmitida_1, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaEstandarRecapitulativaEmitida_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaEstandarRecapitulativaEmitida_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// Same layout as the estándar filters but with a separate type string, which
        /// EsSubasientoSinPrincipal also accepts.
        /// </summary>
        private void FiltroFacturaRectificativaRecibida(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411472);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorFacturaRectificativaRecibida, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalFacturaRectificativaRecibida, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaRectificativaRecibida_1, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaRectificativaRecibida_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaRectificativaRecibida_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroFacturaRectificativaEmitida(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411472);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorFacturaRectificativaEmitida, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalFacturaRectificativaEmitida, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaRectificativaEmitida_1, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaRectificativaEmitida_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosFacturaRectificativaEmitida_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// The single otros consulta is NO, so the 2 obligatorios must come from the localizador
        /// and a principal row.
        /// </summary>
        private void FiltroPagoCobroPositivo(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411642);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorPagoCobroPositivo, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalPagoCobroPositivo, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosPagoCobroPositivo, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroPagoCobroNegativo(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411642);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorPagoCobroNegativo, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalPagoCobroNegativo, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosPagoCobroNegativo, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// The localizador is flagged principal and the principal filter is empty, so the 2
        /// obligatorios come from the localizador and a row of the first otros consulta, which is
        /// SI. The positive and negative families share one type string.
        /// </summary>
        private void FiltroMovimiento_Financiero_Positivo(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410910);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorMovFinancieroPositivo, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPincipalMovFinancieroPositivo, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosMovFinancieroPositivo_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosMovFinancieroPositivo_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroMovimiento_Financiero_Negativo(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410910);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorMovFinancieroNegativo, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPincipalMovFinancieroNegativo, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosMovFinancieroNegativo_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosMovFinancieroNegativo_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// Abono, AmortPrestamo, Leasing and VentaContrato share this type string and this shape:
        /// the localizador is principal, the principal filter is empty, and the first otros
        /// consulta is SI.
        /// </summary>
        private void FiltroAbono(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410883);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorAbono, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalAbono, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosAbono_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosAbono_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosAbono_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroAmortPrestamo(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410883);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorAmortPrestamo, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalAmortPrestamo, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosAmortPrestamo_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosAmortPrestamo_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosAmortPrestamo_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroLeasing(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410883);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorLeasing, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalLeasing, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosLeasing_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosLeasing_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosLeasing_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        private void FiltroVentaContrato(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410883);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorVentaContrato, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalVentaContrato, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaContrato_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaContrato_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaContrato_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// Only 1 obligatorio is required, which the localizador alone meets. The SI on the second
        /// otros consulta adds to the count but is not needed.
        /// </summary>
        private void FiltroReciboPrestNormal(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411608);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorReciboPrestNormal, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalReciboPrestNormal, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboPrestNormal_1, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboPrestNormal_2, false, false, true, tipoSTap.Step02, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboPrestNormal_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboPrestNormal_4, false, false, true, tipoSTap.Step04, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 1);
        }
        /// <summary>
        /// The localizador is not principal here, so 4 obligatorios means the localizador, at least
        /// one principal row (FU) and rows for both SI otros consultas, or repeated matches that
        /// reach the same count.
        /// </summary>
        private void FiltroReciboLeasing(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411608);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorReciboLeasing, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalReciboLeasing, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboLeasing_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboLeasing_2, false, false, true, tipoSTap.Step02, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboLeasing_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosReciboLeasing_4, false, false, true, tipoSTap.Step04, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 4);
        }
        /// <summary>
        /// Same shape as the Mov. financiero families: the localizador is principal, and the 2
        /// obligatorios come from it and the SI first otros consulta.
        /// </summary>
        private void FiltroCompraProdFinan(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410892);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorCompraProdFinan, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalCompraProdFinan, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosCompraProdFinan_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosCompraProdFinan_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// The second to fifth otros consultas all use Step02, so their free apuntes fall into one
        /// combinatoria group.
        /// </summary>
        private void FiltroVentaProdFinan(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560410892);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorVentaProdFinan, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalVentaProdFinan, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaProdFinan_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaProdFinan_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaProdFinan_3, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaProdFinan_4, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVentaProdFinan_5, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// The localizador is not principal and the principal is FU. Each otros consulta uses its
        /// own step from Step02 to Step06, giving separate combinatoria groups.
        /// </summary>
        private void FiltroNominas(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411631);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorNominas, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalNominas, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosNominas_1, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosNominas_2, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosNominas_3, false, false, true, tipoSTap.Step04, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosNominas_4, false, false, true, tipoSTap.Step05, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosNominas_5, false, false, true, tipoSTap.Step06, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// Only 1 obligatorio is required, which the localizador meets. The otros steps skip
        /// Step03.
        /// </summary>
        private void FiltroIVA(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411121);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorIVA, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalIVA, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosIVA_1, false, false, true, tipoSTap.Step01, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosIVA_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosIVA_3, false, false, true, tipoSTap.Step04, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosIVA_4, false, false, true, tipoSTap.Step05, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 1);
        }
        /// <summary>
        /// No otros consultas, and the principal is SI rather than FU. This family shares its type
        /// string with IVA and both Ejercicio families.
        /// </summary>
        private void FiltroSS(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411121);
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, AnnadirTipoConsulta(_filtroLocalizadorSS, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), AnnadirTipoConsulta(_filtroPrincipalSS, false, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), new List<tipoConsulta>(), 2);
        }
        /// <summary>
        /// The 2 obligatorios come from the localizador, which is principal, and the first otros
        /// consulta, which is SI.
        /// </summary>
        private void FiltroEjercicioPerdidas(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411121);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorEjercicioPerdidas, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalEjercicioPerdidas, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosEjercicioPerdidas_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosEjercicioPerdidas_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// Same as Pérdidas, with an extra NO otros consulta at Step03.
        /// </summary>
        private void FiltroEjercicioGanancias(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411121);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorEjercicioGanancias, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalEjercicioGanancias, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosEjercicioGanancias_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosEjercicioGanancias_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosEjercicioGanancias_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// Both the localizador and the principal rows are flagged principal.
        /// ObtenerSubcuentaPrincipal returns the localizador's subcuenta because that entry is
        /// added first.
        /// </summary>
        private void FiltroIRPF(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411130);
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, AnnadirTipoConsulta(_filtroLocalizadorIRPF, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), AnnadirTipoConsulta(_filtroPrincipalIRPF, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento), new List<tipoConsulta>(), 2);
        }
        /// <summary>
        /// The localizador is not principal and the principal is SI; both Efectos families share
        /// this type string.
        /// </summary>
        private void FiltroEfectosEmitidos(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411119);
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, AnnadirTipoConsulta(_filtroLocalizadorEfectosEmitidos, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), AnnadirTipoConsulta(_filtroPrincipalEfectosEmitidos, false, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), new List<tipoConsulta>(), 2);
        }
        private void FiltroEfectosRecibidos(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411119);
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, AnnadirTipoConsulta(_filtroLocalizadorEfectosRecibidos, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), AnnadirTipoConsulta(_filtroPrincipalEfectosRecibidos, false, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), new List<tipoConsulta>(), 2);
        }
        /// <summary>
        /// The principal filter is empty and the localizador is principal, so 3 obligatorios means
        /// the localizador plus rows for both SI otros consultas. The last two otros consultas
        /// share Step02 and therefore one combinatoria group.
        /// </summary>
        private void FiltroCobroEfectosDesc(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411096);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorCobroEfectosDesc, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalCobroEfectosDesc, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosCobroEfectosDesc_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosCobroEfectosDesc_2, false, false, true, tipoSTap.Step02, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosCobroEfectosDesc_3, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 3);
        }
        /// <summary>
        /// The 2 obligatorios come from the localizador and the first otros consulta, which is SI.
        /// </summary>
        private void FiltroVencimientoEfectosDesc(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411101);
            tipoConsulta consultaLocalizador = AnnadirTipoConsulta(_filtroLocalizadorVencimientoEfectosDesc, true, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento);
            tipoConsulta consultaPrincipal = AnnadirTipoConsulta(_filtroPrincipalVencimientoEfectosDesc, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento);
            List<tipoConsulta> consultasOtros = new List<tipoConsulta>();
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVencimientoEfectosDesc_1, false, false, true, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVencimientoEfectosDesc_2, false, false, true, tipoSTap.Step02, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVencimientoEfectosDesc_3, false, false, true, tipoSTap.Step03, tipoObligatorio.NO, strTipoSubasiento));
            consultasOtros.Add(AnnadirTipoConsulta(_filtroOtrosVencimientoEfectosDesc_4, false, false, true, tipoSTap.Step04, tipoObligatorio.NO, strTipoSubasiento));
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, consultaLocalizador, consultaPrincipal, consultasOtros, 2);
        }
        /// <summary>
        /// This type string is the one CrearSubasiento handles row by row, so a candidate of this
        /// family becomes one subasiento per row, or none if its first two rows share a subcuenta.
        /// </summary>
        private void FiltroPagoIntermedio(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411633);
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, AnnadirTipoConsulta(_filtroLocalizadorPagoIntermedio, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), AnnadirTipoConsulta(_filtroPrincipalPagoIntermedio, false, true, false, tipoSTap.Step01, tipoObligatorio.FU, strTipoSubasiento), new List<tipoConsulta>(), 2);
        }
        /// <summary>
        /// Uses the same type as PagoIntermedio, but its principal is SI rather than FU.
        /// </summary>
        private void FiltroPagoIntermedio_TraspasoTerceros(DataTable laTablaApuntes, ref int intPosUltmoSubasientoCreado, string strNumeroAsiento)
        {
            string strTipoSubasiento = StringLookup.j(-1560411633);
            CrearFiltroConsulta(laTablaApuntes, ref intPosUltmoSubasientoCreado, strNumeroAsiento, AnnadirTipoConsulta(_filtroLocalizadorPagoIntermedio_TraspasoTerceros, true, false, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), AnnadirTipoConsulta(_filtroPrincipalPagoIntermedio_TraspasoTerceros, false, true, false, tipoSTap.Step01, tipoObligatorio.SI, strTipoSubasiento), new List<tipoConsulta>(), 2);
        }
        #endregion

        #region Búsquedas

        /// <summary>
        /// Returns copies of the entries with this asiento number. A null or empty list is returned
        /// unchanged.
        /// </summary>
        private List<tipoApunteSeparacion> SacarApuntesPorNumeroAsiento(string strNumeroAsiento, List<tipoApunteSeparacion> listaApuntes)
        {
            if (listaApuntes != null && listaApuntes.Count != 0)
            {
                valorBusqueda = strNumeroAsiento;
                return listaApuntes.FindAll(CoincideNumeroAsiento);
            }

            return listaApuntes;
        }
        /// <summary>
        /// Returns copies of all candidate entries with this id, taken at the moment of the call,
        /// whether taken or not.
        /// </summary>
        private List<tipoApunteSeparacion> SacarApuntesSegunSubasiento(int idSubActual, DataTable laTablaApuntes)
        {
            idSubasientoBusqueda = idSubActual;
            return apuntesSeparacion.FindAll(CoincideIdSubasiento);
        }
        /// <summary>
        /// Returns every row of the candidate, taken or not, selected from laTablaApuntes through
        /// an id list.
        /// </summary>
        private DataRow[] ObtenerFilasSubasiento(int idSubActual, DataTable laTablaApuntes)
        {
            idSubasientoBusqueda = idSubActual;
            List<tipoApunteSeparacion> combinatoriaIdsOriginales = apuntesSeparacion.FindAll(CoincideIdSubasiento);
            string where = StringLookup.j(-1560411613);
            foreach (tipoApunteSeparacion combinatorias in combinatoriaIdsOriginales)
            {
                where = where + combinatorias.idApunte + StringLookup.j(-1560411464);
            }

            where = where + StringLookup.j(-1560411598);
            return laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411571) + where);
        }
        /// <summary>
        /// Sums debe minus haber over the candidate's still-free rows and requires exactly 0 with
        /// at least one row; unlike SumarDebeMenosHaber, there is no rounding. Example: free rows
        /// 100, -60 and -40 balance; if the -40 row is already taken, 100 - 60 = 40 does not.
        /// </summary>
        private bool SubasientoCuadrado(int idSubActual, List<tipoApunteSeparacion> subasientoList, DataTable laTablaApuntes)
        {
            DataRow[] filasSubasiento = ObtenerFilasLibresSubasiento(idSubActual, laTablaApuntes);
            decimal importeTotal = 0;
            foreach (DataRow fila in filasSubasiento)
            {
                importeTotal += (Convert.ToDecimal(fila[NOMBRE_CAMPO_DEBE]) - Convert.ToDecimal(fila[NOMBRE_CAMPO_HABER]));
            }

            return importeTotal == 0 && filasSubasiento.Length > 0;
        }
        /// <summary>
        /// Like ObtenerFilasSubasiento, but only ids whose entry is not yet taken go into the list.
        /// </summary>
        private DataRow[] ObtenerFilasLibresSubasiento(int idSubActual, DataTable laTablaApuntes)
        {
            idSubasientoBusqueda = idSubActual;
            List<tipoApunteSeparacion> combinatoriaIdsOriginales = apuntesSeparacion.FindAll(CoincideIdSubasiento);
            string where = StringLookup.j(-1560411613);
            foreach (tipoApunteSeparacion combinatorias in combinatoriaIdsOriginales)
            {
                if (!combinatorias.apunteYaEnAlgunSubasiento)
                {
                    where = where + combinatorias.idApunte + StringLookup.j(-1560411464);
                }
            }

            where = where + StringLookup.j(-1560411598);
            return laTablaApuntes.Select(NOMBRE_CAMPO_IDAPUNTE + StringLookup.j(-1560411571) + where);
        }
        /// <summary>
        /// Counts SI and FU entries, whether taken or not. NO entries do not count.
        /// </summary>
        private int ContarObligatorios(List<tipoApunteSeparacion> subasientoList)
        {
            int count = 0;
            foreach (tipoApunteSeparacion sumaImporte in subasientoList)
            {
                if (sumaImporte.tipoObligatorio == tipoObligatorio.SI || sumaImporte.tipoObligatorio == tipoObligatorio.FU)
                {
                    count++;
                }
            }

            return count;
        }
        /// <summary>
        /// Compares the count with the first entry's numeroTotalObligatorios, which every entry of
        /// a candidate shares. Precondition: the list is not empty.
        /// </summary>
        private bool TieneObligatoriosCompletos(List<tipoApunteSeparacion> subasientoList)
        {
            return ContarObligatorios(subasientoList) >= subasientoList[0].numeroTotalObligatorios;
        }
        /// <summary>
        /// Returns the subcuenta of the first entry flagged principal, or an empty string when none
        /// is.
        /// </summary>
        private string ObtenerSubcuentaPrincipal(List<tipoApunteSeparacion> importeActu)
        {
            foreach (tipoApunteSeparacion sumaImporte in importeActu)
            {
                if (sumaImporte.esPrincipal)
                {
                    return sumaImporte.codSubcta;
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Returns the id of the first entry flagged principal, or 0 when none is.
        /// </summary>
        private int ObtenerIdApuntePrincipal(List<tipoApunteSeparacion> importeActu)
        {
            foreach (tipoApunteSeparacion sumaImporte in importeActu)
            {
                if (sumaImporte.esPrincipal)
                {
                    return sumaImporte.idApunte;
                }
            }

            return 0;
        }
        /// <summary>
        /// Predicates for FindAll and FindIndex. They compare against the shared fields
        /// valorBusqueda and idSubasientoBusqueda, which callers set just before searching.
        /// </summary>
        private bool CoincideNumeroAsiento(tipoApunteSeparacion apunte)
        {
            return apunte.numeroAsiento == valorBusqueda;
        }
        private bool CoincideIdSubasiento(tipoApunteSeparacion apunte)
        {
            return apunte.idSubasiento == idSubasientoBusqueda;
        }
        /// <summary>
        /// valorBusqueda is converted on every call. It holds a number whenever this predicate
        /// runs, because only idApunte.ToString() values are stored there for it.
        /// </summary>
        private bool CoincideIdApunte(tipoApunteSeparacion apunte)
        {
            return apunte.idApunte == Convert.ToInt32(valorBusqueda);
        }
        /// <summary>
        /// Unlike SacarApuntesPorNumeroAsiento, this returns null, not the list, for a null or
        /// empty list.
        /// </summary>
        private List<tipoApunteSeparacion> BuscarApuntesPorId(int idApunte, List<tipoApunteSeparacion> listaApuntes)
        {
            if (listaApuntes != null && listaApuntes.Count != 0)
            {
                valorBusqueda = idApunte.ToString();
                return listaApuntes.FindAll(CoincideIdApunte);
            }

            return null;
        }
        #endregion
    }
}
