/*
 * Automatically rearranges the braces of one location by handing every edit to the parent through
 * ChangeBrace, AddBrace and MoveBrace. It recalculates with ReSetData, gets the pending vertical
 * and horizontal positions from GetNeedResetBracePositionList, then loops. Each pass takes one
 * position, picks an action from the line records and influence-zone data, recalculates and
 * queries the lists again. A ProgressForm2 shows progress. Global.bCheckBounding and bPrevail
 * change once two or fewer positions remain. Horizontal cases weigh branch-pipe lengths through
 * _dicHorBraceQuakeCal and _dicAddedWeight to pick a side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Elletro
{
    public partial class BraceInfoForm : Form
    {
        #region ResetBraceCountWeight
        /// <summary>
        /// Rearranges the braces of one location whose allowable load is exceeded. Each pass takes
        /// one pending position and applies the first rule that matches the vibration direction and
        /// brace type. It then recalculates and rebuilds the pending lists. The loop ends when
        /// nothing is pending, when the pass count is used up, when no rule applies to the taken
        /// position, or when branch-pipe data is missing.
        /// </summary>
        private void ResetBrace(string strLocation)
        {
            // The parent maps the location to an arrangement index. Indexes 0 and 1 each have
            // their own rule set below, and the same value is passed to every ReSetData call, so
            // the recalculation always matches the rule set in use.
            int nArrangeBraceIdx = _parent.GetArrangeBraceIdx(strLocation);
            // Any index of 2 or more returns before any recalculation, progress form or brace
            // edit, so such a location is left exactly as it was.
            if (nArrangeBraceIdx >= 2) return;//종평 or 장주기횡진동처음 - return

            // This first recalculation is the only one whose result is checked. When it reports
            // failure, a message box is shown and the method returns before the pending lists are
            // built, so no brace is touched. The recalculation at the bottom of each pass ignores
            // its result.
            if (!ReSetData(nArrangeBraceIdx, true)) //버팀대 계산
            {
                System.Windows.Forms.MessageBox.Show("사용불가 버팀대의 지지대 정보가 없어 자동 재배치를 중지합니다!", Constants.strProgramName);
                return;
            }
            // The line info is looked up only after the recalculation. A location without an entry
            // therefore still gets that recalculation but no rearrangement, and it returns without
            // a message.
            if (!_dicTotLineInfo.ContainsKey(strLocation)) return;
            // Both lists are fetched once and indexed for the whole run. For line n,
            // nBraceStartIdx through nBraceEndIdx give the range of brace indexes in
            // lstBraceSetInfo that belong to that line, and each brace's nLineIdx points back to
            // its line.
            List<st_LINE_INFO> lstLineInfo = _dicTotLineInfo[strLocation];
            List<st_BRACE_SET_INFO> lstBraceSetInfo = _dicTotBrace[strLocation];

            // Each dictionary maps a pending position string to the index of its brace in
            // lstBraceSetInfo. Vertical and horizontal positions are kept apart because every pass
            // serves the vertical list first.
            Dictionary<string, int> dictVerNeedReset = GetNeedResetBracePositionList(e_BRACE_TYPE.VerticalBrace);
            Dictionary<string, int> dictHorNeedReset = GetNeedResetBracePositionList(e_BRACE_TYPE.HorizontalBrace);

            // The starting total is the sum of both lists; for example, 3 vertical and 2
            // horizontal positions give 5. A total of 0 returns before the progress form is
            // created.
            int nTotalCount = dictVerNeedReset.Count + dictHorNeedReset.Count;
            if (nTotalCount == 0) return;

            ProgressForm2 prgForm = new ProgressForm2();
            // TotalCount keeps the starting total for the whole run. It is both the denominator
            // shown in the title and the bound the loop tests against.
            prgForm.TotalCount = nTotalCount;

            // nCount holds how many of the starting positions have cleared. bPrevail starts true
            // and is passed unchanged to every ChangeBrace, AddBrace and MoveBrace call until the
            // near-end test turns it off.
            int nCount = 0;
            bool bPrevail = true;

            // The bounding check is switched off for the early passes. The test at the top of each
            // pass switches it on once few positions remain.
            Global.bCheckBounding = false;
            // nCount is recomputed as TotalCount minus the remaining count at the end of each
            // pass, so this condition holds exactly while at least one position is still pending;
            // it does not count passes. For example, TotalCount 5 with 2 still pending gives
            // nCount 3, and 3 < 5 keeps looping.
            while (nCount < prgForm.TotalCount)
            {
                // The title shows cleared over starting total, such as (3/5). Show is modeless, so
                // this thread keeps applying the rules while the form is visible, and calling it
                // again on later passes leaves the same form shown.
                prgForm.Text = "허용 하중 사용불가로 인한 버팀대 자동 재배치를 실행합니다." + "(" + nCount.ToString() + "/" + prgForm.TotalCount.ToString() + ")";
                prgForm.Show();

                // This holds once at most two positions remain. With TotalCount 5, nCount 3 passes
                // 3 >= 3, which means 2 are pending. With a starting total of 1 or 2 it holds on
                // the first pass. Neither flag is reset inside the loop, even if the pending count
                // grows again later.
                if (nCount >= prgForm.TotalCount - 2)
                {
                    Global.bCheckBounding = true;
                    bPrevail = false;
                }
                // bVerSwitch is set by a rule that has acted, so the rules after it in the same
                // pass are skipped. bNoChange ends the loop before any recalculation. strPosition
                // and nBraceIdx receive the entry chosen for this pass.
                bool bVerSwitch = false;
                bool bNoChange = false;
                string strPosition = "";
                int nBraceIdx = -1;

                // The brace type defaults to vertical and changes only when the horizontal list
                // supplies the entry.
                e_BRACE_TYPE eBraceType = e_BRACE_TYPE.VerticalBrace;
                if (dictVerNeedReset.Count > 0)  //수직배치가 필요한것이 있을경우
                {
                    // ElementAt(0) takes the first entry in the dictionary's enumeration order.
                    // Later rules read ElementAt(1) of the same list to see whether a second
                    // pending position shares this line.
                    var need = dictVerNeedReset.ElementAt(0);
                    strPosition = need.Key;
                    nBraceIdx = need.Value;
                }
                else if (dictHorNeedReset.Count > 0) //수직 배치할 것이 없을경우
                {
                    // Horizontal positions are served only after the vertical list is empty.
                    eBraceType = e_BRACE_TYPE.HorizontalBrace;
                    var hneed = dictHorNeedReset.ElementAt(0);
                    strPosition = hneed.Key;
                    nBraceIdx = hneed.Value;
                }
                else
                    break; //둘다 없을경우 중단

                int nLineIdx = lstBraceSetInfo[nBraceIdx].nLineIdx;
                int nPrevLineIdx = nLineIdx - 1;
                // The rule set for arrangement index 0. A vertical position is met by converting
                // to or adding four-way braces. A horizontal one is met by adding horizontal
                // braces or by moving the brace toward the heavier branch side.
                if (nArrangeBraceIdx == 0) //수직진동인 경우
                {
                    // The previous-zone rule runs first and sets bVerSwitch when it acts. The
                    // rules that look at a second pending position run only if it did not act.
                    if (eBraceType == e_BRACE_TYPE.VerticalBrace)
                    {
                        #region 수직배치에 경우
                        //이전라인 영향구역과 연관있는 경우
                        if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bVerPrevZone && strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strVerInfluPrevZoneNumber)
                        {
                            // This applies when the brace's vertical influence zone reaches back
                            // into the previous line and the pending position is that zone's
                            // number. If the previous line has real braces, its last brace
                            // (nBraceEndIdx) is the target. Otherwise the pending brace itself is
                            // the anchor.
                            if (lstLineInfo[nPrevLineIdx].nRealBraceCnt > 0)//버팀대가 배치 되어 있으면
                            {
                                int nPrevBraceIdx = lstLineInfo[nPrevLineIdx].nBraceEndIdx;
                                // A horizontal last brace is turned into a four-way brace in
                                // place, keeping its end distance type with no joint. Any other
                                // type instead gets a four-way brace added beside it.
                                if (lstBraceSetInfo[nPrevBraceIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    bool joint = false;
                                    e_DIST_TYPE endJointType = lstBraceSetInfo[nPrevBraceIdx].eEndDistType;
                                    int endBoltSize = 0;
                                    _parent.ChangeBrace(strLocation, nPrevBraceIdx, e_BRACE_TYPE.FourWayBrace, joint, endJointType, endBoltSize, bPrevail);
                                    bVerSwitch = true;
                                }
                                else //팔방
                                {
                                    bVerSwitch = true;
                                    int prevBoltSize = 0;
                                    // Here the literal 2 is the third AddBrace argument and the
                                    // local prevBoltSize (0) is the fifth. Most later calls are
                                    // the other way round: a local named prevBoltSize or
                                    // nextBoltSize carries the 1, 2, 9 or 10 code in the third
                                    // argument.
                                    _parent.AddBrace(strLocation, nPrevBraceIdx, 2, e_BRACE_TYPE.FourWayBrace, prevBoltSize, bPrevail);
                                }
                            }
                            else
                            {
                                bVerSwitch = true;
                                int prevBoltSize = 0;
                                // The previous line has no braces, so a four-way brace is added
                                // with code 9, anchored on the pending brace.
                                _parent.AddBrace(strLocation, nBraceIdx, 9, e_BRACE_TYPE.FourWayBrace, prevBoltSize, bPrevail);
                            }
                        }
                        //첫번째 케이스 (필요버팀대가 2개 이상일 경우)
                        if (!bVerSwitch)
                        {
                            // With two or more vertical positions pending, the second entry
                            // decides between the same-line rules and the cross-line next-zone
                            // rule. A single pending position goes to the outer else branch.
                            if (dictVerNeedReset.Count > 1) //처리해야할 배치들이 두 개 이상일 경우
                            {
                                var first = dictVerNeedReset.ElementAt(1);
                                string strFirstPosi = first.Key;
                                int nFirstBraceIdx = first.Value;

                                // Both lines are mapped through the offset link before they are
                                // compared, so a line flagged bOffsetPrevLine counts as the line
                                // named by its nOffsetNextLineIdx. The remapped nLineIdx is also
                                // the one whose brace range is read below.
                                if (lstLineInfo[nLineIdx].bOffsetPrevLine)
                                {
                                    nLineIdx = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
                                }
                                int nSecondaryLineIdx = lstBraceSetInfo[nFirstBraceIdx].nLineIdx;
                                if (lstLineInfo[nSecondaryLineIdx].bOffsetPrevLine)
                                {
                                    nSecondaryLineIdx = lstLineInfo[nSecondaryLineIdx].nOffsetNextLineIdx;
                                }
                                // The two pending braces end up on the same line after remapping.
                                if (nLineIdx == nSecondaryLineIdx) //동일한 라인
                                {
                                    // These bounds keep the neighbour rules below inside this
                                    // line's own brace range.
                                    int nStartIdx = lstLineInfo[nLineIdx].nBraceStartIdx;
                                    int nEndIdx = lstLineInfo[nLineIdx].nBraceEndIdx;

                                    // The second pending brace comes right after the first (for
                                    // example indexes 7 and 8). A single four-way brace is added
                                    // after the first with code 2, and the neighbours are left
                                    // unedited.
                                    if (nFirstBraceIdx - nBraceIdx == 1)
                                    {
                                        int prevBoltSize = 0;
                                        _parent.AddBrace(strLocation, nBraceIdx, 2, e_BRACE_TYPE.FourWayBrace, prevBoltSize, bPrevail);
                                    }
                                    else if (lstLineInfo[nLineIdx].nRealBraceCnt == 3)
                                    {
                                        // A line with exactly three real braces in the order
                                        // horizontal, four-way, horizontal is rotated to four-way,
                                        // horizontal, four-way: both ends gain four-way braces and
                                        // the middle drops to horizontal. Any other three-brace
                                        // pattern sets bNoChange, which ends the loop after this
                                        // pass without a recalculation.
                                        if (lstBraceSetInfo[nStartIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace
                                                && lstBraceSetInfo[nStartIdx + 1].eBraceType == e_BRACE_TYPE.FourWayBrace
                                                && lstBraceSetInfo[nStartIdx + 2].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            // The first brace becomes four-way with joint true and
                                            // its own start distance type. joint is then cleared
                                            // for the other two changes.
                                            bool joint = true;
                                            e_DIST_TYPE startJointType = lstBraceSetInfo[nStartIdx].eStartDistType;
                                            int startBoltSize = 0;
                                            _parent.ChangeBrace(strLocation, nStartIdx, e_BRACE_TYPE.FourWayBrace, joint, startJointType, startBoltSize, bPrevail);
                                            joint = false;
                                            // Each distance type is read from the brace list just
                                            // before its own change call. The middle brace passes
                                            // its start distance type.
                                            startJointType = lstBraceSetInfo[nStartIdx + 1].eStartDistType;
                                            _parent.ChangeBrace(strLocation, nStartIdx + 1, e_BRACE_TYPE.HorizontalBrace, joint, startJointType, startBoltSize, bPrevail);

                                            // The last brace passes its end distance type, stored
                                            // in the same variable named startJointType.
                                            startJointType = lstBraceSetInfo[nStartIdx + 2].eEndDistType;
                                            _parent.ChangeBrace(strLocation, nStartIdx + 2, e_BRACE_TYPE.FourWayBrace, joint, startJointType, startBoltSize, bPrevail);
                                        }
                                        else bNoChange = true;
                                    }
                                    else if (nBraceIdx - 1 >= nStartIdx && lstBraceSetInfo[nBraceIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        // Otherwise, if the brace just before the pending one is
                                        // still on this line and is horizontal, it becomes
                                        // four-way. The nBraceIdx - 1 >= nStartIdx test keeps the
                                        // change inside the line, so the rule is skipped when the
                                        // pending brace is the line's first.
                                        bool joint = false;
                                        e_DIST_TYPE endJointType = lstBraceSetInfo[nBraceIdx - 1].eStartDistType;
                                        // joint is true only when that neighbour's start distance
                                        // type is dt600 or dt1800. Every other type leaves it
                                        // false.
                                        if (endJointType == e_DIST_TYPE.dt600 || endJointType == e_DIST_TYPE.dt1800) joint = true;

                                        int prevBoltSize = 0;
                                        _parent.ChangeBrace(strLocation, nBraceIdx - 1, e_BRACE_TYPE.FourWayBrace, joint, endJointType, prevBoltSize, bPrevail);
                                    }
                                    else if (nBraceIdx + 1 <= nEndIdx && lstBraceSetInfo[nBraceIdx + 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        // The mirror rule for the brace just after the pending
                                        // one, bounded by nBraceIdx + 1 <= nEndIdx. Here joint
                                        // always stays false, and the neighbour's end distance
                                        // type is passed.
                                        bool joint = false;
                                        e_DIST_TYPE startJointType = lstBraceSetInfo[nBraceIdx + 1].eEndDistType;
                                        int prevBoltSize = 0;
                                        _parent.ChangeBrace(strLocation, nBraceIdx + 1, e_BRACE_TYPE.FourWayBrace, joint, startJointType, prevBoltSize, bPrevail);
                                    }
                                    else if (lstBraceSetInfo[nBraceIdx].dFrontDist > lstBraceSetInfo[nBraceIdx].dBackDist)
                                    {
                                        // With no horizontal neighbour, a four-way brace is added
                                        // on the longer side. Code 1 is used when the front
                                        // distance is strictly greater, for example front 1500
                                        // against back 900.
                                        int prevBoltSize = 1;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                    }
                                    else
                                    {
                                        // Code 2 is the back side. It is also used on a tie such
                                        // as 1200 against 1200, because the test above is strict.
                                        int prevBoltSize = 2;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                    }
                                }
                                else
                                {
                                    //다음라인 영향구역과 연관있는 경우
                                    if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bVerNextZone &&
                                                    strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strVerInfluNextZoneNumber)
                                    {
                                        // The next-zone rule: the pending position is the number
                                        // of the zone that reaches into the following line.
                                        // nLineIdx + 1 is mapped through its own offset link, just
                                        // like the lines compared above.
                                        int nNextLineIdx = nLineIdx + 1;
                                        if (lstLineInfo[nNextLineIdx].bOffsetPrevLine)
                                        {
                                            nNextLineIdx = lstLineInfo[nNextLineIdx].nOffsetNextLineIdx;
                                        }
                                        // When that line has real braces, its first brace
                                        // (nBraceStartIdx) is the target. A horizontal one is
                                        // converted in place with joint true; any other type gets
                                        // a four-way brace added with code 1.
                                        if (lstLineInfo[nNextLineIdx].nRealBraceCnt > 0)
                                        {
                                            int nNextBraceIdx = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                            if (lstBraceSetInfo[nNextBraceIdx].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                            {
                                                bool joint = true;
                                                e_DIST_TYPE startJointType = lstBraceSetInfo[nNextBraceIdx].eStartDistType;
                                                int nextBoltSize = 0;
                                                _parent.ChangeBrace(strLocation, nNextBraceIdx, e_BRACE_TYPE.FourWayBrace, joint, startJointType, nextBoltSize, bPrevail);
                                            }
                                            else //팔방
                                            {
                                                int nextBoltSize = 1;
                                                _parent.AddBrace(strLocation, nNextBraceIdx, nextBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                            }
                                            // bVerSwitch is set for both outcomes, so the
                                            // neighbour rules below are skipped for this pass.
                                            bVerSwitch = true;
                                        }
                                        else
                                        {
                                            bVerSwitch = true;
                                            // An empty next line leaves the pending brace as the
                                            // anchor, and a four-way brace is added with code 10.
                                            int nextBoltSize = 10;
                                            _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                        }
                                    }
                                    if (!bVerSwitch)
                                    {
                                        // The fallback when the next-zone rule did not act. It
                                        // tries the previous neighbour, then the next neighbour,
                                        // then the side rule, without the three-brace rotation or
                                        // the adjacent-pair shortcut used on a shared line.
                                        int nStartIdx = lstLineInfo[nLineIdx].nBraceStartIdx;
                                        int nEndIdx = lstLineInfo[nLineIdx].nBraceEndIdx;

                                        if (nBraceIdx - 1 >= nStartIdx && lstBraceSetInfo[nBraceIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            bool joint = false;
                                            e_DIST_TYPE startJointType = lstBraceSetInfo[nBraceIdx - 1].eStartDistType;
                                            // As on a shared line, joint is set only for a dt600
                                            // or dt1800 start distance type on the preceding
                                            // horizontal brace.
                                            if (startJointType == e_DIST_TYPE.dt600 || startJointType == e_DIST_TYPE.dt1800) joint = true;

                                            int prevBoltSize = 0;
                                            _parent.ChangeBrace(strLocation, nBraceIdx - 1, e_BRACE_TYPE.FourWayBrace, joint, startJointType, prevBoltSize, bPrevail);
                                        }
                                        else if (nBraceIdx + 1 <= nEndIdx && lstBraceSetInfo[nBraceIdx + 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                        {
                                            bool joint = false;
                                            // The following horizontal brace is converted with
                                            // joint false, and its end distance type is passed.
                                            e_DIST_TYPE endJointType = lstBraceSetInfo[nBraceIdx + 1].eEndDistType;
                                            int prevBoltSize = 0;
                                            _parent.ChangeBrace(strLocation, nBraceIdx + 1, e_BRACE_TYPE.FourWayBrace, joint, endJointType, prevBoltSize, bPrevail);
                                        }
                                        else if (lstBraceSetInfo[nBraceIdx].dFrontDist > lstBraceSetInfo[nBraceIdx].dBackDist)
                                        {
                                            // No horizontal neighbour: code 1 adds on the front
                                            // when the front distance exceeds the back distance,
                                            // for example 2000 against 1000. Otherwise code 2 adds
                                            // on the back.
                                            int prevBoltSize = 1;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                        }
                                        else
                                        {
                                            int prevBoltSize = 2;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //다음라인 영향구역과 연관있는 경우
                                if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bVerNextZone &&
                                   strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strVerInfluNextZoneNumber)
                                {
                                    // A single pending vertical position that is the next-zone
                                    // number gets code 10 on the pending brace itself. The next
                                    // line's braces are not examined here, unlike the two-position
                                    // case.
                                    int nextBoltSize = 10;
                                    _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                    bVerSwitch = true;
                                }
                                if (!bVerSwitch)
                                {
                                    // With one pending position outside the next zone, the same
                                    // neighbour-then-side order applies within the current line's
                                    // brace range.
                                    int nStartIdx = lstLineInfo[nLineIdx].nBraceStartIdx;
                                    int nEndIdx = lstLineInfo[nLineIdx].nBraceEndIdx;

                                    if (nBraceIdx - 1 >= nStartIdx && lstBraceSetInfo[nBraceIdx - 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        bool joint = false;
                                        e_DIST_TYPE startJointType = lstBraceSetInfo[nBraceIdx - 1].eStartDistType;
                                        // The same joint rule applies: joint is true only for a
                                        // dt600 or dt1800 start distance type.
                                        if (startJointType == e_DIST_TYPE.dt600 || startJointType == e_DIST_TYPE.dt1800) joint = true;

                                        int prevBoltSize = 0;
                                        _parent.ChangeBrace(strLocation, nBraceIdx - 1, e_BRACE_TYPE.FourWayBrace, joint, startJointType, prevBoltSize, bPrevail);
                                    }
                                    else if (nBraceIdx + 1 <= nEndIdx && lstBraceSetInfo[nBraceIdx + 1].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                    {
                                        bool joint = false;
                                        e_DIST_TYPE endJointType = lstBraceSetInfo[nBraceIdx + 1].eEndDistType;
                                        int prevBoltSize = 0;
                                        _parent.ChangeBrace(strLocation, nBraceIdx + 1, e_BRACE_TYPE.FourWayBrace, joint, endJointType, prevBoltSize, bPrevail);
                                    }
                                    else if (lstBraceSetInfo[nBraceIdx].dFrontDist > lstBraceSetInfo[nBraceIdx].dBackDist)
                                    {
                                        // A strictly longer front distance gives code 1. Equal or
                                        // longer back distance gives code 2 below.
                                        int prevBoltSize = 1;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                    }
                                    else
                                    {
                                        int prevBoltSize = 2;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region 수평배치에 경우
                        //이전라인 영향구역과 연관있는 경우
                        if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bHorPrevZone && strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strHorInfluPrevZoneNumber)
                        {
                            // A horizontal position in the previous zone adds a horizontal brace
                            // with code 2 at the previous line's last brace, whatever that brace's
                            // type. An empty previous line gets code 9 on the pending brace
                            // instead.
                            if (lstLineInfo[nPrevLineIdx].nRealBraceCnt > 0)//버팀대가 배치 되어 있으면
                            {
                                int nPrevBraceIdx = lstLineInfo[nPrevLineIdx].nBraceEndIdx;
                                bVerSwitch = true;
                                int prevBoltSize = 2;
                                _parent.AddBrace(strLocation, nPrevBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                            }
                            else
                            {
                                bVerSwitch = true;
                                int prevBoltSize = 9;
                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                            }
                        }
                        //첫번째 케이스 (필요버팀대가 2개 이상일 경우)
                        if (!bVerSwitch)
                        {
                            // The same split as in the vertical case, read from the horizontal
                            // list's second entry.
                            if (dictHorNeedReset.Count > 1) //처리해야할 배치들이 두 개 이상일 경우
                            {
                                var first = dictHorNeedReset.ElementAt(1);
                                string strFirstPosi = first.Key;
                                int nFirstBraceIdx = first.Value;

                                if (lstLineInfo[nLineIdx].bOffsetPrevLine)
                                {
                                    // As in the vertical case, the current line is remapped
                                    // through its offset link before it is compared and used for
                                    // the brace range.
                                    nLineIdx = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
                                }
                                int nSecondaryLineIdx = lstBraceSetInfo[nFirstBraceIdx].nLineIdx;
                                if (lstLineInfo[nSecondaryLineIdx].bOffsetPrevLine)
                                {
                                    nSecondaryLineIdx = lstLineInfo[nSecondaryLineIdx].nOffsetNextLineIdx;
                                }
                                if (nLineIdx == nSecondaryLineIdx) //동일한 라인
                                {
                                    int nStartIdx = lstLineInfo[nLineIdx].nBraceStartIdx;
                                    int nEndIdx = lstLineInfo[nLineIdx].nBraceEndIdx;

                                    // The second pending horizontal brace comes right after the
                                    // first. One horizontal brace is added with code 2 after the
                                    // first, and no weights are computed.
                                    if (nFirstBraceIdx - nBraceIdx == 1)
                                    {
                                        int prevBoltSize = 2;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                    }
                                    else
                                    {
                                        // The quake entry is keyed by location and position joined
                                        // with an underscore. When the key is absent, a newly
                                        // constructed entry is used, and its strFirePipeType still
                                        // forms the weight keys below.
                                        st_BRACE_QUAKE_CAL_INFO stQuakeCalInfo = new st_BRACE_QUAKE_CAL_INFO();
                                        if (_dicHorBraceQuakeCal.ContainsKey(strLocation + "_" + strPosition))
                                            stQuakeCalInfo = _dicHorBraceQuakeCal[strLocation + "_" + strPosition];
                                        // Both branch arrays must exist before the sums are taken.
                                        // If either is null, a message is shown and break leaves
                                        // the whole while loop, so no recalculation follows and
                                        // the completion text is still shown before the form
                                        // closes.
                                        if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench == null ||
                                            lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench == null)
                                        {
                                            MessageBox.Show("가지배관의 정보가 제대로 설정 되지 않았습니다. 고정장치 배치를 다시 하세요!", Constants.strProgramName);
                                            break;
                                        }
                                        double dLeftWeightSum = 0;
                                        double dRightWeightSum = 0;
                                        // The loop reads indexes 0 to 11 of both arrays, so each
                                        // must hold at least 12 values. An entry adds to its side
                                        // only when it is positive and its key strFirePipeType_i
                                        // (the type followed by _3 when i is 3) exists in
                                        // _dicAddedWeight.
                                        for (int i = 0; i < 12; i++)
                                        {
                                            double dLeftBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench[i];
                                            double dRightBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench[i];
                                            string strWeightKey = stQuakeCalInfo.strFirePipeType + "_" + i.ToString();
                                            if (dLeftBrench > 0)
                                            {
                                                // The length is divided by 1000 and rounded to two
                                                // decimals, then multiplied by the added weight and
                                                // rounded again. For example, 2350 becomes 2.35, and
                                                // with a weight of 4.0 it adds 9.4 to the left sum.
                                                dLeftBrench = Math.Round(dLeftBrench / 1000, 2);
                                                if (_dicAddedWeight.ContainsKey(strWeightKey))
                                                {
                                                    double dWeight = Math.Round(dLeftBrench * _dicAddedWeight[strWeightKey], 2);
                                                    dLeftWeightSum += dWeight;
                                                }
                                            }
                                            if (dRightBrench > 0)
                                            {
                                                // The right side is computed the same way: 1200
                                                // becomes 1.2, and times 4.0 it adds 4.8. With only
                                                // those entries, the left sum of 9.4 beats 4.8.
                                                dRightBrench = Math.Round(dRightBrench / 1000, 2);
                                                if (_dicAddedWeight.ContainsKey(strWeightKey))
                                                {
                                                    double dWeight = Math.Round(dRightBrench * _dicAddedWeight[strWeightKey], 2);
                                                    dRightWeightSum += dWeight;
                                                }
                                            }
                                        }
                                        // The heavier left side is served at the front. A tie
                                        // falls to the back side, including both sums being 0 when
                                        // no weight key matches.
                                        if (dLeftWeightSum > dRightWeightSum)
                                        {
                                            if (lstBraceSetInfo[nBraceIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                            {
                                                // When the start distance type is dt1800, the brace
                                                // is moved forward by half of dFrontDist, cut to a
                                                // whole number. The 0.001 keeps the cast from losing
                                                // a unit on values just under an integer. For
                                                // example, 1799.9995 / 2 + Constants.dMinMove truncates to 900
                                                // rather than 899, while 3601 gives 1800.
                                                double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dFrontDist / 2.0 + Constants.dMinMove);
                                                _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Front, dMoveLen, bPrevail);
                                            }
                                            else
                                            {
                                                // A start distance type other than dt1800 adds a
                                                // horizontal brace with code 1 on the front instead
                                                // of moving the brace.
                                                int prevBoltSize = 1;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                            }
                                        }
                                        else
                                        {
                                            // The back-side counterpart. A dt1800 end distance
                                            // type moves the brace back by half of dBackDist, with
                                            // the same addition and truncation as the front move.
                                            if (lstBraceSetInfo[nBraceIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                            {
                                                double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dBackDist / 2.0 + Constants.dMinMove);

                                                _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Back, dMoveLen, bPrevail);
                                            }
                                            else
                                            {
                                                // Any other end distance type adds a horizontal
                                                // brace with code 2 on the back.
                                                int prevBoltSize = 2;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //다음라인 영향구역과 연관있는 경우
                                    if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bHorNextZone &&
                                                    strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strHorInfluNextZoneNumber)
                                    {
                                        // The horizontal next-zone rule adds a horizontal brace
                                        // with code 1 at the next line's first brace, whatever
                                        // that brace's type. An empty next line gets code 10 on
                                        // the pending brace.
                                        int nNextLineIdx = nLineIdx + 1;
                                        if (lstLineInfo[nNextLineIdx].bOffsetPrevLine)
                                        {
                                            nNextLineIdx = lstLineInfo[nNextLineIdx].nOffsetNextLineIdx;
                                        }
                                        if (lstLineInfo[nNextLineIdx].nRealBraceCnt > 0)
                                        {
                                            int nextBraceIdx = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                            int nextBoltSize = 1;
                                            _parent.AddBrace(strLocation, nextBraceIdx, nextBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                        }
                                        else
                                        {
                                            int nextBoltSize = 10;
                                            _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                        }
                                        // Setting bVerSwitch skips the branch-weight comparison
                                        // for this pass.
                                        bVerSwitch = true;
                                    }
                                    if (!bVerSwitch)
                                    {
                                        // When the position is outside the next zone, the
                                        // branch-weight comparison decides the side, exactly as on
                                        // a shared line.
                                        st_BRACE_QUAKE_CAL_INFO stQuakeCalInfo = new st_BRACE_QUAKE_CAL_INFO();
                                        if (_dicHorBraceQuakeCal.ContainsKey(strLocation + "_" + strPosition))
                                            stQuakeCalInfo = _dicHorBraceQuakeCal[strLocation + "_" + strPosition];
                                        if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench == null ||
                                            lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench == null)
                                        {
                                            MessageBox.Show("가지배관의 정보가 제대로 설정 되지 않았습니다. 고정장치 배치를 다시 하세요!", Constants.strProgramName);
                                            break;
                                        }
                                        double dLeftWeightSum = 0;
                                        double dRightWeightSum = 0;
                                        for (int i = 0; i < 12; i++)
                                        {
                                            double dLeftBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench[i];
                                            double dRightBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench[i];
                                            string strWeightKey = stQuakeCalInfo.strFirePipeType + "_" + i.ToString();
                                            // Only positive lengths with a matching added-weight
                                            // key contribute. A missing key leaves that index out
                                            // of both sums.
                                            if (dLeftBrench > 0)
                                            {
                                                dLeftBrench = Math.Round(dLeftBrench / 1000, 2);
                                                if (_dicAddedWeight.ContainsKey(strWeightKey))
                                                {
                                                    double dWeight = Math.Round(dLeftBrench * _dicAddedWeight[strWeightKey], 2);
                                                    dLeftWeightSum += dWeight;
                                                }
                                            }
                                            if (dRightBrench > 0)
                                            {
                                                dRightBrench = Math.Round(dRightBrench / 1000, 2);
                                                if (_dicAddedWeight.ContainsKey(strWeightKey))
                                                {
                                                    double dWeight = Math.Round(dRightBrench * _dicAddedWeight[strWeightKey], 2);
                                                    dRightWeightSum += dWeight;
                                                }
                                            }
                                        }
                                        // Left strictly heavier goes to the front. Otherwise the
                                        // action goes to the back.
                                        if (dLeftWeightSum > dRightWeightSum)
                                        {
                                            if (lstBraceSetInfo[nBraceIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                            {
                                                double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dFrontDist / 2.0 + Constants.dMinMove);
                                                _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Front, dMoveLen, bPrevail);
                                            }
                                            else
                                            {
                                                int prevBoltSize = 1;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                            }
                                        }
                                        else
                                        {
                                            if (lstBraceSetInfo[nBraceIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                            {
                                                double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dBackDist / 2.0 + Constants.dMinMove);

                                                _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Back, dMoveLen, bPrevail);
                                            }
                                            else
                                            {
                                                int prevBoltSize = 2;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                            }
                                        }
                                        bVerSwitch = true;
                                    }
                                }
                            }
                            else
                            {
                                //다음라인 영향구역과 연관있는 경우
                                if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bHorNextZone &&
                                   strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strHorInfluNextZoneNumber)
                                {
                                    // A single pending horizontal position in the next zone
                                    // examines the next line's braces, like the two-position case
                                    // and unlike the single vertical case.
                                    int nNextLineIdx = nLineIdx + 1;
                                    if (lstLineInfo[nNextLineIdx].bOffsetPrevLine)
                                    {
                                        nNextLineIdx = lstLineInfo[nNextLineIdx].nOffsetNextLineIdx;
                                    }
                                    if (lstLineInfo[nNextLineIdx].nRealBraceCnt > 0)
                                    {
                                        int nextBraceIdx = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                        int nextBoltSize = 1;
                                        _parent.AddBrace(strLocation, nextBraceIdx, nextBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                    }
                                    else
                                    {
                                        int nextBoltSize = 10;
                                        _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                    }
                                    bVerSwitch = true;
                                }
                                if (!bVerSwitch)
                                {
                                    // A single pending horizontal position outside the next zone
                                    // goes straight to the branch-weight comparison.
                                    st_BRACE_QUAKE_CAL_INFO stQuakeCalInfo = new st_BRACE_QUAKE_CAL_INFO();
                                    if (_dicHorBraceQuakeCal.ContainsKey(strLocation + "_" + strPosition))
                                        stQuakeCalInfo = _dicHorBraceQuakeCal[strLocation + "_" + strPosition];
                                    if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench == null ||
                                        lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench == null)
                                    {
                                        MessageBox.Show("가지배관의 정보가 제대로 설정 되지 않았습니다. 고정장치 배치를 다시 하세요!", Constants.strProgramName);
                                        break;
                                    }
                                    double dLeftWeightSum = 0;
                                    double dRightWeightSum = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        double dLeftBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench[i];
                                        double dRightBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench[i];
                                        // Both sides use the same key for index i, so only the
                                        // lengths differ between the left and right contributions.
                                        string strWeightKey = stQuakeCalInfo.strFirePipeType + "_" + i.ToString();
                                        if (dLeftBrench > 0)
                                        {
                                            dLeftBrench = Math.Round(dLeftBrench / 1000, 2);
                                            if (_dicAddedWeight.ContainsKey(strWeightKey))
                                            {
                                                double dWeight = Math.Round(dLeftBrench * _dicAddedWeight[strWeightKey], 2);
                                                dLeftWeightSum += dWeight;
                                            }
                                        }
                                        if (dRightBrench > 0)
                                        {
                                            dRightBrench = Math.Round(dRightBrench / 1000, 2);
                                            if (_dicAddedWeight.ContainsKey(strWeightKey))
                                            {
                                                double dWeight = Math.Round(dRightBrench * _dicAddedWeight[strWeightKey], 2);
                                                dRightWeightSum += dWeight;
                                            }
                                        }
                                    }
                                    // As above, a dt1800 distance type on the chosen side moves
                                    // the brace by half that side's distance, and any other type
                                    // adds a brace with code 1 (front) or code 2 (back).
                                    if (dLeftWeightSum > dRightWeightSum)
                                    {
                                        if (lstBraceSetInfo[nBraceIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                        {
                                            double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dFrontDist / 2.0 + Constants.dMinMove);
                                            _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Front, dMoveLen, bPrevail);
                                        }
                                        else
                                        {
                                            int prevBoltSize = 1;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                        }
                                    }
                                    else
                                    {
                                        if (lstBraceSetInfo[nBraceIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                        {
                                            double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dBackDist / 2.0 + Constants.dMinMove);

                                            _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Back, dMoveLen, bPrevail);
                                        }
                                        else
                                        {
                                            int prevBoltSize = 2;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                        }
                                    }
                                    bVerSwitch = true;
                                }
                            }
                        }
                        #endregion
                    } //branch of direction
                }
                else if (nArrangeBraceIdx == 1) //수평진동인 경우
                {
                    #region 수평진동인 경우
                    // The index-1 rules remap the current line through its offset link up front,
                    // for both brace types. nPrevLineIdx was already taken from the brace's own
                    // line before this remap.
                    if (lstLineInfo[nLineIdx].bOffsetPrevLine)
                    {
                        nLineIdx = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
                    }
                    // The next line index is remapped only when it lies inside the list. For the
                    // last line it stays one past the end.
                    int nNextLineIdx = nLineIdx + 1;
                    if (nNextLineIdx < lstLineInfo.Count)
                    {
                        if (lstLineInfo[nNextLineIdx].bOffsetPrevLine)
                        {
                            nNextLineIdx = lstLineInfo[nNextLineIdx].nOffsetNextLineIdx;
                        }
                    }
                    int nCurStartBraceIdx = -1;
                    int nCurEndBraceIdx = -1;
                    int nCurRealBraceCnt = 0;
                    int nCurStRestrictCalIdx = -1;
                    int nCurEndRestrictCalIdx = -1;
                    int nCurStJointRestrictCalIdx = 0;
                    // The parent fills the current line's start and end brace indexes, its real
                    // brace count and three restrict-calculation indexes. Below,
                    // nCurStRestrictCalIdx and nCurEndRestrictCalIdx are compared with the pending
                    // brace index.
                    _parent.GetBraceIndexInfoOfLine(strLocation, nLineIdx, out nCurStartBraceIdx, out nCurEndBraceIdx, out nCurRealBraceCnt, out nCurStRestrictCalIdx, out nCurEndRestrictCalIdx, out nCurStJointRestrictCalIdx);
                    int nPrevStartBraceIdx = -1;
                    int nPrevEndBraceIdx = -1;
                    int nPrevRealBraceCnt = 0;
                    int nPrevStRestrictCalIdx = -1;
                    int nPrevEndRestrictCalIdx = -1;
                    int nPrevStJointRestrictCalIdx = 0;
                    // The previous line's info is requested only when nPrevLineIdx is 0 or more.
                    // Otherwise the out values keep their initial -1 and 0, and nPrevEndBraceIdx
                    // stays -1.
                    if (nPrevLineIdx > -1)
                    {
                        _parent.GetBraceIndexInfoOfLine(strLocation, nPrevLineIdx, out nPrevStartBraceIdx, out nPrevEndBraceIdx, out nPrevRealBraceCnt, out nPrevStRestrictCalIdx, out nPrevEndRestrictCalIdx, out nPrevStJointRestrictCalIdx);
                    }
                    // The index-1 vertical rules: previous zone first, then the adjacent pair, the
                    // restrict-edge rules, the next zone and the side rule.
                    if (eBraceType == e_BRACE_TYPE.VerticalBrace)
                    {
                        #region 수직배치
                        //이전라인 영향구역과 연관있는 경우
                        if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bVerPrevZone && strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strVerInfluPrevZoneNumber)
                        {
                            // With braces on the previous line, a vertical brace is added. It uses
                            // code 2 at that line's last brace when that brace is vertical, and
                            // code 9 at the pending brace otherwise.
                            if (lstLineInfo[nPrevLineIdx].nRealBraceCnt > 0)//버팀대가 배치 되어 있으면
                            {
                                bVerSwitch = true;
                                int nPrevBraceIdx = lstLineInfo[nPrevLineIdx].nBraceEndIdx;
                                if (lstBraceSetInfo[nPrevBraceIdx].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    int prevBoltSize = 2;
                                    _parent.AddBrace(_strLocation, nPrevBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                }
                                else //팔방
                                {
                                    int prevBoltSize = 9;
                                    _parent.AddBrace(_strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                }
                            }
                            else
                            {
                                // With no braces on the previous line, a four-way brace is added
                                // on the pending brace with code 9.
                                bVerSwitch = true;
                                int prevBoltSize = 9;
                                _parent.AddBrace(_strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.FourWayBrace, 0, bPrevail);
                            }
                        }
                        //첫번째 케이스 (필요버팀대가 2개 이상일 경우)
                        if (!bVerSwitch)
                        {
                            // The second pending vertical entry decides between the same-line and
                            // cross-line rules.
                            if (dictVerNeedReset.Count > 1) //처리해야할 배치들이 두 개 이상일 경우
                            {
                                var first = dictVerNeedReset.ElementAt(1);
                                string strFirstPosi = first.Key;
                                int nFirstBraceIdx = first.Value;

                                // Only the second line is remapped here, because nLineIdx was
                                // already remapped at the start of this branch.
                                int nFirstLineIdx = lstBraceSetInfo[nFirstBraceIdx].nLineIdx;
                                if (lstLineInfo[nFirstLineIdx].bOffsetPrevLine)
                                {
                                    nFirstLineIdx = lstLineInfo[nFirstLineIdx].nOffsetNextLineIdx;
                                }
                                if (nLineIdx == nFirstLineIdx) //동일한 라인
                                {
                                    // Adjacent pending braces share one vertical brace added with
                                    // code 2 after the first.
                                    if (nFirstBraceIdx - nBraceIdx == 1)
                                    {
                                        int prevBoltSize = 2;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                    }
                                    else
                                    {
                                        bVerSwitch = false;
                                        // The start-restrict rule applies when all of these hold:
                                        // the pending brace is the line's start restrict index,
                                        // the line is not flagged bStart, the previous line ends
                                        // with dt1800, and the current start caliber is no larger
                                        // than the previous end caliber (for example 65 against
                                        // 80).
                                        if (nCurStRestrictCalIdx == nBraceIdx && lstLineInfo[nLineIdx].bStart == false && lstLineInfo[nPrevLineIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                        {
                                            if (lstLineInfo[nLineIdx].nStartCaliber <= lstLineInfo[nPrevLineIdx].nEndCaliber)
                                            {
                                                // The previous line's last brace is moved back by
                                                // its back distance minus Global.dNearDist, but only
                                                // when that difference is positive. A back distance
                                                // at or under dNearDist gives no move. In either
                                                // case the brace then becomes horizontal with dt600
                                                // and no joint.
                                                double dMoveLenBack = lstBraceSetInfo[nPrevEndBraceIdx].dBackDist - Global.dNearDist;
                                                if (dMoveLenBack > 0) _parent.MoveBrace(strLocation, nPrevEndBraceIdx, e_DIRECTION.Back, dMoveLenBack, bPrevail);
                                                _parent.ChangeBrace(strLocation, nPrevEndBraceIdx, e_BRACE_TYPE.HorizontalBrace, false, e_DIST_TYPE.dt600, 0, bPrevail);
                                                bVerSwitch = true;
                                            }
                                        }
                                        if (!bVerSwitch)
                                        {
                                            // The end-restrict mirror. It needs the pending brace
                                            // to be the end restrict index, the line not flagged
                                            // bEnd, a next line starting with dt1800, and an end
                                            // caliber no larger than the next start caliber. It
                                            // runs only when the start rule did not act.
                                            if (nCurEndRestrictCalIdx == nBraceIdx && lstLineInfo[nLineIdx].bEnd == false && lstLineInfo[nNextLineIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                            {
                                                if (lstLineInfo[nLineIdx].nEndCaliber <= lstLineInfo[nNextLineIdx].nStartCaliber)
                                                {
                                                    int nMoveIdxFront = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                                    // The next line's first brace moves front by its
                                                    // front distance minus Global.dNearDist when that is
                                                    // positive, then becomes horizontal with dt600.
                                                    double dMoveLenFront = lstBraceSetInfo[nMoveIdxFront].dFrontDist - Global.dNearDist;
                                                    if (dMoveLenFront > 0) _parent.MoveBrace(strLocation, nMoveIdxFront, e_DIRECTION.Front, dMoveLenFront, bPrevail);
                                                    _parent.ChangeBrace(strLocation, nMoveIdxFront, e_BRACE_TYPE.HorizontalBrace, false, e_DIST_TYPE.dt600, 0, bPrevail);
                                                    bVerSwitch = true;
                                                }
                                            }
                                        }
                                        if (!bVerSwitch)
                                        {
                                            // When neither restrict rule acts, a vertical brace is
                                            // added on the longer side: code 1 when the front
                                            // distance is strictly greater, code 2 otherwise.
                                            if (lstBraceSetInfo[nBraceIdx].dFrontDist > lstBraceSetInfo[nBraceIdx].dBackDist)
                                            {
                                                int prevBoltSize = 1;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                            else
                                            {
                                                int prevBoltSize = 2;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //다음라인 영향구역과 연관있는 경우
                                    if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bVerNextZone)
                                    {
                                        // The cross-line case with the next-zone flag set. If the
                                        // position is not that zone's number, bNoChange stops the
                                        // loop after this pass with no edit and no recalculation.
                                        if (strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strVerInfluNextZoneNumber)
                                        {
                                            if (lstLineInfo[nNextLineIdx].nRealBraceCnt > 0)
                                            {
                                                int nNextSt = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                                int nNextBraceIdx = -1;
                                                // The next line is scanned from its start brace to
                                                // its end brace for the first vertical brace. The
                                                // break keeps the lowest such index.
                                                for (int i = nNextSt; i <= lstLineInfo[nNextLineIdx].nBraceEndIdx; i++)
                                                {
                                                    if (lstBraceSetInfo[i].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                                    {
                                                        nNextBraceIdx = i;
                                                        break;
                                                    }
                                                }

                                                // A vertical brace found on the next line gets
                                                // another vertical brace added with code 1. If none
                                                // is found, code 10 is added on the pending brace.
                                                if (nNextBraceIdx > -1)
                                                {
                                                    int nextBoltSize = 1;
                                                    _parent.AddBrace(strLocation, nNextBraceIdx, nextBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                                }
                                                else
                                                {
                                                    int nextBoltSize = 10;
                                                    _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                                }
                                            }
                                            else
                                            {
                                                // A next line without real braces also falls back to
                                                // code 10 on the pending brace.
                                                int nextBoltSize = 10;
                                                _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                        }
                                        else bNoChange = true;
                                    }
                                    else
                                    {
                                        // Without the next-zone flag, the same start-restrict,
                                        // end-restrict and side rules run as on a shared line.
                                        bVerSwitch = false;
                                        if (nCurStRestrictCalIdx == nBraceIdx && lstLineInfo[nLineIdx].bStart == false && lstLineInfo[nPrevLineIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                        {
                                            if (lstLineInfo[nLineIdx].nStartCaliber <= lstLineInfo[nPrevLineIdx].nEndCaliber)
                                            {
                                                double dMoveLenBack = lstBraceSetInfo[nPrevEndBraceIdx].dBackDist - Global.dNearDist;
                                                if (dMoveLenBack > 0) _parent.MoveBrace(strLocation, nPrevEndBraceIdx, e_DIRECTION.Back, dMoveLenBack, bPrevail);
                                                _parent.ChangeBrace(strLocation, nPrevEndBraceIdx, e_BRACE_TYPE.HorizontalBrace, false, e_DIST_TYPE.dt600, 0, bPrevail);
                                                bVerSwitch = true;
                                            }
                                        }
                                        if (!bVerSwitch)
                                        {
                                            if (nCurEndRestrictCalIdx == nBraceIdx && lstLineInfo[nLineIdx].bEnd == false && lstLineInfo[nNextLineIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                            {
                                                if (lstLineInfo[nLineIdx].nEndCaliber <= lstLineInfo[nNextLineIdx].nStartCaliber)
                                                {
                                                    int nMoveIdxFront = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                                    double dMoveLenFront = lstBraceSetInfo[nMoveIdxFront].dFrontDist - Global.dNearDist;
                                                    if (dMoveLenFront > 0) _parent.MoveBrace(strLocation, nMoveIdxFront, e_DIRECTION.Front, dMoveLenFront, bPrevail);
                                                    _parent.ChangeBrace(strLocation, nMoveIdxFront, e_BRACE_TYPE.HorizontalBrace, false, e_DIST_TYPE.dt600, 0, bPrevail);
                                                    bVerSwitch = true;
                                                }
                                            }
                                        }
                                        if (!bVerSwitch)
                                        {
                                            // The side rule: front strictly longer gives code 1; a
                                            // tie or a longer back gives code 2.
                                            if (lstBraceSetInfo[nBraceIdx].dFrontDist > lstBraceSetInfo[nBraceIdx].dBackDist)
                                            {
                                                int prevBoltSize = 1;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                            else
                                            {
                                                int prevBoltSize = 2;
                                                _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //다음라인 영향구역과 연관있는 경우
                                if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.bVerNextZone)
                                {
                                    // A single pending vertical position follows the same
                                    // next-zone test as the cross-line case, including bNoChange
                                    // when the position is not the zone's number.
                                    if (strPosition == lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.strVerInfluNextZoneNumber)
                                    {
                                        if (lstLineInfo[nNextLineIdx].nRealBraceCnt > 0)
                                        {
                                            int nNextSt = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                            int nNextBraceIdx = -1;
                                            // Only vertical braces on the next line qualify as the
                                            // anchor for the code-1 addition.
                                            for (int i = nNextSt; i <= lstLineInfo[nNextLineIdx].nBraceEndIdx; i++)
                                            {
                                                if (lstBraceSetInfo[i].eBraceType == e_BRACE_TYPE.VerticalBrace)
                                                {
                                                    nNextBraceIdx = i;
                                                    break;
                                                }
                                            }

                                            if (nNextBraceIdx > -1)
                                            {
                                                int nextBoltSize = 1;
                                                _parent.AddBrace(strLocation, nNextBraceIdx, nextBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                            else
                                            {
                                                int nextBoltSize = 10;
                                                _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                            }
                                        }
                                        else
                                        {
                                            // An empty next line adds code 10 on the pending
                                            // brace.
                                            int nextBoltSize = 10;
                                            _parent.AddBrace(strLocation, nBraceIdx, nextBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                        }
                                    }
                                    else bNoChange = true;
                                }
                                else
                                {
                                    // Without the next-zone flag, a single pending position goes
                                    // through the restrict-edge rules and then the side rule.
                                    bVerSwitch = false;
                                    if (nCurStRestrictCalIdx == nBraceIdx && lstLineInfo[nLineIdx].bStart == false && lstLineInfo[nPrevLineIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        if (lstLineInfo[nLineIdx].nStartCaliber <= lstLineInfo[nPrevLineIdx].nEndCaliber)
                                        {
                                            double dMoveLenBack = lstBraceSetInfo[nPrevEndBraceIdx].dBackDist - Global.dNearDist;
                                            if (dMoveLenBack > 0) _parent.MoveBrace(strLocation, nPrevEndBraceIdx, e_DIRECTION.Back, dMoveLenBack, bPrevail);
                                            _parent.ChangeBrace(strLocation, nPrevEndBraceIdx, e_BRACE_TYPE.HorizontalBrace, false, e_DIST_TYPE.dt600, 0, bPrevail);
                                            bVerSwitch = true;
                                        }
                                    }
                                    if (!bVerSwitch)
                                    {
                                        if (nCurEndRestrictCalIdx == nBraceIdx && lstLineInfo[nLineIdx].bEnd == false && lstLineInfo[nNextLineIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                        {
                                            if (lstLineInfo[nLineIdx].nEndCaliber <= lstLineInfo[nNextLineIdx].nStartCaliber)
                                            {
                                                int nMoveIdxFront = lstLineInfo[nNextLineIdx].nBraceStartIdx;
                                                double dMoveLenFront = lstBraceSetInfo[nMoveIdxFront].dFrontDist - Global.dNearDist;
                                                if (dMoveLenFront > 0) _parent.MoveBrace(strLocation, nMoveIdxFront, e_DIRECTION.Front, dMoveLenFront, bPrevail);
                                                _parent.ChangeBrace(strLocation, nMoveIdxFront, e_BRACE_TYPE.HorizontalBrace, false, e_DIST_TYPE.dt600, 0, bPrevail);
                                                bVerSwitch = true;
                                            }
                                        }
                                    }
                                    if (!bVerSwitch)
                                    {
                                        // The side choice compares the pending brace's own front
                                        // and back distances; equal distances give code 2.
                                        if (lstBraceSetInfo[nBraceIdx].dFrontDist > lstBraceSetInfo[nBraceIdx].dBackDist)
                                        {
                                            int prevBoltSize = 1;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                        }
                                        else
                                        {
                                            int prevBoltSize = 2;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.VerticalBrace, 0, bPrevail);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region 수평배치의 경우
                        // Horizontal positions under index 1 skip the influence-zone rules
                        // entirely. Every case ends in either the adjacent-pair addition or the
                        // branch-weight comparison.
                        if (dictHorNeedReset.Count > 1) //처리해야할 배치들이 두 개 이상일 경우
                        {
                            var first = dictHorNeedReset.ElementAt(1);
                            string strFirstPosi = first.Key;
                            int nFirstBraceIdx = first.Value;

                            if (lstLineInfo[nLineIdx].bOffsetPrevLine)
                            {
                                // nLineIdx was already remapped at the start of this branch. This
                                // applies the link again only if that target line is itself
                                // flagged.
                                nLineIdx = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
                            }
                            int nFirstLineIdx = lstBraceSetInfo[nFirstBraceIdx].nLineIdx;
                            if (lstLineInfo[nFirstLineIdx].bOffsetPrevLine)
                            {
                                nFirstLineIdx = lstLineInfo[nFirstLineIdx].nOffsetNextLineIdx;
                            }
                            if (nLineIdx == nFirstLineIdx) //동일한 라인
                            {
                                // Adjacent pending horizontal braces share one horizontal brace
                                // added with code 2 after the first.
                                if (nFirstBraceIdx - nBraceIdx == 1)
                                {
                                    int prevBoltSize = 2;
                                    _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                }
                                else
                                {
                                    // Non-adjacent pending braces on one line are handled per
                                    // brace by weighing the left and right branch lengths.
                                    st_BRACE_QUAKE_CAL_INFO stQuakeCalInfo = new st_BRACE_QUAKE_CAL_INFO();
                                    if (_dicHorBraceQuakeCal.ContainsKey(strLocation + "_" + strPosition))
                                        stQuakeCalInfo = _dicHorBraceQuakeCal[strLocation + "_" + strPosition];
                                    if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench == null ||
                                        lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench == null)
                                    {
                                        MessageBox.Show("가지배관의 정보가 제대로 설정 되지 않았습니다. 고정장치 배치를 다시 하세요!", Constants.strProgramName);
                                        break;
                                    }
                                    double dLeftWeightSum = 0;
                                    double dRightWeightSum = 0;
                                    for (int i = 0; i < 12; i++)
                                    {
                                        double dLeftBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench[i];
                                        double dRightBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench[i];
                                        string strWeightKey = stQuakeCalInfo.strFirePipeType + "_" + i.ToString();
                                        if (dLeftBrench > 0)
                                        {
                                            dLeftBrench = Math.Round(dLeftBrench / 1000, 2);
                                            if (_dicAddedWeight.ContainsKey(strWeightKey))
                                            {
                                                double dWeight = Math.Round(dLeftBrench * _dicAddedWeight[strWeightKey], 2);
                                                dLeftWeightSum += dWeight;
                                            }
                                        }
                                        if (dRightBrench > 0)
                                        {
                                            dRightBrench = Math.Round(dRightBrench / 1000, 2);
                                            if (_dicAddedWeight.ContainsKey(strWeightKey))
                                            {
                                                double dWeight = Math.Round(dRightBrench * _dicAddedWeight[strWeightKey], 2);
                                                dRightWeightSum += dWeight;
                                            }
                                        }
                                    }
                                    // The heavier left side acts at the front: a move by half
                                    // dFrontDist for a dt1800 start, otherwise code 1. A tie goes
                                    // to the back.
                                    if (dLeftWeightSum > dRightWeightSum)
                                    {
                                        if (lstBraceSetInfo[nBraceIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                        {
                                            double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dFrontDist / 2.0 + Constants.dMinMove);
                                            _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Front, dMoveLen, bPrevail);
                                        }
                                        else
                                        {
                                            int prevBoltSize = 1;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                        }
                                    }
                                    else
                                    {
                                        if (lstBraceSetInfo[nBraceIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                        {
                                            double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dBackDist / 2.0 + Constants.dMinMove);

                                            _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Back, dMoveLen, bPrevail);
                                        }
                                        else
                                        {
                                            int prevBoltSize = 2;
                                            _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The cross-line case uses the same branch-weight comparison, with
                                // no adjacent-pair check.
                                st_BRACE_QUAKE_CAL_INFO stQuakeCalInfo = new st_BRACE_QUAKE_CAL_INFO();
                                if (_dicHorBraceQuakeCal.ContainsKey(strLocation + "_" + strPosition))
                                    stQuakeCalInfo = _dicHorBraceQuakeCal[strLocation + "_" + strPosition];
                                if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench == null ||
                                            lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench == null)
                                {
                                    MessageBox.Show("가지배관의 정보가 제대로 설정 되지 않았습니다. 고정장치 배치를 다시 하세요!", Constants.strProgramName);
                                    break;
                                }
                                double dLeftWeightSum = 0;
                                double dRightWeightSum = 0;
                                for (int i = 0; i < 12; i++)
                                {
                                    double dLeftBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench[i];
                                    double dRightBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench[i];
                                    string strWeightKey = stQuakeCalInfo.strFirePipeType + "_" + i.ToString();
                                    if (dLeftBrench > 0)
                                    {
                                        dLeftBrench = Math.Round(dLeftBrench / 1000, 2);
                                        if (_dicAddedWeight.ContainsKey(strWeightKey))
                                        {
                                            double dWeight = Math.Round(dLeftBrench * _dicAddedWeight[strWeightKey], 2);
                                            dLeftWeightSum += dWeight;
                                        }
                                    }
                                    if (dRightBrench > 0)
                                    {
                                        dRightBrench = Math.Round(dRightBrench / 1000, 2);
                                        if (_dicAddedWeight.ContainsKey(strWeightKey))
                                        {
                                            double dWeight = Math.Round(dRightBrench * _dicAddedWeight[strWeightKey], 2);
                                            dRightWeightSum += dWeight;
                                        }
                                    }
                                }
                                if (dLeftWeightSum > dRightWeightSum)
                                {
                                    if (lstBraceSetInfo[nBraceIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                    {
                                        double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dFrontDist / 2.0 + Constants.dMinMove);
                                        _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Front, dMoveLen, bPrevail);
                                    }
                                    else
                                    {
                                        int prevBoltSize = 1;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                    }
                                }
                                else
                                {
                                    if (lstBraceSetInfo[nBraceIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dBackDist / 2.0 + Constants.dMinMove);

                                        _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Back, dMoveLen, bPrevail);
                                    }
                                    else
                                    {
                                        int prevBoltSize = 2;
                                        _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A single pending horizontal position goes through the same
                            // comparison as well.
                            st_BRACE_QUAKE_CAL_INFO stQuakeCalInfo = new st_BRACE_QUAKE_CAL_INFO();
                            if (_dicHorBraceQuakeCal.ContainsKey(strLocation + "_" + strPosition))
                                stQuakeCalInfo = _dicHorBraceQuakeCal[strLocation + "_" + strPosition];
                            if (lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench == null ||
                                            lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench == null)
                            {
                                MessageBox.Show("가지배관의 정보가 제대로 설정 되지 않았습니다. 고정장치 배치를 다시 하세요!", Constants.strProgramName);
                                break;
                            }
                            double dLeftWeightSum = 0;
                            double dRightWeightSum = 0;
                            for (int i = 0; i < 12; i++)
                            {
                                double dLeftBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrLeftBrench[i];
                                double dRightBrench = lstBraceSetInfo[nBraceIdx].stInfluZoneInfo.stHorInfluZone.dArrRightBrench[i];
                                string strWeightKey = stQuakeCalInfo.strFirePipeType + "_" + i.ToString();
                                if (dLeftBrench > 0)
                                {
                                    dLeftBrench = Math.Round(dLeftBrench / 1000, 2);
                                    if (_dicAddedWeight.ContainsKey(strWeightKey))
                                    {
                                        double dWeight = Math.Round(dLeftBrench * _dicAddedWeight[strWeightKey], 2);
                                        dLeftWeightSum += dWeight;
                                    }
                                }
                                if (dRightBrench > 0)
                                {
                                    dRightBrench = Math.Round(dRightBrench / 1000, 2);
                                    if (_dicAddedWeight.ContainsKey(strWeightKey))
                                    {
                                        double dWeight = Math.Round(dRightBrench * _dicAddedWeight[strWeightKey], 2);
                                        dRightWeightSum += dWeight;
                                    }
                                }
                            }
                            // For example, a left sum of 3.5 against a right sum of 3.5 takes the
                            // back branch: a move by half dBackDist for a dt1800 end type,
                            // otherwise code 2.
                            if (dLeftWeightSum > dRightWeightSum)
                            {
                                if (lstBraceSetInfo[nBraceIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                {
                                    double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dFrontDist / 2.0 + Constants.dMinMove);
                                    _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Front, dMoveLen, bPrevail);
                                }
                                else
                                {
                                    int prevBoltSize = 1;
                                    _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                }
                            }
                            else
                            {
                                if (lstBraceSetInfo[nBraceIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                {
                                    double dMoveLen = (int)(lstBraceSetInfo[nBraceIdx].dBackDist / 2.0 + Constants.dMinMove);

                                    _parent.MoveBrace(strLocation, nBraceIdx, e_DIRECTION.Back, dMoveLen, bPrevail);
                                }
                                else
                                {
                                    int prevBoltSize = 2;
                                    _parent.AddBrace(strLocation, nBraceIdx, prevBoltSize, e_BRACE_TYPE.HorizontalBrace, 0, bPrevail);
                                }
                            }
                        }
                        #endregion
                    }
                    #endregion
                }

                // bNoChange ends the run here, before the recalculation, so the pending lists are
                // not refreshed and the completion text follows.
                if (bNoChange) break;

                // Recalculates after this pass's edit so the lists queried below reflect it; the
                // result is not checked. The 100 ms sleep then blocks this thread between passes.
                ReSetData(nArrangeBraceIdx, true); //버팀대 계산
                Thread.Sleep(100);

                // The vertical list is queried again only while it still had entries. Once a query
                // returns it empty, it is not queried again, and later passes deal only with
                // horizontal positions.
                if (dictVerNeedReset.Count > 0)
                {
                    dictVerNeedReset = GetNeedResetBracePositionList(e_BRACE_TYPE.VerticalBrace);
                }
                // The horizontal list is queried after every pass, so positions that an edit newly
                // puts over the limit are picked up.
                dictHorNeedReset = GetNeedResetBracePositionList(e_BRACE_TYPE.HorizontalBrace);

                nTotalCount = dictVerNeedReset.Count + dictHorNeedReset.Count;
                // nCount becomes the number cleared since the start. For example, TotalCount 5
                // with 4 still pending gives nCount 1. If an edit raises the pending count to 6,
                // nCount becomes -1 and the loop goes on.
                nCount = prgForm.TotalCount - nTotalCount;
                prgForm.SetCount(nCount);
            }
            // This is reached after a normal finish and after every break, including a stop for
            // missing branch data or bNoChange.
            prgForm.Text = "버팀대 자동 재배치를 완료 하였습니다.";
            // The completion title stays visible for two seconds, with this thread blocked, before
            // the form closes.
            Thread.Sleep(2000);
            prgForm.Close();
        }
        #endregion
    }
}
