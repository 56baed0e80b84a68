/*
 * Wraps a byte array with a half-open range [First, LastPlusOne) and treats two wrappers as equal
 * when the bytes inside their ranges match, whatever the arrays or offsets. Constructors store the
 * indices as given. Length and Equals rely on them lying within the array.
 */
using System;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    [Serializable]
    public class CLBuffer2
    {
        // Buffer data, signal that Buffer is really (0, BufferLength).
        private byte[] buffer;
        private int first;
        // Same format as in constructor.
        private int lastPlusOne;
        public CLBuffer2()
            : this((byte[])null)
        {
        }

        public CLBuffer2(byte[] buffer)
        {
            this.buffer = buffer;
            // First stays 0 and LastPlusOne covers the whole array, or is 0 for null, so a null
            // buffer has Length 0.
            this.lastPlusOne = (buffer == null) ? 0 : buffer.Length;
        }

        public CLBuffer2(byte[] buffer, int first) : this(buffer, first, buffer.Length) { }
        public CLBuffer2(byte[] buffer, int first, int lastPlusOne) : this(buffer, first, lastPlusOne, 1) { }

        public CLBuffer2(byte[] buffer, int first, int lastPlusOne, ushort firstByteAlignment)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException((I18NStringKey)I18NStringKeysUtility.StringKeys.ArgumentNull, "buffer");
            }
            this.buffer = buffer;
            this.first = first;
            this.lastPlusOne = lastPlusOne;
        }

        public byte[] Buffer
        {
            get { return this.buffer; }
        }

        public int First
        {
            get { return this.first; }
        }

        public int LastPlusOne
        {
            get { return this.lastPlusOne; }
        }

        public int Length()
        {
            // For example, First 2 and LastPlusOne 6 give 4 bytes at indices 2 to 5.
            return this.lastPlusOne - this.first;
        }

        public override bool Equals(object obj)
        {
            CLBuffer2 BufferObj = obj as CLBuffer2;
            if (BufferObj == null)
            {
                return false;
            }
            // Comparing lengths first keeps the loop within both ranges.
            if (this.Length() != BufferObj.Length())
            {
                return false;
            }
            // Each side is read from its own First. Bytes 3 to 5 of one array can therefore equal
            // bytes 0 to 2 of another, and two empty ranges are equal without reading either
            // array.
            for (int Counter = 0; Counter < this.Length(); Counter++)   //Iterating for buffer array
            {
                if (this.Buffer[Counter + this.First] != BufferObj.Buffer[Counter + BufferObj.First])
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Built from the same bytes that Equals compares, so equal wrappers share a hash.
            int hash = this.Length();
            for (int Counter = 0; Counter < this.Length(); Counter++)
            {
                hash = unchecked(hash * 31 + this.Buffer[Counter + this.First]);
            }
            return hash;
        }
    }
}
