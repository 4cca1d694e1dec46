namespace Elletro
{
    partial class TotalListForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckBox chk_printLoadHigh;
        private System.Windows.Forms.CheckBox chk_printGapji;
        private System.Windows.Forms.Label lbl_projectName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_openFolder;
        private System.Windows.Forms.Button btn_excelPrint;
        private System.Windows.Forms.ListView listView_verBrace;
        private System.Windows.Forms.ListView listView_horBrace;
        private System.Windows.Forms.Label label1;
    
        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TotalListForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.chk_printLoadHigh = new System.Windows.Forms.CheckBox();
            this.chk_printGapji = new System.Windows.Forms.CheckBox();
            this.lbl_projectName = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btn_openFolder = new System.Windows.Forms.Button();
            this.btn_excelPrint = new System.Windows.Forms.Button();
            this.listView_verBrace = new System.Windows.Forms.ListView();
            this.listView_horBrace = new System.Windows.Forms.ListView();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(68)))), ((int)(((byte)(83)))));
            this.panel1.Controls.Add(this.chk_printLoadHigh);
            this.panel1.Controls.Add(this.chk_printGapji);
            this.panel1.Controls.Add(this.lbl_projectName);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.btn_openFolder);
            this.panel1.Controls.Add(this.btn_excelPrint);
            this.panel1.Controls.Add(this.listView_verBrace);
            this.panel1.Controls.Add(this.listView_horBrace);
            this.panel1.Controls.Add(this.label1);
            this.panel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(163)))), ((int)(((byte)(170)))));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1222, 819);
            this.panel1.TabIndex = 1;
            // 
            // chk_printLoadHigh
            // 
            this.chk_printLoadHigh.AutoSize = true;
            this.chk_printLoadHigh.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.chk_printLoadHigh.Location = new System.Drawing.Point(905, 24);
            this.chk_printLoadHigh.Name = "chk_printLoadHigh";
            this.chk_printLoadHigh.Size = new System.Drawing.Size(130, 19);
            this.chk_printLoadHigh.TabIndex = 8;
            this.chk_printLoadHigh.Text = "하중 높은것만 출력";
            this.chk_printLoadHigh.UseVisualStyleBackColor = true;
            // 
            // chk_printGapji
            // 
            this.chk_printGapji.AutoSize = true;
            this.chk_printGapji.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.chk_printGapji.Location = new System.Drawing.Point(905, 6);
            this.chk_printGapji.Name = "chk_printGapji";
            this.chk_printGapji.Size = new System.Drawing.Size(78, 19);
            this.chk_printGapji.TabIndex = 7;
            this.chk_printGapji.Text = "갑지 출력";
            this.chk_printGapji.UseVisualStyleBackColor = true;
            // 
            // lbl_projectName
            // 
            this.lbl_projectName.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.lbl_projectName.Location = new System.Drawing.Point(317, 17);
            this.lbl_projectName.Name = "lbl_projectName";
            this.lbl_projectName.Size = new System.Drawing.Size(582, 17);
            this.lbl_projectName.TabIndex = 6;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("맑은 고딕", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label2.Location = new System.Drawing.Point(230, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 17);
            this.label2.TabIndex = 5;
            this.label2.Text = "프로젝트 명:";
            // 
            // btn_openFolder
            // 
            this.btn_openFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_openFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_openFolder.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_openFolder.Location = new System.Drawing.Point(1041, 12);
            this.btn_openFolder.Name = "btn_openFolder";
            this.btn_openFolder.Size = new System.Drawing.Size(86, 23);
            this.btn_openFolder.TabIndex = 4;
            this.btn_openFolder.Text = "폴더 열기";
            this.btn_openFolder.UseVisualStyleBackColor = true;
            this.btn_openFolder.Click += new System.EventHandler(this.btn_openFolder_Click);
            // 
            // btn_excelPrint
            // 
            this.btn_excelPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btn_excelPrint.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_excelPrint.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_excelPrint.Location = new System.Drawing.Point(1133, 12);
            this.btn_excelPrint.Name = "btn_excelPrint";
            this.btn_excelPrint.Size = new System.Drawing.Size(86, 23);
            this.btn_excelPrint.TabIndex = 3;
            this.btn_excelPrint.Text = "계산서 출력";
            this.btn_excelPrint.UseVisualStyleBackColor = true;
            this.btn_excelPrint.Click += new System.EventHandler(this.btn_excelPrint_Click);
            // 
            // listView_verBrace
            // 
            this.listView_verBrace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView_verBrace.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.listView_verBrace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView_verBrace.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.listView_verBrace.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.listView_verBrace.FullRowSelect = true;
            this.listView_verBrace.HideSelection = false;
            this.listView_verBrace.Location = new System.Drawing.Point(3, 445);
            this.listView_verBrace.Name = "listView_verBrace";
            this.listView_verBrace.Size = new System.Drawing.Size(1216, 371);
            this.listView_verBrace.TabIndex = 2;
            this.listView_verBrace.UseCompatibleStateImageBehavior = false;
            this.listView_verBrace.View = System.Windows.Forms.View.Details;
            // 
            // listView_horBrace
            // 
            this.listView_horBrace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView_horBrace.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.listView_horBrace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView_horBrace.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.listView_horBrace.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.listView_horBrace.FullRowSelect = true;
            this.listView_horBrace.HideSelection = false;
            this.listView_horBrace.Location = new System.Drawing.Point(3, 49);
            this.listView_horBrace.Name = "listView_horBrace";
            this.listView_horBrace.Size = new System.Drawing.Size(1216, 390);
            this.listView_horBrace.TabIndex = 1;
            this.listView_horBrace.UseCompatibleStateImageBehavior = false;
            this.listView_horBrace.View = System.Windows.Forms.View.Details;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("맑은 고딕", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(178, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "버팀대 종합 목록표";
            // 
            // TotalListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1222, 819);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "TotalListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "종합 목록";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.TotalListForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
