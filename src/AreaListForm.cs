using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace Elletro
{
    /// <summary>
    /// Lists the server's area records that share the current area name (mode
    /// get_area_list_same_area_name). Each element is an object; a missing field shows empty.
    /// A double-clicked row's area id becomes the current area's (its settings' AREA_ID).
    /// </summary>
    public partial class AreaListForm : Form
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        private static readonly string[] _strArrField = { "area_id", "area_name", "legend_table_name", "plan_filename" };

        public AreaListForm(JArray data)
        {
            this.InitializeComponent();

            listView_area.Items.Clear();
            foreach (JToken token in data)
            {
                JObject obj = token as JObject;
                ListViewItem lvi = new ListViewItem(GetField(obj, _strArrField[0]));
                for (int i = 1; i < _strArrField.Length; i++)
                    lvi.SubItems.Add(GetField(obj, _strArrField[i]));
                listView_area.Items.Add(lvi);
            }
        }

        private static string GetField(JObject obj, string strField)
        {
            JToken token = obj?[strField];
            return token == null ? "" : token.ToString();
        }

        private void listView_area_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem item = listView_area.GetItemAt(e.X, e.Y);
            if (item == null) return;
            Global.strAreaId = item.Text;
            WritePrivateProfileString("SET_PROJECT", "AREA_ID", Global.strAreaId, Constants.strProjectFolderPath + Global.strCurFileName + "\\" +
                Constants.strDataFolderName + "\\" + Global.strProjectName + "\\" + Global.strLocation + "\\" + Constants.strConfigIniFileName);
            this.Close();
        }

        private void btn_close_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
    }
}
