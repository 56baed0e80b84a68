/*
 * Activation state, with Unknown pinned to zero so that default instances read as Unknown.
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ObjectActivationState
    {
        Unknown = 0,
        Active = 1,
        InActive = 2
    }
}
