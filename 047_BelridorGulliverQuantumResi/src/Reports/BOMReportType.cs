/*
 * Whether a row of the bill of materials' category tree is a model number or a category group.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// What a row of the bill of materials' category tree is.
    /// </summary>
    public enum BOMReportType
    {
        Item,
        ItemGroup
    }
}
