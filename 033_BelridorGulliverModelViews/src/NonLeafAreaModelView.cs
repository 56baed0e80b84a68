using Unity;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This class is a model view for the area that has children areas
    /// </summary>
    [BelridorLogging]
    internal partial class NonLeafAreaModelView : AreaModelViewBase
    {
        #region Private Variables
        /// <summary>
        /// Backing field for HyperionStateValue; it is never computed from children, starts as null
        /// and changes only through the setter.
        /// </summary>
        private InfoObjects.ReferenceInfo.ParameterValueDisplayObject hyperionStateValue;
        /// <summary>
        /// Tri-state selection used by the processor configurators. The setter keeps true or false
        /// on a parent only when all siblings agree, and null otherwise. It starts as false, so a
        /// new area reads as unselected until a value is pushed to it.
        /// </summary>
        private bool? areAllChildProcessorSystemSelected = false;
        #endregion Private Variables

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NonLeafAreaModelView"/> class.
        /// </summary>
        /// <param name="essentialState">The essential state.</param>
        public NonLeafAreaModelView(AreaEssentialState essentialState)
            : base(essentialState)
        {
        }
        #endregion Constructor

        #region Event Handlers
        /// <summary>
        /// Handles the PropertyChanged event of the EssentialState control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void EssentialState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a reassignment of the child collection is handled here; every other property
            // goes straight to the base handler at the end.
            if (e.PropertyName == nameof(AreaModelViewCollection))
            {
                // A region's children are not kept in sync through collection events. Instead the
                // collection is filled here from the root area of each processor system the region
                // holds.
                if (IsRegion)
                {
                    foreach (ProcessorSystemModelView processorSystemModelView in ProcessorSystemModelViewCollection)
                    {
                        // Entries without a model view, or whose processor system has no root
                        // area, are logged and skipped, so the region simply lists fewer children.
                        if (processorSystemModelView == null)
                        {
                            Log.LogInformation("processorSystemModelView is null for NonLeafArea Id: {NonLeafAreaId}, parent Id: {ParentId}", Id, ParentModelView.Id);
                            continue;
                        }

                        if (processorSystemModelView.RootAreaModelView == null)
                        {
                            Log.LogInformation("RootAreaModelView is null for NonLeafArea Id: {NonLeafAreaId}, parent Id: {ParentId}", Id, ParentModelView.Id);
                            continue;
                        }

                        // The sort order is read first because the root is appended at the end and
                        // only then moved into place.
                        int customSortOrder = processorSystemModelView.RootAreaModelView.CustomSortOrder;
                        AreaModelViewCollection.Add(processorSystemModelView.RootAreaModelView);

                        // Worked example: after the add the collection holds 3 items and the new
                        // root sits at index 2. A CustomSortOrder of 1 moves it to index 1, while
                        // -1 or 5 is out of range and leaves it last. Because roots are placed one
                        // by one, a later move can shift an earlier root by one slot.
                        if (customSortOrder >= 0 && customSortOrder < AreaModelViewCollection.Count)
                        {
                            AreaModelViewCollection.Move(AreaModelViewCollection.IndexOf(processorSystemModelView.RootAreaModelView), customSortOrder);
                        }
                    }
                }
                else
                {
                    // Non-region areas follow later adds and removes through
                    // AreaModelViewCollection_CollectionChanged instead of being filled here.
                    SubscribeForAreaModelView_CollectionChanged();
                }
            }

            // The base handler runs last, so it already sees the filled collection.
            base.EssentialState_PropertyChanged(sender, e);
        }
        #endregion Event Handlers

        #region Public Methods

        /// <summary>
        /// Updates the descendants properties for areas.
        /// </summary>
        public override void UpdateDescendantsPropertiesForAreas()
        {
            // Subscribing first means children added later are counted by the collection-changed
            // handler, while the loop below counts the children already present.
            SubscribeForAreaModelView_CollectionChanged();
            // We need to call all the changed properties as the root area modelview is shared across all the templated
            // and instance areas. We have to update the count of all the properties in the MV to show the proper
            // total count for all the templated and instance areas under it.
            foreach (AreaModelView areaModelView in AreaModelViewCollection)
            {
                // Adds each existing child's integration-ID, BACnet, engraving and occupancy
                // figures to this area; see UpdateDescendantsForAreas.
                UpdateDescendantsForAreas(areaModelView);
            }

            // Recounts the totals and raises change notifications up the ancestor chain once,
            // after all children have been counted.
            UpdateDescendantProperties();
        }
        #endregion
        #region DescendantCounters
        /// <summary>
        /// Gets the descendant devices.
        /// </summary>
        /// <value>The descendant devices.</value>
        public override ICountable DescendantDevices
        {
            get
            {
                // Built once and cached in the field, so later reads return the same counter and
                // the handler below is attached only once. The lambda reads each child's own
                // counter, so totals nest through every level of the tree.
                if (descendantDevices == null)
                {
                    descendantDevices = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantDevices; }, "DescendantDevices");
                    // Changes of this counter also fire
                    // DescendantDeviceWithoutHvacComponentCountChanged.
                    descendantDevices.PropertyChanged += DescendantDeviceWithoutHvacComponentCountChanged;
                }

                return descendantDevices;
            }
        }

        /// <summary>
        /// Gets the descendant power supply count.
        /// </summary>
        public override int DescendantUnassignedPluginPowerSupplyCount
        {
            get
            {
                // int.MinValue marks the total as not yet computed. The first read sums every
                // child's figure, and later reads return the cached number until the setter stores
                // another. Example: children with 2, 0 and 3 give 5.
                if (descendantUnassignedPluginPowerSupplyCount == int.MinValue)
                {
                    descendantUnassignedPluginPowerSupplyCount = AreaModelViewCollection.Sum(area => area.DescendantUnassignedPluginPowerSupplyCount);
                }

                return descendantUnassignedPluginPowerSupplyCount;
            }

            set
            {
                // Notifies only on a real change, so writing the same total again raises nothing.
                if (descendantUnassignedPluginPowerSupplyCount != value)
                {
                    descendantUnassignedPluginPowerSupplyCount = value;
                    OnPropertyChanged(nameof(DescendantUnassignedPluginPowerSupplyCount));
                }
            }
        }
        /// <summary>
        /// Gets or sets the descendant Athena processor assigned object count.
        /// </summary>
        public override int DescendantAthenaProcessorAssignedObjectCount
        {
            get
            {
                // Same sentinel pattern, but the sum is built by the method below from
                // InstanceAndNonTemplatedAreaCollection rather than from all children.
                if (descendantAthenaProcessorAssignedObjectCount == int.MinValue)
                {
                    IntializeDescendantAthenaProcessorAssignedObjectCount();
                }

                return descendantAthenaProcessorAssignedObjectCount;
            }

            set
            {
                if (descendantAthenaProcessorAssignedObjectCount != value)
                {
                    descendantAthenaProcessorAssignedObjectCount = value;
                    OnPropertyChanged(nameof(DescendantAthenaProcessorAssignedObjectCount));
                }
            }
        }

        /// <summary>
        /// Initializes the descendant Athena processor assigned object count from the instance and non templated areas.
        /// </summary>
        protected override void IntializeDescendantAthenaProcessorAssignedObjectCount()
        {
            // Resets from the sentinel to zero before adding. Only children in
            // InstanceAndNonTemplatedAreaCollection contribute, so children outside that set add
            // nothing to this figure.
            descendantAthenaProcessorAssignedObjectCount = 0;
            foreach (AreaModelView child in InstanceAndNonTemplatedAreaCollection)
            {
                descendantAthenaProcessorAssignedObjectCount += child.DescendantAthenaProcessorAssignedObjectCount;
            }
        }
        /// <summary>
        /// Gets the descendant control stations.
        /// </summary>
        /// <value>The descendant control stations.</value>
        public override ICountable DescendantControlStations
        {
            get
            {
                if (descendantControlStations == null)
                {
                    // Same lazy pattern as DescendantDevices over all children, but without an
                    // extra handler.
                    descendantControlStations = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantControlStations; },
                        "DescendantControlStations");
                }

                return descendantControlStations;
            }
        }

        /// <summary>
        /// Gets the descendant shade groups.
        /// </summary>
        /// <value>The descendant shade groups.</value>
        public override ICountable DescendantShadeGroups
        {
            get
            {
                if (descendantShadeGroups == null)
                {
                    descendantShadeGroups = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantShadeGroups; },
                        "DescendantShadeGroups");
                }

                return descendantShadeGroups;
            }
        }

        /// <summary>
        /// Gets the descendant shade groups of Sawdust and venetian.
        /// </summary>
        /// <value>The descendant shade groups of venetian and Sawdust.</value>
        public override ICountable DescendantShadeGroupsVenetianandSawDust
        {
            get
            {
                if (descendantShadeGroupsVenetianandSawDust == null)
                {
                    // Cached like the other counters; it reads all children, not only the
                    // templated and non-templated ones.
                    descendantShadeGroupsVenetianandSawDust = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantShadeGroupsVenetianandSawDust; },
                        "DescendantShadeGroupsVenetianandSawDust");
                }
                return descendantShadeGroupsVenetianandSawDust;


            }
        }

        /// <summary>
        /// Gets the descendant shadegroups collection.
        /// </summary>
        public override FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollection
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the descendant shadegroups collection for the Sawdust and venetian.
        /// </summary>
        public override FilteredCollection<ShadeGroupModelView> DescendantShadeGroupsCollectionForVenetianandSawDust
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the descendant instance shade groups.
        /// </summary>
        /// <value>The descendant instance shade groups.</value>
        public override ICountable DescendantInstanceAndNormalAreasShadeGroups
        {
            get
            {
                if (descendantInstanceAndNormalAreasShadeGroups == null)
                {
                    // Unlike the counters above, this one reads
                    // TemplatedAndNonTemplatedAreaCollection, so children outside that set add
                    // nothing.
                    descendantInstanceAndNormalAreasShadeGroups = new DescendantCounter<AreaModelView>(TemplatedAndNonTemplatedAreaCollection, area => { return area.DescendantInstanceAndNormalAreasShadeGroups; },
                        "DescendantInstanceAndNormalAreasShadeGroups");
                }

                return descendantInstanceAndNormalAreasShadeGroups;
            }
        }

        /// <summary>
        /// <para>This property returns collection of ObservableCollection<![CDATA[<ShadeGroupModelView>]]>.</para>
        /// Descendent's shade group collection is not include child non leaf area shade groups.
        /// </summary>
        /// <value>The descendent's shade group collection.</value>
        public override ObservableCollection<ShadeGroupModelView>[] DescendentShadeGroupCollections
        {
            get
            {
                if (descendentShadeGroupCollections == null)
                {
                    // Only leaf children that are not instance areas contribute. Each gets one
                    // array slot holding a reference to the child's own collection.
                    List<AreaModelView> childLeafAreas = ChildLeafAreaModelViewList.Where(area => !area.IsInstanceArea).ToList();
                    // The array length is fixed when the array is first built. Children added
                    // later appear only after the field is null again and the array is rebuilt.
                    descendentShadeGroupCollections = new ObservableCollection<ShadeGroupModelView>[childLeafAreas.Count];

                    for (int i = 0; i < childLeafAreas.Count; i++)
                    {

                        descendentShadeGroupCollections[i] = childLeafAreas[i].ShadeGroupModelViewCollection;
                    }
                }

                return descendentShadeGroupCollections;
            }
        }

        public override bool IsDescendantAssignableObjectExist
        {
            get
            {
                // True as soon as any leaf child reports such an object; List.Exists stops at the
                // first match, and an empty list gives false.
                return ChildLeafAreaModelViewList.Exists(p => p.IsDescendantAssignableObjectExist);
            }

            set
            {
                // The assigned value is not stored. The setter only raises this property on this
                // area's cached model view and on each ancestor, so their getters re-read the
                // children.
                RaisePropertyChangeForAllParentAreas(ModelViewCache.GetModelView<AreaModelView>(Area));
                OnPropertyChanged("IsDescendantAssignableObjectExist");
            }
        }



        /// <summary>
        /// Gets the descendant wired dimmers.
        /// </summary>
        /// <value>The descendant wired dimmers.</value>
        public override ICountable DescendantWiredDimmers
        {
            get
            {
                if (descendantWiredDimmers == null)
                {
                    descendantWiredDimmers = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantWiredDimmers; }, "DescendantWiredDimmers");
                }

                return descendantWiredDimmers;
            }
        }

        /// <summary>
        /// Gets the seetemp keypads descendant count.
        /// </summary>
        /// <value>The seetemp keypads descendant count.</value>
        public override ICountable DescendantSeeTempKeypads
        {
            get
            {
                if (descendantSeeTempKeypads == null)
                {
                    // Keypad counter changes fire the same handler as device counter changes.
                    descendantSeeTempKeypads = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantSeeTempKeypads; }, "DescendantSeeTempKeypads");
                    descendantSeeTempKeypads.PropertyChanged += DescendantDeviceWithoutHvacComponentCountChanged;
                }

                return descendantSeeTempKeypads;
            }
        }

        public override ICountable DescendantCeilingDevices
        {
            get
            {
                if (descendantCeilingDevices == null)
                {
                    descendantCeilingDevices = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantCeilingDevices; }, "DescendantCeilingDevices");
                }
                return descendantCeilingDevices;
            }
        }

        /// <summary>
        /// Gets the descendant assigned shades count.
        /// </summary>
        public override int DescendantAssignedShadesCount
        {
            get
            {
                if (descendantAssignedShadesCount == int.MinValue)
                {
                    // Summed lazily over all children on first read, starting from zero; the
                    // setter replaces the cached total.
                    descendantAssignedShadesCount = 0;
                    foreach (AreaModelView child in AreaModelViewCollection)
                    {
                        descendantAssignedShadesCount += child.DescendantAssignedShadesCount;
                    }
                }

                return descendantAssignedShadesCount;
            }

            set
            {
                if (descendantAssignedShadesCount != value)
                {
                    descendantAssignedShadesCount = value;
                    OnPropertyChanged(nameof(DescendantAssignedShadesCount));
                }
            }
        }

        /// <summary>
        /// Gets the template and normal area's shared scene collection.
        /// </summary>
        /// <value>The template and normal shared scene collection.</value>
        public override ObservableCollection<PresetModelView> TemplateAndNormalSharedSceneCollection
        {
            get
            {
                if (templateAndNormalSharedSceneCollection == null)
                {
                    // Built once from the templated and non-templated children, using each child's
                    // own shared-scene collection, and then reused.
                    templateAndNormalSharedSceneCollection = new ObservableCumulativeCollection<PresetModelView, AreaModelView>(TemplatedAndNonTemplatedAreaCollection, areaMV => areaMV.TemplateAndNormalSharedSceneCollection);
                }

                return templateAndNormalSharedSceneCollection;
            }
        }

        /// <summary>
        /// Gets the shared preset collection.
        /// </summary>
        /// <value>The shared preset collection.</value>
        public override ObservableCollection<PresetModelView> SharedPresetModelViewCollection
        {
            get
            {
                if (sharedPresetModelViewCollection == null)
                {
                    // Reading this getter also forces the cumulative collection above to be built,
                    // because that collection is its source. SortSharedSceneCollection supplies
                    // the ordering.
                    sharedPresetModelViewCollection = new ObservableSortedCollection<PresetModelView>(TemplateAndNormalSharedSceneCollection,
                        SharedSceneSortHelper.SortSharedSceneCollection, nameof(PresetModelView.IsGPDPreset), nameof(PresetModelView.Name));
                }

                return sharedPresetModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the descendant all DMX integration zones.
        /// </summary>
        /// <value>The descendant all DMX integration zones.</value>
        public override ICountable DescendantAllDMXIntegrationZones
        {
            get
            {
                if (descendantAllDMXIntegrationZones == null)
                {
                    // DMX integration zones, plain zones, area scenes, and the motor-load and
                    // contact-closure zones further down are all counted over templated and
                    // non-templated children.
                    descendantAllDMXIntegrationZones = new DescendantCounter<AreaModelView>(TemplatedAndNonTemplatedAreaCollection, area => { return area.DescendantAllDMXIntegrationZones; },
                        "DescendantAllDMXIntegrationZones");
                }

                return descendantAllDMXIntegrationZones;
            }
        }

        /// <summary>
        /// Gets the descendant only zones.
        /// </summary>
        /// <value>The descendant only zones.</value>
        public override ICountable DescendantOnlyZones
        {
            get
            {
                if (descendantOnlyZones == null)
                {
                    descendantOnlyZones = new DescendantCounter<AreaModelView>(TemplatedAndNonTemplatedAreaCollection, area => { return area.DescendantOnlyZones; },
                        "DescendantOnlyZones");
                }

                return descendantOnlyZones;
            }
        }

        /// <summary>
        /// Gets the descendant area scenes.
        /// </summary>
        /// <value>The descendant area scenes.</value>
        public override ICountable DescendantAreaScenes
        {
            get
            {
                if (descendantAreaScenes == null)
                {
                    descendantAreaScenes = new DescendantCounter<AreaModelView>(TemplatedAndNonTemplatedAreaCollection, area => { return area.DescendantAreaScenes; },
                        "DescendantAreaScenes");
                }

                return descendantAreaScenes;
            }
        }

        /// <summary>
        /// Gets the descendant Dimmed Zones.
        /// </summary>
        /// <value>The descendant Dimmed Zones.</value>
        public override ICountable DescendantDimmedZones
        {
            get
            {
                if (descendantDimmedZones == null)
                {
                    // Dimmed zones, by contrast, are counted over all children.
                    descendantDimmedZones = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantDimmedZones; },
                        "DescendantDimmedZones");
                }

                return descendantDimmedZones;
            }
        }

        /// <summary>
        /// Gets the descendant daylighting sensors.
        /// </summary>
        /// <value>The descendant daylighting sensors.</value>
        public override ObservableCollection<SensorBaseModelView> DescendantDaylightingSensors
        {
            get
            {

                if (descendantDaylightingSensors == null)
                {
                    // Daylighting sensors from every child are gathered into one cached collection
                    // rather than reduced to a count.
                    descendantDaylightingSensors = new ObservableCumulativeCollection<SensorBaseModelView, AreaModelView>(AreaModelViewCollection, area => { return area.DescendantDaylightingSensors; });
                }

                return descendantDaylightingSensors;
            }
        }

        /// <summary>
        /// Gets the descendant daylighting sensors report.
        /// </summary>
        /// <value>The descendant daylighting sensors report.</value>
        public override ICountable DescendantSensorsForSensorReport
        {
            get
            {
                if (descendantSensorsForSensorReport == null)
                {
                    // The sensor-report counter reads all children.
                    descendantSensorsForSensorReport = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantSensorsForSensorReport; },
                        "DescendantSensorsForSensorReport");
                }

                return descendantSensorsForSensorReport;
            }
        }

        /// <summary>
        /// Gets the descendant programmable devices.
        /// </summary>
        public override ICountable DescendantProgrammableDevices
        {
            get
            {
                if (descendantProgrammableDevices == null)
                {
                    descendantProgrammableDevices = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => { return area.DescendantProgrammableDevices; },
                        "DescendantProgrammableDevices");
                }

                return descendantProgrammableDevices;
            }
        }

        /// <summary>
        /// Gets the count of Door objects under the Area in its children hierarchy.
        /// </summary>
        public override int DescendantDoorObjectCount
        {
            get
            {
                // Not cached: each read adds ChildDoors.Count() for every templated and
                // non-templated child, enumerating the doors anew each time.
                return TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.ChildDoors.Count());

            }
        }
        #region Dynamic Isolation

        /// <summary>
        /// Gets Descendant Motor Load Zones.
        /// </summary>
        public override ICountable DescendantMotorLoadZones
        {
            get
            {
                if (descendantMotorLoadZones == null)
                {
                    descendantMotorLoadZones = new DescendantCounter<AreaModelView>(TemplatedAndNonTemplatedAreaCollection, area => area.DescendantMotorLoadZones, "DescendantMotorLoadZones");
                }

                return descendantMotorLoadZones;
            }
        }

        /// <summary>
        /// Gets Descendant Contact Closures Zones.
        /// </summary>
        public override ICountable DescendantContactClosuresZones
        {
            get
            {
                if (descendantContactClosuresZones == null)
                {
                    descendantContactClosuresZones = new DescendantCounter<AreaModelView>(TemplatedAndNonTemplatedAreaCollection, area => area.DescendantContactClosuresZones, "DescendantContactClosuresZones");
                }

                return descendantContactClosuresZones;
            }
        }

        /// <summary>
        /// Gets all receptacle zones.
        /// </summary>
        /// <value>
        /// The receptacle zones.
        /// </value>
        public override ICountable DescendantAllReceptacleZones
        {
            get
            {
                if (descendantReceptaclesZones == null)
                {
                    // Stored in descendantReceptaclesZones and read from each child's
                    // DescendantReceptacleZones, over all children.
                    descendantReceptaclesZones = new DescendantCounter<AreaModelView>(AreaModelViewCollection, area => area.DescendantReceptacleZones, "DescendantReceptacleZones");
                }

                return descendantReceptaclesZones;
            }
        }


        #endregion

        public override InfoObjects.ReferenceInfo.ParameterValueDisplayObject HyperionStateValue
        {
            get
            {
                return hyperionStateValue;
            }
            set
            {
                // The change event fires only when the new value differs under !=.
                if (hyperionStateValue != value)
                {
                    hyperionStateValue = value;
                    OnPropertyChanged(nameof(HyperionStateValue));
                }
            }
        }

        public override int DescendantHvacComponentCount
        {
            get
            {
                if (descendantHvacComponentCount == int.MinValue)
                {
                    // Lazy sum over templated and non-templated children, cached until the setter
                    // writes another value.
                    descendantHvacComponentCount = TemplatedAndNonTemplatedAreaCollection
                                                                     .Sum(area => area.DescendantHvacComponentCount);
                }
                return descendantHvacComponentCount;

            }
            set
            {
                if (descendantHvacComponentCount != value)
                {
                    descendantHvacComponentCount = value;
                    OnPropertyChanged(nameof(DescendantHvacComponentCount));
                    // Listeners to DescendantDeviceWithoutHvacComponentCount are also told to
                    // re-read it whenever this total changes.
                    OnPropertyChanged(nameof(DescendantDeviceWithoutHvacComponentCount));
                }
            }

        }

        public override int DescendantThermostatModeComponentCount
        {
            get
            {
                if (descendantThermostatModeComponentCount == int.MinValue)
                {
                    // Same cached-sum pattern over templated and non-templated children for
                    // thermostat mode components.
                    descendantThermostatModeComponentCount = TemplatedAndNonTemplatedAreaCollection
                                                                     .Sum(area => area.DescendantThermostatModeComponentCount);
                }
                return descendantThermostatModeComponentCount;

            }
            set
            {
                if (descendantThermostatModeComponentCount != value)
                {
                    descendantThermostatModeComponentCount = value;
                    OnPropertyChanged(nameof(DescendantThermostatModeComponentCount));
                }
            }
        }

        /// <summary>
        /// Get Assignable Control Third Party Device Count for non leaf area
        /// </summary>
        public override int DescendantAssignableControlThirdPartyDeviceCount
        {
            get
            {
                if (descendantAssignableControlThirdPartyDeviceCount == int.MinValue)
                {
                    descendantAssignableControlThirdPartyDeviceCount = 0;
                    // Unlike most cached totals here, this one reads ChildLeafAreaModelViewList,
                    // not AreaModelViewCollection.
                    foreach (AreaModelView child in ChildLeafAreaModelViewList)
                    {
                        descendantAssignableControlThirdPartyDeviceCount += child.DescendantAssignableControlThirdPartyDeviceCount;
                    }
                }

                return descendantAssignableControlThirdPartyDeviceCount;
            }
            set
            {
                if (descendantAssignableControlThirdPartyDeviceCount != value)
                {
                    descendantAssignableControlThirdPartyDeviceCount = value;
                    OnPropertyChanged(nameof(DescendantAssignableControlThirdPartyDeviceCount));
                }
            }
        }

        /// <summary>
        /// Computed on every read from templated and non-templated children; nothing is cached.
        /// </summary>
        public override int DescendantAssignableSensorAssociationCount => TemplatedAndNonTemplatedAreaCollection.Sum(area => area.DescendantAssignableSensorAssociationCount);

        /// <summary>
        /// Gets or sets the count of descendant control devices for a zone.
        /// </summary>
        public override int DescendantControlDeviceCount
        {
            get
            {
                if (descendantControlDeviceCount == int.MinValue)
                {
                    descendantControlDeviceCount = 0;
                    // Instance areas among the leaf children are filtered out, so their control
                    // devices are not part of this total.
                    foreach (AreaModelView child in ChildLeafAreaModelViewList.Where(childarea => !childarea.IsInstanceArea))
                    {
                        descendantControlDeviceCount += child.DescendantControlDeviceCount;
                    }
                }

                return descendantControlDeviceCount;
            }
            set
            {
                if (descendantControlDeviceCount != value)
                {
                    descendantControlDeviceCount = value;
                    OnPropertyChanged(nameof(DescendantControlDeviceCount));
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets parent's checkbox value for custom processor configurator and collective processor configurator.
        /// </summary>
        public override bool? AreAllChildProcessorSystemSelected
        {
            get
            {
                return areAllChildProcessorSystemSelected;
            }

            set
            {
                // The field and its notification are updated first, so the sibling count below
                // already sees the new value.
                areAllChildProcessorSystemSelected = value;
                OnPropertyChanged(nameof(AreAllChildProcessorSystemSelected));

                // A definite true or false propagates both down and up; null only propagates up,
                // in the branch further below.
                if (areAllChildProcessorSystemSelected != null)
                {
                    // These defaults apply when the parent is the domain: with initialValue false
                    // and no sibling collection, nothing is sent upward.
                    bool? initialValue = false;
                    ObservableCollection<AreaModelView> parentChildAreaModelViewCollection = null;
                    if (!(ParentModelView is DomainModelView))
                    {
                        // A region's siblings live in its parent area. Any other area's siblings
                        // are read two levels up, from ParentModelView.ParentModelView cast to
                        // AreaModelView.
                        if (IsRegion)
                        {
                            initialValue = ParentAreaModelView.AreAllChildProcessorSystemSelected;
                            parentChildAreaModelViewCollection = ParentAreaModelView.AreaModelViewCollection;
                        }
                        else
                        {
                            initialValue = (ParentModelView.ParentModelView as AreaModelView).AreAllChildProcessorSystemSelected;
                            parentChildAreaModelViewCollection = (ParentModelView.ParentModelView as AreaModelView).AreaModelViewCollection;
                        }
                    }

                    // Only regions push the value down to every child. For children of this type
                    // the push does not bounce back up, because each child finds its value equal
                    // to this area's, which was stored before the loop.
                    if (IsRegion)
                    {
                        foreach (AreaModelView areaModelView in AreaModelViewCollection)
                        {
                            areaModelView.AreAllChildProcessorSystemSelected = value;
                        }
                    }

                    // The upward update runs only when the value differs from what the parent
                    // held. This comparison is also what ends the recursion when a parent pushes
                    // its value down.
                    if (areAllChildProcessorSystemSelected != initialValue)
                    {
                        int count = 0;

                        if (parentChildAreaModelViewCollection != null)
                        {
                            // Counts the siblings, this area included, that now hold the same
                            // value.
                            foreach (AreaModelView item in parentChildAreaModelViewCollection)
                            {
                                if (item.AreAllChildProcessorSystemSelected == value)
                                {
                                    count++;
                                }
                            }

                            // A region updates its parent area. A non-region area updates its
                            // grandparent the same way, but only when IsRootAreaUnderSubsystem is
                            // true.
                            if (IsRegion)
                            {
                                // Worked example with three siblings, this one set to true. If the
                                // other two are true, count is 3 and the parent becomes true; if
                                // one is false, count is 2 and the parent becomes null, the mixed
                                // state.
                                ParentAreaModelView.AreAllChildProcessorSystemSelected = count == parentChildAreaModelViewCollection.Count ? value : (bool?)null;
                            }
                            else if (IsRootAreaUnderSubsystem)
                            {
                                (ModelViewCache.GetModelView<AreaModelView>(Area).ParentModelView.ParentModelView as AreaModelView).AreAllChildProcessorSystemSelected = count == parentChildAreaModelViewCollection.Count ? value : (bool?)null;
                            }
                        }
                    }
                }
                else if (areAllChildProcessorSystemSelected == null && ParentModelView != null && !(ParentModelView is DomainModelView))
                {
                    // value will always be null here. This null value is explicitly sent to parent to show intermediate state.
                    // When value is null in child and parent field is having 'true', parent will become null.
                    if (IsRegion)
                    {
                        ParentAreaModelView.AreAllChildProcessorSystemSelected = null;
                    }
                    else
                    {
                        (ParentModelView.ParentModelView as AreaModelView).AreAllChildProcessorSystemSelected = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the number of descendant areas.
        /// </summary>
        public override int DescendantLeafAreaCount
        {
            get
            {
                // Counted on each read from the domain Area's leaf areas. The setter ignores its
                // value and only raises a notification so bindings read again.
                return Area.GetAllLeafAreas(false).Count;
            }

            set
            {
                OnPropertyChanged(nameof(DescendantLeafAreaCount));
            }
        }

        public override int InstanceAndNonTemplatedAreaLeafAreaCount
        {
            get
            {
                // Read from the domain Area each time; as above, the setter only raises the
                // notification.
                return Area.GetAllInstanceAndNonTemplatedAreas().Count;
            }
            set
            {
                OnPropertyChanged(nameof(InstanceAndNonTemplatedAreaLeafAreaCount));
            }
        }

        public override int DescendantDeviceWithoutHvacComponentCount
        {
            get
            {
                // Summed on every read over templated and non-templated children; the setter only
                // raises the notification.
                return TemplatedAndNonTemplatedAreaCollection.Sum(area => area.DescendantDeviceWithoutHvacComponentCount);
            }
            set
            {
                OnPropertyChanged(nameof(DescendantDeviceWithoutHvacComponentCount));
            }
        }

        public override int DescendantSequenceCount
        {
            get
            {
                // Sequences are summed the same way, recomputed on each read.
                return TemplatedAndNonTemplatedAreaCollection.Sum(area => area.DescendantSequenceCount);
            }
            set
            {
                OnPropertyChanged(nameof(DescendantSequenceCount));
            }
        }

        /// <summary>
        /// Gets true if there is atleast one leaf area under it has venetian shades assigned to it else false.
        /// </summary>
        public override bool HasVenetianShades
        {
            get
            {
                // Returns at the first child with venetian shades; the base answer decides only if
                // no child has any.
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    if (child.HasVenetianShades)
                    {
                        return true;
                    }
                }

                return base.HasVenetianShades;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any sensor programmable for sensor mode one of the descendant leaf areas.
        /// </summary>
        public override bool HasSensorProgrammableForSensorMode
        {
            get
            {
                // Same early-return scan, this time for sensors programmable for sensor mode.
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    if (child.HasSensorProgrammableForSensorMode)
                    {
                        return true;
                    }
                }

                return base.HasSensorProgrammableForSensorMode;
            }
        }

        public override bool HasAnyProgrammableDevicesExceptUnprogrammedDimmers
        {
            get
            {
                // True if any leaf area has a programmable device group that is not made up only
                // of unprogrammed dimmers. Devices that are not DeviceGroupModelViewBase are
                // ignored.
                return GetAllLeafAreas(false).Any(p => p.ProgrammableDeviceCollection.OfType<DeviceGroupModelViewBase>().Any(
                    device => !device.HasOnlyUnprogrammedDimmer));
            }
        }

        /// <summary>
        /// Sums leaf children only.
        /// </summary>
        public override int DescendantDaylightingRegionNotCalibratedCount => ChildLeafAreaModelViewList.Sum(area => area.DescendantDaylightingRegionNotCalibratedCount);

        /// <summary>
        /// Determines whether this instance is daylighting area or contains daylighting area.
        /// </summary>
        /// <returns></returns>
        public override bool IsDaylightingAreaOrContainsDaylightingArea()
        {
            // Any stops at the first child that is, or contains, a daylighting area; with no
            // children the result is false.
            return AreaModelViewCollection.Any(childAreaModelView => childAreaModelView.IsDaylightingAreaOrContainsDaylightingArea());
        }

        /// <summary>
        /// Both Ethernet totals sum all children on every read.
        /// </summary>
        public override int DescendantEthernetDevices => AreaModelViewCollection.Sum(area => area.DescendantEthernetDevices);

        public override int DescendantAssignedEthernetDevices => AreaModelViewCollection.Sum(area => area.DescendantAssignedEthernetDevices);

        /// <summary>
        /// Gets a collection of all descendant zone collections.
        /// </summary>
        protected override ObservableCollection<ZoneModelView>[] DescendentZoneCollections
        {
            get
            {
                if (descendentZoneCollections == null)
                {
                    // Same shape as DescendentShadeGroupCollections: one slot per non-instance
                    // leaf child, fixed in size until the field is cleared.
                    List<AreaModelView> childLeafAreas = ChildLeafAreaModelViewList.Where(area => !area.IsInstanceArea).ToList();
                    descendentZoneCollections = new ObservableCollection<ZoneModelView>[childLeafAreas.Count];

                    for (int i = 0; i < childLeafAreas.Count; i++)
                    {
                        descendentZoneCollections[i] = childLeafAreas[i].ZoneModelViewCollection;
                    }
                }

                return descendentZoneCollections;
            }
        }

        /// <summary>
        /// Gets a collection of all descendant switch leg collections.
        /// </summary>
        protected override ObservableCollection<SwitchLegModelView>[] DescendentSwitchLegCollections
        {
            get
            {
                if (descendentSwitchLegCollections == null)
                {
                    // Unlike the zone and shade-group arrays, this one includes instance leaf
                    // areas.
                    List<AreaModelView> childLeafAreas = ChildLeafAreaModelViewList;
                    descendentSwitchLegCollections = new ObservableCollection<SwitchLegModelView>[childLeafAreas.Count];

                    for (int i = 0; i < childLeafAreas.Count; i++)
                    {
                        descendentSwitchLegCollections[i] = childLeafAreas[i].SwitchLegModelViewCollection;
                    }
                }

                return descendentSwitchLegCollections;
            }
        }

        /// <summary>
        /// Keypad and engraving totals are recomputed on each read from templated and non-templated
        /// children.
        /// </summary>
        public override int PalladiomKeypadsCount => TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.PalladiomKeypadsCount);

        public override int PreEngravedPalladiomKeypadsCount => TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.PreEngravedPalladiomKeypadsCount);
        public override int DescendantEngravableButtonKitCount => TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.DescendantEngravableButtonKitCount);
        public override int DescendantOrderedEngravableButtonKitCount => TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.DescendantOrderedEngravableButtonKitCount);
        /// <summary>
        /// Redeemed credits are the exception and sum over all children.
        /// </summary>
        public override int CreditsRedeemedOnEngravingDescendantButtonKits => AreaModelViewCollection.Sum(childArea => childArea.CreditsRedeemedOnEngravingDescendantButtonKits);
        public override int DescendantEngravableFaceplateCount => TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.DescendantEngravableFaceplateCount);
        public override int DescendantOrderedEngravableFaceplateCount => TemplatedAndNonTemplatedAreaCollection.Sum(childArea => childArea.DescendantOrderedEngravableFaceplateCount);

        /// <summary>
        /// Reads leaf areas from the domain Area rather than from child model views, and drops
        /// instance areas.
        /// </summary>
        public override int DescendantAreasWithoutInstanceAreasCount => Area.GetAllLeafAreas(false).Where(childArea => !childArea.IsInstanceArea).Count();
        /// <summary>
        /// Counts children instead of summing them: each templated or non-templated child with an
        /// occupancy or vacancy sensor adds 1.
        /// </summary>
        public override int DescendantAreasWithSensorAreasCount => TemplatedAndNonTemplatedAreaCollection.Count(area => area.DoesAreaHaveOccupancyVacancySensor);

        public override int DescendantNonInstanceAreaShadeGroupCollectionCount => TemplatedAndNonTemplatedAreaCollection.Sum(area => area.DescendantNonInstanceAreaShadeGroupCollectionCount);

        /// <summary>
        /// Follows the child areas' collection through AreaModelViewCollection_CollectionChanged;
        /// the handler is removed first, so calling this again subscribes it only once.
        /// </summary>
        private void SubscribeForAreaModelView_CollectionChanged()
        {
            AreaModelViewCollection.CollectionChanged -= AreaModelViewCollection_CollectionChanged;
            AreaModelViewCollection.CollectionChanged += AreaModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Handle area model view collection change for non root area
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void AreaModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add and Remove update this area's counts per child. Replace, Move and Reset change
            // nothing here, yet every action still ends with UpdateDescendantProperties.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (AreaModelView childarea in e.NewItems)
                    {
                        UpdateDescendantsForAreas(childarea);
                        // One increment per sequence: a child with three entries in
                        // AllAvailableSequenceModelView raises its parent's sequence count by 3,
                        // in three calls.
                        for (int i = 0; i < childarea.AllAvailableSequenceModelView.Count; i++)
                        {
                            childarea.ParentAreaModelView.UpdateDescendantSequenceCount(1);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Decrements run for every removed child, including the last one. The
                    // occupancy refresh below runs only while children remain.
                    if (e.OldItems != null)
                    {
                        foreach (AreaModelView childarea in e.OldItems)
                        {
                            // Mirrors the Add path with -1. A leaf child removes its own ID, and a
                            // non-leaf child removes every area ID it had gathered, so the counts
                            // return to their state before the child was added.
                            if (childarea.IsLeaf && childarea.HasIntegrationId)
                            {
                                UpdateIntegrationIDAreaCount(-1, childarea.Id);
                            }

                            if (!childarea.IsLeaf && childarea.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.Areas))
                            {
                                foreach (uint childAreaId in childarea.IntegrableObjectIDs[IntegrableObjectType.Areas])
                                {
                                    UpdateIntegrationIDAreaCount(-1, childAreaId);
                                }
                            }

                            UpdateIntegrationIdCountForChildObjects(childarea, -1);
                            // Engraving state is refreshed here, the counterpart of
                            // SetupAreaForEngraving on add.
                            childarea.RefreshAreaForEngraving();

                            // Sequence counts are reduced only for leaf children that are not
                            // already marked deleted.
                            if (childarea.IsLeaf && !childarea.IsDeleted)
                            {
                                for (int i = 0; i < childarea.AllAvailableSequenceModelView.Count; i++)
                                {
                                    childarea.ParentAreaModelView.UpdateDescendantSequenceCount(-1);
                                }
                            }

                            //Below condition is for deleting the leaf area then we have to decrease the count for parent Area
                            if (childarea.IsLeaf && IdCollectionOfAreasHavingBACnetID.Contains(childarea.Id))
                            {
                                // Only subtracted when this area's own ID collection holds the
                                // child, so a child that was never counted is not subtracted.
                                UpdateCountOfAreaHavingBACnetId(-1, childarea.Id);
                            }

                            if (!childarea.IsLeaf)
                            {
                                // A removed sub-area takes away every BACnet-bearing area ID it
                                // had gathered.
                                foreach (uint childAreaId in childarea.IdCollectionOfAreasHavingBACnetID)
                                {
                                    UpdateCountOfAreaHavingBACnetId(-1, childAreaId);
                                }
                            }
                        }

                        if (!IsLeaf && AreaModelViewCollection.Count > 0)
                        {
                            // After removals, this area's occupancy settings are recomputed first,
                            // then the parent programming types.
                            AreaOccupancySettings.UpdateOccupancySettingsOnAreaDeletion();
                            AreaOccupancySettings.UpdateParentOccupancyProgrammingTypes();
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    // Any other action value is only logged.
                    Log.LogInformation("Unhandled collection change action: {CollectionChangeAction}", e.Action);
                    break;
            }

            UpdateDescendantProperties();
        }

        /// <summary>
        /// Raise on PartitionWall ModelView collection collection changed action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void PartitionWallModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A count of 1 after an add means the first wall has just arrived, so the area
                    // becomes partitioned; later adds leave the flag alone.
                    if (PartitionWallModelViewCollection.Count == 1)
                    {
                        IsPartitioned = true;
                    }
                    // The first added wall is passed with true so the total and active wall counts
                    // are updated.
                    UpdatePartitionWallTotalAndActiveCountProperties((PartitionWallModelView)e.NewItems[0], true);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removing the last wall clears the partitioned flag.
                    if (PartitionWallModelViewCollection.Count == 0)
                    {
                        IsPartitioned = false;
                    }
                    UpdatePartitionWallTotalAndActiveCountProperties((PartitionWallModelView)e.OldItems[0], false);
                    break;
            }
        }

        /// <summary>
        /// Updates the selected row index for non leaf area.
        /// </summary>
        private void UpdateSelectedRowIndexForNonLeafArea()
        {
            // Feeds each child's SelectedRowIndex, in collection order, to the base
            // UpdateSelectedRowIndex.
            foreach (AreaModelView areaModelView in AreaModelViewCollection)
            {
                UpdateSelectedRowIndex(areaModelView.SelectedRowIndex);
            }
        }

        /// <summary>
        /// Adds one child's figures to this area's running totals. Both the Add path of the
        /// collection handler and UpdateDescendantsPropertiesForAreas call it, and the Remove path
        /// reverses it step by step.
        /// </summary>
        private void UpdateDescendantsForAreas(AreaModelView areaModelView)
        {
            #region Update Integration Id Count
            // A leaf child contributes its own ID once. A non-leaf child contributes each area ID
            // it has already gathered, so IDs from every depth reach this area.
            if (areaModelView.IsLeaf && areaModelView.HasIntegrationId)
            {
                UpdateIntegrationIDAreaCount(1, areaModelView.Id);
            }

            if (!areaModelView.IsLeaf && areaModelView.IntegrableObjectIDs.Keys.Contains(IntegrableObjectType.Areas))
            {
                foreach (uint childAreaId in areaModelView.IntegrableObjectIDs[IntegrableObjectType.Areas])
                {
                    UpdateIntegrationIDAreaCount(1, childAreaId);
                }
            }

            // Integration IDs of objects inside the child are then counted with +1.
            UpdateIntegrationIdCountForChildObjects(areaModelView, 1);
            #endregion

            #region Refresh Area Properties For Engraving
            // Engraving data is set up for the child when it joins.
            areaModelView.SetupAreaForEngraving();
            #endregion

            #region Update BACNet ID Count
            // BACnet counting follows the same leaf and non-leaf split as the integration IDs
            // above.
            if (areaModelView.IsLeaf && areaModelView.HasBACNetId)
            {
                UpdateCountOfAreaHavingBACnetId(1, areaModelView.Id);
            }

            if (!areaModelView.IsLeaf)
            {
                foreach (uint childAreaId in areaModelView.IdCollectionOfAreasHavingBACnetID)
                {
                    UpdateCountOfAreaHavingBACnetId(1, childAreaId);
                }
            }
            #endregion

            // if we add dynamic leaf area with an area, that accumulated in occupancy programing wizard
            if (!areaModelView.IsLeaf)
            {
                // A non-leaf child refreshes its own occupancy settings; for a leaf child the
                // refresh runs on the child's parent area.
                areaModelView.AreaOccupancySettings.UpdateOccupancySettingsOnAreaDeletion();
            }
            else
            {
                areaModelView.ParentAreaModelView.AreaOccupancySettings.UpdateOccupancySettingsOnAreaDeletion();
            }

            // Then this area's settings update the parent occupancy programming types.
            AreaOccupancySettings.UpdateParentOccupancyProgrammingTypes();
        }

        private void UpdateDescendantProperties()
        {
            // Counts are recomputed even for regions and for areas marked for deletion; only the
            // notification pass below is skipped for them.
            UpdateDescendantCountOnCollectionChange();
            if (!IsMarkedForDeleted && !IsRegion)
            {
                // The cached filtered collections are released before the change notifications are
                // raised.
                DisposeFilteredCollections();
                RaiseDescendantDevicePropertiesChanged();
                RaiseDescendentCountPropertiesChanged();
                OnPropertyChanged(nameof(IsInstanceArea));
                OnPropertyChanged(nameof(IsTemplateArea));

                // Each ancestor's totals include this subtree, so the same release and
                // notifications repeat at every level. The loop stops after handling the root.
                AreaModelView areaModelView = AreaModelView;
                while (!areaModelView.IsRoot)
                {
                    areaModelView = areaModelView.ParentAreaModelView;
                    areaModelView.DisposeFilteredCollections();
                    areaModelView.RaiseDescendantDevicePropertiesChanged();
                    areaModelView.RaiseDescendentCountPropertiesChanged();
                    areaModelView.RaisePropertyChangedEvent(nameof(IsTemplateArea));
                    areaModelView.RaisePropertyChangedEvent(nameof(IsInstanceArea));
                }
            }
        }

        private void RaisePropertyChangeForAllParentAreas(AreaModelView areaModelView)
        {
            // Raised on the given area first, then recursively on each parent while the parent
            // model view is an AreaModelView; the walk ends at the first parent that is not an
            // area.
            areaModelView.OnPropertyChanged(nameof(IsDescendantAssignableObjectExist));
            if (areaModelView.ParentModelView is AreaModelView)
            {
                RaisePropertyChangeForAllParentAreas(areaModelView.ParentAreaModelView);
            }
        }

        private void UpdateDelayValueForAreaFromPartitionWallModelViewCollection()
        {
            foreach (PartitionWallModelView partitionWallMV in PartitionWallModelViewCollection)
            {
                // Walls without an associated preset assignment are skipped. Each other wall's
                // Delay is fed to UpdateDelayValue in collection order.
                if(partitionWallMV.AssociatedPresetAssignmentModelView != null)
                {
                    UpdateDelayValue(partitionWallMV.AssociatedPresetAssignmentModelView.Delay);
                }
            }
        }

        protected override int OccupancySensorCountOnStart
        {
            get
            {
                // Starts from the base count and adds each child's DescendantSensorObjectCount.
                // Example: a base of 1 and children with 2 and 4 give 7.
                int descendantSensorCount = base.OccupancySensorCountOnStart;
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    descendantSensorCount += child.DescendantSensorObjectCount;
                }

                return descendantSensorCount;
            }
        }

        protected override int GetCountOfDescendantProcessors(AreaModelView areaModelView)
        {
            // The argument is not read; the count is the sum of DescendantProcessorCount over this
            // area's own children.
            int count = 0;
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                count += child.DescendantProcessorCount;
            }

            return count;
        }

        protected override int GetCountOfDescendantProcessorsForInstanceAndNormalAreas(AreaModelView areaModelView)
        {
            int count = 0;
            // Same sum, restricted to children in InstanceAndNonTemplatedAreaCollection.
            foreach (AreaModelView child in InstanceAndNonTemplatedAreaCollection)
            {
                count += child.DescendantProcessorsCountForInstanceAndNormalAreas;
            }

            return count;
        }

        protected override int GetCountOfDescendantAthenaProcessorsForInstanceAndNormalAreas(AreaModelView areaModelView)
        {
            int count = 0;
            // Same restricted sum, for the instance-and-normal processor figure below.
            foreach (AreaModelView child in InstanceAndNonTemplatedAreaCollection)
            {
                count += child.DescendantAthenaProcessorsCountForInstanceAndNormalAreas;
            }

            return count;
        }

        protected override bool ContainsDevicesForWhichIntegrationCannotRemove()
        {
            // Returns false at the first child that does not report such devices. It returns true
            // only when every child does, which includes the case of no children.
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                if (!child.DoesAreaContainsDevicesForWhichIntegrationCannotRemove)
                {
                    return false;
                }
            }

            return true;
        }

        public override void ResetDescendantSensorAssignedSwitchLegCountProperty(IDaylightableModelView daylightableModelView)
        {
            // The argument is not read. The total is rebuilt from the children's current values
            // and assigned through the property.
            this.DescendantSensorAssignedSwitchLegCount = AreaModelViewCollection.Sum(p => p.DescendantSensorAssignedSwitchLegCount);
        }

        public override void ResetDescendantInFixtureDaylightingZonableCountProperty()
        {
            // Same full recount from all children; no argument is involved.
            this.DescendantInFixtureDaylightingZonableCount = AreaModelViewCollection.Sum(p => p.DescendantInFixtureDaylightingZonableCount);
        }

        public override void ResetDescendantInFixtureDaylightingProgrammedZonableCountProperty()
        {
            this.DescendantInFixtureDaylightingProgrammedZonableCount = AreaModelViewCollection.Sum(p => p.DescendantInFixtureDaylightingProgrammedZonableCount);
        }

        public override void ResetDescendantDaliGroupAssignedZonableCountProperty(IZonableModelView zonableModelView)
        {
            // The zonable argument is not read; the sum covers every child.
            this.DescendantDaliGroupAssignedZonableCount = AreaModelViewCollection.Sum(p => p.DescendantDaliGroupAssignedZonableCount);
        }

        internal override void SetIsSelectedForExtractingDaliParameterForParent(bool? value)
        {
            // The backing field is written directly, and the parent is updated before this area's
            // own notification is raised.
            this.isSelectedForDaliParameterExtraction = value;

            if (!IsRoot)
            {
                // The parent receives null (mixed) if any sibling other than this one differs from
                // the value, and the value itself otherwise. Example: siblings true and false,
                // this one set to true, so the parent gets null. Each parent repeats the check, so
                // the result climbs to the root.
                if (ParentAreaModelView.AreaModelViewCollection.Any(area => area != this && area.IsSelectedForExtractingDaliParameter != value))
                {
                    ParentAreaModelView.SetIsSelectedForExtractingDaliParameterForParent(null);
                }
                else
                {
                    ParentAreaModelView.SetIsSelectedForExtractingDaliParameterForParent(value);
                }
            }

            this.OnPropertyChanged(nameof(this.IsSelectedForExtractingDaliParameter));
        }


        internal override void SetIsSelectedForExtractingDaliParameterForChild(bool? value)
        {
            this.isSelectedForDaliParameterExtraction = value;

            // The call recurses into each qualifying child, so the value reaches every qualifying
            // descendant; other children keep their current value.
            foreach (AreaModelView child in this.AreaModelViewCollection)
            {
                //fetch only ESN assigned on Ball-Link
                if (child.IsAnyESNDALIAssignedOnLink)
                {
                    child.SetIsSelectedForExtractingDaliParameterForChild(value);
                }
            }
            this.OnPropertyChanged(nameof(this.IsSelectedForExtractingDaliParameter));
        }

        public override void RefreshESNDALIDeviceState()
        {
            // True if any child reports an assignment; with no children it becomes false.
            this.IsAnyESNDALIAssignedOnLink = this.AreaModelViewCollection.Any(area => area.IsAnyESNDALIAssignedOnLink);
        }

        public override int TotalAssignableObjectAssignedOnBallastLink(AssignObjectType assignObjectType, ObservableCollection<ZoneModelView> assignedZonesOnBallastLink)
        {
            int totalLeafAreaCountWithAssignedZones = 0;
            // Leaf areas are collected once and used by both cases; any other AssignObjectType
            // returns 0.
            List<AreaModelView> leafAreas = GetAllLeafAreas(false);
            switch (assignObjectType)
            {
                case AssignObjectType.Area:
                    // The Area case counts leaf areas, each at most once, so two zones in one leaf
                    // area still add 1.
                    List<AreaModelView> associatedAreasList = new List<AreaModelView>();
                    foreach (ZoneModelView zone in assignedZonesOnBallastLink)
                    {
                        associatedAreasList.Add(zone.AreaModelView);
                    }

                    foreach (AreaModelView leafArea in leafAreas)
                    {
                        if (associatedAreasList.Any(area => area.Id == leafArea.Id))
                        {
                            totalLeafAreaCountWithAssignedZones++;
                        }
                    }

                    break;
                case AssignObjectType.CentralizedDaliLine:
                    // The CentralizedDaliLine case counts zones instead: two zones in one leaf
                    // area add 2, and zones outside this area's leaves add nothing.
                    foreach (ZoneModelView zone in assignedZonesOnBallastLink)
                    {
                        if (leafAreas.Any(area => area.Id == zone.AreaModelView.Id))
                        {
                            totalLeafAreaCountWithAssignedZones++;
                        }
                    }
                    break;
            }

            return totalLeafAreaCountWithAssignedZones;
        }

        public override List<SwitchLegModelView> AllSwitchLegsModelViewList
        {
            get
            {
                // Builds a new list on every read by flattening the switch legs of all leaf
                // children, instance areas included.
                return ChildLeafAreaModelViewList.SelectMany(p => p.SwitchLegModelViewCollection).ToList();
            }
        }

        public override void UpdateLevelValueForAllAreas(AssignObjectType assignObjectType)
        {
            // A partitioned area handles partition-wall updates itself: it resets its level,
            // applies the walls' values, then updates its non-leaf areas. Other assignment types,
            // or an unpartitioned area, are passed down to each child.
            if (assignObjectType == AssignObjectType.PartitionWall && IsPartitioned)
            {
                ResetLevelValue();
                UpdateLevelValueForAreaFromPartitionWallModelViewCollection();
                UpdateLevelValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    child.UpdateLevelValueForAllAreas(assignObjectType);
                }
            }
        }

        public override void UpdateFadeValueForAllAreas(AssignObjectType assignObjectType)
        {
            // Fade values are always delegated to the children, whatever the assignment type.
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.UpdateFadeValueForAllAreas(assignObjectType);
            }
        }

        /// <summary>
        /// This and the following state and level updates simply recurse into every child.
        /// </summary>
        public override void UpdateOccupancyStateValueForAllAreas()
        {
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.UpdateOccupancyStateValueForAllAreas();
            }
        }

        public override void UpdateNLOStateValueForAllAreas()
        {
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.UpdateNLOStateValueForAllAreas();
            }
        }

        public override void UpdateOccupiedLevelValueForAllAreas()
        {
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.UpdateOccupiedLevelValueForAllAreas();
            }
        }

        public override void UpdateUnoccupiedLevelValuesForAllAreas()
        {
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.UpdateUnoccupiedLevelValuesForAllAreas();
            }
        }

        public override void UpdateLockedLevelValueForAllAreas(AssignObjectType assignObjectType)
        {
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.UpdateLockedLevelValueForAllAreas(assignObjectType);
            }
        }

        public override void ResetIntegrationId(ObjectType objectType)
        {
            // This area's own flag decides the value copied to every child. A null (mixed)
            // IsIntegrationIdExists is treated as false.
            bool value = false;
            if (IsIntegrationIdExists.HasValue && IsIntegrationIdExists.Value)
            {
                value = true;
            }

            foreach (AreaModelView child in AreaModelViewCollection)
            {
                child.IsIntegrationIdExists = value;
                // Leaf children are reset through the static helper; non-leaf children repeat this
                // walk with the same flag.
                if (child.IsLeaf)
                {
                    AreaModelView.ResetIntegrationIdsForIntegrableObject(child, objectType, value);
                }
                else
                {
                    child.ResetIntegrationId(objectType);
                }
            }
        }

        public override void UpdateDelayValueForAllAreas(AssignObjectType assignObjectType)
        {
            if (assignObjectType == AssignObjectType.PartitionWall && IsPartitioned)
            {
                ResetDelayValue();
                UpdateDelayValueForAreaFromPartitionWallModelViewCollection();
                UpdateDelayValueForAllNonLeafAreas();
            }
            else
            {
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    child.UpdateDelayValueForAllAreas(assignObjectType);
                }
            }
        }

        public override List<ZoneModelView> AllZoneModelViewList => ChildLeafAreaModelViewList.SelectMany(p => p.ZoneModelViewCollection).ToList();

        /// <summary>
        /// AllDevices and AllAssignableOnCommunicationLink build new lists from all children on
        /// each read.
        /// </summary>
        public override List<DeviceModelViewBase> AllDevices => AreaModelViewCollection.SelectMany(leafArea => leafArea.AllDevices).ToList();

        public override List<DeviceModelViewBase> AllAssignableOnCommunicationLink => AreaModelViewCollection.SelectMany(leafArea => leafArea.AllAssignableOnCommunicationLink).ToList();

        public override void SetupAreaForEngraving()
        {
            // Only leaf children are set up here, each through the overload that takes a child;
            // non-leaf children are not visited by this loop.
            foreach (AreaModelView child in ChildLeafAreaModelViewList)
            {
                SetupAreaForEngraving(child);
            }
        }

        public override void RefreshAreaForEngraving()
        {
            // Refresh follows the same leaf-only loop as setup.
            foreach (AreaModelView child in ChildLeafAreaModelViewList)
            {
                RefreshAreaForEngraving(child);
            }
        }

        public override void ResetIntegrationId(ObjectType objectType, bool value)
        {
            // This area's own integration-ID flags are cleared before descending.
            if ((IsIntegrationIdExists.HasValue && IsIntegrationIdExists.Value) || HasIntegrationId)
            {
                IsIntegrationIdExists = false;
                HasIntegrationId = false;
            }

            
            // Partition-wall assignments take a separate path and return early, so the child loop
            // never runs for them.
            if (objectType == ObjectType.PartitionWall)
            {
                ResetIntegrationIdForPartitionWalls(value);
                return;
            }
            
            // Other types walk the templated and non-templated children, resetting leaves through
            // the static helper and recursing into sub-areas.
            foreach (AreaModelView child in TemplatedAndNonTemplatedAreaCollection)
            {
                if (child.IsLeaf)
                {
                    AreaModelView.ResetIntegrationIdsForIntegrableObject(child, objectType, value);
                }
                else
                {
                    child.ResetIntegrationId(objectType, value);
                }
            }
        }


        private void ResetIntegrationIdForPartitionWalls(bool value)
        {
            // A partitioned area resets its own walls and stops; its children are not visited.
            if (IsPartitioned)
            {
                AreaModelView.ResetIntegrationIdsForIntegrableObject(this, ObjectType.PartitionWall, value);
                return;
            }
            
            foreach (AreaModelView child in AreaModelViewCollection)
            {
                // Otherwise partitioned children are reset directly and unpartitioned sub-areas
                // recurse, clearing their flags on the way. Unpartitioned leaf children are
                // skipped.
                if (child.IsPartitioned)
                {
                    AreaModelView.ResetIntegrationIdsForIntegrableObject(child, ObjectType.PartitionWall, value);
                }
                else if (!child.IsLeaf)
                {
                    child.ResetIntegrationId(ObjectType.PartitionWall, value);
                }
            }
        }

        public override void ResetIntegrationIdForHvacComponent(bool value)
        {
            // Clears the flags the same way, then resets HVAC components in leaf children and
            // recursively in sub-areas, over all children.
            if ((IsIntegrationIdExists.HasValue && IsIntegrationIdExists.Value) || HasIntegrationId)
            {
                IsIntegrationIdExists = false;
                HasIntegrationId = false;
            }

            foreach (AreaModelView child in AreaModelViewCollection)
            {
                if (child.IsLeaf)
                {
                    AreaModelView.ResetIntegrationIdForHVACComponent(child, value);
                }
                else
                {
                    child.ResetIntegrationIdForHvacComponent(value);
                }
            }
        }

        public override void UpdateSelectedRowIndexForArea()
        {
            UpdateSelectedRowIndexForNonLeafArea();
        }

        public override ushort MaxValueOfColorTempLowEnd()
        {
            // Takes the largest low end among all children; with 2700 and 3000 it returns 3000.
            // Enumerable.Max throws on an empty sequence, so at least one child is needed.
            return AreaModelViewCollection.Max(area => area.MaxValueOfColorTempLowEnd());
        }

        public override ushort MinValueOfColorTempHighEnd()
        {
            // Takes the smallest high end; with 6500 and 5000 it returns 5000, giving a shared
            // range of 3000 to 5000 in that example. Min also throws on an empty sequence.
            return AreaModelViewCollection.Min(area => area.MinValueOfColorTempHighEnd());
        }

        public override void UpdateIfAllDevicesAreCompletelyEngraved()
        {
            // The root is skipped entirely and its flag left unchanged. Every other area
            // recomputes its flag and then asks its parent to do the same, so the check climbs to
            // just below the root.
            if (!IsRoot)
            {
                int totalChildEngravedCompletely = 0;
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    if (child.IsChildDevicesEngravedCompletely)
                    {
                        totalChildEngravedCompletely += 1;
                    }
                }

                // All children must be complete. An area with no children counts 0 of 0 and
                // therefore becomes complete.
                if (totalChildEngravedCompletely == AreaModelViewCollection.Count)
                {
                    IsChildDevicesEngravedCompletely = true;
                }
                else
                {
                    IsChildDevicesEngravedCompletely = false;
                }

                ParentAreaModelView.UpdateIfAllDevicesAreCompletelyEngraved();
            }
        }

        public override void UpdateIfAllDevicesAreCompletelyFaceplateEngraved()
        {
            // Same climb as above, using the faceplate flag.
            if (!IsRoot)
            {
                int totalChildEngravedCompletely = 0;
                foreach (AreaModelView child in AreaModelViewCollection)
                {
                    if (child.IsFaceplateEngravedCompletely)
                    {
                        totalChildEngravedCompletely += 1;
                    }
                }

                if (totalChildEngravedCompletely == AreaModelViewCollection.Count)
                {
                    IsFaceplateEngravedCompletely = true;
                }
                else
                {
                    IsFaceplateEngravedCompletely = false;
                }

                ParentAreaModelView.UpdateIfAllDevicesAreCompletelyFaceplateEngraved();
            }
        }

        /// <summary>
        /// Hides the inherited Log with a logger typed to this class, used by the log calls above.
        /// </summary>
        private new static ILogger<NonLeafAreaModelView> Log => BelridorLogging<NonLeafAreaModelView>.Log;
    }
}
