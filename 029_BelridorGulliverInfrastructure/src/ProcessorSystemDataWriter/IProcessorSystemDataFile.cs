/*
 * A system data file tied to one processor system by its SystemId.
 */
namespace Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter
{
    public interface IProcessorSystemDataFile : ISystemDataFile
    {
        uint SystemId { get; }
    }
}
