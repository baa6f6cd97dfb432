/*
 * Turns a date into a localized "time ago" phrase. Each phrase comes from Language.Get in the HOME
 * section, and counts fill the {0} slot of the format strings. The phrase is chosen by the size of
 * the gap, in thresholds that grow from seconds to years.
 */
using UnityEngine;

public class ED_RelativeTimeConverter : MonoBehaviour {

	public static string GetLocalRelativeTime(System.DateTime date)
	{
		// Moves the date into local time so it can be subtracted from local Now. A date of
		// unspecified kind is treated as UTC by ToLocalTime.
		date = date.ToLocalTime();

		System.TimeSpan timeSince = new System.TimeSpan(System.DateTime.Now.Ticks - date.Ticks);

		// Because of the absolute value, delta is at most zero only when the gap is exactly zero.
		double delta = System.Math.Abs(timeSince.TotalSeconds);

		if (delta <= 0)
		{
			return Language.Get("moments ago", "HOME");
		}
		if (delta < 60)
		{
			return timeSince.Seconds == 1 ? Language.Get("one second ago", "HOME") : string.Format(Language.Get("seconds ago", "HOME"), timeSince.Seconds);
		}
		if (delta < 120)
		{
			return Language.Get("a minute ago", "HOME");
		}
		// For example, 3000 seconds (50 minutes) passes this 45-minute bound and gives "an hour
		// ago".
		if (delta < 2700) // 45 * 60
		{
			return string.Format(Language.Get("minutes ago", "HOME"), timeSince.Minutes);
		}
		if (delta < 5400) // 90 * 60
		{
			return Language.Get("an hour ago", "HOME");
		}
		if (delta < 86400) // 24 * 60 * 60
		{
			return string.Format(Language.Get("hours ago", "HOME"), timeSince.Hours);
		}
		if (delta < 172800) // 48 * 60 * 60
		{
			return Language.Get("yesterday", "HOME");
		}
		if (delta < 2592000) // 30 * 24 * 60 * 60
		{
			return string.Format(Language.Get("days ago", "HOME"), timeSince.Days);
		}
		if (delta < 31104000) // 12 * 30 * 24 * 60 * 60
		{
			// Months are days divided by 30, rounded down. For example, 75 days gives 2, so the
			// "months ago" phrase is used, and 30 to 59 days gives "one month ago".
			int months = System.Convert.ToInt32(System.Math.Floor((double)timeSince.Days / 30));
			return months <= 1 ? Language.Get("one month ago", "HOME") : string.Format(Language.Get("months ago", "HOME"), months);
		}
		// Years are days divided by 365, rounded down. This branch starts at 360 days, so 360 to
		// 729 days gives "one year ago".
		int years = System.Convert.ToInt32(System.Math.Floor((double)timeSince.Days / 365));
		return years <= 1 ? Language.Get("one year ago", "HOME") : string.Format(Language.Get("years ago", "HOME"), years);
	}

}
