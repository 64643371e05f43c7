using System;
using System.Collections.Generic;
using TeltaLor.Controls.Touch;
using SkiaSharp;

namespace TeltaLor.Controls.Scheduling
{
	/// <summary>
	/// Holds one day's blocks in day order and handles the touches on them: a press and release on
	/// a tab without dragging is a tap, and dragging a tab moves the block's start by whole ticks
	/// between its neighbours.
	/// </summary>
	public class ScheduleRowManager
	{
		private long? touchId;
		private ScheduleBlock pressed;
		private float pressX;
		private int pressPosition;
		private bool dragged;

		public ScheduleRowManager(float tickDistance, int numberOfTicks)
		{
			TickDistance = tickDistance;
			NumberOfTicks = numberOfTicks;
		}

		/// <summary>
		/// Raised with the tapped block as sender.
		/// </summary>
		public event EventHandler SectionTapped;

		public List<ScheduleBlock> Blocks { get; } = new List<ScheduleBlock>();
		public ScheduleBlock Selected { get; set; }
		public float OffsetX { get; set; }
		public float OffsetY { get; set; }

		internal float TickDistance { get; }
		internal int NumberOfTicks { get; }

		/// <summary>
		/// Top of the row in content pixels; set by the row that shows this manager.
		/// </summary>
		internal float Top { get; set; }

		internal SKPoint Translation { get; private set; }

		public void AddBlock(ScheduleBlock block)
		{
			block.Manager = this;
			Blocks.Add(block);
			Blocks.Sort((a, b) => a.Position.CompareTo(b.Position));
		}

		/// <summary>
		/// Sets where the content is scrolled to, in pixels; canvas points are moved by it before
		/// hit-testing.
		/// </summary>
		public void HandleTranslation(float x, float y)
		{
			Translation = new SKPoint(x, y);
		}

		public void ProcessTouchEvent(long id, TouchActionType type, SKPoint point)
		{
			switch (type)
			{
				case TouchActionType.Pressed:
					if (Selected == null) return;
					touchId = id;
					pressed = Selected;
					pressX = point.X;
					pressPosition = Selected.Position;
					dragged = false;
					break;

				case TouchActionType.Moved:
					if (touchId != id) return;
					// Half a tick or more away from the press counts as a drag, even when a neighbour
					// stops the block.
					var ticks = (int) Math.Round((point.X - pressX) / TickDistance);
					dragged |= ticks != 0;
					pressed.Position = Math.Clamp(pressPosition + ticks, MinimumPosition(pressed), MaximumPosition(pressed));
					break;

				case TouchActionType.Released:
				case TouchActionType.Cancelled:
					if (touchId != id) return;
					touchId = null;
					if (type == TouchActionType.Released && !dragged)
						SectionTapped?.Invoke(pressed, EventArgs.Empty);
					break;
			}
		}

		internal ScheduleBlock NextBlock(ScheduleBlock block)
		{
			var index = Blocks.IndexOf(block);
			return index < Blocks.Count - 1 ? Blocks[index + 1] : null;
		}

		/// <summary>
		/// A block starts at least one tick after the previous block's start.
		/// </summary>
		private int MinimumPosition(ScheduleBlock block)
		{
			var index = Blocks.IndexOf(block);
			return index > 0 ? Blocks[index - 1].Position + 1 : 0;
		}

		/// <summary>
		/// A block starts at least one tick before the next block's start, or the end of the day.
		/// </summary>
		private int MaximumPosition(ScheduleBlock block)
		{
			return (NextBlock(block)?.Position ?? NumberOfTicks) - 1;
		}
	}
}
