using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace Elletro
{
    public partial class MyCommands
    {
        /// <summary>
        /// Right-click menu item that moves the influence-zone numbers and their offset marks (the
        /// box and leg drawn with each number on the same zone-number layer, primary side too). The
        /// pick-first entities on those layers move by the distance from a base point to a second
        /// point, as MOVE does; other selected entities stay.
        /// </summary>
        public void MoveObject()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            Editor ed = doc.Editor;
            string[] strArrLayer = { Constants.strLayerHorInfluZoneNo, Constants.strLayerVerInfluZoneNo,
                Constants.strLayerPrimarySideHorInfluZoneNo, Constants.strLayerPrimarySideVerInfluZoneNo };
            List<ObjectId> listId = new List<ObjectId>();

            PromptSelectionResult psr = ed.SelectImplied();
            if (psr.Status == PromptStatus.OK)
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    foreach (SelectedObject item in psr.Value)
                    {
                        if (item != null && tr.GetObject(item.ObjectId, OpenMode.ForRead) is Entity ent && Array.IndexOf(strArrLayer, ent.Layer) > -1)
                            listId.Add(item.ObjectId);
                    }
                    tr.Commit();
                }
            }

            if (listId.Count == 0)
            {
                MessageBox.Show("이동할 영향구역 번호가 없습니다.", Constants.strProgramName);
                return;
            }

            PromptPointResult ppr = ed.GetPoint(new PromptPointOptions("\n기준점 지정: "));
            if (ppr.Status != PromptStatus.OK)
                return;

            Point3d ptBase = ppr.Value;
            ppr = ed.GetPoint(new PromptPointOptions("\n두 번째 점 지정: ") { UseBasePoint = true, BasePoint = ptBase });
            if (ppr.Status != PromptStatus.OK)
                return;

            Matrix3d matMove = Matrix3d.Displacement(ppr.Value - ptBase);

            using (doc.LockDocument())
            {
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    foreach (ObjectId id in listId)
                        ((Entity)tr.GetObject(id, OpenMode.ForWrite)).TransformBy(matMove);
                    tr.Commit();
                }
            }

            ed.WriteMessage($"\n{listId.Count} 개의 객체가 이동 되었습니다.");
        }
    }
}
