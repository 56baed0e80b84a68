/*
 * Extension methods on LoadType that read the project's boost factor for a type and check a colour
 * temperature against the type's physical low and high ends.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public static class LoadTypeExtensions
    {
        public static double GetLoadBoost(this LoadType loadType)
        {
            // The current project is fetched on every call, and 1.0 is returned when it has no
            // LoadTypeValues for this type.
            double boostFactorValue = 1d;
            Project project = Project.Fetch();
            LoadTypeValues ltv = project.GetLoadTypeValues(loadType);
            if (ltv != null)
                boostFactorValue = ltv.LoadBoost;

            return boostFactorValue;
        }

        public static bool IsCCTColorValid(this LoadType loadType, int newCCTColor)
        {
            // int.MinValue is accepted without any range check.
            if (newCCTColor == int.MinValue)
                return true;

            var hdPropCCTUpperRange = LoadTypeDefaultValues.GetPhysicalHighEnd(loadType);
            var hdPropCCTLowerRange = LoadTypeDefaultValues.GetPhysicalLowEnd(loadType);

            // Both limits are inclusive, and a null limit is not checked. With a high end of 6500,
            // 6500 passes and 6501 fails.
            if (hdPropCCTUpperRange != null && newCCTColor > hdPropCCTUpperRange)
                return false;

            if (hdPropCCTLowerRange != null && newCCTColor < hdPropCCTLowerRange)
                return false;
            return true;
        }
    }
}
