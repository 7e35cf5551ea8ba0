using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using Elredor.WebHelper;

/// <summary>
/// Controla el fichero rl y entrega la licencia rl.
/// </summary>
internal sealed class LicenseManager
{
    /// <summary>
    /// Aplicación
    /// </summary>
    private String executablePath = Application.ExecutablePath;

    /// <summary>
    /// Directorio del ejecutable
    /// </summary>
    private String exeDirectory;

    /// <summary>
    /// Directorio que contiene el fichero rl
    /// </summary>
    internal String dataFolder = "Registro";

    /// <summary>
    /// Nombre del fichero rl
    /// </summary>
    internal String licenseFileName = "NVRBHFPIHEHY.DAT";

    /// <summary>
    /// Nombre del fichero rl de respaldo
    /// </summary>
    internal String backupFileName = "HJKIOHCSJHIUYT.DAT";

    /// <summary>
    /// Valor de referencia de la comprobación
    /// </summary>
    private String referenceHash = "HDBJASGDUASDTAS.DAT";

    /// <summary>
    /// Diccionario de nº máx. de usuarios
    /// </summary>
    private Dictionary<String, Int32> dic = new Dictionary<String, Int32>();

    /// <summary>
    /// Constructor de rl
    /// </summary>
    public LicenseManager() : base()
    {
        Int32 pos = executablePath.LastIndexOf("\\");
        // pos + 1 keeps the trailing backslash. With no backslash, pos is -1 and exeDirectory
        // becomes empty.
        exeDirectory = executablePath.Substring(0, pos + 1);
        InitializeUserLimits();
    }

    /// <summary>
    /// Si la licencia es válida, solicita su renovación al servidor y elimina los ficheros rl locales.
    /// </summary>
    public void RenewLicense(String serialNumber)
    {
        String strVersion = "QYCTGK";
        strVersion = "QYCTGK";

        WebWrapper webw = new WebWrapper();
        String applicationDir = System.Windows.Forms.Application.ExecutablePath;
        int pos;
        pos = applicationDir.LastIndexOf("\\");
        String filePath = applicationDir.Substring(0, pos + 1);

        string strNumeroUsuarios = null;
        string strClaveVerificacionExterna = null;
        string strVerionLicencia = null;
        bool exists = TryReadLicenseFiles(serialNumber, ref strNumeroUsuarios, ref strClaveVerificacionExterna, ref strVerionLicencia);
        if (exists && ValidateLicense(serialNumber, strNumeroUsuarios, strClaveVerificacionExterna, strVerionLicencia) != LicenseType.No_Registrada)
        {
            String cod;
            cod = ReadLicenseHash(serialNumber);

            // The renewal runs only when a stored license validates and its code is non-empty.
            if (cod.Length != 0)
            {
                #region licencia
                string strFecha;
                DateTime fecha = DateTime.Now;
                strFecha = fecha.ToString();
                string strClaveVerificacion = ComputeVerificationKey(strNumeroUsuarios, strFecha);

                Uri uriPeticion = new Uri(strVersion + "uri_MetodoMDGenerarLicencia?numeroDeSerie=" + strNumeroUsuarios + "&claveVerificacionExterna=" + strClaveVerificacionExterna + "&licencia=" + strVerionLicencia + "&versionNavegadoc=" + cod + "&fechaPeticion=" + strFecha + "&claveVerificacion=" + strClaveVerificacion);
                MemoryStream stream = new MemoryStream();

                webw.InvocarSincrono(uriPeticion, Acciones.Send1, stream);

                FileInfo fiRegFile = new FileInfo(filePath + "\\" + this.dataFolder + "\\" + this.licenseFileName);
                FileInfo fiRegFilenoFile = new FileInfo(filePath + "\\" + this.dataFolder + "\\" + this.backupFileName);

                // Both local files are deleted after the synchronous call no matter what the
                // server wrote into stream. FileInfo.Delete does not throw when a file is absent.
                fiRegFile.Delete();
                fiRegFilenoFile.Delete();
                #endregion
                stream.Close();
                stream.Dispose();
            }
        }
    }

    private String ComputeVerificationKey(String v1, String v2)
    {
        String strClaveVerificacion = v1 + v2 + "QYCTGJ";
        String hash = Sha1Hex(strClaveVerificacion);
        return hash;
    }

