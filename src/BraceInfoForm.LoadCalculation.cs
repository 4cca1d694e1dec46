/*
 * Computes and records seismic load checks for the braces listed in the horizontal and vertical
 * brace list views, as one part of the BraceInfoForm class. ApplyData copies the form's combo box
 * inputs into the stored calculation record for one list row, then calls CalculateData.
 * CalculateData fills still-empty fields with defaults, looks up rated, allowable, combined and
 * maximum loads, derives pipe lengths, weights and the horizontal quake load, and judges each
 * limit. It then writes the record back into its dictionary and marks the row's verdict in the
 * list view. CalculateControlData runs the same comparisons on the values shown in the detail
 * controls without touching the dictionaries, and SaveCheckedListViewItems stores which rows are
 * checked in the location's INI file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Elletro
{
    public partial class BraceInfoForm : Form
    {
        /// <summary>
        /// Gathers the Tag indices of checked rows from both list views into the index list fields
        /// and writes each list to the SELECT_ITEMS section of the current location's INI file. A
        /// list view with no items leaves its field as it was, so the indices already held for it
        /// are written again. Rows whose Tag is null are skipped, and a non-null Tag must be a
        /// boxed int or the cast throws.
        /// </summary>
        private void SaveCheckedListViewItems()
        {
            if (this.listView_horBrace.Items.Count > 0)
            {
                // A new list is built and assigned only after the loop, so the field is replaced
                // as a whole rather than edited in place.
                List<int> listHorCheckedIdx = new List<int>();
                for (int i = 0; i < this.listView_horBrace.Items.Count; i++)
                {
                    if (this.listView_horBrace.Items[i].Checked && this.listView_horBrace.Items[i].Tag != null)
                    {
                        listHorCheckedIdx.Add((int)this.listView_horBrace.Items[i].Tag);
                    }
                }
                this._listHorCheckedIdx = listHorCheckedIdx;
            }

            if (this.listView_verBrace.Items.Count > 0)
            {
                List<int> listVerCheckedIdx = new List<int>();
                for (int i = 0; i < this.listView_verBrace.Items.Count; i++)
                {
                    if (this.listView_verBrace.Items[i].Checked && this.listView_verBrace.Items[i].Tag != null)
                    {
                        listVerCheckedIdx.Add((int)this.listView_verBrace.Items[i].Tag);
                    }
                }
                this._listVerCheckedIdx = listVerCheckedIdx;
            }

            StringBuilder sb = new StringBuilder(10000);

            // The path nests project folder, current file name, data folder, project name and
            // location, so each location has its own config file.
            string strFilePath = Constants.strProjectFolderPath + Global.strCurFileName + @"\" + Constants.strDataFolderName + @"\" + Global.strProjectName;
            strFilePath = strFilePath + @"\" + this._strLocation + @"\" + Constants.strConfigIniFileName;

            // Joins the indices with commas and no spaces: checked tags 3, 7 and 9 give "3,7,9".
            // An empty list writes an empty string under the key rather than removing the key.
            string strTemp = "";
            foreach (int idx in this._listHorCheckedIdx)
            {
                if (strTemp == "")
                {
                    strTemp = idx.ToString();
                }
                else
                {
                    strTemp = strTemp + string.Format(",{0}", idx);
                }
            }
            // The Win32 WritePrivateProfileString call replaces the HOR_LISTVIEW value in that
            // file; its return value is not checked here.
            WritePrivateProfileString("SELECT_ITEMS",
                                     "HOR_LISTVIEW",
                                      strTemp,
                                      strFilePath);

            strTemp = "";
            foreach (int idx in this._listVerCheckedIdx)
            {
                if (strTemp == "")
                {
                    strTemp = idx.ToString();
                }
                else
                {
                    strTemp = strTemp + string.Format(",{0}", idx);
                }
            }
            // Uses the same comma format for the vertical list under VER_LISTVIEW, so both keys
            // can be split the same way when read back.
            WritePrivateProfileString("SELECT_ITEMS",
                                     "VER_LISTVIEW",
                                      strTemp,
                                      strFilePath);

        }

        /// <summary>
        /// Pushes the current combo box inputs into the stored calculation record for row nIdx of
        /// the list view chosen by type, then recalculates that row. The record key is the
        /// location, an underscore and the row's column-1 text, so location "B1" and key "H-3" give
        /// "B1_H-3". A missing key returns false without recalculating or showing a message. The
        /// brace type combo is copied only when bBraceTypeChange is true, so a plain apply keeps
        /// the type already stored. Otherwise it returns CalculateData's overall judgment.
        /// </summary>
        private bool ApplyData(e_BRACE_TYPE type, int nIdx, bool bBraceTypeChange = false)
        {
            st_BRACE_QUAKE_CAL_INFO quakeCal = new st_BRACE_QUAKE_CAL_INFO();
            // Horizontal is the default, and every other brace type value selects the vertical
            // list and dictionary.
            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicQuakeCal = this._dicHorBraceQuakeCal;
            ListView listView = this.listView_horBrace;

            if (type != e_BRACE_TYPE.HorizontalBrace)
            {
                listView = this.listView_verBrace;
                dicQuakeCal = this._dicVerBraceQuakeCal;
            }

            string strKey = listView.Items[nIdx].SubItems[1].Text;
            string strApplyKey = this._strLocation + "_" + strKey;

            if (!dicQuakeCal.ContainsKey(strApplyKey))
            {
                return false;
            }

            quakeCal = dicQuakeCal[strApplyKey];

            // 입력값들만 다시 넣어줌.
            if (bBraceTypeChange)
            {
                quakeCal.strBraceType = this.cmb_braceType.Text;
            }
            // Only these editable fields are overwritten. Fields not set here, such as brace
            // caliber and influence zone number, keep their stored values for the calculation.
            quakeCal.nInstAngleIdx = this.cmb_instAngle.SelectedIndex;
            quakeCal.strSupportFixtureType = this.cmb_supportFixtureType.Text;
            quakeCal.strSupportFixtureLength = this.cmb_supportFixtureLength.Text;
            quakeCal.strAnchorInstStruct = this.cmb_anchorInstStruct.Text;
            quakeCal.strAnchorInstType = this.cmb_anchorInstType.Text;
            quakeCal.strAnchorType = this.cmb_anchorType.Text;
            quakeCal.strAnchorStandard = this.cmb_anchorStandard.Text;
            quakeCal.strFirePipeType = this.cmb_firePipeType.Text;
            quakeCal.strFirePipeCaliber = this.cmb_firePipeCaliber.Text;
            quakeCal.strHorBraceDist = this.cmb_horBraceDist.Text;


            // The record is stored back before calculating because CalculateData reads it again
            // from the dictionary under the same key.
            dicQuakeCal[strApplyKey] = quakeCal;

            bool bValidate = false;
            bool bRes = CalculateData(type, nIdx, out bValidate);

            // bSupportFixture is false only when the fixture type failed IsCorrectFixtureType, so
            // this message is separate from the returned load judgment. It stays true when
            // CalculateData returned early.
            if (!bValidate)
            {
                MessageBox.Show("지지대 정보가 없습니다!", Constants.strProgramName);
            }
            return bRes;
        }

        /// <summary>
        /// Fills in and evaluates the seismic calculation record for row nIdx of the horizontal or
        /// vertical list view. It reads the row's key, caliber, plane type, brace-set index and
        /// name from columns 1, 2, 3, 5 and 7, fills empty fields with defaults taken from Global
        /// and the row name, and calls the lookup helpers for authorized number, slenderness,
        /// combined and maximum loads. It then sums pipe lengths and weights from the location's
        /// brace set, compares each capacity with the quake load, stores the record, and shows the
        /// verdict in columns 4 and 6. It returns false when the record is missing, the brace type
        /// does not fit the plane type, or any check fails.
        /// </summary>
        private bool CalculateData(e_BRACE_TYPE influType, int nIdx, out bool bSupportFixture, string strLocation = "")
        {
            // Starts true and is cleared only when the fixture type check fails, so early returns
            // leave it true.
            bSupportFixture = true;
            // An empty location argument means the form's current location, which is the same one
            // ApplyData uses in its key.
            if (strLocation == "")
            {
                strLocation = this._strLocation;
            }
            List<st_BRACE_SET_INFO> listTotBrace = new List<st_BRACE_SET_INFO>();
            // Later steps index this list with the row's column-5 value, so every row they read
            // must point into the location's brace set.
            if (this._dicTotBrace.ContainsKey(strLocation))
            {
                listTotBrace = this._dicTotBrace[strLocation];
            }

            // A height index of 3 switches to fixed-length mode: lengths start from the zone's own
            // length array, every positive length becomes 8, and the horizontal brace distance is
            // "8".
            int heightIdx = this._parent.GetArrangeBraceIdx(strLocation);

            // Column 1 of the selected Cp row is the factor that turns operating weight into
            // horizontal quake load below.
            double dCp = Global.dArrCp[Global.nCpIdx, 1];

            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicQuakeCal = this._dicHorBraceQuakeCal;
            ListView listView = this.listView_horBrace;

            if (influType != e_BRACE_TYPE.HorizontalBrace)
            {
                listView = this.listView_verBrace;
                dicQuakeCal = this._dicVerBraceQuakeCal;
            }

            // The key uses the given location, so another location's record can be evaluated while
            // the row texts still come from the current list view.
            string strKey = listView.Items[nIdx].SubItems[1].Text;
            string strApplyKey = strLocation + "_" + strKey;
            string strName = listView.Items[nIdx].SubItems[7].Text;

            st_BRACE_QUAKE_CAL_INFO quakeCal = new st_BRACE_QUAKE_CAL_INFO();

            if (!dicQuakeCal.ContainsKey(strApplyKey))
            {
                return false;
            }

            quakeCal = dicQuakeCal[strApplyKey];
            // 처리목록에서 한 번만 등록해도 됨 (버팀대 종류만 입력받으면 됨)
            if (quakeCal.strLocation == null || quakeCal.strLocation == "")
            {
                // A record with no location has never been set up. The design method, quake zone,
                // height type and Cp are captured from the global settings once, and later runs
                // keep them even if those settings change.
                if (Global.nQuakeLoadCalTypeIdx == 0)
                    quakeCal.strQuakeLoadType = "한계상태 설계법";
                else
                    quakeCal.strQuakeLoadType = "허용응력 설계법";
                quakeCal.strLocation = strLocation;
                if (Global.nQuakeZoneIdx == 0) quakeCal.strQuakeZone = "지진구역Ⅰ";
                else quakeCal.strQuakeZone = "지진구역Ⅱ";
                quakeCal.strHeightType = Global.strArrHeightType[Global.nCpIdx];
                quakeCal.strCp = dCp.ToString();
            }

            // Column 2 holds a caliber such as "50A". Removing "A" gives 50, and text that is
            // still not an integer after that throws FormatException.
            int nCaliber = Convert.ToInt32(listView.Items[nIdx].SubItems[2].Text.Replace("A", ""));
            string strPlaneType = listView.Items[nIdx].SubItems[3].Text;

            // A brace type is chosen only when none is stored, from the plane type in column 3 and
            // the type markers in the row name. A plane type matching none of the three names
            // leaves the type empty.
            if (quakeCal.strBraceType == null || quakeCal.strBraceType == "")
            {
                if (strPlaneType == "횡방향")
                {
                    if (quakeCal.strBraceType == null || quakeCal.strBraceType == "")
                    {
                        if (strName.Contains("_S타입"))
                            quakeCal.strBraceType = "ZoneVer_S";
                        else if (strName.Contains("_SP타입"))
                            quakeCal.strBraceType = "ZoneVer_SP";
                        else
                            quakeCal.strBraceType = "ZoneVer_L";
                    }
                }
                else if (strPlaneType == "4방향")
                {
                    // 구경체크해서 어떤 버팀대 사용할 건지 무조건 부여해줌

                    if (quakeCal.strBraceType == null || quakeCal.strBraceType == "")
                    {
                        // For four-way planes the caliber picks the variant. A caliber of 40 or
                        // below, or above 200, keeps the plain type, while 41 to 200 takes the
                        // type containing "4". For example, an S-type name with caliber 50 gets
                        // the S4 variant, and with caliber 250 the plain S variant.
                        if (strName.Contains("_S타입"))
                        {
                            if (nCaliber <= 40 || nCaliber > 200)
                                quakeCal.strBraceType = "ZoneVer_S";
                            else
                                quakeCal.strBraceType = "ZoneVer_S4";
                        }
                        else if (strName.Contains("수직사방향"))
                        {
                            if (strName.Contains("_VS타입"))
                                quakeCal.strBraceType = "ZoneVer_VS";
                            else
                                quakeCal.strBraceType = "ZoneVer_VL";
                        }
                        else
                        {
                            if (nCaliber <= 40 || nCaliber > 200)
                                quakeCal.strBraceType = "ZoneVer_L";
                            else
                                quakeCal.strBraceType = "ZoneVer_L4";
                        }
                    }
                }
                else if (strPlaneType == "종방향")
                {
                    if (quakeCal.strBraceType == null || quakeCal.strBraceType == "")
                    {
                        if (strName.Contains("_S타입"))
                            quakeCal.strBraceType = "ZoneVer_S";
                        else
                            quakeCal.strBraceType = "ZoneVer_L";
                    }
                }

                // The install angle default is applied together with the brace type, so a record
                // that already has a type also keeps its stored angle. Keys containing "종" use the
                // second global angle index.
                quakeCal.nInstAngleIdx = Global.nInstAngleIdx;

                if (strKey.Contains("종"))
                {
                    quakeCal.nInstAngleIdx = Global.nInstAngleIdx2;
                }
            }

            ///////////////////////////////////////////////////////////////////////////////////////////

            if (strPlaneType == "횡방향" || strPlaneType == "종방향")
            {
                // For the two single-direction plane types, a brace type containing "4" is
                // rejected with a message before anything is stored, so the dictionary keeps its
                // previous record. Such a type can arrive from the combo box through ApplyData.
                if (quakeCal.strBraceType.Contains("4"))
                {
                    MessageBox.Show(strKey + "의 버팀대 종류가 맞지 않습니다.", Constants.strProgramName);
                    return false;
                }
            }

            // GetAuthNumber returns the authorized number and fills the rated load through its out
            // argument. It receives the stored brace caliber, which this method does not default.
            quakeCal.strAuthNumber =
                        GetAuthNumber(quakeCal.strBraceType,
                                      quakeCal.strBraceCaliber,
                                      quakeCal.nInstAngleIdx,
                                      out quakeCal.strRatedLoad);

            ///////////////////////////////////////////////////////////////////////////////////////////

            if (quakeCal.strSupportFixtureType == null || quakeCal.strSupportFixtureType == "")
            {
                // Fixture type and length are defaulted together, and only when the type is empty,
                // so a stored type with an empty length keeps the empty length.
                quakeCal.strSupportFixtureType = Global.strSupportFixtureType;
                quakeCal.strSupportFixtureLength = Global.strSupportFixtureLength;
            }

            // A turning radius, slenderness ratio and allowable load are set only for a fixture
            // accepted for this brace type, length and caliber. Otherwise those fields keep their
            // earlier values, and bSupportFixture tells the caller.
            if (IsCorrectFixtureType(quakeCal.strBraceType, quakeCal.strSupportFixtureType, quakeCal.strSupportFixtureLength, nCaliber))
            {
                // The radius starts at 2.648 and is replaced by 8.652 or 10.885 only for the two
                // named pipe fixture types.
                quakeCal.strMinTurningRadius = "2.648"; // 측방인 경우
                if (quakeCal.strSupportFixtureType == "KS D 3562 #40 20A")
                    quakeCal.strMinTurningRadius = "8.652"; // 종방향인 경우
                else if (quakeCal.strSupportFixtureType == "KS D 3562 #40 25A")
                    quakeCal.strMinTurningRadius = "10.885"; // 종방향인 경우

                // GetSlenderRatio returns the ratio and fills the allowable load through its out
                // argument. An allowable load of "해당 없음" is later judged as not applicable rather
                // than as a failure.
                quakeCal.strSlenderRatio
                    = GetSlenderRatio(quakeCal.strSupportFixtureType,
                                    quakeCal.strSupportFixtureLength, quakeCal.nInstAngleIdx, out quakeCal.strAllowLoad);
            }
            else
            {
                bSupportFixture = false;
            }

            ///////////////////////////////////////////////////////////////////////////////////////////

            if (quakeCal.strAnchorInstStruct == null || quakeCal.strAnchorInstStruct == "")
            {
                // Anchor fields are defaulted as a group only when the install structure is empty,
                // and the install type always comes from Global. A name containing "HBeam" forces
                // the H-Beam structure with a fixed type and standard, and takes precedence over
                // "PC", which forces another fixed pair.
                quakeCal.strAnchorInstType = Global.strAnchorInstType;
                if (strName.Contains("HBeam"))
                {
                    quakeCal.strAnchorInstStruct = "H-Beam";
                    quakeCal.strAnchorType = "ZoneVer-HB";
                    quakeCal.strAnchorStandard = "ZV-HB_4849";
                }
                else
                {
                    quakeCal.strAnchorInstStruct = Global.strAnchorInstStruct;
                    if (strName.Contains("PC"))
                    {
                        quakeCal.strAnchorType = "MKT";
                        quakeCal.strAnchorStandard = "BSZ-SU 10(PC)";
                    }
                    else
                    {
                        quakeCal.strAnchorType = Global.strAnchorType;
                        quakeCal.strAnchorStandard = Global.strAnchorStandard;
                    }
                }
            }

            // The combined anchor load also depends on brace type and install angle. The returned
            // value "입력확인" is treated later as a failed check.
            quakeCal.strCombinLoad = GetAnchorCombinLoad(quakeCal.strBraceType,
                                                          quakeCal.strAnchorInstStruct,
                                                          quakeCal.strAnchorType,
                                                          quakeCal.strAnchorStandard,
                                                          quakeCal.strAnchorInstType,
                                                          quakeCal.nInstAngleIdx);

            ///////////////////////////////////////////////////////////////////////////////////////////

            int idx = System.Convert.ToInt32(listView.Items[nIdx].SubItems[5].Text);
            // The idx value taken from column 5 is the position in listTotBrace used by every
            // later lookup for this row.
            int nMatchedZone = 0;
            // The array has twelve length slots, matching the twelve per-index weights and the
            // standing pipe array, and all slots start at zero.
            double[] arrTempPipeLength = new double[12];

            // In fixed-length mode the own zone's length array is copied first, and a horizontal
            // previous or next zone match below replaces it.
            if (heightIdx == 3)
            {
                for (int i = 0; i < arrTempPipeLength.Length; i++)
                {
                    arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stHorInfluZone.dArrLength[i];
                }
            }

            if (influType == e_BRACE_TYPE.HorizontalBrace)
            {
                // The fire pipe type defaults from Global only when empty, so a type chosen in the
                // form survives recalculation.
                if (quakeCal.strFirePipeType == null || quakeCal.strFirePipeType == "")
                {
                    quakeCal.strFirePipeType = Global.strFirePipeType;
                }

                int nMinCaliber = listTotBrace[idx].stInfluZoneInfo.stHorInfluZone.nMinCaliber;
                // A zone number matching the previous or next zone takes that zone's minimum
                // caliber and total lengths. nMatchedZone records which one matched, and 0 means the
                // brace's own zone.
                if (quakeCal.strInfluZoneNumber == listTotBrace[idx].stInfluZoneInfo.strHorInfluPrevZoneNumber)
                {
                    nMatchedZone = 1;
                    nMinCaliber = listTotBrace[idx].stInfluZoneInfo.stHorInfluPrevZone.nMinCaliber;
                    for (int i = 0; i < arrTempPipeLength.Length; i++)
                    {
                        arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stHorInfluPrevZone.dArrTotLength[i];
                    }
                }
                else if (quakeCal.strInfluZoneNumber == listTotBrace[idx].stInfluZoneInfo.strHorInfluNextZoneNumber)
                {
                    nMatchedZone = 2;
                    nMinCaliber = listTotBrace[idx].stInfluZoneInfo.stHorInfluNextZone.nMinCaliber;
                    for (int i = 0; i < arrTempPipeLength.Length; i++)
                    {
                        arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stHorInfluNextZone.dArrTotLength[i];
                    }
                }
                else
                {
                    // For the own zone below height 3, a zone number containing "가" takes the
                    // zone's length array and any other number takes its total length array. At
                    // height 3 the copy made above is kept.
                    if (heightIdx < 3)
                    {
                        if (quakeCal.strInfluZoneNumber.IndexOf("가") > -1)
                        {
                            for (int i = 0; i < arrTempPipeLength.Length; i++)
                            {
                                arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stHorInfluZone.dArrLength[i];
                            }
                        }
                        else
                        {
                            for (int i = 0; i < arrTempPipeLength.Length; i++)
                            {
                                arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stHorInfluZone.dArrTotLength[i];
                            }
                        }
                    }
                }

                // The caliber defaults only when null, not when empty, to the matched zone's
                // smallest caliber, so 65 gives "65A".
                if (quakeCal.strFirePipeCaliber == null)
                {
                    quakeCal.strFirePipeCaliber = nMinCaliber.ToString() + "A";
                }

                // Below height 3 the distance is the larger of the front and back distances after
                // ConvertHorBraceSupportDist, because the back distance replaces the front only
                // when it is greater.
                if (heightIdx == 3)
                {
                    quakeCal.strHorBraceDist = "8";
                }
                else
                {
                    quakeCal.strHorBraceDist
                        = ConvertHorBraceSupportDist(listTotBrace[idx].dFrontDist).ToString();
                    if (listTotBrace[idx].dFrontDist < listTotBrace[idx].dBackDist)
                    {
                        quakeCal.strHorBraceDist = ConvertHorBraceSupportDist(listTotBrace[idx].dBackDist).ToString();
                    }
                }

                // A previous-zone match uses twice dPrevDist as the distance. A next-zone match
                // uses twice dNextDist, or dNextDist alone when the following brace starts with
                // the dt1800 distance type, and is skipped for the last brace in the list.
                if (nMatchedZone == 1)
                {
                    double dPipeLength = listTotBrace[idx].stInfluZoneInfo.dPrevDist * 2;
                    quakeCal.strHorBraceDist = ConvertHorBraceSupportDist(dPipeLength).ToString();
                }
                else if (nMatchedZone == 2)
                {
                    if (idx + 1 < listTotBrace.Count)
                    {
                        double dPipeLength = listTotBrace[idx].stInfluZoneInfo.dNextDist * 2;
                        if (listTotBrace[idx + 1].eStartDistType == e_DIST_TYPE.dt1800)
                        {
                            dPipeLength = listTotBrace[idx].stInfluZoneInfo.dNextDist;
                        }
                        quakeCal.strHorBraceDist = ConvertHorBraceSupportDist(dPipeLength).ToString();
                    }
                }

                // The maximum horizontal allowable load is looked up from fire pipe type, caliber
                // and brace distance text.
                quakeCal.strMaxAllowLoad
                    = GetMaxHorAllowLoad(quakeCal.strFirePipeType,
                                         quakeCal.strFirePipeCaliber,
                                         quakeCal.strHorBraceDist);
            }
            else
            {
                if (quakeCal.strFirePipeType == null || quakeCal.strFirePipeType == "")
                {
                    quakeCal.strFirePipeType = Global.strFirePipeType;
                }

                // Vertical records have no caliber, brace distance or maximum load check. These
                // fields are set to "해당 없음", and the maximum load judgment below is never run for
                // them.
                quakeCal.strFirePipeCaliber = "해당 없음";
                quakeCal.strHorBraceDist = "해당 없음";
                quakeCal.strMaxAllowLoad = "해당 없음";
                quakeCal.strMaxAllowLoadJudg = "해당 없음";
                quakeCal.strUseMaxAllowLoadJudg = "해당 없음";

                // An empty zone number leaves the lengths at zero, or at the own-zone copy in
                // fixed-length mode. Vertical matches read length arrays, not total length arrays.
                if (quakeCal.strInfluZoneNumber != "")
                {
                    if (quakeCal.strInfluZoneNumber == listTotBrace[idx].stInfluZoneInfo.strVerInfluPrevZoneNumber)
                    {
                        nMatchedZone = 1;
                        for (int i = 0; i < arrTempPipeLength.Length; i++)
                        {
                            arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stVerInfluPrevZone.dArrLength[i];
                        }
                    }
                    else if (quakeCal.strInfluZoneNumber == listTotBrace[idx].stInfluZoneInfo.strVerInfluNextZoneNumber)
                    {
                        nMatchedZone = 2;
                        for (int i = 0; i < arrTempPipeLength.Length; i++)
                        {
                            arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stVerInfluNextZone.dArrLength[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < arrTempPipeLength.Length; i++)
                        {
                            arrTempPipeLength[i] = listTotBrace[idx].stInfluZoneInfo.stVerInfluZone.dArrLength[i];
                        }
                    }
                }
            }

            // Standing pipe lengths are added only below height 3, only when the brace set has
            // them, and only for the brace's own zone. A previous or next zone match ignores them.
            if (heightIdx < 3 && listTotBrace[idx].dArrStandingPipeLength != null)
            {
                double[] dArrStandPipeLength = new double[12];
                for (int i = 0; i < dArrStandPipeLength.Length; i++)
                {
                    dArrStandPipeLength[i] = listTotBrace[idx].dArrStandingPipeLength[i];
                }

                // For a valve brace, an empty slot at the index ConvertCaliberToIdx gives for the
                // row's caliber is filled with Global.dStandingPipeLength. The change goes into
                // the local copy, so the brace set's own array stays unchanged.
                if (listTotBrace[idx].bValveBrace)
                {
                    int pipeIdx = ConvertCaliberToIdx(nCaliber);
                    if (dArrStandPipeLength[pipeIdx] == 0)
                    {
                        dArrStandPipeLength[pipeIdx] = Global.dStandingPipeLength;
                    }
                }

                if (nMatchedZone == 0)
                {
                    for (int i = 0; i < arrTempPipeLength.Length; i++)
                    {
                        arrTempPipeLength[i] = arrTempPipeLength[i] + dArrStandPipeLength[i];
                    }
                }
            }

            // Each positive length is divided by 1000 and rounded to two decimals, so 2500 becomes
            // 2.5, or becomes 8 in fixed-length mode. Its weight is that length times the added
            // weight for key fire pipe type, "_" and index, so 2.5 times 4.2 gives 10.5. Zero or
            // negative slots, and slots with no weight entry, leave the record's existing array
            // values untouched and add nothing to the totals.
            double dTempTotalWeight = 0;
            double dTempTotalLength = 0;
            if (arrTempPipeLength != null)
            {
                for (int i = 0; i < 12; i++)
                {
                    double dTemp = 0;
                    dTemp = arrTempPipeLength[i];
                    if (dTemp > 0)
                    {
                        dTemp = Math.Round(dTemp / 1000, 2);
                        if (heightIdx == 3)
                        {
                            dTemp = 8;
                        }

                        quakeCal.dArrPipeLength[i] = dTemp;
                        dTempTotalLength += dTemp;
                        string strKey2 = quakeCal.strFirePipeType + "_" + i;
                        if (this._dicAddedWeight.ContainsKey(strKey2))
                        {
                            double dTemp2 = Math.Round(dTemp * this._dicAddedWeight[strKey2], 2);
                            quakeCal.dArrPipeWeight[i] = dTemp2;
                            dTempTotalWeight += dTemp2;
                        }
                    }
                }
            }
            // Totals use two decimals. Operating weight is total weight times 1.15, and quake load
            // is that times Cp: weight 20 gives "20.00", "23.00" and, with Cp 0.4, "9.20".
            quakeCal.strTotalLength = string.Format("{0:0.00}", dTempTotalLength);
            quakeCal.strTotalWeight = string.Format("{0:0.00}", dTempTotalWeight);
            quakeCal.strOperatingWeight = string.Format("{0:0.00}", dTempTotalWeight * 1.15);
            quakeCal.strHorQuakeLoad = string.Format("{0:0.00}", dTempTotalWeight * 1.15 * dCp);

            bool bTemp = true;

            // Each capacity is judged against the quake load parsed back from its text. A greater
            // value, or an equal positive value, is "사용 가능"; anything else is "사용 불가" and fails
            // the row. For example, rated 12 against 9.2 gives "12 > 9.2", while 0 against 0 gives
            // "0 < 0". A missing rated, allowable, combined or maximum value also fails, without a
            // comparison text.
            if (quakeCal.strHorQuakeLoad != "")
            {
                double dHorQuake = Convert.ToDouble(quakeCal.strHorQuakeLoad);
                double dTemp = 0;
                if (quakeCal.strRatedLoad != null && quakeCal.strRatedLoad != "")
                {
                    dTemp = Convert.ToDouble(quakeCal.strRatedLoad);
                    if (dTemp > dHorQuake)
                    {
                        quakeCal.strRatedLoadJudg = dTemp.ToString() + " > " + dHorQuake.ToString();
                        quakeCal.strUseRatedLoadJudg = "사용 가능";
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        quakeCal.strRatedLoadJudg = dTemp.ToString() + " = " + dHorQuake.ToString();
                        quakeCal.strUseRatedLoadJudg = "사용 가능";
                    }
                    else
                    {
                        quakeCal.strRatedLoadJudg = dTemp.ToString() + " < " + dHorQuake.ToString();
                        quakeCal.strUseRatedLoadJudg = "사용 불가";
                        bTemp = false;
                    }
                }
                else
                {
                    quakeCal.strUseRatedLoadJudg = "사용 불가";
                    bTemp = false;
                }
                // 종방향일 때는 허용압축하중을 따지지 않음.
                if (quakeCal.strAllowLoad == "해당 없음")
                {
                    quakeCal.strUseAllowLoadJudg = "해당 없음";
                }
                else if (quakeCal.strAllowLoad != null && quakeCal.strAllowLoad != "")
                {
                    dTemp = Convert.ToDouble(quakeCal.strAllowLoad);
                    if (dTemp > dHorQuake)
                    {
                        quakeCal.strAllowLoadJudg = dTemp.ToString() + " > " + dHorQuake.ToString();
                        quakeCal.strUseAllowLoadJudg = "사용 가능";
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        quakeCal.strAllowLoadJudg = dTemp.ToString() + " = " + dHorQuake.ToString();
                        quakeCal.strUseAllowLoadJudg = "사용 가능";
                    }
                    else
                    {
                        quakeCal.strAllowLoadJudg = dTemp.ToString() + " < " + dHorQuake.ToString();
                        quakeCal.strUseAllowLoadJudg = "사용 불가";
                        bTemp = false;
                    }
                }
                else
                {
                    quakeCal.strUseAllowLoadJudg = "사용 불가";
                    bTemp = false;
                }
                // 콘크리트 + copy 인 경우 계산 불가
                if (quakeCal.strCombinLoad == "입력확인")
                {
                    // "입력확인" fails the row but sets no combined judgment texts, so the record
                    // keeps the ones from an earlier run.
                    bTemp = false;
                }
                else if (quakeCal.strCombinLoad != null && quakeCal.strCombinLoad != "")
                {
                    dTemp = Convert.ToDouble(quakeCal.strCombinLoad);
                    if (dTemp > dHorQuake)
                    {
                        quakeCal.strCombinLoadJudg = dTemp.ToString() + " > " + dHorQuake.ToString();
                        quakeCal.strUseCombinLoadJudg = "사용 가능";
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        quakeCal.strCombinLoadJudg = dTemp.ToString() + " = " + dHorQuake.ToString();
                        quakeCal.strUseCombinLoadJudg = "사용 가능";
                    }
                    else
                    {
                        quakeCal.strCombinLoadJudg = dTemp.ToString() + " < " + dHorQuake.ToString();
                        quakeCal.strUseCombinLoadJudg = "사용 불가";
                        bTemp = false;
                    }
                }
                else
                {
                    quakeCal.strUseCombinLoadJudg = "사용 불가";
                    bTemp = false;
                }
                // 횡방향 종류일 경우, 최대 허용 하중을 따짐
                if (influType == e_BRACE_TYPE.HorizontalBrace)
                {
                    if (quakeCal.strMaxAllowLoad != null && quakeCal.strMaxAllowLoad != "")
                    {
                        dTemp = Convert.ToDouble(quakeCal.strMaxAllowLoad);
                        if (dTemp > dHorQuake)
                        {
                            quakeCal.strMaxAllowLoadJudg = dTemp.ToString() + " > " + dHorQuake.ToString();
                            quakeCal.strUseMaxAllowLoadJudg = "사용 가능";
                        }
                        else if (dTemp > 0 && dTemp == dHorQuake)
                        {
                            quakeCal.strMaxAllowLoadJudg = dTemp.ToString() + " = " + dHorQuake.ToString();
                            quakeCal.strUseMaxAllowLoadJudg = "사용 가능";
                        }
                        else
                        {
                            quakeCal.strMaxAllowLoadJudg = dTemp.ToString() + " < " + dHorQuake.ToString();
                            quakeCal.strUseMaxAllowLoadJudg = "사용 불가";
                            bTemp = false;
                        }
                    }
                    else
                    {
                        quakeCal.strUseMaxAllowLoadJudg = "사용 불가";
                        bTemp = false;
                    }
                }
            }
            else
            {
                bTemp = false;
            }

            // The row background depends on whether the anchor structure is H-Beam. The loop bound
            // comes from the first row's subitem count and is applied to this row's subitems.
            if (quakeCal.strAnchorInstStruct == "H-Beam")
            {
                for (int i = 0; i < listView.Items[0].SubItems.Count; i++)
                {
                    listView.Items[nIdx].SubItems[i].BackColor = Color.FromArgb(59, 68, 83);
                }
            }
            else
            {
                for (int i = 0; i < listView.Items[0].SubItems.Count; i++)
                {
                    listView.Items[nIdx].SubItems[i].BackColor = Color.FromArgb(74, 86, 105);
                }
            }

            // UseItemStyleForSubItems is turned off so the per-subitem colors show. Both branches
            // set column 4 to "O" or "X" and column 6 to the quake load text.
            if (bTemp == true)
            {
                quakeCal.strTotUseJudg = "사용 가능";
                listView.Items[nIdx].SubItems[4].Text = "O";
                listView.Items[nIdx].UseItemStyleForSubItems = false;
                listView.Items[nIdx].SubItems[4].ForeColor = Color.LawnGreen;
                listView.Items[nIdx].SubItems[6].Text = quakeCal.strHorQuakeLoad;
            }
            else
            {
                quakeCal.strTotUseJudg = "사용 불가";
                listView.Items[nIdx].SubItems[4].Text = "X";
                listView.Items[nIdx].UseItemStyleForSubItems = false;
                listView.Items[nIdx].SubItems[4].ForeColor = Color.OrangeRed;
                listView.Items[nIdx].SubItems[6].Text = quakeCal.strHorQuakeLoad;
            }

            // The record is stored back under the same key, so the computed fields reach the
            // dictionary even when the result is false.
            dicQuakeCal[strApplyKey] = quakeCal;

            return bTemp;
        }

        /// <summary>
        /// Recomputes the checks from the values shown in the detail controls rather than from a
        /// stored record, filling the result text boxes and judgment labels. Each group of required
        /// inputs is checked before its lookup, and a missing one shows a message and returns
        /// false, leaving results from earlier steps on screen. Once inputs and weight pass, it
        /// returns true whatever the individual judgments are, which appear only in the labels.
        /// </summary>
        private bool CalculateControlData()
        {
            double dCp = Global.dArrCp[Global.nCpIdx, 1];

            string strTemp = "";
            if (this.cmb_braceType.Text == "" ||
                this.cmb_braceCaliber.Text == "" ||
                this.cmb_instAngle.SelectedIndex < 0)
            {
                MessageBox.Show("계산에 필요한 필수 입력값이 없습니다.", Constants.strProgramName);
                return false;
            }

            // The authorized number comes from the brace type, caliber and angle combos, the same
            // inputs CalculateData takes from the record.
            this.txt_authNumber.Text =
                            GetAuthNumber(this.cmb_braceType.Text,
                                          this.cmb_braceCaliber.Text,
                                          this.cmb_instAngle.SelectedIndex,
                                          out strTemp);

            ///////////////////////////////////////////////////////////////////////////////////////////

            string strAllowLoad = "";

            if (this.cmb_supportFixtureType.Text == "" ||
                this.cmb_supportFixtureLength.Text == "")
            {
                MessageBox.Show("계산에 필요한 필수 입력값이 없습니다.", Constants.strProgramName);
                return false;
            }
            // The allowable load from GetSlenderRatio goes straight into txt_allowLoad, which the
            // allowable judgment below reads, including its "해당 없음" case.
            this.txt_slenderRatio.Text =
                            GetSlenderRatio(this.cmb_supportFixtureType.Text,
                                            this.cmb_supportFixtureLength.Text, this.cmb_instAngle.SelectedIndex, out strAllowLoad);

            this.txt_allowLoad.Text = strAllowLoad;


            ///////////////////////////////////////////////////////////////////////////////////////////

            if (this.cmb_anchorInstStruct.Text == "" ||
                this.cmb_anchorType.Text == "" ||
                this.cmb_anchorStandard.Text == "" ||
                this.cmb_anchorInstType.Text == "")
            {
                MessageBox.Show("계산에 필요한 필수 입력값이 없습니다.", Constants.strProgramName);
                return false;
            }

            // The combined load is shown as returned, so "입력확인" or an empty text reaches the
            // combined judgment below unchanged.
            this.txt_combinLoad.Text = GetAnchorCombinLoad(this.cmb_braceType.Text,
                                                           this.cmb_anchorInstStruct.Text,
                                                           this.cmb_anchorType.Text,
                                                           this.cmb_anchorStandard.Text,
                                                           this.cmb_anchorInstType.Text,
                                                           this.cmb_instAngle.SelectedIndex);

            ///////////////////////////////////////////////////////////////////////////////////////////

            string strInfluZoneNumber = this.txt_influZoneNo.Text;

            // A zone number containing "종" skips the fire pipe inputs and the maximum load lookup,
            // and later sets the maximum load judgment to "해당 없음".
            if(strInfluZoneNumber.IndexOf("종") < 0)
            {
                if (this.cmb_firePipeType.Text == "" ||
                    this.cmb_firePipeCaliber.Text == "" ||
                    this.cmb_horBraceDist.Text == "")
                {
                    MessageBox.Show("계산에 필요한 필수 입력값이 없습니다.", Constants.strProgramName);
                    return false;
                }

                this.txt_maxAllowLoad.Text = GetMaxHorAllowLoad(this.cmb_firePipeType.Text, this.cmb_firePipeCaliber.Text, this.cmb_horBraceDist.Text);
                  
            }


            ///////////////////////////////////////////////////////////////////////////////////////////


            double dTotalWeight = 0;
            // The weight table must have at least twelve rows with a number in column 2. Rows of
            // 10.5, 0 and 4.2 with zero elsewhere total 14.7, and an empty or non-numeric text
            // throws FormatException.
            for (int i = 0; i < 12; i++)
            {
                dTotalWeight += Convert.ToDouble(this.listView_weightByLength.Items[i].SubItems[2].Text);
            }

            // Same formulas as CalculateData: 14.7 gives "14.70", "16.91" and, with Cp 0.4,
            // "6.76".
            this.txt_totalWeight.Text = string.Format("{0:0.00}", dTotalWeight);
            this.txt_operatingWeight.Text = string.Format("{0:0.00}", dTotalWeight * 1.15);
            this.txt_horQuakeLoad.Text = string.Format("{0:0.00}", dTotalWeight * 1.15 * dCp);

            ///////////////////////////////////////////////////////////////////////////////////////////

            if (dTotalWeight == 0)
            {
                // The totals are already displayed when a zero weight stops the method, so the
                // boxes show 0.00 while the judgment labels keep their earlier texts.
                MessageBox.Show("충수된 무게 값이 없습니다!", Constants.strProgramName);
                return false;
            }

            // The same greater-or-equal-positive rule as in CalculateData decides each label, with
            // LawnGreen for usable and OrangeRed for unusable.
            if (this.txt_horQuakeLoad.Text != "")
            {
                double dHorQuake = Convert.ToDouble(this.txt_horQuakeLoad.Text);
                double dTemp = 0;
                // txt_ratedLoad is read as it stands, and this method does not set it.
                if (this.txt_ratedLoad.Text != "")
                {
                    dTemp = Convert.ToDouble(this.txt_ratedLoad.Text);
                    if (dTemp > dHorQuake)
                    {
                        this.txt_ratedLoadJudg.Text = dTemp.ToString() + " > " + dHorQuake.ToString();
                        this.lbl_ratedLoadJudg.Text = "사용 가능";
                        this.lbl_ratedLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        this.txt_ratedLoadJudg.Text = dTemp.ToString() + " = " + dHorQuake.ToString();
                        this.lbl_ratedLoadJudg.Text = "사용 가능";
                        this.lbl_ratedLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else
                    {
                        this.txt_ratedLoadJudg.Text = dTemp.ToString() + " < " + dHorQuake.ToString();
                        this.lbl_ratedLoadJudg.Text = "사용 불가";
                        this.lbl_ratedLoadJudg.ForeColor = Color.OrangeRed;
                    }
                }
                else
                {
                    this.lbl_ratedLoadJudg.Text = "사용 불가";
                    this.lbl_ratedLoadJudg.ForeColor = Color.OrangeRed;
                }
                // 종방향일 때는 허용압축하중을 따지지 않음.
                if (this.txt_allowLoad.Text == "해당 없음")
                {
                    this.txt_allowLoadJudg.Text = "해당 없음";
                    this.lbl_allowLoadJudg.Text = "해당 없음";
                    this.lbl_allowLoadJudg.ForeColor = Color.FromArgb(127,163,170);
                }
                else if (this.txt_allowLoad.Text != "")
                {
                    dTemp = Convert.ToDouble(this.txt_allowLoad.Text);
                    if (dTemp > dHorQuake)
                    {
                        this.txt_allowLoadJudg.Text = dTemp.ToString() + " > " + dHorQuake.ToString();
                        this.lbl_allowLoadJudg.Text = "사용 가능";
                        this.lbl_allowLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        this.txt_allowLoadJudg.Text = dTemp.ToString() + " = " + dHorQuake.ToString();
                        this.lbl_allowLoadJudg.Text = "사용 가능";
                        this.lbl_allowLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else
                    {
                        this.txt_allowLoadJudg.Text = dTemp.ToString() + " < " + dHorQuake.ToString();
                        this.lbl_allowLoadJudg.Text = "사용 불가";
                        this.lbl_allowLoadJudg.ForeColor = Color.OrangeRed;
                    }
                }
                else
                {
                    this.lbl_allowLoadJudg.Text = "사용 불가";
                    this.lbl_allowLoadJudg.ForeColor = Color.OrangeRed;
                }
                // 콘크리트 + copy 인 경우 계산 불가
                if (this.txt_combinLoad.Text == "입력확인")
                {
                    this.txt_combinLoadJudg.Text = this.txt_combinLoad.Text;
                    this.lbl_combinLoadJudg.Text = "사용 불가";
                    this.lbl_combinLoadJudg.ForeColor = Color.OrangeRed;
                }
                else if (this.txt_combinLoad.Text == "")
                {
                    // An empty combined load still writes a comparison with nothing before the
                    // "<", such as " < 9.2".
                    this.txt_combinLoadJudg.Text = this.txt_combinLoad.Text + " < " + dHorQuake.ToString();
                    this.lbl_combinLoadJudg.Text = "사용 불가";
                    this.lbl_combinLoadJudg.ForeColor = Color.OrangeRed;
                }
                else if (this.txt_combinLoad.Text != "")
                {
                    dTemp = Convert.ToDouble(this.txt_combinLoad.Text);
                    if (dTemp > dHorQuake)
                    {
                        this.txt_combinLoadJudg.Text = dTemp.ToString() + " > " + dHorQuake.ToString();
                        this.lbl_combinLoadJudg.Text = "사용 가능";
                        this.lbl_combinLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        this.txt_combinLoadJudg.Text = dTemp.ToString() + " = " + dHorQuake.ToString();
                        this.lbl_combinLoadJudg.Text = "사용 가능";
                        this.lbl_combinLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else
                    {
                        this.txt_combinLoadJudg.Text = dTemp.ToString() + " < " + dHorQuake.ToString();
                        this.lbl_combinLoadJudg.Text = "사용 불가";
                        this.lbl_combinLoadJudg.ForeColor = Color.OrangeRed;
                    }
                }
                else
                {
                    this.lbl_combinLoadJudg.Text = "사용 불가";
                    this.lbl_combinLoadJudg.ForeColor = Color.OrangeRed;
                }
                // 횡방향 종류일 경우, 최대 허용 하중을 따짐
                
                    if(strInfluZoneNumber.IndexOf("종") > -1)
                {
                    // Only the texts are set here, so the maximum load label keeps its previous
                    // color.
                    this.txt_maxAllowLoadJudg.Text = "해당 없음";
                    this.lbl_maxAllowLoadJudg.Text = "해당 없음";
                }
                else if (this.txt_maxAllowLoad.Text != "")
                {
                    dTemp = Convert.ToDouble(this.txt_maxAllowLoad.Text);
                    if (dTemp > dHorQuake)
                    {
                        this.txt_maxAllowLoadJudg.Text = dTemp.ToString() + " > " + dHorQuake.ToString();
                        this.lbl_maxAllowLoadJudg.Text = "사용 가능";
                        this.lbl_maxAllowLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else if (dTemp > 0 && dTemp == dHorQuake)
                    {
                        this.txt_maxAllowLoadJudg.Text = dTemp.ToString() + " = " + dHorQuake.ToString();
                        this.lbl_maxAllowLoadJudg.Text = "사용 가능";
                        this.lbl_maxAllowLoadJudg.ForeColor = Color.LawnGreen;
                    }
                    else
                    {
                        this.txt_maxAllowLoadJudg.Text = dTemp.ToString() + " < " + dHorQuake.ToString();
                        this.lbl_maxAllowLoadJudg.Text = "사용 불가";
                        this.lbl_maxAllowLoadJudg.ForeColor = Color.OrangeRed;
                    }
                }
                else
                {
                    this.lbl_maxAllowLoadJudg.Text = "사용 불가";
                    this.lbl_maxAllowLoadJudg.ForeColor = Color.OrangeRed;
                }
            }
            return true;
        }
    }
}
