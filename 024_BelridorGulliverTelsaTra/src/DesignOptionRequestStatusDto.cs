/*
 * Reports the state of an asynchronous design option request, including the target place, the
 * design option, any errors and the resulting quote URL.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CommonServices;

namespace Belridor.Gulliver.TelsaTra
{
    public class DesignOptionRequestStatusDto: AsyncRequestBaseDto
    {        
        public string? RequestId { get; set; }
        public Guid? PlaceId { get; set; }
        public Guid? DesignOptionId { get; set; }
        /// <summary>
        /// Stays null when nothing has been reported, so callers must check it before they
        /// enumerate.
        /// </summary>
        public List<DesignOptionRequestStatusErrorDto>? Errors { get; set; }
        public string? QuoteUrl { get; set;}
    }
}
