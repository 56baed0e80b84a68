/*
 * Builds default command parameter values for scene and preset assignments. Each Add method picks
 * a value from a DimmedParameters table by parameter type and by whether the scene is an off scene
 * or the preset a close or open one. It wraps that value with
 * ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject and
 * appends it to the caller's list. Off, close and open tables are read only at index 0, while
 * normal tables are indexed by the scene or preset index. AddUnaffectedControlTypes fills a scene
 * definition with Unaffected entries for device types a scene leaves alone. DimmedParameters holds
 * the per-index intensity, fade, delay and tilt arrays.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// Adds one default parameter for a GotoLevel command. An off scene always
        /// reads index 0 of the off-scene table and ignores sceneIndex. Any other scene reads
        /// sceneIndex of the normal table, so sceneIndex must be below that table's
        /// NumberOfDefaultScenesDefined or the array access throws. Example: sceneIndex 3 with
        /// Fade reads dimmedParametersNormalSceneValues.DefaultFadeLevels[3].
        /// </summary>
        private void AddDefaultDimmedGotoLevelData(uint sceneIndex, AssignmentCommandParameterType parameterType, List<ControlCommandParameterValue> parameterValueList, bool sceneIsOffScene, ControlType controlType)
        {
            // Nullable so it matches the value type SetParameterValueAndReturnValueObject takes,
            // which AddToUnaffectedSceneDefinition calls with null.
            int? parameterValue;
            switch (parameterType)
            {
                case AssignmentCommandParameterType.Fade:
                    if (sceneIsOffScene)
                    {
                        parameterValue = (int)dimmedParametersOffSceneValues.DefaultFadeLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalSceneValues.DefaultFadeLevels[sceneIndex];
                    }
                    break;
                case AssignmentCommandParameterType.Delay:
                    if (sceneIsOffScene)
                    {
                        parameterValue = (int)dimmedParametersOffSceneValues.DefaultDelayLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalSceneValues.DefaultDelayLevels[sceneIndex];
                    }
                    break;
                case AssignmentCommandParameterType.Level:
                    if (sceneIsOffScene)
                    {
                        parameterValue = (int)dimmedParametersOffSceneValues.DefaultIntensityLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalSceneValues.DefaultIntensityLevels[sceneIndex];
                    }
                    break;
                // Only fade, delay and intensity are defaulted for this command; any other
                // parameter type is reported as an invalid search rather than skipped.
                default:
                    throw new BelridorException(I18NStringKey.DEFAULTVALUEHELPER_INVALID_PARAMETER_SEARCHED, parameterType);
            }
            // The controlType passed in is forwarded unchanged, so the built value belongs to the
            // caller's device type.
            ControlCommandParameterValue controlCommandParameterValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(parameterValue, controlType, AssignmentCommandType.GotoLevel, parameterType);
            parameterValueList.Add(controlCommandParameterValue);
        }

        /// <summary>
        /// Adds one default parameter for a shade preset. The close flag is tested before the open
        /// flag, so a preset marked as both is treated as close. Close and open presets read index
        /// 0 of their tables, and other presets read presetIndex of the normal table.
        /// </summary>
        private void AddDefaultShadeGotoLevelData(uint presetIndex, AssignmentCommandParameterType parameterType, List<ControlCommandParameterValue> parameterValueList, bool closePreset, bool openPreset, ControlType controlType)
        {
            int? parameterValue;
            switch (parameterType)
            {
                case AssignmentCommandParameterType.Fade:
                    if (closePreset)
                    {
                        parameterValue = (int)dimmedParametersClosePresetValues.DefaultFadeLevels[0];
                    }
                    else if (openPreset) 
                    {
                        parameterValue = (int)dimmedParametersOpenPresetValues.DefaultFadeLevels[0];
                    } else {
                        parameterValue = (int)dimmedParametersNormalPresetValues.DefaultFadeLevels[presetIndex];
                    }
                    break;
                case AssignmentCommandParameterType.Delay:
                    if (closePreset)
                    {
                        parameterValue = (int)dimmedParametersClosePresetValues.DefaultDelayLevels[0];
                    }
                    else if (openPreset)
                    {
                        parameterValue = (int)dimmedParametersOpenPresetValues.DefaultDelayLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalPresetValues.DefaultDelayLevels[presetIndex];
                    }
                    break;
                // ShadeLevel is the only parameter with separate tables for SawDust. A
                // close preset still uses the shared close table for that type, while open and
                // normal presets switch to the SawDust tables.
                case AssignmentCommandParameterType.ShadeLevel:
                    if (closePreset)
                    {
                        parameterValue = (int)dimmedParametersClosePresetValues.DefaultIntensityLevels[0];
                    }
                    else if (controlType != ControlType.SawDust)
                    {
                        if (openPreset)
                        {
                            parameterValue = (int)dimmedParametersOpenPresetValues.DefaultIntensityLevels[0];
                        }
                        else
                        {
                            parameterValue = (int)dimmedParametersNormalPresetValues.DefaultIntensityLevels[presetIndex];
                        }
                    }
                    else
                    {
                        if (openPreset)
                        {
                            parameterValue = (int)dimmedParametersOpenSawDustPresetValues.DefaultIntensityLevels[0];
                        }
                        else
                        {
                            parameterValue = (int)dimmedParametersNormalSawDustPresetValues.DefaultIntensityLevels[presetIndex];
                        }
                    }
                    break;
                // Only Fade, Delay and ShadeLevel are accepted; Level and BlindsTilt fall through to this
                // shade-specific error.
                default:
                    throw new BelridorException(I18NStringKey.DEFAULTVALUEHELPER_INVALID_SHADE_PARAMETER_SEARCHED, parameterType);
            }
            // The control type handed on is the given one only for SawDust. For
            // every other type it is DefaultFadeParameterValueForGreenMode cast to ControlType (QSShade),
            // and the command is always GoToShadeLevel.
            ControlCommandParameterValue controlCommandParameterValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(parameterValue, controlType==ControlType.SawDust ? controlType : (ControlType)DefaultFadeParameterValueForGreenMode, AssignmentCommandType.GoToShadeLevel, parameterType);
            parameterValueList.Add(controlCommandParameterValue);
        }

        /// <summary>
        /// Adds one default parameter for a venetian blind preset, with the same close-before-open
        /// precedence as the shade method. There is no fade case here, so Fade
        /// falls to the default branch and throws. BlindsTilt is read from DefaultTiltLevels, which only
        /// this method uses.
        /// </summary>
        private void AddDefaultVenetianBlindGotoLevelData(uint presetIndex, AssignmentCommandParameterType parameterType, List<ControlCommandParameterValue> parameterValueList, bool closePreset, bool openPreset)
        {
            int? parameterValue;
            switch (parameterType)
            {
                case AssignmentCommandParameterType.Delay:
                    if (closePreset)
                    {
                        parameterValue = (int)dimmedParametersCloseVenetianPresetValues.DefaultDelayLevels[0];
                    }
                    else if (openPreset)
                    {
                        parameterValue = (int)dimmedParametersOpenVenetianPresetValues.DefaultDelayLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalVenetianPresetValues.DefaultDelayLevels[presetIndex];
                    }
                    break;
                case AssignmentCommandParameterType.ShadeLevel:
                    if (closePreset)
                    {
                        parameterValue = (int)dimmedParametersCloseVenetianPresetValues.DefaultIntensityLevels[0];
                    }
                    else if (openPreset)
                    {
                        parameterValue = (int)dimmedParametersOpenVenetianPresetValues.DefaultIntensityLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalVenetianPresetValues.DefaultIntensityLevels[presetIndex];
                    }
                    break;
                case AssignmentCommandParameterType.BlindsTilt:
                    if (closePreset)
                    {
                        parameterValue = (int)dimmedParametersCloseVenetianPresetValues.DefaultTiltLevels[0];
                    }
                    else if (openPreset)
                    {
                        parameterValue = (int)dimmedParametersOpenVenetianPresetValues.DefaultTiltLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalVenetianPresetValues.DefaultTiltLevels[presetIndex];
                    }
                    break;
                default:
                    throw new BelridorException(I18NStringKey.DEFAULTVALUEHELPER_INVALID_SHADE_PARAMETER_SEARCHED, parameterType);
            }
            // The control type is fixed to VenetianBlind whatever device the preset
            // is for, with the tilt-aware command.
            ControlCommandParameterValue controlCommandParameterValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(parameterValue, ControlType.VenetianBlind, AssignmentCommandType.GoToShadeLevelWithTilt, parameterType);
            parameterValueList.Add(controlCommandParameterValue);
        }

        /// <summary>
        /// Static because it reads no table. The enabled state is 0 for an off scene and 1
        /// otherwise, and NaturalLightOptimizerEnabledState is the only parameter accepted.
        /// </summary>
        private static void AddDefaultSetNaturalLightOptimizerEnabledStateData(AssignmentCommandParameterType parameterType, List<ControlCommandParameterValue> parameterValueList, bool sceneIsOffScene)
        {
            int? parameterValue;
            if (parameterType == AssignmentCommandParameterType.NaturalLightOptimizerEnabledState)
            {
                if (sceneIsOffScene)
                {
                    parameterValue = 0;
                }
                else
                {
                    parameterValue = 1;
                }
            }
            else
            {
                throw new BelridorException(I18NStringKey.DEFAULTVALUEHELPER_INVALID_NATURAL_LIGHT_OPTIMIZER_PARAMETER_SEARCHED, parameterType);
            }
            // The value is always built against NaturalLightOptimizer, not the device being assigned.
            ControlCommandParameterValue controlCommandParameterValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(parameterValue, ControlType.NaturalLightOptimizer, AssignmentCommandType.SetNaturalLightOptimizerEnabledState, parameterType);
            parameterValueList.Add(controlCommandParameterValue);
        }

        /// <summary>
        /// Delay reuses the same off-scene and normal-scene tables as dimmed loads, so changing
        /// those tables alters fan delays too. FanSpeed is always -1, whatever the scene.
        /// </summary>
        private void AddDefaultFanSpeedGotoSpeedData(uint sceneIndex, AssignmentCommandParameterType parameterType, List<ControlCommandParameterValue> parameterValueList, bool sceneIsOffScene)
        {
            int? parameterValue;
            switch (parameterType)
            {
                case AssignmentCommandParameterType.Delay:
                    if (sceneIsOffScene)
                    {
                        parameterValue = (int)dimmedParametersOffSceneValues.DefaultDelayLevels[0];
                    }
                    else
                    {
                        parameterValue = (int)dimmedParametersNormalSceneValues.DefaultDelayLevels[sceneIndex];
                    }
                    break;
                case AssignmentCommandParameterType.FanSpeed:
                    parameterValue = -1;
                    break;
                default:
                    throw new BelridorException(I18NStringKey.DEFAULTVALUEHELPER_INVALID_PARAMETER_SEARCHED, parameterType);
            }
            // The value is always built against FanSpeed with the GotoSpeed
            // command.
            ControlCommandParameterValue controlCommandParameterValue = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(parameterValue, ControlType.FanSpeed, AssignmentCommandType.GotoSpeed, parameterType);
            parameterValueList.Add(controlCommandParameterValue);
        }

        /// <summary>
        /// Registers the device types that a scene does not change. Each entry is added with
        /// Dictionary.Add, which throws if the key is already present. So sceneDefinition must not
        /// already hold any of these types, and this method can run only once per dictionary.
        /// </summary>
        private static void AddUnaffectedControlTypes(Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>> sceneDefinition)
        {
            AddToUnaffectedSceneDefinition(ControlType.ReceptacleSwitch, sceneDefinition);

            AddToUnaffectedSceneDefinition(ControlType.ContactClosureMaintained, sceneDefinition);

            AddToUnaffectedSceneDefinition(ControlType.OpenCloseStop, sceneDefinition);

            AddToUnaffectedSceneDefinition(ControlType.DMX3ChannelLighting, sceneDefinition);

            AddToUnaffectedSceneDefinition(ControlType.DMX1ChannelIntegration, sceneDefinition);

            AddToUnaffectedSceneDefinition(ControlType.Variable, sceneDefinition);

            // OccupancyGroup is listed only when the configured product type reports support
            // for unaffected scenes for occupancy; otherwise it gets no entry here.
            if (Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.UnaffectedSceneSupportedForOccupancy(Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType))
            {
                AddToUnaffectedSceneDefinition(ControlType.OccupancyGroup, sceneDefinition);
            }

            AddToUnaffectedSceneDefinition(ControlType.HeatingVentilationAirConditioning, sceneDefinition);
        }

        /// <summary>
        /// Builds the entry for one unaffected type: a single-item list holding a null value with
        /// Unknown, filed under Unaffected, and added to the scene under controlType.
        /// </summary>
        private static void AddToUnaffectedSceneDefinition(ControlType controlType, Dictionary<ControlType, Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>> sceneDefinition)
        {
            List<ControlCommandParameterValue> parameters = new List<ControlCommandParameterValue>();
            ControlCommandParameterValue parameter = ControlTypeCommandTypeParameterTypeReference.Instance.SetParameterValueAndReturnValueObject(null, controlType, AssignmentCommandType.Unaffected, AssignmentCommandParameterType.Unknown);
            parameters.Add(parameter);
            Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>> tempControlTypeCommands = new Dictionary<AssignmentCommandType, List<ControlCommandParameterValue>>();
            tempControlTypeCommands.Add(AssignmentCommandType.Unaffected, parameters);
            sceneDefinition.Add(controlType, tempControlTypeCommands);
        }

        /// <summary>
        /// Aligns a dim-curve default with the area that owns the object. The object must be an
        /// AssignableObjectBase whose BelridorParent is an Area, or the casts throw. Only the first
        /// WarmDimCurveId entry that is not int.MinValue and differs from the area's id is changed. The
        /// change is made on that element itself, so the same collection passed in is returned with
        /// it updated. Example: area id 2 and an entry with WarmDimCurveId 5 gives 2; an entry already
        /// at 2 is left alone.
        /// </summary>
        public ReadOnlyCollection<ControlCommandParameterValue> SetDimCurveFromArea(IAssignableObject assignableObject, ReadOnlyCollection<ControlCommandParameterValue> defaultParameters)
        {
            int areaDimCurveId = ((Area)((AssignableObjectBase)assignableObject).BelridorParent).GetDefaultDimCurveId();
            ControlCommandParameterValue dimCurveIdControlPar = defaultParameters.FirstOrDefault((ControlCommandParameterValue x) => x.ParameterType == AssignmentCommandParameterType.WarmDimCurveId && x.ParameterValue != int.MinValue && x.ParameterValue != areaDimCurveId);
            if (dimCurveIdControlPar != null)
            {
                defaultParameters[defaultParameters.IndexOf(dimCurveIdControlPar)].ParameterValue = areaDimCurveId;
            }
            return defaultParameters;
        }
    }

    /// <summary>
    /// Pairs a command type with its parameter values; both fields are readonly and set only by the
    /// constructor.
    /// </summary>
    public class DefaultOffInformation
    {
        public readonly AssignmentCommandType AssignmentCommandType;

        public readonly ReadOnlyCollection<ControlCommandParameterValue> ControlCommandParameterValues;

        public DefaultOffInformation(AssignmentCommandType assignmentCommandType, ReadOnlyCollection<ControlCommandParameterValue> controlCommandParameterValues)
        {
            AssignmentCommandType = assignmentCommandType;
            ControlCommandParameterValues = controlCommandParameterValues;
        }
    }

    /// <summary>
    /// Per-index default tables for intensity, fade, delay and tilt, all sized to the same count by
    /// the constructor. Because the struct holds arrays, a copy shares those arrays with the
    /// original, so a Set call through either copy changes both. A default-initialized instance has
    /// null arrays, so the Set methods and any element read through the getters fail on it.
    /// </summary>
    public struct DimmedParameters
    {
        /// <summary>
        /// Returns the stored array itself, so writes into it change the defaults for every reader.
        /// </summary>
        public uint[] DefaultIntensityLevels {
            get
            {
                return defaultIntensityLevels;
            }
        }

        public uint[] DefaultFadeLevels {
            get
            {
                return defaultFadeLevels;
            }
        }

        public uint[] DefaultDelayLevels {
            get
            {
                return defaultDelayLevels;
            }
        }
        
        public uint[] DefaultTiltLevels {
            get
            {
                return defaultTiltLevels;
            }
        }

        /// <summary>
        /// Fixed at construction and equal to the length of each of the four arrays.
        /// </summary>
        private uint numberOfDefaultScenesDefined;

        private uint[] defaultIntensityLevels;

        private uint[] defaultFadeLevels;

        private uint[] defaultDelayLevels;

        private uint[] defaultTiltLevels;

        public uint NumberOfDefaultScenesDefined {
            get
            {
                return numberOfDefaultScenesDefined;
            }
        }

        /// <summary>
        /// Copies element by element into the existing destination array rather than replacing it,
        /// so the length fixed at construction never changes. A source of any other length is
        /// rejected with an exception before anything is copied.
        /// </summary>
        private static void SetDefaultArrayValues(uint[] sourceDefaultArray, uint[] destinationDefaultArray)
        {
            if (destinationDefaultArray.Length != sourceDefaultArray.Length)
            {
                throw new BelridorException(I18NStringKey.DEFAULTVALUEHELPER_WRONG_VALUE_ARRAY);
            }
            Array.Copy(sourceDefaultArray, destinationDefaultArray, destinationDefaultArray.Length);
        }

        public void SetDefaultDelayLevels(uint[] sourceDelayArray)
        {
            SetDefaultArrayValues(sourceDelayArray, defaultDelayLevels);
        }

        public void SetDefaultFadeLevels(uint[] sourceFadeArray)
        {
            SetDefaultArrayValues(sourceFadeArray, defaultFadeLevels);
        }

        public void SetDefaultIntensityLevels(uint[] sourceIntensityArray)
        {
            SetDefaultArrayValues(sourceIntensityArray, defaultIntensityLevels);
        }
        
        public void SetDefaultTiltLevels(uint[] sourceTiltArray)
        {
            SetDefaultArrayValues(sourceTiltArray, defaultTiltLevels);
        }

        /// <summary>
        /// Allocates all four arrays with numberOfScenesToDefine elements each, holding zeros until
        /// a Set method copies values in. With 0 every array is empty, and even the index 0 reads
        /// used for off, close and open presets throw.
        /// </summary>
        public DimmedParameters(uint numberOfScenesToDefine)
        {
            numberOfDefaultScenesDefined = numberOfScenesToDefine;
            defaultFadeLevels = new uint[numberOfScenesToDefine];
            defaultDelayLevels = new uint[numberOfScenesToDefine];
            defaultIntensityLevels = new uint[numberOfScenesToDefine];
            defaultTiltLevels = new uint[numberOfScenesToDefine];
        }
    }
}
