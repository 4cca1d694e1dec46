/*
 * Builds geometry in the active ZwCAD drawing. One method draws a single polyline that traces a
 * four-corner outline and can add connector segments. Two others place or swap block references
 * whose definitions are copied in from a standard DWG file. The block methods lock the document,
 * read that file into a side database and clone the named definition into the active drawing in
 * one transaction, then edit the active database in a second transaction. The second step runs
 * only when the first got as far as the clone. ZwCAD exceptions are printed to the editor rather
 * than thrown, and two small helpers read an entity's bounding box and take a box's midpoint.
 */
using System;
using System.IO;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// The single error status that the extents catch absorbs by retrying; any other status is
        /// rethrown to the caller.
        /// </summary>
        private const ErrorStatus ExtentsErrorStatus = (ErrorStatus)30;

        /// <summary>
        /// Returns the entity's bounding box, or null when none can be obtained. Bounds is tried
        /// first, and only MText gets a second attempt: it is upgraded to write, its graphics are
        /// marked modified and GeometricExtents is read. The entity must be open through a
        /// transaction that allows UpgradeOpen.
        /// </summary>
        private Extents3d? GetEntityExtents(Entity ent)
        {
            Extents3d? extents;
            try
            {
                extents = ent.Bounds;

                if (extents != null)
                    return extents.Value;

                // When bounds are null, MText gets a forced graphics refresh before
                // GeometricExtents is read. Other entity types with null bounds return null.
                if (ent is MText mtext)
                {
                    if (!mtext.IsWriteEnabled)
                        mtext.UpgradeOpen();
                    mtext.RecordGraphicsModified(true);
                    return ent.GeometricExtents;
                }

                return null;
            }
            catch (ZwSoft.ZwCAD.Runtime.Exception ex)
            {
                // Only ExtentsErrorStatus is absorbed: Bounds is read once more and its value or
                // null is returned. Every other ZwCAD error propagates.
                if (ex.ErrorStatus != ExtentsErrorStatus)
                    throw;

                extents = ent.Bounds;

                if (extents != null)
                    return extents.Value;

                return null;
            }
        }

        private Point3d GetCenter(Extents3d ext)
        {
            // Takes the midpoint of each axis separately; for example, min (0,0,0) and max
            // (10,4,2) give (5,2,1).
            Point3d center = new Point3d(((ext.MinPoint.X + ext.MaxPoint.X) / 2.0),
                                            ((ext.MinPoint.Y + ext.MaxPoint.Y) / 2.0),
                                            ((ext.MinPoint.Z + ext.MaxPoint.Z) / 2.0));

            return center;
        }

        /// <summary>
        /// Appends one polyline to model space around ptCenter, reaching dLeftDist against dAngle
        /// and dRightDist along it, with dHeight as the distance to each corner; dAngle is in
        /// radians. When bUseConnect is set, extra segments run to the connect points. Nothing is
        /// added if there is no active document or model space cannot be opened. A ZwCAD exception
        /// also adds nothing, because Commit is then never reached and the disposed transaction
        /// rolls back.
        /// </summary>
        public void CreateSquare(Point3d ptCenter, double dLeftDist, double dRightDist, double dAngle, double dHeight, Point2d ptConnectStart, Point2d ptConnectEnd, Point2d ptConnectCenter,
                                    bool bUseConnect = false, int nConTypeIdx = 0, double dLineWidth = 1.0, string strLineType = "")
        {
            Document curDoc = Application.DocumentManager.MdiActiveDocument;
            if (curDoc == null)
                return;


            Editor ed = curDoc.Editor;
            Database database = curDoc.Database;

            // The document lock is held for the whole write so the active drawing can be modified
            // from this call.
            using (DocumentLock docLock = curDoc.LockDocument())
            {
                using (Transaction tr = database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt;
                        bt = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                        if (bt != null)
                        {
                            BlockTableRecord btr;
                            // Model space is opened for write because the polyline is appended to
                            // it.
                            btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                            if (btr != null)
                            {
                                using (Polyline objPoly = new Polyline())
                                {
                                    Point2d pt2dCenter = new Point2d(ptCenter.X, ptCenter.Y);

                                    // Angles round-trip through degrees so offsets can be added in
                                    // degrees. For dAngle = 0 this gives 180° toward the left end
                                    // point and then 270° and 90° for the two left corners. The
                                    // right side uses 0° and then 90° and -90°, so on each side
                                    // the two corners lie in opposite perpendicular directions
                                    // from their end point.
                                    double dRightAngle = Global.DegreeToRadian(Global.RadianToDegree(dAngle) + 180);
                                    Point2d pt2dLeft = Global.GetSettingPosition(dRightAngle, dLeftDist, pt2dCenter, e_BRACE_TERMINAL_POSITION.start);

                                    double dLeftAngle = Global.DegreeToRadian(Global.RadianToDegree(dRightAngle) + 90);
                                    Point2d pt2dLeftCenter = Global.GetSettingPosition(dLeftAngle, dHeight, pt2dLeft, e_BRACE_TERMINAL_POSITION.start);
                                    Point2d pt2dLeftClose = Global.GetSettingPosition(Global.DegreeToRadian(Global.RadianToDegree(dLeftAngle) - 180), dHeight, pt2dLeft, e_BRACE_TERMINAL_POSITION.start);

                                    // Converting to degrees and back yields dAngle again, up to
                                    // floating-point rounding.
                                    double dRightAngle2 = Global.DegreeToRadian(Global.RadianToDegree(dAngle));
                                    Point2d pt2dRight = Global.GetSettingPosition(dRightAngle2, dRightDist, pt2dCenter, e_BRACE_TERMINAL_POSITION.start);

                                    double dLeftAngle2 = Global.DegreeToRadian(Global.RadianToDegree(dRightAngle2) + 90);
                                    Point2d pt2dRightCenter = Global.GetSettingPosition(dLeftAngle2, dHeight, pt2dRight, e_BRACE_TERMINAL_POSITION.start);
                                    Point2d pt2dRightClose = Global.GetSettingPosition(Global.DegreeToRadian(Global.RadianToDegree(dLeftAngle2) - 180), dHeight, pt2dRight, e_BRACE_TERMINAL_POSITION.start);

                                    // Every vertex gets the same start and end width and a bulge
                                    // of 0, so all segments are straight and of constant width.
                                    double dStWidth = dLineWidth;
                                    double dEnWidth = dLineWidth;
                                    if (bUseConnect)
                                    {
                                        // Connection type 0 first draws the outline (vertices 0 to
                                        // 4, repeating the first corner to close it). It then goes
                                        // out to ptConnectStart and back to the first left corner,
                                        // runs diagonally to the right closing corner, and
                                        // continues on to ptConnectEnd, all in the same polyline.
                                        if (nConTypeIdx == 0)
                                        {
                                            objPoly.AddVertexAt(0, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(1, pt2dLeftClose, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(2, pt2dRightCenter, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(3, pt2dRightClose, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(4, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(5, ptConnectStart, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(6, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(7, pt2dRightClose, 0, dStWidth, dEnWidth);
                                            objPoly.AddVertexAt(8, ptConnectEnd, 0, dStWidth, dEnWidth);
                                        }
                                        else
                                        {
                                            // Any other type picks the side nearer ptConnectCenter
                                            // by horizontal distance, truncated to whole units.
                                            // For example, connect X 3, left corner X -10 and
                                            // right corner X 20 give 13 and 17, so the left branch
                                            // runs. Differences below 1 truncate to 0, and ties go
                                            // left.
                                            int nLeft = (int)Math.Abs(ptConnectCenter.X - pt2dLeftCenter.X);
                                            int nRight = (int)Math.Abs(ptConnectCenter.X - pt2dRightClose.X);
                                            if (nLeft <= nRight)
                                            {
                                                // The outline starts and ends at the left corner, so
                                                // the tail segment to ptConnectCenter leaves from
                                                // the left side.
                                                objPoly.AddVertexAt(0, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(1, pt2dLeftClose, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(2, pt2dRightCenter, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(3, pt2dRightClose, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(4, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(5, ptConnectCenter, 0, dStWidth, dEnWidth);
                                            }
                                            else
                                            {
                                                // The same outline, rotated to start and end at the
                                                // right closing corner, so the tail to
                                                // ptConnectCenter leaves from the right side.
                                                objPoly.AddVertexAt(0, pt2dRightClose, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(1, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(2, pt2dLeftClose, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(3, pt2dRightCenter, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(4, pt2dRightClose, 0, dStWidth, dEnWidth);
                                                objPoly.AddVertexAt(5, ptConnectCenter, 0, dStWidth, dEnWidth);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a connection, only the five-vertex outline is
                                        // drawn, closed by repeating the first corner rather than
                                        // by setting Closed.
                                        objPoly.AddVertexAt(0, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                        objPoly.AddVertexAt(1, pt2dLeftClose, 0, dStWidth, dEnWidth);
                                        objPoly.AddVertexAt(2, pt2dRightCenter, 0, dStWidth, dEnWidth);
                                        objPoly.AddVertexAt(3, pt2dRightClose, 0, dStWidth, dEnWidth);
                                        objPoly.AddVertexAt(4, pt2dLeftCenter, 0, dStWidth, dEnWidth);
                                    }

                                    // An empty strLineType means Constants.strLineTypeByLayer. If
                                    // the name already exists, it also becomes the drawing's
                                    // current linetype (Celtype), a side effect beyond this
                                    // polyline. Otherwise it is loaded from acad.lin and Celtype
                                    // is left unchanged. A ZwCAD exception from loading lands in
                                    // the catch and discards the polyline.
                                    LinetypeTable objLinetb;
                                    objLinetb = tr.GetObject(database.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                                    if (objLinetb != null)
                                    {
                                        if (strLineType != "")
                                        {
                                            if (objLinetb.Has(strLineType) == true)
                                                database.Celtype = objLinetb[strLineType];
                                            else
                                                database.LoadLineTypeFile(strLineType, "acad.lin");

                                            objPoly.Linetype = strLineType;
                                        }
                                        else
                                        {
                                            if (objLinetb.Has(Constants.strLineTypeByLayer) == true)
                                                database.Celtype = objLinetb[Constants.strLineTypeByLayer];
                                            else
                                                database.LoadLineTypeFile(Constants.strLineTypeByLayer, "acad.lin");

                                            objPoly.Linetype = Constants.strLineTypeByLayer;
                                        }
                                        
                                        // The linetype scale comes from the shared
                                        // Global.dInfluZoneLineScale, not from a parameter.
                                        objPoly.LinetypeScale = Global.dInfluZoneLineScale;
                                        btr.AppendEntity(objPoly);
                                        tr.AddNewlyCreatedDBObject(objPoly, true);
                                    }
                                    else
                                    {
                                        // Without a readable linetype table, the name is loaded
                                        // from acad.lin unconditionally before it is assigned.
                                        if (strLineType != "")
                                        {
                                            database.LoadLineTypeFile(strLineType, "acad.lin");
                                            objPoly.Linetype = strLineType;
                                        }
                                        else
                                        {
                                            database.LoadLineTypeFile(Constants.strLineTypeByLayer, "acad.lin");
                                            objPoly.Linetype = Constants.strLineTypeByLayer;
                                        }

                                        objPoly.LinetypeScale = Global.dInfluZoneLineScale;

                                        btr.AppendEntity(objPoly);
                                        tr.AddNewlyCreatedDBObject(objPoly, true);
                                    }
                                }
                                

                                // Commit runs only after the polyline is appended, so any earlier
                                // exit leaves the drawing unchanged.
                                tr.Commit();
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                    {
                        // Only ZwCAD exceptions are caught and printed; other exception types
                        // propagate out of the method.
                        ed.WriteMessage("\nException: " + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the first model-space reference to strBlockName found at pt3dBlock with a
        /// reference to strNewBlockName, keeping its position, rotation and scale; the new
        /// definition is cloned from the standard DWG first. Returns true only when a reference was
        /// swapped. False covers no active document, a definition missing from either drawing, no
        /// match at that point, or a ZwCAD exception. strLayerName defaults to strNewBlockName.
        /// </summary>
        public bool ChangeBlock(string strBlockName, string strNewBlockName, Point3d pt3dBlock, string strLayerName = "")
        {
            bool bWork = false;

            Document curDoc = Application.DocumentManager.MdiActiveDocument;
            if (curDoc == null)
                return bWork;

            // Global.nBraceVer selects the source file: 1 uses Constants.strStandardFilePath, and
            // any other value uses the old standard file.
            string strFilePath = Constants.strStandardOldFilePath;
            if (Global.nBraceVer == 1)
                strFilePath = Constants.strStandardFilePath;

            Editor ed = curDoc.Editor;
            Database database = curDoc.Database;

            if (strLayerName == "")
                strLayerName = strNewBlockName;
            
            using (DocumentLock docLock = curDoc.LockDocument())
            {
                // This side database has no default objects and is used only to read the standard
                // file; it is disposed when the using block ends.
                using (Database newDb = new Database(false, true))
                {
                    // The file is opened for shared reading. An exception thrown here is outside
                    // every try block, so it leaves the method.
                    newDb.ReadDwgFile(strFilePath, FileShare.Read, true, null);

                    // Stays null unless the new block exists in the source file, and the second
                    // transaction is skipped when it is null. It is set before the clone, so a
                    // clone that throws still lets the second phase run; there,
                    // Has(strNewBlockName) guards the rest.
                    ObjectIdCollection objsToClone = null;
                    using (Transaction tr = newDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            BlockTable bt;
                            bt = tr.GetObject(newDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                            if (bt != null && bt.Has(strNewBlockName))
                            {
                                objsToClone = new ObjectIdCollection();
                                objsToClone.Add(bt[strNewBlockName]);

                                IdMapping idMap = new IdMapping();
                                // DuplicateRecordCloning.Ignore keeps any definition of the same
                                // name already in the active drawing, so the file's version does
                                // not replace it.
                                newDb.WblockCloneObjects(objsToClone, database.BlockTableId, idMap, DuplicateRecordCloning.Ignore, false);

                                tr.Commit();
                            }
                        }
                        catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                        {
                            ed.WriteMessage("\nException: " + ex.Message);
                            tr.Abort();
                        }
                    }

                    if (objsToClone != null)
                    {
                        using (Transaction tr = database.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                BlockTable bt;
                                bt = tr.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if (bt != null)
                                {
                                    // Both the old definition (to find references) and the new one
                                    // (to insert) must be present. Otherwise the transaction ends
                                    // uncommitted and false is returned.
                                    if (bt.Has(strBlockName) == true && bt.Has(strNewBlockName) == true)
                                    {
                                        ObjectId createdBlock = bt[strNewBlockName];

                                        LayerTable lt = tr.GetObject(database.LayerTableId, OpenMode.ForRead) as LayerTable;
                                        if (lt != null)
                                        {
                                            // If the layer exists, it is turned on and made
                                            // current; a missing layer is skipped silently.
                                            if (lt.Has(strLayerName))
                                            {
                                                LayerTableRecord ltr = tr.GetObject(lt[strLayerName], OpenMode.ForWrite) as LayerTableRecord;
                                                if (ltr != null)
                                                {
                                                    ltr.IsOff = false;
                                                    database.Clayer = lt[strLayerName];
                                                }
                                            }
                                        }

                                        // Searches model space only, regardless of which space is
                                        // current.
                                        ObjectId defBTrId = SymbolUtilityServices.GetBlockModelSpaceId(database);

                                        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(defBTrId, OpenMode.ForWrite);
                                        if (btr != null)
                                        {
                                            foreach (ObjectId id in btr)
                                            {
                                                Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                                                if (ent is BlockReference)
                                                {
                                                    BlockReference blockRef = ent as BlockReference;
                                                    BlockTableRecord blockName = tr.GetObject(blockRef.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;

                                                    // Name matching ignores case. The position must lie
                                                    // within a distance of 0.001, so an insert at
                                                    // (10.0005, 5, 0) matches (10, 5, 0).
                                                    if (blockName.Name.Equals(strBlockName, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        if (blockRef.Position.IsEqualTo(pt3dBlock, new Tolerance(0.001, 0.001)))
                                                        {
                                                            // Position, rotation and scale are read before the
                                                            // erase. The old reference's layer and any attribute
                                                            // values are not given to the new one.
                                                            Point3d ptInsert = blockRef.Position;
                                                            double dAngle = blockRef.Rotation;
                                                            Scale3d sclRatio = blockRef.ScaleFactors;
                                                            blockRef.UpgradeOpen();
                                                            blockRef.Erase();

                                                            using (BlockReference blk = new BlockReference(ptInsert, createdBlock))
                                                            {
                                                                blk.Rotation = dAngle;
                                                                blk.ScaleFactors = sclRatio;

                                                                btr.AppendEntity(blk);
                                                                tr.AddNewlyCreatedDBObject(blk, true);
                                                                bWork = true;
                                                                // Stops after the first match, so at most one
                                                                // reference is replaced per call, even if several
                                                                // sit at the same point. Breaking also ends the
                                                                // enumeration of model space right after it was
                                                                // modified.
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // Commits even when no reference matched, so the layer
                                            // change is kept either way.
                                            tr.Commit();
                                        }
                                    }
                                }
                            }
                            catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                            {
                                ed.WriteMessage("\nException: " + ex.Message);
                            }
                        }
                    }                    
                }
            }

            return bWork;
        }

        /// <summary>
        /// Clones strBlockName from the standard DWG into the active drawing, inserts one reference
        /// at pt in the current space and returns its 2D extents. dAngle is the rotation in
        /// radians. dScale is applied uniformly only when greater than 0, so the default 0 leaves
        /// the scale untouched. A freshly constructed BoundBlock2d is returned when nothing is
        /// inserted, and strLayerName defaults to the block name.
        /// </summary>
        public BoundBlock2d InsertBlock(string strBlockName, Point3d pt, double dAngle = 0, double dScale = 0, string strLayerName = "")
        {
            BoundBlock2d bnd = new BoundBlock2d();

            Document curDoc = Application.DocumentManager.MdiActiveDocument;
            if (curDoc == null)
                return bnd;
            
            string strFilePath = Constants.strStandardOldFilePath;
            if (Global.nBraceVer == 1)
                strFilePath = Constants.strStandardFilePath;

            Database curDb = curDoc.Database;

            Editor ed = curDoc.Editor;
            if (strLayerName == "")
                strLayerName = strBlockName;

            using (DocumentLock docLock = curDoc.LockDocument())
            {
                using (Database newDb = new Database(false, true))
                {
                    // A missing or unreadable file throws here, outside the try blocks, so the
                    // exception leaves the method.
                    newDb.ReadDwgFile(strFilePath, FileShare.Read, true, null);

                    ObjectIdCollection objsToClone = null;
                    using (Transaction tr = newDb.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            BlockTable bt;
                            bt = tr.GetObject(newDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                            // A null block table ends the read-only transaction and leaves
                            // objsToClone null, so nothing is inserted.
                            if (bt == null)
                            {
                                tr.Commit();
                            }
                            else
                            {
                                if (bt.Has(strBlockName))
                                {
                                    objsToClone = new ObjectIdCollection();
                                    objsToClone.Add(bt[strBlockName]);

                                    IdMapping idMap = new IdMapping();
                                    // As in ChangeBlock, Ignore keeps any same-named definition
                                    // already in the active drawing, and that one is the one
                                    // inserted.
                                    newDb.WblockCloneObjects(objsToClone, curDb.BlockTableId, idMap, DuplicateRecordCloning.Ignore, false);

                                    tr.Commit();
                                }
                            }
                        }
                        catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                        {
                            ed.WriteMessage("\nException: " + ex.Message);
                            tr.Abort();
                        }
                    }

                    if (objsToClone != null)
                    {
                        using (Transaction tr = curDb.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                LayerTable lt = tr.GetObject(curDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                                if (lt != null)
                                {
                                    // An existing layer becomes current but, unlike in
                                    // ChangeBlock, is not turned on; a missing layer is skipped.
                                    if (lt.Has(strLayerName))
                                    {
                                        curDb.Clayer = lt[strLayerName];
                                    }
                                }

                                BlockTable bt;
                                bt = tr.GetObject(curDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                                if (bt == null)
                                    tr.Commit();
                                else
                                {
                                    // If the definition did not arrive, the transaction is
                                    // disposed uncommitted and the unset bounds are returned.
                                    if (bt.Has(strBlockName))
                                    {
                                        ObjectId createdBlock = bt[strBlockName];

                                        using (BlockReference blk = new BlockReference(pt, createdBlock))
                                        {
                                            // CurrentSpaceId targets whichever space is active,
                                            // model space or a layout, unlike ChangeBlock's
                                            // model-space search.
                                            BlockTableRecord btr = (BlockTableRecord)tr.GetObject(curDb.CurrentSpaceId, OpenMode.ForWrite);
                                            if (btr != null)
                                            {
                                                blk.Rotation = dAngle;
                                                if (dScale > 0)
                                                    blk.ScaleFactors = new Scale3d(dScale);

                                                btr.AppendEntity(blk);
                                                tr.AddNewlyCreatedDBObject(blk, true);

                                                // Extents are read after the reference is in the
                                                // database, and Z is dropped; for example, extents
                                                // (0,0,0)-(5,3,0) become bounds (0,0)-(5,3).
                                                Extents3d ext = blk.GeometricExtents;
                                                Point2d pt2dMin = new Point2d(ext.MinPoint.X, ext.MinPoint.Y);
                                                Point2d pt2dMax = new Point2d(ext.MaxPoint.X, ext.MaxPoint.Y);

                                                bnd = new BoundBlock2d(pt2dMin, pt2dMax);
                                            }
                                        }

                                        tr.Commit();
                                    }
                                }

                            }
                            catch (ZwSoft.ZwCAD.Runtime.Exception ex)
                            {
                                ed.WriteMessage("\nException: " + ex.Message);
                                // Abort discards any insertion made in this transaction, and the
                                // message is shown on the command line.
                                tr.Abort();
                            }
                        }
                    }
                }
            }

            return bnd;
        }
    }
}
