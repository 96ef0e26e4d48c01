/*
 * Checks the plain data helpers: Composition's label, Sample's name ordering, and the Median
 * extensions over numbers, nullable numbers and a selector, including how each treats empty and
 * null input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace App.Inventory.Tests
{
    public class DataTests
    {
        [Fact]
        public void CompositionGivesEachNameAnEqualShare()
        {
            // Fixes the culture so the share prints with a point: 100 / 3 = 33.333… comes out as
            // "33.33" under the "0.##" pattern.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            var composition = new Composition { Title = "Empty" };
            Assert.Equal("Empty", composition.ToString());

            composition.Names.AddRange(new[] { "A", "B", "C" });
            // Each of three names gets 33.33%, joined by ", " with no separator after the last.
            Assert.Equal("33.33% A, 33.33% B, 33.33% C", composition.ToString());
        }

        [Fact]
        public void SamplesSortByNameDescending()
        {
            var samples = new List<Sample> { new Sample { Name = "b" }, new Sample { Name = "c" }, new Sample { Name = "a" } };
            // CompareByName orders names from last to first, and ToString gives the name, so a, b,
            // c comes out as c, b, a.
            samples.Sort((x, y) => x.CompareByName(y));
            Assert.Equal(new[] { "c", "b", "a" }, samples.Select(s => s.ToString()));
        }

        [Fact]
        public void MedianGivesMiddleOrMeanOfMiddlePair()
        {
            // Odd counts give the middle value after sorting: 9, 1, 5 sorts to 1, 5, 9 and gives
            // 5. Even counts give the mean of the middle pair: 1, 2, 3, 4 gives (2 + 3) / 2 = 2.5.
            Assert.Equal(5, new[] { 9, 1, 5 }.Median());
            Assert.Equal(2.5, new[] { 4, 1, 3, 2 }.Median());
            Assert.Equal(2.5, new long[] { 4, 1, 3, 2 }.Median());
            Assert.Equal(1.5f, new[] { 2f, 1f }.Median());
            Assert.Equal(2.0, new[] { 3.0, 1.0, 2.0 }.Median());
            Assert.Equal(0.15m, new[] { 0.2m, 0.1m }.Median());
            // Nulls are dropped before the median is taken: { null, 3, 1 } becomes 1, 3 and gives
            // 2.0.
            Assert.Equal(2.0, new int?[] { null, 3, 1 }.Median());
            Assert.Equal(3L, new long?[] { 3, null }.Median());
            Assert.Equal(1.5f, new float?[] { 2f, null, 1f }.Median());
            Assert.Equal(1.0, new double?[] { 1.0 }.Median());
            Assert.Equal(0.15m, new decimal?[] { 0.1m, 0.2m }.Median());
            var samples = new[] { new Sample { Name = "a", Mean = 3 }, new Sample { Name = "b", Mean = 1 } };
            // The selector takes the means 3 and 1, whose median is (1 + 3) / 2 = 2.0.
            Assert.Equal(2.0, samples.Median(s => s.Mean));
        }

        [Fact]
        public void MedianRejectsEmptyAndNullInput()
        {
            // Empty input of a non-nullable type throws, while nullable input that is empty or all
            // null gives null instead.
            Assert.Throws<InvalidOperationException>(() => new int[0].Median());
            Assert.Throws<InvalidOperationException>(() => new long[0].Median());
            Assert.Throws<InvalidOperationException>(() => new float[0].Median());
            Assert.Throws<InvalidOperationException>(() => new double[0].Median());
            Assert.Throws<InvalidOperationException>(() => new decimal[0].Median());
            Assert.Null(new int?[] { null }.Median());
            Assert.Null(new double?[0].Median());
            // A null source fails with ParamName "source" for both plain and nullable element
            // types.
            Assert.Equal("source", Assert.Throws<ArgumentNullException>(() => ((IEnumerable<int>)null).Median()).ParamName);
            Assert.Equal("source", Assert.Throws<ArgumentNullException>(() => ((IEnumerable<decimal?>)null).Median()).ParamName);
            Assert.Throws<ArgumentNullException>(() => ((IEnumerable<Sample>)null).Median(s => s.Mean));
        }
    }
}
