/*
 * Stores a named record with identifying strings, tag and alias lists, raw samples with weights,
 * and a mean and variance. Nothing here derives Mean or Variance from Samples; both hold whatever
 * is assigned.
 */
using System.Collections.Generic;

namespace App.Inventory
{
    public class Sample
    {
        private string name;
        private string code;
        private List<string> tags;
        private string unit;
        private List<string> aliases;
        private List<double> samples;
        private List<double> weights;
        private double mean;
        private double variance;

        public string Name
        {
            get => name;
            set => name = value;
        }

        public string Code
        {
            get => code;
            set => code = value;
        }

        public List<string> Tags
        {
            get => tags;
            set => tags = value;
        }

        public string Unit
        {
            get => unit;
            set => unit = value;
        }

        public List<string> Aliases
        {
            get => aliases;
            set => aliases = value;
        }

        public List<double> Samples
        {
            get => samples;
            set => samples = value;
        }

        public List<double> Weights
        {
            get => weights;
            set => weights = value;
        }

        public double Mean
        {
            get => mean;
            set => mean = value;
        }

        public double Variance
        {
            get => variance;
            set => variance = value;
        }

        /// <summary>
        /// Only Samples starts as an empty list; Tags, Aliases and Weights stay null until
        /// assigned.
        /// </summary>
        public Sample()
        {
            this.Samples = new List<double>();
        }

        public int CompareByName(object other)
        {
            // Compares the other Name against this one with a culture-sensitive string comparison,
            // so sorting by this result orders names descending. A non-Sample argument casts to
            // null and throws NullReferenceException.
            return (other as Sample).Name.CompareTo(this.Name);
        }

        public override string ToString()
        {
            // Returns Name as is, so the result is null whenever Name is unset.
            return this.Name;
        }
    }
}
