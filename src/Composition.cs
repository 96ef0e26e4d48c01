/*
 * Keeps a title, a percent, a separator and lists of values, Sample members and names, and renders
 * the names as an even percentage split. ToString formats one piece per name through the shared
 * string table and falls back to Title when that yields nothing.
 */
using System.Collections.Generic;
using System.Text;

namespace App.Inventory
{
    public class Composition
    {
        private string title;
        private double percent;
        private string separator;
        private List<double> values;
        private List<Sample> members;
        private List<string> names;

        public string Title
        {
            get => title;
            set => title = value;
        }

        public double Percent
        {
            get => percent;
            set => percent = value;
        }

        public string Separator
        {
            get => separator;
            set => separator = value;
        }

        public List<double> Values
        {
            get => values;
            set => values = value;
        }

        public List<Sample> Members
        {
            get => members;
            set => members = value;
        }

        public List<string> Names
        {
            get => names;
            set => names = value;
        }

        public Composition()
        {
            this.Values = new List<double>();
            this.Names = new List<string>();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // With four names each share is 25.0. With no names the division gives infinity, but
            // the loop below then never runs.
            double share = (100.0 / this.Names.Count);
            int position = 0;
            foreach (string item in this.Names)
            {
                position++;
                // Each call gets the share, the name, and GetString2() for every name but the
                // last; the last name gets an empty string in that slot.
                builder.Append(string.Format(App.Strings.StringTable.GetString1(), share, item, (position != this.Names.Count ? App.Strings.StringTable.GetString2() : string.Empty)));
            }

            // If there are no names, or every piece formats to an empty string, the result is
            // Title, which may itself be null.
            if (string.IsNullOrEmpty(builder.ToString()))
            {
                return this.Title;
            }

            return builder.ToString();
        }
    }
}
