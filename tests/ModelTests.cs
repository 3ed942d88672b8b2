/*
 * Tests how the first user button teaches a model in three setups: a standalone tool, a model
 * image linked to another tool's model image, and a matrix input linked to another tool. In every
 * case the input image becomes the model image and the tool ends up taught, which AssertTaught
 * checks.
 */
using KI.ProgramEx.ROI;
using Xunit;
using static KiImageProcessOCV.Tests.TestImages;

namespace KiImageProcessOCV.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// The taught state: image source 1 and exactly one ROI, which is a contour and can be
        /// edited.
        /// </summary>
        private static void AssertTaught(KImageProcessOCV tool)
        {
            Assert.Equal(1, tool.ImageSource);
            Assert.Equal(1, tool.ModelROI.ROICount);
            Assert.True(tool.ModelROI.GetROI(0).IsContour);
            Assert.True(tool.ModelROI.GetROI(0).IsROIEditEnable);
        }

        [Fact]
        public void ModelTeachingCopiesTheInputImage()
        {
            KImageProcessOCV tool = Tool(Gray(12, 6, (x, y) => x * 10), "KColorToGray");
            tool.User1Button();
            Assert.Equal(12, tool.ModelImage.Width);
            // The input holds x * 10, so the pixel at x = 5 reads 50; this shows the pixels were
            // copied, not just the size.
            Assert.Equal(50, At(OpenCvSharp.Extensions.BitmapConverter.ToMat((System.Drawing.Bitmap)tool.ModelImage.Image), 5, 0));
            AssertTaught(tool);
        }

        [Fact]
        public void ModelTeachingFollowsAModelImageLinkedToAnotherTool()
        {
            KImageProcessOCV source = new KImageProcessOCV();
            KImageProcessOCV tool = Tool(Gray(12, 6, (x, y) => 80), "KColorToGray");
            // Only the model image is linked. After teaching, the 12-pixel-wide image shows up on
            // the source tool, so teaching writes through the link.
            tool.InputParam.DValue["ModelImage"].RefObjectValue = source.InputParam.get("ModelImage");
            tool.User1Button();
            AssertTaught(tool);
            Assert.Equal(12, source.ModelImage.Width);
        }

        [Fact]
        public void ModelTeachingLinksTheModelImageOfTheMatrixTool()
        {
            KImageProcessOCV source = new KImageProcessOCV();
            KImageProcessOCV tool = Tool(Gray(12, 6, (x, y) => 80), "KColorToGray");
            // Only the matrix input is linked. Teaching must then link this tool's model image to
            // the very parameter object the source tool owns.
            tool.InputParam.DValue["InHomMat2D"].RefObjectValue = source.InputParam.get("InHomMat2D");
            tool.User1Button();
            Assert.Same(source.InputParam.get("ModelImage"), tool.InputParam.get("ModelImage").RefObjectValue);
            AssertTaught(tool);
        }
    }
}
