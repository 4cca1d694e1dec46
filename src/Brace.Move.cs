/*
 * Moves one brace of an area and then redraws the area's braces. All three methods read the same
 * per-area lists: _dicTotBrace for braces, _dicTotLineInfo for pipe lines and _dicTotUnitLine for
 * unit lines. Each copies the selected brace entry, changes its gaps, and gets a unit line and
 * distance from GetUnitLineIndex. It then places the brace with GetSettingPosition and
 * GetBraceDir, writes the copy back and adjusts neighbouring gaps by the same amount. The first
 * MoveBrace shifts a brace by a distance, the second carries a near brace onto the adjacent line,
 * and MoveBraceHorVer shifts a brace whose neighbours come from GetPrevBraceIdx and
 * GetNextBraceIdx. Every completed move ends with LayerClearRelatedBrace, DrawBrace and an editor
 * regen, and the clearing and regen are skipped when bReset is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace Elletro
{
    internal partial class Brace
    {
        /// <summary>
        /// Shifts brace nSelIdx of area strAreaName by dDist. Front lowers the brace's distance
        /// along its line and Back raises it. If the area has no brace list, or GetUnitLineIndex
        /// finds no unit line, the method returns and the stored data keeps its old values. The
        /// selected brace's front and back gaps change by dDist in opposite directions, and the
        /// gaps it shares with its list neighbours change to match.
        /// </summary>
        public void MoveBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, e_DIRECTION eDir, double dDist, bool bReset = false)
        {
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
            if (!_dicTotBrace.ContainsKey(strAreaName))
            {
                return;
            }
            // This is the list object stored in the dictionary, so the element assignments below
            // edit the stored data directly.
            listBrace = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();
            List<st_BRANCH_LINE_INFO> listBranchLineInfo = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> listBranchUnitLine = new List<st_UNIT_LINE>();
            // nLineIdx is the line index kept on the brace. For a branch brace it indexes the
            // branch line list.
            int nLineIdx = listBrace[nSelIdx].nLineIdx;
            // nBraceStartIdx is the listBrace index of the first brace counted on the line. The
            // brace's position is the sum of front gaps from that entry up to and including the
            // selected one.
            int nBraceStartIdx = -1;
            int nOffsetNextLineIdx = -1;
            // For a branch brace only the branch start index is read. The position code below
            // still indexes listLineInfo and listUnitLine, which stay empty on this path.
            if (listBrace[nSelIdx].bBranchBrace)
            {
                if (_dicTotBranchLineInfo.ContainsKey(strAreaName))
                {
                    listBranchLineInfo = _dicTotBranchLineInfo[strAreaName];
                }
                if (_dicTotBranchUnitLine.ContainsKey(strAreaName))
                {
                    listBranchUnitLine = _dicTotBranchUnitLine[strAreaName];
                }
                // On a branch line the first brace index comes straight from the branch line
                // record.
                nBraceStartIdx = listBranchLineInfo[nLineIdx].nBraceStartIdx;
            }
            else
            {
                if (_dicTotLineInfo.ContainsKey(strAreaName))
                {
                    listLineInfo = _dicTotLineInfo[strAreaName];
                }
                if (_dicTotUnitLine.ContainsKey(strAreaName))
                {
                    listUnitLine = _dicTotUnitLine[strAreaName];
                }
                // nRealLineIdx starts at the brace's own line. It moves forward only when that
                // line opens an offset run.
                int nRealLineIdx = nLineIdx;
                if (listLineInfo[nLineIdx].bOffsetPrevLine)
                {
                    List<st_LINE_INFO> listScanLineInfo;
                    int nNextLineIdx;
                    do
                    {
                        listScanLineInfo = listLineInfo;
                        nNextLineIdx = nRealLineIdx + 1;
                        nRealLineIdx = nNextLineIdx;
                    }
                    while (!listScanLineInfo[nNextLineIdx].bOffsetNextLine);
                    // nOffsetNextLineIdx remains -1 unless the selected line opens an offset run. The Back
                    // branch reads listLineInfo[nOffsetNextLineIdx] only when bOffsetPrevLine is true, which is the
                    // case where nOffsetNextLineIdx has been set.
                    nOffsetNextLineIdx = nRealLineIdx;
                }
                // The first brace index is read from the run's closing line, or from the brace's
                // own line when it opens no run.
                nBraceStartIdx = listLineInfo[nRealLineIdx].nBraceStartIdx;
            }
            if (eDir == e_DIRECTION.Front)
            {
                // This is the truncated distance from the line start to the brace. When the move
                // reaches or passes it (nDistFromStart <= dDist), the brace would cross the line start.
                int nDistFromStart = (int)GetLength(listLineInfo[nLineIdx].ptStart, listBrace[nSelIdx].pt3dBrace);
                // The brace is refused if crossing the start would still land it inside the offset
                // portion of the run. That portion is the run total minus the length of the run's
                // first line. Example: total 5000, first line 1200, this line 2000, nDistFromStart 300,
                // dDist 800 gives 3800 >= 2500, so the move is refused.
                if (nDistFromStart <= (int)dDist && listLineInfo[nLineIdx].bOffsetNextLine && listLineInfo[nLineIdx].dOffsetTotLength - listLineInfo[listLineInfo[nLineIdx].nOffsetPrevLineIdx].dLength >= dDist - nDistFromStart + listLineInfo[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                // The entry is copied before it is edited. Its front gap shrinks and its back gap
                // grows by dDist, so their sum, the span between its neighbours, stays the same.
                st_BRACE_SET_INFO stSelBrace = default(st_BRACE_SET_INFO);
                stSelBrace = listBrace[nSelIdx];
                stSelBrace.dFrontDist -= dDist;
                stSelBrace.dBackDist += dDist;
                // dPos adds the front gaps of every brace from nBraceStartIdx up to the selected
                // one, using the selected brace's new gap. Example: start index 3, selection 5,
                // gaps 400 and 1500 on entries 3 and 4, and a new front gap of 700 give 2600. If
                // the selected brace is the first on its line, only its own gap counts.
                double dPos = 0.0;
                for (int i = nBraceStartIdx; i < nSelIdx; i++)
                {
                    dPos += listBrace[i].dFrontDist;
                }
                dPos += stSelBrace.dFrontDist;
                // On a line that closes an offset run, the summed gaps do not measure along this
                // line. The position is taken from the measured nDistFromStart instead.
                if (listLineInfo[nLineIdx].bOffsetNextLine)
                {
                    if (nDistFromStart <= (int)dDist)
                    {
                        dPos = listLineInfo[nLineIdx].dOffsetTotLength - (dDist - (double)nDistFromStart + listLineInfo[nLineIdx].dLength);
                        nLineIdx = listLineInfo[nLineIdx].nOffsetPrevLineIdx;
                    }
                    else
                    {
                        // Without crossing, the brace stays on this line and the new distance is
                        // measured from its start. Example: 1200 − 800 = 400.
                        dPos = (double)nDistFromStart - dDist;
                    }
                }
                double dUnitPos = 0.0;
                double dMoveDist = 0.0;
                // GetUnitLineIndex turns the line index and line distance into an index into
                // listUnitLine. The out value dUnitPos is the distance later given to
                // GetSettingPosition. A negative index stops the move before any entry is written
                // back.
                int nUnitLineIdx = GetUnitLineIndex(stSelBrace, nLineIdx, dPos, out dUnitPos, out dMoveDist);
                if (nUnitLineIdx < 0)
                {
                    return;
                }
                stSelBrace.nUnitLineIdx = nUnitLineIdx;
                stSelBrace.nLineIdx = nLineIdx;
                // The brace point is rebuilt from the unit line's start point and angle.
                // GetBraceDir takes the unit line's layer, the brace type and the angle, returns
                // the name stored in strBraceName, and fills dBraceAngle and strCaliber.
                Line line = listUnitLine[nUnitLineIdx].line;
                Point3d pt3dStart = line.StartPoint;
                double dAngle = line.Angle;
                stSelBrace.pt3dBrace = GetSettingPosition(dAngle, dUnitPos, pt3dStart);
                stSelBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stSelBrace.eBraceType, dAngle, out stSelBrace.dBraceAngle, out stSelBrace.strCaliber);
                // The edited copy replaces the list entry. The neighbour checks below read this
                // entry, so it has to be stored first.
                listBrace[nSelIdx] = stSelBrace;
                // The previous brace's back gap covers the same span as this brace's front gap, so
                // it shrinks by dDist as well. It is changed only when that brace ends with
                // dtNormal.
                if (nSelIdx > 0 && listBrace[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    st_BRACE_SET_INFO stPrevBrace = default(st_BRACE_SET_INFO);
                    stPrevBrace = listBrace[nSelIdx - 1];
                    stPrevBrace.dBackDist -= dDist;
                    listBrace[nSelIdx - 1] = stPrevBrace;
                }
                // The next brace's front gap grows by dDist when this brace ends with dtNormal, a
                // next entry exists and that entry starts with dtNormal. Example: a next front gap
                // of 1500 becomes 1800 for dDist 300.
                if (listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal && nSelIdx + 1 < listBrace.Count)
                {
                    st_BRACE_SET_INFO stNextBrace = default(st_BRACE_SET_INFO);
                    stNextBrace = listBrace[nSelIdx + 1];
                    if (stNextBrace.eStartDistType == e_DIST_TYPE.dtNormal)
                    {
                        stNextBrace.dFrontDist += dDist;
                        listBrace[nSelIdx + 1] = stNextBrace;
                    }
                }
            }
            else if (eDir == e_DIRECTION.Back)
            {
                // This is the truncated distance from the brace to the line end, which is the Back
                // counterpart of nDistFromStart.
                int nDistToEnd = (int)GetLength(listBrace[nSelIdx].pt3dBrace, listLineInfo[nLineIdx].ptEnd);
                // The brace is refused if crossing the line end would land it inside the offset
                // run. The run's total and first-line length are read from the closing line nOffsetNextLineIdx.
                if (nDistToEnd <= (int)dDist && listLineInfo[nLineIdx].bOffsetPrevLine && listLineInfo[nOffsetNextLineIdx].dOffsetTotLength - listLineInfo[nOffsetNextLineIdx].dLength >= dDist - (double)nDistToEnd + listLineInfo[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                // This mirrors Front: the front gap grows and the back gap shrinks by dDist.
                st_BRACE_SET_INFO stSelBrace = default(st_BRACE_SET_INFO);
                stSelBrace = listBrace[nSelIdx];
                stSelBrace.dFrontDist += dDist;
                stSelBrace.dBackDist -= dDist;
                double dPos = 0.0;
                for (int j = nBraceStartIdx; j < nSelIdx; j++)
                {
                    dPos += listBrace[j].dFrontDist;
                }
                dPos += stSelBrace.dFrontDist;
                // On a run-opening line the summed position is kept unless the brace passes the
                // line end.
                if (listLineInfo[nLineIdx].bOffsetPrevLine)
                {
                    if (nDistToEnd <= (int)dDist)
                    {
                        // Past the end of a run-opening line, the distance is given on the closing
                        // line nOffsetNextLineIdx: the overshoot plus this line's length, minus the part of the
                        // run before nOffsetNextLineIdx.
                        dPos = dDist - (double)nDistToEnd + listLineInfo[nLineIdx].dLength - (listLineInfo[nOffsetNextLineIdx].dOffsetTotLength - listLineInfo[nOffsetNextLineIdx].dLength);
                        nLineIdx = nOffsetNextLineIdx;
                    }
                }
                else if (listLineInfo[nLineIdx].bOffsetNextLine)
                {
                    dPos -= listLineInfo[nLineIdx].dOffsetTotLength - listLineInfo[nLineIdx].dLength;
                }
                double dUnitPos = 0.0;
                double dMoveDist = 0.0;
                int nUnitLineIdx = GetUnitLineIndex(stSelBrace, nLineIdx, dPos, out dUnitPos, out dMoveDist);
                if (nUnitLineIdx < 0)
                {
                    return;
                }
                stSelBrace.nUnitLineIdx = nUnitLineIdx;
                stSelBrace.nLineIdx = nLineIdx;
                Line line = listUnitLine[nUnitLineIdx].line;
                Point3d pt3dStart = line.StartPoint;
                double dAngle = line.Angle;
                stSelBrace.pt3dBrace = GetSettingPosition(dAngle, dUnitPos, pt3dStart);
                stSelBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stSelBrace.eBraceType, dAngle, out stSelBrace.dBraceAngle, out stSelBrace.strCaliber);
                listBrace[nSelIdx] = stSelBrace;
                // Moving back narrows the span to the next brace and widens the span behind, so
                // the previous back gap grows by dDist. This happens only when that brace ends
                // with dtNormal.
                if (nSelIdx > 0 && listBrace[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    st_BRACE_SET_INFO stPrevBrace = default(st_BRACE_SET_INFO);
                    stPrevBrace = listBrace[nSelIdx - 1];
                    stPrevBrace.dBackDist += dDist;
                    listBrace[nSelIdx - 1] = stPrevBrace;
                }
                // The next brace's front gap shrinks by dDist under the same dtNormal conditions
                // as in Front.
                if (listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal && nSelIdx + 1 < listBrace.Count)
                {
                    st_BRACE_SET_INFO stNextBrace = default(st_BRACE_SET_INFO);
                    stNextBrace = listBrace[nSelIdx + 1];
                    if (stNextBrace.eStartDistType == e_DIST_TYPE.dtNormal)
                    {
                        stNextBrace.dFrontDist -= dDist;
                        listBrace[nSelIdx + 1] = stNextBrace;
                    }
                }
            }
            // Finishing steps: store the list under its area, clear the area's related brace layer
            // unless resetting, redraw the braces, and regenerate the active document's view.
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = listBrace;
            }
            // In reset mode LayerClearRelatedBrace and the regen are skipped, but DrawBrace still
            // runs and is passed the flag.
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            DrawBrace(bReset);
            if (!bReset)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                // With no active document the regen is skipped. The data has already been stored
                // and drawn by this point.
                if (doc == null)
                {
                    return;
                }
                doc.Editor.Regen();
            }
        }

        /// <summary>
        /// Carries a near brace onto the neighbouring pipe line. A brace whose start type is dt600
        /// goes to the previous line and becomes its last brace. Otherwise the brace must end with
        /// dt600, and it goes to the next line and becomes its first brace. dNearDist is its
        /// distance from the previous line's end or the next line's start. Both the brace list and
        /// the line list are updated and stored.
        /// </summary>
        public void MoveBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, double dNearDist = 0.0, bool bReset = false)
        {
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
            if (!_dicTotBrace.ContainsKey(strAreaName))
            {
                return;
            }
            // The cast truncates, so a value less than 1 above Constants.nStandardNearDist still
            // passes. This check runs before the zero default is applied, so Global.dNearDist is
            // never compared with the limit.
            if ((int)dNearDist > Constants.nStandardNearDist)
            {
                MessageBox.Show("이동할 인접 버팀대 거리가 최대 인접 버팀대 허용거리를 넘어섭니다!", Constants.strProgramName);
                return;
            }
            listBrace = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();
            List<st_BRANCH_LINE_INFO> listBranchLineInfo = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> listBranchUnitLine = new List<st_UNIT_LINE>();
            int nLineIdx = listBrace[nSelIdx].nLineIdx;
            if (listBrace[nSelIdx].bBranchBrace)
            {
                if (_dicTotBranchLineInfo.ContainsKey(strAreaName))
                {
                    listBranchLineInfo = _dicTotBranchLineInfo[strAreaName];
                }
                if (_dicTotBranchUnitLine.ContainsKey(strAreaName))
                {
                    listBranchUnitLine = _dicTotBranchUnitLine[strAreaName];
                }
                // The discard still evaluates the index, so an out-of-range nLineIdx throws here.
                _ = listBranchLineInfo[nLineIdx].nBraceStartIdx;
            }
            else
            {
                if (_dicTotLineInfo.ContainsKey(strAreaName))
                {
                    listLineInfo = _dicTotLineInfo[strAreaName];
                }
                if (_dicTotUnitLine.ContainsKey(strAreaName))
                {
                    listUnitLine = _dicTotUnitLine[strAreaName];
                }
            }
            // A dNearDist of zero means the program-wide Global.dNearDist is used.
            if (dNearDist == 0.0)
            {
                dNearDist = Global.dNearDist;
            }
            st_BRACE_SET_INFO stSelBrace = default(st_BRACE_SET_INFO);
            stSelBrace = listBrace[nSelIdx];
            // A dt600 start type selects the move to the previous line. Any other start type leads
            // to the next-line branch.
            if (stSelBrace.eStartDistType == e_DIST_TYPE.dt600)
            {
                // A line flagged bStart has no previous line to receive the brace, so the move
                // stops with a message.
                if (listLineInfo[nLineIdx].bStart)
                {
                    MessageBox.Show("이동 가능한 인접배관이 없습니다!", Constants.strProgramName);
                    return;
                }
                int nDestLineIdx = nLineIdx - 1;
                int nDestPrevLineIdx = nDestLineIdx - 1;
                double dDestLength = listLineInfo[nDestLineIdx].dLength;
                if (listLineInfo[nDestLineIdx].bOffsetNextLine)
                {
                    nDestPrevLineIdx = listLineInfo[nDestLineIdx].nOffsetPrevLineIdx - 1;
                    dDestLength = listLineInfo[nDestLineIdx].dOffsetTotLength;
                }
                st_LINE_INFO stDestLine = listLineInfo[nDestLineIdx];
                st_BRACE_SET_INFO stPrevBrace = default(st_BRACE_SET_INFO);
                // The counts change only on the copy stDestLine. The list entry keeps its old
                // counts until the write-back at the end.
                stDestLine.nBraceCnt++;
                stDestLine.nRealBraceCnt++;
                // If the target line already has braces, this brace becomes its last one. Its
                // front gap takes over the shortened back gap of the brace before it. This reads
                // listLineInfo[nDestLineIdx], the value before the increment.
                if (listLineInfo[nDestLineIdx].nRealBraceCnt > 0)
                {
                    stPrevBrace = listBrace[nSelIdx - 1];
                    stPrevBrace.bLineLastBrace = false;
                    // Example: a previous back gap of 1800 and dNearDist 600 leave 1200, which
                    // also becomes the moved brace's front gap.
                    stPrevBrace.dBackDist -= dNearDist;
                    stSelBrace.eStartDistType = e_DIST_TYPE.dtNormal;
                    stSelBrace.dFrontDist = stPrevBrace.dBackDist;
                }
                else
                {
                    // With no braces on the target line, it is enabled for braces and the moved
                    // brace becomes its only one. The front gap is the target length minus
                    // dNearDist, for example 4000 − 600 = 3400, and the line's brace range starts
                    // at nSelIdx.
                    stDestLine.bExceptBrace = false;
                    stSelBrace.dFrontDist = dDestLength - dNearDist;
                    // The start type becomes dtNormal when the line before the target exists and
                    // is not flagged bEnd. That line must also end with dt600, or be flagged
                    // bValveStart or bNearStart with its first brace's back gap within
                    // nStandardNearDist. Otherwise the start type is dt0.
                    if (nDestPrevLineIdx > -1 && !listLineInfo[nDestPrevLineIdx].bEnd && (listLineInfo[nDestPrevLineIdx].eEndDistType == e_DIST_TYPE.dt600 || ((listLineInfo[nDestPrevLineIdx].bValveStart || listLineInfo[nDestPrevLineIdx].bNearStart) && listBrace[listLineInfo[nDestPrevLineIdx].nBraceStartIdx].dBackDist <= (double)Constants.nStandardNearDist)))
                    {
                        stSelBrace.eStartDistType = e_DIST_TYPE.dtNormal;
                    }
                    else
                    {
                        stSelBrace.eStartDistType = e_DIST_TYPE.dt0;
                    }
                    stDestLine.eStartDistType = e_DIST_TYPE.dt0;
                    stDestLine.nBraceStartIdx = nSelIdx;
                }
                // The moved brace keeps dNearDist as its back gap. It is marked dt600 at its end
                // and flagged as the target line's last brace.
                stSelBrace.dBackDist = dNearDist;
                stSelBrace.eEndDistType = e_DIST_TYPE.dt600;
                stSelBrace.bLineLastBrace = true;
                stDestLine.eEndDistType = e_DIST_TYPE.dt600;
                // The brace is placed dNearDist back from the target's end. Example: 4000 − 600 =
                // 3400.
                double dPos = dDestLength - dNearDist;
                double dUnitPos = 0.0;
                double dMoveDist = 0.0;
                // The out arguments are in the reverse order from the other overload. The position
                // distance comes back in dUnitPos, which is why dUnitPos is passed to
                // GetSettingPosition below.
                int nUnitLineIdx = GetUnitLineIndex(stSelBrace, nDestLineIdx, dPos, out dUnitPos, out dMoveDist);
                if (nUnitLineIdx < 0)
                {
                    return;
                }
                stSelBrace.nUnitLineIdx = nUnitLineIdx;
                stSelBrace.nLineIdx = nDestLineIdx;
                Line line = listUnitLine[nUnitLineIdx].line;
                Point3d pt3dStart = line.StartPoint;
                double dAngle = line.Angle;
                double dSettingDist = dUnitPos;
                stSelBrace.pt3dBrace = GetSettingPosition(dAngle, dSettingDist, pt3dStart);
                stSelBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stSelBrace.eBraceType, dAngle, out stSelBrace.dBraceAngle, out stSelBrace.strCaliber);
                // The influence-zone data is reset to its default for the moved brace.
                stSelBrace.stInfluZoneInfo = default(st_INFLU_ZONE_INFO);
                // The end index is the start plus the new count minus one. Example: start 7 and
                // count 3 give 9.
                stDestLine.nBraceEndIdx = stDestLine.nBraceStartIdx + stDestLine.nRealBraceCnt - 1;
                // If the source line opens an offset run, nLineIdx is moved to the run's closing
                // line by the same forward scan. The source record to update is read from that
                // line.
                if (listLineInfo[nLineIdx].bOffsetPrevLine)
                {
                    List<st_LINE_INFO> listScanLineInfo;
                    int nNextLineIdx;
                    do
                    {
                        listScanLineInfo = listLineInfo;
                        nNextLineIdx = nLineIdx + 1;
                        nLineIdx = nNextLineIdx;
                    }
                    while (!listScanLineInfo[nNextLineIdx].bOffsetNextLine);
                }
                st_LINE_INFO stSelLine = listLineInfo[nLineIdx];
                // The source line loses its first brace, so both counts drop by one, its start
                // index moves up by one and its start type becomes dt0.
                stSelLine.nBraceCnt--;
                stSelLine.nRealBraceCnt--;
                stSelLine.nBraceStartIdx++;
                stSelLine.eStartDistType = e_DIST_TYPE.dt0;
                // If no braces remain, the line is flagged bExceptBrace and its range is reset to
                // 0..0. Otherwise the next brace takes over the moved brace's old front gap. That
                // gap is still in listBrace because the new entry is stored afterwards. Example:
                // 600 + 1500 = 2100.
                if (stSelLine.nRealBraceCnt == 0)
                {
                    stSelLine.bExceptBrace = true;
                    stSelLine.nBraceStartIdx = 0;
                    stSelLine.nBraceEndIdx = 0;
                }
                else
                {
                    st_BRACE_SET_INFO stNextBrace = listBrace[nSelIdx + 1];
                    stNextBrace.dFrontDist += listBrace[nSelIdx].dFrontDist;
                    listBrace[nSelIdx + 1] = stNextBrace;
                }
                // stPrevBrace is filled only when the target already had braces, so it is written
                // back only then. This check again reads the count from before the move.
                if (listLineInfo[nDestLineIdx].nRealBraceCnt > 0)
                {
                    listBrace[nSelIdx - 1] = stPrevBrace;
                }
                // The three edited copies are stored. The line entries are written after the brace
                // entries and after every count check that reads the old line values.
                listBrace[nSelIdx] = stSelBrace;
                listLineInfo[nLineIdx] = stSelLine;
                listLineInfo[nDestLineIdx] = stDestLine;
            }
            else
            {
                // Only a brace that ends with dt600 can move to the next line.
                if (stSelBrace.eEndDistType != e_DIST_TYPE.dt600)
                {
                    MessageBox.Show("인접 버팀대만 인접배관으로 이동 가능합니다!", Constants.strProgramName);
                    return;
                }
                // A line flagged bEnd has no next line to receive the brace.
                if (listLineInfo[nLineIdx].bEnd)
                {
                    MessageBox.Show("이동 가능한 인접배관이 없습니다!", Constants.strProgramName);
                    return;
                }
                int nDestLineIdx = nLineIdx + 1;
                int nDestNextLineIdx = nDestLineIdx + 1;
                double dDestLength = listLineInfo[nDestLineIdx].dLength;
                if (listLineInfo[nDestLineIdx].bOffsetPrevLine)
                {
                    dDestLength = listLineInfo[nDestLineIdx].dOffsetTotLength;
                    int nRealLineIdx = nDestLineIdx;
                    List<st_LINE_INFO> listScanLineInfo;
                    int nNextLineIdx;
                    do
                    {
                        listScanLineInfo = listLineInfo;
                        nNextLineIdx = nRealLineIdx + 1;
                        nRealLineIdx = nNextLineIdx;
                    }
                    while (!listScanLineInfo[nNextLineIdx].bOffsetNextLine);
                    nDestNextLineIdx = nRealLineIdx + 1;
                }
                st_LINE_INFO stDestLine = listLineInfo[nDestLineIdx];
                stDestLine.nBraceCnt++;
                stDestLine.nRealBraceCnt++;
                // If the target already has braces, the moved brace is placed before them. The old
                // first brace's front gap shrinks by dNearDist and is stored at once, and that
                // value becomes the moved brace's back gap, with end type dtNormal. Example: 2000
                // − 600 = 1400.
                if (listLineInfo[nDestLineIdx].nRealBraceCnt > 0)
                {
                    st_BRACE_SET_INFO stNextBrace = listBrace[nSelIdx + 1];
                    stNextBrace.dFrontDist -= dNearDist;
                    listBrace[nSelIdx + 1] = stNextBrace;
                    stSelBrace.eEndDistType = e_DIST_TYPE.dtNormal;
                    stSelBrace.dBackDist = stNextBrace.dFrontDist;
                }
                else
                {
                    stDestLine.bExceptBrace = false;
                    // For an empty target the back gap is the target length minus dNearDist, and
                    // the brace becomes the line's last brace too.
                    stSelBrace.dBackDist = dDestLength - dNearDist;
                    // The end type becomes dtNormal when the line after the target exists and is
                    // not flagged bStart. That line must also start with dt600, or be flagged
                    // bValveStart or bNearStart with its first brace's front gap within
                    // nStandardNearDist. Otherwise the end type is dt0.
                    if (nDestNextLineIdx < listLineInfo.Count && !listLineInfo[nDestNextLineIdx].bStart && (listLineInfo[nDestNextLineIdx].eStartDistType == e_DIST_TYPE.dt600 || ((listLineInfo[nDestNextLineIdx].bValveStart || listLineInfo[nDestNextLineIdx].bNearStart) && listBrace[listLineInfo[nDestNextLineIdx].nBraceStartIdx].dFrontDist <= (double)Constants.nStandardNearDist)))
                    {
                        stSelBrace.eEndDistType = e_DIST_TYPE.dtNormal;
                    }
                    else
                    {
                        stSelBrace.eEndDistType = e_DIST_TYPE.dt0;
                    }
                    stSelBrace.bLineLastBrace = true;
                    stDestLine.eEndDistType = e_DIST_TYPE.dt0;
                }
                // In both cases the target's brace range starts at nSelIdx, and the moved brace is
                // dNearDist from the target start with start type dt600.
                stDestLine.nBraceStartIdx = nSelIdx;
                stSelBrace.dFrontDist = dNearDist;
                stSelBrace.eStartDistType = e_DIST_TYPE.dt600;
                stDestLine.eStartDistType = e_DIST_TYPE.dt600;
                // The brace is placed dNearDist from the target line's start.
                double dPos = dNearDist;
                double dUnitPos = 0.0;
                double dMoveDist = 0.0;
                int nUnitLineIdx = GetUnitLineIndex(stSelBrace, nDestLineIdx, dPos, out dUnitPos, out dMoveDist);
                if (nUnitLineIdx < 0)
                {
                    return;
                }
                stSelBrace.nUnitLineIdx = nUnitLineIdx;
                stSelBrace.nLineIdx = nDestLineIdx;
                Line line = listUnitLine[nUnitLineIdx].line;
                Point3d pt3dStart = line.StartPoint;
                double dAngle = line.Angle;
                double dSettingDist = dUnitPos;
                stSelBrace.pt3dBrace = GetSettingPosition(dAngle, dSettingDist, pt3dStart);
                stSelBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stSelBrace.eBraceType, dAngle, out stSelBrace.dBraceAngle, out stSelBrace.strCaliber);
                stSelBrace.stInfluZoneInfo = default(st_INFLU_ZONE_INFO);
                stDestLine.nBraceEndIdx = stDestLine.nBraceStartIdx + stDestLine.nRealBraceCnt - 1;
                // The source line loses its last brace, so both counts and its end index drop by
                // one and its end type becomes dt0.
                st_LINE_INFO stSelLine = listLineInfo[nLineIdx];
                stSelLine.nBraceCnt--;
                stSelLine.nRealBraceCnt--;
                stSelLine.nBraceEndIdx--;
                stSelLine.eEndDistType = e_DIST_TYPE.dt0;
                // If braces remain, the previous brace takes over the moved brace's old back gap,
                // which is still in listBrace at this point. Example: 1200 + 600 = 1800.
                if (stSelLine.nRealBraceCnt == 0)
                {
                    stSelLine.bExceptBrace = true;
                    stSelLine.nBraceStartIdx = 0;
                    stSelLine.nBraceEndIdx = 0;
                }
                else
                {
                    st_BRACE_SET_INFO stPrevBrace = listBrace[nSelIdx - 1];
                    stPrevBrace.dBackDist += listBrace[nSelIdx].dBackDist;
                    listBrace[nSelIdx - 1] = stPrevBrace;
                }
                listBrace[nSelIdx] = stSelBrace;
                listLineInfo[nLineIdx] = stSelLine;
                listLineInfo[nDestLineIdx] = stDestLine;
            }
            // Both lists are stored. A Dictionary indexer assignment adds the line-info key if it
            // is missing.
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = listBrace;
                _dicTotLineInfo[strAreaName] = listLineInfo;
            }
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            DrawBrace(bReset);
            if (!bReset)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return;
                }
                doc.Editor.Regen();
            }
        }

        /// <summary>
        /// Does the same distance shift as the first MoveBrace, but for lists that hold both
        /// horizontal and vertical braces. The neighbours that share a gap come from
        /// GetPrevBraceIdx and GetNextBraceIdx, using the brace type and nIdx, and not from the
        /// entries next to it in the list.
        /// </summary>
        public void MoveBraceHorVer(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, e_DIRECTION eDir, double dDist, bool bReset = false)
        {
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
            if (!_dicTotBrace.ContainsKey(strAreaName))
            {
                return;
            }
            listBrace = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listUnitLine = new List<st_UNIT_LINE>();
            List<st_BRANCH_LINE_INFO> listBranchLineInfo = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> listBranchUnitLine = new List<st_UNIT_LINE>();
            int nLineIdx = listBrace[nSelIdx].nLineIdx;
            int nBraceStartIdx = -1;
            int nOffsetNextLineIdx = -1;
            if (listBrace[nSelIdx].bBranchBrace)
            {
                if (_dicTotBranchLineInfo.ContainsKey(strAreaName))
                {
                    listBranchLineInfo = _dicTotBranchLineInfo[strAreaName];
                }
                if (_dicTotBranchUnitLine.ContainsKey(strAreaName))
                {
                    listBranchUnitLine = _dicTotBranchUnitLine[strAreaName];
                }
                nBraceStartIdx = listBranchLineInfo[nLineIdx].nBraceStartIdx;
            }
            else
            {
                if (_dicTotLineInfo.ContainsKey(strAreaName))
                {
                    listLineInfo = _dicTotLineInfo[strAreaName];
                }
                if (_dicTotUnitLine.ContainsKey(strAreaName))
                {
                    listUnitLine = _dicTotUnitLine[strAreaName];
                }
                int nRealLineIdx = nLineIdx;
                if (listLineInfo[nLineIdx].bOffsetPrevLine)
                {
                    List<st_LINE_INFO> listScanLineInfo;
                    int nNextLineIdx;
                    do
                    {
                        listScanLineInfo = listLineInfo;
                        nNextLineIdx = nRealLineIdx + 1;
                        nRealLineIdx = nNextLineIdx;
                    }
                    while (!listScanLineInfo[nNextLineIdx].bOffsetNextLine);
                    nOffsetNextLineIdx = nRealLineIdx;
                }
                nBraceStartIdx = listLineInfo[nRealLineIdx].nBraceStartIdx;
                // For a vertical brace the position sum starts nHorBraceCnt entries after the
                // line's first brace. Example: start 10 with 4 horizontal braces gives 14.
                if (listBrace[nSelIdx].eBraceType == e_BRACE_TYPE.VerticalBrace)
                {
                    nBraceStartIdx = listLineInfo[nRealLineIdx].nBraceStartIdx + listLineInfo[nRealLineIdx].nHorBraceCnt;
                }
            }
            if (eDir == e_DIRECTION.Front)
            {
                // This is the same start distance and offset-run check as in the first MoveBrace.
                int nDistFromStart = (int)GetLength(listLineInfo[nLineIdx].ptStart, listBrace[nSelIdx].pt3dBrace);
                if (nDistFromStart <= (int)dDist && listLineInfo[nLineIdx].bOffsetNextLine && listLineInfo[nLineIdx].dOffsetTotLength - listLineInfo[listLineInfo[nLineIdx].nOffsetPrevLineIdx].dLength >= dDist - nDistFromStart + listLineInfo[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                // nSharedPrevIdx holds the earlier brace that shares this brace's front gap, found
                // before the move, or -1 if there is none. It is shared when it is horizontal and
                // ends with dtNormal, or vertical and not flagged bVerticalEnd.
                int nSharedPrevIdx = -1;
                if (nSelIdx > 0)
                {
                    int nPrevBraceIdx = GetPrevBraceIdx(listBrace[nSelIdx].eBraceType, listBrace[nSelIdx].nIdx);
                    bool bSharedPrev = false;
                    if (nPrevBraceIdx > -1 && listBrace[nPrevBraceIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace && listBrace[nPrevBraceIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                    {
                        bSharedPrev = true;
                    }
                    else if (nPrevBraceIdx > -1 && listBrace[nPrevBraceIdx].eBraceType == e_BRACE_TYPE.VerticalBrace && !listBrace[nPrevBraceIdx].bVerticalEnd)
                    {
                        bSharedPrev = true;
                    }
                    if (bSharedPrev)
                    {
                        nSharedPrevIdx = nPrevBraceIdx;
                    }
                }
                st_BRACE_SET_INFO stSelBrace = default(st_BRACE_SET_INFO);
                stSelBrace = listBrace[nSelIdx];
                stSelBrace.dFrontDist -= dDist;
                stSelBrace.dBackDist += dDist;
                double dPos = 0.0;
                for (int i = nBraceStartIdx; i < nSelIdx; i++)
                {
                    dPos += listBrace[i].dFrontDist;
                }
                dPos += stSelBrace.dFrontDist;
                if (listLineInfo[nLineIdx].bOffsetNextLine)
                {
                    if (nDistFromStart <= (int)dDist)
                    {
                        dPos = listLineInfo[nLineIdx].dOffsetTotLength - (dDist - (double)nDistFromStart + listLineInfo[nLineIdx].dLength);
                        nLineIdx = listLineInfo[nLineIdx].nOffsetPrevLineIdx;
                    }
                    else
                    {
                        dPos = (double)nDistFromStart - dDist;
                    }
                }
                double dUnitPos = 0.0;
                double dMoveDist = 0.0;
                int nUnitLineIdx = GetUnitLineIndex(stSelBrace, nLineIdx, dPos, out dUnitPos, out dMoveDist);
                if (nUnitLineIdx < 0)
                {
                    return;
                }
                stSelBrace.nUnitLineIdx = nUnitLineIdx;
                stSelBrace.nLineIdx = nLineIdx;
                Line line = listUnitLine[nUnitLineIdx].line;
                Point3d pt3dStart = line.StartPoint;
                double dAngle = line.Angle;
                stSelBrace.pt3dBrace = GetSettingPosition(dAngle, dUnitPos, pt3dStart);
                stSelBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stSelBrace.eBraceType, dAngle, out stSelBrace.dBraceAngle, out stSelBrace.strCaliber);
                listBrace[nSelIdx] = stSelBrace;
                // The shared previous brace's back gap shrinks by the same dDist that widened this
                // brace's back gap.
                if (nSharedPrevIdx > -1)
                {
                    st_BRACE_SET_INFO stPrevBrace = listBrace[nSharedPrevIdx];
                    stPrevBrace.dBackDist -= dDist;
                    listBrace[nSharedPrevIdx] = stPrevBrace;
                }
                // A next index is used only when it is below listBrace.Count. That brace shares
                // the gap when it is horizontal and starts with dtNormal, or vertical and not
                // flagged bVerticalStart, and its front gap then grows by dDist.
                if (listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    int nNextBraceIdx = GetNextBraceIdx(listBrace[nSelIdx].eBraceType, listBrace[nSelIdx].nIdx);
                    if (nNextBraceIdx < listBrace.Count)
                    {
                        st_BRACE_SET_INFO stNextBrace = default(st_BRACE_SET_INFO);
                        stNextBrace = listBrace[nNextBraceIdx];
                        bool bSharedNext = false;
                        if (stNextBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && stNextBrace.eStartDistType == e_DIST_TYPE.dtNormal)
                        {
                            bSharedNext = true;
                        }
                        else if (stNextBrace.eBraceType == e_BRACE_TYPE.VerticalBrace && !stNextBrace.bVerticalStart)
                        {
                            bSharedNext = true;
                        }
                        if (bSharedNext)
                        {
                            stNextBrace.dFrontDist += dDist;
                            listBrace[nNextBraceIdx] = stNextBrace;
                        }
                    }
                }
            }
            else if (eDir == e_DIRECTION.Back)
            {
                // This is the same end distance and offset-run check as in the first MoveBrace.
                int nDistToEnd = (int)GetLength(listBrace[nSelIdx].pt3dBrace, listLineInfo[nLineIdx].ptEnd);
                if (nDistToEnd <= (int)dDist && listLineInfo[nLineIdx].bOffsetPrevLine && listLineInfo[nOffsetNextLineIdx].dOffsetTotLength - listLineInfo[nOffsetNextLineIdx].dLength >= dDist - (double)nDistToEnd + listLineInfo[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                st_BRACE_SET_INFO stSelBrace = default(st_BRACE_SET_INFO);
                stSelBrace = listBrace[nSelIdx];
                stSelBrace.dFrontDist += dDist;
                stSelBrace.dBackDist -= dDist;
                double dPos = 0.0;
                for (int j = nBraceStartIdx; j < nSelIdx; j++)
                {
                    dPos += listBrace[j].dFrontDist;
                }
                dPos += stSelBrace.dFrontDist;
                if (listLineInfo[nLineIdx].bOffsetPrevLine)
                {
                    if (nDistToEnd <= (int)dDist)
                    {
                        dPos = dDist - (double)nDistToEnd + listLineInfo[nLineIdx].dLength - (listLineInfo[nOffsetNextLineIdx].dOffsetTotLength - listLineInfo[nOffsetNextLineIdx].dLength);
                        nLineIdx = nOffsetNextLineIdx;
                    }
                }
                else if (listLineInfo[nLineIdx].bOffsetNextLine)
                {
                    dPos -= listLineInfo[nLineIdx].dOffsetTotLength - listLineInfo[nLineIdx].dLength;
                }
                double dUnitPos = 0.0;
                double dMoveDist = 0.0;
                int nUnitLineIdx = GetUnitLineIndex(stSelBrace, nLineIdx, dPos, out dUnitPos, out dMoveDist);
                if (nUnitLineIdx < 0)
                {
                    return;
                }
                stSelBrace.nUnitLineIdx = nUnitLineIdx;
                stSelBrace.nLineIdx = nLineIdx;
                Line line = listUnitLine[nUnitLineIdx].line;
                Point3d pt3dStart = line.StartPoint;
                double dAngle = line.Angle;
                stSelBrace.pt3dBrace = GetSettingPosition(dAngle, dUnitPos, pt3dStart);
                stSelBrace.strBraceName = GetBraceDir(listUnitLine[nUnitLineIdx].strLayer, stSelBrace.eBraceType, dAngle, out stSelBrace.dBraceAngle, out stSelBrace.strCaliber);
                listBrace[nSelIdx] = stSelBrace;
                // The previous brace is looked up after the selected entry is stored. That is
                // still valid because the move changes neither eBraceType nor nIdx.
                if (nSelIdx > 0)
                {
                    int nPrevBraceIdx = GetPrevBraceIdx(listBrace[nSelIdx].eBraceType, listBrace[nSelIdx].nIdx);
                    bool bSharedPrev = false;
                    if (nPrevBraceIdx > -1 && listBrace[nPrevBraceIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace && listBrace[nPrevBraceIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                    {
                        bSharedPrev = true;
                    }
                    else if (nPrevBraceIdx > -1 && listBrace[nPrevBraceIdx].eBraceType == e_BRACE_TYPE.VerticalBrace && !listBrace[nPrevBraceIdx].bVerticalEnd)
                    {
                        bSharedPrev = true;
                    }
                    if (bSharedPrev)
                    {
                        st_BRACE_SET_INFO stPrevBrace = default(st_BRACE_SET_INFO);
                        stPrevBrace = listBrace[nPrevBraceIdx];
                        // Moving back widens the span behind the brace, so the shared previous
                        // back gap grows by dDist.
                        stPrevBrace.dBackDist += dDist;
                        listBrace[nPrevBraceIdx] = stPrevBrace;
                    }
                }
                if (listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    int nNextBraceIdx = GetNextBraceIdx(listBrace[nSelIdx].eBraceType, listBrace[nSelIdx].nIdx);
                    if (nNextBraceIdx < listBrace.Count)
                    {
                        st_BRACE_SET_INFO stNextBrace = default(st_BRACE_SET_INFO);
                        stNextBrace = listBrace[nNextBraceIdx];
                        bool bSharedNext = false;
                        if (stNextBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace && stNextBrace.eStartDistType == e_DIST_TYPE.dtNormal)
                        {
                            bSharedNext = true;
                        }
                        else if (stNextBrace.eBraceType == e_BRACE_TYPE.VerticalBrace && !stNextBrace.bVerticalStart)
                        {
                            bSharedNext = true;
                        }
                        if (bSharedNext)
                        {
                            // The shared next front gap shrinks by dDist, so the span on each side
                            // still adds up as before.
                            stNextBrace.dFrontDist -= dDist;
                            listBrace[nNextBraceIdx] = stNextBrace;
                        }
                    }
                }
            }
            // This is the same store, clear, draw and regen sequence as the other two methods.
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = listBrace;
            }
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            DrawBrace(bReset);
            if (!bReset)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return;
                }
                doc.Editor.Regen();
            }
        }
    }
}
