/*
 * Carries the inputs for one difference request: source design option, target revision with its
 * change order revisions, target design option Id, and area filters applied to the result.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Quotes.QTT;

[BelridorLogging]
public struct DifferenceRequestDataParameters
{
    public DesignOptionDto DesignOptionDto { get; set; }
    public int RevisionRID { get; set; }
    public RevisionType RevisionType { get; set; }
    /// <summary>
    /// Guid.Empty skips both the target design option fetch and line-item category registration.
    /// </summary>
    public Guid TargetDesignOptionId { get; set; }
    public List<int> ChangeOrderRevisionIds { get; set; }
    
    public DesignOptionQuoteFilters FilterDtos { get; set; }

    private static ILogger<DifferenceRequestDataParameters> Log => BelridorLogging<DifferenceRequestDataParameters>.Log;
}
