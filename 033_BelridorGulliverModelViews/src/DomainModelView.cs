/*
 * Exposes the project's top-level domain object to the UI as model views, and nearly every
 * collection property is built only on first read. Per-type collections wrap an observable list on
 * the domain, and the Add methods create the object on the domain and then ask that collection for
 * the matching model view. The "All" aggregates are flattened from every area once and then kept
 * in step by the collection-changed handlers near the end of the class. Each handler acts only on
 * the first changed item and checks Contains to avoid duplicates. Firmware-update candidates are
 * grouped per link type by device class and hardware revision. The ping and provisioning paths
 * reset the cached responding-processor list before asking the runtime object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Timer = System.Timers.Timer;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public partial class DomainModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<ProjectModelView, Project>, IRootAreaParentModelView,ISharedSceneParentModelView
	{
		/// <summary>
		/// Every domain-side read and write in this view goes through this cast of the base
		/// DomainObject, so the cast throws if the base holds any other type.
		/// </summary>
		internal Domain Domain
		{
			get { return (Domain)DomainObject; }
		}

		/// <summary>
		/// The runtime counterpart handles pinging, setting date and time, and keeping the list of
		/// activated, responding processor IDs that ActivatedAndRespondingProcessors maps to model
		/// views.
		/// </summary>
		internal DomainRuntimeDomainObject DomainRuntimeDomainObject
		{
			get { return (DomainRuntimeDomainObject)RuntimeDomainObject; }
		}

        /// <summary>
        /// Read from the domain on every access with nothing cached here, so a null result is
        /// exactly what the domain reports.
        /// </summary>
        public uint? GCUCount
        {
            get
            {
                return this.Domain.GCUCount;
            }
        }

        /// <summary>
        /// A shared static logger; in this file only the provisioning branch of
        /// GetProcessorResponseState writes to it.
        /// </summary>
        private static ILogger<DomainModelView> Log
		{
			get { return BelridorLogging<DomainModelView>.Log; }
		}

        /// <summary>
        /// Only these three display types have a child list. AddChildToList quietly skips any other
        /// type, but TraverseWhereProgrammedTree indexes the dictionary directly and throws
        /// KeyNotFoundException for a type that is not a key here.
        /// </summary>
        private Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>> childListMappedToObjectType =
                                        new Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>>
                                                                                    {
                                                                                        { WhereProgrammedDisplayObjectType.Timeclocks, new List<DomainObjectModelViewBase>() },
                                                                                        { WhereProgrammedDisplayObjectType.VacationMode, new List<DomainObjectModelViewBase>() },
                                                                                        { WhereProgrammedDisplayObjectType.Sequences, new List<DomainObjectModelViewBase>() },
                                                                                        
                                                                                    };

        /// <summary>
        /// Built on first read around the domain's observable facades, and the same instance is
        /// returned afterwards.
        /// </summary>
        public FacadeModelViewCollection FacadeModelViewCollection
        {
            get
            {
                if(facadeModelViewCollection==null)
                {
                    facadeModelViewCollection = new FacadeModelViewCollection(Domain.ObservableFacades, this);
                }
                return facadeModelViewCollection;
            }
        }
        /// <summary>
        /// True as soon as one processor system in the aggregate list holds a processor. An empty
        /// aggregate, or systems that all have zero processors, gives false.
        /// </summary>
        public bool IsProcessorAssignedOnAnyProcessorSystem
		{
			get { return AllProcessorSystemModelViewCollection.Any(processorSystem => (processorSystem.ProcessorModelViewCollection.Count > 0)); }
		}

		public DomainNightLightMode DomainNightlightMode
		{
			get { return Domain.DomainNightlightMode; }
		}

        /// <summary>
        /// Goes through the ProjectModelView singleton's root area rather than this view's
        /// RootAreaModelView, and stops at the first match across all leaf areas. Each enclosure
        /// device's ParentModelView is cast directly to EnclosureModelView, so a device whose
        /// parent is another type throws. A match needs either enclosure-type predicate to be true.
        /// </summary>
        public bool DoesQuantumOrViveProcessorExists
        {
            get
            {
                return ProjectModelView.GetInstance.RootAreaModelView.GetAllLeafAreas(false).Any(area =>
                area.AllEnclosureDevices.Any(enclosureDevice =>
                   ((EnclosureModelView)enclosureDevice.ParentModelView).ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc() || ((EnclosureModelView)enclosureDevice.ParentModelView).ModelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub()));
            }
        }

        private ObservableFilteredCollection<VariableModelView> thermostatModeVariableCollection;
		/// <summary>
		/// A live filter over VariableModelViewCollection that keeps only variables with an
		/// assigned sensor event handler. It is passed the name of that property together with the
		/// predicate. It holds exactly the variables that FilterVariable drops through its second
		/// condition.
		/// </summary>
		public ObservableFilteredCollection<VariableModelView> ThermostatModeVariableMVCollection
        {
            get 
            {
              
				if (thermostatModeVariableCollection == null)
				{
					thermostatModeVariableCollection = new ObservableFilteredCollection<VariableModelView>(
					                                                     variable =>
					                                                     variable.HasAssignedSensorEventHandler,
					                                                     VariableModelViewCollection, "HasAssignedSensorEventHandler");
				}
				return thermostatModeVariableCollection;
            }            
        }

        public const int BACNET_BASE_INSTANCE = 176;
        
        public const int MaxSensorTimeout = 300;
        
        /// <summary>
        /// A plain pass-through to the domain flag. BACnetSettingStatus is derived from this value
        /// on every read, so the two never disagree.
        /// </summary>
        public bool IsBACNetSettingEnabled
        {
            get
            {
                return this.Domain.IsBACNetSettingEnabled;
            }
            set
            {
                this.Domain.IsBACNetSettingEnabled = value;
            }
        }

        /// <summary>
        /// Two-state mapping: DISABLED when the flag is false, ENABLED otherwise.
        /// </summary>
        public BacNetSettingsStatus BACnetSettingStatus
        {
            get
            {
                if (!IsBACNetSettingEnabled)
                {
                    return BacNetSettingsStatus.Disabled;
                }

                return BacNetSettingsStatus.Enabled;
            }
        }

        /// <summary>
        /// Backs SupplyAirTemperatureSensorModelViewCollection and is filled by
        /// GetAllSupplyAirTemperatureSensors on first read.
        /// </summary>
        private ObservableCollection<SensorBaseModelView> supplyAirTemperatureSensorModelViewCollection;

        /// <summary>
        /// Assigned only inside the class. The area-based aggregates, the leaf-area queries and
        /// AreaModelViewCollection all start from it, so it has to be set before any of them is
        /// first read.
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get; private set;
        }

        public HyperionInfoModelView HyperionInfoModelView
        {
            get; private set;
        }

	    /// <summary>
	    /// Built once as a live filter over LinkModelViewCollection that keeps links whose LinkType
	    /// is QSLink, with no property name supplied. The backing field is declared as a plain
	    /// ObservableCollection but holds this filtered instance.
	    /// </summary>
	    public ObservableCollection<LinkModelView> StandaloneQSLinkModelViewCollection
	    {
	        get
	        {
                if (this.standaloneQSLinkModelViewCollection == null)
	            {
                    this.standaloneQSLinkModelViewCollection = new ObservableFilteredCollection<LinkModelView>(lnk => lnk.LinkType == LinkType.QSLink, LinkModelViewCollection, null);
	            }
                return this.standaloneQSLinkModelViewCollection;
	        }
	    }

        /// <summary>
        /// Only product types for which IsQuantumProduct is true can report standalone links. For
        /// every other product type the filtered link list is never built and the result is false.
        /// </summary>
        public bool ProjectHasStandAloneLinks
        {
            get
            {
                var projectHasStandAloneLinks = false;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
                {
                    projectHasStandAloneLinks = this.StandaloneQSLinkModelViewCollection.Count > 0;
                }

                return projectHasStandAloneLinks;
            }
        }

        /// <summary>
        /// Unlike most collections here, this one is not built lazily.
        /// AnyLinkHavingDeviceAssignmentSupported and AddNewLink dereference it, so it has to be
        /// assigned before they run.
        /// </summary>
        public LinkModelViewCollection LinkModelViewCollection { get; private set; }
        
        private ObservableCollection<LinkModelView> standaloneQSLinkModelViewCollection;
        const int NumberOfMinutesInHour = 60;

		/// <summary>
		/// Built on first read around the domain's processor systems. For product types without a
		/// processor-system-based hierarchy, AllProcessorSystemModelViewCollection returns this
		/// same instance.
		/// </summary>
		public ProcessorSystemModelViewCollection ProcessorSystemModelViewCollection
		{
			get
			{
				if (processorSystemModelViewCollection == null)
				{
					processorSystemModelViewCollection = new ProcessorSystemModelViewCollection(
																					Domain.ObservableProcessorSystems,this);
				}
				return processorSystemModelViewCollection;
			}
		}

		/// <summary>
		/// Created on first read, and it can also be replaced through the private setter. The
		/// filtered time-clock collections capture whichever instance exists when they are first
		/// built, so replacing it later does not re-point them.
		/// </summary>
		public TimeClockModelViewCollection TimeClockModelViewCollection
		{
			get
			{
				if (timeClockModelViewCollection == null)
				{
					timeClockModelViewCollection = new TimeClockModelViewCollection(
					                                                   Domain.ObservableTimeClocks,this);
				}
				return timeClockModelViewCollection;
			}
            private set
            {
                timeClockModelViewCollection = value;
            }
		}

        /// <summary>
        /// Same lazy pattern around the domain's natural light optimizers, with a private setter
        /// for replacement.
        /// </summary>
        public NaturalLightOptimizerModelViewCollection NaturalLightOptimizerModelViewCollection
        {
            get
            {
                if (naturalLightOptimizerModelViewCollection == null)
                {
                    naturalLightOptimizerModelViewCollection = new NaturalLightOptimizerModelViewCollection(
                                                                                   Domain.ObservableNaturalLightOptimizers, this);
                }
                return naturalLightOptimizerModelViewCollection;
            }
            private set
            {
                naturalLightOptimizerModelViewCollection = value;
            }
        }


		/// <summary>
		/// Wraps the domain's global presets; AddNewPreset goes through this collection to return
		/// the new model view.
		/// </summary>
		public PresetModelViewCollection PresetModelViewCollection
		{
			get
			{
				if (presetModelViewCollection == null)
				{
					presetModelViewCollection = new PresetModelViewCollection(
					                                                     Domain.ObservableGlobalPresets,this);
				}
				return presetModelViewCollection;
			}
		}

		/// <summary>
		/// Wraps the domain's time clock modes; both AddNewTimeClockMode overloads resolve their
		/// result through it.
		/// </summary>
		public TimeClockModeModelViewCollection TimeClockModeModelViewCollection
		{
			get
			{
				if (timeClockModeModelViewCollection == null)
				{
					timeClockModeModelViewCollection = new TimeClockModeModelViewCollection(
					                                                   Domain.ObservableTimeClockModes,this);
				}
				return timeClockModeModelViewCollection;
			}
		}

		/// <summary>
		/// An auto-property that may stay null. The GetSequenceOfTypeAsModelViewCollection
		/// overloads return null in that case. FirstSecurityModeSequenceModelView, PasteSequence
		/// and the AddNewSequence overloads iterate or call it directly and need it set.
		/// </summary>
		public SequenceModelViewCollection SequenceModelViewCollection { get; private set; }

		/// <summary>
		/// Wraps the domain's emergency test groups; the emergency-load counters below read
		/// assignments to these groups.
		/// </summary>
		public DaliEmergencyTestGroupModelViewCollection DaliEmergencyTestGroupModelViewCollection
		{
			get
			{
				if (daliEmergencyTestGroupModelViewCollection == null)
				{
					daliEmergencyTestGroupModelViewCollection = new DaliEmergencyTestGroupModelViewCollection(
														Domain.ObservableDaliEmergencyTestGroup,this);
				}
				return daliEmergencyTestGroupModelViewCollection;
			}
		}

		/// <summary>
		/// Wraps the domain's natural light optimizer shows; the paste and add methods for shows
		/// look their result up here.
		/// </summary>
		public NaturalLightOptimizerShowModelViewCollection NaturalLightOptimizerShowModelViewCollection
		{
			get
			{
				if (naturalLightOptimizerShowModelViewCollection == null)
				{
					naturalLightOptimizerShowModelViewCollection = new NaturalLightOptimizerShowModelViewCollection(
	                                                    Domain.ObservableNaturalLightOptimizerShows,this);
				}
				return naturalLightOptimizerShowModelViewCollection;
			}
		}

		/// <summary>
		/// The AddNewProgrammingModel overloads read their result from this collection by position,
		/// so its order has to match the domain list.
		/// </summary>
		public ProgrammingModelViewCollection GlobalProgrammingModelViewCollection
		{
			get
			{
				if (globalProgrammingModelViewCollection == null)
				{
				    globalProgrammingModelViewCollection = new ProgrammingModelViewCollection(
				                                                                             Domain.ObservableGlobalProgrammingModels, this);
				}
				return globalProgrammingModelViewCollection;
			}
		}

		/// <summary>
		/// A snapshot flattened from every area on first read. After that, zones are added and
		/// removed one at a time by ZoneModelViewCollection_CollectionChanged_AllZoneListner.
		/// </summary>
		public ObservableCollection<ZoneModelView> AllZoneModelViewCollection
		{
			get
			{
				if (allZoneModelViewCollection == null)
				{
					allZoneModelViewCollection = GetZoneModelViewCollection();
				}
				return allZoneModelViewCollection;
			}
		}

		/// <summary>
		/// On first read it keeps only supply-air temperature sensors in non-template areas. The
		/// add listener later checks only the sensor flag and not whether the area is a template.
		/// </summary>
		public ObservableCollection<SensorBaseModelView> SupplyAirTemperatureSensorModelViewCollection
		{
			get
			{
				if (supplyAirTemperatureSensorModelViewCollection == null)
				{
					supplyAirTemperatureSensorModelViewCollection = GetAllSupplyAirTemperatureSensors();
				}
				return supplyAirTemperatureSensorModelViewCollection;
			}
		}

		/// <summary>
		/// Wraps the domain's variables and is the source for both filtered variable collections.
		/// </summary>
		public VariableModelViewCollection VariableModelViewCollection
		{
			get
			{
				if (variableModelViewCollection == null)
				{
					variableModelViewCollection = new VariableModelViewCollection(Domain.ObservableVariables,this);
				}
				return variableModelViewCollection;
			}
		}

		/// <summary>
		/// Keeps variables that are not QsDistributed and have no sensor event handler, ordered by
		/// VariableModelView.SortVariables. Reading it also builds VariableModelViewCollection if
		/// needed.
		/// </summary>
		public FilteredCollection<VariableModelView> VariableModelViewCollectionWithoutVacationMode
		{
			get
			{
				if (variableModelViewCollectionWithoutVacationMode == null)
				{
					variableModelViewCollectionWithoutVacationMode = new FilteredCollection<VariableModelView>(
						FilterVariable, VariableModelView.SortVariables,
						VariableModelViewCollection);
				}
				return variableModelViewCollectionWithoutVacationMode;
			}
		}

		/// <summary>
		/// Wraps the domain's occupancy groups; both AddNewOccupancyGroup overloads resolve through
		/// it.
		/// </summary>
		public OccupancyGroupModelViewCollection OccupancyGroupModelViewCollection
		{
			get
			{
				if (occupancyGroupModelViewCollection == null)
				{
					occupancyGroupModelViewCollection = new OccupancyGroupModelViewCollection(
					    Domain.ObservableOccupancyGroups, this);
				}
				return occupancyGroupModelViewCollection;
			}
		}

		/// <summary>
		/// Flattened from every area's line items on first read, then kept current by
		/// LineItemModelViewCollection_CollectionChanged_AllLineItemListner.
		/// </summary>
		public ObservableCollection<LineItemModelView> AllLineItemModelViewCollection
		{
			get
			{
				if (allLineItemModelViewCollection == null)
				{
					allLineItemModelViewCollection = GetLineItemModelViewCollection();
				}
				return allLineItemModelViewCollection;
			}
		}

		/// <summary>
		/// Flattened from each area's HVAC zones. HVACZoneModelViewCollection_CollectionChanged
		/// adds to and removes from it and also raises the project's HVAC-zone-count notification.
		/// </summary>
		public ObservableCollection<ZoneModelView> AllHVACZoneModelViewCollection
		{
			get
			{
				if (allHVACZoneModelViewCollection == null)
				{
					allHVACZoneModelViewCollection = GetHVACZoneModelViewCollection();
				}
				return allHVACZoneModelViewCollection;
			}
		}

		/// <summary>
		/// The zone, HVAC zone, line item and supply-air sensor builders all iterate this list, so
		/// reading any of them first builds this one.
		/// </summary>
		public ObservableCollection<AreaModelView> AllAreaModelViewCollection
        {
			get
			{
				if (allAreaModelViewCollection == null)
				{
					allAreaModelViewCollection = GetAreaModelViewCollection();
				}
				return allAreaModelViewCollection;
			}
        }

		/// <summary>
		/// The two time-clock event handlers below use the backing field directly rather than this
		/// property. This list therefore has to be read at least once before those handlers fire.
		/// </summary>
		public ObservableCollection<TimeClockEventModelView> AllTimeClockEventModelViewCollection
        {
            get
            {
                if (allTimeClockEventModelViewCollection == null)
                {
                    allTimeClockEventModelViewCollection = GetTimeClockEventModelViewCollection();
                }
                return allTimeClockEventModelViewCollection;
            }
        }

        /// <summary>
        /// Built by GetDeviceModelViewCollection on first read and kept current by
        /// DeviceModelViewCollection_CollectionChanged.
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> AllDeviceModelViewCollection
        {
            get
            {
                if (allDeviceModelViewCollection == null)
                {
                    allDeviceModelViewCollection = GetDeviceModelViewCollection();
                }
                return allDeviceModelViewCollection;
            }
        }

        /// <summary>
        /// A mixed aggregate of zones, devices and time clocks that is updated by three separate
        /// change handlers after it is built.
        /// </summary>
        public ObservableCollection<DomainControlModelViewBase> AllDomainControlModelViewCollection
        {
            get
            {
                if (allDomainControlModelViewCollection == null)
                {
                    allDomainControlModelViewCollection = GetDomainControlModelViewCollection();
                }
                return allDomainControlModelViewCollection;
            }
        }

        /// <summary>
        /// For hierarchy-based product types it is a new list collected from the area tree starting
        /// at RootAreaModelView. Otherwise it is the very same instance as
        /// ProcessorSystemModelViewCollection, so changes there appear here directly.
        /// </summary>
        public ObservableCollection<ProcessorSystemModelView> AllProcessorSystemModelViewCollection
		{
			get
			{
				if (allProcessorSystemModelViewCollection == null)
				{
					if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
					{
						
						allProcessorSystemModelViewCollection =
							new ObservableCollection<ProcessorSystemModelView>(
							GetAllProcessorSystemModelViewCollection(RootAreaModelView));
					

					}
					else
					{
						allProcessorSystemModelViewCollection = ProcessorSystemModelViewCollection;
					}
				}
				return allProcessorSystemModelViewCollection;
			}
		} 

        /// <summary>
        /// Created empty on first read and filled only by the add and remove firmware helpers. Keys
        /// are link types, so every link of the same type shares one list of update groups.
        /// </summary>
        public ObservableDictionary<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>> LinkTypeToDeviceFirmwareUpdateTypeDictionary
		{
			get
			{
				if (linkTypeToDeviceFirmwareUpdateTypeDictionary == null)
				{
					linkTypeToDeviceFirmwareUpdateTypeDictionary = new ObservableDictionary<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>>();
				}
				return linkTypeToDeviceFirmwareUpdateTypeDictionary;
			}
		}

		/// <summary>
		/// Excludes only time clocks of type VacationMode, so every other type passes.
		/// </summary>
		public FilteredCollection<TimeClockModelView> TimeClockModelViewCollectionWithoutVacationMode
        {
            get
            {
                if (timeClockModelViewCollectionWithoutVacationMode == null)
                {
                    timeClockModelViewCollectionWithoutVacationMode = new FilteredCollection<TimeClockModelView>(FilterTimeClocks,
                        TimeClockModelViewCollection);
                }
                return timeClockModelViewCollectionWithoutVacationMode;
            }
        }

		/// <summary>
		/// Unlike the filter above, this keeps only time clocks whose type is exactly Default.
		/// </summary>
		public FilteredCollection<TimeClockModelView> DefaultTimeClockModelViewCollection
		{
			get
			{
				if (defaultTimeclockModelViewCollection == null)
				{
					defaultTimeclockModelViewCollection = new FilteredCollection<TimeClockModelView>(FilterDefaultTimeClocks,
							TimeClockModelViewCollection);
				}
				return defaultTimeclockModelViewCollection;
			}
		}

		/// <summary>
		/// Filters the event aggregate by each event's parent time clock. Reading it also builds
		/// AllTimeClockEventModelViewCollection if needed.
		/// </summary>
		public FilteredCollection<TimeClockEventModelView> TimeClockEventModelViewCollectionWithoutVacationMode
        {
            get
            {
                if (timeclockEventModelViewCollectionWithoutVacationMode == null)
                {
                    timeclockEventModelViewCollectionWithoutVacationMode =
                        new FilteredCollection<TimeClockEventModelView>(
                        IsNonVacationModeTimeClockEventModelView,
                        AllTimeClockEventModelViewCollection);
                }
                return timeclockEventModelViewCollectionWithoutVacationMode;
            }
        }

        private FilteredCollection<VariableModelView> variableModelViewCollectionWithoutVacationMode;
        private ObservableDictionary<LinkType, ObservableCollection<DeviceFirmwareUpdateTypeModelView>> linkTypeToDeviceFirmwareUpdateTypeDictionary;
        private FilteredCollection<TimeClockModelView> timeClockModelViewCollectionWithoutVacationMode;
        private FilteredCollection<TimeClockModelView> defaultTimeclockModelViewCollection;
        private FilteredCollection<TimeClockEventModelView> timeclockEventModelViewCollectionWithoutVacationMode;
        private ObservableCollection<DeviceGroupModelViewBase> allDeviceGroupModelViewCollection;
        private ObservableCollection<ZoneModelView> allZoneModelViewCollection;
        private ObservableCollection<LineItemModelView> allLineItemModelViewCollection;
        private ObservableCollection<ZoneModelView> allHVACZoneModelViewCollection;
        /// <summary>
        /// Holds only the root area; see AreaModelViewCollection.
        /// </summary>
        private ObservableCollection<AreaModelView> areaModelViewCollection;
        private ObservableCollection<AreaModelView> allAreaModelViewCollection;
        private ObservableCollection<TimeClockEventModelView> allTimeClockEventModelViewCollection;
        private ObservableCollection<ProcessorSystemModelView> allProcessorSystemModelViewCollection;
        private ObservableCollection<DeviceModelViewBase> allDeviceModelViewCollection;
        private ObservableCollection<DomainControlModelViewBase> allDomainControlModelViewCollection;
        /// <summary>
        /// Overwritten by every call of the SequenceType overload of
        /// GetSequenceOfTypeAsModelViewCollection.
        /// </summary>
        private ObservableCollection<SequenceModelView> filteredSequenceModelViewCollection;
        /// <summary>
        /// Null means no device-class restriction: the firmware helpers then accept every class.
        /// </summary>
        private List<DeviceClass> deviceTypesToBeUpgraded;
        private ProcessorSystemModelViewCollection processorSystemModelViewCollection;
        private FacadeModelViewCollection facadeModelViewCollection;
        private TimeClockModelViewCollection timeClockModelViewCollection;
        private TimeClockModeModelViewCollection timeClockModeModelViewCollection;
        private ProgrammingModelViewCollection globalProgrammingModelViewCollection;
        private DaliEmergencyTestGroupModelViewCollection daliEmergencyTestGroupModelViewCollection;
        private NaturalLightOptimizerShowModelViewCollection naturalLightOptimizerShowModelViewCollection;
        private VariableModelViewCollection variableModelViewCollection;
        private OccupancyGroupModelViewCollection occupancyGroupModelViewCollection;
        private PresetModelViewCollection presetModelViewCollection;
        private NaturalLightOptimizerModelViewCollection naturalLightOptimizerModelViewCollection;
        private FilteredCollection<IntegrationCommandSetModelView> editableIntegrationCommandSetModelViewCollection;
        private IntegrationCommandSetModelViewCollection integrationCommandSetModelViewCollection;

        /// <summary>
        /// The setter raises PropertyChanged but does not regroup
        /// LinkTypeToDeviceFirmwareUpdateTypeDictionary. A new list affects only later add and
        /// remove calls.
        /// </summary>
        public List<DeviceClass> DeviceTypesToBeUpgraded
        {
            get
            {
                return deviceTypesToBeUpgraded;
            }
            set
            {
                deviceTypesToBeUpgraded = value;
                OnPropertyChanged("DeviceTypesToBeUpgraded");
            }
        }

        /// <summary>
        /// Recomputed on every read. LinkModelViewCollection_CollectionChanged raises
        /// PropertyChanged for this name, so bindings refresh when links change.
        /// </summary>
        public bool AnyLinkHavingDeviceAssignmentSupported
        {
            get { return LinkModelViewCollection.Any(link => link.LinkType.IsDeviceAssignmentSupported()); }
        }

	    /// <summary>
	    /// The filter callbacks receive object and cast directly, so an item of another type throws
	    /// an invalid-cast exception.
	    /// </summary>
	    private bool FilterTimeClocks(object timeClockModelView)
	    {
	        return ((TimeClockModelView) timeClockModelView).TimeClock.TimeClockType != TimeClockType.VacationMode;
	    }

	    private bool FilterDefaultTimeClocks(object timeClockModelView)
	    {
	        return ((TimeClockModelView) timeClockModelView).TimeClock.TimeClockType == TimeClockType.Default;
	    }

	    /// <summary>
	    /// Assumes every event's ParentModelView is a TimeClockModelView; otherwise the cast
	    /// throws.
	    /// </summary>
	    private bool IsNonVacationModeTimeClockEventModelView(object timeClockEventModelView)
        {
            return (((TimeClockModelView)((TimeClockEventModelView)timeClockEventModelView).ParentModelView).TimeClock.TimeClockType !=
                    TimeClockType.VacationMode);
        }

        /// <summary>
        /// Resolved through ModelViewCache from the domain's vacation-mode clock on every read,
        /// with nothing cached here.
        /// </summary>
        public TimeClockModelView VacationModeTimeClock
        {
            get { return ModelViewCache.GetModelView<TimeClockModelView>(Domain.VacationModeTimeClock); }
        }

        /// <summary>
        /// The domain creates the clock first, and the collection then supplies the model view that
        /// matches the new domain object.
        /// </summary>
        public TimeClockModelView AddNewTimeClock()
        {
            return TimeClockModelViewCollection.GetModelView(Domain.AddNewTimeClock());
        }

        /// <summary>
        /// Same as AddNewTimeClock but names the clock and passes true as the domain method's
        /// second argument.
        /// </summary>
        public TimeClockModelView AddSystemTimeClock(string name)
        {
            return TimeClockModelViewCollection.GetModelView(Domain.AddNewTimeClock(name, true));
        }

        /// <summary>
        /// Pastes a copy into this domain and then finds its model view by Id. Single throws unless
        /// the collection already holds exactly one entry with that Id. A result that is not a
        /// TimeClock becomes null through the as-cast and fails in the lookup.
        /// </summary>
        public TimeClockModelView PasteTimeClock(TimeClockModelView source)
        {
            var newTimeClock = source.TimeClock.PasteObjectIn(DomainObject) as TimeClock;
            return TimeClockModelViewCollection.Single(val => val.DomainObject.Id == newTimeClock.Id);
        }

        /// <summary>
        /// Same paste-then-lookup-by-Id pattern as PasteTimeClock, applied to natural light
        /// optimizer shows.
        /// </summary>
        public NaturalLightOptimizerShowModelView PasteNaturalLightOptimizerShow(NaturalLightOptimizerShowModelView source)
        {
            var newNaturalLightOptimizerShow = source.NaturalLightOptimizerShow.PasteObjectIn(DomainObject) as NaturalLightOptimizerShow;
            return NaturalLightOptimizerShowModelViewCollection.Single(val => val.DomainObject.Id == newNaturalLightOptimizerShow.Id);
        }

        /// <summary>
        /// The template Id is optional and is passed to the domain unchanged, null included. Unlike
        /// the parameters overload, this one leaves Mode untouched.
        /// </summary>
        public NaturalLightOptimizerShowModelView AddNewNLOShowModelView(uint? naturalLightOptimizerTemplateId = null)
        {
            var naturalLightOptimizerShow = Domain.AddNewNaturalLightOptimizerShow(naturalLightOptimizerTemplateId);
            return NaturalLightOptimizerShowModelViewCollection.GetModelView(naturalLightOptimizerShow);
        }

        /// <summary>
        /// After creation the model view is put into Add mode, which the template-Id overload does
        /// not do.
        /// </summary>
        public NaturalLightOptimizerShowModelView AddNewNLOShowModelView(NLOShowParameters nloShowParameters)
        {
            var naturalLightOptimizerShowModelView = NaturalLightOptimizerShowModelViewCollection.GetModelView(Domain.AddNewNaturalLightOptimizerShow(nloShowParameters));
            naturalLightOptimizerShowModelView.Mode = ModelViewModes.Add;
            
            return naturalLightOptimizerShowModelView;
        }

        /// <summary>
        /// Requires SequenceModelViewCollection to be set and to already contain exactly one
        /// sequence with the new Id.
        /// </summary>
        public SequenceModelView PasteSequence(SequenceModelView source)
        {
            var newSequence = source.Sequence.PasteObjectIn(DomainObject) as Sequence;
            return SequenceModelViewCollection.Single(val => val.DomainObject.Id == newSequence.Id);
        }

        private List<ProcessorModelView> activatedAndRespondingProcessors;

        /// <summary>
        /// Built once from the runtime's responding IDs, in their order, and cached until
        /// ResetActivatedAndRespondingProcessors clears it. For example, IDs {3, 7} give two
        /// entries: the model views of assigned processors 3 and 7. IDs recorded after the first
        /// read are not reflected until a reset.
        /// </summary>
        public List<ProcessorModelView> ActivatedAndRespondingProcessors
        {
            get
            {
                if (activatedAndRespondingProcessors == null)
                {
                    activatedAndRespondingProcessors = new List<ProcessorModelView>();

                    foreach (uint processorID in DomainRuntimeDomainObject.ActivatedAndRespondingProcessorIDs)
                    {
                        // Each ID searches all assigned processors again; FirstOrDefault yields
                        // null when no assigned processor carries that ID.
                        ProcessorModelView activatedProcessor =
                            ModelViewCache.GetModelView<ProcessorModelView>(
                                Domain.GetAllAssignedProcessors().FirstOrDefault(processor => processor.Id == processorID));
                        activatedAndRespondingProcessors.Add(activatedProcessor);
                    }
                }
                return activatedAndRespondingProcessors;
            }
        }

        /// <summary>
        /// Writes to the domain and notifies only when the value actually changes. This setter does
        /// not renumber BACnet IDs; UpdateBACnetIDsOnBaseAddressChange is a separate call.
        /// </summary>
        public int BaseAddress
        {
            get { return this.Domain.BaseAddress; }
            set
            {
                if (this.BaseAddress != value)
                {
                    this.Domain.BaseAddress = value;
                    this.OnPropertyChanged("BaseAddress");
                }
            }
        }

        /// <summary>
        /// Returns a new list on every read, mapping each template area through ModelViewCache, so
        /// edits to the returned list do not affect the domain.
        /// </summary>
        public List<AreaModelView> AreaTemplates
        {
            get { return Domain.AreaTemplates.Select(area => ModelViewCache.GetModelView<AreaModelView>(area)).ToList(); }
        }

        /// <summary>
        /// Direct pass-through with no change notification raised here.
        /// </summary>
        public bool EcoSystemLimitedRestrike
        {
            get { return this.Domain.EcoSystemLimitedRestrike; }
            set
            {
                this.Domain.EcoSystemLimitedRestrike = value;
            }
        }

        /// <summary>
        /// Stored on the domain; any validation happens there.
        /// </summary>
        public EmergencyProlongTimeEnum DaliEmergencyProlongTime
        {
            get { return Domain.DaliEmergencyProlongTime; }
            set { Domain.DaliEmergencyProlongTime = value; }
        }

        /// <summary>
        /// Stored on the domain as a ushort, so the value range is 0 to 65535.
        /// </summary>
        public ushort DaliEmergencyFunctionTestTimeout
        {
            get { return Domain.DaliEmergencyFunctionTestTimeout; }
            set { Domain.DaliEmergencyFunctionTestTimeout = value; }
        }

        /// <summary>
        /// Lets other objects raise this view's PropertyChanged for any property name.
        /// DebuggerStepThrough makes the debugger step over it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public void RaisePropertyChangedEvent(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Exposes the domain's duration-test timeout, stored in minutes, as a string of hours
        /// formatted with the current culture. For example, 90 minutes reads as "1.5".
        /// </summary>
        public string DurationTestTimeoutInHours
        {
            get
            {
                return TimeSpan.FromMinutes(Domain.DaliEmergencyDurationTestTimeout).TotalHours.ToString();
            }
            set
            {
                double doubleValue = 0;
                // AllowDecimalPoint alone means signs, exponents and group separators fail to
                // parse. The value must also be a whole number of half hours: "1.5" gives 3 % 1 =
                // 0 and passes, while "1.25" gives 2.5 % 1 = 0.5 and is rejected.
                bool success = !String.IsNullOrEmpty(value) &&
                               double.TryParse(value,
                                               NumberStyles.AllowDecimalPoint,
                                               CultureInfo.CurrentCulture,
                                               out doubleValue) && (Math.Round((2 * doubleValue) % 1, 2) == 0);
                if (success)
                {
                    var timeIntervalSelected = TimeSpan.FromHours(doubleValue);
                    var timeIntervalInMinutes = timeIntervalSelected.TotalMinutes;
                    // Zero and negative durations are rejected, as is anything of 65535 minutes or
                    // more, so the ushort cast below never wraps. For example, "3" hours gives 180
                    // minutes and passes this check.
                    if ((timeIntervalInMinutes <= 0) || (timeIntervalInMinutes >= 65535))
                    {
                        throw new PreValidationException(I18NStringKey.DaliEmergencyProlongedTime_ValueOutOfRange,
                                                           VisualIdManager.GetManager()
                                                                          .GetString(
                                                                              I18NStringKey.DaliEmergencyProlongTimeout_txt),
                                                           1, 1092);
                    }
                    // The exception filter catches only the domain's
                    // DaliEmergencyTestDurationValueNotValid code and rethrows it as the same
                    // out-of-range message used elsewhere in this setter. Other codes propagate
                    // unchanged.
                    try
                    {
                        Domain.DaliEmergencyDurationTestTimeout = (ushort)timeIntervalInMinutes;
                    }
                    catch (PreValidationException e) when (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DaliEmergencyTestDurationValueNotValid)
                    {
                            throw new PreValidationException(I18NStringKey.DaliEmergencyProlongedTime_ValueOutOfRange,
                                                           VisualIdManager.GetManager()
                                                                          .GetString(
                                                                              I18NStringKey.DaliEmergencyProlongTimeout_txt),
                                                           1, 1092);

                    }
                }
				else
				{
					// An empty, unparsable or non-half-hour input ends here with the same
					// out-of-range message, and the domain value stays unchanged.
					throw new PreValidationException(I18NStringKey.DaliEmergencyProlongedTime_ValueOutOfRange,
													   VisualIdManager.GetManager()
																	  .GetString(
																		  I18NStringKey.DaliEmergencyProlongTimeout_txt),
													   1, 1092);
				}
			}
		}

        /// <summary>
        /// Counts emergency programming loads whose controller has no test group, starting from the
        /// ProjectModelView singleton's root area rather than this view's.
        /// </summary>
        public int EmergencyLoadsNotAssignedToDaliEmergencyGroupCount
        {
            get
            {
                return ProjectModelView.GetInstance.RootAreaModelView.GetDaliEmergencyProgrammingLoads().Count(zonable => (zonable.ZonableControllerModelView.DaliEmergencyTestGroupAssignedTo == null));
            }
        }

        /// <summary>
        /// True when at least one emergency programming load exists anywhere under the singleton's
        /// root area.
        /// </summary>
        public bool IsEmergencyLoadPresent
        {
            get
            {
                return (ProjectModelView.GetInstance.RootAreaModelView.GetDaliEmergencyProgrammingLoads().Any());
            }
        }

		/// <summary>
		/// Passes the system IDs straight to the runtime object and returns its success flag.
		/// </summary>
		public bool SetDateTime(List<uint> systemIds)
		{
			return this.DomainRuntimeDomainObject.SetDateTime(systemIds);
		}

		/// <summary>
		/// Clears both the cached model-view list and the runtime's ID list, so the next read of
		/// ActivatedAndRespondingProcessors starts empty until new responses are recorded.
		/// </summary>
		public void ResetActivatedAndRespondingProcessors()
		{
			activatedAndRespondingProcessors = null;
			DomainRuntimeDomainObject.ActivatedAndRespondingProcessorIDs.Clear();
		}

		/// <summary>
		/// Flattens the processors of every system in the aggregate into one list before pinging.
		/// </summary>
		public ProcessorsResponse PingAllProcessorsWithResponse()
		{
			return PingWithResponseState(AllProcessorSystemModelViewCollection.SelectMany(x => x.ProcessorModelViewCollection).ToList());
		}

		/// <summary>
		/// The reset comes first so that IDs from an earlier ping cannot linger in the responding
		/// list. The runtime call receives false as its second argument.
		/// </summary>
		public ProcessorsResponse PingWithResponseState(List<ProcessorModelView> processorsList)
        {
            ResetActivatedAndRespondingProcessors();
             List<Processor> processorList = processorsList.Select(processor => processor.Processor).ToList();
            return DomainRuntimeDomainObject.PingWithResponseState(processorList, false);
        }

        /// <summary>
        /// Marks each processor Responding if it has a communication client and NoResponse
        /// otherwise, then combines the results. With clients on 2 of 3 processors the result is
        /// PartialResponse. An empty input gives NoResponse, because All is true over an empty
        /// sequence.
        /// </summary>
        private static ProcessorsResponse CalculateProcessorResponseState(IEnumerable<ProcessorModelView> processors)
		{
			var responseState = DeviceResponseStateEnum.Responding;
            // The parallel query is deferred, so the per-processor state assignments happen while
            // All and Any enumerate it below, not at this line.
            var queryResults = processors.AsParallel().Select(proc =>
            {
                if (proc.GetCommunicationClient() != null)
                    proc.ProcessorResponseState = DeviceResponseStateEnum.Responding;
                else
                    proc.ProcessorResponseState = DeviceResponseStateEnum.NoResponse;

                return proc.ProcessorResponseState; });

            if (queryResults.All(r => r == DeviceResponseStateEnum.NoResponse))
				responseState = DeviceResponseStateEnum.NoResponse;
			else if (queryResults.Any(r => r == DeviceResponseStateEnum.NoResponse))
				responseState = DeviceResponseStateEnum.PartialResponse;

			return new ProcessorsResponse(responseState);
		}

        /// <summary>
        /// Delegates regeneration of every BACnet ID to the shared ID manager.
        /// </summary>
        public static void ResetAllBACnetIDs()
        {
            BACNetIdManager.GetManager().ReGenerateAllBACnetIDs();
        }

        /// <summary>
        /// Delegates to the shared ID manager. BaseAddress does not call this itself, so callers
        /// changing the address invoke it separately.
        /// </summary>
        public static void UpdateBACnetIDsOnBaseAddressChange()
        {
            BACNetIdManager.GetManager().UpdateBACnetIDsOnBaseAddressChange();
        }

        public static void UpdateBACNetIDs(Dictionary<uint, uint> bacnetIdsToUpdate)
        {
            //Note: Internal Gulliver call to update BACNetIds of devices
            BACNetIdManager.GetManager().UpdateBACNetIDs(bacnetIdsToUpdate);
        }

        /// <summary>
        /// Collects each model view's domain device and picks an updater by link type. Link types
        /// in the final group, and any type not listed, update nothing.
        /// </summary>
        public static void UpdateQSDeviceFirmware(ObservableCollection<DeviceModelViewBase> allDeviceModelViewCollection, LinkType linkType)
        {
			var deviceModelViewList = new List<DomainDeviceBase>();
			foreach (var device in allDeviceModelViewCollection)
			{
				deviceModelViewList.Add(device.Device);                      
			}

            switch (linkType)
            {
                // These four link types and QSIOLink use the general updater with true; the next
                // group uses the per-device-class updater with false.
                case LinkType.QSLightRaPLink:
                case LinkType.QSLink24VLvCattyLink:
                case LinkType.QSLink24VSwitchingLink:
                case LinkType.QSLink120VLvCattyLink:
                    QSFirmwareUpdater.Instance.UpdateDeviceFirmware(deviceModelViewList, true);
                    break;

                case LinkType.QSLvSigFadeDimmingLink:
                case LinkType.QSLvSigFluorescentLink:
                case LinkType.QSLink120VSwitchingLink:
                case LinkType.QS0To10VLink:
                case LinkType.QSLink24VSignalLink:
                    QSFirmwareUpdaterByDeviceClass.Instance.UpdateDeviceFirmware(deviceModelViewList, false);
                    break;

                case LinkType.QSIOLink:
                    QSFirmwareUpdater.Instance.UpdateDeviceFirmware(deviceModelViewList, true);
                    break;

                case LinkType.QSWiredSensorLink:
                case LinkType.SwitchKeypad:
                case LinkType.QSDMX512WithPflPassthroughLink:
                    break;
            }
        }

        /// <summary>
        /// Creates the link on the domain from the link info, then returns the model view that
        /// LinkModelViewCollection supplies for it.
        /// </summary>
        public LinkModelView AddNewLink(LinkInfo linkInfo)
        {
            return LinkModelViewCollection.GetModelView(Domain.AddNewLink(linkInfo));
        }

	    /// <summary>
	    /// Creates a global preset on the domain and returns its model view from
	    /// PresetModelViewCollection.
	    /// </summary>
	    public PresetModelView AddNewPreset()
	    {
	        return PresetModelViewCollection.GetModelView(Domain.AddNewPreset());
	    }

	    /// <summary>
	    /// Same as AddNewPreset but passes the name to the domain.
	    /// </summary>
	    public PresetModelView AddNewPreset(string name)
	    {
            return PresetModelViewCollection.GetModelView(Domain.AddNewPreset(name));
	    }

	    /// <summary>
	    /// Creates the variable on the domain and returns its model view from
	    /// VariableModelViewCollection.
	    /// </summary>
	    public VariableModelView AddNewVariable()
	    {
			return VariableModelViewCollection.GetModelView(Domain.AddNewVariable());
        }

        /// <summary>
        /// Leaf areas are gathered before the flag check, even when the fixture-count shortcut
        /// returns true. The shortcut applies only while the feature flag is enabled; otherwise
        /// every leaf area's descendant sensors are scanned.
        /// </summary>
        public bool IsDaylightingSensorProject()
        {
            var rootAreaModelView = this.RootAreaModelView;
            var leafAreas = rootAreaModelView.GetAllLeafAreas(false);
            //This methode is checking if there are any Fixture daylight sensors present in Gulliver

            if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.FeatureFlag_5000_2_18725) && rootAreaModelView.DescendantInFixtureDaylightingZonableCount > 0)
                return true;

            return leafAreas.Any(p => p.DescendantDaylightingSensors.Count > 0);


        }
        /// <summary>
        /// True when any leaf area has a daylighting type other than NoDaylighting; an empty tree gives
        /// false.
        /// </summary>
        public bool IsDaylightingAreaInProject()
        {
            var rootAreaModelView = this.RootAreaModelView;
            var leafAreas = rootAreaModelView.GetAllLeafAreas(false);
            return leafAreas.Any(area => area.DaylightingType != DaylightingType.NoDaylighting);
        }

	    /// <summary>
	    /// Creates the processor system on the domain and returns its model view from
	    /// ProcessorSystemModelViewCollection.
	    /// </summary>
	    public ProcessorSystemModelView AddNewProcessorSystem()
	    {
	        return ProcessorSystemModelViewCollection.GetModelView(Domain.AddNewProcessorSystem());
	    }
	 


		/// <summary>
		/// Returns nothing, so callers reach the new link through LinkModelViewCollection.
		/// </summary>
		public void AddNewStandaloneLinkAndAssignDevices()
		{
            Domain.AddNewStandaloneLinkAndAssignDevices();
		}

        /// <summary>
        /// The new mode's model view is put into Add mode before it is returned.
        /// </summary>
        public TimeClockModeModelView AddNewTimeClockMode()
        {
            TimeClockModeModelView timeClockModeModelView = TimeClockModeModelViewCollection.GetModelView(Domain.AddNewTimeClockMode());
            timeClockModeModelView.Mode = ModelViewModes.Add;
            return timeClockModeModelView;
        }

        /// <summary>
        /// Passes the randomization minutes to the domain and, like the parameterless overload,
        /// sets Add mode.
        /// </summary>
        public TimeClockModeModelView AddNewTimeClockMode(int randomizationMinutes)
        {
            TimeClockModeModelView timeClockModeModelView =
                TimeClockModeModelViewCollection.GetModelView(
                    Domain.AddNewTimeClockMode(randomizationMinutes));
			timeClockModeModelView.Mode = ModelViewModes.Add;
            return timeClockModeModelView;
        }

        /// <summary>
        /// Returns a new snapshot list, so later sequence changes are not reflected in it. This
        /// overload also stores the list in filteredSequenceModelViewCollection, replacing the
        /// previous one on each call.
        /// </summary>
        public ObservableCollection<SequenceModelView> GetSequenceOfTypeAsModelViewCollection(SequenceType sequenceType)
        {
            if (this.SequenceModelViewCollection == null)
            {
                return null;
            }

            this.filteredSequenceModelViewCollection = new ObservableCollection<SequenceModelView>();

            foreach (var sequenceModelView in this.SequenceModelViewCollection)
            {
                if (sequenceModelView.SequenceType == sequenceType)
                {
                    filteredSequenceModelViewCollection.Add(sequenceModelView);
                }
            }
            return filteredSequenceModelViewCollection;
        }

        /// <summary>
        /// Same filtering by ObjectType instead of SequenceType. This overload keeps its result in
        /// a local variable and leaves the field alone.
        /// </summary>
        public ObservableCollection<SequenceModelView> GetSequenceOfTypeAsModelViewCollection(ObjectType objectType)
        {
            if (this.SequenceModelViewCollection == null)
            {
                return null;
            }
            var filteredSequenceModelViewCollection = new ObservableCollection<SequenceModelView>();

            foreach (var sequenceModelView in this.SequenceModelViewCollection)
            {
                if (sequenceModelView.ObjectType == objectType)
                {
                    filteredSequenceModelViewCollection.Add(sequenceModelView);
                }
            }
            return filteredSequenceModelViewCollection;
        }

        /// <summary>
        /// Returns the first security-mode sequence in collection order, cast to its concrete type,
        /// or null when there is none.
        /// </summary>
        public SecurityModeSequenceModelView FirstSecurityModeSequenceModelView
        {
            get
            {
                foreach (SequenceModelView sequenceModelView in this.SequenceModelViewCollection)
                    if (sequenceModelView.ObjectType == ObjectType.SecurityModeSequence)
                        return ((SecurityModeSequenceModelView)sequenceModelView);

                return null;
            }
        }

	    /// <summary>
	    /// Creates a default sequence on the domain and returns its model view from
	    /// SequenceModelViewCollection.
	    /// </summary>
	    public SequenceModelView AddNewSequence()
	    {
	        return SequenceModelViewCollection.GetModelView(Domain.AddNewSequence());
	    }

	    /// <summary>
	    /// Same as AddNewSequence but passes the name to the domain.
	    /// </summary>
	    public SequenceModelView AddNewSequence(string sequenceName)
	    {
	        return SequenceModelViewCollection.GetModelView(Domain.AddNewSequence(sequenceName));
	    }

	    /// <summary>
	    /// Same as AddNewSequence but passes the sequence type to the domain.
	    /// </summary>
	    public SequenceModelView AddNewSequence(SequenceType sequenceType)
	    {
	        return SequenceModelViewCollection.GetModelView(Domain.AddNewSequence(sequenceType));
	    }

        /// <summary>
        /// Returns the last entry, which relies on the domain appending the new model and the
        /// collection mirroring that order. For example, with 4 models beforehand it returns the
        /// item at index 4.
        /// </summary>
        public ProgrammingModelView AddNewProgrammingModel(ObjectType programmingModelType)
        {
            Domain.AddNewProgrammingModel(programmingModelType);
            return GlobalProgrammingModelViewCollection[GlobalProgrammingModelViewCollection.Count - 1];
        }

        public ProgrammingModelView AddNewProgrammingModel(string programmingModelName, ObjectType programmingModelType)
        {
            Domain.AddNewProgrammingModel(programmingModelName, programmingModelType);
            return GlobalProgrammingModelViewCollection[GlobalProgrammingModelViewCollection.Count - 1];
        }

        /// <summary>
        /// Returns the entry at the requested index, which relies on the domain inserting the new
        /// model at exactly that position.
        /// </summary>
        public ProgrammingModelView AddNewProgrammingModel(string programmingModelName, ObjectType programmingModelType, int index)
        {
            Domain.AddNewProgrammingModel(programmingModelName, programmingModelType, index);
            return GlobalProgrammingModelViewCollection[index];
        }

        /// <summary>
        /// The definition level is switched to domain level before the flag is written, so the flag
        /// is stored as a domain-wide setting.
        /// </summary>
        public void UpdateDaylightingAlwaysEnabled(bool daylightingAlwaysEnabled)
        {
            Domain.DaylightingPropertiesDefinitionLevel = Domain.DaylightingDefinitionLevel.DOMAIN;
            Domain.DaylightingAlwaysEnabled = daylightingAlwaysEnabled;
        }

        /// <summary>
        /// Same ordering as UpdateDaylightingAlwaysEnabled: switch to domain level first, then
        /// store the value.
        /// </summary>
        public void UpdateAllowDaylightingToTurnOfDimmedLoads(bool daylightingToOff)
        {
            Domain.DaylightingPropertiesDefinitionLevel = Domain.DaylightingDefinitionLevel.DOMAIN;
            Domain.DaylightingToOff = daylightingToOff;
        }

        /// <summary>
        /// Creates the occupancy group on the domain and returns its model view from
        /// OccupancyGroupModelViewCollection.
        /// </summary>
        public OccupancyGroupModelView AddNewOccupancyGroup()
        {
            return OccupancyGroupModelViewCollection.GetModelView(Domain.AddNewOccupancyGroup());
        }

        /// <summary>
        /// Same as AddNewOccupancyGroup but passes the group name to the domain.
        /// </summary>
        public OccupancyGroupModelView AddNewOccupancyGroup(string groupName)
        {
            return OccupancyGroupModelViewCollection.GetModelView(Domain.AddNewOccupancyGroup(groupName));
        }

	    /// <summary>
	    /// Walks ProcessorSystemModelViewCollection rather than the hierarchy aggregate. Both
	    /// levels are copied to lists before iterating, so each processor's reset works over a
	    /// fixed snapshot.
	    /// </summary>
	    public void ResetForceUpdateOnProcessors()
	    {
		    this.ProcessorSystemModelViewCollection.ToList().ForEach(processorSystem =>
			    processorSystem.ProcessorModelViewCollection.ToList().ForEach(processor =>
				    processor.ResetForceUpdateOnProcessors()));
	    }

		/// <summary>
		/// Delegates the whole assignment of emergency loads to test groups to the domain.
		/// </summary>
		public void AutoAssigningEmergencyLoadsToDaliGroups()
		{
			Domain.AutoAssigningEmergencyLoadsToDaliGroups();
		}

		/// <summary>
		/// With verification on, it provisions brokers when online, logs and swallows any failure,
		/// and then derives the state only from whether each processor has a communication client.
		/// With verification off, it performs a normal ping instead.
		/// </summary>
		public ProcessorsResponse GetProcessorResponseState(IEnumerable<ProcessorModelView> processors, bool verifyLeapResponseState)
		{
			if (verifyLeapResponseState)
			{
				try
				{
					if (RemoteServiceUtilities.IsconnectedToInternet)
					{
						// Running the async call inside Task.Run means its continuations resume on
						// the thread pool rather than on the calling thread's synchronization
						// context, which the blocking Wait would otherwise hold.
						Log.LogInformation("Provisioning started for all processors");
						//call provisioniong brokers a task and wait for it to complete using .Wait()
						Task.Run(
							() =>
								BrokerProvisioningManager.Instance.ValidateAndProvisionBrokersAsync(
									processors, CancellationToken.None).Wait()).Wait();
						Log.LogInformation("Provisioning finished for all processors");
					}
					else
					{
						Log.LogInformation("DomainModelView | Cannot continue with provisioning, Internet not available");
					}	
				}
				catch (Exception e)
				{
					Log.LogError(e);
				}
				return CalculateProcessorResponseState(processors);
			}
			return PingWithResponseState(processors.ToList());
		}

		/// <summary>
		/// A single entry point whose flag chooses between grouping the link's upgradable devices
		/// and removing them.
		/// </summary>
		internal void UpdateLinkTypeToDeviceFirmwareUpdateTypeDictionary(LinkModelView linkModelView, bool isAvailableForFirmwareUpgrade)
		{
			if (isAvailableForFirmwareUpgrade)
			{
				AddItemsToLinkTypeToDeviceFirmwareUpdateTypeDictionary(linkModelView);
			}
			else
			{
				RemoveItemsFromLinkTypeToDeviceFirmwareUpdateTypeDictionary(linkModelView);
			}
		}

		/// <summary>
		/// The per-link-type list is taken from the dictionary or created new. A new list is added
		/// to the dictionary only when its first group is created, so a link with no upgradable
		/// devices leaves no empty entry. Each (device class, hardware revision) pair appears at
		/// most once in a list; SingleOrDefault throws if a duplicate existed.
		/// </summary>
		private void AddItemsToLinkTypeToDeviceFirmwareUpdateTypeDictionary(LinkModelView linkModelView)
		{
			ObservableCollection<DeviceFirmwareUpdateTypeModelView> deviceFirmwareUpdateTypeModelViewCollection;
			bool addLinkToDictionary = false;
			if (LinkTypeToDeviceFirmwareUpdateTypeDictionary.ContainsKey(linkModelView.LinkType))
			{
				deviceFirmwareUpdateTypeModelViewCollection = LinkTypeToDeviceFirmwareUpdateTypeDictionary[linkModelView.LinkType];
			}
			else
			{
				deviceFirmwareUpdateTypeModelViewCollection = new ObservableCollection<DeviceFirmwareUpdateTypeModelView>();
				addLinkToDictionary = true;
			}

			// On a DBI link the devices come from GetDBIDeviceNodes. They are filtered and grouped
			// under HiDBIBallast whatever their own class is.
			if (linkModelView.LinkType == LinkType.DBILink)
			{
				foreach (var dbiDeviceNode in GetDBIDeviceNodes(linkModelView))
				{
					if ((DeviceTypesToBeUpgraded == null) || DeviceTypesToBeUpgraded.Contains(DeviceClass.HiDBIBallast))
					{
						if (dbiDeviceNode.IsDeviceUpgradable)
						{
							DeviceFirmwareUpdateTypeModelView foundDeviceFirmwareUpdateTypeModelView =
								deviceFirmwareUpdateTypeModelViewCollection.Where(
									p =>
									(p.DeviceClassType == DeviceClass.HiDBIBallast) &&
									(p.HardwareRevision == dbiDeviceNode.HardwareRevision)).SingleOrDefault();

							if (foundDeviceFirmwareUpdateTypeModelView != null)
							{
								foundDeviceFirmwareUpdateTypeModelView.AddDeviceToDevicesToUpdateCollection(dbiDeviceNode);
							}
							else
							{
								ObservableCollection<DeviceModelViewBase> devicesToUpdate = new ObservableCollection<DeviceModelViewBase>();
								devicesToUpdate.Add(dbiDeviceNode);
								foundDeviceFirmwareUpdateTypeModelView = new DeviceFirmwareUpdateTypeModelView(DeviceClass.HiDBIBallast, dbiDeviceNode.HardwareRevision, devicesToUpdate);
								deviceFirmwareUpdateTypeModelViewCollection.Add(foundDeviceFirmwareUpdateTypeModelView);
								if (addLinkToDictionary)
								{
									LinkTypeToDeviceFirmwareUpdateTypeDictionary.Add(linkModelView.LinkType,
										deviceFirmwareUpdateTypeModelViewCollection);
									addLinkToDictionary = false;
								}
							}
						}
					}
				}
			}
			else
			{
				// For other links, each assigned node's device is filtered by its own class. Nodes
				// whose device is not a DeviceModelViewBase are skipped.
				foreach (LinkNodeModelView linkNodeModelView in linkModelView.AssignedDeviceNodes)
				{
					var deviceModelView = linkNodeModelView.DeviceModelView;
					if ((DeviceTypesToBeUpgraded == null) || DeviceTypesToBeUpgraded.Contains(deviceModelView.DeviceClassType))
					{
						var device = deviceModelView as DeviceModelViewBase;
						if ((device != null) && device.IsDeviceUpgradable)
						{
							DeviceFirmwareUpdateTypeModelView foundDeviceFirmwareUpdateTypeModelView;
							// The TriPak ballast class shares the QSDigitalElvBallast group. For
							// example, a QSDigitalElvBallast and a QSDigitalElvBallastTriPak with
							// hardware revision 2 end up in one group of two devices.
							if ((device.DeviceClassType == DeviceClass.QSDigitalElvBallast) || (device.DeviceClassType == DeviceClass.QSDigitalElvBallastTriPak))
							{
								foundDeviceFirmwareUpdateTypeModelView =
									deviceFirmwareUpdateTypeModelViewCollection.Where(
										p =>
										(p.DeviceClassType == DeviceClass.QSDigitalElvBallast) &&
										(p.HardwareRevision == device.HardwareRevision)).SingleOrDefault();
							}
							else
							{
								foundDeviceFirmwareUpdateTypeModelView =
									deviceFirmwareUpdateTypeModelViewCollection.Where(
										p =>
										(p.DeviceClassType == device.DeviceClassType) &&
										(p.HardwareRevision == device.HardwareRevision)).SingleOrDefault();
							}

							if (foundDeviceFirmwareUpdateTypeModelView != null)
							{
								foundDeviceFirmwareUpdateTypeModelView.AddDeviceToDevicesToUpdateCollection(device);
							}
							else
							{
								ObservableCollection<DeviceModelViewBase> devicesToUpdate = new ObservableCollection<DeviceModelViewBase>();
								devicesToUpdate.Add(device);
								// The class test repeats on deviceModelView, the same object as
								// device, so a new TriPak group is also created under
								// QSDigitalElvBallast and later lookups find it.
								if ((deviceModelView.DeviceClassType == DeviceClass.QSDigitalElvBallast) || (deviceModelView.DeviceClassType == DeviceClass.QSDigitalElvBallastTriPak))
								{
									foundDeviceFirmwareUpdateTypeModelView = new DeviceFirmwareUpdateTypeModelView(DeviceClass.QSDigitalElvBallast, device.HardwareRevision, devicesToUpdate);
								}
								else
								{
									foundDeviceFirmwareUpdateTypeModelView = new DeviceFirmwareUpdateTypeModelView(deviceModelView.DeviceClassType, device.HardwareRevision, devicesToUpdate);
								}
								deviceFirmwareUpdateTypeModelViewCollection.Add(foundDeviceFirmwareUpdateTypeModelView);
								if (addLinkToDictionary)
								{
									LinkTypeToDeviceFirmwareUpdateTypeDictionary.Add(linkModelView.LinkType,
										deviceFirmwareUpdateTypeModelViewCollection);
									addLinkToDictionary = false;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes the parents of the device nodes on the owner node's assigned link that are device
		/// model views, and keeps those with at least one ballast-type link node.
		/// </summary>
		private static List<DeviceModelViewBase> GetDBIDeviceNodes(LinkModelView linkModelView)
		{
			return
				linkModelView.OwnerLinkNode.DeviceNodesOnAssignedLink.Select(ln => ln.ParentModelView).OfType<DeviceModelViewBase>()
							 .Where(d => d.LinkNodeModelViewCollection.Any(ln => ln.IsLinkTypeBallast))
							 .ToList();
		}

		/// <summary>
		/// Does nothing when the link type has no entry. Otherwise it removes each qualifying
		/// device from its group, drops groups that become empty, and drops the link type once no
		/// groups remain. Devices qualify through IsDeviceAddedForUpgrade rather than the
		/// IsDeviceUpgradable test used when adding.
		/// </summary>
		private void RemoveItemsFromLinkTypeToDeviceFirmwareUpdateTypeDictionary(LinkModelView linkModelView)
		{
			if (LinkTypeToDeviceFirmwareUpdateTypeDictionary.ContainsKey(linkModelView.LinkType))
			{
				var deviceFirmwareUpdateTypeModelViewCollection = LinkTypeToDeviceFirmwareUpdateTypeDictionary[linkModelView.LinkType];
				if (linkModelView.LinkType == LinkType.DBILink)
				{
					foreach (var dbiDeviceNode in GetDBIDeviceNodes(linkModelView))
					{
						if ((DeviceTypesToBeUpgraded == null) || DeviceTypesToBeUpgraded.Contains(DeviceClass.HiDBIBallast))
						{
							if (IsDeviceAddedForUpgrade(dbiDeviceNode))
							{
								DeviceFirmwareUpdateTypeModelView foundDeviceFirmwareUpdateTypeModelView =
									deviceFirmwareUpdateTypeModelViewCollection.Where(
										p =>
										(p.DeviceClassType == DeviceClass.HiDBIBallast) &&
										(p.HardwareRevision == dbiDeviceNode.HardwareRevision)).SingleOrDefault();

								if (foundDeviceFirmwareUpdateTypeModelView != null)
								{
									foundDeviceFirmwareUpdateTypeModelView.RemoveDeviceFromDevicesToUpdateCollection(dbiDeviceNode);
									if (foundDeviceFirmwareUpdateTypeModelView.DevicesToUpdateCollection.Count == 0)
									{
										deviceFirmwareUpdateTypeModelViewCollection.Remove(foundDeviceFirmwareUpdateTypeModelView);
										if (deviceFirmwareUpdateTypeModelViewCollection.Count == 0)
										{
											LinkTypeToDeviceFirmwareUpdateTypeDictionary.Remove(linkModelView.LinkType);
										}
									}
								}
							}
						}
					}
				}
				else
				{
					foreach (LinkNodeModelView linkNodeModelView in linkModelView.AssignedDeviceNodes)
					{
						var deviceModelView = linkNodeModelView.DeviceModelView;
						if ((DeviceTypesToBeUpgraded == null) || DeviceTypesToBeUpgraded.Contains(deviceModelView.DeviceClassType))
						{
							var device = deviceModelView as DeviceModelViewBase;
							if ((device != null) && IsDeviceAddedForUpgrade(device))
							{
								DeviceFirmwareUpdateTypeModelView foundDeviceFirmwareUpdateTypeModelView;
								if ((device.DeviceClassType == DeviceClass.QSDigitalElvBallast) || (device.DeviceClassType == DeviceClass.QSDigitalElvBallastTriPak))
								{
									foundDeviceFirmwareUpdateTypeModelView =
									deviceFirmwareUpdateTypeModelViewCollection.Where(
										p =>
										(p.DeviceClassType == DeviceClass.QSDigitalElvBallast) &&
										(p.HardwareRevision == device.HardwareRevision)).SingleOrDefault();
								}
								else
									foundDeviceFirmwareUpdateTypeModelView =
										deviceFirmwareUpdateTypeModelViewCollection.Where(
											p =>
											(p.DeviceClassType == device.DeviceClassType) &&
											(p.HardwareRevision == device.HardwareRevision)).SingleOrDefault();

								if (foundDeviceFirmwareUpdateTypeModelView != null)
								{
									foundDeviceFirmwareUpdateTypeModelView.RemoveDeviceFromDevicesToUpdateCollection(device);
									if (foundDeviceFirmwareUpdateTypeModelView.DevicesToUpdateCollection.Count == 0)
									{
										deviceFirmwareUpdateTypeModelViewCollection.Remove(foundDeviceFirmwareUpdateTypeModelView);
										if (deviceFirmwareUpdateTypeModelViewCollection.Count == 0)
										{
											LinkTypeToDeviceFirmwareUpdateTypeDictionary.Remove(linkModelView.LinkType);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A device qualifies when it is activated, is an OnsiteWandLNK, or is a DaliBallast, and
		/// also when either the product type satisfies IsQuantumOrMyRoomProduct or the device lists
		/// at least one available firmware entry. For example, an inactive DaliBallast with empty
		/// firmware info in another product type gives false.
		/// </summary>
		private static bool IsDeviceAddedForUpgrade(DeviceModelViewBase deviceModelView)
		{
            return (deviceModelView.IsActivated ||
                    (deviceModelView.DeviceClassType == DeviceClass.OnsiteWandLNK)
                    || (deviceModelView.DeviceType.Equals(EnclosureDeviceType.DaliBallast)))
                   &&
                   (((!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()) &&
                     (deviceModelView.AvailableQSDeviceFirmwareInfo != null) &&
                     (deviceModelView.AvailableQSDeviceFirmwareInfo.Count > 0)) ||
                    GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct());
		}

        /// <summary>
        /// Zones come out in area order, then in each area's own zone order; the result is a
        /// snapshot.
        /// </summary>
        private ObservableCollection<ZoneModelView> GetZoneModelViewCollection()
        {
            var zoneModelViewCollection = new ObservableCollection<ZoneModelView>();
            foreach (var areaModelView in AllAreaModelViewCollection)
            {
                foreach (var zoneModelView in areaModelView.ZoneModelViewCollection)
                {
                    zoneModelViewCollection.Add(zoneModelView);
                }
            }
            return zoneModelViewCollection;
        }

        /// <summary>
        /// Every area of the tree, the root first, then each area followed by its child areas; the
        /// result is a snapshot.
        /// </summary>
        private ObservableCollection<AreaModelView> GetAreaModelViewCollection()
        {
            var areaModelViewCollection = new ObservableCollection<AreaModelView>();
            if (RootAreaModelView != null)
            {
                AddAreaAndChildAreas(RootAreaModelView, areaModelViewCollection);
            }
            return areaModelViewCollection;
        }

        private static void AddAreaAndChildAreas(AreaModelView areaModelView, ObservableCollection<AreaModelView> areaModelViewCollection)
        {
            areaModelViewCollection.Add(areaModelView);
            foreach (var childAreaModelView in areaModelView.AreaModelViewCollection)
            {
                AddAreaAndChildAreas(childAreaModelView, areaModelViewCollection);
            }
        }

        /// <summary>
        /// The processor systems of the given area and of every area below it.
        /// </summary>
        internal ObservableCollection<ProcessorSystemModelView> GetAllProcessorSystemModelViewCollection(AreaModelView areaModelView)
        {
            var processorSystemModelViews = new ObservableCollection<ProcessorSystemModelView>();
            if (areaModelView != null)
            {
                foreach (var processorSystemModelView in areaModelView.ProcessorSystemModelViewCollection)
                {
                    processorSystemModelViews.Add(processorSystemModelView);
                }
                foreach (var childAreaModelView in areaModelView.AreaModelViewCollection)
                {
                    foreach (var processorSystemModelView in GetAllProcessorSystemModelViewCollection(childAreaModelView))
                    {
                        processorSystemModelViews.Add(processorSystemModelView);
                    }
                }
            }
            return processorSystemModelViews;
        }

        /// <summary>
        /// The events of every time clock of the domain, clock by clock; the result is a snapshot.
        /// </summary>
        private ObservableCollection<TimeClockEventModelView> GetTimeClockEventModelViewCollection()
        {
            var timeClockEventModelViewCollection = new ObservableCollection<TimeClockEventModelView>();
            foreach (TimeClockModelView timeClockModelView in TimeClockModelViewCollection)
            {
                AddChildTimeClockEvetnsToCollection(timeClockModelView, timeClockEventModelViewCollection);
            }
            return timeClockEventModelViewCollection;
        }

        private static void AddChildTimeClockEvetnsToCollection(TimeClockModelView timeClockModelView, ObservableCollection<TimeClockEventModelView> timeClockEventModelViewCollection)
        {
            foreach (TimeClockEventModelView timeClockEventModelView in timeClockModelView.TimeClockEventModelViewCollection)
            {
                if (!timeClockEventModelViewCollection.Contains(timeClockEventModelView))
                {
                    timeClockEventModelViewCollection.Add(timeClockEventModelView);
                }
            }
        }

        private static void RemoveChildTimeClockEvetnsFromCollection(TimeClockModelView timeClockModelView, ObservableCollection<TimeClockEventModelView> timeClockEventModelViewCollection)
        {
            foreach (TimeClockEventModelView timeClockEventModelView in timeClockModelView.TimeClockEventModelViewCollection)
            {
                timeClockEventModelViewCollection.Remove(timeClockEventModelView);
            }
        }

        /// <summary>
        /// Devices come out in area order, then in each area's own device order; the result is a
        /// snapshot.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> GetDeviceModelViewCollection()
        {
            var deviceModelViewCollection = new ObservableCollection<DeviceModelViewBase>();
            foreach (var areaModelView in AllAreaModelViewCollection)
            {
                foreach (var deviceModelView in areaModelView.DeviceModelViewCollection)
                {
                    deviceModelViewCollection.Add(deviceModelView);
                }
            }
            return deviceModelViewCollection;
        }

        /// <summary>
        /// The zones, the devices and the time clocks of the domain, in that order; the result is a
        /// snapshot that the three change handlers keep current.
        /// </summary>
        private ObservableCollection<DomainControlModelViewBase> GetDomainControlModelViewCollection()
        {
            var domainControlModelViewCollection = new ObservableCollection<DomainControlModelViewBase>();
            foreach (var domainControlModelView in AllZoneModelViewCollection.Cast<DomainControlModelViewBase>()
                .Concat(AllDeviceModelViewCollection)
                .Concat(TimeClockModelViewCollection.OfType<DomainControlModelViewBase>()))
            {
                domainControlModelViewCollection.Add(domainControlModelView);
            }
            return domainControlModelViewCollection;
        }

        /// <summary>
        /// Template areas are skipped here, so their supply-air sensors never enter the initial
        /// list.
        /// </summary>
        private ObservableCollection<SensorBaseModelView> GetAllSupplyAirTemperatureSensors()
        {
            var supplyAirTemperatureSensorModelViewCollection = new ObservableCollection<SensorBaseModelView>();
            foreach (var areaModelView in AllAreaModelViewCollection)
            {
                foreach (var sensorModelView in areaModelView.SensorModelViewCollection)
                {
                    if (!areaModelView.IsTemplateArea && sensorModelView.IsSupplyAirTemperatureSensor)
                    {
                        supplyAirTemperatureSensorModelViewCollection.Add(sensorModelView);
                    }
                }
            }
            return supplyAirTemperatureSensorModelViewCollection;
        }

        /// <summary>
        /// Line items come out in area order, then in each area's own line-item order.
        /// </summary>
        private ObservableCollection<LineItemModelView> GetLineItemModelViewCollection()
        {
            var allLineItemModelViewCollection = new ObservableCollection<LineItemModelView>();
            foreach (var areaModelView in AllAreaModelViewCollection)
            {
                foreach (var lineItemModelView in areaModelView.LineItemModelViewCollection)
                {
                    allLineItemModelViewCollection.Add(lineItemModelView);
                }
            }
            return allLineItemModelViewCollection;
        }

        /// <summary>
        /// HVAC zones come out in area order, then in each area's own HVAC zone order.
        /// </summary>
        private ObservableCollection<ZoneModelView> GetHVACZoneModelViewCollection()
        {
            var zoneModelViewCollection = new ObservableCollection<ZoneModelView>();
            foreach (var areaModelView in AllAreaModelViewCollection)
            {
                foreach (var hvacZoneModelView in areaModelView.HVACZonesCollection)
                {
                    zoneModelViewCollection.Add(hvacZoneModelView);
                }
            }
            return zoneModelViewCollection;
        }

        /// <summary>
        /// Replaces the cached aggregate with one built fresh from the root area instead of editing
        /// the list in place. Anyone holding the previous instance keeps the old contents.
        /// </summary>
        private void ProcessorSystemModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            allProcessorSystemModelViewCollection = GetAllProcessorSystemModelViewCollection(this.RootAreaModelView);
        }

        /// <summary>
        /// Only the first item of NewItems or OldItems is handled. The project's HVAC-count
        /// notification fires only when the aggregate actually changes.
        /// </summary>
        private void HVACZoneModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is ZoneModelView))
                    {
                        ZoneModelView newAreaModelView = e.NewItems[0] as ZoneModelView;
                        {
                            if (!this.AllHVACZoneModelViewCollection.Contains(newAreaModelView))
                            {
                                this.AllHVACZoneModelViewCollection.Add(newAreaModelView);
                                ProjectModelView.GetInstance.OnPropertyChanged("DoesNumberOfHVACZoneExceedInProject");
                            }
                            // Runs even when the zone was already in the aggregate, so every
                            // HVAC-enabled touchscreen is offered the zone.
                            AddHVACZoneInTouchScreenUserInterface(newAreaModelView);
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is ZoneModelView))
                    {
                        ZoneModelView removedZoneModelView = e.OldItems[0] as ZoneModelView;
                        {
                            if (this.AllHVACZoneModelViewCollection.Contains(removedZoneModelView))

                            {
                                this.AllHVACZoneModelViewCollection.Remove(removedZoneModelView);
                                ProjectModelView.GetInstance.OnPropertyChanged("DoesNumberOfHVACZoneExceedInProject");
                            }
                            // Runs on every removal, whether or not the zone was in the aggregate.
                            RemoveIncludedFeatureGroup();
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Rebuilds the device list fresh rather than using the cached aggregate. For each dynamic
        /// keypad whose HVAC display function group has no zone UIs left, the HVAC feature group is
        /// marked as not included.
        /// </summary>
        private void RemoveIncludedFeatureGroup()
        {
            foreach (var device in this.GetDeviceModelViewCollection())
            {
                DynamicKeypadModelView dynamicKeypadModelView = device as DynamicKeypadModelView;
                if (dynamicKeypadModelView != null)
                {
                    var touchscreenFunctionGroupModelView = dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.FirstOrDefault(ts => ts.FunctionGroupType == TouchscreenFunctionGroupType.HVACDisplay);
                    if (touchscreenFunctionGroupModelView != null && touchscreenFunctionGroupModelView.TouchScreenZoneUserInterfaceModelViewCollection.Count == 0)
                    {
                        TouchScreenFeatureGroupModelView touchScreenFeatureGroupModelView = dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenFeatureGroupList.Find(p => p.FeatureType == TouchscreenFunctionGroupType.HVACDisplay);
                        if (touchScreenFeatureGroupModelView != null && touchScreenFeatureGroupModelView.IsFeatureIncluded)
                        {
                            touchScreenFeatureGroupModelView.IsFeatureIncluded = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the zone only to keypads whose HVAC feature group is already included. A
        /// PreValidationException from one keypad is swallowed, so the loop continues with the
        /// remaining keypads.
        /// </summary>
        private void AddHVACZoneInTouchScreenUserInterface(ZoneModelView zoneModelView)
        {

            foreach (var device in this.GetDeviceModelViewCollection())
            {
                DynamicKeypadModelView dynamicKeypadModelView = device as DynamicKeypadModelView;
                if (dynamicKeypadModelView != null)
                {
                    TouchScreenFeatureGroupModelView touchScreenFeatureGroupModelView = dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenFeatureGroupList.Find(p => p.FeatureType == TouchscreenFunctionGroupType.HVACDisplay);
                    if (touchScreenFeatureGroupModelView != null)
                    {
                        if (touchScreenFeatureGroupModelView.IsFeatureIncluded)
                        {
                            var touchscreenFunctionGroupModelView = dynamicKeypadModelView.TouchscreenDeviceUserInterfaceModelView.TouchScreenFunctionGroupModelViewCollection.FirstOrDefault(ts => ts.FunctionGroupType == TouchscreenFunctionGroupType.HVACDisplay);
                            if (touchscreenFunctionGroupModelView != null)
                            {
                                try
                                {
                                    touchscreenFunctionGroupModelView.AddNewTouchscreenZoneUserInterface(zoneModelView);

                                }
                                catch (PreValidationException) { }
                            }
                        }

                    }
                }
            }
        }


        /// <summary>
        /// When a time clock is added or removed, its child events are added to or removed from the
        /// event aggregate through the backing field. Only the first changed clock is handled, and
        /// the cast throws if that item is not a TimeClockModelView.
        /// </summary>
        private void UpdatedTimeClockEventModelViewCollectionWithTimeClockModelViewCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        var modelView = (TimeClockModelView)e.NewItems[0];
                        if (modelView != null)
                            AddChildTimeClockEvetnsToCollection(modelView,
                                                                allTimeClockEventModelViewCollection);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        var modelView = (TimeClockModelView)e.OldItems[0];
                        if (modelView != null)
                            RemoveChildTimeClockEvetnsFromCollection(modelView,
                                                                     allTimeClockEventModelViewCollection);
                    }
                    break;
            }
        }



        /// <summary>
        /// Keeps the event aggregate in step with single-event changes, and the Contains checks
        /// prevent duplicates. Like the handler above, it uses the backing field, so the aggregate
        /// must already be built.
        /// </summary>
        private void TimeClockEventModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        var modelView = (TimeClockEventModelView)e.NewItems[0];
                        if (modelView != null)
                        {
                            if (!allTimeClockEventModelViewCollection.Contains(modelView))
                            {
                                this.allTimeClockEventModelViewCollection.Add(modelView);
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        var modelView = (TimeClockEventModelView)e.OldItems[0];
                        if (modelView != null)
                        {
                            if (allTimeClockEventModelViewCollection.Contains(modelView))
                            {
                                this.allTimeClockEventModelViewCollection.Remove(modelView);
                            }
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Mirrors zone additions and removals into the domain-control aggregate, building that
        /// aggregate first if it has not been read yet.
        /// </summary>
        private void ZoneModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is ZoneModelView))
                    {
                        var newAreaModelView = e.NewItems[0] as ZoneModelView;
                        {
                            if (!this.AllDomainControlModelViewCollection.Contains(newAreaModelView))
                            {
                                this.AllDomainControlModelViewCollection.Add(newAreaModelView);
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is ZoneModelView))
                    {
                        var removedZoneModelView = e.OldItems[0] as ZoneModelView;
                        {
                            if (this.AllDomainControlModelViewCollection.Contains(removedZoneModelView))

                            {
                                this.AllDomainControlModelViewCollection.Remove(removedZoneModelView);
                            }
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// A sensor is added only when it is a supply-air sensor and not already present. Removal
        /// also requires the sensor to be flagged as supply-air at the moment it is removed.
        /// </summary>
        private void SensorModelViewCollection_CollectionChanged_SupplyAirTempSensorListner(object sender,
         System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is SensorBaseModelView))
                    {
                        SensorBaseModelView newSensorModelView = e.NewItems[0] as SensorBaseModelView;
                        if (!this.SupplyAirTemperatureSensorModelViewCollection.Contains(newSensorModelView))
                        {
                            if (newSensorModelView.IsSupplyAirTemperatureSensor)
                            {
                                this.SupplyAirTemperatureSensorModelViewCollection.Add(newSensorModelView);
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is SensorBaseModelView))
                    {
                        SensorBaseModelView removedSensorModelView = e.OldItems[0] as SensorBaseModelView;
                        if (this.SupplyAirTemperatureSensorModelViewCollection.Contains(removedSensorModelView))
                        {
                            if (removedSensorModelView.IsSupplyAirTemperatureSensor)
                            {
                                this.SupplyAirTemperatureSensorModelViewCollection.Remove(removedSensorModelView);
                            }
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// Keeps AllZoneModelViewCollection in step with one zone per event, using Contains to
        /// avoid duplicate entries.
        /// </summary>
        private void ZoneModelViewCollection_CollectionChanged_AllZoneListner(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is ZoneModelView))
                    {
                        ZoneModelView newAreaModelView = e.NewItems[0] as ZoneModelView;
                        {
                            if (!this.AllZoneModelViewCollection.Contains(newAreaModelView))
                            {
                                this.AllZoneModelViewCollection.Add(newAreaModelView);
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is ZoneModelView))
                    {
                        ZoneModelView removedZoneModelView = e.OldItems[0] as ZoneModelView;
                        {
                            if (this.AllZoneModelViewCollection.Contains(removedZoneModelView))

                            {
                                this.AllZoneModelViewCollection.Remove(removedZoneModelView);
                            }
                        }
                    }
                    break;


            }

        }



        /// <summary>
        /// Keeps AllLineItemModelViewCollection in step with one line item per event, using
        /// Contains to avoid duplicate entries.
        /// </summary>
        private void LineItemModelViewCollection_CollectionChanged_AllLineItemListner(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is LineItemModelView))
                    {
                        LineItemModelView newLineItemModelView = e.NewItems[0] as LineItemModelView;
                        {
                            if (!this.AllLineItemModelViewCollection.Contains(newLineItemModelView))
                            {
                                this.AllLineItemModelViewCollection.Add(newLineItemModelView);
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is LineItemModelView))
                    {
                        LineItemModelView removedLineItemModelView = e.OldItems[0] as LineItemModelView;
                        {
                            if (this.AllLineItemModelViewCollection.Contains(removedLineItemModelView))

                            {
                                this.AllLineItemModelViewCollection.Remove(removedLineItemModelView);
                            }
                        }
                    }
                    break;


            }

        }

        /// <summary>
        /// The device aggregate is always updated, building it if needed. The domain-control
        /// aggregate is touched only if already built, because building it later picks up the
        /// device anyway.
        /// </summary>
        private void DeviceModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is DeviceModelViewBase))
                    {
                        DeviceModelViewBase newDeviceModelView = e.NewItems[0] as DeviceModelViewBase;
                        {
                            if (!this.AllDeviceModelViewCollection.Contains(newDeviceModelView))
                            {
                                this.AllDeviceModelViewCollection.Add(newDeviceModelView);
                            }
                            if (allDomainControlModelViewCollection != null)
                            {
                                if (!this.AllDomainControlModelViewCollection.Contains(newDeviceModelView))
                                {
                                    this.AllDomainControlModelViewCollection.Add(newDeviceModelView);
                                }
                            }
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is DeviceModelViewBase))
                    {
                        DeviceModelViewBase removedDeviceModelView = e.OldItems[0] as DeviceModelViewBase;
                        {
                            if (this.AllDeviceModelViewCollection.Contains(removedDeviceModelView))
                            {
                                this.AllDeviceModelViewCollection.Remove(removedDeviceModelView);
                            }
                            if (allDomainControlModelViewCollection != null)
                            {
                                if (this.AllDomainControlModelViewCollection.Contains(removedDeviceModelView))
                                {
                                    this.AllDomainControlModelViewCollection.Remove(removedDeviceModelView);
                                }
                            }
                        }
                    }
                    break;

            }

        }

        /// <summary>
        /// Mirrors time-clock additions and removals into the domain-control aggregate, building
        /// that aggregate if it has not been read yet.
        /// </summary>
        private void TimeClockModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if ((e.NewItems != null) && (e.NewItems[0] is TimeClockModelView))
                    {
                        TimeClockModelView newAreaModelView = e.NewItems[0] as TimeClockModelView;
                        if (!this.AllDomainControlModelViewCollection.Contains(newAreaModelView))
                        {
                            this.AllDomainControlModelViewCollection.Add(newAreaModelView);
                        }

                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if ((e.OldItems != null) && (e.OldItems[0] is TimeClockModelView))
                    {
                        TimeClockModelView removedTimeClockModelView = e.OldItems[0] as TimeClockModelView;
                        if (this.AllDomainControlModelViewCollection.Contains(removedTimeClockModelView))

                        {
                            this.AllDomainControlModelViewCollection.Remove(removedTimeClockModelView);
                        }

                    }
                    break;

            }

        }

        /// <summary>
        /// The as-cast yields null for a non-variable item, and the property access then throws, so
        /// only variable model views are expected here.
        /// </summary>
        private bool FilterVariable(object variableModelView)
        {
            var varmodview = variableModelView as VariableModelView;
            return (varmodview.Type != VariableType.QsDistributed) && (!varmodview.HasAssignedSensorEventHandler);
        }

        /// <summary>
        /// Covers every AreaModelView in the cache, not just this domain's tree. Each area's
        /// unassigned power-supply count is refreshed before its property-change handlers are
        /// attached.
        /// </summary>
        private static void SetUpAreasForLinkAssignment()
        {
            foreach (AreaModelView aModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)))
            {
                aModelView.UpdateUnassignedPluginPowerSupplyCount(aModelView.UnassignedPluginPowerSupply);
                aModelView.AttachPropertyChangedToPluginPowerSupply();
            }
        }

        /// <summary>
        /// Covers every cached AreaModelView and asks each one to prepare its assignable objects
        /// for link assignment.
        /// </summary>
        private static void SetUpAreasAssignableObjectsForLinkAssignment()
        {
            foreach (AreaModelView aModelView in ModelViewCache.GetAllModelViewsByType(typeof(AreaModelView)))
            {
                aModelView.SetupAreaAssignableObjectsForLinkAssignment();
            }
        }

		/// <summary>
		/// Any change to the link list, whatever the action, re-notifies
		/// AnyLinkHavingDeviceAssignmentSupported.
		/// </summary>
		private void LinkModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("AnyLinkHavingDeviceAssignmentSupported");
		}

		/// <summary>
		/// Ignores display types that have no mapped list, and ignores a child that is already in
		/// the list, so repeated calls are harmless.
		/// </summary>
		public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
		{
			List < DomainObjectModelViewBase> ChildList = null;
			if (childListMappedToObjectType.TryGetValue(displayObjectType, out ChildList) && (!ChildList.Contains(child)))
			{
				ChildList.Add(child);
			}
		}

		/// <summary>
		/// Children are visited in ascending Index order over a copied list. A display type without
		/// a key throws KeyNotFoundException.
		/// </summary>
		public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
		{
            childListMappedToObjectType[displayObjectType].OrderBy(child => child.Index).ToList().ForEach(child => child.TraverseWhereProgrammedTree(treeNode, displayObjectType));
		}

		/// <summary>
		/// Empties every mapped list but keeps the keys, then lets the base class clear its own
		/// state.
		/// </summary>
		public override void ClearWhereProgrammedChildList()
		{
			foreach (KeyValuePair<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>> objectKeyValuePair in childListMappedToObjectType)
			{
				objectKeyValuePair.Value.Clear();
			}

			base.ClearWhereProgrammedChildList();
		}

        /// <summary>
        /// A one-element list holding the root area as it is at the first read; a root assigned
        /// later is not added.
        /// </summary>
        public ObservableCollection<AreaModelView> AreaModelViewCollection
        {
            get
            {
                if (areaModelViewCollection == null)
                {
                    areaModelViewCollection = new ObservableCollection<AreaModelView>();
                    areaModelViewCollection.Add(RootAreaModelView);
                }
                return areaModelViewCollection;
            }
        }

        /// <summary>
        /// Read from the root area on every access, so RootAreaModelView must be set.
        /// </summary>
        public ObservableCollection<PresetModelView> SharedPresetModelViewCollection
        {
            get { return RootAreaModelView.SharedPresetModelViewCollection; }
        }

        /// <summary>
        /// Plain storage with no validation or change notification.
        /// </summary>
        public string NextSharedSceneName
        {
            get;
            set;
        }

        /// <summary>
        /// Casts directly, so only integration command set model views are expected here.
        /// </summary>
        private bool EditableIntegrationCommandSetModelViewFilter(object integrationCommandSetModelView)
        {
            return ((IntegrationCommandSetModelView)integrationCommandSetModelView).IsEditable;
        }

        /// <summary>
        /// A filtered view of IntegrationCommandSetModelViewCollection that keeps only editable
        /// sets; reading it builds the source collection if needed.
        /// </summary>
        public FilteredCollection<IntegrationCommandSetModelView> EditableIntegrationCommandSetModelViewCollection
        {
            get
            {
                if (this.editableIntegrationCommandSetModelViewCollection == null)
                {
                    this.editableIntegrationCommandSetModelViewCollection =
                        new FilteredCollection<IntegrationCommandSetModelView>(
                            this.EditableIntegrationCommandSetModelViewFilter,
                            this.IntegrationCommandSetModelViewCollection);
                }
                return editableIntegrationCommandSetModelViewCollection;
            }
        }

        /// <summary>
        /// Wraps the domain's integration command sets; AddNewIntegrationCommandSet and the
        /// editable filter both read through it.
        /// </summary>
        public IntegrationCommandSetModelViewCollection IntegrationCommandSetModelViewCollection
        {
            get
            {
                if (integrationCommandSetModelViewCollection == null)
                {
                    integrationCommandSetModelViewCollection = new IntegrationCommandSetModelViewCollection(
                        Domain.ObservableIntegrationCommandSets, this);
                }
                return integrationCommandSetModelViewCollection;
            }
        }
        /// <summary>
        /// Creates the set on the domain and returns its model view from
        /// IntegrationCommandSetModelViewCollection.
        /// </summary>
        public IntegrationCommandSetModelView AddNewIntegrationCommandSet()
        {
            return IntegrationCommandSetModelViewCollection.GetModelView(Domain.AddNewIntegrationCommandSet());
        }

        /// <summary>
        /// Export and import both delegate to DomainUtilityFunctions, and import returns its error
        /// code unchanged.
        /// </summary>
        public void ExportIntegrationCommandSets(string filePath)
		{
			DomainUtilityFunctions.ExportIntegrationCommandSets(Domain, filePath);
		}

        public ImportErrorCodeType ImportIntegrationCommandSets(string filePath)
        {
            return DomainUtilityFunctions.ImportIntegrationCommandSets(filePath, Domain);
        }


        /// <summary>
        /// The whole match list is built before counting. True when any enclosure device in a leaf
        /// area is ballast-controlling.
        /// </summary>
        public bool IsBallastInProject()
        {
            //Get all EnclosureDevices(Phoenix Slave) from AllEnclosureDevices
            var ballastOrBallastTripakCollection1 = (from area in RootAreaModelView.GetAllLeafAreas(false)
                                                     from enclosure in area.EnclosureModelViewCollection
                                                     from q in enclosure.DeviceModelViewCollection
                                                     where
                                                         q.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice()
                                                     select q).ToList();

            return ballastOrBallastTripakCollection1.Count != 0;
        }

        /// <summary>
        /// Counts Qsm and QsmVive enclosure devices in leaf areas, but excludes any whose model's
        /// system type is MyRoom.
        /// </summary>
        public bool IsQSMInProject()
        {
            //Get all EnclosureDevices(Phoenix Slave) from AllEnclosureDevices
            var qsmCollection = (from area in RootAreaModelView.GetAllLeafAreas(false)
                                 from enclosure in area.EnclosureModelViewCollection
                                 from q in enclosure.DeviceModelViewCollection
                                 where (q.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSM || q.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QsmVive)
                                     && q.ModelInfo.SystemTypes != SystemTypes.MyRoom
                                 select q).ToList();

            return qsmCollection.Count != 0;
        }
    }
}
