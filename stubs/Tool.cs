// Stand-in for the host framework's tool base (KI.ProgramEx.Tool, KI.ProgramEx and
// KI.Vision.VisionTool.ImageProcessTool). Not the host's code: it holds the tool's parameters,
// images and ROIs and calls InitInputParam and InitUserButton when a tool is created, as the host does.
using KI.ProgramEx.Algorithm;
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.ROI;
using KI.ProgramEx.Tool;
using System.Collections.Generic;

namespace KI.ProgramEx
{
    /// <summary>
    /// 系统通用设置
    /// </summary>
    public static class General
    {
        public enum Permission
        {
            None,
            Password,
        }

        public enum SystemUIStyle
        {
            color,
            monochrome,
            black,
            white,
            dark,
        }

        public static class KValue
        {
            public static SystemUIStyle SystemUIStyle { get; set; }
        }
    }

    /// <summary>
    /// 工具身份信息
    /// </summary>
    public class KIdentity
    {
        public General.Permission Permission { get; set; }

        public string Infor { get; set; }
    }
}

namespace KI.ProgramEx.Tool
{
    /// <summary>
    /// 工具接口
    /// </summary>
    public interface ITool
    {
        string UserName { get; }
        KInputParam InputParam { get; }
        string User1ButtonName { get; }
        bool User1ButtonVisible { get; }
        string User2ButtonName { get; }
        bool User2ButtonVisible { get; }
        void User1Button();
        void User2Button();
    }
}

namespace KI.Vision.VisionTool.ImageProcessTool
{
    /// <summary>
    /// 图像处理工具基类
    /// </summary>
    public abstract class KImageProcessTool : ITool
    {
        protected KImageProcessTool()
        {
            Identity = new KI.ProgramEx.KIdentity();
            InputParam = new KInputParam(this);
            OutputImage = new KImage();
            ModelROI = new KROIs();
            MaskROI = new KROIs();
            PoseTransRoi = new KROIs();
            InitInputParam();
            InitUserButton();
        }

        public string Name { get; set; }

        public string UserName { get; set; }

        public KI.ProgramEx.KIdentity Identity { get; private set; }

        public System.Drawing.Image IconImage { get; set; }

        public KInputParam InputParam { get; private set; }

        public KImage InputImage { get { return InputParam.get("InputImage").KImage; } }

        public KImage ModelImage { get { return InputParam.get("ModelImage").KImage; } }

        public KImage OutputImage { get; private set; }

        public KROIs ModelROI { get; private set; }

        public KROIs MaskROI { get; private set; }

        public KROIs PoseTransRoi { get; private set; }

        public List<double> InHomMat2D { get { return InputParam.get("InHomMat2D").DoubleList; } }

        public bool FullImageEnable { get { return InputParam.get("FullImageEnable").StringCombox.Str == "True"; } }

        public double MinThreshold { get { return InputParam.get("MinThreshold").Double; } }

        public double MaxThreshold { get { return InputParam.get("MaxThreshold").Double; } }

        public double SigmaS { get { return InputParam.get("SigmaS").Double; } }

        public double SigmaR { get { return InputParam.get("SigmaR").Double; } }

        public int Iteration { get { return InputParam.get("Iteration").Int; } }

        public string RunMsg { get; private set; }

        /// <summary>
        /// 当前显示的图像源（1模板图像，2输出图像）
        /// </summary>
        public int ImageSource { get; private set; }

        public double ElapsedTime { get; set; }

        public string User1ButtonName { get; set; }

        public bool User1ButtonVisible { get; set; }

        public string User2ButtonName { get; set; }

        public bool User2ButtonVisible { get; set; }

        public void SetRunMsg(string msg)
        {
            RunMsg = msg;
        }

        public void SelectImageSource(int source)
        {
            ImageSource = source;
        }

        /// <summary>
        /// 用InHomMat2D变换ModelROI到PoseTransRoi，无结果时返回false
        /// </summary>
        public bool ToPoseTransRoi()
        {
            KROIs transROI = new KROIs();
            KAlgorithm.Geometry.GetTransformROI(InHomMat2D, ModelROI, ref transROI);
            PoseTransRoi = transROI;
            return PoseTransRoi.ROICount > 0;
        }

        public virtual void InitInputParam()
        {
            InputParam.add("InputImage", new KImage());
            InputParam.add("ModelImage", new KImage());
            InputParam.add("InHomMat2D", new List<double>());
            InputParam.add("FullImageEnable", "True", new[] { "True", "False" });
            InputParam.add("SearchROIEnable", "False", new[] { "True", "False" });
            InputParam.add("MinThreshold", 128.0);
            InputParam.add("MaxThreshold", 255.0);
            InputParam.add("SigmaS", 1.0);
            InputParam.add("SigmaR", 0.0);
            InputParam.add("Iteration", 1);
        }

        public virtual void InitUserButton()
        {
            User1ButtonName = "User1";
            User1ButtonVisible = false;
            User2ButtonName = "User2";
            User2ButtonVisible = false;
        }

        public virtual void User1Button()
        {
        }

        public virtual void User2Button()
        {
        }

        public abstract void Execute();

        public virtual void ShowParameter()
        {
        }
    }
}
