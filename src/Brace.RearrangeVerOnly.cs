/*
 * Rebuilds the braces of one line within an area, or of the offset group that line belongs to, and
 * splices them into the area's flat brace list while leaving the braces of other lines in place.
 * The brace list, the line records and the unit lines are taken from _dicTotBrace, _dicTotLineInfo
 * and _dicTotUnitLine by area name and edited in place. Each line record holds a start and end
 * index range into the brace list. The old range is removed, a slot count is worked out and each
 * slot is placed through GetUnitLineIndex, GetSettingPosition and GetBraceDir. Ranges of later
 * lines are then shifted, and a final pass renumbers every brace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

using ZwApplication = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwDocument = ZwSoft.ZwCAD.ApplicationServices.Document;

namespace Elletro
{
    internal partial class Brace
    {
        /// <summary>
        /// Takes an area name and the index of a line in that area's line list, and returns
        /// nothing. Results are written into the per-area lists and the line records. nDestLineIdx
        /// must be a valid index into the line list. The stored start and end indices of the
        /// records must describe contiguous ranges in the brace list, because removal and insertion
        /// work directly on those positions.
        /// </summary>
        public void ReSetBracePositionVerOnly(string strAreaName, int nDestLineIdx)
        {
            List<st_BRACE_SET_INFO> listTotBrace = new List<st_BRACE_SET_INFO>();
            List<st_LINE_INFO> listTotLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();

            // If any of the three dictionaries lacks the area name, the method returns at once and
            // changes nothing; the empty lists created above are simply dropped.
            if (_dicTotBrace.ContainsKey(strAreaName) == false
                || _dicTotLineInfo.ContainsKey(strAreaName) == false
                || _dicTotUnitLine.ContainsKey(strAreaName) == false)
            {
                return;
            }

            // These are the list objects held by the dictionaries, not new lists, so every
            // RemoveRange, Insert and element write below changes the area's stored data directly.
            listTotBrace = _dicTotBrace[strAreaName];
            listTotLineInfo = _dicTotLineInfo[strAreaName];
            listTotUnitLine = _dicTotUnitLine[strAreaName];


            // Both counters restart at zero before the final renumbering pass, so any number a
            // brace receives during placement is provisional.
            int nHorBraceIdx = 0;
            int nFourBraceIdx = 0;

            // nChangeStartIdx is the last line whose brace range belongs to the run being rebuilt;
            // it starts at the destination line and moves to the group's last member in the
            // bOffset case. nBraceShift stays 0 until the destination line is handled, so lines
            // before it are never shifted.
            int nChangeStartIdx = nDestLineIdx;
            int nBraceShift = 0;

            // Only the destination line is recomputed; every other line either keeps its record or
            // has its brace start and end indices shifted by the change in the run's brace count.
            for (int i = 0; i < listTotLineInfo.Count; i++)
            {
                st_LINE_INFO stLineInfo = listTotLineInfo[i];

                if (i == nDestLineIdx)
                {
                    // dFirstAngle is filled during placement, first through GetUnitLineIndex and
                    // then from the unit line itself.
                    double dFirstAngle = 0.0;

                    // The front-side values start as the destination line's own. The
                    // bOffsetNextLine branch below replaces them with those of the group's first
                    // member, so the run is treated as one line from that member's start.
                    double dFrontDist = stLineInfo.dStartDist;
                    double dBackDist = stLineInfo.dEndDist;

                    e_DIST_TYPE eFrontDistType = stLineInfo.eStartDistType;
                    e_DIST_TYPE eBackDistType = stLineInfo.eEndDistType;

                    double dFrontMove = 0.0;
                    double dLeftLength = 0.0;
                    double dLeftInfluLength = 0.0;

                    double dDistFromCrossLineStart = stLineInfo.dDistFromCrossLineStart;
                    double dDistFromCrossLineEnd = stLineInfo.dDistFromCrossLineEnd;

                    bool bValveStart = stLineInfo.bValveStart;
                    bool bStart = stLineInfo.bStart;
                    bool bEnd = stLineInfo.bEnd;

                    // By default the braces to remove are those recorded on the destination line:
                    // nOldTotBraceCnt entries starting at nStartChangeIdx. The bOffset branch can
                    // change both values, and the zero-count scan below can change the start.
                    int nOldTotBraceCnt = stLineInfo.nRealBraceCnt;
                    int nStartChangeIdx = stLineInfo.nBraceStartIdx;
                    Point3d ptStart = stLineInfo.ptStart;
                    Point3d ptEnd = stLineInfo.ptEnd;

                    List<st_CROSSLINE_BRACE_INFO> listCrossBrace = new List<st_CROSSLINE_BRACE_INFO>();

                    // stOffsetNextLineInfo is the record that finally receives the new count and
                    // range; it is taken from the destination line here and replaced by the
                    // group's last member in the bOffset case. nFirstLineIdx is the line on which
                    // the front brace is placed.
                    st_LINE_INFO stOffsetNextLineInfo = stLineInfo;
                    int nFirstLineIdx = i;

                    // A line with bOffsetNextLine is handled as the last member of an offset
                    // group. The loop walks back to the member with bOffsetPrevLine, summing
                    // lengths and gathering cross braces, and the run is then rebuilt starting
                    // from that first member.
                    if (stLineInfo.bOffsetNextLine == true)
                    {
                        int j = 0;

                        // Each pass steps back one index, starting from the line just below i and
                        // going down to index 0.
                        for (j = i - 1; j >= 0; j--)
                        {
                            st_LINE_INFO stPrevLineInfo = listTotLineInfo[j];

                            // On reaching the group's first member, its length is added and its
                            // index becomes both nFirstLineIdx and the line's nOffsetPrevLineIdx.
                            // Its start distance, type, flags, start point and cross-line
                            // distances replace the destination line's values, and the walk stops.
                            if (stPrevLineInfo.bOffsetPrevLine == true)
                            {
                                dFrontMove = stPrevLineInfo.dLength;
                                dLeftInfluLength += dFrontMove;
                                stLineInfo.nOffsetPrevLineIdx = nFirstLineIdx = j;

                                // dLeftLength ends as the sum of the lengths of every line
                                // visited, from i - 1 down to and including the group's first
                                // member.
                                dLeftLength += listTotLineInfo[j].dLength;

                                dFrontDist = listTotLineInfo[j].dStartDist;
                                eFrontDistType = listTotLineInfo[j].eStartDistType;
                                bValveStart = listTotLineInfo[j].bValveStart;
                                bStart = listTotLineInfo[j].bStart;
                                ptStart = listTotLineInfo[j].ptStart;
                                dDistFromCrossLineStart = listTotLineInfo[j].dDistFromCrossLineStart;
                                dDistFromCrossLineEnd = listTotLineInfo[j].dDistFromCrossLineEnd;

                                // Each visited line's cross braces are inserted at the front in
                                // their own order. Because the walk goes backward, the gathered
                                // list ends up ordered by line index. A line with a null list adds
                                // nothing.
                                if (listCrossBrace.Count == 0)
                                {
                                    if (listTotLineInfo[j].listCrossLineBraceInfo != null)
                                    {
                                        for (int nn = 0; nn < listTotLineInfo[j].listCrossLineBraceInfo.Count; nn++)
                                        {
                                            listCrossBrace.Add(listTotLineInfo[j].listCrossLineBraceInfo[nn]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (listTotLineInfo[j].listCrossLineBraceInfo != null)
                                    {
                                        for (int nn = 0; nn < listTotLineInfo[j].listCrossLineBraceInfo.Count; nn++)
                                        {
                                            listCrossBrace.Insert(nn, listTotLineInfo[j].listCrossLineBraceInfo[nn]);
                                        }
                                    }
                                }

                                // A first member that starts a run with a valve and is shorter
                                // than Global.dNearDist + 150 (compared as truncated integers)
                                // gets a front distance of half its length plus
                                // Constants.dMinMove, rounded to two places. A 300-long member
                                // gives 150 plus Constants.dMinMove.
                                if (bStart == true)
                                {
                                    if (bValveStart == true && (int)listTotLineInfo[j].dLength < (int)Global.dNearDist + 150)
                                    {
                                        dFrontDist = Math.Round(listTotLineInfo[j].dLength / 2.0 + Constants.dMinMove, 2);
                                    }
                                }

                                // When the line before the first member is flagged bExceptBrace
                                // and the member's truncated length lies strictly between
                                // Global.dNearDist - 100 and Global.dNearDist + 150, the front
                                // distance becomes its length minus 150 with type dt600. A
                                // 400-long member gives 250. This test runs after the valve rule
                                // and overrides it.
                                if ((j - 1) >= 0 && listTotLineInfo[j - 1].bExceptBrace == true
                                    && (int)listTotLineInfo[j].dLength > (int)Global.dNearDist - 100
                                    && (int)listTotLineInfo[j].dLength < (int)Global.dNearDist + 150)
                                {
                                    dFrontDist = listTotLineInfo[j].dLength - 150;
                                    eFrontDistType = e_DIST_TYPE.dt600;
                                }

                                break;
                            }
                            else
                            {
                                // Members between the destination and the first member only
                                // contribute their cross braces and their length.
                                if (listCrossBrace.Count == 0)
                                {
                                    if (listTotLineInfo[j].listCrossLineBraceInfo != null)
                                    {
                                        for (int nn = 0; nn < listTotLineInfo[j].listCrossLineBraceInfo.Count; nn++)
                                        {
                                            listCrossBrace.Add(listTotLineInfo[j].listCrossLineBraceInfo[nn]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (listTotLineInfo[j].listCrossLineBraceInfo != null)
                                    {
                                        for (int nn = 0; nn < listTotLineInfo[j].listCrossLineBraceInfo.Count; nn++)
                                        {
                                            listCrossBrace.Insert(nn, listTotLineInfo[j].listCrossLineBraceInfo[nn]);
                                        }
                                    }
                                }


                                dLeftLength += listTotLineInfo[j].dLength;
                                if (listTotLineInfo[j].bOffset == true)
                                {
                                    dLeftInfluLength += listTotLineInfo[j].dLength;
                                }
                            }
                        }

                        // If no bOffsetPrevLine member was met, the loop ends with j at -1, and
                        // index 0 takes the role of the start line.
                        if (j < 0)
                        {
                            j = 0;
                        }
                        // The start line receives the chosen front distance and type and the
                        // summed length as dOffsetTotLength. The destination line gets the same
                        // total and the nOffsetPrevLineIdx found in the walk.
                        st_LINE_INFO stStartLineInfo = listTotLineInfo[j];

                        stStartLineInfo.dStartDist = dFrontDist;
                        stStartLineInfo.eStartDistType = eFrontDistType;
                        stStartLineInfo.dOffsetTotLength = stLineInfo.dOffsetTotLength = dLeftLength;
                        listTotLineInfo[j] = stStartLineInfo;
                        listTotLineInfo[i] = stLineInfo;
                    }
                    else if (stLineInfo.bOffset == true || stLineInfo.bOffsetPrevLine == true)
                    {
                        // For a first or middle member of an offset group, the brace record lives
                        // on the group's last member at nOffsetNextLineIdx. The old braces are
                        // therefore that member's range and count, and nChangeStartIdx moves there
                        // so that no member up to it is shifted afterwards.
                        stOffsetNextLineInfo = listTotLineInfo[stLineInfo.nOffsetNextLineIdx];

                        nStartChangeIdx = stOffsetNextLineInfo.nBraceStartIdx;
                        nOldTotBraceCnt = stOffsetNextLineInfo.nRealBraceCnt;

                        nChangeStartIdx = stLineInfo.nOffsetNextLineIdx;
                    }


                    int nSubIdx = 0;


                    if (listTotLineInfo[i - nSubIdx].nRealBraceCnt == 0)
                    {
                        while (i - nSubIdx >= 0)
                        {
                            if (listTotLineInfo[i - nSubIdx].nRealBraceCnt > 0)
                            {
                                nStartChangeIdx = listTotLineInfo[i - nSubIdx].nBraceEndIdx + 1;
                                break;
                            }

                            nSubIdx++;
                        }
                    }


                    // Removing the old range first lets the new braces be inserted from
                    // nStartChangeIdx onward without mixing with the stale ones.
                    if (nOldTotBraceCnt > 0)
                    {
                        listTotBrace.RemoveRange(nStartChangeIdx, nOldTotBraceCnt);
                    }


                    // A truncated dLeftLength of 0 means no offset walk summed any length, so the
                    // run is just line i, and its own length and cross braces are used.
                    if ((int)dLeftLength == 0)
                    {
                        dLeftLength = stLineInfo.dLength;

                        if (stLineInfo.listCrossLineBraceInfo != null)
                        {
                            for (int nn = 0; nn < stLineInfo.listCrossLineBraceInfo.Count; nn++)
                            {
                                listCrossBrace.Add(stLineInfo.listCrossLineBraceInfo[nn]);
                            }
                        }
                    }


                    int nTotCrossBraceCnt = listCrossBrace.Count;

                    double dCurBraceDist = 0.0;
                    double dRemainDist = 0.0;
                    double dCalcedDist = 0.0;
                    int nBraceLineIdx = i;
                    int nRealBraceCnt = 0;

                    // nCalcBraceCnt is the number of slots to try. There is one for a dt600 front,
                    // one for a dt600 back when more than Constants.nStandardNearDist remains
                    // after the front distance, and one per gathered cross brace. Both ends dt600
                    // with a long enough remainder and two cross braces give four slots.
                    int nCalcBraceCnt = 0;

                    if (eFrontDistType == e_DIST_TYPE.dt600)
                    {
                        nCalcBraceCnt++;
                    }

                    if ((int)(dLeftLength - dFrontDist) > Constants.nStandardNearDist && eBackDistType == e_DIST_TYPE.dt600)
                    {
                        nCalcBraceCnt++;
                    }

                    nCalcBraceCnt += nTotCrossBraceCnt;


                    // bNormalBraceStarted lets the front branch run in only one slot;
                    // nInterCrossIdx is the next cross brace to handle.
                    bool bNormalBraceStarted = false;
                    int nInterCrossIdx = 0;
                    // Each slot takes the first matching branch: front brace, next cross brace,
                    // back brace, or nothing. A slot ends without a brace when a cross brace is
                    // skipped, when no branch applies, or when no unit line is found.
                    for (int j = 0; j < nCalcBraceCnt; j++)
                    {
                        st_BRACE_SET_INFO stBraceInfo = new st_BRACE_SET_INFO();
                        stBraceInfo.strAreaName = strAreaName;


                        // The last slot is marked as the line's last brace and given the back
                        // distance type. The final pass later recomputes bLineLastBrace for every
                        // brace from changes of line index.
                        if (j == (nCalcBraceCnt - 1))
                        {
                            stBraceInfo.bLineLastBrace = true;
                            stBraceInfo.eEndDistType = eBackDistType;
                        }


                        if (eFrontDistType == e_DIST_TYPE.dt600 && bNormalBraceStarted == false)
                        {
                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;

                            // The front brace is placed at dCurBraceDist on the run's first line,
                            // which for an offset group is the first member rather than the
                            // destination line.
                            nBraceLineIdx = nFirstLineIdx;

                            bNormalBraceStarted = true;
                            dCurBraceDist = dFrontDist;

                            //图例에서 시작부가 밸브로 시작하는지 여부
                            if (bValveStart == true)
                            {
                                // A valve start makes the front brace a FourWayBrace; the
                                // four-brace number given here is replaced in the final pass.
                                stBraceInfo.bValveBrace = true;
                                stBraceInfo.eBraceType = e_BRACE_TYPE.FourWayBrace;
                                stBraceInfo.nFourBraceIdx = nFourBraceIdx++;

                                // The brace's dFrontDist keeps the value from before the
                                // short-remainder check. If less than 150 would remain, the
                                // placement point moves to the middle of the run. With a run of
                                // 400 and a front distance of 300, 100 remains, so the brace goes
                                // to 200 plus Constants.dMinMove while the stored dFrontDist stays
                                // 300.
                                stBraceInfo.dFrontDist = dFrontDist;
                                if (dLeftLength - dFrontDist < 150.0)
                                {
                                    dFrontDist = dLeftLength / 2.0 + Constants.dMinMove;
                                    dCurBraceDist = dFrontDist;
                                }

                                // The back distance is what remains of the run after the front
                                // distance. If it exceeds Global.dHorMaxLength it is halved and
                                // Constants.dMinMove is added, so a remainder of 4400 that is over
                                // the limit becomes 2200 plus Constants.dMinMove.
                                stBraceInfo.dBackDist = dLeftLength - dFrontDist;
                                if (stBraceInfo.dBackDist > Global.dHorMaxLength)
                                {
                                    //이음쇠 유효범위  넘어가는 길이는 가까운쪽을 이음쇠 유효범위 넘지 않는 최대의 길이로 설정
                                    stBraceInfo.dBackDist = stBraceInfo.dBackDist / 2.0 + Constants.dMinMove;
                                }

                                // The valve brace also takes an influence zone when three
                                // conditions hold. The run must end here (bEnd), the remainder
                                // must be at most Constants.nStandardNearDist, and it must be the
                                // only slot even though the back type is dt600. The last condition
                                // means no separate back brace or cross brace was counted.
                                if (bEnd == true && (int)(dLeftLength - dFrontDist) <= Constants.nStandardNearDist 
                                    && nCalcBraceCnt == 1 && eBackDistType == e_DIST_TYPE.dt600)
                                {
                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;

                                    double dInterCrossFrontDist = 0.0;
                                    double dInterCrossBackDist = 0.0;

                                    // The zone is measured on the line at
                                    // stLineInfo.nCrossLineIdx. If that line belongs to an offset
                                    // group, the first and last indices widen to the whole group
                                    // and the neighbours before and after move outside it. The
                                    // run-start and run-end flags then come from the group's ends.
                                    int nLineSameCrossLineIdx = stLineInfo.nCrossLineIdx;
                                    int nFirstCrossLineIdx = nLineSameCrossLineIdx;
                                    int nLastCrossLineIdx = nLineSameCrossLineIdx;
                                    int nPrevCrossLineIdx = nLineSameCrossLineIdx - 1;
                                    int nNextCrossLineIdx = nLineSameCrossLineIdx + 1;
                                    bool bStart1 = listTotLineInfo[nLineSameCrossLineIdx].bStart;
                                    bool bEnd1 = listTotLineInfo[nLineSameCrossLineIdx].bEnd;

                                    List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();
                                    
                                    if (listTotLineInfo[nLineSameCrossLineIdx].bOffsetPrevLine == true)
                                    {
                                        nLastCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetNextLineIdx;
                                        nNextCrossLineIdx = nLastCrossLineIdx + 1;
                                        bEnd1 = listTotLineInfo[nLastCrossLineIdx].bEnd;
                                    }
                                    else if (listTotLineInfo[nLineSameCrossLineIdx].bOffset == true)
                                    {
                                        nFirstCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetPrevLineIdx;
                                        nLastCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetNextLineIdx;
                                        nPrevCrossLineIdx = nFirstCrossLineIdx - 1;
                                        nNextCrossLineIdx = nLastCrossLineIdx + 1;
                                        bStart1 = listTotLineInfo[nFirstCrossLineIdx].bStart;
                                        bEnd1 = listTotLineInfo[nLastCrossLineIdx].bEnd;
                                    }
                                    else if (listTotLineInfo[nLineSameCrossLineIdx].bOffsetNextLine == true)
                                    {
                                        nFirstCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetPrevLineIdx;
                                        nPrevCrossLineIdx = nFirstCrossLineIdx - 1;
                                        bStart1 = listTotLineInfo[nFirstCrossLineIdx].bStart;
                                    }

                                    // Every crossing with bBraceExist on any member of that group
                                    // is gathered, in member order.
                                    for (int k = nFirstCrossLineIdx; k <= nLastCrossLineIdx; k++)
                                    {
                                        if (listTotLineInfo[k].listCrossLineInfo != null)
                                        {
                                            for (int m = 0; m < listTotLineInfo[k].listCrossLineInfo.Count; m++)
                                            {
                                                if (listTotLineInfo[k].listCrossLineInfo[m].bBraceExist == true)
                                                {
                                                    listCrossLine.Add(listTotLineInfo[k].listCrossLineInfo[m]);
                                                }
                                            }
                                        }
                                    }

                                    if (listCrossLine.Count > 0)
                                    {
                                        // Searching backward finds the nearest braced crossing
                                        // before this point. The zone reaches halfway to it: 800
                                        // versus 200 gives (800 - 200) / 2 + Constants.dMinMove = 300.001.
                                        for (int n = listCrossLine.Count - 1; n >= 0; n--)
                                        {
                                            if ((int)listCrossLine[n].dDistFromStart < (int)stLineInfo.dDistFromCrossLineStart)
                                            {
                                                dInterCrossFrontDist = (stLineInfo.dDistFromCrossLineStart - listCrossLine[n].dDistFromStart) / 2.0 + Constants.dMinMove;
                                                break;
                                            }
                                        }
                                    }

                                    // With no braced crossing before this point, the front zone
                                    // falls back as follows. It is the full distance from the
                                    // crossing line's start if that line starts a run. It is half
                                    // that distance plus Constants.dMinMove if the previous line
                                    // ends with dt600, or starts with dt600 with at most
                                    // Constants.nStandardNearDist after its start distance.
                                    // Otherwise it is the full distance.
                                    if (dInterCrossFrontDist == 0.0)
                                    {
                                        if (bStart1 != true)
                                        {
                                            if (listTotLineInfo[nPrevCrossLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                            {
                                                dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                double dTempLength = listTotLineInfo[nPrevCrossLineIdx].dLength;
                                                double dTempDist = listTotLineInfo[nPrevCrossLineIdx].dStartDist;
                                                e_DIST_TYPE eTempDistType = listTotLineInfo[nPrevCrossLineIdx].eStartDistType;

                                                // When the previous line is the last member of an
                                                // offset group, the group's total length and its
                                                // first member's start type and distance are used
                                                // instead.
                                                if (listTotLineInfo[nPrevCrossLineIdx].bOffsetNextLine == true)
                                                {
                                                    int nTempPrevIndex = listTotLineInfo[nPrevCrossLineIdx].nOffsetPrevLineIdx;
                                                    dTempLength = listTotLineInfo[nPrevCrossLineIdx].dOffsetTotLength;
                                                    eTempDistType = listTotLineInfo[nTempPrevIndex].eStartDistType;
                                                    dTempDist = listTotLineInfo[nTempPrevIndex].dStartDist;
                                                }

                                                if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempDist) <= Constants.nStandardNearDist)
                                                {
                                                    dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart;
                                        }
                                    }

                                    // A front zone over Global.dHorMaxLength is halved once, plus
                                    // Constants.dMinMove.
                                    if ((int)dInterCrossFrontDist > (int)Global.dHorMaxLength)
                                    {
                                        dInterCrossFrontDist = dInterCrossFrontDist / 2.0 + Constants.dMinMove;
                                    }

                                    if (listCrossLine.Count > 0)
                                    {
                                        for (int n = 0; n < listCrossLine.Count; n ++)
                                        {
                                            // Searching forward, the first braced crossing whose
                                            // distance from the end is smaller than this point's
                                            // is the nearest one past it. The back zone reaches
                                            // halfway to it, plus Constants.dMinMove.
                                            if ((int)listCrossLine[n].dDistFromEnd < (int)stLineInfo.dDistFromCrossLineEnd)
                                            {
                                                dInterCrossBackDist = (stLineInfo.dDistFromCrossLineEnd - listCrossLine[n].dDistFromEnd) / 2.0 + Constants.dMinMove;
                                                break;
                                            }
                                        }
                                    }

                                    // The back fallback mirrors the front one: it uses the next
                                    // line's start type, or its end type and end distance, and for
                                    // a first offset member the group's total length and the last
                                    // member's end values.
                                    if (dInterCrossBackDist == 0.0)
                                    {
                                        if (bEnd1 != true)
                                        { 
                                            if (listTotLineInfo[nNextCrossLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                            {
                                                dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                double dTempLength = listTotLineInfo[nNextCrossLineIdx].dLength;
                                                double dTempDist = listTotLineInfo[nNextCrossLineIdx].dEndDist;
                                                e_DIST_TYPE eTempDistType = listTotLineInfo[nNextCrossLineIdx].eEndDistType;

                                                if (listTotLineInfo[nNextCrossLineIdx].bOffsetPrevLine == true)
                                                {
                                                    int nTempNextLineIdx = listTotLineInfo[nNextCrossLineIdx].nOffsetNextLineIdx;
                                                    dTempLength = listTotLineInfo[nNextCrossLineIdx].dOffsetTotLength;
                                                    eTempDistType = listTotLineInfo[nTempNextLineIdx].eEndDistType;
                                                    dTempDist = listTotLineInfo[nTempNextLineIdx].dEndDist;
                                                }

                                                if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempDist) <= Constants.nStandardNearDist)
                                                {
                                                    dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd;
                                        }
                                    }

                                    if ((int)dInterCrossBackDist > (int)Global.dHorMaxLength)
                                    {
                                        dInterCrossBackDist = dInterCrossBackDist / 2.0 + Constants.dMinMove;
                                    }

                                    // The zone is stored around the destination line's end point,
                                    // with its front part, its back part and their sum.
                                    stBraceInfo.nCrossLineIdx = nLineSameCrossLineIdx;
                                    stBraceInfo.ptCrossPoint = ptEnd;
                                    stBraceInfo.dDistFromCrossLineStart = stLineInfo.dDistFromCrossLineStart;
                                    stBraceInfo.dDistFromCrossLineEnd = stLineInfo.dDistFromCrossLineEnd;

                                    stBraceInfo.dDistFromInfluStart = dInterCrossFrontDist;
                                    stBraceInfo.dDistFromInfluEnd = dInterCrossBackDist;
                                    stBraceInfo.dCrossLineInfluTotDist = dInterCrossFrontDist + dInterCrossBackDist;

                                    // GetUnitLinePrevIndex receives the crossing line's unit
                                    // index, the crossing point and the front zone distance. Its
                                    // result is stored as nInfluStartUnitLineIdx and its out point
                                    // as ptInfluStart.
                                    stBraceInfo.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(stLineInfo.nCrossUnitIdx, stBraceInfo.ptCrossPoint
                                        , dInterCrossFrontDist, out stBraceInfo.ptInfluStart);
                                }
                            }
                            else
                            {
                                // Without a valve start the front brace is a HorizontalBrace, and
                                // its front distance depends on whether the run starts here.
                                stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                                if (bStart == false)
                                {
                                    // When the run does not start here, the front distance comes
                                    // from the line just before the run's first line, widened to
                                    // that line's offset group. This requires nFirstLineIdx to be
                                    // at least 1.
                                    int j1 = nFirstLineIdx - 1;

                                    int nStartJ1 = j1;
                                    int nEndJ1 = j1;
                                    double dJ1Length = listTotLineInfo[j1].dLength;

                                    List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();

                                    // The previous line's group is found the same way as in the
                                    // zone code, and the group's total length replaces the single
                                    // line's length.
                                    if (listTotLineInfo[j1].bOffsetPrevLine == true)
                                    {
                                        nEndJ1 = listTotLineInfo[j1].nOffsetNextLineIdx;
                                        dJ1Length = listTotLineInfo[j1].dOffsetTotLength;
                                    }
                                    else if (listTotLineInfo[j1].bOffset == true)
                                    {
                                        nStartJ1 = listTotLineInfo[j1].nOffsetPrevLineIdx;
                                        nEndJ1 = listTotLineInfo[j1].nOffsetNextLineIdx;

                                        dJ1Length = listTotLineInfo[j1].dOffsetTotLength;
                                    }
                                    else if (listTotLineInfo[j1].bOffsetNextLine == true)
                                    {
                                        nStartJ1 = listTotLineInfo[j1].nOffsetPrevLineIdx;
                                        dJ1Length = listTotLineInfo[j1].dOffsetTotLength;
                                    }

                                    for (int k = nStartJ1; k <= nEndJ1; k++)
                                    {
                                        if (listTotLineInfo[k].listCrossLineInfo != null)
                                        {
                                            for (int m = 0; m < listTotLineInfo[k].listCrossLineInfo.Count; m++)
                                            {
                                                if (listTotLineInfo[k].listCrossLineInfo[m].bBraceExist == true)
                                                {
                                                    listCrossLine.Add(listTotLineInfo[k].listCrossLineInfo[m]);
                                                }
                                            }
                                        }
                                    }

                                    if (listCrossLine.Count > 0)
                                    {
                                        // If that group has braced crossings, the front distance
                                        // is half of the last one's distance from the group's end,
                                        // plus Constants.dMinMove.
                                        stBraceInfo.dFrontDist = listCrossLine[listCrossLine.Count - 1].dDistFromEnd / 2.0 + Constants.dMinMove;
                                    }
                                    else
                                    {
                                        // Otherwise the group length is used, halved plus
                                        // Constants.dMinMove when it exceeds Global.dHorMaxLength.
                                        if ((int)dJ1Length > (int)Global.dHorMaxLength)
                                        {
                                            stBraceInfo.dFrontDist = dJ1Length / 2.0 + Constants.dMinMove;
                                        }
                                        else
                                        {
                                            stBraceInfo.dFrontDist = dJ1Length;
                                        }
                                    }

                                    // A second check halves any front distance still over the
                                    // limit, which can also catch the crossing-based value above.
                                    if ((int)stBraceInfo.dFrontDist > (int)Global.dHorMaxLength)
                                    {
                                        stBraceInfo.dFrontDist = stBraceInfo.dFrontDist / 2.0 + Constants.dMinMove;
                                    }

                                    stBraceInfo.dBackDist = dBackDist;
                                }
                                else
                                {
                                    if (bStart == true)
                                    {
                                        // At a run start the front brace takes an influence zone
                                        // worked out like the valve case. Here the cross-line
                                        // distances may come from the group's first member, and
                                        // the run's start point is used as the crossing point.
                                        double dInterCrossFrontDist = 0.0;
                                        double dInterCrossBackDist = 0.0;

                                        int nLineSameCrossLineIdx = stLineInfo.nCrossLineIdx;
                                        int nFirstCrossLineIdx = nLineSameCrossLineIdx;
                                        int nLastCrossLineIdx = nLineSameCrossLineIdx;
                                        int nPrevCrossLineIdx = nLineSameCrossLineIdx - 1;
                                        int nNextCrossLineIdx = nLineSameCrossLineIdx + 1;
                                        bool bStart1 = listTotLineInfo[nLineSameCrossLineIdx].bStart;
                                        bool bEnd1 = listTotLineInfo[nLineSameCrossLineIdx].bEnd;

                                        List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();

                                        if (listTotLineInfo[nLineSameCrossLineIdx].bOffsetPrevLine == true)
                                        {
                                            nLastCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetNextLineIdx;
                                            nNextCrossLineIdx = nLastCrossLineIdx + 1;
                                            bEnd1 = listTotLineInfo[nLastCrossLineIdx].bEnd;
                                        }
                                        else if (listTotLineInfo[nLineSameCrossLineIdx].bOffset == true)
                                        {
                                            nFirstCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetPrevLineIdx;
                                            nLastCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetNextLineIdx;
                                            nPrevCrossLineIdx = nFirstCrossLineIdx - 1;
                                            nNextCrossLineIdx = nLastCrossLineIdx + 1;
                                            bStart1 = listTotLineInfo[nFirstCrossLineIdx].bStart;
                                            bEnd1 = listTotLineInfo[nLastCrossLineIdx].bEnd;
                                        }
                                        else if (listTotLineInfo[nLineSameCrossLineIdx].bOffsetNextLine == true)
                                        {
                                            nFirstCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetPrevLineIdx;
                                            nPrevCrossLineIdx = nFirstCrossLineIdx - 1;
                                            bStart1 = listTotLineInfo[nFirstCrossLineIdx].bStart;
                                        }

                                        for (int k = nFirstCrossLineIdx; k <= nLastCrossLineIdx; k++)
                                        {
                                            if (listTotLineInfo[k].listCrossLineInfo != null)
                                            {
                                                for (int m = 0; m < listTotLineInfo[k].listCrossLineInfo.Count; m++)
                                                {
                                                    if (listTotLineInfo[k].listCrossLineInfo[m].bBraceExist == true)
                                                    {
                                                        listCrossLine.Add(listTotLineInfo[k].listCrossLineInfo[m]);
                                                    }
                                                }
                                            }
                                        }

                                        if (listCrossLine.Count > 0)
                                        {
                                            for (int n = listCrossLine.Count - 1; n >= 0; n--)
                                            {
                                                // The comparison and the subtraction both use the
                                                // start-side distance possibly taken from the
                                                // group's opening line.
                                                if ((int)listCrossLine[n].dDistFromStart < (int)dDistFromCrossLineStart)
                                                {
                                                    dInterCrossFrontDist = (dDistFromCrossLineStart - listCrossLine[n].dDistFromStart) / 2.0 + Constants.dMinMove;
                                                    break;
                                                }
                                            }
                                        }

                                        // The fallback chain is the same as in the valve case but
                                        // reads the local cross-line distances.
                                        if (dInterCrossFrontDist == 0.0)
                                        {
                                            if (bStart1 != true)
                                            {
                                                if (listTotLineInfo[nPrevCrossLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                                {
                                                    dInterCrossFrontDist = dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    double dTempLength = listTotLineInfo[nPrevCrossLineIdx].dLength;
                                                    double dTempDist = listTotLineInfo[nPrevCrossLineIdx].dStartDist;
                                                    e_DIST_TYPE eTempDistType = listTotLineInfo[nPrevCrossLineIdx].eStartDistType;

                                                    if (listTotLineInfo[nPrevCrossLineIdx].bOffsetNextLine == true)
                                                    {
                                                        int nTempPrevIndex = listTotLineInfo[nPrevCrossLineIdx].nOffsetPrevLineIdx;
                                                        dTempLength = listTotLineInfo[nPrevCrossLineIdx].dOffsetTotLength;
                                                        eTempDistType = listTotLineInfo[nTempPrevIndex].eStartDistType;
                                                        dTempDist = listTotLineInfo[nTempPrevIndex].dStartDist;
                                                    }

                                                    if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempDist) <= Constants.nStandardNearDist)
                                                    {
                                                        dInterCrossFrontDist = dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        dInterCrossFrontDist = dDistFromCrossLineStart;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                dInterCrossFrontDist = dDistFromCrossLineStart;
                                            }
                                        }

                                        if ((int)dInterCrossFrontDist > (int)Global.dHorMaxLength)
                                        {
                                            dInterCrossFrontDist = dInterCrossFrontDist / 2.0 + Constants.dMinMove;
                                        }

                                        if (listCrossLine.Count > 0)
                                        {
                                            for (int n = 0; n < listCrossLine.Count; n++)
                                            {
                                                if ((int)listCrossLine[n].dDistFromEnd < (int)dDistFromCrossLineEnd)
                                                {
                                                    dInterCrossBackDist = (dDistFromCrossLineEnd - listCrossLine[n].dDistFromEnd) / 2.0 + Constants.dMinMove;
                                                    break;
                                                }
                                            }
                                        }

                                        if (dInterCrossBackDist == 0.0)
                                        {
                                            if (bEnd1 != true)
                                            {
                                                if (listTotLineInfo[nNextCrossLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                                {
                                                    dInterCrossBackDist = dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    double dTempLength = listTotLineInfo[nNextCrossLineIdx].dLength;
                                                    double dTempDist = listTotLineInfo[nNextCrossLineIdx].dEndDist;
                                                    e_DIST_TYPE eTempDistType = listTotLineInfo[nNextCrossLineIdx].eEndDistType;

                                                    if (listTotLineInfo[nNextCrossLineIdx].bOffsetPrevLine == true)
                                                    {
                                                        int nTempNextLineIdx = listTotLineInfo[nNextCrossLineIdx].nOffsetNextLineIdx;
                                                        dTempLength = listTotLineInfo[nNextCrossLineIdx].dOffsetTotLength;
                                                        eTempDistType = listTotLineInfo[nTempNextLineIdx].eEndDistType;
                                                        dTempDist = listTotLineInfo[nTempNextLineIdx].dEndDist;
                                                    }

                                                    if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempDist) <= Constants.nStandardNearDist)
                                                    {
                                                        dInterCrossBackDist = dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        dInterCrossBackDist = dDistFromCrossLineEnd;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                dInterCrossBackDist = dDistFromCrossLineEnd;
                                            }
                                        }

                                        if ((int)dInterCrossBackDist > (int)Global.dHorMaxLength)
                                        {
                                            dInterCrossBackDist = dInterCrossBackDist / 2.0 + Constants.dMinMove;
                                        }

                                        // For a bOffsetNextLine run these stored distances are
                                        // those of the group's first member.
                                        stBraceInfo.nCrossLineIdx = nLineSameCrossLineIdx;
                                        stBraceInfo.ptCrossPoint = ptStart;
                                        stBraceInfo.dDistFromCrossLineStart = dDistFromCrossLineStart;
                                        stBraceInfo.dDistFromCrossLineEnd = dDistFromCrossLineEnd;

                                        stBraceInfo.dDistFromInfluStart = dInterCrossFrontDist;
                                        stBraceInfo.dDistFromInfluEnd = dInterCrossBackDist;

                                        stBraceInfo.dCrossLineInfluTotDist = dInterCrossFrontDist + dInterCrossBackDist;

                                        stBraceInfo.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(stLineInfo.nCrossUnitIdx, stBraceInfo.ptCrossPoint
                                            , dInterCrossFrontDist, out stBraceInfo.ptInfluStart);

                                        // The whole zone, front plus back, becomes the brace's
                                        // front distance.
                                        stBraceInfo.dFrontDist = stBraceInfo.dCrossLineInfluTotDist;
                                    }
                                }

                                // Every non-valve front brace leaves this branch with a back
                                // distance of 0, whichever case set a value above.
                                stBraceInfo.dBackDist = 0.0;
                            }

                            // If the run's first line is near a crossing at its start, the brace
                            // is flagged front or back by eStartCrossDir. It then takes that
                            // line's start crossing point, which replaces any crossing point set
                            // above.
                            if (listTotLineInfo[nFirstLineIdx].bNearStartCrossLine == true)
                            {
                                if (listTotLineInfo[nFirstLineIdx].eStartCrossDir == e_DIRECTION.Front)
                                {
                                    stBraceInfo.bFrontCrossLine = true;
                                    stBraceInfo.nFrontCrossLineIdx = listTotLineInfo[nFirstLineIdx].nNearStartCrossLineIdx;
                                }
                                else
                                {
                                    stBraceInfo.bBackCrossLine = true;
                                    stBraceInfo.nBackCrossLineIdx = listTotLineInfo[nFirstLineIdx].nNearStartCrossLineIdx;
                                }

                                stBraceInfo.ptCrossPoint = listTotLineInfo[nFirstLineIdx].ptStartCross;
                                stBraceInfo.bCrossPointStart = listTotLineInfo[nFirstLineIdx].bCrossPointStart;
                            }
                            
                            // dCalcedDist is the distance passed to GetUnitLineIndex for this
                            // slot.
                            dCalcedDist = dCurBraceDist;
                        }
                        else if (nTotCrossBraceCnt > 0 && nInterCrossIdx < nTotCrossBraceCnt)
                        {
                            // A cross brace is placed at its own recorded distance on its own
                            // recorded line, with normal distance types at both ends.
                            stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;

                            dCalcedDist = listCrossBrace[nInterCrossIdx].dDist;
                            nBraceLineIdx = listCrossBrace[nInterCrossIdx].nLineIdx;


                            int nCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx;

                            // The crossing line is widened to its offset group. A last member
                            // reaches back to the first member, and a first member reaches forward
                            // to the member with bOffsetNextLine; both take the group's total
                            // length. A middle member keeps its own length.
                            st_LINE_INFO stCrossLineInfo = listTotLineInfo[nCrossLineIdx];
                            int nFirstCrossLineIdx = nCrossLineIdx + 1;
                            int nSameLineCrossLineIdx = nCrossLineIdx - 1;
                            int nStartCross = nCrossLineIdx;
                            int nEndCross = nCrossLineIdx;

                            double dLineLength = stCrossLineInfo.dLength;

                            List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();

                            if (stCrossLineInfo.bOffsetNextLine == true)
                            {
                                dLineLength = stCrossLineInfo.dOffsetTotLength;
                                nStartCross = stCrossLineInfo.nOffsetPrevLineIdx;
                                nSameLineCrossLineIdx = nStartCross - 1;
                            }
                            else if (stCrossLineInfo.bOffsetPrevLine == true)
                            {
                                // The forward walk starts at the crossing line's nLineIdx and
                                // stops at the first later line flagged bOffsetNextLine.
                                int nFNextCrossLineIdx = stCrossLineInfo.nLineIdx;
                                while (nFNextCrossLineIdx < listTotLineInfo.Count)
                                {
                                    st_LINE_INFO stNextCrossLineInfo = listTotLineInfo[++nFNextCrossLineIdx];
                                    if (stNextCrossLineInfo.bOffsetNextLine == true)
                                    {
                                        nFirstCrossLineIdx = nFNextCrossLineIdx + 1;
                                        nEndCross = nFNextCrossLineIdx;

                                        dLineLength = stNextCrossLineInfo.dOffsetTotLength;

                                        break;
                                    }
                                }
                            }


                            for (int j1 = nStartCross; j1 <= nEndCross; j1++)
                            {
                                if (listTotLineInfo[j1].listCrossLineInfo != null)
                                {
                                    for (int m = 0; m < listTotLineInfo[j1].listCrossLineInfo.Count; m++)
                                    {
                                        if (listTotLineInfo[j1].listCrossLineInfo[m].bBraceExist == true)
                                        {
                                            listCrossLine.Add(listTotLineInfo[j1].listCrossLineInfo[m]);
                                        }
                                    }
                                }
                            }


                            double dFarChangeDist = 0.0;
                            if (listCrossLine.Count > 0)
                            {
                                // The far distance is half the distance to the braced crossing
                                // nearest this brace's end of the crossing line. That is the first
                                // crossing's distance from the start when the brace sits at the
                                // start, and otherwise the last crossing's distance from the end.
                                // A first crossing 2000 from the start gives 1000 plus
                                // Constants.dMinMove.
                                if (listCrossBrace[nInterCrossIdx].bCrossPointStart == true)
                                {
                                    dFarChangeDist = listCrossLine[0].dDistFromStart / 2.0 + Constants.dMinMove;
                                }
                                else
                                {
                                    dFarChangeDist = listCrossLine[listCrossLine.Count - 1].dDistFromEnd / 2.0 + Constants.dMinMove;
                                }

                                // A half-distance over the limit jumps to the halving step.
                                // Otherwise the crossing pipe's braced crossings already cover
                                // the span: this brace is skipped and the next one is taken.
                                if ((int)dFarChangeDist > (int)Global.dHorMaxLength)
                                {
                                    goto goLoop;
                                }

                                nInterCrossIdx++;
                                continue;
                            }

                            // With no braced crossing, the far distance is the group length,
                            // halved plus Constants.dMinMove when it is over Global.dHorMaxLength.
                            if ((int)dLineLength > (int)Global.dHorMaxLength)
                            {
                                dFarChangeDist = dLineLength / 2.0 + Constants.dMinMove;
                            }
                            else
                            {
                                dFarChangeDist = dLineLength;
                            }

                            // A far distance still over the limit is halved once more.
                            goLoop:
                            //U와 U사이에 UNIT이 그려져서 수평관에수직직관이 붙는 경우
                            if ((int)dFarChangeDist > (int)Global.dHorMaxLength)
                            {
                                dFarChangeDist = dFarChangeDist / 2.0 + Constants.dMinMove;
                            }

                            // The near side is Global.dNearDist, or 150 when a second crossing
                            // index above 0 is recorded.
                            double dNearChangeDist = Global.dNearDist;
                            if (listCrossBrace[nInterCrossIdx].nCrossLineIdx2 > 0)
                            {
                                dNearChangeDist = 150.0;
                            }


                            // A Front position puts the far distance in front and the near one
                            // behind; any other position swaps them.
                            if (listCrossBrace[nInterCrossIdx].eCrossLinePosition == e_DIRECTION.Front)
                            {
                                stBraceInfo.dFrontDist = dFarChangeDist;
                                stBraceInfo.dBackDist = dNearChangeDist;
                            }
                            else
                            {
                                stBraceInfo.dFrontDist = dNearChangeDist;
                                stBraceInfo.dBackDist = dFarChangeDist;
                            }


                            //교차하는 위치가 2곳인 경우
                            if (listCrossBrace[nInterCrossIdx].bCrossLine2 == true)
                            {
                                // With a second crossing line, its start and end points are found,
                                // widened to its offset group like the first line, to decide which
                                // end the brace sits at.
                                int nCrossLine2Idx = listCrossBrace[nInterCrossIdx].nCrossLineIdx2;

                                stCrossLineInfo = listTotLineInfo[nCrossLine2Idx];

                                nFirstCrossLineIdx = nCrossLine2Idx + 1;
                                nSameLineCrossLineIdx = nCrossLine2Idx - 1;

                                Point3d ptStartCrossPoint = stCrossLineInfo.ptStart;
                                Point3d ptEndCrossPoint = stCrossLineInfo.ptEnd;

                                if (stCrossLineInfo.bOffsetNextLine == true)
                                {
                                    // For a last member, the start point is that of the group's
                                    // first member.
                                    nSameLineCrossLineIdx = stCrossLineInfo.nOffsetPrevLineIdx - 1;

                                    ptStartCrossPoint = listTotLineInfo[stCrossLineInfo.nOffsetPrevLineIdx].ptStart;
                                }
                                else if (stCrossLineInfo.bOffsetPrevLine == true)
                                {
                                    int nNextCrossLineIdx = stCrossLineInfo.nLineIdx;
                                    while (nNextCrossLineIdx < listTotLineInfo.Count)
                                    {
                                        st_LINE_INFO stNextCrossLineInfo = listTotLineInfo[++nNextCrossLineIdx];
                                        if (stNextCrossLineInfo.bOffsetNextLine == true)
                                        {
                                            nFirstCrossLineIdx = nNextCrossLineIdx + 1;

                                            break;
                                        }
                                    }

                                    // For a first member, the end point is that of the member
                                    // where the forward walk stopped.
                                    ptEndCrossPoint = listTotLineInfo[nNextCrossLineIdx].ptEnd;
                                }

                                // The brace counts as sitting at the second line's start when
                                // GetLength of that start and the brace point, truncated, is at
                                // most Constants.nStandardNearDist. Otherwise the end point is
                                // used.
                                if ((int)GetLength(ptStartCrossPoint, listCrossBrace[nInterCrossIdx].ptBrace) <= Constants.nStandardNearDist)
                                {
                                    stBraceInfo.bCrossPointStart2 = true;
                                    stBraceInfo.ptCrossPoint2 = ptStartCrossPoint;
                                }
                                else
                                {
                                    stBraceInfo.bCrossPointStart2 = false;
                                    stBraceInfo.ptCrossPoint2 = ptEndCrossPoint;
                                }
                            }


                            // A Front position sets the front index to the first crossing, and a
                            // Back position sets the back index to it. With a second crossing, the
                            // other side is filled too; for Front the front index becomes the
                            // second crossing and the back index the first. Any other position
                            // sets back to the first crossing and, when present, front to the
                            // second.
                            if (listCrossBrace[nInterCrossIdx].eCrossLinePosition == e_DIRECTION.Front)
                            {
                                stBraceInfo.bFrontCrossLine = true;

                                stBraceInfo.nFrontCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx;
                                if (listCrossBrace[nInterCrossIdx].bCrossLine2 == true)
                                {
                                    stBraceInfo.bBackCrossLine = true;

                                    stBraceInfo.nFrontCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx2;
                                    stBraceInfo.nBackCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx;
                                }
                            }
                            else if (listCrossBrace[nInterCrossIdx].eCrossLinePosition == e_DIRECTION.Back)
                            {
                                stBraceInfo.bBackCrossLine = true;

                                stBraceInfo.nBackCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx;
                                if (listCrossBrace[nInterCrossIdx].bCrossLine2 == true)
                                {
                                    stBraceInfo.bFrontCrossLine = true;

                                    stBraceInfo.nFrontCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx2;
                                }
                            }
                            else
                            {
                                if (listCrossBrace[nInterCrossIdx].bCrossLine2 == true)
                                {
                                    stBraceInfo.bFrontCrossLine = true;

                                    stBraceInfo.nFrontCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx2;
                                }

                                stBraceInfo.bBackCrossLine = true;
                                stBraceInfo.nBackCrossLineIdx = listCrossBrace[nInterCrossIdx].nCrossLineIdx;
                            }

                            // The crossing point and its start-side flag come from the cross brace
                            // record.
                            stBraceInfo.ptCrossPoint = listCrossBrace[nInterCrossIdx].ptCrossLine;
                            stBraceInfo.bCrossPointStart = listCrossBrace[nInterCrossIdx].bCrossPointStart;


                            // Both this path and the skip path advance to the next cross brace, so
                            // each cross brace uses exactly one slot.
                            nInterCrossIdx++;
                        }
                        else if (eBackDistType == e_DIST_TYPE.dt600 && i < listTotLineInfo.Count - 1)
                        {
                            // A dt600 back brace is made only when line i is not the last in the
                            // list, since the non-run-end case reads line i + 1. The brace sits on
                            // line i itself.
                            nBraceLineIdx = i;

                            stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;

                            // Its position is the line length minus the back distance, so a
                            // 3000-long line with a back distance of 600 puts it at 2400.
                            dCalcedDist = stLineInfo.dLength - dBackDist;

                            stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                            // If the line ends a run, the back brace takes an influence zone
                            // around the line's end point, worked out the same way as the valve
                            // case.
                            if (bEnd == true)
                            {
                                double dInterCrossFrontDist = 0.0;
                                double dInterCrossBackDist = 0.0;
                                
                                int nLineSameCrossLineIdx = stLineInfo.nCrossLineIdx;
                                int nFirstCrossLineIdx = nLineSameCrossLineIdx;
                                int nLastCrossLineIdx = nLineSameCrossLineIdx;
                                int nPrevCrossLineIdx = nLineSameCrossLineIdx - 1;
                                int nNextCrossLineIdx = nLineSameCrossLineIdx + 1;
                                bool bStart1 = listTotLineInfo[nLineSameCrossLineIdx].bStart;
                                bool bEnd1 = listTotLineInfo[nLineSameCrossLineIdx].bEnd;

                                List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();
                                
                                if (listTotLineInfo[nLineSameCrossLineIdx].bOffsetPrevLine == true)
                                {
                                    nLastCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetNextLineIdx;
                                    nNextCrossLineIdx = nLastCrossLineIdx + 1;
                                    bEnd1 = listTotLineInfo[nLastCrossLineIdx].bEnd;
                                }
                                else if (listTotLineInfo[nLineSameCrossLineIdx].bOffset == true)
                                {
                                    nFirstCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetPrevLineIdx;
                                    nLastCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetNextLineIdx;
                                    nPrevCrossLineIdx = nFirstCrossLineIdx - 1;
                                    nNextCrossLineIdx = nLastCrossLineIdx + 1;
                                    bStart1 = listTotLineInfo[nFirstCrossLineIdx].bStart;
                                    bEnd1 = listTotLineInfo[nLastCrossLineIdx].bEnd;
                                }
                                else if (listTotLineInfo[nLineSameCrossLineIdx].bOffsetNextLine == true)
                                {
                                    nFirstCrossLineIdx = listTotLineInfo[nLineSameCrossLineIdx].nOffsetPrevLineIdx;
                                    nPrevCrossLineIdx = nFirstCrossLineIdx - 1;
                                    bStart1 = listTotLineInfo[nFirstCrossLineIdx].bStart;
                                }

                                for (int k = nFirstCrossLineIdx; k <= nLastCrossLineIdx; k++)
                                {
                                    if (listTotLineInfo[k].listCrossLineInfo != null)
                                    {
                                        for (int m = 0; m < listTotLineInfo[k].listCrossLineInfo.Count; m++)
                                        {
                                            if (listTotLineInfo[k].listCrossLineInfo[m].bBraceExist == true)
                                            {
                                                listCrossLine.Add(listTotLineInfo[k].listCrossLineInfo[m]);
                                            }
                                        }
                                    }
                                }

                                if (listCrossLine.Count > 0)
                                {
                                    for (int n = listCrossLine.Count - 1; n >= 0; n--)
                                    {
                                        if ((int)listCrossLine[n].dDistFromStart < (int)stLineInfo.dDistFromCrossLineStart)
                                        {
                                            dInterCrossFrontDist = (stLineInfo.dDistFromCrossLineStart - listCrossLine[n].dDistFromStart) / 2.0 + Constants.dMinMove;
                                            break;
                                        }
                                    }
                                }

                                if (dInterCrossFrontDist == 0.0)
                                {
                                    if (bStart1 != true)
                                    {
                                        if (listTotLineInfo[nPrevCrossLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                        {
                                            dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                        }
                                        else
                                        {
                                            double dTempLength = listTotLineInfo[nPrevCrossLineIdx].dLength;
                                            double dTempDist = listTotLineInfo[nPrevCrossLineIdx].dStartDist;
                                            e_DIST_TYPE eTempDistType = listTotLineInfo[nPrevCrossLineIdx].eStartDistType;

                                            if (listTotLineInfo[nPrevCrossLineIdx].bOffsetNextLine == true)
                                            {
                                                int nTempPrevIndex = listTotLineInfo[nPrevCrossLineIdx].nOffsetPrevLineIdx;
                                                dTempLength = listTotLineInfo[nPrevCrossLineIdx].dOffsetTotLength;
                                                eTempDistType = listTotLineInfo[nTempPrevIndex].eStartDistType;
                                                dTempDist = listTotLineInfo[nTempPrevIndex].dStartDist;
                                            }

                                            if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempDist) <= Constants.nStandardNearDist)
                                            {
                                                dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        dInterCrossFrontDist = stLineInfo.dDistFromCrossLineStart;
                                    }
                                }

                                if ((int)dInterCrossFrontDist > (int)Global.dHorMaxLength)
                                {
                                    dInterCrossFrontDist = dInterCrossFrontDist / 2.0 + Constants.dMinMove;
                                }

                                if (listCrossLine.Count > 0)
                                {
                                    for (int n = 0; n < listCrossLine.Count; n ++)
                                    {
                                        if ((int)listCrossLine[n].dDistFromEnd < (int)stLineInfo.dDistFromCrossLineEnd)
                                        {
                                            dInterCrossBackDist = (stLineInfo.dDistFromCrossLineEnd - listCrossLine[n].dDistFromEnd) / 2.0 + Constants.dMinMove;
                                            break;
                                        }
                                    }
                                }

                                if (dInterCrossBackDist == 0.0)
                                {
                                    if (bEnd1 != true)
                                    {
                                        if (listTotLineInfo[nNextCrossLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                                        {
                                            dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                        }
                                        else
                                        {
                                            double dTempLength = listTotLineInfo[nNextCrossLineIdx].dLength;
                                            double dTempDist = listTotLineInfo[nNextCrossLineIdx].dEndDist;
                                            e_DIST_TYPE eTempDistType = listTotLineInfo[nNextCrossLineIdx].eEndDistType;

                                            if (listTotLineInfo[nNextCrossLineIdx].bOffsetPrevLine == true)
                                            {
                                                int nTempNextLineIdx = listTotLineInfo[nNextCrossLineIdx].nOffsetNextLineIdx;
                                                dTempLength = listTotLineInfo[nNextCrossLineIdx].dOffsetTotLength;
                                                eTempDistType = listTotLineInfo[nTempNextLineIdx].eEndDistType;
                                                dTempDist = listTotLineInfo[nTempNextLineIdx].dEndDist;
                                            }

                                            if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempDist) <= Constants.nStandardNearDist)
                                            {
                                                dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        dInterCrossBackDist = stLineInfo.dDistFromCrossLineEnd;
                                    }
                                }

                                if ((int)dInterCrossBackDist > (int)Global.dHorMaxLength)
                                {
                                    dInterCrossBackDist = dInterCrossBackDist / 2.0 + Constants.dMinMove;
                                }

                                stBraceInfo.nCrossLineIdx = nLineSameCrossLineIdx;
                                stBraceInfo.ptCrossPoint = ptEnd;
                                stBraceInfo.dDistFromCrossLineStart = stLineInfo.dDistFromCrossLineStart;
                                stBraceInfo.dDistFromCrossLineEnd = stLineInfo.dDistFromCrossLineEnd;

                                stBraceInfo.dDistFromInfluStart = dInterCrossFrontDist;
                                stBraceInfo.dDistFromInfluEnd = dInterCrossBackDist;
                                stBraceInfo.dCrossLineInfluTotDist = dInterCrossFrontDist + dInterCrossBackDist;

                                stBraceInfo.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(stLineInfo.nCrossUnitIdx, stBraceInfo.ptCrossPoint
                                    , dInterCrossFrontDist, out stBraceInfo.ptInfluStart);

                                // The whole zone becomes the back distance, and the front distance
                                // is 0.
                                stBraceInfo.dBackDist = stBraceInfo.dCrossLineInfluTotDist;

                                stBraceInfo.dFrontDist = 0.0;
                            }
                            else
                            {
                                // Otherwise the back distance comes from the next line, widened to
                                // its offset group and its total length.
                                int nSameLineInfoIdx = i + 1;

                                int nSameStart = nSameLineInfoIdx;
                                int nSameEnd = nSameLineInfoIdx;

                                double dLineLength = listTotLineInfo[nSameLineInfoIdx].dLength;

                                List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();

                                if (listTotLineInfo[nSameLineInfoIdx].bOffsetPrevLine == true)
                                {
                                    nSameEnd = listTotLineInfo[nSameLineInfoIdx].nOffsetNextLineIdx;
                                    dLineLength = listTotLineInfo[nSameLineInfoIdx].dOffsetTotLength;
                                }
                                else if (listTotLineInfo[nSameLineInfoIdx].bOffset == true)
                                {
                                    nSameStart = listTotLineInfo[nSameLineInfoIdx].nOffsetPrevLineIdx;
                                    nSameEnd = listTotLineInfo[nSameLineInfoIdx].nOffsetNextLineIdx;
                                    dLineLength = listTotLineInfo[nSameLineInfoIdx].dOffsetTotLength;
                                }
                                else if (listTotLineInfo[nSameLineInfoIdx].bOffsetNextLine == true)
                                {
                                    nSameStart = listTotLineInfo[nSameLineInfoIdx].nOffsetPrevLineIdx;
                                    dLineLength = listTotLineInfo[nSameLineInfoIdx].dOffsetTotLength;
                                }

                                for (int k = nSameStart; k <= nSameEnd; k++)
                                {
                                    if (listTotLineInfo[k].listCrossLineInfo != null)
                                    {
                                        for (int m = 0; m < listTotLineInfo[k].listCrossLineInfo.Count; m++)
                                        {
                                            if (listTotLineInfo[k].listCrossLineInfo[m].bBraceExist == true)
                                            {
                                                listCrossLine.Add(listTotLineInfo[k].listCrossLineInfo[m]);
                                            }
                                        }
                                    }
                                }

                                if (listCrossLine.Count > 0)
                                {
                                    // If that group has braced crossings, the back distance is
                                    // half of the first one's distance from the group's start,
                                    // plus Constants.dMinMove.
                                    stBraceInfo.dBackDist = listCrossLine[0].dDistFromStart / 2.0 + Constants.dMinMove;
                                }
                                else
                                {
                                    // Otherwise the back distance is half the group length plus
                                    // Constants.dMinMove in two cases. One is when that length
                                    // exceeds Global.dHorMaxLength. The other is when the group
                                    // does not end a run and the line after it starts with dt600.
                                    if ((int)dLineLength > (int)Global.dHorMaxLength
                                        || (listTotLineInfo[nSameEnd].bEnd != true && listTotLineInfo[nSameEnd + 1].eStartDistType == e_DIST_TYPE.dt600))
                                    {
                                        stBraceInfo.dBackDist = dLineLength / 2.0 + Constants.dMinMove;
                                    }
                                    else if (listTotLineInfo[nSameEnd].bEnd != true)
                                    {
                                        // If the group does not end a run, the line after it
                                        // decides. An end type of dt600 with at most
                                        // Constants.nStandardNearDist left after its end distance
                                        // halves the length. For a first offset member, the
                                        // group's total length and its last member's end values
                                        // are used.
                                        st_LINE_INFO stNextSameLineInfo = listTotLineInfo[nSameEnd + 1];
                                        double dTempLength = stNextSameLineInfo.dLength;
                                        e_DIST_TYPE eTempDistType = stNextSameLineInfo.eEndDistType;
                                        double dTempEndDist = stNextSameLineInfo.dEndDist;

                                        if (listTotLineInfo[nSameEnd + 1].bOffsetPrevLine == true)
                                        {
                                            int nTempNextLineIndex = stNextSameLineInfo.nOffsetNextLineIdx;
                                            dTempLength = stNextSameLineInfo.dOffsetTotLength;
                                            eTempDistType = listTotLineInfo[nTempNextLineIndex].eEndDistType;
                                            dTempEndDist = listTotLineInfo[nTempNextLineIndex].dEndDist;
                                        }

                                        if (eTempDistType == e_DIST_TYPE.dt600 && (int)(dTempLength - dTempEndDist) <= Constants.nStandardNearDist)
                                        {
                                            stBraceInfo.dBackDist = dLineLength / 2.0 + Constants.dMinMove;
                                        }
                                        else
                                        {
                                            stBraceInfo.dBackDist = dLineLength;
                                        }
                                    }
                                    else
                                    {
                                        // When the group ends a run, its full length is the back
                                        // distance.
                                        stBraceInfo.dBackDist = dLineLength;
                                    }
                                }

                                //U와 U사이에 UNIT이 그려져서 수평관에수직직관이 붙는 경우
                                if ((int)stBraceInfo.dBackDist > (int)Global.dHorMaxLength)
                                {
                                    stBraceInfo.dBackDist = stBraceInfo.dBackDist / 2.0 + Constants.dMinMove;
                                }

                                // The front distance is the destination line's own end distance.
                                stBraceInfo.dFrontDist = dBackDist;
                            }


                            // If the brace's line is near a crossing at its end, the front or back
                            // flags follow eEndCrossDir, and the crossing point becomes that
                            // line's end crossing point.
                            if (listTotLineInfo[nBraceLineIdx].bNearEndCrossLine == true)
                            {
                                if (listTotLineInfo[nBraceLineIdx].eEndCrossDir == e_DIRECTION.Front)
                                {
                                    stBraceInfo.bFrontCrossLine = true;
                                    stBraceInfo.nFrontCrossLineIdx = listTotLineInfo[nBraceLineIdx].nNearEndCrossLineIdx;
                                }
                                else
                                {
                                    stBraceInfo.bBackCrossLine = true;
                                    stBraceInfo.nBackCrossLineIdx = listTotLineInfo[nBraceLineIdx].nNearEndCrossLineIdx;
                                }

                                stBraceInfo.ptCrossPoint = listTotLineInfo[nBraceLineIdx].ptEndCross;
                                stBraceInfo.bCrossPointStart = listTotLineInfo[nBraceLineIdx].bCrossPointStart;
                            }
                        }
                        else
                        {
                            // The slot yields no brace, and nothing is counted.
                            continue;
                        }

                        double dBraceDist = dCalcedDist;

                        // The brace is indexed by the number of braces already placed in this run,
                        // so skipped slots leave no gaps. The final pass renumbers every brace by
                        // its position in the list.
                        stBraceInfo.nIdx = nStartChangeIdx + nRealBraceCnt;
                        // This nHorBraceIdx is provisional; the final pass reassigns it.
                        stBraceInfo.nHorBraceIdx = stBraceInfo.nIdx + 1;

                        // GetUnitLineIndex receives the brace, its line index and its distance. A
                        // result of 0 or more is used as an index into the unit lines, and the out
                        // remaining distance is measured from that unit line's start point. A
                        // negative result drops the brace: it is neither inserted nor counted.
                        int nUnitLineIdx = GetUnitLineIndex(stBraceInfo, nBraceLineIdx, dBraceDist, out dRemainDist, out dFirstAngle);
                        if (nUnitLineIdx >= 0)
                        {
                            stBraceInfo.nUnitLineIdx = nUnitLineIdx;
                            stBraceInfo.nLineIdx = nBraceLineIdx;


                            Line line = listTotUnitLine[nUnitLineIdx].line;
                            Point3d ptLineStart = line.StartPoint;

                            // The unit line's own angle replaces the one from GetUnitLineIndex,
                            // and the position is computed from its start point using the
                            // remaining distance.
                            dFirstAngle = line.Angle;
                            dBraceDist = dRemainDist;

                            stBraceInfo.pt3dBrace = GetSettingPosition(dFirstAngle, dBraceDist, ptLineStart
                                , e_BRACE_TERMINAL_POSITION.start);

                            // GetBraceDir receives the unit line's layer, the brace type and the
                            // angle. Its return becomes strBraceName, and its out values fill
                            // dBraceAngle and strCaliber.
                            stBraceInfo.strBraceName = GetBraceDir(listTotUnitLine[nUnitLineIdx].strLayer
                                , stBraceInfo.eBraceType, dFirstAngle, out stBraceInfo.dBraceAngle, out stBraceInfo.strCaliber);

                            // Insert at nIdx keeps the run's braces contiguous.
                            listTotBrace.Insert(stBraceInfo.nIdx, stBraceInfo);

                            // Only inserted braces are counted, so nRealBraceCnt can be lower than
                            // nCalcBraceCnt.
                            nRealBraceCnt++;
                        }
                    }
                    
                    // This is the run's net gain or loss: 3 old braces and 5 new ones give a shift
                    // of 2 for every later line's range.
                    nBraceShift = nRealBraceCnt - nOldTotBraceCnt;

                    // The record is updated whenever the run had or gains braces; with none
                    // placed, its range becomes empty.
                    if (nRealBraceCnt > 0 || nOldTotBraceCnt > 0)
                    {
                        // The range runs from nStartChangeIdx to nStartChangeIdx + nRealBraceCnt -
                        // 1, so with no braces placed the end index is one below the start.
                        stOffsetNextLineInfo.nRealBraceCnt = nRealBraceCnt;
                        stOffsetNextLineInfo.nBraceCnt = nCalcBraceCnt;
                        stOffsetNextLineInfo.nBraceStartIdx = nStartChangeIdx;
                        stOffsetNextLineInfo.nBraceEndIdx = nStartChangeIdx + nRealBraceCnt - 1;


                        // The record is stored at the position given by its own nLineIdx, which
                        // has to match its index in the line list.
                        listTotLineInfo[stOffsetNextLineInfo.nLineIdx] = stOffsetNextLineInfo;
                    }
                }
                else
                {
                    // Lines after the changed run shift by the number of braces the run gained
                    // or lost.
                    if (i > nChangeStartIdx && stLineInfo.nBraceCnt > 0)
                    {
                        // A later line whose range was 10 to 12 moves to 12 to 14 after a shift of
                        // 2. Lines with a zero nBraceCnt are left as they are.
                        stLineInfo.nBraceStartIdx += nBraceShift;
                        stLineInfo.nBraceEndIdx += nBraceShift;

                        listTotLineInfo[i] = stLineInfo;
                    }
                }
            }

            // The final pass walks the area's whole brace list, not just the rebuilt run.
            nHorBraceIdx = 0;
            nFourBraceIdx = 0;


            int nPrevLineInfoIdx = -1;
            for (int i = 0; i < listTotBrace.Count; i++)
            {
                st_BRACE_SET_INFO stBraceInfo = listTotBrace[i];

                // Each brace's nIdx becomes its list position. Its nVerLastNo and last-brace flag
                // are cleared, and its influence zone info is reset to a new value before the
                // flags are recomputed.
                stBraceInfo.nIdx = i;
                stBraceInfo.nVerLastNo = 0;
                stBraceInfo.bLineLastBrace = false;
                stBraceInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                // A change of line index marks the previous brace as the last brace of its line.
                // The very last brace in the list is flagged after the loop.
                if (nPrevLineInfoIdx != stBraceInfo.nLineIdx && (i - 1) > -1)
                {
                    // The previous brace is read, flagged and written back by index.
                    st_BRACE_SET_INFO stPrevBraceInfo = listTotBrace[i - 1];
                    stPrevBraceInfo.bLineLastBrace = true;
                    
                    listTotBrace[i - 1] = stPrevBraceInfo;
                }

                // Both branches draw nHorBraceIdx from one counter, so it counts every brace;
                // non-horizontal braces also take the next nFourBraceIdx. For the types
                // Horizontal, FourWay, Horizontal the numbers are 0, 1 and 2, and the four-way
                // brace gets 0.
                if (stBraceInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                {
                    stBraceInfo.nHorBraceIdx = nHorBraceIdx++;
                }
                else
                {
                    stBraceInfo.nHorBraceIdx = nHorBraceIdx++;
                    stBraceInfo.nFourBraceIdx = nFourBraceIdx++;
                }

                nPrevLineInfoIdx = stBraceInfo.nLineIdx;

                listTotBrace[i] = stBraceInfo;
            }

            if (listTotBrace.Count > 0)
            {
                // The last brace in the list always ends its line, since no later brace exists to
                // mark it.
                st_BRACE_SET_INFO stLastBraceInfo = listTotBrace[listTotBrace.Count - 1];
                stLastBraceInfo.bLineLastBrace = true;
                listTotBrace[listTotBrace.Count - 1] = stLastBraceInfo;
            }

            // The rebuilt list is stored under the area name; an empty result clears the stored
            // list instead.
            if (listTotBrace.Count > 0)
            {
                if (_dicTotBrace.ContainsKey(strAreaName) == true)
                {
                    _dicTotBrace[strAreaName] = listTotBrace;
                }
                else
                {
                    _dicTotBrace.Add(strAreaName, listTotBrace);
                }
            }
            else
            {
                if (_dicTotBrace.ContainsKey(strAreaName) == true)
                {
                    _dicTotBrace[strAreaName].Clear();
                }
            }
        } //function ReSetBracePositionVerOnly
    } //class Brace
} //namespace Elletro
