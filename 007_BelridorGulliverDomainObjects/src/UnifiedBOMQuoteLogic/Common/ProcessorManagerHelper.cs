/*
 * Maps a model to its report control category and replaces a category that the processing context
 * excludes with 0.
 */
namespace Belridor.Gulliver.DomainObjects.UnifiedBOMQuoteLogic.Common
{
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Microsoft.Extensions.Logging;

    internal static class ProcessorManagerHelper
    {
        internal static ReportControlCategoryTypeOptions GetControlCategory(InfoObjects.ModelInfo.ModelInfo modelInfo, ProcessingContext processingContext)
        {
            var controlCategory = Belridor.Gulliver.InfoObjects.ModelInfo.BomControlCategoryFamilyTypesMapInfo.GetControlCategory(modelInfo);
            // Because ?? binds tighter than ?:, a null context or a null map keeps the category,
            // and only a map that lacks the key yields 0.
            return processingContext?.ControlCategoryToFamilyType?.ContainsKey(controlCategory) ?? true
                   ? controlCategory
                   : 0;
        }
    }
}
