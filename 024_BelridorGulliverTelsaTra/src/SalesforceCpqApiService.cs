/*
 * Sends sales-quote requests to one Salesforce CPQ route, RelativePath under
 * ApiConstants.SalesforceBaseUrl. A reader or loader query parameter tells the operations apart,
 * except saving, which puts a saver type in the POST body instead. Reading uses GET, while adding
 * products, validating and calculating use PATCH with the payload wrapped in
 * SalesforceCpqPatchRequestDto. Every request runs as a delegate handed to the token refresher,
 * with headers from GetRequestHeaders, and the returned string is parsed with Newtonsoft.Json. The
 * raw text from AddProducts, wrapped in SalesforceCpqAddProductsResponse, is the input that
 * ValidateQuote and SaveQuote take.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonServices.TokenRefresher;
using Microsoft.AspNetCore.WebUtilities;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// API service for the  Salesforce Cloud Price Quote service.
/// </summary>
public class SalesforceCpqApiService(IRestClientProvider restClient, ITokenRefresher tokenRefresher)
    : APIServiceBase(restClient, tokenRefresher), ISalesforceCpqApiService
{
    /// <summary>
    /// The relative path to the CPQ service.
    /// </summary>
    internal const string RelativePath = "/services/apexrest/SBQQ/ServiceRouter";


    /// <summary>
    /// Reads the quote that the given quote identifier specifies.
    /// </summary>
    /// <param name="quoteIdentifier">
    /// A specifier for a quote, obtained from <see cref="SalesforceCpqQuoteModelDto.QuoteHref"/>.
    /// </param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SalesforceCpqQuoteModelDto> ReadQuote(string? quoteIdentifier, CancellationToken cancellationToken)
    {
        // The reader key selects the read operation and uid carries the caller's identifier, so
        // uid "Q1" gives a URL ending in "?reader=SBQQ.QuoteAPI.QuoteReader&uid=Q1". The
        // null-forgiving operator only silences the compiler, so a null identifier is not checked
        // here.
        var queryParams = new Dictionary<string, string>
        {
            { "reader", "SBQQ.QuoteAPI.QuoteReader" },
            { "uid", quoteIdentifier! }
        };
        string requestUrl = BuildPath(RelativePath, queryParams);

        // The request is wrapped in a lambda so the token refresher decides when it runs, and the
        // string body it returns is then deserialized into the quote model.
        return JsonConvert.DeserializeObject<SalesforceCpqQuoteModelDto>(
            await tokenRefresher.RefreshTokenHelperAsync(
                () => restClient.GetAsync<string>(requestUrl, GetRequestHeaders(), cancellationToken))
        )!;
    }

    /// <summary>
    /// Adds the Products on a quote.
    /// </summary>
    /// <param name="requestContent"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SalesforceCpqAddProductsResponse> AddProducts(SalesforceCpqAddProductsRequestDto? requestContent,
        CancellationToken cancellationToken)
    {
        var queryParams = new Dictionary<string, string>
        {
            { "loader", "SBQQ.QuoteAPI.QuoteProductAdder" }
        };
        string requestUrl = BuildPath(RelativePath, queryParams);

        var requestBody = new SalesforceCpqPatchRequestDto(requestContent!);
        // The response body is not parsed here: its raw text is kept in
        // SalesforceCpqAddProductsResponse, which is the type ValidateQuote and SaveQuote accept.
        return new SalesforceCpqAddProductsResponse(await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PatchAsync<SalesforceCpqPatchRequestDto, string>(requestUrl, requestBody, GetRequestHeaders(),
                cancellationToken)));
    }

    /// <summary>
    /// Validates the Quote post operation of the Add Product.
    /// </summary>
    /// <param name="requestContent"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<List<string>> ValidateQuote(SalesforceCpqAddProductsResponse requestContent,
        CancellationToken cancellationToken)
    {
        var queryParams = new Dictionary<string, string>
        {
            { "loader", "QuoteAPI.QuoteValidator" }
        };
        string requestUrl = BuildPath(RelativePath, queryParams);

        var requestBody = new SalesforceCpqPatchRequestDto(requestContent);
        var success = await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PatchAsync<SalesforceCpqPatchRequestDto, string>(requestUrl, requestBody, GetRequestHeaders(),
                cancellationToken));

        // The body is expected to be a JSON array of strings, and an empty array gives an empty
        // list.
        return JsonConvert.DeserializeObject<List<string>>(success)!;
    }

    /// <summary>
    /// Calculates the quote.
    /// </summary>
    /// <param name="request"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SalesforceCpqQuoteModelDto> CalculateQuote(SalesforceCpqCalculateQuoteRequestDto request,
        CancellationToken cancellationToken)
    {
        var queryParams = new Dictionary<string, string>
        {
            { "loader", "QuoteAPI.QuoteCalculator" }
        };
        string requestUrl = BuildPath(RelativePath, queryParams);

        var requestBody = new SalesforceCpqPatchRequestDto(request);
        var calculatedQuote = await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PatchAsync<SalesforceCpqPatchRequestDto, string>(requestUrl, requestBody, GetRequestHeaders(),
                cancellationToken));

        return JsonConvert.DeserializeObject<SalesforceCpqQuoteModelDto>(calculatedQuote)!;
    }

    /// <summary>
    /// Saves the quote.
    /// </summary>
    /// <param name="quote"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SalesforceCpqQuoteModelDto> SaveQuote(SalesforceCpqAddProductsResponse quote,
        CancellationToken cancellationToken)
    {
        // Saving carries no query string: the saver type travels inside the POST body, and the URL
        // is the bare base plus RelativePath.
        var requestContent = new SalesforceCpqPostRequestDto(SalesforceCpqSaverType.SaveQuote, quote);
        var savedQuote = await tokenRefresher.RefreshTokenHelperAsync(
            () => restClient.PostAsync<SalesforceCpqPostRequestDto, string>(
                $"{ApiConstants.SalesforceBaseUrl}{RelativePath}",
                requestContent,
                GetRequestHeaders(),
                cancellationToken
            ));

        return JsonConvert.DeserializeObject<SalesforceCpqQuoteModelDto>(savedQuote)!;
    }


    private string BuildPath(string relativePath, Dictionary<string, string> queryParams)
    {
        // AddQueryString appends the pairs after a ? and joins them with &, URL-encoding keys and
        // values, so the single loader key used by CalculateQuote gives a URL ending in
        // "?loader=QuoteAPI.QuoteCalculator".
        return QueryHelpers.AddQueryString(ApiConstants.SalesforceBaseUrl + relativePath, queryParams);
    }
}
