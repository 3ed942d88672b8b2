/*
 * Builds a parameter panel for an image-processing tool. A mode combo box picks the operation, and
 * the panel then shows, relabels and rebinds up to six more value boxes to the tool's input
 * parameters for that operation. Setting Tool drives the whole setup: it binds the image reference
 * box and the first two combo boxes, then lays out the mode-specific rows through
 * UpDataProcessModeParam, which runs again whenever the mode combo's selected index changes. Each
 * value box is bound by key to an entry in the tool's InputParam through IniValueItemExBox,
 * optionally with a numeric range and step. The combo boxes build their item lists in
 * SelectedObjectEvent handlers, which share one _isSelected flag that lets a single rebuild be
 * skipped after a pick.
 */
using KI.ProgramEx;
using KI.ProgramEx.ItemUI;
using KI.ProgramEx.ObjectValue;
using KI.ProgramEx.Tool;
using System;
using System.Windows.Forms;


namespace KiImageProcessOCV
{
    public partial class BasicParameters : KI.ProgramEx.UI.KUserControl
    {
        /// <summary>
        /// Form handed to every bound control through its Tag during binding. It must be assigned
        /// before Tool, because binding reads it at that moment and does not refresh the Tags
        /// later.
        /// </summary>
        private KParameterForm _parameterForm = null;
        /// <summary>
        /// The tool whose InputParam entries back every box on this panel. While it is null, the
        /// mode-dependent handlers and the layout method do nothing.
        /// </summary>
        private ITool _tool = null;
        /// <summary>
        /// One-shot flag shared by all four SelectedObjectEvent handlers.
        /// ComboBoxValue1_SelectedIndexChanged sets it, and whichever handler runs next clears it
        /// and skips its list rebuild. Because the flag is shared, a pick on box 3 or box 6 can
        /// suppress the next rebuild of box 1 or box 2.
        /// </summary>
        private bool _isSelected = false;

        public BasicParameters()
        {
            // Only builds the designer controls; no parameter is bound until Tool is set.
            InitializeComponent();
        }
        public ITool Tool
        {
            get
            {
                return _tool;
            }
            set
            {
                // The field is stored even when the value is null, so a later Tool read returns
                // null. Only a non-null tool triggers binding, and each assignment rebinds every
                // box from scratch.
                _tool = value;
                if (_tool == null)
                    return;
                IniBaseParameter();
            }
        }

        public KParameterForm ParameterForm
        {
            get
            {
                return _parameterForm;
            }
            set
            {
                // Setting this after Tool has no effect on controls already bound; their Tag keeps
                // the earlier value until Tool is set again.
                _parameterForm = value;
                if (_parameterForm == null)
                {

                }
            }
        }

        /// <summary>
        /// Reads the ProcessType entry as the key string chosen in the mode combo, for example
        /// "KThreshold". It returns an empty string when the entry is missing or is not a string
        /// combo. _tool must be non-null, because the getter dereferences it with no check.
        /// </summary>
        public string ProcessMode
        {
            get
            {
                // InputParam.get returns null for a missing key, and that case is handled by the
                // check on the next line.
                IObjectValue o = _tool.InputParam.get("ProcessType");
                if (o == null || o.IsStringCombox == false)
                    return "";

                return o.StringCombox.Str;
            }
        }

        /// <summary>
        /// Same pattern as ProcessMode but for the ThresholdTypes entry, giving an empty string
        /// when the entry is absent or of another type.
        /// </summary>
        public string ThresholdMode
        {
            get
            {
                IObjectValue o = _tool.InputParam.get("ThresholdTypes");
                if (o == null || o.IsStringCombox == false)
                    return "";

                return o.StringCombox.Str;
            }
        }

        /// <summary>
        /// Same pattern for the MorphTypes entry, which box 6 is bound to in KMorphology mode.
        /// </summary>
        public string MorphMode
        {
            get
            {
                IObjectValue o = _tool.InputParam.get("MorphTypes");
                if (o == null || o.IsStringCombox == false)
                    return "";

                return o.StringCombox.Str;
            }
        }

