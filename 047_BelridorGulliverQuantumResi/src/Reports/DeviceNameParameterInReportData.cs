/*
 * Keeps a grouped, checkable list of the project's in-use device templates for a report, and saves
 * the check states as a project preference. The groups are built lazily the first time
 * AvailableControlCategories is read, with one group per report category. Each template that is
 * used on floors is placed in the group its model resolves to. Events from the project's template
 * collection and from each template's usage count add or remove items as usage changes, while a
 * check change on any group rewrites the whole preference as JSON. Cleanup must be called when
 * this object is no longer needed, because the constructor attaches handlers to objects owned by
 * the project.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

using Newtonsoft.Json;

#nullable enable

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Raises PropertyChanged by forwarding whatever property name a group reports, so bindings on
    /// this object follow group and item check changes.
    /// </summary>
    public class DeviceNameParameterInReportData : INotifyPropertyChanged
    {
        /// <summary>
        /// Null until AvailableControlCategories is first read; InitializeCategories assigns it.
        /// </summary>
        protected ObservableCollection<GroupOfNameParameterItem>? availableControlCategories;
        /// <summary>
        /// Key under which the item check states are read and written as a project preference.
        /// </summary>
        protected readonly PreferenceInfoType preferenceInfoType;

        /// <summary>
        /// Needs a loaded project, since the result of Project.Fetch() is dereferenced. Each
        /// existing template gets a usage-count handler and the collection gets an add/remove
        /// handler; the categories themselves are not built here.
        /// </summary>
        public DeviceNameParameterInReportData(PreferenceInfoType preferenceInfoType)
        {
            this.preferenceInfoType = preferenceInfoType;
            var project = Project.Fetch()!;
            project.ObservableDeviceTemplates.CollectionChanged += ObservableDeviceTemplates_CollectionChanged;
            foreach (DeviceTemplateReadOnly deviceTemplate in project.ObservableDeviceTemplates)
            {
                HookUnHookPropertyChange(deviceTemplate, DeviceTemplates_PropertyChanged, false);
            }
        }

        #region Public Properties

        public ObservableCollection<GroupOfNameParameterItem> AvailableControlCategories
        {
            get
            {
                // Builds the groups on first access; later reads return the same collection.
                if (availableControlCategories == null) InitializeCategories();
                return availableControlCategories!;
            }
        }
        #endregion

        /// <summary>
        /// Reading AvailableControlCategories here builds the groups if they do not exist yet; each
        /// group is then marked enabled.
        /// </summary>
        internal void SelectAllCategories()
        {
            foreach (var groupOfNameParameterItem in AvailableControlCategories)
            {
                groupOfNameParameterItem.IsEnabled = true;
            }
        }

        internal void DeSelectAllCategories()
        {
            foreach (var groupOfNameParameterItem in AvailableControlCategories)
            {
                groupOfNameParameterItem.IsEnabled = false;
            }
        }

        /// <summary>
        /// Always removes the handler first, so hooking the same item twice leaves one subscription
        /// and unhooking an item that was never hooked does nothing. Items that do not implement
        /// INotifyPropertyChanged are ignored.
        /// </summary>
        protected void HookUnHookPropertyChange(object item, PropertyChangedEventHandler eventHandler, bool isOnlyUnhookEventHandler)
        {
            if (item is INotifyPropertyChanged notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= eventHandler;
                if (!isOnlyUnhookEventHandler)
                {
                    notifyPropertyChanged.PropertyChanged += eventHandler;
                }
            }
        }

        /// <summary>
        /// Only a change to the usage count matters: a count above zero adds the template's item to
        /// its group and zero removes it, so a template that stops being used on every floor leaves
        /// the report list.
        /// </summary>
        private void DeviceTemplates_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TemplateUsersCountOnFloors")
            {
                DeviceTemplateReadOnly? changedTemplate = sender as DeviceTemplateReadOnly;

                if (changedTemplate != null)
                {
                    OnReportItemUpdated(changedTemplate, changedTemplate.TemplateUsersCountOnFloors.CountInProject > 0);
                }
            }
        }

        protected virtual void ReportItemGroup_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Any IsEnabled change writes every item of every group to the preference, not just
            // the changed one; for example, three groups with two items each store all six
            // entries, which InitializeCategories later matches back by Name.
            if (e.PropertyName == nameof(NameParameterItemForReport.IsEnabled))
            {
                // Serializing the items as a JSON string
                string jsonString = JsonConvert.SerializeObject(AvailableControlCategories.SelectMany(item => item.ChildReportItems));
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(preferenceInfoType, PreferenceTypes.Project, jsonString);
            }
            // Forwarded for every property name, including IsEnabled, so listeners hear all group
            // changes.
            OnPropertyChanged(e.PropertyName!);
        }

        /// <summary>
        /// Only Add and Remove are handled, each for the template at index zero of NewItems or
        /// OldItems. An added template is listed only if it is already in use, and it gets the
        /// usage handler so it can join later; a removed template leaves its group and loses the
        /// handler.
        /// </summary>
        private void ObservableDeviceTemplates_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                var changedTemplate = (DeviceTemplateReadOnly)e.NewItems[0]!;
                OnReportItemUpdated(changedTemplate, changedTemplate.TemplateUsersCountOnFloors.CountInProject > 0);
                HookUnHookPropertyChange(changedTemplate, DeviceTemplates_PropertyChanged, false);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                var changedTemplate = (DeviceTemplateReadOnly)(e.OldItems[0])!;
                OnReportItemUpdated(changedTemplate, false);
                HookUnHookPropertyChange(changedTemplate, DeviceTemplates_PropertyChanged, true);
            }
        }

        /// <summary>
        /// Undoes every subscription this object made: the group handlers first, then each group's
        /// own CleanUp, then the per-template and collection handlers. The group part is skipped
        /// when the categories were never built.
        /// </summary>
        public void Cleanup()
        { 
            if (availableControlCategories != null)
            {
                foreach (var groupOfNameParameterItem in availableControlCategories)
                {
                    HookUnHookPropertyChange(groupOfNameParameterItem, ReportItemGroup_PropertyChanged, true);
                    groupOfNameParameterItem.CleanUp();
                }
            }
            var project = Project.Fetch()!;
            foreach (DeviceTemplateReadOnly deviceTemplate in project.ObservableDeviceTemplates)
            {
                HookUnHookPropertyChange(deviceTemplate, DeviceTemplates_PropertyChanged, true);
            }
            project.ObservableDeviceTemplates.CollectionChanged -= ObservableDeviceTemplates_CollectionChanged;
        }

        /// <summary>
        /// Builds one empty group per category that is available in the system layout report, then
        /// fills the groups from templates in use, restoring each item's check state from the saved
        /// JSON. The field is assigned before the loop so that GetItemGroup, reached through
        /// OnReportItemUpdated, reads it through AvailableControlCategories without re-entering
        /// this method.
        /// </summary>
        protected virtual void InitializeCategories()
        {
            // initialize the categories
            availableControlCategories = new ObservableCollection<GroupOfNameParameterItem>();
            foreach (var reportControlCategoryType in BomControlCategoryFamilyTypesMapInfo.AvailableControlCategories
                .Where(cat => cat.IsAvailableInSystemLayoutReport()))
            {
                var groupOfNameParameterItem = new GroupOfNameParameterItem(reportControlCategoryType);
                HookUnHookPropertyChange(groupOfNameParameterItem, ReportItemGroup_PropertyChanged, false);
                availableControlCategories.Add(groupOfNameParameterItem);
            }
            IEnumerable<NameParameterItemForReport>? selectedItemsForReport = null;
            // With no saved preference, selectedItemsForReport stays null and every item starts
            // unchecked.
            var savedPreference = Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, PreferenceTypes.Project);
            if (savedPreference != null)
            {
                selectedItemsForReport = JsonConvert.DeserializeObject<IEnumerable<NameParameterItemForReport>>((string)savedPreference.PreferenceValue);
            }

            foreach (var deviceTemplate in Project.Fetch()!.ObservableDeviceTemplates.Where(dt => dt.TemplateUsersCountOnFloors.CountInProject > 0))
            {
                // Example: a template whose ModelNumber matches a saved entry with IsEnabled true
                // starts checked; a template with no matching entry, or whose saved IsEnabled is
                // null, starts as false.
                bool? isEnabled = false;
                if (selectedItemsForReport != null && selectedItemsForReport.Any())
                {
                    var savedItem = selectedItemsForReport.FirstOrDefault(item => item.Name == deviceTemplate.ModelNumber);
                    if (savedItem != null) isEnabled = savedItem.IsEnabled;
                }
                isEnabled ??= false;

                OnReportItemUpdated(deviceTemplate, true, isEnabled);
            }
        }

        /// <summary>
        /// Finds the template's group, then its item by Name equal to ModelNumber. A new item is
        /// created only when none exists, so itemCheckState applies only to new items and an
        /// existing item keeps its check state. Adding skips items already present and removing
        /// skips absent ones, so repeated calls change nothing; templates with no matching group
        /// are ignored.
        /// </summary>
        protected virtual void OnReportItemUpdated(DeviceTemplateReadOnly deviceTemplate, bool isAdded, bool? itemCheckState = null)
        {
            var itemGroup = GetItemGroup(deviceTemplate);
            if (itemGroup != null)
            {
                var existingItem = itemGroup.ChildReportItems.FirstOrDefault(ci => ci.Name == deviceTemplate.ModelNumber);
                if (existingItem == null)
                {
                    existingItem = new NameParameterItemForReport(deviceTemplate.Id, deviceTemplate.ModelNumber) { IsEnabled = itemCheckState };
                }
                if (itemGroup != null)
                {
                    if (isAdded && !itemGroup.ChildReportItems.Contains(existingItem))
                    {
                        itemGroup.AddReportItem(existingItem);
                    }
                    else if (!isAdded && itemGroup.ChildReportItems.Contains(existingItem))
                    {
                        itemGroup.RemoveReportItem(existingItem);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the model's mapped category, then overrides it: H4NBox enclosures go to
        /// POWER, EcoSysTIDModule to GATEWAY and Box to NONE, while other enclosures keep the
        /// mapped value. Models without enclosure info that are standard window shade control
        /// stations go to POWERCONTROL. Returns the first group with that category, or null when no
        /// group was built for it.
        /// </summary>
        protected GroupOfNameParameterItem? GetItemGroup(DeviceTemplateReadOnly deviceTemplate)
        {
            ReportControlCategoryTypeOptions? category = BomControlCategoryFamilyTypesMapInfo.GetControlCategory(deviceTemplate.ModelInfo);
            if (deviceTemplate.ModelInfo.EnclosureInfo is EnclosureInfo enclosureInfo)
            {
                if (enclosureInfo.EnclosureType is EnclosureType.H4NBox) category = ReportControlCategoryTypeOptions.POWER;
                else if (enclosureInfo.EnclosureType is EnclosureType.EcoSysTIDModule) category = ReportControlCategoryTypeOptions.GATEWAY;
                else if (enclosureInfo.EnclosureType is EnclosureType.Box) category = ReportControlCategoryTypeOptions.None;
            }
            else if (deviceTemplate.ModelInfo.ControlStationDeviceInfo is ControlStationDeviceInfo controlStationDeviceInfo &&
                           controlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StandardWindowShade)
            {
                category = ReportControlCategoryTypeOptions.POWERCONTROL;
            }
            // Reading AvailableControlCategories here builds the groups on first use.
            var itemGroup = AvailableControlCategories.OfType<GroupOfNameParameterItem>().FirstOrDefault(group => group.Category == category);
            return itemGroup;
        }
        public event PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
