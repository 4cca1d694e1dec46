using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    /// <summary>
    /// Asks for the two corners of a rectangle on the command line.
    /// </summary>
    public static class RectangleJig
    {
        /// <summary>
        /// Returns the two corners as picked. With bDraw the rectangle is added to the current space
        /// as a polyline on the current layer (area and pump outlines); without it only the corners
        /// are returned (selection window). A cancelled prompt returns two origin points and draws
        /// nothing.
        /// </summary>
        public static Point3d[] DrawRectangle(bool bDraw)
        {
            Point3d[] pts = new Point3d[2];

            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return pts;

            Editor ed = doc.Editor;

            PromptPointResult ppr1 = ed.GetPoint(new PromptPointOptions("\n첫 번째 모서리를 지정하세요: "));
            if (ppr1.Status != PromptStatus.OK) return pts;

            PromptPointResult ppr2 = ed.GetPoint(new PromptPointOptions("\n반대편 모서리를 지정하세요: "));
            if (ppr2.Status != PromptStatus.OK) return pts;

            pts[0] = ppr1.Value;
            pts[1] = ppr2.Value;

            if (!bDraw) return pts;

            Database db = doc.Database;
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                    using (Polyline pl = new Polyline())
                    {
                        // The first corner is repeated to close the outline, as CreateSquare does.
                        pl.AddVertexAt(0, new Point2d(pts[0].X, pts[0].Y), 0, 0, 0);
                        pl.AddVertexAt(1, new Point2d(pts[1].X, pts[0].Y), 0, 0, 0);
                        pl.AddVertexAt(2, new Point2d(pts[1].X, pts[1].Y), 0, 0, 0);
                        pl.AddVertexAt(3, new Point2d(pts[0].X, pts[1].Y), 0, 0, 0);
                        pl.AddVertexAt(4, new Point2d(pts[0].X, pts[0].Y), 0, 0, 0);

                        btr.AppendEntity(pl);
                        tr.AddNewlyCreatedDBObject(pl, true);
                    }
                    tr.Commit();
                }
            }

            return pts;
        }
    }
}
