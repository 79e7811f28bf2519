/*
 * Presents one byte range of a read-only file as a stream of its own: Length, Position, Seek and
 * Read all work relative to the range start, and Name returns VirtualName instead of the path.
 * PartLength has to be set before PartPostion, since setting the position fixes the range end from
 * the current length; BaseName and BaseLength still give the real file. Reads stop at the range
 * end, so StreamContent and the copy methods send only the range.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FenneFen.Model
{
    public class PartFilestream : FileStream  
    {
        private long _rawStartPos;
        private long _rawEndPos;
        private long _partReadPos;
        private long _partLength;
        private string _virtual_name;

        public override long Length => _partLength;
        public override string Name => _virtual_name;
        /// <summary>
        /// Position is relative to the range: setting 10 on a range starting at 4096 moves the
        /// underlying file to 4106.
        /// </summary>
        public override long Position 
        {
            get=>_partReadPos;
            set
            {
                _partReadPos = value;
                base.Seek(_rawStartPos + _partReadPos, SeekOrigin.Begin);
            }
        }

        public string VirtualName
        {
            set => _virtual_name = value;
            get => _virtual_name;
        }

        public string BaseName => base.Name;

        public long BaseLength => base.Length;

        /// <summary>
        /// Moves the range start and resets reading to it; position 4096 with length 1000 gives the
        /// range 4096 to 5096.
        /// </summary>
        public long PartPostion
        {
            set
            {
                _rawStartPos = value;
                _rawEndPos = _rawStartPos + _partLength;
                _partReadPos = 0;
                base.Seek(_rawStartPos, SeekOrigin.Begin);
            }
            get => _rawStartPos;
        }


        public long PartLength
        {
            set
            {
                _partLength = value;
            }
            get => _partLength;
        }

        /// <summary>
        /// Opens an existing file for reading and lets others read it too. Until PartLength is set,
        /// Length is 0 and Read returns nothing.
        /// </summary>
        public PartFilestream(string path)
            :base(path, FileMode.Open, FileAccess.Read, FileShare.Read)
        {
            _rawStartPos = 0;
            _rawEndPos = 0;
            _partReadPos = 0;
            _partLength = 0;
            _virtual_name = "";
        }
        public override int Read(byte[] array, int offset, int count)
        {
            int readed;

            // Clamps the request to what is left: with length 1000 and part position 900, a count
            // of 16384 reads 100; at 1000 it asks for 0 and gets 0, which ends the stream.
            if(_partReadPos + count >= _partLength) {
                count = (int)(_partLength - _partReadPos);
            } 

            readed = base.Read(array, offset, count);

            _partReadPos += readed;

            return readed;
        }

        public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // Read clamps to the part end and advances the part position once.
            return Task.FromResult(Read(buffer, offset, count));
        }

        /// <summary>
        /// Copies from the current part position, not the range start, through the clamped Read, so
        /// it stops at the range end.
        /// </summary>
        public override void CopyTo(Stream destination, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];
            int readed;
            while ((readed = Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, readed);
            }
        }

        public override async Task CopyToAsync(Stream destination, int bufferSize, CancellationToken cancellationToken)
        {
            byte[] buffer = new byte[bufferSize];
            int readed;
            while ((readed = Read(buffer, 0, buffer.Length)) > 0)
            {
                await destination.WriteAsync(buffer, 0, readed, cancellationToken);
            }
        }

        /// <summary>
        /// Both range ends are allowed; any target outside them raises ArgumentException. The
        /// return value is part-relative.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
            long pos;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    pos = _rawStartPos + offset;
                    if ((_rawStartPos <= pos) && (pos <= _rawEndPos))
                    {
                        base.Seek(pos, SeekOrigin.Begin);
                        _partReadPos = pos - _rawStartPos;
                    } else
                    {
                        throw new ArgumentException(string.Empty);
                    }
                    break;
                case SeekOrigin.Current:
                    pos = _rawStartPos + _partReadPos + offset;
                    if ((_rawStartPos <= pos) && (pos <= _rawEndPos))
                    {
                        base.Seek(pos, SeekOrigin.Begin);
                        _partReadPos = pos - _rawStartPos;
                    }
                    else
                    {
                        throw new ArgumentException(string.Empty);
                    }
                    break;
                default:
                    // Any origin other than Begin and Current counts from the range end: with
                    // range 4096 to 5096, Seek(-100, End) lands at 4996 and returns 900.
                    pos = _rawEndPos + offset;
                    if ((_rawStartPos <= pos) && (pos <= _rawEndPos))
                    {
                        base.Seek(pos, SeekOrigin.Begin);
                        _partReadPos = pos - _rawStartPos;
                    }
                    else
                    {
                        throw new ArgumentException(string.Empty);
                    }
                    break;
            }           

            return _partReadPos;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public override ValueTask DisposeAsync()
        {
            return base.DisposeAsync();
        }
    }
}
