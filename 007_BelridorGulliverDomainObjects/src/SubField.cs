/*
 * Holds a fixed description of one subfield: its name, its size and whether it is read-only. The
 * constructor is the only code that writes the three fields, and the getters only read them, so
 * the values an instance reports never change after it is built.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// One Field from the field range under a field.
    /// </summary>
    public class SubField
    {
        /// <summary>
        /// Name of the subfield
        /// </summary>
        private string name;

        /// <summary>
        /// Size  of the subfield
        /// </summary>
        private int size;

        /// <summary>
        /// whether subfield is read only.
        /// </summary>
        private bool readOnly;

        /// <summary>
        /// Creates an instance of this class, using the following parameters
        /// </summary>
        /// <param name="name">Name of the field range.</param>
        /// <param name="size">size of the field range</param>
        /// <param name="readOnly">Boolean indicating whether the field is read only</param>
        public SubField(string name, int size, bool readOnly)
        {
            // The values are stored exactly as passed, so a null name or a zero or negative size
            // is kept and returned unchanged by the getters.
            this.name = name;
            this.size = size;
            this.readOnly = readOnly;
        }

        /// <summary>
        /// Get the Name of this Subfield
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Get the Size of this Subfield
        /// </summary>
        public int Size
        {
            get
            {
                return size;
            }
        }

        /// <summary>
        /// Returns true if this subfield is read only, 
        /// else returns false.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
        }
    }
}
