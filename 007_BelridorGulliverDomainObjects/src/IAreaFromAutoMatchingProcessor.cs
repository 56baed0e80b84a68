/*
 * Declares the area-template validation contract and a resolver that returns it, so callers depend
 * only on the IAreaItemsValidator interface. Validation works at three scales: one item type
 * through ValidateAreaItem or ValidateForTemplate, the whole area through ValidateAreaForTemplate,
 * and whole-template compatibility through IsAreaCompatibleForTemplate.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IAreaItemsValidator
    {
        bool IsAreaCompatibleForTemplate(Area area, AreaTemplate template);

        Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo GetTemplateButtonGroupInfoForTouchscreen(Belridor.Gulliver.InfoObjects.ReferenceInfo.AreaControlFunctionType areaControlFunctionType);

        bool IsValidButtonGroupForFunction(ButtonGroup buttonGroup, DomainDeviceBase parentDevice);

        bool IsDeviceHavingWallControlFunction(DomainDeviceBase device);

        /// <summary>
        /// removeInvalidFunctions is optional and false by default; the infos arrive as an IList, a
        /// type that allows removing entries in place.
        /// </summary>
        string ValidateSecuredAccessOptionAndFilterButtonGroup(AreaTemplate targetTemplate, Area area, System.Collections.Generic.IList<Belridor.Gulliver.InfoObjects.ReferenceInfo.StandAloneQSTemplateButtonGroupInfo> templateButtonGroupInfos, bool removeInvalidFunctions = false);

        System.Collections.Generic.List<AreaItemValidationState> ValidateAreaItem(Area area, AreaItemType areaItemType);

        AreaItemValidationMessage ValidateForTemplate(AreaItemType baseItemType, Area area);

        System.Collections.Generic.Dictionary<AreaItemType, AreaItemValidationMessage> ValidateAreaForTemplate(Area area);

    }

    public interface IAreaItemsValidatorResolver
    {
        IAreaItemsValidator ResolveAreaItemsValidator();
    }
}
