using System.Linq;
using SkiaSharp;

namespace TeltaLor.Controls.Scheduling
{
	/// <summary>
	/// One day of the schedule: its label and its blocks. Rows stack down the canvas, each
	/// Padding below the one before, so row n starts at n × (Height + Padding).
	/// </summary>
	public class ScheduleRow
	{
		/// <summary>
		/// The height of a row whose day has no blocks.
		/// </summary>
		private const float EmptyRowHeight = 100;

		public ScheduleRow(string label, ScheduleRowManager manager, int index, float padding)
		{
			Label = label;
			Manager = manager;
			Padding = padding;
			Height = manager.Blocks.Select(b => b.Height).DefaultIfEmpty(EmptyRowHeight).Max();
			manager.Top = index * (Height + Padding);
		}

		public string Label { get; }
		public ScheduleRowManager Manager { get; }
		public float Height { get; }
		public float Padding { get; }

		public void Paint(SKCanvas canvas, SKImageInfo info)
		{
			foreach (var block in Manager.Blocks)
				block.Paint(canvas);
		}
	}
}
