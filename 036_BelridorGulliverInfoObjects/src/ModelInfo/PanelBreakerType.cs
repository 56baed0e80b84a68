/*
 * Breaker kinds numbered by declaration order: UnKnown 0, MCB 1, RCBO 2, SHMB 3.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PanelBreakerType
    {
        UnKnown=0,
        MCB, 
        RCBO,
        SHMB,
        // members named by 007, written here; numbers not in the first commit
        Circuit_Breaker = 4
    }
}
