/*
 * Wraps a byte array together with a half-open range [first, lastPlusOne) that marks the bytes of
 * interest, so one array can be passed between the communications and protocol layers without
 * copying out a slice. The range is fixed at construction and exposed read-only. Length gives its
 * size, and Equals compares only the bytes inside each side's range. For example, a 10-byte array
 * with first 2 and lastPlusOne 7 holds 5 interesting bytes, at indices 2 to 6.
 */
using System;

namespace Belridor.Gulliver.NetworkFramework
{
    /// <summary>
    /// This class is used to pass buffers around between the communications layer and the protocol layers.
    /// The buffer forms a source or destination of communications, and the other data members of the class
    /// describe properties that may be modified based on previous interactions between the communications
    /// layer and the protocol layers.
    /// </summary>
    [Serializable]
    public class CLBuffer
    {
        //
        // Class Data Members
        //

        /// <summary>
        /// The actual buffer used as a source or destination for communications
        /// </summary>
        private byte[] buffer;

        /// <summary>
        /// The first position in the buffer containing interesting data
        /// </summary>
        private int first;

        /// <summary>
        /// One beyond the last position in the buffer containing interesting data
        /// </summary>
        private int lastPlusOne;


        //
        // Constructors
        //

        /// <summary>
        /// The default constructor creates an empty CLBuffer object.
        /// </summary>
        public CLBuffer()
            : this(null)
        {
        }

        /// <summary>
        /// This constructor creates a CLBuffer object with the specified buffer.  first is 0 and lastPlusOne is buffer's length.
        /// </summary>
        /// <param name="buffer">a byte array that forms the source or destination of communications</param>
        public CLBuffer(byte[] buffer)
        {
            // A null array is accepted here, unlike in the four-argument constructor; first stays
            // 0 and the range covers the whole array, or is empty when the array is null.
            this.buffer = buffer;
            this.lastPlusOne = (buffer == null ? 0 : buffer.Length);
        }

        /// <summary>
        /// This constructor creates a CLBuffer object with the the specified buffer, first, and lastPlusOne.
        /// </summary>
        /// <param name="buffer">a byte array that forms the source or destination of communications</param>
        /// <param name="first">the first position in the specified buffer containing interesting data</param>
        public CLBuffer(byte[] buffer, int first)
            : this(buffer, first, buffer.Length)
        {
        }

        /// <summary>
        /// This constructor creates a CLBuffer object with the the specified buffer, first, and lastPlusOne.
        /// </summary>
        /// <param name="buffer">a byte array that forms the source or destination of communications</param>
        /// <param name="first">the first position in the specified buffer containing interesting data</param>
        /// <param name="lastPlusOne">one beyond the last position in the specified buffer containing interesting data</param>
        public CLBuffer(byte[] buffer, int first, int lastPlusOne)
            : this(buffer, first, lastPlusOne, 1)
        {
        }

        /// <summary>
        /// This constructor creates a CLBuffer object with the the specified buffer, first, lastPlusOne, and firstByteAlignment.
        /// </summary>
        /// <param name="buffer">a byte array that forms the source or destination of communications</param>
        /// <param name="first">the first position in the specified buffer containing interesting data</param>
        /// <param name="lastPlusOne">one beyond the last position in the specified buffer containing interesting data</param>
        /// <param name="firstByteAlignment">alignment of the first byte; not used</param>
        public CLBuffer(byte[] buffer, int first, int lastPlusOne, ushort firstByteAlignment)
        {
            // Null arrays are rejected here, and the three-argument constructor arrives here too,
            // so a null array is caught on that path as well.
            if (buffer == null)
                throw new ArgumentException("Use StringID: 1013 and rethrow a Belridor Exception", "buffer");

            // first and lastPlusOne are stored as given with no range check, so callers must keep
            // 0 <= first <= lastPlusOne <= buffer.Length for Length and Equals to stay in bounds.
            this.buffer = buffer;
            this.first = first;
            this.lastPlusOne = lastPlusOne;
        }

        /// <summary>
        /// Returns the whole underlying array, not just the interesting range, so readers must
        /// apply First and LastPlusOne themselves.
        /// </summary>
        public byte[] Buffer 
        { 
            get { return buffer; } 
        }
        
        public int First 
        {
            get { return first; }
        }

        public int LastPlusOne 
        { 
            get { return lastPlusOne; }
        }

        /// <summary>
        /// Counts the interesting bytes: first 4 and lastPlusOne 4 give 0, as does a buffer made by
        /// the default constructor.
        /// </summary>
        public int Length()
        {
            return lastPlusOne - first;
        }

        /// <summary>
        /// This method overrides the base Equals method return true if the two objects are equal, and false otherwise.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>true if the objects are the same, false otherwise.</returns>
        public override bool Equals(System.Object obj)
        {
            // A null or non-CLBuffer argument makes cbi null, so cbi?.Length() is null and the
            // comparison below reports a mismatch instead of throwing.
            CLBuffer cbi = obj as CLBuffer;

            if (Length() != cbi?.Length())
            {
                return false;
            }

            //loop until we find a byte not the same
            for (int i = 0; i < Length(); i++)
            {
                // Each side's index is offset by its own First, so different arrays or offsets
                // compare equal when their ranges hold the same bytes, e.g. [9,1,2] from 1 to 3
                // equals [1,2,5] from 0 to 2.
                if (Buffer?[i + First] != cbi.Buffer?[i + cbi.First])
                {
                    //found one that doesn't match, the objects aren't equal
                    return false;
                }
            }

            //if we got all the way through the Length Loop, they are equal
            return true;
        }

        /// <summary>
        /// This method overrides the base GetHashCode method.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // Built from the same bytes that Equals compares, so equal buffers share a hash.
            int hash = Length();
            for (int i = 0; i < Length(); i++)
            {
                hash = unchecked(hash * 31 + (Buffer?[i + First] ?? 0));
            }
            return hash;
        }
    }
}
