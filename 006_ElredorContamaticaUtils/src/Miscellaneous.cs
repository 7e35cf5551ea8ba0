using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Resources;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Policy;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Encoder = System.Drawing.Imaging.Encoder;

namespace Elredor.ContamaticaUtils
{
    /// <summary>
    /// Static helpers: bitonal TIFF conversion, network time, plugin discovery, and string
    /// encryption and hashing.
    /// </summary>
    public static class Miscellaneous
    {
        /// <summary>
        /// Save image as Compressed TIFF B&amp;W
        /// </summary>
        /// <param name="image_stream"></param>
        /// <param name="tiff_stream"></param>
        public static void SaveImageAsTiffBW(Stream image_stream, Stream tiff_stream)
        {
            // The first attempt asks the TIFF encoder for CCITT Group 4 at 1 bit per pixel. If
            // anything in it throws, the catch thresholds the pixels itself and saves with the
            // default TIFF settings.
            try
            {
                ImageCodecInfo codecInfo = GetEncoderInfo("image/tiff");

                Encoder encoder = Encoder.Compression;
                // CCITT Group 4 is a bilevel compression, so it is paired with a colour depth of 1
                // below.
                EncoderParameter compression = new EncoderParameter(encoder, (long)EncoderValue.CompressionCCITT4);

                Encoder encoder2 = Encoder.ColorDepth;
                EncoderParameter colorDepth = new EncoderParameter(encoder2, (long)1);

                EncoderParameters encoderParameters = new EncoderParameters(2);
                encoderParameters.Param[0] = compression;
                encoderParameters.Param[1] = colorDepth;

                Image image = Image.FromStream(image_stream);

                image.Save(tiff_stream, codecInfo, encoderParameters);
            }
            catch
            {
                // Fallback path: the bitonal result comes from ConvertToBitonal rather than from
                // encoder parameters.
                Image image = Image.FromStream(image_stream);
                Bitmap bitmap = ConvertToBitonal(image as Bitmap);
                bitmap.Save(tiff_stream, ImageFormat.Tiff);
            }
        }

