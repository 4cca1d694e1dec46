/*
 * Places brace blocks for the current location and then builds chains of dimensions along the
 * location's unit lines. The method reads three per-location tables (braces, line groups and unit
 * lines) keyed by Global.strLocation, and stops early when there are no braces. Unless bReverseSet
 * is set, it first shows the shared progress form and inserts the brace blocks. It then walks the
 * braces in list order, and only while Global.bCreateDim is on. Each non-branch brace gets
 * influence-zone dimensions chosen by its brace type and filtered by _listHorInfluZoneNumber and
 * _listVerInfluZoneNumber. It also gets a CommonDim chain that links it to the previous brace, and
 * the brace just before the first branch brace also gets a chain to the end of the last unit line.
 */
using Elletro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.Runtime;

namespace Elletro
{
    partial class Brace
    {
        /// <summary>
        /// With bReverseSet true, the progress form and block insertion are skipped and only the
        /// dimension pass runs. Braces are handled in list order, and each brace's common chain
        /// starts at the previous brace's point, so the list order fixes which spans get measured.
        /// </summary>
        public void DrawBraceAndDimensionHorVer(bool bReverseSet = false) // 버팀대 그리기
        {
            // Starts as an empty list so that a location with no entry falls through to the Count
            // check and returns before any form is shown or block inserted.
            List<st_BRACE_SET_INFO> listBrace = new List<st_BRACE_SET_INFO>();

            if (_dicTotBrace.ContainsKey(Global.strLocation))
                listBrace = _dicTotBrace[Global.strLocation];

            if (listBrace.Count == 0)
                return;

            // The line groups and unit lines below are read by index, using each brace's nLineIdx,
            // nUnitLineIdx and zone start/end indices. Those values must therefore fall inside
            // these lists.
            List<st_LINE_INFO> listLineInfo = new List<st_LINE_INFO>();

            if (_dicTotLineInfo.ContainsKey(Global.strLocation))
                listLineInfo = _dicTotLineInfo[Global.strLocation];

            List<st_UNIT_LINE> listTotUnitLine = new List<st_UNIT_LINE>();

            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
                listTotUnitLine = _dicTotUnitLine[Global.strLocation];

            // Defaults to Count, meaning no branch brace, so Count - 1 (the last brace) gets the
            // tail chain further down. Example: with braces [normal, normal, branch, branch] this
            // becomes 2 and brace 1 gets the tail. If brace 0 is a branch brace, the value is 0
            // and no index equals -1, so no tail chain is made.
            int nBranchBraceStartPos = listBrace.Count; // 지주 버팀대가 시작되는 위치 List 인덱스

            for (int i = 0; i < listBrace.Count; i++)
            {
                if(listBrace[i].bBranchBrace)
                {
                    nBranchBraceStartPos = i;
                    break;
                }
            }

            // Global.frmProg is created once and kept in shared state. Later calls reuse it and
            // only reset its total, count and text.
            if (!bReverseSet)
            {
                if (Global.frmProg == null)
                {
                    Global.frmProg = new ProgressForm();
                    Global.frmProg.Text = Constants.strProgramName;
                }

                Global.frmProg.TotalCount = listBrace.Count;
                Global.frmProg.SetCount(0);
                Global.frmProg.SetText("버팀대 배치중...");
                Global.frmProg.HideStopButton();
                Global.frmProg.Show();

                // Block insertion runs before any dimension is made, and only on the non-reverse
                // path.
                InsertBlockList(listBrace, Global.dBraceScaleRate, false);
            }

            for (int nBraceCount = 0; nBraceCount < listBrace.Count; nBraceCount++)
            {
                // These six flags gate which influence zones of the current brace are dimensioned.
                // Each flag is set when the zone's number appears in the matching filter list.
                bool bPrevHorZone = false;
                bool bHorZone = false;
                bool bNextHorZone = false;
                bool bPrevVerZone = false;
                bool bVerZone = false;
                bool bNextVerZone = false;

                if (_listHorInfluZoneNumber.Count > 0)
                {
                    if (_listHorInfluZoneNumber.Contains(listBrace[nBraceCount].stInfluZoneInfo.strHorInfluPrevZoneNumber))
                        bPrevHorZone = true;

                    if (_listHorInfluZoneNumber.Contains(listBrace[nBraceCount].stInfluZoneInfo.strHorInfluZoneNumber))
                        bHorZone = true;

                    if (_listHorInfluZoneNumber.Contains(listBrace[nBraceCount].stInfluZoneInfo.strHorInfluNextZoneNumber))
                        bNextHorZone = true;
                }

                if (_listVerInfluZoneNumber.Count > 0)
                {
                    if (_listVerInfluZoneNumber.Contains(listBrace[nBraceCount].stInfluZoneInfo.strVerInfluPrevZoneNumber))
                        bPrevVerZone = true;

                    if (_listVerInfluZoneNumber.Contains(listBrace[nBraceCount].stInfluZoneInfo.strVerInfluZoneNumber))
                        bVerZone = true;

                    if (_listVerInfluZoneNumber.Contains(listBrace[nBraceCount].stInfluZoneInfo.strVerInfluNextZoneNumber))
                        bNextVerZone = true;
                }

                // When both filter lists are empty, every zone is allowed. When only one list has
                // entries, the flags of the other direction stay false, so that direction's zones
                // are not dimensioned at all.
                if (_listHorInfluZoneNumber.Count == 0 && _listVerInfluZoneNumber.Count == 0)
                {
                    bNextHorZone = bHorZone = bPrevHorZone = bPrevVerZone = bVerZone = bNextVerZone = true;
                }

                // This is the brace's own unit line. Its angle is used for unsplit zone dimensions
                // and for the last piece of each chain that ends at the brace.
                int nLastLineIndex = listBrace[nBraceCount].nUnitLineIdx;

                // 치수 데이터 작성
                if (Global.bCreateDim)
                {
                    // These are overwritten for each zone before use. A start equal to the end
                    // means the zone lies on a single unit line.
                    int nUnitIdxStart = 0;
                    int nUnitIdxEnd = 0;

                    // Branch braces get no dimensions in this method. Only their block insertion,
                    // done above, applies to them.
                    if (!listBrace[nBraceCount].bBranchBrace)
                    {
                        // A four-way brace passes both this block and the vertical block below, so
                        // it can get all six zone dimensions. The previous and next zones need
                        // both the brace's own bVerPrevZone/bVerNextZone flag and the filter flag,
                        // while the centre zone needs only the filter flag.
                        if (listBrace[nBraceCount].eBraceType == e_BRACE_TYPE.HorizontalBrace ||
                            listBrace[nBraceCount].eBraceType == e_BRACE_TYPE.FourWayBrace)
                        {
                            if (listBrace[nBraceCount].stInfluZoneInfo.bVerPrevZone && bPrevVerZone) // 수직 영향 구간 수평 치수
                            {
                                // The dimension runs from the zone's left-mid point to its
                                // right-mid point, with Z forced to 0.
                                Point3d dimStart = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stVerInfluPrevZone.ptLeftMid.Y, 0);
                                Point3d dimEnd = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stVerInfluPrevZone.ptRightMid.Y, 0);

                                nUnitIdxStart = listBrace[nBraceCount].stInfluZoneInfo.stVerInfluPrevZone.nStartUnitLineIdx;
                                nUnitIdxEnd = listBrace[nBraceCount].stInfluZoneInfo.stVerInfluPrevZone.nEndUnitLineIdx;

                                if (nUnitIdxEnd - nUnitIdxStart > 0) // 스플릿 되어있으면 스플릿 영역만큼 치수 생성
                                {
                                    for (int nTemp = nUnitIdxStart; nTemp < nUnitIdxEnd; nTemp++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                                listTotUnitLine[nTemp].line.Angle, 0.0);
                                            dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                        }
                                    }

                                    CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nUnitIdxEnd].line.Angle, 0.0);
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                                }
                            }

