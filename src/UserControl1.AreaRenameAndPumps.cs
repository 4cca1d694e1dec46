/*
 * Renames an area entered in place in the area list, and draws legend symbols and pump outlines on
 * the drawing. It also fills and saves a stopper bill workbook in Excel. A rename runs in order:
 * RenameArea checks the new text, the area's data folder is moved, and
 * ChangeLocationNameAllDictionary re-keys every per-area dictionary. The area's layer is then
 * renamed, and an ERP server may be told the new name. The handlers share state: _curSubItem (the
 * list cell being edited), textBox1, the _bCancel flag that textBox1_Leave reads,
 * Global.strLocation, and _dicTotPumpInfo.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using ZwSoft.ZwCAD.Internal;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.Geometry;
using System.Runtime.InteropServices;
using ZwSoft.ZwCAD.Runtime;

using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows;

using ZwSoft.ZwCAD.Windows.Data;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        /// <summary>
        /// Moves each per-area entry from strOldName to strNewName, one dictionary at a time. Each
        /// dictionary is checked on its own. A dictionary that lacks the old key is skipped, and
        /// one that already holds the new key keeps its old entry. So after a partial clash some
        /// dictionaries are keyed by the new name and others by the old one. The stored object
        /// itself is added under the new key, so lists and arrays are moved as they are. For
        /// example, renaming "B1" to "B2" makes _dicArea["B2"] hold what _dicArea["B1"] held and
        /// removes "B1".
        /// </summary>
        private void ChangeLocationNameAllDictionary(string strOldName, string strNewName)
        {
            if (_dicArea.ContainsKey(strOldName) == true)
            {
                st_AREA st_area = _dicArea[strOldName];
                // Add is called only when the new key is absent, because Dictionary.Add throws on
                // a duplicate key. The old key is removed only after the add succeeds.
                if (_dicArea.ContainsKey(strNewName) == false)
                {
                    _dicArea.Add(strNewName, st_area);
                    _dicArea.Remove(strOldName);
                }
                
            }
            if (_dicTotPumpInfo.ContainsKey(strOldName) == true)
            {
                Dictionary<string, st_PUMP_INFO> dicPumpInfo = _dicTotPumpInfo[strOldName];
                if (_dicTotPumpInfo.ContainsKey(strNewName) == false)
                {
                    _dicTotPumpInfo.Add(strNewName, dicPumpInfo);
                    _dicTotPumpInfo.Remove(strOldName);
                }
            }

            if (_dicTotArrangeBraceIdx.ContainsKey(strOldName) == true)
            {
                int intIndex = _dicTotArrangeBraceIdx[strOldName];
                if (_dicTotArrangeBraceIdx.ContainsKey(strNewName) == false)
                {
                    _dicTotArrangeBraceIdx.Add(strNewName, intIndex);
                    _dicTotArrangeBraceIdx.Remove(strOldName);
                }
            }

            if (_dicBraceInfoFormHorListCheckedIndex.ContainsKey(strOldName) == true)
            {
                List<int> list = _dicBraceInfoFormHorListCheckedIndex[strOldName];
                if (_dicBraceInfoFormHorListCheckedIndex.ContainsKey(strNewName) == false)
                {
                    _dicBraceInfoFormHorListCheckedIndex.Add(strNewName, list);
                    _dicBraceInfoFormHorListCheckedIndex.Remove(strOldName);
                }
            }

            if (_dicBraceInfoFormVerListCheckedIndex.ContainsKey(strOldName) == true)
            {
                List<int> list = _dicBraceInfoFormVerListCheckedIndex[strOldName];
                if (_dicBraceInfoFormVerListCheckedIndex.ContainsKey(strNewName) == false)
                {
                    _dicBraceInfoFormVerListCheckedIndex.Add(strNewName, list);
                    _dicBraceInfoFormVerListCheckedIndex.Remove(strOldName);
                }
            }

            // The three-dimensional load arrays are moved under the new key without being copied
            // or changed.
            if (_dicBraceInfoFormHorMaxLoad.ContainsKey(strOldName) == true)
            {
                double [,,] list = _dicBraceInfoFormHorMaxLoad[strOldName];
                if (_dicBraceInfoFormHorMaxLoad.ContainsKey(strNewName) == false)
                {
                    _dicBraceInfoFormHorMaxLoad.Add(strNewName , list);
                    _dicBraceInfoFormHorMaxLoad.Remove(strOldName);
                }
            }

            if (_dicBraceInfoFormVerMaxLoad.ContainsKey(strOldName) == true)
            {
                double [,,] list = _dicBraceInfoFormVerMaxLoad[strOldName];
                if (_dicBraceInfoFormVerMaxLoad.ContainsKey(strNewName) == false)
                {
                    _dicBraceInfoFormVerMaxLoad.Add(strNewName , list);
                    _dicBraceInfoFormVerMaxLoad.Remove(strOldName);
                }
            }

            
            // Entries in the _brace dictionaries also carry the area name in their strAreaName
            // field. So each list is rewritten before it is re-keyed, and the stored data then
            // matches its new key.
            Dictionary<string, List<st_BRACE_SET_INFO>> dicTotBrace = _brace.DicTotBrace;
            if (dicTotBrace.ContainsKey(strOldName) == true)
            {
                List<st_BRACE_SET_INFO> list = dicTotBrace[strOldName];
                if (dicTotBrace.ContainsKey(strNewName) == false)
                {
                    // Each entry is read, changed and stored back into the list. When the element
                    // type is a struct, this write-back is what keeps the new strAreaName, because
                    // list[i] returns a copy.
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_BRACE_SET_INFO st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicTotBrace.Add(strNewName, list);
                    dicTotBrace.Remove(strOldName);
                }
            }

            Dictionary<string, List<st_LINE_INFO>> dicLineInfo = _brace.DicTotLineInfo;
            if (dicLineInfo.ContainsKey(strOldName) == true)
            {
                List<st_LINE_INFO> list = dicLineInfo[strOldName];
                if (dicLineInfo.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_LINE_INFO st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicLineInfo.Add(strNewName, list);
                    dicLineInfo.Remove(strOldName);
                }
            }

            Dictionary<string, List<st_UNIT_LINE>> dicUnitLine = _brace.DicTotUnitLine;
            if (dicUnitLine.ContainsKey(strOldName) == true)
            {
                List<st_UNIT_LINE> list = dicUnitLine[strOldName];
                if (dicUnitLine.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_UNIT_LINE st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicUnitLine.Add(strNewName, list);
                    dicUnitLine.Remove(strOldName);
                }
            }

            Dictionary<string, List<st_SYSTEMATIC_LINE_INFO>> dicSystematicLineInfo = _brace.DicTotSystematicLineInfo;
            if (dicSystematicLineInfo.ContainsKey(strOldName) == true)
            {
                List<st_SYSTEMATIC_LINE_INFO> list = dicSystematicLineInfo[strOldName];
                if (dicSystematicLineInfo.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_SYSTEMATIC_LINE_INFO st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicSystematicLineInfo.Add(strNewName, list);
                    dicSystematicLineInfo.Remove(strOldName);
                }
            }

            Dictionary<string, List<st_EARTHQUAKE_JOINT_INFO>> dicEarthquakeJoint = _brace.DicTotEarthQuakeJoint;
            if (dicEarthquakeJoint.ContainsKey(strOldName) == true)
            {
                List<st_EARTHQUAKE_JOINT_INFO> list = dicEarthquakeJoint[strOldName];
                if (dicEarthquakeJoint.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_EARTHQUAKE_JOINT_INFO st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicEarthquakeJoint.Add(strNewName, list);
                    dicEarthquakeJoint.Remove(strOldName);
                }
            }

            Dictionary<string, List<st_BRANCH_FIXTURE_INFO>> dicBranchFixture = _brace.DicTotBranchFixture;
            if (dicBranchFixture.ContainsKey(strOldName) == true)
            {
                List<st_BRANCH_FIXTURE_INFO> list = dicBranchFixture[strOldName];
                if (dicBranchFixture.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_BRANCH_FIXTURE_INFO st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicBranchFixture.Add(strNewName, list);
                    dicBranchFixture.Remove(strOldName);
                }
            }

            Dictionary<string, List<st_BRANCH_LINE_INFO>> dicBranchLineInfo = _brace.DicTotBranchLineInfo;
            if (dicBranchLineInfo.ContainsKey(strOldName) == true)
            {
                List<st_BRANCH_LINE_INFO> list = dicBranchLineInfo[strOldName];
                if (dicBranchLineInfo.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_BRANCH_LINE_INFO st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicBranchLineInfo.Add(strNewName, list);
                    dicBranchLineInfo.Remove(strOldName);
                }
            }

            // DicTotBranchUnitLine uses the same st_UNIT_LINE entries as DicTotUnitLine but is
            // re-keyed separately. Both must be handled for a rename to be complete.
            Dictionary<string, List<st_UNIT_LINE>> dicBranchUnitLine = _brace.DicTotBranchUnitLine;
            if (dicBranchUnitLine.ContainsKey(strOldName) == true)
            {
                List<st_UNIT_LINE> list = dicBranchUnitLine[strOldName];
                if (dicBranchUnitLine.ContainsKey(strNewName) == false)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        st_UNIT_LINE st_info = list[i];
                        st_info.strAreaName = strNewName;
                        list[i] = st_info;
                    }
                    dicBranchUnitLine.Add(strNewName, list);
                    dicBranchUnitLine.Remove(strOldName);
                }
            }
        }

        /// <summary>
        /// Enter confirms the in-place rename of an area and Escape cancels it. RenameAreaOfLayer
        /// renames the list item at once; Leave writes the same text when the focus moves.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    // On a failed check, RenameArea has already put the old name back in the box
                    // and refocused it. Returning here leaves the edit open and changes nothing on
                    // disk, in the drawing or in memory.
                    if (RenameArea() == false) return;
                    // Read before the box is hidden. At this point _curSubItem still holds the old
                    // name, and RenameAreaOfLayer overwrites it with the new one.
                    string strOldLocationName = _curSubItem.Text;
                    // An area's layer name is Constants.strAreaBeforeString followed by the area
                    // name. So the old and new layer names are built the same way from the old and
                    // new text.
                    string strOldLayerName = Constants.strAreaBeforeString + _curSubItem.Text;
                    // The area's data folder is <project folder><current file>\<data
                    // folder>\<project name>\<area name>. Only the last part differs between the
                    // old and new paths.
                    string strOldDirPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" +
                                           Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" +
                                           strOldLocationName;
                    string strNewDirPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" +
                                           Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" +
                                           textBox1.Text;
                    DirectoryInfo dirInfo = new DirectoryInfo(strOldDirPath);
                    // The area's data folder is moved when it exists; the in-memory data is
                    // renamed either way.
                    if (dirInfo.Exists == true)
                        Directory.Move(strOldDirPath, strNewDirPath);
                    // The dictionaries are re-keyed after the folder move. The in-memory names and
                    // the on-disk folder then both use the new area name.
                    ChangeLocationNameAllDictionary(strOldLocationName, textBox1.Text);
                    // The config ini is now read from inside the renamed folder. If the old folder
                    // did not exist, this path does not exist either, and the profile read returns
                    // its empty default.
                    strNewDirPath = strNewDirPath + "\\" + Constants.strConfigIniFileName;
                    string strNewLayerName = Constants.strAreaBeforeString + textBox1.Text;
                    RenameAreaOfLayer(strOldLayerName, strNewLayerName);
                    // If the old layer is still present after the rename, it is erased so that
                    // only the new layer remains.
                    if (_myParent.IsExistLayer(strOldLayerName) == true)
                        _myParent.EraseLayer(strOldLayerName);
                    // Clearing _bCancel tells textBox1_Leave to copy the box text into the list
                    // cell when the box loses focus.
                    _bCancel = false;
                    textBox1.Hide();
                    // The steps below run only when Global.bErpAuth is set. Without it the rename
                    // is purely local.
                    if (Global.bErpAuth == false) return;
                    StringBuilder sb = new StringBuilder(WM_KEYDOWN);
                    // Reads AREA_ID from the SET_PROJECT section of the area's config ini, with an
                    // empty string as the default. An area without a stored id is not reported to
                    // the server.
                    GetPrivateProfileString("SET_PROJECT", "AREA_ID", "",
                        sb, sb.Capacity, strNewDirPath);
                    string strArea_id = sb.ToString();
                    if (strArea_id == "") return;
                    // Builds a form-style body. With id 12 and new name B2, it reads
                    // area_id=12&area_name=B2&access_mode=app&mode=change_area_name.
                    string strData = "area_id=" + strArea_id + "&area_name=" + textBox1.Text +
                                     "&access_mode=app&mode=change_area_name";
                    Global.WebAccessPostData(Constants.strURLErpAreaProcess, strData);

                    break;
                // Escape sets _bCancel, so textBox1_Leave keeps the cell's current text and the
                // rename is dropped.
                case Keys.Escape:
                    _bCancel = true;
                    textBox1.Hide();
                    break;
            }
        }


        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Checks run in this order: empty text, reserved substrings, forbidden characters, then
        /// duplicate names. Each failure shows a message, puts the cell's current text back into
        /// the box, refocuses the box and returns false. Only text that passes all four checks
        /// returns true.
        /// </summary>
        private bool RenameArea()
        {
            if (textBox1.Text == "")
            {
                MessageBox.Show("구역명을 넣으세요!", Constants.strProgramName);
                textBox1.Text = _curSubItem.Text;
                textBox1.Focus();
                return false;
            }

            // This is a substring test, so any name that contains either phrase anywhere is
            // refused, not only an exact match.
            if (textBox1.Text.IndexOf("A 배관") > -1 || textBox1.Text.IndexOf("A 가지배관") > -1)
            {
                MessageBox.Show("구역명에 'A 배관', 'A 가지배관' 사용불가!", Constants.strProgramName);
                textBox1.Text = _curSubItem.Text;
                textBox1.Focus();
                return false;
            }

            // Each listed character is tested one by one with IndexOf. A single occurrence
            // anywhere in the name is enough to refuse it.
            if (textBox1.Text.IndexOf(",") > -1 || textBox1.Text.IndexOf("/") > -1 || textBox1.Text.IndexOf("\"") > -1 ||
                textBox1.Text.IndexOf(";") > -1 || textBox1.Text.IndexOf(":") > -1 || textBox1.Text.IndexOf("\\") > -1 ||
                textBox1.Text.IndexOf("<") > -1 || textBox1.Text.IndexOf(">") > -1 || textBox1.Text.IndexOf("|") > -1 ||
                textBox1.Text.IndexOf("=") > -1 || textBox1.Text.IndexOf("`") > -1 ||
                textBox1.Text.IndexOf("?") > -1)
            {
                MessageBox.Show("구역명에 / , \" ; : \\ | = < > ` ? 문자 사용불가!", Constants.strProgramName);
                textBox1.Text = _curSubItem.Text;
                textBox1.Focus();
                return false;
            }

            // The first sub item of every row is compared, and that includes the row being edited.
            // So confirming the same name unchanged is reported as a duplicate. The comparison is
            // exact and case-sensitive.
            for (int i = 0; i < listView_area.Items.Count; i++)
            {
                if (textBox1.Text == listView_area.Items[i].SubItems[0].Text)
                {
                    MessageBox.Show("구역명 중복!", Constants.strProgramName);
                    textBox1.Text = _curSubItem.Text;
                    textBox1.Focus();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Hides the box first, then writes the result. When not cancelled, the text goes into the
        /// cell unless it is blank after trimming. A blank box returns early, so the cell keeps its
        /// text and focus does not go back to the list.
        /// </summary>
        private void textBox1_Leave(object sender, EventArgs e)
        {
            textBox1.Hide();
            if (_bCancel == false)
            {
                if (textBox1.Text.Trim() == "") return;
                _curSubItem.Text = textBox1.Text;
            }
            else
                _curSubItem.Text = _curSubItem.Text;

            listView_area.Focus();
        }

        /// <summary>
        /// The checkbox state is stored in Global.bAutoZoom, where other code can read it.
        /// </summary>
        private void chk_autoZoom_CheckedChanged(object sender, EventArgs e)
        {
            Global.bAutoZoom = this.chk_autoZoom.Checked;
        }

        /// <summary>
        /// Each symbol button draws its own symbol on that symbol's layer, always using the Legend
        /// scale type.
        /// </summary>
        private void btn_TF_Click(object sender, EventArgs e)
        {
            DrawSymbol(Constants.strLayerTFSymbol, e_SCALETYPE.Legend);
        }

        private void btn_TFN_Click(object sender, EventArgs e)
        {
            DrawSymbol(Constants.strLayerTFNSymbol, e_SCALETYPE.Legend);
        }

        private void btn_BF_Click(object sender, EventArgs e)
        {
            DrawSymbol(Constants.strLayerBFSymbol, e_SCALETYPE.Legend);
        }

        private void btn_BFN_Click(object sender, EventArgs e)
        {
            DrawSymbol(Constants.strLayerBFNSymbol, e_SCALETYPE.Legend);
        }

        private void btn_END_Click(object sender, EventArgs e)
        {
            DrawSymbol(Constants.strLayerEndSymbol, e_SCALETYPE.Legend);
        }

        /// <summary>
        /// The legend form is shown modeless and gets this control as its owner reference. Each
        /// click opens a new instance.
        /// </summary>
        private void btn_legend2_Click(object sender, EventArgs e)
        {
            LegendForm legendForm = new LegendForm(this);
            legendForm.Show();
        }

        /// <summary>
        /// Makes the pump layer current, lets the user draw a rectangle, and then labels it with
        /// the pump name. SetPumpBound supplies the label point and the text angle through its out
        /// parameter. The label is text of height 200 on the pump layer.
        /// </summary>
        private void DrawPumpRectangle(string strPumpName)
        {
            string strLayerName = Constants.strLayerPump;
            _myParent.SetCurrentLayer(strLayerName, true, VK_2);
            _myParent.DrawRectangle(1);
            
            // Global.bDrawPump is cleared after the rectangle is drawn and before the bound is
            // read.
            Global.bDrawPump = false;
            double dbAngle = 0.0;
            Point3d pt3d;
            pt3d = SetPumpBound(strPumpName, out dbAngle);
            // A cancelled rectangle gives no outline (the origin), and so no label.
            if (pt3d.X == 0 && pt3d.Y == 0) return;
            _myParent.CreateMText(pt3d, dbAngle, strPumpName, 200.0, Constants.strLayerPump,0);
        }

        /// <summary>
        /// The pump list must be filled first; the stopper calculation flow does this. The combo
        /// box's current text is used as the pump name.
        /// </summary>
        private void btn_drawPumpRectangle_Click(object sender, EventArgs e)
        {
            if (this.cmb_pumpList.Items.Count == 0)
            {
                MessageBox.Show("펌프 정보가 없습니다. [스토퍼 계산] 버튼을 눌러 펌프 정보를 입력하세요!", Constants.strProgramName);
                return;
            }
            string strPumpName = this.cmb_pumpList.Text;
            DrawPumpRectangle(strPumpName);
        }

        /// <summary>
        /// Same check as the rectangle button. This one draws a free polyline on the pump layer and
        /// does not add a name label.
        /// </summary>
        private void btn_drawPumpLine_Click(object sender, EventArgs e)
        {
            if (this.cmb_pumpList.Items.Count == 0)
            {
                MessageBox.Show("펌프 정보가 없습니다. [스토퍼 계산] 버튼을 눌러 펌프 정보를 입력하세요!", Constants.strProgramName);
                return;
            }
            string strPumpName = this.cmb_pumpList.Text;
            string strLayerName = Constants.strLayerPump;
            _myParent.SetCurrentLayer(strLayerName, true, VK_2);
            _myParent.DrawPolyline(1,"pline ");
        }

        /// <summary>
        /// Starts a new stopper calculation for the current area. The pump count must parse as an
        /// integer and an area must be selected. If the area already has pumps, the user must
        /// confirm before they are deleted. Pump data is cleared only when the area has an entry in
        /// _dicTotPumpInfo, and confirmation is asked only when that entry is non-empty.
        /// </summary>
        private void btn_calculStopper_Click(object sender, EventArgs e)
        {
            string strPumpCnt = this.txt_pumpCnt.Text;
            int intPumpCnt = 0;
            if (!int.TryParse(strPumpCnt, out intPumpCnt))
            {
                MessageBox.Show("펌프 수를 입력하세요!", Constants.strProgramName);
                return;
            }

            if (Global.strLocation == "")
            {
                MessageBox.Show("배치구역을 설정 하세요!", Constants.strProgramName);
                return;
            }

            if (_dicTotPumpInfo.ContainsKey(Global.strLocation) == true)
            {
                if (_dicTotPumpInfo[Global.strLocation].Count > 0)
                {
                    DialogResult dlgResult = MessageBox.Show("기존 펌프영역은 삭제 됩니다. 계속 하시겠습니까?", Constants.strProgramName, MessageBoxButtons.YesNo);
                    if (dlgResult == System.Windows.Forms.DialogResult.No) return;
                }

                // The area's pump dictionary is emptied but kept, and the combo box is cleared
                // with it, so both start empty for the new calculation.
                _dicTotPumpInfo[Global.strLocation].Clear();
                cmb_pumpList.Items.Clear();
            }

            // Layers tied to the previous stoppers and pumps are cleared before the new workbook
            // is made.
            LayerClearRelatedStopper();
            LayerClearRelatedPump();

            MessageBox.Show("스토퍼 계산이 끝나면 엑셀을 종료하고 [확인] 버튼을 누르세요!", Constants.strProgramName);

            // The load-stopper button is enabled only when StopperBillExcel reports true.
            if (StopperBillExcel() == true)
            {
                btn_loadStopperInfo.Enabled = true;
            }
        }

        /// <summary>
        /// Opens the stopper bill template and writes the project name and the area. It copies the
        /// pump sheet once per pump, saves the result as xlsx under the project's excel folder, and
        /// opens the saved file. A missing template returns false. Any exception in the try block
        /// ends in the same cleanup, and the method then returns true.
        /// </summary>
        private bool StopperBillExcel()
        {
            //    Start Excel and get Application object.
            Microsoft.Office.Interop.Excel.Application excelApp = null;
            Microsoft.Office.Interop.Excel.Workbooks excelWorkBooks = null;
            Microsoft.Office.Interop.Excel.Workbook excelWorkBook = null;
            Microsoft.Office.Interop.Excel.Worksheet excelWorkSheet = null;
            Microsoft.Office.Interop.Excel.Worksheet excelWorkSheetTemp = null;

            try
            {
                if (File.Exists(Constants.strExcelStopperBillFilePath) == false)
                {
                    MessageBox.Show("스토퍼 계산서 형식 파일이 없습니다!", Constants.strProgramName);
                    return false;
                }

                excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelWorkBooks = excelApp.Workbooks;
                excelWorkBook = excelWorkBooks.Open(Constants.strExcelStopperBillFilePath,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing);

                //First Sheet
                excelWorkSheet = excelWorkBook.Worksheets.get_Item(1) as Microsoft.Office.Interop.Excel.Worksheet;
                // Sheet 1 cell D17 receives the project name. Sheet 2 is the per-pump sheet that
                // is filled and copied.
                Microsoft.Office.Interop.Excel.Range range = excelWorkSheet.get_Range("D17", Type.Missing);
                range.Value2 = Global.strProjectName;

                //Second Sheet
                excelWorkSheetTemp = excelWorkBook.Worksheets.get_Item(2) as Microsoft.Office.Interop.Excel.Worksheet;

                range = excelWorkSheetTemp.get_Range("H5", Type.Missing);
                // Today's date is written as text in a year-month-day format. Every copy made
                // below carries this date and the area in H7, because the copies are made after
                // these cells are filled.
                range.Value2 = DateTime.Now.ToString("yyyy년 MM월 dd일");
                range = excelWorkSheetTemp.get_Range("H7", Type.Missing);

                range.Value2 = Global.strLocation;

                // The text was already checked with int.TryParse in btn_calculStopper_Click, so
                // this conversion sees the same value.
                int intCount = Convert.ToInt32(this.txt_pumpCnt.Text);

                // Makes intCount - 1 copies, each placed after the current last sheet. With the
                // original this gives intCount pump sheets; for 3 pumps there are 2 copies. A
                // count of 0 or 1 makes no copies.
                for (int i = 0; i < intCount - 1; i++)
                {
                    excelWorkSheetTemp.Copy(Type.Missing, excelWorkBook.Worksheets[excelWorkBook.Worksheets.Count]);
                }

                // Only the range is released here. The worksheets, workbook, Workbooks collection
                // and application are released in finally, once the workbook is closed.
                Global.ReleaseExcelObject(range);

                excelWorkBook.RefreshAll();

                //첨부파일 폴더
                string strDirPath = Constants.strProjectFolderPath + Global.strCurFileName;
                DirectoryInfo dirInfo = new DirectoryInfo(strDirPath);
                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                //첨부파일 > 엑셀파일 폴더
                strDirPath = strDirPath + "\\" + Constants.strExcelFolderName;
                dirInfo = new DirectoryInfo(strDirPath);
                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                strDirPath = strDirPath + "\\" + Global.strProjectName;
                dirInfo = new DirectoryInfo(strDirPath);
                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                strDirPath = strDirPath + "\\" + Constants.strStopperBillFolderName;
                dirInfo = new DirectoryInfo(strDirPath);
                if (dirInfo.Exists == false)
                {
                    dirInfo.Create();
                }

                // The file name is <bill name>_<project>(<area>).xlsx. For project P and area B2
                // it ends in _P(B2).xlsx. A second run for the same area targets the same path.
                string strFilePath = strDirPath + "\\" + Constants.strStopperBillFileName + "_" + Global.strProjectName +
                                     "(" + Global.strLocation + ")" + ".xlsx";
                // The saved path is kept in _strExcelStopperBillFilePath for later use by other
                // methods of this control.
                _strExcelStopperBillFilePath = strFilePath;

                excelWorkBook.SaveAs(strFilePath, Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                    Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing,
                    Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing,Type.Missing);
                Global.OpenFile(strFilePath);
            }
            catch (System.Exception)
            {

            }
            finally
            {
                // The workbook is closed without saving, because SaveAs has already written it,
                // and then Excel is quit. The COM objects are released from sheets up to the
                // application, so no Excel process is left holding them.
                if (excelWorkBook != null)
                {
                    excelWorkBook.Close(false, Type.Missing, Type.Missing);
                }

                if (excelApp != null)
                {
                    excelApp.Quit();
                }

                Global.ReleaseExcelObject(excelWorkSheet);
                Global.ReleaseExcelObject(excelWorkSheetTemp);
                Global.ReleaseExcelObject(excelWorkBook);
                Global.ReleaseExcelObject(excelWorkBooks);
                Global.ReleaseExcelObject(excelApp);
            }

            return true;
        }
    }
}
