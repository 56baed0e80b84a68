/*
 * One cable entry from the cable JSON. During validation its CableLength is summed with fixture
 * lengths in inches.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.CyteMex
{
    public class OblaniaCable
    {
        public OblaniaCableType CableType { get; set; }

        public string ModelNumber { get; set; }

        public uint CableLength { get; set; }

        public string CableColor { get; set; }
    }
}
