/*
 * Keeps a per-area map of smart lamps whose programming selects the modified halogen dim curve,
 * and raises OnProjectNotificationDetected whenever that map gains or loses a lamp. Initialize
 * first fills the map from the project's root area on a worker thread, then subscribes to events
 * on every cached preset, area, emitter, device emitter properties and power-on state. Those
 * handlers re-run the curve checks for the affected chroma zone, area or lamp and call
 * AddToMapIfRequired or RemoveFromMapIfRequired, whose boolean results decide whether the event
 * fires. GenerateNewMessage reads the map under the same per-area locks to build the text shown to
 * the user.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.Notifications;

/// <summary>
/// Implements both the detector contract, whose Initialize, GenerateNewMessage and Dispose are used
/// here, and the change listener contract, through which HookDomainObjectChanged and
/// ReHookDomainObjectChangedEvents are reached.
/// </summary>
internal sealed class ModifiedHalogenDimCurveFirmwareUpdateNotificationDetector : IProjectNotificationDetector, IDomainObjectChangeListener
{
    #region members

    /// <summary>
    /// Curve ID compared with WarmDimCurveID on power-on states and device emitter power-on levels,
    /// and with the actual value of the FixtureModifiedHalogenCurve assignment parameter.
    /// </summary>
    private const int ModifiedHalogenDimCurveId = 5;

    // Consider which threads are using these as they are non-threadsafe collections.  Regular dictionary and list are optimized towards single threaded scenarios.
    private readonly ConcurrentDictionary<Area, List<SmartLamp>> smartLampToAreaMap = new();
    /// <summary>
    /// One lock object per area, created on demand with GetOrAdd; the add, remove and message paths
    /// lock it around that area's List&lt;SmartLamp&gt; in smartLampToAreaMap, and
    /// RemoveFromMapIfRequired drops it together with the map entry once the list empties.
    /// </summary>
    private readonly ConcurrentDictionary<Area, object> areaLocks = new();

    /// <summary>
    /// Object types whose cached instances are hooked and unhooked in bulk; the handlers reach
    /// preset assignments, scenes and power-on states from these roots.
    /// </summary>
    private readonly ObjectType[] objectTypesToWatch =
    [
        ObjectType.Preset,
        ObjectType.Area,
        ObjectType.AreaPresetMatrix,
        ObjectType.Emitter,
        ObjectType.DeviceEmitterProperties,
        ObjectType.PowerOnState
    ];

    #endregion

    #region IProjectNotificationDetector Members

    /// <summary>
    /// Occurs when conditions are met to show a given notification.
    /// </summary>
    public event EventHandler? OnProjectNotificationDetected;

    /// <summary>
    /// Gets the project notification type that is being detected for.
    /// </summary>
    public ProjectNotificationType ProjectNotificationType =>
        ProjectNotificationType.ModifiedHalogenCurveFirmwareCheck;

    #pragma warning disable CA1822
    #pragma warning disable IDE0079
    #pragma warning disable S1172
    /// <summary>
    /// Awaits the map fill before subscribing, so no handler runs until the map already holds the
    /// project's starting state.
    /// </summary>
    public async Task Initialize()
    {
        await InitializeMap();
        HookRequiredDomainObjectsChangeEvents();
    }
    #pragma warning restore S1172

    /// <summary>
    /// Builds one line per mapped area path, each followed by an indented bullet line per lamp made
    /// of zone name, path separator and lamp name. When any area is listed, the localized
    /// ModifiedHalogenDimCurveMessage, formatted with the localized smart lamps word, is put in
    /// front; an empty map gives an empty string. Example: one area with lamps L1 and L2 in zone Z
    /// yields the header, the area path, then two bullet lines ending in Z, separator, L1 and Z,
    /// separator, L2.
    /// </summary>
    public async Task<string> GenerateNewMessage()
    {
        // Written inside the worker lambda; the await ensures the assignment has happened before
        // it is returned.
        var returnValue = string.Empty;

        await Task.Run(() =>
        {
            var stringBuilder = new StringBuilder();

            foreach (var smartLampToAreaMapPair in smartLampToAreaMap)
            {
                stringBuilder.AppendLine(smartLampToAreaMapPair.Key.Path.FullPathWithoutRootAreaAndProcessorSystemName);

                // Locks the area's list so a concurrent add or remove cannot change it while it is
                // enumerated; GetOrAdd creates a lock if none is present for the area.
                lock (areaLocks.GetOrAdd(smartLampToAreaMapPair.Key, _ => new object()))
                {
                    foreach (var smartLamp in smartLampToAreaMapPair.Value)
                    {
                        stringBuilder.AppendFormat(
                            "  {0} {1}{2}{3}{4}",
                            ReportDocumentConstants.BulletString,
                            smartLamp.GetAssociatedZone()?.Name,
                            PathProvider.Separator,
                            smartLamp.Name,
                            Environment.NewLine);
                    }
                }
            }

            // Length is zero only when the map had no areas, because every area appends at least a
            // newline.
            if (stringBuilder.Length > 0)
            {
                var i18NReaderString = BelridorI18NReader.GetReader().GetInstance();
                var smartLampsString = i18NReaderString.GetString(I18NStringKey.SmartLampsString);
                // Inserting at position zero puts the header before the area listing.
                stringBuilder.Insert(0, i18NReaderString.GetString(
                    I18NStringKey.ModifiedHalogenDimCurveMessage,
                    smartLampsString));
            }

            returnValue = stringBuilder.ToString();
        });

        return returnValue;
    }

    // This need the usage of IDomainObjectChangeListener as the domain objects being listened to are not SmartLamp and cannot be initialized within this feature framework.
    public void HookDomainObjectChanged(IDomainObject domainObject)
    {
        // Every subscription removes the handler before adding it, so calling this again for the
        // same object, as ReHook and the add handlers do, does not stack a second subscription.
        switch (domainObject)
        {
            case Preset preset:
                preset.ObservablePresetAssignments.CollectionChanged -= ObservablePresetAssignments_CollectionChanged;
                preset.ObservablePresetAssignments.CollectionChanged += ObservablePresetAssignments_CollectionChanged;

                // Assignments already present are hooked here; later ones are hooked by
                // ObservablePresetAssignments_CollectionChanged.
                foreach (var presetAssignment in preset.ObservablePresetAssignments)
                {
                    HookDomainObjectChanged(presetAssignment);
                }
                break;

            case PresetAssignment presetAssignment:
                presetAssignment.AssignmentCommandParameterChanged -=
                    PresetAssignment_AssignmentCommandParameterChanged;
                presetAssignment.AssignmentCommandParameterChanged +=
                    PresetAssignment_AssignmentCommandParameterChanged;
                break;

            // Existing sub-areas are not walked here; HookRequiredDomainObjectsChangeEvents
            // reaches every cached Area, and ObservableAreas_CollectionChanged covers areas added
            // later.
            case Area area:
                area.ObservableSmartLamps.CollectionChanged -= ObservableSmartLamps_CollectionChanged;
                area.ObservableSmartLamps.CollectionChanged += ObservableSmartLamps_CollectionChanged;
                area.ObservableAreas.CollectionChanged -= ObservableAreas_CollectionChanged;
                area.ObservableAreas.CollectionChanged += ObservableAreas_CollectionChanged;

                // An area without a scene controller has no scenes to hook; scenes are passed back
                // through this same switch.
                if (area.SceneController is not null)
                {
                    foreach (var scene in area.SceneController.ObservableScenes)
                    {
                        HookDomainObjectChanged(scene);
                    }
                }
                break;

            case PowerOnState powerOnState:
                powerOnState.PropertyChanged -= PowerOnStateProperties_PropertyChanged;
                powerOnState.PropertyChanged += PowerOnStateProperties_PropertyChanged;
                break;

            case Emitter emitter:
                emitter.PropertyChanged -= Emitter_PropertyChanged;
                emitter.PropertyChanged += Emitter_PropertyChanged;
                break;

            case DeviceEmitterProperties deviceEmitterProperties:
                deviceEmitterProperties.PropertyChanged -= DeviceEmitterProperties_PropertyChanged;
                deviceEmitterProperties.PropertyChanged += DeviceEmitterProperties_PropertyChanged;
                break;
        }
    }

    #pragma warning disable IDE0079
    #pragma warning disable S1172
    #pragma warning disable CA1822
    /// <summary>
    /// Removes and re-adds all bulk subscriptions against the current CacheManager contents; the
    /// map itself is left as it is.
    /// </summary>
    public void ReHookDomainObjectChangedEvents()
    {
        UnHookRequiredDomainObjectsChangeEvents();
        HookRequiredDomainObjectsChangeEvents();
    }

    /// <summary>
    /// Unhooks before clearing so handlers stop writing to the map before it is emptied.
    /// </summary>
    public void Dispose()
    {
        UnHookRequiredDomainObjectsChangeEvents();

        smartLampToAreaMap.Clear();
        areaLocks.Clear();
    }
    #pragma warning restore CA1822
    #pragma warning restore S1172

    public void CheckDomainObjectStateOnUIEvent()
    {
        // Consumer of notification service does not use this function.
    }

    public void ShowNotificationOnUIEventIfNecessary()
    {
        // Consumer of notification service does not use this function.
    }

    #endregion

    #region private methods

    /// <summary>
    /// Reacts to assignments added to or removed from a preset by rechecking the assigned chroma
    /// zone or area. On Add, AddToMapIfRequired is reached only when the object uses the curve; on
    /// Remove, lamps are taken out only when the object no longer uses it anywhere. Added
    /// assignments are hooked and removed ones unhooked so parameter edits keep being tracked.
    /// Other actions such as Replace or Reset do nothing.
    /// </summary>
    private void ObservablePresetAssignments_CollectionChanged(
        object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        // Set by the loops below; the event fires at most once, after the loop, not once per item.
        var anyMatch = false;

        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                foreach (PresetAssignment presetAssignment in e.NewItems!)
                {
                    var assignableObject = presetAssignment.AssignableObject;

                    anyMatch = (DoesAssignableObjectUseModifiedHalogenCurveAnywhere(assignableObject) &&
                        AddToMapIfRequired(assignableObject)) || anyMatch;

                    HookDomainObjectChanged(presetAssignment);
                }
                break;

            case NotifyCollectionChangedAction.Remove:
                foreach (PresetAssignment presetAssignment in e.OldItems!)
                {
                    var assignableObject = presetAssignment.AssignableObject;

                    anyMatch = (!DoesAssignableObjectUseModifiedHalogenCurveAnywhere(assignableObject) &&
                        RemoveFromMapIfRequired(assignableObject)) || anyMatch;

                    UnHookDomainObjectChanged(presetAssignment);
                }
                break;
        }

        if (anyMatch)
        {
            OnProjectNotificationDetected?.Invoke(
                this,
                EventArgs.Empty);
        }
    }

    /// <summary>
    /// Only Remove and Add with non-null item lists are handled; other collection actions are
    /// ignored.
    /// </summary>
    private void ObservableSmartLamps_CollectionChanged(
        object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Remove when e.OldItems is not null:
                // Every removed lamp is run through RemoveFromMapIfRequired by Count, and the
                // event fires when any call reports a change to the map.
                if (e.OldItems.OfType<SmartLamp>().Count(RemoveFromMapIfRequired) > 0)
                {
                    OnProjectNotificationDetected?.Invoke(
                        this,
                        EventArgs.Empty);
                }
                break;

            // Added lamps are not checked against the map here; only their emitter and device
            // emitter properties are hooked, so the map picks them up when a power-on curve ID or
            // a preset parameter later changes.
            case NotifyCollectionChangedAction.Add when e.NewItems is not null:
                foreach (SmartLamp newSmartLamp in e.NewItems)
                {
                    HookDomainObjectChanged(newSmartLamp.Emitter);
                    HookDomainObjectChanged(newSmartLamp.DeviceEmitterProperties);
                }
                break;
        }
    }

    /// <summary>
    /// Keeps subscriptions following the area tree: areas added beneath a watched area are hooked,
    /// including their own sub-area lists, and removed ones are unhooked.
    /// </summary>
    private void ObservableAreas_CollectionChanged(
        object? sender,
        NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add when e.NewItems?.OfType<Area>() is { } newItems:
                foreach (var area in newItems)
                {
                    HookDomainObjectChanged(area);
                }
                break;

            case NotifyCollectionChangedAction.Remove when e.OldItems?.OfType<Area>() is { } oldItems:
                foreach (var area in oldItems)
                {
                    UnHookDomainObjectChanged(area);
                }
                break;
        }
    }

    /// <summary>
    /// Only changes to the curve parameter or the scene number matter; a scene number change can
    /// point an area assignment at a different scene whose own assignments use the curve. The whole
    /// chroma zone or area is rechecked, so one edit can add or remove several lamps and still
    /// fires the event once.
    /// </summary>
    private void PresetAssignment_AssignmentCommandParameterChanged(
        object? sender,
        AssignmentCommandParameterChangedEventArgs e)
    {
        if (e.ChangedAssignmentCommandParameter.ParameterType ==
                AssignmentCommandParameterType.FixtureModifiedHalogenCurve ||
            e.ChangedAssignmentCommandParameter.ParameterType ==
                AssignmentCommandParameterType.SceneNumber)
        {
            if (sender is PresetAssignment presetAssignment)
            {
                var assignableObject = presetAssignment.AssignableObject;

                if (DoesAssignableObjectUseModifiedHalogenCurveAnywhere(assignableObject))
                {
                    if (AddToMapIfRequired(assignableObject))
                    {
                        OnProjectNotificationDetected?.Invoke(
                            this,
                            EventArgs.Empty);
                    }
                }
                else
                {
                    if (RemoveFromMapIfRequired(assignableObject))
                    {
                        OnProjectNotificationDetected?.Invoke(
                            this,
                            EventArgs.Empty);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Watches the lamp-level power-on curve: when WarmDimCurveID changes, the owning lamp is added
    /// if PowerOnLevel now holds the curve ID, otherwise it is offered for removal. Either branch
    /// needs BelridorParent to be a SmartLamp to act.
    /// </summary>
    private void DeviceEmitterProperties_PropertyChanged(
        object? sender,
        PropertyChangedEventArgs e)
    {
        if (sender is DeviceEmitterProperties deviceEmitterProperties)
        {
            if (e.PropertyName == "WarmDimCurveID")
            {
                if (deviceEmitterProperties.PowerOnLevel.WarmDimCurveID is ModifiedHalogenDimCurveId &&
                    deviceEmitterProperties.BelridorParent is SmartLamp smartLamp)
                {
                    if (AddToMapIfRequired(smartLamp))
                    {
                        OnProjectNotificationDetected?.Invoke(
                            this,
                            EventArgs.Empty);
                    }
                }
                else
                {
                    if (deviceEmitterProperties.BelridorParent is SmartLamp smartLamp2 &&
                        !DoesSmartLampHaveAssociatedModifiedHalogenDimCurveProgramming(smartLamp2) &&
                        RemoveFromMapIfRequired(smartLamp2))
                    {
                        OnProjectNotificationDetected?.Invoke(
                            this,
                            EventArgs.Empty);
                    }
                }
            }
            else if (e.PropertyName == "IsDeleted")
            {
                UnHookDomainObjectChanged(deviceEmitterProperties);
            }
        }
    }

    /// <summary>
    /// A PowerOnState does not reference its lamp, so the owner is found by scanning all cached
    /// emitters for the one whose EmergencyPowerOnState equals this instance with ==, then taking
    /// that emitter's BelridorParent as a SmartLamp. If no emitter matches, nothing is added or
    /// removed and no event fires.
    /// </summary>
    private void PowerOnStateProperties_PropertyChanged(
        object? sender,
        PropertyChangedEventArgs e)
    {
        if (sender is PowerOnState powerOnState)
        {
            if (e.PropertyName == "WarmDimCurveID")
            {
                if (powerOnState.WarmDimCurveID is ModifiedHalogenDimCurveId &&
                    CacheManager
                    .GetAll(ObjectType.Emitter)
                    .OfType<Emitter>()
                    .FirstOrDefault(emitter => emitter.EmergencyPowerOnState == powerOnState)?
                    .BelridorParent is SmartLamp emitterSmartLamp)
                {
                    if (AddToMapIfRequired(emitterSmartLamp))
                    {
                        OnProjectNotificationDetected?.Invoke(
                            this,
                            EventArgs.Empty);
                    }
                }
                else
                {
                    if (CacheManager
                        .GetAll(ObjectType.Emitter)
                        .OfType<Emitter>()
                        .FirstOrDefault(emitter => emitter.EmergencyPowerOnState == powerOnState)?
                        .BelridorParent is SmartLamp emitterSmartLamp2 &&
                        !DoesSmartLampHaveAssociatedModifiedHalogenDimCurveProgramming(emitterSmartLamp2) &&
                        RemoveFromMapIfRequired(emitterSmartLamp2))
                    {
                        OnProjectNotificationDetected?.Invoke(
                            this,
                            EventArgs.Empty);
                    }
                }
            }
            else if (e.PropertyName == "IsDeleted")
            {
                UnHookDomainObjectChanged(powerOnState);
            }
        }
    }

    /// <summary>
    /// Only maintains subscriptions: replacing EmergencyPowerOnState hooks the new state so its
    /// curve changes reach PowerOnStateProperties_PropertyChanged; a null replacement is ignored.
    /// </summary>
    private void Emitter_PropertyChanged(
        object? sender,
        PropertyChangedEventArgs e)
    {
        if (sender is Emitter emitter)
        {
            if (e.PropertyName == "EmergencyPowerOnState" && emitter.EmergencyPowerOnState is not null)
            {
                HookDomainObjectChanged(emitter.EmergencyPowerOnState);
            }
            else if (e.PropertyName == "IsDeleted")
            {
                UnHookDomainObjectChanged(emitter);
            }
        }
    }

    /// <summary>
    /// Expands a chroma zone to its assigned zonables, or an area to the assigned zonables of all
    /// its zones, keeps the emitters, and adds each parent lamp that passes the full per-lamp
    /// check. Returns true when at least one lamp was newly added; any other assignable type
    /// returns false. Example: an area whose zones hold emitters of lamps A and B, where only A
    /// qualifies and is not yet mapped, returns true after adding A.
    /// </summary>
    private bool AddToMapIfRequired(IAssignableObject assignableObject)
    {
        var anyModifiedHalogenDimCurve = false;
        IEnumerable<IZonable>? assignedZonables = null;

        if (assignableObject is ChromaZone chromaZone)
        {
            assignedZonables = chromaZone.ObservableAssignedZonables;
        }
        else if (assignableObject is Area area)
        {
            assignedZonables = area.ObservableZones.SelectMany(zone => zone.ObservableAssignedZonables);
        }

        if (assignedZonables is not null)
        {
            var smartLamps = assignedZonables
                .OfType<Emitter>()
                .Select(emitter => emitter.ParentSmartLamp)
                .Where(DoesSmartLampHaveAssociatedModifiedHalogenDimCurveProgramming);

            foreach (var smartLamp in smartLamps)
            {
                // The add call comes first in the condition, so it runs for every lamp even after
                // one returned true; the flag only records that something changed.
                if (AddToMapIfRequired(smartLamp)
                    && !anyModifiedHalogenDimCurve)
                {
                    anyModifiedHalogenDimCurve = true;
                }
            }
        }

        return anyModifiedHalogenDimCurve;
    }

    /// <summary>
    /// Groups the lamp under its nearest Area ancestor. Under that area's lock it appends the lamp
    /// to an existing list not yet holding it, or creates a one-element list; returns true only
    /// when the map changed. A null lamp, one with no Area ancestor, or one already listed returns
    /// false.
    /// </summary>
    [SuppressMessage("SonarLint", "S3267",
        Justification = "Changes in this function would negatively impact other critical functions in the product (page loading, notifications, etc) due to usage of lock for synchronous work.")]
    private bool AddToMapIfRequired(SmartLamp? smartLamp)
    {
        var parentArea = smartLamp?.GetAncestorObject(ObjectType.Area) as Area;

        if (parentArea is not null)
        {
            var areaLock = areaLocks.GetOrAdd(parentArea, _ => new object());

            lock (areaLock)
            {
                if (smartLampToAreaMap.TryGetValue(parentArea, out var smartLampList)
                    && smartLampList is not null)
                {
                    if (!smartLampList.Contains(smartLamp!))
                    {
                        smartLampList.Add(smartLamp!);

                        return true;
                    }
                }
                else
                {
                    // TryAdd's result becomes the return value, so the lamp counts as newly added
                    // only when this call created the area's entry.
                    return smartLampToAreaMap.TryAdd(
                        parentArea, 
                        [smartLamp!]);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors the add overload: every parent lamp of the emitters that no longer passes the
    /// per-lamp check is offered for removal. Returns true when any lamp was removed.
    /// </summary>
    private bool RemoveFromMapIfRequired(IAssignableObject assignableObject)
    {
        var anyModifiedHalogenDimCurve = false;
        IEnumerable<IZonable>? assignedZonables = null;
        if (assignableObject is ChromaZone chromaZone)
        {
            assignedZonables = chromaZone.ObservableAssignedZonables;
        }
        else if (assignableObject is Area area)
        {
            assignedZonables = area.ObservableZones.SelectMany(zone => zone.ObservableAssignedZonables);
        }

        if (assignedZonables is not null)
        {
            IEnumerable<SmartLamp?> smartLamps = assignedZonables
                .OfType<Emitter>()
                .Select(emitter => emitter.ParentSmartLamp)
                .Where(smartLamp => smartLamp is null || !DoesSmartLampHaveAssociatedModifiedHalogenDimCurveProgramming(smartLamp));

            foreach (var smartLamp in smartLamps)
            {
                if (RemoveFromMapIfRequired(smartLamp)
                    && !anyModifiedHalogenDimCurve)
                {
                    anyModifiedHalogenDimCurve = true;
                }
            }
        }

        return anyModifiedHalogenDimCurve;
    }

    /// <summary>
    /// Removes the lamp from its area's list and, when the list becomes empty, drops the area entry
    /// and its lock so the area's heading no longer appears in the message. The result is the list
    /// removal result, replaced by TryRemove's result when the list empties. Example: removing the
    /// last lamp L from area R returns true from TryRemove and R leaves the map.
    /// </summary>
    private bool RemoveFromMapIfRequired(SmartLamp? smartLamp)
    {
        var modifiedHalogenFlagRemoved = false;
        var parentArea = smartLamp?.GetAncestorObject(ObjectType.Area) as Area;

        if (parentArea is not null
            && smartLampToAreaMap.TryGetValue(parentArea, out var smartLampList)
            && smartLampList is not null)
        {
            var areaLock = areaLocks.GetOrAdd(parentArea, _ => new object());

            lock (areaLock)
            {
                // A null lamp never gets here because its parentArea is null.
                modifiedHalogenFlagRemoved = smartLampList.Remove(smartLamp!);

                if (smartLampList.Count == 0)
                {
                    modifiedHalogenFlagRemoved = smartLampToAreaMap.TryRemove(parentArea, out _);

                    areaLocks.TryRemove(parentArea, out _);
                }
            }
        }

        return modifiedHalogenFlagRemoved;
    }

    /// <summary>
    /// Mirrors HookDomainObjectChanged case by case, including the recursion into preset
    /// assignments and area scenes; removing a handler that was never attached leaves the event
    /// unchanged.
    /// </summary>
    private void UnHookDomainObjectChanged(IDomainObject domainObject)
    {
        switch (domainObject)
        {
            case Preset preset:
                preset.ObservablePresetAssignments.CollectionChanged -= ObservablePresetAssignments_CollectionChanged;

                foreach (var presetAssignment in preset.ObservablePresetAssignments)
                {
                    UnHookDomainObjectChanged(presetAssignment);
                }
                break;

            case PresetAssignment presetAssignment:
                presetAssignment.AssignmentCommandParameterChanged -=
                    this.PresetAssignment_AssignmentCommandParameterChanged;
                break;

            case Area area:
                area.ObservableSmartLamps.CollectionChanged -= ObservableSmartLamps_CollectionChanged;
                area.ObservableAreas.CollectionChanged -= ObservableAreas_CollectionChanged;

                if (area.SceneController is not null)
                {
                    foreach (var scene in area.SceneController.ObservableScenes)
                    {
                        UnHookDomainObjectChanged(scene);
                    }
                }
                break;

            case PowerOnState powerOnState:
                powerOnState.PropertyChanged -= PowerOnStateProperties_PropertyChanged;
                break;

            case Emitter emitter:
                emitter.PropertyChanged -= Emitter_PropertyChanged;
                break;

            case DeviceEmitterProperties deviceEmitterProperties:
                deviceEmitterProperties.PropertyChanged -= DeviceEmitterProperties_PropertyChanged;
                break;
        }
    }

    /// <summary>
    /// On a worker thread, collects every smart lamp under the project's root area that passes the
    /// per-lamp check and groups them by their direct BelridorParent as an Area. Lamps whose parent
    /// is not an Area fall under a null key and are skipped; TryAdd leaves any area already present
    /// untouched.
    /// </summary>
    private async Task InitializeMap()
    {
        if (smartLampToAreaMap is not null)
        {
            await Task.Run(() =>
            {
                var smartLampToAreaGroup = Project
                    .Fetch()
                    .GetRootArea()
                    .GetAllSmartLamps()
                    .Where(DoesSmartLampHaveAssociatedModifiedHalogenDimCurveProgramming)
                    .GroupBy(smartLamp => smartLamp.BelridorParent as Area);

                foreach (var bundle in smartLampToAreaGroup)
                {
                    if (bundle.Key is not null)
                    {
                        smartLampToAreaMap.TryAdd(bundle.Key, bundle.OfType<SmartLamp>().ToList());
                    }
                }
            });
        }
    }

    /// <summary>
    /// This method hooks change events that might result in requiring a recheck on whether the project is in need of a firmware update notification.
    /// </summary>
    private void HookRequiredDomainObjectsChangeEvents()
    {
        // Runs over the whole cache on the calling thread, so its cost grows with the number of
        // cached objects of the watched types.
        foreach (var objectType in objectTypesToWatch)
        {
            foreach (var obj in CacheManager.GetAll(objectType))
            {
                HookDomainObjectChanged(obj);
            }
        }
    }

    private void UnHookRequiredDomainObjectsChangeEvents()
    {
        foreach (var objectType in objectTypesToWatch)
        {
            foreach (var obj in CacheManager.GetAll(objectType))
            {
                UnHookDomainObjectChanged(obj);
            }
        }
    }

    /// <summary>
    /// A lamp qualifies only when it is a SmartLamp whose assigned fixture has a load type
    /// supporting smart lamps and requires the notification, and whose associated zone is a chroma
    /// zone. It then qualifies if any preset assignment of that zone sets the curve parameter to
    /// the curve ID, or failing that if the emergency power-on state or the device power-on level
    /// uses it. Example: no preset match, null emergency state and power-on level ID equal to the
    /// constant gives true.
    /// </summary>
    private bool DoesSmartLampHaveAssociatedModifiedHalogenDimCurveProgramming(SmartLampBase smartLampBase)
    {
        if (smartLampBase is SmartLamp smartLamp &&
            smartLamp.AssignedFixture is { } fixture &&
            fixture.LoadType.SupportsSmartLamp() &&
            // We need to check the chroma zone assigned to the smart lamp in case switch leg is changed.
            smartLamp.GetAssociatedZone() is ChromaZone chromaZone &&
            fixture.RequiresModifiedHalogenNotification())
        {
            if (!chromaZone.GetAllAssociatedPresetAssignments()
                .Exists(DoesPresetAssignmentUseModifiedHalogenCurveParameter))
            {
                if (smartLamp.Emitter.EmergencyPowerOnState?.WarmDimCurveID != ModifiedHalogenDimCurveId &&
                    smartLamp.DeviceEmitterProperties.PowerOnLevel?.WarmDimCurveID != ModifiedHalogenDimCurveId)
                {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when the object is a chroma zone with an associated assignment setting the curve
    /// parameter; otherwise, for an area, true when one of its associated assignments selects a
    /// scene whose own assignments set it. Other types return false, and unlike the per-lamp check,
    /// power-on settings are not considered.
    /// </summary>
    private static bool DoesAssignableObjectUseModifiedHalogenCurveAnywhere(IAssignableObject assignableObject)
    {
        if (assignableObject is not ChromaZone chromaZone ||
            !chromaZone.GetAllAssociatedPresetAssignments().Exists(DoesPresetAssignmentUseModifiedHalogenCurveParameter))
        {
            if (assignableObject is Area area)
            {
                return area.GetAllAssociatedPresetAssignments().Exists(DoesAreaSceneUseModifiedHalogenCurveParameter);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Reads the scene number the assignment recalls, finds the child scene with that number under
    /// the area's scene controller, and checks that scene's assignments. A missing controller or no
    /// matching scene yields false. Example: an assignment with scene number 3 checks only the
    /// child scene numbered 3.
    /// </summary>
    private static bool DoesAreaSceneUseModifiedHalogenCurveParameter(PresetAssignment presetAssignment)
    {
        if (presetAssignment.AssignableObject is Area area)
        {
            var sceneNumber =
                presetAssignment.GetAssignmentCommandParameterActualValue(
                    AssignmentCommandParameterType.SceneNumber);

            var scene = area.SceneController?
                .GetChildScenes()
                .FirstOrDefault(scene => scene.Number == sceneNumber);

            if (scene is not null)
            {
                return scene.ObservablePresetAssignments.Any(DoesPresetAssignmentUseModifiedHalogenCurveParameter);
            }
        }

        return false;
    }

    /// <summary>
    /// Shared by the chroma zone checks and the scene content check, so both test the parameter's
    /// actual value against the same curve ID.
    /// </summary>
    private static bool DoesPresetAssignmentUseModifiedHalogenCurveParameter(PresetAssignment presetAssignment)
    {
        return presetAssignment.GetAssignmentCommandParameterActualValue(
            AssignmentCommandParameterType.FixtureModifiedHalogenCurve) == ModifiedHalogenDimCurveId;
    }

    #pragma warning restore IDE0079
    #endregion
}
