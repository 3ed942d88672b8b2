// Stand-in for the host framework's Windows Forms controls (KI.ProgramEx.UI, KI.ProgramEx.ItemUI,
// BaseControl, KI.ProgramEx.KParameterForm). Not the host's code: plain controls that show and edit
// the bound tool parameters with the members the plug-in calls.
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.Tool;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace KI.ProgramEx.UI
{
    public class KUserControl : UserControl
    {
        /// <summary>
        /// The panels are laid out for 6x12 font metrics; this size gives the same metrics with the
        /// default font here, so their layout is not scaled out of the form.
        /// </summary>
        public KUserControl()
        {
            Font = new Font(Control.DefaultFont.FontFamily, 7F);
        }
    }

    public class KTextBoxEx : TextBox
    {
    }

    /// <summary>
    /// 下拉框：Items保存键，AddSortItem保存对应的显示文字；打开下拉时请求重建列表
    /// </summary>
    public class KComboBox : ComboBox
    {
        private readonly List<string> _sortTexts = new List<string>();

        public delegate bool SelectedObjectDelegate(object sender);

        public event SelectedObjectDelegate SelectedObjectEvent;

        public KComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            FormattingEnabled = true;
        }

        /// <summary>
        /// 调用列表构建事件
        /// </summary>
        public void UpdataSelectedObjectEvent(object sender)
        {
            if (SelectedObjectEvent != null)
            {
                SelectedObjectEvent(sender ?? this);
            }
        }

        /// <summary>
        /// 添加下一个键的显示文字
        /// </summary>
        public void AddSortItem(string text, object tag)
        {
            if (_sortTexts.Count > Items.Count)
            {
                _sortTexts.RemoveRange(Items.Count, _sortTexts.Count - Items.Count);
            }
            _sortTexts.Add(text);
        }

        /// <summary>
        /// 以键列表替换全部项（显示文字即键）
        /// </summary>
        public void SetItems(IEnumerable<string> keys)
        {
            _sortTexts.Clear();
            Items.Clear();
            Items.AddRange(keys.Cast<object>().ToArray());
        }

        /// <summary>
        /// 设置时按键或显示文字选中对应项
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                for (int index = 0; index < Items.Count; index++)
                {
                    if (value == Items[index].ToString() || (index < _sortTexts.Count && value == _sortTexts[index]))
                    {
                        SelectedIndex = index;
                        return;
                    }
                }
                base.Text = value;
            }
        }

        protected override void OnFormat(ListControlConvertEventArgs e)
        {
            int index = Items.IndexOf(e.ListItem);
            if (index >= 0 && index < _sortTexts.Count)
            {
                e.Value = _sortTexts[index];
            }
            base.OnFormat(e);
        }

        protected override void OnDropDown(EventArgs e)
        {
            UpdataSelectedObjectEvent(this);
            base.OnDropDown(e);
        }
    }
}

namespace KI.ProgramEx.ItemUI
{
    public enum KValueItemBoxTextValueType
    {
        Normal,
    }

    /// <summary>
    /// 参数行：列表值显示下拉框，数值显示文本框；开启范围判定时限制在范围内
    /// </summary>
    public class KValueItemExBox : UserControl
    {
        private object _selectedObject;
        private bool _updating;

        public KValueItemExBox()
        {
            ButtonRefValue = new Button { Text = "…", Dock = DockStyle.Right, Width = 27 };
            ButtonCFG = new Button { Text = "CFG", Dock = DockStyle.Right, Width = 40 };
            ComboBoxValue = new KI.ProgramEx.UI.KComboBox { Dock = DockStyle.Fill };
            TextBoxValue = new TextBox { Dock = DockStyle.Fill, Visible = false };
            ComboBoxValue.SelectedIndexChanged += ComboBoxValue_SelectedIndexChanged;
            TextBoxValue.KeyDown += TextBoxValue_KeyDown;
            TextBoxValue.Leave += (sender, e) => CommitText();
            ButtonCFG.Click += (sender, e) => new ToolTip().Show(RangeJudgeMinValue + " ~ " + RangeJudgeMaxValue + ", " + TrackStep, ButtonCFG, 0, Height, 3000);
            Controls.Add(TextBoxValue);
            Controls.Add(ComboBoxValue);
            Controls.Add(ButtonCFG);
            Controls.Add(ButtonRefValue);
        }

        public KI.ProgramEx.UI.KComboBox ComboBoxValue { get; private set; }

        public TextBox TextBoxValue { get; private set; }

        public Button ButtonRefValue { get; private set; }

        public Button ButtonCFG { get; private set; }

        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public object ControlRectangle { get; set; }

        public object DValuesTVBox { get; set; }

        public bool HideEnable { get; set; }

        public bool IsButtonCFGVisibleFlag { get; set; }

        public bool IsDragIn { get; set; }

        public bool IsExpansion { get; set; }

        public bool IsOnlyRead { get; set; }

        public bool IsTreeModel { get; set; }

        public KValueItemBoxTextValueType ValueItemBoxTextValueType { get; set; }

        public bool RangeJudgeEnable { get; set; }

        public double RangeJudgeMinValue { get; set; }

        public double RangeJudgeMaxValue { get; set; }

        public double TrackStep { get; set; }