    private String Sha1Hex(String @value)
    {
        System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
        Byte[] data = utf8.GetBytes(@value);
        System.Security.Cryptography.SHA1CryptoServiceProvider sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();
        Byte[] valueout = sha.ComputeHash(data);

        String output = String.Empty;
        for (Int32 i = 0; i < valueout.Length; i++)
        {
            // PadLeft keeps bytes below 0x10 at two characters (0x0A gives "0a"), so each byte
            // takes a fixed slot and the output stays lowercase.
            output = output + Convert.ToString(valueout[i], 16).PadLeft(2, '0');
        }
        // SHA-1 gives 20 bytes, so 40 hex characters and PadLeft(32) never pads; Substring(4, 32)
        // keeps characters 4 to 35, dropping four from each end.
        return output.PadLeft(32, '0').Substring(4, 32);
    }

    /// <summary>
    /// Guarda la licencia en el fichero rl.
    /// </summary>
    /// <param name="serialNumber"> Número de serie. No puede ser vacío.</param>
    /// <param name="licenseValue"> Valor a guardar.</param>
    /// <returns> False si el número de serie no es una licencia válida.</returns>
    public Boolean SaveLicense(String serialNumber, String licenseValue)
    {
        LicenseType tipoLicencia = LicenseType.No_Registrada;
        // The serial number itself must parse as a key. This is the only check before writing.
        Boolean exists = TryParseLicenseType(serialNumber, ref tipoLicencia);
        if (exists == false)
        {
            return false;
        }
        DirectoryInfo di = new DirectoryInfo(exeDirectory + "\\" + this.dataFolder);
        if (di.Exists == false)
        {
            // The folder is created only when it is missing, and is handed to AppState.arm
            // together with FullControl.
            AppState.arm(exeDirectory + "\\" + this.dataFolder, FileSystemRights.FullControl);
        }
        String valor = serialNumber;
        String rutaFichero = exeDirectory + "\\" + this.dataFolder + "\\" + this.licenseFileName;

        WriteFile(valor, rutaFichero, licenseValue);
        return true;
    }

    /// <summary>
    /// Guarda el registro de respaldo.
    /// </summary>
    /// <param name="first"> Primera parte del valor.</param>
    /// <param name="second"> Segunda parte del valor.</param>
    /// <param name="value"> Dato adicional de escritura.</param>
    public void WriteBackupFile(String first, String second, String @value)
    {
        // TryReadLicenseFiles splits this value at character 32, so first must be exactly 32
        // characters for the read to give back the same two parts.
        String valor = first + second;
        String rutaFichero = exeDirectory + "\\" + this.dataFolder + "\\" + this.backupFileName;
        WriteFile(valor, rutaFichero, value);
    }

