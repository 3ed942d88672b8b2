using KI.ProgramEx;
using KI.ProgramEx.ROI;
using OpenCvSharp;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;
using Point = System.Drawing.Point;
using static KiImageProcessOCV.Tests.TestImages;

namespace KiImageProcessOCV.Tests
{
    public class ImageProcessTests
    {
        private static readonly string[] ThresholdNames = { "Binary", "BinaryInv", "Mask", "Otsu", "Tozero", "TozeroInv", "Triangle", "Trunc" };

        private static void AssertSame(Mat expected, Mat actual)
        {
            Assert.Equal(expected.Size(), actual.Size());
            Assert.Equal(0, Cv2.Norm(expected, actual, NormTypes.INF));
        }

        [Fact]
        public void NewToolIsInitialisedWithItsDefaults()
        {
            foreach (General.SystemUIStyle style in Enum.GetValues(typeof(General.SystemUIStyle)))
            {
                General.KValue.SystemUIStyle = style;
                Assert.NotNull(new KImageProcessOCV().IconImage);
            }
            General.KValue.SystemUIStyle = General.SystemUIStyle.color;
            KImageProcessOCV tool = new KImageProcessOCV();
            Assert.Equal("KImageProcessOCV", tool.Name);
            Assert.Equal("KImageProcessOCV", tool.UserName);
            Assert.Equal(General.Permission.Password, tool.Identity.Permission);
            Assert.Equal("Ver1.0.6.202112031355_K1", tool.Identity.Infor);
            Assert.Equal(new object[] { "KColorToGray", "Binary", "Open", 3 }, new object[] { tool.ProcessMode, tool.ThresholdMode, tool.MorphMode, tool.Kernel });
            Assert.Null(tool.InputParam.get("SearchROIEnable"));
            Assert.Equal("Hist", tool.User2ButtonName);
            Assert.True(tool.User2ButtonVisible);
        }

        [Fact]
        public void ColorToGrayGivesEightBitGrayFromEachSupportedFormat()
        {
            foreach (PixelFormat format in new[] { PixelFormat.Format8bppIndexed, PixelFormat.Format24bppRgb, PixelFormat.Format32bppArgb })
            {
                KImageProcessOCV tool = Tool(Gray(16, 8, (x, y) => x * 16 + y, format), "KColorToGray");
                tool.Execute();
                Assert.Equal(PixelFormat.Format8bppIndexed, tool.OutputImage.PixelFormat);
                Assert.Equal(5 * 16 + 3, At(Output(tool), 5, 3));
            }
        }

        [Fact]
        public void ColorToGrayReportsAnUnsupportedFormat()
        {
            KImageProcessOCV tool = Tool(new Bitmap(8, 8, PixelFormat.Format1bppIndexed), "KColorToGray");
            tool.Execute();
            Assert.Contains("Format1bppIndexed", tool.RunMsg);
        }

        [Fact]
        public void ThresholdAppliesEachTypeWithMinAndMax()
        {
            Bitmap input = Gray(64, 4, (x, y) => x * 4);
            Mat gray = GrayMat(input);
            foreach (string name in ThresholdNames)
            {
                KImageProcessOCV tool = Tool(input, "KThreshold", "ThresholdTypes", name, "MinThreshold", 100, "MaxThreshold", 200);
                tool.Execute();
                Mat expected = new Mat();
                try
                {
                    Cv2.Threshold(gray, expected, 100, 200, (ThresholdTypes)Enum.Parse(typeof(ThresholdTypes), name));
                }
                catch (OpenCVException)
                {
                    Assert.Null(tool.OutputImage.Image);
                    continue;
                }
                AssertSame(expected, Output(tool));
            }
            KImageProcessOCV binary = Tool(input, "KThreshold", "MinThreshold", 100, "MaxThreshold", 200);
            binary.Execute();
            Assert.Equal(new[] { 0, 200 }, new[] { At(Output(binary), 25, 0), At(Output(binary), 26, 0) });
        }

