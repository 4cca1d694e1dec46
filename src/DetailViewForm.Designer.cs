namespace Elletro
{
    partial class DetailViewForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.listBox_detailView = new System.Windows.Forms.ListBox();
            this.btn_insert = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBox_detailView
            // 
            this.listBox_detailView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox_detailView.IntegralHeight = false;
            this.listBox_detailView.Name = "listBox_detailView";
            this.listBox_detailView.DoubleClick += new System.EventHandler(this.btn_insert_Click);
            // 
            // btn_insert
            // 
            this.btn_insert.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btn_insert.Height = 30;
            this.btn_insert.Name = "btn_insert";
            this.btn_insert.Text = "도면에 삽입";
            this.btn_insert.Click += new System.EventHandler(this.btn_insert_Click);
            // 
            // DetailViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 600);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "DetailViewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "상세도";
            this.Controls.Add(this.listBox_detailView);
            this.Controls.Add(this.btn_insert);
            this.Load += new System.EventHandler(this.DetailViewForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox listBox_detailView;
        private System.Windows.Forms.Button btn_insert;
    }
}
