/*
 * Collects per-zone quantity files from other drawings into a list view, passes each row's zone
 * name, scaled quantity and path to the host control, and turns the host's legend counts into a
 * priced estimate workbook through Excel interop. On load it builds the list columns, downloads
 * the price-table names, restores the estimate number and checkbox state from an INI file, and
 * reloads the rows last saved for the current project and location; outputting the legend saves
 * them again. The estimate button loads a price dictionary keyed by product name plus standard.
 * MatchUnitPrice then sums the host's brace, seismic-joint, fixture and stopper counts into one
 * dictionary per zone plus a "total" one, and one of two output methods writes them into template
 * columns, hides unused rows, saves and opens a PDF. The estimate number advances after each
 * estimate output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Microsoft.Office.Interop.Excel;

namespace Elletro
{
    public partial class LegendForm : Form
    {
        #region "파일 입출력 WIN API"

        /// <summary>
        /// Writes one key of an INI section through the Windows profile API; SaveFormatNo uses it
        /// to store the day, the running number and the unit-price checkbox state, and the API
        /// creates the file when it does not exist yet.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);

        /// <summary>
        /// Reads one INI key into the caller's StringBuilder, limited to the given size, and
        /// returns the supplied default when the file, section or key is absent; LoadFormatNo
        /// relies on those defaults on a first run.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetPrivateProfileString(string section,
            string key, string def, StringBuilder retVal,
            int size, string filePath);

        #endregion

        /// <summary>
        /// Host control that owns the legend dictionaries read by MatchUnitPrice and receives the
        /// rows sent by btn_output_Click; several handlers dereference it without a check, so it
        /// must be non-null.
        /// </summary>
        UserControl1    _parent         = null;
        /// <summary>
        /// Row and cell under in-place edit: set by the double-click handler and written by
        /// textBox1_Leave, so the cell updated is always the one double-clicked last.
        /// </summary>
        ListViewItem    curItem         = null;
        ListViewItem.ListViewSubItem curSubItem = null;

        /// <summary>
        /// Price list keyed by product name joined directly to standard, with no separator; filled
        /// by LoadUnitPrice or LoadUnitListByExcel and looked up with the keys the matching methods
        /// build. When a key repeats, the first row seen is kept.
        /// </summary>
        Dictionary<string, st_ESTIMATE_INFO> _dicEstimateInfo    = new Dictionary<string, st_ESTIMATE_INFO>();

        /// <summary>
        /// Zone name to (price key to item with summed count), plus a "total" entry summing every
        /// zone; rebuilt by MatchUnitPrice and read by both output methods, which also store each
        /// item's template row back into it.
        /// </summary>
        Dictionary<string, Dictionary<string, st_ESTIMATE_INFO>> _dicTotEstimateInfo = new Dictionary<string, Dictionary<string, st_ESTIMATE_INFO>>();

        /// <summary>
        /// Set by Escape in textBox1_KeyDown so the following Leave discards the edit; Leave resets
        /// it afterwards so the next edit commits by default.
        /// </summary>
        bool            bCancel         = false;

        /// <summary>
        /// Running number shown as the last digits of txt_formatNo; LoadFormatNo derives it from
        /// the INI file and SaveFormatNo advances it after each estimate.
        /// </summary>
        int             _nFormatNo      = 0;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parent"></param>
        public LegendForm(UserControl1 parent)
        {
            // Only the host is stored here; column setup, the price-list download and the saved
            // rows are handled in the Load event, after the controls exist.
            _parent = parent;
            InitializeComponent();
        }

        #region "일반 함수"

        /// <summary>
        /// 컨드롤 초기화
        /// </summary>
        void InitCtrl()
        {
            // Column order is a contract: index 0 is the zone name, 1 the per-zone quantity (the
            // only column the double-click editor opens), 2 the source file path, and SaveData,
            // LoadData and btn_output_Click all read SubItems by these indexes.
            ColumnHeader ch = new ColumnHeader();
            ch.Text = "견적 구역";
            ch.Width = 280;
            listView1.Columns.Add(ch);

            ch = new ColumnHeader();
            ch.Text = "수량";
            ch.Width = 50;
            listView1.Columns.Add(ch);

            ch = new ColumnHeader();
            ch.Text = "file path";
            ch.Width = 530;
            listView1.Columns.Add(ch);

            // The price-table names are downloaded before the first entry is selected below, so
            // when the download fails the combo stays empty and nothing is selected.
            LoadUnitPriceList();
            // The multiplier box is hidden, so it stays at 1 here; btn_output_Click multiplies
            // every row's quantity by it.
            txt_quantity.Text = "1";
            // The order matters: LoadFormatNo below sets chk_unitPrice.Checked, and when that
            // changes the value, CheckedChanged re-enables the combo and sets
            // Global.bUseUnitPrice; disabling the combo after that call would leave it off while
            // the box is ticked.
            cmb_unitPriceType.Enabled = false;

            if (cmb_unitPriceType.Items.Count > 0)
            {
                cmb_unitPriceType.SelectedIndex = 0;
            }

            LoadFormatNo();
        }

        /// <summary>
        /// 파일에서 FormatNo 읽기
        /// </summary>
        void LoadFormatNo()
        {

            // Rebuilds the next estimate number from the INI file. The stored NO is the last
            // number used, so the next one is NO + 1, e.g. stored 4 shows 05, and a stored DAY
            // that differs from today's day restarts at 1. The text is MS, two-digit year, a dash,
            // month and day, then the number padded to two digits, which is the form SaveFormatNo
            // parses back.
            string strIniFilePath       = Constants.strProgramFolderPath + Constants.strEstimateFolderName + "\\";
            DirectoryInfo oDir          = new DirectoryInfo(strIniFilePath);

            // The folder is created so a later INI write has a directory; reading from a file that
            // does not exist just returns the defaults given below.
            if (!oDir.Exists)
            {
                oDir.Create();
            }

            strIniFilePath              += Constants.strFormatNoIniFileName;

            StringBuilder sbTemp        = new StringBuilder();
            sbTemp.Capacity             = 256;
            // The stored value must be text Convert.ToBoolean accepts, as SaveFormatNo writes it;
            // with no INI file the default False leaves the checkbox unticked.
            GetPrivateProfileString("FORMAT", "USE_UNITPRICE", "False", sbTemp, sbTemp.Capacity, strIniFilePath);
            chk_unitPrice.Checked       = Convert.ToBoolean(sbTemp.ToString());

            // The same StringBuilder is reused for every read, so each result is turned into a
            // string before the next call overwrites it.
            GetPrivateProfileString("FORMAT", "DAY", "", sbTemp, sbTemp.Capacity, strIniFilePath);
            string strDay               = "" + sbTemp.ToString();

            GetPrivateProfileString("FORMAT", "NO", "0", sbTemp, sbTemp.Capacity, strIniFilePath);
            // The default "0" makes the first number 1 on a first run.
            _nFormatNo = Convert.ToInt32(sbTemp.ToString()) + 1;

            DateTime oDateTime          = DateTime.Now;
            // Only the day of month is stored and compared, so any change of that number between
            // runs restarts the count at 1.
            if (strDay != oDateTime.Day.ToString())
            {
                _nFormatNo              = 1;
            }

            // Both placeholders take the same DateTime: {0:yy} gives the two-digit year and
            // {1:MMdd} month and day, so the prefix before the number is 9 characters (MS, yy,
            // dash, MMdd), the offset SaveFormatNo removes.
            string strFormatNo          = string.Format("MS{0:yy}-{1:MMdd}{2:00}", oDateTime, oDateTime, _nFormatNo);
            txt_formatNo.Text           = strFormatNo;
        }

        /// <summary>
        /// 파일에 FormatNo 저장
        /// </summary>
        void SaveFormatNo()
        {
            // Called after an estimate is output. It takes the number actually shown, so a number
            // typed into txt_formatNo takes precedence, stores it as the last one used, and
            // displays the next one.
            string strIniFilePath = Constants.strProgramFolderPath + Constants.strEstimateFolderName + "\\";
            DirectoryInfo oDir = new DirectoryInfo(strIniFilePath);

            if (!oDir.Exists)
            {
                oDir.Create();
            }

            strIniFilePath += Constants.strFormatNoIniFileName;

            string strFormatNo = txt_formatNo.Text;
            int nFormatNo = _nFormatNo;
            // In the generated form the first 9 characters are the prefix, e.g. a text ending in
            // 07 leaves "07", so 7 is stored and 08 shown next. Shorter text keeps the in-memory
            // number, which is stored and shown unchanged. A suffix that is not all digits makes
            // Convert.ToInt32 throw, and btn_excelEstimate_Click catches it.
            if (strFormatNo.Length >= 11)
            {
                nFormatNo = Convert.ToInt32(strFormatNo.Remove(0, 9));
                _nFormatNo = nFormatNo + 1;
            }

            // DAY gets today's day of month so LoadFormatNo continues the sequence the same day
            // and restarts it on another; the checkbox state is stored alongside so it is restored
            // on the next open.
            WritePrivateProfileString("FORMAT", "DAY", "" + DateTime.Now.Day, strIniFilePath);
            WritePrivateProfileString("FORMAT", "NO", "" + nFormatNo, strIniFilePath);
            WritePrivateProfileString("FORMAT", "USE_UNITPRICE", "" + chk_unitPrice.Checked, strIniFilePath);

            DateTime oDateTime = DateTime.Now;
            strFormatNo = string.Format("MS{0:yy}-{1:MMdd}{2:00}", oDateTime, oDateTime, _nFormatNo);
            txt_formatNo.Text = strFormatNo;
        }

        /// <summary>
        /// 파일 저장
        /// </summary>
        void SaveData()
        {
            // Persists the list rows as name,quantity,path lines under the project folder, then
            // the current file, data folder, project and location, creating each missing level.
            // Any error is swallowed, so a failed save shows nothing.
            try
            {
                // An empty list writes nothing, so a file saved earlier is left as it was rather
                // than emptied.
                if (listView1.Items.Count == 0)
                {
                    return;
                }

                string strTempFolderPath = Constants.strProjectFolderPath + Global.strCurFileName;
                DirectoryInfo oDir = new DirectoryInfo(strTempFolderPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strdataFolderPath = strTempFolderPath + "\\" + Constants.strDataFolderName;
                oDir = new DirectoryInfo(strdataFolderPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strProjectNamePath = strdataFolderPath + "\\" + Global.strProjectName;
                oDir = new DirectoryInfo(strProjectNamePath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strLocationPath = strProjectNamePath + "\\" + Global.strLocation;
                oDir = new DirectoryInfo(strLocationPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strFilePath = strLocationPath + "\\" + Constants.strLoadQuantityFileName;

                // The writer replaces the file's contents, so after a save it holds exactly the
                // current rows.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(strFilePath))
                {
                    foreach (ListViewItem item in listView1.Items)
                    {
                        // Fields are joined without quoting in column order 0, 1, 2, the order in
                        // which LoadData reads them back.
                        string str = "";
                        str += item.SubItems[0].Text + ",";
                        str += item.SubItems[1].Text + ",";
                        str += item.SubItems[2].Text;
                        file.WriteLine(str);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 파일데이터 읽기
        /// </summary>
        void LoadData()
        {
            // Reads the file SaveData writes, from the same folder chain (separators are placed
            // differently but the path is the same), and appends one row per line; missing folders
            // are created even though only a read follows. A missing file makes the reader's
            // constructor throw and the empty catch leaves the list empty; a line with fewer than
            // two commas throws at the third token and stops the load, keeping the rows added
            // before it.
            try
            {
                string strTempFolderPath = Constants.strProjectFolderPath + Global.strCurFileName + "\\";
                DirectoryInfo oDir = new DirectoryInfo(strTempFolderPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strdataFolderPath = strTempFolderPath + Constants.strDataFolderName + "\\";
                oDir = new DirectoryInfo(strdataFolderPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strProjectNamePath = strdataFolderPath + Global.strProjectName;
                oDir = new DirectoryInfo(strProjectNamePath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strLocationPath = strProjectNamePath + "\\" + Global.strLocation;
                oDir = new DirectoryInfo(strLocationPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                string strFilePath = strLocationPath + "\\" + Constants.strLoadQuantityFileName;

                //파일 읽기
                using (System.IO.StreamReader file = new System.IO.StreamReader(strFilePath))
                {
                    string strLine = "";
                    string[] strToken;

                    while ((strLine = file.ReadLine()) != null)
                    {
                        // Splits on every comma; tokens after the third are ignored.
                        strToken = strLine.Split(',');

                        ListViewItem item = new ListViewItem(strToken[0]);
                        item.SubItems.Add(strToken[1]);
                        item.SubItems.Add(strToken[2]);
                        listView1.Items.Add(item);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// list 입력
        /// </summary>
        /// <param name="strFilePath"></param>
        void SetListViewData(string strFilePath)
        {
            // Turns a chosen .dat path into a row: zone name from the file name with the quantity
            // marker and estimate suffixes removed, quantity from the marker (default 1), and the
            // full path. Example: Zone1_견적_qty(3).dat gives name Zone1 and quantity 3.
            string strFileName  = Path.GetFileNameWithoutExtension(strFilePath);

            string strQty       = "1";

            // The first occurrence of the marker is used; the text from "_qty(" through the next
            // ")" is both cut out of the name and kept as the quantity.
            int nIdx            = strFileName.IndexOf("_qty(");
            if (nIdx > -1)
            {
                // The marker must be closed by ")": an IndexOf result of -1 would give Substring a
                // negative length, which throws.
                int nIdx2   = strFileName.IndexOf(")", nIdx);
                // The length nIdx2 - nIdx + 1 includes the closing parenthesis, e.g. marker at 8
                // and ")" at 14 takes 7 characters, "_qty(3)".
                strQty      = strFileName.Substring(nIdx, nIdx2 - nIdx + 1);

                // 가져오는 견적에서 qty 삭제한 이름을 보여주기
                strFileName = strFileName.Replace(strQty, "");
            }

            // 가져오는 견적에서 아래와 같은 명칭을 삭제한 상태로 보여주기
            strFileName = strFileName.Replace("_견적new", "");
            // The longer "_견적new" suffix is removed on the line above first; doing this
            // replacement first would leave "new" behind in the name.
            strFileName = strFileName.Replace("_견적", "");
            // Here a word sits between the underscore and 견적, so the previous replacement does not
            // touch this suffix and it is removed whole.
            strFileName = strFileName.Replace("_스토퍼견적", "");

            ListViewItem item = new ListViewItem(strFileName);

            if (nIdx > -1)
            {
                // Strips the marker wrapper so only the inner text remains, e.g. "_qty(3)" becomes
                // "3"; it is not checked to be numeric until btn_output_Click converts it.
                strQty = strQty.Replace("_qty(", "");
                strQty = strQty.Replace(")", "");
            }
            item.SubItems.Add(strQty);

            // The full path stays in column 2 and is passed to the host's LoadEstQuantity on
            // output.
            item.SubItems.Add(strFilePath);
            listView1.Items.Add(item);
        }
        #endregion

        #region "EVENT 함수"

        /// <summary>
        /// list 내용 가져오기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_loadQuantity_Click(object sender, EventArgs e)
        {
            // Replaces the list with the chosen quantity files; cancelling the dialog leaves the
            // list and the host's data untouched.
            OpenFileDialog opnDlg = new OpenFileDialog();
            opnDlg.Filter = "dat File|*.dat";
            opnDlg.Title = "견적수량 파일";
            opnDlg.Multiselect = true;
            opnDlg.InitialDirectory = Constants.strProgramFolderPath;
            opnDlg.RestoreDirectory = true;
            if (opnDlg.ShowDialog() == DialogResult.OK)
            {
                // The host's brace legend data, which MatchUnitPrice reads, is emptied along with
                // the list; the other legend dictionaries are not cleared here.
                _parent.DicBraceLegend.Clear();
                listView1.Items.Clear();
                foreach (string strFilePath in opnDlg.FileNames)
                {
                    SetListViewData(strFilePath);
                }
            }
        }

        /// <summary>
        /// LegendForm_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LegendForm_Load(object sender, EventArgs e)
        {
            // InitCtrl runs first because it adds the three columns that the rows from LoadData
            // fill.
            InitCtrl();
            LoadData();
        }

        /// <summary>
        /// listView1 수량 칼럼 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Hit-tests the double-click; a click outside any row does nothing.
            curItem = listView1.GetItemAt(e.X, e.Y);

            if (curItem == null)
            {
                return;
            }

            curSubItem = curItem.GetSubItemAt(e.X, e.Y);
            // Index within the row: 0 name, 1 quantity, 2 path; anything but 1 closes nothing and
            // opens nothing.
            int nColumn = curItem.SubItems.IndexOf(curSubItem);

            if (nColumn != 1)
            {
                return;
            }

            int nLeft    = curSubItem.Bounds.Left + 2; //아래 줄 문장에 영향을 줌 : +2는 필수
            int nWidth = curSubItem.Bounds.Width;

            // Sub-item bounds are relative to the list view's client area while textBox1 belongs
            // to the form, so the list view's Left and Top are added to place the box over the
            // cell.
            textBox1.SetBounds(nLeft + listView1.Left, curSubItem.Bounds.Top + listView1.Top, nWidth, curSubItem.Bounds.Height);
            // The editor starts with the cell's current text, and focusing it lets the later loss
            // of focus raise Leave, where the value is applied.
            textBox1.Text = curSubItem.Text;
            textBox1.Show();
            textBox1.Focus();
        }

        /// <summary>
        /// textBox1_KeyDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Escape only set the flag and hide the box; hiding the focused box moves
            // focus away, and textBox1_Leave then applies or discards the text.
            switch (e.KeyCode)
            {
                case Keys.Return:
                    {
                        bCancel   = false;
                        // Marks the key as handled so the text box does not process it further.
                        e.Handled = true;

                        textBox1.Hide();
                        break;
                    }

                case Keys.Escape:
                    {
                        bCancel   = true;
                        e.Handled = true;

                        textBox1.Hide();
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// textBox1_Leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_Leave(object sender, EventArgs e)
        {
            // Applies the edit unless Escape was pressed. Blank or whitespace-only text returns
            // early, leaving the cell unchanged and skipping the refocus below. Any other text is
            // stored as typed with no numeric check; btn_output_Click converts it later.
            textBox1.Hide();

            if (!bCancel)
            {
                if (textBox1.Text.Trim() == "")
                {
                    return;
                }

                curSubItem.Text = textBox1.Text;
            }
            else
            {
                // Resetting here makes the next edit commit by default.
                bCancel = false;
            }

            // Returns focus to the list after an applied or cancelled edit.
            listView1.Focus();
        }

        /// <summary>
        /// btn_output
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_output_Click(object sender, EventArgs e)
        {
            // Clears the host's legend data, saves the list, then hands every row to the host and
            // asks it for the total; on an empty list SaveData returns early, so nothing is
            // written before the message below.
            _parent.ClearLegendData();

            SaveData(); //v1.0.1 list 1번열(도면 명칭), 2번열(수량), 3번열(파일 경로) 저장

            if (listView1.Items.Count == 0)
            {
                MessageBox.Show("출력 할 내용이 없습니다. 다른 도면의 견적 수량을 가져 오세요!", Constants.strProgramName);
                return;
            }

            // An empty or zero multiplier is reset to 1 so quantities are never multiplied by 0;
            // non-numeric text makes Convert.ToInt32 throw.
            if (txt_quantity.Text == "")
            {
                txt_quantity.Text = "1";
            }
            else if (Convert.ToInt32(txt_quantity.Text) == 0)
            {
                txt_quantity.Text = "1";
            }

            foreach (ListViewItem item in listView1.Items)
            {
                string strFileName  = item.SubItems[0].Text;
                // Each row's quantity times the multiplier, e.g. 3 with multiplier 2 gives 6; a
                // non-numeric quantity cell, which an in-place edit can produce, throws here.
                int nQty            = Convert.ToInt32(item.SubItems[1].Text) * Convert.ToInt32(txt_quantity.Text);
                string strFilePath  = item.SubItems[2].Text;

                // The zone name, scaled quantity and path go to the host one row at a time in list
                // order, and OutputTotalQuantity is called once after all of them.
                _parent.LoadEstQuantity(strFileName, nQty, strFilePath);
            }

            _parent.OutputTotalQuantity();
        }

        /// <summary>
        /// Downloads the list of price-table names to the temp folder and adds one combo entry per
        /// line, read with Encoding.Default, the system's ANSI code page. Two specific user ids get
        /// an extra price-table entry first, so InitCtrl selects it by default. Any failure is
        /// swallowed, leaving the combo empty or, if reading stopped partway, partly filled.
        /// </summary>
        void LoadUnitPriceList()
        {
            try
            {
                string strFilePath = Constants.strURLUnitPrice + Constants.strUnitPriceListFileName;
                string strLocalFilePath = Path.GetTempPath() + Constants.strUnitPriceListFileName;
                WebClient wwwClient = new WebClient();
                wwwClient.DownloadFile(strFilePath, strLocalFilePath);

                cmb_unitPriceType.Items.Clear();

                if (Global.strId == "user0427" || Global.strId == "test05")
                {
                    cmb_unitPriceType.Items.Add("대리점단가표");
                }

                StreamReader sr = new StreamReader(strLocalFilePath, Encoding.Default);

                String strLine = "";
                while ((strLine = sr.ReadLine()) != null)
                {
                    cmb_unitPriceType.Items.Add(strLine);
                }
                // The reader is closed before the delete below so the temp file is no longer held
                // open.
                sr.Close();

                // The downloaded copy is removed after use; an exception before this point leaves
                // it in the temp folder.
                if (File.Exists(strLocalFilePath))
                {
                    File.Delete(strLocalFilePath);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// btn_excelEstimate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_excelEstimate_Click(object sender, EventArgs e)
        {
            // Picks the price source and template from the combo text, loads the price dictionary,
            // aggregates quantities with MatchUnitPrice, writes the workbook, and only then
            // advances the estimate number. The unmapped combo text is kept in
            // Global.strUnitPriceFileName before the remapping below.
            try
            {
                string strExcelEstimateFilePath = Constants.strExcelEstimateFilePath;

                string strUnitPriceFileName = cmb_unitPriceType.Text;
                Global.strUnitPriceFileName = strUnitPriceFileName;
                // Both labor-cost choices map to the government price file name but select
                // different templates, one per half of the year.
                if (strUnitPriceFileName == "관급용노무비(상반기)")
                {
                    strUnitPriceFileName = Constants.strUnitPriceGoverFileName;
                    strExcelEstimateFilePath = Constants.strExcelEstimateLaborCost1FilePath;
                }
                else if (strUnitPriceFileName == "관급용노무비(하반기)")
                {
                    strUnitPriceFileName = Constants.strUnitPriceGoverFileName;
                    strExcelEstimateFilePath = Constants.strExcelEstimateLaborCost2FilePath;
                }
                else if (strUnitPriceFileName == "")
                {
                    // An empty selection, as after a failed price-list download, falls back to the
                    // agency price file.
                    strUnitPriceFileName = Constants.strUnitPriceAgencyFileName;
                }

                // These named price files are downloaded as <name>.txt and parsed with prices; any
                // other choice reads only names and standards from sheet 8 of the template, so
                // those items keep the default unit price.
                if (strUnitPriceFileName == Constants.strUnitPriceAgencyFileName || strUnitPriceFileName == "관급용단가표")
                {
                    string strFilePath = Constants.strURLUnitPrice + strUnitPriceFileName + ".txt";
                    string strLocalFilePath = Path.GetTempPath() + strUnitPriceFileName + ".txt";
                    WebClient wwwClient = new WebClient();
                    // DownloadFile overwrites an earlier copy in the temp folder; a network
                    // failure throws to the catch below and no workbook is produced.
                    wwwClient.DownloadFile(strFilePath, strLocalFilePath);

                    LoadUnitPrice(strLocalFilePath);
                    if (System.IO.File.Exists(strLocalFilePath))
                    {
                        System.IO.File.Delete(strLocalFilePath);
                    }
                }
                else
                {
                    LoadUnitListByExcel(strExcelEstimateFilePath);
                }

                // Only keys present in the price dictionary just loaded are counted, so an empty
                // dictionary, e.g. after a missing template, ends at the message below.
                MatchUnitPrice();
                if (_dicTotEstimateInfo.Count == 0)
                {
                    MessageBox.Show("견적 수량이 없습니다!", Constants.strProgramName);
                    return;
                }

                // The labor-cost layout is chosen by the remapped name, which the two labor-cost
                // choices set; "관급용단가표" itself also takes it, on the general template's sheet 8.
                if (strUnitPriceFileName == Constants.strUnitPriceGoverFileName)
                {
                    OutputExcelEstimateLaborCost(strExcelEstimateFilePath);
                }
                else
                {
                    OutputExcelEstimate(strExcelEstimateFilePath);
                }
                // Reached whenever the chosen output method returns, including after it has shown
                // its own error message, so the estimate number advances in that case too.
                SaveFormatNo();
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
        }

        /// <summary>
        /// 단가 파일 읽기
        /// </summary>
        /// <param name="strFile"></param>
        void LoadUnitPrice(string strFile)
        {
            // Parses a tab-separated price file: the first line is a header, then each row gives
            // name, standard, unit and price. Names are normalized the same way as in
            // LoadUnitListByExcel so the keys built by the matching methods line up. On any
            // exception reading stops, the rows already added stay, and the reader is closed.
            StreamReader sr = null;
            try
            {
                _dicEstimateInfo.Clear();

                sr = new StreamReader(strFile, Encoding.Default);
                // This first ReadLine consumes the header; the loop below starts from the second
                // line.
                String strLine  = sr.ReadLine();

                while ((strLine = sr.ReadLine()) != null)
                {
                    String[] strToken = strLine.Split('\t');

                    st_ESTIMATE_INFO info = new st_ESTIMATE_INFO();

                    // Quotes are removed and then put back after 3/8 and 1/2, so a name written
                    // with or without the inch mark ends up the same, e.g. 고정장치(3/8) and
                    // 고정장치(3/8") both become 고정장치(3/8").
                    string strProductName = strToken[0].Trim();
                    strProductName = strProductName.Replace("\"", "");

                    strProductName = strProductName.Replace("3/8", "3/8\"");
                    info.strProductName = strProductName.Replace("1/2", "1/2\"");
                    
                    info.strStandard    = strToken[1].Trim();
                    info.strUnit        = strToken[2].Trim();

                    // The quote-on-request marker becomes price 0 instead of failing the integer
                    // parse.
                    if (strToken[3] == "견적문의")
                    {
                        info.nUnitPrice      = 0;
                    }
                    else
                    {
                        // Thousands separators are removed first, e.g. "12,500" becomes 12500; any
                        // other non-numeric text throws and ends the load at this row.
                        info.nUnitPrice      = Convert.ToInt32(strToken[3].Replace(",", ""));
                    }

                    // Name and standard are joined directly, e.g. a name ending in "- S" with
                    // standard "D65" gives "...- SD65", the form GetMatchedBraceUnitPriceKey
                    // produces.
                    string strKey = info.strProductName + info.strStandard;
                    if (!_dicEstimateInfo.ContainsKey(strKey))
                    {
                        _dicEstimateInfo.Add(strKey, info);
                    }
                }

                sr.Close();

            }
            catch (Exception)
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// 엑셀 파일에서 단가 리스트 읽기
        /// </summary>
        void LoadUnitListByExcel(string strExcelEstimateFilePath)
        {
            // Fills the price dictionary with names and standards only, from rows 5 to 68 of the
            // template's eighth worksheet, columns B and L; unit and price keep their defaults. A
            // missing template shows a message and leaves the dictionary empty. The finally block
            // closes the workbook without saving and quits Excel even after that early return or
            // an error.
            _dicEstimateInfo.Clear();

            Microsoft.Office.Interop.Excel.Application oXL = null;
            Microsoft.Office.Interop.Excel.Workbooks oSheets = null;
            Microsoft.Office.Interop.Excel._Workbook oWB = null;
            Microsoft.Office.Interop.Excel.Worksheet oSheet = null;

            try
            {
                // 엑셀 오픈
                if (!System.IO.File.Exists(strExcelEstimateFilePath))
                {
                    MessageBox.Show("견적서 형식 파일이 없습니다!", Constants.strProgramName);
                    return;
                }
                this.Cursor = Cursors.WaitCursor;

                // Excel is started through the interop Application class.
                Type oExcelClassType    = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
                oXL                     = new Microsoft.Office.Interop.Excel.Application();
                oSheets                 = oXL.Workbooks;
                oWB                     = oSheets.Open(strExcelEstimateFilePath);
                // Worksheets is 1-based, so this is the eighth sheet, the same one
                // OutputExcelEstimateLaborCost fills.
                oSheet                  = (oWB.Worksheets[8] as Microsoft.Office.Interop.Excel.Worksheet);

                Microsoft.Office.Interop.Excel.Range oRange;

                // i runs 5 through 68; rows outside this range are not read.
                for (int i = 5; i < 69; i++)
                {
                    st_ESTIMATE_INFO info = new st_ESTIMATE_INFO();

                    // 제품명
                    oRange = oSheet.get_Range("B" + i, Type.Missing);
                    // Concatenating with "" turns an empty cell's null Value2 into a string so
                    // Trim does not fail.
                    string strTemp2 = "" + oRange.Value2;

                    string strProductName = strTemp2.Trim();
                    strProductName = strProductName.Replace("\"", "");

                    strProductName = strProductName.Replace("3/8", "3/8\"");
                    info.strProductName = strProductName.Replace("1/2", "1/2\"");

                    // 사양
                    oRange = oSheet.get_Range("L" + i, Type.Missing);
                    string strTemp4 = "" + oRange.Value2;
                    info.strStandard = strTemp4.Trim();

                    string strKey = info.strProductName + info.strStandard;

                    if (!_dicEstimateInfo.ContainsKey(strKey))
                    {
                        _dicEstimateInfo.Add(strKey, info);
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                if (oWB != null)
                {
                    oWB.Close(false);
                }

                if (oXL != null)
                {
                    oXL.Quit();
                }

                // COM references are released from the innermost outward, sheet, workbook,
                // workbooks collection, application, after Close and Quit.
                Global.ReleaseExcelObject(oSheet);
                Global.ReleaseExcelObject(oWB);
                Global.ReleaseExcelObject(oSheets);
                Global.ReleaseExcelObject(oXL);

                // The wait cursor set above is restored on every path.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Builds _dicTotEstimateInfo from the host's four legend dictionaries, brace, seismic
        /// joint, fixture and stopper, in that order. For each zone and each slot with a positive
        /// count it builds a price key, skips keys absent from _dicEstimateInfo, and adds the count
        /// to that zone's dictionary and to a running total. Zones with the same name share one
        /// dictionary across all four passes, so all their items land in one output column. Any
        /// exception is swallowed, keeping what was built so far.
        /// </summary>
        void MatchUnitPrice()
        {
            Dictionary<string, Dictionary<string, st_BRACE_LEGEND_INFO>> dicBraceLegend = _parent.DicBraceLegend;
            Dictionary<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>> dicFixtureLegend = _parent.DicFixtureLegend;
            Dictionary<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>> dicEarthQuakeJointLegend = _parent.DicEarthQuakeJointLegend;
            Dictionary<string, Dictionary<string, st_STOPPER_LEGEND_INFO>> dicStopperLegend = _parent.DicStopperLegend;
            // Running total across all zones, stored as the "total" entry at the end.
            Dictionary<string, st_ESTIMATE_INFO> dicTotEstimateInfo = new Dictionary<string, st_ESTIMATE_INFO>();

            try
            {
                string strName = "";
                // Cleared first so a second estimate does not add onto the previous counts.
                _dicTotEstimateInfo.Clear();

                #region 브레이스

                foreach (KeyValuePair<string, Dictionary<string, st_BRACE_LEGEND_INFO>> kvp in dicBraceLegend)
                {
                    // 열별 총 견적 수량
                    Dictionary<string, st_ESTIMATE_INFO> dicEstimateInfo = new Dictionary<string, st_ESTIMATE_INFO>();

                    // 구역명
                    strName = kvp.Key;

                    // Everything from the manual marker on is cut off, e.g. "B1(수동)" becomes "B1",
                    // so a manual zone and an automatic zone of the same name share one column.
                    string strManual = "(수동)";
                    if (strName.Contains(strManual))
                    {
                        int nIdx = strName.IndexOf(strManual);
                        strName = strName.Substring(0, nIdx);
                    }

                    // Taking the stored dictionary object means the additions below go straight
                    // into the existing zone entry; the write-back after the loop stores that same
                    // object.
                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        dicEstimateInfo = _dicTotEstimateInfo[strName];
                    }

                    string strLegendTableName = "";
                    // 각 레이아웃 별로 브레이스 수량을 각 칸에 추가한다.
                    foreach (st_BRACE_LEGEND_INFO infoBrace in kvp.Value.Values)
                    {
                        // Entries marked as not existing contribute nothing.
                        if (!infoBrace.bExist)
                        {
                            continue;
                        }

                        // The table name selects the product family for every key built from this
                        // entry.
                        strLegendTableName = infoBrace.strLegendTableName;

                        // Twelve size slots, 0 to 11, matching D25 to D300 in
                        // GetMatchedBraceUnitPriceKey; each brace count array needs at least 12
                        // elements.
                        for (int i = 0; i < 12; i++)
                        {
                            #region 4방향 버팀대
                            if (infoBrace.nArrFourBraceCnt[i] > 0)
                            {
                                // Keys missing from the loaded price dictionary are skipped, so
                                // items absent from the chosen price table never reach the
                                // estimate.
                                string strKey = GetMatchedBraceUnitPriceKey(strLegendTableName, e_BRACE_TYPE.FourWayBrace, i);
                                if (_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    // 단위 수량 설정
                                    st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                    infoEstimate = _dicEstimateInfo[strKey];
                                    // The price entry supplies name, standard, unit and price;
                                    // only the count comes from the legend.
                                    infoEstimate.nCount = infoBrace.nArrFourBraceCnt[i];

                                    // 구역별 최종 리스트 업데이트
                                    if (dicEstimateInfo.ContainsKey(strKey))
                                    {
                                        // A later entry of the same zone with the same key adds to
                                        // the count, e.g. 4 then 3 gives 7.
                                        st_ESTIMATE_INFO oldInfo = dicEstimateInfo[strKey];
                                        oldInfo.nCount += infoEstimate.nCount;
                                        dicEstimateInfo[strKey] = oldInfo;
                                    }
                                    else
                                    {
                                        dicEstimateInfo.Add(strKey, infoEstimate);
                                    }

                                    // Total 리스트 업데이트
                                    st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                    // The total is kept apart from the zones: a new key starts
                                    // from the price entry with this count, an existing one adds
                                    // it.
                                    if (dicTotEstimateInfo.ContainsKey(strKey))
                                    {
                                        _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount += infoEstimate.nCount;
                                        dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                    }
                                    else
                                    {
                                        _infoEstimateTotal = _dicEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount = infoEstimate.nCount;
                                        dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                    }
                                }
                            }
                            #endregion

                            #region 가로방향 버팀대
                            if (infoBrace.nArrHorBraceCnt[i] > 0)
                            {
                                string strKey = GetMatchedBraceUnitPriceKey(strLegendTableName, e_BRACE_TYPE.HorizontalBrace, i);
                                if (_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    // 단위 수량 설정
                                    st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                    infoEstimate = _dicEstimateInfo[strKey];
                                    infoEstimate.nCount = infoBrace.nArrHorBraceCnt[i];

                                    // 구역별 최종 리스트 업데이트
                                    if (dicEstimateInfo.ContainsKey(strKey))
                                    {
                                        st_ESTIMATE_INFO oldInfo = dicEstimateInfo[strKey];
                                        oldInfo.nCount += infoEstimate.nCount;
                                        dicEstimateInfo[strKey] = oldInfo;
                                    }
                                    else
                                    {
                                        dicEstimateInfo.Add(strKey, infoEstimate);
                                    }

                                    // Total 리스트 업데이트
                                    st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                    if (dicTotEstimateInfo.ContainsKey(strKey))
                                    {
                                        _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount += infoEstimate.nCount;
                                        dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                    }
                                    else
                                    {
                                        _infoEstimateTotal = _dicEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount = infoEstimate.nCount;
                                        dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                    }
                                }
                            }
                            #endregion

                            #region 세로방향 버팀대
                            if (infoBrace.nArrVerBraceCnt[i] > 0)
                            {
                                string strKey = GetMatchedBraceUnitPriceKey(strLegendTableName, e_BRACE_TYPE.VerticalBrace, i);
                                // continue moves to the next size slot; it skips nothing else
                                // because this block is last in the loop body.
                                if (!_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    continue;
                                }

                                // 단위 수량 설정
                                st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                infoEstimate = _dicEstimateInfo[strKey];
                                infoEstimate.nCount = infoBrace.nArrVerBraceCnt[i];

                                // 구역별 최종 리스트 업데이트
                                if (dicEstimateInfo.ContainsKey(strKey))
                                {
                                    st_ESTIMATE_INFO oldInfo = dicEstimateInfo[strKey];
                                    oldInfo.nCount += infoEstimate.nCount;
                                    dicEstimateInfo[strKey] = oldInfo;
                                }
                                else
                                {
                                    dicEstimateInfo.Add(strKey, infoEstimate);
                                }

                                // Total 리스트 업데이트
                                st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                if (dicTotEstimateInfo.ContainsKey(strKey))
                                {
                                    _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount += infoEstimate.nCount;
                                    dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                }
                                else
                                {
                                    _infoEstimateTotal = _dicEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount = infoEstimate.nCount;
                                    dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                }
                            }
                            #endregion
                        }

                        #region "2방향지지대 M12(브레이스의 수량 계산으로 가져옴)"
                        // Three slots of support and anchor counts; the key depends only on the
                        // table name, so all slots add into one item, e.g. anchor counts 2, 0 and
                        // 3 give one anchor item with count 5.
                        for (int i = 0; i < 3; i++)
                        {
                            #region 2방향 지지대
                            // 단위 수량 설정
                            if (infoBrace.nArrSupportFixtureCnt[i] > 0)
                            {
                                // The support key is the same for every slot of this entry.
                                string strKey = GetMatchedSupportFixtureUnitPriceKey(strLegendTableName);
                                if (_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                    // 구역별 최종 리스트 업데이트
                                    if (dicEstimateInfo.ContainsKey(strKey))
                                    {
                                        // When the zone already holds the key the count is added
                                        // to the zone's entry; otherwise a new entry starts from
                                        // the price row with this slot's count.
                                        infoEstimate = dicEstimateInfo[strKey];
                                        infoEstimate.nCount += infoBrace.nArrSupportFixtureCnt[i];
                                        dicEstimateInfo[strKey] = infoEstimate;
                                    }
                                    else
                                    {
                                        infoEstimate = _dicEstimateInfo[strKey];
                                        infoEstimate.nCount = infoBrace.nArrSupportFixtureCnt[i];
                                        dicEstimateInfo.Add(strKey, infoEstimate);
                                    }

                                    // Total 리스트 업데이트
                                    st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                    if (dicTotEstimateInfo.ContainsKey(strKey))
                                    {
                                        _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount += infoBrace.nArrSupportFixtureCnt[i];
                                        dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                    }
                                    else
                                    {
                                        _infoEstimateTotal = _dicEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount = infoEstimate.nCount;
                                        dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                    }
                                }
                            }

                            #endregion

                            #region 앵커 M12
                            // 단위 수량 설정
                            if (infoBrace.nArrAnchorCnt[i] > 0)
                            {
                                // Anchors counted here share a key with stopper anchors when the
                                // tables map to the same item, so both add into one line.
                                string strKey = GetMatchedAnchorUnitPriceKey(strLegendTableName);
                                if (_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                    // 구역별 최종 리스트 업데이트
                                    if (dicEstimateInfo.ContainsKey(strKey))
                                    {
                                        infoEstimate = dicEstimateInfo[strKey];
                                        infoEstimate.nCount += infoBrace.nArrAnchorCnt[i];
                                        dicEstimateInfo[strKey] = infoEstimate;
                                    }
                                    else
                                    {
                                        infoEstimate = _dicEstimateInfo[strKey];
                                        infoEstimate.nCount = infoBrace.nArrAnchorCnt[i];
                                        dicEstimateInfo.Add(strKey, infoEstimate);
                                    }

                                    // Total 리스트 업데이트
                                    st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                    if (dicTotEstimateInfo.ContainsKey(strKey))
                                    {
                                        _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount += infoBrace.nArrAnchorCnt[i];
                                        dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                    }
                                    else
                                    {
                                        _infoEstimateTotal = _dicEstimateInfo[strKey];
                                        _infoEstimateTotal.nCount = infoEstimate.nCount;
                                        dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                    }
                                }
                            }
                            #endregion
                        }

                        #endregion

                        
                    }//foreach (st_BRACE_LEGEND_INFO infoBrace in kvp.Value.Values) 

                    // A zone already present is stored back; a new zone is added only when at
                    // least one item matched, so zones with nothing priced get no column.
                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        _dicTotEstimateInfo[strName] = dicEstimateInfo;
                    }
                    else if (dicEstimateInfo.Count > 0)
                    {
                        _dicTotEstimateInfo.Add(strName, dicEstimateInfo);
                    }
                }//foreach (KeyValuePair<string, Dictionary<string, st_BRACE_LEGEND_INFO >> kvp in dicBraceLegend)

                #endregion

                #region 지진분리이음

                foreach (KeyValuePair<string, Dictionary<string, st_EARTHQUAKEJOINT_LEGEND_INFO>> kvp in dicEarthQuakeJointLegend)
                {
                    // 열별 총 견적 수량
                    Dictionary<string, st_ESTIMATE_INFO> dicEstimateInfo = new Dictionary<string, st_ESTIMATE_INFO>();

                    // 구역명
                    strName = kvp.Key;
                    string strManual = "(수동)";
                    if (strName.Contains(strManual))
                    {
                        int nIdx = strName.IndexOf(strManual);
                        strName = strName.Substring(0, nIdx);
                    }

                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        dicEstimateInfo = _dicTotEstimateInfo[strName];
                    }
                    
                    // 각 레이아웃 별로 지진분리이음 수량을 각 칸에 추가한다.
                    foreach (st_EARTHQUAKEJOINT_LEGEND_INFO info in kvp.Value.Values)
                    {
                        if (!info.bExist)
                        {
                            continue;
                        }

                        // One slot per size; slot i maps to the sizes in
                        // GetMatchedEarthQuakeJointUnitPriceKey, which start at D40, not at D25 as
                        // the brace slots do.
                        for (int i = 0; i < info.nArrCnt.Length; i++)
                        {
                            if (info.nArrCnt[i] > 0)
                            {
                                // The joint key depends only on the size slot, not on any legend
                                // table.
                                string strKey = GetMatchedEarthQuakeJointUnitPriceKey(i);
                                if (!_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    continue;
                                }

                                // 단위 수량 설정
                                st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                infoEstimate = _dicEstimateInfo[strKey];
                                infoEstimate.nCount = info.nArrCnt[i];

                                // 구역별 최종 리스트 업데이트
                                if (dicEstimateInfo.ContainsKey(strKey))
                                {
                                    st_ESTIMATE_INFO oldInfo = dicEstimateInfo[strKey];
                                    oldInfo.nCount += infoEstimate.nCount;
                                    dicEstimateInfo[strKey] = oldInfo;
                                }
                                else
                                {
                                    dicEstimateInfo.Add(strKey, infoEstimate);
                                }

                                // Total 리스트 업데이트
                                st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                if (dicTotEstimateInfo.ContainsKey(strKey))
                                {
                                    _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount += infoEstimate.nCount;
                                    dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                }
                                else
                                {
                                    _infoEstimateTotal = _dicEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount = infoEstimate.nCount;
                                    dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                }
                            }
                        }
                    }

                    // Same write-back rule as the brace pass: existing zones are updated, new ones
                    // need at least one matched item.
                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        _dicTotEstimateInfo[strName] = dicEstimateInfo;
                    }
                    else if (dicEstimateInfo.Count > 0)
                    {
                        _dicTotEstimateInfo.Add(strName, dicEstimateInfo);
                    }
                }

                #endregion

                #region 소화 고정장치

                foreach (KeyValuePair<string, Dictionary<string, st_FIXTURE_LEGEND_INFO>> kvp in dicFixtureLegend)
                {
                    // 열별 총 견적 수량
                    Dictionary<string, st_ESTIMATE_INFO> dicEstimateInfo = new Dictionary<string, st_ESTIMATE_INFO>();

                    // 구역명
                    strName = kvp.Key;
                    string strManual = "(수동)";
                    if (strName.Contains(strManual))
                    {
                        int nIdx = strName.IndexOf(strManual);
                        strName = strName.Substring(0, nIdx);
                    }

                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        dicEstimateInfo = _dicTotEstimateInfo[strName];
                    }
                    
                    // 각 레이아웃 별로 소화 고정장치 수량을 각 칸에 추가한다.
                    string strLegendTableName = "";
                    foreach (st_FIXTURE_LEGEND_INFO info in kvp.Value.Values)
                    {
                        if (!info.bExist)
                        {
                            continue;
                        }

                        // Fixture keys depend on both this table name and the slot index.
                        strLegendTableName = info.strLegendTableName;

                        // The loop bound is the array's own length; slots beyond those the key
                        // builder names get no size suffix.
                        for (int i = 0; i < info.nArrCnt.Length; i++)
                        {
                            if (info.nArrCnt[i] > 0)
                            {
                                string strKey = GetMatchedFixtureUnitPriceKey(strLegendTableName, i);
                                if (!_dicEstimateInfo.ContainsKey(strKey))
                                {
                                    continue;
                                }

                                // 단위 수량 설정
                                st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                                infoEstimate = _dicEstimateInfo[strKey];
                                infoEstimate.nCount = info.nArrCnt[i];

                                // 구역별 최종 리스트 업데이트
                                if (dicEstimateInfo.ContainsKey(strKey))
                                {
                                    st_ESTIMATE_INFO _infoEstimate = dicEstimateInfo[strKey];
                                    _infoEstimate.nCount += infoEstimate.nCount;
                                    dicEstimateInfo[strKey] = _infoEstimate;
                                }
                                else
                                {
                                    dicEstimateInfo.Add(strKey, infoEstimate);
                                }

                                // Total 리스트 업데이트
                                st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                                if (dicTotEstimateInfo.ContainsKey(strKey))
                                {
                                    _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount += infoEstimate.nCount;
                                    dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                }
                                else
                                {
                                    _infoEstimateTotal = _dicEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount = infoEstimate.nCount;
                                    dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                }
                            }
                        }
                    }

                    // Same write-back rule as the earlier passes.
                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        _dicTotEstimateInfo[strName] = dicEstimateInfo;
                    }
                    else if (dicEstimateInfo.Count > 0)
                    {
                        _dicTotEstimateInfo.Add(strName, dicEstimateInfo);
                    }
                }

                #endregion

                #region 내진스토퍼

                foreach (KeyValuePair<string, Dictionary<string, st_STOPPER_LEGEND_INFO>> kvp in dicStopperLegend)
                {
                    // 열별 총 견적 수량
                    Dictionary<string, st_ESTIMATE_INFO> dicEstimateInfo = new Dictionary<string, st_ESTIMATE_INFO>();

                    // 구역명
                    strName = kvp.Key;
                    string strManual = "(수동)";
                    if (strName.Contains(strManual))
                    {
                        int nIdx = strName.IndexOf(strManual);
                        strName = strName.Substring(0, nIdx);
                    }

                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        dicEstimateInfo = _dicTotEstimateInfo[strName];
                    }
                    
                    // 각 레이아웃 별로 스토퍼 수량을 각 칸에 추가한다.
                    foreach (st_STOPPER_LEGEND_INFO info in kvp.Value.Values)
                    {
                        // Stopper entries are looked up without a bExist or count check; every
                        // entry's model produces a key.
                        string strStopperModel = info.strStopperModel;
                        string strKey = GetMatchedStopperUnitPriceKey(strStopperModel);

                        // The anchor block below sits inside this check, so a stopper's anchors
                        // are counted only when its model has a price entry.
                        if (_dicEstimateInfo.ContainsKey(strKey))
                        {
                            #region 스토퍼 수량
                            // 단위 수량 설정
                            st_ESTIMATE_INFO infoEstimate = new st_ESTIMATE_INFO();
                            infoEstimate = _dicEstimateInfo[strKey];
                            infoEstimate.nCount = info.nStopperCnt;

                            // 구역별 최종 리스트 업데이트
                            if (dicEstimateInfo.ContainsKey(strKey))
                            {
                                st_ESTIMATE_INFO oldInfo = dicEstimateInfo[strKey];
                                oldInfo.nCount += infoEstimate.nCount;
                                dicEstimateInfo[strKey] = oldInfo;
                            }
                            else
                            {
                                dicEstimateInfo.Add(strKey, infoEstimate);
                            }

                            // Total 리스트 업데이트
                            st_ESTIMATE_INFO _infoEstimateTotal = new st_ESTIMATE_INFO();
                            if (dicTotEstimateInfo.ContainsKey(strKey))
                            {
                                _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                _infoEstimateTotal.nCount += infoEstimate.nCount;
                                dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                            }
                            else
                            {
                                _infoEstimateTotal = _dicEstimateInfo[strKey];
                                _infoEstimateTotal.nCount = infoEstimate.nCount;
                                dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                            }
                            #endregion

                            #region 내진스토퍼의 앵커 수량
                            // 단위 수량 설정
                            strKey = GetMatchedAnchorUnitPriceKey(info.strLegendTableName);

                            // The anchor key comes from the stopper's legend table, and the count
                            // is the entry's anchor count, added to any count the zone already
                            // holds for that key from the brace pass.
                            if (_dicEstimateInfo.ContainsKey(strKey))
                            {
                                st_ESTIMATE_INFO _infoEstimate = new st_ESTIMATE_INFO();
                                _infoEstimate = _dicEstimateInfo[strKey];

                                // 구역별 최종 리스트 업데이트
                                if (dicEstimateInfo.ContainsKey(strKey))
                                {
                                    // The entry is rebuilt from the price row with the summed
                                    // count, e.g. a zone count of 4 plus 2 anchors stores 6.
                                    _infoEstimate.nCount = dicEstimateInfo[strKey].nCount + info.nAnchorCnt;
                                    dicEstimateInfo[strKey] = _infoEstimate;
                                }
                                else
                                {
                                    _infoEstimate.nCount = info.nAnchorCnt;
                                    dicEstimateInfo.Add(strKey, _infoEstimate);
                                }

                                // Total 리스트 업데이트
                                _infoEstimateTotal = new st_ESTIMATE_INFO();
                                if (dicTotEstimateInfo.ContainsKey(strKey))
                                {
                                    _infoEstimateTotal = dicTotEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount += info.nAnchorCnt;
                                    dicTotEstimateInfo[strKey] = _infoEstimateTotal;
                                }
                                else
                                {
                                    _infoEstimateTotal = _dicEstimateInfo[strKey];
                                    _infoEstimateTotal.nCount = info.nAnchorCnt;
                                    dicTotEstimateInfo.Add(strKey, _infoEstimateTotal);
                                }
                            }
                            #endregion
                        }
                    }

                    // Same write-back rule as the earlier passes.
                    if (_dicTotEstimateInfo.ContainsKey(strName))
                    {
                        _dicTotEstimateInfo[strName] = dicEstimateInfo;
                    }
                    else if (dicEstimateInfo.Count > 0)
                    {
                        _dicTotEstimateInfo.Add(strName, dicEstimateInfo);
                    }
                }

                #endregion

                #region 단가표 나누지 않은 Total
                // "total" is added only when some zone matched, so an empty result stays empty and
                // btn_excelEstimate_Click stops with its message; the output methods read "total"
                // for rows and skip it when laying out zone columns.
                if (_dicTotEstimateInfo.Count > 0)
                {
                    _dicTotEstimateInfo.Add("total", dicTotEstimateInfo);
                }
                #endregion
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 고정장치 가격표의 키(제품명(제품규격))를 리스트는 반환
        /// </summary>
        /// <param name="strFixtureLegendTableName"></param>
        /// <param name="nIdx"></param>
        /// <returns></returns>
        string GetMatchedFixtureUnitPriceKey(string strFixtureLegendTableName, int nIdx)
        {
            // Maps a fixture legend table and slot to a price key. Short-hanger tables use slots 0
            // to 2 for D25, D32, D40 and any higher slot for D50, e.g. a two-way short-hanger
            // table with slot 1 gives "가지배관 고정장치(단축)D32". The 3/8 and 1/2 inch tables use slot 0
            // for D25-40 and slot 1 for D50, other slots getting no size. An unrecognised table
            // yields an empty key.
            string strKey = "";
            string strProductSpec = "";

            // D25~50(단축)
            if (strFixtureLegendTableName == Constants.strLayerLegendFixtureShortHangerOneWay ||
                strFixtureLegendTableName == Constants.strLayerLegendFixtureShortHangerTwoWay ||
                strFixtureLegendTableName == Constants.strLayerLegendFixtureShortHangerOneWayInsulator ||
                strFixtureLegendTableName == Constants.strLayerLegendFixtureShortHangerTwoWayInsulator)
            {
                strKey = "가지배관 고정장치(단축)";
                // Insulated variants are detected from the marker inside the table-name constant
                // rather than by comparing them one by one.
                if (strFixtureLegendTableName.Contains("(절연)"))
                {
                    strKey = "가지배관 고정장치(단축)(절연)";
                }

                if (nIdx == 0) strProductSpec = "D25";
                else if (nIdx == 1) strProductSpec = "D32";
                else if (nIdx == 2) strProductSpec = "D40";
                else strProductSpec = "D50";
            }

            // D25~40, 50(3/8")
            else if (strFixtureLegendTableName == Constants.strLayerLegendFixtureMulti38OneWay ||
                strFixtureLegendTableName == Constants.strLayerLegendFixtureMulti38TwoWay)
            {
                // The inch mark in the key matches the normalization in LoadUnitPrice and
                // LoadUnitListByExcel, which put a quote back after 3/8 and 1/2.
                strKey = "가지배관 고정장치(3/8\")";

                if (nIdx == 0) strProductSpec = "D25-40";
                else if (nIdx == 1) strProductSpec = "D50";
            }

            // D25~40, 50(1/2")
            else if (strFixtureLegendTableName == Constants.strLayerLegendFixtureMulti12OneWay)
            {
                strKey = "가지배관 고정장치(1/2\")";

                if (nIdx == 0) strProductSpec = "D25-40";
                else if (nIdx == 1) strProductSpec = "D50";
            }

            return strKey + strProductSpec;
        }

        /// <summary>
        /// 앵커 가격표의 키(제품명(제품규격))를 리스트는 반환
        /// </summary>
        /// <param name="strLegendTableName"></param>
        /// <returns></returns>
        string GetMatchedAnchorUnitPriceKey(string strLegendTableName)
        {
            // Maps a legend table to the anchor item counted with its braces or stopper: L-series
            // tables other than H-beam, and VL, give the M12 anchor; S-series, SP and VS give M10;
            // H-beam tables give a building-attachment adapter; the stopper table gives the
            // stopper anchor. No size suffix is added, and other tables give an empty key.
            string strKey = "";
            if (strLegendTableName == Constants.strLayerLegendLL4 ||
                strLegendTableName == Constants.strLayerLegendLL4Ver ||
                strLegendTableName == Constants.strLayerLegendVL ||
                strLegendTableName == Constants.strLayerLegendVLInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PC ||
                strLegendTableName == Constants.strLayerLegendLL4PCVer ||
                strLegendTableName == Constants.strLayerLegendLL4Insulator ||
                strLegendTableName == Constants.strLayerLegendLL4VerInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PCInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PCVerInsulator)
            {
                strKey = "내진앵커M12";
            }

            else if (strLegendTableName == Constants.strLayerLegendSS4 ||
                strLegendTableName == Constants.strLayerLegendSS4Ver ||
                strLegendTableName == Constants.strLayerLegendS4 ||
                strLegendTableName == Constants.strLayerLegendSPHor ||
                strLegendTableName == Constants.strLayerLegendSP ||
                strLegendTableName == Constants.strLayerLegendVS ||
                strLegendTableName == Constants.strLayerLegendVSInsulator ||
                strLegendTableName == Constants.strLayerLegendSS4Insulator ||
                strLegendTableName == Constants.strLayerLegendSS4VerInsulator)
            {
                strKey = "내진앵커M10";
            }

            else if (strLegendTableName == Constants.strLayerLegendLL4HBeam ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamVer ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamVerInsulator)
            {
                strKey = "건축물 부착장치 어댑터4849N";
            }

            else if (strLegendTableName == Constants.strLayerLegendStopper)
            {
                strKey = "스토퍼 내진앵커M12";
            }

            return strKey;
        }

        /// <summary>
        /// 스토퍼 가격표의 키(제품명(제품규격))를 리스트는 반환
        /// </summary>
        /// <param name="strStopperModel"></param>
        /// <returns></returns>
        string GetMatchedStopperUnitPriceKey(string strStopperModel)
        {
            // Two recognised model strings map to heights H240 and H270; any other model leaves
            // the suffix empty and the key is the bare product name.
            string strProductSpec = "";
            
            if (strStopperModel == "ZV-ST 24") strProductSpec = "H240";
            else if (strStopperModel == "ZV-ST 27") strProductSpec = "H270";

            return "내진스토퍼(이동,전도방지형)" + strProductSpec;
        }

        /// <summary>
        /// 지지대 M12의 리스트 키를 반환
        /// </summary>
        /// <param name="strLegendTableName"></param>
        /// <returns></returns>
        string GetMatchedSupportFixtureUnitPriceKey(string strLegendTableName)
        {
            // Maps a legend table to the support item and its length: L-series including H-beam
            // give SCH40 20A at 1.5M, S-series and SP give M12 at 0.2M or less, VL gives SCH40 20A
            // at 1M and VS gives M12 at 0.5M, e.g. a VS table yields "지지대(M12)0.5M". Unlisted
            // tables give an empty key.
            string strKey = "";
            string strProductSpec = "";

            if (strLegendTableName == Constants.strLayerLegendLL4 ||
                strLegendTableName == Constants.strLayerLegendLL4Ver ||
                strLegendTableName == Constants.strLayerLegendLL4HBeam ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamVer ||
                strLegendTableName == Constants.strLayerLegendLL4PC ||
                strLegendTableName == Constants.strLayerLegendLL4PCVer ||
                strLegendTableName == Constants.strLayerLegendLL4Insulator ||
                strLegendTableName == Constants.strLayerLegendLL4VerInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamVerInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PCInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PCVerInsulator)
            {
                strKey          = "지지대(SCH40 20A)";
                strProductSpec  = "1.5M";
            }

            else if (strLegendTableName == Constants.strLayerLegendSS4 ||
                strLegendTableName == Constants.strLayerLegendSS4Ver ||
                strLegendTableName == Constants.strLayerLegendS4 ||
                strLegendTableName == Constants.strLayerLegendSPHor ||
                strLegendTableName == Constants.strLayerLegendSP||
                strLegendTableName == Constants.strLayerLegendSS4Insulator ||
                strLegendTableName == Constants.strLayerLegendSS4VerInsulator)
            {
                strKey          = "지지대(M12)";
                strProductSpec  = "0.2M 이하";
            }

            else if (strLegendTableName == Constants.strLayerLegendVL ||
                strLegendTableName == Constants.strLayerLegendVLInsulator)            
            {
                strKey          = "지지대(SCH40 20A)";
                strProductSpec  = "1M";
            }

            else if (strLegendTableName == Constants.strLayerLegendVS ||
                strLegendTableName == Constants.strLayerLegendVSInsulator)            
            {
                strKey          = "지지대(M12)";
                strProductSpec  = "0.5M";
            }


            return strKey + strProductSpec;
        }

        /// <summary>
        /// 브레이스 가격표의 키(제품명(제품규격))를 리스트는 반환
        /// </summary>
        /// <param name="strLegendTableName"></param>
        /// <param name="eType"></param>
        /// <param name="nIdx"></param>
        /// <returns></returns>
        string GetMatchedBraceUnitPriceKey(string strLegendTableName, e_BRACE_TYPE eType, int nIdx)
        {
            // Builds a brace price key from the product family chosen by the table, the brace kind
            // and the size slot. For the L and S families the kind picks four-way, horizontal or
            // vertical; for S4, SP, VL and VS tables the kind is ignored. Slots 0 to 11 add D25 to
            // D300, e.g. an SS4 table, horizontal kind, slot 4 gives "횡방향 흔들림 방지 버팀대- SD65".
            string strKey = "";
            if (strLegendTableName == Constants.strLayerLegendLL4 ||
                strLegendTableName == Constants.strLayerLegendLL4Ver ||
                strLegendTableName == Constants.strLayerLegendLL4HBeam ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamVer ||
                strLegendTableName == Constants.strLayerLegendLL4PC ||
                strLegendTableName == Constants.strLayerLegendLL4PCVer)
            {

                if (eType == e_BRACE_TYPE.FourWayBrace)
                {
                    strKey = "일체형 수평 4방향 흔들림 방지 버팀대-L4";
                }
                else if (eType == e_BRACE_TYPE.HorizontalBrace)
                {
                    strKey = "횡방향 흔들림 방지 버팀대- L";
                }
                else if (eType == e_BRACE_TYPE.VerticalBrace)
                {
                    strKey = "종방향 흔들림 방지 버팀대- L";
                }
            }

            else if (strLegendTableName == Constants.strLayerLegendLL4Insulator ||
                strLegendTableName == Constants.strLayerLegendLL4VerInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4HBeamVerInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PCInsulator ||
                strLegendTableName == Constants.strLayerLegendLL4PCVerInsulator)
            {

                if (eType == e_BRACE_TYPE.FourWayBrace)
                {
                    strKey = "일체형 수평 4방향 흔들림 방지 버팀대-L4(절연)";
                }
                else if (eType == e_BRACE_TYPE.HorizontalBrace)
                {
                    strKey = "횡방향 흔들림 방지 버팀대- L(절연)";
                }
                else if (eType == e_BRACE_TYPE.VerticalBrace)
                {
                    strKey = "종방향 흔들림 방지 버팀대- L(절연)";
                }
            }

            else if (strLegendTableName == Constants.strLayerLegendSS4 ||
                strLegendTableName == Constants.strLayerLegendSS4Ver)
            {
                if (eType == e_BRACE_TYPE.FourWayBrace)
                {
                    strKey = "일체형 수평 4방향 흔들림 방지 버팀대-S4";
                }
                else if (eType == e_BRACE_TYPE.HorizontalBrace)
                {
                    strKey = "횡방향 흔들림 방지 버팀대- S";
                }
                else if (eType == e_BRACE_TYPE.VerticalBrace)
                {
                    strKey = "종방향 흔들림 방지 버팀대- S";
                }
            }

            else if (strLegendTableName == Constants.strLayerLegendSS4Insulator ||
                strLegendTableName == Constants.strLayerLegendSS4VerInsulator)
            {
                if (eType == e_BRACE_TYPE.FourWayBrace)
                {
                    strKey = "일체형 수평 4방향 흔들림 방지 버팀대-S4(절연)";
                }
                else if (eType == e_BRACE_TYPE.HorizontalBrace)
                {
                    strKey = "횡방향 흔들림 방지 버팀대- S(절연)";
                }
                else if (eType == e_BRACE_TYPE.VerticalBrace)
                {
                    strKey = "종방향 흔들림 방지 버팀대- S(절연)";
                }
            }

            else if (strLegendTableName == Constants.strLayerLegendS4)
            {
                // Every brace kind on this table maps to the four-way product, so its horizontal
                // and vertical counts add into the same item as the four-way count.
                strKey = "일체형 수평 4방향 흔들림 방지 버팀대-S4";
            }

            else if (strLegendTableName == Constants.strLayerLegendSPHor)
            {
                strKey = "횡방향 흔들림 방지 버팀대- SP";
            }

            else if (strLegendTableName == Constants.strLayerLegendVL)
            {
                strKey = "일체형 수직 4방향 흔들림 방지 버팀대-VL";
            }

            else if (strLegendTableName == Constants.strLayerLegendVLInsulator)
            {
                strKey = "일체형 수직 4방향 흔들림 방지 버팀대-VL(절연)";
            }

            else if (strLegendTableName == Constants.strLayerLegendVS)
            {
                strKey = "일체형 수직 4방향 흔들림 방지 버팀대-VS";
            }

            else if (strLegendTableName == Constants.strLayerLegendVSInsulator)
            {
                strKey = "일체형 수직 4방향 흔들림 방지 버팀대-VS(절연)";
            }


            //제품 규격 설정
            string strProductSpec = "";
            // Slots outside 0 to 11 leave the size empty.
            switch (nIdx)
            {
                case 0: strProductSpec = "D25"; break;
                case 1: strProductSpec = "D32"; break;
                case 2: strProductSpec = "D40"; break;
                case 3: strProductSpec = "D50"; break;
                case 4: strProductSpec = "D65"; break;
                case 5: strProductSpec = "D80"; break;
                case 6: strProductSpec = "D100"; break;
                case 7: strProductSpec = "D125"; break;
                case 8: strProductSpec = "D150"; break;
                case 9: strProductSpec = "D200"; break;
                case 10: strProductSpec = "D250"; break;
                case 11: strProductSpec = "D300"; break;
            }

            return strKey + strProductSpec;
        }

        /// <summary>
        /// 지진분리이음 가격표의 키(제품명(제품규격))를 리스트는 반환
        /// </summary>
        /// <param name="nIdx"></param>
        /// <returns></returns>
        string GetMatchedEarthQuakeJointUnitPriceKey(int nIdx)
        {
            // Slots 0 to 9 map to D40 through D300; any other slot gives the bare product name.
            string strKey = "지진분리이음";

            string strProductSpec = "";
            switch (nIdx)
            {
                case 0: strProductSpec = "D40"; break;
                case 1: strProductSpec = "D50"; break;
                case 2: strProductSpec = "D65"; break;
                case 3: strProductSpec = "D80"; break;
                case 4: strProductSpec = "D100"; break;
                case 5: strProductSpec = "D125"; break;
                case 6: strProductSpec = "D150"; break;
                case 7: strProductSpec = "D200"; break;
                case 8: strProductSpec = "D250"; break;
                case 9: strProductSpec = "D300"; break;
            }

            return strKey + strProductSpec;
        }

        /// <summary>
        /// 엑셀 파일에 견적서 출력
        /// </summary>
        void OutputExcelEstimate(string strExcelEstimateFilePath)
        {
            // Fills the general template: header cells on sheet 1, the template row of each
            // counted item, one column per zone with its counts, hiding of unused item rows, then
            // saving to the project's estimate folder and exporting and opening a PDF. Errors show
            // a message; finally closes the workbook without saving and quits Excel.
            Microsoft.Office.Interop.Excel.Application oXL = null;
            Microsoft.Office.Interop.Excel.Workbooks oSheets = null;
            Microsoft.Office.Interop.Excel._Workbook oWB = null;
            Microsoft.Office.Interop.Excel.Worksheet oSheet = null;


            try
            {
                // Excel 오픈
                if (!System.IO.File.Exists(strExcelEstimateFilePath))
                {
                    MessageBox.Show("견적서 형식 파일이 없습니다!", Constants.strProgramName);
                    return;
                }

                this.Cursor = Cursors.WaitCursor;

                Type oExcelClassType = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
                oXL = new Microsoft.Office.Interop.Excel.Application();
                oSheets = oXL.Workbooks;
                oWB = oSheets.Open(strExcelEstimateFilePath);
                oSheet = (oWB.Worksheets[1] as Microsoft.Office.Interop.Excel.Worksheet);

                oSheet.Columns.AutoFit();

                // 견적헤더 기록
                Microsoft.Office.Interop.Excel.Range oRange;

                // A3 gets the title with the estimate number; C5, G5 and J5 receive year, month
                // and day, C7 the recipient text and A11 the project name.
                oRange = oSheet.get_Range("A3", Type.Missing);
                oRange.Value2 = "견     적     서 (" + txt_formatNo.Text + ")";

                oRange = oSheet.get_Range("C5");
                Microsoft.Office.Interop.Excel.Font oFont = oRange.Font;
                oFont.Name = "굴림";
                oFont.Size = 11;
                oFont.Bold = true;
                oRange.Value2 = DateTime.Now.Year.ToString();

                oRange = oSheet.get_Range("G5");
                oRange.Value2 = DateTime.Now.Month.ToString();

                oRange = oSheet.get_Range("J5");
                oRange.Value2 = DateTime.Now.Day.ToString();

                oRange = oSheet.get_Range("C7");
                oRange.Value2 = txt_receiver.Text;

                oRange = oSheet.get_Range("A11");
                oRange.Value2 = "현 장 명 : " + Global.strProjectName;

                #region "가지배관 앵커 체크"
                bool bExistAnchorM10 = false;    // 가지배관 고정장치가 1개라도 존재할 경우 앵커 M10 단가를 출력
                #endregion
                
                #region 견적서 내용 정리하기
                List<int> liTemp = new List<int>();   // 항목이 출력되는 행 번호 목록

                // Row 34 is the zone header row and, as the first boundary, stays visible; item
                // rows are searched from 35 through 183.
                int nStart = 34;   // 표시 시작 행 번호
                liTemp.Add(nStart++);

                // For each price key present in the total, the template is scanned for the row
                // whose B and L cells equal the item's name and standard; the scan restarts at row
                // 35 for every item.
                foreach (KeyValuePair<string, st_ESTIMATE_INFO> kvp in _dicEstimateInfo)
                {
                    string strKey = kvp.Key;
                    // MatchUnitPrice adds "total" whenever it completes with at least one zone,
                    // and this indexing relies on it.
                    if (_dicTotEstimateInfo["total"].ContainsKey(strKey))
                    {
                        st_ESTIMATE_INFO info = _dicTotEstimateInfo["total"][strKey];

                        // 해당 행 번호 찾기
                        for (int i = nStart; i < 34 + 150; i++)
                        {
                            oRange = oSheet.get_Range("B" + i, Type.Missing);
                            string strTemp2 = "" + oRange.Value2;
                            strTemp2 = strTemp2.Trim();

                            oRange = oSheet.get_Range("L" + i, Type.Missing);
                            string strTemp4 = "" + oRange.Value2;
                            strTemp4 = strTemp4.Trim();

                            oRange = oSheet.get_Range("P" + i, Type.Missing);

                            // Cells are trimmed and compared with the normalized name and the
                            // standard, so template rows must spell items exactly as the price
                            // source does.
                            if (strTemp2 == info.strProductName && strTemp4 == info.strStandard)
                            {
                                // Any matched branch-pipe item makes the separate M10 anchor row
                                // at 165 stay visible below.
                                if (info.strProductName.IndexOf("가지배관") > -1)
                                {
                                    bExistAnchorM10 = true;
                                }

                                // Prices go to column W only when the unit-price checkbox is
                                // ticked; otherwise that column keeps the template's content.
                                if (Global.bUseUnitPrice)
                                {
                                    oRange = oSheet.get_Range("W" + i, Type.Missing);
                                    oRange.Value2 = info.nUnitPrice;
                                }

                                // The matched row is stored back into the total entry so the zone
                                // loop below knows where to write each count.
                                info.nExcelRow = i;
                                liTemp.Add(i);

                                _dicTotEstimateInfo["total"][strKey] = info;
                                break;
                            }
                        }
                    }
                }

                if (bExistAnchorM10)
                {
                    if (Global.bUseUnitPrice)
                    {
                        // With prices on, the M10 anchor price must be in the price dictionary
                        // under this key, otherwise the indexer throws and the catch reports the
                        // error.
                        oRange = oSheet.get_Range("W" + 165, Type.Missing);
                        oRange.Value2 = _dicEstimateInfo["가지배관 고정장치 앵커M10"].nUnitPrice;
                    }
                    liTemp.Add(165);
                }
                #endregion

                #region "견적서 렌더링"
                // 견적서에 구역별로 출력할 열 (AK~AZ, BA~BZ, ... AAA~)
                int nCharA = 64;
                // Column letters come from character codes: with B at 'A' (65) and C at 'K' (75)
                // the first zone goes to AK. Each zone advances C; past 'Z' (90) C returns to 'A'
                // and B advances, so 16 zones fill AK to AZ and the 17th lands in BA. When B
                // passes 'Z', a third letter is prefixed from A, which starts at 64 and becomes
                // 'A', giving AAA.
                int nCharB = 65;
                int nCharC = 75;

                string strCol = "";
                bool bPlus = false;

                // 구역별 수량 표시
                foreach (KeyValuePair<string, Dictionary<string, st_ESTIMATE_INFO>> kvp in _dicTotEstimateInfo)
                {
                    string strName = kvp.Key;
                    // The total gets no column of its own.
                    if (strName == "total")
                    {
                        continue;
                    }

                    if (nCharC > 90)
                    {
                        nCharC = 65;
                        nCharB++;

                        if (nCharB > 90)
                        {
                            bPlus = true;
                            nCharB = 65;
                            nCharA++;
                        }
                    }

                    if (bPlus)
                    {
                        strCol = string.Format("{0}{1}{2}", Convert.ToChar(nCharA), Convert.ToChar(nCharB), Convert.ToChar(nCharC));
                    }
                    else
                    {
                        strCol = string.Format("{0}{1}", Convert.ToChar(nCharB), Convert.ToChar(nCharC));
                    }

                    // The zone name goes in row 34, centered with a thin border.
                    oRange = oSheet.get_Range(strCol + 34, Type.Missing);
                    oFont = oRange.Font;
                    oRange.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic);
                    oRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oFont.Name = "맑은 고딕";
                    oFont.Size = 9;
                    oFont.Bold = false;
                    oRange.Value2 = strName;

                    // 구역별 수량을 해당 항목 옆에 표시
                    foreach (KeyValuePair<string, st_ESTIMATE_INFO> kvp2 in _dicTotEstimateInfo["total"])
                    {
                        // Only keys in the total have a matched row; the zone's count is written
                        // in that row of the zone's column.
                        string strKey = kvp2.Key;

                        if (kvp.Value.ContainsKey(strKey))
                        {
                            st_ESTIMATE_INFO info = kvp.Value[strKey];

                            int nRow = kvp2.Value.nExcelRow;
                            oRange = oSheet.get_Range(strCol + nRow, Type.Missing);
                            oFont = oRange.Font;
                            oRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                            oFont.Name = "맑은 고딕";
                            oFont.Size = 9;
                            oRange.Value2 = info.nCount;
                        }
                    }

                    nCharC++;
                }
                liTemp.Add(186);   // 숨김 처리 범위의 끝

                // Sorted so neighbouring entries bound the gaps to hide, e.g. 34, 40, 42, 186
                // hides 35 to 39, 41 and 43 to 185, leaving the header and matched rows visible.
                liTemp.Sort();

                // 출력 항목이 없는 행 숨기기
                int nWidth = 16384;
                for (int n = 1; n < liTemp.Count; n++)
                {
                    int nC = liTemp[n] - liTemp[n - 1] - 1;

                    if (nC > 0)
                    {
                        // Each gap is one range from column 1 to column 16384, the last column of
                        // an xlsx worksheet, and EntireRow extends it to whole rows.
                        oRange = oSheet.Range[oSheet.Cells[liTemp[n - 1] + 1, 1], oSheet.Cells[liTemp[n - 1] + nC, nWidth]];
                        oRange.EntireRow.Hidden = true;
                    }
                }

                Global.ReleaseExcelObject(oFont);
                Global.ReleaseExcelObject(oRange);
                #endregion

                // Refreshes the workbook's data connections and pivot tables before it is saved
                // and exported.
                oWB.RefreshAll();

                #region 파일을 PDF로 생성 및 열기
                // 폴더 확인
                string strTempFolderPath = Constants.strProgramFolderPath + Constants.strEstimateFolderName + "\\";
                // Output goes to the program folder's estimate folder under a subfolder named
                // after the project, created if missing; btn_openFolder_Click opens the same
                // folder.
                DirectoryInfo dirInfo = new DirectoryInfo(strTempFolderPath);

                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                strTempFolderPath = strTempFolderPath + Global.strProjectName;
                dirInfo = new DirectoryInfo(strTempFolderPath);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                // The file name is the estimate name, project name and estimate number in
                // parentheses; the PDF uses the same name with .pdf.
                string strFilePath = strTempFolderPath + "\\" + Constants.strEstimateFileName + "_" + Global.strProjectName + "(" + txt_formatNo.Text + ").xlsx";

                // The .xlsx copy is written only when Global.strCompanyName equals the configured
                // company name; the PDF below is exported in every case.
                if (Global.strCompanyName == Constants.strCompanyName)
                {
                    // (1) 엑셀 파일 저장
                    oWB.SaveAs(
                        strFilePath,
                        Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                        Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing,
                        Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }

                // (2) PDF 파일 저장
                string strPdf = strFilePath.Replace(".xlsx", ".pdf");
                // The whole workbook is exported to one PDF.
                oWB.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, strPdf);

                // (3) PDF 파일 열기
                Global.OpenFile(strPdf);
                
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
            finally
            {
                // Close(false) leaves the template file itself unchanged; the filled result exists
                // only as the SaveAs copy and the PDF.
                if (oWB != null)
                {
                    oWB.Close(false);
                }

                if (oXL != null)
                {
                    oXL.Quit();
                }

                Global.ReleaseExcelObject(oSheet);
                Global.ReleaseExcelObject(oWB);
                Global.ReleaseExcelObject(oSheets);
                Global.ReleaseExcelObject(oXL);

                this.Cursor = Cursors.Default;             
            }
        }

        /// <summary>
        /// 엑셀 파일에 견적서(노무비) 출력
        /// </summary>
        void OutputExcelEstimateLaborCost(string strExcelEstimateFilePath)
        {
            // Labor-cost variant: writes the same header on sheet 1, then works on sheet 8,
            // styling columns B and L of rows 5 to 68, matching items by name plus standard and
            // writing each zone's counts from column AF on with names in row 3. Unused rows are
            // hidden on sheets 8, 2, 3 and 5 using the row numbers found on sheet 8, and the PDF
            // holds every sheet except the last.
            Microsoft.Office.Interop.Excel.Application oXL = null;
            Microsoft.Office.Interop.Excel.Workbooks oSheets = null;
            Microsoft.Office.Interop.Excel._Workbook oWB = null;
            Microsoft.Office.Interop.Excel.Worksheet oSheet = null;


            try
            {
                // Excel 오픈
                if (!System.IO.File.Exists(strExcelEstimateFilePath))
                {
                    MessageBox.Show("견적서 형식 파일이 없습니다!", Constants.strProgramName);
                    return;
                }

                this.Cursor = Cursors.WaitCursor;

                Type oExcelClassType = Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046"));
                oXL = new Microsoft.Office.Interop.Excel.Application();
                oSheets = oXL.Workbooks;
                oWB = oSheets.Open(strExcelEstimateFilePath);
                oSheet = (oWB.Worksheets[1] as Microsoft.Office.Interop.Excel.Worksheet);

                // 견적헤더 기록
                Microsoft.Office.Interop.Excel.Range oRange;

                oRange = oSheet.get_Range("A3", Type.Missing);
                oRange.Value2 = "견     적     서 (" + txt_formatNo.Text + ")";

                oRange = oSheet.get_Range("C5");
                Microsoft.Office.Interop.Excel.Font oFont = oRange.Font;
                oFont.Name = "굴림";
                oFont.Size = 11;
                oFont.Bold = true;
                oRange.Value2 = DateTime.Now.Year.ToString();

                oRange = oSheet.get_Range("G5");
                oRange.Value2 = DateTime.Now.Month.ToString();

                oRange = oSheet.get_Range("J5");
                oRange.Value2 = DateTime.Now.Day.ToString();

                oRange = oSheet.get_Range("C7");
                oRange.Value2 = txt_receiver.Text;

                oRange = oSheet.get_Range("A11");
                oRange.Value2 = "현 장 명 : " + Global.strProjectName;

                // From here oSheet refers to sheet 8, which is also the first sheet the hiding
                // loop below uses without reselecting it.
                oSheet = (oWB.Worksheets[8] as Microsoft.Office.Interop.Excel.Worksheet);

                #region "서식 정리"
                List<int> liTemp = new List<int>();   // 항목이 출력되는 행 번호 목록

                // Row 4 is kept visible as the first boundary; items are looked for from row 5
                // through 68.
                int nStart = 4;   // 표시 시작 행 번호
                liTemp.Add(nStart++);

                // 제품명, 사양 칸에 서식 설정 후 항목 행 번호 찾기
                for (int i = nStart; i < 34 + 35; i++)
                {
                    // Each B and L cell is restyled before it is read, whether or not its row
                    // matches an item.
                    oRange = oSheet.get_Range("B" + i, Type.Missing);

                    // 폰트 
                    oFont = oRange.Font;
                    oRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oFont.Name = "굴림체";
                    oFont.Size = 10;
                    oFont.Bold = false;

                    // 제품명 읽기
                    string temp2 = "" + oRange.Value2;
                    string strProductName = temp2.Trim();

                    // 사양 서식 설정
                    oRange = oSheet.get_Range("L" + i, Type.Missing);

                    // 폰트 
                    oFont = oRange.Font;
                    oRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oFont.Name = "굴림";
                    oFont.Size = 10;
                    oFont.Bold = false;

                    // 사양 읽기
                    string temp4 = "" + oRange.Value2;
                    temp4 = temp4.Trim();

                    // The key is built from the cells as they stand, without the 3/8 and 1/2 quote
                    // normalization, and looked up in every zone dictionary and in the total.
                    string strKey = strProductName + temp4;
                    foreach (KeyValuePair<string, Dictionary<string, st_ESTIMATE_INFO>> kvp in _dicTotEstimateInfo)
                    {
                        string strName = kvp.Key;
                        Dictionary<string, st_ESTIMATE_INFO> dicEstimateInfo = kvp.Value;
                        // Each zone's own entry gets the row because the zone loop below writes
                        // from the zone dictionaries; only matches in the total decide which rows
                        // stay visible.
                        if (dicEstimateInfo.ContainsKey(strKey))
                        {
                            st_ESTIMATE_INFO info = dicEstimateInfo[strKey];
                            info.nExcelRow = i;
                            dicEstimateInfo[strKey] = info;

                            if (strName == "total")
                            {
                                liTemp.Add(i);
                            }
                        }
                    }
                }
                #endregion

                #region "견적서 렌더링"
                int nCharA = 64;
                int nCharB = 65;
                // Starting C at 'F' (70) puts the first zone in AF; with the same wrap rules as
                // the general estimate, 21 zones fill AF to AZ before the next goes to BA.
                int nCharC = 70;

                string strCol = "";
                bool bPlus = false;

                // 구역별 수량 표시
                foreach (KeyValuePair<string, Dictionary<string, st_ESTIMATE_INFO>> kvp in _dicTotEstimateInfo)
                {
                    string strName = kvp.Key;

                    if (strName == "total")
                    {
                        continue;
                    }

                    if (nCharC > 90)
                    {
                        nCharC = 65;
                        nCharB++;

                        if (nCharB > 90)
                        {
                            bPlus = true;
                            nCharB = 65;
                            nCharA++;
                        }
                    }

                    if (bPlus)
                    {
                        strCol = string.Format("{0}{1}{2}", Convert.ToChar(nCharA), Convert.ToChar(nCharB), Convert.ToChar(nCharC));
                    }
                    else
                    {
                        strCol = string.Format("{0}{1}", Convert.ToChar(nCharB), Convert.ToChar(nCharC));
                    }

                    // Zone names go in row 3 of sheet 8.
                    oRange = oSheet.get_Range(strCol + 3, Type.Missing);
                    oFont = oRange.Font;
                    oRange.BorderAround2(Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous, Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin, Microsoft.Office.Interop.Excel.XlColorIndex.xlColorIndexAutomatic);
                    oRange.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignCenter;
                    oFont.Name = "맑은 고딕";
                    oFont.Size = 9;
                    oFont.Bold = false;
                    oRange.Value2 = strName;

                    // Every item of the zone is written at the row stored for it in that zone's
                    // dictionary.
                    foreach (KeyValuePair<string, st_ESTIMATE_INFO> kvp2 in kvp.Value)
                    {
                        oRange = oSheet.get_Range(strCol + string.Format("{0}", kvp2.Value.nExcelRow), Type.Missing);
                        oRange.Value2 = kvp2.Value.nCount;

                    }

                    nCharC++;
                }
                // 숨김 처리 범위의 끝
                liTemp.Add(70);

                // Sorted bounds are 4, the matched rows and 70; rows strictly between neighbours
                // are hidden, e.g. 4, 9, 70 hides 5 to 8 and 10 to 69.
                liTemp.Sort();

                // 숨김 처리
                int nWidth = 16384;

                // 숨김 처리할 시트 번호 목록
                List<int> liWorksheetindex = new List<int>();
                // Sheet 8 comes first because oSheet already refers to it; sheets 2, 3 and 5 then
                // get the same rows hidden, so their item rows must line up with those of sheet 8.
                liWorksheetindex.Add(8);
                liWorksheetindex.Add(2);
                liWorksheetindex.Add(3);
                liWorksheetindex.Add(5);
                foreach (int n in liWorksheetindex)
                {
                    if (n != 8)
                    {
                        oSheet = (oWB.Worksheets[n] as Microsoft.Office.Interop.Excel.Worksheet);
                    }
                    for (int i = 1; i < liTemp.Count; i++)
                    {
                        int nC = liTemp[i] - liTemp[i - 1] - 1;
                        if (nC > 0)
                        {
                            // The gap is one range from column 1 to 16384, widened to whole rows
                            // by EntireRow.
                            oRange = oSheet.Range[oSheet.Cells[liTemp[i - 1] + 1, 1], oSheet.Cells[liTemp[i - 1] + nC, nWidth]];
                            oRange.EntireRow.Hidden = true;
                        }
                    }
                }

                Global.ReleaseExcelObject(oFont);
                Global.ReleaseExcelObject(oRange);
                #endregion

                oWB.RefreshAll();

                #region 파일을 PDF로 생성 및 열기
                // 폴더 확인
                string strTempFolderPath = Constants.strProgramFolderPath + Constants.strEstimateFolderName + "\\";
                DirectoryInfo dirInfo = new DirectoryInfo(strTempFolderPath);

                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                strTempFolderPath = strTempFolderPath + Global.strProjectName;
                dirInfo = new DirectoryInfo(strTempFolderPath);
                if (!dirInfo.Exists)
                {
                    dirInfo.Create();
                }

                string strFilePath = strTempFolderPath + "\\" + Constants.strEstimateFileName + "_" + Global.strProjectName + "(" + txt_formatNo.Text + ").xlsx";

                if (Global.strCompanyName == Constants.strCompanyName)
                {
                    // (1) 엑셀 파일 저장
                    oWB.SaveAs(
                        strFilePath,
                        Microsoft.Office.Interop.Excel.XlFileFormat.xlOpenXMLWorkbook,
                        Type.Missing, Type.Missing,
                        Type.Missing, Type.Missing,
                        Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                        Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }

                // (2) PDF 파일 저장
                string strPdf = strFilePath.Replace(".xlsx", ".pdf");
                // 마지막 시트를 제외한 시트들을 선택하여 PDF로 저장
                Worksheet[] selected = new Worksheet[7];
                // Sheets 1 to Count-1 are grouped: the first Select replaces the selection and
                // Select(false) extends it. The array holds seven sheets, so the template can have
                // at most eight.
                for (int i = 0; i < oWB.Worksheets.Count - 1; i++)
                {
                    selected[i] = oWB.Worksheets[i + 1] as Microsoft.Office.Interop.Excel.Worksheet;
                    if (i == 0)
                        selected[i].Select();
                    else
                        selected[i].Select(false);
                }
                // Exporting the active sheet while several sheets are grouped writes all grouped
                // sheets into one PDF.
                oWB.ActiveSheet.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, strPdf);

                // (3) PDF 파일 열기
                Global.OpenFile(strPdf);

                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show("엑셀 저장 중 오류가 발생했습니다.\r\n\r\n" + ex.Message, Constants.strProgramName);
            }
            finally
            {
                if (oWB != null)
                {
                    oWB.Close(false);
                }

                if (oXL != null)
                {
                    oXL.Quit();
                }

                Global.ReleaseExcelObject(oSheet);
                Global.ReleaseExcelObject(oWB);
                Global.ReleaseExcelObject(oSheets);
                Global.ReleaseExcelObject(oXL);

                this.Cursor = Cursors.Default;              
            }
        }

        /// <summary>
        /// Keeps Global.bUseUnitPrice, which OutputExcelEstimate reads before writing prices, in
        /// step with the checkbox, and allows choosing a price table only while it is ticked; it
        /// also fires when LoadFormatNo restores a saved state that differs from the current one.
        /// </summary>
        private void chk_unitPrice_CheckedChanged(object sender, EventArgs e)
        {
            if (chk_unitPrice.Checked)
            {
                Global.bUseUnitPrice = true;
                cmb_unitPriceType.Enabled = true;
            }
            else
            {
                Global.bUseUnitPrice = false;
                cmb_unitPriceType.Enabled = false;
            }
        }

        /// <summary>
        /// Opens the folder estimates are saved to, creating the estimate folder and its project
        /// subfolder first so the folder exists to open; any error is shown in a message box.
        /// </summary>
        private void btn_openFolder_Click(object sender, EventArgs e)
        {
            try
            {
                string strTempFolderPath    = Constants.strProgramFolderPath + Constants.strEstimateFolderName + "\\";
                DirectoryInfo oDir          = new DirectoryInfo(strTempFolderPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                strTempFolderPath = strTempFolderPath + Global.strProjectName;
                oDir = new DirectoryInfo(strTempFolderPath);
                if (!oDir.Exists)
                {
                    oDir.Create();
                }

                Global.OpenFile(strTempFolderPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("폴더 열기 실패!\n" + ex.Message, Constants.strProgramName);
            }
        }

        #endregion
    }
}