        [Fact]
        public void MorphologyThresholdsThenAppliesEachTypeWithTheKernel()
        {
            Bitmap input = Noise(32, 32);
            Mat binary = GrayMat(input).Threshold(128, 255, ThresholdTypes.Binary);
            Mat element = Cv2.GetStructuringElement(MorphShapes.Rect, new OpenCvSharp.Size(5, 5));
            foreach (string name in Enum.GetNames(typeof(MorphTypes)))
            {
                KImageProcessOCV tool = Tool(input, "KMorphology", "MorphTypes", name, "Kernel", 5, "MinThreshold", 128, "MaxThreshold", 255);
                tool.Execute();
                Mat expected = new Mat();
                Cv2.MorphologyEx(binary, expected, (MorphTypes)Enum.Parse(typeof(MorphTypes), name), element);
                AssertSame(expected, Output(tool));
            }
        }

        [Fact]
        public void EdgePreservingFilterRunsWithSigmasAndIterations()
        {
            Bitmap input = Noise(32, 32);
            KImageProcessOCV tool = Tool(input, "KEdgePreservingFilter", "SigmaS", 30, "SigmaR", 0.4, "Iteration", 2);
            tool.Execute();
            Mat expected = OpenCvSharp.Extensions.BitmapConverter.ToMat(input);
            Cv2.EdgePreservingFilter(expected, expected, EdgePreservingMethods.RecursFilter, 30, 0.4f);
            Cv2.EdgePreservingFilter(expected, expected, EdgePreservingMethods.RecursFilter, 30, 0.4f);
            AssertSame(expected, Output(tool));
        }

        [Fact]
        public void MedianGaussianAndBoxBlurUseTheKernel()
        {
            Bitmap input = Noise(32, 32);
            Mat gray = GrayMat(input), median = new Mat(), gaussian = new Mat(), box = new Mat();
            Cv2.MedianBlur(gray, median, 5);
            Cv2.GaussianBlur(gray, gaussian, new OpenCvSharp.Size(5, 5), 1.5, 0.8, BorderTypes.Reflect101);
            Cv2.Blur(gray, box, new OpenCvSharp.Size(5, 5), null, BorderTypes.Reflect101);
            foreach (var step in new[] { Tuple.Create("KMedianBlur", median), Tuple.Create("KGaussianBlur", gaussian), Tuple.Create("KBlurFilter", box) })
            {
                KImageProcessOCV tool = Tool(input, step.Item1, "Kernel", 4, "SigmaS", 1.5, "SigmaR", 0.8);
                tool.Execute();
                AssertSame(step.Item2, Output(tool));
            }
        }

        [Fact]
        public void ContrastScalesBySigmaSAndShiftsBySigmaR()
        {
            int[] levels = { 0, 100, 200 };
            KImageProcessOCV tool = Tool(Gray(3, 1, (x, y) => levels[x]), "KContrastEnhancement", "SigmaS", 1.5, "SigmaR", 10);
            tool.Execute();
            Mat output = Output(tool);
            Assert.Equal(new[] { 10, 160, 255 }, new[] { At(output, 0, 0), At(output, 1, 0), At(output, 2, 0) });
        }

        [Fact]
        public void GammaMapsThroughTheTableOfSigmaS()
        {
            int[] levels = { 0, 100, 200, 255 };
            KImageProcessOCV tool = Tool(Gray(4, 1, (x, y) => levels[x]), "KGamma", "SigmaS", 2);
            tool.Execute();
            Mat output = Output(tool);
            Assert.Equal(new[] { 0, 39, 156, 255 }, new[] { At(output, 0, 0), At(output, 1, 0), At(output, 2, 0), At(output, 3, 0) });
        }

