using System;
using System.Windows.Forms;

namespace Elletro
{
    public partial class UserControl1 : UserControl
    {
        #region 버팀대 배치 버튼 Event
        /// <summary>
        /// Places the braces of the chosen area after ReverseSetOpt(false) is confirmed ("예"
        /// or "예(1차측)" for primary-side braces), keeping the current layer as the reverse
        /// calculation does.
        /// </summary>
        private void btn_setBrace_Click(object sender, EventArgs e)
        {
            if (cmb_area.Text == "")
            {
                MessageBox.Show("구역을 선택하세요!", Constants.strProgramName);
                return;
            }

            // Only "예(1차측)" sets the primary side, so each placement starts from the secondary side.
            Global.bPrimarySide = false;
            using (ReverseSetOpt frmOpt = new ReverseSetOpt(false))
            {
                if (frmOpt.ShowDialog() != DialogResult.Yes)
                    return;
            }

            string strTemp = _myParent.GetCurrentLayer();
            _myParent.ImportDimensionStyle(Constants.strMSDimStyleName);
            _brace.SetBrace(_dicArea, cmb_area.Text);
            _myParent.SetCurrentLayer(strTemp, true, 7);
        }
        #endregion
    }
}
