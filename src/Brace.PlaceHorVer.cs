/*
 * Computes brace positions for the pipe runs of the current location (Global.strLocation) and
 * stores the results in three per-location dictionaries. A first pass turns each collection of
 * Line segments into one st_LINE_INFO record plus one st_UNIT_LINE record per segment. Along the
 * way it reads calibers from layer names, links consecutive runs into chains, marks valve, near,
 * except and connect points, and draws connect symbols. A second pass walks the line records in
 * order and decides a start and end distance and type (dt0, dt600, dt1800, dtCenter) for each,
 * often rewriting neighbouring records, and it merges short jogs between parallel runs into offset
 * groups. In the same iteration it places horizontal and vertical braces for the line or group as
 * st_BRACE_SET_INFO records in one list, whose indexes the line records keep. The first pass must
 * finish before the second, because the second indexes listUnitLine and reads the lengths and
 * flags of records that come after the current one.
 */
using System;
using System.Collections.Generic;

namespace Elletro
{
    partial class Brace
    {
        /// <summary>
        /// Every entry of list is one run of segments: its first member's start point and its last
        /// member's end point are the run's two ends, and every member is read as a Line. The four
        /// point lists are only compared against run ends with IsEqualToPoint, always with 0 as the
        /// last argument. listValvePt and listNearPt set start or end distances, listExceptPt
        /// splits a chain at a joint, and listConnectPt gets connect symbols. Nothing is returned;
        /// the results go to _dicTotLineInfo, _dicTotUnitLine and _dicTotBrace under
        /// Global.strLocation.
        /// </summary>
        public void SetBracePositionHorVer(List<ZwSoft.ZwCAD.DatabaseServices.DBObjectCollection> list, List<ZwSoft.ZwCAD.Geometry.Point3d> listValvePt, List<ZwSoft.ZwCAD.Geometry.Point3d> listNearPt, List<ZwSoft.ZwCAD.Geometry.Point3d> listExceptPt, List<ZwSoft.ZwCAD.Geometry.Point3d> listConnectPt)
        {
            // Receives every brace of this call in placement order. nBraceStartIdx, nBraceEndIdx,
            // nIdx and the GetPrevBraceIdx lookups all refer to positions in this list. Records
            // are only appended or replaced in place and never removed, so a stored position stays
            // valid for the whole call.
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
            // Holds one record per accepted run, in the order of list. The nLineIdx of each record
            // equals its position here, and the second pass relies on that whenever it reads
            // listLineInfo[nLineIdx - 1] or listLineInfo[nLineIdx + 1].
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            // Holds one record per segment of every accepted run, in segment order; the running
            // counter nUnitLineIdx is the position of each record.
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();

            // The old list objects for this location are emptied, not removed from the dictionary.
            // The new lists replace them after the first pass, so any other reference to an old
            // list sees it empty from this point on.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                _dicTotLineInfo[Global.strLocation].Clear();
            }
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                _dicTotUnitLine[Global.strLocation].Clear();
            }
            // The brace list is emptied up front as well. At the end it is either replaced by the
            // new list or, when no brace was placed, emptied again.
            if (_dicTotBrace.ContainsKey(Global.strLocation))
            {
                _dicTotBrace[Global.strLocation].Clear();
            }

            // Holds the previous run's info across iterations. It is a struct, so each change must
            // be written back into the last entry of listLineInfo to take effect.
            st_LINE_INFO stPrevLineInfo = new st_LINE_INFO();

            // Running index across all runs. A run's unit lines occupy nUnitLineFirstIdx through
            // nUnitLineEndIdx in listUnitLine: with runs of 3 and 2 segments, the first run gets
            // 0..2 and the second 3..4.
            int nUnitLineIdx = 0;

            // Shared by every connect check in this call. Each matching connect point still gets
            // ChangeBlock, but only the first point matched also gets the notice block from
            // InsertBlock; after that every check stops right after ChangeBlock.
            bool isConnectPointMeet = false;

            // First pass: each iteration handles one collection and produces at most one line
            // record.
            for (int i = 0; i < list.Count; i++)
            {
                ZwSoft.ZwCAD.DatabaseServices.DBObjectCollection DBObj = list[i];
                // The count is used to index the last member, so a collection with a single
                // segment gives the same Line as both lineFront and lineBack.
                int nUnitLineCnt = DBObj.Count;
                int nMaxCaliber = 0;
                int nMaxCaliberIdx = -1;
                ZwSoft.ZwCAD.DatabaseServices.Line lineFront = DBObj[0] as ZwSoft.ZwCAD.DatabaseServices.Line;
                ZwSoft.ZwCAD.DatabaseServices.Line lineBack = DBObj[nUnitLineCnt - 1] as ZwSoft.ZwCAD.DatabaseServices.Line;

                // The run's ends come from the first segment's start and the last segment's end,
                // so the segments are taken to lie in order along the run.
                ZwSoft.ZwCAD.Geometry.Point3d ptLVStart = lineFront.StartPoint;
                ZwSoft.ZwCAD.Geometry.Point3d ptLVEnd = lineBack.EndPoint;

                // total line length
                double dLineLength = 0.0;
                // Starts at -1 and is raised before the layer test, so it always equals the
                // segment's position in the run, even for segments that the continue below skips.
                int nCaliberIdx = -1;
                foreach (ZwSoft.ZwCAD.DatabaseServices.Line line in DBObj)
                { 
                    // The run length includes every segment, including those whose layer yields no
                    // caliber.
                    dLineLength += line.Length;
                    nCaliberIdx++;

                    #region 최대 관경 index
                    // The caliber is read from the layer name between index 3 and the first "A".
                    // For example, a layer whose 4th to 6th characters are "100" followed by "A"
                    // gives 100. Each pass reads the current segment's layer; nMaxCaliberIdx
                    // stays -1 when no name has an "A".
                    string strLayerName = line.Layer;
                    int idx = strLayerName.IndexOf("A");

                    if (idx < 0)
                    {
                        continue;
                    }
                    // Substring(3, idx - 3) needs the "A" at index 3 or later. An "A" at index 0
                    // to 2 gives a negative length and Substring throws, and a slice that is not a
                    // number makes Convert.ToInt32 throw.
                    int nCaliber = Convert.ToInt32(strLayerName.Substring(3, idx - 3));
                    // The strict comparison keeps the first segment on a tie: calibers 100, 150,
                    // 150 give nMaxCaliber 150 and nMaxCaliberIdx 1.
                    if (nCaliber > nMaxCaliber)
                    {
                        nMaxCaliber = nCaliber;
                        nMaxCaliberIdx = nCaliberIdx;
                    }
                    #endregion
                }

                #region setting line information
                st_LINE_INFO stLineInfo = new st_LINE_INFO();

                stLineInfo.strAreaName = Global.strLocation;
                // Taken before the Add at the end of this block, so it equals this record's index
                // in listLineInfo. Later code depends on listLineInfo[n].nLineIdx being n.
                stLineInfo.nLineIdx = listLineInfo.Count;
                stLineInfo.dLength = dLineLength;
                stLineInfo.ptStart = ptLVStart;
                stLineInfo.ptEnd = ptLVEnd;
                stLineInfo.nUnitLineCnt = DBObj.Count;
                // With nUnitLineCnt, this records where the run's unit lines will start in
                // listUnitLine; they are appended at the end of this block.
                stLineInfo.nUnitLineFirstIdx = nUnitLineIdx;
                stLineInfo.nUnitLineMaxCaliber = nMaxCaliber;
                stLineInfo.nUnitLineMaxCaliberIdx = nMaxCaliberIdx;

                // The start caliber comes from the first segment's layer and the end caliber from
                // the last segment's layer, using the same "A" rule as above.
                string strLVAcadLayer = lineFront.Layer;
                int nIdx = strLVAcadLayer.IndexOf("A");
                // A run whose first layer has no "A" is skipped entirely. It gets no line info and
                // no unit lines, so nLineIdx follows positions in listLineInfo, not i.
                if (nIdx >= 0)
                {
                    // Only the first segment is tested for an "A". The last segment, and below
                    // every segment of the run, are converted without a test, so each needs an "A"
                    // at index 3 or later.
                    stLineInfo.nStartCaliber = Convert.ToInt32(strLVAcadLayer.Substring(3, nIdx - 3));

                    strLVAcadLayer = lineBack.Layer;
                    nIdx = strLVAcadLayer.IndexOf("A");
                    stLineInfo.nEndCaliber = Convert.ToInt32(strLVAcadLayer.Substring(3, nIdx - 3));

                    // The first accepted run always opens a chain, with the dHorDist start and
                    // dt1800. The valve check may replace that, and the near check runs after it,
                    // so a start point found in both lists ends up with the near distance.
                    if (listLineInfo.Count == 0)
                    {
                        stLineInfo.bStart = true;
                        stLineInfo.dStartDist = Global.dHorDist;
                        stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                        foreach (ZwSoft.ZwCAD.Geometry.Point3d ptValve in listValvePt)
                        {
                            if (IsEqualToPoint(ptLVStart, ptValve, 0) == false)
                                continue;

                            stLineInfo.bValveStart = true;
                            stLineInfo.dStartDist = Global.dValveDist;
                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                            break;
                        }

                        foreach (ZwSoft.ZwCAD.Geometry.Point3d ptNear in listNearPt)
                        {
                            if (IsEqualToPoint(ptLVStart, ptNear, 0) == false)
                                continue;

                            stLineInfo.bNearStart = true;
                            stLineInfo.dStartDist = Global.dNearDist;
                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                            break;
                        }

                        // Places the connect symbol at the run's start, turned by the first
                        // segment's angle; the loop stops at the first matching connect point.
                        for (int j = 0; j < listConnectPt.Count; j++)
                        {
                            ZwSoft.ZwCAD.Geometry.Point3d ptConnect = listConnectPt[j];
                            if (IsEqualToPoint(ptLVStart, ptConnect, 0) == false)
                                continue;

                            ChangeBlock(Constants.strLayerConnectSymbol, ptConnect, lineFront.Angle, 0);

                            if (isConnectPointMeet)
                            {
                                break;
                            }

                            // The notice block goes 10000 drawing units along X from the connect
                            // point, with Z set to 0 whatever the point's own Z.
                            ZwSoft.ZwCAD.Geometry.Point3d ptBlock = new ZwSoft.ZwCAD.Geometry.Point3d(ptConnect.X + 10000, ptConnect.Y, 0);
                            InsertBlock(Constants.strLayerConnectNotice, ptBlock, 0, 0, "");
                            isConnectPointMeet = true;
                            break;
                        }
                    }
                    else
                    {
                        // A later run continues the chain only when its start equals the previous
                        // run's end. Otherwise this run opens a new chain, the previous one is
                        // closed, and the valve, near and connect checks run for both sides of the
                        // gap.
                        if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptLVStart, 0) == false)
                        {
                            stLineInfo.bStart = true;

                            stPrevLineInfo.bEnd = true;
                            // stPrevLineInfo is a copy, so bEnd reaches the list only through this
                            // write to the last entry, which is still the previous run.
                            listLineInfo[listLineInfo.Count - 1] = stPrevLineInfo;
                            // A closed previous run no longer than nExceptLength that is not
                            // itself a chain start changes the run before it. Lengths are
                            // truncated to int first, so 1000.9 compares as 1000. That earlier run
                            // then ends with dHorDist, or, if it is short too, gets the near start
                            // and no end distance.
                            if ((int)stPrevLineInfo.dLength <= Constants.nExceptLength)
                            {
                                if (stPrevLineInfo.bStart == false)
                                {
                                    // stPrevLineInfo.bStart is false here, and only the first
                                    // record and chain openers ever get bStart, so nLineIdx - 1 is
                                    // at least 0.
                                    st_LINE_INFO stTemp = listLineInfo[stPrevLineInfo.nLineIdx - 1];
                                    stTemp.dEndDist = Global.dHorDist;
                                    stTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                    if ((int)stTemp.dLength <= Constants.nExceptLength)
                                    {
                                        stTemp.dStartDist = Global.dNearDist;
                                        stTemp.eStartDistType = e_DIST_TYPE.dt600;
                                        stTemp.dEndDist = 0;
                                        stTemp.eEndDistType = e_DIST_TYPE.dt0;
                                    }
                                    listLineInfo[stPrevLineInfo.nLineIdx - 1] = stTemp;
                                }
                            }

                            // The new chain's start is checked for valve first and near second, so
                            // the near distance wins when both lists hold the point.
                            foreach (ZwSoft.ZwCAD.Geometry.Point3d ptValve in listValvePt)
                            {
                                if (IsEqualToPoint(ptLVStart, ptValve, 0) == false)
                                    continue;

                                stLineInfo.bValveStart = true;
                                stLineInfo.dStartDist = Global.dValveDist;
                                stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                break;
                            }

                            foreach (ZwSoft.ZwCAD.Geometry.Point3d ptNear in listNearPt)
                            {
                                if (IsEqualToPoint(ptLVStart, ptNear, 0) == false)
                                    continue;

                                stLineInfo.bNearStart = true;
                                stLineInfo.dStartDist = Global.dNearDist;
                                stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                break;
                            }

                            // The closed run's end is checked against valve and near points in the
                            // same order. Each match is written back at once because
                            // stPrevLineInfo is a copy.
                            foreach (ZwSoft.ZwCAD.Geometry.Point3d ptPrevValve in listValvePt)
                            {
                                if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptPrevValve, 0) == false)
                                    continue;

                                stPrevLineInfo.bValveEnd = true;
                                stPrevLineInfo.dEndDist = Global.dValveDist;
                                stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                listLineInfo[listLineInfo.Count - 1] = stPrevLineInfo;
                                break;
                            }

