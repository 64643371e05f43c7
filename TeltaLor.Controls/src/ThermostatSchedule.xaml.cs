/*
 * A Xamarin.Forms view that draws a scrollable schedule on two SkiaSharp canvases: a header of
 * time ticks and labels, and a schedule surface where each row paints its own blocks. Setting Rows
 * rebuilds the row labels and hooks block Refresh events so that both surfaces redraw. Dragging on
 * the header changes OffsetX, which is clamped against maximumOffsetX (set during each header
 * paint), and passes the negated offset to every row manager. A scroll event sets OffsetY the same
 * way. Presses on the schedule are hit-tested against blocks, and the touch id is remembered so
 * that later moves and releases reach that block's manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaLor.Controls.Touch;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TeltaLor.Controls.Scheduling
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ThermostatSchedule : ContentView
	{
		/// <summary>
		/// Drawing loops run from 0 to NumberOfTicks inclusive, so the default of 48 draws 49
		/// lines.
		/// </summary>
		public static readonly BindableProperty NumberOfTicksProperty =
			BindableProperty.Create(nameof(NumberOfTicks), typeof(int), typeof(ThermostatSchedule), defaultValue: 48);

		/// <summary>
		/// Spacing in canvas pixels between ticks; with the defaults the content is 48 * 48 = 2304
		/// pixels wide, which feeds maximumOffsetX.
		/// </summary>
		public static readonly BindableProperty TickDistanceProperty =
			BindableProperty.Create(nameof(TickDistance), typeof(double), typeof(ThermostatSchedule), defaultValue: 48d);

		/// <summary>
		/// Baseline y of the header labels; header ticks end this far down plus the measured text
		/// height.
		/// </summary>
		public static readonly BindableProperty TickTopPaddingProperty =
			BindableProperty.Create(nameof(TickTopPadding), typeof(int), typeof(ThermostatSchedule),defaultValue: 100);

		public static readonly BindableProperty ScheduleWidthProperty =
			BindableProperty.Create(nameof(ScheduleWidth), typeof(double), typeof(ThermostatSchedule),defaultValue: 1200d);

		/// <summary>
		/// Changing this rebuilds the labels, but a null value leaves the previous labels in place.
		/// </summary>
		public static readonly BindableProperty RowsProperty = BindableProperty.Create(
			nameof(Rows),
			typeof(IEnumerable<ScheduleRow>),
			typeof(ThermostatSchedule),
			defaultValue: null,
			propertyChanged: OnRowsPropertyChanged);

		/// <summary>
		/// Read once for the type from the platform's Large named size and reused for every header
		/// label.
		/// </summary>
		private static readonly double headerLabelSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
		private readonly SKPaint headerLabelBrush = new SKPaint
		{
			Color = SKColors.White,
			IsAntialias = true
		};
		private readonly SKFont headerLabelFont = new SKFont { Size = (float)headerLabelSize };

		private readonly SKPaint tickBrush = new SKPaint
		{
			Style = SKPaintStyle.Stroke,
			IsAntialias = true
		};

		/// <summary>
		/// Maps a touch id to the block it pressed; the entry is removed on Released or Cancelled,
		/// and a second Pressed with a live id would make Add throw.
		/// </summary>
		private readonly Dictionary<long, ScheduleBlock> touchDictionary = new Dictionary<long, ScheduleBlock>();
		/// <summary>
		/// The fixed seed makes GenerateRandomColor return the same colour sequence on every run.
		/// </summary>
		private readonly Random random = new Random(1);
		/// <summary>
		/// Content width minus surface width, recomputed on each header paint; dragging keeps
		/// OffsetX at or above its negation.
		/// </summary>
		private float maximumOffsetX;
		private double ScreenDensity = DeviceDisplay.MainDisplayInfo.Density;

		public ThermostatSchedule()
		{
			InitializeComponent();
		}

		public IEnumerable<ScheduleRow> Rows
		{
			get => (IEnumerable<ScheduleRow>) GetValue(RowsProperty);
			set => SetValue(RowsProperty, value);
		}

		/// <summary>
		/// Horizontal translation applied to both canvases; header drags keep it at or below 0.
		/// </summary>
		public float OffsetX { get; set; }
		/// <summary>
		/// Set only by the scroll handler, as the negated scroll distance in pixels.
		/// </summary>
		public float OffsetY { get; set; }

		public double ScheduleWidth
		{
			get => (double) GetValue(ScheduleWidthProperty);
			set => SetValue(ScheduleWidthProperty, value);
		}

		public int NumberOfTicks
		{
			get => (int) GetValue(NumberOfTicksProperty);
			set => SetValue(NumberOfTicksProperty, value);
		}

		public double TickDistance
		{
			get => (double) GetValue(TickDistanceProperty);
			set => SetValue(TickDistanceProperty, value);
		}

		public int TickTopPadding
		{
			get => (int) GetValue(TickTopPaddingProperty);
			set => SetValue(TickTopPaddingProperty, value);
		}

		private Point previousTouchPoint { get; set; }
		public ScheduleBlock Selected { get; set; }
		public ScheduleRowManager SelectedManager { get; set; }

		private static void OnRowsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
		{
			if (bindable is ThermostatSchedule thermostatSchedule)
				if (newvalue is IEnumerable<ScheduleRow> rows)
					thermostatSchedule.AddRows(rows);
		}

		/// <summary>
		/// IndexOf searches the sequence for each row, so the index costs a linear scan per row.
		/// </summary>
		private void AddRows(IEnumerable<ScheduleRow> rows)
		{
			RowLabelsContainer.Children.Clear();
			foreach (var row in rows)
			{
				AttachRefreshHandler(row);
				RowLabelsContainer.Children.Add(CreateLabel(row.Label, rows.IndexOf(row), row.Height));
			}

			Header.InvalidateSurface();
			Schedule.InvalidateSurface();
		}

		/// <summary>
		/// Subscribes to every block in the row so that any block change redraws both the header
		/// and the schedule.
		/// </summary>
		private void AttachRefreshHandler(ScheduleRow row)
		{
			row.Manager.Blocks.ForEach(block =>
			{
				block.Refresh += (sender,
				                  args) =>
				{
					Refresh();
				};
				block.Refresh += (sender,
				                  args) =>
				{
					Refresh();
				};
			});
		}

		/// <summary>
		/// Row height is in pixels and is divided by density to get layout units; for example,
		/// height 120 at density 2 gives HeightRequest 60 and a bottom margin of 30.
		/// </summary>
		private View CreateLabel(string rowLabel, int index, float rowHeight)
		{
			var container = new StackLayout
			{
				HeightRequest = rowHeight / DeviceDisplay.MainDisplayInfo.Density,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, rowHeight / 2f / DeviceDisplay.MainDisplayInfo.Density ),
				Padding = new Thickness(0, 0)
			};

			var labelView = new Label
				{
					Text = rowLabel,
					VerticalOptions = LayoutOptions.CenterAndExpand
				}
				;
			container.Children.Add(labelView);
			return container;
		}

		private Color GenerateRandomColor()
		{
			return Color.FromRgb(random.Next(256),
			                     random.Next(256),
			                     random.Next(256));
		}

		/// <summary>
		/// Sums Height plus Padding over all rows and doubles it; for example, two rows of 100 + 20
		/// give 480. Returns 0 when Rows is null.
		/// </summary>
		private float GetTickLength()
		{
			return Rows?.Select(r => r.Height + r.Padding)
				.Sum() * 2 ?? 0;
		}

		/// <summary>
		/// The height of a measured "0" puts each tick's upper end just below the label text, and
		/// each line runs from the tick length up to that point. The header passes TickTopPadding;
		/// the schedule passes 0.
		/// </summary>
		private SKImageInfo DrawTicks(SKImageInfo info,
		                              SKCanvas canvas,
		                              float topPadding)
		{
			headerLabelFont.MeasureText("0",
			                            out var textBounds, headerLabelBrush);
			var textTop = topPadding + textBounds.Height;

			for (var i = 0; i <= NumberOfTicks; i++)
			{
				var x = (float) (i * TickDistance);
				var y = GetTickLength();
				SKPoint start = new SKPoint(x: x, y: y), end = new SKPoint(x: x, y: textTop);
				SetTickBrushStyle(i);
				canvas.DrawLine(start,
				                end,
				                tickBrush);
			}

			return info;
		}

		/// <summary>
		/// Labels every 8th tick as i/2 hours; for example, i = 16 gives "8:00". The first label is
		/// left-aligned and the last is right-aligned, reading "0:00", so both stay inside the
		/// content edges.
		/// </summary>
		private void DrawHeaderLabels(SKImageInfo info,
		                              SKCanvas canvas)
		{
			var y = TickTopPadding;

			for (var i = 0; i <= NumberOfTicks; i++)
			{
				var x = (float) (i * TickDistance);

				var textPoint = new SKPoint(x: x, y: y);

				if (i == 0)
				{
					canvas.DrawText($"{i}:00", textPoint, SKTextAlign.Left, headerLabelFont, headerLabelBrush);
				}
				else if (i == NumberOfTicks)
				{
					canvas.DrawText("0:00", textPoint, SKTextAlign.Right, headerLabelFont, headerLabelBrush);
				}
				else if (i % 8 == 0)
				{
					canvas.DrawText($"{i/2}:00", textPoint, SKTextAlign.Center, headerLabelFont, headerLabelBrush);
				}
			}
		}

		/// <summary>
		/// Every 8th tick is major (white, 4 px), and the rest are minor (gray, 2 px). The brush is
		/// shared, so this must run before each DrawLine.
		/// </summary>
		private void SetTickBrushStyle(int i)
		{
			if (i % 8 == 0)
			{
				tickBrush.StrokeWidth = 4;
				tickBrush.Color = SKColors.White;
			}
			else
			{
				tickBrush.Color = SKColors.Gray;
				tickBrush.StrokeWidth = 2;
			}
		}

		private void Header_OnPaintSurface(object sender,
		                                   SKPaintSurfaceEventArgs e)
		{
			if (Rows == null) return;

			var info = e.Info;
			var canvas = e.Surface.Canvas;

			// Runs before drawing so that the clamp uses the current surface width.
			SetMaximumOffsetX(info);

			canvas.Clear();
			canvas.Translate(OffsetX,
			                 0);
			DrawTicks(info,
			          canvas,
			          TickTopPadding);
			DrawHeaderLabels(info,
			                 canvas);
		}

		/// <summary>
		/// For example, 48 * 48 - 1000 = 1304, so OffsetX ranges from -1304 to 0. When the surface
		/// is wider than the content this is negative, and ClampOffsetX returns its positive
		/// negation.
		/// </summary>
		private void SetMaximumOffsetX(SKImageInfo info)
		{
			maximumOffsetX = (float) (TickDistance * NumberOfTicks - info.Width);
		}

		private void Schedule_OnPaintSurface(object sender,
		                                     SKPaintSurfaceEventArgs e)
		{
			if (Rows == null) return;

			var canvas = e.Surface.Canvas;
			var info = e.Info;
			canvas.Clear();
			canvas.Translate(OffsetX,
			                 OffsetY);
			DrawTicks(info,
			          canvas,
			          0);
			// The ticks are drawn first so that the row blocks paint over them.
			Rows.ForEach(row => { row.Paint(canvas, info); });
		}

		private void OnScheduleTouched(object sender,
		                               TouchActionEventArgs args)
		{
			var location = args.Location;
			// Converts view units to canvas pixels by the ratio of canvas size to view size; for
			// example, canvas 2000 over view 1000 turns x = 250 into 500.
			var point = new SKPoint(x: (float) (Schedule.CanvasSize.Width * location.X / Schedule.Width),
			                        y: (float) (Schedule.CanvasSize.Height * location.Y / Schedule.Height));
			//Hit-test all row managers' block
			switch (args.Type)
			{
				case TouchActionType.Pressed:
					foreach (var row in Rows)
					{
						// Overwrites Selected on each row up to the first hit, so earlier rows get
						// null and later rows keep their previous selection.
						row.Manager.Selected = row.Manager.Blocks.FirstOrDefault(block => block.HitTest(point));
						if (row.Manager.Selected != null)
						{
							SelectedManager = row.Manager;
							touchDictionary.Add(args.Id,
							                    row.Manager.Selected);
							SelectedManager.ProcessTouchEvent(args.Id,
							                                  args.Type,
							                                  point);
							Schedule.InvalidateSurface();
							break;
						}
					}

					break;

				case TouchActionType.Moved:
					// Only touch ids that began on a block are forwarded, each to its block's row, so
					// drags that start on empty space are ignored.
					if (touchDictionary.ContainsKey(args.Id))
					{
						touchDictionary[args.Id].Manager.ProcessTouchEvent(args.Id,
						                                  args.Type,
						                                  point);
						Console.WriteLine("Painting Surface");
						Schedule.InvalidateSurface();
					}

					break;

				case TouchActionType.Released:
				case TouchActionType.Cancelled:
					// Forwards the final point before dropping the id; ids that never pressed a
					// block are ignored.
					if (touchDictionary.ContainsKey(args.Id))
					{
						touchDictionary[args.Id].Manager.ProcessTouchEvent(args.Id,
						                                  args.Type,
						                                  point);
						touchDictionary.Remove(args.Id);
						Schedule.InvalidateSurface();
					}

					break;
			}
		}

		/// <summary>
		/// The header scrolls only horizontally; releases are ignored because the next Pressed
		/// resets the start point.
		/// </summary>
		private void OnHeaderTouched(object sender,
		                             TouchActionEventArgs args)
		{
			switch (args.Type)
			{
				case TouchActionType.Pressed:
					previousTouchPoint = args.Location;
					break;
				case TouchActionType.Moved:
					HandleDrag(args);
					ApplyHorizontalTranslation();
					Refresh();
					break;
			}
		}

		/// <summary>
		/// Managers receive the negated offset, with a vertical component of 0.
		/// </summary>
		private void ApplyHorizontalTranslation()
		{
			foreach (var r in Rows)
			{
				r.Manager.OffsetX = -OffsetX;
				r.Manager.HandleTranslation(-OffsetX,
				                            0);
			}
		}

		/// <summary>
		/// Passes both current offsets so that vertical scrolling keeps the horizontal position.
		/// </summary>
		private void ApplyVerticalTranslation()
		{
			foreach (var r in Rows)
			{
				r.Manager.OffsetY = -OffsetY;
				r.Manager.HandleTranslation(-OffsetX,
				                            -OffsetY);
			}
		}

		private void Refresh()
		{
			Header.InvalidateSurface();
			Schedule.InvalidateSurface();
		}

		/// <summary>
		/// Deltas are doubled and rounded; for example, moving a finger from x = 100 to 90 gives
		/// deltaX = 20, so OffsetX drops by 20. Only deltaX moves the view. When the movement is
		/// insignificant, the previous point is kept, so small moves add up.
		/// </summary>
		private void HandleDrag(TouchActionEventArgs args)
		{
			var deltaY = (float) Math.Round((previousTouchPoint.Y - args.Location.Y) * 2,
			                                0);
			var deltaX = (float) Math.Round((previousTouchPoint.X - args.Location.X) * 2,
			                                0);

			if (IsInsignificantMovement(deltaY,
			                            deltaX)) return;
			OffsetX = ClampOffsetX(deltaX);
			previousTouchPoint = args.Location;
		}

		private float ClampOffsetX(float deltaX)
		{
			var newValue = OffsetX - deltaX;
			newValue = HandleMinimumOffsetX(newValue);
			newValue = HandleMaximumOffsetX(newValue);
			return newValue;
		}

		private float HandleMaximumOffsetX(float newValue)
		{
			if (newValue < -maximumOffsetX) newValue = -maximumOffsetX;
			return newValue;
		}

		private static float HandleMinimumOffsetX(float newValue)
		{
			if (newValue > 0) newValue = 0;
			return newValue;
		}

		/// <summary>
		/// The deltas are rounded to whole numbers, so this is true only when both are 0.
		/// </summary>
		private bool IsInsignificantMovement(float touchYDelta,
		                                     float touchXDelta)
		{
			return touchYDelta < 1 &&
			       touchYDelta > -1 &&
			       touchXDelta < 1 &&
			       touchXDelta > -1;
		}

		private void ScrollView_OnScrolled(object sender,
		                                   ScrolledEventArgs e)
		{
			// ScrollY is in layout units, so multiplying by density gives pixels; for example, 50
			// at density 3 gives -150. Only the schedule is redrawn, since the header has no
			// vertical content.
			OffsetY = (float) (-e.ScrollY * DeviceDisplay.MainDisplayInfo.Density);
			ApplyVerticalTranslation();
			Schedule.InvalidateSurface();
		}
	}
}
