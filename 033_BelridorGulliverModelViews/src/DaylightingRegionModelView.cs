/*
 * Presents a daylighting region of an area: its primary and secondary sensors, the dimmed and
 * switched loads assigned beneath it, its gain groups, and the calibration and verification values
 * kept on the DaylightingRegion. Most properties read from the domain object and write back
 * through SetProperty. Load and sensor assignment are kept in step in both directions. When the
 * last load leaves, both sensors are unassigned; when Sensor1 becomes null, every load is
 * unassigned from its gain group and the secondary sensor is dropped. Commissioning methods derive
 * gain-group gains from work-plane light levels and push them to the runtime objects, pausing
 * between commands.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DaylightingRegionModelView : DomainObjectModelViewBase,IParentModelViewType<AreaModelView, Area>
    {
        private GainGroupModelViewCollection gainGroupModelViewCollection;
        private AssignedToSensorSwitchLegModelViewCollection descendantDimmedAndSwitchedLoads;
        /// <summary>
        /// This value is held only in the view model and is never written to the domain object. The
        /// setter raises a change notice only when the value differs.
        /// </summary>
        private uint lOn;

        internal DaylightingRegion DaylightingRegion
        {
            get
            {
                return (DaylightingRegion)this.DomainObject;
            }
        }

        /// <summary>
        /// The gain groups of the region, built on first read over its observable gain groups.
        /// </summary>
        public GainGroupModelViewCollection GainGroupModelViewCollection
        {
            get
            {
                if (this.gainGroupModelViewCollection == null)
                {
                    this.gainGroupModelViewCollection = new GainGroupModelViewCollection(this.DaylightingRegion.ObservableGainGroups, this);
                    this.gainGroupModelViewCollection.CollectionChanged += gainGroupModelViewCollection_CollectionChanged;
                }
                return this.gainGroupModelViewCollection;
            }
        }

        public DaylightingSetPointGainCalibrationType DaylightingSetPointGainCalibrationType
        {
            get
            {
                return DaylightingRegion.DaylightingSetPointGainCalibrationType;
            }
            set
            {
                // An unchanged value returns early, so no SetProperty call is made for it.
                if (DaylightingRegion.DaylightingSetPointGainCalibrationType == value)
                {
                    return;
                }
                DaylightingRegion.SetProperty("DaylightingSetPointGainCalibrationType", value);
            }
        }

        internal DaylightingRegionRuntimeDomainObject RuntimeDomainObject => (DaylightingRegionRuntimeDomainObject)DaylightingRegion.RuntimeDomainObject;

        private void gainGroupModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GainGroupModelView itemAdded in e.NewItems)
                {
                    // To make sure its registered only once
                    DescendantDimmedAndSwitchedLoads.RemoveCollectionChangeListenerForGainGroup(itemAdded);
                    DescendantDimmedAndSwitchedLoads.AddCollectionChangeListenerForGainGroup(itemAdded);
                }
            }
        }

        public AssignedToSensorSwitchLegModelViewCollection DescendantDimmedAndSwitchedLoads
        {
            get
            {
                // Created lazily on first use. InitializeMyself touches this property, so the
                // collection exists before IsInUse reads the field directly.
                if (this.descendantDimmedAndSwitchedLoads == null)
                {
                    this.descendantDimmedAndSwitchedLoads = new AssignedToSensorSwitchLegModelViewCollection(this);
                }
                return this.descendantDimmedAndSwitchedLoads;
            }
        }
        
        public SensorModelView Sensor1   //Primary Sensor
        {
            get
            {
                if (null != DaylightingRegion.Sensor1)
                {
                    // The model view comes from the sensor cache rather than being created here; a
                    // region with no domain sensor gives null.
                    return SensorModelView.GetSensorModelViewFromCache(DaylightingRegion.Sensor1);
                }

                return null;
            }
        }

        public SensorModelView Sensor2  //Secondary Sensor
        {
            get
            {
                if (null != DaylightingRegion.Sensor2)
                {
                    return SensorModelView.GetSensorModelViewFromCache(DaylightingRegion.Sensor2);
                }

                return null;
            }
        }

        public bool IsInUse
        {
            get
            {
                // True when at least one load is assigned to the region.
                return descendantDimmedAndSwitchedLoads.Count > 0;
            }
        }

        public uint? MasterGain
        {
            get
            {
                return DaylightingRegion.MasterGain;
            }
            set
            {
                DaylightingRegion.SetProperty("MasterGain", value);
            }
        }

        public bool IsCalibrated
        {
            get
            {
                return DaylightingRegion.IsCalibrated;
            }
            set
            {
                DaylightingRegion.SetProperty("IsCalibrated", value);
            }
        }

        public ReadOnlyCollection<DaylightingSetPointLevelAssignment> DaylightingSetPointLevelAssignment
        {
            get
            {
                // Requires the region's parent to be an Area; the cast throws otherwise.
                return ((Area)DaylightingRegion.BelridorParent).GetChildDaylightingSetPointLevelAssignments();
            }
        }

        public bool HasActivatedSensor => (Sensor1 is not null && Sensor1.IsAssignedAndActivated) || (Sensor2 is not null && Sensor2.IsAssignedAndActivated);

        public bool IsVerificationRequired
        {
            get
            {
                // Verification is needed only when a primary sensor is present and no verified
                // level has been recorded. Without Sensor1 the answer is false, whatever Verify
                // holds.
                if (Sensor1 != null)
                {
                    return !Verify.HasValue;
                }
                return false;
            }
        }

        /// <summary>
        /// Return the verified level of the daylighting region.
        /// </summary>
        public ushort? Verify
        {
            get
            {
                return DaylightingRegion.Verify;
            }
            set
            {
                DaylightingRegion.SetProperty("Verify", value);
            }
        }

        /// <summary>
        /// Return the timestamp when the verification is taken.
        /// </summary>
        public DateTime? VerifyTimestamp
        {
            get
            {
                return DaylightingRegion.VerifyTimestamp;
            }
            set
            {
                DaylightingRegion.SetProperty("VerifyTimestamp", value);
            }
        }
        
        public string Notes
        {
            get
            {
                return DaylightingRegion.Notes;
            }
            set
            {
                DaylightingRegion.SetProperty("Notes", value);
            }
        }

        public uint LOn
        {
            get
            {
                return lOn;
            }
            set
            {
                if (lOn != value)
                {
                    lOn = value;
                    OnPropertyChanged("LOn");
                }
            }
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // Subscribing here means every change to the region's loads is checked for the last
            // load leaving.
            DescendantDimmedAndSwitchedLoads.CollectionChanged += DescendantDimmedAndSwitchedLoads_CollectionChanged;
        }

        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);
            switch (e.PropertyName)
            {
                case "Sensor1":
                    // Only the primary sensor becoming null triggers the cleanup. Assigning a new
                    // primary sensor, or any change to Sensor2, does nothing here.
                    if (null == Sensor1)
                    {
                        UnassignLoadsOnPrimarySensorUnassign();
                    }
                    break;

                default:
                    break;
            }
        }

        private void DescendantDimmedAndSwitchedLoads_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A deleted region is skipped, so no sensor unassignment is issued while it is torn
            // down. Otherwise, losing the last load drops both sensors.
            if (!IsDeleted && DescendantDimmedAndSwitchedLoads.Count == 0)
            {
                UpdateSensorAssignment();
            }
        }

        public void AssignSensor(SensorModelView sensorModelView)
        {
            DaylightingRegion.AssignSensor(sensorModelView.Sensor);
        }

        public void UnassignSensor(SensorModelView sensorModelView)
        {
            DaylightingRegion.UnassignSensor(sensorModelView.Sensor);
        }

        /// <summary>
        /// Subscribe to any activated sensors on the daylighting region
        /// </summary>
        public void SubscribeToActivatedSensorsReading()
        {
            SubscribeToActivatedSensorReading(Sensor1);
            SubscribeToActivatedSensorReading(Sensor2);
        }

        private static void SubscribeToActivatedSensorReading(SensorModelView sensor)
        {
            // Sensors that are missing, or not both assigned and activated, are skipped, as are
            // those whose connection is not a daylighting connection.
            if (sensor is null || !sensor.IsAssignedAndActivated)
            {
                return;
            }

            if (sensor.SensorConnectionAssignedTo is DaylightingSensorConnectionModelView modelView)
            {
                modelView.SubscribeToSensorReading();
            }
        }
        
        /// <summary>
        /// If all the Switch Legs are unassigned , unassign DaylightSensor On the Switch Leg
        /// </summary>
        private void UpdateSensorAssignment()
        {
            if ( Sensor2 != null)
            {
                UnassignSensor(Sensor2);
            }
            if (Sensor1 != null)
            {
                UnassignSensor(Sensor1);
            }
        }

        public void EstablishNormalizedValueCurve()
        {
            int maxLightLevelOffValue = 0;
            GainGroupModelView maxLightLevelOffGainGroup = null;
            // Fetch gain group model view with max light level off value
            maxLightLevelOffGainGroup = GainGroupModelViewCollection.OrderByDescending(gainGroup => gainGroup.WorkPlaneLightLevelOff).First();
            maxLightLevelOffValue = maxLightLevelOffGainGroup.WorkPlaneLightLevelOff;

            // The master gain is reset to the configured default before any gain is derived from
            // it. The brightest group is then given that gain in full.
            MasterGain = DefaultDayLightingCommissioningValues.Instance.DefaultMasterGain;
            // Normalize gain group values
            maxLightLevelOffGainGroup.GainGroup.NormalizedValue = 100;

            //Setting GainGroupModelView.Gain value 
            maxLightLevelOffGainGroup.Gain = MasterGain;
            ((GainGroupRuntimeDomainObject)maxLightLevelOffGainGroup.GainGroup.RuntimeDomainObject).Gain = MasterGain.Value;
            // Pauses for the configured delay between commands after the reference group's runtime
            // gain is sent.
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);

            foreach (GainGroupModelView gainGroup in GainGroupModelViewCollection)
            {
                if (gainGroup!=maxLightLevelOffGainGroup)
                {

                    // Each other group is scaled against the brightest one using truncating
                    // integer division. With a maximum of 500, a group at 333 gets 33300 / 500 =
                    // 66, and with a master gain of 200 its runtime gain is 200 * 66 / 100 = 132.
                    // A maximum of zero would throw on the division.
                    gainGroup.GainGroup.NormalizedValue = (uint)(gainGroup.WorkPlaneLightLevelOff * 100) / (uint)maxLightLevelOffValue;
                    //Setting GainGroupModelView.Gain value 
                    gainGroup.Gain = MasterGain * gainGroup.GainGroup.NormalizedValue / 100;
                    ((GainGroupRuntimeDomainObject)gainGroup.GainGroup.RuntimeDomainObject).Gain = (MasterGain * gainGroup.GainGroup.NormalizedValue / 100).Value;
                }
            }
        }

        public void UpdateRuntimeMasterGain(uint masterGainValue)
        {
            // The runtime object is written before the model, so the runtime value is sent first
            // and then stored through SetProperty.
            RuntimeDomainObject.Gain = masterGainValue;
            MasterGain = masterGainValue;
        }

        public void SetAllGainGroupsRuntimeGain()
        {
            foreach (GainGroupModelView gainGroup in GainGroupModelViewCollection)
            {
                // Every gain group must have a Gain, since Value throws on null. One pause follows
                // the whole loop rather than each group.
                GainGroupModelView.SetGainGroupRuntimeGain(gainGroup, gainGroup.Gain.Value);
            }
            // waiting between commands so the gain updates do not affect other commands
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        public void UnassignLoadsOnPrimarySensorUnassign()
        {
            // The loop runs over a copy, so removals from DescendantDimmedAndSwitchedLoads during
            // the loop do not break the enumeration.
            List<IDaylightableModelView> descendantLoads = new List<IDaylightableModelView>(DescendantDimmedAndSwitchedLoads);
            foreach (IDaylightableModelView descendantLoad in descendantLoads)
            {
                // For each load, the area and zone counts are updated before it is unassigned from
                // its gain group, and the selected row index is reset afterwards.
                descendantLoad.UpdateDescendantSensorAssignedSwitchLegCountForAreaAndZone();
                descendantLoad.GainGroupAssignedTo.UnassignDaylightable(descendantLoad);
                descendantLoad.ResetSelectedRowIndexForAreaAndZone();
            }

            // With the primary sensor gone, the secondary sensor is released too.
            if (Sensor2 != null)
            {
                UnassignSensor(Sensor2);
            }
        }
        
        public GainGroupModelView AddNewGainGroup()
        {
            // The domain object creates the gain group, and its model view is then looked up in
            // the gain group collection.
            GainGroup gainGroup = DaylightingRegion.AddNewGainGroup();
            return GainGroupModelViewCollection.GetModelView(gainGroup);
        }
    }
}
