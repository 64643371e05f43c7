using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp.Views.Forms;
using TeltaLor.Controls.Scheduling;
using TeltaLor.Controls.Touch;
using Xamarin.Forms;
using Xunit;

namespace TeltaLor.Tests.Scheduling
{
    public class ScheduleControlTests
    {
        // Each day: (start hour, heat, cool) per block; day i starts each block i half-hours later.
        static readonly (double Start, int Heat, int Cool)[] Day = { (6, 68, 74), (8, 62, 80), (18, 70, 76), (20, 64, 78) };

        readonly List<object> tapped = new List<object>();

        // The rows as ThermostatSchedulePageViewModel maps a schedule: 48 ticks 50 px apart, blocks
        // 100 high styled by their place in the day, every row after the first 50 below the last.
        List<ScheduleRow> Rows(int days)
        {
            return Enumerable.Range(0, days).Select(i =>
            {
                var manager = new ScheduleRowManager(50, 48);
                manager.SectionTapped += (sender, e) => tapped.Add(sender);
                for (var p = 0; p < Day.Length; p++)
                {
                    var styles = DefaultScheduleBlockStyles.Default[p];
                    manager.AddBlock(new ScheduleBlock(new ScheduleBlockConfiguration
                    {
                        Height = 100, NumberOfTicks = 48, Position = (int)(Day[p].Start * 2) + i,
                        SectionColor = styles.SectionColor, IconPath = styles.IconPath, TabColor = styles.TabColor, TabWidth = 50,
                    }) { HeatTemp = Day[p].Heat, CoolTemp = Day[p].Cool });
                }
                var label = days == 2 ? DefaultScheduleBlockStyles.TwoDayLabels[i] : DefaultScheduleBlockStyles.SevenDayLabels[i];
                return new ScheduleRow(label, manager, i, i == 0 ? 0 : 50);
            }).ToList();
        }

        // The schedule laid out on a canvas of 2400 x 1050 pixels with the rows bound; touches are in pixels.
        static (ThermostatSchedule View, SKCanvasView Canvas, Action<TouchActionType, double, double> Touch) Show(List<ScheduleRow> rows)
        {
            FormsPlatform.Platform.Init();
            var density = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density;
            var view = new ThermostatSchedule { TickDistance = 50, TickTopPadding = 25 };
            var canvas = view.FindByName<SKCanvasView>("Schedule");
            canvas.Layout(new Rectangle(0, 0, 2400 / density, 1050 / density));
            view.Rows = rows;
            var grid = (Grid)canvas.Parent;
            var effect = grid.Effects.OfType<TouchEffect>().Single();
            return (view, canvas, (type, x, y) => effect.OnTouchAction(grid, new TouchActionEventArgs(1, type, new Point(x / density, y / density), type != TouchActionType.Released)));
        }

        [Theory]
        [InlineData(7)]
        [InlineData(2)]
        public void PaintingPutsEachBlocksSectionColourAtItsStartTick(int days)
        {
            var rows = Rows(days);
            var (_, canvas, _) = Show(rows);

            for (var i = 0; i < days; i++)
            {
                foreach (var (block, p) in rows[i].Manager.Blocks.Select((b, p) => (b, p)))
                {
                    // The lower half of the start tick's slot; the tab covers the upper half.
                    var pixel = canvas.Snapshot.GetPixel(block.Position * 50 + 25, i * 150 + 75);
                    Assert.Equal(DefaultScheduleBlockStyles.Default[p].SectionColor, pixel);
                }
            }
            Assert.Equal(days == 2 ? "Weekend" : "Sun", rows.Last().Label);
        }

        [Fact]
        public void PressAndReleaseOnATabRaisesSectionTappedWithThatBlock()
        {
            var rows = Rows(7);
            var (_, _, touch) = Show(rows);
            var block = rows[2].Manager.Blocks[1];

            // Row 2 starts at 300; its second block starts at tick 18 (9:00).
            touch(TouchActionType.Pressed, 18 * 50 + 10, 300 + 20);
            touch(TouchActionType.Released, 18 * 50 + 12, 300 + 22);
            // Below the tab, in the section, a press is no tap.
            touch(TouchActionType.Pressed, 18 * 50 + 10, 300 + 80);
            touch(TouchActionType.Released, 18 * 50 + 10, 300 + 80);

            Assert.Equal(new object[] { block }, tapped);
        }

        [Fact]
        public void DraggingATabMovesTheStartByWholeTicksAndStopsAtTheNeighbour()
        {
            var rows = Rows(2);
            var (_, canvas, touch) = Show(rows);
            var blocks = rows[0].Manager.Blocks;

            touch(TouchActionType.Pressed, 16 * 50 + 25, 25);
            touch(TouchActionType.Moved, 16 * 50 + 25 + 2.2 * 50, 25);
            Assert.Equal(18, blocks[1].Position);
            touch(TouchActionType.Moved, 2000, 25);
            touch(TouchActionType.Released, 2000, 25);

            // The next block starts at tick 36 (18:00), so this one stops a tick before it.
            Assert.Equal(35, blocks[1].Position);
            Assert.Equal(DefaultScheduleBlockStyles.Default[1].SectionColor, canvas.Snapshot.GetPixel(35 * 50 + 25, 75));
            Assert.Empty(tapped);
        }
    }
}
