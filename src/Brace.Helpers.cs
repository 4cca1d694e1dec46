using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    /// <summary>
    /// Geometry helpers, unit-line lookups and drawing forwarders that the other Brace pieces call.
    /// Unit-line and line lookups without an area argument use the current area (Global.strLocation).
    /// </summary>
    internal partial class Brace
    {
        private static readonly int[] _nArrCaliber = { 25, 32, 40, 50, 65, 80, 100, 125, 150, 200, 250, 300 };

        /// <summary>
        /// Called by the constructor: starts with empty per-area data.
        /// </summary>
        private void Init()
        {
            ClearBraceData();
        }

        #region 계산
        public double GetLength(Point3d pt1, Point3d pt2)
        {
            double dX = pt2.X - pt1.X, dY = pt2.Y - pt1.Y, dZ = pt2.Z - pt1.Z;
            return Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
        }

        public double DegreeToRadian(double dDegree)
        {
            return Global.DegreeToRadian(dDegree);
        }

        public double RadianToDegree(double dRadian)
        {
            return Global.RadianToDegree(dRadian);
        }

        /// <summary>
        /// Whole degrees, rounded: 1.5705 rad gives 90.
        /// </summary>
        public int RadianToDegreeInt(double dRadian)
        {
            return (int)Math.Round(RadianToDegree(dRadian), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// True when both angles point the same way within 0.001 rad (0 and 2π are the same way).
        /// Opposite directions are not equal: consecutive segments of one run that turn back are a
        /// bend, not a straight continuation.
        /// </summary>
        public bool CompareToRadian(double dRadian1, double dRadian2)
        {
            double dDiff = Math.Abs(dRadian1 - dRadian2) % (2 * Math.PI);
            return Math.Min(dDiff, 2 * Math.PI - dDiff) < 0.001;
        }

        /// <summary>
        /// Same rule as Global.IsEqualToPoint: coordinates rounded to nDigits decimals are equal.
        /// </summary>
        public bool IsEqualToPoint(Point3d pt1, Point3d pt2, int nDigits = 0)
        {
            return Global.IsEqualToPoint(pt1, pt2, nDigits);
        }

        /// <summary>
        /// The point dDist from ptBase along dAngle; the end terminal goes the opposite way.
        /// </summary>
        public Point3d GetSettingPosition(double dAngle, double dDist, Point3d ptBase, e_BRACE_TERMINAL_POSITION ePos = e_BRACE_TERMINAL_POSITION.start)
        {
            if (ePos == e_BRACE_TERMINAL_POSITION.end) dDist = -dDist;
            return new Point3d(ptBase.X + dDist * Math.Cos(dAngle), ptBase.Y + dDist * Math.Sin(dAngle), ptBase.Z);
        }

        /// <summary>
        /// Distance from pt to the segment ptStart-ptEnd in the plane.
        /// </summary>
        public double GetShortestDistance(Point2d pt, Point2d ptStart, Point2d ptEnd)
        {
            double dX = ptEnd.X - ptStart.X, dY = ptEnd.Y - ptStart.Y;
            double dLen2 = dX * dX + dY * dY;
            double dT = dLen2 > 0 ? ((pt.X - ptStart.X) * dX + (pt.Y - ptStart.Y) * dY) / dLen2 : 0;
            dT = Math.Max(0, Math.Min(1, dT));
            double dPx = ptStart.X + dT * dX - pt.X, dPy = ptStart.Y + dT * dY - pt.Y;
            return Math.Sqrt(dPx * dPx + dPy * dPy);
        }

        /// <summary>
        /// Index of the calibre in 25, 32, 40, 50, 65, 80, 100, 125, 150, 200, 250, 300; an unlisted
        /// calibre gives 0 (as BraceInfoForm.ConvertCaliberToIdx).
        /// </summary>
        public int ConvertCaliberToIdx(int nCaliber)
        {
            return Math.Max(0, Array.IndexOf(_nArrCaliber, nCaliber));
        }
        #endregion

        #region 유닛라인 / 버팀대 인덱스
        private List<st_UNIT_LINE> GetUnitLines(string strAreaName)
        {
            if (string.IsNullOrEmpty(strAreaName) || !_dicTotUnitLine.ContainsKey(strAreaName)) strAreaName = Global.strLocation;
            return strAreaName != null && _dicTotUnitLine.ContainsKey(strAreaName) ? _dicTotUnitLine[strAreaName] : new List<st_UNIT_LINE>();
        }

        private List<st_LINE_INFO> GetLines(string strAreaName)
        {
            if (string.IsNullOrEmpty(strAreaName) || !_dicTotLineInfo.ContainsKey(strAreaName)) strAreaName = Global.strLocation;
            return strAreaName != null && _dicTotLineInfo.ContainsKey(strAreaName) ? _dicTotLineInfo[strAreaName] : new List<st_LINE_INFO>();
        }

        /// <summary>
        /// Walks the unit lines nFirst..nLast from the start of nFirst. Returns the one holding the
        /// point dDist along the walk, the distance left on it and the point; -1 when dDist lies
        /// outside the walk by more than dTol (within dTol it is clamped to the nearer end).
        /// </summary>
        private int WalkUnitLines(List<st_UNIT_LINE> list, int nFirst, int nLast, double dDist, double dTol, out double dRest, out Point3d pt)
        {
            dRest = 0;
            pt = new Point3d();
            if (nFirst < 0 || nLast >= list.Count || nFirst > nLast || dDist < -dTol) return -1;

            dDist = Math.Max(dDist, 0);
            for (int i = nFirst; i <= nLast; i++)
            {
                Line line = list[i].line;
                if (dDist <= line.Length || i == nLast)
                {
                    if (dDist > line.Length + dTol) return -1;
                    dRest = Math.Min(dDist, line.Length);
                    pt = GetSettingPosition(line.Angle, dRest, line.StartPoint);
                    return i;
                }
                dDist -= line.Length;
            }
            return -1;
        }

        /// <summary>
        /// Unit-line range of line nLineIdx. A line that opens an offset group (bOffsetPrevLine)
        /// reaches to the end of the line that closes it (bOffsetNextLine), as distances on offset
        /// groups are measured over the whole group.
        /// </summary>
        private void GetUnitLineRange(List<st_LINE_INFO> listLine, int nLineIdx, out int nFirst, out int nLast)
        {
            nFirst = listLine[nLineIdx].nUnitLineFirstIdx;
            nLast = listLine[nLineIdx].nUnitLineEndIdx;
            if (!listLine[nLineIdx].bOffsetPrevLine) return;
            for (int j = nLineIdx + 1; j < listLine.Count; j++)
            {
                if (listLine[j].bOffsetNextLine)
                {
                    nLast = listLine[j].nUnitLineEndIdx;
                    break;
                }
            }
        }

        /// <summary>
        /// The unit line holding the point dDist from the start of line nLineIdx (of the brace's
        /// area), with the distance on that unit line in dUnitPos. dShift is the correction the
        /// callers add to the brace's front gap; no rule for it is known here, so it is always 0.
        /// Returns -1 when the point is not on the line.
        /// </summary>
        public int GetUnitLineIndex(st_BRACE_SET_INFO stBrace, int nLineIdx, double dDist, out double dUnitPos, out double dShift)
        {
            dUnitPos = 0;
            dShift = 0;
            List<st_LINE_INFO> listLine = GetLines(stBrace.strAreaName);
            if (nLineIdx < 0 || nLineIdx >= listLine.Count) return -1;

            GetUnitLineRange(listLine, nLineIdx, out int nFirst, out int nLast);
            Point3d pt;
            return WalkUnitLines(GetUnitLines(stBrace.strAreaName), nFirst, nLast, dDist, 1.0, out dUnitPos, out pt);
        }

        /// <summary>
        /// The unit line of line nLineIdx nearest to pt.
        /// </summary>
        public int FindUnitLineIndex(Point3d pt, int nLineIdx)
        {
            List<st_LINE_INFO> listLine = GetLines(null);
            List<st_UNIT_LINE> list = GetUnitLines(null);
            if (nLineIdx < 0 || nLineIdx >= listLine.Count) return -1;

            int nFound = -1;
            double dMin = double.MaxValue;
            Point2d pt2d = new Point2d(pt.X, pt.Y);
            for (int i = listLine[nLineIdx].nUnitLineFirstIdx; i <= listLine[nLineIdx].nUnitLineEndIdx && i < list.Count; i++)
            {
                Line line = list[i].line;
                double dDist = GetShortestDistance(pt2d, new Point2d(line.StartPoint.X, line.StartPoint.Y), new Point2d(line.EndPoint.X, line.EndPoint.Y));
                if (dDist < dMin)
                {
                    dMin = dDist;
                    nFound = i;
                }
            }
            return nFound;
        }

        public int FindUnitLineIndex(double dDist, int nLineIdx, out Point3d pt)
        {
            return FindUnitLineIndex(dDist, nLineIdx, nLineIdx, out pt);
        }

        /// <summary>
        /// The unit line holding the point dDist from the start of line nFirstLineIdx, walking on to
        /// the end of line nLastLineIdx; the point comes back in pt. A distance beyond either end is
        /// clamped to that end.
        /// </summary>
        public int FindUnitLineIndex(double dDist, int nFirstLineIdx, int nLastLineIdx, out Point3d pt)
        {
            pt = new Point3d();
            List<st_LINE_INFO> listLine = GetLines(null);
            if (nFirstLineIdx < 0 || nLastLineIdx >= listLine.Count || nFirstLineIdx > nLastLineIdx) return -1;

            double dRest;
            return WalkUnitLines(GetUnitLines(null), listLine[nFirstLineIdx].nUnitLineFirstIdx, listLine[nLastLineIdx].nUnitLineEndIdx,
                dDist, double.MaxValue, out dRest, out pt);
        }

        /// <summary>
        /// Goes back dDist from pt (on unit line nUnitLineIdx) towards the start of the run, over
        /// the connected unit lines before it. Returns the unit line reached and the point in
        /// ptResult; the walk stops at the start of the run.
        /// </summary>
        public int GetUnitLinePrevIndex(int nUnitLineIdx, Point3d pt, double dDist, out Point3d ptResult)
        {
            ptResult = pt;
            List<st_UNIT_LINE> list = GetUnitLines(null);
            if (nUnitLineIdx < 0 || nUnitLineIdx >= list.Count) return nUnitLineIdx;

            int i = nUnitLineIdx;
            Point3d ptFrom = pt;
            while (true)
            {
                Line line = list[i].line;
                double dAvail = GetLength(line.StartPoint, ptFrom);
                if (dDist <= dAvail || i == 0 || !IsEqualToPoint(list[i - 1].line.EndPoint, line.StartPoint))
                {
                    ptResult = GetSettingPosition(line.Angle, Math.Min(dDist, dAvail), ptFrom, e_BRACE_TERMINAL_POSITION.end);
                    return i;
                }
                dDist -= dAvail;
                i--;
                ptFrom = list[i].line.EndPoint;
            }
        }

        /// <summary>
        /// The nearest brace before nIdx with the same type in list (the current area's braces when
        /// null); -1 when there is none.
        /// </summary>
        public int GetPrevBraceIdx(e_BRACE_TYPE eBraceType, int nIdx, List<st_BRACE_SET_INFO> list = null)
        {
            list = list ?? GetBraces();
            for (int i = Math.Min(nIdx, list.Count) - 1; i >= 0; i--)
            {
                if (list[i].eBraceType == eBraceType) return i;
            }
            return -1;
        }

        /// <summary>
        /// The nearest brace after nIdx with the same type in list (the current area's braces when
        /// null); list.Count when there is none, so a "below Count" check rejects it.
        /// </summary>
        public int GetNextBraceIdx(e_BRACE_TYPE eBraceType, int nIdx, List<st_BRACE_SET_INFO> list = null)
        {
            list = list ?? GetBraces();
            for (int i = Math.Max(nIdx + 1, 0); i < list.Count; i++)
            {
                if (list[i].eBraceType == eBraceType) return i;
            }
            return list.Count;
        }

        private List<st_BRACE_SET_INFO> GetBraces()
        {
            return Global.strLocation != null && _dicTotBrace.ContainsKey(Global.strLocation) ? _dicTotBrace[Global.strLocation] : new List<st_BRACE_SET_INFO>();
        }

        /// <summary>
        /// Brace indexes around line nLineIdx: nPrevLine is the nearest earlier line holding braces
        /// (-1 when none), nPrevVerStartIdx..nPrevVerEndIdx its first and last vertical or four-way
        /// brace (0 and -1 when none), nPrevDestIdx that last one (-1 when none); nNextVerStartIdx
        /// is the first vertical or four-way brace of line nLineIdx (-1 when none) and nNextVerCnt
        /// how many it holds.
        /// </summary>
        public void GetBraceIndexInfoOfLine(List<st_LINE_INFO> listLineInfo, List<st_BRACE_SET_INFO> listBrace, int nLineIdx,
            out int nPrevLine, out int nPrevDestIdx, out int nPrevVerStartIdx, out int nPrevVerEndIdx, out int nNextVerStartIdx, out int nNextVerCnt)
        {
            nPrevLine = nPrevDestIdx = nPrevVerEndIdx = nNextVerStartIdx = -1;
            nPrevVerStartIdx = nNextVerCnt = 0;
            for (int i = 0; i < listBrace.Count; i++)
            {
                if (listBrace[i].nLineIdx < nLineIdx && listBrace[i].nLineIdx > nPrevLine) nPrevLine = listBrace[i].nLineIdx;
            }
            bool bFirst = true;
            for (int i = 0; i < listBrace.Count; i++)
            {
                if (listBrace[i].eBraceType == e_BRACE_TYPE.HorizontalBrace) continue;
                if (nPrevLine > -1 && listBrace[i].nLineIdx == nPrevLine)
                {
                    if (bFirst) nPrevVerStartIdx = i;
                    bFirst = false;
                    nPrevVerEndIdx = nPrevDestIdx = i;
                }
                else if (listBrace[i].nLineIdx == nLineIdx)
                {
                    if (nNextVerStartIdx < 0) nNextVerStartIdx = i;
                    nNextVerCnt++;
                }
            }
        }

        /// <summary>
        /// Brace block name from the pipe layer and the brace type: "MS-" (+ "1차측-" on the
        /// primary side) + 횡방향버팀대 / 종방향버팀대 / 4방향버팀대 + "_" + calibre + "A", with the support
        /// suffix of the chosen brace type (Global.strBraceType for one-way braces, strBraceType2 for
        /// four-way ones): S types "_S타입", SP "_SP타입" (lateral 40A-100A, not primary side), L none.
        /// The block lies along the pipe (dBraceAngle = dLineAngle); strCaliber is e.g. "50A".
        /// </summary>
        public string GetBraceDir(string strLayer, e_BRACE_TYPE eBraceType, double dLineAngle, out double dBraceAngle, out string strCaliber)
        {
            dBraceAngle = dLineAngle;
            int nIdx = strLayer.IndexOf("A");
            string strNo = nIdx > 3 ? strLayer.Substring(3, nIdx - 3) : "25";
            strCaliber = strNo + "A";

            string strDir = eBraceType == e_BRACE_TYPE.VerticalBrace ? "종방향버팀대" : eBraceType == e_BRACE_TYPE.FourWayBrace ? "4방향버팀대" : "횡방향버팀대";
            string strType = (eBraceType == e_BRACE_TYPE.FourWayBrace ? Global.strBraceType2 : Global.strBraceType) ?? "";
            string strExt = "";
            if (strType.EndsWith("_SP"))
            {
                int nCaliber;
                if (eBraceType == e_BRACE_TYPE.HorizontalBrace && !Global.bPrimarySide && int.TryParse(strNo, out nCaliber) && nCaliber >= 40 && nCaliber <= 100)
                    strExt = "_SP타입";
            }
            else if (strType.EndsWith("_S") || strType.EndsWith("_S4"))
                strExt = "_S타입";

            return "MS-" + (Global.bPrimarySide ? "1차측-" : "") + strDir + "_" + strCaliber + strExt;
        }
        #endregion

        #region 그리기
        /// <summary>
        /// MyCommands.InsertBlock from the block library: dAngle in radians, a scale of 0 keeps the
        /// block's own, an empty layer uses the layer named like the block.
        /// </summary>
        public BoundBlock2d InsertBlock(string strBlockName, Point3d pt, double dAngle = 0, double dScale = 0, string strLayerName = "")
        {
            return MyCommands.GetInstance().InsertBlock(strBlockName, pt, dAngle, dScale, strLayerName);
        }

        /// <summary>
        /// Zone-number text on the current layer (the callers make the zone-number layer current
        /// first).
        /// </summary>
        public void CreateMText(Point3d ptCenter, double dAngle, string strText, double dTextHeight)
        {
            MyCommands.GetInstance().CreateMText(ptCenter, dAngle, strText, dTextHeight);
        }

        public void DeleteEntitiesOnLayer(Dictionary<string, st_AREA> dicArea, string strAreaName, string strLayerName)
        {
            MyCommands.GetInstance().DeleteEntitiesOnLayer(dicArea, strAreaName, strLayerName);
        }

        /// <summary>
        /// Replaces the reference of strBlockName at pt (on the layer named like the block) with a
        /// fresh one from the block library, turned to dAngle; nScale 0 keeps the block's own scale.
        /// </summary>
        public void ChangeBlock(string strBlockName, Point3d pt, double dAngle, int nScale)
        {
            MyCommands cmd = MyCommands.GetInstance();
            cmd.DeleteBlockOnLayer(strBlockName, strBlockName, pt);
            cmd.InsertBlock(strBlockName, pt, dAngle, nScale, "");
        }

        /// <summary>
        /// Inserts one brace block per entry (name, position, angle) at dScale on the layer named
        /// like the block (made when missing, as the brace selections look for "버팀대" layers),
        /// counting on the shared progress form. The flag is false at every present call and
        /// changes nothing.
        /// </summary>
        public void InsertBlockList(List<st_BRACE_SET_INFO> listBrace, double dScale, bool bFlag)
        {
            MyCommands cmd = MyCommands.GetInstance();
            for (int i = 0; i < listBrace.Count; i++)
            {
                if (!string.IsNullOrEmpty(listBrace[i].strBraceName))
                {
                    cmd.CreateLayer(listBrace[i].strBraceName, true);
                    cmd.InsertBlock(listBrace[i].strBraceName, listBrace[i].pt3dBrace, listBrace[i].dBraceAngle, dScale, "");
                }

                if (Global.frmProg != null && Global.frmProg.Visible)
                {
                    Global.frmProg.SetCount(i + 1);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// A box dLeftDist behind and dRightDist ahead of ptCenter along dAngle, dHeight to each side,
        /// drawn by MyCommands.CreateSquare. Its corners come back with the unit line, the calibre
        /// and the covered length (dLeftDist + dRightDist) in that calibre's slot.
        /// </summary>
        public st_SQUARE_POINT CreateSquare(Point3d ptCenter, double dLeftDist, double dRightDist, int nUnitLineIdx, int nCaliber, double dAngle, double dHeight,
            Point2d ptConnectStart, Point2d ptConnectEnd, Point2d ptConnectCenter, bool bUseConnect, int nConTypeIdx, double dLineWidth, string strLineType)
        {
            MyCommands.GetInstance().CreateSquare(ptCenter, dLeftDist, dRightDist, dAngle, dHeight, ptConnectStart, ptConnectEnd, ptConnectCenter,
                bUseConnect, nConTypeIdx, dLineWidth, strLineType);
            return GetSquarePoint(ptCenter, dLeftDist, dRightDist, nUnitLineIdx, nCaliber, dAngle, dHeight);
        }

        /// <summary>
        /// The corners and lengths of the box CreateSquare draws, without drawing it.
        /// </summary>
        private st_SQUARE_POINT GetSquarePoint(Point3d ptCenter, double dLeftDist, double dRightDist, int nUnitLineIdx, int nCaliber, double dAngle, double dHeight)
        {
            Point3d ptLeft = GetSettingPosition(dAngle, dLeftDist, ptCenter, e_BRACE_TERMINAL_POSITION.end);
            Point3d ptRight = GetSettingPosition(dAngle, dRightDist, ptCenter);
            double dUp = dAngle + Math.PI / 2;

            st_SQUARE_POINT stSquare = new st_SQUARE_POINT();
            stSquare.nStartUnitLineIdx = stSquare.nEndUnitLineIdx = nUnitLineIdx;
            stSquare.nMinCaliber = nCaliber;
            stSquare.dLength = dLeftDist + dRightDist;
            stSquare.dArrLength = new double[12];
            stSquare.dArrLength[ConvertCaliberToIdx(nCaliber)] = stSquare.dLength;
            stSquare.dArrTotLength = (double[])stSquare.dArrLength.Clone();
            stSquare.ptCenter = To2d(ptCenter);
            stSquare.ptLeftMid = To2d(ptLeft);
            stSquare.ptRightMid = To2d(ptRight);
            stSquare.ptLeftTop = To2d(GetSettingPosition(dUp, dHeight, ptLeft));
            stSquare.ptLeftBottom = To2d(GetSettingPosition(dUp, dHeight, ptLeft, e_BRACE_TERMINAL_POSITION.end));
            stSquare.ptRightTop = To2d(GetSettingPosition(dUp, dHeight, ptRight));
            stSquare.ptRightBottom = To2d(GetSettingPosition(dUp, dHeight, ptRight, e_BRACE_TERMINAL_POSITION.end));
            return stSquare;
        }

        private static Point2d To2d(Point3d pt)
        {
            return new Point2d(pt.X, pt.Y);
        }

        /// <summary>
        /// A zone that turns at joints: one box on each side of every joint in listConnectLine
        /// (dDist1 back along dAngle1, dDist2 on along dAngle2; a side shared by two joints is drawn
        /// once; drawn only when bDraw). Returns the whole zone: its ends (ptLeftMid, ptRightMid),
        /// unit lines, length and the covered length per calibre.
        /// </summary>
        public st_SQUARE_POINT CreateConnectSquare(List<st_CONNECT_LINE> listConnectLine, double dHeight, double dLineWidth, string strLineType, bool bDraw = true)
        {
            st_SQUARE_POINT stSquare = new st_SQUARE_POINT();
            stSquare.dArrLength = new double[12];
            if (listConnectLine.Count == 0) return stSquare;

            MyCommands cmd = MyCommands.GetInstance();
            Point2d ptNone = new Point2d(0, 0);
            st_CONNECT_LINE stFirst = listConnectLine[0], stLast = listConnectLine[listConnectLine.Count - 1];
            if (bDraw) cmd.CreateSquare(stFirst.ptCenter1, stFirst.dDist1, 0, stFirst.dAngle1, dHeight, ptNone, ptNone, ptNone, false, 0, dLineWidth, strLineType);
            stSquare.dArrLength[ConvertCaliberToIdx(stFirst.nCaliber1)] += stFirst.dDist1;
            stSquare.nMinCaliber = stFirst.nCaliber1;
            stSquare.dLength = stFirst.dDist1;
            for (int i = 0; i < listConnectLine.Count; i++)
            {
                st_CONNECT_LINE st = listConnectLine[i];
                // The next joint's incoming side is this joint's outgoing side, so only the last
                // outgoing side is drawn to its own length; the others run to the next joint.
                double dOut = i + 1 < listConnectLine.Count ? GetLength(st.ptCenter2, listConnectLine[i + 1].ptCenter1) : st.dDist2;
                if (bDraw) cmd.CreateSquare(st.ptCenter2, 0, dOut, st.dAngle2, dHeight, ptNone, ptNone, ptNone, false, 0, dLineWidth, strLineType);
                stSquare.dArrLength[ConvertCaliberToIdx(st.nCaliber2)] += dOut;
                stSquare.nMinCaliber = Math.Min(stSquare.nMinCaliber, st.nCaliber2);
                stSquare.dLength += dOut;
            }

            Point3d ptLeft = GetSettingPosition(stFirst.dAngle1, stFirst.dDist1, stFirst.ptCenter1, e_BRACE_TERMINAL_POSITION.end);
            Point3d ptRight = GetSettingPosition(stLast.dAngle2, stLast.dDist2, stLast.ptCenter2);
            stSquare.dArrTotLength = (double[])stSquare.dArrLength.Clone();
            stSquare.nStartUnitLineIdx = stFirst.nStartUnitLineIdx;
            stSquare.nEndUnitLineIdx = stLast.nEndUnitLineIdx;
            stSquare.ptCenter = To2d(stFirst.ptBrace);
            stSquare.ptLeftMid = To2d(ptLeft);
            stSquare.ptRightMid = To2d(ptRight);
            stSquare.ptLeftTop = To2d(GetSettingPosition(stFirst.dAngle1 + Math.PI / 2, dHeight, ptLeft));
            stSquare.ptLeftBottom = To2d(GetSettingPosition(stFirst.dAngle1 + Math.PI / 2, dHeight, ptLeft, e_BRACE_TERMINAL_POSITION.end));
            stSquare.ptRightTop = To2d(GetSettingPosition(stLast.dAngle2 + Math.PI / 2, dHeight, ptRight));
            stSquare.ptRightBottom = To2d(GetSettingPosition(stLast.dAngle2 + Math.PI / 2, dHeight, ptRight, e_BRACE_TERMINAL_POSITION.end));
            return stSquare;
        }

        /// <summary>
        /// An aligned dimension from ptStart to ptEnd on the dimension layer (named like
        /// Constants.strMSDimStyleName), its line set off to the left of dAngle by the height of
        /// its kind (Global.dVerDimHeight, dHorDimHeight, dComDimHeight) plus dOffset. strText ""
        /// shows the measurement. The style is the imported one when Global.bUseMSDimStyle is on,
        /// else the drawing's current one; the scale is Global.dDimScale.
        /// </summary>
        public void CreateDimension(e_DIM_TYPE eDimType, Point3d ptStart, Point3d ptEnd, string strText, double dAngle, double dOffset = 0)
        {
            ZwSoft.ZwCAD.ApplicationServices.Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            double dHeight = (eDimType == e_DIM_TYPE.VerticalDim ? Global.dVerDimHeight : eDimType == e_DIM_TYPE.HorizontalDim ? Global.dHorDimHeight : Global.dComDimHeight) + dOffset;
            Point3d ptMid = new Point3d((ptStart.X + ptEnd.X) / 2, (ptStart.Y + ptEnd.Y) / 2, 0);
            Point3d ptDimLine = GetSettingPosition(dAngle + Math.PI / 2, dHeight, ptMid);

            MyCommands.GetInstance().CreateLayer(Constants.strMSDimStyleName, true);
            Database db = doc.Database;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                DimStyleTable dst = tr.GetObject(db.DimStyleTableId, OpenMode.ForRead) as DimStyleTable;
                ObjectId idStyle = Global.bUseMSDimStyle && dst.Has(Constants.strMSDimStyleName) ? dst[Constants.strMSDimStyleName] : db.Dimstyle;
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                AlignedDimension dim = new AlignedDimension(ptStart, ptEnd, ptDimLine, strText, idStyle);
                dim.Layer = Constants.strMSDimStyleName;
                dim.Dimscale = Global.dDimScale;
                btr.AppendEntity(dim);
                tr.AddNewlyCreatedDBObject(dim, true);
                tr.Commit();
            }
        }

        /// <summary>
        /// Zone-number position check. With the check off (Global.bCheckBounding false) the point is
        /// kept as it is. With it on, a number whose box (0.7 of the text height per character,
        /// centred on pt) overlaps one already placed in this drawing pass steps nParam1 box widths
        /// across and nParam2 one and a half heights up until it is free (at most 20 steps).
        /// </summary>
        public Point3d CheckBounding(e_BRACE_TYPE eBraceType, string strText, Point3d pt, int nParam1, int nParam2)
        {
            if (!Global.bCheckBounding) return pt;

            double dHeight = Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale;
            double dWidth = Math.Max(strText.Length, 1) * dHeight * 0.7;
            for (int i = 0; i < 20; i++)
            {
                double[] bb = { pt.X - dWidth / 2, pt.Y - dHeight / 2, pt.X + dWidth / 2, pt.Y + dHeight / 2 };
                if (!_listTextBound.Exists(b => b[0] < bb[2] && bb[0] < b[2] && b[1] < bb[3] && bb[1] < b[3]))
                {
                    _listTextBound.Add(bb);
                    return pt;
                }
                pt = new Point3d(pt.X + nParam1 * dWidth, pt.Y + nParam2 * dHeight * 1.5, pt.Z);
            }
            return pt;
        }

        // Boxes (min x, min y, max x, max y) of the zone numbers placed in the current drawing pass.
        private readonly List<double[]> _listTextBound = new List<double[]>();

        /// <summary>
        /// Clears what a brace drawing put in the area: zone numbers, zone boxes and dimensions,
        /// and with bFlag the brace blocks too (layers holding "버팀대" or "수직사방향"); reverse
        /// calculation keeps the hand-placed blocks.
        /// </summary>
        public void LayerClearRelatedBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, bool bFlag)
        {
            List<string> listLayer = new List<string> { Constants.strLayerHorInfluZoneNo, Constants.strLayerVerInfluZoneNo, Constants.strLayerVerInfluZone,
                Constants.strLayerPrimarySideHorInfluZoneNo, Constants.strLayerPrimarySideVerInfluZoneNo, Constants.strLayerPrimarySideVerInfluZone, Constants.strMSDimStyleName };
            if (bFlag) listLayer.AddRange(GetBraceLayers());
            foreach (string strLayer in listLayer)
                DeleteEntitiesOnLayer(dicArea, strAreaName, strLayer);
        }

        /// <summary>
        /// Draws the current area's braces: their influence zones and zone numbers, then the blocks
        /// and dimensions. bReset (a batch of resets) and bFlag change nothing here.
        /// </summary>
        public void DrawBrace(bool bReset, bool bFlag = true)
        {
            DrawAreaBrace(false);
        }
        /// <summary>
        /// Reverse calculation of the braces placed by hand in area strAreaName: asks
        /// ReverseSetOpt(true), gathers the area's pipes, symbols and brace blocks, clears the
        /// earlier zones, numbers and dimensions (the blocks stay), matches the braces with the
        /// engine of the arrangement (Global.nArrangeBraceIdx 0 HorFour, 1 HorVer, otherwise
        /// VerOnly) and the branch braces and pipes (MatchBranch), draws the zones, numbers and
        /// dimensions of the matched braces and lists the unmatched braces, the pipes breaking the
        /// rules and the unmatched branch pipes in ReverseSetResultForm.
        /// </summary>
        public void ReverseSet(Dictionary<string, st_AREA> dicArea, string strAreaName)
        {
            using (ReverseSetOpt frmOpt = new ReverseSetOpt(true))
            {
                if (frmOpt.ShowDialog() != System.Windows.Forms.DialogResult.Yes) return;
            }

            Global.strLocation = strAreaName;
            if (!GatherAreaInput(dicArea, strAreaName, out List<DBObjectCollection> listLine, out List<Point3d> listValvePt,
                out List<Point3d> listNearPt, out List<Point3d> listConnectPt, out List<st_BRACE_SET_INFO> listBrace))
            {
                System.Windows.Forms.MessageBox.Show("구역 안에 배관이 없습니다!", Constants.strProgramName);
                return;
            }

            LayerClearRelatedBrace(dicArea, strAreaName, false);
            List<st_UNMATCHED_BRACE_INFO> listBranchBrace, listFailedBrace;
            List<st_REVERSE_FAILED_LINE_INFO> listReverseFailedLine = new List<st_REVERSE_FAILED_LINE_INFO>();
            if (Global.nArrangeBraceIdx == 0)
                ReverseSetBracePositionHorFour(listBrace, listLine, listValvePt, listNearPt, listNearPt, out listBranchBrace, out listFailedBrace, out listReverseFailedLine);
            else if (Global.nArrangeBraceIdx == 1)
                ReverseSetBracePositionHorVer(listBrace, listLine, listValvePt, listNearPt, listNearPt, out listBranchBrace, out listFailedBrace, out listReverseFailedLine);
            else
                ReverseSetBracePositionVerOnly(listBrace, listLine, listValvePt, listNearPt, out listFailedBrace);

            List<st_UNMATCHED_BRANCH_LINE_INFO> listUnmatchedBranchLine = MatchBranch(strAreaName, listFailedBrace);
            InitStandingPipeLength();
            DrawAreaBrace(true);

            ReverseSetResultForm frmResult = new ReverseSetResultForm();
            frmResult.SetData(listFailedBrace, listReverseFailedLine, listUnmatchedBranchLine);
            frmResult.Show();
        }
        #endregion
    }
}
