/*
 * Flattens a read-only device template into its model id, user-defined flag and a keyed list of
 * parameter values. The constructor copies only identity, the ModelInfo id and IsUserDefined.
 * Parameters stays null until SetParameters is called with the same template, so both calls must
 * run for a complete export. SetParameters turns each value into a ParameterObjectDTO, storing the
 * runtime type name beside whichever single field suits that value.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AsBuilt.DTO
{
    [Serializable]
    public class DeviceTemplateReadOnlyDTO : AsBuiltDomainObjectsBaseDTO
    {
        public DeviceTemplateReadOnlyDTO() { }
        public DeviceTemplateReadOnlyDTO(DeviceTemplateReadOnly deviceTemplateReadOnly) : base(deviceTemplateReadOnly.ObjectType, deviceTemplateReadOnly.Id, deviceTemplateReadOnly.Name)
        {
            ModelInfoId = deviceTemplateReadOnly.ModelInfo.Id;
            IsUserDefined = deviceTemplateReadOnly.IsUserDefined;
        }
        public bool IsUserDefined { get; set; }
        public UInt32 ModelInfoId { get; set; }
        public List<KeyValuePair<string, ParameterObjectDTO>> Parameters { get; set; }

        public void SetParameters(DeviceTemplateReadOnly deviceTemplateReadOnly)
        {
            var parameters = new List<KeyValuePair<string, ParameterObjectDTO>>();
            // When GetParameters returns anything other than DeviceTemplateParameters, the loop is
            // skipped and Parameters becomes an empty list rather than null.
            if (deviceTemplateReadOnly.GetParameters() is DeviceTemplateParameters deviceTemplateParameters)
            {
                foreach (var parameter in deviceTemplateParameters.Parameters)
                {
                    ParameterObjectDTO paramterObjectDTO = new ParameterObjectDTO();
                    var parameterValue = parameter.Value.value;
                    // The assembly-qualified type name lets a reader tell which field holds the
                    // value. A null value leaves ValueType null, and since no type pattern matches
                    // null it falls to the default branch with StringValue null.
                    paramterObjectDTO.ValueType = parameterValue?.GetType().AssemblyQualifiedName;

                    // Cases are tried top to bottom and the first match wins, so a value fitting
                    // several patterns is stored by the earliest. For example, a ColorInfo keeps
                    // only its Id and leaves StringValue null.
                    switch (parameterValue)
                    {
                        case ModelInfo modelParameter:
                            paramterObjectDTO.Id = modelParameter.Id;
                            break;
                        case ColorInfo colorParameter:
                            paramterObjectDTO.Id = colorParameter.Id;
                            break;
                        case PowerPanelModelSolution pomSolution:
                            paramterObjectDTO.Id = (uint)pomSolution.PowerPanelInfoId;
                            break;
                        case QSPanelSolution qsSolution:
                            paramterObjectDTO.Id = (uint)qsSolution.QSPanelInfoId;
                            break;
                        case HardwareModelSolution hrwSolution:
                            paramterObjectDTO.Id = (uint)hrwSolution.DesktopServerInfoId;
                            break;
                        case IControlCustomImageParam icim:
                            // TypeNameHandling.Objects writes $type entries so the concrete
                            // image-parameter class can be restored when the JSON is read back.
                            paramterObjectDTO.ControlCustomImageValue = JsonConvert.SerializeObject(icim, new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Objects });
                            break;
                        case List<UInt32> list:
                            paramterObjectDTO.CustomControlData = list;
                            break;
                        default: paramterObjectDTO.StringValue = parameterValue?.ToString() ?? null;
                            break;
                    }
                    parameters.Add(new KeyValuePair<string, ParameterObjectDTO>(parameter.Key, paramterObjectDTO));

                }
            }
            Parameters = parameters;
        }
    }

    /// <summary>
    /// Holds one template parameter. Only the field chosen by the switch in SetParameters is set,
    /// and Id stays 0 for values that are not id-based.
    /// </summary>
    public class ParameterObjectDTO
    {
        public UInt32 Id { get; set; }
        public string ControlCustomImageValue { get; set; }
        public string StringValue { get; set; }
        public List<UInt32> CustomControlData { get; set; }
        public string ValueType { get; set; }

        public ParameterObjectDTO() { }

    }
}
