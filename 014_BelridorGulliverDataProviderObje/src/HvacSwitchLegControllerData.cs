/*
 * Adds nothing to SwitchLegControllerData; it only gives HVAC switch-leg controllers their own
 * adapter type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class HvacSwitchLegControllerData : SwitchLegControllerData
	{
		public HvacSwitchLegControllerData(IDomainObject domainObject) : base(domainObject) { }
	}
}
