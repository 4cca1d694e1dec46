/*
 * Builds pipe-run and brace records for the current Global.strLocation. Each input collection of
 * Line segments becomes one run record, with start and end calibers read from layer names, and
 * every segment becomes a unit-line record in one flat list that the runs index into. Each brace
 * point is snapped to the first segment within Global.dAllowDist, given a distance along its run,
 * and ordered by run and distance; braces that match no segment, or a segment of another caliber,
 * are returned in listFailedBrace. A per-brace pass then numbers braces by type and merges
 * parallel runs joined by short connectors into offset groups, whose total length and brace range
 * sit on the group's last run. Run ends that lie on other runs are recorded as crossings, and a
 * final per-run pass sets near-start and near-end types, front and back distances and crossing
 * references for every brace. The run, unit-line and brace lists are stored in _dicTotLineInfo,
 * _dicTotUnitLine and _dicTotBrace under the location key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.EditorInput;

using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using Exception = System.Exception;
using ZwSoft.ZwCAD.Colors;

namespace Elletro
{
    partial class Brace
    {
        /// <summary>
        /// listBrace holds the brace placements to match. listLine holds one collection of chained
        /// Line segments per pipe run, in drawing order. listValvePt marks points where a run
        /// starts at a valve, and listExceptPt marks points where a continuous run is still split
        /// into two sections. Results are keyed by Global.strLocation, so that value must be set
        /// before the call. listFailedBrace is assigned before matching starts and is empty when
        /// every brace found a segment of its own caliber.
        /// </summary>
        public void ReverseSetBracePositionVerOnly(List<st_BRACE_SET_INFO> listBrace, List<DBObjectCollection> listLine, List<Point3d> listValvePt, List<Point3d> listExceptPt, out List<st_UNMATCHED_BRACE_INFO> listFailedBrace)
        {
            // One record per kept run, in keep order. Its list position is the run index that
            // every later field refers to, such as nLineIdx, nOffsetPrevLineIdx,
            // nOffsetNextLineIdx, nBiteLineStartIdx and nBiteLineIdx.
            List<st_LINE_INFO> listTotLine = new List<st_LINE_INFO>();
            // Flat list of every segment of every kept run. A run's segments occupy the contiguous
            // slice nUnitLineFirstIdx..nUnitLineEndIdx, so one unit index names both a segment
            // and, through its nLineIdx, the run that owns it.
            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();
            // Copy of the most recently kept run, used to compare its end point with the next
            // run's start. Whenever its flags change here, the changed copy is written back over
            // the last list entry.
            st_LINE_INFO stPrevLine = new st_LINE_INFO();
            // Running count of segments added so far. It is the next segment's unit index and the
            // next run's first unit index.
            int nAllUnitLineCnt_ = 0;

            // Each input collection is one run. The first segment's start and the last segment's
            // end are taken as the run's two ends, so the segments are expected in chained order.
            for (int ii = 0; ii < listLine.Count; ii++)
            {
                DBObjectCollection obAllLineList = listLine[ii];
                // A collection must hold at least one Line, because index 0 and Count - 1 are read
                // with no check.
                int unitCount = obAllLineList.Count;
                Line curUnitLine = obAllLineList[0] as Line;
                Line lastUnitLine = obAllLineList[unitCount - 1] as Line;
                // Only the outer segments give the run's end points; joints between inner segments
                // are not compared here.
                Point3d ptStart = curUnitLine.StartPoint;
                Point3d ptEnd = lastUnitLine.EndPoint;
                //배관라인길이 구하기
                double dLength = 0;

                // Run length is the sum of segment lengths, measured along the pipe and not end to
                // end. Example: segments of 1000 and 800 give dLength 1800.
                foreach (Line curLine in obAllLineList)
                {
                    dLength += curLine.Length;
                }

                st_LINE_INFO oneLine = new st_LINE_INFO();
                // Every record carries the current location name, which is the same value used as
                // the dictionary key when the lists are stored.
                oneLine.strAreaName = Global.strLocation;
                // The index is the number of runs kept so far. It equals this record's list
                // position because the record is appended only at the end of this iteration.
                oneLine.nLineIdx = listTotLine.Count;
                oneLine.dLength = dLength;
                oneLine.ptStart = ptStart;
                oneLine.ptEnd = ptEnd;
                //Add UnitLine
                oneLine.nUnitLineCnt = obAllLineList.Count;
                oneLine.nUnitLineFirstIdx = nAllUnitLineCnt_;

                // The caliber is the text after the first three characters of the layer name, up
                // to the first "A". Example: in a layer named "xyz150A" the "A" is at index 6, so
                // Substring(3, 3) gives "150" and the caliber is 150.
                string strLayer = curUnitLine.Layer;
                int nIdx = strLayer.IndexOf("A");

                // A line whose first layer has no "A" is skipped entirely: it gets no index in
                // listTotLine and none of its segments are added, so nLineIdx and the previous
                // line follow positions in listTotLine, not ii.
                if (nIdx >= 0)
                {
                    // Start caliber comes from the first segment's layer and end caliber from the
                    // last segment's, so a run that changes size keeps both values. The first "A"
                    // must sit at index 3 or later and the text before it must be an integer, or
                    // Substring or ToInt32 throws.
                    oneLine.nStartCaliber = (System.Convert.ToInt32(strLayer.Substring(3, nIdx - 3)));

                    strLayer = lastUnitLine.Layer;
                    nIdx = strLayer.IndexOf("A");
                    // The same parse on the last segment's layer gives the end caliber used when a
                    // run meets the next run or a crossing.
                    oneLine.nEndCaliber = (System.Convert.ToInt32(strLayer.Substring(3, nIdx - 3)));

                    // The first kept run always opens a section. It is also a valve start when its
                    // start point matches any point of listValvePt under IsEqualToPoint.
                    if (listTotLine.Count == 0)
                    {
                        oneLine.bStart = true;

                        foreach (Point3d ptStart_ in listValvePt)
                        {
                            if (IsEqualToPoint(ptStart, ptStart_))
                            {
                                oneLine.bValveStart = true;
                                break;
                            }
                        }
                    }
                    else if (!IsEqualToPoint(stPrevLine.ptEnd, ptStart))
                    {
                        //시작부분이 막혀 있으면...
                        oneLine.bStart = true;
                        // The new run's start does not meet the previous run's end. The previous
                        // run therefore closes a section and this run opens another, and the
                        // previous copy is flagged and written back into the last list slot.
                        stPrevLine.bEnd = true;
                        listTotLine[listTotLine.Count - 1] = stPrevLine;

                        // A valve point at the new start makes it a valve start. It also clears
                        // bExceptBrace on the record being built.
                        foreach (Point3d ptStart_ in listValvePt)
                        {
                            if (IsEqualToPoint(ptStart, ptStart_))
                            {
                                oneLine.bValveStart = true;
                                oneLine.bStart = true;
                                oneLine.bExceptBrace = false;
                                break;
                            }
                        }

                        foreach (Point3d ptEnd_ in listValvePt)
                        {
                            if (IsEqualToPoint(stPrevLine.ptEnd, ptEnd_))
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Runs that do meet end to start still form a section break when the
                        // shared point is one of listExceptPt. Both sides get the same flags a gap
                        // would give them, but without the valve test.
                        foreach (Point3d pt in listExceptPt)
                        {
                            if (IsEqualToPoint(stPrevLine.ptEnd, pt))
                            {
                                oneLine.bStart = true;
                                stPrevLine.bEnd = true;
                                listTotLine[listTotLine.Count - 1] = stPrevLine;
                                break;
                            }
                        }
                    }

                    // The end flag follows the input position. It is set only when this is the
                    // last collection of listLine, so if that collection is itself skipped for its
                    // layer name, no run gets bEnd from this step.
                    if (ii == listLine.Count - 1)
                    {
                        oneLine.bEnd = true;
                        //마지막 라인이고 예외길이보다 작고 이전라인이 밸브부분이면 이전라인 브레이스 안붙이기
                        if ((int)oneLine.dLength <= Constants.nExceptLength && !oneLine.bStart)
                        {
                            // For a short last run that continues its predecessor, a predecessor
                            // that opens a section and is also short gets dStartDist =
                            // Global.dValveDist. The previous copy is written back either way.
                            // Both lengths are truncated to int before they are compared with
                            // Constants.nExceptLength.
                            if (stPrevLine.bStart && (int)stPrevLine.dLength <= Constants.nExceptLength)
                            {
                                stPrevLine.dStartDist = Global.dValveDist;
                            }
                            listTotLine[listTotLine.Count - 1] = stPrevLine;
                        }

                        foreach (Point3d pt in listValvePt)
                        {
                            if (IsEqualToPoint(ptEnd, pt))
                            {
                                break;
                            }
                        }
                    }

                    // Each segment of a kept run becomes a unit-line record holding its global
                    // index, its run index, the Line itself and a caliber parsed from its own
                    // layer, so calibers can differ inside one run.
                    foreach (Line temp in obAllLineList)
                    {
                        st_UNIT_LINE stUnitLine = new st_UNIT_LINE();
                        stUnitLine.strAreaName = Global.strLocation;
                        stUnitLine.nIdx = nAllUnitLineCnt_;
                        stUnitLine.nLineIdx = oneLine.nLineIdx;
                        stUnitLine.line = temp;
                        strLayer = temp.Layer;
                        stUnitLine.strLayer = strLayer;
                        nIdx = strLayer.IndexOf("A");
                        stUnitLine.nCaliber = (System.Convert.ToInt32(strLayer.Substring(3, nIdx - 3)));
                        listTotUnitLine.Add(stUnitLine);

                        // The counter moves on for every segment, so consecutive runs get adjacent
                        // slices that do not overlap.
                        nAllUnitLineCnt_++;
                    }

                    // Inclusive last unit index. For n segments starting at f it is f + n - 1; for
                    // example f = 7 and n = 3 give 9.
                    oneLine.nUnitLineEndIdx = (nAllUnitLineCnt_ - 1);
                    // The run is appended only after its segments, so the nLineIdx set earlier
                    // matches its list position.
                    listTotLine.Add(oneLine);
                    // The run just added becomes the comparison basis for the next kept run;
                    // skipped collections leave it unchanged.
                    stPrevLine = oneLine;
                }
            }

            // The list objects are stored before the later passes change their entries, so the
            // dictionary values reflect every later write-back into listTotLine. A second call for
            // the same location replaces the lists stored earlier.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                _dicTotLineInfo[Global.strLocation] = listTotLine;
            }
            else
            {
                _dicTotLineInfo.Add(Global.strLocation, listTotLine);
            }

            // Unit lines are stored the same way. Later code in this method only reads their
            // entries.
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                _dicTotUnitLine[Global.strLocation] = listTotUnitLine;
            }
            else
            {
                _dicTotUnitLine.Add(Global.strLocation, listTotUnitLine);
            }

            //파이프 라인 정보와 브레이스 좌표가 다른 점은? 지시서의 좌표가 경유점일 수 있음
            //지시서의 라인 길이가 실제 파이프라인 좌표의 길이보다 상이함을 발견.

            listFailedBrace = new List<st_UNMATCHED_BRACE_INFO>();
            // Matched braces, built so that braces on the same run stay ordered by distance from
            // that run's start. Braces of different runs can still interleave until the regrouping
            // pass below.
            List<st_BRACE_SET_INFO> listTotHorBrace = new List<st_BRACE_SET_INFO>();

            // Each brace is matched on its own. Among braces with equal distance on the same run,
            // input order decides the order they are stored in.
            foreach (st_BRACE_SET_INFO oneBrace_ in listBrace)
            {
                // A working copy receives the match results, namely run index, unit index and
                // distance along the run, before it is stored.
                st_BRACE_SET_INFO oneBrace = oneBrace_;
                bool bFind = false;
                bool bCaliber = false;
                // Stays -1 unless some segment lies within Global.dAllowDist; -1 later reports the
                // brace as unmatched.
                int nFindLineIdx = -1;
                // Smallest brace-to-segment distance seen during the scan, reported for failed
                // braces. The scan stops at the first match, so the value covers only the segments
                // checked up to that point.
                double dMinDist = 0;

                // Runs and their segments are scanned in order, and the first segment closer than
                // Global.dAllowDist takes the brace. That segment is not necessarily the closest
                // one overall.
                for (int ii = 0; ii < listTotLine.Count; ii++)
                {
                    //한 라인의 경우 여러개의 라인segment가 존재할 수 있다.
                    //segment 마다 거리를 측정하여 저장하고 브레이스가 부착된 라인의 segment를 속성에 담는다.
                    st_LINE_INFO oneAllLine = listTotLine[ii];

                    // Total length of the run's segments before the current one. It turns a
                    // distance inside one segment into a distance along the whole run.
                    double dPrevLengthOfMultiLine = 0;

                    for (int jj = 0; jj < oneAllLine.nUnitLineCnt; jj++)
                    {
                        // Unit index of the jj-th segment of this run, taken from the run's slice.
                        int nIdx = oneAllLine.nUnitLineFirstIdx + jj;
                        Line curLine = listTotUnitLine[nIdx].line;
                        // Matching is done in plan: the Z values of the segment and of the brace
                        // are dropped before GetShortestDistance.
                        Point2d ptLineStart2d = new Point2d(curLine.StartPoint.X, curLine.StartPoint.Y);
                        Point2d ptLineEnd2d = new Point2d(curLine.EndPoint.X, curLine.EndPoint.Y);
                        Point2d ptBrace_ = new Point2d(oneBrace.pt3dBrace.X, oneBrace.pt3dBrace.Y);

                        double dDist = GetShortestDistance(ptBrace_, ptLineStart2d, ptLineEnd2d);

                        // The first segment of the first run seeds the minimum; every later
                        // segment can only lower it.
                        if (ii == 0 && jj == 0)
                        {
                            dMinDist = dDist;
                        }
                        else
                        {
                            if (dMinDist > dDist)
                            {
                                dMinDist = dDist;
                            }
                        }

                        // Within tolerance, this segment carries the brace. The match is recorded
                        // even when calibers differ, so such a brace is both placed and reported
                        // as failed.
                        if (dDist < Global.dAllowDist)
                        {
                            double dBraceAngle = RadianToDegreeInt(oneBrace.dBraceAngle);
                            // Every "A" is removed from the brace caliber text before parsing, so
                            // "80A" gives 80. The comparison uses this segment's own caliber, not
                            // the run's start or end caliber.
                            int nLineCal = listTotUnitLine[nIdx].nCaliber;
                            int nBraceCal = Convert.ToInt32(oneBrace.strCaliber.Replace("A", ""));

                            if (nLineCal != nBraceCal)
                            {
                                bCaliber = true;
                            }

                            // Both counters start equal here. Offset grouping later adds the
                            // counts of group members to the group's last run.
                            oneAllLine.nBraceCnt++;
                            oneAllLine.nRealBraceCnt++;

                            // GetLength from the segment's start to the brace point is added to
                            // the lengths of the earlier segments. Example: earlier segments of
                            // 1000 and 800 and a brace 300 past this segment's start give
                            // dFrontDist 2100.
                            double dLengthOfLine = GetLength(curLine.StartPoint, oneBrace.pt3dBrace);

                            oneBrace.nUnitLineIdx = nIdx;
                            oneBrace.nLineIdx = ii;
                            oneBrace.dFrontDist = dLengthOfLine + dPrevLengthOfMultiLine;
                            // A brace within Constants.nStandardNearDist of the run start marks
                            // the run's start as dt600 and stores that distance. Adding 0.01
                            // before truncating keeps a value such as 499.996 at 500 instead of
                            // 499.
                            if ((int)oneBrace.dFrontDist <= Constants.nStandardNearDist)
                            {
                                oneAllLine.dStartDist = (int)(oneBrace.dFrontDist + 0.01);
                                oneAllLine.eStartDistType = e_DIST_TYPE.dt600;
                            }
                            // The same test from the other end, using run length minus front
                            // distance. Example: a run of 3000 with a brace at 2600 leaves 400,
                            // and that is stored when it is within the near limit. A short run can
                            // get both ends marked by one brace.
                            if ((int)(oneAllLine.dLength - oneBrace.dFrontDist) <= Constants.nStandardNearDist)
                            {
                                oneAllLine.dEndDist = (int)(oneAllLine.dLength - oneBrace.dFrontDist + 0.01);
                                oneAllLine.eEndDistType = e_DIST_TYPE.dt600;
                            }

                            // The updated counters and distances are stored before the insertion.
                            // The store after the segment loop writes the same record again.
                            listTotLine[ii] = oneAllLine;

                            // The brace goes before the first stored brace of the same run that
                            // lies farther along it; braces of other runs are passed over. If none
                            // lies farther, it is appended. Example: stored fronts 500 and 2000 on
                            // one run and a new front of 1200 place the new brace between them.
                            if (listTotHorBrace.Count > 0)
                            {
                                int nInsertIdx = -1;

                                for (int iii = 0; iii < listTotHorBrace.Count; iii++)
                                {
                                    if (listTotHorBrace[iii].nLineIdx == oneBrace.nLineIdx)
                                    {
                                        if (listTotHorBrace[iii].dFrontDist > oneBrace.dFrontDist) //내부에 삽입
                                        {
                                            nInsertIdx = iii;
                                            break;
                                        }
                                    }
                                }

                                if (nInsertIdx > -1)
                                {
                                    listTotHorBrace.Insert(nInsertIdx, oneBrace);
                                }
                                else
                                {
                                    listTotHorBrace.Add(oneBrace);
                                }
                            }
                            else
                            {
                                listTotHorBrace.Add(oneBrace);
                            }

                            // Only the first matching segment is used, so each brace belongs to
                            // exactly one run.
                            bFind = true;
                            break;
                        }

                        // A segment's full length is added only when the brace is not on it, which
                        // keeps the offset right for the next segment.
                        dPrevLengthOfMultiLine += curLine.Length;
                    }

                    if (bFind)
                    {
                        listTotLine[ii] = oneAllLine;
                        nFindLineIdx = ii;
                        break;
                    }
                }

                // A brace is reported when no segment was close enough or when the matched
                // segment's caliber differs. bFailedMatch marks the first case and
                // bIncorrectCaliber the second; a brace with the wrong caliber still stays in the
                // matched list.
                if (nFindLineIdx < 0 | bCaliber)
                {
                    st_UNMATCHED_BRACE_INFO stFailedBrace = new st_UNMATCHED_BRACE_INFO();
                    stFailedBrace.stBrace = new st_BRACE_SET_INFO();
                    stFailedBrace.stBrace = oneBrace;
                    // dMinDist tells the caller how far the nearest scanned segment was.
                    stFailedBrace.dMinDist = dMinDist;
                    stFailedBrace.bIncorrectCaliber = bCaliber;

                    if (nFindLineIdx < 0)
                    {
                        stFailedBrace.bFailedMatch = true;
                    }

                    listFailedBrace.Add(stFailedBrace);
                }
            }

            // Final brace order: grouped by ascending run index and, inside a run, in the order
            // already built, which is by distance from the run start. The nested loop costs the
            // number of runs times the number of braces.
            List<st_BRACE_SET_INFO> listTotBrace = new List<st_BRACE_SET_INFO>();

            for (int ii = 0; ii < listTotLine.Count; ii++)
            {
                foreach (st_BRACE_SET_INFO stBrace in listTotHorBrace)
                {
                    if (ii == stBrace.nLineIdx)
                    {
                        listTotBrace.Add(stBrace);
                    }
                }
            }

            // Vertical, horizontal and four-way braces are numbered by separate counters that run
            // across the whole location.
            int seqIndex = 0;
            int horIndex = 0;
            int fourIndex = 0;

            // Run of the previous brace in listTotBrace, or -1 before the first. Comparing it with
            // the current run detects the first brace on each run.
            int nPrevLineIdx = -1;
            //라인별 브레이스 설정
            for (int pp = 0; pp < listTotBrace.Count; pp++)
            {
                // The brace and its run are edited as local copies and written back at the end of
                // the iteration. Code below that must change the current run uses stAllLineInfo
                // and not the list entry, because the final write-back would overwrite a list
                // change.
                st_BRACE_SET_INFO stBrace = listTotBrace[pp];

                // nIdx is the brace's position in listTotBrace, which is the index that
                // nBraceStartIdx and nBraceEndIdx refer to.
                stBrace.nIdx = pp;

                //브레이스 순서번호 설정
                if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace)
                {
                    //4방향 브레이스는 횡방향 브레이스 한개 포함되어 있음
                    stBrace.nFourBraceIdx = fourIndex++;
                    // A four-way brace takes one number from each counter. Example: the types
                    // vertical, four-way, horizontal, vertical get vertical numbers 0, 1, none, 2,
                    // horizontal numbers none, 0, 1, none, and four-way number 0 for the second
                    // brace.
                    stBrace.nHorBraceIdx = horIndex++;
                    stBrace.nVerBraceIdx = seqIndex++;
                }
                else if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                {
                    stBrace.nHorBraceIdx = horIndex++;
                }
                else
                {
                    // Any type other than four-way and horizontal is counted as vertical.
                    stBrace.nVerBraceIdx = seqIndex++;
                }

                // Only matched braces reached listTotBrace, so nLineIdx is a valid run index.
                int nLineIdx = stBrace.nLineIdx;
                st_LINE_INFO stAllLineInfo = listTotLine[nLineIdx];

                // First brace on this run. Its brace range starts and ends here, and the runs
                // between the previous braced run and this one are examined for offset groups
                // before the brace itself is handled.
                if (nPrevLineIdx != nLineIdx)
                {
                    stAllLineInfo.nBraceStartIdx = pp;
                    stAllLineInfo.nBraceEndIdx = pp;

                    // nSameLineCount counts runs since the last section break, and nCompareLineIdx
                    // holds the last break seen in the window. The window normally starts at the
                    // run after the previous braced run, which is run 0 for the first brace.
                    int nSameLineCount = 0;
                    int nCompareLineIdx = -1;
                    int nPreCompSameUnitStartLineIdx = nPrevLineIdx + 1;
                    if (pp > 0)
                    {
                        // The window starts one run earlier, at the previous braced run itself,
                        // when the previous brace is four-way. It also does so when that brace is
                        // horizontal, the previous run's end distance is above the near limit or
                        // 0, the run is not a group's last run, and its length after dStartDist is
                        // above the near limit. && binds tighter than ||, so a four-way brace
                        // alone is enough.
                        if (listTotBrace[pp - 1].eBraceType == e_BRACE_TYPE.FourWayBrace ||
                            listTotBrace[pp - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace && ((int)listTotLine[nPrevLineIdx].dEndDist > Constants.nStandardNearDist || (int)listTotLine[nPrevLineIdx].dEndDist == 0) && (!listTotLine[nPrevLineIdx].bOffsetNextLine && (int)(listTotLine[nPrevLineIdx].dLength - listTotLine[nPrevLineIdx].dStartDist) > Constants.nStandardNearDist))
                        {
                            nPreCompSameUnitStartLineIdx = nPrevLineIdx;
                        }
                    }
                    // Snapshot of the window's first run, used by the restarted grouping attempt
                    // below; it is reassigned whenever the window moves.
                    st_LINE_INFO stAllLineInfoPreComp = listTotLine[nPreCompSameUnitStartLineIdx];

                    // Walks from the window start to the current run. Each run with bEnd closes a
                    // section, and a section with enough runs is searched for parallel runs joined
                    // by short connectors.
                    for (int ll = nPreCompSameUnitStartLineIdx; ll <= nLineIdx; ll++)
                    {
                        if (listTotLine[ll].bEnd)  //브레이스가 분리된 구간 체크
                        {
                            // The section under test starts after the last break in this window,
                            // or at the window start when no break has been seen yet.
                            int nSameUnitStartLineIdx = nPreCompSameUnitStartLineIdx;
                            if (nCompareLineIdx > -1)
                            {
                                nSameUnitStartLineIdx = nCompareLineIdx + 1;
                            }

                            if (nSameLineCount >= 2) //브레이스가 2개 이상인 구간
                            {
                                // The section's first run is compared with each later run mm up to
                                // the break. Every mm that qualifies is grouped in turn, because
                                // the loop does not stop after the first one.
                                st_LINE_INFO stFirstLine = listTotLine[nSameUnitStartLineIdx];
                                bool bOffset = false;
                                for (int mm = nSameUnitStartLineIdx + 1; mm <= ll; mm++)
                                {
                                    // Parallel test: the direction of the first run's last segment
                                    // against the direction of run mm's first segment, through
                                    // RadianToDegreeInt. A result of 0 or 180 counts as the same
                                    // line, so an offset jog between the two can be grouped.
                                    int angle = RadianToDegreeInt(listTotUnitLine[listTotLine[nSameUnitStartLineIdx].nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[mm].nUnitLineFirstIdx].line.Angle);
                                    if (angle == 0 || angle == 180)
                                    {
                                        double dTotLineLength = 0;

                                        // Sum of the runs strictly between the first run and mm,
                                        // which is the connector length. When mm is the next run
                                        // nothing lies between, the sum is 0, and the pair is
                                        // grouped whenever it is parallel.
                                        for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                        {
                                            dTotLineLength += listTotLine[kk].dLength;
                                        }

                                        if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                        {
                                            // nStartIdx, nEndIdx and nBraceCnt collect the
                                            // connectors' brace range and count. nStartIdx keeps
                                            // the first nonzero start index, since 0 serves as
                                            // "not set" and is also the default for runs without
                                            // braces.
                                            int nStartIdx = 0;
                                            int nEndIdx = 0;
                                            int nBraceCnt = 0;

                                            // Records that a group was formed in this section,
                                            // which skips the restarted attempt below.
                                            bOffset = true;
                                            //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                            for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                            {
                                                // Each connector run is marked as a group middle and
                                                // pointed at the group's first run and at its last
                                                // run mm. Its brace range and count go into the
                                                // running totals.
                                                st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                stAllLineInfo1.bOffset = true;
                                                stAllLineInfo1.bOffsetNextLine = false;
                                                stAllLineInfo1.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                                stAllLineInfo1.nOffsetNextLineIdx = mm;
                                                if (nStartIdx == 0)
                                                {
                                                    nStartIdx = stAllLineInfo1.nBraceStartIdx;
                                                }
                                                nEndIdx = stAllLineInfo1.nBraceEndIdx;
                                                nBraceCnt += stAllLineInfo1.nBraceCnt;
                                                listTotLine[kk] = stAllLineInfo1;
                                            }

                                            // Run mm becomes the group's last run and carries the
                                            // group's total length and merged brace range.
                                            st_LINE_INFO stPreOffsetOrgLine = listTotLine[mm];

                                            // When mm is the current run, its live local copy is
                                            // used instead of the list entry, so earlier changes
                                            // made in this iteration are kept.
                                            if (mm == nLineIdx)
                                            {
                                                stPreOffsetOrgLine = stAllLineInfo;
                                            }

                                            stPreOffsetOrgLine.bOffsetNextLine = true;
                                            stPreOffsetOrgLine.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                            // Group total is the first run plus the connectors
                                            // plus the last run. Example: 4000, 600 and 2500 give
                                            // dOffsetTotLength 7100.
                                            stPreOffsetOrgLine.dOffsetTotLength = (stFirstLine.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                            // If the first run has braces, the group range starts
                                            // at the first run's start index and ends at the
                                            // larger of the two end indexes, and both counters add
                                            // the first run's counts.
                                            if (stFirstLine.nRealBraceCnt > 0)
                                            {
                                                stPreOffsetOrgLine.nBraceStartIdx = stFirstLine.nBraceStartIdx;
                                                if (stPreOffsetOrgLine.nBraceEndIdx < stFirstLine.nBraceEndIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceEndIdx = stFirstLine.nBraceEndIdx;
                                                }
                                                stPreOffsetOrgLine.nBraceCnt += stFirstLine.nBraceCnt;
                                                stPreOffsetOrgLine.nRealBraceCnt += stFirstLine.nRealBraceCnt;
                                            }

                                            // Connector braces join the range. The start moves to
                                            // the connectors' start when that is earlier, or when
                                            // the start is still 0 and the first run had no
                                            // braces; the end grows to cover them, and both
                                            // counters add their count.
                                            if (nBraceCnt > 0)
                                            {
                                                if ((stFirstLine.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceStartIdx = nStartIdx;
                                                }
                                                if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceEndIdx = nEndIdx;
                                                }
                                                stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                                stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                            }

                                            // The merged last-run record goes to the live copy
                                            // when it is the current run, and straight into the
                                            // list otherwise.
                                            if (mm == nLineIdx)
                                            {
                                                stAllLineInfo = stPreOffsetOrgLine;
                                            }
                                            else
                                            {
                                                listTotLine[mm] = stPreOffsetOrgLine;
                                            }

                                            // The first run is marked as opening the group and
                                            // gets the total length and the last run's index. In
                                            // this branch its nOffsetPrevLineIdx is not set.
                                            stFirstLine.bOffsetPrevLine = true;
                                            stFirstLine.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                            stFirstLine.nOffsetNextLineIdx = mm;
                                            listTotLine[nSameUnitStartLineIdx] = stFirstLine;

                                            // Connector runs receive the total only once it is
                                            // final, so every member of the group reports the same
                                            // dOffsetTotLength.
                                            for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                            {
                                                st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                listTotLine[kk] = stAllLineInfo1;
                                            }
                                        }
                                    }
                                }
                                //offset 처리가중첩되는 브레이스가 있으면 이번에 브레이스를 그룹핑에 포함하지 않기
                                if (!bOffset)      //보류 브레이스 위고의 offset 그룹 브레이스가 중첩해
                                {
                                    // When no group formed, a second attempt restarts the window
                                    // at the run after the previous braced run. It does so when
                                    // the previous brace is four-way, or when the previous run's
                                    // end distance is within the near limit, which includes an
                                    // unset distance of 0.
                                    if ((pp - 1) > -1 && listTotBrace[pp - 1].eBraceType == e_BRACE_TYPE.FourWayBrace || (nPrevLineIdx > -1 && (int)listTotLine[nPrevLineIdx].dEndDist <= Constants.nStandardNearDist))
                                    {
                                        nPreCompSameUnitStartLineIdx = nPrevLineIdx + 1;
                                        stAllLineInfoPreComp = listTotLine[nPreCompSameUnitStartLineIdx];
                                        // The count becomes the number of runs from the new start
                                        // up to the break, not counting the break. Example: start
                                        // 4 and break 7 give 3.
                                        nSameLineCount = ll - nPreCompSameUnitStartLineIdx;
                                        if (nSameLineCount >= 2) //브레이스가 2개 이상인 구간
                                        {
                                            // Same parallel search from the restarted first run.
                                            // Here the connectors also have their distance types
                                            // reset to dt0, and the last run also records
                                            // nOffsetNextLineIdx.
                                            for (int mm = nPreCompSameUnitStartLineIdx + 1; mm <= ll; mm++)
                                            {
                                                int angle = RadianToDegreeInt(listTotUnitLine[stAllLineInfoPreComp.nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[mm].nUnitLineFirstIdx].line.Angle);
                                                if (angle == 0 || angle == 180)
                                                {
                                                    double dTotLineLength = 0;

                                                    for (int kk = nPreCompSameUnitStartLineIdx + 1; kk < mm; kk++)
                                                    {
                                                        dTotLineLength += listTotLine[kk].dLength;
                                                    }

                                                    if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                                    {
                                                        int nStartIdx = 0;
                                                        int nEndIdx = 0;
                                                        int nBraceCnt = 0;

                                                        bOffset = true;
                                                        //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                                        for (int kk = nPreCompSameUnitStartLineIdx + 1; kk < mm; kk++)
                                                        {
                                                            st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                            stAllLineInfo1.bOffset = true;
                                                            stAllLineInfo1.bOffsetNextLine = false;
                                                            stAllLineInfo1.nOffsetPrevLineIdx = nPreCompSameUnitStartLineIdx;
                                                            stAllLineInfo1.nOffsetNextLineIdx = mm;
                                                            if (nStartIdx == 0)
                                                            {
                                                                nStartIdx = stAllLineInfo1.nBraceStartIdx;
                                                            }
                                                            nEndIdx = stAllLineInfo1.nBraceEndIdx;
                                                            nBraceCnt += stAllLineInfo1.nBraceCnt;
                                                            // Connector runs lose any dt600 marking, so later
                                                            // tests on start and end types read them as
                                                            // unmarked.
                                                            stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt0;
                                                            stAllLineInfo1.eEndDistType = e_DIST_TYPE.dt0;
                                                            listTotLine[kk] = stAllLineInfo1;
                                                        }

                                                        st_LINE_INFO stPreOffsetOrgLine = listTotLine[mm];

                                                        stPreOffsetOrgLine.bOffsetNextLine = true;
                                                        stPreOffsetOrgLine.nOffsetPrevLineIdx = nPreCompSameUnitStartLineIdx;
                                                        stPreOffsetOrgLine.nOffsetNextLineIdx = mm;
                                                        // Group total as before, summed from the snapshot of
                                                        // the restarted first run.
                                                        stPreOffsetOrgLine.dOffsetTotLength = (stAllLineInfoPreComp.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                                        if (stAllLineInfoPreComp.nRealBraceCnt > 0)
                                                        {
                                                            stPreOffsetOrgLine.nBraceStartIdx = stAllLineInfoPreComp.nBraceStartIdx;
                                                            if (stPreOffsetOrgLine.nBraceEndIdx < stAllLineInfoPreComp.nBraceEndIdx)
                                                            {
                                                                stPreOffsetOrgLine.nBraceEndIdx = stAllLineInfoPreComp.nBraceEndIdx;
                                                            }
                                                            stPreOffsetOrgLine.nBraceCnt += stAllLineInfoPreComp.nBraceCnt;
                                                            stPreOffsetOrgLine.nRealBraceCnt += stAllLineInfoPreComp.nRealBraceCnt;
                                                        }

                                                        if (nBraceCnt > 0)
                                                        {
                                                            if ((stAllLineInfoPreComp.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx)
                                                            {
                                                                stPreOffsetOrgLine.nBraceStartIdx = nStartIdx;
                                                            }
                                                            if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx)
                                                            {
                                                                stPreOffsetOrgLine.nBraceEndIdx = nEndIdx;
                                                            }
                                                            stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                                            stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                                        }

                                                        listTotLine[mm] = stPreOffsetOrgLine;

                                                        stAllLineInfoPreComp.bOffsetPrevLine = true;
                                                        stAllLineInfoPreComp.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                        // Unlike the first attempt, the group's first run
                                                        // here also points at itself as nOffsetPrevLineIdx.
                                                        stAllLineInfoPreComp.nOffsetPrevLineIdx = nPreCompSameUnitStartLineIdx;
                                                        stAllLineInfoPreComp.nOffsetNextLineIdx = mm;
                                                        listTotLine[nPreCompSameUnitStartLineIdx] = stAllLineInfoPreComp;

                                                        // If the group's first run is the current run, its
                                                        // live copy is replaced so the final write-back
                                                        // keeps the group flags.
                                                        if (nPreCompSameUnitStartLineIdx == stAllLineInfo.nLineIdx)
                                                        {
                                                            stAllLineInfo = stAllLineInfoPreComp;
                                                        }

                                                        for (int kk = nPreCompSameUnitStartLineIdx + 1; kk < mm; kk++)
                                                        {
                                                            st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                            stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                            listTotLine[kk] = stAllLineInfo1;
                                                        }

                                                        //이후 브레이스 거리 조정
                                                        if (mm == stBrace.nLineIdx)
                                                        {
                                                            // When the current brace sits on the group's last
                                                            // run, its distance now counts from the group start,
                                                            // so the first run's length and the connector length
                                                            // are added. Example: 4000 + 600 + 1200 gives 5800.
                                                            // Later braces of the same run are shifted the same
                                                            // way, up to the first brace of another run.
                                                            stBrace.dFrontDist += dTotLineLength + stAllLineInfoPreComp.dLength;

                                                            for (int kk = pp + 1; kk < listTotBrace.Count; kk++)
                                                            {
                                                                if (listTotBrace[kk].nLineIdx != nLineIdx)
                                                                {
                                                                    break;
                                                                }
                                                                else
                                                                {
                                                                    st_BRACE_SET_INFO stBrace1 = listTotBrace[kk];
                                                                    stBrace1.dFrontDist += dTotLineLength + stAllLineInfoPreComp.dLength;
                                                                    listTotBrace[kk] = stBrace1;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A four-way brace on the group's first run gets a
                                                            // back distance equal to the group total minus its
                                                            // own front distance.
                                                            if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace && stBrace.nLineIdx == nPreCompSameUnitStartLineIdx)
                                                            {
                                                                stBrace.dBackDist = stAllLineInfoPreComp.dOffsetTotLength - stBrace.dFrontDist;
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (bOffset)
                                                {
                                                    st_LINE_INFO stAllLineInfo2 = listTotLine[mm];
                                                    stAllLineInfo2.bExceptBrace = true;
                                                    listTotLine[mm] = stAllLineInfo2;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // At a break before the current run, a short section-end run with no
                            // dt600 at either end, and that does not end a group, is excluded from
                            // bracing.
                            if (ll < nLineIdx)
                            {
                                if ((int)listTotLine[ll].dLength <= Constants.nExceptLength)
                                {
                                    if ((int)listTotLine[ll].eStartDistType == 0 && (int)listTotLine[ll].eEndDistType == 0)
                                    {
                                        if (!listTotLine[ll].bOffsetNextLine)
                                        {
                                            st_LINE_INFO stAllLineInfo1 = listTotLine[ll];
                                            stAllLineInfo1.bExceptBrace = true;
                                            listTotLine[ll] = stAllLineInfo1;
                                        }
                                    }
                                }
                            }

                            // The break resets the count, and the next section starts after it.
                            nCompareLineIdx = ll;
                            nSameLineCount = 0;
                        }
                        else if (!listTotLine[ll].bOffsetNextLine)
                        {
                            // Runs that end a group are not counted, and section ends reset the
                            // count, so the count covers the other runs since the last break.
                            nSameLineCount++;
                        }
                    }
                    /*라인별 브레이스 등록*/
                    if (nCompareLineIdx > -1)
                    {
                        if (nSameLineCount >= 3) //브레이스가 3개 이상인 구간
                        {
                            // After a break inside the window, three or more runs from that break
                            // to the current run start a grouping search from the run after the
                            // break up to the current run.
                            nPreCompSameUnitStartLineIdx = nCompareLineIdx + 1;
                            int nSameUnitStartLineIdx = nPreCompSameUnitStartLineIdx;
                            st_LINE_INFO stFirstLine = listTotLine[nSameUnitStartLineIdx];
                            for (int mm = nSameUnitStartLineIdx + 1; mm <= nLineIdx; mm++)
                            {
                                // The final pairing, with the current run itself, is skipped when
                                // the section's first run is neither a valve start nor a section
                                // start and the brace lies within the near limit of the current
                                // run's start.
                                if (!stFirstLine.bValveStart && !stFirstLine.bStart && (int)stBrace.dFrontDist <= Constants.nStandardNearDist && mm == nLineIdx)
                                {
                                    break;
                                }

                                // Same parallel and connector test as in the section loop. The
                                // group may end at the current run, and its live copy is then
                                // used.
                                int angle = RadianToDegreeInt(listTotUnitLine[listTotLine[nSameUnitStartLineIdx].nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[mm].nUnitLineFirstIdx].line.Angle);
                                if (angle == 0 || angle == 180)
                                {
                                    double dTotLineLength = 0;

                                    for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                    {
                                        dTotLineLength += listTotLine[kk].dLength;
                                    }

                                    if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                    {
                                        int nStartIdx = 0;
                                        int nEndIdx = 0;
                                        int nBraceCnt = 0;

                                        //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                        for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                        {
                                            st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                            stAllLineInfo1.bOffset = true;
                                            stAllLineInfo1.bOffsetNextLine = false;
                                            stAllLineInfo1.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                            stAllLineInfo1.nOffsetNextLineIdx = mm;
                                            if (nStartIdx == 0)
                                            {
                                                nStartIdx = stAllLineInfo1.nBraceStartIdx;
                                            }
                                            nEndIdx = stAllLineInfo1.nBraceEndIdx;
                                            nBraceCnt += stAllLineInfo1.nBraceCnt;
                                            stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt0;
                                            stAllLineInfo1.eEndDistType = e_DIST_TYPE.dt0;
                                            listTotLine[kk] = stAllLineInfo1;
                                        }

                                        st_LINE_INFO stPreOffsetOrgLine = listTotLine[mm];

                                        if (mm == nLineIdx)
                                        {
                                            stPreOffsetOrgLine = stAllLineInfo;
                                        }

                                        stPreOffsetOrgLine.bOffsetNextLine = true;
                                        stPreOffsetOrgLine.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                        stPreOffsetOrgLine.nOffsetNextLineIdx = mm;
                                        stPreOffsetOrgLine.dOffsetTotLength = (stFirstLine.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                        if (stFirstLine.nRealBraceCnt > 0)
                                        {
                                            stPreOffsetOrgLine.nBraceStartIdx = stFirstLine.nBraceStartIdx;
                                            if (stPreOffsetOrgLine.nBraceEndIdx < stFirstLine.nBraceEndIdx)
                                            {
                                                stPreOffsetOrgLine.nBraceEndIdx = stFirstLine.nBraceEndIdx;
                                            }
                                            stPreOffsetOrgLine.nBraceCnt += stFirstLine.nBraceCnt;
                                            stPreOffsetOrgLine.nRealBraceCnt += stFirstLine.nRealBraceCnt;
                                        }

                                        if (nBraceCnt > 0)
                                        {
                                            if ((stFirstLine.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx)
                                            {
                                                stPreOffsetOrgLine.nBraceStartIdx = nStartIdx;
                                            }
                                            if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx)
                                            {
                                                stPreOffsetOrgLine.nBraceEndIdx = nEndIdx;
                                            }
                                            stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                            stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                        }

                                        if (mm == nLineIdx)
                                        {
                                            stAllLineInfo = stPreOffsetOrgLine;
                                        }
                                        else
                                        {
                                            listTotLine[mm] = stPreOffsetOrgLine;
                                        }

                                        stFirstLine.bOffsetPrevLine = true;
                                        stFirstLine.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                        // In this branch the first run records itself as
                                        // nOffsetPrevLineIdx and the last run as
                                        // nOffsetNextLineIdx, as in the restarted attempt.
                                        stFirstLine.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                        stFirstLine.nOffsetNextLineIdx = mm;
                                        listTotLine[nSameUnitStartLineIdx] = stFirstLine;

                                        for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                        {
                                            st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                            stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                            listTotLine[kk] = stAllLineInfo1;
                                        }

                                        //이후 브레이스 거리 조정
                                        if (mm == stBrace.nLineIdx)
                                        {
                                            // Braces on the new group's last run are shifted by
                                            // the first run's length plus the connector length, up
                                            // to the first brace of another run.
                                            stBrace.dFrontDist += dTotLineLength + stFirstLine.dLength;

                                            for (int kk = pp + 1; kk < listTotBrace.Count; kk++)
                                            {
                                                if (listTotBrace[kk].nLineIdx != nLineIdx)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    st_BRACE_SET_INFO stBrace1 = listTotBrace[kk];
                                                    stBrace1.dFrontDist += dTotLineLength + stFirstLine.dLength;
                                                    listTotBrace[kk] = stBrace1;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The run just before the current one is excluded when it lies inside the
                        // window, is short, has no dt600 type at either end and does not end a
                        // group.
                        if (nLineIdx - 1 >= nPreCompSameUnitStartLineIdx)
                        {
                            if ((int)listTotLine[nLineIdx - 1].dLength <= Constants.nExceptLength)
                            {
                                if ((int)listTotLine[nLineIdx - 1].eStartDistType == 0 && (int)listTotLine[nLineIdx - 1].eEndDistType == 0)
                                {
                                    if (!listTotLine[nLineIdx - 1].bOffsetNextLine)
                                    {
                                        st_LINE_INFO stAllLineInfo1 = listTotLine[nLineIdx - 1];
                                        stAllLineInfo1.bExceptBrace = true;
                                        listTotLine[nLineIdx - 1] = stAllLineInfo1;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (nSameLineCount >= 3) //브레이스가 3개 이상인 구간
                        {
                            // With no break in the window, grouping is tried at most twice: first
                            // from the window start chosen above, then from the run after the
                            // previous braced run. The first success ends the attempts.
                            bool bFind = false;
                            int nValidTrialCount = 0; //이전라인 브레이스 체크 count

                            do
                            {
                                int nSameUnitStartLineIdx = nPreCompSameUnitStartLineIdx;
                                st_LINE_INFO stFirstLine = listTotLine[nSameUnitStartLineIdx];

                                for (int mm = nSameUnitStartLineIdx + 1; mm <= nLineIdx; mm++)
                                {
                                    if (!stFirstLine.bValveStart && !stFirstLine.bStart && (int)stBrace.dFrontDist <= Constants.nStandardNearDist && mm == nLineIdx)
                                    {
                                        break;
                                    }

                                    // While candidates are tested, the current brace is the end of
                                    // the current run's range.
                                    stAllLineInfo.nBraceEndIdx = pp;
                                    int angle = RadianToDegreeInt(listTotUnitLine[listTotLine[nSameUnitStartLineIdx].nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[mm].nUnitLineFirstIdx].line.Angle);
                                    if (angle == 0 || angle == 180)
                                    {
                                        double dTotLineLength = 0;
                                        for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                        {
                                            dTotLineLength += listTotLine[kk].dLength;
                                        }

                                        if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                        {
                                            int nStartIdx = 0;
                                            int nEndIdx = 0;
                                            int nBraceCnt = 0;

                                            bFind = true;

                                            //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                            for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                            {
                                                st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                stAllLineInfo1.bOffset = true;
                                                stAllLineInfo1.bOffsetNextLine = false;
                                                stAllLineInfo1.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                                stAllLineInfo1.nOffsetNextLineIdx = mm;
                                                if (nStartIdx == 0)
                                                {
                                                    nStartIdx = stAllLineInfo1.nBraceStartIdx;
                                                }
                                                nEndIdx = stAllLineInfo1.nBraceEndIdx;
                                                nBraceCnt += stAllLineInfo1.nBraceCnt;
                                                stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt0;
                                                stAllLineInfo1.eEndDistType = e_DIST_TYPE.dt0;
                                                listTotLine[kk] = stAllLineInfo1;
                                            }

                                            st_LINE_INFO stPreOffsetOrgLine = listTotLine[mm];

                                            if (mm == nLineIdx)
                                            {
                                                stPreOffsetOrgLine = stAllLineInfo;
                                            }

                                            stPreOffsetOrgLine.bOffsetNextLine = true;
                                            stPreOffsetOrgLine.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                            stPreOffsetOrgLine.nOffsetNextLineIdx = mm;
                                            // The group total uses the window snapshot
                                            // stAllLineInfoPreComp, which in the first attempt is
                                            // the same run as stFirstLine.
                                            stPreOffsetOrgLine.dOffsetTotLength = (stAllLineInfoPreComp.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                            if (stAllLineInfoPreComp.nRealBraceCnt > 0)
                                            {
                                                stPreOffsetOrgLine.nBraceStartIdx = stAllLineInfoPreComp.nBraceStartIdx;
                                                if (stPreOffsetOrgLine.nBraceEndIdx < stAllLineInfoPreComp.nBraceEndIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceEndIdx = stAllLineInfoPreComp.nBraceEndIdx;
                                                }
                                                stPreOffsetOrgLine.nBraceCnt += stAllLineInfoPreComp.nBraceCnt;
                                                stPreOffsetOrgLine.nRealBraceCnt += stAllLineInfoPreComp.nRealBraceCnt;
                                            }

                                            if (nBraceCnt > 0)
                                            {
                                                if ((stAllLineInfoPreComp.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceStartIdx = nStartIdx;
                                                }
                                                if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceEndIdx = nEndIdx;
                                                }
                                                stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                                stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                            }

                                            if (mm == nLineIdx)
                                            {
                                                stAllLineInfo = stPreOffsetOrgLine;
                                            }
                                            else
                                            {
                                                listTotLine[mm] = stPreOffsetOrgLine;
                                            }

                                            stAllLineInfoPreComp.bOffsetPrevLine = true;
                                            stAllLineInfoPreComp.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                            stAllLineInfoPreComp.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                            stAllLineInfoPreComp.nOffsetNextLineIdx = mm;
                                            // The window's first run is stored as the group's
                                            // first run, pointing at itself and at the last run
                                            // mm.
                                            listTotLine[nSameUnitStartLineIdx] = stAllLineInfoPreComp;

                                            for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                            {
                                                st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                listTotLine[kk] = stAllLineInfo1;
                                            }

                                            //이후 브레이스 거리 조정
                                            if (mm == stBrace.nLineIdx)
                                            {
                                                stBrace.dFrontDist += dTotLineLength + stFirstLine.dLength;

                                                for (int kk = pp + 1; kk < listTotBrace.Count; kk++)
                                                {
                                                    if (listTotBrace[kk].nLineIdx != nLineIdx)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        st_BRACE_SET_INFO stBrace1 = listTotBrace[kk];
                                                        stBrace1.dFrontDist += dTotLineLength + stFirstLine.dLength;
                                                        listTotBrace[kk] = stBrace1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                nValidTrialCount++;

                                // The second attempt starts at the run after the previous braced
                                // run. When the first attempt already started there, the same
                                // window is tested again.
                                nPreCompSameUnitStartLineIdx = nPrevLineIdx + 1;
                                stAllLineInfoPreComp = listTotLine[nPreCompSameUnitStartLineIdx];

                                if (bFind)
                                {
                                    break;
                                }

                            } while (nValidTrialCount < 2);
                        }
                        else if (nSameLineCount == 2)//브레이스가 2개인 구간
                        {
                            // With exactly two runs and no break, grouping is tried from one run
                            // earlier. This happens when the previous brace is horizontal, both
                            // its distance types are unset, and the window's first run is no
                            // longer than Constants.nOffsetLength.
                            if (pp - 1 > -1 && listTotBrace[pp - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace &&
                                (int)listTotBrace[pp - 1].eStartDistType == 0 && (int)listTotBrace[pp - 1].eEndDistType == 0 &&
                                (int)listTotLine[nPreCompSameUnitStartLineIdx].dLength <= Constants.nOffsetLength)
                            {
                                // The window moves back one run, and that earlier run becomes the
                                // candidate first run of the group.
                                nPreCompSameUnitStartLineIdx -= 1;
                                stAllLineInfoPreComp = listTotLine[nPreCompSameUnitStartLineIdx];

                                int nSameUnitStartLineIdx = nPreCompSameUnitStartLineIdx;
                                st_LINE_INFO stFirstLine = listTotLine[nSameUnitStartLineIdx];

                                for (int mm = nSameUnitStartLineIdx + 1; mm <= nLineIdx; mm++)
                                {
                                    if (!stFirstLine.bValveStart && !stFirstLine.bStart && (int)stBrace.dFrontDist <= Constants.nStandardNearDist && mm == nLineIdx)
                                    {
                                        break;
                                    }

                                    stAllLineInfo.nBraceEndIdx = pp;
                                    int angle = RadianToDegreeInt(listTotUnitLine[listTotLine[nSameUnitStartLineIdx].nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[mm].nUnitLineFirstIdx].line.Angle);
                                    if (angle == 0 || angle == 180)
                                    {
                                        double dTotLineLength = 0;
                                        for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                        {
                                            dTotLineLength += listTotLine[kk].dLength;
                                        }

                                        if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                        {
                                            int nStartIdx = 0;
                                            int nEndIdx = 0;
                                            int nBraceCnt = 0;

                                            //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                            for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                            {
                                                st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                stAllLineInfo1.bOffset = true;
                                                stAllLineInfo1.bOffsetNextLine = false;
                                                stAllLineInfo1.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                                stAllLineInfo1.nOffsetNextLineIdx = mm;
                                                if (nStartIdx == 0)
                                                {
                                                    nStartIdx = stAllLineInfo1.nBraceStartIdx;
                                                }
                                                nEndIdx = stAllLineInfo1.nBraceEndIdx;
                                                nBraceCnt += stAllLineInfo1.nBraceCnt;
                                                stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt0;
                                                stAllLineInfo1.eEndDistType = e_DIST_TYPE.dt0;
                                                listTotLine[kk] = stAllLineInfo1;
                                            }

                                            st_LINE_INFO stPreOffsetOrgLine = listTotLine[mm];

                                            if (mm == nLineIdx)
                                            {
                                                stPreOffsetOrgLine = stAllLineInfo;
                                            }

                                            stPreOffsetOrgLine.bOffsetNextLine = true;
                                            stPreOffsetOrgLine.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                            stPreOffsetOrgLine.nOffsetNextLineIdx = mm;
                                            // The group total here starts from the run one before
                                            // the usual window start.
                                            stPreOffsetOrgLine.dOffsetTotLength = (stAllLineInfoPreComp.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                            if (stAllLineInfoPreComp.nRealBraceCnt > 0)
                                            {
                                                stPreOffsetOrgLine.nBraceStartIdx = stAllLineInfoPreComp.nBraceStartIdx;
                                                if (stPreOffsetOrgLine.nBraceEndIdx < stAllLineInfoPreComp.nBraceEndIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceEndIdx = stAllLineInfoPreComp.nBraceEndIdx;
                                                }
                                                stPreOffsetOrgLine.nBraceCnt += stAllLineInfoPreComp.nBraceCnt;
                                                stPreOffsetOrgLine.nRealBraceCnt += stAllLineInfoPreComp.nRealBraceCnt;
                                            }

                                            if (nBraceCnt > 0)
                                            {
                                                if ((stAllLineInfoPreComp.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceStartIdx = nStartIdx;
                                                }
                                                if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx)
                                                {
                                                    stPreOffsetOrgLine.nBraceEndIdx = nEndIdx;
                                                }
                                                stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                                stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                            }

                                            if (mm == nLineIdx)
                                            {
                                                stAllLineInfo = stPreOffsetOrgLine;
                                            }
                                            else
                                            {
                                                listTotLine[mm] = stPreOffsetOrgLine;
                                            }

                                            stAllLineInfoPreComp.bOffsetPrevLine = true;
                                            stAllLineInfoPreComp.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                            stAllLineInfoPreComp.nOffsetPrevLineIdx = nSameUnitStartLineIdx;
                                            stAllLineInfoPreComp.nOffsetNextLineIdx = mm;
                                            // That earlier run is stored as the group's first run,
                                            // with its own index as nOffsetPrevLineIdx.
                                            listTotLine[nSameUnitStartLineIdx] = stAllLineInfoPreComp;

                                            for (int kk = nSameUnitStartLineIdx + 1; kk < mm; kk++)
                                            {
                                                st_LINE_INFO stAllLineInfo1 = listTotLine[kk];
                                                stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                listTotLine[kk] = stAllLineInfo1;
                                            }

                                            //이후 브레이스 거리 조정
                                            if (mm == stBrace.nLineIdx)
                                            {
                                                // Braces on the group's last run are shifted by the
                                                // first run's length plus the connector length, as
                                                // in the other attempts.
                                                stBrace.dFrontDist += dTotLineLength + stFirstLine.dLength;

                                                for (int kk = pp + 1; kk < listTotBrace.Count; kk++)
                                                {
                                                    if (listTotBrace[kk].nLineIdx != nLineIdx)
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        st_BRACE_SET_INFO stBrace1 = listTotBrace[kk];
                                                        stBrace1.dFrontDist += dTotLineLength + stFirstLine.dLength;
                                                        listTotBrace[kk] = stBrace1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A further brace on a run already entered extends that run's brace range to
                    // this position.
                    stAllLineInfo.nBraceEndIdx = pp;
                    // The back distance is the rest of the run after the brace. Example: a run of
                    // 5000 with a brace front of 4700 leaves 300, which marks a dt600 end on both
                    // brace and run when within the near limit; otherwise the brace end is
                    // dtNormal.
                    double dTempLength = (stAllLineInfo.dLength - stBrace.dFrontDist);
                    if ((int)dTempLength <= Constants.nStandardNearDist)
                    {
                        stBrace.eEndDistType = e_DIST_TYPE.dt600;
                        stAllLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                    }
                    else
                    {
                        stBrace.eEndDistType = e_DIST_TYPE.dtNormal;
                    }

                    stBrace.dBackDist = dTempLength;
                }

                // After the last brace, the runs beyond its run have had no brace to start
                // grouping, so they are searched here.
                if (pp == listTotBrace.Count - 1)
                {
                    if (nLineIdx < listTotLine.Count - 1)
                    {
                        int nRemainAllLineCount = listTotLine.Count - 1;   // 0부터 Count까지라서 -1한다.
                        // The search normally starts at the run after the last braced run.
                        int nStartIdx = nLineIdx + 1;


                        // Same widening rule as the window start above, with the added requirement
                        // that the run does not end its section: the braced run itself becomes the
                        // first run of the search.
                        if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace ||
                            (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && !listTotLine[nLineIdx].bEnd && ((int)listTotLine[nLineIdx].dEndDist > Constants.nStandardNearDist || (int)listTotLine[nLineIdx].dEndDist == 0) && (!listTotLine[nLineIdx].bOffsetNextLine && (int)(listTotLine[nLineIdx].dLength - listTotLine[nLineIdx].dStartDist) > Constants.nStandardNearDist)))
                        {
                            nStartIdx = stBrace.nLineIdx;
                        }

                        st_LINE_INFO stAllLineInfo1 = listTotLine[nStartIdx];

                        // The current run's live copy stands in when it is the search's first run.
                        if (nStartIdx == stAllLineInfo.nLineIdx)
                        {
                            stAllLineInfo1 = stAllLineInfo;
                        }

                        // At least two runs must follow the search's first run for a group to be
                        // looked for.
                        if (nRemainAllLineCount - nStartIdx >= 2)
                        {
                            bool bFind = false;

                            for (int ll = nStartIdx + 1; ll <= nRemainAllLineCount; ll++)
                            {
                                // Each later run up to the last is tested for being parallel.
                                // Every qualifying run forms or extends a group, and once one is
                                // found, any later run that is not parallel is excluded.
                                int angle = RadianToDegreeInt(listTotUnitLine[stAllLineInfo1.nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[ll].nUnitLineFirstIdx].line.Angle);
                                if (angle == 0 || angle == 180)
                                {
                                    double dTotLineLength = 0;

                                    for (int ii = nStartIdx + 1; ii < ll; ii++)
                                    {
                                        dTotLineLength += listTotLine[ii].dLength;
                                    }

                                    if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                    {
                                        int nStartIdx1 = 0;
                                        int nEndIdx1 = 0;
                                        int nBraceCnt = 0;

                                        bFind = true;

                                        //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                        for (int kk = nStartIdx + 1; kk < ll; kk++)
                                        {
                                            st_LINE_INFO stAllLineInfo2 = listTotLine[kk];
                                            stAllLineInfo2.bOffset = true;
                                            stAllLineInfo2.bOffsetNextLine = false;
                                            stAllLineInfo2.nOffsetPrevLineIdx = nStartIdx;
                                            stAllLineInfo2.nOffsetNextLineIdx = ll;
                                            if (nStartIdx1 == 0)
                                            {
                                                nStartIdx1 = stAllLineInfo2.nBraceStartIdx;
                                            }
                                            nEndIdx1 = stAllLineInfo2.nBraceEndIdx;
                                            nBraceCnt += stAllLineInfo2.nBraceCnt;
                                            stAllLineInfo2.eStartDistType = e_DIST_TYPE.dt0;
                                            stAllLineInfo2.eEndDistType = e_DIST_TYPE.dt0;
                                            listTotLine[kk] = stAllLineInfo2;
                                        }

                                        st_LINE_INFO stPreOffsetOrgLine = listTotLine[ll];

                                        // A group formed here ends after the braced run, so its
                                        // last run is never the current run and the list entry is
                                        // written directly.
                                        stPreOffsetOrgLine.bOffsetNextLine = true;
                                        stPreOffsetOrgLine.nOffsetPrevLineIdx = nStartIdx;
                                        stPreOffsetOrgLine.nOffsetNextLineIdx = ll;
                                        stPreOffsetOrgLine.dOffsetTotLength = (stAllLineInfo1.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                        if (stAllLineInfo1.nRealBraceCnt > 0)
                                        {
                                            stPreOffsetOrgLine.nBraceStartIdx = stAllLineInfo1.nBraceStartIdx;
                                            if (stPreOffsetOrgLine.nBraceEndIdx < stAllLineInfo1.nBraceEndIdx)
                                            {
                                                stPreOffsetOrgLine.nBraceEndIdx = stAllLineInfo1.nBraceEndIdx;
                                            }
                                            stPreOffsetOrgLine.nBraceCnt += stAllLineInfo1.nBraceCnt;
                                            stPreOffsetOrgLine.nRealBraceCnt += stAllLineInfo1.nRealBraceCnt;
                                        }

                                        if (nBraceCnt > 0)
                                        {
                                            if ((stAllLineInfo1.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx1)
                                            {
                                                stPreOffsetOrgLine.nBraceStartIdx = nStartIdx1;
                                            }
                                            if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx1)
                                            {
                                                stPreOffsetOrgLine.nBraceEndIdx = nEndIdx1;
                                            }
                                            stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                            stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                        }

                                        listTotLine[ll] = stPreOffsetOrgLine;

                                        stAllLineInfo1.bOffsetPrevLine = true;
                                        stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                        stAllLineInfo1.nOffsetPrevLineIdx = nStartIdx;
                                        stAllLineInfo1.nOffsetNextLineIdx = ll;
                                        listTotLine[nStartIdx] = stAllLineInfo1;
                                        // When the current run opens the group, its live copy
                                        // takes the group-first flags so the final write-back
                                        // keeps them.
                                        if (nStartIdx == stAllLineInfo.nLineIdx)
                                        {
                                            stAllLineInfo = stAllLineInfo1;
                                        }

                                        for (int kk = nStartIdx + 1; kk < ll; kk++)
                                        {
                                            st_LINE_INFO stAllLineInfo2 = listTotLine[kk];
                                            stAllLineInfo2.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                            listTotLine[kk] = stAllLineInfo2;
                                        }

                                        //이후 브레이스 거리 조정
                                        if (ll == stBrace.nLineIdx)
                                        {
                                            stBrace.dFrontDist += (dTotLineLength + stAllLineInfo1.dLength);

                                            for (int kk = pp + 1; kk < listTotBrace.Count; kk++)
                                            {
                                                if (listTotBrace[kk].nLineIdx != nLineIdx)
                                                {
                                                    break;
                                                }
                                                else
                                                {
                                                    st_BRACE_SET_INFO stBrace1 = listTotBrace[kk];
                                                    stBrace1.dFrontDist += (dTotLineLength + stAllLineInfo1.dLength);
                                                    listTotBrace[kk] = stBrace1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A four-way brace on the group's first run gets a
                                            // back distance of group total minus front distance.
                                            // Example: total 7100 and front 300 give 6800.
                                            if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace &&
                                                stBrace.nLineIdx == nStartIdx) //4way 
                                            {
                                                stBrace.dBackDist = stAllLineInfo1.dOffsetTotLength - stBrace.dFrontDist;
                                            }
                                        }
                                    }
                                }
                                else if (bFind)
                                {
                                    st_LINE_INFO stAllLineInfo2 = listTotLine[ll];
                                    stAllLineInfo2.bExceptBrace = true;
                                    listTotLine[ll] = stAllLineInfo2;
                                }
                            }

                            // If nothing grouped and the brace is four-way, or the run's end
                            // distance is within the near limit (0 included), the search is
                            // repeated from the run after the braced run.
                            if (!bFind)
                            {
                                if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace || (int)listTotLine[nLineIdx].dEndDist <= Constants.nStandardNearDist)
                                {
                                    // The retry starts at the run after the braced run and applies
                                    // the same tests and the same exclusion after a group.
                                    nStartIdx = nLineIdx + 1;

                                    stAllLineInfo1 = listTotLine[nStartIdx];

                                    if (nStartIdx == stAllLineInfo.nLineIdx)
                                    {
                                        stAllLineInfo1 = stAllLineInfo;
                                    }
                                    if (nRemainAllLineCount - nStartIdx >= 2)
                                    {
                                        for (int ll = nStartIdx + 1; ll <= nRemainAllLineCount; ll++)
                                        {
                                            int angle = RadianToDegreeInt(listTotUnitLine[stAllLineInfo1.nUnitLineEndIdx].line.Angle - listTotUnitLine[listTotLine[ll].nUnitLineFirstIdx].line.Angle);
                                            if (angle == 0 || angle == 180)
                                            {
                                                double dTotLineLength = 0;

                                                for (int ii = nStartIdx + 1; ii < ll; ii++)
                                                {
                                                    dTotLineLength += listTotLine[ii].dLength;
                                                }

                                                if ((int)dTotLineLength <= Constants.nOffsetLength) //offset 라인 예외길이: 2700
                                                {
                                                    int nStartIdx1 = 0;
                                                    int nEndIdx1 = 0;
                                                    int nBraceCnt = 0;

                                                    bFind = true;

                                                    //라인을 그룹핑하여 offset 처리하고 그룹화된 라인의 전을 인덱스를 동일하게 설정하여 그룹핑된 라인이 브레이스 설정이 필요한지 체크가능하게 설정
                                                    for (int kk = nStartIdx + 1; kk < ll; kk++)
                                                    {
                                                        st_LINE_INFO stAllLineInfo2 = listTotLine[kk];
                                                        stAllLineInfo2.bOffset = true;
                                                        stAllLineInfo2.bOffsetNextLine = false;
                                                        stAllLineInfo2.nOffsetPrevLineIdx = nStartIdx;
                                                        stAllLineInfo2.nOffsetNextLineIdx = ll;
                                                        if (nStartIdx1 == 0)
                                                        {
                                                            nStartIdx1 = stAllLineInfo2.nBraceStartIdx;
                                                        }
                                                        nEndIdx1 = stAllLineInfo2.nBraceEndIdx;
                                                        nBraceCnt += stAllLineInfo2.nBraceCnt;
                                                        stAllLineInfo2.eStartDistType = e_DIST_TYPE.dt0;
                                                        stAllLineInfo2.eEndDistType = e_DIST_TYPE.dt0;
                                                        listTotLine[kk] = stAllLineInfo2;
                                                    }

                                                    st_LINE_INFO stPreOffsetOrgLine = listTotLine[ll];

                                                    stPreOffsetOrgLine.bOffsetNextLine = true;
                                                    stPreOffsetOrgLine.nOffsetPrevLineIdx = nStartIdx;
                                                    stPreOffsetOrgLine.nOffsetNextLineIdx = ll;
                                                    stPreOffsetOrgLine.dOffsetTotLength = (stAllLineInfo1.dLength + dTotLineLength + stPreOffsetOrgLine.dLength);

                                                    if (stAllLineInfo1.nRealBraceCnt > 0)
                                                    {
                                                        stPreOffsetOrgLine.nBraceStartIdx = stAllLineInfo1.nBraceStartIdx;
                                                        if (stPreOffsetOrgLine.nBraceEndIdx < stAllLineInfo1.nBraceEndIdx)
                                                        {
                                                            stPreOffsetOrgLine.nBraceEndIdx = stAllLineInfo1.nBraceEndIdx;
                                                        }
                                                        stPreOffsetOrgLine.nBraceCnt += stAllLineInfo1.nBraceCnt;
                                                        stPreOffsetOrgLine.nRealBraceCnt += stAllLineInfo1.nRealBraceCnt;
                                                    }

                                                    if (nBraceCnt > 0)
                                                    {
                                                        if ((stAllLineInfo1.nRealBraceCnt == 0 && stPreOffsetOrgLine.nBraceStartIdx == 0) || stPreOffsetOrgLine.nBraceStartIdx > nStartIdx1)
                                                        {
                                                            stPreOffsetOrgLine.nBraceStartIdx = nStartIdx1;
                                                        }
                                                        if (stPreOffsetOrgLine.nBraceEndIdx < nEndIdx1)
                                                        {
                                                            stPreOffsetOrgLine.nBraceEndIdx = nEndIdx1;
                                                        }
                                                        stPreOffsetOrgLine.nBraceCnt += nBraceCnt;
                                                        stPreOffsetOrgLine.nRealBraceCnt += nBraceCnt;
                                                    }

                                                    listTotLine[ll] = stPreOffsetOrgLine;

                                                    stAllLineInfo1.bOffsetPrevLine = true;
                                                    stAllLineInfo1.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                    stAllLineInfo1.nOffsetPrevLineIdx = nStartIdx;
                                                    stAllLineInfo1.nOffsetNextLineIdx = ll;
                                                    listTotLine[nStartIdx] = stAllLineInfo1;

                                                    if (nStartIdx == stAllLineInfo.nLineIdx)
                                                    {
                                                        stAllLineInfo = stAllLineInfo1;
                                                    }

                                                    for (int kk = nStartIdx + 1; kk < ll; kk++)
                                                    {
                                                        st_LINE_INFO stAllLineInfo2 = listTotLine[kk];
                                                        stAllLineInfo2.dOffsetTotLength = stPreOffsetOrgLine.dOffsetTotLength;
                                                        listTotLine[kk] = stAllLineInfo2;
                                                    }

                                                    //이후 브레이스 거리 조정
                                                    if (ll == stBrace.nLineIdx)
                                                    {
                                                        stBrace.dFrontDist += (dTotLineLength + stAllLineInfo1.dLength);

                                                        for (int kk = pp + 1; kk < listTotBrace.Count; kk++)
                                                        {
                                                            if (listTotBrace[kk].nLineIdx != nLineIdx)
                                                            {
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                st_BRACE_SET_INFO stBrace1 = listTotBrace[kk];
                                                                stBrace1.dFrontDist += (dTotLineLength + stAllLineInfo1.dLength);
                                                                listTotBrace[kk] = stBrace1;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace && stBrace.nLineIdx == nStartIdx) //4way 
                                                        {
                                                            stBrace.dBackDist = stAllLineInfo1.dOffsetTotLength - stBrace.dFrontDist;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (bFind)
                                            {
                                                // As in the first search, runs that are not parallel
                                                // after a group has formed are excluded.
                                                st_LINE_INFO stAllLineInfo2 = listTotLine[ll];
                                                stAllLineInfo2.bExceptBrace = true;
                                                listTotLine[ll] = stAllLineInfo2;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Finally, the location's last run is excluded when it is short, has no
                        // dt600 type at either end and does not end a group.
                        if ((int)listTotLine[nRemainAllLineCount].dLength <= Constants.nExceptLength)
                        {
                            if ((int)listTotLine[nRemainAllLineCount].eStartDistType == 0 && (int)listTotLine[nRemainAllLineCount].eEndDistType == 0)
                            {
                                if (!listTotLine[nRemainAllLineCount].bOffsetNextLine)
                                {
                                    st_LINE_INFO stAllLineInfo4 = listTotLine[nRemainAllLineCount];
                                    stAllLineInfo4.bExceptBrace = true;
                                    listTotLine[nRemainAllLineCount] = stAllLineInfo4;
                                }
                            }
                        }
                    }
                }

                // The iteration closes by writing back the run and then the brace, and
                // nPrevLineIdx moves to this run.
                listTotLine[nLineIdx] = stAllLineInfo;
                nPrevLineIdx = nLineIdx;
                listTotBrace[pp] = stBrace;
            }

            /*엇갈림 체크*/
            for (int ii = 0; ii < listTotLine.Count; ii++)
            {
                // Each run that opens or closes a section is tested against every other run: a
                // free end lying on another run is a crossing and is recorded on both runs. Runs
                // with neither flag are never tested as biting runs.
                st_LINE_INFO stAllLineInfo = listTotLine[ii];
                for (int jj = 0; jj < listTotLine.Count; jj++)
                {
                    if (ii != jj)
                    {
                        if (stAllLineInfo.bStart || stAllLineInfo.bEnd)
                        {
                            if (stAllLineInfo.bStart)   //endpoint
                            {
                                // The test point is the run's start, in plan.
                                Point2d ptCrossLine = new Point2d(stAllLineInfo.ptStart.X, stAllLineInfo.ptStart.Y);
                                bool bFind = false;
                                double dDist1 = GetLength(listTotLine[jj].ptStart, stAllLineInfo.ptStart);
                                double dDist2 = GetLength(stAllLineInfo.ptStart, listTotLine[jj].ptEnd);
                                double dLengthOfLine = 0;
                                st_LINE_INFO stAllLineInfo2 = listTotLine[jj];

                                // Segments of run jj are scanned in order. The first one within
                                // 1.0 of the point is the crossing segment, and kk keeps its unit
                                // index after the break.
                                int kk = listTotLine[jj].nUnitLineFirstIdx;
                                for (; kk <= listTotLine[jj].nUnitLineEndIdx; kk++)
                                {
                                    Point2d ptLineStart2d = new Point2d(listTotUnitLine[kk].line.StartPoint.X, listTotUnitLine[kk].line.StartPoint.Y);
                                    Point2d ptLineEnd2d = new Point2d(listTotUnitLine[kk].line.EndPoint.X, listTotUnitLine[kk].line.EndPoint.Y);
                                    double dDist = GetShortestDistance(ptCrossLine, ptLineStart2d, ptLineEnd2d);

                                    if (dDist < 1.0)
                                    {
                                        bFind = true;
                                        // The crossing's distance along jj is GetLength from the
                                        // crossing segment's start plus the lengths of the earlier
                                        // segments, and the far side is the run length minus that.
                                        dDist1 = GetLength(listTotUnitLine[kk].line.StartPoint, stAllLineInfo.ptStart) + dLengthOfLine;
                                        dDist2 = stAllLineInfo2.dLength - dDist1;

                                        st_UNIT_LINE stCrossUnit = listTotUnitLine[kk];

                                        break;
                                    }

                                    dLengthOfLine += listTotUnitLine[kk].line.Length;
                                }

                                // A valve start is not recorded as a crossing at its start point.
                                if (bFind && !stAllLineInfo.bValveStart)
                                {
                                    // On a grouped run jj the distances are converted to group
                                    // distances. When jj opens the group, only the far side
                                    // changes, to group total minus near side.
                                    if (stAllLineInfo2.bOffsetPrevLine)
                                    {
                                        dDist2 = stAllLineInfo2.dOffsetTotLength - dDist1;
                                    }
                                    else if (stAllLineInfo2.bOffset)
                                    {
                                        // For a group middle, the lengths of the group runs before
                                        // jj are added. Example: group runs of 1000, 500 and 1200
                                        // (total 2700) with a crossing 300 along the middle run
                                        // give 1300 from the group start and 1400 from its end.
                                        double dDist = dDist1;
                                        for (int ll = stAllLineInfo2.nOffsetPrevLineIdx; ll < stAllLineInfo2.nOffsetNextLineIdx; ll++)
                                        {
                                            if (ll >= jj)
                                            {
                                                break;
                                            }
                                            dDist += listTotLine[ll].dLength;
                                        }
                                        dDist1 = dDist;
                                        dDist2 = stAllLineInfo2.dOffsetTotLength - dDist1;
                                    }
                                    else if (stAllLineInfo2.bOffsetNextLine)
                                    {
                                        // For a group's last run, the distance to the group start
                                        // is the total minus the distance to its end.
                                        dDist1 = stAllLineInfo2.dOffsetTotLength - dDist2;
                                    }

                                    // The biting run keeps which run its start lies on and both
                                    // distances along that run.
                                    stAllLineInfo.bBiteLineStart = true;
                                    stAllLineInfo.nBiteLineStartIdx = jj;
                                    stAllLineInfo.dDistFromCrossLineStart = dDist1;
                                    stAllLineInfo.dDistFromCrossLineEnd = dDist2;
                                    listTotLine[ii] = stAllLineInfo;

                                    // The crossing record, kept on the crossed run, holds the
                                    // crossing point, both distances, the crossed unit segment and
                                    // the biting run.
                                    st_CROSSLINE_INFO crossLine = new st_CROSSLINE_INFO();
                                    crossLine.ptCrossLine = stAllLineInfo.ptStart;
                                    crossLine.dDistFromStart = dDist1;
                                    crossLine.dDistFromEnd = dDist2;
                                    crossLine.nCrossUnitIdx = kk;
                                    crossLine.nBiteLineIdx = ii;

                                    st_LINE_INFO stAllLineInfo1 = listTotLine[jj];
                                    // listCrossLineAllInfo keeps every crossing on run jj sorted
                                    // by ascending dDistFromStart. A new record goes before the
                                    // first one farther from the start, otherwise at the end, so
                                    // equal distances keep arrival order.
                                    if (stAllLineInfo1.listCrossLineAllInfo == null)
                                    {
                                        stAllLineInfo1.listCrossLineAllInfo = new List<st_CROSSLINE_INFO>();
                                        stAllLineInfo1.listCrossLineAllInfo.Add(crossLine);
                                    }
                                    else
                                    {
                                        bool bInsertIdx = false;
                                        for (int iii = 0; iii < stAllLineInfo1.listCrossLineAllInfo.Count; iii++)
                                        {
                                            if (stAllLineInfo1.listCrossLineAllInfo[iii].dDistFromStart > crossLine.dDistFromStart) //내부삽입
                                            {
                                                stAllLineInfo1.listCrossLineAllInfo.Insert(iii, crossLine);
                                                bInsertIdx = true;
                                                break;
                                            }
                                        }

                                        if (!bInsertIdx)
                                        {
                                            stAllLineInfo1.listCrossLineAllInfo.Add(crossLine);
                                        }
                                    }

                                    // Only crossings whose biting run has a dt600 start also go
                                    // into listCrossLineInfo, the braced-crossing list, in the
                                    // same order.
                                    if (stAllLineInfo.eStartDistType == e_DIST_TYPE.dt600)
                                    {
                                        crossLine.bBraceExist = true;

                                        if (stAllLineInfo1.listCrossLineInfo == null)
                                        {
                                            stAllLineInfo1.listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                            stAllLineInfo1.listCrossLineInfo.Add(crossLine);
                                        }
                                        else
                                        {
                                            bool bInsertIdx = false;
                                            for (int iii = 0; iii < stAllLineInfo1.listCrossLineInfo.Count; iii++)
                                            {
                                                if (stAllLineInfo1.listCrossLineInfo[iii].dDistFromStart > crossLine.dDistFromStart) //내부삽입
                                                {
                                                    stAllLineInfo1.listCrossLineInfo.Insert(iii, crossLine);
                                                    bInsertIdx = true;
                                                    break;
                                                }
                                            }

                                            if (!bInsertIdx)
                                            {
                                                stAllLineInfo1.listCrossLineInfo.Add(crossLine);
                                            }
                                        }
                                    }

                                    // The crossed run's copy is written back after both of its
                                    // lists are updated.
                                    listTotLine[jj] = stAllLineInfo1;
                                }
                            }

                            // The end test skips run jj when this run's end is jj's start, which
                            // leaves out a plain continuation. Unlike the start test, a valve
                            // start does not suppress it.
                            if (stAllLineInfo.bEnd && !IsEqualToPoint(stAllLineInfo.ptEnd, listTotLine[jj].ptStart))
                            {
                                // The test point is the run's end, in plan.
                                Point2d ptCrossLine = new Point2d(stAllLineInfo.ptEnd.X, stAllLineInfo.ptEnd.Y);
                                bool bFind = false;
                                double dDist1 = GetLength(listTotLine[jj].ptStart, stAllLineInfo.ptEnd);
                                double dDist2 = GetLength(stAllLineInfo.ptEnd, listTotLine[jj].ptEnd);
                                double dLengthOfLine = 0;
                                st_LINE_INFO stAllLineInfo2 = listTotLine[jj];

                                // Same segment scan as for the start: the first segment of jj
                                // within 1.0 is taken, and kk keeps its unit index.
                                int kk = listTotLine[jj].nUnitLineFirstIdx;
                                for (; kk <= listTotLine[jj].nUnitLineEndIdx; kk++)
                                {
                                    Point2d ptLineStart2d = new Point2d(listTotUnitLine[kk].line.StartPoint.X, listTotUnitLine[kk].line.StartPoint.Y);
                                    Point2d ptLineEnd2d = new Point2d(listTotUnitLine[kk].line.EndPoint.X, listTotUnitLine[kk].line.EndPoint.Y);
                                    double dDist = GetShortestDistance(ptCrossLine, ptLineStart2d, ptLineEnd2d);

                                    if (dDist < 1.0)
                                    {
                                        bFind = true;
                                        // The distance along jj is measured to the end point and
                                        // then split into a near part and a far part as before.
                                        dDist1 = GetLength(listTotUnitLine[kk].line.StartPoint, stAllLineInfo.ptEnd) + dLengthOfLine;
                                        dDist2 = stAllLineInfo2.dLength - dDist1;

                                        st_UNIT_LINE stCrossUnit = listTotUnitLine[kk];

                                        break;
                                    }

                                    dLengthOfLine += listTotUnitLine[kk].line.Length;
                                }

                                if (bFind)
                                {
                                    // Group conversion as for the start crossing: first run,
                                    // middle run or last run of jj's group.
                                    if (stAllLineInfo2.bOffsetPrevLine)
                                    {
                                        dDist2 = stAllLineInfo2.dOffsetTotLength - dDist1;
                                    }
                                    else if (stAllLineInfo2.bOffset)
                                    {
                                        double dDist = dDist1;
                                        for (int ll = stAllLineInfo2.nOffsetPrevLineIdx; ll < stAllLineInfo2.nOffsetNextLineIdx; ll++)
                                        {
                                            if (ll >= jj)
                                            {
                                                break;
                                            }
                                            dDist += listTotLine[ll].dLength;
                                        }
                                        dDist1 = dDist;
                                        dDist2 = stAllLineInfo2.dOffsetTotLength - dDist1;
                                    }
                                    else if (stAllLineInfo2.bOffsetNextLine)
                                    {
                                        dDist1 = stAllLineInfo2.dOffsetTotLength - dDist2;
                                    }

                                    // The biting run keeps which run its end lies on.
                                    stAllLineInfo.bBiteLineEnd = true;
                                    stAllLineInfo.nBiteLineEndIdx = jj;
                                    // A line that meets others at both ends keeps only the later
                                    // distances in dDistFromCrossLineStart/End; each side reads its
                                    // own from the crossed line's listCrossLineAllInfo.
                                    stAllLineInfo.dDistFromCrossLineStart = dDist1;
                                    stAllLineInfo.dDistFromCrossLineEnd = dDist2;
                                    listTotLine[ii] = stAllLineInfo;

                                    // The end crossing's record names this run and its end point,
                                    // so readers can tell it apart from a start crossing of the
                                    // same run.
                                    st_CROSSLINE_INFO crossLine = new st_CROSSLINE_INFO();
                                    crossLine.ptCrossLine = stAllLineInfo.ptEnd;
                                    crossLine.dDistFromStart = dDist1;
                                    crossLine.dDistFromEnd = dDist2;
                                    crossLine.nCrossUnitIdx = kk;
                                    crossLine.nBiteLineIdx = ii;

                                    st_LINE_INFO stAllLineInfo1 = listTotLine[jj];

                                    // Sorted insertion by dDistFromStart, the same as for start
                                    // crossings.
                                    if (stAllLineInfo1.listCrossLineAllInfo == null)
                                    {
                                        stAllLineInfo1.listCrossLineAllInfo = new List<st_CROSSLINE_INFO>();
                                        stAllLineInfo1.listCrossLineAllInfo.Add(crossLine);
                                    }
                                    else
                                    {
                                        bool bInsertIdx = false;
                                        for (int iii = 0; iii < stAllLineInfo1.listCrossLineAllInfo.Count; iii++)
                                        {
                                            if (stAllLineInfo1.listCrossLineAllInfo[iii].dDistFromStart > crossLine.dDistFromStart) //내부삽입
                                            {
                                                stAllLineInfo1.listCrossLineAllInfo.Insert(iii, crossLine);
                                                bInsertIdx = true;
                                                break;
                                            }
                                        }

                                        if (!bInsertIdx)
                                        {
                                            stAllLineInfo1.listCrossLineAllInfo.Add(crossLine);
                                        }
                                    }

                                    // A dt600 end on the biting run puts the crossing into the
                                    // braced-crossing list as well.
                                    if (stAllLineInfo.eEndDistType == e_DIST_TYPE.dt600)
                                    {
                                        crossLine.bBraceExist = true;

                                        if (stAllLineInfo1.listCrossLineInfo == null)
                                        {
                                            stAllLineInfo1.listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                            stAllLineInfo1.listCrossLineInfo.Add(crossLine);
                                        }
                                        else
                                        {
                                            bool bInsertIdx = false;
                                            for (int iii = 0; iii < stAllLineInfo1.listCrossLineInfo.Count; iii++)
                                            {
                                                if (stAllLineInfo1.listCrossLineInfo[iii].dDistFromStart > crossLine.dDistFromStart) //내부삽입
                                                {
                                                    stAllLineInfo1.listCrossLineInfo.Insert(iii, crossLine);
                                                    bInsertIdx = true;
                                                    break;
                                                }
                                            }

                                            if (!bInsertIdx)
                                            {
                                                stAllLineInfo1.listCrossLineInfo.Add(crossLine);
                                            }
                                        }
                                    }

                                    // The crossed run is written back after its lists are updated.
                                    listTotLine[jj] = stAllLineInfo1;
                                }
                            }
                        }
                    }
                }
            }

            /*브레이스 상단 배관 예외처리*/
            for (int ii = 0; ii < listTotLine.Count; ii++)
            {
                // Per-run pass over braces. For each run that still needs bracing it decides
                // near-start and near-end types, front and back distances, and which crossings
                // each brace accounts for.
                st_LINE_INFO stAllLineInfo = listTotLine[ii];

                // stPrevLine is reused as the run before ii. It is reassigned below when the
                // previous run is looked up through offset groups.
                if (ii > 0)
                {
                    stPrevLine = listTotLine[ii - 1];
                }

                // A run with no brace of its own and no role in an offset group is excluded from
                // bracing.
                if (stAllLineInfo.nRealBraceCnt == 0 && !stAllLineInfo.bOffsetPrevLine && !stAllLineInfo.bOffset && !stAllLineInfo.bOffsetNextLine)
                {
                    //브레이스 없음
                    stAllLineInfo.bExceptBrace = true;
                    listTotLine[ii] = stAllLineInfo;
                }

                if (!stAllLineInfo.bExceptBrace && !stAllLineInfo.bOffset && !stAllLineInfo.bOffsetPrevLine) //offset 라인이 아닌 경우(offset 라인한 하나라도 엇갈림, 엔드 구간에 걸리면 None 으로 남겨둠.)
                {
                    //하한선 체크
                    double dLineLength = stAllLineInfo.dLength;
                    // A group's last run is judged as the whole group: the compare index becomes
                    // the group's first run and the length becomes the group total.
                    int nCompareIdx = ii;

                    if (stAllLineInfo.bOffsetNextLine)
                    {
                        nCompareIdx = stAllLineInfo.nOffsetPrevLineIdx;
                        dLineLength = stAllLineInfo.dOffsetTotLength;
                    }

                    // Crossing runs already assigned to a brace of this run, so that each crossing
                    // is taken by at most one brace.
                    List<int> listBraceCheck = new List<int>();

                    // Positions in listTotBrace. For a group's last run the range includes braces
                    // merged in from the first run and the connectors.
                    int nStartIdx = stAllLineInfo.nBraceStartIdx;
                    int nEndIdx = stAllLineInfo.nBraceEndIdx;

                    if (stAllLineInfo.nRealBraceCnt > 0)
                    {
                        for (int mm = nStartIdx; mm <= nEndIdx; mm++)
                        {
                            bool bFindBrace = false;
                            bool bBraceException = false;
                            // stAllLineInfo1 is the run the brace was matched on. It differs from
                            // run ii when the brace came into ii's range through grouping, and
                            // brace-level types and distances are written to that run.
                            st_BRACE_SET_INFO stBrace = listTotBrace[mm];
                            st_LINE_INFO stAllLineInfo1 = stAllLineInfo;

                            if (stAllLineInfo.nLineIdx != stBrace.nLineIdx)
                            {
                                stAllLineInfo1 = listTotLine[stBrace.nLineIdx];
                            }

                            //라인 start, offset, 엇갈림 브레이스 예외로직..
                            bool bPrevValve = false;
                            bool bPrevStart = false;
                            // The defaults describe run ii alone: the previous run is ii - 1, and
                            // the start and valve flags are ii's own.
                            int nCompPrevIdx = ii - 1;
                            bool bBraceCheck = true;
                            bool bValveStart = stAllLineInfo.bValveStart;
                            bool bStart = stAllLineInfo.bStart;
                            double dTotLineLength = stAllLineInfo.dLength;
                            double dPrevTotLineLength = 0;

                            // For a group's last run, the start-side flags and the previous run
                            // come from the group's first run.
                            if (stAllLineInfo.bOffsetNextLine)
                            {
                                dTotLineLength = stAllLineInfo.dOffsetTotLength;
                                bValveStart = listTotLine[stAllLineInfo.nOffsetPrevLineIdx].bValveStart;
                                bStart = listTotLine[stAllLineInfo.nOffsetPrevLineIdx].bStart;
                                nCompPrevIdx = stAllLineInfo.nOffsetPrevLineIdx - 1;
                            }

                            // Short runs or groups: bBraceCheck decides whether the brace may take
                            // the near-start dt600 below.
                            if ((int)dTotLineLength <= Constants.nExceptLength)
                            {
                                // For runs that do not open a section, the previous run's start
                                // and valve flags and its length are read, through its group's
                                // first run when the previous run ends a group.
                                if (nCompPrevIdx > -1 && !bStart)
                                {
                                    stPrevLine = listTotLine[nCompPrevIdx];
                                    bPrevStart = stPrevLine.bStart;
                                    bPrevValve = stPrevLine.bValveStart;
                                    dPrevTotLineLength = stPrevLine.dLength;
                                    if (stPrevLine.bOffsetNextLine)
                                    {
                                        nCompPrevIdx = stPrevLine.nOffsetPrevLineIdx;
                                        bPrevStart = listTotLine[nCompPrevIdx].bStart;
                                        bPrevValve = listTotLine[stPrevLine.nOffsetPrevLineIdx].bValveStart;
                                        dPrevTotLineLength = listTotLine[stPrevLine.nOffsetPrevLineIdx].dOffsetTotLength;
                                    }
                                }

                                // A non-valve section start with exactly one brace that does not
                                // also end its section is not checked.
                                if (!bValveStart && bStart && stAllLineInfo.nRealBraceCnt == 1 && !stAllLineInfo.bEnd)
                                {
                                    bBraceCheck = false;
                                }
                                else if ((int)stBrace.dFrontDist == (int)Global.dNearDist || (int)(dTotLineLength - stBrace.dFrontDist) > Constants.nStandardNearDist || bValveStart || (ii > 0 && !bPrevValve && bPrevStart))
                                {
                                    // Checked when the brace sits at Global.dNearDist compared as
                                    // whole numbers, when more than the near limit is left to the
                                    // end, when the run is a valve start, or when the previous run
                                    // was a non-valve section start.
                                    bBraceCheck = true;
                                }
                                else if (nCompPrevIdx > 0)
                                {
                                    /*최초 비교 라인이 예외 구간이면서 하한선 상단요소가 엇갈림요소가 있고 전전라인도 동일하게 예외 구간이면(기존에 포함되었으면)*/
                                    if (listTotLine[nCompPrevIdx - 1].bStart && listTotLine[nCompPrevIdx - 1].bExceptBrace && (int)listTotLine[nCompPrevIdx - 1].dLength <= Constants.nExceptLength)
                                    {
                                        // Otherwise the run before the previous one decides: the
                                        // check applies when it opens a section, was excluded and
                                        // is short.
                                        bBraceCheck = true;
                                    }
                                    else
                                    {
                                        bBraceCheck = false;
                                    }
                                    /*최초 비교 배관 예외길이 30일 경우 전 to 비교 한번더 sp 전라인 체크*/
                                    if (stAllLineInfo.nRealBraceCnt == 1 && stAllLineInfo.bEnd)
                                    {
                                        // A single brace on a run that also ends its section is
                                        // checked in any case.
                                        bBraceCheck = true;
                                    }
                                }
                                else
                                {
                                    bBraceCheck = false;
                                }
                            }
                            else
                            {
                                // Longer runs use the same previous-run lookup.
                                if (nCompPrevIdx > -1 && !bStart)
                                {
                                    stPrevLine = listTotLine[nCompPrevIdx];
                                    bPrevStart = stPrevLine.bStart;
                                    bPrevValve = stPrevLine.bValveStart;
                                    dPrevTotLineLength = stPrevLine.dLength;
                                    if (stPrevLine.bOffsetNextLine)
                                    {
                                        nCompPrevIdx = stPrevLine.nOffsetPrevLineIdx;
                                        bPrevStart = listTotLine[nCompPrevIdx].bStart;
                                        bPrevValve = listTotLine[stPrevLine.nOffsetPrevLineIdx].bValveStart;
                                        dPrevTotLineLength = listTotLine[stPrevLine.nOffsetPrevLineIdx].dOffsetTotLength;
                                    }
                                }

                                // For longer runs only the first brace in the range can take a
                                // near-start type. Later braces, and a single brace on a non-valve
                                // section start that does not end its section, are not checked.
                                if (!bValveStart && bStart && stAllLineInfo.nRealBraceCnt == 1 && !stAllLineInfo.bEnd || mm > nStartIdx)
                                {
                                    bBraceCheck = false;
                                }
                                else if ((stAllLineInfo1.bStart == false && stAllLineInfo1.eStartDistType == e_DIST_TYPE.dt600 && mm == nStartIdx) ||
                                    (int)stBrace.dFrontDist == (int)Global.dNearDist || bValveStart ||
                                    (stAllLineInfo1.bOffset == false && stAllLineInfo1.bOffsetNextLine == true &&
                                    ((int)(dTotLineLength - stBrace.dFrontDist) > Constants.nStandardNearDist || (ii > 0 && !bPrevValve && bPrevStart)))
                                    )
                                {
                                    // Checked when the brace's run is not a start but already has
                                    // a dt600 start and this is its first brace, when the brace
                                    // sits at Global.dNearDist, on valve starts, or for a group's
                                    // last run whose remaining length exceeds the near limit or
                                    // whose previous run was a non-valve start.
                                    bBraceCheck = true;
                                }
                                else if (nCompPrevIdx > 0)
                                {
                                    /*최초 비교 라인이 예외 구간이면서 하한선 상단요소가 엇갈림요소가 있고 전전라인도 동일하게 예외 구간이면(기존에 포함되었으면)*/
                                    if (listTotLine[nCompPrevIdx - 1].bStart && listTotLine[nCompPrevIdx - 1].bExceptBrace && (int)listTotLine[nCompPrevIdx - 1].dLength <= Constants.nExceptLength)
                                    {
                                        bBraceCheck = true;
                                    }
                                    else
                                    {
                                        bBraceCheck = false;
                                    }
                                }
                                else
                                {
                                    bBraceCheck = false;
                                }
                            }

                            // A checked first brace within the near limit of the start becomes the
                            // near-start brace: brace and run get dt600, and the start distance is
                            // truncated after adding 0.01.
                            if (bBraceCheck && (int)stBrace.dFrontDist <= Constants.nStandardNearDist && mm == nStartIdx)
                            {
                                bFindBrace = true;
                                stBrace.eStartDistType = e_DIST_TYPE.dt600;
                                stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt600;
                                stAllLineInfo1.dStartDist = (int)(stBrace.dFrontDist + 0.01);

                                //4way
                                if (listTotLine[nCompareIdx].bStart)
                                {
                                    // When the compare run opens a section, a four-way brace is
                                    // flagged as the valve brace, and its back distance and
                                    // crossing span are worked out.
                                    if (stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                    {
                                        stBrace.bValveBrace = true;

                                        // The defaults describe a run on its own; for a group they
                                        // are replaced by the group's last run and its crossings.
                                        bool bEnd = stAllLineInfo.bEnd;
                                        double dLineLength1 = stAllLineInfo.dLength;
                                        Point3d ptEnd = stAllLineInfo.ptEnd;
                                        List<st_CROSSLINE_INFO> listCrossLine = new List<st_CROSSLINE_INFO>();

                                        if (stAllLineInfo.bOffsetNextLine)
                                        {
                                            int nTempIdx = nCompareIdx;

                                            dLineLength1 = stAllLineInfo.dOffsetTotLength;
                                            // Walks from the group's first run to its last, which
                                            // is the first run with bOffsetNextLine, gathering
                                            // every crossing on each. The last run's end flag and
                                            // end point become the ones used.
                                            while (!listTotLine[nTempIdx].bOffsetNextLine)
                                            {
                                                bEnd = listTotLine[nTempIdx].bEnd;
                                                ptEnd = listTotLine[nTempIdx].ptEnd;

                                                if (listTotLine[nTempIdx].listCrossLineAllInfo != null)
                                                {
                                                    foreach (st_CROSSLINE_INFO crossLine in listTotLine[nTempIdx].listCrossLineAllInfo)
                                                    {
                                                        listCrossLine.Add(crossLine);
                                                    }
                                                }

                                                nTempIdx++;
                                            }
                                            bEnd = listTotLine[nTempIdx].bEnd;
                                            ptEnd = listTotLine[nTempIdx].ptEnd;
                                            //마지막까지 추가
                                            if (listTotLine[nTempIdx].listCrossLineAllInfo != null)
                                            {
                                                foreach (st_CROSSLINE_INFO crossLine in listTotLine[nTempIdx].listCrossLineAllInfo)
                                                {
                                                    listCrossLine.Add(crossLine);
                                                }
                                            }
                                        }
                                        // The back distance is the rest of the run or group after
                                        // the brace. Example: a group of 7100 with a front of 300
                                        // gives 6800.
                                        stBrace.dBackDist = (int)(dLineLength1 - stBrace.dFrontDist + 0.01);

                                        // A short back distance on a run with one brace marks the
                                        // brace end dt600 when the next run or its group is longer
                                        // than Constants.nExceptLength and its start caliber is
                                        // not above this run's end caliber.
                                        if ((int)stBrace.dBackDist <= Constants.nStandardNearDist && stAllLineInfo.nBraceCnt == 1 && (ii + 1) < listTotLine.Count)
                                        {
                                            double dTotLen = listTotLine[ii + 1].dLength;
                                            if (listTotLine[ii + 1].bOffsetPrevLine)
                                            {
                                                dTotLen = listTotLine[ii + 1].dOffsetTotLength;
                                            }
                                            if (dTotLen > Constants.nExceptLength && stAllLineInfo.nEndCaliber >= listTotLine[ii + 1].nStartCaliber)
                                            {
                                                stBrace.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                        }

                                        //아래 로직에 의해 4-WAY 브레이스 위치 수정 되도록 변경.
                                        if (!bValveStart || (bValveStart && (int)dLineLength1 > (int)Global.dHorMaxLength))
                                        {
                                            // Unless the run is a valve start no longer than
                                            // Global.dHorMaxLength, the first gathered crossing
                                            // whose biting run has dt600 at the meeting end and a
                                            // caliber not above the crossed segment's sets the
                                            // back distance to half that run's
                                            // dDistFromCrossLineStart plus 0.01. Only grouped runs
                                            // gathered crossings.
                                            for (int nn = 0; nn < listCrossLine.Count; nn++)
                                            {
                                                int nBiteLineIdx = listCrossLine[nn].nBiteLineIdx;
                                                int nCrossUnitIdx = listCrossLine[nn].nCrossUnitIdx;
                                                st_LINE_INFO stAllLineInfo2 = listTotLine[nBiteLineIdx];

                                                if (IsEqualToPoint(listCrossLine[nn].ptCrossLine, stAllLineInfo2.ptStart) &&
                                                    stAllLineInfo2.eStartDistType == e_DIST_TYPE.dt600 &&
                                                    stAllLineInfo2.nStartCaliber <= listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                    (IsEqualToPoint(listCrossLine[nn].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                    stAllLineInfo2.eEndDistType == e_DIST_TYPE.dt600 &&
                                                    stAllLineInfo2.nEndCaliber <= listTotUnitLine[nCrossUnitIdx].nCaliber))
                                                {
                                                    stBrace.dBackDist = stAllLineInfo2.dDistFromCrossLineStart / 2.0 + 0.01;
                                                    break;
                                                }
                                            }
                                        }

                                        //하단까지 오프셋되어 있는 엇갈림 하한선
                                        if (bEnd && (int)(dLineLength1 - stBrace.dFrontDist) <= Constants.nStandardNearDist && stAllLineInfo.nRealBraceCnt == 1)
                                        {
                                            // The group's end lies on another run and the single
                                            // brace is within the near limit of it. The brace
                                            // becomes the near-end brace, and the span it covers
                                            // on the crossed run is computed on both sides of the
                                            // crossing.
                                            stBrace.eEndDistType = e_DIST_TYPE.dt600;

                                            double dBackDist1 = 0;
                                            double dBackDist2 = 0;
                                            // The crossed run is the one this run's end lies on.
                                            // The span widens to that run's whole offset group,
                                            // and EndIdx1 and EndIdx2 are the runs just outside
                                            // the group on each side.
                                            int nCrossUnitLineStartIdx = stAllLineInfo.nBiteLineEndIdx;
                                            int nCrossUnitLineStartIdx1 = nCrossUnitLineStartIdx;
                                            int nCrossUnitLineStartIdx2 = nCrossUnitLineStartIdx;
                                            int nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx - 1;
                                            int nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx + 1;
                                            double dDistFromCrossLineStart = stAllLineInfo.dDistFromCrossLineStart;
                                            double dDistFromCrossLineEnd = stAllLineInfo.dDistFromCrossLineEnd;
                                            bool bLineStart = listTotLine[nCrossUnitLineStartIdx].bStart;
                                            bool bLineEnd = listTotLine[nCrossUnitLineStartIdx].bEnd;
                                            List<st_CROSSLINE_INFO> listBraceCheck1 = new List<st_CROSSLINE_INFO>();

                                            if (listTotLine[nCrossUnitLineStartIdx].bOffsetPrevLine)
                                            {
                                                nCrossUnitLineStartIdx2 = listTotLine[nCrossUnitLineStartIdx].nOffsetNextLineIdx;
                                                nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx2 + 1;
                                                bLineEnd = listTotLine[nCrossUnitLineStartIdx2].bEnd;
                                            }
                                            else if (listTotLine[nCrossUnitLineStartIdx].bOffset)
                                            {
                                                nCrossUnitLineStartIdx1 = listTotLine[nCrossUnitLineStartIdx].nOffsetPrevLineIdx;
                                                nCrossUnitLineStartIdx2 = listTotLine[nCrossUnitLineStartIdx].nOffsetNextLineIdx;

                                                nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx1 - 1;
                                                nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx2 + 1;

                                                bLineStart = listTotLine[nCrossUnitLineStartIdx1].bStart;
                                                bLineEnd = listTotLine[nCrossUnitLineStartIdx2].bEnd;
                                            }
                                            else if (listTotLine[nCrossUnitLineStartIdx].bOffsetNextLine)
                                            {
                                                nCrossUnitLineStartIdx1 = listTotLine[nCrossUnitLineStartIdx].nOffsetPrevLineIdx;
                                                nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx1 - 1;
                                                bLineStart = listTotLine[nCrossUnitLineStartIdx1].bStart;
                                            }

                                            // Braced crossings of every run in the crossed group
                                            // are gathered in run order; each run's list is
                                            // already sorted by distance.
                                            for (int pp = nCrossUnitLineStartIdx1; pp <= nCrossUnitLineStartIdx2; pp++)
                                            {
                                                if (listTotLine[pp].listCrossLineInfo != null)
                                                {
                                                    for (int rr = 0; rr < listTotLine[pp].listCrossLineInfo.Count; rr++)
                                                    {
                                                        if (listTotLine[pp].listCrossLineInfo[rr].bBraceExist)
                                                        {
                                                            listBraceCheck1.Add(listTotLine[pp].listCrossLineInfo[rr]);
                                                        }
                                                    }
                                                }
                                            }

                                            if (listBraceCheck1.Count > 0)
                                            {
                                                // Scanning from the back finds the braced crossing
                                                // with the largest distance still before this
                                                // crossing. The start-side span is half the gap plus
                                                // Constants.dMinMove. Example: this crossing at 1800
                                                // and a braced one at 600 give 600 + dMinMove.
                                                for (int rr = listBraceCheck1.Count - 1; rr >= 0; rr--)
                                                {
                                                    if ((int)listBraceCheck1[rr].dDistFromStart < (int)dDistFromCrossLineStart)
                                                    {
                                                        dBackDist1 = ((dDistFromCrossLineStart - listBraceCheck1[rr].dDistFromStart) / 2.0 + Constants.dMinMove);
                                                        break;
                                                    }
                                                }
                                            }

                                            // If no braced crossing lies before it and the crossed
                                            // group opens its section, the full distance to its
                                            // start is covered. Otherwise a dt600 end on the run
                                            // before it halves the distance, and so does a dt600
                                            // start on that run, or on its group's first run, that
                                            // lies within the near limit of its end; failing both,
                                            // the full distance is kept.
                                            if (dBackDist1 == 0)
                                            {
                                                if (!bLineStart)
                                                {
                                                    if (listTotLine[nCrossUnitLineEndIdx1].eEndDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        dBackDist1 = dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        double dLineLength_ = listTotLine[nCrossUnitLineEndIdx1].dLength;
                                                        double dStartDist = listTotLine[nCrossUnitLineEndIdx1].dStartDist;
                                                        e_DIST_TYPE eLinePrevStartDistType = listTotLine[nCrossUnitLineEndIdx1].eStartDistType;

                                                        if (listTotLine[nCrossUnitLineEndIdx1].bOffsetNextLine)
                                                        {
                                                            int nPrevLineIdx1 = listTotLine[nCrossUnitLineEndIdx1].nOffsetPrevLineIdx;
                                                            dLineLength_ = listTotLine[nCrossUnitLineEndIdx1].dOffsetTotLength;
                                                            eLinePrevStartDistType = listTotLine[nPrevLineIdx1].eStartDistType;
                                                            dStartDist = listTotLine[nPrevLineIdx1].dStartDist;
                                                        }

                                                        if (eLinePrevStartDistType == e_DIST_TYPE.dt600 && (int)(dLineLength_ - dStartDist) <= Constants.nStandardNearDist)
                                                        {
                                                            dBackDist1 = dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dBackDist1 = dDistFromCrossLineStart;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    dBackDist1 = dDistFromCrossLineStart;
                                                }
                                            }

                                            // A span longer than Global.dHorMaxLength is halved
                                            // and dMinMove is added.
                                            if ((int)dBackDist1 > (int)Global.dHorMaxLength)
                                            {
                                                dBackDist1 = dBackDist1 / 2.0 + Constants.dMinMove;
                                            }

                                            if (listBraceCheck1.Count > 0)
                                            {
                                                // Toward the end the scan runs forward: the first
                                                // braced crossing with a smaller distance to the end
                                                // is the nearest one after this crossing.
                                                for (int pp = 0; pp < listBraceCheck1.Count; pp++)
                                                {
                                                    if ((int)listBraceCheck1[pp].dDistFromEnd < (int)dDistFromCrossLineEnd)
                                                    {
                                                        dBackDist2 = ((dDistFromCrossLineEnd - listBraceCheck1[pp].dDistFromEnd) / 2 + Constants.dMinMove);
                                                        break;
                                                    }
                                                }
                                            }

                                            // The end-side fallback mirrors the start side, using
                                            // the run after the crossed group and its end marking.
                                            if (dBackDist2 == 0)
                                            {
                                                if (!bLineEnd)
                                                {
                                                    if (listTotLine[nCrossUnitLineEndIdx2].eStartDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        dBackDist2 = dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        //오프셋된 라인이면 전전라인 기준이 dt600인지 체크
                                                        double dLineLength_ = listTotLine[nCrossUnitLineEndIdx2].dLength;
                                                        double dEndDist = listTotLine[nCrossUnitLineEndIdx2].dEndDist;
                                                        e_DIST_TYPE eLineNextEndDistType = listTotLine[nCrossUnitLineEndIdx2].eEndDistType;

                                                        if (listTotLine[nCrossUnitLineEndIdx2].bOffsetPrevLine)
                                                        {
                                                            int nNextLineIdx2 = listTotLine[nCrossUnitLineEndIdx2].nOffsetNextLineIdx;
                                                            dLineLength_ = listTotLine[nCrossUnitLineEndIdx2].dOffsetTotLength;
                                                            eLineNextEndDistType = listTotLine[nNextLineIdx2].eEndDistType;
                                                            dEndDist = listTotLine[nNextLineIdx2].dEndDist;
                                                        }

                                                        if (eLineNextEndDistType == e_DIST_TYPE.dt600 && (int)(dLineLength_ - dEndDist) <= Constants.nStandardNearDist)
                                                        {
                                                            dBackDist2 = dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dBackDist2 = dDistFromCrossLineEnd;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    dBackDist2 = dDistFromCrossLineEnd;
                                                }
                                            }

                                            if ((int)dBackDist2 > (int)Global.dHorMaxLength)
                                            {
                                                dBackDist2 = dBackDist2 / 2.0 + Constants.dMinMove;
                                            }

                                            // The brace records the crossed run, the crossing
                                            // point, both distances along the crossed run, both
                                            // span parts and their sum.
                                            stBrace.nCrossLineIdx = nCrossUnitLineStartIdx;
                                            stBrace.ptCrossPoint = ptEnd;
                                            stBrace.dDistFromCrossLineStart = dDistFromCrossLineStart;
                                            stBrace.dDistFromCrossLineEnd = dDistFromCrossLineEnd;

                                            stBrace.dDistFromInfluStart = dBackDist1;
                                            stBrace.dDistFromInfluEnd = dBackDist2;
                                            stBrace.dCrossLineInfluTotDist = dBackDist1 + dBackDist2;
                                            // FindUnitLineIndex and GetUnitLinePrevIndex receive
                                            // the crossing point, the crossed run and the
                                            // start-side span, and their results fill
                                            // nInfluStartUnitLineIdx and ptInfluStart.
                                            int nUnitLineIdx = FindUnitLineIndex(stBrace.ptCrossPoint, stBrace.nCrossLineIdx);
                                            stBrace.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(nUnitLineIdx, ptEnd, dBackDist1, out stBrace.ptInfluStart);
                                        }
                                    }
                                    else if (listTotLine[nCompareIdx].bBiteLineStart)//offset되지 않은 라인
                                    {
                                        // A start lying on another run: a single brace on a short
                                        // run that does not end its section gives up its
                                        // near-start type, so dt600 reverts to dt0 and the start
                                        // distance to 0.
                                        if (stAllLineInfo.nRealBraceCnt == 1 && (int)dLineLength <= Constants.nExceptLength && !listTotLine[nCompareIdx].bEnd)
                                        {
                                            stBrace.eStartDistType = e_DIST_TYPE.dt0;
                                            stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt0;
                                            stAllLineInfo1.dStartDist = 0;
                                            bFindBrace = false;
                                        }
                                        else
                                        {
                                            double dBackDist1 = 0;
                                            double dBackDist2 = 0;
                                            // Otherwise the span around the start crossing is
                                            // computed on the crossed run, like the end-crossing
                                            // span above but with other rules for which crossings
                                            // limit it.
                                            int nCrossUnitLineStartIdx = listTotLine[nCompareIdx].nBiteLineStartIdx;
                                            int nCrossUnitLineStartIdx1 = nCrossUnitLineStartIdx;
                                            int nCrossUnitLineStartIdx2 = nCrossUnitLineStartIdx;
                                            int nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx - 1;
                                            int nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx + 1;
                                            double dDistFromCrossLineStart = listTotLine[nCompareIdx].dDistFromCrossLineStart;
                                            double dDistFromCrossLineEnd = listTotLine[nCompareIdx].dDistFromCrossLineEnd;
                                            // The line's own pair may hold its end crossing, so the start
                                            // crossing's distances come from the crossed line's record.
                                            foreach (st_CROSSLINE_INFO crossLine in listTotLine[nCrossUnitLineStartIdx].listCrossLineAllInfo)
                                            {
                                                if (crossLine.nBiteLineIdx == nCompareIdx && IsEqualToPoint(crossLine.ptCrossLine, listTotLine[nCompareIdx].ptStart))
                                                {
                                                    dDistFromCrossLineStart = crossLine.dDistFromStart;
                                                    dDistFromCrossLineEnd = crossLine.dDistFromEnd;
                                                }
                                            }
                                            bool bLineStart = listTotLine[nCrossUnitLineStartIdx].bStart;
                                            bool bLineEnd = listTotLine[nCrossUnitLineStartIdx].bEnd;
                                            List<st_CROSSLINE_INFO> listBraceCheck1 = new List<st_CROSSLINE_INFO>();

                                            if (listTotLine[nCrossUnitLineStartIdx].bOffsetPrevLine)
                                            {
                                                nCrossUnitLineStartIdx2 = listTotLine[nCrossUnitLineStartIdx].nOffsetNextLineIdx;
                                                nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx2 + 1;
                                                bLineEnd = listTotLine[nCrossUnitLineStartIdx2].bEnd;
                                            }
                                            else if (listTotLine[nCrossUnitLineStartIdx].bOffset)
                                            {
                                                nCrossUnitLineStartIdx1 = listTotLine[nCrossUnitLineStartIdx].nOffsetPrevLineIdx;
                                                nCrossUnitLineStartIdx2 = listTotLine[nCrossUnitLineStartIdx].nOffsetNextLineIdx;

                                                nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx1 - 1;
                                                nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx2 + 1;
                                                bLineStart = listTotLine[nCrossUnitLineStartIdx1].bStart;
                                                bLineEnd = listTotLine[nCrossUnitLineStartIdx2].bEnd;
                                            }
                                            else if (listTotLine[nCrossUnitLineStartIdx].bOffsetNextLine)
                                            {
                                                nCrossUnitLineStartIdx1 = listTotLine[nCrossUnitLineStartIdx].nOffsetPrevLineIdx;
                                                nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx1 - 1;
                                                bLineStart = listTotLine[nCrossUnitLineStartIdx1].bStart;
                                            }

                                            double dTotLineLength1 = 0;
                                            // Here every crossing on the crossed group counts,
                                            // braced or not, except this run's own.
                                            for (int pp = nCrossUnitLineStartIdx1; pp <= nCrossUnitLineStartIdx2; pp++)
                                            {
                                                if (listTotLine[pp].listCrossLineAllInfo != null)
                                                {
                                                    for (int ss = 0; ss < listTotLine[pp].listCrossLineAllInfo.Count; ss++) //수직라인 row option 20240124
                                                    {
                                                        st_CROSSLINE_INFO checkCross = listTotLine[pp].listCrossLineAllInfo[ss];
                                                        if (checkCross.nBiteLineIdx != stAllLineInfo.nLineIdx)
                                                        {
                                                            //횡방향 예외보류 로직 새로새
                                                            listBraceCheck1.Add(checkCross);
                                                        }
                                                    }
                                                }
                                                dTotLineLength1 += listTotLine[pp].dLength;
                                            }
                                            int nCrossUnitCaliber = 0;
                                            // A crossing limits the span when its biting run has
                                            // dt600 at the meeting end with a caliber at least the
                                            // crossed segment's, or ends there as a valve start
                                            // with no end type and a start distance within the
                                            // near limit of its end. With no break, the last
                                            // assignment wins, which is the qualifying entry
                                            // nearest the front of the list.
                                            for (int pp = listBraceCheck1.Count - 1; pp >= 0; pp--)
                                            {
                                                int nBiteLineIdx = listBraceCheck1[pp].nBiteLineIdx;

                                                if (nBiteLineIdx == ii)
                                                {
                                                    nCrossUnitCaliber = listBraceCheck1[pp].nCrossUnitIdx;
                                                }
                                                else
                                                {
                                                    st_LINE_INFO stAllLineInfo2 = listTotLine[nBiteLineIdx];
                                                    int nCrossUnitIdx = listBraceCheck1[pp].nCrossUnitIdx;

                                                    if (IsEqualToPoint(listBraceCheck1[pp].ptCrossLine, stAllLineInfo2.ptStart) &&
                                                    stAllLineInfo2.eStartDistType == e_DIST_TYPE.dt600 &&
                                                    stAllLineInfo2.nStartCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                    (IsEqualToPoint(listBraceCheck1[pp].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                    stAllLineInfo2.eEndDistType == e_DIST_TYPE.dt600 &&
                                                    stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber) ||
                                                    //bypass 개조 부분
                                                    (IsEqualToPoint(listBraceCheck1[pp].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                    stAllLineInfo2.bValveStart && (int)stAllLineInfo2.eEndDistType == 0 &&
                                                    (int)(stAllLineInfo2.dLength - stAllLineInfo2.dStartDist) <= Constants.nStandardNearDist &&
                                                    stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber))
                                                    {
                                                        // A limiting crossing before this one sets the
                                                        // start-side span and one after it sets the end-side
                                                        // span, each to half the gap plus 0.01.
                                                        if ((int)listBraceCheck1[pp].dDistFromStart < (int)dDistFromCrossLineStart)
                                                        {
                                                            dBackDist1 = ((dDistFromCrossLineStart - listBraceCheck1[pp].dDistFromStart) / 2.0 + 0.01);
                                                        }
                                                        else if ((int)listBraceCheck1[pp].dDistFromEnd < (int)dDistFromCrossLineEnd)
                                                        {
                                                            dBackDist2 = ((dDistFromCrossLineEnd - listBraceCheck1[pp].dDistFromEnd) / 2.0 + 0.01);
                                                        }
                                                    }
                                                }
                                            }

                                            // The fallbacks and the Global.dHorMaxLength halving
                                            // are the same as for the end crossing above.
                                            if (dBackDist1 == 0)
                                            {
                                                if (!bLineStart)
                                                {
                                                    if (listTotLine[nCrossUnitLineEndIdx1].eEndDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        dBackDist1 = dDistFromCrossLineStart / 2.0 + 0.01;
                                                    }
                                                    else
                                                    {
                                                        double dLineLength_ = listTotLine[nCrossUnitLineEndIdx1].dLength;
                                                        double dStartDist = listTotLine[nCrossUnitLineEndIdx1].dStartDist;
                                                        e_DIST_TYPE eLinePrevStartDistType = listTotLine[nCrossUnitLineEndIdx1].eStartDistType;

                                                        if (listTotLine[nCrossUnitLineEndIdx1].bOffsetNextLine)
                                                        {
                                                            int nPrevLineIdx1 = listTotLine[nCrossUnitLineEndIdx1].nOffsetPrevLineIdx;
                                                            dLineLength_ = listTotLine[nCrossUnitLineEndIdx1].dOffsetTotLength;
                                                            eLinePrevStartDistType = listTotLine[nPrevLineIdx1].eStartDistType;
                                                            dStartDist = listTotLine[nPrevLineIdx1].dStartDist;
                                                        }

                                                        if (eLinePrevStartDistType == e_DIST_TYPE.dt600 && (int)(dLineLength_ - dStartDist) <= Constants.nStandardNearDist)
                                                        {
                                                            dBackDist1 = dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dBackDist1 = dDistFromCrossLineStart;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    dBackDist1 = dDistFromCrossLineStart;
                                                }
                                            }

                                            if ((int)dBackDist1 > (int)Global.dHorMaxLength)
                                            {
                                                dBackDist1 = dBackDist1 / 2.0 + 0.01;
                                            }

                                            if (dBackDist2 == 0)
                                            {
                                                if (!bLineEnd)
                                                {
                                                    if (listTotLine[nCrossUnitLineEndIdx2].eStartDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        dBackDist2 = dDistFromCrossLineEnd / 2.0 + 0.01;
                                                    }
                                                    else
                                                    {
                                                        double dLineLength_ = listTotLine[nCrossUnitLineEndIdx2].dLength;
                                                        double dEndDist = listTotLine[nCrossUnitLineEndIdx2].dEndDist;
                                                        e_DIST_TYPE eLineNextEndDistType = listTotLine[nCrossUnitLineEndIdx2].eEndDistType;

                                                        if (listTotLine[nCrossUnitLineEndIdx2].bOffsetPrevLine)
                                                        {
                                                            int nNextLineIdx2 = listTotLine[nCrossUnitLineEndIdx2].nOffsetNextLineIdx;
                                                            dLineLength_ = listTotLine[nCrossUnitLineEndIdx2].dOffsetTotLength;
                                                            eLineNextEndDistType = listTotLine[nNextLineIdx2].eEndDistType;
                                                            dEndDist = listTotLine[nNextLineIdx2].dEndDist;
                                                        }

                                                        if (eLineNextEndDistType == e_DIST_TYPE.dt600 && (int)(dLineLength_ - dEndDist) <= Constants.nStandardNearDist)
                                                        {
                                                            dBackDist2 = dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dBackDist2 = dDistFromCrossLineEnd;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    dBackDist2 = dDistFromCrossLineEnd;
                                                }
                                            }

                                            if ((int)dBackDist2 > (int)Global.dHorMaxLength)
                                            {
                                                dBackDist2 = dBackDist2 / 2.0 + 0.01;
                                            }

                                            stBrace.nCrossLineIdx = nCrossUnitLineStartIdx;
                                            // The crossing point is the compare run's start, which
                                            // is the group's start when run ii ends a group.
                                            stBrace.ptCrossPoint = listTotLine[nCompareIdx].ptStart;
                                            stBrace.dDistFromCrossLineStart = dDistFromCrossLineStart;
                                            stBrace.dDistFromCrossLineEnd = dDistFromCrossLineEnd;

                                            stBrace.dDistFromInfluStart = dBackDist1;
                                            stBrace.dDistFromInfluEnd = dBackDist2;
                                            stBrace.dCrossLineInfluTotDist = dBackDist1 + dBackDist2;
                                            int nUnitLineIdx = FindUnitLineIndex(stBrace.ptCrossPoint, stBrace.nCrossLineIdx);
                                            stBrace.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(nUnitLineIdx, stBrace.ptCrossPoint, dBackDist1, out stBrace.ptInfluStart);

                                            // The start-crossing brace takes the whole span as its
                                            // front distance and no back distance.
                                            stBrace.dFrontDist = stBrace.dCrossLineInfluTotDist;
                                            stBrace.dBackDist = 0;
                                        }
                                    }
                                    else if (stAllLineInfo.nRealBraceCnt == 1 && (int)(dLineLength - stAllLineInfo1.dStartDist) <= Constants.nStandardNearDist)
                                    {
                                        // A single brace on a run whose length after the start
                                        // distance is within the near limit gives up its
                                        // near-start type.
                                        stBrace.eStartDistType = e_DIST_TYPE.dt0;
                                        stAllLineInfo1.eStartDistType = e_DIST_TYPE.dt0;
                                        stAllLineInfo1.dStartDist = 0;
                                        bFindBrace = false;
                                    }
                                }
                                else //이전 라인 엔드 브레이스 체크
                                {
                                    //엇갈림 요소 예외 라인
                                    if ((int)(dLineLength - stBrace.dFrontDist) <= Constants.nStandardNearDist && stAllLineInfo1.bOffsetPrevLine == false && stAllLineInfo1.bOffsetNextLine == false)
                                    {
                                        //엔트 구간 및 엔드 구간 낀 배관 예외처리
                                        if (!stAllLineInfo1.bEnd || stAllLineInfo1.bBiteLineEnd)
                                        {
                                            // The brace lies within the near limit of the end of a
                                            // run that neither opens nor closes an offset group,
                                            // and the run does not end its section or its end lies
                                            // on another run. The run met there becomes a
                                            // back-crossing candidate.
                                            int nNearIdx = 0;

                                            // The candidate is the next run, with its start
                                            // caliber. For a run whose end lies on another run,
                                            // the candidate is that run, with the caliber of the
                                            // crossed segment taken from its braced-crossing list.
                                            if (!stAllLineInfo1.bEnd)
                                            {
                                                stAllLineInfo1.nNearStartCrossLineIdx = stAllLineInfo1.nLineIdx + 1;
                                                nNearIdx = listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].nStartCaliber;
                                            }
                                            else
                                            {
                                                stAllLineInfo1.nNearStartCrossLineIdx = stAllLineInfo1.nBiteLineEndIdx;
                                                int nBiteIdx = stAllLineInfo1.nBiteLineEndIdx;

                                                if (listTotLine[nBiteIdx].listCrossLineInfo != null)
                                                {
                                                    for (int kk = 0; kk < listTotLine[nBiteIdx].listCrossLineInfo.Count; kk++)
                                                    {
                                                        if (listTotLine[nBiteIdx].listCrossLineInfo[kk].nBiteLineIdx == ii)
                                                        {
                                                            nNearIdx = listTotUnitLine[listTotLine[nBiteIdx].listCrossLineInfo[kk].nCrossUnitIdx].nCaliber;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }

                                            double dStartDist = listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].dLength;
                                            bool bValveStart1 = listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].bValveStart;

                                            if (listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].bOffsetPrevLine || listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].bOffset || listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].bOffsetNextLine)
                                            {
                                                dStartDist = listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].dOffsetTotLength;
                                                int nPrevLineIdx1 = listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].nOffsetPrevLineIdx;
                                                bValveStart1 = listTotLine[nPrevLineIdx1].bValveStart;
                                            }

                                            // The candidate is accepted when its caliber is known
                                            // (above 0) and not above this run's end caliber, and
                                            // it is not a valve start no longer than
                                            // Global.dHorMaxLength.
                                            if (nNearIdx > 0 && nNearIdx <= stAllLineInfo1.nEndCaliber)
                                            {
                                                if (!bValveStart1 || (bValveStart1 && (int)dStartDist > (int)Global.dHorMaxLength))
                                                {
                                                    stBrace.bBackCrossLine = true;
                                                    stBrace.nBackCrossLineIdx = stAllLineInfo1.nNearStartCrossLineIdx;
                                                    stBrace.ptCrossPoint2 = listTotLine[stAllLineInfo1.nNearStartCrossLineIdx].ptStart;
                                                    stBrace.bCrossPointStart2 = true;
                                                }
                                            }
                                        }
                                    }

                                    // For a compare run that does not open a section, the back
                                    // distance starts as the front distance, and the front
                                    // distance is reworked from the previous run.
                                    stBrace.dBackDist = stBrace.dFrontDist;
                                    int nCurIdx = (int)stAllLineInfo1.dLength;
                                    nCompPrevIdx = nCompareIdx - 1;

                                    // A short section-end run whose previous run has no dt600 end
                                    // drops its end-crossing flag and covers its whole length.
                                    if (nCurIdx <= Constants.nExceptLength && stAllLineInfo1.bEnd && listTotLine[nCompPrevIdx].eEndDistType != e_DIST_TYPE.dt600)
                                    {
                                        stAllLineInfo1.bBiteLineEnd = false;
                                        stBrace.dBackDist = stAllLineInfo1.dLength;
                                    }

                                    // The previous run's last brace is moved to that run's
                                    // dEndDist when its front distance equals the run length in
                                    // whole units.
                                    st_BRACE_SET_INFO stBrace1 = listTotBrace[listTotLine[nCompPrevIdx].nBraceEndIdx];

                                    if ((int)stBrace1.dFrontDist == (int)listTotLine[nCompPrevIdx].dLength)
                                    {
                                        stBrace1.dFrontDist = listTotLine[nCompPrevIdx].dEndDist;
                                        listTotBrace[listTotLine[nCompPrevIdx].nBraceEndIdx] = stBrace1;
                                    }

                                    int nCrossUnitLineStartIdx = nCompPrevIdx;
                                    int nCrossUnitLineStartIdx1 = nCrossUnitLineStartIdx;
                                    double dPrevLineLength = listTotLine[nCompPrevIdx].dLength;
                                    List<st_CROSSLINE_INFO> listBraceCheck1 = new List<st_CROSSLINE_INFO>();

                                    // The previous run is widened to its offset group, and its
                                    // length becomes the group total.
                                    if (listTotLine[nCompPrevIdx].bOffsetPrevLine)
                                    {
                                        nCrossUnitLineStartIdx1 = listTotLine[nCompPrevIdx].nOffsetNextLineIdx;
                                        dPrevLineLength = listTotLine[nCompPrevIdx].dOffsetTotLength;
                                    }
                                    else if (listTotLine[nCompPrevIdx].bOffset)
                                    {
                                        nCrossUnitLineStartIdx = listTotLine[nCompPrevIdx].nOffsetPrevLineIdx;
                                        nCrossUnitLineStartIdx1 = listTotLine[nCompPrevIdx].nOffsetNextLineIdx;
                                        dPrevLineLength = listTotLine[nCompPrevIdx].dOffsetTotLength;
                                    }
                                    else if (listTotLine[nCompPrevIdx].bOffsetNextLine)
                                    {
                                        nCrossUnitLineStartIdx = listTotLine[nCompPrevIdx].nOffsetPrevLineIdx;
                                        dPrevLineLength = listTotLine[nCompPrevIdx].dOffsetTotLength;
                                    }

                                    double dTotLineLength1 = 0;
                                    // Every crossing on the previous group except this run's own
                                    // is gathered.
                                    for (int mm1 = nCrossUnitLineStartIdx; mm1 <= nCrossUnitLineStartIdx1; mm1++)
                                    {
                                        if (listTotLine[mm1].listCrossLineAllInfo != null)
                                        {
                                            for (int mm2 = 0; mm2 < listTotLine[mm1].listCrossLineAllInfo.Count; mm2++)
                                            {
                                                st_CROSSLINE_INFO checkCross = listTotLine[mm1].listCrossLineAllInfo[mm2];
                                                if (checkCross.nBiteLineIdx != stAllLineInfo.nLineIdx)
                                                {
                                                    listBraceCheck1.Add(checkCross);
                                                }
                                            }
                                        }
                                        dTotLineLength1 += listTotLine[mm1].dLength;
                                    }

                                    // The front distance defaults to the previous run's length.
                                    // Above Global.dHorMaxLength it is halved, after first
                                    // removing the start distance when that run is a valve start.
                                    // Example: 6000 with a start distance of 400 gives 2800.01.
                                    stBrace.dFrontDist = dPrevLineLength;
                                    if ((int)dPrevLineLength > (int)Global.dHorMaxLength)
                                    {
                                        if (listTotLine[nCrossUnitLineStartIdx].bValveStart)
                                        {
                                            stBrace.dFrontDist = ((dPrevLineLength - listTotLine[nCrossUnitLineStartIdx].dStartDist) / 2 + 0.01);
                                        }
                                        else
                                        {
                                            stBrace.dFrontDist = (dPrevLineLength / 2 + 0.01);
                                        }
                                    }
                                    else if (!listTotLine[nCrossUnitLineStartIdx].bStart && listTotLine[nCrossUnitLineStartIdx - 1].nRealBraceCnt > 0)
                                    {
                                        //OFFSET되지 않은 라인
                                        int nPrevBraceEndIdx = listTotLine[nCrossUnitLineStartIdx - 1].nBraceEndIdx;
                                        // Otherwise, when the previous group does not open a
                                        // section and the run before it ends with a dt600 brace,
                                        // the front distance is halved.
                                        st_BRACE_SET_INFO prevBrace = listTotBrace[nPrevBraceEndIdx];

                                        if (prevBrace.eEndDistType == e_DIST_TYPE.dt600)
                                        {
                                            stBrace.dFrontDist = (dPrevLineLength / 2 + 0.01);
                                        }
                                    }

                                    // Scanning from the back, the first gathered crossing that
                                    // meets the limiting rule sets the front distance to half its
                                    // distance to the group end plus 0.01.
                                    for (int mm1 = listBraceCheck1.Count - 1; mm1 >= 0; mm1--)
                                    {
                                        int nBiteLineIdx = listBraceCheck1[mm1].nBiteLineIdx;
                                        int nCrossUnitIdx = listBraceCheck1[mm1].nCrossUnitIdx;
                                        st_LINE_INFO stAllLineInfo2 = listTotLine[nBiteLineIdx];

                                        if (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptStart) &&
                                            stAllLineInfo2.eStartDistType == e_DIST_TYPE.dt600 &&
                                            stAllLineInfo2.nStartCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                            (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                            stAllLineInfo2.eEndDistType == e_DIST_TYPE.dt600 &&
                                            stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber) ||
                                            (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                            stAllLineInfo2.bValveStart && (int)stAllLineInfo2.eEndDistType == 0 &&
                                            (int)(stAllLineInfo2.dLength - stAllLineInfo2.dStartDist) <= Constants.nStandardNearDist &&
                                            stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber))
                                        {
                                            stBrace.dFrontDist = (listBraceCheck1[mm1].dDistFromEnd / 2 + 0.01);
                                            break;
                                        }
                                    }
                                }

                                // With a near-start brace, crossings on the brace's run that lie
                                // within the near limit of it become its front or back crossing
                                // references.
                                if (bFindBrace && stAllLineInfo1.listCrossLineAllInfo != null)
                                {
                                    for (int qq = 0; qq < stAllLineInfo1.listCrossLineAllInfo.Count; qq++)
                                    {
                                        // Gap between crossing and brace: the crossing's distance
                                        // from the run start minus the brace's start distance.
                                        double dDistFromCrossLineStart = stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromStart - stAllLineInfo1.dStartDist;
                                        int nCrossLineIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nBiteLineIdx;

                                        // A crossing already taken by an earlier brace of this run
                                        // is skipped.
                                        if (!listBraceCheck.Contains(nCrossLineIdx))
                                        {
                                            Point3d ptStart = stAllLineInfo1.listCrossLineAllInfo[qq].ptCrossLine;
                                            st_LINE_INFO stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                            // A crossing is skipped when the biting run's caliber
                                            // at the meeting end is larger than the crossed
                                            // segment's, or when that run is short and already
                                            // dt600 at that end.
                                            if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                            {
                                                //cross line의 엇갈림 체크
                                                int nCrossUnitIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nCrossUnitIdx;
                                                if (listTotLine[nCrossLineIdx].nStartCaliber > listTotUnitLine[nCrossUnitIdx].nCaliber)
                                                {
                                                    continue;
                                                }
                                                else if (listTotLine[nCrossLineIdx].eStartDistType == e_DIST_TYPE.dt600 && (int)listTotLine[nCrossLineIdx].dLength <= Constants.nExceptLength)
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                //cross line의 엇갈림 체크
                                                int nCrossUnitIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nCrossUnitIdx;
                                                if (listTotLine[nCrossLineIdx].nEndCaliber > listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                    (listTotLine[nCrossLineIdx].eEndDistType == e_DIST_TYPE.dt600 && (int)listTotLine[nCrossLineIdx].dLength <= Constants.nExceptLength))
                                                {
                                                    continue;
                                                }
                                            }

                                            double dCrossLineTotLen = listTotLine[nCrossLineIdx].dLength;
                                            bool bValveBracePass = false;
                                            bValveStart = listTotLine[nCrossLineIdx].bValveStart;

                                            //엇갈림 라인이 엇갈림 구간을 만난 경우 경계선의 선을 잇는 경우 엇갈림 요소 무시로직 필요
                                            if (listTotLine[nCrossLineIdx].bBiteLineStart)
                                            {
                                                // A biting run whose start lies on this run is
                                                // passed over when the run after it, or after its
                                                // group, exists within the section and starts with
                                                // dt600.
                                                bool bLineEnd = listTotLine[nCrossLineIdx].bEnd;
                                                int nNextBiteLineIdx = nCrossLineIdx + 1;

                                                if (listTotLine[nCrossLineIdx].bOffsetPrevLine)
                                                {
                                                    dCrossLineTotLen = listTotLine[nCrossLineIdx].dOffsetTotLength;
                                                    bLineEnd = listTotLine[listTotLine[nCrossLineIdx].nOffsetNextLineIdx].bEnd;
                                                    nNextBiteLineIdx = listTotLine[nCrossLineIdx].nOffsetNextLineIdx + 1;
                                                }

                                                if (!bLineEnd && (listTotLine[nNextBiteLineIdx].eStartDistType == e_DIST_TYPE.dt600))
                                                {
                                                    bValveBracePass = true;
                                                }
                                            }
                                            else if (listTotLine[nCrossLineIdx].bBiteLineEnd)
                                            {
                                                // A biting run whose end lies here is passed over
                                                // when it, or its group's first run, is a valve
                                                // start, or when it does not open a section and the
                                                // run before it ends with dt600.
                                                bool bLineStart = listTotLine[nCrossLineIdx].bStart;
                                                int nPrevBiteLineIdx = nCrossLineIdx - 1;

                                                if (listTotLine[nCrossLineIdx].bOffsetNextLine)
                                                {
                                                    dCrossLineTotLen = listTotLine[nCrossLineIdx].dOffsetTotLength;
                                                    bLineStart = listTotLine[listTotLine[nCrossLineIdx].nOffsetPrevLineIdx].bStart;
                                                    bValveStart = listTotLine[listTotLine[nCrossLineIdx].nOffsetPrevLineIdx].bValveStart;
                                                    nPrevBiteLineIdx = listTotLine[nCrossLineIdx].nOffsetPrevLineIdx - 1;
                                                }

                                                if (bValveStart || (!bLineStart && listTotLine[nPrevBiteLineIdx].eEndDistType == e_DIST_TYPE.dt600))
                                                {
                                                    bValveBracePass = true;
                                                }
                                            }

                                            // The pass is cancelled for biting runs or groups
                                            // longer than Global.dHorMaxLength.
                                            if ((int)dCrossLineTotLen > Global.dHorMaxLength)
                                            {
                                                bValveBracePass = false;
                                            }

                                            // Two slots exist, Front and Back. A crossing beyond
                                            // the brace fills Back first and Front once Back is
                                            // taken; a crossing at or before the brace fills Front
                                            // first, then Back.
                                            if ((int)Math.Abs(dDistFromCrossLineStart) <= Constants.nStandardNearDist && !bValveBracePass)
                                            {
                                                if (stAllLineInfo1.dStartDist < stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromStart)
                                                {
                                                    if (stAllLineInfo1.bNearStartCrossLine2) //중복으로 처리 하지 않기 위해
                                                    {
                                                        stAllLineInfo1.eStartCrossDir = e_DIRECTION.Front;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        // bCrossPointStart records whether the biting run
                                                        // meets this run with its start point.
                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = false;
                                                        }

                                                        stAllLineInfo1.bNearStartCrossLine = true;
                                                        stAllLineInfo1.nNearStartCrossLineIdx = nCrossLineIdx;
                                                        stAllLineInfo1.ptStartCross = ptStart;
                                                        stBrace.bFrontCrossLine = true;
                                                        stBrace.nFrontCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint = ptStart;
                                                        stBrace.bCrossPointStart = stAllLineInfo1.bCrossPointStart;
                                                    }
                                                    else
                                                    {
                                                        stAllLineInfo1.eStartCrossDir2 = e_DIRECTION.Back;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = false;
                                                        }

                                                        stAllLineInfo1.bNearStartCrossLine2 = true;
                                                        stAllLineInfo1.nNearStartCrossLineIdx2 = nCrossLineIdx;
                                                        stAllLineInfo1.ptStartCross2 = ptStart;
                                                        stBrace.bBackCrossLine = true;
                                                        stBrace.nBackCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint2 = ptStart;
                                                        stBrace.bCrossPointStart2 = stAllLineInfo1.bCrossPointStart2;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!stAllLineInfo1.bNearStartCrossLine) //한개만 있는 경우
                                                    {
                                                        stAllLineInfo1.eStartCrossDir = e_DIRECTION.Front;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = false;
                                                        }

                                                        stAllLineInfo1.bNearStartCrossLine = true;
                                                        stAllLineInfo1.nNearStartCrossLineIdx = nCrossLineIdx;
                                                        stAllLineInfo1.ptStartCross = ptStart;
                                                        stBrace.bFrontCrossLine = true;
                                                        stBrace.nFrontCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint = ptStart;
                                                        stBrace.bCrossPointStart = stAllLineInfo1.bCrossPointStart;
                                                    }
                                                    else
                                                    {
                                                        stAllLineInfo1.eStartCrossDir2 = e_DIRECTION.Back;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = false;
                                                        }

                                                        stAllLineInfo1.bNearStartCrossLine2 = true;
                                                        stAllLineInfo1.nNearStartCrossLineIdx2 = nCrossLineIdx;
                                                        stAllLineInfo1.ptStartCross2 = ptStart;
                                                        stBrace.bBackCrossLine = true;
                                                        stBrace.nBackCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint2 = ptStart;
                                                        stBrace.bCrossPointStart2 = stAllLineInfo1.bCrossPointStart2;
                                                    }
                                                }
                                                // The crossing is marked as taken, and the run is
                                                // written back at once.
                                                listBraceCheck.Add(nCrossLineIdx);
                                                listTotLine[stAllLineInfo1.nLineIdx] = stAllLineInfo1;
                                            }
                                        }
                                    }
                                }
                            }

                            // When there is no near-start brace, the range's last brace within the
                            // near limit of the run or group end becomes the near-end brace.
                            if (!bFindBrace && mm == nEndIdx &&
                                (int)(dTotLineLength - stBrace.dFrontDist) <= Constants.nStandardNearDist)
                            {
                                bBraceException = true;
                                stBrace.eEndDistType = e_DIST_TYPE.dt600;
                                stAllLineInfo1.eEndDistType = e_DIST_TYPE.dt600;
                                stAllLineInfo1.dEndDist = (int)(dTotLineLength - stBrace.dFrontDist + 0.01);

                                //4way
                                if ((int)stBrace.dFrontDist <= Constants.nStandardNearDist)
                                {
                                    // A brace that is also within the near limit of the start may
                                    // get a front crossing. This applies when the previous run is
                                    // not a valve start and the run is ungrouped and not a start,
                                    // when the previous total exceeds Global.dHorMaxLength, or
                                    // when the run's start lies on another run.
                                    if ((ii > 0 && !bPrevValve && !stAllLineInfo1.bOffsetNextLine && //직전라인이 밸브(offset 라인이면 이전라인 체크 보류)
                                        !stAllLineInfo1.bOffsetPrevLine && !stAllLineInfo1.bStart) || //시작구간 예외
                                        (int)dPrevTotLineLength > (int)Global.dHorMaxLength || stAllLineInfo1.bBiteLineStart)
                                    {
                                        //이전 브레이스 빼기가 이전에 먼저 계산되기 때문에. Offset 되어 있는 라인이 이전 4-way 하한선으로 설정되어 있으면 이전 4-way crossline에 포함하지 말기.
                                        int nCaliber = 0;
                                        //이전라인 허용 caliber 설정.
                                        if (!stAllLineInfo1.bStart)
                                        {
                                            // For a run that is not a section start, the candidate
                                            // is the previous run with its end caliber. Otherwise
                                            // it is the run the start lies on, with the crossed
                                            // segment's caliber from its braced-crossing list.
                                            stAllLineInfo1.nNearEndCrossLineIdx = stAllLineInfo1.nLineIdx - 1;
                                            nCaliber = listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].nEndCaliber;
                                        }
                                        else
                                        {
                                            stAllLineInfo1.nNearEndCrossLineIdx = stAllLineInfo1.nBiteLineStartIdx;
                                            int nBiteIdx = stAllLineInfo1.nBiteLineStartIdx;

                                            if (listTotLine[nBiteIdx].listCrossLineInfo != null)
                                            {
                                                for (int kk = 0; kk < listTotLine[nBiteIdx].listCrossLineInfo.Count; kk++)
                                                {
                                                    if (listTotLine[nBiteIdx].listCrossLineInfo[kk].nBiteLineIdx == ii)
                                                    {
                                                        nCaliber = listTotUnitLine[listTotLine[nBiteIdx].listCrossLineInfo[kk].nCrossUnitIdx].nCaliber;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        double dTotStanDist = listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].dLength;
                                        bool bValveStart1 = listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].bValveStart;

                                        if (listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].bOffsetPrevLine || listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].bOffset || listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].bOffsetNextLine)
                                        {
                                            dTotStanDist = listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].dOffsetTotLength;
                                            int nPrevLineIdx1 = listTotLine[stAllLineInfo1.nNearEndCrossLineIdx].nOffsetPrevLineIdx;
                                            bValveStart1 = listTotLine[nPrevLineIdx1].bValveStart;
                                        }

                                        // The candidate is accepted when its caliber is known and
                                        // not above this run's start caliber, and it is not a
                                        // valve start no longer than Global.dHorMaxLength. The
                                        // crossing point is this run's start.
                                        if (nCaliber > 0 && nCaliber <= stAllLineInfo1.nStartCaliber)
                                        {
                                            if (!bValveStart1 || (bValveStart1 && (int)dTotStanDist > (int)Global.dHorMaxLength))
                                            {
                                                stBrace.bFrontCrossLine = true;
                                                stBrace.nFrontCrossLineIdx = stAllLineInfo1.nNearEndCrossLineIdx;
                                                stBrace.ptCrossPoint = stAllLineInfo1.ptStart;
                                                stBrace.bCrossPointStart = false;
                                            }
                                        }
                                    }
                                }

                                //하한선(line의 마지막 브레이스)
                                if (stAllLineInfo.bEnd)
                                {
                                    // Run ii ends its section. The near-end brace covers a span on
                                    // the run its end lies on, computed as in the four-way case,
                                    // takes that span as its back distance, and gets a front
                                    // distance of 0.
                                    stBrace.dBackDist = 0;

                                    double dBackDist1 = 0;
                                    double dBackDist2 = 0;
                                    int nCrossUnitLineStartIdx = stAllLineInfo.nBiteLineEndIdx;
                                    int nCrossUnitLineStartIdx1 = nCrossUnitLineStartIdx;
                                    int nCrossUnitLineStartIdx2 = nCrossUnitLineStartIdx;
                                    int nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx - 1;
                                    int nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx + 1;
                                    double dDistFromCrossLineStart = stAllLineInfo.dDistFromCrossLineStart;
                                    double dDistFromCrossLineEnd = stAllLineInfo.dDistFromCrossLineEnd;
                                    // The line's own pair may hold its start crossing, so the end
                                    // crossing's distances come from the crossed line's record.
                                    foreach (st_CROSSLINE_INFO crossLine in listTotLine[nCrossUnitLineStartIdx].listCrossLineAllInfo ?? new List<st_CROSSLINE_INFO>())
                                    {
                                        if (crossLine.nBiteLineIdx == ii && IsEqualToPoint(crossLine.ptCrossLine, stAllLineInfo.ptEnd))
                                        {
                                            dDistFromCrossLineStart = crossLine.dDistFromStart;
                                            dDistFromCrossLineEnd = crossLine.dDistFromEnd;
                                        }
                                    }
                                    bool bLineStart = listTotLine[nCrossUnitLineStartIdx].bStart;
                                    bool bLineEnd = listTotLine[nCrossUnitLineStartIdx].bEnd;
                                    List<st_CROSSLINE_INFO> listBraceCheck1 = new List<st_CROSSLINE_INFO>();

                                    if (listTotLine[nCrossUnitLineStartIdx].bOffsetPrevLine)
                                    {
                                        nCrossUnitLineStartIdx2 = listTotLine[nCrossUnitLineStartIdx].nOffsetNextLineIdx;
                                        nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx2 + 1;
                                        bLineEnd = listTotLine[nCrossUnitLineStartIdx2].bEnd;
                                    }
                                    else if (listTotLine[nCrossUnitLineStartIdx].bOffset)
                                    {
                                        nCrossUnitLineStartIdx1 = listTotLine[nCrossUnitLineStartIdx].nOffsetPrevLineIdx;
                                        nCrossUnitLineStartIdx2 = listTotLine[nCrossUnitLineStartIdx].nOffsetNextLineIdx;

                                        nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx1 - 1;
                                        nCrossUnitLineEndIdx2 = nCrossUnitLineStartIdx2 + 1;

                                        bLineStart = listTotLine[nCrossUnitLineStartIdx1].bStart;
                                        bLineEnd = listTotLine[nCrossUnitLineStartIdx2].bEnd;
                                    }
                                    else if (listTotLine[nCrossUnitLineStartIdx].bOffsetNextLine)
                                    {
                                        nCrossUnitLineStartIdx1 = listTotLine[nCrossUnitLineStartIdx].nOffsetPrevLineIdx;
                                        nCrossUnitLineEndIdx1 = nCrossUnitLineStartIdx1 - 1;
                                        bLineStart = listTotLine[nCrossUnitLineStartIdx1].bStart;
                                    }

                                    // For a crossed run outside any group the two range indexes
                                    // are equal, so nothing is gathered and only the fallbacks
                                    // apply.
                                    if (nCrossUnitLineStartIdx2 - nCrossUnitLineStartIdx1 > 0)
                                    {
                                        double dTotLineLength1 = 0;
                                        for (int mm1 = nCrossUnitLineStartIdx1; mm1 <= nCrossUnitLineStartIdx2; mm1++)
                                        {
                                            if (listTotLine[mm1].listCrossLineAllInfo != null)
                                            {
                                                for (int mm2 = 0; mm2 < listTotLine[mm1].listCrossLineAllInfo.Count; mm2++)
                                                {
                                                    st_CROSSLINE_INFO checkCross = listTotLine[mm1].listCrossLineAllInfo[mm2];
                                                    if (checkCross.nBiteLineIdx != stAllLineInfo.nLineIdx) //수직라인 row option 20240124
                                                    {
                                                        listBraceCheck1.Add(checkCross);
                                                    }
                                                }
                                            }
                                            dTotLineLength1 += listTotLine[mm1].dLength;
                                        }
                                    }

                                    int nCrossUnitCaliber = 0;
                                    // The limiting rule is the same as for the start crossing:
                                    // dt600 with a caliber at least the crossed segment's, or the
                                    // valve-start bypass case. The last assignment wins.
                                    for (int mm1 = listBraceCheck1.Count - 1; mm1 >= 0; mm1--)
                                    {
                                        int nBiteLineIdx = listBraceCheck1[mm1].nBiteLineIdx;
                                        if (nBiteLineIdx == ii)
                                        {
                                            //20240124 row_option1 전라인의 교차점을 현재 라인 기준으로 판단하기 위해 미리 구함(현재during에는 브레이스 다없으니.)
                                            nCrossUnitCaliber = listBraceCheck1[mm1].nCrossUnitIdx;
                                        }
                                        else
                                        {
                                            st_LINE_INFO stAllLineInfo2 = listTotLine[nBiteLineIdx];
                                            int nCrossUnitIdx = listBraceCheck1[mm1].nCrossUnitIdx;

                                            if (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptStart) &&
                                                stAllLineInfo2.eStartDistType == e_DIST_TYPE.dt600 &&
                                                stAllLineInfo2.nStartCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                stAllLineInfo2.eEndDistType == e_DIST_TYPE.dt600 &&
                                                stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber) ||
                                                //bypass 개조 부분
                                                (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                stAllLineInfo2.bValveStart && (int)stAllLineInfo2.eEndDistType == 0 &&
                                                (int)(stAllLineInfo2.dLength - stAllLineInfo2.dStartDist) <= Constants.nStandardNearDist &&
                                                stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber))
                                            {
                                                if ((int)listBraceCheck1[mm1].dDistFromStart < (int)dDistFromCrossLineStart)
                                                {
                                                    dBackDist1 = ((dDistFromCrossLineStart - listBraceCheck1[mm1].dDistFromStart) / 2.0 + 0.01);
                                                }
                                                else if ((int)listBraceCheck1[mm1].dDistFromEnd < (int)dDistFromCrossLineEnd)
                                                {
                                                    dBackDist2 = ((dDistFromCrossLineEnd - listBraceCheck1[mm1].dDistFromEnd) / 2.0 + 0.01);
                                                }
                                            }
                                        }
                                    }

                                    if (dBackDist1 == 0)
                                    {
                                        if (!bLineStart)
                                        {
                                            if (listTotLine[nCrossUnitLineEndIdx1].eEndDistType == e_DIST_TYPE.dt600)
                                            {
                                                dBackDist1 = dDistFromCrossLineStart / 2.0 + 0.01;
                                            }
                                            else
                                            {
                                                double dLineLength_ = listTotLine[nCrossUnitLineEndIdx1].dLength;
                                                double dStartDist = listTotLine[nCrossUnitLineEndIdx1].dStartDist;
                                                e_DIST_TYPE eLinePrevStartDistType = listTotLine[nCrossUnitLineEndIdx1].eStartDistType;

                                                if (listTotLine[nCrossUnitLineEndIdx1].bOffsetNextLine)
                                                {
                                                    int nPrevLineIdx1 = listTotLine[nCrossUnitLineEndIdx1].nOffsetPrevLineIdx;
                                                    dLineLength_ = listTotLine[nCrossUnitLineEndIdx1].dOffsetTotLength;
                                                    eLinePrevStartDistType = listTotLine[nPrevLineIdx1].eStartDistType;
                                                    dStartDist = listTotLine[nPrevLineIdx1].dStartDist;
                                                }

                                                if (eLinePrevStartDistType == e_DIST_TYPE.dt600 && (int)(dLineLength_ - dStartDist) <= Constants.nStandardNearDist)
                                                {
                                                    dBackDist1 = dDistFromCrossLineStart / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dBackDist1 = dDistFromCrossLineStart;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dBackDist1 = dDistFromCrossLineStart;
                                        }
                                    }

                                    if ((int)dBackDist1 > (int)Global.dHorMaxLength)
                                    {
                                        dBackDist1 = dBackDist1 / 2.0 + 0.01;
                                    }

                                    if (dBackDist2 == 0)
                                    {
                                        if (!bLineEnd)
                                        {
                                            if (listTotLine[nCrossUnitLineEndIdx2].eStartDistType == e_DIST_TYPE.dt600)
                                            {
                                                dBackDist2 = dDistFromCrossLineEnd / 2.0 + 0.01;
                                            }
                                            else
                                            {
                                                double dLineLength_ = listTotLine[nCrossUnitLineEndIdx2].dLength;
                                                double dEndDist = listTotLine[nCrossUnitLineEndIdx2].dEndDist;
                                                e_DIST_TYPE eLineNextEndDistType = listTotLine[nCrossUnitLineEndIdx2].eEndDistType;

                                                if (listTotLine[nCrossUnitLineEndIdx2].bOffsetPrevLine)
                                                {
                                                    int nNextLineIdx2 = listTotLine[nCrossUnitLineEndIdx2].nOffsetNextLineIdx;
                                                    dLineLength_ = listTotLine[nCrossUnitLineEndIdx2].dOffsetTotLength;
                                                    eLineNextEndDistType = listTotLine[nNextLineIdx2].eEndDistType;
                                                    dEndDist = listTotLine[nNextLineIdx2].dEndDist;
                                                }

                                                if (eLineNextEndDistType == e_DIST_TYPE.dt600 && (int)(dLineLength_ - dEndDist) <= Constants.nStandardNearDist)
                                                {
                                                    dBackDist2 = dDistFromCrossLineEnd / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dBackDist2 = dDistFromCrossLineEnd;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dBackDist2 = dDistFromCrossLineEnd;
                                        }
                                    }

                                    if ((int)dBackDist2 > (int)Global.dHorMaxLength)
                                    {
                                        dBackDist2 = dBackDist2 / 2.0 + 0.01;
                                    }

                                    stBrace.nCrossLineIdx = nCrossUnitLineStartIdx;
                                    // The crossing point is run ii's own end.
                                    stBrace.ptCrossPoint = stAllLineInfo.ptEnd;
                                    stBrace.dDistFromCrossLineStart = dDistFromCrossLineStart;
                                    stBrace.dDistFromCrossLineEnd = dDistFromCrossLineEnd;

                                    stBrace.dDistFromInfluStart = dBackDist1;
                                    stBrace.dDistFromInfluEnd = dBackDist2;
                                    stBrace.dCrossLineInfluTotDist = dBackDist1 + dBackDist2;
                                    int nUnitLineIdx = FindUnitLineIndex(stBrace.ptCrossPoint, stBrace.nCrossLineIdx);
                                    stBrace.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(nUnitLineIdx, stAllLineInfo.ptEnd, dBackDist1, out stBrace.ptInfluStart);
                                    // The whole span becomes the back distance, and the front
                                    // distance is set to 0.
                                    stBrace.dBackDist = stBrace.dCrossLineInfluTotDist;
                                    stBrace.dFrontDist = 0;
                                }
                                else //viewport 이동 중 예외가 발생할 수 있음.
                                {
                                    // The section continues, so the brace's front distance becomes
                                    // the run's end distance and the back distance is worked out
                                    // on the next run or its group.
                                    int nNextIdx = ii + 1;
                                    if (nNextIdx < listTotLine.Count)
                                    {
                                        st_LINE_INFO stNextLine = listTotLine[nNextIdx];
                                        stBrace.dFrontDist = stAllLineInfo1.dEndDist;

                                        int nTempIdx = nNextIdx;
                                        int nLastIdx = nNextIdx;
                                        double dNextLineLength = stNextLine.dLength;
                                        List<st_CROSSLINE_INFO> listBraceCheck1 = new List<st_CROSSLINE_INFO>();

                                        if (listTotLine[nNextIdx].bOffsetPrevLine)
                                        {
                                            nLastIdx = stNextLine.nOffsetNextLineIdx;
                                            dNextLineLength = listTotLine[nNextIdx].dOffsetTotLength;
                                        }
                                        else if (listTotLine[nNextIdx].bOffset)
                                        {
                                            nTempIdx = stNextLine.nOffsetPrevLineIdx;
                                            nLastIdx = stNextLine.nOffsetNextLineIdx;
                                            dNextLineLength = listTotLine[nNextIdx].dOffsetTotLength;
                                        }
                                        else if (listTotLine[nNextIdx].bOffsetNextLine)
                                        {
                                            nTempIdx = stNextLine.nOffsetPrevLineIdx;
                                            dNextLineLength = listTotLine[nNextIdx].dOffsetTotLength;
                                        }

                                        // A short run with one brace takes its whole length as
                                        // front distance and drops bBiteLineStart when it opens a
                                        // section. It does the same when the previous run is no
                                        // longer than Global.dHorMaxLength and either is a valve
                                        // start (for a non-start run) or ends with a dt600 brace.
                                        if ((int)dTotLineLength <= Constants.nExceptLength && stAllLineInfo.nRealBraceCnt == 1) //previous branch caliber 종합적으로 판단해야함.
                                        {
                                            if (stAllLineInfo1.bStart || (ii > 0 && (int)dPrevTotLineLength <= (int)Global.dHorMaxLength && (!stAllLineInfo1.bStart && stPrevLine.bValveStart || listTotBrace[listTotLine[nCompPrevIdx].nBraceEndIdx].eEndDistType == e_DIST_TYPE.dt600)))
                                            {
                                                stBrace.dFrontDist = stAllLineInfo1.dLength;
                                                stAllLineInfo1.bBiteLineStart = false; //예외 길이 라인이고 배관 시작라인이고 routing.lni의 캘리버 로직에 의해 브레이스 선택된 경우라면 crossline start 예외처리
                                            }
                                        }

                                        double dTotLineLength1 = 0;
                                        for (int mm1 = nTempIdx; mm1 <= nLastIdx; mm1++)
                                        {
                                            if (listTotLine[mm1].listCrossLineAllInfo != null)
                                            {
                                                for (int mm2 = 0; mm2 < listTotLine[mm1].listCrossLineAllInfo.Count; mm2++)
                                                {
                                                    st_CROSSLINE_INFO checkCross = listTotLine[mm1].listCrossLineAllInfo[mm2];
                                                    if (checkCross.nBiteLineIdx != stAllLineInfo.nLineIdx)
                                                    {
                                                        listBraceCheck1.Add(checkCross);
                                                    }
                                                }
                                            }
                                            dTotLineLength1 += listTotLine[mm1].dLength;
                                        }

                                        //시작부분이 offset된 경우 시작 스프레이어 브레이스를 2500보다 크게 설정할 수 있기 때문에 브레이스를 2500보다 크게 설정하지 않도록 배치 후 배치 감지기는 보류.
                                        if ((int)dNextLineLength > (int)Global.dHorMaxLength || (!listTotLine[nLastIdx].bEnd && listTotLine[nLastIdx + 1].eStartDistType == e_DIST_TYPE.dt600))
                                        {
                                            // The back distance is half the next group's length
                                            // plus dMinMove when that group is long or the run
                                            // after it starts with dt600. Otherwise it is half
                                            // when the run after the group has a dt600 end within
                                            // the near limit of its end, and the full length if
                                            // not.
                                            stBrace.dBackDist = dNextLineLength / 2.0 + Constants.dMinMove;
                                        }
                                        else
                                        {
                                            if (!listTotLine[nLastIdx].bEnd)
                                            {
                                                double dTempLen = listTotLine[nLastIdx + 1].dLength;
                                                e_DIST_TYPE eDistType1 = listTotLine[nLastIdx + 1].eEndDistType;
                                                double dDist1 = listTotLine[nLastIdx + 1].dEndDist;

                                                if (listTotLine[nLastIdx + 1].bOffsetPrevLine)
                                                {
                                                    dTempLen = listTotLine[nLastIdx + 1].dOffsetTotLength;
                                                    int nNextLineIdx1 = listTotLine[nLastIdx + 1].nOffsetNextLineIdx;
                                                    eDistType1 = listTotLine[nNextLineIdx1].eEndDistType;
                                                    dDist1 = listTotLine[nNextLineIdx1].dEndDist;
                                                }

                                                if (eDistType1 == e_DIST_TYPE.dt600 && (int)(dTempLen - dDist1) <= Constants.nStandardNearDist)
                                                {
                                                    stBrace.dBackDist = dNextLineLength / 2.0 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    stBrace.dBackDist = dNextLineLength;
                                                }
                                            }
                                            else
                                            {
                                                stBrace.dBackDist = dNextLineLength;
                                            }
                                        }

                                        // A next group longer than Global.dHorMaxLength always
                                        // ends at half its length plus 0.01, replacing the value
                                        // above.
                                        if ((int)dNextLineLength > (int)Global.dHorMaxLength)
                                        {
                                            stBrace.dBackDist = dNextLineLength / 2.0 + 0.01;
                                        }

                                        // The first crossing on the next group that meets the
                                        // limiting rule sets the back distance to half its
                                        // distance from the start plus 0.01.
                                        for (int mm1 = 0; mm1 < listBraceCheck1.Count; mm1++)
                                        {
                                            int nBiteLineIdx = listBraceCheck1[mm1].nBiteLineIdx;
                                            int nCrossUnitIdx = listBraceCheck1[mm1].nCrossUnitIdx;
                                            st_LINE_INFO stAllLineInfo2 = listTotLine[nBiteLineIdx];

                                            if (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptStart) &&
                                                stAllLineInfo2.eStartDistType == e_DIST_TYPE.dt600 &&
                                                stAllLineInfo2.nStartCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                stAllLineInfo2.eEndDistType == e_DIST_TYPE.dt600 &&
                                                stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber) ||
                                                //bypass 개조 부분
                                                (IsEqualToPoint(listBraceCheck1[mm1].ptCrossLine, stAllLineInfo2.ptEnd) &&
                                                stAllLineInfo2.bValveStart && (int)stAllLineInfo2.eEndDistType == 0 &&
                                                (int)(stAllLineInfo2.dLength - stAllLineInfo2.dStartDist) <= Constants.nStandardNearDist &&
                                                stAllLineInfo2.nEndCaliber >= listTotUnitLine[nCrossUnitIdx].nCaliber))
                                            {
                                                stBrace.dBackDist = (listBraceCheck1[mm1].dDistFromStart / 2.0 + 0.01);
                                                int nLineIdx = listTotUnitLine[nCrossUnitIdx].nLineIdx;
                                                st_LINE_INFO stAllLineInfo3 = listTotLine[nLineIdx];
                                                break;
                                            }
                                        }
                                    }
                                }

                                // End-side crossings are handled like start-side ones, with the
                                // gap measured from the end as the crossing's dDistFromEnd minus
                                // the run's dEndDist.
                                if (stAllLineInfo1.listCrossLineAllInfo != null)
                                {
                                    for (int qq = 0; qq < stAllLineInfo1.listCrossLineAllInfo.Count; qq++)
                                    {
                                        double dDistFromCrossLineEnd = stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromEnd - stAllLineInfo1.dEndDist;
                                        int nCrossLineIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nBiteLineIdx;

                                        if (!listBraceCheck.Contains(nCrossLineIdx))
                                        {
                                            Point3d ptStart = stAllLineInfo1.listCrossLineAllInfo[qq].ptCrossLine;
                                            st_LINE_INFO stAllLineInfo2 = listTotLine[nCrossLineIdx];


                                            int nCrossUnitIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nCrossUnitIdx;
                                            if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                            {
                                                //cross line의 엇갈림 체크

                                                if (listTotLine[nCrossLineIdx].nStartCaliber > listTotUnitLine[nCrossUnitIdx].nCaliber)
                                                {
                                                    continue;
                                                }
                                                else if (listTotLine[nCrossLineIdx].eStartDistType == e_DIST_TYPE.dt600 && (int)listTotLine[nCrossLineIdx].dLength <= Constants.nExceptLength)
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                //cross line의 엇갈림 체크

                                                if (listTotLine[nCrossLineIdx].nEndCaliber > listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                    (listTotLine[nCrossLineIdx].eEndDistType == e_DIST_TYPE.dt600 && (int)listTotLine[nCrossLineIdx].dLength <= Constants.nExceptLength))
                                                {
                                                    continue;
                                                }
                                            }

                                            double dCrossLineTotLen = listTotLine[nCrossLineIdx].dLength;
                                            bool bValveBracePass = false;
                                            bValveStart = listTotLine[nCrossLineIdx].bValveStart;

                                            // Here the pass depends only on offset groups: the run
                                            // after the crossing group starting with dt600, or the
                                            // group's first run being a valve start or following a
                                            // dt600 end.
                                            if (listTotLine[nCrossLineIdx].bOffsetPrevLine)
                                            {
                                                dCrossLineTotLen = listTotLine[nCrossLineIdx].dOffsetTotLength;
                                                int nOffsetNextIdx = listTotLine[nCrossLineIdx].nOffsetNextLineIdx;

                                                if (!listTotLine[nOffsetNextIdx].bEnd && listTotLine[nOffsetNextIdx + 1].eStartDistType == e_DIST_TYPE.dt600)
                                                {
                                                    bValveBracePass = true;
                                                }
                                            }
                                            else if (listTotLine[nCrossLineIdx].bOffsetNextLine)
                                            {
                                                dCrossLineTotLen = listTotLine[nCrossLineIdx].dOffsetTotLength;
                                                int nOffsetPrevIdx = listTotLine[nCrossLineIdx].nOffsetPrevLineIdx;

                                                if (listTotLine[nOffsetPrevIdx].bValveStart || (!listTotLine[nOffsetPrevIdx].bStart && listTotLine[nOffsetPrevIdx - 1].eEndDistType == e_DIST_TYPE.dt600))
                                                {
                                                    bValveBracePass = true;
                                                }
                                            }

                                            if ((int)dCrossLineTotLen > Global.dHorMaxLength)
                                            {
                                                bValveBracePass = false;
                                            }

                                            if ((int)Math.Abs(dDistFromCrossLineEnd) <= Constants.nStandardNearDist && !bValveBracePass)
                                            {
                                                // A crossing lying between the brace and the run end
                                                // fills Back first and then Front; otherwise Front
                                                // is filled first and then Back.
                                                if (stAllLineInfo1.dEndDist > stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromEnd)
                                                {
                                                    if (stAllLineInfo1.bNearEndCrossLine2) //중복으로 처리 하지 않기 위해
                                                    {
                                                        stAllLineInfo1.eEndCrossDir = e_DIRECTION.Front;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = false;
                                                        }

                                                        stAllLineInfo1.bNearEndCrossLine = true;
                                                        stAllLineInfo1.nNearEndCrossLineIdx = nCrossLineIdx;
                                                        stAllLineInfo1.ptEndCross = ptStart;
                                                        stBrace.bFrontCrossLine = true;
                                                        stBrace.nFrontCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint = ptStart;
                                                        stBrace.bCrossPointStart = stAllLineInfo1.bCrossPointStart;
                                                    }
                                                    else
                                                    {
                                                        stAllLineInfo1.eEndCrossDir2 = e_DIRECTION.Back;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = false;
                                                        }

                                                        stAllLineInfo1.bNearEndCrossLine2 = true;
                                                        stAllLineInfo1.nNearEndCrossLineIdx2 = nCrossLineIdx;
                                                        stAllLineInfo1.ptEndCross2 = ptStart;
                                                        stBrace.bBackCrossLine = true;
                                                        stBrace.nBackCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint2 = ptStart;
                                                        stBrace.bCrossPointStart2 = stAllLineInfo1.bCrossPointStart2;
                                                    }
                                                }
                                                else
                                                {
                                                    if (!stAllLineInfo1.bNearEndCrossLine) //한개만 있는 경우
                                                    {
                                                        stAllLineInfo1.eEndCrossDir = e_DIRECTION.Front;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart = false;
                                                        }

                                                        stAllLineInfo1.bNearEndCrossLine = true;
                                                        stAllLineInfo1.nNearEndCrossLineIdx = nCrossLineIdx;
                                                        stAllLineInfo1.ptEndCross = ptStart;
                                                        stBrace.bFrontCrossLine = true;
                                                        stBrace.nFrontCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint = ptStart;
                                                        stBrace.bCrossPointStart = stAllLineInfo1.bCrossPointStart;
                                                    }
                                                    else
                                                    {
                                                        stAllLineInfo1.eEndCrossDir2 = e_DIRECTION.Back;
                                                        stAllLineInfo2 = listTotLine[nCrossLineIdx];

                                                        if (stAllLineInfo2.ptStart.IsEqualTo(ptStart))
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = true;
                                                        }
                                                        else
                                                        {
                                                            stAllLineInfo1.bCrossPointStart2 = false;
                                                        }

                                                        stAllLineInfo1.bNearEndCrossLine2 = true;
                                                        stAllLineInfo1.nNearEndCrossLineIdx2 = nCrossLineIdx;
                                                        stAllLineInfo1.ptEndCross2 = ptStart;
                                                        stBrace.bBackCrossLine = true;
                                                        stBrace.nBackCrossLineIdx = nCrossLineIdx;
                                                        stBrace.ptCrossPoint2 = ptStart;
                                                        stBrace.bCrossPointStart2 = stAllLineInfo1.bCrossPointStart2;
                                                    }
                                                }
                                                listBraceCheck.Add(nCrossLineIdx);
                                                listTotLine[stAllLineInfo1.nLineIdx] = stAllLineInfo1;
                                            }
                                        }
                                    }
                                }
                            }

                            // A brace that is neither near-start nor near-end becomes a horizontal
                            // brace placed relative to at most two crossings within the near limit
                            // of it.
                            if (!bFindBrace && !bBraceException)
                            {
                                //라인 하단 브레이스 체크
                                if (stAllLineInfo1.listCrossLineAllInfo != null)
                                {
                                    st_CROSSLINE_BRACE_INFO stCrossBrace = new st_CROSSLINE_BRACE_INFO();

                                    for (int qq = 0; qq < stAllLineInfo1.listCrossLineAllInfo.Count; qq++)
                                    {
                                        // For a group middle, the first run's length is added, so
                                        // the distance can be compared with the crossing's
                                        // dDistFromStart.
                                        double dFrontDist = stBrace.dFrontDist;

                                        if (stAllLineInfo1.bOffset)
                                        {
                                            dFrontDist = (listTotLine[stAllLineInfo1.nOffsetPrevLineIdx].dLength + stBrace.dFrontDist);
                                        }

                                        double dCalDistTemp = dFrontDist - stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromStart;
                                        int nCrossIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nBiteLineIdx;

                                        if (!listBraceCheck.Contains(nCrossIdx))
                                        {
                                            Point3d ptCrossLine = stAllLineInfo1.listCrossLineAllInfo[qq].ptCrossLine;
                                            int nCrossUnitIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nCrossUnitIdx;

                                            bool bCrossStart = false;
                                            st_LINE_INFO stBiteLine = listTotLine[nCrossIdx];

                                            if (stBiteLine.ptStart.IsEqualTo(ptCrossLine))
                                            {
                                                //cross line의 엇갈림 체크
                                                bCrossStart = true;

                                                if (listTotLine[nCrossIdx].nStartCaliber > listTotUnitLine[nCrossUnitIdx].nCaliber)
                                                {
                                                    continue;
                                                }
                                                else if (listTotLine[nCrossIdx].eStartDistType == e_DIST_TYPE.dt600 && (int)listTotLine[nCrossIdx].dLength <= Constants.nExceptLength)
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                //cross line의 엇갈림 체크

                                                if (listTotLine[nCrossIdx].nEndCaliber > listTotUnitLine[nCrossUnitIdx].nCaliber ||
                                                    (listTotLine[nCrossIdx].eEndDistType == e_DIST_TYPE.dt600 && (int)listTotLine[nCrossIdx].dLength <= Constants.nExceptLength))
                                                {
                                                    continue;
                                                }
                                            }

                                            double dCrossLineTotLen = listTotLine[nCrossIdx].dLength;
                                            bool bValveBracePass = false;
                                            bValveStart = listTotLine[nCrossIdx].bValveStart;

                                            //엇갈림 라인이 엇갈림 구간을 만난 경우 경계선의 선을 잇는 경우 엇갈림 요소 무시로직 필요
                                            if (listTotLine[nCrossIdx].bBiteLineStart)
                                            {
                                                bool bLineEnd = listTotLine[nCrossIdx].bEnd;
                                                int nNextBiteLineIdx = nCrossIdx + 1;

                                                if (listTotLine[nCrossIdx].bOffsetPrevLine)
                                                {
                                                    dCrossLineTotLen = listTotLine[nCrossIdx].dOffsetTotLength;
                                                    bLineEnd = listTotLine[listTotLine[nCrossIdx].nOffsetNextLineIdx].bEnd;
                                                    nNextBiteLineIdx = listTotLine[nCrossIdx].nOffsetNextLineIdx + 1;
                                                }

                                                if (!bLineEnd && (listTotLine[nNextBiteLineIdx].eStartDistType == e_DIST_TYPE.dt600))
                                                {
                                                    bValveBracePass = true;
                                                }
                                            }
                                            else if (listTotLine[nCrossIdx].bBiteLineEnd)
                                            {
                                                bool bLineStart = listTotLine[nCrossIdx].bStart;
                                                int nPrevBiteLineIdx = nCrossIdx - 1;

                                                if (listTotLine[nCrossIdx].bOffsetNextLine)
                                                {
                                                    dCrossLineTotLen = listTotLine[nCrossIdx].dOffsetTotLength;
                                                    bLineStart = listTotLine[listTotLine[nCrossIdx].nOffsetPrevLineIdx].bStart;
                                                    bValveStart = listTotLine[listTotLine[nCrossIdx].nOffsetPrevLineIdx].bValveStart;
                                                    nPrevBiteLineIdx = listTotLine[nCrossIdx].nOffsetPrevLineIdx - 1;
                                                }

                                                if (bValveStart || (!bLineStart && listTotLine[nPrevBiteLineIdx].eEndDistType == e_DIST_TYPE.dt600))
                                                {
                                                    bValveBracePass = true;
                                                }
                                            }

                                            if ((int)dCrossLineTotLen > Global.dHorMaxLength)
                                            {
                                                bValveBracePass = false;
                                            }

                                            // The first qualifying crossing fills stCrossBrace, as
                                            // Front when the brace lies past it and Back when
                                            // before it, and is appended to listCrossLineBraceInfo
                                            // of the run owning the crossed segment. A second one
                                            // is stored as the second crossing of that same entry
                                            // and ends the scan.
                                            if ((int)Math.Abs(dCalDistTemp) <= Constants.nStandardNearDist && !bValveBracePass)
                                            {
                                                if ((int)stCrossBrace.dDist == 0)
                                                {
                                                    if (dFrontDist > stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromStart)
                                                    {
                                                        stCrossBrace.eCrossLinePosition = e_DIRECTION.Front;
                                                    }
                                                    else if (dFrontDist < stAllLineInfo1.listCrossLineAllInfo[qq].dDistFromStart)
                                                    {
                                                        stCrossBrace.eCrossLinePosition = e_DIRECTION.Back;
                                                    }
                                                    stCrossBrace.bCrossPointStart = bCrossStart;
                                                    stCrossBrace.nLineIdx = ii;
                                                    stCrossBrace.nUnitLineIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nCrossUnitIdx;
                                                    stCrossBrace.nCrossLineIdx = stAllLineInfo1.listCrossLineAllInfo[qq].nBiteLineIdx;
                                                    stCrossBrace.ptCrossLine = stAllLineInfo1.listCrossLineAllInfo[qq].ptCrossLine;
                                                    // dDist doubles as the "filled" marker and is tested
                                                    // later as (int)dDist != 0.
                                                    stCrossBrace.dDist = stBrace.dFrontDist;
                                                    stCrossBrace.ptBrace = stBrace.pt3dBrace;

                                                    st_LINE_INFO stCrossLine1 = listTotLine[listTotUnitLine[stCrossBrace.nUnitLineIdx].nLineIdx];
                                                    if (stCrossLine1.listCrossLineBraceInfo == null)
                                                    {
                                                        stCrossLine1.listCrossLineBraceInfo = new List<st_CROSSLINE_BRACE_INFO>();
                                                    }
                                                    stCrossLine1.listCrossLineBraceInfo.Add(stCrossBrace);
                                                    listTotLine[listTotUnitLine[stCrossBrace.nUnitLineIdx].nLineIdx] = stCrossLine1;
                                                }
                                                else
                                                {
                                                    stCrossBrace.bCrossLine2 = true;
                                                    stCrossBrace.nCrossLineIdx2 = stAllLineInfo1.listCrossLineAllInfo[qq].nBiteLineIdx;

                                                    st_LINE_INFO stCrossLine1 = listTotLine[listTotUnitLine[stCrossBrace.nUnitLineIdx].nLineIdx];
                                                    // The second crossing overwrites the last entry of
                                                    // the list, which is the one appended for the first
                                                    // crossing.
                                                    int nBraceCnt = stCrossLine1.listCrossLineBraceInfo.Count - 1;
                                                    stCrossLine1.listCrossLineBraceInfo[nBraceCnt] = stCrossBrace;
                                                    listTotLine[listTotUnitLine[stCrossBrace.nUnitLineIdx].nLineIdx] = stCrossLine1;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Type and distance types are set whether or not a crossing
                                    // was found.
                                    stBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                    stBrace.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBrace.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // With a crossing, the biting run, widened to its group,
                                    // supplies a spacing taken from its braced crossings.
                                    if ((int)stCrossBrace.dDist != 0)
                                    {
                                    int nCrossUnitLineStartIdx2 = stCrossBrace.nCrossLineIdx;
                                    st_LINE_INFO stCrossLine = listTotLine[nCrossUnitLineStartIdx2];

                                    int nCrossUnitLineStartIdx1 = nCrossUnitLineStartIdx2;
                                    int nCrossUnitLineStartIdx2_ = nCrossUnitLineStartIdx2;

                                    double dCrossLineLength = stCrossLine.dLength;

                                    List<st_CROSSLINE_INFO> listBraceCheck1 = new List<st_CROSSLINE_INFO>();

                                    if (stCrossLine.bOffsetNextLine)
                                    {
                                        dCrossLineLength = stCrossLine.dOffsetTotLength;
                                        nCrossUnitLineStartIdx1 = stCrossLine.nOffsetPrevLineIdx;
                                    }
                                    else if (stCrossLine.bOffsetPrevLine)
                                    {
                                        //전라인이 4way 일 경우 계산 다시 하기
                                        int nOffsetIdx = stCrossLine.nLineIdx;
                                        // From a group's first run the loop walks forward to the
                                        // group's last run and takes its total length.
                                        while (nOffsetIdx < listTotLine.Count)
                                        {
                                            nOffsetIdx++;
                                            if (listTotLine[nOffsetIdx].bOffsetNextLine)
                                            {
                                                nCrossUnitLineStartIdx2_ = nOffsetIdx;
                                                dCrossLineLength = listTotLine[nOffsetIdx].dOffsetTotLength;
                                                break;
                                            }
                                        }
                                    }

                                    for (int mm1 = nCrossUnitLineStartIdx1; mm1 <= nCrossUnitLineStartIdx2_; mm1++)
                                    {
                                        if (listTotLine[mm1].listCrossLineInfo != null)
                                        {
                                            for (int mm2 = 0; mm2 < listTotLine[mm1].listCrossLineInfo.Count; mm2++)
                                            {
                                                if (listTotLine[mm1].listCrossLineInfo[mm2].bBraceExist)
                                                {
                                                    listBraceCheck1.Add(listTotLine[mm1].listCrossLineInfo[mm2]);
                                                }
                                            }
                                        }
                                    }

                                    double dBackDist = 0;

                                    // Spacing is half the distance to the first braced crossing
                                    // when the biting run meets with its start, and half the last
                                    // one's distance to the end otherwise. With no braced crossing
                                    // it is half the biting length when that exceeds
                                    // Global.dHorMaxLength, and the full length otherwise.
                                    if (listBraceCheck1.Count > 0)
                                    {
                                        if (stCrossBrace.bCrossPointStart)
                                        {
                                            dBackDist = ((listBraceCheck1[0].dDistFromStart) / 2 + 0.01);
                                        }
                                        else
                                        {
                                            dBackDist = ((listBraceCheck1[listBraceCheck1.Count - 1].dDistFromEnd) / 2 + 0.01);
                                        }
                                    }
                                    else if ((int)dCrossLineLength > (int)Global.dHorMaxLength)
                                    {
                                        dBackDist = (dCrossLineLength / 2 + 0.01);
                                    }
                                    else
                                    {
                                        dBackDist = dCrossLineLength;
                                    }

                                    //거리 계산.
                                    //아래 4way 구간에 걸린 브레이스가 하나라도 있는 경우 브레이스의 크로스라인의 위치로 계산
                                    int nCrossDist = (int)Math.Abs(GetLength(stCrossBrace.ptBrace, stCrossBrace.ptCrossLine));

                                    // A position of 0 means the brace coincides with the crossing.
                                    // The crossing side then takes the computed spacing.
                                    if ((int)stCrossBrace.eCrossLinePosition == 0)
                                    {
                                        //20240124 dHor에 따라 위치 를 임시저장, 최종값은 채울라인 브레이스 해당 교차선의 값을 기준으로 함.
                                        stBrace.dFrontDist = dBackDist;
                                        // nCrossDist is the distance from the brace point to the
                                        // crossing, truncated to whole units.
                                        stBrace.dBackDist = nCrossDist;
                                    }
                                    else
                                    {
                                        //20240124 dHor에 따라 위치 를 임시저장, 최종값은 채울라인 브레이스 해당 교차선의 값을 기준으로 함.
                                        stBrace.dFrontDist = nCrossDist;
                                        stBrace.dBackDist = dBackDist;
                                    }

                                    //20240124 dHor에 따라 위치 를 임시저장, 최종값은 채울라인 브레이스 해당 교차선의 값을 기준으로 함.
                                    if (stCrossBrace.bCrossLine2)
                                    {
                                        // A second crossing selects the biting group's start point
                                        // when that lies within the near limit of the brace point,
                                        // and its end point otherwise.
                                        int nCrossUnitLineStartIdx3 = stCrossBrace.nCrossLineIdx2;
                                        st_LINE_INFO stCrossLine1 = listTotLine[nCrossUnitLineStartIdx3];

                                        Point3d ptStart = stCrossLine1.ptStart;
                                        Point3d ptEnd = stCrossLine1.ptEnd;

                                        if (stCrossLine1.bOffsetNextLine)
                                        {
                                            ptStart = listTotLine[stCrossLine1.nOffsetPrevLineIdx].ptStart;
                                        }
                                        else if (stCrossLine1.bOffsetPrevLine)
                                        {
                                            int nOffsetIdx = stCrossLine1.nLineIdx;
                                            while (nOffsetIdx < listTotLine.Count)
                                            {
                                                nOffsetIdx++;
                                                if (listTotLine[nOffsetIdx].bOffsetNextLine)
                                                {
                                                    break;
                                                }
                                            }

                                            ptEnd = listTotLine[nOffsetIdx].ptEnd;
                                        }

                                        if ((int)GetLength(ptStart, stCrossBrace.ptBrace) <= Constants.nStandardNearDist)
                                        {
                                            stBrace.bCrossPointStart2 = true;
                                            stBrace.ptCrossPoint2 = ptStart;
                                        }
                                        else
                                        {
                                            stBrace.bCrossPointStart2 = false;
                                            stBrace.ptCrossPoint2 = ptEnd;
                                        }
                                    }

                                    // Position 0 fills the front slot; with a second crossing, the
                                    // second takes front and the first takes back. Back fills the
                                    // back slot, and a second crossing then takes front.
                                    if ((int)stCrossBrace.eCrossLinePosition == 0)
                                    {
                                        stBrace.bFrontCrossLine = true;
                                        stBrace.nFrontCrossLineIdx = stCrossBrace.nCrossLineIdx;
                                        if (stCrossBrace.bCrossLine2)
                                        {
                                            stBrace.bBackCrossLine = true;
                                            stBrace.nFrontCrossLineIdx = stCrossBrace.nCrossLineIdx2;
                                            stBrace.nBackCrossLineIdx = stCrossBrace.nCrossLineIdx;
                                        }
                                    }
                                    else if (stCrossBrace.eCrossLinePosition == e_DIRECTION.Back)
                                    {
                                        stBrace.bBackCrossLine = true;
                                        stBrace.nBackCrossLineIdx = stCrossBrace.nCrossLineIdx;
                                        if (stCrossBrace.bCrossLine2)
                                        {
                                            stBrace.bFrontCrossLine = true;
                                            stBrace.nFrontCrossLineIdx = stCrossBrace.nCrossLineIdx2;
                                        }
                                    }

                                    stBrace.ptCrossPoint = stCrossBrace.ptCrossLine;
                                    stBrace.bCrossPointStart = stCrossBrace.bCrossPointStart;
                                    }
                                }
                            }

                            // The brace's run goes back to the list when it is not run ii, and
                            // otherwise into the live copy of ii, which is written after the brace
                            // loop.
                            if (stAllLineInfo.nLineIdx != stBrace.nLineIdx)
                            {
                                listTotLine[stBrace.nLineIdx] = stAllLineInfo1;
                            }
                            else
                            {
                                stAllLineInfo = stAllLineInfo1;
                            }

                            // The last brace of the run's range is flagged as such.
                            if (mm == nEndIdx)
                            {
                                stBrace.bLineLastBrace = true;
                            }

                            // Each brace is stored as soon as it is processed, so later braces of
                            // the same range read its final values.
                            listTotBrace[mm] = stBrace;
                        }
                    }
                    // The run record is stored after all its braces, including any crossing slots
                    // set on it.
                    listTotLine[ii] = stAllLineInfo;
                }
            }

            // Braces are stored only when at least one matched. Otherwise any brace list stored
            // earlier for this location stays in _dicTotBrace.
            if (listTotBrace.Count > 0)
            {
                if (_dicTotBrace.ContainsKey(Global.strLocation))
                {
                    _dicTotBrace[Global.strLocation] = listTotBrace;
                }
                else
                {
                    _dicTotBrace.Add(Global.strLocation, listTotBrace);
                }
            }
        }
    }
}
