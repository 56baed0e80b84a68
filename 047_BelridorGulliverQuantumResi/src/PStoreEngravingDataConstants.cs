/*
 * Collects string constants: two product values and the key names for an engraving's id and its
 * PStore model. Nothing here is computed; callers compare against these strings or use them as
 * keys.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Class for holding the keypad row information.
    /// </summary>
    internal class PStoreEngravingDataConstants
    {
        public const string SunnataProductValue = "SUNNATAKEYPAD";

        public const string ViertiProductValue = "VIERTI";

        /// <summary>
        /// The id of the engraving.
        /// </summary>
        public const string EngravingIdKey = "ENGRAVING_ID";

        /// <summary>
        /// THe pstore model.
        /// </summary>
        public const string PStoreModelKey = "PSTORE_MODEL";
    }
}
