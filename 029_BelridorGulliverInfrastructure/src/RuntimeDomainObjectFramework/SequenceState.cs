/*
 * Run state of a step sequence as the processor reports it in the SEQUENCE_STATUS property, one
 * byte (RuntimePropertyConverter). The first commit names the members but holds no declaration in
 * this assembly; the numbers follow the sequence states of the domain objects: stopped 0, paused 1,
 * running 2.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Run states of a sequence on the processor.
    /// </summary>
    public enum SequenceState : byte
    {
        SEQ_STOPPED = 0,
        SEQ_PAUSED = 1,
        SEQ_RUNNING = 2
    }
}
