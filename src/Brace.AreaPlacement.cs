using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    /// <summary>
    /// The area's input for the placement engine and the reverse calculation (pipe runs, symbol
    /// points, hand-placed braces), the automatic placement and the drawing of an area's braces.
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
        /// "수직사방향"). The branch pipes (Constants.strArrLayerBranchLine) are read into runs the
        /// same way and kept as the area's branch lines and unit lines. Returns false when the area
        /// is unknown or holds no pipe.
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

            List<Line> listSeg = new List<Line>(), listBranchSeg = new List<Line>();
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId id in ms)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null) continue;
                    bool bBranch = Array.IndexOf(Constants.strArrLayerBranchLine, ent.Layer) >= 0;
                    if (bBranch || Array.IndexOf(Constants.strArrLayerLine, ent.Layer) >= 0)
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
                            (bBranch ? listBranchSeg : listSeg).Add(new Line(listPt[i], listPt[i + 1]) { Layer = ent.Layer });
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

            List<st_BRANCH_LINE_INFO> listBranchLine = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> listBranchUnit = new List<st_UNIT_LINE>();
            foreach (List<Line> listRun in ChainRuns(listBranchSeg))
            {
                st_BRANCH_LINE_INFO stLine = new st_BRANCH_LINE_INFO { strAreaName = strAreaName, nLineIdx = listBranchLine.Count, nUnitLineCnt = listRun.Count,
                    nUnitLineFirstIdx = listBranchUnit.Count, nUnitLineEndIdx = listBranchUnit.Count + listRun.Count - 1,
                    ptStart = listRun[0].StartPoint, ptEnd = listRun[listRun.Count - 1].EndPoint };
                foreach (Line line in listRun)
                {
                    stLine.dLength += line.Length;
                    listBranchUnit.Add(new st_UNIT_LINE { strAreaName = strAreaName, nIdx = listBranchUnit.Count, nLineIdx = stLine.nLineIdx, strLayer = line.Layer, line = line,
                        nCaliber = Convert.ToInt32(line.Layer.Substring(3, line.Layer.IndexOf("A") - 3)) });
                }
                listBranchLine.Add(stLine);
            }
            _dicTotBranchLineInfo[strAreaName] = listBranchLine;
            _dicTotBranchUnitLine[strAreaName] = listBranchUnit;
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
        /// Reverse calculation of the branch pipes of area strAreaName. A brace that matched no
        /// main pipe but lies on a branch pipe (within Global.dAllowDist, as on a main pipe) leaves
        /// listFailedBrace and becomes a branch brace of the area, after its main braces. A branch
        /// pipe joins the main pipes when one of its ends lies within Global.dBranchAllowDist of
        /// one (dMinDist keeps the nearest). Returns the branch pipes that join none, with that
        /// end and its distance, for ReverseSetResultForm.
        /// </summary>
        private List<st_UNMATCHED_BRANCH_LINE_INFO> MatchBranch(string strAreaName, List<st_UNMATCHED_BRACE_INFO> listFailedBrace)
        {
            List<st_BRANCH_LINE_INFO> listBranchLine = _dicTotBranchLineInfo[strAreaName];
            List<st_UNIT_LINE> listBranchUnit = _dicTotBranchUnitLine[strAreaName];
            if (!_dicTotBrace.ContainsKey(strAreaName)) _dicTotBrace[strAreaName] = new List<st_BRACE_SET_INFO>();
            List<st_BRACE_SET_INFO> listBrace = _dicTotBrace[strAreaName];
            for (int i = 0; i < listFailedBrace.Count; i++)
            {
                st_BRACE_SET_INFO st = listFailedBrace[i].stBrace;
                int nUnit = listBranchUnit.FindIndex(u => GetShortestDistance(To2d(st.pt3dBrace), To2d(u.line.StartPoint), To2d(u.line.EndPoint)) < Global.dAllowDist);
                if (listFailedBrace[i].bIncorrectCaliber || nUnit < 0) continue;
                st.bBranchBrace = true;
                st.nIdx = listBrace.Count;
                st.nUnitLineIdx = nUnit;
                st.nLineIdx = listBranchUnit[nUnit].nLineIdx;
                listBrace.Add(st);
                listFailedBrace.RemoveAt(i--);
            }

            List<st_UNMATCHED_BRANCH_LINE_INFO> listUnmatched = new List<st_UNMATCHED_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> listUnit = GetUnitLines(strAreaName);
            for (int i = 0; i < listBranchLine.Count; i++)
            {
                st_BRANCH_LINE_INFO stLine = listBranchLine[i];
                Point3d ptNearest = stLine.ptStart;
                stLine.dMinDist = double.MaxValue;
                foreach (Point3d pt in new[] { stLine.ptStart, stLine.ptEnd })
                {
                    foreach (st_UNIT_LINE stUnit in listUnit)
                    {
                        double dDist = GetShortestDistance(To2d(pt), To2d(stUnit.line.StartPoint), To2d(stUnit.line.EndPoint));
                        if (dDist < stLine.dMinDist)
                        {
                            stLine.dMinDist = dDist;
                            ptNearest = pt;
                        }
                    }
                }
                listBranchLine[i] = stLine;
                if (stLine.dMinDist >= Global.dBranchAllowDist)
                    listUnmatched.Add(new st_UNMATCHED_BRANCH_LINE_INFO { nCaliber = listBranchUnit[stLine.nUnitLineFirstIdx].nCaliber, dMinDist = stLine.dMinDist, ptPosition = ptNearest });
            }
            return listUnmatched;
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
        /// Places the braces of area strAreaName. Gathers the area's input, clears the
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

            InitStandingPipeLength();
            DrawAreaBrace(false);
            return true;
        }

        /// <summary>
        /// Gives each brace of the current area its riser lengths per calibre, which the riser-length form edits:
        /// none, but the valve brace's own calibre has the default riser (Global.
        /// dStandingPipeLength), the value BraceInfoForm's calculation falls back to there.
        /// </summary>
        private void InitStandingPipeLength()
        {
            List<st_BRACE_SET_INFO> list = GetBraces();
            for (int i = 0; i < list.Count; i++)
            {
                st_BRACE_SET_INFO st = list[i];
                st.dArrStandingPipeLength = new double[12];
                if (st.bValveBrace && !st.bBranchBrace)
                    st.dArrStandingPipeLength[ConvertCaliberToIdx(GetUnitLines(null)[st.nUnitLineIdx].nCaliber)] = Global.dStandingPipeLength;
                list[i] = st;
            }
        }

        /// <summary>
        /// Draws the current area's braces. VerOnly areas (arrangement 2 and up) get their zones
        /// from CreateBraceInfluZoneVerOnly, longitudinal zones only, numbered as a longitudinal
        /// brace's; the others get theirs from CreateBraceInfluZoneHorVer, numbered by brace type (a
        /// four-way brace as a lateral and as a longitudinal brace). The numbers are written by
        /// CreateBraceInfluZoneTextHorVer, then come the blocks (unless bReverseSet) and the
        /// dimensions.
        /// </summary>
        private void DrawAreaBrace(bool bReverseSet)
        {
            _listTextBound.Clear();
            List<st_BRACE_SET_INFO> list = GetBraces();
            if (list.Count == 0) return;

            if (Global.nArrangeBraceIdx >= 2)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (!list[i].bBranchBrace)
                        list[i] = CreateBraceInfluZoneTextAs(CreateBraceInfluZoneVerOnly(list[i]), e_BRACE_TYPE.VerticalBrace);
                }
                DrawBraceAndDimensionVerOnly(bReverseSet);
                return;
            }

            int nHorNo = 0, nVerNo = 0;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].bBranchBrace) continue;
                st_BRACE_SET_INFO st = CreateBraceInfluZoneHorVer(list, i, ref nHorNo, ref nVerNo);
                list[i] = st.eBraceType == e_BRACE_TYPE.FourWayBrace
                    ? CreateBraceInfluZoneTextAs(CreateBraceInfluZoneTextAs(st, e_BRACE_TYPE.HorizontalBrace), e_BRACE_TYPE.VerticalBrace)
                    : CreateBraceInfluZoneTextHorVer(st);
            }
            DrawBraceAndDimensionHorVer(bReverseSet);
        }

        /// <summary>
        /// The zone numbers of st written as those of a brace of type eBraceType; st keeps its own type.
        /// </summary>
        private st_BRACE_SET_INFO CreateBraceInfluZoneTextAs(st_BRACE_SET_INFO st, e_BRACE_TYPE eBraceType)
        {
            e_BRACE_TYPE eOwnType = st.eBraceType;
            st.eBraceType = eBraceType;
            st = CreateBraceInfluZoneTextHorVer(st);
            st.eBraceType = eOwnType;
            return st;
        }

        /// <summary>
        /// Arrangements 0 and 1, on the model of CreateBraceInfluZoneVerOnly: the zones of brace
        /// nIdx. A brace acting laterally (lateral, four-way) gets its lateral zone (횡) and one
        /// acting longitudinally (longitudinal, four-way) its longitudinal zone (종, drawn as a
        /// hidden-line box) on its own run (GetZoneRange). A brace standing at a bend (the
        /// engines' 600-type start or end of its run) also supports the crossing run in the other
        /// direction: its lateral action gives a longitudinal zone there and its longitudinal
        /// action a lateral one, the previous zone on the run before the bend, the next zone on
        /// the run after it, each running from the brace through the bend. Numbers go on from
        /// nHorNo/nVerNo: own zone, previous, next.
        /// </summary>
        private st_BRACE_SET_INFO CreateBraceInfluZoneHorVer(List<st_BRACE_SET_INFO> list, int nIdx, ref int nHorNo, ref int nVerNo)
        {
            st_BRACE_SET_INFO st = list[nIdx];
            st_INFLU_ZONE_INFO stZone = st.stInfluZoneInfo;
            List<st_LINE_INFO> listLine = GetLines(null);
            int nLine = st.nLineIdx;
            double dPos = GetLength(listLine[nLine].ptStart, st.pt3dBrace), dFrom, dTo;
            bool bAll = _listHorInfluZoneNumber.Count == 0 && _listVerInfluZoneNumber.Count == 0;
            bool bHor = st.eBraceType != e_BRACE_TYPE.VerticalBrace, bVer = st.eBraceType != e_BRACE_TYPE.HorizontalBrace;
            MyCommands.GetInstance().SetCurrentLayer(Global.bPrimarySide ? Constants.strLayerPrimarySideVerInfluZone : Constants.strLayerVerInfluZone, Global.bShowVerInfluZone);
            if (bHor)
            {
                GetZoneRange(list, listLine, nLine, dPos, true, out dFrom, out dTo);
                stZone.stHorInfluZone = CreateZone(st.pt3dBrace, nLine, dFrom, nLine, dTo, Global.dHorInfluZoneHeight, false);
                stZone.nHorNo = ++nHorNo;
            }
            if (bVer)
            {
                GetZoneRange(list, listLine, nLine, dPos, false, out dFrom, out dTo);
                stZone.stVerInfluZone = CreateZone(st.pt3dBrace, nLine, dFrom, nLine, dTo, Global.dVerInfluZoneHeight,
                    bAll || _listVerInfluZoneNumber.Contains(stZone.strVerInfluZoneNumber));
                stZone.nVerNo = ++nVerNo;
            }

            bool bFront = IsCrossBrace(st, listLine, true), bBack = IsCrossBrace(st, listLine, false);
            stZone.bVerPrevZone = bFront && bHor;
            stZone.bHorPrevZone = bFront && bVer;
            stZone.bVerNextZone = bBack && bHor;
            stZone.bHorNextZone = bBack && bVer;
            if (stZone.bVerPrevZone)
            {
                GetZoneRange(list, listLine, nLine - 1, listLine[nLine - 1].dLength, false, out dFrom, out dTo);
                stZone.stVerInfluPrevZone = CreateZone(st.pt3dBrace, nLine - 1, dFrom, nLine, dPos, Global.dVerInfluZoneHeight,
                    bAll || _listVerInfluZoneNumber.Contains(stZone.strVerInfluPrevZoneNumber));
                stZone.nPrevVerNo = ++nVerNo;
            }
            if (stZone.bHorPrevZone)
            {
                GetZoneRange(list, listLine, nLine - 1, listLine[nLine - 1].dLength, true, out dFrom, out dTo);
                stZone.stHorInfluPrevZone = CreateZone(st.pt3dBrace, nLine - 1, dFrom, nLine, dPos, Global.dHorInfluZoneHeight, false);
                stZone.nPrevHorNo = ++nHorNo;
            }
            if (stZone.bVerNextZone)
            {
                GetZoneRange(list, listLine, nLine + 1, 0, false, out dFrom, out dTo);
                stZone.stVerInfluNextZone = CreateZone(st.pt3dBrace, nLine, dPos, nLine + 1, dTo, Global.dVerInfluZoneHeight,
                    bAll || _listVerInfluZoneNumber.Contains(stZone.strVerInfluNextZoneNumber));
                stZone.nNextVerNo = ++nVerNo;
            }
            if (stZone.bHorNextZone)
            {
                GetZoneRange(list, listLine, nLine + 1, 0, true, out dFrom, out dTo);
                stZone.stHorInfluNextZone = CreateZone(st.pt3dBrace, nLine, dPos, nLine + 1, dTo, Global.dHorInfluZoneHeight, false);
                stZone.nNextHorNo = ++nHorNo;
            }
            st.stInfluZoneInfo = stZone;
            return st;
        }

        /// <summary>
        /// True when brace st stands at the bend that starts (bFront) or ends its run and so also
        /// supports the run on the other side: the run goes on over that bend and the engine gave
        /// that end a 600-type distance, which the brace keeps, or gave the brace its own 600-type
        /// end (a longitudinal brace of arrangement 1, as CreateBraceInfluZoneVerOnly reads it).
        /// </summary>
        private bool IsCrossBrace(st_BRACE_SET_INFO st, List<st_LINE_INFO> listLine, bool bFront)
        {
            st_LINE_INFO stLine = listLine[st.nLineIdx];
            if (bFront)
                return st.nLineIdx > 0 && !stLine.bStart && (stLine.eStartDistType == e_DIST_TYPE.dt600 && GetLength(stLine.ptStart, st.pt3dBrace) <= stLine.dStartDist + 1
                    || st.eStartDistType == e_DIST_TYPE.dt600 && GetLength(stLine.ptStart, st.pt3dBrace) <= st.dFrontDist + 1);
            return st.nLineIdx + 1 < listLine.Count && !stLine.bEnd && (stLine.eEndDistType == e_DIST_TYPE.dt600 && GetLength(stLine.ptEnd, st.pt3dBrace) <= stLine.dEndDist + 1
                || st.eEndDistType == e_DIST_TYPE.dt600 && GetLength(stLine.ptEnd, st.pt3dBrace) <= st.dBackDist + 1);
        }

        /// <summary>
        /// The zone in one direction (bHor lateral, else longitudinal) around the point dPos along
        /// line nLineIdx, as distances along the line: to either side it reaches halfway to the
        /// next brace acting that way on the line (the reverse calculation checks these gaps
        /// against the full spacing limit), else to the line's end, or halfway to it where a brace
        /// of the run across the bend supports that end (there the reverse calculation also allows
        /// the full spacing, Brace.ReverseSetHorFour.cs).
        /// </summary>
        private void GetZoneRange(List<st_BRACE_SET_INFO> list, List<st_LINE_INFO> listLine, int nLineIdx, double dPos, bool bHor, out double dFrom, out double dTo)
        {
            st_LINE_INFO stLine = listLine[nLineIdx];
            // Braces of eOther do not act this way on their own run; across a bend those of eCross do not.
            e_BRACE_TYPE eOther = bHor ? e_BRACE_TYPE.VerticalBrace : e_BRACE_TYPE.HorizontalBrace;
            e_BRACE_TYPE eCross = bHor ? e_BRACE_TYPE.HorizontalBrace : e_BRACE_TYPE.VerticalBrace;
            bool bSharedStart = list.Exists(b => !b.bBranchBrace && b.nLineIdx == nLineIdx - 1 && b.eBraceType != eCross && IsCrossBrace(b, listLine, false));
            bool bSharedEnd = list.Exists(b => !b.bBranchBrace && b.nLineIdx == nLineIdx + 1 && b.eBraceType != eCross && IsCrossBrace(b, listLine, true));
            dFrom = bSharedStart ? dPos / 2 : 0;
            dTo = bSharedEnd ? (dPos + stLine.dLength) / 2 : stLine.dLength;
            foreach (st_BRACE_SET_INFO b in list)
            {
                if (b.bBranchBrace || b.nLineIdx != nLineIdx || b.eBraceType == eOther) continue;
                double d = GetLength(stLine.ptStart, b.pt3dBrace);
                if (d < dPos - 1) dFrom = Math.Max(dFrom, (d + dPos) / 2);
                else if (d > dPos + 1) dTo = Math.Min(dTo, (d + dPos) / 2);
            }
        }

        /// <summary>
        /// The zone from dFrom along line nLineFrom to dTo along line nLineTo (the same line, or
        /// the next one over a bend), drawn as hidden-line boxes when bDraw: one box centred on
        /// ptBrace on a single unit line, else boxes joined at the unit lines' joints
        /// (CreateConnectSquare), so its dimensions split at the bends.
        /// </summary>
        private st_SQUARE_POINT CreateZone(Point3d ptBrace, int nLineFrom, double dFrom, int nLineTo, double dTo, double dHeight, bool bDraw)
        {
            List<st_LINE_INFO> listLine = GetLines(null);
            List<st_UNIT_LINE> listUnit = GetUnitLines(null);
            Point3d pt;
            double dOffFrom, dOffTo;
            int nFrom = WalkUnitLines(listUnit, listLine[nLineFrom].nUnitLineFirstIdx, listLine[nLineFrom].nUnitLineEndIdx, dFrom, double.MaxValue, out dOffFrom, out pt);
            int nTo = WalkUnitLines(listUnit, listLine[nLineTo].nUnitLineFirstIdx, listLine[nLineTo].nUnitLineEndIdx, dTo, double.MaxValue, out dOffTo, out pt);
            // A zone that starts at a joint starts on the next unit line.
            if (nFrom < nTo && dOffFrom >= listUnit[nFrom].line.Length - 0.001)
            {
                nFrom++;
                dOffFrom = 0;
            }
            if (nFrom == nTo)
            {
                Line line = listUnit[nFrom].line;
                double dCenter = GetLength(line.StartPoint, ptBrace);
                if (bDraw)
                    return CreateSquare(ptBrace, dCenter - dOffFrom, dOffTo - dCenter, nFrom, listUnit[nFrom].nCaliber, line.Angle, dHeight,
                        new Point2d(0, 0), new Point2d(0, 0), new Point2d(0, 0), false, Global.nInfluZoneConIdx, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                return GetSquarePoint(ptBrace, dCenter - dOffFrom, dOffTo - dCenter, nFrom, listUnit[nFrom].nCaliber, line.Angle, dHeight);
            }

            List<st_CONNECT_LINE> listConnectLine = new List<st_CONNECT_LINE>();
            for (int i = nFrom; i < nTo; i++)
            {
                Line line1 = listUnit[i].line, line2 = listUnit[i + 1].line;
                listConnectLine.Add(new st_CONNECT_LINE
                {
                    ptBrace = ptBrace,
                    ptCenter1 = line1.EndPoint,
                    ptCenter2 = line2.StartPoint,
                    dDist1 = i == nFrom ? line1.Length - dOffFrom : line1.Length,
                    dDist2 = i + 1 == nTo ? dOffTo : line2.Length,
                    dAngle1 = line1.Angle,
                    dAngle2 = line2.Angle,
                    nCaliber1 = listUnit[i].nCaliber,
                    nCaliber2 = listUnit[i + 1].nCaliber,
                    nStartUnitLineIdx = i,
                    nEndUnitLineIdx = i + 1
                });
            }
            return CreateConnectSquare(listConnectLine, dHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2, bDraw);
        }
    }
}
