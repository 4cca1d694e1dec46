/*
 * Wraps common edits on the active ZwCAD document: creating, querying, recoloring, switching on or
 * off, making current and erasing layers, adding centered multiline text, importing a dimension
 * style from a standard drawing, regenerating the view and collecting preselected block
 * references. Most methods follow one pattern. They fetch the active document and return a default
 * value if there is none, lock it, and start a transaction. They open the needed table for read
 * and upgrade to write only when a change is made, then commit only on the success path. ZwCAD
 * runtime exceptions are caught and reported on the command line, or in an alert for the style
 * import, so callers get a default return value; other exception types propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Colors;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Internal;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwSoft.ZwCAD.PlottingServices;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// Adds a layer only when no layer of that name exists, and returns true only when it did
        /// so; an existing layer is left untouched and yields false. nColorIdx is an ACI color
        /// index, and 0 or less keeps the new record's default color, so CreateLayer("A", false, 1)
        /// makes a new layer that is off with color index 1.
        /// </summary>
        public bool CreateLayer(string strLayerName, bool bOn, int nColorIdx = 0)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            if (acDoc == null) return false;

            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            // Set to true only after Commit returns, so an exception thrown by Add or Commit
            // leaves the result false.
            bool bCreated = false;

            // Start a transaction
            using (acDoc.LockDocument())
            {
                // The document lock taken just above lets this transaction write even when called
                // from application context rather than from a command. The usings nest so the
                // transaction is disposed before the lock is released.
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            // Checking the name first keeps Add from receiving a duplicate; for an
                            // existing layer the transaction is disposed uncommitted, which
                            // changes nothing because nothing was written.
                            if(!acLyrTbl.Has(strLayerName))
                            {
                                    // Create our new layer table record...
                                    LayerTableRecord acLyrTblRec = new LayerTableRecord();

                                    // ... and set its properties
                                    if(nColorIdx > 0)
                                        acLyrTblRec.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)nColorIdx);
                                    acLyrTblRec.Name = strLayerName;

                                    // IsOff is the inverse of bOn, so bOn = false creates the
                                    // layer already hidden.
                                    acLyrTblRec.IsOff = !bOn;

                                    // Upgrade the Layer table for write
                                    acLyrTbl.UpgradeOpen();

                                    // Append the new layer to the Layer table and the transaction
                                    acLyrTbl.Add(acLyrTblRec);
                                    // Registers the new record with the transaction so it is
                                    // committed or discarded together with the table change.
                                    acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);

                                    // Commit the transaction
                                    acTrans.Commit();

                                    bCreated = true;
                            }

                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        // After an error the transaction is disposed without Commit, so no partial
                        // layer is left behind and bCreated stays false.
                        acEd.WriteMessage("\nException: " + es.Message);
                    }
                }
            }

            return bCreated;
        }

        /// <summary>
        /// Reports whether the layer exists and, through bIsOff, whether it is turned off. bIsOff
        /// stays false when the layer is missing, when there is no document and when an exception
        /// occurs, so read it only after a true return.
        /// </summary>
        public bool IsExistLayer(string strLayerName, out bool bIsOff)
        {
            // An out parameter must be assigned before every return, including the early return
            // when no document is open.
            bIsOff = false;

            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            if (acDoc == null) return false;

            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            bool bExist = false;

            // Start a transaction
            using (acDoc.LockDocument())
            {
                // Nothing here is opened for write and the transaction is never committed;
                // disposing it simply aborts the read.
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            if (acLyrTbl.Has(strLayerName))
                            {
                                bExist = true;

                                LayerTableRecord acLyrTblRec;
                                // The table indexer yields the record's ObjectId, which still has
                                // to be opened to read IsOff.
                                acLyrTblRec = acTrans.GetObject(acLyrTbl[strLayerName], OpenMode.ForRead) as LayerTableRecord;
                                if (acLyrTblRec != null)
                                {
                                    bIsOff = acLyrTblRec.IsOff;
                                }
                            }

                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        acEd.WriteMessage("\nException: " + es.Message);
                    }
                }
            }

            return bExist;
        }

        /// <summary>
        /// Same lookup without the off state; false covers a missing layer, a missing document and
        /// a caught runtime exception alike.
        /// </summary>
        public bool IsExistLayer(string strLayerName)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            if (acDoc == null) return false;

            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            bool bExist = false;

            // Start a transaction
            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            if (acLyrTbl.Has(strLayerName))
                            {
                                bExist = true;
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        acEd.WriteMessage("\nException: " + es.Message);
                    }
                }
            }

            return bExist;
        }

        /// <summary>
        /// Erases every model-space entity whose layer name equals strLayerName, then the layer
        /// record itself, all in one transaction. The return value is false for a missing document
        /// or a caught runtime exception. A missing or locked layer still returns true with nothing
        /// changed. Entities in paper space or inside block definitions are not scanned.
        /// </summary>
        public bool EraseLayer(string strLayerName)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            if (acDoc == null) return false;

            Database acCurDb = acDoc.Database;
            Editor acEd = acDoc.Editor;

            // Starts true and only the catch block clears it, which is why "nothing to erase"
            // still reports success.
            bool bRet = true;

            // Start a transaction
            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            if (acLyrTbl.Has(strLayerName))
                            {
                                LayerTableRecord acLyrTblRec;
                                acLyrTblRec = acTrans.GetObject(acLyrTbl[strLayerName], OpenMode.ForRead) as LayerTableRecord;
                                // A locked layer is skipped as a whole: neither its entities nor
                                // its record are erased.
                                if ((acLyrTblRec != null) && (!acLyrTblRec.IsLocked))
                                {
                                    BlockTable acBlkTbl;
                                    acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, OpenMode.ForRead) as BlockTable;
                                    if (acBlkTbl != null)
                                    {
                                        BlockTableRecord acModelSpace;
                                        acModelSpace = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                                        if(acModelSpace != null)
                                        {
                                            // Each entity is opened for read and upgraded only
                                            // when it matches. The match uses C# string equality,
                                            // which is exact and case-sensitive, so an entity on
                                            // "walls" is not erased when strLayerName is "Walls".
                                            foreach (ObjectId objId in acModelSpace)
                                            {
                                                Entity ent = acTrans.GetObject(objId, OpenMode.ForRead) as Entity;
                                                if ((ent != null) && (ent.Layer == strLayerName))
                                                {
                                                    // 선 삭제.
                                                    ent.UpgradeOpen();
                                                    ent.Erase();
                                                }
                                            }

                                            acLyrTblRec.UpgradeOpen();
                                            // The layer record is erased only after the loop has
                                            // erased the model-space entities that used it.
                                            acLyrTblRec.Erase(true);

                                            // Commit happens once, after all erasures; an
                                            // exception anywhere before it discards every erasure
                                            // in this call.
                                            acTrans.Commit();
                                        }
                                    }
                                }
                            }

                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception Ex)
                    {
                        acEd.WriteMessage("\nException: " + Ex.Message);

                        bRet = false;
                    }
                }

                // Regen runs after the transaction has been disposed but while the document is
                // still locked, whether or not anything was erased.
                acEd.Regen();
            }

            return bRet;
        }

        /// <summary>
        /// Returns the name of the current layer by opening the record that the database's Clayer
        /// id points to. It returns an empty string when there is no document, when the record
        /// cannot be opened as a layer, or when a runtime exception occurs.
        /// </summary>
        public string GetCurrentLayer()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            if (acDoc == null) return "";

            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            string strOutputText = "";

            // Start a transaction
            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            // The record is reached directly through Clayer; the layer table
                            // opened above is only checked for null.
                            ObjectId objId = acCurDb.Clayer;
                            LayerTableRecord acLyrTblRec;
                            acLyrTblRec = acTrans.GetObject(objId, OpenMode.ForRead) as LayerTableRecord;
                            if (acLyrTblRec != null)
                            {
                                strOutputText = acLyrTblRec.Name;
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        acEd.WriteMessage("\nException: " + es.Message);
                    }
                }
            }

            return strOutputText;
        }

        /// <summary>
        /// Makes strLayerName the current layer, creating it when missing, and sets its on/off
        /// state in both cases. nColorIdx (default 7) is applied only to a newly created layer; an
        /// existing layer keeps its color.
        /// </summary>
        public void SetCurrentLayer(string strLayerName, bool bOn, int nColorIdx = 7)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;

            if (acDoc == null) return;

            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            // Start a transaction
            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    // Names containing the marker text are forced on before the table is touched,
                    // so SetCurrentLayer(name, false) still leaves such a layer visible.
                    try
                    {
                        // 1차측 레이어는 항상 표시
                        if (strLayerName.Contains("1차측"))
                            bOn = true;

                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if (acLyrTbl != null)
                        {
                            if (acLyrTbl.Has(strLayerName))
                            {
                                LayerTableRecord acLyrTblRec;
                                // Opened for write directly, unlike the other lookups that open
                                // for read and upgrade later.
                                acLyrTblRec = acTrans.GetObject(acLyrTbl[strLayerName], OpenMode.ForWrite) as LayerTableRecord;
                                if (acLyrTblRec != null)
                                {
                                    acLyrTblRec.IsOff = !bOn;
                                }
                            }
                            else
                            {
                                // Create our new layer table record...
                                LayerTableRecord acLyrTblRec = new LayerTableRecord();

                                // ... and set its properties
                                acLyrTblRec.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)nColorIdx);
                                acLyrTblRec.Name = strLayerName;

                                acLyrTblRec.IsOff = !bOn;

                                // Upgrade the Layer table for write
                                acLyrTbl.UpgradeOpen();

                                // Append the new layer to the Layer table and the transaction
                                acLyrTbl.Add(acLyrTblRec);
                                acTrans.AddNewlyCreatedDBObject(acLyrTblRec, true);
                            }

                            // Runs after both branches, so for a new layer it works only because
                            // AddNewlyCreatedDBObject has already put the name in the table;
                            // moving it above the creation branch would make the indexer fail for
                            // new names.
                            acCurDb.Clayer = acLyrTbl[strLayerName];

                            // Commit the transaction
                            acTrans.Commit();
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        acEd.WriteMessage("\nException: " + es.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the color of an existing layer with any Color value, ACI or true color. A
        /// missing layer is ignored silently and the transaction is left uncommitted.
        /// </summary>
        public void SetLayerColor(string strLayerName, Color color)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;

            Editor acEd = acDoc.Editor;
            Database acCurDb = acDoc.Database;

            using (acDoc.LockDocument())
            {
                using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
                {
                    try
                    {
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(acCurDb.LayerTableId, OpenMode.ForRead) as LayerTable;
                        // Short-circuit evaluation means Has is never called on a null table; the
                        // trailing == true does not change the result.
                        if ((acLyrTbl != null) && (acLyrTbl.Has(strLayerName)) == true)
                        {
                            LayerTableRecord acLyrTblRec;
                            acLyrTblRec = acTrans.GetObject(acLyrTbl[strLayerName], OpenMode.ForWrite) as LayerTableRecord;
                            if (acLyrTblRec != null)
                            {
                                acLyrTblRec.Color = color;

                                // Commit the transaction
                                acTrans.Commit();
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        acEd.WriteMessage("\nException: " + es.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Switches an existing layer on or off, ignoring names not in the table. Passing
        /// bUpdateScreen = false skips the regen, so several layers can be switched and the display
        /// refreshed once afterwards with UpdateScreen.
        /// </summary>
        public void TurnLayerOn(string strLayerName, bool bOn, bool bUpdateScreen = true)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;

            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Start a transaction
            using (doc.LockDocument())
            {
                using (Transaction acTrans = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open layer table
                        LayerTable acLyrTbl;
                        acLyrTbl = acTrans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                        if ((acLyrTbl != null) && (acLyrTbl.Has(strLayerName)) == true)
                        {
                            LayerTableRecord acLyrTblRec;
                            acLyrTblRec = acTrans.GetObject(acLyrTbl[strLayerName], OpenMode.ForWrite) as LayerTableRecord;
                            if (acLyrTblRec != null)
                            {
                                acLyrTblRec.IsOff = !bOn;

                                // Commit the transaction
                                acTrans.Commit();

                                // The regen follows Commit so the redrawn display reflects the new
                                // IsOff value; it is skipped entirely when the layer is missing.
                                if (bUpdateScreen)
                                    ed.Regen();
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        ed.WriteMessage("\nException: " + es.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one MText to model space. Because the attachment is MiddleCenter, ptCenterPos
        /// becomes the middle of the text box rather than its top-left corner. dAngle goes straight
        /// into Rotation, which the API takes in radians. An empty strLayer keeps the default
        /// layer, and nColorIdx of 0 or less keeps the default color.
        /// </summary>
        public void CreateMText(Point3d ptCenterPos, double dAngle, string strText, double dTextHeight, string strLayer = "", int nColorIdx = 0)
        {
            // Get the current document and database
            Document doc = Application.DocumentManager.MdiActiveDocument;

            if (doc == null) return;

            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Start a transaction
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open the Block table for read
                        BlockTable bt;
                        bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        if (bt != null)
                        {
                            // Open the Block table Record Model space for write
                            BlockTableRecord btr = 
                                tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                            if (btr != null)
                            {
                                //#5 Get the TextStyle for the DimText
                                TextStyleTable textStyleTable = tr.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;

                                // Create a multiline text object
                                using (MText acMText = new MText())
                                {
                                    // Only a non-empty name is assigned, so the default parameter
                                    // leaves the new text on whatever layer MText starts with.
                                    if(strLayer != "")
                                        acMText.Layer = strLayer;

                                    //#5 Changing the TextStyleId to STANDARD
                                    const string strTextStyleName = "STANDARD";
                                    // The style is assigned only when the drawing has it;
                                    // otherwise the text keeps its default style and no error is
                                    // raised.
                                    if (textStyleTable.Has(strTextStyleName))
                                        acMText.TextStyleId = textStyleTable[strTextStyleName];

                                    acMText.Location = ptCenterPos;
                                    acMText.Rotation = dAngle;
                                    acMText.TextHeight = dTextHeight;
                                    acMText.Attachment = AttachmentPoint.MiddleCenter;
                                    acMText.Contents = strText;

                                    if(nColorIdx>0)
                                        acMText.ColorIndex = nColorIdx;

                                    // Add the new object to the block table record and the transaction
                                    btr.AppendEntity(acMText);
                                    // Once appended and registered, the entity is owned by the
                                    // database; the surrounding using only disposes the managed
                                    // wrapper.
                                    tr.AddNewlyCreatedDBObject(acMText, true);
                                }

                                // Commit sits outside the using block, after the text has been
                                // added and registered.
                                tr.Commit();
                            }
                        }
                    }
                    catch (ZwSoft.ZwCAD.Runtime.Exception es)
                    {
                        ed.WriteMessage("\nException: " + es.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the named dimension style from the drawing at Constants.strStandardFilePath into
        /// the active drawing. DuplicateRecordCloning.Replace overwrites a style of the same name
        /// that is already present. If the source lacks the style, a message is written and nothing
        /// is copied; runtime exceptions are shown in an alert dialog instead of on the command
        /// line.
        /// </summary>
        public void ImportDimensionStyle(string strDimStyleName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            try
            {
                using (doc.LockDocument())
                {
                    // 원본 도면을 읽기 전용으로 로드합니다.
                    using (Database sourceDb = new Database(false, true))
                    {
                        // The source drawing is loaded into a side database built without a
                        // default drawing and without a document. It is opened with
                        // FileShare.Read, code-page conversion allowed and an empty password, and
                        // is disposed when the using ends.
                        sourceDb.ReadDwgFile(Constants.strStandardFilePath, FileShare.Read, true, "");

                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            // The destination table is opened for write inside the current
                            // drawing's transaction so it can receive the cloned record.
                            DimStyleTable dimTableDest = tr.GetObject(db.DimStyleTableId, OpenMode.ForWrite) as DimStyleTable;

                            using (Transaction trSource = sourceDb.TransactionManager.StartTransaction())
                            {
                                DimStyleTable dimTableSource = trSource.GetObject(sourceDb.DimStyleTableId, OpenMode.ForRead) as DimStyleTable;

                                // 치수 스타일이 원본에 있는지 확인
                                if (dimTableSource.Has(strDimStyleName))
                                {
                                    // ObjectIdCollection 생성 (가져올 객체 목록)
                                    ObjectIdCollection ids = new ObjectIdCollection();
                                    ObjectId dimStyleId = dimTableSource[strDimStyleName];
                                    ids.Add(dimStyleId);

                                    // WblockCloneObjects를 사용하여 복사 (치수 스타일 참조 포함)
                                    IdMapping mapping = new IdMapping();
                                    // Wblock cloning copies the style along with the objects it
                                    // references into the destination database. With the last
                                    // argument false, the id translation runs immediately instead
                                    // of being deferred, and mapping receives the
                                    // source-to-destination id pairs.
                                    sourceDb.WblockCloneObjects(
                                        ids,
                                        dimTableDest.ObjectId,
                                        mapping,
                                        DuplicateRecordCloning.Replace,
                                        false
                                    );
                                }
                                else
                                {
                                    doc.Editor.WriteMessage("\n소스 도면에 '" + strDimStyleName + "' 치수 스타일이 없습니다.");
                                }

                                // The source transaction only read data; it is committed and
                                // disposed before the destination transaction commits at the end.
                                trSource.Commit();
                            }

                            tr.Commit();
                        }
                    }
                }
            }
            catch (ZwSoft.ZwCAD.Runtime.Exception ex)
            {
                Application.ShowAlertDialog("Error:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Regenerates the active drawing under a document lock; with no document open it does
        /// nothing.
        /// </summary>
        public void UpdateScreen()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            if (acDoc == null) return;

            Editor acEd = acDoc.Editor;

            using (acDoc.LockDocument())
            {
                acEd.Regen();
            }
        }

        /// <summary>
        /// nType 0 sets Global.bDrawArea and 1 sets Global.bDrawPump; any other value sets neither
        /// flag. RectangleJig.DrawRectangle(true) is called in every case. The flags are only ever
        /// set here, never cleared.
        /// </summary>
        public void DrawRectangle(int nType = 0)
        {
            if (nType == 0)
            {
                Global.bDrawArea = true;
            }
            else if (nType == 1)
            {
                Global.bDrawPump = true;
            }
            RectangleJig.DrawRectangle(true);
        }

        /// <summary>
        /// Returns the block references among the objects selected before the call (the implied
        /// selection). It returns null when nothing is preselected, and an empty list when the
        /// selection holds no block references. No document lock is taken, since objects are only
        /// read.
        /// </summary>
        public List<BlockReference> GetSelectedBlockList()
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Editor ed = acDoc.Editor;
            Database db = acDoc.Database;
            PromptSelectionResult psr = ed.SelectImplied();

            // SelectImplied leaves Value null when there is no preselection, which is the only
            // case that returns null instead of a list.
            if (psr.Value == null)
                return null;

            SelectionSet sSet = psr.Value;
            List<BlockReference> blocklist = new List<BlockReference>();
            using (Transaction myT = db.TransactionManager.StartTransaction())
            {
                foreach (SelectedObject item in sSet)
                {
                    if (item != null)
                    {
                        // Objects that are not BlockReference end up null after the as casts and
                        // are skipped rather than throwing.
                        BlockReference myBlockReference = (myT.GetObject(item.ObjectId, OpenMode.ForRead) as Entity) as BlockReference;
                        if (myBlockReference != null)
                        {
                            blocklist.Add( myBlockReference );
                        }
                    }
                }
                myT.Commit();
            }
            return blocklist;
        }

        /// <summary>
        /// Pairs a start and an end 2D point, as in a line segment's endpoints.
        /// </summary>
        private struct stPoint2d
        {
            public Point2d ptStart;
            public Point2d ptEnd;
        }

        /// <summary>
        /// Members are numbered in order from 0, so SecondarySide is 1, SType is 2 and SPType is 6.
        /// </summary>
        public enum e_BRACE_LAYER
        {
            PrimarySide = 0,
            SecondarySide,
            SType,
            LType,
            HBeam,
            PC,
            SPType
        }
    }
}
