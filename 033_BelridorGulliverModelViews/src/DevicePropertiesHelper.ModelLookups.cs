/*
 * Picks the replacement product model when one device option changes. Each lookup starts from the
 * current SelectedModel, cast to the filter-info type of its device family, and narrows a
 * candidate list (usually ModelCollection, in two cases a list fetched from the family group) to
 * models that match the new option while keeping the selected model's other traits. Slider, sensor
 * and tabletop lookups pass their matches, with the selected model, to FilterOnSystemType and take
 * its first result. Pico and Palladiom lookups fall back to looser match sets when a strict one is
 * empty, then prefer the same appearance or the most buttons. SelectedModel must already hold the
 * matching filter-info type, because every lookup casts it without a check.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DomainObjects;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Class that helps in evaluating the model to show,
    /// When any property of an object changes / user changes a value that has the potential to change the device model.
    /// </summary>
    public partial class DevicePropertiesHelper : NotifiableDependencyObjectBase
    {
        #region Methods

        /// <summary>
        /// Gets the filtered QSSliderInfo for the specified include take switch, number of sliders and type.
        /// </summary>
        /// <param name="value">Include Take switch value</param>
        /// <returns>Filtered QSSliderInfo.</returns>
        private QSSliderFilterInfo GetQSSliderModelbyIncludeTakeSwitch(bool value)
        {
            // The cast fails unless SelectedModel is a QSSliderFilterInfo, so this is only valid
            // while a slider device is selected.
            var selectedQSSliderInfo = (QSSliderFilterInfo)SelectedModel;
            // Candidates must match both the requested take-switch flag and the current
            // NumberOfSliders; this assumes at least one model survives, since the first element
            // of the FilterOnSystemType result is taken directly.
            return (QSSliderFilterInfo)FilterOnSystemType(ModelCollection.Cast<QSSliderFilterInfo>().ToList().Where(model =>
                                    model.IncludesTakeSwitch == value &&
                                    model.NumberOfSliders == NumberOfSliders).ToList().ToArray(), selectedQSSliderInfo)[0];
        }

        /// <summary>
        /// Gets the filtered SensorInfo for the specified coverage range and type.
        /// </summary>
        /// <param name="value">Sensor Coverage</param>
        /// <returns>Filtered SensorInfo.</returns>
        private SensorFilterInfo GetSensorModelByCoverageRange(int? value)
        {
            var selectedSesnorInfo = (SensorFilterInfo)SelectedModel;
            // Matches on exact coverage equality, so a null value only matches models whose
            // MaxCoverageRange is also null.
            return (SensorFilterInfo)FilterOnSystemType(ModelCollection.Cast<SensorFilterInfo>().Where(model =>
                                    model.MaxCoverageRange == value).ToList().ToArray(), selectedSesnorInfo)[0];
        }

        /// <summary>
        /// Gets the filtered Table Top Device Model for the specified number of buttons.
        /// </summary>
        /// <param name="numberOfButtons">Number of Buttons.</param>
        /// <returns>Filtered Table Top Device Model.</returns>
        private TableTopFilterInfo GetTableTopModelByButtons(int numberOfButtons)
        {
            var selectedTableTopFilterInfo = (TableTopFilterInfo)SelectedModel;
            // Only the button count is matched here; any further narrowing comes from
            // FilterOnSystemType, and its first result is returned.
            return (TableTopFilterInfo)FilterOnSystemType(ModelCollection.Cast<TableTopFilterInfo>().Where(model =>
                                    model.NumberOfButtons == numberOfButtons).ToList().ToArray(), selectedTableTopFilterInfo)[0];
        }

        /// <summary>
        /// Gets the filtered Pico Device Model for the specified pico type.
        /// </summary>
        /// <param name="picoEngravingType">Pico 4 Button engraving type.</param>
        /// <returns>Filtered Pico Device Model.</returns>
        private PicoFilterInfo GetPicoModelByEngravingType(Pico4ButtonEngravingType picoEngravingType)
        {
            PicoFilterInfo selectedPicoFilterInfo = (PicoFilterInfo)this.SelectedModel;
            // Unlike the other Pico lookups, this one fetches the device's family group with the
            // project's filter parameters instead of using ModelCollection, and drops obsolete
            // models. The result keeps the selected model's 4-button type, device type and button
            // count. Standard asks for a non-engravable model and any other engraving type for an
            // engravable one. FirstOrDefault returns null when nothing matches.
            return ProductInfoHelper.GetPicoFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo.Id, ProjectModelView.GetInstance.GetModelFilterParameters())
                .Where(modelInfo => !modelInfo.ModelInfo.IsObsolete).ToList().Cast<PicoFilterInfo>().Where(model => model.Pico4ButtonType == selectedPicoFilterInfo.Pico4ButtonType &&
                                model.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == selectedPicoFilterInfo.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType &&
                                model.NumberOfButtons == selectedPicoFilterInfo.NumberOfButtons &&
                                ((picoEngravingType == Pico4ButtonEngravingType.Standard) ? !model.ModelInfo.Is4ButtonEngravable : model.ModelInfo.Is4ButtonEngravable)).FirstOrDefault();
        }

        /// <summary>
        /// Sets the engraving style and, where needed, the matching Palladiom Device Model.
        /// </summary>
        /// <param name="newPalladiomEngravingOrderStyle">New Palladiom Engraving Style.</param>
        private void SetPalladiomEngravingOrderStyle(EngravingOrderStyle newPalladiomEngravingOrderStyle)
        {
            // A new model is looked up only when switching to or from CustomEngraving; a change
            // between two other styles only updates the device's style.
            if (newPalladiomEngravingOrderStyle == EngravingOrderStyle.CustomEngraving || PalladiomEngravingOrderStyle == EngravingOrderStyle.CustomEngraving)
            {
                PalladiomFilterInfo selectedPalladiomFilterInfo = (PalladiomFilterInfo)this.SelectedModel;

                // Fresh family-group list with obsolete models removed, so the replacement is
                // never obsolete.
                List<PalladiomFilterInfo> PalladiomFilterInfos =
                    ProjectModelView.GetInstance.GetPalladiomFilterInfosForFamilyGroup(ControlStationDevice.ModelInfo)
                                                 .Where(modelInfo => !modelInfo.ModelInfo.IsObsolete)
                                                 .ToList();

                // Keeps button count and both column raise/lower flags and excludes 4-button
                // raise/lower kits. CustomEngraving selects models whose
                // IsStandardEngravingPalladiomKeypad() is true, and any other style selects those
                // where it is false. If nothing matches, SelectedModel is set to null.
                SelectedModel = PalladiomFilterInfos.Cast<PalladiomFilterInfo>().Where(model =>
                                        model.NumberOfButtons == selectedPalladiomFilterInfo.NumberOfButtons &&
                                        model.HasFirstColumnRaiseLower == selectedPalladiomFilterInfo.HasFirstColumnRaiseLower &&
                                        model.HasSecondColumnRaiseLower == selectedPalladiomFilterInfo.HasSecondColumnRaiseLower &&
                                        !IsFourBPalladiomWithRaiseLower(model) &&
                                        (newPalladiomEngravingOrderStyle == EngravingOrderStyle.CustomEngraving ?
                                        model.ModelInfo.IsStandardEngravingPalladiomKeypad() : !model.ModelInfo.IsStandardEngravingPalladiomKeypad())).FirstOrDefault();
            }

            // Runs in every case, after any model change above, so the style is always pushed to
            // the device.
            ControlStationDevice.SetEngravingOrderStyle(newPalladiomEngravingOrderStyle);
        }

        /// <summary>
        /// Returns a boolean on whether the Palladiom Filter Info is a 4B Palladiom with Raise Lower
        /// </summary>
        private static bool IsFourBPalladiomWithRaiseLower(PalladiomFilterInfo palladiomFilterInfo)
        {
            // Stays false for null input and for appearance types other than the two Palladiom kit
            // types.
            bool isFourBPalladiomWithRaiseLower = false;

            if (palladiomFilterInfo is not null)
            {
                // Each kit appearance type supplies its own IsFourBPalladiomWithRaiseLower check,
                // so the appearance is cast to whichever type it matches.
                if (palladiomFilterInfo.ModelInfo.ModelAppearance is ModelAppearanceType.PalladiomKits)
                {
                    isFourBPalladiomWithRaiseLower = ((ModelAppearanceType.PalladiomKits)palladiomFilterInfo.ModelInfo.ModelAppearance).IsFourBPalladiomWithRaiseLower();
                }
                else if (palladiomFilterInfo.ModelInfo.ModelAppearance is ModelAppearanceType.PalladiomInternationalKits)
                {
                    isFourBPalladiomWithRaiseLower = ((ModelAppearanceType.PalladiomInternationalKits)palladiomFilterInfo.ModelInfo.ModelAppearance).IsFourBPalladiomWithRaiseLower();
                }
            }

            return isFourBPalladiomWithRaiseLower;
        }

        /// <summary>
        /// Raise Property Changes For InWall Sensors.
        /// </summary>
        private void RaisePropertyChangesForInWallSensors()
        {
            // Notifies bindings to re-read these three in-wall sensor properties by name; the
            // strings must match the property names exactly.
            RaisePropertyChangedEvent("SelectedPoleType");
            RaisePropertyChangedEvent("SelectedSensorType");
            RaisePropertyChangedEvent("SelectedTechType");
        }

        /// <summary>
        /// Gets the filtered Pico Device Model for the specified pico type.
        /// </summary>
        /// <param name="picoType">Pico Type</param>
        /// <returns>Filtered Pico Device Model.</returns>
        private PicoFilterInfo GetPicoModelByPicoType(Pico4ButtonType picoType)
        {
            IList<PicoFilterInfo> picoFilterInfos = null;

            // Every branch limits candidates to 4-button models; only these four Pico4ButtonType
            // values are handled.
            if (picoType == Pico4ButtonType.DualGroup)
            {
                // DualGroup maps to the dual-scene keypad.
                picoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model => model.NumberOfButtons == 4 && model.IsDualSceneKeypad).ToList();
            }
            else if (picoType == Pico4ButtonType.ToggleGroup)
            {
                // ToggleGroup needs a model that is none of raise/lower, dual-scene or scene-preset,
                // which keeps it apart from the other three branches.
                picoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model => model.NumberOfButtons == 4 && (!model.HasRaiseLower && !model.IsDualSceneKeypad && !model.IsScenePresetKeypad)).ToList();
            }
            else if (picoType == Pico4ButtonType.RaiseLowerGroup)
            {
                picoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model => model.NumberOfButtons == 4 && model.HasRaiseLower).ToList();
            }
            else if (picoType == Pico4ButtonType.ScenePreset)
            {
                picoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model => model.NumberOfButtons == 4 && model.IsScenePresetKeypad).ToList();
            }

            // Takes the first candidate in ModelCollection order; there is no further ranking.
            return picoFilterInfos[0];
        }

        /// <summary>
        /// Gets the filtered Pico Device Model for the specified number of buttons.
        /// </summary>
        /// <param name="numberOfButtons">Number of Buttons.</param>
        /// <returns>Filtered Pico Device Model.</returns>
        private PicoFilterInfo GetPicoModelByButtons(int numberOfButtons)
        {
            // The selected model supplies the raise/lower and night-light traits to keep while the
            // button count changes.
            PicoFilterInfo selectedPicoFilterInfo = (PicoFilterInfo)this.SelectedModel;

            IList<PicoFilterInfo> PicoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model =>
                                    model.NumberOfButtons == numberOfButtons).ToList();

            // Strict set: same raise/lower and night-light flags as the selected model and not
            // obsolete.
            IList<PicoFilterInfo> filteredPicoFilterInfos =
                    (PicoFilterInfos.Where(model => model.HasRaiseLower == selectedPicoFilterInfo.HasRaiseLower &&
                                                    model.IsNightLight == selectedPicoFilterInfo.IsNightLight &&
                                                    !model.ModelInfo.IsObsolete)).ToList();

            // If no model passes the strict set, every model with the requested button count is
            // kept, obsolete ones included. For example, asking for 2 buttons while a night-light
            // model is selected, with no 2-button night-light model available, leaves all 2-button
            // models.
            if (filteredPicoFilterInfos.Count() > 0)
            {
                PicoFilterInfos = filteredPicoFilterInfos;
            }

            foreach (PicoFilterInfo picoFilterInfo in PicoFilterInfos)
            {
                // Prefers a candidate whose appearance has the same localized display string as
                // the selected model, so the finish or style stays the same across the change.
                if (((Enum)((PicoFilterInfo)this.SelectedModel).ModelInfo.ModelAppearance).GetValueString(typeof(I18NInformationAttribute)).Equals(((Enum)picoFilterInfo.ModelInfo.ModelAppearance).GetValueString(typeof(I18NInformationAttribute))))
                {
                    return picoFilterInfo;
                }
            }

            // With no appearance match, the first candidate in list order is returned.
            return PicoFilterInfos[0];
        }

        /// <summary>
        /// Gets the filtered Pico Device Model for the specified raise lower value.
        /// </summary>
        /// <param name="value">Raise Lower Value.</param>
        /// <returns>Filtered Pico Device Model.</returns>
        public PicoFilterInfo GetPicoModelByRaiseLower(bool value)
        {
            // Mirrors GetPicoModelByButtons with the roles swapped: raise/lower is the new value,
            // and the button count and night-light flag are kept from the selection.
            var selectedPicoFilterInfo = (PicoFilterInfo)SelectedModel;
            var PicoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model =>
                                    model.HasRaiseLower == value).ToList();


            var filteredPicoFilterInfos =
                       (PicoFilterInfos.Where(model => model.NumberOfButtons == selectedPicoFilterInfo.NumberOfButtons &&
                                                       model.IsNightLight == selectedPicoFilterInfo.IsNightLight &&
                                                       !model.ModelInfo.IsObsolete)).ToList();

            // Same fallback as the button lookup: an empty strict set leaves every model with the
            // requested raise/lower value, obsolete ones included.
            if (filteredPicoFilterInfos.Count() > 0)

                PicoFilterInfos = filteredPicoFilterInfos;


            foreach (PicoFilterInfo picoFilterInfo in PicoFilterInfos)
            {
                // Appearance match by localized display string, so a change in raise/lower keeps
                // the same finish when one exists.
                if (((Enum)((PicoFilterInfo)this.SelectedModel).ModelInfo.ModelAppearance).GetValueString(typeof(I18NInformationAttribute)).Equals(((Enum)picoFilterInfo.ModelInfo.ModelAppearance).GetValueString(typeof(I18NInformationAttribute))))
                {
                    return picoFilterInfo;
                }
            }
            return PicoFilterInfos[0];
        }

        /// <summary>
        /// Gets the filtered Palladiom Device Model for the specified first column raise lower value.
        /// </summary>
        /// <param name="value">Raise Lower Value.</param>
        /// <returns>Filtered Palladiom Device Model.</returns>
        public PalladiomFilterInfo GetPalladiomByFirstCLRaiseLower(bool value)
        {
            // The first-column raise/lower is the new value; the second-column flag is kept from
            // the selected model when possible.
            var selectedPalladiomFilterInfo = (PalladiomFilterInfo)SelectedModel;
            var PalladiomFilterInfos = ModelCollection.Cast<PalladiomFilterInfo>().Where(model =>
                                    model.HasFirstColumnRaiseLower == value).ToList();

            /*
             * If the second column filter leaves no models (e.g. when the selected number of columns is 5 and
             * the searched column raise lower is false), indexing would fail.
             * So if the result is empty, it is initialized with all models.
             */
            IList<PalladiomFilterInfo> filteredPalladiomFilterInfos = PalladiomFilterInfos.Where(model => model.HasSecondColumnRaiseLower == selectedPalladiomFilterInfo.HasSecondColumnRaiseLower).ToList();

            if (filteredPalladiomFilterInfos.Count == 0)
            {
                filteredPalladiomFilterInfos = PalladiomFilterInfos;
            }

            // Starts as the whole column-filtered set, so devices with other than one button group
            // skip the next narrowing.
            IList<PalladiomFilterInfo> sameModelAppearanceRaiseLowerModels = filteredPalladiomFilterInfos;

            // Only for a device with exactly one child button group are candidates limited to
            // single-button-group models with the selected model's standard-engraving flag.
            if (ControlStationDevice != null && ControlStationDevice.ChildButtonGroupModelViewCollection.Count == 1)
            {
                sameModelAppearanceRaiseLowerModels = filteredPalladiomFilterInfos.Where(model =>
                                        model.ModelInfo.IsStandardEngravingPalladiomKeypad == selectedPalladiomFilterInfo.ModelInfo.IsStandardEngravingPalladiomKeypad &&
                                        model.ModelInfo.ButtonGroupInfoList.Count == 1).ToList();
            }

            // That narrowing is applied only if it leaves at least one model; otherwise the
            // column-filtered set stays.
            if (sameModelAppearanceRaiseLowerModels.Count() > 0)

                filteredPalladiomFilterInfos = sameModelAppearanceRaiseLowerModels;

            // The candidate with the most buttons wins; for example, among 2-, 3- and 4-button
            // candidates the 4-button model is returned, and ties keep list order.
            return filteredPalladiomFilterInfos.OrderByDescending(model => model.NumberOfButtons).ElementAt(0);
        }

        /// <summary>
        /// Gets the filtered Pico Device Model for the specified family group type.
        /// </summary>
        /// <param name="value">Family Group Type.</param>
        /// <returns>Filtered Pico Device Model.</returns>
        private PicoFilterInfo GetPicoModelByFamilyGroupType(FamilyGroupType value)
        {
            // The family group is read from the first family-category entry of each model, so
            // every model in ModelCollection must have at least one.
            var PicoFilterInfos = ModelCollection.Cast<PicoFilterInfo>().Where(model =>
                                    model.ModelInfo.FamilyCategoryInfoList[0].FamilyGroupType == value).ToList();

            // The first model in the new family group is returned, and no other trait of the
            // selected model is kept.
            return PicoFilterInfos[0];
        }
        #endregion
    }
}
