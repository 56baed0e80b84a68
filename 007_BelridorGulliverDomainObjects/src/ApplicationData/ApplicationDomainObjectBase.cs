/*
 * Base class for application-level domain objects. Objects created through the named constructor
 * take a new id from GlobalIdFetcher and join the cache at once, while objects loaded from the
 * database use the parameterless constructor and set their own id. Setting a property trims names,
 * prevalidates against this base type, and changes the name only when the trimmed value differs.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.GlobalData;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.ApplicationData
{
    public abstract class ApplicationDomainObjectBase : DomainObjectBase
    {
        protected ApplicationDomainObjectBase()
        {
        }

        protected ApplicationDomainObjectBase(ObjectType objectType, string name, ApplicationDomainObjectBase parent)
            : base(objectType, name, parent)
        {
            // The id is assigned and the object cached while the base constructor runs, before the
            // subclass constructor body executes.
            Id = Singleton<GlobalIdFetcher>.Instance.NextId();
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Application objects have no processors to transfer to, so this does nothing.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {            
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Names are trimmed before validation and comparison; a null name throws here.
            if (propertyName == DomainObjectProperties.PropertyName)
                propertyValue = ((string)propertyValue).Trim();

            // Prevalidation runs before any value changes, so a rule that rejects a value leaves
            // the object as it was.
            BusinessRuleManager.GetInstance().PreValidate(typeof (ApplicationDomainObjectBase), this, propertyName, propertyValue);
            object oldValue;

            if (propertyName == DomainObjectProperties.PropertyName)
            {
                oldValue = Name;
                // The comparison uses the trimmed value. Setting " Hall " on an object named
                // "Hall" changes nothing but still returns "Hall" as the old value.
                if (name != (string)propertyValue)
                    base.SetPropertyInternal(propertyName, (string)propertyValue);
            }
            else
                oldValue = base.SetPropertyInternal(propertyName, propertyValue);
            return oldValue;
        }
    }
}
