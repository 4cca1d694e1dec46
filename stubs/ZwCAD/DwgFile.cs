// Stand-in for the CAD's drawing file format: a plain JSON file (see FORMAT.md), read by
// Database.ReadDwgFile / CadHost.Open and written by QSAVE, SAVEAS and Database.SaveAs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    internal static class DwgFile
    {
        // ------------------------------------------------------------ read

        public static void Read(Database db, string path)
        {
            if (!File.Exists(path)) throw new Runtime.Exception(ErrorStatus.FileNotFound, path);
            JObject jo;
            try { jo = JObject.Parse(File.ReadAllText(path, Encoding.UTF8)); }
            catch (JsonException ex) { throw new Runtime.Exception(ErrorStatus.InvalidDwgFile, path + ": " + ex.Message); }

            var lt = db.Table<LinetypeTable>(db.LinetypeTableId);
            foreach (JToken t in Arr(jo, "linetypes"))
            {
                string name = t.Type == JTokenType.String ? (string)t : (string)t["name"];
                if (!string.IsNullOrEmpty(name) && !lt.Has(name)) lt.Add(new LinetypeTableRecord { Name = name, Comments = (string)t.SelectToken("description") ?? "" });
            }
            foreach (JObject t in Arr(jo, "layers").OfType<JObject>())
            {
                var r = Layer(db, (string)t["name"] ?? "0");
                r.Color = Color.FromColorIndex(ColorMethod.ByAci, (short)((int?)t["color"] ?? 7));
                r.IsOff = (bool?)t["isOff"] ?? false;
                r.IsLocked = (bool?)t["isLocked"] ?? false;
                r.IsFrozen = (bool?)t["isFrozen"] ?? false;
                r.strLinetype = (string)t["linetype"] ?? "Continuous";
            }
            var ts = db.Table<TextStyleTable>(db.TextStyleTableId);
            foreach (JToken t in Arr(jo, "textStyles"))
            {
                string name = t.Type == JTokenType.String ? (string)t : (string)t["name"];
                if (string.IsNullOrEmpty(name)) continue;
                var r = ts.Has(name) ? (TextStyleTableRecord)ts[name].Object : (TextStyleTableRecord)ts[name = AddRecord(ts, new TextStyleTableRecord { Name = name })].Object;
                r.FileName = (string)t.SelectToken("font") ?? r.FileName;
                r.TextSize = (double?)t.SelectToken("size") ?? r.TextSize;
            }
            var ds = db.Table<DimStyleTable>(db.DimStyleTableId);
            foreach (JToken t in Arr(jo, "dimStyles"))
            {
                string name = t.Type == JTokenType.String ? (string)t : (string)t["name"];
                if (string.IsNullOrEmpty(name)) continue;
                var r = ds.Has(name) ? (DimStyleTableRecord)ds[name].Object : (DimStyleTableRecord)ds[AddRecord(ds, new DimStyleTableRecord { Name = name })].Object;
                r.joData = t is JObject o ? (JObject)o.DeepClone() : new JObject { ["name"] = name };
                r.joData.Remove("name");
            }
            // Blocks first (all names), then their entities, so inserts may refer to any block.
            var bt = db.Blocks;
            var listBlocks = Arr(jo, "blocks").OfType<JObject>().ToList();
            foreach (JObject b in listBlocks)
            {
                string name = (string)b["name"];
                if (string.IsNullOrEmpty(name)) continue;
                BlockTableRecord btr = Block(db, name);
                foreach (ObjectId id in btr.listEntities.ToList()) db.Remove(id.Object);
                btr.Origin = Pt(b["origin"]);
            }
            foreach (JObject b in listBlocks.Where(b => !string.IsNullOrEmpty((string)b["name"])))
                foreach (JObject e in Arr(b, "entities").OfType<JObject>()) Block(db, (string)b["name"]).AppendEntity(ReadEntity(db, e));
            foreach (JObject e in Arr(jo, "entities").OfType<JObject>()) db.ModelSpace.AppendEntity(ReadEntity(db, e));
            string cl = (string)jo["clayer"];
            if (!string.IsNullOrEmpty(cl)) db.Clayer = Layer(db, cl).ObjectId;
        }

        private static string AddRecord(SymbolTable t, SymbolTableRecord r) { t.Add(r); return r.Name; }
        private static IEnumerable<JToken> Arr(JObject o, string key) => o[key] as JArray ?? new JArray();

        private static LayerTableRecord Layer(Database db, string name)
        {
            LayerTable lt = db.Layers;
            if (!lt.Has(name)) lt.Add(new LayerTableRecord { Name = name });
            return (LayerTableRecord)lt[name].Object;
        }

        private static BlockTableRecord Block(Database db, string name)
        {
            if (!db.Blocks.Has(name)) db.Blocks.Add(new BlockTableRecord { Name = name });
            return (BlockTableRecord)db.Blocks[name].Object;
        }

        private static Point3d Pt(JToken t)
        {
            if (!(t is JArray a) || a.Count < 2) return Point3d.Origin;
            return new Point3d((double)a[0], (double)a[1], a.Count > 2 ? (double)a[2] : 0);
        }

        private static Entity ReadEntity(Database db, JObject e)
        {
            string type = ((string)e["type"] ?? "").ToLowerInvariant();
            Entity ent;
            switch (type)
            {
                case "line":
                    ent = new Line(Pt(e["start"]), Pt(e["end"]));
                    break;
                case "polyline":
                case "lwpolyline":
                    {
                        var pl = new Polyline { Closed = (bool?)e["closed"] ?? false, Elevation = (double?)e["elevation"] ?? 0 };
                        var pts = Arr(e, "points").ToList();
                        var bulges = Arr(e, "bulges").ToList();
                        var widths = Arr(e, "widths").ToList();
                        double w = (double?)e["width"] ?? 0;
                        for (int i = 0; i < pts.Count; i++)
                        {
                            Point3d p = Pt(pts[i]);
                            double sw = i < widths.Count ? (double)widths[i][0] : w, ew = i < widths.Count ? (double)widths[i][1] : w;
                            pl.AddVertexAt(i, new Point2d(p.X, p.Y), i < bulges.Count ? (double)bulges[i] : 0, sw, ew);
                        }
                        ent = pl;
                        break;
                    }
                case "circle":
                    ent = new Circle(Pt(e["center"]), Vector3d.ZAxis, (double?)e["radius"] ?? 0);
                    break;
                case "mtext":
                    {
                        var mt = new MText
                        {
                            Location = Pt(e["position"] ?? e["location"]), Contents = (string)e["text"] ?? "", TextHeight = (double?)e["height"] ?? 2.5,
                            Rotation = (double?)e["rotation"] ?? 0, Width = (double?)e["width"] ?? 0,
                        };
                        JToken att = e["attachment"];
                        if (att != null) mt.Attachment = att.Type == JTokenType.Integer ? (AttachmentPoint)(int)att : (AttachmentPoint)Enum.Parse(typeof(AttachmentPoint), (string)att, true);
                        var ts = db.Table<TextStyleTable>(db.TextStyleTableId);
                        string style = (string)e["style"] ?? "Standard";
                        mt.TextStyleId = ts.Has(style) ? ts[style] : db.Textstyle;
                        ent = mt;
                        break;
                    }
                case "aligneddimension":
                    {
                        var ds = db.Table<DimStyleTable>(db.DimStyleTableId);
                        string style = (string)e["dimstyle"] ?? "Standard";
                        ent = new AlignedDimension(Pt(e["xline1"]), Pt(e["xline2"]), Pt(e["dimline"]), (string)e["text"] ?? "", ds.Has(style) ? ds[style] : db.Dimstyle)
                        { Dimscale = (double?)e["dimscale"] ?? 1 };
                        break;
                    }
                case "insert":
                case "blockreference":
                    {
                        string name = (string)e["block"] ?? (string)e["blockName"] ?? "";
                        JToken sc = e["scale"];
                        ent = new BlockReference(Pt(e["position"]), Block(db, name).ObjectId)
                        {
                            Rotation = (double?)e["rotation"] ?? 0,
                            ScaleFactors = sc == null ? new Scale3d(1) : sc is JArray a ? new Scale3d((double)a[0], (double)a[1], a.Count > 2 ? (double)a[2] : 1) : new Scale3d((double)sc),
                        };
                        break;
                    }
                default:
                    throw new Runtime.Exception(ErrorStatus.InvalidDwgFile, "unknown entity type \"" + type + "\"");
            }
            ent.Layer = Layer(db, (string)e["layer"] ?? "0").Name;
            short n = (short)((int?)e["color"] ?? 256);
            ent.Color = Color.FromColorIndex(n == 256 ? ColorMethod.ByLayer : n == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, n);
            ent.Linetype = (string)e["linetype"] ?? "ByLayer";
            ent.LinetypeScale = (double?)e["linetypeScale"] ?? 1;
            return ent;
        }

        // ------------------------------------------------------------ write

        public static void Write(Database db, string path)
        {
            var jo = new JObject
            {
                ["clayer"] = db.ClayerName,
                ["layers"] = new JArray(db.Layers.Records<LayerTableRecord>().Select(r =>
                {
                    var o = new JObject { ["name"] = r.Name, ["color"] = (int)r.Color.ColorIndex, ["linetype"] = r.strLinetype };
                    if (r.IsOff) o["isOff"] = true;
                    if (r.IsLocked) o["isLocked"] = true;
                    if (r.IsFrozen) o["isFrozen"] = true;
                    return o;
                })),
                ["linetypes"] = new JArray(db.Table<LinetypeTable>(db.LinetypeTableId).Records<LinetypeTableRecord>()
                    .Where(r => !new[] { "ByBlock", "ByLayer", "Continuous" }.Contains(r.Name, StringComparer.OrdinalIgnoreCase))
                    .Select(r => new JObject { ["name"] = r.Name, ["description"] = r.Comments })),
                ["textStyles"] = new JArray(db.Table<TextStyleTable>(db.TextStyleTableId).Records<TextStyleTableRecord>()
                    .Select(r => new JObject { ["name"] = r.Name, ["font"] = r.FileName, ["size"] = r.TextSize })),
                ["dimStyles"] = new JArray(db.Table<DimStyleTable>(db.DimStyleTableId).Records<DimStyleTableRecord>().Select(r =>
                {
                    var o = new JObject { ["name"] = r.Name };
                    o.Merge(r.joData);
                    return o;
                })),
                ["blocks"] = new JArray(db.Blocks.Records<BlockTableRecord>().Where(b => !b.IsLayout).Select(b =>
                {
                    var o = new JObject { ["name"] = b.Name };
                    if (b.Origin != Point3d.Origin) o["origin"] = Arr(b.Origin);
                    o["entities"] = new JArray(b.Entities.Select(WriteEntity));
                    return o;
                })),
                ["entities"] = new JArray(db.ModelSpace.Entities.Select(WriteEntity)),
            };
            // Number arrays (points, widths) on one line each.
            string text = Regex.Replace(jo.ToString(Formatting.Indented), @"\[\s*(-?[\d.eE+-]+(?:,\s*-?[\d.eE+-]+)*)\s*\]", m => "[" + Regex.Replace(m.Groups[1].Value, @",\s*", ", ") + "]");
            File.WriteAllText(path, text, new UTF8Encoding(false));
        }

        private static JArray Arr(Point3d p) => p.Z == 0 ? new JArray(p.X, p.Y) : new JArray(p.X, p.Y, p.Z);

        public static JObject WriteEntity(Entity ent)
        {
            var o = new JObject();
            switch (ent)
            {
                case Line l:
                    o["type"] = "line"; o["start"] = Arr(l.StartPoint); o["end"] = Arr(l.EndPoint);
                    break;
                case Polyline pl:
                    o["type"] = "polyline";
                    var range = Enumerable.Range(0, pl.NumberOfVertices).ToList();
                    o["points"] = new JArray(range.Select(i => new JArray(pl.GetPoint2dAt(i).X, pl.GetPoint2dAt(i).Y)));
                    if (range.Any(i => pl.GetBulgeAt(i) != 0)) o["bulges"] = new JArray(range.Select(i => pl.GetBulgeAt(i)));
                    if (range.Any(i => pl.GetStartWidthAt(i) != 0 || pl.GetEndWidthAt(i) != 0))
                        o["widths"] = new JArray(range.Select(i => new JArray(pl.GetStartWidthAt(i), pl.GetEndWidthAt(i))));
                    if (pl.Closed) o["closed"] = true;
                    if (pl.Elevation != 0) o["elevation"] = pl.Elevation;
                    break;
                case Circle c:
                    o["type"] = "circle"; o["center"] = Arr(c.Center); o["radius"] = c.Radius;
                    break;
                case MText mt:
                    o["type"] = "mtext"; o["position"] = Arr(mt.Location); o["text"] = mt.Contents; o["height"] = mt.TextHeight;
                    if (mt.Rotation != 0) o["rotation"] = mt.Rotation;
                    if (mt.Width != 0) o["width"] = mt.Width;
                    o["attachment"] = mt.Attachment.ToString();
                    if (mt.TextStyleId.Object is TextStyleTableRecord ts) o["style"] = ts.Name;
                    break;
                case AlignedDimension ad:
                    o["type"] = "aligneddimension"; o["xline1"] = Arr(ad.XLine1Point); o["xline2"] = Arr(ad.XLine2Point); o["dimline"] = Arr(ad.DimLinePoint);
                    o["text"] = ad.DimensionText;
                    if (ad.DimensionStyle.Object is DimStyleTableRecord dsr) o["dimstyle"] = dsr.Name;
                    if (ad.Dimscale != 1) o["dimscale"] = ad.Dimscale;
                    break;
                case BlockReference br:
                    o["type"] = "insert"; o["block"] = br.Name; o["position"] = Arr(br.Position);
                    Scale3d s = br.ScaleFactors;
                    if (s.X != 1 || s.Y != 1 || s.Z != 1) o["scale"] = s.X == s.Y && s.Y == s.Z ? (JToken)s.X : new JArray(s.X, s.Y, s.Z);
                    if (br.Rotation != 0) o["rotation"] = br.Rotation;
                    break;
                default:
                    o["type"] = ent.GetType().Name.ToLowerInvariant();
                    break;
            }
            o["layer"] = ent.Layer;
            if (ent.Color.ColorIndex != 256) o["color"] = (int)ent.Color.ColorIndex;
            if (ent.Linetype != "ByLayer") o["linetype"] = ent.Linetype;
            if (ent.LinetypeScale != 1) o["linetypeScale"] = ent.LinetypeScale;
            return o;
        }

        // ------------------------------------------------------------ cloning (WblockCloneObjects)

        public static Entity CloneEntity(Entity ent, Database dst) => ReadEntity(dst, WriteEntity(ent));

        public static SymbolTableRecord CloneRecord(SymbolTableRecord rec)
        {
            var copy = (SymbolTableRecord)Activator.CreateInstance(rec.GetType());
            copy.Name = rec.Name;
            copy.CopyFrom(rec);
            return copy;
        }
    }
}
