/*
 * Imports one project-store line item as an enclosure into a target area. DoEnclosureImport
 * searches every enclosure in the project for one whose store map holds the item's GUID. When none
 * is found, AddNewEnclosure creates one; when one is found, HandleExistingEnclosure may move it or
 * refuse a model change. Both paths then pass through HandleEnclosureUpdate, which renames the
 * enclosure, adds default loads only to new enclosures and records group ownership. Every stage
 * reports both to the class logger and to the supplied event handler.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.Enum;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImportExport.MyProjectsMerger;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;

[BelridorLogging]
internal class MyProjectsEnclosureImport : MyProjectsBaseImport
{
    /// <summary>
    /// Returns true only when an enclosure was created, or found and updated. When modelInfo or
    /// area is null it returns false without sending any message. In every other case a start
    /// message is sent before the lookup, followed by a success or failure event.
    /// </summary>
    internal static bool DoEnclosureImport(Project project,
        Area area,
        ModelInfo? modelInfo,
        UnitItemInstanceDto itemDto,
        MyProjectsEventUpdateHandler eventHandler)
    {
        if (modelInfo is not null && area is not null)
        {
            string msg = MyProjectsImportEventMarshaller
                .GetImportSingleProductStartMsg(itemDto, area);
            Log.LogInformation(msg);
            eventHandler(ImportMessageType.Ok, msg);


            Guid myProjectsItemGuid = ParseGuid(itemDto.UID);
            // Each enclosure's map is queried with the DTO's model number and the result is
            // compared with the parsed UID. FirstOrDefault keeps the first match, and null sends
            // the item down the creation path.
            Enclosure? enclosure = project
                .GetRootArea()
                .GetAllEnclosures()
                .FirstOrDefault(ec =>
                    ec.GetMyProjectItemsToDomainObjectMap()
                        .GetMyProjectObjectId(itemDto.ModelNumber) == myProjectsItemGuid);

            bool isNewEnclosure = false;

            try
            {
                if (enclosure is null)
                {
                    // Called with the enclosure object type only on the creation path, before the
                    // new enclosure takes this GUID.
                    InvalidateStaleMyProjectsGuid(project, myProjectsItemGuid, ObjectType.Enclosure);
                    enclosure = AddNewEnclosure(area, modelInfo, myProjectsItemGuid, itemDto);
                    isNewEnclosure = true;
                }
                else
                {
                    enclosure = HandleExistingEnclosure(enclosure, area, modelInfo, itemDto, myProjectsItemGuid, eventHandler);
                }

                // Only AddNewEnclosure can yield null here, after its creation failed and was
                // rolled back. The existing-enclosure path always returns the enclosure it was
                // given.
                if (enclosure is not null)
                {
                    HandleEnclosureUpdate(area, enclosure, isNewEnclosure, itemDto);

                    string successMsg = MyProjectsImportEventMarshaller
                        .GetImportSingleEnclosureSuccessMsg(itemDto, enclosure, area);

                    Log.LogInformation(successMsg);
                    eventHandler(ImportMessageType.DeviceImportSuccess, successMsg);

                    return true;
                }
                else
                {
                    eventHandler(
                        ImportMessageType.DeviceImportFailure,
                        MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(
                            itemDto));
                }
            }
            catch (Exception ex)
            {
                // Exceptions raised while moving, renaming, adding loads or registering groups
                // land here, because creation errors are already caught inside AddNewEnclosure.
                Log.LogError(ex);

                // The detailed English text goes only to the log, while the user receives the
                // generic localized failure message.
                string errMsg = $"Unable to add new MyProjects enclosure {itemDto.Name} to area {area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator} due to exception {ex.Message}";
                Log.LogInformation(errMsg);
                eventHandler(
                    ImportMessageType.DeviceImportFailure,
                    MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
            }
        }

        return false;
    }

    /// <summary>
    /// Both the new and existing paths end here. Default loads are added only for new enclosures,
    /// so re-importing an existing one adds no further zones or switch legs. Group ownership uses
    /// the first tag's GroupId and is registered on every import that has grouping info.
    /// </summary>
    internal static void HandleEnclosureUpdate(
        Area area,
        Enclosure enclosure,
        bool isNewEnclosure,
        UnitItemInstanceDto itemDto)
    {
        SetItemName(enclosure, itemDto.Name);

        if (isNewEnclosure)
        {
            // Uses the project returned by Project.Fetch(), because callers pass only the area.
            AddDefaultLoad(Project.Fetch(), area, enclosure);
        }

        if (itemDto.HasGroupingInfo())
        {
            Guid groupId = itemDto.Tags.First().GroupId;
            Singleton<LineItemGroupOwnerHandler>.Instance.AddOwnerDetails(
                groupId, area.Id, ObjectType.Enclosure, enclosure);
        }
    }

    /// <summary>
    /// A model mismatch is reported with an Ok message type: the enclosure keeps its model, its
    /// metadata is still updated, and it is still returned. A different parent triggers a move
    /// instead. When parent and model both match, only the metadata changes.
    /// </summary>
    private static Enclosure? HandleExistingEnclosure(Enclosure enclosure,
        Area area,
        ModelInfo modelInfo,
        UnitItemInstanceDto itemDto,
        Guid guid,
        MyProjectsEventUpdateHandler eventHandler)
    {
        string fullBelridorModelNumber = FullBelridorModelNumber
            .GetFullBelridorModelNumber(enclosure);

        Log.LogInformation(
            "Found existing enclosure {Enclosure} to update with dto {DtoName} in project using model # {ModelNumber}",
            enclosure
                .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
            itemDto.Name,
            FullBelridorModelNumber.GetFullBelridorModelNumber(enclosure));

        if (modelInfo.Id != enclosure.ModelInfo.Id)
        {
            Log.LogInformation(
                "Unable to add new enclosure {Name}, as model change is not supported",
                itemDto.Name);
            eventHandler(ImportMessageType.Ok,
                MyProjectsImportEventMarshaller.GetProductModelNumChangeFailureMsg(itemDto,
                    fullBelridorModelNumber,
                    itemDto.ModelNumber));
        }
        else if (enclosure.BelridorParent != area)
        {
            // The cast requires the enclosure's parent to be an Area. Any other parent throws
            // InvalidCastException, which DoEnclosureImport's catch turns into a failure message.
            Area fromArea = (Area)enclosure.BelridorParent;
            Log.LogInformation(
                "Moving existing enclosure {Name} from area {FromArea} to {ToArea}",
                itemDto.Name,
                fromArea
                    .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                area
                    .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);

            area.MoveEnclosure(enclosure);
            eventHandler(ImportMessageType.Ok,
                MyProjectsImportEventMarshaller.GetProductMoveSuccessMsg(
                    itemDto,
                    fromArea, area));
        }

        // Parses the UID again instead of using the guid argument, and stores the full model
        // number read before any move.
        enclosure.GetMyProjectItemsToDomainObjectMap()
            .UpdateMetaData(ParseGuid(itemDto.UID), fullBelridorModelNumber);

        return enclosure;
    }

    /// <summary>
    /// Creates the enclosure, maps it to the store GUID under the DTO's model number, and registers
    /// ownership if the item is a group owner. If any step throws after creation, the half-built
    /// enclosure is deleted and null is returned, so the caller reports failure.
    /// </summary>
    private static Enclosure? AddNewEnclosure(
        Area area,
        ModelInfo modelInfo, Guid guid,
        UnitItemInstanceDto itemDto)
    {
        Enclosure? enclosure = null;
        try
        {
            enclosure = area.AddNewEnclosure(modelInfo);

            enclosure.GetMyProjectItemsToDomainObjectMap()
                .AddMyProjectObjectId(guid,
                    itemDto.ModelNumber);

            if (itemDto.IsGroupOwner())
            {
                Singleton<LineItemGroupOwnerHandler>.Instance.AddOwnerDetails(
                    itemDto.GetGroupId(), area.Id, ObjectType.Enclosure, enclosure);
            }

            return enclosure;
        }
        catch (Exception ex)
        {
            Log.LogError(ex,
                "Unable to create new enclosure due to exception {ExceptionMessage}",
                ex.Message);
            enclosure?.Delete();
        }

        return null;
    }

    /// <summary>
    /// Runs only in Athena builds. It applies to FirstSystemInterface enclosures and to controller
    /// enclosures whose model is a residential HVAC or fan-coil controller. Only the first
    /// enclosure device is used, and each of its switch-leg controllers gets a new zone with a
    /// SerenaShade switch leg assigned.
    /// </summary>
    private static void AddDefaultLoad(Project project, Area area, Enclosure enclosure)
    {
        if (GulliverConfiguration.Instance.ProductType == ProductType.Quantum)
        {
            bool isResidentialHvacController =
                enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Controller &&
                (enclosure.ModelInfo.IsResidentialHVACController() ||
                 enclosure.ModelInfo.IsFanCoilUnitController());
            bool isSerenaShade =
                enclosure.ModelInfo.EnclosureInfo.EnclosureType ==
                EnclosureType.FirstSystemInterface;

            if (enclosure.GetEnclosureDevices().Count > 0 &&
                (isSerenaShade || isResidentialHvacController))
            {
                EnclosureDevice serenaShade =
                    enclosure.GetEnclosureDevices()[0];
                // The name is computed once from the area name, so every zone created in the loop
                // below receives this same name.
                string zoneName = project.GetUniqueNameForHVACZone(area.Name);
                foreach (SwitchLegController
                         legController in serenaShade.ObservableSwitchLegControllers)
                {
                    // Residential HVAC and fan-coil controllers get phantom zones;
                    // FirstSystemInterface enclosures get ordinary zones.
                    HVACZone hvacZone = isResidentialHvacController
                        ? area.AddNewPhantomHVACZone(zoneName)
                        : area.AddNewHVACZone(zoneName);
                    SwitchLeg switchLeg = area.AddNewSwitchLegAndAssign(hvacZone, LoadType.SerenaShade, true);
                    legController.AssignSwitchLeg(switchLeg);
                }
            }
        }
    }

    /// <summary>
    /// Resolved from BelridorLogging on every access and shared by all the static methods.
    /// </summary>
    private static ILogger<MyProjectsEnclosureImport> Log => BelridorLogging<MyProjectsEnclosureImport>.Log;
}
