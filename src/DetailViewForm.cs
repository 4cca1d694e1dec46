using System;
using System.IO;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace Elletro
{
    /// <summary>
    /// Detail-view window opened beside the palette: lists the detail-view and note blocks of the
    /// block library and inserts the chosen one at a picked point on the detail-view layer.
    /// </summary>
    public partial class DetailViewForm : Form
    {
        public DetailViewForm()
        {
            this.InitializeComponent();
        }

        private static string GetLibraryPath()
        {
            return Global.nBraceVer == 1 ? Constants.strStandardFilePath : Constants.strStandardOldFilePath;
        }

        private void DetailViewForm_Load(object sender, EventArgs e)
        {
            listBox_detailView.Items.Clear();
            try
            {
                using (Database db = new Database(false, true))
                {
                    db.ReadDwgFile(GetLibraryPath(), FileShare.Read, true, null);
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        foreach (ObjectId id in bt)
                        {
                            BlockTableRecord btr = tr.GetObject(id, OpenMode.ForRead) as BlockTableRecord;
                            if (btr != null && (btr.Name.Contains("상세도") || btr.Name.StartsWith("MS-노트-") || btr.Name.StartsWith("MS-가지배관 고정장치-")))
                                listBox_detailView.Items.Add(btr.Name);
                        }
                        tr.Commit();
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show("상세도 블록을 읽을 수 없습니다!\n" + ex.Message, Constants.strProgramName);
            }
        }

        private void btn_insert_Click(object sender, EventArgs e)
        {
            if (listBox_detailView.SelectedItem == null)
            {
                MessageBox.Show("삽입할 상세도를 선택하세요!", Constants.strProgramName);
                return;
            }
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            doc.Window.Focus();
            PromptPointResult ppr = doc.Editor.GetPoint(new PromptPointOptions("\n상세도 삽입점을 선택하세요: "));
            if (ppr.Status != PromptStatus.OK) return;
            MyCommands cmd = MyCommands.GetInstance();
            cmd.CreateLayer(Constants.strLayerDetailViewAndNote, true);
            cmd.InsertBlock(listBox_detailView.SelectedItem.ToString(), ppr.Value, 0, Global.dLegendScaleRate, Constants.strLayerDetailViewAndNote);
        }
    }
}
