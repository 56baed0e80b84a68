/*
 * Holds a breaker panel configuration as a value made of breaker type, breaker size and feed type,
 * and formats it as localized text. When the feed type is FeedThrough, ToString returns only the
 * localized feed-through text; otherwise it joins the three localized parts. Equals compares all
 * three parts and treats DependencyProperty.UnsetValue, which WPF bindings can pass, as unequal.
 * PanelBreakerTypeExtensionMethods supplies the breaker-type wording that ToString uses and a
 * one-letter abbreviation.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    using System.Windows;
    using Belridor.Gulliver.Infrastructure.I18N;

    public struct BreakerSizeBreakerTypeAndFeedType
    {
        public PanelBreakerType PanelBreakerType { get; set; }
        public BreakerSizeTypes BreakerSize { get; set; }
        public PowerPanelFeedType PanelFeedType { get; set; }

        public BreakerSizeBreakerTypeAndFeedType(PanelBreakerType breakerType, BreakerSizeTypes breakerSize, PowerPanelFeedType feedType)
        {
            this.PanelBreakerType = breakerType;
            this.BreakerSize = breakerSize;
            this.PanelFeedType = feedType;
        }

        public override string ToString()
        {
            string breakerTypeString = this.PanelBreakerType.GetDescription();
            string breakerSizeString = BelridorEnum.GetValueString(this.BreakerSize, typeof(I18NInformationAttribute));
            // The feed type uses its short localized value when one exists, so its text can differ
            // in form from the other two parts.
            string panelFeedTypeString = BelridorEnum.GetValueString(this.PanelFeedType, TextFlavor.TryLoadShortValue, typeof(I18NInformationAttribute));
            string combinedString = string.Empty;

            if (this.PanelFeedType == PowerPanelFeedType.FeedThrough)
            {
                combinedString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FeedThrough);
            }
            else
            {
                // Parts A, B and C give "A B, C".
                combinedString = string.Format("{0} {1}, {2}", breakerTypeString, breakerSizeString, panelFeedTypeString);
            }

            return combinedString;
        }

        public override bool Equals(object obj)
        {
            bool bIsEqual = false;

            if (obj != DependencyProperty.UnsetValue)
            {
                if (obj is BreakerSizeBreakerTypeAndFeedType)
                {
                    BreakerSizeBreakerTypeAndFeedType otherObj = (BreakerSizeBreakerTypeAndFeedType)obj;

                    // All three fields must match; a null object or any other type leaves the
                    // result false.
                    bIsEqual = this.PanelBreakerType == otherObj.PanelBreakerType &&
                        this.BreakerSize == otherObj.BreakerSize &&
                        this.PanelFeedType == otherObj.PanelFeedType;
                }
            }

            return bIsEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public static class PanelBreakerTypeExtensionMethods
    {
        public static string GetDescription(this PanelBreakerType panelBreakerType)
        {
            string description;
            // SHMB gets a dedicated shunt-breaker string instead of its enum attribute text.
            if (panelBreakerType == PanelBreakerType.SHMB)
            {
                description = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShuntBreaker);

            }
            else
            {
                description = BelridorEnum.GetValueString(panelBreakerType, typeof(I18NInformationAttribute));
            }

            return description;
        }

        public static string GetAbbreviation(this PanelBreakerType panelBreakerType)
        {
            string abbreviation = "";

            // MCB and SHMB both give "B", RCBO gives "R", and every other type returns the empty
            // string.
            switch (panelBreakerType)
            {

                case PanelBreakerType.MCB:
                case PanelBreakerType.SHMB:
                    abbreviation = "B";
                    break;

                case PanelBreakerType.RCBO:
                    abbreviation = "R";
                    break;
            }

            return abbreviation;
        }
    }
}
