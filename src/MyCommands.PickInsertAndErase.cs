/*
 * Inserts and removes drawing content in the active ZwCAD document. InsertBlockPickPoint asks the
 * user for a point, copies a named block definition from a standard drawing file into the current
 * drawing and places one reference there. It returns the picked point and the reference's 2D
 * extents, which a caller can later pass to DeleteLegendBlockMText. Each erase method locks the
 * document, opens one transaction and returns quietly when the layer is missing or locked; it then
 * erases model-space entities by layer alone, by layer plus area box, or MText inside a box, while
 * DeleteBlockOnLayer erases a block reference by name and exact position.
 * GetDetailViewBlockBottomPoint only reads: it finds the lowest qualifying block reference inside
 * a box and returns a point below it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.GraphicsInterface;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;

using Elletro;

namespace Elletro 
{
    public partial class MyCommands
    {
        /// <summary>
        /// Returns the picked point on success and (0,0,0) on every early exit: no active document,
        /// a cancelled prompt, a pick outside the named area, or a block that can't be found or
        /// placed. In those cases bb2d stays a default BoundBlock2d, so callers should test the
        /// result before using the box. When strAreaName is non-empty, dicArea must contain that
        /// key.
        /// </summary>
        public Point3d InsertBlockPickPoint(string strBlockName, out BoundBlock2d bb2d, double dScale = 0, Dictionary<String, st_AREA> dicArea = null, string strAreaName = "", string strLayerName = "")
        {
            Point3d ptInsert = new Point3d(0, 0, 0);

            // Assigned up front because an out parameter must be set on every path, including the
            // early returns.
            bb2d = new BoundBlock2d();
            
            Document acadDoc = Application.DocumentManager.MdiActiveDocument;
            
            if (acadDoc == null) return ptInsert;

            // The old standard drawing path is the default; only Global.nBraceVer equal to 1
            // switches to the other path, and any other value keeps the old one.
            string strStdDwgName = Constants.strStandardOldFilePath;
            if (Global.nBraceVer == 1) strStdDwgName = Constants.strStandardFilePath;
            
            Database acadDB = acadDoc.Database;
            Editor acadEdit = acadDoc.Editor;

            PromptPointResult prPointRes = null;
            // The drawing window gets focus before the prompt so the user can pick the point there
            // straight away.
            acadDoc.Window.Focus();

            // Gridlayer의 경우 strBlockName과 strLayerName이 다릅니다..
            // 내용을 보면 ZB31-01L8 과 GRIDLAYER라고 입력되어 있습니다..
            if (strLayerName == "") strLayerName = strBlockName;

            PromptPointOptions prPointOpts = new PromptPointOptions("Pick insertion point of Block: \n");
            prPointRes = acadEdit.GetPoint(prPointOpts);
            // Escape or any other non-OK status ends the method before the document is locked or
            // the standard drawing is opened.
            if (prPointRes.Status != PromptStatus.OK) return ptInsert;

            // 배치될 지역 검사.
            // 해당 지역에 포함되지 않으면 진행할 수 없다.. 무조건 해당 지역에..!!
            if(strAreaName != "")
            {
                // Looked up by key, so a name absent from dicArea throws KeyNotFoundException
                // instead of returning origin. Only the X and Y of the pick are tested against the
                // area box.
                st_AREA stArea = dicArea[strAreaName];
                Point2d pt = new Point2d(prPointRes.Value.X, prPointRes.Value.Y);
                if (stArea.bb2d.Contains(pt) == false)
                {
                    System.Windows.Forms.MessageBox.Show("해당구역 범례표는 구역내에 위치해야 합니다!", Constants.strProgramName);
                    return ptInsert;
                }
            }

            // The lock is held while the current drawing's block table, current layer and current
            // space are written, and it lasts until both transactions finish.
            using (acadDoc.LockDocument())
            {
                ObjectIdCollection ids = null;

                // An in-memory Database with no document attached. It serves only as the source of
                // the block definition and is disposed right after cloning.
                using (Database sourceDb = new Database(false, true))
                {
                    // FileShare.Read lets the standard drawing be read while others have it open.
                    // This call sits outside the try below, so its exceptions go to the caller.
                    sourceDb.ReadDwgFile(strStdDwgName, FileShare.Read, true, null);

                    using (Transaction tr = sourceDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // 1. source drawing(stddwg)를 block table에서 strBlockName에 해당하는 block id를 얻는다...
                            BlockTable bt = tr.GetObject(sourceDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                            // When the block name is absent from the standard drawing, ids stays
                            // null, the placement step is skipped and the method returns origin.
                            if (bt != null && bt.Has(strBlockName) == true) // The block found in the given Block Table or not
                            {
                                ids = new ObjectIdCollection();
                                ObjectId originalObjId = bt[strBlockName];// the object id of existing visible block
                                ids.Add(originalObjId);

                                // 얻은 block id를 현재문서로 복사하면.. 
                                IdMapping mapping = new IdMapping();
                                // With DuplicateRecordCloning.Replace, a definition of the same
                                // name already in the current drawing is overwritten by the one
                                // from the standard drawing.
                                sourceDb.WblockCloneObjects(ids, acadDB.BlockTableId, mapping, DuplicateRecordCloning.Replace, false);

                                tr.Commit();
                            }
                        }
                        catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                        {
                            // Errors in this stage go to a message box. ids may already be
                            // non-null if the cloning itself failed, in which case step two still
                            // runs and relies on its own Has check.
                            System.Windows.MessageBox.Show("\nException: " + ex.Message, Constants.strProgramName);
                            tr.Abort();
                        }
                    }
                } // end of using
                
                // 2. 복사된 블럭레퍼런스를 화면에 배치시킨다..
                if (ids != null)
                {
                    // A separate transaction on the current drawing, started only after the source
                    // database has been disposed.
                    using (Transaction newTr = acadDB.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // 레이어를 설정한다..
                            LayerTable lt = newTr.GetObject(acadDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                            if (lt != null && lt.Has(strLayerName) == true)
                            {
                                // Changing Clayer leaves that layer current after the method
                                // returns. A missing layer leaves the current layer as it was.
                                acadDB.Clayer = lt[strLayerName];
                            }

                            // 마지막으로 화면 배치
                            BlockTable bt = newTr.GetObject(acadDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                            // The current drawing is checked again because ids can be set even
                            // when the clone failed.
                            if(bt != null && bt.Has(strBlockName) == true)
                            {
                                ObjectId blockId = bt[strBlockName];
                                using(BlockReference bRef = new BlockReference(prPointRes.Value, blockId))
                                {
                                    // CurrentSpaceId is the space the user is working in, so the
                                    // reference lands there rather than always in model space.
                                    BlockTableRecord currentRecord = newTr.GetObject(acadDB.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                                    if(currentRecord != null)
                                    {
                                        // Zero or a negative dScale keeps the default scale. For
                                        // example, 2.5 gives uniform X, Y and Z factors of 2.5.
                                        if(dScale > 0.0d)
                                        {
                                            bRef.ScaleFactors = new Scale3d(dScale);
                                        }

                                        currentRecord.AppendEntity(bRef);
                                        // The reference is appended and registered with the
                                        // transaction before its extents are read below.
                                        newTr.AddNewlyCreatedDBObject(bRef, true);

                                        // The return value is set only once the reference is in
                                        // the drawing, so origin still means nothing was placed.
                                        ptInsert = prPointRes.Value;

                                        // 블럭의 최소최대점을 구하자..
                                        // 동량표 삽입 위치에 따라 삭제할 블럭선과 문자의 범위를 정한다..
                                        Extents3d ext = bRef.GeometricExtents;
                                        Point2d pt1 = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);
                                        Point2d pt2 = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
                                        // Only X and Y of the extents are kept. For example,
                                        // extents (10,5,0)-(40,25,0) give a box with corners
                                        // (10,5) and (40,25), which can later mark the area whose
                                        // MText is cleared.
                                        bb2d = new BoundBlock2d(pt1, pt2);
                                    }
                                }

                                // Commit is reached only when the block exists in the current
                                // drawing; otherwise the transaction is disposed uncommitted.
                                newTr.Commit();
                            }
                        }
                        catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                        {
                            // Only ZwCAD runtime exceptions are caught here; other exception types
                            // propagate to the caller.
                            System.Windows.MessageBox.Show("\nException: " + ex.Message, Constants.strProgramName);
                            newTr.Abort();
                        }
                    }
                }
            }
        
            return ptInsert;
        }

        /// <summary>
        /// Erases model-space MText on strLayerName whose whole extent lies inside areabb2d.
        /// Nothing is erased, and no message is shown, when there is no document or the layer is
        /// missing or locked.
        /// </summary>
        public void DeleteLegendBlockMText(BoundBlock2d areabb2d, string strLayerName)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;
            
            Editor acDEd = acDoc.Editor;
            Database acDB = acDoc.Database;

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDB.TransactionManager.StartTransaction())
                { 
                    try
                    {
                        LayerTable lt = tr.GetObject(acDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                        // Layer existence and lock state are checked first, since entities on a
                        // locked layer can't be erased.
                        if (lt != null && lt.Has(strLayerName))
                        {
                            LayerTableRecord ltr = tr.GetObject(lt[strLayerName], OpenMode.ForRead) as LayerTableRecord;
                            if(ltr != null && ltr.IsLocked == false) // 레이어가 있고 열려 있다면..
                            {
                                BlockTable bt = tr.GetObject(acDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if (bt != null)
                                {
                                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                                    if(btr != null)
                                    {
                                        // Walks every entity in model space; entities in
                                        // paper-space layouts are not examined.
                                        foreach (ObjectId entid in btr)
                                        {
                                            Entity ent = tr.GetObject(entid, OpenMode.ForRead) as Entity;
                                            // The layer match is exact string equality on the
                                            // entity's layer name.
                                            if (ent != null && ent.Layer == strLayerName)
                                            {
                                                // MText일 경우에만 검사한다.. Text가 아니라 MText이다..
                                                if (ent is MText)
                                                {
                                                    // Entities without bounds are skipped before
                                                    // GeometricExtents is read.
                                                    if (ent.Bounds != null)
                                                    {
                                                        Extents3d ext = ent.GeometricExtents;
                                                        Point2d maxpt = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
                                                        // Both corners must be inside. With a box
                                                        // (0,0)-(100,100), MText spanning (10,10)-(60,20) is
                                                        // erased, while MText spanning (90,10)-(120,20) is
                                                        // kept because its max corner lies outside.
                                                        Point2d minpt = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);

                                                        // MText 문자의 영역이 박스로 그린 영역에 포함될 때만 작업하자..
                                                        if (areabb2d.Contains(maxpt) == true && areabb2d.Contains(minpt) == true)
                                                        {
                                                            // 즉 해당 레이어의 MText만 지운다..
                                                            ent.UpgradeOpen();
                                                            ent.Erase();
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // One Commit covers all erasures. An exception part-way
                                        // leaves the transaction uncommitted, so none of the
                                        // erasures take effect.
                                        tr.Commit();
                                    }
                                }
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        // Failures are written to the command line rather than shown in a dialog.
                        acDEd.WriteMessage("\nException: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Erases at most one reference to block strBlockName whose insertion point equals ptPos.
        /// strLayerName only requires that layer to exist and be unlocked; the reference's own
        /// layer is not compared.
        /// </summary>
        public void DeleteBlockOnLayer(string strBlockName, string strLayerName, Point3d ptPos)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;

            Editor acDEd = acDoc.Editor;
            Database acDB = acDoc.Database;

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable lt = tr.GetObject(acDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (lt != null && lt.Has(strLayerName))
                        {
                            LayerTableRecord ltr = tr.GetObject(lt[strLayerName], OpenMode.ForRead) as LayerTableRecord;
                            if (ltr != null && ltr.IsLocked == false) // 레이어가 있고 열려 있다면..
                            {
                                BlockTable bt = tr.GetObject(acDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if (bt != null)
                                {
                                    if (bt.Has(strBlockName))
                                    {
                                        ObjectId blockId = bt[strBlockName];
                                        BlockTableRecord btr = tr.GetObject(blockId, OpenMode.ForRead) as BlockTableRecord;
                                        if (btr != null)
                                        {
                                            // Gathers references to the definition from any space,
                                            // not only model space.
                                            ObjectIdCollection objids = btr.GetBlockReferenceIds(false, true);
                                            foreach (ObjectId objid in objids)
                                            {
                                                BlockReference br2 = tr.GetObject(objid, OpenMode.ForRead) as BlockReference;
                                                if(br2 != null)
                                                {
                                                    Point3d pos = br2.Position;
                                                    // IsEqualTo uses the default geometric tolerance, so
                                                    // a tiny rounding difference still matches. X, Y and
                                                    // Z all take part in the comparison.
                                                    if(ptPos.IsEqualTo(pos) == true)
                                                    {
                                                        // 찾은 객체를 지운다..
                                                        Entity ent = tr.GetObject(objid, OpenMode.ForRead) as Entity;
                                                        if (ent != null)
                                                        {
                                                            ent.UpgradeOpen();
                                                            ent.Erase();
                                                            // The loop stops after the first match, so several
                                                            // references stacked at the same point need repeated
                                                            // calls.
                                                            break;
                                                        }
                                                    }
                                                }                                                
                                            }
                                        }
                                    }
                                }

                                // Committed whenever the layer is usable, even if no reference
                                // matched.
                                tr.Commit();
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        acDEd.WriteMessage("\nException: " + ex.Message);
                    }
                }
            }
            
        }

        /// <summary>
        /// Erases every model-space entity on strLayerName, whatever its position or type, provided
        /// the layer exists and is unlocked.
        /// </summary>
        public void DeleteEntitiesOnLayer(string strLayerName)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;

            Editor acDEd = acDoc.Editor;
            Database acDB = acDoc.Database;

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable lt = tr.GetObject(acDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (lt != null && lt.Has(strLayerName))
                        {
                            LayerTableRecord ltr = tr.GetObject(lt[strLayerName], OpenMode.ForRead) as LayerTableRecord;
                            if (ltr != null && ltr.IsLocked == false) // 레이어가 있고 열려 있다면..
                            {
                                BlockTable bt = tr.GetObject(acDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if (bt != null)
                                {
                                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                                    if (btr != null)
                                    {
                                        foreach (ObjectId entid in btr)
                                        {
                                            Entity ent = tr.GetObject(entid, OpenMode.ForRead) as Entity;
                                            if (ent != null && ent.Layer == strLayerName)
                                            {
                                                // 즉 해당 레이어의 객체를 지운다..
                                                ent.UpgradeOpen();
                                                ent.Erase();
                                            }
                                        }

                                        tr.Commit();
                                    }
                                }
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        acDEd.WriteMessage("\nException: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Like the overload above, but entities not wholly inside the named area's box are kept.
        /// An area name missing from dicArea returns without doing anything, and dicArea itself
        /// must not be null.
        /// </summary>
        public void DeleteEntitiesOnLayer(Dictionary<String, st_AREA> dicArea, 
                                            string strAreaName, string strLayerName)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null || (dicArea.ContainsKey(strAreaName) == false)) return;
            st_AREA stArea = dicArea[strAreaName];

            Editor acDEd = acDoc.Editor;
            Database acDB = acDoc.Database;

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable lt = tr.GetObject(acDB.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (lt != null && lt.Has(strLayerName))
                        {
                            LayerTableRecord ltr = tr.GetObject(lt[strLayerName], OpenMode.ForRead) as LayerTableRecord;
                            if (ltr != null && ltr.IsLocked == false) // 레이어가 있고 열려 있다면..
                            {
                                BlockTable bt = tr.GetObject(acDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if (bt != null)
                                {
                                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                                    if (btr != null)
                                    {
                                        foreach (ObjectId entid in btr)
                                        {
                                            Entity ent = tr.GetObject(entid, OpenMode.ForRead) as Entity;
                                            if (ent != null && ent.Layer == strLayerName)
                                            {
                                                // Bounds is nullable, so entities with no extents
                                                // are never erased by this overload.
                                                if(ent.Bounds != null)
                                                {
                                                    // Reads Bounds rather than GeometricExtents, and,
                                                    // unlike DeleteLegendBlockMText, tests every entity
                                                    // type.
                                                    Extents3d ext = (Extents3d)ent.Bounds;
                                                    Point2d maxpt = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
                                                    // For example, with an area box (0,0)-(500,300), a
                                                    // line from (100,100) to (600,100) has its max
                                                    // corner at (600,100), outside the box, so it
                                                    // survives.
                                                    Point2d minpt = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);

                                                    // 해당 영역에 있을 때만 대상으로 작업한다..
                                                    if (stArea.bb2d.Contains(maxpt) == true && stArea.bb2d.Contains(minpt) == true)
                                                    {
                                                        // 해당 레이어의 객체를 지운다..
                                                        ent.UpgradeOpen();
                                                        ent.Erase();
                                                    }
                                                }
                                            }
                                        }

                                        tr.Commit();
                                    }
                                }
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        acDEd.WriteMessage("\nException: " + ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Searches model-space block references on the detail view and note layer without changing
        /// anything. Returns null when there is no document, no qualifying reference, or an error
        /// before the first match; otherwise returns a point below the lowest qualifying reference.
        /// </summary>
        public Point3d? GetDetailViewBlockBottomPoint(BoundBlock2d areabb2d)
        {
            Point3d? retval = null;
            Document acDoc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return retval;
            Database acDB = acDoc.Database;

            string strLayername = Constants.strLayerDetailViewAndNote;
            // No document lock and no Commit are used, since nothing is written; the transaction
            // ends when it is disposed.
            using (Transaction tr = acDB.TransactionManager.StartTransaction())
            {
                try
                {
                    Point3d? ptMin;
                    ptMin = null;
                    
                    BlockTable bt = tr.GetObject(acDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach(ObjectId id in ((BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead)))
                    {
                        // Casting through Entity to BlockReference turns other entity types into
                        // null, so they are skipped. References whose name contains 노트 are
                        // excluded as well.
                        BlockReference br = tr.GetObject(id, OpenMode.ForRead) as Entity as BlockReference;    
                        // 해당 레이어, Note블럭이 아닌 것중에서..
                        if (br != null && br.Layer == strLayername && br.Name.Contains("노트") == false)
                        {
                            // Inclusion in the box is judged by the insertion point alone, so a
                            // reference whose extents reach outside the box still counts.
                            Point3d pos = br.Position;
                            Point2d pt = new Point2d(pos.X, pos.Y);

                            // box영역에 포함되는 블럭에 대해서만 작업한다..
                            if(areabb2d.Contains(pt) == true)      
                            {
                                // Only a strictly smaller Y replaces the current minimum, so on a
                                // tie the reference met first keeps its place. For example, Y
                                // values 40, 10, 10 select the first reference at 10.
                                if (ptMin == null || ptMin?.Y > pos.Y) // Y 최소 값을 찾는다. 아무 것도 찾지 못한 것도 첫 번째로 포함..
                                {
                                    ptMin = pos;
                                  
                                    // 상세도 삽입 위치에 따라 새로 블럭을 그린다..  가로 중앙, 하단 2줄 위치//

                                    // 블럭의 최소최대점을 구하자..
                                    Extents3d ext = br.GeometricExtents;
                                    Point2d pt1 = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);
                                    Point2d pt2 = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);
                                    BoundBlock2d bb2d = new BoundBlock2d(pt1, pt2);
                                    
                                    double dPosX = br.Position.X;
                                    // The result keeps the reference's X and Z and lowers Y by the
                                    // length of bb2d.Direction2. For example, a reference at
                                    // (100,50,0) with a Direction2 length of 20 gives (100,30,0).
                                    double dPosY = br.Position.Y - bb2d.Direction2.Length;
                                    // Overwritten each time a new minimum is found, so only the
                                    // point derived from the final lowest reference is returned.
                                    retval = new Point3d(dPosX, dPosY, br.Position.Z);                                    
                                }
                            }
                        }
                    }
                    
                }
                catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                {
                    // Shown as an alert dialog; retval keeps whatever was found before the
                    // exception.
                    ZwSoft.ZwCAD.ApplicationServices.Application.ShowAlertDialog("Error:\n" + ex.Message);
                }
            }
            return retval;
        }
    }
}
