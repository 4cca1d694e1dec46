namespace Elletro
{
    partial class AreaListForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView_area;
        private System.Windows.Forms.ColumnHeader col_areaId;
        private System.Windows.Forms.ColumnHeader col_areaName;
        private System.Windows.Forms.ColumnHeader col_legendTableName;
        private System.Windows.Forms.ColumnHeader col_planFileName;
        private System.Windows.Forms.Button btn_close;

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
            this.listView_area = new System.Windows.Forms.ListView();
            this.col_areaId = new System.Windows.Forms.ColumnHeader();
            this.col_areaName = new System.Windows.Forms.ColumnHeader();
            this.col_legendTableName = new System.Windows.Forms.ColumnHeader();
            this.col_planFileName = new System.Windows.Forms.ColumnHeader();
            this.btn_close = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "같은 이름의 구역이 서버에 2개 이상 등록되어 있습니다. 사용할 구역을 더블클릭하세요.";
            // 
            // listView_area
            // 
            this.listView_area.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.col_areaId,
            this.col_areaName,
            this.col_legendTableName,
            this.col_planFileName});
            this.listView_area.FullRowSelect = true;
            this.listView_area.GridLines = true;
            this.listView_area.HideSelection = false;
            this.listView_area.Location = new System.Drawing.Point(12, 32);
            this.listView_area.MultiSelect = false;
            this.listView_area.Name = "listView_area";
            this.listView_area.Size = new System.Drawing.Size(560, 220);
            this.listView_area.TabIndex = 1;
            this.listView_area.UseCompatibleStateImageBehavior = false;
            this.listView_area.View = System.Windows.Forms.View.Details;
            this.listView_area.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView_area_MouseDoubleClick);
            // 
            // col_areaId
            // 
            this.col_areaId.Text = "구역 ID";
            this.col_areaId.Width = 80;
            // 
            // col_areaName
            // 
            this.col_areaName.Text = "구역 이름";
            this.col_areaName.Width = 120;
            // 
            // col_legendTableName
            // 
            this.col_legendTableName.Text = "범례표";
            this.col_legendTableName.Width = 160;
            // 
            // col_planFileName
            // 
            this.col_planFileName.Text = "도면 파일";
            this.col_planFileName.Width = 180;
            // 
            // btn_close
            // 
            this.btn_close.Location = new System.Drawing.Point(497, 260);
            this.btn_close.Name = "btn_close";
            this.btn_close.Size = new System.Drawing.Size(75, 25);
            this.btn_close.TabIndex = 2;
            this.btn_close.Text = "닫기";
            this.btn_close.UseVisualStyleBackColor = true;
            this.btn_close.Click += new System.EventHandler(this.btn_close_Click);
            // 
            // AreaListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(584, 295);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listView_area);
            this.Controls.Add(this.btn_close);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "AreaListForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "동일 구역 목록";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
