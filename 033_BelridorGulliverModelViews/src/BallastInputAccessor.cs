/*
 * Tracks, for one ballast and the link it is wired to, how many sensor connections of each kind
 * (occupancy, infrared, daylight) exist and how many sensors are assigned to them, and exposes
 * these as bindable counts plus a list of sensor-to-connection pairs. Totals grow and shrink as
 * sensor connections are registered or dropped through the link-node and switch-leg handlers.
 * Assigned counts follow the association collections of those connections. Every count change
 * re-raises IsSensorConnectionAvailable, which compares assigned against total per type. The pair
 * list is built on first read and always ends with one placeholder daylight entry, which later
 * inserts keep last.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    public partial class BallastInputAccessor : InputOutputAccessor
    {

        /// <summary>
        /// Raw totals of sensor connections per type. The public getters clamp them to the Max
        /// fields, but UpdateTotalSensorsCount adds and subtracts on these raw values, so counts
        /// past the limit are still tracked.
        /// </summary>
        private UInt32 totalOccupancySensorsCount;
        private UInt32 totalInfraredSensorsCount;
        private UInt32 totalDaylightSensorsCount;
        /// <summary>
        /// Signed numbers of sensors assigned per type, compared against the unsigned totals in
        /// IsCompatibleSensorConnectionAvailable.
        /// </summary>
        private Int32 assignedOccupancySensorsCount;
        private Int32 assignedInfraredSensorsCount;
        private Int32 assignedDaylightSensorsCount;
        /// <summary>
        /// Per-type limits copied once from the link in the constructor and used to clamp the
        /// public totals; later changes on the link are not picked up.
        /// </summary>
        private UInt32 MaxInfraRedSensorcount;
        private UInt32 MaxOccupancySensorcount;
        private UInt32 MaxDayLightSensorcount;
        /// <summary>
        /// Backing list for BallastSensorConnections; it stays null until first read, so the
        /// link-dependent build runs only once something reads it.
        /// </summary>
        ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>> ballastSensorConnections;
        LinkModelView associatedLink;

        public ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>> BallastSensorConnections

        {
            get
            {
                // The field must be assigned before BuildBallastCollection runs, because that
                // method does nothing while the list is null.
                if (ballastSensorConnections == null)
                {
                    ballastSensorConnections = new ObservableCollection<KeyValuePair<SensorModelView, SensorConnectionModelViewBase>>();
                    BuildBallastCollection();
                }
                return ballastSensorConnections;
            }
        }

        private void BuildBallastCollection()
        {
            if (ballastSensorConnections != null)
            {
                ballastSensorConnections.Clear();
                DeviceGroupModelViewBase ballast = Data as DeviceGroupModelViewBase;
                if (ballast != null && ballast.DeviceModelViewCollection.Count > 0)
                {
                    // Every sensor the link reports is counted as assigned, even when its pair is
                    // skipped below because it has no connection or is already listed.
                    foreach (Sensor sensor in associatedLink.Link.GetAssignedSensorsOnLink(SensorTypes.None, true))
                    {
                        SensorModelView sensorModelView = SensorModelView.GetSensorModelViewFromCache(sensor);
                        var sensorConnection = sensorModelView.SensorConnectionAssignedTo;
                        var connectionPair = new KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(sensorModelView, sensorConnection);
                        // A pair is listed only when the sensor has a connection. Contains
                        // compares both key and value, so the same sensor paired with a different
                        // connection would still be added.
                        if (sensorConnection != null && !ballastSensorConnections.Contains(connectionPair))
                        {
                            ballastSensorConnections.Add(connectionPair);
                        }
                        UpdateAssignedSensorsCount(sensorModelView.Sensor, true);
                    }
                }
                // The trailing entry with a null sensor and a fresh daylighting connection is
                // appended after the sensor pairs, even when the ballast has no devices.
                // SensorCollection_CollectionChanged inserts at Count - 1 to keep it last, and its
                // remove path skips it because its key is null.
                KeyValuePair<SensorModelView, SensorConnectionModelViewBase> daylightPair = new KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(null, new DaylightingSensorConnectionModelView());
                ballastSensorConnections.Add(daylightPair);
            }
        }

        public UInt32 TotalOccupancySensorsCount
        {
            get
            {
                // Reports at most the link's limit: with a raw total of 5 and a maximum of 4 the
                // getter returns 4.
                if (totalOccupancySensorsCount > MaxOccupancySensorcount)
                {
                    return MaxOccupancySensorcount;
                }
                else
                {
                    return totalOccupancySensorsCount;
                }
            }

            private set
            {
                if (value != totalOccupancySensorsCount)
                {
                    totalOccupancySensorsCount = value;
                    OnPropertyChanged("TotalOccupancySensorsCount");
                    // Decrementing and then incrementing leaves the assigned count unchanged but
                    // raises its change notification twice, so bindings on it re-evaluate against
                    // the new total.
                    AssignedOccupancySensorsCount--;
                    AssignedOccupancySensorsCount++;
                }
            }
        }

        public UInt32 TotalInfraredSensorsCount
        {
            get
            {
                if (totalInfraredSensorsCount > MaxInfraRedSensorcount)
                {
                    return MaxInfraRedSensorcount;
                }
                else
                {
                    return totalInfraredSensorsCount;
                }
            }

            private set
            {
                if (value != totalInfraredSensorsCount)
                {
                    totalInfraredSensorsCount = value;
                    OnPropertyChanged("TotalInfraredSensorsCount");
                    AssignedInfraredSensorsCount--;
                    AssignedInfraredSensorsCount++;
                }
            }
        }

        public UInt32 TotalDaylightSensorsCount
        {
            get
            {
                if (totalDaylightSensorsCount > MaxDayLightSensorcount)
                {
                    return MaxDayLightSensorcount;
                }
                else
                {
                    return totalDaylightSensorsCount;
                }
            }

            private set
            {
                // Unlike the other two totals, this setter stores the value and notifies even when
                // the value is unchanged.
                totalDaylightSensorsCount = value;
                OnPropertyChanged("TotalDaylightSensorsCount");
                AssignedDaylightSensorsCount--;
                AssignedDaylightSensorsCount++;
            }
        }

        public Int32 AssignedOccupancySensorsCount
        {
            get
            {
                return assignedOccupancySensorsCount;
            }
            private set
            {
                if (value != assignedOccupancySensorsCount)
                {
                    assignedOccupancySensorsCount = value;
                    OnPropertyChanged("AssignedOccupancySensorsCount");
                }
            }
        }

        public Int32 AssignedInfraredSensorsCount
        {
            get
            {
                return assignedInfraredSensorsCount;
            }
            private set
            {
                if (value != assignedInfraredSensorsCount)
                {
                    assignedInfraredSensorsCount = value;
                    OnPropertyChanged("AssignedInfraredSensorsCount");
                }
            }
        }

        public Int32 AssignedDaylightSensorsCount
        {
            get
            {
                return assignedDaylightSensorsCount;
            }
            private set
            {
                if (value != assignedDaylightSensorsCount)
                {
                    assignedDaylightSensorsCount = value;
                    OnPropertyChanged("AssignedDaylightSensorsCount");
                }
            }
        }

        public LinkModelView AssociatedLink
        {
            get
            {
                return associatedLink;
            }
            private set
            {
                if (associatedLink != value)
                {
                    associatedLink = value;
                    OnPropertyChanged("AssociatedLink");
                }
            }
        }

        /// <summary>
        /// True when any of the three types still has an assigned count below its clamped total.
        /// Both count-update methods raise its change after every update.
        /// </summary>
        public Boolean IsSensorConnectionAvailable
        {
            get
            {
                return IsCompatibleSensorConnectionAvailable(SensorTypes.Occupancy) || IsCompatibleSensorConnectionAvailable(SensorTypes.LightLevel)
                    || IsCompatibleSensorConnectionAvailable(SensorTypes.Infrared);
            }
        }

        public override object Data
        {
            get;
            protected set;
        }

        /// <summary>
        /// Sensor connections already subscribed to and counted. Checking this list before each
        /// increment means a connection reached both through a link node and through a switch leg
        /// is counted only once.
        /// </summary>
        private List<SensorConnection> addedSensorConnections = new List<SensorConnection>();

        /// <summary>
        /// Data and the link are set first because SubscribePropertyChange casts Data and the
        /// sensor list reads associatedLink. The limits are copied before subscribing and
        /// initializing, so the clamped totals are valid from then on.
        /// </summary>
        public BallastInputAccessor(DeviceGroupModelViewBase deviceGroupModelView, InputOutputOptionType type, LinkModelView link)
            : base(type)
        {
            this.Data = deviceGroupModelView;
            this.AssociatedLink = link;

            MaxDayLightSensorcount = link.MaximumNumberOfDaylightSensors;
            MaxInfraRedSensorcount = link.MaximumNumberOfWallCtrlsAndIRSensors;
            MaxOccupancySensorcount = link.MaximumNumberOfOccVacSensors;

            SubscribePropertyChange();
            InitializeMyself();
        }

        /// <summary>
        /// Returns true when the flags include at least one of occupancy, infrared or daylight. For
        /// example, Occupancy | Infrared passes, while a value with none of those bits fails.
        /// </summary>
        public static Boolean IsSensorTypeCompatible(SensorTypes sensorType)
        {
            if ((sensorType & SensorTypes.Occupancy) != SensorTypes.Occupancy && (sensorType & SensorTypes.Infrared) != SensorTypes.Infrared && (sensorType & SensorTypes.LightLevel) != SensorTypes.LightLevel)
            {
                return false;
            }
            return true;
        }

        public Boolean IsCompatibleSensorConnectionAvailable(SensorTypes sensorTypes)
        {
            // Each flag in sensorTypes is checked on its own, so a combined value counts as
            // available if any one of its types has room. With 2 occupancy sensors assigned and a
            // total of 3, an occupancy request returns true; at 3 of 3 it returns false. The Int32
            // and UInt32 operands are widened to long before comparing.
            if ((((sensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy) && AssignedOccupancySensorsCount < TotalOccupancySensorsCount)
                || (((sensorTypes & SensorTypes.Infrared) == SensorTypes.Infrared) && AssignedInfraredSensorsCount < TotalInfraredSensorsCount)
                || (((sensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel) && AssignedDaylightSensorsCount < TotalDaylightSensorsCount))
            {
                return true;
            }
            return false;
        }

        public String GetErrorMessageForSensorMaxLimit(SensorTypes sensorTypes)
        {
            // When no daylight connection is counted, the generic link message is returned for
            // every requested type. Otherwise the first matching flag, in the order occupancy,
            // infrared, daylight, decides which clamped total goes into the ballast message.
            if (TotalDaylightSensorsCount == 0)
            {
                return I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.STR_LI_SENSORCOUNT);
            }
            else if ((sensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
            {
                return I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.STR_BALLAST_SENSORCOUNT,
                    TotalOccupancySensorsCount, I18N.BelridorEnum.GetValueString(sensorTypes));
            }
            else if ((sensorTypes & SensorTypes.Infrared) == SensorTypes.Infrared)
            {
                return I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.STR_BALLAST_SENSORCOUNT,
                    TotalInfraredSensorsCount, I18N.BelridorEnum.GetValueString(sensorTypes));
            }
            else
            {
                return I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.STR_BALLAST_SENSORCOUNT,
                    TotalDaylightSensorsCount, I18N.BelridorEnum.GetValueString(sensorTypes));
            }
        }

        /// <summary>
        /// Hooks device_PropertyChanged on every device of the ballast. Data must already hold a
        /// DeviceGroupModelViewBase, otherwise the as cast gives null and the loop throws.
        /// </summary>
        private void SubscribePropertyChange()
        {
            DeviceGroupModelViewBase ballast = Data as DeviceGroupModelViewBase;
            foreach (DeviceModelViewBase child in ballast.DeviceModelViewCollection)
            {
                child.Device.PropertyChanged += this.device_PropertyChanged;
            }
        }

        /// <summary>
        /// Totals are zeroed first, which raises the assigned-count notifications through the total
        /// setters; the assigned counts are zeroed afterwards.
        /// </summary>
        private void ResetCounters()
        {
            this.TotalDaylightSensorsCount = 0;
            this.TotalInfraredSensorsCount = 0;
            this.TotalOccupancySensorsCount = 0;
            this.AssignedDaylightSensorsCount = 0;
            this.AssignedOccupancySensorsCount = 0;
            this.AssignedInfraredSensorsCount = 0;
        }

        /// <summary>
        /// On Add, each sensor connection of the added nodes' devices is subscribed to and counted
        /// once, guarded by addedSensorConnections. On Remove, the count is dropped, every assigned
        /// sensor is unassigned and the handler is detached.
        /// </summary>
        private void AssignedLinkNodes_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (LinkNodeModelView assignedLN in e.NewItems)
                {
                    // Each link node's parent must be a DeviceModelViewBase; otherwise the as cast
                    // yields null and reading Device throws.
                    foreach (SensorConnection sensorConnection in ((assignedLN.ParentModelView as DeviceModelViewBase).Device).ObservableSensorConnections)
                    {
                        if (!addedSensorConnections.Contains(sensorConnection))
                        {
                            sensorConnection.ObservableSensorSensorConnectionAssociations.CollectionChanged += SensorCollection_CollectionChanged;
                            addedSensorConnections.Add(sensorConnection);
                            UpdateTotalSensorsCount(sensorConnection, true);
                        }
                    }
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (LinkNodeModelView unassignedLN in e.OldItems)
                {
                    foreach (SensorConnection sensorConnection in ((unassignedLN.ParentModelView as DeviceModelViewBase).Device).ObservableSensorConnections)
                    {
                        if (addedSensorConnections.Contains(sensorConnection))
                        {
                            addedSensorConnections.Remove(sensorConnection);
                            UpdateTotalSensorsCount(sensorConnection, false);
                        }

                        // The loop always takes index 0 and ends only once UnassignSensor has
                        // shrunk ObservableAssignedSensors to empty.
                        while (sensorConnection.ObservableAssignedSensors.Count != 0)
                        {
                            sensorConnection.UnassignSensor(sensorConnection.ObservableAssignedSensors[0]);
                        }

                        // Detaching runs even for connections not tracked in
                        // addedSensorConnections; removing a handler that was never added has no
                        // effect.
                        sensorConnection.ObservableSensorSensorConnectionAssociations.CollectionChanged -= SensorCollection_CollectionChanged;
                    }
                }
            }
        }

        private void zonecontrol_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ZoneControlUI zonecontrol = (ZoneControlUI)sender;

            // Only a change of AssignedZone to a non-null zone that has switch legs matters, and
            // only the first of those switch legs gets SwitchLeg_PropertyChanged attached.
            if (e.PropertyName == "AssignedZone")
            {
                if (zonecontrol.AssignedZone != null)
                {
                    if (zonecontrol.AssignedZone.GetAssignedSwitchLegs().Any())
                    {
                        zonecontrol.AssignedZone.GetAssignedSwitchLegs().First().PropertyChanged += SwitchLeg_PropertyChanged;
                    }
                }
            }
        }

        private void SwitchLeg_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SwitchLeg switchLeg = (SwitchLeg)sender;

            // Reacts only when IsSmartLoadType changes and the leg's load type now counts as
            // smart.
            if (e.PropertyName == "IsSmartLoadType" &&
                LoadTypeExtensionMethods.IsSmartLoadType(switchLeg.LoadType))
            {
                // The controller's parent must be an EnclosureDevice; its sensor connections are
                // then registered and counted the same way as when a link node is added.
                if (switchLeg.ZonableControllerAssignedTo?.BelridorParent is EnclosureDevice ballastDevice)
                {
                    foreach (SensorConnection sensorConnection in ballastDevice.ObservableSensorConnections)
                    {
                        if (!addedSensorConnections.Contains(sensorConnection))
                        {
                            sensorConnection.ObservableSensorSensorConnectionAssociations.CollectionChanged += SensorCollection_CollectionChanged;
                            addedSensorConnections.Add(sensorConnection);
                            UpdateTotalSensorsCount(sensorConnection, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first matching flag wins, in the order infrared, daylight, occupancy, so a
        /// connection carrying several flags is counted under one type only. A connection with none
        /// of these flags changes no total but still raises IsSensorConnectionAvailable.
        /// </summary>
        private void UpdateTotalSensorsCount(SensorConnection sensorConnection, bool isIncreased)
        {
            if ((sensorConnection.SensorConnectionDetailInfo.SensorTypes & SensorTypes.Infrared) == SensorTypes.Infrared)
            {
                if (isIncreased)
                {
                    this.TotalInfraredSensorsCount = totalInfraredSensorsCount + 1u;
                }
                else
                {
                    this.TotalInfraredSensorsCount = totalInfraredSensorsCount - 1u;
                }
            }
            else if ((sensorConnection.SensorConnectionDetailInfo.SensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel)
            {
                if (isIncreased)
                {
                    this.TotalDaylightSensorsCount = totalDaylightSensorsCount + 1u;
                }
                else
                {
                    this.TotalDaylightSensorsCount = totalDaylightSensorsCount - 1u;
                }
            }
            else if ((sensorConnection.SensorConnectionDetailInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
            {
                if (isIncreased)
                {
                    this.TotalOccupancySensorsCount = totalOccupancySensorsCount + 1u;
                }
                else
                {
                    this.TotalOccupancySensorsCount = totalOccupancySensorsCount - 1u;
                }
            }

            RaisePropertyChangedEvent("IsSensorConnectionAvailable");
        }

        /// <summary>
        /// Mirrors UpdateTotalSensorsCount using the sensor's own type flags with the same
        /// infrared, daylight, occupancy precedence, so the assigned and total counts of a type are
        /// comparable.
        /// </summary>
        private void UpdateAssignedSensorsCount(Sensor sensor, bool isIncreased)
        {
            if ((sensor.SensorInfo.SensorTypes & SensorTypes.Infrared) == SensorTypes.Infrared)
            {
                if (isIncreased)
                {
                    this.AssignedInfraredSensorsCount++;
                }
                else
                {
                    this.AssignedInfraredSensorsCount--;
                }
            }
            else if ((sensor.SensorInfo.SensorTypes & SensorTypes.LightLevel) == SensorTypes.LightLevel)
            {
                if (isIncreased)
                {
                    this.AssignedDaylightSensorsCount++;
                }
                else
                {
                    this.AssignedDaylightSensorsCount--;
                }
            }
            else if ((sensor.SensorInfo.SensorTypes & SensorTypes.Occupancy) == SensorTypes.Occupancy)
            {
                if (isIncreased)
                {
                    this.AssignedOccupancySensorsCount++;
                }
                else
                {
                    this.AssignedOccupancySensorsCount--;
                }
            }

            RaisePropertyChangedEvent("IsSensorConnectionAvailable");
        }

        private void SensorCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (SensorSensorConnectionAssociation sensorSensorConnectionAssociation in e.NewItems)
                {
                    // The association's parent is cast to Sensor, and its cached view model
                    // supplies the connection for the new pair.
                    SensorModelView sensor = SensorModelView.GetSensorModelViewFromCache((Sensor)sensorSensorConnectionAssociation.BelridorParent);
                    var connectionPair = new KeyValuePair<SensorModelView, SensorConnectionModelViewBase>(sensor, sensor.SensorConnectionAssignedTo);
                    if (BallastSensorConnections.Where(pair => pair.Key == connectionPair.Key && pair.Value == connectionPair.Value).ToList().Count == 0)
                    {
                        // Inserting before the last entry keeps the trailing daylight placeholder
                        // at the end. The assigned count rises only when the pair was not already
                        // listed.
                        BallastSensorConnections.Insert(BallastSensorConnections.Count - 1, connectionPair);
                        UpdateAssignedSensorsCount((Sensor)sensorSensorConnectionAssociation.BelridorParent, true);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (SensorSensorConnectionAssociation association in e.OldItems)
                {
                    KeyValuePair<SensorModelView, SensorConnectionModelViewBase>? pairToRemove = null;
                    foreach (var pair in BallastSensorConnections)
                    {
                        // Matching is by sensor alone and skips the null-key placeholder; only the
                        // first pair found for that sensor is removed.
                        if (pair.Key != null && pair.Key.Sensor.Equals(association.BelridorParent))
                        {
                            pairToRemove = pair;
                            break;
                        }
                    }

                    // The assigned count drops only when a pair was found and actually removed, so
                    // an association whose sensor was never listed leaves the counts untouched.
                    if (pairToRemove.HasValue && BallastSensorConnections.Remove(pairToRemove.Value))
                    {
                        UpdateAssignedSensorsCount((Sensor)association.BelridorParent, false);
                    }
                }
            }
        }

        protected override void InitializeInputOutputOptions()
        {
        }
    }
}
