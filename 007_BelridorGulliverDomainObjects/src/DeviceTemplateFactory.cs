/*
 * Returns a reusable device template for a product model. It looks first in an in-memory cache
 * keyed by ModelInfo and builds a new template only when no cached one matches. The GetTemplate
 * overloads turn a model, a user-defined flag or a power panel solution into template parameters
 * through DeviceTemplateParametersFactory. They realign those parameters with the model's own
 * template type, then test each cached template for that model with Match. On a miss,
 * CreateTemplate picks a concrete template class from the model's TemplateType, caches the result
 * and adds it to the project. Register, Unregister and the reader-based method edit the same cache
 * directly, and Reset empties it together with the lazily fetched project.
 */
using System;
using Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class is responsible for categorizing the templates based on the ModelInfo
    /// it encapsulates all the various factory methods. (performance SOE)    
    /// </summary>

    public class DeviceTemplateFactory : IDeviceTemplateFactory
    {
        /// <summary>
        /// gets and sets a singleton factory resolver used to identify the appropriate IDeviceTemplateFactory
        /// instance to use
        /// </summary>
        public static IDeviceTemplateFactoryResolver DeviceTemplateFactoryResolver
        {
            get { return (deviceTemplateFactoryResolver); }
            // Replacing the resolver changes what every later GetFactory or Instance call returns;
            // assigning null makes those calls throw a NullReferenceException.
            set { deviceTemplateFactoryResolver = value; }
        }

        // stores the registered factory resolver
        private static IDeviceTemplateFactoryResolver deviceTemplateFactoryResolver = new SingletonDeviceTemplateFactoryResolver();

        /// <summary>
        /// gets the IDeviceTemplateFactory instance relevant to the current application
        /// based on the registered IDeviceTemplateResolver
        /// </summary>
        /// <returns>current device template factory instance</returns>
        public static IDeviceTemplateFactory GetFactory()
        {
            // The resolver is asked again on every call, so callers should not assume two calls
            // return the same object unless the registered resolver guarantees it.
            return (DeviceTemplateFactoryResolver.ResolveDeviceTemplateFactory());
        }

        /// <summary>
        /// gets the IDeviceTemplateFactory instance relevant to the current application
        /// based on the registered IDeviceTemplateResolver
        /// </summary>
        /// <returns>current device template factory instance</returns>
        public static IDeviceTemplateFactory Instance
        {
            // Same path as GetFactory, kept as a property so callers can write
            // DeviceTemplateFactory.Instance.
            get { return (GetFactory()); }
        }



        /// <summary>
        /// Maps each model to every template built or registered for it; one model can own several
        /// templates that differ in their parameters (colour, panel solution and so on), so the
        /// value is a list searched with Match rather than a single entry.
        /// </summary>
        private readonly IDictionary<ModelInfo, List<DeviceTemplateReadOnly>> templateCache =
            new Dictionary<ModelInfo, List<DeviceTemplateReadOnly>>();
        /// <summary>
        /// Filled on first use by the Project property and cleared by Reset, so a new project is
        /// fetched after a reset.
        /// </summary>
        private Project project;

        #region Constructors...

        /// <summary>
        /// Being internal, the constructor stops code outside this assembly from creating
        /// factories, so outside callers must go through the resolver.
        /// </summary>
        internal DeviceTemplateFactory() // explicit constructor, hiding the public default implicit constructor
        {
        }

        #endregion Constructors...

        #region Private Properties...

        private Project Project
        {
            get
            {
                // Lazy fetch: the project is loaded only when a template is first created, and it
                // is reused until Reset sets the field back to null.
                if (this.project == null)
                    this.project = Project.Fetch();

                return project;
            }
        }

        #endregion Private Properties...

        #region IDeviceTemplateFactory implementation...

        /// <summary>
        /// This method gets a template based on the template parameters.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>Device template i.e. QSG, Pico or one of the concrete templates</returns>
        public DeviceTemplateReadOnly GetTemplate(ITemplateParameters templateParameters)
        {
            // The ModelInfo parameter is both the cache key and the source of the template type,
            // so every parameter set passed in must carry it.
            ModelInfo modelInfo = templateParameters.GetProperty<ModelInfo>(Parameter.ModelInfo);
            DeviceTemplateReadOnly template = null;

            // Parameters built for a different template type are converted first, so that Match
            // compares like with like and CreateTemplate receives parameters for the model's real
            // type.
            ITemplateParameters targetParameters = GetTargetParameters(templateParameters, modelInfo);

            // An absent key means nothing was ever cached for this model, so the lookup is skipped
            // and a new template is built.
            if (templateCache.ContainsKey(modelInfo))
            {
                // The first cached template whose Match accepts the parameters wins; if several
                // would match, list order (insertion order from AddToDictionary) decides.
                template = templateCache[modelInfo].FirstOrDefault(parameters => parameters.Match(targetParameters));
            }

            // Covers both an unknown model and a known model where no cached variant matches, for
            // example the same keypad model asked for in a different colour.
            if (template == null)
            {
                // CreateTemplate also caches and registers the new template, so the next call with
                // equal parameters returns this same object.
                template = CreateTemplate(targetParameters);
            }

            return template;
        }


        /// <summary>
        /// This method gets a template based on its model info object.
        /// The template parameters are build using the DeviceTemplateParametersFactory.
        /// </summary>
        /// <param name="modelInfo">The model info<see cref="ModelInfo"/></param>
        /// <param name="creteUserDefinedIfNotFound">The crete user defined if not found<see cref="bool"/></param>
        /// <returns>Device template</returns>
        public DeviceTemplateReadOnly GetTemplate(ModelInfo modelInfo, bool creteUserDefinedIfNotFound)
        {
            // The flag is passed on as the isUserDefined argument of the new parameter set.
            ITemplateParameters templateParameters = DeviceTemplateParametersFactory.Instance.GetParameters(modelInfo, creteUserDefinedIfNotFound);
            return GetTemplate(templateParameters);
        }

        public DeviceTemplateReadOnly GetTemplateBasedOnPowerPanelSolution(PowerPanelModelSolution powerPanelModelSolution) 
        {
            // The parameters carry the given power panel solution rather than the model's default
            // solution, so a different cached variant or a new template may result.
            ITemplateParameters templateParameters = DeviceTemplateParametersFactory.Instance.GetParametersBasedOnPowerPanelSolution(powerPanelModelSolution);
            return GetTemplate(templateParameters);

        }

        public DeviceTemplateReadOnly GetTemplate(ModelInfo modelInfo)
        {
            // Shorthand for the non-user-defined case.
            return GetTemplate(modelInfo, false);
        }

        public bool DoesTemplateExists(ModelInfo modelInfo)
        {
            bool exist = false;
            // A model with no cache entry reports false without building any parameters.
            if (templateCache.ContainsKey(modelInfo))
            {
                // Only non-user-defined default parameters are tested, so a cached template built
                // from other parameter values (another colour, a user-defined set) does not count
                // as existing here.
                ITemplateParameters templateParameters = DeviceTemplateParametersFactory.Instance.GetParameters(modelInfo, false);
                exist = templateCache[modelInfo].Any(parameters => parameters.Match(templateParameters));
            }
            return exist;
        }



        /// <summary>
        /// This method creates new template.
        /// </summary>        
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>Device template. Concrete class objects(QSG, pico or other device types) are created and passed as device template</returns>
        private DeviceTemplateReadOnly CreateTemplate(ITemplateParameters templateParameters)
        {
            // The model inside the parameters selects the template class, not the TemplateType
            // property of the parameter set itself.
            ModelInfo modelInfo = templateParameters.GetProperty<ModelInfo>(Parameter.ModelInfo);
            DeviceTemplateReadOnly template = null;
            // Each case hands the parameters and the lazily fetched project to a concrete
            // template's Create method.
            switch (modelInfo.TemplateType)
            {
                case TemplateType.QSGDeviceTemplate:
                    template = GetTemplateForQSG(templateParameters);
                    break;
                case TemplateType.PicoDeviceTemplate:
                    template = GetTemplateForPico(templateParameters);
                    break;
                case TemplateType.SensorDeviceTemplate:
                    template = GetTemplateForSensor(templateParameters);
                    break;
                case TemplateType.KeypadDeviceTemplate:
                    template = GetTemplateForKeypads(templateParameters);
                    break;
                case TemplateType.BacklightDeviceTemplate:
                    template = GetTemplateForBacklightDevice(templateParameters);
                    break;
                case TemplateType.ColorablePartDeviceTemplate:
                    template = GetTemplateForColorablePartDevice(templateParameters);
                    break;
                case TemplateType.ColorDeviceTemplate:
                    template = GetTemplateForColorDevice(templateParameters);
                    break;
                case TemplateType.KeyswitchDeviceTemplate:
                    template = GetTemplateForKeyswitch(templateParameters);
                    break;
                case TemplateType.ExternalPowerSupplyDeviceTemplate:
                    template = GetTemplateForExternalPowerSupplyDevices(templateParameters);
                    break;
                case TemplateType.PowerPanelDeviceTemplate:
                    template = GetTemplateForPowerPanelDevice(templateParameters);
                    break;
                case TemplateType.HardwareDeviceTemplate:
                    template = GetTemplateForHardwareDevice(templateParameters);
                    break;
                case TemplateType.PowerPackDeviceTemplate:
                    template = GetTemplateForPowerPackDevice(templateParameters);
                    break;
                case TemplateType.QSPanelDeviceTemplate:
                    template = GetTemplateForQSPanelDevice(templateParameters);
                    break;
                case TemplateType.ThirdPartyPanelDeviceTemplate:
                    template = GetTemplateForThirdPartyPanelDevice(templateParameters);
                    break;
                case TemplateType.CustomControlTemplate:
                    template = GetTemplateForCustomControlDevice(templateParameters);
                    break;
                case TemplateType.EnclosureColorDeviceTemplate:
                    // Only this case calls the template's Create directly instead of going through
                    // a private helper.
                    template = EnclosureColorDeviceTemplate.Create(templateParameters, this.Project);
                    break;
                default:
                    // Template types without a case of their own fall back to the generic base
                    // template.
                    template = GetBaseTemplate(templateParameters);
                    break;
            }
            // The template is cached before it is added to the project, so a later lookup for the
            // same model can find it.
            AddToDictionary(template);
            // The template is registered on the project returned by Project.Fetch() here, not on
            // the cached project field used to build it.
            Project.Fetch().AddNewTemplate(template);
            return template;
        }

        public void Register(DeviceTemplateReadOnly template)
        {
            // Lets templates created elsewhere join the cache, so GetTemplate can reuse them
            // instead of building duplicates; registering the same object twice has no effect.
            this.AddToDictionary(template);
        }

        public DeviceTemplateReadOnly CreateNewTemplateIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // A new template object is always read from the reader; an earlier cached instance is
            // never returned in its place.
            var template = DeviceTemplateReadOnly.FetchInternal(reader);
            // A null read result is passed back to the caller without touching the cache.
            if (template != null)
                AddToDictionary(template);
            return template;
        }

        public void Unregister(DeviceTemplateReadOnly deviceTemplate)
        {
            ModelInfo modelInfo = deviceTemplate.GetProperty<ModelInfo>(Parameter.ModelInfo);
            // Throws KeyNotFoundException if no template was ever cached for this model;
            // List.Remove simply returns false when the template is not in the list.
            templateCache[modelInfo].Remove(deviceTemplate);
        }

        public void Reset()
        {
            // Clears the lazily fetched project and every cached template, but leaves the resolver
            // and the parameter factory's own caches as they are.
            project = null;
            templateCache.Clear();
        }

        #endregion IDeviceTemplateFactory implementation...

        #region Private methods...

        /// <summary>
        /// Gets the target parameters. This is a fix for the templates whose parameters have been
        /// validated by client application but passed to towerapp as non template specific parameters.
        /// DWC webapp and utp desktop code use this form of validation.
        /// </summary>
        /// <param name="sourceParameters">The source parameters<see cref="ITemplateParameters"/></param>
        /// <param name="modelInfo">The model info<see cref="ModelInfo"/></param>
        /// <returns>Target template parameters <see cref="ITemplateParameters"/></returns>
        private static ITemplateParameters GetTargetParameters(ITemplateParameters sourceParameters, ModelInfo modelInfo)
        {
            // Matching types need no conversion, and the caller's own object is returned as it is.
            if (sourceParameters.TemplateType == modelInfo.TemplateType) 
            {
                return sourceParameters;
            }

            // Starts from the full default parameter set for the model's real type, so keys the
            // source lacks keep their type-specific defaults.
            DeviceTemplateParameters template = DeviceTemplateParametersFactory.Instance.GetParameters(modelInfo, false);
            
            //copy all the properties from one parameter to target
            foreach (var (key, parameter) in ((DeviceTemplateParameters)sourceParameters).Parameters)
            {
                // The source values overwrite the defaults key by key; the cast above throws
                // InvalidCastException if the source is some other ITemplateParameters
                // implementation.
                template.SetProperty(key, parameter.value);
            }
            
            return template;
        }

        /// <summary>
        /// Gets the base template.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>Device template <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetBaseTemplate(ITemplateParameters templateParameters)
        {
            // Used for every TemplateType without its own case in CreateTemplate.
            return DeviceTemplateBase.CreateTemplate(templateParameters, this.Project);
        }

        /// <summary>
        /// This method populates and get the template object for QsPanelDevice .
        /// </summary>        
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>QS Panel Device Template <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForQSPanelDevice(ITemplateParameters templateParameters)
        {
            return QSPanelDeviceTemplate.Create(templateParameters, this.Project);
        }

        private DeviceTemplateReadOnly GetTemplateForThirdPartyPanelDevice(ITemplateParameters templateParameters)
        {
            return ThirdPartyPanelDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// This method populates and get the template object for Control (KeyPad,CustomIr etc) Device .
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>Control Device Template <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForCustomControlDevice(ITemplateParameters templateParameters)
        {
            return CustomControlDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// This is wrapper method , it calls methods to 
        /// to get the graphical qs template object .
        /// </summary>        
        /// <param name="templateParameters">QSG deive specific paramters. <see cref="ITemplateParameters"/></param>
        /// <returns>The see cref="DeviceTemplateReadOnly"Concrete QSG Template></returns>
        private DeviceTemplateReadOnly GetTemplateForQSG(ITemplateParameters templateParameters)
        {
            return QSGDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// This method populates and get the PicoTemplate object 
        /// </summary>        
        /// <param name="templateParameters">Template specific parameters. <see cref="ITemplateParameters"/></param>
        /// <returns>Concrete Pico template. <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForPico(ITemplateParameters templateParameters)
        {
            return PicoDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// This method populates and get the Template object for Sensors 
        /// </summary>        
        /// <param name="templateParameters">Sensor spefic template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>Concrete Sensor Template<see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForSensor(ITemplateParameters templateParameters)
        {
            return SensorDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForKeypads.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>Concrete keypad template <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForKeypads(ITemplateParameters templateParameters)
        {
            return KeypadDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForBacklightDevice.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForBacklightDevice(ITemplateParameters templateParameters)
        {
            return BacklightDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The ColorablePartDevice.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="DeviceTemplateReadOnly"/></returns>
        private DeviceTemplateReadOnly GetTemplateForColorablePartDevice(ITemplateParameters templateParameters)
        {
            return ColorablePartDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForColorDevice.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="ColorDeviceTemplate"/></returns>
        private ColorDeviceTemplate GetTemplateForColorDevice(ITemplateParameters templateParameters)
        {
            return ColorDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForKeyswitch.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="KeyswitchDeviceTemplate"/></returns>
        private KeyswitchDeviceTemplate GetTemplateForKeyswitch(ITemplateParameters templateParameters)
        {
            return KeyswitchDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForExternalPowerSupplyDevices.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="ExternalPowerSupplyDeviceTemplate"/></returns>
        private ExternalPowerSupplyDeviceTemplate GetTemplateForExternalPowerSupplyDevices(
            ITemplateParameters templateParameters)
        {
            return ExternalPowerSupplyDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForPowerPanelDevice.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="PowerPanelDeviceTemplate"/></returns>
        private PowerPanelDeviceTemplate GetTemplateForPowerPanelDevice(ITemplateParameters templateParameters)
        {
            return PowerPanelDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForHardwareDevice.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="HardwareDeviceTemplate"/></returns>
        private HardwareDeviceTemplate GetTemplateForHardwareDevice(ITemplateParameters templateParameters)
        {
            return HardwareDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// The GetTemplateForPowerPackDevice.
        /// </summary>
        /// <param name="templateParameters">The template parameters<see cref="ITemplateParameters"/></param>
        /// <returns>The <see cref="PowerPackDeviceTemplate"/></returns>
        private PowerPackDeviceTemplate GetTemplateForPowerPackDevice(ITemplateParameters templateParameters)
        {
            return PowerPackDeviceTemplate.Create(templateParameters, this.Project);
        }

        /// <summary>
        /// This method adds a new template to dictionary. All template objects are associated with an unique 
        /// model info. So we split the template queue <see cref="ModelInfo"/>.
        /// </summary>
        /// <param name="template">The template<see cref="DeviceTemplateReadOnly"/></param>
        private void AddToDictionary(DeviceTemplateReadOnly template)
        {
            ModelInfo modelInfo = template.GetProperty<ModelInfo>(Parameter.ModelInfo);
            // The first template seen for a model creates that model's list.
            if (!templateCache.ContainsKey(modelInfo))
            {
                templateCache.Add(modelInfo, new List<DeviceTemplateReadOnly>());
            }
            // List.Contains uses the template's equality, so registering the same template twice
            // does not add a second entry.
            if (!templateCache[modelInfo].Contains(template))
            {
                templateCache[modelInfo].Add(template);
            }
        }

        #endregion
    }
}
