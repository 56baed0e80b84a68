/*
 * Describes a data-transfer command: its kind, payload bytes, optional file name, target type, and
 * the processor and system ids it addresses. The ids are exposed as ReadOnlyCollection, so callers
 * cannot change the targets through this interface. Execute returns a MessageResult.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{
    public interface IDataTransferCommand
    {
        byte[] DataBuffer { get; }
        DataTransferCommandType DataTransferCommandType { get; }
        ReadOnlyCollection<uint> ProcessorIds { get; }
        ReadOnlyCollection<uint> SystemIds { get; }
        string FileName { get; }
        DeviceCommandTargetType CommandTargetType { get; }

        /// <summary>
        /// Called to execute the implementing command.  This should never
        /// be called directly.  Instead, the command context should be used.
        /// </summary>
        /// <returns>The result of the command.</returns>
        MessageResult Execute();
    }
}
