/*
 * Defines the named settings a device template carries and how two templates' settings are
 * compared. Parameter holds the key strings, and each key maps to a ParameterObject that pairs a
 * value with a flag saying whether Equals looks at it. DeviceTemplateParameters fixes its key set
 * once from the TemplateType: every type gets ModelInfo and ShowWarning, then a switch adds
 * type-specific keys, all starting as null. GetProperty and SetProperty only act on keys already
 * present, so the keys chosen at construction decide what a template can store and compare.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Dictionary keys shared by all parameter sets; each value is the same text as its field name.
    /// </summary>
    public static partial class Parameter
    {
        public static readonly string ColorInfo = "ColorInfo";
        public static readonly string ModelInfo = "ModelInfo";
        public static readonly string PowerSupplyModelInfo = "PowerSupplyModelInfo";
        public static readonly string HardwareModelSolution = "HardwareModelSolution";
        public static readonly string RequiresBackBox = "RequiresBackBox";
        public static readonly string RequiresReplacementKey = "RequiresReplacementKey";
        public static readonly string UsePicoPedestal = "UsePicoPedestal";
        public static readonly string UsePicoCordMount = "UsePicoCordMount";
        public static readonly string PowerPanelModelSolution = "PowerPanelModelSolution";
        public static readonly string QSPanelSolution = "QSPanelSolution";
        public static readonly string ShadeGroupCount = "ShadeGroupCount";
        public static readonly string HasTranslucentCover = "HasTranslucentCover";
        public static readonly string UseRecessedMountingBracket = "UseRecessedMountingBracket";
        public static readonly string UseLensMaskingKit = "UseLensMaskingKit";
        public static readonly string RequiresThirdPartySwitch = "RequiresThirdPartySwitch";
        public static readonly string ModelNumber = "ModelNumber";
        public static readonly string Description = "Description";
        public static readonly string CustomControlData = "CustomControlData";
        public static readonly string ShowWarning = "ShowWarning";
        public static readonly string BacklightConfigurations = "BacklightConfigurations";
        public static readonly string ButtonKitColorInfo = "ButtonKitColorInfo";
        public static readonly string AdapterColorInfo = "AdapterColorInfo";
    }

    /// <summary>
    /// One stored setting: value may be any object or null, and isComparisonReq, true by default,
    /// decides whether Equals compares it.
    /// </summary>
    public class ParameterObject
    {
        public object value;
        public bool isComparisonReq;

        public ParameterObject(object value,bool isComparisonReq=true)
        {
            this.value = value;  
            this.isComparisonReq = isComparisonReq;
        }
    }

    public class DeviceTemplateParameters : ITemplateParameters
    {
        /// <summary>
        /// Keyed by Parameter names; entries are only added during construction.
        /// </summary>
        private Dictionary<string, ParameterObject> parameters;
        private readonly TemplateType templateType;

        /// <summary>
        /// Keys are built from templateType before IsUserDefined is set, and they do not depend on
        /// it.
        /// </summary>
        public DeviceTemplateParameters(TemplateType templateType, bool isUserDefined)
        {
            parameters = new Dictionary<string, ParameterObject>();
            this.templateType = templateType;
            AddDefaultValuesForParameters();
            IsUserDefined = isUserDefined;
        }

        /// <summary>
        /// Each entry gets a new ParameterObject, so setting a value on the copy leaves the
        /// original's entry alone, while a reference-type value is the same object in both.
        /// IsUserDefined is not copied and stays false on the copy.
        /// </summary>
        internal DeviceTemplateParameters(DeviceTemplateParameters parametersToBeCopied)
        {
            this.templateType = parametersToBeCopied.TemplateType;
            parameters = new Dictionary<string, ParameterObject>();
            foreach (var parameter in parametersToBeCopied.Parameters)
            {
                Parameters.Add(parameter.Key, new ParameterObject(parameter.Value.value,parameter.Value.isComparisonReq));
            }
        }

        public TemplateType TemplateType
        {
            get { return templateType; }
        }
        public Dictionary<string, ParameterObject> Parameters
        {
            get { return parameters; }
        }

        public bool IsUserDefined
        {
            get; private set;
        }

        /// <summary>
        /// Compares only the keys of this instance, reading the other side through its GetProperty,
        /// so keys that only the other object has are ignored. Mismatched TemplateType gives false
        /// at once. For example, two Pico sets with equal ColorInfo but UsePicoPedestal true on one
        /// side and null on the other differ, while a different ShowWarning is ignored because that
        /// key is not compared.
        /// </summary>
        public bool Equals(ITemplateParameters parameters)
        {
            bool isEqual = true;
            if (!TemplateType.Equals(parameters.TemplateType))
            {
                isEqual = false;
            }
            else
            {
                foreach (var item in Parameters.Keys)
                {
                    // The other value is read before the comparison flag is checked, even for keys
                    // that are not compared.
                    var parameter1 = parameters.GetProperty<object>(item);
                    if (Parameters[item].isComparisonReq)
                    {
                        // Exactly one side null means the values differ, and both null counts as a
                        // match.
                        if ((Parameters[item].value == null) ^ (parameter1 == null))
                            isEqual = false;
                        else if ((Parameters[item].value == null) && (parameter1 == null))
                            isEqual = true;
                        else
                        {
                            // A List of uint matches only with the same elements in the same
                            // order; if the order differs, it falls through to the plain Equals
                            // test below.
                            if (Parameters[item].value is List<uint> valueAsMultishadeInfo && parameter1 is List<uint> parameter1AsMultishadeInfo && valueAsMultishadeInfo.SequenceEqual(parameter1AsMultishadeInfo))
                            {
                                isEqual = true;
                            }
                            else if(Parameters[item].value is IEnumerable<BacklightConfiguration> valueAsBackLightConfigurations && parameter1 is IEnumerable<BacklightConfiguration> parameter1AsBackLightConfigurations && DomainObjectUtilities.CollectionEquals(valueAsBackLightConfigurations, parameter1AsBackLightConfigurations))
                            {
                                isEqual = true;
                            }
                            else if (!Parameters[item].value.Equals(parameter1))
                            {
                                isEqual = false;
                            }
                        }
                        // The first mismatch ends the loop, so a false result is never overwritten
                        // by a later match.
                        if (isEqual == false)
                            break;
                    }
                }
            }

            return isEqual;
        }

        /// <summary>
        /// A missing key returns default(T), and a present key's value is cast to T, so T must
        /// match the stored value's type or the cast throws.
        /// </summary>
        public T GetProperty<T>(string propertyName)
        {
            T returnValue;
            returnValue = default;
            if (Parameters.ContainsKey(propertyName))
            {
                returnValue = (T)Parameters[propertyName].value;
            }
            return returnValue;
        }

        /// <summary>
        /// Writes only to existing keys; an unknown name is ignored and nothing new is added, and
        /// the comparison flag never changes.
        /// </summary>
        public void SetProperty(string propertyName, object propertyValue)
        {
            if (Parameters.ContainsKey(propertyName))
            {
                Parameters[propertyName].value = propertyValue;
            }
        }

        /// <summary>
        /// The common keys are added first, then the type's own keys; types not listed, such as the
        /// default branch, keep only ModelInfo and ShowWarning. Phantom and ElectronicDevice both
        /// add just ColorInfo.
        /// </summary>
        private void AddDefaultValuesForParameters()
        {
            AddDefaultParameters();
            switch (templateType)
            {
                default:
                    break;
                case TemplateType.QSGDeviceTemplate:
                    AddQSGDeviceParameters();
                    break;
                case TemplateType.PicoDeviceTemplate:
                    AddPicoDeviceParameters();
                    break;
                case TemplateType.SensorDeviceTemplate:
                    AddSensorDeviceParameters();
                    break;
                case TemplateType.KeypadDeviceTemplate:
                    AddKeypadDeviceParameters();
                    break;
                case TemplateType.BacklightDeviceTemplate:
                    AddBacklightDeviceParameters();
                    break;
                case TemplateType.ColorablePartDeviceTemplate:
                    AddColorablePartDeviceParameters();
                    break;
                case TemplateType.ColorDeviceTemplate:
                    AddColorDeviceParameters();
                    break;
                case TemplateType.KeyswitchDeviceTemplate:
                    AddKeyswitchDeviceParameters();
                    break;
                case TemplateType.ExternalPowerSupplyDeviceTemplate:
                    AddExternalPowerSupplyDeviceParameters();
                    break;
                case TemplateType.PowerPanelDeviceTemplate:
                    AddPowerPanelDeviceParameters();
                    break;
                case TemplateType.HardwareDeviceTemplate:
                    AddHardwareDeviceParameters();
                    break;
                case TemplateType.PowerPackDeviceTemplate:
                    AddPowerPackDeviceParameters();
                    break;
                case TemplateType.QSPanelDeviceTemplate:
                    AddQSPanelDeviceParameters();
                    break;
                case TemplateType.ThirdPartyPanelDeviceTemplate:
                    AddThirdPartyPanelDeviceParameters();
                    break;
                case TemplateType.CustomControlTemplate:
                    AddCustomControlDeviceParameters();
                    break;
                case TemplateType.EnclosureColorDeviceTemplate:
                    AddColorDeviceParameters();
                    break;
            }
        }
        /// <summary>
        /// ShowWarning is stored but left out of comparison.
        /// </summary>
        private void AddDefaultParameters()
        {
            this.Parameters.Add(Parameter.ModelInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.ShowWarning, new ParameterObject(null, false));
        }
        private void AddQSGDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.ShadeGroupCount, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.HasTranslucentCover, new ParameterObject(null, true));
        }

        private void AddPicoDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.UsePicoPedestal, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.UsePicoCordMount, new ParameterObject(null, true));
        }

        private void AddSensorDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.UseLensMaskingKit, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.UseRecessedMountingBracket, new ParameterObject(null, true));
        }

        private void AddKeypadDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.RequiresBackBox, new ParameterObject(null, true));
        }

        /// <summary>
        /// Builds on the colorable-part set, so a Backlight template holds ColorInfo,
        /// ButtonKitColorInfo, AdapterColorInfo and BacklightConfigurations. Dictionary.Add throws
        /// on a repeated key, so each chain must add a key only once.
        /// </summary>
        private void AddBacklightDeviceParameters()
        {
            AddColorablePartDeviceParameters();
            this.Parameters.Add(Parameter.BacklightConfigurations, new ParameterObject(null, true));
        }

        private void AddColorablePartDeviceParameters()
        {
            AddColorDeviceParameters();
            this.Parameters.Add(Parameter.ButtonKitColorInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.AdapterColorInfo, new ParameterObject(null, true));
        }
        private void AddColorDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo, new ParameterObject(null, true));
        }

        private void AddKeyswitchDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.RequiresReplacementKey, new ParameterObject(null, true));
        }

        private void AddExternalPowerSupplyDeviceParameters()
        {
            this.Parameters.Add(Parameter.PowerSupplyModelInfo, new ParameterObject(null, true));
        }

        private void AddPowerPanelDeviceParameters()
        {
            this.Parameters.Add(Parameter.PowerPanelModelSolution, new ParameterObject(null, true));
        }

        private void AddQSPanelDeviceParameters()
        {
            this.Parameters.Add(Parameter.QSPanelSolution, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.ModelNumber, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.CustomControlData, new ParameterObject(null, true));
        }

        /// <summary>
        /// Description is kept but not compared, so two third-party panels with the same model
        /// number but different descriptions are equal.
        /// </summary>
        private void AddThirdPartyPanelDeviceParameters()
        {
            this.Parameters.Add(Parameter.ModelNumber, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.Description, new ParameterObject(null, false));
        }

        /// <summary>
        /// Here CustomControlData is not compared, unlike the QS panel set, which does compare it.
        /// </summary>
        private void AddCustomControlDeviceParameters()
        {
            this.Parameters.Add(Parameter.ModelNumber, new ParameterObject(null, true));
            this.Parameters.Add(Parameter.Description, new ParameterObject(null, false));
            this.Parameters.Add(Parameter.CustomControlData, new ParameterObject(null, false));
        }

        private void AddHardwareDeviceParameters()
        {
            this.Parameters.Add(Parameter.HardwareModelSolution,new ParameterObject(null,true));
        }

        private void AddPowerPackDeviceParameters()
        {
            this.Parameters.Add(Parameter.ColorInfo,new ParameterObject(null,true));
            this.Parameters.Add(Parameter.RequiresThirdPartySwitch,new ParameterObject(null,true));
        }
    }
}
