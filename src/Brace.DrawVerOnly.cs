/*
 * Places brace blocks and draws vertical-direction dimensions for every brace set stored under the
 * current location, Global.strLocation. It reads three per-location lists: brace sets, source
 * lines and unit lines. The index fields in brace sets and line infos point into the line and
 * unit-line lists, so all three must come from the same location. Unless bReverseSet is set, it
 * shows a progress form and hands the brace sets to InsertBlockList first. Then, for each
 * non-branch brace set and only when Global.bCreateDim is on, it builds chains of VerticalDim
 * dimensions across the previous, current and next vertical influence zones. It also adds
 * CommonDim dimensions from the brace to its line ends and to crossing lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Windows;

namespace Elletro
{
    partial class Brace
    {
        //블록 배치, 치수 생성
        public void DrawBraceAndDimensionVerOnly(bool bReverseSet = false)
        {
            // Each list is looked up by Global.strLocation, and a missing key leaves an empty
            // list. Every index read later comes from the brace sets of this same location, so it
            // must be valid for the line and unit-line lists fetched here.
            List<st_BRACE_SET_INFO> listTotBraceSetInfo = new List<st_BRACE_SET_INFO>();
            if (_dicTotBrace.ContainsKey(Global.strLocation))
            {
                listTotBraceSetInfo = _dicTotBrace[Global.strLocation];
            }

            // With no brace sets the method returns before the progress form is touched, so a form
            // already shown by an earlier call stays visible.
            if (listTotBraceSetInfo.Count == 0)
            {
                return;
            }
            List<st_LINE_INFO> listTotLineInfo = new List<st_LINE_INFO>();
            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
            {
                listTotLineInfo = _dicTotLineInfo[Global.strLocation];
            }

            // Unit lines are the indexed segments that every dimension chain below walks.
            // nUnitLineIdx, nUnitLineFirstIdx, nUnitLineEndIdx and the zone start and end indices
            // all point into this list.
            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                listTotUnitLine = _dicTotUnitLine[Global.strLocation];
            }


            // With bReverseSet true, block insertion and progress setup are skipped and only
            // dimensions are produced. The form is still hidden at the end if one exists in
            // Global.
            if (!bReverseSet)//reverse면 그냥 치수생성만
            {
                //배치시작

                if (Global.frmProg == null)
                {
                    // The form is created once and kept in Global.frmProg, so later calls reuse
                    // the same instance and only reset its count and text.
                    Global.frmProg = new ProgressForm();
                    Global.frmProg.Text = Constants.strProgramName;
                }
                // The total is the number of brace sets and the counter starts at 0. The stop
                // button is hidden for this run.
                Global.frmProg.TotalCount = listTotBraceSetInfo.Count;
                Global.frmProg.SetCount(0);
                Global.frmProg.SetText("버팀대 배치중...");
                Global.frmProg.HideStopButton();
                Global.frmProg.Show();

                // The whole brace-set list goes to InsertBlockList together with
                // Global.dBraceScaleRate before the dimension loop starts, so all blocks are
                // handled before any dimension is created.
                InsertBlockList(listTotBraceSetInfo, Global.dBraceScaleRate, false);
            }

            for (int i = 0; i < listTotBraceSetInfo.Count; i++)
            {
                // Per-set selection flags for the previous, current and next vertical influence
                // zones. They decide which zone chains below are drawn, together with the zone
                // flags stored in stInfluZoneInfo.
                bool bVerPrevZone = false;
                bool bVerZone = false;
                bool bVerNextZone = false;


                // A zone counts as selected when its number string is found in
                // _listVerInfluZoneNumber. With an empty list no zone is marked here.
                if (_listVerInfluZoneNumber.Count > 0)
                {
                    if (_listVerInfluZoneNumber.Contains(listTotBraceSetInfo[i].stInfluZoneInfo.strVerInfluPrevZoneNumber))
                    {
                        bVerPrevZone = true;
                    }
                    if (_listVerInfluZoneNumber.Contains(listTotBraceSetInfo[i].stInfluZoneInfo.strVerInfluZoneNumber))
                    {
                        bVerZone = true;
                    }
                    if (_listVerInfluZoneNumber.Contains(listTotBraceSetInfo[i].stInfluZoneInfo.strVerInfluNextZoneNumber))
                    {
                        bVerNextZone = true;
                    }
                }
                // When neither horizontal nor vertical zone numbers are selected, every zone is
                // treated as selected. If only horizontal numbers exist, all three flags stay
                // false. The zone chains are then skipped, but the distance and cross-line
                // dimensions near the end of the loop still run.
                if ((_listHorInfluZoneNumber.Count == 0 & _listVerInfluZoneNumber.Count == 0))
                {
                    bVerPrevZone = bVerZone = bVerNextZone = true;
                }


                // Index of the unit line the brace sits on. Its Angle orients the base-line
                // dimensions and every CommonDim made for this set.
                int nUnitLineIdx = listTotBraceSetInfo[i].nUnitLineIdx;//--기준선 index

                // With Global.bCreateDim off, the loop computes the flags and makes no dimension
                // for any set.
                if (Global.bCreateDim)
                {
                    // ptStart, ptEnd and both indices are shared by every block below, and each
                    // block reassigns them before drawing.
                    int nStartIdx = 0;
                    int nEndIdx = 0;
                    Point3d ptStart = new Point3d(0, 0, 0);
                    Point3d ptEnd = new Point3d(0, 0, 0);
                    // Branch braces get no dimensions from this method. Everything up to the end
                    // of the loop body applies only to non-branch sets.
                    if (listTotBraceSetInfo[i].bBranchBrace == false)
                    {
                        // A four-way brace can get up to three vertical chains: previous zone
                        // through the front cross line, its own zone, and the next zone through
                        // the back cross line or the dt600 rule.
                        if (listTotBraceSetInfo[i].eBraceType == e_BRACE_TYPE.FourWayBrace)
                        {
                            // The previous-zone chain needs the zone to exist in the set's data,
                            // to be selected, and a front cross line to be present.
                            if ((listTotBraceSetInfo[i].stInfluZoneInfo.bVerPrevZone && bVerPrevZone && listTotBraceSetInfo[i].bFrontCrossLine))//FRONT면 뒤쪽 끝점의 grido치수 생성
                            {
                                int nFrontCrossLineIdx = listTotBraceSetInfo[i].nFrontCrossLineIdx;//front, back cross line index
                                // The first dimension measures from the brace insertion point to
                                // the stored crossing point, using the angle of the brace's own
                                // unit line.
                                ptStart = listTotBraceSetInfo[i].pt3dBrace;
                                ptEnd = listTotBraceSetInfo[i].ptCrossPoint;

                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd,
                                    "", listTotUnitLine[nUnitLineIdx].line.Angle);


                                // The chain then continues from the crossing point along the front
                                // cross line's unit lines, up to the last unit line of the
                                // previous zone.
                                nStartIdx = listTotLineInfo[nFrontCrossLineIdx].nUnitLineFirstIdx;//--기준선의 unit index
                                nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.nEndUnitLineIdx;

                                ptStart = ptEnd;
                                // If the cross line's first unit index already lies past the zone
                                // end, the chain starts from the cross line's last unit line and
                                // its start point instead. Example: first index 12, last index 9
                                // and zone end 10 give a start of 9 and a forward chain over 9 and
                                // 10.
                                if (nStartIdx > nEndIdx)
                                {
                                    nStartIdx = listTotLineInfo[nFrontCrossLineIdx].nUnitLineEndIdx;
                                    nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.nEndUnitLineIdx;
                                    ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                }

                                // Forward chain: one dimension for each straight run of unit lines
                                // between the two indices, closed by a final piece to the end
                                // point of unit line nEndIdx.
                                if ((nEndIdx - nStartIdx) > 0)
                                {
                                    for (int j = nStartIdx; j < nEndIdx; j++)
                                    {
                                        // A run is closed where the next unit line turns
                                        // (CompareToRadian false) or belongs to another source
                                        // line. Example with indices 3 to 6, where only 4 and 5
                                        // differ in angle: j=4 draws ptStart to the end of 4, then
                                        // the final piece runs from there to ptEnd with the angle
                                        // of 6, giving two dimensions.
                                        if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle) || listTotUnitLine[j].nLineIdx != listTotUnitLine[j + 1].nLineIdx)
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                listTotUnitLine[j].line.Angle);
                                            ptStart = listTotUnitLine[j].line.EndPoint;
                                        }
                                    }
                                    // The closing piece takes the angle of the last unit line, so
                                    // a turned final run is measured in its own direction.
                                    ptEnd = listTotUnitLine[nEndIdx].line.EndPoint;
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nEndIdx].line.Angle);
                                }
                                else//커지면 역방향
                                {
                                    // When the start index is not below the end index, one
                                    // dimension spans from the start point of unit line nStartIdx
                                    // to the end point of unit line nEndIdx, using the start
                                    // line's angle.
                                    ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                    ptEnd = listTotUnitLine[nEndIdx].line.EndPoint;

                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                    listTotUnitLine[nStartIdx].line.Angle);
                                }

                            }


                            // The current-zone chain runs from the zone's left mid point to its
                            // right mid point. Z is forced to 0 so both points lie in the XY
                            // plane.
                            if (bVerZone)//왼쪽 포함 선.
                            {
                                ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y, 0);
                                ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);
                                nStartIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.nStartUnitLineIdx;
                                nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.nEndUnitLineIdx;

                                // Same forward chain rule as the previous zone, breaking on a turn
                                // or a change of source line. The last piece ends at the zone's
                                // right mid with the angle of unit line nEndIdx.
                                if ((nEndIdx - nStartIdx) > 0)
                                {
                                    for (int j = nStartIdx; j < nEndIdx; j++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle) || listTotUnitLine[j].nLineIdx != listTotUnitLine[j + 1].nLineIdx)
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                listTotUnitLine[j].line.Angle);
                                            ptStart = listTotUnitLine[j].line.EndPoint;
                                        }
                                    }
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nEndIdx].line.Angle);
                                }
                                else//왼쪽 한개 일 때
                                {
                                    for (int j = nStartIdx; j < nEndIdx; j++)
                                    {
                                        double dStartAngle = listTotUnitLine[j].line.Angle;
                                        double dEndAngle = listTotUnitLine[j + 1].line.Angle;
                                        if (RadianToDegreeInt(dStartAngle - dEndAngle) >= 45)
                                        {
                                            ptStart = listTotUnitLine[j].line.StartPoint;
                                            break;
                                        }
                                    }
                                    // For a zone whose indices do not increase, a single dimension
                                    // from left mid to right mid is drawn, oriented by the brace's
                                    // own unit line rather than a zone line.
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nUnitLineIdx].line.Angle);
                                }

                            }


                            // The next-zone chain needs the zone to exist in the set's data and to
                            // be selected. A back cross line selects the cross-line path;
                            // otherwise only the dt600 rule applies.
                            if (listTotBraceSetInfo[i].stInfluZoneInfo.bVerNextZone && bVerNextZone)//BACK이면 앞쪽 끝점의 grido치수 생성
                            {


                                if (listTotBraceSetInfo[i].bBackCrossLine)
                                {
                                    int nBackCrossLineIdx = listTotBraceSetInfo[i].nBackCrossLineIdx;
                                    // Default points run from the back cross line's start to the
                                    // next zone's right mid. If that start lies farther than
                                    // Constants.nStandardNearDist from the brace, truncated to
                                    // int, they become the zone's left mid and the cross line's
                                    // end.
                                    ptStart = listTotLineInfo[nBackCrossLineIdx].ptStart;
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                    if ((int)GetLength(ptStart, listTotBraceSetInfo[i].pt3dBrace) > Constants.nStandardNearDist)
                                    {
                                        ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                        ptEnd = listTotLineInfo[nBackCrossLineIdx].ptEnd;
                                    }

                                    nStartIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.nStartUnitLineIdx;
                                    nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.nEndUnitLineIdx;

                                    // If the next zone starts on the brace's own unit line, the
                                    // chain start moves to the back cross line's first unit line.
                                    // If the zone ends there instead, the chain end moves to the
                                    // cross line's last unit line and ptEnd to that unit line's
                                    // end point.
                                    if (nStartIdx == listTotBraceSetInfo[i].nUnitLineIdx)//startidx 가 기준이면
                                    {
                                        nStartIdx = listTotLineInfo[nBackCrossLineIdx].nUnitLineFirstIdx;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                    }
                                    else if (nEndIdx == listTotBraceSetInfo[i].nUnitLineIdx)//끝점이 기준
                                    {
                                        nEndIdx = listTotLineInfo[nBackCrossLineIdx].nUnitLineEndIdx;
                                        ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                        ptEnd = listTotUnitLine[nEndIdx].line.EndPoint;
                                    }

                                    // Only the equal-index case further below draws with the
                                    // points picked above. The forward and reverse branches reset
                                    // both points themselves. This forward chain breaks on turns
                                    // only, not on a change of source line.
                                    if ((nEndIdx - nStartIdx) > 0)
                                    {
                                        ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                        for (int j = nStartIdx; j < nEndIdx; j++)
                                        {
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.EndPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nEndIdx].line.Angle);
                                    }
                                    else if ((nEndIdx - nStartIdx) < 0)
                                    {
                                        // Reverse chain: it starts at the end point of unit line
                                        // nStartIdx and walks down, comparing each line with the
                                        // one before it, and each break ends at the start point of
                                        // line j. Example: start 8, end 5 compares 8–7, 7–6 and
                                        // 6–5, then closes at the zone's left mid.
                                        ptStart = listTotUnitLine[nStartIdx].line.EndPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                        for (int j = nStartIdx; j > nEndIdx; j--)//역방항
                                        {
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j - 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.StartPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.StartPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);
                                    }
                                    else
                                    {
                                        // Equal indices give one dimension between the points
                                        // chosen by the proximity and override steps above.
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);
                                    }

                                }

                                else//600
                                {
                                    // Without a back cross line, the next zone is dimensioned only
                                    // when the end distance type is dt600, from the zone's left
                                    // mid to its right mid.
                                    if (listTotBraceSetInfo[i].eEndDistType == e_DIST_TYPE.dt600)
                                    {
                                        ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                        nStartIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.nStartUnitLineIdx;
                                        nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.nEndUnitLineIdx;


                                        // Forward chain over the next zone's unit lines, breaking
                                        // on turns. Otherwise a single dimension uses the angle of
                                        // unit line nStartIdx.
                                        if ((nEndIdx - nStartIdx) > 0)
                                        {
                                            for (int j = nStartIdx; j < nEndIdx; j++)
                                            {
                                                if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                                {
                                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                        listTotUnitLine[j].line.Angle);
                                                    ptStart = listTotUnitLine[j].line.EndPoint;
                                                }
                                            }
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                                listTotUnitLine[nEndIdx].line.Angle);
                                        }
                                        else
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                                listTotUnitLine[nStartIdx].line.Angle);
                                        }

                                    }
                                }
                            }
                        }

                        //--------------------------------horizontal--------------------------
                        if (listTotBraceSetInfo[i].eBraceType == e_BRACE_TYPE.HorizontalBrace)
                        {


                            // For a horizontal brace, the previous-zone chain follows the same
                            // steps as the four-way next-zone chain, using the front cross line
                            // and the previous zone in place of the back cross line and the next
                            // zone.
                            if (listTotBraceSetInfo[i].stInfluZoneInfo.bVerPrevZone && bVerPrevZone && listTotBraceSetInfo[i].bFrontCrossLine)//FRONT면 뒤쪽 끝점의 grido치수 생성
                            {
                                int nFrontCrossLineIdx = listTotBraceSetInfo[i].nFrontCrossLineIdx;
                                ptStart = listTotLineInfo[nFrontCrossLineIdx].ptStart;
                                ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.Y, 0);
                                // The cross line start farther than Constants.nStandardNearDist
                                // from the brace switches the points to the previous zone's left
                                // mid and the cross line's end.
                                if ((int)GetLength(ptStart, listTotBraceSetInfo[i].pt3dBrace) > Constants.nStandardNearDist)
                                {
                                    ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.Y, 0);
                                    ptEnd = listTotLineInfo[nFrontCrossLineIdx].ptEnd;
                                }

                                nStartIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.nStartUnitLineIdx;
                                nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.nEndUnitLineIdx;

                                // The zone end that sits on the brace's unit line is replaced by
                                // the matching end of the front cross line's unit-line range.
                                if (nStartIdx == listTotBraceSetInfo[i].nUnitLineIdx)//startidx 가 기준이면
                                {
                                    nStartIdx = listTotLineInfo[nFrontCrossLineIdx].nUnitLineFirstIdx;
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.Y, 0);

                                }
                                else if (nEndIdx == listTotBraceSetInfo[i].nUnitLineIdx)//끝점이 기준
                                {
                                    nEndIdx = listTotLineInfo[nFrontCrossLineIdx].nUnitLineEndIdx;
                                    ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.Y, 0);
                                    ptEnd = listTotUnitLine[nEndIdx].line.EndPoint;
                                }

                                // Forward chain from the start point of unit line nStartIdx to the
                                // previous zone's right mid, with one dimension per straight run.
                                if ((nEndIdx - nStartIdx) > 0)
                                {
                                    ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.Y, 0);
                                    for (int j = nStartIdx; j < nEndIdx; j++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                listTotUnitLine[j].line.Angle);
                                            ptStart = listTotUnitLine[j].line.EndPoint;
                                        }
                                    }
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nEndIdx].line.Angle);
                                }
                                else if ((nEndIdx - nStartIdx) < 0)
                                {
                                    // Descends from nStartIdx to nEndIdx + 1, and each break ends
                                    // at the start point of the turning unit line.
                                    ptStart = listTotUnitLine[nStartIdx].line.EndPoint;
                                    // This reverse branch ends at the left mid of the previous zone.
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.Y, 0);
                                    for (int j = nStartIdx; j > nEndIdx; j--)//역방항
                                    {
                                        if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j - 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.StartPoint, "",
                                                listTotUnitLine[j].line.Angle);
                                            ptStart = listTotUnitLine[j].line.StartPoint;
                                        }
                                    }
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nStartIdx].line.Angle);
                                }
                                else
                                {
                                    // Equal indices draw a single dimension between the points
                                    // left by the proximity and override steps.
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nStartIdx].line.Angle);
                                }


                            }

                            // A horizontal brace's own zone is drawn only when nVerNo is positive
                            // and the zone is selected. The case depends on which neighbour zone
                            // is missing from the data while a matching cross line exists.
                            if (listTotBraceSetInfo[i].stInfluZoneInfo.nVerNo > 0 && bVerZone)//왼쪽 포함 선.
                            {
                                nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.nEndUnitLineIdx;

                                // Case with no previous zone but a front cross line: the chain
                                // starts on the front cross line and ends at the current zone's
                                // end index.
                                if (!listTotBraceSetInfo[i].stInfluZoneInfo.bVerPrevZone && listTotBraceSetInfo[i].bFrontCrossLine)
                                {
                                    int nCrossLineIdx = listTotBraceSetInfo[i].nFrontCrossLineIdx;
                                    // The cross line's first unit line is used when its start
                                    // point is within Constants.nStandardNearDist of the brace,
                                    // otherwise its last unit line.
                                    if ((int)GetLength(listTotLineInfo[nCrossLineIdx].ptStart, listTotBraceSetInfo[i].pt3dBrace) <= Constants.nStandardNearDist)
                                    {
                                        nStartIdx = listTotLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                                    }
                                    else
                                    {
                                        nStartIdx = listTotLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                                    }

                                    ptStart = new Point3d(listTotUnitLine[nStartIdx].line.StartPoint.X, listTotUnitLine[nStartIdx].line.StartPoint.Y, 0);
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);

                                    // Forward chain from the start point of unit line nStartIdx to
                                    // the current zone's right mid, closed with the angle of unit
                                    // line nEndIdx.
                                    if (nEndIdx - nStartIdx > 0)
                                    {
                                        ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);
                                        for (int j = nStartIdx; j < nEndIdx; j++)
                                        {
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.EndPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nEndIdx].line.Angle);
                                    }
                                    else if (nEndIdx - nStartIdx < 0)
                                    {
                                        // The reverse case walks upward from nEndIdx to nStartIdx
                                        // − 1, comparing each line with the next. Example: end 4
                                        // and start 7 visit 4, 5 and 6, and the chain closes at
                                        // the zone's left mid with the angle of unit line
                                        // nStartIdx.
                                        ptStart = listTotUnitLine[nEndIdx].line.EndPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y, 0);
                                        for (int j = nEndIdx; j < nStartIdx; j++)//역방항 체크
                                        {
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.StartPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.StartPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);

                                    }
                                    else
                                    {
                                        // Equal indices give one dimension from the start point of
                                        // unit line nStartIdx to the current zone's right mid.
                                        ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);

                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);
                                    }

                                }

                                else if (!listTotBraceSetInfo[i].stInfluZoneInfo.bVerNextZone && listTotBraceSetInfo[i].bBackCrossLine)
                                {
                                    // Case with no next zone but a back cross line: the same rules
                                    // as the front case, with the start index taken from the back
                                    // cross line.
                                    int nCrossLineIdx = listTotBraceSetInfo[i].nBackCrossLineIdx;
                                    // The near test compares the back cross line's start point
                                    // with the brace position, as in the front case.
                                    if ((int)GetLength(listTotLineInfo[nCrossLineIdx].ptStart, listTotBraceSetInfo[i].pt3dBrace) <= Constants.nStandardNearDist)
                                    {
                                        nStartIdx = listTotLineInfo[nCrossLineIdx].nUnitLineFirstIdx;
                                    }
                                    else
                                    {
                                        nStartIdx = listTotLineInfo[nCrossLineIdx].nUnitLineEndIdx;
                                    }

                                    ptStart = new Point3d(listTotUnitLine[nStartIdx].line.StartPoint.X, listTotUnitLine[nStartIdx].line.StartPoint.Y, 0);
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);

                                    // Forward, reverse and equal branches match the
                                    // front-cross-line case, always ending at the current zone's
                                    // own end index.
                                    if (nEndIdx - nStartIdx > 0)
                                    {
                                        ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);
                                        for (int j = nStartIdx; j < nEndIdx; j++)
                                        {
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.EndPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nEndIdx].line.Angle);
                                    }
                                    else if (nEndIdx - nStartIdx < 0)
                                    {
                                        ptStart = listTotUnitLine[nEndIdx].line.EndPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y, 0);
                                        for (int j = nEndIdx; j < nStartIdx; j++)//역방항 체크
                                        {
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.StartPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.StartPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);

                                    }
                                    else
                                    {
                                        ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);

                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);
                                    }
                                }
                                else
                                {
                                    // Default case: the zone's own left mid, right mid and index
                                    // range, optionally narrowed by the dt600 scans below.
                                    ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y, 0);
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);
                                    nStartIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.nStartUnitLineIdx;
                                    nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.nEndUnitLineIdx;
                                    if (listTotBraceSetInfo[i].eEndDistType == e_DIST_TYPE.dt600)
                                    {
                                        for (int j = nStartIdx; j < nEndIdx; j++)
                                        {
                                            double dStartAngle = listTotUnitLine[j].line.Angle;
                                            double dEndAngle = listTotUnitLine[j + 1].line.Angle;
                                            if (RadianToDegreeInt(dStartAngle - dEndAngle) >= 45)
                                            {
                                                nStartIdx = j;
                                                ptStart = listTotUnitLine[j].line.StartPoint;
                                                break;
                                            }
                                        }
                                    }
                                    else if (listTotBraceSetInfo[i].eStartDistType == e_DIST_TYPE.dt600)
                                    {
                                        // With a start distance of dt600, a backward scan instead
                                        // moves nEndIdx to the first line, counting from the end,
                                        // whose jump to the previous line gives 45 or more.
                                        for (int j = nEndIdx; j > nStartIdx; j--)
                                        {
                                            double dStartAngle = listTotUnitLine[j].line.Angle;
                                            double dEndAngle = listTotUnitLine[j - 1].line.Angle;
                                            if (RadianToDegreeInt(dStartAngle - dEndAngle) >= 45)
                                            {
                                                nEndIdx = j;
                                                ptEnd = listTotUnitLine[j].line.EndPoint;
                                                break;
                                            }
                                        }
                                    }

                                    // The points are reset to the zone mids here, so only the
                                    // narrowed indices from the scans carry over. The walk stops
                                    // at the first unit line whose source line has bEnd set and
                                    // makes that line nEndIdx, so the closing piece takes its
                                    // angle.
                                    if ((nEndIdx - nStartIdx) > 0)
                                    {
                                        ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y, 0);
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y, 0);
                                        for (int j = nStartIdx; j < nEndIdx; j++)
                                        {
                                            // The bEnd test runs before the angle test, so the end
                                            // line itself never opens a break dimension; the
                                            // closing dimension to the right mid is drawn instead.
                                            if (listTotLineInfo[listTotUnitLine[j].nLineIdx].bEnd)
                                            {
                                                nEndIdx = j;
                                                break;
                                            }

                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.EndPoint;
                                            }
                                        }

                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nEndIdx].line.Angle);
                                    }
                                    else if ((nEndIdx - nStartIdx) < 0)
                                    {
                                        // The reverse walk stops at a bEnd source line in the same
                                        // way, making that line nStartIdx so the closing piece to
                                        // the left mid uses its angle.
                                        ptStart = listTotUnitLine[nStartIdx].line.EndPoint;
                                        ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y, 0);
                                        for (int j = nStartIdx; j > nEndIdx; j--)//역방항
                                        {
                                            if (listTotLineInfo[listTotUnitLine[j].nLineIdx].bEnd)
                                            {
                                                nStartIdx = j;
                                                break;
                                            }
                                            if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j - 1].line.Angle))
                                            {
                                                CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.StartPoint, "",
                                                    listTotUnitLine[j].line.Angle);
                                                ptStart = listTotUnitLine[j].line.StartPoint;
                                            }
                                        }
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);
                                    }
                                    else
                                    {
                                        // Equal indices draw from left mid to right mid, using the
                                        // angle of unit line nStartIdx.
                                        CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nStartIdx].line.Angle);
                                    }

                                }

                            }


                            // The next-zone chain for a horizontal brace repeats the four-way
                            // next-zone steps with the back cross line. It runs only when the zone
                            // exists, is selected and a back cross line is present.
                            if (listTotBraceSetInfo[i].stInfluZoneInfo.bVerNextZone && bVerNextZone && listTotBraceSetInfo[i].bBackCrossLine)//BACK이면 앞쪽 끝점의 grido치수 생성
                            {
                                int nBackCrossLineIdx = listTotBraceSetInfo[i].nBackCrossLineIdx;
                                ptStart = listTotLineInfo[nBackCrossLineIdx].ptStart;
                                ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                // The back cross line's start farther than
                                // Constants.nStandardNearDist from the brace switches the points
                                // to left mid and the cross line's end.
                                if ((int)GetLength(ptStart, listTotBraceSetInfo[i].pt3dBrace) > Constants.nStandardNearDist)
                                {
                                    ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                    ptEnd = listTotLineInfo[nBackCrossLineIdx].ptEnd;
                                }

                                nStartIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.nStartUnitLineIdx;
                                nEndIdx = listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.nEndUnitLineIdx;

                                // The zone end that sits on the brace's unit line is replaced by
                                // the matching end of the back cross line's unit-line range.
                                if (nStartIdx == listTotBraceSetInfo[i].nUnitLineIdx)//startidx 가 기준이면
                                {
                                    nStartIdx = listTotLineInfo[nBackCrossLineIdx].nUnitLineFirstIdx;
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                }
                                else if (nEndIdx == listTotBraceSetInfo[i].nUnitLineIdx)//끝점이 기준
                                {
                                    nEndIdx = listTotLineInfo[nBackCrossLineIdx].nUnitLineEndIdx;
                                    ptStart = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                    ptEnd = listTotUnitLine[nEndIdx].line.EndPoint;
                                }

                                // Forward chain from the start point of unit line nStartIdx to the
                                // next zone's right mid, with one dimension per straight run.
                                if ((nEndIdx - nStartIdx) > 0)
                                {
                                    ptStart = listTotUnitLine[nStartIdx].line.StartPoint;
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);
                                    for (int j = nStartIdx; j < nEndIdx; j++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.EndPoint, "",
                                                listTotUnitLine[j].line.Angle);
                                            ptStart = listTotUnitLine[j].line.EndPoint;
                                        }
                                    }
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nEndIdx].line.Angle);
                                }
                                else if ((nEndIdx - nStartIdx) < 0)
                                {
                                    // Reverse chain from the end point of unit line nStartIdx down
                                    // to the next zone's left mid.
                                    ptStart = listTotUnitLine[nStartIdx].line.EndPoint;
                                    ptEnd = new Point3d(listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X, listTotBraceSetInfo[i].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                    for (int j = nStartIdx; j > nEndIdx; j--)//역방항
                                    {
                                        if (!CompareToRadian(listTotUnitLine[j].line.Angle, listTotUnitLine[j - 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, listTotUnitLine[j].line.StartPoint, "",
                                                listTotUnitLine[j].line.Angle);
                                            ptStart = listTotUnitLine[j].line.StartPoint;
                                        }
                                    }
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nStartIdx].line.Angle);

                                }
                                else
                                {
                                    // Equal indices draw a single dimension between the points
                                    // left by the earlier steps.
                                    CreateDimension(e_DIM_TYPE.VerticalDim, ptStart, ptEnd, "",
                                        listTotUnitLine[nStartIdx].line.Angle);
                                }
                            }
                        }

                        // From here on, dimensions apply to every non-branch brace set of either
                        // type. A dt600 start distance measures from the source line's start to
                        // the brace, and a dt600 end distance from the brace to the line's end.
                        // The start rule wins if both are set.
                        int nLineIdx = listTotBraceSetInfo[i].nLineIdx;
                        if (listTotBraceSetInfo[i].eStartDistType == e_DIST_TYPE.dt600)//거리 600이면 600 기준 생성
                        {
                            ptStart = listTotLineInfo[nLineIdx].ptStart;
                            ptEnd = listTotBraceSetInfo[i].pt3dBrace;

                            CreateDimension(e_DIM_TYPE.CommonDim, ptStart, ptEnd, "",
                                listTotUnitLine[nUnitLineIdx].line.Angle);
                        }
                        else if (listTotBraceSetInfo[i].eEndDistType == e_DIST_TYPE.dt600)//거리 600이면 600 기준 생성
                        {
                            ptStart = listTotBraceSetInfo[i].pt3dBrace;
                            ptEnd = listTotLineInfo[nLineIdx].ptEnd;

                            CreateDimension(e_DIM_TYPE.CommonDim, ptStart, ptEnd, "", listTotUnitLine[nUnitLineIdx].line.Angle);

                        }



                        // Cross-line dimensions are stacked above Global.dComDimHeight in steps of
                        // 600. Example with base H: front only gives H+600, back only gives H+600,
                        // and both give front H+600 and back H+1200.
                        Point3d pt3FrontComCrossPoint = new Point3d(0, 0, 0);
                        double dComDimHeight = Global.dComDimHeight;
                        if (listTotBraceSetInfo[i].bFrontCrossLine)
                        {
                            ptStart = listTotBraceSetInfo[i].pt3dBrace;
                            int nComFrontCrossLineIdx = listTotBraceSetInfo[i].nFrontCrossLineIdx;
                            // The cross line endpoint nearer to the brace is the target. With
                            // equal distances the end point is chosen.
                            double dFrontDist1 = GetLength(ptStart, listTotLineInfo[nComFrontCrossLineIdx].ptStart);
                            double dFrontDist2 = GetLength(ptStart, listTotLineInfo[nComFrontCrossLineIdx].ptEnd);

                            if (dFrontDist1 < dFrontDist2)
                            {
                                ptEnd = listTotLineInfo[nComFrontCrossLineIdx].ptStart;
                            }
                            else
                            {
                                ptEnd = listTotLineInfo[nComFrontCrossLineIdx].ptEnd;
                            }

                            // The chosen endpoint is kept so the crossing-brace loop below does
                            // not dimension the same point twice.
                            pt3FrontComCrossPoint = ptEnd;

                            dComDimHeight += 600;

                            CreateDimension(e_DIM_TYPE.CommonDim, ptStart, ptEnd, "",
                               listTotUnitLine[nUnitLineIdx].line.Angle, dComDimHeight);
                        }

                        // Without a back cross line this stays at the origin, as the front point
                        // does without a front cross line.
                        Point3d pt3BackComCrossPoint = new Point3d(0, 0, 0);
                        if (listTotBraceSetInfo[i].bBackCrossLine)
                        {
                            ptStart = listTotBraceSetInfo[i].pt3dBrace;
                            int nComBackCrossLineIdx = listTotBraceSetInfo[i].nBackCrossLineIdx;
                            double dBackDist1 = GetLength(ptStart, listTotLineInfo[nComBackCrossLineIdx].ptStart);
                            double dBackDist2 = GetLength(ptStart, listTotLineInfo[nComBackCrossLineIdx].ptEnd);

                            if (dBackDist1 < dBackDist2)
                            {
                                ptEnd = listTotLineInfo[nComBackCrossLineIdx].ptStart;
                            }
                            else
                            {
                                ptEnd = listTotLineInfo[nComBackCrossLineIdx].ptEnd;
                            }

                            pt3BackComCrossPoint = ptEnd;
                            dComDimHeight += 600;

                            CreateDimension(e_DIM_TYPE.CommonDim, ptStart, ptEnd, "",
                              listTotUnitLine[nUnitLineIdx].line.Angle, dComDimHeight);
                        }

                        // Further crossings recorded on the brace's own source line are
                        // dimensioned when their brace point matches this set's brace.
                        if (listTotLineInfo[nLineIdx].listCrossLineBraceInfo != null)
                        {
                            ptStart = listTotBraceSetInfo[i].pt3dBrace;
                            for (int j = 0; j < listTotLineInfo[nLineIdx].listCrossLineBraceInfo.Count; j++)
                            {
                                // The tolerance passed is 0, so only an entry whose ptBrace
                                // matches the brace position under that tolerance is used.
                                if (IsEqualToPoint(ptStart, listTotLineInfo[nLineIdx].listCrossLineBraceInfo[j].ptBrace, 0))
                                {
                                    ptEnd = listTotLineInfo[nLineIdx].listCrossLineBraceInfo[j].ptCrossLine;
                                    // Crossing points equal to the front or back endpoint already
                                    // dimensioned above are skipped.
                                    if (!ptEnd.IsEqualTo(pt3FrontComCrossPoint) && !ptEnd.IsEqualTo(pt3BackComCrossPoint))
                                    {
                                        // The height is reset for each entry to base + 600, and a
                                        // second crossing line goes one step higher, at base +
                                        // 1200.
                                        dComDimHeight = Global.dComDimHeight + 600;
                                        CreateDimension(e_DIM_TYPE.CommonDim, ptStart, ptEnd, "",
                                            listTotUnitLine[nUnitLineIdx].line.Angle, dComDimHeight);

                                        if (listTotLineInfo[nLineIdx].listCrossLineBraceInfo[j].bCrossLine2)
                                        {
                                            int nCrossLineIdx2 = listTotLineInfo[nLineIdx].listCrossLineBraceInfo[j].nCrossLineIdx2;
                                            // For the second crossing line, the start point is
                                            // used when it lies within Constants.nStandardNearDist
                                            // of the brace, otherwise its end point.
                                            if ((int)GetLength(ptStart, listTotLineInfo[nCrossLineIdx2].ptStart) <= Constants.nStandardNearDist)
                                            {
                                                ptEnd = listTotLineInfo[nCrossLineIdx2].ptStart;
                                            }
                                            else
                                            {
                                                ptEnd = listTotLineInfo[nCrossLineIdx2].ptEnd;
                                            }

                                            dComDimHeight += 600;
                                            CreateDimension(e_DIM_TYPE.CommonDim, ptStart, ptEnd, "",
                                                listTotUnitLine[nUnitLineIdx].line.Angle, dComDimHeight);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }



            }

            // Runs whether or not bReverseSet was set, so a form shown by an earlier placement run
            // is also hidden here.
            if (Global.frmProg != null)
            {
                Global.frmProg.Hide();
            }
        }
    }
}
