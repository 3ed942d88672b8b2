namespace KiImageProcessOCV
{
    partial class BasicParameters
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.kInputRefBox1 = new BaseControl.KInputRefBox();
            this.kValueItemExBox1 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.kValueItemExBox2 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.kValueItemExBox3 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.kValueItemExBox4 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.kValueItemExBox5 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.label6 = new System.Windows.Forms.Label();
            this.kValueItemExBox6 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.label7 = new System.Windows.Forms.Label();
            this.kValueItemExBox7 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.label8 = new System.Windows.Forms.Label();
            this.kValueItemExBox8 = new KI.ProgramEx.ItemUI.KValueItemExBox();
            this.SuspendLayout();
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.label9.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label9.Location = new System.Drawing.Point(15, 15);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(74, 21);
            this.label9.TabIndex = 46;
            this.label9.Text = "基本参数";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label10.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label10.Location = new System.Drawing.Point(30, 55);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 20);
            this.label10.TabIndex = 47;
            this.label10.Text = "图像引用";
            // 
            // kInputRefBox1
            // 
            this.kInputRefBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kInputRefBox1.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kInputRefBox1.Location = new System.Drawing.Point(122, 55);
            this.kInputRefBox1.Name = "kInputRefBox1";
            this.kInputRefBox1.Size = new System.Drawing.Size(337, 27);
            this.kInputRefBox1.TabIndex = 73;
            this.kInputRefBox1.Tool = null;
            this.kInputRefBox1.ToolCurrentSelect = null;
            this.kInputRefBox1.ToolTextBoxValue = "";
            // 
            // kValueItemExBox1
            // 
            this.kValueItemExBox1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox1.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox1.BorderWidth = 1;
            this.kValueItemExBox1.ControlRectangle = null;
            this.kValueItemExBox1.DValuesTVBox = null;
            this.kValueItemExBox1.HideEnable = true;
            this.kValueItemExBox1.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox1.IsDragIn = false;
            this.kValueItemExBox1.IsExpansion = false;
            this.kValueItemExBox1.IsOnlyRead = false;
            this.kValueItemExBox1.IsTreeModel = false;
            this.kValueItemExBox1.Location = new System.Drawing.Point(122, 95);
            this.kValueItemExBox1.Name = "kValueItemExBox1";
            this.kValueItemExBox1.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox1.SelectedObject = null;
            this.kValueItemExBox1.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox1.TabIndex = 74;
            this.kValueItemExBox1.TrackStep = 1D;
            this.kValueItemExBox1.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label1.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label1.Location = new System.Drawing.Point(30, 95);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 20);
            this.label1.TabIndex = 47;
            this.label1.Text = "处理模式";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label2.Location = new System.Drawing.Point(30, 135);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 20);
            this.label2.TabIndex = 47;
            this.label2.Text = "阈值模式";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label3.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label3.Location = new System.Drawing.Point(30, 175);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 20);
            this.label3.TabIndex = 47;
            this.label3.Text = "图像引用";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label4.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label4.Location = new System.Drawing.Point(30, 215);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 20);
            this.label4.TabIndex = 47;
            this.label4.Text = "图像引用";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label5.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label5.Location = new System.Drawing.Point(30, 255);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 20);
            this.label5.TabIndex = 47;
            this.label5.Text = "图像引用";
            // 
            // kValueItemExBox2
            // 
            this.kValueItemExBox2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox2.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox2.BorderWidth = 1;
            this.kValueItemExBox2.ControlRectangle = null;
            this.kValueItemExBox2.DValuesTVBox = null;
            this.kValueItemExBox2.HideEnable = true;
            this.kValueItemExBox2.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox2.IsDragIn = false;
            this.kValueItemExBox2.IsExpansion = false;
            this.kValueItemExBox2.IsOnlyRead = false;
            this.kValueItemExBox2.IsTreeModel = false;
            this.kValueItemExBox2.Location = new System.Drawing.Point(122, 135);
            this.kValueItemExBox2.Name = "kValueItemExBox2";
            this.kValueItemExBox2.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox2.SelectedObject = null;
            this.kValueItemExBox2.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox2.TabIndex = 75;
            this.kValueItemExBox2.TrackStep = 1D;
            this.kValueItemExBox2.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // kValueItemExBox3
            // 
            this.kValueItemExBox3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox3.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox3.BorderWidth = 1;
            this.kValueItemExBox3.ControlRectangle = null;
            this.kValueItemExBox3.DValuesTVBox = null;
            this.kValueItemExBox3.HideEnable = true;
            this.kValueItemExBox3.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox3.IsDragIn = false;
            this.kValueItemExBox3.IsExpansion = false;
            this.kValueItemExBox3.IsOnlyRead = false;
            this.kValueItemExBox3.IsTreeModel = false;
            this.kValueItemExBox3.Location = new System.Drawing.Point(122, 175);
            this.kValueItemExBox3.Name = "kValueItemExBox3";
            this.kValueItemExBox3.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox3.SelectedObject = null;
            this.kValueItemExBox3.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox3.TabIndex = 76;
            this.kValueItemExBox3.TrackStep = 1D;
            this.kValueItemExBox3.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // kValueItemExBox4
            // 
            this.kValueItemExBox4.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox4.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox4.BorderWidth = 1;
            this.kValueItemExBox4.ControlRectangle = null;
            this.kValueItemExBox4.DValuesTVBox = null;
            this.kValueItemExBox4.HideEnable = true;
            this.kValueItemExBox4.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox4.IsDragIn = false;
            this.kValueItemExBox4.IsExpansion = false;
            this.kValueItemExBox4.IsOnlyRead = false;
            this.kValueItemExBox4.IsTreeModel = false;
            this.kValueItemExBox4.Location = new System.Drawing.Point(122, 215);
            this.kValueItemExBox4.Name = "kValueItemExBox4";
            this.kValueItemExBox4.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox4.SelectedObject = null;
            this.kValueItemExBox4.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox4.TabIndex = 77;
            this.kValueItemExBox4.TrackStep = 1D;
            this.kValueItemExBox4.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // kValueItemExBox5
            // 
            this.kValueItemExBox5.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox5.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox5.BorderWidth = 1;
            this.kValueItemExBox5.ControlRectangle = null;
            this.kValueItemExBox5.DValuesTVBox = null;
            this.kValueItemExBox5.HideEnable = true;
            this.kValueItemExBox5.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox5.IsDragIn = false;
            this.kValueItemExBox5.IsExpansion = false;
            this.kValueItemExBox5.IsOnlyRead = false;
            this.kValueItemExBox5.IsTreeModel = false;
            this.kValueItemExBox5.Location = new System.Drawing.Point(122, 255);
            this.kValueItemExBox5.Name = "kValueItemExBox5";
            this.kValueItemExBox5.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox5.SelectedObject = null;
            this.kValueItemExBox5.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox5.TabIndex = 78;
            this.kValueItemExBox5.TrackStep = 1D;
            this.kValueItemExBox5.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label6.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label6.Location = new System.Drawing.Point(30, 295);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 20);
            this.label6.TabIndex = 47;
            this.label6.Text = "图像引用";
            // 
            // kValueItemExBox6
            // 
            this.kValueItemExBox6.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox6.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox6.BorderWidth = 1;
            this.kValueItemExBox6.ControlRectangle = null;
            this.kValueItemExBox6.DValuesTVBox = null;
            this.kValueItemExBox6.HideEnable = true;
            this.kValueItemExBox6.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox6.IsDragIn = false;
            this.kValueItemExBox6.IsExpansion = false;
            this.kValueItemExBox6.IsOnlyRead = false;
            this.kValueItemExBox6.IsTreeModel = false;
            this.kValueItemExBox6.Location = new System.Drawing.Point(122, 295);
            this.kValueItemExBox6.Name = "kValueItemExBox6";
            this.kValueItemExBox6.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox6.SelectedObject = null;
            this.kValueItemExBox6.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox6.TabIndex = 79;
            this.kValueItemExBox6.TrackStep = 1D;
            this.kValueItemExBox6.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label7.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label7.Location = new System.Drawing.Point(30, 335);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(65, 20);
            this.label7.TabIndex = 47;
            this.label7.Text = "图像引用";
            // 
            // kValueItemExBox7
            // 
            this.kValueItemExBox7.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox7.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox7.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox7.BorderWidth = 1;
            this.kValueItemExBox7.ControlRectangle = null;
            this.kValueItemExBox7.DValuesTVBox = null;
            this.kValueItemExBox7.HideEnable = true;
            this.kValueItemExBox7.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox7.IsDragIn = false;
            this.kValueItemExBox7.IsExpansion = false;
            this.kValueItemExBox7.IsOnlyRead = false;
            this.kValueItemExBox7.IsTreeModel = false;
            this.kValueItemExBox7.Location = new System.Drawing.Point(122, 335);
            this.kValueItemExBox7.Name = "kValueItemExBox7";
            this.kValueItemExBox7.Padding = new System.Windows.Forms.Padding(1);
            this.kValueItemExBox7.SelectedObject = null;
            this.kValueItemExBox7.Size = new System.Drawing.Size(337, 27);
            this.kValueItemExBox7.TabIndex = 80;
            this.kValueItemExBox7.TrackStep = 1D;
            this.kValueItemExBox7.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("微软雅黑", 10F);
            this.label8.ForeColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.label8.Location = new System.Drawing.Point(30, 375);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 20);
            this.label8.TabIndex = 47;
            this.label8.Text = "图像引用";
            // 
            // kValueItemExBox8
            // 
            this.kValueItemExBox8.BackColor = System.Drawing.Color.WhiteSmoke;
            this.kValueItemExBox8.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.kValueItemExBox8.BorderColor = System.Drawing.Color.FromArgb(78, 162, 251);
            this.kValueItemExBox8.BorderWidth = 1;
            this.kValueItemExBox8.ControlRectangle = null;
            this.kValueItemExBox8.DValuesTVBox = null;
            this.kValueItemExBox8.HideEnable = true;
            this.kValueItemExBox8.IsButtonCFGVisibleFlag = false;
            this.kValueItemExBox8.IsDragIn = false;
            this.kValueItemExBox8.IsExpansion = false;
            this.kValueItemExBox8.IsOnlyRead = false;
            this.kValueItemExBox8.IsTreeModel = false;
            this.kValueItemExBox8.Location = new System.Drawing.Point(122, 375);
            this.kValueItemExBox8.Name = "kValueItemExBox8";
            this.kValueItemExBox8.SelectedObject = null;
            this.kValueItemExBox8.Size = new System.Drawing.Size(337, 26);
            this.kValueItemExBox8.TabIndex = 81;
            this.kValueItemExBox8.TrackStep = 1D;
            this.kValueItemExBox8.ValueItemBoxTextValueType = default(KI.ProgramEx.ItemUI.KValueItemBoxTextValueType);
            // 
            // BasicParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.kValueItemExBox8);
            this.Controls.Add(this.kValueItemExBox7);
            this.Controls.Add(this.kValueItemExBox6);
            this.Controls.Add(this.kValueItemExBox5);
            this.Controls.Add(this.kValueItemExBox4);
            this.Controls.Add(this.kValueItemExBox3);
            this.Controls.Add(this.kValueItemExBox2);
            this.Controls.Add(this.kValueItemExBox1);
            this.Controls.Add(this.kInputRefBox1);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Name = "BasicParameters";
            this.Size = new System.Drawing.Size(509, 486);
            this.Load += new System.EventHandler(this.BasicParameters_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public KI.ProgramEx.UI.KTextBoxEx textBoxInfor;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private BaseControl.KInputRefBox kInputRefBox1;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox2;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox3;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox4;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox5;
        private System.Windows.Forms.Label label6;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox6;
        private System.Windows.Forms.Label label7;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox7;
        private System.Windows.Forms.Label label8;
        private KI.ProgramEx.ItemUI.KValueItemExBox kValueItemExBox8;
    }
}
