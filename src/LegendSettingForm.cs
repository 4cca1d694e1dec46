using System;
using System.Windows.Forms;

namespace Elletro
{
    /// <summary>
    /// Options of the selected-block legend: quantity, support fixture type, anchor standard and
    /// the horizontal-only note switch. OK stores them in Global.nManQuantity,
    /// strManSupportFixtureType, strManAnchorStandard and bManOnlyHor.
    /// </summary>
    public partial class LegendSettingForm : Form
    {
        public LegendSettingForm()
        {
            this.InitializeComponent();

            txt_quantity.Text = (Global.nManQuantity > 0 ? Global.nManQuantity : 1).ToString();
            SelectItem(cmb_supportFixtureType, Global.strManSupportFixtureType, Global.strSupportFixtureType);
            SelectItem(cmb_anchorStandard, Global.strManAnchorStandard, Global.strAnchorStandard);
            chk_onlyHor.Checked = Global.bManOnlyHor;
        }

        /// <summary>
        /// Selects the first of the given texts that the list holds, else the first item.
        /// </summary>
        private static void SelectItem(ComboBox cmb, params string[] strArrText)
        {
            foreach (string strText in strArrText)
            {
                int nIdx = string.IsNullOrEmpty(strText) ? -1 : cmb.Items.IndexOf(strText);
                if (nIdx > -1)
                {
                    cmb.SelectedIndex = nIdx;
                    return;
                }
            }
            cmb.SelectedIndex = 0;
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            int nQuantity;
            if (!int.TryParse(txt_quantity.Text.Trim(), out nQuantity) || nQuantity < 1)
            {
                MessageBox.Show("수량을 1 이상의 숫자로 입력하세요!", Constants.strProgramName);
                txt_quantity.Focus();
                return;
            }

            Global.nManQuantity = nQuantity;
            Global.strManSupportFixtureType = cmb_supportFixtureType.Text;
            Global.strManAnchorStandard = cmb_anchorStandard.Text;
            Global.bManOnlyHor = chk_onlyHor.Checked;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btn_cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
