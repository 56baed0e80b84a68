/*
 * Keeps a programmable item's domain object and its programming-model view in step, so that
 * changing a behaviour replaces the underlying model and the view over it together. Setting
 * ProgrammingModelType or LightingControlType routes into the SetProgrammingModel overloads. The
 * LightingControlType overload tears down the old model's global preset, sequence or scene state.
 * It then maps the type to a model type and LED logic, and the model-type overload builds the
 * object through the factory, wraps it in a cached view and sets the raise/lower direction. The
 * view is held in one lazily filled field. A "ProgrammingModel" change notification, or deletion
 * of the view, clears that field so the getter rebuilds it from the domain object.
 */
namespace Belridor.Gulliver.ModelViews
{
    #region Using Directives
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Threading;
    using ObservableCollection = System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.KeyValuePair<DomainObjects.ProgrammingModelType, DomainObjects.LightingControlType>>;
    #endregion Using Directives

    /// <summary>
    /// The base class for model view classes associated with domain objects that have programming models.
    /// E.g. PendantModelView.
    /// </summary>
    public class ProgrammableItemModelViewBase : DomainObjectModelViewBase, IProgrammableItemModelView
    {
        #region Protected Members
        //This will hold a dictionary of ProgrammingModelTypes and LightingControlTypes
        protected Dictionary<ButtonActionGroups, ObservableCollection> buttonActionToProgrammingModelTypes;
        //This will hold a dictionary of ProgrammingModelTypes and LightingControlTypes
        protected Dictionary<ContactClosureInputType, ObservableCollection> inputActionToProgrammingModelTypes;
        #endregion Protected Members
        #region Private Members
        /// <summary>
        /// Backing field for ProgrammingModelView, filled lazily by its getter and cleared to null
        /// when the domain object's model no longer matches it or when the view is deleted.
        /// </summary>
        private ProgrammingModelView programmingModelView;
        #endregion Private Members

        #region Internal Members

        /// <summary>
        ///     Gets the programmable item.
        /// </summary>
        /// <value>The programmable item.</value>
        internal IProgrammableItem ProgrammableItem
        {
            get
            {
                // Null when the underlying domain object does not implement IProgrammableItem.
                return this.DomainObject as IProgrammableItem;
            }
        }

        #endregion Internal Members
        #region Properties

        /// <summary>
        ///     Gets or sets the programming model type.
        /// </summary>
        /// <value>The programming model type.</value>
        public ProgrammingModelType ProgrammingModelType
        {
            get
            {
                // NoneType stands for "no model assigned", so comparisons in the setter work
                // before any view exists.
                return this.ProgrammingModelView != null ? ProgrammingModelView.ProgrammingModelType : ProgrammingModelType.NoneType;
            }

            set
            {
                // Assigning the current value does nothing, and no notification is raised.
                if (ProgrammingModelType != value)
                {
                    //if programmingmodel is attached with engravingmodel, then user leds should be retained when changing the programmingmodel.
                    if (programmingModelView != null)
                    {
                        // Passing the old view's LedLogic carries the current LED setting over to
                        // the newly created model instead of using the factory's default.
                        SetProgrammingModel(value, programmingModelView.LedLogic);
                    }
                    else
                    {
                        SetProgrammingModel(value);
                    }
                    OnPropertyChanged("ProgrammingModelType");
                }
            }
        }

        /// <summary>
        ///     Gets or sets the type of the lighting control.
        /// </summary>
        /// <value>The type of the lighting control.</value>
        public LightingControlType LightingControlType
        {
            get
            {
                return this.ProgrammingModelView != null ? ProgrammingModelView.LightingControlType : LightingControlType.Unknown;
            }

            set
            {
                if (LightingControlType != value)
                {
                    // Routes through the LightingControlType overload, which picks both the model
                    // type and the LED logic for the control.
                    SetProgrammingModel(value);

                    OnPropertyChanged("LightingControlType");
                }
                // Raised on every assignment, even an unchanged one, so bound duplicate checks are
                // re-evaluated each time the user picks a control type.
                OnPropertyChanged("CheckForDuplicateProgrammingModels");
            }
        }

