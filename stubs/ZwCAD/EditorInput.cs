// Stand-in for the CAD API's ZwSoft.ZwCAD.EditorInput namespace: the Editor answers its prompts
// from the host's command-line input (CadHost) and selects from the in-memory drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

namespace ZwSoft.ZwCAD.EditorInput
{
    public enum PromptStatus { None = 5000, Modeless = 5027, Other = 5028, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001 }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status, string s = "") { Status = status; StringResult = s; }
        public PromptStatus Status { get; }
        public string StringResult { get; }
    }
    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value = default, string s = "") : base(status, s) { Value = value; }
        public Point3d Value { get; }
    }
    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, double value = 0) : base(status) { Value = value; }
        public double Value { get; }
    }
    public class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status) { Value = value; }
        public SelectionSet Value { get; }
    }

    public class PromptOptions
    {
        public PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
        public bool AppendKeywordsToMessage { get; set; }
    }
    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        public bool AllowNone { get; set; }
        public bool UseBasePoint { get; set; }
        public Point3d BasePoint { get; set; }
    }
    public class PromptCornerOptions : PromptPointOptions
    {
        public PromptCornerOptions(string message, Point3d basePoint) : base(message) { BasePoint = basePoint; UseBasePoint = true; }
    }
    public class PromptDoubleOptions : PromptOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }
        public bool AllowZero { get; set; } = true;
        public bool AllowNegative { get; set; } = true;
        public bool AllowNone { get; set; }
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public class SelectionFilter
    {
        public SelectionFilter(TypedValue[] value) { Values = value ?? new TypedValue[0]; }
        internal TypedValue[] Values { get; }
        internal bool Accepts(Entity e) => Values.All(tv =>
            tv.TypeCode == (int)DxfCode.Start ? Matches(Editor.DxfName(e), tv.Value) :
            tv.TypeCode == (int)DxfCode.LayerName ? Matches(e.Layer, tv.Value) : true);
        private static bool Matches(string s, object pattern) =>
            (pattern?.ToString() ?? "").Split(',').Any(p => p.Trim() == "*" || string.Equals(p.Trim(), s, StringComparison.OrdinalIgnoreCase));
    }

    public class SelectedObject
    {
        public SelectedObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
    }

    public class SelectionSet : IEnumerable<SelectedObject>
    {
        private readonly List<SelectedObject> listItems;
        internal SelectionSet(IEnumerable<ObjectId> ids) { listItems = ids.Select(id => new SelectedObject(id)).ToList(); }
        public int Count => listItems.Count;
        public SelectedObject this[int index] => listItems[index];
        public ObjectId[] GetObjectIds() => listItems.Select(s => s.ObjectId).ToArray();
        public IEnumerator<SelectedObject> GetEnumerator() => listItems.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputPointContext
    {
        internal InputPointContext(Point3d p) { LastPoint = p; }
        public Point3d LastPoint { get; }
        public Point3d ComputedPoint => LastPoint;
        public Point3d RawPoint => LastPoint;
    }
    public class PointMonitorEventArgs : EventArgs
    {
        internal PointMonitorEventArgs(Point3d p) { Context = new InputPointContext(p); }
        public InputPointContext Context { get; }
    }
    public delegate void PointMonitorEventHandler(object sender, PointMonitorEventArgs e);

    public class Editor
    {
        internal Editor(Document doc) { Document = doc; }
        public Document Document { get; }
        public event PointMonitorEventHandler PointMonitor;

        /// <summary>Records a point given at the command line and raises PointMonitor with it.</summary>
        internal void GivePoint(Point3d p)
        {
            Document.ptLast = p;
            PointMonitor?.Invoke(this, new PointMonitorEventArgs(p));
        }

        public void WriteMessage(string message) => CadHost.Write(message);
        public void WriteMessage(string message, params object[] parameter) => CadHost.Write(string.Format(message, parameter));
        public void Regen() { }
        public void UpdateScreen() { }

        public PromptPointResult GetPoint(string message) => GetPoint(new PromptPointOptions(message));
        public PromptPointResult GetPoint(PromptPointOptions options) => AskPoint(options.Message, options.AllowNone);
        public PromptPointResult GetCorner(PromptCornerOptions options) => AskPoint(options.Message, options.AllowNone);

        internal PromptPointResult AskPoint(string message, bool allowNone)
        {
            while (true)
            {
                string s = CadHost.NextInput(message);
                if (CadHost.IsCancel(s)) return new PromptPointResult(PromptStatus.Cancel);
                if (s.Trim() == "") return new PromptPointResult(PromptStatus.None);
                if (CadHost.TryParsePoint(s, Document, out Point3d p))
                {
                    GivePoint(p);
                    return new PromptPointResult(PromptStatus.OK, p, s);
                }
                CadHost.Write("\nInvalid point.");
            }
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            while (true)
            {
                string s = CadHost.NextInput(options.Message);
                if (CadHost.IsCancel(s)) return new PromptDoubleResult(PromptStatus.Cancel);
                if (s.Trim() == "") return options.UseDefaultValue ? new PromptDoubleResult(PromptStatus.OK, options.DefaultValue) : new PromptDoubleResult(PromptStatus.None);
                if (!double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) CadHost.Write("\nRequires numeric value.");
                else if (d == 0 && !options.AllowZero) CadHost.Write("\nValue must be nonzero.");
                else if (d < 0 && !options.AllowNegative) CadHost.Write("\nValue must be positive.");
                else return new PromptDoubleResult(PromptStatus.OK, d);
            }
        }

        public PromptSelectionResult SelectImplied() => Result(Document.arrPickFirst.Where(id => id.IsValid && !id.IsErased));
        public void SetImpliedSelection(ObjectId[] selectedObjects) { Document.arrPickFirst = (selectedObjects ?? new ObjectId[0]).ToArray(); }

        public PromptSelectionResult SelectLast()
        {
            ObjectId id = Document.listAppended.LastOrDefault(x => x.IsValid && !x.IsErased);
            return Result(id.IsNull ? new ObjectId[0] : new[] { id });
        }

        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2) => SelectWindow(pt1, pt2, null);
        public PromptSelectionResult SelectWindow(Point3d pt1, Point3d pt2, SelectionFilter filter) => Result(Window(Document.Database, pt1, pt2, filter));

        /// <summary>Asks for the two corners of a window and selects what lies fully inside.</summary>
        public PromptSelectionResult GetSelection()
        {
            PromptPointResult r1 = AskPoint("\nSelect objects (first corner): ", false);
            if (r1.Status != PromptStatus.OK) return new PromptSelectionResult(r1.Status == PromptStatus.Cancel ? PromptStatus.Cancel : PromptStatus.Error, null);
            PromptPointResult r2 = AskPoint("\nSpecify opposite corner: ", false);
            if (r2.Status != PromptStatus.OK) return new PromptSelectionResult(r2.Status == PromptStatus.Cancel ? PromptStatus.Cancel : PromptStatus.Error, null);
            return SelectWindow(r1.Value, r2.Value, null);
        }

        private static PromptSelectionResult Result(IEnumerable<ObjectId> ids)
        {
            var ss = new SelectionSet(ids);
            return new PromptSelectionResult(ss.Count > 0 ? PromptStatus.OK : PromptStatus.Error, ss.Count > 0 ? ss : null);
        }

        internal static List<ObjectId> Window(Database db, Point3d p1, Point3d p2, SelectionFilter filter)
        {
            double t = 1e-9, x0 = Math.Min(p1.X, p2.X) - t, x1 = Math.Max(p1.X, p2.X) + t, y0 = Math.Min(p1.Y, p2.Y) - t, y1 = Math.Max(p1.Y, p2.Y) + t;
            return db.ModelSpace.Entities.Where(e =>
            {
                Extents3d? ext = e.Bounds;
                return ext != null && (filter == null || filter.Accepts(e)) && ext.Value.MinPoint.X >= x0 && ext.Value.MaxPoint.X <= x1
                    && ext.Value.MinPoint.Y >= y0 && ext.Value.MaxPoint.Y <= y1;
            }).Select(e => e.ObjectId).ToList();
        }

        internal static string DxfName(Entity e) => e is Line ? "LINE" : e is Polyline ? "LWPOLYLINE" : e is Circle ? "CIRCLE" : e is MText ? "MTEXT" : e is BlockReference ? "INSERT" : e.GetType().Name.ToUpperInvariant();
    }
}
