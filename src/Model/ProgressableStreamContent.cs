/*
 * Sends an inner HttpContent unchanged while counting the bytes written. The constructor copies
 * the inner headers onto the wrapper. SerializeToStreamAsync reads the inner stream in chunks and
 * calls progress after each chunk, and TryComputeLength forwards the inner length. Dispose
 * disposes the inner content, so the wrapper owns it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace FenneFen.Model
{
    /// <summary>
    /// Wraps another HttpContent and copies it to the request stream in pieces of bufferSize,
    /// reporting (sent, total) after each piece. The inner length is reported so that a
    /// Content-Length header is sent.
    /// </summary>
    public class ProgressableStreamContent : HttpContent
    {
        private readonly HttpContent content;
        private readonly int bufferSize;
        private readonly Action<long, long> progress;

        public ProgressableStreamContent(HttpContent content, int bufferSize, Action<long, long> progress)
        {
            this.content = content;
            this.bufferSize = bufferSize;
            this.progress = progress;
            foreach (var header in content.Headers)
            {
                Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // total is -1 when the inner content has no known length.
            long total = content.Headers.ContentLength ?? -1;
            long sent = 0;
            byte[] buffer = new byte[bufferSize];
            using (Stream inner = await content.ReadAsStreamAsync())
            {
                int length;
                while ((length = await inner.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await stream.WriteAsync(buffer, 0, length);
                    sent += length;
                    // For 10000 bytes and a 4096-byte buffer, with every read full, progress
                    // receives (4096, 10000), then (8192, 10000), then (10000, 10000).
                    progress?.Invoke(sent, total);
                }
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            long? inner = content.Headers.ContentLength;
            length = inner ?? -1;
            // When this is false, HttpClient has no length to send as Content-Length for this
            // content.
            return inner.HasValue;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                content.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
