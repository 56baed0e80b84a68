/*
 * Holds two settable load tallies, one for emergency loads and one for non-emergency loads.
 */
#region

using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.CoreInfrastructure.Logging;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public class LoadCount
    {
        public int Emergency { get; set; }
        public int NonEmergency { get; set; }

        private static ILogger<LoadCount> Log => BelridorLogging<LoadCount>.Log;
    }
}
