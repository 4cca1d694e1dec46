namespace Elletro
{
    partial class ReverseSetResultForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox txt_branchAllowDist;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListView listView_branchLine;
        private System.Windows.Forms.TextBox txt_allowDist;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView_line;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListView listView_brace;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReverseSetResultForm));
            this.txt_branchAllowDist = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.listView_branchLine = new System.Windows.Forms.ListView();
            this.txt_allowDist = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.listView_line = new System.Windows.Forms.ListView();
            this.label5 = new System.Windows.Forms.Label();
            this.listView_brace = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // txt_branchAllowDist
            // 
            this.txt_branchAllowDist.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txt_branchAllowDist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txt_branchAllowDist.Enabled = false;
            this.txt_branchAllowDist.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.txt_branchAllowDist.Location = new System.Drawing.Point(699, 7);
            this.txt_branchAllowDist.Name = "txt_branchAllowDist";
            this.txt_branchAllowDist.Size = new System.Drawing.Size(60, 23);
            this.txt_branchAllowDist.TabIndex = 60;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label4.Location = new System.Drawing.Point(481, 12);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(214, 13);
            this.label4.TabIndex = 59;
            this.label4.Text = "주배관과 가지배관 매치시 허용 간격(mm)";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label3.Location = new System.Drawing.Point(11, 600);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(532, 13);
            this.label3.TabIndex = 58;
            this.label3.Text = "주배관과 매치 실패한 가지배관 목록 (*영향구역에 가지배관 무게 합산을 위해 반드시 매치 시켜야 합니다)";
            // 
            // listView_branchLine
            // 
            this.listView_branchLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.listView_branchLine.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.listView_branchLine.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.listView_branchLine.FullRowSelect = true;
            this.listView_branchLine.HideSelection = false;
            this.listView_branchLine.Location = new System.Drawing.Point(11, 618);
            this.listView_branchLine.MultiSelect = false;
            this.listView_branchLine.Name = "listView_branchLine";
            this.listView_branchLine.Size = new System.Drawing.Size(747, 261);
            this.listView_branchLine.TabIndex = 57;
            this.listView_branchLine.UseCompatibleStateImageBehavior = false;
            this.listView_branchLine.View = System.Windows.Forms.View.Details;
            this.listView_branchLine.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_branchLine_ColumnClick);
            this.listView_branchLine.SelectedIndexChanged += new System.EventHandler(this.listView_branchLine_SelectedIndexChanged);
            // 
            // txt_allowDist
            // 
            this.txt_allowDist.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.txt_allowDist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txt_allowDist.Enabled = false;
            this.txt_allowDist.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.txt_allowDist.Location = new System.Drawing.Point(410, 7);
            this.txt_allowDist.Name = "txt_allowDist";
            this.txt_allowDist.Size = new System.Drawing.Size(60, 23);
            this.txt_allowDist.TabIndex = 56;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label2.Location = new System.Drawing.Point(212, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(192, 13);
            this.label2.TabIndex = 55;
            this.label2.Text = "버팀대와 배관 매치시 허용 간격(mm)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label1.Location = new System.Drawing.Point(11, 307);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(192, 13);
            this.label1.TabIndex = 54;
            this.label1.Text = "버팀대 영향구역 오류 의심 배관 목록";
            // 
            // listView_line
            // 
            this.listView_line.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.listView_line.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.listView_line.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.listView_line.FullRowSelect = true;
            this.listView_line.HideSelection = false;
            this.listView_line.Location = new System.Drawing.Point(11, 325);
            this.listView_line.MultiSelect = false;
            this.listView_line.Name = "listView_line";
            this.listView_line.Size = new System.Drawing.Size(747, 261);
            this.listView_line.TabIndex = 53;
            this.listView_line.UseCompatibleStateImageBehavior = false;
            this.listView_line.View = System.Windows.Forms.View.Details;
            this.listView_line.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_line_ColumnClick);
            this.listView_line.SelectedIndexChanged += new System.EventHandler(this.listView_line_SelectedIndexChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label5.Location = new System.Drawing.Point(11, 14);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(181, 13);
            this.label5.TabIndex = 52;
            this.label5.Text = "버팀대 관경 또는 위치 불일치 목록";
            // 
            // listView_brace
            // 
            this.listView_brace.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.listView_brace.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.listView_brace.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.listView_brace.FullRowSelect = true;
            this.listView_brace.HideSelection = false;
            this.listView_brace.Location = new System.Drawing.Point(11, 34);
            this.listView_brace.MultiSelect = false;
            this.listView_brace.Name = "listView_brace";
            this.listView_brace.Size = new System.Drawing.Size(747, 261);
            this.listView_brace.TabIndex = 51;
            this.listView_brace.UseCompatibleStateImageBehavior = false;
            this.listView_brace.View = System.Windows.Forms.View.Details;
            this.listView_brace.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_brace_ColumnClick);
            this.listView_brace.SelectedIndexChanged += new System.EventHandler(this.listView_brace_SelectedIndexChanged);
            // 
            // ReverseSetResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 11F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(68)))), ((int)(((byte)(83)))));
            this.ClientSize = new System.Drawing.Size(771, 887);
            this.Controls.Add(this.txt_branchAllowDist);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.listView_branchLine);
            this.Controls.Add(this.txt_allowDist);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listView_line);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.listView_brace);
            this.Font = new System.Drawing.Font("굴림", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(163)))), ((int)(((byte)(170)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "ReverseSetResultForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "버팀대 및 배관 확인 필요";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReverseSetResultForm_FormClosing);
            this.Load += new System.EventHandler(this.ReverseSetResultForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

       
    }
}
