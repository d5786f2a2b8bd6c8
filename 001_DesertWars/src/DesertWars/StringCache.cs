using System;
using System.Text;
using DraviBex.Localization;

namespace DesertWars {
	/// <summary>
	/// Shared text builders and number strings, so that labels redrawn every frame don't allocate.
	/// builder is shared by everyone: clear it before use and read it before anyone else writes.
	/// </summary>
	public static class StringCache {
		public static readonly StringBuilder builder = new StringBuilder(256);

		private static readonly StringBuilder timeBuilder = new StringBuilder(32);

		private const int CachedNumbers = 1000;
		private static readonly string[] numbers = new string[CachedNumbers];

		/// <summary>
		/// The number as text; 0 to 999 are made once and reused.
		/// </summary>
		public static string ToStringFast(this int value) {
			if (value < 0 || value >= CachedNumbers) {
				return value.ToString();
			}
			return numbers[value] ?? (numbers[value] = value.ToString());
		}

		/// <summary>
		/// A countdown as its two largest units, e.g. "2d 5h", "1h 30m" or "4m 09s", with the units'
		/// localized short names; negative times show as zero. The builder returned is reused by the
		/// next call.
		/// </summary>
		public static StringBuilder FormatTime(this TimeSpan time, LocalizationData loc) {
			timeBuilder.Length = 0;
			AppendTime(timeBuilder, time, loc);
			return timeBuilder;
		}

		/// <summary>
		/// Appends the countdown, as FormatTime writes it, to builder.
		/// </summary>
		public static void ConcatTime(TimeSpan time, LocalizationData loc) {
			AppendTime(builder, time, loc);
		}

		private static void AppendTime(StringBuilder target, TimeSpan time, LocalizationData loc) {
			if (time.Ticks < 0) {
				time = TimeSpan.Zero;
			}
			if (time.Days > 0) {
				AppendUnit(target, time.Days, loc.Get("days_short"), false);
				target.Append(' ');
				AppendUnit(target, time.Hours, loc.Get("hours_short"), false);
			}
			else if (time.Hours > 0) {
				AppendUnit(target, time.Hours, loc.Get("hours_short"), false);
				target.Append(' ');
				AppendUnit(target, time.Minutes, loc.Get("minutes_short"), true);
			}
			else {
				AppendUnit(target, time.Minutes, loc.Get("minutes_short"), false);
				target.Append(' ');
				AppendUnit(target, time.Seconds, loc.Get("seconds_short"), true);
			}
		}

		private static void AppendUnit(StringBuilder target, int value, string unit, bool twoDigits) {
			if (twoDigits && value < 10) {
				target.Append('0');
			}
			target.Append(value.ToStringFast());
			target.Append(unit);
		}
	}
}
