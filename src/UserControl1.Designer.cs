namespace Elletro
{
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using ZwSoft.ZwCAD.DatabaseServices;
    using ZwSoft.ZwCAD.EditorInput;
    using ZwSoft.ZwCAD.Runtime;

    public partial class UserControl1 : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button btn_setting;
        private System.Windows.Forms.Label lbl_ver;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btn_pipe;
        private System.Windows.Forms.ListView listView_pipeColor;
        private System.Windows.Forms.GroupBox gb_draw1;
        private System.Windows.Forms.Button btn_head;
        private System.Windows.Forms.Button btn_nearSymbol;
        private System.Windows.Forms.Button btn_reverseSet;
        private System.Windows.Forms.Button btn_setBrace;
        private System.Windows.Forms.Button btn_modifySetBrace;
        private System.Windows.Forms.Button btn_legend;
        private System.Windows.Forms.GroupBox gb_draw2;
        private System.Windows.Forms.Button btn_TF;
        private System.Windows.Forms.Button btn_TFN;
        private System.Windows.Forms.Button btn_BF;
        private System.Windows.Forms.Button btn_BFN;
        private System.Windows.Forms.Button btn_END;
        private System.Windows.Forms.Button btn_legend2;
        private System.Windows.Forms.Button btn_detailView2;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.ComboBox cmb_area;
        private System.Windows.Forms.Button btn_addArea;
        private System.Windows.Forms.CheckBox chk_showArea;
        private System.Windows.Forms.CheckBox chk_showAllArea;
        private System.Windows.Forms.CheckBox chk_lineGlobalWidth;
        private System.Windows.Forms.CheckBox chk_autoZoom;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.ListView listView_area;
        private System.Windows.Forms.Button btn_top;
        private System.Windows.Forms.Button btn_up;
        private System.Windows.Forms.Button btn_down;
        private System.Windows.Forms.Button btn_bottom;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_pumpCnt;
        private System.Windows.Forms.Button btn_calculStopper;
        private System.Windows.Forms.Button btn_loadStopperInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmb_pumpList;
        private System.Windows.Forms.Button btn_drawPumpRectangle;
        private System.Windows.Forms.Button btn_drawPumpLine;
        private System.Windows.Forms.Button btn_setStopper;
        private System.Windows.Forms.Button btn_initStopper;
        private System.Windows.Forms.Button btn_outputLegend;
        private System.Windows.Forms.Button btn_outputPDF;
        private System.Windows.Forms.Button btn_openFolder;
        private System.Windows.Forms.ToolTip toolTip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets name, text and bounds of a control and adds it to its container.
        /// </summary>
        private static T Place<T>(T ctl, Control parent, string strName, string strText, int nX, int nY, int nWidth, int nHeight) where T : Control
        {
            ctl.Name = strName;
            ctl.Text = strText;
            ctl.Location = new System.Drawing.Point(nX, nY);
            ctl.Size = new System.Drawing.Size(nWidth, nHeight);
            parent.Controls.Add(ctl);
            return ctl;
        }

        /// <summary>
        /// The palette (270 x 800): settings button and version, the pipe layer list (groupBox1,
        /// whose colour boxes the code lays over it), the drawing groups gb_draw1/gb_draw2 sharing
        /// one place, the area group (groupBox4), and the tabs for the area list and the stoppers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();

            this.btn_setting = Place(new Button(), this, "btn_setting", "설정", 3, 3, 85, 25);
            this.btn_setting.Click += new System.EventHandler(this.btn_setting_Click);
            this.lbl_ver = Place(new Label(), this, "lbl_ver", "ver_", 150, 9, 110, 15);
            this.lbl_ver.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            this.groupBox1 = Place(new GroupBox(), this, "groupBox1", "배관 레이어", 3, 32, 258, 292);
            this.btn_pipe = Place(new Button(), this.groupBox1, "btn_pipe", "가지배관", 152, 12, 100, 24);
            this.btn_pipe.Click += new System.EventHandler(this.btn_pipe_Click);
            this.listView_pipeColor = Place(new ListView(), this.groupBox1, "listView_pipeColor", "", 6, 40, 246, 246);
            this.listView_pipeColor.View = System.Windows.Forms.View.Details;
            this.listView_pipeColor.FullRowSelect = true;
            this.listView_pipeColor.MultiSelect = false;
            this.listView_pipeColor.HideSelection = false;
            this.listView_pipeColor.Scrollable = false;
            this.listView_pipeColor.ColumnWidthChanging += new ColumnWidthChangingEventHandler(this.listView_pipeColor_ColumnWidthChanging);
            this.listView_pipeColor.MouseDoubleClick += new MouseEventHandler(this.listView_pipeColor_MouseDoubleClick);

            this.gb_draw1 = Place(new GroupBox(), this, "gb_draw1", "버팀대", 3, 328, 258, 112);
            this.btn_head = Place(new Button(), this.gb_draw1, "btn_head", "헤드 심볼", 6, 18, 120, 26);
            this.btn_head.Click += new System.EventHandler(this.btn_head_Click);
            this.btn_nearSymbol = Place(new Button(), this.gb_draw1, "btn_nearSymbol", "인접배관 심볼", 132, 18, 120, 26);
            this.btn_nearSymbol.Click += new System.EventHandler(this.btn_nearSymbol_Click);
            this.btn_setBrace = Place(new Button(), this.gb_draw1, "btn_setBrace", "버팀대 배치", 6, 48, 80, 26);
            this.btn_setBrace.Click += new System.EventHandler(this.btn_setBrace_Click);
            this.btn_reverseSet = Place(new Button(), this.gb_draw1, "btn_reverseSet", "역계산", 89, 48, 80, 26);
            this.btn_reverseSet.Click += new System.EventHandler(this.btn_reverseSet_Click);
            this.btn_modifySetBrace = Place(new Button(), this.gb_draw1, "btn_modifySetBrace", "버팀대 정보", 172, 48, 80, 26);
            this.btn_modifySetBrace.Click += new System.EventHandler(this.btn_modifySetBrace_Click);
            this.btn_legend = Place(new Button(), this.gb_draw1, "btn_legend", "범례표 / 견적서", 6, 78, 246, 26);
            this.btn_legend.Click += new System.EventHandler(this.btn_legend_Click);

            this.gb_draw2 = Place(new GroupBox(), this, "gb_draw2", "계통도", 3, 328, 258, 112);
            this.gb_draw2.Visible = false;
            this.btn_TF = Place(new Button(), this.gb_draw2, "btn_TF", "TF", 6, 18, 46, 26);
            this.btn_TF.Click += new System.EventHandler(this.btn_TF_Click);
            this.btn_TF.MouseHover += new System.EventHandler(this.btn_TF_MouseHover);
            this.btn_TFN = Place(new Button(), this.gb_draw2, "btn_TFN", "TFN", 55, 18, 46, 26);
            this.btn_TFN.Click += new System.EventHandler(this.btn_TFN_Click);
            this.btn_TFN.MouseHover += new System.EventHandler(this.btn_TFN_MouseHover);
            this.btn_BF = Place(new Button(), this.gb_draw2, "btn_BF", "BF", 104, 18, 46, 26);
            this.btn_BF.Click += new System.EventHandler(this.btn_BF_Click);
            this.btn_BF.MouseHover += new System.EventHandler(this.btn_BF_MouseHover);
            this.btn_BFN = Place(new Button(), this.gb_draw2, "btn_BFN", "BFN", 153, 18, 46, 26);
            this.btn_BFN.Click += new System.EventHandler(this.btn_BFN_Click);
            this.btn_BFN.MouseHover += new System.EventHandler(this.btn_BFN_MouseHover);
            this.btn_END = Place(new Button(), this.gb_draw2, "btn_END", "END", 202, 18, 50, 26);
            this.btn_END.Click += new System.EventHandler(this.btn_END_Click);
            this.btn_END.MouseHover += new System.EventHandler(this.btn_END_MouseHover);
            this.btn_legend2 = Place(new Button(), this.gb_draw2, "btn_legend2", "범례표 / 견적서", 6, 48, 120, 26);
            this.btn_legend2.Click += new System.EventHandler(this.btn_legend2_Click);
            this.btn_detailView2 = Place(new Button(), this.gb_draw2, "btn_detailView2", "상세도", 132, 48, 120, 26);
            this.btn_detailView2.Click += new System.EventHandler(this.btn_detailView2_Click);

            this.groupBox4 = Place(new GroupBox(), this, "groupBox4", "구역", 3, 444, 258, 96);
            this.cmb_area = Place(new ComboBox(), this.groupBox4, "cmb_area", "", 6, 18, 170, 21);
            this.btn_addArea = Place(new Button(), this.groupBox4, "btn_addArea", "구역 추가", 180, 17, 72, 23);
            this.btn_addArea.Click += new System.EventHandler(this.btn_addArea_Click);
            this.cmb_area.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_area.SelectedIndexChanged += new System.EventHandler(this.cmb_area_SelectedIndexChanged);
            this.chk_showArea = Place(new CheckBox(), this.groupBox4, "chk_showArea", "구역 표시", 6, 44, 120, 22);
            this.chk_showArea.CheckedChanged += new System.EventHandler(this.chk_showArea_CheckedChanged);
            this.chk_showAllArea = Place(new CheckBox(), this.groupBox4, "chk_showAllArea", "전체 구역 표시", 130, 44, 122, 22);
            this.chk_showAllArea.CheckedChanged += new System.EventHandler(this.chk_showAllArea_CheckedChanged);
            this.chk_lineGlobalWidth = Place(new CheckBox(), this.groupBox4, "chk_lineGlobalWidth", "배관 두께 표시", 6, 68, 120, 22);
            this.chk_lineGlobalWidth.CheckedChanged += new System.EventHandler(this.chk_lineGlobalWidth_CheckedChanged);
            this.chk_autoZoom = Place(new CheckBox(), this.groupBox4, "chk_autoZoom", "자동 줌", 130, 68, 122, 22);
            this.chk_autoZoom.CheckedChanged += new System.EventHandler(this.chk_autoZoom_CheckedChanged);

            this.tabControl1 = Place(new TabControl(), this, "tabControl1", "", 3, 544, 258, 250);
            this.tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.tabPage1 = Place(new TabPage(), this.tabControl1, "tabPage1", "구역 목록", 4, 22, 250, 224);
            this.textBox1 = Place(new TextBox(), this.tabPage1, "textBox1", "", 3, 3, 100, 21);
            this.textBox1.Visible = false;
            this.textBox1.PreviewKeyDown += new PreviewKeyDownEventHandler(this.textBox1_PreviewKeyDown);
            this.textBox1.KeyDown += new KeyEventHandler(this.textBox1_KeyDown);
            this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
            this.listView_area = Place(new ListView(), this.tabPage1, "listView_area", "", 3, 3, 188, 216);
            this.listView_area.View = System.Windows.Forms.View.Details;
            this.listView_area.CheckBoxes = true;
            this.listView_area.FullRowSelect = true;
            this.listView_area.MouseDoubleClick += new MouseEventHandler(this.listView_area_MouseDoubleClick);
            this.btn_top = Place(new Button(), this.tabPage1, "btn_top", "맨위", 195, 3, 52, 26);
            this.btn_top.Click += new System.EventHandler(this.btn_top_Click);
            this.btn_up = Place(new Button(), this.tabPage1, "btn_up", "위로", 195, 33, 52, 26);
            this.btn_up.Click += new System.EventHandler(this.btn_up_Click);
            this.btn_down = Place(new Button(), this.tabPage1, "btn_down", "아래로", 195, 63, 52, 26);
            this.btn_down.Click += new System.EventHandler(this.btn_down_Click);
            this.btn_bottom = Place(new Button(), this.tabPage1, "btn_bottom", "맨아래", 195, 93, 52, 26);
            this.btn_bottom.Click += new System.EventHandler(this.btn_bottom_Click);

            this.tabPage2 = Place(new TabPage(), this.tabControl1, "tabPage2", "스토퍼", 4, 22, 250, 224);
            this.label1 = Place(new Label(), this.tabPage2, "label1", "펌프 수", 6, 9, 52, 15);
            this.txt_pumpCnt = Place(new TextBox(), this.tabPage2, "txt_pumpCnt", "", 60, 6, 50, 21);
            this.btn_calculStopper = Place(new Button(), this.tabPage2, "btn_calculStopper", "스토퍼 계산", 116, 4, 128, 25);
            this.btn_calculStopper.Click += new System.EventHandler(this.btn_calculStopper_Click);
            this.btn_loadStopperInfo = Place(new Button(), this.tabPage2, "btn_loadStopperInfo", "스토퍼 정보 불러오기", 6, 34, 238, 25);
            this.btn_loadStopperInfo.Enabled = false;
            this.btn_loadStopperInfo.Click += new System.EventHandler(this.btn_loadStopperInfo_Click);
            this.label2 = Place(new Label(), this.tabPage2, "label2", "펌프", 6, 67, 52, 15);
            this.cmb_pumpList = Place(new ComboBox(), this.tabPage2, "cmb_pumpList", "", 60, 64, 184, 21);
            this.cmb_pumpList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmb_pumpList.SelectedIndexChanged += new System.EventHandler(this.cmb_pumpList_SelectedIndexChanged);
            this.btn_drawPumpRectangle = Place(new Button(), this.tabPage2, "btn_drawPumpRectangle", "펌프 영역(사각형)", 6, 92, 116, 25);
            this.btn_drawPumpRectangle.Click += new System.EventHandler(this.btn_drawPumpRectangle_Click);
            this.btn_drawPumpLine = Place(new Button(), this.tabPage2, "btn_drawPumpLine", "펌프 영역(선)", 128, 92, 116, 25);
            this.btn_drawPumpLine.Click += new System.EventHandler(this.btn_drawPumpLine_Click);
            this.btn_setStopper = Place(new Button(), this.tabPage2, "btn_setStopper", "스토퍼 배치", 6, 122, 116, 25);
            this.btn_setStopper.Click += new System.EventHandler(this.btn_setStopper_Click);
            this.btn_initStopper = Place(new Button(), this.tabPage2, "btn_initStopper", "스토퍼 삭제", 128, 122, 116, 25);
            this.btn_initStopper.Click += new System.EventHandler(this.btn_initStopper_Click);
            this.btn_outputLegend = Place(new Button(), this.tabPage2, "btn_outputLegend", "범례표 출력", 6, 152, 116, 25);
            this.btn_outputLegend.Click += new System.EventHandler(this.btn_outputLegend_Click);
            this.btn_outputPDF = Place(new Button(), this.tabPage2, "btn_outputPDF", "PDF 출력", 128, 152, 116, 25);
            this.btn_outputPDF.Click += new System.EventHandler(this.btn_outputPDF_Click);
            this.btn_openFolder = Place(new Button(), this.tabPage2, "btn_openFolder", "계산서 폴더 열기", 6, 182, 238, 25);
            this.btn_openFolder.Click += new System.EventHandler(this.btn_openFolder_Click);

            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(270, 800);
            this.Load += new System.EventHandler(this.UserControl1_Load);
            this.ResumeLayout(false);
        }
    }
}
