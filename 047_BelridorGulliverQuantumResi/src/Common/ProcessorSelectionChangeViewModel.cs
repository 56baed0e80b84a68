/*
 * Lets the user move the selected control station, enclosure, shade group, shade zone, chroma zone
 * or area onto a different processor, and shows which processor controls it now. Setting
 * SelectedDOModelView only reads the current controlling processor from the model into the backing
 * field. Setting ProcessorControllingSelectedDOModelView runs AssignDeviceToNewProcessor instead.
 * That method asks for confirmation where activated devices are involved and dispatches to a
 * per-type assign method, which connects devices through an auto-link connection handler. It then
 * re-reads the processor that actually controls the object. Handlers for processor collection
 * changes are attached in the constructor and detached in OnDispose, which the close-project event
 * triggers.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// This view model is used for selecting the processor which is controlling the selected device.
    /// </summary>
    public class ProcessorSelectionChangeViewModel : ViewModelBase, IProcessorSelectionViewModel
    {
        /// <summary>
        /// private variable holding the processor controlling the selected device.
        /// Holds info for undoing the processor selection in the ui.
        /// </summary>
        private ProcessorModelView processorControllingSelectedDOModelView;

        /// <summary>
        /// Gets or sets the processor controlling selected device.
        /// </summary>
        /// <value>
        /// The processor controlling selected device model view.
        /// </value>
        
        public ProcessorModelView ProcessorControllingSelectedDOModelView
        {
            get
            {
                return this.processorControllingSelectedDOModelView;
            }

            set
            {
                // Reference comparison: picking the processor that is already shown does nothing,
                // so no dialog appears and no assignment runs.
                if (this.processorControllingSelectedDOModelView != value)
                {
                    // The stored value is not the value passed in but whatever processor controls
                    // the object after the attempt. For example, with P1 in control, picking P2
                    // and answering No leaves P1 in the field.
                    this.processorControllingSelectedDOModelView = this.AssignDeviceToNewProcessor(this.SelectedDOModelView, value);
                    // Raised even when the stored processor is the old one, so a control bound to
                    // this property shows the processor actually in control again, which undoes
                    // the rejected pick in the UI.
                    this.OnPropertyChanged(nameof(this.ProcessorControllingSelectedDOModelView));
                }
            }
        }

        /// <summary>
        /// private variable storing the processors assigned to the devices under the selected Area.
        /// This is used to sort the processors by Id in the UI.
        /// </summary>
        private CollectionView areaProcessorCollectionView;

        /// <summary>
        /// Gets the area processor collection view.
        /// </summary>
        /// <value>
        /// The area processor collection view.
        /// </value>
        public CollectionView AreaProcessorCollectionView
        {
            get
            {
                // Built lazily and cached. UpdateSelectedProcessorForSelectedDevice clears it
                // whenever an area is selected, so the next read rebuilds it for that area. It
                // stays null while the selection is not an area.
                if (this.areaProcessorCollectionView == null)
                {
                    if (this.SelectedDOModelView is AreaModelView selectedAreaMV)
                    {
                        this.areaProcessorCollectionView = (CollectionView)CollectionViewSource.GetDefaultView(selectedAreaMV.GetLinkedAssignedProcessors());
                        if (this.areaProcessorCollectionView != null)
                        {
                            // The view is sorted by processor Id in ascending order.
                            var sortRefDesBasedOnSettings = new SortDescription(nameof(ProcessorModelView.Id), ListSortDirection.Ascending);
                            // Cleared first so that the view ends up with exactly one sort key, Id
                            // ascending, whatever sort descriptions it already carried.
                            this.areaProcessorCollectionView.SortDescriptions.Clear();
                            this.areaProcessorCollectionView.SortDescriptions.Add(sortRefDesBasedOnSettings);
                        }
                    }
                }

                return this.areaProcessorCollectionView;
            }
        }

        /// <summary>
        /// Checks if the current selected device is eligible for having the processors to be selected from the UI.
        /// </summary>
        public bool IsProcessorSelectionAllowed
        {
            get
            {
                // Stays false unless three things hold: the object passes
                // IsProcessorSelectionValid, the configured product type matches, and the project
                // allows more than one processor.
                bool result = false;

                if (this.IsProcessorSelectionValid(this.SelectedDOModelView)
                    && GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2
                    && Project.GetMaximumProcessorsAllowedForRadioRa3() > 1)
                {
                    if (this.SelectedDOModelView is AreaModelView)
                    {
                        // An area can be moved when at least one processor is already linked to
                        // devices under it, or when some device under it has no processor yet.
                        result = this.AreaProcessorCollectionView.Count > 0 || this.IsAnyUnassignedDevicePresentUnderArea;
                    }
                    else
                    {
                        // For other object types, the count uses every processor across all
                        // processor systems. With a single processor in the project, the selector
                        // appears only if the object is unassigned, because then that one
                        // processor is still a real choice.
                        result = ProjectModelView.GetInstance.ProcessorSystemsCollection.SelectMany(ps => ps.ProcessorModelViewCollection).Count() > 1 || this.IsDeviceUnassigned(this.SelectedDOModelView);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// private variable storing the selected device model view.
        /// </summary>
        private DomainObjectModelViewBase selectedDOModelView;

        /// <summary>
        /// Gets or sets the selected device model view.
        /// </summary>
        /// <value>
        /// The selected device model view.
        /// </value>
        public DomainObjectModelViewBase SelectedDOModelView
        {
            get
            {
                return this.selectedDOModelView;
            }

            set
            {
                // Reference comparison: selecting the same object again does not re-read its
                // processor.
                if (this.selectedDOModelView != value)
                {
                    this.selectedDOModelView = value;
                    // Only reads the current processor for the new selection. It writes the
                    // backing field directly, so no assignment is triggered.
                    this.UpdateSelectedProcessorForSelectedDevice(this.selectedDOModelView);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessorSelectionChangeViewModel"/> class.
        /// </summary>
        public ProcessorSelectionChangeViewModel()
        {
            this.ConfigureEvents();

            // Removing the handler before adding it keeps this instance to a single subscription
            // per processor collection. Only the processor systems that exist at this point are
            // hooked.
            ProjectModelView.GetInstance.ProcessorSystemsCollection.ForEach(ps => ps.ProcessorModelViewCollection.CollectionChanged -= this.ProcessorCollectionChange);
            ProjectModelView.GetInstance.ProcessorSystemsCollection.ForEach(ps => ps.ProcessorModelViewCollection.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.ProcessorCollectionChange));
        }

        /// <summary>
        /// Processors the collection change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ProcessorCollectionChange(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Adding or removing a processor can change the "more than one processor" test, so the
            // bound visibility is re-evaluated.
            this.OnPropertyChanged(nameof(this.IsProcessorSelectionAllowed));

            // Whenever a processor is removed, update the Unassigned device in Area property
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                this.OnPropertyChanged(nameof(this.IsAnyUnassignedDevicePresentUnderArea));
            }
        }

        /// <summary>
        /// Gets a value indicating whether any unassigned device is present under the area
        /// </summary>
        public bool IsAnyUnassignedDevicePresentUnderArea
        {
            get
            {
                bool result = false;
                // Always false when the selection is not an area.
                if (this.SelectedDOModelView is AreaModelView selectedArea)
                {
                    // Checks the link-assignable devices of every device group first, and looks at
                    // shade zones only if none of those devices lacks a controlling processor.
                    result = selectedArea.DeviceGroupModelViewCollection.SelectMany(d => d.LinkAssignableDeviceModelViewCollection).Any(deviceModelView => deviceModelView.ControllingProcessor == null);
                    if (!result)
                    {
                        result = selectedArea.ShadeGroupModelViewCollection.SelectMany(s => s.AssociatedZoneModelViewCollection).Any(shadeZoneModelView => shadeZoneModelView.ControllingProcessor == null);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Subscribes to the processor and close project events
        /// </summary>
        private void ConfigureEvents()
        {
            // The area-level event is handled by ProcessorForAreaUpdated, which filters for the
            // selected object's area. Link updates and project close are handled without
            // filtering.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ProcessorForAreaUpdated, (UICommunicationType)QuantumResiUICommunicationType.ProcessorUpdatedForArea, null, true);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.ProcessorLinkUpdated, (UICommunicationType)QuantumResiUICommunicationType.ProcessorLinkUpdated, null, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnCloseProject, UICommunicationType.CloseProject, null, false);
        }

        /// <summary>
        /// On close project event trigerred
        /// </summary>
        /// <param name="args">UICommunicationEventArgs</param>
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // Dispose reaches OnDispose, which detaches the processor collection handlers attached
            // in the constructor.
            this.Dispose();
        }

        /// <summary>
        /// On processor link updated event trigerred
        /// </summary>
        /// <param name="obj">UICommunicationEventArgs</param>
        private void ProcessorLinkUpdated(UICommunicationEventArgs obj)
        {
            // Reacts to every link update, whatever object it concerns, by re-reading the selected
            // object's processor and refreshing both flags.
            this.UpdateSelectedProcessorForSelectedDevice(this.SelectedDOModelView);
            this.OnPropertyChanged(nameof(this.IsProcessorSelectionAllowed));
            this.OnPropertyChanged(nameof(this.IsAnyUnassignedDevicePresentUnderArea));
        }

        /// <summary>
        /// On processor updated for area trigerred
        /// </summary>
        /// <param name="agrs">UICommunicationEventArgs</param>
        private void ProcessorForAreaUpdated(UICommunicationEventArgs agrs)
        {
            // Reacts only when the published data is the very same area object that is the
            // ancestor of the current selection, as published by AssignDeviceToNewProcessor.
            if (this.SelectedDOModelView != null && ReferenceEquals(this.SelectedDOModelView.GetAncestorObject(ObjectType.Area), agrs.Data))
            {
                this.UpdateSelectedProcessorForSelectedDevice(this.SelectedDOModelView);
                this.OnPropertyChanged(nameof(this.IsProcessorSelectionAllowed));
                this.OnPropertyChanged(nameof(this.IsAnyUnassignedDevicePresentUnderArea));
            }
        }

        /// <summary>
        /// Updates the selected processor.
        /// </summary>
        /// <param name="device">The device.</param>
        internal void UpdateSelectedProcessorForSelectedDevice(DomainObjectModelViewBase device)
        {
            // Returns null for an area, so an area selection always shows no single processor. The
            // area's processors come from AreaProcessorCollectionView instead.
            Processor processor = this.GetControllingProcessorFromDevice(device);

            if (device is AreaModelView)
            {
                // Dropping the cached view forces it to be rebuilt with the area's current linked
                // processors on the next read.
                this.areaProcessorCollectionView = null;
                this.OnPropertyChanged(nameof(this.AreaProcessorCollectionView));
            }

            if (processor != null)
            {
                // Maps the domain Processor to its cached ProcessorModelView. The "as" yields null
                // if the cached object is not a ProcessorModelView.
                this.processorControllingSelectedDOModelView = ModelViewCache.GetModelView(processor, typeof(ProcessorModelView)) as ProcessorModelView;
            }
            else
            {
                this.processorControllingSelectedDOModelView = null;
            }

            // The backing field was written directly, bypassing the setter, so the UI refreshes
            // without starting a reassignment.
            this.OnPropertyChanged(nameof(this.ProcessorControllingSelectedDOModelView));
        }

        /// <summary>
        /// Gets the controlling processor from device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The processor</returns>
        private Processor GetControllingProcessorFromDevice(DomainObjectModelViewBase device)
        {
            // Stays null for every type not handled below, including areas and null.
            Processor processor = null;

            if (device is ControlStationModelView selectedCsMV)
            {
                processor = selectedCsMV.ControllingProcessor?.Processor;
            }
            else if (device is ShadeGroupModelView selectedShadeGroupMV)
            {
                processor = selectedShadeGroupMV.ControllingProcessor?.Processor;
            }
            else if (device is ShadeZoneModelView selectedShadeZoneMV)
            {
                processor = selectedShadeZoneMV.ControllingProcessor?.Processor;
            }
            else if (device is EnclosureModelView selectedEnclosureMV)
            {
                // An enclosure's processor is taken from its first link-assignable device only: it
                // is the owner of that device's link node on the communications master device. The
                // result is null when there is no device or node, or when the owner is not a
                // Processor.
                processor = selectedEnclosureMV.LinkAssignableDeviceModelViewCollection.FirstOrDefault()?.LinkNodeOnCommunicationsMasterDevice?.ConnectableOwner as Processor;
            }
            else if (device is ChromaZoneModelView selectedChromaZoneMV)
            {
                // A chroma zone's processor is that of the smart lamp behind its first assigned
                // emitter. The result is null when the zone has no emitters.
                processor = selectedChromaZoneMV.GetAssignedEmitterModelViews().FirstOrDefault()?.SmartLampModelView?.ControllingProcessor?.Processor;
            }

            return processor;
        }

        /// <summary>
        /// Assigns the device to the new processor.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="newProcessorModelView">The new processor model view.</param>
        /// <returns>The processor controlling the device after the assignment</returns>
        private ProcessorModelView AssignDeviceToNewProcessor(DomainObjectModelViewBase device, ProcessorModelView newProcessorModelView)
        {
            // Captured before any change, so that the finally block can tell whether control
            // really moved.
            ProcessorModelView prevProcessorModelView = this.processorControllingSelectedDOModelView;
            ProcessorModelView newProcessorMV = null;
            AreaModelView selectedAreaMV = device as AreaModelView;
            // Becomes false as soon as the user answers No to any confirmation. Answering Yes, or
            // having nothing activated, leaves it true.
            bool isSelectionValid = true;

            try
            {
                // Because of short-circuit evaluation, the confirmation dialog opens only when the
                // group has activated devices. The checks that follow use the same pattern for the
                // other object types.
                if (device is DeviceGroupModelViewBase selectedDeviceGroupMV && selectedDeviceGroupMV.HasActivatedDevices &&
                    this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ConfirmBlockerMsgDBLoad), CustomDialogIcons.Question) == CustomDialogResults.No)
                {
                    isSelectionValid = false;
                }

                if (device is ShadeGroupModelView selectedShadeGroupMV && selectedShadeGroupMV.IsActivated &&
                    this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ConfirmBlockerMsgDBLoad), CustomDialogIcons.Question) == CustomDialogResults.No)
                {
                    isSelectionValid = false;
                }

                if (device is ShadeZoneModelView selectedShadeZoneMV && selectedShadeZoneMV.ShadeGroupAssignedTo.IsActivated &&
                    this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ConfirmBlockerMsgDBLoad), CustomDialogIcons.Question) == CustomDialogResults.No)
                {
                    isSelectionValid = false;
                }

                // The area branch is an else-if of the chroma zone check. It asks only when some
                // non-processor device under the area is activated and controlled by a processor
                // other than the chosen one.
                if (device is ChromaZoneModelView chromaZoneModelView && chromaZoneModelView.IsActivated &&
                    this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ConfirmBlockerMsgDBLoad), CustomDialogIcons.Question) == CustomDialogResults.No)
                {
                    isSelectionValid = false;
                }
                else if (selectedAreaMV != null && selectedAreaMV.AllDevices.Any(dev => dev.ControllingProcessor != newProcessorModelView && dev.IsActivated && !dev.IsProcessor) &&
                    this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.ConfirmBlockerMsgDBLoad), CustomDialogIcons.Question) == CustomDialogResults.No)
                {
                    isSelectionValid = false;
                }

                // When the user declined, nothing is reassigned. The finally block still re-reads
                // the processor and may publish.
                if (isSelectionValid)
                {
                    if (device is ControlStationModelView controlStationModelView)
                    {
                        this.AssignControlStationOnNewProcessor(controlStationModelView, newProcessorModelView);
                    }
                    else if (device is EnclosureModelView selectedEnclosureMV)
                    {
                        this.AssignEnclosureToNewProcessor(selectedEnclosureMV, newProcessorModelView);
                    }
                    else if (selectedAreaMV != null)
                    {
                        // Moves everything under the area through
                        // AssignDevicesUnderAreaToNewProcessor, which reports its own failures
                        // instead of throwing them here.
                        this.AssignDevicesUnderAreaToNewProcessor(selectedAreaMV, newProcessorModelView);
                    }
                    else if (device is ShadeGroupModelView shadeGroupMV)
                    {
                        this.AssignShadesUnderShadeGroupToNewProcessor(shadeGroupMV, newProcessorModelView);
                    }
                    else if (device is ShadeZoneModelView shadeZoneMV)
                    {
                        // A shade zone cannot move alone: its whole shade group is moved to the
                        // new processor.
                        this.AssignShadesUnderShadeGroupToNewProcessor(shadeZoneMV.ShadeGroupAssignedTo, newProcessorModelView);
                    }
                    else if (device is ChromaZoneModelView chromaZone)
                    {
                        this.AssignChromaZoneOnNewProcessor(chromaZone, newProcessorModelView);
                    }
                }
            }
            catch (BelridorException ex)
            {
                // A failure from any assign method is shown as an error, and the finally block
                // then reports the processor that is really in control.
                this.MessageDialogService.ShowError(ex.Message);
            }
            finally
            {
                // The result is read back from the model rather than taken from the requested
                // processor, so a declined, failed or partial move is reflected. For an area it is
                // always null.
                Processor newProcessor = this.GetControllingProcessorFromDevice(device);
                newProcessorMV = newProcessor != null ? ModelViewCache.GetModelView<ProcessorModelView>(newProcessor) : null;

                // publish on change of processor for the area or if the processor is different from the previous processor
                if (selectedAreaMV != null || prevProcessorModelView != newProcessorMV)
                {
                    var eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ProcessorUpdatedForArea, device.GetAncestorObject(ObjectType.Area));
                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
                }
            }

            return newProcessorMV;
        }

        /// <summary>
        /// Assigns the control station on new processor group.
        /// </summary>
        /// <param name="controlStationModelView">The control station model view.</param>
        private void AssignControlStationOnNewProcessor(ControlStationModelView controlStationModelView, ProcessorModelView newProcessorModelView)
        {
            DeviceModelViewCollection deviceModelViewCollection = controlStationModelView?.DeviceModelViewCollection;

            // Does nothing when there is no target processor, the station has no devices, or the
            // station is already on the target processor.
            if (newProcessorModelView != null && deviceModelViewCollection != null && deviceModelViewCollection.Any() &&
                this.GetControllingProcessorFromDevice(controlStationModelView) != newProcessorModelView.Processor)
            {
                // The domain ControlStation is taken from the parent of the first device in the
                // collection.
                ControlStation cs = deviceModelViewCollection.First().Device.BelridorParent as ControlStation;
                // The handler is chosen by the station's object type and the target processor, and
                // is limited to devices the user has activated.
                IAutoLinkConnectiontHandler autoLinkConnectiontHandler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(cs.ObjectType, newProcessorModelView.Processor);

                // Feasibility for the whole station is checked before any device is connected, so
                // a refusal throws before anything has moved.
                if (autoLinkConnectiontHandler != null && autoLinkConnectiontHandler.CanConnectOnLinkAsGroup(cs))
                {
                    foreach (var deviceModelView in deviceModelViewCollection)
                    {
                        autoLinkConnectiontHandler.ConnectOnLink(deviceModelView.Device);
                    }
                }
                else
                {
                    // Throws with a generic "see details" message. The caller catches it and shows
                    // it as an error dialog.
                    throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LookForDetailsForMoreInformation, null));
                }
            }
        }

        /// <summary>
        /// Assigns the chroma zone on new processor.
        /// </summary>
        /// <param name="chromaZone">The chroma zone model view.</param>
        /// <param name="newProcessorModelView">The new processor model view.</param>
        private void AssignChromaZoneOnNewProcessor(ChromaZoneModelView chromaZone, ProcessorModelView newProcessorModelView)
        {
            // The smart lamps behind each emitter assigned to the zone. The sequence is lazy, so
            // Any, Count and the loop each enumerate it again.
            IEnumerable<SmartLampModelView> smartLamps = chromaZone.GetAssignedEmitterModelViews().Select(emitter => emitter.SmartLampModelView);
            
            // As with control stations, nothing happens without a target processor, without lamps,
            // or when the zone is already on the target processor.
            if (newProcessorModelView != null && smartLamps != null && smartLamps.Any() && this.GetControllingProcessorFromDevice(chromaZone) != newProcessorModelView.Processor)
            {
                IAutoLinkConnectiontHandler autoLinkConnectiontHandler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(ObjectType.SmartLamp, newProcessorModelView.Processor);

                // Chroma zones are checked by load capacity on a compatible link instead of by
                // group connectability.
                if (autoLinkConnectiontHandler != null && ProcessorHasEnoughCapacity(autoLinkConnectiontHandler, smartLamps))
                {
                    foreach (var smartLampMV in smartLamps)
                    {
                        autoLinkConnectiontHandler.ConnectOnLink(smartLampMV.SmartLamp);
                    }
                }
                else
                {
                    throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LookForDetailsForMoreInformation, null));
                }
            }

            // Runs even when nothing was moved, so the zone's cached controlling processor matches
            // the model.
            chromaZone.RefreshControllingProcessor();
        }

        /// <summary>
        /// Processors the has enough capacity.
        /// </summary>
        /// <param name="autoLinkConnectiontHandler">The automatic link connection handler.</param>
        /// <param name="smartLamps">The smart lamps to be added.</param>
        /// <returns></returns>
        private static bool ProcessorHasEnoughCapacity(IAutoLinkConnectiontHandler autoLinkConnectiontHandler, IEnumerable<SmartLampModelView> smartLamps)
        {
            //// If we find at least a link that can support, the current number of dimmers + dimmers to be added to the processor, we are done
            foreach (Link link in (autoLinkConnectiontHandler as DeviceAutoLinkConnectionHandler).GetCompatibleLinksForSmartLamp())
            {
                // A link fits when its assigned loads plus the devices on it plus the lamps to add
                // stay within its maximum. For example, 10 loads, 5 devices and 3 lamps make 18,
                // which passes against a maximum of 20 and fails against 17.
                if (link.NumberOfAssignedLoads + link.DevicesOnLink.Count + smartLamps.Count() <= (long)link.MaximumNumberOfLoads)
                {
                    return true;
                }
            }

            // Also false when there are no compatible links at all.
            return false;
        }

        /// <summary>
        /// Assigns the enclosure on new processor.
        /// </summary>
        /// <param name="enclosureModelView">The enclosure model view.</param>
        private void AssignEnclosureToNewProcessor(EnclosureModelView enclosureModelView, ProcessorModelView newProcessorModelView)
        {
            DeviceModelViewCollection deviceModelViewCollection = enclosureModelView?.DeviceModelViewCollection;

            // Same guards as for control stations: a target processor, at least one device, and a
            // different processor from the current one.
            if (newProcessorModelView != null && deviceModelViewCollection != null && deviceModelViewCollection.Any() &&
                this.GetControllingProcessorFromDevice(enclosureModelView) != newProcessorModelView.Processor)
            {
                // The domain Enclosure is taken from the parent of the first device in the
                // collection.
                Enclosure enclosure = deviceModelViewCollection.First().Device.BelridorParent as Enclosure;
                IAutoLinkConnectiontHandler autoLinkConnectiontHandler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(enclosure.ObjectType, newProcessorModelView.Processor);

                // Feasibility for the whole enclosure is checked before any device is connected,
                // so a refusal throws before anything has moved.
                if (autoLinkConnectiontHandler != null && autoLinkConnectiontHandler.CanConnectOnLinkAsGroup(enclosure))
                {
                    foreach (var deviceModelView in deviceModelViewCollection)
                    {
                        autoLinkConnectiontHandler.ConnectOnLink(deviceModelView.Device);
                    }
                }
                else
                {
                    throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LookForDetailsForMoreInformation, null));
                }
            }
        }

        /// <summary>
        /// Assigns the shades under shade group to new processor.
        /// </summary>
        /// <param name="shadeGroupModelView">The shade group model view.</param>
        private void AssignShadesUnderShadeGroupToNewProcessor(ShadeGroupModelView shadeGroupModelView, ProcessorModelView newProcessorModelView)
        {
            ShadeZoneModelViewCollection shadeZoneModelViewCollection = shadeGroupModelView?.AssociatedZoneModelViewCollection;

            // Same guards as the other assign methods, except that the collection checked here is
            // the group's shade zones.
            if (newProcessorModelView != null && shadeZoneModelViewCollection != null && shadeZoneModelViewCollection.Any() &&
                this.GetControllingProcessorFromDevice(shadeGroupModelView) != newProcessorModelView.Processor)
            {
                // The handler is chosen from the shade group's own domain object and the target
                // processor.
                ShadeGroup shadeGroup = shadeGroupModelView.AssignableObject as ShadeGroup;
                IAutoLinkConnectiontHandler autoLinkConnectiontHandler = AutoLinkConnectionHandlerProvider.GetAutoAssignmentHandler(shadeGroup.ObjectType, newProcessorModelView.Processor);

                if (autoLinkConnectiontHandler != null &&
                    autoLinkConnectiontHandler.CanConnectOnLinkAsGroup(shadeGroup))
                {
                    foreach (var shadeZoneModelView in shadeZoneModelViewCollection)
                    {
                        // Each zone is moved by connecting its associated shade switch leg on the
                        // link.
                        autoLinkConnectiontHandler.ConnectOnLink(shadeZoneModelView.AssociatedShadeSwitchLeg.AssignableObject as ShadeSwitchLeg);
                    }
                }
                else
                {
                    throw new BelridorException(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LookForDetailsForMoreInformation, null));
                }
            }

            // Runs even when nothing was moved, so the group's cached controlling processor
            // matches the model.
            shadeGroupModelView.RefreshControllingProcessor();
        }

        /// <summary>
        /// Assigns the devices under area to new processor.
        /// </summary>
        /// <param name="areaModelView">The area.</param>
        private void AssignDevicesUnderAreaToNewProcessor(AreaModelView areaModelView, ProcessorModelView newProcessorModelView)
        {
            // The first failure stops the remaining steps for the area. It is reported here, so
            // the outer catch in AssignDeviceToNewProcessor never sees it, and the steps already
            // done stay done.
            try
            {
                // Order of moves: shade groups first, then control stations outside the device
                // family filtered below, then enclosures that are not shade groups, then the
                // filtered control stations, and chroma zones last.
                foreach (var shadeGroupMV in areaModelView.ShadeGroupModelViewCollection)
                {
                    this.AssignShadesUnderShadeGroupToNewProcessor(shadeGroupMV, newProcessorModelView);
                }

                // link assigned control stations
                List<ControlStationModelView> linkAssignedControlStations = areaModelView.ControlStationModelViewCollection.Where(cs => cs.DeviceModelViewCollection.FirstOrDefault()?.ModelInfo.ControlStationDeviceInfo?.DeviceFamilyType == DeviceFamily.RadioRa3Obsf).ToList();

                // not linkassigned control stations
                foreach (var controlStationModelView in areaModelView.ControlStationModelViewCollection.Except(linkAssignedControlStations))
                {
                    // These are the control stations whose first device belongs to another family,
                    // or that have no devices at all.
                    this.AssignControlStationOnNewProcessor(controlStationModelView, newProcessorModelView);
                }

                // Enclosures that are shade groups are skipped because the shade group loop above
                // already moved them.
                foreach (EnclosureModelView enclosureModelView in areaModelView.AllEnclosureModelViews.Where(enc => !enc.IsShadeGroup()))
                {
                    this.AssignEnclosureToNewProcessor(enclosureModelView, newProcessorModelView);
                }

                // Control stations whose first device belongs to the filtered family are moved
                // only after the enclosures.
                foreach (var controlStationModelView in linkAssignedControlStations)
                {
                    this.AssignControlStationOnNewProcessor(controlStationModelView, newProcessorModelView);
                }

                // Only chroma zones are moved in this step. The cast after the type filter cannot
                // yield null.
                foreach (ZoneModelView chromaZoneModelView in areaModelView.ZonesCollection.Where(zone => zone is ChromaZoneModelView))
                {
                    this.AssignChromaZoneOnNewProcessor(chromaZoneModelView as ChromaZoneModelView, newProcessorModelView);
                }
            }
            catch (BelridorException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Get the bool, whether the processor selection has to be shown in the UI or not
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The local result in bool</returns>
        private bool IsProcessorSelectionValid(DomainObjectModelViewBase device)
        {
            // Only a control station with no link-assignable devices is rejected. Every other
            // type, null included, passes.
            bool result = true;
            
            if (device is ControlStationModelView controlStationModelView)
            {
                if (controlStationModelView.LinkAssignableDeviceModelViewCollection.Count == 0)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Get the Local bool whether a device is deviceAssigned for the selected device model view
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The bool showing if the device is unassigned</returns>
        private bool IsDeviceUnassigned(DomainObjectModelViewBase device)
        {
            // Defaults to true for types not listed, such as areas or null.
            bool result = true;
            if (device is ControlStationModelView controlStationModelView)
            {
                result = controlStationModelView.ControllingProcessor?.Processor == null;
            }
            else if (device is ShadeGroupModelView shadeGroupModelView)
            {
                result = shadeGroupModelView.ControllingProcessor?.Processor == null;
            }
            else if (device is ShadeZoneModelView shadeZoneModelView)
            {
                result = shadeZoneModelView.ControllingProcessor?.Processor == null;
            }
            else if (device is EnclosureModelView enclosureModelView)
            {
                // An enclosure counts as unassigned when its first link-assignable device has no
                // link node on a communications master device, or when it has no such device at
                // all.
                result = enclosureModelView.LinkAssignableDeviceModelViewCollection.FirstOrDefault()?.LinkNodeOnCommunicationsMasterDevice == null;
            }
            else if (device is ChromaZoneModelView chromaZoneModelView)
            {
                // Unlike GetControllingProcessorFromDevice, which goes through the first smart
                // lamp, this test uses the zone's own controlling processor model view.
                result = chromaZoneModelView.ControllingProcessorModelView?.Processor == null;
            }

            return result;
        }

        /// <summary>
        /// Disposes the process change view model and it's registered event subscriptions
        /// </summary>
        protected override void OnDispose()
        {
            // Detaches the handlers attached in the constructor, so processor collection changes
            // no longer reach this disposed instance.
            ProjectModelView.GetInstance.ProcessorSystemsCollection.ForEach(ps => ps.ProcessorModelViewCollection.CollectionChanged -= this.ProcessorCollectionChange);
            base.OnDispose();
        }
    }
}
