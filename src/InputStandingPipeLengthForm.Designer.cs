namespace Elletro
{
    partial class InputStandingPipeLengthForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbl_brace;
        private System.Windows.Forms.Label[] _lblArrCaliber;
        private System.Windows.Forms.TextBox[] _txtArrLength;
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
            this.lbl_brace = new System.Windows.Forms.Label();
            this._lblArrCaliber = new System.Windows.Forms.Label[12];
            this._txtArrLength = new System.Windows.Forms.TextBox[12];
            this.btn_ok = new System.Windows.Forms.Button();
            this.btn_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbl_brace
            // 
            this.lbl_brace.Location = new System.Drawing.Point(12, 12);
            this.lbl_brace.Name = "lbl_brace";
            this.lbl_brace.Size = new System.Drawing.Size(300, 18);
            this.lbl_brace.TabIndex = 0;
            this.lbl_brace.Text = "입상배관 길이(mm)";
            // 
            // lbl_caliber0..11, txt_length0..11: two columns of six rows (25A-80A, 100A-300A)
            // 
            for (int i = 0; i < 12; i++)
            {
                int nX = 12 + (i / 6) * 155;
                int nY = 38 + (i % 6) * 28;
                this._lblArrCaliber[i] = new System.Windows.Forms.Label();
                this._lblArrCaliber[i].Location = new System.Drawing.Point(nX, nY + 4);
                this._lblArrCaliber[i].Name = "lbl_caliber" + i;
                this._lblArrCaliber[i].Size = new System.Drawing.Size(45, 18);
                this._lblArrCaliber[i].Text = _strArrCaliber[i];
                this._txtArrLength[i] = new System.Windows.Forms.TextBox();
                this._txtArrLength[i].Location = new System.Drawing.Point(nX + 48, nY);
                this._txtArrLength[i].Name = "txt_length" + i;
                this._txtArrLength[i].Size = new System.Drawing.Size(90, 21);
                this._txtArrLength[i].TabIndex = 1 + i;
                this._txtArrLength[i].TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                this.Controls.Add(this._lblArrCaliber[i]);
                this.Controls.Add(this._txtArrLength[i]);
            }
            // 
            // btn_ok
            // 
            this.btn_ok.Location = new System.Drawing.Point(150, 212);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Size = new System.Drawing.Size(75, 25);
            this.btn_ok.TabIndex = 13;
            this.btn_ok.Text = "확인";
            this.btn_ok.UseVisualStyleBackColor = true;
            this.btn_ok.Click += new System.EventHandler(this.btn_ok_Click);
            // 
            // btn_cancel
            // 
            this.btn_cancel.Location = new System.Drawing.Point(231, 212);
            this.btn_cancel.Name = "btn_cancel";
            this.btn_cancel.Size = new System.Drawing.Size(75, 25);
            this.btn_cancel.TabIndex = 14;
            this.btn_cancel.Text = "취소";
            this.btn_cancel.UseVisualStyleBackColor = true;
            this.btn_cancel.Click += new System.EventHandler(this.btn_cancel_Click);
            // 
            // InputStandingPipeLengthForm
            // 
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_cancel;
            this.ClientSize = new System.Drawing.Size(318, 249);
            this.Controls.Add(this.lbl_brace);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.btn_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputStandingPipeLengthForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "입상배관 길이 입력";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
