/*
 * Holds the name, template and multiplier details of one report area. Calling UpdateAreaDetails
 * again appends the new display name after a comma, while the template text and multiplier are
 * replaced by those of the latest item.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class AreaDetailInfo
    {
        public string AreaDisplayName { get; private set; }

        public string TemplateName { get; private set; }

        public int MultiplierCount { get; private set; }

        public AreaDetailInfo(AreaControlIntentItem areaControlIntentItem)
        {
            UpdateAreaDetails(areaControlIntentItem);
        }

        public void UpdateAreaDetails(AreaControlIntentItem areaControlIntentItem)
        {
            if (!string.IsNullOrEmpty(this.AreaDisplayName))
            {
                this.AreaDisplayName += ", ";
            }
            this.AreaDisplayName += areaControlIntentItem.DisplayName;
            this.TemplateName = areaControlIntentItem.AreaTemplateName;
            this.MultiplierCount = areaControlIntentItem.MultiplierCount;
            // When the multiplier is above zero, localized multiplier text in parentheses is
            // appended. For example, with a count of 3 the text becomes the template name followed
            // by that text in parentheses.
            if (this.MultiplierCount > 0)
            {
                this.TemplateName = string.Format("{0} ({1})", this.TemplateName, VisualIdManager.GetManager().GetString(I18NStringKey.DMReport_PrintArea_MultiplierNumber, this.MultiplierCount));
            }
        }
    }
}
