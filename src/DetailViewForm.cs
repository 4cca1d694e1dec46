using System.Windows.Forms;

namespace Elletro
{
    /// <summary>
    /// Detail-view window opened beside the palette. Its contents come with the detail-view job.
    /// </summary>
    public partial class DetailViewForm : Form
    {
        public DetailViewForm()
        {
            this.InitializeComponent();
        }
    }
}
