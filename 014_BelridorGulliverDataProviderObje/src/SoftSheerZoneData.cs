/*
 * Reuses every shade-zone field from ShadeZoneData and changes only the reported control type,
 * which is the fixed SoftSheer value for every instance.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using ZonableControllerDataControlType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Contains data specific to a SoftSheerZone
    /// </summary>
    public class SoftSheerZoneData : ShadeZoneData
    {
        #region Constructor

        public SoftSheerZoneData(IDomainObject domainObject)
            : base(domainObject)
        {
        }
        #endregion

        public override long ControlType => (int)ZonableControllerDataControlType.SoftSheer;
    }
}
