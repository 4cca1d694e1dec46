/*
 * Runs the palette's startup and lifecycle wiring. The constructors build the pipe-color swatches
 * and hook ZwCAD document, command, point-monitor and keyboard events, and the handlers keep
 * per-drawing project data in step with the active drawing. When the active drawing changes or is
 * saved, data is written under the file name held in Global.strCurFileName and the next drawing's
 * data is loaded. Polyline drawing is chained through shared Global flags: the point monitor
 * records clicks, and the command-start and command-ended handlers read those flags and queue the
 * next PLINE. The pipe list shows either twelve main-pipe layers or five branch layers, each row
 * paired by index with a color and a swatch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwApp = ZwSoft.ZwCAD.ApplicationServices.Application;
using ZwCad = ZwSoft.ZwCAD.ApplicationServices;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        Brace _brace;
        private MyCommands _myParent;

        /// <summary>
        /// Twelve swatches for the main-pipe list; index i pairs with _arrColor[i], list row i and
        /// Constants.strArrLayerLine[i].
        /// </summary>
        PictureBox[] _arrPicBox = new PictureBox[12];
        ZwSoft.ZwCAD.Colors.Color[] _arrColor = new ZwSoft.ZwCAD.Colors.Color[12];

        /// <summary>
        /// Five swatches for the branch-pipe list, paired by index with _arrColorBranch and
        /// Constants.strArrLayerBranchLine in the same way.
        /// </summary>
        PictureBox[] _arrPicBoxBranch = new PictureBox[5];
        ZwSoft.ZwCAD.Colors.Color[] _arrColorBranch = new ZwSoft.ZwCAD.Colors.Color[5];

        Dictionary<string, List<st_HEADER>> _dicHeader = new Dictionary<string, List<st_HEADER>>();
        Dictionary<string, st_AREA> _dicArea = new Dictionary<string, st_AREA>();
        Dictionary<string, Dictionary<string, st_BRACE_LEGEND_INFO>> _dicBraceLegend = new Dictionary<string, Dictionary<string, st_BRACE_LEGEND_INFO>>();
        Dictionary<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>> _dicFixtureLegend = new Dictionary<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>>();
        Dictionary<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>> _dicEarthQuakeJointLegend = new Dictionary<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>>();
        Dictionary<string, Dictionary<string, st_STOPPER_LEGEND_INFO>> _dicStopperLegend = new Dictionary<string, Dictionary<string, st_STOPPER_LEGEND_INFO>>();
        Dictionary<string, Dictionary<string, st_PUMP_INFO>> _dicTotPumpInfo = new Dictionary<string, Dictionary<string, st_PUMP_INFO>>();
        Dictionary<string, int> _dicTotArrangeBraceIdx = new Dictionary<string, int>();
        string _strExcelStopperBillFilePath = "";
        Dictionary<string, List<int>> _dicBraceInfoFormHorListCheckedIndex = new Dictionary<string, List<int>>();
        Dictionary<string, List<int>> _dicBraceInfoFormVerListCheckedIndex = new Dictionary<string, List<int>>();
        Dictionary<string, double[,,]> _dicBraceInfoFormHorMaxLoad = new Dictionary<string, double[,,]>();
        Dictionary<string, double[,,]> _dicBraceInfoFormVerMaxLoad = new Dictionary<string, double[,,]>();

        /// <summary>
        /// Constructor without the owning command object; unlike the other constructor it does not
        /// load pump data.
        /// </summary>
        public UserControl1()
        {
            this.InitializeComponent();
            TabPadding _tabPadding = new TabPadding(this.tabControl1);    
            Init();
            LoadAreaDataOfLayer();
            if (_brace == null)
            {
                _brace = new Brace(this);
            }
        }
        /// <summary>
        /// Constructor used with the owning command object, which Init and the list, color and
        /// drawing handlers call for popup menus, layers and polylines.
        /// </summary>
        public UserControl1(MyCommands myCmd)
        {
            this.InitializeComponent();
            // _myParent is assigned before Init because Init ends by calling
            // _myParent.AddPopupMenu.
            _myParent = myCmd;
            TabPadding _tabPadding = new TabPadding(this.tabControl1);
            Init();
            LoadAreaDataOfLayer();
            LoadPumpData();
            if (_brace == null)
            {
                _brace = new Brace(this);
            }
        }
        
        private void Init()
        {
            // The host's release market version is stored as an integer in Global.nCadVer;
            // Convert.ToInt32 throws if that version text is not a plain integer.
            Global.nCadVer = Convert.ToInt32( ZwSoft.ZwCAD.DatabaseServices.HostApplicationServices.Current.releaseMarketVersion.ToString());
            ColumnHeader col1 = new ColumnHeader();
            col1.Text = "배관 레이어명            ";
            col1.Width = 200;
            listView_pipeColor.Columns.Add(col1);

            ColumnHeader col2 = new ColumnHeader();
            col2.Text = "색상       ";
            col2.Width = 60;
            listView_pipeColor.Columns.Add(col2);

            // ListView.Clear removes columns as well as items, so the area list is left with only
            // the single column added below.
            listView_area.Clear();

            ColumnHeader col3 = new ColumnHeader();
            col3.Text = "구역";
            col3.Width = 220;
            listView_area.Columns.Add(col3);
            gb_draw2.Location = new Point(3,328);
            // The swatch loops below read ColorValue from every _arrColor and _arrColorBranch
            // entry, so each entry must hold a color once LoadIni has run.
            LoadIni();

            for (int i = 0; i < _arrPicBox.Length; i++)
            {
                _arrPicBox[i] = new PictureBox();
                _arrPicBox[i].Size = new System.Drawing.Size(15, 12);
                _arrPicBox[i].Margin = new System.Windows.Forms.Padding(0);
                _arrPicBox[i].Name = "picbox" + i.ToString();
                // Swatches start hidden and are positioned and shown only when InitMainPipeList or
                // InitBranchPipeList lays out the matching list.
                _arrPicBox[i].Visible = false;
                _arrPicBox[i].BackColor = _arrColor[i].ColorValue;
                _arrPicBox[i].BorderStyle = BorderStyle.FixedSingle;
                // Both swatch sets share one double-click handler, which tells them apart by which
                // set is currently visible.
                _arrPicBox[i].MouseDoubleClick += new MouseEventHandler(picBox_MouseDoubleClick);
                Controls.Add(_arrPicBox[i]);
            }

            for (int i = 0; i < _arrPicBoxBranch.Length; i++)
            {
                _arrPicBoxBranch[i] = new PictureBox();
                _arrPicBoxBranch[i].Size = new System.Drawing.Size(15, 12);
                _arrPicBoxBranch[i].Margin = new System.Windows.Forms.Padding(0);
                _arrPicBoxBranch[i].Name = "picbox" + i.ToString();
                _arrPicBoxBranch[i].Visible = false;
                _arrPicBoxBranch[i].BackColor = _arrColorBranch[i].ColorValue;
                _arrPicBoxBranch[i].BorderStyle = BorderStyle.FixedSingle;
                _arrPicBoxBranch[i].MouseDoubleClick += new MouseEventHandler(picBox_MouseDoubleClick);
                Controls.Add(_arrPicBoxBranch[i]);
            }

            // Each handler is removed before it is added, so a repeated Init or reactivation never
            // leaves the same handler subscribed twice, which would run it twice per event.
            this.RemoveCommandEndedEvent();
            this.SetCommandEndedEvent();

            this.RemoveDocumentEventHandler();
            this.SetDocumentEventHandler();

            this.RemoveMouseClickEvent();
            this.SetMouseClickEvent();
            _myParent.AddPopupMenu();
            

        }

        private void OnDocumentCreated(object sender, ZwCad.DocumentCollectionEventArgs e)
        {
            _bCreateDoc = true;
        }

        /// <summary>
        /// Saves the outgoing drawing's data, then points Global.strCurFileName at the newly active
        /// drawing and reloads its settings, areas and pumps. Command and point-monitor handlers
        /// are re-attached because they live on the active document and its editor, not on the
        /// document collection.
        /// </summary>
        public void OnDocumentActivationChanged(object sender, ZwCad.DocumentCollectionEventArgs e)
        {
            // Without event data (the palette shown again) the active drawing is taken.
            ZwCad.Document doc = e == null ? ZwApp.DocumentManager.MdiActiveDocument : e.Document;
            if(doc != null && doc.IsActive)
            {
                string prevFileName = Global.strCurFileName;
                // An empty name means no drawing has been tracked yet, so there is nothing to
                // save.
                if(prevFileName != "")
                {
                    //이전 도면 EXCEL 파일 저장
                    this.ClearBraceData();
                    // SaveData receives the previous file name explicitly because
                    // Global.strCurFileName is overwritten just below.
                    SaveData(prevFileName);
                    SaveAreaData();
                    SavePumpData();
                    
                }

                // Upper-case extensions are folded to lower case so the .dwg-to-.ini replacement
                // matches; for example, window text C:\plans\A.DWG gives A.dwg.
                Global.strCurFileName = System.IO.Path.GetFileName(doc.Window.Text.Replace(".DWG", ".dwg"));
                string strIniPath = Constants.strProjectFolderPath + Global.strCurFileName.Replace(".dwg", ".ini");
                System.Text.StringBuilder strReturnValue = new System.Text.StringBuilder();
                strReturnValue.Capacity = 256;

                LoadIni();
                LoadAreaDataOfLayer();
                LoadPumpData();
                // Rebuilds the main-pipe list so its rows and swatches show the current _arrColor
                // values and each layer is created for this drawing.
                InitMainPipeList(false);
                this.RemoveCommandEndedEvent();
                this.SetCommandEndedEvent();

                this.RemoveMouseClickEvent();
                this.SetMouseClickEvent();
            }
        }

        private void OnDocumentDestroyed(object sender, ZwSoft.ZwCAD.ApplicationServices.DocumentDestroyedEventArgs e)
        {
        }
        /// <summary>
        /// Acts only for the active drawing. A QSAVE or SAVEAS re-reads the file name from the
        /// window and saves everything under it. The lock raised while a drawing opens only sets
        /// Global.bLockDocOpenDoc, which the command handlers check.
        /// </summary>
        private void OnDocumentLockModeChanged(object sender, DocumentLockModeChangedEventArgs e)
        {
            // 저장할때마다 -> qsave saveas

            ZwCad.Document doc = e.Document;
            if (doc != null && doc.IsActive)
            {
                if (e.GlobalCommandName == "#QSAVE" || e.GlobalCommandName == "#SAVEAS")
                {
                    string prevFileName = Global.strCurFileName; // 이전 파일명
                    Global.strCurFileName = System.IO.Path.GetFileName(e.Document.Window.Text.Replace(".DWG", ".dwg"));
                    string prevPrjPath = Constants.strProjectFolderPath + prevFileName;
                    string curPrjPath = Constants.strProjectFolderPath + Global.strCurFileName;
                    // The paths differ only when the save changed the file name; for example,
                    // saving A.dwg as B.dwg copies the folder Constants.strProjectFolderPath +
                    // "A.dwg" to Constants.strProjectFolderPath + "B.dwg", so the new name starts
                    // with the old data.
                    if (prevPrjPath != curPrjPath)
                    {
                        CopyDirectory(prevPrjPath, curPrjPath);
                    }
                    SaveData(Global.strCurFileName);
                    SaveBraceData(Global.strLocation);
                    SaveAreaData();
                    SavePumpData();
                }
                else if (e.GlobalCommandName == "#ZW_LOCKDOC_OPENDOC")
                {
                    Global.bLockDocOpenDoc = true;
                }
            }
        }

        /// <summary>
        /// Recursively copies files and subfolders. It does nothing when the source is missing, and
        /// it returns without copying anything when the destination folder already exists, so
        /// nothing is merged into an existing destination.
        /// </summary>
        public void CopyDirectory(string sourceFolder, string destFolder)
        {
            if (!System.IO.Directory.Exists(sourceFolder)) return;
            if (!System.IO.Directory.Exists(destFolder))
            {
                System.IO.Directory.CreateDirectory(destFolder);
            }
            else return;
            string[] files = System.IO.Directory.GetFiles(sourceFolder);
            string[] dirs = System.IO.Directory.GetDirectories(sourceFolder);
            foreach (string file in files)
            {
                string filename = System.IO.Path.GetFileName(file);
                string dest = System.IO.Path.Combine(destFolder, filename);
                System.IO.File.Copy(file, dest);
            }
            foreach (string dir in dirs)
            {
                string filename = System.IO.Path.GetFileName(dir);
                string dest = System.IO.Path.Combine(destFolder, filename);
                CopyDirectory(dir, dest);
            }
        }

        /// <summary>
        /// Regenerates the active drawing's display under a document lock, and returns quietly when
        /// no drawing is open.
        /// </summary>
        public void UpdateScreen()
        {
            Document doc = ZwApp.DocumentManager.MdiActiveDocument;
            if(doc == null)
            {
                return;
            }
            Editor ed = doc.Editor;

            using (doc.LockDocument())
            {
                ed.Regen();
            }
        }
        /// <summary>
        /// Opens an ACI-only color dialog for the double-clicked swatch, then writes the picked
        /// index into list row i, the matching color array and that row's layer. Whether the main
        /// or branch set is meant is decided by _arrPicBox[0].Visible, since the two list builders
        /// show only one set at a time.
        /// </summary>
        private void picBox_MouseDoubleClick(object sender, EventArgs e)
        {
            ZwSoft.ZwCAD.Windows.ColorDialog colorDialog = new ZwSoft.ZwCAD.Windows.ColorDialog();
            colorDialog.SetDialogTabs( ZwSoft.ZwCAD.Windows.ColorDialog.ColorTabs.ACITab);

            PictureBox pb = sender as PictureBox;
            if (_arrPicBox[0].Visible)
            {
                for (int i = 0; i < _arrPicBox.Length; i++)
                {
                    if (pb == _arrPicBox[i])
                    {
                        colorDialog.Color = _arrColor[i];
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < _arrPicBoxBranch.Length; i++)
                {
                    if (pb == _arrPicBoxBranch[i])
                    {
                        colorDialog.Color = _arrColorBranch[i];
                        break;
                    }
                }
            }

            if(colorDialog.ShowDialog() == DialogResult.OK)
            {
                var color = colorDialog.Color;
                short nColorIndex = color.ColorIndex;
                // The swatch shows the RGB value, while the list text and arrays keep the ACI
                // index.
                pb.BackColor = color.ColorValue;
                string colorIndex = nColorIndex.ToString();

                if (_arrPicBox[0].Visible)
                {
                    for (int i = 0; i < _arrPicBox.Length; i++)
                    {
                        if (pb == _arrPicBox[i])
                        {
                            // The five leading spaces keep the format InitMainPipeList writes;
                            // Convert.ToInt32 later accepts the padded text because surrounding
                            // whitespace is allowed.
                            listView_pipeColor.Items[i].SubItems[1].Text = "     " + colorIndex;
                            _arrColor[i] = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ZwSoft.ZwCAD.Colors.ColorMethod.ByAci, nColorIndex);
                            //이미 그린 선인 경우 색 변경을 해준다.
                            string strLayerName = listView_pipeColor.Items[i].SubItems[0].Text;
                            _myParent.SetLayerColor(strLayerName, _arrColor[i]);
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _arrPicBoxBranch.Length; i++)
                    {
                        if (pb == _arrPicBoxBranch[i])
                        {
                            listView_pipeColor.Items[i].SubItems[1].Text = "     " + colorIndex;
                            _arrColorBranch[i] = ZwSoft.ZwCAD.Colors.Color.FromColorIndex(ZwSoft.ZwCAD.Colors.ColorMethod.ByAci, nColorIndex);
                            //이미 그린 선인 경우 색 변경을 해준다.
                            string strLayerName = listView_pipeColor.Items[i].SubItems[0].Text;
                            _myParent.SetLayerColor(strLayerName, _arrColorBranch[i]);
                            break;
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Fills the list with the twelve main-pipe layers, hides the branch swatches and places
        /// one main swatch over the color column of each row, creating each layer with its color
        /// through the parent. The button caption switches to the branch label, offering the other
        /// list next.
        /// </summary>
        private void InitMainPipeList(bool bFirst = true)
        {
            btn_pipe.Text = "가지배관";
            listView_pipeColor.Items.Clear();
            for (int i = 0; i < _arrColor.Count(); i++)
            {
                ListViewItem lvi = new ListViewItem(Constants.strArrLayerLine[i]);
                string strColorText = string.Format("     {0}", _arrColor[i].ColorIndex.ToString());
                lvi.SubItems.Add(strColorText);
                listView_pipeColor.Items.Add(lvi);
            }

            foreach (ColumnHeader col in listView_pipeColor.Columns)
            {
                // A width of -2 sizes each column to fit its header text, so the trailing spaces
                // in the Init headers widen the columns.
                col.Width = -2;
            }

            foreach (PictureBox pic in _arrPicBoxBranch)
            {
                pic.Visible = false;
            }

            for (int i = 0; i < listView_pipeColor.Items.Count; i++)
            {
                int colNameColumnWidth = listView_pipeColor.Columns[0].Width;
                Rectangle rt = listView_pipeColor.GetItemRect(i);
                // Swatch coordinates are in this control's space, so the row rectangle is offset
                // by the list's and group box's positions and by the name column width. For
                // example, a row at (0, 20) in a list at (6, 18), inside a group box at (3, 40),
                // with a 200-wide name column gives (212, 84).
                _arrPicBox[i].Location = new System.Drawing.Point(rt.X + 3 + listView_pipeColor.Left + colNameColumnWidth + groupBox1.Left, rt.Y + 6 + listView_pipeColor.Top + groupBox1.Top);
                _arrPicBox[i].BringToFront();
                _arrPicBox[i].Visible = true;

                var strName = listView_pipeColor.Items[i].SubItems[0].Text;
                // The padded color text parses because Convert.ToInt32 allows surrounding
                // whitespace.
                var strColor = Convert.ToInt32(listView_pipeColor.Items[i].SubItems[1].Text);
                    _myParent.CreateLayer(strName, true, strColor);

            }

        }
        /// <summary>
        /// Mirrors InitMainPipeList for the five branch layers, showing _arrPicBoxBranch and hiding
        /// the main swatches.
        /// </summary>
        private void InitBranchPipeList()
        {
            btn_pipe.Text = "주,교차배관";
            listView_pipeColor.Items.Clear();
            for (int i = 0; i < _arrColorBranch.Count(); i++)
            {
                ListViewItem lvi = new ListViewItem(Constants.strArrLayerBranchLine[i]);
                string strColorText = string.Format("     {0}", _arrColorBranch[i].ColorIndex.ToString());
                lvi.SubItems.Add(strColorText);
                listView_pipeColor.Items.Add(lvi);
            }

            foreach (ColumnHeader col in listView_pipeColor.Columns)
            {
                col.Width = -2;
            }

            foreach (PictureBox pic in _arrPicBox)
            {
                pic.Visible = false;
            }

            for (int i = 0; i < listView_pipeColor.Items.Count; i++)
            {
                int colNameColumnWidth = listView_pipeColor.Columns[0].Width;
                Rectangle rt = listView_pipeColor.GetItemRect(i);
                _arrPicBoxBranch[i].Location = new System.Drawing.Point(rt.X + 3 + listView_pipeColor.Left + colNameColumnWidth + groupBox1.Left, rt.Y + 6 + listView_pipeColor.Top + groupBox1.Top);
                _arrPicBoxBranch[i].BringToFront();
                _arrPicBoxBranch[i].Visible = true;

                var strName = listView_pipeColor.Items[i].SubItems[0].Text;
                var strColor = Convert.ToInt32(listView_pipeColor.Items[i].SubItems[1].Text);
                    _myParent.CreateLayer(strName, true, strColor);

            }
        }
        
        /// <summary>
        /// Builds the main list and hooks the keyboard. When auto-login is configured, it
        /// authenticates before enabling the controls. Any exception is reported in a message box
        /// instead of escaping the load event.
        /// </summary>
        private void UserControl1_Load(object sender, EventArgs e)
        {
            try
            {
                InitMainPipeList();

                SetKeyboardHook();
                LoadLoginInfo();
                if (Global.bAutoLogin)
                {
                    Global.bAuth = Global.ReqLogin(Global.strId, Global.strPw);
                    Global.bErpAuth = Global.AccessErp(Global.strId);
                }
                lbl_ver.Text = "ver_" + Global.strProgramVer;
                EnableUserControl(Global.bAuth);

                // A ten-minute re-authentication timer; see timer_Tick.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                timer.Interval = 10 * 60 * 1000; //10분
                timer.Tick += new System.EventHandler(this.timer_Tick);
                timer.Start();

                tabControl1.DrawItem += new DrawItemEventHandler(this.tabControl_DrawItem);

            }
            catch (Exception ex)
            {
                MessageBox.Show("UserControl1_Load System.Exception: " + ex.Message);
            }
        }
        /// <summary>
        /// Re-authenticates only while already authenticated, so once a check fails the controls
        /// stay disabled and later ticks do nothing.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            if (Global.bAuth)
            {
                Global.bAuth = Global.ReqLogin(Global.strId, Global.strPw);
                Global.bErpAuth = Global.AccessErp(Global.strId);
                EnableUserControl(Global.bAuth);
            }
        }
        /// <summary>
        /// Login state gates all of these working controls together.
        /// </summary>
        private void EnableUserControl(bool bEnable)
        {
            btn_setting.Enabled = bEnable;
            groupBox1.Enabled = bEnable;
            gb_draw1.Enabled = bEnable;
            groupBox4.Enabled = bEnable;
            tabControl1.Enabled = bEnable;
        }

        /// <summary>
        /// Cancelling the resize and pinning NewWidth to the current width stops the user resizing
        /// columns, which keeps the swatches aligned with the color column.
        /// </summary>
        private void listView_pipeColor_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.NewWidth = listView_pipeColor.Columns[e.ColumnIndex].Width;
            e.Cancel = true;
        }

        /// <summary>
        /// Makes the double-clicked row's layer current and starts a polyline on it.
        /// </summary>
        private void listView_pipeColor_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (listView_pipeColor.SelectedItems.Count == 1)
            {
                int nIndex = listView_pipeColor.SelectedItems[0].Index;
                // Get the subitems for the selected item
                var strName = listView_pipeColor.Items[nIndex].SubItems[0].Text;
                var strColor = Convert.ToInt32(listView_pipeColor.Items[nIndex].SubItems[1].Text);
                _myParent.SetCurrentLayer(strName, true, strColor);
                _myParent.DrawPolyline(0, "pline ");
                // Only the twelve-row main list has more than five items, so only main-pipe picks
                // are remembered in Global.nPrevLineIdx.
                if (listView_pipeColor.Items.Count > 5)
                {
                    Global.nPrevLineIdx = nIndex;
                }
            }
        }

        /// <summary>
        /// Removing first makes the subscription idempotent, so repeated calls leave one handler on
        /// the active editor.
        /// </summary>
        public void SetMouseClickEvent()
        {
            var document = ZwApp.DocumentManager.MdiActiveDocument;
            if (document == null)
            {
                return;
            }

            document.Editor.PointMonitor -= MouseClickEventHandler;
            document.Editor.PointMonitor += MouseClickEventHandler;
        }
        public void RemoveMouseClickEvent()
        {
            var document = ZwApp.DocumentManager.MdiActiveDocument;
            if (document == null)
            {
                return;
            }
            document.Editor.PointMonitor -= MouseClickEventHandler;
        }

        /// <summary>
        /// Runs on every cursor move and tracks picked points in Global.ptLastClick. A move with
        /// the same last point, or any move while not drawing, only records the point. A new point
        /// counts as the first click of a polyline when the stored point is the origin, or when
        /// bRLine is set and the previous click was not a first click. Otherwise it is a later
        /// click, which also clears bRLine.
        /// </summary>
        private static void MouseClickEventHandler(object sender, PointMonitorEventArgs e)
        {
            // The origin serves as the nothing-clicked-yet value and is compared with a 0.001
            // tolerance.
            Point3d ptEmpty = new Point3d(0, 0, 0);
            if (Global.ptLastClick.IsEqualTo(e.Context.LastPoint, new Tolerance(0.001, 0.001)) || !Global.bDrawLine)
            {
                Global.ptLastClick = e.Context.LastPoint;
                return;
            }

            if (Global.ptLastClick.IsEqualTo(ptEmpty, new Tolerance(0.001, 0.001)) ||
                (Global.bRLine && !Global.bPLineFirstClick && !Global.ptLastClick.IsEqualTo(e.Context.LastPoint, new Tolerance(0.001, 0.001))))
            {
                Global.bPLineFirstClick = true;
                Global.ptLastClick = e.Context.LastPoint;
            }
            else
            {
                Global.bPLineFirstClick = false;
                Global.ptLastClick = e.Context.LastPoint;
                Global.bRLine = false;
            }
        }

        /// <summary>
        /// PreTranslateMessage is application-wide; removing before adding keeps a single
        /// KeyboardHookHandler attached.
        /// </summary>
        public void SetKeyboardHook()
        {
            ZwApp.PreTranslateMessage -= KeyboardHookHandler;
            ZwApp.PreTranslateMessage += KeyboardHookHandler;
        }

        /// <summary>
        /// Detaches everything Init attached. Command handlers are removed from every open drawing
        /// because activation changes attach them to each drawing that became active.
        /// </summary>
        public void RemoveAllHandler()
        {
            ZwApp.PreTranslateMessage -= KeyboardHookHandler;

            RemoveDocumentEventHandler();
            RemoveCommandEndedEvent();
            RemoveMouseClickEvent();
            foreach (Document document in ZwApp.DocumentManager)
            {
                RemoveCommandEndedEvent(document);
            }
        }

        public void SetDocumentEventHandler()
        {
            ZwCad.DocumentCollection dm_collection = ZwApp.DocumentManager;

            dm_collection.DocumentCreated += OnDocumentCreated;
            dm_collection.DocumentActivated += OnDocumentActivationChanged;
            dm_collection.DocumentDestroyed += OnDocumentDestroyed;
            dm_collection.DocumentLockModeChanged += OnDocumentLockModeChanged;
        }

        public void RemoveDocumentEventHandler()
        {
            ZwCad.DocumentCollection dm_collection = ZwApp.DocumentManager;

            dm_collection.DocumentCreated -= OnDocumentCreated;
            dm_collection.DocumentActivated -= OnDocumentActivationChanged;
            dm_collection.DocumentDestroyed -= OnDocumentDestroyed;
            dm_collection.DocumentLockModeChanged -= OnDocumentLockModeChanged;
        }

        /// <summary>
        /// Adds without removing first, so callers pair it with RemoveCommandEndedEvent to avoid a
        /// double subscription; only the active drawing is hooked.
        /// </summary>
        public void SetCommandEndedEvent()
        {
            Document acDoc = ZwApp.DocumentManager.MdiActiveDocument;
            if (acDoc == null)
            {
                return;
            }
            acDoc.CommandEnded += OnPolylineCmdEnded;
            acDoc.CommandWillStart += OnCommandStart;

        }

        /// <summary>
        /// With no document given it targets the active drawing, and does nothing if none is open.
        /// </summary>
        public void RemoveCommandEndedEvent(ZwSoft.ZwCAD.ApplicationServices.Document doc = null)
        {
            if (doc == null)
            {
                doc = ZwApp.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return;
                }
            }

            doc.CommandEnded -= OnPolylineCmdEnded;

            doc.CommandWillStart -= OnCommandStart;
        }

        /// <summary>
        /// Matters only after a drawing was opened under lock (Global.bLockDocOpenDoc). While
        /// bCmdStart is set, a PLINE command started with Space as the previous key during line
        /// drawing clears bCmdStart, which changes whether OnPolylineCmdEnded queues the next line.
        /// </summary>
        private void OnCommandStart(object sender, CommandEventArgs e)
        {
            String sCmd = e.GlobalCommandName.ToUpper();
            if (Global.bLockDocOpenDoc)
            {
                if (!Global.bCmdStart) return;

                if (Global.nPrevKey == (int)System.Windows.Forms.Keys.Space && Global.bDrawLine && Global.bCmdStart)
                {
                    if (sCmd.IndexOf("PLINE") > -1)
                    {
                        Global.bCmdStart = false;
                    }

                }

            }
        }

        /// <summary>
        /// When a PLINE ends during pipe drawing, the new polyline is selected and another PLINE is
        /// queued so drawing continues. With bRLine or bInputKey set outside branch drawing, the
        /// new line starts at the last clicked point, e.g. "pline 100,50\n" when ptLastClick is
        /// (100, 50). Otherwise a plain PLINE is queued, unless a locked-open drawing has bCmdStart
        /// cleared. When a pump outline was drawn instead, its label is placed from SetPumpBound.
        /// </summary>
        private void OnPolylineCmdEnded(object sender, CommandEventArgs e)
        {
            if (Global.bDrawLine && e.GlobalCommandName.ToUpper() == "PLINE")
            {
                var doc = ZwApp.DocumentManager.MdiActiveDocument;
                if (doc == null)
                {
                    return;
                }

                //저장된 polyline 해당속성 부여
                doc.Editor.SelectLast();
                if ((Global.bRLine || Global.bInputKey) && !Global.bDrawBranch)
                {
                    string strbegPt = $"pline {Global.ptLastClick.X},{Global.ptLastClick.Y}\n";
                    _myParent.DrawPolyline(0, strbegPt);
                }
                else
                {
                    if (!Global.bLockDocOpenDoc)
                    {
                        _myParent.DrawPolyline(0, "._pline \n");
                        // This return skips the bCmdStart reset at the end.
                        return;
                    }

                    if (Global.bCmdStart && Global.bLockDocOpenDoc)
                    {
                        _myParent.DrawPolyline(0, "._pline \n");
                        if (Global.nPrevKey == (int)System.Windows.Forms.Keys.Space)
                        {
                            // A Space restart also leaves bCmdStart set.
                            return;
                        }
                    }
                }
            }
            else if(Global.bDrawPump && e.GlobalCommandName.ToUpper() == "PLINE")
            {
                Global.bDrawPump = false;
                string strPumpIdx = cmb_pumpList.Text;
                double height = 0;
                Point3d ptTextPos = SetPumpBound(strPumpIdx, out height);
                _myParent.CreateMText(ptTextPos, height, strPumpIdx, 200, Constants.strLayerPump, 0);
            }

            // Reached on every path except the early returns above.
            Global.bCmdStart = false;

        }

        /// <summary>
        /// Returns the final vertex, with Z set to 0, of the polyline last met while walking the
        /// current space. It returns null when there is no polyline or it has no vertices. A
        /// drawing must be open, since MdiActiveDocument is read directly. The transaction is only
        /// read from and is disposed without a commit.
        /// </summary>
        public static Point3d? GetLastPolylineEndPoint()
        {
            Database acCurDb = ZwApp.DocumentManager.MdiActiveDocument.Database;

            // Start a transaction
            using (Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                BlockTableRecord currentSpace = (BlockTableRecord)acTrans.GetObject(acCurDb.CurrentSpaceId, OpenMode.ForRead);

                Polyline break_pl = null;
                foreach (ObjectId objId in currentSpace)
                {
                    // Non-polyline entities give null from the as-cast and are skipped; each
                    // polyline found replaces the previous one.
                    Polyline _test = acTrans.GetObject(objId, OpenMode.ForRead) as Polyline;
                    if (_test != null)
                    {
                        break_pl = _test;
                    }

                }

                if (break_pl == null || break_pl.NumberOfVertices == 0)
                {
                    return null;
                }

                int last_vertext = break_pl.NumberOfVertices - 1;

                Point2d lastVertexEnd = break_pl.GetPoint2dAt(last_vertext);
                Point3d resultPoint = new Point3d(lastVertexEnd.X, lastVertexEnd.Y, 0);
                return resultPoint;
            }
        }

    }
}
