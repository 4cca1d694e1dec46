/*
 * A modal dialog that collects two match tolerances and a few flags, then writes accepted values
 * into shared static fields on Global. The constructor flag picks one of two modes, and on Load,
 * Init shows or hides controls for that mode and fills them from Global. Either yes button
 * validates both tolerances, stores them, sets DialogResult.Yes and closes, while No only sets
 * DialogResult.No.
 */
using System;
using System.Windows.Forms;

namespace Elletro
{
    public class ReverseSetOpt : Form
    {
        /// <summary>
        /// True by default; false selects the mode that shows btn_yes2 in Init.
        /// </summary>
        private bool _bReverse;
        private System.ComponentModel.IContainer components;
        private CheckBox chk_checkBounding;
        private ComboBox cmb_branchAllowDist;
        private Label label3;
        private Button btn_no;
        private Label lbl_text;
        private Button btn_yes;
        private ComboBox cmb_allowDist;
        private Label label2;
        private Label label1;
        private CheckBox chk_createDefaultLayer;
        private Button btn_yes2;

        public ReverseSetOpt(bool bReverse = true)
        {
            _bReverse = bReverse;
            InitializeComponent();
        }

        /// <summary>
        /// Runs from Load, after InitializeComponent has created the controls.
        /// </summary>
        private void Init()
        {
            if (!_bReverse)
            {
                // Forcing 1.0 and disabling the combo means a yes click in this mode stores 1.0
                // for dAllowDist.
                Global.dAllowDist             = 1.0;
                cmb_allowDist.Enabled         = false;
                this.Text                     = "가지배관 매치시 허용 범위 설정";
                lbl_text.Text                 = "버팀대를 배치 하시겠습니까?";
                btn_yes2.Visible              = true;
                chk_createDefaultLayer.Visible= false;
            }
            else
            {
                btn_yes2.Visible              = false;
                chk_createDefaultLayer.Visible= true;
            }

            // Filled after the mode branch so the combo shows the forced 1.0.
            cmb_allowDist.Text              = Global.dAllowDist.ToString();
            cmb_branchAllowDist.Text        = Global.dBranchAllowDist.ToString();
            chk_checkBounding.Checked       = Global.bCheckBounding;
            chk_createDefaultLayer.Checked  = Global.bCreateDefaultLayer;
            btn_yes.Focus();
        }

        private void btn_yes_Click(object sender, EventArgs e)
        {
            double dAllowDist, dBranchAllowDist;
            // Only empty text, the exact string "0" and unparsable text are rejected; "0.0" or
            // "-5" parse and pass.
            if (cmb_allowDist.Text == "" || cmb_allowDist.Text == "0" || cmb_branchAllowDist.Text == "" || cmb_branchAllowDist.Text == "0" ||
                !double.TryParse(cmb_allowDist.Text, out dAllowDist) || !double.TryParse(cmb_branchAllowDist.Text, out dBranchAllowDist))
            {
                MessageBox.Show("매치 허용 간격을 입력하세요!", Constants.strProgramName);
                return;
            }

            Global.dAllowDist             = dAllowDist;
            Global.dBranchAllowDist       = dBranchAllowDist;
            // Only this button stores the default-layer flag; btn_yes2 sets bPrimarySide instead.
            Global.bCreateDefaultLayer    = chk_createDefaultLayer.Checked;
            DialogResult                  = DialogResult.Yes;
            Close();
        }

        private void ReverseSetOpt_Load(object sender, EventArgs e)
        {
            Init();
        }

        private void btn_no_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.No;
            Close();
        }

