/*
 * Provides the plugin's command-side entry points and helpers for the active drawing. The Briredex
 * command creates the docked palette once, keeps it in static fields and shows it again later, and
 * the palette's show and hide state turns the palette control's hooks on and off. Helper methods
 * queue command strings such as cancel, undo, pline and zoom window, draw a circle in model space,
 * prompt for a point, and read block references from the pickfirst selection. AddPopupMenu adds an
 * entity context menu whose brace items all call ChangeToBlock, which renames selected braces
 * inside the current area, passes them to ChangeBlock, updates the palette's brace list, then
 * reselects the new blocks and reports counts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using Application = System.Windows.Forms.Application;
using Exception = ZwSoft.ZwCAD.Runtime.Exception;

namespace Elletro
{
    public partial class MyCommands
    {
        [CommandMethod("Briredex")]
        public void Briredex()
        {
            // When UpdateCheck returns true, the user is told that installation runs once CAD
            // closes, and the command returns without opening the palette.
            if (Global.UpdateCheck(Global.strProgramVer))
            {
                // A new form with TopMost set is passed as the owner so the message box stays
                // above the CAD window.
                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.Form() { TopMost = true }, $"CAD를 종료하면 설치를 진행합니다!", Constants.strProgramName);
                return;
            }

            // The palette set is created only while the static field is null, so running the
            // command again reuses the same palette and its control; the fixed GUID identifies
            // this palette set to the host.
            if (_myPaletteSet == null)
            {
                string strName = Constants.strProgramName;

                _myPaletteSet = new PaletteSet(strName, new Guid("71E314AB-C1A4-4AF3-90F9-FE56F2D14BA1"));

                // The control receives this instance so it can call back into these command
                // methods.
                _myPalette = new UserControl1(this);
                _myPaletteSet.Add(strName, _myPalette);

                _myPaletteSet.DockEnabled = DockSides.Top | DockSides.Left | DockSides.Right | DockSides.Bottom;
                _myPaletteSet.Dock = DockSides.Top;
                // Size and MinimumSize are both 270 by 800, so the palette cannot be shrunk below
                // its starting size.
                _myPaletteSet.Size = new Size(270, 800);
                _myPaletteSet.MinimumSize = new Size(270, 800);
                _myPaletteSet.Visible = true;
                // The handler is attached only at creation, so it is never attached twice.
                _myPaletteSet.StateChanged += PaletteSetStateChanged;
            }

            // A palette that was closed is made visible again; its hooks are reattached by the
            // Show branch of PaletteSetStateChanged, not here.
            if (_myPaletteSet.Visible == false)
                _myPaletteSet.Visible = true;
        }

        /// <summary>
        /// Static, so every MyCommands instance, including the one from GetInstance, shares the
        /// same palette set and control.
        /// </summary>
        public static PaletteSet _myPaletteSet;
        public static UserControl1 _myPalette;

        /// <summary>
        /// Hide detaches every handler on the control through RemoveAllHandler, and Show attaches
        /// the keyboard hook, command-ended, document and mouse handlers again, so the control only
        /// reacts to input while it is visible.
        /// </summary>
        private void PaletteSetStateChanged(object sender, PaletteSetStateEventArgs e)
        {
            if (e.NewState == StateEventIndex.Hide)
            {
                _myPalette.RemoveAllHandler();
            }
            else if (e.NewState == StateEventIndex.Show)
            {
                _myPalette.SetKeyboardHook();
                _myPalette.SetCommandEndedEvent();
                _myPalette.SetDocumentEventHandler();
                _myPalette.SetMouseClickEvent();
                // A drawing activated while the palette was hidden is taken as on a drawing switch.
                Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                // The window title is reduced to a file name, with ".DWG" lowercased first, and
                // compared with Global.strCurFileName; for example a title ending in "PLAN.DWG"
                // becomes "PLAN.dwg". A mismatch calls OnDocumentActivationChanged with null event
                // arguments.
                if (doc != null && System.IO.Path.GetFileName(doc.Window.Text.Replace(".DWG", ".dwg")) != Global.strCurFileName)
                    _myPalette.OnDocumentActivationChanged(this, null);
            }
        }

        private void DestroyPaletteSet(object sender, EventArgs e)
        {
        }

        private static MyCommands _myCommands;
        /// <summary>
        /// Creates the shared instance on the first call and returns that same object on every
        /// later call.
        /// </summary>
        public static MyCommands GetInstance()
        {
            if (_myCommands == null)
            {
                _myCommands = new MyCommands();
            }

            return _myCommands;
        }

        /// <summary>
        /// Locks the document and queues the string on the command line with activate true, and
        /// with wrap-up and echo false; the queued text runs after the current code returns, and
        /// the caller must end it with a space to submit it.
        /// </summary>
        public void SendCommand(string strCmd)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            using (doc.LockDocument())
            {
                doc.SendStringToExecute(strCmd, true, false, false);
            }
        }

        public void SendESC()
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            using (doc.LockDocument())
            {
                // Two char 3 characters, which is Ctrl+C, cancel the running command; the second
                // one also leaves a nested prompt.
                doc.SendStringToExecute(((char)(3)).ToString() + ((char)(3)).ToString(), true, false, false);
            }
        }

        public void SendBackSpace()
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            using (doc.LockDocument())
            {
                // Undoes a single step; the trailing space submits the count.
                doc.SendStringToExecute("._UNDO 1 ", true, false, false);
            }
        }

        /// <summary>
        /// nType 0 sets Global.bDrawLine, 1 sets Global.bDrawPump, and any other value sets neither
        /// flag. Unlike SendCommand, the default "pline " string is sent without locking the
        /// document.
        /// </summary>
        public void DrawPolyline(int nType = 0, string strCmd = "pline ")
        {
            if (nType == 0)
            {
                Global.bDrawLine = true;
            }
            else if (nType == 1)
            {
                Global.bDrawPump = true;
            }

            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            doc.SendStringToExecute($"{strCmd}", true, false, false);
        }

        public void Zoom(Point3d ptPosition, double dZoomVal = 10000)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return;

            // The window spans dZoomVal on each side of the point, with Z set to 0; for example
            // (500,200) with the default 10000 gives the corners (-9500,-9800) and (10500,10200).
            Point3d ptMinRect = new Point3d(ptPosition.X - dZoomVal, ptPosition.Y - dZoomVal, 0);
            Point3d ptMaxRect = new Point3d(ptPosition.X + dZoomVal, ptPosition.Y + dZoomVal, 0);

            // Point3d.ToString gives "(x,y,z)", and cutting the first and last characters leaves
            // "x,y,z", the form the ZOOM prompt accepts as a point.
            string pt1 = ptMinRect.ToString().Substring(1, ptMinRect.ToString().Length - 2);
            string pt2 = ptMaxRect.ToString().Substring(1, ptMaxRect.ToString().Length - 2);

            // _W picks the window option, and the trailing space submits the second corner.
            string strZoom = $"_.ZOOM _W {pt1} {pt2} ";
            doc.SendStringToExecute($"{strZoom}", true, false, false);
        }

        public void DrawCircle(Point3d centerPoint, double radius)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The lock allows the write when this is called from the palette rather than from
            // inside a command.
            using (doc.LockDocument())
            {
                // Start a transaction
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Open the Block table for read
                        BlockTable acBlkTbl;
                        acBlkTbl = tr.GetObject(db.BlockTableId,
                                                     OpenMode.ForRead) as BlockTable;

                        // Open the Block table record Model space for write
                        BlockTableRecord acBlkTblRec;
                        acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                        OpenMode.ForWrite) as BlockTableRecord;

                        Circle acCirc = new Circle(centerPoint, Vector3d.ZAxis, radius);

                        // The color is built with the ByLayer method and index 50.
                        acCirc.Color = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ZwSoft.ZwCAD.Colors.ColorMethod.ByLayer, 50);

                        // Add the new object to the block table record and the transaction
                        acBlkTblRec.AppendEntity(acCirc);
                        tr.AddNewlyCreatedDBObject(acCirc, true);

                        // Save the new object to the database
                        tr.Commit();
                    }
                    catch (Exception ex)
                    {
                        // On an exception the message is written to the command line and the
                        // transaction is disposed without Commit, so no circle is added.
                        ed.WriteMessage(("\nException: " + ex.Message));
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns the origin when there is no document, when the prompt is cancelled, or when an
        /// exception occurs, so callers cannot tell those cases from a real click at (0,0,0).
        /// </summary>
        public Point3d GetClickPoint()
        {
            Point3d ptPoint = new Point3d(0, 0, 0);
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

            if (doc == null)
                return ptPoint;

            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Focus moves to the drawing window first so the prompt can take a click when the call
            // comes from the palette.
            doc.Window.Focus();

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                { 

                    PromptPointOptions ppo = new PromptPointOptions("Click point: \n");

                    PromptPointResult ppr = ed.GetPoint(ppo);

                    if (ppr.Status == PromptStatus.OK)
                    {
                        ptPoint = ppr.Value;
                    }
                }
                catch (Exception ex)
                {
                    ed.WriteMessage(("\nException: " + ex.Message));
                }

            }

            return ptPoint;
        }
        
        /// <summary>
        /// Adds one context menu extension for the Entity class, so the menu appears on
        /// right-clicking any entity. It has nine top-level items, and the last item holds seven
        /// brace-replacement entries.
        /// </summary>
        public void AddPopupMenu()
        {
            ContextMenuExtension cme0 = new ContextMenuExtension();
            cme0.Title = "블록 유틸리티";
            
            MenuItem menuItem0 = new MenuItem("[Briredex]블록 스케일 변경");
            menuItem0.Click += OnScaleBlockClick;
            cme0.MenuItems.Add(menuItem0);
            
            MenuItem menuItem1 = new MenuItem("[Briredex]블록 카운트");
            menuItem1.Click += OnBlockCountClick;
            cme0.MenuItems.Add(menuItem1);
            
            MenuItem menuItem2 = new MenuItem("[Briredex]중복 블록 삭제");
            menuItem2.Click += OnDeleteDupliBlockClick;
            cme0.MenuItems.Add(menuItem2);            
            
            MenuItem menuItem3 = new MenuItem("[Briredex]동일 블록 선택");
            menuItem3.Click += OnBlockSelectClick;
            cme0.MenuItems.Add(menuItem3);            
            
            MenuItem menuItem4 = new MenuItem("[Briredex]영향구역번호, offset 표기 이동(MM)");
            menuItem4.Click += OnMoveObjectClick;
            cme0.MenuItems.Add(menuItem4);

            MenuItem menuItem5 = new MenuItem("[Briredex]선택 블록 범례표 출력");
            menuItem5.Click += OnOutputLegendClick;
            cme0.MenuItems.Add(menuItem5);

            MenuItem menuItem6 = new MenuItem("[Briredex]동일관경 입상배관 버팀대 선택");
            menuItem6.Click += OnSelectSameCaliberValveBraceClick;
            cme0.MenuItems.Add(menuItem6);

            MenuItem menuItem7 = new MenuItem("[Briredex]입상배관 길이 입력");
            menuItem7.Click += OnInputStandingPipeLengthClick;
            cme0.MenuItems.Add(menuItem7);

            // This item has no Click handler; only its seven child entries do anything, each
            // mapping to one e_BRACE_LAYER value in ChangeToBlock.
            MenuItem menuItem8 = new MenuItem("[Briredex]버팀대 블록 교체(설정된 구역내 버팀대만 교체 가능)");

            MenuItem menuItem8_0 = new MenuItem($"1차측으로 변경");
            menuItem8_0.Click += OnChangeToPrimarySideClick;
            menuItem8.MenuItems.Add(menuItem8_0);

            MenuItem menuItem8_1 = new MenuItem($"2차측으로 변경");
            menuItem8_1.Click += OnChangeToSecondarySideClick;
            menuItem8.MenuItems.Add(menuItem8_1);

            MenuItem menuItem8_2 = new MenuItem($"S타입으로 변경");
            menuItem8_2.Click += OnChangeToSTypeClick;
            menuItem8.MenuItems.Add(menuItem8_2);

            MenuItem menuItem8_3 = new MenuItem($"SP(CPVC)타입으로 변경(횡방향40A~100A만 가능)");
            menuItem8_3.Click += OnChangeToSPTypeClick;
            menuItem8.MenuItems.Add(menuItem8_3);

            MenuItem menuItem8_4 = new MenuItem($"L타입으로 변경");
            menuItem8_4.Click += OnChangeToLTypeClick;
            menuItem8.MenuItems.Add(menuItem8_4);

            MenuItem menuItem8_5 = new MenuItem($"H-Beam으로 변경");
            menuItem8_5.Click += OnChangeToHBeamClick;
            menuItem8.MenuItems.Add(menuItem8_5);

            MenuItem menuItem8_6 = new MenuItem($"할로코어(PC)로 변경");
            menuItem8_6.Click += OnChangeToPCClick;
            menuItem8.MenuItems.Add(menuItem8_6);

            cme0.MenuItems.Add(menuItem8);

            ContextMenuExtension cme1 = cme0;
            // cme1 is the same object as cme0 and is registered as it is.
            ZwSoft.ZwCAD.ApplicationServices.Application.AddObjectContextMenuExtension(RXObject.GetClass(typeof(Entity)), cme1);
        }

        /// <summary>
        /// Works only on the pickfirst selection, so objects must be selected before the call; with
        /// no selection an empty list is returned. Only block references are kept, and each must be
        /// on a layer that exists. The layer name must contain "MS-" unless bAll is true, and the
        /// layer must be unlocked unless bIgnoreLock is true.
        /// </summary>
        public List<BlockReference> GetSelectedBlockReferences(bool bIgnoreLock = false, bool bAll = false)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            PromptSelectionResult psr = ed.SelectImplied();

            if (psr.Status != PromptStatus.OK)
                return new List<BlockReference>();

            List<BlockReference> ReturnBlockReference = new List<BlockReference>();

            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                foreach (SelectedObject item in psr.Value)
                {
                    if (item == null) continue;
                    if (!(tr.GetObject(item.ObjectId, OpenMode.ForRead) is Entity entity)) continue;
                    if (!(entity is BlockReference br)) continue;
                    // For example a block on layer "MS-01" passes this test, while one on layer
                    // "0" is skipped unless bAll is true.
                    if (!bAll && !br.Layer.Contains("MS-"))
                        continue;

                    // The layer table is opened again for each selected item, inside the same
                    // transaction.
                    LayerTable lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
                    if (!lt.Has(br.Layer)) continue; // go to next loop iteration
                    LayerTableRecord ltr = (LayerTableRecord)tr.GetObject(lt[br.Layer], OpenMode.ForRead);
                    if (bIgnoreLock)
                    {
                        ReturnBlockReference.Add(br);
                    }
                    else
                    {
                        if (ltr.IsLocked) continue; // go to next iteration if layer is locked
                        ReturnBlockReference.Add(br);
                    }
                }
                tr.Commit();
            }
            return ReturnBlockReference;
        }

        private void OnScaleBlockClick(object sender, EventArgs e)
        {
            ChangeScale();
        }

        private void OnBlockCountClick(object sender, EventArgs e)
        {
            BlockCount();
        }

        private void OnDeleteDupliBlockClick(object sender, EventArgs e)
        {
            DeleteDupliBlock(null, true);
        }

        private void OnBlockSelectClick(object sender, EventArgs e)
        {
            BlockSelect();
        }

        private void OnMoveObjectClick(object sender, EventArgs e)
        {           
            MoveObject();
        }

        /// <summary>
        /// The legend is produced only when the dialog returns OK and the palette exists, because
        /// the palette supplies the current area bound.
        /// </summary>
        private void OnOutputLegendClick(object sender, EventArgs e)
        {
            LegendSettingForm legendSettingForm = new LegendSettingForm();

            if (legendSettingForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            if(_myPalette != null)
            {
                BoundBlock2d bb = _myPalette.GetCurAreaBound();

                OutputLegend(bb);
            }
        }

        private void OnSelectSameCaliberValveBraceClick(object sender, EventArgs e)
        {
            SelectSameCaliberValveBrace();           
        }

        private void OnInputStandingPipeLengthClick(object sender, EventArgs e)
        {
            InputStandingPipeLength();
        }

        /// <summary>
        /// Converts each selected brace to a variant chosen by eBraceLayer through rules on its
        /// block name. Only braces whose insertion point lies inside the palette's current area
        /// bound are replaced. Replacement is done by ChangeBlock, then the matching entry in the
        /// area's brace list is renamed. A second pass then finds the new blocks by name and
        /// position, selects them, and reports the counts.
        /// </summary>
        public void ChangeToBlock(MyCommands.e_BRACE_LAYER eBraceLayer)
        {
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            List<BlockReference> listBr = GetSelectedBlockReferences();

            // Uses the default filters of GetSelectedBlockReferences, so only blocks on "MS-"
            // layers that are unlocked can be changed.
            if (listBr.Count == 0)
            {
                System.Windows.MessageBox.Show($"변경 가능한 객체가 없습니다.", Constants.strProgramName);
                return;
            }

            // i counts processed blocks for the progress bar; n counts selected blocks skipped
            // because they are not braces.
            int i = 0;
            int n = 0;

            Dictionary<string, int> dicName = new Dictionary<string, int>(); // 종류별 카운팅..
            // dicName2 is filled only in the second pass and is the source of the final report.
            Dictionary<string, int> dicName2 = new Dictionary<string, int>(); // 종류별 카운팅..2

            // Maps an insertion point to the new block name; when two braces share a position,
            // only the first one's name is recorded.
            Dictionary<Point3d, string> dicPos = new Dictionary<Point3d, string>(); // 변경되는 블록들 위치
            List<ObjectId> listObjectId = new List<ObjectId>();
            
            Dictionary<string, List<st_BRACE_SET_INFO>> dicTotBrace = _myPalette.DicTotBrace;
            BoundBlock2d bb = _myPalette.GetCurAreaBound();

            // An area must be set, meaning not the empty string, and it must exist in DicTotBrace
            // before anything is changed.
            if (Global.strLocation == "")
            {
                System.Windows.MessageBox.Show($"구역을 설정 하세요!", Constants.strProgramName);
                return;
            }
            else if (!dicTotBrace.ContainsKey(Global.strLocation))
            {
                System.Windows.MessageBox.Show($"\'{Global.strLocation}\' 해당구역이 없습니다. 구역을 설정 하세요!", Constants.strProgramName);
                return;
            }

            // The progress form is created once, kept in Global, and reused by later calls.
            if (Global.frmProg == null)
            {
                Global.frmProg = new ProgressForm();
                Global.frmProg.Text = Constants.strProgramName;
            }

            Global.frmProg.TotalCount = listBr.Count;
            Global.frmProg.SetCount(0);
            Global.frmProg.SetText("버팀대 블럭 교체중...");
            Global.frmProg.Show();

            List<st_BRACE_SET_INFO> listBrace = dicTotBrace[Global.strLocation];

            foreach (BlockReference br in listBr)
            {
                // A set Global.bStop ends the loop early; blocks already replaced stay replaced
                // and still go through the second pass.
                if (Global.bStop)
                    break;

                i++;

                Global.frmProg.SetCount(i);
                // DoEvents lets the progress form repaint and handle input while this loop runs on
                // the UI thread.
                Application.DoEvents();

                string strBraceName = br.Name;

                // Names without "버팀대" are counted in n and skipped.
                if (!strBraceName.Contains("버팀대"))
                {
                    n++;
                    if (Global.frmProg != null && Global.frmProg.Visible == true)
                        Global.frmProg.SetText($"{strBraceName} 건너 뜀 ... ({i}/{listBr.Count})");

                    continue;
                }

                string strChName = strBraceName;

                // Names that already contain "1차측" or "_SP타입" are skipped, and "-1차측" is inserted
                // before the first dash; for example "A-B" becomes "A-1차측-B". Names without a dash
                // are skipped.
                if (eBraceLayer == e_BRACE_LAYER.PrimarySide)
                {
                    if (strBraceName.Contains("1차측") || strBraceName.Contains("_SP타입"))
                        continue;

                    int nIndex = strBraceName.IndexOf("-");
                    if (nIndex < 0)
                        continue;
                    strChName = strBraceName.Insert(nIndex, "-1차측");
                }
                else if (eBraceLayer == e_BRACE_LAYER.SecondarySide)
                {
                    // Only names containing "1차측" change, and removing "1차측-" reverses the
                    // insertion above: "A-1차측-B" becomes "A-B".
                    if (!strBraceName.Contains("1차측"))
                        continue;

                    strChName = strBraceName.Replace("1차측-", "");
                }
                else if (eBraceLayer == e_BRACE_LAYER.SType)
                {
                    // Names already ending in the S suffix are skipped; the other suffixes are
                    // removed before "_S타입" is appended.
                    if (strBraceName.Contains("_S타입"))
                        continue;

                    strChName = strBraceName.Replace("_SP타입", "");
                    strChName = strChName.Replace("_HBeam", "");
                    strChName = strChName.Replace("_PC", "");

                    strChName += "_S타입";
                }
                else if (eBraceLayer == e_BRACE_LAYER.SPType)
                {
                    // Only names that contain "횡방향" and do not already have the SP suffix are
                    // converted.
                    if (strBraceName.Contains("_SP타입"))
                        continue;

                    if (!strBraceName.Contains("횡방향"))
                        continue;

                    // The size is the text between the last "_" and the first "A"; for example
                    // "버팀대_횡방향_65A" gives "65", which lies within 40 to 100 and is accepted, while
                    // 125 would be skipped.
                    int nIndex = strBraceName.IndexOf("A");
                    string strTemp = strBraceName.Substring(0, nIndex);
                    nIndex = strTemp.LastIndexOf("_");
                    strTemp = strTemp.Substring(nIndex + 1, strTemp.Length - nIndex - 1);
                    int nA = Convert.ToInt32(strTemp);

                    if (strBraceName.Contains("횡방향") && (nA < 40 || nA > 100))
                        continue;

                    strChName = strBraceName.Replace("_S타입", "");
                    strChName = strChName.Replace("_HBeam", "");
                    strChName = strChName.Replace("_PC", "");

                    strChName += "_SP타입";
                }
                else if(eBraceLayer == e_BRACE_LAYER.LType)
                {
                    // All type suffixes are removed with no skip check, so a name that has none
                    // keeps its name and is still passed to ChangeBlock.
                    strChName = strBraceName.Replace("_S타입", "");
                    strChName = strChName.Replace("_SP타입", "");
                    strChName = strChName.Replace("_HBeam", "");
                    strChName = strChName.Replace("_PC", "");
                }
                else if(eBraceLayer == e_BRACE_LAYER.HBeam)
                {
                    // Skipped when already H-Beam; the other suffixes are removed before "_HBeam"
                    // is appended.
                    if (strBraceName.Contains("_HBeam"))
                        continue;

                    strChName = strBraceName.Replace("_S타입", "");
                    strChName = strChName.Replace("_SP타입", "");
                    strChName = strChName.Replace("_PC", "");
                    strChName += "_HBeam";
                }
                else if(eBraceLayer == e_BRACE_LAYER.PC)
                {
                    // Skipped when already PC; the other suffixes are removed before "_PC" is
                    // appended.
                    if (strBraceName.Contains("_PC"))
                        continue;

                    strChName = strBraceName.Replace("_S타입", "");
                    strChName = strChName.Replace("_SP타입", "");
                    strChName = strChName.Replace("_HBeam", "");
                    strChName += "_PC";
                }
                else
                    continue;

                // Only X and Y are tested against the area bound, and braces outside it are
                // neither changed nor counted.
                Point2d pt2d = new Point2d(br.Position.X, br.Position.Y);

                if (bb.Contains(pt2d))
                {
                    if (Global.frmProg != null && Global.frmProg.Visible == true)
                        Global.frmProg.SetText($"{strBraceName} ... ({i}/{listBr.Count})");

                    if (!dicPos.ContainsKey(br.Position))
                        dicPos.Add(br.Position, strChName);

                    // When ChangeBlock returns true, the first list entry with the old name and a
                    // position within 0.001 is renamed. The entry is copied, changed and stored
                    // back so the list itself holds the new name.
                    if(ChangeBlock(strBraceName, strChName, br.Position, ""))
                    {
                        for (int j = 0; j < listBrace.Count; j++)
                        {
                            if (listBrace[j].strBraceName == strBraceName)
                            {
                                if (br.Position.IsEqualTo(listBrace[j].pt3dBrace, new Tolerance(0.001, 0.001)))
                                {
                                    st_BRACE_SET_INFO stBraceInfo = listBrace[j];
                                    stBraceInfo.strBraceName = strChName;
                                    listBrace[j] = stBraceInfo;

                                    break;
                                }
                            }
                        }
                    }

                    // dicName counts the selected blocks that lie inside the area.
                    if (dicName.ContainsKey(br.Name))
                        dicName[br.Name]++;
                    else
                        dicName.Add(br.Name, 1);
                }
            }

            if (Global.frmProg != null)
                Global.frmProg.Hide();

            // For each recorded position, model space is scanned for a block whose definition name
            // equals the new name at that point, and the first match is taken. The scan covers all
            // of model space once per position.
            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    string strChName = "";

                    foreach (KeyValuePair<Point3d, string> item in dicPos)
                    {
                        Point3d pt = item.Key;
                        strChName = item.Value;

                        BlockTable acBlkTbl = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                        BlockTableRecord acBlkTblRec = (BlockTableRecord)tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                        foreach (ObjectId id in acBlkTblRec)
                        {
                            BlockReference br = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                            if (br == null) continue;
                            if (br.BlockTableRecord.IsNull) continue; // go to next loop iteration
                            BlockTableRecord block = (BlockTableRecord)tr.GetObject(br.BlockTableRecord, OpenMode.ForRead);
                            // IsEqualToPoint is called with 0 as its last argument.
                            bool equal = Global.IsEqualToPoint(br.Position, pt, 0);

                            if (strChName == block.Name && equal == true)
                            {
                                listObjectId.Add(br.ObjectId);

                                if (dicName2.ContainsKey(block.Name))
                                    dicName2[block.Name]++;
                                else
                                    dicName2.Add(block.Name, 1);

                                break;
                            }
                        }
                    }

                    // The found blocks become the pickfirst selection, so the replaced braces are
                    // left selected after the command.
                    ed.SetImpliedSelection(listObjectId.ToArray());

                    tr.Commit();
                }
            }

            // The total is the number of new blocks found in the second pass, not the loop count,
            // and the message also gives the number of non-brace blocks skipped.
            int nCount = 0;
            string strMsg = "\n/*----------------------------------------------------------------------*/";

            foreach(var item in dicName2)
            {
                nCount += item.Value;
                strMsg += $"\n{item.Key}: {item.Value} 개";
            }

            strMsg += $"\n\n총 {nCount} 개의 블록이 교체 되었습니다.(버팀대 아닌 블럭 {n} 개)";
            strMsg += "\n/*----------------------------------------------------------------------*/\n";

            // The same report goes to the command line and to a message box.
            ed.WriteMessage(strMsg);

            System.Windows.MessageBox.Show(strMsg, Constants.strProgramName);
        }

        /// <summary>
        /// Each of the seven context menu handlers passes its own e_BRACE_LAYER value to
        /// ChangeToBlock.
        /// </summary>
        private void OnChangeToPrimarySideClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.PrimarySide);
        }

        private void OnChangeToSecondarySideClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.SecondarySide);
        }

        private void OnChangeToSTypeClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.SType);
        }

        private void OnChangeToSPTypeClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.SPType);
        }

        private void OnChangeToLTypeClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.LType);
        }

        private void OnChangeToHBeamClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.HBeam);
        }

        private void OnChangeToPCClick(object sender, EventArgs e)
        {
            ChangeToBlock(e_BRACE_LAYER.PC);
        }
    }
}
