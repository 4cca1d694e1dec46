/*
 * Inserts one brace into a pipe line's brace sequence for an area, then redraws. AddBrace reads
 * three per-area collections held by the class (_dicTotBrace, _dicTotLineInfo, _dicTotUnitLine)
 * and picks a target line from the selected brace and the add mode. It then either hands that line
 * to ReSetBracePosition or splices a new st_BRACE_SET_INFO into the area's flat brace list,
 * splitting front and back gaps with its neighbours and placing it through GetUnitLineIndex,
 * GetSettingPosition and GetBraceDir. Each line stores start and end indexes into that one list,
 * so every insertion is followed by shifting those indexes for later lines and renumbering later
 * braces. The edited list is stored back, the related layer is cleared unless bReset is set, and
 * DrawBrace and a regen follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.GraphicsSystem;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.EditorInput;
using System.Windows.Forms;
using Elletro;

namespace Elletro
{
    partial class Brace
    {
        /// <summary>
        /// nSelIdx indexes the area's brace list, and the line that owns that brace decides which
        /// line is edited. nAddMode is one of the Constants.ADD_* values handled below. eBraceType
        /// is the type the new brace gets, and dAddBraceDist is read only by ADD_START and ADD_END,
        /// where it becomes the gap between the new brace and the selected one. Every refusal shows
        /// a MessageBox and returns before any list entry is written, because lines before the
        /// target are never touched. bReset true skips the layer clear and the regen at the end and
        /// is passed on to DrawBrace.
        /// </summary>
        public void AddBrace(Dictionary<string, st_AREA> dicArea, string strAreaName, int nSelIdx, int nAddMode, e_BRACE_TYPE eBraceType, double dAddBraceDist, bool bReset = false)
        {
            // The area has to be present in all three per-area collections. Otherwise the method
            // returns with no message, no list change and no redraw.
            if (!_dicTotBrace.ContainsKey(strAreaName) || !_dicTotLineInfo.ContainsKey(strAreaName) || !_dicTotUnitLine.ContainsKey(strAreaName))
            {
                return;
            }

            // These three locals are replaced at once by the lists stored for the area. Every
            // Insert, Add and indexed assignment below therefore acts on the lists held in the
            // dictionaries.
            List<st_BRACE_SET_INFO> lstBraceSetInfo = new List<st_BRACE_SET_INFO>();
            List<st_LINE_INFO> lstLineInfo = new List<st_LINE_INFO>();          // 전체 라인 정보(좌표, 구간, 레이어, 배관명, 배관 길이 등등)
            List<st_UNIT_LINE> lstTotUnitLine = new List<st_UNIT_LINE>();       // 각 라인별 연결해놓은 유니트 라인 정보

            /////////////////////////////////////////////////////////////////////////////////////////
            // 입력값 Set

            lstBraceSetInfo = _dicTotBrace[strAreaName];
            lstLineInfo = _dicTotLineInfo[strAreaName];
            lstTotUnitLine = _dicTotUnitLine[strAreaName];

            // nLineIdx is the line that owns the selected brace. It is the starting point for
            // choosing the target line. It is also the line whose vertical brace count is tested
            // just below, whatever mode is asked for.
            int nLineIdx = lstBraceSetInfo[nSelIdx].nLineIdx;       // 배관 인덱스

            // 배관 인덱스는 방향에 따른 인덱스, 정렬된 배관 정보가 필요하다면, Offset 쌍의 앞선 배관 인덱스로 설정
            int nSortLineIdx = nLineIdx;

            // dFulLength is read only by the ADD_PREV_LINE / ADD_NEXT_LINE branch. Those modes
            // always overwrite it below with the neighbouring line's length, or with the whole
            // offset run's length, and the single brace is centred over that length.
            double dFulLength = lstLineInfo[nSortLineIdx].dLength;

            // 종방향 버팀이 한개라도 있으면, Retun(반환) 처리
            if (lstLineInfo[nLineIdx].nVerBraceCnt > 0)
            {
                // A vertical brace anywhere on the selected line blocks every add mode, including
                // ADD_ALL and the neighbouring-line modes, because this test runs before the mode
                // is examined.
                MessageBox.Show("종방향 버팀대가 섞여 있는 배관은 버팀대 추가 불가!\n수동으로 추가 후 역계산을 이용하세요!", Constants.strProgramName);
                return;
            }

            // 배관 인덱스 옵셋 처음 배관 시행착오 선택시 Offset Next를 인덱스로 처리.
            if (lstLineInfo[nLineIdx].bOffsetPrevLine == true)
            {
                // For an offset pair, the brace bookkeeping is read from the later line
                // (bOffsetNextLine), and the placement walk below starts from that line's
                // nOffsetPrevLineIdx. A brace selected on the earlier line of a pair therefore
                // retargets to the later one.
                nSortLineIdx = lstLineInfo[nSortLineIdx].nOffsetNextLineIdx;
            }

            #region : 추가 처리 관련

            // Only the two neighbouring-line modes move the target away from the selected line.
            // Every other mode keeps nSortLineIdx as set above.
            if (nAddMode == Constants.ADD_PREV_LINE)
            {
                // Refuses when there is no line before index 0, or when the selected line is
                // flagged bStart and so has no connected line before it.
                if (nLineIdx - 1 < 0 || lstLineInfo[nLineIdx].bStart == true)
                {
                    MessageBox.Show("연결된 직전 배관이 없습니다!", Constants.strProgramName);
                    return;
                }

                int nPrevLineIdx = nLineIdx;

                if (lstLineInfo[nLineIdx].bOffsetNextLine == true)
                {
                    // Offset에서 뒷선이면 앞선 인덱스로 교체
                    nPrevLineIdx = lstLineInfo[nLineIdx].nOffsetPrevLineIdx;
                }
                nSortLineIdx = nPrevLineIdx - 1;
                dFulLength = lstLineInfo[nSortLineIdx].dLength;

                // Offset이면 Offset에 따른 총길이로 처리 한다.
                if (lstLineInfo[nSortLineIdx].bOffsetNextLine == true || lstLineInfo[nSortLineIdx].bOffsetPrevLine == true)
                {
                    // When the neighbour belongs to an offset pair, either half, the brace is
                    // centred over the whole run, so dOffsetTotLength replaces the single segment
                    // length.
                    dFulLength = lstLineInfo[nSortLineIdx].dOffsetTotLength;
                }
            }
            else if (nAddMode == Constants.ADD_NEXT_LINE)
            {
                // Refuses when the selected line is the last entry of lstLineInfo or is flagged
                // bEnd, so that no following connected line exists.
                if (nLineIdx + 1 > lstLineInfo.Count - 1 || lstLineInfo[nLineIdx].bEnd == true)
                {
                    MessageBox.Show("연결된 직후 배관이 없습니다!", Constants.strProgramName);
                    return;
                }

                // nSortLineIdx is already the later line of an offset pair at this point, so one
                // step forward lands on the line after the whole pair and not on its partner.
                nSortLineIdx = nSortLineIdx + 1;
                dFulLength = lstLineInfo[nSortLineIdx].dLength;
                if (lstLineInfo[nSortLineIdx].bOffsetNextLine == true || lstLineInfo[nSortLineIdx].bOffsetPrevLine == true)
                {
                    dFulLength = lstLineInfo[nSortLineIdx].dOffsetTotLength;
                }
            }
            #endregion

            // nAddIndex is the list position where ADD_PREV and ADD_NEXT insert: nSelIdx to go
            // before the selected brace, nSelIdx + 1 to go after it. It is also the pivot for the
            // four-way flag clean-up. It stays 0 in every other mode. nUnitLineIdx receives
            // GetUnitLineIndex's result for whichever brace gets placed.
            int nAddIndex = 0;
            int nUnitLineIdx = 0;

            // 원점 처리하는 이유는 전체 라인 정보에 좌표 변화가 없으며, 왜곡 및 회전을 시키기 위해 존재 한다.
            Point3d pt3dOrigin = new Point3d();

            // 추가 번호 처리(선택된 번호 기준으로 설치는 "Start", 선택된 Index Position과 설치되는 Position이 다른 경우 숫자가 달라진다.)
            if (nAddMode == Constants.ADD_PREV)
                nAddIndex = nSelIdx;
            else if (nAddMode == Constants.ADD_NEXT)
                nAddIndex = (nSelIdx + 1);

            // ADD_ALL does no splicing in this method. The target line is passed alone to
            // ReSetBracePosition with the requested type, and control then goes to storing the
            // list, clearing the layer and redrawing, the same as the other modes.
            if (nAddMode == Constants.ADD_ALL)
            {
                List<int> lstFrontLineIdx = new List<int>();
                lstFrontLineIdx.Add(nSortLineIdx);
                ReSetBracePosition(strAreaName, lstFrontLineIdx, eBraceType);
            }
            else
            {
                #region : 공통
                // 배관 버팀이 시작 하는 Index
                int nLineStartBraceIndex = lstLineInfo[nSortLineIdx].nBraceStartIdx;

                // 해당 배관 인덱스의 버팀 Idx를 파악하기 위한 Count

                int nHorBraceNumber = 0;
                // The three counters continue numbering per type across the whole area. They start
                // at the number of braces of each type that sit before the target line's first
                // brace, and each brace renumbered later takes the current value and advances it.
                // Example: two horizontals and one four-way before the line give horizontal 3,
                // vertical 1, four-way 1, because a four-way counts in all three.
                int nVerBraceNumber = 0;
                int nFourBraceNumber = 0;


                // 해당 버팀 인덱스 획득, 버팀대 시작, 종, 4방면, 일반 버팀대 헤드 인덱스 파악용, 동일한 버팀대는 기존 설정 값 사용.
                for (int nBraceIndex = 0; nBraceIndex < nLineStartBraceIndex; nBraceIndex++)
                {
                    // Only list positions below the target line's first brace index are counted.
                    // Branch braces in that range are counted too, whereas the renumbering pass at
                    // the end skips them.
                    if (lstBraceSetInfo[nBraceIndex].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                    {
                        nHorBraceNumber++;
                    }
                    else if (lstBraceSetInfo[nBraceIndex].eBraceType == e_BRACE_TYPE.VerticalBrace)
                    {
                        nVerBraceNumber++;
                    }
                    else if (lstBraceSetInfo[nBraceIndex].eBraceType == e_BRACE_TYPE.FourWayBrace)
                    {
                        // A four-way brace advances the four-way, horizontal and vertical counters
                        // together, the same way four-way braces are numbered further down.
                        nFourBraceNumber++;
                        nHorBraceNumber++;
                        nVerBraceNumber++;
                    }
                }

                #endregion

                #region : 배관별 버팀대 분포 2022.02.23

                // 설정된 총 배관 Index 만큼 배관 버팀대 분포 처리
                // 주요 정보 : 배관별 버팀대 분포, 버팀대 시작 종 처리, 

                for (int nSetIdx = 0; nSetIdx < lstLineInfo.Count; nSetIdx++)
                {
                    // 2022.04.08 : 항상 정방향만 인덱스 사용
                    st_LINE_INFO stLineInfo = lstLineInfo[nSetIdx];

                    // 시작 Brace Index
                    int nBraceStartIdx = stLineInfo.nBraceStartIdx;

                    #region : 추가 버팀대 처리(인덱스가 맞으면 버팀대 배관의 Index 정보 처리, 그렇지 않으면 버팀대 분포 이동 처리)

                    // Only the target line is edited brace by brace. Lines after it that own
                    // braces just have their index range shifted in the else branch, and lines
                    // before it are left as they are.
                    if (nSetIdx == nSortLineIdx)
                    {
                        // ADD_PREV inserts the new brace just in front of the selected one and
                        // ADD_NEXT just behind it, in both cases splitting the gap on that side in
                        // half.
                        if (nAddMode == Constants.ADD_PREV || nAddMode == Constants.ADD_NEXT)
                        {
                            #region : 앞에 놓기 또는 뒤에 놓기 일때 기존 Start, End가 인접 배관 버팀대(1800), 단부(1800)일때 앞뒤로 놓을 수 없음.

                            // 체크 : 이전 놓기에서 첫번째 찾은 버팀대가 있어도 처리는 못함.(2022.03.08)
                            if (nAddMode == Constants.ADD_PREV)
                            {
                                // A selected brace whose start type is dt1800 cannot get a brace
                                // in front of it. Lines earlier in the loop were not modified, so
                                // this return leaves every list as it was.
                                if (lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 앞에 놓을 수 없습니다!", Constants.strProgramName);
                                    return;
                                }
                            }
                            else if (nAddMode == Constants.ADD_NEXT)
                            {
                                // The mirror rule for ADD_NEXT: a dt1800 end type on the selected
                                // brace blocks adding behind it.
                                if (lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt1800)
                                {
                                    MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 뒤에 놓을 수 없습니다!", Constants.strProgramName);
                                    return;
                                }
                            }

                            #endregion

                            // dCorrect receives the correction that GetUnitLineIndex returns for
                            // the new brace. A non-zero integer part later slides the brace and
                            // adjusts its neighbour's gap.
                            double dCorrect = 0.0f;

                            // The line's counts are raised before the loop, so the loop below
                            // makes one more pass than the line had braces. stLineInfo goes back
                            // into lstLineInfo only at the end of the branch.
                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;
                            // Passes cover positions nBraceStartIdx .. nBraceStartIdx + count - 1
                            // of the grown line. Before nAddIndex each pass reads an existing
                            // brace of the line. The pass at nAddIndex Inserts the new brace, and
                            // later passes read the old braces from one index higher. Example:
                            // braces at 10, 11, 12 with ADD_NEXT on 11 → nAddIndex 12; passes 10
                            // and 11 edit in place, pass 12 inserts, pass 13 reads the former 12.
                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                // The test uses the count still stored in lstLineInfo, not the
                                // raised local count. So a line that had a single brace reads the
                                // entry at nSelIdx on every pass, instead of nBraceStartIdx +
                                // pass.
                                if (lstLineInfo[nSetIdx].nRealBraceCnt > 1)
                                {
                                    stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];
                                }
                                else
                                {
                                    stReSetBraceSetInfo = lstBraceSetInfo[nSelIdx];
                                }

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 추가 설정 버팀 인덱스
                                if (nBraceStartIdx + nRealBraceCnt == nAddIndex)
                                {
                                    // The pass at nAddIndex builds the new brace from the selected
                                    // brace's fields. Everything not overwritten here, such as
                                    // layer-related data and flags, is inherited from it.
                                    stReSetBraceSetInfo = lstBraceSetInfo[nSelIdx];
                                    if (nAddMode == Constants.ADD_PREV)
                                    {
                                        // In ADD_PREV, a dt0 start on the selected brace moves to
                                        // the new brace in front of it, and the selected brace's
                                        // start becomes dtNormal, so dt0 stays on the outermost
                                        // brace. Any other start type leaves the selected brace
                                        // alone, and the new brace starts dtNormal.
                                        if (lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt0)
                                        {
                                            // 기존 인덱스 부터 설정 변경(앞)
                                            stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dt0;
                                            // 새로 기입된 인덱스에게 설정 변경(뒤)
                                            st_BRACE_SET_INFO stPrevNewBraceSetInfo = new st_BRACE_SET_INFO();
                                            stPrevNewBraceSetInfo = lstBraceSetInfo[nSelIdx];
                                            stPrevNewBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                            lstBraceSetInfo[nSelIdx] = stPrevNewBraceSetInfo;
                                        }
                                        else
                                        {
                                            stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                        }
                                    }
                                    else
                                    {
                                        stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    }

                                    // ADD_NEXT mirrors this on the end side. A dt0 end moves to
                                    // the new brace, which now comes after the selected one, and
                                    // the selected brace's end becomes dtNormal; otherwise the new
                                    // brace simply ends dtNormal.
                                    if (nAddMode == Constants.ADD_NEXT)
                                    {
                                        if (lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt0)
                                        {
                                            stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dt0;

                                            st_BRACE_SET_INFO stNextNewBraceSetInfo = new st_BRACE_SET_INFO();
                                            stNextNewBraceSetInfo = lstBraceSetInfo[nSelIdx];
                                            stNextNewBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                            lstBraceSetInfo[nSelIdx] = stNextNewBraceSetInfo;
                                        }
                                        else
                                        {
                                            stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                        }
                                    }
                                    else
                                    {
                                        stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                    }


                                    // Front, Back  설정
                                    if (nAddMode == Constants.ADD_PREV)
                                    {
                                        // The selected brace's front gap is halved and shared. The
                                        // new brace gets half as both front and back, the selected
                                        // brace keeps half as its front, and the brace before the
                                        // new one gets half as its back when this is not the
                                        // line's first pass. Example: front gap 2400 → new brace
                                        // 1200 | 1200, selected front 1200, previous back 1200.
                                        stReSetBraceSetInfo.dFrontDist = (lstBraceSetInfo[nSelIdx].dFrontDist) / 2;
                                        stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;

                                        st_BRACE_SET_INFO stPrevNewBraceSetInfo = new st_BRACE_SET_INFO();
                                        stPrevNewBraceSetInfo = lstBraceSetInfo[nSelIdx];
                                        stPrevNewBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dBackDist;
                                        lstBraceSetInfo[nSelIdx] = stPrevNewBraceSetInfo;

                                        // 추가된 버팀대(중간 산입)
                                        if (nRealBraceCnt > 0)
                                        {
                                            st_BRACE_SET_INFO stPrevNewBackDistBraceSetInfo = new st_BRACE_SET_INFO();
                                            stPrevNewBackDistBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt - 1];
                                            stPrevNewBackDistBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;
                                            lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt - 1] = stPrevNewBackDistBraceSetInfo;
                                        }
                                    }
                                    else
                                    {
                                        // ADD_NEXT halves the selected brace's back gap instead.
                                        // The selected brace's back and the new brace's front and
                                        // back all become that half. The following brace, still at
                                        // nBraceStartIdx + pass because the Insert has not
                                        // happened yet, gets the half as its front when one
                                        // exists.
                                        stReSetBraceSetInfo.dFrontDist = (lstBraceSetInfo[nSelIdx].dBackDist) / 2;
                                        stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;

                                        st_BRACE_SET_INFO stNextNewBraceSetInfo = new st_BRACE_SET_INFO();
                                        stNextNewBraceSetInfo = lstBraceSetInfo[nSelIdx];
                                        stNextNewBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;
                                        lstBraceSetInfo[nSelIdx] = stNextNewBraceSetInfo;

                                        // 추가된 버팀대(중간 산입)
                                        if (nRealBraceCnt < (stLineInfo.nRealBraceCnt - 1))
                                        {
                                            st_BRACE_SET_INFO stNextNewFrontDistBraceSetInfo = new st_BRACE_SET_INFO();
                                            stNextNewFrontDistBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];
                                            stNextNewFrontDistBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dBackDist;
                                            lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt] = stNextNewFrontDistBraceSetInfo;
                                        }
                                    }

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    // The new brace starts with both vertical-run flags cleared.
                                    // bVerticalStart is then recomputed for it below, like for
                                    // every other pass.
                                    stReSetBraceSetInfo.bVerticalEnd = false;
                                }

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                // Each brace of the line is renumbered from scratch. nIdx follows
                                // its list position, the last-number fields and all three type
                                // indexes are zeroed, and st_INFLU_ZONE_INFO is replaced, so only
                                // the index matching the brace's type is set again below.
                                stReSetBraceSetInfo.nVerLastNo = 0;
                                stReSetBraceSetInfo.nHorBraceIdx = 0;
                                stReSetBraceSetInfo.nVerBraceIdx = 0;
                                stReSetBraceSetInfo.nFourBraceIdx = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    // Numbering continues from the counters built before the line.
                                    // Any type that is neither horizontal nor vertical falls to
                                    // the last branch and takes a number in all three sequences.
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }
                                else if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    // bVerticalStartFlag turns on at the first horizontal brace
                                    // whose start type is dt1800 or dt0, and it stays on for the
                                    // rest of this pass over the line.
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    // Once that happens, the first vertical or four-way brace with
                                    // a dtNormal start gets bVerticalStart. bVerticalEndFlag then
                                    // keeps every later brace from getting it, so at most one
                                    // brace per line is marked. Example: H(dt1800), H, V, 4W →
                                    // only V is marked.
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    // Every other brace has bVerticalStart cleared, including the
                                    // new brace and any value the stored entry already held.
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 밸브 버팀대 처리(2022.04.11)

                                // 밸브 버팀대 처리 : 종으로 넘어갈 때는 4방면 버팀대만 적용(2022.04.11)
                                if (stReSetBraceSetInfo.eStartDistType != e_DIST_TYPE.dt600 || stReSetBraceSetInfo.eBraceType != e_BRACE_TYPE.FourWayBrace)
                                {
                                    // bValveBrace is kept only on a four-way brace whose start
                                    // type is dt600. Every other brace of the line has it cleared
                                    // on each pass.
                                    stReSetBraceSetInfo.bValveBrace = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    // The final pass marks the line's last brace. All earlier
                                    // passes clear bLineLastBrace in the else branch, so only one
                                    // brace of the line carries it.
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    // When the last brace is horizontal and ends dt1800, the
                                    // search walks back from the brace before it. It sets
                                    // bVerticalEnd on the nearest vertical or four-way brace with
                                    // a dtNormal end, then stops. It steps at most count - 1
                                    // places, so it never leaves the line's range.
                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion
                                }
                                else
                                {
                                    // Non-last braces have bLineLastBrace cleared, which drops the
                                    // flag from the previous last brace when ADD_NEXT adds behind
                                    // it.
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // 버팀대 추가 위치 또는 이동 위치에 배관 Feature 설치
                                if (stReSetBraceSetInfo.nIdx == nAddIndex)
                                {
                                    // Only the pass at nAddIndex places a brace. First it needs
                                    // the brace's distance from the start of the line: the front
                                    // gaps of every earlier brace of the line plus its own.
                                    // Example: earlier fronts 1000 and 1500 and own front 750 →
                                    // 3250.
                                    double dFindLinePt = 0.0f;        // 찾은 배관내 위치

                                    // 버팀대 꼬리 부터 추가되는 인덱스 까지 합쳐서 Distance 찾기(2022.04.24)
                                    for (int nSumIdx = nLineStartBraceIndex; nSumIdx < nAddIndex; nSumIdx++)
                                    {
                                        dFindLinePt += lstBraceSetInfo[nSumIdx].dFrontDist;
                                    }

                                    // 추가되는 Brace Info Front Distance 합산(2022.04.24)
                                    dFindLinePt += stReSetBraceSetInfo.dFrontDist;
                                    // dFindTotalPt keeps that line distance. dFindLinePt is turned
                                    // into a distance inside one segment by the offset walk below.
                                    double dFindTotalPt = dFindLinePt;      // 배관 시작부터 버팀대까지의 전체 거리

                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    double dLineLength = stLineInfo.dLength;
                                    bool bLineStartFlag = stLineInfo.bStart;
                                    // nFindLineInsideIdx is the segment the brace ends up on. On a
                                    // line that is not the later half of an offset pair, the walk
                                    // never runs, so the brace stays on nSetIdx at the summed
                                    // distance.
                                    int nFindLineInsideIdx = nSetIdx;

                                    double dSumLength = 0.0f;
                                    int nFindLineIdx = nSetIdx;

                                    // For the later half of an offset pair, distances run from the
                                    // start of the earlier half, so the walk starts at
                                    // nOffsetPrevLineIdx.
                                    if (stLineInfo.bOffsetNextLine)
                                    {
                                        nFindLineIdx = stLineInfo.nOffsetPrevLineIdx;
                                    }

                                    int nOffsetIndex = nFindLineIdx;
                                    bool bFindPositionFlag = false;
                                    // bFindPositionFlag records that the brace was moved off a
                                    // bOffset segment. bResetFlag records that it was moved back
                                    // onto the earlier segment. Both feed the gap adjustment after
                                    // the walk.
                                    bool bResetFlag = false;

                                    // Adds segment lengths one by one until the running sum
                                    // reaches the brace distance, comparing both values truncated
                                    // to int; for example, a sum of 2499.6 counts as reaching
                                    // 2499.9. After each segment passed, dFindLinePt becomes the
                                    // remaining distance into the next one. Example: first segment
                                    // 2000, brace at 2500 → 500 into the next segment.
                                    while (stLineInfo.bOffsetNextLine)
                                    {
                                        dSumLength += lstLineInfo[nOffsetIndex].dLength;

                                        if ((int)dSumLength >= (int)dFindTotalPt)
                                        {
                                            #region : Offset의 경우, 중앙 분포 일때 파악

                                            // If the segment reached is flagged bOffset, the brace
                                            // is not left on it. It goes near the end of the
                                            // earlier segment, at length - 300, or near the start
                                            // of this line, at 300. When the chosen segment is
                                            // shorter than 400, it goes to the midpoint plus
                                            // Constants.dMinMove instead.
                                            if (lstLineInfo[nOffsetIndex].bOffset == true)
                                            {
                                                if (bLineStartFlag == true)
                                                {
                                                    // On a bStart line whose earlier segment is no
                                                    // longer than Global.dHorDist, the brace always goes
                                                    // onto that earlier segment. If the segment is 1000
                                                    // long it sits at 700; if it is 300 long it sits at
                                                    // 150 + dMinMove.
                                                    if (lstLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                    {
                                                        nFindLineInsideIdx = nFindLineIdx;

                                                        // [0] 100 미만일 경우 100 Offset일 때 : 2022.08.31 : 완료
                                                        if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                        {
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            // Example: an earlier segment of 1000 puts the brace
                                                            // at 700, 300 short of where that segment ends.
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;     // 버팀대 이동 : 2022.08.23
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Otherwise the line's last brace always goes onto
                                                        // this line: at 300 from its start, or at the
                                                        // midpoint plus dMinMove when the line is shorter
                                                        // than 400.
                                                        if (nRealBraceCnt == (stLineInfo.nRealBraceCnt - 1))
                                                        {
                                                            nFindLineInsideIdx = nSetIdx;

                                                            // [10] 600 Offset에서 마지막 Brace Index, 배관 길이가 400 미만 일 경우
                                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                            {
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                            }
                                                            else
                                                            {
                                                                dFindLinePt = 300;
                                                            }
                                                        }
                                                        else
                                                        {

                                                            // Other braces choose a side by comparing
                                                            // |dFindTotalPt - earlier segment length| with
                                                            // |dLineLength - this line's length - dFindTotalPt|.
                                                            // When the left side is larger, or the brace before
                                                            // already carries bResetOffsetPrevMove, the brace
                                                            // goes onto this line. Otherwise it goes back onto
                                                            // the earlier segment, and bResetFlag is set.
                                                            if (Math.Abs(dFindTotalPt - lstLineInfo[nFindLineIdx].dLength) > Math.Abs(dLineLength - lstLineInfo[nSetIdx].dLength - dFindTotalPt) ||
                                                                lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bResetOffsetPrevMove == true)
                                                            {
                                                                nFindLineInsideIdx = nSetIdx;
                                                                dFindLinePt = 300;

                                                                if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                                {
                                                                    dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                bResetFlag = true;
                                                                nFindLineInsideIdx = nFindLineIdx;
                                                                // The brace is pulled back onto the earlier segment,
                                                                // 300 before its end, and bResetFlag later marks
                                                                // this brace with bResetOffsetPrevMove.
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;

                                                                if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                                {
                                                                    dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                                }

                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // A line not flagged bStart skips the
                                                    // Global.dHorDist rule and goes straight to the
                                                    // last-brace rule and the side comparison, with the
                                                    // same distances as above.
                                                    if (nRealBraceCnt == (stLineInfo.nRealBraceCnt - 1))
                                                    {
                                                        nFindLineInsideIdx = nSetIdx;

                                                        // [10] 600 Offset에서 마지막 Brace Index, 배관 길이가 400 미만 일 경우
                                                        if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                        {
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dFindLinePt = 300;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Math.Abs(dFindTotalPt - lstLineInfo[nFindLineIdx].dLength) > Math.Abs(dLineLength - lstLineInfo[nSetIdx].dLength - dFindTotalPt) ||
                                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bResetOffsetPrevMove == true)
                                                        {
                                                            nFindLineInsideIdx = nSetIdx;
                                                            dFindLinePt = 300;

                                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                            {
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            bResetFlag = true;
                                                            nFindLineInsideIdx = nFindLineIdx;
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;

                                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                            {
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Leaving the walk with bFindPositionFlag set is the
                                                // only way the gap shift below can run.
                                                bFindPositionFlag = true;
                                                break;
                                            }
                                            else
                                            {
                                                // A segment without the bOffset flag keeps the brace
                                                // at the walked distance. dSumLength is reduced back
                                                // to the total of the segments before it, and
                                                // bFindPositionFlag stays false.
                                                nFindLineInsideIdx = nOffsetIndex;

                                                dSumLength = dSumLength - lstLineInfo[nFindLineInsideIdx].dLength;

                                                break;
                                            }
                                            #endregion
                                        }
                                        else
                                        {
                                            nOffsetIndex++;

                                            // dFindLinePt is recomputed after each segment, so
                                            // when the walk stops it holds the distance into the
                                            // segment where the sum reached the brace.
                                            dFindLinePt = dFindTotalPt - dSumLength;
                                        }

                                    }

                                    // After a move off a bOffset segment, and not on the line's
                                    // first pass, the gaps shift by how far the brace moved.
                                    // Pulled back onto the earlier segment: front = previous
                                    // brace's back - (dFindTotalPt - dFindLinePt), and back grows
                                    // by the same amount. Otherwise front and back move by
                                    // dSumLength + dFindLinePt - dFindTotalPt. Example: total
                                    // 2500, earlier segment 2000 → placed at 1700, shift 800, so a
                                    // previous back of 1200 gives front 400.
                                    if (nRealBraceCnt > 0 && bFindPositionFlag == true)
                                    {
                                        // Offset일 경우에는 Next Offset을 기준으로 이동 거리 파악
                                        stReSetBraceSetInfo.bMove = true;

                                        if (bResetFlag == true)
                                        {
                                            // A brace marked this way makes a later side choice
                                            // that looks at it place the next brace onto this
                                            // line.
                                            stReSetBraceSetInfo.bResetOffsetPrevMove = true;
                                        }

                                        if (nFindLineInsideIdx == nFindLineIdx)
                                        {
                                            stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].dBackDist - (dFindTotalPt - dFindLinePt);
                                            stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist + (dFindTotalPt - dFindLinePt);
                                        }
                                        else
                                        {
                                            stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + (dSumLength + dFindLinePt - dFindTotalPt);
                                            stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - (dSumLength + dFindLinePt - dFindTotalPt);
                                        }

                                        // The brace before gets the new front as its back, so both
                                        // sides of the shared gap agree after the shift.
                                        st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                        stBackDistBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;
                                        lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                    }

                                    // 인덱스에 따른 UnitLine - 2022.04.25
                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nFindLineInsideIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    // GetUnitLineIndex maps the segment and the in-segment
                                    // distance to an entry of the area's unit lines. Through out
                                    // parameters it also returns a distance used for placement and
                                    // a correction. A negative result skips the rest of this pass:
                                    // the brace is neither placed, inserted nor written back, and
                                    // the loop goes on to the next pass.
                                    if (nUnitLineIdx < 0)
                                        continue;

                                    // The brace records the segment actually used, which can be
                                    // the earlier offset segment rather than the line being
                                    // edited.
                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nFindLineInsideIdx;

                                    // StartPoint 획득
                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    // GetSettingPosition places the brace from the unit line's
                                    // start point along the unit line's angle, using the distance
                                    // that GetUnitLineIndex returned in dFindBraceAngle.
                                    pt3dOrigin = lnLine.StartPoint;
                                    dLineAngle = lnLine.Angle;
                                    dFindLinePt = dFindBraceAngle;

                                    // If the brace before carries bMove, its back is taken as this
                                    // brace's front and its bMove is cleared, so the move is used
                                    // up once. This needs both braces on the same segment, or, on
                                    // an offset line, the earlier brace on a segment from
                                    // nOffsetPrevLineIdx onward.
                                    if (stReSetBraceSetInfo.nIdx > 0 && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bMove)
                                    {
                                        if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx == stReSetBraceSetInfo.nLineIdx ||
                                            (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx != stReSetBraceSetInfo.nLineIdx &&
                                              stLineInfo.bOffsetNextLine == true && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stReSetBraceSetInfo.dFrontDist = stBackDistBraceSetInfo.dBackDist;

                                            // 추가 한 Front 거리에 대한 BackDist Move
                                            stBackDistBraceSetInfo.bMove = false;

                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }

                                    // 새로운 버팀대 이동 거리 추가시 이동 처리
                                    if ((int)dCorrect != 0)
                                    {
                                        // A correction with a non-zero integer part slides the
                                        // brace. Its front grows by dCorrect, its back shrinks by
                                        // the same amount, and bMove is set. The previous brace's
                                        // back also grows by dCorrect unless that brace ends its
                                        // line. Example: dCorrect 50 on 1200 | 1200 gives 1250 |
                                        // 1150, and a previous back of 1200 becomes 1250. Values
                                        // strictly between -1 and 1 truncate to 0 and are ignored.
                                        stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + dCorrect;
                                        stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - dCorrect;
                                        stReSetBraceSetInfo.bMove = true;

                                        // UnitLine Idx 무조건 자기자신이며, 마지막 버팀대가 아닌경우
                                        if (stReSetBraceSetInfo.nIdx > 0 && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bLineLastBrace == false)
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stBackDistBraceSetInfo.dBackDist = stBackDistBraceSetInfo.dBackDist + dCorrect;
                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    // GetBraceDir derives the brace name from the unit line's
                                    // layer, the brace type and the line angle. It also fills
                                    // dBraceAngle and strCaliber through out parameters. The
                                    // Insert that follows shifts every later entry one place
                                    // right.
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);

                                    // 리스트에 버팀대 추가
                                    lstBraceSetInfo.Insert(nAddIndex, stReSetBraceSetInfo);
                                }
                                else if (stReSetBraceSetInfo.nIdx > nAddIndex && stReSetBraceSetInfo.nIdx > 0)
                                {
                                    // Braces after the new one take over a pending bMove from the
                                    // brace before them under the same segment rule: their front
                                    // becomes that brace's back, and the brace's bMove is cleared.
                                    if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bMove == true)
                                    {
                                        if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx == stReSetBraceSetInfo.nLineIdx ||
                                            (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx != stReSetBraceSetInfo.nLineIdx &&
                                              stLineInfo.bOffsetNextLine == true && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stReSetBraceSetInfo.dFrontDist = stBackDistBraceSetInfo.dBackDist;

                                            // 추가 한 Front 거리에 대한 BackDist Move
                                            stBackDistBraceSetInfo.bMove = false;

                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }
                                }

                                #region : 기본 데이터 처리(2022.03.03)

                                // The new brace is already in the list through Insert. Every other
                                // pass writes its edited entry back at its own index.
                                if (stReSetBraceSetInfo.nIdx != nAddIndex)
                                {
                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;
                                }

                                #endregion

                                #endregion
                            }

                            // The end index is rebuilt from the start index and the raised count,
                            // so the line's range now includes the inserted brace.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;

                            #region : 4방면 버팀대 단부 설정(2022.04.11)

                            // 지관과 교점에만 4방면 버팀대 노출해야 함
                            if (eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                // When a four-way brace is added, four-way braces of the line
                                // before nAddIndex lose bVerticalEnd, and those after it lose
                                // bVerticalStart. The new brace at nAddIndex keeps whatever its
                                // pass gave it.
                                for (int nSetCnt = stLineInfo.nBraceStartIdx; nSetCnt <= stLineInfo.nBraceEndIdx; nSetCnt++)
                                {
                                    if (lstBraceSetInfo[nSetCnt].eBraceType == e_BRACE_TYPE.FourWayBrace && nSetCnt < nAddIndex)
                                    {
                                        st_BRACE_SET_INFO st4WayBraceSetInfo = lstBraceSetInfo[nSetCnt];
                                        st4WayBraceSetInfo.bVerticalEnd = false;
                                        lstBraceSetInfo[nSetCnt] = st4WayBraceSetInfo;
                                    }
                                    else if (lstBraceSetInfo[nSetCnt].eBraceType == e_BRACE_TYPE.FourWayBrace && nSetCnt > nAddIndex)
                                    {
                                        st_BRACE_SET_INFO st4WayBraceSetInfo = lstBraceSetInfo[nSetCnt];
                                        st4WayBraceSetInfo.bVerticalStart = false;
                                        lstBraceSetInfo[nSetCnt] = st4WayBraceSetInfo;
                                    }
                                }
                            }

                            #endregion
                        }
                        else if(nAddMode == Constants.ADD_START)
                        {
                            #region : 앞에 놓기 일때 기존 Start가 인접 배관 버팀대(1800), 단부(1800)일 경우, 진행 하지 않음.

                            // ADD_START puts the new brace in front of the selected one,
                            // dAddBraceDist away from it. It refuses when the selected brace's
                            // start is dt0 or dt1800.
                            if (lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt0 || lstBraceSetInfo[nSelIdx].eStartDistType == e_DIST_TYPE.dt1800)
                            {
                                MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 앞에 놓을 수 없습니다!", Constants.strProgramName);
                                return;
                            }

                            #endregion

                            double dCorrect = 0.0f;

                            // As in the other in-line modes, the counts rise first. The pass at
                            // nSelIdx inserts, and later passes read the original braces shifted
                            // one place right.
                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;
                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                // Each pass reads the line's entry at nBraceStartIdx + pass. In
                                // this mode the type indexes are not zeroed first; only the index
                                // for the brace's own type is overwritten below.
                                stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                stReSetBraceSetInfo.nVerLastNo = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // 버팀대 추가 설정 버팀 인덱스(2022.06.01 nSelIdx + 1)
                                if (nBraceStartIdx + nRealBraceCnt == nSelIdx)
                                {
                                    // The new brace splits the selected brace's front gap: front =
                                    // old front - dAddBraceDist, back = dAddBraceDist, both ends
                                    // dtNormal. On the next pass, the original selected brace, now
                                    // at nSelIdx + 1, takes that back as its front. Example: front
                                    // 3000 and dAddBraceDist 500 → new brace 2500 | 500, selected
                                    // front 500.
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // Front, Back  설정
                                    stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt].dFrontDist - dAddBraceDist;
                                    stReSetBraceSetInfo.dBackDist = dAddBraceDist;

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    stReSetBraceSetInfo.bVerticalEnd = false;

                                    // When a brace precedes the new one in the line and ends
                                    // dtNormal, its back is set to the new front. A brace ending
                                    // any other way keeps its back.
                                    if (nRealBraceCnt > 0)
                                    {
                                        if (lstBraceSetInfo[nSelIdx - 1].eEndDistType == e_DIST_TYPE.dtNormal) {
                                            st_BRACE_SET_INFO stNextNewBackDistBraceSetInfo = new st_BRACE_SET_INFO();
                                            stNextNewBackDistBraceSetInfo = lstBraceSetInfo[nSelIdx - 1];
                                            stNextNewBackDistBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;
                                            lstBraceSetInfo[nSelIdx - 1] = stNextNewBackDistBraceSetInfo;
                                        }
                                    }
                                }
                                else if (nBraceStartIdx + nRealBraceCnt -1 == nSelIdx)
                                {
                                    // 추가된 버팀대(중간 산입) Front 값 설정
                                    stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                }

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    // Same numbering as in ADD_PREV/ADD_NEXT, except that a type
                                    // matching none of the three tests leaves the entry's type
                                    // indexes as stored.
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }
                                else if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }
                                else if(stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        // The vertical-run marking is rebuilt over the whole line.
                                        // The new brace starts dtNormal, so a vertical or four-way
                                        // brace added after a horizontal with a dt1800 or dt0
                                        // start becomes the marked one, unless an earlier brace
                                        // already took the mark.
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    // The backward bVerticalEnd search is the same as in
                                    // ADD_PREV/ADD_NEXT. This mode has no valve step, so
                                    // bValveBrace keeps its stored value on every brace.
                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    // 정향도 종 버팀대 End Flag 무조건 처리
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // Unlike ADD_PREV/ADD_NEXT, the distance sum here starts at
                                // nBraceStartIdx, and the side choice below ignores
                                // bResetOffsetPrevMove and never sets a reset mark.
                                if (stReSetBraceSetInfo.nIdx == nSelIdx)
                                {
                                    double dFindLinePt = 0.0f;        // 찾은 배관내 위치

                                    // 버팀대 꼬리 부터 추가되는 인덱스 까지 합쳐서 Distance 찾기
                                    for (int nSumIdx = nBraceStartIdx; nSumIdx < nSelIdx; nSumIdx++)
                                    {
                                        dFindLinePt += lstBraceSetInfo[nSumIdx].dFrontDist;
                                    }

                                    // 추가되는 Brace Info Front Distance 합산
                                    dFindLinePt += stReSetBraceSetInfo.dFrontDist;
                                    double dFindTotalPt = dFindLinePt;      // 배관 시작부터 버팀대까지의 전체 거리

                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    double dLineLength = stLineInfo.dLength;
                                    bool bLineStartFlag = stLineInfo.bStart;
                                    int nFindLineInsideIdx = nSetIdx;

                                    double dSumLength = 0.0f;
                                    int nFindLineIdx = nSetIdx;

                                    if (stLineInfo.bOffsetNextLine)
                                    {
                                        nFindLineIdx = stLineInfo.nOffsetPrevLineIdx;
                                    }

                                    int nOffsetIndex = nFindLineIdx;
                                    bool bFindPositionFlag = false;

                                    while (stLineInfo.bOffsetNextLine)
                                    {
                                        dSumLength += lstLineInfo[nOffsetIndex].dLength;

                                        if ((int)dSumLength >= (int)dFindTotalPt)
                                        {
                                            #region : Offset의 경우, 중앙 분포 일때 파악

                                            if (lstLineInfo[nOffsetIndex].bOffset == true)
                                            {
                                                // The same placement rules in flattened form: first
                                                // the Global.dHorDist rule on a bStart line, then
                                                // the last-brace rule, then the side comparison,
                                                // each with the 300 / 400 / midpoint distances.
                                                if (bLineStartFlag == true && lstLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                {
                                                    nFindLineInsideIdx = nFindLineIdx;

                                                    if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                    {
                                                        dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;
                                                    }
                                                }
                                                else if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                                {
                                                    nFindLineInsideIdx = nSetIdx;

                                                    // [10] 600 Offset에서 마지막 Brace Index, 배관 길이가 400 미만 일 경우
                                                    if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                    {
                                                        dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                    }
                                                    else
                                                    {
                                                        dFindLinePt = 300;
                                                    }
                                                }
                                                else if (Math.Abs(dFindTotalPt - lstLineInfo[nFindLineIdx].dLength) > Math.Abs(dLineLength - lstLineInfo[nSetIdx].dLength - dFindTotalPt))
                                                {
                                                    nFindLineInsideIdx = nSetIdx;
                                                    dFindLinePt = 300;

                                                    if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                    {
                                                        dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                    }
                                                }
                                                else
                                                {
                                                    nFindLineInsideIdx = nFindLineIdx;
                                                    dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;

                                                    if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                    {
                                                        dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                    }
                                                }

                                                bFindPositionFlag = true;
                                                break;
                                            }
                                            else
                                            {
                                                nFindLineInsideIdx = nOffsetIndex;

                                                dSumLength = dSumLength - lstLineInfo[nFindLineInsideIdx].dLength;

                                                break;
                                            }
                                            #endregion
                                        }
                                        else
                                        {
                                            nOffsetIndex++;

                                            dFindLinePt = dFindTotalPt - dSumLength;
                                        }
                                    }

                                    // The gap shift after a move uses the same two formulas as
                                    // ADD_PREV/ADD_NEXT, and the brace before takes the new front
                                    // as its back.
                                    if (nRealBraceCnt > 0 && bFindPositionFlag == true)
                                    {
                                        stReSetBraceSetInfo.bMove = true;

                                        // 추가 Brace가 Offset 이동 했을 경우
                                        if (nFindLineInsideIdx == nFindLineIdx)
                                        {
                                            stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].dBackDist - (dFindTotalPt - dFindLinePt);
                                            stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist + (dFindTotalPt - dFindLinePt);
                                        }
                                        else
                                        {
                                            stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + (dSumLength + dFindLinePt - dFindTotalPt);
                                            stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - (dSumLength + dFindLinePt - dFindTotalPt);
                                        }

                                        st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                        stBackDistBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;
                                        lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                    }

                                    // A negative unit line index skips placement and the Insert
                                    // for this pass, so the brace list keeps its old length.
                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nFindLineInsideIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    if (nUnitLineIdx < 0)
                                        continue;

                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nFindLineInsideIdx;

                                    // StartPoint 획득
                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    pt3dOrigin = lnLine.StartPoint;
                                    dLineAngle = lnLine.Angle;
                                    dFindLinePt = dFindBraceAngle;

                                    // Offset일 경우에는 Next Offset을 기준으로 이동 거리 파악
                                    if (stReSetBraceSetInfo.nIdx > 0 && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bMove)
                                    {
                                        if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx == stReSetBraceSetInfo.nLineIdx ||
                                            (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx != stReSetBraceSetInfo.nLineIdx &&
                                              stLineInfo.bOffsetNextLine == true && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stReSetBraceSetInfo.dFrontDist = stBackDistBraceSetInfo.dBackDist;

                                            // 추가 한 Front 거리에 대한 BackDist Move
                                            stBackDistBraceSetInfo.bMove = false;

                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }

                                    // 새로운 버팀대 이동 거리 추가시 이동 처리
                                    if ((int)dCorrect != 0)
                                    {
                                        stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + dCorrect;
                                        stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - dCorrect;
                                        stReSetBraceSetInfo.bMove = true;

                                        // UnitLine Idx 무조건 자기자신이며, 마지막 버팀대가 아닌경우
                                        if (stReSetBraceSetInfo.nIdx > 0 && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bLineLastBrace == false)
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stBackDistBraceSetInfo.dBackDist = stBackDistBraceSetInfo.dBackDist + dCorrect;
                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    // Inserting at nSelIdx pushes the original selected brace to
                                    // nSelIdx + 1. The next pass reads it from there and gives it
                                    // the new brace's back as its front.
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);

                                    // 리스트에 버팀대 추가
                                    lstBraceSetInfo.Insert(nSelIdx, stReSetBraceSetInfo);
                                }
                                else if (stReSetBraceSetInfo.nIdx > nSelIdx && stReSetBraceSetInfo.nIdx > 0)
                                {
                                    // Entries after the new brace are the original braces. Each
                                    // takes over a pending bMove from the brace before it under
                                    // the same segment rule used above.
                                    if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bMove == true)
                                    {
                                        if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx == stReSetBraceSetInfo.nLineIdx ||
                                            (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx != stReSetBraceSetInfo.nLineIdx &&
                                              stLineInfo.bOffsetNextLine == true && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stReSetBraceSetInfo.dFrontDist = stBackDistBraceSetInfo.dBackDist;

                                            // 추가 한 Front 거리에 대한 BackDist Move
                                            stBackDistBraceSetInfo.bMove = false;

                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }
                                }

                                #region : 기본 데이터 처리(2022.03.03)

                                // The entry at nSelIdx was placed by Insert. All other passes
                                // store their edits back at their own index.
                                if (stReSetBraceSetInfo.nIdx != nSelIdx)
                                {
                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;
                                }

                                #endregion

                                #endregion
                            }

                            // The end index is rebuilt from the raised count, so the line's range
                            // includes the brace inserted at nSelIdx.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == Constants.ADD_END)
                        {
                            #region : 앞에 놓기 일때 기존 Start가 인접 배관 버팀대(1800), 단부(1800)일 경우, 진행 하지 않음.

                            // ADD_END puts the new brace behind the selected one, dAddBraceDist
                            // away from it. It refuses when the selected brace's end is dt0 or
                            // dt1800.
                            if (lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt0 || lstBraceSetInfo[nSelIdx].eEndDistType == e_DIST_TYPE.dt1800)
                            {
                                MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대 보다 뒤에 놓을 수 없습니다!", Constants.strProgramName);
                                return;
                            }

                            #endregion

                            double dCorrect = 0.0f;

                            // The counts rise first. Because this mode inserts early, on the
                            // selected brace's pass, later passes already see the grown list.
                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;
                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                // In this mode the pass at nSelIdx first duplicates the selected
                                // brace right after itself. The next pass reads that duplicate and
                                // turns it into the new brace.
                                stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                stReSetBraceSetInfo.nVerLastNo = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // 버팀대 추가 설정 버팀 인덱스(2022.06.01 nSelIdx + 1)
                                if (nBraceStartIdx + nRealBraceCnt == nSelIdx)
                                {
                                    // Add is used when the selected brace is last in the whole
                                    // list and Insert otherwise; both put the duplicate at nSelIdx
                                    // + 1. The selected brace then gets dAddBraceDist as its back
                                    // and is written back at the end of the pass.
                                    if (nSelIdx == lstBraceSetInfo.Count - 1)
                                    {
                                        lstBraceSetInfo.Add(stReSetBraceSetInfo);
                                    }
                                    else
                                    {
                                        lstBraceSetInfo.Insert(nSelIdx + 1, stReSetBraceSetInfo);
                                    }

                                    stReSetBraceSetInfo.dBackDist = dAddBraceDist;
                                }
                                else if (nBraceStartIdx + nRealBraceCnt - 1 == nSelIdx)
                                {
                                    // The duplicate becomes the new brace: dtNormal ends, cleared
                                    // vertical flags, front = the selected brace's new back, back
                                    // = old back - dAddBraceDist. The pass after it sets the
                                    // following brace's front to that back. Example: old back 3000
                                    // and dAddBraceDist 500 → selected back 500, new brace 500 |
                                    // 2500, next front 2500.
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    stReSetBraceSetInfo.bVerticalEnd = false;

                                    // Front, Back  설정
                                    stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[nSelIdx].dBackDist;
                                    stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - dAddBraceDist;

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;
                                }
                                else if (nBraceStartIdx + nRealBraceCnt - 2 == nSelIdx)
                                {
                                    // 추가된 버팀대(중간 산입) Front 값 설정
                                    stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].dBackDist;
                                }

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    // This mode and those after it number with three independent
                                    // tests. A four-way brace passes all three, which gives the
                                    // same numbers as the else-if chain above.
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                }
                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    // Vertical-run marking and the last-brace search follow the
                                    // same rules as in the other in-line modes, run over the grown
                                    // line.
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    // The search is limited to count - 1 steps back from the last
                                    // brace, so it stays within this line's range.
                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    // 정향도 종 버팀대 End Flag 무조건 처리
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion

                                }
                                else
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // Placement applies to the new brace, which is the pass one after
                                // nSelIdx. Its distance sums the front gaps from
                                // nLineStartBraceIndex, the target line's first brace index read
                                // before the edit.
                                if (stReSetBraceSetInfo.nIdx - 1 == nSelIdx)
                                {
                                    double dFindLinePt = 0.0f;        // 찾은 배관내 위치

                                    // 버팀대 꼬리 부터 추가되는 인덱스 까지 합쳐서 Distance 찾기(2022.04.24)
                                    for (int nSumIdx = nLineStartBraceIndex; nSumIdx < stReSetBraceSetInfo.nIdx; nSumIdx++)
                                    {
                                        dFindLinePt += lstBraceSetInfo[nSumIdx].dFrontDist;
                                    }

                                    // 추가되는 Brace Info Front Distance 합산(2022.04.24)
                                    dFindLinePt += stReSetBraceSetInfo.dFrontDist;
                                    double dFindTotalPt = dFindLinePt;      // 배관 시작부터 버팀대까지의 전체 거리

                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    double dLineLength = stLineInfo.dLength;
                                    bool bLineStartFlag = stLineInfo.bStart;
                                    int nFindLineInsideIdx = nSetIdx;

                                    double dSumLength = 0.0f;
                                    int nFindLineIdx = nSetIdx;

                                    if (stLineInfo.bOffsetNextLine)
                                    {
                                        nFindLineIdx = stLineInfo.nOffsetPrevLineIdx;
                                    }

                                    int nOffsetIndex = nFindLineIdx;
                                    bool bFindPositionFlag = false;


                                    while (stLineInfo.bOffsetNextLine)
                                    {
                                        dSumLength += lstLineInfo[nOffsetIndex].dLength;

                                        if ((int)dSumLength >= (int)dFindTotalPt)
                                        {
                                            #region : Offset의 경우, 중앙 분포 일때 파악

                                            if (lstLineInfo[nOffsetIndex].bOffset == true)
                                            {
                                                // The same placement choices as ADD_PREV/ADD_NEXT,
                                                // but without the bResetOffsetPrevMove check and
                                                // without a reset mark.
                                                if (bLineStartFlag == true)
                                                {
                                                    if (lstLineInfo[stLineInfo.nOffsetPrevLineIdx].dLength <= Global.dHorDist)
                                                    {
                                                        nFindLineInsideIdx = nFindLineIdx;

                                                        // [0] 100 미만일 경우 100 Offset일 때 : 2022.08.31 - 완료
                                                        if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                        {
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;     // 버팀대 이동 : 2022.08.23
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                                        {
                                                            nFindLineInsideIdx = nSetIdx;

                                                            // [10] 600 Offset에서 마지막 Brace Index, 배관 길이가 400 미만 일 경우
                                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                            {
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                            }
                                                            else
                                                            {
                                                                dFindLinePt = 300;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (Math.Abs(dFindTotalPt - lstLineInfo[nFindLineIdx].dLength) > Math.Abs(dLineLength - lstLineInfo[nSetIdx].dLength - dFindTotalPt))
                                                            {
                                                                nFindLineInsideIdx = nSetIdx;
                                                                dFindLinePt = 300;

                                                                if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                                {
                                                                    dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                nFindLineInsideIdx = nFindLineIdx;
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;

                                                                if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                                {
                                                                    dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                                    {
                                                        nFindLineInsideIdx = nSetIdx;

                                                        // [10] 600 Offset에서 마지막 Brace Index, 배관 길이가 400 미만 일 경우
                                                        if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                        {
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                        }
                                                        else
                                                        {
                                                            dFindLinePt = 300;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Math.Abs(dFindTotalPt - lstLineInfo[nFindLineIdx].dLength) > Math.Abs(dLineLength - lstLineInfo[nSetIdx].dLength - dFindTotalPt))
                                                        {
                                                            nFindLineInsideIdx = nSetIdx;
                                                            dFindLinePt = 300;

                                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                            {
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            nFindLineInsideIdx = nFindLineIdx;
                                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;

                                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                                            {
                                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                                            }
                                                        }
                                                    }
                                                }

                                                bFindPositionFlag = true;

                                                break;
                                            }
                                            else
                                            {

                                                nFindLineInsideIdx = nOffsetIndex;

                                                dSumLength = dSumLength - lstLineInfo[nFindLineInsideIdx].dLength;

                                                break;
                                            }
                                            #endregion
                                        }
                                        else
                                        {
                                            nOffsetIndex++;

                                            dFindLinePt = dFindTotalPt - dSumLength;
                                        }

                                    }

                                    // The gap shift after a move, with the same formulas as the
                                    // other modes. The selected brace, just before the new one,
                                    // takes the new front as its back.
                                    if (nRealBraceCnt > 0 && bFindPositionFlag == true)
                                    {
                                        stReSetBraceSetInfo.bMove = true;

                                        // 추가 Brace가 Offset 이동 했을 경우
                                        if (nFindLineInsideIdx == nFindLineIdx)
                                        {
                                            stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].dBackDist - (dFindTotalPt - dFindLinePt);
                                            stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist + (dFindTotalPt - dFindLinePt);
                                        }
                                        else
                                        {
                                            stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + (dSumLength + dFindLinePt - dFindTotalPt);
                                            stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - (dSumLength + dFindLinePt - dFindTotalPt);
                                        }

                                        st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                        stBackDistBraceSetInfo.dBackDist = stReSetBraceSetInfo.dFrontDist;
                                        lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                    }

                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nFindLineInsideIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    // A negative unit line index skips the rest of the pass,
                                    // including the write-back, so the entry at this index keeps
                                    // the fields it was inserted with.
                                    if (nUnitLineIdx < 0)
                                        continue;

                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nFindLineInsideIdx;

                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    pt3dOrigin = lnLine.StartPoint;
                                    // The unit line's start point and angle are the frame in which
                                    // GetSettingPosition places the brace.
                                    dLineAngle = lnLine.Angle;

                                    // StartPoint 획득
                                    dFindLinePt = dFindBraceAngle;

                                    // Offset일 경우에는 Next Offset을 기준으로 이동 거리 파악
                                    if (stReSetBraceSetInfo.nIdx > 0 && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bMove)
                                    {
                                        if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx == stReSetBraceSetInfo.nLineIdx ||
                                            (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx != stReSetBraceSetInfo.nLineIdx &&
                                              stLineInfo.bOffsetNextLine == true && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stReSetBraceSetInfo.dFrontDist = stBackDistBraceSetInfo.dBackDist;

                                            // 추가 한 Front 거리에 대한 BackDist Move
                                            stBackDistBraceSetInfo.bMove = false;

                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }

                                    // 새로운 버팀대 이동 거리 추가시 이동 처리
                                    if ((int)dCorrect != 0)
                                    {
                                        stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + dCorrect;
                                        stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - dCorrect;
                                        stReSetBraceSetInfo.bMove = true;

                                        // UnitLine Idx 무조건 자기자신이며, 마지막 버팀대가 아닌경우
                                        if (stReSetBraceSetInfo.nIdx > 0 && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bLineLastBrace == false)
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stBackDistBraceSetInfo.dBackDist = stBackDistBraceSetInfo.dBackDist + dCorrect;
                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    // No Insert here: the new brace was already put at nSelIdx + 1
                                    // on the previous pass, and the write-back below stores its
                                    // edits.
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);
                                }
                                else if (stReSetBraceSetInfo.nIdx - 1 > nSelIdx && stReSetBraceSetInfo.nIdx > 0)
                                {
                                    // Braces after the new one take over a pending bMove from the
                                    // brace before them under the usual segment rule.
                                    if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].bMove == true)
                                    {
                                        if (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx == stReSetBraceSetInfo.nLineIdx ||
                                            (lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx != stReSetBraceSetInfo.nLineIdx &&
                                              stLineInfo.bOffsetNextLine == true && lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1].nLineIdx >= stLineInfo.nOffsetPrevLineIdx))
                                        {
                                            st_BRACE_SET_INFO stBackDistBraceSetInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1];
                                            stReSetBraceSetInfo.dFrontDist = stBackDistBraceSetInfo.dBackDist;

                                            // 추가 한 Front 거리에 대한 BackDist Move
                                            stBackDistBraceSetInfo.bMove = false;

                                            lstBraceSetInfo[stReSetBraceSetInfo.nIdx - 1] = stBackDistBraceSetInfo;
                                        }
                                    }
                                }

                                #region : 기본 데이터 처리(2022.03.03)
                                // Every pass writes back in this mode, including the selected
                                // brace with its shortened back and the new brace.
                                lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;

                                #endregion
                                #endregion
                            }

                            // The end index again follows the raised count and so includes the
                            // brace added behind nSelIdx.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == Constants.ADD_START_LINE)
                        {
                            #region 기존 Start가 인접 배관 버팀대(1800), 단부(1800)일 경우, 진행 하지 않음.

                            // ADD_START_LINE adds a new first brace Global.dHorDist from the line
                            // start, with a dt1800 start. It refuses when the line's first brace
                            // already starts dt1800.
                            if (lstBraceSetInfo[nBraceStartIdx].eStartDistType == e_DIST_TYPE.dt1800)
                            {
                                MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대가 이미 있습니다!", Constants.strProgramName);
                                return;
                            }
                            #endregion

                            if (lstLineInfo[nLineIdx].bOffsetNextLine == true)
                            {
                                // For the later half of an offset pair, the new brace is placed
                                // against the earlier half, where measuring starts. nLineIdx
                                // changes only for the unit line lookup and the brace's line index
                                // below.
                                nLineIdx = lstLineInfo[nLineIdx].nOffsetPrevLineIdx;
                            }

                            double dCorrect = 0.0f;

                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;

                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                // Each pass reads the line's entry at nBraceStartIdx + pass. After
                                // pass 0 inserts, these are the original braces one place right.
                                stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                stReSetBraceSetInfo.nVerLastNo = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // 버팀대 추가 설정 버팀 인덱스(2022.06.01 nSelIdx + 1)
                                if (nBraceStartIdx + nRealBraceCnt == nBraceStartIdx)
                                {
                                    // Pass 0 turns a duplicate of the current first brace into the
                                    // new one: front Global.dHorDist, back = old first front -
                                    // dHorDist. On pass 1, the old first brace, now one place
                                    // right, takes that back as its front. Example: old first
                                    // front 5000 and dHorDist D → new brace D | 5000 - D, old
                                    // first front 5000 - D.
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dt1800;
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // Front, Back  설정
                                    stReSetBraceSetInfo.dFrontDist = Global.dHorDist;
                                    stReSetBraceSetInfo.dBackDist = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt].dFrontDist - Global.dHorDist;

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    stReSetBraceSetInfo.bVerticalEnd = false;
                                }
                                else if (nBraceStartIdx + nRealBraceCnt - 1 == nBraceStartIdx)
                                {
                                    // 추가된 버팀대(중간 산입) Front 값 설정
                                    stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[nBraceStartIdx].dBackDist;
                                }

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    // Numbering follows the independent three-test scheme, with
                                    // the new brace numbered first because it is the line's first
                                    // pass.
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                }
                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    // The new first brace starts dt1800. If it is horizontal, it
                                    // turns bVerticalStartFlag on at pass 0, so the first later
                                    // vertical or four-way brace with a dtNormal start gets
                                    // marked.
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    // The backward bVerticalEnd search runs only when the line's
                                    // last brace is horizontal and ends dt1800, the same as in the
                                    // other modes.
                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    // 정향도 종 버팀대 End Flag 무조건 처리
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // The new first brace is placed straight at its front gap on
                                // segment nLineIdx. There is no offset walk and no bMove
                                // hand-over, and dCorrect is not applied to the gaps in this mode.
                                if (stReSetBraceSetInfo.nIdx == nBraceStartIdx)
                                {
                                    double dFindLinePt = stReSetBraceSetInfo.dFrontDist;        // 찾은 배관내 위치
                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nLineIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    if (nUnitLineIdx < 0)
                                        continue;

                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nLineIdx;

                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    pt3dOrigin = lnLine.StartPoint;
                                    dLineAngle = lnLine.Angle;

                                    // StartPoint 획득
                                    dFindLinePt = dFindBraceAngle;

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);

                                    // Inserting at nBraceStartIdx makes the new brace the line's
                                    // first entry. The guarded write-back below skips only this
                                    // index.
                                    lstBraceSetInfo.Insert(nBraceStartIdx, stReSetBraceSetInfo);
                                }

                                #region : 기본 데이터 처리(2022.03.03)

                                // All later passes store their edits back, including the old first
                                // brace with its shortened front.
                                if (stReSetBraceSetInfo.nIdx != nBraceStartIdx)
                                {
                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;
                                }

                                #endregion

                                #endregion
                            }

                            // The end index is rebuilt from the raised count and covers the new
                            // first brace.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == Constants.ADD_END_LINE)
                        {
                            #region : 앞에 놓기 일때 기존 Start가 인접 배관 버팀대(1800), 단부(1800)일 경우, 진행 하지 않음.

                            // ADD_END_LINE adds a new last brace Global.dHorDist from the line
                            // end, with a dt1800 end. It refuses when the last brace already ends
                            // dt1800. Unlike ADD_START_LINE, nLineIdx is not switched to the
                            // earlier offset segment here.
                            if (lstBraceSetInfo[stLineInfo.nBraceEndIdx].eEndDistType == e_DIST_TYPE.dt1800)
                            {
                                MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대가 이미 있습니다!", Constants.strProgramName);
                                return;
                            }

                            #endregion

                            double dCorrect = 0.0f;

                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;

                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                // Each pass reads the line's entry at nBraceStartIdx + pass. The
                                // duplicate made one pass before the end is what the last pass
                                // reads.
                                stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                stReSetBraceSetInfo.nVerLastNo = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // 버팀대 추가 설정 버팀 인덱스(2022.06.01 nSelIdx + 1)
                                if (nBraceStartIdx + nRealBraceCnt == nBraceStartIdx + stLineInfo.nRealBraceCnt - 1)
                                {
                                    // On the last pass the duplicate becomes the new brace: start
                                    // dtNormal, end dt1800, front = duplicated back -
                                    // Global.dHorDist, back = dHorDist. Example: old last back
                                    // 4000 and dHorDist D → old last back 4000 - D, new brace 4000
                                    // - D | D.
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dt1800;

                                    // Front, Back  설정
                                    stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dBackDist - Global.dHorDist;
                                    stReSetBraceSetInfo.dBackDist = Global.dHorDist;

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    stReSetBraceSetInfo.bVerticalEnd = false;
                                }
                                else if (nBraceStartIdx + nRealBraceCnt + 1 == nBraceStartIdx + stLineInfo.nRealBraceCnt - 1)
                                {
                                    // 추가된 버팀대(중간 산입) Front 값 설정
                                    if(stReSetBraceSetInfo.nIdx == lstBraceSetInfo.Count - 1)
                                    {
                                        // One pass before the end, the old last brace is
                                        // duplicated right after itself: Add when it ends the
                                        // whole list, Insert otherwise.
                                        lstBraceSetInfo.Add(stReSetBraceSetInfo);
                                    }
                                    else
                                    {
                                        lstBraceSetInfo.Insert(nBraceStartIdx + nRealBraceCnt + 1, stReSetBraceSetInfo);
                                    }

                                    // The old last brace's back is then cut by Global.dHorDist and
                                    // written back, so it agrees with the new brace's front.
                                    stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - Global.dHorDist;

                                }

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    // The new last brace is numbered after every existing brace of
                                    // the line, so it takes the highest number of its type on the
                                    // line.
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                }
                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    // A horizontal new last brace always ends dt1800 here, so the
                                    // backward search always runs and marks the nearest vertical
                                    // or four-way brace with a dtNormal end.
                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    // 정향도 종 버팀대 End Flag 무조건 처리
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion

                                }
                                else
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // The new last brace's distance is the sum of every earlier front
                                // gap of the line plus its own. There is no offset walk and no
                                // bMove hand-over, and dCorrect is not applied.
                                if (stReSetBraceSetInfo.nIdx == nBraceStartIdx + stLineInfo.nRealBraceCnt - 1)
                                {
                                    double dFindLinePt = 0.0f;        // 찾은 배관내 위치
                                    for(int i = nBraceStartIdx; i < stReSetBraceSetInfo.nIdx; i++)
                                    {
                                        dFindLinePt += lstBraceSetInfo[i].dFrontDist;
                                    }

                                    dFindLinePt += stReSetBraceSetInfo.dFrontDist;

                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nLineIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    if (nUnitLineIdx < 0)
                                        continue;

                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nLineIdx;

                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    pt3dOrigin = lnLine.StartPoint;
                                    dLineAngle = lnLine.Angle;

                                    // StartPoint 획득
                                    dFindLinePt = dFindBraceAngle;

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);
                                }

                                #region : 기본 데이터 처리(2022.03.03)

                                // Every pass writes back, including the old last brace with its
                                // shortened back and the new brace.
                                lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;

                                #endregion

                                #endregion
                            }

                            // The end index is rebuilt from the raised count, so it now points at
                            // the new last brace.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == Constants.ADD_START_300)
                        {
                            #region : 앞에 놓기 일때 기존 Start가 인접 배관 버팀대(1800), 단부(1800)일 경우, 진행 하지 않음.

                            // ADD_START_300 follows ADD_START_LINE but uses dt600 and
                            // Global.dNearDist instead of dt1800 and Global.dHorDist. It refuses
                            // only when the first brace already starts dt1800.
                            if (lstBraceSetInfo[nBraceStartIdx].eStartDistType == e_DIST_TYPE.dt1800)
                            {
                                MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대가 이미 있습니다!", Constants.strProgramName);
                                return;
                            }
                            #endregion

                            if (lstLineInfo[nLineIdx].bOffsetNextLine == true)
                            {
                                nLineIdx = lstLineInfo[nLineIdx].nOffsetPrevLineIdx;
                            }

                            double dCorrect = 0.0f;

                            // The counts rise first, so the loop covers the new first brace plus
                            // all original braces of the line.
                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;

                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                stReSetBraceSetInfo.nVerLastNo = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // 버팀대 추가 설정 버팀 인덱스(2022.06.01 nSelIdx + 1)
                                if (nBraceStartIdx + nRealBraceCnt == nBraceStartIdx)
                                {
                                    // New first brace: start dt600, front Global.dNearDist, back =
                                    // old first front - dNearDist; on pass 1 the old first brace
                                    // takes that back as its front. Example: old first front 3000
                                    // and dNearDist N → new brace N | 3000 - N.
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dt600;
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;

                                    // Front, Back  설정
                                    stReSetBraceSetInfo.dFrontDist = Global.dNearDist;
                                    stReSetBraceSetInfo.dBackDist = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt].dFrontDist - Global.dNearDist;

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    stReSetBraceSetInfo.bVerticalEnd = false;
                                }
                                else if (nBraceStartIdx + nRealBraceCnt - 1 == nBraceStartIdx)
                                {
                                    // 추가된 버팀대(중간 산입) Front 값 설정
                                    stReSetBraceSetInfo.dFrontDist = lstBraceSetInfo[nBraceStartIdx].dBackDist;
                                }

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                }
                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    // A dt600 start does not turn bVerticalStartFlag on, so unlike
                                    // ADD_START_LINE the new first brace cannot open a vertical
                                    // run.
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    // 정향도 종 버팀대 End Flag 무조건 처리
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion

                                }
                                else
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // The new first brace is placed at its front gap on segment
                                // nLineIdx, with no offset walk and no correction applied to its
                                // gaps.
                                if (stReSetBraceSetInfo.nIdx == nBraceStartIdx)
                                {
                                    double dFindLinePt = stReSetBraceSetInfo.dFrontDist;        // 찾은 배관내 위치
                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nLineIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    if (nUnitLineIdx < 0)
                                        continue;

                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nLineIdx;
                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    pt3dOrigin = lnLine.StartPoint;
                                    dLineAngle = lnLine.Angle;

                                    // StartPoint 획득
                                    dFindLinePt = dFindBraceAngle;

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);

                                    lstBraceSetInfo.Insert(nBraceStartIdx, stReSetBraceSetInfo);
                                    // continue ends this pass right after the Insert, so the
                                    // write-back below is never reached for the new brace.
                                    continue;
                                }
                                #region : 기본 데이터 처리(2022.03.03)

                                if (stReSetBraceSetInfo.nIdx != nBraceStartIdx)
                                {
                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;
                                }

                                #endregion

                                #endregion
                            }

                            // The end index again covers the new first brace after the raised
                            // count.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == Constants.ADD_END_300)
                        {
                            #region : 앞에 놓기 일때 기존 Start가 인접 배관 버팀대(1800), 단부(1800)일 경우, 진행 하지 않음.

                            // ADD_END_300 mirrors ADD_END_LINE with a dt600 end and
                            // Global.dNearDist. It refuses only when the last brace already ends
                            // dt1800.
                            if (lstBraceSetInfo[stLineInfo.nBraceEndIdx].eEndDistType == e_DIST_TYPE.dt1800)
                            {
                                MessageBox.Show("단부 버팀대 또는 인접 배관 버팀대가 이미 있습니다!", Constants.strProgramName);
                                return;
                            }
                            #endregion

                            double dCorrect = 0.0f;

                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;

                            // 4방면 버팀대 최종 인덱스 번호 처리, 아래 로직에서 4방면 버팀이 있을 경우, Start Flag는 1번만 처리
                            bool bVerticalStartFlag = false;
                            bool bVerticalEndFlag = false;

                            for (int nRealBraceCnt = 0; nRealBraceCnt < stLineInfo.nRealBraceCnt; nRealBraceCnt++)
                            {
                                st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                                stReSetBraceSetInfo = lstBraceSetInfo[nBraceStartIdx + nRealBraceCnt];

                                #region : Brace 기본 설정 정보(2022.03.03)

                                // 버팀대 인덱스
                                stReSetBraceSetInfo.nIdx = nBraceStartIdx + nRealBraceCnt;

                                // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                                stReSetBraceSetInfo.nHorLastNo = 0;
                                stReSetBraceSetInfo.nVerLastNo = 0;

                                // 영향권 Flag 중복 처리방지(2022.04.16)
                                stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                                // 버팀대 추가 설정 버팀 인덱스(2022.06.01 nSelIdx + 1)
                                if (nBraceStartIdx + nRealBraceCnt == nBraceStartIdx + stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                    // New last brace: start dtNormal, end dt600, front =
                                    // duplicated back - Global.dNearDist, back = dNearDist. The
                                    // old last brace's back is cut by the same amount on the pass
                                    // before. Example: old last back 3000 and dNearDist N → new
                                    // brace 3000 - N | N.
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dt600;

                                    // Front, Back  설정
                                    stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dBackDist - Global.dNearDist;
                                    stReSetBraceSetInfo.dBackDist = Global.dNearDist;

                                    // 버팀대 타입 설정
                                    stReSetBraceSetInfo.eBraceType = eBraceType;

                                    // 중 = false, 종 = false 기본 처리
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                    stReSetBraceSetInfo.bVerticalEnd = false;
                                }
                                else if (nBraceStartIdx + nRealBraceCnt + 1 == nBraceStartIdx + stLineInfo.nRealBraceCnt - 1)
                                {
                                    // 추가된 버팀대(중간 산입) Front 값 설정
                                    if (stReSetBraceSetInfo.nIdx == lstBraceSetInfo.Count - 1)
                                    {
                                        // The old last brace is duplicated right after itself one
                                        // pass before the end. This is the entry the final pass
                                        // turns into the new brace.
                                        lstBraceSetInfo.Add(stReSetBraceSetInfo);
                                    }
                                    else
                                    {
                                        lstBraceSetInfo.Insert(nBraceStartIdx + nRealBraceCnt + 1, stReSetBraceSetInfo);
                                    }

                                    stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - Global.dNearDist;

                                }

                                #region : Brace Idx Set 2022.03.03

                                // 버팀대 Index 설정
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                                }

                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                                {
                                    stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                                }
                                #endregion

                                #endregion

                                #region : 종방향 버팀대 처리(2022.04.11)

                                // 중 = false, 종 = false 기본 처리
                                if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace)
                                {
                                    if (stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt1800 || stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dt0)
                                    {
                                        bVerticalStartFlag = true;
                                    }
                                }

                                // 최종 Start Flag가 True이고, Start Flag Setting이 False이고, 현재 버팀대 설정이 일반 타입이고, 종방향(4방면, 일반)일 경우
                                if (bVerticalStartFlag == true && bVerticalEndFlag == false &&
                                    stReSetBraceSetInfo.eStartDistType == e_DIST_TYPE.dtNormal &&
                                    (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace))
                                {
                                    bVerticalEndFlag = true;

                                    stReSetBraceSetInfo.bVerticalStart = true;
                                }
                                else
                                {
                                    stReSetBraceSetInfo.bVerticalStart = false;
                                }

                                #endregion

                                #region : 마지막 버팀대 Flag 처리(2022.03.03)

                                if (nRealBraceCnt == stLineInfo.nRealBraceCnt - 1)
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = true;

                                    #region : 마지막 버팀대 일경우 이전 버팀대의 타입이 일반(종방향 처리, 2022.04.11)

                                    // The final pass is the new brace with a dt600 end, so this
                                    // search never runs for it in this mode.
                                    if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace && stReSetBraceSetInfo.eEndDistType == e_DIST_TYPE.dt1800)
                                    {
                                        for (int nSetCnt = 1; (stLineInfo.nRealBraceCnt - nSetCnt) > 0; nSetCnt++)
                                        {
                                            st_BRACE_SET_INFO stSetBefore4WayBraceInfo = lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt];

                                            if (stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.FourWayBrace || stSetBefore4WayBraceInfo.eBraceType == e_BRACE_TYPE.VerticalBrace)
                                            {
                                                if (stSetBefore4WayBraceInfo.eEndDistType == e_DIST_TYPE.dtNormal)
                                                {
                                                    stSetBefore4WayBraceInfo.bVerticalEnd = true;
                                                    // 정향도 종 버팀대 End Flag 무조건 처리
                                                    lstBraceSetInfo[stReSetBraceSetInfo.nIdx - nSetCnt] = stSetBefore4WayBraceInfo;

                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    #endregion

                                }
                                else
                                {
                                    stReSetBraceSetInfo.bLineLastBrace = false;
                                }

                                #endregion

                                #region : 버팀대 추가 또는 이동 설정

                                // The new last brace's line distance sums the earlier front gaps
                                // plus its own, and it is placed on nLineIdx without an offset
                                // walk.
                                if (stReSetBraceSetInfo.nIdx == nBraceStartIdx + stLineInfo.nRealBraceCnt - 1)
                                {
                                    double dFindLinePt = 0.0f;        // 찾은 배관내 위치
                                    for (int i = nBraceStartIdx; i < stReSetBraceSetInfo.nIdx; i++)
                                    {
                                        dFindLinePt += lstBraceSetInfo[i].dFrontDist;
                                    }

                                    dFindLinePt += stReSetBraceSetInfo.dFrontDist;

                                    double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                                    double dLineAngle = 0.0f;
                                    nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nLineIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                                    if (nUnitLineIdx < 0)
                                        continue;

                                    stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                                    stReSetBraceSetInfo.nLineIdx = nLineIdx;

                                    Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                                    pt3dOrigin = lnLine.StartPoint;
                                    dLineAngle = lnLine.Angle;

                                    // StartPoint 획득
                                    dFindLinePt = dFindBraceAngle;

                                    // Brace Position Rotation
                                    stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                                    stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);
                                }

                                #region : 기본 데이터 처리(2022.03.03)

                                // Every pass writes back, including the shortened old last brace
                                // and the new brace.
                                lstBraceSetInfo[stReSetBraceSetInfo.nIdx] = stReSetBraceSetInfo;

                                #endregion

                                #endregion
                            }

                            // The end index is rebuilt and now points at the new last brace.
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        else if (nAddMode == Constants.ADD_PREV_LINE || nAddMode == Constants.ADD_NEXT_LINE)
                        {
                            // Adds one centred brace to the neighbouring line nSortLineIdx. There
                            // is no per-brace loop in this branch, and the line's bExceptBrace is
                            // cleared.
                            double dCorrect = 0.0f;

                            // 지관 버팀대 1개 추가
                            stLineInfo.nRealBraceCnt++;
                            stLineInfo.nBraceCnt++;
                            stLineInfo.bExceptBrace = false;                // 2022.06.16

                            // nTempStartIndex is the selected line, or the later half of its
                            // offset pair. Its brace range sets where the new brace enters the
                            // flat list: at its first index for ADD_PREV_LINE, so in front of its
                            // braces, or right after its last for ADD_NEXT_LINE. Example: selected
                            // braces 8..11 → insert at 8 or at 12.
                            int nTempStartIndex = nLineIdx;
                            if (lstLineInfo[nLineIdx].bOffsetPrevLine == true)
                            {
                                nTempStartIndex = lstLineInfo[nLineIdx].nOffsetNextLineIdx;
                            }

                            if (nAddMode == Constants.ADD_PREV_LINE)
                            {
                                nBraceStartIdx = lstLineInfo[nTempStartIndex].nBraceStartIdx;
                            }
                            else if (nAddMode == Constants.ADD_NEXT_LINE)
                            {
                                nBraceStartIdx = lstLineInfo[nTempStartIndex].nBraceEndIdx + 1;
                            }

                            // The neighbour's start index is overwritten with that insertion
                            // point, and its end index is rebuilt from the raised count at the end
                            // of the branch.
                            stLineInfo.nBraceStartIdx = nBraceStartIdx;

                            st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                            // The new brace starts from the selected brace's fields, then gets its
                            // index, ends, gaps, type and flags replaced.
                            stReSetBraceSetInfo = lstBraceSetInfo[nSelIdx];

                            #region : Brace 기본 설정 정보(2022.03.03)

                            // 버팀대 인덱스
                            stReSetBraceSetInfo.nIdx = nBraceStartIdx;

                            // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                            stReSetBraceSetInfo.nHorLastNo = 0;
                            stReSetBraceSetInfo.nVerLastNo = 0;

                            // 영향권 Flag 중복 처리방지(2022.04.16)
                            stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                            #endregion

                            // The lines just before and after the target in lstLineInfo. They are
                            // read only when the target is not bStart or not bEnd respectively.
                            int nFrontBracePosition = nSetIdx - 1;
                            int nBackBracePosition = nSetIdx + 1;

                            #region : 시작과 마지막 체크 : 센터 버팀대 그리기

                            // Both ends default to dtCenter. The start turns dtNormal when the
                            // line before ends dt600, or when it starts with a valve or near brace
                            // whose first back gap is at most Constants.nStandardNearDist. The end
                            // turns dtNormal when the line after starts dt600.
                            stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                            stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtCenter;

                            // 시작 인덱스가 아니면서 관통 배관일때
                            if (stLineInfo.bStart == false)
                            {
                                if (lstLineInfo[nFrontBracePosition].eEndDistType == e_DIST_TYPE.dt600 ||
                                    ((lstLineInfo[nFrontBracePosition].bValveStart == true || lstLineInfo[nFrontBracePosition].bNearStart == true) &&
                                     lstBraceSetInfo[lstLineInfo[nFrontBracePosition].nBraceStartIdx].dBackDist <= Constants.nStandardNearDist))
                                {
                                    stReSetBraceSetInfo.eStartDistType = e_DIST_TYPE.dtNormal;
                                }
                            }

                            if (stLineInfo.bEnd == false)
                            {
                                if (lstLineInfo[nBackBracePosition].eStartDistType == e_DIST_TYPE.dt600)
                                {
                                    stReSetBraceSetInfo.eEndDistType = e_DIST_TYPE.dtNormal;
                                }
                            }

                            // The brace sits at the middle of dFulLength, with each gap half of it
                            // plus Constants.dMinMove. Example: dFulLength 3000 → front and back
                            // 1500 + dMinMove each.
                            stReSetBraceSetInfo.dFrontDist = dFulLength / 2.0f + Constants.dMinMove;
                            stReSetBraceSetInfo.dBackDist = dFulLength / 2.0f + Constants.dMinMove;

                            // 버팀대 타입 설정
                            stReSetBraceSetInfo.eBraceType = eBraceType;

                            // 중 = false, 종 = false 기본 처리
                            stReSetBraceSetInfo.bVerticalStart = false;
                            stReSetBraceSetInfo.bVerticalEnd = false;
                            stReSetBraceSetInfo.bLineLastBrace = true;

                            // The line record is set to dtCenter at both ends, regardless of the
                            // end types chosen for the brace above.
                            stLineInfo.eStartDistType = e_DIST_TYPE.dtCenter;
                            stLineInfo.eEndDistType = e_DIST_TYPE.dtCenter;

                            #endregion

                            #region : Brace Idx Set 2022.03.03

                            // 버팀대 Index 설정
                            if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                            }

                            // This test reads the eBraceType argument rather than the stored type;
                            // the two are equal after the assignment above.
                            if (eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                            }

                            if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                            {
                                stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                            }
                            #endregion

                            #region : 버팀대 추가 또는 이동 설정

                            // 버팀대 추가 또는 이동 설정
                            double dFindLinePt = stReSetBraceSetInfo.dFrontDist;        // 찾은 배관내 위치
                            // The midpoint distance is the starting point for the offset walk,
                            // measured from the first segment of the run.
                            double dFindTotalPt = dFindLinePt;      // 배관 시작부터 버팀대까지의 전체 거리
                            double dFindBraceAngle = 0.0f;          // 찾은 버팀대의 방향
                            double dLineAngle = 0.0f;
                            double dLineLength = stLineInfo.dLength;

                            // 찾은 Brace 위치 파악
                            int nFindLineInsideIdx = nSetIdx;

                            double dSumLength = 0.0f;
                            int nFindLineIdx = nSetIdx;

                            if (stLineInfo.bOffsetNextLine)
                            {
                                nFindLineIdx = stLineInfo.nOffsetPrevLineIdx;
                            }

                            int nOffsetIndex = nFindLineIdx;

                            // This walk has no bStart or last-brace rule. A brace reaching a
                            // bOffset segment goes either onto this line at 300 from its start or
                            // onto the earlier segment at 300 from its end, chosen by the same
                            // comparison, with the midpoint plus dMinMove for segments shorter
                            // than 400. No gap shift follows.
                            while (stLineInfo.bOffsetNextLine)
                            {
                                dSumLength += lstLineInfo[nOffsetIndex].dLength;

                                if ((int)dSumLength >= (int)dFindTotalPt)
                                {
                                    #region : Offset의 경우, 중앙 분포 일때 파악

                                    if (lstLineInfo[nOffsetIndex].bOffset == true)
                                    {
                                        // 옵셋 앞쪽 거리에 따른 다음쪽 차이 비교
                                        if (Math.Abs(dFindTotalPt - lstLineInfo[nFindLineIdx].dLength) > Math.Abs(dLineLength - lstLineInfo[nSetIdx].dLength - dFindTotalPt))
                                        {
                                            nFindLineInsideIdx = nSetIdx;
                                            dFindLinePt = 300;

                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                            {
                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                            }
                                        }
                                        else
                                        {
                                            nFindLineInsideIdx = nFindLineIdx;
                                            dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength - 300;

                                            if (lstLineInfo[nFindLineInsideIdx].dLength < 400)
                                            {
                                                dFindLinePt = lstLineInfo[nFindLineInsideIdx].dLength / 2.0f + Constants.dMinMove;
                                            }
                                        }

                                        break;
                                    }
                                    else
                                    {
                                        nFindLineInsideIdx = nOffsetIndex;

                                        // 반대 쪽 연결 배관 변경
                                        dSumLength = dSumLength - lstLineInfo[nFindLineInsideIdx].dLength;

                                        break;
                                    }
                                    #endregion
                                }
                                else
                                {
                                    nOffsetIndex++;
                                    dFindLinePt = dFindTotalPt - dSumLength;
                                }
                            }

                            nUnitLineIdx = GetUnitLineIndex(stReSetBraceSetInfo, nFindLineInsideIdx, dFindLinePt, out dFindBraceAngle, out dCorrect);

                            // This continue belongs to the loop over lines, so both the insertion
                            // and the write-back of stLineInfo at the end of this branch are
                            // skipped.
                            if (nUnitLineIdx < 0)
                                continue;

                            stReSetBraceSetInfo.nUnitLineIdx = nUnitLineIdx;
                            stReSetBraceSetInfo.nLineIdx = nFindLineInsideIdx;

                            // StartPoint 획득
                            Line lnLine = lstTotUnitLine[nUnitLineIdx].line;
                            pt3dOrigin = lnLine.StartPoint;
                            dLineAngle = lnLine.Angle;
                            dFindLinePt = dFindBraceAngle;

                            // 새로운 버팀대 이동 거리 추가시 이동 처리
                            if ((int)dCorrect != 0)
                            {
                                // The correction shifts only this brace's own gaps. No
                                // neighbouring brace is adjusted, and bMove is not set in this
                                // mode.
                                stReSetBraceSetInfo.dFrontDist = stReSetBraceSetInfo.dFrontDist + dCorrect;
                                stReSetBraceSetInfo.dBackDist = stReSetBraceSetInfo.dBackDist - dCorrect;
                            }

                            // Brace Position Rotation
                            stReSetBraceSetInfo.pt3dBrace = GetSettingPosition(dLineAngle, dFindLinePt, pt3dOrigin, e_BRACE_TERMINAL_POSITION.start);
                            stReSetBraceSetInfo.strBraceName = GetBraceDir(lstTotUnitLine[nUnitLineIdx].strLayer, stReSetBraceSetInfo.eBraceType, dLineAngle, out stReSetBraceSetInfo.dBraceAngle, out stReSetBraceSetInfo.strCaliber);

                            // 추가 or 이동
                            if (stReSetBraceSetInfo.nIdx == lstBraceSetInfo.Count)
                            {
                                // Append when the insertion point equals the list length, which
                                // happens when the brace goes after the last brace of the area;
                                // otherwise Insert at nBraceStartIdx.
                                lstBraceSetInfo.Add(stReSetBraceSetInfo);
                            }
                            else
                            {
                                lstBraceSetInfo.Insert(nBraceStartIdx, stReSetBraceSetInfo);
                            }

                            #endregion

                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceStartIdx + stLineInfo.nRealBraceCnt - 1;
                        }
                        // The target line's edited counts, indexes and end types are stored back
                        // here, at the end of every branch that reaches this point.
                        lstLineInfo[nSortLineIdx] = stLineInfo;
                    }
                    else
                    {
                        #region : 버팀대 분포가 이동하는 설정                        
                        // Lines after the target that own braces move their index range one place
                        // right, matching the single insertion. Lines before it and lines without
                        // braces stay as they are. Example: a later line at 12..15 becomes 13..16.
                        if (nSortLineIdx < nSetIdx && stLineInfo.nRealBraceCnt > 0)
                        {
                            // 버팀대 시작 인덱스 증가
                            stLineInfo.nBraceStartIdx = stLineInfo.nBraceStartIdx + 1;

                            // 버팀대 종료 인덱스 증가
                            stLineInfo.nBraceEndIdx = stLineInfo.nBraceEndIdx + 1;

                            lstLineInfo[nSetIdx] = stLineInfo;
                        }

                        #endregion
                    }

                    #endregion
                }

                #endregion

                // 이후 라인 버팀대 수 검색(2022.08.31)
                for (int nSetIdx = lstLineInfo[nSortLineIdx].nBraceEndIdx + 1; nSetIdx < lstBraceSetInfo.Count; nSetIdx++)
                {
                    // Renumbers every brace after the target line's new end index, so nIdx matches
                    // its list position and the type counters carry on past the target line.
                    // Braces with bBranchBrace set are passed over and keep their stored numbers
                    // and nIdx.
                    st_BRACE_SET_INFO stReSetBraceSetInfo = new st_BRACE_SET_INFO();
                    stReSetBraceSetInfo = lstBraceSetInfo[nSetIdx];

                    // 정향
                    if (stReSetBraceSetInfo.bBranchBrace == false)
                    {
                        #region : Brace 기본 설정 정보(2022.03.03)

                        // 버팀대 인덱스
                        stReSetBraceSetInfo.nIdx = nSetIdx;

                        // 버팀대 Index 설정
                        if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.HorizontalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                        {
                            stReSetBraceSetInfo.nHorBraceIdx = nHorBraceNumber++;
                        }

                        if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.VerticalBrace || stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                        {
                            stReSetBraceSetInfo.nVerBraceIdx = nVerBraceNumber++;
                        }

                        if (stReSetBraceSetInfo.eBraceType == e_BRACE_TYPE.FourWayBrace)
                        {
                            stReSetBraceSetInfo.nFourBraceIdx = nFourBraceNumber++;
                        }

                        // 인덱스 중복(동일한 구간 점) 처리방지 : 2022.04.16
                        stReSetBraceSetInfo.nHorLastNo = 0;
                        // The last-number fields are zeroed and st_INFLU_ZONE_INFO is replaced on
                        // these braces too, matching what the target line's braces got.
                        stReSetBraceSetInfo.nVerLastNo = 0;

                        // 영향권 Flag 중복 처리방지(2022.04.16)
                        stReSetBraceSetInfo.stInfluZoneInfo = new st_INFLU_ZONE_INFO();

                        // Each renumbered entry is written back at its own position, so the list
                        // stays in index order.
                        lstBraceSetInfo[nSetIdx] = stReSetBraceSetInfo;
                        #endregion
                    }
                }
            }

            // 리스트에 버팀대 Set
            if (_dicTotBrace.ContainsKey(strAreaName))
            {
                // lstBraceSetInfo was fetched from _dicTotBrace, and List<T> is a reference type,
                // so this stores the same list that was edited above.
                _dicTotBrace[strAreaName] = lstBraceSetInfo;
            }


            #region : 버팀대 리셋, 마지막 무브 플래그, 버팀대 분포 1회성으로 처리

            if (bReset == false)
            {
                // Unless bReset is set, LayerClearRelatedBrace is called with dicArea and the area
                // name before the redraw. dicArea is used nowhere else in this method.
                LayerClearRelatedBrace(dicArea, strAreaName, true);
            }
            #endregion

            // DrawBrace runs for every mode that gets this far, ADD_ALL included, with bReset
            // passed through.
            DrawBrace(bReset, false);

            #region : 업데이트(2022.05.23)

            if (bReset == false)
            {
                // After a normal add, the active document's editor is regenerated. With no active
                // document the method returns here, after the lists have already been updated and
                // drawn.
                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                if (doc == null)
                    return;

                doc.Editor.Regen();
            }

            #endregion
        }
    }
}
