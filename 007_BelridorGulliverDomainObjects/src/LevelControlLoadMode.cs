/*
 * Written here from its one caller, PresetAssignment.CompileValues.cs (CanSetUnaffectedForDimmedAndSwitchedInSecurityMode,
 * which packs Switched in the high byte and Dimmed in the low byte); inferred: the two load modes take the
 * numbers of 029's ControlType.Dimmed (1) and ControlType.Switched (2).
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public enum LevelControlLoadMode : byte
    {
        Dimmed = (byte)ControlType.Dimmed,
        Switched = (byte)ControlType.Switched
    }
}
