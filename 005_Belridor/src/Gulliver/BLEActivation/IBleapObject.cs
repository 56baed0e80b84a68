/*
 * Written for this build: the first commit names these two types and declares them nowhere.
 * IBleapObjectDTO marks the body of one activation message (the collections and the project
 * section that BleapResponseDTO carries); IBleapObject marks a record inside a body (a device, a
 * zone, a link, an href reference), which a validator lists when it refuses it. Nothing reads
 * through either, so they hold no members.
 */
namespace Belridor.Gulliver.BLEActivation
{
    public interface IBleapObjectDTO
    {
    }

    public interface IBleapObject
    {
    }
}
