// Stand-in for the SkiaSharp.Views.Forms package (not served for Xamarin.Forms on net10.0):
// SKCanvasView paints on a real SKSurface of its size times the screen density, as on a phone;
// the last painted pixels stay in Snapshot.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }
        public SKImageInfo Info { get; }
    }

    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        // The size of the last painted surface, in pixels (the screen density's pixels per view unit).
        public SKSize CanvasSize { get; private set; }

        // The pixels of the last paint, for whoever needs to read them back.
        public SKBitmap Snapshot { get; private set; }

        // Paints now: the view's laid-out size, or its requested size before layout; nothing when empty.
        public void InvalidateSurface()
        {
            var width = (int)Math.Round((Width > 0 ? Width : WidthRequest) * Device.Info.ScalingFactor);
            var height = (int)Math.Round((Height > 0 ? Height : HeightRequest) * Device.Info.ScalingFactor);
            if (width <= 0 || height <= 0)
            {
                return;
            }

            var info = new SKImageInfo(width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
            var bitmap = new SKBitmap(info);
            using (var surface = SKSurface.Create(info, bitmap.GetPixels(), info.RowBytes))
            {
                CanvasSize = new SKSize(width, height);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }

            Snapshot?.Dispose();
            Snapshot = bitmap;
        }

        // A phone redraws the view whenever its size changes, as after the first layout.
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            InvalidateSurface();
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }
    }

    public static class Extensions
    {
        public static SKColor ToSKColor(this Color color)
        {
            return new SKColor((byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255), (byte)(color.A * 255));
        }
    }
}
