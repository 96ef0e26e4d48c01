using System;
using System.Collections;
using System.Windows.Forms;
using App.Strings;

namespace App.Inventory
{
    /// <summary>
    /// Orders ListView rows by the cell in SortColumn. The cells compare as dates or numbers when
    /// that column header's Tag matches a string-table value, and as text otherwise. Items must
    /// belong to a ListView that has that column.
    /// </summary>
    public class ListViewItemComparer : IComparer
    {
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
            int num;
            ListViewItem obj = (ListViewItem)x;
            ListViewItem listViewItem = (ListViewItem)y;
            if (listViewItem.SubItems.Count != obj.SubItems.Count)
            {
                // Rows with different sub-item counts are treated as equal.
                return 0;
            }
            ColumnHeader columnHeader = obj.ListView.Columns[sortColumn];
            if (string.Equals(columnHeader.Tag?.ToString(), StringTable.GetString283(), StringComparison.OrdinalIgnoreCase))
            {
                DateTime date = DateTime.MinValue;
                DateTime date2 = DateTime.MinValue;
                // Dates are compared only when both cells parse. Otherwise both fall back to
                // case-insensitive text, as in the number column.
                num = ((DateTime.TryParse(obj.SubItems[sortColumn].Text, out date) && DateTime.TryParse(listViewItem.SubItems[sortColumn].Text, out date2)) ? dateComparer.Compare(date, date2) : textComparer.Compare(obj.SubItems[sortColumn].Text, listViewItem.SubItems[sortColumn].Text));
            }
            else if (string.Equals(columnHeader.Tag?.ToString(), StringTable.GetString284(), StringComparison.OrdinalIgnoreCase))
            {
                double result = 0.0;
                double result2 = 0.0;
                // Numbers are compared only when both cells parse. Otherwise both fall back to
                // case-insensitive text.
                num = ((double.TryParse(obj.SubItems[sortColumn].Text, out result) && double.TryParse(listViewItem.SubItems[sortColumn].Text, out result2)) ? result.CompareTo(result2) : textComparer.Compare(obj.SubItems[sortColumn].Text, listViewItem.SubItems[sortColumn].Text));
            }
            else
            {
                num = textComparer.Compare(obj.SubItems[sortColumn].Text, listViewItem.SubItems[sortColumn].Text);
            }
            if (sortOrder == SortOrder.Ascending)
            {
                return num;
            }
            if (sortOrder == SortOrder.Descending)
            {
                return -num;
            }
            // With SortOrder.None every pair is equal.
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
