/*
 * Keeps one checkable item per used model number, grouped by control category, and answers whether
 * a template's name appears on the loop drawing. InitializeCategories builds the groups and seeds
 * each item from the JSON list saved in the project preference, falling back to the
 * All_Device_Name flag. OnReportItemUpdated filters each template through the project
 * BooleanOptions flags to add or remove its item. GetDeviceNameVisibility then reads that item's
 * IsEnabled back.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class DeviceNameParameterInLoopLayoutReportData : DeviceNameParameterInReportData, IDeviceNameVisibilityProvider
    {
        public DeviceNameParameterInLoopLayoutReportData(PreferenceInfoType preferenceInfoType) : base(preferenceInfoType)
        {
        }

        /// <summary>
        /// Read from the project preference on every access, so a changed flag applies on the next
        /// call without rebuilding anything.
        /// </summary>
        public LoopLayoutReportBooleanOptions CurrentBooleanOptions => (LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue("LoopLayoutReport", "BooleanOptions", PreferenceTypes.Project);

        /// <inheritdoc/>
        public bool GetDeviceNameVisibility(DeviceTemplateReadOnly deviceTemplate)
        {
            // A null template, a missing category group or a missing child item all leave this
            // false.
            bool deviceNameVisible = false;

            if (deviceTemplate != null)
            {
                GroupOfNameParameterItem? deviceTemplateFamilyItemGroup = GetItemGroup(deviceTemplate);

                if (deviceTemplateFamilyItemGroup != null)
                {
                    NameParameterItemForReport? childItem = deviceTemplateFamilyItemGroup.ChildReportItems.FirstOrDefault(ci => ci.Name == deviceTemplate.ModelNumber);

                    // A null IsEnabled, meaning the item was never checked or unchecked, counts as
                    // hidden, the same as false.
                    deviceNameVisible = childItem?.IsEnabled == true;
                }
            }
            return deviceNameVisible;
        }

        protected override void InitializeCategories()
        {
            // Replaces the whole collection. It adds one group per category that passes
            // IsAvailableInSystemLayoutReport, and hooks each group's change handler before the
            // group is added.
            availableControlCategories = new ObservableCollection<GroupOfNameParameterItem>();

            foreach (var category in Belridor.Gulliver.InfoObjects.ModelInfo.BomControlCategoryFamilyTypesMapInfo.AvailableControlCategories.Where(cat => cat.IsAvailableInSystemLayoutReport()))
            {
                var itemGroup = new GroupOfNameParameterItem(category);

                HookUnHookPropertyChange(itemGroup, ReportItemGroup_PropertyChanged, false);

                availableControlCategories.Add(itemGroup);
            }

            // Handle saved prefernce data settings.
            IEnumerable<NameParameterItemForReport>? savedNameItems = null;

            // With no stored preference, savedNameItems stays null and every item takes the
            // default computed below.
            var preference = Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, PreferenceTypes.Project);
            
            if (preference != null)
                savedNameItems = JsonConvert.DeserializeObject<IEnumerable<NameParameterItemForReport>>((string)preference.PreferenceValue);

            // Only templates placed at least once in the project get an item.
            foreach (DeviceTemplateReadOnly deviceTemplate in Project.Fetch().ObservableDeviceTemplates.Where(dt => dt.TemplateUsersCountOnFloors.CountInProject != 0))
            {
                bool? itemCheckState = null;
                if (savedNameItems != null && savedNameItems.Any())
                {
                    var existingItem = savedNameItems.FirstOrDefault(item => item.Name == deviceTemplate.ModelNumber);
                    if (existingItem != null)
                        itemCheckState = existingItem.IsEnabled;
                }

                // A saved state wins. Otherwise the item starts checked exactly when
                // All_Device_Name is set. For example, a saved false stays false even with
                // All_Device_Name on.
                itemCheckState = itemCheckState ?? (CurrentBooleanOptions & LoopLayoutReportBooleanOptions.All_Device_Name) == LoopLayoutReportBooleanOptions.All_Device_Name;

                OnReportItemUpdated(deviceTemplate, true, itemCheckState);
            }
        }

        /// <summary>
        /// The itemCheckState value only seeds a newly created item. An item that already exists
        /// keeps its own IsEnabled.
        /// </summary>
        protected override void OnReportItemUpdated(DeviceTemplateReadOnly deviceTemplate, bool isAdded, bool? itemCheckState = null)
        {
            var model = deviceTemplate.ModelInfo;
            bool optionIsAdded = (CurrentBooleanOptions & LoopLayoutReportBooleanOptions.Occupancy_Device_Name) == LoopLayoutReportBooleanOptions.Occupancy_Device_Name;
            bool optionIsSensorAssociatedDeviceAdded = (CurrentBooleanOptions & LoopLayoutReportBooleanOptions.Sensor_Associated_Device_Name) == LoopLayoutReportBooleanOptions.Sensor_Associated_Device_Name;
            bool optionIsWallsNNLD = (CurrentBooleanOptions & LoopLayoutReportBooleanOptions.Wall_NightLights_NLD_Device_Name) == LoopLayoutReportBooleanOptions.Wall_NightLights_NLD_Device_Name;

            bool isOblaniaDevice = model.IsOblaniaDevice();
            bool isDigital = model.IsDigitalDevice();
            // Non-digital containers, and enclosures whose type passes IsQSDinRailPanel, get
            // isDigital recomputed from the devices in every graphical enclosure using this
            // template. It becomes true if any of those devices passes IsEcosystemDaliDevice. The
            // new value replaces the earlier one, and finding no matching enclosure gives false.
            if ((!isDigital && model.IsContainer())
                || (model.EnclosureInfo != null && model.EnclosureInfo.EnclosureType.IsQSDinRailPanel()))
            {
                var oblaniaDeviceBySubnet = new List<ModelInfo>();
                foreach (GraphicalEnclosure graphicalEnclosure in Project.Fetch().ObservableGraphicalFloorPlans
                    .SelectMany(graphicalFloorPlan => graphicalFloorPlan.ObservableGraphicalObjects.OfType<GraphicalEnclosure>()
                        .Where(graphicalEnclosure => graphicalEnclosure.AssociatedDomainObject.AssociatedTemplate == deviceTemplate)))
                {
                    oblaniaDeviceBySubnet.AddRange(
                        graphicalEnclosure.AssociatedDomainObject.ObservableEnclosureDevices.Select(ed => ed.ModelInfo));
                }

                isDigital = oblaniaDeviceBySubnet.Any(info => info.IsEcosystemDaliDevice());
            }

            // The item stays only if the device is digital or Occupancy_Device_Name is clear. It
            // must also have either IsOblaniaDevice true with Sensor_Associated_Device_Name set, or
            // IsOblaniaDevice false with Wall_NightLights_NLD_Device_Name set. For example, a
            // non-digital device with Occupancy_Device_Name set is removed whatever the other
            // flags are.
            isAdded = isAdded
                && (isDigital || !optionIsAdded)
                && ((isOblaniaDevice && optionIsSensorAssociatedDeviceAdded)
                    || (!isOblaniaDevice && optionIsWallsNNLD));

            var deviceTemplateFamilyItemGroup = GetItemGroup(deviceTemplate);

            if (deviceTemplateFamilyItemGroup != null)
            {
                var childItem = deviceTemplateFamilyItemGroup.ChildReportItems.FirstOrDefault(ci => ci.Name == deviceTemplate.ModelNumber);

                if (childItem == null)
                    childItem = new NameParameterItemForReport(deviceTemplate.Id, deviceTemplate.ModelNumber) { IsEnabled = itemCheckState };

                if (deviceTemplateFamilyItemGroup != null)
                {
                    // The Contains checks skip adding a present item or removing an absent one, so
                    // repeated calls leave the group unchanged.
                    if (isAdded && !deviceTemplateFamilyItemGroup.ChildReportItems.Contains(childItem))
                    {
                        deviceTemplateFamilyItemGroup.AddReportItem(childItem);
                    }
                    else if (!isAdded && deviceTemplateFamilyItemGroup.ChildReportItems.Contains(childItem))
                    {
                        deviceTemplateFamilyItemGroup.RemoveReportItem(childItem);
                    }
                }
            }
        }
        /// <summary>
        /// Re-filters every used template with no check state, so new items start with IsEnabled
        /// null, which reads as hidden. Templates no longer used are not visited, so their items
        /// remain.
        /// </summary>
        public void UpdateAvailableControlCategories()
        {
            foreach (DeviceTemplateReadOnly deviceTemplate in Project.Fetch().ObservableDeviceTemplates.Where(dt => dt.TemplateUsersCountOnFloors.CountInProject != 0))
            {
                OnReportItemUpdated(deviceTemplate, true);
            }
        }

    }
}
