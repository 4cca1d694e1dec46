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
        /// Moves brace nSelIdx of the area along its pipe line by dDist. Front shortens its front
        /// gap and lengthens its back gap; Back does the reverse. The gaps of its neighbours are
        /// adjusted by the same amount so the spacing records still add up. The brace is then
        /// re-located on the unit lines and the drawing is redrawn.
        /// </summary>
        public void MoveBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, e_DIRECTION eDir, double dDist, bool bReset = false)
        {
            List<st_BRACE_SET_INFO> list = new List<st_BRACE_SET_INFO>();
            // An area with no brace list is left untouched, and nothing is redrawn.
            if (!_dicTotBrace.ContainsKey(strAreaName))
            {
                return;
            }
            list = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> list2 = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> list3 = new List<st_UNIT_LINE>();
            List<st_BRANCH_LINE_INFO> list4 = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> list5 = new List<st_UNIT_LINE>();
            int nLineIdx = list[nSelIdx].nLineIdx;
            int num = -1;
            int num2 = -1;
            // For a branch brace only the branch start index is read. The position code below
            // still indexes list2 and list3, which stay empty on this path.
            if (list[nSelIdx].bBranchBrace)
            {
                if (_dicTotBranchLineInfo.ContainsKey(strAreaName))
                {
                    list4 = _dicTotBranchLineInfo[strAreaName];
                }
                if (_dicTotBranchUnitLine.ContainsKey(strAreaName))
                {
                    list5 = _dicTotBranchUnitLine[strAreaName];
                }
                num = list4[nLineIdx].nBraceStartIdx;
            }
            else
            {
                if (_dicTotLineInfo.ContainsKey(strAreaName))
                {
                    list2 = _dicTotLineInfo[strAreaName];
                }
                if (_dicTotUnitLine.ContainsKey(strAreaName))
                {
                    list3 = _dicTotUnitLine[strAreaName];
                }
                int num3 = nLineIdx;
                // A line flagged bOffsetPrevLine starts an offset run. The scan walks forward to
                // the line that closes the run (bOffsetNextLine), because brace numbering and the
                // run's total length are kept on that closing line. The scan has no bounds check,
                // so a run with no closing line throws.
                if (list2[nLineIdx].bOffsetPrevLine)
                {
                    List<st_LINE_INFO> list6;
                    int num4;
                    do
                    {
                        list6 = list2;
                        num4 = num3 + 1;
                        num3 = num4;
                    }
                    while (!list6[num4].bOffsetNextLine);
                    // num2 remains -1 unless the selected line opens an offset run. The Back
                    // branch reads list2[num2] only when bOffsetPrevLine is true, which is the
                    // case where num2 has been set.
                    num2 = num3;
                }
                num = list2[num3].nBraceStartIdx;
            }
            if (eDir == e_DIRECTION.Front)
            {
                // This is the truncated distance from the line start to the brace. When the move
                // reaches or passes it (num5 <= dDist), the brace would cross the line start.
                int num5 = (int)GetLength(list2[nLineIdx].ptStart, list[nSelIdx].pt3dBrace);
                // The brace is refused if crossing the start would still land it inside the offset
                // portion of the run. That portion is the run total minus the length of the run's
                // first line. Example: total 5000, first line 1200, this line 2000, num5 300,
                // dDist 800 gives 3800 >= 2500, so the move is refused.
                if (num5 <= (int)dDist && list2[nLineIdx].bOffsetNextLine && list2[nLineIdx].dOffsetTotLength - list2[list2[nLineIdx].nOffsetPrevLineIdx].dLength >= dDist - num5 + list2[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                st_BRACE_SET_INFO value2 = default(st_BRACE_SET_INFO);
                value2 = list[nSelIdx];
                value2.dFrontDist -= dDist;
                value2.dBackDist += dDist;
                double dDist2 = 0.0;
                // The front gaps from the line's first brace up to this brace are summed to give
                // the brace's distance from the start of its line. Example: gaps 1000 and 1500
                // plus a new front gap of 700 gives 3200.
                for (int i = num; i < nSelIdx; i++)
                {
                    dDist2 += list[i].dFrontDist;
                }
                dDist2 += value2.dFrontDist;
                // On a line that closes an offset run, the summed gaps do not measure along this
                // line. The position is taken from the measured num5 instead.
                if (list2[nLineIdx].bOffsetNextLine)
                {
                    if (num5 <= (int)dDist)
                    {
                        // After crossing into the run, the distance is measured back from the
                        // run's total length. nLineIdx is switched to the run's first line so that
                        // the lookup uses that line.
                        dDist2 = list2[nLineIdx].dOffsetTotLength - (dDist - (double)num5 + list2[nLineIdx].dLength);
                        nLineIdx = list2[nLineIdx].nOffsetPrevLineIdx;
                    }
                    else
                    {
                        dDist2 = (double)num5 - dDist;
                    }
                }
                double pfV = 0.0;
                double pfAngle = 0.0;
                // A negative index means no unit line holds this distance. The method then returns
                // before any record is stored, so the list and the drawing stay as they were.
                int unitLineIndex = GetUnitLineIndex(value2, nLineIdx, dDist2, out pfV, out pfAngle);
                if (unitLineIndex < 0)
                {
                    return;
                }
                value2.nUnitLineIdx = unitLineIndex;
                value2.nLineIdx = nLineIdx;
                Line line = list3[unitLineIndex].line;
                Point3d startPoint = line.StartPoint;
                double angle = line.Angle;
                value2.pt3dBrace = GetSettingPosition(angle, pfV, startPoint);
                value2.strBraceName = GetBraceDir(list3[unitLineIndex].strLayer, value2.eBraceType, angle, out value2.dBraceAngle, out value2.strCaliber);
                list[nSelIdx] = value2;
                // The previous brace's back gap shrinks by dDist only when it is a normal spacing.
                // A dt600 or dt0 end gap is fixed and is not carried over.
                if (nSelIdx > 0 && list[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    st_BRACE_SET_INFO value = default(st_BRACE_SET_INFO);
                    value = list[nSelIdx - 1];
                    value.dBackDist -= dDist;
                    list[nSelIdx - 1] = value;
                }
                // The next brace's front gap grows by dDist only when both sides of that gap are
                // normal spacing. This mirrors the previous-brace update so the two gaps keep
                // their sum.
                if (list[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal && nSelIdx + 1 < list.Count)
                {
                    st_BRACE_SET_INFO value3 = default(st_BRACE_SET_INFO);
                    value3 = list[nSelIdx + 1];
                    if (value3.eStartDistType == e_DIST_TYPE.dtNormal)
                    {
                        value3.dFrontDist += dDist;
                        list[nSelIdx + 1] = value3;
                    }
                }
            }
            else if (eDir == e_DIRECTION.Back)
            {
                // This is the truncated distance from the brace to the line end, which is the Back
                // counterpart of num5.
                int num6 = (int)GetLength(list[nSelIdx].pt3dBrace, list2[nLineIdx].ptEnd);
                // The brace is refused if crossing the line end would land it inside the offset
                // run. The run's total and first-line length are read from the closing line num2.
                if (num6 <= (int)dDist && list2[nLineIdx].bOffsetPrevLine && list2[num2].dOffsetTotLength - list2[num2].dLength >= dDist - (double)num6 + list2[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                st_BRACE_SET_INFO value5 = default(st_BRACE_SET_INFO);
                value5 = list[nSelIdx];
                value5.dFrontDist += dDist;
                value5.dBackDist -= dDist;
                double dDist3 = 0.0;
                for (int j = num; j < nSelIdx; j++)
                {
                    dDist3 += list[j].dFrontDist;
                }
                dDist3 += value5.dFrontDist;
                if (list2[nLineIdx].bOffsetPrevLine)
                {
                    if (num6 <= (int)dDist)
                    {
                        // Past the end of a run-opening line, the distance is given on the closing
                        // line num2: the overshoot plus this line's length, minus the part of the
                        // run before num2.
                        dDist3 = dDist - (double)num6 + list2[nLineIdx].dLength - (list2[num2].dOffsetTotLength - list2[num2].dLength);
                        nLineIdx = num2;
                    }
                }
                else if (list2[nLineIdx].bOffsetNextLine)
                {
                    // On a run-closing line the summed gaps count from the run start. The length
                    // before this line is subtracted to make the distance relative to this line.
                    dDist3 -= list2[nLineIdx].dOffsetTotLength - list2[nLineIdx].dLength;
                }
                double pfV2 = 0.0;
                double pfAngle2 = 0.0;
                int unitLineIndex2 = GetUnitLineIndex(value5, nLineIdx, dDist3, out pfV2, out pfAngle2);
                if (unitLineIndex2 < 0)
                {
                    return;
                }
                value5.nUnitLineIdx = unitLineIndex2;
                value5.nLineIdx = nLineIdx;
                Line line2 = list3[unitLineIndex2].line;
                Point3d startPoint2 = line2.StartPoint;
                double angle2 = line2.Angle;
                value5.pt3dBrace = GetSettingPosition(angle2, pfV2, startPoint2);
                value5.strBraceName = GetBraceDir(list3[unitLineIndex2].strLayer, value5.eBraceType, angle2, out value5.dBraceAngle, out value5.strCaliber);
                list[nSelIdx] = value5;
                if (nSelIdx > 0 && list[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    st_BRACE_SET_INFO value4 = default(st_BRACE_SET_INFO);
                    value4 = list[nSelIdx - 1];
                    value4.dBackDist += dDist;
                    list[nSelIdx - 1] = value4;
                }
                if (list[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal && nSelIdx + 1 < list.Count)
                {
                    st_BRACE_SET_INFO value6 = default(st_BRACE_SET_INFO);
                    value6 = list[nSelIdx + 1];
                    if (value6.eStartDistType == e_DIST_TYPE.dtNormal)
                    {
                        value6.dFrontDist -= dDist;
                        list[nSelIdx + 1] = value6;
                    }
                }
            }
            // The list is the same reference taken from the dictionary, so this reassignment only
            // re-stores it. The edits above already changed the stored records.
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = list;
            }
            // During a reset the layer is not cleared and no Regen is run. The caller is expected
            // to refresh once after the batch.
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            DrawBrace(bReset);
            if (!bReset)
            {
                Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
                if (mdiActiveDocument == null)
                {
                    return;
                }
                mdiActiveDocument.Editor.Regen();
            }
        }

        /// <summary>
        /// Moves an adjacent brace onto the neighbouring pipe, placed dNearDist from the shared
        /// joint. A brace whose start gap is dt600 goes to the previous line; one whose end gap is
        /// dt600 goes to the next line. Both lines' counts, start and end indexes, and gap types
        /// are updated.
        /// </summary>
        public void MoveBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, double dNearDist = 0.0, bool bReset = false)
        {
            List<st_BRACE_SET_INFO> list = new List<st_BRACE_SET_INFO>();
            if (!_dicTotBrace.ContainsKey(strAreaName))
            {
                return;
            }
            // The offset is compared after truncation to int, so a value just above the limit by
            // less than 1 still passes.
            if ((int)dNearDist > Constants.nStandardNearDist)
            {
                MessageBox.Show("이동할 인접 버팀대 거리가 최대 인접 버팀대 허용거리를 넘어섭니다!", Constants.strProgramName);
                return;
            }
            list = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> list2 = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> list3 = new List<st_UNIT_LINE>();
            List<st_BRANCH_LINE_INFO> list4 = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> list5 = new List<st_UNIT_LINE>();
            int nLineIdx = list[nSelIdx].nLineIdx;
            if (list[nSelIdx].bBranchBrace)
            {
                if (_dicTotBranchLineInfo.ContainsKey(strAreaName))
                {
                    list4 = _dicTotBranchLineInfo[strAreaName];
                }
                if (_dicTotBranchUnitLine.ContainsKey(strAreaName))
                {
                    list5 = _dicTotBranchUnitLine[strAreaName];
                }
                _ = list4[nLineIdx].nBraceStartIdx;
            }
            else
            {
                if (_dicTotLineInfo.ContainsKey(strAreaName))
                {
                    list2 = _dicTotLineInfo[strAreaName];
                }
                if (_dicTotUnitLine.ContainsKey(strAreaName))
                {
                    list3 = _dicTotUnitLine[strAreaName];
                }
            }
            // Zero means the caller gave no offset, so the global default is used. As a result, an
            // offset of exactly 0 can never be requested.
            if (dNearDist == 0.0)
            {
                dNearDist = Global.dNearDist;
            }
            st_BRACE_SET_INFO value = default(st_BRACE_SET_INFO);
            value = list[nSelIdx];
            if (value.eStartDistType == e_DIST_TYPE.dt600)
            {
                // The first line of the run has no previous pipe to move onto.
                if (list2[nLineIdx].bStart)
                {
                    MessageBox.Show("이동 가능한 인접배관이 없습니다!", Constants.strProgramName);
                    return;
                }
                int num = nLineIdx - 1;
                int num2 = num - 1;
                double num3 = list2[num].dLength;
                // If the previous line closes an offset run, the brace is placed against the whole
                // run length. The line checked for the following spacing type is the one before
                // the run's first line.
                if (list2[num].bOffsetNextLine)
                {
                    num2 = list2[num].nOffsetPrevLineIdx - 1;
                    num3 = list2[num].dOffsetTotLength;
                }
                st_LINE_INFO value2 = list2[num];
                st_BRACE_SET_INFO value3 = default(st_BRACE_SET_INFO);
                value2.nBraceCnt++;
                value2.nRealBraceCnt++;
                // If the target line already has braces, this brace becomes its last one. Its
                // front gap takes over the shortened back gap of the brace before it. This reads
                // list2[num], the value before the increment.
                if (list2[num].nRealBraceCnt > 0)
                {
                    value3 = list[nSelIdx - 1];
                    value3.bLineLastBrace = false;
                    value3.dBackDist -= dNearDist;
                    value.eStartDistType = e_DIST_TYPE.dtNormal;
                    value.dFrontDist = value3.dBackDist;
                }
                else
                {
                    value2.bExceptBrace = false;
                    value.dFrontDist = num3 - dNearDist;
                    // On an empty target line the front gap stays normal only when the line before
                    // it ends with an adjacent (dt600) or valve/near brace within the standard
                    // distance. Otherwise it is a line start (dt0).
                    if (num2 > -1 && !list2[num2].bEnd && (list2[num2].eEndDistType == e_DIST_TYPE.dt600 || ((list2[num2].bValveStart || list2[num2].bNearStart) && list[list2[num2].nBraceStartIdx].dBackDist <= (double)Constants.nStandardNearDist)))
                    {
                        value.eStartDistType = e_DIST_TYPE.dtNormal;
                    }
                    else
                    {
                        value.eStartDistType = e_DIST_TYPE.dt0;
                    }
                    value2.eStartDistType = e_DIST_TYPE.dt0;
                    // The moved brace keeps its list position, so the target line's range starts
                    // at nSelIdx. It ends at start + count - 1, for example 7 + 1 - 1 = 7.
                    value2.nBraceStartIdx = nSelIdx;
                }
                value.dBackDist = dNearDist;
                value.eEndDistType = e_DIST_TYPE.dt600;
                value.bLineLastBrace = true;
                value2.eEndDistType = e_DIST_TYPE.dt600;
                // The distance from the target's start is its length minus the offset. Example:
                // 3000 - 600 = 2400.
                double pfV = num3 - dNearDist;
                double pfAngle = 0.0;
                double dist = 0.0;
                // The out arguments are in the reverse order from the other overload. The position
                // distance comes back in pfAngle, which is why pfAngle is passed to
                // GetSettingPosition below.
                int unitLineIndex = GetUnitLineIndex(value, num, pfV, out pfAngle, out dist);
                if (unitLineIndex < 0)
                {
                    return;
                }
                value.nUnitLineIdx = unitLineIndex;
                value.nLineIdx = num;
                Line line = list3[unitLineIndex].line;
                Point3d startPoint = line.StartPoint;
                double angle = line.Angle;
                double dist2 = pfAngle;
                value.pt3dBrace = GetSettingPosition(angle, dist2, startPoint);
                value.strBraceName = GetBraceDir(list3[unitLineIndex].strLayer, value.eBraceType, angle, out value.dBraceAngle, out value.strCaliber);
                value.stInfluZoneInfo = default(st_INFLU_ZONE_INFO);
                value2.nBraceEndIdx = value2.nBraceStartIdx + value2.nRealBraceCnt - 1;
                // The source line's records sit on the run's closing line, so nLineIdx is moved
                // there before its counts are decremented.
                if (list2[nLineIdx].bOffsetPrevLine)
                {
                    List<st_LINE_INFO> list6;
                    int num4;
                    do
                    {
                        list6 = list2;
                        num4 = nLineIdx + 1;
                        nLineIdx = num4;
                    }
                    while (!list6[num4].bOffsetNextLine);
                }
                st_LINE_INFO value4 = list2[nLineIdx];
                value4.nBraceCnt--;
                value4.nRealBraceCnt--;
                value4.nBraceStartIdx++;
                value4.eStartDistType = e_DIST_TYPE.dt0;
                // A source line with no braces left is marked excepted, with its index range
                // zeroed. Otherwise the next brace absorbs this brace's front gap so its distance
                // from the line start stays the same.
                if (value4.nRealBraceCnt == 0)
                {
                    value4.bExceptBrace = true;
                    value4.nBraceStartIdx = 0;
                    value4.nBraceEndIdx = 0;
                }
                else
                {
                    st_BRACE_SET_INFO value5 = list[nSelIdx + 1];
                    value5.dFrontDist += list[nSelIdx].dFrontDist;
                    list[nSelIdx + 1] = value5;
                }
                // The list and line records are written only after the unit-line lookup has
                // succeeded. An early return therefore changes nothing.
                if (list2[num].nRealBraceCnt > 0)
                {
                    list[nSelIdx - 1] = value3;
                }
                list[nSelIdx] = value;
                list2[nLineIdx] = value4;
                list2[num] = value2;
            }
            else
            {
                // Only a brace with an adjacent (dt600) end gap can move onto the next pipe.
                if (value.eEndDistType != e_DIST_TYPE.dt600)
                {
                    MessageBox.Show("인접 버팀대만 인접배관으로 이동 가능합니다!", Constants.strProgramName);
                    return;
                }
                if (list2[nLineIdx].bEnd)
                {
                    MessageBox.Show("이동 가능한 인접배관이 없습니다!", Constants.strProgramName);
                    return;
                }
                int num5 = nLineIdx + 1;
                int num6 = num5 + 1;
                double num7 = list2[num5].dLength;
                // A next line that opens an offset run uses the run's total length. The line after
                // the run's closing line is the one whose start type is checked.
                if (list2[num5].bOffsetPrevLine)
                {
                    num7 = list2[num5].dOffsetTotLength;
                    int num8 = num5;
                    List<st_LINE_INFO> list7;
                    int num9;
                    do
                    {
                        list7 = list2;
                        num9 = num8 + 1;
                        num8 = num9;
                    }
                    while (!list7[num9].bOffsetNextLine);
                    num6 = num8 + 1;
                }
                st_LINE_INFO value6 = list2[num5];
                value6.nBraceCnt++;
                value6.nRealBraceCnt++;
                // If the target already has braces, the moved brace becomes its first one. The old
                // first brace's front gap shrinks by the offset, and that value becomes the moved
                // brace's back gap.
                if (list2[num5].nRealBraceCnt > 0)
                {
                    st_BRACE_SET_INFO value7 = list[nSelIdx + 1];
                    value7.dFrontDist -= dNearDist;
                    list[nSelIdx + 1] = value7;
                    value.eEndDistType = e_DIST_TYPE.dtNormal;
                    value.dBackDist = value7.dFrontDist;
                }
                else
                {
                    value6.bExceptBrace = false;
                    value.dBackDist = num7 - dNearDist;
                    if (num6 < list2.Count && !list2[num6].bStart && (list2[num6].eStartDistType == e_DIST_TYPE.dt600 || ((list2[num6].bValveStart || list2[num6].bNearStart) && list[list2[num6].nBraceStartIdx].dFrontDist <= (double)Constants.nStandardNearDist)))
                    {
                        value.eEndDistType = e_DIST_TYPE.dtNormal;
                    }
                    else
                    {
                        value.eEndDistType = e_DIST_TYPE.dt0;
                    }
                    value.bLineLastBrace = true;
                    value6.eEndDistType = e_DIST_TYPE.dt0;
                }
                // The moved brace's list position becomes the target line's start index. This
                // assumes list order and line order agree at the joint.
                value6.nBraceStartIdx = nSelIdx;
                value.dFrontDist = dNearDist;
                value.eStartDistType = e_DIST_TYPE.dt600;
                value6.eStartDistType = e_DIST_TYPE.dt600;
                double pfV2 = dNearDist;
                double pfAngle2 = 0.0;
                double dist3 = 0.0;
                int unitLineIndex2 = GetUnitLineIndex(value, num5, pfV2, out pfAngle2, out dist3);
                if (unitLineIndex2 < 0)
                {
                    return;
                }
                value.nUnitLineIdx = unitLineIndex2;
                value.nLineIdx = num5;
                Line line2 = list3[unitLineIndex2].line;
                Point3d startPoint2 = line2.StartPoint;
                double angle2 = line2.Angle;
                double dist4 = pfAngle2;
                value.pt3dBrace = GetSettingPosition(angle2, dist4, startPoint2);
                value.strBraceName = GetBraceDir(list3[unitLineIndex2].strLayer, value.eBraceType, angle2, out value.dBraceAngle, out value.strCaliber);
                value.stInfluZoneInfo = default(st_INFLU_ZONE_INFO);
                value6.nBraceEndIdx = value6.nBraceStartIdx + value6.nRealBraceCnt - 1;
                st_LINE_INFO value8 = list2[nLineIdx];
                value8.nBraceCnt--;
                value8.nRealBraceCnt--;
                value8.nBraceEndIdx--;
                value8.eEndDistType = e_DIST_TYPE.dt0;
                if (value8.nRealBraceCnt == 0)
                {
                    value8.bExceptBrace = true;
                    value8.nBraceStartIdx = 0;
                    value8.nBraceEndIdx = 0;
                }
                else
                {
                    // The previous brace on the source line absorbs the moved brace's back gap, so
                    // the line's total still matches.
                    st_BRACE_SET_INFO value9 = list[nSelIdx - 1];
                    value9.dBackDist += list[nSelIdx].dBackDist;
                    list[nSelIdx - 1] = value9;
                }
                list[nSelIdx] = value;
                list2[nLineIdx] = value8;
                list2[num5] = value6;
            }
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = list;
                // Line records are re-stored under the same area key as the braces, inside the
                // brace key check.
                _dicTotLineInfo[strAreaName] = list2;
            }
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            DrawBrace(bReset);
            if (!bReset)
            {
                Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
                if (mdiActiveDocument == null)
                {
                    return;
                }
                mdiActiveDocument.Editor.Regen();
            }
        }

        /// <summary>
        /// This is the same move as the e_DIRECTION overload, for lines that carry both horizontal
        /// and vertical braces. The neighbours are found by type through GetPrevBraceIdx and
        /// GetNextBraceIdx rather than by list position.
        /// </summary>
        public void MoveBraceHorVer(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, e_DIRECTION eDir, double dDist, bool bReset = false)
        {
            List<st_BRACE_SET_INFO> list = new List<st_BRACE_SET_INFO>();
            if (!_dicTotBrace.ContainsKey(strAreaName))
            {
                return;
            }
            list = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> list2 = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> list3 = new List<st_UNIT_LINE>();
            List<st_BRANCH_LINE_INFO> list4 = new List<st_BRANCH_LINE_INFO>();
            List<st_UNIT_LINE> list5 = new List<st_UNIT_LINE>();
            int nLineIdx = list[nSelIdx].nLineIdx;
            int num = -1;
            int num2 = -1;
            if (list[nSelIdx].bBranchBrace)
            {
                if (_dicTotBranchLineInfo.ContainsKey(strAreaName))
                {
                    list4 = _dicTotBranchLineInfo[strAreaName];
                }
                if (_dicTotBranchUnitLine.ContainsKey(strAreaName))
                {
                    list5 = _dicTotBranchUnitLine[strAreaName];
                }
                num = list4[nLineIdx].nBraceStartIdx;
            }
            else
            {
                if (_dicTotLineInfo.ContainsKey(strAreaName))
                {
                    list2 = _dicTotLineInfo[strAreaName];
                }
                if (_dicTotUnitLine.ContainsKey(strAreaName))
                {
                    list3 = _dicTotUnitLine[strAreaName];
                }
                int num3 = nLineIdx;
                if (list2[nLineIdx].bOffsetPrevLine)
                {
                    List<st_LINE_INFO> list6;
                    int num4;
                    do
                    {
                        list6 = list2;
                        num4 = num3 + 1;
                        num3 = num4;
                    }
                    while (!list6[num4].bOffsetNextLine);
                    num2 = num3;
                }
                num = list2[num3].nBraceStartIdx;
                // Vertical braces are stored after all the horizontal braces of the line. Their
                // gap sum starts nHorBraceCnt entries past the line's first brace.
                if (list[nSelIdx].eBraceType == e_BRACE_TYPE.VerticalBrace)
                {
                    num = list2[num3].nBraceStartIdx + list2[num3].nHorBraceCnt;
                }
            }
            if (eDir == e_DIRECTION.Front)
            {
                int num5 = (int)GetLength(list2[nLineIdx].ptStart, list[nSelIdx].pt3dBrace);
                if (num5 <= (int)dDist && list2[nLineIdx].bOffsetNextLine && list2[nLineIdx].dOffsetTotLength - list2[list2[nLineIdx].nOffsetPrevLineIdx].dLength >= dDist - num5 + list2[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                int nSharedPrevIdx = -1;
                if (nSelIdx > 0)
                {
                    int prevBraceIdx = GetPrevBraceIdx(list[nSelIdx].eBraceType, list[nSelIdx].nIdx);
                    bool flag = false;
                    // The previous brace's back gap is shared only if it is a horizontal brace
                    // with normal spacing, or a vertical brace that is not the last vertical one.
                    if (prevBraceIdx > -1 && list[prevBraceIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace && list[prevBraceIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                    {
                        flag = true;
                    }
                    else if (prevBraceIdx > -1 && list[prevBraceIdx].eBraceType == e_BRACE_TYPE.VerticalBrace && !list[prevBraceIdx].bVerticalEnd)
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        nSharedPrevIdx = prevBraceIdx;
                    }
                }
                st_BRACE_SET_INFO value2 = default(st_BRACE_SET_INFO);
                value2 = list[nSelIdx];
                value2.dFrontDist -= dDist;
                value2.dBackDist += dDist;
                double dDist2 = 0.0;
                for (int i = num; i < nSelIdx; i++)
                {
                    dDist2 += list[i].dFrontDist;
                }
                dDist2 += value2.dFrontDist;
                if (list2[nLineIdx].bOffsetNextLine)
                {
                    if (num5 <= (int)dDist)
                    {
                        dDist2 = list2[nLineIdx].dOffsetTotLength - (dDist - (double)num5 + list2[nLineIdx].dLength);
                        nLineIdx = list2[nLineIdx].nOffsetPrevLineIdx;
                    }
                    else
                    {
                        dDist2 = (double)num5 - dDist;
                    }
                }
                double pfV = 0.0;
                double pfAngle = 0.0;
                int unitLineIndex = GetUnitLineIndex(value2, nLineIdx, dDist2, out pfV, out pfAngle);
                if (unitLineIndex < 0)
                {
                    return;
                }
                value2.nUnitLineIdx = unitLineIndex;
                value2.nLineIdx = nLineIdx;
                Line line = list3[unitLineIndex].line;
                Point3d startPoint = line.StartPoint;
                double angle = line.Angle;
                value2.pt3dBrace = GetSettingPosition(angle, pfV, startPoint);
                value2.strBraceName = GetBraceDir(list3[unitLineIndex].strLayer, value2.eBraceType, angle, out value2.dBraceAngle, out value2.strCaliber);
                list[nSelIdx] = value2;
                if (nSharedPrevIdx > -1)
                {
                    st_BRACE_SET_INFO value = list[nSharedPrevIdx];
                    value.dBackDist -= dDist;
                    list[nSharedPrevIdx] = value;
                }
                if (list[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    int nextBraceIdx = GetNextBraceIdx(list[nSelIdx].eBraceType, list[nSelIdx].nIdx);
                    // There is no lower-bound check here. The index is used as long as it is below
                    // the list count.
                    if (nextBraceIdx < list.Count)
                    {
                        st_BRACE_SET_INFO value3 = default(st_BRACE_SET_INFO);
                        value3 = list[nextBraceIdx];
                        bool flag2 = false;
                        if (value3.eBraceType == e_BRACE_TYPE.HorizontalBrace && value3.eStartDistType == e_DIST_TYPE.dtNormal)
                        {
                            flag2 = true;
                        }
                        else if (value3.eBraceType == e_BRACE_TYPE.VerticalBrace && !value3.bVerticalStart)
                        {
                            flag2 = true;
                        }
                        if (flag2)
                        {
                            value3.dFrontDist += dDist;
                            list[nextBraceIdx] = value3;
                        }
                    }
                }
            }
            else if (eDir == e_DIRECTION.Back)
            {
                int num6 = (int)GetLength(list[nSelIdx].pt3dBrace, list2[nLineIdx].ptEnd);
                if (num6 <= (int)dDist && list2[nLineIdx].bOffsetPrevLine && list2[num2].dOffsetTotLength - list2[num2].dLength >= dDist - (double)num6 + list2[nLineIdx].dLength)
                {
                    MessageBox.Show("상쇄 배관에는 버팀대를 설치 할수 없습니다!", Constants.strProgramName);
                    return;
                }
                st_BRACE_SET_INFO value5 = default(st_BRACE_SET_INFO);
                value5 = list[nSelIdx];
                value5.dFrontDist += dDist;
                value5.dBackDist -= dDist;
                double dDist3 = 0.0;
                for (int j = num; j < nSelIdx; j++)
                {
                    dDist3 += list[j].dFrontDist;
                }
                dDist3 += value5.dFrontDist;
                if (list2[nLineIdx].bOffsetPrevLine)
                {
                    if (num6 <= (int)dDist)
                    {
                        dDist3 = dDist - (double)num6 + list2[nLineIdx].dLength - (list2[num2].dOffsetTotLength - list2[num2].dLength);
                        nLineIdx = num2;
                    }
                }
                else if (list2[nLineIdx].bOffsetNextLine)
                {
                    dDist3 -= list2[nLineIdx].dOffsetTotLength - list2[nLineIdx].dLength;
                }
                double pfV2 = 0.0;
                double pfAngle2 = 0.0;
                int unitLineIndex2 = GetUnitLineIndex(value5, nLineIdx, dDist3, out pfV2, out pfAngle2);
                if (unitLineIndex2 < 0)
                {
                    return;
                }
                value5.nUnitLineIdx = unitLineIndex2;
                value5.nLineIdx = nLineIdx;
                Line line2 = list3[unitLineIndex2].line;
                Point3d startPoint2 = line2.StartPoint;
                double angle2 = line2.Angle;
                value5.pt3dBrace = GetSettingPosition(angle2, pfV2, startPoint2);
                value5.strBraceName = GetBraceDir(list3[unitLineIndex2].strLayer, value5.eBraceType, angle2, out value5.dBraceAngle, out value5.strCaliber);
                list[nSelIdx] = value5;
                if (nSelIdx > 0)
                {
                    int prevBraceIdx2 = GetPrevBraceIdx(list[nSelIdx].eBraceType, list[nSelIdx].nIdx);
                    bool flag3 = false;
                    if (prevBraceIdx2 > -1 && list[prevBraceIdx2].eBraceType == e_BRACE_TYPE.HorizontalBrace && list[prevBraceIdx2].eEndDistType == e_DIST_TYPE.dtNormal)
                    {
                        flag3 = true;
                    }
                    else if (prevBraceIdx2 > -1 && list[prevBraceIdx2].eBraceType == e_BRACE_TYPE.VerticalBrace && !list[prevBraceIdx2].bVerticalEnd)
                    {
                        flag3 = true;
                    }
                    if (flag3)
                    {
                        st_BRACE_SET_INFO value4 = default(st_BRACE_SET_INFO);
                        value4 = list[prevBraceIdx2];
                        value4.dBackDist += dDist;
                        list[prevBraceIdx2] = value4;
                    }
                }
                if (list[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal)
                {
                    int nextBraceIdx2 = GetNextBraceIdx(list[nSelIdx].eBraceType, list[nSelIdx].nIdx);
                    if (nextBraceIdx2 < list.Count)
                    {
                        st_BRACE_SET_INFO value6 = default(st_BRACE_SET_INFO);
                        value6 = list[nextBraceIdx2];
                        bool flag4 = false;
                        if (value6.eBraceType == e_BRACE_TYPE.HorizontalBrace && value6.eStartDistType == e_DIST_TYPE.dtNormal)
                        {
                            flag4 = true;
                        }
                        else if (value6.eBraceType == e_BRACE_TYPE.VerticalBrace && !value6.bVerticalStart)
                        {
                            flag4 = true;
                        }
                        if (flag4)
                        {
                            value6.dFrontDist -= dDist;
                            list[nextBraceIdx2] = value6;
                        }
                    }
                }
            }
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = list;
            }
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            DrawBrace(bReset);
            if (!bReset)
            {
                Document mdiActiveDocument = Application.DocumentManager.MdiActiveDocument;
                if (mdiActiveDocument == null)
                {
                    return;
                }
                mdiActiveDocument.Editor.Regen();
            }
        }
    }
}
