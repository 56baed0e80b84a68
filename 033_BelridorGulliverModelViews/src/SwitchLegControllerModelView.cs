/*
 * Wraps one output of a lighting-control device for the UI, reading its domain object and runtime
 * object and forwarding assignment, booster, remote-interface and emergency-test-group requests to
 * them. The cached LoadType property is the main editing entry: changing it creates and assigns a
 * new zone and switch leg, rewrites the assigned fixture's load type, or unassigns and deletes.
 * Assigning a switch leg writes that fixture's load type back through LoadType.
 * DomainObject_PropertyChanged turns each reported domain property into change notifications on
 * the parent enclosure, link, processor, gain group and areas, then passes the event to the base
 * class. Runtime level, ballast and lamp values are read from the runtime object.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Product level model view for a switch leg controller object. 
    /// </summary>
    public class SwitchLegControllerModelView : RuntimeDomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>, IParentModelViewType<ThirdPartyDeviceModelView, ThirdPartyDevice>, IParentModelViewType<ProcessorModelView, Processor>, IParentModelViewType<ReceptacleControlStationDeviceModelView, ReceptacleControlStationDevice>, Belridor.Gulliver.ModelViews.Interfaces.IZonableControllerModelView
    {
        /// <summary>
        /// Product level model view collection for the remote switch leg controller object at runtime.
        /// </summary>
        private RemoteSwitchLegControllerModelViewCollection remoteSwitchLegControllerModelViewCollection;

        /// <summary>
        /// Gets the component number of the component executing this object.
        /// </summary>
        /// <value>The component number.</value>
        public ushort ComponentNumber
        {
            get
            {
                // Computed by the domain object on every read; nothing is cached here.
                return this.SwitchLegController.CalculateComponentNumber();
            }
        }

        /// <summary>
        /// Gets the output number of the assigned device for this object.
        /// </summary>
        /// <value>The output number.</value>
        public ushort OutputNumber
        {
            get
            {
                return this.SwitchLegController.OutputNumber;
            }
        }

        /// <summary>
        /// Gets the switch leg controller.
        /// </summary>
        /// <value>The switch leg controller.</value>
        internal SwitchLegController SwitchLegController
        {
            get
            {
                // The cast throws InvalidCastException if DomainObject is some other type, and
                // almost every member below goes through this property.
                return (SwitchLegController)this.DomainObject;
            }
        }

        /// <summary>
        /// Gets the XID of the object.
        /// </summary>
        /// <value>The XID of the object.</value>
        public string Xid
        {
            get
            {
                return this.SwitchLegController.Xid;
            }
        }

        /// <summary>
        /// Gets the switch leg controller info.
        /// </summary>
        /// <value>The switch leg controller info.</value>
        public SwitchLegControllerInfo SwitchLegControllerInfo
        {
            get
            {
                return this.SwitchLegController.SwitchLegControllerInfo;
            }
        }

        public bool IsAssignedOnDALIOrEcoBallastDevice
        {
            get
            {
                // Short-circuits to false when there is no parent device or its model has no
                // enclosure device info, so such parents never count as DALI or eco-ballast
                // devices.
                return this.DeviceModelView != null && this.DeviceModelView.ModelInfo.EnclosureDeviceInfo != null && this.DeviceModelView.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType;
            }
        }

        /// <summary>
        /// Gets the compatible load interface model infos based on device and switch leg model solutions.
        /// </summary>
        /// <value>The compatible load interface model infos based on device and switch leg model solutions.</value>
        public ReadOnlyCollection<ModelInfo> CompatibleLoadInterfaceModelInfos
        {
            get
            {
                return this.SwitchLegController.CompatibleLoadInterfaceModelInfos;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this lap is a invalid load interface solution.
        /// </summary>
        /// <value><c>true</c> if this lap is a invalid load interface solution; otherwise, <c>false</c>.</value>
        public bool IsInvalidLoadInterfaceSolution
        {
            get
            {
                return this.SwitchLegController.IsInvalidLoadInterfaceSolution;
            }
        }

        /// <summary>
        /// Gets the device sensor association model view collection for the switch leg productModel view.
        /// </summary>
        /// <value>The device sensor association model view collection for the switch leg productModel view.</value>
        public DeviceSensorAssociationModelViewCollection DeviceSensorAssociationModelViewCollection
        {
            get
            {
                // Delegates to the parent device, so the cast throws if the parent is not a
                // DeviceModelViewBase, and every controller under the same device returns that
                // device's collection.
                return ((DeviceModelViewBase)this.ParentModelView).DeviceSensorAssociationModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the power booster model info.
        /// </summary>
        /// <value>The power booster model info.</value>
        public ModelInfo PowerBoosterModelInfo
        {
            get
            {
                return this.SwitchLegController.PowerBoosterModelInfo;
            }
        }

        /// <summary>
        /// Gets a value indicating whether TVM interface is assigned.
        /// </summary>
        /// <value><c>true</c> if TVM interface is assigned; otherwise, <c>false</c>.</value>
        public bool IsTVMInterfaceAssigned
        {
            get
            {
                // True only when a power booster model is set and its load interface type is TVM;
                // with no booster the result is false.
                return this.SwitchLegController.PowerBoosterModelInfo != null && this.SwitchLegController.PowerBoosterModelInfo.LoadInterfaceInfo.InterfaceType == InterfaceType.TVM;
            }
        }       

        public bool IsFixtureQuantityReadOnly
        {
            get
            {
                // Quantity is editable (false) only when the parent is an enclosure device of one
                // of the two listed types and the assigned switch leg is not a multiple-fixture
                // load; no leg, any other parent, or a multiple-fixture leg gives read-only. For
                // example, a single-fixture leg on a listed type gives false, while the same leg
                // on another enclosure type gives true.
                if ((this.ParentModelView as EnclosureDeviceModelView) is EnclosureDeviceModelView enclosureDevice)
                    if (AssignedSwitchLeg != null &&(enclosureDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowPakModuleDAI || enclosureDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.HIC))
                        return AssignedSwitchLeg != null && AssignedSwitchLeg.IsMultipleFixtureLoad;
                    else
                        return true;
                else
                    return true;
            }
        }
       
        /// <summary>
        /// Gets the power booster chain count.
        /// </summary>
        /// <value>The power booster chain count.</value>
        public int PowerBoosterChainCount
        {
            get
            {
                return this.SwitchLegController.PowerBoosterChainCount;
            }
        }

        /// <summary>
        /// Gets the product level collection for the remote switch leg controller product level object at runtime.
        /// </summary>
        /// <value>The product level collection for the remote switch leg controller product level object at runtime.</value>
        public RemoteSwitchLegControllerModelViewCollection RemoteSwitchLegControllerModelViewCollection
        {
            get
            {
                // Built on first access around the domain object's observable remote controllers,
                // then reused by every later read of this instance.
                if (this.remoteSwitchLegControllerModelViewCollection == null)
                {
                    this.remoteSwitchLegControllerModelViewCollection = new RemoteSwitchLegControllerModelViewCollection(this.SwitchLegController.ObservableRemoteSwitchLegControllers, this);
                }

                return this.remoteSwitchLegControllerModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the assigned switch leg.
        /// </summary>
        /// <value>The assigned switch leg.</value>
        public virtual SwitchLegModelView AssignedSwitchLeg
        {
            get
            {
                // Looked up through ModelViewCache for the domain switch leg; null when nothing is
                // assigned.
                if (this.SwitchLegController.AssignedSwitchLeg != null)
                {
                    return (SwitchLegModelView)ModelViewCache.GetModelView(this.SwitchLegController.AssignedSwitchLeg, typeof(SwitchLegModelView));
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the associated zone of the assigned switch leg.
        /// </summary>
        /// <value>The associated zone.</value>
        public ZoneModelView AssociatedZone
        {
            get
            {
                // Null whenever no switch leg is assigned; otherwise whatever zone the assigned
                // leg reports, which may itself be null.
                if (this.AssignedSwitchLeg != null)
                {
                    return this.AssignedSwitchLeg.AssociatedZone;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the device model view associated with this object.
        /// </summary>
        /// <value>The device model view.</value>
        public DeviceModelViewBase DeviceModelView
        {
            get
            {
                return (DeviceModelViewBase)this.ParentModelView;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is interface modification allowed].
        /// </summary>
        /// <value><c>true</c> if [is interface modification allowed]; otherwise, <c>false</c>.</value>
        public bool IsInterfaceModificationAllowed
        {
            get
            {
                // Only graphic contact-closure inputs and keypads of the digital system allow
                // interface changes; every other device class gives false.
                return this.DeviceModelView.Device.DeviceClassType == DeviceClass.DigitalSystemGraphicContactClosureInput || this.DeviceModelView.Device.DeviceClassType == DeviceClass.DigitalSystemKeypad;
            }
        }

        /// <summary>
        /// Gets the accepted list of controllable load types for this instance.
        /// </summary>
        /// <value>The controllable load type list.</value>
        public ReadOnlyCollection<LoadType> ControllableLoadTypeList
        {
            get
            {
                return this.SwitchLegController.ControllableLoadTypeList;
            }
        }

        /// <summary>
        /// Gets the controllable intensity load types.
        /// </summary>
        /// <value>The controllable intensity load types.</value>
        public ReadOnlyCollection<LoadType> ControllableIntensityLoadTypes
        {
            get
            {
                return this.SwitchLegController.ControllableIntensityLoadTypes;
            }
        }

        /// <summary>
        /// Gets the information container type area model view that is the parent of this model view.
        /// </summary>
        /// <value>The information container type parent area model view.</value>
        public AreaModelView ParentArea
        {
            get 
            { 
                // Walks the domain ancestors to the nearest Area object and maps it to its model
                // view through ModelViewCache.
                return ModelViewCache.GetModelView<AreaModelView>(this.SwitchLegController.GetAncestorObject(ObjectType.Area)); 
            }
        }

        /// <summary>
        /// Gets or sets a custom index; when not set, the index is returned.
        /// </summary>
        public int CustomIndex
        {
            get
            {
                // -1 is the unset marker: while it holds, the base Index is returned, and
                // assigning -1 again restores that fallback.
                if (this.customIndex == -1)
                    return this.Index;
                else
                    return customIndex;
            }
            set
            {
                this.customIndex = value;
            }
        }

        /// <summary>
        /// Starts at -1 so CustomIndex falls back to Index until a value is set.
        /// </summary>
        private int customIndex = -1;
        /// <summary>
        /// Cached load type of the output, starting Undefined; the LoadType setter compares against
        /// it, and UpdateLoadTypeForSwitchLeg reads it to choose between creating, clearing or
        /// editing the switch leg.
        /// </summary>
        private LoadType loadType = LoadType.Undefined;
        public LoadType LoadType
        {
            get => this.loadType;
            set
            {
                // The update runs before the field is written because UpdateLoadTypeForSwitchLeg
                // needs the old value. When a new leg is created, AssignSwitchLeg re-enters this
                // setter while the field still holds the old value; the leg is assigned by then, so the
                // inner call only rewrites the fixture's type, stores the value and raises
                // LoadType, after which the outer call stores the same value and raises LoadType
                // again.
                if (this.loadType != value)
                {
                    this.UpdateLoadTypeForSwitchLeg(value);
                       
                    this.loadType = value;
                    this.OnPropertyChanged("LoadType");
                }
            }
        }

        public bool IsDRPModuleCCOAssignment
        {
            get { return this.SwitchLegController.IsDRPModuleCCOAssignment; }
        }

        /// <summary>
        /// List of Controllable loado types of this load interface and supported interfaces.
        /// </summary>
        private List<LoadType> controllableLoadTypeListOfDeviceAndInterface;

        /// <summary>
        /// Gets all the loadtypes for switch leg controller.
        /// </summary>
        /// <value>List of all LoadTypes of this load interface and supportedInterfaces.</value>
        public ReadOnlyCollection<LoadType> ControllableLoadTypeListOfDeviceAndInterface
        {
            get
            {
                // Computed on the first read and reused on every later read of this instance.
                if (this.controllableLoadTypeListOfDeviceAndInterface == null)
                {
                    // Copied into a new list so sorting and merging never touch the info's own
                    // collection.
                    this.controllableLoadTypeListOfDeviceAndInterface = new List<LoadType>(this.SwitchLegControllerInfo.ControllableLoadTypeList);

                    // Device load types are ordered by the Name text that GetValueString returns
                    // for each one.
                    this.controllableLoadTypeListOfDeviceAndInterface = this.controllableLoadTypeListOfDeviceAndInterface.OrderBy(e => e.GetValueString(TextFlavor.Name)).ToList();
                    if (this.SwitchLegControllerInfo.CompatibleLoadInterfaceList.Count > 0)
                    {
                       // Passing false keeps only interfaces whose model is active and passes the
                       // project's model filter.
                       List<LoadType> supportedInterfaceLoadTypeList = ControllableLoadTypesOfSupportedInterfaces(this.SwitchLegControllerInfo, false).ToList();
                        supportedInterfaceLoadTypeList = supportedInterfaceLoadTypeList.OrderBy(e => e.GetValueString(TextFlavor.Name)).ToList();
                        // Union keeps the sorted device types first and appends only interface
                        // types not yet present, in their own sorted order. For example, device
                        // types B, D and interface types C, A give B, D, A, C, so the result is
                        // not one alphabetical list.
                        this.controllableLoadTypeListOfDeviceAndInterface = this.controllableLoadTypeListOfDeviceAndInterface.Union(supportedInterfaceLoadTypeList).ToList();
                    }
                }

                return this.controllableLoadTypeListOfDeviceAndInterface.AsReadOnly();
            }
        }

        /// <summary>
        /// Gathers the controllable load types of every compatible load interface of the given info
        /// and returns them once each, keeping the first occurrence in the order of the compatible
        /// interface list.
        /// </summary>
        public static List<LoadType> ControllableLoadTypesOfSupportedInterfaces(SwitchLegControllerInfo slcInfo, bool includeInactiveInterface)
        {

            List<LoadType> contrllableLoadTypelist = new List<LoadType>();

            foreach (ReferenceLazyLoad<uint, ModelInfoObjectType, ModelInfo> compatibleInterface in slcInfo.CompatibleLoadInterfaceList)
            {
                // Double negation: when includeInactiveInterface is false, an interface is skipped
                // unless its model is active and ProjectModelView reports it as filtered; true
                // bypasses the test, so every compatible interface is included.
                if (!includeInactiveInterface && !(!compatibleInterface.Value.IsModelInactive && ProjectModelView.GetInstance.IsModelFiltered(compatibleInterface.Value)))
                    continue;

                contrllableLoadTypelist.AddRange(compatibleInterface.Value.LoadInterfaceInfo.ControllableLoadTypeList);
            }

            return contrllableLoadTypelist.Distinct().ToList();
        }        

        /// <summary>
        /// Initializes myself as per given domain object.
        /// </summary>
        /// <param name="domainObject">The domain object.</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // Seeds the cached load type from the first fixture of an already assigned leg.
            // Because loadType is still Undefined and a leg exists, the setter takes the rewrite
            // branch and writes the same value back to that fixture.
            if(this.AssignedSwitchLeg !=null)
            this.LoadType = this.AssignedSwitchLeg.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView.LoadType;
        }

        /// <summary>
        /// Gets the Link Node ModelView for the switchlegController.
        /// </summary>
        public LinkNodeModelView LinkNodeMVForSwitchlegController
        {
            get
            {
                // Casts DomainObject directly; the result is null when the domain object finds no
                // matching ballast link node.
                var linkNode = (DomainObject as SwitchLegController).GetCorrespondingBallastLinkNode();
                return (linkNode == null) ? null : LinkNodeModelView.GetModelView(linkNode);
            }
        }


        /// <summary>
        /// Activates the runtime DO.
        /// </summary>
        public void ActivateRuntimeDO()
        {
            // Public entry point to the base class runtime activation.
            this.ActivateRuntime();
        }

        /// <summary>
        /// Deactivates the runtime DO.
        /// </summary>
        public void DeactivateRuntimeDO()
        {
            // Public entry point to the base class runtime deactivation.
            this.DeactivateRuntime();
        }

        #region Switch leg controller assignment operations

        /// <summary>
        /// Assigns the switch leg controller of the passed remote switch leg controller mode view.
        /// </summary>
        /// <param name="remoteSwitchLegControllerModelView">The remote switch leg controller mode view whose device is to be assigned to this switch leg controller.</param>
        public void AssignRemoteSwitchLegController(RemoteSwitchLegControllerModelView remoteSwitchLegControllerModelView)
        {
            // Unwraps the remote model view and lets the domain controller perform the assignment.
            this.SwitchLegController.AssignRemoteSwitchLegController(remoteSwitchLegControllerModelView.RemoteSwitchLegController);
        }

        /// <summary>
        /// Unassigns the switch leg controller of the passed remote switch leg controller mode view.
        /// </summary>
        /// <param name="remoteSwitchLegControllerModelView">The remote switch leg controller mode view whose device is to be unassigned from this switch leg controller.</param>
        public void UnassignRemoteSwitchLegController(RemoteSwitchLegControllerModelView remoteSwitchLegControllerModelView)
        {
            this.SwitchLegController.UnAssignRemoteSwitchLegController(remoteSwitchLegControllerModelView.RemoteSwitchLegController);
        }

        /// <summary>
        /// Determines whether [can assign remote switch leg controller] [the specified remote device model info].
        /// </summary>
        /// <param name="remoteDeviceModelInfo">The remote device model info.</param>
        /// <returns><c>true</c> if the device can be assigned the specified loadinterface; otherwise, <c>false</c>.</returns>
        public bool CanAssignRemoteSwitchLegController(ModelInfo remoteDeviceModelInfo)
        {
            // Checks a remote device model before any remote controller exists; the other overload
            // checks an existing remote controller.
            return this.SwitchLegController.CanAssignRemoteSwitchLegController(remoteDeviceModelInfo);
        }

        /// <summary>
        /// Determines whether [can assign remote switch leg controller] [the specified remote switch leg controller model view].
        /// </summary>
        /// <param name="remoteSwitchLegControllerModelView">The remote switch leg controller model view.</param>
        /// <returns><c>true</c> if the device of this remote controller can be assigned the specified loadinterface; otherwise, <c>false</c>.</returns>
        public bool CanAssignRemoteSwitchLegController(RemoteSwitchLegControllerModelView remoteSwitchLegControllerModelView)
        {
            return this.SwitchLegController.CanAssignRemoteSwitchLegController(remoteSwitchLegControllerModelView.RemoteSwitchLegController);
        }

        /// <summary>
        /// Updates associated power booster chain.
        /// </summary>
        /// <param name="modelInfo">The model info.</param>
        /// <param name="chainCount">The chain count.</param>
        public void UpdateAssociatedPowerBoosterChain(ModelInfo modelInfo, int chainCount)
        {
            // The booster model and chain count go to the domain object together; when it reports
            // PowerBoosterModelInfo or PowerBoosterChainCount, the handler below refreshes the
            // assigned leg and the panel's TVM totals.
            this.SwitchLegController.UpdateAssociatedPowerBoosterChain(modelInfo, chainCount);
        }

        /// <summary>
        /// Removes the associated power booster chain.
        /// </summary>
        public void RemoveAssociatedPowerBoosterChain()
        {
            this.SwitchLegController.RemoveAssociatedPowerBoosterChain();
        }

        /// <summary>
        /// Refreshes the link and link owner of the device assigned..
        /// </summary>
        private void RefreshDeviceAssignedLinkAndLinkOwner()
        {
            // Only the device's first link node is considered; a device with no link nodes, or
            // whose first node has no link, leaves zones untouched.
            if (this.DeviceModelView.LinkNodeModelViewCollection.Count > 0)
            {
                LinkModelView assignedLink = this.DeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo;

                if (assignedLink != null)
                {
                    // Recomputes the link's assigned zones; the handler below calls this whenever
                    // AssignedSwitchLeg changes.
                    assignedLink.ReCalculateAssignedZones();
                }
            }
        }

        public bool CanAssignSwitchLeg(SwitchLegModelView switchLegModelView, bool prevalidateAllRules)
        {
            // Unwraps the switch leg and lets the domain controller decide, passing
            // prevalidateAllRules through unchanged.
            return this.SwitchLegController.CanAssignSwitchLeg(switchLegModelView.SwitchLeg, prevalidateAllRules);
        }

        public void AssignSwitchLeg(SwitchLegModelView switchLegModelView)
        {
            // The domain assignment comes first, and every step after it reads the new state.
            this.SwitchLegController.AssignSwitchLeg(switchLegModelView.SwitchLeg);
            
            // The processor's AssignedDeviceCount is refreshed only when the device links to a
            // communications master that has a processor model view.
            if (this.DeviceModelView.LinkToCommunicationsMasterDevice?.ProcessorModelView != null)
            {
                this.DeviceModelView.LinkToCommunicationsMasterDevice.ProcessorModelView.OnPropertyChanged("AssignedDeviceCount");
            }

            // Goes through the LoadType setter so the cached value follows the new leg's first
            // fixture; the leg is already assigned here, so a changed defined value only rewrites
            // that same fixture and raises LoadType.
            this.LoadType = switchLegModelView.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView.LoadType;

            // Parent areas hear about activated-zone changes only when the device is activated and
            // the leg has a zone.
            if (this.DeviceModelView != null && this.DeviceModelView.IsActivated && switchLegModelView.AssociatedZone != null)
            {
                switchLegModelView.AssociatedZone.AreaModelView.NotifyParentAreasForActivatedZonesChange();
            }

            NotifyAreasForThirdPartyThermostatDeviceSwitchLegAssignment(switchLegModelView);
        }

        /// <summary>
        /// Notifies the areas for third party thermostat device switch leg assignment.
        /// </summary>
        /// <param name="switchLegModelView">The switch leg model view.</param>
        private static void NotifyAreasForThirdPartyThermostatDeviceSwitchLegAssignment(SwitchLegModelView switchLegModelView)
        {
            // Only a zone whose parent is a load control station of the third-party thermostat
            // type triggers the DescendantLinkAssignedObjectCount refresh up to the root area;
            // other zones and zoneless legs do nothing.
            if (switchLegModelView.AssociatedZone != null && switchLegModelView.AssociatedZone.ParentModelView != null)
            {
                if (switchLegModelView.AssociatedZone.ParentModelView is LoadControlStationDeviceModelView loadControlStation && loadControlStation.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ThirdPartyThermostat)
                {
                    switchLegModelView.AssociatedZone.AreaModelView.RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignedObjectCount");
                }
            }
        }

        public void UnassignSwitchLeg(bool deleteSwitchLegAndZone)
        {
            if (this.AssignedSwitchLeg != null)
            {
                // The leg is captured first because AssignedSwitchLeg reads live domain state,
                // which the unassignment below changes.
                SwitchLegModelView assignedSwitchLegMV = this.AssignedSwitchLeg;
                
                this.SwitchLegController.UnassignSwitchLeg(assignedSwitchLegMV.SwitchLeg);

                if (this.DeviceModelView != null && this.DeviceModelView.IsActivated && assignedSwitchLegMV.AssociatedZone != null)
                {
                    assignedSwitchLegMV.AssociatedZone.AreaModelView.NotifyParentAreasForActivatedZonesChange();
                }

                // When true, the leg's zone and its zonables are deleted; otherwise only the leg's
                // interfaces and collections are refreshed. UpdateLoadTypeForSwitchLeg passes true
                // when the load type is cleared.
                if (deleteSwitchLegAndZone)
                {
                    assignedSwitchLegMV.AssociatedZone.DeleteZoneAndAssociatedZonables();
                }
                else
                {
                    assignedSwitchLegMV.RefreshInterfacesAndCollections();
                }

                NotifyAreasForThirdPartyThermostatDeviceSwitchLegAssignment(assignedSwitchLegMV);
            }
        }

        /// <summary>
        /// Same unassignment as the overload with false, except that the third-party thermostat
        /// area notification is not raised.
        /// </summary>
        public void UnassignSwitchLeg()
        {
            if (this.AssignedSwitchLeg != null)
            {
                SwitchLegModelView assignedSwitchLegMV = this.AssignedSwitchLeg;
                this.SwitchLegController.UnassignSwitchLeg(assignedSwitchLegMV.SwitchLeg);
                if (this.DeviceModelView != null && this.DeviceModelView.IsActivated && assignedSwitchLegMV.AssociatedZone != null)
                {
                    assignedSwitchLegMV.AssociatedZone.AreaModelView.NotifyParentAreasForActivatedZonesChange();
                }

                assignedSwitchLegMV.RefreshInterfacesAndCollections();
            }
        }

        /// <summary>
        /// Unassigns without deleting, then deletes the leg itself. The zone is deleted too only
        /// when it exists and lists at most one assigned switch leg. For example, a zone listing
        /// three legs keeps the zone and loses only this leg, while a zone listing just this one is
        /// deleted before the leg.
        /// </summary>
        public void UnassignAndDeleteSwitchLeg()
        {
            if (AssignedSwitchLeg != null)
            {
                SwitchLegModelView assignedSwitchLegMV = AssignedSwitchLeg;
                UnassignSwitchLeg(false);
                if (assignedSwitchLegMV.AssociatedZone == null || assignedSwitchLegMV.AssociatedZone.GetAssignedSwitchLegModelViews().Count() > 1)
                {
                    assignedSwitchLegMV.Delete();
                }
                else
                {
                    assignedSwitchLegMV.AssociatedZone.Delete();
                    assignedSwitchLegMV.Delete();
                }
            }
        }

        /// <summary>
        /// Gets the switch leg controller runtime domain object.
        /// </summary>
        /// <value>The switch leg controller runtime domain object.</value>
        internal SwitchLegControllerRuntimeDomainObject SwitchLegControllerRuntimeDomainObject
        {
            get
            {
                // The runtime properties and actions below all read through this cast of the
                // domain object's runtime object.
                return (SwitchLegControllerRuntimeDomainObject)this.SwitchLegController.RuntimeDomainObject;
            }
        }

        /// <summary>
        /// Gets the current lighting level as [0, 0xFFFF]. Range of [0, 0xFFFF] represents the brightness level of the lighting fixture [0, 100]%.
        /// </summary>
        /// <value>The current lighting level, if runtime object is not created or information is not available (or if more than one controlled delay is active), then <c>null</c>.</value>
        public ushort? CurrentLevel
        {
            get
            {
                // Raw 16-bit level; for example 0x8000 is 32768 of 65535, just over 50 percent.
                return this.SwitchLegControllerRuntimeDomainObject.CurrentLevel;
            }
        }

        /// <summary>
        /// Gets the ballast status.
        /// </summary>
        /// <value>The ballast status.</value>
        public BallastStatusEnum BallastStatus
        {
            get
            {
                return this.SwitchLegControllerRuntimeDomainObject.BallastStatus;
            }
        }

        /// <summary>
        /// Gets the lamp status.
        /// </summary>
        /// <value>The lamp status.</value>
        public LampStatusEnum LampStatus
        {
            get
            {
                return this.SwitchLegControllerRuntimeDomainObject.LampStatus;
            }
        }

        /// <summary>
        /// Gets the light level.
        /// </summary>
        /// <value>The light level.</value>
        public ushort? LightLevel
        {
            get
            {
                return this.SwitchLegControllerRuntimeDomainObject.LightLevel;
            }
        }

        public ReadOnlyCollection<ModelInfo> GetLoadInterfacesForSwitchLeg(SwitchLeg switchLeg, bool checkForMinWattage)
        {
            return this.SwitchLegController.GetLoadInterfacesForSwitchLeg(switchLeg, checkForMinWattage);
        }

        /// <summary>
        /// Turns the output off by clearing IsOn on the runtime object rather than on the
        /// design-time domain object.
        /// </summary>
        public void SendLightsToOffState()
        {
            this.SwitchLegControllerRuntimeDomainObject.IsOn = false;
        }

        public ReadOnlyCollection<PowerInterfaceAssignment> PowerInterfaceAssignments
        {
            get
            {
                // Fetched from the domain object on every read; nothing is cached here.
                return this.SwitchLegController.GetChildPowerInterfaceAssignments();
            }
        }

        public void RefreshBallastAndLampStatus(CancellationToken cancellationToken)
        {
            // Runtime is activated first so the runtime object exists before the status refresh is
            // requested; the token lets the caller cancel that refresh.
            this.ActivateRuntime();
            this.SwitchLegControllerRuntimeDomainObject.RefreshBallastAndLampStatus(cancellationToken);
        }

        public DaliEmergencyTestGroupModelView DaliEmergencyTestGroupAssignedTo
        {
            get
            {
                // Null when the domain controller has no emergency test group; otherwise the
                // group's model view from ModelViewCache.
                return this.SwitchLegController.DaliEmergencyTestGroupAssignedTo != null ? ModelViewCache.GetModelView<DaliEmergencyTestGroupModelView>(this.SwitchLegController.DaliEmergencyTestGroupAssignedTo) : null;
            }

            set
            {
                // The value given is ignored: setting the property only raises a change
                // notification so bindings re-read the getter.
                this.RaiseCallerPropertyChangedEvent("DaliEmergencyTestGroupAssignedTo");
            }
        }

        public void AssignControllerToDaliGroup(DaliEmergencyTestGroupModelView daliEmergencyTestGroupModelView)
        {
            // The assignment is performed by the group's domain object, not by this controller.
            daliEmergencyTestGroupModelView.DaliEmergencyTestGroup.AssignSwitchLegController(this.SwitchLegController);
        }

        public void UnAssignControllerFromDaliGroup()
        {
            // Does nothing when no group is assigned, because of the null-conditional call.
            this.DaliEmergencyTestGroupAssignedTo?.DaliEmergencyTestGroup.UnassignSwitchLegController(this.SwitchLegController);
        }

        /// <summary>
        /// Chooses one of three outcomes from the old cached loadType, so it must run before the
        /// field changes. With no leg and a defined new type, a zone is added to the device's area, a switch
        /// leg is created and assigned there, and its first fixture takes the new type. If the new
        /// type is Undefined, the leg is unassigned and its zone and zonables deleted. Otherwise,
        /// the assigned leg's first fixture takes the new type.
        /// </summary>
        private void UpdateLoadTypeForSwitchLeg(LoadType newLoadType)
        {
            if ((this.loadType == LoadType.Undefined || newLoadType != LoadType.Undefined) && this.AssignedSwitchLeg == null)
            {
                var newSwitchLegMV = this.DeviceModelView.AreaModelView.AddNewZoneModelView().AddNewSwitchLegAndAssign();
                // The fixture type is set before assigning so that AssignSwitchLeg reads the new
                // type back into the LoadType setter.
                newSwitchLegMV.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView.LoadType = newLoadType;
                this.AssignSwitchLeg(newSwitchLegMV);
            }
            else if (newLoadType == LoadType.Undefined)
            {
                this.UnassignSwitchLeg(true);
            }
            else
            {
               this.AssignedSwitchLeg.AssociatedFixtureAssignmentModelViewCollection[0].AssignedFixtureModelView.LoadType = newLoadType;
            }
        }
        #endregion Switch leg controller assignment operations

        /// <summary>
        /// Handles the <see cref="E:DomainObject_PropertyChanged"/> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch maps one domain property to the model view notifications that depend on
            // it; the base handler then runs for every property, matched or not.
            if (e.PropertyName == "AssignedSwitchLeg")
            {
                this.RefreshDeviceAssignedLinkAndLinkOwner();
                // Shade legs also make the device's power supply output re-read its
                // AssociatedZone.
                if (this.AssignedSwitchLeg is ShadeSwitchLegModelView  && this.DeviceModelView.PowerSupplyOutputAssignedTo != null)
                {
                    this.DeviceModelView.PowerSupplyOutputAssignedTo.OnPropertyChanged("AssociatedZone");
                }

                // Enclosure panels re-read their assigned leg and load counts; generic panels also
                // refresh their description, and outputs on DMX module devices refresh the
                // all-DMX-zones-remotely-assigned flag.
                if (this.DeviceModelView != null && this.DeviceModelView.ParentModelView is EnclosureModelView)
                {
                    EnclosureModelView enclosureMV = (EnclosureModelView)this.DeviceModelView.ParentModelView;
                    enclosureMV.OnPropertyChanged("AssignedSwitchLegsCount");
                    enclosureMV.OnPropertyChanged("AssignedLoadsCount");
                    enclosureMV.OnPropertyChanged("AssignedLoadsCountOnThirdPartyPanel");
                    if (enclosureMV.IsGenericPanel)
                    {
                        enclosureMV.OnPropertyChanged("Description");
                    }

                    if (this.DeviceModelView.ModelInfo.EnclosureDeviceInfo.DeviceType == DeviceType.PowPakModuleDMX)
                    {
                        enclosureMV.OnPropertyChanged("IsAllDMXZonesRemotelyAssigned");
                    }
                }

                // Product selection and fixture-quantity editability both depend on the assigned
                // leg, so both are refreshed here.
                this.FirePropertyChangeForProductSelection();
                this.OnPropertyChanged(nameof(this.IsFixtureQuantityReadOnly));
            }
            else if (e.PropertyName == "PowerBoosterModelInfo" || e.PropertyName == "PowerBoosterChainCount")
            {
                // After a booster change, the assigned leg refreshes its interfaces and
                // collections.
                if (this.AssignedSwitchLeg != null)
                {
                    this.AssignedSwitchLeg.RefreshInterfacesAndCollections();
                }

                if (this.DeviceModelView != null && this.DeviceModelView.ParentModelView is EnclosureModelView)
                {
                    EnclosureModelView enclosureMV = (EnclosureModelView)this.DeviceModelView.ParentModelView;

                    // TVM totals are raised only for panels with a power panel model solution that
                    // supports TVM.
                    if (enclosureMV.PowerPanelModelSolution != null && enclosureMV.IsTVMSupported)
                    {
                        enclosureMV.OnPropertyChanged("TotalTVMOnPanel");
                        enclosureMV.OnPropertyChanged("UsedTVMOnPanel");
                    }
                }

                this.OnPropertyChanged("IsTVMInterfaceAssigned");
            }
            else if (e.PropertyName == "BallastStatus" || e.PropertyName == "LampStatus" || e.PropertyName == "LightLevel")
            {
                // Ballast, lamp and light level changes refresh ballast status on every link node
                // of an enclosure device parent.
                this.UpdateBallastStatusForEnclosureDevice();
            }
            else if (e.PropertyName == "CurrentLevel")
            {
                if (this.AssignedSwitchLeg != null && this.AssignedSwitchLeg.GainGroupAssignedTo != null)
                {
                    // The live level is copied to the leg's gain group, if it has one, before the
                    // ballast status refresh.
                    this.AssignedSwitchLeg.GainGroupAssignedTo.LightLevel = ((SwitchLegControllerRuntimeDomainObject)this.RuntimeDomainObject).CurrentLevel;
                }

                this.UpdateBallastStatusForEnclosureDevice();
            }
            else if (e.PropertyName == "DaliEmergencyTestGroupAssignedTo")
            {
                this.OnPropertyChanged("DaliEmergencyTestGroupAssignedTo");
                // Also updates the leg's counts of DALI-group-assigned zonables for its area and
                // zone; nothing happens when no leg is assigned.
                this.AssignedSwitchLeg?.UpdateDescendantDaliGroupAssignedZonableCountForAreaAndZone();
            }
            else if (e.PropertyName == "IsDeleted")
            {
                // A deleted domain object drops this model view from ModelViewCache.
                ModelViewCache.Remove(this);
            }

            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Updates the ballast status for enclosure device.
        /// </summary>
        private void UpdateBallastStatusForEnclosureDevice()
        {
            // Only enclosure device parents have their link nodes updated; other device types are
            // skipped.
            if (this.DeviceModelView is EnclosureDeviceModelView)
            {
                foreach (LinkNodeModelView linkNodeMV in this.DeviceModelView.LinkNodeModelViewCollection)
                {
                    linkNodeMV.UpdateBallastStatus();
                }
            }
        }

        /// <summary>
        /// Fires the property change for product selection.
        /// </summary>
        private void FirePropertyChangeForProductSelection()
        {
            // Skipped when there is no parent device or the device is a DALI or eco-ballast type;
            // otherwise the nearest load interface device collection ancestor, if one exists,
            // re-reads DoesAutoDetectOrLEDLoadTypeExist.
            if (this.DeviceModelView != null && !this.IsAssignedOnDALIOrEcoBallastDevice)
            {
                DomainObjectModelViewBase loadDevices = this.GetAncestorObject(ObjectType.LoadInterfaceDeviceCollection);
                if (loadDevices != null)
                {
                    loadDevices.OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
                }
            }
        }
    }
}
