/*
 * Keeps the selected preset's levels sent live to the controllers while live editing is on, and
 * tells the rest of the UI whether entering live mode worked. Object-selection events record the
 * current preset or attach listeners to a processor system. A live-mode entry request queries the
 * processors off the UI thread, then returns to the UI dispatcher to either enter the mode or
 * publish a failure event. PropertyChanged listeners on each processor resend the levels when a
 * processor responds, and warn when none of them respond. The dispatcher captured during the entry
 * request is shared with those listeners, and ClearAll detaches everything this helper attached.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// This helper class contains code that will listen to events that will ensure the Selected preset gets Run
    /// In realtime whenever any of the preset assinment levels change.
    /// </summary>
    public class RealTimeEditViewHelper : Singleton<RealTimeEditViewHelper>
    {
        #region Private Fields
        /// <summary>
        /// Returns the first processor system of the domain when edit live is supported, and null
        /// otherwise; AddListenersForSystem treats null as nothing to attach.
        /// </summary>
        private ProcessorSystemModelView SelectedProcessorSystem
        {
            get
            {
                if (ApplicationViewModel.Instance.IsEditLiveSupported)
                    return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0];
                return null;
            }
        }

        /// <summary>
        /// Captured on the thread that handles the live-mode entry request, and reused by
        /// processor_PropertyChanged to move its work back onto that thread.
        /// </summary>
        private Dispatcher UIThreadDispatcher { get; set; }

        private IUIEventMessenger EventMessenger
        {
            get { return Singleton<ServiceLocator>.Instance.GetEventMessenger(); }
        }

        /// <summary>
        /// The last preset reported by a selection event; it is the only preset whose assignments
        /// SetRunTimePropertyForAllPresetAssignments sends.
        /// </summary>
        private PresetModelView selectedPresetModelView = null;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        private RealTimeEditViewHelper()
        {
            // Attaches to whatever system is available at creation; later system selections attach
            // further systems through OnProcessorSystemSelected.
            AddListenersForSystem(SelectedProcessorSystem);

            EventMessenger.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this, OnObjectSelected);
            // The filter passes only entry requests raised in the Programming context to
            // OnEnterExitRealTimeMode.
            EventMessenger.SubscribeToUICommunicationEvent(this, OnEnterExitRealTimeMode, QuantumResiUICommunicationType.EnteringRealTimeEditMode, args => args.UIContext == UIContext.Programming);
        }

        #region Event Handlers

        protected virtual void OnProcessorSystemSelected(UIEventArgs args)
        {
            // A Data value that is not a ProcessorModelView becomes null here, and
            // AddListenersForSystem then returns without attaching anything.
            ProcessorSystemModelView processorSystemModelView = args.Data as ProcessorSystemModelView;
            AddListenersForSystem(processorSystemModelView);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Preset selections are handled from any context, but processor system selections only
            // when they come from the Application context.
            if (args.Data is PresetModelView)
            {
                OnSelectedPresetModelViewChanged(args);
            }
            else if (args.UIContext == UIContext.Application && args.Data is ProcessorSystemModelView)
            {
                OnProcessorSystemSelected(args);
            }
        }

        private void OnSelectedPresetModelViewChanged(UIEventArgs args)
        {
            PresetModelView presetModelView = (PresetModelView)args.Data;

            // Selecting the same preset again does nothing, so the levels are not resent.
            if (selectedPresetModelView == presetModelView)
            {
                return;
            }

            selectedPresetModelView = presetModelView;
            // Levels are pushed only when live mode is already on and the preset does not sit
            // under a Stage; otherwise only the selection is recorded.
            if (ProjectModelView.GetInstance.IsRealTimeModeEnabled && selectedPresetModelView.GetAncestorObject(ObjectType.Stage) == null)
            {
                SetRunTimePropertyForAllPresetAssignments();
            }
        }

        private void OnEnterExitRealTimeMode(UICommunicationEventArgs args)
        {
            // Only acts when live mode is not yet enabled; the flag is set later by
            // SetRealTimeModeAndPublishEvent, and only once a processor has answered.
            if (!ProjectModelView.GetInstance.IsRealTimeModeEnabled)
            {
                DomainModelView domainMV = ProjectModelView.GetInstance.SelectedDomainModelView;
                List<ProcessorModelView> processors = SelectedProcessorSystem.ProcessorModelViewCollection.ToList();

                // With no processors there is nothing to query, so the else branch reports the
                // failure right away.
                if (processors.Count > 0)
                {
                    UIThreadDispatcher = Dispatcher.CurrentDispatcher;
                    // The response query runs on a worker thread so it does not block the UI; the
                    // continuation then returns to the captured dispatcher before touching model
                    // views or publishing events.
                    Task.Run(() => domainMV.GetProcessorResponseState(processors, true))
                       .ContinueWith((processorResponse) =>
                       {
                           UtilityFunctions.RunOnUIThreadAsync(UIThreadDispatcher, () =>
                           {
                               // Responded and Initial both count as success. NotResponded and
                               // Unknown publish the failure event with a localized message. Any
                               // other state does nothing.
                               switch (processorResponse.Result.ProcessorResponseStateEnum)
                               {
                                   case DeviceResponseStateEnum.Responded:
                                   case DeviceResponseStateEnum.Initial:
                                       SetRealTimeModeAndPublishEvent();
                                       SetRunTimePropertyForAllPresetAssignments();
                                       break;
                                   case DeviceResponseStateEnum.NOT_RESPONDED:
                                   case DeviceResponseStateEnum.Unknown:
                                       PublishRealTimeModeNotEnteredEvent(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NotEditLiveInProcessorNotResponding));
                                       break;
                               }
                           }, DispatcherPriority.Normal);
                       }, TaskContinuationOptions.OnlyOnRanToCompletion); // Filter the task run and act only on success
                }
                else
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EditLiveCannotBeEnabledIfAProcessorIsNotAddedToTheProject), null);
                    // This failure event carries no message, because the dialog above has already
                    // informed the user.
                    PublishRealTimeModeNotEnteredEvent();
                }
            }
        }

        /// <summary>
        /// Subscribers receive message, which is null when the caller passes none.
        /// </summary>
        private void PublishRealTimeModeNotEnteredEvent(string message = null)
        {
            UICommunicationEventArgs realTimeModeFailedEvent = new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.FailedEnteringRealTimeEditMode, message);
            EventMessenger.PublishUICommunicationEvent(realTimeModeFailedEvent);
        }

        private void SetRealTimeModeAndPublishEvent()
        {
            // Re-set Realtime mode and publish event as UI does not fully support Realtime
            ProjectModelView.GetInstance.IsRealTimeModeEnabled = true;
            // Published after the flag is set, so subscribers reacting to it see live mode as
            // enabled.
            UICommunicationEventArgs realTimeModeEnteredEvent = new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.EnteredRealTimeEditMode);
            EventMessenger.PublishUICommunicationEvent(realTimeModeEnteredEvent);
        }

        private void SetRunTimePropertyForAllPresetAssignments()
        {
            if (selectedPresetModelView != null)
            {
                // The assignments are copied first, so the loop is not enumerating the live
                // collection while each update runs.
                List<PresetAssignmentModelView> pavs = new List<PresetAssignmentModelView>(selectedPresetModelView.PresetAssignmentModelViewCollection);
                foreach (PresetAssignmentModelView paMV in pavs)
                {
                    // Chroma zones have the call made through their ChromaZoneModelView type;
                    // every other assignable object has it made through AssignableObjectModelView.
                    if (paMV.AssignableObjectModelView is ChromaZoneModelView chromaZoneModelView)
                    {
                        chromaZoneModelView.UpdatePresetAssignmentLevelInRealTime(paMV.AssignmentCommandType, paMV);
                    }
                    else
                    {
                        paMV.AssignableObjectModelView.UpdatePresetAssignmentLevelInRealTime(paMV.AssignmentCommandType, paMV);
                    }
                }
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// There are 2 parts here. 
        /// 1. Listening to collection changes of processors so we can add property change listeners for each processor
        /// 2. Listening to property change of processors to be able to tell if at least one processor is responding in 
        /// realtime mode
        /// </summary>
        /// <param name="processorSystemModelView"></param>
        protected void AddListenersForSystem(ProcessorSystemModelView processorSystemModelView)
        {
            // A null system, for example when edit live is not supported, attaches nothing.
            if (processorSystemModelView == null)
            {
                return;
            }

            foreach (ProcessorModelView processor in processorSystemModelView.ProcessorModelViewCollection)
            {
                AddListenersForProcessor(processor);
            }
            // Watching the collection makes processors added later get a listener, and removed
            // ones lose it.
            processorSystemModelView.ProcessorModelViewCollection.CollectionChanged += ProcessorModelViewCollection_CollectionChanged;
        }

        #region Private Methods

        private void ProcessorModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            // Only the first item of an Add or Remove change is handled; other actions are
            // ignored.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddListenersForProcessor(eventArgs.NewItems[0] as ProcessorModelView);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveListenersForProcessor(eventArgs.OldItems[0] as ProcessorModelView);
                    break;
            }
        }

        private void RemoveListenersForProcessor(ProcessorModelView processor)
        {
            processor.PropertyChanged -= processor_PropertyChanged;
        }

        private void AddListenersForProcessor(ProcessorModelView processor)
        {
            // Removing the handler before adding it keeps one subscription per processor, even
            // when the same processor is passed in more than once.
            processor.PropertyChanged -= processor_PropertyChanged;
            processor.PropertyChanged += processor_PropertyChanged;
        }

        /// <summary>
        /// Adds or removes the processor-collection listener for a processor system that enters or
        /// leaves the system collection, again using only the first changed item.
        /// </summary>
        private void ProcessorSystemModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    ((ProcessorSystemModelView)eventArgs.NewItems[0]).ProcessorModelViewCollection.CollectionChanged += ProcessorModelViewCollection_CollectionChanged;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    ((ProcessorSystemModelView)eventArgs.OldItems[0]).ProcessorModelViewCollection.CollectionChanged -= ProcessorModelViewCollection_CollectionChanged;
                    break;
            }
        }

        private void processor_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            ProcessorModelView notifyingProcessor = (ProcessorModelView)sender;

            // Reacts to the notification named by this string, and only while live mode is
            // enabled.
            if (eventArgs.PropertyName == "ResponseRecieved" && ProjectModelView.GetInstance.IsRealTimeModeEnabled)
            {
                switch (notifyingProcessor.ResponseReceived)
                {
                    case DeviceResponseStateEnum.Responded:
                        // A processor that responds gets the current preset's levels resent,
                        // queued at Background priority on the captured dispatcher. The callback
                        // ignores the placeholder argument that BeginInvoke requires.
                        UIThreadDispatcher.BeginInvoke((DispatcherOperationCallback)((param) =>
                        {
                            SetRunTimePropertyForAllPresetAssignments();
                            return null;
                        }), DispatcherPriority.Background, new object());
                        break;
                    case DeviceResponseStateEnum.NOT_RESPONDED:
                        List<ProcessorModelView> processors = SelectedProcessorSystem.ProcessorModelViewCollection.ToList();
                        // The warning is published only when no processor in the system is still
                        // responding. For example, with two processors where one stops responding
                        // and the other is still Responded, nothing is published. When the second
                        // one also stops, the event goes out.
                        bool atleastOneProcessorResponsing = processors.Any(p => p.ResponseReceived == DeviceResponseStateEnum.Responded);
                        if (!atleastOneProcessorResponsing)
                        {
                            UIThreadDispatcher.BeginInvoke((DispatcherOperationCallback)((param) =>
                            {
                                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(UIContext.Programming, QuantumResiUICommunicationType.ProcessorNotRespondingInRealTimeMode);
                                EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                                return null;
                            }), DispatcherPriority.Background, new object());
                        }
                        break;
                }
            }
        }

        private void RemoveListenersForSystem(ProcessorSystemModelView processorSystemModelView)
        {
            if (processorSystemModelView == null)
            {
                return;
            }

            foreach (ProcessorModelView processor in processorSystemModelView.ProcessorModelViewCollection)
            {
                RemoveListenersForProcessor(processor);
            }
            processorSystemModelView.ProcessorModelViewCollection.CollectionChanged -= ProcessorModelViewCollection_CollectionChanged;
        }

        /// <summary>
        /// Detaches the processor-collection and system-collection listeners from every processor
        /// system in the domain, not only the selected one.
        /// </summary>
        private void StopListeningToRequiredCollectionChanges()
        {
            DomainModelView domainMV = ProjectModelView.GetInstance.DomainModelView;
            foreach (ProcessorSystemModelView processorSystemModelView in domainMV.AllProcessorSystemModelViewCollection)
            {
                RemoveListenersForSystem(processorSystemModelView);
            }
            domainMV.AllProcessorSystemModelViewCollection.CollectionChanged -= ProcessorSystemModelViewCollection_CollectionChanged;
        }

        private void ClearEventSubscriptions()
        {
            EventMessenger.UnsubscribeAll(this);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Detaches the collection listeners, then the per-processor listeners of the selected
        /// system, then every messenger subscription held by this instance, and runs Cleanup last.
        /// </summary>
        public void ClearAll()
        {
            StopListeningToRequiredCollectionChanges();
            RemoveListenersForSystem(SelectedProcessorSystem);
            ClearEventSubscriptions();
            Cleanup();
        }

        #endregion
    }
}