                            // The centre horizontal zone uses HorizontalDim. Its split handling is
                            // the same as for the previous zone above.
                            if (bHorZone)
                            {
                                Point3d dimStart = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stHorInfluZone.ptLeftMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stHorInfluZone.ptLeftMid.Y,
                                    0);
                                Point3d dimEnd = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stHorInfluZone.ptRightMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stHorInfluZone.ptRightMid.Y,
                                    0);

                                nUnitIdxStart = listBrace[nBraceCount].stInfluZoneInfo.stHorInfluZone.nStartUnitLineIdx;
                                nUnitIdxEnd = listBrace[nBraceCount].stInfluZoneInfo.stHorInfluZone.nEndUnitLineIdx;

                                if (nUnitIdxEnd - nUnitIdxStart > 0) // 스플릿 되어있으면 스플릿 영역만큼 치수 생성
                                {
                                    for (int nTemp = nUnitIdxStart; nTemp < nUnitIdxEnd; nTemp++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                                listTotUnitLine[nTemp].line.Angle, 0.0);
                                            dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                        }
                                    }

                                    CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nUnitIdxEnd].line.Angle, 0.0);
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                                }
                            }

                            // Mirrors the previous-zone block for the following vertical-influence
                            // zone, again with VerticalDim and the same split rule.
                            if (listBrace[nBraceCount].stInfluZoneInfo.bVerNextZone && bNextVerZone) // 수직 영향 구간 수평 치수
                            {
                                Point3d dimStart = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stVerInfluNextZone.ptLeftMid.Y, 0);
                                Point3d dimEnd = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stVerInfluNextZone.ptRightMid.Y, 0);

                                nUnitIdxStart = listBrace[nBraceCount].stInfluZoneInfo.stVerInfluNextZone.nStartUnitLineIdx;
                                nUnitIdxEnd = listBrace[nBraceCount].stInfluZoneInfo.stVerInfluNextZone.nEndUnitLineIdx;

                                if (nUnitIdxEnd - nUnitIdxStart > 0) // 스플릿 되어있으면 스플릿 영역만큼 치수 생성
                                {
                                    for (int nTemp = nUnitIdxStart; nTemp < nUnitIdxEnd; nTemp++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                                listTotUnitLine[nTemp].line.Angle, 0.0);
                                            dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                        }
                                    }

                                    CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nUnitIdxEnd].line.Angle, 0.0);
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                                }
                            }
                        }

                        // Vertical and four-way braces get the mirror set: horizontal-influence
                        // previous and next zones as HorizontalDim, and their own vertical zone as
                        // VerticalDim.
                        if (listBrace[nBraceCount].eBraceType == e_BRACE_TYPE.VerticalBrace ||
                            listBrace[nBraceCount].eBraceType == e_BRACE_TYPE.FourWayBrace)
                        {

                            if (listBrace[nBraceCount].stInfluZoneInfo.bHorPrevZone && bPrevHorZone) // 수평 영향 구간 수직 치수
                            {
                                Point3d dimStart = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stHorInfluPrevZone.ptLeftMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stHorInfluPrevZone.ptLeftMid.Y, 0);
                                Point3d dimEnd = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stHorInfluPrevZone.ptRightMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stHorInfluPrevZone.ptRightMid.Y, 0);

                                nUnitIdxStart = listBrace[nBraceCount].stInfluZoneInfo.stHorInfluPrevZone.nStartUnitLineIdx;
                                nUnitIdxEnd = listBrace[nBraceCount].stInfluZoneInfo.stHorInfluPrevZone.nEndUnitLineIdx;

                                if (nUnitIdxEnd - nUnitIdxStart > 0) // 스플릿 되어있으면 스플릿 영역만큼 치수 생성
                                {
                                    for (int nTemp = nUnitIdxStart; nTemp < nUnitIdxEnd; nTemp++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                                listTotUnitLine[nTemp].line.Angle, 0.0);
                                            dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                        }
                                    }

                                    CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nUnitIdxEnd].line.Angle, 0.0);
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                                }
                            }

                            // The centre vertical zone needs only the filter flag, like the centre
                            // horizontal zone above.
                            if (bVerZone)
                            {
                                Point3d dimStart = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stVerInfluZone.ptLeftMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stVerInfluZone.ptLeftMid.Y,
                                    0);
                                Point3d dimEnd = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stVerInfluZone.ptRightMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stVerInfluZone.ptRightMid.Y,
                                    0);

                                nUnitIdxStart = listBrace[nBraceCount].stInfluZoneInfo.stVerInfluZone.nStartUnitLineIdx;
                                nUnitIdxEnd = listBrace[nBraceCount].stInfluZoneInfo.stVerInfluZone.nEndUnitLineIdx;

                                if (nUnitIdxEnd - nUnitIdxStart > 0) // 스플릿 되어있으면 스플릿 영역만큼 치수 생성
                                {
                                    for (int nTemp = nUnitIdxStart; nTemp < nUnitIdxEnd; nTemp++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                                listTotUnitLine[nTemp].line.Angle, 0.0);
                                            dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                        }
                                    }

                                    CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nUnitIdxEnd].line.Angle, 0.0);
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.VerticalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                                }
                            }

                            // The following horizontal-influence zone needs both bHorNextZone and
                            // the filter flag. Its split handling is the same as for the other
                            // zones.
                            if (listBrace[nBraceCount].stInfluZoneInfo.bHorNextZone && bNextHorZone) // 수평 영향 구간 수직 치수
                            {
                                Point3d dimStart = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stHorInfluNextZone.ptLeftMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stHorInfluNextZone.ptLeftMid.Y, 0);
                                Point3d dimEnd = new Point3d(listBrace[nBraceCount].stInfluZoneInfo.stHorInfluNextZone.ptRightMid.X,
                                    listBrace[nBraceCount].stInfluZoneInfo.stHorInfluNextZone.ptRightMid.Y, 0);

                                nUnitIdxStart = listBrace[nBraceCount].stInfluZoneInfo.stHorInfluNextZone.nStartUnitLineIdx;
                                nUnitIdxEnd = listBrace[nBraceCount].stInfluZoneInfo.stHorInfluNextZone.nEndUnitLineIdx;

                                if (nUnitIdxEnd - nUnitIdxStart > 0) // 스플릿 되어있으면 스플릿 영역만큼 치수 생성
                                {
                                    for (int nTemp = nUnitIdxStart; nTemp < nUnitIdxEnd; nTemp++)
                                    {
                                        if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                        {
                                            CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                                listTotUnitLine[nTemp].line.Angle, 0.0);
                                            dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                        }
                                    }

                                    CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nUnitIdxEnd].line.Angle, 0.0);
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.HorizontalDim, dimStart, dimEnd, "",
                                        listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                                }
                            }
                        }


                        if (nBraceCount == 0)
                        {
                            Point3d dimStart = listTotUnitLine[0].line.StartPoint;

                            for (int nTemp = 0; nTemp < listBrace[nBraceCount].nUnitLineIdx; nTemp++)
                            {
                                if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle))
                                {
                                    CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                        listTotUnitLine[nTemp].line.Angle, 0.0);
                                    dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                }
                            }

                            CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listBrace[nBraceCount].pt3dBrace, "",
                                listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                        }
                        else if (listBrace[nBraceCount].eBraceType != listBrace[nBraceCount - 1].eBraceType)
                        {
                            int nTemp = 0;
                            int nLineEnd = 0;
                            int nLineStart = 0;

                            // The first chain scans from the previous brace's unit line through
                            // the last unit line of its group, taken from listLineInfo.
                            nTemp = listBrace[nBraceCount - 1].nUnitLineIdx;
                            nLineEnd = listLineInfo[listBrace[nBraceCount - 1].nLineIdx].nUnitLineEndIdx;

                            Point3d dimStart = listBrace[nBraceCount - 1].pt3dBrace;

                            // The loop includes nLineEnd, so its last pass always closes the chain
                            // at the end point of the group's final unit line.
                            for (int nTemp2 = nTemp; nTemp2 <= nLineEnd ; nTemp2++)
                            {
                                if (nTemp2 < nLineEnd)
                                {
                                    // A cut happens at an angle change, or where one unit line's
                                    // end does not meet the next line's start (a corner gap).
                                    // After a cut, the chain resumes at the next line's start
                                    // point, so the gap itself is not measured.
                                    if (!CompareToRadian(listTotUnitLine[nTemp2].line.Angle, listTotUnitLine[nTemp2 + 1].line.Angle)
                                        || !IsEqualToPoint(listTotUnitLine[nTemp2].line.EndPoint, listTotUnitLine[nTemp2 + 1].line.StartPoint)) // 추가 조건(코너부)
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp2].line.EndPoint, "",
                                            listTotUnitLine[nTemp2].line.Angle, 0.0);
                                        dimStart = listTotUnitLine[nTemp2 + 1].line.StartPoint;
                                    }
                                }
                                else
                                {
                                    CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp2].line.EndPoint, "",
                                        listTotUnitLine[nTemp2].line.Angle, 0.0);
                                }
                            }

                            // The second chain starts fresh at the first unit line of this brace's
                            // own line group, not at the previous brace.
                            nLineStart = listLineInfo[listBrace[nBraceCount].nLineIdx].nUnitLineFirstIdx;
                            dimStart = listTotUnitLine[nLineStart].line.StartPoint;

                            for (int nTemp2 = nLineStart; nTemp2 <= listBrace[nBraceCount].nUnitLineIdx; nTemp2++)
                            {
                                // The Count check comes first so the nTemp2 + 1 index is never
                                // read past the end of the list. On the brace's own unit line
                                // this forces the final dimension to the brace.
                                if (nTemp2 + 1 >= listTotUnitLine.Count || nTemp2 == listBrace[nBraceCount].nUnitLineIdx || (
                                    !CompareToRadian(listTotUnitLine[nTemp2].line.Angle, listTotUnitLine[nTemp2 + 1].line.Angle) ||
                                    !IsEqualToPoint(listTotUnitLine[nTemp2].line.EndPoint, listTotUnitLine[nTemp2 + 1].line.StartPoint))) // 추가 조건(코너부)
                                {
                                    // Cuts before the brace's unit line end at that segment's end
                                    // point. On the brace's own line, the final dimension ends at
                                    // the brace point, using that line's angle.
                                    if (nTemp2 < listBrace[nBraceCount].nUnitLineIdx)
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp2].line.EndPoint, "",
                                            listTotUnitLine[nTemp2].line.Angle, 0.0);
                                        dimStart = listTotUnitLine[nTemp2 + 1].line.StartPoint;
                                    }
                                    else
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listBrace[nBraceCount].pt3dBrace, "",
                                            listTotUnitLine[nTemp2].line.Angle, 0.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For a brace of the same type as the previous one, a single chain
                            // runs from the previous brace's point to this brace's point.
                            int nTemp = listBrace[nBraceCount - 1].nUnitLineIdx;

                            Point3d dimStart = listBrace[nBraceCount - 1].pt3dBrace;

                            for (int nTemp2 = nTemp; nTemp2 < listBrace[nBraceCount].nUnitLineIdx; nTemp2++)
                            {
                                if (!CompareToRadian(listTotUnitLine[nTemp2].line.Angle, listTotUnitLine[nTemp2 + 1].line.Angle)
                                        || !IsEqualToPoint(listTotUnitLine[nTemp2].line.EndPoint, listTotUnitLine[nTemp2 + 1].line.StartPoint)) // 추가 조건(코너부)
                                {
                                    // At a corner gap, the chain is closed at the end of the line
                                    // before the gap and restarts at the start of this brace's own
                                    // unit line, and the scan stops. Any unit lines between the
                                    // gap and that line are therefore not dimensioned. At a plain
                                    // angle change, the chain continues from the segment's end
                                    // point.
                                    if (!IsEqualToPoint(listTotUnitLine[nTemp2].line.EndPoint, listTotUnitLine[nTemp2 + 1].line.StartPoint)) // 추가 조건(코너부)
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp2].line.EndPoint, "",
                                            listTotUnitLine[nTemp2].line.Angle, 0.0);
                                        dimStart = listTotUnitLine[nLastLineIndex].line.StartPoint;
                                        break;
                                    }
                                    else
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp2].line.EndPoint, "",
                                            listTotUnitLine[nTemp2].line.Angle, 0.0);
                                        dimStart = listTotUnitLine[nTemp2].line.EndPoint;
                                    }
                                }
                            }

                            // This always closes the chain at the brace point. It uses the angle
                            // of the brace's unit line, whichever way the loop above ended.
                            CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listBrace[nBraceCount].pt3dBrace, "",
                                listTotUnitLine[nLastLineIndex].line.Angle, 0.0);
                        }

                        // The tail chain goes only on the brace just before the first branch
                        // brace, or on the last brace when there is none. It runs from that brace
                        // toward the end of the whole unit-line list.
                        bool bExitForCount = false;
                        if (nBraceCount == nBranchBraceStartPos - 1)
                        {
                            Point3d dimStart = listBrace[nBraceCount].pt3dBrace;

                            // The scan stops at Count - 2 because each pass compares line nTemp
                            // with line nTemp + 1. The final line is handled after the loop.
                            for (int nTemp = nLastLineIndex; nTemp < listTotUnitLine.Count - 1; nTemp++)
                            {
                                if (!CompareToRadian(listTotUnitLine[nTemp].line.Angle, listTotUnitLine[nTemp + 1].line.Angle)
                                        || !IsEqualToPoint(listTotUnitLine[nTemp].line.EndPoint, listTotUnitLine[nTemp + 1].line.StartPoint)) // 추가 조건(코너부)
                                {
                                    // A corner gap ends the tail at the end of the line before the
                                    // gap. bExitForCount then suppresses the closing dimension
                                    // below.
                                    if (!IsEqualToPoint(listTotUnitLine[nTemp].line.EndPoint, listTotUnitLine[nTemp + 1].line.StartPoint)) // 추가 조건(코너부)
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                            listTotUnitLine[nTemp].line.Angle, 0.0);
                                        dimStart = listTotUnitLine[nLastLineIndex].line.StartPoint;
                                        bExitForCount = true;
                                        break;
                                    }
                                    else
                                    {
                                        CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[nTemp].line.EndPoint, "",
                                            listTotUnitLine[nTemp].line.Angle, 0.0);
                                        dimStart = listTotUnitLine[nTemp].line.EndPoint;
                                    }
                                }
                            }

                            // The closing piece to the last unit line's end point is made only
                            // when the scan finished without a gap and dimStart is not already at
                            // that point. This avoids a zero-length dimension.
                            if (!bExitForCount && !IsEqualToPoint(dimStart, listTotUnitLine[listTotUnitLine.Count - 1].line.EndPoint))// 추가 조건(코너부)
                            {
                                CreateDimension(e_DIM_TYPE.CommonDim, dimStart, listTotUnitLine[listTotUnitLine.Count - 1].line.EndPoint, "",
                                    listTotUnitLine[listTotUnitLine.Count - 1].line.Angle, 0.0);
                            }
                        }
                    }
                }
            }

            // The form is hidden whenever one exists, including on the bReverseSet path where this
            // call did not show it.
            if (Global.frmProg != null)
                Global.frmProg.Hide();
        }
    }
}
