/*
 * Draws the influence-zone number labels for one brace and records where each went. For a
 * horizontal brace it writes the previous vertical (종) zone, the current horizontal (횡) zone and
 * the next vertical zone; a vertical brace gets the mirror order of previous horizontal, current
 * vertical and next horizontal. The pipe angle comes from the brace's unit line for
 * Global.strLocation, and Global flags pick the placement mode: a fixed-distance chain along the
 * brace text angle, a level 0° text angle, or text aligned with the pipe. Each label goes through
 * SetCurrentLayer, then CheckBounding in the non-fixed modes, then CreateMText, and optionally
 * CreateSquare. Whether a label is drawn depends on the shared _listHorInfluZoneNumber and
 * _listVerInfluZoneNumber lists. Insertion points, zone number strings and box results are written
 * into stBrace.stInfluZoneInfo, and the updated stBrace is returned.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.Geometry;


namespace Elletro
{
    partial class Brace
    {
        #region 배브레이스 생성
        /// <summary>
        /// Works only on horizontal and vertical braces. Any other eBraceType skips both branches,
        /// so its six zone number strings are only turned from null into "" before stBrace is
        /// returned. Precondition: stBrace.nUnitLineIdx must be a valid index into the unit-line
        /// list stored for Global.strLocation, because that entry is read before anything else and
        /// no check is made first.
        /// </summary>
        public st_BRACE_SET_INFO CreateBraceInfluZoneTextHorVer(st_BRACE_SET_INFO stBrace)
        {
            // Starts as an empty list. If _dicTotUnitLine has no entry for the current location,
            // it stays empty and the index read a few lines below throws
            // ArgumentOutOfRangeException before any label is drawn.
            List<st_UNIT_LINE> tListUnitLine = new List<st_UNIT_LINE>();

            // 유닛라인 기준으로 각각 ZONE을 만들어준다.
            if (_dicTotUnitLine.ContainsKey(Global.strLocation))
            {
                // Takes the whole unit-line list of the current location. Only the entry at
                // stBrace.nUnitLineIdx is used, for its caliber and line angle.
                tListUnitLine = _dicTotUnitLine[Global.strLocation];
            }

            // This instance is used only to switch the current layer before each label group. All
            // texts and boxes are made through this class's own CreateMText and CreateSquare.
            MyCommands cmd = new MyCommands();

            int nUnitLineIdx = stBrace.nUnitLineIdx;
            // The caliber is not used for text placement. It is passed to every CreateSquare call,
            // together with the unit line index.
            int nCaliber = tListUnitLine[nUnitLineIdx].nCaliber;
            // Pipe angle in radians, as the later RadianToDegreeInt call shows. Only the non-fixed
            // modes place labels from it; the fixed-position mode uses dTextAngle, which comes
            // from the brace instead.
            double dAngle = tListUnitLine[nUnitLineIdx].line.Angle; // 배관 라인 각도 얻기
            // Perpendicular offset used for horizontal labels. Fixed-position mode has its own
            // setting, so changing a distance in one mode leaves the other mode's layout alone.
            // Every use multiplies it by Global.dInfluZoneNumScale.
            double dHoriInfluZonfet = Global.bInfluZoneNumFixPosition ? Global.dFixHorInfluZoneDist : Global.dHorInfluZoneDist;
            // Perpendicular offset for vertical labels, chosen the same way as the horizontal one.
            // A label's offset follows the direction of that label, not the brace type.
            double dVerInfluZonfet = Global.bInfluZoneNumFixPosition ? Global.dFixVerInfluZoneDist : Global.dVerInfluZoneDist;
            // Step between chained labels in fixed-position mode. A later label is moved this far,
            // scaled, along dTextAngle from the stored point of an earlier one.
            double dHoriInfluZonfetWidth = Constants.dFixNumberWideDist;
            // Distance along dTextAngle from the perpendicular point to the first label in
            // fixed-position mode. It is used only when a label does not chain from a stored
            // point.
            double dInfluZoneFixStartDist = Global.dInfluZoneFixStartDist;

            // Rotation added to the brace angle for horizontal braces. Example with nBraceVer 0: a
            // brace at 200° lies in [89°, 270°) and gets −90°, giving text at 110°, while a brace
            // at 30° gets +90°, giving 120°. The lower bound 89 is inclusive and 270 is exclusive,
            // so exactly 270° takes +90°.
            double dAngleTextAdd = 0;
            // Any nBraceVer other than 0 always takes −90°, whatever the brace angle is.
            if (Global.nBraceVer == 0)
            {
                // 지지, 변위구속장치의 경우
                if ((RadianToDegree(stBrace.dBraceAngle) >= 89 && RadianToDegree(stBrace.dBraceAngle) < 270))
                {
                    dAngleTextAdd = -(DegreeToRadian(90));
                }
                else
                {
                    dAngleTextAdd = DegreeToRadian(90);
                }
            }
            else
            {
                // 가이드의 경우
                dAngleTextAdd = -(DegreeToRadian(90));
            }

            // 배관 기준이 아닌 연결선 기준으로 번호기입
            double dTextAngle = stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace ? stBrace.dBraceAngle + dAngleTextAdd : stBrace.dBraceAngle;

            // Snaps the pipe angle to the whole degree that RadianToDegreeInt returns, then
            // rebuilds dAngle from it. The range tests on nAngle and the directions built from
            // dAngle therefore always agree. A fraction of a degree cannot put a label in one
            // branch while rotating it by the other branch's angle.
            int nAngle = RadianToDegreeInt(dAngle);
            dAngle = DegreeToRadian(nAngle);

            // Scratch points reused by every label. dLeft is mostly the previous label or the
            // fixed-mode current label, dUpper is the current label or an intermediate point, and
            // dDown is the next label. Each is assigned on every path before it is read.
            Point3d dUpper, dDown, dLeft;
            // Zone corner and centre points handed to CreateSquare. Labels flipped by 180° take
            // the zone's right-bottom and left-bottom corners, and the others take left-top and
            // right-top.
            Point2d dFixUpperFirst, dFixDownFirst, dFixLeft;



            // 영향구역 이미 있는 번호입니까? 2020-05-14
            bool bHorInfluPrev = false;
            // Each flag decides whether one label is actually drawn and stored. The zone number
            // string and the layer switch still happen even when the flag is false.
            bool bHorInfluCur = false;
            bool bHorInfluNext = false;
            bool bVerInfluPrev = false;
            bool bVerInfluCur = false;
            bool bVerInfluNext = false;
            // Membership is tested on the strings exactly as they arrive. Strings filled in later
            // in this call, when they are blank, do not change these flags.
            if (_listHorInfluZoneNumber.Count > 0)
            {
                if(_listHorInfluZoneNumber.Contains(stBrace.stInfluZoneInfo.strHorInfluPrevZoneNumber))
                {
                    bHorInfluPrev = true;
                }
                if (_listHorInfluZoneNumber.Contains(stBrace.stInfluZoneInfo.strHorInfluZoneNumber))
                {
                    bHorInfluCur = true;
                }
                if (_listHorInfluZoneNumber.Contains(stBrace.stInfluZoneInfo.strHorInfluNextZoneNumber))
                {
                    bHorInfluNext = true;
                }
            }
            // Same test for the vertical list. A null zone number string matches only if the list
            // itself holds null.
            if(_listVerInfluZoneNumber.Count > 0)
            {
                if (_listVerInfluZoneNumber.Contains(stBrace.stInfluZoneInfo.strVerInfluPrevZoneNumber))
                {
                    bVerInfluPrev = true;
                }
                if (_listVerInfluZoneNumber.Contains(stBrace.stInfluZoneInfo.strVerInfluZoneNumber))
                {
                    bVerInfluCur = true;
                }
                if (_listVerInfluZoneNumber.Contains(stBrace.stInfluZoneInfo.strVerInfluNextZoneNumber))
                {
                    bVerInfluNext = true;
                }
            }
            // When both lists are empty, everything is drawn. If only one list has entries, the
            // flags of the other list stay false. Example: a filled horizontal list with an empty
            // vertical list means no vertical label is placed in any mode.
            if(_listHorInfluZoneNumber.Count == 0 && _listVerInfluZoneNumber.Count == 0)
            {
                bHorInfluNext = bHorInfluCur = bHorInfluPrev = true;
                bVerInfluNext = bVerInfluCur = bVerInfluPrev = true;
            }

            // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
            if (stBrace.stInfluZoneInfo.strHorInfluPrevZoneNumber == null)
            {
                // Blank-out of the six zone number fields. Later checks compare with "" only, so
                // this step lets a null and an empty string both count as "not yet numbered".
                stBrace.stInfluZoneInfo.strHorInfluPrevZoneNumber = "";
            }

            if (stBrace.stInfluZoneInfo.strVerInfluPrevZoneNumber == null)
            {
                stBrace.stInfluZoneInfo.strVerInfluPrevZoneNumber = "";
            }

            if (stBrace.stInfluZoneInfo.strHorInfluZoneNumber == null)
            {
                stBrace.stInfluZoneInfo.strHorInfluZoneNumber = "";
            }

            if (stBrace.stInfluZoneInfo.strVerInfluZoneNumber == null)
            {
                stBrace.stInfluZoneInfo.strVerInfluZoneNumber = "";
            }

            if (stBrace.stInfluZoneInfo.strHorInfluNextZoneNumber == null)
            {
                stBrace.stInfluZoneInfo.strHorInfluNextZoneNumber = "";
            }

            if (stBrace.stInfluZoneInfo.strVerInfluNextZoneNumber == null)
            {
                stBrace.stInfluZoneInfo.strVerInfluNextZoneNumber = "";
            }

            // The primary-side setting picks a separate pair of layer names. This one flag
            // therefore moves every label this method makes.
            string strLayerHorInfluZoneNo = Global.bPrimarySide ? Constants.strLayerPrimarySideHorInfluZoneNo : Constants.strLayerHorInfluZoneNo;
            // Vertical labels use the vertical layer, with the same primary-side switch as the
            // horizontal layer.
            string strLayerVerInfluZoneNo = Global.bPrimarySide ? Constants.strLayerPrimarySideVerInfluZoneNo : Constants.strLayerVerInfluZoneNo;

            // Order matters here. The previous vertical label comes first, then the current
            // horizontal label, then the next vertical label. In fixed-position mode the next
            // label can chain from the point the current label has just stored.
            if (stBrace.eBraceType == e_BRACE_TYPE.HorizontalBrace)
            {
                // 종방향 영향 구역
                string strText = "";
                // 이전구역 번호가 있다면 이전 영향구역의 번호를 기입
                if (stBrace.stInfluZoneInfo.bVerPrevZone)
                {
                    // The visibility comes from the Global show flag for vertical numbers. Every
                    // vertical layer switch here passes 100 and every horizontal one passes 140,
                    // so keep these pairs together if labels are moved between groups.
                    cmd.SetCurrentLayer(strLayerVerInfluZoneNo, Global.bShowVerInfluZoneNo, 100);
                    // "000" pads to at least three digits and never cuts digits off. For example,
                    // 7 becomes "종-ZONE-007" and 1234 becomes "종-ZONE-1234".
                    strText = string.Format("종-ZONE-{0:000}", stBrace.stInfluZoneInfo.nPrevVerNo);

                    // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
                    if (stBrace.stInfluZoneInfo.strVerInfluPrevZoneNumber == "")
                    {
                        // Writes the computed number only into a blank field. A number already
                        // present in stBrace is kept even if it differs from the one drawn here.
                        stBrace.stInfluZoneInfo.strVerInfluPrevZoneNumber = strText;
                    }
                    // In fixed-position mode no CheckBounding and no CreateSquare are used. The
                    // text is rotated to dTextAngle rather than to a pipe-derived angle.
                    if (Global.bInfluZoneNumFixPosition)
                    {
                        // 영향 구역 번호 고정 거리 방식
                        if (bVerInfluPrev)
                        {
                            // Two steps. The first moves the point off the brace at dTextAngle −
                            // 90° by the scaled vertical offset. The second moves it along
                            // dTextAngle by the scaled start distance. With a scale of 2, both
                            // distances double.
                            dLeft = GetSettingPosition(dTextAngle - DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                             stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            dLeft = GetSettingPosition(dTextAngle, dInfluZoneFixStartDist * Global.dInfluZoneNumScale, dLeft, e_BRACE_TERMINAL_POSITION.start);
                            // Stored before drawing so that stBrace holds the same point the text
                            // is created at.
                            stBrace.stInfluZoneInfo.pt3dVerInfluPrevZoneText = dLeft;
                            CreateMText(dLeft, dTextAngle, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);
                        }
                    }
                    else
                    {
                        // The bounds are exclusive, so integer pipe angles 91–269 take this
                        // flipped branch, while exactly 90 and 270 go to the other branch.
                        // Example: a pipe at 180° gives text at 0°, and a pipe at 120° gives text
                        // at −60°.
                        if ((nAngle > 90) && (nAngle < 270))
                        {
                            double dAngleText = dAngle - DegreeToRadian(180);
                            // With the angle fixed, the text is always level. The perpendicular
                            // step points to 90° whatever the pipe angle is, and the pipe angle
                            // only chooses the along-line distance.
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // Within this branch the test holds only for 91–100 and 260–269,
                                // the near-vertical pipes. These use 4600 instead of 2300, both
                                // scaled.
                                if ((nAngle <= 100) || (nAngle >= 260))
                                {
                                    dLeft = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dLeft = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                            }
                            else
                            {
                                // dAngle − 90° equals the text angle + 90°, because here the text
                                // angle is dAngle − 180°. The unflipped branch uses dAngle + 90°
                                // with text at dAngle, so labels land on the same side relative to
                                // their reading direction. Pipes at 0° and 180° both give a 90°
                                // step.
                                dUpper = GetSettingPosition(dAngle - DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // The previous label uses the end terminal and the next label uses
                                // start with the same scaled 2300. That argument is the only
                                // difference between the two placements.
                                dLeft = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                            }

                            if (bVerInfluPrev)
                            {
                                // Adjusted before it is stored, so the recorded point matches the
                                // drawn text. The last two arguments are the same constants at
                                // every call in this method.
                                dLeft = CheckBounding(stBrace.eBraceType, strText, dLeft, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dVerInfluPrevZoneText = dLeft;
                                // The text is rotated by the pipe-derived or fixed angle, not by
                                // dTextAngle. Fixed-position mode is the only one that follows the
                                // brace angle.
                                CreateMText(dLeft, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                // The box is 1100 by 1100, with 300 as a further size argument,
                                // all scaled. The connection behaviour comes from
                                // Global.bUseConnect and Global.nInfluZoneConIdx. The result
                                // replaces stVerInfluPrevZoneText.
                                if (Global.bCreateInfluZoenBox)
                                {
                                    // Flipped labels anchor to the zone's bottom corners, right
                                    // then left. The unflipped branch below uses the top corners,
                                    // left then right.
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stVerInfluPrevZone.ptRightBottom;
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stVerInfluPrevZone.ptLeftBottom;
                                    dFixLeft = stBrace.stInfluZoneInfo.stVerInfluPrevZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stVerInfluPrevZoneText = CreateSquare(dLeft,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                        else
                        {
                            // The pipe-aligned branch for nAngle ≤ 90 or ≥ 270. The text keeps the
                            // pipe angle unchanged.
                            double dAngleText = dAngle;
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                // With the angle fixed, the perpendicular step is straight up, the
                                // same as in the flipped branch.
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // Within this branch the test holds only for 80–90 and 270–280.
                                // These are the near-vertical pipes on this side, and they get the
                                // doubled 4600 distance.
                                if ((nAngle >= 80) && (nAngle <= 280))
                                {
                                    dLeft = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale,
                                        dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dLeft = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale,
                                        dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                            }
                            else
                            {
                                // The perpendicular step is at dAngle + 90°. For a pipe at 30° the
                                // step points to 120°, which is the left of the text direction.
                                dUpper = GetSettingPosition(dAngle + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // The end terminal again marks the previous label. Compare with
                                // the start terminal used for the next label.
                                dLeft = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper,
                                    e_BRACE_TERMINAL_POSITION.end);
                            }

                            // Skipped unless the previous vertical number is listed or both lists
                            // are empty. The point above is computed anyway but is not stored.
                            if (bVerInfluPrev)
                            {
                                // Same bounding step as in the flipped branch, so a label in
                                // either branch ends up where CheckBounding puts it.
                                dLeft = CheckBounding(stBrace.eBraceType, strText, dLeft, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dVerInfluPrevZoneText = dLeft;
                                CreateMText(dLeft, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                    // Center 각도 조정이 필요 없음 250217
                                    // 종방향
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stVerInfluPrevZone.ptLeftTop;
                                    // The top corners are taken in the opposite order to the
                                    // flipped branch's bottom corners. The centre is the same zone
                                    // centre in both branches.
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stVerInfluPrevZone.ptRightTop;
                                    dFixLeft = stBrace.stInfluZoneInfo.stVerInfluPrevZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stVerInfluPrevZoneText = CreateSquare(dLeft,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                    }

                }

                // 횡방향 영향 구역
                cmd.SetCurrentLayer(strLayerHorInfluZoneNo, Global.bShowHorInfluZoneNo, 140);
                // The current horizontal label is not tied to any previous or next flag. Only
                // bHorInfluCur decides whether it is drawn. Example: nHorNo 12 gives "횡-ZONE-012".
                strText = string.Format("횡-ZONE-{0:000}", stBrace.stInfluZoneInfo.nHorNo);

                // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
                if (stBrace.stInfluZoneInfo.strHorInfluZoneNumber == "")
                {
                    // Kept if a number is already present, the same rule as for the other five
                    // zone strings.
                    stBrace.stInfluZoneInfo.strHorInfluZoneNumber = strText;
                }

                // Fixed-distance layout. The current label either follows a stored point or starts
                // fresh from the brace.
                if (Global.bInfluZoneNumFixPosition)
                {
                    // 영향 구역 번호 고정 거리 방식
                    if (bHorInfluCur)
                    {
                        // When a previous horizontal zone exists, the label chains from
                        // pt3dHorInfluPrevZoneText as it came in with stBrace. This branch does
                        // not write that field. The brace Z replaces the stored Z so the label
                        // stays at the brace's elevation.
                        if (stBrace.stInfluZoneInfo.bHorPrevZone)
                        {
                            Point3d pt3d = new Point3d(stBrace.stInfluZoneInfo.pt3dHorInfluPrevZoneText.X,
                                stBrace.stInfluZoneInfo.pt3dHorInfluPrevZoneText.Y, stBrace.pt3dBrace.Z);
                            dLeft = GetSettingPosition(dTextAngle,
                                     dHoriInfluZonfetWidth*Global.dInfluZoneNumScale, pt3d, e_BRACE_TERMINAL_POSITION.start);
                        }
                        else
                        {
                            // First-label placement using the horizontal offset, the same two
                            // steps as the previous vertical label uses with its own offset.
                            dLeft = GetSettingPosition(dTextAngle - DegreeToRadian(90), dHoriInfluZonfet*Global.dInfluZoneNumScale,
                                     stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            dLeft = GetSettingPosition(dTextAngle, dInfluZoneFixStartDist * Global.dInfluZoneNumScale, dLeft, e_BRACE_TERMINAL_POSITION.start);
                        }
                        // Recorded because the next vertical label in fixed-position mode chains
                        // from this point when bHorInfluCur is true.
                        stBrace.stInfluZoneInfo.pt3dHorInfluZoneText = dLeft;
                        CreateMText(dLeft, dTextAngle, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);
                    }
                }
                else
                {
                    // The same 91–269 flip rule as for the previous label, so all three labels of
                    // a brace share one text angle.
                    if ((nAngle > 90) && (nAngle < 270))
                    {
                        double dAngleText = dAngle - DegreeToRadian(180);
                        if (Global.bInfluZoneNumberFixAngle)
                        {
                            // 각도 고정 방식
                            dAngleText = 0;
                            // Starts directly above the brace by the scaled horizontal offset. For
                            // 101–259 the label stays there with no shift along the line.
                            dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            // Only the near-vertical pipes, 91–100 and 260–269, shift by 2300
                            // along 0°. The terminal is end when a previous vertical zone exists
                            // and start when it does not.
                            if ((nAngle <= 100) || (nAngle >= 260))
                            {
                                if (stBrace.stInfluZoneInfo.bVerPrevZone)
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }

                            }
                        }
                        else
                        {
                            // With the pipe-aligned angle the current label gets only the
                            // perpendicular step. It is not moved along the pipe, while the
                            // previous and next labels are each moved by 2300 with end and start.
                            dUpper = GetSettingPosition(dAngle - DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                        }

                        // The bounding step, stored point, text and optional box follow the same
                        // pattern as the previous label. The results go into the current-zone
                        // fields.
                        if (bHorInfluCur)
                        {
                            dUpper = CheckBounding(stBrace.eBraceType, strText, dUpper, 0, 1);
                            stBrace.stInfluZoneInfo.pt3dHorInfluZoneText = dUpper;
                            CreateMText(dUpper, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                            // The box anchors to the current horizontal zone, stHorInfluZone,
                            // rather than to a previous or next zone.
                            if (Global.bCreateInfluZoenBox)
                            {
                                // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                // Center 각도 조정이 필요 없음 250217
                                dFixUpperFirst = stBrace.stInfluZoneInfo.stHorInfluZone.ptRightBottom;
                                dFixDownFirst = stBrace.stInfluZoneInfo.stHorInfluZone.ptLeftBottom;
                                dFixLeft = stBrace.stInfluZoneInfo.stHorInfluZone.ptCenter;

                                stBrace.stInfluZoneInfo.stHorInfluZoneText = CreateSquare(dUpper,
                                    1100 * Global.dInfluZoneNumScale,
                                    1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                    dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                    Constants.strLineTypeContinuous);
                            }
                        }
                    }
                    else
                    {
                        // Unflipped current label: the text keeps the pipe angle unless the angle
                        // is fixed.
                        double dAngleText = dAngle;
                        if (Global.bInfluZoneNumberFixAngle)
                        {
                            // 각도 고정 방식
                            dAngleText = 0;
                            dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            // Here only 80–90 and 270–280 shift. The terminal choice follows
                            // bVerPrevZone, the same as in the flipped branch.
                            if ((nAngle >= 80) && (nAngle <= 280))
                            {
                                // 오른쪽 방행 숫자 변경
                                if (stBrace.stInfluZoneInfo.bVerPrevZone)
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                    // 왼쪽 방향 숫자 변경
                                }

                            }
                        }
                        else
                        {
                            // The perpendicular step alone, at dAngle + 90°, again with no shift
                            // along the pipe.
                            dUpper = GetSettingPosition(dAngle + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                        }

                        // Drawn only when the current horizontal number is listed or both lists
                        // are empty.
                        if (bHorInfluCur)
                        {
                            dUpper = CheckBounding(stBrace.eBraceType, strText, dUpper, 0, 1);
                            stBrace.stInfluZoneInfo.pt3dHorInfluZoneText = dUpper;
                            CreateMText(dUpper, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                            if (Global.bCreateInfluZoenBox)
                            {
                                // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                // Center 각도 조정이 필요 없음 250217
                                dFixUpperFirst = stBrace.stInfluZoneInfo.stHorInfluZone.ptLeftTop;
                                // Top corners are used for the unflipped label. The result is
                                // stored in stHorInfluZoneText.
                                dFixDownFirst = stBrace.stInfluZoneInfo.stHorInfluZone.ptRightTop;
                                dFixLeft = stBrace.stInfluZoneInfo.stHorInfluZone.ptCenter;

                                stBrace.stInfluZoneInfo.stHorInfluZoneText = CreateSquare(dUpper,
                                    1100 * Global.dInfluZoneNumScale,
                                    1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                    dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                    Constants.strLineTypeContinuous);
                            }
                        }
                    }
                }

                // 이후구역 번호가 있다면 이후 영향구역의 번호를 기입
                if (stBrace.stInfluZoneInfo.bVerNextZone)
                {
                    // 종방향 영향 구역
                    cmd.SetCurrentLayer(strLayerVerInfluZoneNo, Global.bShowVerInfluZoneNo, 100);
                    // Next vertical label. It is made only when bVerNextZone is set, and it is
                    // formatted with nNextVerNo.
                    strText = string.Format("종-ZONE-{0:000}", stBrace.stInfluZoneInfo.nNextVerNo);

                    // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
                    if (stBrace.stInfluZoneInfo.strVerInfluNextZoneNumber == "")
                    {
                        // Blank-only fill, as for the other zone strings.
                        stBrace.stInfluZoneInfo.strVerInfluNextZoneNumber = strText;
                    }

                    // Fixed-distance layout for the next label. The text uses dTextAngle and gets
                    // no bounding step and no box.
                    if (Global.bInfluZoneNumFixPosition)
                    {
                        // 영향 구역 번호 고정 거리 방식
                        if (bVerInfluNext)
                        {
                            // When the current label was placed, the next label follows its stored
                            // point by one label width. Otherwise it is placed from the brace point,
                            // the same way as the first label.
                            Point3d pt3d = new Point3d(stBrace.stInfluZoneInfo.pt3dHorInfluZoneText.X,
                                stBrace.stInfluZoneInfo.pt3dHorInfluZoneText.Y, stBrace.pt3dBrace.Z);
                            // The test is the draw flag of the current horizontal label, not
                            // whether a previous zone exists. If the current label was skipped,
                            // its stored point is not used.
                            if (bHorInfluCur)
                            {
                                dDown = GetSettingPosition(dTextAngle,
                                     dHoriInfluZonfetWidth * Global.dInfluZoneNumScale, pt3d, e_BRACE_TERMINAL_POSITION.start);
                            }
                            else
                            {
                                // Fallback placement from the brace point, using the vertical
                                // offset and the start distance.
                                dDown = GetSettingPosition(dTextAngle - DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                     stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                dDown = GetSettingPosition(dTextAngle, dInfluZoneFixStartDist * Global.dInfluZoneNumScale, dDown, e_BRACE_TERMINAL_POSITION.start);
                            }

                            // Recorded so that stBrace carries the point the next label was drawn
                            // at.
                            stBrace.stInfluZoneInfo.pt3dVerInfluNextZoneText = dDown;
                            CreateMText(dDown, dTextAngle, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);
                        }
                    }
                    else
                    {
                        // Same flip rule as the other labels. Only the start terminal sets it
                        // apart from the previous-label placement.
                        if ((nAngle > 90) && (nAngle < 270))
                        {
                            double dAngleText = dAngle - DegreeToRadian(180);
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                // The perpendicular step is straight up with the vertical offset,
                                // because the angle is fixed.
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // For 91–100 and 260–269 the distance is 4600 with the start
                                // terminal. This mirrors the previous label's 4600 with the end
                                // terminal.
                                if ((nAngle <= 100) || (nAngle >= 260))
                                {
                                    dDown = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale,
                                        dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                                else
                                {
                                    dDown = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale,
                                        dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                            }
                            else
                            {
                                // The perpendicular step at dAngle − 90°, on the same side as
                                // every other flipped label.
                                dUpper = GetSettingPosition(dAngle - DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // The start terminal with 2300, against end for the previous
                                // label.
                                dDown = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                            }

                            // Drawn only when the next vertical number is listed or both lists are
                            // empty.
                            if (bVerInfluNext)
                            {
                                // Bounding adjustment before the point is stored and drawn.
                                dDown = CheckBounding(stBrace.eBraceType, strText, dDown, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dVerInfluNextZoneText = dDown;
                                CreateMText(dDown, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                    // Center 각도 조정이 필요 없음 250217
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stVerInfluNextZone.ptRightBottom;
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stVerInfluNextZone.ptLeftBottom;
                                    dFixLeft = stBrace.stInfluZoneInfo.stVerInfluNextZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stVerInfluNextZoneText = CreateSquare(dDown,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                        else
                        {
                            // Unflipped next label: the text keeps the pipe angle unless it is
                            // fixed.
                            double dAngleText = dAngle;
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // For 80–90 and 270–280 the distance is 4600 with the start
                                // terminal.
                                if ((nAngle >= 80) && (nAngle <= 280))
                                {
                                    dDown = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale,
                                        dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                                else
                                {
                                    dDown = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale,
                                        dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                            }
                            else
                            {
                                // The perpendicular step at dAngle + 90°, then 2300 along the pipe
                                // with the start terminal.
                                dUpper = GetSettingPosition(dAngle + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                dDown = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                            }

                            // The flag gates the bounding step, the stored point, the text and the
                            // box together.
                            if (bVerInfluNext)
                            {
                                dDown = CheckBounding(stBrace.eBraceType, strText, dDown, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dVerInfluNextZoneText = dDown;
                                CreateMText(dDown, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                    // Center 각도 조정이 필요 없음 250217
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stVerInfluNextZone.ptLeftTop;
                                    // Top corners of the next vertical zone, in the same order as
                                    // the other unflipped boxes.
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stVerInfluNextZone.ptRightTop;
                                    dFixLeft = stBrace.stInfluZoneInfo.stVerInfluNextZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stVerInfluNextZoneText = CreateSquare(dDown,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                    }
                }
            }
            else if (stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace)
            {
                // 횡방향 영향 구역
                string strText = "";
                // 이전구역 번호가 있다면 이전 영향구역의 번호를 기입
                if (stBrace.stInfluZoneInfo.bHorPrevZone)
                {
                    // Vertical-brace branch. The previous label is horizontal, so it uses the
                    // horizontal layer with 140.
                    cmd.SetCurrentLayer(strLayerHorInfluZoneNo, Global.bShowHorInfluZoneNo, 140);
                    // Formatted from nPrevHorNo. Example: 3 gives "횡-ZONE-003".
                    strText = string.Format("횡-ZONE-{0:000}", stBrace.stInfluZoneInfo.nPrevHorNo);

                    // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
                    if (stBrace.stInfluZoneInfo.strHorInfluPrevZoneNumber == "")
                    {
                        // Fills the previous horizontal string only if it is blank.
                        stBrace.stInfluZoneInfo.strHorInfluPrevZoneNumber = strText;
                    }

                    // Fixed-distance placement: two steps from the brace point, and no box.
                    if (Global.bInfluZoneNumFixPosition)
                    {
                        // 영향 구역 번호 고정 거리 방식
                        if (bHorInfluPrev)
                        {
                            // The horizontal offset is used here because the label is horizontal,
                            // even though the brace is vertical.
                            dLeft = GetSettingPosition(dTextAngle - DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                     stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            dLeft = GetSettingPosition(dTextAngle, dInfluZoneFixStartDist * Global.dInfluZoneNumScale, dLeft, e_BRACE_TERMINAL_POSITION.start);
                            // Recorded into the previous horizontal point field of stBrace.
                            stBrace.stInfluZoneInfo.pt3dHorInfluPrevZoneText = dLeft;
                            CreateMText(dLeft, dTextAngle, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);
                        }
                    }
                    else
                    {
                        // Flip rule for 91–269. The pipe angle here is the same unit-line angle
                        // that the horizontal branch uses.
                        if ((nAngle > 90) && (nAngle < 270))
                        {
                            double dAngleText = dAngle - DegreeToRadian(180);
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                // Straight-up step with the horizontal offset when the angle is
                                // fixed.
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // Near-vertical pipes, 91–100 and 260–269, get 4600 with the end
                                // terminal. Others get 2300.
                                if ((nAngle <= 100) || (nAngle >= 260))
                                {
                                    dLeft = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dLeft = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                            }
                            else
                            {
                                // The perpendicular step at dAngle − 90°, keeping flipped labels
                                // on the same side as unflipped ones.
                                dUpper = GetSettingPosition(dAngle - DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // The end terminal, as for every previous label.
                                dLeft = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                            }

                            // Drawn only when the previous horizontal number is listed or both
                            // lists are empty.
                            if (bHorInfluPrev)
                            {
                                // Bounding adjustment before the point is stored and drawn.
                                dLeft = CheckBounding(stBrace.eBraceType, strText, dLeft, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dHorInfluPrevZoneText = dLeft;
                                CreateMText(dLeft, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 횡방향
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stHorInfluPrevZone.ptRightBottom;
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stHorInfluPrevZone.ptLeftBottom;
                                    dFixLeft = stBrace.stInfluZoneInfo.stHorInfluPrevZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stHorInfluPrevZoneText = CreateSquare(dLeft,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                        else
                        {
                            // Unflipped previous horizontal label.
                            double dAngleText = dAngle;
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // Doubled distance for 80–90 and 270–280.
                                if ((nAngle >= 80) && (nAngle <= 280))
                                {
                                    dLeft = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dLeft = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                            }
                            else
                            {
                                // The perpendicular step at dAngle + 90°, then 2300 with the end
                                // terminal.
                                dUpper = GetSettingPosition(dAngle + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                dLeft = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                            }

                            // Drawn only when the previous horizontal number is listed or both
                            // lists are empty.
                            if (bHorInfluPrev)
                            {
                                dLeft = CheckBounding(stBrace.eBraceType, strText, dLeft, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dHorInfluPrevZoneText = dLeft;
                                CreateMText(dLeft, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 횡방향
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stHorInfluPrevZone.ptLeftTop;
                                    // Top corners in left-then-right order. The result is stored
                                    // in stHorInfluPrevZoneText.
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stHorInfluPrevZone.ptRightTop;
                                    dFixLeft = stBrace.stInfluZoneInfo.stHorInfluPrevZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stHorInfluPrevZoneText = CreateSquare(dLeft,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                    }
                }
                // 종방향 영향 구역
                cmd.SetCurrentLayer(strLayerVerInfluZoneNo, Global.bShowVerInfluZoneNo, 100);

                // The current vertical label is always formatted from nVerNo. It is drawn only
                // when bVerInfluCur is true.
                strText = string.Format("종-ZONE-{0:000}", stBrace.stInfluZoneInfo.nVerNo);

                // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
                if (stBrace.stInfluZoneInfo.strVerInfluZoneNumber == "")
                {
                    // Blank-only fill of the current vertical string.
                    stBrace.stInfluZoneInfo.strVerInfluZoneNumber = strText;
                }

                // Fixed-distance layout for the current vertical label.
                if (Global.bInfluZoneNumFixPosition)
                {
                    // 영향 구역 번호 고정 거리 방식
                    if (bVerInfluCur)
                    {
                        // With a previous vertical zone, the label chains from
                        // pt3dVerInfluPrevZoneText as it came in with stBrace, at the brace's Z.
                        // This branch writes only the horizontal previous point.
                        if (stBrace.stInfluZoneInfo.bVerPrevZone)
                        {
                            Point3d pt3d = new Point3d(stBrace.stInfluZoneInfo.pt3dVerInfluPrevZoneText.X,
                                stBrace.stInfluZoneInfo.pt3dVerInfluPrevZoneText.Y, stBrace.pt3dBrace.Z);
                            dLeft = GetSettingPosition(dTextAngle,
                                    dHoriInfluZonfetWidth * Global.dInfluZoneNumScale, pt3d, e_BRACE_TERMINAL_POSITION.start);
                        }
                        else
                        {
                            // First-label placement from the brace with the vertical offset.
                            dLeft = GetSettingPosition(dTextAngle - DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                     stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            dLeft = GetSettingPosition(dTextAngle, dInfluZoneFixStartDist * Global.dInfluZoneNumScale, dLeft, e_BRACE_TERMINAL_POSITION.start);
                        }

                        // Recorded into the current vertical point of stBrace.
                        stBrace.stInfluZoneInfo.pt3dVerInfluZoneText = dLeft;
                        CreateMText(dLeft, dTextAngle, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);
                    }
                }
                else
                {
                    // Flip rule for the current vertical label.
                    if ((nAngle > 90) && (nAngle < 270))
                    {
                        double dAngleText = dAngle - DegreeToRadian(180);
                        if (Global.bInfluZoneNumberFixAngle)
                        {
                            // 각도 고정 방식
                            dAngleText = 0;
                            // Straight up by the vertical offset. For 101–259 the label stays
                            // there.
                            dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            // Near-vertical pipes shift by 2300 along 0°. The terminal is end when
                            // a previous horizontal zone exists and start when it does not.
                            if ((nAngle <= 100) || (nAngle >= 260))
                            {
                                if (stBrace.stInfluZoneInfo.bHorPrevZone)
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                            }
                        }
                        else
                        {
                            // Only the perpendicular step; there is no shift along the pipe in
                            // pipe-aligned mode.
                            dUpper = GetSettingPosition(dAngle - DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                        }

                        // Drawn only when the current vertical number is listed or both lists are
                        // empty.
                        if (bVerInfluCur)
                        {
                            // Bounding adjustment before the point is stored and drawn.
                            dUpper = CheckBounding(stBrace.eBraceType, strText, dUpper, 0, 1);
                            stBrace.stInfluZoneInfo.pt3dVerInfluZoneText = dUpper;
                            CreateMText(dUpper, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                            if (Global.bCreateInfluZoenBox)
                            {
                                // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                // Center 각도 조정이 필요 없음 250217
                                dFixUpperFirst = stBrace.stInfluZoneInfo.stVerInfluZone.ptRightBottom;
                                dFixDownFirst = stBrace.stInfluZoneInfo.stVerInfluZone.ptLeftBottom;
                                dFixLeft = stBrace.stInfluZoneInfo.stVerInfluZone.ptCenter;

                                stBrace.stInfluZoneInfo.stVerInfluZoneText = CreateSquare(dUpper,
                                    1100 * Global.dInfluZoneNumScale,
                                    1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                    dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                    Constants.strLineTypeContinuous);
                            }
                        }
                    }
                    else
                    {
                        // Unflipped current vertical label.
                        double dAngleText = dAngle;
                        if (Global.bInfluZoneNumberFixAngle)
                        {
                            // 각도 고정 방식
                            dAngleText = 0;
                            dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                            // For 80–90 and 270–280 the 2300 shift applies, with the terminal
                            // picked by bHorPrevZone.
                            if ((nAngle >= 80) && (nAngle <= 280))
                            {
                                if (stBrace.stInfluZoneInfo.bHorPrevZone)
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.end);
                                }
                                else
                                {
                                    dUpper = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                            }
                        }
                        else
                        {
                            // The perpendicular step at dAngle + 90° only.
                            dUpper = GetSettingPosition(dAngle + DegreeToRadian(90), dVerInfluZonfet * Global.dInfluZoneNumScale,
                                stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                        }

                        // Drawn only when the current vertical number is listed or both lists are
                        // empty.
                        if (bVerInfluCur)
                        {
                            dUpper = CheckBounding(stBrace.eBraceType, strText, dUpper, 0, 1);
                            stBrace.stInfluZoneInfo.pt3dVerInfluZoneText = dUpper;
                            CreateMText(dUpper, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                            if (Global.bCreateInfluZoenBox)
                            {
                                // Top corners of stVerInfluZone for the unflipped label.
                                dFixUpperFirst = stBrace.stInfluZoneInfo.stVerInfluZone.ptLeftTop;
                                dFixDownFirst = stBrace.stInfluZoneInfo.stVerInfluZone.ptRightTop;
                                dFixLeft = stBrace.stInfluZoneInfo.stVerInfluZone.ptCenter;

                                // 구역 번호가 일반 텍스트 방식의 각도로 탄력있게 변하지 않고 항상 동일 구역으로 나입이므로
                                // Center 각도 조정이 필요 없음 250217
                                stBrace.stInfluZoneInfo.stVerInfluZoneText = CreateSquare(dUpper,
                                    1100 * Global.dInfluZoneNumScale,
                                    1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                    dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                    Constants.strLineTypeContinuous);
                            }
                        }
                    }
                }

                // 이후구역 번호가 있다면 이후 영향구역의 번호를 기입
                if (stBrace.stInfluZoneInfo.bHorNextZone)
                {
                    // 횡방향 영향 구역
                    cmd.SetCurrentLayer(strLayerHorInfluZoneNo, Global.bShowHorInfluZoneNo, 140);
                    // Next horizontal label, formatted from nNextHorNo and made only when
                    // bHorNextZone is set.
                    strText = string.Format("횡-ZONE-{0:000}", stBrace.stInfluZoneInfo.nNextHorNo);

                    // Brace 설정시 구역번호가 배관 구간별 다름에 경우 에러 발생 수정 2019-10-15
                    if (stBrace.stInfluZoneInfo.strHorInfluNextZoneNumber == "")
                    {
                        // Blank-only fill of the next horizontal string.
                        stBrace.stInfluZoneInfo.strHorInfluNextZoneNumber = strText;
                    }

                    // Fixed-distance placement for the next horizontal label.
                    if (Global.bInfluZoneNumFixPosition)
                    {
                        // 영향 구역 번호 고정 거리 방식
                        if (bHorInfluNext)
                        {
                            // There is no fallback to the brace point here. The label always
                            // follows pt3dHorInfluZoneText as it came in with stBrace, because
                            // this branch stores the current label in the vertical field.
                            Point3d pt3d = new Point3d(stBrace.stInfluZoneInfo.pt3dHorInfluZoneText.X,
                                stBrace.stInfluZoneInfo.pt3dHorInfluZoneText.Y, stBrace.pt3dBrace.Z);
                            dDown = GetSettingPosition(dTextAngle,
                                 dHoriInfluZonfetWidth * Global.dInfluZoneNumScale, pt3d, e_BRACE_TERMINAL_POSITION.start);
                            // Recorded into the next horizontal point of stBrace.
                            stBrace.stInfluZoneInfo.pt3dHorInfluNextZoneText = dDown;
                            CreateMText(dDown, dTextAngle, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);
                        }
                    }
                    else
                    {
                        // Flip rule for the next horizontal label.
                        if ((nAngle > 90) && (nAngle < 270))
                        {
                            double dAngleText = dAngle - DegreeToRadian(180);
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                // Straight-up step with the horizontal offset when the angle is
                                // fixed.
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                if ((nAngle <= 100) || (nAngle >= 260))
                                {
                                    // Near-vertical pipes get 4600 with the start terminal, the
                                    // mirror of the previous label's end terminal.
                                    dDown = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                                else
                                {
                                    dDown = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                            }
                            else
                            {
                                // The perpendicular step at dAngle − 90°, then 2300 with the start
                                // terminal.
                                dUpper = GetSettingPosition(dAngle - DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                dDown = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                            }

                            // Drawn only when the next horizontal number is listed or both lists
                            // are empty.
                            if (bHorInfluNext)
                            {
                                // Bounding adjustment before the point is stored and drawn.
                                dDown = CheckBounding(stBrace.eBraceType, strText, dDown, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dHorInfluNextZoneText = dDown;
                                CreateMText(dDown, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 횡방향
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stHorInfluNextZone.ptRightBottom;
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stHorInfluNextZone.ptLeftBottom;
                                    dFixLeft = stBrace.stInfluZoneInfo.stHorInfluNextZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stHorInfluNextZoneText = CreateSquare(dDown,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                        else
                        {
                            // Unflipped next horizontal label.
                            double dAngleText = dAngle;
                            if (Global.bInfluZoneNumberFixAngle)
                            {
                                // 각도 고정 방식
                                dAngleText = 0;
                                dUpper = GetSettingPosition(dAngleText + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                // Doubled distance for 80–90 and 270–280, with the start terminal.
                                if ((nAngle >= 80) && (nAngle <= 280))
                                {
                                    dDown = GetSettingPosition(dAngleText, 4600 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                                else
                                {
                                    dDown = GetSettingPosition(dAngleText, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                                }
                            }
                            else
                            {
                                // The perpendicular step at dAngle + 90°, then 2300 with the start
                                // terminal.
                                dUpper = GetSettingPosition(dAngle + DegreeToRadian(90), dHoriInfluZonfet * Global.dInfluZoneNumScale,
                                    stBrace.pt3dBrace, e_BRACE_TERMINAL_POSITION.start);
                                dDown = GetSettingPosition(dAngle, 2300 * Global.dInfluZoneNumScale, dUpper, e_BRACE_TERMINAL_POSITION.start);
                            }

                            // Drawn only when the next horizontal number is listed or both lists
                            // are empty.
                            if (bHorInfluNext)
                            {
                                dDown = CheckBounding(stBrace.eBraceType, strText, dDown, 0, 1);
                                stBrace.stInfluZoneInfo.pt3dHorInfluNextZoneText = dDown;
                                CreateMText(dDown, dAngleText, strText, Constants.dInfluZoneNumberTextHeight * Global.dInfluZoneNumScale);

                                if (Global.bCreateInfluZoenBox)
                                {
                                    // 횡방향
                                    dFixUpperFirst = stBrace.stInfluZoneInfo.stHorInfluNextZone.ptLeftTop;
                                    // Top corners of stHorInfluNextZone. The result is stored in
                                    // stHorInfluNextZoneText.
                                    dFixDownFirst = stBrace.stInfluZoneInfo.stHorInfluNextZone.ptRightTop;
                                    dFixLeft = stBrace.stInfluZoneInfo.stHorInfluNextZone.ptCenter;

                                    stBrace.stInfluZoneInfo.stHorInfluNextZoneText = CreateSquare(dDown,
                                        1100 * Global.dInfluZoneNumScale,
                                        1100 * Global.dInfluZoneNumScale, nUnitLineIdx, nCaliber, dAngleText, 300 * Global.dInfluZoneNumScale,
                                        dFixUpperFirst, dFixDownFirst, dFixLeft, Global.bUseConnect, Global.nInfluZoneConIdx, 1,
                                        Constants.strLineTypeContinuous);
                                }
                            }
                        }
                    }
                }
            }

            // Callers should take this returned value. It carries every stored point, filled zone
            // string and box result made above.
            return stBrace;
        }
        #endregion
    }
}
