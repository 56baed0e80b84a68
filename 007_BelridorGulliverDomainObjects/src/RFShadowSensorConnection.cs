/*
 * Models an RF shadow sensor connection as a kind of RFDaylightingSensorConnection with its own
 * object type. Create builds it through the private constructor, which passes everything to the
 * base, while the internal constructor only sets the type. The class supplies its own runtime
 * object, created on first request and then reused. When processors to transfer to are compiled,
 * it adds only its own Id to the compiler's map on products where IsRadioRaProduct holds, and uses
 * the base logic otherwise. Copying adds nothing beyond the base class.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Represents a RF Shadow Sensor Connection object
    /// </summary>
    public class RFShadowSensorConnection : RFDaylightingSensorConnection
    {
        /// <summary>
        /// The system runtime object
        /// </summary>
        private RFShadowSensorConnectionRuntimeDomainObject runtimeSensorConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="RFShadowSensorConnection"/> class.
        /// </summary>
        internal RFShadowSensorConnection()
        {
            // Used when the object is built without the factory; only the object type is set here.
            this.ObjectType = ObjectType.RFShadowSensorConnection;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RFShadowSensorConnection" /> class.
        /// Construcor for RFShadowSensorConnection
        /// </summary>
        /// <param name="name">Name of the object</param>
        /// <param name="sensorConnectionDetailInfo">The sensorConnectionInfo wizard object.</param>
        /// <param name="belridorParent">The dcDomainDevice.</param>
        private RFShadowSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(
                 ObjectType.RFShadowSensorConnection,
                 name,
                 sensorConnectionDetailInfo,
                 belridorParent)
        {
        }

        #region FactoryMethod
        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="sensorConnectionDetailInfo">The sensorConnectionInfo wizard object.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        /// <returns></returns>
        internal static RFShadowSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            // Builds the connection through the private constructor with the shadow sensor object
            // type.
            return new RFShadowSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }
        #endregion FactoryMethod

        /// <summary>
        /// Gets the runtime object for this object instance
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created on first request and then reused, so every caller gets the same runtime
                // object for this connection. This replaces the runtime object from the
                // daylighting base class.
                if (this.runtimeSensorConnection == null)
                {
                    this.runtimeSensorConnection = new RFShadowSensorConnectionRuntimeDomainObject(this);
                }

                return this.runtimeSensorConnection;
            }
        }

        /// <summary>
        /// Adds this object's id to the Compilers ObjectToProcessorMap list for populating the transferDomainDatabase
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // When IsRadioRaProduct holds, this object's Id is added directly to the compiler's
            // map and the base logic is skipped. Other products use the daylighting base
            // behaviour.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                Infrastructure.DomainObjectFramework.
                    Compiler.ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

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
