using System;
using System.Text;

internal sealed class NumberBaseConverter
{
    public NumberBaseConverter()
    {
    }


    public static string ToBase(string value, int toBase, bool sepMiles, bool zerosFill)
    {
        // La cadena en la que introducimos el número convertido
        StringBuilder result = new StringBuilder();

        // Convert.ToUInt64 throws for negative, non-numeric or too-large text.
        ulong nvalue = Convert.ToUInt64(value);
        // Zero gives "0" only when both flags are false. Otherwise the loop below never runs and
        // the result is empty. This check also runs before the base is validated.
        if (((nvalue == 0) && (sepMiles == false)) && (zerosFill == false))
        {
            return "0";
        }


        // Base destino admitida: de 2 a 36
        if (((toBase < 2) || (toBase > 36)))
        {
            throw new ArgumentOutOfRangeException("Longitud de la base destino incorrecta");
        }

        int cont = 0;


        // convertimos la parte entera del valor
        // dividimos el valor a convertir entre la base que queremos convertir, guardando el resto en la
        // variable "resto" y el cociente en la variable "cociente" (para las siguientes iteraciones de este algoritmo)
        double cociente = (double)nvalue;
        while (cociente > 0)
        {
            // la división de cociente entre el nuevo valor de la base que introducimos
            double divide = (cociente / toBase);
            // Asignamos cociente = parte entera de la división
            cociente = Math.Floor(divide);
            // Almacenamos el resto de la división en un integer (GUARDAREMOS TODOS LOS RESTOS EN ORDEN INVERSO AL
            // QUE SE LLEVA, USANDO LA CONDICIÓN QUE LEE HASTA QUE EL COCIENTE LLEGA A 0)
            int resto = Convert.ToInt32((divide - cociente) * toBase);
            // Almacenamos digitos en el result
            if (resto > 9)
            {
                // Remainders 10 to 35 map to 'A' to 'Z', since 10 + 0x37 = 0x41 ('A').
                result.Append((char)((resto) + 0x37));
            }
            else
            {
                result.Append((char)((resto) + 0x30));
            }
            // Digits come out lowest first, so counting four here groups them from the right once
            // the string is reversed.
            if (sepMiles == true)
            {
                cont++;
                if (cont == 4)
                {
                    cont = 0;
                    result.Append(".");
                }
            }
        }

        char[] chars = result.ToString().ToCharArray();
        // Put the most significant digit first.
        Array.Reverse(chars);  // Hacemos el cambio de posición de los digitos

        result = new StringBuilder();
        foreach (char c in chars)
        {
            result.Append(c);
        }

        if (zerosFill == true)
        {
            return result.ToString().TrimStart('0').TrimEnd(new char[0]);
        }
        else
        {
            return result.ToString().TrimEnd(new char[0]);
        }
    }

    /// <summary>
    /// No grouping and leading zeros trimmed, so a zero value returns an empty string.
    /// </summary>
    public static string ToBase(string value, int toBase)
    {

        return ToBase(value, toBase, false, true);
    }

    public static string ToBase(string value, int toBase, bool zerosFill)
    {
        return ToBase(value, toBase, false, zerosFill);
    }

    public static string ToBinary(string value, bool sepMiles, bool zerosFill)
    {
        return ToBase(value, 2, sepMiles, zerosFill);
    }

    public static string ToHex(string value, bool sepMiles, bool zerosFill)
    {
        return ToBase(value, 16, sepMiles, zerosFill);
    }

    public static string ToOctal(string value, bool sepMiles, bool zerosFill)
    {
        return ToBase(value, 8, sepMiles, zerosFill);
    }


    /// <summary>
    /// fromBase is not checked. Empty or all-zero text returns 0.
    /// </summary>
    public static ulong ParseBase(string value, int fromBase)
    {
        // cont is the position, counted from the right, of the next accepted digit. Spaces, other
        // symbols and digits not below fromBase are skipped without taking a position. For
        // example, "FF" in base 16 is 15 + 15*16 = 255.
        int cont = 0;
        ulong newValue = 0;

        // Eliminamos los ceros de la izquierda
        value = value.TrimStart('0');

        // Recogemos  desde la derecha el valor aplicandole la función (Parse) adecuada
        for (int i = value.Length - 1; i >= 0; i--)
        {
            // Los "ceros" solo aumentan la posición y los "espacios" se descartan
            if (value.Substring(i, 1).Equals(('0').ToString()))
            {
                cont++;
            }
            else if (value.Substring(i, 1) != " ")
            {
                // si es un número
                if (((value[i] >= '0') && (value[i] <= '9')))
                {
                    int val_num = Convert.ToInt32(value.Substring(i, 1));  // Obtenemos el dígito
                    if ((val_num - fromBase) < 0)
                    {
                        // Lo convertimos a decimal
                        newValue += Convert.ToUInt64(val_num * Math.Pow(fromBase, cont));
                        cont++;
                    }
                }
                else  // si es una letra
                {
                    // letras mayúsculas
                    if (((value[i] >= 'A') && (value[i] <= 'Z')))
                    {
                        // Upper and lower case give the same value: 'A' and 'a' are both 10.
                        int val_num = Convert.ToInt32(((value[i] - 0x41) + 10));  // Obtenemos el dígito
                        if ((val_num - fromBase) < 0)
                        {
                            // Lo convertimos a decimal
                            newValue += Convert.ToUInt64(val_num * Math.Pow(fromBase, cont));
                            cont++;
                        }
                    }
                    else  // Letras minúsculas
                    {
                        if (((value[i] >= 'a') && (value[i] <= 'z')))
                        {
                            int val_num = Convert.ToInt32(((value[i] - 0x61) + 10));  // Obtenemos el dígito

                            if ((val_num - fromBase) < 0)
                            {
                                // Lo convertimos a decimal
                                newValue += Convert.ToUInt64(val_num * Math.Pow(fromBase, cont));
                                cont++;
                            }
                        }
                    }
                }
            }
        }

        return newValue;
    }

    public static double FromHex(string value)
    {
        return ParseBase(value, 16);
    }

    public static double FromOctal(string value)
    {
        return ParseBase(value, 8);
    }

    public static double FromBinary(string value)
    {
        return ParseBase(value, 2);
    }
}