                            foreach (ZwSoft.ZwCAD.Geometry.Point3d ptPrevNear in listNearPt)
                            {
                                if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptPrevNear, 0) == false)
                                    continue;

                                stPrevLineInfo.bNearEnd = true;
                                stPrevLineInfo.dEndDist = Global.dNearDist;
                                stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                listLineInfo[listLineInfo.Count - 1] = stPrevLineInfo;
                                break;
                            }

                            // Same connect handling as for the first run, here at this run's
                            // start.
                            for (int j = 0; j < listConnectPt.Count; j++)
                            {
                                ZwSoft.ZwCAD.Geometry.Point3d ptConnect = listConnectPt[j];
                                if (IsEqualToPoint(ptLVStart, ptConnect, 0) == false)
                                    continue;

                                ChangeBlock(Constants.strLayerConnectSymbol, ptConnect, lineFront.Angle, 0);

                                if (isConnectPointMeet)
                                {
                                    break;
                                }

                                ZwSoft.ZwCAD.Geometry.Point3d ptBlock = new ZwSoft.ZwCAD.Geometry.Point3d(ptConnect.X + 10000, ptConnect.Y, 0);
                                InsertBlock(Constants.strLayerConnectNotice, ptBlock, 0, 0, "");
                                isConnectPointMeet = true;
                                break;
                            }

                            // The previous run's end uses the angle of the last unit line added so
                            // far. That is still the previous run's last segment, because this
                            // run's unit lines are added only at the end of the iteration.
                            for (int j = 0; j < listConnectPt.Count; j++)
                            {
                                ZwSoft.ZwCAD.Geometry.Point3d ptConnect = listConnectPt[j];
                                if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptConnect, 0) == false)
                                    continue;

                                ChangeBlock(Constants.strLayerConnectSymbol, ptConnect, listUnitLine[listUnitLine.Count - 1].line.Angle, 0);

                                if (isConnectPointMeet)
                                {
                                    break;
                                }

                                ZwSoft.ZwCAD.Geometry.Point3d ptBlock = new ZwSoft.ZwCAD.Geometry.Point3d(ptConnect.X + 10000, ptConnect.Y, 0);
                                InsertBlock(Constants.strLayerConnectNotice, ptBlock, 0, 0, "");
                                isConnectPointMeet = true;
                                break;
                            }
                        }
                        else
                        {
                            // Continuous runs are still split when their joint is an except point.
                            // Both sides get the start and end flags, but no valve, near or
                            // connect check runs for that joint.
                            foreach (ZwSoft.ZwCAD.Geometry.Point3d ptExcept in listExceptPt)
                            {
                                if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptExcept, 0) == false)
                                    continue;

                                stLineInfo.bStart = true;
                                stPrevLineInfo.bEnd = true;
                                listLineInfo[listLineInfo.Count - 1] = stPrevLineInfo;
                                // Only a short previous run that did not open its own chain goes
                                // on to the next step, which makes the run before it end with
                                // dHorDist. Every path leaves the loop after the first matching
                                // except point.
                                if ((int)stPrevLineInfo.dLength > Constants.nExceptLength)
                                {
                                    break;
                                }

                                if (stPrevLineInfo.bStart == true)
                                {
                                    break;
                                }

                                st_LINE_INFO stTemp = listLineInfo[stPrevLineInfo.nLineIdx - 1];
                                stTemp.dEndDist = Global.dHorDist;
                                stTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                listLineInfo[stPrevLineInfo.nLineIdx - 1] = stTemp;
                                break;
                            }
                        }
                    }

                    // Applies to the final collection of list only, and only when that collection
                    // was accepted; this run then closes its chain.
                    if (i == list.Count - 1)
                    {
                        stLineInfo.bEnd = true;

                        // A short final run that continues a chain changes the run before it,
                        // which is stPrevLineInfo and the last entry of the list. If that run
                        // opened its chain and is short too, it gets the near start and no end
                        // distance; otherwise its end becomes dHorDist.
                        if ((int)stLineInfo.dLength <= Constants.nExceptLength)
                        {
                            if (stLineInfo.bStart == false)
                            {
                                // 직전만 예외가 아닐때
                                if (stPrevLineInfo.bStart == true &&
                                    (int)stPrevLineInfo.dLength <= Constants.nExceptLength)
                                {
                                    stPrevLineInfo.dStartDist = Global.dNearDist;
                                    stPrevLineInfo.eStartDistType = e_DIST_TYPE.dt600;

                                    stPrevLineInfo.dEndDist = 0;
                                    stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                }
                                else
                                {
                                    stPrevLineInfo.dEndDist = Global.dHorDist;
                                    stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                }

                                listLineInfo[listLineInfo.Count - 1] = stPrevLineInfo;
                            }
                        }
                        else
                        {
                            // A final run longer than nExceptLength ends with dHorDist; the valve
                            // and near checks below may replace it.
                            stLineInfo.dEndDist = Global.dHorDist;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                        }

                        // The end point is checked for valve first and near second, so near wins
                        // when both lists hold the point.
                        foreach (ZwSoft.ZwCAD.Geometry.Point3d ptValve in listValvePt)
                        {
                            if (IsEqualToPoint(ptLVEnd, ptValve, 0) == false)
                                continue;

                            stLineInfo.bValveEnd = true;
                            stLineInfo.dEndDist = Global.dValveDist;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                            break;
                        }

                        foreach (ZwSoft.ZwCAD.Geometry.Point3d ptNear in listNearPt)
                        {
                            if (IsEqualToPoint(ptLVEnd, ptNear, 0) == false)
                                continue;

                            stLineInfo.bNearEnd = true;
                            stLineInfo.dEndDist = Global.dNearDist;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                            break;
                        }

                        for (int j = 0; j < listConnectPt.Count; j++)
                        {
                            ZwSoft.ZwCAD.Geometry.Point3d ptConnect = listConnectPt[j];
                            if (IsEqualToPoint(ptLVEnd, ptConnect, 0) == false)
                                continue;

                            // Same connect handling at the run's end, turned by the last segment's
                            // angle.
                            ChangeBlock(Constants.strLayerConnectSymbol, ptConnect, lineBack.Angle, 0);

                            if (isConnectPointMeet)
                            {
                                break;
                            }

                            ZwSoft.ZwCAD.Geometry.Point3d ptBlock = new ZwSoft.ZwCAD.Geometry.Point3d(ptConnect.X + 10000, ptConnect.Y, 0);
                            InsertBlock(Constants.strLayerConnectNotice, ptBlock, 0, 0, "");
                            isConnectPointMeet = true;
                            break;
                        }
                    }

                    // One unit-line record per segment, each with its own caliber, its global
                    // index and the index of its line record.
                    foreach (ZwSoft.ZwCAD.DatabaseServices.Line line in DBObj)
                    {
                        st_UNIT_LINE stUnitLine = new st_UNIT_LINE();

                        stUnitLine.strAreaName = Global.strLocation;
                        stUnitLine.nIdx = nUnitLineIdx;
                        stUnitLine.nLineIdx = stLineInfo.nLineIdx;
                        stUnitLine.line = line;

                        string strAcadLayer = line.Layer;
                        stUnitLine.strLayer = strAcadLayer;
                        nIdx = strAcadLayer.IndexOf("A");
                        // Unlike the caliber scan above, this conversion has no "A" check, so
                        // every segment's layer must yield a number here.
                        stUnitLine.nCaliber = Convert.ToInt32(strAcadLayer.Substring(3, nIdx - 3));

                        listUnitLine.Add(stUnitLine);

                        nUnitLineIdx++;
                    }

                    // calculate unit line count
                    stLineInfo.nUnitLineEndIdx = nUnitLineIdx - 1;

                    // Added only after every read of "the last entry" in this iteration, so until
                    // this point that entry was always the previous run.
                    listLineInfo.Add(stLineInfo);
                    // Becomes the previous run for the next iteration. A rejected collection
                    // leaves it unchanged, so the next accepted run is compared with the last
                    // accepted one.
                    stPrevLineInfo = stLineInfo;
                }
                #endregion
            }

            #region copy line info for 상수도와 관로 구분
            // The same list objects are stored here, so every write into listLineInfo during the
            // second pass is also visible through the dictionary.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                _dicTotLineInfo[Global.strLocation] = listLineInfo;
            }
            else
            {
                _dicTotLineInfo.Add(Global.strLocation, listLineInfo);
            }

            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                _dicTotUnitLine[Global.strLocation] = listUnitLine;
            }
            else
            {
                _dicTotUnitLine.Add(Global.strLocation, listUnitLine);
            }


            #endregion

            // Running counters over the whole call. In the long-line branch a horizontal brace
            // takes its number before GetUnitLineIndex decides whether the brace is added.
            int nHorCnt = 0;
            int nVerCnt = 0;
            #region Brace Calculate
            // Second pass. It decides the distances for line i and often for i+1, i+2 or a group's
            // lines, then, when bOffset is set, places the braces in the same iteration. A later
            // line therefore reads neighbour values that earlier iterations have rewritten.
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                // Decides whether braces are placed in this iteration. It stays false when the
                // line opens an offset group; that group's braces are placed when its closing line
                // is reached.
                bool bOffset = false;
                // A copy: changes take effect only when written back with listLineInfo[i] =
                // stLineInfo, which is why every continue path below writes it back first.
                st_LINE_INFO stLineInfo = listLineInfo[i];

                // 예외 라인 일 때 div 않한다.
                if (stLineInfo.bOffsetPrevLine ||
                    stLineInfo.bOffset ||
                    stLineInfo.bExceptBrace)
                {
                    // Lines already made offset members or except lines by an earlier iteration
                    // get no distances and no braces of their own.
                    continue;
                }

                if (stLineInfo.bOffsetNextLine)
                {
                    // A line that closes an offset group always places braces, and does so for the
                    // whole group.
                    bOffset = true;
                }
                #region 밸브 설치 지점과 설치지점 다음이 겹칠때
                // Valve and near starts are applied again here, because an earlier iteration may
                // have rewritten this line's start while handling its predecessor.
                if (stLineInfo.bValveStart ||
                        stLineInfo.bNearStart)
                {
                    stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                    stLineInfo.dStartDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                }
                else if ((i > 1 &&
                          listLineInfo[i - 1].bExceptBrace &&
                          listLineInfo[i - 1].dLength > Constants.nExceptLength &&
                          !stLineInfo.bValveStart &&
                          !stLineInfo.bNearStart &&
                          listLineInfo[i - 2].eEndDistType == e_DIST_TYPE.dt600 &&
                          stLineInfo.eStartDistType != e_DIST_TYPE.dt600) ||
                         (stLineInfo.bValveStart == false &&
                          stLineInfo.bNearStart == false &&
                          stLineInfo.bStart &&
                          (int)stLineInfo.dLength > Global.dHorDist) ||
                         (i > 0 && listLineInfo[i - 1].bOffsetNextLine == true &&
                          (int)listLineInfo[i - 1].dOffsetTotLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength) ||
                         (i > 0 && listLineInfo[i - 1].bOffsetNextLine == false &&
                          (int)listLineInfo[i - 1].dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength) ||
                         (i > 0 && listLineInfo[i - 1].bExceptBrace == true &&
                          (int)listLineInfo[i - 1].dLength <= Constants.nExceptLength) ||
                         (i > 0 && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dtCenter))
                {
                    // The else-if fires in six cases: the previous line is an except line longer
                    // than nExceptLength after a dt600 end; this chain start is longer than
                    // dHorDist; the previous length, or group length, modulo dVerMaxLength exceeds
                    // dHorMaxLength; the previous line is a short except line; or the previous end
                    // is dtCenter. For example, with dVerMaxLength 3000 and dHorMaxLength 2000, a
                    // previous 8500 leaves 2500 and qualifies. Even then, only lines of at least
                    // 6000 without a dt600 start get dt1800.
                    if (!(i > 1 && listLineInfo[i - 1].bStart == false && stLineInfo.bStart == false &&
                          listLineInfo[i - 2].eEndDistType == e_DIST_TYPE.dt600 && stLineInfo.eStartDistType == e_DIST_TYPE.dt600))
                    {
                        if ((int)stLineInfo.dLength >= 6000 &&
                            stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                        {
                            stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                            stLineInfo.dStartDist = Global.dHorDist;
                        }
                    }
                }
                #endregion

                #region 다음 라인이 양끝점이 아닐때
                // For lines that do not close an offset group. The branches below handle a next
                // line that continues the chain, a next line that ends it, and a line that ends
                // its own chain.
                if (stLineInfo.bOffsetNextLine == false)
                {
                    if (stLineInfo.bEnd == false)
                    {
                        // The next record; its bEnd decides which of the two following branches
                        // applies.
                        st_LINE_INFO stLineNext = listLineInfo[i + 1];
                        if (stLineNext.bEnd == false)
                        {
                            #region 다음 라인이 큰 경우
                            // The next line is longer than nOffsetLength, so no offset group can
                            // form and the distances are set directly from the two lengths and
                            // calibers.
                            if ((int)stLineNext.dLength > Constants.nOffsetLength)
                            {
                                #region 이전 라인이 Valve 또는 근접일 때
                                if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                                {
                                    stLineInfo.dStartDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt600;

                                    listLineInfo[i] = stLineInfo;
                                }
                                #endregion

                                // Next line below 6000.
                                if ((int)stLineNext.dLength < 6000)
                                {
                                    // A short line with no valve or near start becomes an except
                                    // line with zero distances. The continue skips brace placement
                                    // after writing the record back.
                                    if (stLineInfo.bValveStart == false &&
                                        stLineInfo.bNearStart == false &&
                                        (int)stLineInfo.dLength <= Constants.nExceptLength)
                                    {
                                        stLineInfo.dStartDist = 0;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                        stLineInfo.dEndDist = 0;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                        stLineInfo.bExceptBrace = true;

                                        listLineInfo[i] = stLineInfo;
                                        continue;
                                    }

                                    #region 두 라인사이의 길이가 6M 미만
                                    // Both lines are below 6000. Only a line whose start is not
                                    // already dt600 is changed.
                                    if ((int)stLineInfo.dLength < 6000)
                                    {
                                        if (stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                        {
                                            if (stLineInfo.bValveStart ||
                                                stLineInfo.bNearStart)
                                            {
                                                // With a valve or near start, dValveDist is
                                                // subtracted in both cases. If what remains is
                                                // within nStandardNearDist and the caliber does not
                                                // grow into the next line, this line gets a zero
                                                // dt600 end and the next gets no distances.
                                                // Otherwise this line has no end distance and the
                                                // next line ends with the near distance.
                                                if (stLineInfo.nEndCaliber >= stLineNext.nStartCaliber &&
                                                    (int)(stLineInfo.dLength - Global.dValveDist) <= Constants.nStandardNearDist)
                                                {
                                                    stLineInfo.dEndDist = 0;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                                    stLineNext.dStartDist = 0;
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dt0;

                                                    stLineNext.dEndDist = 0;
                                                    stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                                }
                                                else
                                                {
                                                    stLineInfo.dEndDist = 0;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                                    stLineNext.dStartDist = 0;
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dt0;

                                                    stLineNext.dEndDist = Global.dNearDist;
                                                    stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                                }

                                                listLineInfo[i] = stLineInfo;
                                                listLineInfo[i + 1] = stLineNext;
                                            }
                                            else
                                            {
                                                // Without a valve or near start the brace moves to
                                                // the joint: this line ends with the near distance
                                                // and the next starts with it, each with no distance
                                                // on its far side.
                                                stLineInfo.dStartDist = 0;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                                stLineInfo.dEndDist = Global.dNearDist;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                                listLineInfo[i] = stLineInfo;

                                                stLineNext.dStartDist = Global.dNearDist;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt600;

                                                stLineNext.dEndDist = 0;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt0;

                                                listLineInfo[i + 1] = stLineNext;
                                            }
                                        }
                                    }
                                    #endregion
                                    #region 두라인사이의 길이가 6M 이상
                                    else
                                    {
                                        // This line is 6000 or longer. An end already set to
                                        // dt1800 by an earlier iteration is kept, and then nothing
                                        // in this block changes.
                                        if (stLineInfo.eEndDistType != e_DIST_TYPE.dt1800)
                                        {
                                            // After an except line, a continuing line that has no
                                            // dt600 start gets the dHorDist start.
                                            if (stLineInfo.bStart == false &&
                                                i > 0 &&
                                                listLineInfo[i - 1].bExceptBrace == true &&
                                                stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                            {
                                                stLineInfo.dStartDist = Global.dHorDist;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                            #region 전라인보다 다음라인의 Caliber가 클 때
                                            // A caliber that shrinks into the next line ends this
                                            // line with the near distance and starts the next with
                                            // dHorDist.
                                            if (stLineInfo.nEndCaliber > stLineNext.nStartCaliber)
                                            {
                                                stLineInfo.dEndDist = Global.dNearDist;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                                stLineNext.dStartDist = Global.dHorDist;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                            #endregion
                                            #region 전라인과 다음라인의 Caliber가 같을 떄
                                            else
                                            {
                                                // Equal calibers end with the near distance and a
                                                // growing caliber with dHorDist; the next line's
                                                // start is chosen below.
                                                if (stLineInfo.nEndCaliber == stLineNext.nStartCaliber)
                                                {
                                                    stLineInfo.dEndDist = Global.dNearDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                                else
                                                {
                                                    stLineInfo.dEndDist = Global.dHorDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                                }

                                                #region 사이 길이가 최대 설치 길이보다 작거나 끝나지 않는 라인의 길이의 최대 설치 길이 보정보다 작은 경우
                                                // && binds tighter than ||. The next line starts
                                                // with the near distance either when this continuing
                                                // line is at most dHorMaxLength and the previous
                                                // line did not end dt600, or when this chain start
                                                // without valve or near has a length modulo
                                                // dVerMaxLength of at most dHorMaxLength.
                                                // listLineInfo[i - 1] is read only when bStart is
                                                // false, which the first record never is.
                                                if ((int)stLineInfo.dLength <= Global.dHorMaxLength &&
                                                    stLineInfo.bStart == false &&
                                                     listLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600 ||
                                                    ((int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength &&
                                                     stLineInfo.bStart == true &&
                                                     stLineInfo.bValveStart == false &&
                                                     stLineInfo.bNearStart == false))
                                                {
                                                    stLineNext.dStartDist = Global.dNearDist;
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                                }
                                                #endregion
                                                #region 사이 길이가 최대 설치 길이보다 크거나 끝나는 라인의 길이의 최대 설치 길이 보정보다 큰 경우
                                                else
                                                {
                                                    // Otherwise the next line gets one brace at its
                                                    // middle: a 5000 line gets start and end distances
                                                    // of 2500 plus Constants.dMinMove, both dtCenter.
                                                    stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;

                                                    stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                    stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                                }
                                                #endregion
                                            }
                                            #endregion
                                            #region 다음 라인과 다다음 라인사이 길이가 최대 설치 길이보다 작거나 끝나지 않고 다다음 라인의 길이의 최대 설치 길이 보정보다 작을 때
                                            // Looks two lines ahead. By precedence the test is
                                            // (next continues, a line after it exists, that line
                                            // ends the chain, is longer than nExceptLength and its
                                            // length modulo dVerMaxLength is at most
                                            // dHorMaxLength) or (the line after next continues,
                                            // next does not start dt600, and the same modulo test
                                            // holds). Either way the next line loses its start
                                            // distance and ends with the near distance.
                                            if (stLineNext.bEnd == false &&
                                                stLineNext.nLineIdx + 1 < listLineInfo.Count &&
                                                listLineInfo[stLineNext.nLineIdx + 1].bEnd &&
                                                (int)listLineInfo[stLineNext.nLineIdx + 1].dLength > Constants.nExceptLength &&
                                                (int)listLineInfo[stLineNext.nLineIdx + 1].dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                                listLineInfo[stLineNext.nLineIdx + 1].bEnd == false &&
                                                stLineNext.eStartDistType != e_DIST_TYPE.dt600 &&
                                                (int)listLineInfo[stLineNext.nLineIdx + 1].dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength)
                                            {
                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;

                                                stLineNext.dEndDist = Global.dNearDist;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                            #endregion

                                            // The next line is written back only when this line's
                                            // end was not already dt1800; this line itself is
                                            // written back in either case.
                                            listLineInfo[i + 1] = stLineNext;
                                        }

                                        listLineInfo[i] = stLineInfo;
                                    }
                                    #endregion
                                }
                                #region 다음라인의 길이가 6M 이상
                                else
                                {
                                    #region 사이길이가 6M 미만인 경우
                                    if ((int)stLineInfo.dLength < 6000)
                                    {
                                        if (stLineInfo.bValveStart == false && stLineInfo.bNearStart == false)
                                        {
                                            // A short chain start becomes an except line with zero
                                            // distances, and continue skips its brace placement.
                                            if (stLineInfo.bStart == true &&
                                                (int)stLineInfo.dLength <= Constants.nExceptLength)
                                            {
                                                stLineInfo.dStartDist = 0;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                                stLineInfo.dEndDist = 0;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                                stLineInfo.bExceptBrace = true;

                                                listLineInfo[i] = stLineInfo;
                                                continue;
                                            }
                                            // After a dt600 end on the previous line, this line
                                            // keeps its own distances and the next line starts
                                            // with dHorDist. nLineIdx - 1 is valid because bStart
                                            // is false.
                                            if (stLineInfo.bStart == false &&
                                                listLineInfo[stLineInfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600)
                                            {
                                                stLineNext.dStartDist = Global.dHorDist;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                            else
                                            {
                                                // Otherwise a dt600 start drops this line's end
                                                // distance. When the next line's length modulo
                                                // dVerMaxLength is at most dHorMaxLength, the brace
                                                // moves to the joint instead. In both cases the next
                                                // line starts with the near distance.
                                                if (stLineInfo.eStartDistType == e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfo.dEndDist = 0;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                }
                                                else if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength)
                                                {
                                                    #region 최대 설치 길이 보정보다 작은 경우
                                                    {
                                                        stLineInfo.dStartDist = 0;
                                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                                        stLineInfo.dEndDist = Global.dNearDist;
                                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                    }
                                                    #endregion
                                                }
                                                
                                                stLineNext.dStartDist = Global.dNearDist;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                            }

                                            // When the next line ends the chain, this line's
                                            // distances are chosen again from the next line's
                                            // modulo test: either the joint brace as before, or a
                                            // single brace at this line's middle.
                                            if (stLineNext.bEnd)
                                            {
                                                #region 최대 설치 길이 보정보다 작은 경우
                                                if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength)
                                                {
                                                    // background 150, nearbrace 500
                                                    stLineInfo.dStartDist = 0;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                                    stLineInfo.dEndDist = Global.dNearDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                                #endregion
                                                #region 최대 설치 길이 보정보다 큰 경우
                                                else
                                                {
                                                    // Worked example: a 4000 line gets 2000 plus
                                                    // Constants.dMinMove for both distances, both
                                                    // dtCenter.
                                                    stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;

                                                    stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                                }
                                                #endregion
                                            }
                                            // 날길이 no background 2M 이하일 떄
                                            else
                                            {
                                                // When the next line continues, the joint brace is
                                                // used only if this line's start is not dt600.
                                                // Otherwise a line whose ends are both free of dt600
                                                // gets a middle brace, and a line with a dt600 end
                                                // keeps what it had.
                                                if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength &&
                                                        stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                                {
                                                    #region no background 150, nearbrace 500
                                                    stLineInfo.dStartDist = 0;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                                    stLineInfo.dEndDist = Global.dNearDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                    #endregion
                                                }
                                                else if (stLineInfo.eStartDistType != e_DIST_TYPE.dt600 &&
                                                     stLineInfo.eEndDistType != e_DIST_TYPE.dt600)
                                                {
                                                    #region 중앙
                                                    stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;

                                                    stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                                    #endregion
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Valve or near start: only the next line's start
                                            // changes. If this line minus dValveDist is within
                                            // nStandardNearDist, the next line starts with no
                                            // distance; otherwise it starts with dHorDist.
                                            if ((int)(stLineInfo.dLength - Global.dValveDist) <= Constants.nStandardNearDist)
                                            {
                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                            }
                                            else
                                            {
                                                stLineNext.dStartDist = Global.dHorDist;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                            }
                                        }

                                        listLineInfo[i] = stLineInfo;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    #endregion
                                    #region 사이길이가 6M 이상인 경우
                                    else if (stLineInfo.nEndCaliber == stLineNext.nStartCaliber)
                                    {
                                        if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength)
                                        {
                                            stLineInfo.dEndDist = Global.dNearDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else if ((int)stLineNext.dLength % (int)Global.dVerMaxLength > Global.dHorMaxLength &&
                                                 (int)stLineNext.dLength % (int)Global.dVerMaxLength <= Global.dVerMaxLength &&
                                                 stLineNext.bEnd == false)
                                        {
                                            stLineInfo.dEndDist = Global.dNearDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineInfo.dEndDist = Global.dHorDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }

                                        listLineInfo[i] = stLineInfo;

                                        #region 날길이가 최장 설치 길이 보정보다 작을떄
                                        // By precedence this reads (no valve or near start, and a
                                        // chain start whose length modulo dVerMaxLength is at most
                                        // dHorMaxLength) or (a continuing line after a non-dt600
                                        // end, with the same modulo test). listLineInfo[i - 1] is
                                        // only read when bStart is false.
                                        if (stLineInfo.bValveStart == false && stLineInfo.bNearStart == false &&
                                            (stLineInfo.bStart == true && ((int)stLineInfo.dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength)) ||
                                            (stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600 &&
                                             (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength))
                                        {
                                            stLineNext.dStartDist = Global.dNearDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        #endregion
                                        #region 날길이가 최장 설치 길이 보정보다 크 떄
                                        else if (((int)stLineInfo.dLength % (int)Global.dVerMaxLength > Global.dHorMaxLength &&
                                                 (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= Global.dVerMaxLength &&
                                                 stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600))
                                        {
                                            // A continuing line after a dt600 end whose remainder
                                            // exceeds dHorMaxLength also hands the near distance
                                            // to the next line; every other case gives it
                                            // dHorDist.
                                            stLineNext.dStartDist = Global.dNearDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        #endregion
                                        else
                                        {
                                            stLineNext.dStartDist = Global.dHorDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                        }

                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    else if (stLineInfo.nEndCaliber > stLineNext.nStartCaliber)
                                    {
                                        // Shrinking caliber: this line's end follows the same
                                        // modulo test on the next line, and the next line always
                                        // starts with dHorDist.
                                        if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength)
                                        {
                                            stLineInfo.dEndDist = Global.dNearDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineInfo.dEndDist = Global.dHorDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                        }
                                        listLineInfo[i] = stLineInfo;

                                        stLineNext.dStartDist = Global.dHorDist;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    else
                                    {
                                        #region 날길이가 최장 설치 길이 보정보다 작을 떄
                                        // Growing caliber: this line ends with dHorDist, and the
                                        // next line starts with the near distance only after a
                                        // plain chain start with a small remainder.
                                        if (stLineInfo.bValveStart == false && stLineInfo.bNearStart == false &&
                                            (stLineInfo.bStart == true && ((int)stLineInfo.dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength)))
                                        {
                                            stLineNext.dStartDist = Global.dNearDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        #endregion
                                        else
                                        {
                                            stLineNext.dStartDist = Global.dHorDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                        }
                                        stLineInfo.dEndDist = Global.dHorDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                        listLineInfo[i] = stLineInfo;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    #endregion
                                }
                                #endregion

                                // 최장 설치길이를 벗어난 길이의 날도 예외 처리
                                if ((int)stLineInfo.dLength > 6000 &&
                                    stLineInfo.eStartDistType == e_DIST_TYPE.dt0)
                                {
                                    // A line over 6000 left with no start distance gets dHorDist
                                    // here, because a dt0 start makes the brace loop below skip
                                    // the first brace.
                                    stLineInfo.dStartDist = Global.dHorDist;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                }

                                // Written back on every path through the large-next-line branch,
                                // including those that already wrote it.
                                listLineInfo[i] = stLineInfo;

                                bOffset = true;
                            }
                            #endregion
                            #region 다음라인의 길이가 Offset 길이 이하일 때
                            else
                            {
                                // The next line is no longer than nOffsetLength, so this scans
                                // forward for an offset group: a later line parallel to this one
                                // with only short lines between them. dOffsetTotLength sums the
                                // lengths of lines i+1 through j.
                                double dOffsetTotLength = 0.0;
                                int nOffsetLineCnt = 0;
                                bool isPeek = false;

                                for (int j = i + 1; j < listLineInfo.Count; j++)
                                {
                                    dOffsetTotLength = dOffsetTotLength + listLineInfo[j].dLength;

                                    #region 이후 라인의 길이가 끝
                                    // isPeek makes the scan stop once line j has been handled, so
                                    // the scan never crosses a chain end.
                                    if (listLineInfo[j].bEnd)
                                    {
                                        isPeek = true;
                                    }
                                    #endregion

                                    #region over 3 line break
                                    // A group needs at least one line between the two parallel
                                    // ones, so the comparison starts at j = i + 2; line i + 1 only
                                    // adds its length.
                                    if (j > (i + 1))
                                    {
                                        int nUnitIdx = stLineInfo.nUnitLineFirstIdx;
                                        int nUnitCnt = stLineInfo.nUnitLineCnt - 1;

                                        // Angle of this line's last segment, compared with the
                                        // angle of line j's first segment. nUnitIdx and nUnitCnt
                                        // are then reused for line j, so after this point they
                                        // describe j.
                                        double dAngle = listUnitLine[nUnitIdx + nUnitCnt].line.Angle;

                                        st_LINE_INFO stLineInfoInner = listLineInfo[j];

                                        nUnitIdx = stLineInfoInner.nUnitLineFirstIdx;
                                        nUnitCnt = stLineInfoInner.nUnitLineCnt - 1;

                                        double dStartAngle = listUnitLine[nUnitIdx].line.Angle;

                                        // Parallel means the absolute value returned by
                                        // RadianToDegreeInt is 0 or 180. For example, angles of 0
                                        // and π give 180, so a line leaving the jog in the same or
                                        // the opposite direction closes the group.
                                        int nCalcDegree = Math.Abs(RadianToDegreeInt(dAngle - dStartAngle));

                                        if (nCalcDegree == 0 || nCalcDegree == 180)
                                        {
                                            // Marks this line as the group's opening line; the
                                            // breaks below write it back.
                                            stLineInfo.bOffsetPrevLine = true;

                                            // Start distance of the opening line. By precedence
                                            // the inner test is: a chain start, or a continuing
                                            // line whose previous line either had a valve or near
                                            // start with no end distance, or ended dt1800. Those
                                            // get dHorDist. A valve or near start gets dValveDist
                                            // in both cases.
                                            if (stLineInfo.bValveStart == false && stLineInfo.bNearStart == false)
                                            {
                                                // 끝나지 않는 라인은 이전 라인 끝이 예외 일 때
                                                if (stLineInfo.bStart ||
                                                    (stLineInfo.bStart == false) && ((listLineInfo[i - 1].bValveStart || listLineInfo[i - 1].bNearStart) &&
                                                    listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt0 ||
                                                    listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt1800))
                                                {
                                                    stLineInfo.dStartDist = Global.dHorDist;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                }
                                            }
                                            else
                                            {
                                                stLineInfo.dStartDist = Global.dValveDist;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            }

                                            // offset 라인의 존재를 체크해준다.
                                            stLineInfo.nOffsetNextLineIdx = stLineInfoInner.nLineIdx;
                                            // The group's total length is stored on the opening
                                            // line and on line j. For example, 4000 plus jogs of
                                            // 200 and 150 plus 3000 gives 7350.
                                            stLineInfoInner.dOffsetTotLength = stLineInfo.dOffsetTotLength =
                                                    stLineInfo.dLength + dOffsetTotLength;

                                            // Every line strictly between i and j becomes an
                                            // offset member that points to both ends of the group,
                                            // so the skip at the top of the loop passes over it
                                            // later.
                                            for (int k = i + 1; k < j; k++)
                                            {
                                                st_LINE_INFO stLineInfoOffset = listLineInfo[k];
                                                stLineInfoOffset.bOffset = true;
                                                stLineInfoOffset.bOffsetNextLine = false;
                                                stLineInfoOffset.nOffsetPrevLineIdx = i;
                                                stLineInfoOffset.nOffsetNextLineIdx = stLineInfoInner.nLineIdx;
                                                stLineInfoOffset.dOffsetTotLength = stLineInfoInner.dOffsetTotLength;
                                                listLineInfo[k] = stLineInfoOffset;
                                            }

                                            // Line j now closes the group; when the loop reaches
                                            // it, it places the braces for the whole group.
                                            stLineInfoInner.bOffsetNextLine = true;
                                            // Counts the groups found from this line. A nonzero
                                            // count skips the single-line handling after the scan
                                            // and leaves bOffset false.
                                            nOffsetLineCnt++;

                                            // End distance of the closing line when it continues
                                            // the chain.
                                            if (stLineInfoInner.bEnd == false)
                                            {
                                                // 다 다음라인이 예외라인일 때
                                                if ((stLineInfoInner.nLineIdx + 1) < listLineInfo.Count &&
                                                    listLineInfo[stLineInfoInner.nLineIdx + 1].bEnd == true &&
                                                    (int)listLineInfo[stLineInfoInner.nLineIdx + 1].dLength <= Constants.nExceptLength)
                                                {
                                                    // If the line after j is a short end, j ends with
                                                    // dHorDist when it is longer than dHorDist + 300,
                                                    // and otherwise with half its length plus
                                                    // Constants.dMinMove. The type is dt1800 in both
                                                    // cases.
                                                    if ((int)stLineInfoInner.dLength > (int)Global.dHorDist + 300)
                                                    {
                                                        stLineInfoInner.dEndDist = Global.dHorDist;
                                                    }
                                                    else
                                                    {
                                                        stLineInfoInner.dEndDist = stLineInfoInner.dLength / 2 + Constants.dMinMove;
                                                    }
                                                    stLineInfoInner.eEndDistType = e_DIST_TYPE.dt1800;
                                                }
                                                else
                                                {
                                                    // 6M이 넘을때 background를 허용하기 위해
                                                    if (stLineInfo.dLength + dOffsetTotLength < 6000)
                                                    {
                                                        // A group shorter than 6000 gives the closing line
                                                        // no end distance.
                                                        stLineInfoInner.dEndDist = 0;
                                                        stLineInfoInner.eEndDistType = e_DIST_TYPE.dt0;
                                                    }
                                                    else
                                                    {
                                                        // nUnitIdx + nUnitCnt now points at line j's last
                                                        // segment. If that segment plus 150 is longer than
                                                        // dNearDist, the end becomes dNearDist, except when
                                                        // the opening line ends dt1800, in which case the
                                                        // earlier value stays. A shorter segment gives half
                                                        // its length plus Constants.dMinMove. The type is
                                                        // dt600 in every case.
                                                        if ((int)listUnitLine[nUnitIdx + nUnitCnt].line.Length + 150 > (int)Global.dNearDist)
                                                        {
                                                            if (stLineInfo.eEndDistType != e_DIST_TYPE.dt1800)
                                                            {
                                                                stLineInfoInner.dEndDist = Global.dNearDist;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            stLineInfoInner.dEndDist =
                                                                listUnitLine[nUnitIdx + nUnitCnt].line.Length / 2 + Constants.dMinMove;
                                                        }
                                                        stLineInfoInner.eEndDistType = e_DIST_TYPE.dt600;
                                                    }

                                                    // A following line whose length modulo dVerMaxLength
                                                    // exceeds dHorMaxLength replaces whatever was chosen
                                                    // with dHorDist and dt1800.
                                                    if ((int)listLineInfo[stLineInfoInner.nLineIdx + 1].dLength %
                                                             (int)Global.dVerMaxLength >
                                                         Global.dHorMaxLength)
                                                    {
                                                        stLineInfoInner.dEndDist = Global.dHorDist;
                                                        stLineInfoInner.eEndDistType = e_DIST_TYPE.dt1800;
                                                    }
                                                }

                                                listLineInfo[j] = stLineInfoInner;

                                                // The line after j starts with the near distance in
                                                // two cases. One is a continuing opening line with a
                                                // near start but no valve start, after a non-dt600
                                                // end, whose group length modulo dVerMaxLength is at
                                                // most dHorMaxLength. The other is an opening line
                                                // after a dt600 end whose group remainder exceeds
                                                // dHorMaxLength. (i - 1) > -1 guards each read of
                                                // the previous line.
                                                if ((j + 1) < listLineInfo.Count && stLineInfoInner.bEnd == false &&
                                                    ((stLineInfo.bValveStart == false && stLineInfo.bNearStart &&
                                                      stLineInfo.bStart == false
                                                      && (i - 1) > -1 && listLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600 &&
                                                      (int)(stLineInfo.dLength + dOffsetTotLength) %
                                                      (int)Global.dVerMaxLength <= Global.dHorMaxLength) ||
                                                     ((i - 1) > -1 && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 &&
                                                      (int)(stLineInfo.dLength + dOffsetTotLength) % (int)Global.dVerMaxLength > Global.dHorMaxLength)))
                                                {
                                                    st_LINE_INFO stNextTemp = listLineInfo[j + 1];
                                                    stNextTemp.dStartDist = Global.dNearDist;
                                                    stNextTemp.eStartDistType = e_DIST_TYPE.dt600;
                                                    listLineInfo[j + 1] = stNextTemp;
                                                }
                                            }
                                            else
                                            {
                                                // A closing line that ends the chain takes its valve
                                                // or near end. Otherwise it has no end distance
                                                // below 6000 and dHorDist from 6000 on.
                                                if ((stLineInfoInner.bValveEnd || stLineInfoInner.bNearEnd))
                                                {
                                                    stLineInfoInner.dEndDist = stLineInfoInner.bValveEnd ?
                                                        Global.dValveDist : Global.dNearDist;
                                                    stLineInfoInner.eEndDistType = e_DIST_TYPE.dt600;
                                                }else
                                                {
                                                    // 6M이 넘을때 background를 허용하기 위해
                                                    if (stLineInfo.dLength + dOffsetTotLength < 6000)
                                                    {
                                                        stLineInfoInner.dEndDist = 0;
                                                        stLineInfoInner.eEndDistType = e_DIST_TYPE.dt0;
                                                    }
                                                    else
                                                    {
                                                        stLineInfoInner.dEndDist = Global.dHorDist;
                                                        stLineInfoInner.eEndDistType = e_DIST_TYPE.dt1800;
                                                    }
                                                }

                                                // prevstartdisttype 이 valve 범위내일때는 해당 안됨
                                                if (stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfo.dStartDist = Global.dHorDist;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                }

                                                listLineInfo[j] = stLineInfoInner;
                                                listLineInfo[i] = stLineInfo;
                                            }

                                            // Once the lines after i add up to more than
                                            // nOffsetLength, the group is complete and the scan
                                            // stops. The opening line's start follows the same
                                            // dt0-to-dHorDist rule as single lines over 6000.
                                            if ((int)dOffsetTotLength > Constants.nOffsetLength)
                                            {
                                                // 최장 설치길이를 벗어난 길이의 날도 예외 처리
                                                if ((int)stLineInfo.dOffsetTotLength > 6000 &&
                                                    stLineInfo.eStartDistType == e_DIST_TYPE.dt0)
                                                {
                                                    stLineInfo.dStartDist = Global.dHorDist;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                }

                                                listLineInfo[i] = stLineInfo;
                                                break;
                                            }
                                        }
                                        else if ((int)dOffsetTotLength > Constants.nOffsetLength)
                                        {
                                            break;
                                        }

                                        // Reaching a chain end stops the scan after storing the
                                        // opening line.
                                        if (isPeek)
                                        {
                                            listLineInfo[i] = stLineInfo;
                                            break;
                                        }
                                    }
                                    #endregion
                                }

                                // No group was found, so this line is handled on its own against
                                // the short next line.
                                if (nOffsetLineCnt == 0)
                                {
                                    #region 현재 라인이 예외 뿐이거나 시작이나 끝이고 예외 일 때
                                    if ((int)stLineInfo.dLength <= Constants.nExceptLength)
                                    {
                                        if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                                        {
                                            double dValveDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                            stLineInfo.dStartDist = dValveDist;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.dEndDist = 0;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                            // Valve or near start on a short line. If the line is
                                            // no longer than that distance plus 150, both
                                            // distances become its middle: a 700 line with a
                                            // distance of 600 gives 350 plus Constants.dMinMove.
                                            // When that middle is within nStandardNearDist and the
                                            // caliber does not grow, the end becomes dt600 and the
                                            // next line an except line.
                                            if ((int)stLineInfo.dLength <= (int)dValveDist + 150)
                                            {
                                                stLineInfo.dEndDist = stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;

                                                if ((int)stLineInfo.dEndDist <= Constants.nStandardNearDist &&
                                                    stLineInfo.nEndCaliber >= stLineNext.nStartCaliber)
                                                {
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                                    stLineNext.bExceptBrace = true;
                                                    listLineInfo[i + 1] = stLineNext;
                                                }
                                            }
                                            else if ((int)(stLineInfo.dLength - stLineInfo.dStartDist) <=
                                                     Constants.nStandardNearDist &&
                                                     stLineInfo.nEndCaliber >= stLineNext.nStartCaliber)
                                            {
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                                stLineNext.bExceptBrace = true;
                                                listLineInfo[i + 1] = stLineNext;
                                            }

                                            listLineInfo[i] = stLineInfo;
                                        }
                                        else
                                        {
                                            // A short line without a valve or near start becomes
                                            // an except line and gets no braces.
                                            stLineInfo.bExceptBrace = true;
                                            stLineInfo.dStartDist = stLineInfo.dEndDist = 0;
                                            stLineInfo.eStartDistType = stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                            listLineInfo[i] = stLineInfo;
                                            continue;
                                        }
                                    }
                                    #endregion
                                    else
                                    {
                                        // A line longer than nExceptLength.
                                        if (stLineInfo.bValveStart ||
                                            stLineInfo.bNearStart)
                                        {
                                            stLineInfo.dStartDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            listLineInfo[i] = stLineInfo;
                                        }

                                        #region White Valve 이고 다음 라인과 다다음라인의 길이가 다다음 라인 길이 포함해서 예외일 때
                                        st_LINE_INFO stLineInfoAfterNext = listLineInfo[i + 2];
                                        // Requires the next two lines together to be no longer
                                        // than nExceptLength (for example 300 + 400 = 700 against
                                        // a limit of 1000), no caliber growth from this line into
                                        // either, and no valve or near end on the second. Then
                                        // this line ends with dHorDist and both short lines become
                                        // except lines, so no brace is placed on them.
                                        if ((int)(stLineNext.dLength + stLineInfoAfterNext.dLength) <=
                                            Constants.nExceptLength &&
                                            i > 0 &&
                                            stLineInfo.nEndCaliber >= stLineNext.nStartCaliber &&
                                            stLineInfo.nEndCaliber >= stLineInfoAfterNext.nStartCaliber &&
                                            (stLineInfoAfterNext.bValveEnd == false && stLineInfoAfterNext.bNearEnd == false))
                                        {
                                            stLineInfo.dEndDist = Global.dHorDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                            stLineNext.bExceptBrace = true;

                                            stLineInfoAfterNext.bExceptBrace = true;

                                            listLineInfo[i + 1] = stLineNext;
                                            listLineInfo[i + 2] = stLineInfoAfterNext;
                                        }
                                        #endregion
                                        else if ((int)stLineInfo.dLength < 6000)
                                        {
                                            // Below 6000. Without a dt600 start the brace moves to
                                            // the joint, with the near distance on both sides.
                                            // With a dt600 start this line gets no end distance
                                            // and the next line ends with the near distance
                                            // instead.
                                            if (stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                            {
                                                stLineInfo.dStartDist = 0;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dt0;

                                                stLineInfo.dEndDist = Global.dNearDist;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                listLineInfo[i] = stLineInfo;

                                                stLineNext.dStartDist = Global.dNearDist;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt600;

                                                stLineNext.dEndDist = 0;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                                listLineInfo[i + 1] = stLineNext;

                                            }
                                            else
                                            {
                                                stLineInfo.dEndDist = 0;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;

                                                stLineNext.dEndDist = Global.dNearDist;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt600;

                                                listLineInfo[i] = stLineInfo;
                                                listLineInfo[i + 1] = stLineNext;
                                            }
                                        }
                                        else
                                        {
                                            // 6000 or longer, with the end not already dt1800. The
                                            // same caliber rules as for a long next line apply,
                                            // followed by checks on the line after next.
                                            if (stLineInfo.eEndDistType != e_DIST_TYPE.dt1800)
                                            {
                                                if (stLineInfo.bStart == false &&
                                                    i > 0 &&
                                                    listLineInfo[i - 1].bExceptBrace == true &&
                                                    stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfo.dStartDist = Global.dHorDist;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                                }

                                                if (stLineInfo.nEndCaliber > stLineNext.nStartCaliber)
                                                {
                                                    stLineInfo.dEndDist = Global.dNearDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                                    stLineNext.dStartDist = Global.dHorDist;
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                                }
                                                else if (stLineInfo.nEndCaliber == stLineNext.nStartCaliber)
                                                {
                                                    stLineInfo.dEndDist = Global.dNearDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                    #region 남은 길이가 예외 일때
                                                    // isNextTotalExcept is set when the line after next
                                                    // ends at a valve or near point and what is left of
                                                    // it after that distance is within
                                                    // nStandardNearDist.
                                                    bool isNextTotalExcept = false;

                                                    if (stLineInfoAfterNext.bValveEnd ||
                                                        stLineInfoAfterNext.bNearEnd)
                                                    {
                                                        double dValveNearDist = stLineInfoAfterNext.bValveEnd ?
                                                            Global.dValveDist : Global.dNearDist;
                                                        if ((int)(stLineInfoAfterNext.dLength - dValveNearDist) <=
                                                            Constants.nStandardNearDist)
                                                        {
                                                            isNextTotalExcept = true;
                                                        }
                                                    }
                                                    #endregion

                                                    #region 다음라인의 길이가 6M 미만이면서 다다음이 전체가 예외일 때
                                                    // The single & evaluates both bool operands; with
                                                    // bool values the result is the same as with &&.
                                                    if ((int)stLineNext.dLength < 6000 &
                                                        isNextTotalExcept)
                                                    {
                                                        // In that case this line ends with dHorDist, and the
                                                        // next line, with no distances, becomes an except
                                                        // line.
                                                        stLineInfo.dEndDist = Global.dHorDist;
                                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                                        stLineNext.dStartDist = 0;
                                                        stLineNext.eStartDistType = e_DIST_TYPE.dt0;

                                                        stLineNext.dEndDist = 0;
                                                        stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                                        
                                                        stLineNext.bExceptBrace = true;
                                                    }
                                                    #endregion

                                                    #region 양쪽 다 예외가 아닐 경우
                                                    else if ((int)stLineInfo.dLength <= Global.dHorMaxLength &&
                                                             stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600 ||
                                                             ((int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength &&
                                                              stLineInfo.bStart == true && stLineInfo.bValveStart == false && stLineInfo.bNearStart == false) ||
                                                             ((int)stLineInfo.dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength &&
                                                              (stLineInfo.bValveStart || stLineInfo.bNearStart)))
                                                    #endregion
                                                    {
                                                        // Any of three cases starts the next line with the
                                                        // near distance: a continuing line after a non-dt600
                                                        // end that is at most dHorMaxLength; a plain chain
                                                        // start whose length modulo dVerMaxLength is at most
                                                        // dHorMaxLength; or a valve or near start whose
                                                        // remainder exceeds dHorMaxLength.
                                                        stLineNext.dStartDist = Global.dNearDist;
                                                        stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                                    }
                                                    else
                                                    {
                                                        stLineNext.dStartDist = Global.dHorDist;
                                                        stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                                    }
                                                }
                                                else
                                                {
                                                    // Growing caliber: this line ends with dHorDist, and
                                                    // a next line under 6000 gets one middle brace.
                                                    stLineInfo.dEndDist = Global.dHorDist;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                                    // 다음라인의 길이가 6M 미만이고 닫치가 작아지는 상황
                                                    if ((int)stLineNext.dLength < 6000)
                                                    {
                                                        stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                        stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;

                                                        stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                        stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                                    }
                                                }

                                                #region 다음라인과 다다음 라인의 길이가 Max 또는 예외 일떄 보정
                                                // Same two-lines-ahead rule as in the long-next-line
                                                // branch; it can replace the next line's start that
                                                // was set just above.
                                                if (stLineNext.bEnd == false &&
                                                    stLineNext.nLineIdx + 1 < listLineInfo.Count &&
                                                    listLineInfo[stLineNext.nLineIdx + 1].bEnd &&
                                                    (int)listLineInfo[stLineNext.nLineIdx + 1].dLength > Constants.nExceptLength &&
                                                    (int)listLineInfo[stLineNext.nLineIdx + 1].dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                                    (listLineInfo[stLineNext.nLineIdx + 1].bEnd == false && stLineNext.eStartDistType != e_DIST_TYPE.dt600 &&
                                                     (int)listLineInfo[stLineNext.nLineIdx + 1].dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength))
                                                {
                                                    stLineNext.dStartDist = 0;
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                                    stLineNext.dEndDist = Global.dNearDist;
                                                    stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                                #endregion

                                                listLineInfo[i + 1] = stLineNext;
                                            }

                                            listLineInfo[i] = stLineInfo;
                                        }
                                    }

                                    // Lines handled without a group place their braces in this
                                    // iteration.
                                    bOffset = true;
                                }

                                listLineInfo[i] = stLineInfo;
                            }
                            #endregion
                        }
                        #region 다음라인이 끝일때
                        else
                        {
                            // The next line ends the chain. When neither line has a valve or near
                            // point, their joint length is at most nExceptLength, and the previous
                            // line's caliber does not grow into either, both become except lines
                            // and no brace is placed.
                            if (stLineInfo.bValveStart == false && stLineInfo.bNearStart == false &&
                                (int)(stLineInfo.dLength + stLineNext.dLength) <= Constants.nExceptLength &&
                                i > 0 &&
                                listLineInfo[i - 1].nEndCaliber >= stLineInfo.nStartCaliber &&
                                listLineInfo[i - 1].nEndCaliber >= stLineNext.nStartCaliber &&
                                stLineNext.bValveEnd == false && stLineNext.bNearEnd == false)
                            {
                                stLineInfo.bExceptBrace = true;
                                stLineNext.bExceptBrace = true;
                                listLineInfo[i] = stLineInfo;
                                listLineInfo[i + 1] = stLineNext;
                                continue;
                            }

                            #region 다음 라인이 예외 길이일 때
                            // A short last line: this line ends with dHorDist, and the last line
                            // becomes an except line unless it ends at a valve or near point.
                            if ((int)stLineNext.dLength <= Constants.nExceptLength)
                            {
                                stLineInfo.dEndDist = Global.dHorDist;
                                stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                if (stLineNext.bValveEnd == false && stLineNext.bNearEnd == false)
                                {
                                    stLineNext.bExceptBrace = true;
                                }
                                listLineInfo[i + 1] = stLineNext;

                                // Chain start: only a line under 6000 changes further. With a
                                // valve or near start it keeps that start and drops its end
                                // distance. The last line then gets its valve or near end, becomes
                                // an except line when the caliber does not grow, or gets a middle
                                // brace.
                                if (stLineInfo.bStart)
                                {
                                    if ((int)stLineInfo.dLength < 6000)
                                    {
                                        if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                                        {
                                            stLineInfo.dStartDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.dEndDist = 0;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt0;

                                            if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                            {
                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                                stLineNext.dEndDist = stLineNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                            else if (stLineInfo.nEndCaliber >= stLineNext.nStartCaliber)
                                            {
                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                                stLineNext.dEndDist = 0;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                                stLineNext.bExceptBrace = true;
                                            }
                                            else
                                            {
                                                stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                                stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                            }
                                            listLineInfo[i + 1] = stLineNext;
                                        }
                                        else
                                        {
                                            // No valve or near start. A last line ending at a
                                            // valve or near point whose remainder is within
                                            // nStandardNearDist, and whose caliber is not smaller,
                                            // makes this line an except line and skips its braces.
                                            // A plain last line becomes an except line while this
                                            // line gets a middle brace.
                                            if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                            {
                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                                stLineNext.dEndDist = stLineNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt600;

                                                double dValveNearEnd = stLineNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                                if ((int)(stLineNext.dLength - dValveNearEnd) <= Constants.nStandardNearDist &&
                                                    stLineNext.nStartCaliber >= stLineInfo.nEndCaliber)
                                                {
                                                    stLineInfo.dStartDist = 0;
                                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                                    stLineInfo.dEndDist = 0;
                                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                    stLineInfo.bExceptBrace = true;
                                                    listLineInfo[i] = stLineInfo;
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                                stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                                stLineNext.dEndDist = 0;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                                stLineNext.bExceptBrace = true;
                                            }
                                            listLineInfo[i + 1] = stLineNext;
                                        }
                                    }
                                }
                                else
                                {
                                    // A continuing line: below 6000 it gets a middle brace. The
                                    // last line becomes an except line when the caliber does not
                                    // grow, but a valve or near end on it is applied afterwards
                                    // and clears the except flag again.
                                    if ((int)stLineInfo.dLength < 6000)
                                    {
                                        stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                        stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                    }

                                    if (stLineInfo.nEndCaliber >= stLineNext.nStartCaliber)
                                    {
                                        stLineNext.dStartDist = 0;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                        stLineNext.dEndDist = 0;
                                        stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                        stLineNext.bExceptBrace = true;
                                        listLineInfo[i + 1] = stLineNext;
                                    }

                                    if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                    {
                                        stLineNext.dStartDist = 0;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                        stLineNext.dEndDist = stLineNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                        stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                        stLineNext.bExceptBrace = false;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                }

                                listLineInfo[i] = stLineInfo;
                            }
                            #endregion
                            #region 다음 라인이 6M 미만일 때
                            else if ((int)stLineNext.dLength < 6000)
                            {
                                // Both lines are below 6000.
                                if ((int)stLineInfo.dLength < 6000)
                                {
                                    if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                                    {
                                        double dValveNearStart = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                        stLineInfo.dStartDist = dValveNearStart;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt600;

                                        // A valve or near start whose remainder is within
                                        // nStandardNearDist, with no caliber growth: the next line
                                        // loses its start and, without its own valve or near end,
                                        // becomes an except line. This line gets a zero dt600 end.
                                        if ((int)(stLineInfo.dLength - dValveNearStart) <= Constants.nStandardNearDist &&
                                            stLineNext.nStartCaliber <= stLineInfo.nEndCaliber)
                                        {
                                            stLineNext.dStartDist = 0;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt0;

                                            if (stLineNext.bValveEnd == false && stLineNext.bNearEnd == false)
                                            {
                                                stLineNext.dEndDist = 0;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                                stLineNext.bExceptBrace = true;
                                            }

                                            stLineInfo.dEndDist = 0;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                        {
                                            stLineNext.dStartDist = 0;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                            stLineNext.dEndDist = stLineNext.bValveEnd ? Global.dValveDist : Global.dNearDist;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                        }

                                        listLineInfo[i] = stLineInfo;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    else if (stLineInfo.nEndCaliber == stLineNext.nStartCaliber)
                                    {
                                        // Equal calibers: this line defaults to a joint brace at
                                        // the near distance.
                                        stLineInfo.dStartDist = 0;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                        stLineInfo.dEndDist = Global.dNearDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                        // After a dt600 end on the previous line, a valve or near
                                        // end on the last line gives this line a middle brace and
                                        // the last line a near end. Otherwise the last line gets a
                                        // middle brace, typed dt600 when half of it is within
                                        // nStandardNearDist and dtCenter beyond that.
                                        if (stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600)
                                        {
                                            if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                            {
                                                stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                                stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                                stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                                stLineNext.dStartDist = 0;
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                                stLineNext.dEndDist = Global.dNearDist;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                            else
                                            {
                                                stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                                // Example: a 900 line gives 450 plus
                                                // Constants.dMinMove, and the type follows from
                                                // comparing that value, truncated to int, with
                                                // nStandardNearDist.
                                                if ((int)stLineNext.dStartDist <= Constants.nStandardNearDist)
                                                {
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                                    stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                                else
                                                {
                                                    stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                                    stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                                }
                                            }
                                        }
                                        else if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                        {
                                            stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                            stLineNext.dStartDist = 0;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                            stLineNext.dEndDist = Global.dNearDist;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineNext.dStartDist = Global.dNearDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                            stLineNext.dEndDist = 0;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                        }

                                        listLineInfo[i] = stLineInfo;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    else if (stLineInfo.nEndCaliber > stLineNext.nStartCaliber)
                                    {
                                        // Shrinking caliber: a valve or near end on the last line
                                        // gives a middle brace here and a near end there.
                                        // Otherwise the joint brace goes on this line and the last
                                        // line gets a middle brace.
                                        if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                        {
                                            stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;

                                            stLineNext.dStartDist = 0;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                            stLineNext.dEndDist = Global.dNearDist;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineInfo.dStartDist = 0;
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            stLineInfo.dEndDist = Global.dNearDist;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;

                                            stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                            stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                            if ((int)stLineNext.dStartDist <= Constants.nStandardNearDist)
                                            {
                                                stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                            else
                                            {
                                                stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                                stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                            }
                                        }

                                        listLineInfo[i] = stLineInfo;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                    else
                                    {
                                        // Growing caliber: this line takes a middle brace, typed
                                        // dt600 when its half is within nStandardNearDist.
                                        stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                        stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                        if ((int)stLineInfo.dStartDist <= Constants.nStandardNearDist)
                                        {
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                        }

                                        // The last line then gets a near end, or a middle brace
                                        // after a dt600 end on the previous line, or a near start
                                        // with no end.
                                        if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                        {
                                            stLineNext.dStartDist = 0;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                            stLineNext.dEndDist = Global.dNearDist;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else if (stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600)
                                        {
                                            stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                        }
                                        else
                                        {
                                            stLineNext.dStartDist = Global.dNearDist;
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                            stLineNext.dEndDist = 0;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                        }

                                        listLineInfo[i] = stLineInfo;
                                        listLineInfo[i + 1] = stLineNext;
                                    }
                                }
                                else
                                {
                                    // This line is 6000 or longer. Its start gets the valve or
                                    // near distance, or dHorDist unless it is already dt600, and
                                    // its end gets the near distance unless it is already dt1800.
                                    if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                                    {
                                        stLineInfo.dStartDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                    }
                                    else if (stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                    {
                                        stLineInfo.dStartDist = Global.dHorDist;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                    }

                                    if (stLineInfo.eEndDistType != e_DIST_TYPE.dt1800)
                                    {
                                        stLineInfo.dEndDist = Global.dNearDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    listLineInfo[i] = stLineInfo;

                                    // A chain start whose caliber does not shrink passes the near
                                    // distance to the last line's start. Otherwise the last line
                                    // takes a near end at a valve or near point, or a middle
                                    // brace.
                                    if (stLineInfo.bStart && stLineInfo.nEndCaliber <= stLineNext.nStartCaliber)
                                    {
                                        stLineNext.dStartDist = Global.dNearDist;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                        stLineNext.dEndDist = 0;
                                        stLineNext.eEndDistType = e_DIST_TYPE.dt0;
                                    }
                                    else if (stLineNext.bValveEnd || stLineNext.bNearEnd)
                                    {
                                        stLineNext.dStartDist = 0;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                        stLineNext.dEndDist = Global.dNearDist;
                                        stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        stLineNext.dStartDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                        stLineNext.dEndDist = stLineNext.dLength / 2 + Constants.dMinMove;
                                        if ((int)stLineNext.dStartDist <= Constants.nStandardNearDist)
                                        {
                                            stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stLineNext.eStartDistType = e_DIST_TYPE.dtCenter;
                                            stLineNext.eEndDistType = e_DIST_TYPE.dtCenter;
                                        }
                                    }
                                    listLineInfo[i + 1] = stLineNext;
                                }
                            }
                            #endregion
                            // 현위 라인이 Valve가 있을 때는 예외다.
                            else if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                            {
                                // The next line is 6000 or longer and this line has a valve or
                                // near start; dValveNear picks the distance that matches the start
                                // flag.
                                double dValveNear =
                                    stLineInfo.bValveStart ?
                                    Global.dValveDist : Global.dNearDist;

                                // If at most nStandardNearDist remains after that distance, this
                                // line gets a zero dt600 end, and the last line has no start
                                // distance and ends with dHorDist. This line itself is stored at
                                // the end of the iteration.
                                if ((int)(stLineInfo.dLength - dValveNear) <=
                                    Constants.nStandardNearDist)
                                {
                                    stLineNext.dStartDist = 0;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt0;
                                    stLineNext.dEndDist = Global.dHorDist;
                                    stLineNext.eEndDistType = e_DIST_TYPE.dt1800;
                                    listLineInfo[i + 1] = stLineNext;

                                    stLineInfo.dEndDist = 0;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                }
                                else if ((int)stLineInfo.dLength < 6000)
                                {
                                    // A line under 6000 with a longer remainder gets no end
                                    // distance, and the last line starts with dHorDist.
                                    stLineInfo.dEndDist = 0;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                    stLineNext.dStartDist = Global.dHorDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt1800;

                                    listLineInfo[i] = stLineInfo;
                                    listLineInfo[i + 1] = stLineNext;
                                }
                                else if (stLineInfo.nEndCaliber == stLineNext.nStartCaliber)
                                {
                                    // Equal calibers: the end gets the near distance when the last
                                    // line's length modulo dVerMaxLength is at most dHorMaxLength,
                                    // or when this line is shorter than dHorDist. Otherwise it
                                    // gets dHorDist, unless the end is already dtCenter or dt0.
                                    if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                        (int)stLineInfo.dLength < (int)Global.dHorDist)
                                    {
                                        stLineInfo.dEndDist = Global.dNearDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    else if (stLineInfo.eEndDistType != e_DIST_TYPE.dtCenter &&
                                             stLineInfo.eEndDistType != e_DIST_TYPE.dt0)
                                    {
                                        stLineInfo.dEndDist = Global.dHorDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                    }

                                    listLineInfo[i] = stLineInfo;

                                    // The last line starts with the near distance when this line's
                                    // length modulo dVerMaxLength exceeds dHorMaxLength, and with
                                    // dHorDist otherwise.
                                    if ((int)stLineInfo.dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength &&
                                        (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dVerMaxLength)
                                    {
                                        stLineNext.dStartDist = Global.dNearDist;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        stLineNext.dStartDist = Global.dHorDist;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                    }

                                    listLineInfo[i + 1] = stLineNext;
                                }
                                else if (stLineInfo.nEndCaliber > stLineNext.nStartCaliber)
                                {
                                    // Shrinking caliber: the same end rule applies, without the
                                    // dtCenter and dt0 exceptions, and the last line starts with
                                    // dHorDist.
                                    if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                        (int)stLineInfo.dLength < (int)Global.dHorDist)
                                    {
                                        stLineInfo.dEndDist = Global.dNearDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        stLineInfo.dEndDist = Global.dHorDist;
                                        stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                    }

                                    stLineNext.dStartDist = Global.dHorDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt1800;

                                    listLineInfo[i] = stLineInfo;
                                    listLineInfo[i + 1] = stLineNext;
                                }
                                else
                                {
                                    // Growing caliber: this line ends with dHorDist, and the last
                                    // line's start follows the same remainder test as for equal
                                    // calibers.
                                    stLineInfo.dEndDist = Global.dHorDist;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                    if ((int)stLineInfo.dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength &&
                                        (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dVerMaxLength)
                                    {
                                        stLineNext.dStartDist = Global.dNearDist;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        stLineNext.dStartDist = Global.dHorDist;
                                        stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                    }

                                    listLineInfo[i] = stLineInfo;
                                    listLineInfo[i + 1] = stLineNext;
                                }
                            }
                            else if (stLineInfo.bStart == false && (int)stLineInfo.dLength < 6000 &&
                                     (stLineInfo.eStartDistType == e_DIST_TYPE.dt600 ||
                                      listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600))
                            {
                                // A continuing line under 6000 next to a dt600 start or a dt600
                                // previous end gets one middle brace, typed dt600 if half the line
                                // is within nStandardNearDist.
                                stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                if ((int)stLineInfo.dStartDist <= Constants.nStandardNearDist)
                                {
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                }
                                else
                                {
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                }

                                listLineInfo[i] = stLineInfo;
                                listLineInfo[i + 1] = stLineNext;
                            }
                            else if (stLineInfo.nEndCaliber == stLineNext.nStartCaliber)
                            {
                                // Equal calibers, no valve: the end is chosen as in the valve
                                // branch, and a start left at dt0 gets dHorDist so that the first
                                // brace is not skipped.
                                if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                    (int)stLineInfo.dLength < (int)Global.dHorDist)
                                {
                                    stLineInfo.dEndDist = Global.dNearDist;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                }
                                else if (stLineInfo.eEndDistType != e_DIST_TYPE.dtCenter)
                                {
                                    stLineInfo.dEndDist = Global.dHorDist;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                }

                                if (stLineInfo.eStartDistType == e_DIST_TYPE.dt0)
                                {
                                    stLineInfo.dStartDist = Global.dHorDist;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                }

                                listLineInfo[i] = stLineInfo;

                                // The last line's start gets the near distance after a dt600
                                // previous end when this line's remainder exceeds dHorMaxLength.
                                // It gets dHorDist when, by precedence, a dt600 previous end meets
                                // a small remainder, or the remainder exceeds dHorMaxLength. Every
                                // other case gives the near distance.
                                if (stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 &&
                                    (int)stLineInfo.dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength &&
                                    (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dVerMaxLength)
                                {
                                    stLineNext.dStartDist = Global.dNearDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                }
                                else if (stLineInfo.bStart == false && listLineInfo[i - 1].eEndDistType == e_DIST_TYPE.dt600 &&
                                         (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                         (int)stLineInfo.dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength &&
                                         (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dVerMaxLength)
                                {
                                    stLineNext.dStartDist = Global.dHorDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                }
                                else
                                {
                                    stLineNext.dStartDist = Global.dNearDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                }

                                listLineInfo[i + 1] = stLineNext;
                            }
                            else if (stLineInfo.nEndCaliber > stLineNext.nStartCaliber)
                            {
                                // Shrinking caliber: handled as in the valve branch, with the last
                                // line starting at dHorDist.
                                if ((int)stLineNext.dLength % (int)Global.dVerMaxLength <= (int)Global.dHorMaxLength ||
                                    (int)stLineInfo.dLength < (int)Global.dHorDist)
                                {
                                    stLineInfo.dEndDist = Global.dNearDist;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                }
                                else
                                {
                                    stLineInfo.dEndDist = Global.dHorDist;
                                    stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                                }

                                stLineNext.dStartDist = Global.dHorDist;
                                stLineNext.eStartDistType = e_DIST_TYPE.dt1800;

                                listLineInfo[i] = stLineInfo;
                                listLineInfo[i + 1] = stLineNext;
                            }
                            else
                            {
                                // Growing caliber: handled as in the valve branch.
                                stLineInfo.dEndDist = Global.dHorDist;
                                stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                if ((int)stLineInfo.dLength % (int)Global.dVerMaxLength > (int)Global.dHorMaxLength &&
                                    (int)stLineInfo.dLength % (int)Global.dVerMaxLength <= (int)Global.dVerMaxLength)
                                {
                                    stLineNext.dStartDist = Global.dNearDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt600;
                                }
                                else
                                {
                                    stLineNext.dStartDist = Global.dHorDist;
                                    stLineNext.eStartDistType = e_DIST_TYPE.dt1800;
                                }

                                listLineInfo[i] = stLineInfo;
                                listLineInfo[i + 1] = stLineNext;
                            }

                            bOffset = true;
                        }
                        #endregion
                    }
                    #region 현재 라인이 끝일때
                    else
                    {
                        // This line ends its chain. If the previous line closes an offset group,
                        // the group's total length and opening line are fetched so that the start
                        // rules below can judge the whole group.
                        double dPrevOffsetTotLength = 0.0;
                        int nPrevOffsetIdx = -1;
                        bool isPrevOffset = false;
                        st_LINE_INFO stOffsetPrevLine = new st_LINE_INFO();

                        if (i > 0 && listLineInfo[i - 1].bOffsetNextLine)
                        {
                            isPrevOffset = true;
                            dPrevOffsetTotLength = listLineInfo[i - 1].dOffsetTotLength;
                            nPrevOffsetIdx = listLineInfo[i - 1].nOffsetPrevLineIdx;
                            stOffsetPrevLine = listLineInfo[nPrevOffsetIdx];
                        }

                        if (stLineInfo.bValveStart || stLineInfo.bNearStart)
                        {
                            // A valve or near start is applied again, since the previous iteration
                            // may have rewritten this line's start.
                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                            stLineInfo.dStartDist = stLineInfo.bValveStart ? Global.dValveDist : Global.dNearDist;
                        }
                        else
                        {
                            // A short line with no valve or near point at either end, following a
                            // non-except line, becomes an except line and gets no braces.
                            if (i > 0 && listLineInfo[i - 1].bExceptBrace == false &&
                                stLineInfo.bValveStart == false && stLineInfo.bNearStart == false &&
                                stLineInfo.bValveEnd == false && stLineInfo.bNearEnd == false &&
                                (int)stLineInfo.dLength <= Constants.nExceptLength)
                            {
                                stLineInfo.bExceptBrace = true;
                                listLineInfo[i] = stLineInfo;
                                continue;
                            }

                            // Five cases give the dHorDist start: a plain chain start; a previous
                            // short except line that opened its chain without valve or near; a
                            // previous line that closes no group, lies between nExceptLength and
                            // 6000 and has a valve or near start; a previous except line under
                            // 6000 after a dt600 end, when this start is not dt600; or a previous
                            // group under 6000 whose opening line starts dt600 or dt1800.
                            if (stLineInfo.bStart && stLineInfo.bValveStart == false && stLineInfo.bNearStart == false ||
                                (i > 0 && listLineInfo[i - 1].bExceptBrace && isPrevOffset == false &&
                                 (int)listLineInfo[i - 1].dLength <= Constants.nExceptLength && listLineInfo[i - 1].bStart &&
                                 listLineInfo[i - 1].bValveStart == false && listLineInfo[i - 1].bNearStart == false) ||
                                (i > 0 && (int)listLineInfo[i - 1].dLength > Constants.nExceptLength && isPrevOffset == false &&
                                 (int)listLineInfo[i - 1].dLength < 6000 &&
                                 (listLineInfo[i - 1].bValveStart || listLineInfo[i - 1].bNearStart)) ||
                                (i > 1 && listLineInfo[i - 1].bExceptBrace && isPrevOffset == false &&
                                 (int)listLineInfo[i - 1].dLength < 6000 &&
                                 listLineInfo[i - 2].eEndDistType == e_DIST_TYPE.dt600 &&
                                 stLineInfo.eStartDistType != e_DIST_TYPE.dt600) ||
                                (isPrevOffset && dPrevOffsetTotLength < 6000 &&
                                 (stOffsetPrevLine.eStartDistType == e_DIST_TYPE.dt600 ||
                                  stOffsetPrevLine.eStartDistType == e_DIST_TYPE.dt1800)))
                            {
                                stLineInfo.dStartDist = Global.dHorDist;
                                stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                            }
                        }

                        stLineInfo.bEnd = true;

                        // A valve or near end always wins over the rules below, which only act on
                        // ends that are not dt600.
                        if (stLineInfo.bValveEnd || stLineInfo.bNearEnd)
                        {
                            stLineInfo.dEndDist = stLineInfo.bValveEnd ? Global.dValveDist : Global.dNearDist;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                        }

                        // Unless the end is already dt600: from 6000 on it ends with dHorDist. A
                        // short line, or one with no start distance, and without a valve or near
                        // start gets a middle brace. Every other line drops its end distance.
                        if (stLineInfo.eEndDistType != e_DIST_TYPE.dt600)
                        {
                            if ((int)stLineInfo.dLength >= 6000)
                            {
                                stLineInfo.dEndDist = Global.dHorDist;
                                stLineInfo.eEndDistType = e_DIST_TYPE.dt1800;
                            }
                            else if (stLineInfo.bValveStart == false && stLineInfo.bNearStart == false &&
                                     ((int)stLineInfo.dLength <= Constants.nExceptLength ||
                                      stLineInfo.eStartDistType == e_DIST_TYPE.dt0))
                            {
                                stLineInfo.dStartDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                                stLineInfo.dEndDist = stLineInfo.dLength / 2 + Constants.dMinMove;
                                stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;
                                listLineInfo[i] = stLineInfo;
                            }
                            else
                            {
                                stLineInfo.dEndDist = 0;
                                stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                            }

                            // For a continuing end line, the start becomes dHorDist, keeping a
                            // dt600 start, when the line before fits one of the listed length and
                            // end-type patterns. Otherwise it becomes the near distance unless it
                            // is already dt1800.
                            if (stLineInfo.bStart == false)
                            {
                                if (i > 1 && (int)listLineInfo[i - 1].dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength &&
                                    isPrevOffset == false && listLineInfo[i - 2].eEndDistType == e_DIST_TYPE.dt600 ||
                                    (i > 0 && listLineInfo[i - 1].bValveStart == false && listLineInfo[i - 1].bNearStart == false &&
                                     isPrevOffset == false &&
                                     (int)listLineInfo[i - 1].dLength % (int)Global.dVerMaxLength > Global.dHorMaxLength &&
                                     (int)listLineInfo[i - 1].dLength % (int)Global.dVerMaxLength <= Global.dVerMaxLength) ||
                                    (isPrevOffset && (int)dPrevOffsetTotLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength &&
                                     listLineInfo[nPrevOffsetIdx].bStart == false &&
                                     listLineInfo[nPrevOffsetIdx - 1].eEndDistType == e_DIST_TYPE.dt600) ||
                                    (i > 0 && (listLineInfo[i - 1].bValveStart || listLineInfo[i - 1].bNearStart) &&
                                     isPrevOffset == false &&
                                     (int)listLineInfo[i - 1].dLength % (int)Global.dVerMaxLength <= Global.dHorMaxLength))
                                {
                                    if (stLineInfo.eStartDistType != e_DIST_TYPE.dt600)
                                    {
                                        stLineInfo.dStartDist = Global.dHorDist;
                                        stLineInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                    }
                                }
                                else if (stLineInfo.bStart == false && stLineInfo.eStartDistType != e_DIST_TYPE.dt1800)
                                {
                                    stLineInfo.dStartDist = Global.dNearDist;
                                    stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                }
                            }
                        }

                        listLineInfo[i] = stLineInfo;

                        // The record after a chain end opens a new chain. Unless it has a valve or
                        // near start or is short, its start is set to dHorDist before its own
                        // iteration runs.
                        if (i < listLineInfo.Count - 1)
                        {
                            st_LINE_INFO stLineNextTemp = listLineInfo[i + 1];
                            if (stLineNextTemp.bValveStart == false && stLineNextTemp.bNearStart == false &&
                                (int)stLineNextTemp.dLength > Constants.nExceptLength)
                            {
                                stLineNextTemp.dStartDist = Global.dHorDist;
                                stLineNextTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                listLineInfo[i + 1] = stLineNextTemp;
                            }
                        }

                        bOffset = true;
                    }
                    #endregion
                }
                #endregion

                #region 설치 기준에 의한 자동 설치
                // Brace placement for this line, or for the whole offset group when this line
                // closes one.
                if (bOffset)
                {
                    // dMaxLength holds the start distance, from the line start to the first brace,
                    // and dMinLength the end distance, from the last brace to the line end. These
                    // and the types are local copies that the code below may change.
                    double dMaxLength = stLineInfo.dStartDist;
                    double dMinLength = stLineInfo.dEndDist;
                    e_DIST_TYPE eStartType = stLineInfo.eStartDistType;
                    e_DIST_TYPE eEndType = stLineInfo.eEndDistType;
                    double dLineLength = stLineInfo.dLength;

                    double dUnitStart = 0.0;
                    double dUnitEnd = 0.0;
                    bool bValveStart = stLineInfo.bValveStart;
                    bool bNearStart = stLineInfo.bNearStart;
                    bool bValveEnd = stLineInfo.bValveEnd;
                    bool bNearEnd = stLineInfo.bNearEnd;
                    bool bStart = stLineInfo.bStart;
                    bool bEnd = stLineInfo.bEnd;
                    // nLineIdx becomes the group's opening line for a closing line and stays i
                    // otherwise; the brace walks below start from it.
                    int nLineIdx = i;

                    if (stLineInfo.bOffsetNextLine)
                    {
                        int nPrevIdx = i;
                        // Walks back from the closing line toward the opening line; every path
                        // that finds a line marked bOffsetPrevLine breaks out.
                        while (nPrevIdx >= 0)
                        {
                            nPrevIdx--;
                            if (listLineInfo[nPrevIdx].bOffsetPrevLine)
                            {
                                // On reaching the opening line, dUnitStart is its length and
                                // dUnitEnd adds it to the member lengths, so [dUnitStart,
                                // dUnitEnd] is the jog section measured from the group start.
                                // Example: an opening line of 4000, jogs of 200 and 150 and a
                                // closing line of 3000 give 4000, 4350 and a dLineLength of 7350.
                                dUnitStart = listLineInfo[nPrevIdx].dLength;
                                dUnitEnd = dUnitEnd + dUnitStart;

                                stLineInfo.nOffsetPrevLineIdx = nLineIdx = nPrevIdx;

                                dLineLength = dLineLength + listLineInfo[nPrevIdx].dLength;
                                dMaxLength = listLineInfo[nPrevIdx].dStartDist;
                                eStartType = listLineInfo[nPrevIdx].eStartDistType;
                                bValveStart = listLineInfo[nPrevIdx].bValveStart;
                                bNearStart = listLineInfo[nPrevIdx].bNearStart;
                                bStart = listLineInfo[nPrevIdx].bStart;

                                #region 근접 또는 Valve 인데 첫라인이 아닌 경우
                                // When the opening line follows an except line that does not end
                                // its chain and is longer than dNearDist - 100, the first brace
                                // goes 300 before the opening line's end. It is typed dt600 under
                                // dNearDist + 300 and dt1800 under dHorDist + 300. A longer plain
                                // chain start gets dHorDist, and anything else keeps the opening
                                // line's own start.
                                if (nPrevIdx - 1 >= 0 &&
                                    listLineInfo[nPrevIdx - 1].bEnd == false &&
                                    listLineInfo[nPrevIdx - 1].bExceptBrace &&
                                    (int)listLineInfo[nPrevIdx].dLength > (int)Global.dNearDist - 100)
                                {
                                    if ((int)listLineInfo[nPrevIdx].dLength < (int)Global.dNearDist + 300)
                                    {
                                        dMaxLength = listLineInfo[nPrevIdx].dLength - 300;
                                        eStartType = e_DIST_TYPE.dt600;
                                    }
                                    else if ((int)listLineInfo[nPrevIdx].dLength < (int)Global.dHorDist + 300)
                                    {
                                        dMaxLength = listLineInfo[nPrevIdx].dLength - 300;
                                        eStartType = e_DIST_TYPE.dt1800;
                                    }
                                    else if (bValveStart == false &&
                                             bNearStart == false && bStart == true)
                                    {
                                        dMaxLength = Global.dHorDist;
                                        eStartType = e_DIST_TYPE.dt1800;
                                    }
                                    break;
                                }
                                #endregion

                                #region 일반 끝 처리
                                // Otherwise, if the start distance plus 150 does not fit in the
                                // opening line or in the group, the first brace moves to the
                                // opening line's middle: a 1900 opening line with a start of 1800
                                // gives 950 plus Constants.dMinMove.
                                if (dMaxLength > 0 &&
                                    ((int)dUnitStart < (int)dMaxLength + 150 ||
                                     (int)dLineLength < (int)dMaxLength + 150))
                                {
                                    dMaxLength = dUnitStart / 2 + Constants.dMinMove;
                                }
                                #endregion

                                break;
                            }
                            else
                            {
                                // Members and other lines passed on the way add to the group
                                // length; only offset members also widen the jog section.
                                dLineLength = dLineLength + listLineInfo[nPrevIdx].dLength;

                                if (listLineInfo[nPrevIdx].bOffset)
                                {
                                    dUnitEnd += listLineInfo[nPrevIdx].dLength;
                                }
                            }
                        }

                        // 시작 라인에 거리 기입
                        st_LINE_INFO stTempLineInfo = listLineInfo[nPrevIdx];
                        // The start distance is written to the opening line, and the total length
                        // to both ends of the group.
                        stTempLineInfo.dStartDist = dMaxLength;
                        stTempLineInfo.eStartDistType = eStartType;
                        stTempLineInfo.dOffsetTotLength = stLineInfo.dOffsetTotLength = dLineLength;
                        listLineInfo[nPrevIdx] = stTempLineInfo;
                        listLineInfo[i] = stLineInfo;
                    }

                    double dMeasure = 0.0;
                    double dVerMeasureStart = 0.0;
                    double dVerMeasureEnd = 0.0;

                    #region Brace 설치
                    // Lines or groups of 6000 and more get a row of horizontal braces followed by
                    // vertical braces.
                    if ((int)dLineLength >= 6000)
                    {
                        // 날길이 no background 2M 이하일 떄
                        if (i + 2 < listLineInfo.Count &&
                            !listLineInfo[i + 1].bEnd &&
                            !bValveEnd && !bNearEnd &&
                            !listLineInfo[i + 1].bOffsetPrevLine &&
                            !listLineInfo[i + 2].bOffsetPrevLine &&
                            (int)(listLineInfo[i + 1].dLength - Global.dNearDist) <= Constants.nStandardNearDist &&
                            (int)(listLineInfo[i + 2].dLength - Global.dNearDist) <= Constants.nStandardNearDist &&
                            listLineInfo[i + 1].nEndCaliber <= listLineInfo[i + 2].nStartCaliber &&
                            !listLineInfo[i + 2].bEnd)
                        {
                            // When the next two lines both continue, neither opens a group, each
                            // is at most nStandardNearDist longer than dNearDist, and there is no
                            // caliber drop between them, the last brace moves to dHorDist from the
                            // end.
                            dMinLength = Global.dHorDist;
                            eEndType = e_DIST_TYPE.dt1800;
                        }

                        // A valve or near end on a last line of at most 650 puts the last brace at
                        // that line's middle.
                        if ((bValveEnd || bNearEnd) &&
                            (int)listLineInfo[stLineInfo.nLineIdx].dLength <= 650)
                        {
                            dMinLength = listLineInfo[stLineInfo.nLineIdx].dLength / 2 + Constants.dMinMove;
                        }

                        // The span between the first and last brace is divided by dHorMaxLength
                        // and rounded up: with a span of 7000 and a dHorMaxLength of 3000, 7000 /
                        // 3000 is 2 with remainder 1000, so nBraceCnt is 3.
                        int nBraceCnt = (int)(dLineLength - dMaxLength - dMinLength) / (int)Global.dHorMaxLength;
                        if ((int)(dLineLength - dMaxLength - dMinLength) % (int)Global.dHorMaxLength > 0)
                        {
                            nBraceCnt++;
                        }

                        // Interval length. With more than one interval, the quotient is passed
                        // through Global.IntCeiling with -2.
                        double dBraceInterval = (dLineLength - dMaxLength - dMinLength) / nBraceCnt;
                        if (nBraceCnt > 1)
                        {
                            dBraceInterval = Global.IntCeiling((dLineLength - dMaxLength - dMinLength) / nBraceCnt, -2);
                        }

                        // There is one brace more than there are intervals: 3 intervals give 4
                        // braces.
                        int nRealBraceCnt = nBraceCnt + 1;

                        #region offset 구간에 걸리는 경우 간격 재계산
                        // Checks each planned position against the jog section. When a brace would
                        // land there with too long a gap (interval plus the distance to either jog
                        // edge plus 300 exceeding dHorMaxLength), a first or last position moves
                        // its end distance to the middle of its line and the count is recomputed.
                        // For lines outside a group both jog bounds are 0.
                        for (int j = 0; j < nRealBraceCnt; j++)
                        {
                            dMeasure = dMaxLength + dBraceInterval * j;
                            if (j == nRealBraceCnt - 1)
                            {
                                dMeasure = dLineLength - dMinLength;
                            }

                            if (nRealBraceCnt > 1 &&
                                (int)dMeasure >= (int)dUnitStart &&
                                (int)dMeasure <= (int)dUnitEnd)
                            {
                                if ((int)dBraceInterval + (dUnitEnd - dMeasure + 300) > (int)Global.dHorMaxLength ||
                                    (int)dBraceInterval + (dMeasure - dUnitStart + 300) > (int)Global.dHorMaxLength)
                                {
                                    bool bRecalc = true;
                                    if (j == 0)
                                    {
                                        dMaxLength = listLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength / 2 + Constants.dMinMove;
                                        nBraceCnt = (int)(dLineLength - dMaxLength - dMinLength) / (int)Global.dHorMaxLength;
                                        bRecalc = (int)(dLineLength - dMaxLength - dMinLength) % (int)Global.dHorMaxLength > 0;
                                    }
                                    else if (j == nRealBraceCnt - 1)
                                    {
                                        dMinLength = listLineInfo[stLineInfo.nLineIdx].dLength / 2 + Constants.dMinMove;
                                        nBraceCnt = (int)(dLineLength - dMaxLength - dMinLength) / (int)Global.dHorMaxLength;
                                        bRecalc = (int)(dLineLength - dMaxLength - dMinLength) % (int)Global.dHorMaxLength > 0;
                                    }

                                    // When the moved end leaves a span that divides evenly, the
                                    // scan goes on with the next position. Otherwise one interval
                                    // is added, the interval is recomputed and the scan stops.
                                    if (bRecalc == false)
                                    {
                                        continue;
                                    }

                                    nBraceCnt++;
                                    dBraceInterval = (dLineLength - dMaxLength - dMinLength) / nBraceCnt;
                                    if (nBraceCnt > 1)
                                    {
                                        dBraceInterval = Global.IntCeiling((dLineLength - dMaxLength - dMinLength) / nBraceCnt, -2);
                                    }
                                    nRealBraceCnt = nBraceCnt + 1;
                                    break;
                                }
                            }
                        }
                        #endregion

                        #region Horizontal Brace
                        // Horizontal braces start at the current end of listBrace. nBraceCnt and
                        // nHorBraceCnt hold the planned count, while nRealBraceCnt is raised only
                        // for braces actually added.
                        stLineInfo.nBraceStartIdx = listBrace.Count;
                        stLineInfo.nBraceCnt = nRealBraceCnt;
                        stLineInfo.nHorBraceCnt = nRealBraceCnt;

                        for (int j = 0; j < nRealBraceCnt; j++)
                        {
                            st_BRACE_SET_INFO stBraceInfo = new st_BRACE_SET_INFO();
                            stBraceInfo.strAreaName = Global.strLocation;

                            // The last position is taken from the far end, so the interval's
                            // rounding never moves it: for 8000 with an end distance of 1800 it is
                            // 6200.
                            dMeasure = dMaxLength + dBraceInterval * j;
                            if (j == nRealBraceCnt - 1)
                            {
                                dMeasure = dLineLength - dMinLength;
                            }

                            // A dt0 start means no brace at the start distance: the record is
                            // dropped and nHorCnt is not advanced.
                            if (j == 0 && eStartType == e_DIST_TYPE.dt0)
                            {
                                continue;
                            }

                            // A dt0 end means no brace at the far end. Instead, the last brace in
                            // the list takes the interval as its back distance and is flagged as a
                            // line's last, unless it already is. That record may belong to an
                            // earlier line when none of this line's braces was added.
                            if (j == nRealBraceCnt - 1 && eEndType == e_DIST_TYPE.dt0)
                            {
                                stBraceInfo = listBrace[listBrace.Count - 1];
                                if (stBraceInfo.bLineLastBrace)
                                {
                                    break;
                                }

                                stBraceInfo.dBackDist = dBraceInterval;
                                stBraceInfo.bLineLastBrace = true;
                                listBrace[listBrace.Count - 1] = stBraceInfo;
                                break;
                            }

                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                            if (j == 0)
                            {
                                stBraceInfo.eStartDistType = eStartType;
                            }
                            else if (j == nRealBraceCnt - 1)
                            {
                                stBraceInfo.eEndDistType = eEndType;
                            }

                            stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                            stBraceInfo.nHorBraceIdx = nHorCnt++;

                            // In a group the position is measured from the opening line; the walk
                            // below finds the line that holds it and the distance from that line's
                            // start.
                            int nCalcLineIdx = i;
                            double dLengthToFront = 0.0;
                            double dDistFromStart = dMeasure;
                            int nLineCalcIdx = nLineIdx;

                            bool bMove = false;

                            // Each step adds the next line's length. When the sum reaches the
                            // position on a normal line, that line is used and dLengthToFront is
                            // reduced to the length before it; on an offset member the brace is
                            // moved. Example: opening 4000, jog 200, closing 3000 and position
                            // 4500 land on the closing line, 300 from its start.
                            while (stLineInfo.bOffsetNextLine)
                            {
                                dLengthToFront += listLineInfo[nLineCalcIdx].dLength;

                                if ((int)dLengthToFront >= (int)dMeasure)
                                {
                                    if (listLineInfo[nLineCalcIdx].bOffset)
                                    {
                                        // A brace is moved off a jog onto the opening line when
                                        // that line is a chain start no longer than dHorDist, onto
                                        // the closing line for the last brace, and otherwise onto
                                        // whichever of the two is nearer. It goes 300 from the
                                        // joint, or to the middle of a line under 400.
                                        if (bStart && listLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                        {
                                            nCalcLineIdx = nLineIdx;
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart = listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                dDistFromStart = listLineInfo[nCalcLineIdx].dLength - 300;
                                            }
                                        }
                                        else if (j == nRealBraceCnt - 1)
                                        {
                                            nCalcLineIdx = i;
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart = listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                dDistFromStart = 300;
                                            }
                                        }
                                        else if (Math.Abs(dMeasure - listLineInfo[nLineIdx].dLength) >
                                                 Math.Abs(dLineLength - listLineInfo[i].dLength - dMeasure))
                                        {
                                            nCalcLineIdx = i;
                                            dDistFromStart = 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            nCalcLineIdx = nLineIdx;
                                            dDistFromStart = listLineInfo[nCalcLineIdx].dLength - 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        bMove = true;

                                        break;
                                    }
                                    else
                                    {
                                        nCalcLineIdx = nLineCalcIdx;
                                        dLengthToFront -= listLineInfo[nCalcLineIdx].dLength;
                                        break;
                                    }
                                }

                                nLineCalcIdx++;
                                dDistFromStart = dMeasure - dLengthToFront;
                            }

                            stBraceInfo.nIdx = listBrace.Count;

                            // First brace: the front distance is its position, plus the length
                            // before the closing line when it lies there, and the back distance is
                            // the rest of the first interval. A start of 1800 with an interval of
                            // 2000 gives a front of 1800 and a back of 2000.
                            if (j == 0)
                            {
                                if (bValveStart)
                                {
                                    stBraceInfo.bValveBrace = true;
                                }
                                else if (bNearStart)
                                {
                                    stBraceInfo.bNearBrace = true;
                                }

                                double dFirstInterval = dMaxLength + dBraceInterval;
                                if (nCalcLineIdx == i && stLineInfo.bOffsetNextLine)
                                {
                                    stBraceInfo.dFrontDist = dDistFromStart + dLengthToFront;
                                }
                                else
                                {
                                    stBraceInfo.dFrontDist = dDistFromStart;
                                }
                                stBraceInfo.dBackDist = dFirstInterval - stBraceInfo.dFrontDist;
                            }
                            else
                            {
                                // Later braces copy the previous horizontal brace's back distance
                                // as their front. For the first record in the list, or after a
                                // brace of another type, the walked distance is used instead.
                                if (stBraceInfo.nIdx - 1 > -1 &&
                                    listBrace[stBraceInfo.nIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceInfo.dFrontDist = listBrace[stBraceInfo.nIdx - 1].dBackDist;
                                }
                                else
                                {
                                    stBraceInfo.dFrontDist = dDistFromStart;
                                }
                                stBraceInfo.dBackDist = dBraceInterval;
                            }

                            if (j == nRealBraceCnt - 1)
                            {
                                if (bValveEnd)
                                {
                                    stBraceInfo.bValveBrace = true;
                                }
                                else if (bNearEnd)
                                {
                                    stBraceInfo.bNearBrace = true;
                                }

                                // The last brace's front is what remains after the end distance
                                // and the fronts of this line's braces added so far: 8000 with an
                                // end of 1800 and fronts of 1800 and 2200 gives 2200. The previous
                                // horizontal brace's back is set to match unless that brace ends a
                                // line.
                                double dLastBrace = 0.0;
                                for (int k = 0; k < stLineInfo.nRealBraceCnt; k++)
                                {
                                    dLastBrace += listBrace[k + stLineInfo.nBraceStartIdx].dFrontDist;
                                }
                                stBraceInfo.dFrontDist = dLineLength - dLastBrace - dMinLength;
                                stBraceInfo.dBackDist = dMinLength;

                                if (stBraceInfo.nIdx - 1 > -1)
                                {
                                    st_BRACE_SET_INFO stPrevBrace = listBrace[stBraceInfo.nIdx - 1];
                                    if (stPrevBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && !stPrevBrace.bLineLastBrace)
                                    {
                                        stPrevBrace.dBackDist = stBraceInfo.dFrontDist;
                                        listBrace[stBraceInfo.nIdx - 1] = stPrevBrace;
                                    }
                                }
                                stBraceInfo.bLineLastBrace = true;
                            }

                            // A moved brace shifts its front and back by the distance moved, and
                            // the previous brace's back is synced to the new front. The condition
                            // groups as j > 1, or j == 1 with a nonzero start distance.
                            if (j > 0 && bMove)
                            {
                                stBraceInfo.bMove = true;

                                if (nCalcLineIdx == nLineIdx)
                                {
                                    if (dMaxLength == 0)
                                    {
                                        stBraceInfo.dFrontDist -= dMeasure - dDistFromStart;
                                        stBraceInfo.dBackDist += dMeasure - dDistFromStart;
                                    }
                                    else
                                    {
                                        stBraceInfo.dFrontDist = listBrace[stBraceInfo.nIdx - 1].dBackDist - (dMeasure - dDistFromStart);
                                        stBraceInfo.dBackDist += dMeasure - dDistFromStart;
                                    }
                                }
                                else
                                {
                                    stBraceInfo.dFrontDist = dLengthToFront + dDistFromStart - dMeasure + listBrace[stBraceInfo.nIdx - 1].dBackDist;
                                    stBraceInfo.dBackDist -= dLengthToFront + dDistFromStart - dMeasure;
                                }

                                if (j > 1 || j == 1 && dMaxLength > 0)
                                {
                                    st_BRACE_SET_INFO stPrevBrace = listBrace[stBraceInfo.nIdx - 1];
                                    stPrevBrace.dBackDist = stBraceInfo.dFrontDist;
                                    listBrace[stBraceInfo.nIdx - 1] = stPrevBrace;
                                }
                            }

                            // GetUnitLineIndex picks the segment for the brace, gives the distance
                            // along it in dVerMeasureStart and an extra shift in dVerMeasureEnd. A
                            // negative index drops the brace after nHorCnt has already been
                            // advanced.
                            int nUnitLineStart = GetUnitLineIndex(stBraceInfo, nCalcLineIdx, dDistFromStart, out dVerMeasureStart, out dVerMeasureEnd);
                            if (nUnitLineStart >= 0)
                            {
                                stBraceInfo.nUnitLineIdx = nUnitLineStart;
                                stBraceInfo.nLineIdx = nCalcLineIdx;
                                ZwSoft.ZwCAD.DatabaseServices.Line acLine =
                                    listUnitLine[nUnitLineStart].line;
                                ZwSoft.ZwCAD.Geometry.Point3d ptLineStart = acLine.StartPoint;
                                double dAngle = acLine.Angle;
                                dMeasure = dVerMeasureStart;

                                #region 업스트림 거리 보정
                                // If the previous brace of the same type was moved and lies on the
                                // same line, or within this group, its back distance is set to
                                // this brace's front and its move flag is cleared, so later braces
                                // do not sync it again.
                                int nSourceBraceidx =
                                    GetPrevBraceIdx(stBraceInfo.eBraceType, stBraceInfo.nIdx, listBrace);
                                if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bMove)
                                {
                                    if (listBrace[nSourceBraceidx].nLineIdx == stBraceInfo.nLineIdx ||
                                        (listBrace[nSourceBraceidx].nLineIdx != stBraceInfo.nLineIdx &&
                                         stLineInfo.bOffsetNextLine &&
                                         listBrace[stBraceInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                    {
                                        st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                        stTempBraceInfo.dBackDist = stBraceInfo.dFrontDist;
                                        stTempBraceInfo.bMove = false;
                                        listBrace[nSourceBraceidx] = stTempBraceInfo;
                                    }
                                }
                                #endregion

                                // A nonzero shift from GetUnitLineIndex moves this brace: its
                                // front grows and its back shrinks by that amount, and the
                                // previous brace's back grows by the same amount unless that brace
                                // ends a line. On the first brace, dMaxLength also becomes the
                                // distance along the segment.
                                if ((int)dVerMeasureEnd != 0)
                                {
                                    if (j == 0)
                                    {
                                        dMaxLength = dVerMeasureStart;
                                    }

                                    stBraceInfo.dFrontDist = stBraceInfo.dFrontDist + dVerMeasureEnd;
                                    stBraceInfo.dBackDist = stBraceInfo.dBackDist - dVerMeasureEnd;
                                    stBraceInfo.bMove = true;
                                    if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bLineLastBrace == false)
                                    {
                                        st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                        stTempBraceInfo.dBackDist = stTempBraceInfo.dBackDist + dVerMeasureEnd;
                                        listBrace[nSourceBraceidx] = stTempBraceInfo;
                                    }
                                }

                                // The position lies dMeasure along the segment's angle from the
                                // segment's start point.
                                stBraceInfo.pt3dBrace =
                                    GetSettingPosition(dAngle, dMeasure, ptLineStart,
                                                        e_BRACE_TERMINAL_POSITION.start);

                                // GetBraceDir sets the brace name and, through out parameters, the
                                // brace angle and caliber text, from the segment's layer, the
                                // brace type and the angle.
                                stBraceInfo.strBraceName =
                                    GetBraceDir(listUnitLine[nUnitLineStart].strLayer,
                                                stBraceInfo.eBraceType, dAngle,
                                                out stBraceInfo.dBraceAngle, out stBraceInfo.strCaliber);

                                listBrace.Add(stBraceInfo);
                                stLineInfo.nRealBraceCnt++;
                            }
                        }

                        // Number of horizontal braces actually added; the vertical sums below skip
                        // this many records after nBraceStartIdx.
                        int nHorBraceTotal = stLineInfo.nRealBraceCnt;
                        // Interim end index covering only the horizontal braces; the vertical loop
                        // uses it for the distance check and updates it at the end.
                        stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        #endregion

                        #region Vertical Brace
                        // In a group, the vertical logic uses the opening line's start flags and
                        // the group's total length.
                        int nLineIdxTemp = stLineInfo.nLineIdx;
                        if (stLineInfo.bOffsetNextLine)
                        {
                            nLineIdxTemp = stLineInfo.nOffsetPrevLineIdx;
                            bStart = listLineInfo[nLineIdxTemp].bStart;
                            bValveStart = listLineInfo[nLineIdxTemp].bValveStart;
                            dLineLength = listLineInfo[nLineIdxTemp].dOffsetTotLength;
                        }

                        bool IsCurStart = false;
                        bool IsNextEnd = false;

                        // IsCurStart is set when the line continues a chain and the previous line,
                        // which is not an except line, ended dt600. nLineIdxTemp - 1 is read only
                        // when bStart is false.
                        if (bStart == false && listLineInfo[nLineIdxTemp - 1].bExceptBrace == false &&
                            listLineInfo[nLineIdxTemp - 1].eEndDistType == e_DIST_TYPE.dt600)
                        {
                            IsCurStart = true;
                        }

                        // IsNextEnd is set when the next line, not an except line, starts dt600
                        // and is not a short chain end. It is also set when the next line ends at
                        // a valve or near point, its caliber does not shrink, it opens no group
                        // and its remainder is within nStandardNearDist.
                        if (stLineInfo.bEnd == false && listLineInfo[stLineInfo.nLineIdx + 1].bExceptBrace == false &&
                            listLineInfo[stLineInfo.nLineIdx + 1].eStartDistType == e_DIST_TYPE.dt600)
                        {
                            if ((int)listLineInfo[stLineInfo.nLineIdx + 1].dLength <= Constants.nExceptLength &&
                                listLineInfo[stLineInfo.nLineIdx + 1].bEnd)
                            {
                                IsNextEnd = false;
                            }
                            else
                            {
                                IsNextEnd = true;
                            }
                        }
                        else if (stLineInfo.bEnd == false && listLineInfo[stLineInfo.nLineIdx + 1].bExceptBrace == false)
                        {
                            if (listLineInfo[stLineInfo.nLineIdx + 1].bValveEnd ||
                                listLineInfo[stLineInfo.nLineIdx + 1].bNearEnd)
                            {
                                if (listLineInfo[stLineInfo.nLineIdx + 1].nStartCaliber >= listLineInfo[stLineInfo.nLineIdx].nEndCaliber)
                                {
                                    double dValveNearDist = listLineInfo[stLineInfo.nLineIdx + 1].bValveEnd ? Global.dValveDist : Global.dNearDist;
                                    if ((int)(listLineInfo[stLineInfo.nLineIdx + 1].dLength - dValveNearDist) <= Constants.nStandardNearDist &&
                                        listLineInfo[stLineInfo.nLineIdx + 1].bOffsetPrevLine == false)
                                    {
                                        IsNextEnd = true;
                                    }
                                    else
                                    {
                                        IsNextEnd = false;
                                    }
                                }
                            }
                        }

                        // nBraceCnt counts steps, nRealBraceCnt counts vertical braces, and
                        // nBraceCntOffset is the number of step positions visited; only every
                        // other step position gets a brace.
                        nBraceCnt = 0;
                        nRealBraceCnt = 0;
                        int nBraceCntOffset = 0;
                        // dClampLength is the length shared between the vertical braces, reduced
                        // by the valve or near distances at either end.
                        double dClampLength = dLineLength;
                        // valve dist만큼을 빼고 계산처리
                        if (bValveStart || bNearStart)
                        {
                            dClampLength = dLineLength - dMaxLength;
                        }

                        // valve dist만큼을 빼고 계산처리
                        if (bValveEnd || bNearEnd)
                        {
                            dClampLength = dClampLength - dMinLength;
                        }

                        // A valve or near start with IsNextEnd keeps one dVerMaxLength and divides
                        // the rest. A clamp of 10000 with a dVerMaxLength of 3000 gives nMod 7000
                        // and 3 intervals, so 5 braces, 8 steps and 6 positions. With nMod of 0 or
                        // less there is a single brace.
                        if ((bValveStart || bNearStart) && IsNextEnd)
                        {
                            int nMod = (int)(dClampLength - Global.dVerMaxLength);

                            #region 나머지가 없으면 2개만 남겨두고 추가
                            if (nMod > 0)
                            {
                                nBraceCnt = nMod / (int)Global.dVerMaxLength;
                                if (nMod % (int)Global.dVerMaxLength > 0)
                                {
                                    nBraceCnt++;
                                }

                                nRealBraceCnt = nBraceCnt + 2;

                                nBraceCntOffset = nBraceCnt * 2;
                                nBraceCnt = nBraceCnt * 2 + 2;
                            }
                            else
                            {
                                nRealBraceCnt = 1;
                                nBraceCnt = 1;
                                nBraceCntOffset = 1;
                            }
                            #endregion
                        }
                        else if (IsCurStart == true && IsNextEnd)
                        {
                            int nMod = (int)(dClampLength - Global.dVerMaxLength);

                            #region 나머지가 없으면 2개만 남겨두고 추가
                            if (nMod > 0)
                            {
                                nBraceCnt = nMod / (int)Global.dVerMaxLength;
                                if (nMod % (int)Global.dVerMaxLength > 0)
                                {
                                    nBraceCnt++;
                                }

                                nRealBraceCnt = nBraceCnt + 2;

                                nBraceCntOffset = nBraceCnt * 2;
                                nBraceCnt = nBraceCnt * 2 + 2;
                            }
                            #endregion
                        }
                        else if (IsCurStart == true || IsNextEnd == true)
                        {
                            // A joint at one end only, where the first interval is dHorMaxLength.
                            // A clamp of 8000 with a dHorMaxLength of 2000 and a dVerMaxLength of
                            // 3000 gives nMod 6000, 2 intervals, 3 braces and 5 steps; there are 4
                            // positions after a start joint and 3 otherwise. A non-positive nMod
                            // leaves nRealBraceCnt at 0.
                            int nMod = (int)(dClampLength - Global.dHorMaxLength);

                            #region 나머지가 없으면 2개만 남겨두고 추가
                            int nNextEndMod = 0;
                            if (nMod > 0)
                            {
                                nNextEndMod = nMod / (int)Global.dVerMaxLength;
                                if (nMod % (int)Global.dVerMaxLength > 0)
                                {
                                    nNextEndMod++;
                                }

                                nRealBraceCnt = nNextEndMod + 1;
                                nBraceCnt = nNextEndMod * 2 + 1;
                            }

                            if (IsCurStart)
                            {
                                nBraceCntOffset = nNextEndMod * 2;
                            }
                            else
                            {
                                nBraceCntOffset = nNextEndMod * 2 - 1;
                            }
                            #endregion
                        }
                        else if ((bValveStart || bNearStart) && (bValveEnd || bNearEnd))
                        {
                            // Valve or near points at both ends: like the valve-start case with a
                            // joint, but the positions include the last one at the end distance.
                            // Without room there are 2 braces.
                            int nMod = (int)(dClampLength - Global.dVerMaxLength);

                            #region 나머지가 없으면 1개만 남겨두고 추가
                            if (nMod > 0)
                            {
                                nBraceCnt = nMod / (int)Global.dVerMaxLength;
                                if (nMod % (int)Global.dVerMaxLength > 0)
                                {
                                    nBraceCnt++;
                                }

                                nRealBraceCnt = nBraceCnt + 2;

                                nBraceCntOffset = nBraceCnt * 2 + 2;
                                nBraceCnt = nBraceCnt * 2 + 2;
                            }
                            else
                            {
                                nRealBraceCnt = 2;
                                nBraceCnt = 2;
                                nBraceCntOffset = 2;
                            }
                            #endregion
                        }
                        else if (bValveStart || bNearStart)
                        {
                            // Valve or near start only: the first interval is dHorMaxLength and
                            // the rest uses dVerMaxLength; without room there is one brace.
                            int nMod = (int)(dClampLength - Global.dHorMaxLength);

                            #region 나머지가 없으면 1개만 남겨두고 추가
                            int nNextEndMod = 0;
                            if (nMod > 0)
                            {
                                nNextEndMod = nMod / (int)Global.dVerMaxLength;
                                if (nMod % (int)Global.dVerMaxLength > 0)
                                {
                                    nNextEndMod++;
                                }

                                nRealBraceCnt = nNextEndMod + 1;
                                nBraceCnt = nNextEndMod * 2 + 1;
                                nBraceCntOffset = nNextEndMod * 2 + 1;
                            }
                            else
                            {
                                nRealBraceCnt = 1;
                                nBraceCnt = 1;
                                nBraceCntOffset = 1;
                            }
                            #endregion
                        }
                        else if (bValveEnd || bNearEnd)
                        {
                            // Valve or near end only: counted the same way as a valve or near
                            // start.
                            int nMod = (int)(dClampLength - Global.dHorMaxLength);

                            #region 나머지가 없으면 1개만 남겨두고 추가
                            int nNextEndMod = 0;
                            if (nMod > 0)
                            {
                                nNextEndMod = nMod / (int)Global.dVerMaxLength;
                                if (nMod % (int)Global.dVerMaxLength > 0)
                                {
                                    nNextEndMod++;
                                }

                                nRealBraceCnt = nNextEndMod + 1;
                                nBraceCnt = nNextEndMod * 2 + 1;
                                nBraceCntOffset = nNextEndMod * 2 + 1;
                            }
                            else
                            {
                                nRealBraceCnt = 1;
                                nBraceCnt = 1;
                                nBraceCntOffset = 1;
                            }
                            #endregion
                        }
                        else
                        {
                            // No joint and no valve: ceil(clamp / dVerMaxLength) braces on every
                            // other of twice as many steps. For example, 10000 with 3000 gives 4
                            // braces, 8 steps and 7 positions.
                            nBraceCnt = (int)dClampLength / (int)Global.dVerMaxLength;
                            if ((int)dClampLength % (int)Global.dVerMaxLength > 0)
                            {
                                nBraceCnt++;
                            }
                            nRealBraceCnt = nBraceCnt;
                            nBraceCntOffset = nBraceCnt * 2 - 1;
                            nBraceCnt *= 2;
                        }

                        // With no vertical brace planned, the record is stored and the loop moves
                        // on.
                        if (nRealBraceCnt == 0)
                        {
                            listLineInfo[i] = stLineInfo;
                            continue;
                        }

                        // Step length. With more than one step, the quotient is passed through
                        // Global.IntCeiling with -2.
                        dBraceInterval = dClampLength / nBraceCnt;
                        if (nBraceCnt > 1)
                        {
                            dBraceInterval = Global.IntCeiling(dClampLength / nBraceCnt, -2);
                        }

                        #region offset 구간에 걸리는 경우 갯수 재계산
                        // Visits the same positions as the placement loop. When one falls in the
                        // jog section with too long a gap, two steps and one brace are added and
                        // the step is recomputed once.
                        for (int j = 0; j < nBraceCntOffset; j++)
                        {
                            if (bValveStart || bNearStart)
                            {
                                if (j == 0)
                                {
                                    dMeasure = dMaxLength;
                                }
                                else if (j == nBraceCntOffset - 1 && (bValveEnd || bNearEnd))
                                {
                                    dMeasure = dLineLength - dMinLength;
                                }
                                else
                                {
                                    dMeasure = dMaxLength + dBraceInterval * j;

                                    // With IsCurStart even positions are skipped, otherwise odd
                                    // ones, so braces sit on every second step.
                                    if (IsCurStart)
                                    {
                                        if (j % 2 == 0)
                                            continue;
                                    }
                                    else if (j % 2 == 1)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                if (j == nBraceCntOffset - 1 && (bValveEnd || bNearEnd))
                                {
                                    dMeasure = dLineLength - dMinLength;
                                }
                                else
                                {
                                    // Without a valve or near start, position j is (j + 1) steps:
                                    // with a step of 1250, j = 0 gives 1250 and j = 2 gives 3750.
                                    dMeasure = dBraceInterval * (j + 1);

                                    if (IsCurStart)
                                    {
                                        if (j % 2 == 0)
                                            continue;
                                    }
                                    else if (j % 2 == 1)
                                    {
                                        continue;
                                    }
                                }
                            }

                            if ((int)dMeasure >= (int)dUnitStart && (int)dMeasure <= (int)dUnitEnd)
                            {
                                if ((int)dBraceInterval + (dUnitEnd - dMeasure + 300) > (int)Global.dHorMaxLength ||
                                    (int)dBraceInterval + (dMeasure - dUnitStart + 300) > (int)Global.dHorMaxLength)
                                {
                                    nBraceCnt += 2;
                                    nBraceCntOffset += 2;
                                    dBraceInterval = dClampLength / nBraceCnt;
                                    if (nBraceCnt > 1)
                                    {
                                        dBraceInterval = Global.IntCeiling(dClampLength / nBraceCnt, -2);
                                    }
                                    nRealBraceCnt++;
                                    break;
                                }
                            }
                        }
                        #endregion

                        // nBraceCnt now holds the horizontal braces plus the planned vertical
                        // ones.
                        stLineInfo.nBraceCnt += nRealBraceCnt;
                        stLineInfo.nVerBraceCnt = nRealBraceCnt;

                        // dFrontAccum sums the steps since the last placed vertical brace, dShift
                        // carries a 50 pull-back into the next brace's front, and bIsOffsetLine
                        // turns true once the first vertical position is passed, so at most one
                        // brace gets bVerticalStart.
                        double dFrontAccum = 0.0;
                        double dShift = 0.0;
                        bool bIsOffsetLine = false;

                        for (int j = 0; j < nBraceCntOffset; j++)
                        {
                            st_BRACE_SET_INFO stBraceInfo = new st_BRACE_SET_INFO();
                            stBraceInfo.strAreaName = Global.strLocation;

                            if (bValveStart || bNearStart)
                            {
                                #region start line brace
                                if (j == 0)
                                {
                                    if (bValveStart)
                                    {
                                        stBraceInfo.bValveBrace = true;
                                    }
                                    else if (bNearStart)
                                    {
                                        stBraceInfo.bNearBrace = true;
                                    }
                                    // The first brace of a valve or near start stands at the start
                                    // distance.
                                    dFrontAccum = dMaxLength;
                                    dMeasure = dMaxLength;
                                }
                                #endregion
                                #region last line brace
                                else if (j == nBraceCntOffset - 1 &&
                                         (bValveEnd || bNearEnd))
                                {
                                    dMeasure = dLineLength - dMinLength;
                                    // With a valve or near end, the last brace stands at the end
                                    // distance from the line end. Its front is what remains after
                                    // the start distance, j - 1 steps and the end distance.
                                    dFrontAccum = dLineLength - dMaxLength - dBraceInterval * (j - 1) - dMinLength;
                                }
                                #endregion
                                else
                                {
                                    dMeasure = dMaxLength + dBraceInterval * j;
                                    dFrontAccum += dBraceInterval;

                                    if (IsCurStart)
                                    {
                                        if (j % 2 == 0)
                                            continue;
                                    }
                                    else if (j % 2 == 1)
                                    {
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                #region last line brace
                                if (j == nBraceCntOffset - 1 &&
                                      (bValveEnd || bNearEnd))
                                {
                                    dMeasure = dLineLength - dMinLength;

                                    if (j > 0)
                                    {
                                        dFrontAccum = dLineLength - dMaxLength - dBraceInterval * (j - 1) - dMinLength;
                                    }
                                    else
                                    {
                                        dFrontAccum = dLineLength - dMinLength;
                                    }
                                }
                                #endregion
                                else
                                {
                                    dMeasure = dBraceInterval * (j + 1);
                                    dFrontAccum += dBraceInterval;

                                    if (IsCurStart)
                                    {
                                        if (j % 2 == 0)
                                        {
                                            // With a joint at the start, the first skipped
                                            // position counts as the vertical start, so no placed
                                            // brace gets bVerticalStart.
                                            bIsOffsetLine = true;
                                            continue;
                                        }
                                    }
                                    else if (j % 2 == 1)
                                    {
                                        continue;
                                    }
                                }
                            }

                            stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                            stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;

                            if (bIsOffsetLine == false)
                            {
                                bIsOffsetLine = true;
                                stBraceInfo.bVerticalStart = true;
                            
                                if (bValveStart || bNearStart)
                                {
                                    stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                }
                            }

                            // The accumulated steps plus any carried shift become the front, and
                            // the default back is two steps.
                            stBraceInfo.dFrontDist = dFrontAccum + dShift;
                            dShift = 0;
                            dFrontAccum = 0;
                            stBraceInfo.dBackDist = dBraceInterval * 2;

                            if (j == nBraceCntOffset - 1)
                            {
                                if (bValveEnd)
                                {
                                    stBraceInfo.bValveBrace = true;
                                }
                                else if (bNearEnd)
                                {
                                    stBraceInfo.bNearBrace = true;
                                }

                                // The last vertical brace when there is no joint at the next line.
                                // A valve or near end uses the end distance. Otherwise, with more
                                // than one step, the back is the line length minus the fronts of
                                // this line's vertical braces added so far and of this one.
                                if (IsNextEnd == false)
                                {
                                    if (bValveEnd || bNearEnd)
                                    {
                                        stBraceInfo.dBackDist = dMinLength;
                                        stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    }
                                    else
                                    {
                                        stBraceInfo.dBackDist = dBraceInterval;
                                        if (nBraceCnt > 1)
                                        {
                                            double dLastBrace = 0.0;
                                            for (int k = 0; k < stLineInfo.nRealBraceCnt - nHorBraceTotal; k++)
                                            {
                                                dLastBrace += listBrace[k + stLineInfo.nBraceStartIdx + nHorBraceTotal].dFrontDist;
                                            }
                                            dLastBrace += stBraceInfo.dFrontDist;

                                            if (dLastBrace == 0)
                                            {
                                                dLastBrace = dBraceInterval;
                                            }

                                            // With a start joint and no vertical brace added yet,
                                            // two steps are counted before this one.
                                            if (IsCurStart && stLineInfo.nRealBraceCnt - stLineInfo.nHorBraceCnt == 0)
                                            {
                                                dLastBrace = dBraceInterval * 2;
                                            }
                                            stBraceInfo.dBackDist = dLineLength - dLastBrace;
                                        }
                                    }
                                    stBraceInfo.bVerticalEnd = true;
                                }
                                else
                                {
                                    // With IsNextEnd the back is computed the same way, but the
                                    // brace is not marked as the vertical end.
                                    stBraceInfo.dBackDist = dBraceInterval;
                                    if (nBraceCnt > 1)
                                    {
                                        double dLastBrace = 0.0;
                                        for (int k = 0; k < stLineInfo.nRealBraceCnt - nHorBraceTotal; k++)
                                        {
                                            dLastBrace += listBrace[k + stLineInfo.nBraceStartIdx + nHorBraceTotal].dFrontDist;
                                        }
                                        dLastBrace += stBraceInfo.dFrontDist;

                                        if (dLastBrace == 0)
                                        {
                                            dLastBrace = dBraceInterval;
                                        }

                                        stBraceInfo.dBackDist = dLineLength - dLastBrace;
                                    }
                                }
                            }

                            stBraceInfo.eBraceType = e_BRACE_TYPE.VerticalBrace;
                            stBraceInfo.nVerBraceIdx = nVerCnt++;

                            int nCalcLineIdx = i;
                            double dLengthToFront = 0.0;
                            double dDistFromStart = dMeasure;
                            int nLineCalcIdx = nLineIdx;

                            bool bMove = false;

                            // Same walk as for horizontal braces, without the special cases for a
                            // short opening line and for the last brace.
                            while (stLineInfo.bOffsetNextLine)
                            {
                                dLengthToFront += listLineInfo[nLineCalcIdx].dLength;

                                if ((int)dLengthToFront >= (int)dMeasure)
                                {
                                    if (listLineInfo[nLineCalcIdx].bOffset)
                                    {
                                        if (Math.Abs(dMeasure - listLineInfo[nLineIdx].dLength) >
                                            Math.Abs(dLineLength - listLineInfo[i].dLength - dMeasure))
                                        {
                                            nCalcLineIdx = i;
                                            dDistFromStart = 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            nCalcLineIdx = nLineIdx;
                                            dDistFromStart = listLineInfo[nCalcLineIdx].dLength - 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        bMove = true;

                                        break;
                                    }
                                    else
                                    {
                                        nCalcLineIdx = nLineCalcIdx;
                                        dLengthToFront -= listLineInfo[nCalcLineIdx].dLength;
                                        break;
                                    }
                                }

                                nLineCalcIdx++;
                                dDistFromStart = dMeasure - dLengthToFront;
                            }

                            stBraceInfo.nIdx = listBrace.Count;
                            int nSourceBraceidx =
                                GetPrevBraceIdx(stBraceInfo.eBraceType, stBraceInfo.nIdx, listBrace);

                            if (bMove)
                            {
                                stBraceInfo.bMove = true;

                                if (nCalcLineIdx == nLineIdx)
                                {
                                    stBraceInfo.dFrontDist = stBraceInfo.dFrontDist - (dMeasure - dDistFromStart);
                                    stBraceInfo.dBackDist = stBraceInfo.dBackDist + (dMeasure - dDistFromStart);
                                }
                                else
                                {
                                    // When moved onto another line, the brace keeps the sum of
                                    // front and back and only the split between them changes.
                                    double dDistance = stBraceInfo.dFrontDist + stBraceInfo.dBackDist;
                                    stBraceInfo.dFrontDist = stBraceInfo.dFrontDist + dLengthToFront - dMeasure + dDistFromStart;
                                    stBraceInfo.dBackDist = dDistance - stBraceInfo.dFrontDist;
                                }


                                // The previous vertical brace's back is synced unless this brace
                                // is the vertical end, or the previous one is the last brace
                                // recorded for its own line.
                                if (nSourceBraceidx > -1 &&
                                    stBraceInfo.bVerticalEnd == false &&
                                    nSourceBraceidx != listLineInfo[listBrace[nSourceBraceidx].nLineIdx].nBraceEndIdx)
                                {
                                    st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                    stTempBraceInfo.dBackDist = stBraceInfo.dFrontDist;
                                    listBrace[nSourceBraceidx] = stTempBraceInfo;
                                }
                            }
                            else if (stLineInfo.bOffsetNextLine == false)
                            {
                                // Outside a group, the distance along the line is the position
                                // itself.
                                dDistFromStart = dMeasure;
                            }

                            int nUnitLineStart = GetUnitLineIndex(stBraceInfo, nCalcLineIdx, dDistFromStart, out dVerMeasureStart, out dVerMeasureEnd);
                            if (nUnitLineStart >= 0)
                            {
                                stBraceInfo.nUnitLineIdx = nUnitLineStart;
                                stBraceInfo.nLineIdx = nCalcLineIdx;
                                ZwSoft.ZwCAD.DatabaseServices.Line acLine =
                                    listUnitLine[nUnitLineStart].line;
                                ZwSoft.ZwCAD.Geometry.Point3d ptLineStart = acLine.StartPoint;
                                double dAngle = acLine.Angle;
                                dMeasure = dVerMeasureStart;

                                // 업스트림 거리 보정
                                if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bMove)
                                {
                                    if (listBrace[nSourceBraceidx].nLineIdx == stBraceInfo.nLineIdx ||
                                        (listBrace[nSourceBraceidx].nLineIdx != stBraceInfo.nLineIdx &&
                                         stLineInfo.bOffsetNextLine &&
                                         listBrace[stBraceInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                    {
                                        st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                        stTempBraceInfo.dBackDist = stBraceInfo.dFrontDist;
                                        stTempBraceInfo.bMove = false;
                                        listBrace[nSourceBraceidx] = stTempBraceInfo;
                                    }
                                }

                                if ((int)dVerMeasureEnd != 0)
                                {
                                    if (j == 0)
                                    {
                                        dMaxLength = dVerMeasureStart;
                                    }

                                    stBraceInfo.dFrontDist = stBraceInfo.dFrontDist + dVerMeasureEnd;
                                    stBraceInfo.dBackDist = stBraceInfo.dBackDist - dVerMeasureEnd;
                                    stBraceInfo.bMove = true;

                                    if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bVerticalEnd == false)
                                    {
                                        st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                        stTempBraceInfo.dBackDist = stTempBraceInfo.dBackDist + dVerMeasureEnd;
                                        listBrace[nSourceBraceidx] = stTempBraceInfo;
                                    }
                                }

                                stBraceInfo.pt3dBrace =
                                    GetSettingPosition(dAngle, dMeasure, ptLineStart,
                                                        e_BRACE_TERMINAL_POSITION.start);

                                // Compares the new position with each horizontal brace of this
                                // line. One closer than 50 (by GetLength) pulls the brace 50 back
                                // toward the start, carries those 50 into the next vertical
                                // brace's front, and reduces the previous vertical brace's back.
                                // Only the first clash counts.
                                for (int k = stLineInfo.nBraceStartIdx; k <= stLineInfo.nBraceEndIdx; k++)
                                {
                                    if (listBrace[k].eBraceType != e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        break;
                                    }

                                    if ((int)GetLength(listBrace[k].pt3dBrace, stBraceInfo.pt3dBrace) < 50)
                                    {
                                        dShift = 50;
                                        stBraceInfo.dFrontDist = stBraceInfo.dFrontDist - dShift;
                                        stBraceInfo.dBackDist = stBraceInfo.dBackDist + dShift;
                                        if (j < nBraceCntOffset - 1)
                                        {
                                            stBraceInfo.bMove = true;
                                        }
                                        stBraceInfo.pt3dBrace =
                                            GetSettingPosition(dAngle, dMeasure - dShift, ptLineStart,
                                                        e_BRACE_TERMINAL_POSITION.start);

                                        if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bVerticalEnd == false)
                                        {
                                            st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                            stTempBraceInfo.dBackDist = stTempBraceInfo.dBackDist - dShift;
                                            listBrace[nSourceBraceidx] = stTempBraceInfo;
                                        }
                                        break;
                                    }
                                }

                                stBraceInfo.strBraceName =
                                    GetBraceDir(listUnitLine[nUnitLineStart].strLayer,
                                                stBraceInfo.eBraceType, dAngle,
                                                out stBraceInfo.dBraceAngle, out stBraceInfo.strCaliber);

                                listBrace.Add(stBraceInfo);
                                stLineInfo.nRealBraceCnt++;
                            }
                        }

                        // Final end index, covering both the horizontal and the vertical braces of
                        // the line.
                        stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        #endregion
                    }
                    else if ((int)dLineLength > Constants.nExceptLength &&
                             (int)dLineLength < 6000)
                    {
                        // Lines or groups longer than nExceptLength and under 6000 get one
                        // horizontal brace and, unless a neighbouring joint is dt600, one vertical
                        // brace.
                        st_BRACE_SET_INFO stFirstBrace = new st_BRACE_SET_INFO();

                        stFirstBrace.strAreaName = Global.strLocation;
                        stFirstBrace.nIdx = listBrace.Count;
                        if (bValveStart || bNearStart)
                        {
                            if (bValveStart)
                            {
                                stFirstBrace.bValveBrace = true;
                            }
                            else if (bNearStart)
                            {
                                stFirstBrace.bNearBrace = true;
                            }

                            // A valve or near start types the brace's start as dt600; the
                            // distances come from the values chosen for the line.
                            eStartType = e_DIST_TYPE.dt600;
                        }
                        else if (bValveStart == false && bNearStart == false && bEnd)
                        {
                            // A chain end without a valve or near start and without a dt600 start
                            // gets its one brace in the middle: for 5000, that is 2500 plus
                            // Constants.dMinMove from the start.
                            if (eStartType != e_DIST_TYPE.dt600)
                            {
                                dMaxLength = dLineLength / 2 + Constants.dMinMove;
                                eStartType = e_DIST_TYPE.dtCenter;
                                dMinLength = dLineLength - dMaxLength;
                                eEndType = e_DIST_TYPE.dtCenter;
                            }
                        }
                        else if (bValveEnd || bNearEnd)
                        {
                            if (bValveEnd)
                            {
                                stFirstBrace.bValveBrace = true;
                            }
                            else if (bNearEnd)
                            {
                                stFirstBrace.bNearBrace = true;
                            }

                            // A valve or near end puts the brace at that distance from the line
                            // end.
                            dMinLength = bValveEnd ? Global.dValveDist : Global.dNearDist;
                            eEndType = e_DIST_TYPE.dt600;
                        }
                        else
                        {
                            // Otherwise the start type chosen earlier decides. dtCenter gives the
                            // middle, and dt600 gives the near distance with no end. Anything else
                            // puts the brace at the end distance from the line end: 5000 minus
                            // 1800 gives 3200.
                            if (eStartType == e_DIST_TYPE.dtCenter)
                            {
                                dMaxLength = dLineLength / 2 + Constants.dMinMove;
                                eStartType = e_DIST_TYPE.dtCenter;
                                dMinLength = dLineLength - dMaxLength;
                                eEndType = e_DIST_TYPE.dtCenter;
                            }
                            else if (eStartType == e_DIST_TYPE.dt600)
                            {
                                dMaxLength = Global.dNearDist;
                                eStartType = e_DIST_TYPE.dt600;
                                dMinLength = 0;
                                eEndType = e_DIST_TYPE.dt0;
                            }
                            else
                            {
                                dMaxLength = dLineLength - dMinLength;
                                eStartType = e_DIST_TYPE.dt1800;

                                // 날길이 no background 2M 이하일 떄
                                if (i + 2 < listLineInfo.Count &&
                                    !listLineInfo[i + 1].bEnd &&
                                    !listLineInfo[i + 1].bOffsetPrevLine &&
                                    !listLineInfo[i + 2].bOffsetPrevLine &&
                                    (int)(listLineInfo[i + 1].dLength - Global.dNearDist) <= Constants.nStandardNearDist &&
                                    (int)(listLineInfo[i + 2].dLength - Global.dNearDist) <= Constants.nStandardNearDist)
                                {
                                    #region no background 150, nearbrace 500
                                    // This override applies when the next two lines continue,
                                    // neither opens a group, and each is at most nStandardNearDist
                                    // longer than dNearDist.
                                    dMaxLength = Global.dNearDist;
                                    eStartType = e_DIST_TYPE.dt1800;

                                    dMinLength = 0;
                                    eEndType = e_DIST_TYPE.dt0;
                                    #endregion
                                }
                            }
                        }

                        int nCalcLineIdx = i;
                        dMeasure = dMaxLength;
                        double dLengthToFront = 0.0;
                        double dDistFromStart = dMeasure;
                        int nLineCalcIdx = nLineIdx;

                        bool bMove = false;

                        if (bValveStart || bNearStart)
                        {
                            // With a valve or near start, the brace goes on the opening line at
                            // the start distance.
                            nCalcLineIdx = nLineIdx;
                            dDistFromStart = dMaxLength;

                            stFirstBrace.dFrontDist = dMaxLength;
                            stFirstBrace.dBackDist = dLineLength - stFirstBrace.dFrontDist;
                        }
                        else if (bValveEnd || bNearEnd)
                        {
                            #region last line brace
                            // On a line of at most 650 the end distance becomes its middle; the
                            // distance along the line is then its length minus the end distance.
                            if (listLineInfo[nCalcLineIdx].dLength <= 650)
                            {
                                dMinLength = listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                            }

                            dDistFromStart = listLineInfo[nCalcLineIdx].dLength - dMinLength;

                            stFirstBrace.dFrontDist = dLineLength - dMinLength;
                            stFirstBrace.dBackDist = dMinLength;
                            #endregion
                        }
                        else
                        {
                            // Same group walk as for the long lines above.
                            while (stLineInfo.bOffsetNextLine)
                            {
                                dLengthToFront += listLineInfo[nLineCalcIdx].dLength;

                                if ((int)dLengthToFront >= (int)dMeasure)
                                {
                                    if (listLineInfo[nLineCalcIdx].bOffset)
                                    {
                                        if ((int)Math.Abs(dMeasure - listLineInfo[nLineIdx].dLength) >
                                            (int)Math.Abs(dLineLength - listLineInfo[i].dLength - dMeasure))
                                        {
                                            nCalcLineIdx = i;
                                            dDistFromStart = 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            nCalcLineIdx = nLineIdx;
                                            dDistFromStart = listLineInfo[nCalcLineIdx].dLength - 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        bMove = true;

                                        break;
                                    }
                                    else
                                    {
                                        nCalcLineIdx = nLineCalcIdx;
                                        dLengthToFront -= listLineInfo[nCalcLineIdx].dLength;
                                        break;
                                    }
                                }

                                nLineCalcIdx++;
                                dDistFromStart = dMeasure - dLengthToFront;
                            }

                            // For a line outside a group, nLineIdx is lowered to the previous line
                            // here, and the bMove comparison below then uses that value.
                            if (nLineIdx > 0 && nLineIdx == i)
                            {
                                nLineIdx--;
                            }

                            if (bMove)
                            {
                                stFirstBrace.bMove = true;

                                if (nCalcLineIdx == nLineIdx)
                                {
                                    stFirstBrace.dFrontDist = dDistFromStart;
                                }
                                else
                                {
                                    stFirstBrace.dFrontDist = dLengthToFront + dDistFromStart;
                                }
                                stFirstBrace.dBackDist = dLineLength - stFirstBrace.dFrontDist;
                            }
                            else
                            {
                                if (stLineInfo.bOffsetNextLine == false)
                                {
                                    dDistFromStart = dMeasure;
                                }

                                stFirstBrace.dFrontDist = dMeasure;
                                stFirstBrace.dBackDist = dLineLength - stFirstBrace.dFrontDist;
                            }
                        }

                        // The single horizontal brace is also the line's last brace.
                        stFirstBrace.bLineLastBrace = true;
                        stFirstBrace.eStartDistType = eStartType;
                        stFirstBrace.eEndDistType = eEndType;
                        stFirstBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                        // When no segment is found, the line gets no braces and the record is not
                        // stored in this iteration.
                        int nUnitLineStart = GetUnitLineIndex(stFirstBrace, nCalcLineIdx, dDistFromStart, out dVerMeasureStart, out dVerMeasureEnd);
                        if (nUnitLineStart < 0)
                        {
                            continue;
                        }

                        stFirstBrace.nUnitLineIdx = nUnitLineStart;
                        stFirstBrace.nLineIdx = nCalcLineIdx;
                        ZwSoft.ZwCAD.DatabaseServices.Line acLine =
                            listUnitLine[nUnitLineStart].line;
                        ZwSoft.ZwCAD.Geometry.Point3d ptLineStart = acLine.StartPoint;
                        double dAngle = acLine.Angle;
                        dMeasure = dVerMeasureStart;

                        stFirstBrace.nHorBraceIdx = nHorCnt++;

                        #region 업스트림 거리 보정
                        int nSourceBraceidx =
                            GetPrevBraceIdx(stFirstBrace.eBraceType, stFirstBrace.nIdx, listBrace);
                        if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bMove)
                        {
                            if (listBrace[nSourceBraceidx].nLineIdx == stFirstBrace.nLineIdx ||
                                (listBrace[nSourceBraceidx].nLineIdx != stFirstBrace.nLineIdx &&
                                 stLineInfo.bOffsetNextLine &&
                                 listBrace[stFirstBrace.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                            {
                                st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                stTempBraceInfo.dBackDist = stFirstBrace.dFrontDist;
                                stTempBraceInfo.bMove = false;
                                listBrace[nSourceBraceidx] = stTempBraceInfo;
                            }
                        }
                        #endregion

                        if ((int)dVerMeasureEnd != 0)
                        {
                            stFirstBrace.dFrontDist = stFirstBrace.dFrontDist + dVerMeasureEnd;
                            stFirstBrace.dBackDist = stFirstBrace.dBackDist - dVerMeasureEnd;
                            stFirstBrace.bMove = true;
                            if (nSourceBraceidx > -1 && listBrace[nSourceBraceidx].bLineLastBrace == false)
                            {
                                st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidx];
                                stTempBraceInfo.dBackDist = stTempBraceInfo.dBackDist + dVerMeasureEnd;
                                listBrace[nSourceBraceidx] = stTempBraceInfo;
                            }
                        }

                        stFirstBrace.pt3dBrace =
                            GetSettingPosition(dAngle, dMeasure, ptLineStart,
                                                e_BRACE_TERMINAL_POSITION.start);

                        stFirstBrace.strBraceName =
                            GetBraceDir(acLine.Layer,
                                        stFirstBrace.eBraceType, dAngle,
                                        out stFirstBrace.dBraceAngle, out stFirstBrace.strCaliber);

                        // The start and end indexes both point at this brace.
                        stLineInfo.nBraceCnt = stLineInfo.nRealBraceCnt = 1;
                        stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx = listBrace.Count;
                        stLineInfo.nHorBraceCnt = 1;
                        listBrace.Add(stFirstBrace);

                        // A line without a valve or near start that has a dt600 joint on either
                        // side gets no vertical brace.
                        if (bValveStart == false && bNearStart == false)
                        {
                            if ((bStart == false &&
                                 listLineInfo[stLineInfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600) ||
                                (bEnd == false &&
                                 listLineInfo[stLineInfo.nLineIdx + 1].eStartDistType == e_DIST_TYPE.dt600))
                            {
                                listLineInfo[i] = stLineInfo;
                                continue;
                            }
                        }

                        if (bValveStart || bNearStart)
                        {
                            if (bValveStart)
                            {
                                stFirstBrace.bValveBrace = true;
                            }
                            else if (bNearStart)
                            {
                                stFirstBrace.bNearBrace = true;
                            }

                            // The vertical brace sits 50 before the horizontal one: a start
                            // distance of 600 gives 550.
                            dMaxLength -= 50;
                            nCalcLineIdx = nLineIdx;
                            dDistFromStart = dMaxLength;

                            stFirstBrace.dFrontDist = dMaxLength;
                            stFirstBrace.dBackDist = dLineLength - stFirstBrace.dFrontDist;
                        }
                        else if (bValveEnd || bNearEnd)
                        {
                            if (bValveEnd)
                            {
                                stFirstBrace.bValveBrace = true;
                            }
                            else if (bNearEnd)
                            {
                                stFirstBrace.bNearBrace = true;
                            }

                            #region last line brace
                            if (listLineInfo[nCalcLineIdx].dLength <= 650)
                            {
                                dMinLength = listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                            }
                            // With a valve or near end, the vertical brace sits 50 before the end
                            // position.
                            dMaxLength = dLineLength - dMinLength - 50;

                            dDistFromStart = dMaxLength;

                            stFirstBrace.dFrontDist = dMaxLength;
                            stFirstBrace.dBackDist = dMinLength;
                            #endregion
                        }
                        else
                        {
                            nCalcLineIdx = i;
                            // Otherwise it goes 50 before the middle: 4000 gives 2000 plus
                            // Constants.dMinMove minus 50, placed with the same group walk.
                            dMaxLength = dLineLength / 2 + Constants.dMinMove;
                            dMaxLength -= 50;
                            dMeasure = dMaxLength;
                            dLengthToFront = 0.0;
                            dDistFromStart = dMeasure;
                            nLineCalcIdx = nLineIdx;
                            bMove = false;

                            while (stLineInfo.bOffsetNextLine)
                            {
                                dLengthToFront += listLineInfo[nLineCalcIdx].dLength;

                                if ((int)dLengthToFront >= (int)dMeasure)
                                {
                                    if (listLineInfo[nLineCalcIdx].bOffset)
                                    {
                                        if ((int)Math.Abs(dMeasure - listLineInfo[nLineIdx].dLength) >
                                            (int)Math.Abs(dLineLength - listLineInfo[i].dLength - dMeasure))
                                        {
                                            nCalcLineIdx = i;
                                            dDistFromStart = 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            nCalcLineIdx = nLineIdx;
                                            dDistFromStart = listLineInfo[nCalcLineIdx].dLength - 300;
                                            // 라인 길이가 300보다 작으면 angle 설치가 되지 않기 때문에
                                            if ((int)listLineInfo[nCalcLineIdx].dLength < 400)
                                            {
                                                dDistFromStart =
                                                    listLineInfo[nCalcLineIdx].dLength / 2 + Constants.dMinMove;
                                            }
                                        }
                                        bMove = true;

                                        break;
                                    }
                                    else
                                    {
                                        nCalcLineIdx = nLineCalcIdx;
                                        dLengthToFront -= listLineInfo[nCalcLineIdx].dLength;
                                        break;
                                    }
                                }

                                nLineCalcIdx++;
                                dDistFromStart = dMeasure - dLengthToFront;
                            }

                            if (nLineIdx > 0 && nLineIdx == i)
                            {
                                nLineIdx--;
                            }

                            if (bMove)
                            {
                                stFirstBrace.bMove = true;

                                if (nCalcLineIdx == nLineIdx)
                                {
                                    stFirstBrace.dFrontDist = dDistFromStart;
                                }
                                else
                                {
                                    stFirstBrace.dFrontDist = dLengthToFront + dDistFromStart;
                                }
                                stFirstBrace.dBackDist = dLineLength - stFirstBrace.dFrontDist;
                            }
                            else
                            {
                                if (stLineInfo.bOffsetNextLine == false)
                                {
                                    dDistFromStart = dMeasure;
                                }

                                stFirstBrace.dFrontDist = dMeasure;
                                stFirstBrace.dBackDist = dLineLength - stFirstBrace.dFrontDist;
                            }
                        }

                        // stFirstBrace is reused, so fields set for the horizontal brace and not
                        // reassigned, such as bLineLastBrace and nHorBraceIdx, are still set when
                        // it is added again.
                        stFirstBrace.nIdx = listBrace.Count;
                        stFirstBrace.eStartDistType = e_DIST_TYPE.dtCenter;
                        stFirstBrace.eEndDistType = e_DIST_TYPE.dtCenter;
                        stFirstBrace.eBraceType = e_BRACE_TYPE.VerticalBrace;

                        int nUnitLineStartVer = GetUnitLineIndex(stFirstBrace, nCalcLineIdx, dDistFromStart, out dVerMeasureStart, out dVerMeasureEnd);
                        if (nUnitLineStartVer < 0)
                        {
                            continue;
                        }

                        stFirstBrace.nUnitLineIdx = nUnitLineStartVer;
                        stFirstBrace.nLineIdx = nCalcLineIdx;
                        acLine = listUnitLine[nUnitLineStartVer].line;
                        ptLineStart = acLine.StartPoint;
                        dAngle = acLine.Angle;
                        dMeasure = dVerMeasureStart;

                        stFirstBrace.nVerBraceIdx = nVerCnt++;
                        stFirstBrace.bVerticalStart = stFirstBrace.bVerticalEnd = true;

                        // Looks for the previous vertical brace starting from nIdx - 1.
                        int nSourceBraceidxVer = GetPrevBraceIdx(stFirstBrace.eBraceType, stFirstBrace.nIdx - 1, listBrace);
                        if (nSourceBraceidxVer > -1 && listBrace[nSourceBraceidxVer].bMove)
                        {
                            if (listBrace[nSourceBraceidxVer].nLineIdx == stFirstBrace.nLineIdx ||
                                (listBrace[nSourceBraceidxVer].nLineIdx != stFirstBrace.nLineIdx &&
                                 stLineInfo.bOffsetNextLine))
                            {
                                st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidxVer];
                                stTempBraceInfo.dBackDist = stFirstBrace.dFrontDist;
                                stTempBraceInfo.bMove = false;
                                listBrace[nSourceBraceidxVer] = stTempBraceInfo;
                            }
                        }

                        if ((int)dVerMeasureEnd != 0)
                        {
                            stFirstBrace.dFrontDist = stFirstBrace.dFrontDist + dVerMeasureEnd;
                            stFirstBrace.dBackDist = stFirstBrace.dBackDist - dVerMeasureEnd;
                            stFirstBrace.bMove = true;

                            if (nSourceBraceidxVer > -1 && listBrace[nSourceBraceidxVer].bVerticalEnd == false)
                            {
                                st_BRACE_SET_INFO stTempBraceInfo = listBrace[nSourceBraceidxVer];
                                stTempBraceInfo.dBackDist = stTempBraceInfo.dBackDist + dVerMeasureEnd;
                                listBrace[nSourceBraceidxVer] = stTempBraceInfo;
                            }
                        }

                        stFirstBrace.pt3dBrace =
                            GetSettingPosition(dAngle, dMeasure, ptLineStart,
                                                e_BRACE_TERMINAL_POSITION.start);

                        stFirstBrace.strBraceName =
                            GetBraceDir(acLine.Layer,
                                        stFirstBrace.eBraceType, dAngle,
                                        out stFirstBrace.dBraceAngle, out stFirstBrace.strCaliber);

                        // Postfix increment: nBraceCnt takes the count before the increment (1),
                        // and nRealBraceCnt becomes 2.
                        stLineInfo.nBraceCnt = stLineInfo.nRealBraceCnt++;
                        // nBraceEndIdx now points at the vertical brace.
                        stLineInfo.nBraceEndIdx = listBrace.Count;
                        stLineInfo.nVerBraceCnt = 1;
                        listBrace.Add(stFirstBrace);
                    }
                    else
                    {
                        // Lines not longer than nExceptLength that still reach placement get one
                        // horizontal brace and possibly one vertical one.
                        st_BRACE_SET_INFO stFirstBrace = new st_BRACE_SET_INFO();

                        stFirstBrace.strAreaName = Global.strLocation;

                        int nCalcLineIdx = i;
                        if (stLineInfo.bOffsetNextLine)
                        {
                            // In a group whose start distance lies before the jog section, the
                            // brace goes on the opening line.
                            if ((int)dMaxLength < (int)dUnitStart)
                            {
                                nCalcLineIdx = nLineIdx;
                            }
                        }
                        else if (bValveStart || bNearStart)
                        {
                            double dValvenNearDist = bValveStart ? Global.dValveDist : Global.dNearDist;

                            // If the first segment is shorter than the valve or near distance plus
                            // 150, the brace goes to that segment's middle.
                            if (listUnitLine[stLineInfo.nUnitLineFirstIdx].line.Length < dValvenNearDist + 150)
                            {
                                dMaxLength = listUnitLine[stLineInfo.nUnitLineFirstIdx].line.Length / 2 + Constants.dMinMove;
                            }

                            stFirstBrace.dFrontDist = dMaxLength;
                        }
                        else if (bStart)
                        {
                            dMaxLength = dLineLength / 2 + Constants.dMinMove;
                        }
                        else if (bValveEnd || bNearEnd)
                        {
                            dMaxLength = dLineLength - dMinLength;

                            double dValvenNearDist = bValveEnd ? Global.dValveDist : Global.dNearDist;

                            // If the last segment is shorter than that distance plus 150,
                            // dMaxLength becomes half that segment plus Constants.dMinMove.
                            if (listUnitLine[stLineInfo.nUnitLineEndIdx].line.Length < dValvenNearDist + 150)
                            {
                                dMaxLength = listUnitLine[stLineInfo.nUnitLineEndIdx].line.Length / 2 + Constants.dMinMove;
                            }
                        }
                        else if (dLineLength < dMaxLength)
                        {
                            // A start distance beyond the line's length moves the brace to the
                            // line's middle.
                            dMaxLength = dLineLength / 2 + Constants.dMinMove;
                        }

                        if (bValveStart || bValveEnd)
                        {
                            stFirstBrace.bValveBrace = true;
                        }
                        if (bNearStart || bNearEnd)
                        {
                            stFirstBrace.bNearBrace = true;
                        }

                        stFirstBrace.eStartDistType = eStartType;
                        stFirstBrace.eEndDistType = eEndType;

                        // A brace within nStandardNearDist of a continuing line's start, where
                        // this line's start caliber is at least the previous line's end caliber,
                        // marks the start dt600 on both the brace and the record. listLineInfo[i -
                        // 1] is read only when bStart is false.
                        if ((int)dMaxLength <= Constants.nStandardNearDist && !stLineInfo.bStart &&
                            stLineInfo.nStartCaliber >= listLineInfo[i - 1].nEndCaliber)
                        {
                            stFirstBrace.eStartDistType = e_DIST_TYPE.dt600;
                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                            listLineInfo[i] = stLineInfo;
                        }
                        // The same rule at the end, against the next line's start caliber.
                        if ((int)(dLineLength - dMaxLength) <= Constants.nStandardNearDist && 
                            !stLineInfo.bEnd &&
                            stLineInfo.nEndCaliber >= listLineInfo[i + 1].nStartCaliber)
                        {
                            stFirstBrace.eEndDistType = e_DIST_TYPE.dt600;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                            listLineInfo[i] = stLineInfo;
                        }

                        stFirstBrace.bLineLastBrace = true;

                        stFirstBrace.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                        stFirstBrace.dFrontDist = dMaxLength;
                        stFirstBrace.dBackDist = dLineLength - dMaxLength;

                        int nUnitLineStart = GetUnitLineIndex(stFirstBrace, nCalcLineIdx, dMaxLength, out dVerMeasureStart, out dVerMeasureEnd);
                        if (nUnitLineStart < 0)
                        {
                            continue;
                        }

                        stFirstBrace.nUnitLineIdx = nUnitLineStart;
                        stFirstBrace.nLineIdx = nCalcLineIdx;
                        ZwSoft.ZwCAD.DatabaseServices.Line acLine =
                            listUnitLine[nUnitLineStart].line;
                        ZwSoft.ZwCAD.Geometry.Point3d ptLineStart = acLine.StartPoint;
                        double dAngle = acLine.Angle;
                        dMeasure = dVerMeasureStart;

                        stFirstBrace.nHorBraceIdx = nHorCnt++;
                        stFirstBrace.pt3dBrace =
                            GetSettingPosition(dAngle, dMeasure, ptLineStart,
                                                e_BRACE_TERMINAL_POSITION.start);

                        stFirstBrace.strBraceName =
                            GetBraceDir(acLine.Layer,
                                        stFirstBrace.eBraceType, dAngle,
                                        out stFirstBrace.dBraceAngle, out stFirstBrace.strCaliber);

                        stFirstBrace.nIdx = listBrace.Count;
                        stLineInfo.nBraceCnt = stLineInfo.nRealBraceCnt = 1;
                        stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx = listBrace.Count;
                        stLineInfo.nHorBraceCnt = 1;
                        listBrace.Add(stFirstBrace);

                        // With a dt600 joint on either side, no vertical brace is added.
                        if ((stLineInfo.bStart == false &&
                             listLineInfo[stLineInfo.nLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600) ||
                            (stLineInfo.bEnd == false &&
                             listLineInfo[stLineInfo.nLineIdx + 1].eStartDistType == e_DIST_TYPE.dt600))
                        {
                            listLineInfo[i] = stLineInfo;
                            continue;
                        }

                        // The vertical brace goes 50 before the horizontal one, on the unit line
                        // found from nLineIdx, while the record stores i.
                        dMaxLength -= 50;
                        stFirstBrace.eBraceType = e_BRACE_TYPE.VerticalBrace;
                        stFirstBrace.dFrontDist = dMaxLength;
                        stFirstBrace.dBackDist = dLineLength - dMaxLength;

                        int nUnitLineStartVer =
                            GetUnitLineIndex(stFirstBrace, nLineIdx, dMaxLength, out dVerMeasureStart, out dVerMeasureEnd);
                        if (nUnitLineStartVer < 0)
                        {
                            continue;
                        }

                        stFirstBrace.nUnitLineIdx = nUnitLineStartVer;
                        stFirstBrace.nLineIdx = i;
                        acLine = listUnitLine[nUnitLineStartVer].line;
                        ptLineStart = acLine.StartPoint;
                        dAngle = acLine.Angle;
                        dMeasure = dVerMeasureStart;

                        stFirstBrace.nVerBraceIdx = nVerCnt++;
                        stFirstBrace.bVerticalStart = stFirstBrace.bVerticalEnd = true;

                        // The vertical brace's start is typed dt600 unless the line ends at a
                        // valve or near point.
                        if (bValveEnd == false && bNearEnd == false)
                        {
                            stFirstBrace.eStartDistType = e_DIST_TYPE.dt600;
                        }

                        stFirstBrace.eEndDistType = eEndType;

                        stFirstBrace.pt3dBrace =
                            GetSettingPosition(dAngle, dMeasure, ptLineStart,
                                                e_BRACE_TERMINAL_POSITION.start);

                        stFirstBrace.strBraceName =
                            GetBraceDir(acLine.Layer,
                                        stFirstBrace.eBraceType, dAngle,
                                        out stFirstBrace.dBraceAngle, out stFirstBrace.strCaliber);

                        stFirstBrace.nIdx = listBrace.Count;
                        // Same postfix pattern as for the single vertical brace above.
                        stLineInfo.nBraceCnt = stLineInfo.nRealBraceCnt++;
                        stLineInfo.nBraceEndIdx = listBrace.Count;
                        stLineInfo.nVerBraceCnt = 1;
                        listBrace.Add(stFirstBrace);
                    }
                    #endregion

                    // Stores every change made to this line's record during placement.
                    listLineInfo[i] = stLineInfo;
                }
                #endregion
            }

            #endregion

            // A non-empty list replaces the location's entry. With no brace placed, the old list,
            // already emptied at the start, is cleared again.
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
