using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Binds a licence key to this computer: Locate() names the computer to the licence service,
/// cs() is the 32-character check code of the key on it and cs(text) the hash of the licence
/// signatures.
/// </summary>
internal sealed class ExecutableLocator
{
    /// <summary>
    /// Reference file of the licence folder, relative to the application folder. Its name came from a
    /// lost resource: this placeholder names no file, so the reference check refuses.
    /// </summary>
    internal string resourceText3 = "#resourceText3";

    private readonly string _key;

    public ExecutableLocator(string key)
    {
        _key = key ?? string.Empty;
    }

    /// <summary>
    /// Code of this computer (its name, domain and processor count, hashed).
    /// </summary>
    public string Locate()
    {
        return cs(Environment.MachineName + "|" + Environment.UserDomainName + "|" + Environment.ProcessorCount).ToUpper();
    }

    /// <summary>
    /// Check code of the key on this computer.
    /// </summary>
    public string cs()
    {
        return cs(_key + Locate());
    }

    /// <summary>
    /// MD5 of the text, as 32 lowercase hexadecimal characters.
    /// </summary>
    public string cs(string text)
    {
        byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text));
        StringBuilder hex = new StringBuilder(32);
        foreach (byte b in hash)
        {
            hex.Append(b.ToString("x2"));
        }
        return hex.ToString();
    }
}
