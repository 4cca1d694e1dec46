/*
 * Lays out braces along one area's runs of connected Line segments and records where each brace
 * goes. The method works in three passes. First, each run is summarized as an st_LINE_INFO record
 * and its segments are flattened into st_UNIT_LINE records, while valve, near, except and connect
 * points are matched against run ends. Second, the records are walked again to settle start and
 * end clearances, skip flags and offset groups, and this often rewrites the next one or two
 * records before their own turn comes. Third, every record marked for calculation becomes one or
 * more st_BRACE_SET_INFO entries with positions, types and running type counters. All three result
 * lists are stored under Global.strLocation in _dicTotLineInfo, _dicTotUnitLine and _dicTotBrace.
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
        /// Each element of list is one run, read as an ordered collection of Line entities. Each
        /// run must hold at least one element, because the first and last elements are read without
        /// a count check. Valve and near points give dt600 clearances at matching run ends. An
        /// except point splits two touching runs into separate branches, and connect points get a
        /// connect symbol. Nothing is returned: callers read the results from the three area
        /// dictionaries, which hold the new lists afterwards.
        /// </summary>
        public void SetBracePositionHorFour(List<DBObjectCollection> list, List<Point3d> listValvePt, List<Point3d> listNearPt, List<Point3d> listExceptPt, List<Point3d> listConnectPt)
        {
            // Braces for every run of the area, in placement order. Each brace finds its neighbour
            // by index (nIdx - 1) and edits that entry in place, so entries are only appended or
            // rewritten and never removed or reordered.
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
            // One record per parsed run, addressed by the run's position. The second pass reads
            // listTotLineInfo[i - 1], [i + 1] and [i + 2] on the assumption that list index and
            // nLineIdx match.
            List<st_LINE_INFO> listTotLineInfo = new List<st_LINE_INFO>();
            // Every segment of every run in one flat list. A run's segments occupy the inclusive
            // span nUnitLineFirstIdx..nUnitLineEndIdx, which the placement pass uses to reach a
            // run's first or last segment.
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();

            // Earlier results for this area are emptied first. The lists built below then replace
            // them wholesale at the end of each phase, so nothing from a previous call is merged
            // with the new data.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                _dicTotLineInfo[Global.strLocation].Clear();
            }
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                _dicTotUnitLine[Global.strLocation].Clear();
            }
            if (_dicTotBrace.ContainsKey(Global.strLocation))
            {
                _dicTotBrace[Global.strLocation].Clear();
            }

            // The previous run's record. It is updated locally and written back by index whenever
            // a later run changes it. The same read-modify-write pattern is used for every
            // st_LINE_INFO and st_BRACE_SET_INFO change in this method.
            st_LINE_INFO lineinfoPrev = new st_LINE_INFO();

            // Global unit-line counter across all runs. It gives each segment its index in
            // listUnitLine and each run its first and last span. Once the first pass ends, the
            // variable is reused to hold the index returned by GetUnitLineIndex.
            int nUnitLineIdx = 0;
            // Ensures the connect notice block is inserted at most once per call. Every matching
            // connect point still gets its symbol changed.
            bool bExistNotice = false;

            // Builds one record per run and classifies its ends. A run starts a new branch when
            // its start point does not meet the previous run's end point, or when that shared
            // point is an except point. Otherwise the two runs are treated as one continuous
            // branch.
            for (int i = 0; i < list.Count; i++)// n=Line.idx로 설정
            {
                DBObjectCollection dBObj = list[i];
                int nDBObjCount = dBObj.Count;
                // The maximum starts at 0 and its position at -1. A run whose segments all parse
                // to 0 or less, or whose layers contain no "A", therefore reports caliber 0 at
                // position -1.
                int nMaxLayer = 0;
                int nMaxLayerIdx = -1;//구경별 치수 작성function에서 치수가 제일 큰 구간을 알기 위해 추가//

                // The run's start is the StartPoint of its first element and its end is the
                // EndPoint of its last element. This treats the collection as already ordered from
                // start to end.
                Line firstline = dBObj[0] as Line;
                Line endline = dBObj[nDBObjCount - 1] as Line;

                Point3d ptStartPoint = ((Curve)firstline).StartPoint;
                Point3d ptEndPoint = ((Curve)endline).EndPoint;

                double dTotLength = 0;

                int nUnitLineIdxCnt = 0;

                foreach (Line line in dBObj)
                {
                    // The total run length is the plain sum of segment lengths. The gaps between
                    // segments are not measured, so the segments are assumed to touch end to end.
                    dTotLength += line.Length;

                    string strLayer = line.Layer;

                    // The caliber is the integer between character index 3 and the first "A" in
                    // the layer name. For example, with "A" at index 6, Substring(3, 3) parses
                    // characters 3 to 5, and Convert.ToInt32 throws if they are not digits.
                    int nIdx = strLayer.IndexOf("A");
                    if (nIdx >= 0)
                    {
                        // The value is read from each unit line in turn, so the maximum found
                        // is the largest caliber of the run.
                        int nLayerValue = Convert.ToInt32(strLayer.Substring(3, nIdx -3));

                        if(nLayerValue > nMaxLayer)
                        {
                            nMaxLayer = nLayerValue;
                            // This is the segment's position inside the run, counted from 0, not
                            // its global index. The strict comparison keeps the first segment when
                            // two segments share the largest caliber.
                            nMaxLayerIdx = nUnitLineIdxCnt;
                        }
                    }

                    nUnitLineIdxCnt++;
                }

                st_LINE_INFO lineinfo = new st_LINE_INFO();

                lineinfo.strAreaName = Global.strLocation;
                lineinfo.nLineIdx = i;
                lineinfo.dLength = dTotLength;
                lineinfo.ptStart = ptStartPoint;
                lineinfo.ptEnd = ptEndPoint;
                lineinfo.nUnitLineCnt = dBObj.Count;
                // This is the global index of the run's first segment, captured before the run's
                // segments are appended further down in this iteration.
                lineinfo.nUnitLineFirstIdx = nUnitLineIdx;
                lineinfo.nUnitLineMaxCaliber = nMaxLayer;
                lineinfo.nUnitLineMaxCaliberIdx = nMaxLayerIdx;


                // Start and end calibers come from the first and last segment layers. When the
                // first layer has no "A", the rest of this iteration is skipped, so that run gets
                // no record and no unit lines.
                string str = firstline.Layer;

                int val = str.IndexOf("A");

                if (val >= 0)
                {
                    lineinfo.nStartCaliber = Convert.ToInt32(str.Substring(3, val - 3));

                    str = endline.Layer;

                    val = str.IndexOf("A");
                    lineinfo.nEndCaliber = Convert.ToInt32(str.Substring(3, val - 3));



                    // The first run is always a branch start, with a default dHorDist start
                    // clearance of type dt1800. A valve match replaces it with dValveDist. A near
                    // match is checked afterwards, so a point in both lists ends with dNearDist.
                    if (i == 0)
                    {
                        lineinfo.bStart = true;

                        lineinfo.dStartDist = Global.dHorDist;
                        lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                        // The loops stop at the first matching point. The third argument 0 is
                        // passed to IsEqualToPoint, as it is for every endpoint comparison in this
                        // method.
                        foreach (Point3d pt in listValvePt)
                        {
                            if (IsEqualToPoint(ptStartPoint, pt, 0))
                            {
                                lineinfo.bValveStart = true;

                                lineinfo.dStartDist = Global.dValveDist;
                                lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                                break;
                            }
                        }
                        foreach (Point3d pt in listNearPt)
                        {
                            if (IsEqualToPoint(ptStartPoint, pt, 0))
                            {
                                lineinfo.bNearStart = true;

                                lineinfo.dStartDist = Global.dNearDist;
                                lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                                break;
                            }
                        }
                        // A connect point at the run start gets its connect-symbol block changed
                        // at that point, rotated to the first segment's angle. Only the first
                        // connect match in the whole call also gets the notice block, placed 10000
                        // units to the right of the point in X.
                        for (int idx = 0; idx < listConnectPt.Count; idx++)
                        {
                            Point3d pt = listConnectPt[idx];

                            if (IsEqualToPoint(ptStartPoint, pt, 0))
                            {
                                ChangeBlock(Constants.strLayerConnectSymbol, pt, firstline.Angle, 0);

                                if(bExistNotice == true)
                                {
                                    break;
                                }
                                else
                                {
                                    Point3d ptImageInsert = new Point3d(pt.X + 10000, pt.Y, 0);

                                    InsertBlock(Constants.strLayerConnectNotice, ptImageInsert, 0, 0, "");
                                    bExistNotice = true;
                                }
                                break;
                            }
                        }

                    }
                    else
                    {
                        // When a run's start is not the previous run's end, the two runs are
                        // separate branches. The current run becomes a start and the previous run
                        // becomes an end.
                        if (!IsEqualToPoint(lineinfoPrev.ptEnd, ptStartPoint, 0))
                        {
                            lineinfo.bStart = true;
                            lineinfoPrev.bEnd = true;
                            // The previous record is written back at once, because the checks
                            // below and the next iteration read listTotLineInfo[i - 1] rather than
                            // lineinfoPrev.
                            listTotLineInfo[i - 1] = lineinfoPrev;

                            // The previous run may be a short middle piece: no longer than
                            // nExceptLength and not itself a start. In that case the run before it
                            // gets a dHorDist end of type dt1800. Because the first run is always
                            // a start, a non-start record has index 1 or more, so nLineIdx - 1 is
                            // valid.
                            if ((int)lineinfoPrev.dLength <= Constants.nExceptLength && !lineinfoPrev.bStart)
                            {
                                st_LINE_INFO tmpLineInfo = new st_LINE_INFO();

                                tmpLineInfo = listTotLineInfo[lineinfoPrev.nLineIdx - 1];
                                tmpLineInfo.dEndDist = Global.dHorDist;
                                tmpLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                // When the run two back is short as well, it takes a dNearDist
                                // dt600 start and no end clearance instead. Both short pieces then
                                // lean on the near distance at the branch start.
                                if ((int)tmpLineInfo.dLength <= Constants.nExceptLength)
                                {
                                    tmpLineInfo.dStartDist = Global.dNearDist;
                                    tmpLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                    tmpLineInfo.dEndDist = 0;
                                    tmpLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                }

                                listTotLineInfo[lineinfoPrev.nLineIdx - 1] = tmpLineInfo;
                            }
                            // Unlike the first run, a later branch start gets no default dHorDist
                            // here. Only a valve or near match sets its start. The second pass
                            // then applies dt1800 to plain branch starts longer than dHorDist.
                            foreach (Point3d pt in listValvePt)
                            {
                                if (IsEqualToPoint(ptStartPoint, pt, 0))
                                {
                                    lineinfo.bValveStart = true;

                                    lineinfo.dStartDist = Global.dValveDist;
                                    lineinfo.eStartDistType = e_DIST_TYPE.dt600;

                                    break;
                                }
                            }
                            foreach (Point3d pt in listNearPt)
                            {
                                if (IsEqualToPoint(ptStartPoint, pt, 0))
                                {
                                    lineinfo.bNearStart = true;

                                    lineinfo.dStartDist = Global.dNearDist;
                                    lineinfo.eStartDistType = e_DIST_TYPE.dt600;


                                    break;
                                }
                            }
                            // The previous run's end is checked against valve and near points, and
                            // a match gives it a dt600 end clearance. The near check runs after
                            // the valve check, so a point in both lists leaves dNearDist.
                            foreach (Point3d pt in listValvePt)
                            {
                                if (IsEqualToPoint(lineinfoPrev.ptEnd, pt, 0))
                                {
                                    lineinfoPrev.bValveEnd = true;

                                    lineinfoPrev.dEndDist = Global.dValveDist;
                                    lineinfoPrev.eEndDistType = e_DIST_TYPE.dt600;

                                    listTotLineInfo[i - 1] = lineinfoPrev;

                                    break;
                                }
                            }
                            foreach (Point3d pt in listNearPt)
                            {
                                if (IsEqualToPoint(lineinfoPrev.ptEnd, pt, 0))
                                {
                                    lineinfoPrev.bNearEnd = true;

                                    lineinfoPrev.dEndDist = Global.dNearDist;
                                    lineinfoPrev.eEndDistType = e_DIST_TYPE.dt600;

                                    listTotLineInfo[i - 1] = lineinfoPrev;

                                    break;
                                }
                            }
                            for (int idx = 0; idx < listConnectPt.Count; idx++)
                            {
                                Point3d pt = listConnectPt[idx];

                                if (IsEqualToPoint(ptStartPoint, pt, 0))
                                {
                                    ChangeBlock(Constants.strLayerConnectSymbol, pt, firstline.Angle, 0);
                                    if (bExistNotice == true)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        Point3d ptImageInsert = new Point3d(pt.X + 10000, pt.Y, 0);

                                        InsertBlock(Constants.strLayerConnectNotice, ptImageInsert, 0, 0, "");
                                        bExistNotice = true;
                                    }
                                    break;
                                }
                            }
                            // At this point the current run's segments have not been appended yet,
                            // so the last entry of listUnitLine is still the previous run's final
                            // segment. Its angle orients the connect symbol at the previous run's
                            // end.
                            for (int idx = 0; idx < listConnectPt.Count; idx++)
                            {
                                Point3d pt = listConnectPt[idx];

                                if (IsEqualToPoint(lineinfoPrev.ptEnd, pt, 0))
                                {
                                    ChangeBlock(Constants.strLayerConnectSymbol, pt, listUnitLine[listUnitLine.Count - 1].line.Angle, 0);

                                    if (bExistNotice == true)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        Point3d ptImageInsert = new Point3d(pt.X + 10000, pt.Y, 0);

                                        InsertBlock(Constants.strLayerConnectNotice, ptImageInsert, 0, 0, "");
                                        bExistNotice = true;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // The runs touch, but an except point at the junction still splits
                            // them into two branches. In this path no valve, near or connect
                            // checks run, and the run two back gets only the dt1800 end, without
                            // the nested short-run adjustment.
                            foreach (Point3d pt in listExceptPt)
                            {
                                if (IsEqualToPoint(lineinfoPrev.ptEnd, pt, 0))
                                {
                                    lineinfo.bStart = true;
                                    lineinfoPrev.bEnd = true;

                                    listTotLineInfo[i - 1] = lineinfoPrev;

                                    if ((int)lineinfoPrev.dLength <= Constants.nExceptLength && !lineinfoPrev.bStart)
                                    {
                                        st_LINE_INFO tmpLineInfo = new st_LINE_INFO();

                                        tmpLineInfo = listTotLineInfo[lineinfoPrev.nLineIdx - 1];
                                        tmpLineInfo.dEndDist = Global.dHorDist;
                                        tmpLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                        listTotLineInfo[lineinfoPrev.nLineIdx - 1] = tmpLineInfo;
                                    }

                                    break;
                                }
                            }
                        }
                    }

                    // The last run always ends a branch. If it is longer than nExceptLength, it
                    // takes a dHorDist dt1800 end. A valve or near match at its end point then
                    // overrides that end with the dt600 distance.
                    if (i == list.Count - 1)
                    {
                        lineinfo.bEnd = true;

                        if ((int)lineinfo.dLength <= Constants.nExceptLength)
                        {
                            if (!lineinfo.bStart)
                            {
                                // A short last run that continues a branch gets no end clearance
                                // of its own here, and its predecessor is reworked. If the
                                // predecessor is a short branch start, it takes a dNearDist start
                                // and no end. Otherwise it takes a dHorDist dt1800 end.
                                if (lineinfoPrev.bStart && (int)lineinfoPrev.dLength <= Constants.nExceptLength)
                                {
                                    lineinfoPrev.dStartDist = Global.dNearDist;
                                    lineinfoPrev.eStartDistType = e_DIST_TYPE.dt600;
                                    lineinfoPrev.dEndDist = 0;
                                    lineinfoPrev.eEndDistType = e_DIST_TYPE.dt0;
                                }
                                else
                                {
                                    lineinfoPrev.dEndDist = Global.dHorDist;
                                    lineinfoPrev.eEndDistType = e_DIST_TYPE.dt1800;
                                }

                                listTotLineInfo[i - 1] = lineinfoPrev;
                            }
                        }
                        else
                        {
                            lineinfo.dEndDist = Global.dHorDist;
                            lineinfo.eEndDistType = e_DIST_TYPE.dt1800;
                        }

                        foreach (Point3d pt in listValvePt)
                        {
                            if (IsEqualToPoint(ptEndPoint, pt, 0))
                            {
                                lineinfo.bValveEnd = true;

                                lineinfo.dEndDist = Global.dValveDist;
                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                break;
                            }
                        }
                        foreach (Point3d pt in listNearPt)
                        {
                            if (IsEqualToPoint(ptEndPoint, pt, 0))
                            {
                                lineinfo.bNearEnd = true;

                                lineinfo.dEndDist = Global.dNearDist;
                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                break;
                            }
                        }
                        for (int idx = 0; idx < listConnectPt.Count; idx++)
                        {
                            Point3d pt = listConnectPt[idx];

                            if (IsEqualToPoint(ptEndPoint, pt, 0))
                            {
                                ChangeBlock(Constants.strLayerConnectSymbol, pt, endline.Angle, 0);
                                if (bExistNotice == true)
                                {
                                    break;
                                }
                                else
                                {
                                    Point3d ptImageInsert = new Point3d(pt.X + 10000, pt.Y, 0);

                                    InsertBlock(Constants.strLayerConnectNotice, ptImageInsert, 0, 0, "");
                                    bExistNotice = true;
                                }
                                break;
                            }
                        }
                    }

                    // Every segment of the run becomes a unit line with a global index, its run
                    // index, the Line entity and its parsed caliber. The caliber uses the same
                    // index-3-to-"A" rule as above.
                    foreach (Line line in dBObj)
                    {
                        st_UNIT_LINE unitline = new st_UNIT_LINE();

                        unitline.strAreaName = Global.strLocation;
                        unitline.nIdx = nUnitLineIdx;
                        unitline.nLineIdx = lineinfo.nLineIdx;
                        unitline.line = line;
                        string strLayer = line.Layer;
                        unitline.strLayer = strLayer;

                        int nIdx = strLayer.IndexOf("A");
                        unitline.nCaliber = Convert.ToInt32(strLayer.Substring(3, nIdx - 3));

                        listUnitLine.Add(unitline);

                        nUnitLineIdx++;
                    }

                    // The end index is inclusive. For example, runs of 3 and 2 segments get spans
                    // 0..2 and 3..4, so nUnitLineIdx is 5 after the second run.
                    lineinfo.nUnitLineEndIdx = nUnitLineIdx - 1;

                    listTotLineInfo.Add(lineinfo);
                    // The record just added becomes the reference for the next run's junction
                    // checks and write-backs to i - 1.
                    lineinfoPrev = lineinfo;
                }
            }

            // The first-pass results are stored before the brace passes run. Both passes below
            // keep reading and writing listTotLineInfo, the same list object placed in the
            // dictionary here.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                _dicTotLineInfo[Global.strLocation] = listTotLineInfo;
            }
            else
            {
                _dicTotLineInfo.Add(Global.strLocation, listTotLineInfo);
            }

            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                _dicTotUnitLine[Global.strLocation] = listUnitLine;
            }
            else
            {
                _dicTotUnitLine.Add(Global.strLocation, listUnitLine);
            }

            // These type counters are shared by all runs of the area. A four-way brace takes the
            // next value from all three counters. A horizontal brace takes only nHorBraceIdx, so
            // nHorBraceIdx equals the total number of typed braces.
            int nVerBraceIdx = 0;
            int nHorBraceIdx = 0;
            int nFourBraceIdx = 0;

            // Second pass. Each record's clearances and flags are settled, and the braces for the
            // records marked by bCalc are placed. Decisions made here often rewrite record i + 1,
            // and sometimes i + 2, before the loop reaches them, so the records are handled
            // strictly in order.
            for (int i = 0; i < listTotLineInfo.Count; i++)
            {
                bool bCalc = false;

                st_LINE_INFO lineinfo = new st_LINE_INFO();

                // A local record is edited and written back by index. Any early continue that
                // skips the write-back drops the changes made to lineinfo in that iteration.
                lineinfo = listTotLineInfo[i];

                // Heads and middle pieces of an offset group are not placed on their own. Their
                // braces are laid out when the group's closing line is reached and walks back to
                // the head. Records already marked excepted get no brace.
                if (lineinfo.bOffsetPrevLine == true || lineinfo.bOffset == true || lineinfo.bExceptBrace == true)
                {
                    continue;
                }

                // A closing line of an offset group skips all clearance decisions and goes
                // straight to placement.
                if (lineinfo.bOffsetNextLine == true)
                {
                    bCalc = true;
                }

                // The valve or near start is restored because earlier iterations may have cleared
                // this record's start fields while handling the previous run. Otherwise a dHorDist
                // dt1800 start is applied in three cases. The first is when the run before was
                // excepted though longer than nExceptLength and the one before that ended with
                // dt600. The second is a plain branch start longer than dHorDist. The third is
                // when the previous run was an excepted short branch start.
                if (lineinfo.bValveStart || lineinfo.bNearStart)
                {
                    lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                    lineinfo.dStartDist = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                }
                else if (i > 1 && listTotLineInfo[i - 1].bExceptBrace && listTotLineInfo[i - 1].dLength > Constants.nExceptLength && !lineinfo.bValveStart && !lineinfo.bNearStart 
                    && listTotLineInfo[i - 2].eEndDistType == e_DIST_TYPE.dt600 && lineinfo.eStartDistType != e_DIST_TYPE.dt600 || 
                    (!lineinfo.bValveStart && !lineinfo.bNearStart && lineinfo.bStart &&
                    (int)lineinfo.dLength > Global.dHorDist) || (i > 0 && listTotLineInfo[i - 1].bExceptBrace && (int)listTotLineInfo[i - 1].dLength <= Constants.nExceptLength && listTotLineInfo[i - 1].bStart))
                {
                    lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                    lineinfo.dStartDist = Global.dHorDist;
                }

                // Only records that do not close an offset group are decided here. A closing
                // record already has its flags from the offset search and is placed directly.
                if (lineinfo.bOffsetNextLine == false)
                {
                    // The first pass marks the last run bEnd, so a record with bEnd false always
                    // has a successor at i + 1.
                    if (lineinfo.bEnd == false)
                    {
                        st_LINE_INFO lineinfoNext = listTotLineInfo[i + 1];

                        // Both this run and the next continue the branch. The else branch below
                        // handles the case where the next run is the branch's last.
                        if (lineinfoNext.bEnd == false)
                        {
                            // When the next run is longer than nOffsetLength, it is an ordinary
                            // neighbour. When it is not, the next run may be a short jog between
                            // two parallel pieces, and the offset search below looks for one.
                            if ((int)lineinfoNext.dLength > Constants.nOffsetLength)
                            {
                                // A middle run shorter than 6000 whose predecessor already ended
                                // with a dt600 clearance gets no braces of its own. The next run
                                // starts with dHorDist dt1800 instead. i - 1 is valid because a
                                // non-start record is never the first one.
                                if (!lineinfo.bStart && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 && (int)lineinfo.dLength < 6000)
                                {
                                    lineinfo.bExceptBrace = true;

                                    listTotLineInfo[i] = lineinfo;

                                    lineinfoNext.dStartDist = Global.dHorDist;
                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                    listTotLineInfo[i + 1] = lineinfoNext;

                                    continue;
                                }

                                // The next run is shorter than 6000. The steps below decide which
                                // of the two short neighbours carries the shared brace.
                                if ((int)lineinfoNext.dLength < 6000)
                                {
                                    // A plain branch start no longer than nExceptLength is cleared
                                    // of both clearances and skipped. The next run's start is left
                                    // as it is.
                                    if (!lineinfo.bValveStart && !lineinfo.bNearStart && lineinfo.bStart && (int)lineinfo.dLength <= Constants.nExceptLength)
                                    {
                                        lineinfo.dStartDist = 0;
                                        lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                        lineinfo.bExceptBrace = true;

                                        listTotLineInfo[i] = lineinfo;

                                        continue;
                                    }

                                    // Both runs are shorter than 6000. Work is only done when the
                                    // calibers meet evenly, and not for a middle run that already
                                    // starts with dt600 and has no end type. If either test fails,
                                    // nothing changes here and the record is still marked for
                                    // placement.
                                    if ((int)lineinfo.dLength < 6000)
                                    {
                                        if (!(!lineinfo.bStart && lineinfo.eStartDistType == e_DIST_TYPE.dt600 && (int)lineinfo.eEndDistType == 0) && lineinfo.nEndCaliber == lineinfoNext.nStartCaliber)
                                        {
                                            // For a valve or near start, the clearance is taken
                                            // from the start. If the length left after it is
                                            // within nStandardNearDist, the next run loses all its
                                            // clearances. For instance, with a hypothetical 1000
                                            // length and a 700 clearance, the remaining 300 is
                                            // compared.
                                            if (lineinfo.bValveStart || lineinfo.bNearStart)
                                            {
                                                double dValveLength = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;

                                                if ((int)(lineinfo.dLength - dValveLength) <= Constants.nStandardNearDist)
                                                {
                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = 0;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;
                                                }

                                                lineinfo.dStartDist = dValveLength;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                listTotLineInfo[i] = lineinfo;
                                                listTotLineInfo[i + 1] = lineinfoNext;
                                            }
                                            else if ((int)lineinfo.dLength >= (int)lineinfoNext.dLength)
                                            {
                                                if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                                {
                                                    lineinfo.dStartDist = 0;
                                                    lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfo.dEndDist = Global.dNearDist;
                                                    lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = 0;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;

                                                    listTotLineInfo[i + 1] = lineinfoNext;
                                                }

                                                listTotLineInfo[i] = lineinfo;
                                            }
                                            else if (lineinfo.eStartDistType == e_DIST_TYPE.dt600)
                                            {
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                listTotLineInfo[i] = lineinfo;

                                                lineinfoNext.dStartDist = Global.dHorDist;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                                listTotLineInfo[i + 1] = lineinfoNext;
                                            }
                                            else
                                            {
                                                // Otherwise the shorter run is excepted with no
                                                // clearances. The next run starts with a dNearDist
                                                // dt600 brace near the junction. The continue leaves
                                                // bCalc false, so no brace is placed for this run.
                                                lineinfo.dStartDist = 0;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                lineinfo.bExceptBrace = true;

                                                listTotLineInfo[i] = lineinfo;

                                                lineinfoNext.dStartDist = Global.dNearDist;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                                listTotLineInfo[i + 1] = lineinfoNext;

                                                continue;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This run is 6000 or longer and the next one is shorter.
                                        // This run ends with a dNearDist dt600 brace unless it
                                        // already has a dt1800 end. The next run gets no
                                        // clearances.
                                        if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                        {
                                            // After an excepted predecessor, a middle run that
                                            // does not start with dt600 gets a dHorDist dt1800
                                            // start, so its first brace does not rely on the
                                            // skipped run.
                                            if (!lineinfo.bStart && i > 0 && listTotLineInfo[i - 1].bExceptBrace && lineinfo.eStartDistType != e_DIST_TYPE.dt600)
                                            {
                                                lineinfo.dStartDist = Global.dHorDist;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                                            }

                                            lineinfo.dEndDist = Global.dNearDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                            // i + 2 exists here because the next run is not a
                                            // branch end. The short next run is excepted only when
                                            // the run after it is longer than nOffsetLength.
                                            if (!lineinfoNext.bEnd && listTotLineInfo[i + 2].dLength > Constants.nOffsetLength)
                                            {
                                                lineinfoNext.bExceptBrace = true;
                                            }

                                            lineinfoNext.dStartDist = 0;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfoNext.dEndDist = 0;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;

                                            listTotLineInfo[i + 1] = lineinfoNext;
                                        }

                                        listTotLineInfo[i] = lineinfo;
                                    }
                                }
                                else if ((int)lineinfo.dLength < 6000)
                                {
                                    // The next run is at least 6000 and this run is shorter.
                                    // Without a valve or near start, three earlier situations let
                                    // the next run take a dHorDist dt1800 start: this run already
                                    // starts with dt600, the previous run is a valve or near start
                                    // with no more than nStandardNearDist left after its start, or
                                    // the previous run ends with dt600.
                                    if (!lineinfo.bValveStart && !lineinfo.bNearStart)
                                    {
                                        if (lineinfo.eStartDistType == e_DIST_TYPE.dt600 ||
                                            (lineinfo.nLineIdx > 0 && ((listTotLineInfo[lineinfo.nLineIdx - 1].bValveStart || listTotLineInfo[lineinfo.nLineIdx - 1].bNearStart) && listTotLineInfo[lineinfo.nLineIdx - 1].dLength - listTotLineInfo[lineinfo.nLineIdx - 1].dStartDist <= Constants.nStandardNearDist)) ||
                                            (lineinfo.nLineIdx > 0 && listTotLineInfo[lineinfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600))
                                        {
                                            lineinfoNext.dStartDist = Global.dHorDist;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;
                                        }
                                        else if ((int)lineinfo.dLength <= Constants.nExceptLength && lineinfo.bStart)
                                        {
                                            // A short plain branch start is excepted, and the next
                                            // run takes over with a dHorDist dt1800 start.
                                            lineinfo.bExceptBrace = true;

                                            listTotLineInfo[i] = lineinfo;

                                            lineinfoNext.dStartDist = Global.dHorDist;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                            listTotLineInfo[i + 1] = lineinfoNext;

                                            continue;
                                        }
                                        else
                                        {
                                            // Otherwise this run is excepted with no clearances,
                                            // and the next run starts with a dNearDist dt600
                                            // brace. Both exits skip placement for this run.
                                            lineinfo.dStartDist = 0;
                                            lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                            lineinfo.bExceptBrace = true;

                                            listTotLineInfo[i] = lineinfo;

                                            lineinfoNext.dStartDist = Global.dNearDist;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                            listTotLineInfo[i + 1] = lineinfoNext;

                                            continue;
                                        }
                                    }
                                    else if ((int)(lineinfo.dLength - Global.dNearDist) <= Constants.nStandardNearDist)
                                    {
                                        // For a valve or near start, the remaining length is
                                        // measured against dNearDist whichever of the two matched.
                                        // If no more than nStandardNearDist remains, the next run
                                        // gets no start clearance.
                                        lineinfoNext.dStartDist = 0;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                    }
                                    else
                                    {
                                        lineinfoNext.dStartDist = Global.dHorDist;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;
                                    }

                                    // In all paths that reach this point, the run ends without its
                                    // own end clearance. If it has no start type either, it is
                                    // excepted, and the loop skips placement after writing both
                                    // records back.
                                    lineinfo.dEndDist = 0;
                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                    if ((int)lineinfo.eStartDistType == 0 && (int)lineinfo.eEndDistType == 0)
                                    {
                                        lineinfo.bExceptBrace = true;

                                        listTotLineInfo[i] = lineinfo;
                                        listTotLineInfo[i + 1] = lineinfoNext;

                                        continue;
                                    }

                                    listTotLineInfo[i] = lineinfo;
                                    listTotLineInfo[i + 1] = lineinfoNext;
                                }
                                else if (lineinfo.nEndCaliber == lineinfoNext.nStartCaliber)
                                {
                                    // Both runs are at least 6000 with equal calibers, so the
                                    // longer one takes the dNearDist dt600 junction brace. For
                                    // example, 9000 against 7000 gives this run the end brace and
                                    // clears the next run's start.
                                    if ((int)lineinfo.dLength >= (int)lineinfoNext.dLength)
                                    {
                                        lineinfo.dEndDist = Global.dNearDist;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                        listTotLineInfo[i] = lineinfo;

                                        lineinfoNext.dStartDist = 0;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;

                                        listTotLineInfo[i + 1] = lineinfoNext;
                                    }
                                    else
                                    {
                                        // When the next run is longer, it takes the junction
                                        // brace. This run then gets a dHorDist dt1800 start,
                                        // unless it already starts with dt600 or a non-start
                                        // predecessor ended with dt600, and it gets no end
                                        // clearance.
                                        lineinfoNext.dStartDist = Global.dNearDist;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                        listTotLineInfo[i + 1] = lineinfoNext;

                                        if (lineinfo.eStartDistType != e_DIST_TYPE.dt600)
                                        {
                                            if (!lineinfo.bStart)
                                            {
                                                if (listTotLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600)
                                                {
                                                    lineinfo.dStartDist = Global.dHorDist;
                                                    lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                }
                                            }
                                            else
                                            {
                                                lineinfo.dStartDist = Global.dHorDist;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                        }

                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                        listTotLineInfo[i] = lineinfo;
                                    }
                                }
                                else
                                {
                                    // Unequal calibers, both runs at least 6000. This run takes a
                                    // dNearDist dt600 end unless it already has a dt1800 end, and
                                    // the next run is left as it is.
                                    if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                    {
                                        lineinfo.dEndDist = Global.dNearDist;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }

                                    listTotLineInfo[i] = lineinfo;
                                }

                                bCalc = true;
                            }
                            else
                            {
                                // Offset search. Starting from the short next run, lengths are
                                // summed forward, looking for a later run parallel to this one.
                                // Such a run would make this run, the short pieces in between and
                                // that run into one offset group, braced as a single span.
                                double dNextDist = 0;

                                int nOffsetCnt = 0;

                                bool bNextEnd = false;

                                for (int j = i + 1; j < listTotLineInfo.Count; j++)
                                {
                                    // dNextDist includes run j itself. The group total and the
                                    // stop test against nOffsetLength both use this sum.
                                    dNextDist += listTotLineInfo[j].dLength;

                                    if (listTotLineInfo[j].bEnd)
                                    {
                                        bNextEnd = true;
                                    }

                                    // The run right after this one is the short candidate jog
                                    // itself, so only runs beyond it are compared for direction.
                                    if (j > i + 1)
                                    {
                                        int nLine = lineinfo.nUnitLineFirstIdx;
                                        int nunit = lineinfo.nUnitLineCnt - 1;

                                        // The direction of this run is taken from its last
                                        // segment, and the direction of run j from its first
                                        // segment. After nLine and nunit are reassigned, nLine +
                                        // nunit points to run j's last segment, which is used
                                        // later for its end clearance.
                                        double dOffsetPrevAngle = listUnitLine[nLine + nunit].line.Angle;

                                        st_LINE_INFO lineinfoTemp = listTotLineInfo[j];

                                        nLine = lineinfoTemp.nUnitLineFirstIdx;
                                        nunit = lineinfoTemp.nUnitLineCnt - 1;

                                        double dOffsetNextAngle = listUnitLine[nLine].line.Angle;

                                        // The difference is taken in whole degrees and made
                                        // absolute. 0 means the same direction and 180 the
                                        // opposite one. For example, 90 and 270 differ by -180,
                                        // which becomes 180, so the runs count as parallel.
                                        int nOffsetAngle = Math.Abs(RadianToDegreeInt(dOffsetPrevAngle - dOffsetNextAngle));

                                        if (nOffsetAngle == 0 || nOffsetAngle == 180)
                                        {
                                            lineinfo.bOffsetPrevLine = true;

                                            if (!lineinfo.bValveStart && !lineinfo.bNearStart)
                                            {
                                                // dPrevLength is the previous run's length beyond
                                                // its start clearance. It is 0 for the first record.
                                                double dPrevLength = i > 0 ? listTotLineInfo[i - 1].dLength - listTotLineInfo[i - 1].dStartDist : 0;

                                                // A plain run that does not start with dt600 gets a
                                                // dHorDist dt1800 start in two situations. One is
                                                // when it is a branch start. The other is when its
                                                // predecessor, shorter than 6000 and with more than
                                                // nStandardNearDist left after its start, ended
                                                // without an end type after a valve, near or dt600
                                                // start, or was excepted while longer than
                                                // nExceptLength. A predecessor ending with dt1800
                                                // also qualifies.
                                                if (lineinfo.eStartDistType != e_DIST_TYPE.dt600 && (lineinfo.bStart ||
                                                    (!lineinfo.bStart && i > 0 &&
                                                    ((listTotLineInfo[i - 1].bValveStart || listTotLineInfo[i - 1].bNearStart) && ((int)listTotLineInfo[i - 1].eEndDistType == 0 && (int)listTotLineInfo[i - 1].dLength < 6000 && (int)dPrevLength > Constants.nStandardNearDist) ||
                                                    (listTotLineInfo[i - 1].eStartDistType == e_DIST_TYPE.dt600 && (int)listTotLineInfo[i - 1].eEndDistType == 0 && (int)listTotLineInfo[i - 1].dLength < 6000 && (int)dPrevLength > Constants.nStandardNearDist) ||
                                                    (listTotLineInfo[i - 1].bExceptBrace && (int)listTotLineInfo[i - 1].dLength > Constants.nExceptLength && (int)listTotLineInfo[i - 1].dLength < 6000 && (int)dPrevLength > Constants.nStandardNearDist) ||
                                                    listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt1800))))
                                                {
                                                    lineinfo.dStartDist = Global.dHorDist;
                                                    lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                }
                                            }

                                            lineinfo.nOffsetNextLineIdx = lineinfoTemp.nLineIdx;

                                            // Both ends of the group share the same total. For
                                            // example, a 3000 head, a 200 jog and a 2500 closing
                                            // run give dNextDist 2700 and a total of 5700.
                                            lineinfoTemp.dOffsetTotLength = lineinfo.dOffsetTotLength = lineinfo.dLength + dNextDist;

                                            // The pieces between head and closing run are flagged
                                            // bOffset, so the decision loop skips them and they
                                            // link back to the head index and forward to the
                                            // closing run.
                                            for (int n = i + 1; n < j; n++)
                                            {
                                                st_LINE_INFO lineinfoTemp2 = listTotLineInfo[n];

                                                lineinfoTemp2.bOffset = true;
                                                lineinfoTemp2.bOffsetNextLine = false;

                                                lineinfoTemp2.nOffsetPrevLineIdx = i;

                                                lineinfoTemp2.nOffsetNextLineIdx = lineinfoTemp.nLineIdx;
                                                lineinfoTemp2.dOffsetTotLength = lineinfoTemp.dOffsetTotLength;

                                                listTotLineInfo[n] = lineinfoTemp2;
                                            }

                                            // The closing run is flagged so that, on its own turn,
                                            // it bypasses the decisions and places the whole
                                            // group.
                                            lineinfoTemp.bOffsetNextLine = true;

                                            nOffsetCnt++;

                                            // When the closing run continues the branch, its end
                                            // clearance is chosen from what follows it. The else
                                            // branch below handles a closing run that is itself
                                            // the branch end.
                                            if (!lineinfoTemp.bEnd)
                                            {
                                                if (lineinfoTemp.nLineIdx + 1 < listTotLineInfo.Count && listTotLineInfo[lineinfoTemp.nLineIdx + 1].bEnd && (int)listTotLineInfo[lineinfoTemp.nLineIdx + 1].dLength <= Constants.nExceptLength)
                                                {
                                                    // When the trailing line is too short to brace, the
                                                    // closing line takes the horizontal end clearance if
                                                    // it is longer than the horizontal distance plus
                                                    // 300. Otherwise the brace goes just past its
                                                    // midpoint, for example 1500 / 2 + Constants.dMinMove.
                                                    if ((int)lineinfoTemp.dLength > (int)Global.dHorDist + 300)
                                                    {
                                                        lineinfoTemp.dEndDist = Global.dHorDist;
                                                    }
                                                    else
                                                    {
                                                        lineinfoTemp.dEndDist = (lineinfoTemp.dLength / 2) + 0.001;
                                                    }

                                                    lineinfoTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                                }
                                                else if (lineinfoTemp.nLineIdx + 1 < listTotLineInfo.Count && !lineinfoTemp.bEnd && !listTotLineInfo[lineinfoTemp.nLineIdx + 1].bEnd &&
                                                    (int)listTotLineInfo[lineinfoTemp.nLineIdx + 1].dLength < 6000 && listTotLineInfo[lineinfoTemp.nLineIdx + 2].nStartCaliber >= listTotLineInfo[lineinfoTemp.nLineIdx + 1].nEndCaliber &&
                                                    (int)listTotLineInfo[lineinfoTemp.nLineIdx + 2].dLength > Constants.nExceptLength && (int)(lineinfo.dLength + dNextDist) < 6000 || ((lineinfo.bValveStart || lineinfo.bNearStart) && (int)(lineinfo.dLength + dNextDist) < 6000))
                                                {
                                                    // A plain head that starts the branch or starts with
                                                    // dt1800 gives up its start clearance when the group
                                                    // is shorter than 6000. In that case the closing run
                                                    // ends with a dNearDist dt600 brace.
                                                    if (!lineinfo.bValveStart && !lineinfo.bNearStart && (lineinfo.bStart || lineinfo.eStartDistType == e_DIST_TYPE.dt1800) &&
                                                        (int)(lineinfo.dLength + dNextDist) < 6000 && lineinfoTemp.bEnd == false)
                                                    {
                                                        lineinfo.dStartDist = 0;
                                                        lineinfo.eStartDistType = e_DIST_TYPE.dt0;

                                                        lineinfoTemp.dEndDist = Global.dNearDist;
                                                        lineinfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                                    }
                                                    else
                                                    {
                                                        // Otherwise the closing run ends without a
                                                        // clearance, and the run after it (j + 1) starts a
                                                        // new dHorDist dt1800 spacing. If the head follows a
                                                        // dt600 end and the group is shorter than 6000, the
                                                        // closing run is also excepted and the search stops.
                                                        lineinfoTemp.dEndDist = 0;
                                                        lineinfoTemp.eEndDistType = e_DIST_TYPE.dt0;

                                                        st_LINE_INFO lineinfoY = listTotLineInfo[j + 1];

                                                        lineinfoY.dStartDist = Global.dHorDist;
                                                        lineinfoY.eStartDistType = e_DIST_TYPE.dt1800;

                                                        listTotLineInfo[j + 1] = lineinfoY;

                                                        if (!lineinfo.bStart && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 && (int)(lineinfo.dLength + dNextDist) < 6000)
                                                        {
                                                            lineinfoTemp.bExceptBrace = true;

                                                            listTotLineInfo[j] = lineinfoTemp;

                                                            break;
                                                        }
                                                    }
                                                }
                                                else if (!lineinfo.bStart && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 && (int)(lineinfo.dLength + dNextDist) < 6000)
                                                {
                                                    // The group follows a predecessor that ended with
                                                    // dt600 and is shorter than 6000. The closing run is
                                                    // excepted with no end clearance, and the run after
                                                    // it restarts with a dHorDist dt1800 start.
                                                    lineinfoTemp.dEndDist = 0;
                                                    lineinfoTemp.eEndDistType = e_DIST_TYPE.dt0;

                                                    lineinfoTemp.bExceptBrace = true;

                                                    listTotLineInfo[j] = lineinfoTemp;

                                                    st_LINE_INFO lineinfoY = listTotLineInfo[j + 1];

                                                    lineinfoY.dStartDist = Global.dHorDist;
                                                    lineinfoY.eStartDistType = e_DIST_TYPE.dt1800;

                                                    listTotLineInfo[j + 1] = lineinfoY;

                                                    break;
                                                }
                                                else
                                                {
                                                    // The closing run's last segment is checked. If it
                                                    // is at least 150 short of dNearDist, the end brace
                                                    // goes just past that segment's midpoint. If it is
                                                    // long enough, dNearDist is used, unless the head
                                                    // already has a dt1800 end. In that case the value
                                                    // is left as it was.
                                                    if ((int)listUnitLine[nLine + nunit].line.Length + 150 >= (int)Global.dNearDist)
                                                    {
                                                        if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                                        {
                                                            lineinfoTemp.dEndDist = Global.dNearDist;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lineinfoTemp.dEndDist = (listUnitLine[nLine + nunit].line.Length / 2) + 0.001;
                                                    }

                                                    lineinfoTemp.eEndDistType = e_DIST_TYPE.dt600;

                                                    // If the run after the group is a short branch end,
                                                    // it is excepted and cleared, so the group's dt600
                                                    // end brace covers it.
                                                    if (listTotLineInfo[j + 1].bEnd && (int)listTotLineInfo[j + 1].dLength < 6000)
                                                    {
                                                        st_LINE_INFO lineinfoY = listTotLineInfo[j + 1];

                                                        lineinfoY.dStartDist = 0;
                                                        lineinfoY.eStartDistType = e_DIST_TYPE.dt0;

                                                        lineinfoY.dEndDist = 0;
                                                        lineinfoY.eEndDistType = e_DIST_TYPE.dt0;

                                                        lineinfoY.bExceptBrace = true;

                                                        listTotLineInfo[j + 1] = lineinfoY;
                                                    }
                                                }

                                                listTotLineInfo[j] = lineinfoTemp;
                                            }
                                            else
                                            {
                                                // The closing run is itself the branch end. A valve
                                                // or near end takes its dt600 distance. A group
                                                // shorter than 6000 gets no end clearance and is
                                                // excepted when the head has no start type. A longer
                                                // group gets a dHorDist dt1800 end.
                                                if (lineinfoTemp.bValveEnd || lineinfoTemp.bNearEnd)
                                                {
                                                    lineinfoTemp.dEndDist = lineinfoTemp.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                    lineinfoTemp.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                                else if ((int)(lineinfo.dLength + dNextDist) < 6000)
                                                {
                                                    lineinfoTemp.dEndDist = 0;
                                                    lineinfoTemp.eEndDistType = e_DIST_TYPE.dt0;

                                                    if ((int)lineinfo.eStartDistType == 0)
                                                    {
                                                        lineinfoTemp.bExceptBrace = true;
                                                        listTotLineInfo[j] = lineinfoTemp;
                                                        listTotLineInfo[i] = lineinfo;
                                                    }
                                                }
                                                else
                                                {
                                                    lineinfoTemp.dEndDist = Global.dHorDist;
                                                    lineinfoTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                                }

                                                listTotLineInfo[j] = lineinfoTemp;
                                                listTotLineInfo[i] = lineinfo;
                                            }

                                            // Once a parallel run has been found and the summed
                                            // length passes nOffsetLength, the search stops at
                                            // that group.
                                            if ((int)dNextDist > Constants.nOffsetLength)
                                            {
                                                listTotLineInfo[i] = lineinfo;

                                                break;
                                            }
                                        }
                                        else if ((int)dNextDist > Constants.nOffsetLength)
                                        {
                                            // A non-parallel run only ends the search once the sum
                                            // passes nOffsetLength. Shorter non-parallel pieces
                                            // keep accumulating, so a later parallel run can still
                                            // form a group across them.
                                            break;
                                        }

                                        // The search never crosses a branch end, even when no
                                        // parallel run has been found yet.
                                        if (bNextEnd)
                                        {
                                            listTotLineInfo[i] = lineinfo;

                                            break;
                                        }
                                    }
                                }

                                // No offset group was found, so this run is handled against its
                                // short next run alone. lineinfoNext still holds the next record
                                // as read before the search.
                                if (nOffsetCnt == 0)
                                {
                                    // A short run with a valve or near start keeps that clearance.
                                    // A short run without one is excepted outright, with both
                                    // types reset to their default value.
                                    if ((int)lineinfo.dLength <= Constants.nExceptLength)
                                    {
                                        if (lineinfo.bValveStart || lineinfo.bNearStart)
                                        {
                                            double dValveLength = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;

                                            lineinfo.dStartDist = dValveLength;
                                            lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                            // When the run is no more than 150 longer than its
                                            // clearance, the one brace moves just past the
                                            // midpoint. For example, a 700 run gets 350 + dMinMove
                                            // for both distances.
                                            if ((int)lineinfo.dLength <= (int)dValveLength + 150)
                                            {
                                                lineinfo.dEndDist = lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;

                                                // If that centre brace is within nStandardNearDist
                                                // of the end and the caliber does not grow at the
                                                // junction, the end becomes dt600 and the short next
                                                // run is excepted, since the centre brace covers it.
                                                if ((int)lineinfo.dEndDist <= Constants.nStandardNearDist && lineinfo.nEndCaliber >= lineinfoNext.nStartCaliber)
                                                {
                                                    lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                                    lineinfoNext.bExceptBrace = true;

                                                    listTotLineInfo[i + 1] = lineinfoNext;
                                                }
                                            }
                                            else if ((int)(lineinfo.dLength - lineinfo.dStartDist) <= Constants.nStandardNearDist && lineinfo.nEndCaliber >= lineinfoNext.nStartCaliber)
                                            {
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                                lineinfoNext.bExceptBrace = true;

                                                listTotLineInfo[i + 1] = lineinfoNext;
                                            }

                                            listTotLineInfo[i] = lineinfo;
                                        }
                                        else
                                        {
                                            // A short run without valve or near is excepted with
                                            // no clearances, and the loop moves on without placing
                                            // braces.
                                            lineinfo.bExceptBrace = true;

                                            lineinfo.dStartDist = lineinfo.dEndDist = 0;
                                            lineinfo.eStartDistType = lineinfo.eEndDistType = default(e_DIST_TYPE);

                                            listTotLineInfo[i] = lineinfo;

                                            continue;
                                        }
                                    }
                                    else if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                    {
                                        // Only runs without a dt1800 end are adjusted here. A
                                        // valve or near start shorter than 6000 is stored
                                        // unchanged.
                                        if ((lineinfo.bValveStart || lineinfo.bNearStart) && (int)lineinfo.dLength < 6000)
                                        {
                                            listTotLineInfo[i] = lineinfo;
                                        }
                                        else if (lineinfo.nEndCaliber > lineinfoNext.nStartCaliber)
                                        {
                                            // When the caliber shrinks into the short next run,
                                            // this run takes a dNearDist dt600 end and the next
                                            // run gets no start clearance.
                                            lineinfo.dEndDist = Global.dNearDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                            lineinfoNext.dStartDist = 0;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;

                                            listTotLineInfo[i + 1] = lineinfoNext;
                                        }
                                        else if (lineinfo.nEndCaliber < lineinfoNext.nStartCaliber)
                                        {
                                            // When the caliber grows into the short next run, a
                                            // run shorter than 6000 is excepted. The next run then
                                            // starts with dHorDist dt1800 after a dt600
                                            // predecessor end, or with dNearDist dt600 otherwise.
                                            if ((int)lineinfo.dLength < 6000)
                                            {
                                                if (!lineinfo.bStart && lineinfo.nLineIdx - 1 > -1 && listTotLineInfo[lineinfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600)
                                                {
                                                    lineinfo.bExceptBrace = true;

                                                    listTotLineInfo[i] = lineinfo;

                                                    lineinfoNext.dStartDist = Global.dHorDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                                    listTotLineInfo[i + 1] = lineinfoNext;

                                                    continue;
                                                }

                                                lineinfo.bExceptBrace = true;

                                                listTotLineInfo[i] = lineinfo;

                                                lineinfoNext.dStartDist = Global.dNearDist;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                                listTotLineInfo[i + 1] = lineinfoNext;

                                                continue;
                                            }

                                            // A run of 6000 or more with a growing caliber keeps
                                            // its braces but ends without a clearance, and the
                                            // next run starts with a dNearDist dt600 brace.
                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                            lineinfoNext.dStartDist = Global.dNearDist;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                            listTotLineInfo[i + 1] = lineinfoNext;
                                        }
                                        else if ((int)lineinfo.dLength >= (int)lineinfoNext.dLength)
                                        {
                                            if ((int)lineinfo.dLength < 6000)
                                            {
                                                // Equal calibers, with this run at least as long as
                                                // the short next run. A dt600 start leaves this run
                                                // as it is and gives the next run a dHorDist dt1800
                                                // start.
                                                if (lineinfo.eStartDistType == e_DIST_TYPE.dt600)
                                                {
                                                    lineinfoNext.dStartDist = Global.dHorDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                                    listTotLineInfo[i] = lineinfo;
                                                    listTotLineInfo[i + 1] = lineinfoNext;
                                                }
                                                else if (!lineinfo.bStart && lineinfo.nLineIdx - 1 > -1 && listTotLineInfo[lineinfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600)
                                                {
                                                    // After a dt600 predecessor end, the run is excepted
                                                    // and the next run starts with dHorDist dt1800.
                                                    lineinfo.bExceptBrace = true;

                                                    lineinfoNext.dStartDist = Global.dHorDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                                    listTotLineInfo[i] = lineinfo;
                                                    listTotLineInfo[i + 1] = lineinfoNext;

                                                    continue;
                                                }
                                                else
                                                {
                                                    // Otherwise the next run starts with a dNearDist
                                                    // dt600 brace and this record is not written back.
                                                    // Only changes already stored for this run remain.
                                                    lineinfoNext.dStartDist = Global.dNearDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                                    listTotLineInfo[i + 1] = lineinfoNext;

                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                // A run of 6000 or more takes the dNearDist dt600
                                                // junction brace, and the next run gets no start
                                                // clearance.
                                                lineinfo.dEndDist = Global.dNearDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                                listTotLineInfo[i] = lineinfo;

                                                lineinfoNext.dStartDist = 0;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;

                                                listTotLineInfo[i + 1] = lineinfoNext;

                                                // The run after the short next run is looked at as
                                                // well. i + 2 exists because the next run does not
                                                // end the branch.
                                                st_LINE_INFO lineinfoAfter = listTotLineInfo[i + 2];

                                                if (lineinfoAfter.bValveEnd || lineinfoAfter.bNearEnd)
                                                {
                                                    double dValveLength = lineinfoAfter.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                                    // The end type becomes dt1800 either way. dEndDist
                                                    // changes to dHorDist only when the next run is
                                                    // under 6000 and the run after it has no more than
                                                    // nStandardNearDist beyond its valve or near end
                                                    // clearance. Otherwise dEndDist keeps the dNearDist
                                                    // just set. The next run is excepted in both cases.
                                                    if ((int)lineinfoNext.dLength < 6000 && (int)(lineinfoAfter.dLength - dValveLength) <= Constants.nStandardNearDist)
                                                    {
                                                        lineinfo.dEndDist = Global.dHorDist;
                                                    }

                                                    lineinfo.eEndDistType = e_DIST_TYPE.dt1800;

                                                    listTotLineInfo[i] = lineinfo;

                                                    lineinfoNext.bExceptBrace = true;

                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = 0;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;

                                                    listTotLineInfo[i + 1] = lineinfoNext;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Equal calibers, with this run shorter than the next.
                                            // A run under 6000 with a dt600 start hands a dHorDist
                                            // dt1800 start to the next run. Otherwise this run is
                                            // excepted, and the next run starts with dHorDist
                                            // dt1800 after a dt600 predecessor end, or with
                                            // dNearDist dt600 otherwise.
                                            if ((int)lineinfo.dLength < 6000)
                                            {
                                                if (lineinfo.eStartDistType == e_DIST_TYPE.dt600)
                                                {
                                                    lineinfoNext.dStartDist = Global.dHorDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                                    listTotLineInfo[i] = lineinfo;
                                                    listTotLineInfo[i + 1] = lineinfoNext;
                                                }
                                                else
                                                {
                                                    lineinfo.bExceptBrace = true;

                                                    listTotLineInfo[i] = lineinfo;

                                                    if (!lineinfo.bStart && lineinfo.nLineIdx - 1 > -1 && listTotLineInfo[lineinfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        lineinfoNext.dStartDist = Global.dHorDist;
                                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                                        listTotLineInfo[i + 1] = lineinfoNext;

                                                        continue;
                                                    }

                                                    lineinfoNext.dStartDist = Global.dNearDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                                    listTotLineInfo[i + 1] = lineinfoNext;

                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                // A run of 6000 or more ends without a clearance,
                                                // and the next run starts with a dNearDist dt600
                                                // brace.
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                lineinfoNext.dStartDist = Global.dNearDist;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                                listTotLineInfo[i + 1] = lineinfoNext;
                                            }
                                        }
                                    }

                                    bCalc = true;
                                }

                                // Records reaching this point, grouped or not, are written back,
                                // including the offset flags and group totals set during the
                                // search.
                                listTotLineInfo[i] = lineinfo;
                            }
                        }
                        else
                        {
                            // The next run ends the branch. Its length decides the case: no longer
                            // than nExceptLength, shorter than 6000, or longer. A valve or near
                            // start on this run is handled separately when the next run is long.
                            if ((int)lineinfoNext.dLength <= Constants.nExceptLength)
                            {
                                // A middle run under 6000 that follows a dt600 end is excepted.
                                // The short final run is left for its own turn.
                                if (!lineinfo.bStart && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 && (int)lineinfo.dLength < 6000)
                                {
                                    lineinfo.dEndDist = 0;
                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                    lineinfo.bExceptBrace = true;

                                    listTotLineInfo[i] = lineinfo;

                                    continue;
                                }

                                // The default is a dHorDist dt1800 end here. Then, if the short
                                // final run has a valve or near end that leaves no more than
                                // nStandardNearDist and its caliber does not shrink, this run
                                // drops its end clearance. A final run without valve or near is
                                // excepted instead.
                                lineinfo.dEndDist = Global.dHorDist;
                                lineinfo.eEndDistType = e_DIST_TYPE.dt1800;

                                if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                {
                                    double dValveLength = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                    if ((int)(lineinfoNext.dLength - dValveLength) <= Constants.nStandardNearDist && lineinfoNext.nStartCaliber >= lineinfo.nEndCaliber)
                                    {
                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;
                                    }
                                }
                                else
                                {
                                    lineinfoNext.bExceptBrace = true;

                                    listTotLineInfo[i + 1] = lineinfoNext;
                                }

                                if (lineinfo.bStart)
                                {
                                    // A valve or near branch start keeps its dt600 start clearance
                                    // and has no end clearance. Within dValveDist + 150 of its
                                    // length, it switches to one brace just past the midpoint. The
                                    // check uses dValveDist whichever of the two matched. At 6000
                                    // or more, it takes a dHorDist dt1800 end.
                                    if (lineinfo.bValveStart || lineinfo.bNearStart)
                                    {
                                        lineinfo.dStartDist = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                        lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                        if ((int)lineinfo.dLength <= (int)Global.dValveDist + 150)
                                        {
                                            lineinfo.dEndDist = lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;

                                            if ((int)lineinfo.dEndDist <= Constants.nStandardNearDist && lineinfo.nEndCaliber >= lineinfoNext.nStartCaliber)
                                            {
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                        }
                                        else if ((int)lineinfo.dLength >= 6000)
                                        {
                                            lineinfo.dEndDist = Global.dHorDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }
                                    }
                                    else if ((int)lineinfo.dLength < 6000)
                                    {
                                        // A plain branch start under 6000 gets centre types with
                                        // equal distances, each half the length plus dMinMove. For
                                        // example, a 1000 run gives 500 + dMinMove on each side.
                                        lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                        lineinfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        lineinfo.dEndDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                    }
                                }
                                else
                                {
                                    st_LINE_INFO lineinfoBefore = listTotLineInfo[i - 1];

                                    // A middle run under 6000 is also centred when it starts with
                                    // dt1800 or when its predecessor is no longer than
                                    // nExceptLength.
                                    if ((lineinfo.eStartDistType == e_DIST_TYPE.dt1800 || (int)lineinfoBefore.dLength <= Constants.nExceptLength) && (int)lineinfo.dLength < 6000)
                                    {
                                        lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                        lineinfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        lineinfo.dEndDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                    }
                                }

                                listTotLineInfo[i] = lineinfo;
                            }
                            else if ((int)lineinfoNext.dLength < 6000)
                            {
                                if ((int)lineinfo.dLength < 6000)
                                {
                                    // Both runs are shorter than 6000 and the next one ends the
                                    // branch. A valve or near start keeps its dt600 start
                                    // clearance.
                                    if (lineinfo.bValveStart || lineinfo.bNearStart)
                                    {
                                        double dValveLength = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;

                                        lineinfo.dStartDist = dValveLength;
                                        lineinfo.eStartDistType = e_DIST_TYPE.dt600;

                                        // When no more than nStandardNearDist is left after that
                                        // clearance and the caliber does not grow, the final run
                                        // is excepted and this run drops its end clearance. The
                                        // start brace then covers both runs.
                                        if ((int)(lineinfo.dLength - dValveLength) <= Constants.nStandardNearDist && lineinfoNext.nStartCaliber <= lineinfo.nEndCaliber)
                                        {
                                            lineinfoNext.dStartDist = 0;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfoNext.dEndDist = 0;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;

                                            lineinfoNext.bExceptBrace = true;

                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;
                                        }
                                        else
                                        {
                                            // Otherwise the final run gets a single centre brace,
                                            // unless a valve or near end overrides its end
                                            // distance just below.
                                            lineinfoNext.dStartDist = lineinfoNext.dLength / 2 + Constants.dMinMove;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                            lineinfoNext.dEndDist = lineinfoNext.dLength / 2 + Constants.dMinMove;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                        }

                                        if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                        {
                                            // The clearance chosen here depends on lineinfoNext's
                                            // bValveEnd.
                                            lineinfoNext.dEndDist = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }

                                        listTotLineInfo[i] = lineinfo;
                                        listTotLineInfo[i + 1] = lineinfoNext;
                                    }
                                    else
                                    {
                                        // A middle run that follows a dt600 end is excepted and
                                        // cleared. The final run keeps the clearances it already
                                        // had.
                                        if (!lineinfo.bStart && i - 1 > -1 && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 && (int)lineinfo.dLength < 6000)
                                        {
                                            lineinfo.dStartDist = 0;
                                            lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                            lineinfo.bExceptBrace = true;

                                            listTotLineInfo[i] = lineinfo;

                                            continue;
                                        }

                                        if (lineinfo.nEndCaliber == lineinfoNext.nStartCaliber)
                                        {
                                            // Equal calibers, where this run does not start with
                                            // dt600. A run at least as long as the final run takes
                                            // a dNearDist dt600 end and excepts the final run,
                                            // unless it already ends with dt1800.
                                            if (lineinfo.eStartDistType != e_DIST_TYPE.dt600)
                                            {
                                                if ((int)lineinfo.dLength >= (int)lineinfoNext.dLength)
                                                {
                                                    if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                                    {
                                                        lineinfo.dStartDist = 0;
                                                        lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                        lineinfo.dEndDist = Global.dNearDist;
                                                        lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                                        lineinfoNext.bExceptBrace = true;
                                                    }

                                                    // A valve or near end on the final run cancels that
                                                    // exception. If the final run has no more than
                                                    // nStandardNearDist beyond its end clearance, this
                                                    // run is excepted and the final run keeps only its
                                                    // end brace.
                                                    if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                                    {
                                                        lineinfoNext.bExceptBrace = false;

                                                        double dValveLength = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                                        if ((int)(lineinfoNext.dLength - dValveLength) <= Constants.nStandardNearDist)
                                                        {
                                                            lineinfo.dStartDist = 0;
                                                            lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                            lineinfo.dEndDist = 0;
                                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                            lineinfo.bExceptBrace = true;

                                                            lineinfoNext.dStartDist = 0;
                                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                            lineinfoNext.dEndDist = dValveLength;
                                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;

                                                            listTotLineInfo[i] = lineinfo;
                                                            listTotLineInfo[i + 1] = lineinfoNext;

                                                            continue;
                                                        }

                                                        // Otherwise this run is centred, and the back
                                                        // distance is the remainder, so the two distances
                                                        // add up to the length. For example, a 1000 run
                                                        // gives a front of 500 + dMinMove and a back of 500
                                                        // - dMinMove.
                                                        lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                                        lineinfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                                        lineinfo.dEndDist = lineinfo.dLength - lineinfo.dStartDist;
                                                        lineinfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                                        lineinfoNext.dStartDist = 0;
                                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                        lineinfoNext.dEndDist = dValveLength;
                                                        lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                                    }

                                                    listTotLineInfo[i] = lineinfo;
                                                    listTotLineInfo[i + 1] = lineinfoNext;
                                                }
                                                else if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                                {
                                                    // When this run is shorter than the final run, a
                                                    // valve or near end on the final run is handled the
                                                    // same way as in the longer case above.
                                                    double dValveLength = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                                    if ((int)(lineinfoNext.dLength - dValveLength) <= Constants.nStandardNearDist)
                                                    {
                                                        lineinfo.dStartDist = 0;
                                                        lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                        lineinfo.dEndDist = 0;
                                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                        lineinfo.bExceptBrace = true;

                                                        lineinfoNext.dStartDist = 0;
                                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                        lineinfoNext.dEndDist = dValveLength;
                                                        lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;

                                                        listTotLineInfo[i] = lineinfo;
                                                        listTotLineInfo[i + 1] = lineinfoNext;

                                                        continue;
                                                    }

                                                    lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                                    lineinfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                                    lineinfo.dEndDist = lineinfo.dLength - lineinfo.dStartDist;
                                                    lineinfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = dValveLength;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                                else
                                                {
                                                    // Without one, this run is excepted and the final
                                                    // run starts with a dNearDist dt600 brace.
                                                    lineinfo.bExceptBrace = true;

                                                    lineinfoNext.dStartDist = Global.dNearDist;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;
                                                    lineinfoNext.dEndDist = 0;
                                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                    listTotLineInfo[i] = lineinfo;
                                                    listTotLineInfo[i + 1] = lineinfoNext;

                                                    continue;
                                                }
                                            }
                                        }
                                        else if (lineinfo.nEndCaliber > lineinfoNext.nStartCaliber)
                                        {
                                            // With a shrinking caliber, this run takes a dNearDist
                                            // dt600 end and the final run is excepted. A valve or
                                            // near end on the final run instead centres this run
                                            // and keeps the final run's end brace.
                                            if (lineinfo.eStartDistType != e_DIST_TYPE.dt600)
                                            {
                                                lineinfo.dStartDist = 0;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                lineinfo.dEndDist = Global.dNearDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                                lineinfoNext.bExceptBrace = true;

                                                if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                                {
                                                    lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                                    lineinfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                                    lineinfo.dEndDist = lineinfo.dLength - lineinfo.dStartDist;
                                                    lineinfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;

                                                    lineinfoNext.bExceptBrace = false;
                                                }

                                                listTotLineInfo[i] = lineinfo;
                                                listTotLineInfo[i + 1] = lineinfoNext;
                                            }
                                        }
                                        else
                                        {
                                            // With a growing caliber, a dt600 start on this run is
                                            // reset to dNearDist and its end is cleared. A valve
                                            // or near end on the final run then gets its own end
                                            // clearance.
                                            if (lineinfo.eStartDistType == e_DIST_TYPE.dt600)
                                            {
                                                lineinfo.dStartDist = Global.dNearDist;
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                                {
                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                            }
                                            else if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                            {
                                                double dValveLength = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                                // The final run has no more than nStandardNearDist
                                                // beyond its end clearance, so its end brace covers
                                                // this run, which is excepted.
                                                if ((int)(lineinfoNext.dLength - dValveLength) <= Constants.nStandardNearDist)
                                                {
                                                    lineinfo.dStartDist = 0;
                                                    lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfo.dEndDist = 0;
                                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                    lineinfo.bExceptBrace = true;

                                                    lineinfoNext.dStartDist = 0;
                                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    lineinfoNext.dEndDist = dValveLength;
                                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;

                                                    listTotLineInfo[i] = lineinfo;
                                                    listTotLineInfo[i + 1] = lineinfoNext;

                                                    continue;
                                                }

                                                lineinfo.dStartDist = lineinfo.dLength / 2 + Constants.dMinMove;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                                lineinfo.dEndDist = lineinfo.dLength - lineinfo.dStartDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                                lineinfoNext.dStartDist = 0;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                lineinfoNext.dEndDist = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                            else
                                            {
                                                // Without valve or near on either side, this run is
                                                // excepted and the final run starts with a dNearDist
                                                // dt600 brace and no end clearance.
                                                lineinfo.dStartDist = 0;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                lineinfo.bExceptBrace = true;

                                                lineinfoNext.dStartDist = Global.dNearDist;
                                                lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;
                                                lineinfoNext.dEndDist = 0;
                                                lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;
                                            }

                                            listTotLineInfo[i] = lineinfo;
                                            listTotLineInfo[i + 1] = lineinfoNext;
                                        }
                                    }
                                }
                                else
                                {
                                    // This run is 6000 or more and the final run is shorter than
                                    // 6000. A valve or near start is set first, and then the
                                    // calibers decide the junction.
                                    if (lineinfo.bValveStart || lineinfo.bNearStart)
                                    {
                                        lineinfo.dStartDist = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                        lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                                    }

                                    // With equal calibers, this run takes a dNearDist dt600 end
                                    // and the final run is excepted, unless this run already ends
                                    // with dt1800. A valve or near end on the final run keeps that
                                    // run braced instead.
                                    if (lineinfo.nEndCaliber == lineinfoNext.nStartCaliber)
                                    {
                                        if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                        {
                                            lineinfo.dEndDist = Global.dNearDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                                            lineinfoNext.bExceptBrace = true;
                                        }

                                        if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                        {
                                            lineinfoNext.bExceptBrace = false;

                                            double dValveLength = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                            // If little is left beyond the final run's end
                                            // clearance, this run ends without a clearance.
                                            // Otherwise it ends with dHorDist dt1800, and the
                                            // final run gets only its valve or near end brace.
                                            if ((int)(lineinfoNext.dLength - dValveLength) <= Constants.nStandardNearDist)
                                            {
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;
                                            }
                                            else
                                            {
                                                lineinfo.dEndDist = Global.dHorDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            }

                                            lineinfoNext.dStartDist = 0;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfoNext.dEndDist = dValveLength;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                    }
                                    else if (lineinfo.nEndCaliber > lineinfoNext.nStartCaliber)
                                    {
                                        // With a shrinking caliber, this run ends with dNearDist
                                        // dt600 when the final run is longer than nExceptLength,
                                        // and with dHorDist dt1800 otherwise. The final run is
                                        // excepted unless it has a valve or near end.
                                        if ((int)lineinfoNext.dLength > Constants.nExceptLength)
                                        {
                                            lineinfo.dEndDist = Global.dNearDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            lineinfo.dEndDist = Global.dHorDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }

                                        lineinfoNext.dStartDist = 0;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                        lineinfoNext.dEndDist = 0;
                                        lineinfoNext.eEndDistType = e_DIST_TYPE.dt0;

                                        // The exception is set first and undone below when the
                                        // final run has a valve or near end. In that case this run
                                        // switches to a dHorDist dt1800 end.
                                        lineinfoNext.bExceptBrace = true;

                                        if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                        {
                                            lineinfo.dEndDist = Global.dHorDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt1800;

                                            lineinfoNext.dStartDist = 0;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfoNext.dEndDist = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;

                                            lineinfoNext.bExceptBrace = false;
                                        }
                                    }
                                    else
                                    {
                                        // With a growing caliber, this run ends without a
                                        // clearance and the final run starts with a dNearDist
                                        // dt600 brace. A valve or near end on the final run then
                                        // decides this run's end the same way as in the equal
                                        // case.
                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                        lineinfoNext.dStartDist = Global.dNearDist;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                        if (lineinfoNext.bValveEnd || lineinfoNext.bNearEnd)
                                        {
                                            double dValveLength = lineinfoNext.bValveEnd ? Global.dValveDist : Global.dNearDist;

                                            if ((int)(lineinfoNext.dLength - dValveLength) <= Constants.nStandardNearDist)
                                            {
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;
                                            }
                                            else
                                            {
                                                lineinfo.dEndDist = Global.dHorDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt1800;
                                            }

                                            lineinfoNext.dStartDist = 0;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                            lineinfoNext.dEndDist = dValveLength;
                                            lineinfoNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                    }

                                    listTotLineInfo[i] = lineinfo;
                                    listTotLineInfo[i + 1] = lineinfoNext;
                                }
                            }
                            else if (lineinfo.bValveStart || lineinfo.bNearStart)
                            {
                                // The final run is at least 6000 and this run has a valve or near
                                // start. If no more than nStandardNearDist is left after the start
                                // clearance, the final run starts with no clearance and ends with
                                // dHorDist dt1800.
                                double dValveLength = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;

                                if ((int)(lineinfo.dLength - dValveLength) <= Constants.nStandardNearDist)
                                {
                                    lineinfoNext.dStartDist = 0;
                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                    lineinfoNext.dEndDist = Global.dHorDist;
                                    lineinfoNext.eEndDistType = e_DIST_TYPE.dt1800;

                                    listTotLineInfo[i + 1] = lineinfoNext;

                                    lineinfo.dEndDist = 0;
                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;
                                }
                                else if ((int)lineinfo.dLength >= 6000)
                                {
                                    // For a valve or near start run of 6000 or more, the longer
                                    // run takes the dNearDist dt600 junction brace, following the
                                    // same caliber rules as the plain case below.
                                    if (lineinfo.nEndCaliber == lineinfoNext.nStartCaliber)
                                    {
                                        if ((int)lineinfo.dLength >= (int)lineinfoNext.dLength)
                                        {
                                            if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                            {
                                                lineinfo.dEndDist = Global.dNearDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                            }

                                            listTotLineInfo[i] = lineinfo;
                                        }
                                        else
                                        {
                                            lineinfoNext.dStartDist = Global.dNearDist;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                            listTotLineInfo[i + 1] = lineinfoNext;

                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                            listTotLineInfo[i] = lineinfo;
                                        }
                                    }
                                    else if (lineinfo.nEndCaliber > lineinfoNext.nStartCaliber)
                                    {
                                        if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                        {
                                            lineinfo.dEndDist = Global.dNearDist;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }

                                        listTotLineInfo[i] = lineinfo;
                                    }
                                    else
                                    {
                                        lineinfoNext.dStartDist = Global.dNearDist;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                        listTotLineInfo[i + 1] = lineinfoNext;

                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                        listTotLineInfo[i] = lineinfo;
                                    }
                                }
                                else if ((int)lineinfo.eEndDistType == 0)
                                {
                                    // A shorter valve or near start without an end type leaves the
                                    // final run to start a fresh dHorDist dt1800 spacing.
                                    lineinfoNext.dStartDist = Global.dHorDist;
                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                    listTotLineInfo[i + 1] = lineinfoNext;
                                }
                            }
                            else
                            {
                                // A plain middle run under 6000 that follows a dt600 end is
                                // excepted, and the long final run starts with dHorDist dt1800.
                                if (!lineinfo.bStart && (int)lineinfo.dLength < 6000 && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600)
                                {
                                    lineinfo.dEndDist = 0;
                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                    lineinfo.bExceptBrace = true;

                                    listTotLineInfo[i] = lineinfo;

                                    lineinfoNext.dStartDist = Global.dHorDist;
                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                    listTotLineInfo[i + 1] = lineinfoNext;

                                    continue;
                                }

                                if (lineinfo.nEndCaliber == lineinfoNext.nStartCaliber)
                                {
                                    // With equal calibers, a run of 6000 or more, or one without a
                                    // dt600 start, shares the junction with the final run by
                                    // length. If the final run is longer and this run is under
                                    // 6000, this run is excepted.
                                    if (lineinfo.eStartDistType != e_DIST_TYPE.dt600 || (int)lineinfo.dLength >= 6000)
                                    {
                                        if ((int)lineinfo.dLength >= (int)lineinfoNext.dLength)
                                        {
                                            if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                            {
                                                lineinfo.dEndDist = Global.dNearDist;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                            }

                                            listTotLineInfo[i] = lineinfo;
                                        }
                                        else
                                        {
                                            lineinfoNext.dStartDist = Global.dNearDist;
                                            lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                            listTotLineInfo[i + 1] = lineinfoNext;

                                            if ((int)lineinfo.dLength < 6000)
                                            {
                                                lineinfo.dStartDist = 0;
                                                lineinfo.eStartDistType = e_DIST_TYPE.dt0;
                                                lineinfo.dEndDist = 0;
                                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                                lineinfo.bExceptBrace = true;

                                                listTotLineInfo[i] = lineinfo;

                                                continue;
                                            }

                                            lineinfo.dEndDist = 0;
                                            lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                            listTotLineInfo[i] = lineinfo;
                                        }
                                    }
                                    else
                                    {
                                        // A run under 6000 that starts with dt600 leaves the final
                                        // run to start with dHorDist dt1800.
                                        lineinfoNext.dStartDist = Global.dHorDist;
                                        lineinfoNext.eStartDistType = e_DIST_TYPE.dt1800;

                                        listTotLineInfo[i + 1] = lineinfoNext;
                                    }
                                }
                                else if (lineinfo.nEndCaliber > lineinfoNext.nStartCaliber)
                                {
                                    // With a shrinking caliber, this run takes the dNearDist dt600
                                    // end unless it already has dt1800. With a growing caliber,
                                    // the final run takes a dNearDist dt600 start instead.
                                    if (lineinfo.eEndDistType != e_DIST_TYPE.dt1800)
                                    {
                                        lineinfo.dEndDist = Global.dNearDist;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }

                                    listTotLineInfo[i] = lineinfo;
                                }
                                else
                                {
                                    lineinfoNext.dStartDist = Global.dNearDist;
                                    lineinfoNext.eStartDistType = e_DIST_TYPE.dt600;

                                    listTotLineInfo[i + 1] = lineinfoNext;

                                    lineinfo.dEndDist = 0;
                                    lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                    listTotLineInfo[i] = lineinfo;
                                }
                            }

                            // Every path of this branch that does not continue early leads to
                            // placement for this run.
                            bCalc = true;
                        }
                    }
                    else
                    {
                        // This run ends its branch. Its start and end clearances are fixed here,
                        // and the first run of the following branch may get a dt1800 start.
                        double dNextDist = 0;

                        int nOffsetNextLineIdx = -1;

                        bool bOffesetNext = false;

                        st_LINE_INFO lineinfoOffsetStart = new st_LINE_INFO();

                        // If the previous record closed an offset group, the group's total and its
                        // head record are looked up. The head index was stored when that record's
                        // braces were placed in the previous iteration.
                        if (i > 0 && listTotLineInfo[i - 1].bOffsetNextLine == true)
                        {
                            bOffesetNext = true;

                            dNextDist = listTotLineInfo[i - 1].dOffsetTotLength;

                            nOffsetNextLineIdx = listTotLineInfo[i - 1].nOffsetPrevLineIdx;

                            lineinfoOffsetStart = listTotLineInfo[nOffsetNextLineIdx];
                        }

                        // Valve or near starts are restored first, for the same reason as at the
                        // top of this loop.
                        if (lineinfo.bValveStart || lineinfo.bNearStart)
                        {
                            lineinfo.dStartDist = lineinfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                            lineinfo.eStartDistType = e_DIST_TYPE.dt600;
                        }
                        else
                        {
                            // A short end run with no valve or near at either end is excepted and
                            // skipped without any placement.
                            if(!lineinfo.bValveStart && !lineinfo.bNearStart && !lineinfo.bValveEnd && !lineinfo.bNearEnd &&
                                (int)lineinfo.dLength <= Constants.nExceptLength)
                            {
                                lineinfo.dStartDist = 0;
                                lineinfo.eStartDistType = e_DIST_TYPE.dt0;

                                lineinfo.bExceptBrace = true;

                                listTotLineInfo[i] = lineinfo;

                                continue;
                            }
                            else if (lineinfo.bStart && !lineinfo.bValveStart && !lineinfo.bNearStart || 
                                (i > 0 && listTotLineInfo[i - 1].bExceptBrace && (int)listTotLineInfo[i - 1].dLength <= Constants.nExceptLength && listTotLineInfo[i -1].bStart && !listTotLineInfo[i - 1].bValveStart && !listTotLineInfo[i - 1].bNearStart ||
                                (i > 0 && (int)listTotLineInfo[i - 1].dLength > Constants.nExceptLength && (int)listTotLineInfo[i - 1].dLength < 6000 && (listTotLineInfo[i - 1].bValveStart || listTotLineInfo[i - 1].bNearStart) ||
                                (i > 1 && listTotLineInfo[i - 1].bExceptBrace && (int)listTotLineInfo[i - 1].dLength < 6000 && listTotLineInfo[i - 2].eEndDistType == e_DIST_TYPE.dt600 && lineinfo.eStartDistType != e_DIST_TYPE.dt600 ||
                                bOffesetNext && dNextDist < 6000 && (lineinfoOffsetStart.eStartDistType == e_DIST_TYPE.dt600 || lineinfoOffsetStart.eStartDistType == e_DIST_TYPE.dt1800)))))
                            {
                                // This dHorDist dt1800 start applies when the run starts its own
                                // branch. It also applies when the previous run is an excepted
                                // short plain branch start, a valve or near start between
                                // nExceptLength and 6000, or an excepted run under 6000 after a
                                // dt600 end. Finally, it applies when the run follows an offset
                                // group shorter than 6000 whose head starts with dt600 or dt1800.
                                lineinfo.dStartDist = Global.dHorDist;
                                lineinfo.eStartDistType = e_DIST_TYPE.dt1800;
                            }
                        }

                        lineinfo.bEnd = true;

                        // A valve or near end takes its dt600 distance. Other ends take dHorDist
                        // dt1800 when the run is 6000 or more, and no clearance otherwise.
                        if (lineinfo.bValveEnd || lineinfo.bNearEnd)
                        {
                            lineinfo.dEndDist = lineinfo.bValveEnd ? Global.dValveDist : Global.dNearDist;
                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;
                        }

                        if (lineinfo.eEndDistType != e_DIST_TYPE.dt600)
                        {
                            if ((int)lineinfo.dLength >= 6000)
                            {
                                lineinfo.dEndDist = Global.dHorDist;
                                lineinfo.eEndDistType = e_DIST_TYPE.dt1800;
                            }
                            else
                            {
                                if(!lineinfo.bValveStart && !lineinfo.bNearStart)
                                {
                                    // A short end run, or a non-start run without a start type
                                    // that follows a dt600 end, is excepted. This path only
                                    // applies when the run has no valve or near start.
                                    if ((int)lineinfo.dLength <= Constants.nExceptLength || ((int)lineinfo.eStartDistType == 0 && !lineinfo.bStart && listTotLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600))
                                    {
                                        lineinfo.dEndDist = 0;
                                        lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                                        lineinfo.bExceptBrace = true;

                                        listTotLineInfo[i] = lineinfo;

                                        continue;
                                    }
                                }

                                lineinfo.dEndDist = 0;
                                lineinfo.eEndDistType = e_DIST_TYPE.dt0;

                            }
                        }
                        listTotLineInfo[i] = lineinfo;

                        // The next record, if any, begins a new branch. It gets a dHorDist dt1800
                        // start when it is longer than nExceptLength, unless this run has a valve
                        // or near start.
                        if(i < listTotLineInfo.Count - 1)
                        {
                            st_LINE_INFO lineinfoTemp = new st_LINE_INFO();

                            lineinfoTemp = listTotLineInfo[i + 1];

                            if (!lineinfo.bValveStart && !lineinfo.bNearStart && (int)lineinfoTemp.dLength > Constants.nExceptLength)
                            {
                                lineinfoTemp.dStartDist = Global.dHorDist;
                                lineinfoTemp.eStartDistType = e_DIST_TYPE.dt1800;

                                listTotLineInfo[i + 1] = lineinfoTemp;
                            }
                        }

                        bCalc = true;
                    }
                }

                // Placement. ptStartPoint and dAngle are set from the unit line each brace lands
                // on, and they feed GetSettingPosition.
                Point3d ptStartPoint = new Point3d();
                double dAngle = 0;

                if (bCalc == true)
                {
                    // The front values default to this record, but for a closing line they are
                    // replaced by the group head's values. The back values always come from this
                    // record.
                    double dFrontDistTemp = lineinfo.dStartDist;
                    double dBackDistTemp = lineinfo.dEndDist;

                    e_DIST_TYPE eFrontDistTypeTemp = lineinfo.eStartDistType;
                    e_DIST_TYPE eBackDistTypeTemp = lineinfo.eEndDistType;

                    double dTotLength = lineinfo.dLength;

                    // dOffsetPrevLength becomes the head length, and dOffsetTotalLength becomes
                    // the head plus the bOffset jog pieces. For a record outside a group both stay
                    // 0, which turns the jog checks below off.
                    double dOffsetPrevLength = 0;
                    double dOffsetTotalLength = 0;

                    bool bValveStartTemp = lineinfo.bValveStart;
                    bool bNearStartTemp = lineinfo.bNearStart;
                    bool bValveEndTemp = lineinfo.bValveEnd;
                    bool bNearEndTemp = lineinfo.bNearEnd;
                    bool bStartTemp = lineinfo.bStart;
                    bool bEndTemp = lineinfo.bEnd;

                    // nStartLineIdx is the first record of the span being braced: i itself, or the
                    // group head.
                    int nStartLineIdx = i;

                    if (lineinfo.bOffsetNextLine == true)
                    {
                        int j = i;
                        // The walk goes back from the closing line, adding each jog piece to the
                        // total until it meets the head flagged bOffsetPrevLine.
                        while (j >= 0)
                        {
                            j = j - 1;

                            if (listTotLineInfo[j].bOffsetPrevLine == true)
                            {
                                dOffsetPrevLength = listTotLineInfo[j].dLength;

                                dOffsetTotalLength += dOffsetPrevLength;

                                // The head's index is stored on the closing record, where the next
                                // record's branch-end logic and the brace loops read it.
                                lineinfo.nOffsetPrevLineIdx = nStartLineIdx = j;

                                dTotLength += listTotLineInfo[j].dLength;

                                dFrontDistTemp = listTotLineInfo[j].dStartDist;
                                eFrontDistTypeTemp = listTotLineInfo[j].eStartDistType;

                                bValveStartTemp = listTotLineInfo[j].bValveStart;
                                bNearStartTemp = listTotLineInfo[j].bNearStart;
                                bStartTemp = listTotLineInfo[j].bStart;

                                // When the head follows an excepted middle run and is longer than
                                // dNearDist - 100, the front brace is pulled to 300 before the
                                // head's end. For example, a 900 head gets a front of 600. The
                                // type is dt600 below dNearDist + 300 and dt1800 below dHorDist +
                                // 300.
                                if (j - 1 >= 0 && listTotLineInfo[j - 1].bEnd == false && listTotLineInfo[j - 1].bExceptBrace == true && (int)listTotLineInfo[j].dLength > (int)Global.dNearDist - 100)
                                {
                                    if ((int)listTotLineInfo[j].dLength < (int)Global.dNearDist + 300)
                                    {
                                        dFrontDistTemp = (listTotLineInfo[j].dLength) - 300;

                                        eFrontDistTypeTemp = e_DIST_TYPE.dt600;
                                    }
                                    else if ((int)listTotLineInfo[j].dLength < (int)Global.dHorDist + 300)
                                    {
                                        dFrontDistTemp = (listTotLineInfo[j].dLength) - 300;

                                        eFrontDistTypeTemp = e_DIST_TYPE.dt1800;
                                    }
                                    else if(!bValveStartTemp && !bNearStartTemp && bStartTemp)
                                    {
                                        // A longer plain head that starts its branch gets dHorDist
                                        // instead. In every case of this branch, the clamp check
                                        // below is skipped.
                                        dFrontDistTemp = Global.dHorDist;

                                        eFrontDistTypeTemp = e_DIST_TYPE.dt1800;
                                    }
                                    break;
                                }

                                if (dFrontDistTemp > 0)
                                {
                                    // If the front brace plus 150 does not fit inside the head or
                                    // the group, it moves just past the head's midpoint. For
                                    // example, a 500 head with a 600 front gives 250.001.
                                    if ((int)dOffsetPrevLength < (int)dFrontDistTemp + 150 || (int)dTotLength < (int)dFrontDistTemp + 150)
                                    {
                                        dFrontDistTemp = ((dOffsetPrevLength) / 2) + 0.001;
                                    }
                                }

                                break;
                            }

                            dTotLength += listTotLineInfo[j].dLength;

                            if (listTotLineInfo[j].bOffset == true)
                            {
                                dOffsetTotalLength += listTotLineInfo[j].dLength;
                            }
                        }

                        // j is the head index here. The head takes the chosen front values, and
                        // both head and closing line carry the group total.
                        st_LINE_INFO lineinfoOffsetPrev = listTotLineInfo[j];

                        lineinfoOffsetPrev.dStartDist = dFrontDistTemp;
                        lineinfoOffsetPrev.eStartDistType = eFrontDistTypeTemp;

                        lineinfoOffsetPrev.dOffsetTotLength = lineinfo.dOffsetTotLength = dTotLength;

                        listTotLineInfo[j] = lineinfoOffsetPrev;
                        listTotLineInfo[i] = lineinfo;
                    }

                    double dPos = 0;
                    double dUnitPos = 0;
                    double dTemp = 0;

                    // Spans of 6000 or more get several braces. Shorter spans get one brace in one
                    // of the two branches further below.
                    if ((int)dTotLength >= 6000)
                    {
                        // The span count rounds up. For example, with a hypothetical dHorMaxLength
                        // of 4000, a 10000 span gives 2 remainder 2000, so 3 spans.
                        int nBranceCnt = (int)dTotLength / (int)Global.dHorMaxLength;

                        if ((int)dTotLength % (int)Global.dHorMaxLength > 0)
                        {
                            nBranceCnt++;
                        }

                        double dTempPos = dTotLength / nBranceCnt;

                        if (nBranceCnt > 1)
                        {
                            // With more than one span, the even spacing is passed through
                            // Global.IntCeiling with -2. A single span keeps the exact length.
                            dTempPos = Global.IntCeiling(dTotLength / nBranceCnt, -2);
                        }

                        // Brace points are one more than spans, so 3 spans give 4 points, counting
                        // the points at the front and back distances.
                        int nBraceCnt = nBranceCnt + 1;

                        // A valve or near end on a closing run of 650 or less moves the back brace
                        // just past that run's midpoint.
                        if ((bValveEndTemp || bNearEndTemp) && (int)listTotLineInfo[lineinfo.nLineIdx].dLength <= 650)
                        {
                            dBackDistTemp = listTotLineInfo[lineinfo.nLineIdx].dLength / 2 + Constants.dMinMove;
                        }

                        bool bChangeLen = false;

                        // An odd point count is recounted over the length between front and back
                        // braces. For example, with dHorMaxLength 4000, 12100 gives 4 spans and 5
                        // points. With 600 at each end, 10900 needs only 3 spans, so the spacing
                        // is rebuilt over the interior and counted from the front brace.
                        if (nBraceCnt >= 3 && nBraceCnt % 2 == 1)
                        {
                            int nReCalCnt = (int)(dTotLength - dFrontDistTemp - dBackDistTemp) / (int)Global.dHorMaxLength;

                            if ((int)(dTotLength - dFrontDistTemp - dBackDistTemp) % (int)Global.dHorMaxLength > 0)
                            {
                                nReCalCnt++;
                            }

                            if (nBraceCnt > nReCalCnt + 1)
                            {
                                nBranceCnt = nReCalCnt;

                                bChangeLen = true;

                                dTempPos = Global.IntCeiling((dTotLength - dFrontDistTemp - dBackDistTemp) / nBranceCnt, -2);

                                nBraceCnt = nBranceCnt + 1;
                            }
                        }

                        // bReCal records that spacing is counted from the front brace rather than
                        // from the span start.
                        lineinfo.bReCal = bChangeLen;

                        // This loop only checks the planned positions, and the placement loop
                        // below recomputes them. A middle position that falls inside the group's
                        // jog is moved, and a position whose gap plus 300 on either side would
                        // exceed dHorMaxLength adds one span.
                        for (int j = 0; j < nBraceCnt; j++)
                        {
                            if (j == 0)
                            {
                                dPos = dFrontDistTemp;
                            }
                            else if (j == nBraceCnt - 1)
                            {
                                dPos = dTotLength - dBackDistTemp;
                            }
                            else // 중간 거리값 설정 부분//
                            {
                                if (bChangeLen)
                                {
                                    dPos = dFrontDistTemp + (dTempPos * j);
                                }
                                else
                                {
                                    dPos = dTempPos * j;
                                }
                            }

                            if (nBraceCnt > 2 && (int)dPos >= (int)dOffsetPrevLength && (int)dPos <= (int)dOffsetTotalLength && (int)dPos > 0)
                            {
                                // For example, with spacing 3000 and a point 900 before the jog's
                                // end, 3000 + 1200 is compared with dHorMaxLength.
                                if((int)dTempPos + (dOffsetTotalLength - dPos + 300) > (int)Global.dHorMaxLength ||
                                    (int)dTempPos + (dPos - dOffsetPrevLength + 300) > (int)Global.dHorMaxLength)
                                {
                                    if(j == 0)
                                    {
                                        // A first point in the jog moves the front brace just past
                                        // the head's midpoint. If the interior then divides
                                        // evenly, the loop continues with the next position and no
                                        // span is added.
                                        dFrontDistTemp = listTotLineInfo[lineinfo.nOffsetPrevLineIdx].dLength / 2 + Constants.dMinMove;
                                        nBranceCnt = (int)(dTotLength - dFrontDistTemp - dBackDistTemp) / (int)Global.dHorMaxLength;

                                        if ((int)(dTotLength - dFrontDistTemp - dBackDistTemp) % (int)Global.dHorMaxLength <= 0)
                                        {
                                            continue;
                                        }
                                    }
                                    else if(j == nBraceCnt - 1)
                                    {
                                        // The last point in the jog moves the back brace just past
                                        // the closing line's midpoint, with the same even-division
                                        // test.
                                        dBackDistTemp = listTotLineInfo[lineinfo.nLineIdx].dLength / 2 + Constants.dMinMove;

                                        nBranceCnt = (int)(dTotLength - dFrontDistTemp - dBackDistTemp) / (int)Global.dHorMaxLength;

                                        if ((int)(dTotLength - dFrontDistTemp - dBackDistTemp) % (int)Global.dHorMaxLength <= 0)
                                        {
                                            continue;
                                        }
                                    }

                                    // One extra span is added and the spacing is rebuilt,
                                    // interior-based or whole-span depending on bChangeLen. Only
                                    // the first position that triggers this counts, because the
                                    // loop stops right after.
                                    nBranceCnt++;

                                    if(bChangeLen)
                                    {
                                        dTempPos = Global.IntCeiling((dTotLength - dFrontDistTemp - dBackDistTemp) / nBranceCnt, -2);
                                    }
                                    else
                                    {
                                        dTempPos = dTotLength / nBranceCnt;

                                        if (nBranceCnt > 1)
                                        {
                                            dTempPos = Global.IntCeiling(dTotLength / nBranceCnt, -2);
                                        }
                                    }
                                    nBraceCnt = nBranceCnt + 1;

                                    break;
                                }
                            }
                        }

                        // The record's braces start at the current end of listBrace. Their final
                        // number is nRealBraceCnt, which counts only the braces actually added.
                        lineinfo.nBraceStartIdx = listBrace.Count;
                        lineinfo.nBraceCnt = nBraceCnt;

                        // Positions are measured from the start of the braced span. Even and odd j
                        // place braces the same way but differ in fallback offsets and type rules.
                        for (int j = 0; j < nBraceCnt; j++)
                        {
                            st_BRACE_SET_INFO braceinfo = new st_BRACE_SET_INFO();

                            braceinfo.strAreaName = Global.strLocation;

                            if (j == 0)
                            {
                                dPos = dFrontDistTemp;
                            }
                            else if (j == nBraceCnt - 1)
                            {
                                dPos = dTotLength - dBackDistTemp;
                            }
                            else // 중간 거리값 설정 부분//
                            {
                                if (bChangeLen)
                                {
                                    dPos = dFrontDistTemp + dTempPos * j;
                                }
                                else
                                {
                                    dPos = dTempPos * j;
                                }
                            }

                            // With no front type there is no brace at the front point, so the
                            // first brace placed is the one at j equal to 1.
                            if (j == 0 && (int)eFrontDistTypeTemp == 0)
                            {
                                continue;
                            }
                            else if (j == nBraceCnt - 1 && (int)eBackDistTypeTemp == 0)
                            {
                                // With no back type, no brace is added at the end. Instead the
                                // last brace in the list is stretched to the span end and marked
                                // as the line's last brace. If that brace already ends another
                                // line, nothing is changed.
                                braceinfo = listBrace[listBrace.Count - 1];

                                if(braceinfo.bLineLastBrace == true)
                                {
                                    break;
                                }

                                // The back distance is measured from the previous point. For
                                // example, without bChangeLen at j equal to 3 with spacing 3000,
                                // the previous point is 6000 and the back distance is the total
                                // minus 6000.
                                if (j == 1)
                                {
                                    braceinfo.dBackDist = dTotLength - dFrontDistTemp;
                                }
                                else if(bChangeLen)
                                {
                                    braceinfo.dBackDist = dTotLength - (dFrontDistTemp + (j - 1) * dTempPos);
                                }
                                else
                                {
                                    braceinfo.dBackDist = dTotLength - (j - 1) * dTempPos ;
                                }

                                // A four-way brace, or a brace with the default type, closing the
                                // line is marked bVerticalEnd.
                                if (braceinfo.eBraceType == e_BRACE_TYPE.FourWayBrace || (int)braceinfo.eBraceType == 0)
                                {
                                    braceinfo.bVerticalEnd = true;
                                }

                                braceinfo.bLineLastBrace = true;

                                listBrace[listBrace.Count - 1] = braceinfo;

                                break;
                            }

                            // Inner braces get dtNormal. Only the first and last braces carry the
                            // front and back clearance types, along with their valve or near
                            // marks.
                            braceinfo.eStartDistType = e_DIST_TYPE.dtNormal;
                            braceinfo.eEndDistType = e_DIST_TYPE.dtNormal;

                            if (j == 0)
                            {

                                if (bValveStartTemp)
                                {
                                    braceinfo.bValveBrace = true;
                                }
                                else if (bNearStartTemp)
                                {
                                    braceinfo.bNearBrace = true;
                                }

                                braceinfo.eStartDistType = eFrontDistTypeTemp;
                            }
                            else if (j == nBraceCnt - 1)
                            {
                                if (bValveEndTemp)
                                {
                                    braceinfo.bValveBrace = true;
                                }
                                else if (bNearEndTemp)
                                {
                                    braceinfo.bNearBrace = true;
                                }

                                braceinfo.eEndDistType = eBackDistTypeTemp;
                            }

                            // Even positions: j equal to 0, 2, 4 and so on.
                            if(j % 2 == 0)
                            {
                                int nLineIdx = i;

                                double dLength = 0;
                                double dPosTemp = dPos;

                                int nOffsetIdx = nStartLineIdx;

                                bool bInsert = false;

                                // In an offset group, segment lengths are summed from the head
                                // until they reach dPos. If the point lands in a non-jog run,
                                // nLineIdx becomes that run and dPosTemp the distance into it. For
                                // example, with a 3000 head, a 200 jog and dPos 5000, the point is
                                // 1800 into the closing run.
                                while(lineinfo.bOffsetNextLine)
                                {
                                    dLength += listTotLineInfo[nOffsetIdx].dLength;

                                    if((int)dLength >= (int)dPos)
                                    {
                                        // A point landing on a jog piece is moved onto the head or
                                        // the closing run. It goes 300 from the shared joint, or
                                        // just past the midpoint when that run is under 400.
                                        // bInsert records the move.
                                        if (listTotLineInfo[nOffsetIdx].bOffset)
                                        {
                                            // A branch-start head no longer than dHorDist always
                                            // takes the point. Otherwise the last brace goes to
                                            // the closing run.
                                            if (bStartTemp && listTotLineInfo[lineinfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                            {
                                                nLineIdx = nStartLineIdx;

                                                if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength - 300;
                                                }
                                            }
                                            else if (j == nBraceCnt - 1)
                                            {
                                                nLineIdx = i;

                                                if((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dPosTemp = 300;
                                                }
                                            }
                                            else if (System.Math.Abs(dPos - listTotLineInfo[nStartLineIdx].dLength) > System.Math.Abs(dTotLength - listTotLineInfo[i].dLength - dPos))
                                            {
                                                // Otherwise the point moves to whichever side is
                                                // nearer. For example, with a 3000 head, a 200 jog,
                                                // a 4000 closing run and dPos 3100, both distances
                                                // are 100, so the head wins and the point goes to
                                                // 2700.
                                                nLineIdx = i;

                                                dPosTemp = 300;

                                                if((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                                }
                                            }
                                            else
                                            {
                                                nLineIdx = nStartLineIdx;

                                                dPosTemp = listTotLineInfo[nLineIdx].dLength - 300;

                                                if((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                                }
                                            }

                                            bInsert = true;

                                            break;
                                        }
                                        else
                                        {
                                            nLineIdx = nOffsetIdx;

                                            dLength -= listTotLineInfo[nLineIdx].dLength;

                                            break;
                                        }
                                    }

                                    nOffsetIdx++;

                                    dPosTemp = dPos - dLength;
                                }

                                // nIdx is the position this brace will take in listBrace. The
                                // lookups of the previous brace rely on it.
                                braceinfo.nIdx = listBrace.Count;

                                if (j == 0)
                                {
                                    // For the first brace on the closing line of a group, dPosTemp
                                    // is measured from that line's start, so dLength is added back
                                    // to measure from the group start.
                                    if(nLineIdx == i && lineinfo.bOffsetNextLine == true)
                                    {
                                        braceinfo.dFrontDist = dPosTemp + dLength;
                                    }
                                    else
                                    {
                                        braceinfo.dFrontDist = dPosTemp;
                                    }

                                    if(bChangeLen)
                                    {
                                        braceinfo.dBackDist = dTempPos;
                                    }
                                    else
                                    {
                                        // Without bChangeLen the next point sits at one spacing
                                        // from the span start. For example, spacing 3000 with a
                                        // front of 600 leaves a back distance of 2400.
                                        braceinfo.dBackDist = dTempPos - braceinfo.dFrontDist;
                                    }
                                }
                                else
                                {
                                    // Inner braces start from the previous brace's back distance
                                    // and reach one spacing forward.
                                    braceinfo.dFrontDist = listBrace[listBrace.Count - 1].dBackDist;
                                    braceinfo.dBackDist = dTempPos;
                                }

                                if (j == nBraceCnt - 1)
                                {
                                    // The front distances of this line's placed braces add up to
                                    // the last placed brace's position. The final gap is the total
                                    // minus that sum minus the back distance. For example, 10000 -
                                    // (600 + 3000 + 3000) - 600 gives 2800.
                                    double dRealLength = 0;

                                    // 앞쪽 스타트부터 실제 설치되는 거리, 배수 not 필드값//

                                    for(int k = 0; k < lineinfo.nRealBraceCnt; k++)
                                    {
                                        dRealLength += listBrace[k + lineinfo.nBraceStartIdx].dFrontDist;
                                    }

                                    braceinfo.dFrontDist = dTotLength - dRealLength - dBackDistTemp;
                                    braceinfo.dBackDist = dBackDistTemp;

                                    if(listBrace.Count - 1 > -1)
                                    {
                                        st_BRACE_SET_INFO braceInfoPrev = new st_BRACE_SET_INFO();

                                        // The previous brace's back distance is synced to the
                                        // final gap unless that brace already closes another line.
                                        if(listBrace[listBrace.Count - 1].bLineLastBrace == false)
                                        {
                                            braceInfoPrev = listBrace[listBrace.Count - 1];

                                            braceInfoPrev.dBackDist = braceinfo.dFrontDist;


                                            listBrace[listBrace.Count - 1] = braceInfoPrev;
                                        }
                                    }
                                }

                                // When the point was moved off a jog, the distances shift by the
                                // move. For example, moving from 3100 to 2700 on the head removes
                                // 400 from the front and adds 400 to the back.
                                if (j > 0 & bInsert)
                                {
                                    braceinfo.bMove = true;

                                    if (nLineIdx == nStartLineIdx)
                                    {
                                        if (dFrontDistTemp == 0)
                                        {
                                            braceinfo.dFrontDist -= dPos - dPosTemp;
                                            braceinfo.dBackDist += dPos - dPosTemp;
                                        }
                                        else
                                        {

                                            braceinfo.dFrontDist = listBrace[braceinfo.nIdx - 1].dBackDist - (dPos - dPosTemp);
                                            braceinfo.dBackDist += dPos - dPosTemp;
                                        }

                                    }
                                    else
                                    {
                                        // A move onto the closing run shifts forward. The new
                                        // position dLength + dPosTemp, for example 3200 + 300, is
                                        // 400 past 3100, so the front gains 400 and the back loses
                                        // it.
                                        braceinfo.dFrontDist = dLength + dPosTemp - dPos + listBrace[braceinfo.nIdx - 1].dBackDist;
                                        braceinfo.dBackDist -= dLength + dPosTemp - dPos;
                                    }

                                    // The previous brace's back distance is matched to the new
                                    // front, except for j equal to 1 when there is no front
                                    // distance.
                                    if (j > 1 || j == 1 && dFrontDistTemp > 0)
                                    {
                                        st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                        braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                        braceinfoTemp.dBackDist = braceinfo.dFrontDist;

                                        listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                    }
                                }

                                // nLineIdx and dPosTemp are passed to GetUnitLineIndex. Its result
                                // is used as a listUnitLine index, dUnitPos as the distance along
                                // that unit line, and dTemp as an extra shift. A negative result
                                // places no brace for this point.
                                nUnitLineIdx = GetUnitLineIndex(braceinfo, nLineIdx, dPosTemp, out dUnitPos, out dTemp);

                                if (nUnitLineIdx >= 0)
                                {
                                    braceinfo.nUnitLineIdx = nUnitLineIdx;
                                    braceinfo.nLineIdx = nLineIdx;

                                    Line line = listUnitLine[nUnitLineIdx].line;

                                    ptStartPoint = ((Curve)line).StartPoint;
                                    dAngle = line.Angle;

                                    dPos = dUnitPos;


                                    // If the previous brace was moved and sits on the same run, or
                                    // elsewhere in this group, this brace starts from its back
                                    // distance, and the previous brace's bMove is cleared.
                                    if (braceinfo.nIdx > 0)
                                    {
                                        if (listBrace[braceinfo.nIdx - 1].bMove)
                                        {
                                            if (listBrace[braceinfo.nIdx - 1].nLineIdx == braceinfo.nLineIdx ||
                                                ((listBrace[braceinfo.nIdx - 1].nLineIdx != braceinfo.nLineIdx) && lineinfo.bOffsetNextLine && (listBrace[braceinfo.nIdx - 1].nLineIdx >= lineinfo.nOffsetPrevLineIdx)))
                                            {
                                                st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                                braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                                braceinfo.dFrontDist = braceinfoTemp.dBackDist;


                                                braceinfoTemp.bMove = false;

                                                listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                            }
                                        }
                                    }


                                    // A nonzero dTemp shifts this brace forward by that amount,
                                    // with the previous back distance growing by the same amount.
                                    // For the first brace, dFrontDistTemp becomes dUnitPos, which
                                    // the remaining positions then use.
                                    if ((int)dTemp != 0)
                                    {
                                        if (j == 0)
                                        {
                                            dFrontDistTemp = dUnitPos;
                                        }

                                        braceinfo.dFrontDist += dTemp;
                                        braceinfo.dBackDist -= dTemp;
                                        braceinfo.bMove = true;

                                        if (braceinfo.nIdx > 0 && listBrace[braceinfo.nIdx - 1].bLineLastBrace == false)
                                        {
                                            st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                            braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                            braceinfoTemp.dBackDist += dTemp;

                                            listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                        }
                                    }

                                    // Even positions are four-way when the span starts at a valve
                                    // or near point, has a dt600 or empty front type, or was
                                    // recounted. With an odd point count and a dt1800 back type
                                    // they are horizontal. For instance, a dt1800-to-dt1800 span
                                    // of 5 points types even positions horizontal and odd ones
                                    // four-way.
                                    if (bValveStartTemp || bNearStartTemp || (eFrontDistTypeTemp == e_DIST_TYPE.dt600 || eFrontDistTypeTemp == e_DIST_TYPE.dt0) || 
                                        (bChangeLen == true))
                                    {
                                        braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;
                                        braceinfo.nVerBraceIdx = nVerBraceIdx++;
                                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                        braceinfo.nFourBraceIdx = nFourBraceIdx++;
                                    }
                                    else if (nBraceCnt % 2 == 1)
                                    {
                                        if (eBackDistTypeTemp == e_DIST_TYPE.dt600 || (int)eBackDistTypeTemp == 0)
                                        {
                                            braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;
                                            braceinfo.nVerBraceIdx = nVerBraceIdx++;
                                            braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                            braceinfo.nFourBraceIdx = nFourBraceIdx++;
                                        }
                                        else
                                        {
                                            braceinfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                            braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                        }
                                    }
                                    else if (j == nBraceCnt - 1 &&
                                        (eBackDistTypeTemp == e_DIST_TYPE.dt600 || (int)eBackDistTypeTemp == 0 ||
                                        (eBackDistTypeTemp == e_DIST_TYPE.dt1800 && listBrace[listBrace.Count - 1].eBraceType == e_BRACE_TYPE.FourWayBrace &&
                                        (int)(braceinfo.dFrontDist + braceinfo.dBackDist) > Global.dHorMaxLength)))
                                    {
                                        // The last even position of an even count is four-way for
                                        // a dt600 or empty back type. It is also four-way for a
                                        // dt1800 back after a four-way brace when its gap exceeds
                                        // dHorMaxLength.
                                        braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;
                                        braceinfo.nVerBraceIdx = nVerBraceIdx++;
                                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                        braceinfo.nFourBraceIdx = nFourBraceIdx++;
                                    }
                                    else
                                    {
                                        braceinfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                    }


                                    // The last brace is marked bLineLastBrace. If it is
                                    // horizontal, a preceding four-way brace, or one with the
                                    // default type, gets bVerticalEnd.
                                    if (j == nBraceCnt - 1)
                                    {
                                        if (listBrace.Count - 1 > -1)
                                        {
                                            st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                            braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                            braceinfo.bLineLastBrace = true;

                                            if (braceinfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                            {
                                                if (listBrace[braceinfo.nIdx - 1].eBraceType == 0 || listBrace[braceinfo.nIdx - 1].eBraceType == e_BRACE_TYPE.FourWayBrace)
                                                {
                                                    braceinfoTemp.bVerticalEnd = true;

                                                    listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                                }
                                            }
                                        }
                                    }

                                    // The final point is dUnitPos along the unit line from its
                                    // StartPoint at that line's angle. The name, angle and caliber
                                    // of the brace come from GetBraceDir, based on the unit line's
                                    // layer.
                                    braceinfo.pt3dBrace = GetSettingPosition(dAngle, dPos, ptStartPoint, e_BRACE_TERMINAL_POSITION.start);
                                    braceinfo.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, braceinfo.eBraceType, dAngle, out braceinfo.dBraceAngle, out braceinfo.strCaliber);



                                    listBrace.Add(braceinfo);

                                    // nRealBraceCnt counts only braces that reached listBrace, and
                                    // the final-gap sum depends on it.
                                    lineinfo.nRealBraceCnt++;
                                }
                            }
                            else
                            {
                                // Odd positions map onto the group the same way, except that for
                                // the head and last-brace cases a run shorter than 400 uses its
                                // length minus 100 instead of its midpoint.
                                int nLineIdx = i;

                                double dLength = 0;
                                double dPosTemp = dPos;

                                int nOffsetIdx = nStartLineIdx;

                                bool bInsert = false;

                                while (lineinfo.bOffsetNextLine)
                                {
                                    dLength += listTotLineInfo[nOffsetIdx].dLength;

                                    if ((int)dLength >= (int)dPos)
                                    {
                                        if (listTotLineInfo[nOffsetIdx].bOffset)
                                        {
                                            if (bStartTemp && listTotLineInfo[lineinfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                            {
                                                nLineIdx = nStartLineIdx;

                                                if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength - 100;
                                                }
                                                else
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength - 300;
                                                }
                                            }
                                            else if (j == nBraceCnt - 1)
                                            {
                                                nLineIdx = i;

                                                if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                {
                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength - 100;
                                                }
                                                else
                                                {
                                                    dPosTemp = 300;
                                                }
                                            }
                                            else
                                            {
                                                if((int)System.Math.Abs(dPos - listTotLineInfo[nStartLineIdx].dLength) > (int)System.Math.Abs(dTotLength - listTotLineInfo[i].dLength - dPos))
                                                {
                                                    nLineIdx = i;

                                                    dPosTemp = 300;

                                                    if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                    {
                                                        dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                                    }
                                                }
                                                else
                                                {
                                                    nLineIdx = nStartLineIdx;

                                                    dPosTemp = listTotLineInfo[nLineIdx].dLength - 300;

                                                    if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                                    {
                                                        dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                                    }
                                                }
                                            }

                                            bInsert = true;

                                            break;
                                        }
                                        else
                                        {
                                            nLineIdx = nOffsetIdx;

                                            dLength -= listTotLineInfo[nLineIdx].dLength;

                                            break;
                                        }
                                    }

                                    nOffsetIdx++;

                                    dPosTemp = dPos - dLength;
                                }


                                braceinfo.nIdx = listBrace.Count;
                                if (braceinfo.nIdx - 1 > -1)
                                {
                                    // A second brace that follows a horizontal brace is marked
                                    // bVerticalStart.
                                    if (j == 1 && listBrace[braceinfo.nIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        braceinfo.bVerticalStart = true;
                                    }
                                }


                                // With no front distance, odd braces take the spacing on both
                                // sides. Otherwise they start from the previous brace's back
                                // distance, or from the front distance when the list is empty.
                                if (dFrontDistTemp == 0)
                                {
                                    braceinfo.dFrontDist = dTempPos;
                                    braceinfo.dBackDist = dTempPos;
                                }
                                else
                                {

                                    if (braceinfo.nIdx - 1 > -1)
                                    {
                                        braceinfo.dFrontDist = listBrace[braceinfo.nIdx - 1].dBackDist;
                                    }
                                    else
                                    {
                                        braceinfo.dFrontDist = dFrontDistTemp;
                                    }

                                    braceinfo.dBackDist = dTempPos;
                                }

                                // The last odd brace gets its valve or near mark here, and its
                                // front gap is computed from the placed braces like the even case.
                                if (j == nBraceCnt - 1)
                                {
                                    if (bValveEndTemp)
                                    {
                                        braceinfo.bValveBrace = true;
                                    }
                                    else if (bNearEndTemp)
                                    {
                                        braceinfo.bNearBrace = true;
                                    }

                                    double dRealLength = 0;

                                    // 앞쪽 스타트부터 실제 설치되는 거리, 배수 not 필드값//

                                    for (int k = 0; k < lineinfo.nRealBraceCnt; k++)
                                    {
                                        dRealLength += listBrace[k + lineinfo.nBraceStartIdx].dFrontDist;
                                    }


                                    braceinfo.dFrontDist = dTotLength - dRealLength - dBackDistTemp;
                                    braceinfo.dBackDist = dBackDistTemp;

                                    if(braceinfo.nIdx - 1 > -1)
                                    {
                                        st_BRACE_SET_INFO braceInfoPrev = new st_BRACE_SET_INFO();

                                        if (listBrace[braceinfo.nIdx - 1].bLineLastBrace == false)
                                        {
                                            braceInfoPrev = listBrace[braceinfo.nIdx - 1];

                                            braceInfoPrev.dBackDist = braceinfo.dFrontDist;


                                            listBrace[braceinfo.nIdx - 1] = braceInfoPrev;
                                        }

                                    }
                                }

                                if (j > 0 & bInsert)
                                {
                                    braceinfo.bMove = true;
                                    if (nLineIdx == nStartLineIdx)
                                    {
                                        if (dFrontDistTemp == 0)
                                        {
                                            braceinfo.dFrontDist -= dPos - dPosTemp;
                                            braceinfo.dBackDist += dPos - dPosTemp;
                                        }
                                        else
                                        {
                                            braceinfo.dFrontDist = listBrace[braceinfo.nIdx - 1].dBackDist - (dPos - dPosTemp);
                                            braceinfo.dBackDist += dPos - dPosTemp;
                                        }
                                    }
                                    else
                                    {
                                        // A move onto another run with no front distance sets the
                                        // front to the new absolute position dLength + dPosTemp.
                                        if(dFrontDistTemp == 0)
                                        {
                                            braceinfo.dFrontDist = dLength + dPosTemp;
                                            braceinfo.dBackDist -= dLength + dPosTemp - dPos;
                                        }
                                        else
                                        {
                                            braceinfo.dFrontDist = dLength + dPosTemp - dPos + listBrace[braceinfo.nIdx - 1].dBackDist;
                                            braceinfo.dBackDist -= dLength + dPosTemp - dPos;
                                        }
                                    }

                                    if (j > 1 || j == 1 && dFrontDistTemp > 0)
                                    {
                                        st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                        braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                        braceinfoTemp.dBackDist = braceinfo.dFrontDist;

                                        listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                    }
                                }

                                nUnitLineIdx = GetUnitLineIndex(braceinfo, nLineIdx, dPosTemp, out dUnitPos, out dTemp);
                                if (nUnitLineIdx >= 0)
                                {
                                    braceinfo.nUnitLineIdx = nUnitLineIdx;
                                    braceinfo.nLineIdx = nLineIdx;

                                    Line line = listUnitLine[nUnitLineIdx].line;

                                    ptStartPoint = ((Curve)line).StartPoint;
                                    dAngle = line.Angle;

                                    dPos = dUnitPos;

                                    if (braceinfo.nIdx > 0)
                                    {
                                        if (listBrace[braceinfo.nIdx - 1].bMove)
                                        {
                                            if (listBrace[braceinfo.nIdx - 1].nLineIdx == braceinfo.nLineIdx ||
                                                ((listBrace[braceinfo.nIdx - 1].nLineIdx != braceinfo.nLineIdx) && lineinfo.bOffsetNextLine && (listBrace[braceinfo.nIdx - 1].nLineIdx >= lineinfo.nOffsetPrevLineIdx)))
                                            {
                                                st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                                braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                                braceinfo.dFrontDist = braceinfoTemp.dBackDist;

                                                braceinfoTemp.bMove = false;

                                                listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                            }
                                        }
                                    }


                                    if ((int)dTemp != 0)
                                    {
                                        braceinfo.dFrontDist += dTemp;
                                        braceinfo.dBackDist -= dTemp;
                                        braceinfo.bMove = true;

                                        if (braceinfo.nIdx > 0 && listBrace[braceinfo.nIdx - 1].bLineLastBrace == false)
                                        {
                                            st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                            braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                            braceinfoTemp.dBackDist += dTemp;

                                            listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                        }
                                    }

                                    // Odd positions in spans that start at a valve, near, dt600 or
                                    // empty front, or that were recounted, are horizontal. The
                                    // exception is the last point, which is four-way under the
                                    // same back-type rule as the even case.
                                    if (bValveStartTemp || bNearStartTemp || (eFrontDistTypeTemp == e_DIST_TYPE.dt600 || eFrontDistTypeTemp == e_DIST_TYPE.dt0) ||
                                            bChangeLen == true)
                                    {
                                        if (j == nBraceCnt - 1)
                                        {

                                            if (eBackDistTypeTemp == e_DIST_TYPE.dt600 || (int)eBackDistTypeTemp == 0 ||
                                                (eBackDistTypeTemp == e_DIST_TYPE.dt1800 && listBrace[listBrace.Count - 1].eBraceType == e_BRACE_TYPE.FourWayBrace &&
                                                (int)(braceinfo.dFrontDist + braceinfo.dBackDist) > Global.dHorMaxLength))
                                            {
                                                braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;
                                                braceinfo.nVerBraceIdx = nVerBraceIdx++;
                                                braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                                braceinfo.nFourBraceIdx = nFourBraceIdx++;
                                            }
                                            else
                                            {
                                                braceinfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                                braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                            }
                                        }
                                        else
                                        {
                                            braceinfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                                            braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                        }
                                    }
                                    else if (nBraceCnt % 2 == 0)
                                    {
                                        // The next record is read only when one exists. An empty
                                        // record stands in otherwise, so the short-final-run test
                                        // cannot pass.
                                        st_LINE_INFO lineinfoTemp = new st_LINE_INFO();

                                        if (i + 1 < listTotLineInfo.Count)
                                        {
                                            lineinfoTemp = listTotLineInfo[i + 1];
                                        }

                                        // With an even point count, an odd position is four-way
                                        // for a dt600 or empty back. It is also four-way for a
                                        // dt1800 front when the back is dt1800 too, when the line
                                        // ends its branch, or when the next run is a short branch
                                        // end.
                                        if (eBackDistTypeTemp == e_DIST_TYPE.dt600 || (int)eBackDistTypeTemp == 0 ||
                                            ((eFrontDistTypeTemp == e_DIST_TYPE.dt1800 && eBackDistTypeTemp == e_DIST_TYPE.dt1800) ||
                                            (eFrontDistTypeTemp == e_DIST_TYPE.dt1800 && lineinfo.bEnd == true) ||
                                            (eFrontDistTypeTemp == e_DIST_TYPE.dt1800 && lineinfo.bEnd == false && (int)lineinfoTemp.dLength <= Constants.nExceptLength && lineinfoTemp.bEnd == true)))
                                        {
                                            braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;

                                            braceinfo.nVerBraceIdx = nVerBraceIdx++;
                                            braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                            braceinfo.nFourBraceIdx = nFourBraceIdx++;
                                        }
                                        else
                                        {
                                            braceinfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                            braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                        }
                                    }
                                    else if (bValveStartTemp || bNearStartTemp || eFrontDistTypeTemp == e_DIST_TYPE.dt600 || (int)eFrontDistTypeTemp == 0 ||
                                            (int)eBackDistTypeTemp == 0 || eBackDistTypeTemp == e_DIST_TYPE.dt600)
                                    {
                                        // With an odd point count, any valve, near, dt600 or empty
                                        // type at either end makes the position horizontal.
                                        // Otherwise it is four-way, which completes the
                                        // alternation.
                                        braceinfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                    }
                                    else
                                    {
                                        braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;

                                        braceinfo.nVerBraceIdx = nVerBraceIdx++;
                                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                                        braceinfo.nFourBraceIdx = nFourBraceIdx++;
                                    }



                                    if (j == nBraceCnt - 1)
                                    {
                                        if (braceinfo.nIdx - 1 > -1)
                                        {
                                            st_BRACE_SET_INFO braceinfoPrev = new st_BRACE_SET_INFO();

                                            braceinfoPrev = listBrace[braceinfo.nIdx - 1];

                                            braceinfo.bLineLastBrace = true;

                                            if (braceinfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                            {
                                                if (listBrace[braceinfo.nIdx - 1].eBraceType == 0 || listBrace[braceinfo.nIdx - 1].eBraceType == e_BRACE_TYPE.FourWayBrace)
                                                {
                                                    braceinfoPrev.bVerticalEnd = true;

                                                    listBrace[braceinfo.nIdx - 1] = braceinfoPrev;
                                                }
                                            }
                                        }
                                    }

                                    braceinfo.pt3dBrace = GetSettingPosition(dAngle, dPos, ptStartPoint, e_BRACE_TERMINAL_POSITION.start);
                                    braceinfo.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, braceinfo.eBraceType, dAngle, out braceinfo.dBraceAngle, out braceinfo.strCaliber);

                                    listBrace.Add(braceinfo);

                                    lineinfo.nRealBraceCnt++;
                                }

                            }
                        }
                        // The end index is inclusive. A record that placed no brace reports 0 for
                        // both indexes.
                        lineinfo.nBraceEndIdx = lineinfo.nBraceStartIdx + lineinfo.nRealBraceCnt - 1;

                        if(lineinfo.nRealBraceCnt == 0)
                        {
                            lineinfo.nBraceStartIdx = 0;
                            lineinfo.nBraceEndIdx = 0;
                        }
                    }
                    else if ((int)dTotLength > Constants.nExceptLength && (int)dTotLength < 6000)
                    {
                        // Spans longer than nExceptLength but under 6000 get one four-way brace.
                        // The cases below set where it sits and which clearance types it reports.
                        st_BRACE_SET_INFO braceinfo = new st_BRACE_SET_INFO();

                        braceinfo.strAreaName = Global.strLocation;

                        braceinfo.nIdx = listBrace.Count;

                        // A valve or near start fixes the front distance with dt600, and the back
                        // is cleared unless it is already dt600.
                        if (bValveStartTemp || bNearStartTemp)
                        {
                            if(bValveStartTemp)
                            {
                                braceinfo.bValveBrace = true;
                            }
                            else if(bNearStartTemp)
                            {
                                braceinfo.bNearBrace = true;
                            }

                            eFrontDistTypeTemp = e_DIST_TYPE.dt600;

                            if(eBackDistTypeTemp != e_DIST_TYPE.dt600)
                            {
                                dBackDistTemp = 0;
                                eBackDistTypeTemp = e_DIST_TYPE.dt0;
                            }
                        }
                        else if(!bValveStartTemp && !bNearStartTemp && bEndTemp)
                        {
                            // A plain branch end without a dt600 front moves the brace just past
                            // the midpoint. The back distance is the remainder, so both sides add
                            // up to the span.
                            if (eFrontDistTypeTemp != e_DIST_TYPE.dt600)
                            {
                                dFrontDistTemp = (dTotLength / 2) + 0.001;

                                eFrontDistTypeTemp = e_DIST_TYPE.dtCenter;

                                dBackDistTemp = dTotLength - dFrontDistTemp;
                                eBackDistTypeTemp = e_DIST_TYPE.dtCenter;
                            }
                        }
                        else if (bValveEndTemp || bNearEndTemp)
                        {
                            if (bValveEndTemp)
                            {
                                braceinfo.bValveBrace = true;
                            }
                            else if(bNearEndTemp)
                            {
                                braceinfo.bNearBrace = true;
                            }

                            // A valve or near end fixes the back distance with dt600.
                            dBackDistTemp = bValveEndTemp ? Global.dValveDist : Global.dNearDist;
                            eBackDistTypeTemp = e_DIST_TYPE.dt600;
                        }
                        else if (eFrontDistTypeTemp == e_DIST_TYPE.dtCenter)
                        {
                            dFrontDistTemp = (dTotLength / 2) + 0.001;

                            eFrontDistTypeTemp = e_DIST_TYPE.dtCenter;

                            dBackDistTemp = dTotLength - dFrontDistTemp;
                            eBackDistTypeTemp = e_DIST_TYPE.dtCenter;
                        }
                        else if (eFrontDistTypeTemp == e_DIST_TYPE.dt600)
                        {
                            // A dt600 front is reset to dNearDist with no back distance.
                            dFrontDistTemp = Global.dNearDist;

                            eFrontDistTypeTemp = e_DIST_TYPE.dt600;

                            dBackDistTemp = 0;
                            eBackDistTypeTemp = e_DIST_TYPE.dt0;
                        }
                        else // 즉 1800//
                        {
                            // For any remaining front type, the brace sits at the back distance
                            // from the end, and the front type becomes dt0.
                            dFrontDistTemp = dTotLength - dBackDistTemp;

                            eFrontDistTypeTemp = e_DIST_TYPE.dt0;
                        }

                        int nLineIdx = i;

                        dPos = dFrontDistTemp;

                        double dLength = 0;
                        double dPosTemp = dPos;

                        int nOffsetIdx = nStartLineIdx;

                        bool bInsert = false;

                        // A valve or near start puts the brace on the span's first record, at the
                        // clearance from its start.
                        if(bValveStartTemp || bNearStartTemp)
                        {
                            nLineIdx = nStartLineIdx;

                            dPosTemp = dFrontDistTemp;

                            braceinfo.dFrontDist = dFrontDistTemp;
                            braceinfo.dBackDist = dTotLength - braceinfo.dFrontDist;
                        }
                        else if (bValveEndTemp || bNearEndTemp)
                        {
                            // A valve or near end puts the brace on this record, measured back
                            // from its end. When that record is 650 or less, the brace goes just
                            // past its midpoint.
                            if (listTotLineInfo[nLineIdx].dLength <= 650)
                            {
                                dBackDistTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                            }

                            dPosTemp = listTotLineInfo[nLineIdx].dLength - dBackDistTemp;

                            braceinfo.dFrontDist = dTotLength - dBackDistTemp;
                            braceinfo.dBackDist = dBackDistTemp;
                        }
                        else
                        {
                            // In a group, a brace that lands on a jog moves to the nearer of head
                            // or closing run, 300 from the joint, or just past the midpoint when
                            // that run is under 400.
                            while(lineinfo.bOffsetNextLine)
                            {

                                dLength += listTotLineInfo[nOffsetIdx].dLength;

                                if ((int)dLength >= (int)dPos)
                                {
                                    if (listTotLineInfo[nOffsetIdx].bOffset)
                                    {
                                        if ((int)System.Math.Abs(dPos - listTotLineInfo[nStartLineIdx].dLength) > (int)System.Math.Abs(dTotLength - listTotLineInfo[i].dLength - dPos))
                                        {
                                            nLineIdx = i;

                                            dPosTemp = 300;

                                            if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                            {
                                                dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            nLineIdx = nStartLineIdx;

                                            dPosTemp = listTotLineInfo[nLineIdx].dLength - 300;

                                            if ((int)listTotLineInfo[nLineIdx].dLength < 400)
                                            {
                                                dPosTemp = listTotLineInfo[nLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }

                                        bInsert = true;

                                        break;
                                    }
                                    else
                                    {
                                        nLineIdx = nOffsetIdx;

                                        dLength -= listTotLineInfo[nLineIdx].dLength;

                                        break;
                                    }
                                }

                                nOffsetIdx++;

                                dPosTemp = dPos - dLength;
                            }

                            if (nStartLineIdx > 0 && nStartLineIdx == i)
                            {
                                nStartLineIdx--;
                            }

                            if(bInsert)
                            {
                                braceinfo.bMove = true;
                                if (nLineIdx == nStartLineIdx)
                                {
                                    braceinfo.dFrontDist = dPosTemp;
                                }
                                else
                                {
                                    braceinfo.dFrontDist = dLength + dPosTemp;
                                }
                                // The back distance is the span remainder, so front and back
                                // always add up to the span length.
                                braceinfo.dBackDist = dTotLength - braceinfo.dFrontDist;
                            }
                            else
                            {
                                if(lineinfo.bOffsetNextLine == false)
                                {
                                    dPosTemp = dPos;
                                }

                                braceinfo.dFrontDist = dPos;
                                braceinfo.dBackDist = dTotLength - braceinfo.dFrontDist;
                            }
                        }

                        // The single brace is four-way, the line's last brace, and vertical at
                        // both sides.
                        braceinfo.bLineLastBrace = true;

                        braceinfo.eStartDistType = eFrontDistTypeTemp;
                        braceinfo.eEndDistType = eBackDistTypeTemp;

                        braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;

                        nUnitLineIdx = GetUnitLineIndex(braceinfo, nLineIdx, dPosTemp, out dUnitPos, out dTemp);

                        // With no unit line found, no brace is added and this record is not
                        // written back, so nBraceCnt and the brace indexes stay as they were.
                        if(nUnitLineIdx < 0)
                        {
                            continue;
                        }

                        braceinfo.nUnitLineIdx = nUnitLineIdx;
                        braceinfo.nLineIdx = nLineIdx;

                        Line line = listUnitLine[nUnitLineIdx].line;

                        ptStartPoint = ((Curve)line).StartPoint;
                        dAngle = line.Angle;

                        dPos = dUnitPos;

                        braceinfo.nVerBraceIdx = nVerBraceIdx++;
                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                        braceinfo.nFourBraceIdx = nFourBraceIdx++;

                        braceinfo.bVerticalStart = braceinfo.bVerticalEnd = true;

                        // A moved previous brace on the same run or in this group hands over its
                        // back distance as this brace's front, and loses its bMove flag.
                        if (braceinfo.nIdx > 0)
                        {
                            if (listBrace[braceinfo.nIdx - 1].bMove)
                            {
                                if (listBrace[braceinfo.nIdx - 1].nLineIdx == braceinfo.nLineIdx ||
                                    ((listBrace[braceinfo.nIdx - 1].nLineIdx != braceinfo.nLineIdx) && lineinfo.bOffsetNextLine && (listBrace[braceinfo.nIdx - 1].nLineIdx >= lineinfo.nOffsetPrevLineIdx)))
                                {
                                    st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                    braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                    braceinfo.dFrontDist = braceinfoTemp.dBackDist;

                                    braceinfoTemp.bMove = false;

                                    listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                                }
                            }
                        }

                        if ((int)dTemp != 0)
                        {
                            braceinfo.dFrontDist += dTemp;
                            braceinfo.dBackDist -= dTemp;

                            braceinfo.bMove = true;

                            if (braceinfo.nIdx > 0 && listBrace[braceinfo.nIdx - 1].bLineLastBrace == false)
                            {
                                st_BRACE_SET_INFO braceinfoTemp = new st_BRACE_SET_INFO();

                                braceinfoTemp = listBrace[braceinfo.nIdx - 1];

                                braceinfoTemp.dBackDist += dTemp;

                                listBrace[braceinfo.nIdx - 1] = braceinfoTemp;
                            }
                        }

                        // The position comes from the unit line as in the multi-brace case. The
                        // brace type is fixed to four-way.
                        braceinfo.pt3dBrace = GetSettingPosition(dAngle, dPos, ptStartPoint, e_BRACE_TERMINAL_POSITION.start);
                        braceinfo.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, e_BRACE_TYPE.FourWayBrace, dAngle, out braceinfo.dBraceAngle, out braceinfo.strCaliber);

                        // The record's brace range points at the single entry about to be
                        // appended.
                        lineinfo.nBraceCnt = lineinfo.nRealBraceCnt = 1;
                        lineinfo.nBraceEndIdx = lineinfo.nBraceStartIdx = listBrace.Count;

                        listBrace.Add(braceinfo);
                    }
                    else // 650 조건//
                    {
                        // Spans no longer than nExceptLength, and any spans the earlier branches
                        // do not take, get one four-way brace at dFrontDistTemp.
                        st_BRACE_SET_INFO braceinfo = new st_BRACE_SET_INFO();
                        braceinfo.strAreaName = Global.strLocation;

                        int nLineIdx = i;

                        // In a group, the brace goes on the head when the front distance falls
                        // inside the head's length.
                        if(lineinfo.bOffsetNextLine == true)
                        {
                            if((int)dFrontDistTemp < (int)dOffsetPrevLength)
                            {
                                nLineIdx = nStartLineIdx;
                            }
                        }
                        else if(bValveStartTemp || bNearStartTemp)
                        {
                            // A valve or near start whose first segment is shorter than its
                            // clearance plus 150 moves the brace just past that segment's
                            // midpoint.
                            Line line1 = listUnitLine[lineinfo.nUnitLineFirstIdx].line;

                            double dValveLength = bValveStartTemp ? Global.dValveDist : Global.dNearDist;

                            if (line1.Length < dValveLength + 150)
                            {
                                dFrontDistTemp = line1.Length / 2 + Constants.dMinMove;
                            }
                        }
                        else if(bStartTemp)
                        {
                            // A plain branch start puts the brace just past the span's midpoint.
                            dFrontDistTemp = dTotLength / 2 + Constants.dMinMove;
                        }
                        else if(bValveEndTemp || bNearEndTemp)
                        {
                            // A valve or near end measures from the end. A last segment shorter
                            // than its clearance plus 150 moves the brace to just past that
                            // segment's midpoint, which is then measured from the span start.
                            dFrontDistTemp = dTotLength - dBackDistTemp;

                            Line line2 = listUnitLine[lineinfo.nUnitLineEndIdx].line;

                            double dValveLength = bValveEndTemp ? Global.dValveDist : Global.dNearDist;

                            if (line2.Length < dValveLength + 150)
                            {
                                dFrontDistTemp = line2.Length / 2 + Constants.dMinMove;
                            }
                        }
                        else
                        {
                            // A front distance longer than the span is pulled to just past the
                            // midpoint.
                            if(dTotLength < dFrontDistTemp)
                            {
                                dFrontDistTemp = dTotLength / 2 + Constants.dMinMove;
                            }
                        }


                        if (bValveStartTemp || bValveEndTemp)
                        {
                            braceinfo.bValveBrace = true;
                        }
                        if (bNearStartTemp || bNearEndTemp)
                        {
                            braceinfo.bNearBrace = true;
                        }

                        braceinfo.eStartDistType = eFrontDistTypeTemp;
                        braceinfo.eEndDistType = eBackDistTypeTemp;

                        // A brace within nStandardNearDist of the start of a non-start run, with a
                        // caliber that does not shrink from the previous run, marks both brace and
                        // record dt600 at the start. i - 1 is only read when the run is not a
                        // start.
                        if ((int)dFrontDistTemp <= Constants.nStandardNearDist && !lineinfo.bStart && lineinfo.nStartCaliber >= listTotLineInfo[i - 1].nEndCaliber)
                        {
                            braceinfo.eStartDistType = e_DIST_TYPE.dt600;
                            lineinfo.eStartDistType = e_DIST_TYPE.dt600;

                            listTotLineInfo[i] = lineinfo;
                        }

                        // The same applies at the end, against the next run's start caliber. i + 1
                        // exists because the run is not a branch end.
                        if((int)(dTotLength - dFrontDistTemp) <= Constants.nStandardNearDist && !lineinfo.bEnd && lineinfo.nEndCaliber >= listTotLineInfo[i + 1].nStartCaliber)
                        {
                            braceinfo.eEndDistType = e_DIST_TYPE.dt600;
                            lineinfo.eEndDistType = e_DIST_TYPE.dt600;

                            listTotLineInfo[i] = lineinfo;
                        }

                        braceinfo.bLineLastBrace = true;

                        braceinfo.eBraceType = e_BRACE_TYPE.FourWayBrace;

                        braceinfo.dFrontDist = dFrontDistTemp;
                        braceinfo.dBackDist = dTotLength - dFrontDistTemp;

                        // The brace is located by dFrontDistTemp. When no unit line is found,
                        // nothing is added and the record keeps whatever was written back earlier.
                        nUnitLineIdx = GetUnitLineIndex(braceinfo, nLineIdx, dFrontDistTemp, out dUnitPos, out dTemp);

                        if (nUnitLineIdx < 0)
                        {
                            continue;
                        }

                        braceinfo.nUnitLineIdx = nUnitLineIdx;
                        braceinfo.nLineIdx = nLineIdx;

                        Line line = listUnitLine[nUnitLineIdx].line;

                        ptStartPoint = ((Curve)line).StartPoint;
                        dAngle = line.Angle;

                        dPos = dUnitPos;

                        braceinfo.nVerBraceIdx = nVerBraceIdx++;
                        braceinfo.nHorBraceIdx = nHorBraceIdx++;
                        braceinfo.nFourBraceIdx = nFourBraceIdx++;

                        braceinfo.bVerticalStart = braceinfo.bVerticalEnd = true;

                        braceinfo.pt3dBrace = GetSettingPosition(dAngle, dPos, ptStartPoint, e_BRACE_TERMINAL_POSITION.start);
                        braceinfo.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, e_BRACE_TYPE.FourWayBrace, dAngle, out braceinfo.dBraceAngle, out braceinfo.strCaliber);

                        // Here nIdx is assigned after the position lookup, while the other
                        // branches assign it before.
                        braceinfo.nIdx = listBrace.Count;

                        lineinfo.nBraceCnt = lineinfo.nRealBraceCnt = 1;
                        lineinfo.nBraceEndIdx = lineinfo.nBraceStartIdx = listBrace.Count;

                        listBrace.Add(braceinfo);
                    }

                    // Each record marked for placement is written back with its brace range,
                    // counts and any offset links set during placement.
                    listTotLineInfo[i] = lineinfo;
                }
            }


            // Braces are stored only when at least one was placed. Otherwise any list already
            // stored for this area is emptied, so no braces from an earlier call remain.
            if (listBrace.Count > 0)
            {
                if (_dicTotBrace.ContainsKey(Global.strLocation))
                {
                    _dicTotBrace[Global.strLocation] = listBrace;
                }
                else
                {
                    _dicTotBrace.Add(Global.strLocation, listBrace);
                }
            }
            else
            {
                if (_dicTotBrace.ContainsKey(Global.strLocation))
                {
                    _dicTotBrace[Global.strLocation].Clear();
                }
            }
        }
    }

}
