/*
 * Wraps a ZoneControlUI domain object under any of several parent device model views. Settings
 * pass straight through to the domain object. The assigned zone and the switch leg controllers are
 * turned into model views through ModelViewCache on every read, so nothing is kept in fields.
 * AssignZone and UnassignZone change the domain object first and then tell the areas. When the
 * domain object reports an AssignedZone change, DomainObject_PropertyChanged recalculates link
 * zones, adjusts the area's SeeTemp keypad count, and raises the dependent properties on this view
 * and on the control station.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    public class ZoneControlUIModelView : DomainObjectModelViewBase, IParentModelViewType<ControlStationDeviceModelView, ControlStationDevice>, IParentModelViewType<LoadControlStationDeviceModelView, LoadControlStationDevice>, IParentModelViewType<EnclosureDeviceModelView, EnclosureDevice>, IParentModelViewType<ProcessorModelView, Processor>, IParentModelViewType<ReceptacleControlStationDeviceModelView, ReceptacleControlStationDevice>
    {
        internal ZoneControlUI ZoneControlUI
        {
            get
            {
                return (ZoneControlUI)this.DomainObject;
            }
        }

        /// <summary>
        /// The domain object computes this on every read; it is not stored.
        /// </summary>
        public ushort ComponentNumber
        {
            get
            {
                return ZoneControlUI.CalculateComponentNumber();
            }
        }

        public bool IsConfiguredOnlyForCoolZone
        {
            get
            {                
                return ZoneControlUI.IsConfiguredOnlyForCoolZone;
            }            
        }
        /// <summary>
        /// This is a direct cast, so a parent that is not a DeviceModelViewBase throws
        /// InvalidCastException, and a null parent gives null.
        /// </summary>
        public DeviceModelViewBase DeviceModelView
        {
            get
            {
                return (DeviceModelViewBase)this.ParentModelView;
            }
        }

        /// <summary>
        /// Null when no switch leg controller is associated; otherwise the cached view for it. The
        /// remote controller property below follows the same rule.
        /// </summary>
        public SwitchLegControllerModelView AssignedSwitchLegControllerModelView
        {
            get
            {
                if (this.ZoneControlUI.AssociatedSwitchLegController == null)
                {
                    return null;
                }
                return ModelViewCache.GetModelView<SwitchLegControllerModelView>(this.ZoneControlUI.AssociatedSwitchLegController);
            }
        }

        public RemoteSwitchLegControllerModelView AssignedRemoteSwitchLegControllerModelView
        {
            get
            {
                if(this.ZoneControlUI.AssociatedRemoteSwitchLegController != null)
                {
                    return ModelViewCache.GetModelView<RemoteSwitchLegControllerModelView>(this.ZoneControlUI.AssociatedRemoteSwitchLegController);
                }
                return null;
            }
        }
        

        /// <summary>
        /// Asks the cache for an HVACZoneModelView when the domain zone is an HVACZone and for a
        /// ZoneModelView otherwise, so callers can receive the HVAC view through the base type.
        /// Null when no zone is assigned.
        /// </summary>
        public ZoneModelView AssignedZone
        {
            get
            {
                ZoneModelView ZoneModelView = null;
                if (this.ZoneControlUI.AssignedZone != null)
                {
                    if (this.ZoneControlUI.AssignedZone is HVACZone)
                    {
                        ZoneModelView = ModelViewCache.GetModelView<HVACZoneModelView>(this.ZoneControlUI.AssignedZone);
                    }
                    else
                    {
                        ZoneModelView = ModelViewCache.GetModelView<ZoneModelView>(this.ZoneControlUI.AssignedZone);
                    }
                }
                return ZoneModelView;
            }
        }
        /// <summary>
        /// Resolves AssignedZone each time, so every read costs a cache lookup.
        /// </summary>
        public bool IsZoneAssigned
        {
            get
            {
                if (this.AssignedZone != null)
                {
                    return true;
                }
                return false;
            }
        }
        public bool SaveAlways
        {
            get
            {
                return this.ZoneControlUI.SaveAlways;
            }
            set
            {
                this.ZoneControlUI.SaveAlways = value;

            }
        }
        public byte LocalButtonPresetLevel
        {
            get
            {
                return this.ZoneControlUI.LocalButtonPresetLevel;
            }
            set
            {
                this.ZoneControlUI.LocalButtonPresetLevel = value;
            }
        }
        
        public ushort PressFadeOnTimeOrRateValue
        {
            get
            {
                return this.ZoneControlUI.PressFadeOnTimeOrRateValue;
            }
            set
            {
                this.ZoneControlUI.PressFadeOnTimeOrRateValue = value;
            }
        }
        public byte ZoneOnIndicatorIntensity
        {
            get
            {
                return this.ZoneControlUI.ZoneOnIndicatorIntensity;
            }
            set
            {
                this.ZoneControlUI.ZoneOnIndicatorIntensity = value;
            }
        }
        public byte ZoneOffIndicatorIntensity
        {
            get
            {
                return this.ZoneControlUI.ZoneOffIndicatorIntensity;
            }
            set
            {
                this.ZoneControlUI.ZoneOffIndicatorIntensity = value;
            }
        }
        public ushort PressFadeOffTimeOrRateValue
        {
            get
            {
                return this.ZoneControlUI.PressFadeOffTimeOrRateValue;
            }
            set
            {
                this.ZoneControlUI.PressFadeOffTimeOrRateValue = value;
            }
        }
        public byte LongFadeToOffPrefadeTime
        {
            get
            {
                return this.ZoneControlUI.LongFadeToOffPrefadeTime;
            }
            set
            {
                this.ZoneControlUI.LongFadeToOffPrefadeTime = value;
            }
        }

        /// <summary>
        /// False when there is no parent device view, whatever the state of the device itself.
        /// </summary>
        public bool IsActivated
        {
            get
            {
                return (this.DeviceModelView != null) && this.DeviceModelView.IsActivated;
            }
        }

        /// <summary>
        /// Only the remote flag is stored. Reading gives RemoteSwitchControlled when the flag is
        /// set and NotAssigned otherwise, and setting any value other than RemoteSwitchControlled
        /// clears it. Example: setting some other member of the enum reads back as NotAssigned.
        /// </summary>
        public ZoneControlUISwitchLegControllerAssociationTypes ZoneControlUISwitchLegControllerAssociationType
        {
            get
            {
                ZoneControlUISwitchLegControllerAssociationTypes zoneControlUISwitchLegControllerAssociationTypes = ZoneControlUISwitchLegControllerAssociationTypes.NotAssigned;

                if (this.ZoneControlUI.IsRemoteZone)
                {
                    zoneControlUISwitchLegControllerAssociationTypes = ZoneControlUISwitchLegControllerAssociationTypes.RemoteSwitchControlled;
                }
                return zoneControlUISwitchLegControllerAssociationTypes;
            }
            set
            {
                if (value == ZoneControlUISwitchLegControllerAssociationTypes.RemoteSwitchControlled)
                {
                    this.ZoneControlUI.IsRemoteZone = true;
                }
                else
                {
                    this.ZoneControlUI.IsRemoteZone = false;                    
                }
            }
        }

        public ZoneControlUIInfo ZoneControlUIInfo
        {
            get
            {
                return ZoneControlUI.ZoneControlUIInfo;
            }
        }

        public bool IsRemoteZone
        {
            get
            {
                return ZoneControlUI.IsRemoteZone;
            }
        }
        /// <summary>
        /// Gives the enum's default value when the parent is not a ControlStationDeviceModelView.
        /// </summary>
        public ControlStationDeviceType ParentControlStationDeviceType
        {
            get
            {
                var deviceType = default(ControlStationDeviceType);
                if(this.ParentControlStationDevice != null)
                {
                    deviceType = this.ParentControlStationDevice.ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType;
                }
                return deviceType;
            }
        }
        /// <summary>
        /// Uses "as", so any other parent type gives null instead of throwing.
        /// </summary>
        public ControlStationDeviceModelView ParentControlStationDevice
        {
            get
            {

                return this.ParentModelView as ControlStationDeviceModelView;
            }
        }

        public bool IsDimmerOrSwitchedControlledZone
        {
            get 
            {
                return this.ParentControlStationDevice != null && this.ParentControlStationDevice.IsDimmerOrSwitch;
            }
        }

        /// <summary>
        /// Only AssignedZone changes trigger the extra work. Every change, this one included, is
        /// then passed on to the base handler at the end.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AssignedZone")
            {
                // The link assigned to the first link node recalculates its zones. This step is
                // skipped for a device with no link nodes or with an unassigned link.
                if (this.DeviceModelView.LinkNodeModelViewCollection.Count > 0)
                {
                    var link = this.DeviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo;
                    if (link != null)
                    {
                        link.ReCalculateAssignedZones();
                    }
                }

                // Keeps the area's SeeTemp keypad count in step with this change; the sender is
                // taken as the ZoneControlUI that changed.
                this.UpdateAssignedSeeTempKeypadCount(sender as ZoneControlUI);

                this.OnPropertyChanged("IsZoneAssigned");
                // When the device sits under a ControlStationModelView, its three dimmer warning
                // properties are raised so that bound views read them again.
                DeviceModelViewBase panelModel = (DeviceModelViewBase)this.ParentModelView;
                if (panelModel.ParentModelView is ControlStationModelView)
                {
                    (panelModel.ParentModelView as ControlStationModelView).OnPropertyChanged("IsWarningMessageRequiredForDimmer");
                    (panelModel.ParentModelView as ControlStationModelView).OnPropertyChanged("IsWarningMessageRequiredForDivaDimmer");
                    (panelModel.ParentModelView as ControlStationModelView).OnPropertyChanged("IsWarningMessageRequiredForDivaDimmerWithPowerPack");
                }
                // If the ancestor returned for ObjectType.Device is a ControlStationModelView, it
                // raises DoesAutoDetectOrLEDLoadTypeExist as well.
                var controlStation = this.GetAncestorObject(ObjectType.Device) as ControlStationModelView;
                if (controlStation != null)
                {
                    controlStation.OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
                }
            }
            base.DomainObject_PropertyChanged(sender, e);
        }

       

        /// <summary>
        /// The zone's domain object decides this against this ZoneControlUI; prevalidateAllRules is
        /// passed through unchanged. IsCompatibleTo below works the same way.
        /// </summary>
        public bool CanAssignZone(ZoneModelView zoneModelView, bool prevalidateAllRules)
        {
            return zoneModelView.Zone.CanAssignZoneControlUI(this.ZoneControlUI, prevalidateAllRules);
        }
        public bool IsCompatibleTo(ZoneModelView zoneModelView)
        {
            return zoneModelView.Zone.IsCompatibleTo(this.ZoneControlUI);
        }
        /// <summary>
        /// Areas are told about the change in activated zones only when the parent device is
        /// activated; an inactive device assigns the zone without telling them.
        /// </summary>
        public void AssignZone(ZoneModelView zoneModelView)
        {
            this.ZoneControlUI.AssignZone(zoneModelView.Zone);
            if (this.IsActivated && this.DeviceModelView != null)
            {
                zoneModelView.AreaModelView.NotifyParentAreasForActivatedZonesChange();
            }
        }

        /// <summary>
        /// Does nothing when no zone is assigned. The zone view is kept in a local before the
        /// unassign, so the area notice and the optional delete still reach the zone that was
        /// assigned.
        /// </summary>
        public void UnassignZone(bool deleteAssignedZone = false)
        {
            if (this.AssignedZone != null)
            {
                ZoneModelView prvAssSwt = this.AssignedZone;
                this.ZoneControlUI.UnassignZone(this.AssignedZone.Zone);
                if (this.IsActivated && this.DeviceModelView != null)
                {
                    prvAssSwt.AreaModelView.NotifyParentAreasForActivatedZonesChange();
                }
                if (deleteAssignedZone)
                {
                    prvAssSwt.DeleteZoneAndAssociatedZonables();
                }
            }
        }

        /// <summary>
        /// Unlike UnassignZone, this always tries to delete and sends no area notice. The delete is
        /// skipped when the zone view already reports IsDeleted.
        /// </summary>
        public void DeleteSwitchLegsAndZone()
        {
            ZoneModelView assignedZone = this.AssignedZone;
            if (assignedZone != null)
            {               
                this.ZoneControlUI.UnassignZone(assignedZone.Zone);

                if (!assignedZone.IsDeleted)
                {
                    assignedZone.DeleteZoneAndAssociatedZonables();
                }
            }           
        }

        /// <summary>
        /// Copies five settings; the two indicator intensities and the remote flag keep their
        /// values on this object.
        /// </summary>
        public void CopyAdvancedSettings(ZoneControlUIModelView source)
        {
            this.SaveAlways = source.SaveAlways;
            this.LocalButtonPresetLevel = source.LocalButtonPresetLevel;
            this.LongFadeToOffPrefadeTime = source.LongFadeToOffPrefadeTime;
            this.PressFadeOffTimeOrRateValue = source.PressFadeOffTimeOrRateValue;
            this.PressFadeOnTimeOrRateValue = source.PressFadeOnTimeOrRateValue;
        }

        /// <summary>
        /// Only ever adds to the area count, and only when a SeeTemp keypad zone already has a zone
        /// assigned.
        /// </summary>
        private void InitializeAssignedSeeTempKeypadCount(ZoneControlUI zoneControlUI)
        {
            if (zoneControlUI.ZoneControlUIInfo.ZoneControlUIType == ZoneControlUIType.SeeTempKeypadZone)
            {
                var areaModelView = this.GetAncestorObject(ObjectType.Area) as AreaModelView;
                if (zoneControlUI.AssignedZone != null)
                {
                    areaModelView.UpdateAssignedSeeTempKeypadsCount(1);
                }
            }
        }

        /// <summary>
        /// Acts for SeeTemp keypad zones only. It adds 1 to the area's count when a zone is now
        /// assigned and subtracts 1 when the zone is cleared. Example: assigning and then
        /// unassigning gives +1 and then -1, so the count ends where it began.
        /// </summary>
        private void UpdateAssignedSeeTempKeypadCount(ZoneControlUI zoneControlUI)
        {
            if (zoneControlUI.ZoneControlUIInfo.ZoneControlUIType == ZoneControlUIType.SeeTempKeypadZone)
            {
                var areaModelView = this.GetAncestorObject(ObjectType.Area) as AreaModelView;
                if (zoneControlUI.AssignedZone != null)
                {
                    areaModelView.UpdateAssignedSeeTempKeypadsCount(1);
                }
                else
                {
                    areaModelView.UpdateAssignedSeeTempKeypadsCount(-1);
                }
            }
        }       
    }
}
