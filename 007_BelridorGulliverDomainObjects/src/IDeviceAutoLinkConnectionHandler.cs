namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Abstract type to define behavior of connections that need to happen when a device gets moved
    /// to a different link
    /// </summary>
    public interface IDeviceAutoLinkConnectionHandler:IAutoLinkConnectiontHandler
    {
        /// <summary>
        /// Called in the event when CSD is moved to a different link. AutoLink connection
        /// operation is performed based on device selection configuration.
        /// </summary>
        /// <param name="device">device which is moved</param>
        /// <param name="isCSDMoved">flag to indicate if device operation is a CSD move operation</param>
        void ConnectOnLink(ProjectDomainObjectBase device, bool isCSDMoved);
    }

}
