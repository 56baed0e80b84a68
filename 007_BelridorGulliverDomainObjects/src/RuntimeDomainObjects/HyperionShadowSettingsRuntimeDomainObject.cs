/*
 * Wraps a HyperionShadowSettings project object as a runtime object with no runtime properties of
 * its own. The constructor only checks the wrapped type. GetPropertyName throws
 * InvalidOperationException for every number. Update throws for every value, runtime property or
 * not, so any monitor value routed here ends in an exception.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    public class HyperionShadowSettingsRuntimeDomainObject : RuntimeDomainObjectBase
    {
        private readonly IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();

        internal HyperionShadowSettingsRuntimeDomainObject(IDomainObject domainObject) : base(domainObject) 
        {
            Trace.Assert(domainObject is HyperionShadowSettings, stringManager.GetString(I18NStringKey.NotSupportedRuntimeObjectType, "HyperionShadowSettings"));
        }

        protected override string GetPropertyName(ushort propertyNumber, bool isRuntimeProperty)
        {
            if (isRuntimeProperty)
            {
                throw new InvalidOperationException();
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        public override void Update(MonitorValue value)
        {            
            if (value.MonitorIdentifier.IsRuntimeProperty)
            {
                // A runtime-property identifier must be a WildcardMonitorIdentifier here; any
                // other type fails this cast with InvalidCastException before the
                // InvalidOperationException below is reached.
                WildcardMonitorIdentifier wildcard = (WildcardMonitorIdentifier)value.MonitorIdentifier;
                RuntimePropertyNumberEnum id = (RuntimePropertyNumberEnum)wildcard.PropertyNumber;
                throw new InvalidOperationException();
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

    }
}
