/*
 * Builds each user-facing import message as a localized string. Every method picks one
 * I18NStringKey and passes values taken from the DTO and domain objects to the VisualIdManager
 * string table. No state is kept, and the manager is fetched again on every call. Callers such as
 * the enclosure importer both log these strings and forward them to the event handler, so the
 * argument order must match the text behind each key.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.Shade;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsMerger;

internal static class MyProjectsImportEventMarshaller
{
    /// <summary>
    /// Run-level messages take no arguments, so their text comes entirely from the key.
    /// </summary>
    internal static string GetImportStartMsg()
    {
        return VisualIdManager.GetManager().GetString(I18NStringKey.ImportMyProjectsStart);
    }

    internal static string GetImportCompleteMsg()
    {
        return VisualIdManager.GetManager()
            .GetString(I18NStringKey.ImportMyProjectsComplete);
    }

    /// <summary>
    /// The headers for the area phase and the product phase also carry no names.
    /// </summary>
    internal static string GetAreaImportStartMsg()
    {
        return VisualIdManager.GetManager().GetString(I18NStringKey.ImportAreaStartMsg);
    }

    internal static string GetProductImportStartMsg()
    {
        return VisualIdManager.GetManager().GetString(I18NStringKey.ImportProductsStartMsg);
    }

    /// <summary>
    /// Area results are built from the AreaDto alone, so no domain Area is needed.
    /// </summary>
    internal static string GetAreaImportSuccessMsg(AreaDto areaDto)
    {
        return VisualIdManager.GetManager()
            .GetString(I18NStringKey.ImportAreaSuccessMsg, areaDto.Name);
    }

    internal static string GetAreaImportFailureMsg(AreaDto areaDto)
    {
        return VisualIdManager.GetManager()
            .GetString(I18NStringKey.ImportAreaFailureMsg, areaDto.Name);
    }

    /// <summary>
    /// Arguments are passed as item name, store model number, then the area path without the root
    /// area or processor system name and with angle separators.
    /// </summary>
    internal static string GetImportSingleProductStartMsg(
        UnitItemInstanceDto itemDto,
        Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportProductStartMsg,
            itemDto.Name,
            itemDto.ModelNumber,
            area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// The generic failure used for errors and caught exceptions. It names only the item, so it
    /// needs no area or model.
    /// </summary>
    internal static string GetImportSingleProductFailedDueToErrorMsg(UnitItemInstanceDto itemDto)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportProductFailedDueToErrorMsg,
            itemDto.Name);
    }

    /// <summary>
    /// The two unsupported-product messages differ only by key; both pass the item name and then
    /// the model number.
    /// </summary>
    internal static string GetImportSingleProductFailedUnsupportedErrorMsg(
        UnitItemInstanceDto itemDto)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleProductFailedDueToUnsupported,
            itemDto.Name,
            itemDto.ModelNumber);
    }

    internal static string GetProductImportUnsupportedErrorMsg(
        UnitItemInstanceDto itemDto)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportUnconvertibleProductFailureMsg,
            itemDto.Name,
            itemDto.ModelNumber);
    }

    /// <summary>
    /// Names the DTO's Product instead of its model number.
    /// </summary>
    internal static string GetImportSingleShadeFailedUnsupportedMsg(
        UnitItemInstanceDto itemDto)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleDeviceFailureUnsupportedShadeMsg,
            itemDto.Name,
            itemDto.Product.Name);
    }

    /// <summary>
    /// Passes the shade name from GetShadeName as the second argument, as the type-change message
    /// does for shade types; a kind with no ShadeName attribute passes the ShadeType name itself.
    /// </summary>
    internal static string GetImportSingleShadeSuccessMsg(
        UnitItemInstanceDto itemDto,
        ShadeSwitchLeg shadeSwitchLeg,
        Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleShadeSuccess,
            itemDto.Name,
            shadeSwitchLeg.ShadeType.GetAttribute<ShadeNameAttribute>() == null ? shadeSwitchLeg.ShadeType.ToString() : shadeSwitchLeg.ShadeType.GetShadeName(),
            area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// Reuses the product-name-change key for shade type changes, passing the old name and then the
    /// new one.
    /// </summary>
    internal static string GetShadeTypeChangeSuccessMsg(
        UnitItemInstanceDto itemDto,
        ShadeType oldShadeType,
        ShadeType newShadeType)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleDeviceProductNameChangeMsg,
            itemDto.Name,
            oldShadeType.GetShadeName(),
            newShadeType.GetShadeName());
    }

    /// <summary>
    /// Shares ImportSingleDeviceSuccessMsg with the enclosure-device message below, but fills the
    /// second slot with the device's full model number.
    /// </summary>
    internal static string GetImportSingleCsdSuccessMsg(
        UnitItemInstanceDto itemDto,
        ControlStationDevice device,
        Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleDeviceSuccessMsg,
            itemDto.Name,
            FullBelridorModelNumber.GetFullBelridorModelNumberForDevice(device),
            area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// Describes the lamp by its fixture product type through GetDescription instead of by a model
    /// number.
    /// </summary>
    internal static string GetImportSingleLightSuccessMsg(
        UnitItemInstanceDto itemDto,
        SmartLampBase lamp,
        Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleLightSuccessMsg,
            itemDto.Name,
            lamp.SmartLampInfo.FixtureProductType.GetDescription(),
            area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    internal static string GetLightFixtureTypeChangeSuccessMsg(
        UnitItemInstanceDto itemDto,
        SmartLampFixtureType oldFixtureType,
        SmartLampFixtureType newFixtureType)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleLightFixtureTypeChangeMsg,
            itemDto.Name,
            oldFixtureType.GetDescription(),
            newFixtureType.GetDescription());
    }

    /// <summary>
    /// The model number is computed from the enclosure itself rather than from the DTO, so it
    /// reflects the model actually placed in the project.
    /// </summary>
    internal static string GetImportSingleEnclosureSuccessMsg(
        UnitItemInstanceDto itemDto,
        Enclosure enclosure,
        Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleEnclosureSuccessMsg,
            itemDto.Name,
            FullBelridorModelNumber.GetFullBelridorModelNumber(enclosure),
            area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// The second slot holds the device's own path, not a model number.
    /// </summary>
    internal static string GetImportSingleEnclosureDeviceSuccessMsg(
        UnitItemInstanceDto itemDto,
        EnclosureDevice enclosureDevice,
        Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleDeviceSuccessMsg,
            itemDto.Name,
            enclosureDevice
                .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
            area
                .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// The old area comes first. HandleExistingEnclosure reads the old parent before moving the
    /// enclosure, so the two paths differ.
    /// </summary>
    internal static string GetProductMoveSuccessMsg(
        UnitItemInstanceDto itemDto,
        Area oldArea,
        Area newArea)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleProductAreaChangeMsg,
            itemDto.Name,
            oldArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
            newArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    internal static string GetProductModelNumChangeSuccessMsg(
        UnitItemInstanceDto itemDto,
        string oldModelNum,
        string newModelNum)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleProductProductNumberChangeMsg,
            itemDto.Name,
            oldModelNum,
            newModelNum);
    }

    /// <summary>
    /// Takes the same arguments as the success variant. The enclosure importer passes the existing
    /// full model number as the old value and the DTO's model number as the new one.
    /// </summary>
    internal static string GetProductModelNumChangeFailureMsg(
        UnitItemInstanceDto itemDto,
        string oldModelNum,
        string newModelNum)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleProductProductNumberChangeFailureMsg,
            itemDto.Name,
            oldModelNum,
            newModelNum);
    }

    /// <summary>
    /// A refused move between areas, naming the current and target area paths.
    /// </summary>
    internal static string GetEnclosureDeviceFailedToMoveErrorMsg(
        UnitItemInstanceDto itemDto,
        Area currentArea,
        Area newArea)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleEnclosureDeviceMoveUnsupportedMsg,
            itemDto.Name,
            currentArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
            newArea.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// A refused move within an enclosure. It names the device and enclosure paths instead of any
    /// DTO.
    /// </summary>
    internal static string GetEnclosureDeviceFailedToMoveInEnclosureErrorMsg(
        EnclosureDevice enclosureDevice,
        Enclosure enclosure)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportSingleEnclosureDeviceMoveInEnclosurePortUnsupportedMsg,
            enclosureDevice
                .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
            enclosure
                .GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// Reports that no compatible enclosure exists for the item in the given area.
    /// </summary>
    internal static string GetEnclosureDeviceUnableToFindCompatibleEnclosureErrorMsg(
        UnitItemInstanceDto itemDto, Area area)
    {
        return VisualIdManager.GetManager().GetString(
            I18NStringKey.ImportEnclosureProductUnableToFindCompatibleEnclosureMsg,
            itemDto.Name,
            area.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);
    }

    /// <summary>
    /// A whole-run download failure with no arguments.
    /// </summary>
    internal static string GetImportDownloadFailureMsg()
    {
        return VisualIdManager.GetManager().GetString(I18NStringKey.ImportDownloadFailureMsg);
    }
}
