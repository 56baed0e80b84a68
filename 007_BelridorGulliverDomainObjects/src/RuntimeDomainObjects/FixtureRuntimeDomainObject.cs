/*
 * Gives a fixture its runtime side, which exposes one value: the lamp life expectancy. That value
 * lives in a controllable and monitorable runtime property tied to the fixture's lamp-life
 * configuration property number. Reads and writes go through that property object. Update applies
 * values the server pushes, and GetPropertyName maps the property number back to its name. Any
 * runtime property number, or any other configuration number, is rejected with an exception.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Diagnostics;
using static Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class FixtureRuntimeDomainObject : RuntimeDomainObjectBase
    {
        private const string LampLifeExpectancyProperty = "LampLifeExpectancy";

        private ControllableMonitorableRuntimeProperty<uint?> lampLifeExpectancy;

        internal FixtureRuntimeDomainObject(Fixture domainObject)
            : base(domainObject)
        {
            #region Pre-Conditions

            Trace.Assert(domainObject != null, "DomainObject should be of Type Fixture");

            #endregion

            // The same name serves as the runtime property name and as the property name in the
            // domain object.
            lampLifeExpectancy = new ControllableMonitorableRuntimeProperty<uint?>(LampLifeExpectancyProperty, ConfigurationPropertyNumberEnum.ConfigPropertyFixtureLampLifeExpectance, this)
            {
                PropertyNameInDO = LampLifeExpectancyProperty
            };
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the lamp life expectancy.
        /// A null value is ignored when setting.
        /// </summary>
        /// <value>
        /// The lamp life expectancy.
        /// </value>
        public uint? LampLifeExpectancy
        {
            get
            {
                return lampLifeExpectancy.PropertyValue;
            }
            set
            {
                // Null writes are dropped, so the value cannot be cleared through this setter.
                if (value.HasValue)
                {
                    lampLifeExpectancy.PropertyValue = value;
                }
            }
        }

        #endregion Public Properties

        #region Public and overrided methods
        /// <summary>
        /// Sets the value in the DO when notofication is received from the server
        /// </summary>
        /// <param name="value"></param>
        public override void Update(MonitorValue value)
        {
            // No runtime-numbered property exists on a fixture, so any runtime identifier is
            // rejected.
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                throw new InvalidOperationException();
            }
            if (((WildcardMonitorIdentifier)value.MonitorIdentifier).PropertyNumber == (ushort)ConfigPropertyFixtureLampLifeExpectance)
            {
                // A null payload for the lamp-life number is ignored and the current value is
                // kept. Convert.ToUInt32 throws OverflowException for negative or too-large
                // numbers.
                if (value.ParameterValue != null)
                {
                    lampLifeExpectancy.UpdateValueByServer(Convert.ToUInt32(value.ParameterValue));
                    return;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }
       
        /// <summary>
        /// Helper method to get PropertyName from given PropertyNumber
        /// </summary>
        /// <param name="propertyNumber"></param>
        /// <param name="isRuntimeProperty"></param>
        /// <returns>Property Name</returns>
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            // Mirrors Update: runtime numbers throw a BelridorException, and any configuration
            // number other than lamp life throws an invalid-argument exception.
            if (isRuntimeProperty)
            {
                throw new BelridorException(I18NStringKey.Invalid_Runtime_Monitor_Identifier, propertyNumber.ToString());
            }

            switch (propertyNumber)
            {
                case (ushort)ConfigPropertyFixtureLampLifeExpectance: return lampLifeExpectancy.PropertyName;
                default: throw new BelridorInvalidArgumentException(I18NStringKey.Invalid_Property_Number, propertyNumber.ToString());
            }
        }
        #endregion
    }
}
