using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace AppUtilities
{
	/// <summary>
	/// TripleDES with a fixed key and IV. The text form holds three decimal digits per ciphertext
	/// byte, so Decrypt accepts only what Encrypt produced.
	/// </summary>
	static class Encryption
	{
		// Encryption Key
		private const string keyTXT = "PLACEHOLDER-KEY-24-BYTES";
		private const string ivTXT = "IV8BYTES";

		/// <summary>
		/// Encrypt a string, returning it as a string so it can be written to file
		/// </summary>
		/// 
		/// <param name="instr">
		/// Input text
		/// </param>
		/// 
		/// <returns>
		/// Encrypted string
		/// </returns>
		///
		public static string Encrypt( string instr )
		{
			ASCIIEncoding enc = new ASCIIEncoding();

			byte[] key = enc.GetBytes( keyTXT );
			byte[] iv = enc.GetBytes( ivTXT );
			ICryptoTransform encryptor;
			TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider();

			encryptor = tDes.CreateEncryptor( key, iv );				 // Get encryption methods

			// ASCII only: any other character becomes '?' before encryption and does not come back
			// on decryption.
			byte[] bytein = enc.GetBytes( instr );					 // Convert to ASCII
			byte[] encryptedbytes =
				encryptor.TransformFinalBlock( bytein, 0, bytein.GetLength( 0 ) );	 // Encrypt

			StringBuilder sb = new StringBuilder();
			int size = encryptedbytes.GetLength( 0 );

			for ( int i = 0; i < size; ++i )
			{
				// Each byte from 0 to 255 takes exactly 3 digits, e.g. 7 gives "007". One 8-byte
				// block gives 24 characters.
				sb.Append( String.Format( "{0:000}", encryptedbytes[i] ) );	 // Convert to string and make all values at least 3 digits
			}

			string outstr = sb.ToString();					

			return outstr;
		}

		/// <summary>
		/// Decrypt a string previously produced by Encrypt
		/// </summary>
		/// 
		/// <param name="instr">
		/// Encrypted text
		/// </param>
		/// 
		/// <returns>
		/// Decrypted string
		/// </returns>
		///
		public static string Decrypt( string instr )
		{
			byte[] inbytes;
			int ctr = 0;

			// The length must be a multiple of 3. Otherwise the last Substring throws, and a group
			// above "255" throws OverflowException.
			inbytes = new byte[instr.Length / 3]; // convert back into byte array

			// Each encrypted byte was written as 3 digits. This is the reverse
			// process: every group of 3 characters is turned back into a byte,
			// then the bytes are decrypted with the key and the initial vector.
			//
			for ( int i = 0; i < instr.Length; i += 3 )
			{
				inbytes[ctr] = Convert.ToByte( instr.Substring( i, 3 ) );
				ctr++;
			}

			ASCIIEncoding enc = new ASCIIEncoding();

			byte[] key = enc.GetBytes( keyTXT );
			byte[] iv = enc.GetBytes( ivTXT );
			ICryptoTransform decryptor;
			TripleDESCryptoServiceProvider tDes = new TripleDESCryptoServiceProvider();

			decryptor = tDes.CreateDecryptor( key, iv );

			// Padding is stripped here. Input from a different key or altered digits throws
			// CryptographicException.
			byte[] outbytes = decryptor.TransformFinalBlock( inbytes, 0, inbytes.GetLength( 0 ) );

			string decstr = enc.GetString( outbytes );					 // return decrypted bytes as string

			return decstr; 
		}
	}
}
