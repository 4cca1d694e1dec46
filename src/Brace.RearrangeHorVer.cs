/*
 * Rebuilds the horizontal or vertical brace entries of chosen lines in one area, recomputing their
 * count, spacing and positions, and then keeps the list indices and running numbers of all later
 * braces consistent. For each requested line index it walks the area's line list: the target line
 * has its brace block removed and rebuilt, and lines after it have their brace start and end
 * indices shifted by the change in count. Lines, unit lines and braces come from three
 * dictionaries keyed by area name; they are edited in place, and the brace list is stored back at
 * the end. Positions are first laid out as distances from the line start, or from the start of a
 * merged offset run. Each is then mapped to a local position on one line, passed to
 * GetUnitLineIndex to find a unit-line segment, and turned into a point by GetSettingPosition.
 * Changes to list entries are made on a local and written back by index.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Geometry;
using Elletro;
using ZwSoft.ZwCAD.DatabaseServices;
using Elletro._7_BraceRelate;

namespace Elletro
{
    internal partial class Brace
    {
        /// <summary>
        /// 수평/수직 편수 재배치
        /// </summary>
        /// <param name="strAreaName">영역 이름</param>
        /// <param name="listLineIdx">재배치할 선분 인덱스</param>
        /// <param name="eBraceType">재배치할 편수 종류</param>
        public void ReSetBracePositionHorVer(string strAreaName, List<int> listLineIdx, e_BRACE_TYPE eBraceType)
        {
            // These empty lists are replaced by the area's stored lists once the key check passes.
            // If any key is missing, the method returns before they are used.
            List<st_BRACE_SET_INFO> listBraceInfo = new List<st_BRACE_SET_INFO>();

            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();

            // All three dictionaries must hold the area. If any one lacks it, nothing is changed
            // and the stored brace list keeps its current contents.
            if (!_dicTotLineInfo.ContainsKey(strAreaName) || !_dicTotUnitLine.ContainsKey(strAreaName) ||
                !_dicTotBrace.ContainsKey(strAreaName))
            {
                //존재하지 않으면 패쓰
                return;
            }

            // These are the stored list objects themselves, so every edit below changes the area's
            // data directly. The code treats listBraceInfo as holding the braces of all lines in
            // order, with each line owning the contiguous block from its nBraceStartIdx to its
            // nBraceEndIdx.
            listLineInfo = _dicTotLineInfo[strAreaName];
            listUnitLine = _dicTotUnitLine[strAreaName];
            listBraceInfo = _dicTotBrace[strAreaName];

            // Requested line indices are handled one after another over the same lists. A later
            // index therefore sees the counts and brace indices left by earlier passes, and
            // listing an index twice rebuilds that line again from the counts left by its first
            // pass.
            foreach (int nLineIdx in listLineIdx){

                //인덱스 조정
                int nCntGap = 0;
                // Running horizontal and vertical sequence numbers. They are recounted for every
                // line, and only the values reached on the target line are used to number its new
                // braces and every entry after its block.
                int nHorBraceIdx = 0;
                int nVerBraceIdx = 0;

                // Walks every line of the area. The target line is rebuilt, lines after it with
                // braces are shifted by nCntGap, and lines before it are left as they are. nCntGap
                // stays zero until the target line has been processed.
                for (int nLine = 0; nLine < listLineInfo.Count; nLine++)
                {
                    //비교 idx
                    nHorBraceIdx = 0;
                    // The counters restart for each line so that the target line recounts from the
                    // first brace of the area.
                    nVerBraceIdx = 0;

                    // This is a working copy of the line record. Changes to it are stored back
                    // into listLineInfo before the walk moves on, either at the end of the target
                    // branch or at the early continue in the vertical branch.
                    st_LINE_INFO stLineInfoRe = listLineInfo[nLine];

                    // Only the requested line is rebuilt here.
                    if (nLine == nLineIdx)
                    {
                        // The old number of entries in this line's block. It is compared with the
                        // new number afterwards to get nCntGap for the later lines.
                        int nBraceSetRealCnt = stLineInfoRe.nRealBraceCnt;
                        int nBraceSetStartIdx = stLineInfoRe.nBraceStartIdx;

                        // Counts the horizontal and vertical braces that sit before this line's
                        // block, so the rebuilt braces continue those sequences. It also clears
                        // the last-number fields on the earlier entries. Example: if the block
                        // starts at 5 and entries 0 to 4 are three horizontal and two vertical,
                        // new horizontal braces are numbered from 3 and new vertical ones from 2.
                        for (int i = 0; i < nBraceSetStartIdx; i++)
                        {
                            st_BRACE_SET_INFO stBraceInfo = listBraceInfo[i];

                            if(stBraceInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                nHorBraceIdx++;
                                stBraceInfo.nHorLastNo = 0;
                            }
                            else if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                // Vertical entries clear both last-number fields, while horizontal
                                // ones clear only the horizontal field.
                                nVerBraceIdx++;
                                stBraceInfo.nVerLastNo = 0;
                                stBraceInfo.nHorLastNo = 0;
                            }

                            // The changed entry is stored back by index so the cleared fields stay
                            // in the list.
                            listBraceInfo[i] = stBraceInfo;
                        }

                        //현재 선분의 수평/수직 편수 개수
                        int nHorCnt = 0;
                        int nVerCnt = 0;
                        // Counts each type within the current block. The removals below rely on
                        // the block holding its nHorCnt horizontal entries first and its nVerCnt
                        // vertical entries right after them.
                        for (int i = nBraceSetStartIdx; i <= stLineInfoRe.nBraceEndIdx; i++)
                        {
                            if (listBraceInfo[i].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                nHorCnt++;
                            else if (listBraceInfo[i].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                nVerCnt++;
                        }

                        // Working copies of the line's placement data. For a merged offset run,
                        // the start values, start flags and total length are replaced by values
                        // from the run's first line.
                        Point3d pt3dLineStart = new Point3d();
                        double dLineAngle = 0;
                        double dStartDist = stLineInfoRe.dStartDist;
                        double dEndDist = stLineInfoRe.dEndDist;
                        e_DIST_TYPE eStartDistType = stLineInfoRe.eStartDistType;
                        e_DIST_TYPE eEndDistType = stLineInfoRe.eEndDistType;
                        double dTotLength = stLineInfoRe.dLength;
                        // dOffsetPrevLength becomes the length of the run's first line.
                        // dOffsetLength becomes that length plus the bOffset lines walked over.
                        // The span checks below treat positions between the two, measured from the
                        // run start, as lying in the offset stretch. Both stay zero for a line
                        // that is not merged.
                        double dOffsetPrevLength = 0;
                        double dOffsetLength = 0;
                        bool bValveStart = stLineInfoRe.bValveStart;
                        bool bNearStart = stLineInfoRe.bNearStart;
                        bool bValveEnd = stLineInfoRe.bValveEnd;
                        bool bNearEnd = stLineInfoRe.bNearEnd;
                        bool bStart = stLineInfoRe.bStart;
                        bool bEnd = stLineInfoRe.bEnd;
                        // The line where position searches start. For a merged run it becomes the
                        // run's first line.
                        int nOffsetStartIdx = nLine;

                        //오프셋 선분이면 시작 선분까지 길이 합산
                        if (stLineInfoRe.bOffsetNextLine)
                        {
                            // A line flagged bOffsetNextLine is merged with the lines before it,
                            // back to the nearest line flagged bOffsetPrevLine. The total length,
                            // start distance and start flags then come from that first line.
                            // Example: a first line of 2000, one offset line of 500 and this line
                            // of 4000 give dTotLength 6500, dOffsetPrevLength 2000 and
                            // dOffsetLength 2500.
                            int nPrevLine = nLine;
                            // The walk ends through the break once a bOffsetPrevLine line is
                            // reached. Lines crossed before that only add their lengths.
                            while (nPrevLine >= 0)
                            {
                                nPrevLine--;
                                st_LINE_INFO stPrevLine = listLineInfo[nPrevLine];

                                if (stPrevLine.bOffsetPrevLine)
                                {
                                    dOffsetPrevLength = stPrevLine.dLength;
                                    dOffsetLength += dOffsetPrevLength;
                                    // Records the run's first line both on this line's record and
                                    // in nOffsetStartIdx, which later searches use.
                                    stLineInfoRe.nOffsetPrevLineIdx = nOffsetStartIdx = nPrevLine;
                                    dTotLength += stPrevLine.dLength;
                                    dStartDist = stPrevLine.dStartDist;
                                    eStartDistType = stPrevLine.eStartDistType;
                                    bValveStart = stPrevLine.bValveStart;
                                    bNearStart = stPrevLine.bNearStart;
                                    bStart = stPrevLine.bStart;

                                    // Applies when the line before the run's first line is
                                    // excepted from braces and is not an end, and the first line
                                    // is longer than dNearDist - 100. Under dNearDist + 300 the
                                    // start is 300 short of the first line's end, with type dt600.
                                    // Under dHorDist + 300 it is 300 short of that end, with
                                    // dt1800. Otherwise, for a start line without a valve, it is
                                    // dHorDist with dt1800. All lengths are truncated to int
                                    // before comparing.
                                    if (nPrevLine - 1 >= 0 && !listLineInfo[nPrevLine - 1].bEnd && listLineInfo[nPrevLine - 1].bExceptBrace &&
                                        (int)stPrevLine.dLength > (int)Global.dNearDist - 100)
                                    {
                                        if ((int)stPrevLine.dLength < (int)Global.dNearDist + 300)
                                        {
                                            dStartDist = stPrevLine.dLength - 300;
                                            eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        else if ((int)stPrevLine.dLength < (int)Global.dHorDist + 300)
                                        {
                                            dStartDist = stPrevLine.dLength - 300;
                                            eStartDistType = e_DIST_TYPE.dt1800;
                                        }
                                        else if (!bValveStart && bStart)
                                        {
                                            dStartDist = Global.dHorDist;
                                            eStartDistType = e_DIST_TYPE.dt1800;
                                        }
                                    }
                                    else if (dStartDist > 0 && ((int)dOffsetPrevLength < (int)dStartDist + 150 || (int)dTotLength < (int)dStartDist + 150))
                                    {
                                        // Otherwise, if the first line or the whole run is shorter
                                        // than the start distance plus 150, the start is pulled to
                                        // the middle of the first line plus Constants.dMinMove.
                                        // Example: a first line of 1000 with dStartDist 1200 gives
                                        // 500 + dMinMove.
                                        dStartDist = dOffsetPrevLength / 2 + Constants.dMinMove;
                                    }
                                    // Only the first bOffsetPrevLine line reached going back is
                                    // used.
                                    break;
                                }

                                // Intermediate lines lengthen the run. Only those flagged bOffset
                                // also widen the offset stretch.
                                dTotLength += stPrevLine.dLength;
                                if (stPrevLine.bOffset)
                                    dOffsetLength += stPrevLine.dLength;
                            }

                            // The chosen start distance and type are stored on the run's first
                            // line, and the run total on both the first and the current line. The
                            // long vertical branch later reads dOffsetTotLength from the first
                            // line.
                            st_LINE_INFO stStartLine = listLineInfo[nPrevLine];
                            stStartLine.dStartDist = dStartDist;
                            stStartLine.eStartDistType = eStartDistType;
                            stStartLine.dOffsetTotLength = stLineInfoRe.dOffsetTotLength = dTotLength;
                            listLineInfo[nPrevLine] = stStartLine;
                            // Both records are written back before any braces are rebuilt.
                            listLineInfo[nLine] = stLineInfoRe;
                        }

                        // dPos holds a position measured from the line or run start. Once a unit
                        // line is found it is replaced by dUnitPos, the position along that unit
                        // line. dMoveDist receives the extra shift that GetUnitLineIndex reports.
                        double dPos = 0;
                        double dUnitPos = 0;
                        double dMoveDist = 0;
                        int nUnitLineIdx = 0;

                        // Runs of 6000 or more are spaced from start and end distances, with span
                        // limits near offset stretches. Runs longer than Constants.nExceptLength
                        // but shorter than that are divided evenly further down. Shorter runs keep
                        // their braces, although the line record is still stored and later entries
                        // are still renumbered.
                        if ((int)dTotLength >= 6000)
                        {
                            //다음 선분이 짧으면 끝 간격을 수평 간격으로
                            if (nLine + 2 < listLineInfo.Count && !listLineInfo[nLine + 1].bEnd && !bValveEnd && !bNearEnd &&
                                !listLineInfo[nLine + 1].bOffsetPrevLine && !listLineInfo[nLine + 2].bOffsetPrevLine &&
                                (int)(listLineInfo[nLine + 1].dLength - Global.dNearDist) <= Constants.nStandardNearDist &&
                                (int)(listLineInfo[nLine + 2].dLength - Global.dNearDist) <= Constants.nStandardNearDist &&
                                listLineInfo[nLine + 1].nEndCaliber <= listLineInfo[nLine + 2].nStartCaliber && !listLineInfo[nLine + 2].bEnd)
                            {
                                // Reached when the next two lines are both short (length minus
                                // dNearDist within Constants.nStandardNearDist), neither is an end
                                // or starts an offset run, the caliber does not shrink between
                                // them, and this line has no valve or near end. The end distance
                                // then becomes dHorDist with type dt1800. The nLine + 2 bound
                                // keeps both lookups inside the list.
                                dEndDist = Global.dHorDist;
                                eEndDistType = e_DIST_TYPE.dt1800;
                            }

                            // A valve or near end on a line of 650 or less puts the end distance
                            // at half the line plus Constants.dMinMove. The length read here is
                            // that of the record's own nLineIdx, not the merged run total.
                            if ((bValveEnd || bNearEnd) && (int)listLineInfo[stLineInfoRe.nLineIdx].dLength <= 650)
                                dEndDist = listLineInfo[stLineInfoRe.nLineIdx].dLength / 2 + Constants.dMinMove;

                            // Horizontal rebuild for long runs. The spacing is computed, the old
                            // horizontal entries are removed, new ones are inserted at the block
                            // start, and the vertical entries left behind them are renumbered.
                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                stLineInfoRe.nBraceCnt = 0;
                                // The span count equals the stored horizontal count and the set
                                // count is one more, so each call stores one more horizontal
                                // brace. Example: nHorBraceCnt 3 and dTotLength 11000 with 1000 at
                                // each end give 3 spans over 9000, a raw span of 3000 that
                                // Global.IntCeiling rounds with -2, and positions 1000, 4000, 7000
                                // and 10000.
                                int nSetCnt = stLineInfoRe.nHorBraceCnt;
                                int nSpanCnt = nSetCnt - 1;
                                nSpanCnt++;
                                // A single span keeps the raw quotient; more spans use the rounded
                                // value. The last position is always pinned to dTotLength -
                                // dEndDist, so any rounding difference ends up in the last gap.
                                double dSpan = (dTotLength - dStartDist - dEndDist) / nSpanCnt;
                                if (nSpanCnt > 1)
                                    dSpan = Global.IntCeiling((dTotLength - dStartDist - dEndDist) / nSpanCnt, -2);
                                nSetCnt = nSpanCnt + 1;

                                // Removes the old horizontal entries. New entries are inserted
                                // from nBraceSetStartIdx onward, in front of the untouched
                                // vertical entries.
                                listBraceInfo.RemoveRange(nBraceSetStartIdx, nHorCnt);

                                //오프셋 구간 최대 간격 체크
                                for (int j = 0; j < nSetCnt; j++)
                                {
                                    // Walks the planned positions, with the same formula as the
                                    // placement loop, to test the offset stretch before anything
                                    // is inserted.
                                    dPos = dStartDist + dSpan * j;
                                    if (j == nSetCnt - 1)
                                        dPos = dTotLength - dEndDist;

                                    // Only runs with more than two sets and positions above zero
                                    // inside the offset stretch are tested. For a line that is not
                                    // merged both bounds are zero, so the test never applies.
                                    if (nSetCnt > 2 && (int)dPos >= (int)dOffsetPrevLength && (int)dPos <= (int)dOffsetLength && (int)dPos > 0)
                                    {
                                        // The test checks whether the span plus the distance to
                                        // either edge of the stretch plus 300 exceeds
                                        // Global.dHorMaxLength. The first position that fails
                                        // triggers one recalculation, after which the loop ends.
                                        if ((int)dSpan + (dOffsetLength - dPos + 300) > (int)Global.dHorMaxLength ||
                                            (int)dSpan + (dPos - dOffsetPrevLength + 300) > (int)Global.dHorMaxLength)
                                        {
                                            bool bAddSpan = true;
                                            if (j == 0)
                                            {
                                                // At the first position the start moves to the
                                                // middle of the run's first line plus
                                                // Constants.dMinMove. The span count becomes the
                                                // number of whole dHorMaxLength lengths in the rest,
                                                // plus one only for a remainder. Example: 9000 left
                                                // with dHorMaxLength 4000 gives 2 whole lengths and
                                                // a remainder of 1000, so 3 spans.
                                                dStartDist = listLineInfo[stLineInfoRe.nOffsetPrevLineIdx].dLength / 2 + Constants.dMinMove;
                                                nSpanCnt = (int)(dTotLength - dStartDist - dEndDist) / (int)Global.dHorMaxLength;
                                                bAddSpan = (int)(dTotLength - dStartDist - dEndDist) % (int)Global.dHorMaxLength > 0;
                                            }
                                            else if (j == nSetCnt - 1)
                                            {
                                                // At the last position the end distance moves to
                                                // half the current line plus Constants.dMinMove, and
                                                // the count is rebuilt the same way.
                                                dEndDist = listLineInfo[stLineInfoRe.nLineIdx].dLength / 2 + Constants.dMinMove;
                                                nSpanCnt = (int)(dTotLength - dStartDist - dEndDist) / (int)Global.dHorMaxLength;
                                                bAddSpan = (int)(dTotLength - dStartDist - dEndDist) % (int)Global.dHorMaxLength > 0;
                                            }

                                            // With no remainder the count is not changed, and the
                                            // scan continues with the moved start or end distance.
                                            if (!bAddSpan)
                                                continue;

                                            // A middle position always reaches this point with
                                            // bAddSpan still true, so it simply adds one span to
                                            // the existing count.
                                            nSpanCnt++;
                                            dSpan = (dTotLength - dStartDist - dEndDist) / nSpanCnt;
                                            if (nSpanCnt > 1)
                                                dSpan = Global.IntCeiling((dTotLength - dStartDist - dEndDist) / nSpanCnt, -2);
                                            nSetCnt = nSpanCnt + 1;
                                            break;
                                        }
                                    }
                                }

                                // The stored horizontal count, and for now the total, become the
                                // final set count. nRealBraceCnt restarts at zero and counts the
                                // entries actually inserted. That can be fewer than nSetCnt when a
                                // position is skipped or no unit line is found.
                                stLineInfoRe.nBraceCnt = nSetCnt;
                                stLineInfoRe.nHorBraceCnt = nSetCnt;
                                stLineInfoRe.nRealBraceCnt = 0;
                                stLineInfoRe.nBraceStartIdx = nBraceSetStartIdx;

                                // Inserts the horizontal braces one by one. Each new entry's index
                                // is the block start plus the number already inserted, so the
                                // block stays contiguous.
                                for (int j = 0; j < nSetCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = new st_BRACE_SET_INFO();
                                    stBrace.strAreaName = strAreaName;

                                    dPos = dStartDist + dSpan * j;
                                    if (j == nSetCnt - 1)
                                        dPos = dTotLength - dEndDist;

                                    // A dtNormal start type means no brace at the start distance,
                                    // so the first position is skipped and uses no sequence
                                    // number.
                                    if (j == 0 && eStartDistType == e_DIST_TYPE.dtNormal)
                                        continue;

                                    //끝 간격이 없으면 이전 편수를 마지막 편수로
                                    if (j == nSetCnt - 1 && eEndDistType == e_DIST_TYPE.dtNormal)
                                    {
                                        // With a dtNormal end type no brace is placed at the end.
                                        // Instead the last inserted entry becomes the line's last
                                        // brace, with a full span behind it, unless it already is.
                                        stBrace = listBraceInfo[nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt - 1];
                                        if (stBrace.bLineLastBrace)
                                            break;

                                        stBrace.dBackDist = dSpan;
                                        stBrace.bLineLastBrace = true;
                                        listBraceInfo[nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt - 1] = stBrace;
                                        break;
                                    }

                                    // Only the first brace carries the line's start type and only
                                    // the last one its end type. All others stay dtNormal.
                                    stBrace.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBrace.eEndDistType = e_DIST_TYPE.dtNormal;
                                    if (j == 0)
                                        stBrace.eStartDistType = eStartDistType;
                                    else if (j == nSetCnt - 1)
                                        stBrace.eEndDistType = eEndDistType;

                                    stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                    // Takes the next horizontal sequence number, continuing from
                                    // the braces before this block.
                                    stBrace.nHorBraceIdx = nHorBraceIdx++;
                                    stBrace.nHorLastNo = 0;

                                    //편수가 놓일 선분 검색
                                    int nPosLine = nLine;
                                    // Finds which line of a merged run holds dPos and the local
                                    // position on it. dAccLength ends as the run length before
                                    // that line, and dLinePos as dPos minus it. Example: lines of
                                    // 2000, 500 and 4000 with dPos 5000 give the third line,
                                    // dAccLength 2500 and dLinePos 2500. For a line that is not
                                    // merged the loop does not run, so nPosLine stays nLine and
                                    // dLinePos stays dPos.
                                    double dAccLength = 0;
                                    double dLinePos = dPos;
                                    int nSearchLine = nOffsetStartIdx;
                                    bool bMoved = false;

                                    // The loop condition does not change inside the loop. The loop
                                    // ends only through a break, once the accumulated length
                                    // reaches dPos.
                                    while (stLineInfoRe.bOffsetNextLine)
                                    {
                                        dAccLength += listLineInfo[nSearchLine].dLength;
                                        if ((int)dAccLength >= (int)dPos)
                                        {
                                            // A position that lands on an offset line is moved off
                                            // it to one side of the stretch. It goes either 300
                                            // before the end of the run's first line or 300 after
                                            // the start of the current line; on a line under 400
                                            // it goes to the middle plus Constants.dMinMove.
                                            if (listLineInfo[nSearchLine].bOffset)
                                            {
                                                if (bStart && listLineInfo[stLineInfoRe.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                {
                                                    nPosLine = nOffsetStartIdx;
                                                    if ((int)listLineInfo[nPosLine].dLength < 400)
                                                        dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                    else
                                                        dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                }
                                                else if (j == nSetCnt - 1)
                                                {
                                                    nPosLine = nLine;
                                                    if ((int)listLineInfo[nPosLine].dLength < 400)
                                                        dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                    else
                                                        dLinePos = 300;
                                                }
                                                else if (Math.Abs(dPos - listLineInfo[nOffsetStartIdx].dLength) > Math.Abs(dTotLength - listLineInfo[nLine].dLength - dPos))
                                                {
                                                    nPosLine = nLine;
                                                    dLinePos = 300;
                                                    if ((int)listLineInfo[nPosLine].dLength < 400)
                                                        dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    nPosLine = nOffsetStartIdx;
                                                    dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                    if ((int)listLineInfo[nPosLine].dLength < 400)
                                                        dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                }
                                                bMoved = true;
                                                break;
                                            }

                                            // On a normal line the brace stays where it is.
                                            // dAccLength is taken back to the length before this
                                            // line, so dLinePos, set in the previous step, is
                                            // already the local position.
                                            nPosLine = nSearchLine;
                                            dAccLength -= listLineInfo[nPosLine].dLength;
                                            break;
                                        }

                                        nSearchLine++;
                                        dLinePos = dPos - dAccLength;
                                    }

                                    // The new entry goes right after the entries already inserted
                                    // for this block.
                                    stBrace.nIdx = nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt;

                                    // The first brace's front distance is its distance from the
                                    // line or run start, and its back distance fills the rest of
                                    // the first gap, dStartDist + dSpan. When a merged run puts it
                                    // on the current line, dAccLength is added back to get a run
                                    // distance.
                                    if (j == 0)
                                    {
                                        if (bValveStart)
                                            stBrace.bValveBrace = true;
                                        else if (bNearStart)
                                            stBrace.bNearBrace = true;

                                        double dFirstSpan = dStartDist + dSpan;
                                        if (nPosLine == nLine && stLineInfoRe.bOffsetNextLine)
                                            stBrace.dFrontDist = dLinePos + dAccLength;
                                        else
                                            stBrace.dFrontDist = dLinePos;
                                        stBrace.dBackDist = dFirstSpan - stBrace.dFrontDist;
                                    }
                                    else
                                    {
                                        // A later brace takes the previous entry's back distance
                                        // as its front, unless that entry closes a line, in which
                                        // case its local position is used. Its back distance is
                                        // one span.
                                        if (stBrace.nIdx - 1 > -1 && !listBraceInfo[stBrace.nIdx - 1].bLineLastBrace)
                                            stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                        else
                                            stBrace.dFrontDist = dLinePos;
                                        stBrace.dBackDist = dSpan;
                                    }

                                    // The last brace's front is what remains of the run after this
                                    // block's inserted fronts and the end distance, so the gaps
                                    // add up to dTotLength. Example: a run of 11000, fronts 1000,
                                    // 3000 and 3000, and an end distance of 1000 give 3000. The
                                    // previous entry's back is set to match unless it closes a
                                    // line.
                                    if (j == nSetCnt - 1)
                                    {
                                        if (bValveEnd)
                                            stBrace.bValveBrace = true;
                                        else if (bNearEnd)
                                            stBrace.bNearBrace = true;

                                        double dSumFront = 0;
                                        for (int k = 0; k < stLineInfoRe.nRealBraceCnt; k++)
                                            dSumFront += listBraceInfo[k + stLineInfoRe.nBraceStartIdx].dFrontDist;

                                        stBrace.dFrontDist = dTotLength - dSumFront - dEndDist;
                                        stBrace.dBackDist = dEndDist;

                                        // The brace is marked as the line's last brace only when
                                        // an entry exists before it in the list.
                                        if (stBrace.nIdx - 1 > -1)
                                        {
                                            st_BRACE_SET_INFO stPrev = listBraceInfo[stBrace.nIdx - 1];
                                            if (!stPrev.bLineLastBrace)
                                            {
                                                stPrev.dBackDist = stBrace.dFrontDist;
                                                listBraceInfo[stBrace.nIdx - 1] = stPrev;
                                            }
                                            stBrace.bLineLastBrace = true;
                                        }
                                    }

                                    //오프셋 구간을 피해 이동한 경우
                                    if (j > 0 && bMoved)
                                    {
                                        // A brace other than the first that was moved off an
                                        // offset line shifts its front and back by the move. Moved
                                        // to the first line, the move is dPos - dLinePos, because
                                        // local positions there equal run positions. Moved to the
                                        // current line, the shift is dAccLength + dLinePos - dPos,
                                        // where dAccLength still includes the offset line.
                                        // Example: dPos 2200 moved to 1700 shortens the front by
                                        // 500 and lengthens the back by 500.
                                        stBrace.bMove = true;
                                        if (nPosLine == nOffsetStartIdx)
                                        {
                                            if (dStartDist == 0)
                                            {
                                                stBrace.dFrontDist -= dPos - dLinePos;
                                                stBrace.dBackDist += dPos - dLinePos;
                                            }
                                            else
                                            {
                                                stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist - (dPos - dLinePos);
                                                stBrace.dBackDist += dPos - dLinePos;
                                            }
                                        }
                                        else
                                        {
                                            stBrace.dFrontDist = dAccLength + dLinePos - dPos + listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                            stBrace.dBackDist -= dAccLength + dLinePos - dPos;
                                        }

                                        // The previous entry's back is aligned with the new front,
                                        // except for the second brace when dStartDist is zero.
                                        if (j > 1 || (j == 1 && dStartDist > 0))
                                        {
                                            st_BRACE_SET_INFO stPrev = listBraceInfo[stBrace.nIdx - 1];
                                            stPrev.dBackDist = stBrace.dFrontDist;
                                            listBraceInfo[stBrace.nIdx - 1] = stPrev;
                                        }
                                    }

                                    // GetUnitLineIndex maps the line and local position to an
                                    // entry of listUnitLine. It returns the position along that
                                    // unit line in dUnitPos and a further shift in dMoveDist. A
                                    // negative index means the brace is not inserted and
                                    // nRealBraceCnt does not grow.
                                    nUnitLineIdx = GetUnitLineIndex(stBrace, nPosLine, dLinePos, out dUnitPos, out dMoveDist);
                                    if (nUnitLineIdx >= 0)
                                    {
                                        stBrace.nUnitLineIdx = nUnitLineIdx;
                                        stBrace.nLineIdx = nPosLine;

                                        Line lineUnit = listUnitLine[nUnitLineIdx].line;
                                        pt3dLineStart = lineUnit.StartPoint;
                                        dLineAngle = lineUnit.Angle;
                                        dPos = dUnitPos;

                                        // Applies when the entry returned by GetPrevBraceIdx was
                                        // moved and lies on the same line, or when the entry just
                                        // before lies inside this merged run. That entry's back is
                                        // then set to this brace's front and its moved flag is
                                        // cleared, so both describe the same gap.
                                        int nPrevIdx = GetPrevBraceIdx(stBrace.eBraceType, stBrace.nIdx, listBraceInfo);
                                        if (nPrevIdx > -1 && listBraceInfo[nPrevIdx].bMove)
                                        {
                                            if (listBraceInfo[nPrevIdx].nLineIdx == stBrace.nLineIdx ||
                                                (listBraceInfo[nPrevIdx].nLineIdx != stBrace.nLineIdx && stLineInfoRe.bOffsetNextLine &&
                                                 listBraceInfo[stBrace.nIdx - 1].nLineIdx >= stLineInfoRe.nOffsetPrevLineIdx))
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist = stBrace.dFrontDist;
                                                stPrev.bMove = false;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        // A move that is nonzero after truncation to int shifts
                                        // this brace. Unless the previous entry closes a line,
                                        // that entry's back is lengthened by the same amount. For
                                        // the first brace the start distance becomes the unit
                                        // position.
                                        if ((int)dMoveDist != 0)
                                        {
                                            if (j == 0)
                                                dStartDist = dUnitPos;

                                            stBrace.dFrontDist += dMoveDist;
                                            stBrace.dBackDist -= dMoveDist;
                                            stBrace.bMove = true;

                                            if (nPrevIdx > -1 && !listBraceInfo[nPrevIdx].bLineLastBrace)
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist += dMoveDist;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        // The point comes from GetSettingPosition using the unit
                                        // line's angle, its start point and the unit position.
                                        // GetBraceDir derives the name, angle and caliber from the
                                        // unit line's layer, the type and the angle.
                                        stBrace.pt3dBrace = GetSettingPosition(dLineAngle, dPos, pt3dLineStart, e_BRACE_TERMINAL_POSITION.start);
                                        stBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stBrace.eBraceType, dLineAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);

                                        // Inserting moves every later entry, including this
                                        // block's vertical ones, up by one index.
                                        listBraceInfo.Insert(stBrace.nIdx, stBrace);
                                        stLineInfoRe.nRealBraceCnt += 1;
                                    }
                                }

                                //뒤에 남은 수직편수 번호 재설정
                                nHorCnt = stLineInfoRe.nRealBraceCnt;
                                // The untouched vertical entries now start right after the
                                // inserted horizontals, and nHorCnt holds the number actually
                                // inserted. Each vertical entry gets nIdx raised by one and
                                // continues the vertical sequence, with nVerLastNo set to the
                                // running count.
                                int nVerStartIdx = nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt;
                                for (int j = 0; j < nVerCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = listBraceInfo[nVerStartIdx + j];
                                    stBrace.nIdx++;
                                    stBrace.nVerBraceIdx = nVerBraceIdx++;
                                    stBrace.nVerLastNo = nVerBraceIdx;
                                    stBrace.nHorLastNo = 0;
                                    listBraceInfo[nVerStartIdx + j] = stBrace;
                                    stLineInfoRe.nRealBraceCnt += 1;
                                }

                                // The total becomes the horizontal count plus the stored vertical
                                // count, and the end index covers both kinds of entry.
                                stLineInfoRe.nBraceCnt += stLineInfoRe.nVerBraceCnt;
                                stLineInfoRe.nBraceEndIdx = stLineInfoRe.nBraceStartIdx + stLineInfoRe.nRealBraceCnt - 1;
                            }
                            else if (eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                // Vertical rebuild for long runs. Braces sit on a grid of half
                                // spans, and alternate points are left out so neighbouring braces
                                // end up two half spans apart. For a merged run the start flags
                                // and total length come from the run's first line, with the total
                                // read from the dOffsetTotLength stored earlier in this call.
                                int nFirstLine = stLineInfoRe.nLineIdx;
                                if (stLineInfoRe.bOffsetNextLine)
                                {
                                    nFirstLine = stLineInfoRe.nOffsetPrevLineIdx;
                                    bStart = listLineInfo[nFirstLine].bStart;
                                    bValveStart = listLineInfo[nFirstLine].bValveStart;
                                    dTotLength = listLineInfo[nFirstLine].dOffsetTotLength;
                                }

                                //앞뒤 선분과 연결되는 수직편수 여부
                                bool bPrevLink = false;
                                bool bNextLink = false;

                                // bPrevLink is set when the run is not a start and the line before
                                // it takes braces and ends with dt600, meaning the verticals
                                // continue from that line.
                                if (!bStart && !listLineInfo[nFirstLine - 1].bExceptBrace && listLineInfo[nFirstLine - 1].eEndDistType == e_DIST_TYPE.dt600)
                                    bPrevLink = true;

                                // bNextLink is set when this line is not an end and the next line
                                // takes braces and starts with dt600, unless that next line is an
                                // end no longer than Constants.nExceptLength. It is also set when
                                // the next line has a valve or near end, a start caliber at least
                                // this line's end caliber, a length within nStandardNearDist of
                                // that end gap, and no offset start.
                                if (!bEnd && !listLineInfo[stLineInfoRe.nLineIdx + 1].bExceptBrace && listLineInfo[stLineInfoRe.nLineIdx + 1].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    if ((int)listLineInfo[stLineInfoRe.nLineIdx + 1].dLength <= Constants.nExceptLength && listLineInfo[stLineInfoRe.nLineIdx + 1].bEnd)
                                        bNextLink = false;
                                    else
                                        bNextLink = true;
                                }
                                else if (!bEnd && !listLineInfo[stLineInfoRe.nLineIdx + 1].bExceptBrace)
                                {
                                    if (listLineInfo[stLineInfoRe.nLineIdx + 1].bValveEnd || listLineInfo[stLineInfoRe.nLineIdx + 1].bNearEnd)
                                    {
                                        if (listLineInfo[stLineInfoRe.nLineIdx + 1].nStartCaliber >= listLineInfo[stLineInfoRe.nLineIdx].nEndCaliber)
                                        {
                                            double dEndGap = listLineInfo[stLineInfoRe.nLineIdx + 1].bValveEnd ? Global.dValveDist : Global.dNearDist;
                                            if ((int)(listLineInfo[stLineInfoRe.nLineIdx + 1].dLength - dEndGap) <= Constants.nStandardNearDist &&
                                                !listLineInfo[stLineInfoRe.nLineIdx + 1].bOffsetPrevLine)
                                                bNextLink = true;
                                            else
                                                bNextLink = false;
                                        }
                                    }
                                }

                                // dVerLength is the stretch that holds the grid. The start
                                // distance is left out for a valve or near start, and the end
                                // distance for a valve or near end.
                                double dVerLength = dTotLength;
                                if (bValveStart || bNearStart)
                                    dVerLength = dTotLength - dStartDist;
                                if (bValveEnd || bNearEnd)
                                    dVerLength -= dEndDist;

                                // nVerSetCnt is the number of braces, nDivCnt the number of
                                // half-span divisions of dVerLength, and nPosCnt the number of
                                // grid points walked. Each case below sets a baseline from
                                // Global.dVerMaxLength, or from dHorMaxLength for the first
                                // stretch when only one side is linked or fixed.
                                int nVerSetCnt = 0;
                                int nDivCnt = 0;
                                int nPosCnt = 0;

                                // Valve or near start continuing into the next line: one set per
                                // started dVerMaxLength beyond the first, plus two. Example:
                                // dVerLength 7000 with dVerMaxLength 3000 leaves 4000, which needs
                                // 2 more, giving 4 sets, 4 points and 6 divisions.
                                if ((bValveStart || bNearStart) && bNextLink)
                                {
                                    int nRemain = (int)(dVerLength - Global.dVerMaxLength);
                                    if (nRemain > 0)
                                    {
                                        nDivCnt = nRemain / (int)Global.dVerMaxLength;
                                        if (nRemain % (int)Global.dVerMaxLength > 0)
                                            nDivCnt++;
                                        nVerSetCnt = nDivCnt + 2;
                                        nPosCnt = nDivCnt * 2;
                                        nDivCnt = nDivCnt * 2 + 2;
                                    }
                                    else
                                    {
                                        nVerSetCnt = 1;
                                        nDivCnt = 1;
                                        nPosCnt = 1;
                                    }
                                }
                                else if (bPrevLink && bNextLink)
                                {
                                    // Linked on both sides uses the same counts. A length within
                                    // dVerMaxLength leaves all three counts at zero.
                                    int nRemain = (int)(dVerLength - Global.dVerMaxLength);
                                    if (nRemain > 0)
                                    {
                                        nDivCnt = nRemain / (int)Global.dVerMaxLength;
                                        if (nRemain % (int)Global.dVerMaxLength > 0)
                                            nDivCnt++;
                                        nVerSetCnt = nDivCnt + 2;
                                        nPosCnt = nDivCnt * 2;
                                        nDivCnt = nDivCnt * 2 + 2;
                                    }
                                }
                                else if (bPrevLink || bNextLink)
                                {
                                    // Linked on one side only: the first dHorMaxLength needs one
                                    // set and each started dVerMaxLength beyond it adds one. The
                                    // point count is one lower for a next link than for a previous
                                    // link.
                                    int nRemain = (int)(dVerLength - Global.dHorMaxLength);
                                    int nExtraCnt = 0;
                                    if (nRemain > 0)
                                    {
                                        nExtraCnt = nRemain / (int)Global.dVerMaxLength;
                                        if (nRemain % (int)Global.dVerMaxLength > 0)
                                            nExtraCnt++;
                                        nVerSetCnt = nExtraCnt + 1;
                                        nDivCnt = nExtraCnt * 2 + 1;
                                    }

                                    if (bPrevLink)
                                        nPosCnt = nExtraCnt * 2;
                                    else
                                        nPosCnt = nExtraCnt * 2 - 1;
                                }
                                else if ((bValveStart || bNearStart) && (bValveEnd || bNearEnd))
                                {
                                    // Fixed gaps at both ends work like the start-plus-next-link
                                    // case, except that the point count also includes both end
                                    // points. Within dVerMaxLength this gives two sets, one at
                                    // each end.
                                    int nRemain = (int)(dVerLength - Global.dVerMaxLength);
                                    if (nRemain > 0)
                                    {
                                        nDivCnt = nRemain / (int)Global.dVerMaxLength;
                                        if (nRemain % (int)Global.dVerMaxLength > 0)
                                            nDivCnt++;
                                        nVerSetCnt = nDivCnt + 2;
                                        nPosCnt = nDivCnt * 2 + 2;
                                        nDivCnt = nDivCnt * 2 + 2;
                                    }
                                    else
                                    {
                                        nVerSetCnt = 2;
                                        nDivCnt = 2;
                                        nPosCnt = 2;
                                    }
                                }
                                else if (bValveStart || bNearStart)
                                {
                                    // A valve or near start alone is counted like the one-sided
                                    // link, with one set and one point when the length fits in
                                    // dHorMaxLength.
                                    int nRemain = (int)(dVerLength - Global.dHorMaxLength);
                                    int nExtraCnt = 0;
                                    if (nRemain > 0)
                                    {
                                        nExtraCnt = nRemain / (int)Global.dVerMaxLength;
                                        if (nRemain % (int)Global.dVerMaxLength > 0)
                                            nExtraCnt++;
                                        nVerSetCnt = nExtraCnt + 1;
                                        nDivCnt = nExtraCnt * 2 + 1;
                                        nPosCnt = nExtraCnt * 2 + 1;
                                    }
                                    else
                                    {
                                        nVerSetCnt = 1;
                                        nDivCnt = 1;
                                        nPosCnt = 1;
                                    }
                                }
                                else if (bValveEnd || bNearEnd)
                                {
                                    // A valve or near end alone uses the same counts.
                                    int nRemain = (int)(dVerLength - Global.dHorMaxLength);
                                    int nExtraCnt = 0;
                                    if (nRemain > 0)
                                    {
                                        nExtraCnt = nRemain / (int)Global.dVerMaxLength;
                                        if (nRemain % (int)Global.dVerMaxLength > 0)
                                            nExtraCnt++;
                                        nVerSetCnt = nExtraCnt + 1;
                                        nDivCnt = nExtraCnt * 2 + 1;
                                        nPosCnt = nExtraCnt * 2 + 1;
                                    }
                                    else
                                    {
                                        nVerSetCnt = 1;
                                        nDivCnt = 1;
                                        nPosCnt = 1;
                                    }
                                }
                                else
                                {
                                    // With no link and no fixed end there is one set per started
                                    // dVerMaxLength. The divisions are twice the sets and the
                                    // points one fewer than the divisions. Example: dVerLength
                                    // 10000 with dVerMaxLength 3000 gives 4 sets, 8 divisions and
                                    // 7 points.
                                    nDivCnt = (int)dVerLength / (int)Global.dVerMaxLength;
                                    if ((int)dVerLength % (int)Global.dVerMaxLength > 0)
                                        nDivCnt++;
                                    nVerSetCnt = nDivCnt;
                                    nPosCnt = nDivCnt * 2 - 1;
                                    nDivCnt *= 2;
                                }

                                //설정된 수직편수 개수 반영
                                int nAddCnt = stLineInfoRe.nVerBraceCnt - nVerSetCnt;
                                // The baseline is overridden so that the result is the stored
                                // count plus one, and each set added or removed changes the
                                // divisions and points by two. Continuing the example with
                                // nVerBraceCnt 4: one set is added, giving 10 divisions, a raw
                                // half span of 1000, 5 sets and 9 points.
                                nAddCnt++;
                                nDivCnt += nAddCnt * 2;
                                double dVerSpan = dVerLength / nDivCnt;
                                if (nDivCnt > 1)
                                    dVerSpan = Global.IntCeiling(dVerLength / nDivCnt, -2);
                                nVerSetCnt = stLineInfoRe.nVerBraceCnt + 1;
                                nPosCnt += nAddCnt * 2;

                                // If the resulting count is zero, the line record is stored and
                                // the rest of this line's handling is skipped for this pass. That
                                // includes renumbering later entries, so nCntGap stays zero.
                                if (nVerSetCnt == 0)
                                {
                                    listLineInfo[nLine] = stLineInfoRe;
                                    continue;
                                }

                                // Removes the old vertical entries, which follow this line's
                                // horizontal ones.
                                listBraceInfo.RemoveRange(nBraceSetStartIdx + nHorCnt, nVerCnt);

                                //오프셋 구간 최대 간격 체크
                                for (int j = 0; j < nPosCnt; j++)
                                {
                                    // Applies the offset-stretch check to the same grid points the
                                    // placement loop uses. The first over-long gap adds one set
                                    // (two divisions and two points), recomputes the half span and
                                    // stops. For a line that is not merged both bounds are zero,
                                    // so only a point that truncates to zero could match.
                                    bool bSkip = false;
                                    if (bValveStart || bNearStart)
                                    {
                                        if (j == 0)
                                            dPos = dStartDist;
                                        else if (j == nPosCnt - 1 && (bValveEnd || bNearEnd))
                                            dPos = dTotLength - dEndDist;
                                        else
                                        {
                                            dPos = dStartDist + dVerSpan * j;
                                            bSkip = bPrevLink ? j % 2 == 0 : j % 2 == 1;
                                        }
                                    }
                                    else if (j == nPosCnt - 1 && (bValveEnd || bNearEnd))
                                    {
                                        dPos = dTotLength - dEndDist;
                                    }
                                    else
                                    {
                                        dPos = dVerSpan * (j + 1);
                                        bSkip = bPrevLink ? j % 2 == 0 : j % 2 == 1;
                                    }

                                    if (bSkip)
                                        continue;

                                    if ((int)dPos >= (int)dOffsetPrevLength && (int)dPos <= (int)dOffsetLength)
                                    {
                                        if ((int)dVerSpan + (dOffsetLength - dPos + 300) > (int)Global.dHorMaxLength ||
                                            (int)dVerSpan + (dPos - dOffsetPrevLength + 300) > (int)Global.dHorMaxLength)
                                        {
                                            nDivCnt += 2;
                                            nPosCnt += 2;
                                            dVerSpan = dVerLength / nDivCnt;
                                            if (nDivCnt > 1)
                                                dVerSpan = Global.IntCeiling(dVerLength / nDivCnt, -2);
                                            nVerSetCnt++;
                                            break;
                                        }
                                    }
                                }

                                // Totals are set before placement. nRealBraceCnt starts at the
                                // horizontal count so that new indices follow the horizontal
                                // entries.
                                stLineInfoRe.nBraceCnt = stLineInfoRe.nHorBraceCnt + nVerSetCnt;
                                stLineInfoRe.nVerBraceCnt = nVerSetCnt;
                                stLineInfoRe.nRealBraceCnt = nHorCnt;

                                // dFront accumulates the half spans since the last placed brace.
                                // dShift carries a 50 back-shift of the previous brace into the
                                // next front. bVerStarted records whether the first vertical of
                                // the sequence has been met.
                                double dFront = 0;
                                double dShift = 0;
                                bool bVerStarted = false;

                                // Placement walks the same grid points as the check, and skipped
                                // points only add to dFront.
                                for (int j = 0; j < nPosCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = new st_BRACE_SET_INFO();
                                    stBrace.strAreaName = strAreaName;

                                    bool bSkip = false;
                                    if (bValveStart || bNearStart)
                                    {
                                        // With a valve or near start, the first point is the start
                                        // distance itself and the brace is flagged for the valve
                                        // or near case. A last point behind a valve or near end
                                        // sits at dTotLength - dEndDist and takes what is left
                                        // after the interior points as its front.
                                        if (j == 0)
                                        {
                                            if (bValveStart)
                                                stBrace.bValveBrace = true;
                                            else if (bNearStart)
                                                stBrace.bNearBrace = true;

                                            dFront = dStartDist;
                                            dPos = dStartDist;
                                        }
                                        else if (j == nPosCnt - 1 && (bValveEnd || bNearEnd))
                                        {
                                            dPos = dTotLength - dEndDist;
                                            dFront = dTotLength - dStartDist - dVerSpan * (j - 1) - dEndDist;
                                        }
                                        else
                                        {
                                            dPos = dStartDist + dVerSpan * j;
                                            dFront += dVerSpan;
                                            bSkip = bPrevLink ? j % 2 == 0 : j % 2 == 1;
                                        }
                                    }
                                    else if (j == nPosCnt - 1 && (bValveEnd || bNearEnd))
                                    {
                                        dPos = dTotLength - dEndDist;
                                        if (j > 0)
                                            dFront = dTotLength - dStartDist - dVerSpan * (j - 1) - dEndDist;
                                        else
                                            dFront = dTotLength - dEndDist;
                                    }
                                    else
                                    {
                                        // Without a fixed start the grid begins one half span in.
                                        // With bPrevLink the even points are skipped, and the
                                        // first of them sets bVerStarted, so no brace on this line
                                        // is flagged as a vertical start. Otherwise the odd points
                                        // are skipped. Example: a half span of 1000 with no link
                                        // puts braces at 1000, 3000, 5000, 7000 and 9000.
                                        dPos = dVerSpan * (j + 1);
                                        dFront += dVerSpan;
                                        if (bPrevLink)
                                        {
                                            if (j % 2 == 0)
                                            {
                                                bVerStarted = true;
                                                bSkip = true;
                                            }
                                        }
                                        else
                                        {
                                            bSkip = j % 2 == 1;
                                        }
                                    }

                                    if (bSkip)
                                        continue;

                                    stBrace.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBrace.eEndDistType = e_DIST_TYPE.dtNormal;

                                    //첫 수직편수
                                    if (!bVerStarted)
                                    {
                                        // The first placed brace opens the vertical sequence.
                                        // After a valve or near start it carries dt600 as its
                                        // start type.
                                        bVerStarted = true;
                                        stBrace.bVerticalStart = true;
                                        if (bValveStart || bNearStart)
                                            stBrace.eStartDistType = e_DIST_TYPE.dt600;
                                    }

                                    // The front is the accumulated distance plus any shift left by
                                    // the previous brace. The default back is two half spans,
                                    // reaching the next placed brace. Example: braces at 1000 and
                                    // 3000 get fronts of 1000 and 2000.
                                    stBrace.dFrontDist = dFront + dShift;
                                    dShift = 0;
                                    dFront = 0;
                                    stBrace.dBackDist = dVerSpan * 2;

                                    //마지막 수직편수
                                    if (j == nPosCnt - 1)
                                    {
                                        // Without a next link the last brace closes the vertical
                                        // sequence. Behind a valve or near end its back is the end
                                        // distance, with dt600. Otherwise its back is what is left
                                        // of dTotLength after all vertical fronts in this block,
                                        // its own included. Example: fronts of 1000 plus four of
                                        // 2000 in a 10000 run leave a back of 1000.
                                        if (!bNextLink)
                                        {
                                            if (bValveEnd || bNearEnd)
                                            {
                                                if (bValveEnd)
                                                    stBrace.bValveBrace = true;
                                                else if (bNearEnd)
                                                    stBrace.bNearBrace = true;

                                                stBrace.dBackDist = dEndDist;
                                                stBrace.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                            else
                                            {
                                                stBrace.dBackDist = dVerSpan;
                                                if (nDivCnt > 1)
                                                {
                                                    double dSumFront = 0;
                                                    for (int k = 0; k < stLineInfoRe.nRealBraceCnt - nHorCnt; k++)
                                                        dSumFront += listBraceInfo[k + stLineInfoRe.nBraceStartIdx + nHorCnt].dFrontDist;
                                                    dSumFront += stBrace.dFrontDist;

                                                    // A zero sum falls back to one half span. With
                                                    // bPrevLink and no vertical placed yet, the sum is
                                                    // taken as two half spans.
                                                    if (dSumFront == 0)
                                                        dSumFront = dVerSpan;
                                                    if (bPrevLink && stLineInfoRe.nRealBraceCnt - nHorCnt == 0)
                                                        dSumFront = dVerSpan * 2;

                                                    stBrace.dBackDist = dTotLength - dSumFront;
                                                }
                                            }
                                            stBrace.bVerticalEnd = true;
                                        }
                                        else
                                        {
                                            // With a next link the last brace is not flagged as
                                            // the end. Its back still runs to the end of the run,
                                            // so the gap continues into the next line.
                                            stBrace.dBackDist = dVerSpan;
                                            if (nDivCnt > 1)
                                            {
                                                double dSumFront = 0;
                                                for (int k = 0; k < stLineInfoRe.nRealBraceCnt - nHorCnt; k++)
                                                    dSumFront += listBraceInfo[k + stLineInfoRe.nBraceStartIdx + nHorCnt].dFrontDist;
                                                dSumFront += stBrace.dFrontDist;

                                                if (dSumFront == 0)
                                                    dSumFront = dVerSpan;

                                                stBrace.dBackDist = dTotLength - dSumFront;
                                            }
                                        }
                                    }

                                    stBrace.eBraceType = e_BRACE_TYPE.VerticalBrace;
                                    // Continues the vertical sequence; nVerLastNo holds the count
                                    // reached so far.
                                    stBrace.nVerBraceIdx = nVerBraceIdx++;
                                    stBrace.nVerLastNo = nVerBraceIdx;

                                    //편수가 놓일 선분 검색
                                    int nPosLine = nLine;
                                    // Uses the same search for the holding line as the horizontal
                                    // branch. An offset hit here is only moved to the nearer side,
                                    // with no special case for a short start line or for the last
                                    // brace.
                                    double dAccLength = 0;
                                    double dLinePos = dPos;
                                    int nSearchLine = nOffsetStartIdx;
                                    bool bMoved = false;

                                    while (stLineInfoRe.bOffsetNextLine)
                                    {
                                        dAccLength += listLineInfo[nSearchLine].dLength;
                                        if ((int)dAccLength >= (int)dPos)
                                        {
                                            if (listLineInfo[nSearchLine].bOffset)
                                            {
                                                if (Math.Abs(dPos - listLineInfo[nOffsetStartIdx].dLength) > Math.Abs(dTotLength - listLineInfo[nLine].dLength - dPos))
                                                {
                                                    nPosLine = nLine;
                                                    dLinePos = 300;
                                                    if ((int)listLineInfo[nPosLine].dLength < 400)
                                                        dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    nPosLine = nOffsetStartIdx;
                                                    dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                    if ((int)listLineInfo[nPosLine].dLength < 400)
                                                        dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                }
                                                bMoved = true;
                                                break;
                                            }

                                            nPosLine = nSearchLine;
                                            dAccLength -= listLineInfo[nPosLine].dLength;
                                            break;
                                        }

                                        nSearchLine++;
                                        dLinePos = dPos - dAccLength;
                                    }

                                    // The index right after the entries already in this block. The
                                    // previous index is looked up before the move handling so that
                                    // both steps can update that entry.
                                    stBrace.nIdx = nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt;
                                    int nPrevIdx = GetPrevBraceIdx(stBrace.eBraceType, stBrace.nIdx, listBraceInfo);

                                    // Moved to the first line, the front shrinks by the move and
                                    // the back grows by it. Moved to the current line, the front
                                    // changes by dAccLength - dPos + dLinePos and the back keeps
                                    // the pair's original sum.
                                    if (bMoved)
                                    {
                                        stBrace.bMove = true;
                                        if (nPosLine == nOffsetStartIdx)
                                        {
                                            stBrace.dFrontDist -= dPos - dLinePos;
                                            stBrace.dBackDist += dPos - dLinePos;
                                        }
                                        else
                                        {
                                            double dTotDist = stBrace.dFrontDist + stBrace.dBackDist;
                                            stBrace.dFrontDist += dAccLength - dPos + dLinePos;
                                            stBrace.dBackDist = dTotDist - stBrace.dFrontDist;
                                        }

                                        // The previous back is aligned only when this brace is not
                                        // the vertical end and the previous entry is not the last
                                        // entry of its own line's block.
                                        if (nPrevIdx > -1 && !stBrace.bVerticalEnd && nPrevIdx != listLineInfo[listBraceInfo[nPrevIdx].nLineIdx].nBraceEndIdx)
                                        {
                                            st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                            stPrev.dBackDist = stBrace.dFrontDist;
                                            listBraceInfo[nPrevIdx] = stPrev;
                                        }
                                    }
                                    else if (!stLineInfoRe.bOffsetNextLine)
                                    {
                                        dLinePos = dPos;
                                    }

                                    // As for horizontals, a negative unit-line index drops the
                                    // brace and nRealBraceCnt does not grow.
                                    nUnitLineIdx = GetUnitLineIndex(stBrace, nPosLine, dLinePos, out dUnitPos, out dMoveDist);
                                    if (nUnitLineIdx >= 0)
                                    {
                                        stBrace.nUnitLineIdx = nUnitLineIdx;
                                        stBrace.nLineIdx = nPosLine;

                                        Line lineUnit = listUnitLine[nUnitLineIdx].line;
                                        pt3dLineStart = lineUnit.StartPoint;
                                        dLineAngle = lineUnit.Angle;
                                        dPos = dUnitPos;

                                        // A moved previous entry on the same line, or inside this
                                        // merged run, shares its gap with this brace and loses its
                                        // moved flag, as in the horizontal branch.
                                        if (nPrevIdx > -1 && listBraceInfo[nPrevIdx].bMove)
                                        {
                                            if (listBraceInfo[nPrevIdx].nLineIdx == stBrace.nLineIdx ||
                                                (listBraceInfo[nPrevIdx].nLineIdx != stBrace.nLineIdx && stLineInfoRe.bOffsetNextLine &&
                                                 listBraceInfo[stBrace.nIdx - 1].nLineIdx >= stLineInfoRe.nOffsetPrevLineIdx))
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist = stBrace.dFrontDist;
                                                stPrev.bMove = false;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        // dMoveDist is handled as for horizontals, except that the
                                        // previous entry keeps its back when it is a vertical end.
                                        if ((int)dMoveDist != 0)
                                        {
                                            if (j == 0)
                                                dStartDist = dUnitPos;

                                            stBrace.dFrontDist += dMoveDist;
                                            stBrace.dBackDist -= dMoveDist;
                                            stBrace.bMove = true;

                                            if (nPrevIdx > -1 && !listBraceInfo[nPrevIdx].bVerticalEnd)
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist += dMoveDist;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        stBrace.pt3dBrace = GetSettingPosition(dLineAngle, dPos, pt3dLineStart, e_BRACE_TERMINAL_POSITION.start);

                                        //수평편수와 겹치면 50 이동
                                        for (int k = stLineInfoRe.nBraceStartIdx; k <= stLineInfoRe.nBraceStartIdx + nHorCnt; k++)
                                        {
                                            // Compares the brace point with the horizontal entries
                                            // at the start of this block, stopping at the first
                                            // entry of another type. A horizontal brace closer
                                            // than 50, by GetLength truncated to int, pushes this
                                            // brace 50 back along the unit line.
                                            if (listBraceInfo[k].eBraceType != e_BRACE_TYPE.HorizontalBrace)
                                                break;

                                            if ((int)GetLength(listBraceInfo[k].pt3dBrace, stBrace.pt3dBrace) < 50)
                                            {
                                                // dShift is kept so the next placed brace's front
                                                // regains the 50. The last brace is not flagged as
                                                // moved, and a previous entry that is not a vertical
                                                // end loses 50 from its back.
                                                dShift = 50;
                                                stBrace.dFrontDist -= dShift;
                                                stBrace.dBackDist += dShift;
                                                if (j < nPosCnt - 1)
                                                    stBrace.bMove = true;

                                                stBrace.pt3dBrace = GetSettingPosition(dLineAngle, dPos - dShift, pt3dLineStart, e_BRACE_TERMINAL_POSITION.start);

                                                if (nPrevIdx > -1 && !listBraceInfo[nPrevIdx].bVerticalEnd)
                                                {
                                                    st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                    stPrev.dBackDist -= dShift;
                                                    listBraceInfo[nPrevIdx] = stPrev;
                                                }
                                                break;
                                            }
                                        }

                                        stBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stBrace.eBraceType, dLineAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);

                                        // Inserting keeps the block contiguous; later entries move
                                        // up by one.
                                        listBraceInfo.Insert(stBrace.nIdx, stBrace);
                                        stLineInfoRe.nRealBraceCnt += 1;
                                    }
                                }

                                // The end index covers all horizontal and vertical entries of this
                                // block.
                                stLineInfoRe.nBraceEndIdx = stLineInfoRe.nBraceStartIdx + stLineInfoRe.nRealBraceCnt - 1;
                            }
                        }
                        else if ((int)dTotLength > Constants.nExceptLength && (int)dTotLength < 6000)
                        {
                            // Medium lines, longer than Constants.nExceptLength and under 6000,
                            // are divided evenly over their whole length without span limits.
                            // dSpan is computed again in both branches below.
                            int nDivCnt = stLineInfoRe.nHorBraceCnt - 1;
                            double dSpan = dTotLength;
                            if (nDivCnt > 1)
                                dSpan = dTotLength / nDivCnt;

                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // The division count equals the stored horizontal count and one
                                // more brace is placed, so the stored count grows by one. Example:
                                // nHorBraceCnt 3 on a 4500 line gives three spans of 1500 and four
                                // braces.
                                nDivCnt++;
                                dSpan = dTotLength;
                                if (nDivCnt > 1)
                                    dSpan = dTotLength / nDivCnt;
                                int nSetCnt = nDivCnt + 1;

                                // Any start or end that is not dt600 is set to dHorDist with type
                                // dt1800.
                                if (eStartDistType != e_DIST_TYPE.dt600)
                                {
                                    eStartDistType = e_DIST_TYPE.dt1800;
                                    dStartDist = Global.dHorDist;
                                }
                                if (eEndDistType != e_DIST_TYPE.dt600)
                                {
                                    eEndDistType = e_DIST_TYPE.dt1800;
                                    dEndDist = Global.dHorDist;
                                }

                                listBraceInfo.RemoveRange(nBraceSetStartIdx, nHorCnt);

                                stLineInfoRe.nBraceCnt = nSetCnt;
                                stLineInfoRe.nHorBraceCnt = nSetCnt;
                                stLineInfoRe.nRealBraceCnt = 0;
                                stLineInfoRe.nBraceStartIdx = nBraceSetStartIdx;

                                // Braces go at fixed points: the start distance first, dTotLength
                                // - dEndDist last, and dSpan * j in between. The interior points
                                // are measured from the line start, not from the start distance.
                                for (int j = 0; j < nSetCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = new st_BRACE_SET_INFO();
                                    stBrace.strAreaName = strAreaName;
                                    stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                    stBrace.nIdx = nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt;

                                    if (j == 0)
                                    {
                                        // A valve or near start uses dValveDist or dNearDist with
                                        // dt600; otherwise the start uses dHorDist with dt1800.
                                        // Either way this overwrites the values set before the
                                        // loop.
                                        if (bValveStart || bNearStart)
                                        {
                                            if (bValveStart)
                                                stBrace.bValveBrace = true;
                                            else if (bNearStart)
                                                stBrace.bNearBrace = true;

                                            dStartDist = bValveStart ? Global.dValveDist : Global.dNearDist;
                                            eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            dStartDist = Global.dHorDist;
                                            eStartDistType = e_DIST_TYPE.dt1800;
                                        }
                                        dPos = dStartDist;
                                    }
                                    else if (j == nSetCnt - 1)
                                    {
                                        // A valve or near end sets the end distance and type the
                                        // same way. Other ends keep the values set before the
                                        // loop.
                                        if (bValveEnd || bNearEnd)
                                        {
                                            if (bValveEnd)
                                                stBrace.bValveBrace = true;
                                            else if (bNearEnd)
                                                stBrace.bNearBrace = true;

                                            dEndDist = bValveEnd ? Global.dValveDist : Global.dNearDist;
                                            eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        dPos = dTotLength - dEndDist;
                                    }
                                    else
                                    {
                                        // An interior front is the previous entry's back; the
                                        // placement branch below may set it again.
                                        stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                        stBrace.dBackDist = dSpan;
                                        dPos = dSpan * j;
                                    }

                                    stBrace.nHorBraceIdx = nHorBraceIdx++;
                                    stBrace.nHorLastNo = 0;
                                    // Every brace stores the current start and end type values,
                                    // not only the first and last. After the first brace, all
                                    // carry the start type chosen at j == 0.
                                    stBrace.eStartDistType = eStartDistType;
                                    stBrace.eEndDistType = eEndDistType;

                                    int nPosLine = nLine;
                                    double dAccLength = 0;
                                    double dLinePos = dPos;
                                    int nSearchLine = nOffsetStartIdx;
                                    bool bMoved = false;

                                    // With a valve or near start the brace is placed on the run's
                                    // first line at dStartDist, with that distance as its front
                                    // and the rest of the run as its back. The test depends only
                                    // on the line's flags.
                                    if (bValveStart || bNearStart)
                                    {
                                        nPosLine = nOffsetStartIdx;
                                        dLinePos = dStartDist;
                                        stBrace.dFrontDist = dStartDist;
                                        stBrace.dBackDist = dTotLength - stBrace.dFrontDist;
                                    }
                                    else if (bValveEnd || bNearEnd)
                                    {
                                        // With a valve or near end the brace sits dEndDist before
                                        // the end of this line, using half the line plus
                                        // Constants.dMinMove when the line is 650 or less. The end
                                        // distance becomes its back.
                                        if (listLineInfo[nPosLine].dLength <= 650)
                                            dEndDist = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;

                                        dLinePos = listLineInfo[nPosLine].dLength - dEndDist;
                                        stBrace.dFrontDist = dTotLength - dEndDist;
                                        stBrace.dBackDist = dEndDist;
                                    }
                                    else
                                    {
                                        //편수가 놓일 선분 검색
                                        while (stLineInfoRe.bOffsetNextLine)
                                        {
                                            // Otherwise the holding line is searched as in the
                                            // long horizontal branch, but with the distance
                                            // comparison truncated to int.
                                            dAccLength += listLineInfo[nSearchLine].dLength;
                                            if ((int)dAccLength >= (int)dPos)
                                            {
                                                if (listLineInfo[nSearchLine].bOffset)
                                                {
                                                    if (bStart && listLineInfo[stLineInfoRe.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                    {
                                                        nPosLine = nOffsetStartIdx;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                        else
                                                            dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                    }
                                                    else if (j == nSetCnt - 1)
                                                    {
                                                        nPosLine = nLine;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                        else
                                                            dLinePos = 300;
                                                    }
                                                    else if ((int)Math.Abs(dPos - listLineInfo[nOffsetStartIdx].dLength) > (int)Math.Abs(dTotLength - listLineInfo[nLine].dLength - dPos))
                                                    {
                                                        nPosLine = nLine;
                                                        dLinePos = 300;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        nPosLine = nOffsetStartIdx;
                                                        dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                    }
                                                    bMoved = true;
                                                    break;
                                                }

                                                nPosLine = nSearchLine;
                                                dAccLength -= listLineInfo[nPosLine].dLength;
                                                break;
                                            }

                                            nSearchLine++;
                                            dLinePos = dPos - dAccLength;
                                        }

                                        // For a line that is not merged, nOffsetStartIdx steps
                                        // back one line the first time through. After that it
                                        // differs from nLine, so this happens at most once per
                                        // line.
                                        if (nOffsetStartIdx > 0 && nOffsetStartIdx == nLine)
                                            nOffsetStartIdx--;

                                        // With no start distance both gaps are one span. Otherwise
                                        // the front is the previous entry's back, or dStartDist at
                                        // the list start, and the back is one span.
                                        if (dStartDist == 0)
                                        {
                                            stBrace.dFrontDist = dSpan;
                                            stBrace.dBackDist = dSpan;
                                        }
                                        else
                                        {
                                            if (stBrace.nIdx - 1 > -1)
                                                stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                            else
                                                stBrace.dFrontDist = dStartDist;
                                            stBrace.dBackDist = dSpan;
                                        }

                                        // The last brace's front is dTotLength less the inserted
                                        // fronts and the end distance, or its own front less the
                                        // end distance if nothing was inserted yet. Its back is
                                        // the end distance. The previous entry's back is matched
                                        // unless that entry closes a line. Example: fronts summing
                                        // 3500 on a 4500 line with end distance 500 leave a front
                                        // of 500.
                                        if (j == nSetCnt - 1)
                                        {
                                            if (stLineInfoRe.nRealBraceCnt > 0)
                                            {
                                                double dSumFront = 0;
                                                for (int k = 0; k < stLineInfoRe.nRealBraceCnt; k++)
                                                    dSumFront += listBraceInfo[k + stLineInfoRe.nBraceStartIdx].dFrontDist;
                                                stBrace.dFrontDist = dTotLength - dSumFront - dEndDist;
                                            }
                                            else
                                            {
                                                stBrace.dFrontDist -= dEndDist;
                                            }
                                            stBrace.dBackDist = dEndDist;

                                            if (stBrace.nIdx - 1 > -1)
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[stBrace.nIdx - 1];
                                                if (!stPrev.bLineLastBrace)
                                                    stPrev.dBackDist = stBrace.dFrontDist;
                                                listBraceInfo[stBrace.nIdx - 1] = stPrev;
                                                stBrace.bLineLastBrace = true;
                                            }
                                        }

                                        //오프셋 구간을 피해 이동한 경우
                                        if (j > 0 && bMoved)
                                        {
                                            // A brace moved off an offset line is adjusted exactly
                                            // as in the long horizontal branch.
                                            stBrace.bMove = true;
                                            if (nPosLine == nOffsetStartIdx)
                                            {
                                                if (dStartDist == 0)
                                                {
                                                    stBrace.dFrontDist -= dPos - dLinePos;
                                                    stBrace.dBackDist += dPos - dLinePos;
                                                }
                                                else
                                                {
                                                    stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist - (dPos - dLinePos);
                                                    stBrace.dBackDist += dPos - dLinePos;
                                                }
                                            }
                                            else
                                            {
                                                stBrace.dFrontDist = dAccLength + dLinePos - dPos + listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                                stBrace.dBackDist -= dAccLength + dLinePos - dPos;
                                            }

                                            if (j > 1 || (j == 1 && dStartDist > 0))
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[stBrace.nIdx - 1];
                                                stPrev.dBackDist = stBrace.dFrontDist;
                                                listBraceInfo[stBrace.nIdx - 1] = stPrev;
                                            }
                                        }
                                    }

                                    // Unit-line mapping, gap sharing with a moved previous entry
                                    // and dMoveDist handling follow the long horizontal branch.
                                    // Here the layer is read from the unit line entity itself.
                                    nUnitLineIdx = GetUnitLineIndex(stBrace, nPosLine, dLinePos, out dUnitPos, out dMoveDist);
                                    if (nUnitLineIdx >= 0)
                                    {
                                        stBrace.nUnitLineIdx = nUnitLineIdx;
                                        stBrace.nLineIdx = nPosLine;

                                        Line lineUnit = listUnitLine[nUnitLineIdx].line;
                                        pt3dLineStart = lineUnit.StartPoint;
                                        dLineAngle = lineUnit.Angle;
                                        dPos = dUnitPos;

                                        int nPrevIdx = GetPrevBraceIdx(stBrace.eBraceType, stBrace.nIdx, listBraceInfo);
                                        if (nPrevIdx > -1 && listBraceInfo[nPrevIdx].bMove)
                                        {
                                            if (listBraceInfo[nPrevIdx].nLineIdx == stBrace.nLineIdx ||
                                                (listBraceInfo[nPrevIdx].nLineIdx != stBrace.nLineIdx && stLineInfoRe.bOffsetNextLine &&
                                                 listBraceInfo[stBrace.nIdx - 1].nLineIdx >= stLineInfoRe.nOffsetPrevLineIdx))
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist = stBrace.dFrontDist;
                                                stPrev.bMove = false;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        if ((int)dMoveDist != 0)
                                        {
                                            if (j == 0)
                                                dStartDist = dUnitPos;

                                            stBrace.dFrontDist += dMoveDist;
                                            stBrace.dBackDist -= dMoveDist;
                                            stBrace.bMove = true;

                                            if (nPrevIdx > -1 && !listBraceInfo[nPrevIdx].bLineLastBrace)
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist += dMoveDist;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        stBrace.pt3dBrace = GetSettingPosition(dLineAngle, dPos, pt3dLineStart, e_BRACE_TERMINAL_POSITION.start);
                                        stBrace.strBraceName = GetBraceDir(lineUnit.Layer, stBrace.eBraceType, dLineAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);

                                        listBraceInfo.Insert(stBrace.nIdx, stBrace);
                                        stLineInfoRe.nRealBraceCnt += 1;
                                    }
                                }

                                //뒤에 남은 수직편수 번호 재설정
                                int nVerStartIdx = nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt;
                                // The vertical entries behind the new horizontals are renumbered
                                // as in the long branch.
                                for (int j = 0; j < nVerCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = listBraceInfo[nVerStartIdx + j];
                                    stBrace.nIdx++;
                                    stBrace.nVerBraceIdx = nVerBraceIdx++;
                                    stBrace.nVerLastNo = nVerBraceIdx;
                                    stBrace.nHorLastNo = 0;
                                    listBraceInfo[nVerStartIdx + j] = stBrace;
                                    stLineInfoRe.nRealBraceCnt += 1;
                                }

                                stLineInfoRe.nBraceCnt += stLineInfoRe.nVerBraceCnt;
                                stLineInfoRe.nBraceEndIdx = stLineInfoRe.nBraceStartIdx + stLineInfoRe.nRealBraceCnt - 1;
                            }
                            else
                            {
                                // Medium vertical rebuild: one more brace than the stored vertical
                                // count, spaced by dividing the whole length.
                                nDivCnt = stLineInfoRe.nVerBraceCnt - 1;
                                nDivCnt++;
                                int nSetCnt = nDivCnt + 1;

                                // If the previous line ends with dt600, the length is split into
                                // nSetCnt + 2 parts and the first brace sits two parts in. If
                                // instead the next line starts with dt600, it is split the same
                                // way with the first brace one part in. Otherwise it is split into
                                // nSetCnt + 1 parts, first brace one part in. Example: 5000 with
                                // nVerBraceCnt 3 gives 4 braces, parts of 1000, and a first brace
                                // at 1000.
                                if (nLine - 1 > -1 && !listLineInfo[nLine].bStart && listLineInfo[nLine - 1].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    dSpan = dTotLength / (nSetCnt + 2);
                                    dStartDist = dSpan * 2;
                                }
                                else if (nLine + 1 < listLineInfo.Count && !listLineInfo[nLine].bEnd && listLineInfo[nLine + 1].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    dSpan = dTotLength / (nSetCnt + 2);
                                    dStartDist = dSpan;
                                }
                                else
                                {
                                    dSpan = dTotLength / (nSetCnt + 1);
                                    dStartDist = dSpan;
                                }

                                // The old vertical entries after the horizontals are removed
                                // before the new ones are inserted.
                                listBraceInfo.RemoveRange(nBraceSetStartIdx + nHorCnt, nVerCnt);

                                stLineInfoRe.nBraceCnt = stLineInfoRe.nHorBraceCnt + nSetCnt;
                                stLineInfoRe.nVerBraceCnt = nSetCnt;
                                stLineInfoRe.nRealBraceCnt = nHorCnt;

                                // Positions are dStartDist + dSpan * j, with the first at the
                                // start distance and the last at dTotLength - dEndDist. The end
                                // type is reset on every step, so only a last brace behind a valve
                                // or near end gets dt600.
                                for (int j = 0; j < nSetCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = new st_BRACE_SET_INFO();
                                    stBrace.strAreaName = strAreaName;
                                    stBrace.eBraceType = e_BRACE_TYPE.VerticalBrace;
                                    stBrace.nIdx = nBraceSetStartIdx + stLineInfoRe.nRealBraceCnt;
                                    eEndDistType = e_DIST_TYPE.dtNormal;
                                    dPos = dStartDist + dSpan * j;

                                    // The first brace opens the vertical sequence. With a valve or
                                    // near start it uses dValveDist or dNearDist as its start
                                    // distance, with dt600. Otherwise the start type is dtNormal
                                    // and the span-based start stays.
                                    if (j == 0)
                                    {
                                        if (bValveStart || bNearStart)
                                        {
                                            if (bValveStart)
                                                stBrace.bValveBrace = true;
                                            else if (bNearStart)
                                                stBrace.bNearBrace = true;

                                            dStartDist = bValveStart ? Global.dValveDist : Global.dNearDist;
                                            eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            eStartDistType = e_DIST_TYPE.dtNormal;
                                        }
                                        dPos = dStartDist;
                                        stBrace.bVerticalStart = true;
                                    }
                                    else if (j == nSetCnt - 1)
                                    {
                                        // Behind a valve or near end the end distance is
                                        // dValveDist or dNearDist, with dt600.
                                        if (bValveEnd || bNearEnd)
                                        {
                                            if (bValveEnd)
                                                stBrace.bValveBrace = true;
                                            else if (bNearEnd)
                                                stBrace.bNearBrace = true;

                                            dEndDist = bValveEnd ? Global.dValveDist : Global.dNearDist;
                                            eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        dPos = dTotLength - dEndDist;
                                    }
                                    else
                                    {
                                        stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                        stBrace.dBackDist = dSpan;
                                    }

                                    // Each brace carries the current start type, so every brace
                                    // after the first keeps the type chosen at j == 0.
                                    stBrace.nVerBraceIdx = nVerBraceIdx++;
                                    stBrace.nVerLastNo = nVerBraceIdx;
                                    stBrace.eStartDistType = eStartDistType;
                                    stBrace.eEndDistType = eEndDistType;

                                    int nPosLine = nLine;
                                    double dAccLength = 0;
                                    double dLinePos = dPos;
                                    int nSearchLine = nOffsetStartIdx;
                                    bool bMoved = false;

                                    // Placement, search and last-brace handling match the medium
                                    // horizontal branch, except that the last brace is flagged as
                                    // the vertical end.
                                    if (bValveStart || bNearStart)
                                    {
                                        nPosLine = nOffsetStartIdx;
                                        dLinePos = dStartDist;
                                        stBrace.dFrontDist = dStartDist;
                                        stBrace.dBackDist = dTotLength - stBrace.dFrontDist;
                                    }
                                    else if (bValveEnd || bNearEnd)
                                    {
                                        if (listLineInfo[nPosLine].dLength <= 650)
                                            dEndDist = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;

                                        dLinePos = listLineInfo[nPosLine].dLength - dEndDist;
                                        stBrace.dFrontDist = dTotLength - dEndDist;
                                        stBrace.dBackDist = dEndDist;
                                    }
                                    else
                                    {
                                        //편수가 놓일 선분 검색
                                        while (stLineInfoRe.bOffsetNextLine)
                                        {
                                            dAccLength += listLineInfo[nSearchLine].dLength;
                                            if ((int)dAccLength >= (int)dPos)
                                            {
                                                if (listLineInfo[nSearchLine].bOffset)
                                                {
                                                    if (bStart && listLineInfo[stLineInfoRe.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                    {
                                                        nPosLine = nOffsetStartIdx;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                        else
                                                            dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                    }
                                                    else if (j == nSetCnt - 1)
                                                    {
                                                        nPosLine = nLine;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                        else
                                                            dLinePos = 300;
                                                    }
                                                    else if ((int)Math.Abs(dPos - listLineInfo[nOffsetStartIdx].dLength) > (int)Math.Abs(dTotLength - listLineInfo[nLine].dLength - dPos))
                                                    {
                                                        nPosLine = nLine;
                                                        dLinePos = 300;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        nPosLine = nOffsetStartIdx;
                                                        dLinePos = listLineInfo[nPosLine].dLength - 300;
                                                        if ((int)listLineInfo[nPosLine].dLength < 400)
                                                            dLinePos = listLineInfo[nPosLine].dLength / 2 + Constants.dMinMove;
                                                    }
                                                    bMoved = true;
                                                    break;
                                                }

                                                nPosLine = nSearchLine;
                                                dAccLength -= listLineInfo[nPosLine].dLength;
                                                break;
                                            }

                                            nSearchLine++;
                                            dLinePos = dPos - dAccLength;
                                        }

                                        if (nOffsetStartIdx > 0 && nOffsetStartIdx == nLine)
                                            nOffsetStartIdx--;

                                        if (dStartDist == 0)
                                        {
                                            stBrace.dFrontDist = dSpan;
                                            stBrace.dBackDist = dSpan;
                                        }
                                        else
                                        {
                                            if (stBrace.nIdx - 1 > -1)
                                                stBrace.dFrontDist = listBraceInfo[stBrace.nIdx - 1].dBackDist;
                                            else
                                                stBrace.dFrontDist = dStartDist;
                                            stBrace.dBackDist = dSpan;
                                        }

                                        if (j == nSetCnt - 1)
                                        {
                                            if (stLineInfoRe.nRealBraceCnt > 0)
                                            {
                                                double dSumFront = 0;
                                                for (int k = 0; k < stLineInfoRe.nRealBraceCnt; k++)
                                                    dSumFront += listBraceInfo[k + stLineInfoRe.nBraceStartIdx].dFrontDist;
                                                stBrace.dFrontDist = dTotLength - dSumFront - dEndDist;
                                            }
                                            else
                                            {
                                                stBrace.dFrontDist -= dEndDist;
                                            }
                                            stBrace.dBackDist = dEndDist;
                                            stBrace.bVerticalEnd = true;

                                            if (stBrace.nIdx - 1 > -1)
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[stBrace.nIdx - 1];
                                                if (!stPrev.bLineLastBrace)
                                                    stPrev.dBackDist = stBrace.dFrontDist;
                                                listBraceInfo[stBrace.nIdx - 1] = stPrev;
                                            }
                                        }
                                    }

                                    // The previous entry is looked up before the move adjustment,
                                    // which follows the same rule as the long vertical branch.
                                    int nPrevIdx = GetPrevBraceIdx(stBrace.eBraceType, stBrace.nIdx, listBraceInfo);

                                    //오프셋 구간을 피해 이동한 경우
                                    if (j > 0 && bMoved)
                                    {
                                        stBrace.bMove = true;
                                        if (nPosLine == nOffsetStartIdx)
                                        {
                                            stBrace.dFrontDist -= dPos - dLinePos;
                                            stBrace.dBackDist += dPos - dLinePos;
                                        }
                                        else
                                        {
                                            double dTotDist = stBrace.dFrontDist + stBrace.dBackDist;
                                            stBrace.dFrontDist += dAccLength - dPos + dLinePos;
                                            stBrace.dBackDist = dTotDist - stBrace.dFrontDist;
                                        }

                                        if (nPrevIdx > -1 && !stBrace.bVerticalEnd && nPrevIdx != listLineInfo[listBraceInfo[nPrevIdx].nLineIdx].nBraceEndIdx)
                                        {
                                            st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                            stPrev.dBackDist = stBrace.dFrontDist;
                                            listBraceInfo[nPrevIdx] = stPrev;
                                        }
                                    }
                                    else if (!stLineInfoRe.bOffsetNextLine)
                                    {
                                        dLinePos = dPos;
                                    }

                                    // Unit-line mapping works as in the other branches. The
                                    // previous entry's back follows dMoveDist unless that entry is
                                    // a vertical end.
                                    nUnitLineIdx = GetUnitLineIndex(stBrace, nPosLine, dLinePos, out dUnitPos, out dMoveDist);
                                    if (nUnitLineIdx >= 0)
                                    {
                                        stBrace.nUnitLineIdx = nUnitLineIdx;
                                        stBrace.nLineIdx = nPosLine;

                                        Line lineUnit = listUnitLine[nUnitLineIdx].line;
                                        pt3dLineStart = lineUnit.StartPoint;
                                        dLineAngle = lineUnit.Angle;
                                        dPos = dUnitPos;

                                        if (nPrevIdx > -1 && listBraceInfo[nPrevIdx].bMove)
                                        {
                                            if (listBraceInfo[nPrevIdx].nLineIdx == stBrace.nLineIdx ||
                                                (listBraceInfo[nPrevIdx].nLineIdx != stBrace.nLineIdx && stLineInfoRe.bOffsetNextLine &&
                                                 listBraceInfo[stBrace.nIdx - 1].nLineIdx >= stLineInfoRe.nOffsetPrevLineIdx))
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist = stBrace.dFrontDist;
                                                stPrev.bMove = false;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        if ((int)dMoveDist != 0)
                                        {
                                            if (j == 0)
                                                dStartDist = dUnitPos;

                                            stBrace.dFrontDist += dMoveDist;
                                            stBrace.dBackDist -= dMoveDist;
                                            stBrace.bMove = true;

                                            if (nPrevIdx > -1 && !listBraceInfo[nPrevIdx].bVerticalEnd)
                                            {
                                                st_BRACE_SET_INFO stPrev = listBraceInfo[nPrevIdx];
                                                stPrev.dBackDist += dMoveDist;
                                                listBraceInfo[nPrevIdx] = stPrev;
                                            }
                                        }

                                        stBrace.pt3dBrace = GetSettingPosition(dLineAngle, dPos, pt3dLineStart, e_BRACE_TERMINAL_POSITION.start);
                                        stBrace.strBraceName = GetBraceDir(lineUnit.Layer, stBrace.eBraceType, dLineAngle, out stBrace.dBraceAngle, out stBrace.strCaliber);

                                        listBraceInfo.Insert(stBrace.nIdx, stBrace);
                                        stLineInfoRe.nRealBraceCnt += 1;
                                    }
                                }

                                stLineInfoRe.nBraceEndIdx = stLineInfoRe.nBraceStartIdx + stLineInfoRe.nRealBraceCnt - 1;
                            }
                        }

                        // The rebuilt record must be stored before the renumbering below, because
                        // that step reads this line's nBraceEndIdx from listLineInfo.
                        listLineInfo[nLine] = stLineInfoRe;
                        // The change in entry count, later added to the start and end indices of
                        // every following line with braces. Example: a block that grew from 5 to 6
                        // entries moves the later ranges up by one.
                        nCntGap = stLineInfoRe.nRealBraceCnt - nBraceSetRealCnt;

                        //뒤쪽 편수 인덱스, 번호 재설정
                        for (int j = listLineInfo[nLineIdx].nBraceEndIdx + 1; j < listBraceInfo.Count; j++)
                        {
                            // Every entry after this block that is not flagged bBranchBrace gets
                            // nIdx equal to its list position and a fresh sequence number
                            // continuing from this line's. Its last-number fields are cleared and
                            // stInfluZoneInfo is replaced with a new value. Entries flagged
                            // bBranchBrace keep all their fields.
                            st_BRACE_SET_INFO stBrace = listBraceInfo[j];
                            if (!stBrace.bBranchBrace)
                            {
                                stBrace.nIdx = j;
                                if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBrace.nHorBraceIdx = nHorBraceIdx++;
                                    stBrace.nHorLastNo = 0;
                                }
                                else if (stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBrace.nVerBraceIdx = nVerBraceIdx++;
                                    stBrace.nVerLastNo = 0;
                                    stBrace.nHorLastNo = 0;
                                }
                                stBrace.stInfluZoneInfo = new st_INFLU_ZONE_INFO();
                                listBraceInfo[j] = stBrace;
                            }
                        }
                    }
                    else if (nLine > nLineIdx && stLineInfoRe.nBraceCnt > 0)
                    {
                        //뒤쪽 선분의 편수 시작/끝 인덱스 이동
                        stLineInfoRe.nBraceStartIdx += nCntGap;
                        // Only later lines with braces are shifted; lines whose nBraceCnt is zero
                        // keep their indices.
                        stLineInfoRe.nBraceEndIdx += nCntGap;
                        listLineInfo[nLine] = stLineInfoRe;
                    }
                }//end for
            }//end for

            //Clear
            if (listBraceInfo.Count > 0)
            {
                // The edited list is put back under the area key. It is the same list object taken
                // from the dictionary, so the stored reference stays the same.
                if (_dicTotBrace.ContainsKey(strAreaName))
                    _dicTotBrace[strAreaName] = listBraceInfo;
                else
                    _dicTotBrace.Add(strAreaName, listBraceInfo);
            }
            else
            {
                // If no brace is left, the key stays in place and its list is emptied.
                if (_dicTotBrace.ContainsKey(strAreaName))
                    _dicTotBrace[strAreaName].Clear();
            }
        }
    }
}
