using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Elredor.JalveZo
{
    /// <summary>
    /// Direcciones de los servicios, firmas y cifrado de los ficheros de sesión sin conexión.
    /// </summary>
    public static class Common
    {
        /// <summary>Servicios de sesión, saldo y usuarios (appSettings "JalveZo.Site").</summary>
        public static string Site
        {
            get { return ConfigurationManager.AppSettings["JalveZo.Site"] ?? "https://jalvezo.example/"; }
        }

        /// <summary>Servicios de permisos (appSettings "JalveZo.LanratoSite").</summary>
        public static string LanratoSite
        {
            get { return ConfigurationManager.AppSettings["JalveZo.LanratoSite"] ?? "https://lanrato.example/"; }
        }

        private static string Carpeta
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elredor"); }
        }

        /// <summary>Usuarios que pueden iniciar sesión sin conexión.</summary>
        public static string nombreFichero
        {
            get { return Path.Combine(Carpeta, "usuarios.dat"); }
        }

        /// <summary>Permisos del último usuario que inició sesión.</summary>
        public static string nombreFicheroPermisos
        {
            get { return Path.Combine(Carpeta, "permisos.dat"); }
        }

        /// <summary>Firma de las peticiones (ValueHash).</summary>
        public static string aa(string texto)
        {
            return Hex(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(texto)));
        }

        /// <summary>Huella de las contraseñas guardadas para el inicio sin conexión.</summary>
        public static string ab(string texto)
        {
            return Hex(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(texto)));
        }

        public static string MD5(string texto)
        {
            return Hex(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(texto))).ToLowerInvariant();
        }

        /// <summary>Cifra con AES: clave derivada de la frase y la sal, vector a partir de su semilla.</summary>
        public static string aa(string texto, string frase, string sal, string algoritmo, int iteraciones, string vector, int bitsClave)
        {
            using (ICryptoTransform cifrador = Cifrador(frase, sal, algoritmo, iteraciones, vector, bitsClave).CreateEncryptor())
            {
                byte[] datos = Encoding.UTF8.GetBytes(texto);
                return Convert.ToBase64String(cifrador.TransformFinalBlock(datos, 0, datos.Length));
            }
        }

        /// <summary>Descifra lo cifrado por aa con los mismos parámetros.</summary>
        public static string ab(string cifrado, string frase, string sal, string algoritmo, int iteraciones, string vector, int bitsClave)
        {
            using (ICryptoTransform descifrador = Cifrador(frase, sal, algoritmo, iteraciones, vector, bitsClave).CreateDecryptor())
            {
                byte[] datos = Convert.FromBase64String(cifrado);
                return Encoding.UTF8.GetString(descifrador.TransformFinalBlock(datos, 0, datos.Length));
            }
        }

        private static SymmetricAlgorithm Cifrador(string frase, string sal, string algoritmo, int iteraciones, string vector, int bitsClave)
        {
            HashAlgorithm hash = HashAlgorithm.Create(algoritmo) ?? SHA1.Create();
            Rijndael aes = Rijndael.Create();
            aes.Mode = CipherMode.CBC;
            aes.Key = new Rfc2898DeriveBytes(frase, hash.ComputeHash(Encoding.UTF8.GetBytes(sal)), iteraciones).GetBytes(bitsClave / 8);
            byte[] iv = new byte[16];
            Array.Copy(hash.ComputeHash(Encoding.UTF8.GetBytes(vector)), iv, 16);
            aes.IV = iv;
            return aes;
        }

        private static string Hex(byte[] datos)
        {
            return BitConverter.ToString(datos).Replace("-", string.Empty);
        }
    }
}
