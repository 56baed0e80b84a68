/*
 * Keeps the latest light reading of an RF shade sensor connection as a monitored runtime value.
 * Server updates arrive through Update, which converts the payload to a nullable ushort and hands
 * it to the monitored property; that property stores it and raises the change notice. Other
 * runtime property numbers are passed to the base class. GetPropertyName maps the one property
 * number this class owns back to its name.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class RFShadowSensorConnectionRuntimeDomainObject : SensorConnectionRuntimeDomainObject
    {
        /// <summary>
        /// belridorI18n
        /// </summary>
        IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        #region Instance Variables

        /// <summary>
        /// Defines the Shadow light sensor value
        /// </summary>
        private MonitorableRuntimeProperty<ushort?> shadowSensorReading;

        
        #endregion

        #region Constructors

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="domainObject"></param>
        internal RFShadowSensorConnectionRuntimeDomainObject(SensorConnection domainObject) : base(domainObject)
        {
            // The property is registered under ShadowSensorState, the same number that Update and
            // GetPropertyName switch on, so all three must stay in step.
            this.shadowSensorReading = new MonitorableRuntimeProperty<ushort?>("ShadowSensorReading", RuntimePropertyNumberEnum.ShadowSensorState, this);          
        }
        #endregion

        #region Properties

        /// <summary>
        /// returns the Shadow Light Sensor Value
        /// </summary>
        [MonitorableRuntimeProperty("ShadowSensorReading", true, true, RuntimePropertyNumberEnum.ShadowSensorState)]
        public ushort? ShadowSensorReading
        {
            get
            {
                // Returns the stored reading without asking the server, so it is null until the
                // first server update is stored.
                return this.shadowSensorReading.PropertyValue;
            }
        }
        #endregion

        /// <summary>
        /// Updates the Light state of light sensor state of shadow sensors
        /// </summary>
        /// <param name="value"></param>
        public override void Update(MonitorValue value)
        {
            // Monitor values for configuration properties are dropped here and are not passed on
            // to the base class either.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                switch (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber)
                {
                    case (ushort)RuntimePropertyNumberEnum.ShadowSensorState:
                        // A null payload stores null instead of leaving the previous reading in
                        // place.
                        ushort? tempShadowSensorValue = null;
                        if (value.ParameterValue != null)
                        {
                            // Convert.ToUInt16 throws OverflowException for numbers outside 0 to
                            // 65535, such as -1 or 70000, so such a payload never reaches the
                            // property.
                            tempShadowSensorValue = Convert.ToUInt16(value.ParameterValue);
                        }

                        this.shadowSensorReading.UpdateValueByServer(tempShadowSensorValue);
                        break;
                    default:
                        // Any other runtime property number is handled by the base class's Update.
                        base.Update(value);
                        break;
                }
            }
        }

        /// <summary>
        /// Get the name corresponding to the property number, but limited to those properties that this class knows about
        /// </summary>
        /// <param name="propertyNumber"></param>
        /// <param name="isRuntimeProperty"></param>
        /// <returns>Name</returns>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            string name;
            // Only ShadowSensorState is known here; every other runtime number, and every
            // configuration property, throws InvalidOperationException.
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {                  
                    case RuntimePropertyNumberEnum.ShadowSensorState:
                    {
                        name = this.shadowSensorReading.PropertyName; 
                        break; 
                    }
                    default:
                        {
                            throw new InvalidOperationException();
                        }
                }
            }
            else
            {
                throw new InvalidOperationException();
            }

            return name;
        }
    }
}
