/*
 * Written for the build, from EnclosureDeviceRuntimeDomainObject (the first commit declares these tables nowhere).
 * QSM: the hardware revisions of the four RF bands; IsLegacyQSM treats 2 to 5 as the current ones, taken here in band
 * order (inferred). Custom: the PCB custom revisions the firmware lookup uses, numbered in order from Undefined (inferred).
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal enum QSM : byte
    {
        EU = 2,
        UK = 3,
        Japan = 4,
        ANZ = 5
    }

    internal enum Custom : byte
    {
        Undefined = 0,
        PCB_OPENADR = 1
    }
}