        [Fact]
        public void RegionModeChangesOnlyPixelsInsideEachShape()
        {
            KROIs both = new KROIs();
            both.AddNewROI(new KROIRect(5, 5, 10, 10));
            both.AddNewROI(new KROICircle(70, 70, 10));
            var cases = new[]
            {
                Tuple.Create((IROI)new KROIRect(10, 10, 30, 20), new[] { new Point(25, 20), new Point(11, 11) }, new[] { new Point(5, 5), new Point(45, 20), new Point(25, 35) }),
                Tuple.Create((IROI)new KROIPolygon(new PointF(10, 10), new PointF(60, 10), new PointF(10, 60)), new[] { new Point(20, 20) }, new[] { new Point(50, 50) }),
                Tuple.Create((IROI)new KROIPolygon(new PointF(10, 10), new PointF(90, 10), new PointF(90, 90), new PointF(70, 90), new PointF(70, 30), new PointF(30, 30), new PointF(30, 90), new PointF(10, 90)), new[] { new Point(20, 50), new Point(80, 50) }, new[] { new Point(50, 60) }),
                Tuple.Create((IROI)new KROICircle(50, 50, 20), new[] { new Point(50, 50), new Point(50, 35) }, new[] { new Point(34, 34), new Point(50, 75) }),
                Tuple.Create((IROI)new KROIRectAR(50, 50, 60, 20, 90), new[] { new Point(50, 25) }, new[] { new Point(75, 50) }),
                Tuple.Create((IROI)new KROIRing(50, 50, 30, 15, 0, 270), new[] { new Point(28, 50), new Point(50, 28), new Point(72, 48) }, new[] { new Point(50, 50), new Point(65, 65) }),
                Tuple.Create((IROI)both, new[] { new Point(10, 10), new Point(70, 70) }, new[] { new Point(40, 40) }),
            };
            foreach (var shape in cases)
            {
                KImageProcessOCV tool = Tool(Gray(100, 100, (x, y) => 100), "KThreshold", "FullImageEnable", "False", "MinThreshold", 50, "MaxThreshold", 255);
                tool.ModelROI.AddROI(shape.Item1);
                tool.Execute();
                Mat output = Output(tool);
                foreach (Point p in shape.Item2) Assert.True(At(output, p.X, p.Y) == 255, shape.Item1.ROIType + " inside " + p);
                foreach (Point p in shape.Item3) Assert.True(At(output, p.X, p.Y) == 100, shape.Item1.ROIType + " outside " + p);
            }
        }

        [Fact]
        public void RegionModeKeepsEachStepInsideTheRegion()
        {
            Bitmap input = Noise(40, 40);
            Mat gray = GrayMat(input);
            Rect region = new Rect(10, 10, 20, 20);
            foreach (string mode in new[] { "KThreshold", "KMorphology", "KEdgePreservingFilter", "KMedianBlur", "KGaussianBlur", "KBlurFilter", "KContrastEnhancement", "KGamma" })
            {
                KImageProcessOCV tool = Tool(input, mode, "FullImageEnable", "False", "Kernel", 5, "SigmaS", 2, "SigmaR", 0.5);
                tool.ModelROI.AddNewROI(new KROIRect(region.X, region.Y, region.Width, region.Height));
                tool.Execute();
                Mat diff = new Mat();
                Cv2.Absdiff(Output(tool).ExtractChannel(0), gray, diff);
                int inside = Cv2.CountNonZero(new Mat(diff, region));
                Assert.True(inside > 0, mode + " changed nothing inside");
                Assert.True(Cv2.CountNonZero(diff) == inside, mode + " changed pixels outside");
            }
        }

        [Fact]
        public void RegionModeMovesRoisByInHomMat2DAndNeedsARoi()
        {
            KImageProcessOCV moved = Tool(Gray(100, 100, (x, y) => 100), "KThreshold", "FullImageEnable", "False", "MinThreshold", 50, "InHomMat2D", new double[] { 1, 0, 50, 0, 1, 50 });
            moved.ModelROI.AddNewROI(new KROIRect(10, 10, 20, 20));
            moved.Execute();
            Assert.Equal(new[] { 255, 100 }, new[] { At(Output(moved), 65, 65), At(Output(moved), 20, 20) });

            KImageProcessOCV none = Tool(Gray(20, 20, (x, y) => 100), "KMedianBlur", "FullImageEnable", "False");
            none.Execute();
            Assert.Null(none.OutputImage.Image);
        }

