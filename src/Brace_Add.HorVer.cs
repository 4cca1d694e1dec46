/*
 * Adds one horizontal or vertical brace to a pipe line's brace list, or re-runs position
 * correction for one line, and then redraws the braces. AddBraceHorVer takes the area's brace
 * list, line list and unit-line list from the shared per-area dictionaries and edits those lists
 * in place. It first picks the target line: the selected brace's line, its offset partner, or the
 * line before or after it. It then zeroes the numbering of the braces up to that line. For the
 * target line, most modes insert one entry at a mode-specific slot, split the neighbouring front
 * and back distances, and place the entry through GetUnitLineIndex, GetSettingPosition and
 * GetBraceDir. Later lines have their brace index ranges shifted by one and the braces after the
 * target are renumbered before the list is stored and drawn.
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
        /// nSelIdx indexes the area's brace list and names the brace the user picked. nAddMode is
        /// compared as an int against e_BRACE_NEXT_ADDITION_MODE values. dAddBraceDist is read only
        /// by the SelectLineFrontBrace and SelectLineLastBrace modes. dicArea is only passed on to
        /// LayerClearRelatedBrace. bReset skips the layer clear and the editor regen, and it is
        /// handed to DrawBrace.
        /// </summary>
        public void AddBraceHorVer(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, int nAddMode, e_BRACE_TYPE eBraceType, double dAddBraceDist, bool bReset = false)
        {
            // An area needs all three lists. If any one is missing, the method returns before
            // anything is changed or drawn.
            if (!_dicTotBrace.ContainsKey(strAreaName) || !_dicTotLineInfo.ContainsKey(strAreaName) || !_dicTotUnitLine.ContainsKey(strAreaName))
            {
                return;
            }

            // These new lists are replaced straight away by the dictionary entries, so only the
            // references taken below are used.
            List<st_BRACE_SET_INFO> lstBraceSetInfo = new List<st_BRACE_SET_INFO>();
            List<st_LINE_INFO> lstLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> lstUnitLineInfo = new List<st_UNIT_LINE>();

            // The locals refer to the same List objects that the dictionaries hold, so every edit
            // below goes straight into the stored area state and not into a copy.
            lstBraceSetInfo = _dicTotBrace[strAreaName];
            lstLineInfo = _dicTotLineInfo[strAreaName];
            lstUnitLineInfo = _dicTotUnitLine[strAreaName];

            // The selected brace's nLineIdx is the starting point. Every target-line choice and
            // several of the OnlyOne placements are derived from it.
            int nLineIdx = lstBraceSetInfo[nSelIdx].nLineIdx;

            // nOffsetIdx ends up as the line whose braces are changed. dLineLength starts as the
            // selected line's length. Only the two Absent branches below reset it, and only the
            // Absent insert reads it, to centre the new brace.
            int nOffsetIdx = nLineIdx;
            double dLineLength = lstLineInfo[nOffsetIdx].dLength;

            if (lstLineInfo[nLineIdx].bOffsetPrevLine)
            {
                nOffsetIdx = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
            }

            // PrevLineAbsent targets the line before the selected one, so that a brace can be
            // added to a line that may have none.
            if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineAbsent)
            {
                // The first line, or a line flagged as a run start, has no previous line. The
                // method warns that there is no connected previous pipe and returns without
                // changes.
                if((nLineIdx - 1 < 0) || lstLineInfo[nLineIdx].bStart)
                {
                    MessageBox.Show("연결된 직전 배관이 없습니다!", Constants.strProgramName);
                    return;
                }

                // If the selected line is the second piece of an offset pair, the step back starts
                // from the pair's first piece, so that the pair is skipped as a whole.
                int nLIdx = nLineIdx;

                if (lstLineInfo[nLineIdx].bOffsetNextLine)
                {
                    nLIdx = lstLineInfo[nLineIdx].nOffsetPrevLineIdx;
                }

                nOffsetIdx = nLIdx - 1;

                dLineLength = lstLineInfo[nOffsetIdx].dLength;

                // A target that belongs to an offset pair is centred over the pair's combined
                // length (dOffsetTotLength) and not over its own piece.
                if(lstLineInfo[nOffsetIdx].bOffsetNextLine || lstLineInfo[nOffsetIdx].bOffsetPrevLine)
                {
                    dLineLength = lstLineInfo[nOffsetIdx].dOffsetTotLength;
                }
            }
            else if(nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.NextLineAbsent)
            {
                // The last line, or a line flagged as a run end, has no next line. The method
                // warns that there is no connected next pipe and returns.
                if((nLineIdx + 1 > lstLineInfo.Count - 1) || lstLineInfo[nLineIdx].bEnd)
                {
                    MessageBox.Show("연결된 직후 배관이 없습니다!", Constants.strProgramName);
                    return;
                }

                nOffsetIdx++;

                dLineLength = lstLineInfo[nOffsetIdx].dLength;

                // The same rule applies as for the previous line: an offset-paired target uses the
                // pair's total length for centring.
                if (lstLineInfo[nOffsetIdx].bOffsetNextLine || lstLineInfo[nOffsetIdx].bOffsetPrevLine)
                {
                    dLineLength = lstLineInfo[nOffsetIdx].dOffsetTotLength;
                }
            }

            // ResetCorrection adds nothing. It only recomputes brace positions on the target line
            // and then falls through to the store and redraw at the end.
            if(nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.ResetCorrection)
            {
                List<int> lstChangeLinIdx = new List<int>();

                lstChangeLinIdx.Add(nOffsetIdx);

                // The list holds one line index, so only the target line is recomputed for this
                // brace type.
                ReSetBracePositionHorVer(strAreaName, lstChangeLinIdx, eBraceType);
            }
            else
            {
                // These are filled by GetBraceIndexInfoOfLine for the target line. The initial -1
                // and 0 values are always overwritten because the parameters are out.
                int nBraceSttIdx = -1;
                int nBraceEndIdx = -1;
                int nBraceSttSameDir = 0;
                int nBraceSttSameTypeIdx = -1;
                int nBraceEndSameTypeIdx = -1;
                int nBraceSameTypeCnt = 0;

                // The start index, the same-type start, and the same-direction and same-type
                // counts feed nBraceIdx and the group sizes of the last-brace modes below.
                _parent.GetBraceIndexInfoOfLine(strAreaName, nOffsetIdx, out nBraceSttIdx, out nBraceEndIdx, out nBraceSttSameDir, out nBraceSttSameTypeIdx, out nBraceEndSameTypeIdx, out nBraceSameTypeCnt);

                // nBraceIdx is the first brace of the group being edited. For vertical braces it
                // is the first vertical brace of the line, because the vertical braces follow the
                // horizontal ones in the list.
                int nBraceIdx = nBraceSttIdx;
                // This is the target line's end index before the insert. The reset loop below
                // stops there, and the renumbering loop at the end starts after the updated end.
                int nLineBraceEnd = lstLineInfo[nOffsetIdx].nBraceEndIdx;

                if (eBraceType == e_BRACE_TYPE.VerticalBrace)
                {
                    nBraceIdx = nBraceSttSameTypeIdx;
                }

                // These counters carry the running horizontal and vertical sequence numbers. Each
                // later assignment of nHorBraceIdx or nVerBraceIdx takes the next value, so the
                // numbers stay consecutive across the whole list.
                int nHorIdx = 0;
                int nVerIdx = 0;

                // One pass over every brace up to the end of the target line counts the horizontal
                // and vertical braces before the edited group and clears their numbers.
                for (int i = 0; i <= nLineBraceEnd; i++)
                {
                    st_BRACE_SET_INFO stBrace = lstBraceSetInfo[i];

                    // Only braces before nBraceIdx are counted. Example: with 3 horizontal and 2
                    // vertical braces before the group, numbering inside the group starts at 3 and
                    // 2.
                    if (i < nBraceIdx)
                    {
                        if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                        {
                            nHorIdx++;
                        }
                        else if (stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace)
                        {
                            nVerIdx++;
                        }
                    }

                    // Last numbers and influence-zone numbers are zeroed for every brace up to the
                    // target line's end, so that drawing can rebuild them from scratch.
                    stBrace.nHorLastNo = 0;
                    stBrace.stInfluZoneInfo.nPrevHorNo = 0;
                    stBrace.stInfluZoneInfo.nNextHorNo = 0;

                    stBrace.nVerLastNo = 0;
                    stBrace.stInfluZoneInfo.nPrevVerNo = 0;
                    stBrace.stInfluZoneInfo.nNextVerNo = 0;

                    // The edited copy is written back, so the list holds the cleared entry.
                    lstBraceSetInfo[i] = stBrace;
                }

                // Every line is visited. Only the target line is edited, and lines after it get
                // their brace ranges shifted by one.
                for (int i = 0; i < lstLineInfo.Count; i++)
                {
                    st_LINE_INFO stLine = lstLineInfo[i];

                    // nIdx starts at the line's first brace. Each mode then moves it to the first
                    // entry of the group that it walks.
                    int nIdx = stLine.nBraceStartIdx;

                    // This block runs only for the target line. Each mode below changes stLine,
                    // which is stored once at the end of the block.
                    if (i == nOffsetIdx)
                    {
                        // PrevLineFrontBrace inserts a brace at nSelIdx, so the selected brace
                        // moves one slot later. The new brace takes half of the selected brace's
                        // front gap.
                        if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineFrontBrace)
                        {
                            double dSelLen = 0;
                            double dTotLength = 0;
                            double dCorrectionLength = 0;
                            int nUnitLineIdx = 0;

                            // nSaleBraceCnt is the size of the group that is walked. It is the
                            // line's horizontal count or its vertical count, plus one for the new
                            // entry.
                            int nSaleBraceCnt = 0;

                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                nSaleBraceCnt = stLine.nHorBraceCnt;

                                // A horizontal brace cannot go in front of a selected brace whose
                                // start type is dt600 or dt1800. The warning returns before
                                // anything is inserted and before the save and redraw.
                                if (lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt600 || lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 앞에 놓을 수 없습니다!", Constants.strProgramName);
                                    return;
                                }

                                // The line's type count grows at once. The per-type counts,
                                // nRealBraceCnt and nBraceCnt all grow by one for the single
                                // insert.
                                stLine.nHorBraceCnt += 1;
                            }
                            else
                            {
                                // Vertical braces are counted as the real count minus the
                                // horizontal count, and the walk starts after the horizontal
                                // braces. This relies on each line listing its horizontal braces
                                // first.
                                nSaleBraceCnt = stLine.nRealBraceCnt - stLine.nHorBraceCnt;
                                stLine.nVerBraceCnt += 1;
                                nIdx += stLine.nHorBraceCnt;
                            }

                            // The group is one larger than before because the new entry is
                            // inserted during the walk.
                            nSaleBraceCnt += 1;
                            stLine.nRealBraceCnt += 1;
                            stLine.nBraceCnt += 1;

                            // This snapshot is taken before the walk changes anything. In this
                            // mode it is used only to roll the list back when GetUnitLineIndex
                            // fails.
                            List<st_BRACE_SET_INFO> lstBraceBackup = new List<st_BRACE_SET_INFO>(lstBraceSetInfo);

                            // The insert happens inside the loop. Reads at nIdx + j after the
                            // insert see the shifted list, so the loop passes over the old entries
                            // and the new one exactly once.
                            for (int j = 0; j < nSaleBraceCnt; j++)
                            {
                                st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                                // nIdx is set from the position, because entries keep their stored
                                // nIdx until they are visited here or renumbered later.
                                stBraceSetInfoTemp = lstBraceSetInfo[nIdx + j];
                                stBraceSetInfoTemp.nIdx = nIdx + j;

                                // Each visited entry loses its last numbers and gets a fresh
                                // influence zone, so drawing recomputes them.
                                stBraceSetInfoTemp.nHorLastNo = 0;
                                stBraceSetInfoTemp.nVerLastNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // At the selected slot, the copy of the selected brace becomes the
                                // new brace. The new brace is inserted in front of the selected
                                // one further down in the same iteration.
                                if (stBraceSetInfoTemp.nIdx == nSelIdx)
                                {
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // Example: a front gap of 3000 gives the new brace a front of
                                    // 1500 + dMinMove and an equal back, and the selected brace
                                    // takes the other half.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx].dFrontDist / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                    stBraceSetInfoTemp.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                    stBraceSetInfoTemp.eBraceType = eBraceType;
                                    stBraceSetInfoTemp.bVerticalStart = false;
                                    stBraceSetInfoTemp.bVerticalEnd = false;

                                    // With j > 0 the brace before belongs to the same group. Its
                                    // back gap is shortened to match the new front, unless its end
                                    // type is not dtNormal.
                                    if (j > 0 && lstBraceSetInfo[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal)
                                    {
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[nSelIdx - 1];
                                        stBraceSetInfo.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                        lstBraceSetInfo[nSelIdx - 1] = stBraceSetInfo;
                                    }

                                }
                                else if (stBraceSetInfoTemp.nIdx - 1 == nSelIdx)
                                {
                                    // The entry after the selected slot is the selected brace, now
                                    // shifted. Its front becomes the new brace's back, which
                                    // closes the split gap.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                }

                                // The type is read from the list at this position. For the new
                                // brace, that is still the selected brace's entry, because the
                                // insert comes later in the iteration.
                                if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                                }
                                else
                                {
                                    stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                                }

                                // The first vertical brace of the group carries bVerticalStart.
                                if (j == 0 && stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBraceSetInfoTemp.bVerticalStart = true;

                                    // The old entry at nIdx loses its start flag. The write-back
                                    // at the end of the iteration then leaves the flag only on the
                                    // entry that is now first.
                                    if (j + 1 < nSaleBraceCnt)
                                    {
                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx];
                                        stBrace.bVerticalStart = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBrace;
                                    }
                                }

                                // The last entry walked marks the group's end: bLineLastBrace for
                                // horizontal braces and bVerticalEnd for vertical ones.
                                if (j == nSaleBraceCnt - 1)
                                {
                                    if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        stBraceSetInfoTemp.bLineLastBrace = true;
                                    }
                                    else
                                    {
                                        stBraceSetInfoTemp.bVerticalEnd = true;

                                        // The end flag moves from the previous entry to this one,
                                        // so only one vertical brace of the group ends the run.
                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBrace.bVerticalEnd = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBrace;
                                    }
                                }

                                // Only the new brace is placed on the drawing here. The other
                                // entries keep their positions and are only relinked.
                                if (stBraceSetInfoTemp.nIdx == nSelIdx)
                                {
                                    double dTotCorrectionLength = 0;

                                    // The fronts of the entries before the new brace are summed.
                                    // They were already updated by earlier iterations. The new
                                    // brace's own front is added next, giving its distance along
                                    // the line.
                                    for (int k = nIdx; k < stBraceSetInfoTemp.nIdx; k++)
                                    {
                                        dTotCorrectionLength += lstBraceSetInfo[k].dFrontDist;
                                    }

                                    dTotCorrectionLength += stBraceSetInfoTemp.dFrontDist;

                                    // Example: earlier fronts of 600 and 3000 plus a new front of
                                    // 1500 give a dSelLen of 5100.
                                    dSelLen = dTotCorrectionLength;

                                    Point3d pt3dStart = new Point3d();
                                    double dAngle = 0;

                                    // The whole line length is kept for the tie-break below. It
                                    // compares the gap to the first offset piece with the gap left
                                    // on line i.
                                    double dBaseLineLength = stLine.dLength;

                                    bool bStart = stLine.bStart;
                                    int nUnitLineIdxTemp = i;

                                    double dOffsetNextLineLength = 0;
                                    int nLIdx = i;

                                    // For the second piece of an offset pair, the walk starts from
                                    // the first piece, because the summed distance is measured
                                    // from there.
                                    if (stLine.bOffsetNextLine)
                                    {
                                        nLIdx = stLine.nOffsetPrevLineIdx;
                                    }

                                    // nLIdxTemp moves forward through the chain, while nLIdx keeps
                                    // the first piece for the comparisons.
                                    int nLIdxTemp = nLIdx;

                                    bool bOffset = false;

                                    // The walk only runs for lines flagged bOffsetNextLine. It
                                    // adds line lengths until the total reaches dSelLen and leaves
                                    // only through one of the two breaks.
                                    while (stLine.bOffsetNextLine)//offset
                                    {
                                        dOffsetNextLineLength += lstLineInfo[nLIdxTemp].dLength;

                                        // The comparison truncates both values to int, so
                                        // fractions below 1 cannot tip the choice of piece.
                                        if ((int)dOffsetNextLineLength >= (int)dSelLen)
                                        {
                                            // If the reached piece is itself an offset piece, the
                                            // brace is moved onto a neighbouring straight piece
                                            // instead.
                                            if (lstLineInfo[nLIdxTemp].bOffset)
                                            {
                                                // At a run start, when the first piece is no longer
                                                // than Global.dHorDist, the brace goes on that first
                                                // piece.
                                                if (bStart && lstLineInfo[stLine.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                {
                                                    nUnitLineIdxTemp = nLIdx;

                                                    // A piece shorter than 400 gets its midpoint.
                                                    // Otherwise the brace sits at its length minus 300.
                                                    // Example: 2000 gives 1700 and 350 gives 175 +
                                                    // dMinMove.
                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;
                                                    }
                                                }
                                                else if (j == nSaleBraceCnt - 1)
                                                {
                                                    // The last brace of the group goes on line i, 300
                                                    // from its start, or at the midpoint when line i is
                                                    // shorter than 400.
                                                    nUnitLineIdxTemp = i;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = 300;
                                                    }
                                                }
                                                else
                                                {
                                                    if (Math.Abs(dSelLen - lstLineInfo[nLIdx].dLength) > Math.Abs(dBaseLineLength - lstLineInfo[i].dLength - dSelLen))
                                                    {
                                                        nUnitLineIdxTemp = i;

                                                        dTotCorrectionLength = 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                    else
                                                    {
                                                        nUnitLineIdxTemp = nLIdx;

                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                }

                                                // bOffset records that the brace was pushed off an
                                                // offset piece. Only then are the front and back
                                                // gaps reshaped below.
                                                bOffset = true;
                                                break;
                                            }
                                            else
                                            {
                                                // A straight piece is reached, so the brace stays on
                                                // it. Its length is taken back out of the total, and
                                                // dTotCorrectionLength already holds the distance
                                                // into this piece.
                                                nUnitLineIdxTemp = nLIdxTemp;
                                                dOffsetNextLineLength -= lstLineInfo[nUnitLineIdxTemp].dLength;

                                                break;
                                            }
                                        }

                                        // Before the next piece is added, the distance into it is
                                        // recorded. Example: dSelLen 2300 after a 2000 piece
                                        // leaves 300.
                                        nLIdxTemp++;
                                        dTotCorrectionLength = dSelLen - dOffsetNextLineLength;
                                    }

                                    // `&` evaluates both operands. With two bools this gives the
                                    // same result as `&&`. The gap reshaping needs both a previous
                                    // brace in the group and a pushed placement.
                                    if (j > 0 & bOffset)
                                    {
                                        stBraceSetInfoTemp.bMove = true;

                                        // If the brace stays on the first piece, it has moved back
                                        // by dSelLen - dTotCorrectionLength. Example: 1800 - 1700
                                        // = 100, so the front shrinks by 100 and the back grows by
                                        // 100.
                                        if (nUnitLineIdxTemp == nLIdx)
                                        {
                                            stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist - (dSelLen - dTotCorrectionLength);
                                            stBraceSetInfoTemp.dBackDist += dSelLen - dTotCorrectionLength;
                                        }
                                        else
                                        {
                                            // If the brace is on line i, it has moved by the total
                                            // plus its offset minus dSelLen. Example: 2500 + 300 -
                                            // 2300 = 500 forward, taken from the back and added to
                                            // the front.
                                            stBraceSetInfoTemp.dFrontDist += dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                            stBraceSetInfoTemp.dBackDist -= dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                        }

                                        // The previous brace's back must equal the new front, so
                                        // both sides of the shared gap agree.
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfo.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }

                                    // This returns the unit line that holds the point
                                    // dTotCorrectionLength along the line, the distance along that
                                    // unit line, and any extra shift. A negative result restores
                                    // the brace list and returns without adding a brace.
                                    nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nUnitLineIdxTemp, dTotCorrectionLength, out dTotLength, out dCorrectionLength);

                                    // Clear plus AddRange refills the same List object, so the
                                    // dictionary entry sees the rolled-back brace list without a
                                    // reassignment.
                                    if (nUnitLineIdx < 0)
                                    {
                                        lstBraceSetInfo.Clear();
                                        lstBraceSetInfo.AddRange(lstBraceBackup);
                                        return;
                                    }

                                    // nLineIdx records the chosen piece, which can differ from the
                                    // target line when the brace moved onto an offset piece.
                                    stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                                    stBraceSetInfoTemp.nLineIdx = nUnitLineIdxTemp;

                                    // The unit line found by GetUnitLineIndex supplies the start
                                    // point and the angle for the drawing position.
                                    Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                                    pt3dStart = lineTemp.StartPoint;
                                    dAngle = lineTemp.Angle;
                                    // From here on, dSelLen is the distance along the unit line
                                    // and no longer along the whole line.
                                    dSelLen = dTotLength;

                                    // When the previous brace was moved earlier, and it lies on
                                    // the same line or on a later piece of this offset chain, the
                                    // new brace takes over its back gap. Clearing its bMove means
                                    // the link is made only once.
                                    if (stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                    {//한쪽 안분리 일때
                                        if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                            stBraceSetInfo.bMove = false;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    // The int cast ignores shifts smaller than 1 in size. A larger
                                    // shift moves the brace by dCorrectionLength and marks it as
                                    // moved.
                                    if ((int)dCorrectionLength != 0)
                                    {
                                        stBraceSetInfoTemp.dFrontDist += dCorrectionLength;
                                        stBraceSetInfoTemp.dBackDist -= dCorrectionLength;

                                        stBraceSetInfoTemp.bMove = true;

                                        // The previous brace's back grows by the same amount,
                                        // unless it is the last brace of its line, because that
                                        // gap belongs to the line boundary.
                                        if (stBraceSetInfoTemp.nIdx > 0 && !lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bLineLastBrace)
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfo.dBackDist += dCorrectionLength;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    // The drawing point is dSelLen from the unit line's start
                                    // point along its angle, measured from the start terminal.
                                    stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dSelLen, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
                                    // GetBraceDir returns the block name and fills the brace's
                                    // angle and caliber through the out fields, based on the unit
                                    // line's layer and the brace type.
                                    stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);

                                    // The insert has to come after every field of the new brace is
                                    // set, because the list is not written again at nSelIdx for
                                    // this entry (see the check at the end of the loop). If
                                    // GetUnitLineIndex fails above, the method returns before this
                                    // insert and no brace is added.
                                    lstBraceSetInfo.Insert(nSelIdx, stBraceSetInfoTemp);
                                }

                                else if (stBraceSetInfoTemp.nIdx > nSelIdx && stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                {//한쪽 안분리 일때
                                    // Entries after the new brace are relinked the same way: one
                                    // that follows a moved brace on the same line or chain takes
                                    // the moved brace's back as its front.
                                    if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                    {
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                        stBraceSetInfo.bMove = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }
                                }

                                if (stBraceSetInfoTemp.nIdx != nSelIdx)
                                {
                                    lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBraceSetInfoTemp;
                                }
                            }

                            // After a horizontal insert, the vertical braces of the line sit one
                            // slot later. This loop bumps their nIdx and continues the vertical
                            // numbering.
                            if(eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // Example: nBraceIdx 10, a new horizontal count of 3 and a real
                                // count of 6 visit slots 13 to 15, which hold the three vertical
                                // braces.
                                for (int j = nBraceIdx + nSaleBraceCnt; j < nBraceIdx + stLine.nRealBraceCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = lstBraceSetInfo[j];
                                    stBrace.nIdx += 1;
                                    stBrace.nVerBraceIdx = nVerIdx++;
                                    stBrace.nVerLastNo = 0;
                                    stBrace.nHorLastNo = 0;
                                    lstBraceSetInfo[j] = stBrace;
                                }
                            }

                            // The line's end index is rebuilt from its start and the new real
                            // count. Example: start 10 and 6 braces give an end of 15.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineLastBrace)
                        {
                            // PrevLineLastBrace adds a brace right after the selected one, halfway
                            // into its back gap. A copy of the selected brace is inserted and then
                            // becomes the new brace.
                            double dSelLen = 0;
                            double dTotLength = 0;
                            double dCorrectionLength = 0;
                            int nUnitLineIdx = 0;

                            int nSaleBraceCnt = 0;

                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // For horizontal braces, the group size comes from the
                                // same-direction count returned by GetBraceIndexInfoOfLine and not
                                // from nHorBraceCnt.
                                nSaleBraceCnt = nBraceSttSameDir;

                                // A horizontal brace cannot go behind a selected brace whose end
                                // type is dt600 or dt1800. The warning returns before any insert.
                                if (lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt600 || lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 뒤에 놓을 수 없습니다!", Constants.strProgramName);
                                    return;
                                }

                                stLine.nHorBraceCnt += 1;
                            }
                            else
                            {
                                // Vertical braces walk the same-type range that
                                // GetBraceIndexInfoOfLine reported, starting at its first
                                // same-type index.
                                nSaleBraceCnt = nBraceSameTypeCnt;
                                stLine.nVerBraceCnt += 1;
                                nIdx = nBraceSttSameTypeIdx;
                            }

                            nSaleBraceCnt += 1;
                            stLine.nRealBraceCnt += 1;
                            stLine.nBraceCnt += 1;

                            // The copy is inserted on the first visit to the selected slot. The
                            // next visit then reads that copy at nSelIdx + 1 as the new brace.
                            for (int j = 0; j < nSaleBraceCnt; j++)
                            {
                                st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                                stBraceSetInfoTemp = lstBraceSetInfo[nIdx + j];
                                stBraceSetInfoTemp.nIdx = nIdx + j;
                                stBraceSetInfoTemp.nHorLastNo = 0;
                                stBraceSetInfoTemp.nVerLastNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo.nPrevHorNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo.nNextHorNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo.nPrevVerNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo.nNextVerNo = 0;
                                // The fresh influence zone replaces the fields zeroed just above,
                                // so the new brace starts with all influence numbers at their
                                // defaults.
                                stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                if (stBraceSetInfoTemp.nIdx == nSelIdx)
                                {
                                    // When the selected brace is the last entry of the list, it is
                                    // appended. Otherwise the copy goes directly after it.
                                    if(nSelIdx == lstBraceSetInfo.Count - 1)
                                    {
                                        lstBraceSetInfo.Add(stBraceSetInfoTemp);
                                    }
                                    else
                                    {
                                        lstBraceSetInfo.Insert(nSelIdx + 1, stBraceSetInfoTemp);
                                    }

                                    // The halved back reaches the selected brace through the
                                    // write-back at the end of the iteration. The copy inserted
                                    // just before keeps the full value until its own turn.
                                    stBraceSetInfoTemp.dBackDist = stBraceSetInfoTemp.dBackDist / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                }
                                else if (stBraceSetInfoTemp.nIdx - 1 == nSelIdx)
                                {
                                    // The inserted copy becomes an ordinary brace of the requested
                                    // type. Its front and back both equal the selected brace's
                                    // halved back. Example: 3000 gives 1500 + dMinMove on each
                                    // side.
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.bVerticalStart = false;
                                    stBraceSetInfoTemp.bVerticalEnd = false;
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                    stBraceSetInfoTemp.dBackDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                    stBraceSetInfoTemp.eBraceType = eBraceType;
                                }
                                else if(stBraceSetInfoTemp.nIdx - 2 == nSelIdx)
                                {
                                    // Two slots after the selection sits the old next brace. Its
                                    // front is set to the new brace's back, so the split gap stays
                                    // consistent.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist;
                                }

                                // Numbering follows the type of the list entry, and the counters
                                // advance in list order.
                                if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                                }
                                else
                                {
                                    stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                                }

                                // For the first vertical brace, the start flag is set here and
                                // cleared on the following list entry, so only one vertical brace
                                // opens the run.
                                if (j == 0 && stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBraceSetInfoTemp.bVerticalStart = true;

                                    if (stBraceSetInfoTemp.nIdx + 1 < lstBraceSetInfo.Count)
                                    {
                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx + 1];
                                        stBrace.bVerticalStart = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx + 1] = stBrace;
                                    }
                                }

                                // The group's last entry gets bLineLastBrace or bVerticalEnd. For
                                // a vertical end, the flag is taken off the entry before it.
                                if (j == nSaleBraceCnt - 1)
                                {
                                    if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        stBraceSetInfoTemp.bLineLastBrace = true;
                                    }
                                    else
                                    {
                                        stBraceSetInfoTemp.bVerticalEnd = true;

                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBrace.bVerticalEnd = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBrace;
                                    }
                                }

                                // The new brace, at nSelIdx + 1, is the only entry placed on the
                                // drawing in this mode.
                                if (stBraceSetInfoTemp.nIdx - 1 == nSelIdx)
                                {
                                    double dTotCorrectionLength = 0;

                                    // Its distance along the line is the sum of the group's fronts
                                    // before it plus its own front, as in the front-insert mode.
                                    for (int k = nIdx; k < stBraceSetInfoTemp.nIdx; k++)
                                    {
                                        dTotCorrectionLength += lstBraceSetInfo[k].dFrontDist;
                                    }

                                    dTotCorrectionLength += stBraceSetInfoTemp.dFrontDist;

                                    dSelLen = dTotCorrectionLength;

                                    Point3d pt3dStart = new Point3d();
                                    double dAngle = 0;

                                    double dBaseLineLength = stLine.dLength;

                                    bool bStart = stLine.bStart;
                                    int nUnitLineIdxTemp = i;

                                    double dOffsetNextLineLength = 0;
                                    int nLIdx = i;

                                    if (stLine.bOffsetNextLine)
                                    {
                                        nLIdx = stLine.nOffsetPrevLineIdx;
                                    }

                                    int nLIdxTemp = nLIdx;

                                    bool bOffset = false;

                                    // The offset-chain walk here repeats the one in the
                                    // front-insert mode. It either lands on a straight piece or
                                    // moves the brace off an offset piece.
                                    while (stLine.bOffsetNextLine)//offset
                                    {
                                        dOffsetNextLineLength += lstLineInfo[nLIdxTemp].dLength;

                                        if ((int)dOffsetNextLineLength >= (int)dSelLen)
                                        {
                                            if (lstLineInfo[nLIdxTemp].bOffset)
                                            {
                                                if (bStart && lstLineInfo[stLine.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                {
                                                    nUnitLineIdxTemp = nLIdx;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;
                                                    }
                                                }
                                                else if (j == nSaleBraceCnt - 1)
                                                {
                                                    nUnitLineIdxTemp = i;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = 300;
                                                    }
                                                }
                                                else
                                                {
                                                    if (Math.Abs(dSelLen - lstLineInfo[nLIdx].dLength) > Math.Abs(dBaseLineLength - lstLineInfo[i].dLength - dSelLen))
                                                    {
                                                        nUnitLineIdxTemp = i;

                                                        dTotCorrectionLength = 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                    else
                                                    {
                                                        nUnitLineIdxTemp = nLIdx;

                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                }

                                                bOffset = true;
                                                break;
                                            }
                                            else
                                            {
                                                nUnitLineIdxTemp = nLIdxTemp;
                                                dOffsetNextLineLength -= lstLineInfo[nUnitLineIdxTemp].dLength;

                                                break;
                                            }
                                        }

                                        nLIdxTemp++;
                                        dTotCorrectionLength = dSelLen - dOffsetNextLineLength;
                                    }

                                    // The gap reshaping after an offset move, and the matching
                                    // update of the previous brace's back, are the same as in the
                                    // front-insert mode.
                                    if (j > 0 & bOffset)
                                    {
                                        stBraceSetInfoTemp.bMove = true;

                                        if (nUnitLineIdxTemp == nLIdx)
                                        {
                                            stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist - (dSelLen - dTotCorrectionLength);
                                            stBraceSetInfoTemp.dBackDist += dSelLen - dTotCorrectionLength;
                                        }
                                        else
                                        {
                                            stBraceSetInfoTemp.dFrontDist += dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                            stBraceSetInfoTemp.dBackDist -= dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                        }

                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfo.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }

                                    // GetUnitLineIndex converts the line distance into a unit line
                                    // and the distance along it, and it reports any extra shift.
                                    nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nUnitLineIdxTemp, dTotCorrectionLength, out dTotLength, out dCorrectionLength);

                                    if (nUnitLineIdx < 0)
                                    {
                                        // Unlike the front-insert mode, a failure here skips to
                                        // the next entry and restores nothing. The copy inserted
                                        // earlier stays in the list with the selected brace's
                                        // values.
                                        continue;
                                    }

                                    stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                                    stBraceSetInfoTemp.nLineIdx = nUnitLineIdxTemp;

                                    Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                                    pt3dStart = lineTemp.StartPoint;
                                    dAngle = lineTemp.Angle;
                                    dSelLen = dTotLength;

                                    // Relinking to a moved previous brace works as in the
                                    // front-insert mode: the new brace takes over its back gap and
                                    // clears its bMove.
                                    if (stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                    {//한쪽 안분리 일때
                                        if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                            stBraceSetInfo.bMove = false;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    // Shifts of at least 1 in size move the brace and also stretch
                                    // the previous brace's back, unless that brace ends its line.
                                    if ((int)dCorrectionLength != 0)
                                    {
                                        stBraceSetInfoTemp.dFrontDist += dCorrectionLength;
                                        stBraceSetInfoTemp.dBackDist -= dCorrectionLength;

                                        stBraceSetInfoTemp.bMove = true;

                                        if (stBraceSetInfoTemp.nIdx > 0 && !lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bLineLastBrace)
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfo.dBackDist += dCorrectionLength;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    // The drawing point and block name come from the unit line
                                    // chosen above, as in the other add modes.
                                    stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dSelLen, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
                                    stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);
                                }
                                else if (stBraceSetInfoTemp.nIdx - 1 > nSelIdx && stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                {//한쪽 안분리 일때
                                    if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                    {
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                        stBraceSetInfo.bMove = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }
                                }

                                // In this mode every visited entry is written back, including the
                                // new brace. Its final values exist only here, because the earlier
                                // insert stored a plain copy.
                                lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBraceSetInfoTemp;
                            }

                            // After a horizontal insert, the line's vertical braces move one slot
                            // later and are renumbered. Their influence-zone numbers are zeroed as
                            // well.
                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                for (int j = nBraceIdx + nSaleBraceCnt; j < nBraceIdx + stLine.nRealBraceCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = lstBraceSetInfo[j];
                                    stBrace.nIdx += 1;
                                    stBrace.nVerBraceIdx = nVerIdx++;
                                    stBrace.nVerLastNo = 0;
                                    stBrace.nHorLastNo = 0;
                                    stBrace.stInfluZoneInfo.nPrevHorNo = 0;
                                    stBrace.stInfluZoneInfo.nNextHorNo = 0;
                                    stBrace.stInfluZoneInfo.nPrevVerNo = 0;
                                    stBrace.stInfluZoneInfo.nNextVerNo = 0;
                                    lstBraceSetInfo[j] = stBrace;
                                }
                            }

                            // The line's end index is recomputed from its start and the
                            // incremented real count.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.SelectLineFrontBrace)
                        {
                            // SelectLineFrontBrace inserts in front of the selected brace like
                            // PrevLineFrontBrace. The difference is that the new brace sits
                            // dAddBraceDist before the selected brace, instead of at the middle of
                            // the gap.
                            double dSelLen = 0;
                            double dTotLength = 0;
                            double dCorrectionLength = 0;
                            int nUnitLineIdx = 0;

                            int nSaleBraceCnt = 0;

                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // The group is the line's horizontal braces, as in the
                                // front-insert mode. The same dt600 and dt1800 start check
                                // applies.
                                nSaleBraceCnt = stLine.nHorBraceCnt;

                                if (lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt600 || lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 앞에 놓을 수 없습니다!", Constants.strProgramName);
                                    return;
                                }

                                stLine.nHorBraceCnt += 1;
                            }
                            else
                            {
                                // Vertical braces again start after the line's horizontal ones,
                                // and their count is the real count minus the horizontal count.
                                nSaleBraceCnt = stLine.nRealBraceCnt - stLine.nHorBraceCnt;
                                stLine.nVerBraceCnt += 1;
                                nIdx += stLine.nHorBraceCnt;
                            }

                            nSaleBraceCnt += 1;
                            stLine.nRealBraceCnt += 1;
                            stLine.nBraceCnt += 1;

                            // The walk and its mid-loop insert work as in the front-insert mode.
                            // The only difference is how the new brace's gaps are sized.
                            for (int j = 0; j < nSaleBraceCnt; j++)
                            {
                                st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                                stBraceSetInfoTemp = lstBraceSetInfo[nIdx + j];
                                stBraceSetInfoTemp.nIdx = nIdx + j;

                                stBraceSetInfoTemp.nHorLastNo = 0;
                                stBraceSetInfoTemp.nVerLastNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                if (stBraceSetInfoTemp.nIdx == nSelIdx)
                                {
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // Example: a front gap of 3000 and a dAddBraceDist of 1000
                                    // give the new brace a front of 2000 and a back of 1000. The
                                    // selected brace then gets a front of 1000.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx].dFrontDist - dAddBraceDist;
                                    stBraceSetInfoTemp.dBackDist = dAddBraceDist;
                                    stBraceSetInfoTemp.eBraceType = eBraceType;
                                    stBraceSetInfoTemp.bVerticalStart = false;
                                    stBraceSetInfoTemp.bVerticalEnd = false;

                                    // The previous brace in the group shortens its back to the new
                                    // front, unless its end type is not dtNormal.
                                    if (j > 0 && lstBraceSetInfo[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal)
                                    {
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[nSelIdx - 1];
                                        stBraceSetInfo.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                        lstBraceSetInfo[nSelIdx - 1] = stBraceSetInfo;
                                    }

                                }
                                else if (stBraceSetInfoTemp.nIdx - 1 == nSelIdx)
                                {
                                    // The selected brace, now one slot later, takes the new
                                    // brace's back as its front, which equals dAddBraceDist.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                }

                                if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                                }
                                else
                                {
                                    stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                                }

                                if (j == 0 && stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBraceSetInfoTemp.bVerticalStart = true;

                                    if (j + 1 < nSaleBraceCnt)
                                    {
                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx];
                                        stBrace.bVerticalStart = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBrace;
                                    }
                                }

                                if (j == nSaleBraceCnt - 1)
                                {
                                    if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        stBraceSetInfoTemp.bLineLastBrace = true;
                                    }
                                    else
                                    {
                                        stBraceSetInfoTemp.bVerticalEnd = true;

                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBrace.bVerticalEnd = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBrace;
                                    }
                                }

                                // Only the new brace is placed here. Its line distance is the
                                // running sum of the group's fronts, including its own.
                                if (stBraceSetInfoTemp.nIdx == nSelIdx)
                                {
                                    double dTotCorrectionLength = 0;

                                    for (int k = nIdx; k < stBraceSetInfoTemp.nIdx; k++)
                                    {
                                        dTotCorrectionLength += lstBraceSetInfo[k].dFrontDist;
                                    }

                                    dTotCorrectionLength += stBraceSetInfoTemp.dFrontDist;

                                    dSelLen = dTotCorrectionLength;

                                    Point3d pt3dStart = new Point3d();
                                    double dAngle = 0;

                                    double dBaseLineLength = stLine.dLength;

                                    bool bStart = stLine.bStart;
                                    int nUnitLineIdxTemp = i;

                                    double dOffsetNextLineLength = 0;
                                    int nLIdx = i;

                                    if (stLine.bOffsetNextLine)
                                    {
                                        nLIdx = stLine.nOffsetPrevLineIdx;
                                    }

                                    int nLIdxTemp = nLIdx;

                                    bool bOffset = false;

                                    // The offset walk and its piece choice are the same as in the
                                    // other insert modes. Small pieces under 400 get their
                                    // midpoint.
                                    while (stLine.bOffsetNextLine)//offset
                                    {
                                        dOffsetNextLineLength += lstLineInfo[nLIdxTemp].dLength;

                                        if ((int)dOffsetNextLineLength >= (int)dSelLen)
                                        {
                                            if (lstLineInfo[nLIdxTemp].bOffset)
                                            {
                                                if (bStart && lstLineInfo[stLine.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                {
                                                    nUnitLineIdxTemp = nLIdx;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;
                                                    }
                                                }
                                                else if (j == nSaleBraceCnt - 1)
                                                {
                                                    nUnitLineIdxTemp = i;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = 300;
                                                    }
                                                }
                                                else
                                                {
                                                    if (Math.Abs(dSelLen - lstLineInfo[nLIdx].dLength) > Math.Abs(dBaseLineLength - lstLineInfo[i].dLength - dSelLen))
                                                    {
                                                        nUnitLineIdxTemp = i;

                                                        dTotCorrectionLength = 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                    else
                                                    {
                                                        nUnitLineIdxTemp = nLIdx;

                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                }

                                                bOffset = true;
                                                break;
                                            }
                                            else
                                            {
                                                nUnitLineIdxTemp = nLIdxTemp;
                                                dOffsetNextLineLength -= lstLineInfo[nUnitLineIdxTemp].dLength;

                                                break;
                                            }
                                        }

                                        nLIdxTemp++;
                                        dTotCorrectionLength = dSelLen - dOffsetNextLineLength;
                                    }

                                    if (j > 0 & bOffset)
                                    {
                                        stBraceSetInfoTemp.bMove = true;

                                        if (nUnitLineIdxTemp == nLIdx)
                                        {
                                            stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist - (dSelLen - dTotCorrectionLength);
                                            stBraceSetInfoTemp.dBackDist += dSelLen - dTotCorrectionLength;
                                        }
                                        else
                                        {
                                            stBraceSetInfoTemp.dFrontDist += dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                            stBraceSetInfoTemp.dBackDist -= dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                        }

                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfo.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }

                                    // The chosen piece and the distance into it are turned into a
                                    // unit line index and an extra shift.
                                    nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nUnitLineIdxTemp, dTotCorrectionLength, out dTotLength, out dCorrectionLength);

                                    // A failure skips only this entry. Because the insert comes
                                    // later in this iteration, the new brace is then not added,
                                    // although the line counts were already increased.
                                    if (nUnitLineIdx < 0)
                                    {
                                        continue;
                                    }

                                    stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                                    stBraceSetInfoTemp.nLineIdx = nUnitLineIdxTemp;

                                    Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                                    pt3dStart = lineTemp.StartPoint;
                                    dAngle = lineTemp.Angle;
                                    dSelLen = dTotLength;

                                    if (stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                    {//한쪽 안분리 일때
                                        if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                            stBraceSetInfo.bMove = false;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    if ((int)dCorrectionLength != 0)
                                    {
                                        stBraceSetInfoTemp.dFrontDist += dCorrectionLength;
                                        stBraceSetInfoTemp.dBackDist -= dCorrectionLength;

                                        stBraceSetInfoTemp.bMove = true;

                                        if (stBraceSetInfoTemp.nIdx > 0 && !lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bLineLastBrace)
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfo.dBackDist += dCorrectionLength;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dSelLen, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
                                    stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);

                                    // The insert follows the positioning, so the list gets the new
                                    // brace with all of its fields set.
                                    lstBraceSetInfo.Insert(nSelIdx, stBraceSetInfoTemp);
                                }

                                else if (stBraceSetInfoTemp.nIdx > nSelIdx && stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                {//한쪽 안분리 일때
                                    if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                    {
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                        stBraceSetInfo.bMove = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }
                                }

                                // The new brace was already inserted at nSelIdx, so it is excluded
                                // here and the selected brace behind it is not overwritten.
                                if (stBraceSetInfoTemp.nIdx != nSelIdx)
                                {
                                    lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBraceSetInfoTemp;
                                }
                            }

                            // A horizontal insert pushes the line's vertical braces back by one.
                            // They get the next vertical numbers.
                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                for (int j = nBraceIdx + nSaleBraceCnt; j < nBraceIdx + stLine.nRealBraceCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = lstBraceSetInfo[j];
                                    stBrace.nIdx += 1;
                                    stBrace.nVerBraceIdx = nVerIdx++;
                                    stBrace.nVerLastNo = 0;
                                    stBrace.nHorLastNo = 0;
                                    lstBraceSetInfo[j] = stBrace;
                                }
                            }

                            // The end index is recomputed once the new count is final.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.SelectLineLastBrace)
                        {
                            // SelectLineLastBrace adds a brace behind the selected one like
                            // PrevLineLastBrace. Here the new brace sits dAddBraceDist after the
                            // selected brace.
                            double dSelLen = 0;
                            double dTotLength = 0;
                            double dCorrectionLength = 0;
                            int nUnitLineIdx = 0;

                            int nSaleBraceCnt = 0;

                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // This mode walks the line's whole horizontal group, not the
                                // same-direction count used by PrevLineLastBrace.
                                nSaleBraceCnt = stLine.nHorBraceCnt;

                                if (lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt600 || lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 뒤에 놓을 수 없습니다!", Constants.strProgramName);
                                    return;
                                }

                                stLine.nHorBraceCnt += 1;
                            }
                            else
                            {
                                // Vertical braces start after the horizontal ones. The group is
                                // the line's vertical count plus the new entry.
                                nSaleBraceCnt = stLine.nRealBraceCnt - stLine.nHorBraceCnt;
                                stLine.nVerBraceCnt += 1;
                                nIdx += stLine.nHorBraceCnt;
                            }

                            nSaleBraceCnt += 1;
                            stLine.nRealBraceCnt += 1;
                            stLine.nBraceCnt += 1;

                            for (int j = 0; j < nSaleBraceCnt; j++)
                            {
                                st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                                stBraceSetInfoTemp = lstBraceSetInfo[nIdx + j];
                                stBraceSetInfoTemp.nIdx = nIdx + j;

                                stBraceSetInfoTemp.nHorLastNo = 0;
                                stBraceSetInfoTemp.nVerLastNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // On the first visit to the selected slot, a copy is placed right
                                // after it. It is appended when the selected brace is the list's
                                // last entry.
                                if (stBraceSetInfoTemp.nIdx == nSelIdx)
                                {
                                    if (nSelIdx == lstBraceSetInfo.Count - 1)
                                    {
                                        lstBraceSetInfo.Add(stBraceSetInfoTemp);
                                    }
                                    else
                                    {
                                        lstBraceSetInfo.Insert(nSelIdx + 1, stBraceSetInfoTemp);
                                    }

                                    // The selected brace's back gap becomes the requested
                                    // distance. The write-back at the end of the iteration stores
                                    // this value.
                                    stBraceSetInfoTemp.dBackDist = dAddBraceDist;
                                }
                                else if (stBraceSetInfoTemp.nIdx - 1 == nSelIdx)
                                {
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.bVerticalStart = false;
                                    stBraceSetInfoTemp.bVerticalEnd = false;
                                    // The inserted copy becomes the new brace. Example: an
                                    // original back of 3000 and a dAddBraceDist of 1000 give a
                                    // front of 1000 and a back of 2000.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                    stBraceSetInfoTemp.dBackDist = stBraceSetInfoTemp.dBackDist - dAddBraceDist;
                                    stBraceSetInfoTemp.eBraceType = eBraceType;
                                }
                                else if (stBraceSetInfoTemp.nIdx - 2 == nSelIdx)
                                {
                                    // The brace that used to follow the selection now follows the
                                    // new brace, and its front takes the new brace's back.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist;
                                }

                                if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                                }
                                else
                                {
                                    stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                                }

                                if (j == 0 && stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBraceSetInfoTemp.bVerticalStart = true;

                                    // The start flag is cleared on the next list entry only if one
                                    // exists, so the last position in the list is never indexed
                                    // past the end.
                                    if (stBraceSetInfoTemp.nIdx + 1 < lstBraceSetInfo.Count)
                                    {
                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx + 1];
                                        stBrace.bVerticalStart = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx + 1] = stBrace;
                                    }
                                }

                                if (j == nSaleBraceCnt - 1)
                                {
                                    if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        stBraceSetInfoTemp.bLineLastBrace = true;
                                    }
                                    else
                                    {
                                        stBraceSetInfoTemp.bVerticalEnd = true;

                                        st_BRACE_SET_INFO stBrace = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBrace.bVerticalEnd = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBrace;
                                    }
                                }

                                // As in PrevLineLastBrace, the placed entry is the one right after
                                // the selected slot.
                                if (stBraceSetInfoTemp.nIdx - 1 == nSelIdx)
                                {
                                    double dTotCorrectionLength = 0;

                                    for (int k = nIdx; k < stBraceSetInfoTemp.nIdx; k++)
                                    {
                                        dTotCorrectionLength += lstBraceSetInfo[k].dFrontDist;
                                    }

                                    dTotCorrectionLength += stBraceSetInfoTemp.dFrontDist;

                                    dSelLen = dTotCorrectionLength;

                                    Point3d pt3dStart = new Point3d();
                                    double dAngle = 0;

                                    double dBaseLineLength = stLine.dLength;

                                    bool bStart = stLine.bStart;
                                    int nUnitLineIdxTemp = i;

                                    double dOffsetNextLineLength = 0;
                                    int nLIdx = i;

                                    if (stLine.bOffsetNextLine)
                                    {
                                        nLIdx = stLine.nOffsetPrevLineIdx;
                                    }

                                    int nLIdxTemp = nLIdx;

                                    bool bOffset = false;

                                    // The offset walk is the same as in the other insert modes.
                                    // Its result decides the piece and the distance passed to
                                    // GetUnitLineIndex.
                                    while (stLine.bOffsetNextLine)//offset
                                    {
                                        dOffsetNextLineLength += lstLineInfo[nLIdxTemp].dLength;

                                        if ((int)dOffsetNextLineLength >= (int)dSelLen)
                                        {
                                            if (lstLineInfo[nLIdxTemp].bOffset)
                                            {
                                                if (bStart && lstLineInfo[stLine.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                {
                                                    nUnitLineIdxTemp = nLIdx;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;
                                                    }
                                                }
                                                else if (j == nSaleBraceCnt - 1)
                                                {
                                                    nUnitLineIdxTemp = i;

                                                    if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                    {
                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                    }
                                                    else
                                                    {
                                                        dTotCorrectionLength = 300;
                                                    }
                                                }
                                                else
                                                {
                                                    if (Math.Abs(dSelLen - lstLineInfo[nLIdx].dLength) > Math.Abs(dBaseLineLength - lstLineInfo[i].dLength - dSelLen))
                                                    {
                                                        nUnitLineIdxTemp = i;

                                                        dTotCorrectionLength = 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                    else
                                                    {
                                                        nUnitLineIdxTemp = nLIdx;

                                                        dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;

                                                        if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                                        {
                                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                                        }
                                                    }
                                                }

                                                bOffset = true;
                                                break;
                                            }
                                            else
                                            {
                                                nUnitLineIdxTemp = nLIdxTemp;
                                                dOffsetNextLineLength -= lstLineInfo[nUnitLineIdxTemp].dLength;

                                                break;
                                            }
                                        }

                                        nLIdxTemp++;
                                        dTotCorrectionLength = dSelLen - dOffsetNextLineLength;
                                    }

                                    if (j > 0 & bOffset)
                                    {
                                        stBraceSetInfoTemp.bMove = true;

                                        if (nUnitLineIdxTemp == nLIdx)
                                        {
                                            stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist - (dSelLen - dTotCorrectionLength);
                                            stBraceSetInfoTemp.dBackDist += dSelLen - dTotCorrectionLength;
                                        }
                                        else
                                        {
                                            stBraceSetInfoTemp.dFrontDist += dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                            stBraceSetInfoTemp.dBackDist -= dOffsetNextLineLength + dTotCorrectionLength - dSelLen;
                                        }

                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfo.dBackDist = stBraceSetInfoTemp.dFrontDist;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }

                                    nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nUnitLineIdxTemp, dTotCorrectionLength, out dTotLength, out dCorrectionLength);

                                    // A failure continues without a rollback. The earlier copy
                                    // stays in place unpositioned.
                                    if (nUnitLineIdx < 0)
                                    {
                                        continue;
                                    }

                                    stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                                    stBraceSetInfoTemp.nLineIdx = nUnitLineIdxTemp;

                                    Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                                    pt3dStart = lineTemp.StartPoint;
                                    dAngle = lineTemp.Angle;
                                    dSelLen = dTotLength;

                                    if (stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                    {//한쪽 안분리 일때
                                        if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                            stBraceSetInfo.bMove = false;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    if ((int)dCorrectionLength != 0)
                                    {
                                        stBraceSetInfoTemp.dFrontDist += dCorrectionLength;
                                        stBraceSetInfoTemp.dBackDist -= dCorrectionLength;

                                        stBraceSetInfoTemp.bMove = true;

                                        if (stBraceSetInfoTemp.nIdx > 0 && !lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bLineLastBrace)
                                        {
                                            st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                            stBraceSetInfo.dBackDist += dCorrectionLength;
                                            lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                        }
                                    }

                                    stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dSelLen, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
                                    stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);
                                }
                                else if (stBraceSetInfoTemp.nIdx - 1 > nSelIdx && stBraceSetInfoTemp.nIdx > 0 && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].bMove)
                                {//한쪽 안분리 일때
                                    if (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx == stBraceSetInfoTemp.nLineIdx
                                            || (lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx != stBraceSetInfoTemp.nLineIdx
                                            && stLine.bOffsetNextLine && lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].nLineIdx >= stLine.nOffsetPrevLineIdx))
                                    {
                                        st_BRACE_SET_INFO stBraceSetInfo = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1];
                                        stBraceSetInfoTemp.dFrontDist = stBraceSetInfo.dBackDist;
                                        stBraceSetInfo.bMove = false;
                                        lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1] = stBraceSetInfo;
                                    }
                                }

                                // Every visited entry is stored, which is how the new brace's
                                // computed position reaches the list.
                                lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBraceSetInfoTemp;
                            }

                            // Vertical braces after the horizontal group move one slot and are
                            // renumbered when the insert was horizontal.
                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                for (int j = nBraceIdx + nSaleBraceCnt; j < nBraceIdx + stLine.nRealBraceCnt; j++)
                                {
                                    st_BRACE_SET_INFO stBrace = lstBraceSetInfo[j];
                                    stBrace.nIdx += 1;
                                    stBrace.nVerBraceIdx = nVerIdx++;
                                    stBrace.nVerLastNo = 0;
                                    stBrace.nHorLastNo = 0;
                                    lstBraceSetInfo[j] = stBrace;
                                }
                            }

                            // The end index follows from the start index and the updated real
                            // count.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineOnlyOne || nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.SelectLineOnlyOne)
                        {
                            // PrevLineOnlyOne and SelectLineOnlyOne put a new end brace before the
                            // line's first brace. The distance is fixed: Global.dHorDist or
                            // Global.dNearDist from the line start.
                            if(eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // If the line's first brace already has a dt600 or dt1800 start
                                // type, there is already an end brace there. The method warns and
                                // returns.
                                if (lstBraceSetInfo[nIdx].eStartDistType == e_DIST_TYPE.dt600 || lstBraceSetInfo[nIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대가 이미 있습니다!", Constants.strProgramName);
                                    return;
                                }
                            }

                            // For the second piece of an offset pair, placement uses the pair's
                            // first piece, because the new brace goes at the front.
                            if (lstLineInfo[nLineIdx].bOffsetNextLine)
                            {
                                nLineIdx = lstLineInfo[nLineIdx].nOffsetPrevLineIdx;
                            }

                            double dCorrectionLength = 0;
                            double dTotLength = 0;
                            double dAdjustLength = 0;
                            int nUnitLineIdx = 0;

                            // The walk covers the horizontal group plus the new entry, whatever
                            // the brace type. Only nRealBraceCnt and nBraceCnt are raised in this
                            // branch.
                            int nSaleBraceCnt = stLine.nHorBraceCnt;

                            nSaleBraceCnt += 1;
                            stLine.nRealBraceCnt += 1;
                            stLine.nBraceCnt += 1;

                            // The new brace is inserted at nIdx on the first pass, so the second
                            // pass reads the old first brace one slot later.
                            for (int j = 0; j < nSaleBraceCnt; j++)
                            {
                                st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                                stBraceSetInfoTemp = lstBraceSetInfo[nIdx + j];
                                stBraceSetInfoTemp.nIdx = nIdx + j;

                                stBraceSetInfoTemp.nHorLastNo = 0;
                                stBraceSetInfoTemp.nVerLastNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // On the first pass, the copy of the line's first brace is turned
                                // into the new end brace.
                                if (j == 0)
                                {
                                    // PrevLineOnlyOne uses Global.dHorDist with dt1800.
                                    // SelectLineOnlyOne uses Global.dNearDist with dt600.
                                    if(nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineOnlyOne)
                                    {
                                        dCorrectionLength = Global.dHorDist;
                                        stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dt1800;
                                    }
                                    else
                                    {
                                        dCorrectionLength = Global.dNearDist;
                                        stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dt600;

                                        // When a previous line exists and its last brace is a
                                        // vertical brace that ends its run, that end flag is
                                        // cleared.
                                        if (!stLine.bStart && nIdx - 1 > -1)
                                        {
                                            st_BRACE_SET_INFO stBrace = lstBraceSetInfo[nIdx - 1];

                                            if(stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace && stBrace.bVerticalEnd)
                                            {
                                                stBrace.bVerticalEnd = false;
                                                lstBraceSetInfo[nIdx - 1] = stBrace;
                                            }
                                        }
                                    }
                                    
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // The new brace sits the correction distance from the start.
                                    // The old first brace's front gap is split: if it was 4000 and
                                    // the correction is d, the back becomes 4000 - d.
                                    stBraceSetInfoTemp.dFrontDist = dCorrectionLength;
                                    stBraceSetInfoTemp.dBackDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx].dFrontDist - dCorrectionLength;


                                    stBraceSetInfoTemp.eBraceType = eBraceType;
                                    stBraceSetInfoTemp.bVerticalStart = false;
                                    stBraceSetInfoTemp.bVerticalEnd = false;
                                }
                                else if (j == 1)
                                {
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // On the second pass, the old first brace takes the new
                                    // brace's back as its front. The new brace already sits at
                                    // nIdx.
                                    stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[nIdx].dBackDist;
                                }

                                // Numbering uses the entry's own, already updated type, so the new
                                // brace is numbered as the requested type.
                                if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                                }
                                else if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                                }

                                // Only the last entry walked is marked as the line's last brace.
                                // Each other visited entry has the flag cleared.
                                if (j == nSaleBraceCnt - 1)
                                {
                                    stBraceSetInfoTemp.bLineLastBrace = true;
                                }
                                else
                                {
                                    stBraceSetInfoTemp.bLineLastBrace = false;
                                }

                                // Only the new brace, at nIdx, is positioned and inserted.
                                if (stBraceSetInfoTemp.nIdx == nIdx)
                                {
                                    double dFrontDist = stBraceSetInfoTemp.dFrontDist;

                                    // A front too close to the line end is pulled back to 150
                                    // before the end. Example: length 1500 and front 1400 give
                                    // 1500 ≤ 1550, so the front becomes 1350 and the back grows by
                                    // 50.
                                    if((int)(lstLineInfo[nLineIdx].dLength) <= dFrontDist + 150)
                                    {
                                        dFrontDist = lstLineInfo[nLineIdx].dLength - 150;

                                        stBraceSetInfoTemp.dBackDist += (stBraceSetInfoTemp.dFrontDist - dFrontDist);
                                        stBraceSetInfoTemp.dFrontDist = dFrontDist;                                        
                                    }

                                    // The front distance is used directly along the chosen line.
                                    // Unlike the insert modes, this mode does no offset walk.
                                    nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nLineIdx, dFrontDist, out dTotLength, out dAdjustLength);

                                    // On failure nothing is inserted for this pass. The next pass
                                    // then reads the entry after the old first brace.
                                    if (nUnitLineIdx < 0)
                                    {
                                        continue;
                                    }

                                    stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                                    stBraceSetInfoTemp.nLineIdx = nLineIdx;

                                    Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                                    Point3d pt3dTemp = lineTemp.StartPoint;
                                    double dAngle = lineTemp.Angle;
                                    dCorrectionLength = dTotLength;

                                    stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dCorrectionLength, pt3dTemp, e_BRACE_TERMINAL_POSITION.start);
                                    stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);
                                    // The insert puts the new end brace first in the line's range
                                    // and pushes the old first brace one slot later.
                                    lstBraceSetInfo.Insert(nIdx, stBraceSetInfoTemp);
                                }
                                else
                                {
                                    // Entries other than the new brace are written back in place
                                    // at their positions.
                                    lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBraceSetInfoTemp;
                                }
                            }

                            // The end index grows with the real count, because the new brace
                            // joined the line's range.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevPrevLineOnlyOne || nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.NextLineOnlyOne)
                        {
                            // PrevPrevLineOnlyOne and NextLineOnlyOne put a new end brace after
                            // the last horizontal brace. It sits the fixed distance before the
                            // line's end.
                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // The last horizontal brace is nIdx plus the horizontal count
                                // minus one. If its end type is dt600 or dt1800, an end brace
                                // already exists and the method stops.
                                int nSttSameDirIdx = nIdx + stLine.nHorBraceCnt - 1;

                                if (lstBraceSetInfo[nSttSameDirIdx].eEndDistType == e_DIST_TYPE.dt600 || lstBraceSetInfo[nSttSameDirIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대가 이미 있습니다!", Constants.strProgramName);
                                    return;
                                }
                            }

                            // For the first piece of an offset pair, placement moves to its linked
                            // next piece, which is the target line chosen at the start.
                            if (lstLineInfo[nLineIdx].bOffsetPrevLine)
                            {
                                nLineIdx = nOffsetIdx;
                            }

                            double dCorrectionLength = 0;
                            double dTotLength = 0;
                            double dAdjustLength = 0;
                            int nUnitLineIdx = 0;

                            // The walk covers the horizontal group plus one, because the new brace
                            // is appended as the last entry of that group.
                            int nSaleBraceCnt = stLine.nHorBraceCnt;

                            nSaleBraceCnt += 1;
                            stLine.nRealBraceCnt += 1;
                            stLine.nBraceCnt += 1;

                            // PrevPrevLineOnlyOne keeps Global.dHorDist from the end, and
                            // NextLineOnlyOne keeps Global.dNearDist.
                            if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevPrevLineOnlyOne)
                            {
                                dCorrectionLength = Global.dHorDist;
                            }
                            else
                            {
                                dCorrectionLength = Global.dNearDist;
                            }

                            // The second-to-last pass duplicates the old last brace. The last pass
                            // turns that duplicate into the new end brace.
                            for (int j = 0; j < nSaleBraceCnt; j++)
                            {
                                st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                                stBraceSetInfoTemp = lstBraceSetInfo[nIdx + j];
                                stBraceSetInfoTemp.nIdx = nIdx + j;

                                stBraceSetInfoTemp.nHorLastNo = 0;
                                stBraceSetInfoTemp.nVerLastNo = 0;
                                stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // The last pass reads the duplicate inserted in the pass before.
                                // It is the new brace.
                                if (j == nSaleBraceCnt - 1)  //단부버팀대
                                {
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;

                                    // dt1800 goes with the Global.dHorDist placement and dt600
                                    // with the Global.dNearDist placement.
                                    if(nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevPrevLineOnlyOne)
                                    {                                       
                                        stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dt1800;
                                    }
                                    else
                                    {
                                        stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dt600;

                                        // This finds the next vertical run start after the line's
                                        // last brace. A result of 0 after the +1 fails the > 0
                                        // test, so nothing is touched then.
                                        int nNextSttSameTypeidx = GetNextBraceIdx(e_BRACE_TYPE.VerticalBrace, stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1, null) + 1;

                                        if (!stLine.bEnd && nNextSttSameTypeidx > 0 && nNextSttSameTypeidx < lstBraceSetInfo.Count)
                                        {
                                            st_BRACE_SET_INFO stBrace = lstBraceSetInfo[nNextSttSameTypeidx];

                                            // A vertical run that starts right after the new dt600
                                            // brace loses its bVerticalStart flag.
                                            if (stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace && stBrace.bVerticalStart)
                                            {
                                                stBrace.bVerticalStart = false;
                                                lstBraceSetInfo[nNextSttSameTypeidx] = stBrace;
                                            }
                                        }
                                    }            
                                    
                                    // The duplicate still holds the old last brace's full back.
                                    // Example: a back of 5000 and a correction d give a front of
                                    // 5000 - d and a back of d.
                                    stBraceSetInfoTemp.dFrontDist = stBraceSetInfoTemp.dBackDist - dCorrectionLength;
                                    stBraceSetInfoTemp.dBackDist = dCorrectionLength;

                                    stBraceSetInfoTemp.eBraceType = eBraceType;
                                    stBraceSetInfoTemp.bVerticalStart = false;
                                    stBraceSetInfoTemp.bVerticalEnd = false;                                    
                                }
                                else if (j == nSaleBraceCnt - 2) //단부버팀대 앞에
                                {
                                    // The duplicate is placed directly after the old last brace,
                                    // or appended if that brace ends the list, so the next pass
                                    // picks it up.
                                    if (stBraceSetInfoTemp.nIdx == lstBraceSetInfo.Count - 1)
                                    {
                                        lstBraceSetInfo.Add(stBraceSetInfoTemp);
                                    }
                                    else
                                    {
                                        lstBraceSetInfo.Insert(stBraceSetInfoTemp.nIdx + 1, stBraceSetInfoTemp);
                                    }

                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // The old last brace keeps its position. Only its back shrinks
                                    // by the correction, to match the new brace's front.
                                    stBraceSetInfoTemp.dBackDist -= dCorrectionLength;
                                }

                                if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                                }
                                else if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                                }

                                // bLineLastBrace moves to the new brace. The earlier entries have
                                // it cleared as the walk passes them.
                                if (j == nSaleBraceCnt - 1)
                                {
                                    stBraceSetInfoTemp.bLineLastBrace = true;
                                }
                                else
                                {
                                    stBraceSetInfoTemp.bLineLastBrace = false;
                                }

                                // Only the new last entry is placed on the drawing.
                                if (stBraceSetInfoTemp.nIdx == nIdx + nSaleBraceCnt - 1)
                                {
                                    double dTotCorrectionLength = 0;

                                    Point3d pt3dTemp = new Point3d();
                                    double dAngle = 0;

                                    // Its distance along the line is the sum of the group's fronts
                                    // plus its own.
                                    for (int k = nIdx; k < stBraceSetInfoTemp.nIdx; k++)
                                    {
                                        dTotCorrectionLength += lstBraceSetInfo[k].dFrontDist;
                                    }

                                    dTotCorrectionLength += stBraceSetInfoTemp.dFrontDist;

                                    // When the line is no longer than the correction plus 150, the
                                    // position becomes 150 along the line, the back becomes 150
                                    // and the front is the previous back minus 150.
                                    if ((int)(lstLineInfo[nLineIdx].dLength) <= dCorrectionLength + 150)
                                    {
                                        dTotCorrectionLength = 150;

                                        stBraceSetInfoTemp.dFrontDist = lstBraceSetInfo[stBraceSetInfoTemp.nIdx - 1].dBackDist - dTotCorrectionLength;
                                        stBraceSetInfoTemp.dBackDist = 150;
                                    }

                                    // The distance is used directly on the chosen line. No offset
                                    // walk is done in this mode.
                                    nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nLineIdx, dTotCorrectionLength, out dTotLength, out dAdjustLength);

                                    if (nUnitLineIdx < 0)
                                    {
                                        continue;
                                    }

                                    stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                                    stBraceSetInfoTemp.nLineIdx = nLineIdx;

                                    Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                                    pt3dTemp = lineTemp.StartPoint;
                                    dAngle = lineTemp.Angle;
                                    dCorrectionLength = dTotLength;

                                    stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dCorrectionLength, pt3dTemp, e_BRACE_TERMINAL_POSITION.start);
                                    stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);
                                }

                                // Every visited entry is stored, including the new one. A failed
                                // GetUnitLineIndex skips this store for that entry.
                                lstBraceSetInfo[stBraceSetInfoTemp.nIdx] = stBraceSetInfoTemp;
                            }
                            // The line's end index is rebuilt after the append.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineAbsent ||
                            nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.NextLineAbsent)
                        {
                            // The Absent modes add one brace centred on the line before or after
                            // the selected one. That line may have had no braces.
                            double dSelLen = 0;
                            double dTotLength = 0;
                            double dCorrectionLength = 0;
                            int nUnitLineIdx = 0;

                            // The neighbour's current real count decides whether a vertical brace
                            // is appended to its existing range or placed at the border with the
                            // base line.
                            int nRealBraceCnt = stLine.nRealBraceCnt;
                            int nBaseLineIdx = nLineIdx;

                            // The base line is the selected line, or its offset partner when the
                            // selected line is a first piece. Its range fixes where the new entry
                            // goes.
                            if (lstLineInfo[nLineIdx].bOffsetPrevLine)
                            {
                                nBaseLineIdx = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
                            }

                            if (eBraceType == e_BRACE_TYPE.HorizontalBrace)
                            {
                                // For the previous line, the new brace goes right before the base
                                // line's first brace. For the next line, it goes right after the
                                // base line's last brace.
                                if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineAbsent)
                                {
                                    nIdx = lstLineInfo[nBaseLineIdx].nBraceStartIdx;
                                }
                                else
                                {
                                    nIdx = lstLineInfo[nBaseLineIdx].nBraceEndIdx + 1;
                                }

                                // The neighbour's range now starts at the new slot.
                                stLine.nBraceStartIdx = nIdx;
                                stLine.nHorBraceCnt += 1;
                            }
                            else
                            {
                                // A neighbour that already has braces gets the vertical brace
                                // after its current end.
                                if (nRealBraceCnt > 0)
                                {
                                    nIdx = stLine.nBraceEndIdx + 1;
                                }
                                else if (nAddMode == (int)e_BRACE_NEXT_ADDITION_MODE.PrevLineAbsent)
                                {
                                    nIdx = lstLineInfo[nBaseLineIdx].nBraceStartIdx;
                                }
                                else
                                {
                                    nIdx = lstLineInfo[nBaseLineIdx].nBraceEndIdx + 1;
                                }

                                stLine.nBraceStartIdx = nIdx;
                                stLine.nVerBraceCnt += 1;
                            }

                            // The neighbour gains one real brace and is no longer flagged
                            // bExceptBrace.
                            nRealBraceCnt += 1;
                            stLine.nRealBraceCnt = nRealBraceCnt;
                            stLine.nBraceCnt += 1;
                            stLine.bExceptBrace = false;

                            st_BRACE_SET_INFO stBraceSetInfoTemp = new st_BRACE_SET_INFO();

                            // The selected brace serves as the template. Fields that are not set
                            // below keep its values.
                            stBraceSetInfoTemp = lstBraceSetInfo[nSelIdx];
                            stBraceSetInfoTemp.nIdx = nIdx;

                            stBraceSetInfoTemp.nHorLastNo = 0;
                            stBraceSetInfoTemp.nVerLastNo = 0;
                            stBraceSetInfoTemp.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                            // The previous and next line indexes are only read when the line is
                            // not a run start or run end, so they stay inside the list.
                            int nPrevLineIdx = i - 1;
                            int nNextLineIdx = i + 1;

                            // By default the brace is centred, and both of its gap types are
                            // dtCenter.
                            stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtCenter;
                            stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtCenter;

                            if (!stLine.bStart)
                            {
                                // A dt600 end on the previous line, or a valve or near start whose
                                // first brace has a back gap within Constants.nStandardNearDist,
                                // turns the start type into dtNormal.
                                if (lstLineInfo[nPrevLineIdx].eEndDistType == e_DIST_TYPE.dt600
                                    || ((lstLineInfo[nPrevLineIdx].bValveStart || lstLineInfo[nPrevLineIdx].bNearStart)
                                    && lstBraceSetInfo[lstLineInfo[nPrevLineIdx].nBraceStartIdx].dBackDist <= Constants.nStandardNearDist))
                                {
                                    stBraceSetInfoTemp.eStartDistType = e_DIST_TYPE.dtNormal;
                                }
                            }

                            // A dt600 start on the next line turns the end type into dtNormal.
                            if (!stLine.bEnd && lstLineInfo[nNextLineIdx].eStartDistType == e_DIST_TYPE.dt600)
                            {
                                stBraceSetInfoTemp.eEndDistType = e_DIST_TYPE.dtNormal;
                            }

                            // Both gaps are half of the neighbour's length or offset total.
                            // Example: 4000 gives 2000 + dMinMove on each side.
                            stBraceSetInfoTemp.dFrontDist = dLineLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                            stBraceSetInfoTemp.dBackDist = dLineLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001

                            stBraceSetInfoTemp.eBraceType = eBraceType;
                            stBraceSetInfoTemp.bVerticalStart = false;
                            stBraceSetInfoTemp.bVerticalEnd = false;
                            stBraceSetInfoTemp.bLineLastBrace = true;

                            // The neighbour line itself is marked as centred at both ends.
                            stLine.eStartDistType = e_DIST_TYPE.dtCenter;
                            stLine.eEndDistType = e_DIST_TYPE.dtCenter;

                            // A four-way brace takes a number in both the horizontal and the
                            // vertical sequence.
                            if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.HorizontalBrace || stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                stBraceSetInfoTemp.nHorBraceIdx = nHorIdx++;
                            }

                            if (stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.VerticalBrace || stBraceSetInfoTemp.eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                stBraceSetInfoTemp.nVerBraceIdx = nVerIdx++;
                            }

                            // The centre distance is the starting point for the offset walk.
                            double dTotCorrectionLength = stBraceSetInfoTemp.dFrontDist;
                            dSelLen = dTotCorrectionLength;

                            Point3d pt3dStart = new Point3d();
                            double dAngle = 0;

                            double dBaseLineLength = stLine.dLength;

                            int nUnitLineIdxTemp = i;

                            double dOffsetNextLineLength = 0;
                            int nLIdx = i;

                            if (stLine.bOffsetNextLine)
                            {
                                nLIdx = stLine.nOffsetPrevLineIdx;
                            }

                            int nLIdxTemp = nLIdx;

                            // The walk adds chain pieces until it reaches the centre. It has no
                            // start-line or last-brace cases and does not reshape gaps afterwards.
                            while (stLine.bOffsetNextLine)//offset
                            {
                                dOffsetNextLineLength += lstLineInfo[nLIdxTemp].dLength;

                                if ((int)dOffsetNextLineLength >= (int)dSelLen)
                                {
                                    if (lstLineInfo[nLIdxTemp].bOffset)
                                    {
                                        // The nearer straight side takes the brace: 300 into line
                                        // i, or its length minus 300 on the first piece, with
                                        // midpoints for pieces under 400.
                                        if (Math.Abs(dSelLen - lstLineInfo[nLIdx].dLength) > Math.Abs(dBaseLineLength - lstLineInfo[i].dLength - dSelLen))
                                        {
                                            nUnitLineIdxTemp = i;

                                            dTotCorrectionLength = 300;

                                            if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                            {
                                                dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                            }
                                        }
                                        else
                                        {
                                            nUnitLineIdxTemp = nLIdx;

                                            dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength - 300;

                                            if ((int)lstLineInfo[nUnitLineIdxTemp].dLength < 400)
                                            {
                                                dTotCorrectionLength = lstLineInfo[nUnitLineIdxTemp].dLength / 2 + Constants.dMinMove; // 솟수 오차 처리 추가 0.001
                                            }
                                        }

                                        break;
                                    }
                                    else
                                    {
                                        // A straight piece keeps the brace at the distance into it
                                        // recorded by the previous pass.
                                        nUnitLineIdxTemp = nLIdxTemp;
                                        dOffsetNextLineLength -= lstLineInfo[nUnitLineIdxTemp].dLength;

                                        break;
                                    }
                                }

                                nLIdxTemp++;
                                dTotCorrectionLength = dSelLen - dOffsetNextLineLength;
                            }

                            // The chosen piece and distance give the unit line and any extra
                            // shift.
                            nUnitLineIdx = GetUnitLineIndex(stBraceSetInfoTemp, nUnitLineIdxTemp, dTotCorrectionLength, out dTotLength, out dCorrectionLength);

                            // A failure returns before the insert, so no brace is added and the
                            // save and redraw are skipped.
                            if (nUnitLineIdx < 0)
                            {
                                return;
                            }

                            stBraceSetInfoTemp.nUnitLineIdx = nUnitLineIdx;
                            stBraceSetInfoTemp.nLineIdx = nUnitLineIdxTemp;

                            Line lineTemp = lstUnitLineInfo[nUnitLineIdx].line;

                            pt3dStart = lineTemp.StartPoint;
                            dAngle = lineTemp.Angle;
                            dSelLen = dTotLength;

                            // Shifts of at least 1 in size move the single brace. There is no
                            // neighbour in its group whose gap would need updating.
                            if ((int)dCorrectionLength != 0)
                            {
                                stBraceSetInfoTemp.dFrontDist += dCorrectionLength;
                                stBraceSetInfoTemp.dBackDist -= dCorrectionLength;
                            }

                            stBraceSetInfoTemp.pt3dBrace = GetSettingPosition(dAngle, dSelLen, pt3dStart, e_BRACE_TERMINAL_POSITION.start);
                            stBraceSetInfoTemp.strBraceName = GetBraceDir(lstUnitLineInfo[nUnitLineIdx].strLayer, stBraceSetInfoTemp.eBraceType, dAngle, out stBraceSetInfoTemp.dBraceAngle, out stBraceSetInfoTemp.strCaliber);

                            // An index equal to Count appends the brace. Any other index inserts
                            // it at the computed slot.
                            if (stBraceSetInfoTemp.nIdx == lstBraceSetInfo.Count)
                            {
                                lstBraceSetInfo.Add(stBraceSetInfoTemp);
                            }
                            else
                            {
                                lstBraceSetInfo.Insert(nIdx, stBraceSetInfoTemp);
                            }

                            // The end index follows from the new start and the real count.
                            stLine.nBraceEndIdx = stLine.nBraceStartIdx + stLine.nRealBraceCnt - 1;
                        }

                        // The target line's edited counts and range are stored once, after its
                        // mode branch.
                        lstLineInfo[i] = stLine;
                    }
                    else if (i > nOffsetIdx)
                    {
                        // Exactly one brace was inserted at or before these ranges, so both ends
                        // move by one. Example: 20 to 24 becomes 21 to 25.
                        stLine.nBraceStartIdx++;
                        stLine.nBraceEndIdx++;
                        lstLineInfo[i] = stLine;
                    }
                }


                // Braces after the target line's new end are renumbered by position, and the
                // running counters continue from the edited group.
                for (int i = lstLineInfo[nOffsetIdx].nBraceEndIdx + 1; i < lstBraceSetInfo.Count; i++)
                {
                    st_BRACE_SET_INFO stBrace = new st_BRACE_SET_INFO();
                    stBrace = lstBraceSetInfo[i];

                    // Branch braces are skipped and keep their stored index and numbers.
                    if (!stBrace.bBranchBrace)
                    {
                        // nIdx is set to the list position, which absorbs the one-slot shift from
                        // the insert.
                        stBrace.nIdx = i;

                        if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                        {
                            stBrace.nHorBraceIdx = nHorIdx++;
                        }
                        else if(stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace)
                        {
                            stBrace.nVerBraceIdx = nVerIdx++;
                        }

                        stBrace.nHorLastNo = 0;
                        stBrace.stInfluZoneInfo.nPrevHorNo = 0;
                        stBrace.stInfluZoneInfo.nNextHorNo = 0;

                        stBrace.nVerLastNo = 0;
                        stBrace.stInfluZoneInfo.nPrevVerNo = 0;
                        stBrace.stInfluZoneInfo.nNextVerNo = 0;
                        // The fresh influence zone replaces the individually zeroed numbers, so
                        // every field returns to its default.
                        stBrace.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                        lstBraceSetInfo[i] = stBrace;
                    }
                }
            }

            // The dictionary already refers to this list. The assignment keeps it pointing at the
            // edited list.
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                _dicTotBrace[strAreaName] = lstBraceSetInfo;
            }

            // A normal add first clears the area's related brace objects, so that DrawBrace can
            // redraw them without duplicates.
            if (!bReset)
            {
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }

            // The braces are drawn from the updated lists.
            DrawBrace(bReset, false);

            if (!bReset)
            {
                // With no active document, the method returns before the regen.
                Document acDoc = Application.DocumentManager.MdiActiveDocument;

                if (acDoc == null)
                {
                    return;
                }

                // A regen refreshes the display after a normal add. Reset runs leave it to their
                // caller.
                acDoc.Editor.Regen();
            }
        }
    }
}
