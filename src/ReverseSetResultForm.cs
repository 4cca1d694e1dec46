/*
 * Shows the results of a brace and pipe check in three list views and marks a chosen entry in the
 * ZwCAD drawing. SetData fills the rows from the result lists and keeps references to them. Init
 * runs from the Load event, builds the column headers and shows the two allowed distances from
 * Global. Each row's first column holds its 1-based position in the source list, and the selection
 * handlers read that number back to find the record, draw a circle on the attention layer and zoom
 * to it. Closing the form switches to layer "0" and clears the attention layer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Geometry;

namespace Elletro
{
    public partial class ReverseSetResultForm : Form
    {
        /// <summary>
        /// Source records for the three list views. The selection handlers index into these lists
        /// with the row number, so each list must keep the order it had when its view was filled.
        /// </summary>
        List<st_UNMATCHED_BRACE_INFO> _listFailedBrace = new List<st_UNMATCHED_BRACE_INFO>();
        List<st_REVERSE_FAILED_LINE_INFO> _listReverseFailedLine = new List<st_REVERSE_FAILED_LINE_INFO>();
        List<st_UNMATCHED_BRANCH_LINE_INFO> _listUnMatchedBranchLine = new List<st_UNMATCHED_BRANCH_LINE_INFO>();
        /// <summary>
        /// Layer that was current before the first marker was drawn. It is set only while still
        /// empty, so later selections do not overwrite it with the attention layer.
        /// </summary>
        string _strCurLayer = "";
        public ReverseSetResultForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces all three stored list references with the given lists, without copying them,
        /// and rebuilds every view. Sub-items are added in the same order as the columns created in
        /// Init.
        /// </summary>
        public void SetData(List<st_UNMATCHED_BRACE_INFO> listFailedBrace, List<st_REVERSE_FAILED_LINE_INFO> listReverseFailedLine, List<st_UNMATCHED_BRANCH_LINE_INFO> listUnMatchedBranchLine)
        {
            _listFailedBrace = listFailedBrace;
            _listReverseFailedLine = listReverseFailedLine;
            _listUnMatchedBranchLine = listUnMatchedBranchLine;

            // Clearing first means a repeated call shows only the new data and does not append to
            // the old rows.
            listView_brace.Items.Clear();
            listView_line.Items.Clear();
            listView_branchLine.Items.Clear();

            for (int i = 0; i < listFailedBrace.Count; i++)
            {
                // The 1-based number, for example "1" for index 0, links the row back to its
                // record. Sorting reorders the rows but does not change this text.
                ListViewItem item = new ListViewItem((i + 1).ToString());

                string strName = listFailedBrace[i].stBrace.strBraceName;
                item.SubItems.Add(strName);

                // Any brace type other than vertical or four-way is shown as lateral.
                string type = "횡방향";
                if (listFailedBrace[i].stBrace.eBraceType == e_BRACE_TYPE.VerticalBrace) { type = "종방향"; }
                else if (listFailedBrace[i].stBrace.eBraceType == e_BRACE_TYPE.FourWayBrace) { type = "4방향"; }
                item.SubItems.Add(type);


                // Formats the distance with two decimal places, so 1234.5 becomes "1234.50".
                string dist = string.Format("{0:0.00}", listFailedBrace[i].dMinDist);
                item.SubItems.Add(dist);

                string strContent = "배관 배치 실패";
                // A caliber mismatch replaces the default placement-failure text.
                if (listFailedBrace[i].bIncorrectCaliber) { strContent = "버팀대와 배관 관경 불일치"; }

                item.SubItems.Add(strContent);

                listView_brace.Items.Add(item);
            }

            // A line with several flags set shows only the message of the first flag that matches
            // in the chain below.
            for (int i = 0; i < listReverseFailedLine.Count; i++)
            {
                ListViewItem item = new ListViewItem((i + 1).ToString());

                string str = "주,교차 배관";
                if (listReverseFailedLine[i].bBranchLine) { str = "가지 배관"; }
                item.SubItems.Add(str);

                string strCaliber = listReverseFailedLine[i].nCaliber.ToString();
                item.SubItems.Add(strCaliber);

                // Default text for a missing start brace. It also appears when none of the flags
                // tested below is set.
                string strContent = "시작 인접 버팀대 또는 시작 단부 버팀대 누락";
                // The flags are tested in the order bEnd, bNoBrace, bHorOverDist, bVerOverDist,
                // bVerDistLack, and the first true one wins. The distances are cast to int, so
                // 1500.9 is shown as 1500.
                if (listReverseFailedLine[i].bEnd) { strContent = "끝 인접 버팀대 또는 끝 단부 버팀대 누락"; }
                else if (listReverseFailedLine[i].bNoBrace) { strContent = "버팀대 누락"; }
                else if (listReverseFailedLine[i].bHorOverDist) { strContent = string.Format("횡방향 영향구역 범위 초과(기준거리: {0}, 비교대상 거리: {1})", (int)listReverseFailedLine[i].dStandardDist, (int)listReverseFailedLine[i].dDestDist); }
                else if (listReverseFailedLine[i].bVerOverDist) { strContent = string.Format("종방향 영향구역 범위 초과(기준거리: {0}, 비교대상 거리: {1})", (int)listReverseFailedLine[i].dStandardDist, (int)listReverseFailedLine[i].dDestDist); }
                else if (listReverseFailedLine[i].bVerDistLack) { strContent = "종방향 버팀대 부족"; }

                item.SubItems.Add(strContent);

                listView_line.Items.Add(item);
            }

            // Branch rows always carry the same type and content text; only the caliber and
            // distance change from row to row.
            for (int i = 0; i < listUnMatchedBranchLine.Count; i++)
            {
                ListViewItem item = new ListViewItem((i + 1).ToString());

                string str = "가지 배관";
                item.SubItems.Add(str);

                string strCaliber = listUnMatchedBranchLine[i].nCaliber.ToString();
                item.SubItems.Add(strCaliber);

                string dist = string.Format("{0:0.00}", listUnMatchedBranchLine[i].dMinDist);
                item.SubItems.Add(dist);


                item.SubItems.Add("주배관과 매치 실패");

                listView_branchLine.Items.Add(item);
            }
        }

        /// <summary>
        /// Refreshes only the unmatched-branch view and its stored list. The brace and line lists
        /// and their views keep whatever they held before.
        /// </summary>
        public void SetData(List<st_UNMATCHED_BRANCH_LINE_INFO> listUnMatchedBranchLine)
        {
            _listUnMatchedBranchLine = listUnMatchedBranchLine;

            listView_branchLine.Items.Clear();
            for (int i = 0; i < listUnMatchedBranchLine.Count; i++)
            {
                ListViewItem item = new ListViewItem((i + 1).ToString());

                string str = "가지 배관";
                item.SubItems.Add(str);

                string strCaliber = listUnMatchedBranchLine[i].nCaliber.ToString();
                item.SubItems.Add(strCaliber);

                string dist = string.Format("{0:0.00}", listUnMatchedBranchLine[i].dMinDist);
                item.SubItems.Add(dist);

                item.SubItems.Add("주배관과 매치 실패");

                listView_branchLine.Items.Add(item);
            }
        }

        /// <summary>
        /// Adds the columns of each view: five for braces, four for lines and five for branch
        /// lines. Columns are appended without clearing existing ones, and Load calls this once per
        /// form load.
        /// </summary>
        public void Init()
        {
            ColumnHeader header = new ColumnHeader();
            header.Text = "No.";
            header.Width = 50;
            // The "Numeric" tag is set only on the No. and distance columns; the text columns
            // carry no tag.
            header.Tag = "Numeric";
            this.listView_brace.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "버팀대 명";
            header.Width = 150;
            this.listView_brace.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "종류";
            header.Width = 50;
            this.listView_brace.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "거리(mm)";
            header.Width = 80;
            header.Tag = "Numeric";
            this.listView_brace.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "내용";
            header.Width = 320;
            this.listView_brace.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "No.";
            header.Width = 50;
            header.Tag = "Numeric";
            this.listView_line.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "배관 종류";
            header.Width = 100;
            this.listView_line.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "관경";
            header.Width = 100;
            this.listView_line.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "내용";
            header.Width = 400;
            this.listView_line.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "No.";
            header.Width = 50;
            header.Tag = "Numeric";
            this.listView_branchLine.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "배관 종류";
            header.Width = 100;
            this.listView_branchLine.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "관경";
            header.Width = 100;
            this.listView_branchLine.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "거리(mm)";
            header.Width = 100;
            header.Tag = "Numeric";
            this.listView_branchLine.Columns.Add(header);

            header = new ColumnHeader();
            header.Text = "내용";
            header.Width = 300;
            this.listView_branchLine.Columns.Add(header);

            // Both text boxes are disabled in the designer, so these values are shown for
            // reference and cannot be edited here.
            txt_allowDist.Text = Global.dAllowDist.ToString();
            txt_branchAllowDist.Text = Global.dBranchAllowDist.ToString();
        }

        private void ReverseSetResultForm_Load(object sender, EventArgs e)
        {
            Init();
        }

        /// <summary>
        /// Marks the selected brace: clears the old marker, records the current layer once,
        /// switches to the attention layer, draws a circle at the brace point and zooms there.
        /// </summary>
        private void listView_brace_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv.SelectedItems.Count > 0)
            {
                // Row text "3" gives index 2 in _listFailedBrace, whatever order the view is
                // sorted in.
                int n = Convert.ToInt32(lv.SelectedItems[0].SubItems[0].Text) - 1;

                List<st_UNMATCHED_BRACE_INFO> listFailedBrace = this._listFailedBrace;
                MyCommands mCmds = new MyCommands();
                // Markers already on the attention layer are removed before the new circle is
                // drawn.
                mCmds.DeleteEntitiesOnLayer(Constants.strLayerAttention);
                if (_strCurLayer == "") { _strCurLayer = mCmds.GetCurrentLayer(); }
                mCmds.SetCurrentLayer(Constants.strLayerAttention, true, 50);
                // The radius scales with Global.dBraceScaleRate; a rate of 0.5 gives 500.
                mCmds.DrawCircle(listFailedBrace[n].stBrace.pt3dBrace, 1000.0 * Global.dBraceScaleRate);
                mCmds.Zoom(listFailedBrace[n].stBrace.pt3dBrace, 10000); 
            }
        }

        /// <summary>
        /// Follows the same marking steps as for braces, but takes the point from the failed-line
        /// record.
        /// </summary>
        private void listView_line_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv.SelectedItems.Count > 0)
            {
                int n = Convert.ToInt32(lv.SelectedItems[0].SubItems[0].Text) - 1;

                List<st_REVERSE_FAILED_LINE_INFO> listReverseFailedLine = this._listReverseFailedLine;
                MyCommands mCmds = new MyCommands();
                mCmds.DeleteEntitiesOnLayer(Constants.strLayerAttention);

                // The origin is used when none of the flags below is set, so the circle and the
                // zoom then go to (0,0,0).
                Point3d pt = new Point3d(0, 0, 0);
                if (listReverseFailedLine[n].bStart
                    || listReverseFailedLine[n].bEnd
                    || listReverseFailedLine[n].bNoBrace
                    || listReverseFailedLine[n].bHorOverDist
                    || listReverseFailedLine[n].bVerOverDist
                    || listReverseFailedLine[n].bVerDistLack
                    )
                {
                    pt = listReverseFailedLine[n].ptPosition;
                }

                if(_strCurLayer == "") { _strCurLayer = mCmds.GetCurrentLayer(); }
                mCmds.SetCurrentLayer(Constants.strLayerAttention, true, 50);
                mCmds.DrawCircle(pt, 1000.0 * Global.dBraceScaleRate);
                mCmds.Zoom(pt, 10000); 
            }
        }

        private void listView_branchLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv.SelectedItems.Count > 0)
            {
                int n = Convert.ToInt32(lv.SelectedItems[0].SubItems[0].Text) - 1;

                List<st_UNMATCHED_BRANCH_LINE_INFO> listUnMatchedBranchLine = this._listUnMatchedBranchLine;
                MyCommands mCmds = new MyCommands();
                mCmds.DeleteEntitiesOnLayer(Constants.strLayerAttention);
                if (_strCurLayer == "") { _strCurLayer = mCmds.GetCurrentLayer(); }
                mCmds.SetCurrentLayer(Constants.strLayerAttention, true, 50);
                mCmds.DrawCircle(listUnMatchedBranchLine[n].ptPosition, 1000.0 * Global.dBraceScaleRate);
                mCmds.Zoom(listUnMatchedBranchLine[n].ptPosition, 10000);
            }
        }

        /// <summary>
        /// Shows a warning while unmatched branch lines are still listed, but does not cancel the
        /// close.
        /// </summary>
        private void ReverseSetResultForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (listView_branchLine.Items.Count > 0)
                MessageBox.Show("영향구역에 가지배관 무게를 합산하기 위해서는 매치 실패한 가지배관을 반드시 매치 시켜야 합니다!", Constants.strProgramName);
            MyCommands mCmds = new MyCommands();
            // The current layer is switched to "0" before the markers on the attention layer are
            // deleted.
            mCmds.SetCurrentLayer("0", true, 7);
            mCmds.DeleteEntitiesOnLayer(Constants.strLayerAttention);
        }

        /// <summary>
        /// Only the No., distance and content columns can be sorted; clicking the name or type
        /// column does nothing.
        /// </summary>
        private void listView_brace_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0 || e.Column == 3 || e.Column == 4)
            {
                // Each click reverses the order. From the initial None state, the first click
                // gives Ascending.
                this.listView_brace.Sorting = (this.listView_brace.Sorting == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                // A new Sorter is created on each click and given the order and the clicked column
                // before Sort runs.
                this.listView_brace.ListViewItemSorter = new Sorter();
                Sorter sorter = (Sorter)this.listView_brace.ListViewItemSorter;
                sorter.order = this.listView_brace.Sorting;
                sorter.nColumn = e.Column;
                this.listView_brace.Sort();
            }
        }

        /// <summary>
        /// In this view the No., pipe type and content columns can be sorted, but the caliber
        /// column cannot.
        /// </summary>
        private void listView_line_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0 || e.Column == 1 || e.Column == 3)
            {
                this.listView_line.Sorting = (this.listView_line.Sorting == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                this.listView_line.ListViewItemSorter = new Sorter();
                Sorter sorter = (Sorter)this.listView_line.ListViewItemSorter;
                sorter.order = this.listView_line.Sorting;
                sorter.nColumn = e.Column;
                this.listView_line.Sort();
            }
        }

        /// <summary>
        /// Only the No. and distance columns can be sorted in the branch view.
        /// </summary>
        private void listView_branchLine_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column == 0 || e.Column == 3)
            {
                this.listView_branchLine.Sorting = (this.listView_branchLine.Sorting == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
                this.listView_branchLine.ListViewItemSorter = new Sorter();
                Sorter sorter = (Sorter)this.listView_branchLine.ListViewItemSorter;
                sorter.order = this.listView_branchLine.Sorting;
                sorter.nColumn = e.Column;
                this.listView_branchLine.Sort();
            }
        }
    }
}
