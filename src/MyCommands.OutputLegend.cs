/*
 * Builds the legend quantity tables for the user's preselected part of an anti-sway brace drawing.
 * It first counts brace, branch-pipe fixture and expansion block references by definition name. It
 * then folds the brace counts into one legend record per table, by caliber slot, and adds fixture
 * and earthquake-joint records found in areabb2d. Once DrawLegendTable succeeds, it writes
 * quantity text relative to each record's ptLegendTablePos, inserts any missing detail-view and
 * note blocks, and saves the estimate. When Global.bErpAuth is set, the same counts go to
 * Constants.strURLErpAreaProcess as form posts. The order matters: the ERP pass runs last because
 * it merges and removes entries from lstLegendInfos, which drawing and saving have already used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

using Newtonsoft.Json.Linq;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// areabb2d is the 2D bounding block of the working area. It is used to find legends,
        /// detail views and notes already drawn inside it and to place new ones. When
        /// areabb2d.IsBox is false, automatic detail-view and note insertion is skipped. The method
        /// returns early with a message when nothing is preselected or no usable block references
        /// are found. It returns silently when DrawLegendTable fails or no ERP project id comes
        /// back.
        /// </summary>
        public void OutputLegend(BoundBlock2d areabb2d)
        {
            // Get the current document
            Document acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            // SelectImplied reads the pickfirst set, so the command only works on objects the user
            // selected before running it. A non-OK status or an empty set ends the command with a
            // message before anything in the drawing changes.
            PromptSelectionResult psr = acDoc.Editor.SelectImplied();
            if (psr.Status != PromptStatus.OK || psr.Value.Count == 0)
            {
                MessageBox.Show("선택된 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            // The preselection is narrowed to block references here. An empty result ends the
            // command before any counting, drawing or posting.
            List<BlockReference> lstBlkRef = GetSelectedBlockReferences(true, false);
            if(lstBlkRef.Count == 0)
            {
                MessageBox.Show("\n범례표 출력에 필요한 블록이 없습니다.", Constants.strProgramName);
                return;
            }

            // This is called after lstBlkRef was collected, so the counting loop below works on
            // the list taken just above.
            DeleteDupliBlock(null, false);

            // Set only when branch-pipe fixture blocks were counted and the user answers Yes. It
            // gates the whole fixture legend pass further down, and with it the fixture detail
            // views, notes and ERP posts.
            bool bExistSupportFixtureArr = false;

            // Maps a brace block definition name to its number of references. There is one key per
            // distinct name, so each name contributes exactly one caliber entry to the brace loop
            // below.
            Dictionary<string, int> strDicBraceBlockAndCnt = new Dictionary<string, int>();
            // Brace block names with the caliber segment removed, used as a set of brace kinds
            // (key equals value) for GetBraceLegendTableName. Each kind leads to the records that
            // get created in lstLegendInfos.
            Dictionary<string, string> strDicExistBraceType = new Dictionary<string, string>();
            // Counts per branch-pipe block name. Here only whether it is non-empty is read, to
            // decide whether to ask about the fixture legend.
            Dictionary<string, int> strDicExistSupportFixtureBlockCnt = new Dictionary<string, int>();
            Dictionary<string, int> strDicExistAnchorBlockCnt = new Dictionary<string, int>();

            // Maps a legend table name to its brace legend record. GetBraceLegendTableName fills
            // it with one record per table needed for the brace kinds found, and the brace loop
            // then adds counts per caliber.
            Dictionary<string, st_BRACE_LEGEND_INFO> lstLegendInfos = new Dictionary<string, st_BRACE_LEGEND_INFO>();
            Dictionary<string, st_FIXTURE_LEGEND_INFO> lstFixtureLegendInfo = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();
            // Holds at most one entry, because the earthquake-joint record is added in a single
            // place at most once. Its Count is later compared with lstLegendInfos.Count to decide
            // the joint-only ERP post.
            Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO> lstEarthQuakeJointLegendInfo_saveOfSmallArea = new Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>();

            // The document is locked and the definitions are read inside one transaction. The
            // transaction is committed even though it only opens objects for read.
            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDoc.TransactionManager.StartTransaction())
                {
                    foreach (BlockReference blkRef in lstBlkRef)
                    {
                        // Names come from the referenced block definition, not from the reference
                        // itself, so every insert of the same definition counts under one key. A
                        // null definition is skipped.
                        BlockTableRecord blockDef = (BlockTableRecord)tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead);

                        if (blockDef == null)
                            continue;

                        // The tests are ordered. A name containing "버팀대" or "수직사방향" counts as a
                        // brace even if it also contains "가지배관" or "신축". A name that matches none
                        // of the three is not counted at all.
                        if (blockDef.Name.Contains("버팀대") || blockDef.Name.Contains("수직사방향") )
                        {
                            // The increment-or-add pattern gives the reference count per name. For
                            // example, four inserts of the same brace definition end with that
                            // name mapped to 4.
                            if (strDicBraceBlockAndCnt.ContainsKey(blockDef.Name))
                            {
                                strDicBraceBlockAndCnt[blockDef.Name]++;
                            }
                            else
                            {
                                strDicBraceBlockAndCnt.Add(blockDef.Name, 1);
                            }

                            // Strips the caliber segment from the name. Example: "버팀대_25A_4방향"
                            // gives nIdx at the first underscore, nIdx2 at the first "A" after it,
                            // strDiameter "_25A", and strTempBlockName "버팀대_4방향". As a result,
                            // every caliber of one brace kind collapses to one type key.
                            int nIdx = blockDef.Name.IndexOf("_");
                            int nIdx2 = blockDef.Name.IndexOf("A", nIdx);
                            string strDiameter = blockDef.Name.Substring(nIdx, nIdx2 - nIdx + 1);
                            string strTempBlockName = blockDef.Name.Replace(strDiameter, "");

                            if (!strDicExistBraceType.ContainsKey(strTempBlockName))
                            {
                                strDicExistBraceType.Add(strTempBlockName, strTempBlockName);
                            }
                        }
                        else if(blockDef.Name.Contains("가지배관"))
                        {
                            if (strDicExistSupportFixtureBlockCnt.ContainsKey(blockDef.Name))
                            {
                                strDicExistSupportFixtureBlockCnt[blockDef.Name]++;
                            }
                            else
                            {
                                strDicExistSupportFixtureBlockCnt.Add(blockDef.Name, 1);
                            }
                        }
                        else if (blockDef.Name.Contains("신축"))
                        {
                            if (strDicExistAnchorBlockCnt.ContainsKey(blockDef.Name))
                            {
                                strDicExistAnchorBlockCnt[blockDef.Name]++;
                            }
                            else
                            {
                                strDicExistAnchorBlockCnt.Add(blockDef.Name, 1);
                            }
                        }
                    }

                    tr.Commit();
                }
            }

            // 범례표 출력
            if (strDicExistSupportFixtureBlockCnt.Count > 0)
            {
                if (MessageBox.Show("가지배관 고정장치도 출력 하시겠습니까?", Constants.strProgramName, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    bExistSupportFixtureArr = true;
                }
            }

            // 버팀대 범례표 테이블 구조체 세팅
            GetBraceLegendTableName(strDicExistBraceType, out lstLegendInfos);

            // These list the detail-view and note block names to insert later, as sets with key
            // equal to value. The common note is always included. Every later Add is guarded by
            // ContainsKey, so no block name is queued twice even when several braces map to it.
            Dictionary<string, string> lstExistDetailView = new Dictionary<string, string>();
            Dictionary<string, string> lstExistNote = new Dictionary<string, string>();
            lstExistNote.Add("MS-노트-기본-공통 사항", "MS-노트-기본-공통 사항");

            // Each distinct brace name is routed to one legend record by the substrings it
            // contains. The branches are checked in the order HBeam, PC, 수직사방향, _SP타입, _S타입, and
            // then the general case. A name containing both "HBeam" and "_S타입" is therefore
            // handled as HBeam.
            foreach(KeyValuePair<string, int> keyVal in strDicBraceBlockAndCnt)
            {
                string strBrace = keyVal.Key;

                // The detail view and the note are looked up separately from the brace name.
                // Different brace names can map to the same block, and the ContainsKey guards
                // collapse those repeats.
                string strModBraceName = GetMatchedBraceBlockNameOfDetailView(strBrace);
                if (!lstExistDetailView.ContainsKey(strModBraceName)) lstExistDetailView.Add(strModBraceName, strModBraceName);

                strModBraceName = GetMatchedBraceBlockNameOfNote(strBrace);
                if (!lstExistNote.ContainsKey(strModBraceName)) lstExistNote.Add(strModBraceName, strModBraceName);

                // This is the fallback record, with 12 caliber slots per brace direction and 3
                // slots each for support-fixture and anchor types. It is replaced by the stored
                // record when one of the candidate table names is present. Otherwise the counts
                // land in these local arrays.
                st_BRACE_LEGEND_INFO tmpInst = new st_BRACE_LEGEND_INFO();
                tmpInst.strLegendTableName = "";
                tmpInst.nArrFourBraceCnt = new int[12];
                tmpInst.nArrHorBraceCnt = new int[12];
                tmpInst.nArrVerBraceCnt = new int[12];
                tmpInst.nArrSupportFixtureCnt = new int[3];
                tmpInst.nArrAnchorCnt = new int[3];
                if(strBrace.Contains("HBeam"))
                {
                    // Candidate tables are tried in a fixed priority: the vertical variant, its
                    // insulated variant, the plain table, then the plain insulated variant. The
                    // first one present in lstLegendInfos receives the counts, and the others are
                    // left untouched.
                    if (lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4HBeamVer))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4HBeamVer];
                    }
                    else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4HBeamVerInsulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4HBeamVerInsulator];
                    }
                    else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4HBeam))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4HBeam];
                    }
                    else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4HBeamInsulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4HBeamInsulator];
                    }

                    // Marks the table as used. When a stored record was picked, the count arrays
                    // are the ones held by that record, since arrays are reference objects. The
                    // write-back at the end of the branch is what stores this flag in the
                    // dictionary.
                    tmpInst.bExist = true;

                    // ConvertCaliberToIdx turns the caliber in the brace name into a slot of the
                    // 12-entry count arrays. The brace count is assigned rather than added, so if
                    // two names map to the same table and slot, the later one wins. Fixture and
                    // anchor totals below accumulate instead.
                    int nIdx = ConvertCaliberToIdx(strBrace);
                    int nRate = 1;  // 전산볼트, M12 앵커는 괄호 안의 수량에 곱해주어야 한다. 
                    // "4방향" is tested before "횡" and "종". A four-way name that also contains "횡"
                    // is therefore counted only in the four-way array and doubles its fixture and
                    // anchor totals.
                    if (strBrace.Contains("4방향"))
                    {
                        tmpInst.nArrFourBraceCnt[nIdx] = keyVal.Value;
                        nRate = 2; // 지지대의 경우는 직교류일 경우 무조건 2개이기 때문에 4방향의 값에 따라 자동적으로 수량 계산을 해준다.
                    }
                    else if (strBrace.Contains("횡"))
                    {
                        tmpInst.nArrHorBraceCnt[nIdx] = keyVal.Value;
                    }
                    else if (strBrace.Contains("종"))
                    {
                        tmpInst.nArrVerBraceCnt[nIdx] = keyVal.Value;
                    }

                    // Only the configured support-fixture type receives counts. Example: 5
                    // four-way braces with nRate 2 and "M12 전산볼트" add 10 to slot 0, while 5
                    // horizontal braces add 5. A type matching none of the three strings adds
                    // nothing.
                    if (Global.strManSupportFixtureType == "M12 전산볼트")
                    {
                        tmpInst.nArrSupportFixtureCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 20A")
                    {
                        tmpInst.nArrSupportFixtureCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 25A")
                    {
                        tmpInst.nArrSupportFixtureCnt[2] += keyVal.Value * nRate;
                    }

                    // Anchor slots follow the test order. Any standard containing "M12" goes to
                    // slot 0 first, then one containing "M10" goes to slot 1. Only a standard that
                    // passes neither test reaches the exact-match test for slot 2.
                    if (Global.strManAnchorStandard.IndexOf("M12") > -1)
                    {
                        tmpInst.nArrAnchorCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard.IndexOf("M10") > -1)
                    {
                        tmpInst.nArrAnchorCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard == "PC EASY_M12(40)" || Global.strManAnchorStandard == "BSZ-SU 10(PC)")
                    {
                        tmpInst.nArrAnchorCnt[2] += keyVal.Value * nRate;
                    }

                    // Writes the record back under its own table name. If no candidate key was
                    // found, the local fallback counts are kept only when lstLegendInfos holds
                    // that fallback record's name.
                    if (lstLegendInfos.ContainsKey(tmpInst.strLegendTableName))
                    {
                        lstLegendInfos[tmpInst.strLegendTableName] = tmpInst;
                    }
                }
                else if(strBrace.Contains("PC"))
                {
                    // PC braces use the same priority order as HBeam, with the PC table names, and
                    // the same count and rate rules.
                    if (lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4PCVer))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4PCVer];
                    }
                    else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4PCVerInsulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4PCVerInsulator];
                    }
                    else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4PC))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4PC];
                    }
                    else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4PCInsulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4PCInsulator];
                    }

                    tmpInst.bExist = true;

                    int nIdx = ConvertCaliberToIdx(strBrace);
                    int nRate = 1;
                    if (strBrace.Contains("4방향"))
                    {
                        tmpInst.nArrFourBraceCnt[nIdx] = keyVal.Value;
                        nRate = 2; // 지지대의 경우는 직교류일 경우 무조건 2개이기 때문에 4방향의 값에 따라 자동적으로 수량 계산을 해준다.
                    }
                    else if (strBrace.Contains("횡"))
                    {
                        tmpInst.nArrHorBraceCnt[nIdx] = keyVal.Value;
                    }
                    else if (strBrace.Contains("종"))
                    {
                        tmpInst.nArrVerBraceCnt[nIdx] = keyVal.Value;
                    }

                    if (Global.strManSupportFixtureType == "M12 전산볼트")
                    {
                        tmpInst.nArrSupportFixtureCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 20A")
                    {
                        tmpInst.nArrSupportFixtureCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 25A")
                    {
                        tmpInst.nArrSupportFixtureCnt[2] += keyVal.Value * nRate;
                    }

                    if (Global.strManAnchorStandard.IndexOf("M12") > -1)
                    {
                        tmpInst.nArrAnchorCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard.IndexOf("M10") > -1)
                    {
                        tmpInst.nArrAnchorCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard == "PC EASY_M12(40)" || Global.strManAnchorStandard == "BSZ-SU 10(PC)")
                    {
                        tmpInst.nArrAnchorCnt[2] += keyVal.Value * nRate;
                    }

                    if (lstLegendInfos.ContainsKey(tmpInst.strLegendTableName))
                    {
                        lstLegendInfos[tmpInst.strLegendTableName] = tmpInst;
                    }
                }
                else if(strBrace.Contains("수직사방향"))
                {
                    // The VS and VL tables each have a plain and an insulated candidate. Any
                    // vertical-diagonal name without "_VS타입" is treated as VL.
                    if(strBrace.Contains("_VS타입"))
                    {
                        if(lstLegendInfos.ContainsKey(Constants.strLayerLegendVS))
                        {
                            tmpInst = lstLegendInfos[Constants.strLayerLegendVS];
                        }
                        else if(lstLegendInfos.ContainsKey(Constants.strLayerLegendVSInsulator))
                        {
                            tmpInst = lstLegendInfos[Constants.strLayerLegendVSInsulator];
                        }
                    }
                    else
                    {
                        if (lstLegendInfos.ContainsKey(Constants.strLayerLegendVL))
                        {
                            tmpInst = lstLegendInfos[Constants.strLayerLegendVL];
                        }
                        else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendVLInsulator))
                        {
                            tmpInst = lstLegendInfos[Constants.strLayerLegendVLInsulator];
                        }
                    }

                    tmpInst.bExist = true;

                    int nIdx = ConvertCaliberToIdx(strBrace);
                    // Vertical-diagonal braces always count double for fixtures and anchors. Their
                    // count goes into the four-way array, which is the only column the VL/VS
                    // quantity pass reads. Example: 3 braces with an "M10" anchor standard add 6
                    // to nArrAnchorCnt[1].
                    int nRate = 2;

                    tmpInst.nArrFourBraceCnt[nIdx] = keyVal.Value;

                    if (Global.strManSupportFixtureType == "M12 전산볼트")
                    {
                        tmpInst.nArrSupportFixtureCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 20A")
                    {
                        tmpInst.nArrSupportFixtureCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 25A")
                    {
                        tmpInst.nArrSupportFixtureCnt[2] += keyVal.Value * nRate;
                    }

                    if (Global.strManAnchorStandard.IndexOf("M12") > -1)
                    {
                        tmpInst.nArrAnchorCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard.IndexOf("M10") > -1)
                    {
                        tmpInst.nArrAnchorCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard == "PC EASY_M12(40)" || Global.strManAnchorStandard == "BSZ-SU 10(PC)")
                    {
                        tmpInst.nArrAnchorCnt[2] += keyVal.Value * nRate;
                    }

                    if (lstLegendInfos.ContainsKey(tmpInst.strLegendTableName))
                    {
                        lstLegendInfos[tmpInst.strLegendTableName] = tmpInst;
                    }
                }
                else if(strBrace.Contains("_SP타입"))
                {
                    // SP-type braces have a single candidate table. They fill only the horizontal
                    // array and add one fixture and one anchor per brace, with no rate factor.
                    if(lstLegendInfos.ContainsKey(Constants.strLayerLegendSPHor))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendSPHor];
                    }

                    tmpInst.bExist = true;

                    int nIdx = ConvertCaliberToIdx(strBrace);
                    tmpInst.nArrHorBraceCnt[nIdx] = keyVal.Value;

                    // 수량은 하나당 하나로 계산
                    if (Global.strManSupportFixtureType == "M12 전산볼트")
                    {
                        tmpInst.nArrSupportFixtureCnt[0] += keyVal.Value;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 20A")
                    {
                        tmpInst.nArrSupportFixtureCnt[1] += keyVal.Value;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 25A")
                    {
                        tmpInst.nArrSupportFixtureCnt[2] += keyVal.Value;
                    }

                    // 수량은 하나당 하나로 계산
                    if (Global.strManAnchorStandard.IndexOf("M12") > -1)
                    {
                        tmpInst.nArrAnchorCnt[0] += keyVal.Value;
                    }
                    else if (Global.strManAnchorStandard.IndexOf("M10") > -1)
                    {
                        tmpInst.nArrAnchorCnt[1] += keyVal.Value;
                    }
                    else if (Global.strManAnchorStandard == "PC EASY_M12(40)" || Global.strManAnchorStandard == "BSZ-SU 10(PC)")
                    {
                        tmpInst.nArrAnchorCnt[2] += keyVal.Value;
                    }

                    // Written back by the constant key rather than by the record's own name,
                    // unlike the other branches.
                    if (lstLegendInfos.ContainsKey(Constants.strLayerLegendSPHor))
                    {
                        lstLegendInfos[Constants.strLayerLegendSPHor] = tmpInst;
                    }
                }
                else if(strBrace.Contains("_S타입"))
                {
                    // S-type tables are tried in five steps: four-way vertical, its insulated
                    // variant, four-way, its insulated variant, then S4.
                    if (lstLegendInfos.ContainsKey(Constants.strLayerLegendSS4Ver))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendSS4Ver];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendSS4VerInsulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendSS4VerInsulator];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendSS4))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendSS4];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendSS4Insulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendSS4Insulator];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendS4))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendS4];
                    }

                    tmpInst.bExist = true;

                    int nIdx = ConvertCaliberToIdx(strBrace);
                    int nRate = 1;
                    if (strBrace.Contains("4방향"))
                    {
                        tmpInst.nArrFourBraceCnt[nIdx] = keyVal.Value;
                        nRate = 2; // 지지대의 경우는 직교류일 경우 무조건 2개이기 때문에 4방향의 값에 따라 자동적으로 수량 계산을 해준다.
                    }
                    else if (strBrace.Contains("횡"))
                    {
                        tmpInst.nArrHorBraceCnt[nIdx] = keyVal.Value;
                    }
                    else if (strBrace.Contains("종"))
                    {
                        tmpInst.nArrVerBraceCnt[nIdx] = keyVal.Value;
                    }

                    if (Global.strManSupportFixtureType == "M12 전산볼트")
                    {
                        tmpInst.nArrSupportFixtureCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 20A")
                    {
                        tmpInst.nArrSupportFixtureCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 25A")
                    {
                        tmpInst.nArrSupportFixtureCnt[2] += keyVal.Value * nRate;
                    }

                    if (Global.strManAnchorStandard.IndexOf("M12") > -1)
                    {
                        tmpInst.nArrAnchorCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard.IndexOf("M10") > -1)
                    {
                        tmpInst.nArrAnchorCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard == "PC EASY_M12(40)" || Global.strManAnchorStandard == "BSZ-SU 10(PC)")
                    {
                        tmpInst.nArrAnchorCnt[2] += keyVal.Value * nRate;
                    }

                    if (lstLegendInfos.ContainsKey(tmpInst.strLegendTableName))
                    {
                        lstLegendInfos[tmpInst.strLegendTableName] = tmpInst;
                    }
                }
                else // 일반 횡진의 경우
                {
                    // The general branch takes braces that matched none of the markers above. It
                    // uses the LL4 tables in the same vertical, insulated, plain order.
                    if (lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4Ver))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4Ver];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4VerInsulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4VerInsulator];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4];
                    }
                    else if (lstLegendInfos.ContainsKey(Constants.strLayerLegendLL4Insulator))
                    {
                        tmpInst = lstLegendInfos[Constants.strLayerLegendLL4Insulator];
                    }

                    tmpInst.bExist = true;

                    int nIdx = ConvertCaliberToIdx(strBrace);
                    int nRate = 1;
                    if (strBrace.Contains("4방향"))
                    {
                        tmpInst.nArrFourBraceCnt[nIdx] = keyVal.Value;
                        nRate = 2; // 지지대의 경우는 직교류일 경우 무조건 2개이기 때문에 4방향의 값에 따라 자동적으로 수량 계산을 해준다.
                    }
                    else if (strBrace.Contains("횡"))
                    {
                        tmpInst.nArrHorBraceCnt[nIdx] = keyVal.Value;
                    }
                    else if (strBrace.Contains("종"))
                    {
                        tmpInst.nArrVerBraceCnt[nIdx] = keyVal.Value;
                    }

                    if (Global.strManSupportFixtureType == "M12 전산볼트")
                    {
                        tmpInst.nArrSupportFixtureCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 20A")
                    {
                        tmpInst.nArrSupportFixtureCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManSupportFixtureType == "KS D 3562 #40 25A")
                    {
                        tmpInst.nArrSupportFixtureCnt[2] += keyVal.Value * nRate;
                    }

                    if (Global.strManAnchorStandard.IndexOf("M12") > -1)
                    {
                        tmpInst.nArrAnchorCnt[0] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard.IndexOf("M10") > -1)
                    {
                        tmpInst.nArrAnchorCnt[1] += keyVal.Value * nRate;
                    }
                    else if (Global.strManAnchorStandard == "PC EASY_M12(40)" || Global.strManAnchorStandard == "BSZ-SU 10(PC)")
                    {
                        tmpInst.nArrAnchorCnt[2] += keyVal.Value * nRate;
                    }

                    if (lstLegendInfos.ContainsKey(tmpInst.strLegendTableName))
                    {
                        lstLegendInfos[tmpInst.strLegendTableName] = tmpInst;
                    }
                }
            }

            // The fixture records are read from the drawing within areabb2d, not from the
            // preselection counts, which only decided whether to ask. They are then re-keyed into
            // a new Dictionary in descending key order, so the keyed writes below still work.
            if (bExistSupportFixtureArr)
            {
                lstFixtureLegendInfo = GetFixtureBlockOfDWG(areabb2d, true);
                // OrderBy로 정렬하면 Ordered Dictionary로 형변환 해주기때문에 범례표 찾아줄 때 문제가 되어서 Dictionary 다시 생성
                lstFixtureLegendInfo = lstFixtureLegendInfo.OrderByDescending(kv => kv.Key).ToDictionary(kv => kv.Key, kv => kv.Value);

                // 범례 그려진 위치 갱신
                for (int i = 0; i < lstFixtureLegendInfo.Count; i++)
                {
                    // Entries are taken by position and written back by key. That is why a for
                    // loop over a fresh Values list is used instead of a foreach over the
                    // dictionary that is being assigned to.
                    st_FIXTURE_LEGEND_INFO objTmp = lstFixtureLegendInfo.Values.ToList()[i];
                    Point3d pt;

                    string strModBraceName = objTmp.strLegendTableName;
                    if (strModBraceName.Contains("(절연)"))
                    {
                        strModBraceName = strModBraceName.Replace("(절연)", "");
                    }

                    // If the legend already exists in the area, its position is reused and bExist
                    // is cleared. Its old quantity text is then deleted so that the new numbers do
                    // not overlap the previous ones. An insulated table is drawn with the plain block.
                    if (IsExistBlock(strModBraceName, strModBraceName, areabb2d, out pt))	// 도면에 기존에 그려진 범례에 대해서 범례표를 그려줌
                    {
                        objTmp.ptLegendTablePos = pt;
                        objTmp.bExist = false;

                        lstFixtureLegendInfo[objTmp.strLegendTableName] = objTmp;	// 갱신
                        DeleteLegendBlockMText(areabb2d, objTmp.strLegendTableName);
                    }
                }
            }

            // The joint record is computed from the drawing inside the area whatever the fixture
            // answer was. Its bExist flag says whether a joint table is needed at all.
            st_EARTHQUAKEJOINT_LEGEND_INFO lstEarthQuakeJointLegendInfo = GetEarthQuakeJointBlockOfDWG(areabb2d);

            if(lstEarthQuakeJointLegendInfo.bExist)
            {
                Point3d pt;

                if(IsExistBlock(lstEarthQuakeJointLegendInfo.strLegendTableName, lstEarthQuakeJointLegendInfo.strLegendTableName, areabb2d, out pt))
                {
                    lstEarthQuakeJointLegendInfo.ptLegendTablePos = pt;
                    lstEarthQuakeJointLegendInfo.bExist = false;
                    DeleteLegendBlockMText(areabb2d, lstEarthQuakeJointLegendInfo.strLegendTableName);
                }

                // Stored even when an existing table was found and bExist was cleared, so the
                // quantity pass and the ERP pass still see its counts. This is the only Add into
                // this dictionary, which is why it never holds more than one entry.
                lstEarthQuakeJointLegendInfo_saveOfSmallArea.Add(lstEarthQuakeJointLegendInfo.strLegendTableName, lstEarthQuakeJointLegendInfo);
            }

            // 지진분리이음 관련
            if (!lstExistDetailView.ContainsKey("MS-지진분리이음 상세도"))
            {
                // The earthquake-joint detail view and note are queued whether or not any joint
                // block was found.
                lstExistDetailView.Add("MS-지진분리이음 상세도", "MS-지진분리이음 상세도");
            }
            // 노트 관련
            if (!lstExistNote.ContainsKey("MS-노트-기본-지진분리이음"))
            {
                lstExistNote.Add("MS-노트-기본-지진분리이음", "MS-노트-기본-지진분리이음");
            }

            // When Global.bManOnlyHor is set, the two exclusion notes "횡방향 흔들림 방지 버팀대 제외" and
            // "가지배관 고정장치 제외" are queued as well, without duplicates.
            if (Global.bManOnlyHor)
            {
                if (!lstExistNote.ContainsKey("MS-노트-제외관련-횡방향 흔들림 방지 버팀대 제외"))
                {
                    lstExistNote.Add("MS-노트-제외관련-횡방향 흔들림 방지 버팀대 제외", "MS-노트-제외관련-횡방향 흔들림 방지 버팀대 제외");
                }
                if (!lstExistNote.ContainsKey("MS-노트-제외관련-가지배관 고정장치 제외"))
                {
                    lstExistNote.Add("MS-노트-제외관련-가지배관 고정장치 제외", "MS-노트-제외관련-가지배관 고정장치 제외");
                }
            }

            // All three collections go to DrawLegendTable together. When it reports failure, the
            // method stops before any quantity text, detail view, note, estimate save or ERP post.
            if (!DrawLegendTable(lstLegendInfos, lstFixtureLegendInfo, lstEarthQuakeJointLegendInfo_saveOfSmallArea))
            {
                return;
            }

            // This is the text height for brace rows: 400 drawing units scaled by
            // Global.dLegendScaleRate, for example 200 at a rate of 0.5. The fixture pass changes
            // this variable, and it is reset before the joint pass.
            double dMTextHeight = 400.0d * Global.dLegendScaleRate;
            // 수량 삽입
            foreach (st_BRACE_LEGEND_INFO LegendInfo in lstLegendInfos.Values)
            {
                string strTableName = LegendInfo.strLegendTableName;
                Point3d ptTablePos = LegendInfo.ptLegendTablePos;

                if (strTableName.Contains("VL") || strTableName.Contains("VS"))		// 수직사방향
                {
                    int nCnt = 0;
                    int nCount = 0;

                    for (int i = LegendInfo.nArrFourBraceCnt.Length - 1; i >= 0; i--)		// 하단에서 상단 방향으로 입력
                    {
                        // VL/VS tables show four-way counts for slots 2 to 9 only, eight rows in
                        // all. Skipped slots do not advance nCnt, so they leave no gap. Example:
                        // slot 9 lands in row 0 at Y + 350 * rate, slot 8 at Y + 1050 * rate, and
                        // so on up to slot 2 in row 7.
                        if (i < 2 || i > 9)
                        {
                            continue;
                        }

                        // Rows are 700 units high, with the text centred 350 into the row, all
                        // scaled by Global.dLegendScaleRate. This column sits 3965 units to the
                        // right of the table point.
                        Point3d pt = new Point3d(ptTablePos.X + 3965.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                        nCount = LegendInfo.nArrFourBraceCnt[i] * Global.nManQuantity;
                        string strModifedCount = nCount.ToString();
                        // A cell shows "-" when the multiplied count is zero, including when the
                        // quantity is 0. It shows the bare number when Global.nManQuantity is 1,
                        // and otherwise the formula. Example: count 3 with quantity 2 gives
                        // "3*2=6".
                        if (nCount == 0)
                        {
                            strModifedCount = "-";
                        }
                        else if (Global.nManQuantity > 1)
                        {
                            strModifedCount = string.Format("{0}*{1}={2}", LegendInfo.nArrFourBraceCnt[i], Global.nManQuantity, nCount);
                        }
                        CreateMText(pt, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);
                        nCnt++;
                    }
                }
                else
                {
                    int nCnt = 0;
                    int nCount = 0;

                    for (int i = LegendInfo.nArrFourBraceCnt.Length - 1; i >= 0; i--)		// 하단에서 상단 방향으로 입력
                    {
                        // Other tables write all 12 slots from the bottom up. "MS-범례-SP(CPVC)횡"
                        // gets only horizontal counts and "MS-범례-S4" only four-way counts, each in
                        // the 3965 column. Every other table gets four-way counts at 3965 and
                        // horizontal counts at 7990.
                        if (LegendInfo.strLegendTableName == "MS-범례-SP(CPVC)횡")
                        {
                            Point3d pt1 = new Point3d(ptTablePos.X + 3965.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                            nCount = LegendInfo.nArrHorBraceCnt[i] * Global.nManQuantity;
                            string strModifedCount = nCount.ToString();
                            if (nCount == 0)
                            {
                                strModifedCount = "-";
                            }
                            else if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*{1}={2}", LegendInfo.nArrHorBraceCnt[i], Global.nManQuantity, nCount);
                            }
                            CreateMText(pt1, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);

                        }
                        else if (LegendInfo.strLegendTableName == "MS-범례-S4")
                        {
                            Point3d pt1 = new Point3d(ptTablePos.X + 3965.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                            nCount = LegendInfo.nArrFourBraceCnt[i] * Global.nManQuantity;
                            string strModifedCount = nCount.ToString();
                            if (nCount == 0)
                            {
                                strModifedCount = "-";
                            }
                            else if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*{1}={2}", LegendInfo.nArrFourBraceCnt[i], Global.nManQuantity, nCount);
                            }
                            CreateMText(pt1, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);
                        }
                        else
                        {
                            Point3d pt1 = new Point3d(ptTablePos.X + 3965.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                            nCount = LegendInfo.nArrFourBraceCnt[i] * Global.nManQuantity;
                            string strModifedCount = nCount.ToString();
                            if (nCount == 0)
                            {
                                strModifedCount = "-";
                            }
                            else if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*{1}={2}", LegendInfo.nArrFourBraceCnt[i], Global.nManQuantity, nCount);
                            }
                            CreateMText(pt1, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);			// 4방향 횡진 수량 입력

                            Point3d pt2 = new Point3d(ptTablePos.X + 7990.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                            nCount = LegendInfo.nArrHorBraceCnt[i] * Global.nManQuantity;
                            strModifedCount = nCount.ToString();
                            if (nCount == 0)
                            {
                                strModifedCount = "-";
                            }
                            else if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*{1}={2}", LegendInfo.nArrHorBraceCnt[i], Global.nManQuantity, nCount);
                            }
                            CreateMText(pt2, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);	// 횡 방향 횡진 수량 입력
                        }

                        // Tables whose name contains "종방향" get a third column at 11960 for the
                        // vertical counts. It goes in the same row as the columns written above
                        // for this slot.
                        if (strTableName.IndexOf("종방향") > -1) // "종방향" 포함
                        {
                            Point3d pt3 = new Point3d(ptTablePos.X + 11960.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                            nCount = LegendInfo.nArrVerBraceCnt[i] * Global.nManQuantity;
                            string strModifedCount = nCount.ToString();
                            if (nCount == 0)
                            {
                                strModifedCount = "-";
                            }
                            else if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*{1}={2}", LegendInfo.nArrVerBraceCnt[i], Global.nManQuantity, nCount);
                            }
                            CreateMText(pt3, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);	// 종방향 수량 입력
                        }
                        // nCnt advances once per slot, so all columns of one slot share a row. Row
                        // 11 of a 12-slot table ends at Y + 8050 * rate.
                        nCnt++;
                    }
                }
            }

            // 가지배관 고정장치
            foreach (st_FIXTURE_LEGEND_INFO objTmp in lstFixtureLegendInfo.Values)
            {
                // Fixture tables use taller rows, 1200 units with the text at 600, in a column
                // 6000 units to the right of the table point. The record's stored position may be
                // the one taken from an existing block in the area.
                string strBlockName = "";
                string strModLegendTableName = objTmp.strLegendTableName;
                Point3d ptTablePos = objTmp.ptLegendTablePos;

                int nCnt = 0;
                int nCount = 0;

                for (int i = objTmp.nArrCnt.Length - 1; i >= 0; i--)	// 하단에서 상단 방향으로 입력
                {
                    // Symbol types above 0 use only slots 0 and 1, so higher slots are skipped and
                    // their table gets two rows. Type 0 writes every slot of nArrCnt.
                    if (objTmp.nFixtureSymbolTypeIdx > 0 && i > 1)
                    {
                        continue;
                    }

                    Point3d pt = new Point3d(ptTablePos.X + 6000.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 1200 + 600) * Global.dLegendScaleRate, 0.0d);
                    string strModifedCount = "";
                    // Zero cells show "-" and keep whatever text height the previous cell set.
                    if (objTmp.nArrCnt[i] == 0)
                    {
                        strModifedCount = "-";
                    }
                    else
                    {
                        if (objTmp.nFixtureDirTypeIdx == 1)	// 양방향일 경우
                        {
                            // Bidirectional totals are shown as pairs, using 300-unit text to fit
                            // the two-line formula. Example: nArrCnt 6 gives "3*2\n=6", and with
                            // quantity 2 it gives "3*2*2\n=12".
                            dMTextHeight = 300.0d * Global.dLegendScaleRate;
                            nCount = objTmp.nArrCnt[i] / 2;
                            strModifedCount = string.Format("{0}*2\n={1}", nCount, objTmp.nArrCnt[i]);
                            if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*2*{1}\n={2}", nCount, Global.nManQuantity, (objTmp.nArrCnt[i] * Global.nManQuantity));
                            }
                        }
                        else
                        {
                            // One-direction cells use 400-unit text. Example: 4 with quantity 3
                            // gives "4*3\n=12", and with quantity 1 just "4".
                            dMTextHeight = 400.0d * Global.dLegendScaleRate;
                            nCount = objTmp.nArrCnt[i];
                            strModifedCount = nCount.ToString();

                            if (Global.nManQuantity > 1)
                            {
                                strModifedCount = string.Format("{0}*{1}\n={2}", nCount, Global.nManQuantity, (objTmp.nArrCnt[i] * Global.nManQuantity));
                            }
                        }
                    }

                    CreateMText(pt, 0.0d, strModifedCount, dMTextHeight, strModLegendTableName, 3);
                    nCnt++;
                }

                // Each fixture table queues its detail view by symbol and direction type and its
                // note by symbol type. It also queues the additional-installation detail view for
                // its direction: index 0 is one-way, and any other value is two-way.
                strBlockName = GetMatchedFixtureBlockNameOfDetailView(objTmp.nFixtureSymbolTypeIdx, objTmp.nFixtureDirTypeIdx);
                if (!lstExistDetailView.ContainsKey(strBlockName))
                {
                    lstExistDetailView.Add(strBlockName, strBlockName);
                }

                strBlockName = GetMatchedFixtureBlockNameOfNote(objTmp.nFixtureSymbolTypeIdx);
                if (!lstExistNote.ContainsKey(strBlockName))
                {
                    lstExistNote.Add(strBlockName, strBlockName);
                }

                // 추가설치 상세도&주석
                if (objTmp.nFixtureDirTypeIdx == 0) // 단방향일 경우
                {
                    strBlockName = "MS-가지배관 고정장치-추가설치(단방향)";
                }
                else
                {	// 양방향일 경우
                    strBlockName = "MS-가지배관 고정장치-추가설치(양방향)";
                }
                if (!lstExistDetailView.ContainsKey(strBlockName))
                {
                    lstExistDetailView.Add(strBlockName, strBlockName);
                }
            }

            // Restores the 400-unit height after the fixture pass may have left it at 300.
            dMTextHeight = 400.0d * Global.dLegendScaleRate;
            // 지진 분리이음
            if (lstEarthQuakeJointLegendInfo_saveOfSmallArea.Count > 0)
            {
                // Only the single stored joint record is written, using the same 700-unit row
                // layout as the brace tables. Example: a count of 2 with quantity 3 shows "2*3=6",
                // and with quantity 1 it shows "2".
                st_EARTHQUAKEJOINT_LEGEND_INFO tmp = lstEarthQuakeJointLegendInfo_saveOfSmallArea.Values.ToList()[0];
                string strTableName = tmp.strLegendTableName;
                Point3d ptTablePos = tmp.ptLegendTablePos;

                int nCnt = 0;
                int nCount = 0;

                for (int i = tmp.nArrCnt.Length - 1; i >= 0; i--)		// 하단에서 상단 방향으로 입력
                {
                    Point3d tpt = new Point3d(ptTablePos.X + 3965.0d * Global.dLegendScaleRate, ptTablePos.Y + (nCnt * 700 + 350) * Global.dLegendScaleRate, 0.0d);
                    nCount = tmp.nArrCnt[i];
                    string strModifedCount = nCount.ToString();
                    if (nCount == 0)
                    {
                        strModifedCount = "-";
                    }
                    else if (Global.nManQuantity > 1)
                    {
                        strModifedCount = string.Format("{0}*{1}={2}", nCount, Global.nManQuantity, (tmp.nArrCnt[i] * Global.nManQuantity));
                    }
                    CreateMText(tpt, 0.0d, strModifedCount, dMTextHeight, strTableName, 3);
                    nCnt++;
                }
            }

            // Detail views and notes are inserted only when automatic insertion is on and the area
            // is a box, because the start points are derived from its edges.
            if (Global.bAutoInsertDetailView && areabb2d.IsBox)
            {
                // The default start for detail views is 100 units in from the left edge and down
                // from the top edge. Example: base (0,0), height 50000 and rate 1 give (100,
                // 49900).
                double dX = areabb2d.BasePoint.X + 100.0d * Global.dLegendScaleRate;
                double dY = areabb2d.BasePoint.Y + areabb2d.Direction2.Length - 100.0d * Global.dLegendScaleRate;
                double dScale = Global.dLegendScaleRate;
                string strLayer = Constants.strLayerDetailViewAndNote;

                // A non-null point returned here replaces the corner default, so new detail views
                // continue from where the existing ones end.
                Point3d? pt = GetDetailViewBlockBottomPoint(areabb2d);

                if (pt != null)
                {
                    dX = pt.Value.X;
                    dY = pt.Value.Y;
                }

                // 상세도
                for (int i = 0; i < lstExistDetailView.Count; i++)
                {
                    string strBlockName = lstExistDetailView.Values.ToList()[i];
                    // Blocks already on strLayer inside the area are skipped. Each inserted block
                    // moves dY down by its own height so the next one stacks beneath it. A non-box
                    // result leaves dY unchanged, and the next block starts at the same point.
                    if (!IsExistBlock(strBlockName, strLayer, areabb2d))
                    {
                        Point3d ptInsert = new Point3d(dX, dY, 0.0d);
                        BoundBlock2d bbTmp = InsertBlock(strBlockName, ptInsert, 0.0d, dScale, strLayer);

                        if (bbTmp.IsBox)
                        {
                            dY -= bbTmp.Direction2.Length;
                        }
                    }
                }

                // Notes start 100 units in from the top-right corner. Example: width 80000 at rate
                // 1 gives X = 79900. A point from GetNoteBlockBottomPoint replaces that default.
                dX = areabb2d.BasePoint.X + areabb2d.Direction1.Length - 100.0d * Global.dLegendScaleRate;
                dY = areabb2d.BasePoint.Y + areabb2d.Direction2.Length - 100.0d * Global.dLegendScaleRate;
                pt = GetNoteBlockBottomPoint(areabb2d);

                if (pt != null)
                {
                    dX = pt.Value.X;
                    dY = pt.Value.Y;
                }

                // 주석
                for (int i = 0; i < lstExistNote.Count; i++)
                {
                    string strBlockName = lstExistNote.Values.ToList()[i];
                    // Notes follow the same skip-and-stack rule as the detail views, in their own
                    // column.
                    if (!IsExistBlock(strBlockName, strLayer, areabb2d))
                    {
                        Point3d ptInsert = new Point3d(dX, dY, 0.0d);
                        BoundBlock2d bbTmp = InsertBlock(strBlockName, ptInsert, 0.0d, dScale, strLayer);

                        if (bbTmp.IsBox)
                        {
                            dY -= bbTmp.Direction2.Length;
                        }
                    }
                }
            }

            // Refreshes the display once, after all text and block insertions.
            UpdateScreen();

            // ERP 연동 관련
            if (lstEarthQuakeJointLegendInfo_saveOfSmallArea.Count > 0)
            {
                // The stored joint record replaces the one from GetEarthQuakeJointBlockOfDWG, so
                // the saved estimate carries the position and flag set above. With no joints, the
                // original record is passed, and its bExist is false.
                lstEarthQuakeJointLegendInfo = lstEarthQuakeJointLegendInfo_saveOfSmallArea.Values.ToList()[0];
            }
            // The estimate is saved whether or not ERP access is granted, and before the ERP pass
            // merges entries in lstLegendInfos.
            SaveManEstimateData(Global.nManQuantity, lstLegendInfos, lstFixtureLegendInfo, lstEarthQuakeJointLegendInfo);

            if (Global.bErpAuth)
            {
                // An empty project id ends the command here, after drawing and saving but before
                // any ERP post.
                string strProjectId = Global.GetWebProjectId(Global.strProjectName, Global.nDesignStep.ToString());
                if (strProjectId == "")
                {
                    return;
                }
                Global.strProjectId = strProjectId;

                // Collects fixture records for which the ERP reply gave no fixture id. They are
                // posted later, either paired with brace records or on their own.
                Dictionary<string, st_FIXTURE_LEGEND_INFO> lstFixtureLegendInfo_NotExistAreaDb = new Dictionary<string, st_FIXTURE_LEGEND_INFO>();
                // 가지배관 고정장치
                foreach (st_FIXTURE_LEGEND_INFO objTmp in lstFixtureLegendInfo.Values)
                {
                    int nTypeLen25_40 = objTmp.nArrCnt[0];
                    int nTypeLen32 = objTmp.nArrCnt[1];
                    int nTypeLen50 = objTmp.nArrCnt[2];
                    int nTypeLen65 = objTmp.nArrCnt[3];
                    int nFixtureDirType = objTmp.nFixtureDirTypeIdx;
                    int nFixtureSymbolTypeIdx = objTmp.nFixtureSymbolTypeIdx;    // 0은 타겟 X, 1은 타겟표시직경이 100 이하짜리, 2는 타겟표시직경이 125 이상짜리

                    // 지역 프로시저의 경우는 자동으로 지역 구분 고유번호를 생성해주는 구조이고, 이 지역 구분 고유번호를 받아온다.
                    string strPostData = "project_id=" + Global.strProjectId + "&area_name=" + Global.strLocation + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx + "&access_mode=app&mode=get_fixture_id&manual_legend=0";
                    // A "success" result returns the fixture id in "data". Any other result puts
                    // the record in lstFixtureLegendInfo_NotExistAreaDb and skips the update.
                    string strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);

                    try
                    {
                        // A reply that fails to parse or lacks "result" throws inside the try. The
                        // catch ignores it, and the next record is processed without an update.
                        JObject result = JObject.Parse(strWebRet);
                        string strResult = "";
                        if (result["result"].ToString() == "success")
                        {
                            strResult = result["data"].ToString();
                        }
                        else
                        {
                            lstFixtureLegendInfo_NotExistAreaDb.Add(objTmp.strLegendTableName, objTmp);
                            continue;
                        }

                        // Slots 0 to 3 are sent as fixture_25, fixture_32, fixture_40 and
                        // fixture_50. For symbol types above 0, only slots 0 and 1 are sent, as
                        // multi_25_40 and multi_50, which matches the two rows drawn for those
                        // tables.
                        string strTypeLenData = "&fixture_25=" + nTypeLen25_40 + "&fixture_32=" + nTypeLen32 + "&fixture_40=" + nTypeLen50 + "&fixture_50=" + nTypeLen65 + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx;
                        if (nFixtureSymbolTypeIdx > 0)	// 단일 고정장치고, 250A인 경우
                        {
                            strTypeLenData = "&multi_25_40=" + nTypeLen25_40 + "&multi_50=" + nTypeLen32 + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx;
                        }
                        // The counts are sent unmultiplied, with Global.nManQuantity as its own
                        // field.
                        strPostData = "mode=update_area_fixture&fixture_id=" + strResult + strTypeLenData + "&quantity=" + Global.nManQuantity + "&access_mode=app";
                        strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);
                    }
                    catch (Exception)
                    {
                    }
                }

                // 버팀대 - 횡가 지지대 isbolt 여부 반영
                if(lstLegendInfos.ContainsKey(Constants.strLayerLegendSPHor) && lstLegendInfos.ContainsKey(Constants.strLayerLegendS4))
                {
                    // When both the SP horizontal and the S4 tables exist, they are posted as one
                    // record under Constants.strLayerLegendSP. It takes the horizontal counts from
                    // SP, the four-way counts from S4, and the summed anchor and fixture totals.
                    // Example: SP anchors {4,0,0} and S4 anchors {6,0,0} give {10,0,0}.
                    st_BRACE_LEGEND_INFO tmpLegendInfoSPHor = lstLegendInfos[Constants.strLayerLegendSPHor];
                    st_BRACE_LEGEND_INFO tmpLegendInfoS4 = lstLegendInfos[Constants.strLayerLegendS4];

                    // tmp holds the SP record's arrays, so the sums below also change those
                    // arrays. That record is removed from the dictionary right after.
                    st_BRACE_LEGEND_INFO tmp = tmpLegendInfoSPHor;
                    tmp.nArrFourBraceCnt = tmpLegendInfoS4.nArrFourBraceCnt;
                    tmp.strLegendTableName = Constants.strLayerLegendSP;

                    for(int c = 0; c < tmp.nArrAnchorCnt.Length; c++)
                    {
                        tmp.nArrAnchorCnt[c] += tmpLegendInfoS4.nArrAnchorCnt[c];
                    }
                    for (int c = 0; c < tmp.nArrSupportFixtureCnt.Length; c++)
                    {
                        tmp.nArrSupportFixtureCnt[c] += tmpLegendInfoS4.nArrSupportFixtureCnt[c];
                    }

                    // This merge runs after drawing and saving, so it only changes what the ERP
                    // loop below posts.
                    lstLegendInfos.Add(Constants.strLayerLegendSP, tmp);
                    lstLegendInfos.Remove(Constants.strLayerLegendSPHor);
                    lstLegendInfos.Remove(Constants.strLayerLegendS4);
                }

                // Brace records are visited by position. Position i also picks the i-th fixture
                // record that had no fixture id, so brace and unmatched fixture entries are paired
                // by order.
                for (int i = 0; i < lstLegendInfos.Count; i++)
                {
                    st_BRACE_LEGEND_INFO objTmp = lstLegendInfos.Values.ToList()[i];
                    string strTableName = objTmp.strLegendTableName;
                    string strPostData = "";

                    // 지역 프로시저의 경우는 자동으로 지역 구분 고유번호를 생성해주는 구조이고, 이 지역 구분 고유번호를 받아온다.
                    strPostData = "project_id=" + Global.strProjectId + "&area_name=" + Global.strLocation + "&legend_table_name=" + strTableName + "&access_mode=app&mode=get_area_id&manual_legend=1";
                    string strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);

                    try
                    {
                        JObject result = JObject.Parse(strWebRet);
                        string strResult = "";
                        // A "success" reply gives the area id used for update_area. Any other
                        // reply leaves strResult empty, and the post below creates the area
                        // instead.
                        if (result["result"].ToString() == "success")
                        {
                            strResult = result["data"].ToString();
                        }

                        // All 12 four-way slots are sent. In slot order they go out as
                        // fourbrace_25, _32, _40, _50, _65, _80, _100, _125, _150, _200, _250 and
                        // _300, so slot 0 becomes fourbrace_25 and slot 11 becomes fourbrace_300.
                        int nFBraceTypeLen25 = objTmp.nArrFourBraceCnt[0];
                        int nFBraceTypeLen32 = objTmp.nArrFourBraceCnt[1];
                        int nFBraceTypeLen50 = objTmp.nArrFourBraceCnt[2];
                        int nFBraceTypeLen65 = objTmp.nArrFourBraceCnt[3];
                        int nFBraceTypeLen80 = objTmp.nArrFourBraceCnt[4];
                        int nFBraceTypeLen100 = objTmp.nArrFourBraceCnt[5];
                        int nFBraceTypeLen125 = objTmp.nArrFourBraceCnt[6];
                        int nFBraceTypeLen150 = objTmp.nArrFourBraceCnt[7];
                        int nFBraceTypeLen200 = objTmp.nArrFourBraceCnt[8];
                        int nFBraceTypeLen250 = objTmp.nArrFourBraceCnt[9];
                        int nFBraceTypeLen300 = objTmp.nArrFourBraceCnt[10];
                        int nFBraceTypeLen350 = objTmp.nArrFourBraceCnt[11];
                        string strFBraceTypeLen = "&fourbrace_25=" + nFBraceTypeLen25 + "&fourbrace_32=" + nFBraceTypeLen32 + "&fourbrace_40=" + nFBraceTypeLen50 +
                                                    "&fourbrace_50=" + nFBraceTypeLen65 + "&fourbrace_65=" + nFBraceTypeLen80 + "&fourbrace_80=" + nFBraceTypeLen100 + "&fourbrace_100=" + nFBraceTypeLen125 +
                                                    "&fourbrace_125=" + nFBraceTypeLen150 + "&fourbrace_150=" + nFBraceTypeLen200 + "&fourbrace_200=" + nFBraceTypeLen250 + "&fourbrace_250=" + nFBraceTypeLen300 +
                                                    "&fourbrace_300=" + nFBraceTypeLen350;

                        // Horizontal counts use the same slot-to-name order with the horbrace_
                        // prefix.
                        int nHBraceTypeLen25 = objTmp.nArrHorBraceCnt[0];
                        int nHBraceTypeLen32 = objTmp.nArrHorBraceCnt[1];
                        int nHBraceTypeLen50 = objTmp.nArrHorBraceCnt[2];
                        int nHBraceTypeLen65 = objTmp.nArrHorBraceCnt[3];
                        int nHBraceTypeLen80 = objTmp.nArrHorBraceCnt[4];
                        int nHBraceTypeLen100 = objTmp.nArrHorBraceCnt[5];
                        int nHBraceTypeLen125 = objTmp.nArrHorBraceCnt[6];
                        int nHBraceTypeLen150 = objTmp.nArrHorBraceCnt[7];
                        int nHBraceTypeLen200 = objTmp.nArrHorBraceCnt[8];
                        int nHBraceTypeLen250 = objTmp.nArrHorBraceCnt[9];
                        int nHBraceTypeLen300 = objTmp.nArrHorBraceCnt[10];
                        int nHBraceTypeLen350 = objTmp.nArrHorBraceCnt[11];
                        string strHBraceTypeLen = "&horbrace_25=" + nHBraceTypeLen25 + "&horbrace_32=" + nHBraceTypeLen32 + "&horbrace_40=" + nHBraceTypeLen50 +
                                                    "&horbrace_50=" + nHBraceTypeLen65 + "&horbrace_65=" + nHBraceTypeLen80 + "&horbrace_80=" + nHBraceTypeLen100 + "&horbrace_100=" + nHBraceTypeLen125 +
                                                    "&horbrace_125=" + nHBraceTypeLen150 + "&horbrace_150=" + nHBraceTypeLen200 + "&horbrace_200=" + nHBraceTypeLen250 + "&horbrace_250=" + nHBraceTypeLen300 +
                                                    "&horbrace_300=" + nHBraceTypeLen350;

                        // Vertical counts use the same slot-to-name order with the verbrace_
                        // prefix.
                        int nVBraceTypeLen25 = objTmp.nArrVerBraceCnt[0];
                        int nVBraceTypeLen32 = objTmp.nArrVerBraceCnt[1];
                        int nVBraceTypeLen50 = objTmp.nArrVerBraceCnt[2];
                        int nVBraceTypeLen65 = objTmp.nArrVerBraceCnt[3];
                        int nVBraceTypeLen80 = objTmp.nArrVerBraceCnt[4];
                        int nVBraceTypeLen100 = objTmp.nArrVerBraceCnt[5];
                        int nVBraceTypeLen125 = objTmp.nArrVerBraceCnt[6];
                        int nVBraceTypeLen150 = objTmp.nArrVerBraceCnt[7];
                        int nVBraceTypeLen200 = objTmp.nArrVerBraceCnt[8];
                        int nVBraceTypeLen250 = objTmp.nArrVerBraceCnt[9];
                        int nVBraceTypeLen300 = objTmp.nArrVerBraceCnt[10];
                        int nVBraceTypeLen350 = objTmp.nArrVerBraceCnt[11];
                        string strVBraceTypeLen = "&verbrace_25=" + nVBraceTypeLen25 + "&verbrace_32=" + nVBraceTypeLen32 + "&verbrace_40=" + nVBraceTypeLen50 +
                                                    "&verbrace_50=" + nVBraceTypeLen65 + "&verbrace_65=" + nVBraceTypeLen80 + "&verbrace_80=" + nVBraceTypeLen100 + "&verbrace_100=" + nVBraceTypeLen125 +
                                                    "&verbrace_125=" + nVBraceTypeLen150 + "&verbrace_150=" + nVBraceTypeLen200 + "&verbrace_200=" + nVBraceTypeLen250 + "&verbrace_250=" + nVBraceTypeLen300 +
                                                    "&verbrace_300=" + nVBraceTypeLen350;

                        // Stays empty when there is no i-th unmatched fixture record, in which
                        // case the post carries no fixture fields.
                        string strTypeLenData = "";

                        // 가지배관 고정장치 관련 정보를 추가해주어야 한다.
                        if (lstFixtureLegendInfo_NotExistAreaDb.Count > i)
                        {
                            // The paired fixture record uses the same two field encodings as the
                            // fixture update above.
                            st_FIXTURE_LEGEND_INFO stFLI = lstFixtureLegendInfo_NotExistAreaDb.Values.ToList()[i];
                            int nTypeLen25_40 = stFLI.nArrCnt[0];
                            int nTypeLen32 = stFLI.nArrCnt[1];
                            int nTypeLen50 = stFLI.nArrCnt[2];
                            int nTypeLen65 = stFLI.nArrCnt[3];
                            int nFixtureDirType = stFLI.nFixtureDirTypeIdx;
                            int nFixtureSymbolTypeIdx = stFLI.nFixtureSymbolTypeIdx;    // 0은 타겟 X, 1은 타겟표시직경이 100 이하짜리, 2는 타겟표시직경이 125 이상짜리

                            strTypeLenData = "&fixture_25=" + nTypeLen25_40 + "&fixture_32=" + nTypeLen32 + "&fixture_40=" + nTypeLen50 + "&fixture_50=" + nTypeLen65 + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx;
                            if (nFixtureSymbolTypeIdx > 0)	// 단일 고정장치고, 250A인 경우
                            {
                                strTypeLenData = "&multi_25_40=" + nTypeLen25_40 + "&multi_50=" + nTypeLen32 + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx;
                            }
                        }

                        // 지진 분리이음 정보가 있는 경우이다.
                        string strJointData = "";
                        if (lstEarthQuakeJointLegendInfo_saveOfSmallArea.Count > 0)    // 경계조건이 소구역일 경우 존재함.
                        {
                            // The joint fields are appended to every brace record's post. Slots 0
                            // to 9 go out as joint_40, _50, _65, _80, _100, _125, _150, _200, _250
                            // and _300.
                            st_EARTHQUAKEJOINT_LEGEND_INFO stTmp = lstEarthQuakeJointLegendInfo_saveOfSmallArea.Values.ToList()[0];
                            int nLen40 = stTmp.nArrCnt[0];
                            int nLen50 = stTmp.nArrCnt[1];
                            int nLen65 = stTmp.nArrCnt[2];
                            int nLen80 = stTmp.nArrCnt[3];
                            int nLen100 = stTmp.nArrCnt[4];
                            int nLen125 = stTmp.nArrCnt[5];
                            int nLen150 = stTmp.nArrCnt[6];
                            int nLen200 = stTmp.nArrCnt[7];
                            int nLen250 = stTmp.nArrCnt[8];
                            int nLen300 = stTmp.nArrCnt[9];

                            strJointData = "&joint_40=" + nLen40 + "&joint_50=" + nLen50 + "&joint_65=" + nLen65 + "&joint_80=" + nLen80 + "&joint_100=" + nLen100 + "&joint_125=" + nLen125 + "&joint_150=" + nLen150 + "&joint_200=" + nLen200 + "&joint_250=" + nLen250 + "&joint_300=" + nLen300;
                        }

                        if (strResult != "")
                        {
                            // update_area needs only the area id, while create_area adds the
                            // project and user ids. Both share the field tail built next.
                            strPostData = "mode=update_area&area_id=" + strResult;
                        }
                        else
                        {
                            strPostData = "mode=create_area&project_id=" + Global.strProjectId + "&user_id=" + Global.strId;
                        }
                        // The counts are sent as stored, with Global.nManQuantity as its own
                        // field. manual_legend=1 and the legend table name identify the record.
                        strPostData +=  "&area_name=" + Global.strLocation + "&plan_filename=" + Global.strCurFileName + "&legend_table_name=" + strTableName + "&brace_useidx=" + Global.nArrangeBraceIdx + "&worker=" + Global.strUserName + "&quantity=" + Global.nManQuantity +
                                        strFBraceTypeLen + strHBraceTypeLen + strVBraceTypeLen + strTypeLenData + strJointData + "&briredex_use=1&manual_legend=1&access_mode=app";
                        strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);
                    }
                    catch (Exception)
                    {
                    }
                }

                // 아직 지역 구역이 생성되지 않은 경우에 있는 가지배관 고정장치 타입을 지역 구역 테이블에 추가적으로 반영
                if(lstFixtureLegendInfo_NotExistAreaDb.Count > lstLegendInfos.Count)
                {
                    // Unmatched fixture records beyond the brace count were not paired above, so
                    // they are posted here, starting at index lstLegendInfos.Count. Example: with
                    // 1 brace record and 3 unmatched fixtures, indices 1 and 2 are posted here.
                    for (int i = lstLegendInfos.Count; i < lstFixtureLegendInfo_NotExistAreaDb.Count; i++)
                    {
                        st_FIXTURE_LEGEND_INFO objTmp = lstFixtureLegendInfo_NotExistAreaDb.Values.ToList()[i];

                        int nTypeLen25_40 = objTmp.nArrCnt[0];
                        int nTypeLen32 = objTmp.nArrCnt[1];
                        int nTypeLen50 = objTmp.nArrCnt[2];
                        int nTypeLen65 = objTmp.nArrCnt[3];
                        int nFixtureDirType = objTmp.nFixtureDirTypeIdx;
                        int nFixtureSymbolTypeIdx = objTmp.nFixtureSymbolTypeIdx;    // 0은 타겟 X, 1은 타겟표시직경이 100 이하짜리, 2는 타겟표시직경이 125 이상짜리

                        // 지역 프로시저의 경우는 자동으로 지역 구분 고유번호를 생성해주는 구조이고, 이 지역 구분 고유번호를 받아온다.
                        string strPostData = "project_id=" + Global.strProjectId + "&area_name=" + Global.strLocation + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx + "&access_mode=app&mode=get_fixture_id";
                        // This id request omits manual_legend, unlike the request in the first
                        // fixture loop.
                        string strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);

                        try
                        {
                            JObject result = JObject.Parse(strWebRet);
                            string strResult = "";
                            if (result["result"].ToString() == "success")
                            {
                                strResult = result["data"].ToString();
                            }

                            string strTypeLenData = "&fixture_25=" + nTypeLen25_40 + "&fixture_32=" + nTypeLen32 + "&fixture_40=" + nTypeLen50 + "&fixture_50=" + nTypeLen65 + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx;
                            if (nFixtureSymbolTypeIdx > 0)	// 단일 고정장치고, 250A인 경우
                            {
                                strTypeLenData = "&multi_25_40=" + nTypeLen25_40 + "&multi_50=" + nTypeLen32 + "&way_type=" + nFixtureDirType + "&fixture_type=" + nFixtureSymbolTypeIdx;
                            }

                            // With a fixture id, the record is updated. Without one, a new area is
                            // created carrying only the fixture fields and no legend table name.
                            if(strResult != "")
                            {
                                strPostData = "mode=update_area_fixture&fixture_id=" + strResult + strTypeLenData + "&quantity=" + Global.nManQuantity + "&access_mode=app";
                            }
                            else
                            {
                                strPostData = "mode=create_area&project_id=" + Global.strProjectId + "&user_id=" + Global.strId + "&area_name=" + Global.strLocation + "&plan_filename=" + Global.strCurFileName +
                                    "&brace_useidx=" + Global.nArrangeBraceIdx + "&worker=" + Global.strUserName + "&quantity=" + Global.nManQuantity +
                                    strTypeLenData + "&briredex_use=1&manual_legend=1&access_mode=app";
                            }

                            strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // 버팀대는 존재하지 않는데 지진분리이음 타입만 존재하는 경우가 있으므로 해당 상황 지역 구역에 반영해줌.
                if (lstEarthQuakeJointLegendInfo_saveOfSmallArea.Count > lstLegendInfos.Count)
                {
                    // The joint dictionary holds at most one entry, so this loop runs once, and
                    // only when lstLegendInfos is empty, that is, joints without any brace record.
                    // Entry 0 is read directly.
                    for (int i = lstLegendInfos.Count; i < lstEarthQuakeJointLegendInfo_saveOfSmallArea.Count; i++)
                    {
                        st_EARTHQUAKEJOINT_LEGEND_INFO stTmp = lstEarthQuakeJointLegendInfo_saveOfSmallArea.Values.ToList()[0];

                        int nLen40 = stTmp.nArrCnt[0];
                        int nLen50 = stTmp.nArrCnt[1];
                        int nLen65 = stTmp.nArrCnt[2];
                        int nLen80 = stTmp.nArrCnt[3];
                        int nLen100 = stTmp.nArrCnt[4];
                        int nLen125 = stTmp.nArrCnt[5];
                        int nLen150 = stTmp.nArrCnt[6];
                        int nLen200 = stTmp.nArrCnt[7];
                        int nLen250 = stTmp.nArrCnt[8];
                        int nLen300 = stTmp.nArrCnt[9];

                        string strTypeLenData = "&joint_40=" + nLen40 + "&joint_50=" + nLen50 + "&joint_65=" + nLen65 + "&joint_80=" + nLen80 + "&joint_100=" + nLen100 + "&joint_125=" + nLen125 + "&joint_150=" + nLen150 + "&joint_200=" + nLen200 + "&joint_250=" + nLen250 + "&joint_300=" + nLen300;

                        // The joint record is updated only when the reply gives a joint id. No
                        // area is created here when it does not.
                        string strPostData = "project_id=" + Global.strProjectId + "&area_name=" + Global.strLocation + "&access_mode=app&mode=get_earthquake_joint_id";
                        string strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);

                        try
                        {
                            JObject result = JObject.Parse(strWebRet);
                            string strResult = "";
                            if (result["result"].ToString() == "success")
                            {
                                strResult = result["data"].ToString();
                            }
                            if (strResult != "")
                            {
                                strPostData = "mode=update_area_earthquake_joint&joint_id=" + strResult + strTypeLenData + "&quantity=" + Global.nManQuantity.ToString() + "&access_mode=app";
                                strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }

                // 동일 area_name의 지역 구역 리스트 개수가 2개 이상일 경우 지역 구역을 선택하는 폼을 띄우기 위한 로직
                {
                    // After all posts, the list of areas sharing Global.strLocation in this
                    // project is fetched. With more than one, the user is shown a form to choose
                    // between them.
                    string strPostData = "project_id=" + Global.strProjectId + "&area_name=" + Global.strLocation + "&access_mode=app&mode=get_area_list_same_area_name";
                    string strWebRet = Global.WebAccessPostData(Constants.strURLErpAreaProcess, strPostData);

                    try
                    {
                        JObject result = JObject.Parse(strWebRet);

                        if (result["result"].ToString() == "success")
                        {
                            JArray data = (JArray)result["data"];

                            if (data.Count > 1)	//	2개 이상일 경우
                            {
                                // Any open AreaListForm is closed first, so only one stays open.
                                // The new form is shown modeless, so the command returns while it
                                // remains on screen.
                                System.Windows.Forms.Form acForm = Global.GetForm("AreaListForm");
                                if (acForm != null)
                                {
                                    acForm.Close();
                                }

                                AreaListForm frm = new AreaListForm(data);
                                frm.Show();
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
    }
}
