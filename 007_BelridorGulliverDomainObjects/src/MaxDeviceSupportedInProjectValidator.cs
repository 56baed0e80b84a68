/*
 * Enforces a device-count limit on links, only in the simulator product type. Two integer limits
 * are read from a feature flag: a general device limit and a time-clock limit. It then counts the
 * non-owner nodes already on matching links across all processor systems. If adding the requested
 * count would exceed the applicable limit, a pre-validation exception is thrown.
 */
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects {
    /// <summary>
    /// Holds business logic to validate the number of devices are supported in Breadboard
    /// </summary>

    public class MaxDeviceSupportedInProjectValidator {

        /// <summary>
        /// Validates the number of devices are supported in Breadboard
        /// </summary>
        /// <param name="compatibleLinkType"></param>
        /// <param name="linkRequiredCount"></param>
        /// <exception cref="PreValidationException"></exception>

        public void ValidateSystemLevelDeviceLimit(IEnumerable<LinkType> compatibleLinkType, int linkRequiredCount) {
            // Other product types return without any check.
            if (GulliverConfiguration.Instance.ProductType == ProductType.BreadBoardLightSim) {
                var featureFlagValues = FeatureFlagUtilities.GetValues(FeatureFlagType.ConnectLightSimLinkCapability.GetFeatureFlagValue())?.ToArray();

                // The flag must give exactly two integers, the device limit first and the
                // time-clock limit second. A missing flag, a different count or non-numeric text
                // skips the check entirely.
                if (featureFlagValues != null && featureFlagValues.Length == 2 && int.TryParse(featureFlagValues[0], out int deviceCount) && int.TryParse(featureFlagValues[1], out int timeClockDeviceCount)) {
                    int totalOccupiedLinkCount = GetTotalOccupiedLinkCount(compatibleLinkType);

                    // Only the first link type decides which limit applies, and First throws on an
                    // empty sequence.
                    bool isCcaLink = compatibleLinkType.First().IsCcaLinkConnection();
                    int limitCount = isCcaLink ? timeClockDeviceCount : deviceCount;

                    // For example, with a limit of 10 and 8 occupied, requesting 3 gives 11 and
                    // throws, while requesting 2 gives exactly 10 and passes.
                    if (totalOccupiedLinkCount + linkRequiredCount > limitCount) {

                        string resourceString = isCcaLink ? VisualIdManager.GetManager().GetString(I18NStringKey.ClockLinkCount, []) : VisualIdManager.GetManager().GetString(I18NStringKey.DeviceLinkCount, []);
                        string className = isCcaLink ? VisualIdManager.GetManager().GetString(I18NStringKey.ClockLinkCount, []) : VisualIdManager.GetManager().GetString(I18NStringKey.DeviceLinkCount, []);
                        // The message receives the link label, the limit reached and the class
                        // label.
                        throw new PreValidationException(I18NStringKey.errorMaxDeviceOrLinkExceeded, BusinessRulesErrorCodeEnum.MaximumDeviceLimitExceeded, [resourceString, limitCount, className]);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the total occupied link count
        /// </summary>
        /// <param name="linkType"></param>
        /// <returns></returns>
        private int GetTotalOccupiedLinkCount(IEnumerable<LinkType> linkType) {
            // Collects every link on every assigned processor. When there are no processor
            // systems, this is null and the count stays 0.
            var totalLinkCount = Project.Fetch().AllProcessorSystems?
               .SelectMany(processorSystem => processorSystem.GetAssignedProcessors())
               .ToList()
               ?.SelectMany(x => x.GetLinksAssignedTo());
            int count = 0;
            totalLinkCount?.ForEach(link => {
                link.GetAssignedLinkNodes().ForEach(node => {
                    // Link-owner nodes are never counted. Only nodes whose link type is in the
                    // given set add to the total.
                    if (!node.LinkNodeInfo.IsLinkOwner && linkType.Contains(node.LinkType)) {
                        count++;
                    }
                });
            });
            return count;
        }
    }
}
