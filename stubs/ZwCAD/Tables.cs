// Stand-in for the CAD API's symbol tables and their records (ZwSoft.ZwCAD.DatabaseServices).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private readonly Dictionary<string, ObjectId> dicNames = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        private readonly List<ObjectId> listOrder = new List<ObjectId>();

        public bool Has(string name) => name != null && dicNames.TryGetValue(name, out ObjectId id) && id.IsValid && !id.IsErased;
        public bool Has(ObjectId id) => listOrder.Contains(id) && !id.IsErased;
        public ObjectId this[string name] => Has(name) ? dicNames[name] : throw new Runtime.Exception(ErrorStatus.KeyNotFound, name);

        public ObjectId Add(SymbolTableRecord record)
        {
            if (string.IsNullOrEmpty(record.Name)) throw new Runtime.Exception(ErrorStatus.InvalidInput, "record without a name");
            if (Has(record.Name)) throw new Runtime.Exception(ErrorStatus.DuplicateRecordName, record.Name);
            ObjectId id = Database.AddObject(record, ObjectId);
            dicNames[record.Name] = id;
            listOrder.Add(id);
            return id;
        }

        internal void RemoveRecord(SymbolTableRecord rec)
        {
            if (rec == null) return;
            listOrder.Remove(rec.ObjectId);
            if (dicNames.TryGetValue(rec.Name, out ObjectId id) && id == rec.ObjectId) dicNames.Remove(rec.Name);
        }

        internal void Rename(SymbolTableRecord rec, string oldName)
        {
            if (oldName != null && dicNames.TryGetValue(oldName, out ObjectId id) && id == rec.ObjectId) dicNames.Remove(oldName);
            dicNames[rec.Name] = rec.ObjectId;
        }

        internal IEnumerable<T> Records<T>() where T : SymbolTableRecord => this.Select(id => id.Object).OfType<T>();
        public IEnumerator<ObjectId> GetEnumerator() => listOrder.Where(id => id.IsValid && !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BlockTable : SymbolTable { }
    public class LayerTable : SymbolTable { }
    public class LinetypeTable : SymbolTable { }
    public class TextStyleTable : SymbolTable { }
    public class DimStyleTable : SymbolTable { }

    public class SymbolTableRecord : DBObject
    {
        private string strName;
        public string Name
        {
            get => strName;
            set { string old = strName; strName = value; (OwnerId.Object as SymbolTable)?.Rename(this, old); }
        }
        internal virtual void CopyFrom(SymbolTableRecord src) { }
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public static string ModelSpace => "*Model_Space";
        public static string PaperSpace => "*Paper_Space";
        internal readonly List<ObjectId> listEntities = new List<ObjectId>();
        public Point3d Origin { get; set; }
        public bool IsLayout => Name != null && Name.StartsWith("*", StringComparison.Ordinal);
        public bool IsAnonymous => Name != null && Name.StartsWith("*", StringComparison.Ordinal) && !IsLayout;

        public ObjectId AppendEntity(Entity entity)
        {
            if (Database == null) throw new Runtime.Exception(ErrorStatus.NotApplicable, "block table record is not in a database");
            if (!entity.IsLayerSet) entity.Layer = Database.ClayerName;
            ObjectId id = Database.AddObject(entity, ObjectId);
            listEntities.Add(id);
            if (ObjectId == Database.ModelSpaceId) Database.RaiseAppended(entity);
            return id;
        }

        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            var ids = new ObjectIdCollection();
            if (Database == null) return ids;
            foreach (BlockReference br in Database.Objects.OfType<BlockReference>().ToList())
                if (!br.IsErased && br.BlockTableRecord == ObjectId && br.OwnerId.IsValid && !br.OwnerId.IsErased) ids.Add(br.ObjectId);
            return ids;
        }

        internal IEnumerable<Entity> Entities => this.Select(id => id.Object).OfType<Entity>();
        public IEnumerator<ObjectId> GetEnumerator() => listEntities.Where(id => id.IsValid && !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public bool IsOff { get; set; }
        public bool IsLocked { get; set; }
        public bool IsFrozen { get; set; }
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        internal string strLinetype = "Continuous";
        public ObjectId LinetypeObjectId
        {
            get { LinetypeTable lt = Database?.Table<LinetypeTable>(Database.LinetypeTableId); return lt != null && lt.Has(strLinetype) ? lt[strLinetype] : ObjectId.Null; }
            set { if (value.Object is LinetypeTableRecord r) strLinetype = r.Name; }
        }
        internal override void CopyFrom(SymbolTableRecord src)
        {
            var s = (LayerTableRecord)src;
            IsOff = s.IsOff; IsLocked = s.IsLocked; IsFrozen = s.IsFrozen; Color = s.Color; strLinetype = s.strLinetype;
        }
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        public string Comments { get; set; } = "";
        public string AsciiDescription { get => Comments; set => Comments = value; }
        internal override void CopyFrom(SymbolTableRecord src) { Comments = ((LinetypeTableRecord)src).Comments; }
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public double TextSize { get; set; }
        public string FileName { get; set; } = "";
        public string BigFontFileName { get; set; } = "";
        internal override void CopyFrom(SymbolTableRecord src)
        {
            var s = (TextStyleTableRecord)src;
            TextSize = s.TextSize; FileName = s.FileName; BigFontFileName = s.BigFontFileName;
        }
    }

    public class DimStyleTableRecord : SymbolTableRecord
    {
        /// <summary>The style's variables as read from the drawing file (kept as they are).</summary>
        internal Newtonsoft.Json.Linq.JObject joData = new Newtonsoft.Json.Linq.JObject();
        internal override void CopyFrom(SymbolTableRecord src) { joData = (Newtonsoft.Json.Linq.JObject)((DimStyleTableRecord)src).joData.DeepClone(); }
    }
}
