/*
 * Works out which fixture controllers suit a zone and answers other controller lookups. The
 * controller list is read once from the model-info database. It keeps only models that the current
 * product, the user's channel and the project accept, and stays cached until Reset clears it.
 * GetCompatibleFixtureControllers picks controllers by type and sends each model through one of
 * three checks: emitter power against zone wattage, a switch-leg device calculation for non-smart
 * fixtures, or ballast link compatibility for smart loads. GetZoneParameters builds, from a
 * Fixture, the zone description those checks read. Callers reach the shared instance through
 * GetCalculator and the replaceable static resolver.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The default resolver creates one calculator when it is built and returns that same instance
    /// every time, so all callers share one cached controller list.
    /// </summary>
    public class SingletonFixtureControllerCalculatorResolver : IFixtureControllerCalculatorResolver
    {
        private readonly IFixtureControllerCalculator fixtureControllerCalculator = new FixtureControllerCalculator();
        public IFixtureControllerCalculator ResolveFixtureControllerCalculator()
        {
            return fixtureControllerCalculator;
        }
    }

    /// <summary>
    /// This class implements <see cref="IFixtureControllerCalculator"/>.
    /// This class has APIs to calculate compatible fixture controllers and fetch controller information required at various modules of the application.
    /// </summary>
    public class FixtureControllerCalculator : IFixtureControllerCalculator
    {
        /// <summary>
        /// list of fixturecontrollerinfo
        /// </summary>
        private List<FixtureControllerInfo> fixtureControllers;

        /// <summary>
        ///  Returns the Instance of this class.
        /// </summary>
        /// <returns></returns>
        public static IFixtureControllerCalculator GetCalculator()
        {
            // Goes through the settable resolver rather than a fixed field, so whichever resolver
            // is assigned decides the calculator every caller gets.
            return FixtureControllerCalculatorResolver.ResolveFixtureControllerCalculator();
        }

        /// <summary>
        /// The constructor is internal, so code outside this assembly gets a calculator through
        /// GetCalculator instead of constructing one.
        /// </summary>
        internal FixtureControllerCalculator()
        {
            
        }

        /// <summary>
        /// Starts as the singleton resolver. Assigning another resolver affects later GetCalculator
        /// calls, not calculators already handed out.
        /// </summary>
        public static IFixtureControllerCalculatorResolver FixtureControllerCalculatorResolver { get; set; } = new SingletonFixtureControllerCalculatorResolver();

        /// <summary>
        /// Gets all the FixtureControllers
        /// </summary>
        private List<FixtureControllerInfo> FixtureControllers
        {
            get
            {
                // Every read goes through the lazy load, so callers of this property never see the
                // field before it is filled.
                LoadFixtureControllers();
                return fixtureControllers;
            }
        }

        /// <summary>
        /// Loads all the fixture controller model infos. Making DB Call only once. 
        /// </summary>
        private void LoadFixtureControllers()
        {
            // The database is read only while the field is null. After Reset sets it back to null,
            // the next access reloads it.
            if (fixtureControllers == null)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_FIXTURECONTROLLERS", true))
                {
                    IBelridorDataReader loadDataReader = dbProvider.ExecuteReader();
                    var loadedFixtureControllers = new List<FixtureControllerInfo>();
                    while (loadDataReader.Read())
                    {
                        // Model, controller type and mount type are read for every row, but only
                        // rows whose model passes IsModelFiltered are kept. Rejected rows stay out
                        // until the cache is reset.
                        ModelInfo.ModelInfo modelInfo = ModelInfo.ModelInfo.Fetch(loadDataReader.GetNotNullUInt32("MODELINFOID"));
                        var fixtureControllerType = (FixtureControllerType)loadDataReader.GetNotNullUInt32("FIXTURECONTROLLERTYPE");
                        var fixtureControllerMountType = (FixtureControllerMountType)loadDataReader.GetNotNullUInt32("FIXTURECONTROLLERMOUNTTYPE");
                        if (IsModelFiltered(modelInfo))
                        {
                            // The description key is read only for kept rows. It becomes display
                            // text, which later serves as the dictionary value in compatibility
                            // results.
                            I18NStringKey descriptionStringKey = loadDataReader.GetNotNullI18NStringKey("DESCRIPTIONSTRINGKEY", "DESCRIPTIONSTRINGID");
                            loadedFixtureControllers.Add(new FixtureControllerInfo(modelInfo, fixtureControllerType, fixtureControllerMountType, VisualIdManager.GetManager().GetString(descriptionStringKey)));
                        }
                    }
                    fixtureControllers = loadedFixtureControllers;
                }
            }
        }

        /// <summary>
        /// Determines whether [is model filtered] [the specified model information].
        /// </summary>
        /// <param name="modelInfo">The model information.</param>
        /// <returns></returns>
        private bool IsModelFiltered(ModelInfo.ModelInfo modelInfo)
        {
            // Check if it's product model and not obsolete
            if (ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(modelInfo.Id) && !modelInfo.IsObsolete)
            {
                // If channel type registered model filter , Model should contain current channel.
                if (ModelInfoController.GetController().GetChannelFilteredModelInfo(modelInfo.Id) == null && UserManager.Instance.GetCurrentUser().ChannelTypes != ChannelTypes.Superuser)       
                    return false;
                
                // A true result keeps the model in the controller list. This line is reached only
                // for a non-obsolete product model that either passes the channel filter or
                // belongs to a superuser; the project then decides.
                return Project.Fetch().IsModelFiltered(modelInfo);
            }    
            // Models outside the product's model ids, or marked obsolete, are always left out.
            return false;
        }

        /// <summary>
        /// Gets the compatible fixture controllers.
        /// </summary>
        /// <param name="zoneParameters">The zone parameters.</param>
        /// <param name="controllerType">Type of the controller.</param>
        /// <returns></returns>
        public Dictionary<ModelInfo.ModelInfo, string> GetCompatibleFixtureControllers(ZoneParameters zoneParameters, FixtureControllerType controllerType)
        {
            // The helpers below read the fixtureControllers field directly, so the load has to
            // happen here first.
            LoadFixtureControllers();
            var compatibleModelInfoList = new Dictionary<ModelInfo.ModelInfo, string>();
            // First pass: controllers whose type equals controllerType exactly.
            IEnumerable<FixtureControllerInfo> filteredFixtureControllers = fixtureControllers.Where(fc => fc.FixtureControllerType == controllerType);
            if (filteredFixtureControllers.Any())
            {
                foreach (FixtureControllerInfo fixtureControllerInfo in filteredFixtureControllers)
                {
                    GetCompatibleModelInfo(zoneParameters, fixtureControllerInfo.FixtureControllerModelInfo, compatibleModelInfoList);
                }
            }
            else
            {
                // Fallback when nothing matches exactly: the type is treated as bit flags, and any
                // controller sharing at least one bit is tried. For example, if controllerType
                // combines two flags and no controller has both, controllers with either flag are
                // checked.
                IEnumerable<FixtureControllerInfo> allCompatibles = fixtureControllers.Where(fc => (fc.FixtureControllerType & controllerType) != 0);
                foreach (FixtureControllerInfo fixtureControllerInfo in allCompatibles)
                {
                    GetCompatibleModelInfo(zoneParameters, fixtureControllerInfo.FixtureControllerModelInfo, compatibleModelInfoList);
                }
            }
            // Maps each compatible model to its description; the dictionary is empty when no
            // controller passes.
            return compatibleModelInfoList;
        }

        /// <summary>
        /// Gets the compatible model information.
        /// </summary>
        /// <param name="zoneParameters">The zone parameters.</param>
        /// <param name="modelInfo">The model information.</param>
        /// <param name="compatibleModelInfoList">The compatible model information list.</param>
        private void GetCompatibleModelInfo(ZoneParameters zoneParameters, ModelInfo.ModelInfo modelInfo, Dictionary<ModelInfo.ModelInfo, string> compatibleModelInfoList)
        {
            // The checks run in this order and only one applies per model. Emitter controllers
            // take priority over the fixture kind, and the ballast path runs only when no fixture
            // in the zone is non-smart.
            if (modelInfo.EmitterControllerInfoInfoList.Any())
            {
                FillCompatibleFixtureControllersWithEmitterController(zoneParameters, compatibleModelInfoList, modelInfo);
            }
            else if (zoneParameters.FixtureParameters.Any(fp => fp.IsSmartLoadFixture == false))
            {
                ReturnCompatibleNonSmartFCs(zoneParameters, compatibleModelInfoList, modelInfo);
            }
            else if (modelInfo.LinkNodeInfoList.Any(linkNodeInfo => linkNodeInfo.DefaultLinkInfo.LinkType.IsLinkTypeBallast()))
            {
                // When the zone has only smart fixtures and no default link of the model is a
                // ballast link type, the model is not added.
                ReturnCompatibleSmartFCs(zoneParameters, compatibleModelInfoList, modelInfo);
            }
        }

        /// <summary>
        /// Returns the compatible non smart FCs.
        /// </summary>
        /// <param name="zoneParameters">The zone parameters.</param>
        /// <param name="compatibleModelInfoList">The compatible model information list.</param>
        /// <param name="modelInfo">The model information.</param>
        private void ReturnCompatibleNonSmartFCs(ZoneParameters zoneParameters, Dictionary<ModelInfo.ModelInfo, string> compatibleModelInfoList, ModelInfo.ModelInfo modelInfo)
        {
            // Only models with switch-leg controllers are considered on this path; other models
            // are never added here.
            if (modelInfo.SwitchLegControllerInfoList.Any())
            {
                Project project = Project.Fetch();
                var deviceParameters = new DeviceParameters();
                //Adding device params without fixture info i.e. to calculate for minimum load controller, in electrical validations.                          
                deviceParameters.DeviceModelInfo = modelInfo;                
                // Uses the project's most common voltage when the model supports it, and the
                // project's alternate voltage otherwise.
                if (modelInfo.VoltageTypeList.Contains(project.SelectedLocationMostCommonVoltage) == true)
                {
                    deviceParameters.DeviceVoltage = project.SelectedLocationMostCommonVoltage;
                }
                else
                {
                    deviceParameters.DeviceVoltage = project.AlternateVoltage;
                }
                deviceParameters.DeviceSupportedVoltages = modelInfo.VoltageTypeList.ToList();                                
                // Neutral availability and broken fins are fixed at false and 0. The circuit
                // rating comes from the project's breaker rating, not from the zone's own
                // LoadCircuitRating.
                deviceParameters.IsNeutralAvailable = false;
                deviceParameters.NumberOfFinsBroken = 0;

                deviceParameters.LoadCircuitRating = project.LoadCircuitBreakerRating;
                deviceParameters.DeviceProperties = new Dictionary<ushort, ZoneParameters>();
                // The zone is the device's only entry, stored under key 0.
                deviceParameters.DeviceProperties.Add(0, zoneParameters);
                // The model is accepted when at least one calculator result has no load interface
                // model.
                if (LoadInterfaceCalculator.SingleSwitchLegDeviceCalculator(0, deviceParameters, true).Any(result => result.LoadInterfaceModelInfo == null))
                {
                    // The description comes from the cached list. The model is always found there
                    // because it was taken from that list.
                    compatibleModelInfoList.Add(modelInfo, fixtureControllers.First(fc => fc.FixtureControllerModelInfo == modelInfo).FixtureControllerDescription);
                }
            }
        }

        /// <summary>
        /// Returns the compatible smart FCs.
        /// </summary>
        /// <param name="zoneParameters">The zone parameters.</param>
        /// <param name="compatibleModelInfoList">The compatible model information list.</param>
        /// <param name="modelInfo">The model information.</param>
        private void ReturnCompatibleSmartFCs(ZoneParameters zoneParameters, Dictionary<ModelInfo.ModelInfo, string> compatibleModelInfoList, ModelInfo.ModelInfo modelInfo)
        {
            // All four conditions must hold. The model needs an owning link node whose link types
            // include one of the load type's compatible ballast link types. The load type must be
            // smart, and the zone needs a ballast with enclosure device info.
            if (modelInfo.LinkNodeInfoList.Any(linkNodeInfo => linkNodeInfo.IsLinkOwner && linkNodeInfo.LinkInfoList.Any(linkInfo => zoneParameters.LoadType.GetCompatibleBallastLinkTypes().Contains(linkInfo.LinkType)))
                && zoneParameters.LoadType.IsSmartLoadType() && zoneParameters.BallastInfo != null && zoneParameters.BallastInfo.EnclosureDeviceInfo != null)
            {
                compatibleModelInfoList.Add(modelInfo, fixtureControllers.First(fc => fc.FixtureControllerModelInfo == modelInfo).FixtureControllerDescription);
            }
        }

        /// <summary>
        /// Fills the compatible fixture controllers with emitter controller.
        /// </summary>
        /// <param name="zoneParameters">The zone parameters.</param>
        /// <param name="compatibleModelInfoList">The compatible model information list.</param>
        /// <param name="modelInfo">The model information.</param>
        private void FillCompatibleFixtureControllersWithEmitterController(ZoneParameters zoneParameters, Dictionary<ModelInfo.ModelInfo, string> compatibleModelInfoList, ModelInfo.ModelInfo modelInfo)
        {
            // Only the first emitter controller's maximum power, at the zone's voltage and load
            // type, is used.
            double? fixtureControllerMaxPower = modelInfo.EmitterControllerInfoInfoList.FirstOrDefault().GetMaximumPower(zoneParameters.Voltage, zoneParameters.LoadType);
            // Only the first fixture's ballast interface is checked. A zone whose first fixture
            // has a ballast interface, or whose fixture list is null, adds nothing.
            if (zoneParameters.FixtureParameters != null && zoneParameters.FixtureParameters[0].BallastInterface == null)
            {
                // Accepted when the power covers the total wattage: 200 against 150 passes, 100
                // against 150 fails. A null maximum makes both comparisons false, so the model is
                // left out.
                if (fixtureControllerMaxPower >= zoneParameters.TotalWattage ||
                    (fixtureControllerMaxPower < 0))// if less than 0 then FixtureController is being used for Control type PWM or DALI compatibility.
                {
                    compatibleModelInfoList.Add(modelInfo, fixtureControllers.First(fc => fc.FixtureControllerModelInfo == modelInfo).FixtureControllerDescription);
                }
            }
        }
        
        /// <summary>
        /// Gets the zone parameters.
        /// </summary>
        /// <param name="fixture">The fixture.</param>
        /// <returns></returns>
        public ZoneParameters GetZoneParameters(Fixture fixture)
        {
            // Builds a single-entry zone from the fixture's own load type, parameters, voltage and
            // ballast, with power in watts.
            var zoneParameters = new ZoneParameters();
            zoneParameters.LoadType = fixture.LoadType;
            FixtureParameters fixtureParameters = fixture.GetFixtureParameters();
            // Counts every fixture assigned to the fixture's group, or 1 when there is no group; a
            // group of 6 gives 6.
            fixtureParameters.NumberOfFixtures = (uint)(fixture.AssociatedFixtureGroup != null ? fixture.AssociatedFixtureGroup.ObservableAssignedFixtures.Count : 1);
            zoneParameters.FixtureParameters = new List<FixtureParameters>();
            zoneParameters.FixtureParameters.Add(fixtureParameters);
            // Ballast info is set only for lighting load properties; otherwise it keeps its
            // default.
            if (fixture.CurrentLoadTypePropertiesType.IsLighting())
            {
                zoneParameters.BallastInfo = fixture.BallastInfo;
            }
            zoneParameters.Voltage = fixture.Voltage;
            zoneParameters.PowerUnitType = PowerUnitType.Watts;
            Project project = Project.Fetch();
            LocationCountryInfo locationCountryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            // The alternate amperage is used only when the fixture runs at the project's alternate
            // voltage and that amperage is set. Otherwise the location's most common breaker size
            // is used.
            if (fixture.Voltage == project.AlternateVoltage && project.AlternateAmperage != BreakerSizeTypes.None)
            {
                // The rating is voltage times amperage times the country's LoadCircuitRating
                // divided by 100. For example, 120 × 20 × (80 / 100) = 1920.
                zoneParameters.LoadCircuitRating = fixture.Voltage.GetValue() * project.AlternateAmperage.GetValue() *
                                                  (Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100);
            }
            else
            {
                zoneParameters.LoadCircuitRating = fixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() *
                                                  (Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100);
            }
            
            return zoneParameters;
        }
        
        /// <summary>
        /// Gets the type of the fixture for fixture controller.
        /// </summary>
        /// <param name="fixtureControllerInfo">The fixture controller information.</param>
        /// <returns></returns>
        public ObjectType GetFixtureTypeForFixtureController(FixtureControllerInfo fixtureControllerInfo)
        {
            // Matches the type value exactly, so None or a value combining several flags maps to
            // the plain Fixture type.
            switch (fixtureControllerInfo.FixtureControllerType)
            {
                case FixtureControllerType.LightIQ: 
                    return ObjectType.LigthIQIntegratedFixture;
                case FixtureControllerType.PoE: 
                    return ObjectType.PoEIntegratedFixture;
                default: 
                    return ObjectType.Fixture;
            }
        }

        /// <summary>
        /// Gets the fixture controllers.
        /// </summary>
        /// <param name="fixtureControllerType">Type of the fixture controller.</param>
        /// <returns></returns>
        public ReadOnlyCollection<FixtureControllerInfo> GetFixtureControllers(FixtureControllerType fixtureControllerType = FixtureControllerType.None)
        {
            // None returns every cached controller; any other value keeps controllers that share
            // at least one flag bit. ToList makes a new list, so the read-only result is a
            // snapshot that a later Reset does not change.
            return FixtureControllers.Where(fc => fixtureControllerType == FixtureControllerType.None || (fc.FixtureControllerType & fixtureControllerType) != 0).ToList().AsReadOnly();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Clears only the cache. The next FixtureControllers access or compatibility query
            // reads the database again under the current filters.
            fixtureControllers = null;
        }

        /// <summary>
        /// Gets the fixture controller information.
        /// </summary>
        /// <param name="modelInfo">The model information.</param>
        /// <returns></returns>
        public FixtureControllerInfo GetFixtureControllerInfo(ModelInfo.ModelInfo modelInfo)
        {
            // Returns null when no cached controller has this model.
            return FixtureControllers.FirstOrDefault(fcInfo => fcInfo.FixtureControllerModelInfo == modelInfo);
        }

    }
}
