/*
 * Wraps a HyperionInfo project object as a runtime object with one controllable runtime property,
 * HyperionEnableState, which callers can write but not read back. The constructor checks the
 * wrapped type and creates the property under its runtime property number. GetPropertyName maps
 * that one number back to the property's name, and any other number throws
 * InvalidOperationException. Update always throws, so this object never applies a monitored value.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class HyperionInfoRuntimeDomainObject : RuntimeDomainObjectBase
    {
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        private ControllableRuntimeProperty<HyperionEnableStateEnum> hyperionEnableState = null;

        internal HyperionInfoRuntimeDomainObject(IDomainObject domainObject) : base(domainObject)
        {
            Trace.Assert(domainObject is HyperionInfo, stringManager.GetString(I18NStringKey.NotSupportedRuntimeObjectType, "HyperionInfo"));

            // The property is registered under this runtime property number, the same number
            // GetPropertyName switches on, so the two must stay in step.
            this.hyperionEnableState = new ControllableRuntimeProperty<HyperionEnableStateEnum>("HyperionEnableState", RuntimePropertyNumberEnum.HyperionEnableStateEnum_282, this, true);
        }

        public HyperionEnableStateEnum HyperionEnableState
        {
            set
            {
                // Setting PropertyValue hands the new state to the controllable property; with no
                // getter, the state cannot be read back through this class.
                hyperionEnableState.PropertyValue = value;
            }
        }
        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                switch ((RuntimePropertyNumberEnum)propertyNumber)
                {
                    case RuntimePropertyNumberEnum.HyperionEnableStateEnum_282:
                        return hyperionEnableState.PropertyName;

                    default:
                        throw new InvalidOperationException();
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public override void Update(MonitorValue value)
        {
            throw new InvalidOperationException();
        }
    }
}
