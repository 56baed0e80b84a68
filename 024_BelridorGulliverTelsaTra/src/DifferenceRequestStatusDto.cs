/*
 * Status of an asynchronous difference request, adding its id and the resulting BOM differences.
 */
using Belridor.Gulliver.CommonServices;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    public class DifferenceRequestStatusDto : AsyncRequestBaseDto
    {
        public Guid Id { get; set; }
        public List<BOMDifferenceDto> BOMDifferences { get; set; }
    }
}
