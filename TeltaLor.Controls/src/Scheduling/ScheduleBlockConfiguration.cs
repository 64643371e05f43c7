using SkiaSharp;

namespace TeltaLor.Controls.Scheduling
{
	/// <summary>
	/// How a block starts out and looks: Position is its start as a half-hour tick, TabWidth the
	/// width of the tab at its start that is tapped and dragged, Height its height in pixels.
	/// </summary>
	public class ScheduleBlockConfiguration
	{
		public float Height { get; set; }
		public int NumberOfTicks { get; set; }
		public int Position { get; set; }
		public SKColor SectionColor { get; set; }
		public string IconPath { get; set; }
		public SKColor TabColor { get; set; }
		public float TabWidth { get; set; }
	}
}