        /// <summary>
        /// Returns the MinThreshold entry as a double, or 0 when it is missing or not a double. A
        /// caller therefore cannot tell a stored 0 from a missing entry.
        /// </summary>
        public double ThresholdMin
        {
            get
            {
                IObjectValue o = _tool.InputParam.get("MinThreshold");
                if (o == null || o.IsDouble == false)
                    return 0;

                return o.Double;
            }
        }

        /// <summary>
        /// Returns the MaxThreshold entry as a double, with the same fallback to 0 as ThresholdMin.
        /// </summary>
        public double ThresholdMax
        {
            get
            {
                IObjectValue o = _tool.InputParam.get("MaxThreshold");
                if (o == null || o.IsDouble == false)
                    return 0;

                return o.Double;
            }
        }

        /// <summary>
        /// Returns the KernelWidth entry as a double, or 0 when it is missing or not a double.
        /// </summary>
        public double KernelWidth
        {
            get
            {
                IObjectValue o = _tool.InputParam.get("KernelWidth");
                if (o == null || o.IsDouble == false)
                    return 0;

                return o.Double;
            }
        }

        /// <summary>
        /// Returns the KernelHeight entry as a double, or 0 when it is missing or not a double.
        /// </summary>
        public double KernelHeight
        {
            get
            {
                IObjectValue o = _tool.InputParam.get("KernelHeight");
                if (o == null || o.IsDouble == false)
                    return 0;

                return o.Double;
            }
        }

        /// <summary>
        /// Runs from the Tool setter. It binds the fixed rows (image reference, mode and full-image
        /// switch) and then applies the mode layout, so rows 3 to 8 match whatever mode is already
        /// stored.
        /// </summary>
        private void IniBaseParameter()
		{ 
			// The image reference box gets the tool directly rather than through
			// IniValueItemExBox, and receives the parameter form through its Tag.
			kInputRefBox1.IniInputRefBox(_tool);
			kInputRefBox1.Tag = _parameterForm;

			//参数1
			IniValueItemExBox(kValueItemExBox1, "ProcessType", null, _parameterForm);
            // The list handler is attached before UpdataSelectedObjectEvent runs, so anything that
            // call raises through SelectedObjectEvent reaches
            // kValueItemExBox1_SelectedObjectEvent.
            kValueItemExBox1.ComboBoxValue.SelectedObjectEvent += new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox1_SelectedObjectEvent);
			// Invoked only after the handler above is attached.
			kValueItemExBox1.ComboBoxValue.UpdataSelectedObjectEvent(null);
			// Attached after the initial update, so that update does not start a layout pass.
			// UpDataProcessModeParam runs explicitly at the end of this method instead.
			kValueItemExBox1.ComboBoxValue.SelectedIndexChanged += new EventHandler(ComboBoxValue_SelectedIndexChanged);

			//参数2
			label2.Text = SystemFile.KTranslator.GetTranslatorWord("全图处理", "FullImage");
			// No range arguments are passed, so range judging is turned off and the CFG button
			// stays hidden for this switch.
			IniValueItemExBox(kValueItemExBox2, "FullImageEnable", null, _parameterForm);
			// Box 2 follows the same subscribe-then-update order as box 1, but changing its index
			// does not relayout the panel.
			kValueItemExBox2.ComboBoxValue.SelectedObjectEvent += new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox2_SelectedObjectEvent);
			// Invoked after the box 2 handler is attached, matching the order used for box 1.
			kValueItemExBox2.ComboBoxValue.UpdataSelectedObjectEvent(null);

