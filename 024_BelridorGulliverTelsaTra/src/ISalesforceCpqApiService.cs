/*
 * Drives a Salesforce CPQ quote through reading, adding products, validating, recalculating and
 * saving. AddProducts returns a SalesforceCpqAddProductsResponse, and that same type is the input
 * to ValidateQuote and SaveQuote, so the added-products result can be passed straight on to those
 * steps.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// ValidateQuote reports problems as a list of strings, while ReadQuote, CalculateQuote and
/// SaveQuote return a nullable quote model that callers must null-check.
/// </summary>
public interface ISalesforceCpqApiService
{
    /// <summary>
    /// Calls Salesforce CPQ to retrieve quote model from a quoteId
    /// </summary>
    /// <returns>SalesforceCpqQuoteModelDto</returns>
    Task<SalesforceCpqQuoteModelDto?> ReadQuote(string quoteIdentifier, CancellationToken cancellationToken);

    /// <summary>
    /// Calls Salesforce CPQ to add product list to quote
    /// </summary>
    /// <returns>JSON object with content of json:api quote, or error information</returns>
    Task<SalesforceCpqAddProductsResponse> AddProducts(SalesforceCpqAddProductsRequestDto requestContent, CancellationToken cancellationToken);

    /// <summary>
    /// Calls Salesforce CPQ to validate input quote model and returns a list of validation errors if any
    /// </summary>
    Task<List<string>> ValidateQuote(SalesforceCpqAddProductsResponse requestContent, CancellationToken cancellationToken);

    /// <summary>
    /// Calls Salesforce CPQ to recalculate quote price
    /// </summary>
    Task<SalesforceCpqQuoteModelDto?> CalculateQuote(SalesforceCpqCalculateQuoteRequestDto request, CancellationToken cancellationToken);

    /// <summary>
    /// Calls Salesforce CPQ to Save updated quote
    /// </summary>
    Task<SalesforceCpqQuoteModelDto?> SaveQuote(SalesforceCpqAddProductsResponse quote, CancellationToken cancellationToken);
}
