/*
 * The two ways of working the user chooses between (written from its callers; the first commit
 * lacks it): take-off, the file-based design of a project opened or created on this machine, and
 * system design, which starts from a cloud place (the place-first screen). Each value names its
 * design-tool product types through ValidProductTypesAttribute; the split is inferred from the
 * callers: the place-first screen belongs to QuantumResi, the others open project files.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.QuantumResi.Main
{
    public enum WorkFlowType
    {
        None = 0,

        [ValidProductTypes(ProductType.Quantum, ProductType.MyRoom, ProductType.StandaloneQS, ProductType.RadioRA2)]
        TakeOff = 1,

        [ValidProductTypes(ProductType.QuantumResi)]
        System = 2,
    }
}
