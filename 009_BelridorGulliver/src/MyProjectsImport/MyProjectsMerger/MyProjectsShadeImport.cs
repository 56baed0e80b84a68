/*
 * Imports one shade item into a project area by mapping its product name to a ShadeType and then
 * creating or updating the matching shade switch leg. DoShadeImport picks the type, and
 * DoShadeImportInternal looks the switch leg up by the item's UID across the whole project before
 * handing off to AddNewShade or HandleExistingShade. Shade groups are linked separately, by the
 * item's Source.LineItemUid, so switch legs from one line item end up in one group. Each supported
 * attempt sends a start event followed by one success or failure event, while unsupported product
 * names send only a failure.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using static Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement.SolutionOption;
using Belridor.Gulliver.MyProjectsImport.MyProjectsMerger.Enum;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;

[BelridorLoggingAttribute]
internal class MyProjectsShadeImport : MyProjectsBaseImport
{
    private static Microsoft.Extensions.Logging.ILogger<MyProjectsShadeImport> Log => BelridorLogging<MyProjectsShadeImport>.Log;
    /// <summary>
    /// Compared with == to the model number of ConfigurationKit items to choose SoftFold; any other
    /// value, null included, gives FlatFold.
    /// </summary>
    private static readonly string ConfigurationKitRomanType = "ROMANKIT";
    /// <summary>
    /// Model number that turns wood blinds into WoodShadeC instead of BlackoutB; the match uses
    /// string.Equals, so it is exact and case-sensitive.
    /// </summary>
    private const string TiltOnlyWoodBlindShadeModelNumber = "WBS-C";

    internal static void DoShadeImport(UnitItemInstanceProductName productType, UnitItemInstanceDto itemDto, Area area, Project project, MyProjectsEventUpdateHandler eventHandler)
    {
        Log.LogInformation("Attempting import for shade {Name} with model # {ModelNumber} into area {Area}", itemDto.Name, itemDto.ModelNumber, area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
        
        // Every supported case returns right after its import, so only product names without a
        // mapping reach the default branch. Roller and ROLLER2 share FlatFold, and both wood-blind
        // names share the model-number rule.
        switch (productType)
        {
            case UnitItemInstanceProductName.Roller:
            case UnitItemInstanceProductName.ROLLER2:
                DoShadeImportInternal(project, area, ShadeType.FlatFold, itemDto, eventHandler);
                return;
            case UnitItemInstanceProductName.Drapery:
                DoShadeImportInternal(project, area, ShadeType.Drapery, itemDto, eventHandler);
                return;
            case UnitItemInstanceProductName.Honeycomb:
                DoShadeImportInternal(project, area, ShadeType.CellularEnergySave, itemDto, eventHandler);
                return;
            case UnitItemInstanceProductName.HorizontalSheerBlinds:
                DoShadeImportInternal(project, area, ShadeType.SheerBlind, itemDto, eventHandler);
                return;
            case UnitItemInstanceProductName.VenetianWoodBlinds:
            case UnitItemInstanceProductName.WoodBlinds:
                // Example: a WoodBlinds item with model number WBS-C becomes WoodShadeC, while any
                // other model number becomes BlackoutB.
                if (string.Equals(itemDto.ModelNumber, TiltOnlyWoodBlindShadeModelNumber))
                {
                    DoShadeImportInternal(project, area, ShadeType.WoodShadeC, itemDto, eventHandler);
                }
                else
                {
                  DoShadeImportInternal(project, area, ShadeType.Blackout, itemDto, eventHandler);
                }
                return;
            case UnitItemInstanceProductName.KirbeVerticalDrapery:
                DoShadeImportInternal(project, area, ShadeType.KirbeD3000, itemDto, eventHandler);
                return;
            case UnitItemInstanceProductName.Tension:
                DoShadeImportInternal(project, area, ShadeType.Tension, itemDto, eventHandler);
                return;
            case UnitItemInstanceProductName.ConfigurationKit:
                DoShadeImportInternal(project, area, itemDto.ModelNumber == ConfigurationKitRomanType ? ShadeType.SoftFold : ShadeType.FlatFold, itemDto, eventHandler);
                return;
            default:
                // Unsupported items are reported as failures without changing the project and
                // without the start event that the supported path sends.
                eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleShadeFailedUnsupportedMsg(itemDto));

                Log.LogInformation("Dropping shade {Name} from import due to unsupported type {ProductType}, UID {UID}",
                    itemDto.Name,
                    productType,
                    itemDto.UID);
                
                return;
        }
    }

    private static void DoShadeImportInternal(Project project, Area area, ShadeType shadeType, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        // The try wraps the whole attempt, so exceptions from UID parsing, the lookup,
        // HandleExistingShade or AddNewShade each end as a single failure event.
        try
        {
            var importSingleShadeStartMsg = MyProjectsImportEventMarshaller.GetImportSingleProductStartMsg(itemDto, area);
            eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.Ok, importSingleShadeStartMsg);
            Log.LogInformation(importSingleShadeStartMsg);
            var shadeItemGuid = ParseGuid(itemDto.UID);

            // Only ShadeSwitchLeg instances from all switch legs in the project are considered,
            // and the first one whose linked ID equals the item's UID is used.
            ShadeSwitchLeg shadeSwitchLeg = project.GetRootArea().GetAllSwitchLegs().OfType<ShadeSwitchLeg>()
                .FirstOrDefault(shadeSl =>
                    shadeSl.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == shadeItemGuid);

            if (shadeSwitchLeg == null)
            {
                shadeSwitchLeg = AddNewShade(project, area, shadeType, itemDto);
            }
            else
            {
                HandleExistingShade(project, shadeSwitchLeg, shadeType, area, itemDto, eventHandler);
            }

            // Null here only when AddNewShade caught a PreValidationException and returned null.
            if (shadeSwitchLeg != null)
            {
                // The cast assumes the switch leg's zone is a ShadeZone. Both the switch leg and
                // its group, reached through that zone, receive the item's name.
                var shadeGroup = ((ShadeZone)shadeSwitchLeg.AssociatedZone).ShadeGroupAssignedTo;
                SetItemName(shadeSwitchLeg, itemDto.Name);
                SetItemName(shadeGroup, itemDto.Name);

                var importSingleShadeSuccessMsg = MyProjectsImportEventMarshaller.GetImportSingleShadeSuccessMsg(itemDto, shadeSwitchLeg, area);

                eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportSuccess, importSingleShadeSuccessMsg);
                Log.LogInformation(importSingleShadeSuccessMsg);
            }
            else
            {
                eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            var importSingleShadeFailedMsg = "Unable to add/update MyProjects shade " + itemDto.Name +
                                       " to area " + area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator +
                                       " due to exception " + ex.Message;

            Log.LogInformation(importSingleShadeFailedMsg);

            eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.DeviceImportFailure, MyProjectsImportEventMarshaller.GetImportSingleProductFailedDueToErrorMsg(itemDto));
        }
    }
    
    /// <summary>
    /// Brings an existing switch leg in line with the item in three steps: group membership by
    /// LineItemUid, the group's parent area, and the group's shade type. The area and type are
    /// checked on the group, so a move or type change applies to every switch leg assigned to that
    /// group.
    /// </summary>
    private static void HandleExistingShade(Project project, ShadeSwitchLeg shadeSwitchLeg, ShadeType shadeType, Area area, UnitItemInstanceDto itemDto, MyProjectsEventUpdateHandler eventHandler)
    {
        Log.LogInformation("Found existing shade switchleg in project for {Name}", itemDto.Name);
        var shadeGroup = ((ShadeZone)shadeSwitchLeg.AssociatedZone).ShadeGroupAssignedTo;

        var shadeGroupGuid = ParseGuid(itemDto.Source.LineItemUid);

        // A group already linked to this LineItemUid is kept as it is and also skips the metadata
        // update below.
        if (shadeGroup.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() != shadeGroupGuid)
        {
            Log.LogInformation("Existing shade shade group does not match, now reassigning shade group for {Name}", itemDto.Name);

            var foundShadeGroup = project.GetRootArea().GetAllShadeGroups().FirstOrDefault(sg =>
                sg.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == shadeGroupGuid);

            // Another group in the project already carries this line item's ID, so the zone joins
            // that group and the later area and type steps act on it.
            if (foundShadeGroup != null)
            {
                foundShadeGroup.AssignZone(shadeSwitchLeg.AssociatedZone as ShadeZone);
                Log.LogInformation("Existing shade's shade group found in project and moved from shade group {FromShadeGroup} to shade group {ToShadeGroup}",
                    shadeGroup.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                    foundShadeGroup.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                shadeGroup = foundShadeGroup;
            }
            else
            {
                // The current group has no linked ID yet, so it is claimed for this line item in
                // place and no new group is created.
                if (shadeGroup.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == null)
                {
                    shadeGroup.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(shadeGroupGuid, itemDto.ModelNumber);
                    Log.LogInformation("Existing shade's shade group not found in project, assigning to current shade group {CurrentShadeGroup}", 
                        shadeGroup.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                }
                else
                {
                    // There is another shade group with the same MyProjects ID as this one which was just imported. Need a new shade group for this one.
                    shadeGroup = area.AddNewShadeGroup(shadeSwitchLeg.ShadeType, null);
                    shadeGroup.GetMyProjectItemsToDomainObjectMap().UpdateMyProjectObjectId(shadeGroupGuid, itemDto.ModelNumber);
                    shadeGroup.AssignZone(shadeSwitchLeg.AssociatedZone as ShadeZone);

                    Log.LogInformation("Existing shade's shade group not found in project, assigning to new shade group in area {Area}", 
                        area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
                    
                }
            }

            // Reached after any of the three reassignment outcomes, but only when the group ID did
            // not match at first.
            shadeGroup.GetMyProjectItemsToDomainObjectMap().UpdateMetaData(ParseGuid(itemDto.UID), itemDto.ModelNumber);
        }

        // BelridorParent is read through DomainObjectBase, and the cast to Area on the next line
        // assumes the group sits directly in an area.
        if (((DomainObjectBase)shadeGroup).BelridorParent != area)
        {
            var oldArea = (Area)((DomainObjectBase)shadeGroup).BelridorParent;

            Log.LogInformation("Moving shade from area {FromArea} to area {ToArea}", 
                oldArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
            
            area.MoveShadeGroup(shadeGroup);

            // The move is reported as Ok only after MoveShadeGroup returns; if it throws,
            // DoShadeImportInternal's catch reports a failure instead.
            eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetProductMoveSuccessMsg(itemDto, oldArea, area));
        }

        // Example: an existing Roller item whose group holds Drapery is reset to FlatFold here,
        // and the event carries both the old and the new type.
        if (shadeGroup.ShadeType != shadeType)
        {
            var oldShadeType = shadeGroup.ShadeType;

            Log.LogInformation("Changing shade type from {OldShadeType} to {NewShadeType}",
                oldShadeType,
                shadeType);

            shadeGroup.ShadeType = shadeType;

            eventHandler.Invoke(MyProjectsImportManagement.Enum.ImportMessageType.Ok, MyProjectsImportEventMarshaller.GetShadeTypeChangeSuccessMsg(itemDto, oldShadeType, shadeType));
        }
    }

    /// <summary>
    /// Creates the switch leg in the area and links it to the item's UID. It then attaches the leg
    /// to the group for Source.LineItemUid, reusing an existing group from anywhere in the project
    /// or else claiming the group already assigned to the new leg's zone.
    /// </summary>
    private static ShadeSwitchLeg AddNewShade(Project project, Area area, ShadeType shadeType, UnitItemInstanceDto itemDto)
    {
        ShadeSwitchLeg shade = null;
        try
        {
            shade = area.AddNewShade(shadeType);
            shade.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(ParseGuid(itemDto.UID), itemDto.ModelNumber);

            var shadeGroupGuid = ParseGuid(itemDto.Source.LineItemUid);
            ShadeGroup shadeGroup = project.GetRootArea().GetAllShadeGroups().FirstOrDefault(sg =>
                sg.GetMyProjectItemsToDomainObjectMap().GetMyProjectObjectId() == shadeGroupGuid);

            if (shadeGroup != null)
            {
                Log.LogInformation("Found existing parent shadegroup {ShadeGroup} for shade {Name}",
                    shadeGroup.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                    itemDto.Name);

                // Assigning the new zone to the found group is what lets several items from one
                // line item share a single group.
                shadeGroup.AssignZone(shade.AssociatedZone as ShadeZone);
            }
            else
            {
                shadeGroup = ((ShadeZone)shade.AssociatedZone).ShadeGroupAssignedTo;
                shadeGroup.GetMyProjectItemsToDomainObjectMap().AddMyProjectObjectId(shadeGroupGuid, itemDto.ModelNumber);
            }

            return shade;
        }
        catch (PreValidationException e)
        {
            Log.LogError(e);
            var addShadeExceptionMsg = "Unable to add new MyProjects shade " + itemDto.Name +
                                       " to area " + area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator +
                                       " due to exception " + e.Message;

            Log.LogInformation(addShadeExceptionMsg);

            shade?.Delete();
        }

        return null;
    }
}
