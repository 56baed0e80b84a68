/*
 * Pairs a FloorPlanFadedOptionType key with a display description and a numeric value. The
 * constructor sets all three, and all remain writable afterwards.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports;

public class FloorPlanFadedOptionInfo
{
    public FloorPlanFadedOptionInfo(FloorPlanFadedOptionType enumValue, string description, double value)
    {
        this.Key = enumValue;

        this.Description = description;

        this.Value = value;
    }
    public FloorPlanFadedOptionType Key { get; set; }
    public string Description { get; set; }
    public double Value { get; set; }
}
