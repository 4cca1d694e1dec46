// Stand-in for the CAD API's ZwSoft.ZwCAD.ApplicationServices namespace: application, documents,
// document events and the keyboard message hook. The host side is CadHost.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;

namespace ZwSoft.ZwCAD.ApplicationServices
{
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);
    public delegate void DocumentLockModeChangedEventHandler(object sender, DocumentLockModeChangedEventArgs e);
    public delegate void PreTranslateMessageEventHandler(object sender, PreTranslateMessageEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        internal CommandEventArgs(string name) { GlobalCommandName = name; }
        public string GlobalCommandName { get; }
    }
    public class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
    }
    public class DocumentDestroyedEventArgs : EventArgs
    {
        internal DocumentDestroyedEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }
    public class DocumentLockModeChangedEventArgs : EventArgs
    {
        internal DocumentLockModeChangedEventArgs(Document doc, string name) { Document = doc; GlobalCommandName = name; }
        public Document Document { get; }
        public string GlobalCommandName { get; }
    }

    /// <summary>A Win32 MSG as the keyboard hook reads it.</summary>
    public struct MSG
    {
        public IntPtr hwnd;
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
        public int time;
        public int pt_x;
        public int pt_y;
    }
    public class PreTranslateMessageEventArgs : EventArgs
    {
        internal PreTranslateMessageEventArgs(MSG msg) { Message = msg; }
        public MSG Message { get; }
        public bool Handled { get; set; }
    }

    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
        public static void ShowAlertDialog(string message) => CadHost.Write(message + "\n");
        public static void AddObjectContextMenuExtension(RXClass runtimeClass, ContextMenuExtension e) => CadHost.listMenus.Add(e);
        public static void RemoveObjectContextMenuExtension(RXClass runtimeClass, ContextMenuExtension e) => CadHost.listMenus.Remove(e);
        public static void UpdateScreen() { }
        public static event PreTranslateMessageEventHandler PreTranslateMessage;

        internal static bool RaisePreTranslateMessage(MSG msg)
        {
            var e = new PreTranslateMessageEventArgs(msg);
            PreTranslateMessage?.Invoke(null, e);
            return e.Handled;
        }
        internal static void Reset() { PreTranslateMessage = null; DocumentManager.Reset(); }
    }

    public class DocumentCollection : IEnumerable<Document>
    {
        internal readonly List<Document> listDocs = new List<Document>();
        public Document MdiActiveDocument { get; internal set; }
        public int Count => listDocs.Count;
        public event DocumentCollectionEventHandler DocumentCreated;
        public event DocumentCollectionEventHandler DocumentActivated;
        public event DocumentDestroyedEventHandler DocumentDestroyed;
        public event DocumentLockModeChangedEventHandler DocumentLockModeChanged;

        internal void RaiseCreated(Document d) => DocumentCreated?.Invoke(this, new DocumentCollectionEventArgs(d));
        internal void RaiseActivated(Document d) => DocumentActivated?.Invoke(this, new DocumentCollectionEventArgs(d));
        internal void RaiseDestroyed(string name) => DocumentDestroyed?.Invoke(this, new DocumentDestroyedEventArgs(name));
        internal void RaiseLockModeChanged(Document d, string name) => DocumentLockModeChanged?.Invoke(this, new DocumentLockModeChangedEventArgs(d, name));
        internal void Reset()
        {
            listDocs.Clear();
            MdiActiveDocument = null;
            DocumentCreated = DocumentActivated = null;
            DocumentDestroyed = null;
            DocumentLockModeChanged = null;
        }
        public IEnumerator<Document> GetEnumerator() => listDocs.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DocumentLock : DisposableWrapper { }

    public class Document
    {
        internal Point3d? ptLast;
        internal ObjectId[] arrPickFirst = new ObjectId[0];
        /// <summary>Model-space entities in the order they were appended (UNDO, SelectLast).</summary>
        internal readonly List<ObjectId> listAppended = new List<ObjectId>();

        internal Document(Database db, string name)
        {
            Database = db;
            Name = name;
            Editor = new Editor(this);
            Window = new Window(this);
            db.EntityAppended += e => listAppended.Add(e.ObjectId);
        }

        public string Name { get; internal set; }
        public Database Database { get; }
        public Editor Editor { get; }
        public Window Window { get; }
        public TransactionManager TransactionManager => Database.TransactionManager;
        public bool IsActive => Application.DocumentManager.MdiActiveDocument == this;
        public bool IsReadOnly => false;
        public DocumentLock LockDocument() => new DocumentLock();
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand) => CadHost.Send(this, command, activate);

        public event CommandEventHandler CommandWillStart;
        public event CommandEventHandler CommandEnded;
        public event CommandEventHandler CommandCancelled;
        public event CommandEventHandler CommandFailed;
        internal void RaiseCommand(int kind, string name)
        {
            var e = new CommandEventArgs(name);
            (kind == 0 ? CommandWillStart : kind == 1 ? CommandEnded : kind == 2 ? CommandCancelled : CommandFailed)?.Invoke(this, e);
        }
        public override string ToString() => Name;
    }
}
