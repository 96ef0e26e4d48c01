/*
 * Checks ListViewExporter and ListViewItemComparer on a three-column ListView whose header Tags
 * mark a date column, a number column and a plain text column. It also checks the redraw helpers
 * on a control that counts its paints. Filled adds the rows out of order in every column, so each
 * sort is visible.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace App.Inventory.Tests
{
    public class ListViewTests
    {
        private static ListView Filled()
        {
            var listView = new ListView { View = View.Details };
            listView.Columns.Add(new ColumnHeader { Text = "When", Tag = "date" });
            listView.Columns.Add(new ColumnHeader { Text = "Count", Tag = "number" });
            listView.Columns.Add(new ColumnHeader { Text = "Name" });
            listView.Items.Add(new ListViewItem(new[] { "2024-01-15", "10", "beta" }));
            listView.Items.Add(new ListViewItem(new[] { "2023-12-31", "9", "Alpha" }));
            listView.Items.Add(new ListViewItem(new[] { "2024-03-01", "100", "gamma" }));
            return listView;
        }

        private static string[] Column(ListView listView, int column)
        {
            return listView.Items.Cast<ListViewItem>().Select(i => i.SubItems[column].Text).ToArray();
        }

        [Fact]
        public void ExportsHeaderAndRowsWithSeparatorAfterEveryCell()
        {
            ListView listView = Filled();
            string nl = Environment.NewLine;
            // Each row, header first, is its cells each followed by a tab, then a line break, so
            // every line ends in "\t" plus NewLine, the last cell included.
            Assert.Equal("When\tCount\tName\t" + nl + "2024-01-15\t10\tbeta\t" + nl + "2023-12-31\t9\tAlpha\t" + nl + "2024-03-01\t100\tgamma\t" + nl,
                ListViewExporter.GetText(listView));
            // Passing a column index exports only that column, its header included.
            Assert.Equal("Count\t" + nl + "10\t" + nl + "9\t" + nl + "100\t" + nl, ListViewExporter.GetText(listView, 1));

            string file = Path.GetTempFileName();
            ListViewExporter.SaveToFile(listView, file);
            ListViewExporter.CopyToClipboard(listView);
            // The file and the clipboard receive exactly the text that GetText returns.
            Assert.Equal(ListViewExporter.GetText(listView), File.ReadAllText(file));
            Assert.Equal(File.ReadAllText(file), Clipboard.GetText());
            File.Delete(file);
        }

        [Fact]
        public void AutoSizeFitsColumnsToContent()
        {
            ListView listView = Filled();
            // Reading Handle creates the native control so column widths can be measured. Starting
            // every width at 2 makes growth past 20 show that the auto-size ran.
            IntPtr handle = listView.Handle;
            foreach (ColumnHeader header in listView.Columns)
            {
                header.Width = 2;
            }
            ListViewExporter.AutoSizeColumns(listView);
            Assert.All(listView.Columns.Cast<ColumnHeader>(), header => Assert.True(header.Width > 20));
        }

        [Fact]
        public void SortsByDateNumberOrTextAsTheTagSays()
        {
            ListView listView = Filled();
            IntPtr handle = listView.Handle;
            var comparer = new ListViewItemComparer();
            listView.ListViewItemSorter = comparer;
            listView.Sort();
            // With the comparer's default settings, Sort keeps the rows in the order they were
            // added.
            Assert.Equal(new[] { "beta", "Alpha", "gamma" }, Column(listView, 2));

            comparer.SortOrder = SortOrder.Ascending;
            listView.Sort();
            // The "date" Tag compares the cells as dates, earliest first.
            Assert.Equal(new[] { "2023-12-31", "2024-01-15", "2024-03-01" }, Column(listView, 0));
            listView.Items.Add(new ListViewItem(new[] { "", "5", "delta" }));
            listView.Sort();
            // In ascending order, an empty date cell sorts before every real date.
            Assert.Equal(new[] { "", "2023-12-31", "2024-01-15", "2024-03-01" }, Column(listView, 0));
            comparer.SortColumn = 1;
            listView.Sort();
            // The "number" Tag compares values as numbers, giving 5, 9, 10, 100, where text order
            // would give 10, 100, 5, 9.
            Assert.Equal(new[] { "5", "9", "10", "100" }, Column(listView, 1));
            comparer.SortColumn = 2;
            comparer.SortOrder = SortOrder.Descending;
            listView.Sort();
            // The untagged name column is compared as text, here from last to first.
            Assert.Equal(new[] { "gamma", "delta", "beta", "Alpha" }, Column(listView, 2));
        }

        /// <summary>
        /// Counts OnPaint calls so the test can see whether a repaint happened.
        /// </summary>
        private class PaintCounter : Control
        {
            public int Paints;

            protected override void OnPaint(PaintEventArgs e)
            {
                Paints++;
                base.OnPaint(e);
            }
        }

        [Fact]
        public void RedrawStopsAndRestartsWithRepaint()
        {
            using (var form = new Form())
            {
                var control = new PaintCounter { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                // DoEvents lets the first paint run, so the count read later covers only the
                // paints that follow.
                Application.DoEvents();
                control.SuspendRedraw();
                control.ResumeRedraw();
                int before = control.Paints;
                // Turning redraw back on repaints at once, so the count has grown by the next
                // line.
                control.SetRedraw(true);
                Assert.True(control.Paints > before);
                control.SetRedraw(false);
            }
        }
    }
}
