/*
 * Queries the active drawing for block references and circles that lie inside rectangular areas,
 * given either as BoundBlock2d values or as st_AREA entries in a dictionary keyed by area name.
 * Each method opens its own read-only transaction on the active document and never commits it.
 * When no document is open, each method returns a neutral result: null, false, zero, an empty list
 * or an empty name. Matching uses a position point or geometric extents tested with
 * BoundBlock2d.Contains, combined with exact or partial checks on layer and block name. ZwCAD
 * runtime exceptions are caught and reported through an alert or the editor, and whatever result
 * was built before the failure is returned. Two methods first ask the user for a selection, then
 * either collect header points for a named area or read back one block's name and position.
 */
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.Geometry;
using System;
using System.Collections.Generic;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// Finds the note block inside the area whose insertion point is highest, and returns a
        /// point directly below that insertion point by the height of the block's geometric
        /// extents. Returns null when no document is open, when nothing matches, or when an
        /// exception is raised before a match. Example: a match at (100, 500) with extents from Y
        /// 420 to Y 520 gives (100, 400).
        /// </summary>
        public Point3d? GetNoteBlockBottomPoint(BoundBlock2d areabb2d)
        {
            Point3d? pt3dNoteBlock = null;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return pt3dNoteBlock;

            Database db = doc.Database;
            string strLayerDetailViewAndNote = Constants.strLayerDetailViewAndNote;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // pt3dNoteBlock holds the answer, while ptLDAN holds the insertion point of
                    // the best candidate so far, used only for the height comparison.
                    Point3d? ptLDAN = null;

                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (var objId in ms)
                    {
                        Entity des = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                        BlockReference br = des as BlockReference;

                        if (br != null && br.Layer == strLayerDetailViewAndNote)
                        {
                            // Only references whose block name contains this fixed substring count
                            // as note blocks; other blocks on the same layer are skipped.
                            if (!br.Name.Contains("노트"))
                                continue;

                            Point3d pt3d = br.Position;
                            Point2d pt2d = new Point2d(pt3d.X, pt3d.Y);

                            // Only the insertion point is tested against the area, so a block can
                            // qualify while its graphics extend past the area boundary.
                            if (areabb2d.Contains(pt2d))
                            {
                                // Keeps the highest candidate. A lower one is skipped, while one
                                // with an equal Y replaces the current best, so among ties the
                                // last one in model space order wins.
                                if (ptLDAN != null && ptLDAN?.Y > pt3d.Y)
                                    continue;

                                ptLDAN = pt3d;

                                Extents3d ext = br.GeometricExtents;
                                Point2d corner1 = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);
                                Point2d corner2 = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);

                                BoundBlock2d bbblock = new BoundBlock2d(corner1, corner2);

                                // The box built from the extents' minimum and maximum corners has
                                // Direction2 spanning its Y size, so the length of Direction2 is
                                // the block's height. The result keeps the insertion point's X and
                                // Z.
                                pt3dNoteBlock = new Point3d(br.Position.X, br.Position.Y - bbblock.Direction2.Length, br.Position.Z);
                            }
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    // The result is not reset here, so a point found before the failure is still
                    // returned.
                    Application.ShowAlertDialog("Error:\n" + ex.Message);
                }
            }

            return pt3dNoteBlock;
        }

        /// <summary>
        /// Looks up the named area and reports whether any reference to the named block definition
        /// has its position, nudged by one unit on X and Y, inside that area's box; the first such
        /// reference sets ptBlockPos. The layer name only has to exist in the layer table, and the
        /// references themselves are not filtered by layer. On false, ptBlockPos stays at the
        /// origin.
        /// </summary>
        public bool IsExistBlock(Dictionary<string, st_AREA> dicArea, string strAreaName, string strLayerName, string strBlockName, out Point3d ptBlockPos)
        {
            bool ret = false;
            ptBlockPos = new Point3d(0, 0, 0);
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null || !dicArea.ContainsKey(strAreaName))
                return ret;

            st_AREA Area = dicArea[strAreaName];

            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    // A missing layer or block definition ends the search with false before any
                    // reference is examined.
                    if (lt == null || !lt.Has(strLayerName))
                        return ret;

                    BlockTable acBlkTbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    if (acBlkTbl == null || !acBlkTbl.Has(strBlockName))
                        return ret;

                    ObjectId acObjId = acBlkTbl[strBlockName];
                    BlockTableRecord blockTableRecord = tr.GetObject(acObjId, OpenMode.ForRead) as BlockTableRecord;
                    if (blockTableRecord == null)
                        return ret;

                    // Asks the definition for its references instead of walking model space.
                    // Nothing here checks which space a reference lies in.
                    ObjectIdCollection blockRefIds = blockTableRecord.GetBlockReferenceIds(false, true);
                    foreach (ObjectId blockId in blockRefIds)
                    {
                        BlockReference blockRef = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                        if (blockRef == null)
                            continue;

                        Point3d pos = blockRef.Position;
                        // Example: a block at (0, 0) in an area from (0, 0) to (100, 100) is
                        // tested at (1, 1) and counts, while one at (100, 100) is tested at (101,
                        // 101) and does not.
                        Point2d ptWorkBox = new Point2d(pos.X + 1, pos.Y + 1);
                        if (Area.bb2d.Contains(ptWorkBox))
                        {
                            ptBlockPos = pos;
                            ret = true;
                            break;
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    Application.ShowAlertDialog("Error:\n" + ex.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Scans every model space entity and returns true at the first block reference whose layer
        /// and name both equal the given strings and whose insertion point lies inside the area.
        /// Returns false otherwise, including when an exception is raised before a match.
        /// </summary>
        public bool IsExistBlock(string strBlockName, string strLayerName, BoundBlock2d areabb2d)
        {
            bool ret = false;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return ret;

            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bltbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var ms = tr.GetObject(bltbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (var objId in ms)
                    {
                        Entity des = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                        if (des == null)
                            continue;

                        BlockReference blockRef = des as BlockReference;
                        // The == comparisons on name and layer are ordinal and case sensitive, so
                        // a layer spelled with a different letter case does not match.
                        if (blockRef != null && blockRef.Layer == strLayerName && blockRef.Name == strBlockName)
                        {
                            var br = blockRef.Position;
                            Point2d ptWorkBox = new Point2d(br.X, br.Y);
                            if (areabb2d.Contains(ptWorkBox))
                            {
                                ret = true;
                                break;
                            }
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    Application.ShowAlertDialog("Error:\n" + ex.Message);
                }
            }

            return ret;
        }

        // 구역내에 배치된 블럭의 위치정보를 전달
        // 주요기능은 팡관경, 집수정, 주밸브 블럭 배치확인용으로 사용
        public bool IsExistBlock(string strBlockName, string strLayerName, BoundBlock2d areabb2d, out Point3d ptPos)
        {
            bool ret = false;
            // Runs the same search as the overload without a position, but hands back the matching
            // reference's insertion point. On no match ptPos stays at the origin, so it is
            // meaningful only when the return value is true.
            ptPos = new Point3d();

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return ret;

            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bltbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var ms = tr.GetObject(bltbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (var objId in ms)
                    {
                        Entity des = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                        if (des == null)
                            continue;

                        BlockReference blockRef = des as BlockReference;
                        if (blockRef != null && blockRef.Layer == strLayerName && blockRef.Name == strBlockName)
                        {
                            var br = blockRef.Position;
                            Point2d ptWorkBox = new Point2d(br.X, br.Y);
                            if (areabb2d.Contains(ptWorkBox))
                            {
                                ret = true;
                                // Only the first match in model space order is reported; later
                                // references in the same area are ignored.
                                ptPos = br;
                                break;
                            }
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    Application.ShowAlertDialog("Error:\n" + ex.Message);
                }
            }

            return ret;
        }

        /// <summary>
        /// Counts model space references with exactly this layer and block name whose insertion
        /// point falls inside the area. A reference that straddles the boundary still counts if its
        /// insertion point is inside. Example: three matching references with two inside gives 2.
        /// </summary>
        public int GetBlockCount(BoundBlock2d areabb2d, string strLayerName, string strBlockName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return 0;

            Database db = doc.Database;
            int iCount = 0;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bltbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var ms = tr.GetObject(bltbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    foreach (var objId in ms)
                    {
                        Entity des = tr.GetObject(objId, OpenMode.ForRead) as Entity;
                        if (des == null)
                            continue;

                        BlockReference blockRef = des as BlockReference;
                        if (blockRef != null && blockRef.Layer == strLayerName && blockRef.Name == strBlockName)
                        {
                            Point2d ptWorkBox = new Point2d(blockRef.Position.X, blockRef.Position.Y);
                            if (areabb2d.Contains(ptWorkBox))
                            {
                                iCount++;
                            }
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    // The count reached before the failure is returned rather than zero.
                    Application.ShowAlertDialog("Error:\n" + ex.Message);
                }
            }

            return iCount;
        }

        // 구역들 중 선택한 구역에 존재하는 헤드 정보를 listHeader에 담아서 전달함
        public void InputHeader(Dictionary<string, st_AREA> dicArea, string strAreaName, out List<st_HEADER> listHeader)
        {
            // The list is created first so the out parameter is set on every return path,
            // including a cancelled selection. Once a circle or block is matched, strAreaName must
            // be a key of dicArea: the dictionary is indexed without a check, and a missing key
            // raises an exception that the ZwCAD-specific catch does not handle.
            listHeader = new List<st_HEADER>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Editor ed = doc.Editor;

            doc.Window.Focus();
            ed.WriteMessage("가지배관에 인식시킬 헤드를 선택하세요!");

            // The user may pick circles, block references or both; other entity types are skipped
            // in the loop below.
            PromptSelectionResult psr = ed.GetSelection();
            if (psr.Status != PromptStatus.OK)
                return;

            Database db = doc.Database;
            SelectionSet ss = psr.Value;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    if (bt == null)
                        return;
                    
                    HashSet<string> doneBlockNames = new HashSet<string>();
                    // Pairs each circle's layer with its radius; a tuple is used so the pair
                    // compares by value in the set.
                    HashSet<Tuple<string, double>> doneCircleKeys = new HashSet<Tuple<string, double>>();
                    foreach (ObjectId id in ss.GetObjectIds())
                    {
                        Entity entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                        if (entity == null)
                            continue;

                        BlockReference blockRef = entity as BlockReference;
                        if (blockRef == null)
                        {
                            Circle cir = tr.GetObject(id, OpenMode.ForRead) as Circle;
                            if (cir == null)
                                continue;

                            // A picked circle acts as a template for every model space circle with
                            // the same layer and exactly the same radius. Radii are compared as
                            // doubles with ==, so values that differ in the last digits are
                            // treated as different.
                            if (!doneCircleKeys.Add(Tuple.Create(cir.Layer, cir.Radius)))
                                continue;

                            LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                            if (lt == null || !lt.Has(cir.Layer))
                                continue;

                            LayerTableRecord ltr = tr.GetObject(lt[cir.Layer], OpenMode.ForRead) as LayerTableRecord;
                            if (ltr == null)
                                continue;

                            BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                            if (blockTable == null)
                                continue;

                            BlockTableRecord blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                            if (blockTableRecord == null)
                                continue;

                            // Walks all of model space, so circles that were not selected but
                            // share the template's layer and radius are collected too. A selected
                            // circle in model space is found again here as well.
                            foreach (ObjectId objId in blockTableRecord)
                            {
                                DBObject dbObj = tr.GetObject(objId, OpenMode.ForRead);
                                if (dbObj == null)
                                    continue;

                                if (dbObj is Circle)
                                {
                                    Circle circle = dbObj as Circle;

                                    if (circle.Layer == cir.Layer)
                                    {
                                        if (circle.Radius == cir.Radius)
                                        {
                                            st_AREA Area = dicArea[strAreaName];
                                            Extents3d ext = circle.Bounds.Value;
                                            Point2d corner1 = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
                                            Point2d corner2 = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);
                                            // Both corners of the circle's extents must be inside
                                            // the area, so a circle that crosses the boundary is
                                            // left out.
                                            if (Area.bb2d.Contains(corner1) && Area.bb2d.Contains(corner2))
                                            {
                                                st_HEADER header;
                                                header = new st_HEADER();

                                                header.strAreaName = strAreaName;

                                                BoundBlock2d bb = new BoundBlock2d(corner2, corner1);
                                                // The header point is the centre of the extents,
                                                // with Z forced to 0. Example: extents from (10, 20)
                                                // to (30, 60) give (20, 40, 0).
                                                header.pt3dHeader = new Point3d(bb.BasePoint.X + (bb.Direction1.X / 2), bb.BasePoint.Y + (bb.Direction2.Y / 2), 0);

                                                listHeader.Add(header);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            var strBlockName = blockRef.Name;
                            // A block name already handled is skipped, because every reference to
                            // it was gathered on its first appearance.
                            if (!doneBlockNames.Add(strBlockName))
                                continue;
                            // An unknown name ends the whole method: later selected objects are
                            // not processed and the count alert is not shown. Headers already
                            // added stay in listHeader.
                            if (!bt.Has(strBlockName))
                            {
                                return;
                            }

                            ObjectId acObjId = bt[strBlockName];
                            BlockTableRecord blockTableRecord = tr.GetObject(acObjId, OpenMode.ForRead) as BlockTableRecord;
                            if (blockTableRecord != null)
                            {
                                ObjectIdCollection blockRefIds = blockTableRecord.GetBlockReferenceIds(false, true);
                                // Each circle layer and radius, and each block name, is gathered
                                // once, however many of its items are picked.
                                foreach (ObjectId blockId in blockRefIds)
                                {
                                    BlockReference tmpBlockRef = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                                    if (tmpBlockRef == null)
                                        continue;

                                    if (strBlockName == tmpBlockRef.Name)
                                    {
                                        st_AREA Area = dicArea[strAreaName];

                                        // References that have extents are judged like circles:
                                        // both corners must lie inside the area, and the header
                                        // point is the centre of the extents at Z 0.
                                        if (tmpBlockRef.Bounds != null)
                                        {
                                            Extents3d ext = tmpBlockRef.Bounds.Value;
                                            Point2d corner1 = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
                                            Point2d corner2 = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);

                                            if (Area.bb2d.Contains(corner1) && Area.bb2d.Contains(corner2))
                                            {
                                                st_HEADER header;
                                                header = new st_HEADER();

                                                header.strAreaName = strAreaName;

                                                BoundBlock2d bb = new BoundBlock2d(corner2, corner1);
                                                header.pt3dHeader = new Point3d(bb.BasePoint.X + (bb.Direction1.X / 2), bb.BasePoint.Y + (bb.Direction2.Y / 2), 0);

                                                listHeader.Add(header);
                                            }
                                        }
                                        else // Attribution 블럭은 Bounds가 항상 null임 그래서 따로 처리함
                                        {
                                            var br = tmpBlockRef.Position;
                                            Point2d ptWorkBox = new Point2d(br.X, br.Y);
                                            // Without extents, only the insertion point is tested,
                                            // and it becomes the header point with its own Z kept.
                                            if (Area.bb2d.Contains(ptWorkBox))
                                            {
                                                st_HEADER header;
                                                header = new st_HEADER();

                                                header.strAreaName = strAreaName;
                                                header.pt3dHeader = br;

                                                listHeader.Add(header);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    // Check for an Exception and report it to the user.
                    ed.WriteMessage("\nException: " + ex.Message);
                }
            }

            // Headers gathered before an exception are still counted and left in listHeader.
            var cnt = listHeader.Count;

            // The count covers circles and blocks together, including headers found through a
            // template rather than picked directly.
            Application.ShowAlertDialog(cnt.ToString() + "개의 헤드가 선택 되었습니다.");
        }

        // 버팀대 블럭, 배관 선택심볼을 하나 선택하고, 해당 블럭의 위치를 3D 포지션으로 반환함
        public string GetSelectedObjectPosition(e_BLOCK_TYPE eBlockType, out Point3d pt3d)
        {
            // Lets the user pick objects and returns the name of the last selected block reference
            // whose layer contains the fragment chosen by eBlockType, with that block's insertion
            // point in pt3d. Returns an empty name and leaves pt3d at the origin when no document
            // is open or the selection is cancelled.
            pt3d = new Point3d(0, 0, 0);
            string strBlockName = "";
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return strBlockName;

            Editor ed = doc.Editor;

            doc.Window.Focus();

            string strSelLayerName = "";
            string strMessage = "";
            // The layer fragment and warning text depend on the block type. The fragment is
            // matched anywhere inside the layer name, not only as a prefix.
            if (eBlockType == e_BLOCK_TYPE.brace)
            {
                strSelLayerName = "버팀대_";
                strMessage = "버팀대가 아닙니다!";
                ed.WriteMessage("수정할 버팀대를 선택하세요!");
            }
            else if(eBlockType == e_BLOCK_TYPE.selLineSymbol)
            {
                strSelLayerName = "선택 심볼";
                strMessage = "배관 선택 심볼이 아닙니다!";
                ed.WriteMessage("이동할 곳의 화살표 블럭을 선택하세요!");
            }

            PromptSelectionResult psr = ed.GetSelection();
            if (psr.Status != PromptStatus.OK)
                return strBlockName;

            Database db = doc.Database;
            SelectionSet ss = psr.Value;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // 버팀대 선택만 에러 처리 루틴이 필요함 배관선은 없는게 정상임
                    if(psr.Status == PromptStatus.OK)
                    {
                        // Every selected object is checked in selection order, and a later block
                        // reference overwrites the name and position set by an earlier one.
                        foreach (SelectedObject selectedObject in psr.Value)
                        {
                            if (selectedObject == null)
                                continue;

                            Entity entity = tr.GetObject(selectedObject.ObjectId, OpenMode.ForRead) as Entity;
                            if (entity == null)
                                continue;

                            // A single object on a non-matching layer stops the loop and warns the
                            // user.
                            if (entity.Layer.IndexOf(strSelLayerName) < 0)
                            {
                                // 버팀대를 선택해야 되는데 버팀대가 아니라면 경고 메시지 출력
                                Application.ShowAlertDialog(strMessage);
                                // Returns the name gathered so far, so a block accepted before the
                                // mismatching object still leaves its name and position in the
                                // results.
                                return strBlockName;
                            }

                            BlockReference blockRef = entity as BlockReference;
                            // Objects on a matching layer that are not block references pass the
                            // layer check but set nothing.
                            if (blockRef != null)
                            {
                                pt3d = blockRef.Position;
                                strBlockName = blockRef.Name;
                            }
                        }
                    }
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    // Check for an Exception and report it to the user.
                    ed.WriteMessage("\nException: " + ex.Message);
                }
            }
            // After an exception, the name and position set before the failure are still returned.
            return strBlockName;
        }
    }
}
