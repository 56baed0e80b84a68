/*
 * Written here from their one caller, Area.CloneAssociations's paste of integration-system enclosures; inferred:
 * an enclosure that came in with a load is pasted with that load (Area.Clone's enclosure pass skips it so), and an
 * advanced device is one that holds an advanced processor (Processor.IsAdvancedVive).
 */
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Enclosure
    {
        /// <summary>
        /// False for an enclosure auto-added with a load.
        /// </summary>
        public bool IsPasteable => !IsAutoAddedWithLoad;

        /// <summary>
        /// True when one of the enclosure's devices is an advanced processor.
        /// </summary>
        public bool IsAdvancedBelridorDevice => ChildEnclosureDevices.OfType<Processor>().Any(processor => processor.IsAdvancedVive());
    }
}
