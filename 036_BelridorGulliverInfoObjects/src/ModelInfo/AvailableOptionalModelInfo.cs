/*
 * Record pairing an optional model's type and id with a sort order.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public record AvailableOptionalModelInfo(AvailableOptionalModelType AvailableOptionalModelType,
    uint AvailableOptionalModelInfoId, short SortOrder = 0);
