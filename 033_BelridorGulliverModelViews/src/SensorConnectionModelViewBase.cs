/*
 * SensorConnectionModelViewBase wraps a SensorConnection domain object for the screens, as a
 * partial class whose constructor calls InitializeMyself. It works out the number shown for an
 * input from the parent enclosure type. When the runtime Status changes, it refreshes its sensors.
 * When sensor associations change, it keeps its sensor model view list in step, adjusts the
 * enclosure's wireless sensor totals and updates the area's sensor settings. Every change to the
 * sensor list tells the grandparent device group to refresh its power-pack and power-supply
 * properties. AssignSensor and UnassignSensor hand off to the domain object, then refresh the
 * power-supply total and the limit flag.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews;

public partial class SensorConnectionModelViewBase : ProgrammableItemModelViewBase,
    IParentModelViewType<ControlStationDeviceModelView, Belridor.Gulliver.DomainObjects.ControlStationDevice>,
    IParentModelViewType<EnclosureDeviceModelView, Belridor.Gulliver.DomainObjects.EnclosureDevice>,
    IParentModelViewType<ProcessorModelView, Belridor.Gulliver.DomainObjects.Processor>
{
    #region Private Data Members
    private SensorModelViewCollection sensorModelViewCollection;
    private SensorSensorConnectionAssociationModelViewCollection sensorSensorConnectionAssociationModelViewCollection;
    /// <summary>
    /// Makes sure the runtime PropertyChanged handler is attached at most once.
    /// </summary>
    private bool isPropertyChangeHandled;
    #endregion

    /// <summary>
    /// If no runtime object exists yet, nothing is attached and the flag stays false, so a later
    /// call attaches the handler once the runtime object appears.
    /// </summary>
    protected void ActivateRuntime()
    {
        if (!isPropertyChangeHandled && this.DomainObject.RuntimeDomainObject != null)
        {
            this.DomainObject.RuntimeDomainObject.PropertyChanged += DomainObject_PropertyChanged;
            isPropertyChangeHandled = true;
        }
    }

    /// <summary>
    /// Reading this property also attaches the runtime Status listener as a side effect.
    /// </summary>
    public SensorConnectionRuntimeDomainObject SensorConnectionRuntimeDomainObject
    {
        get
        {
            ActivateRuntime();
            return this.SensorConnection.RuntimeDomainObject as SensorConnectionRuntimeDomainObject;
        }
    }
    internal SensorConnection SensorConnection => (SensorConnection)this.DomainObject;

    public SensorConnectionDetailInfo SensorConnectionDetailInfo => this.SensorConnection.SensorConnectionDetailInfo;

    public SensorConnectionInfo SensorConnectionInfo => this.SensorConnectionDetailInfo.SensorConnectionInfo;

    public ushort ComponentNumber => this.SensorConnection.CalculateComponentNumber();

    public uint SensorConnectionNumber => this.SensorConnection.SensorConnectionNumber;

    /// <summary>
    /// gets the display number for the sensor Connection. This display number matches with the display number of SC
    /// </summary>
    public uint SensorConnectionDisplayNumber
    {
        get
        {
            // The raw connection number is the fallback. It is kept when the parent is not an
            // enclosure device, when no sensor is assigned, or when the enclosure type matches no
            // case below.
            uint ssDisplayNumber = this.SensorConnectionNumber;
            if (this.ParentModelView is EnclosureDeviceModelView && this.SensorModelViewCollection.Count > 0)
            {
                switch ((this.ParentModelView as EnclosureDeviceModelView).EnclosureDeviceType)
                {
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSM:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSEig:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DGRP3:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSGRPH84B1S7:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSGRPH84B3S5:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.EmbeddedQSM:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.EmbeddedDGRP3:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.EmbeddedQSGRPH84B1S7:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.EmbeddedQSGRPH84B4S4AUDIOAO:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSGRPH84B4S4AUDIOAO:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSGRPH84B2S6:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSGRPH84CC:
                        {
                            SensorConnectionDetailInfo scDetailInfo = this.SensorConnectionDetailInfo;
                            ssDisplayNumber = RuntimeUtilities.GetSensorComponentNumberForESN(scDetailInfo);
                            break;
                        }
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.EchoQSM:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DGRPgPropluspro15Amp:
                        {
                            SensorConnectionDetailInfo scDetailInfo = this.SensorConnectionDetailInfo;
                            ssDisplayNumber = RuntimeUtilities.GetSensorComponentNumberForESNEco(scDetailInfo);
                            break;
                        }
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSMProPlus15Amp:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.QSMProPlus20Amp:
                        {
                            SensorConnectionDetailInfo scDetailInfo = this.SensorConnectionDetailInfo;
                            ssDisplayNumber = RuntimeUtilities.GetSensorConnectionDiplayNumberForQSM(scDetailInfo);
                            break;
                        }
                    // A link node shows its address on the link, or keeps the raw number if that
                    // address is null. This assumes LinkNodeToCommunicationsMasterDevice is not
                    // null.
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.LinkNode:
                        {
                            uint? addressOnLink = this.DeviceModelView.LinkNodeToCommunicationsMasterDevice.AddressOnLink;
                            if (addressOnLink == null)
                            {
                                break;
                            }

                            ssDisplayNumber = (uint)addressOnLink;
                            break;
                        }
                    // Reserved enclosures always show 0.
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.Reserved:
                        {
                                ssDisplayNumber = 0;
                                break;
                        }
                }
            }

            return ssDisplayNumber;
        }
    }

    /// <summary>
    /// The sensors assigned to the connection, built on first read over its observable assigned sensors.
    /// </summary>
    public SensorModelViewCollection SensorModelViewCollection
    {
        get
        {
            if (this.sensorModelViewCollection == null)
            {
                this.sensorModelViewCollection = new SensorModelViewCollection(this.SensorConnection.ObservableAssignedSensors, this);
                this.sensorModelViewCollection.CollectionChanged += SensorModelViewCollection_CollectionChanged;
            }
            return this.sensorModelViewCollection;
        }
    }

    /// <summary>
    /// Component number 0 shows as 1. The sum is computed as int and cast back, so a component
    /// number of 65535 would wrap to 0.
    /// </summary>
    public ushort SensorConnectionComponentNumberOneBased => (ushort)(this.SensorConnection.CalculateComponentNumber() + 1);
    public uint SensorComponentNumber => this.SensorConnection.CalculateComponentNumber();

    public SensorTypes SensorTypes => this.SensorConnectionDetailInfo.SensorTypes;

    /// <summary>
    /// This is a hard cast, so it throws if the parent is not a DeviceModelViewBase.
    /// </summary>
    public DeviceModelViewBase DeviceModelView => (DeviceModelViewBase)this.ParentModelView;

    /// <summary>
    /// Only Status changes refresh each assigned sensor's status, and that happens before the base
    /// handler runs.
    /// </summary>
    protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "Status")
        {
            foreach (SensorModelView sensorMV in this.SensorModelViewCollection)
            {
                sensorMV.UpdateSensorStatus(false);
            }
        }

        base.DomainObject_PropertyChanged(sender, e);
    }

    /// <summary>
    /// Association changes are handled item by item. For an Add, a wireless sensor under an
    /// enclosure device raises the grandparent EnclosureModelView's assigned count, and its
    /// activated count too if the sensor is active. The cached sensor view is added only if it is
    /// not already listed. The target sensor's area then updates its sensor settings. A Remove
    /// mirrors each of these steps with -1.
    /// </summary>
    public void SensorSensorConnectionAssociation_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        Sensor sensor;
        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                foreach (SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociation in e.NewItems)
                {
                    sensor = sensorSensorConnectionAssociation.Sensor;
                    if (this.ParentModelView is EnclosureDeviceModelView && sensor.IsWirelessSensor())
                    {
                        // This assumes the enclosure device's parent is an EnclosureModelView.
                        var enclosureModelView = this.ParentModelView.ParentModelView as EnclosureModelView;
                        enclosureModelView.UpdateTheNumberOfSensorsAssignedOnQSM(1);
                        if (sensor.IsActivated)
                        {
                            enclosureModelView.UpdateTheNumberOfSensorsActivatedOnQSM(1);
                        }
                    }
                    if (!this.SensorModelViewCollection.Contains(SensorModelView.GetSensorModelViewFromCache(sensor)))
                    {
                        this.SensorModelViewCollection.Add(SensorModelView.GetSensorModelViewFromCache(sensor));
                    }

                    SensorModelView targetSensorMV = sensorSensorConnectionAssociation.ParentModelView as SensorModelView;
                    if(targetSensorMV != null)
                    {
                        AreaModelView targetSensorAreaMV = targetSensorMV.GetAncestorObject(ObjectType.Area) as AreaModelView;
                        targetSensorAreaMV?.UpdateSensorSettingsOnAssign(targetSensorMV);
                    }
                }
                break;

            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                foreach (SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociation in e.OldItems)
                {
                    sensor = sensorSensorConnectionAssociation.Sensor;
                    if ((this.ParentModelView is EnclosureDeviceModelView) && sensor.IsWirelessSensor())
                    {
                        var enclosureModelView = this.ParentModelView.ParentModelView as EnclosureModelView;
                        enclosureModelView.UpdateTheNumberOfSensorsAssignedOnQSM(-1);
                        if (sensor.IsActivated)
                        {
                            enclosureModelView.UpdateTheNumberOfSensorsActivatedOnQSM(-1);
                        }
                    }
                    // The backing field is tested rather than the property, so nothing is removed
                    // when no list has been created.
                    if (this.sensorModelViewCollection is not null)
                    {
                        this.SensorModelViewCollection.Remove(SensorModelView.GetSensorModelViewFromCache(sensor));
                    }

                    SensorModelView targetSensorMV = sensorSensorConnectionAssociation.ParentModelView as SensorModelView;
                    if (targetSensorMV != null)
                    {
                        AreaModelView targetSensorAreaMV = targetSensorMV.GetAncestorObject(ObjectType.Area) as AreaModelView;
                        targetSensorAreaMV?.UpdateSensorSettingsOnUnAssign(targetSensorMV);
                    }
                }
                break;
        }

        // These two notifications fire for every action, including Replace and Reset.
        this.ParentModelView.OnPropertyChanged("WirelessSensorsList");
        this.OnPropertyChanged("IsDoorSensorAssigned");
    }
    /// <summary>
    /// Every change makes the grandparent refresh five power-pack and power-supply properties,
    /// which assumes the grandparent is a DeviceGroupModelViewBase. The code then checks whether
    /// the first added or removed sensor has all the ManualSwitch_SWITCH_CLOSURE flag bits set; if
    /// so, the control station re-evaluates whether a partition sensor is assigned.
    /// </summary>
    public void SensorModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        (this.ParentModelView.ParentModelView as DeviceGroupModelViewBase).OnPropertyChanged("PowerPacksCountForOccupancySensors");
        (this.ParentModelView.ParentModelView as DeviceGroupModelViewBase).OnPropertyChanged("CompatiblePowerPackModelsForOccupancySensors");
        (this.ParentModelView.ParentModelView as DeviceGroupModelViewBase).OnPropertyChanged("SelectedPowerPackModelForOccupancySensors");
        (this.ParentModelView.ParentModelView as DeviceGroupModelViewBase).OnPropertyChanged("PowerSupplyCountForPartitionSensors");
        (this.ParentModelView.ParentModelView as DeviceGroupModelViewBase).OnPropertyChanged("PowerSupplyModelForPartitionSensors");

        if (this.ParentModelView is ControlStationDeviceModelView)
        {
            if ((e.NewItems != null && ((e.NewItems[0] as SensorModelView).SensorInfo.SensorTypes & (SensorTypes.ManualSwitch_SWITCH_CLOSURE)) == (SensorTypes.ManualSwitch_SWITCH_CLOSURE)) ||
                (e.OldItems != null && ((e.OldItems[0] as SensorModelView).SensorInfo.SensorTypes & (SensorTypes.ManualSwitch_SWITCH_CLOSURE)) == (SensorTypes.ManualSwitch_SWITCH_CLOSURE)))
            {
                (this.ParentModelView as ControlStationDeviceModelView).RaiseIsPartitionSensorAssigned();
            }

            // A power pack with a manual switch makes the device group raise AssignedTo on every
            // change to the sensor list.
            if((this.ParentModelView as ControlStationDeviceModelView).ControlStationDeviceInfo.IsPowerPackWithManualSwitch)
            {
                this.ParentModelView.ParentModelView.OnPropertyChanged("AssignedTo");
            }
        }

        // An enclosure device parent is told that its associated sensors changed.
        if(this.ParentModelView is EnclosureDeviceModelView enclosureDeviceMV)
        {
            enclosureDeviceMV.RaisePropertyChangeFiredWhenAssociatedSensorChanged();
        }
    }

    public override bool IsEngravingSupported => this.DeviceModelView.IsEngravingSupported;

    public bool HasSlabSensor => this.SensorConnection.HasSlabSensor;

    public EnclosureDeviceModelView BallastOfSensorConnection
    {
        get
        {
            // The domain parent, when present, is mapped to its cached enclosure device view.
            // Without one, this returns null.
            DomainObjectBase ballast = this.SensorConnection.BelridorParent;
            if (ballast != null)
            {
                return ModelViewCache.GetModelView<EnclosureDeviceModelView>(ballast);
            }

            return null;
        }
    }

    public bool HasAssignMoreSensorLimitExceed => this.SensorConnection.HasAssignMoreSensorLimitExceed;

    public bool IsPhotoCellSensorSupported => this.SensorConnection.IsPhotoCellSensorSupported;

    /// <summary>
    /// Gets the SensorSensorConnectionAssociationModelViewCollection of sensor.
    /// </summary>
    public SensorSensorConnectionAssociationModelViewCollection SensorSensorConnectionAssociationModelViewCollection => this.sensorSensorConnectionAssociationModelViewCollection;
    public bool IsProgrammable => this.SensorConnection.IsProgrammable;

    public SensorConnectionModelViewBase()
    {
        InitializeMyself();
    }

    public void AssignSensor(SensorBaseModelView sensorModelView)
    {
        // getting powersupply before assign
        PowerSupplyOutputModelView targetPowerPackModelView = this.DeviceModelView.PowerSupplyOutputAssignedTo;
        this.SensorConnection.AssignSensor(sensorModelView.SensorBase);
        // The total is refreshed only for the product types checked here, and only when a power
        // supply output is assigned.
        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && targetPowerPackModelView != null)
        {
            //To update the power supply warning on UI
            targetPowerPackModelView.OnPropertyChanged("TotalUsedPowerSupply");
        }
        // Raised every time, so the limit warning is re-evaluated after each assign.
        this.OnPropertyChanged("HasAssignMoreSensorLimitExceed");
    }

    public void UnassignSensor(SensorBaseModelView sensorModelView)
    {
        // Unlike AssignSensor, this reads the assigned power supply output after the domain call.
        this.SensorConnection.UnassignSensor(sensorModelView.SensorBase);
        if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && this.DeviceModelView.PowerSupplyOutputAssignedTo != null)
        {
            //To update the power supply warning on UI
            this.DeviceModelView.PowerSupplyOutputAssignedTo.OnPropertyChanged("TotalUsedPowerSupply");
        }
        this.OnPropertyChanged("HasAssignMoreSensorLimitExceed");
    }

    public virtual void ClearPresetAssignments()
    {
        if(this.ProgrammingModelView != null)
        {
            this.ProgrammingModelView.ClearPresetAssignments();
        }
    }

    /// <summary>
    /// This makes the same domain call as AssignSensor but raises no power-supply or limit
    /// notifications.
    /// </summary>
    public void CreateAssociationWithSensor(SensorModelView sensorToBeAssigned)
    {
        this.SensorConnection.AssignSensor(sensorToBeAssigned.Sensor);
    }

    public void DeleteAssociationWithSensor(SensorSensorConnectionAssociationModelView associatedSensorSensorConnection)
    {
        // This removes one specific association object rather than looking the link up by sensor.
        this.SensorConnection.UnassignSensorSensorConnectionAssociation(associatedSensorSensorConnection.SensorSensorConnectionAssociation);
    }
}
