/*
 * Exposes a device group's devices and derived lists to the UI, building most of them lazily from
 * DeviceModelViewCollection. That collection comes from the virtual LoadDeviceModelViewCollection,
 * and every device-based property reads it through the getter. The link-assignable, programmable,
 * addressable and button-group lists are cached on first read and stay valid only through later
 * maintenance. DeviceModelViewCollection_CollectionChanged keeps the link-assignable and
 * programmable lists sorted by device Index, drops the addressable caches, and asks the project to
 * recalculate its flags. The power-supply properties walk each device's sensor connections to the
 * enclosure devices whose outputs power occupancy or partition sensors. Derived group types
 * override the virtual defaults, accessor creation, and the device add and move operations.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections;
using System.Collections.Specialized;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ModelViews
{
    public class DeviceGroupModelViewBase : ExtendedRuntimeDomainObjectModelViewBase, IProgrammableGroup
    {
        /// <summary>
        /// If the export service imports DeviceGroupModelViewBase object, we can 
        /// later link back to original ones at PostImportActivities method of export service (FeatureXMLImport)
        /// </summary>
        protected DeviceModelViewCollection deviceModelViewCollection;
        /// <summary>
        /// Cached result of GetAddressableDevices. Null means it is not built yet;
        /// ResetAddressableDevices sets it back to null so the next read rebuilds it.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> addressableDevices;
        /// <summary>
        /// Cached result of GetAddressableRepeaters, built and cleared together with
        /// addressableDevices.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> addressableRepeaters;
        /// <summary>
        /// Id passed to StandAloneQSTemplateButtonGroupInfo.Fetch when
        /// IsPartitionButtonGroupInfoSelected compares the first button group's template.
        /// </summary>
        private const int PartitionButtonGroupInfoId = 70;
        /// <summary>
        /// Column button groups of all devices, built on first read of AllButtonGroupCollection. It
        /// is rebuilt in place by RemoveAndResetGroups and discarded by
        /// UpdateAllButtonGroupCollection.
        /// </summary>
        private ObservableCollection<ModelViewBase> allButtonGroupCollection;
        /// <summary>
        /// Built once from the current devices. After that,
        /// DeviceModelViewCollection_CollectionChanged keeps it in step, sorted by device Index.
        /// </summary>
        private ObservableCollection<DeviceModelViewBase> linkAssignableDeviceModelViewCollection;
        /// <summary>
        /// Backing store for accessors. UpdateAccessors sets it to null before calling
        /// CreateAccessors, so the derived implementation rebuilds it.
        /// </summary>
        protected IList<InputOutputAccessor> accessors;

        /// <summary>
        /// Returns the wrapped domain object unchanged. The members below cast it to IFinishedGood,
        /// so a group whose domain object does not implement that interface throws
        /// InvalidCastException on those reads.
        /// </summary>
        internal DomainObjectBase DeviceGroup
        {
            get
            {
                return DomainObject;
            }
        }

        public string BelridorModelNumber
        {
            get
            {
                return ((IFinishedGood)DeviceGroup).BelridorModelNumber;
            }
        }

        /// <summary>
        /// Reads and writes go straight through to the domain object, with no change notification
        /// raised here.
        /// </summary>
        public ColorInfo ColorInfo
        {
            get
            {
                return ((IFinishedGood)DeviceGroup).ColorInfo;
            }
            set
            {
                ((IFinishedGood)DeviceGroup).ColorInfo = value;
            }
        }

        /// <summary>
        /// In the base class these virtual members return neutral values: false, null, zero, an
        /// empty string or FaceplateSystem.None. Group types with faceplates, PoE or accessors
        /// override them.
        /// </summary>
        public virtual bool DoesAutoDetectOrLEDLoadTypeExist
        {
            get
            {
                return false;
            }
        }


        public virtual FaceplateInfo FaceplateModelInfo
        {
            get
            {
                return null;
            }
        }

        public virtual Uri Icon { get { return null; } }

        public virtual bool HasFaceplate
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsValidFaceplate
        {
            get
            {
                return false;
            }
        }

        public virtual double FaceplatePrice
        {
            get
            {
                return 0;
            }
        }

        public virtual string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual FaceplateSystemInfo FaceplateSystemInfo
        {
            get
            {
                return null;
            }
        }

        public virtual IEnumerable<IPoEPortConnectableModelView> PoEConnectableModelViews
        {
            get { return null; }
        }

        public virtual IEnumerable<PoEPortModelView> AllChildPoEPortModelViewCollection
        {
            get { return null; }
        }
        public virtual FaceplateSystem FaceplateSystem
        {
            get
            {
                return FaceplateSystem.None;
            }
        }

        public virtual FaceplateSystemInfo FaceplateSystemInfoFromColorGroup
        {
            get
            {
                return null;
            }
        }

        public virtual IList<InputOutputAccessor> Accessors
        {
            get { return null; }
        }
        /// <summary>
        /// Returns a new empty list on every read, so callers never get null from the base
        /// implementation.
        /// </summary>
        public virtual IEnumerable<PoEPortModelView> AvailablePoEPorts { get { return new List<PoEPortModelView>();} }

        /// <summary>
        /// This method lazily calls an internal method whhich loads þDeviceModelViewCollection onece.
        /// </summary>
        public DeviceModelViewCollection DeviceModelViewCollection
        {
            get
            {
                // Runs on every read. Each access therefore costs whatever the override of
                // LoadDeviceModelViewCollection does before returning the backing field.
                LoadDeviceModelViewCollection();
                return deviceModelViewCollection;
            }
        }

        /// <summary>
        /// True only for a control station group with at least one device where every programmable
        /// device is a dimmer with a default button or a Dart dimmer or switch. Non-programmable
        /// devices are ignored. For example, a keypad that is not programmable plus one
        /// default-button dimmer gives true. Any other programmable device gives false.
        /// </summary>
        public bool HasOnlyUnprogrammedDimmer
        {
            get
            {
                if (DeviceModelViewCollection.Count > 0 && this is ControlStationModelView)
                {
                    foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                    {
                        if (deviceModelView.IsProgrammableDevice)
                        {
                            // The `== true` comparison turns a null ModelInfo or
                            // ControlStationDeviceInfo into false, so such a device falls through
                            // and makes the result false.
                            if (deviceModelView is ControlStationDeviceModelView csdmv &&
                                (csdmv.ControlStationDevice.IsDimmerWithDefaultButton ||
                                csdmv.ControlStationDevice.ModelInfo?.ControlStationDeviceInfo?.ControlStationDeviceType.IsDartDimmerOrSwitch() == true))
                            {
                                continue;
                            }
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// An empty group returns false. Otherwise every device must allow PoE assignment, and the
        /// first device that does not ends the loop with false.
        /// </summary>
        public virtual bool CanAssignOnPoE
        {
            get
            {
                if (this.DeviceModelViewCollection.Count > 0)
                {
                    foreach (var device in this.DeviceModelViewCollection)
                    {
                        if (!device.CanAssignOnPoE)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool DeviceGroupHasOneDevice
        {
            get
            {
                return this.DeviceModelViewCollection != null && this.DeviceModelViewCollection.Count == 1;
            }
        }

        public bool CanDelete
        {
            get
            {
                return CheckCanDelete();
            }
        }

        public bool HasHvacController
        {
            get
            {
                //HVAC controllers only have a single device in them. So HasHvacController will be always returns false when device count is 0 or >1
                if (this.DeviceGroupHasOneDevice && this.deviceModelViewCollection[0].IsThermostat)
                {
                    return true;
                }

                return false;
            }
        }


        /// <summary>
        /// Dependency property behind IsEnabled, defaulting to true, so a new group is enabled
        /// until it is set otherwise.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
           DependencyProperty.Register("IsEnabled", typeof(bool), typeof(DeviceGroupModelViewBase),
           new UIPropertyMetadata(true));

        public bool HasRFMotionSensors
        {
            get
            {
                return CheckHasRFMotionSensors();
            }
        }

        /// <summary>
        /// Stops at the first activated device. An empty group returns false.
        /// </summary>
        public bool HasActivatedDevices
        {
            get
            {
                foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                {
                    if (deviceModelView.IsActivated)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool HasAddressableDevices
        {
            get
            {
                // Builds the AddressableDevices cache on first use. After any change to the device
                // collection it is rebuilt, because the change handler clears the cache.
                return AddressableDevices.Count > 0;
            }
        }

        public ObservableCollection<DeviceModelViewBase> AddressableDevices
        {
            get
            {
                if (addressableDevices == null)
                {
                    addressableDevices = GetAddressableDevices();
                }
                return addressableDevices;
            }
        }

        public ObservableCollection<DeviceModelViewBase> AddressableRepeaters
        {
            get
            {
                if (addressableRepeaters == null)
                {
                    addressableRepeaters = GetAddressableRepeaters();
                }
                return addressableRepeaters;
            }
        }

        public bool HasConfigurableProperties
        {
            get
            {
                foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                {
                    if (deviceModelView.HasConfigurableProperties)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public ImageSource Image
        {
            get
            {

                // Returns null when there is no faceplate model. Otherwise it converts the model's
                // faceplate-section drawing into a WPF ImageSource.
                if (FaceplateModelInfo != null)
                {
                    return ConversionUtilities.ConvertDrawingImageToMediaImage(FaceplateModelInfo.ModelInfo.GetImage(ImageType.FaceplateSection));
                }
                return null;
            }
        }

        /// <summary>
        /// Collection of all devices that can be assigned to a link
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> LinkAssignableDeviceModelViewCollection
        {
            get
            {
                if (linkAssignableDeviceModelViewCollection == null)
                {
                    // The field is assigned before the loop and then filled. The change handler
                    // adds to this same instance, so bindings keep working.
                    linkAssignableDeviceModelViewCollection = new ObservableCollection<DeviceModelViewBase>();
                    //Doing a simple foreach loop without LINQ so if the current collection is enumerated it does not throw
                    //an enumeration changed exception
                    foreach (DeviceModelViewBase device in DeviceModelViewCollection)
                    {
                        if (device.CanBeAssignedToLink)
                        {
                            linkAssignableDeviceModelViewCollection.Add(device);
                        }
                    }
                }
                return linkAssignableDeviceModelViewCollection;
            }
        }

        /// <summary>
        /// Collection of ButtonGroups that exist in the DeviceGroup
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.Qsne, ProductType.Qswm, ProductType.Canvas })]
        public ObservableCollection<ModelViewBase> AllButtonGroupCollection
        {
            get
            {
                if (allButtonGroupCollection == null)
                {
                    // The field must be assigned before the loop. AddButtonGroupForDeviceModelView
                    // reads AllButtonGroupCollection, and with the field still null that read
                    // would start another build inside this one.
                    allButtonGroupCollection = new ObservableCollection<ModelViewBase>();
                    if (DeviceModelViewCollection.Count > 0)
                    {
                        foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                        {
                            AddButtonGroupForDeviceModelView(deviceModelView);
                        }
                    }
                }
                return allButtonGroupCollection;
            }
        }

        public bool IsPartitionButtonGroupInfoSelected
        {
            get
            {
                // Looks only at the first button group of the first device. An empty group, or a
                // first device without button groups, gives false before Fetch is reached.
                return DeviceModelViewCollection.Count > 0 && DeviceModelViewCollection[0].ChildButtonGroupModelViewCollection.Count > 0 &&
                                DeviceModelViewCollection[0].ChildButtonGroupModelViewCollection[0].StandAloneQSTemplateButtonGroupInfo == StandAloneQSTemplateButtonGroupInfo.Fetch((uint)PartitionButtonGroupInfoId);
            }   
        }

        /// <summary>
        /// For each device, counts the distinct parent model views of the power supply outputs that
        /// feed its occupancy sensors, then sums the per-device counts. Example: a device with
        /// three occupancy sensors, two on outputs of one enclosure device and one on another, adds
        /// 2. Sensors with no assigned output are skipped.
        /// </summary>
        public int PowerPacksCountForOccupancySensors
        {
            get
            {
                int count = 0;
                foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                {
                    //Select distinct here so as to handle count when one of the sensor is lptype=default and the other one is set to Switched etc
                    count += deviceModelView.SensorConnectionModelViewCollection.SelectMany(sc => sc.SensorModelViewCollection)
                                                                                .Where(sensor => ((sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
                                                                                                  && sensor.PowerSupplyOutputAssignedTo != null)
                                                                                .Select(sensor => sensor.PowerSupplyOutputAssignedTo.ParentModelView)
                                                                                .Distinct().Count();
                }
                return count;
            }
        }

        public IList<ModelInfo> CompatiblePowerPackModelsForOccupancySensors
        {
            get
            {
                IList<ModelInfo> modelInfoCollection = new List<ModelInfo>();
                // Uses only the first sensor of each connection. It takes the first connection
                // across all devices whose first sensor is an occupancy sensor with an assigned
                // power supply output.
                var sensorConnection = this.DeviceModelViewCollection.SelectMany(device => device.SensorConnectionModelViewCollection)
                                                                     .FirstOrDefault(sc => sc.SensorModelViewCollection.Count > 0 && sc.SensorModelViewCollection[0].PowerSupplyOutputAssignedTo != null &&
                                                                                           ((sc.SensorModelViewCollection[0].SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy));
                if (sensorConnection != null)
                {
                    // The compatible models come from that single sensor's
                    // LocationCompatiblePowerSupply. When no such connection exists, the list
                    // starts empty.
                    modelInfoCollection = sensorConnection.SensorModelViewCollection[0].LocationCompatiblePowerSupply();    
                }
                //If a compatible ModelInfo is not found but some device is in the collection then we should display the current power pack of atleast that device as the data must be inconsistent.
                if (SelectedPowerPackModelForOccupancySensors != null && !modelInfoCollection.Contains(SelectedPowerPackModelForOccupancySensors))
                {
                    modelInfoCollection.Add(SelectedPowerPackModelForOccupancySensors);
                }
                return modelInfoCollection;
            }
        }

        /// <summary>
        /// The getter returns the model of the enclosure device powering the first qualifying
        /// sensor, searching devices in order, or null when none qualifies. Like the other
        /// properties, this check tests only that the Occupancy flag is set.
        /// </summary>
        public ModelInfo SelectedPowerPackModelForOccupancySensors
        {
            get
            {
                ModelInfo selectedModelInfo = null;
                foreach(var deviceModelView in DeviceModelViewCollection)
                {
                    var connection = deviceModelView.SensorConnectionModelViewCollection.FirstOrDefault(sensorConnection => sensorConnection.SensorModelViewCollection.Count > 0 &&
                                                                                       sensorConnection.SensorModelViewCollection[0].PowerSupplyOutputAssignedTo != null &&
                                                                                       ((sensorConnection.SensorModelViewCollection[0].SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy));
                    if (connection != null)
                    {
                        selectedModelInfo = ((EnclosureDeviceModelView)connection.SensorModelViewCollection[0].PowerSupplyOutputAssignedTo.ParentModelView).ModelInfo;
                        break;
                    }
                }
                
                return selectedModelInfo;
            }
            set
            {
                // A null value is ignored. Any other model is applied to every enclosure device
                // that currently powers an occupancy sensor in this group.
                if(value != null)
                {
                    ChangeAssignedPowerPackSupplyOfDevice(value);
                }
            }
        }

        /// <summary>
        /// Unlike the occupancy count, the enclosure devices are gathered across all devices and
        /// made distinct once more before counting. An enclosure device shared by two devices
        /// therefore counts once.
        /// </summary>
        public int PowerSupplyCountForPartitionSensors
        {
            get
            {
                List<EnclosureDeviceModelView> enclosureDeviceModelViews = new List<EnclosureDeviceModelView>();
                foreach (var device in DeviceModelViewCollection)
                {
                    enclosureDeviceModelViews.AddRange(device.SensorConnectionModelViewCollection.SelectMany(sc => sc.SensorModelViewCollection)
                                                                                      .Where(sensor => ((sensor.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition) && sensor.PowerSupplyOutputAssignedTo != null)
                                                                                      .Select(sensor => (EnclosureDeviceModelView)sensor.PowerSupplyOutputAssignedTo.ParentModelView).Distinct().ToList());
                }
                return enclosureDeviceModelViews.Distinct().Count();
            }
        }

        /// <summary>
        /// Returns the model number of the power supply device behind the first partition sensor
        /// found, checking only the first sensor of each connection. Returns null when no partition
        /// sensor has an assigned output.
        /// </summary>
        public string PowerSupplyModelForPartitionSensors
        {
            get
            {
                string modelInfoNumber = null;
                var sensorConnection = DeviceModelViewCollection.SelectMany(device => device.SensorConnectionModelViewCollection)
                                                                     .FirstOrDefault(sc => sc.SensorModelViewCollection.Count > 0 && sc.SensorModelViewCollection[0].PowerSupplyOutputAssignedTo != null
                                                                                          && ((sc.SensorModelViewCollection[0].SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition));
                if (sensorConnection != null)
                {
                    modelInfoNumber = sensorConnection.SensorModelViewCollection[0].PowerSupplyOutputAssignedTo.PowerSupplyDevice.BelridorModelNumber;
                }
                return modelInfoNumber;
            }
        }


        private int selectedInputOutputOptionTabIndex;

        /// <summary>
        /// <see cref="SelectedInputOutputOptionTabIndex"/>
        /// </summary>
        public int SelectedInputOutputOptionTabIndex
        {
            get
            {
                return selectedInputOutputOptionTabIndex;
            }
            // Stores the value and raises the change notification asynchronously at Render
            // priority. No equality check is made, so every assignment notifies.
            set
            {
                selectedInputOutputOptionTabIndex = value;
                RaisePropertyChangedEventAsync(nameof(SelectedInputOutputOptionTabIndex), System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// <see cref="IsEnabled"/>
        /// </summary>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Parameter less constructor should only be used to get type information.
        /// </summary>
        public DeviceGroupModelViewBase()
        {
            if (GetType() == typeof(DeviceGroupModelViewBase))
            {
                throw new InvalidOperationException("Base classes cannot be instantiated.");
            }
        }

        public DeviceGroupModelViewBase(DomainObjectBase domainObject)
        {
            if (GetType() == typeof(DeviceGroupModelViewBase))
            {
                throw new InvalidOperationException("Base classes cannot be instantiated.");
            }
            // Runs only after the same guard, so the domain object is never initialized on a bare
            // base instance.
            Initialize(domainObject);
        }

        /// <summary>
        /// Called to create the DeviceCollection at DeviceGroupModelViewBase.
        /// This is to delay loading of devices - otherwise the DomainModelView creation took too long.
        /// </summary>
        internal virtual void LoadDeviceModelViewCollection()
        {
        }

        /// <summary>
        /// Adds a new device with specified ModelInfo. Based onthe modelInfo the correct
        /// derived type of DeviceModelView will be created
        /// </summary>
        /// <param name="modelInfo">ModelInfo based on which DeviceModelView object will be created</param>
        /// <returns>Newly created DeviceModelView</returns>
        public virtual DeviceModelViewBase AddNewDevice(ModelInfo modelInfo, int index)
        {
            return null;
        }

        /// <summary>
        /// Adds a new device with specified ModelInfo. Based onthe modelInfo the correct
        /// derived type of DeviceModelView will be created. This device will be added in place
        /// on the predicted device.
        /// </summary>
        /// <param name="modelInfo">ModelInfo based on which DeviceModelView object will be created</param>
        /// <param name="index">Index will not be used</param>
        public virtual void AddNewDeviceInPredictiveMode(ModelInfo modelInfo, int index)
        {
        }

        /// <summary>
        /// This method will be used by the drag drop operation of Device List
        /// </summary>
        /// <param name="modelInfo"></param>
        public virtual DeviceModelViewBase AddNewDevice(ModelInfo modelInfo)
        {
            return null;
        }

        /// <summary>
        /// Moves a device group device around
        /// </summary>
        /// <param name="deviceModelView"></param>
        public virtual DeviceModelViewBase MoveDevice(DeviceModelViewBase deviceModelView)
        {
            return null;
        }

        /// <summary>
        /// The index and sibling overloads also return null here. Derived groups decide the
        /// placement and return the moved device.
        /// </summary>
        public virtual DeviceModelViewBase MoveDevice(int index, DeviceModelViewBase deviceModelView)
        {
            return null;
        }

        public virtual DeviceModelViewBase MoveDevice(DeviceModelViewBase childToMove, DeviceModelViewBase sibling, bool moveBefore)
        {
            return null;
        }

        /// <summary>
        /// Empty in the base class. UpdateAccessors calls it after clearing the accessors field, so
        /// an override here builds the replacement accessors.
        /// </summary>
        protected virtual void CreateAccessors()
        {

        }

        /// <summary>
        /// Sums each device's AssignedLinkLoadCount. An empty group gives 0.
        /// </summary>
        public int AssignedLinkLoadCount
        {
            get
            {
                int count = 0;
                foreach (DeviceModelViewBase device in DeviceModelViewCollection)
                {
                    count += device.AssignedLinkLoadCount;
                }
                return count;
            }
        }

        public void SetIsEnabledToTrueForDevices()
        {
            foreach (DeviceModelViewBase device in DeviceModelViewCollection)
            {
                device.IsEnabled = true;
            }
        }

        /// <summary>
        /// Deletion is refused only when the group holds a main repeater. In that case the first
        /// processor system must have at least two processors, and the parent area's associated
        /// areas must hold no devices. Example: a main-repeater group with two processors and
        /// associated areas without devices gives true, while with one processor it gives false.
        /// </summary>
        private bool CheckCanDelete()
        {
            bool containsRepeater = false;
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.IsMainRepeater)
                {
                    containsRepeater = true;
                    break;
                }
            }

            //if the DG doesn't contain a repeater, it's fine
            if (!containsRepeater) //main repeater
            {
                return true;
            }

            //if the system contains more than one repeater it's fine...
            if (DomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection.Count < 2)
            {
                return false;
            }

            //if this repeater lives in an area whose child/parent areas have devices, it cannot be deleted
            if (AreaModelView.AssociatedAreasHaveDevices())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Virtual so derived groups can change the rule. The base version returns true as soon as
        /// any device is programmable.
        /// </summary>
        protected virtual bool CheckHasProgrammableDevices()
        {
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.IsProgrammableDevice)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true if it has RF Motion Sensors.
        /// </summary>
        /// <returns></returns>
        private bool CheckHasRFMotionSensors()
        {
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.IsOccupancySensor ||
                    deviceModelView.IsVacancySensor)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds each device at most once, thanks to the break. A homeowner keypad is included
        /// whatever its class, but only when at least one class is passed, because the check runs
        /// inside the class loop. Calling with no arguments returns an empty collection.
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> GetItemsFromDeviceCollection(params DeviceClass[] deviceClassTypes)
        {
            ObservableCollection<DeviceModelViewBase> filteredDeviceCollection = new ObservableCollection<DeviceModelViewBase>();
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                foreach (DeviceClass deviceClassType in deviceClassTypes)
                {
                    if ((deviceModelView.DeviceClassType == deviceClassType) || deviceModelView.IsHomeownerKeypad)
                    {
                        filteredDeviceCollection.Add(deviceModelView);
                        break;
                    }
                }
            }

            return filteredDeviceCollection;
        }

        /// <summary>
        /// Keeps only activated shades. When isShadesForIHA is true, it also requires
        /// IsIHASupportedShade.
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> GetActivatedShadesCollection(bool isShadesForIHA)
        {
            var collection = new ObservableCollection<DeviceModelViewBase>();
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.IsShade && deviceModelView.IsActivated)
                {
                    if (isShadesForIHA)
                    {
                        if (deviceModelView.IsIHASupportedShade)
                        {
                            collection.Add(deviceModelView);
                        }
                    }
                    else
                    {
                        collection.Add(deviceModelView);
                    }
                }

            }
            return collection;
        }

        /// <summary>
        /// Same filter as GetItemsFromDeviceCollection, except that devices must also be activated
        /// and homeowner keypads get no exception.
        /// </summary>
        public ObservableCollection<DeviceModelViewBase> GetItemsFromActivatedDeviceCollection(params DeviceClass[] deviceClassTypes)
        {
            ObservableCollection<DeviceModelViewBase> FilteredDeviceCollection = new ObservableCollection<DeviceModelViewBase>();
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                foreach (DeviceClass deviceClassType in deviceClassTypes)
                {
                    if ((deviceModelView.DeviceClassType == deviceClassType))
                    {
                        if (deviceModelView.IsActivated)
                        {
                            FilteredDeviceCollection.Add(deviceModelView);
                            break;
                        }
                    }
                }
            }

            return FilteredDeviceCollection;
        }

        /// <summary>
        /// Tests DeviceFamilyType rather than IsShade, and returns true when any one device is a
        /// shade.
        /// </summary>
        public bool IsShadeGroup()
        {
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.DeviceFamilyType == DeviceFamily.Shade)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsActivatedShadeGroup()
        {
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.DeviceFamilyType == DeviceFamily.Shade && deviceModelView.IsActivated)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Have to de init all accessors when MCDP Processor is deleted.
        /// </summary>
        public void UpdateAccessors()
        {
            // Disposes the current accessors, clears the cache, has every device refresh its own
            // accessors, and then rebuilds this group's accessors through CreateAccessors. The
            // final notification makes bindings read the new Accessors.
            foreach (var accessor in this.Accessors)
            {
                accessor.Dispose();
            }
            this.accessors = null;
            // ToList takes a snapshot of the devices, so this loop does not enumerate the live
            // collection while each device updates.
            DeviceModelViewCollection.ToList().ForEach(device =>{
                device.UpdateAccessors();
            });
            CreateAccessors();
            OnPropertyChanged("Accessors");
        }

        private void DeleteSequence()
        {
            foreach (var device in DeviceModelViewCollection)
            {
                device.DeleteSequence();
            }
        }

        public override void Delete()
        {
            // Every device's DeleteSequence runs before the base deletion of the group itself.
            DeleteSequence();
            base.Delete();
        }

        /// <summary>
        /// Call to clear the cache. We don't want to build it every time it's asked
        /// </summary>
        public void ResetAddressableDevices()
        {
            // Clears both addressable caches without notifying. The next read of
            // AddressableDevices or AddressableRepeaters rebuilds them from the current devices.
            addressableDevices = null;
            addressableRepeaters = null;
        }

        protected void DeviceModelViewCollection_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handles one device per event, read from the first entry of NewItems or OldItems.
            // Replace and Reset actions change no list here and only run the cache reset and
            // notifications after the switch.
            DeviceModelViewBase deviceModelView;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    deviceModelView = (DeviceModelViewBase)e.NewItems[0];
                    if (deviceModelView.CanBeAssignedToLink && !LinkAssignableDeviceModelViewCollection.Contains(deviceModelView))
                    {
                        // Keeps the list sorted by device Index. The insert position is the number
                        // of listed devices with a lower Index. For example, with listed Indexes
                        // 0, 2 and 5 and a new device with Index 3, the count is 2, so it goes
                        // between 2 and 5.
                        int insertIndex = LinkAssignableDeviceModelViewCollection.Count(device => device.Index < deviceModelView.Index);
                        LinkAssignableDeviceModelViewCollection.Insert(insertIndex, deviceModelView);
                    }

                    // Uses the same Index-based insert position as the link-assignable list.
                    // Reading the property here builds the programmable cache first if it does not
                    // exist yet.
                    if (!ProgrammableDeviceModelViewCollection.Contains(deviceModelView) && deviceModelView.IsProgrammableDevice)
                    {
                        int insertIndex = ProgrammableDeviceModelViewCollection.Count(device => device.Index < deviceModelView.Index);
                        ProgrammableDeviceModelViewCollection.Insert(insertIndex, deviceModelView);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    deviceModelView = (DeviceModelViewBase)e.OldItems[0];
                    if (LinkAssignableDeviceModelViewCollection.Contains(deviceModelView))
                    {
                        LinkAssignableDeviceModelViewCollection.Remove(deviceModelView);
                    }
                    // Remove is called without a Contains check. On an ObservableCollection,
                    // removing an absent item simply returns false.
                    ProgrammableDeviceModelViewCollection.Remove(deviceModelView);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // By the time this event arrives the move has already happened, so the item at
                    // NewStartingIndex is the moved device.
                    deviceModelView = DeviceModelViewCollection[e.NewStartingIndex];
                    if (LinkAssignableDeviceModelViewCollection.Contains(deviceModelView))
                    {
                        // Counts the devices with a lower Index to find the moved device's new
                        // sorted position, then moves it there from its current position in the
                        // sub-list.
                        int moveDestIndex = LinkAssignableDeviceModelViewCollection.Count(device => device.Index < deviceModelView.Index);
                        LinkAssignableDeviceModelViewCollection.Move(LinkAssignableDeviceModelViewCollection.IndexOf(deviceModelView), moveDestIndex);
                    }

                    // Enclosure groups are left out of this reorder, because for modular panels
                    // the getter orders this list by Position rather than by Index.
                    if (!(this is EnclosureModelView) && ProgrammableDeviceModelViewCollection.Contains(deviceModelView))
                    {
                        int moveDestIndex = ProgrammableDeviceModelViewCollection.Count(device => device.Index < deviceModelView.Index);
                        ProgrammableDeviceModelViewCollection.Move(ProgrammableDeviceModelViewCollection.IndexOf(deviceModelView), moveDestIndex);
                    }
                    break;
            }


            // Runs for every action, because adding, removing or moving a device can change which
            // devices are addressable.
            ResetAddressableDevices();

            // Each change also asks the project to recalculate its group-wide flags and raises
            // notifications for the properties that are computed from the devices.
            ProjectModelView.RecalculateHasProgrammableDevices();
            ProjectModelView.RecalculateHasAddressableDevices();
            ProjectModelView.RecalculateHasUserAssignableObjects();
            OnPropertyChanged("DeviceModelViewCollection");
            OnPropertyChanged("FaceplateSystem");
            OnPropertyChanged("HasConfigurableProperties");
            OnPropertyChanged("HasOnlyUnprogrammedDimmer");
        }

        /// <summary>
        /// Adds only Column-type button groups and skips any already present, so calling it again
        /// for the same device adds nothing.
        /// </summary>
        protected virtual void AddButtonGroupForDeviceModelView(DeviceModelViewBase deviceModelView)
        {
            foreach (ButtonGroupModelView buttonGroupModelView in deviceModelView.ChildButtonGroupModelViewCollection)
            {
                if (buttonGroupModelView.ButtonGroup.LogicalButtonTypes == LogicalButtonTypes.Column && !AllButtonGroupCollection.Contains(buttonGroupModelView))
                {
                    AllButtonGroupCollection.Add(buttonGroupModelView);
                }
            }
        }

        /// <summary>
        /// Clears and resets the AllButtonGroup Collection. This method is mainly called by the Undo system
        /// </summary>
        protected void RemoveAndResetGroups()
        {
            // Tests the backing field, not the property, so a group whose devices were never
            // loaded is not forced to load them here.
            if (deviceModelViewCollection != null)
            {
                AllButtonGroupCollection.Clear();
                foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
                {
                    AddButtonGroupForDeviceModelView(deviceModelView);
                }
            }
        }

        /// <summary>
        /// Discards the cache and notifies, so the next read rebuilds it from the current devices.
        /// For a control station that holds an ICI device, FaceplateEngravings is also set to null.
        /// </summary>
        protected internal void UpdateAllButtonGroupCollection()
        {
            allButtonGroupCollection = null;
            OnPropertyChanged("AllButtonGroupCollection");
            if (this is ControlStationModelView)
            {
                ControlStationModelView controlStationModel = this as ControlStationModelView;
                // Casts every device to ControlStationDeviceModelView, so this relies on a control
                // station group holding only control station devices.
                if (controlStationModel.DeviceModelViewCollection.Any(device => ((ControlStationDeviceModelView)device).ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ICI))
                {
                    //Adding a null to reset the FaceplateEngravings values whenever model view is changed.
                    controlStationModel.FaceplateEngravings = null;
                }
            }
        }

        private ObservableCollection<DeviceModelViewBase> GetAddressableDevices()
        {
            ObservableCollection<DeviceModelViewBase> modelViewCollection = new ObservableCollection<DeviceModelViewBase>();
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                // Shades and shade accessories are left out here. Shade accessories are collected
                // separately by GetAddressableRepeaters.
                if (deviceModelView.IsAddressableDevice
                    && deviceModelView.DeviceFamilyType != DeviceFamily.ShadeAccessory
                    && deviceModelView.DeviceFamilyType != DeviceFamily.Shade)
                {
                    modelViewCollection.Add(deviceModelView);
                }
            }
            return modelViewCollection;
        }

        private ObservableCollection<DeviceModelViewBase> GetAddressableRepeaters()
        {
            ObservableCollection<DeviceModelViewBase> modelViewCollection = new ObservableCollection<DeviceModelViewBase>();
            foreach (DeviceModelViewBase deviceModelView in DeviceModelViewCollection)
            {
                if (deviceModelView.IsAddressableDevice
                    && deviceModelView.DeviceFamilyType == DeviceFamily.ShadeAccessory)
                {
                    modelViewCollection.Add(deviceModelView);
                }
            }
            return modelViewCollection;
        }

        private void ChangeAssignedPowerPackSupplyOfDevice(ModelInfo modelInfo)
        {
            List<PowerSupplyOutputModelView> powerSupplyOutputModelViews = new List<PowerSupplyOutputModelView>();
            foreach (var device in DeviceModelViewCollection)
            {
                // Goes through sensor-to-connection associations and takes the output assigned to
                // each association's parent sensor. Only outputs feeding occupancy sensors are
                // collected, de-duplicated per device.
                powerSupplyOutputModelViews.AddRange(device.SensorConnectionModelViewCollection.SelectMany(sc => sc.SensorSensorConnectionAssociationModelViewCollection)
                                                                        .Where(association => ((association.Sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy) && association.Sensor.PowerSupplyOutputAssignedTo != null)
                                                                        .Select(association => ((SensorModelView)association.ParentModelView).PowerSupplyOutputAssignedTo).Distinct().ToList());
            }
            foreach (var powerSupplyOutputModelView in powerSupplyOutputModelViews)
            {
                // Each output's parent is cast to an enclosure device, and ChangeModelInfo
                // switches that enclosure device to the chosen model.
                EnclosureDeviceModelView enclosureDeviceModelView = (EnclosureDeviceModelView)powerSupplyOutputModelView.ParentModelView;
                enclosureDeviceModelView.EnclosureDevice.ChangeModelInfo(modelInfo);
            }
        }

        /// <summary>
        /// Device groups are excluded from the where-programmed tree.
        /// </summary>
        protected override bool IsSupportedInWhereProgrammedTree()
        {
            return false;
        }

        public bool IsProgrammableDevice
        {
            get
            {
                //For groups containing RFMotionSensors, AreaMotionSensorGroupSettings and Groups Arbitrers should show.
                return HasProgrammableDevices && !HasRFMotionSensors;
            }
        }

        ObservableCollection<DomainObjectModelViewBase> programmableDeviceModelViewCollection;

        public ObservableCollection<DomainObjectModelViewBase> ProgrammableDeviceModelViewCollection
        {
            get
            {
                if (programmableDeviceModelViewCollection == null)
                {
                    programmableDeviceModelViewCollection = new ObservableCollection<DomainObjectModelViewBase>();
                    var deviceList = DeviceModelViewCollection as IEnumerable<DeviceModelViewBase>;
                    // Modular panels list their programmable devices by enclosure Position, not by
                    // collection order. The other groups keep collection order.
                    if (this is EnclosureModelView enclosureModelView && enclosureModelView.IsModularPanel)
                    {
                        deviceList = DeviceModelViewCollection.OrderBy(device => (device as EnclosureDeviceModelView).Position);                        
                    }
                    foreach (DeviceModelViewBase deviceModelView in deviceList)
                    {
                        if (deviceModelView.IsProgrammableDevice)
                        {
                            programmableDeviceModelViewCollection.Add(deviceModelView);
                        }
                    }
                }
                return programmableDeviceModelViewCollection;
            }
        }
        public bool HasProgrammableDevices
        {
            get
            {
                return CheckHasProgrammableDevices();
            }
        }


        public AreaModelView AreaModelView
        {
            get
            {
                // Null when the parent is not an area. CheckCanDelete calls into this value when a
                // main repeater is present.
                return ParentModelView as AreaModelView;
            }
        }
    }
}
