/*
 * Keeps four integers, each stored as two words of a 4096-int array whose XOR is the value, at
 * positions drawn at random when data is read. The constructor loads slots 0 and 1 from an
 * encrypted JSON string in PlayerPrefs, converting older plain keys once. Each change saves at
 * once. Saving and Update both refill the array with random numbers and re-split every value.
 */
namespace BraroRa
{
	using UnityEngine;
	using System.Collections;

	public class SecureData
	{
		public SecureData()
		{
			// One block of 1024 words per value: 1024 * 4 = 4096.
			iDataAreaSize		= (iDataSizeEach * 4);
			pDataArea			= new int[ iDataAreaSize ];
			pDataIndex1 = new int[4];
			pDataIndex2 = new int[4];
			ReadData();
		}
		
		public void Update()
		{
			RandomizeDataArea();
		}

		public int GetDataNum( SecureDataType pType )
		{
			if ( !bDataInitialized )
			{
				return 0;
			}
			// Example: with a first word of 12 and a value of 5, the second word holds 9, and 12 ^
			// 9 returns 5. Gives 0 until ReadData sets the flag.
			return (pDataArea[ pDataIndex1[ (int)pType ]] ^ pDataArea[ pDataIndex2[ (int)pType ]]);
		}

		public void GainDataNum( SecureDataType pType, int iAmount )
		{
			if ( !bDataInitialized )
			{
				return;
			}
			// Only the second word changes: a stored 3000 plus an iAmount of -500 gives 2500,
			// which is written as first ^ 2500.
			int iVal = ( pDataArea[ pDataIndex1[ (int)pType ]] ^ pDataArea[ pDataIndex2[ (int)pType ]]) + iAmount;
			pDataArea[ pDataIndex2[ (int)pType ]] = (pDataArea[ pDataIndex1[ (int)pType ]] ^ iVal);
			SaveData();
			iVal = Random.Range( int.MinValue, int.MaxValue );
		}

		public void SetDataNum( SecureDataType pType, int iAmount )
		{
			if ( !bDataInitialized )
			{
				return;
			}
			pDataArea[ pDataIndex2[ (int)pType ]] = (pDataArea[ pDataIndex1[ (int)pType ]] ^ iAmount);
			SaveData();
			iAmount = Random.Range( int.MinValue, int.MaxValue );
		}

		public void SetDataToDefault()
		{
			if( !bDataInitialized )
			{
				return;
			}
			pDataArea[ pDataIndex2[ 0 ]] = ( pDataArea[ pDataIndex1[ 0 ]] ^ 11 );
			pDataArea[ pDataIndex2[ 1 ]] = ( pDataArea[ pDataIndex1[ 1 ]] ^ 3000 );
			SaveData();
		}

		private void RandomizeDataArea()
		{
			if ( !bDataInitialized )
			{
				return;
			}
			// Decodes all four values before the refill overwrites their words, then pairs each
			// with a new random first word.
			int[] pTemp = new int[4];
			for( int i = 0 ; i < 4 ; ++i )
			{
				pTemp[i] = ( pDataArea[ pDataIndex1[ i ]] ^ pDataArea[ pDataIndex2[ i ]]);
			}
			for( int i = 0 ; i < pDataArea.Length ; ++i )
			{
				pDataArea[i] = Random.Range( int.MinValue, int.MaxValue );
			}
			for( int i = 0 ; i < 4 ; ++i )
			{
				pDataArea[ pDataIndex2[ i ]] = ( pDataArea[ pDataIndex1[ i ]] ^ pTemp[i] );
				pTemp[i] = Random.Range( int.MinValue, int.MaxValue );
			}
		}

		private void ReadData()
		{
			bool bConvertMode = false;

			string sCipher = PlayerPrefs.GetString( "sdata", string.Empty );
			int[] iTempData = new int[4];
			for ( int i = 0 ; i < 4 ; ++i )
			{
				iTempData[i] = 0;
			}
			// No encrypted string yet: reads the older Ruby and Money keys, 0 if absent, and marks
			// them for conversion.
			if ( sCipher == string.Empty)
			{
				iTempData[0] = PlayerPrefs.GetInt( "Ruby" , 0 );
				iTempData[1] = PlayerPrefs.GetInt( "Money" , 0 );
				bConvertMode = true;
				GalsafenDebug.Log( "* Old Format Detected : " + iTempData[0] + ", " + iTempData[1] );
			}
			else
			{
				Hashtable cHashTable;
				// A result that is not a Hashtable, a missing key or a non-numeric field throws
				// out of the constructor.
				cHashTable = JSON.JsonDecode( Utils.DecryptAES( sCipher )) as Hashtable;
				iTempData [0] = int.Parse (cHashTable ["iRuby"].ToString ());
				iTempData [1] = int.Parse (cHashTable ["iMoney"].ToString ());
				GalsafenDebug.Log( "* New Format Detected : " + iTempData[0] + ", " + iTempData[1] );
			}
			for ( int i = 0 ; i < 4 ; ++i )
			{
				// Random.Range excludes its int maximum, so for i = 1 the two words fall in
				// 1024..1535 and 1536..2047 and never meet.
				pDataIndex1[i] = Random.Range( ( i*iDataSizeEach ) , (( i*iDataSizeEach ) + ( iDataSizeEach/2 ) ) );
				pDataIndex2[i] = Random.Range( (( i*iDataSizeEach ) + ( iDataSizeEach/2 ) ) , ((i + 1 ) * iDataSizeEach ) );
				pDataArea[ pDataIndex2[ i ]] = ( pDataArea[ pDataIndex1[ i ]] ^ iTempData[i] );
				iTempData[i] = Random.Range( int.MinValue, int.MaxValue );
			}
			// Must precede SaveData, which returns early while the flag is false.
			bDataInitialized = true;
			if ( bConvertMode )
			{
				SaveData();
				PlayerPrefs.DeleteKey( "Ruby" );
				PlayerPrefs.DeleteKey( "Money" );
			}

			RandomizeDataArea();
		}

		private void SaveData()
		{
			if( !bDataInitialized )
			{
				return;
			}
			Hashtable cHashTable = new Hashtable();
			int iTempRuby;
			int iTempMoney;
			iTempRuby = GetDataNum( SecureDataType.eRuby );
			iTempMoney = ( pDataArea[ pDataIndex1[ 1 ]] ^ pDataArea[ pDataIndex2[ 1 ]] );
			lock( mSDLock )
			{
				cHashTable.Add( "ver" , 100 );
				cHashTable.Add("iRuby", iTempRuby );
				cHashTable.Add("iMoney", iTempMoney );
			}
			string sJson = JSON.JsonEncode( cHashTable );
			string sCipher = Utils.EncryptAES( sJson, false );

			PlayerPrefs.SetString( "sdata", sCipher);
			GalsafenDebug.Log( "* Save Data : " + iTempRuby + ", " + iTempMoney );
			iTempRuby = Random.Range( int.MinValue, int.MaxValue );
			iTempMoney = Random.Range( int.MinValue, int.MaxValue );
			RandomizeDataArea();
		}

		private object		mSDLock				= new object();
		private int			iDataSizeEach		= 1024;
		private int[]		pDataArea;
		private int			iDataAreaSize;
		private int[]		pDataIndex1;
		private int[]		pDataIndex2;
		private bool		bDataInitialized	= false;
	}
}
