/*
 * Returns a DimmingRangeType's display text through BelridorEnum.GetValueString, callable as an
 * extension method.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public static class DimmingRangeTypeExtension
    {
        public static string GetString(this DimmingRangeType dimmingRangeType)
        {
            return BelridorEnum.GetValueString(dimmingRangeType);
        }
    }
}
