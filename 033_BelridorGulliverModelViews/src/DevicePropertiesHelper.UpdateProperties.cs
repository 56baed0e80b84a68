/*
 * Narrows the model collection to models that fit the current selection, and works out the option
 * lists and enable flags that the properties UI binds to. Each UpdateProperties overload takes the
 * selected filter info for one kind of device. It reads ModelCollection and sets lists such as
 * Buttons, Positions, Zones, ShadeGroups or slider counts, along with toggle flags. The lookup
 * methods search ModelCollection for a model that differs from the selection in one attribute, and
 * ChangeNumberOfLinksOfESN puts such a model on the enclosure. Each method casts every
 * ModelCollection entry to its own filter type, so the collection must hold only that type when
 * the method runs.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        /// <summary>
        /// Returns the Pico model whose nightlight flag equals value. It prefers a model that is
        /// not obsolete and keeps the selected button count and raise/lower flag, and among those
        /// one with the same appearance string. At least one model with the requested nightlight
        /// flag must exist, because the fallback reads element 0.
        /// </summary>
        public PicoFilterInfo GetPicoModelByNightlight(bool value)
        {
            PicoFilterInfo selectedPicoFilterInfo = (PicoFilterInfo)SelectedModel;
            var filteredList = ModelCollection.Cast<PicoFilterInfo>().Where(model => model.IsNightLight == value).ToList();
            var filteredList2 = filteredList.Where(model => model.NumberOfButtons == selectedPicoFilterInfo.NumberOfButtons &&
                                                    model.HasRaiseLower == selectedPicoFilterInfo.HasRaiseLower &&
                                                    !model.ModelInfo.IsObsolete).ToList();

            // The stricter list replaces the looser one only when it is non-empty, so the
            // requested nightlight value is kept even when no exact button or raise/lower match
            // exists.
            if (filteredList2.Count > 0)
            {
                filteredList = filteredList2;
            }
            // An appearance match wins; otherwise the first model in collection order is returned.
            foreach (PicoFilterInfo currentModel in filteredList)
            {
                if (((Enum)((PicoFilterInfo)SelectedModel).ModelInfo.ModelAppearance).GetValueString().Equals(((Enum)currentModel.ModelInfo.ModelAppearance).GetValueString()))
                {
                    return currentModel;
                }
            }
            return filteredList[0];
        }

        /// <summary>
        /// Counts only the link nodes marked IsLinkOwner, so a model with two owner links and one
        /// other link matches numberOfLinks 2. Returns the first match in collection order, or
        /// null.
        /// </summary>
        private ModelInfo GetESNModelInfoByNumberOfLinks(int numberOfLinks)
        {
            foreach (var modelInfo in ModelCollection)
            {
                if (((ModelInfo)modelInfo).LinkNodeInfoList.Where(linkNode => linkNode.IsLinkOwner).Count() == numberOfLinks)
                {
                    return (ModelInfo)modelInfo;
                }
            }
            return null;
        }
        /// <summary>
        /// Adds the models of every family category of the enclosure's current model and sorts them
        /// by Id. A model listed under several categories appears once per category, since nothing
        /// removes duplicates.
        /// </summary>
        private static List<ModelInfo> GetModelInfoByFamilyCategoryType(EnclosureDeviceModelView enclosureDeviceModelView)
        {
            List<ModelInfo> modelInfos = new List<ModelInfo>();
            foreach (FamilyCategoryInfo familyCategoryInfo in enclosureDeviceModelView.ModelInfo.FamilyCategoryInfoList)
            {
                modelInfos.AddRange(familyCategoryInfo.AllModelInfos);
            }
            return modelInfos.OrderBy(modelInfo => modelInfo.Id).ToList();
        }

        /// <summary>
        /// Sets the backing field and then raises SelectedModel itself, so the UI hears of the new
        /// model before the enclosure switches to it while keeping linkToBePreserved. NumberOfLinks
        /// is updated last. If no model has that link count, null is passed on as the model.
        /// </summary>
        public void ChangeNumberOfLinksOfESN(int numberOfLinks, LinkModelView linkToBePreserved)
        {
            selectedModel = GetESNModelInfoByNumberOfLinks(numberOfLinks);
            base.RaisePropertyChangedEvent("SelectedModel");
            EnclosureDevice.ChangeModelInfo((ModelInfo)SelectedModel, linkToBePreserved);

            NumberOfLinks = numberOfLinks;
        }

        /// <summary>
        /// Fills Buttons with the distinct button counts in the selected family group. Each toggle
        /// is enabled only if some model differs from the selection in that feature alone, so
        /// switching it can land on a real model.
        /// </summary>
        private void UpdateProperties(KeypadFilterInfo selectedKeypadFilterInfo)
        {
            this.Buttons = ModelCollection.Cast<KeypadFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedKeypadFilterInfo.FamilyGroup).
                Select(model => model.NumberOfButtons).Distinct().ToList();

            if (selectedKeypadFilterInfo.Family == FamilyType.Architrave)
            {
                ArchitraveFaceplateType = GetArchitraveFaceplateType(selectedKeypadFilterInfo);
            }
            // This is a separate if, not else-if, so Architrave keypads also fall into the else
            // branch for the raise/lower check.
            if (selectedKeypadFilterInfo.Family == FamilyType.Palladiom)
            {
                // Palladiom always offers raise/lower, whatever models exist.
                IsRaiseLowerEnabled = true;
                ArchitraveFaceplateType = GetArchitraveFaceplateType(selectedKeypadFilterInfo);
            }
            else
            {
                IsRaiseLowerEnabled = ModelCollection.Cast<KeypadFilterInfo>().ToList().Where(model => model.NumberOfButtons == selectedKeypadFilterInfo.NumberOfButtons &&
                                                             model.HasRaiseLower != selectedKeypadFilterInfo.HasRaiseLower).ToList().Count() > 0;
            }
            IsIREnabled = ModelCollection.Cast<KeypadFilterInfo>().ToList().Where(model => model.NumberOfButtons == selectedKeypadFilterInfo.NumberOfButtons &&
                                                         model.HasIRButton != selectedKeypadFilterInfo.HasIRButton).ToList().Count() > 0;

            IsDualEnabled = GetKeypadModelByDual(!selectedKeypadFilterInfo.IsDual) != null;

            // Unlike the checks above, the top and bottom raise/lower checks ignore button count
            // and look at every dual model.
            IsTopRaiseLowerEnabled = ModelCollection.Cast<KeypadFilterInfo>().ToList().Where(model => model.IsDual &&
                                                           model.HasTopRaiseLower != selectedKeypadFilterInfo.HasTopRaiseLower).ToList().Count() > 0;
            IsBottomRaiseLowerEnabled = ModelCollection.Cast<KeypadFilterInfo>().ToList().Where(model => model.IsDual &&
                                                           model.HasBottomRaiseLower != selectedKeypadFilterInfo.HasBottomRaiseLower).ToList().Count() > 0;
        }

        /// <summary>
        /// Builds three independent option lists from the models in the selected family group. Each
        /// holds distinct values in collection order.
        /// </summary>
        private void UpdateProperties(KeySwitchFilterInfo selectedKeySwitchFilterInfo)
        {
            this.Positions = ModelCollection.Cast<KeySwitchFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedKeySwitchFilterInfo.FamilyGroup).
                Select(model => model.NumberOfPositions).Distinct().ToList();
            this.KeyRemovalOptions = ModelCollection.Cast<KeySwitchFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedKeySwitchFilterInfo.FamilyGroup).
                Select(model => model.KeyRemovalPosition).Distinct().ToList();
            this.ContactTypeOptions = ModelCollection.Cast<KeySwitchFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedKeySwitchFilterInfo.FamilyGroup).
                Select(model => model.ContactType).Distinct().ToList();
        }

        /// <summary>
        /// Keeps the models whose SystemTypes equals the reference model's. When none match, the
        /// input list is returned unchanged, so a non-empty input never yields an empty result.
        /// </summary>
        private static IList<FilterInfoBase> FilterOnSystemType(IList<FilterInfoBase> filterInfos, FilterInfoBase filterInfoBase)
        {
            var filterBySystemType = filterInfos.Where(m => m.ModelInfo.SystemTypes == filterInfoBase.ModelInfo.SystemTypes).ToList();
            return filterBySystemType.Count > 0 ? filterBySystemType : filterInfos;
        }

        private void UpdateProperties(PalladiomFilterInfo selectedPalladiumFilterInfo)
        {
            // Filters by Family rather than FamilyGroup, so every button count across the
            // Palladiom family is offered.
            this.Buttons = ModelCollection.Cast<PalladiomFilterInfo>().ToList().Where(model => model.Family == selectedPalladiumFilterInfo.Family).
                Select(model => model.NumberOfButtons).Distinct().ToList();
        }

        private void UpdateProperties(PicoFilterInfo selectedPicoFilterInfo)
        {
            // Only an obsolete Pico-family model on a SeeTouchPico faceplate is limited to its own
            // button count. The reference comparison gives one entry when the selected instance is
            // in ModelCollection and an empty list otherwise. Every other path lists the family
            // group's counts.
            if (selectedPicoFilterInfo.ModelInfo.IsObsolete)
            {
                if (selectedPicoFilterInfo.ModelInfo.FamilyCategoryInfoList[0].FamilyType.Equals(FamilyType.Pico))
                {
                    if ((device as ControlStationDeviceModelView).ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem.Equals(FaceplateSystem.SeeTouchPico))
                    {
                        this.Buttons = ModelCollection.Cast<PicoFilterInfo>().ToList().Where(model => model == selectedPicoFilterInfo).
                        Select(model => model.NumberOfButtons).Distinct().ToList();
                    }
                    else
                    {
                        this.Buttons = ModelCollection.Cast<PicoFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedPicoFilterInfo.FamilyGroup).
                        Select(model => model.NumberOfButtons).Distinct().ToList();
                    }
                }
                else
                {
                    this.Buttons = ModelCollection.Cast<PicoFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedPicoFilterInfo.FamilyGroup).
                    Select(model => model.NumberOfButtons).Distinct().ToList();
                }
            }
            else
            {
                this.Buttons = ModelCollection.Cast<PicoFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedPicoFilterInfo.FamilyGroup).
                    Select(model => model.NumberOfButtons).Distinct().ToList();
            }
            // Raise/lower can be toggled only if a model with the same button count and nightlight
            // flag has the opposite raise/lower value.
            IsRaiseLowerEnabled = ModelCollection.Cast<PicoFilterInfo>().ToList().Where(model =>
                                                             model.NumberOfButtons == selectedPicoFilterInfo.NumberOfButtons &&
                                                             model.IsNightLight == selectedPicoFilterInfo.IsNightLight &&
                                                             model.HasRaiseLower != selectedPicoFilterInfo.HasRaiseLower).ToList().Count() > 0;
        }

        /// <summary>
        /// Clears and refills the same list instance, keeping the first category's FamilyGroupType
        /// of each model in first-seen order. The parameter shadows the ModelCollection property.
        /// Every item must be a PicoFilterInfo, or the foreach cast throws.
        /// </summary>
        private void UpdateFilteredFamilyTypesForModels(IList ModelCollection)
        {
            if (FilteredFamilyGroupTypes == null)
                FilteredFamilyGroupTypes = new List<FamilyGroupType>();
            FilteredFamilyGroupTypes.Clear();
            foreach (PicoFilterInfo model in ModelCollection)
            {
                if (!FilteredFamilyGroupTypes.Contains(model.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType))
                {
                    FilteredFamilyGroupTypes.Add(model.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType);
                }
            }
            base.RaisePropertyChangedEvent("FilteredPicoTypes");
        }

        private void UpdateProperties(TableTopFilterInfo selectedTableTopFilterInfo)
        {
            // Lists the distinct button counts in the selected table-top family group.
            this.Buttons = ModelCollection.Cast<TableTopFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedTableTopFilterInfo.FamilyGroup).
                Select(model => model.NumberOfButtons).Distinct().ToList();
        }

        private void UpdateProperties(GrafikEyeFilterInfo selectedGrafikEyeFilterInfo)
        {
            // Adds the selection when it is missing, so its own zone count always appears in
            // Zones.
            if (!ModelCollection.Contains(selectedGrafikEyeFilterInfo)) {
                ModelCollection.Add(selectedGrafikEyeFilterInfo);
            }
            this.Zones = ModelCollection.Cast<GrafikEyeFilterInfo>().ToList().Where(model => model.FamilyGroup == selectedGrafikEyeFilterInfo.FamilyGroup).
                Select(model => model.NumberOfZones).Distinct().ToList();

            int numberOfShadeGroups = selectedGrafikEyeFilterInfo.NumberOfShadeGroups;

            IList<int> shadeList = new List<int>();

            // The bound is inclusive, so 3 shade groups gives the choices 0, 1, 2 and 3.
            for (int i = 0; i <= numberOfShadeGroups; i++)
            {
                shadeList.Add(i);
            }

            this.ShadeGroups = shadeList;
        }

        private void UpdateProperties(QSSliderFilterInfo selectedQSSliderFilterInfo)
        {
            // Adds the selection when it is missing, so its slider count is always offered.
            if (!ModelCollection.Contains(selectedQSSliderFilterInfo))
            {
                ModelCollection.Add(selectedQSSliderFilterInfo);
            }

            includeTakeSwitch = selectedQSSliderFilterInfo.IncludesTakeSwitch;

            // Slider counts come only from models in the family group with the same take-switch
            // setting, sorted ascending and without duplicates. The backing field is assigned, so
            // no notification fires here.
            this.sliders = ModelCollection.Cast<QSSliderFilterInfo>()
                .Where(model => model.FamilyGroup == selectedQSSliderFilterInfo.FamilyGroup && model.IncludesTakeSwitch == includeTakeSwitch)
                .OrderBy(model => model.NumberOfSliders).Select(model => model.NumberOfSliders).Distinct().ToList();

            int numberOfSliders = this.NumberOfSliders;

            ArrayList result = new ArrayList();

            // Index 0 is the localized "none" entry, followed by "1" up to the count. For example,
            // 3 gives None, 1, 2, 3. A count of 1 breaks after None, and a count of 0 also gives
            // only None.
            for (int i = 0; i <= numberOfSliders; i++)
            {
                if (i == 0)
                {
                    result.Add(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GMSTR_NONE));
                    if(numberOfSliders == 1) break;
                    continue;
                }
                result.Add(i.ToString());
            }

            MasterSliders = result;
            // Raised by hand because sliders and includeTakeSwitch were set through their fields.
            RaisePropertyChangedEvent(nameof(Sliders));
            RaisePropertyChangedEvent(nameof(NumberOfSliders));
        }
    }
}