        [Fact]
        public void ExecuteHandsCalibrationAndRunDataToTheOutput()
        {
            object calibration = new object();
            KImageProcessOCV tool = Tool(Gray(8, 8, (x, y) => 50), "KColorToGray");
            tool.InputImage.Calibration = calibration;
            tool.InputImage.CurrentCalibDataIndex = 2;
            tool.Execute();
            Assert.Same(calibration, tool.OutputImage.Calibration);
            Assert.Equal(2, tool.OutputImage.CurrentCalibDataIndex);
            Assert.Equal(2, tool.ImageSource);
            Assert.True(tool.ElapsedTime > 0);
            Assert.False(string.IsNullOrEmpty(tool.RunMsg));

            KImageProcessOCV unset = new KImageProcessOCV();
            unset.InputParam.add("InputImage", null);
            unset.Execute();
            Assert.Equal(2, unset.ImageSource);
        }

        [Fact]
        public void ImageProcessAdjustsAndRefusesAnOffsetOutOfRange()
        {
            MemoryStream png = new MemoryStream();
            Gray(8, 8, (x, y) => 100).Save(png, ImageFormat.Png);
            Bitmap brighter = (Bitmap)KImageProcessOCV.ImageProcess(new MemoryStream(png.ToArray()), 0, 0, 20, 30, 0, 1);
            Color pixel = brighter.GetPixel(4, 4);
            Assert.InRange(pixel.R, 127, 133);
            Assert.InRange(pixel.B, 147, 153);
            Assert.Null(KImageProcessOCV.ImageProcess(new MemoryStream(png.ToArray()), 0, 256, 0, 0, 0, 1));
        }

        [Fact]
        public void KernelReadsOddAndAtLeastOne()
        {
            KImageProcessOCV tool = new KImageProcessOCV();
            foreach (var pair in new[] { Tuple.Create(7, 7), Tuple.Create(4, 5), Tuple.Create(0, 1), Tuple.Create(-3, 1) })
            {
                tool.Kernel = pair.Item1;
                Assert.Equal(pair.Item2, tool.Kernel);
                Assert.Equal(pair.Item1, tool.InputParam.get("Kernel").Int);
            }
        }

        [Fact]
        public void ModeListsAndHomMat2DAreCreatedOnFirstRead()
        {
            KImageProcessOCV tool = new KImageProcessOCV();
            tool.InputParam.remove("ProcessType");
            tool.InputParam.remove("MorphTypes");
            Assert.Equal("KColorToGray", tool.ProcessMode);
            Assert.Equal(Enum.GetNames(typeof(KImageProcessOCV.ProcessType)), tool.InputParam.get("ProcessType").StringCombox.Items);
            Assert.Equal("Open", tool.MorphMode);
            Assert.Empty(tool.HomMat2D);
            tool.HomMat2D = new System.Collections.Generic.List<double> { 1, 0, 2, 0, 1, 3 };
            Assert.Equal(new double[] { 1, 0, 2, 0, 1, 3 }, tool.InputParam.get("HomMat2D").DoubleList);
        }

        [Fact]
        public void MaskHelpersDrawAtRoiCoordinatesLessTheOffset()
        {
            KImageProcessOCV tool = new KImageProcessOCV();
            Assert.Equal(new[] { new OpenCvSharp.Point(5, 0), new OpenCvSharp.Point(0, 5), new OpenCvSharp.Point(10, 10) },
                tool.ToCvPointList(new KROIPolygon(new PointF(15, 10), new PointF(10, 15), new PointF(20, 20)), 10, 10));
            KROIs rois = new KROIs();
            rois.AddNewROI(new KROIRect(12, 12, 6, 6));
            rois.AddNewROI(new KROIRing(30, 20, 8, 4, 0, 360));
            Mat mask = tool.SetMaskROIs(new Mat(30, 30, MatType.CV_8UC1, Scalar.All(0)), rois, 10, 10, 255, 0);
            Assert.Equal(new[] { 255, 0, 255, 0 }, new[] { At(mask, 4, 4), At(mask, 0, 0), At(mask, 26, 10), At(mask, 20, 10) });
        }
    }
}
