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
        /// <summary>
        /// One file per area folder, tab-separated: a PUMP line per pump followed by an AREA line
        /// per pump outline (lengths, angles, centre, base corner).
        /// </summary>
        public void SavePumpData()
        {
            try
            {
                foreach (KeyValuePair<string, Dictionary<string, st_PUMP_INFO>> kvp in _dicTotPumpInfo)
                {
                    string strDir = GetAreaDirPath(kvp.Key);
                    Directory.CreateDirectory(strDir);
                    List<string> listLine = new List<string>();
                    foreach (st_PUMP_INFO st in kvp.Value.Values)
                    {
                        listLine.Add(string.Join("\t", "PUMP", st.strPumpName, st.strLocation, st.strFirePumpType, st.strUsage, st.strAnchorStandard, st.strStopperModel,
                            D(st.dKw), D(st.dHp), st.nStopperLongCnt, st.nStopperShortCnt, st.nAnchorLongCnt, st.nAnchorShortCnt));
                        if (st.listPumpArea == null) continue;
                        foreach (st_PUMP_AREA_INFO sa in st.listPumpArea)
                            listLine.Add(string.Join("\t", "AREA", D(sa.dLongLength), D(sa.dShortLength), D(sa.dLongAngle), D(sa.dShortAngle),
                                D(sa.ptPumpCenter.X), D(sa.ptPumpCenter.Y), D(sa.ptBasePoint.X), D(sa.ptBasePoint.Y)));
                    }
                    File.WriteAllLines(strDir + strPumpDataFileName, listLine);
                }
            }
            catch (System.Exception ex)
            {
                ZwApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nSavePumpData: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads back what SavePumpData wrote for each area of the drawing. Each outline is joined
        /// again to the polyline on the pump layer that starts at its base corner.
        /// </summary>
        public void LoadPumpData()
        {
            _dicTotPumpInfo.Clear();
            try
            {
                foreach (string strArea in _dicArea.Keys)
                {
                    string strFile = GetAreaDirPath(strArea) + strPumpDataFileName;
                    if (!File.Exists(strFile)) continue;
                    Dictionary<string, st_PUMP_INFO> dicPumpInfo = new Dictionary<string, st_PUMP_INFO>();
                    string strKey = null;
                    foreach (string strLine in File.ReadAllLines(strFile))
                    {
                        string[] s = strLine.Split('\t');
                        if (s[0] == "PUMP" && s.Length >= 13)
                        {
                            st_PUMP_INFO st = new st_PUMP_INFO();
                            st.strPumpName = s[1]; st.strLocation = s[2]; st.strFirePumpType = s[3]; st.strUsage = s[4];
                            st.strAnchorStandard = s[5]; st.strStopperModel = s[6]; st.dKw = D(s[7]); st.dHp = D(s[8]);
                            st.nStopperLongCnt = Convert.ToInt32(s[9]); st.nStopperShortCnt = Convert.ToInt32(s[10]);
                            st.nAnchorLongCnt = Convert.ToInt32(s[11]); st.nAnchorShortCnt = Convert.ToInt32(s[12]);
                            st.listPumpArea = new List<st_PUMP_AREA_INFO>();
                            strKey = st.strPumpName;
                            dicPumpInfo[strKey] = st;
                        }
                        else if (s[0] == "AREA" && s.Length >= 9 && strKey != null)
                        {
                            st_PUMP_AREA_INFO sa = new st_PUMP_AREA_INFO();
                            sa.dLongLength = D(s[1]); sa.dShortLength = D(s[2]); sa.dLongAngle = D(s[3]); sa.dShortAngle = D(s[4]);
                            sa.ptPumpCenter = new Point3d(D(s[5]), D(s[6]), 0);
                            sa.ptBasePoint = new Point3d(D(s[7]), D(s[8]), 0);
                            sa.polyline = FindPumpPolyline(sa.ptBasePoint);
                            if (sa.polyline != null) sa.polylineObjId = sa.polyline.ObjectId;
                            dicPumpInfo[strKey].listPumpArea.Add(sa);
                        }
                    }
                    _dicTotPumpInfo[strArea] = dicPumpInfo;
                }
            }
            catch (System.Exception ex)
            {
                ZwApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\nLoadPumpData: " + ex.Message);
            }
            FillPumpList();
        }

        private void FillPumpList()
        {
            cmb_pumpList.Items.Clear();
            if (!_dicTotPumpInfo.ContainsKey(Global.strLocation)) return;
            foreach (string strName in _dicTotPumpInfo[Global.strLocation].Keys)
                cmb_pumpList.Items.Add(strName);
            if (cmb_pumpList.Items.Count == 0) return;
            txt_pumpCnt.Text = cmb_pumpList.Items.Count.ToString();
            cmb_pumpList.SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen pump is the one the pump-area buttons label. Its data from the stopper
        /// workbook is shown on the command line; with auto zoom the view goes to its first outline.
        /// </summary>
        private void cmb_pumpList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmb_pumpList.SelectedIndex < 0 || !_dicTotPumpInfo.ContainsKey(Global.strLocation) ||
                !_dicTotPumpInfo[Global.strLocation].ContainsKey(cmb_pumpList.Text)) return;
            st_PUMP_INFO st = _dicTotPumpInfo[Global.strLocation][cmb_pumpList.Text];
            ZwApp.DocumentManager.MdiActiveDocument?.Editor.WriteMessage("\n펌프 " + st.strPumpName + ": " + st.strUsage + ", 모델 " + st.strStopperModel +
                ", 스토퍼(장변/단변) " + st.nStopperLongCnt + "/" + st.nStopperShortCnt + ", 앵커(장변/단변) " + st.nAnchorLongCnt + "/" + st.nAnchorShortCnt);
            if (Global.bAutoZoom && st.listPumpArea != null && st.listPumpArea.Count > 0)
                _myParent.Zoom(st.listPumpArea[0].ptPumpCenter, Math.Max(st.listPumpArea[0].dLongLength, 1000));
        }

        private Polyline FindPumpPolyline(Point3d ptBase)
        {
            Polyline plFound = null;
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return null;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTableRecord btr = tr.GetObject(doc.Database.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in btr)
                {
                    Polyline pl = tr.GetObject(id, OpenMode.ForRead) as Polyline;
                    if (pl == null || pl.Layer != Constants.strLayerPump || pl.NumberOfVertices < 3) continue;
                    Point2d pt = pl.GetPoint2dAt(0);
                    if (Math.Abs(pt.X - ptBase.X) < 0.001 && Math.Abs(pt.Y - ptBase.Y) < 0.001) plFound = pl;
                }
                tr.Commit();
            }
            return plFound;
        }

        /// <summary>
        /// Takes the outline just drawn (the last entity, a polyline on the pump layer) as an outline
        /// of the pump: its first corner is the base point, the two edges from it give the long and
        /// short sides. The outline is added to the pump of the current area. Returns the centre for
        /// the label; the angle follows the long side, turned to read upright. Without such an
        /// outline (rectangle cancelled) nothing is added and the origin is returned.
        /// </summary>
        public Point3d SetPumpBound(string strPumpName, out double dAngle)
        {
            dAngle = 0;
            Polyline pl = null;
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return new Point3d(0, 0, 0);
            PromptSelectionResult psr = doc.Editor.SelectLast();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                if (psr.Status == PromptStatus.OK && psr.Value.Count == 1)
                {
                    Polyline plTemp = tr.GetObject(psr.Value[0].ObjectId, OpenMode.ForRead) as Polyline;
                    if (plTemp != null && plTemp.Layer == Constants.strLayerPump && plTemp.NumberOfVertices >= 3) pl = plTemp;
                }
                tr.Commit();
            }
            if (pl == null) return new Point3d(0, 0, 0);

            Point2d p0 = pl.GetPoint2dAt(0), p1 = pl.GetPoint2dAt(1), p3 = pl.GetPoint2dAt(pl.NumberOfVertices - 1);
            if (Math.Abs(p3.X - p0.X) < 0.001 && Math.Abs(p3.Y - p0.Y) < 0.001)
                p3 = pl.GetPoint2dAt(pl.NumberOfVertices - 2);
            double dX1 = p1.X - p0.X, dY1 = p1.Y - p0.Y, dX2 = p3.X - p0.X, dY2 = p3.Y - p0.Y;
            double dLen1 = Math.Sqrt(dX1 * dX1 + dY1 * dY1), dLen2 = Math.Sqrt(dX2 * dX2 + dY2 * dY2);
            double dAng1 = (Math.Atan2(dY1, dX1) + 2 * Math.PI) % (2 * Math.PI), dAng2 = (Math.Atan2(dY2, dX2) + 2 * Math.PI) % (2 * Math.PI);
            bool bFirstLong = dLen1 >= dLen2;

            st_PUMP_AREA_INFO sa = new st_PUMP_AREA_INFO();
            sa.dLongLength = bFirstLong ? dLen1 : dLen2;
            sa.dShortLength = bFirstLong ? dLen2 : dLen1;
            sa.dLongAngle = bFirstLong ? dAng1 : dAng2;
            sa.dShortAngle = bFirstLong ? dAng2 : dAng1;
            sa.ptBasePoint = new Point3d(p0.X, p0.Y, 0);
            sa.ptPumpCenter = new Point3d(p0.X + (dX1 + dX2) / 2, p0.Y + (dY1 + dY2) / 2, 0);
            sa.polyline = pl;
            sa.polylineObjId = pl.ObjectId;

            if (_dicTotPumpInfo.ContainsKey(Global.strLocation) && _dicTotPumpInfo[Global.strLocation].ContainsKey(strPumpName))
            {
                st_PUMP_INFO st = _dicTotPumpInfo[Global.strLocation][strPumpName];
                if (st.listPumpArea == null) st.listPumpArea = new List<st_PUMP_AREA_INFO>();
                st.listPumpArea.Add(sa);
                _dicTotPumpInfo[Global.strLocation][strPumpName] = st;
            }

            dAngle = sa.dLongAngle;
            if (dAngle > Math.PI / 2 && dAngle <= Math.PI * 3 / 2) dAngle -= Math.PI;
            return sa.ptPumpCenter;
        }
    }
}
