using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Globalization;
using System.Collections.Generic;

#pragma warning disable 1591

namespace C1.Util.Licensing
{
    internal static class SafeLicenseContext
    {
        private static Hashtable _runtimeLicenses = new Hashtable();
        private static Dictionary<Assembly, bool> _securityExceptions = new Dictionary<Assembly, bool>();

        internal static string GetSavedLicenseKey(LicenseContext context, Type type, Assembly resAsm)
        {
            bool securityThrowException;
            if (resAsm == null
                || !_securityExceptions.TryGetValue(resAsm, out securityThrowException))
            {
                try
                {
                    return context.GetSavedLicenseKey(type, resAsm);
                }
                catch (Exception)
                {
                    if (resAsm != null)
                    {
                        _securityExceptions[resAsm] = true;
                    }
                }
            }

            string runtimeKey = (string)_runtimeLicenses[type.AssemblyQualifiedName];
            if (runtimeKey != null)
            {
                return runtimeKey;
            }
            
            // if it hasn't been loaded yet, load <resourceAssembly>.licenses manifest to hashtable.
            Uri url = null;
            if (resAsm == null)
            {
                AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
                    string file = setup.LicenseFile;
                    string baseDir = setup.ApplicationBase;
                    if (file != null && baseDir != null)
                {
                        url = new Uri(new Uri(baseDir), file);
                }
            }
            if (url == null)
            {
                if (resAsm == null)
                {
                    resAsm = Assembly.GetEntryAssembly();
                }
                if (resAsm == null)
                {
                    // Iterate through all of the loaded assemblies trying to find one with a .licenses file.
                    // Iterate in reverse because calling assemblies are toward the end of the list.
                    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    Array.Reverse(assemblies);
                    foreach (Assembly a in assemblies)
                    {
                        // Avoid a crash if we're inside VS2010 runtime info probe, don't process a DynamicAssembly!
                        if (!(a is System.Reflection.Emit.AssemblyBuilder))
                        {
                            try
                            {
                                string name = a.EscapedCodeBase;
                                name = GetFileFromEscapedCodeBase(name);
                                FileInfo file = new FileInfo(name);
                                name = file.Name;

                                Stream stream = GetResource(a, name + ".licenses");
                                if (stream != null)
                                {
                                    LoadLicenses(stream, name);
                                    break;
                                }
                            }
                            catch (SecurityException)
                            {
                                // allow to continue with the next resource assembly.
                            }
                        }
                    }
                }
                else
                {
                    if (!(resAsm is System.Reflection.Emit.AssemblyBuilder))
                    {
                        Stream stream = null;
                        string name = resAsm.ManifestModule.Name;
                        string resName = name + ".licenses";

                        stream = GetResource(resAsm, resName);

                        if (stream != null)
                        {
                            LoadLicenses(stream, name);
                        }
                    }
                }
            }
            else
            {
                Stream stream = GetStream(url);
                if (stream != null)
                {
                    string[] segments = url.Segments;
                    string file = segments[segments.Length - 1];
                    string name = file.Substring(0, file.LastIndexOf("."));
                    LoadLicenses(stream, name);
                }
            }
            return (string)_runtimeLicenses[type.AssemblyQualifiedName];
        }

        private static string GetFileFromEscapedCodeBase(string codeBase)
        {
            Uri u = new Uri(codeBase);
            string filePath = u.LocalPath + u.Fragment;
            return filePath;
        }

