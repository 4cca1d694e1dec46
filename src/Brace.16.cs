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

        public void GetBraceIndexInfoOfLine(List<st_LINE_INFO> listLineInfo, List<st_BRACE_SET_INFO> listBrace, int nLineIdx,
            out int nPrevLine, out int nPrevDestIdx, out int nPrevVerStartIdx, out int nPrevVerEndIdx, out int nNextVerStartIdx, out int nNextVerCnt)
        {
            throw new NotImplementedException("P10 brace placement: GetBraceIndexInfoOfLine");
        }

        public string GetBraceDir(string strLayer, e_BRACE_TYPE eBraceType, double dLineAngle, out double dBraceAngle, out string strCaliber)
        {
            throw new NotImplementedException("P10 brace placement: GetBraceDir");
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
        /// Inserts one brace block per entry (name, position, angle) at dScale, counting on the
        /// shared progress form. The flag is false at every present call and changes nothing.
        /// </summary>
        public void InsertBlockList(List<st_BRACE_SET_INFO> listBrace, double dScale, bool bFlag)
        {
            MyCommands cmd = MyCommands.GetInstance();
            for (int i = 0; i < listBrace.Count; i++)
            {
                if (!string.IsNullOrEmpty(listBrace[i].strBraceName))
                    cmd.InsertBlock(listBrace[i].strBraceName, listBrace[i].pt3dBrace, listBrace[i].dBraceAngle, dScale, "");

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

        public st_SQUARE_POINT CreateConnectSquare(List<st_CONNECT_LINE> listConnectLine, double dHeight, double dLineWidth, string strLineType)
        {
            throw new NotImplementedException("P10 brace placement: CreateConnectSquare");
        }

        public void CreateDimension(e_DIM_TYPE eDimType, Point3d ptStart, Point3d ptEnd, string strText, double dAngle, double dOffset = 0)
        {
            throw new NotImplementedException("P10 brace placement: CreateDimension");
        }

        /// <summary>
        /// Zone-number position check. With the check off (Global.bCheckBounding false) the point is
        /// kept as it is.
        /// </summary>
        public Point3d CheckBounding(e_BRACE_TYPE eBraceType, string strText, Point3d pt, int nParam1, int nParam2)
        {
            if (!Global.bCheckBounding) return pt;
            throw new NotImplementedException("P10 brace placement: CheckBounding");
        }

        public void LayerClearRelatedBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, bool bFlag)
        {
            throw new NotImplementedException("P10 brace placement: LayerClearRelatedBrace");
        }

        public void DrawBrace(bool bReset, bool bFlag = true)
        {
            throw new NotImplementedException("P10 brace placement: DrawBrace");
        }

        public void ReverseSet(Dictionary<string, st_AREA> dicArea, string strAreaName)
        {
            throw new NotImplementedException("P11 reverse calculation: ReverseSet");
        }
        #endregion
    }
}
