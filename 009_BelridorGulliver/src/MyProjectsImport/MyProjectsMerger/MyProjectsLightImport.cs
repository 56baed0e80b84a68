/*
 * Imports one light item into a project area, either creating a new lamp or updating the lamp
 * already linked to the item's UID. DoLightImport sends a start event and looks the lamp up across
 * the whole project. It then hands off to AddNewLight or HandleExistingLight and ends with exactly
 * one success or failure event. HandleExistingLight brings the lamp's fixture type, parent area
 * and stored metadata in line with the item, while AddNewLight creates the lamp and links it to
 * the UID.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImport.MyProjectsMerger.Enum;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;

[BelridorLoggingAttribute]
internal class MyProjectsLightImport : MyProjectsBaseImport
{
    /// <summary>
    /// Resolved on each access from the shared BelridorLogging instance for this type.
    /// </summary>
    private static Microsoft.Extensions.Logging.ILogger<MyProjectsLightImport> Log => BelridorLogging<MyProjectsLightImport>.Log;

    internal static void DoLightImport(Project project, Area area, SmartLampFixtureType fixtureType, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        var importMsg = MyProjectsImportEventMarshaller.GetImportSingleProductStartMsg(itemDto, area);

        Log.LogInformation(importMsg);
        eventHandler(MyProjectsImportManagement.Enum.ImportMessageType.Ok, importMsg);

        var lampGuid = ParseGuid(itemDto.UID);

        // The search covers every smart lamp under the root area, not just the target area, so an
        // item already imported into another area is found and moved rather than created twice.
        SmartLampBase lamp = project.GetRootArea().GetAllSmartLamps().FirstOrDefault(smartLamp => smartLamp.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == lampGuid);
        bool isNewLamp = lamp == null;

        try
        {
            if (lamp == null)
            {
                lamp = AddNewLight(area, fixtureType, lampGuid, itemDto);
            }
            else
            {
                HandleExistingLight(lamp, area, fixtureType, itemDto, eventHandler);
            }

            // AddNewLight returns null instead of throwing when creation fails, so that case ends
            // up in the failure branch here, and a lamp without SmartLampInfo is treated the same
            // way.
            if (lamp?.SmartLampInfo != null)
            {
                // The item's name goes on the lamp's associated zone, not on the lamp itself.
                SetItemName(lamp.GetAssociatedZone(), itemDto.Name);
                var importSingleLightSuccessMsg = MyProjectsImportEventMarshaller.GetImportSingleLightSuccessMsg(itemDto, lamp, area);

                Log.LogInformation(importSingleLightSuccessMsg);
                eventHandler(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportSuccess,
                importSingleLightSuccessMsg);
            }
            else
            {
                Log.LogInformation("Unable to add new MyProjects light {Name} to area {GraphicalPath} due to null lamp or SmartLampInfo", itemDto.Name, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);

                eventHandler(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            var importSingleLightFailedMsg = "Unable to add new MyProjects light " + itemDto.Name +
                                       " to area " + area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator +
                                       " due to exception " + ex.Message;

            Log.LogInformation(importSingleLightFailedMsg);

            // Deletes the lamp only if it was created by this import; a lamp found in the
            // project is kept.
            if (isNewLamp)
            {
                lamp?.Delete();
            }
            eventHandler(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
        }
    }

    private static void HandleExistingLight(SmartLampBase lamp, Area area, SmartLampFixtureType fixtureType, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        Log.LogInformation("Found existing light {Lamp} to update with dto {DtoName} in project using model # {ModelNumber}",
            lamp.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, 
            itemDto.Name, 
            lamp.SmartLampInfo.ModelInfo.BelridorModelNumberBase);

        // A write and an Ok event happen only when the fixture type differs, and a matching type
        // is left untouched.
        if (lamp.SmartLampInfo.FixtureProductType != fixtureType)
        {
            var oldFixtureType = lamp.SmartLampInfo.FixtureProductType;

            Log.LogInformation(
                "Modifying current smart lamp fixture type from {OldFixtureType} to {NewFixtureType}",
                oldFixtureType, fixtureType);

            // The new type is written to the assigned fixture through SetProperty by property
            // name; SmartLampInfo is only read for the comparison.
            lamp.AssignedFixture.SetProperty(nameof(Fixture.FixtureProductType), fixtureType);

            eventHandler(MyProjectsImportManagement.Enum.ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetLightFixtureTypeChangeSuccessMsg(itemDto, oldFixtureType, fixtureType));
        }

        // This is a reference comparison, so a lamp under any other parent object is moved into
        // the target area. MoveSmartLamp takes the concrete SmartLamp, so the cast throws
        // InvalidCastException for other SmartLampBase kinds, and DoLightImport's catch reports
        // it.
        if (lamp.BelridorParent != area)
        {
            var oldArea = (Area)lamp.BelridorParent;
            area.MoveSmartLamp((SmartLamp)lamp);

            eventHandler(MyProjectsImportManagement.Enum.ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetProductMoveSuccessMsg(itemDto, oldArea, area));
        }

        // Runs on every update, even when neither the fixture type nor the area changed.
        lamp.GetMyProjectItemsToDomainObjectMap().UpdateMetaData(ParseGuid(itemDto.UID), itemDto.ModelNumber);
    }

    /// <summary>
    /// Returns the new lamp. If AddNewSmartLamp or the ID link throws, it logs, deletes any partly
    /// created lamp and returns null, so callers check for null rather than catching.
    /// </summary>
    private static SmartLamp AddNewLight(Area area, SmartLampFixtureType fixtureType, Guid lampGuid, UnitItemInstanceDto itemDto)
    {
        SmartLamp lamp = null;
        try
        {
            lamp = area.AddNewSmartLamp(fixtureType);
            lamp.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(lampGuid, itemDto.ModelNumber);
            return lamp;
        }
        catch (Exception e)
        {
            Log.LogError(e, "Unable to create new smart lamp due to exception {ExceptionMessage}", e.Message);
            lamp?.Delete();
        }

        return null;
    }
}
