// Stand-in for Android's bitmap and EXIF classes that KameraService calls. Decoding, scaling,
// rotating and JPEG encoding hand on to SkiaSharp; ExifInterface reads and writes the JPEG
// orientation tag itself.
using SkiaSharp;

namespace Android.Graphics
{
    public class Matrix
    {
        internal float Degrees { get; private set; }

        public bool PostRotate(float degrees)
        {
            // Keeps only a rotation angle, unlike Android's Matrix, which composes full transforms
            // including scale and translation; CreateBitmap reads nothing else from it.
            Degrees = (Degrees + degrees) % 360;
            return true;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        public enum CompressFormat { Jpeg }

        internal SKBitmap Pixels { get; }

        Bitmap(SKBitmap pixels) => Pixels = pixels;

        internal static Bitmap? From(SKBitmap? pixels) => pixels == null ? null : new Bitmap(pixels);

        public int Width => Pixels.Width;

        public int Height => Pixels.Height;

        public static Bitmap? CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter)
            => From(src.Pixels.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKSamplingOptions.Default : new SKSamplingOptions(SKFilterMode.Nearest)));

        /// <summary>The part (x, y, width, height) of source, turned by the matrix's rotation.</summary>
        public static Bitmap? CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix? m, bool filter)
        {
            var degrees = m?.Degrees ?? 0;
            var quer = degrees % 180 != 0;
            var ziel = new SKBitmap(quer ? height : width, quer ? width : height);
            using var canvas = new SKCanvas(ziel);
            canvas.Translate(ziel.Width / 2f, ziel.Height / 2f);
            canvas.RotateDegrees(degrees);
            canvas.Translate(-width / 2f, -height / 2f);
            canvas.DrawBitmap(source.Pixels, new SKRect(x, y, x + width, y + height), new SKRect(0, 0, width, height));
            return new Bitmap(ziel);
        }

        /// <summary>
        /// The format argument is ignored and JPEG is always written; Android's Bitmap also writes
        /// PNG and WebP.
        /// </summary>
        public bool Compress(CompressFormat format, int quality, Stream stream) => Pixels.Encode(stream, SKEncodedImageFormat.Jpeg, quality);

        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream) => Task.FromResult(Compress(format, quality, stream));

        public override void Dispose() => Pixels.Dispose();
    }

    public static class BitmapFactory
    {
        public static Bitmap? DecodeByteArray(byte[] data, int offset, int length)
            => Bitmap.From(SKBitmap.Decode(new ReadOnlySpan<byte>(data, offset, length)));

        public static Task<Bitmap?> DecodeByteArrayAsync(byte[] data, int offset, int length) => Task.FromResult(DecodeByteArray(data, offset, length));
    }
}

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Rotate180 = 3, Rotate90 = 6, Rotate270 = 8 }

    /// <summary>The orientation tag (0x0112) of a JPEG's EXIF block: read, changed, written back.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly string path;
        ushort? orientation;

        public ExifInterface(string filename)
        {
            path = filename;
            var jpeg = File.ReadAllBytes(path);
            if (FindeOrientierung(jpeg) is { } stelle)
                orientation = Lese16(jpeg, stelle.Offset + 8, stelle.LittleEndian);
        }

        /// <summary>
        /// Only the orientation tag is known here; every other tag gives the default, where Android
        /// reads all EXIF tags.
        /// </summary>
        public int GetAttributeInt(string tag, int defaultValue) => tag == TagOrientation && orientation is { } o ? o : defaultValue;

        public void SetAttribute(string tag, string? value)
        {
            // Other tags are ignored in this stub, where Android sets them.
            if (tag == TagOrientation)
                orientation = ushort.Parse(value!);
        }

        public void SaveAttributes()
        {
            if (orientation is not { } o) return;
            var jpeg = File.ReadAllBytes(path);
            if (FindeOrientierung(jpeg) is { } stelle)
            {
                var wert = stelle.LittleEndian ? new[] { (byte)o, (byte)(o >> 8) } : new[] { (byte)(o >> 8), (byte)o };
                wert.CopyTo(jpeg, stelle.Offset + 8);
            }
            else
            {
                // No orientation tag yet: a new EXIF block with only that tag, behind the SOI marker.
                byte[] app1 =
                {
                    0xFF, 0xE1, 0x00, 0x22, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                    (byte)'M', (byte)'M', 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08,
                    0x00, 0x01, 0x01, 0x12, 0x00, 0x03, 0x00, 0x00, 0x00, 0x01, (byte)(o >> 8), (byte)o, 0, 0,
                    0, 0, 0, 0,
                };
                jpeg = jpeg[..2].Concat(app1).Concat(jpeg[2..]).ToArray();
            }
            File.WriteAllBytes(path, jpeg);
        }

        static ushort Lese16(byte[] b, int i, bool le) => le ? (ushort)(b[i] | b[i + 1] << 8) : (ushort)(b[i] << 8 | b[i + 1]);

        static uint Lese32(byte[] b, int i, bool le) => le
            ? (uint)(b[i] | b[i + 1] << 8 | b[i + 2] << 16 | b[i + 3] << 24)
            : (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]);

        /// <summary>Where the orientation entry of IFD0 starts, and the TIFF byte order.</summary>
        static (int Offset, bool LittleEndian)? FindeOrientierung(byte[] jpeg)
        {
            var i = 2;
            while (i + 4 <= jpeg.Length && jpeg[i] == 0xFF)
            {
                var marker = jpeg[i + 1];
                var laenge = jpeg[i + 2] << 8 | jpeg[i + 3];
                if (marker == 0xDA) break;
                if (marker == 0xE1 && jpeg.AsSpan(i + 4).StartsWith("Exif\0\0"u8))
                {
                    var tiff = i + 10;
                    var le = jpeg[tiff] == (byte)'I';
                    var ifd = tiff + (int)Lese32(jpeg, tiff + 4, le);
                    var anzahl = Lese16(jpeg, ifd, le);
                    for (var n = 0; n < anzahl; n++)
                    {
                        var eintrag = ifd + 2 + n * 12;
                        if (Lese16(jpeg, eintrag, le) == 0x0112)
                            return (eintrag, le);
                    }
                    return null;
                }
                i += 2 + laenge;
            }
            return null;
        }
    }
}
