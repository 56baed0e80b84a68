/*
 * Describes a get or set command on one object's property, identified by ObjectId and a
 * LeafMonitorIdentifier, carrying a single value or a multi-property value. Execute has three
 * overloads: default targets, all systems, or a listed set of ushort system ids.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{

public interface IDeviceCommand
{
    DeviceCommandType DeviceCommandType { get; }
    LeafMonitorIdentifier MonitorIdentifier { get; }
    MultiPropertyMonitorValue MultiPropertyMonitorValue { get; }
    uint ObjectId { get; }
    object Value { get; }
    bool UpdateImmediately { get; }

    /// <summary>
    /// Called to execute the implementing command.  This should never
    /// be called directly.  Instead, the command context should be used.
    /// </summary>
    /// <returns>The result of the command.</returns>
    MessageResult Execute();
    MessageResult Execute(bool sendToAllSystems);
    MessageResult Execute(List<ushort> systemIDs);
}

}
