using System.Collections.Generic;
using SkiaSharp;

namespace TeltaLor.Controls.Scheduling
{
	/// <summary>
	/// The look of a day's blocks by their place in the day (a day has at most five), and the row
	/// labels of a two-day (weekdays, weekend) and a seven-day (Monday first) schedule.
	/// IconPath is SVG path data in a 24 x 24 box.
	/// </summary>
	public static class DefaultScheduleBlockStyles
	{
		public static readonly IReadOnlyList<(SKColor SectionColor, string IconPath, SKColor TabColor)> Default =
			new[]
			{
				// Wake: a sun.
				(SKColor.Parse("#F5A623"), "M12,7 A5,5 0 1,1 11.99,7 Z", SKColor.Parse("#C77F0A")),
				// Leave: a briefcase.
				(SKColor.Parse("#4A90E2"), "M4,8 L20,8 L20,19 L4,19 Z M9,8 L9,5 L15,5 L15,8 Z", SKColor.Parse("#2A6BB8")),
				// Return: a house.
				(SKColor.Parse("#7ED321"), "M4,12 L12,4 L20,12 L18,12 L18,20 L6,20 L6,12 Z", SKColor.Parse("#5A9E12")),
				// Evening: a lamp.
				(SKColor.Parse("#BD10E0"), "M8,4 L16,4 L19,12 L5,12 Z M11,12 L13,12 L13,19 L11,19 Z", SKColor.Parse("#8A0BA6")),
				// Sleep: a moon.
				(SKColor.Parse("#50577A"), "M14,4 A8,8 0 1,0 20,16 A6,6 0 1,1 14,4 Z", SKColor.Parse("#333852")),
			};

		public static readonly IReadOnlyList<string> TwoDayLabels = new[] { "Weekdays", "Weekend" };

		public static readonly IReadOnlyList<string> SevenDayLabels =
			new[] { "Mon", "Tue", "Wed", "Thu", "Fri", "Sat", "Sun" };
	}
}
