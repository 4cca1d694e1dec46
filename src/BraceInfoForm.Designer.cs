using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
  public partial class BraceInfoForm : System.Windows.Forms.Form
  {
    [DllImport( "kernel32.dll", EntryPoint = "WritePrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true )]
    private static extern long WritePrivateProfileString( string section, string key, string val, string filePath );
    [DllImport( "kernel32.dll", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode, SetLastError = true )]
    private static extern int GetPrivateProfileString( string section, string key, string def, StringBuilder retVal, int size, string filePath );

    // 파이프 버팀대 레전드 정보 Dictionary
    private Dictionary<string, st_BRACE_LEGEND_INFO> _dicBraceLegendInfo;

    // 지진하중 레전드 정보 구조체
    private st_EARTHQUAKEJOINT_LEGEND_INFO _stEarthQuakeJointLegendInfo;

    private UserControl1 _parent;

    // 가지배관 부속 정보 List
    private List<st_BRANCH_FIXTURE_INFO> _listBranchFixture = new List<st_BRANCH_FIXTURE_INFO>();


    private Dictionary<string, List<st_BRACE_SET_INFO>> _dicTotBrace = new Dictionary<string, List<st_BRACE_SET_INFO>>();

    //라인 정보 Dicrionary
    private Dictionary<string, List<st_LINE_INFO>> _dicTotLineInfo = new Dictionary<string, List<st_LINE_INFO>>();

    // 지역별 가지배관 부속 Dictionary
    private Dictionary<string, List<st_BRANCH_FIXTURE_INFO>> _dicTotBranchFixture = new Dictionary<string, List<st_BRANCH_FIXTURE_INFO>>();

    private Dictionary<string, st_BRACE_QUAKE_CAL_INFO> _dicHorBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
    private Dictionary<string, st_BRACE_QUAKE_CAL_INFO> _dicVerBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
    private Dictionary<string, Dictionary<string, st_BRACE_QUAKE_CAL_INFO>> _dicTotHorBraceQuakeCal = new Dictionary<string, Dictionary<string, st_BRACE_QUAKE_CAL_INFO>>();
    private Dictionary<string, Dictionary<string, st_BRACE_QUAKE_CAL_INFO>> _dicTotVerBraceQuakeCal = new Dictionary<string, Dictionary<string, st_BRACE_QUAKE_CAL_INFO>>();

    private Dictionary<string, string> _dicCombinLoad = new Dictionary<string, string>();
    private Dictionary<string, string> _dicPipeMaxAllowLoad = new Dictionary<string, string>();
    private Dictionary<string, double> _dicAddedWeight = new Dictionary<string, double>();

    private Dictionary<string, st_AREA> _dicArea = new Dictionary<string, st_AREA>();

    private Dictionary<string, st_FIXTURE_LEGEND_INFO> _dicFixtureLegendInfo = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();

    private string _strLocation = "";
    private string _strPrevBraceType = "";
    private string _strCurSelBraceCaliber = "";
    private string _strSupportFixtureLength = "";
    private string _strFirePipeCaliber = "";
    private string _strFirePipeType = "";

    private string[] _strAnchorStandardData1 = new string[] { "M12(70mm)", "M12(50mm)", "M10(60mm)", "M10(40mm)", "M16(85mm)", "M16(65mm)", "PC EASY_M12(40)", "BSZ-SU 10(PC)" };
    private string[] _strAnchorStandardData2 = new string[] { "Easy Insert I(58mm)", "Easy Insert II(58mm)" };
    private string[] _strAnchorStandardData3 = new string[] { "ZV-HB_4849", "ZV-HB_6094", "ZV-HB_11342" };

    private string _strCurLayer = "";

    private bool _bFirstLoad = true;

    private List<int> _listHorCheckedIdx = new List<int>();
    private List<int> _listVerCheckedIdx = new List<int>();

    private bool _bCalcul;

    private double[,,] _dArrHorMaxLoad;
    private double[,,] _dArrVerMaxLoad;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.ComboBox cmb_horBraceDist;
    private System.Windows.Forms.ComboBox cmb_firePipeCaliber;
    private System.Windows.Forms.TextBox txt_maxAllowLoad;
    private System.Windows.Forms.Label label22;
    private System.Windows.Forms.Label label17;
    private System.Windows.Forms.Label label21;
    private System.Windows.Forms.ComboBox cmb_firePipeType;
    private System.Windows.Forms.Label label24;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.TextBox txt_allowLoad;
    private System.Windows.Forms.TextBox txt_minTurningRadius;
    private System.Windows.Forms.Label label10;
    private System.Windows.Forms.Label label11;
    private System.Windows.Forms.TextBox txt_slenderRatio;
    private System.Windows.Forms.Label label12;
    private System.Windows.Forms.ComboBox cmb_supportFixtureLength;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.ComboBox cmb_supportFixtureType;
    private System.Windows.Forms.Label label14;
    private System.Windows.Forms.ComboBox cmb_anchorStandard;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Label lbl_anchorStandard;
    private System.Windows.Forms.TextBox txt_combinLoad;
    private System.Windows.Forms.Label lbl_combinLoad;
    private System.Windows.Forms.ComboBox cmb_anchorInstType;
    private System.Windows.Forms.Label label16;
    private System.Windows.Forms.ComboBox cmb_anchorType;
    private System.Windows.Forms.Label lbl_anchorType;
    private System.Windows.Forms.ComboBox cmb_anchorInstStruct;
    private System.Windows.Forms.Label label19;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox txt_influZoneNo;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox txt_cp;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txt_ratedLoad;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.ComboBox cmb_instAngle;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.TextBox txt_authNumber;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.ComboBox cmb_braceCaliber;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.ComboBox cmb_braceType;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ListView listView_weightByLength;
    private System.Windows.Forms.Button btn_resetSymbol;
    private System.Windows.Forms.Button btn_sortChecked;
    private System.Windows.Forms.ComboBox cmb_maxLoadCnt;
    private System.Windows.Forms.Label lbl_verListCheckCnt;
    private System.Windows.Forms.Label lbl_horListCheckCnt;
    private System.Windows.Forms.CheckBox chk_maxLoad;
    private System.Windows.Forms.Button btn_outputLegend;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox txt_location;
    private System.Windows.Forms.ListView listView_location;
    private System.Windows.Forms.Button btn_resetBracePosition;
    private System.Windows.Forms.TextBox txt_quantity;
    private System.Windows.Forms.Label label18;
    private System.Windows.Forms.Button btn_totList;
    private System.Windows.Forms.Button btn_delData;
    private System.Windows.Forms.Button btn_save;
    private System.Windows.Forms.Label lbl_verCantUseCnt;
    private System.Windows.Forms.Label lbl_horCantUseCnt;
    private System.Windows.Forms.Button btn_apply;
    private System.Windows.Forms.ComboBox cmb_heightType;
    private System.Windows.Forms.Label lbl_verInfluList;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ListView listView_verBrace;
    private System.Windows.Forms.Label lbl_horInfluList;
    private System.Windows.Forms.ListView listView_horBrace;
    private System.Windows.Forms.Button btn_close;
    private System.Windows.Forms.Button btn_reCalculate;
    private System.Windows.Forms.GroupBox groupBox6;
    private System.Windows.Forms.Label lbl_combinLoadJudg;
    private System.Windows.Forms.Label lbl_maxAllowLoadJudg;
    private System.Windows.Forms.Label lbl_ratedLoadJudg;
    private System.Windows.Forms.Label lbl_allowLoadJudg;
    private System.Windows.Forms.TextBox txt_maxAllowLoadJudg;
    private System.Windows.Forms.Label label40;
    private System.Windows.Forms.TextBox txt_combinLoadJudg;
    private System.Windows.Forms.TextBox txt_ratedLoadJudg;
    private System.Windows.Forms.Label label41;
    private System.Windows.Forms.Label label42;
    private System.Windows.Forms.TextBox txt_allowLoadJudg;
    private System.Windows.Forms.Label label43;
    private System.Windows.Forms.TextBox txt_horQuakeLoad;
    private System.Windows.Forms.Label label39;
    private System.Windows.Forms.TextBox txt_totalWeight;
    private System.Windows.Forms.Label label37;
    private System.Windows.Forms.TextBox txt_operatingWeight;
    private System.Windows.Forms.Label label38;
    private System.Windows.Forms.GroupBox groupBox5;

    public BraceInfoForm( UserControl1 parent )
    {
      _parent = parent;

      _dicTotBrace = _parent.DicTotBrace;

      _dicTotLineInfo = _parent.DicTotLineInfo;

      _dicTotBranchFixture = _parent.DicTotBranchFixture;

      _dicArea = _parent.DicTotArea;

      _strLocation = Global.strLocation;
      InitCombinLoadData();
      InitPipeMaxAllowLoadData();
      InitAddedWeight();
      InitializeComponent();
    }

    private void InitializeComponent()
    {
      // 설치 위치
      label1 = Place( new Label(), this, 8, 10, 70, 20, "설치 위치" );
      txt_location = Place( new TextBox { ReadOnly = true }, this, 80, 8, 150, 23 );
      listView_location = Place( new ListView { View = View.Details, CheckBoxes = true, FullRowSelect = true, MultiSelect = false, HideSelection = false }, this, 8, 36, 222, 610 );
      listView_location.SelectedIndexChanged += listView_location_SelectedIndexChanged;
      listView_location.ColumnClick += listView_location_ColumnClick;

      // 영향구역 목록
      panel1 = Place( new Panel(), this, 238, 8, 520, 640 );
      lbl_horInfluList = Place( new Label(), panel1, 0, 2, 140, 20, "횡방향 영향구역" );
      lbl_horListCheckCnt = Place( new Label(), panel1, 150, 2, 150, 20 );
      lbl_horCantUseCnt = Place( new Label(), panel1, 310, 2, 200, 20, "사용 불가: 0" );
      listView_horBrace = Place( new ListView(), panel1, 0, 24, 520, 290 );
      lbl_verInfluList = Place( new Label(), panel1, 0, 324, 140, 20, "종방향 영향구역" );
      lbl_verListCheckCnt = Place( new Label(), panel1, 150, 324, 150, 20 );
      lbl_verCantUseCnt = Place( new Label(), panel1, 310, 324, 200, 20, "사용 불가: 0" );
      listView_verBrace = Place( new ListView(), panel1, 0, 346, 520, 290 );
      foreach( ListView lv in new ListView[] { listView_horBrace, listView_verBrace } )
      {
        lv.View = View.Details;
        lv.CheckBoxes = true;
        lv.FullRowSelect = true;
        lv.HideSelection = false;
        lv.BackColor = System.Drawing.Color.FromArgb( 74, 86, 105 );
        lv.ForeColor = System.Drawing.Color.White;
      }
      listView_horBrace.SelectedIndexChanged += listView_horBrace_SelectedIndexChanged;
      listView_horBrace.ColumnClick += listView_horBrace_ColumnClick;
      listView_verBrace.SelectedIndexChanged += listView_verBrace_SelectedIndexChanged;
      listView_verBrace.ColumnClick += listView_verBrace_ColumnClick;

      // 설계 조건
      groupBox1 = Place( new GroupBox(), this, 766, 2, 260, 130, "설계 조건" );
      label3 = AddPair( groupBox1, 0, "영향구역 번호", txt_influZoneNo = new TextBox { ReadOnly = true } );
      label4 = AddPair( groupBox1, 1, "높이 구분", cmb_heightType = NewCombo() );
      label2 = AddPair( groupBox1, 2, "Cp", txt_cp = new TextBox { ReadOnly = true } );
      label18 = AddPair( groupBox1, 3, "산출 수량", txt_quantity = new TextBox() );
      cmb_heightType.SelectedIndexChanged += cmb_heightType_SelectedIndexChanged;

      // 버팀대
      groupBox2 = Place( new GroupBox(), this, 766, 136, 260, 156, "버팀대" );
      label5 = AddPair( groupBox2, 0, "버팀대 종류", cmb_braceType = NewCombo() );
      label6 = AddPair( groupBox2, 1, "버팀대 관경", cmb_braceCaliber = NewCombo() );
      label7 = AddPair( groupBox2, 2, "설치 각도", cmb_instAngle = NewCombo() );
      label8 = AddPair( groupBox2, 3, "인정 번호", txt_authNumber = new TextBox { ReadOnly = true } );
      label9 = AddPair( groupBox2, 4, "정격하중[N]", txt_ratedLoad = new TextBox { ReadOnly = true } );
      cmb_braceType.SelectedIndexChanged += cmb_braceType_SelectedIndexChanged;
      cmb_braceType.Click += cmb_braceType_Click;
      cmb_braceCaliber.SelectedIndexChanged += cmb_braceCaliber_SelectedIndexChanged;
      cmb_instAngle.SelectedIndexChanged += cmb_instAngle_SelectedIndexChanged;

      // 지지대
      groupBox4 = Place( new GroupBox(), this, 766, 296, 260, 156, "지지대" );
      label14 = AddPair( groupBox4, 0, "지지대 종류", cmb_supportFixtureType = NewCombo() );
      label13 = AddPair( groupBox4, 1, "지지대 길이", cmb_supportFixtureLength = NewCombo() );
      label12 = AddPair( groupBox4, 2, "최소회전반경", txt_minTurningRadius = new TextBox { ReadOnly = true } );
      label11 = AddPair( groupBox4, 3, "세장비", txt_slenderRatio = new TextBox { ReadOnly = true } );
      label10 = AddPair( groupBox4, 4, "허용압축하중[N]", txt_allowLoad = new TextBox { ReadOnly = true } );
      cmb_supportFixtureType.SelectedIndexChanged += cmb_supportFixtureType_SelectedIndexChanged;
      cmb_supportFixtureType.Click += cmb_supportFixtureType_Click;
      cmb_supportFixtureLength.SelectedIndexChanged += cmb_supportFixtureLength_SelectedIndexChanged;

      // 앵커
      groupBox3 = Place( new GroupBox(), this, 766, 456, 260, 156, "앵커" );
      label19 = AddPair( groupBox3, 0, "설치 구조", cmb_anchorInstStruct = NewCombo() );
      lbl_anchorType = AddPair( groupBox3, 1, "앵커 제조사", cmb_anchorType = NewCombo() );
      lbl_anchorStandard = AddPair( groupBox3, 2, "앵커 규격(근입깊이)", cmb_anchorStandard = NewCombo() );
      label16 = AddPair( groupBox3, 3, "설치 형태", cmb_anchorInstType = NewCombo() );
      lbl_combinLoad = AddPair( groupBox3, 4, "앵커볼트 허용하중[N]", txt_combinLoad = new TextBox { ReadOnly = true } );
      cmb_anchorInstStruct.SelectedIndexChanged += cmb_anchorInstStruct_SelectedIndexChanged;
      cmb_anchorType.SelectedIndexChanged += cmb_anchorType_SelectedIndexChanged;
      cmb_anchorStandard.SelectedIndexChanged += cmb_anchorStandard_SelectedIndexChanged;
      cmb_anchorInstType.SelectedIndexChanged += cmb_anchorInstType_SelectedIndexChanged;

      // 소화배관, 중량
      groupBox5 = Place( new GroupBox(), this, 1032, 2, 260, 364, "소화배관" );
      label24 = AddPair( groupBox5, 0, "소화배관 종류", cmb_firePipeType = NewCombo() );
      label21 = AddPair( groupBox5, 1, "소화배관 관경", cmb_firePipeCaliber = NewCombo() );
      label17 = AddPair( groupBox5, 2, "버팀대 간격(m)", cmb_horBraceDist = NewCombo() );
      label22 = AddPair( groupBox5, 3, "최대허용하중[N]", txt_maxAllowLoad = new TextBox { ReadOnly = true } );
      listView_weightByLength = Place( new ListView { View = View.Details, FullRowSelect = true, GridLines = true }, groupBox5, 8, 128, 244, 150 );
      label37 = Place( new Label(), groupBox5, 8, 287, 95, 20, "총 중량[N]" );
      txt_totalWeight = Place( new TextBox { ReadOnly = true }, groupBox5, 105, 284, 145, 23 );
      label38 = Place( new Label(), groupBox5, 8, 313, 95, 20, "운전 중량[N]" );
      txt_operatingWeight = Place( new TextBox { ReadOnly = true }, groupBox5, 105, 310, 145, 23 );
      label39 = Place( new Label(), groupBox5, 8, 339, 95, 20, "수평지진하중[N]" );
      txt_horQuakeLoad = Place( new TextBox { ReadOnly = true }, groupBox5, 105, 336, 145, 23 );
      cmb_firePipeType.SelectedIndexChanged += cmb_firePipeType_SelectedIndexChanged;
      cmb_firePipeType.Click += cmb_firePipeType_Click;
      cmb_firePipeCaliber.SelectedIndexChanged += cmb_firePipeCaliber_SelectedIndexChanged;
      cmb_horBraceDist.SelectedIndexChanged += cmb_horBraceDist_SelectedIndexChanged;

      // 판정
      groupBox6 = Place( new GroupBox(), this, 1032, 370, 260, 130, "판정" );
      label43 = Place( new Label(), groupBox6, 8, 25, 70, 20, "정격하중" );
      txt_ratedLoadJudg = Place( new TextBox { ReadOnly = true }, groupBox6, 80, 22, 105, 23 );
      lbl_ratedLoadJudg = Place( new Label(), groupBox6, 190, 25, 65, 20 );
      label42 = Place( new Label(), groupBox6, 8, 51, 70, 20, "허용압축" );
      txt_allowLoadJudg = Place( new TextBox { ReadOnly = true }, groupBox6, 80, 48, 105, 23 );
      lbl_allowLoadJudg = Place( new Label(), groupBox6, 190, 51, 65, 20 );
      label41 = Place( new Label(), groupBox6, 8, 77, 70, 20, "앵커하중" );
      txt_combinLoadJudg = Place( new TextBox { ReadOnly = true }, groupBox6, 80, 74, 105, 23 );
      lbl_combinLoadJudg = Place( new Label(), groupBox6, 190, 77, 65, 20 );
      label40 = Place( new Label(), groupBox6, 8, 103, 70, 20, "최대허용" );
      txt_maxAllowLoadJudg = Place( new TextBox { ReadOnly = true }, groupBox6, 80, 100, 105, 23 );
      lbl_maxAllowLoadJudg = Place( new Label(), groupBox6, 190, 103, 65, 20 );

      // 최대 하중 보기
      chk_maxLoad = Place( new CheckBox(), this, 1040, 512, 100, 22, "최대 하중" );
      cmb_maxLoadCnt = Place( NewCombo(), this, 1145, 510, 60, 23 );
      btn_sortChecked = Place( new Button(), this, 1040, 542, 120, 30, "체크 항목 정렬" );
      btn_resetSymbol = Place( new Button(), this, 1166, 542, 120, 30, "심볼 재설정" );
      btn_outputLegend = Place( new Button(), this, 1040, 578, 120, 30, "범례표 출력" );

      // 하단 버튼
      btn_apply = Place( new Button(), this, 238, 656, 100, 30, "체크 항목 적용" );
      btn_reCalculate = Place( new Button(), this, 344, 656, 100, 30, "재계산" );
      btn_resetBracePosition = Place( new Button(), this, 450, 656, 120, 30, "버팀대 자동 재배치" );
      btn_save = Place( new Button(), this, 766, 656, 100, 30, "계산 저장" );
      btn_delData = Place( new Button(), this, 872, 656, 100, 30, "저장 삭제" );
      btn_totList = Place( new Button(), this, 978, 656, 100, 30, "종합 목록" );
      btn_close = Place( new Button(), this, 1192, 656, 100, 30, "닫기" );
      btn_apply.Click += btn_apply_Click;
      btn_reCalculate.Click += btn_reCalculate_Click;
      btn_resetBracePosition.Click += btn_resetBracePosition_Click;
      btn_save.Click += btn_save_Click;
      btn_delData.Click += btn_delData_Click;
      btn_totList.Click += btn_totList_Click;
      btn_close.Click += btn_close_Click;
      btn_outputLegend.Click += btn_outputLegend_Click;

      BackColor = System.Drawing.Color.FromArgb( 59, 68, 83 );
      ForeColor = System.Drawing.Color.White;
      ClientSize = new System.Drawing.Size( 1300, 696 );
      FormBorderStyle = FormBorderStyle.FixedSingle;
      MaximizeBox = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "버팀대 정보";
      Load += BraceInfoForm_Load;
      FormClosing += BraceInfoForm_FormClosing;
    }

    public Dictionary<string, st_BRACE_LEGEND_INFO> DicBraceLegendInfo
    {
      get { return _dicBraceLegendInfo; }
    }

    public void SetLocation( string strLocation )
    {
      for( int i = 0 ; i < listView_location.Items.Count; i++ )
      {
        if( strLocation == listView_location.Items[i].SubItems[0].Text )
        {
          listView_location.Items[i].Selected = true;
          break;
        }
      }
    }

    public void SaveCalculateData()
    {
      try
      {
        string strFolderPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\";
        DirectoryInfo di = new DirectoryInfo( strFolderPath );
        //폴더가 있는지 확인
        if( !di.Exists ) { di.Create(); }

        // 데이터 폴더 생성
        strFolderPath = strFolderPath + Constants.strDataFolderName + "\\";
        di = new DirectoryInfo( strFolderPath );
        //폴더가 있는지 확인
        if( !di.Exists ) { di.Create(); }

        strFolderPath = strFolderPath + Global.strProjectName + "\\";
        di = new DirectoryInfo( strFolderPath );
        //폴더가 있는지 확인
        if( !di.Exists ) { di.Create(); }

        strFolderPath = strFolderPath + _strLocation + "\\";
        di = new DirectoryInfo( strFolderPath );
        //폴더가 있는지 확인
        if( !di.Exists ) { di.Create(); }

        strFolderPath += Constants.strCalculateDataFileName;
        string strWriteLine = "";

        StreamWriter writer = new StreamWriter( strFolderPath );

        strWriteLine = _dicHorBraceQuakeCal.Values.Count.ToString() + "," + _dicVerBraceQuakeCal.Values.Count.ToString() + "\n";

        writer.Write( strWriteLine );

        Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicTemp = _dicHorBraceQuakeCal;

        for( int i = 0; i < 2 ; i++ )
        {
          if( i == 1 )
            dicTemp = _dicVerBraceQuakeCal;

          foreach( st_BRACE_QUAKE_CAL_INFO info in dicTemp.Values )
          {
            strWriteLine = info.bRealSet +
              "," + info.strQuakeLoadType +
              "," + info.strQuakeZone +
              "," + info.strLocation +
              "," + info.strHeightType +
              "," + info.strCp +
              "," + info.strInfluZoneNumber +
              "," + info.strBraceType +
              "," + info.strBraceCaliber +
              "," + info.nInstAngleIdx +
              "," + info.strAuthNumber +
              "," + info.strRatedLoad +
              "," + info.strSupportFixtureType +
              "," + info.strSupportFixtureLength +
              "," + info.strMinTurningRadius +
              "," + info.strSlenderRatio +
              "," + info.strAllowLoad +
              "," + info.strAnchorInstStruct +
              "," + info.strAnchorInstType +
              "," + info.strAnchorType +
              "," + info.strAnchorStandard +
              "," + info.strCombinLoad +
              "," + info.strFirePipeType +
              "," + info.strFirePipeCaliber +
              "," + info.strHorBraceDist +
              "," + info.strMaxAllowLoad +
              "," + info.dArrPipeLength[ 0 ] +
              "," + info.dArrPipeLength[ 1 ] +
              "," + info.dArrPipeLength[ 2 ] +
              "," + info.dArrPipeLength[ 3 ] +
              "," + info.dArrPipeLength[ 4 ] +
              "," + info.dArrPipeLength[ 5 ] +
              "," + info.dArrPipeLength[ 6 ] +
              "," + info.dArrPipeLength[ 7 ] +
              "," + info.dArrPipeLength[ 8 ] +
              "," + info.dArrPipeLength[ 9 ] +
              "," + info.dArrPipeLength[ 10 ] +
              "," + info.dArrPipeLength[ 11 ] +
              "," + info.dArrPipeWeight[ 0 ] +
              "," + info.dArrPipeWeight[ 1 ] +
              "," + info.dArrPipeWeight[ 2 ] +
              "," + info.dArrPipeWeight[ 3 ] +
              "," + info.dArrPipeWeight[ 4 ] +
              "," + info.dArrPipeWeight[ 5 ] +
              "," + info.dArrPipeWeight[ 6 ] +
              "," + info.dArrPipeWeight[ 7 ] +
              "," + info.dArrPipeWeight[ 8 ] +
              "," + info.dArrPipeWeight[ 9 ] +
              "," + info.dArrPipeWeight[ 10 ] +
              "," + info.dArrPipeWeight[ 11 ] +
              "," + info.strTotalWeight +
              "," + info.strSlackRatio +
              "," + info.strOperatingWeight +
              "," + info.strHorQuakeLoad +
              "," + info.strRatedLoadJudg +
              "," + info.strAllowLoadJudg +
              "," + info.strCombinLoadJudg +
              "," + info.strMaxAllowLoadJudg +
              "," + info.strUseRatedLoadJudg +
              "," + info.strUseAllowLoadJudg +
              "," + info.strUseCombinLoadJudg +
              "," + info.strUseMaxAllowLoadJudg + "\n";

            writer.Write( strWriteLine );
          }
        }


        writer.Close();

        MessageBox.Show( strFolderPath + "\n파일이 저장되었습니다.", Constants.strProgramName );
      }
      catch( Exception )
      {
        MessageBox.Show( "버팀대 정보 파일 저장실패!", Constants.strProgramName );
      }
    }

    private bool LoadCalculateData(string strLocation = "")
    {
      bool bResult = false;

      try
      {
        if( strLocation == "" )
        {
          strLocation = _strLocation;
        }

        string strLoadPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + strLocation;

        StreamReader reader;
        string strLine;

        strLoadPath += "\\" + Constants.strCalculateDataFileName;

        reader = new StreamReader( strLoadPath );

        strLine = reader.ReadLine();

        string[] strArrData = strLine.Split( new char[] { ',' } );

        int nHorBraceCnt = Convert.ToInt32( strArrData[ 0 ] );
        int nVerBraceCnt = Convert.ToInt32( strArrData[ 1 ] );

        int nPrevHorBraceCnt = 0;
        int nPrevVerBraceCnt = 0;

        if( _dicTotHorBraceQuakeCal.ContainsKey( strLocation ) == true )
        {
          nPrevHorBraceCnt = _dicTotHorBraceQuakeCal[ strLocation ].Count;
        }
        else
        {
          _dicHorBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
        }

        if( _dicTotVerBraceQuakeCal.ContainsKey( strLocation ) == true )
        {
          nPrevVerBraceCnt = _dicTotVerBraceQuakeCal[ strLocation ].Count;
        }
        else
        {
          _dicVerBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
        }

        if( ( nHorBraceCnt > 0 && nHorBraceCnt != nPrevHorBraceCnt ) ||
            ( nVerBraceCnt > 0 && nVerBraceCnt != nPrevVerBraceCnt ) )
        {
          DialogResult result = MessageBox.Show( "현재 버팀대 수와 저장된 버팀대 수가 다릅니다. 저장된 데이터를 가져 오시겠습니까?", Constants.strProgramName, MessageBoxButtons.YesNo );

          if( result == DialogResult.No )
          {
            reader.Close();
            return bResult;
          }
        }

        int nBraceIdx = 0;

        while( ( strLine = reader.ReadLine() ) != null )
        {
          st_BRACE_QUAKE_CAL_INFO info = new st_BRACE_QUAKE_CAL_INFO();
          info.dArrPipeLength = Enumerable.Repeat( 0.0, 12 ).ToArray();
          info.dArrPipeWeight = Enumerable.Repeat( 0.0, 12 ).ToArray();

          strArrData = strLine.Split( new char[] { ',' } );

          info.bRealSet = Convert.ToBoolean( strArrData[ 0 ] );
          info.strQuakeLoadType = strArrData[ 1 ];
          info.strQuakeZone = strArrData[ 2 ];
          info.strLocation = strArrData[ 3 ];
          info.strHeightType = strArrData[ 4 ];
          info.strCp = strArrData[ 5 ];
          info.strInfluZoneNumber = strArrData[ 6 ];
          info.strBraceType = strArrData[ 7 ];
          info.strBraceCaliber = strArrData[ 8 ];
          info.nInstAngleIdx = Convert.ToInt32( strArrData[ 9 ] );
          info.strAuthNumber = strArrData[ 10 ];
          info.strRatedLoad = strArrData[ 11 ];
          info.strSupportFixtureType = strArrData[ 12 ];
          info.strSupportFixtureLength = strArrData[ 13 ];
          info.strMinTurningRadius = strArrData[ 14 ];
          info.strSlenderRatio = strArrData[ 15 ];
          info.strAllowLoad = strArrData[ 16 ];
          info.strAnchorInstStruct = strArrData[ 17 ];
          info.strAnchorInstType = strArrData[ 18 ];
          info.strAnchorType = strArrData[ 19 ];
          info.strAnchorStandard = strArrData[ 20 ];
          info.strCombinLoad = strArrData[ 21 ];
          info.strFirePipeType = strArrData[ 22 ];
          info.strFirePipeCaliber = strArrData[ 23 ];
          info.strHorBraceDist = strArrData[ 24 ];
          info.strMaxAllowLoad = strArrData[ 25 ];
          for( int j = 0; j < 12; j++ )
          {
            info.dArrPipeLength[ j ] = Convert.ToDouble( strArrData[ 26 + j ] );
          }
          for( int j = 0; j < 12; j++ )
          {
            info.dArrPipeWeight[ j ] = Convert.ToDouble( strArrData[ 38 + j ] );
          }

          info.strTotalWeight = strArrData[ 50 ];
          info.strSlackRatio = strArrData[ 51 ];
          info.strOperatingWeight = strArrData[ 52 ];
          info.strHorQuakeLoad = strArrData[ 53 ];
          info.strRatedLoadJudg = strArrData[ 54 ];
          info.strAllowLoadJudg = strArrData[ 55 ];
          info.strCombinLoadJudg = strArrData[ 56 ];
          info.strMaxAllowLoadJudg = strArrData[ 57 ];
          info.strUseRatedLoadJudg = strArrData[ 58 ];
          info.strUseAllowLoadJudg = strArrData[ 59 ];
          info.strUseCombinLoadJudg = strArrData[ 60 ];
          info.strUseMaxAllowLoadJudg = strArrData[ 61 ];
          
          string strKeyPath = info.strLocation + "_" + info.strInfluZoneNumber;

          if( _parent.GetArrangeBraceIdx( strLocation ) == 2 )
          {
            if( _dicVerBraceQuakeCal.ContainsKey( strKeyPath ) == true )
            {
              _dicVerBraceQuakeCal[ strKeyPath ] = info;
            }
            else
            {
              _dicVerBraceQuakeCal.Add( strKeyPath, info );
            }
          }
          else
          {
            if( nBraceIdx < nHorBraceCnt )
            {
              if( _dicHorBraceQuakeCal.ContainsKey( strKeyPath ) == true )
              {
                _dicHorBraceQuakeCal[ strKeyPath ] = info;
              }
              else
              {
                _dicHorBraceQuakeCal.Add( strKeyPath, info );
              }
            }
            else
            {
              if( _dicVerBraceQuakeCal.ContainsKey( strKeyPath ) == true )
              {
                _dicVerBraceQuakeCal[ strKeyPath ] = info;
              }
              else
              {
                _dicVerBraceQuakeCal.Add( strKeyPath, info );
              }
            }
          }

          nBraceIdx++;
        }

        reader.Close();

        if( _dicHorBraceQuakeCal.Count > 0 )
        {
          _dicTotHorBraceQuakeCal[ strLocation ] = _dicHorBraceQuakeCal;
        }

        if( _dicVerBraceQuakeCal.Count > 0 )
        {
          _dicTotVerBraceQuakeCal[ strLocation ] = _dicVerBraceQuakeCal;
        }

        bResult = true;
      }
      catch( Exception )
      {
        bResult = false;
      }

      return bResult;
    }
  }
}
