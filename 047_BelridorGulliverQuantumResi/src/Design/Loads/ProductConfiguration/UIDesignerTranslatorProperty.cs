/*
 * A designer translator property that also carries a description shown to the user.
 */
using Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator;

namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;

public record UIDesignerTranslatorProperty : DesignerTranslatorProperty
{
    public required string UIDescription { get; init; }
}
