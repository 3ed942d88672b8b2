// Stand-in for the host framework's algorithms (KI.ProgramEx.Algorithm, KMV1) and the HV vision
// SDK (HVSDK_CS). Not their code: the few calls the plug-in makes, doing the real work through
// OpenCvSharp where it can.
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.ROI;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace KI.ProgramEx.Algorithm
{
    public static class KAlgorithm
    {
        public static class Geometry
        {
            /// <summary>
            /// 用2x3仿射矩阵 [a b tx c d ty] 变换区域；矩阵不足6个数时不输出区域
            /// </summary>
            public static void GetTransformROI(List<double> homMat2D, KROIs rois, ref KROIs transROI)
            {
                if (homMat2D == null || homMat2D.Count < 6 || rois == null) return;
                transROI = (KROIs)rois.Transform(homMat2D.Take(6).ToArray());
            }
        }

        public static class ImagePB
        {
            /// <summary>
            /// 边缘保留滤波，迭代iteration次；非全图时只改变区域内的像素，无区域时抛出异常
            /// </summary>
            /// <param name="normConv">true为归一化卷积滤波，false为递归滤波</param>
            public static void EdgePreservingFilter(KImage input, double sigmaS, double sigmaR, int iteration, KImage output, KROIs rois, bool fullImage, bool normConv)
            {
                if (!fullImage && (rois == null || rois.ROICount < 1))
                {
                    throw new ArgumentException("No ROI for region mode.");
                }
                using (Mat source = BitmapConverter.ToMat(new Bitmap(input.Image)))
                using (Mat color = source.CvtColor(ColorConversionCodes.BGRA2BGR))
                using (Mat filtered = color.Clone())
                {
                    for (int i = 0; i < Math.Max(1, iteration); i++)
                    {
                        Cv2.EdgePreservingFilter(filtered, filtered, normConv ? EdgePreservingMethods.NormconvFilter : EdgePreservingMethods.RecursFilter, (float)sigmaS, (float)sigmaR);
                    }
                    if (!fullImage)
                    {
                        using (Mat mask = new Mat(color.Size(), MatType.CV_8UC1, Scalar.All(0)))
                        {
                            for (int index = 0; index < rois.ROICount; index++)
                            {
                                // Each shape is drawn only inside its bounding window, as the plug-in's own steps do.
                                IROI roi = rois.GetROI(index);
                                RectangleF window = KMV1.KMVBase.ToValidRect(input, roi.BoundingRectangleF);
                                OpenCvSharp.Point[] outline = roi.ToPointFArray().Select(p => new OpenCvSharp.Point((int)Math.Round(p.X), (int)Math.Round(p.Y))).ToArray();
                                if (outline.Length < 3 || window.Width < 1 || window.Height < 1) continue;
                                using (Mat part = new Mat(mask, new Rect((int)window.X, (int)window.Y, (int)window.Width, (int)window.Height)))
                                {
                                    Cv2.FillPoly(part, new[] { outline }, Scalar.All(255), LineTypes.Link8, 0, new OpenCvSharp.Point(-(int)window.X, -(int)window.Y));
                                }
                            }
                            filtered.CopyTo(color, mask);
                        }
                    }
                    output.Image = BitmapConverter.ToBitmap(fullImage ? filtered : color);
                }
            }
        }
    }
}

namespace KMV1
{
    public static class KMVBase
    {
        /// <summary>
        /// 图像的HV图像句柄（共用图像的像素）
        /// </summary>
        public static IntPtr ToHVImage(KImage image)
        {
            return HVSDK_CS.HVSDK.K_CreateImage(image.Width, image.Height, 8, Image.GetPixelFormatSize(image.PixelFormat) / 8, image.Stride, image.IntPtrData);
        }

        /// <summary>
        /// 将矩形取整并裁剪到图像范围内
        /// </summary>
        public static RectangleF ToValidRect(KImage image, RectangleF rect)
        {
            int left = Math.Max(0, (int)Math.Floor(rect.Left));
            int top = Math.Max(0, (int)Math.Floor(rect.Top));
            int right = Math.Min(image.Width, (int)Math.Ceiling(rect.Right));
            int bottom = Math.Min(image.Height, (int)Math.Ceiling(rect.Bottom));
            return new RectangleF(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }

        /// <summary>
        /// 区域角度（度）换算到HV角度（度，范围 -180 ~ 180）
        /// </summary>
        public static double KImageAngleToHv(double angle)
        {
            double hv = angle % 360;
            return hv > 180 ? hv - 360 : (hv <= -180 ? hv + 360 : hv);
        }
    }
}

namespace HVSDK_CS
{
    public static class HVSDK
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct HVImage
        {
            public int Width;
            public int Height;
            public int Depth;
            public int Channels;
            public int Stride;
            public IntPtr Data;
        }

        /// <summary>
        /// 创建引用给定像素的HV图像头
        /// </summary>
        public static IntPtr K_CreateImage(int width, int height, int depth, int channels, int stride, IntPtr data)
        {
            IntPtr handle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(HVImage)));
            Marshal.StructureToPtr(new HVImage { Width = width, Height = height, Depth = depth, Channels = channels, Stride = stride, Data = data }, handle, false);
            return handle;
        }

        /// <summary>
        /// 彩色图转灰度图，0成功，-1参数不符
        /// </summary>
        /// <param name="mode">0为BGR通道顺序，其他为RGB</param>
        public static int HVRGBtoGray(IntPtr src, IntPtr dst, int mode)
        {
            HVImage s = (HVImage)Marshal.PtrToStructure(src, typeof(HVImage));
            HVImage d = (HVImage)Marshal.PtrToStructure(dst, typeof(HVImage));
            if (s.Channels != 3 || d.Channels != 1 || s.Width != d.Width || s.Height != d.Height) return -1;
            using (Mat color = Mat.FromPixelData(s.Height, s.Width, MatType.CV_8UC3, s.Data, s.Stride))
            using (Mat gray = Mat.FromPixelData(d.Height, d.Width, MatType.CV_8UC1, d.Data, d.Stride))
            {
                Cv2.CvtColor(color, gray, mode == 0 ? ColorConversionCodes.BGR2GRAY : ColorConversionCodes.RGB2GRAY);
            }
            return 0;
        }
    }
}
