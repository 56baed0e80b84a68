/*
 * Rejects every sensor item without touching the project: it builds an unsupported-product
 * message, logs it with the Sensor selection type and reports it to the handler as
 * DeviceImportFailure.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImport.MyProjectsMerger.Enum;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;

[BelridorLoggingAttribute]
public class MyProjectsSensorImport : MyProjectsBaseImport
{
    private static Microsoft.Extensions.Logging.ILogger<MyProjectsSensorImport> Log => BelridorLogging<MyProjectsSensorImport>.Log;

    internal static bool DoSensorImport(UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        var errorMsg = MyProjectsImportEventMarshaller.GetProductImportUnsupportedErrorMsg(itemDto);
        Log.LogInformation("{DropMsg} - modelInfoSelectionType: Sensor", errorMsg);
        eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportFailure, errorMsg);
        // Always false, because the item's contents affect only the message text and never the
        // outcome.
        return false;
    }
}
