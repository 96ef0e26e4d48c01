/*
 * Turns a ListView's header row and items into text, one line per row with a separator after each
 * cell, and sends it to the clipboard or a file. CopyToClipboard and SaveToFile both build their
 * text through GetText, so they share the same column filter and separator rules. AutoSizeColumns
 * only resizes the control's columns to fit their content.
 */
using System.IO;
using System.Windows.Forms;

namespace App.Inventory
{
    public class ListViewExporter
    {
        public static void AutoSizeColumns(ListView listView)
        {
            listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        public static void CopyToClipboard(ListView listView, int column = -1)
        {
            try
            {
                // Any exception from building the text or setting the clipboard is swallowed, so
                // the caller gets no error if the copy fails.
                Clipboard.SetText(GetText(listView, column));
            }
            catch
            {
            }
        }

        /// <summary>
        /// A negative column selects all columns; otherwise only that one. Each cell, including
        /// the last, is followed by the separator.
        /// </summary>
        public static string GetText(ListView listView, int column = -1)
        {
            var stringBuilder = new System.Text.StringBuilder();
            foreach (ColumnHeader columnHeader in listView.Columns)
            {
                if (column < 0 || columnHeader.Index == column)
                {
                    stringBuilder.Append(columnHeader.Text);
                    stringBuilder.Append(App.Strings.StringTable.GetString22());
                }
            }

            stringBuilder.AppendLine();

            foreach (ListViewItem listViewItem in listView.Items)
            {
                // The index counts subitems so it can be matched against column. The first subitem
                // holds the item's own text, so column 0 selects it. For example, column 2 skips
                // subitems 0 and 1 and writes only the third.
                var index = 0;
                foreach (ListViewItem.ListViewSubItem listViewSubItem in listViewItem.SubItems)
                {
                    // A row with fewer than column+1 subitems writes no cell and produces an empty
                    // line.
                    if (column >= 0 && index != column)
                    {
                        index++;
                        continue;
                    }

                    stringBuilder.Append(listViewSubItem.Text);
                    stringBuilder.Append(App.Strings.StringTable.GetString22());
                    index++;
                }

                stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }

        public static void SaveToFile(ListView listView, string fileName)
        {
            // A column of -1 exports every column, and WriteAllText replaces any existing file.
            File.WriteAllText(fileName, GetText(listView, -1));
        }
    }
}
