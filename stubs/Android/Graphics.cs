// Stand-in of the Android host: Android.Graphics, its drawables and PdfDocument. Drawing is plain: a canvas draws
// nothing, a bitmap compresses to a blank (transparent) PNG of its size, and a PDF document writes blank pages of
// its pages' sizes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Android.Content.Res;
using Android.Views;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        internal static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width and height must be > 0");
            }
            return new Bitmap(width, height);
        }

        /// <summary>
        /// The stand-in's bitmap holds no native memory: nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
        {
            // Ignores src and filter and only makes a bitmap of the new size, whereas Android
            // scales the source's pixels into the new bitmap.
            return CreateBitmap(dstWidth, dstHeight, Config.Argb8888);
        }

        /// <summary>
        /// Writes the bitmap as a PNG (8-bit RGBA, every pixel transparent); the quality does not matter for PNG.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, Width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), Height);
            header[8] = 8;
            header[9] = 6;
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                // Each row: filter type 0, then 4 bytes a pixel.
                var row = new byte[1 + 4 * Width];
                for (int y = 0; y < Height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }
            stream.Write(PngSignature, 0, PngSignature.Length);
            WriteChunk(stream, "IHDR", header);
            WriteChunk(stream, "IDAT", pixels.ToArray());
            WriteChunk(stream, "IEND", new byte[0]);
            return true;
        }

        static void WriteChunk(Stream stream, string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var word = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
            stream.Write(word, 0, 4);
            stream.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(word, ~crc);
            stream.Write(word, 0, 4);
        }

        public sealed class Config
        {
            public static readonly Config Argb8888 = new Config();

            Config()
            {
            }
        }

        public sealed class CompressFormat
        {
            public static readonly CompressFormat Png = new CompressFormat();

            CompressFormat()
            {
            }
        }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Reads the size from a PNG's header; data that is no PNG gives null, as on Android.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            // Only PNG data is read and opts is ignored, whereas Android also decodes formats such
            // as JPEG, GIF, BMP and WebP and follows options such as InMutable.
            if (length < 24 || !data.AsSpan(offset, 8).SequenceEqual(Bitmap.PngSignature))
            {
                return null;
            }
            return new Bitmap(BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(offset + 16)), BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(offset + 20)));
        }

        public class Options
        {
            public bool InMutable { get; set; }
        }
    }

    public class Canvas : IDisposable
    {
        /// <summary>
        /// The bitmap is ignored, so nothing drawn on this canvas reaches it, whereas on Android a
        /// canvas made from a bitmap paints into that bitmap's pixels.
        /// </summary>
        public Canvas(Bitmap bitmap)
        {
        }

        internal Canvas()
        {
        }

        /// <summary>
        /// Draws nothing, unlike Android, where the bitmap is painted at left, top with the paint.
        /// </summary>
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Paint
    {
    }

    public class Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        /// <summary>
        /// The stand-in's own: the name of the drawable resource this was read from (e.g. "bgentry"), or null.
        /// </summary>
        public string ResourceName { get; internal set; }

        /// <summary>
        /// Plain drawables have no padding: the rect is set to zeros and the answer is false.
        /// </summary>
        public virtual bool GetPadding(Rect padding)
        {
            padding.Left = padding.Top = padding.Right = padding.Bottom = 0;
            return false;
        }

        public override string ToString() => GetType().Name + (ResourceName != null ? "(" + ResourceName + ")" : "");
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public GravityFlags Gravity { get; set; }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] layers;

        public LayerDrawable(Drawable[] layers)
        {
            this.layers = (Drawable[])layers.Clone();
        }

        public int NumberOfLayers => layers.Length;

        public Drawable GetDrawable(int index) => layers[index];

        /// <summary>
        /// Insets only move a layer when drawn, and the stand-in draws nothing.
        /// </summary>
        public void SetLayerInset(int index, int l, int t, int r, int b)
        {
        }

        public override string ToString() => "LayerDrawable[" + string.Join(", ", layers.Select(l => l?.ToString())) + "]";
    }
}

namespace Android.Graphics.Pdf
{
    public class PdfDocument
    {
        readonly List<PageInfo> finished = new List<PageInfo>();

        public Page StartPage(PageInfo pageInfo) => new Page(pageInfo);

        public void FinishPage(Page page) => finished.Add(page.Info);

        /// <summary>
        /// Writes a PDF 1.4 file of the finished pages, each blank, of its size in points.
        /// </summary>
        public void WriteTo(Stream output)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", finished.Select((p, i) => (i + 3) + " 0 R")) + "] /Count " + finished.Count + " >>",
            };
            objects.AddRange(finished.Select(p => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + p.PageWidth + " " + p.PageHeight + "] >>"));
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var bytes = Encoding.ASCII.GetBytes(pdf.ToString());
            output.Write(bytes, 0, bytes.Length);
        }

        public void Close()
        {
        }

        public class Page
        {
            internal Page(PageInfo info)
            {
                Info = info;
            }

            public PageInfo Info { get; }

            public Canvas Canvas { get; } = new Canvas();
        }

        public class PageInfo
        {
            PageInfo(int pageWidth, int pageHeight, int pageNumber)
            {
                PageWidth = pageWidth;
                PageHeight = pageHeight;
                PageNumber = pageNumber;
            }

            public int PageWidth { get; }

            public int PageHeight { get; }

            public int PageNumber { get; }

            public class Builder
            {
                readonly int pageWidth;
                readonly int pageHeight;
                readonly int pageNumber;

                public Builder(int pageWidth, int pageHeight, int pageNumber)
                {
                    this.pageWidth = pageWidth;
                    this.pageHeight = pageHeight;
                    this.pageNumber = pageNumber;
                }

                public PageInfo Create() => new PageInfo(pageWidth, pageHeight, pageNumber);
            }
        }
    }
}
