// Stand-in for InteropPS.dll (the ECA vendor's fiscal link library) used by 017 ECA_Export_Bridge.
// Only the members 017 calls. It is not signed with the vendor key, so 017's signature check refuses it.
using System;
using System.Collections.Generic;

namespace InteropPS
{
    public static class EnlaceFiscal
    {
        /// <summary>Invoices handed on by the last calls (the stand-in keeps them instead of writing ECA files).</summary>
        public static readonly List<object> Importadas = new List<object>();

        public static bool ImportarFacturasIngresos(int codigoEmpresa, int anio, int actividad, List<FacturaIngresos> facturas)
        {
            Importadas.AddRange(facturas);
            return true;
        }

        public static bool ImportarFacturasGastos(int codigoEmpresa, int anio, int actividad, List<FacturaGastos> facturas)
        {
            Importadas.AddRange(facturas);
            return true;
        }

        public class Cuenta
        {
            public string Codigo, Nombre, Domicilio, Poblacion, Provincia, CodigoPostal, Pais, NIF;
            public int Tipo;
            public bool Intracomunitaria;

            public Cuenta(string codigo, string nombre, string domicilio, string poblacion, string provincia, string codigoPostal, string pais, string nif, int tipo, bool intracomunitaria)
            {
                Codigo = codigo; Nombre = nombre; Domicilio = domicilio; Poblacion = poblacion; Provincia = provincia;
                CodigoPostal = codigoPostal; Pais = pais; NIF = nif; Tipo = tipo; Intracomunitaria = intracomunitaria;
            }
        }

        public class BaseIngresos
        {
            public decimal BaseImponible, TipoIVA, CuotaIVA, TipoRE, CuotaRE, TipoRetencion, CuotaRetencion;

            public BaseIngresos(decimal baseImponible, decimal tipoIVA, decimal cuotaIVA, decimal tipoRE, decimal cuotaRE, decimal tipoRetencion, decimal cuotaRetencion)
            {
                BaseImponible = baseImponible; TipoIVA = tipoIVA; CuotaIVA = cuotaIVA; TipoRE = tipoRE; CuotaRE = cuotaRE;
                TipoRetencion = tipoRetencion; CuotaRetencion = cuotaRetencion;
            }
        }

        public class BaseGastos : BaseIngresos
        {
            public string Operacion180o190;

            public BaseGastos(decimal baseImponible, decimal tipoIVA, decimal cuotaIVA, decimal tipoRE, decimal cuotaRE, decimal tipoRetencion, decimal cuotaRetencion, string operacion180o190)
                : base(baseImponible, tipoIVA, cuotaIVA, tipoRE, cuotaRE, tipoRetencion, cuotaRetencion)
            {
                Operacion180o190 = operacion180o190;
            }
        }

        public class FacturaIngresos
        {
            public string Serie, ClavesII;
            public int Numero, Clave, OperacionEspecifica;
            public DateTime Fecha;
            public Cuenta Cuenta;
            public BaseIngresos Base1, Base2, Base3;
            public decimal SumaBasesImponibles, TotalFactura, ImporteMetalico;

            public FacturaIngresos(string serie, int numero, DateTime fecha, Cuenta cuenta, int clave, string clavesII, int operacionEspecifica,
                BaseIngresos base1, BaseIngresos base2, BaseIngresos base3, decimal sumaBasesImponibles, decimal totalFactura, decimal importeMetalico)
            {
                Serie = serie; Numero = numero; Fecha = fecha; Cuenta = cuenta; Clave = clave; ClavesII = clavesII; OperacionEspecifica = operacionEspecifica;
                Base1 = base1; Base2 = base2; Base3 = base3; SumaBasesImponibles = sumaBasesImponibles; TotalFactura = totalFactura; ImporteMetalico = importeMetalico;
            }
        }

        public class FacturaGastos
        {
            public int Numero, NumeroRegistro, Clave, TipoOT2;
            public DateTime Fecha, FechaContable;
            public Cuenta Cuenta;
            public string ClaveOP;
            public BaseGastos Base1, Base2, Base3;
            public decimal SumaBasesImponibles, TotalFactura, ImporteMetalico;

            public FacturaGastos(int numero, DateTime fecha, int numeroRegistro, DateTime fechaContable, Cuenta cuenta, int clave, string claveOP, int tipoOT2,
                BaseGastos base1, BaseGastos base2, BaseGastos base3, decimal sumaBasesImponibles, decimal totalFactura, decimal importeMetalico)
            {
                Numero = numero; Fecha = fecha; NumeroRegistro = numeroRegistro; FechaContable = fechaContable; Cuenta = cuenta; Clave = clave;
                ClaveOP = claveOP; TipoOT2 = tipoOT2; Base1 = base1; Base2 = base2; Base3 = base3;
                SumaBasesImponibles = sumaBasesImponibles; TotalFactura = totalFactura; ImporteMetalico = importeMetalico;
            }
        }
    }
}
