/*
 * Builds a model of pipe runs for the area named by Global.strLocation from chains of CAD line
 * segments, attaches each detected brace to a segment, and checks the spacing of braces along each
 * run. Run records (st_LINE_INFO) and segment records (st_UNIT_LINE) are built first and stored in
 * _dicTotLineInfo and _dicTotUnitLine. Braces are then matched to segments and ordered by run and
 * by distance from the run start. Runs joined by short parallel offsets are linked so that the
 * last run of each group carries the group's braces and its combined length, after which each
 * brace and each run gets a start and an end distance class. A final pass tests these classes and
 * gaps against Global and Constants limits, reports failing runs and stores the brace list in
 * _dicTotBrace.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    partial class Brace
    {
        /// <summary>
        /// 배관에 보강대 설치 위치 설정 로직입니다.
        /// </summary>
        /// <param name="listBrace">가새 인식 후 가새를 설정하기 위한 리스트</param>
        /// <param name="listLine">배관 라인 목록</param>
        /// <param name="listValvePt">밸브 시작, 끝점 검토</param>
        /// <param name="listNearPt">신축이음쇠 시작, 끝점 검토</param>
        /// <param name="listExceptPt">6m 미만 배관 확인</param>
        public void ReverseSetBracePositionHorVer(List<st_BRACE_SET_INFO> listBrace,
            List<DBObjectCollection> listLine, List<Point3d> listValvePt, List<Point3d> listNearPt, List<Point3d> listExceptPt,
            out List<st_UNMATCHED_BRACE_INFO> listBranchBrace, out List<st_UNMATCHED_BRACE_INFO> listFailedBrace,
            out List<st_REVERSE_FAILED_LINE_INFO> listReverseFailedLine)
        {
            #region [내부 라인 정보 파악]
            // Holds one record per accepted run, and each record's nLineIdx equals its position
            // here; the later passes rely on this when they index the list by a run's or a brace's
            // nLineIdx.
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            // Holds all segments of all accepted runs in input order, so the segments of one run
            // form a contiguous slice from nUnitLineFirstIdx to nUnitLineEndIdx.
            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();
            listBranchBrace = new List<st_UNMATCHED_BRACE_INFO>();
 
            // Copy of the most recently stored run, used to compare its end point with the next
            // run's start; it is only read after a first run has been stored.
            st_LINE_INFO stLineInfoPrev = new st_LINE_INFO();

            // Global segment index, advanced only for runs that pass the caliber check, so skipped
            // runs leave no gaps in listTotUnitLine.
            int nUnitLineIdx = 0;
            for (int i = 0; i < listLine.Count; i++)
            {
                DBObjectCollection dbLine = listLine[i];
                int nCnt = dbLine.Count;

                // Every collection is expected to hold at least one Line. The run's start comes
                // from the first segment's start and its end from the last segment's end, which
                // assumes the segments run from one end of the pipe to the other.
                var line1 = dbLine[0] as Line;
                var line2 = dbLine[nCnt - 1] as Line;

                var ptStart = line1.StartPoint;
                var ptEnd = line2.EndPoint;

                // Run length is the sum of the segment lengths, so a run with segments of 1200 and
                // 3400 gets a dLength of 4600.
                double dLength = 0;
                foreach (Line item in dbLine)
                {
                    dLength += item.Length;
                }

                // nLineIdx is the current count rather than i, so a run skipped by the caliber
                // check does not open a gap in the numbering.
                st_LINE_INFO stLineInfo = new st_LINE_INFO()
                {
                    strAreaName = Global.strLocation,   // 블록 이름(구역)
                    nLineIdx = listLineInfo.Count,      // 라인 번호(루프 시 순서대로)
                    dLength = dLength,                  // 전체 길이
                    ptStart = ptStart,
                    ptEnd = ptEnd,
                    nUnitLineCnt = dbLine.Count,        // 라인(레이어) 개수
                    nUnitLineFirstIdx = nUnitLineIdx
                };

                // The caliber number is read from the layer name as the characters from index 3 up
                // to the first "A"; if that "A" sits at index 6, Substring(3, 3) is parsed. Only
                // the start layer is tested for an "A", and when it has none the whole run is
                // skipped. The end layer and every segment layer are then parsed without that
                // test, and Convert.ToInt32 throws if the slice is not a number.
                string strCaliberStart = line1.Layer;
                string strCaliberEnd = line2.Layer;
                int nCaliberNoStart = strCaliberStart.IndexOf("A");
                if (nCaliberNoStart >= 0)
                {
                    stLineInfo.nStartCaliber = Convert.ToInt32(strCaliberStart.Substring(3, nCaliberNoStart - 3));
                    int nCaliberNoEnd = strCaliberEnd.IndexOf("A");
                    stLineInfo.nEndCaliber = Convert.ToInt32(strCaliberEnd.Substring(3, nCaliberNoEnd - 3));                    

                    // The first accepted run always opens a chain. Its start is tested against the
                    // valve and near points so that the brace classification can tell a fitting
                    // from a bare pipe end.
                    if (listLineInfo.Count == 0)
                    {
                        stLineInfo.bStart = true;
                        foreach (var ptValve in listValvePt)
                        {
                            if (IsEqualToPoint(ptStart, ptValve))
                            {
                                stLineInfo.bValveStart = true;
                                break;
                            }
                        }

                        foreach (var ptNear in listNearPt)
                        {
                            if (IsEqualToPoint(ptStart, ptNear))
                            {
                                stLineInfo.bNearStart = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A gap between the previous run's end and this run's start, as judged by
                        // IsEqualToPoint, splits the chain: this run becomes a chain start and the
                        // previous run becomes a chain end.
                        if (!IsEqualToPoint(stLineInfoPrev.ptEnd, ptStart))
                        {
                            stLineInfo.bStart = true;
                            stLineInfoPrev.bEnd = true;
                            // Entries in listLineInfo are edited through a copy, so every change
                            // to the previous run is stored back at its own index.
                            listLineInfo[listLineInfo.Count - 1] = stLineInfoPrev;

                            foreach (var ptValve in listValvePt)
                            {
                                if (IsEqualToPoint(ptStart, ptValve))
                                {
                                    stLineInfo.bValveStart = true;
                                    stLineInfo.bStart = true;
                                    break;
                                }
                            }

                            foreach (var ptNear in listNearPt)
                            {
                                if (IsEqualToPoint(ptStart, ptNear))
                                {
                                    stLineInfo.bNearStart = true;
                                    break;
                                }
                            }

                            // The previous run's end is tested against valve and near points only
                            // here, at a chain split. At a joint where two runs meet, neither side
                            // gets a valve or near flag.
                            foreach (var ptValve in listValvePt)
                            {
                                if (IsEqualToPoint(stLineInfoPrev.ptEnd, ptValve))
                                {
                                    stLineInfoPrev.bValveEnd = true;
                                    listLineInfo[listLineInfo.Count - 1] = stLineInfoPrev;
                                    break;
                                }
                            }

                            foreach (var ptNear in listNearPt)
                            {
                                if (IsEqualToPoint(stLineInfoPrev.ptEnd, ptNear))
                                {
                                    stLineInfoPrev.bNearEnd = true;
                                    listLineInfo[listLineInfo.Count - 1] = stLineInfoPrev;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Even when the runs meet, a joint that lies on one of the
                            // listExceptPt points splits the chain in the same way, but without
                            // the valve or near tests.
                            foreach (var ptExcept in listExceptPt)
                            {
                                if (IsEqualToPoint(stLineInfoPrev.ptEnd, ptExcept))
                                {
                                    stLineInfo.bStart = true;
                                    stLineInfoPrev.bEnd = true;
                                    listLineInfo[listLineInfo.Count - 1] = stLineInfoPrev;
                                    break;
                                }
                            }
                        }
                    }

                    // 마지막 라인
                    if (i == listLine.Count - 1)
                    {
                        stLineInfo.bEnd = true;
                        // A short final run, with (int)dLength at or under
                        // Constants.nExceptLength, that continues the previous run causes a short
                        // previous run that opened its chain to get dStartDist set to
                        // Global.dValveDist. The cast truncates, so a length of 2999.9 compares as
                        // 2999.
                        if ((int)stLineInfo.dLength <= Constants.nExceptLength && !stLineInfo.bStart)
                        {
                            if (stLineInfoPrev.bStart)
                            {
                                if ((int)stLineInfoPrev.dLength <= Constants.nExceptLength)
                                {
                                    stLineInfoPrev.dStartDist = Global.dValveDist;
                                }
                            }
                            // The previous run is stored back whenever the outer test passes. It
                            // is still the last entry, because the current run is only added after
                            // this block.
                            listLineInfo[listLineInfo.Count - 1] = stLineInfoPrev;
                        }                            

                        // The final run's end is the only chain end whose valve and near flags are
                        // set outside the split handling above.
                        foreach (var ptValve in listValvePt)
                        {
                            if (IsEqualToPoint(ptEnd, ptValve))
                            {
                                stLineInfo.bValveEnd = true;
                                break;
                            }
                        }

                        foreach (var ptNear in listNearPt)
                        {
                            if (IsEqualToPoint(ptEnd, ptNear))
                            {
                                stLineInfo.bNearEnd = true;
                                break;
                            }
                        }
                    }

                    // 단위 라인 정보 수집
                    foreach (Line line in dbLine)
                    {
                        // Each segment record carries its global index and the index of the run
                        // that owns it, so a brace matched to a segment can be traced back to its
                        // run.
                        st_UNIT_LINE stUnitLine = new st_UNIT_LINE()
                        {
                            strAreaName = Global.strLocation,   // 블록 이름(구역)
                            nIdx = nUnitLineIdx,
                            nLineIdx = stLineInfo.nLineIdx,
                            line = line
                        };

                        string strLayer = line.Layer;
                        stUnitLine.strLayer = strLayer;
                        int nCaliberNo = strLayer.IndexOf("A");
                        // Each segment's caliber is parsed from its own layer, so a run whose
                        // segments lie on different layers keeps one caliber per segment; the
                        // brace match compares against this per-segment value.
                        stUnitLine.nCaliber = Convert.ToInt32(strLayer.Substring(3, nCaliberNo - 3));

                        listTotUnitLine.Add(stUnitLine);
                        nUnitLineIdx++;
                    }
                    // The slice end is inclusive: a run of three segments that starts at index 5
                    // ends at 7.
                    stLineInfo.nUnitLineEndIdx = nUnitLineIdx - 1;
                    // The stored entry must be current before stLineInfoPrev is copied from it,
                    // because later iterations edit stLineInfoPrev and write it back to the last entry.
                    listLineInfo.Add(stLineInfo);

                    stLineInfoPrev = stLineInfo;
                }
            }
            // 전체 라인 정보 저장, 구역을 키값으로 사용함
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
                _dicTotLineInfo[Global.strLocation] = listLineInfo;
            else
                _dicTotLineInfo.Add(Global.strLocation, listLineInfo);

            // 전체 단위 라인 정보 저장, 구역을 키값으로 사용함
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
                _dicTotUnitLine[Global.strLocation] = listTotUnitLine;
            else
                _dicTotUnitLine.Add(Global.strLocation, listTotUnitLine);


            #endregion

            // Collects braces that matched no segment and braces whose caliber differs from the
            // matched segment's; a brace with a caliber mismatch is still placed on its run.
            listFailedBrace = new List<st_UNMATCHED_BRACE_INFO>();
            // Holds the matched braces. The insertion below keeps each run's braces sorted by
            // dFrontDist, while braces of different runs can stay interleaved until the regrouping
            // pass.
            List<st_BRACE_SET_INFO> listTemp = new List<st_BRACE_SET_INFO>();
            foreach (var item in listBrace)
            {
                // stBraceInfo is a working copy that receives the match fields, while item is
                // still read for the brace point.
                st_BRACE_SET_INFO stBraceInfo = item;
                bool bMatch = false;
                bool bIncorrectCaliber = false;
                int nLineNoTemp = -1;

                // Tracks the smallest distance seen to any scanned segment. For an unmatched brace
                // every segment is scanned, so this becomes the distance to the nearest segment
                // and is reported as dMinDist.
                double dFailedMinDist = 0;
                // Runs and segments are scanned in order and the first segment closer than
                // Global.dAllowDist wins. When two segments both fall within the allowance, the
                // winner need not be the nearer one.
                for (int i = 0; i < listLineInfo.Count; i++)
                {
                    st_LINE_INFO stLineInfo = listLineInfo[i];
                    double dAccLength = 0;                    

                    for (int j = 0; j < stLineInfo.nUnitLineCnt; j++)
                    {
                        int nUnitLineIdxTemp = stLineInfo.nUnitLineFirstIdx + j;
                        Line line = listTotUnitLine[nUnitLineIdxTemp].line;

                        var pt2dStart = new Point2d(line.StartPoint.X, line.StartPoint.Y);
                        var pt2dEnd = new Point2d(line.EndPoint.X, line.EndPoint.Y);

                        var pt2dBrace = new Point2d(item.pt3dBrace.X, item.pt3dBrace.Y);
                        // The distance is taken in 2D with Z dropped, so a brace drawn at another
                        // Z still matches a segment in plan.
                        var dDistTemp = GetShortestDistance(pt2dBrace, pt2dStart, pt2dEnd);

                        if (i == 0 && j == 0)
                        {
                            dFailedMinDist = dDistTemp;
                        }
                        else
                        {
                            if(dFailedMinDist > dDistTemp)
                                dFailedMinDist = dDistTemp;
                        }

                        // The comparison is strict, so a brace at exactly Global.dAllowDist does
                        // not match.
                        if (dDistTemp < Global.dAllowDist)
                        {
                            int nBraceAngle = RadianToDegreeInt(stBraceInfo.dBraceAngle);
                            int nUnitCaliber = listTotUnitLine[nUnitLineIdxTemp].nCaliber;
                            // The brace caliber is its strCaliber with every "A" removed and
                            // parsed as an integer. A mismatch only flags the brace; it is still
                            // placed and counted.
                            int nBraceCaliber = Convert.ToInt32(stBraceInfo.strCaliber.Replace("A", ""));                            
                            if (nUnitCaliber != nBraceCaliber)                
                                bIncorrectCaliber = true;                            
                            
                            #region [내부 라인 오프셋 정보 처리 기능]
                            // Both counters rise on the working copy of the run, which is stored
                            // back only after the segment loop confirms a match.
                            stLineInfo.nBraceCnt++;
                            stLineInfo.nRealBraceCnt++;

                            // dFrontDist is the brace's distance from the run start: the lengths
                            // of the preceding segments (dAccLength) plus the straight distance
                            // from this segment's start to the brace point. With earlier segments
                            // of 1000 and 2500 and the brace 300 from this segment's start, it is
                            // 3800.001, and the 0.001 carries into every value later built from
                            // it.
                            var dDist = GetLength(line.StartPoint, item.pt3dBrace) + 0.001;

                            stBraceInfo.nUnitLineIdx = nUnitLineIdxTemp;
                            stBraceInfo.nLineIdx = i;
                            stBraceInfo.dFrontDist = dDist + dAccLength;
                            

                            // Each brace is inserted before the first stored brace of the same run
                            // that lies farther along, so each run's braces stay sorted. A brace
                            // at the same distance as an existing one goes after it.
                            if (listTemp.Count > 0)
                            {
                                int nIdx = -1;
                                for (int k = 0; k < listTemp.Count; k++)
                                {
                                    if (listTemp[k].nLineIdx == stBraceInfo.nLineIdx && listTemp[k].dFrontDist > stBraceInfo.dFrontDist)
                                    {
                                        nIdx = k;
                                        break;
                                    }
                                }

                                if (nIdx > -1)
                                {
                                    listTemp.Insert(nIdx, stBraceInfo);
                                }
                                else
                                    listTemp.Add(stBraceInfo);
                            }
                            else
                                listTemp.Add(stBraceInfo);

                            #endregion

                            // The break below ends the segment scan, and bMatch then ends the run
                            // scan, so a brace is placed at most once.
                            bMatch = true;

                            break;
                        }

                        // Only segments passed without a match add to dAccLength, so it always
                        // equals the run distance up to the current segment's start.
                        dAccLength += line.Length;
                    }

                    if (bMatch)
                    {
                        // The run's raised counts are stored only on a match. nLineNoTemp stays -1
                        // when no run matched.
                        listLineInfo[i] = stLineInfo;
                        nLineNoTemp = i;
                        break;
                    }
                }

                // An unmatched brace and a caliber-mismatched brace both produce a failure record,
                // told apart by bFailedMatch; the mismatched brace also stays in listTemp.
                if (nLineNoTemp < 0 | bIncorrectCaliber)
                {
                    st_UNMATCHED_BRACE_INFO ustUnmatchedBrace = new st_UNMATCHED_BRACE_INFO
                    {
                        stBrace = stBraceInfo,
                        dMinDist = dFailedMinDist,
                        bIncorrectCaliber = bIncorrectCaliber
                    };
                    if (nLineNoTemp < 0)
                        ustUnmatchedBrace.bFailedMatch = true;

                    listFailedBrace.Add(ustUnmatchedBrace);
                }
            }

            // Regroups the matched braces by run order while keeping each run's distance order, so
            // the braces of every run occupy one contiguous slice of listTotBrace.
            List<st_BRACE_SET_INFO> listTotBrace = new List<st_BRACE_SET_INFO>();
            // 전체적인 아이템 정렬
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                foreach (var item in listTemp)
                {
                    if (i == item.nLineIdx)
                        listTotBrace.Add(item);
                }
            }

            // The type counters give each brace a running number within its type; a four-way brace
            // takes a number from all three counters.
            int nHorCnt = 0;
            int nVerCnt = 0;
            int nFourCnt = 0;
            int nPrevLineIdx = -1;
            // Walks the braces in run order. nPrevLineIdx holds the run of the previous brace, so
            // the first brace of each run starts the linking work for the runs lying between the
            // previous braced run and this one.
            for (int i = 0; i < listTotBrace.Count; i++)
            {
                st_BRACE_SET_INFO item = listTotBrace[i];
                // nIdx is the brace's position in listTotBrace; the run slices refer to these
                // positions.
                item.nIdx = i;
                if (item.eBraceType == e_BRACE_TYPE.FourWayBrace)
                {
                    item.nFourBraceIdx = nFourCnt++;
                    item.nHorBraceIdx = nHorCnt++;
                    item.nVerBraceIdx = nVerCnt++;
                }
                else if (item.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                {
                    item.nHorBraceIdx = nHorCnt++;
                }
                else
                    item.nVerBraceIdx = nVerCnt++;

                int nLineIdx = item.nLineIdx;
                // stLineInfoTemp is the working copy of the current brace's run, and it is written
                // back once all branches have run.
                st_LINE_INFO stLineInfoTemp = listLineInfo[nLineIdx];

                if (nPrevLineIdx != nLineIdx)
                {
                    // A run's slice starts and ends at its first brace, and later braces on the
                    // same run extend nBraceEndIdx.
                    stLineInfoTemp.nBraceStartIdx = i;
                    stLineInfoTemp.nBraceEndIdx = i;
                    listLineInfo[nLineIdx] = stLineInfoTemp;

                    // item 은 리스트에 적재할 필요 없이 기존 라인 정보에만 적용하면 됨.
                    if (nPrevLineIdx > -1)
                    {
                        // 휨점 관련
                        // 이전 라인 관련 변경점 처리
                        st_LINE_INFO stPrevLineInfoTemp = listLineInfo[nPrevLineIdx];

                        // The scan from the previous braced run up to the run before this one
                        // stops at the first chain end (nFailedLineIdx). Until then it counts in
                        // nOverlapCnt the runs not already receiving a link, including the
                        // previous braced run itself, so a count of 2 or more means at least one
                        // run lies between.
                        int nOverlapCnt = 0;
                        int nFailedLineIdx = -1;
                        int nPrevStartLineIdx = nPrevLineIdx;
                        st_LINE_INFO stLineInfo = stPrevLineInfoTemp;
                        for (int j = nPrevLineIdx; j < nLineIdx; j++)
                        {
                            if (listLineInfo[j].bEnd)
                            {
                                nFailedLineIdx = j;
                                break;
                            }
                            else
                            {
                                if (!listLineInfo[j].bOffsetNextLine)
                                    nOverlapCnt++;
                            }
                        }

                        // A chain end lies between the two braced runs. Two stretches are
                        // therefore examined for offsets: the one after the previous braced run up
                        // to that end, and the one from the next chain's first run up to this run.
                        if (nFailedLineIdx > -1)
                        {
                            // Three or more runs take part, so each later run is tested as a
                            // possible receiver of a link from the previous braced run.
                            if (nOverlapCnt >= 2)
                            {
                                // 3개 이상 라인 처리
                                bool bOffset = false;
                                // For each later run up to the chain end, the previous braced
                                // run's last segment angle minus run j's first segment angle,
                                // converted by RadianToDegreeInt, decides whether they are
                                // parallel. Only exactly 0 or 180 counts.
                                for (int j = nPrevStartLineIdx + 1; j <= nFailedLineIdx; j++)
                                {                                    
                                    var angleTemp = listTotUnitLine[listLineInfo[nPrevStartLineIdx].nUnitLineEndIdx].line.Angle 
                                        - listTotUnitLine[listLineInfo[j].nUnitLineFirstIdx].line.Angle;

                                    int nOffsetAngle = RadianToDegreeInt(angleTemp);
                                    if (nOffsetAngle == 0 || nOffsetAngle == 180)
                                    {
                                        // The offset length sums the runs strictly between the
                                        // previous braced run and the chain end, whatever j is.
                                        double dOffsetLength = 0;
                                        for (int k = nPrevStartLineIdx + 1; k < nFailedLineIdx; k++)
                                        {
                                            dOffsetLength += listLineInfo[k].dLength;
                                        }
                                        #region [이전 라인 오프셋 처리]
                                        // A short enough offset links the group: the runs between
                                        // become bOffset and lose their braces, run j receives the
                                        // link, and the previous braced run is marked as its
                                        // source.
                                        if ((int)dOffsetLength <= Constants.nOffsetLength)
                                        {
                                            bOffset = true;

                                            for (int k = nPrevStartLineIdx + 1; k < j; k++)
                                            {
                                                var stOffsetLineInfo = listLineInfo[k];
                                                stOffsetLineInfo.bOffset = true;
                                                stOffsetLineInfo.bOffsetNextLine = false;
                                                stOffsetLineInfo.nOffsetPrevLineIdx = nPrevStartLineIdx;
                                                stOffsetLineInfo.nOffsetNextLineIdx = j;
                                                // Offset runs lose all brace counts and slice
                                                // indices, so none of the later passes reads braces
                                                // from them.
                                                stOffsetLineInfo.nBraceCnt = stOffsetLineInfo.nRealBraceCnt = 0;
                                                stOffsetLineInfo.nBraceStartIdx = stOffsetLineInfo.nBraceEndIdx = 0;

                                                listLineInfo[k] = stOffsetLineInfo;
                                            }

                                            var stOffsetNextLineInfo = listLineInfo[j];
                                            stOffsetNextLineInfo.bOffsetNextLine = true;
                                            stOffsetNextLineInfo.nOffsetPrevLineIdx = nPrevStartLineIdx;
                                            // The receiving run's dOffsetTotLength covers the
                                            // source, the offset and itself: a 3000 source, 400 of
                                            // offset and a 2500 receiver give 5900.
                                            stOffsetNextLineInfo.dOffsetTotLength = stLineInfo.dLength + dOffsetLength + stOffsetNextLineInfo.dLength;
                                            // When the source holds braces, the receiver's slice
                                            // starts at the source's first brace and its real
                                            // count includes them, so the later passes treat both
                                            // runs as one.
                                            if (stLineInfo.nRealBraceCnt > 0)
                                            {
                                                stOffsetNextLineInfo.nBraceStartIdx = stLineInfo.nBraceStartIdx;
                                                if (stOffsetNextLineInfo.nBraceEndIdx < stLineInfo.nBraceEndIdx)
                                                    stOffsetNextLineInfo.nBraceEndIdx = stLineInfo.nBraceEndIdx;
                                                stOffsetNextLineInfo.nRealBraceCnt += stLineInfo.nRealBraceCnt;
                                            }
                                            listLineInfo[j] = stOffsetNextLineInfo;

                                            stLineInfo.bOffsetPrevLine = true;
                                            stLineInfo.dOffsetTotLength = stOffsetNextLineInfo.dOffsetTotLength;
                                            stLineInfo.nOffsetNextLineIdx = j;
                                            // The source keeps its own length but records the
                                            // receiver's index and total length, which the failure
                                            // pass uses to skip over it.
                                            listLineInfo[nPrevStartLineIdx] = stLineInfo;
                                        }
                                        #endregion
                                        else
                                        {
                                            // A parallel run that is too far away, before any link
                                            // has been made, marks every run from the one after
                                            // the source up to j as bExceptBrace.
                                            if (!bOffset)
                                            {
                                                for (int k = nPrevStartLineIdx + 1; k <= j; k++)
                                                {
                                                    var stExceptLineInfo = listLineInfo[k];
                                                    stExceptLineInfo.bExceptBrace = true;
                                                    listLineInfo[k] = stExceptLineInfo;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        #region [각도 반대, offset 된게 아입니다.]

                                        // 같은 라인에서 날라서 이어지는 배관( 3중 휨)
                                        // J가 지그재그 라인의 끝까지 이르렀을 때 배관 뽑아내자
                                        if (bOffset && j == nFailedLineIdx)
                                        {
                                            // After a link, reaching the chain end with a
                                            // non-parallel run excludes that end run and stops
                                            // this scan.
                                            var stFailedLineInfo = listLineInfo[nFailedLineIdx];
                                            stFailedLineInfo.bExceptBrace = true;
                                            // failed 라인에게 4번째 휨은 예외라인 정보 넣어줌
                                            listLineInfo[nFailedLineIdx] = stFailedLineInfo;
                                            break;
                                        }
                                        #endregion
                                    }
                                }
                            }
                            else if (nOverlapCnt == 1)
                            {
                                // With exactly one counted run, the run after the previous braced
                                // run is excluded outright without an angle test.
                                stLineInfo = listLineInfo[nPrevStartLineIdx + 1];
                                stLineInfo.bExceptBrace = true;
                                listLineInfo[nPrevStartLineIdx + 1] = stLineInfo;
                            }

                            // 현재 라인에서의 처리
                            int nStart = nFailedLineIdx + 1;

                            // 각도 체크 후 다음 라인 비교
                            nOverlapCnt = 0;
                            // The second stretch starts at nStart, the run after the chain end.
                            // Its count is the number of runs from there up to, but not including,
                            // the current run.
                            stLineInfo = listLineInfo[nStart];

                            for (int j = nStart; j < nLineIdx; j++)
                            {
                                nOverlapCnt++;
                            }

                            // Two or more runs before the current one allow a link from nStart
                            // that may end on the current run.
                            if (nOverlapCnt >= 2)
                            {
                                // 3개 이상 라인 처리
                                bool bOffset = false;
                                // Uses the same parallel test as above, measured from the last
                                // segment of the nStart run.
                                for (int j = nStart + 1; j <= nLineIdx; j++)
                                {
                                    var angleTemp = listTotUnitLine[listLineInfo[nStart].nUnitLineEndIdx].line.Angle
                                        - listTotUnitLine[listLineInfo[j].nUnitLineFirstIdx].line.Angle;

                                    int nOffsetAngle = RadianToDegreeInt(angleTemp);
                                    if (nOffsetAngle == 0 || nOffsetAngle == 180)
                                    {
                                        double dOffsetLength = 0;
                                        for (int k = nStart + 1; k < j; k++)
                                        {
                                            dOffsetLength += listLineInfo[k].dLength;
                                        }
                                        #region [이전 라인 오프셋 처리]
                                        if ((int)dOffsetLength <= Constants.nOffsetLength)
                                        {
                                            bOffset = true;

                                            // Runs inside this offset also have their start and
                                            // end distance classes reset to dt0.
                                            for (int k = nStart + 1; k < j; k++)
                                            {
                                                var stOffsetLineInfo = listLineInfo[k];
                                                stOffsetLineInfo.bOffset = true;
                                                stOffsetLineInfo.bOffsetNextLine = false;
                                                stOffsetLineInfo.nOffsetPrevLineIdx = nStart;
                                                stOffsetLineInfo.nOffsetNextLineIdx = j;
                                                stOffsetLineInfo.nBraceCnt = stOffsetLineInfo.nRealBraceCnt = 0;
                                                stOffsetLineInfo.nBraceStartIdx = stOffsetLineInfo.nBraceEndIdx = 0;
                                                stOffsetLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                                stOffsetLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                                listLineInfo[k] = stOffsetLineInfo;
                                            }

                                            var stOffsetNextLineInfo = listLineInfo[j];
                                            // When the receiver is the current run, its working
                                            // copy stLineInfoTemp is read and updated instead of
                                            // the list entry, because the final write-back would
                                            // overwrite the entry.
                                            if (j == nLineIdx)
                                                stOffsetNextLineInfo = stLineInfoTemp;
                                            
                                            stOffsetNextLineInfo.bOffsetNextLine = true;
                                            stOffsetNextLineInfo.nOffsetPrevLineIdx = nStart;
                                            stOffsetNextLineInfo.dOffsetTotLength = stLineInfo.dLength + dOffsetLength + stOffsetNextLineInfo.dLength;
                                            if (stLineInfo.nRealBraceCnt > 0)
                                            {
                                                stOffsetNextLineInfo.nBraceStartIdx = stLineInfo.nBraceStartIdx;
                                                stOffsetNextLineInfo.nBraceCnt += stLineInfo.nBraceCnt;
                                                stOffsetNextLineInfo.nRealBraceCnt += stLineInfo.nRealBraceCnt;
                                            }

                                            // The receiver is written to the list only when it is
                                            // an intermediate run; for the current run the copy
                                            // waits for the write-back at the end of the loop.
                                            if (j == nLineIdx)
                                                stLineInfoTemp = stOffsetNextLineInfo;
                                            else
                                                listLineInfo[j] = stOffsetNextLineInfo;

                                            stLineInfo.bOffsetPrevLine = true;
                                            stLineInfo.dOffsetTotLength = stOffsetNextLineInfo.dOffsetTotLength;
                                            stLineInfo.nOffsetNextLineIdx = j;
                                            listLineInfo[nStart] = stLineInfo;

                                            // Once the current run receives the link, its braces
                                            // are measured from the nStart run's start. A brace
                                            // 500 along the current run, with a 2000 source and
                                            // 300 of offset, moves to 2800 plus the stored 0.001.
                                            item.dFrontDist += dOffsetLength + stLineInfo.dLength;

                                            // The following braces on the same run sit directly
                                            // after this one in listTotBrace, so the shift stops
                                            // at the first brace of another run. Shifted braces
                                            // are stored now and read again when the loop reaches
                                            // them.
                                            for (int k = i + 1; k < listTotBrace.Count; k++)
                                            {
                                                if (listTotBrace[k].nLineIdx != nLineIdx)
                                                    break;
                                                st_BRACE_SET_INFO stBraceInfoTemp = listTotBrace[k];
                                                stBraceInfoTemp.dFrontDist += dOffsetLength + stLineInfo.dLength;
                                                listTotBrace[k] = stBraceInfoTemp;
                                            }
                                        }
                                        #endregion
                                    }
                                    else if (bOffset && j == nLineIdx)
                                    {
                                        // After a link has been made, a non-parallel current run
                                        // is excluded.
                                        stLineInfoTemp.bExceptBrace = true;
                                    }
                                }
                            }
                            else if (nOverlapCnt == 1)
                            {
                                // A single run in the second stretch, with nStart directly before
                                // the current run, is excluded.
                                stLineInfo.bExceptBrace = true;
                                listLineInfo[nStart] = stLineInfo;
                            }
                        }
                        else if (nOverlapCnt >= 2)
                        {
                            // 이전라인에서 라인 하나 터졌을 때
                            for (int j = nPrevLineIdx + 1; j <= nLineIdx; j++)
                            {
                                // No chain end lies between, so the runs from the previous braced
                                // run to this one are tested for an offset link from it. The
                                // current run's slice end is set to this brace on every pass.
                                stLineInfoTemp.nBraceEndIdx = i;

                                var angleTemp = listTotUnitLine[listLineInfo[nPrevLineIdx].nUnitLineEndIdx].line.Angle
                                    - listTotUnitLine[listLineInfo[j].nUnitLineFirstIdx].line.Angle;
                                
                                int nOffsetAngle = RadianToDegreeInt(angleTemp);
                                if (nOffsetAngle == 0 || nOffsetAngle == 180)
                                {
                                    double dOffsetLength = 0;
                                    for (int k = nPrevLineIdx + 1; k < j; k++)
                                    {
                                        dOffsetLength += listLineInfo[k].dLength;
                                    }
                                    // If the runs between the source and j are short enough in
                                    // total, they become offset runs.
                                    if ((int)dOffsetLength <= Constants.nOffsetLength)
                                    {
                                        st_LINE_INFO stOffsetLineInfo;
                                        // Offset runs lose their counts, slice indices and
                                        // distance classes, as in the branches above.
                                        for (int k = nPrevLineIdx + 1; k < j; k++)
                                        {
                                            stOffsetLineInfo = listLineInfo[k];
                                            stOffsetLineInfo.bOffset = true;
                                            stOffsetLineInfo.bOffsetNextLine = false;
                                            stOffsetLineInfo.nOffsetPrevLineIdx = nPrevLineIdx;
                                            stOffsetLineInfo.nOffsetNextLineIdx = j;
                                            stOffsetLineInfo.nBraceCnt = stOffsetLineInfo.nRealBraceCnt = 0;
                                            stOffsetLineInfo.nBraceStartIdx = stOffsetLineInfo.nBraceEndIdx = 0;
                                            stOffsetLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            stOffsetLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                            listLineInfo[k] = stOffsetLineInfo;
                                        }

                                        // Run j receives the link; when j is the current run, its
                                        // working copy is used.
                                        stOffsetLineInfo = listLineInfo[j];
                                        if (nLineIdx == j)
                                            stOffsetLineInfo = stLineInfoTemp;
                                        stOffsetLineInfo.bOffsetNextLine = true;
                                        stOffsetLineInfo.nOffsetPrevLineIdx = nPrevLineIdx;
                                        stOffsetLineInfo.dOffsetTotLength = stPrevLineInfoTemp.dLength + dOffsetLength + stOffsetLineInfo.dLength;
                                        if (stPrevLineInfoTemp.nRealBraceCnt > 0)
                                        {
                                            stOffsetLineInfo.nBraceStartIdx = stPrevLineInfoTemp.nBraceStartIdx;
                                            // When j is an intermediate run rather than the
                                            // current one, its slice ends at the brace just before
                                            // the current run's first brace, so it covers the
                                            // source's braces.
                                            if (nLineIdx != j)
                                                stOffsetLineInfo.nBraceEndIdx = stLineInfoTemp.nBraceStartIdx - 1;
                                            stOffsetLineInfo.nBraceCnt += stPrevLineInfoTemp.nBraceCnt;
                                            stOffsetLineInfo.nRealBraceCnt += stPrevLineInfoTemp.nRealBraceCnt;
                                        }
                                        listLineInfo[j] = stOffsetLineInfo;

                                        // The source is marked and stored with the receiver's
                                        // index and the combined length.
                                        stPrevLineInfoTemp.bOffsetPrevLine = true;
                                        stPrevLineInfoTemp.dOffsetTotLength = stOffsetLineInfo.dOffsetTotLength;
                                        stPrevLineInfoTemp.nOffsetNextLineIdx = j;
                                        listLineInfo[nPrevLineIdx] = stPrevLineInfoTemp;

                                        // If the current run receives the link, this brace and the
                                        // following braces of the current run are shifted by the
                                        // offset plus the source length, as in the branch above.
                                        if (nLineIdx == j)
                                        {
                                            stLineInfoTemp = stOffsetLineInfo;

                                            // 라인 끝날 때  item 주관, 브레이스 거리 계산에 관여

                                            item.dFrontDist += dOffsetLength + stPrevLineInfoTemp.dLength;

                                            for (int k = i + 1; k < listTotBrace.Count; k++)
                                            {
                                                if (listTotBrace[k].nLineIdx != nLineIdx)
                                                    break;

                                                st_BRACE_SET_INFO stBraceInfoTemp = listTotBrace[k];
                                                stBraceInfoTemp.dFrontDist += dOffsetLength + stPrevLineInfoTemp.dLength;
                                                listTotBrace[k] = stBraceInfoTemp;
                                            }
                                            
                                        }
                                    }
                                    else if (nLineIdx == j)
                                    {
                                        // When the current run is reached without a short enough
                                        // offset, only the run right after the source is excluded.
                                        var stExceptLineInfo = listLineInfo[nPrevLineIdx + 1];
                                        stExceptLineInfo.bExceptBrace = true;
                                        listLineInfo[nPrevLineIdx + 1] = stExceptLineInfo;
                                    }
                                }
                            }
                        }
                        else if (nOverlapCnt == 1)
                        {
                            // A count of 1 without a chain end excludes the run after the previous
                            // braced run.
                            stLineInfo = listLineInfo[nPrevLineIdx + 1];
                            stLineInfo.bExceptBrace = true;
                            listLineInfo[nPrevLineIdx + 1] = stLineInfo;
                        }
                    }
                    else if (nLineIdx > 1)
                    {
                        // 첫 라인과 현재 라인 사이의 오프셋 처리
                        nPrevLineIdx = 0;
                        // The first braced run lies beyond index 1 and no braced run precedes it,
                        // so run 0 is tested as a link source for the current run.
                        st_LINE_INFO stFirstLineInfo = listLineInfo[nPrevLineIdx];
                        var angleTemp = listTotUnitLine[listLineInfo[nPrevLineIdx].nUnitLineEndIdx].line.Angle
                            - listTotUnitLine[listLineInfo[nLineIdx].nUnitLineFirstIdx].line.Angle;

                        int nOffsetAngle = RadianToDegreeInt(angleTemp);
                        // A link from run 0 needs the same parallel angle test, 0 or 180.
                        if (nOffsetAngle == 0 || nOffsetAngle == 180)
                        {
                            double dOffsetLength = 0;
                            for (int k = nPrevLineIdx + 1; k < nLineIdx; k++)
                            {
                                dOffsetLength += listLineInfo[k].dLength;
                            }
                            // Uses the same offset length limit as the other branches.
                            if ((int)dOffsetLength <= Constants.nOffsetLength)
                            {
                                for (int k = nPrevLineIdx + 1; k < nLineIdx; k++)
                                {
                                    var stOffsetLineInfo = listLineInfo[k];
                                    stOffsetLineInfo.bOffset = true;
                                    stOffsetLineInfo.bOffsetNextLine = false;
                                    stOffsetLineInfo.nOffsetPrevLineIdx = nPrevLineIdx;
                                    stOffsetLineInfo.nOffsetNextLineIdx = nLineIdx;
                                    stOffsetLineInfo.nBraceCnt = stOffsetLineInfo.nRealBraceCnt = 0;
                                    stOffsetLineInfo.nBraceStartIdx = stOffsetLineInfo.nBraceEndIdx = 0;
                                    stOffsetLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                    stOffsetLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                    listLineInfo[k] = stOffsetLineInfo;
                                }

                                stLineInfoTemp.bOffsetNextLine = true;
                                stLineInfoTemp.nOffsetPrevLineIdx = nPrevLineIdx;
                                stLineInfoTemp.dOffsetTotLength = stFirstLineInfo.dLength + dOffsetLength + stLineInfoTemp.dLength;
                                if (stFirstLineInfo.nRealBraceCnt > 0)
                                {
                                    stLineInfoTemp.nBraceStartIdx = stFirstLineInfo.nBraceStartIdx;
                                    stLineInfoTemp.nBraceCnt += stFirstLineInfo.nBraceCnt;
                                    stLineInfoTemp.nRealBraceCnt += stFirstLineInfo.nRealBraceCnt;
                                }
                                // The current run is stored here as well as by the write-back at
                                // the end of the loop.
                                listLineInfo[nLineIdx] = stLineInfoTemp;

                                // Run 0 takes the combined length and the source mark.
                                stFirstLineInfo.bOffsetPrevLine = true;
                                stFirstLineInfo.dOffsetTotLength = stLineInfoTemp.dOffsetTotLength;
                                listLineInfo[nPrevLineIdx] = stFirstLineInfo;

                                // The current run's braces are shifted by the offset plus run 0's
                                // length, so they are measured from run 0's start.
                                item.dFrontDist += dOffsetLength + stFirstLineInfo.dLength;

                                for (int k = i + 1; k < listTotBrace.Count; k++)
                                {
                                    if (listTotBrace[k].nLineIdx != nLineIdx)
                                        break;

                                    st_BRACE_SET_INFO stBraceInfoTemp = listTotBrace[k];
                                    stBraceInfoTemp.dFrontDist += dOffsetLength + stFirstLineInfo.dLength;
                                    listTotBrace[k] = stBraceInfoTemp;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A further brace on the same run extends the run's slice to include it.
                    stLineInfoTemp.nBraceEndIdx = i;
                    listLineInfo[nLineIdx] = stLineInfoTemp;

                    // Runs after the last braced run are examined only here, when the final brace
                    // of the list is not the first on its run.
                    if (i == listTotBrace.Count - 1)
                    {
                        // 마지막 라인 처리

                        // item 사라지는 경우 파악
                        int nStart = nLineIdx;
                        // nChk counts the runs after the last braced run, up to the last run of
                        // the area; two or more allow a link, and exactly one is excluded.
                        int nEnd = listLineInfo.Count - 1;
                        st_LINE_INFO stLineInfo = listLineInfo[nStart];

                        // 같은 라인에서 날라서 이어지는 배관
                        int nChk = nEnd - nStart;
                        if (nChk >= 2)
                        {
                            bool bOffset = false;
                            for (int j = nStart + 1; j <= nEnd; j++)
                            {
                                // A run that opens a new chain ends the scan, so trailing links
                                // never cross a chain split.
                                if (listLineInfo[j].bStart)
                                    break;
                                var angleTemp = listTotUnitLine[listLineInfo[nStart].nUnitLineEndIdx].line.Angle
                                    - listTotUnitLine[listLineInfo[j].nUnitLineFirstIdx].line.Angle;
                                int nOffsetAngle = RadianToDegreeInt(angleTemp);
                                if (nOffsetAngle == 0 || nOffsetAngle == 180)
                                {
                                    double dOffsetLength = 0;
                                    for (int k = nStart + 1; k < j; k++)
                                    {
                                        dOffsetLength += listLineInfo[k].dLength;
                                    }
                                    #region [내부 상부 모양 처리]
                                    // A short enough offset links the last braced run to run j in
                                    // the same way as above.
                                    if ((int)dOffsetLength <= Constants.nOffsetLength)
                                    {
                                        bOffset = true;

                                        for (int k = nStart + 1; k < j; k++)
                                        {
                                            var stOffsetLineInfo = listLineInfo[k];
                                            stOffsetLineInfo.bOffset = true;
                                            stOffsetLineInfo.bOffsetNextLine = false;
                                            stOffsetLineInfo.nOffsetPrevLineIdx = nStart;
                                            stOffsetLineInfo.nOffsetNextLineIdx = j;
                                            stOffsetLineInfo.nBraceCnt = stOffsetLineInfo.nRealBraceCnt = 0;
                                            stOffsetLineInfo.nBraceStartIdx = stOffsetLineInfo.nBraceEndIdx = 0;

                                            listLineInfo[k] = stOffsetLineInfo;
                                        }

                                        var stOffsetNextLineInfo = listLineInfo[j];
                                        stOffsetNextLineInfo.bOffsetNextLine = true;
                                        stOffsetNextLineInfo.nOffsetPrevLineIdx = nStart;
                                        stOffsetNextLineInfo.dOffsetTotLength = stLineInfo.dLength + dOffsetLength + stOffsetNextLineInfo.dLength;
                                        if (stLineInfo.nRealBraceCnt > 0)
                                        {
                                            stOffsetNextLineInfo.nBraceStartIdx = stLineInfo.nBraceStartIdx;
                                            // Unlike the earlier branches, the receiver takes the
                                            // source's slice end as well as its start.
                                            stOffsetNextLineInfo.nBraceEndIdx = stLineInfo.nBraceEndIdx;
                                            stOffsetNextLineInfo.nBraceCnt += stLineInfo.nBraceCnt;
                                            stOffsetNextLineInfo.nRealBraceCnt += stLineInfo.nRealBraceCnt;
                                        }

                                        // A receiving run that still has no real braces after
                                        // taking the source's braces is excluded.
                                        if (stOffsetNextLineInfo.nRealBraceCnt == 0)
                                        {
                                            stOffsetNextLineInfo.bExceptBrace = true;
                                        }

                                        listLineInfo[j] = stOffsetNextLineInfo;

                                        // The source takes the receiver's index and the combined
                                        // length.
                                        stLineInfo.bOffsetPrevLine = true;
                                        stLineInfo.dOffsetTotLength = stOffsetNextLineInfo.dOffsetTotLength;
                                        stLineInfo.nOffsetNextLineIdx = j;
                                        listLineInfo[nStart] = stLineInfo;

                                        // If the source is the current run, its working copy is
                                        // refreshed so that the write-back after the branches
                                        // keeps the link fields.
                                        if (stLineInfoTemp.nLineIdx == stLineInfo.nLineIdx)
                                            stLineInfoTemp = stLineInfo;
                                    }
                                    #endregion
                                    else
                                    {
                                        if (!bOffset)
                                        {
                                            for (int k = nStart + 1; k <= j; k++)
                                            {
                                                var stExceptLineInfo = listLineInfo[k];
                                                stExceptLineInfo.bExceptBrace = true;
                                                listLineInfo[k] = stExceptLineInfo;
                                            }
                                        }
                                    }
                                }
                                #region [각도 반대, offset 된게 아입니다.]
                                else if (bOffset && j == nEnd)
                                {
                                    // After a link, a non-parallel last run is excluded.
                                    var stFailedLineInfo = listLineInfo[nEnd];
                                    stFailedLineInfo.bExceptBrace = true;
                                    listLineInfo[nEnd] = stFailedLineInfo;
                                }
                                #endregion
                            }
                        }
                        else if (nChk == 1)
                        {
                            // A single trailing run is excluded.
                            stLineInfo = listLineInfo[nStart + 1];
                            stLineInfo.bExceptBrace = true;
                            listLineInfo[nStart + 1] = stLineInfo;
                        }
                    }
                }

                // Every change to the current run must go through stLineInfoTemp, because this
                // store replaces whatever the branches above wrote to the current run's entry.
                listLineInfo[nLineIdx] = stLineInfoTemp;
                nPrevLineIdx = nLineIdx;                
                
                // Stores the brace, including any dFrontDist shift applied to item.
                listTotBrace[i] = item;
            }

            // Second pass over the runs: it excludes runs left without braces or links, then
            // classifies the start and end distances of each brace on the remaining runs.
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                st_LINE_INFO stLineInfo = listLineInfo[i];

                // 휘는 곳, 지워진 곳 형제이거나 전/다음 라인이 예외라인
                if (stLineInfo.nRealBraceCnt == 0)
                {
                    // A run with no real braces that is neither a link source, an offset run nor a
                    // receiver is excluded.
                    if (!stLineInfo.bOffsetPrevLine)
                    {
                        if (!stLineInfo.bOffset)
                        {
                            if (!stLineInfo.bOffsetNextLine)
                            {
                                stLineInfo.bExceptBrace = true;
                                listLineInfo[i] = stLineInfo;
                            }
                        }
                    }
                }

                // 브레이스 거리 체크 처리하지 않음(휘는 곳, 짤리는 곳 모두 포함됨)
                if (!stLineInfo.bExceptBrace)
                {
                    // Only standalone runs and link receivers are classified. Offset runs and link
                    // sources are handled through their receiver, whose slice and length cover
                    // them.
                    if (!stLineInfo.bOffset && !stLineInfo.bOffsetPrevLine)
                    {
                        // A receiver is measured over its dOffsetTotLength, which matches its
                        // shifted brace distances.
                        double dLength = stLineInfo.dLength;
                        if (stLineInfo.bOffsetNextLine)
                            dLength = stLineInfo.dOffsetTotLength;

                        int nNextLineNo = stLineInfo.nLineIdx + 1;
                        int nBraceStart = stLineInfo.nBraceStartIdx;
                        int nBraceEnd = stLineInfo.nBraceEndIdx;
                        bool bStart = stLineInfo.bStart;
                        bool bValveStart = stLineInfo.bValveStart;
                        bool bValveEnd = stLineInfo.bValveEnd;
                        bool bNearStart = stLineInfo.bNearStart;
                        bool bNearEnd = stLineInfo.bNearEnd;
                        List<st_BRACE_SET_INFO> listHorTemp = new List<st_BRACE_SET_INFO>();
                        List<st_BRACE_SET_INFO> listVerTemp = new List<st_BRACE_SET_INFO>();

                        // Only HorizontalBrace goes to listHorTemp; vertical and four-way braces
                        // both go to listVerTemp.
                        for (int j = nBraceStart; j <= nBraceEnd; j++)
                        {
                            st_BRACE_SET_INFO item = listTotBrace[j];
                            if (item.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                listHorTemp.Add(item);
                            else
                                listVerTemp.Add(item);
                        }

                        // The per-type counts are stored on the run for the failure pass.
                        stLineInfo.nHorBraceCnt = listHorTemp.Count;
                        stLineInfo.nVerBraceCnt = listVerTemp.Count;                        

                        // Braces are renumbered in place: horizontals first, then verticals, both
                        // within the run's range. Later lookups depend on this order when they
                        // take the last entry of the range, or skip forward by nHorBraceCnt.
                        for (int j = 0; j < listHorTemp.Count; j++)
                        {
                            st_BRACE_SET_INFO stBraceInfoTemp = listHorTemp[j];
                            stBraceInfoTemp.nIdx = nBraceStart + j;
                            listHorTemp[j] = stBraceInfoTemp;
                            listTotBrace[stBraceInfoTemp.nIdx] = stBraceInfoTemp;
                        }

                        for (int j = 0; j < listVerTemp.Count; j++)
                        {
                            st_BRACE_SET_INFO stBraceInfoTemp = listVerTemp[j];
                            stBraceInfoTemp.nIdx = nBraceStart + listHorTemp.Count + j;
                            listVerTemp[j] = stBraceInfoTemp;
                            listTotBrace[stBraceInfoTemp.nIdx] = stBraceInfoTemp;
                        }

                        // =================== 가로 보강재가 둘 이상인 경우 =============
                        if (listHorTemp.Count >= 2)
                        {
                            // 마지막 가로 보강재의 경우 뒷 라인이 예외 라인일 때 뒷배관 너비까지도 고려하여 간격 확인

                            for (int j = listHorTemp.Count - 1; j >= 0; j--)
                            {
                                // The braces are walked from the last one backwards because each
                                // brace after the first turns its dFrontDist into the gap from the
                                // previous brace while that brace still holds its distance from
                                // the run start. With fronts of 500, 2300 and 4100, the third
                                // becomes 1800, then the second becomes 1800, and the first keeps
                                // 500; each dBackDist then reads the already converted gap of the
                                // brace after it.
                                st_BRACE_SET_INFO stBraceInfoTemp = listHorTemp[j];
                                if (j == listHorTemp.Count - 1)
                                {
                                    stBraceInfoTemp.bLineLastBrace = true;
                                    // The back distance of the last horizontal is the rest of the
                                    // run, truncated after adding 0.01: a length of 7500.4 and a
                                    // front of 5200.001 give 2300.
                                    stBraceInfoTemp.dBackDist = (int)(dLength - stBraceInfoTemp.dFrontDist + 0.01);

                                    // Case 1) 맨 끝의 수평 보강재이면서 1800 초과
                                    if ((int)stBraceInfoTemp.dBackDist > 1800)
                                    {
                                        // 수평 보강재 + 1
                                        stLineInfo.nBraceCnt++;
                                        // More than 1800 remains behind the last horizontal, so
                                        // one more brace is counted and the brace end is marked
                                        // dtNormal.
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                        if (stLineInfo.bEnd)
                                        {
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            if ((int)dLength < 6000)
                                            {
                                                // 6m 미만은 무조건 0
                                                stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt0;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                            }
                                        }
                                        else if (listLineInfo[nNextLineNo].nRealBraceCnt > 0)
                                        {
                                            // When the next run carries braces, the brace end
                                            // stays dtNormal only if that run has a non-horizontal
                                            // brace within Constants.nStandardNearDist of its
                                            // start. The run end becomes dt0 either way.
                                            bool bNormal = false;
                                            for (int k = listLineInfo[nNextLineNo].nBraceStartIdx; k <= listLineInfo[nNextLineNo].nBraceEndIdx; k++)
                                            {
                                                if (listTotBrace[k].eBraceType != e_BRACE_TYPE.HorizontalBrace
                                                    && (int)listTotBrace[k].dFrontDist <= Constants.nStandardNearDist)
                                                {
                                                    bNormal = true;
                                                    break;
                                                }
                                            }

                                            if (!bNormal)
                                                stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt0;

                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                        }
                                    }
                                    // Case 2) 맨 끝의 수평 보강재이면서 600 이하
                                    else if ((int)stBraceInfoTemp.dBackDist <= 600)
                                    {
                                        // When 600 or less remains, the brace and the run end are
                                        // dt600 and dEndDist records the remainder. At a chain
                                        // end, the brace is marked as a valve or near brace when
                                        // that end has such a fitting; otherwise both are raised
                                        // to dt1800.
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;

                                        // 라인의 끝일때 b로 처리해줌
                                        if (stLineInfo.bEnd)
                                        {
                                            if (stLineInfo.bValveEnd || stLineInfo.bNearEnd)
                                            {
                                                if (stLineInfo.bValveEnd)
                                                    stBraceInfoTemp.bValveBrace = true;
                                                else if (stLineInfo.bNearEnd)
                                                    stBraceInfoTemp.bNearBrace = true;
                                            }
                                            else
                                            {
                                                stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            }
                                        }
                                    }
                                    // Case 3) 600 초과 1800 이하
                                    else
                                    {
                                        // A remainder between 600 and 1800 is classed dt1800.
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                                    }
                                    listLineInfo[i] = stLineInfo;
                                }
                                else
                                {
                                    // The next brace's dFrontDist was converted to a gap one step
                                    // earlier, so this brace's dBackDist is its spacing to the
                                    // next horizontal.
                                    stBraceInfoTemp.dBackDist = listHorTemp[j + 1].dFrontDist;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                }

                                if (j == 0)
                                {
                                    // The start fields go to the run that actually holds the first
                                    // brace. On a link receiver this can be the source run, whose
                                    // index the brace kept.
                                    st_LINE_INFO stLineInfoTempTemp = stLineInfo;
                                    if (stLineInfo.nLineIdx != stBraceInfoTemp.nLineIdx)
                                        stLineInfoTempTemp = listLineInfo[stBraceInfoTemp.nLineIdx];
                                    // 첫번째 수평 보강재 주관 & 1800 초과
                                    if ((int)stBraceInfoTemp.dFrontDist > 1800)
                                    {
                                        // 수평 보강재 + 1
                                        stLineInfo.nBraceCnt++;
                                        // 첫 번째 시작점 처리
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                        // More than 1800 before the first brace: one more brace is
                                        // counted, and the holding run's start becomes dt0 with a
                                        // start distance of zero.
                                        stLineInfoTempTemp.eStartDistType = e_DIST_TYPE.dt0;
                                        stLineInfoTempTemp.dStartDist = 0;
                                    }
                                    // 첫 번째 수평 보강재 주관 & 600 이하
                                    else if ((int)stBraceInfoTemp.dFrontDist <= 600)
                                    {
                                        // Within 600 of the start, the valve or near flag comes
                                        // from the run being classified, and a chain start without
                                        // a valve or near fitting is raised to dt1800.
                                        if (stLineInfo.bValveStart)
                                            stBraceInfoTemp.bValveBrace = true;
                                        else if (stLineInfo.bNearStart)
                                            stBraceInfoTemp.bNearBrace = true;
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt600;
                                        stLineInfoTempTemp.eStartDistType = e_DIST_TYPE.dt600;

                                        if (stLineInfoTempTemp.bStart)
                                        {
                                            if (!stLineInfoTempTemp.bValveStart && !stLineInfoTempTemp.bNearStart)
                                            {
                                                stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                                stLineInfoTempTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                        }
                                            
                                        stLineInfoTempTemp.dStartDist = stBraceInfoTemp.dFrontDist;
                                    }
                                    else
                                    {
                                        // Between 600 and 1800, the start is dt1800 and the
                                        // distance is kept.
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                        stLineInfoTempTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                        stLineInfoTempTemp.dStartDist = stBraceInfoTemp.dFrontDist;
                                    }

                                    // The updated holder is stored at its own index when it is
                                    // another run; otherwise it replaces stLineInfo so that its
                                    // start fields survive the store below.
                                    if (stLineInfo.nLineIdx != stBraceInfoTemp.nLineIdx)
                                    {
                                        listLineInfo[stBraceInfoTemp.nLineIdx] = stLineInfoTempTemp;
                                    }
                                    else
                                    {
                                        stLineInfo = stLineInfoTempTemp;
                                    }
                                    listLineInfo[i] = stLineInfo;
                                }
                                else
                                {
                                    // Converts the distance to the gap from the previous
                                    // horizontal, truncated after adding 0.01, so 2300.001 minus
                                    // 500.001 gives 1800.
                                    stBraceInfoTemp.dFrontDist = (int)(stBraceInfoTemp.dFrontDist - listHorTemp[j - 1].dFrontDist + 0.01);
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                }

                                listHorTemp[j] = stBraceInfoTemp;
                                listTotBrace[stBraceInfoTemp.nIdx] = stBraceInfoTemp;
                            }

                            // 수직 보강재 
                            for (int j = listVerTemp.Count - 1; j >= 0; j--)
                            {
                                // The verticals, which here include four-way braces, follow the
                                // same backward order, so their gaps and back distances are
                                // derived as for the horizontals.
                                st_BRACE_SET_INFO stBraceInfoTemp = listVerTemp[j];
                                if (j == listVerTemp.Count - 1)
                                {
                                    // The last vertical is first marked as the end vertical.
                                    // Within 600 of the end it is dt600 and takes the valve or
                                    // near flag; a remainder over Global.dHorMaxLength clears the
                                    // end mark and counts one more vertical and one more brace on
                                    // the run.
                                    stBraceInfoTemp.bVerticalEnd = true;
                                    stBraceInfoTemp.bLineLastBrace = true;
                                    stBraceInfoTemp.dBackDist = (int)(dLength - stBraceInfoTemp.dFrontDist + 0.01);
                                    // 수직 보강재 주관 & 600 이하
                                    if ((int)stBraceInfoTemp.dBackDist <= 600)
                                    {
                                        if (stLineInfo.bValveEnd)
                                            stBraceInfoTemp.bValveBrace = true;
                                        else if (stLineInfo.bNearEnd)
                                            stBraceInfoTemp.bNearBrace = true;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    // 수직 보강재 주관 & 600 초과
                                    else
                                    {
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                        if (stBraceInfoTemp.dBackDist > Global.dHorMaxLength)
                                        {
                                            stBraceInfoTemp.bVerticalEnd = false;
                                            stLineInfo.nVerBraceCnt += 1;
                                            stLineInfo.nBraceCnt += 1;
                                        }
                                    }
                                    listLineInfo[i] = stLineInfo;
                                }
                                else
                                {
                                    // The next vertical's gap has already been converted, so it
                                    // serves as this vertical's back distance.
                                    stBraceInfoTemp.dBackDist = listVerTemp[j + 1].dFrontDist;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                }

                                if (j == 0)
                                {
                                    // The first vertical is marked as the start vertical, and is
                                    // classed dt600 with the valve or near flag when it lies
                                    // within 600 of the start.
                                    stBraceInfoTemp.bVerticalStart = true;
                                    st_LINE_INFO stLineInfoTempTemp = stLineInfo;
                                    if (stLineInfo.nLineIdx != stBraceInfoTemp.nLineIdx)
                                        stLineInfoTempTemp = listLineInfo[stBraceInfoTemp.nLineIdx];

                                    if ((int)stBraceInfoTemp.dFrontDist <= 600)
                                    {
                                        if (stLineInfo.bValveStart)
                                            stBraceInfoTemp.bValveBrace = true;
                                        else if (stLineInfo.bNearStart)
                                            stBraceInfoTemp.bNearBrace = true;

                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        // A first vertical more than Global.dHorMaxLength from the
                                        // start loses the start mark, and one more vertical and
                                        // one more brace are counted.
                                        if ((int)stBraceInfoTemp.dFrontDist > Global.dHorMaxLength)
                                        {
                                            stBraceInfoTemp.bVerticalStart = false;
                                            stLineInfo.nVerBraceCnt += 1;
                                            stLineInfo.nBraceCnt += 1;
                                        }

                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    }

                                    if (stLineInfo.nLineIdx != stBraceInfoTemp.nLineIdx)
                                    {
                                        listLineInfo[stBraceInfoTemp.nLineIdx] = stLineInfoTempTemp;
                                    }
                                    else
                                    {
                                        stLineInfo = stLineInfoTempTemp;
                                    }
                                    listLineInfo[i] = stLineInfo;

                                }
                                else
                                {
                                    // Converts the distance to the gap from the previous vertical,
                                    // truncated the same way as for the horizontals.
                                    stBraceInfoTemp.dFrontDist = (int)(stBraceInfoTemp.dFrontDist - listVerTemp[j - 1].dFrontDist + 0.01);
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                }

                                listVerTemp[j] = stBraceInfoTemp;
                                listTotBrace[stBraceInfoTemp.nIdx] = stBraceInfoTemp;
                            }
                        }
                        // =================== 가로 보강재가 하나인 경우 =====================
                        else if (listHorTemp.Count == 1)
                        {
                            // With a single horizontal, its position alone decides the class of
                            // both ends: near the start, near the end, or away from both.
                            st_BRACE_SET_INFO stBraceInfoTemp = listHorTemp[0];
                            stBraceInfoTemp.bLineLastBrace = true;
                            // The back distance is not truncated here, so the comparisons below
                            // add 0.01 before truncating where they need a whole-number compare.
                            stBraceInfoTemp.dBackDist = dLength - stBraceInfoTemp.dFrontDist;
                            // The brace lies within 600 of the start. If the run is a whole chain
                            // with no valve or near fitting and the brace sits exactly central
                            // (front equals back after truncation, which needs a run of about 1200
                            // or less), both ends are dtCenter.
                            if ((int)stBraceInfoTemp.dFrontDist <= 600)
                            {
                                // 무조건 중앙
                                if (bStart && stLineInfo.bEnd
                                    && ((int)(stBraceInfoTemp.dFrontDist + 0.01) == (int)(stBraceInfoTemp.dBackDist + 0.01))
                                    && !bValveStart && !bValveEnd && !bNearStart && !bNearEnd)
                                {
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.dStartDist = stBraceInfoTemp.dFrontDist;
                                    stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                                }
                                else
                                {
                                    // Otherwise, when the run continues another one and its start
                                    // caliber is at least the previous run's end caliber, the
                                    // start is dt600 and the end dt0. The previous entry exists
                                    // because the first run is always a chain start.
                                    if (!bStart && stLineInfo.nStartCaliber >= listLineInfo[stLineInfo.nLineIdx - 1].nEndCaliber)
                                    {
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt600;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                        stLineInfo.dStartDist = stBraceInfoTemp.dFrontDist;

                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt0;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                        stLineInfo.dEndDist = 0;
                                    }

                                    // A back distance also within 600 makes the end dt600 when the
                                    // next run continues without widening (its start caliber is
                                    // not above this run's end caliber), or when the end has a
                                    // valve or near fitting.
                                    if ((int)(stBraceInfoTemp.dBackDist + 0.01) <= 600)
                                    {
                                        // 뒤에 배관이 있는 제관일 경우
                                        if ((!stLineInfo.bEnd && nNextLineNo < listLineInfo.Count
                                            && !(stLineInfo.nEndCaliber < listLineInfo[nNextLineNo].nStartCaliber))
                                            | bValveEnd | bNearEnd)
                                        {
                                            stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                                        }
                                    }

                                    // If neither end reached dt600, the brace falls back to
                                    // dtCenter at both ends.
                                    if (stBraceInfoTemp.eStartDistType != e_DIST_TYPE.dt600
                                        && stBraceInfoTemp.eEndDistType != e_DIST_TYPE.dt600)
                                    {
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.dStartDist = stBraceInfoTemp.dFrontDist;
                                        stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                                    }
                                }
                            }
                            else if ((int)stBraceInfoTemp.dBackDist <= 600)
                            {
                                // The brace lies within 600 of the end only. It gets dt0 at the
                                // start and dt600 at the end under the same continuation test as
                                // above, and is centered otherwise.
                                if ((!stLineInfo.bEnd && nNextLineNo < listLineInfo.Count
                                    && !(stLineInfo.nEndCaliber < listLineInfo[nNextLineNo].nStartCaliber)) | bValveEnd | bNearEnd)
                                {
                                    // 끝
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt0;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    stLineInfo.dStartDist = 0;
                                    stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                                }
                                else
                                {
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.dStartDist = stBraceInfoTemp.dFrontDist;
                                    stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                                }
                            }
                            else
                            {
                                // The brace is far from both ends. A run under 6000 centers it. On
                                // a longer run, dt1800 goes on the start when the front distance
                                // is under 1800 and on the end otherwise, and the other end is
                                // dtNormal on the brace and dt0 on the run.
                                if ((int)dLength < 6000)
                                {
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                }
                                else
                                {
                                    if ((int)stBraceInfoTemp.dFrontDist < 1800)
                                    {
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                        // 무조건 끝에 예외처리 디폴트 브레이스
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                    }
                                    else
                                    {
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                    }
                                }

                                stLineInfo.dStartDist = stBraceInfoTemp.dFrontDist;
                                stLineInfo.dEndDist = stBraceInfoTemp.dBackDist;
                            }

                            // A valve or near fitting at either end of the run marks the brace,
                            // with valve taking precedence.
                            if (stLineInfo.bValveStart || stLineInfo.bValveEnd)
                                stBraceInfoTemp.bValveBrace = true;
                            else if (stLineInfo.bNearStart || stLineInfo.bNearEnd)
                                stBraceInfoTemp.bNearBrace = true;

                            listHorTemp[0] = stBraceInfoTemp;
                            listTotBrace[stBraceInfoTemp.nIdx] = stBraceInfoTemp;

                            // 기타 수직 보강재가 존재하는 경우
                            if (listVerTemp.Count > 0)
                            {
                                // With one horizontal, only the first entry of listVerTemp is
                                // classified. It is treated as both the start and the end
                                // vertical, using the same position rules as the horizontal, and
                                // the run's fields are left unchanged.
                                stBraceInfoTemp = listVerTemp[0];
                                stBraceInfoTemp.bVerticalStart = true;
                                stBraceInfoTemp.bVerticalEnd = true;
                                stBraceInfoTemp.dBackDist = dLength - stBraceInfoTemp.dFrontDist;

                                if ((int)stBraceInfoTemp.dFrontDist <= 600)
                                {
                                    // The start becomes dt600 under the same caliber test as for
                                    // the horizontal.
                                    if (!bStart && stLineInfo.nStartCaliber >= listLineInfo[stLineInfo.nLineIdx - 1].nEndCaliber)
                                    {
                                        // 끝
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt600;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt0;
                                    }

                                    // The end becomes dt600 under the same continuation test as
                                    // for the horizontal.
                                    if ((int)(stBraceInfoTemp.dBackDist + 0.01) <= 600)
                                    {
                                        // 뒤에 배관이 있는 제관일 경우
                                        if ((!stLineInfo.bEnd && nNextLineNo < listLineInfo.Count
                                            && !(stLineInfo.nEndCaliber < listLineInfo[nNextLineNo].nStartCaliber)) | bValveEnd | bNearEnd)
                                        {
                                            stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                    }

                                    if (stBraceInfoTemp.eStartDistType != e_DIST_TYPE.dt600
                                        && stBraceInfoTemp.eEndDistType != e_DIST_TYPE.dt600)
                                    {
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                    }

                                }
                                else if ((int)stBraceInfoTemp.dBackDist <= 600)
                                {
                                    // 뒤에 배관이 있는 제관일 경우
                                    if ((!stLineInfo.bEnd && nNextLineNo < listLineInfo.Count
                                        && !(stLineInfo.nEndCaliber < listLineInfo[nNextLineNo].nStartCaliber)) | bValveEnd | bNearEnd)
                                    {
                                        // Near the end only, the vertical gets dt0 at the start
                                        // and dt600 at the end when the pipe continues or a
                                        // fitting is present, and is centered otherwise.
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dt0;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                    }
                                }
                                else
                                {
                                    // 중앙
                                    stBraceInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stBraceInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;
                                }

                                if (stLineInfo.bValveStart || stLineInfo.bValveEnd)
                                    stBraceInfoTemp.bValveBrace = true;
                                else if (stLineInfo.bNearStart || stLineInfo.bNearEnd)
                                    stBraceInfoTemp.bNearBrace = true;

                                listVerTemp[0] = stBraceInfoTemp;
                                listTotBrace[stBraceInfoTemp.nIdx] = stBraceInfoTemp;
                            }
                            else
                                stLineInfo.nBraceCnt += 1;
                        }

                        // Stores the classified run, including any counts raised while its braces
                        // were classified.
                        listLineInfo[i] = stLineInfo;
                    }
                }
            }

            #region [이상 현상 라인 파악]
            // The final pass builds the failure list; each record carries a position, the run's
            // start caliber and one or more flags.
            listReverseFailedLine = new List<st_REVERSE_FAILED_LINE_INFO>();
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                st_LINE_INFO stLineInfo = listLineInfo[i];

                // Runs are checked per group, as in the classification: only standalone runs and
                // receivers.
                if (!stLineInfo.bOffset && !stLineInfo.bOffsetPrevLine)
                {
                    var ptStart = stLineInfo.ptStart;
                    var dLength = stLineInfo.dLength;
                    int nStart = stLineInfo.nLineIdx - 1;
                    int nEnd = stLineInfo.nLineIdx + 1;
                    bool bStart = stLineInfo.bStart;
                    // For a receiver, the group's first run supplies the start point, the
                    // chain-start flag and the preceding neighbour, and the combined length is
                    // used.
                    if (stLineInfo.bOffsetNextLine)
                    {
                        nStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].nLineIdx - 1;
                        ptStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].ptStart;
                        dLength = stLineInfo.dOffsetTotLength;
                        bStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].bStart;
                    }
                    
                    // bStartPrevValve is set when the preceding run has verticals and the last
                    // brace of its slice is a vertical whose end is dt600.
                    bool bStartPrevValve = false;
                    if (nStart > -1)
                    {
                        if (listLineInfo[nStart].nVerBraceCnt > 0)
                        {
                            int nIdx = listLineInfo[nStart].nBraceEndIdx;
                            if (listTotBrace[nIdx].eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                if (listTotBrace[nIdx].eEndDistType == e_DIST_TYPE.dt600)
                                    bStartPrevValve = true;
                            }
                        }
                    }
                    // bEndNextValve does the same for the following run's first vertical, after
                    // stepping past a link source to its receiver.
                    bool bEndNextValve = false;
                    if (nEnd > -1 && nEnd < listLineInfo.Count)
                    {
                        if (listLineInfo[nEnd].bOffsetPrevLine)
                            nEnd = listLineInfo[nEnd].nOffsetNextLineIdx;

                        if (listLineInfo[nEnd].nVerBraceCnt > 0)
                        {
                            int nIdx = listLineInfo[nEnd].nBraceStartIdx + listLineInfo[nEnd].nHorBraceCnt;
                            if (listTotBrace[nIdx].eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                if (listTotBrace[nIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    bEndNextValve = true;
                                }
                            }
                        }
                    }

                    st_REVERSE_FAILED_LINE_INFO ptReverseFailedLine = new st_REVERSE_FAILED_LINE_INFO();
                    // 보강재가 있을 경우 파악
                    if (stLineInfo.nRealBraceCnt > 0)
                    {
                        // The start check takes the first non-vertical brace and reports it when
                        // its start is dtNormal and either the run opens a chain or the preceding
                        // run does not end on a dt600 vertical. Any other first brace ends the
                        // check without a record.
                        for (int j = stLineInfo.nBraceStartIdx; j <= stLineInfo.nBraceEndIdx; j++)
                        {
                            if (listTotBrace[j].eBraceType != e_BRACE_TYPE.VerticalBrace)
                            {
                                // For example, a chain start with a dtNormal start is reported; a
                                // continuing run with a dtNormal start and bStartPrevValve false
                                // is reported; with bStartPrevValve true it is not.
                                if ((!bStart || listTotBrace[j].eStartDistType != e_DIST_TYPE.dtNormal)
                                    && (bStart || bStartPrevValve || listTotBrace[j].eStartDistType != e_DIST_TYPE.dtNormal))
                                    break;

                                ptReverseFailedLine.bStart = true;
                                ptReverseFailedLine.ptPosition = ptStart;
                                ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;

                                listReverseFailedLine.Add(ptReverseFailedLine);
                                ptReverseFailedLine = new st_REVERSE_FAILED_LINE_INFO();
                                break;
                            }
                        }
                        // The end check mirrors the start check from the last non-vertical brace,
                        // using bEnd and bEndNextValve, and records the run's end point.
                        for (int j = stLineInfo.nBraceEndIdx; j >= stLineInfo.nBraceStartIdx; j--)
                        {                            
                            if (listTotBrace[j].eBraceType != e_BRACE_TYPE.VerticalBrace)
                            {
                                if ((!stLineInfo.bEnd || listTotBrace[j].eEndDistType != e_DIST_TYPE.dtNormal)
                                    && (stLineInfo.bEnd || bEndNextValve || listTotBrace[j].eEndDistType != e_DIST_TYPE.dtNormal))
                                    break;

                                ptReverseFailedLine.bEnd = true;
                                ptReverseFailedLine.ptPosition = stLineInfo.ptEnd;
                                ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                                listReverseFailedLine.Add(ptReverseFailedLine);

                                ptReverseFailedLine = new st_REVERSE_FAILED_LINE_INFO();
                                break;
                            }
                        }

                        // Horizontal gaps are tested against Global.dHorMaxLength and vertical
                        // gaps against Global.dVerMaxLength, with both sides truncated before
                        // comparison.
                        double dStandarDist = Global.dHorMaxLength;
                        double dVerDist = Global.dVerMaxLength;
                        double dTotDist = 0;
                        for (int j = stLineInfo.nBraceStartIdx; j <= stLineInfo.nBraceEndIdx; j++)
                        {
                            // Only HorizontalBrace is tested here. A dtNormal start or end whose
                            // gap exceeds the limit sets bHorOverDist, and when both exceed, the
                            // back gap overrides dDestDist.
                            if (listTotBrace[j].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                if (listTotBrace[j].eStartDistType == e_DIST_TYPE.dtNormal)
                                {
                                    if ((int)listTotBrace[j].dFrontDist > (int)dStandarDist)
                                    {
                                        ptReverseFailedLine.bHorOverDist = true;
                                        ptReverseFailedLine.dStandardDist = dStandarDist;
                                        ptReverseFailedLine.dDestDist = listTotBrace[j].dFrontDist;
                                    }
                                }
                                if (listTotBrace[j].eEndDistType == e_DIST_TYPE.dtNormal)
                                {
                                    if ((int)listTotBrace[j].dBackDist > (int)dStandarDist)
                                    {
                                        ptReverseFailedLine.bHorOverDist = true;
                                        ptReverseFailedLine.dStandardDist = dStandarDist;
                                        ptReverseFailedLine.dDestDist = listTotBrace[j].dBackDist;
                                    }
                                }

                                // One record per offending horizontal, placed at the brace point.
                                if (ptReverseFailedLine.bHorOverDist)
                                {
                                    ptReverseFailedLine.ptPosition = listTotBrace[j].pt3dBrace;
                                    ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(ptReverseFailedLine);

                                    ptReverseFailedLine = new st_REVERSE_FAILED_LINE_INFO();
                                }
                            }
                            // Only VerticalBrace, not four-way, enters the vertical tests and the
                            // dTotDist sum.
                            if (listTotBrace[j].eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                // dTotDist sums the vertical gaps plus the back distance at the
                                // end of the slice, giving how much of the run the verticals
                                // cover.
                                dTotDist += listTotBrace[j].dFrontDist;
                                if (j == stLineInfo.nBraceEndIdx)
                                    dTotDist += listTotBrace[j].dBackDist;

                                if (listTotBrace[j].bVerticalStart)
                                {
                                    // A start vertical on a chain start, or on a run whose
                                    // preceding run does not end dt600, may sit at most half the
                                    // vertical limit plus Constants.dMinMove from the start. With
                                    // a limit of 4000 and a move of 50, a front of 2100 is
                                    // reported against 2050; elsewhere the full limit applies.
                                    if (stLineInfo.bStart | (!stLineInfo.bStart && (i - 1 > -1 && listLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600)))
                                    {
                                        if ((int)listTotBrace[j].dFrontDist > (int)(dVerDist / 2 + Constants.dMinMove))
                                        {
                                            ptReverseFailedLine.bVerOverDist = true;
                                            ptReverseFailedLine.dStandardDist = (int)(dVerDist / 2 + Constants.dMinMove);
                                            ptReverseFailedLine.dDestDist = listTotBrace[j].dFrontDist;
                                        }
                                    }
                                    else if ((int)listTotBrace[j].dFrontDist > (int)dVerDist)
                                    {
                                        ptReverseFailedLine.bVerOverDist = true;
                                        ptReverseFailedLine.dStandardDist = (int)dVerDist;
                                        ptReverseFailedLine.dDestDist = listTotBrace[j].dFrontDist;
                                    }
                                }
                                else if ((int)listTotBrace[j].dFrontDist > (int)dVerDist)
                                {
                                    ptReverseFailedLine.bVerOverDist = true;
                                    ptReverseFailedLine.dStandardDist = (int)dVerDist;
                                    ptReverseFailedLine.dDestDist = listTotBrace[j].dFrontDist;
                                }

                                // The end vertical is tested in the same way against the following
                                // run's start class.
                                if (listTotBrace[j].bVerticalEnd)
                                {
                                    if (stLineInfo.bEnd | (!stLineInfo.bEnd && (i + 1 < listLineInfo.Count && listLineInfo[i + 1].eStartDistType != e_DIST_TYPE.dt600)))
                                    {
                                        if ((int)listTotBrace[j].dBackDist > (int)(dVerDist / 2 + Constants.dMinMove))
                                        {
                                            ptReverseFailedLine.bVerOverDist = true;
                                            ptReverseFailedLine.dStandardDist = (int)(dVerDist / 2 + Constants.dMinMove);
                                            ptReverseFailedLine.dDestDist = listTotBrace[j].dBackDist;
                                        }
                                    }
                                    else if ((int)listTotBrace[j].dBackDist > (int)dVerDist)
                                    {
                                        ptReverseFailedLine.bVerOverDist = true;
                                        ptReverseFailedLine.dStandardDist = (int)dVerDist;
                                        ptReverseFailedLine.dDestDist = listTotBrace[j].dBackDist;
                                    }
                                }
                                else if ((int)listTotBrace[j].dBackDist > (int)dVerDist)
                                {
                                    ptReverseFailedLine.bVerOverDist = true;
                                    ptReverseFailedLine.dStandardDist = (int)dVerDist;
                                    ptReverseFailedLine.dDestDist = listTotBrace[j].dBackDist;
                                }

                                // One record per offending vertical, placed at the brace point.
                                if (ptReverseFailedLine.bVerOverDist)
                                {
                                    ptReverseFailedLine.ptPosition = listTotBrace[j].pt3dBrace;
                                    ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(ptReverseFailedLine);

                                    ptReverseFailedLine = new st_REVERSE_FAILED_LINE_INFO();
                                }
                            }
                        }

                        int nPrevLine;
                        int nPrevDestIdx;
                        int nPrevVerStartIdx;
                        int nPrevVerEndIdx;
                        int nNextVerStartIdx;
                        int nNextVerCnt;

                        // These are the defaults for GetBraceIndexInfoOfLine's outputs, kept when
                        // the helper is not called.
                        nPrevLine = -1;
                        nPrevDestIdx = -1;
                        nPrevVerStartIdx = 0;
                        nPrevVerEndIdx = -1;
                        nNextVerStartIdx = -1;
                        nNextVerCnt = 0;
                        if (nStart > -1)
                        {
                            if (!bStart)
                            {
                                // Called only when the run continues a preceding one. When
                                // nPrevDestIdx is not negative, it indexes a brace in listTotBrace
                                // whose dt600 end adds half the vertical limit plus
                                // Constants.dMinMove to the covered length.
                                GetBraceIndexInfoOfLine(listLineInfo, listTotBrace, nStart,
                                   out nPrevLine, out nPrevDestIdx, out nPrevVerStartIdx,
                                   out nPrevVerEndIdx, out nNextVerStartIdx, out nNextVerCnt);

                                if (nPrevDestIdx > -1)
                                {
                                    if (listTotBrace[nPrevDestIdx].eEndDistType == e_DIST_TYPE.dt600)
                                        dTotDist += dVerDist / 2 + Constants.dMinMove;
                                }
                            }
                        }
                        // Likewise, unless the run ends its chain, a dt600 start on the following
                        // run's first brace adds the same allowance.
                        if (nEnd < listLineInfo.Count && !stLineInfo.bEnd)
                        {
                            int nNextBraceStartIdx = listLineInfo[nEnd].nBraceStartIdx;
                            if (nNextBraceStartIdx < listTotBrace.Count)
                            {
                                if (listTotBrace[nNextBraceStartIdx].eStartDistType == e_DIST_TYPE.dt600)
                                    dTotDist += dVerDist / 2 + Constants.dMinMove;
                            }
                        }

                        // The run is reported as lacking vertical coverage when the sum plus 2
                        // falls short after truncation: a sum of 5997.5 against a length of 6000.2
                        // gives 5999, which is under 6000 and is reported.
                        if ((int)(dTotDist + 2) < (int)dLength)
                        {
                            ptReverseFailedLine.bVerDistLack = true;
                            ptReverseFailedLine.ptPosition = ptStart;
                            ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                            listReverseFailedLine.Add(ptReverseFailedLine);

                            ptReverseFailedLine = new st_REVERSE_FAILED_LINE_INFO();
                        }
                    }
                    else if (dLength > Constants.nExceptLength && stLineInfo.bStart && stLineInfo.bEnd)
                    {
                        // A braceless run that forms a whole chain by itself and is longer than
                        // Constants.nExceptLength is reported.
                        ptReverseFailedLine.bNoBrace = true;
                        ptReverseFailedLine.ptPosition = stLineInfo.ptStart;
                        ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                        listReverseFailedLine.Add(ptReverseFailedLine);
                    }
                    else if (dLength < 6000)
                    {
                        // Otherwise, a braceless run under 6000 is reported unless it was excluded
                        // earlier.
                        if (!stLineInfo.bExceptBrace)
                        {
                            ptReverseFailedLine.bNoBrace = true;
                            ptReverseFailedLine.ptPosition = stLineInfo.ptStart;
                            ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                            listReverseFailedLine.Add(ptReverseFailedLine);
                        }
                    }
                    else
                    {
                        // A longer braceless run is reported unless all of these hold: it lies
                        // between two runs, measures 6000 to 12000, the preceding run ends dt600,
                        // the following run starts dt600, and both neighbours have the dt600
                        // vertical found above.
                        if (!(nStart > -1 && stLineInfo.nLineIdx + 1 < listLineInfo.Count 
                            && (dLength >= 6000 && dLength <= 12000 
                            && listLineInfo[nStart].eEndDistType == e_DIST_TYPE.dt600 && listLineInfo[stLineInfo.nLineIdx + 1].eStartDistType == e_DIST_TYPE.dt600)
                            && bStartPrevValve && bEndNextValve))
                        {
                            ptReverseFailedLine.bNoBrace = true;
                            ptReverseFailedLine.ptPosition = stLineInfo.ptStart;
                            ptReverseFailedLine.nCaliber = stLineInfo.nStartCaliber;
                            listReverseFailedLine.Add(ptReverseFailedLine);
                        }
                    }
                }
            }
            #endregion

            // 완전히 실패한 경우는 브레이스 데이터를 넘어가지 않아.. 시스템 갱신 X
            if (listTotBrace.Count > 0)
            {
                // The brace list is stored only when at least one brace matched, so a call with no
                // matches leaves the area's previous braces in _dicTotBrace.
                if (_dicTotBrace.ContainsKey(Global.strLocation))
                    _dicTotBrace[Global.strLocation] = listTotBrace;
                else
                    _dicTotBrace.Add(Global.strLocation, listTotBrace);
            }            
        }
    }
}
