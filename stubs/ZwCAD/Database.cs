// Stand-in for the CAD API's ZwSoft.ZwCAD.DatabaseServices core: in-memory drawing database,
// object ids, transactions, collections, extents and host services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }
    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, XrefMangleName = 3, MangleName = 4 }
    public enum DxfCode { Invalid = -9999, Start = 0, Text = 1, BlockName = 2, LayerName = 8 }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(Database db, long handle) { Database = db; Handle = handle; }
        public Database Database { get; }
        public long Handle { get; }
        public static ObjectId Null => default;
        public bool IsNull => Database == null || Handle == 0;
        public bool IsValid => !IsNull && Database.dicObjects.ContainsKey(Handle);
        public bool IsErased => IsValid && Database.dicObjects[Handle].IsErased;
        internal DBObject Object => IsValid ? Database.dicObjects[Handle] : null;
        public bool Equals(ObjectId o) => Handle == o.Handle && (IsNull ? o.IsNull : Database == o.Database);
        public override bool Equals(object o) => o is ObjectId id && Equals(id);
        public override int GetHashCode() => Handle.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public override string ToString() => "(" + Handle + ")";
    }

    public class ObjectIdCollection : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> listIds = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { listIds.AddRange(ids); }
        public int Add(ObjectId id) { listIds.Add(id); return listIds.Count - 1; }
        public void Remove(ObjectId id) => listIds.Remove(id);
        public bool Contains(ObjectId id) => listIds.Contains(id);
        public void Clear() => listIds.Clear();
        public int Count => listIds.Count;
        public ObjectId this[int i] { get => listIds[i]; set => listIds[i] = value; }
        public IEnumerator<ObjectId> GetEnumerator() => listIds.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => listIds.GetEnumerator();
    }

    public class DBObjectCollection : IEnumerable<DBObject>, IDisposable
    {
        private readonly List<DBObject> listObjs = new List<DBObject>();
        public int Add(DBObject o) { listObjs.Add(o); return listObjs.Count - 1; }
        public void Remove(DBObject o) => listObjs.Remove(o);
        public bool Contains(DBObject o) => listObjs.Contains(o);
        public void Clear() => listObjs.Clear();
        public int Count => listObjs.Count;
        public DBObject this[int i] { get => listObjs[i]; set => listObjs[i] = value; }
        public IEnumerator<DBObject> GetEnumerator() => listObjs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => listObjs.GetEnumerator();
        public void Dispose() { }
    }

    public class IdMapping : IDisposable
    {
        public void Dispose() { }
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }
        public void AddPoint(Point3d p)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }
        public void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }
        internal static Extents3d? FromPoints(IEnumerable<Point3d> pts)
        {
            Extents3d? ext = null;
            foreach (Point3d p in pts)
            {
                if (ext == null) ext = new Extents3d(p, p);
                else { Extents3d e = ext.Value; e.AddPoint(p); ext = e; }
            }
            return ext;
        }
        public override string ToString() => "(" + MinPoint + "," + MaxPoint + ")";
    }

    public class DBObject : RXObject
    {
        internal bool bWrite;
        public ObjectId ObjectId { get; internal set; }
        public ObjectId OwnerId { get; internal set; }
        public Database Database => ObjectId.Database;
        public bool IsErased { get; internal set; }
        public bool IsWriteEnabled => bWrite || ObjectId.IsNull;
        public bool IsNewObject => ObjectId.IsNull;
        public void UpgradeOpen() { bWrite = true; }
        public void DowngradeOpen() { bWrite = false; }
        public void Erase() => Erase(true);
        public void Erase(bool erasing)
        {
            if (IsErased == erasing) return;
            IsErased = erasing;
            Database?.TransactionManager.TopTransaction?.listErased.Add(this);
        }
    }

    public class TransactionManager : RXObject
    {
        internal readonly List<Transaction> listOpen = new List<Transaction>();
        internal TransactionManager(Database db) { Database = db; }
        internal Database Database { get; }
        public Transaction StartTransaction() { Transaction t = new Transaction(this); listOpen.Add(t); return t; }
        public Transaction TopTransaction => listOpen.Count == 0 ? null : listOpen[listOpen.Count - 1];
        public int NumberOfActiveTransactions => listOpen.Count;
        public DBObject GetObject(ObjectId id, OpenMode mode) => Transaction.Open(id, mode, false);
    }

    /// <summary>Abort (or Dispose without Commit) undoes the appends and erases made while it was open.</summary>
    public class Transaction : RXObject
    {
        private readonly TransactionManager tm;
        private bool bDone;
        internal readonly List<DBObject> listAdded = new List<DBObject>(), listErased = new List<DBObject>();
        internal Transaction(TransactionManager m) { tm = m; }
        public TransactionManager TransactionManager => tm;
        public DBObject GetObject(ObjectId id, OpenMode mode) => Open(id, mode, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => Open(id, mode, openErased);
        internal static DBObject Open(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) throw new Runtime.Exception(ErrorStatus.InvalidInput, "null object id");
            DBObject o = id.Object ?? throw new Runtime.Exception(ErrorStatus.KeyNotFound, "unknown object id " + id);
            if (o.IsErased && !openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
            o.bWrite = mode == OpenMode.ForWrite;
            return o;
        }
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add && !listAdded.Contains(obj)) listAdded.Add(obj);
        }
        public void Commit() { Finish(); }
        public void Abort()
        {
            if (bDone) return;
            foreach (DBObject o in listErased) o.IsErased = !o.IsErased;
            foreach (DBObject o in listAdded) tm.Database.Remove(o);
            Finish();
        }
        private void Finish()
        {
            if (bDone) return;
            bDone = true;
            tm.listOpen.Remove(this);
            // Changes of a committed inner transaction belong to the outer one from now on.
            Transaction outer = tm.TopTransaction;
            if (outer != null) { outer.listAdded.AddRange(listAdded); outer.listErased.AddRange(listErased); }
        }
        public override void Dispose() { if (!bDone) Abort(); base.Dispose(); }
    }

    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        public static HostApplicationServices WorkingDatabase => Current;
        public int releaseMarketVersion => 2024;
        /// <summary>Extra folders searched for support files such as acad.lin (stand-in setting).</summary>
        public static List<string> SupportPaths { get; } = new List<string>();

        internal static string FindFile(string name, Database db)
        {
            if (File.Exists(name)) return Path.GetFullPath(name);
            var listDirs = new List<string> { Directory.GetCurrentDirectory() };
            string active = ApplicationServices.Application.DocumentManager.MdiActiveDocument?.Name;
            if (!string.IsNullOrEmpty(active)) listDirs.Add(Path.GetDirectoryName(Path.GetFullPath(active)));
            if (!string.IsNullOrEmpty(db?.Filename)) listDirs.Add(Path.GetDirectoryName(Path.GetFullPath(db.Filename)));
            listDirs.Add(AppDomain.CurrentDomain.BaseDirectory);
            listDirs.Add(Path.GetDirectoryName(typeof(HostApplicationServices).Assembly.Location));
            listDirs.AddRange(ApplicationServices.CadHost.PluginFolders);
            listDirs.AddRange(SupportPaths);
            foreach (string dir in listDirs.Where(d => !string.IsNullOrEmpty(d)))
            {
                string p = Path.Combine(dir, name);
                if (File.Exists(p)) return p;
                // Case-insensitive match (Linux file systems).
                if (Directory.Exists(dir))
                {
                    string f = Directory.GetFiles(dir).FirstOrDefault(x => string.Equals(Path.GetFileName(x), name, StringComparison.OrdinalIgnoreCase));
                    if (f != null) return f;
                }
            }
            return null;
        }
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => db.ModelSpaceId;
    }

    public class Database : RXObject
    {
        internal readonly Dictionary<long, DBObject> dicObjects = new Dictionary<long, DBObject>();
        private long nNextHandle = 1;
        internal event Action<Entity> EntityAppended;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            BlockTableId = AddObject(new BlockTable(), ObjectId.Null);
            LayerTableId = AddObject(new LayerTable(), ObjectId.Null);
            LinetypeTableId = AddObject(new LinetypeTable(), ObjectId.Null);
            TextStyleTableId = AddObject(new TextStyleTable(), ObjectId.Null);
            DimStyleTableId = AddObject(new DimStyleTable(), ObjectId.Null);
            foreach (string s in new[] { "ByBlock", "ByLayer", "Continuous" }) Table<LinetypeTable>(LinetypeTableId).Add(new LinetypeTableRecord { Name = s });
            Clayer = Table<LayerTable>(LayerTableId).Add(new LayerTableRecord { Name = "0" });
            Celtype = Table<LinetypeTable>(LinetypeTableId)["ByLayer"];
            ModelSpaceId = Table<BlockTable>(BlockTableId).Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            Table<BlockTable>(BlockTableId).Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            Textstyle = Table<TextStyleTable>(TextStyleTableId).Add(new TextStyleTableRecord { Name = "Standard" });
            Dimstyle = Table<DimStyleTable>(DimStyleTableId).Add(new DimStyleTableRecord { Name = "Standard" });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId LinetypeTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId DimStyleTableId { get; }
        internal ObjectId ModelSpaceId { get; }
        public ObjectId CurrentSpaceId => ModelSpaceId;
        public ObjectId Clayer { get; set; }
        public ObjectId Celtype { get; set; }
        public ObjectId Textstyle { get; set; }
        public ObjectId Dimstyle { get; set; }
        public string Filename { get; internal set; } = "";

        internal T Table<T>(ObjectId id) where T : DBObject => (T)dicObjects[id.Handle];
        internal BlockTable Blocks => Table<BlockTable>(BlockTableId);
        internal LayerTable Layers => Table<LayerTable>(LayerTableId);
        internal BlockTableRecord ModelSpace => Table<BlockTableRecord>(ModelSpaceId);
        internal string ClayerName => (Clayer.Object as LayerTableRecord)?.Name ?? "0";

        internal ObjectId AddObject(DBObject o, ObjectId owner)
        {
            if (!o.ObjectId.IsNull) throw new Runtime.Exception(ErrorStatus.InvalidInput, "object is already in a database");
            ObjectId id = new ObjectId(this, nNextHandle++);
            dicObjects[id.Handle] = o;
            o.ObjectId = id;
            o.OwnerId = owner;
            o.bWrite = true;
            TransactionManager.TopTransaction?.listAdded.Add(o);
            return id;
        }

        /// <summary>Takes an object out of the database again (abort/undo).</summary>
        internal void Remove(DBObject o)
        {
            if (o.ObjectId.IsNull || o.Database != this) return;
            if (o.OwnerId.Object is BlockTableRecord btr) btr.listEntities.Remove(o.ObjectId);
            if (o.OwnerId.Object is SymbolTable st) st.RemoveRecord(o as SymbolTableRecord);
            dicObjects.Remove(o.ObjectId.Handle);
        }

        internal IEnumerable<DBObject> Objects => dicObjects.Values;

        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            DwgFile.Read(this, fileName);
            Filename = fileName;
        }

        public void SaveAs(string fileName, object version = null)
        {
            DwgFile.Write(this, fileName);
        }

        public void LoadLineTypeFile(string lineTypeName, string fileName)
        {
            LinetypeTable lt = Table<LinetypeTable>(LinetypeTableId);
            string path = HostApplicationServices.FindFile(fileName, this);
            if (path == null) throw new Runtime.Exception(ErrorStatus.FileNotFound, fileName);
            bool bAll = lineTypeName == "*";
            bool bFound = false;
            foreach (string line in File.ReadAllLines(path))
            {
                if (!line.StartsWith("*") || line.IndexOf(',') < 2) continue;
                string name = line.Substring(1, line.IndexOf(',') - 1).Trim();
                if (!bAll && !string.Equals(name, lineTypeName, StringComparison.OrdinalIgnoreCase)) continue;
                bFound = true;
                if (!lt.Has(name)) lt.Add(new LinetypeTableRecord { Name = name, Comments = line.Substring(line.IndexOf(',') + 1) });
            }
            // ByLayer/ByBlock/Continuous are built in.
            if (!bFound && !lt.Has(lineTypeName)) throw new Runtime.Exception(ErrorStatus.UndefinedLineType, lineTypeName);
        }

        /// <summary>Copies block definitions (with their entities, layers and nested blocks) or
        /// dim styles from this database into the table that owns ownerId's records.</summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            Database dst = id.Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "owner id");
            foreach (ObjectId src in identifiers)
            {
                DBObject o = src.Object;
                if (o is BlockTableRecord btr) CloneBlock(btr, dst, cloning);
                else if (o is SymbolTableRecord rec) CloneRecord(rec, dst, cloning);
                else if (o is Entity ent && id.Object is BlockTableRecord owner)
                {
                    CloneEntityNeeds(ent, dst);
                    owner.AppendEntity(DwgFile.CloneEntity(ent, dst));
                }
            }
        }

        private ObjectId CloneBlock(BlockTableRecord btr, Database dst, DuplicateRecordCloning cloning)
        {
            BlockTable bt = dst.Blocks;
            BlockTableRecord target;
            if (bt.Has(btr.Name))
            {
                target = (BlockTableRecord)bt[btr.Name].Object;
                if (cloning != DuplicateRecordCloning.Replace) return target.ObjectId;
                foreach (ObjectId e in target.listEntities.ToList()) dst.Remove(e.Object);
            }
            else bt.Add(target = new BlockTableRecord { Name = btr.Name });
            target.Origin = btr.Origin;
            foreach (ObjectId eid in btr.listEntities)
            {
                Entity ent = eid.Object as Entity;
                if (ent == null || ent.IsErased) continue;
                CloneEntityNeeds(ent, dst);
                target.AppendEntity(DwgFile.CloneEntity(ent, dst));
            }
            return target.ObjectId;
        }

        private void CloneEntityNeeds(Entity ent, Database dst)
        {
            if (!dst.Layers.Has(ent.Layer))
            {
                if (Layers.Has(ent.Layer)) CloneRecord((SymbolTableRecord)Layers[ent.Layer].Object, dst, DuplicateRecordCloning.Ignore);
                else dst.Layers.Add(new LayerTableRecord { Name = ent.Layer });
            }
            if (ent is BlockReference br && br.BlockTableRecord.Object is BlockTableRecord inner) CloneBlock(inner, dst, DuplicateRecordCloning.Ignore);
        }

        private void CloneRecord(SymbolTableRecord rec, Database dst, DuplicateRecordCloning cloning)
        {
            SymbolTable table = dst.TableFor(rec);
            SymbolTableRecord copy = DwgFile.CloneRecord(rec);
            if (table.Has(rec.Name))
            {
                if (cloning != DuplicateRecordCloning.Replace) return;
                ((SymbolTableRecord)table[rec.Name].Object).CopyFrom(copy);
            }
            else table.Add(copy);
        }

        internal void RaiseAppended(Entity e) => EntityAppended?.Invoke(e);

        internal SymbolTable TableFor(SymbolTableRecord r) => Table<SymbolTable>(r is LayerTableRecord ? LayerTableId : r is BlockTableRecord ? BlockTableId
            : r is LinetypeTableRecord ? LinetypeTableId : r is TextStyleTableRecord ? TextStyleTableId : DimStyleTableId);
    }
}
