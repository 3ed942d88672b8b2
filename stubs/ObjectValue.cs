// Stand-in for the host framework's parameter values (KI.ProgramEx.ObjectValue). Not the host's code:
// a plain parameter store holding the kinds of value the plug-in reads and writes.
using KI.ProgramEx.Tool;
using System.Collections.Generic;

namespace KI.ProgramEx.ObjectValue
{
    /// <summary>
    /// 参数值：字符串列表、浮点、整数、浮点列表或图像，可关联到另一工具的参数值
    /// </summary>
    public interface IObjectValue
    {
        string Key { get; }
        ITool Tool { get; }
        IObjectValue RefObjectValue { get; set; }
        IObjectValue ObjectValue { get; }
        bool IsStringCombox { get; }
        KStringCombox StringCombox { get; }
        bool IsInt { get; }
        int Int { get; set; }
        bool IsDouble { get; }
        double Double { get; set; }
        bool IsDoubleList { get; }
        List<double> DoubleList { get; set; }
        KImage KImage { get; }
        System.Drawing.Image Image { get; }
    }

    /// <summary>
    /// 字符串列表值：当前字符串及其可选项
    /// </summary>
    public class KStringCombox
    {
        public KStringCombox(string str, string[] items)
        {
            Str = str;
            Items = new List<string>(items ?? new string[0]);
        }

        public string Str { get; set; }

        public List<string> Items { get; private set; }
    }

    /// <summary>
    /// 参数值的实现；关联了RefObjectValue时由被关联的值提供
    /// </summary>
    public class KObjectValue : IObjectValue
    {
        private object _value;

        public KObjectValue(string key, object value, ITool tool)
        {
            Key = key;
            _value = value;
            Tool = tool;
        }

        public string Key { get; private set; }

        public ITool Tool { get; private set; }

        public IObjectValue RefObjectValue { get; set; }

        public IObjectValue ObjectValue
        {
            get { return this; }
        }

        /// <summary>
        /// 实际提供值的参数（沿关联链）
        /// </summary>
        private KObjectValue Source
        {
            get
            {
                KObjectValue refValue = RefObjectValue as KObjectValue;
                return refValue == null || refValue == this ? this : refValue.Source;
            }
        }

        public bool IsStringCombox { get { return Source._value is KStringCombox; } }

        public KStringCombox StringCombox { get { return Source._value as KStringCombox; } }

        public bool IsInt { get { return Source._value is int; } }

        public int Int
        {
            get { return IsInt ? (int)Source._value : 0; }
            set { Source._value = value; }
        }

        public bool IsDouble { get { return Source._value is double; } }

        public double Double
        {
            get { return IsDouble ? (double)Source._value : 0; }
            set { Source._value = value; }
        }

        public bool IsDoubleList { get { return Source._value is List<double>; } }

        public List<double> DoubleList
        {
            get { return Source._value as List<double>; }
            set { Source._value = value; }
        }

        public KImage KImage { get { return Source._value as KImage; } }

        public System.Drawing.Image Image { get { return KImage == null ? null : KImage.Image; } }
    }

    /// <summary>
    /// 工具的输入参数集合
    /// </summary>
    public class KInputParam
    {
        private readonly ITool _tool;

        public KInputParam(ITool tool)
        {
            _tool = tool;
            DValue = new Dictionary<string, IObjectValue>();
        }

        public Dictionary<string, IObjectValue> DValue { get; private set; }

        public IObjectValue get(string key)
        {
            IObjectValue value;
            return DValue.TryGetValue(key, out value) ? value : null;
        }

        public IObjectValue getOValueFromKey(string key)
        {
            return get(key);
        }

        public IObjectValue add(string key, string str, string[] items)
        {
            return add(key, new KStringCombox(str, items));
        }

        public IObjectValue add(string key, object value)
        {
            IObjectValue objectValue = new KObjectValue(key, value, _tool);
            DValue[key] = objectValue;
            return objectValue;
        }

        public void remove(string key)
        {
            DValue.Remove(key);
        }
    }
}
