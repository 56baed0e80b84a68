/*
 * Activation state, with Unknown pinned to zero so that default instances read as Unknown.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ObjectActivationState
    {
        Unknown = 0,
        Active = 1,
        InActive = 2,
        // members named by 007, written here; numbers not in the first commit
        Tentative = 3,
        Actual = 4,
        Activated = 5,
        Deactivated = 6,
        Undefined = 7
    }
}
