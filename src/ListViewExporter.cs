using System.IO;
using System.Windows.Forms;

namespace App.Inventory
{
    /// <summary>
    /// Exports ListView contents as delimited text, either every column or a single column chosen
    /// by index.
    /// </summary>
    public class ListViewExporter
    {
        public static void AutoSizeColumns(ListView x)
        {
            x.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Clipboard failures are swallowed, so a failed copy leaves the clipboard unchanged
        /// without notice.
        /// </summary>
        public static void CopyToClipboard(ListView x, int y = -1)
        {
            try
            {
                Clipboard.SetText(GetText(x, y));
            }
            catch
            {
            }
        }

        /// <summary>
        /// A negative y selects all columns; otherwise only column y. Each cell, including the
        /// last, is followed by the separator.
        /// </summary>
        public static string GetText(ListView x, int y = -1)
        {
            var stringBuilder  = new System.Text.StringBuilder();
            foreach (ColumnHeader columnHeader in x.Columns)
            {
                if (y < 0 || columnHeader.Index == y)
                {
                    stringBuilder.Append(columnHeader.Text);
                    stringBuilder.Append(App.Strings.StringTable.GetString22());
                }
            }

            stringBuilder.AppendLine();

            foreach (ListViewItem listViewItem in x.Items)
            {
                // Counts sub-items by position, since sub-item index matches column index.
                var num = 0;
                foreach (ListViewItem.ListViewSubItem listViewSubItem in listViewItem.SubItems)
                {
                    if (y >= 0 && num != y)
                    {
                        num++;
                        continue;
                    }

                    stringBuilder.Append(listViewSubItem.Text);
                    stringBuilder.Append(App.Strings.StringTable.GetString22());
                    num++;
                }

                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Always writes all columns, overwriting any existing file.
        /// </summary>
        public static void SaveToFile(ListView x, string y)
        {
            File.WriteAllText(y, GetText(x, -1));
        }
    }
}
