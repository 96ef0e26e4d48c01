/*
 * Asynchronously copies one stream into another in chunks of a caller-chosen size, reporting the
 * running byte total after each write. All arguments are checked before the first read.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using App.Strings;

namespace App.Inventory
{
    public static class StreamCopyExtensions
    {
        public static async Task CopyWithProgressAsync(this Stream source, Stream destination, int bufferSize, IProgress<long> progress = null, CancellationToken cancellationToken = default)
        {
            if (source == null)
                throw new ArgumentNullException(StringTable.GetString0());
            if (!source.CanRead)
                throw new ArgumentException(StringTable.GetString325(), StringTable.GetString0());
            if (destination == null)
                throw new ArgumentNullException(StringTable.GetString326());
            if (!destination.CanWrite)
                throw new ArgumentException(StringTable.GetString327(), StringTable.GetString326());
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException(StringTable.GetString328());
            byte[] buffer = new byte[bufferSize];
            long totalBytesCopied = 0L;
            int bytesRead;
            do
            {
                // ConfigureAwait(false) lets each chunk continue off the caller's context.
                bytesRead = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                if (bytesRead != 0)
                {
                    await destination.WriteAsync(buffer, 0, bytesRead, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
                    totalBytesCopied += bytesRead;
                    // The total is cumulative, e.g. a 4096 buffer over 10000 bytes may report
                    // 4096, 8192, 10000; an empty source reports nothing.
                    progress?.Report(totalBytesCopied);
                }
            }
            while (bytesRead != 0);
        }
    }
}
