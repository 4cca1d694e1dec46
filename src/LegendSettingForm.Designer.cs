namespace Elletro
{
    partial class LegendSettingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_quantity;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmb_supportFixtureType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmb_anchorStandard;
        private System.Windows.Forms.CheckBox chk_onlyHor;
        private System.Windows.Forms.Button btn_ok;
        private System.Windows.Forms.Button btn_cancel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.txt_quantity = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmb_supportFixtureType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmb_anchorStandard = new System.Windows.Forms.ComboBox();
            this.chk_onlyHor = new System.Windows.Forms.CheckBox();
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = "수량";
            // 
            // txt_quantity
            // 
            this.txt_quantity.Location = new System.Drawing.Point(128, 12);
            this.txt_quantity.Name = "txt_quantity";
            this.txt_quantity.Size = new System.Drawing.Size(160, 21);
            this.txt_quantity.TabIndex = 1;
            this.txt_quantity.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(110, 18);
            this.label2.TabIndex = 2;
            this.label2.Text = "지지 고정장치";
            // 
            // cmb_supportFixtureType
            // 
            this.cmb_supportFixtureType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_supportFixtureType.Items.AddRange(new object[] {
            "M12 전산볼트",
            "KS D 3562 #40 20A",
            "KS D 3562 #40 25A"});
            this.cmb_supportFixtureType.Location = new System.Drawing.Point(128, 42);
            this.cmb_supportFixtureType.Name = "cmb_supportFixtureType";
            this.cmb_supportFixtureType.Size = new System.Drawing.Size(160, 20);
            this.cmb_supportFixtureType.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 76);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(110, 18);
            this.label3.TabIndex = 4;
            this.label3.Text = "앵커 규격";
            // 
            // cmb_anchorStandard
            // 
            this.cmb_anchorStandard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_anchorStandard.Items.AddRange(new object[] {
            "M12(70mm)",
            "M12(50mm)",
            "M10(60mm)",
            "M10(40mm)",
            "PC EASY_M12(40)",
            "BSZ-SU 10(PC)"});
            this.cmb_anchorStandard.Location = new System.Drawing.Point(128, 72);
            this.cmb_anchorStandard.Name = "cmb_anchorStandard";
            this.cmb_anchorStandard.Size = new System.Drawing.Size(160, 20);
            this.cmb_anchorStandard.TabIndex = 5;
            // 
            // chk_onlyHor
            // 
            this.chk_onlyHor.Location = new System.Drawing.Point(12, 102);
            this.chk_onlyHor.Name = "chk_onlyHor";
            this.chk_onlyHor.Size = new System.Drawing.Size(276, 20);
            this.chk_onlyHor.TabIndex = 6;
            this.chk_onlyHor.Text = "횡방향 버팀대·가지배관 고정장치 제외 노트";
            this.chk_onlyHor.UseVisualStyleBackColor = true;
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(132, 134);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(75, 25);
            this.btn_ok.TabIndex = 7;
            this.btn_ok.Text = "확인";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.Location = new System.Drawing.Point(213, 134);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_cancel.TabIndex = 8;
            this.btn_cancel.Text = "취소";
            this.btn_cancel.UseVisualStyleBackColor = true;
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // LegendSettingForm
            // 
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_cancel;
            this.ClientSize = new System.Drawing.Size(300, 171);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txt_quantity);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmb_supportFixtureType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmb_anchorStandard);
            this.Controls.Add(this.chk_onlyHor);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.btn_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LegendSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "범례표 출력 설정";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
