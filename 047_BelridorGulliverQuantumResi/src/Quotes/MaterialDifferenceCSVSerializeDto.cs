/*
 * One row of the material-difference CSV export. Each property is tagged with the column header it
 * is written under, and the released and change-order quantities also carry ExportIfNotNull.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Quotes;

public class MaterialDifferenceCSVSerializeDto
{
    [Exportable("Sr. No.")]
    public int SerialNumber { get; set; }

    [Exportable("Section/Location")]
    public string? Location { get; set; }

    [Exportable("Line Item")]
    public string? Category { get; set; }

    [Exportable("Model")]
    public string? TargetModelNumber { get; set; }

    [Exportable("Qty")]
    public int? TargetQuantity { get; set; }

    [Exportable("Released Qty")]
    [ExportIfNotNull]
    public int? TargetReleasedQty { get; set; }

    /// <summary>
    /// This header repeats the one on TargetModelNumber. Only declaration order tells the old model
    /// apart from the new one. Difference and ChangeOrderQty are strings, while the quantities are
    /// nullable ints.
    /// </summary>
    [Exportable("Model")]
    public string? SourceModelNumber { get; set; }

    [Exportable("New Qty")]
    public int? SourceQuantity { get; set; }

    [Exportable("Difference")]
    public string? Difference { get; set; }

    [Exportable("Change Order Qty")]
    [ExportIfNotNull]
    public string? ChangeOrderQty { get; set; }
}
