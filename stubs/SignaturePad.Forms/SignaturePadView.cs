// Stand-in for SignaturePad.Forms: a signature view whose canvas collects strokes and draws them to an image with SkiaSharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png, Jpeg }

    public class SignaturePadCanvasView : View
    {
        readonly List<Point[]> _strokes = new List<Point[]>();
        public IEnumerable<IEnumerable<Point>> Strokes => _strokes;
        public event EventHandler StrokeCompleted;

        /// <summary>Takes one finished stroke, as a touch from press to release would give it.</summary>
        public void AddStroke(params Point[] points)
        {
            _strokes.Add(points);
            StrokeCompleted?.Invoke(this, EventArgs.Empty);
        }

        public void Clear() => _strokes.Clear();
    }

    public class SignaturePadView : ContentView
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SignaturePadView), Color.Black);
        public static readonly BindableProperty StrokeWidthProperty = BindableProperty.Create(nameof(StrokeWidth), typeof(float), typeof(SignaturePadView), 2f);
        public static readonly BindableProperty SignatureLineColorProperty = BindableProperty.Create(nameof(SignatureLineColor), typeof(Color), typeof(SignaturePadView), Color.Gray);
        public static readonly BindableProperty ClearTextProperty = BindableProperty.Create(nameof(ClearText), typeof(string), typeof(SignaturePadView));
        public static readonly BindableProperty CaptionTextProperty = BindableProperty.Create(nameof(CaptionText), typeof(string), typeof(SignaturePadView));
        public static readonly BindableProperty PromptTextProperty = BindableProperty.Create(nameof(PromptText), typeof(string), typeof(SignaturePadView));

        /// <summary>
        /// Content is the bare canvas, so the caption, prompt, signature line and clear label that
        /// the real SignaturePadView draws never appear here; their properties only store values.
        /// </summary>
        public SignaturePadView() { Content = SignaturePadCanvas = new SignaturePadCanvasView(); }

        public SignaturePadCanvasView SignaturePadCanvas { get; }
        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }
        public Color SignatureLineColor { get => (Color)GetValue(SignatureLineColorProperty); set => SetValue(SignatureLineColorProperty, value); }
        public string ClearText { get => (string)GetValue(ClearTextProperty); set => SetValue(ClearTextProperty, value); }
        public string CaptionText { get => (string)GetValue(CaptionTextProperty); set => SetValue(CaptionTextProperty, value); }
        public string PromptText { get => (string)GetValue(PromptTextProperty); set => SetValue(PromptTextProperty, value); }

        public void Clear() => SignaturePadCanvas.Clear();

        /// <summary>
        /// Unlike the real view, this stub ignores keepAspectRatio. With shouldCrop false the image
        /// still ends at the rightmost and lowest point plus padding rather than at the view's
        /// size. With no points it gives null.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, Color strokeColor, Color fillColor, bool shouldCrop = true, bool keepAspectRatio = true)
        {
            var points = SignaturePadCanvas.Strokes.SelectMany(s => s).ToList();
            if (points.Count == 0)
                return Task.FromResult<Stream>(null);
            float pad = StrokeWidth * 2;
            float minX = shouldCrop ? (float)points.Min(p => p.X) - pad : 0, minY = shouldCrop ? (float)points.Min(p => p.Y) - pad : 0;
            int width = (int)Math.Ceiling(points.Max(p => p.X) - minX + pad), height = (int)Math.Ceiling(points.Max(p => p.Y) - minY + pad);
            using (var bitmap = new SKBitmap(Math.Max(width, 1), Math.Max(height, 1)))
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { Color = ToSk(strokeColor), StrokeWidth = StrokeWidth, Style = SKPaintStyle.Stroke, IsAntialias = true, StrokeCap = SKStrokeCap.Round })
            {
                canvas.Clear(ToSk(fillColor));
                foreach (var stroke in SignaturePadCanvas.Strokes.Select(s => s.ToArray()))
                {
                    using (var path = new SKPath())
                    {
                        path.MoveTo((float)stroke[0].X - minX, (float)stroke[0].Y - minY);
                        foreach (var p in stroke.Skip(1))
                            path.LineTo((float)p.X - minX, (float)p.Y - minY);
                        canvas.DrawPath(path, paint);
                    }
                }
                var data = bitmap.Encode(format == SignatureImageFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, 100);
                return Task.FromResult<Stream>(new MemoryStream(data.ToArray()));
            }
        }

        static SKColor ToSk(Color c) => new SKColor((byte)(c.R * 255), (byte)(c.G * 255), (byte)(c.B * 255), (byte)(c.A * 255));
    }
}