        /// <summary>
        /// Converts any bitmap to 1bpp indexed by thresholding the sum of R, G and B. A pixel
        /// becomes bit 1 when the sum exceeds 500 out of a maximum of 765; in the default 1bpp
        /// palette, bit 1 is white. The caller owns the returned bitmap, and the original is never
        /// disposed here.
        /// </summary>
        public static Bitmap ConvertToBitonal(Bitmap original)
        {
            Bitmap source = null;

            // If original bitmap is not already in 32 BPP, ARGB format, then convert
            if (original.PixelFormat != PixelFormat.Format32bppArgb)
            {
                // Redrawing into a 32bpp ARGB copy gives a fixed 4 bytes per pixel, so the loop
                // can step by 4 and add the first three bytes. The sum does not depend on channel
                // order.
                source = new Bitmap(original.Width, original.Height, PixelFormat.Format32bppArgb);
                // The copy gets the same DPI as the original so that DrawImageUnscaled maps its
                // pixels 1:1.
                source.SetResolution(original.HorizontalResolution, original.VerticalResolution);
                using (Graphics g = Graphics.FromImage(source))
                {
                    g.DrawImageUnscaled(original, 0, 0);
                }
            }
            else
            {
                source = original;
            }

            // Lock source bitmap in memory
            BitmapData sourceData = source.LockBits(new Rectangle(0, 0,
                source.Width, source.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            // Copy image data to binary array
            int imageSize = sourceData.Stride * sourceData.Height;
            // Stride can be larger than Width*4 because of row padding. The padding is copied too,
            // and rows are addressed as y*Stride.
            byte[] sourceBuffer = new byte[imageSize];
            Marshal.Copy(sourceData.Scan0, sourceBuffer, 0, imageSize);

            // Unlock source bitmap
            source.UnlockBits(sourceData);

            // Create destination bitmap
            Bitmap destination = new Bitmap(source.Width, source.Height,
                PixelFormat.Format1bppIndexed);
            // Same resolution as source, so the 1bpp result keeps the original DPI.
            destination.SetResolution(original.HorizontalResolution, original.VerticalResolution);

            // Lock destination bitmap in memory
            BitmapData destinationData = destination.LockBits(new Rectangle(0, 0,
                destination.Width, destination.Height), ImageLockMode.WriteOnly,
                PixelFormat.Format1bppIndexed);

            // Create destination buffer
            imageSize = destinationData.Stride * destinationData.Height;
            // A 1bpp row packs 8 pixels per byte, leftmost pixel in the high bit, and its stride
            // is padded. For example, width 100 needs 13 data bytes per row.
            byte[] destinationBuffer = new byte[imageSize];

            int sourceIndex = 0;
            int destinationIndex = 0;
            int pixelTotal = 0;
            byte destinationValue = 0;
            // Mask for the current pixel's bit: 128 for the first pixel of a byte, halved on each
            // pixel down to 1.
            int pixelValue = 128;
            int height = source.Height;
            int width = source.Width;
            float threshold = 500;

            // Iterate lines
            for (int y = 0; y < height; y++)
            {
                sourceIndex = y * sourceData.Stride;
                destinationIndex = y * destinationData.Stride;
                // Every row starts on a fresh byte, because destination rows begin at y*Stride.
                destinationValue = 0;
                pixelValue = 128;

                // Iterate pixels
                for (int x = 0; x < width; x++)
                {
                    // Compute pixel brightness (i.e. total of Red, Green, and Blue values)
                    pixelTotal = sourceBuffer[sourceIndex] + sourceBuffer[sourceIndex + 1] + sourceBuffer[sourceIndex + 2];
                    // 500 of 765 (3 x 255): only pixels somewhat brighter than mid-grey set their
                    // bit.
                    if (pixelTotal > threshold)
                    {
                        destinationValue += (byte)pixelValue;
                    }
                    // After the eighth pixel (mask 1) the byte is full, so it is stored and a new
                    // one begins.
                    if (pixelValue == 1)
                    {
                        destinationBuffer[destinationIndex] = destinationValue;
                        destinationIndex++;
                        destinationValue = 0;
                        pixelValue = 128;
                    }
                    else
                    {
                        pixelValue >>= 1;
                    }
                    sourceIndex += 4;
                }
                // Stores a partly filled last byte when the width is not a multiple of 8. Its
                // unused low bits stay 0.
                if (pixelValue != 128)
                {
                    destinationBuffer[destinationIndex] = destinationValue;
                }
            }

            // Copy binary image data to destination bitmap
            Marshal.Copy(destinationBuffer, 0, destinationData.Scan0, imageSize);

            // Unlock destination bitmap
            destination.UnlockBits(destinationData);

            // Dispose of source if not originally supplied bitmap
            if (source != original)
            {
                // Only the temporary 32bpp copy is disposed; the caller's bitmap stays with the
                // caller.
                source.Dispose();
            }

            // Return
            return destination;
        }

        #region Private Functions

        /// <summary>
        /// Returns the first installed encoder whose MIME type matches exactly, or null if none
        /// does.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; j++)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        #endregion


        #region Network (STA)

        /// <summary>
        /// A positive result means the network clock is ahead of the local one. When GetNetworkTime
        /// falls back to DateTime.Now, the result is close to zero.
        /// </summary>
        public static TimeSpan GetTimeOffset()
        {
            return GetNetworkTime() - DateTime.Now;
        }

        /// <summary>
        /// Queries an NTP server over UDP port 123 and converts its transmit timestamp to local
        /// time. Any failure returns DateTime.Now, so callers cannot tell a fallback from a real
        /// answer.
        /// </summary>
        public static DateTime GetNetworkTime()
        {
            try
            {
                // NTP server list: http://tf.nist.gov/tf-cgi/servers.cgi
                // The setting NtpServers (comma-separated) stands in for the list.
                string ntp_servers = System.Configuration.ConfigurationManager.AppSettings["NtpServers"] ?? "time-b.nist.gov,nist1-ny.ustiming.org,ntp-1.vt.edu";

                IPHostEntry ipHostInfo = null;
                // The list is walked only for DNS resolution. The first name that resolves is
                // used, and only its first address is queried; a resolved server that does not
                // reply is not retried with the next name.
                foreach (string ntp_server in ntp_servers.Split(','))
                {
                    if (ipHostInfo == null)
                        ipHostInfo = GetIpHostEntry(ntp_server.Trim());
                }
                if (ipHostInfo == null)
                    throw new Exception();

                IPAddress[] ipAddresses = ipHostInfo.AddressList;
                if (ipAddresses == null || ipAddresses.Length == 0)
                    throw new Exception();

                var ep = new IPEndPoint(ipAddresses[0], 123);
                // This is an IPv4 socket, so if the first resolved address is IPv6, Connect throws
                // and the catch returns local time.
                var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                socket.Connect(ep);

                var ntpData = new byte[48]; // RFC 2030
                ntpData[0] = 0x1B; // LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)
                for (int i = 1; i < 48; i++) ntpData[i] = 0;

                // set a receive timeout
                socket.ReceiveTimeout = 1000;

                socket.Send(ntpData);
                // Receive waits at most the 1000 ms timeout, then throws, which leads to the
                // local-time fallback.
                socket.Receive(ntpData);

                // Bytes 40 to 47 of the reply are the server's transmit timestamp: 32-bit
                // big-endian seconds since 1900-01-01, followed by a 32-bit binary fraction.
                byte offsetTransmitTime = 40;
                ulong intpart = 0;
                ulong fractpart = 0;

                for (int i = 0; i <= 3; i++)
                    intpart = 256 * intpart + ntpData[offsetTransmitTime + i];
                for (int i = 4; i <= 7; i++)
                    fractpart = 256 * fractpart + ntpData[offsetTransmitTime + i];

                // The fraction is scaled to milliseconds by *1000/2^32. For example, a fraction of
                // 0x80000000 adds 500 ms.
                ulong milliseconds = (intpart * 1000 + (fractpart * 1000) / 0x100000000L);
                socket.Close();

                var timeSpan = TimeSpan.FromTicks((long)milliseconds * TimeSpan.TicksPerMillisecond);
                // The timestamp counts UTC from the NTP epoch. Adding the local zone's offset for
                // that instant gives local wall time, comparable with DateTime.Now.
                DateTime dateTime = new DateTime(1900, 1, 1);
                dateTime += timeSpan;
                TimeSpan offsetAmount = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
                DateTime netDateTime = dateTime + offsetAmount;

                return netDateTime;
            }
            catch
            {
                // something went wrong, just return the current system date (= this pc)
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the name does not resolve, so the caller can try
        /// the next server.
        /// </summary>
        private static IPHostEntry GetIpHostEntry(string iphost)
        {
            IPHostEntry entry = null;
            try
            {
                entry = Dns.GetHostEntry(iphost);
            }
            catch
            {
            }
            return entry;
        }

        #endregion

        #region Pluggins

        /// <summary>
        /// Looks only at the top level of path and collects at most one type per assembly. A
        /// missing directory throws here; failures for individual files are swallowed in
        /// GetPluggin.
        /// </summary>
        public static List<System.Type> GetPluggins(string path)
        {
            List<System.Type> result = new List<System.Type>();

            string[] files = Directory.GetFiles(path, "*.dll");
            foreach (string file in files)
            {
                Type t = GetPluggin(file);
                if (t != null)
                    result.Add(t);
            }

            return result;
        }

        /// <summary>
        /// Returns the first public, non-abstract class that implements an interface named IPluggin
        /// (name compared ignoring case). Returns null when there is none or when the file cannot
        /// be loaded or reflected.
        /// </summary>
        public static Type GetPluggin(string assembliePath)
        {
            try
            {
                //Carica l' ASSEMBLY
                Assembly external_assembly = System.Reflection.Assembly.LoadFile(assembliePath, new Evidence(System.Reflection.Assembly.GetExecutingAssembly().Evidence));
                // GetTypes throws if any type in the assembly fails to load; the catch then skips
                // the whole file.
                foreach (Type type in external_assembly.GetTypes())
                {
                    if (type.IsClass && !type.IsAbstract)
                    {
                        //CONTROLLA SE LA CLASSE E' STATA CONTRASSEGNATA COME PLUGGIN          
                        if (type.IsPublic)
                        {
                            Type IPluggin = type.GetInterface("IPluggin", true);
                            if (IPluggin != null)
                            {
                                return type;
                            }
                        }

                    }
                }
            }
            catch
            {

            }
            return null;
        }

        #endregion

        #region Crypting

        /// <summary>  
        /// Encrypts specified plaintext using Rijndael symmetric key algorithm  
        /// and returns a base64-encoded result.  
        /// </summary>  
        /// <param name="plainText">  
        /// Plaintext value to be encrypted.  
        /// </param>  
        /// <param name="passPhrase">  
        /// Passphrase from which a pseudo-random password will be derived. The  
        /// derived password will be used to generate the encryption key.  
        /// Passphrase can be any string. In this example we assume that this  
        /// passphrase is an ASCII string.  
        /// </param>  
        /// <param name="saltValue">  
        /// Salt value used along with passphrase to generate password. Salt can  
        /// be any string. In this example we assume that salt is an ASCII string.  
        /// </param>  
        /// <param name="hashAlgorithm">  
        /// Hash algorithm used to generate password. Allowed values are: "MD5" and  
        /// "SHA1". SHA1 hashes are a bit slower, but more secure than MD5 hashes.  
        /// </param>  
        /// <param name="passwordIterations">  
        /// Number of iterations used to generate password. One or two iterations  
        /// should be enough.  
        /// </param>  
        /// <param name="initVector">  
        /// Initialization vector (or IV). This value is required to encrypt the  
        /// first block of plaintext data. For RijndaelManaged class IV must be  
        /// exactly 16 ASCII characters long.  
        /// </param>  
        /// <param name="keySize">  
        /// Size of encryption key in bits. Allowed values are: 128, 192, and 256.  
        /// Longer keys are more secure than shorter keys.  
        /// </param>  
        /// <returns>  
        /// Encrypted value formatted as a base64-encoded string.  
        /// </returns>  
        public static string Encrypt(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Convert strings into byte arrays.  
            // Let us assume that strings only contain ASCII codes.  
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8   
            // encoding.  
            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
            // ASCII encoding turns each non-ASCII character into '?', so different IV or salt
            // strings can produce the same bytes.
            byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);

            // Convert our plaintext into a byte array.  
            // Let us assume that plaintext contains UTF8-encoded characters.  
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            // First, we must create a password, from which the key will be derived.  
            // This password will be generated from the specified passphrase and   
            // salt value. The password will be created using the specified hash   
            // algorithm. Password creation can be done in several iterations.  
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption  
            // key. Specify the size of the key in bytes (instead of bits).  
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.  
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining  
            // (CBC). Use default options for other symmetric key parameters.  
            symmetricKey.Mode = CipherMode.CBC;

            // Generate encryptor from the existing key bytes and initialization   
            // vector. Key size will be defined based on the number of the key   
            // bytes.  
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.  
            MemoryStream memoryStream = new MemoryStream();

            // Define cryptographic stream (always use Write mode for encryption).  
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

            // Start encrypting.  
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock writes the final padded block (PKCS7 by default). The ciphertext
            // length is the plaintext length rounded up to the next multiple of 16, with a full
            // extra block when it already is one: 20 bytes become 32, and 16 bytes also become 32.
            cryptoStream.FlushFinalBlock();

            // Finish encrypting.  
            byte[] cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();

            // Convert our encrypted data from a byte array to a base64 string.  
            string cipherText = Convert.ToBase64String(cipherTextBytes);

            // Return encrypted string.  
            return cipherText;
        }

        /// <summary>  
        /// Decrypts specified ciphertext using Rijndael symmetric key.  
        /// </summary>  
        /// <param name="cipherText">  
        /// Base64-formatted ciphertext value.  
        /// </param>  
        /// <param name="passPhrase">  
        /// Passphrase from which a pseudo-random password will be derived. The  
        /// derived password will be used to generate the encryption key.  
        /// Passphrase can be any string. In this example we assume that this  
        /// passphrase is an ASCII string.  
        /// </param>  
        /// <param name="saltValue">  
        /// Salt value used along with passphrase to generate password. Salt can  
        /// be any string. In this example we assume that salt is an ASCII string.  
        /// </param>  
        /// <param name="hashAlgorithm">  
        /// Hash algorithm used to generate password. Allowed values are: "MD5" and  
        /// "SHA1". SHA1 hashes are a bit slower, but more secure than MD5 hashes.  
        /// </param>  
        /// <param name="passwordIterations">  
        /// Number of iterations used to generate password. One or two iterations  
        /// should be enough.  
        /// </param>  
        /// <param name="initVector">  
        /// Initialization vector (or IV). This value is required to encrypt the  
        /// first block of plaintext data. For RijndaelManaged class IV must be   
        /// exactly 16 ASCII characters long.  
        /// </param>  
        /// <param name="keySize">  
        /// Size of encryption key in bits. Allowed values are: 128, 192, and 256.   
        /// Longer keys are more secure than shorter keys.  
        /// </param>  
        /// <returns>  
        /// Decrypted string value.  
        /// </returns>  
        /// <remarks>  
        /// Most of the logic in this function is similar to the Encrypt  
        /// logic. In order for decryption to work, all parameters of this function  
        /// - except cipherText value - must match the corresponding parameters of  
        /// the Encrypt function which was called to generate the   
        /// ciphertext.  
        /// </remarks>  
        public static string Decrypt(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            // Convert strings defining encryption key characteristics into byte  
            // arrays. Let us assume that strings only contain ASCII codes.  
            // If strings include Unicode characters, use Unicode, UTF7, or UTF8 
            // encoding.  
            byte[] initVectorBytes = System.Text.Encoding.ASCII.GetBytes(initVector);
            // Malformed Base64 makes FromBase64String throw FormatException. A wrong key or IV
            // usually surfaces as a CryptographicException from the padding check during Read.
            byte[] saltValueBytes = System.Text.Encoding.ASCII.GetBytes(saltValue);

            // Convert our ciphertext into a byte array.  
            byte[] cipherTextBytes = System.Convert.FromBase64String(cipherText);

            // First, we must create a password, from which the key will be   
            // derived. This password will be generated from the specified   
            // passphrase and salt value. The password will be created using  
            // the specified hash algorithm. Password creation can be done in  
            // several iterations.  
            PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

            // Use the password to generate pseudo-random bytes for the encryption 
            // key. Specify the size of the key in bytes (instead of bits).  
            byte[] keyBytes = password.GetBytes(keySize / 8);

            // Create uninitialized Rijndael encryption object.  
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining  
            // (CBC). Use default options for other symmetric key parameters.  
            symmetricKey.Mode = CipherMode.CBC;

            // Generate decryptor from the existing key bytes and initialization   
            // vector. Key size will be defined based on the number of the key   
            // bytes.  
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);

            // Define memory stream which will be used to hold encrypted data.  
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Define cryptographic stream (always use Read mode for encryption).  
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data 
            // will be, allocate the buffer long enough to hold ciphertext; 
            // plaintext is never longer than ciphertext.  
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Start decrypting.  
            int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);

            // Close both streams.  
            memoryStream.Close();
            cryptoStream.Close();

            // Convert decrypted data into a string.   
            // Let us assume that the original plaintext string was UTF8-encoded.  
            string plainText = System.Text.Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);

            // Return decrypted string.     
            return plainText;
        }


        /// <summary>
        /// Restituisce l'hash SHA1
        /// </summary>
        /// <param name="strToEncrypt"></param>
        /// <returns></returns>
        public static string getSHA1(string strToEncrypt)
        {
            UTF8Encoding ue = new UTF8Encoding();
            byte[] bytes = ue.GetBytes(strToEncrypt);

            SHA1CryptoServiceProvider shaMgr = new SHA1CryptoServiceProvider();
            byte[] hash = shaMgr.ComputeHash(bytes);
            string result = string.Empty;
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte becomes two lowercase hex digits; PadLeft restores the leading zero,
                // so 0x0A gives "0a".
                result += Convert.ToString(hash[i], 16).PadLeft(2, '0');
            }

            // SHA-1 yields 40 hex digits, so PadLeft has no effect and Substring keeps the first
            // 32. The result is always 32 characters from the start of the digest.
            return result.PadLeft(32, '0').Substring(0, 32);
        }

        #endregion
    }
}
