using System;

namespace Elredor.JalveZo
{
    public partial class Session
    {
        /// <summary>
        /// Firma una consulta por parámetros con el token de la sesión.
        /// </summary>
        public string ft(string query)
        {
            return ft(query, string.Empty, mToken.Trim());
        }

        /// <summary>
        /// Firma una consulta por parámetros: el token dado y el MD5 de valor + token + hora.
        /// </summary>
        public string ft(string query, string value, string token)
        {
            string time = DateTime.Now.ToString();
            return query + Resources.URLTOKEN + token + Resources.URLTIME + time + Resources.URLSIGNATURE + Common.MD5(value + token + time);
        }

        /// <summary>
        /// Consulta firmada de una acción del servicio.
        /// </summary>
        public string GetAction(string action)
        {
            return ft(action);
        }
    }
}
