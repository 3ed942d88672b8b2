using KI.ProgramEx.ObjectValue;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace KiImageProcessOCV.Tests
{
    /// <summary>
    /// Images made in the tests, and the host's part: a tool fed with an image and parameters.
    /// </summary>
    internal static class TestImages
    {
        /// <summary>
        /// An image whose three channels all hold value(x, y), so its gray level is exact.
        /// </summary>
        public static Bitmap Gray(int width, int height, Func<int, int, int> value, PixelFormat format = PixelFormat.Format24bppRgb)
        {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int v = value(x, y);
                    bitmap.SetPixel(x, y, Color.FromArgb(v, v, v));
                }
            }
            if (format == PixelFormat.Format24bppRgb) return bitmap;
            return BitmapConverter.ToBitmap(BitmapConverter.ToMat(bitmap).CvtColor(format == PixelFormat.Format8bppIndexed ? ColorConversionCodes.BGR2GRAY : ColorConversionCodes.BGR2BGRA));
        }

        /// <summary>
        /// Seeded gray noise, 0..255.
        /// </summary>
        public static Bitmap Noise(int width, int height)
        {
            Random random = new Random(1);
            return Gray(width, height, (x, y) => random.Next(256));
        }

        public static KImageProcessOCV Tool(Bitmap input, string processType, params object[] keyValues)
        {
            KImageProcessOCV tool = new KImageProcessOCV();
            tool.InputImage.Image = input;
            tool.ProcessMode = processType;
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                Set(tool, (string)keyValues[i], keyValues[i + 1]);
            }
            return tool;
        }

        public static void Set(KImageProcessOCV tool, string key, object value)
        {
            IObjectValue objectValue = tool.InputParam.get(key);
            if (objectValue.IsStringCombox) objectValue.StringCombox.Str = value.ToString();
            else if (objectValue.IsInt) objectValue.Int = Convert.ToInt32(value);
            else if (objectValue.IsDouble) objectValue.Double = Convert.ToDouble(value);
            else objectValue.DoubleList = new System.Collections.Generic.List<double>((double[])value);
        }

        /// <summary>
        /// The tool's output as a Mat (CV_8UC1, CV_8UC3 or CV_8UC4).
        /// </summary>
        public static Mat Output(KImageProcessOCV tool)
        {
            return BitmapConverter.ToMat((Bitmap)tool.OutputImage.Image);
        }

        /// <summary>
        /// First channel of a pixel of the output.
        /// </summary>
        public static int At(Mat mat, int x, int y)
        {
            return mat.Channels() == 1 ? mat.At<byte>(y, x) : mat.Channels() == 3 ? mat.At<Vec3b>(y, x).Item0 : mat.At<Vec4b>(y, x).Item0;
        }

        public static Mat GrayMat(Bitmap bitmap)
        {
            return BitmapConverter.ToMat(bitmap).CvtColor(ColorConversionCodes.BGR2GRAY);
        }
    }
}
