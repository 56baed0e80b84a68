/*
 * Written for the build, from ZoneRuntimeDomainObject's identify command (the first commit declares it nowhere): the
 * component a zone's identify is aimed at, sent in the command's last byte. No number is in the first commit; the one
 * member takes the first value (inferred).
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    internal enum ComponentNumberEnum : byte
    {
        Zone = 0
    }
}
