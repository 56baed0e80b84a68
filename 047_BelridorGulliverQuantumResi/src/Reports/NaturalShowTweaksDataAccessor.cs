/*
 * Tweaks report data accessor whose Name is a localized sunrise and sunset overview phrase, built
 * once in the constructor.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class NaturalShowTweaksDataAccessor : HomeOwnerTweaksBaseDataAccessor
    {
        public NaturalShowTweaksDataAccessor()
        {
            // Products that support the day and night natural show mode get that wording inside
            // the phrase; all other products get the plain natural show wording.
            var dayNightNaturalShowModeType = GulliverConfiguration.Instance.ProductType.SupportsDayNightNaturalShowMode() ?
                                                  I18NStringKey.EnlishString_DayNightNatualShow : I18NStringKey.EnglishString_NaturalShow;
            var naturalShowText = VisualIdManager.GetManager().GetString(dayNightNaturalShowModeType);
            Name = VisualIdManager.GetManager().GetString(I18NStringKey.TweaksRpt_NaturalShow_Sunrise_Sunset_Overview, naturalShowText);
        }

        public override string Name { get; }
    }
}
