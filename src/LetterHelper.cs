/*
 * Draws random letters with weights from a per-position draw-chance table and scores characters
 * with a matching value table. InitalizeLetterOrder must run first, because it maps each table
 * position to a character and builds the draw-chance total that GetRandomCharacter uses. GetLetter
 * takes a Letter from the pool or creates one, sets its character, and rolls its bits from the
 * character's value; ReleaseLetter puts it back into the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class LetterHelper
{
	private static System.Random m_random = new System.Random ();
	public static List<Letter> letterPool = new List<Letter> ();

	private static Dictionary<char, int> m_characterPower = new Dictionary<char, int>();

	private static int m_frequencySum = 0;

	public const int m_AlphabetLength = 26;
	public const int m_AlphabetOffset = 65; // this is used to ignore ascii offset

	static int[] m_DrawChance = new int[m_AlphabetLength]
	{
		11,  10,  9,  8,  7,  4,  4,  4,  4,  3,  3,  3,  3,  3,  2,  2,  2,  2,  2,  2,  2,  2,  2,  2,  2,  2
	};

	static int[] m_Value = new int[m_AlphabetLength]
	{
		1,  1,  1,  1,  2,  2,  2,  2,  2,  3,  3,  3,  3,  3,  4,  4,  4,  4,  4,  4,  4,  4,  4,  4,  4,  4
	};

	static Dictionary<char, int> m_relativeLetterFrequency;

	static char[] m_LetterOrder = new char[m_AlphabetLength];

	public static void ReinitializeLetter( Letter letter )
	{
		int directionsAllowed = 0;
		int terminationBits = 0;

		// Each of the power rolls adds one to exactly one of the two counters, so they always add
		// up to the power: a power of 3 might give 2 directions and 1 termination bit.
		int Times = GetCharacterPower( letter.Character );
		for ( int i = 0; i < Times; i++ )
		{
			switch ( m_random.Next(0,2) )
			{
			case 0:
				directionsAllowed++;
				break;
			case 1:
				terminationBits++;
				break;
			default:
				break;
			}
		}

		letter.Reinitialize( letter.Character, terminationBits, directionsAllowed, 1 );
	}

	public static Letter GetLetter()
	{
		return ( GetLetter( GetRandomCharacter() ) );
	}


	static public Letter GetLetter( char c )
	{
		Letter letter = null;

		if ( letterPool.Count == 0 )
		{
			letter = new Letter();
		}
		else
		{
			// Letters come off the end of the pool, so the most recently released letter is reused
			// first.
			letter = letterPool[ letterPool.Count - 1 ];
			letterPool.RemoveAt( letterPool.Count - 1 );
		}

		letter.SetCharacter( c );

		ReinitializeLetter( letter );

		return ( letter );
	}

	public static int GetDrawChance( char c )
	{
		return ( m_DrawChance[ GetCharacterIndex( c ) ] );
	}

	public static bool ReleaseLetter( Letter letter )
	{
		if ( letter == null )
		{
			return ( false );
		}

		letterPool.Add( letter );

		return ( true );
	}

	/// <summary>
	/// This is a linear search of the loaded order; an unknown character logs an error and falls
	/// back to index 0, so it gets the first position's values.
	/// </summary>
	private static int GetCharacterIndex( char c )
	{
		for ( int i = 0; i < m_AlphabetLength; i++ )
		{
			if ( m_LetterOrder[ i ] == c )
			{
				return ( i );
			}
		}

		Debug.LogError( "GetCharacterPosition Cahractr not found - something really wrong" );
		return ( 0 );
	}

	public static int GetWordPower( string word )
	{
		int score = 0;

		foreach ( char c in word )
		{
			score += GetCharacterPower( c );
		}
		
		return ( score );
	}
	
	public static int GetCharacterPower( char c )
	{
		return ( m_Value[ GetCharacterIndex( c ) ] );
	}
	
	public static void InitalizeLetterOrder( string[] strArray )
	{
		for ( int i = 0; i < m_AlphabetLength; i++ )
		{
			// Only the first character of each entry counts, and the array needs at least 26
			// non-empty strings.
			m_LetterOrder[ i ] = strArray[ i ][ 0 ];
			m_frequencySum   += m_DrawChance[ i ];
		}
	}

	public static void InitalizeLetterOrder( string str, char separator = '\n' )
	{
		if ( separator == '\n' )
		{
			// Carriage-return line endings are reduced to plain newlines first, so both
			// line-ending styles split the same way.
			str = str.Replace( "\r\n", "\n" );
		}

		string[] Arr = str.Split( separator );

		InitalizeLetterOrder( Arr );
	}

	public static char GetRandomCharacter()
	{
		int Rand = m_random.Next( m_frequencySum );
	
		// With a total of 100, a roll of 15 minus 11 leaves 4, and minus 10 goes below zero, so
		// the second character is picked.
		for( int i = 0; i < m_AlphabetLength; i++ )
		{
			Rand -= m_DrawChance[ i ];
			if( Rand < 0 )
			{
				return ( m_LetterOrder[ i ] );
			}
		}

		Debug.LogError( "Get Random Character - no char found something really wrong" );
		return ( '?' );
	}

}
