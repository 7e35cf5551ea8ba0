/*
 * Wraps a batch service reached through the interop assembly, calling its non-public static
 * methods by reflection with Guid ids parsed from strings. The constructor loads the DLL from the
 * base directory, and each batch method maps onto one remote method taking the user id and batch
 * id. Errors go to one static log file shared by all instances. CanCreateBatch swallows errors and
 * returns false, while the other calls log them and rethrow. Inheriting ThirdPartyAsyncInvoker
 * lets callers queue these calls through Invoke and collect the results from ProcessFinish.
 */
using System;

namespace Elredor.ThirdPartybridge
{
	public class WrapperWebServiceEvdeNia: ThirdPartyAsyncInvoker {

		/// <summary>
		/// SendInvoice converts these values to the interop enum by number, so 0 and 1 must stay
		/// aligned with that enum's numbering.
		/// </summary>
		public enum InvoiceType{ Emitida=0, Recibida=1};

		/// <summary>
		/// Opened once during type initialization, truncating any same-named file, and kept open
		/// for the process lifetime. If the temp folder is missing, type initialization throws and
		/// every later use of the class throws too.
		/// </summary>
		static private System.IO.StreamWriter log = System.IO.File.CreateText(String.Format("{0}WrapperWebServiceEvdeNia_{1}.log",
			System.AppDomain.CurrentDomain.BaseDirectory + "temp\\", DateTime.Now.ToString("dd_mm_yyy_HH_MM_ss")));
		private System.Reflection.Assembly assembly;

		/* 
		 * Constructor de la clase
		 * Si la libreria InteropPS está instalada en el directorio
		 * de ejecución la carga, sino lanza excepción.
		 */
		public WrapperWebServiceEvdeNia()
		{
			string interop_dll_path = System.AppDomain.CurrentDomain.BaseDirectory + "InteropPS.dll";
		
			// A missing file makes LoadFrom throw here, so any constructed instance has assembly
			// set.
			this.assembly = System.Reflection.Assembly.LoadFrom(interop_dll_path,
				new System.Security.Policy.Evidence(System.Reflection.Assembly.GetExecutingAssembly().Evidence));
		}


		/**
		* Obtener el usuario asesor
		*/
		private string GetUserId()
		{
			string ret = null;
			if (this.assembly != null)
			{
				// Same reflected lookup as the static bridge, but exceptions propagate to the
				// caller here.
				System.Type pyme_scan = this.assembly.GetType("InteropPS.Pymescan");
				ret =pyme_scan.InvokeMember("ObtenerUsuario",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static  | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					null, null, null) as string;	
			}

			return ret;
		}



		/**
		 *  Lamada al WebService para comprobrar que el usuario puede crear un lote nuevo teniendo en cuenta el numero
		 *  de facturas que hay en el.
		 */
		public bool CanCreateBatch(string period_id, int invoices_count)
		{
			// GetUserId runs before the overload's try block, so a failure to read the user id
			// throws instead of returning false.
			return this.CanCreateBatch(this.GetUserId(), period_id, invoices_count);
		}

		public bool CanCreateBatch(String user_id, string period_id, int invoices_count)
		{
			bool ret=false;
			try
			{
				if (this.assembly != null)
				{
					System.Type pyme_scan = this.assembly.GetType("InteropPS.Pymescan");
					// period_id must be Guid text; a bad format throws inside the try and is
					// logged, giving false. The cast to bool likewise sends a non-bool remote
					// return to the catch.
					object[] args = new object[] { user_id, new System.Guid(period_id), invoices_count };
					ret =(bool)pyme_scan.InvokeMember("TieneSaldo",
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
						null, null, args);
				}
			}
			catch(Exception e)
			{
				this.EscribirLogError(e);
			}
			return ret;
		}

		/**
		 *  Llamada al WebService para crear un nuevo lote.
		 */
		public bool CreateBatch(String user_id, string batch_id)
		{

			try
			{
				// Every failure, including a batch_id that is not a Guid, is logged and rethrown,
				// so reaching the true return means the call completed.
				System.Type pyme_scan_ocr = this.assembly.GetType("InteropPS.PymescanOCR");
				object[] args = new object[] { user_id, new System.Guid(batch_id) };
				pyme_scan_ocr.InvokeMember("CrearLote",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					null, null, args);
			}catch(Exception e){
				this.EscribirLogError(e);
				throw e;
			}

			
			return true;
		}


