/*
 * Written here from its one caller: ModeSequence writes its StartupSequenceState column as
 * (byte)SequenceStartupState.Off, which the first commit declares nowhere. Only the named member is listed; its
 * number (0) is inferred.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum SequenceStartupState : byte
    {
        Off
    }
}
