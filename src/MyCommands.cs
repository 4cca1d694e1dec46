/*
 * Implements ZWCAD commands that act on block references the user has pre-selected. One command
 * rescales them. Another counts them by definition name, flags same-name blocks at the same
 * truncated X/Y position as duplicates, and can erase those. Others reselect matching blocks
 * inside a dragged window or among stored valve braces, and record manually entered standing pipe
 * lengths for braces. Most commands check the implied selection, get their block list from
 * GetSelectedBlockReferences, then lock the document and do all reads and writes in a single
 * transaction. Brace data is shared through _myPalette.DicTotBrace keyed by Global.strLocation,
 * and BlockCount hands its duplicate list to DeleteDupliBlock.
 */
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using System.Windows;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// Multiplies the scale of every pre-selected block reference by one factor typed by the
        /// user, changing all of them in a single transaction.
        /// </summary>
        public void ChangeScale()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // 1. BlockReference 선택 (Implied Selection 사용)
            PromptSelectionResult psrImplied = ed.SelectImplied();
            // A non-OK status or an empty pick-first set ends the command before anything is
            // opened; the selection itself is not used further, only tested.
            if (psrImplied.Status != PromptStatus.OK || psrImplied.Value.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            // The block list actually processed comes from GetSelectedBlockReferences, so the
            // command can still stop here with a message when the pre-selection holds no usable
            // block references.
            List<BlockReference> blockRefs = GetSelectedBlockReferences(false, false);
            if (blockRefs.Count == 0)
            {
                System.Windows.MessageBox.Show("변경 가능한 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            // 2. 스케일 값 입력 받기
            PromptDoubleOptions pdo = new PromptDoubleOptions("\n스케일 값을 입력하세요:")
            {
                AllowZero = false,
                AllowNegative = false
            };
            // AllowZero and AllowNegative being false means an accepted value is always greater
            // than zero; Escape or any other non-OK status leaves the drawing untouched.
            PromptDoubleResult pdr = ed.GetDouble(pdo);
            if (pdr.Status != PromptStatus.OK)
            {
                return;
            }
            double scaleFactor = pdr.Value;

            // 3. 문서 잠금 및 트랜잭션 시작
            using (doc.LockDocument())
            {
                // All scale changes share this transaction, so they commit together; if an
                // exception escapes before Commit, disposing the transaction rolls every change
                // back.
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    foreach (BlockReference blkRef in blockRefs)
                    {
                        // Each reference is reopened by its ObjectId inside this transaction so
                        // the write belongs to it; the as-cast yields null for an id that is not a
                        // BlockReference, and that entry is skipped.
                        BlockReference bref = tr.GetObject(blkRef.ObjectId, OpenMode.ForWrite) as BlockReference;
                        if (bref != null)
                        {
                            // Each axis factor is multiplied by the input, so signs and per-axis
                            // differences are kept. For example, a current scale of 2 with an
                            // input of 1.5 gives 3.
                            Scale3d curScale = bref.ScaleFactors;
                            bref.ScaleFactors = new Scale3d(curScale.X * scaleFactor, curScale.Y * scaleFactor, curScale.Z * scaleFactor);
                        }
                    }
                    tr.Commit();
                }
                // The count printed is the size of the input list, so it also includes any entry
                // that was skipped because it reopened as null.
                ed.WriteMessage($"\n{blockRefs.Count}개의 블록 스케일이 {scaleFactor}로 변경되었습니다.");
            }
        }

        /// <summary>
        /// Counts pre-selected block references per definition name, finds duplicates by truncated
        /// position and name, shows a report and offers to erase the duplicates.
        /// </summary>
        public void BlockCount()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // 1. BlockReference 선택 (Implied Selection 사용)
            PromptSelectionResult psrImplied = ed.SelectImplied();
            if (psrImplied.Status != PromptStatus.OK || psrImplied.Value.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            List<BlockReference> blockRefs = GetSelectedBlockReferences(true, false);
            if (blockRefs.Count == 0)
            {
                System.Windows.MessageBox.Show("\n총 블록 수: 0", Constants.strProgramName);
                return;
            }

            // finalBlockCounts holds every counted reference per name, dupliBlockCounts only the
            // extra copies per name, and blockHash maps a position key to the name of the first
            // block seen there.
            Dictionary<string, int> finalBlockCounts = new Dictionary<string, int>();
            Dictionary<string, int> dupliBlockCounts = new Dictionary<string, int>();
            Dictionary<string, string> blockHash = new Dictionary<string, string>();

            // Collects the extra copies themselves so they can be erased later without scanning
            // again.
            List<BlockReference> dupliBlock = new List<BlockReference>();

            // 3. 문서 잠금 및 트랜잭션 시작

            using (doc.LockDocument())
            {
                // The transaction is only used to read block table records here; it is committed
                // without any change.
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    foreach (BlockReference blkRef in blockRefs)
                    {
                        BlockTableRecord blkRecord = (BlockTableRecord)tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead);
                        if (blkRecord == null)
                            continue;

                        // The int casts truncate toward zero, so (10.9, -3.7) and (10.2, -3.1)
                        // both give the key "10_-3" and count as the same place; Z is ignored.
                        string strKey = ((int)blkRef.Position.X).ToString() + "_" + ((int)blkRef.Position.Y).ToString();
                        // Only the first block seen at a key is stored. A later block there with
                        // the same name is a duplicate; one with a different name is neither
                        // stored nor flagged, and the key stays bound to the first name. For A, B,
                        // A at one key only the second A is a duplicate; for three A's, two are.
                        if (blockHash.ContainsKey(strKey))
                        {
                            if(blockHash[strKey] == blkRecord.Name)
                            {
                                if (dupliBlockCounts.ContainsKey(blkRecord.Name))
                                    dupliBlockCounts[blkRecord.Name]++;
                                else
                                    dupliBlockCounts.Add(blkRecord.Name, 1);

                                // The first reference at each position is never added, so erasing
                                // this list always keeps one copy.
                                dupliBlock.Add(blkRef);
                            }
                        }
                        else
                        {
                            blockHash.Add(strKey, blkRecord.Name);
                        }

                        // Every reference with a record is counted here, duplicates included, so
                        // the grand total equals the number of references read.
                        if (finalBlockCounts.ContainsKey(blkRecord.Name))
                            finalBlockCounts[blkRecord.Name]++;
                        else
                            finalBlockCounts.Add(blkRecord.Name, 1);
                    }
                    tr.Commit();
                }
            }

            // The overall list is ordered by block name with the default string comparison; the
            // duplicate list printed later is not sorted.
            var sortedDict = from kv in finalBlockCounts orderby kv.Key select kv;

            // 결과 출력
            int nTotalCount = 0;
            string strMsg = "/*----------------------------------------------------------------------*/\n";
            foreach (var pair in sortedDict)
            {
                nTotalCount += pair.Value;
                strMsg += string.Format("\n{0}: {1} 개", pair.Key, pair.Value);
            }
            strMsg += string.Format("\n\n총 블록 수: {0} 개", nTotalCount);
            strMsg += "\n/*----------------------------------------------------------------------*/\n";

            //중복 블록 설정
            if(dupliBlockCounts.Count > 0)
            {
                // The counter is reset so the duplicate total does not include the grand total
                // added up above.
                nTotalCount = 0;

                strMsg += "\n\n중복 된 블록이 있습니다.\n\n";

                strMsg += "\n/*---------------------------중복 블록 목록---------------------------*/\n";
                foreach (var pair in dupliBlockCounts)
                {
                    nTotalCount += pair.Value;
                    strMsg += string.Format("\n{0}: {1} 개", pair.Key, pair.Value);
                }
                strMsg += $"\n\n총 중복 블록 수: {nTotalCount}";
                strMsg += "\n/*----------------------------------------------------------------------*/\n";
            }
            // The same report text goes to both the command line and a message box.
            ed.WriteMessage(strMsg);
            System.Windows.MessageBox.Show(strMsg, Constants.strProgramName);

            //중복 블록 삭제
            if (dupliBlockCounts.Count > 0)
            {
                // Deletion is offered only when at least one duplicate was found; passing the
                // collected list makes DeleteDupliBlock erase exactly these references without
                // asking again.
                MessageBoxResult result = System.Windows.MessageBox.Show("중복 블록을 삭제 하시겠습니까?", Constants.strProgramName, System.Windows.MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    DeleteDupliBlock(dupliBlock);
                }
            }
        }

        /// <summary>
        /// Erases duplicate block references. With a null list it repeats BlockCount's detection on
        /// the pre-selection, lists the duplicates and asks for confirmation. With a list supplied
        /// it erases those references directly. bZeroMessage only matters on the null path, where
        /// it controls the "no duplicates" message.
        /// </summary>
        public void DeleteDupliBlock(List<BlockReference> dupliBlock = null, bool bZeroMessage = true)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // 1. BlockReference 선택 (Implied Selection 사용)
            PromptSelectionResult psrImplied = ed.SelectImplied();
            // The check runs even when a list is passed in, so a call from BlockCount still needs
            // the pick-first set to be non-empty at this point.
            if (psrImplied.Status != PromptStatus.OK || psrImplied.Value.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            bool bDelete = true;

            // On the path with a supplied list this result is not used.
            List<BlockReference> blockRefs = GetSelectedBlockReferences(true, false);
            List<BlockReference> delBlockRefs = new List<BlockReference>();

            Dictionary<string, int> finalBlockCounts = new Dictionary<string, int>();
            Dictionary<string, int> dupliBlockCounts = new Dictionary<string, int>();
            Dictionary<string, string> blockHash = new Dictionary<string, string>();

            // 3. 문서 잠금 및 트랜잭션 시작
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    // A return inside the using blocks disposes the uncommitted transaction and
                    // releases the lock; nothing has been changed at that point.
                    if (dupliBlock == null)
                    {
                        if (blockRefs.Count == 0)
                        {
                            System.Windows.MessageBox.Show("\n총 블록 수: 0", Constants.strProgramName);
                            return;
                        }

                        foreach (BlockReference blkRef in blockRefs)
                        {
                            BlockTableRecord blkRecord = (BlockTableRecord)tr.GetObject(blkRef.BlockTableRecord, OpenMode.ForRead);
                            if (blkRecord == null)
                                continue;

                            // The key and duplicate rule are the same as in BlockCount, so for the
                            // same pre-selection both methods pick out the same references.
                            string strKey = ((int)blkRef.Position.X).ToString() + "_" + ((int)blkRef.Position.Y).ToString();
                            if (blockHash.ContainsKey(strKey))
                            {
                                if (blockHash[strKey] == blkRecord.Name)
                                {
                                    if (dupliBlockCounts.ContainsKey(blkRecord.Name))
                                        dupliBlockCounts[blkRecord.Name]++;
                                    else
                                        dupliBlockCounts.Add(blkRecord.Name, 1);

                                    delBlockRefs.Add(blkRef);
                                }
                            }
                            else
                            {
                                blockHash.Add(strKey, blkRecord.Name);
                            }

                            if (finalBlockCounts.ContainsKey(blkRecord.Name))
                                finalBlockCounts[blkRecord.Name]++;
                            else
                                finalBlockCounts.Add(blkRecord.Name, 1);
                        }

                        // 결과 출력
                        //중복 블록 설정
                        int nTotalCount = 0;
                        string strMsg = "\n/*---------------------------중복 블록 목록---------------------------*/";
                        foreach (var pair in dupliBlockCounts)
                        {
                            nTotalCount += pair.Value;
                            strMsg += string.Format("\n{0}: {1} 개", pair.Key, pair.Value);
                        }
                        strMsg += $"\n\n총 중복 블록 수: {nTotalCount}";
                        strMsg += "\n/*--------------------------------------------------------------*/\n";
                        ed.WriteMessage(strMsg);

                        // Confirmation is asked only when something can be deleted; answering No
                        // clears bDelete, and the transaction is still committed, with no changes.
                        if (delBlockRefs.Count > 0)
                        {
                            strMsg += "\n\n중복 블록을 삭제 하시겠습니까?";

                            MessageBoxResult result = System.Windows.MessageBox.Show(strMsg, Constants.strProgramName, System.Windows.MessageBoxButton.YesNo);
                            if (result != MessageBoxResult.Yes)
                            {
                                bDelete = false;
                            }
                        }
                        else
                        {
                            // With nothing to delete, bDelete is cleared whether or not the
                            // message is shown.
                            bDelete = false;

                            if (bZeroMessage)
                            {
                                strMsg += "\n\n중복 된 블록이 없습니다.";
                                System.Windows.MessageBox.Show(strMsg, Constants.strProgramName);
                            }
                        }
                    }
                    else
                        delBlockRefs = dupliBlock;

                    if (bDelete)
                    {
                        foreach (BlockReference blkRef in delBlockRefs)
                        {
                            // 블록을 삭제합니다.
                            Entity ent = tr.GetObject(blkRef.ObjectId, OpenMode.ForRead) as Entity;
                            // The entity is opened for read and then upgraded to write before
                            // Erase, which needs write access.
                            ent.UpgradeOpen();
                            ent.Erase();
                        }

                        ed.WriteMessage("중복 블록이 삭제 되었습니다.");
                        System.Windows.MessageBox.Show("중복 블록이 삭제 되었습니다.", Constants.strProgramName);
                    }

                    // Commit is reached on every path that does not return early, so erasures are
                    // saved only here.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Uses the pre-selected blocks as samples. It then selects every block reference inside a
        /// user-drawn rectangle whose definition name matches any sample, makes those the new
        /// pick-first set and reports counts per name.
        /// </summary>
        public void BlockSelect()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            // 1. BlockReference 선택 (Implied Selection 사용)
            PromptSelectionResult psrImplied = ed.SelectImplied();
            if (psrImplied.Status != PromptStatus.OK || psrImplied.Value.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            List<BlockReference> blockRefs = GetSelectedBlockReferences(false, true);
            if (blockRefs.Count == 0)
            {
                System.Windows.MessageBox.Show("선택 가능한 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            //사각형을 그려준다.
            Point3d[] pts = RectangleJig.DrawRectangle(false);
            // Only the first two points returned by RectangleJig.DrawRectangle are used, as
            // opposite corners of the selection window.
            Point3d pt1 = pts[0];
            Point3d pt2 = pts[1];

            //블록만 필터링 (ZWCAD에서는 블록 참조가 "INSERT" 엔터티로 처리됨)
            SelectionFilter filter = new SelectionFilter(new TypedValue[]
            {
                new TypedValue((int)DxfCode.Start, "INSERT")
            });

            // SelectWindow takes only objects lying entirely inside the window; the filter on DXF
            // code 0 restricts them to INSERT entities, and an empty result gives a non-OK status.
            PromptSelectionResult psr = ed.SelectWindow(pt1, pt2, filter);
            if (psr.Status != PromptStatus.OK)
            {
                ed.WriteMessage("\n선택된 영역에 블록이 없습니다.");
                return;
            }

            Dictionary<string, int> blockCounts = new Dictionary<string, int>();
            List<ObjectId> selectedIds = new List<ObjectId>();

            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    foreach (SelectedObject selObj in psr.Value)
                    {
                        BlockReference blockRef = tr.GetObject(selObj.ObjectId, OpenMode.ForRead) as BlockReference;
                        if (blockRef != null)
                        {
                            BlockTableRecord selectBTR = (BlockTableRecord)tr.GetObject(blockRef.BlockTableRecord, OpenMode.ForRead);
                            // Each windowed block is compared by name against every sample block;
                            // the break stops after the first match, so a block is counted once
                            // even when several samples share its name.
                            foreach (var block in blockRefs)
                            {
                                BlockTableRecord mselectBTR = (BlockTableRecord)tr.GetObject(block.BlockTableRecord, OpenMode.ForRead);
                                if (mselectBTR.Name == selectBTR.Name)
                                {
                                    selectedIds.Add(blockRef.ObjectId);

                                    if (blockCounts.ContainsKey(mselectBTR.Name))
                                        blockCounts[mselectBTR.Name]++;
                                    else
                                        blockCounts.Add(mselectBTR.Name, 1);

                                    break;
                                }
                            }
                        }
                    }

                    // 블록을 선택으로 설정합니다.
                    ed.SetImpliedSelection(selectedIds.ToArray());

                    tr.Commit();
                }
            }

            int nTotalCount = 0;
            string strMessage = $"\n/*----------------------------------------------------------------------*/";
            foreach (var pair in blockCounts)
            {
                nTotalCount += pair.Value;
                strMessage += $"\n{pair.Key}: {pair.Value} 개";
            }
            strMessage += $"\n\n총 {nTotalCount} 개의 블록이 선택 되었습니다.";
            strMessage += $"\n/*----------------------------------------------------------------------*/\n";

            ed.WriteMessage(strMessage);
            System.Windows.MessageBox.Show(strMessage, Constants.strProgramName);
        }

        //선택 영역에 일치하는 동일선상 선택 밸브 버팀대 일치 버팀대
        public void SelectSameCaliberValveBrace()
        {
            if (_myPalette == null)
                return;

            // A missing location key and an empty record list both end the command with the same
            // message.
            Dictionary<string, List<st_BRACE_SET_INFO>> dBarcketSetInfo = _myPalette.DicTotBrace;
            //기 설치된 버팀대가 있으면 적용한다.
            List<st_BRACE_SET_INFO> costomBracketList = new List<st_BRACE_SET_INFO>();
            if (dBarcketSetInfo.ContainsKey(Global.strLocation))
                costomBracketList = dBarcketSetInfo[Global.strLocation];
            else
            {
                System.Windows.MessageBox.Show("선택된 영역이 없거나 선택 영역에 버팀대가 없습니다.", Constants.strProgramName);
                return;
            }
            if (costomBracketList.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 영역이 없거나 선택 영역에 버팀대가 없습니다.", Constants.strProgramName);
                return;
            }

            // CAD 문서, 데이터베이스, 에디터 객체 결합
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Unlike the other commands, this one does not call SelectImplied;
            // GetSelectedBlockReferences alone decides whether there is input.
            List<BlockReference> blockRefs = GetSelectedBlockReferences(false, false);
            if (blockRefs.Count == 0)
            {
                System.Windows.MessageBox.Show("선택 가능한 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            Dictionary<string, int> blockCounts = new Dictionary<string, int>();
            List<ObjectId> selectedIds = new List<ObjectId>();

            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    string selectBlockName = "";
                    // The loop stops after the first element, so only the first block's definition
                    // name drives the search and any other pre-selected blocks are ignored.
                    foreach (BlockReference blockRef1 in blockRefs)
                    {
                        BlockTableRecord selectBTR = (BlockTableRecord)tr.GetObject(blockRef1.BlockTableRecord, OpenMode.ForRead);
                        selectBlockName = selectBTR.Name;
                        break;
                    }

                    // BlockTable를 열어서 모든 블록을 찾습니다.
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    // Every entity in model space is visited; those that are not block references
                    // give null from the as-cast and are passed over.
                    foreach (ObjectId btrId in (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                    {
                        BlockReference blockRef = tr.GetObject(btrId, OpenMode.ForRead) as BlockReference;
                        if (blockRef != null)
                        {
                            // The layer test is a substring match, so a layer such as "A-버팀대-1"
                            // passes.
                            if (!blockRef.Layer.Contains("버팀대"))
                                continue;

                            for (int i = 0; i < costomBracketList.Count; i++)
                            {
                                st_BRACE_SET_INFO newPoints = costomBracketList[i];
                                // A record takes part only when it is marked as a valve brace and
                                // its stored brace name equals the name taken from the first
                                // pre-selected block.
                                if (!newPoints.bValveBrace)
                                    continue;

                                if (selectBlockName != newPoints.strBraceName)
                                    continue;

                                // Position equality is decided by Global.IsEqualToPoint against
                                // the record's pt3dBrace.
                                if (Global.IsEqualToPoint(blockRef.Position, newPoints.pt3dBrace))
                                {
                                    selectedIds.Add(blockRef.ObjectId);

                                    if (blockCounts.ContainsKey(blockRef.Name))
                                        blockCounts[blockRef.Name]++;
                                    else
                                        blockCounts.Add(blockRef.Name, 1);
                                    // The break keeps a model-space reference from being added
                                    // twice when several records match it.
                                    break;
                                }
                            }
                        }
                    }

                    // 블록을 선택으로 설정합니다.
                    ed.SetImpliedSelection(selectedIds.ToArray());

                    tr.Commit();
                }
            }

            int nTotalCount = 0;
            string strMessage = $"\n/*----------------------------------------------------------------------*/";
            foreach (var pair in blockCounts)
            {
                nTotalCount += pair.Value;
                strMessage += $"\n{pair.Key}: {pair.Value} 개";
            }
            strMessage += $"\n\n총 {nTotalCount} 개의 블록이 선택 되었습니다.";
            strMessage += $"\n/*----------------------------------------------------------------------*/\n";

            ed.WriteMessage(strMessage);
            System.Windows.MessageBox.Show(strMessage, Constants.strProgramName);
        }

        /// <summary>
        /// For pre-selected blocks whose definition name contains "버팀대" and whose position matches
        /// a stored brace record for the current location, copies twelve values from
        /// Global.dArrManStandingPipeLength into that record's dArrStandingPipeLength.
        /// </summary>
        public void InputStandingPipeLength()
        {
            if (_myPalette == null)
                return;

            Dictionary<string, List<st_BRACE_SET_INFO>> dBarcketSetInfo = _myPalette.DicTotBrace;
            //기 설치된 버팀대가 있으면 적용한다.
            List<st_BRACE_SET_INFO> costomBracketList = new List<st_BRACE_SET_INFO>();
            if (dBarcketSetInfo.ContainsKey(Global.strLocation))
                costomBracketList = dBarcketSetInfo[Global.strLocation];
            else
            {
                System.Windows.MessageBox.Show("선택된 영역이 없거나 선택 영역에 버팀대가 없습니다.", Constants.strProgramName);
                return;
            }
            if (costomBracketList.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 영역이 없거나 선택 영역에 버팀대가 없습니다.", Constants.strProgramName);
                return;
            }
            // Only the first record's array is tested for null before the copy loop below writes
            // into the arrays of matched records.
            if (costomBracketList[0].dArrStandingPipeLength == null)
            {
                System.Windows.MessageBox.Show("버팀대의 입상배관이 초기화 되지 않았습니다. 버팀대 배치 또는 버팀대 역계산을 다시 하세요!", Constants.strProgramName);
                return;
            }

            // CAD 문서, 데이터베이스, 에디터 객체 결합
            Document doc = Application.DocumentManager.MdiActiveDocument;

            List<BlockReference> blockRefs = GetSelectedBlockReferences(true, false);
            if (blockRefs.Count == 0)
            {
                System.Windows.MessageBox.Show("선택된 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            bool bConfirm = false;
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    // The transaction is only used to read definition names and is never
                    // committed; disposing it leaves the drawing unchanged, and all updates go to
                    // the in-memory brace list.
                    foreach (BlockReference blockRef1 in blockRefs)
                    {
                        BlockTableRecord selectBTR = (BlockTableRecord)tr.GetObject(blockRef1.BlockTableRecord, OpenMode.ForRead);
                        if (selectBTR.Name.Contains("버팀대"))
                        {
                            for (int m = 0; m < costomBracketList.Count; m++)
                            {
                                st_BRACE_SET_INFO newPoints = costomBracketList[m];
                                if (Global.IsEqualToPoint(blockRef1.Position, newPoints.pt3dBrace))
                                {
                                    // The dialog is shown once, at the first matching block, and
                                    // is given that record; after OK, the same global values are
                                    // copied into every later match without asking again.
                                    if (!bConfirm)
                                    {
                                        InputStandingPipeLengthForm form = new InputStandingPipeLengthForm(newPoints);
                                        if (form.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                        {
                                            // Cancelling at the first match leaves every record
                                            // unchanged, because nothing has been copied yet and
                                            // the store-back at the end is skipped.
                                            return;
                                        }
                                        bConfirm = true;
                                    }

                                    // Indexes 0 to 11 are written, so both the record's array and
                                    // the global array must hold at least twelve elements.
                                    for (int nIndex = 0; nIndex < 12; nIndex++)
                                    {
                                        newPoints.dArrStandingPipeLength[nIndex] = Global.dArrManStandingPipeLength[nIndex];
                                    }
                                    // Writing newPoints back into its list slot keeps the list
                                    // holding the updated record.
                                    costomBracketList[m] = newPoints;

                                    // Only the first record at a block's position is updated, even
                                    // if several records match.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The updated list is stored back under the current location key.
            dBarcketSetInfo[Global.strLocation] = costomBracketList;
        }
    }
}