		/**
		 *  Llamada al WebService para enviar una factura a un lote.
		 */
		public bool SendInvoice(string user_id, string batch_id, byte[] image, string image_guid, string image_extension, 
			                    WrapperWebServiceEvdeNia.InvoiceType invoice_type)
		{


			try
			{
				System.Type pyme_scan_ocr = this.assembly.GetType("InteropPS.PymescanOCR");

				// Nested types are found by reflection name with + between the outer and inner
				// type.
				System.Type invoice_type_class = this.assembly.GetType("InteropPS.PymescanOCR+eTipoFactura");
				
				// Example: InvoiceType.Recibida converts to 1 and becomes the interop enum member
				// whose value is 1.
				object invoice_type_enum = Enum.ToObject(invoice_type_class,Convert.ToInt32(invoice_type));
				
				// Both batch_id and image_guid must parse as Guids, and the order must match the
				// remote method's parameters.
				object[] args = new object[] { user_id, new System.Guid(batch_id), image, new System.Guid(image_guid),
											   image_extension, invoice_type_enum };
				
				pyme_scan_ocr.InvokeMember("EnviarFacturaLote",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					null, null, args);
			}catch(Exception e){
						this.EscribirLogError(e);
						throw e;
			}
			return true;
		}
		/**
		 *  Llamada al WebService para enviar un fichero de terceros a un lote.
		 */
		public bool SendSuppliers(String user_id,string batch_id, byte[] suppliers)
		{


			try
			{
				System.Type pyme_scan_ocr = this.assembly.GetType("InteropPS.PymescanOCR");
				object[] args = new object[] { user_id, new System.Guid(batch_id), suppliers };
				pyme_scan_ocr.InvokeMember("EnviarTercerosLote",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					null, null, args);
			}catch(Exception e){
				this.EscribirLogError(e);
				throw e;
			}

			

			return true;
		}

		/**
		 * Llamada al WebService para comprobar el estado del lote.
		 */
		public System.IO.Stream GetBatchState(string user_id, string batch_id)
		{

			try
			{
				System.Type pyme_scan_ocr = this.assembly.GetType("InteropPS.PymescanOCR");
				object[] args = new object[] { user_id, new System.Guid(batch_id) };
				// as byte[] leaves ret null for a non-array return; MemoryStream then throws
				// ArgumentNullException, which is logged and rethrown like any other failure.
				byte[] ret =
					pyme_scan_ocr.InvokeMember("EstadoLote",
				                          System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static  | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					null, null, args) as byte[];

				// The stream wraps the returned array, and the caller owns it.
				System.IO.MemoryStream memory = new  System.IO.MemoryStream(ret);
				return memory;
			}catch(Exception e){
				this.EscribirLogError(e);
				throw e;
			}
		}

		/**
		 * Llamada al WebService para coger el resultado del lote.
		 */
		public System.IO.Stream GetBatchResult(string user_id, string batch_id)
		{

			try
			{
				System.Type pyme_scan_ocr = this.assembly.GetType("InteropPS.PymescanOCR");
				object[] args = new object[] { user_id, new System.Guid(batch_id) };
				byte[] ret =
					pyme_scan_ocr.InvokeMember("ObtenerResultadoLote",
				                          System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static  | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					                          null, null, args) as byte[];
				// Same null handling as GetBatchState: a non-array return ends in a logged,
				// rethrown exception.
				System.IO.MemoryStream memory = new  System.IO.MemoryStream(ret);
				return memory;
				
			}catch(Exception e){
				this.EscribirLogError(e);
				throw e;
			}
		}

		/**
		 *  Llamada al WebService para finalizar un lote.
		 */
		public bool EndBatch(string user_id, string batch_id)
		{

			try
			{
				System.Type pyme_scan_ocr = this.assembly.GetType("InteropPS.PymescanOCR");
				object[] args = new object[] { user_id, new System.Guid(batch_id) };
				pyme_scan_ocr.InvokeMember("FinalizarLote",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
					null, null, args);
			}catch(Exception e){
				this.EscribirLogError(e);
				// A failure whose message contains LOTE in any letter case is logged and then
				// treated as success, so true is returned. Any other failure is rethrown. The test
				// reads the outer exception's message, which for reflection failures is the
				// wrapper's.
				if(e.Message.ToUpper().Contains("LOTE") == false)
				{
					throw e;
				}
			}
			return true;
		}

		private void EscribirLogError(Exception e)
		{
			// The stack trace is written before the message, each followed by a blank line.
			this.EscribirLogError(e.StackTrace);
			this.EscribirLogError(e.Message);
		}

		private void EscribirLogError(string message)
		{
			// Locks the shared static writer so entries from different instances and pool threads
			// do not interleave. Flush writes each entry out at once, and write failures are
			// swallowed so logging never replaces the original error.
			lock(WrapperWebServiceEvdeNia.log)
			{
				try
				{
					WrapperWebServiceEvdeNia.log.WriteLine(message);
					WrapperWebServiceEvdeNia.log.WriteLine();
					WrapperWebServiceEvdeNia.log.Flush();
				}catch(Exception /*ignore*/){}
			}
		}



	}
}
