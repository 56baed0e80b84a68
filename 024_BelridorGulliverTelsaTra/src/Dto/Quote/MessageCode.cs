/*
 * Quote message codes, read and written through BelridorStringEnumConverter, which receives
 * UNKNOWN_MESSAGE as its argument.
 */
using Belridor.Gulliver.CommonServices;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra.Dto.Quote;

[JsonConverter(typeof(BelridorStringEnumConverter), MessageCode.UNKNOWN_MESSAGE)]
public enum MessageCode
{
    /// <summary>
    /// First member with value 0, so it is also default(MessageCode).
    /// </summary>
    UNKNOWN_MESSAGE,
    RULE_VIOLATION,
    UNSUPPORTED_MODEL_NUMBER,
    REQUEST_ERROR,
    SERVER_ERROR,
    EMPTY_QUOTE,
    PLACEHOLDER_ADDED,
    UNSUPPORTED_CONFIGURED_LINE,
    // named by 047 (the quotes and the cloud quote data), written here; numbers not in the first commit
    CatalogNumberMismatchWithSierraStyleCode = 8,
    EvaluationEngineFailure = 9,
    InvalidProjectToolProduct = 10,
    RequestedProductNotAvailableOnSierraStyle = 11,
    SapCallFailed = 12,
    UnexpectedResultFromEvaluationEngine = 13
}
