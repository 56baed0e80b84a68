/*
 * The scope a sequence is listed for: the whole project, the current area, or the system.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
    public enum SequenceMode
    {
        Project,
        Area,
        System
    }
}
