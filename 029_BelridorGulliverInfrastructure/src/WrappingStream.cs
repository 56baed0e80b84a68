/*
 * Declared nowhere in the first commit; written from its callers (020's FloorPlanPreview decodes
 * a page image from a MemoryStream through it with BitmapFrame.Create and OnLoad caching): a
 * stream that hands every call on to the stream it wraps, and on Dispose lets go of that stream
 * without closing it, so the decoder keeps no reference to the image bytes.
 */
using System.IO;

namespace Belridor.Gulliver.Infrastructure
{
    public class WrappingStream : Stream
    {
        private Stream innerStream;

        public WrappingStream(Stream innerStream)
        {
            this.innerStream = innerStream;
        }

        public override bool CanRead => innerStream != null && innerStream.CanRead;

        public override bool CanSeek => innerStream != null && innerStream.CanSeek;

        public override bool CanWrite => innerStream != null && innerStream.CanWrite;

        public override long Length => innerStream.Length;

        public override long Position
        {
            get => innerStream.Position;
            set => innerStream.Position = value;
        }

        public override void Flush() => innerStream.Flush();

        public override int Read(byte[] buffer, int offset, int count) => innerStream.Read(buffer, offset, count);

        public override long Seek(long offset, SeekOrigin origin) => innerStream.Seek(offset, origin);

        public override void SetLength(long value) => innerStream.SetLength(value);

        public override void Write(byte[] buffer, int offset, int count) => innerStream.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            // the wrapped stream stays open: its owner disposes it
            innerStream = null;
            base.Dispose(disposing);
        }
    }
}
