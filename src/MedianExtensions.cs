/*
 * Computes medians of int, long, float, double and decimal sequences, each in a plain and a
 * nullable form. Selector overloads project items first and pass the result to the matching
 * numeric overload. Every numeric overload sorts a copy of the input ascending. It returns the
 * middle element for odd counts and the mean of the two middle elements for even counts. Plain
 * forms throw on empty input; nullable forms drop nulls and return null when nothing remains.
 */
using System.Collections.Generic;
using System.Linq;

namespace App.Inventory
{
    public static class MedianExtensions
    {
        /// <summary>
        /// Example: {3, 1, 2} sorts to {1, 2, 3}; length 3 is odd, so index 3 / 2 = 1 gives 2.
        /// </summary>
        public static double Median(this IEnumerable<int> source)
        {
            if (source == null)
            {
                // The exception's parameter name comes from the string table rather than from a
                // literal.
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }
            // OrderBy enumerates the source once into a new array, so the caller's collection
            // keeps its own order.
            int[] sorted = source.OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                // An empty sequence has no middle element, so this form throws
                // InvalidOperationException with no message.
                throw new System.InvalidOperationException();
            }

            if (sorted.Length % 2 == 0)
            {
                // Example: {4, 1, 3, 2} sorts to {1, 2, 3, 4}, and indices 1 and 2 give (2 + 3) /
                // 2.0 = 2.5. Casting the first operand to double makes the addition happen in
                // double, so two values near int.MaxValue do not wrap around.
                return ((double)sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0;
            }

            // Integer division picks the exact middle for odd lengths: length 5 gives index 2. The
            // int then converts implicitly to double.
            return sorted[sorted.Length / 2];
        }

        public static double? Median(this IEnumerable<int?> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            // Nulls are removed before sorting, so {null, 5, 1} is treated as {1, 5} and yields
            // 3.0.
            int[] sorted = source.Where(v => v != null).Select(v => v.Value).OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                // An empty or all-null input yields null here, where the plain int overload
                // throws.
                return null;
            }

            if (sorted.Length % 2 == 0)
            {
                return ((double)sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0;
            }

            return sorted[sorted.Length / 2];
        }

        public static double Median(this IEnumerable<long> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            long[] sorted = source.OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                throw new System.InvalidOperationException();
            }

            if (sorted.Length % 2 == 0)
            {
                // The sum is taken in double. This avoids long overflow but rounds values beyond
                // 2^53, so for very large longs the result can differ slightly from the exact
                // midpoint.
                return ((double)sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0;
            }

            return sorted[sorted.Length / 2];
        }

        public static double? Median(this IEnumerable<long?> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            long[] sorted = source.Where(v => v != null).Select(v => v.Value).OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                return null;
            }

            if (sorted.Length % 2 == 0)
            {
                return ((double)sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0;
            }

            return sorted[sorted.Length / 2];
        }

        /// <summary>
        /// Unlike the integer forms, the float overloads return float, so both the averaging and
        /// the result stay in single precision.
        /// </summary>
        public static float Median(this IEnumerable<float> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            float[] sorted = source.OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                throw new System.InvalidOperationException();
            }

            if (sorted.Length % 2 == 0)
            {
                // Example: {1.5f, 2.5f} gives (1.5f + 2.5f) / 2.0f = 2.0f.
                return (sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0f;
            }

            return sorted[sorted.Length / 2];
        }

        public static float? Median(this IEnumerable<float?> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            float[] sorted = source.Where(v => v != null).Select(v => v.Value).OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                return null;
            }

            if (sorted.Length % 2 == 0)
            {
                return (sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0f;
            }

            return sorted[sorted.Length / 2];
        }

        public static double Median(this IEnumerable<double> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            // Comparer<double>.Default orders NaN before every number. NaN values therefore stay
            // in the array and shift which elements land in the middle.
            double[] sorted = source.OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                throw new System.InvalidOperationException();
            }

            if (sorted.Length % 2 == 0)
            {
                return (sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0;
            }

            return sorted[sorted.Length / 2];
        }

        public static double? Median(this IEnumerable<double?> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            // Only null entries are filtered out. NaN values remain and sort first, as in the
            // plain double form.
            double[] sorted = source.Where(v => v != null).Select(v => v.Value).OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                return null;
            }

            if (sorted.Length % 2 == 0)
            {
                return (sorted[sorted.Length / 2 - 1] + sorted[sorted.Length / 2]) / 2.0;
            }

            return sorted[sorted.Length / 2];
        }

        /// <summary>
        /// Decimal forms keep the whole computation in decimal; for example, {0.1M, 0.2M} gives
        /// exactly 0.15M.
        /// </summary>
        public static decimal Median(this IEnumerable<decimal> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            decimal[] sorted = source.OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                throw new System.InvalidOperationException();
            }

            if (sorted.Length % 2 == 0)
            {
                return (sorted[(sorted.Length / 2) - 1] + sorted[sorted.Length / 2]) / 2.0M;
            }

            return sorted[sorted.Length / 2];
        }

        public static decimal? Median(this IEnumerable<decimal?> source)
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(App.Strings.StringTable.GetString0());
            }

            decimal[] sorted = source.Where(v => v != null).Select(v => v.Value).OrderBy(v => v).ToArray();
            if (sorted.Length == 0)
            {
                return null;
            }

            if (sorted.Length % 2 == 0)
            {
                return (sorted[(sorted.Length / 2) - 1] + sorted[sorted.Length / 2]) / 2.0M;
            }

            return sorted[sorted.Length / 2];
        }

        /// <summary>
        /// Selector overloads project each item with Select and let overload resolution pick the
        /// numeric Median by the selector's return type. A null source or selector throws
        /// ArgumentNullException from Select itself.
        /// </summary>
        public static double Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, int> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        /// <summary>
        /// The nullable selectors keep nulls in the projection, so the nullable overload can drop
        /// them and return null when every item maps to null.
        /// </summary>
        public static double? Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, int?> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static double Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, long> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static double? Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, long?> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static float Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, float> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static float? Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, float?> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static double Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, double> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static double? Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, double?> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static decimal Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, decimal> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }

        public static decimal? Median<TSource>(this IEnumerable<TSource> source, System.Func<TSource, decimal?> selector)
        {
            return MedianExtensions.Median(source.Select(selector));
        }
    }
}
