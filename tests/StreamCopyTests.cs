/*
 * Checks CopyWithProgressAsync: that it copies every byte and reports the running total after each
 * chunk, and that each bad argument fails with the matching exception and parameter name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace App.Inventory.Tests
{
    public class StreamCopyTests
    {
        private class Reports : IProgress<long>
        {
            public readonly List<long> Values = new List<long>();

            public void Report(long value) => Values.Add(value);
        }

        [Fact]
        public async Task CopiesAllBytesAndReportsRunningTotals()
        {
            byte[] data = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
            var destination = new MemoryStream();
            var reports = new Reports();
            // A 4096-byte buffer over 10000 bytes reads 4096, 4096 and 1808 bytes, so the totals
            // reported are 4096, 8192 and 10000.
            await new MemoryStream(data).CopyWithProgressAsync(destination, 4096, reports);
            Assert.Equal(data, destination.ToArray());
            Assert.Equal(new long[] { 4096, 8192, 10000 }, reports.Values);
        }

        [Fact]
        public async Task RejectsBadArguments()
        {
            var closed = new MemoryStream();
            closed.Dispose();
            var readOnly = new MemoryStream(new byte[1], false);
            var ok = new MemoryStream();
            Assert.Equal("source", (await Assert.ThrowsAsync<ArgumentNullException>(() => ((Stream)null).CopyWithProgressAsync(ok, 1))).ParamName);
            // A disposed stream can't be read and a read-only one can't be written. Both give
            // plain ArgumentException, which ThrowsAsync tells apart from the
            // ArgumentNullException of a null stream because it matches the exact type.
            Assert.Equal("source", (await Assert.ThrowsAsync<ArgumentException>(() => closed.CopyWithProgressAsync(ok, 1))).ParamName);
            Assert.Equal("destination", (await Assert.ThrowsAsync<ArgumentNullException>(() => ok.CopyWithProgressAsync(null, 1))).ParamName);
            Assert.Equal("destination", (await Assert.ThrowsAsync<ArgumentException>(() => ok.CopyWithProgressAsync(readOnly, 1))).ParamName);
            Assert.Equal("bufferSize", (await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => ok.CopyWithProgressAsync(ok, -1))).ParamName);
        }
    }
}
