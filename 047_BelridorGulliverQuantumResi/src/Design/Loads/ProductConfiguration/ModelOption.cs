/*
 * A model number with its description and location availability.
 */
namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;

public record ModelOption(
    string ModelNumber,
    string Description,
    LocationAvailability LocationAvailability);
