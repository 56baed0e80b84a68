/*
 * Builds the level summary text for a zone layer node from seventeen bound values. Restore
 * settings on the zone layer model view first replace the light and switched levels. The text then
 * comes either from a linked natural show or from the light, switched, shade lift and shade tilt
 * channels, combined by ConverterUtilities.GetLevelDisplayStringForParent. Either a CCT suffix or
 * a restore suffix may then be appended, but never both.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;

using m = Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
// The zone layer's assigned action is its assignment command type (033's AreaModelView tests NoAction on it).
using AssignmentAssignedAction = Belridor.Gulliver.InfoObjects.ReferenceInfo.AssignmentCommandType;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    public class ZoneLayerNodeLevelValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Reader instance fetched once per converter and reused for the varying-level text.
        /// </summary>
        private IBelridorI18NReaderInstance I18Manager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Both ids are cast to I18NStringKey when read; stringIdToDisplayvalueInParenthesis takes
        /// one argument and its result is appended to the summary.
        /// </summary>
        private const int stringIdToDisplayvalueInParenthesis = 11940;
        private const int varyingLevelStringId = 10728;

        //When changing the order of values here, be sure to modify the AssignableObjectTreeLayout.xaml binding order accordingly
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other count, or an unset value in the first four slots, gives an empty string,
            // so a binding still resolving shows nothing.
            if (values == null || values.Count() != 17 ||
                values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue || values[3] == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }

            string levelSummary = string.Empty;
            AssignObjectType assignObjectType = AssignObjectType.ZoneLayer;
            ZoneLayerModelView zoneLayerModelView = null;
            ParameterValueDisplayObject lightLevelValue = null;
            bool isLightVaryingLevelValue = false;

            // The bool and int slots among these are cast directly below. Slots 11, 14 and 16 are
            // read only here and 13 and 15 not at all, but as bound values their changes still
            // re-run the converter.
            if (!(values[0] is ZoneLayerModelView) || values[2] == null || values[4] == null || values[6] == null  || values[8] == null || values[9] == null || values[11] == null || values[14] == null || values[16] == null)
            {
                return string.Empty;
            }
            // Layout: 0 zone layer model view, 1 light level, 2 its varying flag, 3 switched
            // level, 4 its flag, 5 shade lift, 6 its flag, 7 shade tilt, 8 its flag, 9 assigned
            // action, 10 CCT level, 12 program action.
            zoneLayerModelView = (ZoneLayerModelView)values[0];
            lightLevelValue = (ParameterValueDisplayObject)values[1];
            isLightVaryingLevelValue = (bool)values[2];
            
            //Get Light Level Values
            ParameterValueDisplayObject lightSwitchedLevelValue = null;
            ParameterValueDisplayObject shadeTiltLevelValue = null;
            ParameterValueDisplayObject shadeLiftLevelValue = null;
            bool isLightSwitchedLevelVaryingLevelValue = false;
            bool isShadeTiltVaryingLevelValue = false;
            bool isShadeLiftVaryingLevelValue = true;

            if (assignObjectType == AssignObjectType.ZoneLayer)
            {
                if (values[3] == DependencyProperty.UnsetValue || values[4] == DependencyProperty.UnsetValue)
                {
                    return levelSummary;
                }
            }
            lightSwitchedLevelValue = (ParameterValueDisplayObject)values[3];
            isLightSwitchedLevelVaryingLevelValue = (bool)values[4];

            //Get Shade Values
            shadeLiftLevelValue = (ParameterValueDisplayObject)values[5];
            isShadeLiftVaryingLevelValue = (bool)values[6];

            shadeTiltLevelValue = (ParameterValueDisplayObject)values[7];
            isShadeTiltVaryingLevelValue = (bool)values[8];

            //Update Level Values
            UpdateLevelValuesForRestore(zoneLayerModelView, ref lightLevelValue, ref isLightVaryingLevelValue, ref lightSwitchedLevelValue, ref isLightSwitchedLevelVaryingLevelValue);

            // NoAction shows nothing, and neither suffix is appended.
            if ((int)values[9] == (int)AssignmentAssignedAction.NoAction)   //No Action
            {
                return string.Empty;
            }
            else
            {
                // A zone layer tied to a natural show, with an id that is neither null nor
                // int.MinValue, is summarized from the show instead of its channels. It shows the
                // show intensity text, then the varying text, then the light level's
                // DisplayString, which may already be Restore.
                if (zoneLayerModelView.NaturalShowObjectId != null && zoneLayerModelView.NaturalShowObjectId != int.MinValue)
                {
                    if (zoneLayerModelView.DoesShowDefineIntensity())
                    {
                        levelSummary = VisualIdManager.GetManager().GetString(I18NStringKey.NATSHOW_INTENSITY_DISPLAY, new object[] { });
                    }
                    else if (zoneLayerModelView.IsVaryingLevelValue)
                    {
                        levelSummary = I18Manager.GetString((I18NStringKey)varyingLevelStringId);
                    }
                    else if (zoneLayerModelView.LevelValue != null)
                    {
                        levelSummary = lightLevelValue.DisplayString;
                    }
                    else
                    {
                        levelSummary = string.Empty;
                    }
                
                }
                else
                {
                    var lightSummary = string.Empty;
                    var lightSwitchedSummary = string.Empty;
                    var shadeLiftSummary = string.Empty;
                    var shadeTiltSummary = string.Empty;

                    // Each channel shows the varying text when its flag is set, else its
                    // DisplayString; a null channel stays empty and drops out of the parent
                    // summary. Example: light 50% and shade lift 100% with the other two null use
                    // the two-item pattern.
                    if (lightLevelValue != null)
                    {
                        lightSummary = isLightVaryingLevelValue ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : lightLevelValue.DisplayString;
                    }

                    if (lightSwitchedLevelValue != null)
                    {
                        lightSwitchedSummary = isLightSwitchedLevelVaryingLevelValue ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : lightSwitchedLevelValue.DisplayString;
                    }

                    if (shadeLiftLevelValue != null)
                    {
                        shadeLiftSummary = isShadeLiftVaryingLevelValue ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : shadeLiftLevelValue.DisplayString;
                    }

                    if (shadeTiltLevelValue != null)
                    {
                        shadeTiltSummary = isShadeTiltVaryingLevelValue ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : shadeTiltLevelValue.DisplayString;
                    }

                    levelSummary = ConverterUtilities.GetLevelDisplayStringForParent(new string[] { lightSummary, lightSwitchedSummary, shadeLiftSummary, shadeTiltSummary });
                
                }
            }
            
            var cctLevelValue = values[10] as ParameterValueDisplayObject;
            var programAction = values[12] as ProgramAction;

            if (cctLevelValue != null && !zoneLayerModelView.IsVaryingLockedLevelValue) //if IsVaryingLockedLevelValue is true, don't append lockLevel/CCT string
            {
                //1007067 - Do not allow the addition of  "(CCT)" and/or "(Lock Level)" string on summary of zone layer Features Groups tab when Action = Define Area Scenes
                if (programAction != ProgramAction.DefineAreaScenes)
                {
                    if (cctLevelValue.DisplayValue == (int)DefineCCTOption.LockCCT || cctLevelValue.DisplayValue == (int)DefineCCTOption.ColorChange)
                    {
                        levelSummary += VisualIdManager.GetManager().GetString((I18NStringKey)stringIdToDisplayvalueInParenthesis, new object[] { cctLevelValue.DisplayString });
                        // Returning here skips the restore suffix below, so a node never shows
                        // both suffixes.
                        return levelSummary;
                    }
                }
            }

            // && binds tighter than ||, so each null check guards only its own restore test; a
            // restore option on either the normal or the switched-load value adds the suffix built
            // from the Restore text.
            if (zoneLayerModelView.RestoreLevelValue != null && m.GotoLevelOptionExtensionMethods.IsRestoreLevelValue((GoToLevelOption)zoneLayerModelView.RestoreLevelValue.DisplayValue) ||
                zoneLayerModelView.RestoreLevelValueForSwitchedLoads != null && m.GotoLevelOptionExtensionMethods.IsRestoreLevelValue((GoToLevelOption)zoneLayerModelView.RestoreLevelValueForSwitchedLoads.DisplayValue))
            {
                levelSummary += VisualIdManager.GetManager().GetString((I18NStringKey)stringIdToDisplayvalueInParenthesis, new object[] { BelridorEnum.GetValueString(GoToLevelOption.Restore) });
            }

            return levelSummary;
        }

        /// <summary>
        /// Works through ref parameters so Convert's locals are replaced in place; each pair is
        /// replaced only when its own restore value is a restore option, and the other pair keeps
        /// its value.
        /// </summary>
        private static void UpdateLevelValuesForRestore(ZoneLayerModelView zoneLayerModelView, 
                                                        ref ParameterValueDisplayObject levelValue, ref bool isVaryingLevelValue,
                                                        ref ParameterValueDisplayObject switchedLevelValue, ref bool isVaryingSwitchedLevelValue)
        {
            if (zoneLayerModelView.RestoreLevelValue != null && m.GotoLevelOptionExtensionMethods.IsRestoreLevelValue((GoToLevelOption)zoneLayerModelView.RestoreLevelValue.DisplayValue))
            {
                isVaryingLevelValue = zoneLayerModelView.IsVaryingRestoreLevelValue;
                // Built fresh rather than taken from the model view, with Restore as both its text
                // and its value.
                levelValue = new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Restore), (int)GoToLevelOption.Restore, AssignmentCommandType.ApplyValue);
            }

            if (zoneLayerModelView.RestoreLevelValueForSwitchedLoads != null && m.GotoLevelOptionExtensionMethods.IsRestoreLevelValue((GoToLevelOption)zoneLayerModelView.RestoreLevelValueForSwitchedLoads.DisplayValue))
            {
                isVaryingSwitchedLevelValue = zoneLayerModelView.IsVaryingRestoreLevelForSwitchedLoads;
                switchedLevelValue = new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Restore), (int)GoToLevelOption.Restore, AssignmentCommandType.ApplyValue);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return (new object[] { Binding.DoNothing });
        }
    }
}
