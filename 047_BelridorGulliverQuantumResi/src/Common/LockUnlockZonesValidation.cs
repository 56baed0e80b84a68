/*
 * Which zone kinds a lock or unlock validation covers: switched, dimmed or both.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum LockUnlockZonesValidation
    {
        Switched,
        Dimmed,
        Both
    }
}
