/*
 * Provides the fifteen-channel lookup table used when there are fifteen candidates. It has fifteen
 * rows of fifteen letters from 'a' to 'o', each letter standing for a candidate index from 0 to
 * 14. The floor number picks the row and the room number picks the position.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.PlaceFirst
{
    /// <summary>
    /// Returns the next channel based on sequence channel support for 15 symbols and 15 symbol set
    /// </summary>
    internal class FifteenChannelSequenceProvider : ISequenceProvider
    {
        /// <summary>
        /// Gets the sequence.
        /// </summary>
        /// <returns>sequence string</returns>
        public string[] GetSequence()
        {
            return new[]
            {
              "aeimbfjncgkodhl", "ncgkodhlaeimbfj", "laeimbfjncgkodh", "jncgkodhlaeimbf"
            , "hlaeimbfjncgkod", "fjncgkodhlaeimb", "dhlaeimbfjncgko", "bfjncgkodhlaeim"
            , "odhlaeimbfjncgk", "mbfjncgkodhlaei", "kodhlaeimbfjncg", "imbfjncgkodhlae"
            , "gkodhlaeimbfjnc", "eimbfjncgkodhla", "cgkodhlaeimbfjn"
        };
        }
    }
}
