// Stand-in for OpenCvSharp.Extensions.BitmapConverter (the OpenCvSharp4.Extensions package is not
// served here). Own code: copies pixels between a Bitmap and a Mat,
// 8-bit indexed <-> CV_8UC1, 24 bpp <-> CV_8UC3, 32 bpp <-> CV_8UC4.
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace OpenCvSharp.Extensions
{
    public static class BitmapConverter
    {
        public static Mat ToMat(Bitmap src)
        {
            PixelFormat format = src.PixelFormat;
            MatType type;
            if (format == PixelFormat.Format8bppIndexed) type = MatType.CV_8UC1;
            else if (format == PixelFormat.Format24bppRgb) type = MatType.CV_8UC3;
            else
            {
                // Any other pixel format is read through LockBits as 32 bpp ARGB into CV_8UC4 with
                // no error, whereas OpenCvSharp's own converter rejects pixel formats it does not
                // support.
                type = MatType.CV_8UC4;
                format = PixelFormat.Format32bppArgb;
            }
            BitmapData data = src.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.ReadOnly, format);
            try
            {
                using (Mat view = Mat.FromPixelData(src.Height, src.Width, type, data.Scan0, data.Stride))
                {
                    return view.Clone();
                }
            }
            finally
            {
                src.UnlockBits(data);
            }
        }

        public static Bitmap ToBitmap(Mat src)
        {
            PixelFormat format;
            if (src.Type() == MatType.CV_8UC1) format = PixelFormat.Format8bppIndexed;
            else if (src.Type() == MatType.CV_8UC3) format = PixelFormat.Format24bppRgb;
            else if (src.Type() == MatType.CV_8UC4) format = PixelFormat.Format32bppArgb;
            else throw new ArgumentException("Unsupported Mat type " + src.Type());
            Bitmap bitmap = NewBitmap(src.Width, src.Height, format);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, src.Width, src.Height), ImageLockMode.WriteOnly, format);
            using (Mat view = Mat.FromPixelData(src.Height, src.Width, src.Type(), data.Scan0, data.Stride))
            {
                src.CopyTo(view);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// A blank Bitmap; an 8-bit indexed one gets a gray palette.
        /// </summary>
        internal static Bitmap NewBitmap(int width, int height, PixelFormat format)
        {
            Bitmap bitmap = new Bitmap(width, height, format);
            if (format == PixelFormat.Format8bppIndexed)
            {
                ColorPalette palette = bitmap.Palette;
                for (int i = 0; i < 256; i++)
                {
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                }
                bitmap.Palette = palette;
            }
            return bitmap;
        }
    }
}
