using System;
using System.Windows.Forms;

namespace Elletro
{
    /// <summary>
    /// Progress window whose title carries the message. The bar runs from 0 to 100: SetPosition
    /// takes a percentage, SetCount a count out of TotalCount.
    /// </summary>
    public partial class ProgressForm2 : Form
    {
        public int TotalCount { get; set; }

        public ProgressForm2()
        {
            this.InitializeComponent();
        }

        public void SetPosition(int nPercent)
        {
            progressBar1.Value = Math.Min(Math.Max(nPercent, 0), 100);
            progressBar1.Update();
        }

        public void SetCount(int nCount)
        {
            SetPosition(TotalCount > 0 ? (int)((long)nCount * 100 / TotalCount) : 0);
        }

        public void SetProgressBarStyle(ProgressBarStyle style)
        {
            progressBar1.Style = style;
        }
    }
}