    /// <summary>
    /// Lee la clave de licencia, el código de comprobación y la firma de los ficheros rl.
    /// </summary>
    /// <param name="serialNumber"> Nº de serie.</param>
    /// <param name="licenseKey"> Clave de licencia.</param>
    /// <param name="checkCode"> Código de comprobación.</param>
    /// <param name="signature"> Firma.</param>
    /// <returns>  True si lo ha obtenido correctamente y false en caso contrario.</returns>
    public Boolean TryReadLicenseFiles(String serialNumber, ref String licenseKey, ref String checkCode, ref String signature)
    {
        String file = exeDirectory + "\\" + this.dataFolder + "\\" + this.licenseFileName;
        String fileno = exeDirectory + "\\" + this.dataFolder + "\\" + this.backupFileName;

        try
        {
            licenseKey = ReadFile(file, serialNumber);
            String backup = ReadFile(fileno, serialNumber);
            // The backup file holds the 32-character check code followed by the signature. Content
            // shorter than 32 characters throws here and the method returns false.
            checkCode = backup.Substring(0, 32);
            signature = backup.Substring(32);
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Comprueba la validez de la licencia rl.
    /// </summary>
    public LicenseType ValidateLicense(String serialNumber, String licenseKey, String checkCode, String signature)
    {
        // The order matters. The check code is derived from the key, then a value built from
        // exeDirectory and cx.resourceText3 must equal referenceHash, then the uppercased
        // signature is compared. Only then is the type parsed.
        ExecutableLocator cx = new ExecutableLocator(licenseKey);
        if (cx.cs() != checkCode)
        {
            return LicenseType.No_Registrada;
        }
        if (AppState.arm(exeDirectory + cx.resourceText3) != referenceHash)
        {
            return LicenseType.No_Registrada;
        }
        String expected;
        expected = cx.cs(licenseKey + checkCode + serialNumber);
        expected = expected.ToUpper();
        if (signature != expected)
        {
            return LicenseType.No_Registrada;
        }
        LicenseType rlKeyType = LicenseType.No_Registrada;
        // The return value is ignored. If parsing fails, rlKeyType stays No_Registrada.
        TryParseLicenseType(licenseKey, ref rlKeyType);
        return rlKeyType;
    }

    /// <summary>
    /// Obtiene la licencia rl.
    /// </summary>
    public LicenseType CheckLicense(String serialNumber)
    {
        String licenseKey = null;
        String checkCode = null;
        String signature = null;
        try
        {
            Boolean exists = TryReadLicenseFiles(serialNumber, ref licenseKey, ref checkCode, ref signature);
            if (exists == false)
            {
                return LicenseType.No_Registrada;
            }
        }
        catch
        {
            return LicenseType.No_Registrada;
        }
        return ValidateLicense(serialNumber, licenseKey, checkCode, signature);
    }

    /// <summary>
    /// Obtiene el código de la licencia rl.
    /// </summary>
    internal String ReadLicenseHash(String serialNumber)
    {
        String licenseKey = null;
        String checkCode = null;
        String signature = null;
        if (TryReadLicenseFiles(serialNumber, ref licenseKey, ref checkCode, ref signature))
        {
            ExecutableLocator cx = new ExecutableLocator(licenseKey);

            if (cx.cs() != checkCode)
            {
                return null;
            }

            String hash = cx.cs(licenseKey + checkCode + signature + serialNumber);
            hash = hash.ToUpper();
            return hash;
        }
        return String.Empty;
    }

    internal ulong ReadLicenseValue(String serialNumber)
    {
        String licenseKey = null;
        String checkCode = null;
        String signature = null;
        if (TryReadLicenseFiles(serialNumber, ref licenseKey, ref checkCode, ref signature))
        {
            // Returns 0 both when the files cannot be read and when the key does not parse.
            ulong remainingTimeInDays = 0;
            LicenseType tipoLicencia = LicenseType.No_Registrada;
            TryParseLicenseKey(licenseKey, ref tipoLicencia, ref remainingTimeInDays);
            return remainingTimeInDays;
        }
        return 0;
    }

    /// <summary>
    /// Obtiene la licencia rl de la clave.
    /// </summary>
    /// <returns></returns>
    internal Boolean TryParseLicenseKey(String key, ref LicenseType licenseType, ref ulong remainingTimeInDays)
    {
        // Positions below count after dashes are removed. The key must keep at least 16
        // characters, otherwise Substring throws ArgumentOutOfRangeException, which nothing in
        // this method catches.
        key = key.Replace("-", String.Empty);
        String prefix = key.Substring(0, 4);
        ulong prefixValue = NumberBaseConverter.ParseBase(prefix, 16);
        prefix = prefixValue.ToString();

        // The first four characters, read as base 16, must give a decimal number of at least four
        // digits. Its first and fourth digits are re-encoded and checked against characters 6 and
        // 14.
        if (prefix.Length < 4)
        {
            return false;
        }
        String firstDigit = prefix.Substring(0, 1);
        String lastDigit = prefix.Substring(3, 1);

        String check = NumberBaseConverter.ToBase(firstDigit + lastDigit, 16);

        String check1 = key.Substring(6, 1);
        String check2 = key.Substring(14, 1);

        if (check.Substring(0, 1) != check1 || check.Substring(1, 1) != check2)
        {
            return false;
        }

        String userBlock = key.Substring(8, 4);
        ulong userBlockValue = NumberBaseConverter.ParseBase(userBlock, 36);
        String sum = userBlockValue.ToString();

        Int32 num1 = 0;
        Int32 num2 = 0;
        Int32 num3 = 0;
        Int32 num4 = 0;
        Int32 num5 = 0;
        Int32 num6 = 0;
        Int32 num7 = 0;

        if (sum.Length > 0)
            num1 = Int32.Parse(sum.Substring(0, 1));
        if (sum.Length > 1)
            num2 = Int32.Parse(sum.Substring(1, 1));
        if (sum.Length > 2)
            num3 = Int32.Parse(sum.Substring(2, 1));
        if (sum.Length > 3)
            num4 = Int32.Parse(sum.Substring(3, 1));
        if (sum.Length > 4)
            num5 = Int32.Parse(sum.Substring(4, 1));
        if (sum.Length > 5)
            num6 = Int32.Parse(sum.Substring(5, 1));
        if (sum.Length > 6)
            num7 = Int32.Parse(sum.Substring(6, 1));

        // The decimal digits of the user block's base-36 value are summed, up to seven of them.
        Int32 c1 = num1 + num2 + num3 + num4 + num5 + num6 + num7;

        // Seven digits sum to at most 63. A sum above 35 is folded into the sum of its two digits:
        // 9999999 gives 63, which becomes 6 + 3 = 9. The result then stays below 36, small enough
        // for the single character at position 12.
        if (c1 > 35)
        {
            num1 = Int32.Parse(c1.ToString().Substring(0, 1));
            num2 = Int32.Parse(c1.ToString().Substring(1, 1));
            c1 = num1 + num2;
        }

        String checkSum = NumberBaseConverter.ToBase(c1.ToString(), 36).ToString();
        String checkSum_3 = key.Substring(12, 1);
        if (checkSum != checkSum_3)
        {
            return false;
        }

        String sNumUsu = userBlock.Substring(0, 1);
        ulong encodedType = NumberBaseConverter.ParseBase(userBlock.Substring(1, 3), 16);
        // The first character of the user block must be a key of dic, or this throws
        // KeyNotFoundException. The lookup is case-sensitive.
        ulong userFactor = System.Convert.ToUInt64(this.dic[sNumUsu]);
        // Integer division drops any remainder. The quotient is cast without a range check, so
        // values outside 6 to 8 give unnamed LicenseType values.
        licenseType = (LicenseType)System.Convert.ToInt32(encodedType / userFactor);
        String sTemp1 = key.Substring(4, 1);
        String sTemp2 = key.Substring(5, 1);
        String sTemp3 = key.Substring(7, 1);
        String valid3 = key.Substring(13, 1);
        String valid4 = key.Substring(15, 1);

        // The remaining days are read in base 36 from characters 4, 5, 7, 13 and 15.
        remainingTimeInDays = NumberBaseConverter.ParseBase(sTemp1 + sTemp2 + sTemp3 + valid3 + valid4, 36);

        return true;
    }

    internal Boolean TryParseLicenseType(String key, ref LicenseType licenseType)
    {
        ulong remainingTimeInDays = 0;
        return TryParseLicenseKey(key, ref licenseType, ref remainingTimeInDays);
    }

    /// <summary>
    /// Genera los datos necesarios para obtener el diccionario nº máx. de usuarios.
    /// </summary>
    private void InitializeUserLimits()
    {
        dic.Add("1", 1);
        dic.Add("2", 2);
        dic.Add("3", 3);
        dic.Add("4", 4);
        dic.Add("c", 7);
        dic.Add("d", 9);
        dic.Add("f", 13);
        dic.Add("i", 24);
        dic.Add("j", 27);
        dic.Add("k", 31);
        dic.Add("m", 47);
        dic.Add("n", 59);
        dic.Add("p", 65);
        dic.Add("q", 72);
        dic.Add("s", 109);

        dic.Add("v", 165);
        dic.Add("w", 242);
        dic.Add("x", 301);
        dic.Add("z", 407);
        dic.Add("C", 587);
        dic.Add("D", 621);
        dic.Add("F", 652);
        dic.Add("I", 736);
        dic.Add("J", 797);
        dic.Add("K", 802);
        dic.Add("M", 874);
        dic.Add("N", 917);
        dic.Add("P", 947);
        dic.Add("Q", 978);
        dic.Add("S", 1089);
        dic.Add("V", 1267);

        dic.Add("W", 1647);
        dic.Add("X", 2598);
        dic.Add("Y", 3047);
        dic.Add("Z", 4095);
    }

    /// <summary>
    /// Escribe la nueva licencia rl en el fichero rl.
    /// </summary>
    /// <param name="valor"> Valor a escribir dentro del fichero. No puede ser vacío.</param>
    /// <param name="rutaCarpeta"> Ruta + nombre de fichero. No puede ser vacío.</param>
    /// <param name="valor2"> Dato adicional de escritura.</param>
    private void WriteFile(String valor, String rutaCarpeta, String valor2)
    {
        AppState.arm(valor, rutaCarpeta, valor2);
    }

    /// <summary>
    /// Lee la licencia rl del fichero rl.
    /// </summary>
    /// <param name="rutaFichero"> Ruta + nombre de fichero. No puede ser vacío.</param>
    /// <param name="campo"> Clave de lectura.</param>
    /// <returns> Licencia rl.</returns>
    private String ReadFile(String rutaFichero, String campo)
    {
        return AppState.arm(rutaFichero, campo);
    }

    public enum LicenseType : int
    {
        No_Registrada = 0,
        /// <summary>
        /// Values 1 to 5 are unnamed. A parsed key only maps to a named type when the quotient in
        /// TryParseLicenseKey is 6, 7 or 8.
        /// </summary>
        Basica = 6,
        Profesional = 7,
        Elite = 8,
    }
}
