// Stand-in for Android (Android.Graphics and Android.Graphics.Pdf), not Android itself: each
// class wraps its SkiaSharp counterpart, so what the app draws is really drawn.
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        internal SKColor Sk;

        public Color(int r, int g, int b, int a = 255) { Sk = new SKColor((byte)r, (byte)g, (byte)b, (byte)a); }

        public static Color Yellow => new Color(255, 255, 0);
        public static Color White => new Color(255, 255, 255);
    }

    public class Point : IDisposable
    {
        public Point() { }
        public Point(int x, int y) { X = x; Y = y; }

        public int X { get; set; }
        public int Y { get; set; }

        public void Dispose() { }
    }

    public class Matrix : IDisposable
    {
        internal SKMatrix Sk = SKMatrix.Identity;

        public bool PostScale(float sx, float sy)
        {
            Sk = Sk.PostConcat(SKMatrix.CreateScale(sx, sy));
            return true;
        }

        public void Dispose() { }
    }

    public class Typeface
    {
        internal SKTypeface Sk;

        public static Typeface SansSerif { get; } = new Typeface { Sk = SKTypeface.FromFamilyName("sans-serif") };
        public static Typeface Monospace { get; } = new Typeface { Sk = SKTypeface.FromFamilyName("monospace") };
    }

    public class Paint
    {
        internal SKPaint Sk = new SKPaint { Color = SKColors.Black };
        internal SKFont Font = new SKFont(Typeface.SansSerif.Sk, 12);

        public bool AntiAlias { get => Sk.IsAntialias; set => Sk.IsAntialias = value; }
        public int Alpha { get => Sk.Color.Alpha; set => Sk.Color = Sk.Color.WithAlpha((byte)value); }
        public Color Color { get => new Color { Sk = Sk.Color }; set => Sk.Color = value.Sk; }
        public float TextSize { get => Font.Size; set => Font.Size = value; }
        /// <summary>
        /// Stored only: DrawText in this stub ignores it, while Android spreads the letters by it.
        /// </summary>
        public float LetterSpacing { get; set; }

        public Typeface SetTypeface(Typeface typeface)
        {
            Font.Typeface = typeface.Sk;
            return typeface;
        }
    }

    public class Bitmap : IDisposable
    {
        internal SKBitmap Sk;

        internal Bitmap(SKBitmap sk) { Sk = sk; }

        public int Width => Sk.Width;
        public int Height => Sk.Height;

        /// <summary>
        /// The canvas is ignored and the size comes back unscaled, while Android scales it by the
        /// ratio of the canvas density to the bitmap's.
        /// </summary>
        public int GetScaledWidth(Canvas canvas) => Width;
        public int GetScaledHeight(Canvas canvas) => Height;

        /// <summary>The part (x, y, width, height) of source, transformed by m.</summary>
        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            SKRect bounds = m.Sk.MapRect(SKRect.Create(width, height));
            SKBitmap result = new SKBitmap(Math.Max(1, (int)Math.Round(bounds.Width)), Math.Max(1, (int)Math.Round(bounds.Height)));
            using (SKCanvas canvas = new SKCanvas(result))
            using (SKImage image = SKImage.FromBitmap(source.Sk))
            {
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.Concat(m.Sk);
                canvas.DrawImage(image, SKRect.Create(x, y, width, height), SKRect.Create(width, height),
                    filter ? new SKSamplingOptions(SKFilterMode.Linear) : SKSamplingOptions.Default);
            }
            return new Bitmap(result);
        }

        public void Dispose() => Sk.Dispose();
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeStream(Stream stream)
        {
            SKBitmap sk = SKBitmap.Decode(stream);
            return sk == null ? null : new Bitmap(sk);
        }
    }

    public class Canvas
    {
        internal readonly SKCanvas Sk;
        /// <summary>Each text drawn, in order: what the screen shows as text.</summary>
        internal readonly List<string> Texts = new List<string>();

        internal Canvas(SKCanvas sk) { Sk = sk; }

        public void DrawARGB(int a, int r, int g, int b) => Sk.DrawColor(new SKColor((byte)r, (byte)g, (byte)b, (byte)a));

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
            using (SKImage image = SKImage.FromBitmap(bitmap.Sk))
            {
                Sk.DrawImage(image, left, top, SKSamplingOptions.Default, paint?.Sk);
            }
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint) => Sk.DrawCircle(cx, cy, radius, paint.Sk);

        public void DrawText(string text, float x, float y, Paint paint)
        {
            Texts.Add(text);
            Sk.DrawText(text, x, y, SKTextAlign.Left, paint.Font, paint.Sk);
        }

        public void Scale(float sx, float sy) => Sk.Scale(sx, sy);
    }
}

namespace Android.Graphics.Pdf
{
    /// <summary>A PDF made page by page with Skia; WriteTo copies the finished document out.</summary>
    public class PdfDocument
    {
        readonly MemoryStream pdf = new MemoryStream();
        readonly SKDocument document;

        public PdfDocument() { document = SKDocument.CreatePdf(pdf); }

        internal Page Start(PageInfo info) =>
            new Page { Info = info, Canvas = new Canvas(document.BeginPage(info.PageWidth, info.PageHeight)) };

        /// <summary>
        /// Ends whatever page is open without checking the page passed in, while Android throws
        /// IllegalStateException when the page given is not the current one.
        /// </summary>
        public void FinishPage(Page page) => document.EndPage();

        public void WriteTo(Stream output)
        {
            document.Close();
            pdf.WriteTo(output);
        }

        public void Close() => document.Dispose();

        public class Page
        {
            public Canvas Canvas { get; internal set; }
            public PageInfo Info { get; internal set; }
        }

        public class PageInfo
        {
            public int PageWidth { get; internal set; }
            public int PageHeight { get; internal set; }
        }
    }
}
