/*
 * Written for the build: the handler types of the device-upload programming-error and
 * critical-error events, which MonitorClient (007) raises. They stood only in the two second
 * copies of the event args that this project leaves out; the built event args are the classes in
 * DeviceUploadProgrammingErrorEvent.cs and DeviceUploadCriticalErrorEvent.cs.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public delegate void DeviceUploadProgrammingErrorEventDelegate(object sender, DeviceUploadProgrammingErrorEventArgs e);

    public delegate void DeviceUploadCriticalErrorEventDelegate(object sender, DeviceUploadCriticalErrorEventArgs e);
}
