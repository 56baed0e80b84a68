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
        // members named by 007, written here; numbers not in the first commit
        DemoModeOff = 3,
        AuthenticatedDemoMode = 4,
        AnonymousDemoMode = 5,
        Normal = 6,
        // members named by 047, written here; numbers not in the first commit
        Demo = 7,
        NotOn = 8,
        OnForSession = 9
    }
}
