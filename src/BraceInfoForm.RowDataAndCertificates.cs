/*
 * Loads one saved brace calculation record into the form's controls and judges its four capacity
 * values against the stored horizontal seismic load. It also rebuilds the horizontal and vertical
 * brace lists for a location and counts the rows that CalculateData rejects. A lookup maps brace
 * type, pipe caliber and install angle to a certificate string and a rated load, and two helpers
 * check and fill the support fixture type and length combos. SetData reads the per-location
 * dictionaries through the key location + "_" + row column text. The ReSetData variants run in a
 * fixed order: list init, LoadConfigIni, LoadCalculateData, per-row CalculateData, then
 * LoadCheckListViewItems. SetSupportFixtureLength saves the chosen length in
 * _strSupportFixtureLength, and SetSupportFixtureType writes that value back.
 */
namespace Elletro
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 해당구간 수직/수평지지대 정보 입력 폼
    /// </summary>
    public partial class BraceInfoForm : Form
    {
        // -------------------------------------------------------- //
        /// <summary>
        /// Load 수평 또는 수직 버팀대 계산 정보 설정
        /// </summary>
        /// <param name="type"></param>
        /// <param name="nIdx"></param>
        private void SetData(e_BRACE_TYPE type, int nIdx)
        {
            // Horizontal is the default pair. Any type other than HorizontalBrace switches both
            // the list view and the record dictionary to the vertical ones, so the two always come
            // from the same side.
            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> braceCalData = _dicHorBraceQuakeCal;
            ListView listView = listView_horBrace;
            if (type != e_BRACE_TYPE.HorizontalBrace)
            {
                listView = listView_verBrace;
                braceCalData = _dicVerBraceQuakeCal;
            }

            // The key is the form's location, an underscore, then the text of the row's second
            // column; location "B1" with column text "3" gives "B1_3". nIdx must be a valid row
            // index of the chosen list view, or the Items indexer throws.
            string strKey = _strLocation + "_" + listView.Items[nIdx].SubItems[1].Text;
            st_BRACE_QUAKE_CAL_INFO info = new st_BRACE_QUAKE_CAL_INFO();

            // A row with no saved record returns before any control is written, so the values
            // shown for the previously selected row stay on screen.
            if (!braceCalData.ContainsKey(strKey))
                return;

            info = braceCalData[strKey];
            txt_influZoneNo.Text            = info.strInfluZoneNumber;
            // Height type and Cp are not part of the record. Both come from Global.nCpIdx, and Cp
            // is read from column 1 of Global.dArrCp and shown with two decimals.
            cmb_heightType.SelectedIndex    = Global.nCpIdx;
            txt_cp.Text                     = string.Format("{0:0.00}", Global.dArrCp[Global.nCpIdx, 1]);
            // ---------------------------------------------------------------------------- //
            // ZoneVer_S, ZoneVer_S4 or ZoneVer_L4 버팀대를 입력했을 경우,
            // 4방향버팀대를 한 바닥고정볼트에 포인팅하여 설치해도 된다는 기준(21-108, Pointing Fix Bolt for Zone Hanger, 4way Seismic Bracing)이 추가되었지만
            // 제조사에서 이런 경우에 대한 도면을 준비하지 못했다고 합니다.
            // 그래서 4방향 버팀대를 한 바닥고정볼트에 포인팅하여 설치된 경우, 버팀대 형식을 변경해서 도시하도록 요청
            // ---------------------------------------------------------------------------- //
            int nArrangeBraceIdx = _parent.GetArrangeBraceIdx(_strLocation);
            // The row's fourth column picks which brace types the combo offers, and the arrange
            // type for this location decides between the two four-way sets.
            string strBarceType  = listView.Items[nIdx].SubItems[3].Text;

            // The brace type list is rebuilt before the saved brace type is written into the combo
            // further down, so that write lands on the list that fits this row.
            cmb_braceType.Items.Clear();            
            // A "횡방향" row offers ZoneVer_S, ZoneVer_SP and ZoneVer_L.
            if (strBarceType == "횡방향")
            {
                // 수평버팀대 수직 설치
                cmb_braceType.Items.Add("ZoneVer_S");
                cmb_braceType.Items.Add("ZoneVer_SP");
                cmb_braceType.Items.Add("ZoneVer_L");
            }
            else if (strBarceType == "4방향")
            {
                // A "4방향" row gets the VS/VL pair only when the parent reports Leap_Slab for this
                // location. Every other arrange type gets S4/L4.
                if (nArrangeBraceIdx == (int)e_NEW_CALD_ARRANGE_BRACE_TYPE.Leap_Slab)
                {
                    cmb_braceType.Items.Add("ZoneVer_VS");
                    cmb_braceType.Items.Add("ZoneVer_VL");
                }
                else
                {
                    cmb_braceType.Items.Add("ZoneVer_S4");
                    cmb_braceType.Items.Add("ZoneVer_L4");
                }
            }
            else
            {
                // Any other text in the fourth column, including an empty one, falls back to
                // ZoneVer_S and ZoneVer_L.
                cmb_braceType.Items.Add("ZoneVer_S");
                cmb_braceType.Items.Add("ZoneVer_L");
            }
            // ---------------------------------------------------------------------------- //
            cmb_braceType.Text              = info.strBraceType;

            // From here on the record's strings are copied straight into the controls. The install
            // angle is written as an index, so it must be within the angle combo's item count.
            cmb_braceCaliber.Text           = info.strBraceCaliber;
            cmb_instAngle.SelectedIndex     = info.nInstAngleIdx;
            txt_authNumber.Text             = info.strAuthNumber;
            txt_ratedLoad.Text              = info.strRatedLoad;
                
            // The fixture type and length are written as text. No helper is called here to refill
            // their lists or to change the minimum turning radius, which is also taken from the
            // record.
            cmb_supportFixtureType.Text     = info.strSupportFixtureType;
            cmb_supportFixtureLength.Text   = info.strSupportFixtureLength;
            txt_minTurningRadius.Text       = info.strMinTurningRadius;
            txt_slenderRatio.Text           = info.strSlenderRatio;
            txt_allowLoad.Text              = info.strAllowLoad;

            // The four anchor fields and the combined load are plain copies. The combined-load
            // text box is read again in the combined-stress judgment below.
            cmb_anchorInstStruct.Text       = info.strAnchorInstStruct;
            cmb_anchorType.Text             = info.strAnchorType;
            cmb_anchorInstType.Text         = info.strAnchorInstType;
            cmb_anchorStandard.Text         = info.strAnchorStandard;
            txt_combinLoad.Text             = info.strCombinLoad;

            // The fire pipe caliber decides how the caliber and brace distance combos are filled.
            cmb_firePipeType.Text           = info.strFirePipeType;
            // When the stored caliber is "해당 없음", the caliber combo and the distance combo are
            // each cut down to the single stored value, so that value is both the only item and
            // the shown text.
            if (info.strFirePipeCaliber == "해당 없음")
            {
                cmb_firePipeCaliber.Items.Clear();
                cmb_firePipeCaliber.Items.Add(info.strFirePipeCaliber);
                cmb_firePipeCaliber.Text = info.strFirePipeCaliber;
                cmb_horBraceDist.Items.Clear();
                cmb_horBraceDist.Items.Add(info.strHorBraceDist);
                cmb_horBraceDist.Text   = info.strHorBraceDist;
                txt_maxAllowLoad.Text   = info.strMaxAllowLoad;
            }
            else
            {
                // For a real caliber, both lists are refilled by their helpers first, and the
                // saved text is written afterwards, so it can match one of the freshly added
                // entries.
                SetFirePipeCaliberItem();
                cmb_firePipeCaliber.Text = info.strFirePipeCaliber;
                SetHorBraceDistItem();
                cmb_horBraceDist.Text   = info.strHorBraceDist;
                txt_maxAllowLoad.Text   = info.strMaxAllowLoad;
            }

            double dTotalWeight = 0.0f;
            // The loop is fixed at twelve rows. listView_weightByLength must hold at least twelve
            // items with three columns, and both record arrays must hold at least twelve elements.
            for (int i = 0; i < 12; ++i)
            {
                double dLen = info.dArrPipeLength[i];
                listView_weightByLength.Items[i].SubItems[1].Text = dLen.ToString();
                
                double dWeight = info.dArrPipeWeight[i];
                listView_weightByLength.Items[i].SubItems[2].Text = dWeight.ToString();
                
                dTotalWeight += dWeight;
            }
            // The total, operating weight and horizontal quake load are shown as stored strings
            // and are not recomputed from the rows above.
            txt_totalWeight.Text            = info.strTotalWeight;
            txt_operatingWeight.Text        = info.strOperatingWeight;
            txt_horQuakeLoad.Text           = info.strHorQuakeLoad;

            // ---------------------------------------------------------------------------- //
            if (info.strHorQuakeLoad == "")
                return;

            double dHorQuakeLoad = Convert.ToDouble(info.strHorQuakeLoad);
            double dcompareVal = 0.0;

            // 정격하중 판정
            if (info.strRatedLoad != "")
            {
                // Each of the four judgments uses the same rule. A capacity greater than the quake
                // load is usable (green). An equal capacity is usable only if it is above zero.
                // Anything else is unusable (red). Rated 2138 against quake 1500 shows "2138 >
                // 1500 / 사용 가능"; rated 0 against quake 0 falls through to "0 < 0 / 사용 불가". An
                // empty rated load skips this block and leaves the old rated-load judgment as it
                // was.
                dcompareVal = Convert.ToDouble(info.strRatedLoad);
                
                if (dcompareVal > dHorQuakeLoad)
                {
                    txt_ratedLoadJudg.Text      = dcompareVal.ToString() + " > " + dHorQuakeLoad.ToString();
                    lbl_ratedLoadJudg.Text      = "사용 가능";
                    lbl_ratedLoadJudg.ForeColor = Color.LawnGreen;
                }
                else if (dcompareVal > 0.0 && dcompareVal == dHorQuakeLoad)
                {
                    txt_ratedLoadJudg.Text      = dcompareVal.ToString() + " = " + dHorQuakeLoad.ToString();
                    lbl_ratedLoadJudg.Text      = "사용 가능";
                    lbl_ratedLoadJudg.ForeColor = Color.LawnGreen;
                }
                else
                {
                    txt_ratedLoadJudg.Text      = dcompareVal.ToString() + " < " + dHorQuakeLoad.ToString();
                    lbl_ratedLoadJudg.Text      = "사용 불가";
                    lbl_ratedLoadJudg.ForeColor = Color.OrangeRed;
                }
            }

            // 허용하중 판정
            if (txt_allowLoad.Text == "해당 없음")
            {
                // This branch tests the text box, which was filled from info.strAllowLoad above,
                // so it sees the record's value. "해당 없음" is shown in the grey-blue colour used for
                // not-applicable rows.
                txt_allowLoadJudg.Text          = "해당 없음";
                lbl_allowLoadJudg.Text          = "해당 없음";
                lbl_allowLoadJudg.ForeColor     = Color.FromArgb(127, 163, 170);
            }
            else if (info.strAllowLoad != "")
            {
                // A non-empty, non-"해당 없음" allowable load is parsed and judged with the same
                // greater / equal-and-positive / otherwise rule.
                dcompareVal = Convert.ToDouble(info.strAllowLoad);
                
                if (dcompareVal > dHorQuakeLoad)
                {
                    txt_allowLoadJudg.Text          = dcompareVal.ToString() + " > " + dHorQuakeLoad.ToString();
                    lbl_allowLoadJudg.Text          = "사용 가능";
                    lbl_allowLoadJudg.ForeColor     = Color.LawnGreen;
                }
                else if (dcompareVal > 0.0 && dcompareVal == dHorQuakeLoad)
                {
                    txt_allowLoadJudg.Text          = dcompareVal.ToString() + " = " + dHorQuakeLoad.ToString();
                    lbl_allowLoadJudg.Text          = "사용 가능";
                    lbl_allowLoadJudg.ForeColor     = Color.LawnGreen;
                }
                else
                {
                    txt_allowLoadJudg.Text          = dcompareVal.ToString() + " < " + dHorQuakeLoad.ToString();
                    lbl_allowLoadJudg.Text          = "사용 불가";
                    lbl_allowLoadJudg.ForeColor     = Color.OrangeRed;
                }
            }
            else
            {
                // An empty allowable load is judged unusable and the comparison text is blanked.
                txt_allowLoadJudg.Text              = "";
                lbl_allowLoadJudg.Text              = "사용 불가";
                lbl_allowLoadJudg.ForeColor         = Color.OrangeRed;
            }

            // 복합응력 판정
            if (txt_combinLoad.Text == "입력확인")
            {
                // The marker "입력확인" in the combined-load box is copied into the judgment text as
                // is and marks the row unusable without parsing.
                txt_combinLoadJudg.Text             = txt_combinLoad.Text;
                lbl_combinLoadJudg.Text             = "사용 불가";
                lbl_combinLoadJudg.ForeColor        = Color.OrangeRed;
            }
            else if (txt_combinLoad.Text == "")
            {
                // With an empty combined load, the judgment text shows only " < " plus the quake
                // load, for example " < 1500", and the row is unusable.
                txt_combinLoadJudg.Text             = txt_combinLoad.Text + " < " + dHorQuakeLoad.ToString();
                lbl_combinLoadJudg.Text             = "사용 불가";
                lbl_combinLoadJudg.ForeColor        = Color.OrangeRed;
            }
            else if (info.strCombinLoad != "")
            {
                // A numeric combined load goes through the same three-way comparison as the rated
                // and allowable loads.
                dcompareVal = Convert.ToDouble(info.strCombinLoad);
                
                if (dcompareVal > dHorQuakeLoad)
                {
                    txt_combinLoadJudg.Text             = dcompareVal.ToString() + " > " + dHorQuakeLoad.ToString();
                    lbl_combinLoadJudg.Text             = "사용 가능";
                    lbl_combinLoadJudg.ForeColor        = Color.LawnGreen;
                }
                else if (dcompareVal > 0.0 && dcompareVal == dHorQuakeLoad)
                {
                    txt_combinLoadJudg.Text             = dcompareVal.ToString() + " = " + dHorQuakeLoad.ToString();
                    lbl_combinLoadJudg.Text             = "사용 가능";
                    lbl_combinLoadJudg.ForeColor        = Color.LawnGreen;
                }
                else
                {
                    txt_combinLoadJudg.Text             = dcompareVal.ToString() + " < " + dHorQuakeLoad.ToString();
                    lbl_combinLoadJudg.Text             = "사용 불가";
                    lbl_combinLoadJudg.ForeColor        = Color.OrangeRed;
                }
            }
            else
            {
                // This branch blanks the comparison text and marks the combined stress unusable.
                txt_combinLoadJudg.Text                 = "";
                lbl_combinLoadJudg.Text                 = "사용 불가";
                lbl_combinLoadJudg.ForeColor            = Color.OrangeRed;
            }

            // 최대허용하중 판정
            if (info.strMaxAllowLoad == "해당 없음")
            {
                // The maximum allowable load check reads the record field directly, not a text
                // box, for both the "해당 없음" test and the parse.
                txt_maxAllowLoadJudg.Text               = "해당 없음";
                lbl_maxAllowLoadJudg.Text               = "해당 없음";
                lbl_maxAllowLoadJudg.ForeColor          = Color.FromArgb(127, 163, 170);
            }
            else if (info.strMaxAllowLoad != "")
            {
                // This uses the same comparison rule. The "=" branch needs a positive value, so a
                // stored "0" against a zero quake load is still unusable.
                dcompareVal = Convert.ToDouble(info.strMaxAllowLoad);
                
                if (dcompareVal > dHorQuakeLoad)
                {
                    txt_maxAllowLoadJudg.Text           = dcompareVal.ToString() + " > " + dHorQuakeLoad.ToString();
                    lbl_maxAllowLoadJudg.Text           = "사용 가능";
                    lbl_maxAllowLoadJudg.ForeColor      = Color.LawnGreen;
                }
                else if (dcompareVal > 0.0 && dcompareVal == dHorQuakeLoad)
                {
                    txt_maxAllowLoadJudg.Text           = dcompareVal.ToString() + " = " + dHorQuakeLoad.ToString();
                    lbl_maxAllowLoadJudg.Text           = "사용 가능";
                    lbl_maxAllowLoadJudg.ForeColor      = Color.LawnGreen;
                }
                else
                {
                    txt_maxAllowLoadJudg.Text           = dcompareVal.ToString() + " < " + dHorQuakeLoad.ToString();
                    lbl_maxAllowLoadJudg.Text           = "사용 불가";
                    lbl_maxAllowLoadJudg.ForeColor      = Color.OrangeRed;
                }
            }
            else
            {
                // An empty maximum allowable load is shown as unusable with a blank comparison.
                txt_maxAllowLoadJudg.Text               = "";
                lbl_maxAllowLoadJudg.Text               = "사용 불가";
                lbl_maxAllowLoadJudg.ForeColor          = Color.OrangeRed;
            }
        }

        // -------------------------------------------------------- //
        /// <summary>
        /// ListView Check
        /// </summary>
        /// <param name="strLocation"></param>
        private void LoadCheckListViewItems(string strLocation)
        {
            // The current selection is read through MyCommands, and check marks are restored only
            // when that call returns null.
            MyCommands myCmds = new MyCommands();

            List<ZwSoft.ZwCAD.DatabaseServices.BlockReference> pGroups = myCmds.GetSelectedBlockList();
            // A non-null list, even an empty one, skips the restore and leaves every row's check
            // state as it is.
            if (pGroups == null)
            {
                // 지지대 재설정 (명령 수행 후 다시 폼 로드시 이전 지지대와 동일하게 적용)
                for (int i = 0; i < listView_horBrace.Items.Count; i++)
                {
                    // Every row is compared with every stored index. A row whose Tag equals one of
                    // them is checked; with _listHorCheckedIdx {1, 4}, the row tagged 4 gets
                    // checked. Rows are never unchecked here, and a Tag that is not a boxed int
                    // would throw on the cast.
                    foreach (int k in _listHorCheckedIdx)
                    {
                        // 거꾸로 체크
                        if (listView_horBrace.Items[i].Tag != null)
                        {
                            // Rows with a null Tag are skipped before the cast, so untagged rows
                            // never match.
                            if ((int)listView_horBrace.Items[i].Tag == k)
                            {
                                listView_horBrace.Items[i].Checked = true;
                            }
                        }
                    }
                }

                // Vertical rows are restored from _listVerCheckedIdx in the same way.
                for (int i = 0; i < listView_verBrace.Items.Count; i++)
                {
                    foreach (int k in _listVerCheckedIdx)
                    {
                        // 거꾸로 체크
                        if (listView_verBrace.Items[i].Tag != null)
                        {
                            if ((int)listView_verBrace.Items[i].Tag == k)
                            {
                                listView_verBrace.Items[i].Checked = true;
                            }
                        }
                    }
                }
            }
        }

        // -------------------------------------------------------- //
        /// <summary>
        /// 데이터 재설정
        /// </summary>
        /// <param name="nArrangeBraceIdx"></param>
        /// <param name="bAutoReset"></param>
        /// <param name="nIdx"></param>
        /// <param name="strLocation"></param>
        private bool ReSetData(int nArrangeBraceIdx, bool bAutoReset = false, int nIdx = 0, string strLocation = "")
        {
            // Only Secondary_Main and HorVer re-initialise the list rows. Any other arrange index
            // keeps the rows already in both list views.
            if (nArrangeBraceIdx == (int)e_NEW_CALD_ARRANGE_BRACE_TYPE.Secondary_Main)
                InitListCtrlData();
            else if (nArrangeBraceIdx == (int)e_NEW_CALD_ARRANGE_BRACE_TYPE.HorVer)
                InitListCtrlDataHorVer();

            // An empty location falls back to the form's _strLocation, and that value is used for
            // the config, the calculation data and every CalculateData call below.
            if (strLocation == "")
                strLocation = _strLocation;

            // Config for the location is loaded before the calculation data, and both happen
            // before the per-row calculations. With bAutoReset true, the calculation data reload
            // is skipped.
            _parent.LoadConfigIni(strLocation);

            if (!bAutoReset)
                LoadCalculateData(strLocation);

            // The quantity box is filled from Global.nQuantity after the config load.
            txt_quantity.Text       = Global.nQuantity.ToString();

            // ---------------------------------------------------------------------------- //
            // - 수직
            // ---------------------------------------------------------------------------- //
            int nVerCantUseCnt = 0;
            // bVcalExsit is the out value of every vertical CalculateData call, so after the loop
            // it holds the last row's result. It stays false when the vertical list is empty.
            bool bVcalExsit = false,                                            // 수직 계산서 존재확인
                bResult;
            for (int i = 0; i < listView_verBrace.Items.Count; ++i)
            {
                string strFireArea = strLocation + listView_verBrace.Items[i].SubItems[1].Text;
                
                // Each row that CalculateData returns false for adds one to the unusable count;
                // five rows with two failures show "사용 불가: 2".
                bResult = CalculateData(e_BRACE_TYPE.VerticalBrace, i, out bVcalExsit, strLocation);
                
                // 사용 불가
                if (bResult == false)
                {
                    ++nVerCantUseCnt;
                }
            }
            lbl_verCantUseCnt.Text  = "사용 불가: " + nVerCantUseCnt.ToString();
            // Refresh redraws the label right away rather than waiting for the next paint.
            lbl_verCantUseCnt.Refresh();

            // ---------------------------------------------------------------------------- //
            // - 수평
            // ---------------------------------------------------------------------------- //
            int nHorCantUseCnt = 0;
            bool bHcalExsit = false;                                            // 수평 계산서 존재확인
            for (int i = 0; i < listView_horBrace.Items.Count; ++i)
            {
                // Horizontal rows are calculated after the vertical ones, and bHcalExsit likewise
                // ends with the last horizontal row's value.
                bResult = CalculateData(e_BRACE_TYPE.HorizontalBrace, i, out bHcalExsit, strLocation);
                
                // 사용 불가
                if (bResult == false)
                {
                    ++nHorCantUseCnt;
                }
            }
            lbl_horCantUseCnt.Text  = "사용 불가: " + nHorCantUseCnt.ToString();
            // When not in auto-reset mode and the horizontal list has rows, row nIdx is selected
            // next, so nIdx must be within the horizontal list's range.
            lbl_horCantUseCnt.Refresh();

            // ---------------------------------------------------------------------------- //
            // - 등록된 계산서가 있을 경우, 첫번째 항목 선택
            // ---------------------------------------------------------------------------- //
            if (bAutoReset == false && listView_horBrace.Items.Count > 0)
                listView_horBrace.Items[nIdx].Selected = true;

            // ---------------------------------------------------------------------------- //
            // - 설계조건 String변수 초기화
            // ---------------------------------------------------------------------------- //
            bool bResultCheck = true;
            // The method returns false when either flag is false, which includes the case where
            // either list has no rows.
            if (bHcalExsit == false || bVcalExsit == false)                     // 수평 또는 수직 계산서가 없을 경우,
                bResultCheck = false;

            // Check marks are restored last, after the lists have been rebuilt and recalculated.
            LoadCheckListViewItems(strLocation);
            return bResultCheck;
        }

        /// <summary>
        /// This vertical-only variant always re-initialises the vertical list and reloads
        /// calculation data. It returns nothing and warns with a message box when no vertical
        /// record is found.
        /// </summary>
        private void ReSetDataVerOnly(string strLocation = "")
        {
            InitListCtrlDataVerOnly();

            // An empty location falls back to _strLocation here as well.
            if (strLocation == "")
                strLocation = _strLocation;

            _parent.LoadConfigIni(strLocation);
            LoadCalculateData(strLocation);

            txt_quantity.Text       = Global.nQuantity.ToString();

            // ---------------------------------------------------------------------------- //
            // - 수직
            // ---------------------------------------------------------------------------- //
            int nVerCantUseCnt = 0;
            bool bVcalExsit = false;                                            // 수직 계산서 존재확인
            for (int i = 0; i < listView_verBrace.Items.Count; ++i)
            {
                string strFireArea = strLocation + listView_verBrace.Items[i].SubItems[1].Text;
                
                // The per-row rule is the same as in ReSetData: each false result counts as
                // unusable, and the existence flag keeps the last row's value.
                bool result = CalculateData(e_BRACE_TYPE.VerticalBrace, i, out bVcalExsit, strLocation);
                
                // 사용 불가
                if (result == false)
                {
                    ++nVerCantUseCnt;
                }
            }
            // Unlike ReSetData, no Refresh follows, so the label updates on the next paint.
            lbl_verCantUseCnt.Text  = "사용 불가: " + nVerCantUseCnt.ToString();

            // ---------------------------------------------------------------------------- //
            // - 등록된 계산서가 있을 경우, 첫번째 항목 선택
            // ---------------------------------------------------------------------------- //
            if (listView_verBrace.Items.Count > 0)
                listView_verBrace.Items[0].Selected = true;

            // ---------------------------------------------------------------------------- //
            // - 설계조건 String변수 초기화
            // ---------------------------------------------------------------------------- //
            if (bVcalExsit == false)                                            // 수직 계산서가 없을 경우,
                MessageBox.Show("지지대 정보가 없습니다!", Constants.strProgramName);

            // The first vertical row is selected when one exists, the message box shows when
            // bVcalExsit is false, and then check marks are restored for the location.
            LoadCheckListViewItems(strLocation);
        }

        /// <summary>
        /// This variant works on the horizontal list only. It always reloads calculation data and
        /// warns by message box when no horizontal record is found.
        /// </summary>
        void ReSetDataSystematic(string strLocation = "")
        {
            InitListCtrlDataSystematic();

            if (strLocation == "")
                strLocation = _strLocation;

            _parent.LoadConfigIni(strLocation);
            LoadCalculateData(strLocation);

            txt_quantity.Text       = Global.nQuantity.ToString();

            // ---------------------------------------------------------------------------- //
            // - 수평
            // ---------------------------------------------------------------------------- //
            int nVerCantUseCnt = 0;
            // Despite their names, nVerCantUseCnt and bVcalExsit here track horizontal rows and
            // feed the horizontal label and message.
            bool bVcalExsit = false;                                            // 수평 계산서 존재확인
            for (int i = 0; i < listView_horBrace.Items.Count; ++i)
            {
                string strFireArea = strLocation + listView_horBrace.Items[i].SubItems[1].Text;
                // Each horizontal row is recalculated, and a false result adds to the unusable
                // count.
                bool result = CalculateData(e_BRACE_TYPE.HorizontalBrace, i, out bVcalExsit, strLocation);
                // 사용 불가
                if (result == false)
                {
                    ++nVerCantUseCnt;
                }
            }
            // The count goes to the horizontal label, the first horizontal row is selected if
            // present, and no Refresh is called.
            lbl_horCantUseCnt.Text  = "사용 불가: " + nVerCantUseCnt.ToString();

            // ---------------------------------------------------------------------------- //
            // - 등록된 계산서가 있을 경우, 첫번째 항목 선택
            // ---------------------------------------------------------------------------- //
            if (listView_horBrace.Items.Count > 0)
                listView_horBrace.Items[0].Selected = true;

            // ---------------------------------------------------------------------------- //
            // - 설계조건 String변수 초기화
            // ---------------------------------------------------------------------------- //
            if (bVcalExsit == false)                                            // 수평 계산서가 없을 경우,
                MessageBox.Show("지지대 정보가 없습니다!", Constants.strProgramName);

            // As in the other variants, restoring check marks is the final step.
            LoadCheckListViewItems(strLocation);
        }

        // -------------------------------------------------------- //
        /// <summary>
        /// BraceInfoForm_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BraceInfoForm_Load(object sender, EventArgs e)
        {
            // All control setup on load goes through InitCtrl.
            InitCtrl();
        }
        
        // -------------------------------------------------------- //
        private void cmb_heightType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is used directly as the row into Global.dArrCp, so an index of -1
            // (no selection) would be out of range. A Cp of 1.5 is shown as "1.50".
            int cbIndex = cmb_heightType.SelectedIndex;
            txt_cp.Text = string.Format("{0:0.00}", Global.dArrCp[cbIndex, 1]);
        }

        // -------------------------------------------------------- //
        /// <summary>
        /// 수평버팀대 간격 (m)
        /// </summary>
        /// <param name="dDist"></param>
        /// <returns></returns>
        private int ConvertHorBraceSupportDist(double dDist)
        {
            // The default index is 6, and every threshold is a strict "greater than". 5000 gives
            // 6, 7500 gives 8, 8500 gives 9, 10000 gives 11, and exactly 11000 still gives 11;
            // only values above 11000 give 12. Indices 7 and 10 are never returned.
            int nIdx = 6;

            if (dDist > 11000)
                nIdx = 12;
            else if (dDist > 9000)
                nIdx = 11;
            else if (dDist > 8000)
                nIdx = 9;
            else if (dDist > 6000)
                nIdx = 8;

            return nIdx;
        }

        // -------------------------------------------------------- //
        /// <summary>
        /// 버팀대 인정서 번호
        /// </summary>
        /// <param name="braceType"></param>
        /// <param name="caliber"></param>
        /// <param name="strRatedLoad"></param>
        /// <returns></returns>
        private string GetAuthNumber(string strBraceType, string strCaliber, int nInstAngleIdx, out string strRatedLoad)
        {
            // The caliber string loses every "A" before parsing, so "65A" becomes 65. A value that
            // is not an integer after that throws a FormatException.
            int nCaliber = Convert.ToInt32(strCaliber.Replace("A", ""));
            int nRatedLoadVal = 0;
            string strResultAuthNum = "";

            // An unknown brace type matches no case, so the method returns an empty certificate
            // string and a rated load of "0".
            switch (strBraceType)
            {
                case "ZoneVer_S":
                case "ZoneVer_S4":
                case "ZoneVer_SP":
                {
                    // S, S4 and SP share one load table for calibers 40–100. Any angle index other
                    // than AtTen, AtEleven or AtTwelve takes the 90° value.
                    if (nCaliber >= 40 && nCaliber <= 100)
                    {                        
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 1512;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 2138;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 2619;
                        else                                                                //  90°
                            nRatedLoadVal = 3025;

                        // Within that range, S and SP each map to one certificate string.
                        if (strBraceType == "ZoneVer_S")
                            strResultAuthNum = "버팀 19-52 / 24-179";                       // ZoneVer_S
                        else if (strBraceType == "ZoneVer_S4")
                        {
                            // S4 uses a separate certificate string for exactly 100; 40–80 share
                            // the other one.
                            if (nCaliber == 100)
                                strResultAuthNum = "버팀 21-92 / 24-182";
                            else
                                strResultAuthNum = "버팀 19-53 / 24-181";
                        }                       // ZoneVer_S4
                        else if (strBraceType == "ZoneVer_SP")
                            strResultAuthNum = "버팀 21-69 / 24-180";                       // ZoneVer_SP
                    }

                    break;
                }
                case "ZoneVer_VS":
                {
                    // VS accepts 50–100 with the same load values as the S group, and again 100
                    // has its own certificate string.
                    if (nCaliber >= 50 && nCaliber <= 100)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 1512;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 2138;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 2619;
                        else                                                                //  90°
                            nRatedLoadVal = 3025;
    
                        if (nCaliber == 100)
                             strResultAuthNum = "버팀 21-93 / 24-184";                      // ZoneVer_VS
                        else
                            strResultAuthNum = "버팀 19-54 / 24-183";                       // ZoneVer_VS
                    }

                    break;
                }
                case "ZoneVer_L":
                {
                    // ZoneVer_L has five caliber bands: up to 32 (including zero or negative
                    // values), 40–150, 200, 250 and 300. Calibers in the gaps, such as 65 is
                    // covered but 175, 225 or 350 are not, leave the certificate empty and the
                    // load at "0".
                    if (nCaliber <= 32)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 1513;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 2139;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 2618;
                        else                                                                //  90°
                            nRatedLoadVal = 3025;

                        strResultAuthNum = "버팀 23-18 / 24-185";                           // ZoneVer_L
                    }
                    else if (nCaliber >= 40 && nCaliber <= 150)
                    {
                        // For the 40–150 band, ZoneVer_L "65A" at AtTen gives 2424 and the band's
                        // single certificate string.
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 2424;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 3428;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 4199;
                        else                                                                //  90°
                            nRatedLoadVal = 4849;

                        strResultAuthNum = "버팀 21-86 / 24-186";                           // ZoneVer_L
                    }
                    else if (nCaliber == 200)
                    {
                        // For 200, "200A" at AtEleven gives 4309.
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 3047;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 4309;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 5277;
                        else                                                                //  90°
                            nRatedLoadVal = 6094;

                        strResultAuthNum = "버팀 21-87 / 24-187";                           // ZoneVer_L
                    }
                    else if (nCaliber == 250)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 4192;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 5929;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 7261;
                        else                                                                //  90°
                            nRatedLoadVal = 8385;

                        strResultAuthNum = "버팀 20-25 / 24-188";                           // ZoneVer_L
                    }
                    else if (nCaliber == 300)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 5671;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 8020;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 9822;
                        else                                                                //  90°
                            nRatedLoadVal = 11342;

                        strResultAuthNum = "버팀 20-26 / 24-189";                           // ZoneVer_L
                    }

                    break;
                }
                case "ZoneVer_L4":
                {
                    // L4 takes 40–150 and 200. In the first band a 40 caliber gets a rated load,
                    // but the certificate string is set only from 50 up, so 40 returns an empty
                    // certificate with a non-zero load.
                    if (nCaliber >= 40 && nCaliber <= 150)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 2424;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 3428;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 4199;
                        else                                                                //  90°
                            nRatedLoadVal = 4849;
                        
                        if (nCaliber >= 50)
                            strResultAuthNum = "버팀 21-88 / 24-190";
                    }
                    else if (nCaliber == 200)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 3047;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 4309;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 5277;
                        else                                                                //  90°
                            nRatedLoadVal = 6094;

                        strResultAuthNum = "버팀 21-89 / 24-191";                           // ZoneVer_L4
                    }
                    
                    break;
                }
                case "ZoneVer_VL":
                {
                    // VL takes 50–150 and 200, with the same load values as L4 for those bands.
                    if (nCaliber >= 50 && nCaliber <= 150)
                    {                        
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 2424;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 3428;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 4199;
                        else                                                                //  90°
                            nRatedLoadVal = 4849;

                        strResultAuthNum = "버팀 21-90 / 24-192";                           // ZoneVer_VL
                    }
                    else if (nCaliber == 200)
                    {
                        if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTen)                    //  60  ~  70도
                            nRatedLoadVal = 3047;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtEleven)            //  70° ~  80°
                            nRatedLoadVal = 4309;
                        else if (nInstAngleIdx == (int)e_INSTALL_ANGLE.AtTwelve)            //  80° ~  90°
                            nRatedLoadVal = 5277;
                        else                                                                //  90°
                            nRatedLoadVal = 6094;

                        strResultAuthNum = "버팀 21-91 / 24-193";                           // ZoneVer_VL
                    }

                    break;
                }
            }

            // The rated load out value is always assigned, as "0" when no branch matched, so
            // callers always receive a numeric string.
            strRatedLoad = nRatedLoadVal.ToString();
            return strResultAuthNum;
        }

        /// <summary>
        /// 버팀대별 지지대 종류 확인
        /// </summary>
        /// <param name="braceType"></param>
        /// <param name="supportFixtureType"></param>
        /// <param name="supportFixtureLength"></param>
        /// <returns></returns>
        private bool IsCorrectFixtureType(string strBraceType, string strSupportFixtureType, string strSupportFixtureLength, int nCaliber)
        {
            // The result starts false, so unknown brace types and failed caliber or type checks
            // all return false.
            bool result = false;

            // An empty length is rejected before any type or caliber check.
            if (strSupportFixtureLength == "") return result;

            switch (strBraceType)
            {
                case "ZoneVer_S":
                case "ZoneVer_S4":
                case "ZoneVer_SP":
                case "ZoneVer_VS":
                {
                    // The S group and VS require calibers 25–100 with the M12 fixture. This
                    // caliber range is wider than the ones GetAuthNumber rates for those types.
                    if (nCaliber >= 25 && nCaliber <= 100 && strSupportFixtureType == "M12 전산볼트")
                        result = IsSupportFixtureLength(strSupportFixtureType, strSupportFixtureLength);

                    break;
                }
                case "ZoneVer_L":
                {
                    // ZoneVer_L requires the 20A pipe up to caliber 200 and the 25A pipe above it.
                    // For example, caliber 250 with the 20A type fails because it does not match
                    // the first test and fails the inner 25A test.
                    if (nCaliber <= 200 && strSupportFixtureType == "KS D 3562 #40 20A")
                        result = IsSupportFixtureLength(strSupportFixtureType, strSupportFixtureLength);
                    else if (nCaliber > 200)
                    {
                        if (strSupportFixtureType == "KS D 3562 #40 25A")
                            result = IsSupportFixtureLength(strSupportFixtureType, strSupportFixtureLength);
                    }

                    break;
                }
                case "ZoneVer_L4":
                case "ZoneVer_VL":
                {
                    // L4 and VL accept only 40–200 with the 20A pipe.
                    if (nCaliber >= 40 && nCaliber <= 200 && strSupportFixtureType == "KS D 3562 #40 20A")
                        result = IsSupportFixtureLength(strSupportFixtureType, strSupportFixtureLength);

                    break;
                }
            }

            // True only when the brace, caliber and fixture type match and IsSupportFixtureLength
            // also accepts the length.
            return result;
        }

        /// <summary>
        /// 지지대별 길이 확인
        /// </summary>
        /// <param name="strSupportFixtureType"></param>
        /// <param name="strSupportFixtureLength"></param>
        /// <returns></returns>
        private bool IsSupportFixtureLength(string strSupportFixtureType, string strSupportFixtureLength)
        {
            // Lengths are matched as exact strings, so "100" passes but "100.0" or " 100" do not.
            // "양방향" is accepted only for the 20A pipe.
            string strHStx = strSupportFixtureLength;

            if (strSupportFixtureType == "M12 전산볼트")
            {
                // These nine M12 lengths match the list SetSupportFixtureLength builds for index
                // 0.
                if (strHStx == "100" || strHStx == "120" || strHStx == "150" ||
                    strHStx == "200" || strHStx == "240" || strHStx == "300" ||
                    strHStx == "360" || strHStx == "400" || strHStx == "500")
                    return true;
            }
            else if (strSupportFixtureType == "KS D 3562 #40 20A")
            {
                // These 20A lengths, including "양방향", match the list built for index 1.
                if (strHStx == "200"  || strHStx == "300" || strHStx == "440" ||
                    strHStx == "500"  || strHStx == "800" || strHStx == "870" ||
                    strHStx == "1000" || strHStx == "1200"|| strHStx == "1300" ||
                    strHStx == "1500" || strHStx == "1730"|| strHStx == "2000" ||
                    strHStx == "2170" || strHStx == "2200"|| strHStx == "2500" ||
                    strHStx == "2595" || strHStx == "2600"|| strHStx == "양방향")
                    return true;
            }
            else if (strSupportFixtureType == "KS D 3562 #40 25A")
            {
                // These five 25A lengths match the list built for index 2.
                if (strHStx == "1000" || strHStx == "1500" ||
                    strHStx == "2000" || strHStx == "2500" ||
                    strHStx == "3265")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 버팀대 타입 변경 시 지지대 종류 선택
        /// </summary>
        private void SetSupportFixtureType()
        {
            // Brace type and caliber are read from the combos, and an empty caliber returns before
            // anything is changed, including the length.
            string strBraceType = cmb_braceType.Text;
            string strCaliber   = cmb_braceCaliber.Text;
            if (strCaliber == "")
                return;

            // The caliber parse has the same rule as in GetAuthNumber: "A" is stripped and a
            // non-integer throws.
            int nCaliber = Convert.ToInt32(strCaliber.Replace("A", ""));

            switch (strBraceType)
            {
                case "ZoneVer_S":
                case "ZoneVer_S4":
                case "ZoneVer_SP":
                case "ZoneVer_VS":
                {
                    // The S group and VS pick fixture index 0 for calibers 25–100. Outside that
                    // range a message box is shown and the fixture type stays as it was.
                    if (nCaliber >= 25 && nCaliber <= 100)
                        cmb_supportFixtureType.SelectedIndex = 0;
                    else
                        MessageBox.Show("버팀대와 관경에 맞는 지지대가 없습니다.", Constants.strProgramName);

                    break;
                }
                case "ZoneVer_L":
                {
                    // ZoneVer_L always picks a fixture without a warning: index 1 up to caliber
                    // 200, index 2 above.
                    if (nCaliber <= 200)
                        cmb_supportFixtureType.SelectedIndex = 1;
                    else
                        cmb_supportFixtureType.SelectedIndex = 2;

                    break;
                }
                case "ZoneVer_L4":
                case "ZoneVer_VL":
                {
                    // L4 and VL pick index 1 for 40–200 and warn otherwise.
                    if (nCaliber >= 40 && nCaliber <= 200)
                        cmb_supportFixtureType.SelectedIndex = 1;
                    else
                        MessageBox.Show("버팀대와 관경에 맞는 지지대가 없습니다.", Constants.strProgramName);

                    break;
                }
            }

            // The length last recorded by SetSupportFixtureLength is written back after the type
            // choice. An unknown brace type changes nothing else but still reaches this line.
            cmb_supportFixtureLength.Text = _strSupportFixtureLength;
        }

        /// <summary>
        /// 지지대 길이 변경 시 지지대 종류 선택
        /// </summary>
        /// <param name="nSelIdx"></param>
        private void SetSupportFixtureLength(int nSelIdx)
        {
            // The current length is captured before the list is cleared, falling back to
            // Global.strSupportFixtureLength when it is empty, so the choice survives the rebuild.
            string strHLen = cmb_supportFixtureLength.Text;
            if (strHLen == "")
                strHLen = Global.strSupportFixtureLength;

            cmb_supportFixtureLength.Items.Clear();

            // Cases 0, 1 and 2 add the same length sets that IsSupportFixtureLength accepts for
            // M12, the 20A pipe and the 25A pipe. Any other index leaves the list empty and the
            // turning radius unchanged.
            switch (nSelIdx)
            {
                case 0:
                {
                    cmb_supportFixtureLength.Items.Add("100");
                    cmb_supportFixtureLength.Items.Add("120");
                    cmb_supportFixtureLength.Items.Add("150");
                    cmb_supportFixtureLength.Items.Add("200");
                    cmb_supportFixtureLength.Items.Add("240");
                    cmb_supportFixtureLength.Items.Add("300");
                    cmb_supportFixtureLength.Items.Add("360");
                    cmb_supportFixtureLength.Items.Add("400");
                    cmb_supportFixtureLength.Items.Add("500");
                    // Each case also sets the minimum turning radius text shown for that fixture.
                    txt_minTurningRadius.Text = "2.648";

                    break;
                }
                case 1:
                {
                    cmb_supportFixtureLength.Items.Add("200");
                    cmb_supportFixtureLength.Items.Add("300");
                    cmb_supportFixtureLength.Items.Add("440");
                    cmb_supportFixtureLength.Items.Add("500");
                    cmb_supportFixtureLength.Items.Add("800");
                    cmb_supportFixtureLength.Items.Add("870");
                    cmb_supportFixtureLength.Items.Add("1000");
                    cmb_supportFixtureLength.Items.Add("1200");
                    cmb_supportFixtureLength.Items.Add("1300");
                    cmb_supportFixtureLength.Items.Add("1500");
                    cmb_supportFixtureLength.Items.Add("1730");
                    cmb_supportFixtureLength.Items.Add("2000");
                    cmb_supportFixtureLength.Items.Add("2170");
                    cmb_supportFixtureLength.Items.Add("2200");
                    cmb_supportFixtureLength.Items.Add("2500");
                    cmb_supportFixtureLength.Items.Add("2595");
                    cmb_supportFixtureLength.Items.Add("2600");
                    cmb_supportFixtureLength.Items.Add("양방향");
                    txt_minTurningRadius.Text = "8.652";

                    break;
                } 
                case 2:
                {
                    cmb_supportFixtureLength.Items.Add("1000");
                    cmb_supportFixtureLength.Items.Add("1500");
                    cmb_supportFixtureLength.Items.Add("2000");
                    cmb_supportFixtureLength.Items.Add("2500");
                    cmb_supportFixtureLength.Items.Add("3265");
                    txt_minTurningRadius.Text = "10.885";
                    
                    break;
                } 
            }

            // The captured length is written back and the combo's resulting text is stored in
            // _strSupportFixtureLength, which SetSupportFixtureType restores after changing the
            // fixture type.
            cmb_supportFixtureLength.Text = strHLen;
            _strSupportFixtureLength = cmb_supportFixtureLength.Text;
        }
    }
}
