/*
 * Converts JSON text to and from plain .NET values with a recursive-descent parser and a recursive
 * writer. JsonDecode passes one position index and one success flag by ref through ParseValue,
 * which picks the object, array, string, number or literal reader from the first non-blank
 * character. Any reader that fails clears the flag, and the decode then returns null. JsonEncode
 * walks a value through WriteValue, choosing the JSON form from its runtime type. Nothing is kept
 * between calls.
 */
namespace BraroRa
{
	using System;
	using System.Collections;
	using System.Globalization;
	using System.Text;

	/// <summary>
	/// JSON text to and from Hashtable (objects), ArrayList (arrays), string, long (whole numbers),
	/// double (other numbers), bool and null. Numbers are written and read in the invariant culture.
	/// </summary>
	public static class JSON
	{
		/// <summary>
		/// Returns the decoded value, or null when the text is not valid JSON.
		/// </summary>
		public static object JsonDecode( string sJson )
		{
			// Null input gives null, as bad text does; a decoded JSON null also gives null, so
			// callers cannot tell these apart.
			if ( sJson == null )
			{
				return null;
			}
			int iPos = 0;
			bool bOk = true;
			object cValue = ParseValue( sJson, ref iPos, ref bOk );
			// Blanks may follow the value, but any other text fails the whole decode: "1 2" reads
			// 1, stops at index 2 of 3, and returns null.
			SkipWhite( sJson, ref iPos );
			if ( !bOk || iPos != sJson.Length )
			{
				return null;
			}
			return cValue;
		}

		public static string JsonEncode( object cValue )
		{
			StringBuilder cBuilder = new StringBuilder();
			WriteValue( cBuilder, cValue );
			return cBuilder.ToString();
		}

		static void SkipWhite( string s, ref int i )
		{
			// Only the four JSON blank characters are skipped.
			while ( i < s.Length && ( s[i] == ' ' || s[i] == '\t' || s[i] == '\n' || s[i] == '\r' ) )
			{
				i++;
			}
		}

		static object ParseValue( string s, ref int i, ref bool bOk )
		{
			SkipWhite( s, ref i );
			if ( i >= s.Length )
			{
				bOk = false;
				return null;
			}
			char c = s[i];
			if ( c == '{' ) return ParseObject( s, ref i, ref bOk );
			if ( c == '[' ) return ParseArray( s, ref i, ref bOk );
			if ( c == '"' ) return ParseString( s, ref i, ref bOk );
			if ( c == '-' || ( c >= '0' && c <= '9' ) ) return ParseNumber( s, ref i, ref bOk );
			// A literal is matched by its letters alone; whatever follows is judged by the caller,
			// so "truex" fails at the next separator or at the trailing check.
			if ( string.CompareOrdinal( s, i, "true", 0, 4 ) == 0 ) { i += 4; return true; }
			if ( string.CompareOrdinal( s, i, "false", 0, 5 ) == 0 ) { i += 5; return false; }
			if ( string.CompareOrdinal( s, i, "null", 0, 4 ) == 0 ) { i += 4; return null; }
			bOk = false;
			return null;
		}

		static Hashtable ParseObject( string s, ref int i, ref bool bOk )
		{
			Hashtable cTable = new Hashtable();
			// Step past the opening brace; "{}" is handled here because the loop below wants a key
			// first.
			i++;
			SkipWhite( s, ref i );
			if ( i < s.Length && s[i] == '}' )
			{
				i++;
				return cTable;
			}
			while ( bOk )
			{
				SkipWhite( s, ref i );
				// Keys must be strings: "{1:2}" or "{,}" breaks out and fails.
				if ( i >= s.Length || s[i] != '"' )
				{
					break;
				}
				string sKey = ParseString( s, ref i, ref bOk );
				SkipWhite( s, ref i );
				if ( !bOk || i >= s.Length || s[i] != ':' )
				{
					break;
				}
				i++;
				object cValue = ParseValue( s, ref i, ref bOk );
				if ( !bOk )
				{
					break;
				}
				// A repeated key keeps its last value: {"a":1,"a":2} holds a = 2.
				cTable[sKey] = cValue;
				SkipWhite( s, ref i );
				// After a comma the loop wants another key, so a trailing comma as in {"a":1,}
				// fails.
				if ( i < s.Length && s[i] == ',' )
				{
					i++;
					continue;
				}
				if ( i < s.Length && s[i] == '}' )
				{
					i++;
					return cTable;
				}
				break;
			}
			// Every break above ends here as a failure.
			bOk = false;
			return null;
		}

		static ArrayList ParseArray( string s, ref int i, ref bool bOk )
		{
			ArrayList cList = new ArrayList();
			i++;
			SkipWhite( s, ref i );
			if ( i < s.Length && s[i] == ']' )
			{
				i++;
				return cList;
			}
			while ( bOk )
			{
				// "[1,]" fails here, since ParseValue cannot start a value at ']'.
				object cValue = ParseValue( s, ref i, ref bOk );
				if ( !bOk )
				{
					break;
				}
				cList.Add( cValue );
				SkipWhite( s, ref i );
				if ( i < s.Length && s[i] == ',' )
				{
					i++;
					continue;
				}
				if ( i < s.Length && s[i] == ']' )
				{
					i++;
					return cList;
				}
				break;
			}
			bOk = false;
			return null;
		}

