/*
 * Event handlers for the brace information form that link its list views to the drawing and build
 * the summary report. Selecting a row in the horizontal or vertical brace list marks and zooms to
 * that brace in the drawing, then loads the row into the editing controls through SetData.
 * Recalculation writes edited values back through ApplyData and recounts the rows marked unusable.
 * The total-list button gathers quake calculation results and hands them to TotalListForm. It
 * takes either only the checked zones of the current location or every checked location, loading
 * saved data when none is in memory. The _bCalcul flag, mirrored to the parent's Calculate
 * property, is raised while results are gathered and lowered on every return path; while it is
 * raised the selection handlers skip drawing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Elletro
{
    public partial class BraceInfoForm : Form
    {
        /// <summary>
        /// Recomputes the maximum allowed horizontal load shown in txt_maxAllowLoad whenever the
        /// caliber changes, passing the current pipe type, caliber and horizontal brace distance
        /// texts as they stand in their combo boxes.
        /// </summary>
        private void cmb_firePipeCaliber_SelectedIndexChanged(object sender, EventArgs e)
        {
            txt_maxAllowLoad.Text = GetMaxHorAllowLoad(cmb_firePipeType.Text, cmb_firePipeCaliber.Text, cmb_horBraceDist.Text);
        }

        /// <summary>
        /// Acts only when exactly one row is selected, so a multi-row selection leaves the drawing
        /// and the editing controls unchanged.
        /// </summary>
        private void listView_horBrace_SelectedIndexChanged(object sender, EventArgs e)
        {
            var listView = sender as ListView;

            if (listView.SelectedItems.Count == 1)
            {
                // nRowNo is the row's position in the list view and is what SetData receives,
                // while column 5 holds the index of the brace in the current location's brace set
                // list; the two can differ after the list is re-sorted.
                int nRowNo = listView.SelectedItems[0].Index;
                int nSetInfoNo = Convert.ToInt32(listView.SelectedItems[0].SubItems[5].Text);
                // The brace set list for the location currently shown; nSetInfoNo indexes into it
                // to find the brace position.
                List<st_BRACE_SET_INFO> listBraceSet = _dicTotBrace[_strLocation];

                // Drawing is skipped while the total list is being built, that is while _bCalcul
                // is raised.
                if (!_bCalcul)
                {
                    MyCommands mc = new MyCommands();
                    // Clears any marker left by an earlier selection so only one circle is shown
                    // at a time.
                    mc.DeleteEntitiesOnLayer(Constants.strLayerAttention);

                    // Records the user's layer only the first time, before switching to the
                    // attention layer, so later selections do not overwrite it with the attention
                    // layer itself.
                    if (_strCurLayer == "")
                    {
                        _strCurLayer = mc.GetCurrentLayer();
                    }

                    mc.SetCurrentLayer(Constants.strLayerAttention, true, 50);

                    // Marks the brace with a circle whose radius scales with
                    // Global.dBraceScaleRate; at a rate of 1.0 the radius is 1000 and the zoom
                    // size in the next step is 10000.
                    mc.DrawCircle(listBraceSet[nSetInfoNo].pt3dBrace, 1000.0d * Global.dBraceScaleRate);

                    mc.Zoom(listBraceSet[nSetInfoNo].pt3dBrace, 10000.0d * Global.dBraceScaleRate);
                }

                // Loads the row into the editing controls after the drawing work, and also when
                // drawing was skipped.
                SetData(e_BRACE_TYPE.HorizontalBrace, nRowNo);
            }
        }

        /// <summary>
        /// Mirrors the horizontal handler for the vertical list: same single-selection rule, same
        /// column 5 index into the location's brace set, and SetData with the vertical brace type.
        /// </summary>
        private void listView_verBrace_SelectedIndexChanged(object sender, EventArgs e)
        {
            var listView = sender as ListView;

            if (listView.SelectedItems.Count == 1)
            {
                int nRowNo = listView.SelectedItems[0].Index;
                // Column 5 is the brace set index, as in the horizontal list; both lists index the
                // same _dicTotBrace list for the location.
                int nSetInfoNo = Convert.ToInt32(listView.SelectedItems[0].SubItems[5].Text);
                List<st_BRACE_SET_INFO> listBraceSet = _dicTotBrace[_strLocation];

                if (!_bCalcul)
                {
                    MyCommands mc = new MyCommands();
                    mc.DeleteEntitiesOnLayer(Constants.strLayerAttention);

                    if (_strCurLayer == "")
                    {
                        _strCurLayer = mc.GetCurrentLayer();
                    }

                    mc.SetCurrentLayer(Constants.strLayerAttention, true, 50);

                    mc.DrawCircle(listBraceSet[nSetInfoNo].pt3dBrace, 1000.0d * Global.dBraceScaleRate);

                    mc.Zoom(listBraceSet[nSetInfoNo].pt3dBrace, 10000.0d * Global.dBraceScaleRate);
                }

                SetData(e_BRACE_TYPE.VerticalBrace, nRowNo);
            }
        }

        /// <summary>
        /// Writes the edited values back to the selected brace row and refreshes the count of
        /// unusable rows for the list it changed.
        /// </summary>
        private void btn_reCalculate_Click(object sender, EventArgs e)
        {
            // Requires a selection in at least one list; the message asks the user to select a
            // brace.
            if (listView_horBrace.SelectedItems.Count == 0 && listView_verBrace.SelectedItems.Count == 0)
            {
                MessageBox.Show("버팀대를 선택 하세요!", Constants.strProgramName);
                return;
            }

            // CalculateControlData returning false stops the update before any row is changed.
            if (!CalculateControlData())
            {
                return;
            }

            string strZoneNumber = txt_influZoneNo.Text;
            int nUseNoCnt = 0;

            // The influence zone number decides which list is updated: a number containing 종 goes
            // to the vertical list, anything else to the horizontal list. The first selected row
            // of the chosen list is used, so that list needs a selection.
            if (strZoneNumber.IndexOf("종") > -1)
            {
                ApplyData(e_BRACE_TYPE.VerticalBrace, listView_verBrace.SelectedItems[0].Index, true);

                // Counts rows whose column 4 reads X; for example three such rows out of ten give
                // the label text 사용 불가: 3, meaning three unusable.
                for (int i = 0; i < listView_verBrace.Items.Count; i++)
                {
                    if (listView_verBrace.Items[i].SubItems[4].Text == "X")
                    {
                        nUseNoCnt++;
                    }
                }

                lbl_verCantUseCnt.Text = "사용 불가: " + nUseNoCnt.ToString();
            }
            else
            {
                // Horizontal case: same update and recount against the horizontal list and its own
                // label.
                ApplyData(e_BRACE_TYPE.HorizontalBrace, listView_horBrace.SelectedItems[0].Index, true);

                for (int i = 0; i < listView_horBrace.Items.Count; i++)
                {
                    if (listView_horBrace.Items[i].SubItems[4].Text == "X")
                    {
                        nUseNoCnt++;
                    }
                }

                lbl_horCantUseCnt.Text = "사용 불가: " + nUseNoCnt.ToString();
            }
        }

        /// <summary>
        /// Removes the selection marker and saves the checked list items before the form goes away,
        /// then refreshes the drawing so the removed marker disappears from view.
        /// </summary>
        private void BraceInfoForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            MyCommands mc = new MyCommands();
            mc.DeleteEntitiesOnLayer(Constants.strLayerAttention);

            SaveCheckedListViewItems();
            
            mc.UpdateScreen();
        }

        private void btn_save_Click(object sender, EventArgs e)
        {
            // Saving is handed entirely to SaveCalculateData.
            SaveCalculateData();
        }

        private void btn_close_Click(object sender, EventArgs e)
        {
            Close();
        }

        // 계산데이터를 지우기 위함
        private void btn_delData_Click(object sender, EventArgs e)
        {
            // Any exception raised while building the path, showing the dialogs or deleting the
            // file is caught and dropped with no message.
            try
            {
                // The saved calculation file sits under project folder, current file name, data
                // folder, project name and location, so each location has its own file; only the
                // file for _strLocation is deleted.
                string strSavePath = Constants.strProjectFolderPath + 
                                     Global.strCurFileName + "\\" +
                                     Constants.strDataFolderName + "\\" + 
                                     Global.strProjectName + "\\" + _strLocation + @"\" + 
                                     Constants.strCalculateDataFileName;
                
                if (File.Exists(strSavePath))
                {
                    // Deletion happens only when the user answers Yes to the prompt showing the
                    // full path.
                    if (MessageBox.Show(strSavePath +
                                        "\n파일을 삭제 하시겠습니까?", 
                                        Constants.strProgramName,
                                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        File.Delete(strSavePath);

                        MessageBox.Show(strSavePath + 
                                        "\n파일이 삭제 되었습니다.", 
                                        Constants.strProgramName);

                        // The form still shows the deleted data, so after telling the user it
                        // closes itself; the brace information window must be reopened to reset
                        // the view, as the message explains.
                        MessageBox.Show("현재 열린창의 정보는 삭제한 데이터입니다. " +
                                        "정보를 리셋하기 위해서는 버팀대 정보창을 다시 껐다 켜야 " + 
                                        "하므로 창을 닫습니다. 버팀대 정보창을 다시 열어 주세요!",
                                        Constants.strProgramName);

                        Close();
                    }
                }
                else
                {
                    // No file at the path: the user is told nothing is saved and the form stays
                    // open.
                    MessageBox.Show("저장된 파일이 없습니다.", Constants.strProgramName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the summary list of quake calculation results and opens it in a TotalListForm.
        /// When any brace row is checked, the user picks Yes for only the checked zones of the
        /// current location, No for whole locations checked in listView_location, or Cancel to
        /// stop. With no brace rows checked, judgment stays None and the location path is taken.
        /// </summary>
        private void btn_totList_Click(object sender, EventArgs e)
        {
            // Raised for the whole gathering so the selection handlers skip drawing; every return
            // below lowers both flags again. bUse turns false when any gathered entry has a
            // judgment of 사용 불가, which warns but does not stop the report.
            _bCalcul = true;
            _parent.Calculate = true;
            bool bUse = true;
            List<string> listArea = new List<string>();
            List<string> selZoneNoH = new List<string>();
            List<string> selZoneNoV = new List<string>();
            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicHorBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
            Dictionary<string, st_BRACE_QUAKE_CAL_INFO> dicVerBraceQuakeCal = new Dictionary<string, st_BRACE_QUAKE_CAL_INFO>();
            DialogResult judgment = DialogResult.None;

            if ((listView_horBrace.CheckedItems.Count + listView_verBrace.CheckedItems.Count) > 0)
            {
                judgment = MessageBox.Show("선택된 영향구역번호의 정보만 출력 하시겠습니까?", Constants.strProgramName, MessageBoxButtons.YesNoCancel);
            }

            if (judgment == DialogResult.Yes)
            {
                // The Yes path uses Global.strLocation as the location key for both dictionaries
                // and lists only that location in listArea.
                string strLocationKey = Global.strLocation;
                listArea.Add(strLocationKey);
                int nZoneNo = 0;
                List<st_BRACE_QUAKE_CAL_INFO> lItem = new List<st_BRACE_QUAKE_CAL_INFO>();

                foreach (ListViewItem lvi in listView_horBrace.CheckedItems)
                {
                    // Column 1 holds the zone number; entries are looked up by the key
                    // location_zone, for example A_횡-ZONE-003 for a location named A.
                    string strZoneNo = lvi.SubItems[1].Text;
                    if (_dicTotHorBraceQuakeCal.ContainsKey(strLocationKey) == true)
                    {
                        var aryQuakeCal = _dicTotHorBraceQuakeCal[strLocationKey];
                        string key_ = strLocationKey + "_" + strZoneNo;
                        var quakeCalInfo = aryQuakeCal[key_];

                        // An entry is taken only when its stored zone number matches the row text
                        // exactly.
                        if (strZoneNo == quakeCalInfo.strInfluZoneNumber)
                        {
                            // Keeps lItem ordered by the third dash-separated part of the zone
                            // number. The entry goes before the first one with a larger number, or
                            // at the end: with 3 and 9 present, zone 5 goes in at index 1, giving
                            // 3, 5, 9. Equal numbers keep their check order.
                            int aa = Convert.ToInt32(strZoneNo.Split('-')[2]);
                            bool isSetted = false;

                            for (int j = 0; j < lItem.Count; j++)
                            {
                                int bb = Convert.ToInt32(lItem[j].strInfluZoneNumber.Split('-')[2]);

                                if (aa < bb)
                                {
                                    lItem.Insert(j, quakeCalInfo);
                                    isSetted = true;
                                    break;
                                }
                            }

                            if (!isSetted)
                            {
                                lItem.Add(quakeCalInfo);
                            }
                        }
                    }
                }

                // Renumbers the chosen horizontal zones from 001 in sorted order, so checked zones
                // 004, 007 and 012 become 횡-ZONE-001, 002 and 003 in the report, while selZoneNoH
                // keeps their original numbers for redrawing.
                for (int j = 0; j < lItem.Count; j++)
                {
                    var info = lItem[j];
                    selZoneNoH.Add(info.strInfluZoneNumber);

                    info.strInfluZoneNumber = "횡" + "-" + "ZONE" + "-" + string.Format("{0:000}", ++nZoneNo);
                    string keyValue = info.strLocation + @"_" + info.strInfluZoneNumber;
                    // Keys are the location plus the new number, distinct within this loop because
                    // nZoneNo increases for each entry.
                    dicHorBraceQuakeCal.Add(keyValue, info);

                    // Any one of the four judgments reading 사용 불가 marks the whole report as
                    // containing unusable items.
                    if (info.strUseAllowLoadJudg == "사용 불가" ||
                        info.strUseCombinLoadJudg == "사용 불가" ||
                        info.strUseMaxAllowLoadJudg == "사용 불가" ||
                        info.strUseRatedLoadJudg == "사용 불가")
                    {
                        bUse = false;
                    }
                }

                // Counter and buffer are reset so vertical zones are numbered from 001
                // independently of the horizontal ones.
                nZoneNo = 0;
                lItem.Clear();

                // Vertical list: same ordered selection as above, using _dicTotVerBraceQuakeCal,
                // with the 종 prefix applied when renumbering.
                foreach (ListViewItem lvi in listView_verBrace.CheckedItems)
                {
                    string strZoneNo = lvi.SubItems[1].Text;
                    if (_dicTotVerBraceQuakeCal.ContainsKey(strLocationKey) == true)
                    {
                        var aryQuakeCal = _dicTotVerBraceQuakeCal[strLocationKey];
                        string key_ = strLocationKey + "_" + strZoneNo;
                        var quakeCalInfo = aryQuakeCal[key_];

                        if (strZoneNo == quakeCalInfo.strInfluZoneNumber)
                        {
                            int aa = Convert.ToInt32(strZoneNo.Split('-')[2]);
                            bool isSetted = false;

                            for (int j = 0; j < lItem.Count; j++)
                            {
                                int bb = Convert.ToInt32(lItem[j].strInfluZoneNumber.Split('-')[2]);

                                if (aa < bb)
                                {
                                    lItem.Insert(j, quakeCalInfo);
                                    isSetted = true;
                                    break;
                                }
                            }

                            if (!isSetted)
                            {
                                lItem.Add(quakeCalInfo);
                            }
                        }
                    }
                }

                for (int j = 0; j < lItem.Count; j++)
                {
                    var info = lItem[j];
                    selZoneNoV.Add(info.strInfluZoneNumber);

                    info.strInfluZoneNumber = "종" + "-" + "ZONE" + "-" + string.Format("{0:000}", ++nZoneNo);
                    string keyValue = info.strLocation + @"_" + info.strInfluZoneNumber;
                    dicVerBraceQuakeCal.Add(keyValue, info);

                    if (info.strUseAllowLoadJudg == "사용 불가" ||
                        info.strUseCombinLoadJudg == "사용 불가" ||
                        info.strUseMaxAllowLoadJudg == "사용 불가" ||
                        info.strUseRatedLoadJudg == "사용 불가")
                    {
                        bUse = false;
                    }
                }

                // Optionally redraws only the selected zones, passing their original numbers
                // collected before renumbering.
                if (MessageBox.Show("영향구역을 다시 그리겠습니까?", Constants.strProgramName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    _parent.SelDrawBrace(selZoneNoH, selZoneNoV);
                }
            }
            else if (judgment == DialogResult.Cancel)
            {
                // Cancel leaves without opening a report and lowers both flags.
                _bCalcul = false;
                _parent.Calculate = false;
                return;
            }

            // No, or no checked brace rows, gathers every entry of each location checked in
            // listView_location, keeping zone numbers as stored.
            if (judgment == DialogResult.None || judgment == DialogResult.No)
            {
                for (int i = 0; i < listView_location.Items.Count; i++)
                {
                    if (listView_location.Items[i].Checked == true)
                    {
                        string strLocationKey = listView_location.Items[i].Text;
                        listArea.Add(strLocationKey);

                        // isLoadData turns true as soon as either dictionary yields an entry for
                        // the location. If neither has one, the location row is selected and both
                        // dictionaries are checked again before falling back to loading the saved
                        // file.
                        bool isLoadData = false;
                        if (_dicTotHorBraceQuakeCal.ContainsKey(strLocationKey) == true)
                        {
                            var aryQuakeCal = _dicTotHorBraceQuakeCal[strLocationKey];

                            foreach (var quakeCalInfo in aryQuakeCal.Values)
                            {
                                string keyValue = quakeCalInfo.strLocation + @"_" + quakeCalInfo.strInfluZoneNumber;

                                dicHorBraceQuakeCal.Add(keyValue, quakeCalInfo);

                                if (quakeCalInfo.strUseAllowLoadJudg == "사용 불가" ||
                                    quakeCalInfo.strUseCombinLoadJudg == "사용 불가" ||
                                    quakeCalInfo.strUseMaxAllowLoadJudg == "사용 불가" ||
                                    quakeCalInfo.strUseRatedLoadJudg == "사용 불가")
                                {
                                    bUse = false;
                                }

                                isLoadData = true;
                            }
                        }

                        if (_dicTotVerBraceQuakeCal.ContainsKey(strLocationKey) == true)
                        {
                            var aryQuakeCal = _dicTotVerBraceQuakeCal[strLocationKey];

                            foreach (var quakeCalInfo in aryQuakeCal.Values)
                            {
                                string keyValue = quakeCalInfo.strLocation + @"_" + quakeCalInfo.strInfluZoneNumber;

                                dicVerBraceQuakeCal.Add(keyValue, quakeCalInfo);

                                if (quakeCalInfo.strUseAllowLoadJudg == "사용 불가" ||
                                    quakeCalInfo.strUseCombinLoadJudg == "사용 불가" ||
                                    quakeCalInfo.strUseMaxAllowLoadJudg == "사용 불가" ||
                                    quakeCalInfo.strUseRatedLoadJudg == "사용 불가")
                                {
                                    bUse = false;
                                }

                                isLoadData = true;
                            }
                        }

                        if (!isLoadData)
                        {
                            listView_location.Items[i].Selected = true;

                            if (_dicTotHorBraceQuakeCal.ContainsKey(strLocationKey) == true)
                            {
                                var aryQuakeCal = _dicTotHorBraceQuakeCal[strLocationKey];

                                foreach (var quakeCalInfo in aryQuakeCal.Values)
                                {
                                    string keyValue = quakeCalInfo.strLocation + @"_" + quakeCalInfo.strInfluZoneNumber;

                                    dicHorBraceQuakeCal.Add(keyValue, quakeCalInfo);

                                    if (quakeCalInfo.strUseAllowLoadJudg == "사용 불가" ||
                                        quakeCalInfo.strUseCombinLoadJudg == "사용 불가" ||
                                        quakeCalInfo.strUseMaxAllowLoadJudg == "사용 불가" ||
                                        quakeCalInfo.strUseRatedLoadJudg == "사용 불가")
                                    {
                                        bUse = false;
                                    }

                                    isLoadData = true;
                                }
                            }

                            if (_dicTotVerBraceQuakeCal.ContainsKey(strLocationKey) == true)
                            {
                                var aryQuakeCal = _dicTotVerBraceQuakeCal[strLocationKey];

                                foreach (var quakeCalInfo in aryQuakeCal.Values)
                                {
                                    string keyValue = quakeCalInfo.strLocation + @"_" + quakeCalInfo.strInfluZoneNumber;

                                    dicVerBraceQuakeCal.Add(keyValue, quakeCalInfo);

                                    if (quakeCalInfo.strUseAllowLoadJudg == "사용 불가" ||
                                        quakeCalInfo.strUseCombinLoadJudg == "사용 불가" ||
                                        quakeCalInfo.strUseMaxAllowLoadJudg == "사용 불가" ||
                                        quakeCalInfo.strUseRatedLoadJudg == "사용 불가")
                                    {
                                        bUse = false;
                                    }

                                    isLoadData = true;
                                }
                            }

                            if (!isLoadData)
                            {
                                // When LoadCalculateData reports failure for a location, the whole
                                // report is abandoned with a message naming that location, and
                                // both flags are lowered; locations already gathered are not
                                // shown.
                                if (!LoadCalculateData(strLocationKey))
                                {
                                    MessageBox.Show(strLocationKey + " 계산 데이터가 없습니다. 데이터를 확인 하세요!",
                                                        Constants.strProgramName);
                                    _bCalcul = false;
                                    _parent.Calculate = false;
                                    return;
                                }

                                // After a successful load the entries for this location are
                                // gathered the same way as above.
                                if (_dicTotHorBraceQuakeCal.ContainsKey(strLocationKey) == true)
                                {
                                    var aryQuakeCal = _dicTotHorBraceQuakeCal[strLocationKey];

                                    foreach (var quakeCalInfo in aryQuakeCal.Values)
                                    {
                                        string keyValue = quakeCalInfo.strLocation + @"_" + quakeCalInfo.strInfluZoneNumber;

                                        dicHorBraceQuakeCal.Add(keyValue, quakeCalInfo);

                                        if (quakeCalInfo.strUseAllowLoadJudg == "사용 불가" ||
                                            quakeCalInfo.strUseCombinLoadJudg == "사용 불가" ||
                                            quakeCalInfo.strUseMaxAllowLoadJudg == "사용 불가" ||
                                            quakeCalInfo.strUseRatedLoadJudg == "사용 불가")
                                        {
                                            bUse = false;
                                        }
                                    }
                                }

                                if (_dicTotVerBraceQuakeCal.ContainsKey(strLocationKey) == true)
                                {
                                    var aryQuakeCal = _dicTotVerBraceQuakeCal[strLocationKey];

                                    foreach (var quakeCalInfo in aryQuakeCal.Values)
                                    {
                                        string keyValue = quakeCalInfo.strLocation + @"_" + quakeCalInfo.strInfluZoneNumber;

                                        dicVerBraceQuakeCal.Add(keyValue, quakeCalInfo);

                                        if (quakeCalInfo.strUseAllowLoadJudg == "사용 불가" ||
                                            quakeCalInfo.strUseCombinLoadJudg == "사용 불가" ||
                                            quakeCalInfo.strUseMaxAllowLoadJudg == "사용 불가" ||
                                            quakeCalInfo.strUseRatedLoadJudg == "사용 불가")
                                        {
                                            bUse = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Flags are lowered before the checks below, which may return early.
            _bCalcul = false;
            _parent.Calculate = false;

            // Nothing gathered, for example no location checked or checked locations with empty
            // results: the user is asked to choose locations and no report opens.
            if (dicHorBraceQuakeCal.Count == 0 && dicVerBraceQuakeCal.Count == 0)
            {
                MessageBox.Show("설치 위치 목록을 선택하세요!", Constants.strProgramName);
                return;
            }

            if (!bUse)
            {
                MessageBox.Show("사용 불가 항목이 존재합니다!", Constants.strProgramName);
            }

            // The report form receives both dictionaries and the list of locations and is shown
            // modeless, so this form stays usable.
            TotalListForm frm = new TotalListForm();
            frm.DicHorBraceQuakeCal = dicHorBraceQuakeCal;
            frm.DicVerBraceQuakeCal = dicVerBraceQuakeCal;
            frm.ListArea = listArea;

            frm.Show();
        }

        /// <summary>
        /// Header clicks on the vertical list: column 0 toggles check marks, column 6 toggles sort
        /// order.
        /// </summary>
        private void listView_verBrace_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0)
            {
                // With several rows selected, all of them take the opposite of the first selected
                // row's check state, so a mixed selection becomes uniform.
                if (listView_verBrace.SelectedItems.Count > 1)
                {
                    //該当する ListViewItem の一覧を取得する
                    System.Windows.Forms.ListView.SelectedListViewItemCollection items = listView_verBrace.SelectedItems;

                    bool bCheck = items[0].Checked;

                    foreach (ListViewItem item in items)
                    {
                        item.Checked = !bCheck;
                    }
                }
                else
                {
                    // Otherwise the whole list flips: if any row is checked, all become unchecked,
                    // else all become checked; the list is then sorted ascending by column 0.
                    bool bIsChecked = listView_verBrace.CheckedItems.Count > 0;

                    for (int i = 0; i < listView_verBrace.Items.Count; i++)
                    {
                        listView_verBrace.Items[i].Checked = !bIsChecked;
                    }

                    //ソート方法を決定する
                    listView_verBrace.Sorting = SortOrder.Ascending;
                    //ListViewItemSorter プロパティを使用してソートする
                    listView_verBrace.ListViewItemSorter = new Sorter();
                    // Sorter クラスの IComparer を取得する
                    Sorter sorter = (Sorter)listView_verBrace.ListViewItemSorter;
                    // 昇順にする
                    sorter.order = listView_verBrace.Sorting;
                    // 指定した列を設定する
                    sorter.nColumn = e.Column;
                    listView_verBrace.Sort();
                }
            }
            else if (e.Column == 6)
            {
                // Column 6 alternates between ascending and descending on each click; any order
                // other than ascending, including none, becomes ascending.
                listView_verBrace.Sorting = listView_verBrace.Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;

                // A fresh Sorter is set each time and given the order and column before Sort is
                // called.
                listView_verBrace.ListViewItemSorter = new Sorter();
                // Sorter クラスの IComparer を取得する
                Sorter sorter = (Sorter)listView_verBrace.ListViewItemSorter;
                sorter.order = listView_verBrace.Sorting;
                // 指定した列を設定する
                sorter.nColumn = e.Column;
                listView_verBrace.Sort();
            }
        }
    }
}
