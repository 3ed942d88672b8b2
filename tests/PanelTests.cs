/*
 * Drives the tool's parameter windows through their WinForms controls. Each test opens a form with
 * ShowParameter or User2Button, picks the newest open instance of that form type, edits rows found
 * by control name, then checks the tool's properties or output. The form is closed in finally, so
 * a failed assert does not leave it open for the next test's lookup. The constructor pins the UI
 * culture so label and button texts compare as fixed strings.
 */
using KI.ProgramEx;
using KI.ProgramEx.ItemUI;
using KI.Vision.VisionUI;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static KiImageProcessOCV.Tests.TestImages;

namespace KiImageProcessOCV.Tests
{
    public class PanelTests
    {
        public PanelTests()
        {
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>
        /// Last picks the most recently opened form of the type. It throws when none is open.
        /// </summary>
        private static T Opened<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last();
        }

        /// <summary>
        /// A missing name gives null here, so the failure only appears at the next member access.
        /// </summary>
        private static KValueItemExBox Row(Control panel, int row)
        {
            return (KValueItemExBox)panel.Controls["kValueItemExBox" + row];
        }

        [Fact]
        public void PickingAModeInThePanelRelaysTheRowsAndWritesTheTool()
        {
            KImageProcessOCV tool = Tool(Gray(20, 20, (x, y) => x * 10), "KColorToGray");
            tool.ShowParameter();
            KParameterForm form = Opened<KParameterForm>();
            try
            {
                Assert.Equal("KImageProcessOCV", form.TitleText);
                TabPage page = form.ParameterBox.TabControl.TabPages[0];
                Assert.Equal("基础参数", page.Text);
                Control panel = page.Controls.OfType<BasicParameters>().Single();
                // In KColorToGray mode row 3 is hidden, and only the Hist button is offered.
                Assert.False(Row(panel, 3).Visible);
                Assert.Equal(new[] { "Hist" }, form.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Select(b => b.Text));

                // Picking KThreshold by index writes ProcessMode and relays the rows: label4
                // becomes T-Min, row 4 binds MinThreshold, row 5 shows and row 6 hides.
                Row(panel, 1).ComboBoxValue.SelectedIndex = Row(panel, 1).ComboBoxValue.Items.IndexOf("KThreshold");
                Assert.Equal("KThreshold", tool.ProcessMode);
                Assert.Equal("T-Min", panel.Controls["label4"].Text);
                Assert.True(Row(panel, 5).Visible);
                Assert.False(Row(panel, 6).Visible);
                Assert.Same(tool.InputParam.get("MinThreshold"), Row(panel, 4).SelectedObject);
                // Switching modes away and back by Text must not stack handlers. Reflection reads
                // the private event field of row 3's combo box and expects exactly one subscriber.
                Row(panel, 1).ComboBoxValue.Text = "KMorphology";
                Row(panel, 1).ComboBoxValue.Text = "KThreshold";
                FieldInfo builders = typeof(KI.ProgramEx.UI.KComboBox).GetField("SelectedObjectEvent", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Single(((System.Delegate)builders.GetValue(Row(panel, 3).ComboBoxValue)).GetInvocationList());

                Row(panel, 4).TextBoxValue.Text = "95";
                Row(panel, 4).CommitText();
                // Row 2 writes FullImageEnable. It is set back to True before Execute.
                Row(panel, 2).ComboBoxValue.Text = "False";
                Assert.False(tool.FullImageEnable);
                Row(panel, 2).ComboBoxValue.Text = "True";
                tool.Execute();
                // The input holds x * 10, so x = 9 is 90 and x = 10 is 100. They land at 0 and
                // 255, which places the committed 95 between them.
                Assert.Equal(new[] { 0, 255 }, new[] { At(Output(tool), 9, 0), At(Output(tool), 10, 0) });
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void NumberRowsWriteWithinTheirRangeAfterAModeChange()
        {
            KImageProcessOCV tool = Tool(Gray(8, 8, (x, y) => 0), "KThreshold");
            tool.ShowParameter();
            KParameterForm form = Opened<KParameterForm>();
            try
            {
                Control panel = form.ParameterBox.TabControl.TabPages[0].Controls[0];
                // 300 is above the range, and the committed value clamps to 255.
                Row(panel, 5).TextBoxValue.Text = "300";
                Row(panel, 5).CommitText();
                Assert.Equal(255, tool.MaxThreshold);

                // After passing through another mode, row 3 is rebound to Kernel. 500 then clamps
                // to Kernel's own limit of 100, not to the threshold's.
                Row(panel, 1).ComboBoxValue.Text = "KEdgePreservingFilter";
                Row(panel, 1).ComboBoxValue.Text = "KMedianBlur";
                Assert.Same(tool.InputParam.get("Kernel"), Row(panel, 3).SelectedObject);
                Row(panel, 3).TextBoxValue.Text = "500";
                Row(panel, 3).CommitText();
                Assert.Equal(100, tool.InputParam.get("Kernel").Int);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void HistogramGuideLinesSetTheThresholds()
        {
            // Half of the 10 × 10 pixels read 40 and half read 200, so each of those histogram
            // bins holds 50.
            KImageProcessOCV tool = Tool(Gray(10, 10, (x, y) => x < 5 ? 40 : 200), "KThreshold");
            tool.User2Button();
            HistChartForm hist = Opened<HistChartForm>();
            try
            {
                Assert.Equal(new float[] { 50, 50 }, new[] { hist.Histogram[40], hist.Histogram[200] });
                hist.MoveGuideLine(0, 60);
                hist.MoveGuideLine(1, 300);
                Assert.Equal(new[] { 60.0, 255.0 }, new[] { tool.MinThreshold, tool.MaxThreshold });
            }
            finally
            {
                hist.Close();
            }
        }
    }
}
