/*
 * Decides which warm-dim curves can be offered. IsEnabled ties the OblaniaDefault and
 * GenericDaylight curves to the control type and product type and allows every other curve.
 * RequiredFeatureFlag and CountryListAndRaniaFlags list the feature flags a curve needs, adding
 * the Rania flag for Rania curve groups.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public static class WarmDimCurveNameExtensions
    {
        public static bool IsEnabled(this WarmDimCurveName warmDimCurveName, ControlType controlType)
        {
            switch (warmDimCurveName)
            {
                case WarmDimCurveName.OblaniaDefault:
                    return controlType == ControlType.Oblania;

                case WarmDimCurveName.GenericDaylight:
                    // GenericDaylight is allowed for every non-Oblania control type. For Oblania it is
                    // allowed only when the configured product type passes IsQuantumOrHomeworks.
                    return controlType != ControlType.Oblania || GulliverConfiguration.Instance.ProductType.IsQuantumOrHomeworks();

                default:
                    return true;
            }
            
        }

        public static FeatureFlagType RequiredFeatureFlag(this WarmDimCurveName warmDimCurveName)
        {
            switch (warmDimCurveName)
            {
                case WarmDimCurveName.Cinema2000:
                case WarmDimCurveName.ER40:
                case WarmDimCurveName.GE40W:
                case WarmDimCurveName.Tempest40T12:
                    // All four of these curves share one flag, so enabling it makes them available
                    // together.
                    return FeatureFlagType.Cpi_Tempest_40T12;

                default:
                    return FeatureFlagType.NotDefined;
            }
        }

        public static IEnumerable<FeatureFlagType> CountryListAndRaniaFlags(this WarmDimCurveName warmDimCurveName, WarmDimCurveGroupType warmDimCurveGroupType)
        {
            var specificWarmDimCurveFlag = warmDimCurveName.RequiredFeatureFlag();
            
            // A curve that needs no flag yields an empty sequence even for a Rania group, so the
            // Rania flag is never requested on its own.
            if (specificWarmDimCurveFlag == FeatureFlagType.NotDefined)
            {
                yield break; // No flags
            }

            // The curve's own flag always comes first. For a Rania group the sequence is then that
            // flag followed by PowerMobile_Rania_Support. Being an iterator, none of this runs
            // until the result is enumerated.
            yield return specificWarmDimCurveFlag;

            if (warmDimCurveGroupType == WarmDimCurveGroupType.Rania)
            {
                yield return FeatureFlagType.PowerMobile_Rania_Support;
            }
        }
    }
}
