/*
 * Orders ListView rows by the text of one column, choosing date, numeric or case-insensitive text
 * comparison from that column header's Tag. The caller sets SortColumn and SortOrder before a
 * sort, and Compare reads both on each call.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using App.Strings;

namespace App.Inventory
{
    public class ListViewItemComparer : IComparer
    {
        /// <summary>
        /// Index into both the list's Columns and each item's SubItems; starts at 0, the first
        /// column.
        /// </summary>
        private int sortColumn;
        private SortOrder sortOrder;
        private CaseInsensitiveComparer textComparer;
        private DateComparer dateComparer;
        public ListViewItemComparer()
        {
            sortColumn = 0;
            sortOrder = SortOrder.None;
            textComparer = new CaseInsensitiveComparer();
            dateComparer = new DateComparer();
        }

        public int Compare(object x, object y)
        {
            int comparison;
            ListViewItem firstItem = (ListViewItem)x;
            ListViewItem secondItem = (ListViewItem)y;
            // Rows with different subitem counts are reported equal, so only rows of the same
            // shape are indexed below.
            if (secondItem.SubItems.Count != firstItem.SubItems.Count)
            {
                return 0;
            }
            // The column kind is read from the first item's ListView, so that list's Columns must
            // contain sortColumn.
            ColumnHeader columnHeader = firstItem.ListView.Columns[sortColumn];
            // The Tag's text is matched case-insensitively against table strings to pick the
            // comparison kind.
            if (string.Equals(columnHeader.Tag?.ToString(), StringTable.GetString283(), StringComparison.OrdinalIgnoreCase))
            {
                DateTime firstDate = DateTime.MinValue;
                DateTime secondDate = DateTime.MinValue;
                // Dates are compared only when both cells parse. Otherwise both fall back to
                // case-insensitive text, as in the number column.
                comparison = ((DateTime.TryParse(firstItem.SubItems[sortColumn].Text, out firstDate) && DateTime.TryParse(secondItem.SubItems[sortColumn].Text, out secondDate)) ? dateComparer.Compare(firstDate, secondDate) : textComparer.Compare(firstItem.SubItems[sortColumn].Text, secondItem.SubItems[sortColumn].Text));
            }
            else if (string.Equals(columnHeader.Tag?.ToString(), StringTable.GetString284(), StringComparison.OrdinalIgnoreCase))
            {
                double firstNumber = 0.0;
                double secondNumber = 0.0;
                // Numbers are compared only when both cells parse as double; e.g. "9" and "10"
                // give 9 before 10, whereas text order would put "10" first.
                comparison = ((double.TryParse(firstItem.SubItems[sortColumn].Text, out firstNumber) && double.TryParse(secondItem.SubItems[sortColumn].Text, out secondNumber)) ? firstNumber.CompareTo(secondNumber) : textComparer.Compare(firstItem.SubItems[sortColumn].Text, secondItem.SubItems[sortColumn].Text));
            }
            else
            {
                comparison = textComparer.Compare(firstItem.SubItems[sortColumn].Text, secondItem.SubItems[sortColumn].Text);
            }
            // Descending negates the result, e.g. 1 becomes -1, so the first row moves ahead.
            if (sortOrder == SortOrder.Ascending)
            {
                return comparison;
            }
            if (sortOrder == SortOrder.Descending)
            {
                return -comparison;
            }
            // Any other order, such as None, reports every pair equal and imposes no order.
            return 0;
        }

        public int SortColumn
        {
            get
            {
                return sortColumn;
            }
            set
            {
                sortColumn = value;
            }
        }

        public SortOrder SortOrder
        {
            get
            {
                return sortOrder;
            }
            set
            {
                sortOrder = value;
            }
        }
    }
}
