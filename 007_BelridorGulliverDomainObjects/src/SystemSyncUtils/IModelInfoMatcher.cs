/*
 * Contract for turning cloud device data into catalog model information. MatchExact needs only a
 * model number, while MatchConfiguredProduct works from a logical device together with its product
 * translation response, so a caller holding both can match on more than the model string.
 */
using Belridor.Gulliver.TelsaTra.Dto;
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;

namespace Belridor.Gulliver.DomainObjects.SystemSyncUtils
{
    public interface IModelInfoMatcher
    {
        /// <summary>
        /// Returns matched or unknown (empty) model info based on exact model number match
        /// </summary>
        /// <param name="modelNumber"></param>
        /// <returns>MatchedModelInfo</returns>
        MatchedModelInfo MatchExact(string modelNumber);
        /// <summary>
        /// Returns matched or unknown (empty) model info based on claimed, configured and claimed status as well as part number and color
        /// </summary>
        /// <param name="device"></param>
        /// <param name="response"></param>
        /// <returns>MatchedModelInfo</returns>
        MatchedModelInfo MatchConfiguredProduct(NdtLogicalDeviceDto device, TranslateToDesignerResponse response);
    }
}
