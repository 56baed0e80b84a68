/*
 * Demo mode states stored in one byte: Off 0, Auto 1, On 2.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum DemoModeStatus : byte
    {
        Off = 0,
        Auto = 1,
        On = 2,
    }
}
