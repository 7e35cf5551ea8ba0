/*
 * Decides whether the running application may use a third-party interop assembly and, if so,
 * builds user identifiers from it. IsCallerThirdParty accepts in two cases. The first is when the
 * DLL is absent but config\AppSettings.xml exists. The second is when the DLL is present, its
 * public key matches an embedded base64 key byte for byte, and the runtime's strong-name check
 * passes. GetThirdPartyUserId depends on that check, loads the DLL and reads a user id through a
 * non-public static method. GetCuentaCliente and GetElredorUser join that id with a fixed caller
 * id, and GetElredorUser also adds the machine name.
 */
using System;
using System.Runtime.InteropServices;

namespace Elredor.ThirdPartybridge
{

	public static class ThirdPartybridge
	{
		/// <summary>
		/// fForceVerification is passed as true so the check runs even where skipping is
		/// registered; pfWasVerified reports whether verification actually ran.
		/// </summary>
		[DllImport("mscoree.dll", CharSet = CharSet.Unicode)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool StrongNameSignatureVerificationEx([MarshalAs(UnmanagedType.LPWStr)]string wszFilePath,
			                                                         [MarshalAs(UnmanagedType.U1)]bool fForceVerification, [MarshalAs(UnmanagedType.U1)]ref bool pfWasVerified);

		private static string base64_expected_public_key =
			"ACQAAASAAACUAAAABgIAAAAkAABSU0ExAAQAAAEAAQCRIfQyxkhqAfMGRaGJ0LyTP6tSGWPxobIacShaXzR3vKVH5oTfvsd5P9T321ltwd+1QnVKlTHZe1937C2Z7/CQvnJH6iuCQMCiUriX28HxTA2UctGk8tAIbApAF0EikznhEYHQbFa3q2kyOBGxVIUQMhe+rIWMRRAca1PnUupK1A==";

		
		private static bool CheckAssemblySign(System.Reflection.Assembly assembly, byte[] expected_public_key)
		{
			System.Reflection.AssemblyName assembly_name = assembly.GetName();
			byte[] current_public_key = assembly_name.GetPublicKey();


			// Lengths must match before the loop so indexing cannot run past the expected key's
			// end; a null or zero-length key on either side fails here.
			bool key_match = expected_public_key != null && current_public_key != null &&
			                 current_public_key.Length > 0 &&
			                 current_public_key.Length == expected_public_key.Length;
			if(key_match)
			{
				// The loop continues after a mismatch; only the final flag matters.
				for(int i=0; i<current_public_key.Length; i++)
				{
					if(current_public_key[i]!=expected_public_key[i])
					{
						key_match = false;
					}
				}

			}

			if(key_match)
			{
				bool was_verified = false;
				// Matching the declared key alone does not prove the file on disk is signed with
				// it; this checks the file at assembly.Location, and both the result and
				// was_verified must be true.
				bool signature_valid = StrongNameSignatureVerificationEx(assembly.Location, true, ref was_verified);
				key_match = signature_valid && was_verified;
			}
			
			return key_match;
		}

		
		/**
		 *  Miro si la clase que me usa es de confianza.
		 */
		public static bool IsCallerThirdParty()
		{
			string interop_dll_path = System.AppDomain.CurrentDomain.BaseDirectory + "InteropPS.dll";

			// Without the DLL, the answer depends only on whether the settings file exists under
			// the base directory.
			if (System.IO.File.Exists(interop_dll_path) != true)
            {

				string app_settings_file = System.AppDomain.CurrentDomain.BaseDirectory + "config\\AppSettings.xml";

				if(System.IO.File.Exists(app_settings_file)==true)
				{
					//We are running the application on internal car mode
					return true;
				}

				return false;
            }

			System.Reflection.Assembly interop_assembly =
					System.Reflection.Assembly.LoadFile(interop_dll_path, 
							new System.Security.Policy.Evidence(System.Reflection.Assembly.GetExecutingAssembly().Evidence));

			
			// Decoded on every call; the comparison in CheckAssemblySign uses these raw bytes.
			byte[] expected_public_key = System.Convert.FromBase64String(base64_expected_public_key);

			return ThirdPartybridge.CheckAssemblySign(interop_assembly, expected_public_key);
					
		}

		/**
		 * Obtiene el identificador de la aplicacion llamante.
		 */ 
		public static string GetCallerId()
		{
			return "PymeScan";
		}

		/**
		 *  Obtiene en identificador del usuario en el contexto
		 *  de una tercera parte de confianza.
		 */
		public static String GetThirdPartyUserId()
		{
			// Stays null if the caller check fails or the reflected call returns a non-string.
			// Every exception in the block is swallowed, so a failure also yields null.
			string user_id = null;
			try
			{
				/* Comprobar que la clase es de confianza */
				if (ThirdPartybridge.IsCallerThirdParty()!=false)
				{
					string interop_dll_path = System.AppDomain.CurrentDomain.BaseDirectory + "InteropPS.dll";
					// Reached when the check passed through the settings-file branch without the
					// DLL; that case returns an empty string rather than null.
					if (System.IO.File.Exists(interop_dll_path) != true)
					{
						return System.String.Empty;					
					}			
			
					System.Reflection.Assembly assembly =
						System.Reflection.Assembly.LoadFrom(interop_dll_path,
						                                    new System.Security.Policy.Evidence(System.Reflection.Assembly.GetExecutingAssembly().Evidence));
			

					System.Type pyme_scan = assembly.GetType("InteropPS.Pymescan");
					// Calls a static parameterless method with no target instance. If GetType
					// finds no such type, pyme_scan is null and the resulting exception is
					// swallowed below.
					user_id=pyme_scan.InvokeMember("ObtenerUsuario",
					                         System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static  | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
						                         null, null, null) as string;
				}
			}catch(System.Exception /* ignorar */){}
			return user_id;
		}

		public static string GetCuentaCliente()
		{
			string user_id = ThirdPartybridge.GetThirdPartyUserId();
			if(String.IsNullOrEmpty(user_id))
			{
				return System.String.Empty;
			}

		  // Example: user id u42 gives "u42@" followed by the fixed caller id.
		  return String.Format("{0}@{1}",user_id, ThirdPartybridge.GetCallerId()) ;
		}

		public static string GetElredorUser()
		{
			string user_id = ThirdPartybridge.GetThirdPartyUserId();
			if(String.IsNullOrEmpty(user_id))
			{
				return System.String.Empty;
			}
			
			// Only the machine name is escaped. Example: machine PC_01 and user u42 give
			// "PC-01@u42@" followed by the caller id.
			return String.Format("{0}@{1}@{2}",ThirdPartybridge.EscapeCharacters(System.Environment.MachineName), user_id, ThirdPartybridge.GetCallerId()) ;
		}

		/// <summary>
		/// Replaces each char that is not a letter or digit with one hyphen, so the length is
		/// unchanged; for example PC_01.local becomes PC-01-local.
		/// </summary>
		private static string EscapeCharacters(string orginalText)
		{
			string escapedText = String.Empty;
			foreach (char cc in orginalText.ToCharArray())
			{
				if( Char.IsLetterOrDigit(cc) )
				{
					escapedText += cc;
				}
				else
				{
					escapedText += "-";
				}
			}
			return escapedText;
		}
	}
}
