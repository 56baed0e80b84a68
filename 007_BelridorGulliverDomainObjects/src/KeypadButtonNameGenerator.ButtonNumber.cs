/*
 * Written here from its two callers in KeypadButtonNameGenerator (a physical button's number from
 * its LEAP button number, component number and device); inferred: the catalogue's LEAP button number where the
 * button info gives one (ButtonInfo reads 0 where it has none), else the component number. Nothing in the tree
 * shows the device changing the number, so it is taken and not read.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects;

public static partial class KeypadButtonNameGenerator
{
    private static uint GetButtonNumber(uint leapButtonNumber, uint componentNumber, DomainDeviceBase device)
    {
        return leapButtonNumber != 0 ? leapButtonNumber : componentNumber;
    }
}
