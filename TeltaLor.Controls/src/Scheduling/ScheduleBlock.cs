using System;
using SkiaSharp;

namespace TeltaLor.Controls.Scheduling
{
	/// <summary>
	/// One period of a day: it starts at Position (a half-hour tick) and lasts until the next
	/// block's start, or the end of the day for the last one. Its tab at the start is what is tapped
	/// and dragged.
	/// </summary>
	public class ScheduleBlock
	{
		private readonly ScheduleBlockConfiguration configuration;
		private readonly SKPath icon;

		/// <summary>
		/// Raised by whoever changed the block, such as its setpoints, so the schedule repaints. A
		/// delegate field, so the owner of the block can raise it.
		/// </summary>
		public EventHandler Refresh;

		public ScheduleBlock(ScheduleBlockConfiguration configuration)
		{
			this.configuration = configuration;
			Position = configuration.Position;
			if (!string.IsNullOrEmpty(configuration.IconPath))
				icon = SKPath.ParseSvgPathData(configuration.IconPath);
		}

		public int CoolTemp { get; set; }
		public int HeatTemp { get; set; }
		public int Position { get; set; }

		internal float Height => configuration.Height;

		/// <summary>
		/// Set when the block is added to a row manager, which places it on the canvas.
		/// </summary>
		internal ScheduleRowManager Manager { get; set; }

		/// <summary>
		/// The tab: one tab width from the start, over the upper half of the block, in content
		/// pixels.
		/// </summary>
		private SKRect TabBounds => SKRect.Create(Position * Manager.TickDistance, Manager.Top, configuration.TabWidth, Height / 2);

		/// <summary>
		/// True when a canvas point lies on the tab. The point is moved by the manager's translation
		/// (the scroll position) into content pixels first.
		/// </summary>
		public bool HitTest(SKPoint point)
		{
			return Manager != null && TabBounds.Contains(point + Manager.Translation);
		}

		internal void Paint(SKCanvas canvas)
		{
			var end = Manager.NextBlock(this)?.Position ?? configuration.NumberOfTicks;
			var section = new SKRect(Position * Manager.TickDistance, Manager.Top, end * Manager.TickDistance, Manager.Top + Height);
			var tab = TabBounds;

			canvas.Save();
			canvas.ClipRect(section);
			using (var paint = new SKPaint { Color = configuration.SectionColor, IsAntialias = true })
			using (var font = new SKFont { Size = Height / 4 })
			{
				canvas.DrawRect(section, paint);
				paint.Color = configuration.TabColor;
				canvas.DrawRect(tab, paint);
				paint.Color = SKColors.White;
				canvas.DrawText($"{HeatTemp}° / {CoolTemp}°", tab.Right + 8, section.Bottom - Height / 6, SKTextAlign.Left, font, paint);
				if (icon != null)
				{
					canvas.Translate(tab.MidX - 12, tab.MidY - 12);
					canvas.DrawPath(icon, paint);
				}
			}

			canvas.Restore();
		}
	}
}
