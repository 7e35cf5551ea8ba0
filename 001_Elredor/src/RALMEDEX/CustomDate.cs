using System;
using System.Timers;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Elredor.RALMEDEX
{
	public class CustomDate
	{
		public CustomDate()
		{
		}
		/// <summary>
		/// Completa el String cadena a la izquierda añadiendo el caracter pasado 
		/// como parámetro tantas veces como sea necesario hasta que el String llegue 
		/// a tener el número de caracteres recibido en numPosiciones.
		/// </summary>
		public string CompletarCadenaLeft(string cadena, string caracterRellenador, int numPosiciones)
		{
			// caracterRellenador must be non-empty or this loop never ends; a filler longer than
			// one character can overshoot numPosiciones, e.g. "ab" on "x" with 4 gives "ababx".
			while(cadena.Length<numPosiciones){
				cadena = caracterRellenador + cadena;
			}
			return cadena;
		}

		/// <summary>
		/// Completa el String cadena a la derecha añadiendo el caracter pasado 
		/// como parámetro tantas veces como sea necesario hasta que el String 
		/// llegue a tener el número de caracteres recibido en numPosiciones.
		/// </summary>
		public string CompletarCadenaRight(string cadena, string caracterRellenador, int numPosiciones)
		{
			while(cadena.Length<numPosiciones){
				cadena = cadena + caracterRellenador;
			}
			return cadena;
		}

		public string CortarCadena(string cadena, int numPosiciones)
		{
			// Trims from the right one character at a time, keeping the leading numPosiciones
			// characters.
			while(cadena.Length>numPosiciones){
				cadena = cadena.Substring(0, cadena.Length -1);
			}
			return cadena;
		}

		public string FormatFecha(string fecha){
			if (fecha==null || string.IsNullOrEmpty(fecha)) return fecha;
			// Day/month/year becomes year+month+day, e.g. "25/12/2023" gives "20231225"; text with
			// fewer than three parts comes back unchanged.
			string[] span=fecha.Split(Convert.ToChar("/"));
			if (span.Length < 3) return fecha;
		    fecha = span[2]+span[1]+span[0];
			return fecha;
		}

		public string FormatDecimal(string cantidad)
		{
			return cantidad.Replace(',', '.');
		}

		public string FormatDecimal(string cantidad, int numDecimales)
		{
			cantidad = cantidad.Replace(',', '.');
			if(cantidad.IndexOf(".")!= -1){
				string[] tmp = cantidad.Split('.');
				// Only pads and never truncates: "12,5" with 2 gives "12.50", "12" gives "12.00".
				if(tmp[1].Length < numDecimales){
					cantidad = tmp[0] + "." + CompletarCadenaRight(tmp[1], "0", numDecimales);
				}
			}
			else{
				cantidad = cantidad + "." + CompletarCadenaRight(String.Empty, "0", numDecimales);
			}
			return cantidad;
		}

		public string CompletarCadenaLeftConTopeRight(string cadena, string caracterRellenador, int numPosiciones)
		{
			// Acts as an if: too long keeps the rightmost characters, e.g. "123456" with 4 gives
			// "3456".
			while(cadena.Length>numPosiciones){
				return cadena.Substring(cadena.Length - numPosiciones, numPosiciones);
			}
			while(cadena.Length<numPosiciones){
				cadena = caracterRellenador + cadena;
			}
			return cadena;
		}

		/// <summary>
		/// Si se excede el máximo coge los primeros caracteres de izquierda a derecha; si no, completa la cadena a la derecha
		/// </summary>
		public string CompletarCadenaLeftConTopeLeft(string cadena, string caracterRellenador, int numPosiciones)
		{
			// Too long keeps the leftmost characters, e.g. "123456" with 4 gives "1234".
			while(cadena.Length>numPosiciones){
				return cadena.Substring(0, numPosiciones);
			}
			while(cadena.Length<numPosiciones){
				cadena = cadena + caracterRellenador;
			}
			return cadena;
		}
		
		public string AddUnit(string cadena)
		{
			int lenght;
			string resultado;
			try
			{
				lenght=Convert.ToInt32(cadena); 
				resultado = (lenght + 1).ToString();
			}
			catch
			{
				resultado = "0";
			}
			return resultado;
		}

		public string ConvertTipoOperacion(string code){
			switch (code)
			{
				case "2565":
					return "N";
				case "2566":
					return "F";
				case "2570":
					return "FR";
				case "2571":
					return "FN";
				case "2609":
					return "3020";
				case "2610":
					return "3010";
				case "2611":
					return "3040";
				case "2612":
					return "3030";
				case "2630":
					return "4100";
				case "2631":
					return "4400";
				case "2634":
					return "4300";
				case "2635":
					return "4200";
				case "2642":
					return "1300";
				case "2643":
					return "1310";
				case "2646":
					return "1100";
				case "2647":
					return "1200";
				case "2711":
					return "3100";
				case "2712":
					return "3110";
				case "2713":
					return "1000";
				case "2714":
					return "1000";
				case "2715":
					return "1000";
				// Unlisted codes share the value of 2713 to 2715.
				default:
					return "1000";
			}
		}
		public string ReplaceChars(string cadena){
            string cadenaReal = string.Empty; 
            // Each character is tested alone; only A-Z, digits and whitespace survive, so
            // lowercase and accented letters are dropped.
            Regex patron = new Regex("[^A-Z0-9\\s]");
            for(int i=0; i<cadena.Length;i++){
                string letra = cadena.Substring(i,1);
                if (!patron.IsMatch(letra)){
                           cadenaReal += letra;
                }
            }
            return cadenaReal;
        }
		public string TipoIva(string codigoCuenta)
		{
			// At least three characters are needed for Substring(0,3).
			if (codigoCuenta.Length > 2 )
			{
				string primerosDosDigitosCodigoCuenta = codigoCuenta.Substring(0,2);
				string primerosTresDigitosCodigoCuenta = codigoCuenta.Substring(0,3);
				// The two-digit prefix is tested first and wins over the three-digit list.
				if (primerosDosDigitosCodigoCuenta == "47")
				{
				return "3040"; // gasto
				}
				else if (primerosTresDigitosCodigoCuenta == "622" || primerosTresDigitosCodigoCuenta == "472" || primerosTresDigitosCodigoCuenta == "623" || primerosTresDigitosCodigoCuenta == "605")
				{
				return "3110"; // iva reducido
				}
				else
				{
					return "1000"; // Soportado	
				}
				
			}
			else
			{
				return "1000"; // Soportado
			}
		}

		public string IDNIF(string NIF){
			// Whitespace-only NIF still counts as present.
			if (string.IsNullOrEmpty(NIF) ){
				return "07";    // Tipo de IDNIF asignado a Genérico
			}
			else{
				return "02";    // Tipo de IDNIF asignado a NIF/CIF
			}
		}
	}
}
