namespace Elletro
{
    partial class LegendForm
    {
        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LegendForm));
            this.label3 = new System.Windows.Forms.Label();
            this.txt_receiver = new System.Windows.Forms.TextBox();
            this.txt_formatNo = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmb_unitPriceType = new System.Windows.Forms.ComboBox();
            this.txt_quantity = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btn_openFolder = new System.Windows.Forms.Button();
            this.chk_unitPrice = new System.Windows.Forms.CheckBox();
            this.btn_excelEstimate = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.btn_output = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.btn_loadQuantity = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label3.Location = new System.Drawing.Point(871, 446);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 29;
            this.label3.Text = "귀하";
            // 
            // txt_receiver
            // 
            this.txt_receiver.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.txt_receiver.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txt_receiver.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.txt_receiver.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.txt_receiver.Location = new System.Drawing.Point(749, 440);
            this.txt_receiver.Name = "txt_receiver";
            this.txt_receiver.Size = new System.Drawing.Size(119, 23);
            this.txt_receiver.TabIndex = 28;
            // 
            // txt_formatNo
            // 
            this.txt_formatNo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.txt_formatNo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txt_formatNo.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.txt_formatNo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.txt_formatNo.Location = new System.Drawing.Point(637, 440);
            this.txt_formatNo.Name = "txt_formatNo";
            this.txt_formatNo.Size = new System.Drawing.Size(106, 23);
            this.txt_formatNo.TabIndex = 27;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label2.Location = new System.Drawing.Point(583, 446);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 13);
            this.label2.TabIndex = 26;
            this.label2.Text = "서식번호";
            // 
            // cmb_unitPriceType
            // 
            this.cmb_unitPriceType.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.cmb_unitPriceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_unitPriceType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmb_unitPriceType.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.cmb_unitPriceType.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.cmb_unitPriceType.FormattingEnabled = true;
            this.cmb_unitPriceType.Location = new System.Drawing.Point(10, 468);
            this.cmb_unitPriceType.Name = "cmb_unitPriceType";
            this.cmb_unitPriceType.Size = new System.Drawing.Size(267, 23);
            this.cmb_unitPriceType.TabIndex = 25;
            // 
            // txt_quantity
            // 
            this.txt_quantity.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.txt_quantity.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txt_quantity.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.txt_quantity.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(198)))), ((int)(((byte)(207)))));
            this.txt_quantity.Location = new System.Drawing.Point(845, 10);
            this.txt_quantity.Name = "txt_quantity";
            this.txt_quantity.Size = new System.Drawing.Size(52, 23);
            this.txt_quantity.TabIndex = 24;
            this.txt_quantity.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.label1.Location = new System.Drawing.Point(788, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 23;
            this.label1.Text = "산출수량";
            this.label1.Visible = false;
            // 
            // btn_openFolder
            // 
            this.btn_openFolder.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_openFolder.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_openFolder.Location = new System.Drawing.Point(706, 468);
            this.btn_openFolder.Name = "btn_openFolder";
            this.btn_openFolder.Size = new System.Drawing.Size(89, 23);
            this.btn_openFolder.TabIndex = 22;
            this.btn_openFolder.Text = "폴더 열기";
            this.btn_openFolder.UseVisualStyleBackColor = true;
            this.btn_openFolder.Click += new System.EventHandler(this.btn_openFolder_Click);
            // 
            // chk_unitPrice
            // 
            this.chk_unitPrice.AutoSize = true;
            this.chk_unitPrice.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.chk_unitPrice.Location = new System.Drawing.Point(10, 443);
            this.chk_unitPrice.Name = "chk_unitPrice";
            this.chk_unitPrice.Size = new System.Drawing.Size(90, 19);
            this.chk_unitPrice.TabIndex = 21;
            this.chk_unitPrice.Text = "단가표 적용";
            this.chk_unitPrice.UseVisualStyleBackColor = true;
            this.chk_unitPrice.CheckedChanged += new System.EventHandler(this.chk_unitPrice_CheckedChanged);
            // 
            // btn_excelEstimate
            // 
            this.btn_excelEstimate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_excelEstimate.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_excelEstimate.Location = new System.Drawing.Point(801, 468);
            this.btn_excelEstimate.Name = "btn_excelEstimate";
            this.btn_excelEstimate.Size = new System.Drawing.Size(96, 23);
            this.btn_excelEstimate.TabIndex = 20;
            this.btn_excelEstimate.Text = "견적서 출력";
            this.btn_excelEstimate.UseVisualStyleBackColor = true;
            this.btn_excelEstimate.Click += new System.EventHandler(this.btn_excelEstimate_Click);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(163)))), ((int)(((byte)(170)))));
            this.textBox1.Location = new System.Drawing.Point(19, 391);
            this.textBox1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 21);
            this.textBox1.TabIndex = 19;
            this.textBox1.Visible = false;
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
            // 
            // btn_output
            // 
            this.btn_output.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_output.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_output.Location = new System.Drawing.Point(186, 8);
            this.btn_output.Name = "btn_output";
            this.btn_output.Size = new System.Drawing.Size(77, 23);
            this.btn_output.TabIndex = 18;
            this.btn_output.Text = "범례표 출력";
            this.btn_output.UseVisualStyleBackColor = true;
            this.btn_output.Click += new System.EventHandler(this.btn_output_Click);
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(74)))), ((int)(((byte)(86)))), ((int)(((byte)(105)))));
            this.listView1.Font = new System.Drawing.Font("맑은 고딕", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.listView1.ForeColor = System.Drawing.SystemColors.InactiveCaption;
            this.listView1.FullRowSelect = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(10, 37);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(887, 397);
            this.listView1.TabIndex = 17;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseDoubleClick);
            // 
            // btn_loadQuantity
            // 
            this.btn_loadQuantity.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_loadQuantity.Font = new System.Drawing.Font("맑은 고딕", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(129)));
            this.btn_loadQuantity.Location = new System.Drawing.Point(10, 8);
            this.btn_loadQuantity.Name = "btn_loadQuantity";
            this.btn_loadQuantity.Size = new System.Drawing.Size(170, 23);
            this.btn_loadQuantity.TabIndex = 16;
            this.btn_loadQuantity.Text = "다른 도면 견적 수량 가져오기";
            this.btn_loadQuantity.UseVisualStyleBackColor = true;
            this.btn_loadQuantity.Click += new System.EventHandler(this.btn_loadQuantity_Click);
            // 
            // LegendForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(68)))), ((int)(((byte)(83)))));
            this.ClientSize = new System.Drawing.Size(911, 499);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_receiver);
            this.Controls.Add(this.txt_formatNo);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmb_unitPriceType);
            this.Controls.Add(this.txt_quantity);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btn_openFolder);
            this.Controls.Add(this.chk_unitPrice);
            this.Controls.Add(this.btn_excelEstimate);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.btn_output);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.btn_loadQuantity);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(163)))), ((int)(((byte)(170)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LegendForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "견적";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LegendForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txt_receiver;
        private System.Windows.Forms.TextBox txt_formatNo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmb_unitPriceType;
        private System.Windows.Forms.TextBox txt_quantity;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btn_openFolder;
        private System.Windows.Forms.CheckBox chk_unitPrice;
        private System.Windows.Forms.Button btn_excelEstimate;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button btn_output;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button btn_loadQuantity;
    }
}
