using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Elletro
{
    public partial class BraceInfoForm : Form
    {
        // Pipe standards, in the key spelling of _dicPipeMaxAllowLoad and _dicAddedWeight.
        private static readonly string[] _strArrFirePipeType = { "KS D 3507", "KS D 3562 #40", "KS D 3576 #10", "KS D 3576 #20", "KS D 3595", "CPVC" };

        /// <summary>
        /// Anchor allowable loads keyed maker_standard_installType_angleIdx_S/L, as GetAnchorCombinLoad
        /// reads them. Stand-in values: the maker tables are not in the code, so each load comes from
        /// a linear tension/shear check F = 1 / (t/Ta + v/Va), the brace at 30°, 45°, 60° or 90° from
        /// vertical (angle index 0-3). Ceiling and floor mounts take t = cot θ, v = 1 per unit of
        /// horizontal load; wall and side mounts t = 1, v = cot θ. S and L get the same value.
        /// </summary>
        private void InitCombinLoadData()
        {
            string[] strArrStandard = { "M12(70mm)", "M12(50mm)", "M10(60mm)", "M10(40mm)", "M16(85mm)", "M16(65mm)", "PC EASY_M12(40)", "BSZ-SU 10(PC)",
                                        "Easy Insert I(58mm)", "Easy Insert II(58mm)" };
            double[] dArrTension = { 6000, 4000, 4500, 2800, 9000, 6500, 2500, 2200, 4000, 5000 };
            double[] dArrShear = { 9000, 8000, 6500, 5500, 15000, 13000, 5000, 4500, 6000, 7000 };
            string[] strArrInstType = { "천정형", "벽면형", "측면형", "바닥면형" };
            double[] dArrAngle = { 30, 45, 60, 90 };

            foreach (string strMaker in new string[] { "MKT", "FISHER", "HILTI", "메이크순" })
            {
                bool bMakesun = strMaker == "메이크순";
                for (int s = 0; s < strArrStandard.Length; s++)
                {
                    // 메이크순 has only the two insert standards, and only ceiling and wall mounts.
                    if (bMakesun != (s >= 8))
                        continue;
                    for (int t = 0; t < (bMakesun ? 2 : strArrInstType.Length); t++)
                    {
                        for (int a = 0; a < dArrAngle.Length; a++)
                        {
                            double dCot = Math.Abs(1 / Math.Tan(dArrAngle[a] * Math.PI / 180));
                            bool bCeiling = t == 0 || t == 3;
                            double dLoad = 1 / ((bCeiling ? dCot : 1) / dArrTension[s] + (bCeiling ? 1 : dCot) / dArrShear[s]);
                            string strKey = strMaker + "_" + strArrStandard[s] + "_" + strArrInstType[t] + "_" + a.ToString();
                            _dicCombinLoad[strKey + "_S"] = _dicCombinLoad[strKey + "_L"] = Math.Floor(dLoad).ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Weight per metre of water-filled pipe [N/m], keyed pipeType_caliberIdx (ConvertCaliberToIdx),
        /// from nominal outside diameter and wall thickness [mm] of each standard.
        /// </summary>
        private void InitAddedWeight()
        {
            double[] dArrOD = { 34.0, 42.7, 48.6, 60.5, 76.3, 89.1, 114.3, 139.8, 165.2, 216.3, 267.4, 318.5 };
            double[][] dArrThick =
            {
                new double[] { 3.2, 3.5, 3.5, 3.8, 4.2, 4.2, 4.5, 4.5, 5.0, 5.8, 6.6, 6.9 },       // KS D 3507
                new double[] { 3.4, 3.6, 3.7, 3.9, 5.2, 5.5, 6.0, 6.6, 7.1, 8.2, 9.3, 10.3 },      // KS D 3562 #40
                new double[] { 2.8, 2.8, 2.8, 2.8, 3.0, 3.0, 3.0, 3.4, 3.4, 4.0, 4.0, 4.5 },       // KS D 3576 #10
                new double[] { 3.0, 3.0, 3.0, 3.5, 3.5, 4.0, 4.0, 5.0, 5.0, 6.5, 6.5, 6.5 },       // KS D 3576 #20
                new double[] { 1.2, 1.2, 1.2, 1.5, 1.5, 2.0, 2.0, 2.0, 3.0, 3.0, 3.0, 3.0 },       // KS D 3595
                new double[] { 2.5, 3.1, 3.6, 4.5, 5.4, 6.6, 8.5 },                                  // CPVC, to 100A
            };
            double[] dArrDensity = { 7.85, 7.85, 7.93, 7.93, 7.93, 1.55 };

            for (int p = 0; p < _strArrFirePipeType.Length; p++)
            {
                for (int i = 0; i < dArrThick[p].Length; i++)
                {
                    double dOD = dArrOD[i], dT = dArrThick[p][i], dID = dOD - 2 * dT;
                    double dKgPerM = dArrDensity[p] * Math.PI * dT * (dOD - dT) / 1000 + Math.PI / 4 * dID * dID / 1000;
                    _dicAddedWeight[_strArrFirePipeType[p] + "_" + i.ToString()] = Math.Round(dKgPerM * 9.81, 2);
                }
            }
        }

        /// <summary>
        /// Columns, combo items and the location list; selecting the current location loads it
        /// (listView_location_SelectedIndexChanged).
        /// </summary>
        private void InitCtrl()
        {
            listView_location.Columns.Add("설치 위치", 200);

            // Columns read by the form: 1 zone number, 2 caliber, 3 plane type, 4 O/X, 5 brace index,
            // 6 quake load, 7 brace name. Tag "Numeric" makes Sorter compare numbers.
            foreach (ListView lv in new ListView[] { listView_horBrace, listView_verBrace })
            {
                lv.Columns.Add("No", 45).Tag = "Numeric";
                lv.Columns.Add("영향구역 번호", 100);
                lv.Columns.Add("관경", 50);
                lv.Columns.Add("구분", 60);
                lv.Columns.Add("판정", 40);
                lv.Columns.Add("번호", 40).Tag = "Numeric";
                lv.Columns.Add("지진하중[N]", 80).Tag = "Numeric";
                lv.Columns.Add("버팀대", 150);
            }

            listView_weightByLength.Columns.Add("관경", 60);
            listView_weightByLength.Columns.Add("길이[m]", 80);
            listView_weightByLength.Columns.Add("중량[N]", 80);
            for (int i = 0; i < 12; i++)
                listView_weightByLength.Items.Add(new ListViewItem(new string[] { ConvertIdxToCaliber(i).ToString() + "A", "0", "0" }));

            cmb_heightType.Items.AddRange(Global.strArrHeightType ?? new string[0]);
            cmb_instAngle.Items.AddRange(Global.strArrInstAngle ?? new string[0]);
            // Index order is the one SetSupportFixtureType and SetSupportFixtureLength use.
            cmb_supportFixtureType.Items.AddRange(new string[] { "M12 전산볼트", "KS D 3562 #40 20A", "KS D 3562 #40 25A" });
            cmb_anchorInstStruct.Items.AddRange(new string[] { "콘크리트", "H-Beam" });
            cmb_firePipeType.Items.AddRange(_strArrFirePipeType);
            SetHorBraceDistItem();
            cmb_maxLoadCnt.Items.AddRange(new string[] { "1", "2", "3", "4", "5" });
            txt_quantity.Text = Global.nQuantity.ToString();

            IEnumerable<string> locations = (_dicArea ?? new Dictionary<string, st_AREA>()).Keys.Union(_dicTotBrace.Keys);
            foreach (string strLocation in locations)
                listView_location.Items.Add(strLocation);

            SetLocation(_strLocation);
            if (listView_location.SelectedItems.Count == 0 && listView_location.Items.Count > 0)
                listView_location.Items[0].Selected = true;
        }

        // 주배관/교차배관 (Secondary_Main): both lists.
        private void InitListCtrlData()
        {
            InitBraceList(true, true);
        }

        // 횡/종방향 (HorVer): both lists.
        private void InitListCtrlDataHorVer()
        {
            InitBraceList(true, true);
        }

        // 수직 4방향 (Leap_Slab): the vertical list only.
        private void InitListCtrlDataVerOnly()
        {
            InitBraceList(false, true);
        }

        // 계통별: the horizontal list only.
        private void InitListCtrlDataSystematic()
        {
            InitBraceList(true, false);
        }

        /// <summary>
        /// Rebuilds the brace lists of _strLocation from its braces: one row per influence zone
        /// number (the brace's own, previous and next zones; "횡" zones in the horizontal list,
        /// "종" zones in the vertical one), and a calculation entry per row keyed location_zone.
        /// An entry already held for the same key and the same brace is kept, so edits survive a
        /// rebuild (AddBrace renumbers the zones, so a key may come to name another brace). With a
        /// single list, every brace gets its own row there. The checked rows are read back from
        /// [SELECT_ITEMS].
        /// </summary>
        private void InitBraceList(bool bHor, bool bVer)
        {
            // Rebuilding the same location (auto re-arrange): its checks are saved first.
            if (listView_horBrace.Items.Count + listView_verBrace.Items.Count > 0)
                SaveCheckedListViewItems();
            _listHorCheckedIdx = ReadCheckedIdx("HOR_LISTVIEW");
            _listVerCheckedIdx = ReadCheckedIdx("VER_LISTVIEW");
            listView_horBrace.Items.Clear();
            listView_verBrace.Items.Clear();

            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicPrevHor, dicPrevVer;
            _dicTotHorBraceQuakeCal.TryGetValue(_strLocation, out dicPrevHor);
            _dicTotVerBraceQuakeCal.TryGetValue(_strLocation, out dicPrevVer);
            _dicHorBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
            _dicVerBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();

            bool bAllOwn = !(bHor && bVer);
            List<st_BRACE_SET_INFO> listBrace;
            if (_dicTotBrace.TryGetValue(_strLocation, out listBrace))
            {
                for (int i = 0; i < listBrace.Count; i++)
                {
                    st_BRACE_SET_INFO stBrace = listBrace[i];
                    // A brace on a branch pipe has no zone (the drawing code gives it none).
                    if (stBrace.bBranchBrace)
                        continue;
                    st_INFLU_ZONE_INFO stZone = stBrace.stInfluZoneInfo;
                    if (bHor)
                    {
                        if (bAllOwn || stBrace.eBraceType != e_BRACE_TYPE.VerticalBrace)
                            AddBraceRow(listView_horBrace, _dicHorBraceQuakeCal, dicPrevHor, GetZoneNo(stZone.strHorInfluZoneNumber, "횡", stZone.nHorNo, i), true, stBrace, i);
                        AddBraceRow(listView_horBrace, _dicHorBraceQuakeCal, dicPrevHor, stZone.strHorInfluPrevZoneNumber, false, stBrace, i);
                        AddBraceRow(listView_horBrace, _dicHorBraceQuakeCal, dicPrevHor, stZone.strHorInfluNextZoneNumber, false, stBrace, i);
                    }
                    if (bVer)
                    {
                        if (bAllOwn || stBrace.eBraceType != e_BRACE_TYPE.HorizontalBrace)
                            AddBraceRow(listView_verBrace, _dicVerBraceQuakeCal, dicPrevVer, GetZoneNo(stZone.strVerInfluZoneNumber, "종", stZone.nVerNo, i), true, stBrace, i);
                        AddBraceRow(listView_verBrace, _dicVerBraceQuakeCal, dicPrevVer, stZone.strVerInfluPrevZoneNumber, false, stBrace, i);
                        AddBraceRow(listView_verBrace, _dicVerBraceQuakeCal, dicPrevVer, stZone.strVerInfluNextZoneNumber, false, stBrace, i);
                    }
                }
            }

            // LoadCalculateData compares these counts with the saved file's.
            _dicTotHorBraceQuakeCal[_strLocation] = _dicHorBraceQuakeCal;
            _dicTotVerBraceQuakeCal[_strLocation] = _dicVerBraceQuakeCal;
        }

        // A brace without a drawn zone label gets "횡-ZONE-nnn" from its zone number, or its position.
        private static string GetZoneNo(string strZoneNo, string strPrefix, int nNo, int nBraceIdx)
        {
            return string.IsNullOrEmpty(strZoneNo) ? string.Format("{0}-ZONE-{1:000}", strPrefix, nNo > 0 ? nNo : nBraceIdx + 1) : strZoneNo;
        }

        // The brace (name and position) each calculation entry was made for, keyed location_zone.
        private Dictionary<string, string> _dicQuakeCalBrace = new Dictionary<string, string>();

        private void AddBraceRow(ListView listView, Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicQuakeCal, Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicPrev,
                                 string strZoneNo, bool bOwnZone, st_BRACE_SET_INFO stBrace, int nBraceIdx)
        {
            string strKey = _strLocation + "_" + strZoneNo;
            if (string.IsNullOrEmpty(strZoneNo) || dicQuakeCal.ContainsKey(strKey))
                return;

            string strCaliber = string.IsNullOrEmpty(stBrace.strCaliber) ? "25A" : stBrace.strCaliber;
            string strPlaneType = stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace ? "4방향" : (stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace ? "종방향" : "횡방향");
            ListViewItem item = new ListViewItem(new string[] { (listView.Items.Count + 1).ToString(), strZoneNo, strCaliber, strPlaneType, "",
                                                                nBraceIdx.ToString(), "", stBrace.strBraceName ?? "" });
            // Tag is the row's creation index, the number [SELECT_ITEMS] stores for a checked row.
            item.Tag = listView.Items.Count;
            listView.Items.Add(item);

            st_BRACE_QUAKE_CAL_INFO info;
            string strPrevBrace, strBrace = stBrace.strBraceName + "@" + stBrace.pt3dBrace;
            if (dicPrev == null || !dicPrev.TryGetValue(strKey, out info) || !_dicQuakeCalBrace.TryGetValue(strKey, out strPrevBrace) || strPrevBrace != strBrace)
            {
                info = new st_BRACE_QUAKE_CAL_INFO();
                info.dArrPipeLength = new double[12];
                info.dArrPipeWeight = new double[12];
            }
            _dicQuakeCalBrace[strKey] = strBrace;
            info.bRealSet = bOwnZone;
            info.strInfluZoneNumber = strZoneNo;
            info.strBraceCaliber = strCaliber;
            dicQuakeCal.Add(strKey, info);
        }

        private List<int> ReadCheckedIdx(string strKey)
        {
            StringBuilder sb = new StringBuilder(10000);
            string strFilePath = Constants.strProjectFolderPath + Global.strCurFileName + @"\" + Constants.strDataFolderName + @"\" + Global.strProjectName
                                 + @"\" + _strLocation + @"\" + Constants.strConfigIniFileName;
            GetPrivateProfileString("SELECT_ITEMS", strKey, "", sb, sb.Capacity, strFilePath);

            List<int> listIdx = new List<int>();
            int nIdx;
            foreach (string strIdx in sb.ToString().Split(','))
            {
                if (int.TryParse(strIdx, out nIdx))
                    listIdx.Add(nIdx);
            }
            return listIdx;
        }

        /// <summary>
        /// Legend tables of the current location (UserControl1.DrawLegendTable) from the braces
        /// of its calculation (own zones only, a four-way brace counted once) and its branch
        /// fixtures, then the automatic estimate EST_DIR\<project>\<location>_qty(n)_견적new.dat in
        /// the layout LegendForm imports (LoadEstQuantity): braces, fixtures, seismic joints.
        /// </summary>
        private void btn_outputLegend_Click(object sender, EventArgs e)
        {
            int nQty;
            if (!int.TryParse(txt_quantity.Text, out nQty) || nQty < 1)
            {
                MessageBox.Show("산출 수량을 확인하세요!", Constants.strProgramName);
                return;
            }

            _dicBraceLegendInfo = new Dictionary<string, st_BRACE_LEGEND_INFO>();
            foreach (ListView lv in new ListView[] { listView_horBrace, listView_verBrace })
            {
                Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicCal = lv == listView_horBrace ? _dicHorBraceQuakeCal : _dicVerBraceQuakeCal;
                foreach (ListViewItem item in lv.Items)
                {
                    st_BRACE_QUAKE_CAL_INFO info;
                    bool bFour = item.SubItems[3].Text == "4방향";
                    if (!dicCal.TryGetValue(_strLocation + "_" + item.SubItems[1].Text, out info) || !info.bRealSet || bFour && lv == listView_verBrace)
                        continue;
                    string strName = _parent.GetBraceLegendTableName(info);
                    if (strName == "")
                        continue;

                    st_BRACE_LEGEND_INFO st;
                    if (!_dicBraceLegendInfo.TryGetValue(strName, out st))
                    {
                        st = new st_BRACE_LEGEND_INFO { bExist = true, strLegendTableName = strName, nArrFourBraceCnt = new int[12], nArrHorBraceCnt = new int[12],
                                                        nArrVerBraceCnt = new int[12], nArrSupportFixtureCnt = new int[3], nArrAnchorCnt = new int[3] };
                    }
                    int nIdx = ConvertCaliberToIdx(Convert.ToInt32((info.strBraceCaliber ?? "25A").TrimEnd('A')));
                    int[] nArrCnt = bFour ? st.nArrFourBraceCnt : (lv == listView_horBrace ? st.nArrHorBraceCnt : st.nArrVerBraceCnt);
                    nArrCnt[nIdx]++;
                    // A four-way brace stands on two supports and anchors (OutputLegend).
                    int nRate = bFour ? 2 : 1;
                    int nSupport = Array.IndexOf(new string[] { "M12 전산볼트", "KS D 3562 #40 20A", "KS D 3562 #40 25A" }, info.strSupportFixtureType);
                    if (nSupport >= 0)
                        st.nArrSupportFixtureCnt[nSupport] += nRate;
                    string strAnchor = info.strAnchorStandard ?? "";
                    st.nArrAnchorCnt[strAnchor.IndexOf("M12") > -1 ? 0 : (strAnchor.IndexOf("M10") > -1 ? 1 : 2)] += nRate;
                    _dicBraceLegendInfo[strName] = st;
                }
            }
            if (_dicBraceLegendInfo.Count == 0)
            {
                MessageBox.Show("범례표에 넣을 버팀대가 없습니다!", Constants.strProgramName);
                return;
            }

            // Branch fixtures, counted by the caliber of their pipe (25·40A, 32A, 50A, 65A and up).
            _dicFixtureLegendInfo = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();
            List<st_BRANCH_FIXTURE_INFO> listFixture;
            List<st_LINE_INFO> listLine;
            if (_dicTotBranchFixture.TryGetValue(_strLocation, out listFixture) && _dicTotLineInfo.TryGetValue(_strLocation, out listLine))
            {
                foreach (st_BRANCH_FIXTURE_INFO stFixture in listFixture)
                {
                    string strName = _parent.GetFixtureLegendTableName((int)stFixture.eFixtureSymbolType, (int)stFixture.eFixtureDirType);
                    st_FIXTURE_LEGEND_INFO st;
                    if (!_dicFixtureLegendInfo.TryGetValue(strName, out st))
                        st = new st_FIXTURE_LEGEND_INFO { bExist = true, strLegendTableName = strName, nFixtureSymbolTypeIdx = (int)stFixture.eFixtureSymbolType,
                                                          nFixtureDirTypeIdx = (int)stFixture.eFixtureDirType, nArrCnt = new int[4] };
                    int nCaliber = stFixture.nLineIdx >= 0 && stFixture.nLineIdx < listLine.Count ? listLine[stFixture.nLineIdx].nStartCaliber : 25;
                    st.nArrCnt[nCaliber == 32 ? 1 : (nCaliber == 50 ? 2 : (nCaliber >= 65 ? 3 : 0))]++;
                    _dicFixtureLegendInfo[strName] = st;
                }
            }

            MyCommands mc = new MyCommands();
            _stEarthQuakeJointLegendInfo = mc.GetEarthQuakeJointBlockOfDWG(_parent.GetCurAreaBound());
            int nJointCnt = _stEarthQuakeJointLegendInfo.nArrCnt.Sum();
            if (!_parent.DrawLegendTable(_dicBraceLegendInfo, _dicFixtureLegendInfo, nJointCnt))
                return;
            mc.UpdateScreen();

            string strFolder = Constants.strProgramFolderPath + Constants.strEstimateFolderName + @"\" + Global.strProjectName + @"\";
            System.IO.Directory.CreateDirectory(strFolder);
            string strFilePath = strFolder + _strLocation + "_qty(" + nQty.ToString() + ")_견적new.dat";
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(strFilePath))
            {
                sw.WriteLine(_dicBraceLegendInfo.Count);
                foreach (st_BRACE_LEGEND_INFO st in _dicBraceLegendInfo.Values)
                {
                    sw.WriteLine(st.bExist);
                    sw.WriteLine(st.strLegendTableName);
                    for (int i = 0; i < 12; i++)
                        sw.WriteLine(st.nArrFourBraceCnt[i] + "," + st.nArrHorBraceCnt[i] + "," + st.nArrVerBraceCnt[i]);
                    for (int i = 0; i < 3; i++)
                        sw.WriteLine(st.nArrSupportFixtureCnt[i] + "," + st.nArrAnchorCnt[i]);
                }
                sw.WriteLine(_dicFixtureLegendInfo.Count);
                foreach (st_FIXTURE_LEGEND_INFO st in _dicFixtureLegendInfo.Values)
                {
                    sw.WriteLine(st.bExist);
                    sw.WriteLine(st.strLegendTableName);
                    sw.WriteLine(st.nFixtureSymbolTypeIdx);
                    foreach (int n in st.nArrCnt)
                        sw.WriteLine(n);
                }
                sw.WriteLine(_stEarthQuakeJointLegendInfo.bExist);
                if (_stEarthQuakeJointLegendInfo.bExist)
                {
                    sw.WriteLine(_stEarthQuakeJointLegendInfo.strLegendTableName);
                    foreach (int n in _stEarthQuakeJointLegendInfo.nArrCnt)
                        sw.WriteLine(n);
                }
            }
            MessageBox.Show(strFilePath + "\n견적 데이터를 저장했습니다.", Constants.strProgramName);
        }

        // Designer helpers (InitializeComponent). Input controls keep dark text on the dark form.
        private static T Place<T>(T ctrl, Control parent, int x, int y, int w, int h, string strText = null) where T : Control
        {
            ctrl.Location = new Point(x, y);
            ctrl.Size = new Size(w, h);
            if (strText != null)
                ctrl.Text = strText;
            if (ctrl is TextBoxBase || ctrl is ComboBox || ctrl is ListView || ctrl is ButtonBase && !(ctrl is CheckBox))
                ctrl.ForeColor = Color.Black;
            parent.Controls.Add(ctrl);
            return ctrl;
        }

        private static Label AddPair(GroupBox gb, int nRow, string strLabel, Control ctrl)
        {
            Place(ctrl, gb, 105, 22 + nRow * 26, 145, 23);
            return Place(new Label(), gb, 8, 25 + nRow * 26, 97, 20, strLabel);
        }

        private static ComboBox NewCombo()
        {
            return new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        }
    }
}
