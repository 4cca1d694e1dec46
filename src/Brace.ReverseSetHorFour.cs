/*
 * Matches brace positions to pipe runs, where each run is a chain of Line segments, and then works
 * out each brace's distance to its neighbours and to the run ends. It also reports runs whose
 * brace spacing fails the checks. Runs first become st_LINE_INFO entries, and each segment becomes
 * an st_UNIT_LINE entry whose caliber is read from its layer name. A run starts or ends a chain
 * where consecutive runs stop touching or meet at a point in listExceptPt. Each brace is attached
 * to the first segment closer than Global.dAllowDist, and the braces are sorted by run and then by
 * front distance. Short jogs between parallel runs are merged into offset spans, and distance
 * types are set per run before failures are collected. The run, segment and brace lists are stored
 * in the shared dictionaries under Global.strLocation.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;


namespace Elletro
{
    partial class Brace
    {
        /// <summary>
        /// Takes braces, runs (each a DBObjectCollection of Line segments) and three point lists.
        /// Points in listValvePt and listNearPt set the bValve and bNear flags on run ends. Points
        /// in listExceptPt split a chain even where two runs touch. listFailedBrace receives braces
        /// that matched no segment or matched a segment of another caliber. listReverseFailedLine
        /// receives start, end, spacing and no-brace failures. listBranchBrace is returned as a new
        /// list.
        /// </summary>
        public void ReverseSetBracePositionHorFour(List<st_BRACE_SET_INFO> listBrace, List<DBObjectCollection> listLine, List<Point3d> listValvePt, List<Point3d> listNearPt, List<Point3d> listExceptPt, out List<st_UNMATCHED_BRACE_INFO> listBranchBrace, out List<st_UNMATCHED_BRACE_INFO> listFailedBrace, out List<st_REVERSE_FAILED_LINE_INFO> listReverseFailedLine)
        {
            // One entry per kept run, in input order. An entry's position in this list equals its
            // nLineIdx, and every later step reads and writes runs by that index. The code edits a
            // local copy of an entry and stores it back with the indexer, so any edit that is not
            // stored back is lost.
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            // Flat list of every segment of every kept run. A run owns the slice
            // nUnitLineFirstIdx..nUnitLineEndIdx, so a segment's unit index is simply its position
            // in this list.
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();
            listBranchBrace = new List<st_UNMATCHED_BRACE_INFO>();
            // Copy of the most recently kept run. When the current run changes that run's end
            // flags, the copy is edited and written back into the last slot of listLineInfo,
            // because editing the copy alone would not reach the list.
            st_LINE_INFO prevLineInfo = new st_LINE_INFO();
            // Running count of segments added so far across kept runs. Skipped runs add nothing,
            // so the slices stay contiguous: two kept runs of 3 and 2 segments get 0..2 and 3..4.
            int nIdx = 0;
            for (int i = 0; i < listLine.Count; i++)
            {
                DBObjectCollection line = listLine[i];
                int lineCnt = line.Count;
                // The run is assumed to be non-empty and made of Line objects. An empty collection
                // makes the index throw. A non-Line element gives null from 'as', so reading its
                // StartPoint or Layer throws.
                Line firstLine = line[0] as Line;
                Line lastLine = line[lineCnt - 1] as Line;
                // The run's start and end are taken from its first and last segment, so the
                // segments must be stored head to tail inside each collection.
                Point3d ptStart = firstLine.StartPoint;
                Point3d ptEnd = lastLine.EndPoint;
                double dLineLength = 0;
                // The run length is the plain sum of segment lengths. The foreach casts every
                // element to Line and throws on any other entity type.
                foreach (Line l in line)
                {
                    dLineLength += l.Length;
                }

                st_LINE_INFO stLineInfo = new st_LINE_INFO();
                stLineInfo.strAreaName = Global.strLocation;
                // This is the position the entry will take in listLineInfo, not the input index i.
                // The two differ as soon as one input run has been skipped.
                stLineInfo.nLineIdx = listLineInfo.Count;
                stLineInfo.dLength = dLineLength;
                stLineInfo.ptStart = ptStart;
                stLineInfo.ptEnd = ptEnd;
                stLineInfo.nUnitLineCnt = line.Count;
                // The first unit index of this run is the running counter before its segments are
                // added. The segments are added only if the run is kept, so skipped runs leave no
                // hole.
                stLineInfo.nUnitLineFirstIdx = nIdx;
                
                string strLayer = firstLine.Layer;
                // The position of the first "A" in the layer name ends the caliber digits.
                int nCaliberIdx = strLayer.IndexOf("A");
                // Runs whose first layer has no "A" are skipped entirely, so nLineIdx follows
                // positions in listLineInfo, not i.
                if (nCaliberIdx >= 0)
                {
                    // The caliber is the text between character index 3 and the first "A". With
                    // the "A" at index 6, the characters at 3, 4 and 5 are converted. An "A"
                    // before index 3 makes Substring throw, and non-digit text makes
                    // Convert.ToInt32 throw.
                    stLineInfo.nStartCaliber = Convert.ToInt32(strLayer.Substring(3, nCaliberIdx - 3));
                    // The end caliber is read the same way from the last segment's layer, which is
                    // not checked for an "A". The start and end calibers differ when a run changes
                    // size along its segments.
                    strLayer = lastLine.Layer;
                    nCaliberIdx = strLayer.IndexOf("A");
                    stLineInfo.nEndCaliber = Convert.ToInt32(strLayer.Substring(3, nCaliberIdx - 3));

                    // The first kept run opens a chain. Its start point is compared with every
                    // valve and near point through IsEqualToPoint with tolerance argument 0.
                    if (listLineInfo.Count == 0)
                    {
                        stLineInfo.bStart = true;
                        foreach (Point3d pt in listValvePt)
                        {
                            if (IsEqualToPoint(ptStart, pt, 0))
                            {
                                stLineInfo.bValveStart = true;
                                break;
                            }
                        }
                        foreach (Point3d pt in listNearPt)
                        {
                            if (IsEqualToPoint(ptStart, pt, 0))
                            {
                                stLineInfo.bNearStart = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The previous run's end and this run's start do not coincide, so the
                        // chain breaks here. This run becomes a start, the previous one becomes an
                        // end, and both points are checked against the valve and near lists.
                        if (!IsEqualToPoint(prevLineInfo.ptEnd, ptStart, 0))
                        {
                            stLineInfo.bStart = true;
                            prevLineInfo.bEnd = true;
                            // Stored at once so the previous run's bEnd reaches the list even when
                            // none of the valve or near points match below.
                            listLineInfo[listLineInfo.Count - 1] = prevLineInfo;
                            foreach (Point3d pt in listValvePt)
                            {
                                if (IsEqualToPoint(ptStart, pt, 0))
                                {
                                    stLineInfo.bValveStart = true;
                                    break;
                                }
                            }
                            foreach (Point3d pt in listNearPt)
                            {
                                if (IsEqualToPoint(ptStart, pt, 0))
                                {
                                    stLineInfo.bNearStart = true;
                                    break;
                                }
                            }

                            // The previous run's end point is tested only now, because that point
                            // becomes a chain end only once this run is known to start somewhere
                            // else.
                            foreach (Point3d pt in listValvePt)
                            {
                                if (IsEqualToPoint(prevLineInfo.ptEnd, pt, 0))
                                {
                                    prevLineInfo.bValveEnd = true;
                                    listLineInfo[listLineInfo.Count - 1] = prevLineInfo;
                                    break;
                                }
                            }

                            foreach (Point3d pt in listNearPt)
                            {
                                if (IsEqualToPoint(prevLineInfo.ptEnd, pt, 0))
                                {
                                    prevLineInfo.bNearEnd = true;
                                    listLineInfo[listLineInfo.Count - 1] = prevLineInfo;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The runs touch, but a joint on a point of listExceptPt still splits
                            // the chain. In this case neither side is checked for valve or near
                            // points.
                            foreach (Point3d pt in listExceptPt)
                            {
                                if (IsEqualToPoint(prevLineInfo.ptEnd, pt, 0))
                                {
                                    stLineInfo.bStart = true;
                                    prevLineInfo.bEnd = true;
                                    listLineInfo[listLineInfo.Count - 1] = prevLineInfo;
                                    break;
                                }
                            }
                        }
                    }

                    // The final input run closes the chain. The test uses the input index i, so
                    // when the final input run lacks an "A" and was skipped, no kept run gets this
                    // closing mark here.
                    if (i == listLine.Count - 1)
                    {
                        stLineInfo.bEnd = true;
                        // This handles a last run that continues the previous one and whose
                        // truncated length is within Constants.nExceptLength. If the previous run
                        // is itself a short chain start, its dStartDist becomes Global.dValveDist
                        // before the copy is stored back.
                        if ((int)stLineInfo.dLength <= Constants.nExceptLength && !stLineInfo.bStart)
                        {
                            if (prevLineInfo.bStart && (int)prevLineInfo.dLength <= Constants.nExceptLength)
                            {
                                prevLineInfo.dStartDist = Global.dValveDist;
                            }
                            // This write-back assumes an earlier run was kept; a single short run
                            // that is not a start cannot reach here, since the first kept run is
                            // always a start.
                            listLineInfo[listLineInfo.Count - 1] = prevLineInfo;
                        }

                        // The chain's final point is compared with the valve and near lists. Later
                        // distance rules flag a brace near this end as a valve or near brace when
                        // a point matches.
                        foreach (Point3d pt in listValvePt)
                        {
                            if (IsEqualToPoint(ptEnd, pt, 0))
                            {
                                stLineInfo.bValveEnd = true;
                                break;
                            }
                        }
                        foreach (Point3d pt in listNearPt)
                        {
                            if (IsEqualToPoint(ptEnd, pt, 0))
                            {
                                stLineInfo.bNearEnd = true;
                                break;
                            }
                        }
                    }

                    // Each segment gets its own caliber, parsed from its own layer like the run's.
                    // During matching, a brace's caliber is compared with this per-segment value,
                    // not with the run's start or end caliber.
                    foreach (Line l in line)
                    {
                        st_UNIT_LINE stUnitLine = new st_UNIT_LINE();
                        stUnitLine.strAreaName = Global.strLocation;
                        // Equals the segment's position in listUnitLine. Brace matching and all
                        // later steps index listUnitLine directly with run slice bounds, so the
                        // two must stay equal.
                        stUnitLine.nIdx = nIdx;
                        stUnitLine.nLineIdx = stLineInfo.nLineIdx;
                        stUnitLine.line = l;
                        strLayer = l.Layer;
                        stUnitLine.strLayer = strLayer;
                        nCaliberIdx = strLayer.IndexOf("A");
                        stUnitLine.nCaliber = Convert.ToInt32(strLayer.Substring(3, nCaliberIdx - 3));
                        listUnitLine.Add(stUnitLine);
                        nIdx++;
                    }
                    // Inclusive last index of this run's slice: a run of 4 segments starting at 7
                    // ends at 10.
                    stLineInfo.nUnitLineEndIdx = nIdx - 1;
                    listLineInfo.Add(stLineInfo);
                    // Only kept runs become the previous run. Continuity is therefore judged
                    // between kept neighbours, even when a skipped run lies between them in the
                    // input.
                    prevLineInfo = stLineInfo;
                }
            }

            // The list object itself is stored, so every later edit made through listLineInfo in
            // this method is visible through the dictionary entry. An entry left by an earlier
            // call for the same location is replaced.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                _dicTotLineInfo[Global.strLocation] = listLineInfo;
            }
            else
            {
                _dicTotLineInfo.Add(Global.strLocation, listLineInfo);
            }
            // Same replace-or-add for this location's segment list. The segment list is not
            // changed after this point.
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                _dicTotUnitLine[Global.strLocation] = listUnitLine;
            }
            else
            {
                _dicTotUnitLine.Add(Global.strLocation, listUnitLine);
            }

            // Collects braces that matched no segment (bFailedMatch) and braces whose segment has
            // another caliber. A brace of the second kind also stays in the matched list.
            listFailedBrace = new List<st_UNMATCHED_BRACE_INFO>();
            // Kept so that braces on the same run are ascending by dFrontDist. Braces of different
            // runs stay in the order they were first met.
            List<st_BRACE_SET_INFO> listMatchedBrace = new List<st_BRACE_SET_INFO>();
            foreach(st_BRACE_SET_INFO stBraceInfo in listBrace)
            {
                // Working copy of the brace. Its run index, unit index and front distance are
                // filled in when a segment accepts it.
                st_BRACE_SET_INFO stTempBraceInfo = stBraceInfo;
                bool bFindMatchedUnitLine = false;
                bool bIncorrectCaliber = false;
                int nMatchedLineIdx = -1;
                // Smallest distance seen from this brace to the segments scanned so far. Scanning
                // stops at the first accepted segment, so for a matched brace this is the minimum
                // over the scanned prefix only. For an unmatched brace every segment was scanned,
                // so it is the true minimum.
                double dMinDist = 0;
                // Runs, and segments within each run, are scanned in list order. The first segment
                // closer than Global.dAllowDist wins, even if a later segment would be closer.
                for(int i = 0; i < listLineInfo.Count; i++)
                {
                    st_LINE_INFO stLineInfo = listLineInfo[i];
                    double dUnitLineAccumDist = 0;
                    for (int k = 0; k < stLineInfo.nUnitLineCnt; k++ )
                    {
                        int nUnitLineIdx = stLineInfo.nUnitLineFirstIdx + k;
                        Line unitLine = listUnitLine[nUnitLineIdx].line;
                        // Brace and segment are both flattened to XY here, so differences in Z do
                        // not affect which segment is accepted.
                        Point2d ptUnitLineStart = new Point2d(unitLine.StartPoint.X, unitLine.StartPoint.Y);
                        Point2d ptUnitLineEnd = new Point2d(unitLine.EndPoint.X, unitLine.EndPoint.Y);
                        Point2d ptPos = new Point2d(stBraceInfo.pt3dBrace.X, stBraceInfo.pt3dBrace.Y);
                        double dShortestDist = GetShortestDistance(ptPos, ptUnitLineStart, ptUnitLineEnd);
                        // Seeds the minimum with the very first segment's distance, so the
                        // comparison below starts from a real value instead of zero.
                        if (i == 0 && k == 0)
                        {
                            dMinDist = dShortestDist;
                        }
                        else
                        {
                            if (dMinDist > dShortestDist)
                            {
                                dMinDist = dShortestDist;
                            }
                        }
                        // The comparison is strict: a distance exactly equal to Global.dAllowDist
                        // is rejected.
                        if (dShortestDist < Global.dAllowDist)
                        {
                            int nRadian = RadianToDegreeInt(stTempBraceInfo.dBraceAngle);
                            int nUnitCaliber = listUnitLine[nUnitLineIdx].nCaliber;
                            // Every "A" is removed from the brace caliber before conversion, so a
                            // value such as "50A" becomes 50. Any other non-digit text makes
                            // Convert.ToInt32 throw.
                            int nBraceCaliber = Convert.ToInt32(stTempBraceInfo.strCaliber.Replace("A", ""));
                            if (nUnitCaliber != nBraceCaliber)
                            {
                                // A caliber mismatch does not reject the segment. The brace is
                                // still placed on it and is also reported as incorrect after the
                                // scan.
                                bIncorrectCaliber = true;
                            }
                            // Both counters change only on the local copy. The copy is stored back
                            // after the segment loop, which always happens when a match was found.
                            stLineInfo.nBraceCnt++;
                            stLineInfo.nRealBraceCnt++;
                            // The distance from the segment's start point to the brace, plus 0.01,
                            // is added to the lengths of the run's earlier segments. With earlier
                            // segments of 1000 and 2000 and the brace 500 into the third segment,
                            // dFrontDist is about 3500.01.
                            double dFrontDist = GetLength(unitLine.StartPoint, stBraceInfo.pt3dBrace) + 0.01;
                            stTempBraceInfo.nUnitLineIdx = nUnitLineIdx;
                            stTempBraceInfo.nLineIdx = i;
                            stTempBraceInfo.dFrontDist = dFrontDist + dUnitLineAccumDist;
                            // The new brace is inserted before the first stored brace of the same
                            // run that lies farther along. If there is none, it is appended. This
                            // keeps each run's braces in front-distance order.
                            if (listMatchedBrace.Count > 0)
                            {
                                int nLastIdx = -1;
                                for(int a = 0; a < listMatchedBrace.Count; a++)
                                {
                                    if (listMatchedBrace[a].nLineIdx == stTempBraceInfo.nLineIdx
                                        && listMatchedBrace[a].dFrontDist > stTempBraceInfo.dFrontDist)
                                    {
                                        nLastIdx = a;
                                        break;
                                    }
                                }
                                if (nLastIdx > -1)
                                {
                                    listMatchedBrace.Insert(nLastIdx, stTempBraceInfo);
                                }
                                else
                                {
                                    listMatchedBrace.Add(stTempBraceInfo);
                                }
                            }
                            else
                            {
                                listMatchedBrace.Add(stTempBraceInfo);
                            }
                            
                            // Setting the flag and breaking ends the segment scan for this run.
                            // The check after the loop then ends the run scan as well.
                            bFindMatchedUnitLine = true;
                            break;
                        }
                        // Only segments before the accepted one add to the offset used for
                        // dFrontDist.
                        dUnitLineAccumDist += unitLine.Length;
                    }
                    if (bFindMatchedUnitLine == true)
                    {
                        listLineInfo[i] = stLineInfo;
                        nMatchedLineIdx = i;
                        break;
                    }
                }
                // Uses the non-short-circuit '|' on two bools, which evaluates both and gives the
                // same truth value as '||'.
                if (nMatchedLineIdx < 0 | bIncorrectCaliber)
                {
                    st_UNMATCHED_BRACE_INFO stUnmatufound = new st_UNMATCHED_BRACE_INFO();
                    stUnmatufound.stBrace = new st_BRACE_SET_INFO();
                    stUnmatufound.stBrace = stTempBraceInfo;
                    // For an unmatched brace this is the nearest distance over every segment. For
                    // a caliber mismatch it is the minimum up to the accepted segment.
                    stUnmatufound.dMinDist = dMinDist;
                    stUnmatufound.bIncorrectCaliber = bIncorrectCaliber;
                    if (nMatchedLineIdx < 0)
                    {
                        // bFailedMatch is set only when no segment accepted the brace. A brace
                        // listed for a caliber mismatch keeps it false.
                        stUnmatufound.bFailedMatch = true;
                    }
                    listFailedBrace.Add(stUnmatufound);
                }
            }

            // Regroups the matched braces by ascending run index. Same-run braces are already in
            // front-distance order and each group keeps that order, so the result is sorted by run
            // and then by dFrontDist. The cost is runs times braces.
            List<st_BRACE_SET_INFO> listTempMatchedBrace = new List<st_BRACE_SET_INFO>();
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                foreach (st_BRACE_SET_INFO stBraceInfo in listMatchedBrace)
                {
                    if (i == stBraceInfo.nLineIdx)
                    {
                        listTempMatchedBrace.Add(stBraceInfo);
                    }
                }
            }
            // Per-type running counters. A four-way brace takes the next number in all three
            // sequences, a horizontal one only in the horizontal sequence, and any other type only
            // in the vertical one. Horizontal, four-way, vertical in that order give horizontal
            // numbers 0 and 1, four-way 0, and vertical 0 and 1.
            int nVerIdx = 0;
            int nHorIdx = 0;
            int nFourIdx = 0;
            // Run index of the previous brace, -1 until the first brace is handled. It is set to
            // the current run at the end of every iteration, so changes made to it inside the
            // branches last for one iteration only.
            int nLastLineIdx = -1;
            for (int i = 0; i < listTempMatchedBrace.Count; i++)
            {
                st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[i];
                // The brace's position in the sorted list. Runs' nBraceStartIdx and nBraceEndIdx
                // index this same list.
                stBraceInfo.nIdx = i;
                if (stBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                {
                    stBraceInfo.nFourBraceIdx = nFourIdx++;
                    stBraceInfo.nHorBraceIdx = nHorIdx++;
                    stBraceInfo.nVerBraceIdx = nVerIdx++;
                }
                else if (stBraceInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                {
                    stBraceInfo.nHorBraceIdx = nHorIdx++;
                }
                else
                {
                    stBraceInfo.nVerBraceIdx = nVerIdx++;
                }

                int nLineIdx = stBraceInfo.nLineIdx;
                // Working copy of the brace's run. Several branches edit this copy rather than the
                // list entry, because the copy is stored into listLineInfo after the branches and
                // replaces whatever they wrote to that slot.
                st_LINE_INFO stLine = listLineInfo[nLineIdx];

                // This is the first brace met on its run. The run's brace range starts and ends
                // here, and the runs between the previous braced run and this one are examined for
                // offsets.
                if (nLastLineIdx != nLineIdx)
                {
                    stLine.nBraceStartIdx = i;
                    stLine.nBraceEndIdx = i;
                    listLineInfo[nLineIdx] = stLine;
                    // Taken when an earlier run already holds braces. The first braced run overall
                    // is handled in the final else, where its chain start serves as the anchor.
                    if (nLastLineIdx > -1)
                    {
                        st_LINE_INFO stPrevLine = listLineInfo[nLastLineIdx];
                        // nCntPass counts the runs from the previous braced run (inclusive) up to
                        // this one (exclusive) that do not end an offset span. nContinueLineIdx is
                        // the first chain end among them, or -1 when both runs lie in one chain.
                        int nCntPass = 0;
                        int nContinueLineIdx = -1;
                        int nTempIdx = nLastLineIdx;
                        st_LINE_INFO stTempPrevLine = stPrevLine;
                        // The scan stops at the first chain end, so the count covers only the part
                        // of the gap that belongs to the previous braced run's chain.
                        for (int k = nLastLineIdx; k < nLineIdx; k++)
                        {
                            //추가한 라인에 대한 예외처리
                            if (listLineInfo[k].bEnd)
                            {
                                nContinueLineIdx = k;
                                break;
                            }
                            if (!listLineInfo[k].bOffsetNextLine)
                            {
                                nCntPass++;
                            }                            
                        }

                        // A chain ends between the two braced runs. The tail of the previous chain
                        // and the head of the new chain up to this run are examined separately for
                        // offsets.
                        if (nContinueLineIdx > -1)
                        {
                            // Two or more counted runs mean at least one run lies between the
                            // previous braced run and the chain end.
                            if (nCntPass >= 2)
                            {
                                // Searches the tail for a run whose first segment is parallel to
                                // the anchor's last segment. Every run strictly between the two
                                // becomes part of an offset when their combined length is short
                                // enough. The flag records whether such a merge has happened.
                                bool bCalculated = false;
                                //끝 라인이 아닌 선 찾음
                                for (int k = nTempIdx + 1; k <= nContinueLineIdx; k++)
                                {
                                    double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nTempIdx].nUnitLineEndIdx].line.Angle;
                                    double dLineFirstUnitAngle = listUnitLine[listLineInfo[k].nUnitLineFirstIdx].line.Angle;
                                    // Only results of exactly 0 or 180 from RadianToDegreeInt
                                    // count as parallel. The rounding to int decides how close two
                                    // segment angles must be.
                                    int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);
                                    if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                    {
                                        double dAccumLength = 0;
                                        // Sums the runs strictly between the anchor and the
                                        // candidate. For adjacent runs the sum is 0, and the
                                        // candidate is linked directly.
                                        for (int l = nTempIdx + 1; l < k; l++)
                                        {
                                            dAccumLength += listLineInfo[l].dLength;
                                        }
                                        // The truncated sum must not exceed
                                        // Constants.nOffsetLength; a sum of 350.9 is compared as
                                        // 350.
                                        if ((int)dAccumLength <= Constants.nOffsetLength)
                                        {
                                            bCalculated = true;
                                            // Runs inside the offset lose their brace counts and
                                            // ranges and point back to the anchor and forward to
                                            // the candidate. Later passes skip them and treat the
                                            // whole span as one run.
                                            for (int n = nTempIdx + 1; n < k; n++)
                                            {
                                                st_LINE_INFO zzz = listLineInfo[n];
                                                zzz.bOffset = true;
                                                zzz.bOffsetNextLine = false;
                                                zzz.nOffsetPrevLineIdx = nTempIdx;
                                                zzz.nOffsetNextLineIdx = k;
                                                zzz.nBraceCnt = zzz.nRealBraceCnt = 0;
                                                zzz.nBraceStartIdx = zzz.nBraceEndIdx = 0;
                                                listLineInfo[n] = zzz;
                                            }
                                            st_LINE_INFO stNextLine = listLineInfo[k];
                                            stNextLine.bOffsetNextLine = true;
                                            stNextLine.nOffsetPrevLineIdx = nTempIdx;
                                            // The span length is anchor plus inner runs plus
                                            // candidate. Runs of 3000, 200 and 2500 give 5700,
                                            // which later passes use in place of the candidate's
                                            // own length.
                                            stNextLine.dOffsetTotLength = stTempPrevLine.dLength + dAccumLength + stNextLine.dLength;
                                            // The anchor's braces are carried over. The
                                            // candidate's range starts at the anchor's first
                                            // brace, its end is widened when the anchor's range
                                            // ends later, and the real counts are added.
                                            if (stTempPrevLine.nRealBraceCnt > 0)
                                            {
                                                stNextLine.nBraceStartIdx = stTempPrevLine.nBraceStartIdx;
                                                if (stNextLine.nBraceEndIdx < stTempPrevLine.nBraceEndIdx)
                                                {
                                                    stNextLine.nBraceEndIdx = stTempPrevLine.nBraceEndIdx;
                                                }
                                                stNextLine.nRealBraceCnt += stTempPrevLine.nRealBraceCnt;
                                            }
                                            
                                            listLineInfo[k] = stNextLine;

                                            // stTempPrevLine is not reloaded between candidates.
                                            // If a later candidate also qualifies, its link
                                            // replaces this one on the anchor.
                                            stTempPrevLine.bOffsetPrevLine = true;
                                            stTempPrevLine.dOffsetTotLength = stNextLine.dOffsetTotLength;
                                            stTempPrevLine.nOffsetNextLineIdx = k;
                                            listLineInfo[nTempIdx] = stTempPrevLine;
                                        }
                                        else
                                        {
                                            // The gap is too long and nothing has merged yet.
                                            // Every run from the anchor's successor through the
                                            // candidate is excluded from brace checks.
                                            if (!bCalculated)
                                            {
                                                for (int n = nTempIdx + 1; n <= k; n++)
                                                {
                                                    st_LINE_INFO zzz = listLineInfo[n];
                                                    zzz.bExceptBrace = true;
                                                    listLineInfo[n] = zzz;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // After a merge, a chain-end run that is not parallel to
                                        // the anchor is excluded by itself.
                                        if (bCalculated && k == nContinueLineIdx)
                                        {
                                            st_LINE_INFO zzz = listLineInfo[nContinueLineIdx];
                                            zzz.bExceptBrace = true;
                                            listLineInfo[nContinueLineIdx] = zzz;
                                        }
                                    }
                                }
                            }
                            else if (nCntPass == 1)
                            {
                                // One counted run means only the previous braced run was counted,
                                // so its direct successor is the chain end. That successor is
                                // excluded from brace checks.
                                st_LINE_INFO zzz = listLineInfo[nTempIdx + 1];
                                zzz.bExceptBrace = true;
                                listLineInfo[nTempIdx + 1] = zzz;
                            }

                            // The run after the chain end is the head of the new chain and the
                            // anchor for offsets leading into the current run. It always exists,
                            // because the chain end lies before the current run.
                            int nNextContinueLine = nContinueLineIdx + 1;
                            nCntPass = 0;
                            // Loaded once for the head. It is not reloaded between candidates, so
                            // a later merge overwrites the head's link.
                            stTempPrevLine = listLineInfo[nNextContinueLine];
                            // Counts the head runs before the current run, stopping at a chain
                            // end. Unlike the tail count, runs that end an offset span are counted
                            // too.
                            for (int k = nNextContinueLine; k < nLineIdx; k++)
                            {
                                if (listLineInfo[k].bEnd)
                                {
                                    break;
                                }
                                nCntPass++;
                            }
                            if (nCntPass >= 2)
                            {
                                bool bCalculated = false;
                                //끝 라인이 아닌 선 찾음
                                for (int k = nNextContinueLine + 1; k <= nLineIdx; k++)
                                {
                                    // The anchor angle is re-read from the list on every pass. It
                                    // stays the head run's last segment because the head's
                                    // segments never change.
                                    double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nNextContinueLine].nUnitLineEndIdx].line.Angle;
                                    double dLineFirstUnitAngle = listUnitLine[listLineInfo[k].nUnitLineFirstIdx].line.Angle;
                                    int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);
                                    if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                    {
                                        double dAccumLength = 0;
                                        for (int l = nNextContinueLine + 1; l < k; l++)
                                        {
                                            dAccumLength += listLineInfo[l].dLength;
                                        }
                                        if ((int)dAccumLength <= Constants.nOffsetLength)
                                        {
                                            bCalculated = true;
                                            for (int n = nNextContinueLine + 1; n < k; n++)
                                            {
                                                st_LINE_INFO zzz = listLineInfo[n];
                                                zzz.bOffset = true;
                                                zzz.bOffsetNextLine = false;
                                                zzz.nOffsetPrevLineIdx = nNextContinueLine;
                                                zzz.nOffsetNextLineIdx = k;
                                                zzz.nBraceCnt = zzz.nRealBraceCnt = 0;
                                                zzz.nBraceStartIdx = zzz.nBraceEndIdx = 0;
                                                // Inner runs of this span also have both distance
                                                // types reset to dt0, so no earlier classification
                                                // survives on them.
                                                zzz.eStartDistType = e_DIST_TYPE.dt0;
                                                zzz.eEndDistType = e_DIST_TYPE.dt0;
                                                listLineInfo[n] = zzz;
                                            }
                                            //맨 앞이 옵셋 라인에 포함되고 그 이후 라인에 브레이스 있는 경우
                                            st_LINE_INFO stNextLine = listLineInfo[k];
                                            // When the candidate is the current run, the working
                                            // copy is used so the brace range begun for this brace
                                            // is kept. The result goes back into the copy instead
                                            // of the list.
                                            if (k == nLineIdx)
                                            {
                                                stNextLine = stLine;
                                            }
                                            stNextLine.bOffsetNextLine = true;
                                            stNextLine.nOffsetPrevLineIdx = nNextContinueLine;
                                            stNextLine.dOffsetTotLength = stTempPrevLine.dLength + dAccumLength + stNextLine.dLength;
                                            // Carries the head run's range start, brace count and
                                            // real count into the candidate. The candidate's own
                                            // end index is kept.
                                            if (stTempPrevLine.nRealBraceCnt > 0)
                                            {
                                                stNextLine.nBraceStartIdx = stTempPrevLine.nBraceStartIdx;
                                                stNextLine.nBraceCnt += stTempPrevLine.nBraceCnt;
                                                stNextLine.nRealBraceCnt += stTempPrevLine.nRealBraceCnt;
                                            }

                                            if (k == nLineIdx)
                                            {
                                                stLine = stNextLine;
                                            }
                                            else
                                            {
                                                listLineInfo[k] = stNextLine;
                                            }

                                            stTempPrevLine.bOffsetPrevLine = true;
                                            stTempPrevLine.dOffsetTotLength = stNextLine.dOffsetTotLength;
                                            stTempPrevLine.nOffsetNextLineIdx = k;
                                            listLineInfo[nNextContinueLine] = stTempPrevLine;

                                            //마지막 대각라인이 옵셋일 경우 치수점과 연결되어있으므로 첫줄 프론트 거리 보정 필요
                                            if (k == nLineIdx)
                                            {
                                                // The current run's brace positions were measured
                                                // from its own start. Once the run ends a span, they
                                                // are shifted by the inner length plus the head's
                                                // length. With 300 inside and a 2000 head, a brace
                                                // at 400 moves to 2700, and every later brace on the
                                                // same run moves by the same amount.
                                                stBraceInfo.dFrontDist += dAccumLength + stTempPrevLine.dLength;
                                                for (int a = i + 1; a < listTempMatchedBrace.Count; a++)
                                                {
                                                    if (listTempMatchedBrace[a].nLineIdx != nLineIdx)
                                                    {
                                                        break;
                                                    }
                                                    st_BRACE_SET_INFO stBraceInfo2 = listTempMatchedBrace[a];
                                                    stBraceInfo2.dFrontDist += dAccumLength + stTempPrevLine.dLength;
                                                    //옵셋이 발생하면 기존 선에 내려했던 치수점의 정보도 추가해줘야함
                                                    listTempMatchedBrace[a] = stBraceInfo2;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // After a merge, when the current run is not parallel and
                                        // the run just before it ends an offset span, that run is
                                        // excluded.
                                        if (bCalculated && k == nLineIdx && listLineInfo[nLineIdx - 1].bOffsetNextLine)
                                        {
                                            st_LINE_INFO zzz = listLineInfo[nLineIdx - 1];
                                            zzz.bExceptBrace = true;
                                            listLineInfo[nLineIdx - 1] = zzz;
                                        }
                                    }
                                }
                            }
                            else if (nCntPass == 1)
                            {
                                // A single counted head run is excluded from brace checks and
                                // stored back.
                                stTempPrevLine.bExceptBrace = true;
                                listLineInfo[nNextContinueLine] = stTempPrevLine;
                            }
                        }
                        else
                        {
                            // No chain end lies between the two braced runs. Offsets are looked
                            // for only when at least one run lies between them.
                            if (nCntPass >= 2)
                            {
                                // Distance from the previous brace to the end of its segment. When
                                // that segment is not the run's last, only the last segment's
                                // length is added: 200 left on the segment and a 300 last segment
                                // give 500.
                                double dFrontDist = GetLength(listTempMatchedBrace[i - 1].pt3dBrace, listUnitLine[listTempMatchedBrace[i - 1].nUnitLineIdx].line.EndPoint);
                                if (listTempMatchedBrace[i - 1].nUnitLineIdx < listLineInfo[nLastLineIdx].nUnitLineEndIdx)
                                {
                                    dFrontDist += listUnitLine[listLineInfo[nLastLineIdx].nUnitLineEndIdx].line.Length;
                                }
                                //옵셋으로 잡힌 선을 브레이스가 Hor인 애들이 아주 가까운 거리에서 확인 시 다른 선으로 확인되는 구간 때문에 짤라먹으면 1800이상
                                //마지막 옵셋선 또한 짤라먹게 영향을 주기에 특정조건을 걸어줌
                                //또 특정 조건을 걸어주어도 위 특정 옵셋이 1800이상인 경우가 있으므로 영향을 덜 받는 선도 끌어와 확인
                                if (listLineInfo[nLastLineIdx].bOffsetNextLine ||
                                    ((listTempMatchedBrace[i - 1].eBraceType == e_BRACE_TYPE.FourWayBrace)
                                    && ((nCntPass >= 2 && (int)dFrontDist <= 600 && (int)listTempMatchedBrace[i].dFrontDist <= 1800)
                                    || (nCntPass >= 2 && (int)dFrontDist <= 600 && listTempMatchedBrace[i].eBraceType == e_BRACE_TYPE.FourWayBrace && (int)(listLineInfo[nLineIdx].dLength - listTempMatchedBrace[i].dFrontDist) <= Constants.nStandardNearDist)
                                    || (nCntPass >= 3 && (int)dFrontDist <= 600 && listTempMatchedBrace[i].eBraceType == e_BRACE_TYPE.HorizontalBrace && (int)listTempMatchedBrace[i].dFrontDist > 1800)
                                    || (nCntPass >= 3 && (int)dFrontDist <= 600 && listTempMatchedBrace[i].eBraceType == e_BRACE_TYPE.FourWayBrace && (int)listTempMatchedBrace[i].dFrontDist > Constants.nStandardNearDist)))
                                    )
                                {
                                    // Reached when the previous run already ends a span, or when
                                    // the previous brace is four-way with that distance within
                                    // 600. In the second case the current brace must also pass one
                                    // of four tests. It lies within 1800 of its start. Or it is
                                    // four-way within Constants.nStandardNearDist of its run end.
                                    // Or, with three or more counted runs, it is horizontal beyond
                                    // 1800. Or it is four-way beyond nStandardNearDist. The anchor
                                    // then moves one run forward for this iteration only.
                                    nLastLineIdx++;
                                    stPrevLine = listLineInfo[nLastLineIdx];
                                }

                                // Tries every run after the anchor, up to and including the
                                // current one, as the far end of a span.
                                for (int k = nLastLineIdx + 1; k <= nLineIdx; k++)
                                {
                                    // Marks this brace as the run's last so far; repeating it on
                                    // every pass gives the same value.
                                    stLine.nBraceEndIdx = i;
                                    double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nLastLineIdx].nUnitLineEndIdx].line.Angle;
                                    double dLineFirstUnitAngle = listUnitLine[listLineInfo[k].nUnitLineFirstIdx].line.Angle;
                                    int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);
                                    if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                    {
                                        double dAccumLength = 0;
                                        //마지막 옵셋 라인이 e_Line과 일치할 경우 마지막 옵셋라인부터 앞의 옵셋라인 정보까지 변경
                                        for (int l = nLastLineIdx + 1; l < k; l++)
                                        {
                                            // Inner length for this candidate. For the run right
                                            // after the anchor the sum is 0.
                                            dAccumLength += listLineInfo[l].dLength;
                                        }

                                        // The gap is short enough: the runs between anchor and
                                        // candidate become an offset, and the candidate ends the
                                        // span.
                                        if ((int)dAccumLength <= Constants.nOffsetLength)
                                        {
                                            //처음과 마지막 라인 사이 라인 정보 변경
                                            for (int m = nLastLineIdx + 1; m < k; m++)
                                            {
                                                // Inner runs are cleared of brace data and linked to
                                                // both ends, the same as in the chain-break case.
                                                st_LINE_INFO offsetLine = listLineInfo[m];
                                                offsetLine.bOffset = true;
                                                offsetLine.bOffsetNextLine = false;
                                                offsetLine.nOffsetPrevLineIdx = nLastLineIdx;
                                                offsetLine.nOffsetNextLineIdx = k;
                                                offsetLine.nBraceStartIdx = 0;
                                                offsetLine.nBraceEndIdx = 0;
                                                offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                                offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                                listLineInfo[m] = offsetLine;
                                            }
                                            //마지막 옵셋라인은 끝라인에 브레이스 정보를 넣어줘야됨 이전 브레이스의 정보 포함
                                            st_LINE_INFO lastOffsetLine = listLineInfo[k];

                                            // When the candidate is the current run, the working
                                            // copy is taken so the brace range started at this
                                            // brace is not lost.
                                            if (nLineIdx == k)
                                            {
                                                lastOffsetLine = stLine;
                                            }

                                            lastOffsetLine.bOffsetNextLine = true;
                                            lastOffsetLine.nOffsetPrevLineIdx = nLastLineIdx;
                                            // Span length is anchor plus inner runs plus
                                            // candidate; for example, 1500 + 250 + 4000 = 5750.
                                            lastOffsetLine.dOffsetTotLength = stPrevLine.dLength + dAccumLength + lastOffsetLine.dLength;
                                            if (stPrevLine.nRealBraceCnt > 0)
                                            {
                                                lastOffsetLine.nBraceStartIdx = stPrevLine.nBraceStartIdx;
                                                // For the current run, the end index already points
                                                // at this brace and is kept. For an earlier
                                                // candidate, it takes the anchor's end index.
                                                if (nLineIdx != k)
                                                {
                                                    lastOffsetLine.nBraceEndIdx = stPrevLine.nBraceEndIdx;
                                                }
                                                lastOffsetLine.nBraceCnt += stPrevLine.nBraceCnt;
                                                lastOffsetLine.nRealBraceCnt += stPrevLine.nRealBraceCnt;
                                            }
                                            // Stored even for the current run. The working copy is
                                            // set to the same value just after, so the copy's
                                            // final store does not undo it.
                                            listLineInfo[k] = lastOffsetLine;
                                            //연결부분 옵셋 마지막라인에 가상 라인 정보 추가
                                            stPrevLine.bOffsetPrevLine = true;
                                            // The anchor records the span length and its far end
                                            // so later passes can find the span from either side.
                                            stPrevLine.dOffsetTotLength = lastOffsetLine.dOffsetTotLength;
                                            stPrevLine.nOffsetNextLineIdx = k;
                                            listLineInfo[nLastLineIdx] = stPrevLine;
                                            //마지막 옵셋라인이 e_Line과 일치할 경우와 아닐경우 처리 예외처리
                                            if (nLineIdx == k)
                                            {
                                                stLine = lastOffsetLine;
                                                // Shifts this brace and the later braces on the same
                                                // run by the inner length plus the anchor length,
                                                // since their positions are now measured from the
                                                // span start.
                                                stBraceInfo.dFrontDist += dAccumLength + stPrevLine.dLength;
                                                for (int a = i + 1; a < listTempMatchedBrace.Count; a++)
                                                {
                                                    if (listTempMatchedBrace[a].nLineIdx != nLineIdx)
                                                    {
                                                        break;
                                                    }
                                                    st_BRACE_SET_INFO stBraceInfo2 = listTempMatchedBrace[a];
                                                    stBraceInfo2.dFrontDist += dAccumLength + stPrevLine.dLength;
                                                    //옵셋이 발생하면 기존 선에 내려했던 치수점의 정보도 추가해줘야함
                                                    listTempMatchedBrace[a] = stBraceInfo2;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The span up to the current run is too long. If the
                                            // run after the anchor was already marked as an
                                            // offset, the code decides whether to drop that offset
                                            // and rebuild from the next run.
                                            if (nLineIdx == k)
                                            {
                                                st_LINE_INFO checkOffsetLine = listLineInfo[nLastLineIdx + 1];
                                                if (checkOffsetLine.bOffset)
                                                {
                                                    // With lengths of 1000 and 700 and a remaining
                                                    // distance of 200, the total is 1900, which is over
                                                    // 1800. The old offset is then dropped and the run
                                                    // after the anchor becomes the new anchor.
                                                    if (checkOffsetLine.dLength + listLineInfo[nLastLineIdx + 2].dLength + dFrontDist > 1800)
                                                    {
                                                        // The old link is undone on all three runs: the
                                                        // offset run itself, the anchor, and the run after
                                                        // it.
                                                        checkOffsetLine.bOffset = false;
                                                        checkOffsetLine.dOffsetTotLength = 0;
                                                        checkOffsetLine.nOffsetPrevLineIdx = 0;
                                                        checkOffsetLine.nOffsetNextLineIdx = 0;
                                                        listLineInfo[nLastLineIdx + 1] = checkOffsetLine;

                                                        st_LINE_INFO prevOffsetLine = listLineInfo[nLastLineIdx];
                                                        prevOffsetLine.bOffsetPrevLine = false;
                                                        prevOffsetLine.dOffsetTotLength = 0;
                                                        prevOffsetLine.nOffsetNextLineIdx = 0;
                                                        listLineInfo[nLastLineIdx] = prevOffsetLine;

                                                        st_LINE_INFO nextOffsetLine = listLineInfo[nLastLineIdx + 2];
                                                        nextOffsetLine.bOffsetNextLine = false;
                                                        nextOffsetLine.dOffsetTotLength = 0;
                                                        nextOffsetLine.nOffsetPrevLineIdx = 0;
                                                        listLineInfo[nLastLineIdx + 2] = nextOffsetLine;

                                                        // Retries with the run after the old anchor as the
                                                        // new anchor. The summed range and the inner marks
                                                        // use the current run's index as their bound, while
                                                        // a is the candidate linked.
                                                        for (int a = nLastLineIdx + 2; a <= nLineIdx; a++)
                                                        {
                                                            dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nLastLineIdx + 1].nUnitLineEndIdx].line.Angle;
                                                            dLineFirstUnitAngle = listUnitLine[listLineInfo[a].nUnitLineFirstIdx].line.Angle;
                                                            nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);

                                                            if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                                            {
                                                                dAccumLength = 0;
                                                                for (int l = nLastLineIdx + 2; l < k; l++)
                                                                {
                                                                    dAccumLength += listLineInfo[l].dLength;
                                                                }

                                                                if ((int)dAccumLength <= Constants.nOffsetLength)
                                                                {
                                                                    //처음과 마지막 라인 사이 라인 정보 변경
                                                                    for (int m = nLastLineIdx + 2; m < k; m++)
                                                                    {
                                                                        // Inner runs of the rebuilt span point back to the
                                                                        // new anchor.
                                                                        st_LINE_INFO offsetLine = listLineInfo[m];
                                                                        offsetLine.bOffset = true;
                                                                        offsetLine.bOffsetNextLine = false;
                                                                        offsetLine.nOffsetPrevLineIdx = nLastLineIdx + 1;
                                                                        offsetLine.nOffsetNextLineIdx = a;
                                                                        offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                                                        offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                                                        listLineInfo[m] = offsetLine;
                                                                    }
                                                                    //마지막 선 >> 옵셋 처리 / 옵셋 정보
                                                                    st_LINE_INFO lastOffsetLine = listLineInfo[a];

                                                                    if (nLineIdx == a)
                                                                    {
                                                                        lastOffsetLine = stLine;
                                                                    }

                                                                    // The rebuilt span's length starts from the new
                                                                    // anchor's length; its brace data is not carried.
                                                                    lastOffsetLine.bOffsetNextLine = true;
                                                                    lastOffsetLine.nOffsetPrevLineIdx = nLastLineIdx + 1;
                                                                    lastOffsetLine.dOffsetTotLength = checkOffsetLine.dLength + dAccumLength + lastOffsetLine.dLength;
                                                                    listLineInfo[a] = lastOffsetLine;

                                                                    st_LINE_INFO offsetSavedLine = listLineInfo[nLastLineIdx + 1];
                                                                    offsetSavedLine.bOffsetPrevLine = true;
                                                                    offsetSavedLine.dOffsetTotLength = lastOffsetLine.dOffsetTotLength;
                                                                    offsetSavedLine.nOffsetNextLineIdx = a;
                                                                    listLineInfo[nLastLineIdx + 1] = offsetSavedLine;
                                                                }
                                                                else
                                                                {
                                                                    // Still too long: an offset run directly after the
                                                                    // new anchor is excluded.
                                                                    if (nLineIdx == k)
                                                                    {
                                                                        st_LINE_INFO onlyOffsetLine = listLineInfo[nLastLineIdx + 2];
                                                                        if (onlyOffsetLine.bOffset)
                                                                        {
                                                                            onlyOffsetLine.bExceptBrace = true;
                                                                            listLineInfo[nLastLineIdx + 2] = onlyOffsetLine;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The old offset stays, and the run after the anchor
                                                        // is excluded from brace checks.
                                                        checkOffsetLine.bExceptBrace = true;
                                                        listLineInfo[nLastLineIdx + 1] = checkOffsetLine;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (nCntPass == 1)
                            {
                                // One counted run: the run right after the previous braced run is
                                // excluded from brace checks.
                                stTempPrevLine = listLineInfo[nLastLineIdx + 1];
                                stTempPrevLine.bExceptBrace = true;
                                listLineInfo[nLastLineIdx + 1] = stTempPrevLine;
                            }
                        }
                    }
                    else
                    {
                        // This is the first braced run overall. The anchor is the start of its
                        // chain: the run after the last chain end before it, or run 0 if there is
                        // none.
                        nLastLineIdx = 0;
                        int nFirstLineIdx = nLastLineIdx;
                        for (int k = nLastLineIdx; k < nLineIdx; k++)
                        {
                            if (listLineInfo[k].bEnd)
                            {
                                nFirstLineIdx = k + 1;
                                break;
                            }
                        }
                        // At least one run must lie between the chain start and the current run. A
                        // chain start at 2 and a current run at 4 give 2, which passes; adjacent
                        // runs do not.
                        if (nLineIdx - nFirstLineIdx > 1)
                        {
                            nLastLineIdx = nFirstLineIdx;
                            st_LINE_INFO stFirstLine = listLineInfo[nLastLineIdx];
                            // Only the chain start is tried as the anchor, against the current
                            // run. Unlike the other branches, no other candidates are searched
                            // here.
                            double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nLastLineIdx].nUnitLineEndIdx].line.Angle;
                            double dLineFirstUnitAngle = listUnitLine[listLineInfo[nLineIdx].nUnitLineFirstIdx].line.Angle;
                            int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);
                            if (nAngleToDegree == 0 || nAngleToDegree == 180)
                            {
                                double dAccumLength = 0;
                                for (int l = nLastLineIdx + 1; l < nLineIdx; l++)
                                {
                                    dAccumLength += listLineInfo[l].dLength;
                                }
                                if ((int)dAccumLength <= Constants.nOffsetLength)
                                {
                                    // Inner runs lose brace data and distance types and point to
                                    // the chain start and the current run.
                                    for (int n = nLastLineIdx + 1; n < nLineIdx; n++)
                                    {
                                        st_LINE_INFO offsetLine = listLineInfo[n];
                                        offsetLine.bOffset = true;
                                        offsetLine.bOffsetNextLine = false;
                                        offsetLine.nOffsetPrevLineIdx = nLastLineIdx;
                                        offsetLine.nOffsetNextLineIdx = nLineIdx;
                                        offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                        offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                        offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                        offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                        listLineInfo[n] = offsetLine;
                                    }
                                    stLine.bOffsetNextLine = true;
                                    stLine.nOffsetPrevLineIdx = nLastLineIdx;
                                    // The span length is chain start plus inner runs plus current
                                    // run, and the chain start's braces are carried into the
                                    // current run.
                                    stLine.dOffsetTotLength = stFirstLine.dLength + dAccumLength + stLine.dLength;
                                    if (stFirstLine.nRealBraceCnt > 0)
                                    {
                                        stLine.nBraceStartIdx = stFirstLine.nBraceStartIdx;
                                        stLine.nBraceCnt += stFirstLine.nBraceCnt;
                                        stLine.nRealBraceCnt += stFirstLine.nRealBraceCnt;
                                    }
                                    listLineInfo[nLineIdx] = stLine;

                                    stFirstLine.bOffsetPrevLine = true;
                                    stFirstLine.dOffsetTotLength = stLine.dOffsetTotLength;
                                    listLineInfo[nLastLineIdx] = stFirstLine;

                                    // Front distances of this brace and of the later braces on the
                                    // current run are shifted by the inner length plus the chain
                                    // start's length.
                                    stBraceInfo.dFrontDist += dAccumLength + stFirstLine.dLength;
                                    for (int a = i + 1; a < listTempMatchedBrace.Count; a++)
                                    {
                                        if (listTempMatchedBrace[a].nLineIdx != nLineIdx)
                                        {
                                            break;
                                        }
                                        st_BRACE_SET_INFO stBraceInfo2 = listTempMatchedBrace[a];
                                        stBraceInfo2.dFrontDist += dAccumLength + stFirstLine.dLength;
                                        listTempMatchedBrace[a] = stBraceInfo2;
                                    }
                                }
                            }
                        }
                    }

                    //마지막 브레이스인 경우 다음 파이프가 짤려 예외처리 
                    if (i == listTempMatchedBrace.Count - 1)
                    {
                        // Runs after the last braced run are also given offset treatment. When at
                        // least three runs follow, the first of them is the anchor.
                        int nNextContinueLineIdx = nLineIdx + 1;
                        int nB = listLineInfo.Count - 1;
                        // Nothing is done when the current run is the last run.
                        if (nNextContinueLineIdx < listLineInfo.Count && nB > -1)
                        {
                            st_LINE_INFO nextLineInfo = listLineInfo[nNextContinueLineIdx];
                            // At least two runs follow the anchor, so an inner run can lie between
                            // the anchor and a candidate.
                            if (nB - nNextContinueLineIdx >= 2)
                            {
                                bool bCalculated = false;
                                // Candidates run up to the last run. Unlike the other trailing
                                // cases, this scan does not stop at a chain start.
                                for (int n = nNextContinueLineIdx + 1; n <= nB; n++)
                                {
                                    double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nNextContinueLineIdx].nUnitLineEndIdx].line.Angle;
                                    double dLineFirstUnitAngle = listUnitLine[listLineInfo[n].nUnitLineFirstIdx].line.Angle;
                                    int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);

                                    if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                    {
                                        double dAccumLength = 0;
                                        for (int l = nNextContinueLineIdx + 1; l < n; l++)
                                        {
                                            dAccumLength += listLineInfo[l].dLength;
                                        }

                                        if ((int)dAccumLength <= Constants.nOffsetLength)
                                        {
                                            bCalculated = true;
                                            //처음과 마지막 라인 사이 라인 정보 변경
                                            for (int m = nNextContinueLineIdx + 1; m < n; m++)
                                            {
                                                st_LINE_INFO offsetLine = listLineInfo[m];
                                                offsetLine.bOffset = true;
                                                offsetLine.bOffsetNextLine = false;
                                                offsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                                offsetLine.nOffsetNextLineIdx = n;
                                                offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                                offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                                listLineInfo[m] = offsetLine;
                                            }
                                            //마지막 선 >> 옵셋 처리 / 옵셋 정보 :: 브레이스 정보
                                            st_LINE_INFO lastOffsetLine = listLineInfo[n];

                                            // The span length uses the anchor copy taken before
                                            // the scan. A link set on the anchor by an earlier
                                            // candidate is not seen in it.
                                            lastOffsetLine.bOffsetNextLine = true;
                                            lastOffsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                            lastOffsetLine.dOffsetTotLength = nextLineInfo.dLength + dAccumLength + lastOffsetLine.dLength;
                                            if (nextLineInfo.nRealBraceCnt > 0)
                                            {
                                                lastOffsetLine.nBraceStartIdx = nextLineInfo.nBraceStartIdx;
                                                lastOffsetLine.nBraceEndIdx = nextLineInfo.nBraceEndIdx;
                                                lastOffsetLine.nBraceCnt += nextLineInfo.nBraceCnt;
                                                lastOffsetLine.nRealBraceCnt += nextLineInfo.nRealBraceCnt;
                                            }
                                            listLineInfo[n] = lastOffsetLine;

                                            st_LINE_INFO offsetSavedLine = listLineInfo[nNextContinueLineIdx];
                                            offsetSavedLine.bOffsetPrevLine = true;
                                            offsetSavedLine.dOffsetTotLength = lastOffsetLine.dOffsetTotLength;
                                            offsetSavedLine.nOffsetNextLineIdx = n;
                                            listLineInfo[nNextContinueLineIdx] = offsetSavedLine;
                                        }
                                        else
                                        {
                                            // Too long with nothing merged: everything from the
                                            // anchor's successor through the candidate is
                                            // excluded.
                                            if (!bCalculated)
                                            {
                                                for (int m = nNextContinueLineIdx + 1; m <= n; m++)
                                                {
                                                    st_LINE_INFO offsetLine = listLineInfo[m];
                                                    offsetLine.bExceptBrace = true;
                                                    listLineInfo[m] = offsetLine;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // After a merge, a final run that is not parallel is
                                        // excluded.
                                        if (bCalculated && n == nB)
                                        {
                                            st_LINE_INFO offsetLine = listLineInfo[nB];
                                            offsetLine.bExceptBrace = true;
                                            listLineInfo[nB] = offsetLine;
                                        }
                                    }
                                }
                            }
                            else if (nB - nNextContinueLineIdx == 1)
                            {
                                // Exactly two runs follow the current one. The current run becomes
                                // the anchor, and its working copy supplies its data.
                                nNextContinueLineIdx = nLineIdx;
                                nextLineInfo = stLine;
                                bool bCalculated = false;
                                for (int m = nNextContinueLineIdx + 1; m <= nB; m++)
                                {
                                    // A run that starts a new chain ends the search.
                                    if (listLineInfo[m].bStart)
                                    {
                                        break;
                                    }
                                    double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nNextContinueLineIdx].nUnitLineEndIdx].line.Angle;
                                    double dLineFirstUnitAngle = listUnitLine[listLineInfo[m].nUnitLineFirstIdx].line.Angle;
                                    int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);

                                    if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                    {
                                        double dAccumLength = 0;
                                        for (int l = nNextContinueLineIdx + 1; l < m; l++)
                                        {
                                            dAccumLength += listLineInfo[l].dLength;
                                        }

                                        if ((int)dAccumLength <= Constants.nOffsetLength)
                                        {
                                            bCalculated = true;
                                            //처음과 마지막 라인 사이 라인 정보 변경
                                            for (int k = nNextContinueLineIdx + 1; k < m; k++)
                                            {
                                                st_LINE_INFO offsetLine = listLineInfo[k];
                                                offsetLine.bOffset = true;
                                                offsetLine.bOffsetNextLine = false;
                                                offsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                                offsetLine.nOffsetNextLineIdx = m;
                                                offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                                offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                                listLineInfo[k] = offsetLine;
                                            }
                                            //마지막 선 >> 옵셋 처리 / 옵셋 정보 :: 브레이스 정보
                                            st_LINE_INFO lastOffsetLine = listLineInfo[m];

                                            lastOffsetLine.bOffsetNextLine = true;
                                            lastOffsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                            lastOffsetLine.dOffsetTotLength = nextLineInfo.dLength + dAccumLength + lastOffsetLine.dLength;
                                            if (nextLineInfo.nRealBraceCnt > 0)
                                            {
                                                lastOffsetLine.nBraceStartIdx = nextLineInfo.nBraceStartIdx;
                                                lastOffsetLine.nBraceEndIdx = nextLineInfo.nBraceEndIdx;
                                                lastOffsetLine.nBraceCnt += nextLineInfo.nBraceCnt;
                                                lastOffsetLine.nRealBraceCnt += nextLineInfo.nRealBraceCnt;
                                            }
                                            // A candidate that holds no brace, even after carrying
                                            // the anchor's braces, is excluded from brace checks.
                                            if (lastOffsetLine.nRealBraceCnt == 0)
                                            {
                                                lastOffsetLine.bExceptBrace = true;
                                            }
                                            listLineInfo[m] = lastOffsetLine;

                                            nextLineInfo.bOffsetPrevLine = true;
                                            nextLineInfo.dOffsetTotLength = lastOffsetLine.dOffsetTotLength;
                                            nextLineInfo.nOffsetNextLineIdx = m;
                                            listLineInfo[nNextContinueLineIdx] = nextLineInfo;

                                            //끝라인까지 옵셋처리되는 일은 없겠지만 발생한다면 마지막 라인에 절단을 위해 옵셋처리 해주어야함.
                                            if (stLine.nLineIdx == nextLineInfo.nLineIdx)
                                            {
                                                // The anchor here is the current run, so the working
                                                // copy takes the offset link. Otherwise the copy's
                                                // final store would erase it.
                                                stLine = nextLineInfo;
                                            }
                                        }
                                        else
                                        {
                                            if (!bCalculated)
                                            {
                                                // Excluded runs also get both distance types set to
                                                // dt0 and both distances cleared.
                                                for (int k = nNextContinueLineIdx + 1; k <= m; k++)
                                                {
                                                    st_LINE_INFO offsetLine = listLineInfo[k];
                                                    offsetLine.bExceptBrace = true;
                                                    offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                                    offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                                    offsetLine.dStartDist = 0;
                                                    offsetLine.dEndDist = 0;
                                                    listLineInfo[k] = offsetLine;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (bCalculated && m == nB)
                                        {
                                            st_LINE_INFO offsetLine = listLineInfo[nB];
                                            offsetLine.bExceptBrace = true;
                                            offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                            offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                            offsetLine.dStartDist = 0;
                                            offsetLine.dEndDist = 0;
                                            listLineInfo[nB] = offsetLine;
                                        }
                                    }
                                }
                                // Nothing merged: every trailing run is excluded and its distance
                                // data cleared.
                                if (!bCalculated)
                                {
                                    for (int m = nNextContinueLineIdx + 1; m <= nB; m++)
                                    {
                                        st_LINE_INFO offsetLine = listLineInfo[m];
                                        offsetLine.bExceptBrace = true;
                                        offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                        offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                        offsetLine.dStartDist = 0;
                                        offsetLine.dEndDist = 0;
                                        listLineInfo[m] = offsetLine;
                                    }
                                }
                            }
                            else
                            {
                                // Exactly one run follows the current run; it is excluded and its
                                // distance data cleared.
                                nextLineInfo = listLineInfo[nNextContinueLineIdx];
                                nextLineInfo.bExceptBrace = true;
                                nextLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                nextLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                nextLineInfo.dStartDist = 0;
                                nextLineInfo.dEndDist = 0;
                                listLineInfo[nNextContinueLineIdx] = nextLineInfo;
                            }
                        }
                    }
                }
                else
                {
                    // Another brace on the same run, so the run's brace range grows to include it.
                    stLine.nBraceEndIdx = i;
                    listLineInfo[nLineIdx] = stLine;

                    // This is the last brace overall, on a run that already holds braces. The
                    // trailing runs are handled with the current run as the anchor.
                    if (i == listTempMatchedBrace.Count - 1)
                    {
                        int nNextContinueLineIdx = nLineIdx;
                        int nB = listLineInfo.Count - 1;
                        st_LINE_INFO nextLineInfo = stLine;
                        
                        // Two or more runs follow. Candidates are searched up to the last run,
                        // stopping at a chain start.
                        if (nB - nNextContinueLineIdx >= 2)
                        {
                            bool bCalculated = false;
                            for (int n = nNextContinueLineIdx + 1; n <= nB; n++)
                            {
                                //브레이스가 안들어간 라인 찾기
                                if (listLineInfo[n].bStart)
                                {
                                    break;
                                }
                                double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nNextContinueLineIdx].nUnitLineEndIdx].line.Angle;
                                double dLineFirstUnitAngle = listUnitLine[listLineInfo[n].nUnitLineFirstIdx].line.Angle;
                                int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);
                                if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                {
                                    double dAccumLength = 0;
                                    for (int l = nNextContinueLineIdx + 1; l < n; l++)
                                    {
                                        dAccumLength += listLineInfo[l].dLength;
                                    }

                                    if ((int)dAccumLength <= Constants.nOffsetLength)
                                    {
                                        bCalculated = true;
                                        //처음과 마지막 라인 사이 라인 정보 변경
                                        for (int m = nNextContinueLineIdx + 1; m < n; m++)
                                        {
                                            st_LINE_INFO offsetLine = listLineInfo[m];
                                            offsetLine.bOffset = true;
                                            offsetLine.bOffsetNextLine = false;
                                            offsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                            offsetLine.nOffsetNextLineIdx = n;
                                            offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                            offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                            listLineInfo[m] = offsetLine;
                                        }
                                        //마지막 선 >> 옵셋 처리 / 옵셋 정보 :: 브레이스 정보
                                        st_LINE_INFO lastOffsetLine = listLineInfo[n];

                                        lastOffsetLine.bOffsetNextLine = true;
                                        lastOffsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                        lastOffsetLine.dOffsetTotLength = nextLineInfo.dLength + dAccumLength + lastOffsetLine.dLength;
                                        if (nextLineInfo.nRealBraceCnt > 0)
                                        {
                                            lastOffsetLine.nBraceStartIdx = nextLineInfo.nBraceStartIdx;
                                            lastOffsetLine.nBraceEndIdx = nextLineInfo.nBraceEndIdx;
                                            lastOffsetLine.nBraceCnt += nextLineInfo.nBraceCnt;
                                            lastOffsetLine.nRealBraceCnt += nextLineInfo.nRealBraceCnt;
                                        }
                                        // A candidate still without braces after the carry-over is
                                        // excluded from brace checks.
                                        if (lastOffsetLine.nRealBraceCnt == 0)
                                        {
                                            lastOffsetLine.bExceptBrace = true;
                                        }
                                        listLineInfo[n] = lastOffsetLine;

                                        nextLineInfo.bOffsetPrevLine = true;
                                        nextLineInfo.dOffsetTotLength = lastOffsetLine.dOffsetTotLength;
                                        nextLineInfo.nOffsetNextLineIdx = n;
                                        listLineInfo[nNextContinueLineIdx] = nextLineInfo;

                                        //끝라인까지 옵셋처리되는 일은 없겠지만 발생한다면 마지막 라인에 절단을 위해 옵셋처리 해주어야함.
                                        if (stLine.nLineIdx == nextLineInfo.nLineIdx)
                                        {
                                            // The working copy takes the anchor's new link so the
                                            // final store keeps it.
                                            stLine = nextLineInfo;
                                        }
                                    }
                                    else
                                    {
                                        if (!bCalculated)
                                        {
                                            for (int m = nNextContinueLineIdx + 1; m <= n; m++)
                                            {
                                                st_LINE_INFO offsetLine = listLineInfo[m];
                                                offsetLine.bExceptBrace = true;
                                                listLineInfo[m] = offsetLine;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (bCalculated && n == nB)
                                    {
                                        st_LINE_INFO offsetLine = listLineInfo[nB];
                                        offsetLine.bExceptBrace = true;
                                        listLineInfo[nB] = offsetLine;
                                    }
                                }
                            }
                        }
                        else if (nB - nNextContinueLineIdx == 1)
                        {
                            // Exactly one run follows. This is the same search, but excluded runs
                            // also lose their distance data.
                            nNextContinueLineIdx = nLineIdx;
                            nextLineInfo = stLine;
                            bool bCalculated = false;
                            for (int n = nNextContinueLineIdx + 1; n <= nB; n++)
                            {
                                double dPrevLineLastUnitAngle = listUnitLine[listLineInfo[nNextContinueLineIdx].nUnitLineEndIdx].line.Angle;
                                double dLineFirstUnitAngle = listUnitLine[listLineInfo[n].nUnitLineFirstIdx].line.Angle;
                                int nAngleToDegree = RadianToDegreeInt(dPrevLineLastUnitAngle - dLineFirstUnitAngle);
                                if (nAngleToDegree == 0 || nAngleToDegree == 180)
                                {
                                    double dAccumLength = 0;
                                    for (int l = nNextContinueLineIdx + 1; l < n; l++)
                                    {
                                        dAccumLength += listLineInfo[l].dLength;
                                    }

                                    if ((int)dAccumLength <= Constants.nOffsetLength)
                                    {
                                        bCalculated = true;
                                        //처음과 마지막 라인 사이 라인 정보 변경
                                        for (int m = nNextContinueLineIdx + 1; m < n; m++)
                                        {
                                            st_LINE_INFO offsetLine = listLineInfo[m];
                                            offsetLine.bOffset = true;
                                            offsetLine.bOffsetNextLine = false;
                                            offsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                            offsetLine.nOffsetNextLineIdx = n;
                                            offsetLine.nBraceCnt = offsetLine.nRealBraceCnt = 0;
                                            offsetLine.nBraceStartIdx = offsetLine.nBraceEndIdx = 0;
                                            listLineInfo[m] = offsetLine;
                                        }
                                        //마지막 선 >> 옵셋 처리 / 옵셋 정보 :: 브레이스 정보
                                        st_LINE_INFO lastOffsetLine = listLineInfo[n];

                                        lastOffsetLine.bOffsetNextLine = true;
                                        lastOffsetLine.nOffsetPrevLineIdx = nNextContinueLineIdx;
                                        lastOffsetLine.dOffsetTotLength = nextLineInfo.dLength + dAccumLength + lastOffsetLine.dLength;
                                        if (nextLineInfo.nRealBraceCnt > 0)
                                        {
                                            lastOffsetLine.nBraceStartIdx = nextLineInfo.nBraceStartIdx;
                                            lastOffsetLine.nBraceEndIdx = nextLineInfo.nBraceEndIdx;
                                            lastOffsetLine.nBraceCnt += nextLineInfo.nBraceCnt;
                                            lastOffsetLine.nRealBraceCnt += nextLineInfo.nRealBraceCnt;
                                        }
                                        listLineInfo[n] = lastOffsetLine;

                                        nextLineInfo.bOffsetPrevLine = true;
                                        nextLineInfo.dOffsetTotLength = lastOffsetLine.dOffsetTotLength;
                                        nextLineInfo.nOffsetNextLineIdx = n;
                                        listLineInfo[nNextContinueLineIdx] = nextLineInfo;

                                        //끝라인까지 옵셋처리되는 일은 없겠지만 발생한다면 마지막 라인에 절단을 위해 옵셋처리 해주어야함.
                                        if (stLine.nLineIdx == nextLineInfo.nLineIdx)
                                        {
                                            stLine = nextLineInfo;
                                        }
                                    }
                                    else
                                    {
                                        if (!bCalculated)
                                        {
                                            for (int m = nNextContinueLineIdx + 1; m <= n; m++)
                                            {
                                                st_LINE_INFO offsetLine = listLineInfo[m];
                                                offsetLine.bExceptBrace = true;
                                                offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                                offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                                offsetLine.dStartDist = 0;
                                                offsetLine.dEndDist = 0;
                                                listLineInfo[m] = offsetLine;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (bCalculated && n == nB)
                                    {
                                        st_LINE_INFO offsetLine = listLineInfo[nB];
                                        offsetLine.bExceptBrace = true;
                                        offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                        offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                        offsetLine.dStartDist = 0;
                                        offsetLine.dEndDist = 0;
                                        listLineInfo[nB] = offsetLine;
                                    }
                                }
                            }
                            // No merge: the trailing run is excluded and its distance data
                            // cleared.
                            if (!bCalculated)
                            {
                                for (int m = nNextContinueLineIdx + 1; m <= nB; m++)
                                {
                                    st_LINE_INFO offsetLine = listLineInfo[m];
                                    offsetLine.bExceptBrace = true;
                                    offsetLine.eStartDistType = e_DIST_TYPE.dt0;
                                    offsetLine.eEndDistType = e_DIST_TYPE.dt0;
                                    offsetLine.dStartDist = 0;
                                    offsetLine.dEndDist = 0;
                                    listLineInfo[m] = offsetLine;
                                }
                            }
                        }
                        else
                        {
                            // Reached only when the current run is the last run, since nB cannot
                            // be below the current index.
                            nextLineInfo = listLineInfo[nNextContinueLineIdx];
                            nextLineInfo.bExceptBrace = true;
                            nextLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                            nextLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                            nextLineInfo.dStartDist = 0;
                            nextLineInfo.dEndDist = 0;
                            listLineInfo[nNextContinueLineIdx] = nextLineInfo;
                        }
                    }
                }
                // The run's working copy is stored, then the previous-run index moves to this run.
                listLineInfo[nLineIdx] = stLine;
                nLastLineIdx = nLineIdx;
                // The brace copy is stored back with its position, type numbers and any shifted
                // dFrontDist.
                listTempMatchedBrace[i] = stBraceInfo;
            }

            // Second pass over the runs. It sets start and end distance types and gap distances on
            // braces and runs, using the offset spans built above.
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                st_LINE_INFO stLineInfo = listLineInfo[i];
                // A run with no brace that belongs to no span is excluded. The local copy keeps
                // the flag, so the block below is skipped for it.
                if (stLineInfo.nRealBraceCnt == 0 && !stLineInfo.bOffsetPrevLine && !stLineInfo.bOffset && !stLineInfo.bOffsetNextLine)
                {
                    stLineInfo.bExceptBrace = true;
                    listLineInfo[i] = stLineInfo;
                }
                if (!stLineInfo.bExceptBrace)
                {
                    // Only stand-alone runs and the far run of a span are processed. Inner offset
                    // runs and span anchors are covered through the span's far run.
                    if (!stLineInfo.bOffset && !stLineInfo.bOffsetPrevLine)
                    {
                        double dLineLength = stLineInfo.dLength;
                        // Index of the previous run. For a span this becomes the run before the
                        // anchor.
                        var lastLineIdx = stLineInfo.nLineIdx - 1;
                        int nNextLineIdx = stLineInfo.nLineIdx + 1;
                        bool bLineStart = stLineInfo.bStart;
                        bool bLineValveStart = stLineInfo.bValveStart;
                        bool bLineValveEnd = stLineInfo.bValveEnd;
                        bool bLineNearStart = stLineInfo.bNearStart;
                        bool bLineNearEnd = stLineInfo.bNearEnd;
                        // For a span, the length is the whole span length and the start-side flags
                        // come from the anchor. The end-side flags stay those of this run.
                        if (stLineInfo.bOffsetNextLine)
                        {
                            lastLineIdx = listLineInfo[stLineInfo.nOffsetPrevLineIdx].nLineIdx - 1;
                            dLineLength = stLineInfo.dOffsetTotLength;
                            bLineStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].bStart;
                            bLineValveStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].bValveStart;
                            bLineNearStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].bNearStart;
                        }
                        int nBraceStartIdx = stLineInfo.nBraceStartIdx;
                        int nBraceEndIdx = stLineInfo.nBraceEndIdx;
                        // This is end minus start, one less than the number of braces in range:
                        // braces 4, 5 and 6 give 2. Above zero means at least two braces, while
                        // the stored nRealBraceCnt is the count itself.
                        int nRealBraceCnt = nBraceEndIdx - nBraceStartIdx;
                        if (nRealBraceCnt > 0)
                        {
                            bool bVerBraceExist = false;
                            bool bVerticalBraceExist = false;
                            // Braces are visited from the far end back. A brace's back distance
                            // can read the front of a later brace, which has already been turned
                            // into a gap. Front gaps subtract the still-absolute position of an
                            // earlier brace.
                            for (int k = nBraceEndIdx; k >= nBraceStartIdx; k--)
                            {
                                st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[k];
                                if (k == nBraceEndIdx)
                                {
                                    // The back distance is rounded down after adding 0.1: 5000 -
                                    // 3999.6 + 0.1 = 1000.5, which gives 1000.
                                    stBraceInfo.dBackDist = ((int)(dLineLength - stBraceInfo.dFrontDist + 0.1));
                                    if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                    {
                                        stBraceInfo.bLineLastBrace = true;
                                        // More than 1800 remains after the last brace. nBraceCnt
                                        // rises by one, and the end type becomes dtNormal.
                                        if (stBraceInfo.dBackDist > 1800)
                                        {
                                            stLineInfo.nBraceCnt++;
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            if (stLineInfo.bEnd)
                                            {
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                                // At a chain end, a run or span shorter than 6000
                                                // gets dt0 on both the brace and the run instead.
                                                if ((int)dLineLength < 6000)
                                                {
                                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                }
                                            }
                                            else
                                            {
                                                // Not a chain end, and the next run holds braces.
                                                // The run's end type becomes dt0. The brace's end
                                                // type also becomes dt0 unless the next run has a
                                                // non-horizontal brace within
                                                // Constants.nStandardNearDist of its start.
                                                if (listLineInfo[nNextLineIdx].nRealBraceCnt > 0)
                                                {
                                                    bool bPreBraceNearExist = false;
                                                    for (int nBrace = listLineInfo[nNextLineIdx].nBraceStartIdx; nBrace <= listLineInfo[nNextLineIdx].nBraceEndIdx; nBrace++)
                                                    {
                                                        st_BRACE_SET_INFO tempBraceInfo = listTempMatchedBrace[nBrace];
                                                        if (tempBraceInfo.eBraceType != e_BRACE_TYPE.HorizontalBrace)
                                                        {
                                                            if ((int)tempBraceInfo.dFrontDist <= Constants.nStandardNearDist)
                                                            {
                                                                bPreBraceNearExist = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    if (!bPreBraceNearExist)
                                                    {
                                                        stBraceInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                    }
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Within 600, both get dt600 and the back distance is
                                            // kept on the run. At a chain end without a valve or
                                            // near point this becomes dt1800. With such a point
                                            // the brace is flagged instead, and a valve point
                                            // takes precedence over a near point.
                                            if (stBraceInfo.dBackDist <= 600)
                                            {
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                                if (stLineInfo.bEnd)
                                                {
                                                    if ((bLineValveEnd | bLineNearEnd) == false)
                                                    {
                                                        stBraceInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                                    }
                                                    else
                                                    {
                                                        if (bLineValveEnd)
                                                        {
                                                            stBraceInfo.bValveBrace = true;
                                                        }
                                                        else if (bLineNearEnd)
                                                        {
                                                            stBraceInfo.bNearBrace = true;
                                                        }

                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Between 600 and 1800, both the brace and the run
                                                // get dt1800.
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                                stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A vertical last brace gets only dtNormal (above 600) or
                                        // dt600 (within 600). The run's end type is not set here.
                                        stBraceInfo.bLineLastBrace = true;
                                        stBraceInfo.bVerticalEnd = true;
                                        //세로형 끝이고 마지막 브레이스일 경우
                                        if (stBraceInfo.dBackDist > 600)
                                        {
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                        }
                                        else
                                        {
                                            if (bLineValveEnd)
                                            {
                                                stBraceInfo.bValveBrace = true;
                                            }
                                            else if (bLineNearEnd)
                                            {
                                                stBraceInfo.bNearBrace = true;
                                            }
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                    }
                                    listLineInfo[i] = stLineInfo;
                                }
                                else
                                {
                                    // Braces other than the last take the raw distance to the run
                                    // end, without rounding. It is replaced just below in most
                                    // cases.
                                    stBraceInfo.dBackDist = dLineLength - stBraceInfo.dFrontDist;
                                    if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                    {
                                        //치수선과 연결되는 브레이스가 600보다 클경우 브레이스 위치
                                        if ((int)stBraceInfo.dBackDist > 600)
                                        {
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            // Above 600 the type is dtNormal, or dt0 when the
                                            // whole run or span is shorter than 6000.
                                            if ((int)dLineLength < 6000)
                                            {
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt0;
                                            }
                                        }
                                        else
                                        {
                                            if (bLineValveEnd)
                                            {
                                                stBraceInfo.bValveBrace = true;
                                            }
                                            else if (bLineNearEnd)
                                            {
                                                stBraceInfo.bNearBrace = true;
                                            }
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }

                                        //Vertical이 뒤쪽이고 Horizontal이 여러개 연결될경우 우선순위
                                        double dNearestHorDist = 0;
                                        // For a vertical brace the back distance becomes the
                                        // distance to the next non-horizontal brace. For a
                                        // vertical one this is its already computed front gap; for
                                        // a four-way one it is measured along the pipe. If none is
                                        // found or the result is 0, the distance to the run end
                                        // stays.
                                        for (int j = k + 1; j <= nBraceEndIdx; j++)
                                        {
                                            if (listTempMatchedBrace[j].eBraceType != e_BRACE_TYPE.HorizontalBrace)
                                            {
                                                if (listTempMatchedBrace[j].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                                {
                                                    dNearestHorDist = listTempMatchedBrace[j].dFrontDist;
                                                    break;
                                                }
                                                // Same segment: the straight distance between the
                                                // two brace points.
                                                if (stBraceInfo.nUnitLineIdx == listTempMatchedBrace[j].nUnitLineIdx)
                                                {
                                                    dNearestHorDist = GetLength(stBraceInfo.pt3dBrace, listTempMatchedBrace[j].pt3dBrace);
                                                    break;
                                                }
                                                else
                                                {
                                                    // Different segments: the distance from this brace
                                                    // to its segment end, plus the whole segments
                                                    // between, plus the distance from the other
                                                    // segment's start to the other brace. For example,
                                                    // 300 + 1200 + 450 = 1950.
                                                    for (int l = stBraceInfo.nUnitLineIdx; l <= listTempMatchedBrace[j].nUnitLineIdx; l++)
                                                    {
                                                        if (l == stBraceInfo.nUnitLineIdx)
                                                        {
                                                            dNearestHorDist = GetLength(stBraceInfo.pt3dBrace, listUnitLine[l].line.EndPoint);
                                                        }
                                                        else if (l == listTempMatchedBrace[j].nUnitLineIdx)
                                                        {
                                                            dNearestHorDist += GetLength(listUnitLine[l].line.StartPoint, listTempMatchedBrace[j].pt3dBrace);
                                                        }
                                                        else
                                                        {
                                                            dNearestHorDist += GetLength(listUnitLine[l].line.StartPoint, listUnitLine[l].line.EndPoint);
                                                        }

                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        if (dNearestHorDist > 0)
                                        {
                                            stBraceInfo.dBackDist = dNearestHorDist;
                                        }
                                    }
                                    else
                                    {
                                        // Thresholds for horizontal and four-way braces: above
                                        // 1800 gives dtNormal, within 600 gives dt600 with a valve
                                        // or near flag, and otherwise dt1800.
                                        if ((int)stBraceInfo.dBackDist > 1800)
                                        {
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                        }
                                        else if ((int)stBraceInfo.dBackDist <= 600)
                                        {
                                            if (bLineValveEnd)
                                            {
                                                stBraceInfo.bValveBrace = true;
                                            }
                                            else if (bLineNearEnd)
                                            {
                                                stBraceInfo.bNearBrace = true;
                                            }
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }

                                        // The back distance becomes the next non-vertical brace's
                                        // front, which is already its gap to this brace. With
                                        // braces at 1000 and 2500, the later one's front is 1500,
                                        // so this brace's back is 1500.
                                        for (int j = k + 1; j <= nBraceEndIdx; j++)
                                        {
                                            if (listTempMatchedBrace[j].eBraceType != e_BRACE_TYPE.VerticalBrace)
                                            {
                                                stBraceInfo.dBackDist = listTempMatchedBrace[j].dFrontDist;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The first brace sets the start type. sz is the entry of the run
                                // the brace lies on, which for a span can be the anchor rather
                                // than this run.
                                if (k == nBraceStartIdx)
                                {
                                    st_LINE_INFO sz = stLineInfo;
                                    if (stLineInfo.nLineIdx != stBraceInfo.nLineIdx)
                                    {
                                        sz = listLineInfo[stBraceInfo.nLineIdx];
                                    }
                                    // The front is rounded down after adding 0.1, like the back
                                    // distance: 599.95 becomes 600 and still counts as within 600.
                                    stBraceInfo.dFrontDist = (int)(stBraceInfo.dFrontDist + 0.1);
                                    // Above 1800, one more brace is counted and the type is
                                    // dtNormal, or dt0 on a run under 6000. The brace's run gets
                                    // start type dt0 with no start distance.
                                    if (stBraceInfo.dFrontDist > 1800)
                                    {
                                        stLineInfo.nBraceCnt++;
                                        stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                        if ((int)dLineLength < 6000)
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt0;
                                        }
                                        sz.eStartDistType = e_DIST_TYPE.dt0;
                                        sz.dStartDist = 0;
                                    }
                                    else
                                    {
                                        if (stBraceInfo.dFrontDist <= 600)
                                        {
                                            if (bLineValveStart | bLineNearStart)
                                            {
                                                if (bLineValveStart)
                                                {
                                                    stBraceInfo.bValveBrace = true;
                                                }
                                                else if (bLineNearStart)
                                                {
                                                    stBraceInfo.bNearBrace = true;
                                                }
                                            }
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            // When any later horizontal or four-way brace exists
                                            // on the run, this first brace's end type is set to
                                            // dtNormal.
                                            bool bPosBraceHor1800Exist = false;
                                            for (int l = k + 1; l <= nBraceEndIdx; l++)
                                            {
                                                if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.HorizontalBrace || listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.FourWayBrace)
                                                {
                                                    bPosBraceHor1800Exist = true;
                                                    break;
                                                }
                                            }
                                            if (bPosBraceHor1800Exist)
                                            {
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            }

                                            sz.eStartDistType = e_DIST_TYPE.dt600;
                                            //시작선에만 브레이스가 하나 붙을 경우 치수선과 연결되어 1800이 된다
                                            if (sz.bStart && !sz.bValveStart && !sz.bNearStart)
                                            {
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                sz.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                            // The rounded front is kept on the brace's run as its
                                            // start distance.
                                            sz.dStartDist = stBraceInfo.dFrontDist;
                                        }
                                        else
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                            sz.eStartDistType = e_DIST_TYPE.dt1800;
                                            sz.dStartDist = stBraceInfo.dFrontDist;
                                        }
                                    }
                                    // When the brace lies on another run (a span anchor), that
                                    // run's entry is written directly. Otherwise the edited copy
                                    // becomes this run's copy.
                                    if (stLineInfo.nLineIdx != stBraceInfo.nLineIdx)
                                    {
                                        listLineInfo[stBraceInfo.nLineIdx] = sz;
                                    }
                                    else
                                    {
                                        stLineInfo = sz;
                                    }
                                    listLineInfo[i] = stLineInfo;
                                }
                                else
                                {
                                    // A later vertical brace takes its start type from its
                                    // absolute front: dtNormal (or dt0) above 600, or dt600 within
                                    // it. Its front then becomes the gap to the nearest earlier
                                    // non-horizontal brace.
                                    if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                    {
                                        if ((int)stBraceInfo.dFrontDist > 600)
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                            if ((int)dLineLength < 6000)
                                            {
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            }
                                        }
                                        else
                                        {
                                            if (bLineValveStart | bLineNearStart)
                                            {
                                                if (bLineValveStart)
                                                {
                                                    stBraceInfo.bValveBrace = true;
                                                }
                                                else if (bLineNearStart)
                                                {
                                                    stBraceInfo.bNearBrace = true;
                                                }
                                            }
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                        }

                                        bool bFirstVer = false;
                                        for (int l = k - 1; l >= nBraceStartIdx; l--)
                                        {
                                            if (listTempMatchedBrace[l].eBraceType != e_BRACE_TYPE.HorizontalBrace)
                                            {
                                                bFirstVer = true;
                                                stBraceInfo.dFrontDist = stBraceInfo.dFrontDist - listTempMatchedBrace[l].dFrontDist;
                                                break;
                                            }
                                        }
                                        // No earlier vertical or four-way brace exists, so this is
                                        // the first vertical-type brace on the run and is marked
                                        // as such.
                                        if (!bFirstVer)
                                        {
                                            stBraceInfo.bVerticalStart = true;
                                        }
                                    }
                                    else
                                    {
                                        // For a later horizontal or four-way brace, the thresholds
                                        // use the absolute front. If an earlier non-vertical brace
                                        // exists, the front becomes the gap to it and the type is
                                        // reset to dtNormal; braces at 1000 and 2500 give 1500.
                                        if ((int)stBraceInfo.dFrontDist > 1800)
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                            if ((int)dLineLength < 6000)
                                            {
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            }
                                        }
                                        else if ((int)stBraceInfo.dFrontDist <= 600)
                                        {
                                            if (bLineValveStart | bLineNearStart)
                                            {
                                                if (bLineValveStart)
                                                {
                                                    stBraceInfo.bValveBrace = true;
                                                }
                                                else if (bLineNearStart)
                                                {
                                                    stBraceInfo.bNearBrace = true;
                                                }
                                            }
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                        }

                                        for (int l = k - 1; l >= nBraceStartIdx; l--)
                                        {
                                            if (listTempMatchedBrace[l].eBraceType != e_BRACE_TYPE.VerticalBrace)
                                            {
                                                stBraceInfo.dFrontDist = stBraceInfo.dFrontDist - listTempMatchedBrace[l].dFrontDist;
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                                break;
                                            }
                                        }
                                    }
                                }

                                listTempMatchedBrace[k] = stBraceInfo;
                            }
                            // The counts are running counts, so at each brace they cover only the
                            // braces up to and including it.
                            int nHorBraceExistCnt = 0;
                            int nVerBraceExistCnt = 0;
                            int nFourBraceExistCnt = 0;
                            for (int k = nBraceStartIdx; k <= nBraceEndIdx; k++)
                            {
                                st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[k];
                                if (stBraceInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    nHorBraceExistCnt++;
                                }
                                else if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    nVerBraceExistCnt++;
                                }
                                else
                                {
                                    nFourBraceExistCnt++;
                                }
                                if (stBraceInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                {
                                    if (stBraceInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        // A horizontal first brace gets start type dt0 when all of
                                        // these hold: end type dt1800, at most one horizontal and
                                        // one four-way so far, a front under 6000, and no valve or
                                        // near flag.
                                        if (nHorBraceExistCnt <= 1 && nFourBraceExistCnt <= 1 && k == nBraceStartIdx && (int)stBraceInfo.dFrontDist < 6000)
                                        {
                                            if (stBraceInfo.bValveBrace == false && stBraceInfo.bNearBrace == false)
                                            {
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            }
                                        }
                                    }
                                    else if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                    {
                                        // A vertical brace gets start type dt0 when all of these
                                        // hold: end type dt1800, it is the first vertical, at most
                                        // one four-way so far, a front within 12000, and no valve
                                        // or near flag.
                                        if (nVerBraceExistCnt <= 1 && nFourBraceExistCnt <= 1 && (int)stBraceInfo.dFrontDist <= 12000)
                                        {
                                            if (stBraceInfo.bValveBrace == false && stBraceInfo.bNearBrace == false)
                                            {
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            }
                                        }
                                    }
                                    listTempMatchedBrace[k] = stBraceInfo;
                                }
                            }
                            stLineInfo.nVerBraceCnt = nVerBraceExistCnt;
                            // For a span whose anchor holds braces, the anchor's start type stands
                            // for the run's start in the vertical-start test below.
                            e_DIST_TYPE eStartDistType = stLineInfo.eStartDistType;
                            if (stLineInfo.bOffsetNextLine && listLineInfo[stLineInfo.nOffsetPrevLineIdx].nRealBraceCnt > 0)
                            {
                                eStartDistType = listLineInfo[stLineInfo.nOffsetPrevLineIdx].eStartDistType;
                            }
  
                            // The last brace is vertical and the one before it is horizontal. That
                            // horizontal brace's back distance is still its distance to the run
                            // end, because no non-vertical brace follows it, and its end type is
                            // recomputed from that distance.
                            if (listTempMatchedBrace[nBraceEndIdx].eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                st_BRACE_SET_INFO stBracePrevInfo = listTempMatchedBrace[nBraceEndIdx - 1];
                                if (stBracePrevInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    if ((int)stBracePrevInfo.dBackDist > 1800)
                                    {
                                        // Above 1800: on a run under 6000 with exactly two braces,
                                        // the brace becomes the run's last brace with dt1800.
                                        // Otherwise it gets dtNormal and the run's end type
                                        // becomes dt0.
                                        if ((int)dLineLength < 6000 && stLineInfo.nRealBraceCnt == 2)
                                        {
                                            stBracePrevInfo.bLineLastBrace = true;
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }
                                        else
                                        {
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                        }
                                    }
                                    else
                                    {
                                        if ((int)stBracePrevInfo.dBackDist <= 600)
                                        {
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }
                                    }
                                    listTempMatchedBrace[nBraceEndIdx - 1] = stBracePrevInfo;
                                    // The run's end distance is taken from this horizontal brace.
                                    stLineInfo.dEndDist = stBracePrevInfo.dBackDist;
                                }
                                listLineInfo[i] = stLineInfo;
                            }
                            else if (listTempMatchedBrace[nBraceEndIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // The mirror case: the last brace is horizontal and the one before
                                // is vertical, so the last brace's own back distance decides.
                                st_BRACE_SET_INFO stBracePrevInfo = listTempMatchedBrace[nBraceEndIdx];
                                if (listTempMatchedBrace[nBraceEndIdx - 1].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    if ((int)stBracePrevInfo.dBackDist > 1800)
                                    {
                                        if ((int)dLineLength < 6000 && stLineInfo.nRealBraceCnt == 2)
                                        {
                                            stBracePrevInfo.bLineLastBrace = true;
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }
                                        else
                                        {
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                        }
                                    }
                                    else
                                    {
                                        if ((int)stBracePrevInfo.dBackDist <= 600)
                                        {
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stBracePrevInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }
                                    }
                                    listTempMatchedBrace[nBraceEndIdx] = stBracePrevInfo;
                                    stLineInfo.dEndDist = stBracePrevInfo.dBackDist;
                                }
                                listLineInfo[i] = stLineInfo;
                            }

                            // A final reverse pass sets bVerticalEnd and bVerticalStart on the
                            // vertical-type braces that bound the run's vertical pattern.
                            double dWholeLength = 0;
                            int nFourRichLength = 0;
                            for (int k = nBraceEndIdx; k >= nBraceStartIdx; k--)
                            {
                                st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[k];
                                if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                {
                                    dWholeLength += stBraceInfo.dBackDist;
                                }
                                else if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    nFourRichLength++;
                                }
                                // This runs until a vertical end is found and while fewer than two
                                // vertical braces have been passed. A vertical or four-way brace
                                // before a horizontal last brace can then be the vertical end; a
                                // vertical one qualifies only if its back distance is within
                                // Global.dHorMaxLength.
                                if (!bVerticalBraceExist && nFourRichLength < 2)
                                {
                                    if (stBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                    {
                                        //세로 중간 브레이스일 경우
                                        if (k < nBraceEndIdx && listTempMatchedBrace[nBraceEndIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if ((int)stBraceInfo.dBackDist <= Global.dHorMaxLength)
                                                {
                                                    bVerticalBraceExist = true;
                                                    stBraceInfo.bVerticalEnd = true;
                                                }
                                            }
                                            else
                                            {
                                                bVerticalBraceExist = true;
                                                stBraceInfo.bVerticalEnd = true;
                                            }
                                        }
                                    }
                                }
                                // A vertical last brace within Global.dHorMaxLength of its run end
                                // is also a vertical end.
                                if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace && k == nBraceEndIdx && (int)stBraceInfo.dBackDist <= Global.dHorMaxLength)
                                {
                                    bVerticalBraceExist = true;
                                    stBraceInfo.bVerticalEnd = true;
                                }

                                // A vertical or four-way brace after a horizontal first brace can
                                // be the vertical start. All braces before it must be horizontal
                                // and the effective start type must not be dt0. A vertical brace
                                // also needs the run length minus its back distance to be within
                                // Global.dHorMaxLength.
                                if (!bVerBraceExist && stBraceInfo.eBraceType != e_BRACE_TYPE.HorizontalBrace
                                    && k > nBraceStartIdx && listTempMatchedBrace[nBraceStartIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    bool bVerBraceNotEndExist = false;
                                    double dSumTotLength = stBraceInfo.dFrontDist;
                                    for (int l = k - 1; l >= nBraceStartIdx; l--)
                                    {
                                        if (listTempMatchedBrace[l].eBraceType != e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            bVerBraceNotEndExist = true;
                                            break;
                                        }
                                        else
                                        {
                                            dSumTotLength += listTempMatchedBrace[l].dFrontDist;
                                        }
                                    }
                                    
                                    if (!bVerBraceNotEndExist)
                                    {
                                        if (eStartDistType != e_DIST_TYPE.dt0)
                                        {
                                            if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if ((int)(dLineLength - stBraceInfo.dBackDist) <= Global.dHorMaxLength)
                                                {
                                                    bVerBraceExist = true;
                                                    stBraceInfo.bVerticalStart = true;
                                                }
                                            }
                                            else
                                            {
                                                bVerBraceExist = true;
                                                stBraceInfo.bVerticalStart = true;
                                            }
                                        }
                                    }
                                }
                                else if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace && k == nBraceStartIdx && (int)stBraceInfo.dFrontDist <= Global.dHorMaxLength)
                                {
                                    // A vertical first brace within Global.dHorMaxLength of the
                                    // start is a vertical start.
                                    bVerBraceExist = true;
                                    stBraceInfo.bVerticalStart = true;
                                }
                                listTempMatchedBrace[k] = stBraceInfo;
                            }                           
                        }
                        else if (stLineInfo.nRealBraceCnt > 0)
                        {
                            // The run or span holds exactly one brace, which serves as both its
                            // first and last brace.
                            st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[nBraceStartIdx];
                            stLineInfo.nVerBraceCnt = stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace ? 1 : 0;
                            stBraceInfo.bLineLastBrace = true;
                            stBraceInfo.dBackDist = dLineLength - stBraceInfo.dFrontDist;
                            // A single brace on a run under 6000 gets dtCenter, unless one of its
                            // ends qualifies for dt600.
                            if ((int)dLineLength < 6000)
                            {
                                if ((int)stBraceInfo.dFrontDist <= 600)
                                {
                                    // This is the centered case: a four-way brace alone on a whole
                                    // chain, with equal truncated front and back and no valve or
                                    // near point. An example is a run of 1000 with the brace at
                                    // 500.
                                    if (bLineStart && stLineInfo.bEnd && stBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace && (int)(stBraceInfo.dFrontDist + 0.01) == (int)(stBraceInfo.dBackDist + 0.01) 
                                        && !bLineValveStart && !bLineValveEnd && !bLineNearStart && !bLineNearEnd) 
                                    {
                                        stBraceInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stBraceInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                        stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                    }
                                    else
                                    {
                                        // Not a chain start. If the start caliber is at least the
                                        // previous run's end caliber, the brace start becomes
                                        // dt600 and its end dt0. A non-vertical brace also sets
                                        // the start on the run, or on the span anchor.
                                        if (!bLineStart)
                                        {
                                            if (stLineInfo.nStartCaliber >= listLineInfo[stLineInfo.nLineIdx - 1].nEndCaliber)
                                            {
                                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                                {
                                                    if (stLineInfo.bOffsetNextLine)
                                                    {
                                                        st_LINE_INFO stTempLineInfo = listLineInfo[stLineInfo.nOffsetPrevLineIdx];
                                                        stTempLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                        stTempLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                                        listLineInfo[stLineInfo.nOffsetPrevLineIdx] = stTempLineInfo;
                                                    }
                                                    else
                                                    {
                                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                        stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                                    }

                                                }
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                                {
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                    stLineInfo.dEndDist = 0;
                                                }
                                            }
                                        }
                                        // Back within 600: the end becomes dt600 when the next run
                                        // in the chain is not larger in caliber, or when the end
                                        // has a valve or near point.
                                        if ((int)(stBraceInfo.dBackDist + 0.01) <= 600)
                                        {
                                            //Larger end caliber dt600
                                            if ((!stLineInfo.bEnd && nNextLineIdx < listLineInfo.Count && (stLineInfo.nEndCaliber >= listLineInfo[nNextLineIdx].nStartCaliber)) || bLineValveEnd || bLineNearEnd)
                                            {
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                                {
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                    stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                                }
                                            }
                                        }
                                        // If neither side became dt600, the brace and the run are
                                        // centered, and the run keeps both distances.
                                        if (!(stBraceInfo.eStartDistType == e_DIST_TYPE.dt600 || stBraceInfo.eEndDistType == e_DIST_TYPE.dt600))
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                            stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                        }
                                    }
                                }
                                else
                                {
                                    // The front is above 600 on a short run. The back side decides
                                    // between dt600 at the end and centering.
                                    if ((int)stBraceInfo.dBackDist <= 600)
                                    {
                                        if ((!stLineInfo.bEnd && nNextLineIdx < listLineInfo.Count && (stLineInfo.nEndCaliber >= listLineInfo[nNextLineIdx].nStartCaliber)) || bLineValveEnd || bLineNearEnd)
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                            {
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                stLineInfo.dStartDist = 0;
                                                stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                            }
                                        }
                                        else
                                        {
                                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                            stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                        }
                                    }
                                    else
                                    {
                                        stBraceInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stBraceInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                        if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                        {
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                            stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                        }
                                    }
                                }

                                // A valve point takes precedence over a near point. A single brace
                                // is both the vertical start and the vertical end.
                                if (bLineValveStart | bLineValveEnd)
                                {
                                    stBraceInfo.bValveBrace = true;
                                }
                                else if (bLineNearStart | bLineNearEnd)
                                {
                                    stBraceInfo.bNearBrace = true;
                                }
                                stBraceInfo.bVerticalStart = true;
                                stBraceInfo.bVerticalEnd = true;
                            }
                            else
                            {
                                // On a run or span of 6000 or more, one more brace is counted. The
                                // first side found within 600, then within 1800, gets that type.
                                // With both sides above 1800, a second extra brace is counted and
                                // both sides are dtNormal.
                                stLineInfo.nBraceCnt++;
                                if ((int)stBraceInfo.dFrontDist <= 600)
                                {
                                    stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                    if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                    {
                                        stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                        // A chain end lying 6000 or more beyond the brace gets end
                                        // type dtNormal.
                                        if (stLineInfo.bEnd && (int)(dLineLength - stBraceInfo.dFrontDist) >= 6000)
                                        {
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                        }
                                    }
                                }
                                else if ((int)stBraceInfo.dBackDist <= 600)
                                {
                                    stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                    {
                                        stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                }
                                else if ((int)stBraceInfo.dFrontDist <= 1800)
                                {
                                    stBraceInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                    if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                    {
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                        stLineInfo.dStartDist = stBraceInfo.dFrontDist;
                                        if (stLineInfo.bEnd && (int)(dLineLength - stBraceInfo.dFrontDist) >= 6000)
                                        {
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                        }
                                    }
                                }
                                else if ((int)stBraceInfo.dBackDist <= 1800)
                                {
                                    stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                    if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                                    {
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        stLineInfo.dEndDist = stBraceInfo.dBackDist;
                                    }
                                }
                                else
                                {
                                    stLineInfo.nBraceCnt++;
                                    stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                    if (stLineInfo.bEnd)
                                    {
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                    }
                                }

                                if (bLineValveStart | bLineValveEnd)
                                {
                                    stBraceInfo.bValveBrace = true;
                                }
                                else if (bLineNearStart | bLineNearEnd)
                                {
                                    stBraceInfo.bNearBrace = true;
                                }
                            }
                            listTempMatchedBrace[nBraceStartIdx] = stBraceInfo;
                        }
                        else
                        {
                            // A span end with no brace at all is excluded.
                            stLineInfo.bExceptBrace = true;
                        }

                        //치수선 뒤 브레이스가 있고 Four일 경우 앞쪽 치수선의 뒤쪽 브레이스 길이 FOUR시작점이 600이면 치수선 정보는 Module로 변경해준다.
                        if (lastLineIdx > -1 && listTempMatchedBrace[nBraceStartIdx].eBraceType == e_BRACE_TYPE.FourWayBrace
                            && listTempMatchedBrace[nBraceStartIdx].eStartDistType == e_DIST_TYPE.dt600 && !bLineStart
                            && listLineInfo[lastLineIdx].nRealBraceCnt > 0)
                        {
                            // Only the previous run's last brace is changed: a horizontal one
                            // whose end type is not dt600 becomes dtNormal.
                            for (int k = listLineInfo[lastLineIdx].nBraceEndIdx; k >= listLineInfo[lastLineIdx].nBraceStartIdx; k--)
                            {
                                if (k == listLineInfo[lastLineIdx].nBraceEndIdx)
                                {
                                    st_BRACE_SET_INFO stTempBraceInfo = listTempMatchedBrace[k];
                                    if (stTempBraceInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stTempBraceInfo.eEndDistType != e_DIST_TYPE.dt600)
                                    {
                                        stTempBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                        listTempMatchedBrace[k] = stTempBraceInfo;
                                    }
                                }
                            }
                        }
                        listLineInfo[i] = stLineInfo;
                    }                    
                }
            }
            
            // Third pass: records failures for stand-alone runs and span ends. After each record a
            // fresh st_REVERSE_FAILED_LINE_INFO is made, so flags do not carry into the next
            // record.
            listReverseFailedLine = new List<st_REVERSE_FAILED_LINE_INFO>();

            for (int i = 0; i < listLineInfo.Count; i++)
            {
                st_LINE_INFO stLineInfo = listLineInfo[i];
                if (!stLineInfo.bOffset && !stLineInfo.bOffsetPrevLine)
                {
                    Point3d ptFirstPos = stLineInfo.ptStart;
                    double dLineLength = stLineInfo.dLength;
                    var lastLineInfoIdx = stLineInfo.nLineIdx - 1;
                    int nNextLineInfoIdx = stLineInfo.nLineIdx + 1;
                    bool bLineStart = stLineInfo.bStart;
                    // For a span, the start point, length, start flag and previous-run index all
                    // come from the anchor.
                    if (stLineInfo.bOffsetNextLine)
                    {
                        lastLineInfoIdx = listLineInfo[stLineInfo.nOffsetPrevLineIdx].nLineIdx - 1;
                        ptFirstPos = listLineInfo[stLineInfo.nOffsetPrevLineIdx].ptStart;
                        dLineLength = stLineInfo.dOffsetTotLength;
                        bLineStart = listLineInfo[stLineInfo.nOffsetPrevLineIdx].bStart;
                    }
                    st_REVERSE_FAILED_LINE_INFO fail = new st_REVERSE_FAILED_LINE_INFO();

                    if (stLineInfo.nRealBraceCnt > 0)
                    {
                        // Start check: the first non-vertical brace decides. Vertical braces
                        // before it are skipped, and the loop ends at that brace whatever the
                        // outcome.
                        for (int k = stLineInfo.nBraceStartIdx; k <= stLineInfo.nBraceEndIdx; k++)
                        {
                            st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[k];
                            if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                            {
                                // && binds tighter than ||. A dtNormal start fails when the run
                                // starts a chain, or when a previous run exists whose end type is
                                // not dt600.
                                if (bLineStart && stBraceInfo.eStartDistType == e_DIST_TYPE.dtNormal
                                    || !bLineStart && stBraceInfo.eStartDistType == e_DIST_TYPE.dtNormal && lastLineInfoIdx > -1 && listLineInfo[lastLineInfoIdx].eEndDistType != e_DIST_TYPE.dt600
                                    )
                                {
                                    fail.bStart = true;
                                    fail.ptPosition = ptFirstPos;
                                    fail.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(fail);
                                    fail = new st_REVERSE_FAILED_LINE_INFO();
                                    break;
                                }
                                else if (!bLineStart
                                        && stBraceInfo.eStartDistType == e_DIST_TYPE.dtNormal
                                        && lastLineInfoIdx > -1 && listLineInfo[lastLineInfoIdx].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    // The previous run ends in dt600. The start fails only if none
                                    // of that run's braces is a four-way or vertical brace with
                                    // end type dt600.
                                    bool bDestLinePreNearExist = false;
                                    for (int m = listLineInfo[lastLineInfoIdx].nBraceEndIdx; m >= listLineInfo[lastLineInfoIdx].nBraceStartIdx; m--)
                                    {
                                        st_BRACE_SET_INFO tempBraceInfo = listTempMatchedBrace[m];
                                        if (tempBraceInfo.eEndDistType == e_DIST_TYPE.dt600)
                                        {
                                            if (tempBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || tempBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                bDestLinePreNearExist = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (bDestLinePreNearExist == false)
                                    {
                                        fail.bStart = true;
                                        fail.ptPosition = ptFirstPos;
                                        fail.nCaliber = stLineInfo.nStartCaliber;
                                        listReverseFailedLine.Add(fail);
                                        fail = new st_REVERSE_FAILED_LINE_INFO();
                                        break;
                                    }
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        // End check, the mirror of the start check, made from the far end against
                        // the next run's start type. The failure records the run end as its point
                        // and the start caliber.
                        for (int k = stLineInfo.nBraceEndIdx; k >= stLineInfo.nBraceStartIdx; k--)
                        {
                            st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[k];
                            if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                            {
                                if (stLineInfo.bEnd && stBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal 
                                    || !stLineInfo.bEnd && stBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal 
                                            && nNextLineInfoIdx > -1 && nNextLineInfoIdx < listLineInfo.Count && listLineInfo[nNextLineInfoIdx].eStartDistType != e_DIST_TYPE.dt600)
                                {
                                    fail.bEnd = true;
                                    fail.ptPosition = stLineInfo.ptEnd;
                                    fail.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(fail);
                                    fail = new st_REVERSE_FAILED_LINE_INFO();
                                    break;
                                }
                                else if (!stLineInfo.bEnd
                                    && stBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal
                                    && nNextLineInfoIdx > -1 && nNextLineInfoIdx < listLineInfo.Count && listLineInfo[nNextLineInfoIdx].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    bool bOppLinePreNearExist = false;
                                    for (int m = listLineInfo[nNextLineInfoIdx].nBraceStartIdx; m <= listLineInfo[nNextLineInfoIdx].nBraceEndIdx; m++)
                                    {
                                        st_BRACE_SET_INFO tempBraceInfo = listTempMatchedBrace[m];
                                        if (tempBraceInfo.eStartDistType == e_DIST_TYPE.dt600)
                                        {
                                            if (tempBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || tempBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                bOppLinePreNearExist = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (bOppLinePreNearExist == false)
                                    {
                                        fail.bEnd = true;
                                        fail.ptPosition = stLineInfo.ptEnd;
                                        fail.nCaliber = stLineInfo.nStartCaliber;
                                        listReverseFailedLine.Add(fail);
                                        fail = new st_REVERSE_FAILED_LINE_INFO();
                                        break;
                                    }
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }

                        //거리 확인
                        double dStandardHorDist = Global.dHorMaxLength;
                        // Gaps of horizontal and four-way braces are checked against
                        // Global.dHorMaxLength. Vertical reaches are checked against
                        // Global.dVerMaxLength or against half of it plus Constants.dMinMove.
                        double dStandardVerDist = Global.dVerMaxLength;
                        // Sum of the distances covered by braces. It is compared with the run
                        // length at the end to find uncovered length.
                        double dPreTotLength = 0;
                        bool bFourExist = false;
                        int nVerBraceCnt = 0;
                        for (int k = stLineInfo.nBraceStartIdx; k <= stLineInfo.nBraceEndIdx; k++)
                        {
                            st_BRACE_SET_INFO stBraceInfo = listTempMatchedBrace[k];
                            if (stBraceInfo.eBraceType != e_BRACE_TYPE.VerticalBrace)
                            {
                                // A dtNormal side of a horizontal or four-way brace may not exceed
                                // the horizontal limit. When both sides exceed it, the back
                                // distance is the one reported.
                                if (stBraceInfo.eStartDistType == e_DIST_TYPE.dtNormal && (int)stBraceInfo.dFrontDist > (int)dStandardHorDist)
                                {
                                    fail.bHorOverDist = true;
                                    fail.dStandardDist = dStandardHorDist;
                                    fail.dDestDist = stBraceInfo.dFrontDist;
                                }
                                if (stBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal && (int)stBraceInfo.dBackDist > (int)dStandardHorDist)
                                {
                                    fail.bHorOverDist = true;
                                    fail.dStandardDist = dStandardHorDist;
                                    fail.dDestDist = stBraceInfo.dBackDist;
                                }
                                // Recorded at the brace position right away, separately from any
                                // vertical failure of the same brace.
                                if (fail.bHorOverDist == true)
                                {
                                    fail.ptPosition = stBraceInfo.pt3dBrace;
                                    fail.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(fail);
                                    fail = new st_REVERSE_FAILED_LINE_INFO();
                                }
                            }
                            double dFrontDist = 0;
                            double dBackDist = 0;

                            if (stBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                bFourExist = true;
                                if (k == stLineInfo.nBraceStartIdx)
                                {
                                    dPreTotLength += stBraceInfo.dFrontDist;
                                    // Half limit example: with dVerMaxLength 4000 and dMinMove 50,
                                    // (int)(2000 + 50) = 2050. A first four-way brace farther than
                                    // that from the start fails.
                                    if ((int)(stBraceInfo.dFrontDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                    {
                                        fail.bVerOverDist = true;
                                        fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                        fail.dDestDist = stBraceInfo.dFrontDist;
                                    }
                                    if (stBraceInfo.bVerticalEnd)
                                    {
                                        dBackDist = 0;
                                        // As a vertical end, the brace's reach to the run end is
                                        // the sum of the back distances of this brace and all
                                        // later ones.
                                        for (int l = k; l <= stLineInfo.nBraceEndIdx; l++)
                                        {
                                            dBackDist += listTempMatchedBrace[l].dBackDist;
                                        }
                                        dPreTotLength += dBackDist;
                                        // The half limit applies when nothing continues on the far
                                        // side, that is at a chain end or when the next run's
                                        // start is not dt600. Otherwise the full limit applies.
                                        if (stLineInfo.bEnd || (!stLineInfo.bEnd && nNextLineInfoIdx < listLineInfo.Count && listLineInfo[nNextLineInfoIdx].eStartDistType != e_DIST_TYPE.dt600))
                                        {
                                            if ((int)(dBackDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                            {
                                                fail.bVerOverDist = true;
                                                fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                                fail.dDestDist = dBackDist;
                                            }
                                        }
                                        else
                                        {
                                            if ((int)(dBackDist) > (int)(dStandardVerDist))
                                            {
                                                fail.bVerOverDist = true;
                                                fail.dStandardDist = (int)(dStandardVerDist);
                                                fail.dDestDist = dBackDist;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The front reach of a later four-way brace is its own gap
                                    // plus the gaps of the horizontal braces before it, back to
                                    // the previous four-way. A preceding vertical brace replaces
                                    // the sum with that vertical's back distance.
                                    dFrontDist = stBraceInfo.dFrontDist;
                                    for (int l = k - 1; l >= stLineInfo.nBraceStartIdx; l--)
                                    {
                                        if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            dFrontDist += listTempMatchedBrace[l].dFrontDist;
                                        }
                                        else if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.FourWayBrace)
                                        {
                                            break;
                                        }
                                        else if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                        {
                                            dFrontDist = listTempMatchedBrace[l].dBackDist;
                                            break;
                                        }
                                    }
                                    dPreTotLength += dFrontDist;
                                    if (stBraceInfo.bVerticalStart)
                                    {
                                        // A vertical start uses the half limit when nothing
                                        // precedes it on the start side, and the full limit
                                        // otherwise.
                                        if (stLineInfo.bStart || (!stLineInfo.bStart && lastLineInfoIdx > -1 && listLineInfo[lastLineInfoIdx].eEndDistType != e_DIST_TYPE.dt600))
                                        {
                                            if ((int)(dFrontDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                            {
                                                fail.bVerOverDist = true;
                                                fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                                fail.dDestDist = dFrontDist;
                                            }
                                        }
                                        else
                                        {
                                            if ((int)(dFrontDist) > (int)(dStandardVerDist))
                                            {
                                                fail.bVerOverDist = true;
                                                fail.dStandardDist = (int)(dStandardVerDist);
                                                fail.dDestDist = dFrontDist;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if ((int)(dFrontDist) > (int)(dStandardVerDist))
                                        {
                                            fail.bVerOverDist = true;
                                            fail.dStandardDist = (int)(dStandardVerDist);
                                            fail.dDestDist = dFrontDist;
                                        }
                                    }
                                }

                                // The last brace's back distance is checked against the half
                                // limit.
                                if (k == stLineInfo.nBraceEndIdx)
                                {
                                    dPreTotLength += stBraceInfo.dBackDist;
                                    if ((int)(stBraceInfo.dBackDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                    {
                                        fail.bVerOverDist = true;
                                        fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                        fail.dDestDist = stBraceInfo.dBackDist;
                                    }
                                }
                                else
                                {
                                    // Otherwise the back reach adds the back gaps of horizontal
                                    // braces up to the next four-way, or takes the next vertical's
                                    // front gap.
                                    dBackDist = stBraceInfo.dBackDist;
                                    for (int l = k + 1; l <= stLineInfo.nBraceEndIdx; l++)
                                    {
                                        if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            dBackDist += listTempMatchedBrace[l].dBackDist;
                                        }
                                        else if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.FourWayBrace)
                                        {
                                            break;
                                        }
                                        else if (listTempMatchedBrace[l].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                        {
                                            dBackDist = listTempMatchedBrace[l].dFrontDist;
                                            break;
                                        }
                                    }
                                    dPreTotLength += dBackDist;
                                    if (stBraceInfo.bVerticalEnd)
                                    {
                                        if (stLineInfo.bEnd || (!stLineInfo.bEnd && nNextLineInfoIdx < listLineInfo.Count && listLineInfo[nNextLineInfoIdx].eStartDistType != e_DIST_TYPE.dt600))
                                        {
                                            if ((int)(dBackDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                            {
                                                fail.bVerOverDist = true;
                                                fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                                fail.dDestDist = dBackDist;
                                            }
                                        }
                                        else
                                        {
                                            if ((int)(dBackDist) > (int)dStandardVerDist)
                                            {
                                                fail.bVerOverDist = true;
                                                fail.dStandardDist = (int)(dStandardVerDist);
                                                fail.dDestDist = dBackDist;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if ((int)(dBackDist) > (int)dStandardVerDist)
                                        {
                                            fail.bVerOverDist = true;
                                            fail.dStandardDist = (int)(dStandardVerDist);
                                            fail.dDestDist = dBackDist;
                                        }
                                    }
                                }
                                // A vertical failure of a four-way brace is recorded here, so the
                                // shared check after the vertical branch finds a fresh record.
                                if (fail.bVerOverDist == true)
                                {
                                    fail.ptPosition = stBraceInfo.pt3dBrace;
                                    fail.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(fail);
                                    fail = new st_REVERSE_FAILED_LINE_INFO();
                                }
                            }

                            // Front and back of a vertical brace are checked like the reaches of a
                            // four-way brace. For a failing front that is not a vertical start,
                            // the reported distance is the running total rather than the gap.
                            if (stBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                            {
                                nVerBraceCnt++;
                                double dCurDist = stBraceInfo.dFrontDist;
                                dPreTotLength += dCurDist;
                                if (stBraceInfo.bVerticalStart)
                                {
                                    if ((stLineInfo.bStart || (!stLineInfo.bStart && lastLineInfoIdx > -1 && listLineInfo[lastLineInfoIdx].eEndDistType != e_DIST_TYPE.dt600)))
                                    {
                                        if ((int)(dCurDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                        {
                                            fail.bVerOverDist = true;
                                            fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                            fail.dDestDist = dCurDist;
                                        }
                                    }
                                    else
                                    {
                                        if ((int)(dCurDist) > (int)(dStandardVerDist))
                                        {
                                            fail.bVerOverDist = true;
                                            fail.dStandardDist = (int)(dStandardVerDist);
                                            fail.dDestDist = dCurDist;
                                        }
                                    }
                                }
                                else
                                {
                                    if ((int)(dCurDist) > (int)(dStandardVerDist))
                                    {
                                        fail.bVerOverDist = true;
                                        fail.dStandardDist = (int)(dStandardVerDist);
                                        fail.dDestDist = dPreTotLength;
                                    }
                                }

                                dCurDist = stBraceInfo.dBackDist;
                                // The last vertical brace before a next run that starts with dt600
                                // counts half its back distance plus Constants.dMinMove: a back of
                                // 1000 with a dMinMove of 50 counts as 550.
                                if ((nVerBraceCnt == stLineInfo.nVerBraceCnt) && (!stLineInfo.bEnd && nNextLineInfoIdx > -1 && nNextLineInfoIdx < listLineInfo.Count && listLineInfo[nNextLineInfoIdx].eStartDistType == e_DIST_TYPE.dt600))
                                {
                                    dCurDist = stBraceInfo.dBackDist / 2.0 + Constants.dMinMove;
                                }
                                dPreTotLength += dCurDist;

                                if (stBraceInfo.bVerticalEnd)
                                {
                                    if (stLineInfo.bEnd || (!stLineInfo.bEnd && nNextLineInfoIdx < listLineInfo.Count && listLineInfo[nNextLineInfoIdx].eStartDistType != e_DIST_TYPE.dt600))
                                    {
                                        if ((int)(dCurDist) > (int)(dStandardVerDist / 2.0 + Constants.dMinMove))
                                        {
                                            fail.bVerOverDist = true;
                                            fail.dStandardDist = (int)(dStandardVerDist / 2.0 + Constants.dMinMove);
                                            fail.dDestDist = dCurDist;
                                        }
                                    }
                                    else
                                    {
                                        if ((int)(dCurDist) > (int)dStandardVerDist)
                                        {
                                            fail.bVerOverDist = true;
                                            fail.dStandardDist = (int)(dStandardVerDist);
                                            fail.dDestDist = dCurDist;
                                        }
                                    }
                                }
                                else
                                {
                                    if ((int)(dCurDist) > (int)dStandardVerDist)
                                    {
                                        fail.bVerOverDist = true;
                                        fail.dStandardDist = (int)(dStandardVerDist);
                                        fail.dDestDist = dCurDist;
                                    }
                                }
                            }
                            if (fail.bVerOverDist == true)
                            {
                                fail.ptPosition = stBraceInfo.pt3dBrace;
                                fail.nCaliber = stLineInfo.nStartCaliber;
                                listReverseFailedLine.Add(fail);
                                fail = new st_REVERSE_FAILED_LINE_INFO();
                            }
                        }

                        // A previous run ending in dt600 adds half the vertical limit plus
                        // dMinMove. Otherwise, a run within Constants.nExceptLength whose first
                        // brace starts at dt600 adds its own length.
                        if (lastLineInfoIdx > -1 && !bLineStart)
                        {
                            if (listLineInfo[lastLineInfoIdx].eEndDistType == e_DIST_TYPE.dt600)
                            {
                                dPreTotLength += Global.dVerMaxLength / 2 + Constants.dMinMove;
                            }
                            else if (dLineLength <= Constants.nExceptLength && stLineInfo.nRealBraceCnt > 0 && listTempMatchedBrace[stLineInfo.nBraceStartIdx].eStartDistType == e_DIST_TYPE.dt600)
                            {
                                dPreTotLength += dLineLength;
                            }
                        }
                        // A next run starting with dt600 likewise adds half the vertical limit
                        // plus dMinMove.
                        if (nNextLineInfoIdx < listLineInfo.Count && !stLineInfo.bEnd && listLineInfo[nNextLineInfoIdx].eStartDistType == e_DIST_TYPE.dt600)
                        {
                            dPreTotLength += Global.dVerMaxLength / 2 + Constants.dMinMove;
                        }

                        // A 2.0 allowance applies. A total of 5997 on a length of 6000 gives
                        // (int)5999 < 6000 and fails, while 5998 passes.
                        if ((int)(dPreTotLength + 2.0) < (int)dLineLength)
                        {
                            fail.bVerDistLack = true;
                            fail.ptPosition = ptFirstPos;
                            fail.nCaliber = stLineInfo.nStartCaliber;
                            listReverseFailedLine.Add(fail);
                            fail = new st_REVERSE_FAILED_LINE_INFO();
                        }
                        // Without four-way braces, the vertical fronts and the last vertical's
                        // back are added onto the same total, which is then checked again.
                        if (!bFourExist)
                        {
                            double dLastDist = 0;
                            double dTotDist = dPreTotLength;
                            for (int k = stLineInfo.nBraceStartIdx; k <= stLineInfo.nBraceEndIdx; k++)
                            {
                                if (listTempMatchedBrace[k].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    dTotDist += listTempMatchedBrace[k].dFrontDist;
                                    dLastDist = listTempMatchedBrace[k].dBackDist;

                                }
                            }
                            dTotDist += dLastDist;
                            if ((int)(dTotDist + 2.0) < (int)dLineLength)
                            {
                                fail.bVerDistLack = true;
                                fail.ptPosition = ptFirstPos;
                                fail.nCaliber = stLineInfo.nStartCaliber;
                                listReverseFailedLine.Add(fail);
                                fail = new st_REVERSE_FAILED_LINE_INFO();
                            }
                        }
                    }
                    else
                    {
                        // No brace: a run that is both chain start and chain end and is longer
                        // than Constants.nExceptLength is reported.
                        if (dLineLength > Constants.nExceptLength && stLineInfo.bStart && stLineInfo.bEnd)
                        {
                            fail.bNoBrace = true;
                            fail.ptPosition = stLineInfo.ptStart;
                            fail.nCaliber = stLineInfo.nStartCaliber;
                            listReverseFailedLine.Add(fail);
                        }
                        else
                        {
                            // Shorter than 6000: reported unless the run is excluded from brace
                            // checks.
                            if (dLineLength < 6000)
                            {
                                if (stLineInfo.bExceptBrace == false)
                                {
                                    fail.bNoBrace = true;
                                    fail.ptPosition = stLineInfo.ptStart;
                                    fail.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(fail);
                                }
                            }
                            else if (dLineLength >= 6000 && dLineLength <= 12000 && lastLineInfoIdx > -1 && nNextLineInfoIdx < listLineInfo.Count)
                            {
                                // From 6000 to 12000 with runs on both sides: reported unless both
                                // neighbours meet it with dt600.
                                if (listLineInfo[lastLineInfoIdx].eEndDistType != e_DIST_TYPE.dt600 || listLineInfo[nNextLineInfoIdx].eStartDistType != e_DIST_TYPE.dt600)
                                {
                                    fail.bNoBrace = true;
                                    fail.ptPosition = stLineInfo.ptStart;
                                    fail.nCaliber = stLineInfo.nStartCaliber;
                                    listReverseFailedLine.Add(fail);
                                }
                            }
                            else
                            {
                                // Longer than 12000, or a neighbour index out of range: always
                                // reported.
                                fail.bNoBrace = true;
                                fail.ptPosition = stLineInfo.ptStart;
                                fail.nCaliber = stLineInfo.nStartCaliber;
                                listReverseFailedLine.Add(fail);
                            }
                        }
                    }
                }
            }
            // When no brace matched, the location's previous brace list, if any, stays in
            // _dicTotBrace.
            if (listTempMatchedBrace.Count > 0)
            {
                if (_dicTotBrace.ContainsKey(Global.strLocation))
                {
                    _dicTotBrace[Global.strLocation] = listTempMatchedBrace;
                }
                else
                {
                    _dicTotBrace.Add(Global.strLocation, listTempMatchedBrace);
                }
            }
        }
    }    
}
