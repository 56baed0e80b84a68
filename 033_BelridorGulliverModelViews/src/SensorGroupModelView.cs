/*
 * Presents a group of sensors as one device by combining its child sensors. Activation, connection
 * assignment and programmability require every child; ceiling-device parentage needs any one
 * child. Assignment text and device associations are merged from all children. ChildSensors
 * rebuilds the child list from the domain group on every read and maps each child to its cached
 * model view, so each aggregate property walks the group again. Group-level data such as the model
 * number, group info, secondary-sensor flags and supported sensor types comes from the SensorGroup
 * domain object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// The Class for SensorGroupModelView
    /// </summary>
    public class SensorGroupModelView : SensorBaseModelView,
                                                IParentModelViewType<SensorGroupModelView, SensorGroup>
    {
        #region Properties
        /// <summary> 
        /// Gets the Device Availability Status to check if the 
        /// device IsActivated (on/off) property
        /// </summary>
        public override bool IsActivated
        {
            get
            {
                // An empty group counts as activated, because All returns true for no elements.
                return ChildSensors.All(x => x.IsActivated);
            }
        }

        public override string BelridorModelNumber
        {
            get
            {
                // Depends on ColorInfo, so DomainObject_PropertyChanged re-raises this property
                // when the color changes.
                return this.ModelInfo.GetFullBelridorModelNumber(this.ColorInfo);
            }
        }

        /// <summary>
        /// Gets if a sensor group has a secondary sensor.
        /// </summary>
        public bool HasSecondarySensor
        {
            get
            {
                bool hasSecondarySensor = false;

                // Falls back to false when the domain object is not a SensorGroup.
                if (this.DomainObject is Belridor.Gulliver.DomainObjects.SensorGroup)
                {
                    hasSecondarySensor = (this.DomainObject as SensorGroup).HasSecondarySensor;
                }

                return hasSecondarySensor;
            }
        }

        /// <summary>
        /// The Sensor Group associated with this Sensor Group Model View
        /// </summary>
        /// 
        internal Belridor.Gulliver.DomainObjects.SensorGroup SensorGroup
        {
            get
            {
                // Direct cast; the other members here rely on the domain object being a
                // SensorGroup.
                return (Belridor.Gulliver.DomainObjects.SensorGroup)base.DomainObject;
            }
        }

        /// <summary>
        /// Gets a bool that indicates whether all sensors of a sensor group are assigned to same device or not.
        /// </summary>
        public bool AllSensorsAssignedOnSameDevice
        {
            get
            {
                return this.SensorGroup.AllSensorsAssignedOnSameDevice;
            }
        }

        /// <summary>
        /// Gets Sensor Group information.
        /// </summary>
        public SensorGroupInfo SensorGroupInfo
        {
            get
            {
                return this.SensorGroup.ModelInfo.SensorGroupInfo;
            }
        }

        public bool IsPrimarySensorAssigned
        {
            get
            {
                // Always false for groups without a secondary sensor.
                return this.HasSecondarySensor && this.SensorGroup.IsPrimarySensorAssigned;
            }
        }

        [ReadOnly(true)]
        public override string DisplayName
        {
            get
            {
                // Groups with a secondary sensor show their full path without the root area; other
                // groups show the base name.
                if (this.HasSecondarySensor)
                {
                    return this.FullPathWithoutRootArea;
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }

        /// <summary>
        /// Gets the assigned to.
        /// </summary>
        /// <returns></returns>
        public override string AssignedTo
        {
            get
            {
                string returnString = "";

                foreach (SensorModelView item in this.ChildSensors)
                {
                    string assignedToValue = item.AssignedTo;

                    if (!string.IsNullOrEmpty(assignedToValue))
                    {
                        // Numbers each child's text by its 1-based position and repeats the prefix
                        // after every line break, so the second child with "A\nB" gives "2. A\n2.
                        // B". Children with no assignment are skipped but keep their number.
                        assignedToValue = string.Format("{0}. {1}", this.ChildSensors.ToList().IndexOf(item) + 1, assignedToValue);
                        assignedToValue = assignedToValue.Replace("\n", string.Format("\n{0}. ", this.ChildSensors.ToList().IndexOf(item) + 1));

                        if (string.IsNullOrEmpty(returnString))
                        {
                            returnString = assignedToValue;
                        }
                        else
                        {
                            // Child entries are joined with newlines; the result is an empty
                            // string when no child is assigned.
                            returnString = string.Format("{0}\n{1}", returnString, assignedToValue);
                        }
                    }
                }
                return returnString;
            }
        }

        public bool IsAssignable
        {
            get
            {
                // Sensor groups always report themselves as assignable.
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Determines whether sensor supports accessors.
        /// Review : de5189838
        /// </summary>
        /// <returns>
        ///   <c>true</c> if sensor supports accessors; otherwise, <c>false</c>.
        /// </returns>
        public override bool DoesSensorSupportAccessors()
        {
            // Accessors need the two-state-output sensor type flag, and they are unavailable for
            // product types matched by the configuration check.
            return !GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() &&
                    ((this.SensorGroup.SensorTypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.TwoStateOutput) == Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.TwoStateOutput);
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // The properties helper is created after base initialization has run.
            this.PropertiesModelView = new DevicePropertiesHelper(this);
        }

        public override bool IsSensorTypeSupported()
        {
            // Same two-state-output flag test as DoesSensorSupportAccessors, without the product
            // type check.
            return ((this.SensorGroup.SensorTypes & Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.TwoStateOutput) == Belridor.Gulliver.InfoObjects.ModelInfo.SensorTypes.TwoStateOutput);
        }
        /// <summary>
        /// Gets all Visor sensors.
        /// </summary>
        public IEnumerable<SensorModelView> ChildSensors
        {
            get
            {
                // A new list is built on every read; AssignedTo reads this again for each IndexOf
                // lookup.
                List<SensorModelView> sensors = new List<SensorModelView>();

                foreach (Sensor sensor in this.SensorGroup.GetChildSensors())
                {
                    sensors.Add(SensorModelView.GetSensorModelViewFromCache(sensor));
                }

                return sensors;
            }
        }

        /// <summary>
        /// Gets the device sensor association model views associated to the device model view.
        /// </summary>
        public override IEnumerable<DeviceSensorAssociationModelView> DeviceSensorAssociationModelView
        {
            get
            {
                // Returns null rather than an empty sequence when the group has no children, and
                // Union drops associations repeated across children.
                IEnumerable<DeviceSensorAssociationModelView> deviceSensorAssociations = null;
                foreach (SensorModelView item in ChildSensors)
                {
                    if (deviceSensorAssociations == null)
                    {
                        deviceSensorAssociations = item.DeviceSensorAssociationModelView;
                    }
                    else
                    {
                        deviceSensorAssociations = deviceSensorAssociations.Union(item.DeviceSensorAssociationModelView);
                    }
                }
                return deviceSensorAssociations;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is sensor connection assigned.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is sensor connection assigned; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSensorConnectionAssigned
        {
            get
            {
                // Also true for an empty group.
                return ChildSensors.All(sensor => sensor.IsSensorConnectionAssigned);
            }
        }

        /// <summary>
        /// DES 4899373 Gets whether a sensor grouup is child of an IR Controller of RF Receiver and therefore 
        /// cannot be reassigned to a qroup ID.
        /// </summary>
        public bool IsSensorChildOfCeilingDevice
        {
            get
            {
                // A single child under a ceiling device is enough to mark the whole group.
                return ChildSensors.Any(sensor => sensor.IsSensorChildOfCeilingDevice);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a programmable sensor device.
        /// </summary>
        public override bool IsProgrammableDevice
        {
            get
            {
                // Every child must be programmable; an empty group counts as programmable.
                return ChildSensors.All(sensor => sensor.IsProgrammableDevice);
            }
        }

        public int GetAvailableSensorConnectionsCount(DeviceModelViewBase targetDevice)
        {
            // The count comes from the domain group for the target's underlying device.
            return SensorGroup.GetAvailableSensorConnectionsCount(targetDevice.Device);
        }

        public int GetAvailableDeviceSensorAssociationCount(DeviceModelViewBase targetDevice)
        {
            // Like GetAvailableSensorConnectionsCount, this passes the target's underlying device
            // to the domain group.
            return SensorGroup.GetAvailableDeviceSensorAssociationCount(targetDevice.Device);
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the model number when the color changes, before base handling runs.
            if (e.PropertyName == "ColorInfo")
            {
                OnPropertyChanged("BelridorModelNumber");
            }
            base.DomainObject_PropertyChanged(sender, e);
        }
    }
}
