/*
 * Shapes the reply to a quote creation: the quote's id and link, plus messages that can point to a
 * product line with its quantity and line-item link. Every property is nullable, and no JSON names
 * are set, so serializers use the property names as written.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra.Dto.Quote;

[Serializable]
public class CreateQuoteResponse
{
    public string? QuoteId { get; set; }
    public string? QuoteUrl { get; set; }
    public List<CreateQuoteResponseMessage>? Messages { get; set; }
}

[Serializable]
public class CreateQuoteResponseMessage
{
    public MessageCode? MessageCode { get; set; }
    public string? UserMessage { get; set; }
    public string? InternalMessage { get; set; }
    public ProductIdentifier? Product { get; set; }
    public int? Quantity { get; set; }
    public string? LineItemUrl { get; set; }

    [Serializable]
    public class ProductIdentifier
    {
        public string? ModelNumber { get; set; }
        public string? ExternalProductId { get; set; }
        public string? LineItemIdentifier { get; set; }
    }
}
