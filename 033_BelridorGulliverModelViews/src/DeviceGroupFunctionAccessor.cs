/*
 * Gathers the button groups a user can assign for the devices of a device group, held in Data,
 * into one observable list. The list is created and filled on first read.
 * FillAllButtonGroupCollection rebuilds it in place, while the add and remove helpers patch it one
 * device at a time. Control station devices contribute their first ShadeGroupCount button-type
 * groups plus their last one. Other devices contribute button-type groups that have at least one
 * allowable standalone template, except on custom QS keypads. When DeviceModelView is set, only
 * that device is considered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provides the button groups of the devices of a device group.
    /// </summary>
    public class DeviceGroupFunctionAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Null until the first read of AllButtonGroupCollection.
        /// </summary>
        private ObservableCollection<ModelViewBase> allButtonGroupCollection;

        /// <summary>
        /// Chains to the three-argument constructor with null between the group and the option
        /// type.
        /// </summary>
        public DeviceGroupFunctionAccessor(DeviceGroupModelViewBase deviceGroup, InputOutputOptionType optionType)
            : this(deviceGroup, null, optionType)
        {
        }

        /// <summary>
        /// The functions of one device of the group, or of every device when deviceModelView is null (then
        /// devices added to or removed from the group add or remove their button groups).
        /// </summary>
        public DeviceGroupFunctionAccessor(DeviceGroupModelViewBase deviceGroup, DeviceModelViewBase deviceModelView, InputOutputOptionType optionType)
            : base(optionType)
        {
            Data = deviceGroup;
            DeviceModelView = deviceModelView;
            if (deviceModelView == null)
            {
                deviceGroup.DeviceModelViewCollection.CollectionChanged += DeviceModelViewCollection_CollectionChanged;
            }
            deviceGroup.PropertyChanged += Any_PropertyChanged;
        }

        /// <summary>
        /// DeviceModelViewBase
        /// </summary>
        public DeviceModelViewBase DeviceModelView { get; private set; }

        /// <summary>
        /// Get all the Buttons
        /// </summary>
        public ObservableCollection<ModelViewBase> AllButtonGroupCollection
        {
            get
            {
                if (allButtonGroupCollection == null)
                {
                    // Assigned before filling: the fill helpers read this property, and the
                    // non-null field keeps those reads from starting a second fill.
                    allButtonGroupCollection = new ObservableCollection<ModelViewBase>();
                    FillAllButtonGroupCollection();
                }
                return allButtonGroupCollection;
            }
        }

        private void DeviceModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    // Only appends the new devices' groups; the Contains checks in the helper keep
                    // entries already listed from doubling.
                    foreach (DeviceModelViewBase deviceModelView in e.NewItems)
                    {
                        AddButtonGroupForDeviceModelView(deviceModelView);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        foreach (DeviceModelViewBase deviceModelView in e.OldItems)
                        {
                            RemoveButtonGroupForDeviceModelView(deviceModelView);
                        }
                    }
                    // Replace, Move and Reset actions leave the list unchanged.
                    break;
            }
        }

        private void Any_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A full refill runs both when the source groups change and when ShadeGroupCount
            // changes, since ShadeGroupCount sets how many groups each control station device
            // contributes.
            if (e.PropertyName == "AllButtonGroupCollection")
            {
                FillAllButtonGroupCollection();
            }
            if(e.PropertyName == "ShadeGroupCount")
            {
                FillAllButtonGroupCollection();
            }
        }

        /// <summary>
        /// Fill Buttons for all DMV
        /// </summary>
        private void FillAllButtonGroupCollection()
        {
            // Cleared in place so bindings keep the same collection instance. When the field is
            // still null, the helpers' first property read creates and fills it.
            if (allButtonGroupCollection != null)
                allButtonGroupCollection.Clear();
            // Data must be a DeviceGroupModelViewBase here. For control station devices the
            // helpers also cast it to ControlStationModelView, so in that case it must be both.
            var deviceGroup = (DeviceGroupModelViewBase)Data;
            if (DeviceModelView != null)
                AddButtonGroupForDeviceModelView(DeviceModelView);
            else
            {
                foreach (var deviceModelView in deviceGroup.DeviceModelViewCollection)
                {
                    AddButtonGroupForDeviceModelView(deviceModelView);
                }
            }
        }

        /// <summary>
        /// Add Buttons for given DMV
        /// </summary>
        private void AddButtonGroupForDeviceModelView(DeviceModelViewBase deviceModelView)
        {
            var controlStationDeviceMV = deviceModelView as ControlStationDeviceModelView;
            if (deviceModelView.DeviceFamilyType == DeviceFamily.ControlStationDevice)
            {
                var allButtonGroups = deviceModelView.ChildButtonGroupModelViewCollection.Where(buttongroup => buttongroup.ButtonGroup.LogicalButtonTypes == LogicalButtonTypes.Buttons).ToList();
                // Worked example: ShadeGroupCount 2 and button-type groups [A, B, C, D] add A and
                // B, then D as the last group. Having fewer groups than ShadeGroupCount adds them
                // all, and none at all adds nothing. When the count equals the number of groups,
                // the last one is already listed and Contains skips it.
                for (int i = 0; i < ((ControlStationModelView)Data).ShadeGroupCount && i < allButtonGroups.Count; i++)
                {
                    if (!AllButtonGroupCollection.Contains(allButtonGroups[i]))
                        AllButtonGroupCollection.Add(allButtonGroups[i]);
                }
                if(allButtonGroups.Count > 0 && !AllButtonGroupCollection.Contains(allButtonGroups[allButtonGroups.Count - 1]))
                    AllButtonGroupCollection.Add(allButtonGroups[allButtonGroups.Count - 1]);
            }
            else
            {
                foreach (ButtonGroupModelView buttonGroupModelView in deviceModelView.ChildButtonGroupModelViewCollection)
                {
                    if (buttonGroupModelView.ButtonGroup.LogicalButtonTypes == LogicalButtonTypes.Buttons &&
                    buttonGroupModelView.AllowableStandaloneQSTemplateInfosForThisButtonGroup.Any() &&
                    !AllButtonGroupCollection.Contains(buttonGroupModelView))
                    {
                        // Skipped only when the device is a control station device model view
                        // whose domain device is a custom QS keypad.
                        if (controlStationDeviceMV == null || ((DomainDeviceBase)controlStationDeviceMV.ControlStationDevice).IsCustomQSKeypad == false)
                        {
                            AllButtonGroupCollection.Add(buttonGroupModelView);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Remove Buttons for given DMV
        /// </summary>
        private void RemoveButtonGroupForDeviceModelView(DeviceModelViewBase deviceModelView)
        {
            // For QS shade devices the device model view itself is removed, since the list holds
            // ModelViewBase items; Remove on an absent item does nothing.
            if (deviceModelView.DeviceFamilyType == DeviceFamily.QSShadeDevice)
            {
                AllButtonGroupCollection.Remove(deviceModelView);
            }
            else if (deviceModelView.DeviceFamilyType == DeviceFamily.ControlStationDevice)
            {
                var allButtonGroups = deviceModelView.ChildButtonGroupModelViewCollection.Where(buttongroup => buttongroup.ButtonGroup.LogicalButtonTypes == LogicalButtonTypes.Buttons).ToList();
                // The loop stops at the last group when there are fewer than ShadeGroupCount,
                // matching the add path.
                if (allButtonGroups.Count > 0)
                {
                    for (int i = 0; i < ((ControlStationModelView)Data).ShadeGroupCount && i < allButtonGroups.Count; i++)
                    {
                        AllButtonGroupCollection.Remove(allButtonGroups[i]);
                    }
                    if(AllButtonGroupCollection.Contains(allButtonGroups[allButtonGroups.Count - 1]))
                        AllButtonGroupCollection.Remove(allButtonGroups[allButtonGroups.Count - 1]);
                }
            }
            else
            {
                foreach (ButtonGroupModelView buttonGroupModelView in deviceModelView.ChildButtonGroupModelViewCollection)
                {
                    // Removes every button-type group, including ones the add path skipped; Remove
                    // simply returns false for those.
                    if (buttonGroupModelView.ButtonGroup.LogicalButtonTypes == LogicalButtonTypes.Buttons)
                    {
                        AllButtonGroupCollection.Remove(buttonGroupModelView);
                    }
                }
            }
        }
        public override object Data
        {
            get;
            protected set;
        }

        /// <summary>
        /// Initialize the input output option types 
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }
    }
}
