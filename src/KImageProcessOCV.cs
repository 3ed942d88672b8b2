/*
 * Runs one selected image operation, built on OpenCV or the HV SDK, on a tool's input image and
 * writes the result to OutputImage. Execute fills PoseTransRoi, then ExecuteStep tries the
 * operation methods in a fixed order. Each method returns 0 unless ProcessMode names it, so the
 * first one that runs or fails ends the chain. Most operations turn the input into a gray Mat and
 * either process the whole image or, for each ROI, filter a detached window and copy back only the
 * pixels inside the ROI shape. The mask for that copy-back comes from GetLocalMatAndMask,
 * SetMaskROIs, SetMaskMat and ToCvPointList. Settings live in InputParam entries that the property
 * accessors create on first use, and ImageProcess is a separate static brightness, contrast and
 * gamma routine.
 */
using HVSDK_CS;
using KI.ProgramEx;
using KI.ProgramEx.Algorithm;
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.ROI;
using KI.ProgramEx.SystemFile;
using KI.ProgramEx.Tool;
using KI.ProgramEx.ResourceInfo;
using KI.ProgramEx.ResourceInfo.MsgBox;
using KI.Vision.VisionUI;
using KMV1;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace KiImageProcessOCV
{
    /// <summary>
    /// 图像处理工具指令类
    /// </summary>
    public class KImageProcessOCV : KI.Vision.VisionTool.ImageProcessTool.KImageProcessTool
    {
        /// <summary>
        /// 图像处理工具窗体
        /// </summary>
        private KParameterForm _parameterForm = null;

        /// <summary>
        /// 初始化一个图像处理工具指令实例
        /// </summary>
        public KImageProcessOCV()
        {
            // Name and UserName both take the fixed tool name, Identity gets a permission level
            // and an info string, and IniLogo loads the icon stored under the resource key
            // "ImageProcess".
            Name = "KImageProcessOCV";
            UserName = "KImageProcessOCV";
            Identity.Permission = General.Permission.Password;
            Identity.Infor = "Ver1.0.6.202112031355_K1";
            IniLogo("ImageProcess");
        }
        #region 属性

        /// <summary>
        /// 获取或设置仿射变换矩阵
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<double> HomMat2D
        {
            // Reading creates an empty double list under "HomMat2D" when the entry is absent, so
            // the first read returns an empty list rather than null; null comes back only when the
            // stored entry holds some other kind of value.
            get
            {
                IObjectValue inputParam = InputParam.get("HomMat2D");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("HomMat2D", new List<double>());
                }
                if (inputParam.IsDoubleList)
                {
                    return inputParam.DoubleList;
                }
                return null;
            }
            // The list is replaced only when the entry holds a double list; an entry of any other
            // kind silently ignores the assigned value.
            set
            {
                IObjectValue inputParam = InputParam.get("HomMat2D");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("HomMat2D", new List<double>());
                }
                if (inputParam.IsDoubleList == true)
                {
                    inputParam.DoubleList = value;
                }
            }
        }

        /// <summary>
        /// 获取或设置图像处理类型
        /// </summary>
        public string ProcessMode
        {
            // The entry is a string combo box whose choices are the ProcessType names, with
            // KColorToGray selected when the entry is created; a non-combo entry reads as an empty
            // string, which no step in ExecuteStep matches.
            get
            {
                IObjectValue inputParam = InputParam.get("ProcessType");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("ProcessType", ProcessType.KColorToGray.ToString(), Enum.GetNames(typeof(ProcessType)));
                }
                if (inputParam.IsStringCombox == true)
                {
                    return inputParam.StringCombox.Str;
                }
                return "";
            }
            set
            {
                // This setter does not check the string against the ProcessType names; a name that
                // no step tests for leaves ExecuteStep with no operation to run.
                IObjectValue inputParam = InputParam.get("ProcessType");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("ProcessType", ProcessType.KColorToGray.ToString(), Enum.GetNames(typeof(ProcessType)));
                }
                if (inputParam.IsStringCombox == true)
                {
                    inputParam.StringCombox.Str = value;
                }
            }
        }

        /// <summary>
        /// 获取或设置阈值化处理类型
        /// </summary>
        public string ThresholdMode
        {
            // The choices are all OpenCvSharp ThresholdTypes names, with Binary as the default.
            // GetThresholdTypes maps the string back later, so an empty or unknown string also
            // ends up as Binary.
            get
            {
                IObjectValue inputParam = InputParam.get("ThresholdTypes");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("ThresholdTypes", OpenCvSharp.ThresholdTypes.Binary.ToString(), Enum.GetNames(typeof(OpenCvSharp.ThresholdTypes)));
                }
                if (inputParam.IsStringCombox == true)
                {
                    return inputParam.StringCombox.Str;
                }
                return "";
            }
            set
            {
                IObjectValue inputParam = InputParam.get("ThresholdTypes");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("ThresholdTypes", OpenCvSharp.ThresholdTypes.Binary.ToString(), Enum.GetNames(typeof(OpenCvSharp.ThresholdTypes)));
                }
                if (inputParam.IsStringCombox == true)
                {
                    inputParam.StringCombox.Str = value;
                }

            }
        }

        /// <summary>
        /// 获取或设置形态其他算子类型
        /// </summary>
        public string MorphMode
        {
            // The choices are all OpenCvSharp MorphTypes names, with Open as the default;
            // GetMorphTypes maps the string back and falls back to Open for anything it does not
            // recognise.
            get
            {
                IObjectValue inputParam = InputParam.get("MorphTypes");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("MorphTypes", OpenCvSharp.MorphTypes.Open.ToString(), Enum.GetNames(typeof(OpenCvSharp.MorphTypes)));
                }
                if (inputParam.IsStringCombox == true)
                {
                    return inputParam.StringCombox.Str;
                }
                return "";
            }
            set
            {
                IObjectValue inputParam = InputParam.get("MorphTypes");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("MorphTypes", OpenCvSharp.MorphTypes.Open.ToString(), Enum.GetNames(typeof(OpenCvSharp.MorphTypes)));
                }
                if (inputParam.IsStringCombox == true)
                {
                    inputParam.StringCombox.Str = value;
                }
            }
        }

        /// <summary>
        /// 获取或设置算子大小
        /// </summary>
        public int Kernel
        {
            // The getter always yields an odd, positive size, which median and Gaussian blur need.
            // A non-int entry gives 3, a negative value gives 1, and an even value is raised by
            // one: 4 becomes 5, 0 becomes 1 and 7 stays 7.
            get
            {
                IObjectValue inputParam = InputParam.get("Kernel");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("Kernel", 3);
                }
                if (inputParam.IsInt == false)
                {
                    return 3;
                }
                var value = inputParam.Int;
                if (value < 0)
                {
                    return 1;
                }
                if ((value & 1) == 1)
                {
                    return value;
                }
                return value + 1; //返回奇数
            }
            // The raw value is stored even when it is even or negative; only the getter normalises
            // it, so the stored number and the size the filters use can differ by one.
            set
            {
                IObjectValue inputParam = InputParam.get("Kernel");
                if (inputParam == null)
                {
                    inputParam = InputParam.add("Kernel", 3);
                }
                if (inputParam.IsInt == false)
                {
                    return;
                }
                inputParam.Int = value;
            }
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 判定输入图像和仿射变换矩阵的关联关系
        /// </summary>
        /// <param name="RefTool">关联工具</param>
        /// <returns>关联情况1："InHomMat2D"关联"ModelROI"时为true，否则false</returns>
        private bool JudgeInputImageAndHom2dRef(out ITool RefTool)
        {
            // Returns true only when InHomMat2D is linked to another tool's value and ModelImage
            // is not linked. In that case RefTool is the tool that supplies the matrix; in every
            // other case it stays null.
            RefTool = null;
            if (InputParam.DValue["InHomMat2D"].RefObjectValue != null)
            {
                if (InputParam.DValue["ModelImage"].RefObjectValue == null)
                {
                    RefTool = InputParam.DValue["InHomMat2D"].RefObjectValue.Tool;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判定模板图像的关联关系
        /// </summary>
        /// <param name="RefObjectValue">被关联的输出参数IObjectValue</param>
        /// <returns>关联情况:ModelImage有关联为true，否则false</returns>
        private bool JudgeModelImageRef(IObjectValue RefObjectValue)
        {
            // This is a plain null test on the link passed in; User1Button uses it to tell a
            // linked ModelImage from an unlinked one.
            if (RefObjectValue != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 初始化Logo图标
        /// </summary>
        /// <param name="fileName">文件名</param>
        private void IniLogo(string fileName)
        {
            // The monochrome, black and color styles share the KiToolIconBlue set, white uses
            // KiToolIconWhite and dark uses KiToolIconBack; any other style leaves IconImage
            // unchanged.
            if (General.KValue.SystemUIStyle == KI.ProgramEx.General.SystemUIStyle.monochrome)
            {
                IconImage = (System.Drawing.Image)KiToolIconBlue.KToolIconBlue.GetResourceImage(fileName);
            }
            else if (General.KValue.SystemUIStyle == KI.ProgramEx.General.SystemUIStyle.black)
            {
                IconImage = (System.Drawing.Image)KiToolIconBlue.KToolIconBlue.GetResourceImage(fileName);
            }
            else if (General.KValue.SystemUIStyle == KI.ProgramEx.General.SystemUIStyle.white)
            {
                IconImage = (System.Drawing.Image)KiToolIconWhite.KToolIconWhite.GetResourceImage(fileName);
            }
            else if (General.KValue.SystemUIStyle == KI.ProgramEx.General.SystemUIStyle.dark)
            {
                IconImage = (System.Drawing.Image)KiToolIconBack.KToolIconBack.GetResourceImage(fileName);
            }
            else if (General.KValue.SystemUIStyle == KI.ProgramEx.General.SystemUIStyle.color)
            {
                IconImage = (System.Drawing.Image)KiToolIconBlue.KToolIconBlue.GetResourceImage(fileName);
            }
        }

        /// <summary>
        /// 获得阈值化处理类型
        /// </summary>
        /// <param name="thresholdMode">阈值化处理类型字符串</param>
        /// <returns>阈值化处理类型</returns>
        private OpenCvSharp.ThresholdTypes GetThresholdTypes(string thresholdMode)
        {
            // Maps the combo string back to the enum by exact, case-sensitive name; anything else,
            // including the empty string a non-combo entry yields, falls back to Binary.
            switch (thresholdMode)
            {
                case "Binary":
                    return OpenCvSharp.ThresholdTypes.Binary;
                case "BinaryInv":
                    return OpenCvSharp.ThresholdTypes.BinaryInv;
                case "Mask":
                    return OpenCvSharp.ThresholdTypes.Mask;
                // With Otsu or Triangle, OpenCV computes the threshold from the image histogram,
                // so the MinThreshold passed to Cv2.Threshold does not decide the cut for these
                // two modes.
                case "Otsu":
                    return OpenCvSharp.ThresholdTypes.Otsu;
                case "Tozero":
                    return OpenCvSharp.ThresholdTypes.Tozero;
                case "TozeroInv":
                    return OpenCvSharp.ThresholdTypes.TozeroInv;
                case "Triangle":
                    return OpenCvSharp.ThresholdTypes.Triangle;
                case "Trunc":
                    return OpenCvSharp.ThresholdTypes.Trunc;
                default:
                    return OpenCvSharp.ThresholdTypes.Binary;
            }
        }

        /// <summary>
        /// 获得形态学处理类型
        /// </summary>
        /// <param name="morphMode">形态学处理类型字符串</param>
        /// <returns>形态学处理类型</returns>
        private OpenCvSharp.MorphTypes GetMorphTypes(string morphMode)
        {
            // Maps the combo string back by exact name, and any unrecognised or empty string gives
            // Open, which matches the default MorphMode.
            switch (morphMode)
            {
                case "BlackHat":
                    return OpenCvSharp.MorphTypes.BlackHat;
                case "Close":
                    return OpenCvSharp.MorphTypes.Close;
                case "Dilate":
                    return OpenCvSharp.MorphTypes.Dilate;
                case "Erode":
                    return OpenCvSharp.MorphTypes.Erode;
                case "Gradient":
                    return OpenCvSharp.MorphTypes.Gradient;
                case "HitMiss":
                    return OpenCvSharp.MorphTypes.HitMiss;
                case "Open":
                    return OpenCvSharp.MorphTypes.Open;
                case "TopHat":
                    return OpenCvSharp.MorphTypes.TopHat;
                default:
                    return OpenCvSharp.MorphTypes.Open;
            }
        }

        /// <summary>
        /// 执行图像处理
        /// </summary>
        private void ExecuteStep()
        {
            // A null input is only reported in a message box, and OutputImage keeps whatever it
            // held before.
            if (InputImage == null)
            {
                KMessageBox.Show("输入图像为空");
                return;
            }
            // A return of 0 means ProcessMode does not name that operation, so control falls
            // through to the next method, while 1 (done) or -1 (failed) stops the chain. Every
            // method tests its own name first, so at most one operation runs per call.
            if (ExecuteColorToGray(InputImage) != 0) return;
            if (ExecuteThreshold(InputImage) != 0) return;
            if (ExecuteMorphology(InputImage) != 0) return;
            // Each step reads InputImage rather than OutputImage, so the order of these calls
            // decides only which method is reached; no step's result feeds the next.
            if (ExecuteEdgePreservingFilter(InputImage) != 0) return;
            if (ExecuteMedianBlurFilter(InputImage) != 0) return;
            if (ExecuteGaussianBlurFilter(InputImage) != 0) return;
            if (ExecuteBlurFilter(InputImage) != 0) return;
            if (ExecuteContrastEnhancement(InputImage) != 0) return;
            if (ExecuteGamma(InputImage) != 0) return;
        }

        /// <summary>
        /// 执行色彩转换灰度图操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteColorToGray(KImage inputImage)
        {
            // The flag starts at 0 so that a ProcessMode mismatch reports "not run" to
            // ExecuteStep.
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KColorToGray.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                // OutputImage is reallocated as an 8-bit indexed image of the input size before
                // any branch, so every conversion below writes into a buffer of the right size.
                OutputImage.InitImage((int)inputImage.Width, (int)inputImage.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
                IntPtr dstPtr = IntPtr.Zero;
                IntPtr srcPtr = IntPtr.Zero;
                if (inputImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
                {
                    // An input that is already 8-bit has its raw buffer copied into OutputImage as
                    // it is, with no conversion.
                    OutputImage.Copy(inputImage.IntPtrData);
                    SetRunMsg(KTranslator.GetTranslatorWord("图像转换成功。", "Image conversion successful."));
                }
                else if (inputImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                {
                    // The input's 24-bit buffer is described to the HV SDK as 3 channels of 8 bits
                    // with its own stride; HVRGBtoGray then writes the gray result into the HV
                    // form of OutputImage returned by ToHVImage.
                    srcPtr = HVSDK.K_CreateImage(inputImage.Width, inputImage.Height, 8, 3, inputImage.Stride, inputImage.IntPtrData);
                    dstPtr = KMVBase.ToHVImage(OutputImage);
                    HVSDK.HVRGBtoGray(srcPtr, dstPtr, 0);
                    SetRunMsg(KTranslator.GetTranslatorWord("图像转换成功。", "Image conversion successful."));
                }
                else if (InputImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppRgb || InputImage.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
                {
                    Bitmap originalBitmap = (Bitmap)inputImage.Image;
                    // Locking with Format24bppRgb asks GDI+ for a 24-bit view of the 32-bit
                    // bitmap, so the 3-channel header built from Scan0 and Stride matches the
                    // memory. UnlockBits must come after the conversion because Scan0 is valid
                    // only while the bits are locked.
                    System.Drawing.Imaging.BitmapData data = originalBitmap.LockBits(new System.Drawing.Rectangle(0, 0, originalBitmap.Width, originalBitmap.Height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    srcPtr = HVSDK.K_CreateImage(data.Width, data.Height, 8, 3, data.Stride, data.Scan0);
                    dstPtr = KMVBase.ToHVImage(OutputImage);
                    HVSDK.HVRGBtoGray(srcPtr, dstPtr, 0);
                    SetRunMsg(KTranslator.GetTranslatorWord("图像转换成功。", "Image conversion successful."));
                    originalBitmap.UnlockBits(data);
                }
                else
                {
                    // An unsupported format only sets a run message. Control still reaches flag =
                    // 1, so ExecuteStep treats the step as done and OutputImage stays the freshly
                    // initialised image.
                    SetRunMsg(KTranslator.GetTranslatorWord("非法输入图像格式，当前工具不支持：", "Illegally enter image format, current tool does not support:") + InputImage.PixelFormat.ToString() + KTranslator.GetTranslatorWord("格式的转换。仅支持8位灰度图或24位RGB彩色图", "format conversion.Only 8-bit grayscale or 24-bit RGB color images are supported."));
                }
                flag = 1;
            }
            catch
            {
                // Any exception becomes -1 without a message, unlike in ExecuteThreshold.
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 执行二值化操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteThreshold(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KThreshold.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                Mat outMatGray = new Mat();
                //灰度化
                Cv2.CvtColor(mat, outMatGray, ColorConversionCodes.BGR2GRAY);

                if (FullImageEnable)
                {
                    // For the whole image under Binary, pixels above MinThreshold become
                    // MaxThreshold and all others become 0. With MinThreshold 100 and MaxThreshold
                    // 255, a gray value of 120 turns into 255 and a value of 80 turns into 0.
                    Cv2.Threshold(outMatGray, outMatGray, MinThreshold, MaxThreshold, GetThresholdTypes(ThresholdMode));
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    // ROI mode needs at least one ROI in PoseTransRoi, which Execute fills before
                    // ExecuteStep runs; with no ROI the step fails with -1.
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    // Each ROI's bounding rectangle passes through ToValidRect against InputImage
                    // and becomes a window, and only that window is thresholded. CopyTo with the
                    // shape mask writes back only the pixels inside the ROI shape. ROIs run in
                    // order, so where two overlap, the later one reads pixels the earlier one
                    // already changed.
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        // A window under 2 pixels wide or high comes back as null; the next OpenCV
                        // call then throws, and the whole step returns -1.
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        Cv2.Threshold(roiResMat, roiResMat, MinThreshold, MaxThreshold, GetThresholdTypes(ThresholdMode));
                        // posMat is a view into outMatGray, so this masked copy changes the full
                        // gray image directly.
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    // OutputImage gets the full gray image, in which the ROI pixels are
                    // thresholded and all other pixels are only converted to gray.
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }

                // The working Mats are released only after their content has been turned into
                // OutputImage's Bitmap.
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch (Exception ex)
            {
                // Unlike the other steps, this one shows the full exception text before returning
                // -1.
                KMessageBox.Show(ex.ToString());
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 执行形态学操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteMorphology(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KMorphology.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                Mat outMatGray = new Mat();
                Cv2.CvtColor(mat, outMatGray, ColorConversionCodes.BGR2GRAY);
                // The image is thresholded first with MinThreshold, MaxThreshold and
                // ThresholdMode, so the morphology always works on the thresholded image, never on
                // the raw gray.
                if (FullImageEnable)
                {
                    Cv2.Threshold(outMatGray, outMatGray, MinThreshold, MaxThreshold, GetThresholdTypes(ThresholdMode));
                    //enElementShape:指定结构元素的形状。
                    //szKernelSize:指定结构元素(内核)的大小。
                    //anchor:锚点位置（中心位置）
                    //形态学运算算子参数（膨胀就是0次，开为1时表示：先腐蚀后膨胀）
                    var element = Cv2.GetStructuringElement(MorphShapes.Rect, new OpenCvSharp.Size(Kernel, Kernel), new OpenCvSharp.Point(-1, -1));
                    // Open, the default, is an erosion followed by a dilation with the Kernel by
                    // Kernel rectangle. With Kernel 3, bright specks that a 3 by 3 square cannot
                    // fit inside vanish, while larger shapes keep their outline.
                    Cv2.MorphologyEx(outMatGray, outMatGray, GetMorphTypes(MorphMode), element);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        // The window is thresholded with the same settings as the whole-image
                        // branch before the morphology runs on it.
                        Cv2.Threshold(roiResMat, roiResMat, MinThreshold, MaxThreshold, GetThresholdTypes(ThresholdMode));
                        //enElementShape:指定结构元素的形状。
                        //szKernelSize:指定结构元素(内核)的大小。
                        //anchor:锚点位置（中心位置）
                        //形态学运算算子参数（膨胀就是0次，开为1时表示：先腐蚀后膨胀）
                        var element = Cv2.GetStructuringElement(MorphShapes.Rect, new OpenCvSharp.Size(Kernel, Kernel), new OpenCvSharp.Point(-1, -1));
                        // The window is a detached Mat, so erosion and dilation at its edges use
                        // OpenCV's border handling instead of the neighbouring image pixels; the
                        // mask then limits the write-back to the ROI shape.
                        Cv2.MorphologyEx(roiResMat, roiResMat, GetMorphTypes(MorphMode), element);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch
            {
                // Exceptions become -1 without any message.
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 边缘保留过滤操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteEdgePreservingFilter(KImage inputImage)
        {
            int flag = 0;
            try
            {
                // This step returns 0 unless ProcessMode is KEdgePreservingFilter, like every step
                // in the chain.
                if (ProcessMode != ProcessType.KEdgePreservingFilter.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                // All the work, including the choice between whole image and ROIs, is done inside
                // ImagePB.EdgePreservingFilter, which receives OutputImage to write into along
                // with SigmaS, SigmaR, Iteration and PoseTransRoi. This method only checks the
                // input and turns exceptions into -1.
                KAlgorithm.ImagePB.EdgePreservingFilter(inputImage, SigmaS, SigmaR, Iteration, OutputImage, PoseTransRoi, FullImageEnable, false);
                flag = 1;
            }
            catch
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 中值模糊操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteMedianBlurFilter(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KMedianBlur.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                Mat outMatGray = new Mat();
                Cv2.CvtColor(mat, outMatGray, ColorConversionCodes.BGR2GRAY);
                if (FullImageEnable)
                {
                    // MedianBlur uses a Kernel by Kernel square whose size the getter keeps odd;
                    // with Kernel 5, each pixel becomes the median of 25 values.
                    Cv2.MedianBlur(outMatGray, outMatGray, Kernel);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        // Each ROI is median-filtered in its own window, and the masked copy on
                        // the next line writes only the shape's pixels back into the gray image.
                        Cv2.MedianBlur(roiResMat, roiResMat, Kernel);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 高斯模糊操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteGaussianBlurFilter(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KGaussianBlur.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                Mat outMatGray = new Mat();
                Cv2.CvtColor(mat, outMatGray, ColorConversionCodes.BGR2GRAY);
                if (FullImageEnable)
                {
                    // SigmaS is the sigma along X and SigmaR the sigma along Y. Reflect101 mirrors
                    // the border without repeating the edge pixel, so for a row 1 2 3 the value to
                    // the left of 1 is taken as 2.
                    Cv2.GaussianBlur(outMatGray, outMatGray, new OpenCvSharp.Size(Kernel, Kernel), SigmaS, SigmaR, BorderTypes.Reflect101);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        // This uses the same kernel, sigmas and border as the whole-image call,
                        // but the reflection happens at the window edge because the window is a
                        // detached Mat.
                        Cv2.GaussianBlur(roiResMat, roiResMat, new OpenCvSharp.Size(Kernel, Kernel), SigmaS, SigmaR, BorderTypes.Reflect101);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 双边滤波操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteBilateralFilter(KImage inputImage)
        {
            int flag = 0;
            try
            {
                // Unlike the other steps, this one does not test ProcessMode, so it runs every
                // time it is called.
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                // BilateralFilter不支持in-place操作（in-place操作即src和dst相同）
                Mat outMatGray = mat.CvtColor(ColorConversionCodes.BGRA2BGR);
                if (FullImageEnable)
                {
                    // Kernel is the neighbourhood diameter, SigmaS the colour sigma and SigmaR the
                    // space sigma, in the order Cv2.BilateralFilter takes them; the image stays
                    // three-channel colour rather than gray.
                    Cv2.BilateralFilter(outMatGray, outMatGray, Kernel, SigmaS, SigmaR, BorderTypes.Reflect101);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        // In the ROI branch, GetLocalMatAndMask converts the colour window to gray
                        // before this filter runs, so the ROI filtering works on a single channel.
                        Cv2.BilateralFilter(roiResMat, roiResMat, Kernel, SigmaS, SigmaR, BorderTypes.Reflect101);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch (Exception)
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 模糊滤波操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteBlurFilter(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KBlurFilter.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                Mat outMatGray = new Mat();
                Cv2.CvtColor(mat, outMatGray, ColorConversionCodes.BGR2GRAY);
                if (FullImageEnable)
                {
                    // This is a box filter: with Kernel 3, each output pixel is the mean of its 3
                    // by 3 neighbourhood, so nine values summing to 900 give 100. A null anchor
                    // places the kernel at its centre.
                    Cv2.Blur(outMatGray, outMatGray, new OpenCvSharp.Size(Kernel, Kernel), null, BorderTypes.Reflect101);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        Cv2.Blur(roiResMat, roiResMat, new OpenCvSharp.Size(Kernel, Kernel), null, BorderTypes.Reflect101);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 对比度操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteContrastEnhancement(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KContrastEnhancement.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                // Contrast works on a clone of the colour Mat. The whole-image output keeps the
                // input's channel count; the ROI branch works on gray like the other steps.
                Mat outMatGray = mat.Clone();
                // SigmaS and SigmaR are reused as gain and offset, so every value becomes alpha
                // times the pixel plus beta, saturated to the 0 to 255 range.
                double alpha = SigmaS;
                double beta = SigmaR;
                if (FullImageEnable)
                {
                    outMatGray = FunctionContrastEnhancement(outMatGray, alpha, beta);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    Cv2.CvtColor(outMatGray, outMatGray, ColorConversionCodes.BGR2GRAY);
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        // FunctionContrastEnhancement returns a new Mat, so the masked copy-back
                        // writes that result rather than the window returned by the previous line.
                        roiResMat = FunctionContrastEnhancement(roiResMat, alpha, beta);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 伽玛操作
        /// </summary>
        /// <param name="inputImage">输入图像</param>
        /// <returns>1正常执行，-1异常，0未执行</returns>
        private int ExecuteGamma(KImage inputImage)
        {
            int flag = 0;
            try
            {
                if (ProcessMode != ProcessType.KGamma.ToString()) return flag;
                if (inputImage == null || inputImage.Image == null || (inputImage.Image.Width <= 0) || (inputImage.Image.Height <= 0))
                {
                    return -1;
                }
                Bitmap bitmap = new Bitmap(inputImage.Image);
                Mat mat = BitmapConverter.ToMat(bitmap);
                bitmap.Dispose();
                Mat outMatGray = new Mat();
                Cv2.CvtColor(mat, outMatGray, ColorConversionCodes.BGR2GRAY);
                // SigmaS is reused as the gamma exponent for the lookup table.
                double g = SigmaS;
                if (FullImageEnable)
                {
                    // The whole-image branch passes the colour mat, not outMatGray, so the output
                    // keeps the input's channels with the same table applied to each one; the gray
                    // conversion above serves only the ROI branch.
                    outMatGray = FunctionGamma(mat, g);
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                }
                else
                {
                    if (PoseTransRoi.ROICount < 1) return -1;
                    IROI iRoi = null;
                    RectangleF roiBounding = new RectangleF();
                    RectangleF roiRect = new RectangleF();
                    Mat roiResMat = new Mat();
                    Mat posMat = new Mat();
                    Mat maskMat = new Mat();
                    for (int index = 0; index < PoseTransRoi.ROICount; index++)
                    {
                        iRoi = PoseTransRoi.GetROI(index);
                        roiBounding = iRoi.BoundingRectangleF;
                        roiRect = KMVBase.ToValidRect(InputImage, roiBounding);
                        roiResMat = GetLocalMatAndMask(outMatGray, iRoi, roiRect, ref posMat, ref maskMat);
                        // Each ROI window gets the gamma table, and the mask copy writes the
                        // result back inside the shape only.
                        roiResMat = FunctionGamma(roiResMat, g);
                        roiResMat.CopyTo(posMat, maskMat);//将mask部分复制到res中
                    }
                    OutputImage.Image = BitmapConverter.ToBitmap(outMatGray);
                    if (!roiResMat.IsDisposed)
                    {
                        roiResMat.Dispose();
                    }
                    if (!posMat.IsDisposed)
                    {
                        posMat.Dispose();
                    }
                    if (!maskMat.IsDisposed)
                    {
                        maskMat.Dispose();
                    }
                }
                if (!mat.IsDisposed)
                {
                    mat.Dispose();
                }
                if (!outMatGray.IsDisposed)
                {
                    outMatGray.Dispose();
                }
                flag = 1;
            }
            catch
            {
                flag = -1;
            }
            return flag;
        }

        /// <summary>
        /// 将C++(unsigned char)转化为C#(byte)
        /// </summary>
        /// <param name="value">value</param>
        /// <returns></returns>
        private byte KSaturateCast(float value)
        {
            // For the 0 to 255 values that FunctionGamma passes in, the cast simply drops the
            // fraction, so 127.75 becomes 127.
            byte result = (byte)value;
            if (result < 0)
                result = 0;
            else if (result > 255)
                result = 255;
            return result;
        }

        /// <summary>
        /// 灰度直方图操作，对比度增强
        /// </summary>
        /// <param name="inputMat">inputMat</param>
        /// <param name="alpha">alpha</param>
        /// <param name="beta">beta</param>
        /// <returns></returns>
        private Mat FunctionContrastEnhancement(Mat inputMat, double alpha, double beta)
        {
            // ConvertTo keeps the input type and saturates the result. With alpha 1.5 and beta 10,
            // a value of 100 becomes 160, and a value of 200 becomes 310, which is clipped to 255.
            Mat ret = new Mat(inputMat.Size(), inputMat.Type());
            inputMat.ConvertTo(ret, inputMat.Type(), alpha, beta);
            return ret;
        }

        /// <summary>
        /// 伽玛操作
        /// </summary>
        /// <param name="inputMat">inputMat</param>
        /// <param name="gamma">gamma</param>
        /// <returns></returns>
        private unsafe Mat FunctionGamma(Mat inputMat, double gamma)
        {
            // The 256-entry lookup table is built once and applied with LUT, so each pixel costs
            // one table read instead of a power. Entry i is (i/255)^gamma times 255: gamma 2 maps
            // 128 to about 64, and gamma 0.5 maps 64 to 127.
            Mat ret = new Mat(inputMat.Size(), inputMat.Type());
            Mat lutMat = new Mat(1, 256, MatType.CV_8U);
            // The table Mat is freshly allocated as one continuous row of 256 bytes, so writing
            // through the raw Data pointer fills it completely.
            byte* lutMat_ptr = (byte*)lutMat.Data;
            for (int i = 0; i < 256; ++i)
                lutMat_ptr[i] = KSaturateCast((float)((Math.Pow((i / 255.0), gamma) * 255.0)));
            Cv2.LUT(inputMat, lutMat, ret);
            return ret;
        }

        /// <summary>
        /// 伽马变换
        /// </summary>
        /// <param name="matInput">输入图像</param>
        /// <param name="matOutput">输出图像</param>
        /// <param name="gamma">gamma</param>
        /// <param name="fC"></param>
        private unsafe void GammaTransformation(Mat matInput, Mat matOutput, double gamma, float fC)
        {
            // The table is scaled by fC and capped at 1 before it is scaled to bytes. With gamma 1
            // and fC 2, input 200 gives 200/255 times 2, about 1.57, which is capped at 1 and
            // becomes 255.
            matOutput = Mat.Zeros(matInput.Rows, matInput.Cols, matInput.Type());
            double gammaNormalize = 1 / 255.0;
            byte[] gammaMap = new byte[256];
            for (int i = 0; i < gammaMap.Length; i++)
            {
                double gammaPow = Math.Pow(i * gammaNormalize, gamma) * fC;
                gammaPow = gammaPow > 1 ? 1 : gammaPow;
                gammaMap[i] = (byte)(gammaPow * 255);
            }
            byte* matInput_ptr = (byte*)matInput.Data;
            byte* matOutput_ptr = (byte*)matOutput.Data;

            // Rows are walked with Step() as the byte stride, so row padding is skipped. The inner
            // loop covers Cols bytes per row, one byte per pixel, which matches a single-channel
            // 8-bit Mat.
            for (int i = 0; i < matInput.Rows; i++)
            {
                byte* MI_U8_ptr = (byte*)((long)matInput_ptr + i * matInput.Step());
                byte* MO_U8_ptr = (byte*)((long)matOutput_ptr + i * matOutput.Step());
                for (int j = 0; j < matInput.Cols; j++)
                {
                    MO_U8_ptr[j] = gammaMap[MI_U8_ptr[j]];
                }
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// Decodes a bitmap from the stream, shifts each channel by its own offset plus brightVal,
        /// stretches contrast around mid-gray, applies GDI+ gamma and returns an Image decoded from
        /// a JPEG re-encoding. Channel offsets outside ±255 make it return null, while contrast,
        /// brightness and gamma are clamped instead. The caller's stream is only read, because ms
        /// is reassigned locally.
        /// </summary>
        public static unsafe System.Drawing.Image ImageProcess(MemoryStream ms, int rVal, int gVal, int bVal, int brightVal, int contrastVal, float gammaVal)
        {
            if (ms == null)
            {
                return null;
            }
            //创建位图，将内存二进制写入位图
            Bitmap bit = new Bitmap(ms);
            //源图像高度和宽度
            int height = bit.Height, width = bit.Width;
            // new Bitmap(ms) sits before this try, so an undecodable stream throws to the caller
            // instead of producing null.
            try
            {
                //所调节参数有一个不在其有效区域内则返回null
                if (!(rVal <= 255 && rVal >= -255 && gVal <= 255 && gVal >= -255 && bVal <= 255 && bVal >= -255))
                {
                    return null;
                }
                //对比度调节区域在（-100 ~ 100）
                contrastVal = contrastVal < -100 ? -100 : contrastVal;
                contrastVal = contrastVal > 100 ? 100 : contrastVal;
                //亮度调节区域在（-255 ~ 255）
                brightVal = brightVal < -255 ? -255 : brightVal;
                brightVal = brightVal > 255 ? 255 : brightVal;
                //对比度调节系数
                double paramCont = (100 + contrastVal) * 1.0 / 100;
                paramCont *= paramCont;
                //伽马调节区域在（0.1 ~ 1.9）
                gammaVal = gammaVal < 0.1f ? 0.1f : gammaVal;
                gammaVal = gammaVal > 1.9f ? 1.9f : gammaVal;
                //将Bitmap锁定到系统内存中,获得BitmapData
                System.Drawing.Imaging.BitmapData data = bit.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                int offset = 0;
                //指向数据首地址的指针
                byte* ptr = (byte*)data.Scan0.ToPointer();
                //这里是进行位图对齐的，不用处理的话有可能图像会看到花屏
                offset = data.Stride - width * 3;
                int b, g, r;
                //遍历每一个像素
                for (int i = 0; i < height; i++)
                {
                    for (int j = 0; j < width; j++)
                    {
                        //加上原图的rgb以及亮度，对应于（B = B + B2 + L）
                        b = *ptr + bVal + brightVal;
                        //计算新像素在对比度调节系数下的值
                        b = Convert.ToInt32((((b / 255.0) - 0.5) * paramCont + 0.5) * 255);
                        //用0和255限制一下像素的取值
                        if (b > 255) b = 255;
                        else if (b < 0) b = 0;
                        //同上（G = G + G2 + L）
                        g = *(ptr + 1) + gVal + brightVal;
                        g = Convert.ToInt32((((g / 255.0) - 0.5) * paramCont + 0.5) * 255);
                        if (g > 255) g = 255;
                        else if (g < 0) g = 0;
                        //同上（R = R + R2 + L）
                        r = *(ptr + 2) + rVal + brightVal;
                        r = Convert.ToInt32((((r / 255.0) - 0.5) * paramCont + 0.5) * 255);
                        if (r > 255) r = 255;
                        else if (r < 0) r = 0;
                        //对应于B = B
                        *ptr = (byte)b;
                        //对应于G = G
                        *(ptr + 1) = (byte)g;
                        //对应于R = R
                        *(ptr + 2) = (byte)r;
                        ptr += 3;
                    }
                    // This skips the stride padding at the end of each row, so the next row starts
                    // at the right byte.
                    ptr += offset;
                }
                //解锁位图
                bit.UnlockBits(data);
                // Gamma 1 would change nothing, so the redraw is skipped; for any other value, the
                // bitmap is drawn onto itself through ImageAttributes.SetGamma.
                if (gammaVal != 1)
                {
                    //创建画布，开始绘图
                    Graphics graphics = Graphics.FromImage(bit);
                    //创建图像属性对象，此对象用于调色板、伽马值及颜色调整的信息
                    System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
                    //将伽玛调节值设置到图像属性里
                    imageAttributes.SetGamma(gammaVal, ColorAdjustType.Bitmap);
                    //此处利用图形图像类进行按设置的图像信息绘制图像
                    graphics.DrawImage(bit, new Rectangle(0, 0, bit.Width, bit.Height), 0, 0, bit.Width, bit.Height, GraphicsUnit.Pixel, imageAttributes);
                    graphics.Dispose();
                }
                //创建内存流，返回包含调节图像数据的内存流
                ms = new MemoryStream();
                bit.Save(ms, ImageFormat.Jpeg);
                return System.Drawing.Image.FromStream(ms);
            }
            catch
            {
                // Any failure during the adjustment returns null instead of throwing.
                return null;
            }
            finally
            {
                // Once created, bit is disposed on every path, including the null return for
                // out-of-range channel offsets.
                bit.Dispose();
            }
        }

        /// <summary>
        /// 将区域部分转换成mask
        /// </summary>
        /// <param name="inputMat">输入图像</param>
        /// <param name="iroi">ROI信息</param>
        /// <param name="validRectf">矩阵信息</param>
        /// <param name="pos">位置信息（图像处理）</param>
        /// <param name="mask">掩膜</param>
        /// <returns></returns>
        private Mat GetLocalMatAndMask(Mat inputMat, IROI iroi, RectangleF validRectf, ref Mat pos, ref Mat mask)
        {
            try
            {
                // The float rectangle is truncated to whole pixels, so (50.7, 30.2, 20.9, 10.5)
                // becomes a window at column 50 and row 30 that is 20 wide and 10 high. Windows
                // under 2 pixels in either direction return null.
                int width = (int)validRectf.Width;
                int height = (int)validRectf.Height;
                int offsetX = (int)validRectf.X;
                int offsetY = (int)validRectf.Y;
                if (width < 2) return null;
                if (height < 2) return null;
                // The indexer takes row start, row end, column start and column end, so the Y
                // bounds come first.
                Mat posMat = inputMat[offsetY, offsetY + height, offsetX, offsetX + width];
                // Converting a three-channel window gives posMat a new single-channel Mat; the
                // full image passed in keeps its own channels.
                if (posMat.Channels() != 1)//将颜色图像（BGR）转化为灰度图像（Gray）
                {
                    Cv2.CvtColor(posMat, posMat, ColorConversionCodes.BGR2GRAY);
                }
                // The mask has the size of the window and starts all 0. SetMaskROIs then paints
                // the ROI shape with 255, using the window corner as the offset so that image
                // coordinates become window coordinates.
                mask = Mat.Zeros(posMat.Size(), MatType.CV_8UC1);
                SetMaskROIs(mask, iroi, offsetX, offsetY, 255, 0);
                // posMat is ANDed with mask + ~mask, which is all 255 in every pixel, so the AND
                // leaves the values alone but makes posMat a new Mat that does not share memory
                // with inputMat. The filter can then write into it without touching the full image
                // before the masked copy-back.
                posMat = posMat & (Mat)(mask + ~mask);
                // pos is a second view of the same window, and it does share memory with inputMat.
                // The caller's CopyTo(pos, mask) writes the processed ROI pixels straight into the
                // full-image Mat.
                pos = inputMat[offsetY, offsetY + height, offsetX, offsetX + width];
                return posMat;
            }
            catch
            {
                // Any failure returns null and leaves pos and mask holding whatever they held
                // before.
                return null;
            }
        }

        /// <summary>
        /// 转换slpRoi到图像点列表
        /// </summary>
        /// <param name="iRoi">需要计算的ROI</param>
        /// <param name="offsetX">X偏移</param>
        /// <param name="offsetY">Y偏移</param>
        /// <returns></returns>
        public List<OpenCvSharp.Point> ToCvPointList(IROI iRoi, float offsetX = 0, float offsetY = 0)
        {
            // Polygons and contours use their own vertices, and every other shape uses the point
            // array from ToPointFArray. Each point is shifted by the offset and truncated toward
            // zero, so (55.8, 32.4) with offset (50, 30) gives (5, 2). A null ROI or a null point
            // array yields an empty list.
            List<OpenCvSharp.Point> pointList = new List<OpenCvSharp.Point>();
            if (iRoi == null) return pointList;
            if (iRoi.IsPolygon || iRoi.IsContour)//多边形ROI
            {
                for (int ptIndex = 0; ptIndex < iRoi.PointCount; ptIndex++)
                {
                    OpenCvSharp.Point pt = new OpenCvSharp.Point();
                    PointF roiPoint = iRoi.GetPointF(ptIndex);
                    pt.X = (int)(roiPoint.X - offsetX);
                    pt.Y = (int)(roiPoint.Y - offsetY);
                    pointList.Add(pt);
                }
            }
            else//ROI外接多边形
            {
                PointF[] roiPoints = iRoi.ToPointFArray();
                if (roiPoints == null) return pointList;
                for (int ptIndex = 0; ptIndex < roiPoints.Length; ptIndex++)
                {
                    OpenCvSharp.Point pt = new OpenCvSharp.Point();
                    pt.X = (int)(roiPoints[ptIndex].X - offsetX);
                    pt.Y = (int)(roiPoints[ptIndex].Y - offsetY);
                    pointList.Add(pt);
                }
            }
            return pointList;
        }

        /// <summary>
        /// 将ROIs对应的图像区域以前景灰度填充，背景部分为背景灰度
        /// </summary>
        /// <param name="img">输入图像</param>
        /// <param name="rois">ROI信息</param>
        /// <param name="offsetX">X偏移</param>
        /// <param name="offsetY">Y偏移</param>
        /// <param name="foreGray">前景灰度</param>
        /// <param name="backGray">背景灰度</param>
        /// <returns></returns>
        public Mat SetMaskROIs(Mat img, IROI rois, float offsetX = 0, float offsetY = 0, int foreGray = 0, int backGray = 255)
        {
            // A KROIs group is drawn by recursing into each member, so nested groups are handled
            // too. KROIRect, KROICircle, KROIRectAR, KROIPolygon and KROIRing go to SetMaskMat,
            // and any other type leaves img untouched. Drawing happens in place, so the Mat
            // returned is img itself.
            if (img == null) return img;
            if (rois == null) return img;
            if (rois.ROIType == KROIType.KROIs)//rois为组合形状
            {
                for (int index = 0; index < rois.ROICount; index++)//遍历组合形状获取每个基本形状进行mask操作
                {
                    if (index >= rois.ROICount) continue;
                    IROI iRoi = rois.GetROI(index);
                    if (iRoi == null) continue;
                    SetMaskROIs(img, iRoi, offsetX, offsetY, foreGray, backGray);
                }
            }
            else if (rois.ROIType == KROIType.KROIRect ||
                rois.ROIType == KROIType.KROICircle ||
                rois.ROIType == KROIType.KROIRectAR)
            {
                img = SetMaskMat(img, rois, offsetX, offsetY, foreGray, backGray);
            }
            else if (rois.ROIType == KROIType.KROIPolygon)
            {
                img = SetMaskMat(img, rois, offsetX, offsetY, foreGray, backGray);
            }
            else if (rois.ROIType == KROIType.KROIRing)
            {
                img = SetMaskMat(img, rois, offsetX, offsetY, foreGray, backGray);
            }
            return img;
        }

        /// <summary>
        /// 将ROI对应的图像区域以前景灰度填充，背景部分为背景灰度
        /// </summary>
        /// <param name="img">输入图像</param>
        /// <param name="roi">ROI信息</param>
        /// <param name="offsetX">X偏移</param>
        /// <param name="offsetY">Y偏移</param>
        /// <param name="foreGray">前景灰度</param>
        /// <param name="backGray">背景灰度</param>
        /// <returns></returns>
        public Mat SetMaskMat(Mat img, IROI roi, float offsetX = 0, float offsetY = 0, int foreGray = 0, int backGray = 255)
        {
            // Only the shape's pixels are set to foreGray, and backGray is used only to cut the
            // inner disc of a ring, so the rest of img keeps its values. Shapes with a
            // non-positive size, and polygons with fewer than 3 points, leave img unchanged.
            if (img == null) return img;
            if (roi == null) return img;

            if (roi.ROIType == KROIType.KROIRect || roi.ROIType == KROIType.KROIPolygon)
            {
                if (roi.Width <= 0) return img;
                if (roi.Height <= 0) return img;
                PointF[] points = roi.ToPointFArray();
                if (points == null) return img;
                int count = points.Length;
                if (count < 3) return img;
                // FillPoly fills concave outlines too. Points are shifted by the window offset so
                // they are local to the mask.
                Cv2.FillPoly(img, new[] { ToCvPointList(roi, offsetX, offsetY) }, new Scalar(foreGray));
            }
            else if (roi.ROIType == KROIType.KROICircle)
            {
                if (roi.Radius <= 0) return img;
                OpenCvSharp.Point center = new OpenCvSharp.Point();
                center.X = (int)(roi.Center.X - offsetX);
                center.Y = (int)(roi.Center.Y - offsetY);
                // The radius is truncated, so a radius of 10.9 draws a filled disc of radius 10
                // around the shifted centre.
                Cv2.Circle(img, center, (int)roi.Radius, new Scalar(foreGray), Cv2.FILLED);
            }
            else if (roi.ROIType == KROIType.KROIRectAR)
            {
                if (roi.Width <= 0) return img;
                if (roi.Height <= 0) return img;
                OpenCvSharp.Point center = new OpenCvSharp.Point();
                center.X = (int)(roi.Center.X - offsetX);
                center.Y = (int)(roi.Center.Y - offsetY);
                // The ROI angle is converted with KImageAngleToHv and then negated before it is
                // used as the ellipse rotation.
                float angle = (float)(-KMVBase.KImageAngleToHv(roi.Angle));
                // The ellipse is filled with half of Width and half of Height as its semi-axes, so
                // a KROIRectAR is masked as the ellipse inside its box, not as the box itself.
                Cv2.Ellipse(img,
                    center,
                    new OpenCvSharp.Size(((float)roi.Width / 2), ((float)roi.Height / 2)),
                    angle,
                    0,
                    360.0,
                    new Scalar(foreGray),
                    thickness: Cv2.FILLED);
            }
            else if (roi.ROIType == KROIType.KROIRing)
            {
                if (roi.Radius <= 0) return img;
                OpenCvSharp.Point center = new OpenCvSharp.Point();
                center.X = (int)(roi.Center.X - offsetX);
                center.Y = (int)(roi.Center.Y - offsetY);
                //椭圆的参数和圆环一致，但椭圆原点沿x轴为0-90度，90-180度
                //KRingROI沿x轴为0-90，270-360
                double startAngle = 0;
                // The sector runs between totalAngle and startAngle, which is the converted angle
                // minus the absolute MidAngle. The outer radius is filled with foreGray first and
                // the inner radius with backGray second, so the inner part is cut back out; in the
                // reverse order the hole would stay filled.
                double totalAngle = -(KMVBase.KImageAngleToHv(roi.Angle));
                startAngle = totalAngle - Math.Abs((double)roi.MidAngle);
                // When startAngle passes 360, the sector is split: 0 to startAngle minus 360 is
                // drawn here, and the main call then runs from totalAngle to 360. For example, an
                // end of 380 draws 0 to 20 first.
                if (startAngle > 360)
                {
                    startAngle -= 360;
                    Cv2.Ellipse(img, center, new OpenCvSharp.Size(roi.Radius, roi.Radius), 0, 0, startAngle, new Scalar(foreGray), Cv2.FILLED);
                    Cv2.Ellipse(img, center, new OpenCvSharp.Size(roi.InnerRadius, roi.InnerRadius), 0, 0, startAngle, new Scalar(backGray), Cv2.FILLED);
                    startAngle = 360;
                }
                Cv2.Ellipse(img, center, new OpenCvSharp.Size(roi.Radius, roi.Radius), 0, totalAngle, startAngle, new Scalar(foreGray), Cv2.FILLED);
                Cv2.Ellipse(img, center, new OpenCvSharp.Size(roi.InnerRadius, roi.InnerRadius), 0, totalAngle, startAngle, new Scalar(backGray), Cv2.FILLED);
            }
            return img;
        }

        #endregion

        #region 重写基类方法

        /// <summary>
        /// 初始化输入参数
        /// </summary>
        public override void InitInputParam()
        {
            // Base initialisation runs first. Defaults are then written through the property
            // setters, which also create the combo and int entries when they are missing:
            // KColorToGray, Binary, Open and Kernel 3. The inherited SearchROIEnable entry is
            // removed if it exists.
            base.InitInputParam();
            ProcessMode = ProcessType.KColorToGray.ToString();              //执行工具默认为色彩转换
            ThresholdMode = OpenCvSharp.ThresholdTypes.Binary.ToString();   //阈值化类型为Binary二进制
            MorphMode = OpenCvSharp.MorphTypes.Open.ToString();             //形态学为开
            Kernel = 3;                                                     //算子大小
            IObjectValue inputParam = InputParam.get("SearchROIEnable");
            if (inputParam != null)
            {
                InputParam.remove("SearchROIEnable");
            }
        }

        /// <summary>
        /// 初始化自定义按钮
        /// </summary>
        public override void InitUserButton()
        {
            base.InitUserButton();
            // The second user button is labelled Hist and made visible; User2Button opens the
            // histogram window for it.
            User2ButtonName = "Hist";
            User2ButtonVisible = true;
        }

        /// <summary>
        /// 用户自定义按钮1执行
        /// </summary>
        public override void User1Button()
        {
            try
            {
                // Prepares ModelImage and ModelROI for editing in one of three cases. If only
                // InHomMat2D is linked, ModelImage is linked to the supplying tool's ModelImage.
                // If ModelImage is linked but empty, it is relinked, with InputImage as a
                // fallback. If nothing is linked, InputImage is cloned as the model.
                ITool RefTool;
                #region 执行额外操作
                //如果是建模时需要的额外操作
                if (JudgeInputImageAndHom2dRef(out RefTool))//如果是只关联仿射变换矩阵
                {
                    // The entry returned by get("ModelImage") on the tool that supplies the matrix
                    // becomes the source of this tool's ModelImage link.
                    InputParam.DValue["ModelImage"].RefObjectValue = RefTool.InputParam.get("ModelImage");
                }
                else if (JudgeModelImageRef(InputParam.DValue["ModelImage"].RefObjectValue))//已经被关联了（输入参数1->输出参数1）
                {
                    if (InputParam.DValue["ModelImage"].KImage.Image == null)//如果是被关联了
                    {
                        RefTool = InputParam.DValue["ModelImage"].RefObjectValue.Tool;
                        // ModelImage is rebound to the referenced tool's own ModelImage input
                        // value. If that tool has no model image either, InputImage is copied into
                        // this tool's ModelImage KImage.
                        InputParam.DValue["ModelImage"].RefObjectValue = RefTool.InputParam.DValue["ModelImage"].ObjectValue;
                        if (RefTool.InputParam.DValue["ModelImage"].Image == null)
                            InputParam.DValue["InputImage"].KImage.CopyTo(InputParam.DValue["ModelImage"].KImage, true);
                    }
                }
                else//未关联，将InputImage直接拷贝到ModelImage作为模板
                {
                    // With no link, the model becomes a clone of the current input image, so later
                    // changes to the input do not alter it.
                    if (InputImage != null)
                        if (InputImage.Image != null)
                            ModelImage.Image = (System.Drawing.Image)InputImage.Image.Clone();
                }
                SelectImageSource(1);
                IROI iRoi = null;
                // An empty ModelROI gets one new contour ROI so that there is always something to
                // edit, and every ROI is then made editable.
                if (ModelROI.ROICount < 1)
                {
                    iRoi = ROIFactory.CreateContour();
                    iRoi.IsROIEditEnable = true;
                    ModelROI.AddNewROI(iRoi);
                }
                for (int i = 0; i < ModelROI.ROICount; i++)
                {
                    iRoi = ModelROI.GetROI(i);
                    iRoi.IsROIEditEnable = true;
                }
                #endregion
            }
            catch (Exception ex)
            {
                KMessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// 用户自定义按钮2执行
        /// </summary>
        public override void User2Button()
        {
            try
            {
                // Opens a histogram window on InputImage whose two guide lines edit MinThreshold
                // and MaxThreshold. _parameterForm is null until ShowParameter has run, and any
                // error is swallowed.
                HistChartForm histChartForm = new HistChartForm(this, _parameterForm, "InputImage", "MinThreshold", "MaxThreshold", HistChartForm.GuidLineType.DoubleLine, false);
                histChartForm.Show();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 执行指令
        /// </summary>
        public override void Execute()
        {
            // Times the whole run, including ROI preparation and the selected operation, and
            // stores the result in ElapsedTime in milliseconds.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            #region 执行额外操作
            // When ToPoseTransRoi reports nothing, ModelROI is added as it is, so the ROI branches
            // of the steps still have shapes to work on.
            if (!ToPoseTransRoi())//为空
            {
                PoseTransRoi.AddROI(ModelROI);
            }
            KROIs transROI = new KROIs();
            // MaskROI is transformed by InHomMat2D into transROI, and a null or empty result falls
            // back to an untransformed copy of MaskROI.
            KAlgorithm.Geometry.GetTransformROI(InHomMat2D, MaskROI, ref transROI);
            if (transROI == null || transROI.ROICount < 1)
            {
                transROI = new KROIs();
                transROI.AddROI(MaskROI);
            }
            #endregion
            ExecuteStep();
            //传递校正对象和标定对象到输出图像
            if (InputImage != null)
            {
                // The calibration object and its current index are copied from the input image
                // onto the output image.
                OutputImage.Calibration = InputImage.Calibration;
                OutputImage.CurrentCalibDataIndex = InputImage.CurrentCalibDataIndex;
            }
            OutputImage.ObjectT = null;
            SelectImageSource(2);
            stopwatch.Stop();
            ElapsedTime = stopwatch.Elapsed.TotalMilliseconds;
        }

        /// <summary>
        /// 显示参数设置窗体
        /// </summary>
        public override void ShowParameter()
        {
            // A new form is created on each call and kept in _parameterForm, which User2Button
            // passes to the histogram window. The tab added here is labelled 基础参数, and when the
            // form ends up with two or more tabs the second one is selected.
            _parameterForm = new KParameterForm();
            _parameterForm.SelectedObject = this;
            _parameterForm.TopMost = true;
            _parameterForm.TitleText = UserName;
            _parameterForm.Size = new System.Drawing.Size(502, 650);
            _parameterForm.SetStartPos();
            BasicParameters basicParam = new BasicParameters();
            _parameterForm.AddTabPage(basicParam, "基础参数");
            basicParam.ParameterForm = _parameterForm;
            basicParam.Tool = this;
            if (_parameterForm.ParameterBox.TabControl.TabCount >= 2)
            {
                _parameterForm.ParameterBox.TabControl.SelectedIndex = 1;
            }
            _parameterForm.KShow();
            _parameterForm.RefreshSelectedObject();
        }
        #endregion
        /// <summary>
        /// Only the names matter here, because ProcessMode stores and compares them as strings. The
        /// numeric values run from 0 to 5 and then 7, 8 and 9, since KBlurFilter is set to 7.
        /// </summary>
        public enum ProcessType
        {
            KColorToGray,
            KThreshold,
            KMorphology,
            KEdgePreservingFilter,
            KMedianBlur,
            KGaussianBlur,                                      // 高斯滤波
            KBlurFilter = 7,                                    // 像素均值滤波
            KContrastEnhancement,                               // 对比度增强
            KGamma,                                             // 伽玛调节
        };
    }
}
