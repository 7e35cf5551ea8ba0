/*
 * Translates text keys into the current culture's wording, using a tab-separated table stored as a
 * resource string plus optional regex substitutions from UserDictionary. InitDictionary parses the
 * culture's resource into LangDictionary. Setting culture triggers that rebuild, and GetString
 * triggers it when the table is empty. GetString returns the table entry for a key, or applies the
 * user substitutions to the input when no entry exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

namespace Multilenguaje
{
    public sealed class Multilenguaje
    {
        private static ResourceManager resourceManager = global::Multilenguaje.Properties.Resources.ResourceManager;
        private const string default_languaje = "es-ES";
        /// <summary>
        /// Empty means not loaded, so GetString rebuilds it on the next call.
        /// </summary>
        private static Dictionary<string, string> LangDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Keys are regex patterns matched case-insensitively; each replacement works on the
        /// previous one's output. Table values only reflect entries present when InitDictionary
        /// last ran.
        /// </summary>
        public static Dictionary<string, string> UserDictionary = new Dictionary<string, string>();
        private static CultureInfo _culture = CultureInfo.GetCultureInfo(Multilenguaje.default_languaje);

        public static CultureInfo culture
        {
            get
            {
                return Multilenguaje._culture;
            }
            set
            {
                // A culture with an empty Name, such as the invariant culture, falls back to
                // es-ES.
                if (value == null || string.IsNullOrEmpty(value.Name))
                    Multilenguaje._culture = CultureInfo.GetCultureInfo(Multilenguaje.default_languaje);
                else
                    Multilenguaje._culture = value;
                InitDictionary();
            }
        }

        public static string GetString(string texto)
        {
            try
            {
                if (string.IsNullOrEmpty(texto))
                    return string.Empty;
                if (Multilenguaje.LangDictionary.Count == 0)
                    Multilenguaje.InitDictionary();
                string str = string.Empty;
                if (Multilenguaje.LangDictionary.TryGetValue(texto, out str))
                    return str;
                // Unknown keys are rewritten by the user patterns instead of being returned as-is.
                return Multilenguaje.TranslateUserWords(texto);
            }
            catch
            {
                // Any failure, such as a malformed user pattern, returns the input unchanged.
                return texto;
            }
        }

        private static string TranslateUserWords(string phrase)
        {
            foreach (KeyValuePair<string, string> keyValuePair in Multilenguaje.UserDictionary)
                phrase = Regex.Replace(phrase, keyValuePair.Key, keyValuePair.Value, RegexOptions.IgnoreCase);
            return phrase;
        }

        public static void InitDictionary()
        {
            Multilenguaje.LangDictionary.Clear();
            // Resource names use underscores, so culture "en-US" reads resource "en_US".
            string str = Multilenguaje.resourceManager.GetObject(Multilenguaje.culture.Name.Replace("-", "_")) as string;
            if (string.IsNullOrEmpty(str))
                str = Multilenguaje.resourceManager.GetObject(Multilenguaje.default_languaje.Replace("-", "_")) as string;
            if (string.IsNullOrEmpty(str))
                return;
            foreach (string input in str.Split(new char[1] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] strArray = input.Split(new char[1] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                string translate = string.Empty;
                // Lines without a second column are skipped, and a repeated key keeps its first
                // translation.
                if (strArray.Length > 0 && !Multilenguaje.LangDictionary.TryGetValue(strArray[0], out translate) && strArray.Length > 1)
                {
                    strArray[1] = strArray[1].Trim();
                    if (Multilenguaje.UserDictionary.Count > 0)
                        strArray[1] = Multilenguaje.TranslateUserWords(strArray[1]);
                    Multilenguaje.LangDictionary.Add(strArray[0], strArray[1]);
                }
            }
        }
    }
}
