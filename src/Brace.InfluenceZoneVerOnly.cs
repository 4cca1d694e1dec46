/*
 * Builds the vertical influence-zone shapes for one brace and stores them in its stInfluZoneInfo:
 * the brace's own zone, a previous zone reaching back onto a front cross line, and a next zone
 * reaching ahead onto a back cross line. The method reads per-location lists of braces, local
 * lines and unit lines keyed by Global.strLocation. It picks a branch by brace type and by which
 * end carries the dt600 distance type, then turns front and back distances into a chain of
 * st_CONNECT_LINE joints along the unit lines. Each chain goes to CreateConnectSquare, or
 * CreateSquare for a straight span. Zone numbers continue from the previous brace's nVerLastNo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using static Elletro.Briredex.Settes.Format;

namespace Elletro
{
    internal partial class Brace
    {
        #region 영향권내 브레이스 계산
        /// <summary>
        /// Returns the brace with its vertical zone shapes, flags, distances and numbers filled in,
        /// so callers should keep the returned value rather than the argument. Only FourWayBrace
        /// and HorizontalBrace produce shapes. Any other brace type passes straight through, with
        /// at most nVerLastNo copied from the preceding brace. The current layer is switched before
        /// any helper draws, so shapes made here land on the vertical influence-zone layer chosen
        /// from Global.bPrimarySide.
        /// </summary>
        public st_BRACE_SET_INFO CreateBraceInfluZoneVerOnly(st_BRACE_SET_INFO stBrace)
        {
            // Each per-location list falls back to an empty list when Global.strLocation has no
            // entry. The code below indexes listAllUnitLine, listLocalLineInfo and listTotBrace
            // directly with indices stored on the brace, so those indices must refer into the
            // lists of the same location that is current when this method runs.
            List<st_BRACE_SET_INFO> listTotBrace = new List<st_BRACE_SET_INFO>(); 
            if (_dicTotBrace.ContainsKey(Global.strLocation))
                listTotBrace = _dicTotBrace[Global.strLocation];

            List<st_LINE_INFO> listLocalLineInfo = new List<st_LINE_INFO>(); 
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
                listLocalLineInfo = _dicTotLineInfo[Global.strLocation];

            List<st_UNIT_LINE> listAllUnitLine = new List<st_UNIT_LINE>();
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
                listAllUnitLine = _dicTotUnitLine[Global.strLocation]; 

            List<st_UNIT_LINE> listAllBranchUnitLine = new List<st_UNIT_LINE>();
            if (_dicTotBranchUnitLine.ContainsKey(Global.strLocation))
                listAllBranchUnitLine = _dicTotBranchUnitLine[Global.strLocation];
            bool bPrevZone, bZone, bNextZone;
            bPrevZone = bZone = bNextZone = false;
            int nHorIdx, nVerIdx, nTempIdx;
            nHorIdx = nVerIdx = nTempIdx = -1;
            if (_listHorInfluZoneNumber.Count > 0)
            {
                if ((nTempIdx = _listHorInfluZoneNumber.IndexOf(stBrace.stInfluZoneInfo.strHorInfluPrevZoneNumber)) > -1 && nHorIdx < 0)
                    nHorIdx = nTempIdx;
                if ((nTempIdx = _listHorInfluZoneNumber.IndexOf(stBrace.stInfluZoneInfo.strHorInfluZoneNumber)) > -1 && nHorIdx < 0)
                    nHorIdx = nTempIdx;
                if ((nTempIdx = _listHorInfluZoneNumber.IndexOf(stBrace.stInfluZoneInfo.strHorInfluNextZoneNumber)) > -1 && nHorIdx < 0)
                    nHorIdx = nTempIdx;
            }
            // A vertical zone kind is drawn only when its zone number appears in
            // _listVerInfluZoneNumber. bPrevZone, bZone and bNextZone gate the front-cross, own
            // and back-cross shapes respectively. nVerIdx keeps the position of the first match,
            // tested in prev, own, next order. For example, if only the own and next numbers are
            // listed, at positions 3 and 4, then bZone and bNextZone are set and nVerIdx is 3.
            if (_listVerInfluZoneNumber.Count > 0)
            {
                if ((nTempIdx = _listVerInfluZoneNumber.IndexOf(stBrace.stInfluZoneInfo.strVerInfluPrevZoneNumber)) > -1)
                {
                    bPrevZone = true;
                    if (nVerIdx < 0)
                        nVerIdx = nTempIdx;
                }
                if ((nTempIdx = _listVerInfluZoneNumber.IndexOf(stBrace.stInfluZoneInfo.strVerInfluZoneNumber)) > -1)
                {
                    bZone = true;
                    if (nVerIdx < 0)
                        nVerIdx = nTempIdx;
                }
                if ((nTempIdx = _listVerInfluZoneNumber.IndexOf(stBrace.stInfluZoneInfo.strVerInfluNextZoneNumber)) > -1)
                {
                    bNextZone = true;
                    if (nVerIdx < 0)
                        nVerIdx = nTempIdx;
                }
            }
            // With neither zone-number list populated there is no filter, so every vertical zone
            // kind is produced. When only the horizontal list has entries, the three vertical
            // flags all stay false, so no vertical shape is assigned anywhere below and no
            // vertical number is consumed.
            if (_listHorInfluZoneNumber.Count == 0 && _listVerInfluZoneNumber.Count == 0)
            {
                bNextZone = bZone = bPrevZone = true;
            }

            // The MyCommands instance is used only to switch the current drawing layer before each
            // brace branch creates its shapes.
            MyCommands ac = new MyCommands();

            // The brace's own unit line supplies its caliber and its direction dAngle. dAngle
            // serves below as the reference direction for joints next to the brace, and is turned
            // by 180 degrees wherever a zone leaves the brace backward.
            int nUnitLineIdx = stBrace.nUnitLineIdx;
            int nBraceCaliber = listAllUnitLine[nUnitLineIdx].nCaliber;
            double dAngle = listAllUnitLine[nUnitLineIdx].line.Angle;
            // The 0.01 added to both distances keeps floating-point shortfalls from losing a whole
            // unit under the round-then-truncate comparisons below. A measured 499.994 becomes
            // 500.004, rounds to 500.00 and truncates to 500 instead of 499, so a front distance
            // of 500 is not wrongly judged to run past the line start.
            double dLineDist = GetLength(listAllUnitLine[nUnitLineIdx].line.StartPoint, stBrace.pt3dBrace) + 0.01;
            double dLineDist2 = GetLength(stBrace.pt3dBrace, listAllUnitLine[nUnitLineIdx].line.EndPoint) + 0.01;
            double dUnitLineTotalDist = GetLength(listLocalLineInfo[stBrace.nLineIdx].ptStart, stBrace.pt3dBrace);
            double dUnitLineTotalDist2 = GetLength(stBrace.pt3dBrace, listLocalLineInfo[stBrace.nLineIdx].ptEnd) + 0.01;
            // dUnitLineDist starts as the length of the brace's local line. For an offset piece it
            // becomes the combined offset length below, and in the horizontal start-line case it
            // decides whether that length is added to the zone's length array.
            double dUnitLineDist = listLocalLineInfo[stBrace.nLineIdx].dLength;

            // Zone numbers run on from the previous brace in listTotBrace, so braces must be
            // processed in nIdx order with earlier results already stored. When nVerIdx is 0,
            // numbering restarts from 0. Example: a previous nVerLastNo of 4 makes this brace's
            // zones 5, 6 and so on, while nVerIdx 0 makes them 1, 2. For the first brace (nIdx 0)
            // nVerNo stays 0 and nVerLastNo is left as passed in until a zone is numbered.
            int nVerNo = 0;
            if (stBrace.nIdx > 0)
            {
                if (nVerIdx == 0)
                    stBrace.nVerLastNo = nVerNo = 0;
                else
                    stBrace.nVerLastNo = nVerNo = listTotBrace[stBrace.nIdx - 1].nVerLastNo;
            }
            // When the brace's local line is one piece of an offset pair, its length is replaced
            // by dOffsetTotLength, so later checks measure the whole offset run rather than the
            // single piece.
            if (listLocalLineInfo[stBrace.nLineIdx].bOffsetPrevLine)
            {
                dUnitLineDist = listLocalLineInfo[stBrace.nLineIdx].dOffsetTotLength;
                dUnitLineTotalDist2 += dUnitLineDist - listLocalLineInfo[stBrace.nLineIdx].dLength;
            }
            else if (listLocalLineInfo[stBrace.nLineIdx].bOffsetNextLine)
            {
                dUnitLineDist = listLocalLineInfo[stBrace.nLineIdx].dOffsetTotLength;
            }
            // The primary-side flag only selects which layer name is used. The visibility flag
            // passed along with it is Global.bShowVerInfluZone in both brace branches.
            string strRegionLayer = Global.bPrimarySide ? Constants.strLayerPrimarySideVerInfluZone : Constants.strLayerVerInfluZone;
            // Four-way branch. When the start type is dt600, the own zone is built first, then the
            // previous zone from a front cross line, then the next zone from a back cross line.
            // The end-type dt600 block after that is tested independently, so both blocks can run
            // for one brace. nVerNo increments in that same order.
            if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace)
            {
                ac.SetCurrentLayer(strRegionLayer, Global.bShowVerInfluZone);
#region 사방밴드 수직

                // dFrontDist and dBackDist start as the brace's stored distances and are
                // reassigned by each sub-case. dFrontDist is not reset before the front-cross-line
                // step, so any widening from the own-zone step carries into it, while dBackDist is
                // reset there.
                double dFrontDist = stBrace.dFrontDist;
                double dBackDist = stBrace.dBackDist;           
                
                // Start distance type dt600: the own zone spans dFrontDist behind and dBackDist
                // ahead of the brace, following its unit lines.
                if (stBrace.eStartDistType == e_DIST_TYPE.dt600)
                {
                    // A back distance longer than Global.dHorMaxLength is halved and 0.01 is
                    // added, so a back distance of exactly twice the limit becomes the limit plus
                    // 0.01. Because the test truncates first, a value less than one unit above the
                    // limit is left unchanged.
                    if ((int)dBackDist > Global.dHorMaxLength)
                        dBackDist = dBackDist / 2 + 0.01;

                    // A multi-segment zone is needed when the zone would run past either end of
                    // the brace's unit line, or when the following local line is a short end line
                    // no longer than Constants.nExceptLength that the zone should take in.
                    // Otherwise one straight rectangle is enough. Both sides are rounded to two
                    // decimals and then truncated, so 500.4 against 500.9 counts as equal and does
                    // not trigger.
                    if ((int)Math.Round(dFrontDist, 2) > (int)Math.Round(dLineDist, 2) ||  // 브레이스 배관 시작 거리
                        (int)Math.Round(dBackDist, 2) > (int)Math.Round(dLineDist2, 2) ||  // 브레이스 배관 끝 거리
                        ((stBrace.nLineIdx + 1 < listLocalLineInfo.Count) && listLocalLineInfo[stBrace.nLineIdx + 1].bEnd && (int)listLocalLineInfo[stBrace.nLineIdx + 1].dLength <= Constants.nExceptLength))
                    {
#region 브레이스 전후 거리가 유닛라인 내에 있을 때 사각형 생성 = true
                        // The walk below measures its first segment from the start of the brace's
                        // unit line. It then chains each following unit line and stops once the
                        // accumulated length reaches dEndDist, the full front-plus-back span.
                        Point3d ptLocalLineStart = listAllUnitLine[nUnitLineIdx].line.StartPoint;
                        bool bBreak = false;
                        double dNextDist = 0;
                        double dEndDist = dFrontDist + dBackDist;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        // nUnitLineEIdx is the local line just after the brace's line, or just
                        // after the whole offset group when the brace sits on its first piece. It
                        // is the candidate for the short trailing-line check.
                        int nUnitLineSIdx = stBrace.nLineIdx;
                        int nUnitLineEIdx = stBrace.nLineIdx+1;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        int nULineFirstIdx = listLocalLineInfo[nUnitLineSIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nUnitLineSIdx].nUnitLineEndIdx;
                        double dULineDist = listLocalLineInfo[nUnitLineSIdx].dLength;
                        // On the last piece of an offset pair, the span ends at this piece's last
                        // unit line but begins at the first unit line of the earlier piece flagged
                        // bOffsetPrevLine, found by stepping backward. dFrontDist is widened to
                        // the combined offset length. If no earlier piece is flagged, the first
                        // index stays at this piece's own first unit line.
                        if (listLocalLineInfo[nUnitLineSIdx].bOffsetNextLine)
                        {
                            int j = nUnitLineSIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dFrontDist = dULineDist = listLocalLineInfo[j].dOffsetTotLength;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    break;
                                }
                            }
                        }
                        else if(listLocalLineInfo[nUnitLineSIdx].bOffsetPrevLine)
                        {
                            // On the first piece of an offset pair, the scan steps forward to the
                            // piece flagged bOffsetNextLine, takes its last unit line as the span
                            // end, and moves nUnitLineEIdx past it. The scan indexes with ++j
                            // before it tests the bound, so it expects a closing piece to exist.
                            int j = nUnitLineSIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            dULineDist = listLocalLineInfo[j].dOffsetTotLength;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    nUnitLineEIdx = j + 1;
                                    break;
                                }
                            }
                        }
                        // 다음 유닛라인 60짜릴 때
                        if (nUnitLineEIdx < listLocalLineInfo.Count && !listLocalLineInfo[nUnitLineEIdx].bStart && listLocalLineInfo[nUnitLineEIdx].bEnd &&
                            (int)listLocalLineInfo[nUnitLineEIdx].dLength <= Constants.nExceptLength && (int)dULineDist <= Global.dHorMaxLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nUnitLineEIdx].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nUnitLineEIdx].dLength;
                            dEndDist += listLocalLineInfo[nUnitLineEIdx].dLength;
                        }
                        // Each pass emits one st_CONNECT_LINE for the joint at the start of unit
                        // line i+1. dDist1 is the length kept on the incoming side and dDist2 the
                        // length kept on the outgoing side. Example: a first segment of 300, then
                        // lines of 400 and 500, with dEndDist 1000, give the records (300, 400)
                        // and then (400, 300). The second record sets bBreak because 700 + 500 =
                        // 1200 reaches 1000, and its outgoing side is 1000 − (1200 − 500) = 300.
                        for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                        {
                            if (i == nULineFirstIdx)
                            {
                                // The first record's incoming length is measured from
                                // ptLocalLineStart, the start of the brace's unit line, to the end
                                // of the span's first unit line. The first incoming angle is that
                                // first unit line's direction.
                                dStartDist2 = GetLength(ptLocalLineStart, listAllUnitLine[i].line.EndPoint);
                                dNextDist = dStartDist2;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }

                            Line line2 = listAllUnitLine[i + 1].line;
                            dNextDist += line2.Length;
                            int nEndUnitLineIdx = i + 1;
                            // Both totals are truncated to whole units before comparing, so a
                            // total of 999.7 against 1000 still counts as short and takes the
                            // whole next line. If the span never reaches dEndDist, the loop simply
                            // ends at nULineEndIdx without trimming.
                            if ((int)dNextDist < (int)dEndDist)
                            {
                                dEndDist2 = line2.Length;
                            }
                            else
                            {
                                bBreak = true;
                                dEndDist2 = dEndDist - (dNextDist - line2.Length);
                            }
                            // After the first record, the incoming side of each joint reuses the
                            // previous record's outgoing length and angle. Consecutive records
                            // therefore share the unit line between them, which keeps the chained
                            // shape continuous.
                            if (listAddCircleInfo.Count > 0)
                            {
                                dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                            }
                            dAngle2 = line2.Angle;
                            // Both centre points are the joint itself, the start of line2. The
                            // calibers of the unit lines on either side of the joint are recorded
                            // with it, together with their indices.
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist2,
                                dDist2 = dEndDist2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listAllUnitLine[i].nCaliber,
                                nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = i,
                                nEndUnitLineIdx = nEndUnitLineIdx
                            });
                            if (bBreak)
                                break;
                        }
                        // The connected shape is stored only when the walk produced at least one
                        // joint and the own zone is enabled. With no joints, stVerInfluZone keeps
                        // whatever value the brace already carried.
                        if (listAddCircleInfo.Count > 0 & bZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                        }
#endregion
                    }
                    else if (bZone)
                    {
                        // A span that stays inside the brace's unit line is drawn as a single
                        // rectangle around pt3dBrace, aligned with dAngle and using the brace's
                        // caliber and unit line index, with the same zone height, line width and
                        // hidden line type as the connected shapes.
                        stBrace.stInfluZoneInfo.stVerInfluZone = CreateSquare(stBrace.pt3dBrace,
                            dFrontDist, dBackDist, nUnitLineIdx, nBraceCaliber, dAngle, Global.dVerInfluZoneHeight, 
                            new Point2d(0, 0), new Point2d(0, 0), new Point2d(0, 0), false, Global.nInfluZoneConIdx, Global.dInfluZoneLineWidth,
                            Constants.strLineTypeHidden2);
                    }

                    // The own-zone number is taken whenever bZone is set in this branch, even when
                    // the walk produced no joints. nVerLastNo is kept in step so the next brace
                    // continues from it.
                    if (bZone)
                    {
                        stBrace.stInfluZoneInfo.nVerNo = ++nVerNo;
                        stBrace.nVerLastNo = nVerNo;
                    }
                    // Front cross line: builds the previous zone, which runs from the brace
                    // backward onto the cross line at nFrontCrossLineIdx. bCrossPointStart tells
                    // whether ptCrossPoint lies at the start or at the end of that cross line, and
                    // the two cases walk its unit lines differently.
                    if (stBrace.bFrontCrossLine)
                    {
                        int nCrossLineIdx = stBrace.nFrontCrossLineIdx;
                        int nOffsetPrevLineIdx = -1;
                        bool bStart = stBrace.bCrossPointStart;
                        Point3d ptCross = stBrace.ptCrossPoint;
                        // The back distance is reset to the brace's stored value, while dFrontDist
                        // carries over from the own-zone step and is only replaced below if it
                        // exceeds the limit or a neighbouring line forces halving.
                        dBackDist = stBrace.dBackDist;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        // dUnitLineDist2 becomes the cross line's length, or the combined length
                        // of its offset pair. For a first piece, nOffsetPrevLineIdx records the
                        // closing piece so the next-line check below can look past the whole pair.
                        double dUnitLineDist2 = listLocalLineInfo[nCrossLineIdx].dLength;
                        int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            int j = nCrossLineIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dUnitLineDist2 = listLocalLineInfo[j].dOffsetTotLength;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    break;
                                }
                            }
                        }
                        else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            int j = nCrossLineIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nOffsetPrevLineIdx = j;
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    dUnitLineDist2 = listLocalLineInfo[j].dOffsetTotLength;
                                    break;
                                }
                            }
                        }
                        // A carried-over front distance beyond Global.dHorMaxLength is replaced by
                        // half the cross line length plus 0.01. Example: a cross line of 3000
                        // gives 1500.01.
                        if ((int)dFrontDist > Global.dHorMaxLength)
                            dFrontDist = dUnitLineDist2 / 2 + 0.01;

                        double dEndDist = dFrontDist + dBackDist;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        // The first joint leaves the brace pointing away from the brace's
                        // direction, hence dAngle plus 180 degrees.
                        double dAngle1 = dAngle + DegreeToRadian(180);
                        double dAngle2 = 0;

                        if (bStart)
                        {
                            #region 배관 시작 or 배관 참지점
                            // When the cross line continues into another local line that is not a
                            // start and whose start type is dt600, the zone covers only half the
                            // cross line plus Constants.dMinMove, and dEndDist is recomputed to
                            // match. For a first offset piece, the line checked is the one after
                            // the closing piece.
                            if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                            {
                                int nNextUnitLineIdx = nCrossLineIdx + 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                                if (nNextUnitLineIdx < listLocalLineInfo.Count && 
                                    !listLocalLineInfo[nNextUnitLineIdx].bStart && listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    dFrontDist = dUnitLineDist2 / 2 + Constants.dMinMove;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }

                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            double dTotDist = 0;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            // Exact point equality selects the case where the cross line's first
                            // unit line begins at the crossing. The first joint there pairs the
                            // brace-side back distance with as much of that unit line as the front
                            // distance allows. Example: a front of 800 on a 500 unit line keeps
                            // 500 and the walk continues.
                            if (line2.StartPoint == ptCross)
                            {
                                dStartDist2 = dBackDist;
                                dEndDist2 = dFrontDist < line2.Length ? dFrontDist : line2.Length;
                                dTotDist = dStartDist2 + dEndDist2;
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                // The walk goes on only when the front distance is longer than the
                                // first unit line. The joint just added already holds that unit
                                // line's full length as its outgoing side, and the loop's first
                                // record picks it up as its incoming side.
                                if (dFrontDist > line2.Length)
                                {
                                    bool bBreak = false;
                                    for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                    {
                                        if (i == nULineFirstIdx)
                                        {
                                            dStartDist2 = listAllUnitLine[i].line.Length;
                                            dTotDist = dStartDist2;
                                            dAngle1 = listAllUnitLine[i].line.Angle;
                                        }
                                        line2 = listAllUnitLine[i + 1].line;
                                        dTotDist += line2.Length;
                                        nEndUnitLineIdx = i + 1;
                                        // Here the running total starts at the first unit line's
                                        // full length and is compared with dFrontDist alone, since
                                        // the part on the brace side was already covered by the
                                        // first joint.
                                        if ((int)dTotDist < (int)dFrontDist)
                                        {
                                            dEndDist2 = line2.Length;
                                        }
                                        else
                                        {
                                            bBreak = true;
                                            dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                        }
                                        if (listAddCircleInfo.Count > 0)
                                        {
                                            dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                            dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                        }
                                        dAngle2 = line2.Angle;
                                        listAddCircleInfo.Add(new st_CONNECT_LINE
                                        {
                                            ptBrace = stBrace.pt3dBrace,
                                            ptCenter1 = line2.StartPoint,
                                            ptCenter2 = line2.StartPoint,
                                            dDist1 = dStartDist2,
                                            dDist2 = dEndDist2,
                                            dAngle1 = dAngle1,
                                            dAngle2 = dAngle2,
                                            nCaliber1 = listAllUnitLine[i].nCaliber,
                                            nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                            nStartUnitLineIdx = i,
                                            nEndUnitLineIdx = nEndUnitLineIdx
                                        });
                                        if (bBreak)
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // curve
                                bool bBreak = false;
                                // When the crossing is not at the first unit line's start,
                                // dPrevAddDist is the back distance of the last brace on the
                                // preceding local line (nBraceEndIdx). The walk skips unit lines
                                // until their cumulative length reaches it. Example: lengths 200
                                // and 300 with dPrevAddDist 350 skip the first line and start with
                                // 500 − 350 = 150 on the second.
                                double dPrevAddDist = 0;
                                if (nCrossLineIdx > 0)
                                {
                                    dPrevAddDist = listTotBrace[listLocalLineInfo[nCrossLineIdx - 1].nBraceEndIdx].dBackDist;
                                }                                
                                // The target switches to stBrace.dCrossLineInfluTotDist, so in
                                // this case dFrontDist and dBackDist do not limit the walk.
                                dEndDist = stBrace.dCrossLineInfluTotDist;
                               
                                double dEndTotDist = 0;
                                bool bFirstCheck = false;
                                // This walk is bounded by the end of listAllUnitLine rather than
                                // by nULineEndIdx, so it can continue past the cross line's last
                                // unit line until the accumulated length reaches the target.
                                for (int i = nULineFirstIdx; i < listAllUnitLine.Count - 1; i++)
                                {
                                    dEndTotDist += listAllUnitLine[i].line.Length;
                                    if (dEndTotDist >= dPrevAddDist)
                                    {
                                        if (!bFirstCheck)
                                        {
                                            bFirstCheck = true;
                                            dStartDist2 = dEndTotDist - dPrevAddDist;
                                            dTotDist = dStartDist2;
                                            dAngle1 = listAllUnitLine[i].line.Angle;
                                        }
                                        line2 = listAllUnitLine[i + 1].line;
                                        dTotDist += line2.Length;
                                        nEndUnitLineIdx = i + 1;
                                        if ((int)dTotDist < (int)dEndDist)
                                        {
                                            dEndDist2 = line2.Length;
                                        }
                                        else
                                        {
                                            bBreak = true;
                                            dEndDist2 = dEndDist - (dTotDist - line2.Length);
                                        }
                                        if (listAddCircleInfo.Count > 0)
                                        {
                                            dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                            dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                        }
                                        dAngle2 = line2.Angle;
                                        listAddCircleInfo.Add(new st_CONNECT_LINE
                                        {
                                            ptBrace = stBrace.pt3dBrace,
                                            ptCenter1 = line2.StartPoint,
                                            ptCenter2 = line2.StartPoint,
                                            dDist1 = dStartDist2,
                                            dDist2 = dEndDist2,
                                            dAngle1 = dAngle1,
                                            dAngle2 = dAngle2,
                                            nCaliber1 = listAllUnitLine[i].nCaliber,
                                            nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                            nStartUnitLineIdx = i,
                                            nEndUnitLineIdx = nEndUnitLineIdx
                                        });
                                        if (bBreak)
                                            break;
                                    }
                                }
                            }
                            #endregion
                        }
                        else
                        {
                            #region 배관 끝 or 배관 둘다 끝

                            // Crossing at the end of the cross line. If the cross line is not a
                            // start and the line before it ends with type dt600, the walked
                            // distance is half the cross line plus Constants.dMinMove. On a last
                            // offset piece, the line checked is the one before the first piece.
                            // The zone then walks forward from the cross line's first unit line
                            // and finally joins the cross line to the brace line.
                            if (!listLocalLineInfo[nCrossLineIdx].bStart)
                            {
                                int nPrevUnitLineIdx = nCrossLineIdx - 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                    nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                                if (listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    dFrontDist = dUnitLineDist2 / 2 + Constants.dMinMove;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            
                            double dTotDist = 0;
                            bool bBreak = false;
                            listAddCircleInfo = new List<st_CONNECT_LINE>();
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    // Unlike the start case, the first record's incoming side is
                                    // the whole first unit line of the cross line, and the running
                                    // total starts from that length.
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                Line line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                int nEndUnitLineIdx = i + 1;

                                if ((int)dTotDist < (int)dFrontDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                            // If the cross line's last unit line ends exactly at the crossing, a
                            // closing joint links it to the brace line. Its incoming length is
                            // that unit line's full length, its outgoing length is dBackDist along
                            // dAngle, and the unit line's caliber is recorded before the brace
                            // caliber.
                            Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                            if (orgUnitLine.EndPoint == ptCross)
                            {
                                dStartDist2 = orgUnitLine.Length;
                                dEndDist2 = dBackDist;
                                int nEndUnitLineIdx = nULineEndIdx;
                                dAngle1 = orgUnitLine.Angle;
                                dAngle2 = dAngle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.EndPoint,
                                    ptCenter2 = orgUnitLine.EndPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nCaliber2 = nBraceCaliber,
                                    nStartUnitLineIdx = nEndUnitLineIdx,
                                    nEndUnitLineIdx = nUnitLineIdx
                                });
                            }
                            
                            #endregion
                        }
                        // The previous zone is stored only when joints exist and bPrevZone is set.
                        // dPrevDist records the front distance actually used after any halving,
                        // and the zone number follows the own zone's.
                        if (listAddCircleInfo.Count > 0 & bPrevZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluPrevZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerPrevZone = true;
                            stBrace.stInfluZoneInfo.dPrevDist = dFrontDist;
                            stBrace.stInfluZoneInfo.nPrevVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                    // Back cross line: builds the next zone, running forward from the brace onto
                    // the cross line at nBackCrossLineIdx via ptCrossPoint2 and bCrossPointStart2.
                    // dFrontDist becomes the brace-to-crossing length, and dBackDist the cross
                    // line length or its offset total.
                    if (stBrace.bBackCrossLine)
                    {
                        int nCrossLineIdx = stBrace.nBackCrossLineIdx;
                        int nOffsetPrevLineIdx = -1;
                        bool bStart = stBrace.bCrossPointStart2;
                        Point3d ptCross = stBrace.ptCrossPoint2;
                        dFrontDist = GetLength(stBrace.ptCrossPoint2, stBrace.pt3dBrace);
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        double dUnitLinDist = listLocalLineInfo[nCrossLineIdx].dLength;
                        int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            int j = nCrossLineIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dUnitLinDist = listLocalLineInfo[j].dOffsetTotLength;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    break;
                                }
                            }
                        }
                        else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            int j = nCrossLineIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nOffsetPrevLineIdx = j;
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    dUnitLinDist = listLocalLineInfo[j].dOffsetTotLength;
                                    break;
                                }
                            }
                        }
                        // A cross line longer than Global.dHorMaxLength contributes only half its
                        // length plus 0.01. Example: 2400 becomes 1200.01 when 2400 exceeds the
                        // limit.
                        dBackDist = dUnitLinDist;
                        if ((int)dBackDist > Global.dHorMaxLength)
                            dBackDist = dUnitLinDist / 2 + 0.01;
                        double dEndDist = dFrontDist + dBackDist;

                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        // dAngle1 starts along the brace direction, since this zone leaves the
                        // brace forward.
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        if (bStart)
                        {
                            // The same halving rule as the previous zone, applied here to
                            // dBackDist. When the line after the cross line, or after its offset
                            // pair, is not a start and starts with dt600, only half the cross line
                            // plus Constants.dMinMove is covered, and dEndDist is recomputed.
                            if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                            {
                                int nNextUnitLineIdx = nCrossLineIdx + 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                                if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                    !listLocalLineInfo[nNextUnitLineIdx].bStart && listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    dBackDist = dUnitLinDist / 2 + Constants.dMinMove;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            double dTotDist = 0;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            // When the first unit line starts at the crossing, the first joint
                            // pairs the brace-to-crossing distance with that unit line's full
                            // length. Unlike the previous zone, no clamping to dBackDist is
                            // applied to this first joint.
                            if (line2.StartPoint == ptCross)
                            {
                                dStartDist2 = dFrontDist;
                                dEndDist2 = line2.Length;
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            // The walk runs in either case and compares against dBackDist only,
                            // starting from the first unit line's full length. When the joint
                            // above was added, the loop's first record takes its outgoing length
                            // as its incoming side.
                            bool bBreak = false;
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dBackDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                        else
                        {
                            #region 배관 끝
                            // Crossing at the cross line's end. Halving depends on the end type of
                            // the line before the cross line, or before its offset pair. The walk
                            // then covers dBackDist of the cross line before the closing joint.
                            if (!listLocalLineInfo[nCrossLineIdx].bStart)
                            {
                                int nPrevUnitLineIdx = nCrossLineIdx - 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                    nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                                if (listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    dBackDist = dUnitLinDist / 2 + Constants.dMinMove;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }

                            double dTotDist = 0;
                            bool bBreak = false;
                            listAddCircleInfo = new List<st_CONNECT_LINE>();
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                Line line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                int nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dBackDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                            // The closing joint points back toward the brace, so its outgoing
                            // angle is dAngle minus 180 degrees and its outgoing length is the
                            // brace-to-crossing distance. The brace caliber is recorded first
                            // here.
                            Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                            if (orgUnitLine.EndPoint == ptCross)
                            {
                                dStartDist2 = orgUnitLine.Length;
                                dEndDist2 = dFrontDist;
                                int nEndUnitLineIdx = nULineEndIdx;
                                dAngle1 = orgUnitLine.Angle;
                                dAngle2 = dAngle - DegreeToRadian(180);
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.EndPoint,
                                    ptCenter2 = orgUnitLine.EndPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            #endregion
                        }
                        // dNextDist is dEndDist − dFrontDist, which equals the cross-line part
                        // after any halving, because every halving above also recomputed dEndDist.
                        // Example: a front of 400 and a back of 1200.01 store 1200.01.
                        if (listAddCircleInfo.Count > 0 & bNextZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerNextZone = true;
                            stBrace.stInfluZoneInfo.dNextDist = dEndDist - dFrontDist;
                            stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                }
                // End distance type dt600 for a four-way brace. This is tested independently of
                // the start type, so it may overwrite a next zone built by the back-cross-line
                // step above and consume another number.
                if (stBrace.eEndDistType == e_DIST_TYPE.dt600)
                {
                    // 유닛라인 끝에 사방관인 경우는 여기 아니고 바로 위에 코드 작동
                    if (listLocalLineInfo[stBrace.nLineIdx].bEnd == false)
                    {                        
#region 브레이스 배관 끝 거리 계산
                        // The zone starts with the remaining distance from the brace to the end of
                        // its own local line. It then continues for the full length of the next
                        // local line (nLineIdx + 1), widened to the offset total when that line is
                        // an offset piece.
                        dFrontDist = GetLength(stBrace.pt3dBrace, listLocalLineInfo[stBrace.nLineIdx].ptEnd);
                        int nLineIdx = stBrace.nLineIdx + 1;
                        int nULineFirstIdx = stBrace.nUnitLineIdx;
                        int nULineEndIdx = listLocalLineInfo[nLineIdx].nUnitLineEndIdx;
                        dBackDist = listLocalLineInfo[nLineIdx].dLength;
                        if (listLocalLineInfo[nLineIdx].bOffsetNextLine)
                        {
                            nULineEndIdx = listLocalLineInfo[nLineIdx].nUnitLineEndIdx;
                            dBackDist = listLocalLineInfo[nLineIdx].dOffsetTotLength;
                        }
                        else if (listLocalLineInfo[nLineIdx].bOffsetPrevLine)
                        {
                            // On the first piece of an offset pair, the scan moves to the closing
                            // piece for the last unit line and the combined length. nLineIdx jumps
                            // to that piece's index, so the short trailing-line check looks beyond
                            // the pair.
                            int j = nLineIdx;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                                    nLineIdx = listLocalLineInfo[j].nLineIdx;
                                    break;
                                }
                            }                            
                        }

                        // A following short end line, no longer than Constants.nExceptLength after
                        // a next line within Global.dHorMaxLength, is taken in. Its length is
                        // added to dBackDist and the walk is extended to its last unit line.
                        if (!listLocalLineInfo[nLineIdx].bEnd &&
                            listLocalLineInfo[nLineIdx].dLength <= Global.dHorMaxLength &&
                            listLocalLineInfo[nLineIdx + 1].bEnd &&
                            listLocalLineInfo[nLineIdx + 1].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nLineIdx + 1].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nLineIdx + 1].dLength;
                        }
                        
                        double dEndDist = dFrontDist + dBackDist;
                        double dTotDist = 0;
                        bool bBreak = false;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();                       
                        double dStartDist = 0;
                        double dLength = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        // The walk starts at the brace's own unit line, with the brace-to-line-end
                        // distance as its first incoming length. It accumulates following unit
                        // lines until the total reaches dFrontDist + dBackDist, using the same
                        // truncating comparison and last-segment trimming as the own-zone walk.
                        for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                        {
                            if (i == nULineFirstIdx)
                            {
                                dStartDist = dFrontDist;                                
                                dTotDist = dStartDist;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }
                            Line line2 = listAllUnitLine[i + 1].line;
                            dTotDist += line2.Length;
                            int nEndUnitLineIdx = i + 1;
                            if ((int)dTotDist < (int)dEndDist)
                            {
                                dLength = line2.Length;
                            }
                            else
                            {
                                bBreak = true;
                                dLength = dEndDist - (dTotDist - line2.Length);
                            }
                            if (listAddCircleInfo.Count > 0)
                            {
                                dStartDist = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                            }
                            dAngle2 = line2.Angle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist,
                                dDist2 = dLength,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listAllUnitLine[i].nCaliber,
                                nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = i,
                                nEndUnitLineIdx = nEndUnitLineIdx
                            });
                            if (bBreak)
                                break;
                        }
                        // dNextDist here is dBackDist, including any absorbed short end line.
                        if (listAddCircleInfo.Count > 0 & bNextZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerNextZone = true;
                            stBrace.stInfluZoneInfo.dNextDist = dEndDist - dFrontDist;
                            stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
#endregion
                    }
                    else if (listLocalLineInfo[stBrace.nLineIdx].bEnd == true)
                    {
#region global - 1
                        // When the brace's line is an end, the next zone is built from influence
                        // data stored on the brace: no front distance, a back distance of
                        // dCrossLineInfluTotDist, and a walk starting at nInfluStartUnitLineIdx.
                        dFrontDist = 0;
                        dBackDist = stBrace.dCrossLineInfluTotDist;

                        // nCrossLinePrevLineIdx and nLastLineIdx are the local lines on either
                        // side of the cross line. The offset cases below move them to the
                        // neighbours of the whole offset group.
                        int nCrossLineIdx = stBrace.nCrossLineIdx;
                        int nCrossLinePrevLineIdx = nCrossLineIdx - 1;
                        int nLastLineIdx = nCrossLineIdx + 1;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        int nULineFirstIdx = stBrace.nInfluStartUnitLineIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        int nOffsetPrevLineIdx = nCrossLineIdx;
                        int nOffsetNextLineIdx = nCrossLineIdx;
                        // First piece of an offset pair: the walk starts at this piece's first
                        // unit line and ends at the closing piece's last unit line. The following
                        // neighbour becomes the line after the closing piece.
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            nOffsetNextLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                            nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                            nLastLineIdx = nOffsetNextLineIdx + 1;
                            nULineEndIdx = listLocalLineInfo[nOffsetNextLineIdx].nUnitLineEndIdx;
                        }
                        else if(listLocalLineInfo[nCrossLineIdx].bOffset)
                        {
                            // Middle piece (bOffset): both ends of the walk and both neighbours
                            // are taken from the pair's first and last pieces, reached through
                            // nOffsetPrevLineIdx and then that piece's nOffsetNextLineIdx.
                            nOffsetPrevLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                            nOffsetNextLineIdx = listLocalLineInfo[nOffsetPrevLineIdx].nOffsetNextLineIdx;
                            nULineFirstIdx = listLocalLineInfo[nOffsetPrevLineIdx].nUnitLineFirstIdx;
                            nCrossLinePrevLineIdx = nOffsetPrevLineIdx - 1;
                            nLastLineIdx = nOffsetNextLineIdx + 1;
                            nULineEndIdx = listLocalLineInfo[nOffsetNextLineIdx].nUnitLineEndIdx;
                        }
                        else if(listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            // Last piece: the preceding neighbour moves before the first piece.
                            // The walk starts at the first piece's first unit line only if the
                            // offset total equals the back distance when both are truncated to
                            // whole units.
                            nOffsetPrevLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                            nCrossLinePrevLineIdx = nOffsetPrevLineIdx - 1;
                            if ((int)listLocalLineInfo[nCrossLineIdx].dOffsetTotLength == (int)dBackDist)
                                nULineFirstIdx = listLocalLineInfo[nOffsetPrevLineIdx].nUnitLineFirstIdx;
                            nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        }

                        // A short start line just before the cross line, no longer than
                        // Constants.nExceptLength, is taken in when the cross line itself is not a
                        // start. The brace's distance from the cross line start must also exactly
                        // equal its distance from the influence start. The walk then begins at
                        // that line, and its length is added to the back distance.
                        if (nCrossLinePrevLineIdx > -1 && // 크로스라인 (bite line)
                            !listLocalLineInfo[nOffsetPrevLineIdx].bStart && 
                            listLocalLineInfo[nCrossLinePrevLineIdx].bStart &&
                            stBrace.dDistFromCrossLineStart == stBrace.dDistFromInfluStart && 
                            (int)listLocalLineInfo[nCrossLinePrevLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineFirstIdx = listLocalLineInfo[nCrossLinePrevLineIdx].nUnitLineFirstIdx;
                            dBackDist += listLocalLineInfo[nCrossLinePrevLineIdx].dLength;
                        }
                        // Likewise, a short end line just after the cross line is taken in when
                        // the brace's distance from the cross line end exactly equals its distance
                        // from the influence end and the cross line itself is not an end.
                        if (nLastLineIdx < listLocalLineInfo.Count && // 크로스 라인 다음 유닛라인
                            !listLocalLineInfo[nCrossLineIdx].bEnd && 
                            !listLocalLineInfo[nLastLineIdx].bStart &&
                            stBrace.dDistFromCrossLineEnd == stBrace.dDistFromInfluEnd && 
                            listLocalLineInfo[nLastLineIdx].bEnd && 
                            (int)listLocalLineInfo[nLastLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nLastLineIdx].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nLastLineIdx].dLength;
                        }

                        // nULineFirstIdx can be -1 when the brace carries no influence start unit
                        // line and no offset case replaced it. In that case no next zone is built.
                        if (nULineFirstIdx > -1)
                        {
                            double dLastULineDist = dFrontDist + dBackDist;
                            double dTotDist = 0;
                            double dStartDist2 = 0;
                            double dEndDist2 = 0;
                            double dAngle1 = dAngle;
                            double dAngle2 = 0;
                            // dDist2 is the length from the influence start point to the end of
                            // the first unit line. A walk is made only if the span covers more
                            // than one unit line and the zone extends beyond that first part.
                            // Otherwise one straight joint at the crossing is used.
                            double dDist2 = GetLength(stBrace.ptInfluStart, listAllUnitLine[nULineFirstIdx].line.EndPoint);

                            if (nULineEndIdx - nULineFirstIdx > 0 && 
                                dDist2 < dLastULineDist)
                            {
                                bool bBreak = false;
                                listAddCircleInfo = new List<st_CONNECT_LINE>();
                                for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                {
                                    if (i == nULineFirstIdx)
                                    {
                                        // The first record's incoming side starts at ptInfluStart
                                        // rather than at the unit line start, so only the part of
                                        // the first unit line inside the influence span is
                                        // counted.
                                        dStartDist2 = GetLength(stBrace.ptInfluStart, listAllUnitLine[i].line.EndPoint);
                                        dTotDist = dStartDist2;
                                        dAngle1 = listAllUnitLine[i].line.Angle;
                                    }
                                    Line line2 = listAllUnitLine[i + 1].line;
                                    dTotDist += line2.Length;
                                    int nEndUnitLineIdx = i + 1;
                                    if ((int)dTotDist < (int)dLastULineDist)
                                    {
                                        dEndDist2 = line2.Length;
                                    }
                                    else
                                    {
                                        bBreak = true;
                                        dEndDist2 = dLastULineDist - (dTotDist - line2.Length);
                                    }
                                    if (listAddCircleInfo.Count > 0)
                                    {
                                        dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                        dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                    }
                                    dAngle2 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[i].nCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = i,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                    if (bBreak)
                                        break;
                                }
                            }
                            else if(stBrace.nInfluStartUnitLineIdx > -1)
                            {
                                // Fallback for a span that fits on one unit line: a single joint
                                // at ptCrossPoint with equal angles. It covers dDistFromInfluStart
                                // on one side and dDistFromInfluEnd on the other, using the cross
                                // line's start caliber and its unit line range.
                                dAngle1 = dAngle2 = listAllUnitLine[stBrace.nInfluStartUnitLineIdx].line.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = stBrace.ptCrossPoint,
                                    ptCenter2 = stBrace.ptCrossPoint,
                                    dDist1 = stBrace.dDistFromInfluStart,
                                    dDist2 = stBrace.dDistFromInfluEnd,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                    nCaliber2 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                    nStartUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx,
                                    nEndUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx
                                });
                            }
                            // dNextDist records the whole walked span dLastULineDist, which equals
                            // the back distance here because the front distance is 0.
                            if (listAddCircleInfo.Count > 0 & bNextZone)
                            {
                                stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                                    Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                                stBrace.stInfluZoneInfo.bVerNextZone = true;
                                stBrace.stInfluZoneInfo.dNextDist = dLastULineDist;
                                stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                                stBrace.nVerLastNo = nVerNo;
                            }
                        }
#endregion
                    }
                }
#endregion
            }
            else if(stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace)
            {
                // Horizontal brace branch. Unlike the four-way branch, its cases are exclusive:
                // dt600 at the start, otherwise dt600 at the end, otherwise both cross lines,
                // otherwise only the front or only the back cross line.
                ac.SetCurrentLayer(strRegionLayer, Global.bShowVerInfluZone);
#region 수평밴드 수직           
                // nPrevLineIdx and nNextLineIdx are the local lines on either side of the brace's
                // line. The start-line and end-line cases later replace them with neighbours of
                // the bite line.
                int nPrevLineIdx = stBrace.nLineIdx - 1;
                int nNextLineIdx = stBrace.nLineIdx + 1;
                double dFrontDist = stBrace.dFrontDist;
                double dBackDist = stBrace.dBackDist;                
                // Start type dt600. The previous zone comes from the front cross line, the own
                // zone from the brace's position on its line (a start line or not), and the next
                // zone from the back cross line.
                if (stBrace.eStartDistType == e_DIST_TYPE.dt600)
                {
                    if (stBrace.bFrontCrossLine)
                    {
                        int nCrossLineIdx = stBrace.nFrontCrossLineIdx;
                        int nOffsetPrevLineIdx = -1;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        // Here the front distance is the cross line's length or offset total, and
                        // the back distance is the brace-to-crossing length, so the zone spans the
                        // brace's own stretch plus the cross line.
                        dFrontDist = listLocalLineInfo[nCrossLineIdx].dLength;
                        int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            int j = nCrossLineIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    break;
                                }
                            }
                        }
                        else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            int j = nCrossLineIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nOffsetPrevLineIdx = j;
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                                    break;
                                }
                            }
                        }

                        bool bStart = stBrace.bCrossPointStart;
                        Point3d ptCross = stBrace.ptCrossPoint;
                        // dBackDist becomes the length from ptCrossPoint to the brace. It is the
                        // incoming side of the first joint, and the value carries into the
                        // own-zone step when that step does not reset it.
                        dBackDist = GetLength(stBrace.ptCrossPoint, stBrace.pt3dBrace);

                        double dTotDist = 0;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;

                        if (bStart)
                        {
                            if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                            {
                                int nNextUnitLineIdx = nCrossLineIdx + 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                                if (nNextUnitLineIdx < listLocalLineInfo.Count && 
                                    !listLocalLineInfo[nNextUnitLineIdx].bStart && 
                                    listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    // Halving here adds no dMinMove, unlike the four-way branch.
                                    // Example: a cross line of 2400 leaves 1200.
                                    dFrontDist = dFrontDist / 2;
                                }
                            }
                          
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            // The first joint sits at the crossing. Its incoming side is the
                            // brace-to-crossing distance, pointing away from dAngle by 180
                            // degrees. Its outgoing side is the front distance, clamped to the
                            // first unit line's length.
                            if (line2.StartPoint == ptCross)
                            {
                                dStartDist2 = dBackDist;
                                if (dFrontDist < line2.Length)
                                {
                                    dEndDist2 = dFrontDist;
                                }
                                else
                                {
                                    dEndDist2 = line2.Length;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1 + DegreeToRadian(180),
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });

                                // The walk continues only when the front distance exceeds the
                                // first unit line, matching the four-way previous zone.
                                if (dFrontDist > line2.Length)
                                {
                                    bool bBreak = false;
                                    for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                    {
                                        if (i == nULineFirstIdx)
                                        {
                                            dStartDist2 = listAllUnitLine[i].line.Length;
                                            dTotDist = dStartDist2;
                                            dAngle1 = listAllUnitLine[i].line.Angle;
                                        }

                                        line2 = listAllUnitLine[i + 1].line;
                                        dTotDist += line2.Length;
                                        nEndUnitLineIdx = i + 1;
                                        if ((int)dTotDist < (int)dFrontDist)
                                        {
                                            dEndDist2 = line2.Length;
                                        }
                                        else
                                        {
                                            bBreak = true;
                                            dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                        }
                                        if (listAddCircleInfo.Count > 0)
                                        {
                                            dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                            dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                        }
                                        dAngle2 = line2.Angle;
                                        listAddCircleInfo.Add(new st_CONNECT_LINE
                                        {
                                            ptBrace = stBrace.pt3dBrace,
                                            ptCenter1 = line2.StartPoint,
                                            ptCenter2 = line2.StartPoint,
                                            dDist1 = dStartDist2,
                                            dDist2 = dEndDist2,
                                            dAngle1 = dAngle1,
                                            dAngle2 = dAngle2,
                                            nCaliber1 = listAllUnitLine[i].nCaliber,
                                            nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                            nStartUnitLineIdx = i,
                                            nEndUnitLineIdx = nEndUnitLineIdx
                                        });
                                        if (bBreak)
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Crossing not at the first unit line's start: the walk target
                                // becomes dCrossLineInfluTotDist, capped at twice
                                // Global.dHorMaxLength.
                                bool bBreak = false;
                                double dPrevAddDist = 0;
                                if (nCrossLineIdx > 0)
                                {
                                    dPrevAddDist = listTotBrace[listLocalLineInfo[nCrossLineIdx - 1].nBraceEndIdx].dBackDist;
                                }
                                dFrontDist = stBrace.dCrossLineInfluTotDist;
                                if (dFrontDist > Global.dHorMaxLength * 2)
                                    dFrontDist = Global.dHorMaxLength * 2;

                                // With more than one unit line in the span, the walk proceeds as
                                // usual from the full first unit line length and stops on the
                                // capped front distance.
                                if (nULineEndIdx - nULineFirstIdx > 0)
                                {
                                    for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                    {
                                        if (i == nULineFirstIdx)
                                        {
                                            dStartDist2 = listAllUnitLine[i].line.Length;
                                            dTotDist = dStartDist2;
                                            dAngle1 = listAllUnitLine[i].line.Angle;
                                        }
                                        line2 = listAllUnitLine[i + 1].line;
                                        dTotDist += line2.Length;
                                        dAngle2 = line2.Angle;
                                        nEndUnitLineIdx = i + 1;
                                        if ((int)dTotDist < (int)dFrontDist)
                                        {
                                            dEndDist2 = line2.Length;
                                        }
                                        else
                                        {
                                            bBreak = true;
                                            dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                        }
                                        if (listAddCircleInfo.Count > 0)
                                        {
                                            dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                            dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                        }
                                        listAddCircleInfo.Add(new st_CONNECT_LINE
                                        {
                                            ptBrace = stBrace.pt3dBrace,
                                            ptCenter1 = line2.StartPoint,
                                            ptCenter2 = line2.StartPoint,
                                            dDist1 = dStartDist2,
                                            dDist2 = dEndDist2,
                                            dAngle1 = dAngle1,
                                            dAngle2 = dAngle2,
                                            nCaliber1 = listAllUnitLine[i].nCaliber,
                                            nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                            nStartUnitLineIdx = i,
                                            nEndUnitLineIdx = nEndUnitLineIdx
                                        });
                                        if (bBreak)
                                            break;
                                    }
                                }
                                else
                                {
                                    // With a single unit line, one joint at ptCrossPoint splits
                                    // the front distance. The incoming side is the distance from
                                    // the unit line's start to the crossing, and the outgoing side
                                    // is the rest. Example: 300 to the crossing with a front of
                                    // 1000 leaves 700. Its angles are those of the first unit
                                    // line, still held in line2.
                                    dStartDist2 = GetLength(listAllUnitLine[nULineFirstIdx].line.StartPoint, stBrace.ptCrossPoint);
                                    dEndDist2 = dFrontDist - dStartDist2;
                                    nEndUnitLineIdx = nULineEndIdx;
                                    dAngle2 = dAngle1 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = stBrace.ptCrossPoint,
                                        ptCenter2 = stBrace.ptCrossPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = nBraceCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = nULineFirstIdx,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Crossing at the cross line's end: the cross line data is read again
                            // from nFrontCrossLineIdx, including offset widening, before the
                            // halving test.
                            nCrossLineIdx = stBrace.nFrontCrossLineIdx;
                            nOffsetPrevLineIdx = -1;
                            dFrontDist = listLocalLineInfo[nCrossLineIdx].dLength;
                            nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                            nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                            if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                            {
                                int j = nCrossLineIdx;
                                nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                                while (j > 0)
                                {
                                    if (listLocalLineInfo[--j].bOffsetPrevLine)
                                    {
                                        nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                        break;
                                    }
                                }
                            }
                            else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                            {
                                int j = nCrossLineIdx;
                                nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                while (j < listLocalLineInfo.Count)
                                {
                                    if (listLocalLineInfo[++j].bOffsetNextLine)
                                    {
                                        nOffsetPrevLineIdx = j;
                                        nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                        dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                                        break;
                                    }
                                }
                            }
                            // Halving applies when the line before the cross line, or before its
                            // offset pair, ends with dt600. The nPrevUnitLineIdx > -1 test keeps a
                            // cross line at index 0 from reading before the first local line.
                            if (!listLocalLineInfo[nCrossLineIdx].bStart)
                            {
                                int nPrevUnitLineIdx = nCrossLineIdx - 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                    nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                                if (nPrevUnitLineIdx > -1 && listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    dFrontDist = dFrontDist / 2;
                                }
                            }
                            bool bBreak = false;
                            listAddCircleInfo = new List<st_CONNECT_LINE>();
                            // The walk covers dFrontDist along the cross line, starting from its
                            // first unit line's full length.
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                Line line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                int nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dFrontDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                            // If the last unit line ends at the crossing, a closing joint pairs
                            // that unit line's full length with the front distance toward dAngle,
                            // recording the unit line caliber before the brace caliber.
                            Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                            if (orgUnitLine.EndPoint == ptCross)
                            {
                                dStartDist2 = orgUnitLine.Length;
                                dEndDist2 = dFrontDist;
                                int nEndUnitLineIdx = nULineEndIdx;
                                dAngle1 = orgUnitLine.Angle;
                                dAngle2 = dAngle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.EndPoint,
                                    ptCenter2 = orgUnitLine.EndPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nCaliber2 = nBraceCaliber,
                                    nStartUnitLineIdx = nEndUnitLineIdx,
                                    nEndUnitLineIdx = nUnitLineIdx
                                });
                            }                            
                        }
                        // dPrevDist stores the front distance after halving or capping, as used by
                        // the walk.
                        if (listAddCircleInfo.Count > 0 & bPrevZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluPrevZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerPrevZone = true;
                            stBrace.stInfluZoneInfo.dPrevDist = dFrontDist;
                            stBrace.stInfluZoneInfo.nPrevVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }                        
                    }
                    if (!listLocalLineInfo[stBrace.nLineIdx].bStart)
                    {
#region 새로 브레이스 이전 유닛라인 150 이하 찾기
                        // Own zone for a brace whose line is not a start. The zone is measured
                        // backward along earlier local lines for dFrontDist and forward for
                        // dBackDist, both reset here to the brace's stored values.
                        dFrontDist = stBrace.dFrontDist;
                        dBackDist = stBrace.dBackDist;
                        // If the brace's line is itself a short end line (not bBiteLineEnd, not a
                        // valve start, within Constants.nExceptLength) and the previous line does
                        // not end with dt600, the back distance becomes that line's length, so the
                        // zone stops at the pipe end.
                        if (listLocalLineInfo[stBrace.nLineIdx].bBiteLineEnd == false &&
                            (int)listLocalLineInfo[stBrace.nLineIdx].dLength <= Constants.nExceptLength &&
                            listLocalLineInfo[stBrace.nLineIdx].bEnd &&
                            !listLocalLineInfo[stBrace.nLineIdx].bValveStart &&
                            listLocalLineInfo[nPrevLineIdx].eEndDistType != e_DIST_TYPE.dt600)
                        {
                            dBackDist = listLocalLineInfo[stBrace.nLineIdx].dLength;
                        }
                        // The walk runs from the first unit line of the previous local line up to
                        // the brace's own unit line. The loop bound stops it at the joint entering
                        // the brace's unit line.
                        int nULineFirstIdx = listLocalLineInfo[nPrevLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = stBrace.nUnitLineIdx;
                        double dPrevLineDist = listLocalLineInfo[nPrevLineIdx].dLength;
                        // If the previous line closes an offset pair, lengths are summed backward
                        // down to the opening piece, whose first unit line and index become the
                        // walk start. Example: pieces of 200, 150 and 250 give 600.
                        if (listLocalLineInfo[nPrevLineIdx].bOffsetNextLine)
                        {
                            int j;
                            dPrevLineDist = 0;
                            for (j = nPrevLineIdx; j >= 0; j--)
                            {
                                dPrevLineDist += listLocalLineInfo[j].dLength;
                                if (listLocalLineInfo[j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    nPrevLineIdx = listLocalLineInfo[j].nLineIdx;
                                    break;
                                }
                            }
                        }

                        // The loop steps back one local line at a time while the front distance
                        // still exceeds the accumulated length, treating an offset pair as one
                        // line of dOffsetTotLength. Example: a front of 900 with 400 accumulated
                        // adds a previous line of 600 to reach 1000 and stops. The walk start
                        // follows each step.
                        for (; nPrevLineIdx > 0;)
                        {
                            if ((int)Math.Round(dFrontDist, 2) > (int)Math.Round(dPrevLineDist, 2))
                            {
                                nPrevLineIdx--;
                                double dLength = listLocalLineInfo[nPrevLineIdx].dLength;
                                if (listLocalLineInfo[nPrevLineIdx].bOffsetNextLine)
                                {
                                    dLength = listLocalLineInfo[nPrevLineIdx].dOffsetTotLength;
                                    nPrevLineIdx = listLocalLineInfo[nPrevLineIdx].nOffsetPrevLineIdx;
                                }
                                dPrevLineDist += dLength;
                                nULineFirstIdx = listLocalLineInfo[nPrevLineIdx].nUnitLineFirstIdx;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // A short opening line just before the line reached is taken in when the
                        // accumulated length is within Global.dHorMaxLength and that line is a
                        // start, not a valve start and not an end. Its length extends both the
                        // front distance and the accumulated length.
                        if ( !listLocalLineInfo[nPrevLineIdx].bStart &&
                             dPrevLineDist <= Global.dHorMaxLength &&
                             listLocalLineInfo[nPrevLineIdx - 1].bStart && !listLocalLineInfo[nPrevLineIdx - 1].bValveStart && !listLocalLineInfo[nPrevLineIdx - 1].bEnd && 
                             listLocalLineInfo[nPrevLineIdx - 1].dLength <= Constants.nExceptLength)
                        {
                            nULineFirstIdx = listLocalLineInfo[nPrevLineIdx - 1].nUnitLineFirstIdx;
                            dFrontDist += listLocalLineInfo[nPrevLineIdx - 1].dLength;
                            dPrevLineDist += listLocalLineInfo[nPrevLineIdx - 1].dLength;
                        }
                        double dEndDist = dFrontDist + dBackDist;
                        // dDist3 is the part of the accumulated previous length lying before the
                        // zone, and the loop skips whole unit lines inside it. Example: 1000
                        // accumulated with a front of 900 gives 100. Unit lines of 60 and 340 then
                        // skip the first and start at (int)(400 − 100) = 300 on the second.
                        double dDist3 = dPrevLineDist - dFrontDist;

                        bool bBreak = false;
                        double dTotDist2 = 0;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        // 세로
                        double dStartDist = 0;
                        double dLength2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        bool bBite = false;
                        for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                        {
                            // Until the zone start is found, unit lines are only summed. Once it
                            // is found, the running total restarts at the start offset and is
                            // compared with dEndDist, the whole front-plus-back span.
                            if (!bBite)
                            {
                                dTotDist2 += listAllUnitLine[i].line.Length;
                                if (dDist3 >= dTotDist2)
                                    continue;
                                bBite = true;
                                dStartDist = (int)(dTotDist2 - dDist3);
                                dTotDist2 = dStartDist;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }
                            else
                            {
                                dStartDist = listAllUnitLine[i].line.Length;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }
                            int nNextUnitLineIdx = i + 1;
                            Line line2 = listAllUnitLine[nNextUnitLineIdx].line;

                            dTotDist2 += line2.Length;
                            dAngle2 = line2.Angle;
                            if ((int)dTotDist2 < (int)dEndDist)
                            {
                                dLength2 = line2.Length;
                            }
                            else
                            {
                                bBreak = true;
                                // The trimmed last length is truncated to a whole unit here, as
                                // the start offset above is, unlike most walks in this method.
                                dLength2 = (int)(dEndDist - (dTotDist2 - line2.Length));
                            }
                            if (listAddCircleInfo.Count > 0)
                            {
                                dStartDist = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                            }
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist,
                                dDist2 = dLength2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listAllUnitLine[i].nCaliber,
                                nCaliber2 = listAllUnitLine[nNextUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = i,
                                nEndUnitLineIdx = nNextUnitLineIdx
                            });
                            if (bBreak)
                                break;
                        }
                        // The own zone is stored and numbered only when the walk emitted joints
                        // and bZone is set.
                        if (listAddCircleInfo.Count > 0 & bZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.nVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
#endregion
                    }
                    else if (listLocalLineInfo[stBrace.nLineIdx].bStart)
                    {
                        // Brace on a start line: the own zone is built from the bite line's
                        // influence data. nBiteLineStartIdx names the line to measure, and its
                        // neighbours, moved outside any offset pair below, are the candidates for
                        // short lines to take in.
                        int nBiteLineSIdx = listLocalLineInfo[stBrace.nLineIdx].nBiteLineStartIdx;
                        nPrevLineIdx = nBiteLineSIdx - 1; // unit line
                        nNextLineIdx = nBiteLineSIdx + 1; // unit line
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        int nULineFirstIdx = stBrace.nInfluStartUnitLineIdx;
                        int nULineEndIdx = listLocalLineInfo[nBiteLineSIdx].nUnitLineEndIdx;
                        int nOffsetPrevLineIdx = nBiteLineSIdx;
                        int nOffsetNextLineIdx = nBiteLineSIdx;
                        if (listLocalLineInfo[nBiteLineSIdx].bOffsetPrevLine)
                        {
                            nOffsetNextLineIdx = listLocalLineInfo[nBiteLineSIdx].nOffsetNextLineIdx;
                            nNextLineIdx = nOffsetNextLineIdx + 1;
                            nULineEndIdx = listLocalLineInfo[nOffsetNextLineIdx].nUnitLineEndIdx;
                        }
                        else if (listLocalLineInfo[nBiteLineSIdx].bOffset)
                        {
                            nOffsetPrevLineIdx = listLocalLineInfo[nBiteLineSIdx].nOffsetPrevLineIdx;
                            nOffsetNextLineIdx = listLocalLineInfo[nOffsetPrevLineIdx].nOffsetNextLineIdx;
                            nPrevLineIdx = nOffsetPrevLineIdx - 1;
                            nNextLineIdx = nOffsetNextLineIdx + 1;
                            nULineEndIdx = listLocalLineInfo[nOffsetNextLineIdx].nUnitLineEndIdx;
                        }
                        else if (listLocalLineInfo[nBiteLineSIdx].bOffsetNextLine)
                        {
                            nOffsetPrevLineIdx = listLocalLineInfo[nBiteLineSIdx].nOffsetPrevLineIdx;
                            nPrevLineIdx = nOffsetPrevLineIdx - 1;
                            nULineEndIdx = listLocalLineInfo[nBiteLineSIdx].nUnitLineEndIdx;
                        }

                        // dBackDist and dFrontDist here carry whatever the front-cross-line step
                        // left, or the brace's stored values when there was no front cross line.
                        // The back distance is capped at twice Global.dHorMaxLength.
                        if ((int)dBackDist > Global.dHorMaxLength * 2)
                            dBackDist = Global.dHorMaxLength * 2;
                        // Short neighbouring lines are taken in under the same exact-distance
                        // tests as the four-way end case. Here both add to dFrontDist, the
                        // distance the walk below compares against.
                        if (nPrevLineIdx > -1 && // 크로스라인 (bite line)
                            !listLocalLineInfo[nOffsetPrevLineIdx].bStart &&
                            listLocalLineInfo[nPrevLineIdx].bStart &&
                            stBrace.dDistFromCrossLineStart == stBrace.dDistFromInfluStart &&
                            (int)listLocalLineInfo[nPrevLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineFirstIdx = listLocalLineInfo[nPrevLineIdx].nUnitLineFirstIdx;
                            dFrontDist += listLocalLineInfo[nPrevLineIdx].dLength;
                        }
                        if (nNextLineIdx < listLocalLineInfo.Count && // 크로스 라인 다음 유닛라인
                            !listLocalLineInfo[nBiteLineSIdx].bEnd &&
                            !listLocalLineInfo[nNextLineIdx].bStart &&
                            stBrace.dDistFromCrossLineEnd == stBrace.dDistFromInfluEnd &&
                            listLocalLineInfo[nNextLineIdx].bEnd &&
                            (int)listLocalLineInfo[nNextLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx; 
                            dFrontDist += listLocalLineInfo[nNextLineIdx].dLength;
                        }

                        double dEndDist = dFrontDist + dBackDist;
                        double dTotDist2 = 0;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        // dLastULineDist is the part of the first unit line from ptInfluStart to
                        // its end. A walk is made only when the span covers several unit lines and
                        // that part is shorter than the whole front-plus-back span.
                        double dLastULineDist = GetLength(stBrace.ptInfluStart, listAllUnitLine[nULineFirstIdx].line.EndPoint);
                        if (nULineEndIdx - nULineFirstIdx > 0 && dLastULineDist < dEndDist)
                        {
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            bool bBreak = false;
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = GetLength(stBrace.ptInfluStart, listAllUnitLine[i].line.EndPoint);
                                    dTotDist2 = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist2 += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                // This walk stops on dFrontDist, not on dEndDist.
                                if ((int)dTotDist2 < (int)dFrontDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dFrontDist - (dTotDist2 - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                        else
                        {
                            // Fallback: a single joint at ptCrossPoint with both angles along the
                            // influence start unit line, spanning dDistFromInfluStart and
                            // dDistFromInfluEnd with the bite line's start caliber.
                            dAngle1 = dAngle2 = listAllUnitLine[stBrace.nInfluStartUnitLineIdx].line.Angle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = stBrace.ptCrossPoint,
                                ptCenter2 = stBrace.ptCrossPoint,
                                dDist1 = stBrace.dDistFromInfluStart,
                                dDist2 = stBrace.dDistFromInfluEnd,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listLocalLineInfo[nBiteLineSIdx].nStartCaliber,
                                nCaliber2 = listLocalLineInfo[nBiteLineSIdx].nStartCaliber,
                                nStartUnitLineIdx = listLocalLineInfo[nBiteLineSIdx].nUnitLineFirstIdx,
                                nEndUnitLineIdx = listLocalLineInfo[nBiteLineSIdx].nUnitLineEndIdx
                            });
                        }
                        if (listAddCircleInfo.Count > 0 & bZone)
                        {                            
                            stBrace.stInfluZoneInfo.stVerInfluZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.nVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                            // When the brace's own local line is no longer than
                            // Constants.nExceptLength, its length is added to the zone's length
                            // array at the slot for the brace caliber. A caliber string such as
                            // "50A" has "A" removed and parses to 50 before ConvertCaliberToIdx
                            // maps it to a slot. A string that does not parse makes
                            // Convert.ToInt32 throw.
                            if ((int)dUnitLineDist <= Constants.nExceptLength)
                            {
                                int nIdx = ConvertCaliberToIdx(Convert.ToInt32(stBrace.strCaliber.Replace("A", "")));
                                stBrace.stInfluZoneInfo.stVerInfluZone.dArrLength[nIdx] += dUnitLineDist;
                            }
                        }
                    }
                    // Back cross line with start type dt600: builds the next zone forward from the
                    // brace via ptCrossPoint2, with the front distance as the brace-to-crossing
                    // length and the back distance as the cross line length or offset total.
                    if (stBrace.bBackCrossLine)
                    {
                        int nCrossLineIdx = stBrace.nBackCrossLineIdx;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        bool bStart = stBrace.bCrossPointStart2;
                        Point3d ptCross = stBrace.ptCrossPoint2;
                        dFrontDist = GetLength(stBrace.ptCrossPoint2, stBrace.pt3dBrace);
                        dBackDist = listLocalLineInfo[nCrossLineIdx].dLength;
                        int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        int nOffsetNextLineIdx = nCrossLineIdx;
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            int j = nCrossLineIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    break;
                                }
                            }
                        }
                        else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            int j = nCrossLineIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nOffsetNextLineIdx = j;
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                                    break;
                                }
                            }
                        }
                        // Cross-line entries flagged bBraceExist on the cross line or its offset
                        // pair limit the back distance. It becomes half the last such entry's
                        // distance from the line start plus Constants.dMinMove. Without such
                        // entries, a back distance over Global.dHorMaxLength is halved plus
                        // dMinMove instead.
                        List<st_CROSSLINE_INFO> listBraceCrossLine = new List<st_CROSSLINE_INFO>();
                        for (int j = nCrossLineIdx; j <= nOffsetNextLineIdx; j++)
                        {
                            if (listLocalLineInfo[j].listCrossLineInfo != null)
                            {
                                for (int n = 0; n < listLocalLineInfo[j].listCrossLineInfo.Count; n++)
                                {
                                    if (listLocalLineInfo[j].listCrossLineInfo[n].bBraceExist)
                                        listBraceCrossLine.Add(listLocalLineInfo[j].listCrossLineInfo[n]);
                                }
                            }
                        }
                        if (listBraceCrossLine.Count > 0)
                            dBackDist = listBraceCrossLine[listBraceCrossLine.Count - 1].dDistFromStart / 2 + Constants.dMinMove;
                        else if ((int)dBackDist > (int)Global.dHorMaxLength)
                            dBackDist = dBackDist / 2 + Constants.dMinMove;
                        // A second halving applies if the result is still over the limit. Example:
                        // three times the limit becomes 1.5 times plus dMinMove, then 0.75 times
                        // plus 1.5 times dMinMove.
                        if ((int)dBackDist > (int)Global.dHorMaxLength)
                            dBackDist = dBackDist / 2 + Constants.dMinMove;
                        // A short end line right after the cross line or its offset pair is taken
                        // in, extending the walk to its last unit line and adding its length to
                        // the back distance.
                        int nLastLineIdx = nOffsetNextLineIdx + 1;
                        if (nLastLineIdx < listLocalLineInfo.Count &&
                            !listLocalLineInfo[nCrossLineIdx].bEnd &&
                            !listLocalLineInfo[nLastLineIdx].bStart &&
                            listLocalLineInfo[nLastLineIdx].bEnd &&
                            (int)listLocalLineInfo[nLastLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nLastLineIdx].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nLastLineIdx].dLength;
                        }
                        double dEndDist = dFrontDist + dBackDist;
                        double dTotDist = 0;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        if (bStart)
                        {
                            if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                            {
                                int nNextUnitLineIdx = nCrossLineIdx + 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    nNextUnitLineIdx = nOffsetNextLineIdx + 1;
                                if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                    !listLocalLineInfo[nNextUnitLineIdx].bStart &&
                                    listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    dBackDist = dBackDist / 2 + Constants.dMinMove;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                                else if ((int)dBackDist > Global.dHorMaxLength &&
                                    listLocalLineInfo[nOffsetNextLineIdx].listCrossLineAllInfo != null &&
                                    listLocalLineInfo[nOffsetNextLineIdx].listCrossLineAllInfo.Count > 0)
                                {
                                    // If the next line does not start with dt600 but the back
                                    // distance is still over the limit, the first cross-line entry
                                    // on the closing piece sets it to half that entry's distance
                                    // from start plus dMinMove.
                                    dBackDist = listLocalLineInfo[nOffsetNextLineIdx].listCrossLineAllInfo[0].dDistFromStart / 2 + Constants.dMinMove;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            if (line2.StartPoint == ptCross)
                            {
                                dStartDist2 = dFrontDist;
                                // The first joint's outgoing side is the smaller of the first unit
                                // line's length and the back distance.
                                dEndDist2 = line2.Length < dBackDist ? line2.Length : dBackDist;
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            bool bBreak = false;
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dBackDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                        else
                        {
                            if (!listLocalLineInfo[nCrossLineIdx].bStart)
                            {
                                int nPrevUnitLineIdx = nCrossLineIdx - 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                    nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                                // When the preceding line ends with dt600, the back distance is
                                // halved without dMinMove, and dEndDist is recomputed.
                                if (listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    dBackDist = dBackDist / 2;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            bool bBreak = false;
                            listAddCircleInfo = new List<st_CONNECT_LINE>();
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                Line line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                int nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dBackDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                            // If the last unit line ends at the crossing, a closing joint pairs
                            // that line's full length with the front distance along dAngle.
                            Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                            if (orgUnitLine.EndPoint == ptCross)
                            {
                                dStartDist2 = orgUnitLine.Length;
                                dEndDist2 = dFrontDist;
                                int nEndUnitLineIdx = nULineEndIdx;
                                dAngle1 = orgUnitLine.Angle;
                                dAngle2 = dAngle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.EndPoint,
                                    ptCenter2 = orgUnitLine.EndPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nCaliber2 = nBraceCaliber,
                                    nStartUnitLineIdx = nEndUnitLineIdx,
                                    nEndUnitLineIdx = nUnitLineIdx
                                });
                            }
                        }
                        // dNextDist equals the back distance after all halving and taken-in
                        // lengths, since each change to dBackDist after dEndDist was first set
                        // also recomputes dEndDist.
                        if (listAddCircleInfo.Count > 0 & bNextZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerNextZone = true;
                            stBrace.stInfluZoneInfo.dNextDist = dEndDist - dFrontDist;
                            stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                }
                else if (stBrace.eEndDistType == e_DIST_TYPE.dt600)
                {
                    // End type dt600, start type not dt600. The previous zone starts part-way
                    // along the front cross line, at the unit line returned by FindUnitLineIndex,
                    // and the own zone runs forward from the brace.
                    if (stBrace.bFrontCrossLine)
                    {
                        int nCrossLineIdx = stBrace.nFrontCrossLineIdx;
                        double dCrossLineDist = dFrontDist = listLocalLineInfo[nCrossLineIdx].dLength;
                        int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        int nOffsetNextLineIdx = nCrossLineIdx;
                        int nOffsetPrevLineIdx = nCrossLineIdx;
                        // bCrossLineStart and bValveStart describe the opening piece of the cross
                        // line. For a valve start, the front distance excludes that piece's
                        // dStartDist. Example: an offset total of 1800 with dStartDist 300 gives
                        // 1500.
                        bool bCrossLineStart = listLocalLineInfo[nCrossLineIdx].bStart;
                        bool bValveStart = listLocalLineInfo[nCrossLineIdx].bValveStart;
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            int j = nCrossLineIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dCrossLineDist = dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                            nOffsetPrevLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                            bCrossLineStart = listLocalLineInfo[nOffsetPrevLineIdx].bStart;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    bValveStart = listLocalLineInfo[j].bValveStart;
                                    if (bValveStart)
                                        dFrontDist = listLocalLineInfo[j].dOffsetTotLength - listLocalLineInfo[j].dStartDist;
                                    break;
                                }
                            }
                        }
                        else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            int j = nCrossLineIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            dCrossLineDist = dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                            if (bValveStart)
                                dFrontDist = listLocalLineInfo[j].dOffsetTotLength - listLocalLineInfo[j].dStartDist;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nOffsetNextLineIdx = j;
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    break;
                                }
                            }
                        }
                        Point3d ptUnitLineStart = new Point3d(0, 0, 0);
                        bool bUnitLineFound = false;
                        bool bBiteLineFound = false;
                        int nPrevUnitLineIdx = nOffsetPrevLineIdx - 1;
                        // '&&' binds tighter than '||', so this reads as: the cross line is not a
                        // start and the previous line ends with dt600, or the front distance
                        // exceeds Global.dHorMaxLength. In that case the zone covers only part of
                        // the cross line, and dRestDist is the length skipped before the walk
                        // begins.
                        if (!bCrossLineStart && listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600 || (int)dFrontDist > (int)Global.dHorMaxLength)
                        {
                            double dRestDist = 0;
                            if (listLocalLineInfo[nCrossLineIdx].listCrossLineAllInfo != null)
                            {
                                // An entry whose bite line is the brace's own line supplies both
                                // sides. The front is half its distance from start plus dMinMove,
                                // the back is its distance from end, and the rest is the cross
                                // line length minus both. If the list exists but no entry matches,
                                // dRestDist stays 0.
                                for (int n = 0; n < listLocalLineInfo[nCrossLineIdx].listCrossLineAllInfo.Count; n++)
                                {
                                    st_CROSSLINE_INFO stCrossLine = listLocalLineInfo[nCrossLineIdx].listCrossLineAllInfo[n];
                                    if (stBrace.nLineIdx == stCrossLine.nBiteLineIdx)
                                    {
                                        dFrontDist = stCrossLine.dDistFromStart / 2 + Constants.dMinMove;
                                        dBackDist = stCrossLine.dDistFromEnd;
                                        dRestDist = dCrossLineDist - (dFrontDist + stCrossLine.dDistFromEnd);
                                        bBiteLineFound = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Without cross-line entries, the front is half the cross line
                                // plus dMinMove. Example: 2000 gives 1000 + dMinMove, leaving 1000
                                // − dMinMove as dRestDist.
                                dFrontDist = dFrontDist / 2 + Constants.dMinMove;
                                dRestDist = dCrossLineDist - dFrontDist;
                            }
                            // The index returned by FindUnitLineIndex replaces the walk's first
                            // unit line, and its out point ptUnitLineStart is used by the end-case
                            // walk to measure the first piece.
                            nULineFirstIdx = FindUnitLineIndex(dRestDist, nOffsetPrevLineIdx, nCrossLineIdx, out ptUnitLineStart);
                            bUnitLineFound = true;
                        }
                        else if (bCrossLineStart || !bCrossLineStart && listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == default(e_DIST_TYPE))
                        {
                            // On a start line, or when the previous line's end type is the enum
                            // default, the first bite line in the offset group is used. It must be
                            // a start bite line that is not a valve start or near start, or an end
                            // bite line. Its half distance from the cross line end plus dMinMove
                            // becomes the front, and the walk start is looked up at the old front
                            // minus that half.
                            bool bFound = false;
                            for (int j = nOffsetPrevLineIdx; j <= nOffsetNextLineIdx; j++)
                            {
                                if (listLocalLineInfo[j].listCrossLineInfo != null)
                                {
                                    for (int n = 0; n < listLocalLineInfo[j].listCrossLineInfo.Count; n++)
                                    {
                                        int nBiteLineIdx = listLocalLineInfo[j].listCrossLineInfo[n].nBiteLineIdx;
                                        if (listLocalLineInfo[nBiteLineIdx].bBiteLineStart && listLocalLineInfo[nBiteLineIdx].bStart &&
                                            !listLocalLineInfo[nBiteLineIdx].bValveStart && !listLocalLineInfo[nBiteLineIdx].bNearStart ||
                                            listLocalLineInfo[nBiteLineIdx].bBiteLineEnd && listLocalLineInfo[nBiteLineIdx].bEnd)
                                        {
                                            double dHalfDist = listLocalLineInfo[nBiteLineIdx].dDistFromCrossLineEnd / 2 + Constants.dMinMove;
                                            nULineFirstIdx = FindUnitLineIndex(dFrontDist - dHalfDist, nOffsetPrevLineIdx, nOffsetNextLineIdx, out ptUnitLineStart);
                                            dFrontDist = dHalfDist;
                                            bUnitLineFound = true;
                                            bFound = true;
                                            break;
                                        }
                                    }
                                    if (bFound)
                                        break;
                                }
                            }
                        }
                        // A short start line before the cross line, or before its offset pair,
                        // that is not a valve start, near start or end is taken in. Its length is
                        // added to the front distance, and the walk begins at its first unit line.
                        if (nPrevUnitLineIdx > -1 && 
                            !listLocalLineInfo[nCrossLineIdx].bStart &&
                            listLocalLineInfo[nPrevUnitLineIdx].dLength <= Constants.nExceptLength &&
                            listLocalLineInfo[nPrevUnitLineIdx].bStart &&
                            !listLocalLineInfo[nPrevUnitLineIdx].bValveStart &&
                            !listLocalLineInfo[nPrevUnitLineIdx].bNearStart &&
                            !listLocalLineInfo[nPrevUnitLineIdx].bEnd)
                        {
                            nULineFirstIdx = listLocalLineInfo[nPrevUnitLineIdx].nUnitLineFirstIdx;
                            dFrontDist += listLocalLineInfo[nPrevUnitLineIdx].dLength;
                        }
                        bool bStart = stBrace.bCrossPointStart;
                        Point3d ptCross = stBrace.ptCrossPoint;
                        // The back distance stays the bite line's dDistFromEnd when one was found;
                        // otherwise it is the brace-to-crossing length.
                        if (!bBiteLineFound)
                            dBackDist = GetLength(stBrace.ptCrossPoint, stBrace.pt3dBrace);
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        double dEndDist = dFrontDist + dBackDist;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        // Crossing at the start of the cross line: the first joint's incoming side
                        // is the back distance pointing away from dAngle by 180 degrees, and its
                        // outgoing side is the first unit line's full length.
                        if (bStart)
                        {
                            if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                            {
                                int nNextUnitLineIdx = nCrossLineIdx + 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    nNextUnitLineIdx = nOffsetNextLineIdx + 1;
                                if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                    !listLocalLineInfo[nNextUnitLineIdx].bStart &&
                                    listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    dFrontDist = dFrontDist / 2;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            double dTotDist = 0;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            if (line2.StartPoint == ptCross)
                            {
                                dStartDist2 = dBackDist;
                                dEndDist2 = line2.Length;
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1 - DegreeToRadian(180),
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nULineFirstIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            bool bBreak = false;
                            // The walk covers dFrontDist and starts from the full first unit line
                            // length, not from ptUnitLineStart.
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dFrontDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                        else
                        {
                            dEndDist = dFrontDist + dBackDist;
                            bool bBreak = false;
                            double dTotDist = 0;
                            listAddCircleInfo = new List<st_CONNECT_LINE>();
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    // When the start was located by FindUnitLineIndex, the first
                                    // piece is measured from ptUnitLineStart to the end of that
                                    // unit line.
                                    if (bUnitLineFound)
                                        dStartDist2 = GetLength(ptUnitLineStart, listAllUnitLine[i].line.EndPoint);
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                Line line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                int nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dFrontDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    // When the start was located, the last piece keeps its full
                                    // length instead of being trimmed to dFrontDist.
                                    dEndDist2 = bUnitLineFound ? line2.Length : dFrontDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                            // The closing joint uses dFrontDist and dBackDist as its two sides,
                            // records the brace caliber first, and links the last cross-line unit
                            // line to the brace's unit line.
                            Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                            if (orgUnitLine.EndPoint == ptCross)
                            {
                                dStartDist2 = dFrontDist;
                                dEndDist2 = dBackDist;
                                int nEndUnitLineIdx = nUnitLineIdx;
                                dAngle1 = orgUnitLine.Angle;
                                dAngle2 = dAngle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.EndPoint,
                                    ptCenter2 = orgUnitLine.EndPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nULineEndIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                        }
                        if (listAddCircleInfo.Count > 0 & bPrevZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluPrevZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerPrevZone = true;
                            // dPrevDist is dEndDist − dBackDist, which equals dFrontDist as it
                            // stood when dEndDist was last recomputed.
                            stBrace.stInfluZoneInfo.dPrevDist = dEndDist - dBackDist;
                            stBrace.stInfluZoneInfo.nPrevVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                    // Own zone for a brace whose line is not an end: the zone runs forward from
                    // the brace's unit line, with front and back distances reset to the brace's
                    // stored values.
                    if (!listLocalLineInfo[stBrace.nLineIdx].bEnd)
                    {
                        dFrontDist = stBrace.dFrontDist;
                        dBackDist = stBrace.dBackDist;
                        int nULineFirstIdx = stBrace.nUnitLineIdx;
                        // The walk runs from the brace's unit line to the last unit line of the
                        // next local line, or of its offset pair. dNextLineDist tracks how far
                        // ahead that reaches.
                        int nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx;
                        double dNextLineDist = listLocalLineInfo[nNextLineIdx].dLength;
                        if (listLocalLineInfo[nNextLineIdx].bOffsetNextLine)
                        {
                            nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx;
                            dNextLineDist = listLocalLineInfo[nNextLineIdx].dOffsetTotLength;
                        }
                        else if (listLocalLineInfo[nNextLineIdx].bOffsetPrevLine)
                        {
                            nNextLineIdx = listLocalLineInfo[nNextLineIdx].nOffsetNextLineIdx;
                            nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx;
                            dNextLineDist = listLocalLineInfo[nNextLineIdx].dOffsetTotLength;
                        }

                        // While the back distance is longer than what lies ahead, further local
                        // lines are added one at a time, and an offset pair counts as one line of
                        // dOffsetTotLength. Example: a back of 900 with 600 ahead adds a next line
                        // of 400 to reach 1000 and stops. The loop also stops at the last local
                        // line.
                        while ((int)Math.Round(dBackDist, 2) > (int)Math.Round(dNextLineDist, 2))
                        {
                            if (nNextLineIdx + 1 < listLocalLineInfo.Count)
                            {
                                nNextLineIdx++;
                                double dLength = listLocalLineInfo[nNextLineIdx].dLength;
                                if (listLocalLineInfo[nNextLineIdx].bOffsetPrevLine)
                                {
                                    do
                                    {
                                        nNextLineIdx++;
                                    } while (!listLocalLineInfo[nNextLineIdx].bOffsetNextLine);
                                    dLength = listLocalLineInfo[nNextLineIdx].dOffsetTotLength;
                                }
                                dNextLineDist += dLength;
                                nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx;
                            }
                            else
                                break;
                        }

                        // A short end line after the reached line is taken in when the distance
                        // ahead is within Global.dHorMaxLength, adding its length to the back
                        // distance.
                        if (!listLocalLineInfo[nNextLineIdx].bEnd &&
                            dNextLineDist <= Global.dHorMaxLength &&
                            listLocalLineInfo[nNextLineIdx + 1].bEnd &&
                            listLocalLineInfo[nNextLineIdx + 1].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nNextLineIdx + 1].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nNextLineIdx + 1].dLength;
                        }
                        double dEndDist = dFrontDist + dBackDist;
                        bool bBreak = false;
                        double dTotDist = 0;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        double dStartDist = 0;
                        double dLength2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                        {
                            if (i == nULineFirstIdx)
                            {
                                dStartDist = dFrontDist;
                                dTotDist = dStartDist;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }
                            Line line2 = listAllUnitLine[i + 1].line;
                            dTotDist += line2.Length;
                            // A following unit line no longer than the front distance and pointing
                            // the same way in whole degrees is treated as part of the straight
                            // start. Its length is removed from the running total and from the
                            // start offset. Example: a front of 500 and a collinear 200 leave a
                            // total of 500 and a start of 300. Only the first record keeps this
                            // reduced start, since later records take the previous outgoing
                            // length.
                            if ((int)line2.Length <= (int)dFrontDist && RadianToDegreeInt(dAngle1) == RadianToDegreeInt(line2.Angle))
                            {
                                dTotDist -= line2.Length;
                                dStartDist = (int)(dStartDist - line2.Length);
                            }
                            int nEndUnitLineIdx = i + 1;
                            if ((int)dTotDist < (int)dEndDist)
                            {
                                dLength2 = line2.Length;
                            }
                            else
                            {
                                bBreak = true;
                                // The trimmed last length is truncated to a whole unit.
                                dLength2 = (int)(dEndDist - (dTotDist - line2.Length));
                            }
                            if (listAddCircleInfo.Count > 0)
                            {
                                dStartDist = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                            }
                            dAngle2 = line2.Angle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist,
                                dDist2 = dLength2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listAllUnitLine[i].nCaliber,
                                nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = i,
                                nEndUnitLineIdx = nEndUnitLineIdx
                            });
                            if (bBreak)
                                break;
                        }
                        if (listAddCircleInfo.Count > 0 & bZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.nVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                    else if (listLocalLineInfo[stBrace.nLineIdx].bEnd)
                    {
                        // Brace on an end line: the own zone is built from the bite line end's
                        // influence data, with neighbours moved outside any offset pair.
                        int nBiteLineEIdx = listLocalLineInfo[stBrace.nLineIdx].nBiteLineEndIdx;
                        nPrevLineIdx = nBiteLineEIdx - 1;
                        nNextLineIdx = nBiteLineEIdx + 1;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        int nULineFirstIdx = stBrace.nInfluStartUnitLineIdx;
                        int nULineEndIdx = listLocalLineInfo[nBiteLineEIdx].nUnitLineEndIdx;
                        int nOffsetPrevLineIdx = nBiteLineEIdx;
                        int nOffsetNextLineIdx = nBiteLineEIdx;
                        if (listLocalLineInfo[nBiteLineEIdx].bOffsetPrevLine)
                        {
                            nOffsetNextLineIdx = listLocalLineInfo[nBiteLineEIdx].nOffsetNextLineIdx;
                            nNextLineIdx = nOffsetNextLineIdx + 1;
                            nULineEndIdx = listLocalLineInfo[nOffsetNextLineIdx].nUnitLineEndIdx;
                        }
                        else if (listLocalLineInfo[nBiteLineEIdx].bOffset)
                        {
                            nOffsetPrevLineIdx = listLocalLineInfo[nBiteLineEIdx].nOffsetPrevLineIdx;
                            nOffsetNextLineIdx = listLocalLineInfo[nOffsetPrevLineIdx].nOffsetNextLineIdx;
                            nPrevLineIdx = nOffsetPrevLineIdx - 1;
                            nNextLineIdx = nOffsetNextLineIdx + 1;
                            nULineEndIdx = listLocalLineInfo[nOffsetNextLineIdx].nUnitLineEndIdx;
                        }
                        else if (listLocalLineInfo[nBiteLineEIdx].bOffsetNextLine)
                        {
                            nOffsetPrevLineIdx = listLocalLineInfo[nBiteLineEIdx].nOffsetPrevLineIdx;
                            nPrevLineIdx = nOffsetPrevLineIdx - 1;
                            nULineEndIdx = listLocalLineInfo[nBiteLineEIdx].nUnitLineEndIdx;
                        }

                        // dBackDist and dFrontDist here carry whatever the front-cross-line step
                        // set, or the stored values without a front cross line. The back distance
                        // is capped at twice Global.dHorMaxLength.
                        if ((int)dBackDist > Global.dHorMaxLength * 2)
                            dBackDist = Global.dHorMaxLength * 2;
                        if (nPrevLineIdx > -1 && // 크로스라인 (bite line)
                            !listLocalLineInfo[nOffsetPrevLineIdx].bStart &&
                            listLocalLineInfo[nPrevLineIdx].bStart &&
                            stBrace.dDistFromCrossLineStart == stBrace.dDistFromInfluStart &&
                            (int)listLocalLineInfo[nPrevLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineFirstIdx = listLocalLineInfo[nPrevLineIdx].nUnitLineFirstIdx;
                            dBackDist += listLocalLineInfo[nPrevLineIdx].dLength;
                            // Taking in the short start line also moves the brace's ptInfluStart
                            // to the start of that line's first unit line. The change is returned
                            // with stBrace.
                            stBrace.ptInfluStart = listAllUnitLine[nULineFirstIdx].line.StartPoint;
                        }
                        if (nNextLineIdx < listLocalLineInfo.Count && // 크로스 라인 다음 유닛라인
                            !listLocalLineInfo[nBiteLineEIdx].bEnd &&
                            !listLocalLineInfo[nNextLineIdx].bStart &&
                            stBrace.dDistFromCrossLineEnd == stBrace.dDistFromInfluEnd &&
                            listLocalLineInfo[nNextLineIdx].bEnd &&
                            (int)listLocalLineInfo[nNextLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nNextLineIdx].dLength;
                        }

                        double dEndDist = dFrontDist + dBackDist;
                        double dTotDist = 0;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        // A walk is made when the span covers several unit lines and the first
                        // part is shorter than the front-plus-back span. Otherwise a single joint
                        // at the crossing is used, provided the brace has an influence start unit
                        // line.
                        if (nULineFirstIdx > -1)
                        {
                            double dLastULineDist = GetLength(stBrace.ptInfluStart, listAllUnitLine[nULineFirstIdx].line.EndPoint);
                            if (nULineEndIdx - nULineFirstIdx > 0 && dLastULineDist < dEndDist)
                            {
                                bool bBreak = false;
                                listAddCircleInfo = new List<st_CONNECT_LINE>();
                                for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                {
                                    if (i == nULineFirstIdx)
                                    {
                                        dStartDist2 = GetLength(stBrace.ptInfluStart, listAllUnitLine[i].line.EndPoint);
                                        dTotDist = dStartDist2;
                                        dAngle1 = listAllUnitLine[i].line.Angle;
                                    }
                                    Line line2 = listAllUnitLine[i + 1].line;
                                    dTotDist += line2.Length;
                                    int nEndUnitLineIdx = i + 1;
                                    // This walk stops on dBackDist.
                                    if ((int)dTotDist < (int)dBackDist)
                                    {
                                        dEndDist2 = line2.Length;
                                    }
                                    else
                                    {
                                        bBreak = true;
                                        dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                    }
                                    if (listAddCircleInfo.Count > 0)
                                    {
                                        dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                        dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                    }
                                    dAngle2 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[i].nCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = i,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                    if (bBreak)
                                        break;
                                }
                            }
                            else if (stBrace.nInfluStartUnitLineIdx > -1)
                            {
                                dAngle1 = dAngle2 = listAllUnitLine[stBrace.nInfluStartUnitLineIdx].line.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = stBrace.ptCrossPoint,
                                    ptCenter2 = stBrace.ptCrossPoint,
                                    dDist1 = stBrace.dDistFromInfluStart,
                                    dDist2 = stBrace.dDistFromInfluEnd,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listLocalLineInfo[nBiteLineEIdx].nStartCaliber,
                                    nCaliber2 = listLocalLineInfo[nBiteLineEIdx].nStartCaliber,
                                    nStartUnitLineIdx = listLocalLineInfo[nBiteLineEIdx].nUnitLineFirstIdx,
                                    nEndUnitLineIdx = listLocalLineInfo[nBiteLineEIdx].nUnitLineEndIdx
                                });
                            }
                        }
                        if (listAddCircleInfo.Count > 0 & bZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.nVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                    // Back cross line in the end-type dt600 case: builds the next zone forward
                    // from the brace via ptCrossPoint2. nNextLineIdx is re-aimed at the line after
                    // the cross line or after its offset pair.
                    if (stBrace.bBackCrossLine)
                    {
                        int nCrossLineIdx = stBrace.nBackCrossLineIdx;
                        nNextLineIdx = nCrossLineIdx + 1;
                        List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                        bool bStart = stBrace.bCrossPointStart2;
                        Point3d ptCross = stBrace.ptCrossPoint2;
                        dFrontDist = GetLength(stBrace.ptCrossPoint2, stBrace.pt3dBrace);
                        dBackDist = listLocalLineInfo[nCrossLineIdx].dLength;
                        int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                        int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                        int nOffsetPrevLineIdx = -1;
                        if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                        {
                            int j = nCrossLineIdx;
                            nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                            dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                            while (j > 0)
                            {
                                if (listLocalLineInfo[--j].bOffsetPrevLine)
                                {
                                    nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                    break;
                                }
                            }
                        }
                        else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                        {
                            int j = nCrossLineIdx;
                            nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                            while (j < listLocalLineInfo.Count)
                            {
                                if (listLocalLineInfo[++j].bOffsetNextLine)
                                {
                                    nOffsetPrevLineIdx = j;
                                    nNextLineIdx = nOffsetPrevLineIdx + 1;
                                    nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                    dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                                    break;
                                }
                            }
                        }
                        // The back distance is capped at twice Global.dHorMaxLength, before any
                        // short end line is taken in.
                        if ((int)dBackDist > Global.dHorMaxLength * 2)
                            dBackDist = Global.dHorMaxLength * 2;
                        if (nNextLineIdx < listLocalLineInfo.Count &&
                            !listLocalLineInfo[nCrossLineIdx].bEnd &&
                            !listLocalLineInfo[nNextLineIdx].bStart &&
                            listLocalLineInfo[nNextLineIdx].bEnd &&
                            (int)listLocalLineInfo[nNextLineIdx].dLength <= Constants.nExceptLength)
                        {
                            nULineEndIdx = listLocalLineInfo[nNextLineIdx].nUnitLineEndIdx;
                            dBackDist += listLocalLineInfo[nNextLineIdx].dLength;
                        }
                        double dEndDist = dFrontDist + dBackDist;
                        double dTotDist = 0;
                        double dStartDist2 = 0;
                        double dEndDist2 = 0;
                        double dAngle1 = dAngle;
                        double dAngle2 = 0;
                        if (bStart)
                        {
                            if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                            {
                                int nNextUnitLineIdx = nCrossLineIdx + 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                                if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                    !listLocalLineInfo[nNextUnitLineIdx].bStart &&
                                    listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    dBackDist = dBackDist / 2;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            // A cross line spanning one unit line uses one joint: at its start
                            // when that is the crossing, otherwise at the cross line's ptStart
                            // with no front distance and the cross line's own direction.
                            if (nULineEndIdx - nULineFirstIdx > 0)
                            {
                                Line line2 = listAllUnitLine[nULineFirstIdx].line;
                                int nEndUnitLineIdx = nULineFirstIdx;
                                if (line2.StartPoint == ptCross)
                                {
                                    dStartDist2 = dFrontDist;
                                    dEndDist2 = line2.Length;
                                    dAngle2 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = nBraceCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = nUnitLineIdx,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                }
                                bool bBreak = false;
                                for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                {
                                    if (i == nULineFirstIdx)
                                    {
                                        dStartDist2 = listAllUnitLine[i].line.Length;
                                        dTotDist = dStartDist2;
                                        dAngle1 = listAllUnitLine[i].line.Angle;
                                    }
                                    line2 = listAllUnitLine[i + 1].line;
                                    dTotDist += line2.Length;
                                    nEndUnitLineIdx = i + 1;
                                    if ((int)dTotDist < (int)dBackDist)
                                    {
                                        dEndDist2 = line2.Length;
                                    }
                                    else
                                    {
                                        bBreak = true;
                                        dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                    }
                                    if (listAddCircleInfo.Count > 0)
                                    {
                                        dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                        dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                    }
                                    dAngle2 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[i].nCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = i,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                    if (bBreak)
                                        break;
                                }
                            }
                            else
                            {
                                Line orgUnitLine = listAllUnitLine[nULineFirstIdx].line;
                                int nEndUnitLineIdx = nULineFirstIdx;
                                if (orgUnitLine.StartPoint == ptCross)
                                {
                                    dStartDist2 = dFrontDist;
                                    dEndDist2 = dBackDist;
                                    dAngle2 = orgUnitLine.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = orgUnitLine.StartPoint,
                                        ptCenter2 = orgUnitLine.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = nBraceCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = nUnitLineIdx,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                }
                                else
                                {
                                    // dFrontDist is set to 0 without recomputing dEndDist, so
                                    // dNextDist below stores the full front-plus-back span in this
                                    // case.
                                    dFrontDist = 0;
                                    dAngle2 = dAngle1 = listAllUnitLine[listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx].line.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                        ptCenter2 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                        dDist1 = dFrontDist,
                                        dDist2 = dBackDist,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                        nCaliber2 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                        nStartUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx,
                                        nEndUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx
                                    });
                                }
                            }
                        }
                        else
                        {
                            // Crossing at the cross line's end: the back distance is halved
                            // without dMinMove when the preceding line ends with dt600.
                            if (!listLocalLineInfo[nCrossLineIdx].bStart)
                            {
                                int nPrevUnitLineIdx = nCrossLineIdx - 1;
                                if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                    nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                                if (listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    dBackDist = dBackDist / 2;
                                    dEndDist = dFrontDist + dBackDist;
                                }
                            }
                            if (nULineEndIdx - nULineFirstIdx > 0)
                            {
                                bool bBreak = false;
                                listAddCircleInfo = new List<st_CONNECT_LINE>();
                                for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                {
                                    if (i == nULineFirstIdx)
                                    {
                                        dStartDist2 = listAllUnitLine[i].line.Length;
                                        dTotDist = dStartDist2;
                                        dAngle1 = listAllUnitLine[i].line.Angle;
                                    }
                                    Line line2 = listAllUnitLine[i + 1].line;
                                    dTotDist += line2.Length;
                                    int nEndUnitLineIdx = i + 1;
                                    if ((int)dTotDist < (int)dBackDist)
                                    {
                                        dEndDist2 = line2.Length;
                                    }
                                    else
                                    {
                                        bBreak = true;
                                        dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                    }
                                    if (listAddCircleInfo.Count > 0)
                                    {
                                        dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                        dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                    }
                                    dAngle2 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[i].nCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = i,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                    if (bBreak)
                                        break;
                                }
                                // After a multi-unit-line walk, a closing joint runs from the last
                                // unit line back toward the brace, with dAngle minus 180 degrees
                                // and the front distance.
                                Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                                if (orgUnitLine.EndPoint == ptCross)
                                {
                                    dStartDist2 = orgUnitLine.Length;
                                    dEndDist2 = dFrontDist;
                                    dAngle1 = orgUnitLine.Angle;
                                    dAngle2 = dAngle - DegreeToRadian(180);
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = orgUnitLine.EndPoint,
                                        ptCenter2 = orgUnitLine.EndPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[nULineEndIdx].nCaliber,
                                        nCaliber2 = nBraceCaliber,
                                        nStartUnitLineIdx = nULineEndIdx,
                                        nEndUnitLineIdx = nUnitLineIdx
                                    });
                                }
                            }
                            else
                            {
                                // With one unit line, the closing joint uses the back distance as
                                // its incoming side and the front distance as its outgoing side.
                                // Otherwise the fallback at the cross line's ptStart uses no front
                                // distance.
                                Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                                if (orgUnitLine.EndPoint == ptCross)
                                {
                                    dStartDist2 = dBackDist;
                                    dEndDist2 = dFrontDist;
                                    dAngle1 = orgUnitLine.Angle;
                                    dAngle2 = dAngle - DegreeToRadian(180);
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = orgUnitLine.EndPoint,
                                        ptCenter2 = orgUnitLine.EndPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[nULineEndIdx].nCaliber,
                                        nCaliber2 = nBraceCaliber,
                                        nStartUnitLineIdx = nULineEndIdx,
                                        nEndUnitLineIdx = nUnitLineIdx
                                    });
                                }
                                else
                                {
                                    dFrontDist = 0;
                                    dAngle2 = dAngle1 = listAllUnitLine[listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx].line.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                        ptCenter2 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                        dDist1 = dFrontDist,
                                        dDist2 = dBackDist,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                        nCaliber2 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                        nStartUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx,
                                        nEndUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx
                                    });
                                }
                            }
                        }
                        // dNextDist is dEndDist − dFrontDist, which is the back distance except in
                        // the fallbacks that zero dFrontDist.
                        if (listAddCircleInfo.Count > 0 & bNextZone)
                        {
                            stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                                Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                            stBrace.stInfluZoneInfo.bVerNextZone = true;
                            stBrace.stInfluZoneInfo.dNextDist = dEndDist - dFrontDist;
                            stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                            stBrace.nVerLastNo = nVerNo;
                        }
                    }
                }
                else if (stBrace.bFrontCrossLine && stBrace.bBackCrossLine)
                {
                    // No dt600 at either end but cross lines on both sides. The own zone uses the
                    // front cross line with ptCrossPoint2, and the next zone uses the back cross
                    // line with ptCrossPoint. Each part is built only when its crossing is at the
                    // start of its cross line; otherwise its list stays empty and nothing is
                    // stored or numbered.
                    int nCrossLineIdx = stBrace.nFrontCrossLineIdx;
                    int nOffsetPrevLineIdx = -1;
                    List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                    dFrontDist = listLocalLineInfo[nCrossLineIdx].dLength;
                    int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                    int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                    if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                    {
                        int j = nCrossLineIdx;
                        nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                        dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                        while (j > 0)
                        {
                            if (listLocalLineInfo[--j].bOffsetPrevLine)
                            {
                                nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                break;
                            }
                        }
                    }
                    else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                    {
                        int j = nCrossLineIdx;
                        nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                        while (j < listLocalLineInfo.Count)
                        {
                            if (listLocalLineInfo[++j].bOffsetNextLine)
                            {
                                nOffsetPrevLineIdx = j;
                                nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                dFrontDist = listLocalLineInfo[j].dOffsetTotLength;
                                break;
                            }
                        }
                    }
                    dBackDist = GetLength(stBrace.ptCrossPoint2, stBrace.pt3dBrace);
                    double dEndDist = dFrontDist + dBackDist;
                    double dTotDist = 0;
                    double dStartDist2 = 0;
                    double dEndDist2 = 0;
                    double dAngle1 = dAngle;
                    double dAngle2 = 0;
                    if (stBrace.bCrossPointStart2)
                    {
                        if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                        {
                            int nNextUnitLineIdx = nCrossLineIdx + 1;
                            if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                            if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                !listLocalLineInfo[nNextUnitLineIdx].bStart &&
                                listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                            {
                                dFrontDist = dFrontDist / 2;
                                dEndDist = dFrontDist + dBackDist;
                            }
                        }
                        Line line2 = listAllUnitLine[nULineFirstIdx].line;
                        int nEndUnitLineIdx = nULineFirstIdx;
                        // GetSettingPosition is asked for a point dBackDist from ptCrossPoint2
                        // along dAngle. If that lands within 2 units of the brace (truncated
                        // length), the first joint's incoming angle is reversed by 180 degrees;
                        // otherwise it follows dAngle.
                        Point3d ptSetting = GetSettingPosition(dAngle, dBackDist, stBrace.ptCrossPoint2, e_BRACE_TERMINAL_POSITION.start);
                        if ((int)GetLength(ptSetting, stBrace.pt3dBrace) < 2)
                            dAngle1 = dAngle + DegreeToRadian(180);
                        else
                            dAngle1 = dAngle;
                        dStartDist2 = dBackDist;
                        if (dFrontDist < line2.Length)
                            dEndDist2 = dFrontDist;
                        else
                            dEndDist2 = line2.Length;
                        dAngle2 = line2.Angle;
                        listAddCircleInfo.Add(new st_CONNECT_LINE
                        {
                            ptBrace = stBrace.pt3dBrace,
                            ptCenter1 = line2.StartPoint,
                            ptCenter2 = line2.StartPoint,
                            dDist1 = dStartDist2,
                            dDist2 = dEndDist2,
                            dAngle1 = dAngle1,
                            dAngle2 = dAngle2,
                            nCaliber1 = nBraceCaliber,
                            nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                            nStartUnitLineIdx = nUnitLineIdx,
                            nEndUnitLineIdx = nEndUnitLineIdx
                        });
                        // The walk continues onto later unit lines only when the front distance
                        // exceeds the first unit line.
                        if (dFrontDist > line2.Length)
                        {
                            bool bBreak = false;
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dFrontDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                    }
                    // This part is stored as the own zone, not the previous zone.
                    if (listAddCircleInfo.Count > 0 & bZone)
                    {
                        stBrace.stInfluZoneInfo.stVerInfluZone = CreateConnectSquare(listAddCircleInfo,
                            Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                        stBrace.stInfluZoneInfo.nVerNo = ++nVerNo;
                        stBrace.nVerLastNo = nVerNo;
                    }

                    // Second part: the back cross line with ptCrossPoint. The front distance is
                    // the brace-to-crossing length, and the back distance is the cross line length
                    // or offset total.
                    nCrossLineIdx = stBrace.nBackCrossLineIdx;
                    listAddCircleInfo = new List<st_CONNECT_LINE>();
                    dFrontDist = GetLength(stBrace.pt3dBrace, stBrace.ptCrossPoint);
                    dBackDist = listLocalLineInfo[nCrossLineIdx].dLength;
                    nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                    nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                    nOffsetPrevLineIdx = -1;
                    if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                    {
                        int j = nCrossLineIdx;
                        nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                        dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                        while (j > 0)
                        {
                            if (listLocalLineInfo[--j].bOffsetPrevLine)
                            {
                                nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                break;
                            }
                        }
                    }
                    else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                    {
                        int j = nCrossLineIdx;
                        nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                        while (j < listLocalLineInfo.Count)
                        {
                            if (listLocalLineInfo[++j].bOffsetNextLine)
                            {
                                nOffsetPrevLineIdx = j;
                                nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                                break;
                            }
                        }
                    }
                    dEndDist = dFrontDist + dBackDist;
                    // All walk values are reset before reuse for the next-zone part.
                    dTotDist = dStartDist2 = dEndDist2 = dAngle2 = 0;
                    dAngle1 = dAngle;
                    if (stBrace.bCrossPointStart)
                    {
                        if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                        {
                            int nNextUnitLineIdx = nCrossLineIdx + 1;
                            if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                            if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                !listLocalLineInfo[nNextUnitLineIdx].bStart &&
                                listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                            {
                                dBackDist = dBackDist / 2;
                                dEndDist = dFrontDist + dBackDist;
                            }
                        }
                        // With several unit lines, the joint at the crossing is added only if the
                        // first unit line starts there. The walk then covers dBackDist.
                        if (nULineEndIdx - nULineFirstIdx > 0)
                        {
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            if (line2.StartPoint == stBrace.ptCrossPoint)
                            {
                                dStartDist2 = dFrontDist;
                                dEndDist2 = line2.Length;
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            bool bBreak = false;
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dBackDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                        else
                        {
                            Line orgUnitLine = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            // The direction test repeats the one above with dFrontDist and
                            // ptCrossPoint. It is recomputed from the cross line's ptStart when
                            // the unit line does not start at the crossing.
                            Point3d ptSetting = GetSettingPosition(dAngle, dFrontDist, stBrace.ptCrossPoint, e_BRACE_TERMINAL_POSITION.start);
                            if ((int)GetLength(ptSetting, stBrace.pt3dBrace) < 2)
                                dAngle1 = dAngle + DegreeToRadian(180);
                            else
                                dAngle1 = dAngle;
                            if (orgUnitLine.StartPoint == stBrace.ptCrossPoint)
                            {
                                dStartDist2 = dFrontDist;
                                dEndDist2 = dBackDist;
                                dAngle2 = orgUnitLine.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.StartPoint,
                                    ptCenter2 = orgUnitLine.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            else
                            {
                                ptSetting = GetSettingPosition(dAngle, dFrontDist, listLocalLineInfo[nCrossLineIdx].ptStart, e_BRACE_TERMINAL_POSITION.start);
                                if ((int)GetLength(ptSetting, stBrace.pt3dBrace) < 2)
                                    dAngle1 = dAngle + DegreeToRadian(180);
                                else
                                    dAngle1 = dAngle;
                                dAngle2 = listAllUnitLine[listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx].line.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                    ptCenter2 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                    dDist1 = dFrontDist,
                                    dDist2 = dBackDist,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                    nCaliber2 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                    nStartUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx,
                                    nEndUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx
                                });
                            }
                        }
                    }
                    // dNextDist is dEndDist − dFrontDist, which is the back distance after any
                    // halving.
                    if (listAddCircleInfo.Count > 0 & bNextZone)
                    {
                        stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                            Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                        stBrace.stInfluZoneInfo.bVerNextZone = true;
                        stBrace.stInfluZoneInfo.dNextDist = dEndDist - dFrontDist;
                        stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                        stBrace.nVerLastNo = nVerNo;
                    }
                }
                else if (stBrace.bFrontCrossLine)
                {
                    // Only a front cross line: builds the previous zone. The front distance is the
                    // brace's stored value, and offset handling here changes only the unit line
                    // range, not the distance.
                    int nCrossLineIdx = stBrace.nFrontCrossLineIdx;
                    List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                    dFrontDist = stBrace.dFrontDist;
                    int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                    int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                    if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                    {
                        int j = nCrossLineIdx;
                        nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                        while (j > 0)
                        {
                            if (listLocalLineInfo[--j].bOffsetPrevLine)
                            {
                                nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                break;
                            }
                        }
                    }
                    else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                    {
                        int j = nCrossLineIdx;
                        nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                        while (j < listLocalLineInfo.Count)
                        {
                            if (listLocalLineInfo[++j].bOffsetNextLine)
                            {
                                nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                break;
                            }
                        }
                    }
                    dBackDist = GetLength(stBrace.ptCrossPoint, stBrace.pt3dBrace);
                    double dTotDist = 0;
                    double dStartDist2 = 0;
                    double dEndDist2 = 0;
                    double dAngle1 = dAngle;
                    double dAngle2 = 0;
                    // Crossing at the cross line's start: the first joint and walk match the
                    // start-type case, with the brace-to-crossing distance reversed on the
                    // incoming side.
                    if (stBrace.bCrossPointStart)
                    {
                        Line line2 = listAllUnitLine[nULineFirstIdx].line;
                        int nEndUnitLineIdx = nULineFirstIdx;
                        if (line2.StartPoint == stBrace.ptCrossPoint)
                        {
                            dStartDist2 = dBackDist;
                            if (dFrontDist < line2.Length)
                                dEndDist2 = dFrontDist;
                            else
                                dEndDist2 = line2.Length;
                            dAngle2 = line2.Angle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist2,
                                dDist2 = dEndDist2,
                                dAngle1 = dAngle1 + DegreeToRadian(180),
                                dAngle2 = dAngle2,
                                nCaliber1 = nBraceCaliber,
                                nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = nUnitLineIdx,
                                nEndUnitLineIdx = nEndUnitLineIdx
                            });
                            if (dFrontDist > line2.Length)
                            {
                                bool bBreak = false;
                                for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                {
                                    if (i == nULineFirstIdx)
                                    {
                                        dStartDist2 = listAllUnitLine[i].line.Length;
                                        dTotDist = dStartDist2;
                                        dAngle1 = listAllUnitLine[i].line.Angle;
                                    }
                                    line2 = listAllUnitLine[i + 1].line;
                                    dTotDist += line2.Length;
                                    nEndUnitLineIdx = i + 1;
                                    if ((int)dTotDist < (int)dFrontDist)
                                    {
                                        dEndDist2 = line2.Length;
                                    }
                                    else
                                    {
                                        bBreak = true;
                                        dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                    }
                                    if (listAddCircleInfo.Count > 0)
                                    {
                                        dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                        dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                    }
                                    dAngle2 = line2.Angle;
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1,
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[i].nCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = i,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                    if (bBreak)
                                        break;
                                }
                            }
                        }
                        else
                        {
                            bool bBreak = false;
                            double dPrevAddDist = 0;
                            if (nCrossLineIdx > 0)
                            {
                                dPrevAddDist = listTotBrace[listLocalLineInfo[nCrossLineIdx - 1].nBraceEndIdx].dBackDist;
                            }
                            // The walk target becomes dCrossLineInfluTotDist, capped at twice
                            // Global.dHorMaxLength with both sides truncated.
                            dFrontDist = stBrace.dCrossLineInfluTotDist;
                            if ((int)dFrontDist > (int)(Global.dHorMaxLength * 2))
                                dFrontDist = Global.dHorMaxLength * 2;
                            if (nULineEndIdx - nULineFirstIdx > 0)
                            {
                                for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                                {
                                    if (i == nULineFirstIdx)
                                    {
                                        dStartDist2 = listAllUnitLine[i].line.Length;
                                        dTotDist = dStartDist2;
                                        dAngle1 = listAllUnitLine[i].line.Angle;
                                    }
                                    line2 = listAllUnitLine[i + 1].line;
                                    dTotDist += line2.Length;
                                    nEndUnitLineIdx = i + 1;
                                    if ((int)dTotDist < (int)dFrontDist)
                                    {
                                        dEndDist2 = line2.Length;
                                    }
                                    else
                                    {
                                        bBreak = true;
                                        dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                                    }
                                    if (listAddCircleInfo.Count > 0)
                                    {
                                        dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                        dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                    }
                                    dAngle2 = line2.Angle;
                                    // Every record in this walk turns its incoming angle by 180
                                    // degrees, including records whose angle was copied from the
                                    // previous joint.
                                    listAddCircleInfo.Add(new st_CONNECT_LINE
                                    {
                                        ptBrace = stBrace.pt3dBrace,
                                        ptCenter1 = line2.StartPoint,
                                        ptCenter2 = line2.StartPoint,
                                        dDist1 = dStartDist2,
                                        dDist2 = dEndDist2,
                                        dAngle1 = dAngle1 + DegreeToRadian(180),
                                        dAngle2 = dAngle2,
                                        nCaliber1 = listAllUnitLine[i].nCaliber,
                                        nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                        nStartUnitLineIdx = i,
                                        nEndUnitLineIdx = nEndUnitLineIdx
                                    });
                                    if (bBreak)
                                        break;
                                }
                            }
                            else
                            {
                                // With one unit line, the incoming side is the back distance of
                                // the last brace on the preceding local line, and the outgoing
                                // side is the rest of the capped front distance.
                                dStartDist2 = dPrevAddDist;
                                dEndDist2 = dFrontDist - dStartDist2;
                                nEndUnitLineIdx = nULineEndIdx;
                                dAngle2 = dAngle1 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = stBrace.ptCrossPoint,
                                    ptCenter2 = stBrace.ptCrossPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nULineFirstIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                        }
                    }
                    else
                    {
                        // Crossing at the cross line's end: the front distance is halved when the
                        // line before ends with dt600, with the index guarded against -1.
                        if (!listLocalLineInfo[nCrossLineIdx].bStart)
                        {
                            int nPrevUnitLineIdx = nCrossLineIdx - 1;
                            if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                            if (nPrevUnitLineIdx > -1 && listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                            {
                                dFrontDist = dFrontDist / 2;
                            }
                        }
                        bool bBreak = false;
                        dTotDist = 0;
                        listAddCircleInfo = new List<st_CONNECT_LINE>();
                        for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                        {
                            if (i == nULineFirstIdx)
                            {
                                dStartDist2 = listAllUnitLine[i].line.Length;
                                dTotDist = dStartDist2;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }
                            Line line2 = listAllUnitLine[i + 1].line;
                            dTotDist += line2.Length;
                            int nEndUnitLineIdx = i + 1;
                            if ((int)dTotDist < (int)dFrontDist)
                            {
                                dEndDist2 = line2.Length;
                            }
                            else
                            {
                                bBreak = true;
                                dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                            }
                            if (listAddCircleInfo.Count > 0)
                            {
                                dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                            }
                            dAngle2 = line2.Angle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist2,
                                dDist2 = dEndDist2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listAllUnitLine[i].nCaliber,
                                nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = i,
                                nEndUnitLineIdx = nEndUnitLineIdx
                            });
                            if (bBreak)
                                break;
                        }
                        Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                        // The closing joint pairs the last unit line's full length with the
                        // brace-to-crossing distance along dAngle.
                        if (orgUnitLine.EndPoint == stBrace.ptCrossPoint)
                        {
                            dStartDist2 = orgUnitLine.Length;
                            dEndDist2 = dBackDist;
                            dAngle1 = orgUnitLine.Angle;
                            dAngle2 = dAngle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = orgUnitLine.EndPoint,
                                ptCenter2 = orgUnitLine.EndPoint,
                                dDist1 = dStartDist2,
                                dDist2 = dEndDist2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = nBraceCaliber,
                                nCaliber2 = listAllUnitLine[nUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = nULineEndIdx,
                                nEndUnitLineIdx = nUnitLineIdx
                            });
                        }
                    }
                    if (listAddCircleInfo.Count > 0 & bPrevZone)
                    {
                        stBrace.stInfluZoneInfo.stVerInfluPrevZone = CreateConnectSquare(listAddCircleInfo,
                            Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                        stBrace.stInfluZoneInfo.bVerPrevZone = true;
                        stBrace.stInfluZoneInfo.dPrevDist = dFrontDist;
                        stBrace.stInfluZoneInfo.nPrevVerNo = ++nVerNo;
                        stBrace.nVerLastNo = nVerNo;
                    }
                }
                else if (stBrace.bBackCrossLine)
                {
                    // Only a back cross line: builds the next zone forward from the brace via
                    // ptCrossPoint. The walk values are declared up front because both crossing
                    // cases share them.
                    double dEndDist = 0;
                    double dTotDist = 0;
                    double dStartDist2 = 0;
                    double dEndDist2 = 0;
                    double dAngle1 = dAngle;
                    double dAngle2 = 0;
                    int nCrossLineIdx = stBrace.nBackCrossLineIdx;
                    List<st_CONNECT_LINE> listAddCircleInfo = new List<st_CONNECT_LINE>();
                    dFrontDist = GetLength(stBrace.pt3dBrace, stBrace.ptCrossPoint);
                    dBackDist = listLocalLineInfo[nCrossLineIdx].dLength;
                    int nULineFirstIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                    int nULineEndIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                    int nOffsetPrevLineIdx = -1;
                    if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                    {
                        int j = nCrossLineIdx;
                        nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                        dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                        while (j > 0)
                        {
                            if (listLocalLineInfo[--j].bOffsetPrevLine)
                            {
                                nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                                break;
                            }
                        }
                    }
                    else if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                    {
                        int j = nCrossLineIdx;
                        nULineFirstIdx = listLocalLineInfo[j].nUnitLineFirstIdx;
                        while (j < listLocalLineInfo.Count)
                        {
                            if (listLocalLineInfo[++j].bOffsetNextLine)
                            {
                                nOffsetPrevLineIdx = j;
                                nULineEndIdx = listLocalLineInfo[j].nUnitLineEndIdx;
                                dBackDist = listLocalLineInfo[j].dOffsetTotLength;
                                break;
                            }
                        }
                    }
                    dEndDist = dFrontDist + dBackDist;
                    dTotDist = dStartDist2 = dEndDist2 = dAngle2 = 0;
                    dAngle1 = dAngle;
                    if (stBrace.bCrossPointStart)
                    {
                        if (!listLocalLineInfo[nCrossLineIdx].bEnd)
                        {
                            int nNextUnitLineIdx = nCrossLineIdx + 1;
                            if (listLocalLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                nNextUnitLineIdx = nOffsetPrevLineIdx + 1;
                            if (nNextUnitLineIdx < listLocalLineInfo.Count &&
                                !listLocalLineInfo[nNextUnitLineIdx].bStart &&
                                listLocalLineInfo[nNextUnitLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                            {
                                dBackDist = dBackDist / 2;
                                dEndDist = dFrontDist + dBackDist;
                            }
                        }
                        // With several unit lines, a joint at the crossing is added when the first
                        // unit line starts there, and the walk then covers dBackDist.
                        if (nULineEndIdx - nULineFirstIdx > 0)
                        {
                            Line line2 = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            if (line2.StartPoint == stBrace.ptCrossPoint)
                            {
                                dStartDist2 = dFrontDist;
                                dEndDist2 = line2.Length;
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            bool bBreak = false;
                            for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                            {
                                if (i == nULineFirstIdx)
                                {
                                    dStartDist2 = listAllUnitLine[i].line.Length;
                                    dTotDist = dStartDist2;
                                    dAngle1 = listAllUnitLine[i].line.Angle;
                                }
                                line2 = listAllUnitLine[i + 1].line;
                                dTotDist += line2.Length;
                                nEndUnitLineIdx = i + 1;
                                if ((int)dTotDist < (int)dBackDist)
                                {
                                    dEndDist2 = line2.Length;
                                }
                                else
                                {
                                    bBreak = true;
                                    dEndDist2 = dBackDist - (dTotDist - line2.Length);
                                }
                                if (listAddCircleInfo.Count > 0)
                                {
                                    dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                    dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                                }
                                dAngle2 = line2.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = line2.StartPoint,
                                    ptCenter2 = line2.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listAllUnitLine[i].nCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = i,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                                if (bBreak)
                                    break;
                            }
                        }
                        else
                        {
                            Line orgUnitLine = listAllUnitLine[nULineFirstIdx].line;
                            int nEndUnitLineIdx = nULineFirstIdx;
                            if (orgUnitLine.StartPoint == stBrace.ptCrossPoint)
                            {
                                dStartDist2 = dFrontDist;
                                dEndDist2 = dBackDist;
                                dAngle2 = orgUnitLine.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = orgUnitLine.StartPoint,
                                    ptCenter2 = orgUnitLine.StartPoint,
                                    dDist1 = dStartDist2,
                                    dDist2 = dEndDist2,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = nBraceCaliber,
                                    nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                    nStartUnitLineIdx = nUnitLineIdx,
                                    nEndUnitLineIdx = nEndUnitLineIdx
                                });
                            }
                            else
                            {
                                // dFrontDist is zeroed without recomputing dEndDist, so dNextDist
                                // stores the full span in this fallback.
                                dFrontDist = 0;
                                dAngle2 = dAngle1 = listAllUnitLine[listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx].line.Angle;
                                listAddCircleInfo.Add(new st_CONNECT_LINE
                                {
                                    ptBrace = stBrace.pt3dBrace,
                                    ptCenter1 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                    ptCenter2 = listLocalLineInfo[nCrossLineIdx].ptStart,
                                    dDist1 = dFrontDist,
                                    dDist2 = dBackDist,
                                    dAngle1 = dAngle1,
                                    dAngle2 = dAngle2,
                                    nCaliber1 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                    nCaliber2 = listLocalLineInfo[nCrossLineIdx].nStartCaliber,
                                    nStartUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineFirstIdx,
                                    nEndUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nUnitLineEndIdx
                                });
                            }
                        }
                    }
                    else
                    {
                        // Crossing at the cross line's end: the front distance is halved when the
                        // line before ends with dt600, and the walk covers that front distance.
                        dEndDist = dFrontDist + dBackDist;
                        if (!listLocalLineInfo[nCrossLineIdx].bStart)
                        {
                            int nPrevUnitLineIdx = nCrossLineIdx - 1;
                            if (listLocalLineInfo[nCrossLineIdx].bOffsetNextLine)
                                nPrevUnitLineIdx = listLocalLineInfo[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                            if (nPrevUnitLineIdx > -1 && listLocalLineInfo[nPrevUnitLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                            {
                                dFrontDist = dFrontDist / 2;
                                dEndDist = dFrontDist + dBackDist;
                            }
                        }
                        bool bBreak = false;
                        dTotDist = 0;
                        listAddCircleInfo = new List<st_CONNECT_LINE>();
                        for (int i = nULineFirstIdx; i < nULineEndIdx; i++)
                        {
                            if (i == nULineFirstIdx)
                            {
                                dStartDist2 = listAllUnitLine[i].line.Length;
                                dTotDist = dStartDist2;
                                dAngle1 = listAllUnitLine[i].line.Angle;
                            }
                            Line line2 = listAllUnitLine[i + 1].line;
                            dTotDist += line2.Length;
                            int nEndUnitLineIdx = i + 1;
                            if ((int)dTotDist < (int)dFrontDist)
                            {
                                dEndDist2 = line2.Length;
                            }
                            else
                            {
                                bBreak = true;
                                dEndDist2 = dFrontDist - (dTotDist - line2.Length);
                            }
                            if (listAddCircleInfo.Count > 0)
                            {
                                dStartDist2 = listAddCircleInfo[listAddCircleInfo.Count - 1].dDist2;
                                dAngle1 = listAddCircleInfo[listAddCircleInfo.Count - 1].dAngle2;
                            }
                            dAngle2 = line2.Angle;
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = line2.StartPoint,
                                ptCenter2 = line2.StartPoint,
                                dDist1 = dStartDist2,
                                dDist2 = dEndDist2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = listAllUnitLine[i].nCaliber,
                                nCaliber2 = listAllUnitLine[nEndUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = i,
                                nEndUnitLineIdx = nEndUnitLineIdx
                            });
                            if (bBreak)
                                break;
                        }
                        Line orgUnitLine = listAllUnitLine[nULineEndIdx].line;
                        if (orgUnitLine.EndPoint == stBrace.ptCrossPoint)
                        {
                            dStartDist2 = orgUnitLine.Length;
                            dEndDist2 = dFrontDist;
                            dAngle1 = orgUnitLine.Angle;
                            // The reverse direction is built from dAngle converted to whole
                            // degrees by RadianToDegreeInt, plus 180, then converted back to
                            // radians. Example: a direction reported as 90 becomes 270 degrees.
                            dAngle2 = DegreeToRadian(RadianToDegreeInt(dAngle) + 180);
                            listAddCircleInfo.Add(new st_CONNECT_LINE
                            {
                                ptBrace = stBrace.pt3dBrace,
                                ptCenter1 = orgUnitLine.EndPoint,
                                ptCenter2 = orgUnitLine.EndPoint,
                                dDist1 = dStartDist2,
                                dDist2 = dEndDist2,
                                dAngle1 = dAngle1,
                                dAngle2 = dAngle2,
                                nCaliber1 = nBraceCaliber,
                                nCaliber2 = listAllUnitLine[nUnitLineIdx].nCaliber,
                                nStartUnitLineIdx = nULineEndIdx,
                                nEndUnitLineIdx = nUnitLineIdx
                            });
                        }
                    }
                    if (listAddCircleInfo.Count > 0 & bNextZone)
                    {
                        stBrace.stInfluZoneInfo.stVerInfluNextZone = CreateConnectSquare(listAddCircleInfo,
                            Global.dVerInfluZoneHeight, Global.dInfluZoneLineWidth, Constants.strLineTypeHidden2);
                        stBrace.stInfluZoneInfo.bVerNextZone = true;
                        stBrace.stInfluZoneInfo.dNextDist = dEndDist - dFrontDist;
                        stBrace.stInfluZoneInfo.nNextVerNo = ++nVerNo;
                        stBrace.nVerLastNo = nVerNo;
                    }
                }
#endregion
            } 
            // The updated brace is returned; callers should store this value back into their brace
            // list so the next brace's numbering reads the new nVerLastNo.
            return stBrace;
        }
#endregion  
    }
}
