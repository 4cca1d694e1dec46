/*
 * Orders ListView rows so that checked rows come first, then by the numeric value of the text in
 * column nColumn, ascending or descending according to order; both fields must be set before the
 * list sorts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Elletro
{
    public class CheckedItemSorter : IComparer
    {
        // 排序類別物件
        public int nColumn;
        public SortOrder order = SortOrder.Ascending;

        public int Compare(object x, object y) // 執行排序
        {
            // Any argument that is not a ListViewItem compares as equal.
            if (!(x is ListViewItem))
                return 0;
            if (!(y is ListViewItem))
                return 0;

            int result = 0;
            ListViewItem l1 = (ListViewItem)x;
            ListViewItem l2 = (ListViewItem)y;

            // 勾選排前面
            int checkedResult = l2.Checked.CompareTo(l1.Checked);
            // Comparing l2 to l1 puts checked rows first; this step ignores order.
            if (checkedResult != 0)
                return checkedResult;
            // 其他欄位排序(依文字)
            string text1 = l1.SubItems[nColumn].Text;
            string text2 = l2.SubItems[nColumn].Text;
            //防止鋼筋號碼字串有"A"，將它先抹除，然後若字串為空，則以"99999"字串代替
            text1 = text1.Replace("A", "");
            text2 = text2.Replace("A", "");
            // Blank cells become 99999, so after stripping "A" they sort after smaller numbers in
            // ascending order.
            if (text1 == "")
                text1 = "99999";
            if (text2 == "")
                text2 = "99999";

            // float.Parse throws on any remaining non-numeric text.
            float compare1 = float.Parse(text1);
            float compare2 = float.Parse(text2);

            if (order == SortOrder.Ascending) // 遞增排序
            {
                result = compare1.CompareTo(compare2);
            }
            else // 遞減排序
            {
                result = compare2.CompareTo(compare1);
            }
            return result;
        }
    }
}
