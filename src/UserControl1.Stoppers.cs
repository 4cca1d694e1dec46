/*
 * Places pump stoppers in a ZwCAD drawing and reports their counts in legend tables, in a web ERP
 * and in a per-location estimate file. Pump data for the current location (Global.strLocation) is
 * read into _dicTotPumpInfo by GetPumpInfo, and every later step reads it from there: placement
 * computes stopper points around each pump area rectangle and inserts them as blocks, and legend
 * output groups stopper and anchor counts by stopper model. _dicArea supplies the area bounds used
 * when clearing old legend text. Further handlers export the stopper bill workbook to PDF, clear
 * stopper or pump layers, open the bill folder, and show tooltips and a detail view.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Exception = System.Exception;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using IO = System.IO;
using ZwSoft.ZwCAD.Runtime;
using System.Xml.Linq;

namespace Elletro
{
    public partial class UserControl1 : System.Windows.Forms.UserControl
    {
        #region 스토퍼 부분

        /// <summary>
        /// Loads pump data for the current location and lists its pump names in cmb_pumpList. It
        /// returns silently if GetPumpInfo fails or the location has no entry. After a load it
        /// disables its own button.
        /// </summary>
        private void btn_loadStopperInfo_Click(object sender, EventArgs e)
        {
            // 1. 펌프 계산서에서 펌프 정보 추출
            if (GetPumpInfo() == false)
            {
                return;
            }

            if (_dicTotPumpInfo.ContainsKey(Global.strLocation) == false)
            {
                return;
            }

            // 2. dicPumpInfo 정보를 가지고 콤보박스 펌프명 설정
            cmb_pumpList.Items.Clear();
            // The dictionary keys are pump names, so the combo lists one entry per distinct pump
            // in the dictionary's enumeration order.
            foreach (KeyValuePair<string, st_PUMP_INFO> kvp in _dicTotPumpInfo[Global.strLocation])
            {
                cmb_pumpList.Items.Add(kvp.Key);
            }

            // 3. 펌프 개수 표시
            if (cmb_pumpList.Items.Count > 0)
            {
                // The count shown is the number of distinct pump names, not the number of pump
                // areas. With zero pumps the text box keeps its previous value, but the completion
                // message below is still shown.
                txt_pumpCnt.Text = cmb_pumpList.Items.Count.ToString();
                cmb_pumpList.SelectedIndex = 0;
            }

            MessageBox.Show("스토퍼 계산 데이터 설정 완료!", Constants.strProgramName);
            btn_loadStopperInfo.Enabled = false;
        }

        /// <summary>
        /// Builds one stopper record per position around every pump area of the current location
        /// that has a polyline. On each side, the stoppers are spaced evenly at side length /
        /// (count + 1), so they sit between the corners and never on one. Example: dLongLength 3000
        /// with nStopperLongCnt 2 gives dLength 1000 and points at 1000 and 2000 along that side.
        /// Each area yields 2 × nStopperLongCnt + 2 × nStopperShortCnt records. The list comes back
        /// empty when the location is unknown or no area has a polyline.
        /// </summary>
        private List<st_STOPPER> SetStopperPosition()
        {
            List<st_STOPPER> listStopper = new List<st_STOPPER>();

            if (_dicTotPumpInfo.ContainsKey(Global.strLocation) == false)
            {
                return listStopper;
            }

            foreach (st_PUMP_INFO stInfo in _dicTotPumpInfo[Global.strLocation].Values)
            {
                if (stInfo.listPumpArea != null)
                {
                    foreach (st_PUMP_AREA_INFO saInfo in stInfo.listPumpArea)
                    {
                        if (saInfo.polyline == null)
                        {
                            continue;
                        }

                        Point3d ptBasePoint = saInfo.ptBasePoint;
                        // Both branches compute the same positions. They differ only in which
                        // sides get the extra 180°, so the facing of each side depends on which
                        // edge angle is smaller.
                        if (saInfo.dLongAngle < saInfo.dShortAngle)
                        {
                            // nShortCnt holds nStopperLongCnt + 1 here and is reused for the short
                            // sides below. The + 1 also keeps the divisor above zero when the
                            // count is 0, in which case the loops add nothing.
                            int nShortCnt = stInfo.nStopperLongCnt + 1;
                            double dLength = saInfo.dLongLength / (double)nShortCnt;
                            double dLinkAngle = saInfo.dLongAngle;
                            double dLinkShortAngle = saInfo.dShortAngle;
                            // 장변 아랫면
                            for (int i = 0; i < stInfo.nStopperLongCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                // Stopper i (counting from 0) is placed at distance dLength × (i +
                                // 1) along the long-edge angle from the area's base point.
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkAngle, dLength * (i + 1), ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkAngle;
                                listStopper.Add(stStopper);
                            }
                            // ptMove is the base point moved by the full short length along the
                            // short-edge angle. It is the start of the opposite long side, so the
                            // next loop repeats the same spacing there.
                            Point3d ptMove = _brace.GetSettingPosition(dLinkShortAngle, saInfo.dShortLength, ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                            // 장변 윗면
                            for (int i = 0; i < stInfo.nStopperLongCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkAngle, dLength * (i + 1), ptMove, e_BRACE_TERMINAL_POSITION.start);
                                // Adding DegreeToRadian(180) turns these stoppers half a turn, so
                                // they face opposite to those on the first long side. The angles
                                // are in radians.
                                stStopper.dAngle = dLinkAngle + _brace.DegreeToRadian(180);
                                listStopper.Add(stStopper);
                            }

                            // 짧은변 아랫면
                            nShortCnt = stInfo.nStopperShortCnt + 1;
                            // The spacing is recomputed for the short sides. Example: dShortLength
                            // 1200 with nStopperShortCnt 1 gives a single point at 600.
                            dLength = saInfo.dShortLength / (double)nShortCnt;
                            for (int i = 0; i < stInfo.nStopperShortCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkShortAngle, dLength * (i + 1), ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkShortAngle + _brace.DegreeToRadian(180);
                                listStopper.Add(stStopper);
                            }
                            // Shifting by the full long length along the long-edge angle gives the
                            // start of the opposite short side.
                            ptMove = _brace.GetSettingPosition(dLinkAngle, saInfo.dLongLength, ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                            // 짧은변 윗면
                            for (int i = 0; i < stInfo.nStopperShortCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkShortAngle, dLength * (i + 1), ptMove, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkShortAngle;
                                listStopper.Add(stStopper);
                            }
                        }
                        else
                        {
                            // Same geometry as the branch above. Here the first long side and the
                            // second short side get the extra 180°.
                            int nShortCnt = stInfo.nStopperLongCnt + 1;
                            double dLength = saInfo.dLongLength / (double)nShortCnt;
                            double dLinkShortAngle = saInfo.dShortAngle;
                            double dLinkAngle = saInfo.dLongAngle;
                            // 장변 아랫면
                            for (int i = 0; i < stInfo.nStopperLongCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkAngle, dLength * (i + 1), ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkAngle + _brace.DegreeToRadian(180);
                                listStopper.Add(stStopper);
                            }
                            Point3d ptMove = _brace.GetSettingPosition(dLinkShortAngle, saInfo.dShortLength, ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                            // 장변 윗면
                            for (int i = 0; i < stInfo.nStopperLongCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkAngle, dLength * (i + 1), ptMove, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkAngle;
                                listStopper.Add(stStopper);
                            }

                            // 짧은변 아랫면
                            nShortCnt = stInfo.nStopperShortCnt + 1;
                            dLength = saInfo.dShortLength / (double)nShortCnt;
                            for (int i = 0; i < stInfo.nStopperShortCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkShortAngle, dLength * (i + 1), ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkShortAngle;
                                listStopper.Add(stStopper);
                            }
                            ptMove = _brace.GetSettingPosition(dLinkAngle, saInfo.dLongLength, ptBasePoint, e_BRACE_TERMINAL_POSITION.start);
                            // 짧은변 윗면
                            for (int i = 0; i < stInfo.nStopperShortCnt; i++)
                            {
                                st_STOPPER stStopper = new st_STOPPER();
                                stStopper.strAreaName = Global.strLocation;
                                stStopper.pt3dPosition = _brace.GetSettingPosition(dLinkShortAngle, dLength * (i + 1), ptMove, e_BRACE_TERMINAL_POSITION.start);
                                stStopper.dAngle = dLinkShortAngle + _brace.DegreeToRadian(180);
                                listStopper.Add(stStopper);
                            }
                        }
                    }
                }
            }

            // The caller treats an empty list as missing or mismatched area data.
            return listStopper;
        }

        /// <summary>
        /// Inserts one block per stopper, passing Constants.strLayerStopper as the first argument
        /// to InsertBlock, at the stored point and rotation with a fixed scale of 1.0. It does not
        /// remove earlier stoppers, so callers clear the layer first.
        /// </summary>
        private void DrawStopper(List<st_STOPPER> listStopper)
        {
            double dScale = 1.0;
            foreach (var item in listStopper)
            {
                _brace.InsertBlock(Constants.strLayerStopper, item.pt3dPosition, item.dAngle, dScale, "");
            }
        }
        /// <summary>
        /// Positions are computed before anything is deleted. If the computation finds nothing, the
        /// message returns early and the stoppers already in the drawing stay untouched.
        /// </summary>
        private void btn_setStopper_Click(object sender, EventArgs e)
        {
            List<st_STOPPER> listStopper = SetStopperPosition();
            if (listStopper.Count == 0)
            {
                MessageBox.Show("펌프 영역 정보가 없거나 맞지 않습니다!", Constants.strProgramName);
                return;
            }

            // Clearing the stopper layer first keeps repeated placements from stacking duplicate
            // blocks.
            LayerClearRelatedStopper();

            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
            {
                return;
            }

            DrawStopper(listStopper);
            // The screen is refreshed and regenerated so the newly inserted blocks show without
            // user action.
            Application.UpdateScreen();
            acDoc.Editor.UpdateScreen();
            acDoc.Editor.Regen();
        }

        /// <summary>
        /// Writes the per-model legend data to a text file that is overwritten on each call. The
        /// first line is the area name and the second is the entry count. Each entry then adds four
        /// lines: legend table name, model, stopper count and anchor count. Two models therefore
        /// give 2 + 4 × 2 = 10 lines. Being async void, it cannot be awaited, and its caller
        /// continues once the first write yields.
        /// </summary>
        public async void SaveStopperEstimateData(Dictionary<string, st_STOPPER_LEGEND_INFO> dicStopperLegendInfo)
        {
            try
            {
                // save area name, pump, total length start
                string strFolder = Constants.strProgramFolderPath + Constants.strEstimateFolderName + "\\";
                // The estimate folder and then the project subfolder are created when missing, so
                // CreateText always has a directory to write into.
                var direInfo = new System.IO.DirectoryInfo(strFolder);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                strFolder += Global.strProjectName + "\\";
                direInfo = new System.IO.DirectoryInfo(strFolder);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                // One file per location under the project folder. Saving again for the same
                // location replaces the earlier file.
                string strFile = strFolder + Global.strLocation + "_스토퍼견적.dat";
                string strAreaName = Global.strLocation;

                using (IO.StreamWriter sw = IO.File.CreateText(strFile))
                {
                    await sw.WriteLineAsync(strAreaName);

                    await sw.WriteLineAsync(dicStopperLegendInfo.Count.ToString());

                    foreach (var stInfo in dicStopperLegendInfo.Values)
                    {
                        await sw.WriteLineAsync(stInfo.strLegendTableName);

                        await sw.WriteLineAsync(stInfo.strStopperModel);

                        await sw.WriteLineAsync(stInfo.nStopperCnt.ToString());

                        await sw.WriteLineAsync(stInfo.nAnchorCnt.ToString());
                    }                
                }
                // save area name, pump, total length end
            }
            catch (Exception)
            {
                // Any failure while creating folders or writing ends in this message. Nothing is
                // rethrown, and a partly written file may remain.
                MessageBox.Show("스토퍼 견적 데이터 파일 저장실패!", Constants.strProgramName);
            }

        }

        /// <summary>
        /// Produces the stopper outputs for the current location in a fixed order. It groups counts
        /// by model, draws the legend table, fills schedule rows per pump and legend cells per
        /// model, posts rows to the ERP when enabled, and saves the estimate file. It needs entries
        /// in both _dicTotPumpInfo and _dicArea. A missing pump entry shows a prompt, while a
        /// missing area entry returns silently.
        /// </summary>
        private void btn_outputLegend_Click(object sender, EventArgs e)
        {
            if (_dicTotPumpInfo.ContainsKey(Global.strLocation) == false)
            {
                MessageBox.Show("스토퍼를 배치하세요!", Constants.strProgramName);
                return;
            }

            st_AREA stArea = new st_AREA();
            if (_dicArea.ContainsKey(Global.strLocation))
            {
                stArea = _dicArea[Global.strLocation];
            }
            else
            {
                return;
            }

            // 1. build stopper count and build stopper count and anchor count dictionary
            Dictionary<string, st_STOPPER_LEGEND_INFO> dicStopperLegendInfo = new Dictionary<string, st_STOPPER_LEGEND_INFO>();
            // Every pump area adds the same per-area totals that SetStopperPosition's four loops
            // produce. Example: long 2 and short 1 give 6 stoppers per area, so two areas of one
            // model add up to 12.
            foreach (var stInfo in _dicTotPumpInfo[Global.strLocation].Values)
            {
                if (stInfo.listPumpArea != null)
                {
                    foreach (var saInfo in stInfo.listPumpArea)
                    {
                        string strModel = stInfo.strStopperModel;
                        int nStopperCnt = stInfo.nStopperLongCnt * 2;
                        nStopperCnt += stInfo.nStopperShortCnt * 2;

                        // Anchor counts follow the same two-sides-each rule, using the anchor
                        // counts per side.
                        int nAnchorCnt = stInfo.nAnchorLongCnt * 2;
                        nAnchorCnt += stInfo.nAnchorShortCnt * 2;
                        st_STOPPER_LEGEND_INFO stTmpInfo = new st_STOPPER_LEGEND_INFO();
                        // The entry is read, summed and stored back, so the total persists even if
                        // the legend info is a value type.
                        if (dicStopperLegendInfo.ContainsKey(strModel))
                        {
                            stTmpInfo = dicStopperLegendInfo[strModel];
                            stTmpInfo.nStopperCnt += nStopperCnt;
                            stTmpInfo.nAnchorCnt += nAnchorCnt;
                            dicStopperLegendInfo[strModel] = stTmpInfo;
                        }
                        else
                        {
                            // Keys are stopper models, so the legend ends up with one column per
                            // distinct model, and all of them share the same legend table name.
                            stTmpInfo.strLegendTableName = Constants.strLayerLegendStopper;
                            stTmpInfo.strStopperModel = stInfo.strStopperModel;
                            stTmpInfo.nStopperCnt = nStopperCnt;
                            stTmpInfo.nAnchorCnt = nAnchorCnt;
                            dicStopperLegendInfo.Add(strModel, stTmpInfo);
                        }
                    }
                }
            }

            // 2. draw stopper legend table
            Point3d ptInsert = new Point3d(0, 0, 0);
            // If the legend table cannot be drawn, the schedule, ERP upload and estimate file are
            // all skipped.
            if (DrawStopperLegendTable(dicStopperLegendInfo) == false)
            {
                return;
            }

            // Text height is 350 drawing units, scaled by the same dLegendScaleRate that scales
            // every offset below.
            double dFontSize = 350 * Global.dLegendScaleRate;
            string strLayerScheduleName = Constants.strLayerLegendStopperSchedule;  
            string strScheduleBlockName = strLayerScheduleName + "(헤드)";   

            // Rows are written only when the schedule head block exists in the area; ptInsert
            // receives its insertion point. Old MText on the schedule layer inside the area bounds
            // is deleted first, so a rerun replaces the rows instead of overlapping them.
            if (_myParent.IsExistBlock(_dicArea, Global.strLocation, strLayerScheduleName, strScheduleBlockName, out ptInsert))
            {
                int nTableIndex = 0;
                _myParent.DeleteLegendBlockMText(stArea.bb2d, strLayerScheduleName);
                foreach (var stInfo in _dicTotPumpInfo[Global.strLocation].Values)
                {
                    if (stInfo.listPumpArea == null || stInfo.listPumpArea.Count == 0)
                    {
                        continue;
                    }

                    string strPumpName = stInfo.strPumpName;
                    string strPumpUsage = stInfo.strUsage;
                    // The schedule always shows "-" in the pump type column.
                    string strPumpType = "-";
                    string strPumpLocation = stInfo.strLocation;
                    string strPumpKw = string.Format("{0:0.00}", stInfo.dKw);
                    string strPumpHp = string.Format("{0:0.00}", stInfo.dHp);
                    int nPumpCnt = stInfo.listPumpArea.Count;
                    // The schedule's stopper count is the per-area count times the number of
                    // areas. Example: long 2, short 1 and 3 areas give (4 + 2) × 3 = 18.
                    int nStopperCnt = ((stInfo.nStopperLongCnt * 2) + (stInfo.nStopperShortCnt * 2)) * nPumpCnt;

                    // 펌프명
                    Point3d ptTmp = new Point3d(ptInsert.X + (1550) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpName, dFontSize, strLayerScheduleName, 3);
                    // 펌프 개수
                    string strPumpCnt = nPumpCnt.ToString();
                    ptTmp = new Point3d(ptInsert.X + (4649) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpCnt, dFontSize, strLayerScheduleName, 3);
                    // 펌프 용도
                    ptTmp = new Point3d(ptInsert.X + (10472) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpUsage, dFontSize, strLayerScheduleName, 3);
                    // 펌프 형태
                    ptTmp = new Point3d(ptInsert.X + (16812) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpType, dFontSize, strLayerScheduleName, 3);
                    // 펌프 설치 층
                    ptTmp = new Point3d(ptInsert.X + (20899) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpLocation, dFontSize, strLayerScheduleName, 3);
                    // 펌프 Kw
                    ptTmp = new Point3d(ptInsert.X + (24469) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpKw, dFontSize, strLayerScheduleName, 3);
                    // 펌프 Hp
                    ptTmp = new Point3d(ptInsert.X + (27568) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strPumpHp, dFontSize, strLayerScheduleName, 3);
                    // 스토퍼 개수
                    string strStopperCnt = nStopperCnt.ToString();
                    ptTmp = new Point3d(ptInsert.X + (31177) * Global.dLegendScaleRate, ptInsert.Y - (((nTableIndex * 712.5) + 356.25) * Global.dLegendScaleRate), 0);
                    _myParent.CreateMText(ptTmp, 0, strStopperCnt, dFontSize, strLayerScheduleName, 3);
                    // The index advances only for pumps that have areas, so skipped pumps leave no
                    // empty row.
                    nTableIndex++;
                }
            }

            Point3d ptInsStopper = new Point3d(0, 0, 0);
            string strStopperLayerName = Constants.strLayerLegendStopper;
            // The stopper legend is located by a block whose name equals its layer name. Old text
            // inside the area bounds on that layer is removed before the new cells are written.
            if (_myParent.IsExistBlock(_dicArea, Global.strLocation, strStopperLayerName, strStopperLayerName, out ptInsStopper))
            {
                // 이전 스토퍼 삭제
                _myParent.DeleteLegendBlockMText(stArea.bb2d, strStopperLayerName);

                int nTableIndex = 0;
                foreach (var item in dicStopperLegendInfo.Values)
                {
                    string strStopperCnt = "";
                    double dSpace = 0;
                    strStopperCnt = item.nStopperCnt.ToString();
                    dSpace = 6836;
                    // Model columns start 3715 units right of the block and step 6836 apart. The
                    // count goes 374 units above the insertion point and the model name 2994
                    // above. Example: column 2 at scale 1 puts X at ptInsStopper.X + 17387. The
                    // text is created on strLayerScheduleName.
                    Point3d ptTmp = new Point3d(ptInsStopper.X + (3715 + dSpace * nTableIndex) * Global.dLegendScaleRate, ptInsStopper.Y + (374) * Global.dLegendScaleRate, 0);
                    _myParent.CreateMText(ptTmp, 0, strStopperCnt, dFontSize, strLayerScheduleName, 3);

                    string strStopperModel = item.strStopperModel;
                    ptTmp = new Point3d(ptInsStopper.X + (3715 + dSpace * nTableIndex) * Global.dLegendScaleRate, ptInsStopper.Y + (2994) * Global.dLegendScaleRate, 0);
                    _myParent.CreateMText(ptTmp, 0, strStopperModel, dFontSize, strLayerScheduleName, 3);
                    nTableIndex++;
                }
            }

            // write data to ERP start
            if (Global.bErpAuth)
            {                
                // The upload runs only when ERP access is authorized and a project id is set.
                if (Global.strProjectId != "")
                {
                    // create or get area id
                    if (Global.strAreaId != "")
                    {   // check area_id                    
                        // Asks the server whether the stored area id still exists. The reply is
                        // JSON with a "result" field.
                        string strPostData = "project_id=" + Global.strProjectId + "&area_id=" + Global.strAreaId +
                                            "&access_mode=app&mode=isvalid_area";
                        // JObject.Parse throws on a reply that is not JSON, and no handler here
                        // catches it, so the click handler ends with that exception.
                        JObject joResult = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData));
                        string strResult = joResult["result"].ToString();
                        if (strResult == "invalid")
                        {
                            // For an unknown area, a new one is created from the current plan
                            // file, brace index and user.
                            strPostData = "project_id=" + Global.strProjectId + "&area_name=" + Global.strLocation +
                                                   "&plan_filename=" + Global.strCurFileName + "&brace_useidx=" + Global.nArrangeBraceIdx.ToString() +
                                                   "&user_id=" + Global.strId + "&worker=" + Global.strUserName +
                                                   "&briredex_use=1" +
                                                   "&access_mode=app&mode=create_area";
                            joResult = JObject.Parse(Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData));
                            if (joResult["result"].ToString() == "success")
                            {
                                // The new area id is kept in Global and written to the location's
                                // config ini under SET_PROJECT/AREA_ID, so later runs reuse it
                                // instead of creating another area.
                                Global.strAreaId = joResult["data"].ToString();
                                
                                string strConfigFilePath = Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName+
                                                        "\\" + Global.strLocation + "\\" + Constants.strConfigIniFileName;
                                WritePrivateProfileString("SET_PROJECT", "AREA_ID", Global.strAreaId, strConfigFilePath);
                            }
                        }
                        else
                        {
                            // For a valid area, the stoppers already stored on the server are
                            // deleted first, so repeating this output does not duplicate rows
                            // there.
                            strPostData = "area_id=" + Global.strAreaId + "&access_mode=app&mode=delete_stopper";
                            Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);
                        }
                    }
                    

                    foreach (var stInfo in _dicTotPumpInfo[Global.strLocation].Values)
                    {
                        if (stInfo.listPumpArea == null || stInfo.listPumpArea.Count == 0)
                        {
                            continue;
                        }

                        // One row is posted per pump that has areas, with the same counts as the
                        // schedule. Here the pump type is sent as an empty string.
                        string strPumpName = stInfo.strPumpName;
                        string strStopperModel = stInfo.strStopperModel;
                        string strPumpUsage = stInfo.strUsage;
                        string strPumpType = "";                        
                        string strPumpKw = string.Format("{0:0.00}", stInfo.dKw);
                        string strPumpHp = string.Format("{0:0.00}", stInfo.dHp);
                        int nPumpCnt = stInfo.listPumpArea.Count;
                        int nStopperCnt = ((stInfo.nStopperLongCnt * 2) + (stInfo.nStopperShortCnt * 2)) * nPumpCnt;
                        
                        string strPostData = "project_id=" + Global.strProjectId + 
                                            "&area_id=" + Global.strAreaId +
                                            "&device_number_app=" + strPumpName +
                                            "&pump_qty_app=" + nPumpCnt.ToString() +
                                            "&stopper_usage_app=" + strPumpUsage +
                                            "&stopper_form_app=" + strPumpType +
                                            "&stopper_kw_app=" + strPumpKw +
                                            "&stopper_hp_app=" + strPumpHp +
                                            "&stopper_model_app=" + strStopperModel +
                                            "&stopper_qty_app=" + nStopperCnt.ToString() +
                                            "&worker=" + Global.strUserName +
                                            "&briredex_use=1" +
                                            "&access_mode=app&mode=create_stopper";
                        // The server's reply to each row is not read.
                        Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);
                    }
                }
            }
            // write data to ERP end

            SaveStopperEstimateData(dicStopperLegendInfo);
        }

        /// <summary>
        /// Exports the stopper bill workbook for the current project and location to a PDF beside
        /// it, then opens the PDF. The path is project folder / current file / Excel folder /
        /// project / stopper bill folder, and each missing level is created on the way. A missing
        /// workbook shows a message and returns with nothing opened. The finally block closes the
        /// workbook, quits Excel and releases the COM references on every exit path.
        /// </summary>
        private void ChangeExcelToPDF()
        {
            Excel.Application excelApplication = null;
            Excel.Workbooks workBooks = null;
            Excel.Workbook workBook = null;
            Excel.Worksheet worksheet = null;
            Excel.Worksheet copiedSheet = null;

            try
            {
                string strPath = Constants.strProjectFolderPath + Global.strCurFileName;
                var direInfo = new System.IO.DirectoryInfo(strPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                strPath = strPath + "\\" + Constants.strExcelFolderName;
                direInfo = new System.IO.DirectoryInfo(strPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                strPath = strPath + "\\" + Global.strProjectName;
                direInfo = new System.IO.DirectoryInfo(strPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                strPath = strPath + "\\" + Constants.strStopperBillFolderName;
                direInfo = new System.IO.DirectoryInfo(strPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                // Example file name: bill file name + "_" + project + "(" + location + ").xlsx".
                string strFile = strPath + "\\" + Constants.strStopperBillFileName + "_" + Global.strProjectName + "(" + Global.strLocation + ").xlsx";
                if (!System.IO.File.Exists(strFile))
                {
                    MessageBox.Show("스토퍼 계산서가 없습니다!", Constants.strProgramName);
                    return;
                }
                // The field records the workbook path before Excel is started, even if the export
                // later fails.
                _strExcelStopperBillFilePath = strFile;
                excelApplication = new Excel.Application();
                workBooks = excelApplication.Workbooks;
                workBook = (workBooks.Open(strFile));

                // Every ".xlsx" occurrence in the full path is replaced, not only the extension.
                string strPdf = strFile.Replace(".xlsx", ".pdf");
                workBook.ExportAsFixedFormat(Excel.XlFixedFormatType.xlTypePDF, strPdf);
                                
                Global.OpenFile(strPdf);

            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
            finally
            {
                if (workBook != null)
                {
                    // Closing with SaveChanges false leaves the workbook file as it was.
                    workBook.Close(false, Type.Missing, Type.Missing);
                }
                if (excelApplication != null)
                {
                    excelApplication.Quit();
                }
                // The references are released only after Quit. worksheet and copiedSheet are never
                // assigned in this method.
                Global.ReleaseExcelObject(worksheet);
                Global.ReleaseExcelObject(copiedSheet);
                Global.ReleaseExcelObject(workBook);
                Global.ReleaseExcelObject(workBooks);
                Global.ReleaseExcelObject(excelApplication);
            }
        }

        private void btn_outputPDF_Click(object sender, EventArgs e)
        {
            // Converts the current location's stopper bill to PDF and opens it.
            ChangeExcelToPDF();
        }

        private void btn_initStopper_Click(object sender, EventArgs e)
        {
            // Removes the stopper blocks without redrawing them.
            LayerClearRelatedStopper();
        }

        /// <summary>
        /// Deletes the entities on the pump layer for the area named in cmb_area. The document is
        /// locked because the call comes from a palette control rather than a command. The
        /// transaction is committed only when the layer table could be opened.
        /// </summary>
        private void LayerClearRelatedPump()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
            {
                return;
            }

            Database acCurDb = acDoc.Database;

            Editor ed = acDoc.Editor;

            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            foreach (ObjectId acObjId in acLyrTbl)
                            {
                                LayerTableRecord acLyrTblRec;
                                acLyrTblRec = acTrans.GetObject(acObjId, OpenMode.ForRead) as LayerTableRecord;
                                if (acLyrTblRec != null)
                                {
                                    if (acLyrTblRec.Name == Constants.strLayerPump)
                                    {
                                        // Deletion is delegated to DeleteEntitiesOnLayer, which
                                        // receives _dicArea and the area name from cmb_area.
                                        _brace.DeleteEntitiesOnLayer(_dicArea, cmb_area.Text, acLyrTblRec.Name);
                                    }
                                }
                            }
                            acTrans.Commit();
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        // CAD exceptions are written to the command line. Other exception types
                        // are not caught here.
                        ed.WriteMessage("\nException: " + ex.Message);
                    }
                }

                ed.Regen();
            }
        }

        /// <summary>
        /// Same procedure as LayerClearRelatedPump, applied to the stopper layer. It is called
        /// before placement and from the reset button.
        /// </summary>
        private void LayerClearRelatedStopper()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
            {
                return;
            }

            Database acCurDb = acDoc.Database;

            Editor ed = acDoc.Editor;

            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            foreach (ObjectId acObjId in acLyrTbl)
                            {
                                LayerTableRecord acLyrTblRec;
                                acLyrTblRec = acTrans.GetObject(acObjId, OpenMode.ForRead) as LayerTableRecord;
                                if (acLyrTblRec != null)
                                {
                                    if (acLyrTblRec.Name == Constants.strLayerStopper)
                                    {
                                        _brace.DeleteEntitiesOnLayer(_dicArea, cmb_area.Text, acLyrTblRec.Name);
                                    }
                                }
                            }
                            // Without the commit the transaction is disposed uncommitted, and its
                            // changes are rolled back.
                            acTrans.Commit();
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        ed.WriteMessage("\nException: " + ex.Message);
                    }
                }

                // Regen runs inside the document lock, after the transaction has ended.
                ed.Regen();
            }
        }
        /// <summary>
        /// Creates the same folder chain as ChangeExcelToPDF and opens the stopper bill folder, so
        /// the folder exists even before any bill has been written.
        /// </summary>
        private void btn_openFolder_Click(object sender, EventArgs e)
        {
            try
            {
                string strPath = Constants.strProjectFolderPath + Global.strCurFileName;
                var direInfo = new System.IO.DirectoryInfo(strPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                string strExcelFolderPath = strPath + "\\" + Constants.strExcelFolderName;
                direInfo = new System.IO.DirectoryInfo(strExcelFolderPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                string strExcelFolderName = Global.strProjectName;
                string strFolderPath = strExcelFolderPath + "\\" + strExcelFolderName;
                direInfo = new System.IO.DirectoryInfo(strFolderPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                string strStopperBillFolderPath = strFolderPath + "\\" + Constants.strStopperBillFolderName;
                direInfo = new System.IO.DirectoryInfo(strStopperBillFolderPath);
                if (direInfo.Exists == false)
                {
                    direInfo.Create();
                }

                Global.OpenFile(strStopperBillFolderPath);
            }
            catch (Exception ex)
            {
                // Any failure in creating or opening the folder is reported together with the
                // exception message.
                MessageBox.Show("폴더 열기 실패!\n" + ex.Message, Constants.strProgramName);
            }

        }

        #region 툴팁         
        /// <summary>
        /// The title is set on each hover because toolTip1 is shared by all these buttons and holds
        /// a single title for all of them.
        /// </summary>
        private void btn_TF_MouseHover(object sender, EventArgs e)
        {
            toolTip1.ToolTipTitle = "입상배관 최상부 시작점에 놓는 심볼(단축키:tf)";
            string strText = "최상층 상부와 아래로 각 2개층 하부마다 버팀대가 설치 됨";
            toolTip1.SetToolTip(this.btn_TF, strText);
        }

        /// <summary>
        /// Tooltip for the symbol button with shortcut tt.
        /// </summary>
        private void btn_TFN_MouseHover(object sender, EventArgs e)
        {
            toolTip1.ToolTipTitle = "입상배관 최상부 시작점에 놓는 심볼(단축키:tt)";

            string strText = "최상층 상부에만 버팀대가 설치 됨";
            toolTip1.SetToolTip(this.btn_TFN, strText);
        }

        /// <summary>
        /// The text covers two placements, at the start point and mid-pipe, separated by a line
        /// break.
        /// </summary>
        private void btn_BF_MouseHover(object sender, EventArgs e)
        {
            toolTip1.ToolTipTitle = "입상배관 최상부 시작점이나 배관 중간에 놓는 심볼(단축키:bf)";

            string strText = "시작점에 위치시: 최상층 상부와 하부, 아래로 각 1개층 하부마다 버팀대가 설치 됨\n" +
                            "중간에 위치시: 이 심볼을 기준으로 바로 윗층 하부와 아래로 각 1개층 하부마다 버팀대가 설치 됨";
            toolTip1.SetToolTip(this.btn_BF, strText);
        }

        /// <summary>
        /// Tooltip for the mid-pipe symbol button with shortcut bb.
        /// </summary>
        private void btn_BFN_MouseHover(object sender, EventArgs e)
        {
            toolTip1.ToolTipTitle = "입상배관 중간에 놓는 심볼(단축키:bb)";

            string strText = "이 심볼을 기준으로 바로 윗층 하부에만 버팀대가 설치 됨";
            toolTip1.SetToolTip(this.btn_BFN, strText);
        }

        /// <summary>
        /// Tooltip for the pipe end symbol button with shortcut ee.
        /// </summary>
        private void btn_END_MouseHover(object sender, EventArgs e)
        {
            toolTip1.ToolTipTitle = "배관 끝점에 놓는 심볼(단축키:ee)";

            string strText = "배관 끝에 지진분리이음 장치가 설치 됨";
            toolTip1.SetToolTip(this.btn_END, strText);
    }
        #endregion 툴팁 
        /// <summary>
        /// Opens a non-modal DetailViewForm beside this control. It keeps the form's width and
        /// makes it 20 pixels taller than the control.
        /// </summary>
        private void btn_detailView2_Click(object sender, EventArgs e)
        {
            DetailViewForm form = new DetailViewForm();

            // current location on screen
            Point ptCurLoc = this.Location;
            // this.Location is converted with this control's PointToScreen before the form's
            // position is derived from it.
            ptCurLoc = this.PointToScreen(ptCurLoc);

            // The form's left edge is the converted point's X plus this control's width, at the
            // same Y.
            Point ptShowLoc = new Point(ptCurLoc.X + this.Width, ptCurLoc.Y);
            form.Location = ptShowLoc;
            form.Size = new Size(form.Size.Width, this.Height + 20);
            form.Show();
        }
        #endregion 스토퍼 부분

        private void btn_head_Click(object sender, EventArgs e)
        {
            // Draws the head symbol using the brace scale type.
            DrawSymbol(Constants.strLayerHeadSymbol, e_SCALETYPE.Brace);
        }

        private void btn_nearSymbol_Click(object sender, EventArgs e)
        {
            // Draws the near symbol using the brace scale type.
            DrawSymbol(Constants.strLayerNearSymbol, e_SCALETYPE.Brace);
        }
    }
}
