// Stand-in for the host framework's regions of interest (KI.ProgramEx.ROI). Not the host's code:
// plain shape classes with the members the plug-in reads, an outline polygon for each shape, and
// an affine transform. Angles are in degrees, counter-clockwise on screen.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace KI.ProgramEx.ROI
{
    public enum KROIType
    {
        KROIs,
        KROIRect,
        KROIRectAR,
        KROICircle,
        KROIPolygon,
        KROIRing,
        KROIContour,
    }

    /// <summary>
    /// 区域接口
    /// </summary>
    public interface IROI
    {
        KROIType ROIType { get; }
        int ROICount { get; }
        IROI GetROI(int index);
        RectangleF BoundingRectangleF { get; }
        float Width { get; }
        float Height { get; }
        PointF Center { get; }
        float Radius { get; }
        float InnerRadius { get; }
        float Angle { get; }
        float MidAngle { get; }
        bool IsPolygon { get; }
        bool IsContour { get; }
        int PointCount { get; }
        PointF GetPointF(int index);
        PointF[] ToPointFArray();
        bool IsROIEditEnable { get; set; }
        /// <summary>
        /// 按2x3仿射矩阵 [a b tx c d ty] 变换后的新区域
        /// </summary>
        IROI Transform(double[] homMat2D);
    }

    /// <summary>
    /// 基本形状的公共部分
    /// </summary>
    public abstract class KROIBase : IROI
    {
        public abstract KROIType ROIType { get; }
        public virtual int ROICount { get { return 1; } }
        public virtual IROI GetROI(int index) { return index == 0 ? this : null; }
        public virtual float Width { get { return BoundingRectangleF.Width; } }
        public virtual float Height { get { return BoundingRectangleF.Height; } }
        public PointF Center { get; protected set; }
        public float Radius { get; protected set; }
        public float InnerRadius { get; protected set; }
        public float Angle { get; protected set; }
        public float MidAngle { get; protected set; }
        public bool IsPolygon { get { return ROIType == KROIType.KROIPolygon; } }
        public bool IsContour { get { return ROIType == KROIType.KROIContour; } }
        public bool IsROIEditEnable { get; set; }
        public virtual int PointCount { get { return 0; } }
        public virtual PointF GetPointF(int index) { return ToPointFArray()[index]; }
        public abstract PointF[] ToPointFArray();
        public abstract IROI Transform(double[] m);

        public virtual RectangleF BoundingRectangleF
        {
            get
            {
                PointF[] points = ToPointFArray();
                if (points.Length == 0) return RectangleF.Empty;
                float left = points.Min(p => p.X), top = points.Min(p => p.Y);
                return new RectangleF(left, top, points.Max(p => p.X) - left, points.Max(p => p.Y) - top);
            }
        }

        protected static PointF Map(double[] m, PointF p)
        {
            return new PointF((float)(m[0] * p.X + m[1] * p.Y + m[2]), (float)(m[3] * p.X + m[4] * p.Y + m[5]));
        }

        /// <summary>
        /// 矩阵的缩放系数
        /// </summary>
        protected static float Scale(double[] m)
        {
            return (float)Math.Sqrt(Math.Abs(m[0] * m[4] - m[1] * m[3]));
        }

        /// <summary>
        /// 矩阵的旋转角（逆时针，度）
        /// </summary>
        protected static float Rotation(double[] m)
        {
            return (float)(-Math.Atan2(m[3], m[0]) * 180 / Math.PI);
        }

        /// <summary>
        /// 椭圆弧上的点，从startAngle逆时针扫过sweepAngle
        /// </summary>
        protected static IEnumerable<PointF> Arc(PointF center, float rx, float ry, float rotation, float startAngle, float sweepAngle)
        {
            int steps = Math.Max(8, (int)(Math.Abs(sweepAngle) / 2));
            double rot = rotation * Math.PI / 180;
            for (int i = 0; i <= steps; i++)
            {
                double t = (startAngle + sweepAngle * i / steps) * Math.PI / 180;
                double x = rx * Math.Cos(t), y = ry * Math.Sin(t);
                yield return new PointF((float)(center.X + x * Math.Cos(rot) - y * Math.Sin(rot)), (float)(center.Y - x * Math.Sin(rot) - y * Math.Cos(rot)));
            }
        }
    }

    /// <summary>
    /// 轴对齐矩形
    /// </summary>
    public class KROIRect : KROIBase
    {
        private readonly RectangleF _rect;

        public KROIRect(float x, float y, float width, float height)
        {
            _rect = new RectangleF(x, y, width, height);
            Center = new PointF(x + width / 2, y + height / 2);
        }

        public override KROIType ROIType { get { return KROIType.KROIRect; } }

        public override RectangleF BoundingRectangleF { get { return _rect; } }

        public override PointF[] ToPointFArray()
        {
            return new[] { _rect.Location, new PointF(_rect.Right, _rect.Top), new PointF(_rect.Right, _rect.Bottom), new PointF(_rect.Left, _rect.Bottom) };
        }

        public override IROI Transform(double[] m)
        {
            return new KROIPolygon(ToPointFArray().Select(p => Map(m, p)).ToArray());
        }
    }

    /// <summary>
    /// 多边形
    /// </summary>
    public class KROIPolygon : KROIBase
    {
        protected readonly PointF[] _points;

        public KROIPolygon(params PointF[] points)
        {
            _points = points;
            RectangleF bounds = BoundingRectangleF;
            Center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

        public override KROIType ROIType { get { return KROIType.KROIPolygon; } }

        public override int PointCount { get { return _points.Length; } }

        public override PointF[] ToPointFArray()
        {
            return (PointF[])_points.Clone();
        }

        public override IROI Transform(double[] m)
        {
            return new KROIPolygon(_points.Select(p => Map(m, p)).ToArray());
        }
    }

    /// <summary>
    /// 可编辑轮廓
    /// </summary>
    public class KROIContour : KROIPolygon
    {
        public KROIContour(params PointF[] points) : base(points)
        {
        }

        public override KROIType ROIType { get { return KROIType.KROIContour; } }

        public override IROI Transform(double[] m)
        {
            return new KROIContour(_points.Select(p => Map(m, p)).ToArray());
        }
    }

    /// <summary>
    /// 圆
    /// </summary>
    public class KROICircle : KROIBase
    {
        public KROICircle(float centerX, float centerY, float radius)
        {
            Center = new PointF(centerX, centerY);
            Radius = radius;
        }

        public override KROIType ROIType { get { return KROIType.KROICircle; } }

        public override PointF[] ToPointFArray()
        {
            return Arc(Center, Radius, Radius, 0, 0, 360).ToArray();
        }

        public override IROI Transform(double[] m)
        {
            PointF center = Map(m, Center);
            return new KROICircle(center.X, center.Y, Radius * Scale(m));
        }
    }

    /// <summary>
    /// 旋转椭圆（宽、高为两轴长）
    /// </summary>
    public class KROIRectAR : KROIBase
    {
        private readonly SizeF _size;

        public KROIRectAR(float centerX, float centerY, float width, float height, float angle)
        {
            Center = new PointF(centerX, centerY);
            _size = new SizeF(width, height);
            Angle = angle;
        }

        public override KROIType ROIType { get { return KROIType.KROIRectAR; } }

        public override float Width { get { return _size.Width; } }

        public override float Height { get { return _size.Height; } }

        public override PointF[] ToPointFArray()
        {
            return Arc(Center, _size.Width / 2, _size.Height / 2, Angle, 0, 360).ToArray();
        }

        public override IROI Transform(double[] m)
        {
            PointF center = Map(m, Center);
            float scale = Scale(m);
            return new KROIRectAR(center.X, center.Y, _size.Width * scale, _size.Height * scale, Angle + Rotation(m));
        }
    }

    /// <summary>
    /// 圆环扇区：从Angle起逆时针扫过MidAngle
    /// </summary>
    public class KROIRing : KROIBase
    {
        public KROIRing(float centerX, float centerY, float radius, float innerRadius, float angle, float midAngle)
        {
            Center = new PointF(centerX, centerY);
            Radius = radius;
            InnerRadius = innerRadius;
            Angle = angle;
            MidAngle = midAngle;
        }

        public override KROIType ROIType { get { return KROIType.KROIRing; } }

        public override RectangleF BoundingRectangleF
        {
            get { return new RectangleF(Center.X - Radius, Center.Y - Radius, 2 * Radius, 2 * Radius); }
        }

        public override PointF[] ToPointFArray()
        {
            float sweep = Math.Abs(MidAngle);
            return Arc(Center, Radius, Radius, 0, Angle, sweep).Concat(Arc(Center, InnerRadius, InnerRadius, 0, Angle + sweep, -sweep)).ToArray();
        }

        public override IROI Transform(double[] m)
        {
            PointF center = Map(m, Center);
            float scale = Scale(m);
            return new KROIRing(center.X, center.Y, Radius * scale, InnerRadius * scale, Angle + Rotation(m), MidAngle);
        }
    }

    /// <summary>
    /// 组合区域
    /// </summary>
    public class KROIs : KROIBase
    {
        private readonly List<IROI> _rois = new List<IROI>();

        public override KROIType ROIType { get { return KROIType.KROIs; } }

        public override int ROICount { get { return _rois.Count; } }

        public override IROI GetROI(int index)
        {
            return index >= 0 && index < _rois.Count ? _rois[index] : null;
        }

        /// <summary>
        /// 添加给定区域所含的各区域
        /// </summary>
        public void AddROI(IROI roi)
        {
            if (roi == null) return;
            for (int index = 0; index < roi.ROICount; index++)
            {
                _rois.Add(roi.GetROI(index));
            }
        }

        /// <summary>
        /// 添加一个区域
        /// </summary>
        public void AddNewROI(IROI roi)
        {
            _rois.Add(roi);
        }

        public override PointF[] ToPointFArray()
        {
            return _rois.SelectMany(r => r.ToPointFArray()).ToArray();
        }

        public override IROI Transform(double[] m)
        {
            KROIs rois = new KROIs();
            foreach (IROI roi in _rois)
            {
                rois.AddNewROI(roi.Transform(m));
            }
            return rois;
        }
    }

    public static class ROIFactory
    {
        /// <summary>
        /// 创建空的轮廓区域
        /// </summary>
        public static IROI CreateContour()
        {
            return new KROIContour();
        }
    }
}
