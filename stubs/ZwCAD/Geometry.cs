// Stand-in for the CAD API's ZwSoft.ZwCAD.Geometry namespace (points, vectors, tolerance, 2D box).
using System;
using System.Globalization;

namespace ZwSoft.ZwCAD.Geometry
{
    public class Tolerance
    {
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; EqualPoint = equalPoint; }
        public double EqualVector { get; }
        public double EqualPoint { get; }
        public static Tolerance Global { get; set; } = new Tolerance(1e-10, 1e-10);
    }

    public struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double DistanceTo(Point3d p) => Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y) + (Z - p.Z) * (Z - p.Z));
        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;
        public static bool operator ==(Point3d a, Point3d b) => a.IsEqualTo(b);
        public static bool operator !=(Point3d a, Point3d b) => !a.IsEqualTo(b);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public Point2d Convert2d() => new Point2d(X, Y);
        public bool Equals(Point3d p) => IsEqualTo(p);
        public override bool Equals(object o) => o is Point3d p && IsEqualTo(p);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ Z.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    public struct Point2d : IEquatable<Point2d>
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double GetDistanceTo(Point2d p) => Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y));
        public bool IsEqualTo(Point2d p) => GetDistanceTo(p) <= Tolerance.Global.EqualPoint;
        public bool IsEqualTo(Point2d p, Tolerance t) => GetDistanceTo(p) <= t.EqualPoint;
        public static bool operator ==(Point2d a, Point2d b) => a.IsEqualTo(b);
        public static bool operator !=(Point2d a, Point2d b) => !a.IsEqualTo(b);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public bool Equals(Point2d p) => IsEqualTo(p);
        public override bool Equals(object o) => o is Point2d p && IsEqualTo(p);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public double Length => Math.Sqrt(X * X + Y * Y);
        public double Angle { get { double a = Math.Atan2(Y, X); return a < 0 ? a + 2 * Math.PI : a; } }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    /// <summary>Only a displacement is kept (Entity.TransformBy moves by it).</summary>
    public struct Matrix3d
    {
        internal readonly Vector3d vDisplacement;
        private Matrix3d(Vector3d v) { vDisplacement = v; }
        public static Matrix3d Displacement(Vector3d vector) => new Matrix3d(vector);
    }

    public struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
    }

    /// <summary>Axis-aligned 2D box: BasePoint is the lower-left corner, Direction1 = (width,0), Direction2 = (0,height).</summary>
    public class BoundBlock2d
    {
        private bool bEmpty = true;
        private Point2d ptMin, ptMax;
        public BoundBlock2d() { }
        public BoundBlock2d(Point2d p1, Point2d p2) { Set(p1, p2); }
        public BoundBlock2d Set(Point2d p1, Point2d p2)
        {
            ptMin = new Point2d(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y));
            ptMax = new Point2d(Math.Max(p1.X, p2.X), Math.Max(p1.Y, p2.Y));
            bEmpty = false;
            return this;
        }
        public BoundBlock2d Extend(Point2d p) => bEmpty ? Set(p, p) : Set(new Point2d(Math.Min(ptMin.X, p.X), Math.Min(ptMin.Y, p.Y)), new Point2d(Math.Max(ptMax.X, p.X), Math.Max(ptMax.Y, p.Y)));
        public Point2d BasePoint => ptMin;
        public Vector2d Direction1 => new Vector2d(ptMax.X - ptMin.X, 0);
        public Vector2d Direction2 => new Vector2d(0, ptMax.Y - ptMin.Y);
        public bool IsBox => true;
        public bool Contains(Point2d p)
        {
            double t = Tolerance.Global.EqualPoint;
            return !bEmpty && p.X >= ptMin.X - t && p.X <= ptMax.X + t && p.Y >= ptMin.Y - t && p.Y <= ptMax.Y + t;
        }
        public override string ToString() => bEmpty ? "(empty)" : ptMin + "-" + ptMax;
    }
}
