/*
 * Treats a shade switch-leg controller exactly like any switch-leg controller and adds no values
 * of its own.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeSwitchLegControllerData : SwitchLegControllerData
    {
        public ShadeSwitchLegControllerData(IDomainObject domainObject) : base(domainObject){}
    }
}
