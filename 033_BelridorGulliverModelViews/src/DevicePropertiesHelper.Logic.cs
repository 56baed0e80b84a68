/*
 * Picks a replacement catalogue model when one property of the selected wall control changes. Each
 * method reads the current model from SelectedModel and filters ModelCollection down to entries
 * that have the new property value. It then tries a stricter filter that also keeps the selected
 * model's other properties, and falls back to the looser set when the stricter one is empty. Most
 * methods pass the survivors and the selected model to FilterOnSystemType and return the first
 * entry it yields. The opening-type methods instead reload ModelCollection for a counterpart
 * family, so later lookups search that new collection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
 
namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper
    {
        #region Methods
        /// <summary>
        /// Button count and the requested IR flag are hard filters. When IsRaiseLowerEnabled or
        /// IsDualEnabled is false, the matching flag of the selected model also becomes a hard
        /// filter that no later fallback relaxes.
        /// </summary>
        KeypadFilterInfo GetKeypadModelByIRButton(bool value)
        {
            KeypadFilterInfo selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;
            List<KeypadFilterInfo> entitiesWithIRButton =
               ModelCollection.Cast<KeypadFilterInfo>().Where(model => model.NumberOfButtons == selectedKeypadFilterInfo.NumberOfButtons
                && model.HasIRButton == value).ToList();
            if (!IsRaiseLowerEnabled)
            {
                entitiesWithIRButton = entitiesWithIRButton.Where(m => m.HasRaiseLower == selectedKeypadFilterInfo.HasRaiseLower).ToList();
            }
            if (!IsDualEnabled)
            {
                entitiesWithIRButton = entitiesWithIRButton.Where(m => m.IsDual == selectedKeypadFilterInfo.IsDual).ToList();
            }

            // The preferred set also matches raise/lower, dual and button kit style. For example,
            // if 4 candidates remain and 1 shares all three, only that 1 goes on; if none does,
            // all 4 go on.
            List<KeypadFilterInfo> entities = entitiesWithIRButton.Where(m => m.HasRaiseLower == selectedKeypadFilterInfo.HasRaiseLower
                && m.IsDual == selectedKeypadFilterInfo.IsDual && m.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle).ToList();
            if (entities.Count() > 0)
            {
                entitiesWithIRButton = entities;
            }
            // Only the first entry of the system-type-filtered list is used, so the order
            // FilterOnSystemType returns decides which model wins.
            return (KeypadFilterInfo)FilterOnSystemType(entitiesWithIRButton.ToArray(), selectedKeypadFilterInfo)[0];
        }

        /// <summary>
        /// Unlike the other keypad lookups, this returns null when no model has the requested dual
        /// value.
        /// </summary>
        KeypadFilterInfo GetKeypadModelByDual(bool value)
        {
            KeypadFilterInfo selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;
            List<KeypadFilterInfo> entitiesByDual = ModelCollection.Cast<KeypadFilterInfo>().Where(model => model.IsDual == value).ToList();

            List<KeypadFilterInfo> entities=new List<KeypadFilterInfo>();
            // Dual models are matched on top and bottom raise/lower. Non-dual models instead keep
            // button count as a hard filter and prefer the plain raise/lower and IR flags. Kit
            // style and backlight colour are preferred in both branches.
            if (value)
            {
                 entities = entitiesByDual.Where(m => m.HasTopRaiseLower == selectedKeypadFilterInfo.HasTopRaiseLower
                 && m.HasBottomRaiseLower == selectedKeypadFilterInfo.HasBottomRaiseLower
                 && m.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle  
                 && m.KeypadBackLightColor== selectedKeypadFilterInfo.KeypadBackLightColor).ToList();
            }
            else
            {
                entitiesByDual = entitiesByDual.Where(m => m.NumberOfButtons == selectedKeypadFilterInfo.NumberOfButtons).ToList();
                 entities = entitiesByDual.Where(m => m.HasRaiseLower == selectedKeypadFilterInfo.HasRaiseLower
                 && m.HasIRButton == selectedKeypadFilterInfo.HasIRButton
                 && m.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle
                 && m.KeypadBackLightColor == selectedKeypadFilterInfo.KeypadBackLightColor).ToList();
            }
            
            if (entities!=null && entities.Count() > 0)
            {
                entitiesByDual = entities;
            }
            // Empty only when no model has the requested dual value, because the preferred set
            // replaces the list only when it has entries.
            if (entitiesByDual.Count > 0)
            {
            return (KeypadFilterInfo)FilterOnSystemType(entitiesByDual.ToArray(), selectedKeypadFilterInfo)[0];
            }
            else
                return null;
        }

       
        /// <summary>
        /// The standard-engraving kind is preferred, not required: if no model with numberOfButtons
        /// shares it, every model with that count is considered. No system-type filtering is
        /// applied here.
        /// </summary>
        PalladiomFilterInfo GetPalladiumModelByButtons(int numberOfButtons)
        {
            PalladiomFilterInfo selectedPalladiumFilterInfo = (PalladiomFilterInfo)SelectedModel;
            IList<PalladiomFilterInfo> entities =
               ModelCollection.Cast<PalladiomFilterInfo>().Where(model => model.NumberOfButtons == numberOfButtons
                && model.ModelInfo.IsStandardEngravingPalladiomKeypad == selectedPalladiumFilterInfo.ModelInfo.IsStandardEngravingPalladiomKeypad).ToList();
            if (entities.Count == 0)
            {
                entities = ModelCollection.Cast<PalladiomFilterInfo>().Where(model => model.NumberOfButtons == numberOfButtons).ToList();
            }

            // Because the test uses OR, matching either column's raise/lower flag is enough. The
            // first such candidate wins, and otherwise the first candidate is returned.
            return entities.FirstOrDefault(model => model.HasFirstColumnRaiseLower == selectedPalladiumFilterInfo.HasFirstColumnRaiseLower
                                                || model.HasSecondColumnRaiseLower == selectedPalladiumFilterInfo.HasSecondColumnRaiseLower)
                                                ?? entities[0];
        }

       /// <summary>
       /// Button count is the only hard filter. After it come three preferences in order: matching
       /// style flags, then the architrave faceplate (Janus and Palladiom families only), then
       /// landscape category.
       /// </summary>
       KeypadFilterInfo GetKeypadModelByButtons(int numberOfButtons)
        {
            KeypadFilterInfo selectedKeypadFilterInfo = (KeypadFilterInfo)SelectedModel;
            IList<KeypadFilterInfo> entities =
               ModelCollection.Cast<KeypadFilterInfo>().Where(model => model.NumberOfButtons == numberOfButtons).ToList();
            List<KeypadFilterInfo> entitiesWithSameStyle = entities.Where(m => m.HasRaiseLower == selectedKeypadFilterInfo.HasRaiseLower
                && m.HasIRButton == selectedKeypadFilterInfo.HasIRButton && m.IsDual == selectedKeypadFilterInfo.IsDual
                && m.ButtonKitStyle == selectedKeypadFilterInfo.ButtonKitStyle
                && m.KeypadBackLightColor == selectedKeypadFilterInfo.KeypadBackLightColor).ToList();

            if (entitiesWithSameStyle.Count() > 0)
            {
                entities = entitiesWithSameStyle;
            }
            IList<FilterInfoBase> filterByArchitraveFaceplate;
            if (selectedKeypadFilterInfo.Family == FamilyType.Janus || selectedKeypadFilterInfo.Family == FamilyType.Palladiom)
            {
                // Each model's GetArchitraveFaceplateType result is compared with this helper's
                // current ArchitraveFaceplateType, so the faceplate choice survives a button
                // change whenever some candidate allows it.
                IList<KeypadFilterInfo> entitiesWithSameArchitrave = entities.Where(model => GetArchitraveFaceplateType(model) == ArchitraveFaceplateType).ToList();
                if (entitiesWithSameArchitrave.Count() > 0)
                {
                    entities = entitiesWithSameArchitrave;
                }
            }

            filterByArchitraveFaceplate = FilterOnSystemType(entities.ToArray(), selectedKeypadFilterInfo);
            var result = (KeypadFilterInfo)filterByArchitraveFaceplate[0];

            // Only the first family category of each model is checked. If the current model is a
            // landscape keypad, a Landscape-category model from the filtered list replaces the
            // first entry when one exists.
            if (selectedKeypadFilterInfo.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.LandscapeKeypad)
            {
                KeypadFilterInfo landScapeModel = (KeypadFilterInfo)filterByArchitraveFaceplate.FirstOrDefault(item => item.ModelInfo.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.Landscape);
                if (landScapeModel != null)
                {
                    result = landScapeModel;
                }
            }
            return result;
        }

        /// <summary>
        /// Switches to the opening-style counterpart. ModelCollection is reloaded for that family
        /// using the project's model filter parameters, and the counterpart model itself is
        /// returned, so later property lookups search the new family.
        /// </summary>
        KeypadFilterInfo GetKeypadModelByOpeningType()
        {

            ProjectModelView projectModelView = ProjectModelView.GetInstance;
            ModelCollection = ProductInfoHelper.GetKeypadFilterInfosForFamily(ControlStationDevice.ControlStationDeviceInfo.OpeningStyleCounterPartInfo.Id, projectModelView.GetModelFilterParameters()).ToList();
            return KeypadFilterInfo.Fetch(ControlStationDevice.ControlStationDeviceInfo.OpeningStyleCounterPartInfo.Id);
        }

        KeySwitchFilterInfo GetKeySwitchModelByOpeningType()
        {
            // Same swap as the keypad version, but the key switch list is loaded without project
            // filter parameters.
            ModelCollection = ProductInfo.Instance.GetKeySwitchFilterInfosForFamily(ControlStationDevice.ControlStationDeviceInfo.OpeningStyleCounterPartInfo.Id).ToList();
            return KeySwitchFilterInfo.Fetch(ControlStationDevice.ControlStationDeviceInfo.OpeningStyleCounterPartInfo.Id);
        }

        /// <summary>
        /// The three key switch lookups share one pattern: the changed property (removal position,
        /// contact type or positions) is hard, and the other two are kept only together, when some
        /// candidate has both.
        /// </summary>
        KeySwitchFilterInfo GetKeySwitchModelByKeyRemovalType(KeyRemovalPositionType removalPosition)
        {
            KeySwitchFilterInfo selectedKeySwitchFilterInfo = (KeySwitchFilterInfo)SelectedModel;
            IList<KeySwitchFilterInfo> entities = ModelCollection.Cast<KeySwitchFilterInfo>().Where(model => model.KeyRemovalPosition == removalPosition).ToList();
            IList<KeySwitchFilterInfo> entitiesWithSameStyle = entities.Where(m => m.NumberOfPositions == selectedKeySwitchFilterInfo.NumberOfPositions
                && m.ContactType == selectedKeySwitchFilterInfo.ContactType).ToList();
            if (entitiesWithSameStyle.Count() > 0)
            {
                entities = entitiesWithSameStyle;
            }
            // Example: removal position changes, 3 models have it and 2 of them also share
            // positions and contact type, so only those 2 reach FilterOnSystemType.
            return (KeySwitchFilterInfo)FilterOnSystemType(entities.ToArray(), selectedKeySwitchFilterInfo)[0];
        }

        KeySwitchFilterInfo GetKeySwitchModelByContactType(ContactType contactDuration)
        {
            KeySwitchFilterInfo selectedKeySwitchFilterInfo = (KeySwitchFilterInfo)SelectedModel;
            IList<KeySwitchFilterInfo> entities = ModelCollection.Cast<KeySwitchFilterInfo>().Where(model => model.ContactType == contactDuration).ToList();
            IList<KeySwitchFilterInfo> entitiesWithSameStyle = entities.Where(m => m.NumberOfPositions == selectedKeySwitchFilterInfo.NumberOfPositions
                && m.KeyRemovalPosition == selectedKeySwitchFilterInfo.KeyRemovalPosition).ToList();
            if (entitiesWithSameStyle.Count() > 0)
            {
                entities = entitiesWithSameStyle;
            }

            // If no candidate shares both positions and removal position, every model with the new
            // contact type reaches FilterOnSystemType.
            return (KeySwitchFilterInfo)FilterOnSystemType(entities.ToArray(), selectedKeySwitchFilterInfo)[0];
        }

        KeySwitchFilterInfo GetKeySwitchModelByPositions(int positions)
        {
            KeySwitchFilterInfo selectedKeySwitchFilterInfo = (KeySwitchFilterInfo)SelectedModel;
            IList<KeySwitchFilterInfo> entities = ModelCollection.Cast<KeySwitchFilterInfo>().Where(model => model.NumberOfPositions == positions).ToList();
            IList<KeySwitchFilterInfo> entitiesWithSameStyle = entities.Where(m => m.ContactType == selectedKeySwitchFilterInfo.ContactType
                && m.KeyRemovalPosition == selectedKeySwitchFilterInfo.KeyRemovalPosition).ToList();
            if (entitiesWithSameStyle.Count() > 0)
            {
                entities = entitiesWithSameStyle;
            }
            // The same fallback applies: contact type and removal position are dropped together,
            // never one at a time.
            return (KeySwitchFilterInfo)FilterOnSystemType(entities.ToArray(), selectedKeySwitchFilterInfo)[0];
        }


        /// <summary>
        /// There is no preference step: every model with the requested zone count goes straight to
        /// FilterOnSystemType.
        /// </summary>
        GrafikEyeFilterInfo GetGrafikEyeModelbyZones(int value)
        {
            GrafikEyeFilterInfo selectedModel = (GrafikEyeFilterInfo)SelectedModel;
            return (GrafikEyeFilterInfo)FilterOnSystemType(ModelCollection.Cast<GrafikEyeFilterInfo>().Where(model => model.NumberOfZones == value).ToList().ToArray(), selectedModel)[0];
        }

        public QSSliderFilterInfo GetQSSliderModelBySliders(int value)
        {
            QSSliderFilterInfo selectedModel = (QSSliderFilterInfo)this.SelectedModel;
            // IncludeTakeSwitch is read from this helper, not from the selected model, and is a
            // hard filter alongside slider count.
            return (QSSliderFilterInfo)(FilterOnSystemType(ModelCollection.Cast<QSSliderFilterInfo>().Where(model => model.NumberOfSliders == value && model.IncludesTakeSwitch == IncludeTakeSwitch).ToList().ToArray(), selectedModel))[0];
        }
        #endregion

    }
}
