using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace Weldaria.EZTwain
{
	/// <summary>
	/// Base class containing wrappers around functions that return strings.
	/// </summary>
	public abstract partial class EZTwain   // abstract to keep people from creating an instance of EZTwain
	{
		//
		// Static conversion methods (wrappers around DIB_ToImage, TWAIN_FromStream)
		//
		/// <summary>
		/// Converts a DIB handle to an Image
		/// </summary>
		/// <param name="hdib">DIB handle</param>
		/// <returns>Image object in .NET, or null if can't convert</returns>
		public static Image DIB_ToImage(IntPtr hdib)
		{
			Image image = null;
			// A zero handle skips all work and the method returns null, so callers must check the
			// result before using it.
			if(hdib != IntPtr.Zero) {
				int nSize = DIB_Size(hdib),
					nBytes = nSize + 100;
		
				// The buffer is 100 bytes larger than the DIB so it can hold the bitmap file
				// header as well as the DIB data. If the buffer is still too small, the write
				// fails and its return value is ignored here, which leaves the buffer zero-filled
				// and makes Image.FromStream throw.
				byte[] aBuffer = new byte[nBytes];
				DIB_WriteToBuffer(hdib, 2, aBuffer, nBytes);		// 2 = BMP, as in ImageFormat.Bmp
				MemoryStream ms = new MemoryStream(aBuffer, false);
				// Image.FromStream keeps reading from its stream for the life of the image, so the
				// image depends on this MemoryStream staying usable.
				Image imgTmp = Image.FromStream(ms);
				// The clone gives the caller an image that no longer depends on the stream. The
				// temporary image can then be disposed straight away without invalidating the
				// returned object.
				image = (Image) imgTmp.Clone();
				imgTmp.Dispose();
				}
			return image;
			}
		/// <summary>
		/// Copies data from a stream into a DIB handle.
		/// </summary>
		/// <param name="stream">Stream, such as FileStream</param>
		/// <returns>DIB handle or IntPtr.Zero.</returns>
		public static IntPtr DIB_FromStream(Stream stream)
		{
			IntPtr hdib = IntPtr.Zero;
			// The buffer size comes from stream.Length, so the stream must be seekable and
			// positioned at its start. For example, a 5000-byte file read from position 0 fills
			// all 5000 bytes.
			byte[] aBuffer = new byte[stream.Length];
			// A single Read call may return fewer bytes than requested, and its count is not
			// checked. Any bytes it leaves unfilled stay zero and are still passed to the loader.
			stream.Read(aBuffer, 0, aBuffer.Length);
			// The whole buffer is handed to the library, which decides the format from its
			// contents. A stream it cannot parse gives IntPtr.Zero rather than an exception.
			hdib = DIB_LoadFromBuffer(aBuffer, aBuffer.Length);
			return hdib;
			}
		/// <summary>
		/// Converts a .NET Image object to a DIB handle.
		/// </summary>
		/// <param name="image">A .NET Image object</param>
		/// <returns>The corresponding DIB handle, or null</returns>
		public static IntPtr DIB_FromImage(Image image)
		{
			MemoryStream ms = new MemoryStream();
			// Bitmap format is used so the bytes are in a form the library's buffer loader can
			// read back. The stream is not disposed here.
			image.Save(ms, ImageFormat.Bmp);
			// The position must be rewound after Save, because DIB_FromStream reads from the
			// current position. Without this it would read from the end of the stream and get no
			// image data.
			ms.Seek(0, SeekOrigin.Begin);
			return DIB_FromStream(ms);
			}
		//
		// SourceName ----
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_SourceName();

		/// <summary>
		/// The name of the currently selected Twain source.
		/// </summary>
		/// <returns>A string that is the name of the current Twain source</returns>
		public static string SourceName() {
			// The library owns the returned pointer and it is only read here, never freed.
			// PtrToStringAnsi copies the text into a managed string, so the result stays valid
			// after the library reuses its buffer. A zero pointer gives null rather than an empty
			// string. The same pattern applies to every string wrapper below.
			return Marshal.PtrToStringAnsi(TWAIN_SourceName());
			}
		//
        // DIB_PrinterName ----
        //
        /// <summary>
        /// Gets the name of a printer given its index.
        /// </summary>
        /// <remarks><para>There is a special index value, DIB_DEFAULTPRINTER, that returns the name of the current default printer.</para>
        /// <para>No printing is performed; this function is used only in conjunction with DIB_PrintOffsetExt to assist in printing, e.g. to allow users to choose a printer.</para>
        /// <para>If there is no printer available, or the printer index does not exist, this method will return an empty string.</para></remarks>
        /// <param name="index">The index of the printer for which to get the name.</param>
        /// <returns>A string that is the name of the printer at the specified index.</returns>
        /// <example>Here is an example of using this function, along with DIB_NumPrinters and DIB_PrintOffsetExt to print an image:
        /// <code language="CS" xml:space="preserve">
        /// public void PrintImage(IntPtr hdib, int nPrinter)
        /// {
        ///     if (nPrinter == DIB_DEFAULTPRINTER)
        ///         DIB_PrintOffset(hdib, 0.0f, 0.0f, 0.0f, 0.0f, 0);
        ///     else
        ///     {
        ///         DIB_PrintOffsetExt(hdib, 0.0f, 0.0f, 0.0f, 0.0f, 0, 
        ///                            nPrinter, "", false, 1, 0, 0);
        ///     }
        /// }
        /// </code>
        /// </example>
        [DllImport("Eztwain3.dll", EntryPoint = "DIB_PrinterName")]
        private static extern IntPtr DIB_PrinterNamePtr(int index);

        /// <summary>
        /// The name of a printer, given its index.
        /// </summary>
        /// <param name="index">The index of the printer into the list of available printers (starting from 0), or DIB_DEFAULTPRINTER to get the name of the current default printer</param>
        /// <returns>A string that is the name of the printer represented by the passed index</returns>
        /// <example>Here is an example of using this function, along with DIB_NumPrinters and DIB_PrintOffsetExt to print an image:
        /// <code language="CS" xml:space="preserve">
        /// public void PrintImage(IntPtr hdib, int nPrinter)
        /// {
        ///     if (nPrinter == DIB_DEFAULTPRINTER)
        ///         DIB_PrintOffset(hdib, 0.0f, 0.0f, 0.0f, 0.0f, 0);
        ///     else
        ///     {
        ///         DIB_PrintOffsetExt(hdib, 0.0f, 0.0f, 0.0f, 0.0f, 0, 
        ///                            nPrinter, "", false, 1, 0, 0);
        ///     }
        /// }
        /// </code>
        /// </example>
        public static string DIB_PrinterName(int i)
        {
            // The index is passed through unchecked. Whether an out-of-range index gives an empty
            // string or a zero pointer depends on the library, and a zero pointer comes back as
            // null.
            return Marshal.PtrToStringAnsi(DIB_PrinterNamePtr(i));
        }
		//
		// DIB_Size
		//
		/// <summary>
		/// Gets the length of a DIB.
		/// </summary>
		/// <param name="hdib">A DIB handle</param>
		/// <returns>The length of the DIB in bytes.</returns>
		[DllImport("Eztwain3.dll")]
		public static extern int DIB_Size(IntPtr hdib);
		//
		// DIB_LoadFromBuffer
		//
		/// <summary>
		/// Creates a DIB directly from its buffer.
		/// </summary>
		/// <param name="pBuffer">The buffer.</param>
		/// <param name="nBytes">The size of the buffer in bytes.</param>
		/// <returns>A DIB handle</returns>
		[DllImport("Eztwain3.dll")]
		public static extern IntPtr DIB_LoadFromBuffer([MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, int nBytes);
		//
		// DIB_WriteToBuffer
		//
		/// <summary>
		/// Writes a full image bitmap file to a buffer.
		/// </summary>
		/// <param name="hdib">DIB handle from TWAIN_AcquireToHandle or a variety of other HANDLE-returning functions.</param>
		/// <param name="nFormat">Constant indicating image format in which to write the file, e.g. TWFF_TIFF. Be sure to specify nMaxBytes as large enough for the format.</param>
		/// <param name="pBuffer">The buffer into which to write the image contents.</param>
		/// <param name="nBytesMax">The size in bytes of the buffer. If the buffer is too small, the function will fail, and the byte count returned will be negative and represent the negative of the number of bytes needed to accommodate the entire item being read. If nBytesMax is zero, the function just returns the number of bytes needed without actually trying to retrieve that number of bytes.</param>
		/// <returns>On success, the number of bytes copied is returned. On failure, @E_FAIL is returned.</returns>
		[DllImport("Eztwain3.dll")]
		public static extern int DIB_WriteToBuffer(IntPtr hdib, int nFormat, [MarshalAs(UnmanagedType.LPArray)] byte[] pBuffer, int nbMax);
		//
		// TWAIN_ExtensionFromFormat
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_ExtensionFromFormat(int nFF, string sDefExt);

		/// <summary>
		/// Returns the default extension for a type-identifying constant.
		/// </summary>
		/// <param name="nFF">file format value</param>
		/// <param name="sDefExt">Don't use this parameter; set it to null unless a future version tells you otherwise.</param>
		/// <returns>a string containing the default extension</returns>
		public static string ExtensionFromFormat(int nFF, string sDefExt)
		{
			// sDefExt is marshalled as an ANSI string, and a null value reaches the library as a
			// null pointer.
			return Marshal.PtrToStringAnsi(TWAIN_ExtensionFromFormat(nFF, sDefExt));
		}
		//
		// TWAIN_TiffTagAscii
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_TiffTagAscii(string sFilename, int nPage, int nTag);

		/// <summary>
		/// Returns the ASCII value of any TIFF tag from a TIFF file.
		/// </summary>
		///  <param name="sFilename">file name</param>
		/// <param name="nPage">Specify 0 for now, or first page number to search; 1-based so 1 to search for first page.</param>
		/// <param name="nTag">TIFF tag id to search for</param>
		/// <returns>The string of the requested TIFF tag value.</returns>
		public static string TiffTagAscii(string sFilename, int nPage, int nTag)
		{
			// The file name is marshalled as ANSI, so characters outside the system code page may
			// not reach the library intact.
			return Marshal.PtrToStringAnsi(TWAIN_TiffTagAscii(sFilename, nPage, nTag));
		}
		//
		// TWAIN_LastOutputFile
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_LastOutputFile();

		/// <summary>
		/// String containing name of last output file.
		/// </summary>
		/// <returns>String containing name of last output file.</returns>
		public static string LastOutputFile()
		{
			// The string is copied at the time of the call. A later output file does not change a
			// string already returned.
			return Marshal.PtrToStringAnsi(TWAIN_LastOutputFile());
		}
		//
		// UPLOAD_Response
		//
		[DllImport("Eztwain3.dll", EntryPoint = "UPLOAD_Response")]
		private static extern IntPtr UPLOAD_ResponsePtr();

		/// <summary>
		/// Contains the response returned from the server after an image is uploaded to it.
		/// </summary>
		/// <returns>if the server begins its response with a character other than an open brace '{', then the response string contains the entire response, just as the server returned it. If the response string does begin with a brace, then the string contains the JSON-encoded response, and the Contents field contains the decoded response, also as a string.</returns>
		public static string UPLOAD_Response()
		{
			// The text is copied as returned, with no JSON decoding done here.
			return Marshal.PtrToStringAnsi(UPLOAD_ResponsePtr());
		}
		//
		// TWAIN_LastErrorText
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_LastErrorText();

		/// <summary>
		/// Returns a string that gives a description of the most recent error, which is typically returned from functions like TWAIN_LoadSourceManager.
		/// </summary>
		/// <returns>String containing description of most recent error</returns>
		public static string LastErrorText()
		{
			// The text describes the most recent error at the time of the call, so it should be
			// read before other library calls can replace it.
			return Marshal.PtrToStringAnsi(TWAIN_LastErrorText());
		}
		//
		// TWAIN_NextSourceName
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_NextSourceName();

		/// <summary>
		/// Returns a string containing the the product name of the next Twain source in the Twain source list
		/// </summary>
		/// <returns>String giving name of next source in enumerated list</returns>
		public static string NextSourceName()
		{
			// Each call returns the next name in the library's enumeration. Repeated calls give
			// different results, so callers must not call it twice expecting the same name.
			return Marshal.PtrToStringAnsi(TWAIN_NextSourceName());
		}
		//
		// TWAIN_DefaultSourceName
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_DefaultSourceName();

		/// <summary>
		/// String containing the name of the default Twain source.
		/// </summary>
		/// <returns>String giving name of the default Twain source</returns>
		public static string DefaultSourceName()
		{
			// This reads the library's default source name. It is separate from SourceName, which
			// reports the currently selected source.
			return Marshal.PtrToStringAnsi(TWAIN_DefaultSourceName());
		}
		//
		// BARCODE_EngineName
		//
		[DllImport("Eztwain3.dll", EntryPoint = "BARCODE_EngineName")]
		private static extern IntPtr BARCODE_EngineNamePtr(int nEngine);

		/// <summary>
		/// Returns a string that indicates the engine being used.
		/// </summary>
		/// <param name="nEngine">Engine</param>
		/// <returns>a description of the specified engine or current engine.</returns>
		public static string BARCODE_EngineName(int nEngine)
		{
			// nEngine goes to the library unchanged, which decides whether it means a specific
			// engine or the current one.
			return Marshal.PtrToStringAnsi(BARCODE_EngineNamePtr(nEngine));
		}
		//
		// BARCODE_TypeName
		//
		[DllImport("Eztwain3.dll", EntryPoint = "BARCODE_TypeName")]
		private static extern IntPtr BARCODE_TypeNamePtr(int nType);

		/// <summary>
		/// Returns a string describing the BCT_ type, e.g. Code39, for the given barcode.
		/// </summary>
		/// <param name="nType">Specifies which barcode type to give the name to, or use BCT_CURRENTTYPE to specify the current barcode.</param>
		/// <returns>The string describing the barcode type (e.g. "Code39"), or an empty string if there was a problem.</returns>
		public static string BARCODE_TypeName(int nType)
		{
			// The text is copied into managed memory before any later barcode call can change the
			// library's result.
			return Marshal.PtrToStringAnsi(BARCODE_TypeNamePtr(nType));
		}
		//
		// BARCODE_Text
		//
		[DllImport("Eztwain3.dll", EntryPoint = "BARCODE_Text")]
		private static extern IntPtr BARCODE_TextPtr(int n);

		/// <summary>
		/// Returns a string containing the text of the current barcode that was found.
		/// </summary>
		/// <param name="n">There is an index value associated with each barcode found, starting at 1 in top-to-bottom order of their position on the page. Use BARCODE_Count to see how many barcodes were found. Most often, this will be 0.</param>
		/// <returns>The required string, or an empty string if there was a problem.</returns>
		public static string BARCODE_Text(int n)
		{
			// Indexes are interpreted by the library. This wrapper does no range check against the
			// barcode count.
			return Marshal.PtrToStringAnsi(BARCODE_TextPtr(n));
		}
		//
		// OCR_EngineName
		//
		[DllImport("Eztwain3.dll", EntryPoint = "OCR_EngineName")]
		private static extern IntPtr OCR_EngineNamePtr(int nEngine);

		/// <summary>
		/// Returns a string describing the OCR engine in use.
		/// </summary>
		/// <param name="nEngine">Engine; currently unused.</param>
		/// <returns>The name/description of the engine, or an empty string if no engine exists</returns>
		public static string OCR_EngineName(int nEngine)
		{
			// The engine value is passed through unchanged and is not checked here.
			return Marshal.PtrToStringAnsi(OCR_EngineNamePtr(nEngine));
		}
		//
		// OCR_Text
		//
		[DllImport("Eztwain3.dll", EntryPoint = "OCR_Text")]
		private static extern IntPtr OCR_TextPtr();

		/// <summary>
		/// Returns a string containing the OCR-recognized text of the current TWAIN image; the same as CONTAINER_StringValue(0, 0).
		/// </summary>
		/// <returns>The requested string, or an empty string if there was a problem.</returns>
		public static string OCR_Text()
		{
			// The text of the current image is copied at the time of the call.
			return Marshal.PtrToStringAnsi(OCR_TextPtr());
		}
		//
		// CONTAINER_StringValue
		//
		[DllImport("Eztwain3.dll", EntryPoint = "CONTAINER_StringValue")]
		private static extern IntPtr CONTAINER_StringValuePtr(int hcon, int n);

		/// <summary>
		/// Similar to other _Value calls, but returns a string instead of a number.
		/// </summary>
		/// <param name="hcon">Container pointer. Currently, the only supported value is zero, for the OCR text. Support is planned for barcodes, but none is provided at present.</param>
		/// <param name="n">Value index. Currently, the only supported value is zero, and the function returns the string that would be returned by OCR_Text.</param>
		/// <returns>The requested string, or an empty string if there is a problem</returns>
		public static string CONTAINER_StringValue(int hcon, int n)
		{
			// Both arguments are passed through unchanged. Unsupported values are left to the
			// library to reject.
			return Marshal.PtrToStringAnsi(CONTAINER_StringValuePtr(hcon, n));
		}
		//
		// TWAIN_ExtendedInfoString
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_ExtendedInfoString(int eiCode, int n);

		/// <summary>
		/// Allows to you retrieve Twain Generic and Extended Image Info strings.
		/// </summary>
		/// <param name="eiCode">Any of the TWEI_ constants.</param>
		/// <param name="n">Index for the value desired, for info that has multiple values, e.g. TWEI_BARCODE. Use 1 for TWEI_TEXT. Most info types only need an index of 0.</param>
		/// <returns>The desired extended info, or an empty string on failure.</returns>
		public static string ExtendedInfoString(int eiCode, int n)
		{
			// Index rules differ by info code and are left to the library.
			return Marshal.PtrToStringAnsi(TWAIN_ExtendedInfoString(eiCode, n));
		}
		//
		// VersionInfo functions
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_BuildName();

		/// <summary>
		/// Returns the build name of the EZTWAIN library.
		/// </summary>
		/// <returns>A string containing the EZTWAIN library build date and time and name of the engine.</returns>
		public static string BuildName()
		{
			// The text is copied from the library's own static string.
			return Marshal.PtrToStringAnsi(TWAIN_BuildName());
		}
		//
		// TWAIN_LogFileName
		//
		[DllImport("Eztwain3.dll")]
		private static extern IntPtr TWAIN_LogFileName();

		/// <summary>
		/// Retrieves the path name and filename for the current log file, or an empty string if no log file name is set.
		/// </summary>
		/// <returns>The log filename as a string, or an empty string if no log file name is set.</returns>
		public static string LogFileName()
		{
			// An empty result means no log file name is set. A zero pointer from the library would
			// still come back as null.
			return Marshal.PtrToStringAnsi(TWAIN_LogFileName());
		}
		}
	}
