/*
 * Wraps one DataRow of an accounting entry table and exposes its debit, credit and subaccount code
 * columns as typed properties, plus a GUID string held only in memory. The parameterless
 * constructor builds a new detached row from the "Apuntes_SUB_Generados" table of a fresh
 * ApuntesDS, while the other wraps a caller's row. Setters write only when a row is assigned;
 * getters read the row directly.
 */
using System;
using System.Data;
using Elredor.SubasientosLogic.Data;

namespace Elredor.SubasientosLogic
{
    /// <summary>
    /// Desc: clase para representar un apunte contable
    /// </summary>
    public class Apunte
    {
        #region Enumerados

        public enum TipoDeApunte
        {
            IVA,
            BI,
            TOTAL,
            RETENCION,
            TERCERO,
            BANCO,
            GASTOSBANCARIOS
        }
        public enum DebeHaber
        { 
            Debe,
            Haber
        }

        #endregion

        #region Campos

        private string _GUID;
        /// <summary>
        /// Backing row for every data property; columns Debe, Haber and CodigoSubCuenta are read
        /// and written here.
        /// </summary>
        private DataRow _filaApunte;

        #endregion //Campos

        #region Constructores

        public Apunte()
        {
            ApuntesDS apuntesDS = new ApuntesDS();
            filaApunte = apuntesDS.Tables["Apuntes_SUB_Generados"].NewRow();
            // The GUID is assigned after filaApunte because the GUID setter ignores values while
            // no row is set.
            GUID = Guid.NewGuid().ToString().Trim();
        }

        public Apunte(DataRow apunte)
        {
            filaApunte = apunte;
            GUID = Guid.NewGuid().ToString().Trim();
            //Si el apunte no había sido asignado como parte de xml Datagrid, terminaba con RowState=DataRowState.Added
            apunte.AcceptChanges();
        }

        #endregion


        #region Propiedades

        /// <summary>
        /// GUID para poder identificar los apuntes
        /// </summary>
        public string GUID
        {
            get
            {
                return _GUID;
            }
            set
            {
                // With no row, the assignment is dropped and _GUID keeps its previous value, null
                // at first.
                if (filaApunte != null)
                    _GUID = value;
            }
        }

        public DataRow filaApunte
        {
            get
            {
                return _filaApunte;
            }
            set
            {
                _filaApunte = value;
            }
        }

        public decimal debe
        {
            get
            {
                // A DBNull column reads as 0, so an empty debit and an explicit zero look the
                // same.
                if (filaApunte["Debe"] != System.DBNull.Value)
                    return System.Convert.ToDecimal(filaApunte["Debe"]);
                return 0;
            }
            set
            {
                if (filaApunte != null)
                    filaApunte["Debe"] = value;
            }
        }

        public decimal haber
        {
            get
            {
                if (filaApunte["Haber"] != System.DBNull.Value)
                    return System.Convert.ToDecimal(filaApunte["Haber"]);
                return 0;
            }
            set
            {
                if (filaApunte != null)
                    filaApunte["Haber"] = value;
            }
        }

        public string codigoSubcuenta
        {
            get
            {
                // DBNull turns into an empty string through ToString, and surrounding spaces are
                // removed, so " 4300 " reads as "4300".
                if (string.IsNullOrEmpty(filaApunte["CodigoSubCuenta"].ToString().Trim()))
                    return string.Empty;
                return filaApunte["CodigoSubCuenta"].ToString().Trim();
            }
            set
            {
                // Stored as given, untrimmed; only the getter trims.
                if (filaApunte != null)
                    filaApunte["CodigoSubCuenta"] = value;
            }
        }

        #endregion //Propiedades
    }
}