		static string ParseString( string s, ref int i, ref bool bOk )
		{
			StringBuilder cBuilder = new StringBuilder();
			// Step past the opening quote; running out of text before the closing quote fails.
			i++;
			while ( i < s.Length )
			{
				char c = s[i++];
				if ( c == '"' )
				{
					return cBuilder.ToString();
				}
				// Raw control characters are not allowed inside a string.
				if ( c < ' ' )
				{
					break;
				}
				if ( c != '\\' )
				{
					cBuilder.Append( c );
					continue;
				}
				if ( i >= s.Length )
				{
					break;
				}
				char e = s[i++];
				switch ( e )
				{
					case '"': cBuilder.Append( '"' ); continue;
					case '\\': cBuilder.Append( '\\' ); continue;
					case '/': cBuilder.Append( '/' ); continue;
					case 'b': cBuilder.Append( '\b' ); continue;
					case 'f': cBuilder.Append( '\f' ); continue;
					case 'n': cBuilder.Append( '\n' ); continue;
					case 'r': cBuilder.Append( '\r' ); continue;
					case 't': cBuilder.Append( '\t' ); continue;
					case 'u':
						int iCode;
						if ( i + 4 <= s.Length && int.TryParse( s.Substring( i, 4 ), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out iCode ) )
						{
							cBuilder.Append( (char)iCode );
							i += 4;
							continue;
						}
						break;
				}
				break;
			}
			bOk = false;
			return null;
		}

		static object ParseNumber( string s, ref int i, ref bool bOk )
		{
			int iStart = i;
			bool bWhole = true;
			if ( s[i] == '-' ) i++;
			int iDigits = i;
			while ( i < s.Length && s[i] >= '0' && s[i] <= '9' ) i++;
			// At least one digit, and no leading zero: "0" and "-0" pass, "01" and a lone "-"
			// fail.
			if ( i == iDigits || ( s[iDigits] == '0' && i - iDigits > 1 ) )
			{
				bOk = false;
				return null;
			}
			if ( i < s.Length && s[i] == '.' )
			{
				bWhole = false;
				i++;
				int iFrac = i;
				while ( i < s.Length && s[i] >= '0' && s[i] <= '9' ) i++;
				// A dot needs digits after it, so "1." fails.
				if ( i == iFrac ) { bOk = false; return null; }
			}
			if ( i < s.Length && ( s[i] == 'e' || s[i] == 'E' ) )
			{
				bWhole = false;
				i++;
				if ( i < s.Length && ( s[i] == '+' || s[i] == '-' ) ) i++;
				int iExp = i;
				while ( i < s.Length && s[i] >= '0' && s[i] <= '9' ) i++;
				// An exponent needs digits, so "1e" and "1e+" fail.
				if ( i == iExp ) { bOk = false; return null; }
			}
			string sNumber = s.Substring( iStart, i - iStart );
			long lValue;
			// Whole numbers that fit become long; a fraction, an exponent or a value beyond long
			// (such as 9223372036854775808) becomes double, so "1.0" is a double.
			if ( bWhole && long.TryParse( sNumber, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out lValue ) )
			{
				return lValue;
			}
			return double.Parse( sNumber, NumberStyles.Float, CultureInfo.InvariantCulture );
		}

		static void WriteValue( StringBuilder b, object cValue )
		{
			if ( cValue == null )
			{
				b.Append( "null" );
			}
			else if ( cValue is string )
			{
				WriteString( b, (string)cValue );
			}
			else if ( cValue is bool )
			{
				b.Append( (bool)cValue ? "true" : "false" );
			}
			else if ( cValue is IDictionary )
			{
				// Dictionaries are written before lists; each key is written as its ToString text.
				b.Append( '{' );
				bool bFirst = true;
				foreach ( DictionaryEntry cEntry in (IDictionary)cValue )
				{
					if ( !bFirst ) b.Append( ',' );
					bFirst = false;
					WriteString( b, cEntry.Key.ToString() );
					b.Append( ':' );
					WriteValue( b, cEntry.Value );
				}
				b.Append( '}' );
			}
			else if ( cValue is IList )
			{
				b.Append( '[' );
				bool bFirst = true;
				foreach ( object cItem in (IList)cValue )
				{
					if ( !bFirst ) b.Append( ',' );
					bFirst = false;
					WriteValue( b, cItem );
				}
				b.Append( ']' );
			}
			else if ( cValue is double )
			{
				// "R" writes a double so that parsing the text back gives the same value.
				b.Append( ( (double)cValue ).ToString( "R", CultureInfo.InvariantCulture ) );
			}
			else if ( cValue is float )
			{
				b.Append( ( (float)cValue ).ToString( "R", CultureInfo.InvariantCulture ) );
			}
			else if ( cValue is sbyte || cValue is byte || cValue is short || cValue is ushort || cValue is int
				|| cValue is uint || cValue is long || cValue is ulong || cValue is decimal )
			{
				// Integer types and decimal are written unquoted in invariant culture.
				b.Append( Convert.ToString( cValue, CultureInfo.InvariantCulture ) );
			}
			else
			{
				// Any other value, such as an enum or a char, is written as its ToString text in
				// quotes.
				WriteString( b, cValue.ToString() );
			}
		}

		static void WriteString( StringBuilder b, string s )
		{
			b.Append( '"' );
			foreach ( char c in s )
			{
				switch ( c )
				{
					case '"': b.Append( "\\\"" ); break;
					case '\\': b.Append( "\\\\" ); break;
					case '\b': b.Append( "\\b" ); break;
					case '\f': b.Append( "\\f" ); break;
					case '\n': b.Append( "\\n" ); break;
					case '\r': b.Append( "\\r" ); break;
					case '\t': b.Append( "\\t" ); break;
					default:
						if ( c < ' ' )
						{
							b.Append( "\\u" ).Append( ( (int)c ).ToString( "x4", CultureInfo.InvariantCulture ) );
						}
						else
						{
							b.Append( c );
						}
						break;
				}
			}
			b.Append( '"' );
		}
	}
}
