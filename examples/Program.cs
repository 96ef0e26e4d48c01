/*
 * Runs the library end to end from the command line. It checks a licence for the user and password
 * given as the first two arguments. It reads the store's entries from the primary server or, when
 * that gives nothing, from the backup, and prints the lines and the app version. It downloads a
 * file to the temp folder with progress, then loads the entries into a ListView, sorts them by
 * mean and prints the export, the median of the means and the equal-share composition.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Inventory;

namespace App.Inventory.Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Needs at least two arguments: the user name first and the password second.
            bool licensed = LicenseClient.CheckLicense(args[0], args[1]);
            Console.WriteLine("Licence for " + args[0] + ": " + (licensed ? "accepted" : "refused"));

            var client = new LicenseClient();
            AdmixtureStoreRoot store = client.GetStoreRoot();
            // GetStoreRoot gives null when the primary read fails, so UsePrimary is cleared before
            // the second call to read the backup instead.
            if (store == null)
            {
                client.UsePrimary = false;
                store = client.GetStoreRoot();
            }
            Console.WriteLine("Store (" + (client.UsePrimary ? "primary" : "backup") + "): " + string.Join(", ", store.Entries));
            Console.WriteLine("Lines: " + string.Join(" | ", client.GetLines()));
            Console.WriteLine("App version: " + client.GetAppVersion().Version);

            string file = Path.Combine(Path.GetTempPath(), "panel.txt");
            Console.Write("Download to " + file + ":");
            bool downloaded = client.DownloadFile(ConfigurationManager.AppSettings["DownloadUrl"], file, percent => Console.Write(" " + percent + "%"));
            Console.WriteLine(downloaded ? ", " + new FileInfo(file).Length + " bytes" : " failed");

            var listView = new ListView { View = View.Details };
            listView.Columns.Add(new ColumnHeader { Text = "Built", Tag = "date" });
            listView.Columns.Add(new ColumnHeader { Text = "Mean", Tag = "number" });
            listView.Columns.Add(new ColumnHeader { Text = "Name" });
            foreach (Sample entry in store.Entries)
            {
                listView.Items.Add(new ListViewItem(new[] { entry.Code, entry.Mean.ToString(), entry.Name }));
            }
            // Reading Handle creates the native control; ListView.Sort orders the items only once
            // that control exists.
            IntPtr handle = listView.Handle;
            // Column 1 holds the means and is tagged "number", so the comparer orders 9 before 10
            // rather than after it as text would.
            listView.ListViewItemSorter = new ListViewItemComparer { SortColumn = 1, SortOrder = SortOrder.Ascending };
            listView.Sort();
            Console.Write("Entries by mean:" + Environment.NewLine + ListViewExporter.GetText(listView));
            Console.WriteLine("Median of the means: " + store.Entries.Median(entry => entry.Mean));

            // The Title is what prints when no names are added.
            var composition = new Composition { Title = "no entries" };
            composition.Names.AddRange(store.Entries.Select(entry => entry.Name));
            Console.WriteLine("Composition: " + composition);
        }
    }
}