        /// <summary>
        /// 绑定的参数值
        /// </summary>
        public object SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                _selectedObject = value;
                IObjectValue objectValue = value as IObjectValue;
                if (objectValue != null && objectValue.IsStringCombox)
                {
                    _updating = true;
                    ComboBoxValue.SetItems(objectValue.StringCombox.Items);
                    _updating = false;
                }
                RefreshValue();
            }
        }

        /// <summary>
        /// 重新显示绑定的参数值
        /// </summary>
        public void RefreshValue()
        {
            IObjectValue value = _selectedObject as IObjectValue;
            bool isList = value != null && value.IsStringCombox;
            ComboBoxValue.Visible = isList;
            TextBoxValue.Visible = !isList;
            _updating = true;
            if (isList)
            {
                ComboBoxValue.Text = value.StringCombox.Str;
            }
            else if (value != null)
            {
                TextBoxValue.Text = value.IsInt ? value.Int.ToString(CultureInfo.InvariantCulture) : value.Double.ToString(CultureInfo.InvariantCulture);
            }
            _updating = false;
        }

        /// <summary>
        /// 把文本框中的数值写入参数（开启范围判定时限制在范围内）
        /// </summary>
        public void CommitText()
        {
            double number;
            if (!double.TryParse(TextBoxValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                RefreshValue();
                return;
            }
            WriteNumber(number);
        }

        private void WriteNumber(double number)
        {
            IObjectValue value = _selectedObject as IObjectValue;
            if (value == null) return;
            if (RangeJudgeEnable)
            {
                number = Math.Max(RangeJudgeMinValue, Math.Min(RangeJudgeMaxValue, number));
            }
            if (value.IsInt)
            {
                value.Int = (int)Math.Round(number);
            }
            else if (value.IsDouble)
            {
                value.Double = number;
            }
            RefreshValue();
        }

        private void TextBoxValue_KeyDown(object sender, KeyEventArgs e)
        {
            IObjectValue value = _selectedObject as IObjectValue;
            if (e.KeyCode == Keys.Enter)
            {
                CommitText();
            }
            else if (value != null && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down))
            {
                double step = TrackStep > 0 ? TrackStep : 1;
                WriteNumber((value.IsInt ? value.Int : value.Double) + (e.KeyCode == Keys.Up ? step : -step));
                e.Handled = true;
            }
        }

        private void ComboBoxValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            IObjectValue value = _selectedObject as IObjectValue;
            if (_updating || value == null || !value.IsStringCombox || ComboBoxValue.SelectedIndex < 0) return;
            value.StringCombox.Str = ComboBoxValue.Items[ComboBoxValue.SelectedIndex].ToString();
        }
    }
}

namespace BaseControl
{
    /// <summary>
    /// 显示为工具InputImage提供图像的参数
    /// </summary>
    public class KInputRefBox : UserControl
    {
        private readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill, ReadOnly = true };

        public KInputRefBox()
        {
            Controls.Add(_textBox);
        }

        public ITool Tool { get; set; }

        public object ToolCurrentSelect { get; set; }

        public string ToolTextBoxValue
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        public void IniInputRefBox(ITool tool)
        {
            Tool = tool;
            IObjectValue input = tool.InputParam.get("InputImage");
            ToolCurrentSelect = input == null ? null : (input.RefObjectValue ?? input);
            IObjectValue source = ToolCurrentSelect as IObjectValue;
            ToolTextBoxValue = source == null ? "" : (source.Tool == null ? "" : source.Tool.UserName + ".") + source.Key;
        }
    }
}

namespace KI.ProgramEx
{
    /// <summary>
    /// 参数窗体的选项卡区
    /// </summary>
    public class KParameterBox
    {
        public TabControl TabControl { get; internal set; }
    }

    /// <summary>
    /// 工具参数窗体：选项卡页，以及工具可见的自定义按钮
    /// </summary>
    public class KParameterForm : Form
    {
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
        private object _selectedObject;

        public KParameterForm()
        {
            ParameterBox = new KParameterBox { TabControl = new TabControl { Dock = DockStyle.Fill } };
            Controls.Add(ParameterBox.TabControl);
            Controls.Add(_buttonPanel);
        }

        public KParameterBox ParameterBox { get; private set; }

        public string TitleText
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// 工具；为其每个可见的自定义按钮添加按钮
        /// </summary>
        public object SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                _selectedObject = value;
                _buttonPanel.Controls.Clear();
                ITool tool = value as ITool;
                if (tool == null) return;
                if (tool.User2ButtonVisible) AddUserButton(tool.User2ButtonName, tool.User2Button);
                if (tool.User1ButtonVisible) AddUserButton(tool.User1ButtonName, tool.User1Button);
            }
        }

        public void SetStartPos()
        {
            StartPosition = FormStartPosition.CenterScreen;
        }

        public void AddTabPage(Control control, string text)
        {
            TabPage page = new TabPage(text) { AutoScroll = true };
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            ParameterBox.TabControl.TabPages.Add(page);
        }

        public void KShow()
        {
            Show();
        }

        /// <summary>
        /// 重新显示各参数行的值
        /// </summary>
        public void RefreshSelectedObject()
        {
            RefreshValues(this);
        }

        private static void RefreshValues(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                KI.ProgramEx.ItemUI.KValueItemExBox box = control as KI.ProgramEx.ItemUI.KValueItemExBox;
                if (box != null)
                {
                    box.RefreshValue();
                }
                RefreshValues(control);
            }
        }

        private void AddUserButton(string text, Action click)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += (sender, e) => click();
            _buttonPanel.Controls.Add(button);
        }
    }
}
