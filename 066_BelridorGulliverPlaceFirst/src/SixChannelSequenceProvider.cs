/*
 * Provides the six-channel lookup table: six rows of twelve letters from 'a' to 'f', each naming a
 * candidate index from 0 to 5.
 */
namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Returns the next channel based on sequence channel support for 6 symbols and 6 symbol set.
    /// </summary>
    internal class SixChannelSequenceProvider : ISequenceProvider
    {
        /// <summary>
        /// Gets the sequence.
        /// </summary>
        /// <returns>sequence string</returns>
        public string[] GetSequence()
        {
            return new[] { "adbecfdaebfc", "fcadbecfdaeb", "ebfcadbecfda", "daebfcadbecf", "cfdaebfcadbe", "becfdaebfcad" };
        }
    }
}
