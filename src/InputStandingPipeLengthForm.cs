using System;
using System.Windows.Forms;

namespace Elletro
{
    /// <summary>
    /// Asks for the standing pipe length (mm) of each of the 12 calibres. The boxes start with the
    /// brace's own lengths (or Global.dStandingPipeLength when it has none); OK leaves the 12 values
    /// in Global.dArrManStandingPipeLength.
    /// </summary>
    public partial class InputStandingPipeLengthForm : Form
    {
        private static readonly string[] _strArrCaliber = { "25A", "32A", "40A", "50A", "65A", "80A", "100A", "125A", "150A", "200A", "250A", "300A" };

        public InputStandingPipeLengthForm(st_BRACE_SET_INFO stBrace)
        {
            this.InitializeComponent();

            lbl_brace.Text = "버팀대: " + stBrace.strBraceName + " (" + stBrace.strCaliber + ")";
            for (int i = 0; i < 12; i++)
            {
                double dLength = (stBrace.dArrStandingPipeLength != null && i < stBrace.dArrStandingPipeLength.Length)
                    ? stBrace.dArrStandingPipeLength[i] : Global.dStandingPipeLength;
                _txtArrLength[i].Text = dLength.ToString();
            }
        }

        private void btn_ok_Click(object sender, EventArgs e)
        {
            double[] dArrLength = new double[12];
            for (int i = 0; i < 12; i++)
            {
                if (!double.TryParse(_txtArrLength[i].Text.Trim(), out dArrLength[i]) || dArrLength[i] < 0)
                {
                    MessageBox.Show(_strArrCaliber[i] + " 입상배관 길이를 정확히 입력하세요!", Constants.strProgramName);
                    _txtArrLength[i].Focus();
                    return;
                }
            }

            Global.dArrManStandingPipeLength = dArrLength;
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
