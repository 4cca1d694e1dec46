using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwApp = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetPrivateProfileString(string section,
            string key, string def, StringBuilder retVal,
            int size, string filePath);

        private const int VK_2 = 0x32;
        private const int WM_KEYDOWN = 0x100;
        private const string strPumpDataFileName = "PumpData.dat";
        private const string strBraceDataFileName = "BraceData.dat";

        private ListViewItem _curItem;
        private ListViewItem.ListViewSubItem _curSubItem;
        private bool _bCancel;
        private bool _bCreateDoc;
        private string _strSelArea = "";
        private string _strHotKey = "";

        public bool Calculate { get; set; }
        public Dictionary<string, List<st_BRACE_SET_INFO>> DicTotBrace => _brace.DicTotBrace;
        public Dictionary<string, List<st_LINE_INFO>> DicTotLineInfo => _brace.DicTotLineInfo;
        public Dictionary<string, List<st_BRANCH_FIXTURE_INFO>> DicTotBranchFixture => _brace.DicTotBranchFixture;
        public Dictionary<string, st_AREA> DicTotArea => _dicArea;
        public Dictionary<string, Dictionary<string, st_BRACE_LEGEND_INFO>> DicBraceLegend => _dicBraceLegend;
        public Dictionary<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>> DicFixtureLegend => _dicFixtureLegend;
        public Dictionary<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>> DicEarthQuakeJointLegend => _dicEarthQuakeJointLegend;
        public Dictionary<string, Dictionary<string, st_STOPPER_LEGEND_INFO>> DicStopperLegend => _dicStopperLegend;

        #region Brace 연결
        public int GetArrangeBraceIdx(string strLocation)
        {
            return _dicTotArrangeBraceIdx.ContainsKey(strLocation) ? _dicTotArrangeBraceIdx[strLocation] : Global.nArrangeBraceIdx;
        }

        public void SetCmbAreaText(string strLocation)
        {
            cmb_area.Text = strLocation;
        }

        public void AddBrace(string strAreaName, int nSelIdx, int nAddMode, e_BRACE_TYPE eBraceType, int nAddBraceDist, bool bReset)
        {
            _brace.AddBrace(_dicArea, strAreaName, nSelIdx, nAddMode, eBraceType, nAddBraceDist, bReset);
        }

        public void MoveBrace(string strAreaName, int nSelIdx, e_DIRECTION eDir, double dDist, bool bReset)
        {
            _brace.MoveBrace(_dicArea, strAreaName, nSelIdx, eDir, dDist, bReset);
        }

        public void ClearBraceData()
        {
            _brace?.ClearBraceData();
        }
        #endregion

        #region 화면 이벤트
        private void btn_setting_Click(object sender, EventArgs e)
        {
            new SettingForm().ShowDialog();
            LoadConfigIni();
        }

        private void btn_pipe_Click(object sender, EventArgs e)
        {
            if (btn_pipe.Text == "가지배관")
                InitBranchPipeList();
            else
                InitMainPipeList();
        }

        /// <summary>
        /// A new area is a rectangle of two picked corners on its own area layer, named 구역1,
        /// 구역2, ... (renamed in the area list). It is listed last and becomes current; a
        /// cancelled rectangle leaves no layer behind.
        /// </summary>
        private void btn_addArea_Click(object sender, EventArgs e)
        {
            int n = 1;
            while (_dicArea.ContainsKey("구역" + n) || _myParent.IsExistLayer(Constants.strAreaBeforeString + "구역" + n)) n++;
            string strName = "구역" + n;
            string strPrevLayer = _myParent.GetCurrentLayer();
            _myParent.SetCurrentLayer(Constants.strAreaBeforeString + strName, true);
            _myParent.DrawRectangle(0);
            Global.bDrawArea = false;
            _myParent.SetCurrentLayer(strPrevLayer, true);

            ListViewItem[] arrItem = new ListViewItem[listView_area.Items.Count];
            listView_area.Items.CopyTo(arrItem, 0);
            _strSelArea = Global.strLocation;
            LoadAreaDataOfLayer();
            // The listed areas keep their order and checks on screen ([AREA_LIST] is written only on save).
            for (int i = arrItem.Length - 1; i >= 0; i--)
            {
                int nIdx = cmb_area.Items.IndexOf(arrItem[i].Text);
                if (nIdx < 0) continue;
                listView_area.Items.RemoveAt(nIdx);
                cmb_area.Items.RemoveAt(nIdx);
                listView_area.Items.Insert(0, arrItem[i]);
                cmb_area.Items.Insert(0, arrItem[i].Text);
            }
            cmb_area.Text = Global.strLocation;
            if (cmb_area.Items.Contains(strName))
                cmb_area.Text = strName;
            else
                _myParent.EraseLayer(Constants.strAreaBeforeString + strName);
        }

        private void btn_modifySetBrace_Click(object sender, EventArgs e)
        {
            if (cmb_area.Text == "")
            {
                MessageBox.Show("구역을 선택하세요!", Constants.strProgramName);
                return;
            }
            new BraceInfoForm(this).Show();
        }

        /// <summary>
        /// Selecting another area makes it current and loads its settings. Reselecting the current
        /// area (the reorder buttons do so) does nothing.
        /// </summary>
        private void cmb_area_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmb_area.SelectedIndex < 0 || cmb_area.SelectedItem.ToString() == Global.strLocation) return;
            Global.strLocation = cmb_area.SelectedItem.ToString();
            LoadConfigIni();
            FillPumpList();
            ShowAreaLayer();
            if (Global.bAutoZoom && _dicArea.ContainsKey(Global.strLocation))
            {
                BoundBlock2d bb = _dicArea[Global.strLocation].bb2d;
                _myParent.Zoom(new Point3d(bb.BasePoint.X + bb.Direction1.X / 2, bb.BasePoint.Y + bb.Direction2.Y / 2, 0), Math.Max(bb.Direction1.Length, bb.Direction2.Length) * 0.6);
            }
        }

        private void chk_showArea_CheckedChanged(object sender, EventArgs e)
        {
            ShowAreaLayer();
        }

        private void chk_showAllArea_CheckedChanged(object sender, EventArgs e)
        {
            ShowAreaLayer();
        }

        /// <summary>
        /// Every area layer is shown when "show all" is checked; otherwise only the current area's,
        /// and only when "show area" is checked.
        /// </summary>
        private void ShowAreaLayer()
        {
            if (_myParent == null) return;
            foreach (string strName in _dicArea.Keys)
            {
                bool bOn = chk_showAllArea.Checked || (chk_showArea.Checked && strName == Global.strLocation);
                _myParent.TurnLayerOn(Constants.strAreaBeforeString + strName, bOn, false);
            }
            _myParent.UpdateScreen();
        }

        /// <summary>
        /// Gives the pipes on the main and branch layers the global widths of the settings, or
        /// width 0 when unchecked.
        /// </summary>
        private void chk_lineGlobalWidth_CheckedChanged(object sender, EventArgs e)
        {
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            List<string> listMain = new List<string>(Constants.strArrLayerLine);
            List<string> listBranch = new List<string>(Constants.strArrLayerBranchLine);
            using (doc.LockDocument())
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in btr)
                {
                    Polyline pl = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                    if (pl == null || (!listMain.Contains(pl.Layer) && !listBranch.Contains(pl.Layer))) continue;
                    pl.UpgradeOpen();
                    pl.ConstantWidth = !chk_lineGlobalWidth.Checked ? 0 : listMain.Contains(pl.Layer) ? Global.dMainLineGlobalWidth : Global.dBranchLineGlobalWidth;
                }
                tr.Commit();
            }
            _myParent?.UpdateScreen();
        }

        /// <summary>
        /// Paints each tab caption centred, black on the selected tab and grey on the others.
        /// </summary>
        public void tabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabControl tc = sender as TabControl;
            TabPage page = tc.TabPages[e.Index];
            using (SolidBrush brush = new SolidBrush(page.BackColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
            Color color = (e.State & DrawItemState.Selected) != 0 ? Color.Black : Color.DimGray;
            TextRenderer.DrawText(e.Graphics, page.Text, tc.Font, e.Bounds, color, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// Key presses of the CAD windows. While a pipe is drawn, Esc ends the continued drawing,
        /// Backspace undoes the last segment, Space/Enter mark a repeated command and digits a typed
        /// point. Two letters typed in a row insert a riser symbol (tf, tt, bf, bb, ee) once signed in.
        /// </summary>
        public void KeyboardHookHandler(object sender, PreTranslateMessageEventArgs e)
        {
            if (e.Message.message != WM_KEYDOWN) return;
            if (ContainsFocus && (ActiveControl is TextBox || ActiveControl is ComboBox)) return;
            int nKey = (int)e.Message.wParam;

            if (Global.bDrawLine)
            {
                if (nKey == (int)Keys.Escape)
                {
                    Global.bDrawLine = false;
                    Global.bRLine = false;
                    Global.bInputKey = false;
                    _myParent.SendESC();
                    e.Handled = true;
                }
                else if (nKey == (int)Keys.Back)
                {
                    _myParent.SendBackSpace();
                    e.Handled = true;
                }
                else if (nKey == (int)Keys.Space || nKey == (int)Keys.Return)
                    Global.bCmdStart = true;
                else if ((nKey >= (int)Keys.D0 && nKey <= (int)Keys.D9) || (nKey >= (int)Keys.NumPad0 && nKey <= (int)Keys.NumPad9))
                    Global.bInputKey = true;
            }
            Global.nPrevKey = nKey;

            if (!Global.bAuth || nKey < (int)Keys.A || nKey > (int)Keys.Z)
            {
                _strHotKey = "";
                return;
            }
            _strHotKey += (char)(nKey + 32);
            if (_strHotKey.Length > 2) _strHotKey = _strHotKey.Substring(_strHotKey.Length - 2);

            string strBlockName = "";
            switch (_strHotKey)
            {
                case "tf": strBlockName = Constants.strLayerTFSymbol; break;
                case "tt": strBlockName = Constants.strLayerTFNSymbol; break;
                case "bf": strBlockName = Constants.strLayerBFSymbol; break;
                case "bb": strBlockName = Constants.strLayerBFNSymbol; break;
                case "ee": strBlockName = Constants.strLayerEndSymbol; break;
                default: return;
            }
            _strHotKey = "";
            e.Handled = true;
            DrawSymbol(strBlockName, e_SCALETYPE.Legend);
        }

        /// <summary>
        /// Inserts the symbol block from the standard block library at a picked point, on the layer
        /// named like the block.
        /// </summary>
        public void DrawSymbol(string strBlockName, e_SCALETYPE eScaleType)
        {
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            doc.Window.Focus();
            PromptPointResult ppr = doc.Editor.GetPoint(new PromptPointOptions("\n심볼 삽입점을 선택하세요: "));
            if (ppr.Status != PromptStatus.OK) return;
            double dScale = eScaleType == e_SCALETYPE.Legend ? Global.dLegendScaleRate : Global.dBraceScaleRate;
            _myParent.CreateLayer(strBlockName, true);
            _myParent.InsertBlock(strBlockName, ppr.Value, 0, dScale, "");
        }
        #endregion

        #region 로드/저장
        private static string D(double dValue) => dValue.ToString(CultureInfo.InvariantCulture);
        private static double D(string strValue) => double.Parse(strValue, CultureInfo.InvariantCulture);

        private string GetAreaDirPath(string strArea)
        {
            return Constants.strProjectFolderPath + Global.strCurFileName + "\\" + Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + strArea + "\\";
        }

        private string GetDwgIniPath()
        {
            return Constants.strProjectFolderPath + (Global.strCurFileName ?? "").Replace(".dwg", ".ini");
        }

        /// <summary>
        /// Reads the drawing ini that SaveData writes. The drawing name comes from the active
        /// document's window title.
        /// </summary>
        public void LoadIni()
        {
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc != null)
                Global.strCurFileName = Path.GetFileName(doc.Window.Text.Replace(".DWG", ".dwg"));
            string strPath = GetDwgIniPath();
            StringBuilder sb = new StringBuilder(256);

            GetPrivateProfileString("SET_PROJECT", "NAME", "", sb, sb.Capacity, strPath);
            Global.strProjectName = sb.ToString();

            for (int i = 0; i < _arrColor.Length; i++)
            {
                GetPrivateProfileString("MAIN_PIPE", "COLOR_" + Constants.strArrLayerLine[i].Substring(3), (i + 1).ToString(), sb, sb.Capacity, strPath);
                _arrColor[i] = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ZwSoft.ZwCAD.Colors.ColorMethod.ByAci, Convert.ToInt16(sb.ToString()));
                if (_arrPicBox[i] != null) _arrPicBox[i].BackColor = _arrColor[i].ColorValue;
            }
            for (int i = 0; i < _arrColorBranch.Length; i++)
            {
                GetPrivateProfileString("BRANCH_PIPE", "COLOR_" + Constants.strArrLayerBranchLine[i].Substring(3), (i + 1).ToString(), sb, sb.Capacity, strPath);
                _arrColorBranch[i] = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ZwSoft.ZwCAD.Colors.ColorMethod.ByAci, Convert.ToInt16(sb.ToString()));
                if (_arrPicBoxBranch[i] != null) _arrPicBoxBranch[i].BackColor = _arrColorBranch[i].ColorValue;
            }

            GetPrivateProfileString("AREA", "SHOW", "True", sb, sb.Capacity, strPath);
            chk_showArea.Checked = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("AREA", "SHOWALL", "False", sb, sb.Capacity, strPath);
            chk_showAllArea.Checked = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("AREA", "GLOBAL_WIDTH", "False", sb, sb.Capacity, strPath);
            chk_lineGlobalWidth.Checked = Convert.ToBoolean(sb.ToString());
            GetPrivateProfileString("AREA", "AUTO_ZOOM", "False", sb, sb.Capacity, strPath);
            chk_autoZoom.Checked = Convert.ToBoolean(sb.ToString());
            Global.bAutoZoom = chk_autoZoom.Checked;
            GetPrivateProfileString("AREA", "SEL_TEXT", "", sb, sb.Capacity, strPath);
            _strSelArea = sb.ToString();
        }

        /// <summary>
        /// Areas are the polylines on the layers named strAreaBeforeString + area name. They are
        /// listed in the order SaveAreaData kept, new ones after, and the area the drawing ini
        /// names (else the first) becomes current.
        /// </summary>
        public void LoadAreaDataOfLayer()
        {
            _dicArea.Clear();
            cmb_area.Items.Clear();
            listView_area.Items.Clear();
            Global.strLocation = "";

            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            string strPrefix = Constants.strAreaBeforeString;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in btr)
                {
                    Polyline pl = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                    if (pl == null || pl.NumberOfVertices < 2 || !pl.Layer.StartsWith(strPrefix) || pl.Layer.Length == strPrefix.Length) continue;
                    string strName = pl.Layer.Substring(strPrefix.Length);
                    if (_dicArea.ContainsKey(strName)) continue;

                    double dMinX = double.MaxValue, dMinY = double.MaxValue, dMaxX = double.MinValue, dMaxY = double.MinValue;
                    for (int i = 0; i < pl.NumberOfVertices; i++)
                    {
                        Point2d pt = pl.GetPoint2dAt(i);
                        dMinX = Math.Min(dMinX, pt.X); dMinY = Math.Min(dMinY, pt.Y);
                        dMaxX = Math.Max(dMaxX, pt.X); dMaxY = Math.Max(dMaxY, pt.Y);
                    }
                    st_AREA stArea = new st_AREA();
                    stArea.strName = strName;
                    stArea.bb2d = new BoundBlock2d(new Point2d(dMinX, dMinY), new Point2d(dMaxX, dMaxY));
                    stArea.polyline = pl;
                    _dicArea.Add(strName, stArea);
                }
                tr.Commit();
            }

            List<string> listName = new List<string>();
            StringBuilder sb = new StringBuilder(256);
            string strPath = GetDwgIniPath();
            GetPrivateProfileString("AREA_LIST", "COUNT", "0", sb, sb.Capacity, strPath);
            int nCount = Convert.ToInt32(sb.ToString());
            for (int i = 0; i < nCount; i++)
            {
                GetPrivateProfileString("AREA_LIST", "AREA_" + i, "", sb, sb.Capacity, strPath);
                if (_dicArea.ContainsKey(sb.ToString()) && !listName.Contains(sb.ToString()))
                    listName.Add(sb.ToString());
            }
            foreach (string strName in _dicArea.Keys)
                if (!listName.Contains(strName)) listName.Add(strName);

            foreach (string strName in listName)
            {
                cmb_area.Items.Add(strName);
                listView_area.Items.Add(strName);
            }
            if (listName.Count > 0)
                cmb_area.Text = listName.Contains(_strSelArea) ? _strSelArea : listName[0];
        }

        /// <summary>
        /// Id, password and auto-login flag from the [LOGIN] section of Program.ini in the program
        /// folder.
        /// </summary>
        public void LoadLoginInfo()
        {
            string strPath = Constants.strProgramFolderPath + "Program.ini";
            StringBuilder sb = new StringBuilder(256);
            GetPrivateProfileString("LOGIN", "ID", "", sb, sb.Capacity, strPath);
            Global.strId = sb.ToString();
            GetPrivateProfileString("LOGIN", "PW", "", sb, sb.Capacity, strPath);
            Global.strPw = sb.ToString();
            GetPrivateProfileString("LOGIN", "AUTO_LOGIN", "False", sb, sb.Capacity, strPath);
            bool bAutoLogin;
            Global.bAutoLogin = bool.TryParse(sb.ToString().Trim(), out bAutoLogin) && bAutoLogin;
        }

        public BoundBlock2d GetCurAreaBound()
        {
            return _dicArea.ContainsKey(Global.strLocation) ? _dicArea[Global.strLocation].bb2d : new BoundBlock2d();
        }

        /// <summary>
        /// Moves everything on the old area layer onto a new layer of the same colour, and renames
        /// the area in the area list and the combo box.
        /// </summary>
        public void RenameAreaOfLayer(string strOldLayerName, string strNewLayerName)
        {
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            _myParent.CreateLayer(strNewLayerName, true);
            using (doc.LockDocument())
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                LayerTable lt = tr.GetObject(doc.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (lt.Has(strOldLayerName) && lt.Has(strNewLayerName))
                {
                    LayerTableRecord ltrOld = tr.GetObject(lt[strOldLayerName], OpenMode.ForRead) as LayerTableRecord;
                    LayerTableRecord ltrNew = tr.GetObject(lt[strNewLayerName], OpenMode.ForWrite) as LayerTableRecord;
                    ltrNew.Color = ltrOld.Color;
                }
                BlockTable bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in btr)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null || ent.Layer != strOldLayerName) continue;
                    ent.UpgradeOpen();
                    ent.Layer = strNewLayerName;
                }
                tr.Commit();
            }

            string strOld = strOldLayerName.Substring(Constants.strAreaBeforeString.Length);
            string strNew = strNewLayerName.Substring(Constants.strAreaBeforeString.Length);
            if (_dicArea.ContainsKey(strOld) && !_dicArea.ContainsKey(strNew))
            {
                st_AREA stArea = _dicArea[strOld];
                _dicArea.Remove(strOld);
                _dicArea.Add(strNew, stArea);
            }
            if (Global.strLocation == strOld)
                Global.strLocation = strNew;
            int nIdx = cmb_area.Items.IndexOf(strOld);
            if (nIdx > -1)
                cmb_area.Items[nIdx] = listView_area.Items[nIdx].Text = strNew;
            cmb_area.Text = Global.strLocation;
        }

        /// <summary>
        /// Keeps the order of the area list in the drawing ini ([AREA_LIST] COUNT, AREA_n).
        /// </summary>
        public void SaveAreaData()
        {
            try
            {
                string strPath = GetDwgIniPath();
                WritePrivateProfileString("AREA_LIST", "COUNT", listView_area.Items.Count.ToString(), strPath);
                for (int i = 0; i < listView_area.Items.Count; i++)
                    WritePrivateProfileString("AREA_LIST", "AREA_" + i, listView_area.Items[i].Text, strPath);
            }
            catch (System.Exception ex)
            {
                ZwApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nSaveAreaData: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the area's brace positions (index, name, type, caliber, x, y, angle, line index)
        /// as one comma-separated line each into the area folder.
        /// </summary>
        public void SaveBraceData(string strLocation)
        {
            try
            {
                if (_brace == null || string.IsNullOrEmpty(strLocation) || !_brace.DicTotBrace.ContainsKey(strLocation)) return;
                string strDir = GetAreaDirPath(strLocation);
                Directory.CreateDirectory(strDir);
                List<string> listLine = new List<string>();
                foreach (st_BRACE_SET_INFO st in _brace.DicTotBrace[strLocation])
                    listLine.Add(string.Join(",", st.nIdx, st.strBraceName, (int)st.eBraceType, st.strCaliber, D(st.pt3dBrace.X), D(st.pt3dBrace.Y), D(st.dBraceAngle), st.nLineIdx));
                File.WriteAllLines(strDir + strBraceDataFileName, listLine);
            }
            catch (System.Exception ex)
            {
                ZwApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nSaveBraceData: " + ex.Message);
            }
        }

        #endregion
    }
}
