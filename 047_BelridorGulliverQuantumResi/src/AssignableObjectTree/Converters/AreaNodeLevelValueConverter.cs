/*
 * Builds the level summary text shown beside an area or zone node for one assignment type, using
 * the AssignObjectType in values[1] to decide which other bound values to read. Lighting reads
 * only a sensor association count and the level pair at values[2] and values[3]. Every other type
 * casts values[0] to AreaModelView and takes up to five level/varying pairs from values[2] through
 * values[9], plus load shed data at values[18] and a program action at values[20]. For Switch,
 * UpdateLevelValuesForRestore overrides the pairs first. Each case then writes text only when its
 * descendant count is nonzero, and SetLevelValueString turns one pair into text.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using static Belridor.Gulliver.ModelViews.AreaModelView;

namespace Belridor.Gulliver.QuantumResi.AssignableObjectTree.Converters
{
    /// <summary>
    /// Holds no per-call state; its only field is the string reader, fetched once when the
    /// converter is created.
    /// </summary>
    public class AreaNodeLevelValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// The I18 n manager
        /// </summary>
        private IBelridorI18NReaderInstance I18Manager = BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// The string identifier to display value in parenthesis
        /// </summary>
        private const int stringIdToDisplayvalueInParenthesis = 11940;

        /// <summary>
        /// The varying level string identifier
        /// </summary>
        private const int varyingLevelStringId = 10728;


        /// <summary>
        /// Convert AssignedObject Data values to summary description string.
        /// </summary>
        /// <param name="values">Values from model that will be converted to string.</param>
        /// <param name="targetType">Target type to be converted.</param>
        /// <param name="parameter">Paramter to be passed to convert.</param>
        /// <param name="culture">Culture object to be used for conversion.</param>
        /// <returns>Converted string value to be used for view.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first four bindings are checked here. Later indexes are checked per type,
            // or not at all, so a type whose branch reads them needs them bound.
            if (values[0] == DependencyProperty.UnsetValue ||
                    values[1] == DependencyProperty.UnsetValue ||
                    values[2] == DependencyProperty.UnsetValue ||
                    values[3] == DependencyProperty.UnsetValue)
            {
                // Returns an empty string, not null, so the bound text is simply blank while the
                // bindings are unresolved.
                return string.Empty;
            }

            // Starts empty, so any case whose gate fails returns an empty string.
            var levelValue = string.Empty;
            // values[1] is cast directly, so once it is set it must be a boxed AssignObjectType.
            var refType = (AssignObjectType)values[1];

            if (refType == AssignObjectType.Lighting)
            {
                var levelData = values[0] as AreaModelView;
                //Reason for null check for AreaModelView is that, DescendantActiveSensorAssociationCount output is the sum of DescendantActiveSensorAssociationCount and DescendantActiveHVACZoneAssociationCount which is not the behaviour expected for this converter.
                //In case of AreaModelView, The DescendantActiveHVACZoneAssociationCount which has been added is unwanted.
                //Hence created one more reference to HVACZoneModelView.
                int DescendantActiveSensorAssociationCount = 0;
                if (levelData != null)
                {
                    DescendantActiveSensorAssociationCount = levelData.DescendantActiveSensorAssociationCount;
                }
                else if (values[0] is HVACZoneModelView)
                {
                    DescendantActiveSensorAssociationCount = (values[0] as HVACZoneModelView).DescendantActiveSensorAssociationCount;
                }

                // When values[0] is neither model view, the count stays 0 and the node shows
                // nothing.
                if (DescendantActiveSensorAssociationCount != 0)
                {
                    // Lighting uses only the values[2]/values[3] pair. A fixed pair whose
                    // DisplayString is "50%" gives "50%", and a varying pair gives the varying
                    // text whatever its value.
                    levelValue = SetLevelValueString((ParameterValueDisplayObject)values[2], (bool)values[3], (I18NStringKey)varyingLevelStringId);
                }

                // Lighting returns here, so none of the later cases or parenthesized suffixes
                // apply to it.
                return levelValue;
            }

            // Every non-Lighting type needs an AreaModelView in values[0]; this direct cast throws
            // for any other object.
            var levelData1 = (AreaModelView)values[0];

            // The five level/varying pairs keep these defaults unless the first switch fills them.
            ParameterValueDisplayObject levelValue1 = null;
            var isVaryingLevelValue = false;
            ParameterValueDisplayObject switchedLevelValue = null;
            ParameterValueDisplayObject lightingComponentLevelValue1 = null;
            ParameterValueDisplayObject lightingComponentLevelValue2 = null;
            var isVaryingLightingComponentLevelValue1 = false; var isVaryingLightingComponentLevelValue2 = false;
            // Unlike the other flags this one starts true. OccGroup and Hyperion keep the
            // defaults, but their cases below never read these pairs.
            var isvaryingLevelForSwitchedLoads = true;
            switch (refType)
            {
                // OccGroup and Hyperion read their levels from the AreaModelView itself, so no
                // pairs are taken from values.
                case AssignObjectType.OccGroup:
                    break;
                case AssignObjectType.Hyperion:
                    break;
                default:
                    levelValue1 = (ParameterValueDisplayObject)values[2];
                    isVaryingLevelValue = (bool)values[3];
                    if (refType == AssignObjectType.Switch)
                    {
                        // Only Switch checks values[4] and values[5] for unset, returning the
                        // empty text if either is missing.
                        if (values[4] == DependencyProperty.UnsetValue || values[5] == DependencyProperty.UnsetValue)
                        {
                            return levelValue;
                        }
                    }
                    // Indexes 4 to 9 hold the switched-load pair and then the two lighting
                    // component pairs, in that order.
                    switchedLevelValue = (ParameterValueDisplayObject)values[4];
                    isvaryingLevelForSwitchedLoads = (bool)values[5];
                    lightingComponentLevelValue1 = (ParameterValueDisplayObject)values[6];
                    isVaryingLightingComponentLevelValue1 = (bool)values[7];
                    lightingComponentLevelValue2 = (ParameterValueDisplayObject)values[8];
                    isVaryingLightingComponentLevelValue2 = (bool)values[9];
                    break;
            }

            if (refType == AssignObjectType.Switch)
            {
                // Runs before the summary is built, so a restore option replaces the level text
                // and its varying flag. The general and switched-load pairs are handled
                // independently.
                UpdateLevelValuesForRestore(levelData1, ref levelValue1, ref isVaryingLevelValue, ref switchedLevelValue, ref isvaryingLevelForSwitchedLoads);
            }

            switch (refType)
            {
                case AssignObjectType.Switch:
                case AssignObjectType.Dimmer:
                case AssignObjectType.Receptacle:
                case AssignObjectType.FanLoadControl:

                    // Each of the four types is gated on its own descendant count. With a zero
                    // count the text stays empty and no suffix is added.
                    if ((refType == AssignObjectType.Switch && levelData1.DescendantActiveZoneObjectCount != 0) ||
                        (refType == AssignObjectType.Dimmer && levelData1.DescendantActiveContactClosuresZoneObjectCount != 0) ||
                        (refType == AssignObjectType.Receptacle && levelData1.DescendantActiveReceptacleZoneObjectCount != 0) ||
                        (refType == AssignObjectType.FanLoadControl && levelData1.DescendantActiveFanLoadZoneObjectCount != 0))
                    {
                        // A single varying text appears only when all four pairs vary. If any pair
                        // is fixed, the per-pair path below shows fixed values alongside varying
                        // text for the rest.
                        if (isVaryingLevelValue && isvaryingLevelForSwitchedLoads && isVaryingLightingComponentLevelValue1 && isVaryingLightingComponentLevelValue2)
                        {

                            // When chroma zones are active and the area has no LevelValue, the
                            // chroma state label replaces the varying text.
                            if (levelData1.DescendantActiveChromaZoneObjectCount > 0 && levelData1.LevelValue == null)
                            {
                                levelValue = VisualIdManager.GetManager().GetString(I18NStringKey.Chroma_State_Label);
                            }
                            else
                            {
                                levelValue = I18Manager.GetString((I18NStringKey)varyingLevelStringId);
                            }

                        }
                        else
                        {
                            var levelValueDisplayString = string.Empty;
                            var switchedLevelDisplayString = string.Empty;
                            var lightingComponent1Level = string.Empty;
                            var lightingComponent2Level = string.Empty;
                            // A null pair contributes an empty string, so the array passed on
                            // always has four entries in a fixed order: level, switched level,
                            // component 1, component 2.
                            if (levelValue1 != null)
                            {
                                levelValueDisplayString = isVaryingLevelValue ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : levelValue1.DisplayString;
                            }
                            if (switchedLevelValue != null)
                            {
                                switchedLevelDisplayString = isvaryingLevelForSwitchedLoads ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : switchedLevelValue.DisplayString;
                            }
                            if (lightingComponentLevelValue1 != null)
                            {
                                lightingComponent1Level = isVaryingLightingComponentLevelValue1 ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : lightingComponentLevelValue1.DisplayString;
                            }
                            if (lightingComponentLevelValue2 != null)
                            {
                                lightingComponent2Level = isVaryingLightingComponentLevelValue2 ? I18Manager.GetString((I18NStringKey)varyingLevelStringId) : lightingComponentLevelValue2.DisplayString;
                            }

                            // How the four pieces are joined is left to
                            // ConverterUtilities.GetLevelDisplayStringForParent.
                            levelValue = ConverterUtilities.GetLevelDisplayStringForParent(new[] { levelValueDisplayString, switchedLevelDisplayString, lightingComponent1Level, lightingComponent2Level });
                        }

                        // In the load shed program action, areas with dimmed or chroma zones get
                        // the trim level from values[18] put before the summary. For example, trim
                        // "80%" and summary "On" give "80%  On", with two spaces.
                        if ((levelData1.DescendantDimmedZones.Count > 0 || levelData1.DescendantActiveChromaZoneObjectCount > 0) && values[20] is ProgramAction && (ProgramAction)values[20] == ProgramAction.DefineLoadShed && values[18] is ParameterValueDisplayObject)
                        {
                            var loadShedLevel = (ParameterValueDisplayObject)values[18];
                            var isVaryingTrimValue = levelData1.IsVaryingTrimValue;
                            // When the trim, level, switched and first component pairs all vary,
                            // the whole text becomes one varying text instead of a prefix.
                            if (isVaryingLevelValue && isvaryingLevelForSwitchedLoads && isVaryingTrimValue && isVaryingLightingComponentLevelValue1)
                            {
                                levelValue = I18Manager.GetString((I18NStringKey)varyingLevelStringId);
                            }
                            else if (isVaryingTrimValue)
                            {
                                // A varying trim puts the varying text in front instead of the
                                // trim value.
                                levelValue = I18Manager.GetString((I18NStringKey)varyingLevelStringId) + "  " + levelValue;
                            }
                            else
                            {
                                levelValue = loadShedLevel.DisplayString + "  " + levelValue;
                            }
                        }
                        // The suffix block runs only when the binding supplies at least 24 values.
                        if (values.Length > 23)
                        {
                            var loadShedLevel = values[18] as ParameterValueDisplayObject;
                            var showDButtonSceneActionSelected = values[20] as ProgramAction;

                            // Appends the load shed value's name in parentheses under four
                            // conditions: its DisplayValue is one of three command types, the
                            // area's locked level is not varying, and the action is neither area
                            // scenes nor load shed. The as casts make a missing value simply fail
                            // this test.
                            if (loadShedLevel != null && !levelData1.IsVaryingLockedLevelValue &&
                                showDButtonSceneActionSelected != ProgramAction.DefineAreaScenes && showDButtonSceneActionSelected != ProgramAction.DefineLoadShed
                                && (loadShedLevel.DisplayValue == (int)AssignmentCommandType.GrafikTLoadControl || loadShedLevel.DisplayValue == (int)AssignmentCommandType.DisableLoadControl || loadShedLevel.DisplayValue == (int)AssignmentCommandType.DisableChroma))
                            {
                                levelValue += VisualIdManager.GetManager().GetString((I18NStringKey)stringIdToDisplayvalueInParenthesis, loadShedLevel.DisplayString);
                                // This break leaves the switch, so the restore suffix below is
                                // never added after a command suffix.
                                break;
                            }
                            // Otherwise a restore option on either the general or the
                            // switched-load restore level appends the restore level in
                            // parentheses.
                            if (levelData1.RestoreLevelValue != null && ((GoToLevelOption)levelData1.RestoreLevelValue.DisplayValue).IsRestoreLevelValue() || (levelData1.RestoreLevelValueForSwitchedLoads != null && ((GoToLevelOption)levelData1.RestoreLevelValueForSwitchedLoads.DisplayValue).IsRestoreLevelValue()))
                            {
                                levelValue += VisualIdManager.GetManager().GetString((I18NStringKey)stringIdToDisplayvalueInParenthesis, GoToLevelOption.RestoreLevel);
                            }
                        }
                    }
                    break;
                // Drapery, Blind, MotorLoad, Sunban and PartitionWall all show only the
                // values[2]/values[3] pair, each gated on its own descendant count.
                case AssignObjectType.Drapery:
                    if (levelData1.DescendantActiveLeafAreaCount != 0)
                    {
                        levelValue = SetLevelValueString(levelValue1, isVaryingLevelValue, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.Blind:
                    if (levelData1.DescendantActiveShadeGroupCount != 0)
                    {
                        levelValue = SetLevelValueString(levelValue1, isVaryingLevelValue, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.MotorLoad:
                    if (levelData1.DescendantActiveMotorLoadZoneObjectCount != 0)
                    {
                        levelValue = SetLevelValueString(levelValue1, isVaryingLevelValue, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.Sunban:
                    if (levelData1.DescendantActiveDimmingDaylightingAreasCount != 0)
                    {
                        levelValue = SetLevelValueString(levelValue1, isVaryingLevelValue, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.ControlDevice:
                    if (levelData1.DescendantActiveControlDeviceCount != 0)
                    {
                        ParameterValueDisplayObject parameterLevelValue = null;
                        bool isVaryingParameterLevelValue = false;
                        // The product type decides which binding pair holds the control device
                        // level: values[2]/values[3] when IsQuantumOrMyRoomProduct is true,
                        // values[18]/values[19] otherwise.
                        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                        {
                            parameterLevelValue = values[2] as ParameterValueDisplayObject;
                            isVaryingParameterLevelValue = (bool)values[3];
                        }
                        else
                        {
                            // Need to get the CCIPro2 parameter from its corresponding index. This will be available under last 4 entries (2 values per assignment type currently only CCI are handled)
                            parameterLevelValue = values[18] as ParameterValueDisplayObject;
                            isVaryingParameterLevelValue = (bool)values[19];
                        }
                        // A missing or non-display-object value leaves the text empty even when
                        // its varying flag is set.
                        if (parameterLevelValue != null)
                        {
                            levelValue = SetLevelValueString(parameterLevelValue, isVaryingParameterLevelValue, (I18NStringKey)varyingLevelStringId);
                        }
                    }
                    break;
                case AssignObjectType.PartitionWall:
                    if (levelData1.DescendantActivePartitionWallCount != 0)
                    {
                        levelValue = SetLevelValueString(levelValue1, isVaryingLevelValue, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.OccGroup:
                    // Builds up to three segments: occupied, unoccupied and occupancy state. Each
                    // is a label, then the active count and DescendantLeafAreaCount put into a
                    // formatted string, then " - " and the value or varying text.
                    if (levelData1.DescendantActiveOccGroupWithOccupiedLevelAssignments != 0)
                    {
                        levelValue = VisualIdManager.GetManager().GetString(I18NStringKey.Occ_Group_Occupied_Value_State_Label)
                            + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Occupied_Level_State_Label_with_Var, levelData1.DescendantActiveOccGroupWithOccupiedLevelAssignments, levelData1.DescendantLeafAreaCount) + " - "
                            + SetLevelValueString(levelData1.OccupiedLevelValue, levelData1.IsVaryingOccupiedLevel, (I18NStringKey)varyingLevelStringId);
                    }
                    if (levelData1.DescendantActiveOccGroupWithUnoccupiedLevelAssignments != 0)
                    {
                        // The separator is added only after an earlier segment, so when only the
                        // unoccupied count is nonzero the text starts with the unoccupied label.
                        if (!string.IsNullOrEmpty(levelValue))
                        {
                            levelValue += " / ";
                        }

                        levelValue = levelValue + VisualIdManager.GetManager().GetString(I18NStringKey.Occ_Group_Unoccupied_Value_State_Label)
                          + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Occupied_Level_State_Label_with_Var, levelData1.DescendantActiveOccGroupWithUnoccupiedLevelAssignments, levelData1.DescendantLeafAreaCount) + " - "
                          + SetLevelValueString(levelData1.UnoccupiedLevelValue, levelData1.IsVaryingUnoccupiedLevel, (I18NStringKey)varyingLevelStringId);
                    }
                    // The third segment uses the count of all active occupancy groups and the
                    // area's occupancy state.
                    if (levelData1.DescendantActiveOccGroupCount != 0)
                    {
                        if (!string.IsNullOrEmpty(levelValue))
                        {
                            levelValue += " / ";
                        }

                        levelValue = levelValue + VisualIdManager.GetManager().GetString(I18NStringKey.OccupancyState_Label)
                       + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Occupied_Level_State_Label_with_Var, levelData1.DescendantActiveOccGroupCount, levelData1.DescendantLeafAreaCount) + " - "
                       + SetLevelValueString(levelData1.OccupancyState, levelData1.IsVaryingOccupancyState, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.Hyperion:
                    // Hyperion follows the same pattern with two segments, state then mode, joined
                    // by " / ".
                    if (levelData1.DescendantActiveHyperionStateCount != 0)
                    {
                        levelValue = VisualIdManager.GetManager().GetString(I18NStringKey.Hyperion_Value_State_Label)
                            + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Occupied_Level_State_Label_with_Var, levelData1.DescendantActiveHyperionStateCount, levelData1.DescendantLeafAreaCount) + " - "
                            + SetLevelValueString(levelData1.HyperionStateValue, levelData1.IsVaryingHyperionStateValue, (I18NStringKey)varyingLevelStringId);
                    }
                    if (levelData1.DescendantActiveHyperionModeCount != 0)
                    {
                        if (!string.IsNullOrEmpty(levelValue))
                        {
                            levelValue += " / ";
                        }

                        levelValue = levelValue + VisualIdManager.GetManager().GetString(I18NStringKey.HyperionModeState_Label)
                            + " " + VisualIdManager.GetManager().GetString(I18NStringKey.Occupied_Level_State_Label_with_Var, levelData1.DescendantActiveHyperionModeCount, levelData1.DescendantLeafAreaCount) + " - "
                            + SetLevelValueString(levelData1.HyperionModeValue, levelData1.IsVaryingHyperionModeValue, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
                case AssignObjectType.NightLightOn:
                    // Text appears only when some night-light-on areas are active and the total is
                    // at least the active count; otherwise the node stays blank.
                    if (levelData1.DescendantActiveNLOAreasCount != 0 && levelData1.DescendantNLOAreasCount >= levelData1.DescendantActiveNLOAreasCount)
                    {
                        levelValue = SetLevelValueString(levelData1.NLOState, levelData1.IsVaryingNLOState, (I18NStringKey)varyingLevelStringId);
                    }
                    break;
            }

            return levelValue;
        }

        /// <summary>
        /// Replaces a level pair with a fixed restore entry whenever the area's matching restore
        /// option is a restore value. Pairs whose restore value is null, or not a restore option,
        /// are left as passed in.
        /// </summary>
        private static void UpdateLevelValuesForRestore(AreaModelView levelData, ref ParameterValueDisplayObject levelValue, ref bool isVaryingLevelValue, ref ParameterValueDisplayObject switchedLevelValue, ref bool isvaryingLevelForSwitchedLoads)
        {
            // If any one of the restore level is not null, update the level values.
            if (levelData.RestoreLevelValue != null && ((GoToLevelOption)levelData.RestoreLevelValue.DisplayValue).IsRestoreLevelValue())
            {
                isVaryingLevelValue = levelData.IsVaryingRestoreLevelValue;
                // The new entry's text is the enum value string of Restore and its value is that
                // option (as the zone layer converter builds it), so the summary shows the restore
                // option rather than the stored level.
                levelValue = new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Restore), (int)GoToLevelOption.Restore, AssignmentCommandType.ApplyValue);

            }
            if (levelData.RestoreLevelValueForSwitchedLoads != null && ((GoToLevelOption)levelData.RestoreLevelValueForSwitchedLoads.DisplayValue).IsRestoreLevelValue())
            {
                isvaryingLevelForSwitchedLoads = levelData.IsVaryingRestoreLevelForSwitchedLoads;
                switchedLevelValue = new ParameterValueDisplayObject(BelridorEnum.GetValueString(GoToLevelOption.Restore), (int)GoToLevelOption.Restore, AssignmentCommandType.ApplyValue);
            }
        }

        /// <summary>
        /// Sets the level value string.
        /// </summary>
        /// <param name="levelValue">The level value.</param>
        /// <param name="isVaryingLevelValue">if set to <c>true</c> [is varying level value].</param>
        /// <param name="stringKey">The string key.</param>
        /// <returns></returns>
        private string SetLevelValueString(ParameterValueDisplayObject levelValue, bool isVaryingLevelValue, I18NStringKey stringKey)
        {
            // Varying takes priority over the value, and a fixed null value gives an empty string,
            // never null. For example, (null, true) returns the varying text and (null, false)
            // returns empty.
            string returnValue = string.Empty;
            if (isVaryingLevelValue)
            {
                returnValue = I18Manager.GetString(stringKey);
            }
            else if (levelValue != null)
            {
                returnValue = levelValue.DisplayString;
            }
            return returnValue;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The values.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns one DoNothing entry, so the binding sources are never updated from the
            // target.
            return new[] { Binding.DoNothing };
        }
    }
}
