/*
 * Holds one lookup pair: an integer reference value, the third-party string it maps to, and the
 * direction of the translation. As a struct it is copied on assignment and whenever it is read out
 * of a list. A default instance holds 0, null and the Direction value 0.
 */
using System;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This structure provides the method to set all the fields
    /// and the access methods to get the value of all the fields
    /// </summary>
    public struct LookUpConversionEntry
    {
        /// <summary>
        /// Reference value
        /// </summary>
        private int refValue;

        /// <summary>
        /// Third Party String
        /// </summary>
        private string thirdPartyString;

        /// <summary>
        /// Direction of the Translation
        /// </summary>
        private Direction direction;

        /// <summary>
        /// Sets all the fields returned by the data reader
        /// </summary>
        /// <param name="refValue">Reference value</param>
        /// <param name="thirdPartyString">Third Party String</param>
        /// <param name="direction">Direction of the translation</param>
        public void LookUpEntry(int refValue, string thirdPartyString, Direction direction)
        {
            // Overwrites all three fields of the instance it is called on; if it is called on a
            // copy, such as an element returned by a List indexer, the stored element stays
            // unchanged.
            this.refValue = refValue;
            this.thirdPartyString = thirdPartyString;
            this.direction = direction;
        }

        /// <summary>
        /// Access property to provide the reference value
        /// </summary>
        public int RefValue
        {
            get
            {
                return this.refValue;
            }
        }

        /// <summary>
        /// Access property to provide the Third Party String
        /// </summary>
        public string ThirdPartyDeviceString
        {
            get
            {
                return this.thirdPartyString;
            }
        }

        /// <summary>
        /// Access property to provide the Direction of translation
        /// </summary>
        public Direction Direction
        {
            get
            {
                return this.direction;
            }
        }
    }
}
