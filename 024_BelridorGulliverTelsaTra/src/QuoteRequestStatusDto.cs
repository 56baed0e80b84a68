/*
 * Status of an asynchronous quote request, adding its id and the quote details.
 */
using Belridor.Gulliver.CommonServices;
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public class QuoteRequestStatusDto : AsyncRequestBaseDto
    {
        public Guid Id { get; set; }
        public QuoteDetailsDto QuoteDetails { get; set; }
    }
}
