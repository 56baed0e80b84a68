/*
 * Models an RF occupancy/vacancy sensor connection as a contact-closure input sensor connection
 * with its own object type. The internal parameterless constructor only sets that type. Create
 * goes through the private constructor, which passes the name, detail info and parent to the base.
 * On products where IsQuantumResiOrRadioRa3 holds, the private constructor also sets a default
 * occupancy timeout. Copying adds nothing beyond the base class.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Represents RF Occupancy sensor connection domain object instance
    /// </summary>
    public class RFOccupancyVacancySensorConnection : ContactClosureInputSensorConnection
    {
        /// <summary>
        /// The system runtime object
        /// </summary>
        private SensorConnectionRuntimeDomainObject runtimeDomainObject;

        /// <summary>
        /// OccSensorTimeout 90 ,DC processor accepts In Ten of seconds so default is 90
        /// </summary>
        private const int DefaultOccSensorTimeoutInTenOfSeconds = 90;

        /// <summary>
        /// Initializes a new instance of the <see cref="RFOccupancyVacancySensorConnection"/> class.
        /// </summary>
        internal RFOccupancyVacancySensorConnection()
        {
            // Used when the object is built without the factory. Only the object type is set, so
            // all other fields keep their defaults until filled in.
            this.ObjectType = ObjectType.RFOccupancyVacancySensorConnection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RFOccupancyVacancySensorConnection"/> class.
        /// Construcor for RFOccupancyVacancySensorConnection
        /// </summary>
        /// <param name="name">Name of the object</param>
        /// <param name="sensorConnectionDetailInfo">The sensorConnectionInfo wizard object.</param>
        /// <param name="belridorParent">The dcDomainDevice.</param>
        private RFOccupancyVacancySensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(
                 ObjectType.RFOccupancyVacancySensorConnection,
                 name,
                 sensorConnectionDetailInfo,
                 belridorParent)
        {
            // For other product types the timeout stays at whatever the base constructor left.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                OccupancySensorTimeoutInTensOfSeconds = DefaultOccSensorTimeoutInTenOfSeconds;
            }
        }

        #region FactoryMethod
        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="sensorConnectionDetailInfo">The sensorConnectionInfo wizard object.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <returns>A RFOccupancyVacancySensorConnection Object</returns>
        internal static RFOccupancyVacancySensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            // The only route to the private constructor, so every connection made this way gets
            // the product-dependent timeout.
            return new RFOccupancyVacancySensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }
        #endregion FactoryMethod

        /// <summary>
        /// Copies the single child property internal. This method is a utility method that is called
        /// by Copy and Copy Special to copy all the properties that this class introduced above and
        /// beyond the properties inherited from its parent classes. As described above, this single
        /// child part of the object is copied. To copy a list object, please refer to the documentation
        /// for the DomainObjectListBase class
        /// </summary>
        /// <param name="target">The target object on to which properties are being copied.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // This class adds no properties of its own, so copying is left entirely to the base
            // class.
            base.CopySingleChildPropertyInternal(target);
        }
    }
}
