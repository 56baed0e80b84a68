/*
 * Copies every device template from the source provider into the target provider. The source is
 * cast to ILDPlusDomainObjectProvider and the target to IQuantumDomainObjectProvider. Resolve
 * loops over the source templates and asks CloneDeviceTemplateParameters to rebuild each parameter
 * set from its stored type name. It then creates a template from the rebuilt set and records the
 * source-to-clone id pair in the shared as-built cache. The first exception thrown while
 * rebuilding a value stops the loop, and pairs recorded before it stay in the cache.
 */
using System;
using System.Collections.Generic;
using AsBuilt.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.AsBuilt;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Newtonsoft.Json;

namespace Belridor.Gulliver.DomainObjects
{
    public class DeviceTemplateResolver: IResolver
    {
        private IQuantumDomainObjectProvider targetProvider;
        private ILDPlusDomainObjectProvider ldPlusDomainObjectProvider;
        private AsBuiltCache cache;

        /// <summary>
        /// Both arguments are cast to their concrete provider interfaces, so an argument that does
        /// not implement them fails here with InvalidCastException. The cache is chosen by the
        /// source provider's Guid, so resolvers working on the same source share one cache.
        /// </summary>
        public DeviceTemplateResolver(IDomainObjectProvider ldPlusDomainObjectProvider, IDomainObjectProvider targetProvider)
        {
            this.ldPlusDomainObjectProvider = (ILDPlusDomainObjectProvider)ldPlusDomainObjectProvider;
            this.targetProvider = (IQuantumDomainObjectProvider)targetProvider;
            this.cache = AsBuiltCacheManager.Instance.GetCache(ldPlusDomainObjectProvider.Guid);
        }

        public void Resolve(uint sourceParentID)
        {
            //To ensure all device templates loaded and cache is set
            // even if a dt is not associated with a LD, since it is not created to get set in cache
            targetProvider.GetAllDeviceTemplates();

            foreach (DeviceTemplateReadOnlyDTO deviceTemplateReadOnlyDTO in ldPlusDomainObjectProvider.GetDeviceTemplateReadOnlyList())
            {
                ModelInfo deviceTemplateModelInfo = ModelInfoController.GetController().GetModelInfo(deviceTemplateReadOnlyDTO.ModelInfoId);
                DeviceTemplateReadOnly clone = DeviceTemplateFactory.Instance.GetTemplate(CloneDeviceTemplateParameters(deviceTemplateModelInfo, deviceTemplateReadOnlyDTO));
                // The key is the source object type plus the source id, and it maps to the new
                // template's id so later lookups can translate source references.
                cache.Add(deviceTemplateReadOnlyDTO.ObjectType, deviceTemplateReadOnlyDTO.Id, clone.Id);
            }
        }

        private ITemplateParameters CloneDeviceTemplateParameters(ModelInfo deviceTemplateModelInfo, DeviceTemplateReadOnlyDTO deviceTemplateReadOnlyToBeCloned)
        {
            List<KeyValuePair<string, ParameterObjectDTO>> parameters = deviceTemplateReadOnlyToBeCloned.Parameters;
            // Starts from a fresh parameter set for the template's model and user-defined flag,
            // and each stored pair then sets the property named by its key.
            DeviceTemplateParameters clonedParameters = DeviceTemplateParametersFactory.Instance.GetParameters(deviceTemplateModelInfo, deviceTemplateReadOnlyToBeCloned.IsUserDefined);

            foreach (KeyValuePair<string, ParameterObjectDTO> parameter in parameters)
            {
                object objectToBeCloned = null;
                // When ValueType is null the value stays null and is still written to its key.
                if (parameter.Value.ValueType != null)
                {
                    // Type.GetType returns null for a name it cannot resolve, and reading Name
                    // then throws NullReferenceException.
                    Type typeOfValue = System.Type.GetType(parameter.Value.ValueType);
                    // The switch matches on the simple type name only, so any type with one of
                    // these names takes that branch whatever its namespace.
                    switch (typeOfValue.Name)
                    {
                        case "ModelInfo":
                            objectToBeCloned = ModelInfo.Fetch(parameter.Value.Id);
                            break;
                        case "ColorInfo":
                            objectToBeCloned = ColorInfo.Fetch(parameter.Value.Id);
                            break;
                        case "PowerPanelModelSolution":
                            // Panel solutions are found from the template's model id together with
                            // the stored id, not from the stored id alone.
                            objectToBeCloned = PowerPanelCalculator.Instance.GetPowerPanelModelSolution(deviceTemplateModelInfo.Id, parameter.Value.Id);
                            break;
                        case "QSPanelSolution":
                            objectToBeCloned = QSPanelSolutionCalculator.Instance.GetQSPanelSolution(deviceTemplateModelInfo.Id, parameter.Value.Id);
                            break;
                        case "HardwareModelSolution":
                        case "ServerModelSolution":
                        case "DesktopModelSolution":
                            // The enclosure type, not the stored type name, picks the Desktop or
                            // Server lookup, and any other enclosure type leaves the value null.
                            if (deviceTemplateModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Desktop)
                            {
                                objectToBeCloned = DesktopServerCalculator.Instance.GetModelSolution<DesktopType>(parameter.Value.Id, deviceTemplateModelInfo.EnclosureInfo.EnclosureType);
                            }
                            else if (deviceTemplateModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Server || deviceTemplateModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PCDesignerInternalServer)
                            {
                                objectToBeCloned = DesktopServerCalculator.Instance.GetModelSolution<ServerType>(parameter.Value.Id, deviceTemplateModelInfo.EnclosureInfo.EnclosureType);
                            }
                            break;
                        default:
                            if (typeof(IControlCustomImageParam).IsAssignableFrom(typeOfValue))//custom image settings check
                            {
                                // TypeNameHandling.None ignores type names in the JSON, so
                                // typeOfValue alone decides the object built.
                                objectToBeCloned = JsonConvert.DeserializeObject(parameter.Value.ControlCustomImageValue, typeOfValue, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
                            }
                            //All the other custom settings check
                            //for bool,int and string types store the value as a string
                            //if they are not null it stores the value in the 
                            //StringValue property of the ParameterObjectDTO object
                            else if (typeOfValue == typeof(bool))
                            {
                                // bool.Parse accepts "True" or "false" in any case and throws on
                                // null or on other text.
                                objectToBeCloned = bool.Parse(parameter.Value.StringValue);
                            }
                            else if (typeOfValue == typeof(string))
                            {
                                objectToBeCloned = parameter.Value.StringValue;
                            }
                            else if (typeOfValue == typeof(int))
                            {
                                // int.Parse throws FormatException on non-numeric text and
                                // OverflowException outside the Int32 range, for example
                                // "3000000000".
                                objectToBeCloned = int.Parse(parameter.Value.StringValue);
                            }
                            else if (typeOfValue == typeof(List<uint>))
                            {
                                // The DTO's list instance is assigned as is, without parsing or
                                // building a new list.
                                objectToBeCloned = parameter.Value.CustomControlData;
                            }
                            else
                            {
                                // An unknown stored type stops the whole Resolve loop at this
                                // template.
                                throw new InvalidOperationException();
                            }
                            break;
                    }
                }
                // For example, a stored pair ("Color", {ValueType naming ColorInfo, Id 7}) sets
                // the Color property to the ColorInfo fetched for id 7.
                clonedParameters.SetProperty(parameter.Key, objectToBeCloned);
            }
            return clonedParameters;
        }
    }
}
