/*
 * Holds a flag, label strings and Sample items as public fields.
 */
using System.Collections.Generic;

namespace App.Inventory
{
    public class Dataset
    {
        public bool Flagged;
        public List<string> Labels = new List<string>();
        public List<Sample> Items = new List<Sample>();
    }
}
