/*
 * Chooses the cable that joins two fixtures. A private rule maps the source and destination
 * fixture types to a cable type, and the public method then filters the cable catalog by that
 * type. For every type except Jumper, only the entries that share the longest length are returned;
 * for Jumper, only entries of length 0 are. A pairing the rules do not cover, or a type with no
 * catalog entries, yields an empty list rather than null.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.CyteMex
{
    public static class OblaniaCableCalculator
    {
        public static IEnumerable<OblaniaCable> GetOblaniaCableResult(SmartLampFixtureType sourceType, SmartLampFixtureType destinationType)
        {
            var oblaniaCableType = GetOblaniaCableType(sourceType, destinationType);
            if (oblaniaCableType != null)
            {
                IEnumerable<OblaniaCable> cables = SmartLampDataProvider.SmartLampCables.Where(cable => cable.CableType == oblaniaCableType);
                if (cables.Any())
                {
                    // Example: Octopus entries of 24, 48 and 48 inches return the two 48-inch
                    // entries.
                    uint maxCableLength = oblaniaCableType == OblaniaCableType.JumperCable ? 0 : cables.Max(kc => kc.CableLength);
                    return cables.Where(cable => cable.CableLength == maxCableLength);
                }
            }

            return new List<OblaniaCable>();
        }

        private static OblaniaCableType? GetOblaniaCableType(SmartLampFixtureType sourceType, SmartLampFixtureType destinationType)
        {
            OblaniaCableType? oblaniaCableType = null;

            // A null destination never gets a cable. A null source with a G2 linear destination
            // takes an Octopus, the same as an office linear source.
            if (destinationType != null)
            {
                if (sourceType != null)
                {
                    if (sourceType.IsG2Linear() && destinationType.IsG2Linear())
                    {
                        oblaniaCableType = OblaniaCableType.JumperCable;
                    }
                    else if (sourceType.IsG2Linear() && destinationType.IsOfficeLinear())
                    {
                        oblaniaCableType = OblaniaCableType.OcularTransition;
                    }
                    else if (sourceType.IsOfficeLinear() && destinationType.IsG2Linear())
                    {
                        oblaniaCableType = OblaniaCableType.Octopus;
                    }
                }
                else if (destinationType.IsG2Linear())
                {
                    oblaniaCableType = OblaniaCableType.Octopus;
                }
            }

            return oblaniaCableType;
        }
    }
}
