/*
 * These helpers serve the brace form. Selecting a row in the location list first saves the checked
 * rows of the previous location, then clears both brace lists and refills them through one of
 * three loaders, chosen by the parent's arrange index for the new location.
 * GetNeedResetBracePositionList reads the rows marked X from the horizontal or the vertical brace
 * list. Two lookup methods convert between caliber values 25 to 300 and indices 0 to 11.
 * GetMultiplyCnt returns 2 for four ZoneVer type names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Geometry;
using static Elletro.UserControl1;

namespace Elletro
{
    public partial class BraceInfoForm : Form
    {
        /// <summary>
        /// Returns an empty dictionary when the current location has no entry in _dicTotLineInfo.
        /// Otherwise each key is the column 1 text and each value is the column 5 number. When a
        /// key repeats, the first row kept is the one that stays.
        /// </summary>
        private Dictionary<string, int> GetNeedResetBracePositionList(e_BRACE_TYPE eBraceType)
        {
            string strLocation = _strLocation;

            Dictionary<string, int> dicNeedResetList = new Dictionary<string, int>();
            List<st_LINE_INFO> lstLineInfo = new List<st_LINE_INFO>();

            if (!_dicTotLineInfo.ContainsKey(strLocation))
            {
                return dicNeedResetList;
            }

            lstLineInfo = _dicTotLineInfo[strLocation];

            ListView listView = listView_horBrace;
            // Any brace type other than VerticalBrace reads the horizontal list.
            if (eBraceType == e_BRACE_TYPE.VerticalBrace)
            {
                listView = listView_verBrace;
            }

            foreach (ListViewItem item in listView.Items)
            {
                if (item.SubItems[4].Text == "X")
                {
                    string strKey = item.SubItems[1].Text;
                    // Convert.ToInt32 throws if column 5 holds text that is not a number.
                    int nIdx = Convert.ToInt32(item.SubItems[5].Text);

                    if (!dicNeedResetList.ContainsKey(strKey))
                    {
                        dicNeedResetList.Add(strKey, nIdx);
                    }
                }
            }

            return dicNeedResetList;
        }
        private void btn_resetBracePosition_Click(object sender, EventArgs e)
        {
            ResetBrace(_strLocation);
        }

        private void listView_location_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            // The event also fires when the selection is cleared; that case does nothing.
            if (listView.SelectedItems.Count > 0)
            {
                // The brace lists are cleared below, so the checks of the previous location must
                // be saved first. The save is skipped on the first load and while no location is
                // set yet.
                if (_strLocation != "" && !_bFirstLoad)
                {
                    SaveCheckedListViewItems();
                }

                _bFirstLoad = false;

                chk_maxLoad.Checked = false;

                listView_horBrace.Items.Clear();
                listView_verBrace.Items.Clear();

                // The location changes only after the save above, so the save still goes to the
                // old location.
                _strLocation = listView.SelectedItems[0].Text;
                txt_location.Text = _strLocation;

                _parent.SetCmbAreaText(_strLocation);
                int nArrangeBraceType = _parent.GetArrangeBraceIdx(_strLocation);
                // Indices 0 and 1 both go to ReSetData, which receives the index itself. Index 2
                // loads vertical braces only and index 3 loads the systematic layout. Any other
                // value leaves both lists empty.
                switch (nArrangeBraceType)
                {
                    case 0:
                    case 1:
                        ReSetData(nArrangeBraceType, false);

                        if (Global.bAutoResetBrace && _bCalcul == false)
                        {
                            // The reset button click is queued through Global.Execute with 2000.
                            // This happens only when automatic reset is on and _bCalcul is false.
                            Global.Execute(() => btn_resetBracePosition.PerformClick(), 2000);
                            this.WindowState = FormWindowState.Normal;
                        }
                        return;
                    case 2:
                        ReSetDataVerOnly();
                        return;
                    case 3:
                        ReSetDataSystematic();
                        return;
                }
                
            }
        }
        private void listView_location_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A click on the first column header sets every row to the opposite of the first row's
            // state. For example, if the first row is checked, all rows become unchecked, even
            // when the list was mixed.
            if (e.Column == 0 && listView_location.Items.Count > 0)
            {
                bool bCheck = listView_location.Items[0].Checked;

                for (int i = 0; i < listView_location.Items.Count; i++)
                {
                    listView_location.Items[i].Checked = !bCheck;
                }
            }
        }

        /// <summary>
        /// An unlisted caliber returns 0, the same as 25. ConvertIdxToCaliber turns index 0 back
        /// into 25, so a round trip works only for the listed values; for example, 65 gives 4 and 4
        /// gives 65.
        /// </summary>
        int ConvertCaliberToIdx(int nCaliber)
        {
            int nIdx = 0;

            if (nCaliber == 32)
            {
                nIdx = 1;
            }
            else if (nCaliber == 40)
            {
                nIdx = 2;
            }
            else if (nCaliber == 50)
            {
                nIdx = 3;
            }
            else if (nCaliber == 65)
            {
                nIdx = 4;
            }
            else if (nCaliber == 80)
            {
                nIdx = 5;
            }
            else if (nCaliber == 100)
            {
                nIdx = 6;
            }
            else if (nCaliber == 125)
            {
                nIdx = 7;
            }
            else if (nCaliber == 150)
            {
                nIdx = 8;
            }
            else if (nCaliber == 200)
            {
                nIdx = 9;
            }
            else if (nCaliber == 250)
            {
                nIdx = 10;
            }
            else if (nCaliber == 300)
            {
                nIdx = 11;
            }


            return nIdx;

        }
        /// <summary>
        /// An index outside 1 to 11, including a negative one, returns 25.
        /// </summary>
        int ConvertIdxToCaliber(int nIdx)
        {
            int nCaliber = 25;

            if (nIdx == 1)
            {
                nCaliber = 32;
            }
            else if (nIdx == 2)
            {
                nCaliber = 40;
            }
            else if (nIdx == 3)
            {
                nCaliber = 50;
            }
            else if (nIdx == 4)
            {
                nCaliber = 65;
            }
            else if (nIdx == 5)
            {
                nCaliber = 80;
            }
            else if (nIdx == 6)
            {
                nCaliber = 100;
            }
            else if (nIdx == 7)
            {
                nCaliber = 125;
            }
            else if (nIdx == 8)
            {
                nCaliber = 150;
            }
            else if (nIdx == 9)
            {
                nCaliber = 200;
            }
            else if (nIdx == 10)
            {
                nCaliber = 250;
            }
            else if (nIdx == 11)
            {
                nCaliber = 300;
            }

            return nCaliber;

        }

        /// <summary>
        /// Any other name, including null, returns 1.
        /// </summary>
        public int GetMultiplyCnt(string strBraceType)
        {
            int nMultiplyCnt = 1;

            if (strBraceType == "ZoneVer_L4" ||
                strBraceType == "ZoneVer_VL" ||
                strBraceType == "ZoneVer_S4" ||
                strBraceType == "ZoneVer_VS"
                )
            {
                nMultiplyCnt = 2;
            }

            return nMultiplyCnt;
        }
    }
}
