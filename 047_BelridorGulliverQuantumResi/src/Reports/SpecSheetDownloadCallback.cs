/*
 * Bundles two public Action fields, one for a completed and one for a failed spec-sheet download,
 * together with a static logger property for the class.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.QuantumResi.Reports;

[BelridorLogging]
public class SpecSheetDownloadCallback
{
    public Action SpecSheetDownloadCompleteCallback;
    public Action SpecSheetDownloadFailCallback;
    private static ILogger<SpecSheetDownloadCallback> Log => BelridorLogging<SpecSheetDownloadCallback>.Log;
}
