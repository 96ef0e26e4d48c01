using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace App.Inventory
{
    public static class FileDownloader
    {
        /// <summary>
        /// Copies the body of url into destination and reports the percentage of the
        /// Content-Length done; a non-success status throws HttpRequestException.
        /// </summary>
        public static async Task DownloadAsync(HttpClient client, string url, Stream destination, IProgress<float> progress, CancellationToken cancellationToken)
        {
            using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                long? length = response.Content.Headers.ContentLength;
                using (Stream body = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                {
                    IProgress<long> percent = (progress != null && length > 0) ? new PercentProgress(progress, length.Value) : null;
                    await body.CopyWithProgressAsync(destination, 81920, percent, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Turns running byte totals into percentages on the caller's thread, so every report
        /// arrives in order before the copy returns.
        /// </summary>
        private class PercentProgress : IProgress<long>
        {
            private readonly IProgress<float> target;
            private readonly long length;

            public PercentProgress(IProgress<float> target, long length)
            {
                this.target = target;
                this.length = length;
            }

            public void Report(long value)
            {
                this.target.Report(value * 100f / this.length);
            }
        }
    }
}
