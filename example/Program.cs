/*
 * Runs the image tool from the command line. The first argument picks a mode, and most modes load
 * the input image into a new tool before calling one of its entry points. 'run' applies Key=Value
 * parameters and ROI shapes, executes, then saves and reports the output. 'adjust' passes numbers
 * to the static ImageProcess, 'model' calls the first user button, and 'show' keeps a message loop
 * until the window closes.
 */
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.ROI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace KiImageProcessOCV.Example
{
    /// <summary>
    /// 宿主程序的最小替身：创建工具、载入图像、设置参数并调用工具的入口
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed to standard error with exit code 2 whenever the mode is unknown or has too few
        /// arguments.
        /// </summary>
        private const string Usage = @"usage:
  run IN OUT [Key=Value ...] [roi=SHAPE:numbers ...]
      SHAPE: rect:x,y,w,h circle:cx,cy,r ellipse:cx,cy,w,h,angle polygon:x1,y1,... ring:cx,cy,r,inner,angle,midAngle
  adjust IN OUT R G B BRIGHT CONTRAST GAMMA
  model IN
  show IN";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the window and message loop of
        /// 'show'.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            KImageProcessOCV tool = new KImageProcessOCV();
            switch (args[0])
            {
                case "run":
                    // run needs IN and OUT; a failed count check breaks out of the switch to the
                    // usage text.
                    if (args.Length < 3) break;
                    tool.InputImage.Image = Image.FromFile(args[1]);
                    foreach (string arg in args.Skip(3))
                    {
                        // split < 1 rejects both a missing '=' (-1) and an empty key ('=5' gives
                        // 0); only the first '=' splits, so 'roi=rect:0,0,10,10' yields key 'roi'.
                        int split = arg.IndexOf('=');
                        if (split < 1) throw new ArgumentException("not Key=Value: " + arg);
                        string key = arg.Substring(0, split), value = arg.Substring(split + 1);
                        // ROIs are added in argument order; any other key must name an existing
                        // input parameter.
                        if (key == "roi") tool.ModelROI.AddNewROI(ParseROI(value));
                        else SetParameter(tool, key, value);
                    }
                    tool.Execute();
                    if (tool.OutputImage.Image != null) tool.OutputImage.Image.Save(args[2]);
                    Console.WriteLine("RunMsg: " + tool.RunMsg);
                    Console.WriteLine("ElapsedTime: " + tool.ElapsedTime.ToString("0.###", CultureInfo.InvariantCulture) + " ms");
                    Console.WriteLine("OutputImage: " + (tool.OutputImage.Image == null ? "not written" : tool.OutputImage.Width + "x" + tool.OutputImage.Height + " " + tool.OutputImage.PixelFormat));
                    return 0;
                case "adjust":
                    if (args.Length < 9) break;
                    // Positions 3 to 7 are R, G, B, BRIGHT and CONTRAST, and position 8 is the
                    // float GAMMA: '... 0 0 0 10 20 1.5' passes 0,0,0,10,20 and 1.5.
                    int[] values = args.Skip(3).Take(5).Select(a => int.Parse(a, CultureInfo.InvariantCulture)).ToArray();
                    Image result = KImageProcessOCV.ImageProcess(new MemoryStream(File.ReadAllBytes(args[1])), values[0], values[1], values[2], values[3], values[4], float.Parse(args[8], CultureInfo.InvariantCulture));
                    // A null result exits with 1, kept apart from the usage code 2.
                    if (result == null)
                    {
                        Console.WriteLine("ImageProcess returned null");
                        return 1;
                    }
                    result.Save(args[2]);
                    return 0;
                case "model":
                    tool.InputImage.Image = Image.FromFile(args[1]);
                    tool.User1Button();
                    Console.WriteLine("ModelImage: " + tool.ModelImage.Width + "x" + tool.ModelImage.Height);
                    Console.WriteLine("ModelROI: " + tool.ModelROI.ROICount);
                    return 0;
                case "show":
                    tool.InputImage.Image = Image.FromFile(args[1]);
                    tool.ShowParameter();
                    // Last throws if no form is open; Application.Run without a form loops until
                    // ExitThread, so closing this window ends the program.
                    Form form = Application.OpenForms.Cast<Form>().Last();
                    form.FormClosed += (sender, e) => Application.ExitThread();
                    Application.Run();
                    return 0;
            }
            Console.Error.WriteLine(Usage);
            return 2;
        }

        /// <summary>
        /// 按参数的种类写入输入参数
        /// </summary>
        private static void SetParameter(KImageProcessOCV tool, string key, string text)
        {
            // The first matching kind wins, tested as list choice, int, double, then double list;
            // with the invariant culture '0.5' parses on any locale, and a list reads '1,2.5' as
            // [1, 2.5].
            IObjectValue value = tool.InputParam.get(key);
            if (value == null) throw new ArgumentException("no parameter " + key);
            if (value.IsStringCombox) value.StringCombox.Str = text;
            else if (value.IsInt) value.Int = int.Parse(text, CultureInfo.InvariantCulture);
            else if (value.IsDouble) value.Double = double.Parse(text, CultureInfo.InvariantCulture);
            else if (value.IsDoubleList) value.DoubleList = Numbers(text).Select(n => (double)n).ToList();
            else throw new ArgumentException("parameter " + key + " is not set from text");
        }

        private static IROI ParseROI(string text)
        {
            int split = text.IndexOf(':');
            float[] n = Numbers(text.Substring(split + 1));
            // With no ':' the whole text goes to Numbers, which throws FormatException on the
            // shape name before this switch is reached.
            switch (text.Substring(0, Math.Max(split, 0)))
            {
                // Each shape reads its numbers by position: extra numbers are ignored, and too few
                // throw IndexOutOfRangeException.
                case "rect": return new KROIRect(n[0], n[1], n[2], n[3]);
                case "circle": return new KROICircle(n[0], n[1], n[2]);
                case "ellipse": return new KROIRectAR(n[0], n[1], n[2], n[3], n[4]);
                case "ring": return new KROIRing(n[0], n[1], n[2], n[3], n[4], n[5]);
                case "polygon":
                    List<PointF> points = new List<PointF>();
                    // Numbers pair up as x,y; an odd last number is dropped, so '0,0,10,0,5' gives
                    // two points.
                    for (int i = 0; i + 1 < n.Length; i += 2) points.Add(new PointF(n[i], n[i + 1]));
                    return new KROIPolygon(points.ToArray());
            }
            throw new ArgumentException("unknown ROI " + text);
        }

        private static float[] Numbers(string text)
        {
            // Empty parts, as in '1,,2' or a trailing comma, throw FormatException; spaces around
            // a number are accepted.
            return text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
