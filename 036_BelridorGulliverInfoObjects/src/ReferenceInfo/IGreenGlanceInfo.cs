/*
 * Returns all CurrencyInfo objects in a ReferenceLazyLoadReadOnlyCollection parameterised by uint
 * and ReferenceInfoObjectType.
 */
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    public interface IGreenGlanceInfo
    {
        ReferenceLazyLoadReadOnlyCollection<uint, ReferenceInfoObjectType, CurrencyInfo> GetAllCurrencyInfos();
    }
}
