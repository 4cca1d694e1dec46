// Stand-in for the CAD API's entities (ZwSoft.ZwCAD.DatabaseServices): Line, Polyline, Circle,
// MText, AlignedDimension, BlockReference, with real geometry and extents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZwSoft.ZwCAD.Colors;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

namespace ZwSoft.ZwCAD.DatabaseServices
{
    public enum AttachmentPoint { TopLeft = 1, TopCenter = 2, TopRight = 3, MiddleLeft = 4, MiddleCenter = 5, MiddleRight = 6, BottomLeft = 7, BottomCenter = 8, BottomRight = 9 }

    public class Entity : DBObject
    {
        // A layer not set by the time the entity is appended becomes the database's current layer.
        private string strLayer;
        public string Layer { get => strLayer ?? "0"; set => strLayer = value; }
        internal bool IsLayerSet => strLayer != null;
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        public int ColorIndex { get => Color.ColorIndex; set => Color = Color.FromColorIndex(ColorMethod.ByAci, (short)value); }
        public string Linetype { get; set; } = "ByLayer";
        public double LinetypeScale { get; set; } = 1.0;
        public bool Visible { get; set; } = true;
        public ObjectId BlockId => OwnerId;

        /// <summary>Null when the entity has no extents.</summary>
        public Extents3d? Bounds => Extents3d.FromPoints(ExtentPoints(0));
        public Extents3d GeometricExtents => Bounds ?? throw new Runtime.Exception(ErrorStatus.NullExtents);
        public void RecordGraphicsModified(bool isModified) { }
        public void SetDatabaseDefaults() { Layer = ApplicationServices.Application.DocumentManager.MdiActiveDocument?.Database.ClayerName ?? "0"; }
        /// <summary>Only the displacement of the matrix is applied (Matrix3d.Displacement).</summary>
        public void TransformBy(Matrix3d transform) => MoveBy(transform.vDisplacement);
        internal virtual void MoveBy(Vector3d v) { }

        /// <summary>Points whose box is the entity's extents (depth guards recursive blocks).</summary>
        internal virtual IEnumerable<Point3d> ExtentPoints(int depth) => Enumerable.Empty<Point3d>();
    }

    public class Curve : Entity
    {
        public virtual Point3d StartPoint { get; set; }
        public virtual Point3d EndPoint { get; set; }
        public bool Closed { get; set; }
    }

