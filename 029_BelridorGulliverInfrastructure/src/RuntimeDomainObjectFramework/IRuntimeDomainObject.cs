namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using System.ComponentModel;
    using System.Net;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Interface that specifies the contract for the runtime layer domain objects.
    /// </summary>
    public interface IRuntimeDomainObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the ID of the runtime domain object.
        /// </summary>
        uint ObjectId { get; }

        /// <summary>
        /// Gets the ObjectType of the domain object.
        /// </summary>
        ObjectType ObjectType { get; }

        /// <summary>
        /// Gets the IP Address of the Domain Object.
        /// </summary>
        IPAddress DeviceIPAddress { get; }

        /// <summary>
        /// Gets the DomainObject that is associated with this IRuntimeDomainObject. This method only returns non-null value, 
        /// when it is used in the context of BelridorGraphicalEditor application. Even in LGE application, if the value of "LoadXMLType" 
        /// key in AppSettings section of the LGE.config file is "EmulatorOnly", then also it will return null.
        /// </summary>
        IDomainObject DomainObject { get; }

        /// <summary>
        /// Event that gets fired whenever the Runtime property value changes.
        /// </summary>
        /// <param name="propertyName">Name of the runtime domain object property which has changed.</param>
        void OnRuntimePropertyChanged(string propertyName);

        /// <summary>
        /// Method to update the runtime object with the monitor value.
        /// </summary>
        /// <param name="value">Monitor value to be updated to the runtime object.</param>
        void Update(MonitorValue value);
    }
}