        private void chk_checkBounding_CheckedChanged(object sender, EventArgs e)
        {
            // Written at once on every toggle, so the change stays in Global even if the dialog
            // ends with No.
            Global.bCheckBounding = chk_checkBounding.Checked;
        }
        private void btn_yes2_Click(object sender, EventArgs e)
        {
            double dAllowDist, dBranchAllowDist;
            if (cmb_allowDist.Text == "" || cmb_allowDist.Text == "0" ||
                cmb_branchAllowDist.Text == "" || cmb_branchAllowDist.Text == "0" ||
                !double.TryParse(cmb_allowDist.Text, out dAllowDist) || !double.TryParse(cmb_branchAllowDist.Text, out dBranchAllowDist))
            {
                MessageBox.Show("매치 허용 간격을 입력하세요!", Constants.strProgramName);
                return;
            }

            Global.dAllowDist             = dAllowDist;
            Global.dBranchAllowDist       = dBranchAllowDist;
            // Only ever set to true here; this dialog never resets it to false.
            Global.bPrimarySide           = true;               // 1차측 옵션
            DialogResult                  = DialogResult.Yes;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReverseSetOpt));
            this.chk_checkBounding = new CheckBox();
            this.cmb_branchAllowDist = new ComboBox();
            this.label3 = new Label();
            this.btn_no = new Button();
            this.lbl_text = new Label();
            this.btn_yes = new Button();
            this.cmb_allowDist = new ComboBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.chk_createDefaultLayer = new CheckBox();
            this.btn_yes2 = new Button();
            this.SuspendLayout();
            // 
            // chk_checkBounding
            // 
            this.chk_checkBounding.AutoSize = true;
            this.chk_checkBounding.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.chk_checkBounding.Location = new System.Drawing.Point(9, 65);
            this.chk_checkBounding.Name = "chk_checkBounding";
            this.chk_checkBounding.Size = new System.Drawing.Size(181, 17);
            this.chk_checkBounding.TabIndex = 58;
            this.chk_checkBounding.Text = "영향구역번호 겹치지 않게 배치";
            this.chk_checkBounding.UseVisualStyleBackColor = true;
            this.chk_checkBounding.CheckedChanged += new EventHandler(this.chk_checkBounding_CheckedChanged);
            // 
            // cmb_branchAllowDist
            // 
            this.cmb_branchAllowDist.BackColor = System.Drawing.Color.FromArgb(74, 86, 105);
            this.cmb_branchAllowDist.FlatStyle = FlatStyle.Flat;
            this.cmb_branchAllowDist.ForeColor = System.Drawing.Color.FromArgb(154, 198, 207);
            this.cmb_branchAllowDist.FormattingEnabled = true;
            this.cmb_branchAllowDist.Items.AddRange(new object[] {
            "1",
            "5",
            "10",
            "15",
            "20",
            "30",
            "40",
            "50",
            "75",
            "100"});
            this.cmb_branchAllowDist.Location = new System.Drawing.Point(323, 35);
            this.cmb_branchAllowDist.Margin = new Padding(3, 4, 3, 4);
            this.cmb_branchAllowDist.Name = "cmb_branchAllowDist";
            this.cmb_branchAllowDist.Size = new System.Drawing.Size(57, 20);
            this.cmb_branchAllowDist.TabIndex = 57;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label3.Location = new System.Drawing.Point(9, 40);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(214, 13);
            this.label3.TabIndex = 56;
            this.label3.Text = "주배관과 가지배관 매치시 허용 간격(mm)";
            // 
            // btn_no
            // 
            this.btn_no.FlatStyle = FlatStyle.Flat;
            this.btn_no.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_no.Location = new System.Drawing.Point(323, 109);
            this.btn_no.Name = "btn_no";
            this.btn_no.Size = new System.Drawing.Size(57, 25);
            this.btn_no.TabIndex = 52;
            this.btn_no.Text = "아니오";
            this.btn_no.UseVisualStyleBackColor = true;
            this.btn_no.Click += new EventHandler(this.btn_no_Click);
            // 
            // lbl_text
            // 
            this.lbl_text.AutoSize = true;
            this.lbl_text.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lbl_text.Location = new System.Drawing.Point(9, 117);
            this.lbl_text.Name = "lbl_text";
            this.lbl_text.Size = new System.Drawing.Size(152, 13);
            this.lbl_text.TabIndex = 55;
            this.lbl_text.Text = "정말 역계산을 하시겠습니까?";
            // 
            // btn_yes
            // 
            this.btn_yes.FlatStyle = FlatStyle.Flat;
            this.btn_yes.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_yes.Location = new System.Drawing.Point(261, 109);
            this.btn_yes.Name = "btn_yes";
            this.btn_yes.Size = new System.Drawing.Size(57, 25);
            this.btn_yes.TabIndex = 51;
            this.btn_yes.Text = "예";
            this.btn_yes.UseVisualStyleBackColor = true;
            this.btn_yes.Click += new EventHandler(this.btn_yes_Click);
            // 
            // cmb_allowDist
            // 
            this.cmb_allowDist.BackColor = System.Drawing.Color.FromArgb(74, 86, 105);
            this.cmb_allowDist.FlatStyle = FlatStyle.Flat;
            this.cmb_allowDist.ForeColor = System.Drawing.Color.FromArgb(154, 198, 207);
            this.cmb_allowDist.FormattingEnabled = true;
            this.cmb_allowDist.Items.AddRange(new object[] {
            "1",
            "5",
            "10",
            "15",
            "20",
            "30",
            "40",
            "50",
            "75",
            "100"});
            this.cmb_allowDist.Location = new System.Drawing.Point(323, 9);
            this.cmb_allowDist.Margin = new Padding(3, 4, 3, 4);
            this.cmb_allowDist.Name = "cmb_allowDist";
            this.cmb_allowDist.Size = new System.Drawing.Size(57, 20);
            this.cmb_allowDist.TabIndex = 54;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label2.Location = new System.Drawing.Point(9, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(192, 13);
            this.label2.TabIndex = 53;
            this.label2.Text = "버팀대와 배관 매치시 허용 간격(mm)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label1.Location = new System.Drawing.Point(9, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(228, 13);
            this.label1.TabIndex = 59;
            this.label1.Text = "(*빠른 배치를 원하시면 체크를 해제 하세요!)";
            // 
            // chk_createDefaultLayer
            // 
            this.chk_createDefaultLayer.AutoSize = true;
            this.chk_createDefaultLayer.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.chk_createDefaultLayer.Location = new System.Drawing.Point(258, 65);
            this.chk_createDefaultLayer.Name = "chk_createDefaultLayer";
            this.chk_createDefaultLayer.Size = new System.Drawing.Size(122, 17);
            this.chk_createDefaultLayer.TabIndex = 60;
            this.chk_createDefaultLayer.Text = "기본 레이어로 생성";
            this.chk_createDefaultLayer.UseVisualStyleBackColor = true;
            this.chk_createDefaultLayer.Visible = false;
            // 
            // btn_yes2
            // 
            this.btn_yes2.FlatStyle = FlatStyle.Flat;
            this.btn_yes2.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_yes2.Location = new System.Drawing.Point(183, 109);
            this.btn_yes2.Name = "btn_yes2";
            this.btn_yes2.Size = new System.Drawing.Size(73, 25);
            this.btn_yes2.TabIndex = 61;
            this.btn_yes2.Text = "예(1차측)";
            this.btn_yes2.UseVisualStyleBackColor = true;
            this.btn_yes2.Visible = false;
            this.btn_yes2.Click += new EventHandler(this.btn_yes2_Click);
            // 
            // ReverseSetOpt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(59, 68, 83);
            this.ClientSize = new System.Drawing.Size(385, 139);
            this.Controls.Add(this.btn_yes2);
            this.Controls.Add(this.chk_createDefaultLayer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chk_checkBounding);
            this.Controls.Add(this.cmb_branchAllowDist);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btn_no);
            this.Controls.Add(this.lbl_text);
            this.Controls.Add(this.btn_yes);
            this.Controls.Add(this.cmb_allowDist);
            this.Controls.Add(this.label2);
            this.ForeColor = System.Drawing.Color.FromArgb(127, 163, 170);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReverseSetOpt";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "역계산 설정";
            this.Load += new EventHandler(this.ReverseSetOpt_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