        /// <summary>
        ///     Raises the property changed notification; a change of the programming model is
        ///     dispatched synchronously and also refreshes the programming model view.
        /// </summary>
        /// <param name="propertyName">The name of the changed property.</param>
        public override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == "ProgrammingModel")
            {
                // Dispatcher.CurrentDispatcher is the calling thread's dispatcher, and Invoke at
                // Send priority runs the callback synchronously before this method returns.
                Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                {
                    base.OnPropertyChanged(propertyName);

                    // If the item now has no model, or a model with a different Id from the cached
                    // view, the cached view is dropped so the next ProgrammingModelView read
                    // rebuilds it.
                    if (!CheckWhetherProgrammingModelDOValid())
                    {
                        programmingModelView = null;
                    }
                    // Raised after the field may have been cleared, so bindings that read
                    // ProgrammingModelView pick up the rebuilt view.
                    base.OnPropertyChanged("ProgrammingModelView");
                }
                    ),
                DispatcherPriority.Send, null);
            }
            else
            {
                base.OnPropertyChanged(propertyName);
            }
        }
        /// <summary>
        /// Gets the programming model view.
        /// </summary>
        /// <value>The programming model view.</value>
        public ProgrammingModelView ProgrammingModelView
        {
            get
            {
                // Lazy lookup runs only when nothing is cached and the item actually has a model.
                // With no model the getter returns null.
                if (programmingModelView == null && ProgrammableItem != null && ProgrammableItem.ProgrammingModel != null)
                {
                    if (ProgrammableItem.ProgrammingModel.LightingControlType == LightingControlType.Shortcut)
                    {
                        // Shortcut models are shared global models, so their view is found among
                        // the global views by reference to the same model object instead of being
                        // created through the cache.
                        foreach (ProgrammingModelView lightingControlView in DomainModelView.GlobalProgrammingModelViewCollection)
                        {
                            if (lightingControlView.ProgrammingModel == ProgrammableItem.ProgrammingModel)
                            {
                                programmingModelView = lightingControlView;
                                break;
                            }
                        }
                    }
                    else if (ProgrammableItem.ProgrammingModel.ObjectType == ObjectType.SimpleConditionalProgrammingModel)
                    {
                        // The cache is asked for the view subclass matching the model's object
                        // type, so conditional models get their specialised views.
                        programmingModelView = ModelViewCache.GetModelView<SimpleConditionalProgrammingModelView>(ProgrammableItem.ProgrammingModel);
                    }
                    else if (ProgrammableItem.ProgrammingModel.ObjectType == ObjectType.AdvancedConditionalProgrammingModel)
                    {
                        programmingModelView = ModelViewCache.GetModelView<AdvancedConditionalProgrammingModelView>(ProgrammableItem.ProgrammingModel);
                    }
                    else
                    {
                        programmingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(ProgrammableItem.ProgrammingModel);
                    }
                }

                return programmingModelView;
            }

            protected set
            {
                programmingModelView = value;
                // Setting the view raises "ProgrammingModelView", not "ProgrammingModel", so the
                // overridden OnPropertyChanged does not re-check validity here.
                OnPropertyChanged("ProgrammingModelView");
            }
        }

        /// <summary>
        /// Both engraving flags are false in this base and are meant to be overridden by items that
        /// have engravings.
        /// </summary>
        public virtual bool IsEngravingSupported
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsDefaultEngravingChanged
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// True if the engraving differs from its default. Otherwise it is true when the view is
        /// programmed, has a held action, or allows double tap. For a simple conditional view it is
        /// true if any condition state has a view meeting the same test. It is false when there is
        /// no view.
        /// </summary>
        public bool CanClearExecute()
        {
            // If the Engraving setting is changed then it should allow to clear
            bool canClear = IsDefaultEngravingChanged;
            if (!canClear)
            {
                if (ProgrammingModelView != null)
                {
                    var conditionalModel = this.ProgrammingModelView as SimpleConditionalProgrammingModelView;
                    if (conditionalModel == null)
                    {
                        canClear = ProgrammingModelView.IsProgrammed() ||
                                    ProgrammingModelView.IsHeldButtonActionSelected ||
                                    ProgrammingModelView.IsAllowDoubleTapEnabled;
                    }
                    else
                    {
                        // A simple conditional model carries its programming in per-condition
                        // views, so the test is applied to each condition state.
                        canClear = conditionalModel.ConditionalStateModelViewCollection.Any
                            (
                                condition => condition.ProgrammingModelView != null && (condition.ProgrammingModelView.IsProgrammed() || condition.programmingModelView.IsHeldButtonActionSelected || condition.ProgrammingModelView.IsAllowDoubleTapEnabled)
                            );
                    }
                }
            }

            return canClear;
        }

        public Dictionary<ButtonActionGroups, ObservableCollection> ButtonActionToProgrammingModelTypes
        {
            get
            {
                // Delegates to the overridable filter, which fills the dictionary once and returns
                // the same instance afterwards.
                return FilterProgrammingModelTypeCollection();
            }
        }

        public Dictionary<ContactClosureInputType, ObservableCollection> InputActionToProgrammingModelTypes
        {
            get
            {
                return FilterInputProgrammingModelTypeCollection();
            }
        }
        #endregion Properties

        #region Public Member Functions

        /// <summary>
        ///     Sets the programming model.
        /// </summary>
        /// <param name="programmingModelView">The programming model view.</param>
        public void SetProgrammingModel(ProgrammingModelView programmingModelView)
        {
            if (programmingModelView != null)
            {
                //Programming model DO creation is by passed for global presets and
                //applied entirely from NewProject ProgrammingCollection.
                if (programmingModelView.LightingControlType == LightingControlType.Shortcut)
                {
                    // A shortcut reuses the existing global model object and its view rather than
                    // creating a new one.
                    ProgrammableItem.ProgrammingModel = programmingModelView.ProgrammingModel;
                    this.ProgrammingModelView = programmingModelView;
                }
                else
                {
                    // Any other view is rebuilt from its model type only, so a fresh model is
                    // created and the view's LED logic and control type are not carried over.
                    SetProgrammingModel(programmingModelView.ProgrammingModelType);
                }
            }
        }

        /// <summary>
        ///     Sets the programming model.
        /// </summary>
        /// <param name="type">The type.</param>
        public virtual void SetProgrammingModel(ProgrammingModelType type)
        {
            ProgrammingModelView programmingModelView = null;
            // The factory creates a new model domain object for this item. The view below wraps
            // that new object.
            ProgrammingModel programmingModel = ProgrammingModelFactory.CreateProgrammingModel(ProgrammableItem, type);

            if (type == ProgrammingModelType.AdvancedConditionalProgramModel)
            {
                // Advanced conditional models need their specialised view subclass. Every other
                // type uses the plain view.
                programmingModelView = ModelViewCache.GetModelView<AdvancedConditionalProgrammingModelView>(programmingModel);
            }
            else
            {
                programmingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(programmingModel);
            }

            // Only the raise, lower, stop, open, close and hold types carry a direction. For
            // example, RaiseType sets Direction to Raise and LowerGroupType sets it to Lower.
            if (type == ProgrammingModelType.RaiseGroupType || type == ProgrammingModelType.LowerGroupType
                || type == ProgrammingModelType.RaiseType || type == ProgrammingModelType.LowerType
                || type == ProgrammingModelType.CloseType || type == ProgrammingModelType.CloverOpenCloseHoldType
                || type == ProgrammingModelType.StopType || type == ProgrammingModelType.OpenType)
            {
                // Switches on the created view's type rather than on the requested type, so the
                // direction follows whatever model the factory produced.
                switch (programmingModelView.ProgrammingModelType)
                {
                    case ProgrammingModelType.RaiseGroupType:
                    case ProgrammingModelType.RaiseType:
                        programmingModelView.Direction = RaiseLowerDirection.Raise;
                        break;
                    case ProgrammingModelType.LowerGroupType:
                    case ProgrammingModelType.LowerType:
                        programmingModelView.Direction = RaiseLowerDirection.Lower;
                        break;
                    case ProgrammingModelType.StopType:
                        programmingModelView.Direction = RaiseLowerDirection.Stop;
                        break;
                    case ProgrammingModelType.OpenType:
                        programmingModelView.Direction = RaiseLowerDirection.Open;
                        break;
                    case ProgrammingModelType.CloseType:
                        programmingModelView.Direction = RaiseLowerDirection.Close;
                        break;
                    case ProgrammingModelType.CloverOpenCloseHoldType:
                        programmingModelView.Direction = RaiseLowerDirection.CloverOpenCloseHold;
                        break;
                }
            }
            // Assigning through the property raises "ProgrammingModelView". Callers such as the
            // LED-logic overload read the new view back from this property.
            this.ProgrammingModelView = programmingModelView;
        }

        /// <summary>
        /// ProgrammingModelView_PropertyChanged
        /// </summary>
        void ProgrammingModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDeleted")
            {
                // A deleted view must not stay cached here or in ModelViewCache. Otherwise the
                // getter or a later cache lookup would return the dead view.
                ProgrammingModelView = null;//set this to null
                ModelViewCache.Remove(sender as ProgrammingModelView);
            }
        }
        /// <summary>
        ///     Sets the programming model.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="ledLogic">The LED logic.</param>
        public void SetProgrammingModel(ProgrammingModelType type, LedLogicType ledLogic)
        {
            // The new view must exist before the LED logic is written to it, so creation comes
            // first.
            SetProgrammingModel(type);

            //Sets LED logic on the Programming Model
            ProgrammingModelView.LedLogic = ledLogic;
        }

        /// <summary>
        ///     Sets the programming model.
        /// </summary>
        /// <param name="type">The type.</param>
        public void SetProgrammingModel(LightingControlType type)
        {
            // Teardown of the current model before switching. It removes a global preset, removes
            // a timeclock sequence, detaches global and system models from the item, and resets
            // scene views.
            if (ProgrammingModelView != null)
            {
                // find any pre-assigned Global LightingControl
                ProgrammingModelView.RemoveGlobalPreset();

                // Must run while LightingControlType still reports the old value, since
                // DeleteSequence acts only when the current control is TimeClock.
                DeleteSequence();
                // Global and system press/release models are not owned by this item, so the item's
                // reference is cleared instead of changing the shared model.
                if (ProgrammingModelView.IsGlobal || ProgrammingModelView.LightingControlType == LightingControlType.SystemPress ||
                    ProgrammingModelView.LightingControlType == LightingControlType.SystemRelease)
                { ProgrammableItem.ProgrammingModel = null; }
                else if (ProgrammingModelView.LightingControlType == LightingControlType.Scene)
                {
                    //Makes sure ProgrammingModelView does not fall out of sync with its underlying DO when Empty _Scene selected
                    //because it does not have presets, except when switching to SWITCH
                    ProgrammingModelView.Reset();
                }
            }
            // Maps each control type to a model type and LED logic. For example, Switch becomes
            // PresetGroupType with Automatic logic, and Program becomes PresetType with
            // UserIndicate. A type with no case here builds no new model and only has its type
            // written onto the current view below.
            switch (type)
            {
                case LightingControlType.OnOff:
                case LightingControlType.DimmedOnOff:
                    {
                        SetProgrammingModel(ProgrammingModelType.ScenePushType, LedLogicType.Automatic);
                        break;
                    }
                case LightingControlType.MostRecent:
                case LightingControlType.Load:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetType, LedLogicType.GrafikOrWallStation);
                        break;
                    }
                case LightingControlType.Status:
                    {
                        SetProgrammingModel(ProgrammingModelType.ScenePushType, LedLogicType.GrafikOrWallStation);
                        break;
                    }
                case LightingControlType.ContactClosure:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetGroupType, LedLogicType.GrafikOrWallStation);
                        break;
                    }
                case LightingControlType.Up:
                case LightingControlType.Raise:
                    {
                        SetProgrammingModel(ProgrammingModelType.RaiseType, LedLogicType.SelectiveModeLowAndHigh);
                        break;
                    }
                case LightingControlType.RaiseGroup:
                    {
                        SetProgrammingModel(ProgrammingModelType.RaiseGroupType, LedLogicType.SelectiveModeLowAndHigh);
                        break;
                    }
                case LightingControlType.Down:
                case LightingControlType.Lower:
                    {
                        SetProgrammingModel(ProgrammingModelType.LowerType, LedLogicType.SelectiveModeLowAndHigh);
                        break;
                    }
                case LightingControlType.LowerGroup:
                    {
                        SetProgrammingModel(ProgrammingModelType.LowerGroupType, LedLogicType.SelectiveModeLowAndHigh);
                        break;
                    }
                case LightingControlType.Switch:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetGroupType, LedLogicType.Automatic);
                        break;
                    }
                case LightingControlType.Program:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetType, LedLogicType.UserIndicate);
                        break;
                    }
                case LightingControlType.Macro:
                    {
                        SetProgrammingModel(ProgrammingModelType.MacroType, LedLogicType.UserIndicate);
                        break;
                    }
                case LightingControlType.Splitter:
                    {
                        SetProgrammingModel(ProgrammingModelType.SplitterType, LedLogicType.UserIndicate);
                        break;
                    }
                case LightingControlType.TimeClock:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetType, LedLogicType.TimeClockState);

                        // On products outside Quantum, myRoom, HWQS and RadioRa3, a timeclock
                        // button owns an immediate sequence. Its first preset is cleared and given
                        // one RunTimedSequence assignment to it, which DeleteSequence later
                        // removes.
                        if (!ProductTypeExtensionMethods.IsQuantumOrMyRoomOrHWQSOrRadioRa3(GulliverConfiguration.Instance.ProductType))
                        {
                            SequenceModelView sequenceModelView = DomainModelView.AddNewSequence(SequenceType.Immediate);
                            ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.DeleteAllPresetAssignments();
                            ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.AddNewPresetAssignment(sequenceModelView, AssignmentCommandType.RunTimedSequence);
                        }
                            
                        break;
                    }
                case LightingControlType.SystemPress:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetType, LedLogicType.GrafikOrWallStation);
                        // Links the first global preset without a timeclock mode. First throws
                        // InvalidOperationException if no such preset exists.
                        ProgrammingModelView.PresetContainerModelViewCollection[0].Preset = DomainModelView.PresetModelViewCollection.First(preset => preset.TimeClockModeModelView == null);
                        break;
                    }
                case LightingControlType.SystemRelease:
                    {
                        SetProgrammingModel(ProgrammingModelType.ScenePushType, LedLogicType.Automatic);
                        ProgrammingModelView.PresetContainerModelViewCollection[0].Preset = DomainModelView.PresetModelViewCollection.First(preset => preset.TimeClockModeModelView == null);
                        break;
                    }
                case LightingControlType.KeypadInterfaceModule:
                    {
                        SetProgrammingModel(ProgrammingModelType.PresetGroupType, LedLogicType.GrafikOrWallStation);
                        break;
                    }
            }

            KeypadButtonModelView keypadButtonModelView = this as KeypadButtonModelView;
            if (keypadButtonModelView != null &&
                keypadButtonModelView.ButtonGroupAssignedTo != null)
            {
                // Only Raise and Lower select raise/lower handling for the button group. Up and
                // Down, although mapped to the same model types, fall to Immediate.
                if (type == LightingControlType.Raise ||
                    type == LightingControlType.Lower)
                {
                    keypadButtonModelView.ButtonGroupAssignedTo.LastButtonPressRaiseLowerEvent = LastButtonPressRaiseLowerEventType.RaiseorLowerSelect;
                }
                else
                {
                    keypadButtonModelView.ButtonGroupAssignedTo.LastButtonPressRaiseLowerEvent = LastButtonPressRaiseLowerEventType.Immediate;
                }
            }

            // since we are only switching between a variety of DOs that can be switch, we don't need
            // to change the Domain model before switching.
            ProgrammingModelView.LightingControlType = type;
        }

        /// <summary>
        /// Deletes the sequence.
        /// </summary>
        internal void DeleteSequence()
        {
            // Undoes the sequence created in the TimeClock case of the LightingControlType
            // overload. It deletes the object behind the first assignment of the first preset, and
            // only on products outside Quantum, myRoom, HWQS and RadioRa3.
            var gulliverConfiguration = GulliverConfiguration.Instance;
            var productType = gulliverConfiguration.ProductType;
            //this condition evaluates ,if the selected product type is other than Quantum, myRoom, HWQS or RA3 then processed for programming model view and lighting control type.
            if (!productType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
            {
                // The count check keeps a timeclock preset without assignments from being indexed.
                if (LightingControlType == LightingControlType.TimeClock && ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection.Count > 0)
                {
                    ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection[0].AssignableObjectModelView.Delete();
                }
            }
        }

        /// <summary>
        ///     Creates the simple conditional programming model.
        /// </summary>
        /// <param name="associatedVariableModelView">The associated variable model view.</param>
        public ProgrammingModelView CreateSimpleConditionalProgrammingModel(VariableModelView associatedVariableModelView)
        {
            // The deletion handler is removed from the old view before switching, so a replaced
            // view can no longer clear this item and the handler is never attached twice.
            if (this.ProgrammingModelView != null)
            {
                this.ProgrammingModelView.PropertyChanged -= new PropertyChangedEventHandler(this.ProgrammingModelView_PropertyChanged);
            }
            // The item itself creates the simple conditional domain object for the variable.
            ProgrammingModel programmingModel = ProgrammableItem.CreateSimpleConditionalProgrammingModel(associatedVariableModelView.Variable);
            // A new view is fetched only if the current one is not already simple conditional.
            // Otherwise the existing view is kept.
            if (ProgrammingModelView.ObjectType != ObjectType.SimpleConditionalProgrammingModel)
            {
                ProgrammingModelView = ModelViewCache.GetModelView<SimpleConditionalProgrammingModelView>(programmingModel);
            }
            if (ProgrammingModelView != null)
            {
                // Hooking the handler means that when the view reports IsDeleted, this item drops
                // it and evicts it from the cache.
                this.ProgrammingModelView.PropertyChanged += new PropertyChangedEventHandler(this.ProgrammingModelView_PropertyChanged);
            }

            return ProgrammingModelView;
        }

        /// <summary>
        /// Pastes this instance(source) of programmable items in target programmable item.
        /// </summary>
        /// <param name="targetProgrammableItem">The target programmable item.</param>
        public virtual void PasteProgrammableItemIn(ProgrammableItemModelViewBase targetProgrammableItem)
        {
            // The base has no paste logic, so every item type that supports pasting must override
            // this.
            throw new NotImplementedException(this.GetType().ToString() + "does not implement procedures for pasting.");
        }
        #endregion Public Member Functions

        #region Private Member Functions
        /// <summary>
        /// Return true if programmingmodel DO is valid,
        /// for simpleconditionalprogrammingmodel of functional variable null
        /// </summary>
        bool CheckWhetherProgrammingModelDOValid()
        {
            bool isValid = true;
            // Invalid when the item has no model, or when a cached view exists whose Id differs
            // from the model's. A missing cached view with a model present still counts as valid.
            if ((ProgrammableItem.ProgrammingModel == null) || (programmingModelView != null && ProgrammableItem.ProgrammingModel != null && !(programmingModelView.Id == ProgrammableItem.ProgrammingModel.Id)))
            {
                isValid = false;
            }
            return isValid;
        }
        /// <summary>
        /// Filters the programming model type collection.
        /// </summary>
        protected virtual Dictionary<ButtonActionGroups, ObservableCollection> FilterProgrammingModelTypeCollection()
        {

            // The collection is taken from the strategy singleton on first use and cached per
            // instance. Subclasses override this method to filter the set.
            if (buttonActionToProgrammingModelTypes == null)
            {
                buttonActionToProgrammingModelTypes = Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.GetProgrammingModelTypeCollection();
            }

            return buttonActionToProgrammingModelTypes;
        }
        /// <summary>
        /// Filters the input programming model type collection.
        /// </summary>
        protected virtual Dictionary<ContactClosureInputType, ObservableCollection> FilterInputProgrammingModelTypeCollection()
        {
            // Same lazy per-instance caching as the button collection, but for contact-closure
            // inputs.
            if (inputActionToProgrammingModelTypes == null)
            {
                inputActionToProgrammingModelTypes = Singleton<ButtonActionGroupsStrategyFactory>.Instance.ButtonActionGroupsStrategy.GetContactClosureProgrammingModelTypeCollection();
            }

            return inputActionToProgrammingModelTypes;
        }
        #endregion Private Member Functions
    }
}
