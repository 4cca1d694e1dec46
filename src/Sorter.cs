/*
 * Orders ListView rows by the text in column nColumn, reversing each comparison when order is not
 * Ascending. The column header's Tag picks the mode: "Numeric" compares the cells as floats, and
 * any other value compares them as strings. Callers set nColumn and order before a sort runs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace Elletro
{
    class Sorter : System.Collections.IComparer
    {
        public int nColumn;
        public SortOrder order = SortOrder.Ascending;
        public int Compare(object x,object y)
        {
            // If either argument is not a ListViewItem, the pair counts as equal.
            if(!(x is ListViewItem))
            {
                return 0;
            }
            if (!(y is ListViewItem))
            {
                return 0;
            }
           
            int compareResult = 0;
            ListViewItem listviewX, listviewY;


            listviewX = (ListViewItem)x;
            listviewY = (ListViewItem)y;
            // Only x's ListView is read, and an untagged header is tagged "Text" here.
            if (listviewX.ListView.Columns[nColumn].Tag == null)
            {
                listviewX.ListView.Columns[nColumn].Tag = "Text";
            }
            if (listviewX.ListView.Columns[nColumn].Tag.ToString() == "Numeric")
            {


                string str1 = listviewX.SubItems[nColumn].Text;
                string str2 = listviewY.SubItems[nColumn].Text;
                // An empty cell counts as 99999, so ascending "" against "12" gives 1 and the
                // empty row sorts after it.
                if (str1 == "")
                    str1 = "99999";
                if (str2 == "")
                    str2 = "99999";
                float str11 = float.Parse(str1);
                float str22 = float.Parse(str2);
                if (order == SortOrder.Ascending)
                {
                    compareResult = str11.CompareTo(str22);
                }
                else
                {
                    compareResult = str22.CompareTo(str11);
                }
            }
            else
            {
                string str1 = listviewX.SubItems[nColumn].Text;
                string str2 = listviewY.SubItems[nColumn].Text;
                // Strings compare by the current culture's rules.
                if (order == SortOrder.Ascending)
                {
                    compareResult = str1.CompareTo(str2);
                }
                else
                {
                    compareResult = str2.CompareTo(str1);
                }
            }
            return compareResult;
        }
    }
}
