/*
 * Provides the four-channel lookup table: four rows of eight letters from 'a' to 'd', each naming
 * a candidate index from 0 to 3. The floor number picks one of four rows and the room number one
 * of eight positions.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Returns the next channel based on sequence channel support for 4 symbols and 4 symbol set.
    /// </summary>
    internal class FourChannelSequenceProvider : ISequenceProvider
    {
        /// <summary>
        /// Gets the sequence.
        /// </summary>
        /// <returns>sequence string</returns>
        public string[] GetSequence()
        {
            return new string[] { "abdcbacd", "bacdabdc", "cdbadcab", "dcabcdba" };
        }
    }
}
