/*
 * Draws a thermostat-style dial for the selected schedule block's heat and cool setpoints with
 * SkiaSharp, over a dimmed background. Each of the four bindable temperature commands is wrapped
 * so that its button first runs the bound command, then copies the updated temperature from
 * Selected into a label and redraws the canvas. Setting Selected refreshes both labels and
 * redraws. The paint handler maps each temperature to an angle through the table built in the
 * constructor and puts a red (heat) or blue (cool) marker on the matching tick.
 */
using TeltaLor.Controls.Scheduling;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TeltaLor.HCControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ControlSettings : ContentView
    {
        public ControlSettings()
        {
            Blue = Color.FromHex("#00C5DD").ToSKColor();
            // Tick-line paint, created once and reused on every paint pass.
            whiteFillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = SKColors.White,
                StrokeWidth = 2,
                IsAntialias = true
            };

            InitializeComponent();

            AnglesForValues = new Dictionary<int, int>();

            // Values 60 to 75 run clockwise from 210 to 360 degrees in 10-degree steps: 60→210,
            // 61→220, 75→360, which is the top of the dial.
            var angle = 210;
            for (int i = 60; i <= 75; i++)
            {
                AnglesForValues.Add(i, angle);
                angle += 10;
            }

            // Values 76 to 90 continue from 10 to 150 degrees: 76→10, 90→150. Angles 160 to 200
            // get no value, matching the gap the paint loop leaves at the bottom.
            angle = 10;
            for (int i = 76; i <= 90; i++)
            {
                AnglesForValues.Add(i, angle);
                angle += 10;
            }

            // Binding with this control as the source lets the button follow CloseCommand whenever
            // it changes. The temperature buttons work differently: their commands are wrapped.
            CloseButton.SetBinding(Button.CommandProperty, new Binding(nameof(CloseCommand), source: this));
        }

        public static readonly BindableProperty CloseCommandProperty =
          BindableProperty.Create(nameof(CloseCommand), typeof(ICommand), typeof(ControlSettings), null, BindingMode.TwoWay);

        /// <summary>
        /// Any change to Selected, by binding or by the setter, runs SelectedPropertyChanged.
        /// </summary>
        public static readonly BindableProperty SelectedProperty =
          BindableProperty.Create(nameof(Selected), typeof(ScheduleBlock), typeof(ControlSettings), null, BindingMode.TwoWay,
              propertyChanged: SelectedPropertyChanged);

        /// <summary>
        /// The command properties reach the buttons only through their propertyChanged callbacks,
        /// and each button gets a wrapper rather than the command object itself.
        /// </summary>
        public static readonly BindableProperty IncreaseCoolTempCommandProperty =
          BindableProperty.Create(nameof(IncreaseCoolTempCommand), typeof(ICommand), typeof(ControlSettings), null, BindingMode.TwoWay,
              propertyChanged: OnIncreaseCoolTempCommandChanged);

        public static readonly BindableProperty DecreaseCoolTempCommandProperty =
          BindableProperty.Create(nameof(DecreaseCoolTempCommand), typeof(ICommand), typeof(ControlSettings), null, BindingMode.TwoWay,
              propertyChanged: OnDecreaseCoolTempCommandChanged);

        public static readonly BindableProperty IncreaseHeatTempCommandProperty =
          BindableProperty.Create(nameof(IncreaseHeatTempCommand), typeof(ICommand), typeof(ControlSettings), null, BindingMode.TwoWay,
              propertyChanged: OnIncreaseHeatTempCommandChanged);

        public static readonly BindableProperty DecreaseHeatTempCommandProperty =
          BindableProperty.Create(nameof(DecreaseHeatTempCommand), typeof(ICommand), typeof(ControlSettings), null, BindingMode.TwoWay,
              propertyChanged: OnDecreaseHeatTempCommandChanged);

        /// <summary>
        /// Bindings set the value through SetValue directly and bypass this setter. The equality
        /// check and the extra notification therefore only apply when code assigns the property,
        /// while the propertyChanged callback runs in both cases.
        /// </summary>
        public ICommand IncreaseCoolTempCommand
        {
            get { return (ICommand)GetValue(IncreaseCoolTempCommandProperty); }
            set
            {
                if (Equals(IncreaseCoolTempCommand, value))
                    return;
                SetValue(IncreaseCoolTempCommandProperty, value);
                OnPropertyChanged(nameof(IncreaseCoolTempCommand));
            }
        }

        public ICommand DecreaseCoolTempCommand
        {
            get { return (ICommand)GetValue(DecreaseCoolTempCommandProperty); }
            set
            {
                if (Equals(DecreaseCoolTempCommand, value))
                    return;
                SetValue(DecreaseCoolTempCommandProperty, value);
                OnPropertyChanged(nameof(DecreaseCoolTempCommand));
            }
        }

        public ICommand IncreaseHeatTempCommand
        {
            get { return (ICommand)GetValue(IncreaseHeatTempCommandProperty); }
            set
            {
                if (Equals(IncreaseHeatTempCommand, value))
                    return;
                SetValue(IncreaseHeatTempCommandProperty, value);
                OnPropertyChanged(nameof(IncreaseHeatTempCommand));
            }
        }

        public ICommand DecreaseHeatTempCommand
        {
            get { return (ICommand)GetValue(DecreaseHeatTempCommandProperty); }
            set
            {
                if (Equals(DecreaseHeatTempCommand, value))
                    return;
                SetValue(DecreaseHeatTempCommandProperty, value);
                OnPropertyChanged(nameof(DecreaseHeatTempCommand));
            }
        }

        public ICommand CloseCommand
        {
            get { return (ICommand)GetValue(CloseCommandProperty); }
            set
            {
                if (Equals(CloseCommand, value))
                    return;
                SetValue(CloseCommandProperty, value);
                OnPropertyChanged(nameof(CloseCommand));
            }
        }

        public ScheduleBlock Selected
        {
            get { return (ScheduleBlock)GetValue(SelectedProperty); }
            set
            {
                if (Equals(Selected, value))
                    return;
                SetValue(SelectedProperty, value);
                OnPropertyChanged(nameof(Selected));
            }
        }

        /// <summary>
        /// Makes the button run the bound command and then show the resulting HeatTemp and redraw
        /// the dial. A null value, or one that is not an ICommand, returns early and leaves the
        /// button's previous command in place.
        /// </summary>
        private static void OnIncreaseHeatTempCommandChanged(
           BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ControlSettings;
            if (control == null)
                return;

            var command = newvalue as ICommand;
            if (command == null)
                return;

            control.IncreaseHeatTempButton.Command = new Command(() =>
            {
                command?.Execute(null);

                // Selected is read after Execute, so the label shows the value the command left on
                // the block.
                control.HeatTempLabel.Text = control.Selected.HeatTemp.ToString();
                control.CanvasView.InvalidateSurface();
            });
        }

        /// <summary>
        /// Same wrapping as the heat increase handler, applied to the heat decrease button.
        /// </summary>
        private static void OnDecreaseHeatTempCommandChanged(
          BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ControlSettings;
            if (control == null)
                return;

            var command = newvalue as ICommand;
            if (command == null)
                return;

            control.DecreaseHeatTempButton.Command = new Command(() =>
            {
                command?.Execute(null);

                control.HeatTempLabel.Text = control.Selected.HeatTemp.ToString();
                control.CanvasView.InvalidateSurface();
            });
        }

        /// <summary>
        /// Same wrapping pattern, but it refreshes the cool label from Selected.CoolTemp after the
        /// command runs.
        /// </summary>
        private static void OnIncreaseCoolTempCommandChanged(
         BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ControlSettings;
            if (control == null)
                return;

            var command = newvalue as ICommand;
            if (command == null)
                return;

            control.IncreaseCoolTempButton.Command = new Command(() =>
            {
                command?.Execute(null);

                control.CoolTempLabel.Text = control.Selected.CoolTemp.ToString();
                control.CanvasView.InvalidateSurface();
            });
        }

        /// <summary>
        /// Same wrapping as the cool increase handler, applied to the cool decrease button.
        /// </summary>
        private static void OnDecreaseCoolTempCommandChanged(
         BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ControlSettings;
            if (control == null)
                return;

            var command = newvalue as ICommand;
            if (command == null)
                return;

            control.DecreaseCoolTempButton.Command = new Command(() =>
            {
                command?.Execute(null);

                control.CoolTempLabel.Text = control.Selected.CoolTemp.ToString();
                control.CanvasView.InvalidateSurface();
            });
        }

        /// <summary>
        /// Pushes a newly selected block into both labels and queues a redraw. A null block returns
        /// early, so the labels keep their previous text and no redraw is queued.
        /// </summary>
        private static void SelectedPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var control = bindable as ControlSettings;
            if (control == null)
                return;
            var scheduleBlock = newvalue as ScheduleBlock;
            if (scheduleBlock == null)
                return;
            // The value already equals the stored one, so the setter's equality check returns
            // without calling SetValue again.
            control.Selected = scheduleBlock;
            control.HeatTempLabel.Text = scheduleBlock.HeatTemp.ToString();
            control.CoolTempLabel.Text = scheduleBlock.CoolTemp.ToString();
            control.CanvasView.InvalidateSurface();
        }

        /// <summary>
        /// Looks up the dial angle for a temperature. A value outside 60 to 90 has no key, and the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private int ConvertValueToAngle(int value)
        {
            var angle = AnglesForValues[value];
            return angle;
        }

        private void CanvasView_OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var info = e.Info;
            var surface = e.Surface;
            var canvas = surface.Canvas;
            var width = info.Width;
            var height = info.Height;

            canvas.Clear();
            // The half-transparent black fill dims whatever lies beneath the control, and it is
            // drawn even when nothing is selected.
            canvas.DrawPaint(new SKPaint() { Color = SKColors.Black.WithAlpha(0x80) });
            if (Selected == null)
                return;

            var radius = Math.Min(height / 2, width / 2);
            // Moves the origin to the centre, so the circles and the rotations below are all about
            // the dial's centre.
            canvas.Translate(width / 2, height / 2);
            var stroke = radius * 0.065f;

            // Integer arithmetic on radius: for a 300x500 surface radius starts at 150 and stroke
            // is 9.75, so radius becomes 150 - 9 - 10 = 131 and the inner circle 78.6.
            radius = radius - (int)stroke - 10;
            var innerCircleRadius = radius * 0.6f;
            //Outer circle
            canvas.DrawCircle(0, 0, radius, new SKPaint { Color = Blue, IsAntialias = true });
            //Inner circle
            canvas.DrawCircle(0, 0, innerCircleRadius, new SKPaint { Color = SKColors.White, IsAntialias = true });

            var heatAngle = ConvertValueToAngle(Selected.HeatTemp);
            var coolAngle = ConvertValueToAngle(Selected.CoolTemp);
            // Each pass draws at the top of the canvas (negative y) and then rotates the canvas 10
            // degrees clockwise, so pass i draws at angle i from the top. The 37 passes cover 0 to
            // 360, with 360 landing back on 0.
            for (int i = 0; i <= 360; i += 10)
            {
                // Skips 160 to 200 degrees, which leaves the bottom of the dial without ticks or
                // markers.
                if (i <= 150 || i >= 210)
                {
                    // The tick runs from 20 px inside the outer edge to 40 px outside the inner
                    // circle.
                    canvas.DrawLine(0, -radius + 20, 0, -innerCircleRadius - 40, whiteFillPaint);

                    // The marker is a white disc with a coloured core at 76.9% of its size,
                    // centred on the outer edge. Heat uses red and cool uses Blue.
                    if (heatAngle == i)
                    {
                        canvas.DrawCircle(0, -radius, radius * 0.065f,
                            new SKPaint { Color = SKColors.White, IsAntialias = true });
                        canvas.DrawCircle(0, -radius, radius * 0.065f * .769f,
                            new SKPaint { Color = SKColors.Red, IsAntialias = true });
                    }

                    // If heat and cool map to the same angle, the cool marker is drawn last and
                    // covers the heat marker.
                    if (coolAngle == i)
                    {
                        canvas.DrawCircle(0, -radius, radius * 0.065f,
                            new SKPaint { Color = SKColors.White, IsAntialias = true });
                        canvas.DrawCircle(0, -radius, radius * 0.065f * .769f,
                            new SKPaint { Color = Blue, IsAntialias = true });
                    }
                }

                // Rotation accumulates on the canvas, so it runs on every pass, skipped ones
                // included, to keep later ticks at their correct angle.
                canvas.RotateDegrees(10);
            }
        }

        /// <summary>
        /// Maps temperature to angle in degrees clockwise from the top. It is filled once in the
        /// constructor for keys 60 to 90.
        /// </summary>
        public Dictionary<int, int> AnglesForValues;
        private readonly SKColor Blue;
        private readonly SKPaint whiteFillPaint;
    }
}