            // Must come last, because ProcessMode reads the ProcessType entry bound just above.
            UpDataProcessModeParam();
		}

        /// <summary>
        /// Chooses rows 3 to 8 from the current ProcessMode string. Each case sets every label and
        /// box it uses to visible, gives the labels translated text, rebinds the boxes to that
        /// mode's keys, and hides the unused rows. A mode string that matches no case, including
        /// the empty string returned for a missing entry, leaves the panel exactly as it was.
        /// </summary>
        private void UpDataProcessModeParam()
        {
            if (_tool == null)
                return;
            // The case strings must match the keys added to box 1's list in
            // kValueItemExBox1_SelectedObjectEvent. A new mode needs a case here and an entry
            // there.
            switch (ProcessMode)
            {
                // Gray conversion takes no extra parameters, so every row from 3 to 8 is hidden.
                case "KColorToGray":
                    label3.Visible = false;
                    label4.Visible = false;
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox3.Visible = false;
                    kValueItemExBox4.Visible = false;
                    kValueItemExBox5.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Uses three rows: threshold type combo (box 3) plus lower and upper bounds (boxes
                // 4 and 5), each limited to 0..255 in steps of 1.
                case "KThreshold":
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("阈值类型", "T-Type");
                    label4.Visible = true;
                    label4.Text = SystemFile.KTranslator.GetTranslatorWord("阈值下限", "T-Min");
                    label5.Visible = true;
                    label5.Text = SystemFile.KTranslator.GetTranslatorWord("阈值上限", "T-Max");
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox3.Visible = true;
                    IniValueItemExBox(kValueItemExBox3, "ThresholdTypes", null, _parameterForm);
                    // Removing before adding keeps exactly one subscription while this case runs
                    // on every mode change. Delegates built from the same instance method compare
                    // equal, so the removal matches the earlier addition.
                    kValueItemExBox3.ComboBoxValue.SelectedObjectEvent -= new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox3_SelectedObjectEvent);
                    kValueItemExBox3.ComboBoxValue.SelectedObjectEvent += new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox3_SelectedObjectEvent);
                    // Invoked only after the handler is attached, as with boxes 1 and 2.
                    kValueItemExBox3.ComboBoxValue.UpdataSelectedObjectEvent(null);
                    // Index changes on box 3 only set _isSelected; they never relayout the panel.
                    kValueItemExBox3.ComboBoxValue.SelectedIndexChanged -= new EventHandler(ComboBoxValue1_SelectedIndexChanged);
                    kValueItemExBox3.ComboBoxValue.SelectedIndexChanged += new EventHandler(ComboBoxValue1_SelectedIndexChanged);
                    kValueItemExBox4.Visible = true;
                    // Range judging is on: min 0, max 255, track step 1, and the CFG button
                    // becomes visible.
                    IniValueItemExBox(kValueItemExBox4, "MinThreshold", null, _parameterForm, true, 0, 255, 1);
                    kValueItemExBox5.Visible = true;
                    IniValueItemExBox(kValueItemExBox5, "MaxThreshold", null, _parameterForm, true, 0, 255, 1);
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Reuses the threshold rows 3 to 5 and adds a morphology type combo (box 6) and a
                // kernel size (box 7, range 1..100).
                case "KMorphology":
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("阈值类型", "T-Type");
                    label4.Visible = true;
                    label4.Text = SystemFile.KTranslator.GetTranslatorWord("阈值下限", "T-Min");
                    label5.Visible = true;
                    label5.Text = SystemFile.KTranslator.GetTranslatorWord("阈值上限", "T-Max");
                    label6.Visible = true;
                    label6.Text = SystemFile.KTranslator.GetTranslatorWord("形态学类型", "M-Type");
                    label7.Visible = true;
                    label7.Text = SystemFile.KTranslator.GetTranslatorWord("内核尺寸", "Kernel");
                    label8.Visible = false;
                    kValueItemExBox3.Visible = true;
                    IniValueItemExBox(kValueItemExBox3, "ThresholdTypes", null, _parameterForm);
                    kValueItemExBox3.ComboBoxValue.SelectedObjectEvent -= new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox3_SelectedObjectEvent);
                    kValueItemExBox3.ComboBoxValue.SelectedObjectEvent += new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox3_SelectedObjectEvent);
                    kValueItemExBox3.ComboBoxValue.UpdataSelectedObjectEvent(null);
                    kValueItemExBox3.ComboBoxValue.SelectedIndexChanged -= new EventHandler(ComboBoxValue1_SelectedIndexChanged);
                    kValueItemExBox3.ComboBoxValue.SelectedIndexChanged += new EventHandler(ComboBoxValue1_SelectedIndexChanged);
                    kValueItemExBox4.Visible = true;
                    IniValueItemExBox(kValueItemExBox4, "MinThreshold", null, _parameterForm, true, 0, 255, 1);
                    kValueItemExBox5.Visible = true;
                    IniValueItemExBox(kValueItemExBox5, "MaxThreshold", null, _parameterForm, true, 0, 255, 1);
                    kValueItemExBox6.Visible = true;
                    IniValueItemExBox(kValueItemExBox6, "MorphTypes", null, _parameterForm);
                    // Same remove-then-add pattern as box 3, so repeated mode switches never stack
                    // handlers on box 6.
                    kValueItemExBox6.ComboBoxValue.SelectedObjectEvent -= new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox6_SelectedObjectEvent);
                    kValueItemExBox6.ComboBoxValue.SelectedObjectEvent += new KI.ProgramEx.UI.KComboBox.SelectedObjectDelegate(kValueItemExBox6_SelectedObjectEvent);
                    kValueItemExBox6.ComboBoxValue.UpdataSelectedObjectEvent(null);
                    // Box 6 shares ComboBoxValue1_SelectedIndexChanged with box 3, so a pick in
                    // either one sets the same flag.
                    kValueItemExBox6.ComboBoxValue.SelectedIndexChanged -= new EventHandler(ComboBoxValue1_SelectedIndexChanged);
                    kValueItemExBox6.ComboBoxValue.SelectedIndexChanged += new EventHandler(ComboBoxValue1_SelectedIndexChanged);
                    kValueItemExBox7.Visible = true;
                    // Kernel is bound here to the "Kernel" key, with range 1..100 and step 1.
                    IniValueItemExBox(kValueItemExBox7, "Kernel", null, _parameterForm, true, 1, 100, 1);
                    kValueItemExBox8.Visible = false;
                    break;
                // Writes SigmaS = 30 before binding, so any stored SigmaS is overwritten each time
                // this mode is applied, including when Tool is set again.
                case "KEdgePreservingFilter":
                    IObjectValue o1 = Tool.InputParam.get("SigmaS");
                    // A missing SigmaS entry only skips the default; box 3 is still bound to that
                    // key below.
                    if (o1 != null)
                    {
                        o1.Double = 30;
                    }
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("阈值1", "SigmaS");
                    label4.Visible = true;
                    label4.Text = SystemFile.KTranslator.GetTranslatorWord("阈值2", "SigmaR");
                    label5.Visible = true;
                    label5.Text = SystemFile.KTranslator.GetTranslatorWord("迭代次数", "Iteration");
                    kValueItemExBox3.Visible = true;
                    // SigmaS, SigmaR and Iteration are bound without a range, so range judging is
                    // off and the CFG buttons stay hidden.
                    IniValueItemExBox(kValueItemExBox3, "SigmaS", null, _parameterForm);
                    kValueItemExBox4.Visible = true;
                    IniValueItemExBox(kValueItemExBox4, "SigmaR", null, _parameterForm);
                    kValueItemExBox5.Visible = true;
                    IniValueItemExBox(kValueItemExBox5, "Iteration", null, _parameterForm);
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Median blur uses one row, the kernel size, limited to 1..100.
                case "KMedianBlur":
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("内核尺寸", "Kernel");
                    kValueItemExBox3.Visible = true;
                    IniValueItemExBox(kValueItemExBox3, "Kernel", null, _parameterForm, true, 1, 100, 1);
                    label4.Visible = false;
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox4.Visible = false;
                    kValueItemExBox5.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Gaussian blur binds SigmaS and SigmaR without range checks, and the kernel size
                // with range 1..100.
                case "KGaussianBlur":
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("标准偏差X", "SigmaS");
                    label4.Visible = true;
                    label4.Text = SystemFile.KTranslator.GetTranslatorWord("标准偏差Y", "SigmaR");
                    label5.Visible = true;
                    label5.Text = SystemFile.KTranslator.GetTranslatorWord("内核尺寸", "Kernel");
                    kValueItemExBox3.Visible = true;
                    IniValueItemExBox(kValueItemExBox3, "SigmaS", null, _parameterForm);
                    kValueItemExBox4.Visible = true;
                    IniValueItemExBox(kValueItemExBox4, "SigmaR", null, _parameterForm);
                    kValueItemExBox5.Visible = true;
                    IniValueItemExBox(kValueItemExBox5, "Kernel", null, _parameterForm, true, 1, 100, 1);
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Bilateral filter limits SigmaS and SigmaR to 1..1000 and the kernel size to
                // 1..100, each in steps of 1.
                case "KBilateralFilter":
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("值域", "SigmaC");
                    label4.Visible = true;
                    label4.Text = SystemFile.KTranslator.GetTranslatorWord("空域", "SigmaS");
                    label5.Visible = true;
                    label5.Text = SystemFile.KTranslator.GetTranslatorWord("计算半径", "Kernel");
                    kValueItemExBox3.Visible = true;
                    IniValueItemExBox(kValueItemExBox3, "SigmaS", null, _parameterForm, true, 1, 1000, 1);
                    kValueItemExBox4.Visible = true;
                    IniValueItemExBox(kValueItemExBox4, "SigmaR", null, _parameterForm, true, 1, 1000, 1);
                    kValueItemExBox5.Visible = true;
                    IniValueItemExBox(kValueItemExBox5, "Kernel", null, _parameterForm, true, 1, 100, 1);
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Box filter uses one kernel row with the same 1..100 range as median blur.
                case "KBlurFilter":
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("内核尺寸", "Kernel");
                    kValueItemExBox3.Visible = true;
                    IniValueItemExBox(kValueItemExBox3, "Kernel", null, _parameterForm, true, 1, 100, 1);
                    label4.Visible = false;
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox4.Visible = false;
                    kValueItemExBox5.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Sets SigmaS = 0.5 before binding, which replaces any stored value each time this
                // mode is applied.
                case "KContrastEnhancement":
                    IObjectValue o2 = Tool.InputParam.get("SigmaS");
                    if (o2 != null)
                    {
                        o2.Double = 0.5;
                    }
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("对比度", "SigmaS");
                    label4.Visible = true;
                    label4.Text = SystemFile.KTranslator.GetTranslatorWord("亮度", "SigmaR");
                    kValueItemExBox3.Visible = true;
                    // Fractional step: with range 0..100 and step 0.1, the box moves SigmaS from
                    // 0.5 to 0.6 per step.
                    IniValueItemExBox(kValueItemExBox3, "SigmaS", null, _parameterForm, true, 0, 100, 0.1);
                    kValueItemExBox4.Visible = true;
                    IniValueItemExBox(kValueItemExBox4, "SigmaR", null, _parameterForm, true, 0, 100, 0.1);
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox5.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
                // Gamma resets SigmaS to 0.5 on every layout pass and exposes only that one row.
                case "KGamma":
                    IObjectValue o3 = Tool.InputParam.get("SigmaS");
                    if (o3 != null)
                    {
                        o3.Double = 0.5;
                    }
                    label3.Visible = true;
                    label3.Text = SystemFile.KTranslator.GetTranslatorWord("伽马值", "SigmaS");
                    kValueItemExBox3.Visible = true;
                    // Range 0..100 with step 0.1, the same settings as the contrast row.
                    IniValueItemExBox(kValueItemExBox3, "SigmaS", null, _parameterForm, true, 0, 100, 0.1);
                    label4.Visible = false;
                    label5.Visible = false;
                    label6.Visible = false;
                    label7.Visible = false;
                    label8.Visible = false;
                    kValueItemExBox4.Visible = false;
                    kValueItemExBox5.Visible = false;
                    kValueItemExBox6.Visible = false;
                    kValueItemExBox7.Visible = false;
                    kValueItemExBox8.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Binds one value box to the InputParam entry found by keyName and hides the
        /// reference-value button. It can also attach an Enter handler and set the parameter form
        /// as the Tag. With rangeJudgeEnable false, range judging is switched off and the method
        /// returns early, ignoring minValue, maxValue and trackStep. Otherwise the CFG button is
        /// shown and the range and step are applied, for example MinThreshold with 0, 255 and 1.
        /// </summary>
        private void IniValueItemExBox(KValueItemExBox valueItemExBox, string keyName, EventHandler valueItemExBoxEnter, KParameterForm parameterForm, bool rangeJudgeEnable = false, double minValue = 0, double maxValue = 255, double trackStep = 1)
		{ 
			// getOValueFromKey is used here, while the property getters use get. The box is
			// rebound on every call, so switching modes moves it from one entry to another.
			valueItemExBox.SelectedObject = _tool.InputParam.getOValueFromKey(keyName);
			valueItemExBox.ButtonRefValue.Visible = false;
			valueItemExBox.ButtonCFG.Visible = false;

			// Each non-null handler is added again on every call. All calls in this class pass
			// null, so nothing is added here.
			if (valueItemExBoxEnter != null)
				valueItemExBox.Enter += new EventHandler(valueItemExBoxEnter);

			// A null form leaves any earlier Tag on the box unchanged.
			if (parameterForm != null)
			{
				valueItemExBox.Tag = parameterForm;
			}

			if (!rangeJudgeEnable)
			{
				valueItemExBox.RangeJudgeEnable = false;
				return;
			}

			// The CFG button is hidden a few lines above, so it ends up visible only on this
			// ranged path.
			valueItemExBox.ButtonCFG.Visible = true;
			valueItemExBox.RangeJudgeEnable = true;
			valueItemExBox.RangeJudgeMinValue = minValue;
			valueItemExBox.RangeJudgeMaxValue = maxValue;
			valueItemExBox.TrackStep = trackStep;
		}

        /// <summary>
        /// Attached only to the mode combo (box 1), so changing the mode is the one event that
        /// reshapes the panel.
        /// </summary>
        private void ComboBoxValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips the layout while the panel is hidden or has no tool, so changes made then do
            // not relayout the panel.
            if (Visible == false || _tool == null)
                return;
            UpDataProcessModeParam();
        }

        /// <summary>
        /// Attached to boxes 3 and 6 only. It records that the user picked an item, so the next
        /// SelectedObjectEvent skips its rebuild and leaves the pick in place.
        /// </summary>
        private void ComboBoxValue1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Visible == false || _tool == null)
                return;
            // Only set while the panel is visible and has a tool; the next SelectedObjectEvent
            // handler to run clears it.
            _isSelected = true;
        }

        /// <summary>
        /// Rebuilds box 1's list of processing modes unless _isSelected is set, in which case it
        /// clears the flag and keeps the list. It returns true on both paths.
        /// </summary>
        private bool kValueItemExBox1_SelectedObjectEvent(object sender)
        {
            if (_isSelected)
            {
                _isSelected = false;
                return true;
            }
            // Saved before the list is cleared, so the user's current choice can be put back after
            // the rebuild.
            string text = kValueItemExBox1.ComboBoxValue.Text;       

            // DataSource is detached first, before Items.Clear runs.
            kValueItemExBox1.ComboBoxValue.DataSource = null;
            kValueItemExBox1.ComboBoxValue.Items.Clear();
            // For each mode it calls AddSortItem with the translated word and then adds the raw
            // key to Items, always in the same fixed order. The keys match the case strings in
            // UpDataProcessModeParam.
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("彩色转灰度", "KColorToGray"),null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KColorToGray");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("二值化", "KThreshold"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KThreshold");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("形态学处理", "KMorphology"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KMorphology");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("边缘保护滤波", "KEdgePreservingFilter"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KEdgePreservingFilter");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("中值滤波", "KMedianBlur"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KMedianBlur");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("高斯滤波", "KGaussianBlur"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KGaussianBlur");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("均值滤波", "KBlurFilter"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KBlurFilter");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("对比度增强", "KContrastEnhancement"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KContrastEnhancement");
            kValueItemExBox1.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("伽马变换", "KGamma"), null);
            kValueItemExBox1.ComboBoxValue.Items.Add("KGamma");

            // An empty saved text means nothing was chosen, so index 0 is selected. Otherwise the
            // saved text is set back onto the combo.
            if (string.IsNullOrEmpty(text))
            {
                kValueItemExBox1.ComboBoxValue.SelectedIndex = 0;
            }
            else
            {
                kValueItemExBox1.ComboBoxValue.Text = text;
            }

            return true;
        }
        /// <summary>
        /// Rebuilds box 2's two-entry True/False list under the same _isSelected rule as box 1.
        /// </summary>
        private bool kValueItemExBox2_SelectedObjectEvent(object sender)
        {
            if (_isSelected)
            {
                _isSelected = false;
                return true;
            }
            // Saved so the current choice survives the list rebuild below.
            string text = kValueItemExBox2.ComboBoxValue.Text;

            kValueItemExBox2.ComboBoxValue.DataSource = null;
            kValueItemExBox2.ComboBoxValue.Items.Clear();
            kValueItemExBox2.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("启用", "True"), null);
            kValueItemExBox2.ComboBoxValue.Items.Add("True");
            kValueItemExBox2.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("禁用", "False"), null);
            kValueItemExBox2.ComboBoxValue.Items.Add("False");
           
            // Falls back to index 0 when nothing was chosen before the rebuild.
            if (string.IsNullOrEmpty(text))
            {
                kValueItemExBox2.ComboBoxValue.SelectedIndex = 0;
            }
            else
            {
                kValueItemExBox2.ComboBoxValue.Text = text;
            }

            return true;
        }
        /// <summary>
        /// Rebuilds box 3's list of eight threshold types under the shared _isSelected rule.
        /// </summary>
        private bool kValueItemExBox3_SelectedObjectEvent(object sender)
        {
            if (_isSelected)
            {
                _isSelected = false;
                return true;
            }
            // Saved before clearing so the chosen threshold type is kept across the rebuild.
            string text = kValueItemExBox3.ComboBoxValue.Text;

            kValueItemExBox3.ComboBoxValue.DataSource = null;
            kValueItemExBox3.ComboBoxValue.Items.Clear();
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("二进制阈值化", "Binary"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("Binary");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("反二进制阈值化", "BinaryInv"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("BinaryInv");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("截断阈值化", "Trunc"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("Trunc");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("阈值化为0", "Tozero"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("Tozero");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("反阈值化为0", "TozeroInv"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("TozeroInv");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("掩码", "Mask"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("Mask");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("Otsu（大津法）", "Otsu"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("Otsu");
            kValueItemExBox3.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("Triangle（三角法）", "Triangle"), null);
            kValueItemExBox3.ComboBoxValue.Items.Add("Triangle");
           
            // Index 0 is used only when nothing was chosen before the rebuild.
            if (string.IsNullOrEmpty(text))
            {
                kValueItemExBox3.ComboBoxValue.SelectedIndex = 0;
            }
            else
            {
                kValueItemExBox3.ComboBoxValue.Text = text;
            }

            return true;
        }
        /// <summary>
        /// Rebuilds box 6's list of eight morphology operations. It is used only in KMorphology
        /// mode.
        /// </summary>
        private bool kValueItemExBox6_SelectedObjectEvent(object sender)
        {
            if (_isSelected)
            {
                _isSelected = false;
                return true;
            }
            // Saved so the chosen morphology type survives the rebuild.
            string text = kValueItemExBox6.ComboBoxValue.Text;

            kValueItemExBox6.ComboBoxValue.DataSource = null;
            kValueItemExBox6.ComboBoxValue.Items.Clear();
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("黑帽", "BlackHat"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("BlackHat");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("闭运算", "Close"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("Close");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("膨胀", "Dilate"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("Dilate");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("腐蚀", "Erode"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("Erode");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("梯度", "Gradient"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("Gradient");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("Hit-Miss", "HitMiss"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("HitMiss");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("开运算", "Open"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("Open");
            kValueItemExBox6.ComboBoxValue.AddSortItem(SystemFile.KTranslator.GetTranslatorWord("顶帽", "TopHat"), null);
            kValueItemExBox6.ComboBoxValue.Items.Add("TopHat");



            // Selects index 0 when no earlier text exists; otherwise the saved text is restored.
            if (string.IsNullOrEmpty(text))
            {
                kValueItemExBox6.ComboBoxValue.SelectedIndex = 0;
            }
            else
            {
                kValueItemExBox6.ComboBoxValue.Text = text;
            }

            return true;
        }

        /// <summary>
        /// Attached to Load in InitializeComponent but does nothing, so all setup happens through
        /// the Tool setter.
        /// </summary>
        private void BasicParameters_Load(object sender, EventArgs e)
        {

        }

        private void BasicParameters_Enter(object sender, EventArgs e)
        {

        }
    }
}
