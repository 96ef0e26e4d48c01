using System;
using System.Collections.Generic;

namespace App.Inventory
{
    /// <summary>
    /// Orders dates from the earliest to the latest; ListViewItemComparer uses it for date columns.
    /// </summary>
    internal class DateComparer : IComparer<DateTime>
    {
        public int Compare(DateTime x, DateTime y)
        {
            return DateTime.Compare(x, y);
        }
    }
}
