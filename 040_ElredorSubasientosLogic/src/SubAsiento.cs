/*
 * Models one sub-entry built from a set of ledger-line DataRows, and keeps those rows twice: as
 * Apunte objects in a SortedList keyed by each Apunte's GUID, and as copies in a DataTable cloned
 * from the first row's table. Every constructor first loads that list and then calls
 * ConstructorPrivado. ConstructorPrivado creates a new row from SubasientoDS's sub-entry table,
 * gives the object a fresh GUID string and sets the two eDoc columns to 0. Most properties pair a
 * private field with a column of that row: a setter writes both, and a getter returns the field
 * unless it still holds its default (esFalse, 0, MinValue or string.Empty), in which case it reads
 * the row. The getApunte properties pick rows of the copied table with filters chosen by the
 * numeric type. ObtenerVarSaldo sums debe minus haber over the listed Apuntes on the reference
 * subaccount to produce the balance and its sign flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Elredor.SubasientosLogic.Data;

namespace Elredor.SubasientosLogic
{
    public class SubAsiento
    {
        /// <summary>
        /// Numeric type codes compared as plain ints with tipo_SubAsiento in getApunteLocalizador,
        /// getApunteImpuesto, getApunteRecEquivalencia and ObtenerVarSaldo; none of them equals a
        /// TipoSubAsiento member, whose values run from 0 to 21.
        /// </summary>
        private const int TipoBD_FacturaRecap = 24;
        private const int TipoBD_FacturaRect = 25;
        private const int TipoBD_MovBancario = 27;
        private const int TipoBD_AperturaEjercicio = 28;
        private const int TipoBD_FacturaRecibida = 33;
        private const int TipoBD_FacturaRecapRecibida = 41;
        private const int TipoBD_CierreEjercicio = 43;

        /// <summary>
        /// Apunte objects keyed by GUID; SortedList keeps keys ordered, so ObtenerVarSaldo
        /// enumerates them in GUID string order, not in the order of the input rows.
        /// </summary>
        SortedList<string, Apunte> _listaApuntes;
        /// <summary>
        /// Row that the paired properties mirror; when it is null, setters only store the field and
        /// getters whose field is still at its default return a fixed fallback instead of reading a
        /// column.
        /// </summary>
        DataRow _filaSubasiento;
        int _tipo_Subasiento;
        int _categoria_Subasiento;
        string _codigo_SubctaReferencia;
        int _idApunteRef;
        /// <summary>
        /// These TipoValoresAsignado fields start as esFalse, which the getters treat as not set
        /// and answer from the row instead.
        /// </summary>
        TipoValoresAsignado _subasientoEstaGrapado;
        TipoValoresAsignado _subasientoEstaSaldado;
        TipoValoresAsignado _subasientoCon_eDocOK;
        TipoValoresAsignado _subasientoCon_eDocSincronizado;
        DateTime _subasiento_Fecha;
        int _subasiento_Orden;
        TipoValoresAsignado _subasiento_DebeMenosHaberPositivo;
        decimal _subasiento_Saldo;
        string _subasiento_IDSubasiento;
        /// <summary>
        /// Link to another SubAsiento, only stored and returned by SubasientoGrapaDestino; nothing
        /// in this class assigns it.
        /// </summary>
        SubAsiento _subasiento_GrapaDestino = null;
        /// <summary>
        /// Signed debit-minus-credit figure given to the third constructor; ObtenerVarSaldo returns
        /// it unchanged for TipoBD_CierreEjercicio, while other types recompute the balance from
        /// the Apuntes.
        /// </summary>
        decimal _subasiento_DebeMenosHaber;

        public enum CategoriaSubAsiento
        {
            Apertura = 0,
            Cierre = 1,
            Indivisible = 2
        }
        public enum EmitidaRecibida
        {
            Emitida = 0,
            Recibida = 1
        }

        public enum ValoresIdDocumento
        {
            No_Null = 0,
            Si_Null = 1
        }
        /// <summary>
        /// Three-state flag. Because esFalse is 0 it is also the default of an unassigned field, so
        /// the getters cannot tell an explicit esFalse from an unset one and consult the row in
        /// both cases; esNull held in a field is returned as is.
        /// </summary>
        public enum TipoValoresAsignado
        {
            esFalse = 0,
            esTrue = 1,
            esNull = 2
        }
        
        /// <summary>
        /// Members after Varios take consecutive values, so Apertura_Ejercicio is 1 and
        /// Traspaso_Deudores is 21; when the first constructor stores one of these in
        /// tipo_SubAsiento, the type switches below reach only their default or no case.
        /// </summary>
        public enum TipoSubAsiento
        {
            Varios = 0,
            Apertura_Ejercicio,
            Cierre_Ejercicio,
            Factura_Emitida,
            Factura_Recibida,
            Fusion_Factura_Emitida,
            Fusion_Factura_Recibida,
            Factura_Rect_Emitida,
            Factura_Rect_Recibida,
            Fusion_Factura_Rect_Emitida,
            Fusion_Factura_Rect_Recibida,
            Factura_Recap_Emitida,
            Factura_Recap_Recibida,
            Fusion_Factura_Recap_Emitida,
            Fusion_Factura_Recap_Recibida,
            MovBancario_Cobro,
            MovBancario_Pago,
            Fusion_MovBancario_Cobro,
            Fusion_MovBancario_Pago,
            MovFinanciero,
            Traspaso_Acreedores,
            Traspaso_Deudores,

        };

        /// <summary>
        /// Builds the list, then the row and table, then sets type and category; the setters run
        /// after ConstructorPrivado so the values reach the new row as well as the fields. The
        /// array must be non-null and non-empty, since the loop enumerates it and
        /// ConstructorPrivado reads its first element.
        /// </summary>
        public SubAsiento(DataRow[] cjtoDataRowApuntes, TipoSubAsiento tipoSubAsiento, CategoriaSubAsiento categoriaSubAsiento)
        {
            _listaApuntes = new SortedList<string, Apunte>();
            Apunte apunte;
            foreach (DataRow drApunte in cjtoDataRowApuntes)
            {
                apunte = new Apunte(drApunte);
                AnnadirApunte(apunte);
            }

            ConstructorPrivado(cjtoDataRowApuntes);
            this.tipo_SubAsiento = (int)tipoSubAsiento;
            this.categoria_SubAsiento = (int)categoriaSubAsiento;
        }
        /// <summary>
        /// The null check guards only the loop; ConstructorPrivado still reads element 0 of the
        /// array. Type, category and the other paired fields stay at their defaults, so their
        /// getters answer from the new row's columns.
        /// </summary>
        public SubAsiento(DataRow[] cjtoDataRowApuntes)
        {
            _listaApuntes = new SortedList<string, Apunte>();
            if (cjtoDataRowApuntes != null)
            {
                Apunte apunte;
                foreach (DataRow drApunte in cjtoDataRowApuntes)
                {
                    apunte = new Apunte(drApunte);
                    AnnadirApunte(apunte);
                }
            }
            ConstructorPrivado(cjtoDataRowApuntes);
        }
        /// <summary>
        /// Sets up a sub-entry from given values. _subasiento_DebeMenosHaber and
        /// _codigo_SubctaReferencia are assigned through their fields, so the row's Cuenta column
        /// is not written, while type, category, flags, balance and date go through setters and
        /// reach the row as well.
        /// </summary>
        public SubAsiento(DataRow[] cjtoDataRowApuntes, int idTipoSubasiento, int idCategoriaSubasiento, string codSubctaRef, int idApunteRef, decimal debemenoshaber, bool estaSaldado, bool estaGrapado)
        {
            _listaApuntes = new SortedList<string, Apunte>();
            Apunte apunte;
            foreach (DataRow drApunte in cjtoDataRowApuntes)
            {
                apunte = new Apunte(drApunte);
                AnnadirApunte(apunte);
            }
            this.ConstructorPrivado(cjtoDataRowApuntes);
            this._subasiento_DebeMenosHaber = debemenoshaber;
            this.tipo_SubAsiento = idTipoSubasiento;
            this.categoria_SubAsiento = idCategoriaSubasiento;
            this._codigo_SubctaReferencia = codSubctaRef;
            this.IdApunteRef = idApunteRef;
            // A false argument writes nothing, leaving the field esFalse so the getter keeps
            // reading the row's column.
            if (estaSaldado)
            {
                this.subasientoEstaSaldado = TipoValoresAsignado.esTrue;
            }
            if (estaGrapado)
            {
                this.subasientoEstaGrapado = TipoValoresAsignado.esTrue;
            }
            // Zero counts as not positive. ObtenerVarSaldo below overwrites this flag for every
            // type except TipoBD_AperturaEjercicio and TipoBD_CierreEjercicio, which return before
            // touching it.
            if (debemenoshaber>0)
            {
                this.subasiento_DebeMenosHaberPositivo = TipoValoresAsignado.esTrue;
            }
            else
            {
                this.subasiento_DebeMenosHaberPositivo = TipoValoresAsignado.esFalse;
            }
            // Must follow the assignments of type and reference subaccount, which ObtenerVarSaldo
            // reads. Example: two Apuntes on the reference subaccount with debe 100/haber 0 and
            // debe 0/haber 30 give 70, flag esTrue and saldo 70; swapping the amounts gives -70,
            // flag esFalse and saldo 70.
            this.subasiento_Saldo = ObtenerVarSaldo();
            // The date is the moment of construction, not a value taken from the input rows.
            this.subasientoFecha = DateTime.Now;
        }

        /// <summary>
        /// Replaces filaSubasiento, IDSubasiento and tablaApuntes each time it runs but leaves
        /// listaApuntes alone, so a later call with other rows makes the list and the table hold
        /// different rows.
        /// </summary>
        public void ConstructorPrivado(DataRow[] cjtoDataRowApuntes)
        {
            SubasientoDS ds = new SubasientoDS();
            // NewRow returns a detached row: it has the sub-entry table's columns but is not added
            // to that table's Rows.
            this._filaSubasiento = ds.Tables[TablesDB._tabla_Subasiento].NewRow();
            // The GUID string is kept only in the field; no column of the row receives it here.
            IDSubasiento = Guid.NewGuid().ToString();
            // The eDocOK and eDocSincronizado getters convert these columns with no DBNull check,
            // so they are given a value here; 0 reads back as esFalse.
            this._filaSubasiento[ColumnDB._col_eDocOK] = 0;
            this._filaSubasiento[ColumnDB._col_eDocSincronizado] = 0;
            // Clone copies only the schema of the first row's table, so the input rows are
            // expected to share it; ImportRow then copies each row's values and row state into the
            // clone, leaving the source rows in their own table.
            tablaApuntes = cjtoDataRowApuntes[0].Table.Clone();
            foreach (DataRow dRow in cjtoDataRowApuntes)
            {
                tablaApuntes.ImportRow(dRow);
            }
        }

        /// <summary>
        /// Field first, row second: a field of esTrue or esNull is returned directly; otherwise the
        /// Grapada column decides, with DBNull and 0 both giving esFalse and any other number
        /// esTrue. The setter assigns the field and stores the same enum value in the column.
        /// </summary>
        public TipoValoresAsignado subasientoEstaGrapado
        {
            get
            {
                if (_subasientoEstaGrapado == TipoValoresAsignado.esFalse)
                {
                    if (_filaSubasiento != null)
                    {
                        if (_filaSubasiento[ColumnDB._col_Grapada] == DBNull.Value)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        if (Convert.ToInt32(_filaSubasiento[ColumnDB._col_Grapada]) == 0)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        return TipoValoresAsignado.esTrue;
                    }
                    else
                    {
                        return TipoValoresAsignado.esFalse;
                    }
                }
                else
                {
                    return _subasientoEstaGrapado;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_Grapada] = _subasientoEstaGrapado = value;
                }
                else
                {
                    _subasientoEstaGrapado = value;
                }
            }
        }        
        /// <summary>
        /// Same field-then-row rule as subasientoEstaGrapado, over the Saldada column.
        /// </summary>
        public TipoValoresAsignado subasientoEstaSaldado
        {
            get
            {
                if (_subasientoEstaSaldado == TipoValoresAsignado.esFalse)
                {
                    if (_filaSubasiento != null)
                    {
                        if (_filaSubasiento[ColumnDB._col_Saldada] == DBNull.Value)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        if (Convert.ToInt32(_filaSubasiento[ColumnDB._col_Saldada]) == 0)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        return TipoValoresAsignado.esTrue;
                    }
                    else
                    {
                        return TipoValoresAsignado.esFalse;
                    }
                }
                else
                {
                    return _subasientoEstaSaldado;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_Saldada] = _subasientoEstaSaldado = value;
                }
                else
                {
                    _subasientoEstaSaldado = value;
                }
            }
        }        
        /// <summary>
        /// Unlike the two flags above, the column is converted without a DBNull check;
        /// ConstructorPrivado puts 0 there, which reads as esFalse until a setter stores another
        /// value.
        /// </summary>
        public TipoValoresAsignado subasientoCon_eDocOK
        {
            get
            {
                if (_subasientoCon_eDocOK == TipoValoresAsignado.esFalse)
                { 
                    if (_filaSubasiento != null)
                    {
                        if (Convert.ToInt32(_filaSubasiento[ColumnDB._col_eDocOK]) == 0)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        return TipoValoresAsignado.esTrue;
                    }
                    else
                    {
                        return TipoValoresAsignado.esFalse;
                    }
                }
                else
                {
                    return _subasientoCon_eDocOK;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_eDocOK] = _subasientoCon_eDocOK = value;
                }
                else
                {
                    _subasientoCon_eDocOK = value;
                }
            }
        }        
        /// <summary>
        /// Same rule as subasientoCon_eDocOK, over the eDocSincronizado column, which
        /// ConstructorPrivado also sets to 0.
        /// </summary>
        public TipoValoresAsignado subasientoCon_eDocSincronizado
        {
            get
            {
                if (_subasientoCon_eDocSincronizado == TipoValoresAsignado.esFalse)
                {
                    if (_filaSubasiento != null)
                    {
                        if (Convert.ToInt32(_filaSubasiento[ColumnDB._col_eDocSincronizado]) == 0)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        return TipoValoresAsignado.esTrue;
                    }
                    else
                    {
                        return TipoValoresAsignado.esFalse;
                    }
                }
                else
                {
                    return _subasientoCon_eDocSincronizado;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_eDocSincronizado] = _subasientoCon_eDocSincronizado = value;
                }
                else
                {
                    _subasientoCon_eDocSincronizado = value;
                }
            }
        }        
        /// <summary>
        /// A field value of 0 means unset, so after setting 0 the getter reads the Orden column,
        /// which holds the same 0; with no row it returns 0.
        /// </summary>
        public int subasiento_Orden
        {
            get
            {
                if (_subasiento_Orden == 0)
                {
                    if (_filaSubasiento != null)
                    {
                        return Convert.ToInt32(_filaSubasiento[ColumnDB._col_Orden]);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return _subasiento_Orden;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_Orden] = _subasiento_Orden = value;
                }
                else
                {
                    _subasiento_Orden = value;
                }
            }
        }        
        /// <summary>
        /// Written by the third constructor and by ObtenerVarSaldo; reads follow the
        /// subasientoCon_eDocOK pattern over the DebeMenosHaberPos column.
        /// </summary>
        public TipoValoresAsignado subasiento_DebeMenosHaberPositivo
        {
            get
            {
                if (_subasiento_DebeMenosHaberPositivo == TipoValoresAsignado.esFalse)
                {
                    if (_filaSubasiento != null)
                    {
                        if (Convert.ToInt32(_filaSubasiento[ColumnDB._col_DebeMenosHaberPos]) == 0)
                        {
                            return TipoValoresAsignado.esFalse;
                        }
                        return TipoValoresAsignado.esTrue;
                    }
                    else
                    {
                        return TipoValoresAsignado.esFalse;
                    }
                }
                else
                {
                    return _subasiento_DebeMenosHaberPositivo;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_DebeMenosHaberPos] = _subasiento_DebeMenosHaberPositivo = value;
                }
                else
                {
                    _subasiento_DebeMenosHaberPositivo = value;
                }
            }
        }
        /// <summary>
        /// Holds the absolute balance from ObtenerVarSaldo, with its sign kept apart in
        /// subasiento_DebeMenosHaberPositivo. A zero field counts as unset and is answered from the
        /// Saldo column through Convert.ToDecimal, which the setter also filled with 0.
        /// </summary>
        public decimal subasiento_Saldo
        { 
            get {
                if (_subasiento_Saldo == 0)
                {
                    if (_filaSubasiento != null)
                    {
                        return Convert.ToDecimal(_filaSubasiento[ColumnDB._col_Saldo]);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return _subasiento_Saldo;
                }
            }
            set {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_Saldo] = _subasiento_Saldo = value;
                }
                else
                {
                    _subasiento_Saldo = value;
                }
             }
        }

        public SubAsiento SubasientoGrapaDestino
        {
            get { return _subasiento_GrapaDestino; }
            set { _subasiento_GrapaDestino = value; }
        }

        /// <summary>
        /// Falls back to the Cuenta column only when the field equals string.Empty, so a null field
        /// is returned as null. The third constructor assigns the field directly, so the column
        /// holds that code only after this setter runs.
        /// </summary>
        public string codigoSubcuentaReferencia
        {
            get
            {
                if (_codigo_SubctaReferencia == string.Empty)
                {
                    if (_filaSubasiento != null)
                    {
                        return _filaSubasiento[ColumnDB._col__Cuenta].ToString();
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return _codigo_SubctaReferencia;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col__Cuenta] = _codigo_SubctaReferencia = value;
                }
                else
                {
                    _codigo_SubctaReferencia = value;
                }
            }
        }
        /// <summary>
        /// DateTime.MinValue marks an unset field. With no row, or a DBNull column, the getter
        /// returns the current time, so two reads of an unset date can differ.
        /// </summary>
        public DateTime subasientoFecha
        {
            get
            {
                if (_subasiento_Fecha == DateTime.MinValue)
                {
                    if (_filaSubasiento != null)
                    {
                        if (_filaSubasiento[ColumnDB._col_Fecha] == DBNull.Value)
                        {
                            return DateTime.Now;
                        }
                        return Convert.ToDateTime(_filaSubasiento[ColumnDB._col_Fecha]);
                    }
                    else
                    {
                        return DateTime.Now;
                    }
                }
                else
                {
                    return _subasiento_Fecha;
                }
            }
            set
            {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_Fecha] = _subasiento_Fecha = value;
                }
                else
                {
                    _subasiento_Fecha = value;
                }
            }
        }
        /// <summary>
        /// Replacing the row does not reset the fields, so any field holding a non-default value
        /// still wins over the new row's columns.
        /// </summary>
        public DataRow filaSubasiento
        {
            get { return _filaSubasiento; }
            set { _filaSubasiento = value; }
        }
        
        /// <summary>
        /// 0 serves as unset and is also the value of CategoriaSubAsiento.Apertura; storing
        /// Apertura therefore leaves reads going to the CategoriaSubAsiento column, which the
        /// setter also set to 0.
        /// </summary>
        public int categoria_SubAsiento
        {
            get {
                if (_categoria_Subasiento == 0)
                {
                    if (_filaSubasiento != null)
                    {
                        return Convert.ToInt32(_filaSubasiento[ColumnDB._col_CategoriaSubAsiento]);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return _categoria_Subasiento;
                }
            }
            set {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_CategoriaSubAsiento] = _categoria_Subasiento = value;
                }
                else
                {
                    _categoria_Subasiento = value;
                }
            }
        }
        
        /// <summary>
        /// Same 0-as-unset rule over the Tipo column, where 0 is also TipoSubAsiento.Varios; the
        /// type switches below read this value.
        /// </summary>
        public int tipo_SubAsiento { 
            get {
                if (_tipo_Subasiento == 0)
                {
                    if (_filaSubasiento != null)
                    {
                        return Convert.ToInt32(_filaSubasiento[ColumnDB._col_Tipo]);
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return _tipo_Subasiento;
                }
            }
            set {
                if (_filaSubasiento != null)
                {
                    _filaSubasiento[ColumnDB._col_Tipo] = _tipo_Subasiento = value;
                }
                else
                {
                    _tipo_Subasiento = value;
                }
            }
        }
        public string IDSubasiento { get { return _subasiento_IDSubasiento; } set { _subasiento_IDSubasiento = value; } }
        /// <summary>
        /// Assigning a new list replaces only the Apunte list; tablaApuntes is left as it was.
        /// </summary>
        public SortedList<string, Apunte> listaApuntes { get { return _listaApuntes; } set { _listaApuntes = value; } }
        /// <summary>
        /// Number of the reference apunte, matched against the NApunte column by
        /// getApunteReferencia; it is kept only in the field, never in the row.
        /// </summary>
        public int IdApunteRef { get { return _idApunteRef; } set { _idApunteRef = value; } }
        DataTable _tablaApuntes;
        /// <summary>
        /// Copies of the input rows made by ConstructorPrivado; every getApunte property searches
        /// this table, not listaApuntes.
        /// </summary>
        public DataTable tablaApuntes { get { return _tablaApuntes; } set { _tablaApuntes = value; } }
        /// <summary>
        /// Cache for getApunteLocalizador; once set it is returned even if tipo_SubAsiento or
        /// tablaApuntes change afterwards.
        /// </summary>
        DataRow apunteLocalizador;
        /// <summary>
        /// Tries filters in a fixed order for the type and keeps the first row of the first filter
        /// with a match: for TipoBD_FacturaRecap emitida before recibida, for TipoBD_MovBancario
        /// positive before negative, and for the two received-invoice types IVA, SS,
        /// EjercicioPerdidas, EjercicioGanancias, then IRPF. When nothing matches it returns null
        /// without caching, so the next read searches again.
        /// </summary>
        public DataRow getApunteLocalizador
        {
            get {
                if (apunteLocalizador != null)
                    return apunteLocalizador;
                DataRow[] drs;
                switch (this.tipo_SubAsiento)
                {
                    case TipoBD_FacturaRecap:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorFacturaEstandarRecapitulativaEmitida);
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorFacturaEstandarRecapitulativaRecibida);
                        }
                        break;
                    case TipoBD_FacturaRect:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorFacturaRectificativaEmitida);
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorFacturaRectificativaRecibida);
                        }
                        break;
                    case TipoBD_MovBancario:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorPagoCobroPositivo);
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorPagoCobroNegativo);
                        }
                        break;                        
                    case TipoBD_FacturaRecibida:
                    case TipoBD_FacturaRecapRecibida:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorIVA);
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorSS);
                        }
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorEjercicioPerdidas);
                        }
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorEjercicioGanancias);
                        }
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroLocalizadorIRPF);
                        }
                        break;
                    // Any other type returns the table's first row directly without caching it; an
                    // empty table makes Rows[0] throw.
                    default:
                        return this.tablaApuntes.Rows[0];
                }
                if (drs.Length > 0)
                {
                    apunteLocalizador = drs[0];
                }
                return apunteLocalizador;
            }
        }
        DataRow apunteReferencia;
        /// <summary>
        /// Builds a filter such as "&lt;NApunte column&gt; = 15" from IdApunteRef and caches the
        /// first match. With no match, drs[0] throws IndexOutOfRangeException and the cache stays
        /// null. A cached row is kept even if IdApunteRef changes later.
        /// </summary>
        public DataRow getApunteReferencia
        {
            get {
                if (apunteReferencia == null)
                {
                    DataRow[] drs = this.tablaApuntes.Select(ColumnDB._col_NApunte + " = " + this.IdApunteRef.ToString());
                    apunteReferencia = drs[0];
                }
                return apunteReferencia;
            }
        }
        /// <summary>
        /// Searches again on every read with no cache, returning the first matching row or null.
        /// </summary>
        public DataRow getApunteRetencion
        {
            get {
                DataRow[] drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroApuntesRetencion);
                if (drs.Length > 0)
                {
                    return drs[0];
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Written only when a filter matches and never cleared, so a read that finds nothing
        /// returns the row from an earlier successful read, or null.
        /// </summary>
        DataRow apunteImpuesto;
        /// <summary>
        /// TipoBD_FacturaRecap and TipoBD_FacturaRect use the same two filters in opposite orders:
        /// the first tries the _NO_..._3 filter first, the second the Emitida_1 filter. For any
        /// other type drs stays null and only the cached value comes back.
        /// </summary>
        public DataRow getApunteImpuesto
        {
            get {
                DataRow[] drs = null;
                switch (this.tipo_SubAsiento)
                {
                    case TipoBD_FacturaRecap:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_3);
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroOtrosFacturaEstandarRecapitulativaEmitida_1);
                        }                        
                        break;
                    case TipoBD_FacturaRect:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroOtrosFacturaEstandarRecapitulativaEmitida_1);
                        if (drs.Length == 0)
                        {
                            drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroOtros_NO_FacturaEstandarRecapitulativaRecibida_3);
                        }
                        break;
                }
                
                if (drs != null && drs.Length > 0)
                {
                    apunteImpuesto = drs[0];
                }

                return apunteImpuesto;
            }
        }

        DataRow apunteRecibidaEquivalencia;
        /// <summary>
        /// Only TipoBD_FacturaRecap runs a search, with a single filter; every other type returns
        /// the row cached by an earlier match, or null, as getApunteImpuesto does.
        /// </summary>
        public DataRow getApunteRecEquivalencia
        {
            get {
                DataRow[] drs = null;
                switch (this.tipo_SubAsiento)
                {
                    case TipoBD_FacturaRecap:
                        drs = this.tablaApuntes.Select(RN_SepararSubasientos._filtroOtrosFacturaEstandarRecapitulativaEmitida_3);                        
                        break;                    
                }

                if (drs != null && drs.Length > 0)
                {
                    apunteRecibidaEquivalencia = drs[0];
                }

                return apunteRecibidaEquivalencia;
            }
        }

        /// <summary>
        /// TipoBD_AperturaEjercicio yields 0 and TipoBD_CierreEjercicio yields the stored signed
        /// figure, both without touching the sign flag. Otherwise it sums debe minus haber over
        /// Apuntes whose codigoSubcuenta equals _codigo_SubctaReferencia, sets the flag from the
        /// sign and returns the magnitude; a total of 0 sets esFalse and returns 0, and Apuntes on
        /// other subaccounts add nothing.
        /// </summary>
        private decimal ObtenerVarSaldo()
        {
            decimal varSaldo = 0;
            if (this.tipo_SubAsiento == TipoBD_AperturaEjercicio)
            {
                return 0;
            }

            if (this.tipo_SubAsiento == TipoBD_CierreEjercicio)
            {
                return this._subasiento_DebeMenosHaber;
            }

            Apunte apunte;
            foreach (KeyValuePair<string, Apunte> aptp in this.listaApuntes)
            {
                apunte = aptp.Value;
                // The non-empty test stops an Apunte with an empty code from matching an empty
                // reference code.
                if (apunte.codigoSubcuenta != string.Empty && apunte.codigoSubcuenta == this._codigo_SubctaReferencia)
                {
                    varSaldo += (apunte.debe - apunte.haber);
                }
                else
                {
                    if (this.tipo_SubAsiento == TipoBD_CierreEjercicio)
                    {
                        varSaldo += (apunte.debe - apunte.haber);
                    }
                }
            }
            if (varSaldo > 0)
            {
                this.subasiento_DebeMenosHaberPositivo = TipoValoresAsignado.esTrue;
            }
            else
            {
                this.subasiento_DebeMenosHaberPositivo = TipoValoresAsignado.esFalse;
            }
            return Math.Abs(varSaldo);
        }

        /// <summary>
        /// Adds to listaApuntes only, not to tablaApuntes. SortedList.Add throws ArgumentException
        /// for a GUID already present and ArgumentNullException for a null one.
        /// </summary>
        public void AnnadirApunte(Apunte apunte)
        {
            _listaApuntes.Add(apunte.GUID, apunte);
        }
        /// <summary>
        /// Pairs an SQL text with its parameter values; a default instance of the struct has both
        /// fields null, so _params must be assigned before items are added to it.
        /// </summary>
        public struct duplaSQL_Param
        {
            public string _SQL;
            public List<object> _params;
        }
    }
}