    public class Line : Curve
    {
        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }
        public Vector3d Delta => EndPoint - StartPoint;
        /// <summary>Radians in [0, 2π), from StartPoint to EndPoint in the XY plane.</summary>
        public double Angle
        {
            get
            {
                double a = Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X);
                if (a < 0) a += 2 * Math.PI;
                return a >= 2 * Math.PI ? 0 : a;
            }
        }
        public double Length => StartPoint.DistanceTo(EndPoint);
        internal override IEnumerable<Point3d> ExtentPoints(int depth) => new[] { StartPoint, EndPoint };
        internal override void MoveBy(Vector3d v) { StartPoint += v; EndPoint += v; }
    }

    public class Polyline : Curve
    {
        private struct st_Vertex { public Point2d pt; public double dBulge, dStartWidth, dEndWidth; }
        private readonly List<st_Vertex> listVertices = new List<st_Vertex>();

        public Polyline() { }
        public Polyline(int vertices) { }
        public int NumberOfVertices => listVertices.Count;
        public double Elevation { get; set; }
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
            => listVertices.Insert(index, new st_Vertex { pt = pt, dBulge = bulge, dStartWidth = startWidth, dEndWidth = endWidth });
        public void RemoveVertexAt(int index) => listVertices.RemoveAt(index);
        public Point2d GetPoint2dAt(int index) => listVertices[index].pt;
        public Point3d GetPoint3dAt(int index) => new Point3d(listVertices[index].pt.X, listVertices[index].pt.Y, Elevation);
        public void SetPointAt(int index, Point2d pt) { st_Vertex v = listVertices[index]; v.pt = pt; listVertices[index] = v; }
        internal override void MoveBy(Vector3d v) { for (int i = 0; i < NumberOfVertices; i++) SetPointAt(i, new Point2d(GetPoint2dAt(i).X + v.X, GetPoint2dAt(i).Y + v.Y)); Elevation += v.Z; }
        public double GetBulgeAt(int index) => listVertices[index].dBulge;
        public double GetStartWidthAt(int index) => listVertices[index].dStartWidth;
        public double GetEndWidthAt(int index) => listVertices[index].dEndWidth;
        public double ConstantWidth
        {
            get => listVertices.Count == 0 ? 0 : listVertices[0].dStartWidth;
            set { for (int i = 0; i < listVertices.Count; i++) { st_Vertex v = listVertices[i]; v.dStartWidth = v.dEndWidth = value; listVertices[i] = v; } }
        }
        public override Point3d StartPoint { get => NumberOfVertices == 0 ? default : GetPoint3dAt(0); set { if (NumberOfVertices > 0) SetPointAt(0, new Point2d(value.X, value.Y)); } }
        public override Point3d EndPoint
        {
            get => NumberOfVertices == 0 ? default : Closed ? StartPoint : GetPoint3dAt(NumberOfVertices - 1);
            set { if (NumberOfVertices > 0) SetPointAt(NumberOfVertices - 1, new Point2d(value.X, value.Y)); }
        }
        private int SegmentCount => NumberOfVertices < 2 ? 0 : Closed ? NumberOfVertices : NumberOfVertices - 1;
        public double Length
        {
            get
            {
                double d = 0;
                for (int i = 0; i < SegmentCount; i++)
                {
                    Point2d a = listVertices[i].pt, b = listVertices[(i + 1) % NumberOfVertices].pt;
                    double c = a.GetDistanceTo(b), bulge = listVertices[i].dBulge;
                    if (Math.Abs(bulge) < 1e-12) d += c;
                    else { double th = 4 * Math.Atan(Math.Abs(bulge)); d += c / (2 * Math.Sin(th / 2)) * th; }
                }
                return d;
            }
        }

        internal override IEnumerable<Point3d> ExtentPoints(int depth)
        {
            var list = new List<Point3d>();
            for (int i = 0; i < NumberOfVertices; i++)
            {
                double w = Math.Max(Math.Max(listVertices[i].dStartWidth, listVertices[i].dEndWidth),
                    i > 0 ? listVertices[i - 1].dEndWidth : Closed ? listVertices[NumberOfVertices - 1].dEndWidth : 0) / 2;
                foreach (Point2d p in SegmentPoints(i))
                {
                    list.Add(new Point3d(p.X - w, p.Y - w, Elevation));
                    list.Add(new Point3d(p.X + w, p.Y + w, Elevation));
                }
            }
            return list;
        }

        /// <summary>The vertex and, for an arc segment, points sampled along the arc.</summary>
        private IEnumerable<Point2d> SegmentPoints(int i)
        {
            Point2d a = listVertices[i].pt;
            yield return a;
            double bulge = listVertices[i].dBulge;
            if (i >= SegmentCount || Math.Abs(bulge) < 1e-12) yield break;
            Point2d b = listVertices[(i + 1) % NumberOfVertices].pt;
            double c = a.GetDistanceTo(b);
            if (c < 1e-12) yield break;
            double ux = (b.X - a.X) / c, uy = (b.Y - a.Y) / c, h = c * (1 - bulge * bulge) / (4 * bulge);
            double cx = (a.X + b.X) / 2 - uy * h, cy = (a.Y + b.Y) / 2 + ux * h;
            double r = Math.Sqrt((a.X - cx) * (a.X - cx) + (a.Y - cy) * (a.Y - cy)), a0 = Math.Atan2(a.Y - cy, a.X - cx), sweep = 4 * Math.Atan(bulge);
            for (int k = 1; k < 32; k++) yield return new Point2d(cx + r * Math.Cos(a0 + sweep * k / 32), cy + r * Math.Sin(a0 + sweep * k / 32));
        }
    }

    public class Circle : Curve
    {
        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
        public Point3d Center { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double Radius { get; set; }
        public double Diameter => 2 * Radius;
        public double Circumference => 2 * Math.PI * Radius;
        internal override void MoveBy(Vector3d v) { Center += v; }
        public override Point3d StartPoint { get => new Point3d(Center.X + Radius, Center.Y, Center.Z); set { } }
        public override Point3d EndPoint { get => StartPoint; set { } }
        internal override IEnumerable<Point3d> ExtentPoints(int depth) => new[]
        {
            new Point3d(Center.X - Radius, Center.Y - Radius, Center.Z), new Point3d(Center.X + Radius, Center.Y + Radius, Center.Z)
        };
    }

    public class MText : Entity
    {
        public Point3d Location { get; set; }
        public double Rotation { get; set; }
        public double TextHeight { get; set; } = 2.5;
        public double Width { get; set; }
        public AttachmentPoint Attachment { get; set; } = AttachmentPoint.TopLeft;
        public string Contents { get; set; } = "";
        public ObjectId TextStyleId { get; set; }
        internal override void MoveBy(Vector3d v) { Location += v; }
        /// <summary>Contents without formatting codes, lines joined by \r\n.</summary>
        public string Text => string.Join("\r\n", Lines());

        private string[] Lines()
        {
            string s = Regex.Replace(Contents ?? "", @"\\[A-OQ-Za-oq-z][^;\\{}]*;|[{}]", "");
            return s.Replace("\\P", "\n").Replace("\r", "").Split('\n');
        }

        /// <summary>Approximate: Latin characters 0.7 of the height wide, wide (CJK) characters 1.0.</summary>
        internal override IEnumerable<Point3d> ExtentPoints(int depth)
        {
            string[] lines = Lines();
            double h = TextHeight, w = lines.Max(l => l.Sum(ch => ch >= 0x1100 ? 1.0 : 0.7)) * h;
            double ht = h * (lines.Length + (lines.Length - 1) * 0.667);
            int col = ((int)Attachment - 1) % 3, row = ((int)Attachment - 1) / 3;
            double x0 = -w * col / 2.0, y1 = row == 0 ? 0 : row == 1 ? ht / 2 : ht;
            double cos = Math.Cos(Rotation), sin = Math.Sin(Rotation);
            foreach (var (x, y) in new[] { (x0, y1 - ht), (x0 + w, y1 - ht), (x0, y1), (x0 + w, y1) })
                yield return new Point3d(Location.X + x * cos - y * sin, Location.Y + x * sin + y * cos, Location.Z);
        }
    }

    /// <summary>Aligned dimension: the two measured points, a point on the dimension line, its text ("" shows the measurement) and style.</summary>
    public class AlignedDimension : Entity
    {
        public AlignedDimension() { }
        public AlignedDimension(Point3d xLine1Point, Point3d xLine2Point, Point3d dimLinePoint, string dimensionText, ObjectId dimensionStyle)
        { XLine1Point = xLine1Point; XLine2Point = xLine2Point; DimLinePoint = dimLinePoint; DimensionText = dimensionText ?? ""; DimensionStyle = dimensionStyle; }
        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d DimLinePoint { get; set; }
        public string DimensionText { get; set; } = "";
        public ObjectId DimensionStyle { get; set; }
        public double Dimscale { get; set; } = 1;
        public double Measurement => XLine1Point.DistanceTo(XLine2Point);
        internal override IEnumerable<Point3d> ExtentPoints(int depth) => new[] { XLine1Point, XLine2Point, DimLinePoint };
    }

    public class BlockReference : Entity
    {
        public BlockReference() { }
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }
        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);
        public ObjectId BlockTableRecord { get; set; }
        public string Name => (BlockTableRecord.Object as BlockTableRecord)?.Name ?? "";
        internal override void MoveBy(Vector3d v) { Position += v; }

        /// <summary>The block definition's entity extents scaled, rotated and moved; an empty block gives the insertion point.</summary>
        internal override IEnumerable<Point3d> ExtentPoints(int depth)
        {
            var btr = BlockTableRecord.Object as BlockTableRecord;
            var pts = btr == null || depth > 16 ? new List<Point3d>() : btr.Entities.SelectMany(e =>
            {
                Extents3d? ext = Extents3d.FromPoints(e.ExtentPoints(depth + 1));
                if (ext == null) return Enumerable.Empty<Point3d>();
                Point3d a = ext.Value.MinPoint, b = ext.Value.MaxPoint;
                // Box corners keep rotated boxes whole (lines keep their own two points).
                return e is Line l ? new[] { l.StartPoint, l.EndPoint } : new[] { a, b, new Point3d(a.X, b.Y, a.Z), new Point3d(b.X, a.Y, b.Z) };
            }).ToList();
            if (pts.Count == 0) return new[] { Position };
            double cos = Math.Cos(Rotation), sin = Math.Sin(Rotation);
            Point3d o = btr.Origin;
            return pts.Select(p =>
            {
                double x = (p.X - o.X) * ScaleFactors.X, y = (p.Y - o.Y) * ScaleFactors.Y, z = (p.Z - o.Z) * ScaleFactors.Z;
                return new Point3d(Position.X + x * cos - y * sin, Position.Y + x * sin + y * cos, Position.Z + z);
            }).ToList();
        }
    }
}
