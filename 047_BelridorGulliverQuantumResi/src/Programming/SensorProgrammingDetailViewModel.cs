/*
 * Tracks the sensor being programmed in the shadow-sensor programming context and the sensor mode
 * selected on it, and announces those selections through the event messenger so other views can
 * show the matching programming. Selection and deselection events set SelectedSensor, whose setter
 * makes sure a programming model exists, syncs the program type, selects the first mode and starts
 * watching the mode collection. Selecting a mode publishes its conditional state's programming
 * model, then that model's first trigger or preset, then the mode itself. Switching program type
 * asks for confirmation when programming already exists, then replaces the model and publishes
 * again. The edit-modes command sends the sensor's device to listeners and then opens a modal
 * dialog.
 */
using System.Collections.Specialized;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Windows.Input;
using System.Linq;
using System;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View model for Sensor programming detail view
    ///</summary>
    [ValidProductTypesAttribute(ProductTypes = new ProductType[]
    { ProductType.QuantumRESiRMS, ProductType.QuantumRESiQSNETLip })]
    public class SensorProgrammingDetailViewModel : ViewModelBase
    {
        #region Fields

        // Backing field only: assigning it directly skips the events that the SelectedSensorMode
        // setter publishes.
        private SensorModeModelView selectedSensorMode;

        // While this is non-null, a collection-change listener is attached to its mode collection,
        // and the setter detaches it before replacing the sensor.
        private SensorBaseModelView selectedSensor;

        // Derived from the sensor's event handler when the sensor changes, and changed by the user
        // through SelectProgramType.
        private ProgramType selectedProgramType;

        // Built on first read of ProgramTypes and then reused.
        private List<ProgramType> programTypes;

        #endregion

        #region SetupCommands and RaiseEvents

        #region ICommand
        /// <summary>
        /// Gets the select program type command.
        /// </summary> 
        public ICommand SelectProgramTypeCommand { get; private set; }

        /// <summary>
        /// Gets the show edit sensor modes popup command.
        /// </summary>
        /// <value>The show edit sensor modes popup command.</value>
        public ICommand ShowEditSensorModesPopupCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base configuration runs first, and then this class adds its own commands.
            base.ConfigureCommands();
            // Both commands take an untyped parameter, and SelectProgramType acts only when that
            // parameter is a ProgramType value.
            this.SelectProgramTypeCommand = new DelegateCommand<Object>(this.SelectProgramType);
            this.ShowEditSensorModesPopupCommand = new DelegateCommand<object>(this.ShowEditSensorModesView);
        }

        #endregion

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Only selections raised in the ShadowSensorProgramming context that carry a model
            // view get through, and the handler then acts only on sensors and control stations.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
               this.OnSelectedSensorChanged, args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.ShadowSensorProgramming
                   && ((UIEventArgs<object>)args).Data is DomainObjectModelViewBase);
            // Deselection is narrower and passes only sensors and control stations, each of which
            // clears the current sensor.
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
               this.OnDeSelectedSensorChanged, args => ((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.ShadowSensorProgramming
                   && (((UIEventArgs<object>)args).Data is SensorBaseModelView || ((UIEventArgs<object>)args).Data is ControlStationModelView));
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or sets the selected Sensor.
        /// </summary>
        public SensorBaseModelView SelectedSensor
        {
            get
            {
                return this.selectedSensor;
            }

            set
            {
                // Assigning the same sensor again does nothing, so the current mode selection is
                // kept.
                if (value != this.selectedSensor)
                {
                    // Detaching first means mode changes on a sensor that is no longer shown
                    // cannot change the selection here.
                    if (this.selectedSensor != null)
                    {
                        this.RemoveCollectionChangeListener(this.selectedSensor.SensorEventHandlerModelView.SensorModeModelViewCollection,
                            this.SensorModeCollectionChangeHandler);
                    }

                    this.selectedSensor = value;

                    if (value != null)
                    {
                        // This runs before a mode is selected, because selecting a mode reads
                        // conditional states from the sensor's programming model.
                        this.CreateProgrammingModelIfRequired();
                        // SensorEventHandler is computed from the sensor, so its change has to be
                        // announced by hand before a mode is picked.
                        this.OnPropertyChanged("SensorEventHandler");
                        // This relies on the sensor having at least one mode, because ElementAt(0)
                        // throws when the collection is empty.
                        this.SelectDefaultSensorMode();
                        // The listener is attached after the default mode is chosen, so only later
                        // changes to the collection reach the handler.
                        this.AddCollectionChangeListener(this.selectedSensor.SensorEventHandlerModelView.SensorModeModelViewCollection,
                            this.SensorModeCollectionChangeHandler);
                    }

                    // This is raised for every change, including clearing to null, and it comes
                    // after the mode has been selected.
                    this.OnPropertyChanged("SelectedSensor");
                }
            }
        }

        /// <summary>
        /// Gets the program Types.
        /// </summary>
        public List<ProgramType> ProgramTypes
        {
            get
            {
                // The list is always Normal then Conditional, and the same instance is returned on
                // every read.
                if (this.programTypes == null)
                {
                    programTypes = new List<ProgramType> { ProgramType.Normal, ProgramType.Conditional };
                }

                return programTypes;
            }
        }

        /// <summary>
        /// Gets the SensorEvent that has been chosen by the user.
        /// </summary>
        public SensorEventHandlerModelView SensorEventHandler
        {
            // Returns null when no sensor is selected, so callers check it before use.
            get
            {
                SensorEventHandlerModelView sensorEventHandler = null;
                if (this.SelectedSensor != null)
                {
                    sensorEventHandler = this.SelectedSensor.SensorEventHandlerModelView;
                }

                return sensorEventHandler;
            }
        }
        /// <summary>
        /// Gets or sets the selected program type.
        /// </summary>
        public ProgramType SelectedProgramType
        {
            get
            {
                return this.selectedProgramType;
            }

            set
            {
                // Assigning the current value raises no notification.
                if (this.selectedProgramType != value)
                {
                    this.selectedProgramType = value;
                    this.OnPropertyChanged("SelectedProgramType");
                }
            }
        }


        /// <summary>
        /// Gets or sets the selected sensor mode.
        /// </summary>
        public SensorModeModelView SelectedSensorMode
        {
            get
            {
                return this.selectedSensorMode;
            }

            set
            {
                // Re-assigning the same mode publishes nothing.
                if (value != this.selectedSensorMode)
                {
                    this.selectedSensorMode = value;

                    // Programming selections are published before the property change and before
                    // the mode's own selection event, so listeners see the programming model and
                    // its first trigger or preset first.
                    if (this.selectedSensorMode != null)
                    {
                        this.FireProgrammingSelectionEventsForSelectedSensorMode();
                    }

                    this.RaisePropertyChangedEvent("SelectedSensorMode");

                    if (this.selectedSensorMode != null)
                    {
                        // The event is sent with this view model's UIContext and the mode as data;
                        // setting the mode to null publishes no event.
                        UIEventArgs evtArgs = new UIEventArgs(this.UIContext, this.selectedSensorMode);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(evtArgs);
                    }
                }
            }
        }

        /// <summary>
        /// gets the <see cref="SimpleConditionalProgrammingModelView"/>
        /// associated with the sensor mode manager of the currently selected Sensor
        /// </summary>
        public SimpleConditionalProgrammingModelView SimpleConditionalProgrammingModel
        {
            get
            {
                // Returns null when there is no sensor or when its programming model is not a
                // SimpleConditionalProgrammingModelView.
                return this.GetProgrammingModelOfSelectedSensorModeManager();
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Sensor modes collection change handler
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void SensorModeCollectionChangeHandler(CollectionChangeEventArgs args)
        {
            // The handler steps in only when a removal leaves no mode selected while modes remain.
            // For example, with modes A, B and C and A selected, removing A and clearing the
            // selection makes B, now first, the selected mode.
            if (args.Value.Action == NotifyCollectionChangedAction.Remove
                && this.SensorEventHandler != null
                && this.SensorEventHandler.SensorModeModelViewCollection.Count > 0
                && this.SelectedSensorMode == null)
            {
                this.SelectedSensorMode = this.SensorEventHandler.SensorModeCollection.ElementAt(0);
            }
        }

        /// <summary>
        /// Shows the edit sensor modes view.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void ShowEditSensorModesView(object args)
        {
            // The dialog is prepared and the device is published before the modal dialog is shown,
            // so listeners for ShowEditSensorModesView get the device ahead of display.
            DialogHandle dialogHandle = this.PrepareDialog("EditSensorModesView");
            UICommunicationEventArgs evtArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ShowEditSensorModesView,
                                                GetDeviceOfSelectedSensor());
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(evtArgs);
            // The dialog title is the localized SensorProgramming string.
            this.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.SensorProgramming, null));
        }

        /// <summary>
        /// Gets the programming model of selected sensor mode manager.
        /// </summary>
        /// <returns></returns>
        private SimpleConditionalProgrammingModelView GetProgrammingModelOfSelectedSensorModeManager()
        {
            SimpleConditionalProgrammingModelView programmingModel = null;
            // The type check covers both a missing handler and programming models of other types,
            // returning null in either case.
            if (this.SensorEventHandler != null && this.SensorEventHandler.ProgrammingModelView is SimpleConditionalProgrammingModelView)
            {
                programmingModel = (SimpleConditionalProgrammingModelView)this.SensorEventHandler.ProgrammingModelView;
            }

            return programmingModel;
        }

        /// <summary>
        /// Selects the first sensor mode as the default.
        /// </summary>
        private void SelectDefaultSensorMode()
        {
            // Always picks index 0, which is only valid when the collection has at least one mode.
            this.SelectedSensorMode = this.SensorEventHandler.SensorModeCollection.ElementAt(0);
        }

        /// <summary>
        /// Fires the programming selection events for the selected sensor mode.
        /// </summary>
        private void FireProgrammingSelectionEventsForSelectedSensorMode()
        {
            // When no conditional state matches the selected mode, nothing is published.
            ConditionalStateModelView conditionalState = this.GetConditionalStateOfSelectedSensorMode();
            if (conditionalState != null)
            {
                UIEventArgs evtArgs = new UIEventArgs(this.UIContext, conditionalState.ProgrammingModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(evtArgs);
                // Advanced conditional programming exposes triggers, so its first trigger is
                // selected. Any other model exposes preset containers, so its first preset
                // container is selected instead. Both assume the collection is not empty.
                if (conditionalState.ProgrammingModelType == ProgrammingModelType.AdvancedConditionalProgramModel)
                {
                    evtArgs = new UIEventArgs(this.UIContext,
                        (conditionalState.ProgrammingModelView as AdvancedConditionalProgrammingModelView).TriggerModelViewCollection[0]);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(evtArgs);
                }
                else
                {
                    evtArgs = new UIEventArgs(this.UIContext, conditionalState.ProgrammingModelView.PresetContainerModelViewCollection[0]);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(evtArgs);
                }
            }
        }

        /// <summary>
        /// Gets the conditional state of selected sensor mode.
        /// </summary>
        /// <returns>conditional state</returns>
        private ConditionalStateModelView GetConditionalStateOfSelectedSensorMode()
        {
            ConditionalStateModelView conditionalState = null;
            if (this.SelectedSensorMode != null)
            {
                // Finds the conditional state whose VariableState equals, by ==, the mode's
                // AssociatedVariableStateModelView. FirstOrDefault gives null when nothing
                // matches.
                conditionalState = (from cs in GetProgrammingModelOfSelectedSensorModeManager().ConditionalStateModelViewCollection
                                    where cs.VariableState == this.SelectedSensorMode.AssociatedVariableStateModelView
                                    select cs).FirstOrDefault();
            }

            return conditionalState;
        }

        /// <summary>
        /// Selects the program type.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void SelectProgramType(object parameter)
        {
            // A null command parameter is an error and is not ignored.
            if (parameter == null)
            {
                throw new BelridorException(I18NStringKey.InvalidParameters);
            }

            // The warning appears only when the current model reports existing programming, and
            // answering No leaves everything unchanged. The prompt comes before the comparison
            // with the current type, so picking the type already selected still asks, and
            // answering Yes then changes nothing.
            if (this.SensorEventHandler != null &&
                this.SensorEventHandler.ProgrammingModelView != null && this.SensorEventHandler.ProgrammingModelView.IsProgrammed())
            {
                if (this.MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.DataLostWarning, null),
                CustomDialogIcons.Warning,
                languageManager.GetString(I18NStringKey.Warning, null), true) == CustomDialogResults.No)
                {
                    return;
                }
            }

            if (parameter is ProgramType && (ProgramType)parameter != this.SelectedProgramType)
            {
                // The type must be set before ChangeProgrammingModel, because that method reads
                // SelectedProgramType to choose the object type.
                this.SelectedProgramType = (ProgramType)parameter;
                this.ChangeProgrammingModel();
            }
        }

        /// <summary>
        /// called when the selected sensor changes
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OnSelectedSensorChanged(UIEventArgs args)
        {
            // A control station is reduced to the sensor of its first device. For example, a
            // ControlStationModelView whose DeviceModelViewCollection[0] is a
            // ControlStationDeviceModelView yields that device's SensorModelView.
            if (((UIEventArgs<object>)args).Data is SensorBaseModelView)
            {
                this.SelectedSensor = ((UIEventArgs<object>)args).Data as SensorBaseModelView;
            }
            else if (((UIEventArgs<object>)args).Data is ControlStationModelView)
            {
                ControlStationModelView controlStationModelView = ((UIEventArgs<object>)args).Data as ControlStationModelView;
                this.SelectedSensor = ((controlStationModelView.DeviceModelViewCollection[0]) as ControlStationDeviceModelView).SensorModelView;
            }

            // A deleted sensor is first assigned and then cleared, so the full setter sequence
            // runs twice.
            if (SelectedSensor != null && this.SelectedSensor.IsDeleted)
            {
                //Remove the Programming detail view if the sensor is deleted.
                this.SelectedSensor = null;
            }
        }

        /// <summary>
        /// Called when a sensor is deselected
        /// </summary>
        /// <param name="args">arguments</param>
        private void OnDeSelectedSensorChanged(UIEventArgs args)
        {
            // Any deselection that passes the filter clears the sensor, whichever object was
            // deselected.
            this.SelectedSensor = null;
        }

        /// <summary>
        /// To get the Device of seleceted sensor.
        /// </summary>
        /// <returns>DomainObjectModelViewBase</returns>
        private DomainObjectModelViewBase GetDeviceOfSelectedSensor()
        {
            DomainObjectModelViewBase deviceOfSelectedSensor = null;
            if (this.SelectedSensor != null)
            {
                deviceOfSelectedSensor = this.SelectedSensor;
                // A sensor inside a control station device is represented by its grandparent, the
                // control station; any other sensor is returned as it is.
                if (this.SelectedSensor.ParentModelView is ControlStationDeviceModelView)
                {
                    deviceOfSelectedSensor = this.SelectedSensor.ParentModelView.ParentModelView;
                }
            }

            return deviceOfSelectedSensor;
        }

        /// <summary>
        /// Creates the programming model if required.
        /// </summary>
        private void CreateProgrammingModelIfRequired()
        {
            // After the model is ensured, the program type is read back from the handler, so the
            // selector matches what is stored.
            this.SensorEventHandler.CreateProgrammingModelIfRequired();
            this.SetSelectedProgramtype();
        }

        /// <summary>
        /// Changes the programming model.
        /// </summary>
        private void ChangeProgrammingModel()
        {
            // The model is replaced first and events are published afterwards, so listeners
            // receive the new model's conditional state, trigger or preset. When no mode is
            // selected, nothing is published.
            this.SensorEventHandler.ChangeProgrammingModel(GetProgrammingModelObjectTypeBasedOnProgramtype());
            this.FireProgrammingSelectionEventsForSelectedSensorMode();

        }
        /// <summary>
        /// Gets the programming model object type based on the selected program type.
        /// </summary>
        /// <returns></returns>
        private ObjectType GetProgrammingModelObjectTypeBasedOnProgramtype()
        {
            // Normal maps to the single-action model, and Conditional maps to the
            // advanced conditional model (the type IsProgrammingAdvancedConditional reads back).
            ObjectType programmingModelObjectType = ObjectType.SingleActionProgrammingModel;
            if (this.SelectedProgramType == ProgramType.Conditional)
            {
                programmingModelObjectType = ObjectType.AdvancedConditionalProgrammingModel;
            }

            return programmingModelObjectType;
        }

        /// <summary>
        /// Sets the selected programtype.
        /// </summary>
        private void SetSelectedProgramtype()
        {
            // Only a handler whose programming is advanced conditional maps to Conditional; a
            // missing handler or any other programming maps to Normal.
            ProgramType programType = ProgramType.Normal;
            if (this.SensorEventHandler != null && this.SensorEventHandler.IsProgrammingAdvancedConditional)
            {
                programType = ProgramType.Conditional;
            }

            this.SelectedProgramType = programType;
        }

        #endregion


    }
}
