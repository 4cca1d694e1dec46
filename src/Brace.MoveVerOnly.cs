/*
 * Moves a selected brace of an area from its pipe line to another line in two steps:
 * MoveBraceSelLineVerOnly collects the places the brace could go, and MoveOKVerOnly applies the
 * one the user picked. The first method reads the area's brace, line and unit-line lists from
 * _dicTotBrace, _dicTotLineInfo and _dicTotUnitLine. It builds st_MOVELINE_INFO candidates on
 * neighbouring, crossing and biting lines whose caliber is at least the maximum unit-line caliber
 * of a reference line (nFront), inserts a selection symbol at each candidate point and keeps the
 * list in _listMoveLine. The second method must run after it: it matches the clicked symbol
 * against _listMoveLine, detaches the brace from its source line, records it on the destination
 * line, renumbers each line's brace index range and redraws. _listMoveLine is the state carried
 * between the two calls, and both methods clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.ApplicationServices;

using MessageBox = System.Windows.Forms.MessageBox;

namespace Elletro
{
    partial class Brace
    {
        #region 이동
 
        /// <summary>
        /// 선택된 구간에서 배관 이동으로 관경을 맞출 때 사용하는 함수
        /// </summary>
        /// <param name="dicArea"></param>
        /// <param name="strAreaName"></param>
        public void MoveOKVerOnly(Dictionary<string, st_AREA> dicArea, string strAreaName)
        {
            // Reads the position of the selected line-symbol block into ptClick; the block is
            // expected to be one of the symbols inserted by MoveBraceSelLineVerOnly.
            MyCommands cmd = new MyCommands();
            Point3d ptClick = new Point3d();
            cmd.GetSelectedObjectPosition(e_BLOCK_TYPE.selLineSymbol, out ptClick);

            // The clicked point is compared with each candidate's ptDestPos, passing 0 as
            // IsEqualToPoint's third argument, and the first match is taken, so candidates at the
            // same point resolve to the earlier one in list order.
            bool bFind = false;
            st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
            for (int i = 0; i < _listMoveLine.Count; i++)
            {
                if (IsEqualToPoint(ptClick, _listMoveLine[i].ptDestPos, 0) == true)
                {
                    bFind = true;
                    moveLine = _listMoveLine[i];
                    break;
                }
            }

            // The candidate list is dropped whether or not a match was found. A click that misses
            // every symbol ends the move, and a new MoveBraceSelLineVerOnly search is needed
            // before another attempt; the brace indices stored in the candidates would also stop
            // matching once RemoveAt shifts the brace list below.
            _listMoveLine.Clear();

            if (bFind == false)
            {
                return;
            }

            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();
            // Without a brace list for the area nothing is changed; the line and unit-line lists
            // fall back to new empty lists when the area has no entry for them.
            if (_dicTotBrace.ContainsKey(strAreaName) == false)
            {
                return;
            }
            List<st_BRACE_SET_INFO> listTotBrace = _dicTotBrace[strAreaName];
            List<st_LINE_INFO> listTotLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();
            if (_dicTotLineInfo.ContainsKey(strAreaName) == true)
            {
                listTotLineInfo = _dicTotLineInfo[strAreaName];
            }
            if (_dicTotUnitLine.ContainsKey(strAreaName) == true)
            {
                listTotUnitLine = _dicTotUnitLine[strAreaName];
            }
            // moveLine.nLineIdx is the brace's source line and nSelBraceIdx its index in the
            // area's brace list, both recorded when the candidate was built.
            int nLineIdx = moveLine.nLineIdx;
            st_LINE_INFO lineInfo = listTotLineInfo[nLineIdx];
           st_BRACE_SET_INFO braceInfo = listTotBrace[moveLine.nSelBraceIdx];

            // The brace is detached from its source line according to how it was attached: a dt600
            // start or end distance is reset to dt0 with distance 0, otherwise a cross-line
            // attachment is removed from the line's cross list. Only one branch runs, with start
            // checked first.
            if (braceInfo.eStartDistType == e_DIST_TYPE.dt600)
            {
                lineInfo.eStartDistType = e_DIST_TYPE.dt0;
                lineInfo.dStartDist = 0;
                // The reset start is stored at once because the counts decremented below may
                // belong to a different line: when the source line is flagged bOffsetPrevLine,
                // nLineIdx moves to its nOffsetNextLineIdx and the decrement lands there instead.
                listTotLineInfo[nLineIdx] = lineInfo;
                if (listTotLineInfo[nLineIdx].bOffsetPrevLine == true)
                {
                    nLineIdx = listTotLineInfo[nLineIdx].nOffsetNextLineIdx;
                    lineInfo = listTotLineInfo[nLineIdx];
                }
            }
            else if (braceInfo.eEndDistType == e_DIST_TYPE.dt600)
            {
                // For an end attachment the reset stays in lineInfo and is written back together
                // with the count change below.
                lineInfo.eEndDistType = e_DIST_TYPE.dt0;
                lineInfo.dEndDist = 0;
            }
            else if (braceInfo.bFrontCrossLine == true || braceInfo.bBackCrossLine == true)
            {
                if (lineInfo.listCrossLineBraceInfo != null)
                {                    
                    // The entry to remove is the one whose point matches the brace's point in the
                    // source line's cross list.
                    for (int k = 0; k < lineInfo.listCrossLineBraceInfo.Count; k++)
                    {
                        if (IsEqualToPoint(braceInfo.pt3dBrace, lineInfo.listCrossLineBraceInfo[k].ptBrace, 0) == true)
                        {
                            lineInfo.listCrossLineBraceInfo.RemoveAt(k);
                            break;
                        }
                    }
                }
            }
            // Both counters drop by one on the source line (or the offset line chosen above), then
            // the brace is removed from the area's list; every brace after nSelBraceIdx moves down
            // one position, which the range renumbering below follows.
            lineInfo.nBraceCnt--;
            lineInfo.nRealBraceCnt--;
            listTotLineInfo[nLineIdx] = lineInfo;
            listTotBrace.RemoveAt(moveLine.nSelBraceIdx);
            // The destination line is read after the source line was written back, so when both
            // indices name the same line the edits of both are kept.
            st_LINE_INFO destLine = listTotLineInfo[moveLine.nDestLineIdx];
            // Near-line and bite-line candidates attach the brace through a dt600 distance at the
            // chosen terminal, with moveLine.dDist as the distance from that terminal; a bite line
            // also records the crossing distances and the line and unit line it crosses.
            if (moveLine.bNearLine == true || moveLine.bBiteLine == true)
            {
                if (moveLine.eDestTerminal == e_BRACE_TERMINAL_POSITION.start)
                {
                    destLine.eStartDistType = e_DIST_TYPE.dt600;
                    destLine.dStartDist = moveLine.dDist;
                }
                else
                {
                    destLine.eEndDistType = e_DIST_TYPE.dt600;
                    destLine.dEndDist = moveLine.dDist;
                }
                if (moveLine.bBiteLine == true)
                {
                    destLine.dDistFromCrossLineStart = moveLine.dDistFromStart;
                    destLine.dDistFromCrossLineEnd = moveLine.dDistFromEnd;
                    destLine.nCrossLineIdx = moveLine.nInfluLineIdx;
                    destLine.nCrossUnitIdx = moveLine.nCrossUnitLineIdx;    
                }
            }
            else if (moveLine.bCrossLine == true)
            {
                // A cross-line candidate becomes a new st_CROSSLINE_BRACE_INFO entry carrying the
                // crossing point, the arrow position as ptBrace, and the Front or Back side chosen
                // by MoveBraceSelLineVerOnly.
                st_CROSSLINE_BRACE_INFO tmp= new st_CROSSLINE_BRACE_INFO();
                tmp.dDist = moveLine.dDist;
                // bCrossPointStart mirrors the candidate's terminal: true for start, false for
                // end.
                if (moveLine.eDestTerminal == e_BRACE_TERMINAL_POSITION.start)
                {
                    tmp.bCrossPointStart = true;
                }
                else
                {
                    tmp.bCrossPointStart = false;
                }
                // The entry's nLineIdx is the destination line itself, while nCrossLineIdx is the
                // reference line the candidate was built against.
                tmp.nCrossLineIdx = moveLine.nInfluLineIdx;
                tmp.nUnitLineIdx = moveLine.nCrossUnitLineIdx;
                tmp.nLineIdx = moveLine.nDestLineIdx;
                tmp.ptCrossLine = moveLine.ptCrossLine;
                tmp.ptBrace = moveLine.ptDestPos;
                tmp.eCrossLinePosition = moveLine.eDestDir;


                if (destLine.listCrossLineBraceInfo != null)
                {
                    // The cross list is kept ordered by dDist: the new entry goes before the first
                    // entry with a larger dDist and after any with an equal one. Example: existing
                    // distances 100 and 300 with a new 200 give index 1 and the order 100, 200,
                    // 300; a new 400 finds no larger entry and is appended.
                    int nSelDist = -1;
                    for (int i = 0; i < destLine.listCrossLineBraceInfo.Count; i++)
                    {
                        if (destLine.listCrossLineBraceInfo[i].dDist > moveLine.dDist)
                        {
                            nSelDist = i;
                            break;
                        }
                    }

                    if (nSelDist > -1)
                    {
                        destLine.listCrossLineBraceInfo.Insert(nSelDist, tmp);
                    }
                    else
                    {
                        destLine.listCrossLineBraceInfo.Add(tmp);
                    }
                }
                else
                {
                    // A line with no cross list yet gets a new one holding only this entry.
                    destLine.listCrossLineBraceInfo = new List<st_CROSSLINE_BRACE_INFO>();
                    destLine.listCrossLineBraceInfo.Add(tmp);
                }
            }
            // The destination line is stored back after every branch, including when none of the
            // three candidate kinds applied and destLine is unchanged.
            listTotLineInfo[moveLine.nDestLineIdx] = destLine;
            int nOldCnt = 0;

            // Each line's brace index range is rebuilt as a running total over the lines in list
            // order, keeping the ranges contiguous after the removal. Lines with nRealBraceCnt 0
            // are skipped and keep whatever range they had. Example: counts 2, 0, 3 give ranges
            // 0-1, untouched, and 2-4.
            for (int j = 0; j < listTotLineInfo.Count; j++)
            {
                lineInfo = listTotLineInfo[j];
                if (lineInfo.nRealBraceCnt > 0)
                {
                    lineInfo.nBraceStartIdx = nOldCnt;
                    lineInfo.nBraceEndIdx = nOldCnt + lineInfo.nRealBraceCnt - 1;
                    nOldCnt += lineInfo.nRealBraceCnt;

                    listTotLineInfo[j] = lineInfo;
                }
            }
            // With the lists updated, ReSetBracePositionVerOnly runs for the destination line,
            // then LayerClearRelatedBrace and DrawBrace in that order; the editor regenerates only
            // when an active document exists.
            ReSetBracePositionVerOnly(strAreaName, moveLine.nDestLineIdx);

            LayerClearRelatedBrace(dicArea, strAreaName, true);

            DrawBrace(false, false);
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            doc.Editor.Regen();
        
        }
        /// <summary>
        /// 선택된 구간에서 배관 이동으로 관경을 맞출 때 사용하는 함수
        /// </summary>
        /// <param name="dicArea"></param>
        /// <param name="strAreaName"></param>
        /// <param name="nSelIdx"></param>
        /// <returns></returns>
        public bool MoveBraceSelLineVerOnly(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx)
        {
            
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();

            // Returns false without touching _listMoveLine when the area has no brace list;
            // otherwise earlier candidates are cleared, so a later MoveOKVerOnly sees only what
            // this call adds. nSelIdx must be a valid index into the area's brace list.
            if (_dicTotBrace.ContainsKey(strAreaName) == false)
            {
                return false;
            }
            if (_listMoveLine != null) _listMoveLine.Clear();
            listBrace = _dicTotBrace[strAreaName];


            List<st_LINE_INFO> listTotLineInfo = new List<st_LINE_INFO>();
            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();

            // nFront will hold the reference line whose maximum unit-line caliber every candidate
            // must match or exceed; it is set by whichever attachment case applies below.
            int nSelLineIdx = listBrace[nSelIdx].nLineIdx;
            int nFront = -1;
            int nBack = -1;

            if (_dicTotLineInfo.ContainsKey(strAreaName) == true)
            {
                listTotLineInfo = _dicTotLineInfo[strAreaName];
            }
            if (_dicTotUnitLine.ContainsKey(strAreaName) == true)
            {
                listTotUnitLine = _dicTotUnitLine[strAreaName];
            }

            // bMoveCheck is set only for a brace with normal distances at both ends and decides
            // below whether crossing lines are searched.
            bool bMoveCheck = false;
            List<st_MOVELINE_INFO> listMoveLine = new List<st_MOVELINE_INFO>();


            // nRealLineIdx starts at the source line and is advanced by the offset walks in the
            // end-distance cases.
            int nRealLineIdx = nSelLineIdx;



            // Case for a dt600 start: the reference is the line before the source line. If that
            // line is the tail of an offset group (bOffsetNextLine), the search steps to the
            // group's first line through nOffsetPrevLineIdx, and the left neighbour of that first
            // line is offered at its end terminal.
            if (listBrace[nSelIdx].eStartDistType == e_DIST_TYPE.dt600)
            {
                int nNear = nSelLineIdx - 1;
                nFront = nNear;
                if (listTotLineInfo[nNear].bOffsetNextLine == true)
                {
                    nNear = listTotLineInfo[nNear].nOffsetPrevLineIdx;
                }
                // A line flagged bStart has no left neighbour to move to. The left line qualifies
                // only when its end is not already taken by a dt600 distance and its end caliber
                // is at least the reference line's maximum unit-line caliber.
                if (listTotLineInfo[nNear].bStart == false)
                {
                    int nLeft = nNear - 1;
                    if (listTotLineInfo[nLeft].eEndDistType != e_DIST_TYPE.dt600
                        && listTotLineInfo[nLeft].nEndCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                        moveLine.bNearLine = true;
                        moveLine.strAreaName = strAreaName;
                        moveLine.nSelBraceIdx = nSelIdx;
                        moveLine.nLineIdx = nSelLineIdx;
                        moveLine.nInfluLineIdx = nFront;
                        moveLine.nDestLineIdx = nLeft;
                        moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.end;
                       

                        double dAngle = listTotUnitLine[listTotLineInfo[nLeft].nUnitLineEndIdx].line.Angle;
                        double dNearDist = Global.dNearDist;
                        if (listTotLineInfo[nLeft].dLength < (Global.dNearDist + 150))
                        {
                            dNearDist = listTotLineInfo[nLeft].dLength / 2 + Constants.dMinMove;
                        }
                        moveLine.dDist = dNearDist;
                        moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nLeft].ptEnd, e_BRACE_TERMINAL_POSITION.end);
                        listMoveLine.Add(moveLine);
                    }
                }
            }

            // When the source line also starts its run (bStart), the reference is the brace's
            // nCrossLineIdx, moved to the head of its offset group if it is a tail, and both its
            // left neighbour (end terminal) and right neighbour (start terminal) are tested. This
            // block can run in addition to the previous one, since both need a dt600 start.
            if (listBrace[nSelIdx].eStartDistType == e_DIST_TYPE.dt600 && listTotLineInfo[nSelLineIdx].bStart == true)
            {
                nFront = listBrace[nSelIdx].nCrossLineIdx;
                if (listTotLineInfo[nFront].bOffsetNextLine == true)
                {
                    nFront = listTotLineInfo[nFront].nOffsetPrevLineIdx;
                }
                if (listTotLineInfo[nFront].bStart == false)
                {
                    int nLeft = nFront - 1;
                    if (listTotLineInfo[nLeft].eEndDistType != e_DIST_TYPE.dt600
                        && listTotLineInfo[nLeft].nEndCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                        moveLine.bNearLine = true;
                        moveLine.strAreaName = strAreaName;
                        moveLine.nSelBraceIdx = nSelIdx;
                        moveLine.nLineIdx = nSelLineIdx;
                        moveLine.nInfluLineIdx = nFront;
                        moveLine.nDestLineIdx = nLeft;
                        moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.end;

                        double dAngle = listTotUnitLine[listTotLineInfo[nLeft].nUnitLineEndIdx].line.Angle;
                        double dNearDist = Global.dNearDist;
                        if (listTotLineInfo[nLeft].dLength < (Global.dNearDist + 150))
                        {
                            dNearDist = listTotLineInfo[nLeft].dLength / 2 + Constants.dMinMove;
                        }
                        moveLine.dDist = dNearDist;
                        moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nLeft].ptEnd, e_BRACE_TERMINAL_POSITION.end);
                        listMoveLine.Add(moveLine);
                    }
                }

                // The right neighbour must exist in the list, have a start that is not dt600 and a
                // start caliber at least the reference's maximum; its arrow is measured from
                // ptStart along its first unit line.
                if (listTotLineInfo[nFront].bEnd == false)
                {
                    int nRight = nFront + 1;
                    if (nRight < listTotLineInfo.Count 
                        && listTotLineInfo[nRight].eStartDistType != e_DIST_TYPE.dt600
                        && listTotLineInfo[nRight].nStartCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                        moveLine.bNearLine = true;
                        moveLine.strAreaName = strAreaName;
                        moveLine.nSelBraceIdx = nSelIdx;
                        moveLine.nLineIdx = nSelLineIdx;
                        moveLine.nInfluLineIdx = nFront;
                        moveLine.nDestLineIdx = nRight;
                        moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.start;

                        double dAngle = listTotUnitLine[listTotLineInfo[nRight].nUnitLineFirstIdx].line.Angle;
                        
                        double dNearDist = Global.dNearDist;
                        if (listTotLineInfo[nRight].dLength < (Global.dNearDist + 150))
                        {
                            dNearDist = listTotLineInfo[nRight].dLength / 2 + Constants.dMinMove;
                        }
                        moveLine.dDist = dNearDist;
                        moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nRight].ptStart, e_BRACE_TERMINAL_POSITION.start);
                        listMoveLine.Add(moveLine);
                    }
                }
            }
            else if (listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dt600
                && listTotLineInfo[nSelLineIdx].bEnd == false)
            {
                // Case for a dt600 end on a line that is not the last of its run: the reference is
                // the next line. If that line begins an offset group (bOffsetPrevLine),
                // nRealLineIdx walks forward from the source line to the first line flagged
                // bOffsetNextLine, making the group's tail the reference; the walk needs such a
                // line further on. Only the right neighbour is tested.
                int nNear = nSelLineIdx + 1;
                nFront = nNear;
                // 오프셋일 경우 false
                if (listTotLineInfo[nNear].bOffsetPrevLine == true)
                {
                    while(listTotLineInfo[++nRealLineIdx].bOffsetNextLine == false);

                    nNear = nRealLineIdx;
                    nFront = nNear;
                }
                if (listTotLineInfo[nNear].bEnd == false)
                {
                    int nRight = nNear + 1;
                    if (nRight < listTotLineInfo.Count 
                        && listTotLineInfo[nRight].eStartDistType != e_DIST_TYPE.dt600
                        && listTotLineInfo[nRight].nStartCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                        moveLine.bNearLine = true;
                        moveLine.strAreaName = strAreaName;
                        moveLine.nSelBraceIdx = nSelIdx;
                        moveLine.nLineIdx = nSelLineIdx;
                        moveLine.nInfluLineIdx = nFront;
                        moveLine.nDestLineIdx = nRight;
                        moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.start;

                        double dAngle = listTotUnitLine[listTotLineInfo[nRight].nUnitLineFirstIdx].line.Angle;
                        double dNearDist = Global.dNearDist;
                        if (listTotLineInfo[nRight].dLength < (Global.dNearDist + 150))
                        {
                            dNearDist = listTotLineInfo[nRight].dLength / 2 + Constants.dMinMove;
                        }
                        moveLine.dDist = dNearDist;
                        moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nRight].ptStart, e_BRACE_TERMINAL_POSITION.start);
                        listMoveLine.Add(moveLine);
                    }
                }
            }
            else if (listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dt600 
                && listTotLineInfo[nSelLineIdx].bEnd == true)
            {
                // Case for a dt600 end on the last line of its run: the reference is the brace's
                // nCrossLineIdx, advanced to the tail of its offset group when it is a group head,
                // and both neighbours of the reference are tested as in the start case.
                nFront = listBrace[nSelIdx].nCrossLineIdx;
                if (listTotLineInfo[nFront].bOffsetPrevLine == true)
                {
                    nRealLineIdx = nFront;
                    while (listTotLineInfo[++nRealLineIdx].bOffsetNextLine == false) ;

                    nFront = nRealLineIdx;
                }
                if (listTotLineInfo[nFront].bStart == false)
                {
                    int nLeft = nFront - 1;
                    if (listTotLineInfo[nLeft].eEndDistType != e_DIST_TYPE.dt600
                        && listTotLineInfo[nLeft].nEndCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                        moveLine.bNearLine = true;
                        moveLine.strAreaName = strAreaName;
                        moveLine.nSelBraceIdx = nSelIdx;
                        moveLine.nLineIdx = nSelLineIdx;
                        moveLine.nInfluLineIdx = nFront;
                        moveLine.nDestLineIdx = nLeft;
                        moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.end;
                        double dAngle = listTotUnitLine[listTotLineInfo[nLeft].nUnitLineEndIdx].line.Angle;
                        double dNearDist = Global.dNearDist;
                        if (listTotLineInfo[nLeft].dLength < (Global.dNearDist + 150))
                        {
                            dNearDist = listTotLineInfo[nLeft].dLength / 2 + Constants.dMinMove;
                        }
                        moveLine.dDist = dNearDist;
                        moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nLeft].ptEnd, e_BRACE_TERMINAL_POSITION.end);
                        listMoveLine.Add(moveLine);
                    }
                }

                if (listTotLineInfo[nFront].bEnd == false)
                {
                    int nRight = nFront + 1;
                    if (nRight < listTotLineInfo.Count
                        && listTotLineInfo[nRight].eStartDistType != e_DIST_TYPE.dt600
                        && listTotLineInfo[nRight].nStartCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                        moveLine.bNearLine = true;
                        moveLine.strAreaName = strAreaName;
                        moveLine.nSelBraceIdx = nSelIdx;
                        moveLine.nLineIdx = nSelLineIdx;
                        moveLine.nInfluLineIdx = nFront;
                        moveLine.nDestLineIdx = nRight;
                        moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.start;
                        double dAngle = listTotUnitLine[listTotLineInfo[nRight].nUnitLineFirstIdx].line.Angle;
                        double dNearDist = Global.dNearDist;
                        if (listTotLineInfo[nRight].dLength < (Global.dNearDist + 150))
                        {
                            dNearDist = listTotLineInfo[nRight].dLength / 2 + Constants.dMinMove;
                        }
                        moveLine.dDist = dNearDist;
                        moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nRight].ptStart, e_BRACE_TERMINAL_POSITION.start);
                        listMoveLine.Add(moveLine);
                    }
                }
            }
            // Case for normal distances at both ends, where the brace is tied to a crossing: the
            // reference is the front cross line when bFrontCrossLine is set, else the back one,
            // and a group tail is replaced by its head. bCrossPointStart picks one side only: the
            // right neighbour at its start when set, the left neighbour at its end otherwise.
            if (listBrace[nSelIdx].eStartDistType == e_DIST_TYPE.dtNormal 
                && listBrace[nSelIdx].eEndDistType == e_DIST_TYPE.dtNormal)
            {
                bMoveCheck = true;
                if (listBrace[nSelIdx].bFrontCrossLine == true)
                {
                    nFront = listBrace[nSelIdx].nFrontCrossLineIdx;
                }
                else if (listBrace[nSelIdx].bBackCrossLine == true)
                {
                    nFront = listBrace[nSelIdx].nBackCrossLineIdx;
                }
                if (listTotLineInfo[nFront].bOffsetNextLine == true)
                {
                    nFront = listTotLineInfo[nFront].nOffsetPrevLineIdx;
                }
                if (listBrace[nSelIdx].bCrossPointStart == true)
                {
                    // 교차점에 있을 경우
                    // 교차점 우측대각선 체크 한다
                    if (listTotLineInfo[nFront].bEnd == false)
                    {
                        int nRight = nFront + 1;
                        if (nRight < listTotLineInfo.Count && listTotLineInfo[nRight].eStartDistType != e_DIST_TYPE.dt600
                            && listTotLineInfo[nRight].nStartCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                        {
                            // 이동 가능한 배관 찾기성공
                            st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                            moveLine.bNearLine = true;
                            moveLine.strAreaName = strAreaName;
                            moveLine.nSelBraceIdx = nSelIdx;
                            moveLine.nLineIdx = nSelLineIdx;
                            moveLine.nInfluLineIdx = nFront;
                            moveLine.nDestLineIdx = nRight;
                            moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.start;
                            double dAngle = listTotUnitLine[listTotLineInfo[nRight].nUnitLineFirstIdx].line.Angle;
                            double dNearDist = Global.dNearDist;
                            if (listTotLineInfo[nRight].dLength < (Global.dNearDist + 150))
                            {
                                dNearDist = listTotLineInfo[nRight].dLength / 2 + Constants.dMinMove;
                            }
                            moveLine.dDist = dNearDist;
                            moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nRight].ptStart, e_BRACE_TERMINAL_POSITION.start);
                            // Records the unit line of the cross-list entry that belongs to this
                            // brace, matched by position.
                            if (listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo != null)
                            {
                                for (int j = 0; j < listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo.Count; j++)
                                {
                                    if (IsEqualToPoint(listBrace[nSelIdx].pt3dBrace, listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo[j].ptBrace, 0) == true)
                                    {
                                        moveLine.nCrossUnitLineIdx = listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo[j].nUnitLineIdx;
                                        moveLine.nCrossLineBraceIdx = j;
                                        break;
                                    }
                                }
                            }
                            listMoveLine.Add(moveLine);
                        }
                    }
                }
                else
                {
                    // 교차점이 아닐경우
                    // 교차점 좌측대각선 체크한다
                    if (listTotLineInfo[nFront].bStart == false)
                    {
                        // Mirror of the right-side test using the left neighbour's end terminal
                        // and last unit line; the source line's matching cross-list entry is
                        // recorded the same way.
                        int nLeft = nFront - 1;
                        if (listTotLineInfo[nLeft].eEndDistType != e_DIST_TYPE.dt600
                            && listTotLineInfo[nLeft].nEndCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                        {
                            // 이동 가능한 배관 찾기성공
                            st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                            moveLine.bNearLine = true;
                            moveLine.strAreaName = strAreaName;
                            moveLine.nSelBraceIdx = nSelIdx;
                            moveLine.nLineIdx = nSelLineIdx;
                            moveLine.nInfluLineIdx = nFront;
                            moveLine.nDestLineIdx = nLeft;
                            moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.end;
                            double dAngle = listTotUnitLine[listTotLineInfo[nLeft].nUnitLineEndIdx].line.Angle;
                            double dNearDist = Global.dNearDist;
                            if (listTotLineInfo[nLeft].dLength < (Global.dNearDist + 150))
                            {
                                dNearDist = listTotLineInfo[nLeft].dLength / 2 + Constants.dMinMove;
                            }
                            moveLine.dDist = dNearDist;
                            moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, listTotLineInfo[nLeft].ptEnd, e_BRACE_TERMINAL_POSITION.end);
                            if (listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo != null)
                            {
                                for (int j = 0; j < listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo.Count; j++)
                                {
                                    if (IsEqualToPoint(listBrace[nSelIdx].pt3dBrace, listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo[j].ptBrace, 0) == true)
                                    {
                                        moveLine.nCrossUnitLineIdx = listTotLineInfo[nSelLineIdx].listCrossLineBraceInfo[j].nUnitLineIdx;
                                        moveLine.nCrossLineBraceIdx = j;
                                        break;
                                    }
                                }
                            }
                            listMoveLine.Add(moveLine);
                        }
                    }
                }
            }
            int nCrossLineIdx = -1;
            // For a brace with a dt600 end, crossing lines are searched: the first line other than
            // the source whose listCrossLineInfo has an entry biting into the reference line is
            // used, and the search stops there even when that entry fails the checks below.
            if (bMoveCheck == false)// 교차점 선 제외 esc 일 경우...
            {
                bool bCrossFind = false;
                foreach (st_LINE_INFO info in listTotLineInfo)
                {
                    if (nSelLineIdx == info.nLineIdx) continue;
                    if (info.listCrossLineInfo == null || info.listCrossLineInfo.Count <= 0) continue;

                    foreach (st_CROSSLINE_INFO cinfo in info.listCrossLineInfo)
                    {
                        nCrossLineIdx = cinfo.nBiteLineIdx;
                        if (nCrossLineIdx == nFront)
                        {
                            // The reference line's length, or its group's total length when it is
                            // flagged bOffsetPrevLine or bOffsetNextLine, must not exceed
                            // Global.dHorMaxLength, and the crossing unit line's caliber must be
                            // at least the reference's maximum caliber.
                            double dFrontDist = listTotLineInfo[nFront].dLength;
                            if (listTotLineInfo[nFront].bOffsetPrevLine == true
                                || listTotLineInfo[nFront].bOffsetNextLine == true)
                            {
                                dFrontDist = listTotLineInfo[nFront].dOffsetTotLength;
                            }
                            if (dFrontDist <= Global.dHorMaxLength
                                &&  listTotUnitLine[cinfo.nCrossUnitIdx].nCaliber
                                >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                            {
                                
                                //두께 체크

                                int nUnitLineIdx = cinfo.nCrossUnitIdx;
                                st_MOVELINE_INFO moveLine = new st_MOVELINE_INFO();
                                moveLine.bCrossLine = true;
                                moveLine.strAreaName = strAreaName;
                                moveLine.nSelBraceIdx = nSelIdx;
                                moveLine.nLineIdx = nSelLineIdx;
                                moveLine.nInfluLineIdx = nFront;
                                moveLine.nDestLineIdx = info.nLineIdx;
                                moveLine.nCrossUnitLineIdx = cinfo.nCrossUnitIdx;

                                
                                // The terminal is start when the crossing point coincides with the
                                // reference line's ptStart, otherwise end; MoveOKVerOnly turns it
                                // into bCrossPointStart.
                                if (IsEqualToPoint(cinfo.ptCrossLine, listTotLineInfo[nFront].ptStart, 0) == true)
                                {
                                    moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.start;
                                }
                                else
                                {
                                    moveLine.eDestTerminal = e_BRACE_TERMINAL_POSITION.end;
                                }
                                moveLine.eDestDir = e_DIRECTION.Front;
                                
                                // Up to two candidates are made on the crossing unit line, one on
                                // each side of the crossing point. The Front one uses the room
                                // from the crossing point to the unit line's end point, and its
                                // dDist is the crossing's dDistFromStart plus the placement
                                // distance. A side whose room truncates to 0 as an int, i.e. below
                                // 1, is skipped. With Global.dNearDist at 500, room of 400 gives
                                // 200 + Constants.dMinMove.
                                double dNearDist = Global.dNearDist;
                                double dDist = GetLength(cinfo.ptCrossLine, listTotUnitLine[nUnitLineIdx].line.EndPoint);
                                double dAngle = listTotUnitLine[cinfo.nCrossUnitIdx].line.Angle;

                                if ((int)dDist > 0)
                                {
                                    if (dDist < (dNearDist + 150))
                                    {
                                        dNearDist = dDist / 2 + Constants.dMinMove;
                                    }

                                    moveLine.ptDestPos = GetSettingPosition(dAngle, dNearDist, cinfo.ptCrossLine, e_BRACE_TERMINAL_POSITION.start);
                                    moveLine.dDist = cinfo.dDistFromStart + dNearDist;
                                    moveLine.ptCrossLine = cinfo.ptCrossLine;
                                    moveLine.dDistFromStart = cinfo.dDistFromStart;
                                    moveLine.dDistFromEnd = cinfo.dDistFromEnd;
                                    listMoveLine.Add(moveLine);
                                }
                                // The Back candidate takes the Front candidate's values and
                                // overrides the side, the room (unit line start to crossing
                                // point), the position and dDist, which is dDistFromStart minus
                                // the placement distance so it lies before the crossing.
                                st_MOVELINE_INFO moveLine1 = new st_MOVELINE_INFO();
                                moveLine1 = moveLine;
                                moveLine1.eDestDir = e_DIRECTION.Back;
                                dNearDist = Global.dNearDist;
                                dDist = GetLength(listTotUnitLine[nUnitLineIdx].line.StartPoint, cinfo.ptCrossLine);

                                if ((int)dDist > 0)
                                {
                                    if (dDist < (dNearDist + 150))
                                    {
                                        dNearDist = dDist / 2 + Constants.dMinMove;
                                    }
                                    moveLine1.ptDestPos = GetSettingPosition(dAngle, dNearDist, cinfo.ptCrossLine, e_BRACE_TERMINAL_POSITION.end);
                                    moveLine1.dDist = cinfo.dDistFromStart - dNearDist;
                                    moveLine1.ptCrossLine = cinfo.ptCrossLine;
                                    moveLine1.dDistFromStart = cinfo.dDistFromStart;
                                    moveLine1.dDistFromEnd = cinfo.dDistFromEnd;
                                    listMoveLine.Add(moveLine1);
                                }
                            }
                            bCrossFind = true;
                            break;
                        }
                    }
                    if (bCrossFind == true)
                    {
                        break;
                    }
                }
                
            }
            // 물고 있는 배관 위의 내,외부물림 찾는다.
            int nStartIdx = nFront;
            // The scanned range covers the reference line's whole offset group: head to
            // nOffsetNextLineIdx for a head, nOffsetPrevLineIdx to the tail for a tail, both links
            // for a middle line (bOffset); a line outside any group is scanned alone. This bite
            // search runs for every brace case, after the near and cross searches.
            int nEndIdx = nFront;
            if (listTotLineInfo[nFront].bOffsetPrevLine == true)
            {
                nEndIdx = listTotLineInfo[nFront].nOffsetNextLineIdx;
            }
            else if (listTotLineInfo[nFront].bOffsetNextLine == true)
            {
                nStartIdx = listTotLineInfo[nFront].nOffsetPrevLineIdx;
            }
            else if (listTotLineInfo[nFront].bOffset == true)
            {
                nStartIdx = listTotLineInfo[nFront].nOffsetPrevLineIdx;
                nEndIdx = listTotLineInfo[nFront].nOffsetNextLineIdx;
            }
            for (int i = nStartIdx; i <= nEndIdx; i++)
            {
                if (listTotLineInfo[i].listCrossLineInfo == null 
                    || listTotLineInfo[i].listCrossLineInfo.Count <= 0)
                {
                    continue;
                }
                foreach (st_CROSSLINE_INFO cinfo in listTotLineInfo[i].listCrossLineInfo)
                {
                    // Each crossing entry on these lines names a bite line; the source line is
                    // skipped, and an entry is used only when both dDistFromStart and dDistFromEnd
                    // are within Global.dHorMaxLength.
                    int nSelLine = cinfo.nBiteLineIdx;
                    if (nSelLine == nSelLineIdx) continue;
                    if (cinfo.dDistFromStart > Global.dHorMaxLength || cinfo.dDistFromEnd > Global.dHorMaxLength)
                        continue;
                    // The bite line's terminal is start unless the crossing point equals its
                    // ptEnd; the caliber compared is that of its first or last unit line
                    // accordingly.
                    e_BRACE_TERMINAL_POSITION eDestTerminal = e_BRACE_TERMINAL_POSITION.start;
                    int nUnitIdx = listTotLineInfo[nSelLine].nUnitLineFirstIdx;
                    if (IsEqualToPoint(cinfo.ptCrossLine, listTotLineInfo[nSelLine].ptEnd, 0) == true)
                    {
                        eDestTerminal = e_BRACE_TERMINAL_POSITION.end;
                        nUnitIdx = listTotLineInfo[nSelLine].nUnitLineEndIdx;
                    }

                    if (listTotUnitLine[nUnitIdx].nCaliber >= listTotLineInfo[nFront].nUnitLineMaxCaliber)
                    {
                        st_MOVELINE_INFO moveLine1 = new st_MOVELINE_INFO();
                        moveLine1.bBiteLine = true;
                        moveLine1.strAreaName = strAreaName;
                        moveLine1.nSelBraceIdx = nSelIdx;
                        moveLine1.nLineIdx = nSelLineIdx;
                        moveLine1.nInfluLineIdx = nFront;
                        moveLine1.nDestLineIdx = nSelLine;
                        moveLine1.eDestTerminal = eDestTerminal;
                        moveLine1.nCrossUnitLineIdx = cinfo.nCrossUnitIdx;

                        // The placement distance is shortened by the whole bite line's length, not
                        // the unit line's, and GetSettingPosition receives the crossing point with
                        // the chosen terminal rather than the line's own end point.
                        double dNearDist = Global.dNearDist;
                        double dLength = listTotLineInfo[nSelLine].dLength;
                        double dAngle = listTotUnitLine[nUnitIdx].line.Angle;
                        if (dLength < (dNearDist + 150))
                        {
                            dNearDist = dLength / 2 + Constants.dMinMove;
                        }
                        moveLine1.ptDestPos = GetSettingPosition(dAngle, dNearDist, cinfo.ptCrossLine, moveLine1.eDestTerminal);
                        moveLine1.dDist = dNearDist;
                        moveLine1.ptCrossLine = cinfo.ptCrossLine;
                        moveLine1.dDistFromStart = cinfo.dDistFromStart;
                        moveLine1.dDistFromEnd = cinfo.dDistFromEnd;
                        listMoveLine.Add(moveLine1);
                    }
                    
                }
            }
            // One block on Constants.strLayerLineSelSymbol is inserted at each candidate's
            // ptDestPos; these are the symbols a later MoveOKVerOnly click is matched against.
            for (int i = 0; i < listMoveLine.Count; i++)
            {
                InsertBlock(Constants.strLayerLineSelSymbol, listMoveLine[i].ptDestPos, 0.0, 0.0, "");
            }
            // Without an active document the method returns false and _listMoveLine stays empty,
            // so MoveOKVerOnly would find no match.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return false;
            doc.Editor.Regen();
            bool bChange = false;
            // Candidates are stored for MoveOKVerOnly only when at least one exists. The message
            // asks the user to pick an arrow and press OK, and the return value reports whether a
            // move can follow; with none the user is told no pipe can take the brace.
            if (listMoveLine.Count > 0)
            {
                MessageBox.Show("화살표로 표시 된 곳으로 이동 가능합니다.\n이동 시킬 곳의 화살표를 선택 후 [확인] 버튼을 누르세요!", Constants.strProgramName);
                _listMoveLine = listMoveLine;
                bChange = true;
            }
            else
            {
                MessageBox.Show("이동 가능한 배관이 없습니다!", Constants.strProgramName);
            }
            // Focus returns to the drawing window after the message box so the user can pick a
            // symbol directly.
            doc.Window.Focus();

            return bChange;
        }
        #endregion
    }
}
