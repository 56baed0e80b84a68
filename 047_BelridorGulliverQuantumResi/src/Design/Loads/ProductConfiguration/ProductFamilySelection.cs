namespace Belridor.Gulliver.QuantumResi.Design.Loads.ProductConfiguration;

/// <summary>
/// The product family picked in the product configurator's family dropdown
/// (see <see cref="ProductConfigurationUserRequestHandler"/>).
/// <paramref name="ConfigurableProductId"/> identifies the family's configurable product;
/// <paramref name="AuthProfile"/> selects the profile that
/// <see cref="ProductConfiguratorConfigProvider"/> uses to get the access token.
/// </summary>
public sealed record ProductFamilySelection(
    string ConfigurableProductId,
    string SalesforceEnvironment,
    string Name,
    string MfeUrl,
    string AuthProfile);
