// Stand-in for the host framework's histogram window (KI.Vision.VisionUI.HistChartForm). Not the
// host's code: the gray-level histogram of a tool image with guide lines that set tool parameters.
using KI.ProgramEx;
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.Tool;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace KI.Vision.VisionUI
{
    /// <summary>
    /// 灰度直方图窗体：拖动引导线设置参数值
    /// </summary>
    public class HistChartForm : Form
    {
        public enum GuidLineType
        {
            SingleLine,
            DoubleLine,
        }

        private const int ChartMargin = 20;
        private readonly ITool _tool;
        private readonly KParameterForm _parameterForm;
        private readonly string[] _lineKeys;
        private readonly bool _readOnly;
        private readonly float[] _hist = new float[256];
        private int _dragLine = -1;

        /// <param name="readOnly">true时引导线不可拖动</param>
        public HistChartForm(ITool tool, KParameterForm parameterForm, string imageKey, string minKey, string maxKey, GuidLineType lineType, bool readOnly)
        {
            _tool = tool;
            _parameterForm = parameterForm;
            _lineKeys = lineType == GuidLineType.DoubleLine ? new[] { minKey, maxKey } : new[] { minKey };
            _readOnly = readOnly;
            Text = "Hist";
            ClientSize = new System.Drawing.Size(2 * ChartMargin + 512, 2 * ChartMargin + 240);
            DoubleBuffered = true;
            KImage image = tool.InputParam.get(imageKey).KImage;
            if (image != null && image.Image != null)
            {
                using (Mat mat = BitmapConverter.ToMat(new Bitmap(image.Image)))
                using (Mat gray = mat.CvtColor(ColorConversionCodes.BGRA2GRAY))
                using (Mat hist = new Mat())
                {
                    Cv2.CalcHist(new[] { gray }, new[] { 0 }, null, hist, 1, new[] { 256 }, new[] { new Rangef(0, 256) });
                    for (int level = 0; level < 256; level++)
                    {
                        _hist[level] = hist.Get<float>(level);
                    }
                }
            }
        }

        /// <summary>
        /// 各灰度级的像素数
        /// </summary>
        public float[] Histogram { get { return _hist; } }

        /// <summary>
        /// 第index条引导线的位置（灰度级）
        /// </summary>
        public double GetGuideLine(int index)
        {
            return _tool.InputParam.get(_lineKeys[index]).Double;
        }

        /// <summary>
        /// 移动第index条引导线并写入对应参数
        /// </summary>
        public void MoveGuideLine(int index, double level)
        {
            _tool.InputParam.get(_lineKeys[index]).Double = Math.Max(0, Math.Min(255, Math.Round(level)));
            Invalidate();
            if (_parameterForm != null && !_parameterForm.IsDisposed)
            {
                _parameterForm.RefreshSelectedObject();
            }
        }

        private float LevelToX(double level)
        {
            return ChartMargin + (float)level * (ClientSize.Width - 2 * ChartMargin) / 255f;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            float top = ChartMargin, bottom = ClientSize.Height - ChartMargin, max = 1;
            foreach (float count in _hist) max = Math.Max(max, count);
            for (int level = 0; level < 256; level++)
            {
                e.Graphics.DrawLine(Pens.Gray, LevelToX(level), bottom, LevelToX(level), bottom - _hist[level] / max * (bottom - top));
            }
            Pen[] pens = { Pens.Red, Pens.Blue };
            for (int index = 0; index < _lineKeys.Length; index++)
            {
                float x = LevelToX(GetGuideLine(index));
                e.Graphics.DrawLine(pens[index], x, top, x, bottom);
                string text = _lineKeys[index] + " " + GetGuideLine(index);
                float width = e.Graphics.MeasureString(text, Font).Width;
                e.Graphics.DrawString(text, Font, pens[index].Brush, x + 2 + width > ClientSize.Width ? x - 2 - width : x + 2, top + 14 * index);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            for (int index = 0; index < _lineKeys.Length && !_readOnly; index++)
            {
                if (Math.Abs(e.X - LevelToX(GetGuideLine(index))) <= 4) _dragLine = index;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragLine < 0) return;
            MoveGuideLine(_dragLine, (e.X - ChartMargin) * 255.0 / (ClientSize.Width - 2 * ChartMargin));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragLine = -1;
        }
    }
}
