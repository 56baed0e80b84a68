/*
 * Builds the one-line summary text shown for a ShadeGroupModelView in the optimizer assignment
 * views. If the group has an optimizer show, the text is its facade direction, a localized label
 * and the show name. Otherwise the area's optimizer is looked up, the programming entry for the
 * group's assigned facade gives three stages, and the group's preset assignments are walked up
 * through preset, programming and stage parents to find the chosen level for each stage. A
 * converter parameter of true, or a string that parses as true, adds a localized weather-aware
 * note when the parent area reports one.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class PresetAssignmentSettingConverterForNlo : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a ShadeGroupModelView, since any other type fails the cast, and
            // its ParentModelView is later cast to AreaModelView, so both must hold for every
            // bound item.
            var shadeGroup = (ShadeGroupModelView)value;

            var showText = string.Empty;
            var showHasWeatherAwareLP = false;

            // The parameter may be a real bool or text such as "True" or "false", which
            // bool.TryParse reads case-insensitively; null or unparsable text leaves the
            // weather-aware note off.
            if (parameter != null)
            {
                if (parameter is bool b)
                {
                    showHasWeatherAwareLP = b;
                }
                else
                {
                    if (bool.TryParse(parameter.ToString(), out var boolParsed))
                    {
                        showHasWeatherAwareLP = boolParsed;
                    }
                }
            }
            
            if (shadeGroup.NaturalLightOptimizerShowMV != null)
            {
                var facade = shadeGroup.FacadeDirection;

                showText = $"{facade}, {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeGroup_NaturalLightOptimizerShow)} {shadeGroup.NaturalLightOptimizerShowMV.Name}";
            }
            else
            {
                InfoObjects.ReferenceInfo.ParameterValueDisplayObject selectedSeasonValues = null;
                InfoObjects.ReferenceInfo.ParameterValueDisplayObject selectedV1Values = null;
                InfoObjects.ReferenceInfo.ParameterValueDisplayObject selectedPCSValues = null;

                // createIfNotFound is false, so building this display text never adds an optimizer
                // to the area.
                var nlo = ModelViewCache.GetModelView<NaturalLightOptimizerModelView>(Belridor.Gulliver.DomainObjects.NaturalLightOptimizerManager.Instance.GetNaturalLightOptimizer(((AreaModelView)shadeGroup.ParentModelView).Area, createIfNotExists: false));
                // All three lookups search for the same facade entry; when no entry matches the
                // group's facade, or the group has no facade, each stage is null and its slot in
                // the text stays empty.
                var fadeFighter = nlo.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroup.FacadeAssignedTo?.Id)?.FadeFighterStage;
                var privacy = nlo.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroup.FacadeAssignedTo?.Id)?.PrivacyStage;
                var views = nlo.NaturalLightOptimizerFadeFighterProgramming.FirstOrDefault(nlo => nlo.AssociatedFacade.Id == shadeGroup.FacadeAssignedTo?.Id)?.ViewStage;

                // Only assignments whose parent chain is preset, then programming, then optimizer
                // stage count; a stage is matched by Id, and a later assignment to the same stage
                // overwrites an earlier one.
                foreach (var presetAssignment in shadeGroup.AssociatedPresetAssignments)
                {
                    if (presetAssignment.ParentModelView is @PresetModelView preset)
                    {
                        if (preset.ParentModelView is @ProgrammingModelView programming)
                        {
                            if (programming.ParentModelView is @NaturalLightOptimizerStageModelView stage)
                            {
                                if (fadeFighter != null && fadeFighter.Id == stage.Id)
                                {
                                    selectedSeasonValues = GetSelectedNLOValueFromPresetAssignment(presetAssignment);
                                }
                                else if (privacy != null && privacy.Id == stage.Id)
                                {
                                    selectedV1Values = GetSelectedNLOValueFromPresetAssignment(presetAssignment);
                                }
                                else if (views != null && views.Id == stage.Id)
                                {
                                    selectedPCSValues = GetSelectedNLOValueFromPresetAssignment(presetAssignment);
                                }
                            }
                        }
                    }
                }

                var facade = shadeGroup.FacadeDirection;
                // A stage with no matching value interpolates as an empty segment, giving text
                // such as "North, A, , B".
                showText = $"{facade}, {selectedSeasonValues}, {selectedPCSValues}, {selectedV1Values}";
            }

            if (showHasWeatherAwareLP)
            {
                // A null HasWeatherAwareNLO is treated as false, so the note is added only when
                // the area explicitly reports true.
                if (((AreaModelView)shadeGroup.ParentModelView).HasWeatherAwareNLO ?? false)
                {
                    showText = $"{showText} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CS_NaturalLightOptimizationAssignmentPresetSettings_WeatherAware)} {BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NaturalLightOptimizer_WeatherAware_Preset)}";
                }
            }

            return showText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the first level parameter whose DisplayValue equals the assignment's Level and
        /// whose command matches its AssignmentCommandType, or null when none matches.
        /// </summary>
        private InfoObjects.ReferenceInfo.ParameterValueDisplayObject GetSelectedNLOValueFromPresetAssignment(PresetAssignmentModelView presetAssignment)
        {
            return presetAssignment.LevelParameterCollection.FirstOrDefault(i => i.DisplayValue == presetAssignment.Level && i.DisplayObjectCommand == presetAssignment.AssignmentCommandType);
        }
    }
}
