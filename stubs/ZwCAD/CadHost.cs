// Stand-in for the CAD program itself (the host): documents, plug-in loading, the command line
// (built-in commands, prompts, SendStringToExecute), context menu, palettes and keys.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using Forms = System.Windows.Forms;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public static class CadHost
    {
        /// <summary>Everything written by Editor.WriteMessage and ShowAlertDialog (also echoed to the console).</summary>
        public static StringBuilder Output { get; } = new StringBuilder();
        /// <summary>The ACI index ColorDialog answers with in test mode (null: Cancel).</summary>
        public static int? NextColorIndex { get; set; }
        public static List<PaletteSet> Palettes { get; } = new List<PaletteSet>();
        public static Document ActiveDocument => Application.DocumentManager.MdiActiveDocument;
        /// <summary>The last exception thrown by a command handler (printed, not rethrown).</summary>
        public static System.Exception LastException { get; private set; }
        public static bool IsExeMode => bcStdin != null;

        internal static readonly List<ContextMenuExtension> listMenus = new List<ContextMenuExtension>();
        private static readonly LinkedList<string> llRest = new LinkedList<string>();    // rest of the current command line
        private static readonly LinkedList<string> llSent = new LinkedList<string>();    // SendStringToExecute tokens
        private static readonly LinkedList<string> llPending = new LinkedList<string>(); // Execute/Input lines
        private static BlockingCollection<string> bcStdin;
        private static bool bProcessing, bQuit;
        /// <summary>No display (Unix without DISPLAY): the exe runs without WinForms.</summary>
        private static readonly bool bHeadless = Environment.OSVersion.Platform == PlatformID.Unix && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"));
        private static readonly Dictionary<string, MethodInfo> dicCommands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<Type, object> dicInstances = new Dictionary<Type, object>();
        private static readonly List<IExtensionApplication> listApps = new List<IExtensionApplication>();
        private static readonly HashSet<Assembly> setLoaded = new HashSet<Assembly>();
        internal static IEnumerable<string> PluginFolders => setLoaded.Select(a => Path.GetDirectoryName(a.Location)).ToList();

        public static void Write(string text)
        {
            Output.Append(text);
            Console.Write(text);
        }

        // ---------------------------------------------------------------- documents

        /// <summary>Opens the drawing (a new empty one when the file does not exist) and activates it.</summary>
        public static Document Open(string path)
        {
            string strFull = Path.GetFullPath(path);
            Document doc = Application.DocumentManager.listDocs.FirstOrDefault(d => string.Equals(d.Name, strFull, StringComparison.OrdinalIgnoreCase));
            if (doc == null)
            {
                var db = new Database(true, false);
                if (File.Exists(strFull)) db.ReadDwgFile(strFull, FileShare.Read, true, null);
                db.Filename = strFull;
                doc = new Document(db, strFull);
                Application.DocumentManager.listDocs.Add(doc);
                Application.DocumentManager.RaiseCreated(doc);
            }
            Activate(doc);
            Application.DocumentManager.RaiseLockModeChanged(doc, "#ZW_LOCKDOC_OPENDOC");
            return doc;
        }

        public static void Activate(Document doc)
        {
            if (ActiveDocument == doc) return;
            Application.DocumentManager.MdiActiveDocument = doc;
            Application.DocumentManager.RaiseActivated(doc);
        }

        /// <summary>Writes the active drawing to path (or its own file).</summary>
        public static void Save(string path = null)
        {
            Document doc = ActiveDocument ?? throw new InvalidOperationException("no document");
            doc.Database.SaveAs(path ?? doc.Name);
        }

        // ---------------------------------------------------------------- plug-ins

        public static void LoadPlugin(string assemblyPath)
        {
            Assembly asm = Assembly.LoadFrom(Path.GetFullPath(assemblyPath));
            if (!setLoaded.Add(asm)) return;
            Type[] types;
            try { types = asm.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            foreach (Type t in types)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    foreach (CommandMethodAttribute a in m.GetCustomAttributes(typeof(CommandMethodAttribute), false))
                        dicCommands[a.GlobalName] = m;
            foreach (Type t in types.Where(t => t.IsPublic && t.IsClass && !t.IsAbstract && typeof(IExtensionApplication).IsAssignableFrom(t)))
            {
                var app = (IExtensionApplication)Activator.CreateInstance(t);
                listApps.Add(app);
                try { app.Initialize(); }
                catch (System.Exception ex) { Fail(ex); }
            }
        }

        /// <summary>Calls Terminate of the loaded extension applications.</summary>
        public static void Quit()
        {
            foreach (IExtensionApplication app in listApps.ToList())
            {
                try { app.Terminate(); }
                catch (System.Exception ex) { Fail(ex); }
            }
            listApps.Clear();
        }

        /// <summary>Closes every document and resets the host (loaded assemblies stay loaded; LoadPlugin initializes them again).</summary>
        public static void Close()
        {
            // Hidden first (their Hide handlers still see the documents); a plug-in may show them again later.
            foreach (PaletteSet p in Palettes.ToList())
            {
                try { p.Visible = false; }
                catch (System.Exception ex) { Fail(ex); }
            }
            Palettes.Clear();
            foreach (Document d in Application.DocumentManager.listDocs.ToList()) Application.DocumentManager.RaiseDestroyed(d.Name);
            Application.Reset();
            listMenus.Clear();
            llRest.Clear(); llSent.Clear(); llPending.Clear();
            dicCommands.Clear(); dicInstances.Clear(); listApps.Clear(); setLoaded.Clear();
            NextColorIndex = null;
            LastException = null;
            bQuit = false;
            Output.Clear();
        }

        // ---------------------------------------------------------------- command line input

        /// <summary>Queues answers/command lines without processing them.</summary>
        public static void Input(params string[] lines)
        {
            foreach (string l in lines) llPending.AddLast(l ?? "");
        }

        /// <summary>Puts the lines before the answers queued with Input, then processes queued input
        /// (including SendStringToExecute text) until none is left.</summary>
        public static void Execute(params string[] lines)
        {
            for (int i = lines.Length - 1; i >= 0; i--) llPending.AddFirst(lines[i] ?? "");
            Process();
        }

        internal static void Send(Document doc, string text, bool activate)
        {
            if (activate) Activate(doc);
            var sb = new StringBuilder();
            foreach (char ch in text ?? "")
            {
                if (ch == ' ' || ch == '\n' || ch == '\r') { llSent.AddLast(sb.ToString()); sb.Clear(); }
                else if (ch == '\x03' || ch == '\x1b') { if (sb.Length > 0) llSent.AddLast(sb.ToString()); sb.Clear(); llSent.AddLast(ch.ToString()); }
                else sb.Append(ch);
            }
            if (sb.Length > 0) llSent.AddLast(sb.ToString());
        }

        private static string Take(LinkedList<string> ll)
        {
            string s = ll.First.Value;
            ll.RemoveFirst();
            return s;
        }

        /// <summary>The next input (null: nothing left). The rest of the current line, then sent text, then queued lines, then stdin.</summary>
        private static string TryNext(bool bEcho)
        {
            string s = null;
            if (llRest.Count > 0) s = Take(llRest);
            else if (llSent.Count > 0) s = Take(llSent);
            else if (llPending.Count > 0) s = Take(llPending);
            else if (bcStdin != null && bcStdin.TryTake(out string l)) s = l;
            if (s != null && (bcStdin == null ? bEcho : Console.IsInputRedirected)) Console.WriteLine(s);
            return s;
        }

        /// <summary>The answer to a prompt: null means Cancel (nothing left in test mode; EOF in the exe).</summary>
        internal static string NextInput(string prompt)
        {
            Console.Write(prompt);
            while (true)
            {
                string s = TryNext(true);
                if (s != null || bcStdin == null || bQuit) return s;
                if (bcStdin.IsCompleted) return null;
                if (!bHeadless) Forms.Application.DoEvents();
                Thread.Sleep(15);
            }
        }

        internal static bool IsCancel(string s) => s == null || s == "*" || s == "\x1b" || s == "\x03" || s.Trim().Equals("ESC", StringComparison.OrdinalIgnoreCase);

        internal static bool TryParsePoint(string s, Document doc, out Point3d p)
        {
            p = default;
            s = s.Trim();
            bool bRel = s.StartsWith("@");
            string[] a = (bRel ? s.Substring(1) : s).Split(',');
            var d = new double[3];
            if (a.Length < 2 || a.Length > 3) return false;
            for (int i = 0; i < a.Length; i++)
                if (!double.TryParse(a[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d[i])) return false;
            Point3d o = bRel ? doc?.ptLast ?? Point3d.Origin : Point3d.Origin;
            p = new Point3d(o.X + d[0], o.Y + d[1], o.Z + d[2]);
            return true;
        }

        private static void Process()
        {
            if (bProcessing) return;
            bProcessing = true;
            try
            {
                string s;
                while (!bQuit && (s = TryNext(false)) != null)
                {
                    RunLine(s);
                    if (IsExeMode && !bQuit && llRest.Count + llSent.Count + llPending.Count == 0) Console.Write("\nCommand: ");
                }
            }
            finally { bProcessing = false; }
            // Without windows (database-only tests) there may be no display to pump.
            if (!bHeadless && (IsExeMode || Palettes.Count > 0)) Forms.Application.DoEvents();
        }

        private static void RunLine(string line)
        {
            line = line.Trim();
            if (line == "" || IsCancel(line)) return;
            if (!IsExeMode) Console.WriteLine("Command: " + line);
            int n = line.IndexOfAny(new[] { ' ', '\t' });
            string strName = (n < 0 ? line : line.Substring(0, n)).TrimStart('.', '_', '\'').ToUpperInvariant();
            string strRest = n < 0 ? "" : line.Substring(n + 1).Trim();
            if (strName == "QUIT" || strName == "EXIT") { Quit(); bQuit = true; return; }
            if (strName == "OPEN") { Open(strRest != "" ? strRest : NextInput("File name: ") ?? ""); return; }
            Document doc = ActiveDocument;
            if (doc == null) { Write("\nNo drawing is open."); return; }
            if (strName == "SAVEAS" || strName == "SELECT" || strName == "MENU") { RunCommand(doc, strName, () => RunBuiltIn(doc, strName, strRest)); return; }
            foreach (string tok in strRest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Reverse()) llRest.AddFirst(tok);
            if (dicCommands.TryGetValue(strName, out MethodInfo m)) RunCommand(doc, strName, () => { Invoke(m); return true; });
            else if (new[] { "PLINE", "QSAVE", "UNDO", "U", "ZOOM" }.Contains(strName)) RunCommand(doc, strName, () => RunBuiltIn(doc, strName, strRest));
            else { Write("\nUnknown command \"" + strName + "\".  Press F1 for help."); llRest.Clear(); }
        }

        private static void RunCommand(Document doc, string strName, Func<bool> body)
        {
            doc.RaiseCommand(0, strName);
            bool bOk;
            try { bOk = body(); }
            catch (System.Exception ex) { Fail(ex); doc.RaiseCommand(3, strName); return; }
            doc.RaiseCommand(bOk ? 1 : 2, strName);
        }

        private static void Invoke(MethodInfo m)
        {
            object target = null;
            if (!m.IsStatic && !dicInstances.TryGetValue(m.DeclaringType, out target))
                dicInstances[m.DeclaringType] = target = Activator.CreateInstance(m.DeclaringType, true);
            try { m.Invoke(target, null); }
            catch (TargetInvocationException ex) when (ex.InnerException != null) { throw ex.InnerException; }
        }

        private static void Fail(System.Exception ex)
        {
            LastException = ex;
            Write("\n" + ex + "\n");
        }

        // ---------------------------------------------------------------- built-in commands

        /// <summary>Returns false when the command was cancelled.</summary>
        private static bool RunBuiltIn(Document doc, string strName, string strRest)
        {
            Database db = doc.Database;
            switch (strName)
            {
                case "PLINE":
                    {
                        var listPts = new List<Point3d>();
                        bool bClosed = false;
                        while (true)
                        {
                            string s = NextInput(listPts.Count == 0 ? "\nSpecify start point: " : "\nSpecify next point or [Close/Undo]: ");
                            if (IsCancel(s)) { AddPolyline(db, listPts, false); return false; }
                            s = s.Trim();
                            if (s == "")
                            {
                                if (listPts.Count > 0) break;
                                if (doc.ptLast == null) return false;
                                listPts.Add(doc.ptLast.Value);
                                doc.Editor.GivePoint(doc.ptLast.Value);
                            }
                            else if (listPts.Count > 1 && (s.Equals("C", StringComparison.OrdinalIgnoreCase) || s.Equals("CLOSE", StringComparison.OrdinalIgnoreCase))) { bClosed = true; break; }
                            else if (listPts.Count > 0 && (s.Equals("U", StringComparison.OrdinalIgnoreCase) || s.Equals("UNDO", StringComparison.OrdinalIgnoreCase))) listPts.RemoveAt(listPts.Count - 1);
                            else if (TryParsePoint(s, doc, out Point3d p)) { listPts.Add(p); doc.Editor.GivePoint(p); }
                            else Write("\nInvalid point.");
                        }
                        AddPolyline(db, listPts, bClosed);
                        return true;
                    }
                case "QSAVE":
                case "SAVEAS":
                    {
                        if (strName == "SAVEAS")
                        {
                            string s = strRest != "" ? strRest : NextInput("\nFile name: ");
                            if (IsCancel(s) || s.Trim() == "") return false;
                            doc.Name = db.Filename = Path.GetFullPath(s.Trim());
                        }
                        Application.DocumentManager.RaiseLockModeChanged(doc, "#" + strName);
                        db.SaveAs(doc.Name);
                        Write("\nSaved " + doc.Name);
                        return true;
                    }
                case "UNDO":
                case "U":
                    {
                        int nCount = 1;
                        if (strName == "UNDO")
                        {
                            string s = NextInput("\nEnter the number of operations to undo <1>: ");
                            if (IsCancel(s)) return false;
                            if (s.Trim() != "" && !int.TryParse(s.Trim(), out nCount)) return true;
                        }
                        for (int i = 0; i < nCount && doc.listAppended.Count > 0;)
                        {
                            ObjectId id = doc.listAppended[doc.listAppended.Count - 1];
                            doc.listAppended.RemoveAt(doc.listAppended.Count - 1);
                            if (!id.IsValid || id.IsErased) continue;
                            db.Remove(id.Object);
                            i++;
                        }
                        return true;
                    }
                case "ZOOM":
                    {
                        string s = NextInput("\n[All/Center/Extents/Previous/Window] <real time>: ");
                        if (IsCancel(s)) return false;
                        s = s.Trim().TrimStart('_').ToUpperInvariant();
                        if (s == "W" || s == "WINDOW")
                            for (int i = 0; i < 2; i++)
                                if (IsCancel(NextInput(i == 0 ? "\nSpecify first corner: " : "\nSpecify opposite corner: "))) return false;
                        return true;
                    }
                case "SELECT":
                    {
                        string[] a = strRest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (a.Length < 2) { doc.arrPickFirst = new ObjectId[0]; return true; }
                        if (!TryParsePoint(a[0], doc, out Point3d p1) || !TryParsePoint(a[1], doc, out Point3d p2)) { Write("\nInvalid point."); return false; }
                        doc.arrPickFirst = Editor.Window(db, p1, p2, null).ToArray();
                        Write("\n" + doc.arrPickFirst.Length + " found");
                        return true;
                    }
                case "MENU":
                    ClickMenu(strRest.Split('|').Select(x => x.Trim()).ToArray());
                    return true;
            }
            return false;
        }

        private static void AddPolyline(Database db, List<Point3d> listPts, bool bClosed)
        {
            if (listPts.Count < 2) return;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var pl = new Polyline { Layer = db.ClayerName, Closed = bClosed };
                for (int i = 0; i < listPts.Count; i++) pl.AddVertexAt(i, new Point2d(listPts[i].X, listPts[i].Y), 0, 0, 0);
                ((BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite)).AppendEntity(pl);
                tr.AddNewlyCreatedDBObject(pl, true);
                tr.Commit();
            }
        }

        // ---------------------------------------------------------------- context menu, keys

        /// <summary>The entity right-click menu: one top item per registered extension (its Title) with its items.</summary>
        public static Forms.ContextMenuStrip BuildContextMenu()
        {
            var cms = new Forms.ContextMenuStrip();
            foreach (ContextMenuExtension cme in listMenus)
            {
                var top = new Forms.ToolStripMenuItem(cme.Title);
                foreach (MenuItem mi in cme.MenuItems) top.DropDownItems.Add(ToStrip(mi));
                cms.Items.Add(top);
            }
            return cms;
        }

        private static Forms.ToolStripMenuItem ToStrip(MenuItem mi)
        {
            var item = new Forms.ToolStripMenuItem(mi.Text) { Enabled = mi.Enabled, Checked = mi.Checked };
            foreach (MenuItem sub in mi.MenuItems) item.DropDownItems.Add(ToStrip(sub));
            if (mi.MenuItems.Count == 0) item.Click += (s, e) => mi.PerformClick();
            return item;
        }

        /// <summary>Raises Click of the item at the text path: (Title, item, sub-item...) or, without the title, (item, sub-item...).</summary>
        public static void ClickMenu(params string[] path)
        {
            foreach (ContextMenuExtension cme in listMenus)
            {
                IEnumerable<MenuItem> items = cme.MenuItems;
                int i = path.Length > 1 && path[0] == cme.Title ? 1 : 0;
                MenuItem found = null;
                for (; i < path.Length; i++)
                {
                    found = items.FirstOrDefault(m => m.Text == path[i]);
                    if (found == null) break;
                    items = found.MenuItems;
                }
                if (found != null) { found.PerformClick(); return; }
            }
            throw new ArgumentException("no menu item " + string.Join(" > ", path));
        }

        /// <summary>Raises PreTranslateMessage with WM_KEYDOWN for the key; returns Handled.</summary>
        public static bool SendKey(Forms.Keys key) => Application.RaisePreTranslateMessage(new MSG { message = 0x100, wParam = (IntPtr)(int)key });

        private class KeyFilter : Forms.IMessageFilter
        {
            public bool PreFilterMessage(ref Forms.Message m)
            {
                if (m.Msg < 0x100 || m.Msg > 0x109) return false;
                return Application.RaisePreTranslateMessage(new MSG { hwnd = m.HWnd, message = m.Msg, wParam = m.WParam, lParam = m.LParam });
            }
        }

        // ---------------------------------------------------------------- exe loop

        /// <summary>The host exe's loop: standard input is the command line; QUIT (or end of input) terminates the plug-ins and returns.</summary>
        public static void RunStdin()
        {
            bcStdin = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string l;
                while ((l = Console.In.ReadLine()) != null) bcStdin.Add(l);
                bcStdin.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();
            Console.Write("Command: ");
            if (bHeadless)
            {
                while (!bQuit && !(bcStdin.IsCompleted && llRest.Count + llSent.Count + llPending.Count == 0)) { Process(); Thread.Sleep(15); }
                if (!bQuit) Quit();
                Console.WriteLine();
                return;
            }
            var ctx = new Forms.ApplicationContext();
            var timer = new Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                Process();
                if (bQuit || (!bProcessing && bcStdin.IsCompleted && llRest.Count + llSent.Count + llPending.Count == 0))
                {
                    timer.Stop();
                    if (!bQuit) Quit();
                    ctx.ExitThread();
                }
            };
            Forms.Application.AddMessageFilter(new KeyFilter());
            timer.Start();
            Forms.Application.Run(ctx);
            Console.WriteLine();
        }
    }
}