        // Return the stream for the resource (Note that the name is case sensitive)
        // ! BUT !  - Since people are coming from many different directions,
        // we must allow for them to use any case
        //
        private static Stream GetResource(Assembly assembly, string name)
        {
            string internalName = assembly.FullName.Split(',')[0];
            foreach (string candidate in assembly.GetManifestResourceNames())
            {
                if (string.Compare(candidate, name, StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(candidate, (internalName + ".exe.licenses"), StringComparison.OrdinalIgnoreCase) == 0
                    || string.Compare(candidate, (internalName + ".dll.licenses"), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    name = candidate;
                    break;
                }
            }

            return assembly.GetManifestResourceStream(name);
        }

        private static void LoadLicenses(Stream stream, string name)
        {
            LicensesFileReader reader = new LicensesFileReader(stream);
            if (reader != null && reader.IsValid)
            {
                Hashtable t = reader.GetHashtable();
                foreach (string key in t.Keys)
                {
                    _runtimeLicenses[key] = t[key];
                }
            }
        }

        private static Stream GetStream(Uri url)
        {
            // we don't use the WebRequest.Create and GetResponseStream 
            // (more complicated and we have to check more conditions)
            // for example.  for file url, if you GetResponse when the file doesn't
            // exists, it throws exception and doens't show the file not exist message box.
            // but WebClient class handles this correctly.
            WebClient wc = new WebClient();
            wc.Credentials = CredentialCache.DefaultCredentials;
            return wc.OpenRead(url.ToString());
        }

        /// <summary>
        /// Reads our compressed .licenses file format.
        /// Generates a hashtable of the runtime keys
        /// </summary>
        private class LicensesFileReader
        {
            private bool _valid = true;
            // Saved licensing state
            Dictionary<int, object> SavedData = new Dictionary<int, object>();
            string[] licenseKeys;
            string[] licenseValues;
            string licenses;
            byte[] xData;
            int dataLength;
            int xPos = 0;

            public LicensesFileReader(Stream stream)
            {
                // Get the raw decompressed content of the assembly manifest
                int length = (int)stream.Length;
                xData = new byte[length];
                dataLength = stream.Read(xData, 0, xData.Length);

                ParseData();
                xData = null;
            }

            public bool IsValid
            {
                get { return _valid; }
            }

            public Hashtable GetHashtable()
            {
                Hashtable t = null;
                if (_valid)
                {
                    t = new Hashtable();
                    for (int i = 0; i < this.licenseKeys.Length; i++)
                    {
                        t.Add(this.licenseKeys[i], this.licenseValues[i]);
                    }
                }
                return t;
            }

            /// <summary>
            /// Check if the bytes are the same as a literal value given in an fingerprint.
            /// </summary>
            private void CheckValueMatch(string literalData)
            {
                string hexData = literalData.Replace(" ", String.Empty);
                for (int i = 0; i < hexData.Length / 2; i++)
                {
                    string byteString = hexData.Substring(i * 2, 2);
                    if (byteString != "??")
                    {
                        byte chr = byte.Parse(byteString, System.Globalization.NumberStyles.HexNumber);
                        byte c = xData[xPos + i];
                    }
                }
                xPos += hexData.Length / 2;
            }

            /// <summary>
            /// Decode a 7-bit encoded integer
            /// </summary>
            private int Read7BitEncodedInt()
            {
                // Read out an Int32 7 bits at a time. The high bit
                // of the byte when on means to continue reading more bytes.
                int count = this.ReadByte();
                if (count > 127)
                {
                    int shift = this.ReadByte();
                    count = count | (shift << 7);

                    if (shift > 127)
                    {
                        shift = this.ReadByte();
                        count = count | (shift << 14);
                    }
                }
                return count;
            }

            /// <summary>
            /// Read a single byte
            /// </summary>
            private byte ReadByte()
            {
                byte result = xData[xPos];
                xPos += 1;
                return result;
            }

            /// <summary>
            /// Read a 32-bit integer
            /// </summary>
            private int ReadInt32()
            {
                int result = xData[xPos] | (xData[xPos + 1] << 8)
                    | (xData[xPos + 2] << 16) | (xData[xPos + 3] << 24);
                xPos += 4;
                return result;
            }

            /// <summary>
            /// Store a value in the saved-data hash (emulating weird BCL behavior)
            /// </summary>
            private void SaveElement(int index, object value)
            {
                SavedData[index] = value;
            }

            /// <summary>
            /// Retrieve a value from the saved-data hash (emulating weird BCL behavior)
            /// </summary>
            private object RetrieveElement(int index)
            {
                object result = SavedData[index];
                return result;
            }

            /// <summary>
            /// Decode a saved type.
            /// </summary>
            private string DecodeFieldType()
            {
                // The BCL decode pattern means we have an inverted approach to
                // reading the field back from the file - 'value' tells you how to 
                // read the following stream of bytes, and then we cast the results
                // to the 'right' type.
                int value = ReadByte();
                // the old type index
                int v1 = ReadInt32();

                if (value == 9) // assignment to type
                {
                    string result = (string)RetrieveElement(v1);
                    return result;
                }
                else if (value == 6) // read string
                {
                    int length = Read7BitEncodedInt();
                    char[] svalue = UTF8Encoding.UTF8.GetChars(xData, this.xPos, length);
                    string result = new string(svalue);
                    this.xPos += length;
                    SaveElement(v1, result);
                    return result;
                }
                throw new Exception("invalid file");
            }

            /// <summary>
            /// Read an array of strings
            /// </summary>
            private string[] ReadStringArray()
            {
                CheckValueMatch("10");
                int v1 = ReadInt32(); // prefix key
                int v2 = ReadInt32(); // arr count

                List<string> result = new List<string>();
                for (int index = 0; index < v2; index++)
                {
                    string value = DecodeFieldType();
                    result.Add(value);
                }
                string[] arrResult = result.ToArray();
                SaveElement(v1, arrResult);
                return arrResult;
            }

            /// <summary>
            /// Decode our storage in the manifest resource
            /// </summary>
            private void ParseData()
            {
                // Read the file version fingerprint
                CheckValueMatch("");
                CheckValueMatch("00100100 00000200 0000             ");
                licenses = DecodeFieldType();
                // And a host of gunk we need to skip so we can actually read the data
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("");
                CheckValueMatch("00090500 0000");
                licenseKeys = ReadStringArray();
                licenseValues = ReadStringArray();
                CheckValueMatch("0b");

                if (xPos != dataLength)
                {
                    throw new Exception("LicenseFileReader5");
                }
            }
        }

    }
}
