/*
 * Contract for a source that supplies an ordered array of strings.
 */
namespace Belridor.Gulliver.PlaceFirst
{
    public interface ISequenceProvider
    {
        string[] GetSequence();
    }
}
