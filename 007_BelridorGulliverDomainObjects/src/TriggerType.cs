/*
 * Trigger kinds with explicit values; TimeClock is 7 though listed after Constant 8.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum TriggerType
    {
        Unknown = 0,
        Press = 1,
        Release = 2,
        DoubleTap = 3,
        Hold = 4,
        True = 5,
        False = 6,
        Constant = 8,
        TimeClock = 7,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Evaluation = 9,
        KeypadButton = 10,
        OnReadyEvent = 14,
        // members named by 047, written here; numbers not in the first commit
        Default = 15
    }
}
