/*
 * Models a daylight-sensor connection for radio sensors, built on DaylightingSensorConnection,
 * which handles dimming against sensed light. It registers a range rule for the fixture light
 * feedback setting and stamps its own object type at construction. A protected constructor lets
 * subclasses supply a different type. During compilation one configured product type only records
 * the connection's id for transfer, while all others use the base compile. Copying and writing
 * pass straight to the base class.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    #region RFDaylightingSensorConnection

    /// <summary>
    /// This element is used in conjunction with the DaylightingSensorDevice object to control fixture dimming levels based
    /// on the light level determined from sensing activity. The daylight input determines the contribution level of the artificial
    /// light (the lead element in a daylight loop) for a given light level.<br/>
    /// <br/>
    /// The maximum dimming level is constrained by a user configurable trim - the Fixture Light Feedback property.
    /// </summary>
    public class RFDaylightingSensorConnection : DaylightingSensorConnection
    {
        private SensorConnectionRuntimeDomainObject runtimeDomainObject;

        static RFDaylightingSensorConnection()
        {
            // Fixture light feedback is limited to 0 through 255 inclusive, so 256 fails
            // validation.
            RangeValidationRules<uint>.Create(typeof(RFDaylightingSensorConnection), PropertyNames.FixtureLightFeedbackSetting, 0u, 255u);
        }

        #region Constructor
        /// <summary>
        /// The parameterless path only fixes the object type; everything else comes from the base
        /// constructor and later loading.
        /// </summary>
        internal RFDaylightingSensorConnection()
            : base()
        {
            this.ObjectType = ObjectType.RFDaylightingSensorConnection;
        }

        private RFDaylightingSensorConnection(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.RFDaylightingSensorConnection, name, sensorConnectionDetailInfo, belridorParent)
        {
        }

        /// <summary>
        /// Lets subclasses reuse this class while giving their own object type.
        /// </summary>
        protected RFDaylightingSensorConnection(ObjectType objType, string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
            : base(objType, name, sensorConnectionDetailInfo, belridorParent)
        {
        }
        #endregion

        #region Create/Fetch methods
        internal static RFDaylightingSensorConnection Create(string name, SensorConnectionDetailInfo sensorConnectionDetailInfo, DomainDeviceBase belridorParent)
        {
            return new RFDaylightingSensorConnection(name, sensorConnectionDetailInfo, belridorParent);
        }
        #endregion

        #region Compile Related

        /// <summary>
        /// Creates all the globals, UCInfos, and ProcessorBases required by this domain object and any of its children.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // When the configured product type passes this check, only the connection's id is
            // added to ObjectToProcessorMap and the base compile step is skipped entirely.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                base.CompileProcessorsToTransferTo();
            }
        }

        #endregion

        #region Copy methods
        /// <summary>
        /// Copying adds nothing beyond the base class's properties.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            base.CopySingleChildPropertyInternal(target);
        }
        #endregion

        #region Write Methods
        /// <summary>
        /// No radio-specific columns are written; the base class writes everything.
        /// </summary>
        protected override void WriteSensorConnectionSpecificProperties(IWriter writer)
        {
            base.WriteSensorConnectionSpecificProperties(writer);
        }
        #endregion
    }

    #endregion
}
