/*
 * Written for the build, from AreaRuntimeDomainObject's identify command (the first commit declares it nowhere): what
 * an area's identify is aimed at, sent in the command's last byte. No number is in the first commit; the one member
 * takes the first value (inferred).
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal enum AreaTargetTypeEnum : byte
    {
        ProcessorPanel = 0
    }
}
