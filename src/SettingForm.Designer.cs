using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Elletro
{
    public partial class SettingForm : System.Windows.Forms.Form
    {
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        // 프로젝트
        private TextBox txt_projectName, txt_address, txt_usage, txt_floorArea, txt_scale, txt_agency, txt_manager, txt_managerPhone,
            txt_designCompany, txt_implementCompany, txt_constructionCompany, txt_worker, txt_note;
        private ComboBox cmb_designStep;
        private DateTimePicker dateTimePicker1;
        private Button btn_searchProject;
        // 내진 설계
        private ComboBox cmb_quakeLoadCalType, cmb_quakeZone, cmb_groundType, cmb_rp, cmb_heightType;
        private TextBox txt_buildingHeight;
        private ListView listView_cp;
        // 버팀대
        private TextBox txt_quantity;
        private CheckBox chk_autoReSetBrace, chk_autoInsertDetailView;
        private ComboBox cmb_braceType, cmb_braceType2, cmb_firePipeType, cmb_instAngle, cmb_instAngle2, cmb_scale,
            cmb_supportFixtureType, cmb_supportFixtureLength, cmb_anchorInstStruct, cmb_anchorType, cmb_anchorStandard, cmb_anchorInstType;
        private RadioButton rdo_arrangeBrace0, rdo_arrangeBrace1, rdo_arrangeBrace2, rdo_arrangeBrace3;
        private RadioButton rdo_braceDrawType0, rdo_braceDrawType1;
        private RadioButton rdo_fixtureSymbolType0, rdo_fixtureSymbolType1, rdo_fixtureSymbolType2;
        private RadioButton rdo_fixtureType0, rdo_fixtureType1;
        // 일반
        private TextBox txt_horMaxLength, txt_verMaxLength, txt_horDist, txt_nearDist, txt_valveDist, txt_ignoreCaliberLength,
            txt_systematicBraceDist, txt_jointDist, txt_fixtureOneWay, txt_fixtureTwoWay, txt_fixtureNoHeader, txt_standingPipeLength,
            txt_mainLineGlobalWidth, txt_branchLineGlobalWidth, txt_horInfluZoneHeight, txt_verInfluZoneHeight, txt_influZoneLineWidth,
            txt_influZoneLineScale, txt_horInfluZoneDist, txt_verInfluZoneDist, txt_fixHorInfluZoneDist, txt_fixVerInfluZoneDist,
            txt_influZoneFixStartDist, txt_influZoneNumberScale, txt_dimScale, txt_horDimHeight, txt_verDimHeight, txt_comDimHeight;
        private CheckBox chk_createDim, chk_useMSDimStyle, chk_createBox, chk_useConnect, chk_influZoneNumberFixPosition, chk_influZoneNumberFixAngle;
        private TabControl tabControl1;
        private Button btn_saveProject, btn_saveBrace, btn_saveGeneral, btn_close;

        public SettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 컨트롤 배치. Each page is a grid of label + control rows, two columns wide.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl1 = new TabControl { Location = new Point(8, 8), Size = new Size(684, 560) };
            TabPage tabProject = new TabPage("프로젝트"), tabQuake = new TabPage("내진 설계"), tabBrace = new TabPage("버팀대"), tabGeneral = new TabPage("일반");
            tabControl1.TabPages.AddRange(new TabPage[] { tabProject, tabQuake, tabBrace, tabGeneral });

            // 프로젝트
            AddField(tabProject, "프로젝트 명", txt_projectName = new TextBox(), 0, 0, 95);
            btn_searchProject = new Button { Text = "검색", Location = new Point(275, 11), Size = new Size(50, 23) };
            btn_searchProject.Click += (s, e) => SearchProjectInfo(txt_projectName.Text.TrimEnd(), -1);
            tabProject.Controls.Add(btn_searchProject);
            AddField(tabProject, "현장 주소", txt_address = new TextBox(), 0, 1);
            AddField(tabProject, "용도", txt_usage = new TextBox(), 0, 2);
            AddField(tabProject, "연면적(㎡)", txt_floorArea = new TextBox(), 0, 3);
            AddField(tabProject, "규모", txt_scale = new TextBox(), 0, 4);
            AddField(tabProject, "발주처", txt_agency = new TextBox(), 0, 5);
            AddField(tabProject, "담당자", txt_manager = new TextBox(), 0, 6);
            AddField(tabProject, "담당자 연락처", txt_managerPhone = new TextBox(), 0, 7);
            AddField(tabProject, "설계 단계", cmb_designStep = NewCombo(true, "기본설계", "실시설계", "시공"), 1, 0);
            AddField(tabProject, "작성일", dateTimePicker1 = new DateTimePicker { Format = DateTimePickerFormat.Short }, 1, 1);
            AddField(tabProject, "소방설계사", txt_designCompany = new TextBox(), 1, 2);
            AddField(tabProject, "시행사", txt_implementCompany = new TextBox(), 1, 3);
            AddField(tabProject, "시공사", txt_constructionCompany = new TextBox(), 1, 4);
            AddField(tabProject, "작성자", txt_worker = new TextBox(), 1, 5);
            AddField(tabProject, "비고", txt_note = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical }, 1, 6);
            txt_note.Height = 80;

            // 내진 설계
            AddField(tabQuake, "지진하중 계산 방식", cmb_quakeLoadCalType = NewCombo(true, "한계상태 설계법", "허용응력 설계법"), 0, 0);
            AddField(tabQuake, "지진 구역", cmb_quakeZone = NewCombo(true, "지진구역Ⅰ", "지진구역Ⅱ"), 0, 1);
            AddField(tabQuake, "지반 종류", cmb_groundType = NewCombo(true, "S1", "S2", "S3", "S4", "S5"), 0, 2);
            AddField(tabQuake, "재현 주기", cmb_rp = NewCombo(true, "500년", "1000년", "2400년"), 0, 3);
            AddField(tabQuake, "건물 높이(m)", txt_buildingHeight = new TextBox(), 1, 0);
            AddField(tabQuake, "높이 구분", cmb_heightType = NewCombo(true, Global.strArrHeightType), 1, 1);
            listView_cp = new ListView { View = View.Details, FullRowSelect = true, GridLines = true, Location = new Point(10, 130), Size = new Size(650, 160) };
            foreach (string strCol in new string[] { "높이 구분", "높이(m)", "z/h", "1+2z/h", "비고", "Cp" })
                listView_cp.Columns.Add(strCol, 100);
            tabQuake.Controls.Add(listView_cp);

            // 버팀대
            AddField(tabBrace, "산출 수량", txt_quantity = new TextBox(), 0, 0);
            AddField(tabBrace, "횡·종방향 버팀대", cmb_braceType = NewCombo(true, "ZoneVer_S", "ZoneVer_SP", "ZoneVer_L"), 0, 1);
            AddField(tabBrace, "4방향 버팀대", cmb_braceType2 = NewCombo(true, "ZoneVer_S4", "ZoneVer_L4", "ZoneVer_VS", "ZoneVer_VL"), 0, 2);
            AddField(tabBrace, "소화배관 종류", cmb_firePipeType = NewCombo(true, "KS D 3507", "KS D 3562 #40", "KS D 3576 #10", "KS D 3576 #20", "KS D 3595", "CPVC"), 0, 3);
            AddField(tabBrace, "설치 각도(횡방향)", cmb_instAngle = NewCombo(true, Global.strArrInstAngle), 0, 4);
            AddField(tabBrace, "설치 각도(종방향)", cmb_instAngle2 = NewCombo(true, Global.strArrInstAngle), 0, 5);
            AddField(tabBrace, "도면 축척(1/n)", cmb_scale = NewCombo(false, "100", "200", "300", "400", "500", "600"), 0, 6);
            AddField(tabBrace, "지지대 종류", cmb_supportFixtureType = NewCombo(true, "M12 전산볼트", "KS D 3562 #40 20A", "KS D 3562 #40 25A"), 0, 7);
            AddField(tabBrace, "지지대 길이", cmb_supportFixtureLength = NewCombo(false, "100", "120", "150", "200", "240", "300", "360", "400", "440", "500",
                "800", "870", "1000", "1200", "1300", "1500", "1730", "2000", "2170", "2200", "2500", "2595", "2600", "3265", "양방향"), 0, 8);
            AddCheck(tabBrace, chk_autoReSetBrace = new CheckBox(), "버팀대 자동 재배치", 0, 9);
            AddCheck(tabBrace, chk_autoInsertDetailView = new CheckBox(), "상세도 자동 삽입", 0, 10);
            AddField(tabBrace, "앵커 설치 구조", cmb_anchorInstStruct = NewCombo(true, "콘크리트", "H-Beam"), 1, 0);
            AddField(tabBrace, "앵커 제조사", cmb_anchorType = NewCombo(true, "MKT", "FISHER", "HILTI", "메이크순", "ZoneVer-HB"), 1, 1);
            AddField(tabBrace, "앵커 규격", cmb_anchorStandard = NewCombo(true, "M12(70mm)", "M12(50mm)", "M10(60mm)", "M10(40mm)", "M16(85mm)", "M16(65mm)",
                "PC EASY_M12(40)", "BSZ-SU 10(PC)", "Easy Insert I(58mm)", "Easy Insert II(58mm)", "ZV-HB_4849", "ZV-HB_6094", "ZV-HB_11342"), 1, 2);
            AddField(tabBrace, "앵커 설치 형태", cmb_anchorInstType = NewCombo(true, "천정형", "벽면형", "측면형", "바닥면형"), 1, 3);
            AddRadioGroup(tabBrace, "버팀대 배치 방식", 4, 2, new[] { rdo_arrangeBrace0 = new RadioButton(), rdo_arrangeBrace1 = new RadioButton(), rdo_arrangeBrace2 = new RadioButton(), rdo_arrangeBrace3 = new RadioButton() },
                "주배관·교차배관", "횡·종방향", "수직 4방향", "계통별");
            AddRadioGroup(tabBrace, "버팀대 심볼", 7, 1, new[] { rdo_braceDrawType0 = new RadioButton(), rdo_braceDrawType1 = new RadioButton() }, "기존 심볼", "신규 심볼");
            AddRadioGroup(tabBrace, "고정장치 심볼", 9, 2, new[] { rdo_fixtureSymbolType0 = new RadioButton(), rdo_fixtureSymbolType1 = new RadioButton(), rdo_fixtureSymbolType2 = new RadioButton() },
                "숏행거", "멀티 3/8", "멀티 1/2");
            AddRadioGroup(tabBrace, "고정장치 방향", 12, 1, new[] { rdo_fixtureType0 = new RadioButton(), rdo_fixtureType1 = new RadioButton() }, "단방향", "양방향");

            // 일반
            AddField(tabGeneral, "횡방향 영향구역 기준 거리", txt_horMaxLength = new TextBox(), 0, 0);
            AddField(tabGeneral, "종방향 영향구역 기준 거리", txt_verMaxLength = new TextBox(), 0, 1);
            AddField(tabGeneral, "횡방향 단부 기준 거리", txt_horDist = new TextBox(), 0, 2);
            AddField(tabGeneral, "인접배관 기준 거리", txt_nearDist = new TextBox(), 0, 3);
            AddField(tabGeneral, "입상배관 기준 거리", txt_valveDist = new TextBox(), 0, 4);
            AddField(tabGeneral, "인접배관 관경무시 길이", txt_ignoreCaliberLength = new TextBox(), 0, 5);
            AddField(tabGeneral, "수직4방향 단부 간격(%)", txt_systematicBraceDist = new TextBox(), 0, 6);
            AddField(tabGeneral, "지진분리이음 단부 간격(%)", txt_jointDist = new TextBox(), 0, 7);
            AddField(tabGeneral, "고정장치 단방향 거리", txt_fixtureOneWay = new TextBox(), 0, 8);
            AddField(tabGeneral, "고정장치 양방향 거리", txt_fixtureTwoWay = new TextBox(), 0, 9);
            AddField(tabGeneral, "고정장치 헤드 없을 시 거리", txt_fixtureNoHeader = new TextBox(), 0, 10);
            AddField(tabGeneral, "입상배관 배치 길이", txt_standingPipeLength = new TextBox(), 0, 11);
            AddField(tabGeneral, "주,교차배관 전역폭", txt_mainLineGlobalWidth = new TextBox(), 0, 12);
            AddField(tabGeneral, "가지배관 전역폭", txt_branchLineGlobalWidth = new TextBox(), 0, 13);
            AddCheck(tabGeneral, chk_createDim = new CheckBox(), "치수 생성", 0, 14);
            AddCheck(tabGeneral, chk_useMSDimStyle = new CheckBox(), "MS 치수 스타일 사용", 0, 15);
            AddCheck(tabGeneral, chk_createBox = new CheckBox(), "영향구역 사각형 박스 생성", 0, 16);
            AddField(tabGeneral, "횡방향 세로 폭", txt_horInfluZoneHeight = new TextBox(), 1, 0);
            AddField(tabGeneral, "종방향 세로 폭", txt_verInfluZoneHeight = new TextBox(), 1, 1);
            AddField(tabGeneral, "선 두께", txt_influZoneLineWidth = new TextBox(), 1, 2);
            AddField(tabGeneral, "선 축척", txt_influZoneLineScale = new TextBox(), 1, 3);
            AddField(tabGeneral, "횡방향 영향구역 간격", txt_horInfluZoneDist = new TextBox(), 1, 4);
            AddField(tabGeneral, "종방향 영향구역 간격", txt_verInfluZoneDist = new TextBox(), 1, 5);
            AddField(tabGeneral, "횡방향 고정 영향구역 간격", txt_fixHorInfluZoneDist = new TextBox(), 1, 6);
            AddField(tabGeneral, "종방향 고정 영향구역 간격", txt_fixVerInfluZoneDist = new TextBox(), 1, 7);
            AddField(tabGeneral, "고정 시작점 X좌표 간격", txt_influZoneFixStartDist = new TextBox(), 1, 8);
            AddField(tabGeneral, "영향구역 번호 크기", txt_influZoneNumberScale = new TextBox(), 1, 9);
            AddField(tabGeneral, "치수 크기", txt_dimScale = new TextBox(), 1, 10);
            AddField(tabGeneral, "치수 횡방향 높이", txt_horDimHeight = new TextBox(), 1, 11);
            AddField(tabGeneral, "치수 종방향 높이", txt_verDimHeight = new TextBox(), 1, 12);
            AddField(tabGeneral, "치수 공용 높이", txt_comDimHeight = new TextBox(), 1, 13);
            AddCheck(tabGeneral, chk_useConnect = new CheckBox(), "사각형 꼭지점 결합", 1, 14);
            AddCheck(tabGeneral, chk_influZoneNumberFixPosition = new CheckBox(), "영향구역 번호 배관 개체와 결합", 1, 15);
            AddCheck(tabGeneral, chk_influZoneNumberFixAngle = new CheckBox(), "영향구역 번호 회전 고정", 1, 16);

            // 저장 버튼 (프로젝트 저장은 내진 설계 값도 함께 저장한다)
            btn_saveProject = new Button { Text = "프로젝트 저장", Location = new Point(230, 578), Size = new Size(110, 28) };
            btn_saveBrace = new Button { Text = "버팀대 설정 저장", Location = new Point(345, 578), Size = new Size(110, 28) };
            btn_saveGeneral = new Button { Text = "일반 설정 저장", Location = new Point(460, 578), Size = new Size(110, 28) };
            btn_close = new Button { Text = "닫기", Location = new Point(575, 578), Size = new Size(110, 28), DialogResult = DialogResult.Cancel };
            btn_saveProject.Click += (s, e) => { SaveProjectData(); _strInfoProjectName = Global.strProjectName; };
            btn_saveBrace.Click += (s, e) => SaveBraceData();
            btn_saveGeneral.Click += (s, e) => SaveGeneralData();
            btn_close.Click += (s, e) => Close();

            Controls.AddRange(new Control[] { tabControl1, btn_saveProject, btn_saveBrace, btn_saveGeneral, btn_close });
            CancelButton = btn_close;
            ClientSize = new Size(700, 616);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "설정";
            Load += SettingForm_Load;
        }

        private static void AddField(Control parent, string strLabel, Control ctrl, int nCol, int nRow, int nWidth = 150)
        {
            int x = 8 + nCol * 335, y = 12 + nRow * 28;
            parent.Controls.Add(new Label { Text = strLabel, Location = new Point(x, y + 3), Size = new Size(170, 20) });
            ctrl.Location = new Point(x + 172, y);
            ctrl.Width = nWidth;
            parent.Controls.Add(ctrl);
        }

        private static void AddCheck(Control parent, CheckBox chk, string strText, int nCol, int nRow)
        {
            chk.Text = strText;
            chk.Location = new Point(8 + nCol * 335, 12 + nRow * 28);
            chk.Size = new Size(300, 22);
            parent.Controls.Add(chk);
        }

        // Radio buttons in a group box on the right column, two per line.
        private static void AddRadioGroup(Control parent, string strTitle, int nRow, int nLines, RadioButton[] rdos, params string[] strTexts)
        {
            GroupBox gb = new GroupBox { Text = strTitle, Location = new Point(343, 12 + nRow * 28), Size = new Size(320, 24 + nLines * 26) };
            for (int i = 0; i < rdos.Length; i++)
            {
                rdos[i].Text = strTexts[i];
                rdos[i].Location = new Point(10 + (i % 2) * 150, 18 + (i / 2) * 26);
                rdos[i].Size = new Size(145, 22);
                gb.Controls.Add(rdos[i]);
            }
            parent.Controls.Add(gb);
        }

        private static ComboBox NewCombo(bool bList, params string[] strItems)
        {
            ComboBox cmb = new ComboBox { DropDownStyle = bList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown };
            if (strItems != null)
                cmb.Items.AddRange(strItems);
            return cmb;
        }
    }
}
