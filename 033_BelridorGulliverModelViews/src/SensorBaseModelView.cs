/*
 * SensorBaseModelView wraps a SensorBase domain object and exposes its model, color,
 * building-automation id and sensor-kind flags for binding. Writes to the BACNet id go through the
 * BACNetIdManager edit bracket while auto-save is off. Collections of associated model views are
 * built on first read and then cached. When the sensor-to-connection association collection
 * changes, a private handler updates the assigned-sensor and link counts on the sensor and its
 * enclosure, deactivates an activated sensor that loses its enclosure link, and raises the
 * notifications the enclosure screens use. Subclasses fill in these counts and activation details
 * through the virtual hooks, whose base bodies do nothing.
 */
#nullable disable
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Belridor.Gulliver.Engraving;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// The IParentModelViewType declarations list the parent kinds this view can sit under: an area, a
/// control station device, an enclosure device or a third-party device.
/// </summary>
public class SensorBaseModelView : RuntimeDomainObjectModelViewBase, IDeviceProperties, IParentModelViewType<AreaModelView, Belridor.Gulliver.DomainObjects.Area>,
    IParentModelViewType<ControlStationDeviceModelView, Belridor.Gulliver.DomainObjects.ControlStationDevice>, IParentModelViewType<EnclosureDeviceModelView, Belridor.Gulliver.DomainObjects.EnclosureDevice>,
    IParentModelViewType<ThirdPartyDeviceModelView, Belridor.Gulliver.DomainObjects.ThirdPartyDevice>
{
    #region Class Private Data Members
    /// <summary>
    /// Null until the matching property is first read; after that the same instance is returned
    /// each time.
    /// </summary>
    private ShadeGroupSensorAssociationModelViewCollection shadeGroupSensorAssociationModelViewCollection;
    /// <summary>
    /// Stays null unless a subclass reports accessor support; see Accessors.
    /// </summary>
    private IList<InputOutputAccessor> accessors;
    private SensorSensorConnectionAssociationModelViewCollection sensorSensorConnectionAssociationCollection;
    #endregion
    #region Properties

    /// <summary>
    /// This is a hard cast, so every member that reads through it throws InvalidCastException if
    /// the domain object is not a SensorBase.
    /// </summary>
    internal Belridor.Gulliver.DomainObjects.SensorBase SensorBase => (Belridor.Gulliver.DomainObjects.SensorBase)this.DomainObject;

    public bool CanSetAsEmergency => false;

    public virtual string DisplayName => this.SensorBase.DisplayName;

    public uint? BACNetId
    {
        get => this.SensorBase.BACNetId;
        set
        {
            // Null and unchanged values are both ignored, so this setter can never clear the id or
            // raise a notification for a value that did not change.
            if ((BACNetId != value) && (value != null))
            {
                // Auto-save stays off for the whole write, including the manager's EndEdit, and is
                // restored when the using block is disposed.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    // If the manager is already inside an atomic operation, the value is written
                    // directly. Otherwise the write is wrapped in its own BeginEdit/EndEdit pair,
                    // and the finally block closes that pair even when SetProperty throws.
                    if (BACNetIdManager.GetManager().Mode == DomainObjects.Mode.AtomicOperation)
                    {
                        this.SensorBase.SetProperty(nameof(BACNetId), value);
                    }
                    else
                    {
                        try
                        {
                            BACNetIdManager.GetManager().BeginEdit();
                            this.SensorBase.SetProperty(nameof(BACNetId), value);
                        }
                        finally
                        {
                            BACNetIdManager.GetManager().EndEdit();
                        }
                    }
                }
                // This is raised after auto-save is turned back on, and only when a new non-null
                // value was written.
                OnPropertyChanged(nameof(BACNetId));
            }
        }
    }

    public bool HasBACNetId
    {
        get => this.SensorBase.HasBACNetId;
        set
        {
            if (this.HasBACNetId != value)
            {
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    // Only turning the flag on goes through the manager's edit bracket; turning it
                    // off is written directly.
                    if (value == true)
                    {
                        if (BACNetIdManager.GetManager().Mode == DomainObjects.Mode.AtomicOperation)
                        {
                            this.SensorBase.SetProperty(nameof(HasBACNetId), value);
                        }
                        else
                        {
                            try
                            {
                                BACNetIdManager.GetManager().BeginEdit();
                                this.SensorBase.SetProperty(nameof(HasBACNetId), value);
                            }
                            finally
                            {
                                BACNetIdManager.GetManager().EndEdit();
                            }
                        }
                    }
                    else
                    {
                        this.SensorBase.SetProperty(nameof(HasBACNetId), value);
                    }
                }
                OnPropertyChanged(nameof(HasBACNetId));
            }
        }
    }

    public string Description => this.ModelInfo.Description;

    /// <summary>
    /// Each read converts the catalog image again, so a new ImageSource is built on every get.
    /// </summary>
    public System.Windows.Media.ImageSource Image => Belridor.Gulliver.Infrastructure.Utilities.ConversionUtilities.ConvertDrawingImageToMediaImage(this.ModelInfo.GetImage(Belridor.Gulliver.InfoObjects.ModelInfo.ImageType.CatalogSensor));

    public ModelInfo ModelInfo
    {
        get => this.SensorBase.ModelInfo;
        set
        {
            if (this.SensorBase.ModelInfo != value)
            {
                // The change goes through ChangeSensorModelInfo rather than a plain property
                // assignment, and only when the value differs.
                this.SensorBase.ChangeSensorModelInfo(value);
            }
        }
    }

    public virtual string BelridorModelNumber => this.ModelInfo.GetFullBelridorModelNumber();

    public int CustomSortOrder
    {
        get => this.SensorBase.CustomSortOrder;

        // Only code in this assembly can change the sort order.
        internal set => this.SensorBase.CustomSortOrder = value;
    }

    public ShadeGroupSensorAssociationModelViewCollection ShadeGroupSensorAssociationModelViewCollection
    {
        get
        {
            if (this.shadeGroupSensorAssociationModelViewCollection == null)
            {
                this.shadeGroupSensorAssociationModelViewCollection = new ShadeGroupSensorAssociationModelViewCollection(this.SensorBase.ObservableAssignedShadeGroupSensorAssociations, this);
            }

            return this.shadeGroupSensorAssociationModelViewCollection;
        }
    }

    /// <summary>
    /// This is null when no Area ancestor exists or when that ancestor is not an AreaModelView.
    /// </summary>
    public AreaModelView AreaModelView => this.GetAncestorObject(ObjectType.Area) as AreaModelView;

    public DevicePropertiesHelper PropertiesModelView { get; internal set; }

    public SensorTypes SensorTypes => this.SensorBase.SensorTypes;

    public bool IsTemperatureSensor => this.SensorTypes.IsTemperatureSensor();
    public bool IsSupplyAirTemperatureSensor => this.SensorBase.IsSupplyAirTemperatureSensor;

    public ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups => this.SensorBase.AvailableColorGroups;

    public ReadOnlyCollection<ColorInfo> AvailableColors => this.SensorBase.AvailableColors;

    public ColorInfo ColorInfo
    {
        get => this.SensorBase.ColorInfo;
        set
        {
            if (this.SensorBase.ColorInfo != value)
            {
                this.SensorBase.ColorInfo = value;
            }
        }
    }

    public bool IsRelay => this.SensorBase.IsRelay;

    public bool IsShadowSensorAssignedOnQSLink => this.SensorBase.IsShadowSensorAssignedOnQSLink;

    public bool IsDaylightSensor => this.SensorBase.IsDaylightSensor;

    public virtual bool IsDaylightSensorNotParticipatingInDaylighting => this.SensorBase.IsDaylightSensorNotParticipatingInDaylighting;

    public bool IsOccVacSensor => this.SensorBase.IsOccVacSensor;

    /// <summary>
    /// This assumes the domain object is a Sensor; the as-cast gives null for any other SensorBase
    /// type.
    /// </summary>
    public bool IsInFixtureSensor => (this.DomainObject as Belridor.Gulliver.DomainObjects.Sensor).IsInFixtureSensor();

    public bool IsDisabledInFixtureSensor => (this.DomainObject as Belridor.Gulliver.DomainObjects.Sensor).IsDisabledInFixtureSensor;

    public bool IsOutdoorPhotoCellSensor => this.SensorBase.IsOutdoorPhotoCellSensor;

    public bool IsMyRoomDoorSensor => this.SensorBase.IsMyRoomDoorSensor;

    public bool IsThirdPartyOccSensor => this.SensorBase.IsThirdPartyOccSensor;

    public IList<InputOutputAccessor> Accessors
    {
        get
        {
            // The list is built once, and only when the subclass's DoesSensorSupportAccessors
            // returns true. Without that override, every read returns null and nothing is cached.
            if (this.accessors == null && this.DoesSensorSupportAccessors())
            {
                this.accessors = new List<InputOutputAccessor>();

                InputOutputAccessor accessor = new ShadeGroupOutputAccessor(this, InputOutputOptionType.ShadeGroupOutput);
                this.accessors.Add(accessor);

                // The first read also sets a default selection: the single ShadeGroupOutput
                // accessor.
                this.SelectedAccessor = this.accessors[0];
            }

            return this.accessors;
        }
    }

    public InputOutputAccessor SelectedAccessor { get; set; }
    public virtual bool IsSensorConnectionAssigned => false;

    public virtual string AssignedTo => String.Empty;

    /// <summary>
    /// The base returns null. The Remove branch of the association handler calls Any() on this
    /// value, so a subclass that reaches that branch must return a sequence here.
    /// </summary>
    public virtual IEnumerable<DeviceSensorAssociationModelView> DeviceSensorAssociationModelView => null;

    #endregion


    #region Virtual Methods
    public virtual bool IsProgrammableDevice => false;

    public virtual bool IsQSInfraredEyeSensor =>  this.SensorBase.IsQSInfraredEyeSensor;
    /// <summary>
    /// The base returns false, so Accessors stays null unless a subclass overrides this.
    /// </summary>
    public virtual bool DoesSensorSupportAccessors() { return false; }
    public virtual bool IsSensorTypeSupported() { return false; }
    #endregion

    public SensorEventHandlerModelView SensorEventHandlerModelView { get; private set; }

    public override string WhereProgrammedDisplayString()
    {
        string WhereProgrammedString = base.WhereProgrammedDisplayString();
        // A localized note in parentheses is appended only when an event handler exists and is
        // programmed as an advanced conditional.
        if(this.SensorEventHandlerModelView != null && this.SensorEventHandlerModelView.IsProgrammingAdvancedConditional)
        {
            WhereProgrammedString += $" ({BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ASensorIfConfigureAsAdvancedConditionalTriggerString)})";                
        }

        return WhereProgrammedString;
    }
    
    /// <summary>
    /// Gets the assigned child sensor's SensorSensorConnectionAssociationModelViewCollection.
    /// </summary>
    public SensorSensorConnectionAssociationModelViewCollection SensorSensorConnectionAssociationCollection
    {
        get
        {
            if (this.sensorSensorConnectionAssociationCollection == null)
            {
                this.sensorSensorConnectionAssociationCollection = new SensorSensorConnectionAssociationModelViewCollection(this.SensorBase.ObservableChildSensorSensorConnectionAssociation, this);
            }

            return this.sensorSensorConnectionAssociationCollection;
        }
    }
    /// <summary>
    /// Chooses which view receives AssignedTo. A parent sensor is notified directly. A device
    /// parent passes it up to that device's own parent. Otherwise this view raises it on itself.
    /// </summary>
    protected void RaiseAssignedToPropertyChange()
    {
        if(this.ParentModelView is SensorBaseModelView)
        {
            this.ParentModelView.OnPropertyChanged("AssignedTo");
        }
        else if(this.ParentModelView is DeviceModelViewBase)
        {
            this.ParentModelView.ParentModelView.OnPropertyChanged("AssignedTo");
        }
        else
        {
            OnPropertyChanged("AssignedTo");
        }
    }
    
    protected virtual void UpdateAssignedSensorCount(int count)
    {
        //virtual will be over ridden by child class
    }
    protected virtual void UpdateLinkAssignableItemsCount(int count)
    {
        //virtual will be over ridden by child class
    }
    /// <summary>
    /// This acts only when the enclosure device has a controlling processor. It then assumes the
    /// device's parent is an EnclosureModelView.
    /// </summary>
    private static void UpdateSensorAssignedCountForEnclosure(EnclosureDeviceModelView enclosureDeviceMV, int count)
    {
        if (enclosureDeviceMV.ControllingProcessor != null)
        {
            (enclosureDeviceMV.ParentModelView as EnclosureModelView).UpdateTheNumberOfSensorsAssignedOnQSM(count);
        }
    }
    public virtual bool IsActivated => false;
    public virtual DomainObjects.SerialNumberState SerialNumberState
    {
        get => DomainObjects.SerialNumberState.Unknown;
        protected set
        {
            //virtual will be over ridden by child class
        }
    }
    public virtual void DeactivateDevice(EnclosureDeviceModelView enclosureDeviceMV)
    { }
    /// <summary>
    /// Every change raises the collection and AssignedTo notifications. Only Add and Remove adjust
    /// counts, and each looks only at the first changed item. Any other action leaves
    /// enclosureDeviceMV null, so the enclosure notifications at the end are skipped.
    /// </summary>
    private void SensorSensorConnectoionAssociationModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged("SensorSensorConnectionAssociationCollection");

        RaiseAssignedToPropertyChange();

        EnclosureDeviceModelView enclosureDeviceMV = null;
        SensorSensorConnectionAssociationModelView sensorSensorConnectionAssociationMV = null;

        switch (e.Action)
        {
            case System.Collections.Specialized.NotifyCollectionChangedAction.Add:

                sensorSensorConnectionAssociationMV = e.NewItems[0] as SensorSensorConnectionAssociationModelView;
                if (sensorSensorConnectionAssociationMV != null)
                {
                    // The association's grandparent is checked; the count goes up only when that
                    // grandparent is an enclosure device.
                    enclosureDeviceMV = sensorSensorConnectionAssociationMV.ParentModelView.ParentModelView as EnclosureDeviceModelView;

                    if (enclosureDeviceMV != null)
                    {
                        UpdateSensorAssignedCountForEnclosure(enclosureDeviceMV, 1);
                    }
                }

                break;

            case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:

                // Only a link to a sensor connection on another device can lower the sensor's own
                // counts.
                if (!(e.OldItems[0] as SensorSensorConnectionAssociationModelView).IsSensorOfSameDeviceAsSensorConnection)
                {
                    // The counts change only when no cross-device association remains and there is
                    // no device association. For example, if the sensor had one cross-device link
                    // and it is removed, none remain: the assigned count drops by 1 and the
                    // link-assignable count rises by 1.
                    if (!SensorSensorConnectionAssociationCollection.Where(ssca => !ssca.IsSensorOfSameDeviceAsSensorConnection).Any() && !this.DeviceSensorAssociationModelView.Any())
                    {
                        UpdateAssignedSensorCount(-1);
                        UpdateLinkAssignableItemsCount(1);
                    }
                }
                

                enclosureDeviceMV = (e.OldItems[0] as SensorSensorConnectionAssociationModelView).ParentModelView.ParentModelView as EnclosureDeviceModelView;
                if (enclosureDeviceMV != null)
                {
                    UpdateSensorAssignedCountForEnclosure(enclosureDeviceMV, -1);

                    // Losing an enclosure link deactivates an activated sensor, and the enclosure
                    // is then told its activation status changed.
                    if (this.IsActivated)
                    {
                        this.DeactivateDevice(enclosureDeviceMV);
                        enclosureDeviceMV.RaisePropertyChangeFiredWhenSensorActivationStatusIsChanged();
                    }
                }
                break;
        }

        // This is reached only when the first changed item sat under an enclosure device.
        if(enclosureDeviceMV != null)
        {
            enclosureDeviceMV.OnPropertyChanged("WirelessSensorsList");
            enclosureDeviceMV.RaisePropertyChangeFiredWhenSensorCollectionAssignedOnQSMIsChanged();
        }
    }

    internal virtual void UpdateAssignedDeviceCount(EnclosureDeviceModelView enclosureDeviceMV, int count)
    {
        //virtual will be over ridden by child class
    }
    internal virtual void UpdateActivatedDeviceCountOnInitialize(EnclosureDeviceModelView enclosureDeviceMV)
    {
        //virtual will be over ridden by child class
    }
}
