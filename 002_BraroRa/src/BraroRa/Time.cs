/*
 * Gives the current UTC as a supplied UTC anchor plus the local clock time elapsed since
 * Initialize. Also converts dates to and from whole-day, half-day and week counts from a fixed
 * criteria date. Until Initialize is called, the anchor is the device's own UTC from when the
 * class is first used.
 */
namespace BraroRa
{
	using UnityEngine;

	public class Time
	{
		protected static System.DateTime cCriteriaDate_ = new System.DateTime( 2001, 1, 1 );
		public static System.DateTime cUTCTime_ = System.DateTime.UtcNow;
		public static System.DateTime cInitialTime_ = System.DateTime.Now;		//最初の起動時間
		public static float fLastTick_ = UnityEngine.Time.realtimeSinceStartup;

		public Time()
		{
		}

		public static void Initialize( System.DateTime cUTCTime )
		{
			cUTCTime_ = cUTCTime;
			cInitialTime_ = System.DateTime.Now;
			fLastTick_ = UnityEngine.Time.realtimeSinceStartup;
		}

		/// <summary>
		/// 現在のUTCを取得する
		/// </summary>
		public static System.DateTime GetCurrentUTC()
		{
			// Example: anchored at 10:00 UTC, 90 local seconds later this returns 10:01:30.
			return cUTCTime_ + ( System.DateTime.Now - cInitialTime_ );
		}

		/// <summary>
		/// 現在のUTCを取得する
		/// </summary>
		public static bool GetCurrentUTC( ref System.DateTime rUTC )
		{
			rUTC = cUTCTime_ + ( System.DateTime.Now - cInitialTime_ );
			return true;
		}

		/// <summary>
		/// 日コードから、日付を取得する
		/// </summary>
		public static System.DateTime GetDateFromDayCode( int iDayCode )
		{
			return cCriteriaDate_.AddDays( iDayCode );
		}

		/// <summary>
		/// 日付から、日コードを取得する
		/// </summary>
		public static int GetDayCode( System.DateTime cTime )
		{
			// The cast truncates toward zero: 2.5 days after the criteria date gives 2.
			return (int)( cTime - cCriteriaDate_ ).TotalDays;
		}

		/// <summary>
		/// ランクモード用に、真正の日付をもとにDayCodeを取得する
		/// </summary>
		public static int GetRankModeDayCode( System.DateTime time )
		{
			// Each day spans 20 codes, with 10 added from noon: day 3 at 15:00 gives 3 * 2 * 10 +
			// 10 = 70.
			int dayCode = GetDayCode( time ) * 2;

			int temp = 0;

			int modeCode = dayCode * 10 + temp;

			if( time.Hour >= 12 )
			{
				modeCode += 10;
			}

			return modeCode;
		}

		/// <summary>
		/// RankMode用に、DayCodeから日付情報を抽出する
		/// </summary>
		public static System.DateTime GetDateFromRankModeDayCode( int rankModeDayCode )
		{
			// Reverses the 20-per-day scale: 70 / 20 = 3, so the half-day is dropped and the
			// result is midnight.
			int dayCode = rankModeDayCode / 20;

			System.DateTime retVal = cCriteriaDate_.AddDays( dayCode );

			return retVal;
		}

		/// <summary>
		/// 日付から、週コードを取得する
		/// </summary>
		public static int GetWeekCode( System.DateTime cTime )
		{
			return GetDayCode( cTime ) / 7;
		}
	}
}
