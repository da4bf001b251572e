namespace BraroRa
{
	using System;
	using System.Collections.Generic;
	using System.Security.Cryptography;
	using System.Text;
	using UnityEngine;

	/// <summary>
	/// Helpers shared by the network code and the local save: AES for packets and the secure save,
	/// base64url, the game-server URL and the list of objects kept across scene loads.
	/// The AES key and IV were made fresh for this project; the game's own ones are not in the sources.
	/// </summary>
	public static class Utils
	{
		static readonly byte[] cKey_ =
		{
			0x79, 0x82, 0x54, 0x04, 0xD8, 0xBF, 0xD5, 0xAE, 0xB4, 0x88, 0x65, 0x0D, 0xD1, 0x38, 0x5F, 0xDE,
			0x7B, 0xC4, 0x68, 0x1C, 0xB4, 0x56, 0xD6, 0x3F, 0x6D, 0x43, 0x65, 0x95, 0x31, 0x5D, 0x02, 0xCB,
		};
		static readonly byte[] cIV_ =
		{
			0x25, 0xD9, 0x02, 0x7D, 0xDF, 0x2B, 0x1E, 0xC9, 0x93, 0x76, 0xE4, 0xA5, 0xBB, 0x2A, 0x37, 0x4F,
		};

		static readonly List<GameObject> cKeepList_ = new List<GameObject>();

		/// <summary>
		/// AES-256-CBC of the UTF-8 text, as base64. bUrlSafe (network packets and "Property") gives
		/// base64url without padding, which passes a form post and a URL decode unchanged; false (the
		/// local save) gives standard base64. DecryptAES reads both.
		/// </summary>
		public static string EncryptAES( string sPlain, bool bUrlSafe )
		{
			byte[] pCipher;
			using ( Aes cAes = Aes.Create() )
			using ( ICryptoTransform cEnc = cAes.CreateEncryptor( cKey_, cIV_ ) )
			{
				byte[] pPlain = Encoding.UTF8.GetBytes( sPlain );
				pCipher = cEnc.TransformFinalBlock( pPlain, 0, pPlain.Length );
			}
			string sBase64 = Convert.ToBase64String( pCipher );
			if ( !bUrlSafe )
			{
				return sBase64;
			}
			return sBase64.TrimEnd( '=' ).Replace( '+', '-' ).Replace( '/', '_' );
		}

		public static string DecryptAES( string sCipher )
		{
			byte[] pCipher = Base64UrlDecode( sCipher );
			using ( Aes cAes = Aes.Create() )
			using ( ICryptoTransform cDec = cAes.CreateDecryptor( cKey_, cIV_ ) )
			{
				return Encoding.UTF8.GetString( cDec.TransformFinalBlock( pCipher, 0, pCipher.Length ) );
			}
		}

		/// <summary>
		/// Decodes base64url (or standard base64), with or without the '=' padding.
		/// </summary>
		public static byte[] Base64UrlDecode( string sText )
		{
			string sBase64 = sText.Trim().Replace( '-', '+' ).Replace( '_', '/' ).TrimEnd( '=' );
			switch ( sBase64.Length % 4 )
			{
				case 2: sBase64 += "=="; break;
				case 3: sBase64 += "="; break;
			}
			return Convert.FromBase64String( sBase64 );
		}

		public static string GetServerURL( string sPath )
		{
			return "http://" + StandIn.Server + "/" + sPath;
		}

		/// <summary>
		/// Records an object that was kept with DontDestroyOnLoad.
		/// </summary>
		public static void AddKeepList( GameObject cObject )
		{
			if ( !cKeepList_.Contains( cObject ) )
			{
				cKeepList_.Add( cObject );
			}
		}

		/// <summary>
		/// Destroys the kept objects before a restart from the splash scene, so that scene makes them anew.
		/// </summary>
		public static void ClearKeepList()
		{
			foreach ( GameObject cObject in cKeepList_ )
			{
				if ( cObject != null )
				{
					UnityEngine.Object.Destroy( cObject );
				}
			}
			cKeepList_.Clear();
		}
	}
}
