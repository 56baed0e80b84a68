/*
 * Written for the build, from EmitterControllerRuntimeDomainObject (the first commit declares these tables nowhere): the
 * property numbers of its lamp and ballast status composites and their inputs. The composites take the runtime numbers
 * the zonable controller base updates them under, as the switch leg controller's composites do; the inputs are 029's.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal enum EmitterControllerPropertyNumbers : ushort
    {
        LampStatus = (ushort)RuntimePropertyNumberEnum.LampStatus,
        BallastStatus = (ushort)RuntimePropertyNumberEnum.BallastStatus
    }

    internal enum GenericEmitterControllerPropertyNumbers : ushort
    {
        Overheat = (ushort)RuntimePropertyNumberEnum.Overheat,
        FaultCondition = (ushort)RuntimePropertyNumberEnum.FaultCondition
    }

    internal enum MainProcessorPropertyNumbers : ushort
    {
        EmergencyStatus = (ushort)RuntimePropertyNumberEnum.EmergencyStatus
    }
}
