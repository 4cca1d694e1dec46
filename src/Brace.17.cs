using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    /// <summary>
    /// The area's input for the placement engine and the reverse calculation (pipe runs, symbol
    /// points, hand-placed braces), the placement job (P10) and the drawing of an area's braces.
    /// </summary>
    internal partial class Brace
    {
        /// <summary>
        /// Reads the area strAreaName of the drawing. listLine: the main pipes (Constants.
        /// strArrLayerLine) lying inside the area bound, as straight runs, each one
        /// DBObjectCollection of its segments (polylines taken apart into Lines kept in memory);
        /// segments are chained end to start (a new chain starts at a segment no other ends at,
        /// earliest drawn first) and a chain is cut into runs where it turns. The symbol points are
        /// the insertion points of the blocks on their layers inside the area: valve = head symbol
        /// (BR_Head), near = near-pipe symbol (BR_Near, also the except points: one symbol kind),
        /// connect = BR_CONNECT. listBrace: the brace blocks in the area (names holding "버팀대" or
        /// "수직사방향"). Returns false when the area is unknown or holds no pipe.
        /// </summary>
        public bool GatherAreaInput(Dictionary<string, st_AREA> dicArea, string strAreaName, out List<DBObjectCollection> listLine,
            out List<Point3d> listValvePt, out List<Point3d> listNearPt, out List<Point3d> listConnectPt, out List<st_BRACE_SET_INFO> listBrace)
        {
            listLine = new List<DBObjectCollection>();
            listValvePt = new List<Point3d>();
            listNearPt = new List<Point3d>();
            listConnectPt = new List<Point3d>();
            listBrace = new List<st_BRACE_SET_INFO>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null || dicArea == null || !dicArea.ContainsKey(strAreaName)) return false;
            BoundBlock2d bb2d = dicArea[strAreaName].bb2d;

            List<Line> listSeg = new List<Line>();
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in ms)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;
                    if (Array.IndexOf(Constants.strArrLayerLine, ent.Layer) >= 0)
                    {
                        List<Point3d> listPt = new List<Point3d>();
                        if (ent is Line line) listPt.AddRange(new[] { line.StartPoint, line.EndPoint });
                        else if (ent is Polyline pl)
                        {
                            for (int i = 0; i < pl.NumberOfVertices; i++) listPt.Add(pl.GetPoint3dAt(i));
                            if (pl.Closed && listPt.Count > 2) listPt.Add(listPt[0]);
                        }
                        for (int i = 0; i + 1 < listPt.Count; i++)
                        {
                            if (IsEqualToPoint(listPt[i], listPt[i + 1], 0) || !bb2d.Contains(To2d(listPt[i])) || !bb2d.Contains(To2d(listPt[i + 1]))) continue;
                            listSeg.Add(new Line(listPt[i], listPt[i + 1]) { Layer = ent.Layer });
                        }
                    }
                    else if (ent is BlockReference br && bb2d.Contains(To2d(br.Position)))
                    {
                        string strName = br.Name;
                        if (br.Layer == Constants.strLayerHeadSymbol || strName == Constants.strLayerHeadSymbol) listValvePt.Add(br.Position);
                        else if (br.Layer == Constants.strLayerNearSymbol || strName == Constants.strLayerNearSymbol) listNearPt.Add(br.Position);
                        else if (br.Layer == Constants.strLayerConnectSymbol || strName == Constants.strLayerConnectSymbol) listConnectPt.Add(br.Position);
                        else if (strName.Contains("버팀대") || strName.Contains("수직사방향"))
                            listBrace.Add(ReadBraceBlock(strAreaName, strName, br.Position, br.Rotation));
                    }
                }
                tr.Commit();
            }

            foreach (List<Line> listRun in ChainRuns(listSeg))
            {
                DBObjectCollection coll = new DBObjectCollection();
                foreach (Line line in listRun) coll.Add(line);
                listLine.Add(coll);
            }
            return listLine.Count > 0;
        }

        /// <summary>
        /// Chains the segments end to start and cuts the chains where the direction changes.
        /// </summary>
        public List<List<Line>> ChainRuns(List<Line> listSeg)
        {
            List<List<Line>> listRuns = new List<List<Line>>();
            bool[] bUsed = new bool[listSeg.Count];
            for (int n = 0; n < listSeg.Count; n++)
            {
                // The earliest unused segment that no other unused segment runs into starts a
                // chain; a closed loop starts at its earliest segment.
                int nHead = -1;
                for (int i = 0; i < listSeg.Count && nHead < 0; i++)
                {
                    if (bUsed[i]) continue;
                    bool bFed = false;
                    for (int j = 0; j < listSeg.Count && !bFed; j++)
                        bFed = j != i && !bUsed[j] && IsEqualToPoint(listSeg[j].EndPoint, listSeg[i].StartPoint, 0);
                    if (!bFed) nHead = i;
                }
                if (nHead < 0) nHead = Array.IndexOf(bUsed, false);
                if (nHead < 0) break;

                List<Line> listRun = new List<Line>();
                int nCur = nHead;
                while (nCur >= 0)
                {
                    bUsed[nCur] = true;
                    Line cur = listSeg[nCur];
                    if (listRun.Count > 0 && !CompareToRadian(listRun[listRun.Count - 1].Angle, cur.Angle))
                    {
                        listRuns.Add(listRun);
                        listRun = new List<Line>();
                    }
                    listRun.Add(cur);

                    // The next segment starts where this one ends; a straight continuation wins
                    // over a turn.
                    int nNext = -1;
                    for (int j = 0; j < listSeg.Count; j++)
                    {
                        if (bUsed[j] || !IsEqualToPoint(listSeg[j].StartPoint, cur.EndPoint, 0)) continue;
                        if (nNext < 0 || CompareToRadian(listSeg[j].Angle, cur.Angle)) nNext = j;
                    }
                    nCur = nNext;
                }
                listRuns.Add(listRun);
            }
            return listRuns;
        }

        /// <summary>
        /// A hand-placed brace block as the reverse calculation reads it: type from the name
        /// (종방향 vertical, 4방향 and 수직사방향 four-way, others horizontal), calibre the text from
        /// the first "_" to the next "A" ("MS-횡방향버팀대_50A_S타입" gives "50A").
        /// </summary>
        private st_BRACE_SET_INFO ReadBraceBlock(string strAreaName, string strName, Point3d pt, double dAngle)
        {
            st_BRACE_SET_INFO st = new st_BRACE_SET_INFO();
            st.strAreaName = strAreaName;
            st.strBraceName = strName;
            st.pt3dBrace = pt;
            st.dBraceAngle = dAngle;
            st.eBraceType = strName.Contains("종방향") ? e_BRACE_TYPE.VerticalBrace
                : strName.Contains("4방향") || strName.Contains("수직사방향") ? e_BRACE_TYPE.FourWayBrace : e_BRACE_TYPE.HorizontalBrace;
            int nIdx = strName.IndexOf("_");
            int nIdx2 = nIdx < 0 ? -1 : strName.IndexOf("A", nIdx);
            st.strCaliber = nIdx2 > nIdx + 1 ? strName.Substring(nIdx + 1, nIdx2 - nIdx) : "0A";
            return st;
        }

        /// <summary>
        /// The drawing's layers holding brace blocks ("버팀대" or "수직사방향" in the name).
        /// </summary>
        private List<string> GetBraceLayers()
        {
            List<string> list = new List<string>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return list;
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                LayerTable lt = tr.GetObject(doc.Database.LayerTableId, OpenMode.ForRead) as LayerTable;
                foreach (ObjectId id in lt)
                {
                    LayerTableRecord ltr = tr.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                    if (ltr != null && (ltr.Name.Contains("버팀대") || ltr.Name.Contains("수직사방향"))) list.Add(ltr.Name);
                }
                tr.Commit();
            }
            return list;
        }

        /// <summary>
        /// P10: places the braces of area strAreaName. Gathers the area's input, clears the
        /// area's earlier braces, zones and dimensions, plans with the engine of the arrangement
        /// (Global.nArrangeBraceIdx 0 HorFour, 1 HorVer, otherwise VerOnly) and draws. Returns
        /// false, with a message, when the area holds no pipe.
        /// </summary>
        public bool SetBrace(Dictionary<string, st_AREA> dicArea, string strAreaName)
        {
            Global.strLocation = strAreaName;
            if (!GatherAreaInput(dicArea, strAreaName, out List<DBObjectCollection> listLine, out List<Point3d> listValvePt,
                out List<Point3d> listNearPt, out List<Point3d> listConnectPt, out List<st_BRACE_SET_INFO> listBrace))
            {
                System.Windows.Forms.MessageBox.Show("구역 안에 배관이 없습니다!", Constants.strProgramName);
                return false;
            }

            LayerClearRelatedBrace(dicArea, strAreaName, true);
            if (Global.nArrangeBraceIdx == 0)
                SetBracePositionHorFour(listLine, listValvePt, listNearPt, listNearPt, listConnectPt);
            else if (Global.nArrangeBraceIdx == 1)
                SetBracePositionHorVer(listLine, listValvePt, listNearPt, listNearPt, listConnectPt);
            else
                SetBracePositionVerOnly(listLine, listValvePt, listNearPt, listConnectPt);

            DrawAreaBrace(false);
            return true;
        }

        /// <summary>
        /// Draws the current area's braces. VerOnly areas (arrangement 2 and up) get their zones
        /// from CreateBraceInfluZoneVerOnly. Otherwise each brace gets a lateral zone (횡, for
        /// lateral and four-way braces) and a longitudinal zone (종, for longitudinal and four-way
        /// braces, drawn as a hidden-line box): it reaches halfway to the nearest brace of the same
        /// kind on its run, or to the run's end where there is none. Zone numbers follow
        /// (CreateBraceInfluZoneTextHorVer; four-way braces carry both numbers), then the blocks
        /// (unless bReverseSet) and the dimensions.
        /// </summary>
        private void DrawAreaBrace(bool bReverseSet)
        {
            _listTextBound.Clear();
            List<st_BRACE_SET_INFO> list = GetBraces();
            if (list.Count == 0) return;

            if (Global.nArrangeBraceIdx >= 2)
            {
                for (int i = 0; i < list.Count; i++) list[i] = CreateBraceInfluZoneVerOnly(list[i]);
                DrawBraceAndDimensionVerOnly(bReverseSet);
                return;
            }

            MyCommands cmd = MyCommands.GetInstance();
            string strRegionLayer = Global.bPrimarySide ? Constants.strLayerPrimarySideVerInfluZone : Constants.strLayerVerInfluZone;
            int nHorNo = 0, nVerNo = 0;
            for (int i = 0; i < list.Count; i++)
            {
                st_BRACE_SET_INFO st = list[i];
                if (st.bBranchBrace) continue;
                if (st.eBraceType != e_BRACE_TYPE.VerticalBrace)
                {
                    st.stInfluZoneInfo.nHorNo = ++nHorNo;
                    st.stInfluZoneInfo.stHorInfluZone = GetZoneSquare(list, i, e_BRACE_TYPE.VerticalBrace, Global.dHorInfluZoneHeight, false);
                }
                if (st.eBraceType != e_BRACE_TYPE.HorizontalBrace)
                {
                    st.stInfluZoneInfo.nVerNo = ++nVerNo;
                    cmd.SetCurrentLayer(strRegionLayer, Global.bShowVerInfluZone);
                    st.stInfluZoneInfo.stVerInfluZone = GetZoneSquare(list, i, e_BRACE_TYPE.HorizontalBrace, Global.dVerInfluZoneHeight, true);
                }
                list[i] = st.eBraceType == e_BRACE_TYPE.FourWayBrace ? CreateFourWayZoneText(st) : CreateBraceInfluZoneTextHorVer(st);
            }
            DrawBraceAndDimensionHorVer(bReverseSet);
        }

        /// <summary>
        /// The zone of brace nIdx over braces of any type but eOtherType on the same run; drawn
        /// (hidden line) when bDraw.
        /// </summary>
        private st_SQUARE_POINT GetZoneSquare(List<st_BRACE_SET_INFO> list, int nIdx, e_BRACE_TYPE eOtherType, double dHeight, bool bDraw)
        {
            st_BRACE_SET_INFO st = list[nIdx];
            List<st_LINE_INFO> listLine = GetLines(null);
            List<st_UNIT_LINE> listUnit = GetUnitLines(null);
            st_LINE_INFO stLine = listLine[st.nLineIdx];
            double dPos = GetLength(stLine.ptStart, st.pt3dBrace);
            double dFront = dPos, dBack = stLine.dLength - dPos;
            for (int i = 0; i < list.Count; i++)
            {
                if (i == nIdx || list[i].bBranchBrace || list[i].nLineIdx != st.nLineIdx || list[i].eBraceType == eOtherType) continue;
                double d = GetLength(stLine.ptStart, list[i].pt3dBrace) - dPos;
                if (d < 0) dFront = Math.Min(dFront, -d / 2);
                else dBack = Math.Min(dBack, d / 2);
            }
            st_UNIT_LINE stUnit = listUnit[st.nUnitLineIdx];
            if (bDraw)
                return CreateSquare(st.pt3dBrace, dFront, dBack, st.nUnitLineIdx, stUnit.nCaliber, stUnit.line.Angle, dHeight,
                    new Point2d(0, 0), new Point2d(0, 0), new Point2d(0, 0), false, Global.nInfluZoneConIdx, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
            return GetSquarePoint(st.pt3dBrace, dFront, dBack, st.nUnitLineIdx, stUnit.nCaliber, stUnit.line.Angle, dHeight);
        }

        /// <summary>
        /// A four-way brace's two zone numbers: "횡-ZONE-nnn" on the left of the pipe and
        /// "종-ZONE-nnn" on the right, at the zone-number distances, on the zone-number layers.
        /// </summary>
        private st_BRACE_SET_INFO CreateFourWayZoneText(st_BRACE_SET_INFO st)
        {
            MyCommands cmd = MyCommands.GetInstance();
            double dAngle = GetUnitLines(null)[st.nUnitLineIdx].line.Angle;
            int nDeg = RadianToDegreeInt(dAngle);
            double dTextAngle = Global.bInfluZoneNumberFixAngle ? 0 : (nDeg > 90 && nDeg < 270 ? dAngle - Math.PI : dAngle);
            double dHeight = Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale;

            // As for the other braces: with a zone filter (the total list's checked zones) only
            // those zones get their numbers.
            bool bAll = _listHorInfluZoneNumber.Count == 0 && _listVerInfluZoneNumber.Count == 0;
            int nHorIdx = _listHorInfluZoneNumber.IndexOf(st.stInfluZoneInfo.strHorInfluZoneNumber);
            int nVerIdx = _listVerInfluZoneNumber.IndexOf(st.stInfluZoneInfo.strVerInfluZoneNumber);
            string strText;
            Point3d pt;
            if (bAll || nHorIdx > -1)
            {
                cmd.SetCurrentLayer(Global.bPrimarySide ? Constants.strLayerPrimarySideHorInfluZoneNo : Constants.strLayerHorInfluZoneNo, Global.bShowHorInfluZoneNo, 140);
                strText = string.Format("횡-ZONE-{0:000}", st.stInfluZoneInfo.nHorNo);
                pt = GetSettingPosition(dAngle + Math.PI / 2, Global.dHorInfluZoneDist * Global.dInfluZoneNumScale, st.pt3dBrace);
                pt = CheckBounding(st.eBraceType, strText, pt, 0, 1);
                CreateMText(pt, dTextAngle, strText, dHeight);
                st.stInfluZoneInfo.strHorInfluZoneNumber = strText;
                st.stInfluZoneInfo.pt3dHorInfluZoneText = pt;
            }
            if (!bAll && nVerIdx < 0) return st;
            cmd.SetCurrentLayer(Global.bPrimarySide ? Constants.strLayerPrimarySideVerInfluZoneNo : Constants.strLayerVerInfluZoneNo, Global.bShowVerInfluZoneNo, 100);
            strText = string.Format("종-ZONE-{0:000}", st.stInfluZoneInfo.nVerNo);
            pt = GetSettingPosition(dAngle - Math.PI / 2, Global.dVerInfluZoneDist * Global.dInfluZoneNumScale, st.pt3dBrace);
            pt = CheckBounding(st.eBraceType, strText, pt, 0, -1);
            CreateMText(pt, dTextAngle, strText, dHeight);
            st.stInfluZoneInfo.strVerInfluZoneNumber = strText;
            st.stInfluZoneInfo.pt3dVerInfluZoneText = pt;
            return st;
        }
    }
}
