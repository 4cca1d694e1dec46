/*
 * Places braces along drawn line runs for the location named by Global.strLocation, and stores the
 * lines, unit lines and braces in the per-location dictionaries. The first pass turns each chain
 * of Line entities into an st_LINE_INFO record and each Line into an st_UNIT_LINE record. It reads
 * calibers from layer names and splits chains into runs at gaps and except points; valve points
 * set brace distances and connect points update drawing blocks. The middle passes set start and
 * end brace distances from neighbouring lengths and calibers, group short jogs between parallel
 * lines, find run ends lying on other lines (tees) and record and merge cross braces there. The
 * last pass turns these decisions into st_BRACE_SET_INFO records placed on unit lines. Each pass
 * depends on flags and distances written by the earlier ones, and every changed record is stored
 * back into listLineInfo at its index.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    internal partial class Brace
    {
        /// <summary>
        /// Rebuilds the line, unit-line and brace lists for Global.strLocation from scratch on
        /// every call. Each element of list is one chain of Line entities. Consecutive chains are
        /// compared end to start, so the order of list decides which lines count as neighbours. The
        /// three point lists are matched through IsEqualToPoint with 0 as its last argument.
        /// Nothing is returned: results land in _dicTotLineInfo, _dicTotUnitLine and _dicTotBrace,
        /// and connect points also change drawing blocks through ChangeBlock and InsertBlock.
        /// </summary>
        public void SetBracePositionVerOnly(List<DBObjectCollection> list, List<Point3d> listValvePt, List<Point3d> listExceptPt, List<Point3d> listConnectPt)
        {
            // Collects the braces produced by the final pass. Every st_BRACE_SET_INFO gets its
            // position here as nIdx, and each line record keeps nBraceStartIdx and nBraceEndIdx
            // pointing into this list. The list is stored in _dicTotBrace only when it ends up
            // non-empty.
            var listBraceSet = new List<st_BRACE_SET_INFO>();
            var listLineInfo = new List<st_LINE_INFO>();
            var listUnitLine = new List<st_UNIT_LINE>();
            // Existing lists for this location are emptied before the rebuild. The line and
            // unit-line lists are later replaced by new ones. The brace list is replaced only if
            // at least one brace is produced; otherwise the emptied list stays, so a location that
            // loses all its braces ends with an empty list rather than old entries.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation)) _dicTotLineInfo[Global.strLocation].Clear();
            if (_dicTotUnitLine.ContainsKey(Global.strLocation)) _dicTotUnitLine[Global.strLocation].Clear();
            if (_dicTotBrace.ContainsKey(Global.strLocation)) _dicTotBrace[Global.strLocation].Clear();
            // Holds the record of the chain before the current one during the first pass. The
            // second pass reuses this variable for the line before the one being examined and
            // resets it before each use there.
            st_LINE_INFO stPrevLineInfo = new st_LINE_INFO();
            // Running count of unit lines over all chains. Each chain's unit lines receive
            // consecutive global indexes starting at this value, which is why nUnitLineFirstIdx
            // and nUnitLineEndIdx can index listUnitLine directly. Example: chains of 3 and 2
            // lines get unit indexes 0 to 2 and 3 to 4.
            var nUnitLineCnt = 0;
            // Set after the first connect notice is inserted. The connect symbol is swapped at
            // every matching connect point, but the notice block is inserted only once per call,
            // at whichever match is found first.
            var bConnect = false;
            for (var i = 0; i < list.Count; i++)
            {
                // Each collection needs at least one entity, because its first and last entries
                // are read without a count check. Both must be Line objects: the as casts give
                // null for anything else, and the property reads that follow would then throw.
                var collection = list[i];
                var nSize = collection.Count;
                double maxCaliber = 0;
                // Stays -1 when no line in the chain has an "A" in its layer name. Otherwise it
                // holds the position within this chain (not a global unit index) of the first line
                // that carries the largest caliber.
                var nMaxCaliberIdx = -1;
                var firstLine = collection[0] as Line;
                // For a single-line chain, firstLine and endLine are the same entity, so ptStart
                // and ptEnd are that line's own start and end points.
                var endLine = collection[nSize - 1] as Line;
                var ptStart = firstLine.StartPoint;
                var ptEnd = endLine.EndPoint;
                double totalLength = 0;
                var nUnitIdx = 0;
                // The explicit Line type in foreach casts each element, so a non-Line entity
                // throws here. One pass over the chain both sums its length and finds its largest
                // caliber.
                foreach (Line line in collection)
                {
                    totalLength += line.Length;
                    // The caliber is read from the current line's layer on every pass of this loop.
                    var strLayer = line.Layer;
                    // The caliber is the text between character index 3 and the first "A", parsed
                    // as an integer. For a layer named "abc80A", IndexOf returns 5 and
                    // Substring(3, 2) gives "80", so the caliber is 80. This loop skips layers
                    // without "A". If the first "A" sits before index 3, the length turns negative
                    // and Substring throws; non-digit text makes Convert.ToInt32 throw.
                    var nIdx = strLayer.IndexOf("A");
                    if (nIdx >= 0)
                    {
                        var nCaliber = Convert.ToInt32(strLayer.Substring(3, nIdx - 3));
                        // Strict greater-than keeps the earliest line when several share the
                        // largest caliber. Example: calibers 50, 80, 80 give maxCaliber 80 and
                        // nMaxCaliberIdx 1.
                        if (nCaliber > maxCaliber)
                        {
                            maxCaliber = nCaliber;
                            nMaxCaliberIdx = nUnitIdx;
                        }
                    }
                    nUnitIdx++;
                }
                // One record per chain. nLineIdx equals the chain's position in list and therefore
                // its index in listLineInfo. Later passes rely on this when they use nLineIdx + 1,
                // nOffsetPrevLineIdx or nBiteLineStartIdx directly as list indexes.
                st_LINE_INFO stLineInfo = new st_LINE_INFO();
                stLineInfo.strAreaName = Global.strLocation;
                stLineInfo.nLineIdx = i;
                stLineInfo.dLength = totalLength;
                stLineInfo.ptStart = ptStart;
                stLineInfo.ptEnd = ptEnd;
                // At this point nUnitLineCnt is the global count before this chain's unit lines
                // are appended, so it is the first global unit index of this chain.
                // nUnitLineEndIdx is filled once they have been appended.
                stLineInfo.nUnitLineCnt = collection.Count;
                stLineInfo.nUnitLineFirstIdx = nUnitLineCnt;
                stLineInfo.nUnitLineMaxCaliber = (int)maxCaliber;
                stLineInfo.nUnitLineMaxCaliberIdx = nMaxCaliberIdx;
                // A very short first segment does not decide the start caliber. When the chain has
                // more than one line and the first one, truncated to int, is no longer than
                // dIgnoreCaliberLength (also truncated), the second line is used instead. Example:
                // with dIgnoreCaliberLength 100, lengths 80, 2000 and 500 take the start caliber
                // from the 2000 line. The substituted firstLine also supplies the angle for a
                // connect symbol at the chain start.
                if (nSize > 1)
                {
                    if ((int)firstLine.Length <= (int)Global.dIgnoreCaliberLength)
                        firstLine = collection[1] as Line;
                }
                var strLayer1 = firstLine.Layer;
                var nIdx1 = strLayer1.IndexOf("A");
                // This parse assumes the layer contains "A" after index 3. Without an "A", IndexOf
                // returns -1, the length argument becomes -4 and Substring throws.
                stLineInfo.nStartCaliber = Convert.ToInt32(strLayer1.Substring(3, nIdx1 - 3));
                // The same rule applies at the chain end: a short last segment hands the end
                // caliber to the second-to-last line. That substituted endLine also supplies the
                // angle for a connect symbol at the chain end.
                if (nSize > 1)
                {
                    if ((int)endLine.Length <= (int)Global.dIgnoreCaliberLength)
                        endLine = collection[nSize - 2] as Line;
                }
                var strLayer2 = endLine.Layer;
                var nIdx2 = strLayer2.IndexOf("A");
                stLineInfo.nEndCaliber = Convert.ToInt32(strLayer2.Substring(3, nIdx2 - 3));
                // The first chain always opens a run. Its start brace distance is zero unless its
                // start point is a valve point. In that case the brace goes dValveDist in from the
                // start with type dt600, the line is marked as valve-started, and the first
                // matching valve point ends the search.
                if (i == 0)
                {
                    stLineInfo.bStart = true;
                    stLineInfo.dStartDist = 0;
                    stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                    foreach (var ptValvePt in listValvePt)
                    {
                        if (IsEqualToPoint(ptStart, ptValvePt, 0))
                        {
                            stLineInfo.bValveStart = true;
                            stLineInfo.dStartDist = Global.dValveDist;
                            stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                            break;
                        }
                    }
                    // ChangeBlock runs before the bConnect test, so the symbol at a matching
                    // connect point is always turned to this chain's direction. Only the first
                    // match in the whole call also gets the notice block. The loop stops at the
                    // first matching connect point either way.
                    for (int j = 0; j < listConnectPt.Count; j++)
                    {
                        Point3d ptConnectPt = listConnectPt[j];
                        if (IsEqualToPoint(ptStart, ptConnectPt, 0))
                        {
                            ChangeBlock(Constants.strLayerConnectSymbol, ptConnectPt, firstLine.Angle, 0);
                            if (bConnect) break;
                            // The notice block is placed 10000 drawing units to the right of the
                            // connect point along X, at the same Y, with Z forced to 0.
                            Point3d ptInsertNotice = new Point3d(ptConnectPt.X + 10000, ptConnectPt.Y, 0);
                            InsertBlock(Constants.strLayerConnectNotice, ptInsertNotice, 0, 0, "");
                            bConnect = true;
                            break;
                        }
                    }
                }
                else
                {
                    // For later chains, the previous record is read back from listLineInfo. Two
                    // chains are joined when the previous chain's end point equals this chain's
                    // start point; a gap starts a new run.
                    stPrevLineInfo = listLineInfo[i - 1];
                    // A gap marks this chain as a run start and the previous one as a run end. The
                    // first line's bStart and the last line's bEnd are set alone. Every other
                    // bStart is set together with the bEnd of the line before it, here or at an
                    // except point. After this pass, a line's bStart therefore matches the
                    // previous line's bEnd for every index above zero, and later passes depend on
                    // that pairing.
                    if (!IsEqualToPoint(stPrevLineInfo.ptEnd, ptStart, 0))
                    {
                        stLineInfo.bStart = true;
                        stPrevLineInfo.bEnd = true;
                        // Stored back straight away, so the valve and connect checks that follow
                        // work on a record that already has bEnd set.
                        listLineInfo[i - 1] = stPrevLineInfo;
                        // A valve at the start of the new run moves its start brace dValveDist in
                        // with type dt600 and clears bExceptBrace.
                        foreach (var ptValvePt in listValvePt)
                        {
                            if (IsEqualToPoint(ptStart, ptValvePt, 0))
                            {
                                stLineInfo.bValveStart = true;
                                stLineInfo.bStart = true;
                                stLineInfo.bExceptBrace = false;
                                stLineInfo.dStartDist = Global.dValveDist;
                                stLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                break;
                            }
                        }

                        // A valve at the end of the previous run gives that run an end brace
                        // dValveDist in from its end. The record is written back again because it
                        // changed after the earlier store.
                        foreach (var ptValvePt in listValvePt)
                        {
                            if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptValvePt, 0))
                            {
                                stPrevLineInfo.dEndDist = Global.dValveDist;
                                stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                listLineInfo[i - 1] = stPrevLineInfo;
                                break;
                            }
                        }

                        // A connect point at the start of the new run takes the symbol angle from
                        // this chain's first line, or from its substitute when that line was too
                        // short.
                        for (int j = 0; j < listConnectPt.Count; j++)
                        {
                            Point3d ptConnectPt = listConnectPt[j];
                            if (IsEqualToPoint(ptStart, ptConnectPt, 0))
                            {
                                ChangeBlock(Constants.strLayerConnectSymbol, ptConnectPt, firstLine.Angle, 0);
                                if (bConnect) break;
                                Point3d ptInsertNotice = new Point3d(ptConnectPt.X + 10000, ptConnectPt.Y, 0);
                                InsertBlock(Constants.strLayerConnectNotice, ptInsertNotice, 0, 0, "");
                                bConnect = true;
                                break;
                            }
                        }
                        // A connect point at the end of the previous run takes its angle from the
                        // last entry of listUnitLine. That entry is still the previous chain's
                        // last line here, because this chain's unit lines are appended only after
                        // these checks.
                        for (int j = 0; j < listConnectPt.Count; j++)
                        {
                            Point3d ptConnectPt = listConnectPt[j];
                            if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptConnectPt, 0))
                            {
                                ChangeBlock(Constants.strLayerConnectSymbol, ptConnectPt, listUnitLine[listUnitLine.Count - 1].line.Angle, 0);
                                if (bConnect) break;
                                Point3d ptInsertNotice = new Point3d(ptConnectPt.X + 10000, ptConnectPt.Y, 0);
                                InsertBlock(Constants.strLayerConnectNotice, ptInsertNotice, 0, 0, "");
                                bConnect = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The chains touch. An except point at the junction still splits them into
                        // two runs, and both sides get zero brace distance with type dt0 at that
                        // junction.
                        foreach (var ptExceptPt in listExceptPt)
                        {
                            if (IsEqualToPoint(stPrevLineInfo.ptEnd, ptExceptPt, 0))
                            {
                                stLineInfo.bStart = true;
                                stLineInfo.dStartDist = 0;
                                stLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                stPrevLineInfo.bEnd = true;
                                stPrevLineInfo.dEndDist = 0;
                                stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                listLineInfo[i - 1] = stPrevLineInfo;
                                // If the line ending at the except point is short and is not a run
                                // start itself, the line before it also loses its end brace. Its
                                // index nLineIdx - 1 equals i - 2, which exists because a line
                                // that is not a run start cannot be the first chain.
                                if ((int)stPrevLineInfo.dLength <= Constants.nExceptLength && !stPrevLineInfo.bStart)
                                {
                                    st_LINE_INFO stLineInfo2 = listLineInfo[stPrevLineInfo.nLineIdx - 1];
                                    stLineInfo2.dEndDist = 0;
                                    stLineInfo2.eEndDistType = e_DIST_TYPE.dt0;
                                    listLineInfo[stPrevLineInfo.nLineIdx - 1] = stLineInfo2;
                                }
                                break;
                            }
                        }
                    }
                }
                // The last chain always closes a run. A long last chain has its end distance reset
                // to zero, while a short one keeps the end distance it already had. A valve at its
                // end point then sets an end brace dValveDist in, and a connect point there is
                // handled like the others, using endLine's angle.
                if (i == list.Count - 1)
                {
                    stLineInfo.bEnd = true;
                    if ((int)stLineInfo.dLength > Constants.nExceptLength)
                    {
                        stLineInfo.dEndDist = 0;
                        stLineInfo.eEndDistType = e_DIST_TYPE.dt0;
                    }
                    foreach (var ptValvePt in listValvePt)
                    {
                        if (IsEqualToPoint(ptEnd, ptValvePt, 0))
                        {
                            stLineInfo.dEndDist = Global.dValveDist;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                            break;
                        }
                    }
                    for (int j = 0; j < listConnectPt.Count; j++)
                    {
                        Point3d ptConnectPt = listConnectPt[j];
                        if (IsEqualToPoint(ptEnd, ptConnectPt, 0))
                        {
                            ChangeBlock(Constants.strLayerConnectSymbol, ptConnectPt, endLine.Angle, 0);
                            if (bConnect) break;
                            Point3d ptInsertNotice = new Point3d(ptConnectPt.X + 10000, ptConnectPt.Y, 0);
                            InsertBlock(Constants.strLayerConnectNotice, ptInsertNotice, 0, 0, "");
                            bConnect = true;
                            break;
                        }
                    }
                }
                // Every line of the chain becomes a unit-line record with a global index, its
                // chain index and its caliber. The layer must again contain "A" after index 3 for
                // the parse to succeed.
                foreach (Line line in collection)
                {
                    st_UNIT_LINE stUnitLine = new st_UNIT_LINE();
                    stUnitLine.strAreaName = Global.strLocation;
                    stUnitLine.nIdx = nUnitLineCnt;
                    stUnitLine.nLineIdx = stLineInfo.nLineIdx;
                    stUnitLine.line = line;
                    var strLayer = line.Layer;
                    stUnitLine.strLayer = strLayer;
                    var nIdx = strLayer.IndexOf("A");
                    stUnitLine.nCaliber = Convert.ToInt32(strLayer.Substring(3, nIdx - 3));
                    listUnitLine.Add(stUnitLine);
                    nUnitLineCnt++;
                }
                stLineInfo.nUnitLineEndIdx = nUnitLineCnt - 1;
                listLineInfo.Add(stLineInfo);
                stPrevLineInfo = stLineInfo;
            }
            // The rebuilt line and unit-line lists replace any earlier ones for this location. The
            // later passes keep changing the line list after this point.
            if (_dicTotLineInfo.ContainsKey(Global.strLocation)) _dicTotLineInfo[Global.strLocation] = listLineInfo; else _dicTotLineInfo.Add(Global.strLocation, listLineInfo);
            if (_dicTotUnitLine.ContainsKey(Global.strLocation)) _dicTotUnitLine[Global.strLocation] = listUnitLine; else _dicTotUnitLine.Add(Global.strLocation, listUnitLine);
            // h numbers every brace that reaches the final placement step, horizontal or four-way,
            // across all lines of this call. nFourBraceCnt numbers only the four-way braces
            // created by the valve rule.
            int h = 0;
            int nFourBraceCnt = 0;
            // Second pass. It decides start and end brace distances for each line from the lengths
            // and calibers of its neighbours, and folds short jogs between parallel lines into
            // offset groups. Lines that open or sit inside an offset group, and lines excluded
            // from bracing, are skipped. Groups are formed while an earlier line is examined, so
            // later iterations see flags set by earlier ones.
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                // Despite its name, stLinePrevInfo holds the record of line i itself. The branches
                // that change it write it back to listLineInfo[i].
                st_LINE_INFO stLinePrevInfo = listLineInfo[i];
                if (!stLinePrevInfo.bOffsetPrevLine && !stLinePrevInfo.bOffset && !stLinePrevInfo.bExceptBrace)
                {
                    // Line i closes an offset group. Only the junction with the following line is
                    // handled here, and the group's total length stands in for line i's own
                    // length.
                    if (stLinePrevInfo.bOffsetNextLine)
                    {
                        // For a group end, nOffsetPrevLineIdx points at the line that opens the
                        // group. That record supplies the group total and the group's valve and
                        // start flags.
                        var stNextOffsetLineInfo = listLineInfo[stLinePrevInfo.nOffsetPrevLineIdx];
                        // 현재라인
                        if (!stLinePrevInfo.bEnd)
                        {
                            // A line that is not a run end is never the last chain, so i + 1 is a
                            // valid index.
                            st_LINE_INFO stNextLineInfo = listLineInfo[i + 1];
                            // The group span is reduced by the valve distance when the group opens
                            // at a valve. Example: a 5000-long group that starts at a valve with
                            // dStartDist 400 counts as 4600.
                            var dTemp2 = stNextOffsetLineInfo.dOffsetTotLength;
                            if (stNextOffsetLineInfo.bValveStart)
                            {
                                dTemp2 -= stNextOffsetLineInfo.dStartDist;
                            }
                            // Long next line. Line i gets an end brace when the next line's start
                            // caliber is no larger than line i's end caliber. The next line gets a
                            // start brace when its caliber is no smaller and the group is longer
                            // than dHorMaxLength. Equal calibers can give both braces.
                            if ((int)stNextLineInfo.dLength > Constants.nExceptLength)
                            {
                                if (stNextLineInfo.nStartCaliber <= stLinePrevInfo.nEndCaliber)
                                {
                                    stLinePrevInfo.dEndDist = Global.dNearDist;
                                    stLinePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                    listLineInfo[i] = stLinePrevInfo;
                                }
                                if ((int)dTemp2 > (int)Global.dHorMaxLength && stNextLineInfo.nStartCaliber >= stLinePrevInfo.nEndCaliber)
                                {
                                    stNextLineInfo.dStartDist = Global.dNearDist;
                                    stNextLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                    listLineInfo[i + 1] = stNextLineInfo;
                                }
                            }
                            else
                            {
                                // Short next line. It gets a start brace only when its caliber is
                                // no smaller than line i's end caliber and either the group began
                                // at a non-valve run start or the group span exceeds
                                // dHorMaxLength.
                                if (((!stNextOffsetLineInfo.bValveStart && stNextOffsetLineInfo.bStart) || (int)dTemp2 > (int)Global.dHorMaxLength))
                                {
                                    if (stNextLineInfo.nStartCaliber >= stLinePrevInfo.nEndCaliber)
                                    {
                                        stNextLineInfo.dStartDist = Global.dNearDist;
                                        // A next line shorter than dNearDist + 150 takes its brace
                                        // at its middle plus dMinMove instead. Example: a 400-long
                                        // line gives 200 + dMinMove.
                                        if ((int)stNextLineInfo.dLength < (int)Global.dNearDist + 150)
                                            stNextLineInfo.dStartDist = stNextLineInfo.dLength / 2 + Constants.dMinMove;
                                        stNextLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                        listLineInfo[i + 1] = stNextLineInfo;
                                    }
                                }
                            }
                        }
                    }

                    // From here on, line i neither opens, sits inside nor closes an offset group
                    // at the moment it is examined.
                    if (!stLinePrevInfo.bOffsetNextLine)
                    {
                        // 밸브라인
                        if (stLinePrevInfo.bValveStart)
                        {
                            // A valve-started line keeps its start brace at dValveDist. The change
                            // reaches the list with the next write-back of line i.
                            stLinePrevInfo.dStartDist = Global.dValveDist;
                            stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                        }

                        // Fresh state for each line. nPrevPrevOffsetLineIdx stays -1 when line i
                        // opens a run. Every later test of the form nPrevPrevOffsetLineIdx - 1 >
                        // -1 then fails, so checks on the line before the previous side are
                        // skipped.
                        stPrevLineInfo = new st_LINE_INFO();
                        st_LINE_INFO stPrevOffsetLineInfo = new st_LINE_INFO();
                        var dPrevOffsetLength = 0.0;
                        var nPrevPrevOffsetLineIdx = -1;
                        var bPrevOffset = false;
                        // 이전라인
                        if (i > 0 && !stLinePrevInfo.bStart)
                        {
                            // Only connected lines look backwards; i > 0 holds because the first
                            // chain is always a run start. The previous side is line i - 1 alone
                            // or, when i - 1 closes an offset group, that whole group.
                            // nPrevPrevOffsetLineIdx then points at the group's first line and
                            // dPrevOffsetLength holds the group total.
                            nPrevPrevOffsetLineIdx = i - 1;
                            stPrevLineInfo = listLineInfo[nPrevPrevOffsetLineIdx];
                            dPrevOffsetLength = stPrevLineInfo.dLength;
                            var tbValveStart = stPrevLineInfo.bValveStart;
                            var tdStartDist = stPrevLineInfo.dStartDist;
                            if (stPrevLineInfo.bOffsetNextLine)
                            {
                                nPrevPrevOffsetLineIdx = stPrevLineInfo.nOffsetPrevLineIdx;
                                dPrevOffsetLength = stPrevLineInfo.dOffsetTotLength;
                                stPrevOffsetLineInfo = listLineInfo[nPrevPrevOffsetLineIdx];
                                tbValveStart = stPrevOffsetLineInfo.bValveStart;
                                tdStartDist = stPrevOffsetLineInfo.dStartDist;
                            }
                            // A valve-started previous side does not count its valve distance.
                            // Example: a 3000-long group that opens at a valve with a 400 start
                            // distance counts as 2600.
                            if (tbValveStart) dPrevOffsetLength -= tdStartDist;
                            //최초라인
                            if (!stPrevLineInfo.bEnd)
                            {
                                // Line i is a candidate for a start brace when any of these holds:
                                // the previous side began at a non-valve run start and is longer
                                // than nExceptLength; it is longer than dHorMaxLength; it is an
                                // offset group that is long or began at a non-valve run start; the
                                // line before it is connected to it and has no dt600 end brace; or
                                // that line has a dt600 end brace but is short and does not close
                                // a group.
                                if (((!listLineInfo[nPrevPrevOffsetLineIdx].bValveStart && listLineInfo[nPrevPrevOffsetLineIdx].bStart && (int)dPrevOffsetLength > Constants.nExceptLength) || (int)dPrevOffsetLength > (int)Global.dHorMaxLength || (stPrevLineInfo.bOffsetNextLine && ((int)dPrevOffsetLength > (int)Global.dHorMaxLength || (!stPrevOffsetLineInfo.bValveStart && stPrevOffsetLineInfo.bStart)) || (nPrevPrevOffsetLineIdx - 1 > -1 && listLineInfo[nPrevPrevOffsetLineIdx - 1].eEndDistType != e_DIST_TYPE.dt600 && !listLineInfo[nPrevPrevOffsetLineIdx - 1].bEnd && !stPrevLineInfo.bEnd) || (nPrevPrevOffsetLineIdx - 1 > -1 && listLineInfo[nPrevPrevOffsetLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600 && !listLineInfo[nPrevPrevOffsetLineIdx - 1].bEnd && !stPrevLineInfo.bEnd && (int)listLineInfo[nPrevPrevOffsetLineIdx - 1].dLength <= Constants.nExceptLength && !listLineInfo[nPrevPrevOffsetLineIdx - 1].bOffsetNextLine))))
                                {
                                    // The previous end caliber is no larger than line i's start
                                    // caliber, so the brace can sit on line i. The distance it
                                    // gets depends on the line before the previous side.
                                    if (stPrevLineInfo.nEndCaliber <= stLinePrevInfo.nStartCaliber)
                                    {
                                        // A line exists before the previous side and does not end
                                        // a run, so it is connected to the previous side.
                                        if (nPrevPrevOffsetLineIdx - 1 > -1 && !listLineInfo[nPrevPrevOffsetLineIdx - 1].bEnd)
                                        {
                                            // That line has no end brace. If the previous side's
                                            // first line already carries a dt600 brace at either
                                            // end, line i's start brace is dropped when that first
                                            // line is short and set to dNearDist otherwise.
                                            // Without such a brace, it is set to dNearDist.
                                            if (listLineInfo[nPrevPrevOffsetLineIdx - 1].eEndDistType != e_DIST_TYPE.dt600)
                                            {
                                                if (listLineInfo[nPrevPrevOffsetLineIdx].eStartDistType == e_DIST_TYPE.dt600 || listLineInfo[nPrevPrevOffsetLineIdx].eEndDistType == e_DIST_TYPE.dt600)
                                                {
                                                    if ((int)listLineInfo[nPrevPrevOffsetLineIdx].dLength <= Constants.nExceptLength)
                                                    {
                                                        stLinePrevInfo.dStartDist = 0;
                                                        stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt0;
                                                        listLineInfo[i] = stLinePrevInfo;
                                                    }
                                                    else
                                                    {
                                                        stLinePrevInfo.dStartDist = Global.dNearDist;
                                                        stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                        listLineInfo[i] = stLinePrevInfo;
                                                    }
                                                }
                                                else
                                                {
                                                    stLinePrevInfo.dStartDist = Global.dNearDist;
                                                    stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                    listLineInfo[i] = stLinePrevInfo;
                                                }
                                            }
                                            else if (listLineInfo[nPrevPrevOffsetLineIdx - 1].eEndDistType == e_DIST_TYPE.dt600 && (int)listLineInfo[nPrevPrevOffsetLineIdx - 1].dLength <= Constants.nExceptLength && listLineInfo[nPrevPrevOffsetLineIdx - 1].nEndCaliber <= stLinePrevInfo.nStartCaliber && !listLineInfo[nPrevPrevOffsetLineIdx - 1].bValveStart && (int)dPrevOffsetLength <= (int)Global.dHorMaxLength && !stLinePrevInfo.bEnd)
                                            {
                                                // That line has an end brace, but it is short, not
                                                // valve-started and no larger in caliber than line
                                                // i's start. The previous span is within
                                                // dHorMaxLength and line i is not a run end. The
                                                // brace therefore moves from that line's end to line
                                                // i's start.
                                                stLinePrevInfo.dStartDist = Global.dNearDist;
                                                stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                listLineInfo[i] = stLinePrevInfo;
                                                st_LINE_INFO stLinePrev2Info = listLineInfo[nPrevPrevOffsetLineIdx - 1];
                                                stLinePrev2Info.eEndDistType = e_DIST_TYPE.dt0;
                                                stLinePrev2Info.dEndDist = 0;
                                                listLineInfo[nPrevPrevOffsetLineIdx - 1] = stLinePrev2Info;
                                            }
                                        }
                                        else
                                        {
                                            // No connected line stands before the previous side.
                                            // Line i gets a dNearDist start brace unless it
                                            // already has a dt600 start.
                                            if (stLinePrevInfo.eStartDistType != e_DIST_TYPE.dt600)
                                            {
                                                stLinePrevInfo.dStartDist = Global.dNearDist;
                                                stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                listLineInfo[i] = stLinePrevInfo;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The previous end is larger than line i's start, so line
                                        // i is not braced here. When a line exists before the
                                        // previous side and the previous line is not a run start,
                                        // that earlier line gets a dNearDist end brace if its end
                                        // caliber is at least the previous line's start caliber.
                                        if (nPrevPrevOffsetLineIdx - 1 > -1 && !stPrevLineInfo.bStart)
                                        {
                                            st_LINE_INFO stLinePrev2Info = listLineInfo[nPrevPrevOffsetLineIdx - 1];
                                            if (stLinePrev2Info.nEndCaliber >= stPrevLineInfo.nStartCaliber)
                                            {
                                                stLinePrev2Info.eEndDistType = e_DIST_TYPE.dt600;
                                                stLinePrev2Info.dEndDist = Global.dNearDist;
                                                listLineInfo[nPrevPrevOffsetLineIdx - 1] = stLinePrev2Info;
                                            }
                                        }
                                    }
                                }
                            }
                            //이전라인 짧은구간
                            if (i - 1 > -1 && (int)dPrevOffsetLength <= (int)Global.dHorMaxLength)
                            {
                                // Short previous side. The previous line's end brace is dropped
                                // when line i's start brace lies within nStandardNearDist of line
                                // i's end, or its end brace within nStandardNearDist of its start.
                                // bPrevOffset then stops that brace from being added back later
                                // for this line. Example: on a 1000-long line, a start brace at
                                // 800 is 200 from the end.
                                if ((stLinePrevInfo.eStartDistType == e_DIST_TYPE.dt600 && (int)(stLinePrevInfo.dLength - stLinePrevInfo.dStartDist) <= Constants.nStandardNearDist) || (stLinePrevInfo.eEndDistType == e_DIST_TYPE.dt600 && (int)(stLinePrevInfo.dLength - stLinePrevInfo.dEndDist) <= Constants.nStandardNearDist))
                                {
                                    st_LINE_INFO stPrev2LineInfo = listLineInfo[i - 1];
                                    stPrev2LineInfo.dEndDist = 0;
                                    stPrev2LineInfo.eEndDistType = e_DIST_TYPE.dt0;
                                    listLineInfo[i - 1] = stPrev2LineInfo;
                                    bPrevOffset = true;
                                }
                            }
                        }

                        // 다음라인
                        if (!stLinePrevInfo.bEnd)
                        {
                            // Forward side. A line that is not a run end is not the last chain, so
                            // i + 1 exists.
                            st_LINE_INFO stNextLineInfo = listLineInfo[i + 1];
                            if (!stNextLineInfo.bEnd)
                            {
                                // A next line longer than nOffsetLength is treated as an ordinary
                                // neighbour. A shorter one may be the jog of an offset, which the
                                // else branch searches for.
                                if ((int)stNextLineInfo.dLength > Constants.nOffsetLength)
                                {
                                    // Long line i. It gets an end brace when the next line is no
                                    // larger in caliber. The next line gets a start brace when
                                    // line i is no larger in caliber and longer than
                                    // dHorMaxLength.
                                    if ((int)stLinePrevInfo.dLength > Constants.nExceptLength)
                                    {
                                        if (stNextLineInfo.nStartCaliber <= stLinePrevInfo.nEndCaliber)
                                        {
                                            stLinePrevInfo.dEndDist = Global.dNearDist;
                                            stLinePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        }
                                        if (stLinePrevInfo.nEndCaliber <= stNextLineInfo.nStartCaliber && (int)stLinePrevInfo.dLength > (int)Global.dHorMaxLength)
                                        {
                                            stNextLineInfo.dStartDist = Global.dNearDist;
                                            stNextLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            listLineInfo[i + 1] = stNextLineInfo;
                                        }
                                    }
                                    else
                                    {
                                        // Short line i with a next line longer than dHorMaxLength:
                                        // only line i's end brace is considered.
                                        if ((int)stNextLineInfo.dLength > (int)Global.dHorMaxLength)
                                        {
                                            if (stNextLineInfo.nStartCaliber <= stLinePrevInfo.nEndCaliber)
                                            {
                                                stLinePrevInfo.dEndDist = Global.dNearDist;
                                                stLinePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                        }
                                        else
                                        {
                                            if (!stNextLineInfo.bEnd)
                                            {
                                                // Short line i with a moderate next line. A line
                                                // under dNearDist + 150 gets a start distance at its
                                                // middle plus dMinMove, truncated to int, and the
                                                // end distance takes the remainder. Example: a
                                                // 500-long line gets start (int)(250 + dMinMove) and
                                                // end 500 minus that. With no start distance, the
                                                // end distance is half plus dMinMove or dNearDist.
                                                // The end type becomes dt600 only when the end
                                                // distance is within nStandardNearDist; the start
                                                // type is not changed here.
                                                if ((int)stLinePrevInfo.dLength < Global.dNearDist + 150)
                                                    stLinePrevInfo.dStartDist = (int)(stLinePrevInfo.dLength / 2 + Constants.dMinMove);
                                                if (stLinePrevInfo.dStartDist > 0)
                                                    stLinePrevInfo.dEndDist = stLinePrevInfo.dLength - stLinePrevInfo.dStartDist;
                                                else
                                                {
                                                    if ((int)stLinePrevInfo.dLength < Global.dNearDist + 150)
                                                        stLinePrevInfo.dEndDist = (int)(stLinePrevInfo.dLength / 2 + Constants.dMinMove);
                                                    else
                                                        stLinePrevInfo.dEndDist = Global.dNearDist;
                                                }
                                                if ((int)stLinePrevInfo.dEndDist <= Constants.nStandardNearDist)
                                                {
                                                    stLinePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                }
                                            }
                                        }
                                    }
                                    // One write-back covers every branch of the long-next-line
                                    // case.
                                    listLineInfo[i] = stLinePrevInfo;
                                }
                                else
                                {
                                    // Offset search. It walks the lines after i, sums their
                                    // lengths in dOffsetTotLength and tracks the largest chain
                                    // caliber of the group, starting from line i's own. A later
                                    // line parallel to line i's last segment closes the group.
                                    var dOffsetTotLength = 0.0;
                                    var nOffsetCnt = 0;
                                    var nOffsetMaxCaliber = stLinePrevInfo.nUnitLineMaxCaliber;
                                    var nOffsetMaxCaliberLineIdx = i;
                                    var bEndLine = false;
                                    // 다음 다음 라인
                                    for (var j = i + 1; j < listLineInfo.Count; j++)
                                    {
                                        // Strict less-than keeps the earliest line of the largest
                                        // caliber, and line i wins ties.
                                        if (nOffsetMaxCaliber < listLineInfo[j].nUnitLineMaxCaliber)
                                        {
                                            nOffsetMaxCaliberLineIdx = j;
                                            nOffsetMaxCaliber = listLineInfo[j].nUnitLineMaxCaliber;
                                        }
                                        dOffsetTotLength += listLineInfo[j].dLength;
                                        if (listLineInfo[j].bEnd)
                                            bEndLine = true;
                                        // The first following line only adds its length, so a
                                        // group needs at least one line between line i and its
                                        // parallel partner.
                                        if (j > i + 1)
                                        {
                                            // tfValue1 + tValue1 is the global index of line i's
                                            // last unit line, and tfValue2 is the first unit line
                                            // of candidate j.
                                            var tfValue1       = stLinePrevInfo.nUnitLineFirstIdx;
                                            var tValue1        = stLinePrevInfo.nUnitLineCnt - 1;
                                            var angle1         = listUnitLine[tfValue1 + tValue1].line.Angle;
                                            var stLineNextInfo = listLineInfo[j];
                                            var tfValue2       = stLineNextInfo.nUnitLineFirstIdx;
                                            var tValue2        = stLineNextInfo.nUnitLineCnt - 1;
                                            var angle2         = listUnitLine[tfValue2].line.Angle;
                                            // The segments count as parallel when
                                            // RadianToDegreeInt's integer degrees for the angle
                                            // difference, made absolute, are exactly 0 or 180.
                                            // Example: angles 0 and π give -180, absolute 180, so
                                            // a line running the opposite way also qualifies.
                                            var nDiffCalc      = Math.Abs(RadianToDegreeInt(angle1 - angle2));
                                            if (nDiffCalc == 0 || nDiffCalc == 180)
                                            {
                                                // Opening of the group. Line i records both ends of
                                                // the group and its largest caliber. The total is
                                                // line i's length plus every line after it through
                                                // j. Example: a 3000 line, a 200 jog and a 2500
                                                // partner give 5700, stored on both i and j.
                                                stLinePrevInfo.bOffsetPrevLine      = true;
                                                stLinePrevInfo.nOffsetPrevLineIdx   = i;
                                                stLinePrevInfo.nOffsetNextLineIdx   = j;
                                                stLinePrevInfo.nOffsetMaxCaliber    = nOffsetMaxCaliber;
                                                stLinePrevInfo.nOffsetMaxCaliberLineIdx = nOffsetMaxCaliberLineIdx;
                                                stLineNextInfo.dOffsetTotLength     = stLinePrevInfo.dOffsetTotLength = stLinePrevInfo.dLength + dOffsetTotLength;
                                                listLineInfo[i]                     = stLinePrevInfo;
                                                // 오프셋라인
                                                for (var k = i + 1; k < j; k++)
                                                {
                                                    // Lines between i and j become inner group lines.
                                                    // bOffsetNextLine is cleared because a line may have
                                                    // closed a shorter group in an earlier round of this
                                                    // loop. When a farther parallel line is found within
                                                    // nOffsetLength, the group grows and its former end
                                                    // becomes an inner line.
                                                    var stOffsetLineInfo = listLineInfo[k];
                                                    stOffsetLineInfo.bOffset               = true;
                                                    stOffsetLineInfo.bOffsetNextLine       = false;
                                                    stOffsetLineInfo.nOffsetPrevLineIdx    = i;
                                                    stOffsetLineInfo.nOffsetNextLineIdx    = stLineNextInfo.nLineIdx;
                                                    stOffsetLineInfo.dOffsetTotLength      = stLineNextInfo.dOffsetTotLength;
                                                    listLineInfo[k]                        = stOffsetLineInfo;
                                                }
                                                // 다음라인
                                                stLineNextInfo.bOffsetNextLine              = true;
                                                // Partner j closes the group and records the same
                                                // start, end and largest-caliber data as line i.
                                                stLineNextInfo.nOffsetPrevLineIdx           = i;
                                                stLineNextInfo.nOffsetNextLineIdx           = j;
                                                stLineNextInfo.nOffsetMaxCaliber            = nOffsetMaxCaliber;
                                                stLineNextInfo.nOffsetMaxCaliberLineIdx     = nOffsetMaxCaliberLineIdx;
                                                nOffsetCnt++;
                                                // When the partner does not end the run, the line
                                                // after it exists. If that line is a short run-end
                                                // line that opens no group, the partner gets no end
                                                // brace. Otherwise the partner gets an end brace
                                                // when that line is no larger in caliber.
                                                if (!stLineNextInfo.bEnd)
                                                {
                                                    if (stLineNextInfo.nLineIdx + 1 < listLineInfo.Count && listLineInfo[stLineNextInfo.nLineIdx + 1].bEnd && !listLineInfo[stLineNextInfo.nLineIdx + 1].bOffsetPrevLine && (int)listLineInfo[stLineNextInfo.nLineIdx + 1].dLength <= Constants.nExceptLength)
                                                    {
                                                        stLineNextInfo.dEndDist = 0;
                                                        stLineNextInfo.eEndDistType = e_DIST_TYPE.dt0;
                                                    }
                                                    else
                                                    {
                                                        if (listLineInfo[j + 1].nStartCaliber <= stLineNextInfo.nEndCaliber)
                                                        {
                                                            // A partner with dLength + 150 no greater than
                                                            // dNearDist (both truncated) takes its end brace at
                                                            // its middle plus dMinMove. Example: a 300-long
                                                            // partner with dNearDist 500 gives 150 + dMinMove.
                                                            if ((int)stLineNextInfo.dLength + 150 > (int)Global.dNearDist)
                                                                stLineNextInfo.dEndDist = Global.dNearDist;
                                                            else
                                                                stLineNextInfo.dEndDist = stLineNextInfo.dLength / 2 + Constants.dMinMove;
                                                            stLineNextInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                        }
                                                    }
                                                    stLineNextInfo.dOffsetTotLength = dOffsetTotLength + stLinePrevInfo.dLength;
                                                    listLineInfo[j]                 = stLineNextInfo;
                                                }
                                                else
                                                {
                                                    listLineInfo[j] = stLineNextInfo;
                                                    listLineInfo[i] = stLinePrevInfo;
                                                }
                                                // The search goes on past a found partner while the
                                                // lines after i total no more than nOffsetLength, so
                                                // a farther parallel line can still extend the
                                                // group.
                                                if ((int)dOffsetTotLength > Constants.nOffsetLength)
                                                {
                                                    listLineInfo[i] = stLinePrevInfo;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // No parallel line found yet: the search stops once
                                                // the summed length exceeds nOffsetLength, and line
                                                // i stays outside any group.
                                                if ((int)dOffsetTotLength > Constants.nOffsetLength)
                                                {
                                                    break;
                                                }
                                            }
                                            // The run ends at j, so the search cannot go further.
                                            // j is stored again, which keeps any partner changes
                                            // made to it.
                                            if (bEndLine)
                                            {
                                                listLineInfo[j] = stLineNextInfo;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The next line ends the run and is short. It either gets a start
                                // brace or is excluded through bExceptBrace, which makes both this
                                // pass and the final pass skip it.
                                if ((int)stNextLineInfo.dLength <= Constants.nExceptLength)
                                {
                                    if (stNextLineInfo.nStartCaliber >= stLinePrevInfo.nEndCaliber)
                                    {
                                        // The short last line gets a start brace in three cases:
                                        // line i is longer than dHorMaxLength; line i began at a
                                        // non-valve run start; or line i is connected and the line
                                        // before it has no dt600 end brace.
                                        if ((int)stLinePrevInfo.dLength > Global.dHorMaxLength || (stLinePrevInfo.bStart && !stLinePrevInfo.bValveStart || (!stLinePrevInfo.bStart && listLineInfo[i - 1].eEndDistType != e_DIST_TYPE.dt600)))
                                        {
                                            stNextLineInfo.dStartDist = Global.dNearDist;
                                            // Lines under dNearDist + 150 take this brace at their
                                            // middle plus dMinMove instead.
                                            if ((int)stNextLineInfo.dLength < (int)Global.dNearDist + 150)
                                                stNextLineInfo.dStartDist = stNextLineInfo.dLength / 2 + Constants.dMinMove;
                                            stNextLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                        }
                                        else
                                        {
                                            stNextLineInfo.bExceptBrace = true;
                                        }
                                    }
                                    else
                                    {
                                        stNextLineInfo.bExceptBrace = true;
                                    }
                                    // A connected line i also gives the line before it an end
                                    // brace when line i's start caliber is no larger, unless the
                                    // short-span rule already removed that brace for this line.
                                    // stPrevLineInfo is that previous line here, because line i is
                                    // not a run start.
                                    if (!bPrevOffset && !stLinePrevInfo.bStart && stLinePrevInfo.nStartCaliber <= stPrevLineInfo.nEndCaliber)
                                    {
                                        stPrevLineInfo.dEndDist = Global.dNearDist;
                                        stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        listLineInfo[i - 1] = stPrevLineInfo;
                                    }
                                    listLineInfo[i + 1] = stNextLineInfo;
                                    listLineInfo[i] = stLinePrevInfo;
                                }
                                else
                                {
                                    // The next line ends the run and is long. Line i gets an end
                                    // brace when the next line is no larger in caliber; the brace
                                    // moves to line i's middle plus dMinMove when line i is under
                                    // dNearDist + 150.
                                    if (stNextLineInfo.nStartCaliber <= stLinePrevInfo.nEndCaliber)
                                    {
                                        stLinePrevInfo.dEndDist = Global.dNearDist;
                                        stLinePrevInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        if ((int)stLinePrevInfo.dLength < (int)Global.dNearDist + 150)
                                            stLinePrevInfo.dEndDist = (int)(stLinePrevInfo.dLength / 2 + Constants.dMinMove);
                                        // If that brace sits within nStandardNearDist of line i's
                                        // start, and the previous line (or its offset group) spans
                                        // no more than dHorMaxLength, the previous line's end
                                        // brace is dropped.
                                        if (i - 1 > -1 && (int)(stLinePrevInfo.dLength - stLinePrevInfo.dEndDist) <= Constants.nStandardNearDist)
                                        {
                                            st_LINE_INFO stLinePrev2Info = listLineInfo[i - 1];
                                            var dTemp = stLinePrev2Info.dLength;
                                            if (stLinePrev2Info.bOffsetNextLine) dTemp = stLinePrev2Info.dOffsetTotLength;
                                            if ((int)dTemp <= (int)Global.dHorMaxLength)
                                            {
                                                stLinePrev2Info.dEndDist = 0;
                                                stLinePrev2Info.eEndDistType = e_DIST_TYPE.dt0;
                                                listLineInfo[i - 1] = stLinePrev2Info;
                                            }
                                        }
                                        listLineInfo[i] = stLinePrevInfo;
                                    }
                                }
                                // Whatever the next line is, line i gets a dNearDist start brace
                                // when the previous side is long, or when the line before it has
                                // no end brace and is not a run end. Line i's start caliber must
                                // also be at least the previous end caliber. A line before the
                                // previous side is required, so this is skipped for run starts and
                                // when the previous side begins at index 0.
                                if (nPrevPrevOffsetLineIdx - 1 > -1 && !stPrevLineInfo.bEnd)
                                {
                                    if (((int)dPrevOffsetLength > (int)Global.dHorMaxLength || (listLineInfo[nPrevPrevOffsetLineIdx - 1].eEndDistType != e_DIST_TYPE.dt600 && !listLineInfo[nPrevPrevOffsetLineIdx - 1].bEnd)))
                                    {
                                        if (stLinePrevInfo.nStartCaliber >= stPrevLineInfo.nEndCaliber)
                                        {
                                            stLinePrevInfo.dStartDist = Global.dNearDist;
                                            stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                            listLineInfo[i] = stLinePrevInfo;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 밸브라인
                            if (!stLinePrevInfo.bValveStart)
                            {
                                // Line i ends its run. Valve-started lines are left as they are. A
                                // short line that both starts and ends a run is untouched, and so
                                // is a long run-start line, because both inner branches require a
                                // connected line.
                                if (!stLinePrevInfo.bStart || (int)stLinePrevInfo.dLength > Constants.nExceptLength)
                                {
                                    // 짧은라인
                                    if (!stLinePrevInfo.bStart && (int)stLinePrevInfo.dLength <= Constants.nExceptLength)
                                    {
                                        // Short connected last line. The start flags come from the
                                        // previous line, or from the group's first line when the
                                        // previous line closes an offset group. A long previous
                                        // side or a non-valve run start there gives line i a start
                                        // brace, if its caliber is no smaller and it has none yet.
                                        // Otherwise line i is excluded unless it already carries a
                                        // dt600 brace at either end.
                                        var bStart      = stPrevLineInfo.bStart;
                                        var bValveStart = stPrevLineInfo.bValveStart;
                                        if (stPrevLineInfo.bOffsetNextLine)
                                        {
                                            bStart      = stPrevOffsetLineInfo.bStart;
                                            bValveStart = stPrevOffsetLineInfo.bValveStart;
                                        }
                                        if ((int)dPrevOffsetLength > (int)Global.dHorMaxLength || (bStart && !bValveStart))
                                        {
                                            if (stLinePrevInfo.nStartCaliber >= stPrevLineInfo.nEndCaliber)
                                            {
                                                if (stLinePrevInfo.eStartDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLinePrevInfo.dStartDist = Global.dNearDist;
                                                    stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (stLinePrevInfo.eStartDistType != e_DIST_TYPE.dt600 && stLinePrevInfo.eEndDistType != e_DIST_TYPE.dt600)
                                                stLinePrevInfo.bExceptBrace = true;
                                        }
                                    }
                                    else if (!stLinePrevInfo.bStart && (int)stLinePrevInfo.dLength > Constants.nExceptLength)
                                    {
                                        // Long connected last line. The previous line gets an end
                                        // brace when line i is no larger in caliber, placed at the
                                        // previous line's middle plus dMinMove if that line is
                                        // short. Line i gets a start brace when the previous line
                                        // is not valve-started, the previous side is longer than
                                        // dHorMaxLength and line i's caliber is no smaller.
                                        if (stLinePrevInfo.nStartCaliber <= stPrevLineInfo.nEndCaliber)
                                        {
                                            stPrevLineInfo.dEndDist = Global.dNearDist;
                                            if ((int)stPrevLineInfo.dLength < Global.dNearDist + 150)
                                                stPrevLineInfo.dEndDist = stPrevLineInfo.dLength / 2 + Constants.dMinMove;
                                            stPrevLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            listLineInfo[i - 1] = stPrevLineInfo;
                                        }
                                        if (!stPrevLineInfo.bValveStart)
                                        {
                                            if (stLinePrevInfo.nStartCaliber >= stPrevLineInfo.nEndCaliber && (int)dPrevOffsetLength > (int)Global.dHorMaxLength)
                                            {
                                                if (stLinePrevInfo.nStartCaliber >= stPrevLineInfo.nEndCaliber)
                                                {
                                                    stLinePrevInfo.dStartDist = Global.dNearDist;
                                                    stLinePrevInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // All changes to line i in the run-end branch are stored together.
                            listLineInfo[i] = stLinePrevInfo;
                        }

                    }
                }
            }

            // Third pass, looking for tees: a run end lying on another line, which the field names
            // call a bite or crossing. For every run-start or run-end point of line i, every other
            // line j is checked. A tee can adjust j's near-brace slots, record the crossing on j,
            // give line i a brace at the tee, and add cross braces to j for the fourth and fifth
            // passes.
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                // stThisLineInfo collects line i's changes over all j. Each change is also stored
                // to listLineInfo[i] at once, so reads from the list within the same loop see it.
                st_LINE_INFO stThisLineInfo = listLineInfo[i];
                for (int j = 0; j < listLineInfo.Count; j++)
                {
                    if (i != j)
                    {
                        // 양끝Unit과 겹칠때 
                        if (stThisLineInfo.bStart || stThisLineInfo.bEnd)
                        {
                            // Only run starts and run ends are checked. bValveBiteLine is reset
                            // for each pair.
                            var bValveBiteLine = false;
                            // 시작부와 교차
                            if (stThisLineInfo.bStart)
                            {
                                // Start-point check. Valve-started lines are tested too, but their
                                // start is not recorded as a tee.
                                Point2d ptLineStart = new Point2d((stThisLineInfo.ptStart.X), (stThisLineInfo.ptStart.Y));
                                var bCheckCross = false;
                                // The defaults are straight-line distances from j's endpoints and
                                // j's largest caliber. They are replaced when a unit line of j is
                                // found under the point.
                                var dDistFrom = GetLength(listLineInfo[j].ptStart, stThisLineInfo.ptStart);
                                var dDistTo = GetLength(stThisLineInfo.ptStart, listLineInfo[j].ptEnd);
                                var dDistCheck = 0.0;
                                var nCrossCaliber = listLineInfo[j].nUnitLineMaxCaliber;
                                var k = listLineInfo[j].nUnitLineFirstIdx;
                                // k walks j's unit lines from first to last while dDistCheck sums
                                // the lengths already passed. After a hit, k stays on the touching
                                // unit line. Without a hit, k ends one past nUnitLineEndIdx and
                                // bCheckCross stays false.
                                for (; k <= listLineInfo[j].nUnitLineEndIdx; k++)
                                {
                                    Point2d ptUnitLineStart = new Point2d((listUnitLine[k].line.StartPoint.X), (listUnitLine[k].line.StartPoint.Y));
                                    Point2d ptUnitLineEnd = new Point2d((listUnitLine[k].line.EndPoint.X), (listUnitLine[k].line.EndPoint.Y));
                                    // A unit line counts as touched when GetShortestDistance for
                                    // the point and that line's two endpoints is under 1 drawing
                                    // unit. The distance along j is then the offset within the
                                    // unit line plus the lengths before it. Example: unit lines of
                                    // 1000 and 1500, with the point 400 into the second, give
                                    // dDistFrom 1400 and dDistTo equal to j's length minus 1400.
                                    if (GetShortestDistance(ptLineStart, ptUnitLineStart, ptUnitLineEnd) < 1)
                                    {
                                        bCheckCross = true;
                                        dDistFrom = GetLength(listUnitLine[k].line.StartPoint, stThisLineInfo.ptStart) + dDistCheck;
                                        dDistTo = listLineInfo[j].dLength - dDistFrom;
                                        nCrossCaliber = listUnitLine[k].nCaliber;
                                        break;
                                    }

                                    dDistCheck += listUnitLine[k].line.Length;
                                }
                                // A tee at the start is recorded on line i as bBiteLineStart with
                                // j as its target. If the point touches several lines, the last j
                                // processed is kept.
                                if (bCheckCross && !stThisLineInfo.bValveStart)
                                {
                                    // 교차
                                    stThisLineInfo.bBiteLineStart = true;
                                    stThisLineInfo.nBiteLineStartIdx = j;
                                    listLineInfo[i] = stThisLineInfo;

                                    // 최초라인이 짧을 경우
                                    if (listLineInfo[j].eStartDistType == e_DIST_TYPE.dt600 && (int)(dDistFrom - listLineInfo[j].dStartDist) <= Constants.nStandardNearDist && (int)dDistFrom > 0 && listLineInfo[j].nStartCaliber >= stThisLineInfo.nStartCaliber)
                                    {
                                        // Case one: j has a dt600 start brace and line i tees in
                                        // past j's start point, no more than nStandardNearDist
                                        // beyond that brace, with j's start caliber no smaller
                                        // than line i's. Line i then takes one of j's two
                                        // near-start slots instead of getting a brace of its own.
                                        // Example: a start brace at 800 and a tee at 1000 qualify
                                        // when nStandardNearDist is at least 200.
                                        st_LINE_INFO stLineInfoTemp = listLineInfo[j];
                                        // The brace distance is truncated to int. If j is shorter
                                        // than that distance plus 150, its start brace moves to
                                        // its middle plus dMinMove.
                                        double stLineFirstLength = (int)listLineInfo[j].dStartDist;
                                        if ((int)listLineInfo[j].dLength < (int)stLineFirstLength + 150)
                                        {
                                            stLineFirstLength = listLineInfo[j].dLength / 2 + Constants.dMinMove;
                                            stLineInfoTemp.dStartDist = stLineFirstLength;
                                        }
                                        // With both slots free, a tee before the brace point takes
                                        // slot one (Front) and a tee after it takes slot two
                                        // (Back).
                                        if (!stLineInfoTemp.bNearStartCrossLine && !stLineInfoTemp.bNearStartCrossLine2)
                                        {
                                            if ((int)dDistFrom < (int)stLineFirstLength)
                                            {
                                                stLineInfoTemp.eStartCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearStartCrossLine = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx = i;
                                                stLineInfoTemp.ptStartCross = stThisLineInfo.ptStart;
                                            }
                                            else
                                            {
                                                // A tee within 150 beyond the brace pulls the brace
                                                // halfway between j's start and the tee. Example: a
                                                // brace at 800 and a tee at 900 give 450 + dMinMove.
                                                if (Math.Abs(dDistFrom - stLineFirstLength) < 150)
                                                {
                                                    stLineFirstLength = dDistFrom / 2 + Constants.dMinMove;
                                                    stLineInfoTemp.dStartDist = stLineFirstLength;
                                                }
                                                stLineInfoTemp.eStartCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearStartCrossLine2 = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx2 = i;
                                                stLineInfoTemp.ptStartCross2 = stThisLineInfo.ptStart;
                                            }
                                        }
                                        else
                                        {
                                            // With a slot already used, slot one is filled if it
                                            // is free; otherwise slot two is written, replacing
                                            // any earlier occupant.
                                            if (!stLineInfoTemp.bNearStartCrossLine)
                                            {
                                                stLineInfoTemp.eStartCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearStartCrossLine = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx = i;
                                                stLineInfoTemp.ptStartCross = stThisLineInfo.ptStart;
                                            }
                                            else
                                            {
                                                stLineInfoTemp.eStartCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearStartCrossLine2 = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx2 = i;
                                                stLineInfoTemp.ptStartCross2 = stThisLineInfo.ptStart;
                                            }
                                        }
                                        listLineInfo[j] = stLineInfoTemp;

                                        // 다음라인 짧으면
                                        var nTemp1    = i;
                                        // Follow-up along line i's own run. When line i opens an
                                        // offset group, the walk moves to the group's end and the
                                        // group total replaces line i's length. The walk relies on
                                        // a group end following the group start.
                                        var stTemp1   = listLineInfo[nTemp1];
                                        var dTempDist = stTemp1.dLength;
                                        if (stThisLineInfo.bOffsetPrevLine)
                                        {
                                            while (!stTemp1.bOffsetNextLine)
                                            {
                                                stTemp1 = listLineInfo[++nTemp1];
                                            }
                                            dTempDist = stTemp1.dOffsetTotLength;
                                        }
                                        // If the run continues after line i or its group, the
                                        // following line is checked. A dt600 start brace on it is
                                        // removed when the span is within dHorMaxLength, and that
                                        // line is excluded unless it has an end brace. Otherwise,
                                        // when the span is under nExceptLength, the slot just
                                        // given to line i on j is released again.
                                        if (!stTemp1.bEnd)
                                        {
                                            var stLineInfoNext = listLineInfo[++nTemp1];
                                            if (stLineInfoNext.eStartDistType == e_DIST_TYPE.dt600 && (int)dTempDist <= (int)Global.dHorMaxLength)
                                            {
                                                bValveBiteLine              = true;
                                                stLineInfoNext.dStartDist   = 0;
                                                stLineInfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                if (stLineInfoNext.eEndDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfoNext.bExceptBrace = true;
                                                }
                                                listLineInfo[nTemp1]        = stLineInfoNext;
                                            }
                                            else if ((int)dTempDist < Constants.nExceptLength)
                                            {
                                                if (stLineInfoTemp.bNearStartCrossLine && stLineInfoTemp.nNearStartCrossLineIdx == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart = false;
                                                    stLineInfoTemp.bNearStartCrossLine = false;
                                                }
                                                else if (stLineInfoTemp.bNearStartCrossLine2 && stLineInfoTemp.nNearStartCrossLineIdx2 == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart2 = false;
                                                    stLineInfoTemp.bNearStartCrossLine2 = false;
                                                }
                                                listLineInfo[j] = stLineInfoTemp;
                                            }
                                        }
                                        // continue moves to the next j, so once the start point
                                        // matched this case, the end-point check for the same pair
                                        // is skipped.
                                        continue;
                                    }
                                    // 마지막 라인이 짧을 경우
                                    else if (listLineInfo[j].eEndDistType == e_DIST_TYPE.dt600 && (int)(dDistTo - listLineInfo[j].dEndDist) <= Constants.nStandardNearDist && (int)dDistTo > 0 && listLineInfo[j].nEndCaliber >= stThisLineInfo.nStartCaliber)
                                    {
                                        // Case two mirrors case one at j's end. Line i tees in no
                                        // more than nStandardNearDist before j's end brace,
                                        // measured from j's end, and j's end caliber is no
                                        // smaller.
                                        st_LINE_INFO stLineInfoTemp = listLineInfo[j];
                                        // For offset groups the distances are widened to the whole
                                        // group: a group end adds the length before it in the
                                        // group to dDistFrom, and a group start adds the rest of
                                        // the group to dDistTo.
                                        if (stLineInfoTemp.bOffsetNextLine)
                                        {
                                            dDistFrom += stLineInfoTemp.dOffsetTotLength - stLineInfoTemp.dLength;
                                        }

                                        if (stLineInfoTemp.bOffsetPrevLine)
                                        {
                                            dDistTo += stLineInfoTemp.dOffsetTotLength - stLineInfoTemp.dLength;
                                        }
                                        // If j is short, its end brace moves to its middle plus
                                        // dMinMove. Slot naming mirrors the start case: a tee
                                        // nearer the end than the brace takes slot two (Back), and
                                        // one farther away takes slot one (Front).
                                        double stLineLastLength = (int)listLineInfo[j].dEndDist;
                                        if ((int)listLineInfo[j].dLength < (int)stLineLastLength + 150)
                                        {
                                            stLineLastLength = listLineInfo[j].dLength / 2 + Constants.dMinMove;
                                            stLineInfoTemp.dEndDist = stLineLastLength;
                                        }
                                        if (!stLineInfoTemp.bNearEndCrossLine && !stLineInfoTemp.bNearEndCrossLine2)
                                        {
                                            if ((int)dDistTo < (int)stLineLastLength)
                                            {
                                                stLineInfoTemp.eEndCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearEndCrossLine2 = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx2 = i;
                                                stLineInfoTemp.ptEndCross2 = stThisLineInfo.ptStart;
                                            }
                                            else
                                            {
                                                // A tee within 150 of the end brace pulls the brace
                                                // halfway between j's end and the tee. Example: an
                                                // end brace at 800 and a tee 900 from the end give
                                                // 450 + dMinMove.
                                                if (Math.Abs(dDistTo - stLineLastLength) < 150)
                                                {
                                                    stLineLastLength = dDistTo / 2 + Constants.dMinMove;
                                                    stLineInfoTemp.dEndDist = stLineLastLength;
                                                }
                                                stLineInfoTemp.eEndCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearEndCrossLine = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx = i;
                                                stLineInfoTemp.ptEndCross = stThisLineInfo.ptStart;
                                            }
                                        }
                                        else
                                        {
                                            if (!stLineInfoTemp.bNearEndCrossLine)
                                            {
                                                stLineInfoTemp.eEndCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearEndCrossLine = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx = i;
                                                stLineInfoTemp.ptEndCross = stThisLineInfo.ptStart;
                                            }
                                            else
                                            {
                                                stLineInfoTemp.eEndCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearEndCrossLine2 = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx2 = i;
                                                stLineInfoTemp.ptEndCross2 = stThisLineInfo.ptStart;
                                            }
                                        }
                                        listLineInfo[j] = stLineInfoTemp;

                                        // 다음라인 짧으면
                                        var nTemp1    = i;
                                        // Same follow-up as in case one. The end slot is released
                                        // when line i's span is short and no neighbouring brace
                                        // could be removed.
                                        var stTemp1   = listLineInfo[nTemp1];
                                        var dTempDist = stTemp1.dLength;
                                        if (stThisLineInfo.bOffsetPrevLine)
                                        {
                                            while (!stTemp1.bOffsetNextLine)
                                            {
                                                stTemp1 = listLineInfo[++nTemp1];
                                            }
                                            dTempDist = stTemp1.dOffsetTotLength;
                                        }
                                        if (!stTemp1.bEnd)
                                        {
                                            var stLineInfoNext = listLineInfo[++nTemp1];
                                            if (stLineInfoNext.eStartDistType == e_DIST_TYPE.dt600 && (int)dTempDist <= (int)Global.dHorMaxLength)
                                            {
                                                bValveBiteLine              = true;
                                                stLineInfoNext.dStartDist   = 0;
                                                stLineInfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                if (stLineInfoNext.eEndDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfoNext.bExceptBrace = true;
                                                }
                                                listLineInfo[nTemp1]        = stLineInfoNext;
                                            }
                                            else if ((int)dTempDist < Constants.nExceptLength)
                                            {
                                                if (stLineInfoTemp.bNearEndCrossLine && stLineInfoTemp.nNearEndCrossLineIdx == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart = false;
                                                    stLineInfoTemp.bNearEndCrossLine = false;
                                                }
                                                else if (stLineInfoTemp.bNearEndCrossLine2 && stLineInfoTemp.nNearEndCrossLineIdx2 == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart2 = false;
                                                    stLineInfoTemp.bNearEndCrossLine2 = false;
                                                }
                                                listLineInfo[j] = stLineInfoTemp;
                                            }
                                        }
                                        // The end-point check for this pair is skipped, as in case
                                        // one.
                                        continue;
                                    }
                                    else
                                    {
                                        // Case three, an ordinary tee. The flags describe j's
                                        // whole offset group: its first and last line, whether it
                                        // starts or ends a run, whether it opens at a valve, and
                                        // the neighbour indexes just outside the group.
                                        var bPrevNearBrace = false;
                                        var bNextNearBrace = false;
                                        var bCrossValveStart = listLineInfo[j].bValveStart;
                                        var bHorStart = listLineInfo[j].bStart;
                                        var bHorEnd = listLineInfo[j].bEnd;
                                        var bBiteLineStart = listLineInfo[j].bBiteLineStart;
                                        var bBiteLineEnd = listLineInfo[j].bBiteLineEnd;
                                        var bOffsetLine = false;
                                        var nFirstLine = j;
                                        var nEndLine = j;
                                        var nPrevLineIdx = j - 1;
                                        var nNextLineIdx = j + 1;
                                        var nBiteLineStartIdx = listLineInfo[j].nBiteLineStartIdx;
                                        var nBiteLineEndIdx = listLineInfo[j].nBiteLineEndIdx;
                                        // j opens a group. dDistTo covers the rest of the group.
                                        // For a valve start, dDistFrom loses dValveDist after
                                        // dDistTo has been taken. Example: a 6000 group with a tee
                                        // at 1000 gives dDistTo 5000 and dDistFrom 1000 minus
                                        // dValveDist.
                                        if (listLineInfo[j].bOffsetPrevLine)
                                        {
                                            dDistTo = listLineInfo[j].dOffsetTotLength - dDistFrom;
                                            if (bCrossValveStart) dDistFrom -= Global.dValveDist;
                                            nEndLine = listLineInfo[j].nOffsetNextLineIdx;
                                            bBiteLineEnd = listLineInfo[nEndLine].bBiteLineEnd;
                                            nBiteLineEndIdx = listLineInfo[nEndLine].nBiteLineEndIdx;
                                            bHorEnd = listLineInfo[nEndLine].bEnd;
                                            nNextLineIdx = nEndLine + 1;
                                            bOffsetLine = true;
                                        }
                                        else if (listLineInfo[j].bOffset)
                                        {
                                            // j lies inside a group. The first line's length is
                                            // added to dDistFrom, and dDistTo is measured against
                                            // the group total.
                                            nFirstLine = listLineInfo[j].nOffsetPrevLineIdx;
                                            bHorStart = listLineInfo[nFirstLine].bStart;
                                            bCrossValveStart = listLineInfo[nFirstLine].bValveStart;
                                            dDistFrom += listLineInfo[nFirstLine].dLength;
                                            dDistTo = listLineInfo[nFirstLine].dOffsetTotLength - dDistFrom;
                                            if (bCrossValveStart) dDistFrom -= Global.dValveDist;
                                            nEndLine = listLineInfo[j].nOffsetNextLineIdx;
                                            bHorEnd = listLineInfo[nEndLine].bEnd;
                                            nPrevLineIdx = nFirstLine - 1;
                                            nNextLineIdx = nEndLine + 1;
                                            bOffsetLine = true;
                                        }
                                        else if (listLineInfo[j].bOffsetNextLine)
                                        {
                                            // j closes a group: everything before j in the group
                                            // is added to dDistFrom.
                                            var dOffsetDist = listLineInfo[j].dOffsetTotLength - listLineInfo[j].dLength;
                                            nFirstLine = listLineInfo[j].nOffsetPrevLineIdx;
                                            bBiteLineStart = listLineInfo[nFirstLine].bBiteLineStart;
                                            nBiteLineStartIdx = listLineInfo[nFirstLine].nBiteLineStartIdx;
                                            bHorStart = listLineInfo[nFirstLine].bStart;
                                            bCrossValveStart = listLineInfo[nFirstLine].bValveStart;
                                            dDistFrom += dOffsetDist;
                                            dDistTo = listLineInfo[j].dOffsetTotLength - dDistFrom;
                                            if (bCrossValveStart) dDistFrom -= Global.dValveDist;
                                            nPrevLineIdx = nFirstLine - 1;
                                            bOffsetLine = true;
                                        }
                                        // bPrevNearBrace means a brace already stands on the start
                                        // side. For a group at a run start, that means the group's
                                        // start tees into a line holding a near-cross slot.
                                        if (bHorStart)
                                        {
                                            if (bBiteLineStart && (listLineInfo[nBiteLineStartIdx].bNearStartCrossLine ||
                                                listLineInfo[nBiteLineStartIdx].bNearStartCrossLine2 ||
                                                listLineInfo[nBiteLineStartIdx].bNearEndCrossLine ||
                                                listLineInfo[nBiteLineStartIdx].bNearEndCrossLine2))
                                            {
                                                bPrevNearBrace = true;
                                            }
                                        }
                                        else if (nPrevLineIdx > -1 && listLineInfo[nPrevLineIdx].eEndDistType == e_DIST_TYPE.dt600 && !listLineInfo[nPrevLineIdx].bNearEndCrossLine && dDistFrom <= Global.dHorMaxLength)
                                        {
                                            // Otherwise the line before the group must have a
                                            // dt600 end brace not tied to a tee, and the tee must
                                            // lie within dHorMaxLength of the group start.
                                            // nPrevLineIdx > -1 covers a group starting at index
                                            // 0.
                                            bPrevNearBrace = true;
                                        }
                                        // bNextNearBrace mirrors this on the end side. A group
                                        // that is not a run end always has a following line,
                                        // because only the last chain ends without a next record,
                                        // so nNextLineIdx is valid there.
                                        if (bHorEnd)
                                        {
                                            if (bBiteLineEnd && (listLineInfo[nBiteLineEndIdx].bNearStartCrossLine ||
                                                listLineInfo[nBiteLineEndIdx].bNearStartCrossLine2 ||
                                                listLineInfo[nBiteLineEndIdx].bNearEndCrossLine ||
                                                listLineInfo[nBiteLineEndIdx].bNearEndCrossLine2))
                                            {
                                                bNextNearBrace = true;
                                            }
                                        }
                                        else if (listLineInfo[nNextLineIdx].eStartDistType == e_DIST_TYPE.dt600 && !listLineInfo[nNextLineIdx].bNearStartCrossLine && dDistTo <= Global.dHorMaxLength)
                                        {
                                            bNextNearBrace = true;
                                        }
                                        // dUnitLineDist is the length of j's unit lines before the
                                        // touched one, and dLineAngle is the touched unit line's
                                        // direction. Both are used to place the cross brace on j.
                                        var dUnitLineDist = dDistCheck;
                                        var dLineAngle = listUnitLine[k].line.Angle;
                                        var dLineTotDist = stThisLineInfo.dLength;
                                        var nLineNext = i + 1;
                                        var bOffsetCheck = false;
                                        var bLineEnd = stThisLineInfo.bEnd;
                                        // When line i opens an offset group, its span, run end and
                                        // following line come from the whole group.
                                        if (stThisLineInfo.bOffsetPrevLine)
                                        {
                                            nLineNext    = stThisLineInfo.nOffsetNextLineIdx + 1;
                                            dLineTotDist = stThisLineInfo.dOffsetTotLength;
                                            bLineEnd     = listLineInfo[stThisLineInfo.nOffsetNextLineIdx].bEnd;
                                        }

                                        var bCross = false;
                                        var bCrossFront = false;

                                        // The tee record stored on j holds the crossing point, the
                                        // distances along j's group, the touched unit line and the
                                        // tee line i.
                                        var infoCross = new st_CROSSLINE_INFO();
                                        infoCross.ptCrossLine = stThisLineInfo.ptStart;
                                        infoCross.dDistFromStart = dDistFrom;
                                        infoCross.dDistFromEnd = dDistTo;
                                        infoCross.nCrossUnitIdx = k;
                                        infoCross.nBiteLineIdx = i;
                                        var stLineInfo = listLineInfo[j];
                                        // Both lists are created together on the first tee, so
                                        // they are null or non-null together. listCrossLineAllInfo
                                        // gathers tees for the fourth pass. listCrossLineInfo
                                        // holds the tees that count in brace decisions.
                                        if (stLineInfo.listCrossLineAllInfo == null)
                                        {
                                            stLineInfo.listCrossLineAllInfo = new List<st_CROSSLINE_INFO>();
                                            stLineInfo.listCrossLineAllInfo.Add(infoCross);
                                        }
                                        if (stLineInfo.listCrossLineInfo == null)
                                        {
                                            bCross = true;
                                            stLineInfo.listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                            stLineInfo.listCrossLineInfo.Add(infoCross);
                                        }
                                        else
                                        {
                                            // A tee nearer j's start than the first recorded one
                                            // is accepted only when that first one lies beyond
                                            // dHorMaxLength and this one lies within it or nothing
                                            // braces the end side. It is then inserted at the
                                            // front of both lists. A rejected tee goes into
                                            // neither list and bCross stays false. A tee that is
                                            // not nearer is appended to both.
                                            if (stLineInfo.listCrossLineInfo.Count > 0 && stLineInfo.listCrossLineInfo[0].dDistFromStart > infoCross.dDistFromStart)
                                            {
                                                if (stLineInfo.listCrossLineInfo[0].dDistFromStart > Global.dHorMaxLength && (infoCross.dDistFromStart <= Global.dHorMaxLength || !bNextNearBrace))
                                                {
                                                    bCross = true;
                                                    bCrossFront = true;
                                                    stLineInfo.listCrossLineInfo.Insert(0, infoCross);
                                                    stLineInfo.listCrossLineAllInfo.Insert(0, infoCross);
                                                }
                                            }
                                            else
                                            {
                                                bCross = true;
                                                stLineInfo.listCrossLineInfo.Add(infoCross);
                                                stLineInfo.listCrossLineAllInfo.Add(infoCross);
                                            }
                                        }
                                        listLineInfo[j] = stLineInfo;
                                        // Line i gets a brace at the tee when its start caliber is
                                        // at least the caliber at the tee and any of these holds:
                                        // no brace on either side and j not valve-started; the
                                        // span exceeds twice dHorMaxLength; a brace on one side
                                        // only and the span exceeds dHorMaxLength; braces on both
                                        // sides and the tee within dHorMaxLength of each; or line
                                        // i is a short run on its own.
                                        if (stThisLineInfo.nStartCaliber >= nCrossCaliber && (!bPrevNearBrace && !bNextNearBrace && !bCrossValveStart || (dDistFrom + dDistTo > Global.dHorMaxLength * 2 || (bPrevNearBrace && !bNextNearBrace && dDistFrom + dDistTo > Global.dHorMaxLength || (!bPrevNearBrace && bNextNearBrace && dDistFrom + dDistTo > Global.dHorMaxLength || (bPrevNearBrace && bNextNearBrace && dDistFrom <= Global.dHorMaxLength && dDistTo <= Global.dHorMaxLength || stThisLineInfo.bStart && !stThisLineInfo.bOffsetPrevLine && (int)dLineTotDist <= Constants.nExceptLength && stThisLineInfo.bEnd))))))
                                        {
                                            // 십자브레이스
                                            if (bCross && (int)dDistFrom > 0 && (int)dDistTo > 0)
                                            {
                                                // Line i records which line and unit line it tees
                                                // into, the group's first line and its distances
                                                // along j. Its start brace sits dNearDist in.
                                                stThisLineInfo.bCrossLineOffset = bOffsetLine;
                                                stThisLineInfo.nCrossLineIdx = j;
                                                stThisLineInfo.nCrossUnitIdx = k;
                                                stThisLineInfo.nCrossLinePrevOffsetIdx = nFirstLine;
                                                stThisLineInfo.dStartDist = Global.dNearDist;
                                                stThisLineInfo.eStartDistType = e_DIST_TYPE.dt600;
                                                stThisLineInfo.ptStartCross = stThisLineInfo.ptStart;
                                                stThisLineInfo.dDistFromCrossLineStart = dDistFrom;
                                                stThisLineInfo.dDistFromCrossLineEnd = dDistTo;
                                                listLineInfo[i] = stThisLineInfo;

                                                // The accepted tee is the first entry when it was
                                                // inserted at the front, otherwise the last entry.
                                                // The list is a reference shared with the stored
                                                // entry, so updating it in place updates the stored
                                                // entry as well.
                                                var tTemp = bCrossFront ? 0 : listLineInfo[j].listCrossLineInfo.Count - 1;
                                                // bBraceExist marks this tee as braced. The fifth
                                                // pass counts only such tees when measuring
                                                // influence ranges.
                                                infoCross.bBraceExist = true;
                                                listLineInfo[j].listCrossLineInfo[tTemp] = infoCross;

                                                // The tee brace makes a neighbouring brace within
                                                // dHorMaxLength of the tee unnecessary, so the
                                                // previous line's end brace or the next line's start
                                                // brace is cleared.
                                                if (bPrevNearBrace && nPrevLineIdx > -1 && dDistFrom <= Global.dHorMaxLength)
                                                {
                                                    var stLinePrevInfoTemp = listLineInfo[nPrevLineIdx];
                                                    stLinePrevInfoTemp.eEndDistType = e_DIST_TYPE.dt0;
                                                    stLinePrevInfoTemp.dEndDist = 0;
                                                    listLineInfo[nPrevLineIdx] = stLinePrevInfoTemp;
                                                }
                                                if (bNextNearBrace && dDistTo <= Global.dHorMaxLength)
                                                {
                                                    var stLineNextInfoTemp = listLineInfo[nNextLineIdx];
                                                    stLineNextInfoTemp.eStartDistType = e_DIST_TYPE.dt0;
                                                    stLineNextInfoTemp.dStartDist = 0;
                                                    listLineInfo[nNextLineIdx] = stLineNextInfoTemp;
                                                }
                                                // For each line before j's group, the first cross
                                                // brace whose crossing point is the start or the end
                                                // of the group's first line is found. It is removed
                                                // when the tee lies within dHorMaxLength of that
                                                // point. The scan of each line stops at that first
                                                // match whether it was removed or not.
                                                for (int l = 0; l < nFirstLine; l++)
                                                {
                                                    if (listLineInfo[l].listCrossLineBraceInfo != null)
                                                    {
                                                        for (int m = 0; m < listLineInfo[l].listCrossLineBraceInfo.Count; m++)
                                                        {
                                                            if (IsEqualToPoint(listLineInfo[l].listCrossLineBraceInfo[m].ptCrossLine, listLineInfo[nFirstLine].ptStart, 0))
                                                            {
                                                                if (dDistFrom <= Global.dHorMaxLength)
                                                                    listLineInfo[l].listCrossLineBraceInfo.RemoveAt(m);
                                                                break;
                                                            }
                                                            if (IsEqualToPoint(listLineInfo[l].listCrossLineBraceInfo[m].ptCrossLine, listLineInfo[nFirstLine].ptEnd, 0))
                                                            {
                                                                if (dDistTo <= Global.dHorMaxLength)
                                                                    listLineInfo[l].listCrossLineBraceInfo.RemoveAt(m);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                // Other tees on j's group are scanned backwards,
                                                // which keeps indexes valid while entries are
                                                // removed. A line that tees into j with its run
                                                // start or run end loses that brace and its tee
                                                // record when this tee lies within dHorMaxLength of
                                                // j's start and farther from it than that tee, or
                                                // the same toward the end.
                                                for (int l = nFirstLine; l <= nEndLine; l++)
                                                {
                                                    if (listLineInfo[l].listCrossLineInfo != null)
                                                    {
                                                        for (int m = listLineInfo[l].listCrossLineInfo.Count - 1; m >= 0; m--)
                                                        {
                                                            var nCrossLineIdx2 = listLineInfo[l].listCrossLineInfo[m].nBiteLineIdx;
                                                            if (nCrossLineIdx2 != i)
                                                            {
                                                                if (listLineInfo[nCrossLineIdx2].bBiteLineStart && listLineInfo[nCrossLineIdx2].bStart && listLineInfo[nCrossLineIdx2].nBiteLineStartIdx == j)
                                                                {
                                                                    if (dDistFrom <= Global.dHorMaxLength && dDistFrom > listLineInfo[l].listCrossLineInfo[m].dDistFromStart || (dDistTo <= Global.dHorMaxLength && dDistTo > listLineInfo[l].listCrossLineInfo[m].dDistFromEnd))
                                                                    {
                                                                        var stLineInfoTemp1 = listLineInfo[nCrossLineIdx2];
                                                                        stLineInfoTemp1.eStartDistType = e_DIST_TYPE.dt0;
                                                                        stLineInfoTemp1.dStartDist = 0;
                                                                        listLineInfo[nCrossLineIdx2] = stLineInfoTemp1;
                                                                        listLineInfo[l].listCrossLineInfo.RemoveAt(m);
                                                                    }
                                                                }
                                                                else if (listLineInfo[nCrossLineIdx2].bBiteLineEnd && listLineInfo[nCrossLineIdx2].bEnd && listLineInfo[nCrossLineIdx2].nBiteLineEndIdx == j)
                                                                {
                                                                    if (dDistFrom <= Global.dHorMaxLength && dDistFrom > listLineInfo[l].listCrossLineInfo[m].dDistFromStart || (dDistTo <= Global.dHorMaxLength && dDistTo > listLineInfo[l].listCrossLineInfo[m].dDistFromEnd))
                                                                    {
                                                                        // On the end side, a valve-started tee line that has
                                                                        // a dt600 end brace keeps it.
                                                                        if (!listLineInfo[nCrossLineIdx2].bValveStart || (int)listLineInfo[nCrossLineIdx2].eEndDistType != (int)e_DIST_TYPE.dt600)
                                                                        {
                                                                            var stLineInfoTemp1 = listLineInfo[nCrossLineIdx2];
                                                                            stLineInfoTemp1.bBiteLineEnd = false;
                                                                            stLineInfoTemp1.eEndDistType = e_DIST_TYPE.dt0;
                                                                            stLineInfoTemp1.dEndDist = 0;
                                                                            listLineInfo[nCrossLineIdx2] = stLineInfoTemp1;
                                                                            listLineInfo[l].listCrossLineInfo.RemoveAt(m);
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
                                            // 설정안함
                                            if (!stThisLineInfo.bValveStart && stThisLineInfo.bStart && stThisLineInfo.bEnd && stThisLineInfo.dLength <= Constants.nExceptLength)
                                            {
                                                // No tee brace: a short, non-valve line that forms a
                                                // whole run by itself is excluded from bracing.
                                                stThisLineInfo.eStartDistType = e_DIST_TYPE.dt0;
                                                stThisLineInfo.dStartDist = 0;
                                                stThisLineInfo.bExceptBrace = true;
                                                listLineInfo[i] = stThisLineInfo;
                                            }
                                        }

                                        // 마지막라인이 브레이스가 없을 경우
                                        if (!bLineEnd)
                                        {
                                            // bOffsetCheck records that the line after line i's
                                            // run segment already has a start brace.
                                            if (nLineNext < listLineInfo.Count && listLineInfo[nLineNext].eStartDistType == e_DIST_TYPE.dt600)
                                            {
                                                bOffsetCheck = true;
                                            }
                                        }
                                        // j gets no cross brace when line i or its group is short
                                        // and ends the run, is short with a dt600 brace of its
                                        // own, lies within dHorMaxLength next to a braced
                                        // following line, or has a larger start caliber than the
                                        // caliber at the tee.
                                        if ((((int)dLineTotDist <= Constants.nExceptLength && bLineEnd) || ((int)dLineTotDist <= Constants.nExceptLength && !stThisLineInfo.bOffsetPrevLine && (stThisLineInfo.eStartDistType == e_DIST_TYPE.dt600 || stThisLineInfo.eEndDistType == e_DIST_TYPE.dt600)) || ((int)dLineTotDist <= (int)Global.dHorMaxLength && bOffsetCheck) || stThisLineInfo.nStartCaliber > nCrossCaliber) || bValveBiteLine)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            // Otherwise j gets a cross brace near the tee. The
                                            // brace is placed only when the touched unit line's
                                            // caliber is at least line i's start caliber.
                                            var stLineInfoUpdate = listLineInfo[j];
                                            if (stLineInfoUpdate.listCrossLineBraceInfo == null)
                                                stLineInfoUpdate.listCrossLineBraceInfo = new List<st_CROSSLINE_BRACE_INFO>();
                                            st_CROSSLINE_BRACE_INFO stUnitLineDist = new st_CROSSLINE_BRACE_INFO();
                                            // dStartDistTemp is the tee's offset from the start of
                                            // the touched unit line.
                                            var dStartDistTemp = GetLength(listUnitLine[k].line.StartPoint, stThisLineInfo.ptStart);
                                            if (listUnitLine[k].nCaliber >= stThisLineInfo.nStartCaliber)
                                            {
                                                stUnitLineDist.bCrossPointStart = true;
                                                stUnitLineDist.nLineIdx = j;
                                                stUnitLineDist.nUnitLineIdx = k;
                                                stUnitLineDist.nCrossLineIdx = i;
                                                // Room ahead: a brace dNearDist beyond the tee
                                                // (Front) needs at least dNearDist + 150 left on the
                                                // unit line. dDist is measured from j's start.
                                                // Example: on a 3000 unit line with the tee 1000 in,
                                                // the brace is at dUnitLineDist + 1000 + dNearDist
                                                // when 2000 is enough room.
                                                if (listUnitLine[k].line.Length - dStartDistTemp >= Global.dNearDist + 150)
                                                {
                                                    stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist + Global.dNearDist;
                                                    stUnitLineDist.eCrossLinePosition = e_DIRECTION.Front;
                                                }
                                                else if (dStartDistTemp >= Global.dNearDist + 150)
                                                {
                                                    // Room behind: the brace goes dNearDist before the
                                                    // tee (Back).
                                                    stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist - Global.dNearDist;
                                                    stUnitLineDist.eCrossLinePosition = e_DIRECTION.Back;
                                                }
                                                else
                                                {
                                                    // Neither side fits on the unit line. The following
                                                    // unit lines of j are added while their caliber is
                                                    // at least line i's start caliber, and once enough
                                                    // room ahead is found the brace goes dNearDist
                                                    // beyond the tee.
                                                    var bCheckEnd = false;
                                                    if (k < listLineInfo[j].nUnitLineEndIdx)
                                                    {
                                                        var dDistTemp = listUnitLine[k].line.Length;
                                                        for (int l = k + 1; l <= listLineInfo[j].nUnitLineEndIdx; l++)
                                                        {
                                                            if (listUnitLine[l].nCaliber < stThisLineInfo.nStartCaliber)
                                                                break;
                                                            dDistTemp += listUnitLine[l].line.Length;
                                                            if (dDistTemp - dStartDistTemp >= Global.dNearDist + 150)
                                                            {
                                                                stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist + Global.dNearDist;
                                                                stUnitLineDist.eCrossLinePosition = e_DIRECTION.Front;
                                                                bCheckEnd = true;
                                                            }
                                                            else if (dStartDistTemp >= Global.dNearDist + 150)
                                                            {
                                                                stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist - Global.dNearDist;
                                                                stUnitLineDist.eCrossLinePosition = e_DIRECTION.Back;
                                                                bCheckEnd = true;
                                                            }
                                                        }
                                                    }
                                                    // Still no room: the brace goes to the middle of the
                                                    // longer side of the unit line plus dMinMove.
                                                    // Example: a 600 unit line with the tee 200 in puts
                                                    // it at dUnitLineDist + 400 + dMinMove, Front.
                                                    if (!bCheckEnd)
                                                    {
                                                        if (listUnitLine[k].line.Length - dStartDistTemp >= dStartDistTemp)
                                                        {
                                                            stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist + (listUnitLine[k].line.Length - dStartDistTemp) / 2 + Constants.dMinMove;
                                                            stUnitLineDist.eCrossLinePosition = e_DIRECTION.Front;
                                                        }
                                                        else
                                                        {
                                                            stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist - dStartDistTemp / 2 + Constants.dMinMove;
                                                            stUnitLineDist.eCrossLinePosition = e_DIRECTION.Back;
                                                        }
                                                    }
                                                }
                                                // Converted back to an offset from the touched unit
                                                // line's start, so GetSettingPosition can place the
                                                // point along that line's angle.
                                                dStartDistTemp = stUnitLineDist.dDist - dUnitLineDist;
                                                stUnitLineDist.ptBrace = GetSettingPosition(dLineAngle, dStartDistTemp, listUnitLine[k].line.StartPoint, e_BRACE_TERMINAL_POSITION.start);
                                                stUnitLineDist.ptCrossLine = stThisLineInfo.ptStart;
                                                stLineInfoUpdate.listCrossLineBraceInfo.Add(stUnitLineDist);
                                                listLineInfo[j] = stLineInfoUpdate;
                                            }
                                        }
                                    }
                                }
                            }
                            // End-point check. It is skipped when line i's end coincides with j's
                            // start, so a run flowing straight into j is not a tee. Unlike the
                            // start check, valve-started lines are included.
                            if (stThisLineInfo.bEnd && !IsEqualToPoint(stThisLineInfo.ptEnd, listLineInfo[j].ptStart, 0))
                            {
                                Point2d ptLineEnd = new Point2d((stThisLineInfo.ptEnd.X), (stThisLineInfo.ptEnd.Y));
                                var bCheckCross = false;
                                var dDistFrom = GetLength(listLineInfo[j].ptStart, stThisLineInfo.ptEnd);
                                var dDistTo = GetLength(stThisLineInfo.ptEnd, listLineInfo[j].ptEnd);
                                var dDistCheck = 0.0;
                                var nCrossCaliber = listLineInfo[j].nUnitLineMaxCaliber;
                                var k = listLineInfo[j].nUnitLineFirstIdx;
                                for (; k <= listLineInfo[j].nUnitLineEndIdx; k++)
                                {
                                    Point2d ptUnitLineStart = new Point2d((listUnitLine[k].line.StartPoint.X), (listUnitLine[k].line.StartPoint.Y));
                                    Point2d ptUnitLineEnd = new Point2d((listUnitLine[k].line.EndPoint.X), (listUnitLine[k].line.EndPoint.Y));
                                    if (GetShortestDistance(ptLineEnd, ptUnitLineStart, ptUnitLineEnd) < 1)
                                    {
                                        bCheckCross = true;
                                        dDistFrom = GetLength(listUnitLine[k].line.StartPoint, stThisLineInfo.ptEnd) + dDistCheck;
                                        dDistTo = listLineInfo[j].dLength - dDistFrom;
                                        nCrossCaliber = listUnitLine[k].nCaliber;
                                        break;
                                    }
                                    dDistCheck += listUnitLine[k].line.Length;
                                }
                                // A tee at the end is recorded on line i as bBiteLineEnd with j as
                                // its target.
                                if (bCheckCross)
                                {
                                    // 교차
                                    stThisLineInfo.bBiteLineEnd = true;
                                    stThisLineInfo.nBiteLineEndIdx = j;
                                    listLineInfo[i] = stThisLineInfo;

                                    // 최초라인이 짧을 경우
                                    if (listLineInfo[j].eStartDistType == e_DIST_TYPE.dt600 && (int)(dDistFrom - listLineInfo[j].dStartDist) <= Constants.nStandardNearDist && (int)dDistFrom > 0 && listLineInfo[j].nStartCaliber >= stThisLineInfo.nEndCaliber)
                                    {
                                        // Cases one and two repeat for the end point. They compare
                                        // j's start or end caliber with line i's end caliber and
                                        // store line i's end point as the crossing point.
                                        st_LINE_INFO stLineInfoTemp = listLineInfo[j];
                                        double stLineFirstLength = (int)listLineInfo[j].dStartDist;
                                        if ((int)listLineInfo[j].dLength < (int)stLineFirstLength + 150)
                                        {
                                            stLineFirstLength = listLineInfo[j].dLength / 2 + Constants.dMinMove;
                                            stLineInfoTemp.dStartDist = stLineFirstLength;
                                        }
                                        if (!stLineInfoTemp.bNearStartCrossLine && !stLineInfoTemp.bNearStartCrossLine2)
                                        {
                                            if ((int)dDistFrom < (int)stLineFirstLength)
                                            {
                                                stLineInfoTemp.eStartCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearStartCrossLine = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx = i;
                                                stLineInfoTemp.ptStartCross = stThisLineInfo.ptEnd;
                                            }
                                            else
                                            {
                                                if (Math.Abs(dDistFrom - stLineFirstLength) < 150)
                                                {
                                                    stLineFirstLength = dDistFrom / 2 + Constants.dMinMove;
                                                    stLineInfoTemp.dStartDist = stLineFirstLength;
                                                }
                                                stLineInfoTemp.eStartCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearStartCrossLine2 = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx2 = i;
                                                stLineInfoTemp.ptStartCross2 = stThisLineInfo.ptEnd;
                                            }
                                        }
                                        else
                                        {
                                            if (!stLineInfoTemp.bNearStartCrossLine)
                                            {
                                                stLineInfoTemp.eStartCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearStartCrossLine = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx = i;
                                                stLineInfoTemp.ptStartCross = stThisLineInfo.ptEnd;
                                            }
                                            else
                                            {
                                                stLineInfoTemp.eStartCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearStartCrossLine2 = true;
                                                stLineInfoTemp.nNearStartCrossLineIdx2 = i;
                                                stLineInfoTemp.ptStartCross2 = stThisLineInfo.ptEnd;
                                            }
                                        }
                                        listLineInfo[j] = stLineInfoTemp;

                                        // 이전라인 짧으면
                                        var nTemp1    = i;
                                        // Follow-up backwards along line i's run. When line i
                                        // closes an offset group, the group total is used and the
                                        // walk moves back to the group's first line, which relies
                                        // on a group start preceding it.
                                        var stTemp1   = listLineInfo[nTemp1];
                                        var dTempDist = stTemp1.dLength;
                                        if (stThisLineInfo.bOffsetNextLine)
                                        {
                                            dTempDist = stTemp1.dOffsetTotLength;
                                            while (!stTemp1.bOffsetPrevLine)
                                            {
                                                stTemp1 = listLineInfo[--nTemp1];
                                            }
                                        }
                                        // If line i or its group is not a run start, the line
                                        // before it exists. A dt600 end brace there is removed
                                        // when the span is within dHorMaxLength, and that line is
                                        // excluded unless it has a start brace. Otherwise, for a
                                        // span under nExceptLength, the slot given to line i on j
                                        // is released.
                                        if (!stTemp1.bStart)
                                        {
                                            var stLineInfoPrev = listLineInfo[--nTemp1];
                                            if (stLineInfoPrev.eEndDistType == e_DIST_TYPE.dt600 && dTempDist <= Global.dHorMaxLength)
                                            {
                                                bValveBiteLine            = true;
                                                stLineInfoPrev.dEndDist   = 0;
                                                stLineInfoPrev.eEndDistType = e_DIST_TYPE.dt0;
                                                if (stLineInfoPrev.eStartDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfoPrev.bExceptBrace = true;
                                                }
                                                listLineInfo[nTemp1]      = stLineInfoPrev;
                                            }
                                            else if ((int)dTempDist < Constants.nExceptLength)
                                            {
                                                if (stLineInfoTemp.bNearStartCrossLine && stLineInfoTemp.nNearStartCrossLineIdx == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart  = false;
                                                    stLineInfoTemp.bNearStartCrossLine = false;
                                                }
                                                else if (stLineInfoTemp.bNearStartCrossLine2 && stLineInfoTemp.nNearStartCrossLineIdx2 == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart2  = false;
                                                    stLineInfoTemp.bNearStartCrossLine2 = false;
                                                }
                                                listLineInfo[j] = stLineInfoTemp;
                                            }
                                        }
                                    }
                                    // 마지막 라인이 짧을 경우
                                    else if (listLineInfo[j].eEndDistType == e_DIST_TYPE.dt600 && (int)(dDistTo - listLineInfo[j].dEndDist) <= Constants.nStandardNearDist && (int)dDistTo > 0 && listLineInfo[j].nEndCaliber >= stThisLineInfo.nEndCaliber)
                                    {
                                        // Mirror of case two for the end point: the tee lies
                                        // within nStandardNearDist before j's end brace and j's
                                        // end caliber is at least line i's end caliber.
                                        st_LINE_INFO stLineInfoTemp = listLineInfo[j];
                                        double stLineLastLength = (int)listLineInfo[j].dEndDist;
                                        if ((int)listLineInfo[j].dLength < (int)stLineLastLength + 150)
                                        {
                                            stLineLastLength = listLineInfo[j].dLength / 2 + Constants.dMinMove;
                                            stLineInfoTemp.dEndDist = stLineLastLength;
                                        }
                                        if (!stLineInfoTemp.bNearEndCrossLine && !stLineInfoTemp.bNearEndCrossLine2)
                                        {
                                            if ((int)dDistTo < (int)stLineLastLength)
                                            {
                                                stLineInfoTemp.eEndCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearEndCrossLine2 = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx2 = i;
                                                stLineInfoTemp.ptEndCross2 = stThisLineInfo.ptEnd;
                                            }
                                            else
                                            {
                                                if (Math.Abs(dDistTo - stLineLastLength) < 150)
                                                {
                                                    stLineLastLength = dDistTo / 2 + Constants.dMinMove;
                                                    stLineInfoTemp.dEndDist = stLineLastLength;
                                                }
                                                stLineInfoTemp.eEndCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearEndCrossLine = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx = i;
                                                stLineInfoTemp.ptEndCross = stThisLineInfo.ptEnd;
                                            }
                                        }
                                        else
                                        {
                                            if (!stLineInfoTemp.bNearEndCrossLine)
                                            {
                                                stLineInfoTemp.eEndCrossDir = e_DIRECTION.Front;
                                                stLineInfoTemp.bCrossPointStart = true;
                                                stLineInfoTemp.bNearEndCrossLine = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx = i;
                                                stLineInfoTemp.ptEndCross = stThisLineInfo.ptEnd;
                                            }
                                            else
                                            {
                                                stLineInfoTemp.eEndCrossDir2 = e_DIRECTION.Back;
                                                stLineInfoTemp.bCrossPointStart2 = true;
                                                stLineInfoTemp.bNearEndCrossLine2 = true;
                                                stLineInfoTemp.nNearEndCrossLineIdx2 = i;
                                                stLineInfoTemp.ptEndCross2 = stThisLineInfo.ptEnd;
                                            }
                                        }
                                        listLineInfo[j] = stLineInfoTemp;

                                        // 이전라인 짧으면
                                        var nTemp1    = i;
                                        var stTemp1   = listLineInfo[nTemp1];
                                        var dTempDist = stTemp1.dLength;
                                        if (stThisLineInfo.bOffsetNextLine)
                                        {
                                            dTempDist = stTemp1.dOffsetTotLength;
                                            while (!stTemp1.bOffsetPrevLine)
                                            {
                                                stTemp1 = listLineInfo[--nTemp1];
                                            }
                                        }
                                        if (!stTemp1.bStart)
                                        {
                                            var stLineInfoPrev = listLineInfo[--nTemp1];
                                            if (stLineInfoPrev.eEndDistType == e_DIST_TYPE.dt600 && dTempDist <= Global.dHorMaxLength)
                                            {
                                                bValveBiteLine            = true;
                                                stLineInfoPrev.dEndDist   = 0;
                                                stLineInfoPrev.eEndDistType = e_DIST_TYPE.dt0;
                                                if (stLineInfoPrev.eStartDistType != e_DIST_TYPE.dt600)
                                                {
                                                    stLineInfoPrev.bExceptBrace = true;
                                                }
                                                listLineInfo[nTemp1]      = stLineInfoPrev;
                                            }
                                            else if ((int)dTempDist < Constants.nExceptLength)
                                            {
                                                if (stLineInfoTemp.bNearEndCrossLine && stLineInfoTemp.nNearEndCrossLineIdx == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart  = false;
                                                    stLineInfoTemp.bNearEndCrossLine = false;
                                                }
                                                else if (stLineInfoTemp.bNearEndCrossLine2 && stLineInfoTemp.nNearEndCrossLineIdx2 == i)
                                                {
                                                    stLineInfoTemp.bCrossPointStart2  = false;
                                                    stLineInfoTemp.bNearEndCrossLine2 = false;
                                                }
                                                listLineInfo[j] = stLineInfoTemp;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Case three for the end point. The near-brace tests here
                                        // look only at slot one of the bite target. The
                                        // previous-line test indexes nPrevLineIdx directly; that
                                        // index exists whenever j's group is not a run start.
                                        var bPrevNearBrace = false;
                                        var bNextNearBrace = false;
                                        var bCrossValveStart = listLineInfo[j].bValveStart;
                                        var bHorStart = listLineInfo[j].bStart;
                                        var bHorEnd = listLineInfo[j].bEnd;
                                        var bBiteLineStart = listLineInfo[j].bBiteLineStart;
                                        var bBiteLineEnd = listLineInfo[j].bBiteLineEnd;
                                        var bOffsetLine = false;
                                        var nFirstLine = j;
                                        var nEndLine = j;
                                        var nPrevLineIdx = j - 1;
                                        var nNextLineIdx = j + 1;
                                        var nBiteLineStartIdx = listLineInfo[j].nBiteLineStartIdx;
                                        var nBiteLineEndIdx = listLineInfo[j].nBiteLineEndIdx;
                                        if (listLineInfo[j].bOffsetPrevLine)
                                        {
                                            dDistTo = listLineInfo[j].dOffsetTotLength - dDistFrom;
                                            if (bCrossValveStart) dDistFrom -= Global.dValveDist;
                                            nEndLine = listLineInfo[j].nOffsetNextLineIdx;
                                            bBiteLineEnd = listLineInfo[nEndLine].bBiteLineEnd;
                                            nBiteLineEndIdx = listLineInfo[nEndLine].nBiteLineEndIdx;
                                            bHorEnd = listLineInfo[nEndLine].bEnd;
                                            nNextLineIdx = nEndLine + 1;
                                            bOffsetLine = true;
                                        }
                                        else if (listLineInfo[j].bOffset)
                                        {
                                            nFirstLine = listLineInfo[j].nOffsetPrevLineIdx;
                                            bHorStart = listLineInfo[nFirstLine].bStart;
                                            bCrossValveStart = listLineInfo[nFirstLine].bValveStart;
                                            dDistFrom += listLineInfo[nFirstLine].dLength;
                                            dDistTo = listLineInfo[nFirstLine].dOffsetTotLength - dDistFrom;
                                            if (bCrossValveStart) dDistFrom -= Global.dValveDist;
                                            nEndLine = listLineInfo[j].nOffsetNextLineIdx;
                                            bHorEnd = listLineInfo[nEndLine].bEnd;
                                            nPrevLineIdx = nFirstLine - 1;
                                            nNextLineIdx = nEndLine + 1;
                                            bOffsetLine = true;
                                        }
                                        else if (listLineInfo[j].bOffsetNextLine)
                                        {
                                            var dOffsetDist = listLineInfo[j].dOffsetTotLength - listLineInfo[j].dLength;
                                            nFirstLine = listLineInfo[j].nOffsetPrevLineIdx;
                                            bBiteLineStart = listLineInfo[nFirstLine].bBiteLineStart;
                                            nBiteLineStartIdx = listLineInfo[nFirstLine].nBiteLineStartIdx;
                                            bHorStart = listLineInfo[nFirstLine].bStart;
                                            bCrossValveStart = listLineInfo[nFirstLine].bValveStart;
                                            dDistFrom += dOffsetDist;
                                            dDistTo = listLineInfo[j].dOffsetTotLength - dDistFrom;
                                            if (bCrossValveStart) dDistFrom -= Global.dValveDist;
                                            nPrevLineIdx = nFirstLine - 1;
                                            bOffsetLine = true;
                                        }
                                        if (bHorStart)
                                        {
                                            if (bBiteLineStart && (listLineInfo[nBiteLineStartIdx].bNearStartCrossLine ||
                                                listLineInfo[nBiteLineStartIdx].bNearEndCrossLine))
                                            {
                                                bPrevNearBrace = true;
                                            }
                                        }
                                        else if (listLineInfo[nPrevLineIdx].eEndDistType == e_DIST_TYPE.dt600 && !listLineInfo[nPrevLineIdx].bNearEndCrossLine && dDistFrom <= Global.dHorMaxLength)
                                        {
                                            bPrevNearBrace = true;
                                        }
                                        if (bHorEnd)
                                        {
                                            if (bBiteLineEnd && (listLineInfo[nBiteLineEndIdx].bNearStartCrossLine ||
                                                listLineInfo[nBiteLineEndIdx].bNearEndCrossLine))
                                            {
                                                bNextNearBrace = true;
                                            }
                                        }
                                        else if (listLineInfo[nNextLineIdx].eStartDistType == e_DIST_TYPE.dt600 && !listLineInfo[nNextLineIdx].bNearStartCrossLine && dDistTo <= Global.dHorMaxLength)
                                        {
                                            bNextNearBrace = true;
                                        }
                                        var dUnitLineDist = dDistCheck;
                                        var dLineAngle = listUnitLine[k].line.Angle;
                                        var dLineTotDist = stThisLineInfo.dLength;
                                        // nLinePrev is the line before line i, or before its group
                                        // when line i closes one. The group then also supplies the
                                        // start flag, the valve flag and the span.
                                        var nLinePrev = i - 1;
                                        var bOffsetCheck = false;
                                        var bLineValveStart = stThisLineInfo.bValveStart;
                                        var bLineStart = stThisLineInfo.bStart;
                                        if (stThisLineInfo.bOffsetNextLine)
                                        {
                                            nLinePrev       = stThisLineInfo.nOffsetPrevLineIdx - 1;
                                            bLineValveStart = listLineInfo[stThisLineInfo.nOffsetPrevLineIdx].bValveStart;
                                            bLineStart      = listLineInfo[stThisLineInfo.nOffsetPrevLineIdx].bStart;
                                            dLineTotDist    = stThisLineInfo.dOffsetTotLength;
                                        }

                                        var bCross = false;
                                        var bCrossFront = false;
                                        var infoCross = new st_CROSSLINE_INFO();
                                        infoCross.ptCrossLine = stThisLineInfo.ptEnd;
                                        infoCross.dDistFromStart = dDistFrom;
                                        infoCross.dDistFromEnd = dDistTo;
                                        infoCross.nCrossUnitIdx = k;
                                        infoCross.nBiteLineIdx = i;
                                        var stLineInfo = listLineInfo[j];
                                        // Both lists are created together on the first tee. After
                                        // that every tee goes into listCrossLineAllInfo.
                                        // listCrossLineInfo takes it at the front when it is
                                        // nearer j's start than the first entry under the
                                        // dHorMaxLength rule, and at the back when it is nearer
                                        // j's end than the last entry under the same rule.
                                        if (stLineInfo.listCrossLineAllInfo == null)
                                        {
                                            stLineInfo.listCrossLineAllInfo = new List<st_CROSSLINE_INFO>();
                                            stLineInfo.listCrossLineAllInfo.Add(infoCross);
                                        }

                                        if (stLineInfo.listCrossLineInfo == null)
                                        {
                                            bCross                      = true;
                                            stLineInfo.listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                            stLineInfo.listCrossLineInfo.Add(infoCross);
                                        }
                                        else
                                        {
                                            stLineInfo.listCrossLineAllInfo.Add(infoCross);
                                            var size = stLineInfo.listCrossLineInfo.Count - 1;
                                            if (size >= 0 && stLineInfo.listCrossLineInfo[0].dDistFromStart > infoCross.dDistFromStart)
                                            {
                                                if (stLineInfo.listCrossLineInfo[0].dDistFromStart > Global.dHorMaxLength && infoCross.dDistFromStart <= Global.dHorMaxLength)
                                                {
                                                    bCross = true;
                                                    bCrossFront = true;
                                                    stLineInfo.listCrossLineInfo.Insert(0, infoCross);
                                                }
                                            }

                                            // An empty list appends the tee unconditionally. When
                                            // a tee is inserted at the front and appended at the
                                            // back, bCrossFront ends false, so the back entry is
                                            // the one marked as braced.
                                            if (size < 0 || stLineInfo.listCrossLineInfo[size].dDistFromEnd > infoCross.dDistFromEnd)
                                            {
                                                if (size < 0 || (stLineInfo.listCrossLineInfo[size].dDistFromEnd > Global.dHorMaxLength && infoCross.dDistFromEnd <= Global.dHorMaxLength))
                                                {
                                                    bCross = true;
                                                    bCrossFront = false;
                                                    stLineInfo.listCrossLineInfo.Add(infoCross);
                                                }
                                            }
                                        }
                                        listLineInfo[j] = stLineInfo;
                                        // A brace at line i's end requires its end caliber to be
                                        // at least the caliber at the tee.
                                        if (stThisLineInfo.nEndCaliber >= nCrossCaliber)
                                        {
                                            // 십자브레이스
                                            if (!bPrevNearBrace && !bNextNearBrace && !bCrossValveStart || (dDistFrom + dDistTo > Global.dHorMaxLength * 2 || (bPrevNearBrace && !bNextNearBrace && dDistFrom + dDistTo > Global.dHorMaxLength || (!bPrevNearBrace && bNextNearBrace && dDistFrom + dDistTo > Global.dHorMaxLength || (bPrevNearBrace && bNextNearBrace && dDistFrom + dDistTo <= Global.dHorMaxLength * 2 || stThisLineInfo.bStart && !stThisLineInfo.bOffsetNextLine && (int)dLineTotDist <= Constants.nExceptLength && stThisLineInfo.bEnd)))))
                                            {
                                                // Here the both-sides alternative accepts a combined
                                                // span of up to twice dHorMaxLength rather than
                                                // testing each side separately.
                                                if (bCross && (int)dDistFrom > 0 && (int)dDistTo > 0)
                                                {
                                                    stThisLineInfo.bCrossLineOffset = bOffsetLine;
                                                    stThisLineInfo.nCrossLineIdx = j;
                                                    stThisLineInfo.nCrossUnitIdx = k;
                                                    stThisLineInfo.nCrossLinePrevOffsetIdx = nFirstLine;
                                                    // Line i's end brace sits dNearDist from its end,
                                                    // and the tee data are recorded as for the start
                                                    // point. Other tees on j are not pruned in this
                                                    // case.
                                                    stThisLineInfo.dEndDist = Global.dNearDist;
                                                    stThisLineInfo.eEndDistType = e_DIST_TYPE.dt600;
                                                    stThisLineInfo.ptEndCross = stThisLineInfo.ptEnd;
                                                    stThisLineInfo.dDistFromCrossLineStart = dDistFrom;
                                                    stThisLineInfo.dDistFromCrossLineEnd = dDistTo;
                                                    listLineInfo[i] = stThisLineInfo;

                                                    var tTemp = bCrossFront ? 0 : listLineInfo[j].listCrossLineInfo.Count - 1;
                                                    infoCross.bBraceExist = true;
                                                    listLineInfo[j].listCrossLineInfo[tTemp] = infoCross;

                                                    // Neighbouring braces within dHorMaxLength of the
                                                    // tee are cleared as for the start point.
                                                    if (bPrevNearBrace && dDistFrom <= Global.dHorMaxLength)
                                                    {
                                                        var stLinePrevTemp = listLineInfo[nPrevLineIdx];
                                                        stLinePrevTemp.eEndDistType = e_DIST_TYPE.dt0;
                                                        stLinePrevTemp.dEndDist    = 0;
                                                        listLineInfo[nPrevLineIdx] = stLinePrevTemp;
                                                    }

                                                    if (bNextNearBrace && dDistTo <= Global.dHorMaxLength)
                                                    {
                                                        var stLineNextTemp = listLineInfo[nNextLineIdx];
                                                        stLineNextTemp.eStartDistType = e_DIST_TYPE.dt0;
                                                        stLineNextTemp.dStartDist    = 0;
                                                        listLineInfo[nNextLineIdx] = stLineNextTemp;
                                                    }
                                                }
                                            }
                                        }

                                        // bOffsetCheck records that the line before line i's run
                                        // segment has an end brace. nLinePrev must exist when line
                                        // i is not a run start.
                                        if (!bLineStart && listLineInfo[nLinePrev].eEndDistType == e_DIST_TYPE.dt600)
                                        {
                                            bOffsetCheck = true;
                                        }
                                        // j gets a cross brace unless line i is short and starts
                                        // its run, is short with a dt600 brace of its own, lies
                                        // within dHorMaxLength next to a braced line, is a
                                        // valve-started span within dHorMaxLength, or has a larger
                                        // end caliber than the caliber at the tee.
                                        if (!((dLineTotDist <= Constants.nExceptLength && stThisLineInfo.bStart || (int)dLineTotDist <= Constants.nExceptLength && !stThisLineInfo.bOffsetNextLine && (stThisLineInfo.eStartDistType == e_DIST_TYPE.dt600 || stThisLineInfo.eEndDistType == e_DIST_TYPE.dt600) || (int)dLineTotDist <= Global.dHorMaxLength && bOffsetCheck || bLineValveStart && dLineTotDist <= Global.dHorMaxLength || stThisLineInfo.nEndCaliber > nCrossCaliber) || bValveBiteLine))
                                        {
                                            var stLineInfoUpdate = listLineInfo[j];
                                            if (stLineInfoUpdate.listCrossLineBraceInfo == null)
                                                stLineInfoUpdate.listCrossLineBraceInfo = new List<st_CROSSLINE_BRACE_INFO>();
                                            st_CROSSLINE_BRACE_INFO stUnitLineDist = new st_CROSSLINE_BRACE_INFO();
                                            var dStartDistTemp = GetLength(listUnitLine[k].line.StartPoint, stThisLineInfo.ptEnd);
                                            // bCrossPointStart false marks a tee made by line i's
                                            // end point. Placement follows the same rules as for a
                                            // start point.
                                            if (listUnitLine[k].nCaliber >= stThisLineInfo.nEndCaliber)
                                            {
                                                stUnitLineDist.bCrossPointStart = false;
                                                stUnitLineDist.nLineIdx = j;
                                                stUnitLineDist.nUnitLineIdx = k;
                                                stUnitLineDist.nCrossLineIdx = i;
                                                if (listUnitLine[k].line.Length - dStartDistTemp >= Global.dNearDist + 150)
                                                {
                                                    stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist + Global.dNearDist;
                                                    stUnitLineDist.eCrossLinePosition = e_DIRECTION.Front;
                                                }
                                                else if (dStartDistTemp >= Global.dNearDist + 150)
                                                {
                                                    stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist - Global.dNearDist;
                                                    stUnitLineDist.eCrossLinePosition = e_DIRECTION.Back;
                                                }
                                                else
                                                {
                                                    var bCheckEnd = false;
                                                    if (k < listLineInfo[j].nUnitLineEndIdx)
                                                    {
                                                        var dDistTemp = listUnitLine[k].line.Length;
                                                        for (int l = k + 1; l <= listLineInfo[j].nUnitLineEndIdx; l++)
                                                        {
                                                            if (listUnitLine[l].nCaliber < stThisLineInfo.nStartCaliber)
                                                                break;
                                                            dDistTemp += listUnitLine[l].line.Length;
                                                            if (dDistTemp - dStartDistTemp >= Global.dNearDist + 150)
                                                            {
                                                                stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist + Global.dNearDist;
                                                                stUnitLineDist.eCrossLinePosition = e_DIRECTION.Front;
                                                                bCheckEnd = true;
                                                            }
                                                            else if (dStartDistTemp >= Global.dNearDist + 150)
                                                            {
                                                                stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist - Global.dNearDist;
                                                                stUnitLineDist.eCrossLinePosition = e_DIRECTION.Back;
                                                                bCheckEnd = true;
                                                            }
                                                        }
                                                    }
                                                    if (!bCheckEnd)
                                                    {
                                                        if (listUnitLine[k].line.Length - dStartDistTemp >= dStartDistTemp)
                                                        {
                                                            stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist + (listUnitLine[k].line.Length - dStartDistTemp) / 2 + Constants.dMinMove;
                                                            stUnitLineDist.eCrossLinePosition = e_DIRECTION.Front;
                                                        }
                                                        else
                                                        {
                                                            stUnitLineDist.dDist = dStartDistTemp + dUnitLineDist - dStartDistTemp / 2 + Constants.dMinMove;
                                                            stUnitLineDist.eCrossLinePosition = e_DIRECTION.Back;
                                                        }
                                                    }
                                                }
                                                // ptBrace is taken at dStartDistTemp, the tee's own
                                                // offset on the unit line, while dDist keeps the
                                                // brace distance along j.
                                                stUnitLineDist.ptBrace = GetSettingPosition(dLineAngle, dStartDistTemp, listUnitLine[k].line.StartPoint, e_BRACE_TERMINAL_POSITION.start);
                                                stUnitLineDist.ptCrossLine = stThisLineInfo.ptEnd;
                                                stLineInfoUpdate.listCrossLineBraceInfo.Add(stUnitLineDist);
                                                listLineInfo[j] = stLineInfoUpdate;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Fourth pass. It merges cross braces on the same line j whose tees lie close
            // together, so one brace can serve two tee lines. It then pairs the remaining ones
            // with nearby tees recorded in listCrossLineAllInfo.
            for (int j = 0; j < listLineInfo.Count; j++)
            {
                // listValve collects the indexes of entries absorbed into their predecessor; they
                // are removed after the scan.
                List<int> listValve = new List<int>();
                st_LINE_INFO stLineInfo = listLineInfo[j];
                if (stLineInfo.listCrossLineBraceInfo != null)
                {
                    if (stLineInfo.listCrossLineBraceInfo.Count > 1)
                    {
                        var nCnt = stLineInfo.listCrossLineBraceInfo.Count;
                        // Neighbouring entries are compared in list order, which is the order in
                        // which the third pass added them.
                        for (int i = 1; i < nCnt; i++)
                        {
                            st_CROSSLINE_BRACE_INFO stCrossLineBrace1 = stLineInfo.listCrossLineBraceInfo[i - 1];
                            st_CROSSLINE_BRACE_INFO stCrossLineBrace2 = stLineInfo.listCrossLineBraceInfo[i];
                            // dDist1 and dDist2 are the distances along j from its start to each
                            // tee: the offset within the unit line plus the lengths of j's unit
                            // lines before it.
                            var ptUnitLine1 = listUnitLine[stCrossLineBrace1.nUnitLineIdx].line.StartPoint;
                            var ptUnitLine2 = listUnitLine[stCrossLineBrace2.nUnitLineIdx].line.StartPoint;
                            var dDist1 = GetLength(ptUnitLine1, stCrossLineBrace1.ptCrossLine);
                            var dDist2 = GetLength(ptUnitLine2, stCrossLineBrace2.ptCrossLine);
                            for (int k = stLineInfo.nUnitLineFirstIdx; k < stCrossLineBrace1.nUnitLineIdx; k++)
                            {
                                dDist1 += listUnitLine[k].line.Length;
                            }
                            for (int k = stLineInfo.nUnitLineFirstIdx; k < stCrossLineBrace2.nUnitLineIdx; k++)
                            {
                                dDist2 += listUnitLine[k].line.Length;
                            }
                            double dDist = 0;
                            var bCheck = false;
                            // Close tees, within nStandardNearDist - 150: the merged brace goes
                            // 150 before the nearer tee (Back), or 150 past the farther tee
                            // (Front) if that would fall below 150. nCrossLineIdx and
                            // nCrossLineIdx2 are reassigned together with the position. Example:
                            // tees at 1000 and 1200 give 850; tees at 100 and 150 give -50, so 300
                            // is used.
                            if ((int)Math.Abs(dDist1 - dDist2) <= Constants.nStandardNearDist - 150)
                            {
                                if ((int)dDist1 <= (int)dDist2)
                                {
                                    dDist = dDist1 - 150;
                                    stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                    stCrossLineBrace1.nCrossLineIdx = stCrossLineBrace2.nCrossLineIdx;
                                }
                                else
                                {
                                    dDist = dDist2 - 150;
                                    stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace2.nCrossLineIdx;
                                }
                                stCrossLineBrace1.eCrossLinePosition = e_DIRECTION.Back;
                                if ((int)dDist < 150)
                                {
                                    if ((int)dDist1 >= (int)dDist2)
                                    {
                                        dDist = dDist1 + 150;
                                        stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                        stCrossLineBrace1.nCrossLineIdx = stCrossLineBrace2.nCrossLineIdx;
                                    }
                                    else
                                    {
                                        dDist = dDist2 + 150;
                                        stCrossLineBrace1.nCrossLineIdx = stCrossLineBrace1.nCrossLineIdx2;
                                        stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace2.nCrossLineIdx;
                                    }
                                    stCrossLineBrace1.eCrossLinePosition = e_DIRECTION.Front;
                                }
                                stCrossLineBrace1.dDist = dDist;
                                Point3d ptTemp;
                                // FindUnitLineIndex returns the unit line of j at the merged
                                // distance. The merge is kept only when that unit line's caliber
                                // is at least the caliber of both tee lines where they meet j.
                                int nCross = FindUnitLineIndex(dDist, j, out ptTemp);
                                int nCaliber1;
                                // A tee made by a start point uses that line's start caliber;
                                // otherwise its end caliber is used.
                                if (stCrossLineBrace1.bCrossPointStart)
                                    nCaliber1 = listLineInfo[stCrossLineBrace1.nCrossLineIdx].nStartCaliber;
                                else
                                    nCaliber1 = listLineInfo[stCrossLineBrace1.nCrossLineIdx].nEndCaliber;
                                int nCaliber2;
                                if (stCrossLineBrace2.bCrossPointStart)
                                    nCaliber2 = listLineInfo[stCrossLineBrace2.nCrossLineIdx].nStartCaliber;
                                else
                                    nCaliber2 = listLineInfo[stCrossLineBrace2.nCrossLineIdx].nEndCaliber;
                                if (listUnitLine[nCross].nCaliber >= nCaliber1 && listUnitLine[nCross].nCaliber >= nCaliber2)
                                {
                                    bCheck = true;
                                    listValve.Add(i);
                                }
                            }
                            else if ((int)Math.Abs(dDist1 - dDist2) > Constants.nStandardNearDist - 150 && (int)Math.Abs(dDist1 - dDist2) <= Constants.nStandardNearDist * 2)
                            {
                                // Tees farther apart, up to twice nStandardNearDist: the brace
                                // goes midway plus dMinMove, with position Mid. Example: tees at
                                // 1000 and 1800 give 1400 + dMinMove.
                                if ((int)dDist1 <= (int)dDist2)
                                {
                                    dDist = dDist1 + Math.Abs(dDist1 - dDist2) / 2 + Constants.dMinMove;
                                    stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                    stCrossLineBrace1.nCrossLineIdx = stCrossLineBrace2.nCrossLineIdx;
                                }
                                else
                                {
                                    dDist = dDist2 + Math.Abs(dDist1 - dDist2) / 2 + Constants.dMinMove;
                                    stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace2.nCrossLineIdx;
                                }
                                stCrossLineBrace1.eCrossLinePosition = e_DIRECTION.Mid;
                                stCrossLineBrace1.dDist = dDist;
                                Point3d ptTemp;
                                int nCross = FindUnitLineIndex(dDist, j, out ptTemp);
                                int nCaliber1;
                                if (stCrossLineBrace1.bCrossPointStart)
                                    nCaliber1 = listLineInfo[stCrossLineBrace1.nCrossLineIdx].nStartCaliber;
                                else
                                    nCaliber1 = listLineInfo[stCrossLineBrace1.nCrossLineIdx].nEndCaliber;
                                int nCaliber2;
                                if (stCrossLineBrace2.bCrossPointStart)
                                    nCaliber2 = listLineInfo[stCrossLineBrace2.nCrossLineIdx].nStartCaliber;
                                else
                                    nCaliber2 = listLineInfo[stCrossLineBrace2.nCrossLineIdx].nEndCaliber;
                                if (listUnitLine[nCross].nCaliber >= nCaliber1 && listUnitLine[nCross].nCaliber >= nCaliber2)
                                {
                                    bCheck = true;
                                    listValve.Add(i);
                                }
                            }
                            // An accepted merge rewrites the first entry with the new point and
                            // bCrossLine2, and i++ skips the partner so it is not merged again.
                            // The point is placed from the first entry's unit line start using
                            // dDist.
                            if (dDist > 0 && bCheck)
                            {
                                var dAngle = listUnitLine[stCrossLineBrace1.nUnitLineIdx].line.Angle;
                                stCrossLineBrace1.ptBrace = GetSettingPosition(dAngle, dDist, listUnitLine[stCrossLineBrace1.nUnitLineIdx].line.StartPoint, e_BRACE_TERMINAL_POSITION.start);
                                stCrossLineBrace1.bCrossLine2 = true;
                                stLineInfo.listCrossLineBraceInfo[i - 1] = stCrossLineBrace1;
                                i++;
                            }
                        }

                        // Absorbed entries are removed from the highest index down so the earlier
                        // indexes stay valid, and the line record is stored back.
                        if (listValve.Count > 0)
                        {
                            for (int i = listValve.Count - 1; i >= 0; i--)
                            {
                                stLineInfo.listCrossLineBraceInfo.RemoveAt(listValve[i]);
                            }
                            listLineInfo[j] = stLineInfo;
                        }
                    }

                    // Second step: every entry not yet paired is compared with every recorded tee
                    // on j whose crossing point differs from its own.
                    if (stLineInfo.listCrossLineBraceInfo.Count > 0)
                    {
                        if (stLineInfo.listCrossLineAllInfo != null)
                        {
                            var nCnt = stLineInfo.listCrossLineBraceInfo.Count;
                            for (int i = 0; i < nCnt; i++)
                            {
                                st_CROSSLINE_BRACE_INFO stCrossLineBrace1 = stLineInfo.listCrossLineBraceInfo[i];
                                if (!stCrossLineBrace1.bCrossLine2)
                                {
                                    Point3d ptBase1 = stCrossLineBrace1.ptCrossLine;
                                    Point3d ptBase2 = listUnitLine[stCrossLineBrace1.nUnitLineIdx].line.StartPoint;
                                    for (int k = 0; k < stLineInfo.listCrossLineAllInfo.Count; k++)
                                    {
                                        st_CROSSLINE_INFO stCrossLineInfo = stLineInfo.listCrossLineAllInfo[k];

                                        Point3d ptCross = stCrossLineInfo.ptCrossLine;

                                        if (!IsEqualToPoint(ptBase1, ptCross, 0))
                                        {
                                            Point3d ptCheck = listUnitLine[stCrossLineInfo.nCrossUnitIdx].line.StartPoint;
                                            // dCrossDist2 is the straight distance from the brace
                                            // to the other tee. dDistCheck1 and dDistCheck2 are
                                            // the distances along j to this entry's tee and to the
                                            // other tee.
                                            var dCrossDist2 = GetLength(stCrossLineBrace1.ptBrace, ptCross);
                                            var dDistCheck1 = GetLength(ptBase2, ptBase1);
                                            var dDistCheck2 = GetLength(ptCheck, ptCross);
                                            for (int l = stLineInfo.nUnitLineFirstIdx; l < stCrossLineBrace1.nUnitLineIdx; l++)
                                            {
                                                dDistCheck1 += listUnitLine[l].line.Length;
                                            }
                                            for (int l = stLineInfo.nUnitLineFirstIdx; l < stCrossLineInfo.nCrossUnitIdx; l++)
                                            {
                                                dDistCheck2 += listUnitLine[l].line.Length;
                                            }

                                            // A brace already within nStandardNearDist of the
                                            // other tee only records that tee line as its second
                                            // line, without moving.
                                            if ((int)dCrossDist2 <= Constants.nStandardNearDist)
                                            {
                                                stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                stCrossLineBrace1.bCrossLine2 = true;
                                                stLineInfo.listCrossLineBraceInfo[i] = stCrossLineBrace1;
                                            }
                                            else
                                            {
                                                double dDist = 0;
                                                var bCheck = false;
                                                if ((int)Math.Abs(dDistCheck1 - dDistCheck2) <= Constants.nStandardNearDist - 150)
                                                {
                                                    // Otherwise close tees move the brace. A Back brace
                                                    // goes 150 before the nearer tee, or 150 past the
                                                    // farther tee (Front) if that falls under 150.
                                                    if (stCrossLineBrace1.eCrossLinePosition == e_DIRECTION.Back)
                                                    {
                                                        if ((int)dDistCheck1 <= (int)dDistCheck2)
                                                        {
                                                            dDist = dDistCheck1 - 150;
                                                            stCrossLineBrace1.nCrossLineIdx = stCrossLineBrace1.nCrossLineIdx;
                                                            stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                        }
                                                        else
                                                        {
                                                            dDist = dDistCheck2 - 150;
                                                            stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                        }

                                                        if ((int)dDist < 150)
                                                        {
                                                            if ((int)dDistCheck1 >= (int)dDistCheck2)
                                                            {
                                                                dDist = dDistCheck1 + 150;
                                                                stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                                                stCrossLineBrace1.nCrossLineIdx = stCrossLineInfo.nBiteLineIdx;
                                                            }
                                                            else
                                                            {
                                                                dDist = dDistCheck2 + 150;
                                                                stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                            }
                                                            stCrossLineBrace1.eCrossLinePosition = e_DIRECTION.Front;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A Front brace goes 150 past the farther tee, or
                                                        // 150 before the nearer one (Back) if that falls
                                                        // under 150.
                                                        if ((int)dDistCheck1 <= (int)dDistCheck2)
                                                        {
                                                            dDist = dDistCheck2 + 150;
                                                            stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                                            stCrossLineBrace1.nCrossLineIdx = stCrossLineInfo.nBiteLineIdx;
                                                        }
                                                        else
                                                        {
                                                            dDist = dDistCheck1 + 150;
                                                            stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                        }
                                                        if ((int)dDist < 150)
                                                        {
                                                            if ((int)dDistCheck1 >= (int)dDistCheck2)
                                                            {
                                                                dDist = dDistCheck2 - 150;
                                                                stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                                                stCrossLineBrace1.nCrossLineIdx = stCrossLineInfo.nBiteLineIdx;
                                                            }
                                                            else
                                                            {
                                                                dDist = dDistCheck1 - 150;
                                                                stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                            }
                                                            stCrossLineBrace1.eCrossLinePosition = e_DIRECTION.Back;
                                                        }
                                                    }
                                                    stCrossLineBrace1.dDist = dDist;
                                                }
                                                else if ((int)Math.Abs(dDistCheck1 - dDistCheck2) > Constants.nStandardNearDist - 150 && (int)Math.Abs(dDistCheck1 - dDistCheck2) <= Constants.nStandardNearDist * 2)
                                                {
                                                    // Tees farther apart, up to twice nStandardNearDist:
                                                    // the brace goes midway plus dMinMove, with position
                                                    // Mid.
                                                    if ((int)dDistCheck1 <= (int)dDistCheck2)
                                                    {
                                                        dDist = dDistCheck1 + Math.Abs(dDistCheck1 - dDistCheck2) / 2 + Constants.dMinMove;
                                                        stCrossLineBrace1.nCrossLineIdx2 = stCrossLineBrace1.nCrossLineIdx;
                                                        stCrossLineBrace1.nCrossLineIdx = stCrossLineInfo.nBiteLineIdx;
                                                    }
                                                    else
                                                    {
                                                        dDist = dDistCheck2 + Math.Abs(dDistCheck1 - dDistCheck2) / 2 + Constants.dMinMove;
                                                        stCrossLineBrace1.nCrossLineIdx2 = stCrossLineInfo.nBiteLineIdx;
                                                    }
                                                    stCrossLineBrace1.eCrossLinePosition = e_DIRECTION.Mid;
                                                    stCrossLineBrace1.dDist = dDist;
                                                }

                                                // When neither distance rule applied, dDist is still
                                                // 0. The unit lookup still runs, but the entry is
                                                // not moved.
                                                Point3d ptTemp;
                                                int nCross = FindUnitLineIndex(dDist, j, out ptTemp);
                                                int nCaliber1;
                                                if (stCrossLineBrace1.bCrossPointStart)
                                                    nCaliber1 = listLineInfo[stCrossLineBrace1.nCrossLineIdx].nStartCaliber;
                                                else
                                                    nCaliber1 = listLineInfo[stCrossLineBrace1.nCrossLineIdx].nEndCaliber;
                                                int nCaliber2;
                                                // The other tee line's caliber is taken at whichever
                                                // of its ends lies on the crossing point.
                                                if (IsEqualToPoint(listLineInfo[stCrossLineInfo.nBiteLineIdx].ptStart, stCrossLineInfo.ptCrossLine, 0))
                                                    nCaliber2 = listLineInfo[stCrossLineInfo.nBiteLineIdx].nStartCaliber;
                                                else
                                                    nCaliber2 = listLineInfo[stCrossLineInfo.nBiteLineIdx].nEndCaliber;
                                                if (listUnitLine[nCross].nCaliber >= nCaliber1 && listUnitLine[nCross].nCaliber >= nCaliber2)
                                                {
                                                    bCheck = true;
                                                }
                                                // A moved brace is kept only with a positive
                                                // distance and enough caliber at its new unit line.
                                                if (dDist > 0 && bCheck)
                                                {
                                                    var dAngle = listUnitLine[stCrossLineBrace1.nUnitLineIdx].line.Angle;
                                                    stCrossLineBrace1.ptBrace = GetSettingPosition(dAngle, dDist, listUnitLine[stCrossLineBrace1.nUnitLineIdx].line.StartPoint, e_BRACE_TERMINAL_POSITION.start);
                                                    stCrossLineBrace1.bCrossLine2 = true;
                                                    stLineInfo.listCrossLineBraceInfo[i] = stCrossLineBrace1;
                                                }
                                            }

                                            // A paired brace also covers the other tee line, so a
                                            // dt600 brace next to that tee is cleared. If the tee
                                            // is at the other line's start, the following line
                                            // loses its start brace; otherwise the previous line
                                            // loses its end brace. When the direct neighbour has
                                            // none, the search looks past an offset group.
                                            if (stCrossLineBrace1.bCrossLine2)
                                            {
                                                var nTemp = stCrossLineBrace1.nCrossLineIdx2;
                                                if (IsEqualToPoint(listLineInfo[nTemp].ptStart, ptCross, 0))
                                                {
                                                    if (!listLineInfo[nTemp].bEnd)
                                                    {
                                                        if (listLineInfo[nTemp + 1].eStartDistType == e_DIST_TYPE.dt600)
                                                        {
                                                            st_LINE_INFO stLineInfoNext = listLineInfo[nTemp + 1];
                                                            stLineInfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                            stLineInfoNext.dStartDist    = 0;
                                                            listLineInfo[nTemp + 1]      = stLineInfoNext;
                                                        }
                                                        else
                                                        {
                                                            if (listLineInfo[nTemp].bOffsetPrevLine)
                                                            {
                                                                nTemp = listLineInfo[nTemp].nOffsetNextLineIdx;
                                                                if (nTemp + 1 < listLineInfo.Count && listLineInfo[nTemp + 1].eStartDistType == e_DIST_TYPE.dt600)
                                                                {
                                                                    var stLineInfoNext = listLineInfo[nTemp + 1];
                                                                    stLineInfoNext.eStartDistType = e_DIST_TYPE.dt0;
                                                                    stLineInfoNext.dStartDist    = 0;
                                                                    listLineInfo[nTemp + 1]      = stLineInfoNext;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (!listLineInfo[nTemp].bStart)
                                                    {
                                                        if (listLineInfo[nTemp - 1].eEndDistType == e_DIST_TYPE.dt600)
                                                        {
                                                            var stLineInfoNext = listLineInfo[nTemp - 1];
                                                            stLineInfoNext.eEndDistType = e_DIST_TYPE.dt0;
                                                            stLineInfoNext.dEndDist     = 0;
                                                            listLineInfo[nTemp - 1]     = stLineInfoNext;
                                                        }
                                                        else
                                                        {
                                                            if (listLineInfo[nTemp].bOffsetNextLine)
                                                            {
                                                                nTemp = listLineInfo[nTemp].nOffsetPrevLineIdx;
                                                                if (nTemp - 1 > -1 && listLineInfo[nTemp - 1].eEndDistType == e_DIST_TYPE.dt600)
                                                                {
                                                                    var stLineInfoNext = listLineInfo[nTemp - 1];
                                                                    stLineInfoNext.eEndDistType = e_DIST_TYPE.dt0;
                                                                    stLineInfoNext.dEndDist     = 0;
                                                                    listLineInfo[nTemp - 1]     = stLineInfoNext;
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
                        }
                    }
                }
            }

            // Fifth pass: turns the decided distances into st_BRACE_SET_INFO records. Only
            // standalone lines and offset-group ends are handled, and a group end emits the braces
            // of its whole group.
            for (int i = 0; i < listLineInfo.Count; i++)
            {
                var bFrontCrossLine = true;
                var dAngle = 0.0;
                var stLineInfoTemp = listLineInfo[i];
                if (!stLineInfoTemp.bOffsetPrevLine && !stLineInfoTemp.bOffset && !stLineInfoTemp.bExceptBrace)
                {
                    // 앞라인
                    if (bFrontCrossLine)
                    {
                        Point3d ptBrace;
                        // Start-side values default to line i and are replaced by the group
                        // start's values when line i closes a group. End-side values always come
                        // from line i.
                        var dBraceDist = stLineInfoTemp.dStartDist;
                        var dBraceDistEnd = stLineInfoTemp.dEndDist;
                        var eBraceDist = stLineInfoTemp.eStartDistType;
                        var eBraceDistEnd = stLineInfoTemp.eEndDistType;
                        double braceDist = 0;
                        var dCrossLineDistFromStart = stLineInfoTemp.dDistFromCrossLineStart;
                        var dCrossLineDistFromEnd = stLineInfoTemp.dDistFromCrossLineEnd;
                        var bValveStart = stLineInfoTemp.bValveStart;
                        var bStart = stLineInfoTemp.bStart;
                        var bEnd = stLineInfoTemp.bEnd;
                        var nFirstLine = stLineInfoTemp.nUnitLineFirstIdx;
                        var nLastLine = stLineInfoTemp.nUnitLineEndIdx;
                        var nCrossUnitIdx = stLineInfoTemp.nCrossUnitIdx;
                        var ptStart = stLineInfoTemp.ptStart;
                        var ptEnd = stLineInfoTemp.ptEnd;
                        var listCrossBraceInfo = new List<st_CROSSLINE_BRACE_INFO>();
                        var stLinePrevInfo = new st_LINE_INFO();
                        // stLinePrevInfo is the line before line i, or before its group. It is
                        // read only when line i does not start a run.
                        if (!bStart)
                        {
                            stLinePrevInfo = listLineInfo[i - 1];
                        }
                        var nNextOffsetIdxTemp = i;
                        // Walks from line i back to its group's first line, adding each line's
                        // length to braceDist and collecting cross braces. Entries from earlier
                        // lines are inserted in front in their own order, so the result runs from
                        // group start to group end. Example: line i holds [C], the inner line [B1,
                        // B2] and the start [A], giving [A, B1, B2, C].
                        if (stLineInfoTemp.bOffsetNextLine)
                        {
                            var nOffsetLineIdx = i;
                            for (; nOffsetLineIdx >= 0; nOffsetLineIdx--)
                            {
                                if (listLineInfo[nOffsetLineIdx].bOffsetPrevLine)
                                {
                                    // At the group start, its start distance, type, valve flag,
                                    // start point, tee data and first unit line are taken.
                                    // nNextOffsetIdxTemp remembers it as the line that carries the
                                    // start brace.
                                    stLineInfoTemp.nOffsetPrevLineIdx = nNextOffsetIdxTemp = nOffsetLineIdx;
                                    braceDist += listLineInfo[nOffsetLineIdx].dLength;
                                    dBraceDist = listLineInfo[nOffsetLineIdx].dStartDist;
                                    eBraceDist = listLineInfo[nOffsetLineIdx].eStartDistType;
                                    bValveStart = listLineInfo[nOffsetLineIdx].bValveStart;
                                    bStart = listLineInfo[nOffsetLineIdx].bStart;
                                    ptStart = listLineInfo[nOffsetLineIdx].ptStart;
                                    dCrossLineDistFromStart = listLineInfo[nOffsetLineIdx].dDistFromCrossLineStart;
                                    dCrossLineDistFromEnd = listLineInfo[nOffsetLineIdx].dDistFromCrossLineEnd;
                                    nFirstLine = listLineInfo[nOffsetLineIdx].nUnitLineFirstIdx;
                                    nCrossUnitIdx = listLineInfo[nOffsetLineIdx].nCrossUnitIdx;
                                    if (listCrossBraceInfo.Count == 0)
                                    {
                                        if (listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo != null)
                                        {
                                            for (int l = 0; l < listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo.Count; l++)
                                            {
                                                listCrossBraceInfo.Add(listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo[l]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo != null)
                                        {
                                            for (int l = 0; l < listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo.Count; l++)
                                            {
                                                listCrossBraceInfo.Insert(l, listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo[l]);
                                            }
                                        }
                                    }
                                    if (!bStart)
                                    {
                                        stLinePrevInfo = listLineInfo[nOffsetLineIdx - 1];
                                    }
                                    else
                                    {
                                        // A valve-started group start shorter than dNearDist + 150
                                        // gets its brace at its middle plus dMinMove, rounded to
                                        // two decimals.
                                        if (bValveStart && (int)listLineInfo[nOffsetLineIdx].dLength < (int)Global.dNearDist + 150)
                                            dBraceDist = Math.Round(listLineInfo[nOffsetLineIdx].dLength / 2 + Constants.dMinMove, 2);
                                    }
                                    // When the line before the group is excluded and the group's
                                    // first line is between dNearDist - 100 and dNearDist + 150
                                    // long, a dt600 start brace goes 150 before that line's end.
                                    if (nOffsetLineIdx - 1 > -1 && !listLineInfo[nOffsetLineIdx].bStart && listLineInfo[nOffsetLineIdx - 1].bExceptBrace && (int)listLineInfo[nOffsetLineIdx].dLength > (int)Global.dNearDist - 100 && (int)listLineInfo[nOffsetLineIdx].dLength < (int)Global.dNearDist + 150)
                                    {
                                        dBraceDist = listLineInfo[nOffsetLineIdx].dLength - 150;
                                        eBraceDist = e_DIST_TYPE.dt600;
                                    }
                                    // The walk stops at the group start. Every group end needs a
                                    // group start before it; otherwise the index runs to -1 and
                                    // the read after the loop throws.
                                    break;
                                }
                                if (listCrossBraceInfo.Count == 0)
                                {
                                    if (listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo != null)
                                    {
                                        for (int l = 0; l < listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo.Count; l++)
                                        {
                                            listCrossBraceInfo.Add(listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo[l]);
                                        }
                                    }
                                }
                                else
                                {
                                    if (listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo != null)
                                    {
                                        for (int l = 0; l < listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo.Count; l++)
                                        {
                                            listCrossBraceInfo.Insert(l, listLineInfo[nOffsetLineIdx].listCrossLineBraceInfo[l]);
                                        }
                                    }
                                }
                                braceDist += listLineInfo[nOffsetLineIdx].dLength;
                            }
                            // The chosen start distance and type, and the group total, are stored
                            // on the group start; the total is also stored on line i.
                            var stLineInfoUpdate = listLineInfo[nOffsetLineIdx];
                            stLineInfoUpdate.dStartDist = dBraceDist;
                            stLineInfoUpdate.eStartDistType = eBraceDist;
                            stLineInfoUpdate.dOffsetTotLength = stLineInfoTemp.dOffsetTotLength = braceDist;
                            listLineInfo[nOffsetLineIdx] = stLineInfoUpdate;
                            listLineInfo[i] = stLineInfoTemp;
                        }
                        // braceDist is still 0 for a line outside any group, so its own length and
                        // its own cross braces are used.
                        if ((int)braceDist == 0)
                        {
                            braceDist = stLineInfoTemp.dLength;
                            if (stLineInfoTemp.listCrossLineBraceInfo != null)
                            {
                                for (int l = 0; l < stLineInfoTemp.listCrossLineBraceInfo.Count; l++)
                                {
                                    listCrossBraceInfo.Add(stLineInfoTemp.listCrossLineBraceInfo[l]);
                                }
                            }
                        }

                        var nSize = listCrossBraceInfo.Count;
                        double dDistCheck = 0;
                        double dDistCheck1 = 0;
                        double dDistCheck2 = 0;
                        var nDistIdx = 0;
                        var k = i;
                        var nCrossIdx = 0;
                        // Planned brace count: one for a dt600 start, plus one for a dt600 end
                        // when the span past the start brace exceeds nStandardNearDist or there is
                        // no start brace, plus one per cross brace. Example: a 3000 span with a
                        // start brace at 500 and nStandardNearDist 1000 leaves 2500, so both the
                        // start and the end count.
                        if (eBraceDist == e_DIST_TYPE.dt600) nCrossIdx++;
                        if ((int)(braceDist - dBraceDist) > Constants.nStandardNearDist || nCrossIdx == 0)
                        {
                            if (eBraceDistEnd == e_DIST_TYPE.dt600) nCrossIdx++;
                        }
                        nCrossIdx += nSize;
                        // nBraceStartIdx points at the next free slot in listBraceSet. nBraceCnt
                        // is the planned count, which can exceed the braces actually added when
                        // slots are skipped.
                        stLineInfoTemp.nBraceStartIdx = listBraceSet.Count;
                        stLineInfoTemp.nBraceCnt = nCrossIdx;
                        var bPassMain = false;
                        var nCrossIdx2 = 0;
                        // Slot order: the start brace first if there is one, then the cross braces
                        // in list order, then the end brace.
                        for (int m = 0; m < nCrossIdx; m++)
                        {
                            st_BRACE_SET_INFO stBraceInfo = new st_BRACE_SET_INFO();
                            stBraceInfo.strAreaName = Global.strLocation;
                            // The last planned slot is flagged as the line's last brace and given
                            // the line's end type. If that slot is skipped, no emitted brace
                            // carries the flag.
                            if (m == nCrossIdx - 1)
                            {
                                stBraceInfo.bLineLastBrace = true;
                                stBraceInfo.eEndDistType = eBraceDistEnd;
                            }
                            if (eBraceDist == e_DIST_TYPE.dt600 && !bPassMain)
                            {
                                stBraceInfo.eStartDistType = e_DIST_TYPE.dt600;
                                // k names the line whose unit lines hold the brace: the group
                                // start or line i itself.
                                k = nNextOffsetIdxTemp;
                                bPassMain = true;
                                dDistCheck = dBraceDist;
                                // A valve start gives a four-way brace numbered by nFourBraceCnt.
                                // dFrontDist is its distance from the start.
                                if (bValveStart)
                                {
                                    stBraceInfo.bValveBrace = true;
                                    stBraceInfo.eBraceType = e_BRACE_TYPE.FourWayBrace;
                                    stBraceInfo.nFourBraceIdx = nFourBraceCnt++;
                                    stBraceInfo.dFrontDist = dBraceDist;
                                    // With less than 150 of the span left beyond the brace, it
                                    // moves to the middle of the span plus dMinMove. Example: a
                                    // 500 span with a brace at 400 leaves 100, giving 250 +
                                    // dMinMove.
                                    if (braceDist - dBraceDist < 150)
                                    {
                                        dBraceDist = braceDist / 2 + Constants.dMinMove;
                                        stBraceInfo.dFrontDist = dBraceDist;
                                        dDistCheck = dBraceDist;
                                    }
                                    if (listUnitLine[nFirstLine].line.Length < dBraceDist && nFirstLine + 1 <= nLastLine)
                                    {
                                        if (listUnitLine[nFirstLine].nCaliber > listUnitLine[nFirstLine + 1].nCaliber)
                                        {
                                            dBraceDist = listUnitLine[stLineInfoTemp.nUnitLineFirstIdx].line.Length;
                                            stBraceInfo.dFrontDist = dBraceDist;
                                            dDistCheck = dBraceDist;
                                        }
                                    }
                                    stBraceInfo.dBackDist = braceDist - dBraceDist;
                                    if (stBraceInfo.dBackDist > Global.dHorMaxLength)
                                    {
                                        stBraceInfo.dBackDist = stBraceInfo.dBackDist / 2 + Constants.dMinMove;
                                    }
                                    else
                                    {
                                        if ((int)stBraceInfo.dBackDist <= Constants.nStandardNearDist && stLineInfoTemp.nBraceCnt == 1 && i + 1 < listLineInfo.Count)
                                        {
                                            var dNext = listLineInfo[i + 1].dLength;
                                            if (listLineInfo[i + 1].bOffsetPrevLine)
                                                dNext = listLineInfo[i + 1].dOffsetTotLength;
                                            if (dNext > Constants.nExceptLength && stLineInfoTemp.nEndCaliber >= listLineInfo[i + 1].nStartCaliber)
                                            {
                                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                            }
                                        }
                                    }
                                    if (bEnd && (int)(braceDist - dBraceDist) <= Constants.nStandardNearDist && nCrossIdx == 1 && eBraceDistEnd == e_DIST_TYPE.dt600)
                                    {
                                        stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                        var dInfluStartDist = 0.0;
                                        var dInfluEndDist = 0.0;
                                        var nCrossLineIdx = stLineInfoTemp.nCrossLineIdx;
                                        var nCrossLineIdx1 = nCrossLineIdx;
                                        var nCrossLineIdx2 = nCrossLineIdx;
                                        var nCrossLineIdx3 = nCrossLineIdx - 1;
                                        var nCrossLineIdx4 = nCrossLineIdx + 1;
                                        var bCrossLineStart = listLineInfo[nCrossLineIdx].bStart;
                                        var bCrossLineEnd = listLineInfo[nCrossLineIdx].bEnd;
                                        List<st_CROSSLINE_INFO> listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                        if (listLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                        {
                                            nCrossLineIdx2 = listLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                                            nCrossLineIdx4 = nCrossLineIdx2 + 1;
                                            bCrossLineEnd = listLineInfo[nCrossLineIdx2].bEnd;
                                        }
                                        else if (listLineInfo[nCrossLineIdx].bOffset)
                                        {
                                            nCrossLineIdx1 = listLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                                            nCrossLineIdx2 = listLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                                            nCrossLineIdx3 = nCrossLineIdx1 - 1;
                                            nCrossLineIdx4 = nCrossLineIdx2 + 1;
                                            bCrossLineStart = listLineInfo[nCrossLineIdx1].bStart;
                                            bCrossLineEnd = listLineInfo[nCrossLineIdx2].bEnd;
                                        }
                                        else if (listLineInfo[nCrossLineIdx].bOffsetNextLine)
                                        {
                                            nCrossLineIdx1 = listLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                                            nCrossLineIdx3 = nCrossLineIdx1 - 1;
                                            bCrossLineStart = listLineInfo[nCrossLineIdx1].bStart;
                                        }

                                        for (int n = nCrossLineIdx1; n <= nCrossLineIdx2; n++)
                                        {
                                            if (listLineInfo[n].listCrossLineInfo != null)
                                            {
                                                for (int l = 0; l < listLineInfo[n].listCrossLineInfo.Count; l++)
                                                {
                                                    if (listLineInfo[n].listCrossLineInfo[l].bBraceExist)
                                                        listCrossLineInfo.Add(listLineInfo[n].listCrossLineInfo[l]);
                                                }
                                            }
                                        }
                                        if (listCrossLineInfo.Count > 0)
                                        {
                                            for (int l = listCrossLineInfo.Count - 1; l >= 0; l--)
                                            {
                                                if ((int)listCrossLineInfo[l].dDistFromStart < (int)stLineInfoTemp.dDistFromCrossLineStart)
                                                {
                                                    dInfluStartDist = (stLineInfoTemp.dDistFromCrossLineStart - listCrossLineInfo[l].dDistFromStart) / 2 + Constants.dMinMove;
                                                    break;
                                                }
                                            }
                                        }
                                        if (dInfluStartDist == 0)
                                        {
                                            if (!bCrossLineStart)
                                            {
                                                if (listLineInfo[nCrossLineIdx3].eEndDistType == e_DIST_TYPE.dt600)
                                                {
                                                    dInfluStartDist = stLineInfoTemp.dDistFromCrossLineStart / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    var dTemp = listLineInfo[nCrossLineIdx3].dLength;
                                                    var dTemp2 = listLineInfo[nCrossLineIdx3].dStartDist;
                                                    var eTemp = listLineInfo[nCrossLineIdx3].eStartDistType;
                                                    if (listLineInfo[nCrossLineIdx3].bOffsetNextLine)
                                                    {
                                                        var temp4 = listLineInfo[nCrossLineIdx3].nOffsetPrevLineIdx;
                                                        dTemp = listLineInfo[nCrossLineIdx3].dOffsetTotLength;
                                                        eTemp = listLineInfo[temp4].eStartDistType;
                                                        dTemp2 = listLineInfo[temp4].dStartDist;
                                                    }

                                                    if (eTemp == e_DIST_TYPE.dt600 && (int)(dTemp - dTemp2) <= Constants.nStandardNearDist)
                                                    {
                                                        dInfluStartDist = stLineInfoTemp.dDistFromCrossLineStart / 2 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        dInfluStartDist = stLineInfoTemp.dDistFromCrossLineStart;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                dInfluStartDist = stLineInfoTemp.dDistFromCrossLineStart;
                                            }
                                        }
                                        if ((int)dInfluStartDist > (int)Global.dHorMaxLength)
                                        {
                                            dInfluStartDist = dInfluStartDist / 2 + Constants.dMinMove;
                                        }
                                        if (listCrossLineInfo.Count > 0)
                                        {
                                            for (int l = 0; l < listCrossLineInfo.Count; l++)
                                            {
                                                if ((int)listCrossLineInfo[l].dDistFromEnd < (int)stLineInfoTemp.dDistFromCrossLineEnd)
                                                {
                                                    dInfluEndDist = (stLineInfoTemp.dDistFromCrossLineEnd - listCrossLineInfo[l].dDistFromEnd) / 2 + Constants.dMinMove;
                                                    break;
                                                }
                                            }
                                        }
                                        if (dInfluEndDist == 0)
                                        {
                                            if (!bCrossLineEnd)
                                            {
                                                if (listLineInfo[nCrossLineIdx4].eStartDistType == e_DIST_TYPE.dt600)
                                                {
                                                    dInfluEndDist = stLineInfoTemp.dDistFromCrossLineEnd / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    var dTemp = listLineInfo[nCrossLineIdx4].dLength;
                                                    var dTemp2 = listLineInfo[nCrossLineIdx4].dEndDist;
                                                    var eTemp = listLineInfo[nCrossLineIdx4].eEndDistType;
                                                    if (listLineInfo[nCrossLineIdx4].bOffsetPrevLine)
                                                    {
                                                        var temp4 = listLineInfo[nCrossLineIdx4].nOffsetNextLineIdx;
                                                        dTemp = listLineInfo[nCrossLineIdx4].dOffsetTotLength;
                                                        eTemp = listLineInfo[temp4].eEndDistType;
                                                        dTemp2 = listLineInfo[temp4].dEndDist;
                                                    }

                                                    if (eTemp == e_DIST_TYPE.dt600 && (int)(dTemp - dTemp2) <= Constants.nStandardNearDist)
                                                    {
                                                        dInfluEndDist = stLineInfoTemp.dDistFromCrossLineEnd / 2 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        dInfluEndDist = stLineInfoTemp.dDistFromCrossLineEnd;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                dInfluEndDist = stLineInfoTemp.dDistFromCrossLineEnd;
                                            }
                                        }
                                        if ((int)dInfluEndDist > (int)Global.dHorMaxLength)
                                        {
                                            dInfluEndDist = dInfluEndDist / 2 + Constants.dMinMove;
                                        }
                                        stBraceInfo.nCrossLineIdx = nCrossLineIdx;
                                        stBraceInfo.ptCrossPoint = ptEnd;
                                        stBraceInfo.dDistFromCrossLineStart = stLineInfoTemp.dDistFromCrossLineStart;
                                        stBraceInfo.dDistFromCrossLineEnd = stLineInfoTemp.dDistFromCrossLineEnd;
                                        stBraceInfo.dDistFromInfluStart = dInfluStartDist;
                                        stBraceInfo.dDistFromInfluEnd = dInfluEndDist;
                                        stBraceInfo.dCrossLineInfluTotDist = dInfluStartDist + dInfluEndDist;
                                        stBraceInfo.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(stLineInfoTemp.nCrossUnitIdx, stBraceInfo.ptCrossPoint, dInfluStartDist, out stBraceInfo.ptInfluStart);
                                    }
                                }
                                else
                                {
                                    stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                    if (!bStart)
                                    {
                                        var bCross = false;
                                        if (nCrossIdx == 1 && (int)(braceDist - dDistCheck) <= Constants.nStandardNearDist && !stLineInfoTemp.bOffsetPrevLine && !stLineInfoTemp.bOffsetNextLine)
                                        {
                                            if (!stLineInfoTemp.bEnd || stLineInfoTemp.bBiteLineEnd)
                                            {
                                                var nCaliber1 = 0;
                                                if (!stLineInfoTemp.bEnd)
                                                {
                                                    stLineInfoTemp.nNearStartCrossLineIdx = stLineInfoTemp.nLineIdx + 1;
                                                    nCaliber1 = listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].nStartCaliber;
                                                }
                                                else
                                                {
                                                    stLineInfoTemp.nNearStartCrossLineIdx = stLineInfoTemp.nBiteLineEndIdx;
                                                    var nTemp = stLineInfoTemp.nBiteLineEndIdx;
                                                    if (listLineInfo[nTemp].listCrossLineInfo != null)
                                                    {
                                                        for (int l = 0; l < listLineInfo[nTemp].listCrossLineInfo.Count; l++)
                                                        {
                                                            if (listLineInfo[nTemp].listCrossLineInfo[l].nBiteLineIdx == i)
                                                            {
                                                                nCaliber1 = listUnitLine[listLineInfo[nTemp].listCrossLineInfo[l].nCrossUnitIdx].nCaliber;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                var dDist1 = listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].dLength;
                                                var bValveCheck = listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].bValveStart;
                                                if (listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].bOffsetPrevLine || listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].bOffset || listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].bOffsetNextLine)
                                                {
                                                    dDist1 = listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].dOffsetTotLength;
                                                    var temp = listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].nOffsetPrevLineIdx;
                                                    bValveCheck = listLineInfo[temp].bValveStart;
                                                }
                                                if (nCaliber1 > 0 && nCaliber1 <= stLineInfoTemp.nEndCaliber)
                                                {
                                                    if (!bValveCheck || (bValveCheck && (int)dDist1 > (int)Global.dHorMaxLength))
                                                    {
                                                        bCross = true;
                                                        stBraceInfo.bBackCrossLine = true;
                                                        stBraceInfo.nBackCrossLineIdx = stLineInfoTemp.nNearStartCrossLineIdx;
                                                        stBraceInfo.ptCrossPoint2 = listLineInfo[stLineInfoTemp.nNearStartCrossLineIdx].ptStart;
                                                        stBraceInfo.bCrossPointStart2 = true;
                                                    }
                                                }
                                            }
                                        }
                                        var nLineIdx = nNextOffsetIdxTemp - 1;
                                        var nPrevLineIdx = nLineIdx;
                                        var nNextLineIdx = nLineIdx;
                                        var dPrevDist = listLineInfo[nLineIdx].dLength;
                                        List<st_CROSSLINE_INFO> listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                        if (listLineInfo[nLineIdx].bOffsetPrevLine)
                                        {
                                            nNextLineIdx = listLineInfo[nLineIdx].nOffsetNextLineIdx;
                                            dPrevDist = listLineInfo[nLineIdx].dOffsetTotLength;
                                        }
                                        else if (listLineInfo[nLineIdx].bOffset)
                                        {
                                            nPrevLineIdx = listLineInfo[nLineIdx].nOffsetPrevLineIdx;
                                            nNextLineIdx = listLineInfo[nLineIdx].nOffsetNextLineIdx;
                                            dPrevDist = listLineInfo[nLineIdx].dOffsetTotLength;
                                        }
                                        else if (listLineInfo[nLineIdx].bOffsetNextLine)
                                        {
                                            nPrevLineIdx = listLineInfo[nLineIdx].nOffsetPrevLineIdx;
                                            dPrevDist = listLineInfo[nLineIdx].dOffsetTotLength;
                                        }
                                        for (int n = nPrevLineIdx; n <= nNextLineIdx; n++)
                                        {
                                            if (listLineInfo[n].listCrossLineInfo != null)
                                            {
                                                for (int l = 0; l < listLineInfo[n].listCrossLineInfo.Count; l++)
                                                {
                                                    if (listLineInfo[n].listCrossLineInfo[l].bBraceExist)
                                                        listCrossLineInfo.Add(listLineInfo[n].listCrossLineInfo[l]);
                                                }
                                            }
                                        }
                                        if (listCrossLineInfo.Count > 0)
                                        {
                                            stBraceInfo.dFrontDist = listCrossLineInfo[listCrossLineInfo.Count - 1].dDistFromEnd / 2 + Constants.dMinMove;
                                        }
                                        else if ((int)dPrevDist > (int)Global.dHorMaxLength)
                                        {
                                            stBraceInfo.dFrontDist = dPrevDist / 2 + Constants.dMinMove;
                                            if (listLineInfo[nPrevLineIdx].bValveStart)
                                            {
                                                stBraceInfo.dFrontDist = (dPrevDist - listLineInfo[nPrevLineIdx].dStartDist) / 2 + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            stBraceInfo.dFrontDist = dPrevDist;
                                        }
                                        if ((int)stBraceInfo.dFrontDist > (int)Global.dHorMaxLength)
                                        {
                                            stBraceInfo.dFrontDist = stBraceInfo.dFrontDist / 2 + Constants.dMinMove;
                                        }
                                        stBraceInfo.dBackDist = dDistCheck;
                                        // 마지막 연결 선분이 150보다 작을경우
                                        if (!bCross && !stLineInfoTemp.bOffsetNextLine)
                                        {
                                            if (stLineInfoTemp.bEnd && (int)stLineInfoTemp.dLength <= Constants.nExceptLength)
                                            {
                                                stBraceInfo.dBackDist = stLineInfoTemp.dLength;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (bStart)
                                        {
                                            var dDist1 = 0.0;
                                            var dDist2 = 0.0;
                                            var nCrossLineIdx = stLineInfoTemp.nCrossLineIdx;
                                            var nCrossLineIdx1 = nCrossLineIdx;
                                            var nCrossLineIdx2 = nCrossLineIdx;
                                            var nCrossLineIdx3 = nCrossLineIdx - 1;
                                            var nCrossLineIdx4 = nCrossLineIdx + 1;
                                            var bCrossLineStart = listLineInfo[nCrossLineIdx].bStart;
                                            var bCrossLineEnd = listLineInfo[nCrossLineIdx].bEnd;
                                            List<st_CROSSLINE_INFO> listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                            if (listLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                            {
                                                nCrossLineIdx2 = listLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                                                nCrossLineIdx4 = nCrossLineIdx2 + 1;
                                                bCrossLineEnd = listLineInfo[nCrossLineIdx2].bEnd;
                                            }
                                            else if (listLineInfo[nCrossLineIdx].bOffset)
                                            {
                                                nCrossLineIdx1 = listLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                                                nCrossLineIdx2 = listLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                                                nCrossLineIdx3 = nCrossLineIdx1 - 1;
                                                nCrossLineIdx4 = nCrossLineIdx2 + 1;
                                                bCrossLineStart = listLineInfo[nCrossLineIdx1].bStart;
                                                bCrossLineEnd = listLineInfo[nCrossLineIdx2].bEnd;
                                            }
                                            else if (listLineInfo[nCrossLineIdx].bOffsetNextLine)
                                            {
                                                nCrossLineIdx1 = listLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                                                nCrossLineIdx3 = nCrossLineIdx1 - 1;
                                                bCrossLineStart = listLineInfo[nCrossLineIdx1].bStart;
                                            }

                                            for (int n = nCrossLineIdx1; n <= nCrossLineIdx2; n++)
                                            {
                                                if (listLineInfo[n].listCrossLineInfo != null)
                                                {
                                                    for (int l = 0; l < listLineInfo[n].listCrossLineInfo.Count; l++)
                                                    {
                                                        if (listLineInfo[n].listCrossLineInfo[l].bBraceExist)
                                                            listCrossLineInfo.Add(listLineInfo[n].listCrossLineInfo[l]);
                                                    }
                                                }
                                            }
                                            if (listCrossLineInfo.Count > 0)
                                            {
                                                for (int l = listCrossLineInfo.Count - 1; l >= 0; l--)
                                                {
                                                    if ((int)listCrossLineInfo[l].dDistFromStart < (int)dCrossLineDistFromStart)
                                                    {
                                                        dDist1 = (dCrossLineDistFromStart - listCrossLineInfo[l].dDistFromStart) / 2 + Constants.dMinMove;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (dDist1 == 0)
                                            {
                                                if (!bCrossLineStart)
                                                {
                                                    if (listLineInfo[nCrossLineIdx3].eEndDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        dDist1 = dCrossLineDistFromStart / 2 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        var dTemp = listLineInfo[nCrossLineIdx3].dLength;
                                                        var dTemp2 = listLineInfo[nCrossLineIdx3].dStartDist;
                                                        var eTemp = listLineInfo[nCrossLineIdx3].eStartDistType;
                                                        if (listLineInfo[nCrossLineIdx3].bOffsetNextLine)
                                                        {
                                                            var temp4 = listLineInfo[nCrossLineIdx3].nOffsetPrevLineIdx;
                                                            dTemp = listLineInfo[nCrossLineIdx3].dOffsetTotLength;
                                                            eTemp = listLineInfo[temp4].eStartDistType;
                                                            dTemp2 = listLineInfo[temp4].dStartDist;
                                                        }

                                                        if (eTemp == e_DIST_TYPE.dt600 && (int)(dTemp - dTemp2) <= Constants.nStandardNearDist)
                                                        {
                                                            dDist1 = stLineInfoTemp.dDistFromCrossLineStart / 2 + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dDist1 = dCrossLineDistFromStart;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    dDist1 = dCrossLineDistFromStart ;
                                                }
                                            }
                                            if ((int)dDist1 > (int)Global.dHorMaxLength)
                                            {
                                                dDist1 = dDist1 / 2 + Constants.dMinMove;
                                            }
                                            if (listCrossLineInfo.Count > 0)
                                            {
                                                for (int l = 0; l < listCrossLineInfo.Count; l++)
                                                {
                                                    if ((int)listCrossLineInfo[l].dDistFromEnd < (int)dCrossLineDistFromEnd)
                                                    {
                                                        dDist2 = (dCrossLineDistFromEnd - listCrossLineInfo[l].dDistFromEnd) / 2 + Constants.dMinMove;
                                                        break;
                                                    }
                                                }
                                            }
                                            if (dDist2 == 0)
                                            {
                                                if (!bCrossLineEnd)
                                                {
                                                    if (listLineInfo[nCrossLineIdx4].eStartDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        dDist2 = dCrossLineDistFromEnd / 2 + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        var dTemp = listLineInfo[nCrossLineIdx4].dLength;
                                                        var dTemp2 = listLineInfo[nCrossLineIdx4].dEndDist;
                                                        var eTemp = listLineInfo[nCrossLineIdx4].eEndDistType;
                                                        if (listLineInfo[nCrossLineIdx4].bOffsetPrevLine)
                                                        {
                                                            var temp4 = listLineInfo[nCrossLineIdx4].nOffsetNextLineIdx;
                                                            dTemp = listLineInfo[nCrossLineIdx4].dOffsetTotLength;
                                                            eTemp = listLineInfo[temp4].eEndDistType;
                                                            dTemp2 = listLineInfo[temp4].dEndDist;
                                                        }

                                                        if (eTemp == e_DIST_TYPE.dt600 && (int)(dTemp - dTemp2) <= Constants.nStandardNearDist)
                                                        {
                                                            dDist2 = dCrossLineDistFromEnd / 2 + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dDist2 = dCrossLineDistFromEnd;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    dDist2 = dCrossLineDistFromEnd ;
                                                }
                                            }
                                            if ((int)dDist2 > (int)Global.dHorMaxLength)
                                            {
                                                dDist2 = dDist2 / 2 + Constants.dMinMove;
                                            }
                                            stBraceInfo.nCrossLineIdx = nCrossLineIdx;
                                            stBraceInfo.ptCrossPoint = ptStart;
                                            stBraceInfo.dDistFromCrossLineStart = dCrossLineDistFromStart;
                                            stBraceInfo.dDistFromCrossLineEnd = dCrossLineDistFromEnd;
                                            stBraceInfo.dDistFromInfluStart = dDist1;
                                            stBraceInfo.dDistFromInfluEnd = dDist2;
                                            stBraceInfo.dCrossLineInfluTotDist = dDist1 + dDist2;
                                            stBraceInfo.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(nCrossUnitIdx, stBraceInfo.ptCrossPoint, dDist1, out stBraceInfo.ptInfluStart);
                                            stBraceInfo.dFrontDist = stBraceInfo.dCrossLineInfluTotDist;
                                        }
                                    }
                                }
                                if (listLineInfo[k].bNearStartCrossLine)
                                {
                                    stBraceInfo.bFrontCrossLine = true;
                                    stBraceInfo.nFrontCrossLineIdx = listLineInfo[k].nNearStartCrossLineIdx;
                                    stBraceInfo.ptCrossPoint = listLineInfo[k].ptStartCross;
                                    stBraceInfo.bCrossPointStart = listLineInfo[k].bCrossPointStart;
                                }
                                if (listLineInfo[k].bNearStartCrossLine2)
                                {
                                    stBraceInfo.bBackCrossLine = true;
                                    stBraceInfo.nBackCrossLineIdx = listLineInfo[k].nNearStartCrossLineIdx2;
                                    stBraceInfo.ptCrossPoint2 = listLineInfo[k].ptStartCross2;
                                    stBraceInfo.bCrossPointStart2 = listLineInfo[k].bCrossPointStart2;
                                }
                            }
                            else if (nSize > 0 && nCrossIdx2 < nSize)
                            {
                                stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;
                                stBraceInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                stBraceInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                dDistCheck = listCrossBraceInfo[nCrossIdx2].dDist;
                                k = listCrossBraceInfo[nCrossIdx2].nLineIdx;
                                var nCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx;
                                var stCrossLineInfoTemp = listLineInfo[nCrossLineIdx];
                                var nCrossLineIdx3 = nCrossLineIdx;
                                var nCrossLineIdx4 = nCrossLineIdx;
                                var dCrossLineDist = stCrossLineInfoTemp.dLength;
                                List<st_CROSSLINE_INFO> listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                if (stCrossLineInfoTemp.bOffsetNextLine)
                                {
                                    dCrossLineDist = stCrossLineInfoTemp.dOffsetTotLength;
                                    nCrossLineIdx3 = stCrossLineInfoTemp.nOffsetPrevLineIdx;
                                }
                                else if (stCrossLineInfoTemp.bOffsetPrevLine)
                                {
                                    var nValue = stCrossLineInfoTemp.nLineIdx;
                                    while (nValue < listLineInfo.Count)
                                    {
                                        if (listLineInfo[++nValue].bOffsetNextLine)
                                        {
                                            nCrossLineIdx4 = nValue;
                                            dCrossLineDist = listLineInfo[nValue].dOffsetTotLength;
                                            break;
                                        }
                                    }
                                }
                                for (int n = nCrossLineIdx3; n <= nCrossLineIdx4; n++)
                                {
                                    if (listLineInfo[n].listCrossLineInfo != null)
                                    {
                                        for (int l = 0; l < listLineInfo[n].listCrossLineInfo.Count; l++)
                                        {
                                            if (listLineInfo[n].listCrossLineInfo[l].bBraceExist)
                                                listCrossLineInfo.Add(listLineInfo[n].listCrossLineInfo[l]);
                                        }
                                    }
                                }
                                var dCrossReach = 0.0;
                                if (listCrossLineInfo.Count > 0)
                                {
                                    if (listCrossBraceInfo[nCrossIdx2].bCrossPointStart)
                                        dCrossReach = listCrossLineInfo[0].dDistFromStart / 2 + Constants.dMinMove;
                                    else
                                        dCrossReach = listCrossLineInfo[listCrossLineInfo.Count - 1].dDistFromEnd / 2 + Constants.dMinMove;
                                    // A braced tee within dHorMaxLength already covers this span,
                                    // so the brace is skipped and the next cross brace is taken.
                                    if ((int)dCrossReach <= (int)Global.dHorMaxLength)
                                    {
                                        nCrossIdx2++;
                                        continue;
                                    }
                                }
                                else
                                {
                                    if ((int)dCrossLineDist > (int)Global.dHorMaxLength)
                                    {
                                        dCrossReach = dCrossLineDist / 2 + Constants.dMinMove;
                                    }
                                    else
                                    {
                                        dCrossReach = dCrossLineDist;
                                        if (stCrossLineInfoTemp.bBiteLineStart && stCrossLineInfoTemp.bBiteLineEnd && stCrossLineInfoTemp.nBiteLineStartIdx == i)
                                        {
                                            var temp = stCrossLineInfoTemp.nBiteLineEndIdx;
                                            if (listLineInfo[temp].listCrossLineBraceInfo != null && listLineInfo[temp].listCrossLineBraceInfo.Count > 0)
                                            {
                                                var stLineInfo = listLineInfo[temp];
                                                var nCnt = listLineInfo[temp].listCrossLineBraceInfo.Count;
                                                for (int n = 0; n < nCnt; n++)
                                                {
                                                    var stCrossLineBraceInfo = stLineInfo.listCrossLineBraceInfo[n];
                                                    if (stCrossLineBraceInfo.bCrossLine2 && nCrossLineIdx3 <= stCrossLineBraceInfo.nCrossLineIdx2 && nCrossLineIdx4 >= stCrossLineBraceInfo.nCrossLineIdx2)
                                                    {
                                                        stCrossLineBraceInfo.bCrossLine2 = false;
                                                        stCrossLineBraceInfo.nCrossLineIdx2 = 0;
                                                        stLineInfo.listCrossLineBraceInfo[n] = stCrossLineBraceInfo;
                                                        listLineInfo[temp] = stLineInfo;
                                                    }

                                                    var bAble = false;
                                                    if (nCrossLineIdx3 <= stCrossLineBraceInfo.nCrossLineIdx && nCrossLineIdx4 >= stCrossLineBraceInfo.nCrossLineIdx)
                                                    {
                                                        if (stCrossLineBraceInfo.bCrossLine2)
                                                        {
                                                            stCrossLineBraceInfo.bCrossLine2 = false;
                                                            stCrossLineBraceInfo.nCrossLineIdx = stCrossLineBraceInfo.nCrossLineIdx2;
                                                            stLineInfo.listCrossLineBraceInfo[n] = stCrossLineBraceInfo;
                                                            listLineInfo[temp] = stLineInfo;
                                                        }
                                                        else
                                                        {
                                                            bAble = true;
                                                        }
                                                    }
                                                    if (bAble)
                                                    {
                                                        if (!stCrossLineBraceInfo.bCrossLine2)
                                                        {
                                                            stLineInfo.listCrossLineBraceInfo.RemoveAt(n);
                                                            listLineInfo[temp] = stLineInfo;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (listCrossBraceInfo[nCrossIdx2].eCrossLinePosition == e_DIRECTION.Front)
                                {
                                    stBraceInfo.dFrontDist = dCrossReach;
                                    stBraceInfo.dBackDist = dDistCheck;
                                }
                                else
                                {
                                    stBraceInfo.dFrontDist = dDistCheck;
                                    stBraceInfo.dBackDist = dCrossReach;
                                }
                                if (listCrossBraceInfo[nCrossIdx2].bCrossLine2)
                                {
                                    var stCrossLineInfoTemp2 = listLineInfo[listCrossBraceInfo[nCrossIdx2].nCrossLineIdx2];
                                    var ptTemp = stCrossLineInfoTemp2.ptStart;
                                    var ptTemp2 = stCrossLineInfoTemp2.ptEnd;
                                    if (stCrossLineInfoTemp2.bOffsetNextLine)
                                    {
                                        ptTemp = listLineInfo[stCrossLineInfoTemp2.nOffsetPrevLineIdx].ptStart;
                                    }
                                    else if (stCrossLineInfoTemp2.bOffsetPrevLine)
                                    {
                                        var nValue = stCrossLineInfoTemp2.nLineIdx;
                                        while (nValue < listLineInfo.Count)
                                        {
                                            if (listLineInfo[++nValue].bOffsetNextLine)
                                            {
                                                break;
                                            }
                                        }
                                        ptTemp2 = listLineInfo[nValue].ptEnd;
                                    }
                                    if ((int)GetLength(ptTemp, listCrossBraceInfo[nCrossIdx2].ptBrace) <= Constants.nStandardNearDist)
                                    {
                                        stBraceInfo.bCrossPointStart2 = true;
                                        stBraceInfo.ptCrossPoint2 = ptTemp;
                                    }
                                    else
                                    {
                                        stBraceInfo.bCrossPointStart2 = false;
                                        stBraceInfo.ptCrossPoint2 = ptTemp2;
                                    }
                                }
                                if (listCrossBraceInfo[nCrossIdx2].eCrossLinePosition == e_DIRECTION.Front)
                                {
                                    stBraceInfo.bFrontCrossLine = true;
                                    stBraceInfo.nFrontCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx;
                                    if (listCrossBraceInfo[nCrossIdx2].bCrossLine2)
                                    {
                                        stBraceInfo.bBackCrossLine = true;
                                        stBraceInfo.nFrontCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx2;
                                        stBraceInfo.nBackCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx;
                                    }
                                }
                                else if (listCrossBraceInfo[nCrossIdx2].eCrossLinePosition == e_DIRECTION.Back)
                                {
                                    stBraceInfo.bBackCrossLine = true;
                                    stBraceInfo.nBackCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx;
                                    if (listCrossBraceInfo[nCrossIdx2].bCrossLine2)
                                    {
                                        stBraceInfo.bFrontCrossLine = true;
                                        stBraceInfo.nBackCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx2;
                                        stBraceInfo.nFrontCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx;
                                    }
                                }
                                else
                                {
                                    if (listCrossBraceInfo[nCrossIdx2].bCrossLine2)
                                    {
                                        stBraceInfo.bFrontCrossLine = true;
                                        stBraceInfo.nFrontCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx2;
                                    }
                                    stBraceInfo.bBackCrossLine = true;
                                    stBraceInfo.nBackCrossLineIdx = listCrossBraceInfo[nCrossIdx2].nCrossLineIdx;
                                }
                                stBraceInfo.ptCrossPoint = listCrossBraceInfo[nCrossIdx2].ptCrossLine;
                                stBraceInfo.bCrossPointStart = listCrossBraceInfo[nCrossIdx2].bCrossPointStart;
                                nCrossIdx2++;
                            }
                            else
                            {
                                if (eBraceDistEnd != e_DIST_TYPE.dt600)
                                    continue;
                                if (i >= listLineInfo.Count)
                                    continue;
                                k = i;
                                stBraceInfo.eEndDistType = e_DIST_TYPE.dt600;
                                stBraceInfo.eBraceType = e_BRACE_TYPE.HorizontalBrace;

                                dDistCheck = stLineInfoTemp.dLength - dBraceDistEnd;
                                if (dDistCheck < 150)
                                {
                                    dDistCheck = stLineInfoTemp.dLength / 2 + Constants.dMinMove;
                                }
                                var bCheck = false;
                                if (nCrossIdx == 1 && (int)dDistCheck <= Constants.nStandardNearDist && !stLineInfoTemp.bOffsetNextLine)
                                {
                                    if (!stLineInfoTemp.bStart && !stLinePrevInfo.bValveStart || stLineInfoTemp.bBiteLineStart)
                                    {
                                        var nCaliber1 = 0;
                                        if (!stLineInfoTemp.bStart)
                                        {
                                            stLineInfoTemp.nNearEndCrossLineIdx = stLineInfoTemp.nLineIdx - 1;
                                            nCaliber1 = listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].nEndCaliber;
                                        }
                                        else
                                        {
                                            stLineInfoTemp.nNearEndCrossLineIdx = stLineInfoTemp.nBiteLineStartIdx;
                                            var nTemp = stLineInfoTemp.nBiteLineStartIdx;
                                            if (listLineInfo[nTemp].listCrossLineInfo != null)
                                            {
                                                for (int l = 0; l < listLineInfo[nTemp].listCrossLineInfo.Count; l++)
                                                {
                                                    if (listLineInfo[nTemp].listCrossLineInfo[l].nBiteLineIdx == i)
                                                    {
                                                        nCaliber1 = listUnitLine[listLineInfo[nTemp].listCrossLineInfo[l].nCrossUnitIdx].nCaliber;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        var dDist1 = listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].dLength;
                                        var bValveCheck = listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].bValveStart;
                                        if (listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].bOffsetPrevLine || listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].bOffset || listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].bOffsetNextLine)
                                        {
                                            dDist1 = listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].dOffsetTotLength;
                                            var temp = listLineInfo[stLineInfoTemp.nNearEndCrossLineIdx].nOffsetPrevLineIdx;
                                            bValveCheck = listLineInfo[temp].bValveStart;
                                            if (bValveCheck)
                                            {
                                                dDist1 -= listLineInfo[temp].dStartDist;
                                            }
                                        }
                                        if (nCaliber1 > 0 && nCaliber1 <= stLineInfoTemp.nStartCaliber)
                                        {
                                            if (!bValveCheck || (bValveCheck && (int)dDist1 > (int)Global.dHorMaxLength))
                                            {
                                                bCheck = true;
                                                stBraceInfo.bFrontCrossLine = true;
                                                stBraceInfo.nFrontCrossLineIdx = stLineInfoTemp.nNearEndCrossLineIdx;
                                                stBraceInfo.ptCrossPoint = stLineInfoTemp.ptStart;
                                                stBraceInfo.bCrossPointStart = false;
                                                if (!stLineInfoTemp.bEnd)
                                                {
                                                    var nTemp = i + 1;
                                                    if (listLineInfo[nTemp].bOffsetPrevLine)
                                                        nTemp = listLineInfo[nTemp].nOffsetNextLineIdx;
                                                    if (listLineInfo[nTemp].eStartDistType == e_DIST_TYPE.dt600)
                                                    {
                                                        var stLineInfoUpdate = listLineInfo[nTemp];
                                                        stLineInfoUpdate.eStartDistType = e_DIST_TYPE.dt0;
                                                        listLineInfo[nTemp] = stLineInfoUpdate;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (bEnd)
                                {
                                    var dDist1 = 0.0;
                                    var dDist2 = 0.0;
                                    var nCrossLineIdx = stLineInfoTemp.nCrossLineIdx;
                                    var nCrossLineIdx1 = nCrossLineIdx;
                                    var nCrossLineIdx2 = nCrossLineIdx;
                                    var nCrossLineIdx3 = nCrossLineIdx - 1;
                                    var nCrossLineIdx4 = nCrossLineIdx + 1;
                                    var bCrossLineStart = listLineInfo[nCrossLineIdx].bStart;
                                    var bCrossLineEnd = listLineInfo[nCrossLineIdx].bEnd;
                                    List<st_CROSSLINE_INFO> listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                    if (listLineInfo[nCrossLineIdx].bOffsetPrevLine)
                                    {
                                        nCrossLineIdx2 = listLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                                        nCrossLineIdx4 = nCrossLineIdx2 + 1;
                                        bCrossLineEnd = listLineInfo[nCrossLineIdx2].bEnd;
                                    }
                                    else if (listLineInfo[nCrossLineIdx].bOffset)
                                    {
                                        nCrossLineIdx1 = listLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                                        nCrossLineIdx2 = listLineInfo[nCrossLineIdx].nOffsetNextLineIdx;
                                        nCrossLineIdx3 = nCrossLineIdx1 - 1;
                                        nCrossLineIdx4 = nCrossLineIdx2 + 1;
                                        bCrossLineStart = listLineInfo[nCrossLineIdx1].bStart;
                                        bCrossLineEnd = listLineInfo[nCrossLineIdx2].bEnd;
                                    }
                                    else if (listLineInfo[nCrossLineIdx].bOffsetNextLine)
                                    {
                                        nCrossLineIdx1 = listLineInfo[nCrossLineIdx].nOffsetPrevLineIdx;
                                        nCrossLineIdx3 = nCrossLineIdx1 - 1;
                                        bCrossLineStart = listLineInfo[nCrossLineIdx1].bStart;
                                    }
                                    for (int n = nCrossLineIdx1; n <= nCrossLineIdx2; n++)
                                    {
                                        if (listLineInfo[n].listCrossLineInfo != null)
                                        {
                                            for (int l = 0; l < listLineInfo[n].listCrossLineInfo.Count; l++)
                                            {
                                                if (listLineInfo[n].listCrossLineInfo[l].bBraceExist)
                                                    listCrossLineInfo.Add(listLineInfo[n].listCrossLineInfo[l]);
                                            }
                                        }
                                    }
                                    if (listCrossLineInfo.Count > 0)
                                    {
                                        for (int l = listCrossLineInfo.Count - 1; l >= 0; l--)
                                        {
                                            if ((int)listCrossLineInfo[l].dDistFromStart < (int)stLineInfoTemp.dDistFromCrossLineStart)
                                            {
                                                dDist1 = (stLineInfoTemp.dDistFromCrossLineStart - listCrossLineInfo[l].dDistFromStart) / 2 + Constants.dMinMove;
                                                break;
                                            }
                                        }
                                    }
                                    if (dDist1 == 0)
                                    {
                                        if (!bCrossLineStart)
                                        {
                                            if (listLineInfo[nCrossLineIdx3].eEndDistType == e_DIST_TYPE.dt600)
                                            {
                                                dDist1 = stLineInfoTemp.dDistFromCrossLineStart / 2 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                var dTemp = listLineInfo[nCrossLineIdx3].dLength;
                                                var dTemp2 = listLineInfo[nCrossLineIdx3].dStartDist;
                                                var eTemp = listLineInfo[nCrossLineIdx3].eStartDistType;
                                                if (listLineInfo[nCrossLineIdx3].bOffsetNextLine)
                                                {
                                                    var temp4 = listLineInfo[nCrossLineIdx3].nOffsetPrevLineIdx;
                                                    dTemp = listLineInfo[nCrossLineIdx3].dOffsetTotLength;
                                                    eTemp = listLineInfo[temp4].eStartDistType;
                                                    dTemp2 = listLineInfo[temp4].dStartDist;
                                                }

                                                if (eTemp == e_DIST_TYPE.dt600 && (int)(dTemp - dTemp2) <= Constants.nStandardNearDist)
                                                {
                                                    dDist1 = stLineInfoTemp.dDistFromCrossLineStart / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dDist1 = stLineInfoTemp.dDistFromCrossLineStart;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dDist1 = stLineInfoTemp.dDistFromCrossLineStart;
                                        }
                                    }
                                    if ((int)dDist1 > (int)Global.dHorMaxLength)
                                    {
                                        dDist1 = dDist1 / 2 + Constants.dMinMove;
                                    }
                                    if (listCrossLineInfo.Count > 0)
                                    {
                                        for (int l = 0; l < listCrossLineInfo.Count; l++)
                                        {
                                            if ((int)listCrossLineInfo[l].dDistFromEnd < (int)stLineInfoTemp.dDistFromCrossLineEnd)
                                            {
                                                dDist2 = (stLineInfoTemp.dDistFromCrossLineEnd - listCrossLineInfo[l].dDistFromEnd) / 2 + Constants.dMinMove;
                                                break;
                                            }
                                        }
                                    }
                                    if (dDist2 == 0)
                                    {
                                        if (!bCrossLineEnd)
                                        {
                                            if (listLineInfo[nCrossLineIdx4].eStartDistType == e_DIST_TYPE.dt600)
                                            {
                                                dDist2 = stLineInfoTemp.dDistFromCrossLineEnd / 2 + Constants.dMinMove;
                                            }
                                            else
                                            {
                                                var temp1 = listLineInfo[nCrossLineIdx4].dLength;
                                                var temp2 = listLineInfo[nCrossLineIdx4].dEndDist;
                                                var temp3 = listLineInfo[nCrossLineIdx4].eEndDistType;
                                                if (listLineInfo[nCrossLineIdx4].bOffsetPrevLine)
                                                {
                                                    var temp4 = listLineInfo[nCrossLineIdx4].nOffsetNextLineIdx;
                                                    temp1 = listLineInfo[nCrossLineIdx4].dOffsetTotLength;
                                                    temp3 = listLineInfo[temp4].eEndDistType;
                                                    temp2 = listLineInfo[temp4].dEndDist;
                                                }

                                                if (temp3 == e_DIST_TYPE.dt600 && (int)(temp1 - temp2) <= Constants.nStandardNearDist)
                                                {
                                                    dDist2 = stLineInfoTemp.dDistFromCrossLineEnd / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    dDist2 = stLineInfoTemp.dDistFromCrossLineEnd;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dDist2 = stLineInfoTemp.dDistFromCrossLineEnd;
                                        }
                                    }
                                    if ((int)dDist2 > (int)Global.dHorMaxLength)
                                    {
                                        dDist2 = dDist2 / 2 + Constants.dMinMove;
                                    }
                                    stBraceInfo.nCrossLineIdx = nCrossLineIdx;
                                    stBraceInfo.ptCrossPoint = ptEnd;
                                    stBraceInfo.dDistFromCrossLineStart = stLineInfoTemp.dDistFromCrossLineStart;
                                    stBraceInfo.dDistFromCrossLineEnd = stLineInfoTemp.dDistFromCrossLineEnd;
                                    stBraceInfo.dDistFromInfluStart = dDist1;
                                    stBraceInfo.dDistFromInfluEnd = dDist2;
                                    stBraceInfo.dCrossLineInfluTotDist = dDist1 + dDist2;
                                    stBraceInfo.nInfluStartUnitLineIdx = GetUnitLinePrevIndex(stLineInfoTemp.nCrossUnitIdx, stBraceInfo.ptCrossPoint, dDist1, out stBraceInfo.ptInfluStart);
                                    stBraceInfo.dBackDist = stBraceInfo.dCrossLineInfluTotDist;
                                    stBraceInfo.dFrontDist = 0;
                                }
                                else
                                {
                                    var nLineIdx = i + 1;
                                    var nPrevLineIdx = nLineIdx;
                                    var nNextLineIdx = nLineIdx;
                                    var dNextDist = listLineInfo[nLineIdx].dLength;
                                    List<st_CROSSLINE_INFO> listCrossLineInfo = new List<st_CROSSLINE_INFO>();
                                    if (listLineInfo[nLineIdx].bOffsetPrevLine)
                                    {
                                        nNextLineIdx = listLineInfo[nLineIdx].nOffsetNextLineIdx;
                                        dNextDist = listLineInfo[nLineIdx].dOffsetTotLength;
                                    }
                                    else if (listLineInfo[nLineIdx].bOffset)
                                    {
                                        nPrevLineIdx = listLineInfo[nLineIdx].nOffsetPrevLineIdx;
                                        nNextLineIdx = listLineInfo[nLineIdx].nOffsetNextLineIdx;
                                        dNextDist = listLineInfo[nLineIdx].dOffsetTotLength;
                                    }
                                    else if (listLineInfo[nLineIdx].bOffsetNextLine)
                                    {
                                        nPrevLineIdx = listLineInfo[nLineIdx].nOffsetPrevLineIdx;
                                        dNextDist = listLineInfo[nLineIdx].dOffsetTotLength;
                                    }
                                    for (int n = nPrevLineIdx; n <= nNextLineIdx; n++)
                                    {
                                        if (listLineInfo[n].listCrossLineInfo != null)
                                        {
                                            for (int l = 0; l < listLineInfo[n].listCrossLineInfo.Count; l++)
                                            {
                                                if (listLineInfo[n].listCrossLineInfo[l].bBraceExist)
                                                    listCrossLineInfo.Add(listLineInfo[n].listCrossLineInfo[l]);
                                            }
                                        }
                                    }
                                    if (listCrossLineInfo.Count > 0)
                                    {
                                        stBraceInfo.dBackDist = listCrossLineInfo[0].dDistFromStart / 2 + Constants.dMinMove;
                                    }
                                    else
                                    {
                                        if ((int)dNextDist > (int)Global.dHorMaxLength || (!listLineInfo[nNextLineIdx].bEnd && listLineInfo[nNextLineIdx + 1].eStartDistType == e_DIST_TYPE.dt600))
                                        {
                                            stBraceInfo.dBackDist = dNextDist / 2 + Constants.dMinMove;
                                        }
                                        else
                                        {
                                            if (!listLineInfo[nNextLineIdx].bEnd)
                                            {
                                                var dTemp = listLineInfo[nNextLineIdx + 1].dLength;
                                                var eTemp = listLineInfo[nNextLineIdx + 1].eEndDistType;
                                                var dTemp2 = listLineInfo[nNextLineIdx + 1].dEndDist;
                                                if (listLineInfo[nNextLineIdx + 1].bOffsetPrevLine)
                                                {
                                                    dTemp = listLineInfo[nNextLineIdx + 1].dOffsetTotLength;
                                                    var temp4 = listLineInfo[nNextLineIdx + 1].nOffsetNextLineIdx;
                                                    eTemp = listLineInfo[temp4].eEndDistType;
                                                    dTemp2 = listLineInfo[temp4].dEndDist;
                                                }

                                                if (eTemp == e_DIST_TYPE.dt600 && (int)(dTemp - dTemp2) <= Constants.nStandardNearDist)
                                                {
                                                    stBraceInfo.dBackDist = dNextDist / 2 + Constants.dMinMove;
                                                }
                                                else
                                                {
                                                    stBraceInfo.dBackDist = dNextDist;
                                                }
                                            }
                                            else
                                            {
                                                stBraceInfo.dBackDist = dNextDist;
                                            }
                                        }
                                    }
                                    if ((int)stBraceInfo.dBackDist > (int)Global.dHorMaxLength)
                                    {
                                        stBraceInfo.dBackDist = stBraceInfo.dBackDist / 2 + Constants.dMinMove;
                                    }
                                    stBraceInfo.dFrontDist = dBraceDistEnd;
                                    // 마지막 연결 선분이 150보다 작을경우
                                    if (!bCheck && !stLineInfoTemp.bOffsetPrevLine && stLineInfoTemp.bStart && (int)stLineInfoTemp.dLength <= Constants.nExceptLength)
                                    {
                                        stBraceInfo.dFrontDist = stLineInfoTemp.dLength;
                                    }
                                }
                                if (listLineInfo[k].bNearEndCrossLine)
                                {
                                    stBraceInfo.bFrontCrossLine = true;
                                    stBraceInfo.nFrontCrossLineIdx = listLineInfo[k].nNearEndCrossLineIdx;
                                    stBraceInfo.ptCrossPoint = listLineInfo[k].ptEndCross;
                                    stBraceInfo.bCrossPointStart = listLineInfo[k].bCrossPointStart;
                                }
                                if (listLineInfo[k].bNearEndCrossLine2)
                                {
                                    stBraceInfo.bBackCrossLine = true;
                                    stBraceInfo.nBackCrossLineIdx = listLineInfo[k].nNearEndCrossLineIdx2;
                                    stBraceInfo.ptCrossPoint2 = listLineInfo[k].ptEndCross2;
                                    stBraceInfo.bCrossPointStart2 = listLineInfo[k].bCrossPointStart2;
                                }
                            }
                            stBraceInfo.nHorBraceIdx = h++;
                            var dDistToBrace = dDistCheck;
                            stBraceInfo.nIdx = listBraceSet.Count;
                            nDistIdx = GetUnitLineIndex(stBraceInfo, k, dDistToBrace, out dDistCheck1, out dDistCheck2);
                            if (nDistIdx >= 0)
                            {
                                stBraceInfo.nUnitLineIdx = nDistIdx;
                                stBraceInfo.nLineIdx = k;
                                var lineBrace = listUnitLine[nDistIdx].line;
                                ptBrace = lineBrace.StartPoint;
                                dAngle = lineBrace.Angle;
                                dDistCheck = dDistCheck1;
                                stBraceInfo.pt3dBrace = GetSettingPosition(dAngle, dDistCheck, ptBrace, e_BRACE_TERMINAL_POSITION.start);
                                stBraceInfo.strBraceName = GetBraceDir(listUnitLine[nDistIdx].strLayer, stBraceInfo.eBraceType, dAngle, out stBraceInfo.dBraceAngle, out stBraceInfo.strCaliber);
                                listBraceSet.Add(stBraceInfo);
                                stLineInfoTemp.nRealBraceCnt++;
                            }
                        }
                        if (stLineInfoTemp.nRealBraceCnt > 0)
                        {
                            stLineInfoTemp.nBraceEndIdx = stLineInfoTemp.nBraceStartIdx + stLineInfoTemp.nRealBraceCnt - 1;
                            listLineInfo[i] = stLineInfoTemp;
                        }
                    }
                }
            }
            if (listBraceSet.Count > 0)
            {
                if (_dicTotBrace.ContainsKey(Global.strLocation)) _dicTotBrace[Global.strLocation] = listBraceSet; else _dicTotBrace.Add(Global.strLocation, listBraceSet);
            }
            else
            {
                if (_dicTotBrace.ContainsKey(Global.strLocation)) _dicTotBrace[Global.strLocation].Clear();
            }
        }
    }
}
