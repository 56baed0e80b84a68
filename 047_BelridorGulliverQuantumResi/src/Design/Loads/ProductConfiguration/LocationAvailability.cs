/*
 * Where a model option of the product configurator is sold: at home only, or internationally too.
 */
namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;

public enum LocationAvailability
{
    Domestic,
    International
}
