using System;
using System.Windows.Forms;

namespace Elletro
{
    /// <summary>
    /// Progress window shared through Global.frmProg. Setting TotalCount starts a new run: it clears
    /// Global.bStop and shows the stop button again. Closing by the user only hides it, so the
    /// shared instance stays usable.
    /// </summary>
    public partial class ProgressForm : Form
    {
        private int _nTotalCount;

        public ProgressForm()
        {
            this.InitializeComponent();
        }

        public int TotalCount
        {
            get => _nTotalCount;
            set
            {
                _nTotalCount = Math.Max(value, 0);
                progressBar1.Maximum = Math.Max(_nTotalCount, 1);
                progressBar1.Value = 0;
                btn_stop.Visible = true;
                Global.bStop = false;
            }
        }

        public void SetCount(int nCount)
        {
            progressBar1.Value = Math.Min(Math.Max(nCount, 0), progressBar1.Maximum);
            progressBar1.Update();
        }

        public void SetText(string strText)
        {
            lbl_text.Text = strText;
            lbl_text.Update();
        }

        public void HideStopButton()
        {
            btn_stop.Visible = false;
        }

        private void btn_stop_Click(object sender, EventArgs e)
        {
            Global.bStop = true;
            SetText("중지하는 중입니다...");
        }

        private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Global.bStop = true;
                this.Hide();
            }
        }
    }
}
