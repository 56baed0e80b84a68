/*
 * Wraps a daylight-harvesting controller for the UI, covering its programming model, state
 * display, place in the where-programmed tree and weather sensing. The programming model view is
 * resolved lazily through ModelViewCache and replaced by the SetProgrammingModel overloads. The
 * LightingControlType overload tears down the old model's global preset and tied sequence, then
 * maps the control type to a ProgrammingModelType and LED logic. The ProgrammingModelType overload
 * builds a fresh model with ProgrammingModelFactory, picks the view type and sets a raise/lower
 * direction for certain types. Property setters compare against the current value first, so
 * unchanged values trigger no rebuild.
 */
namespace Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

/// <summary>
/// Natural Light Optimizer Model View
/// </summary>
public class NaturalLightOptimizerModelView : AssignableObjectModelViewBase, IProgrammableItemModelView, IParentModelViewType<DomainModelView, Domain>, IParentModelViewType<AreaModelView, Area>
{
    /// <summary>
    /// Null until the getter finds a programming model on the item or a setter assigns one.
    /// </summary>
    private ProgrammingModelView programmingModelView;
    /// <summary>
    /// Filled on first read and reused for the life of this instance.
    /// </summary>
    private ReadOnlyCollection<ParameterValueDisplayObject> listOfDisplayParameterValues;

    protected override void InitializeMyself(DomainObjectBase domainObject)
    {
        base.InitializeMyself(domainObject);
    }

    public NaturalLightOptimizer NaturalLightOptimizer
    {
        get
        {
            return (NaturalLightOptimizer)this.DomainObject;
        }
    }

    /// <summary>
    /// Soft cast, so this is null when the domain object is not an IProgrammableItem. The
    /// SetProgrammingModel paths use it without a check and so rely on the controller implementing
    /// it.
    /// </summary>
    internal IProgrammableItem ProgrammableItem
    {
        get
        {
            return this.DomainObject as IProgrammableItem;
        }
    }
    /// <summary>
    /// Gets list for fade fighter programming
    /// </summary>
    public BelridorObservableReadOnlyCollection<NaturalLightOptimizerFadeFighterProgramming> NaturalLightOptimizerFadeFighterProgramming 
    {
        get
        {
            return this.NaturalLightOptimizer.ObservableNLOFadeFighterProgramming;
        }
    }

    /// <summary>
    /// Always false here, but virtual so a derived view can report otherwise.
    /// </summary>
    public virtual bool IsEngravingSupported
    {
        get { return false; }
    }

    public ParameterValueDisplayObject NLOState
    {
        get
        {
            // Without an associated preset assignment there is no state to show.
            if (this.AssociatedPresetAssignmentModelView != null)
            {
                // Picks the first default parameter whose DisplayValue equals the assignment's
                // Level. No match gives null.
                return this.ListOfDisplayParameterValues.FirstOrDefault (state => state.DisplayValue == this.AssociatedPresetAssignmentModelView.Level);
            }

            return null;
        }
    }

    public AreaModelView AssociatedArea
    {
        get
        {
            // Assumes at least one assigned area and always uses the first.
            return ModelViewCache.GetModelView<AreaModelView>(this.NaturalLightOptimizer.GetAssignedAreas()[0]);
        }
    }

    public ReadOnlyCollection<ParameterValueDisplayObject> ListOfDisplayParameterValues
    {
        get
        {
            if (this.listOfDisplayParameterValues == null)
            {
                // Built from the reference defaults for the controller's control type and command
                // group, once per instance.
                this.listOfDisplayParameterValues =
                    ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(ControlType.NaturalLightOptimizer,
                        AssignmentCommandGroup.NaturalLightOptimizer).AsReadOnly();
            }
            return this.listOfDisplayParameterValues;
        }
    }

    public ProgrammingModelView ProgrammingModelView 
    { 
        get
        {
            if (this.programmingModelView == null)
            {
                // Looked up only when the item has a model. Otherwise the field stays null and the
                // next read tries again.
                if (this.ProgrammableItem?.ProgrammingModel != null)
                {
                    this.programmingModelView = ModelViewCache.GetModelView<ProgrammingModelView>(this.ProgrammableItem.ProgrammingModel);
                }
            }

            return this.programmingModelView;
        }

        protected set
        {
            this.programmingModelView = value;
            // Assigning through this setter is what announces every model change made by the
            // SetProgrammingModel overloads.
            OnPropertyChanged("ProgrammingModelView");
        }
    }

    /// <summary>
    /// Gets ProgrammingModelType
    /// </summary>
    public ProgrammingModelType ProgrammingModelType 
    { 
        get
        {
            // None when there is no programming model view, so setting None then is a no-op.
            return (this.ProgrammingModelView != null) ? this.ProgrammingModelView.ProgrammingModelType : ProgrammingModelType.None;
        }
        
        set
        {
            // Compares against the current derived type, so assigning the same type does not
            // rebuild the model.
            if (this.ProgrammingModelType != value)
            {
                this.SetProgrammingModel(value);
                this.OnPropertyChanged("ProgrammingModelType");
            }
        }
    }

    /// <summary>
    /// Gets LightingControlType
    /// </summary>
    public LightingControlType LightingControlType
    {
        get
        {
            return (this.ProgrammingModelView != null) ? this.ProgrammingModelView.LightingControlType : LightingControlType.Unknown;
        }

        set
        {
            if (this.LightingControlType != value)
            {
                this.SetProgrammingModel(value);
                this.OnPropertyChanged("LightingControlType");
            }

            // Raised on every set, even when the type is unchanged and no rebuild happened.
            this.OnPropertyChanged("CheckForDuplicateProgrammingModels");
        }
    }

    public bool IsWeatherEnabled
    {
        get
        {
            // Weather counts as on exactly when the controller holds a weather manager.
            return this.NaturalLightOptimizer.NLOWeatherManager != null;
        }
    }

    /// <summary>
    /// This method transverses through the WhereProgrammedTree for NaturalLightOptimizerModelView
    /// </summary>
    /// <param name="treeNode">existing WhereProgrammedDisplayObject</param>
    /// <param name="displayObjectType">WhereProgrammedDisplayObjectType</param>
    public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode, WhereProgrammedDisplayObjectType displayObjectType)
    {
        if (base.ChildItemsForWhereProgrammed.Count > 0)
        {
            // ToList sorts a copy by Index, so children are visited in ascending Index order while
            // the stored list keeps its order.
            base.ChildItemsForWhereProgrammed.OrderBy(i => i.Index).ToList()
            .ForEach(child =>
            {
                child.TraverseWhereProgrammedTree(treeNode, displayObjectType);
            });
        }
    }

    /// <summary>
    /// This Method adds child which happens to be called "dependent" in assignable terms
    /// </summary>
    /// <param name="child">The Child added</param>
    /// <param name="displayObjectType">WhereProgrammedDisplayObjectType</param>
    public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
    {
        // Only stage model views are accepted, and this node always registers with its parent
        // under the NaturalLightOptimization type, whatever type the caller passed.
        bool addChild = false;
        WhereProgrammedDisplayObjectType displayObjectTypeIdentifier = WhereProgrammedDisplayObjectType.NaturalLightOptimization;
        if (child is NaturalLightOptimizerStageModelView)
        {
            // Contains stops duplicates, and the parent is told only on a first add, so repeated
            // calls do not ripple upward.
            if (!this.ChildItemsForWhereProgrammed.Contains(child))
            {
                this.ChildItemsForWhereProgrammed.Add(child);
                addChild = true;
            }
        }

        if (addChild)
        {
            if (this.ParentModelView != null)
            {
                // Propagates upward so every ancestor lists this controller as a where-programmed
                // child.
                this.ParentModelView.AddChildToList(this, displayObjectTypeIdentifier);
            }
        }
    }

    /// <summary>
    /// Sets the programming model of this device.
    /// </summary>
    /// <param name="programmingModelView">
    /// The programming Model View.
    /// </param>
    public void SetProgrammingModel(ProgrammingModelView programmingModelView)
    {
        if (programmingModelView != null)
        {
            // A PhotoSensorIsolate view is adopted as given: its model goes on the item before the
            // view is stored. Any other type is rebuilt fresh from its ProgrammingModelType, so
            // the passed view itself is not attached.
            if (programmingModelView.LightingControlType == LightingControlType.PhotoSensorIsolate)
            {
                this.ProgrammableItem.ProgrammingModel = programmingModelView.ProgrammingModel;
                this.ProgrammingModelView = programmingModelView;
            }
            else
            {
                this.SetProgrammingModel(programmingModelView.ProgrammingModelType);
            }
        }
    }

    /// <summary>
    /// Sets the programming model of this device - this method sets the programming type based on the type passed to it.
    /// </summary>
    /// <param name="type">
    /// The type of programming model.
    /// </param>
    public void SetProgrammingModel(ProgrammingModelType type)
    {
        ProgrammingModelView displayProgrammingModel = null;

        //// First we create the programming model using the same Factory that the assembly does.
        var programmingModel = ProgrammingModelFactory.CreateProgrammingModel(this.ProgrammableItem, type);

        // AdvancedConditional needs the derived view type, so the cache is asked for that type
        // rather than the base view.
        if (type == ProgrammingModelType.AdvancedConditionalProgramModel)
        {
            ////Below Programming Model View is created here to avoid ModelViews ReSharper issue.
            displayProgrammingModel = ModelViewCache.GetModelView<AdvancedConditionalProgrammingModelView>(programmingModel);
        }
        else
        {
            //// Then we Create the NonDomain ProgrammingModelView using the same programming Model
            displayProgrammingModel = ModelViewCache.GetModelView<ProgrammingModelView>(programmingModel);
        }

        // Only these eight types get a direction. The switch maps each one, for example Ccl and
        // Vole to Lower, and DimRcScr and DimCclRcScr to Raise.
        if (type == ProgrammingModelType.DimCclRcScr || type == ProgrammingModelType.Ccl || type == ProgrammingModelType.DimRcScr
                    || type == ProgrammingModelType.Vole || type == ProgrammingModelType.GradualOnOffScheduling || type == ProgrammingModelType.SwitchedScheduling
                    || type == ProgrammingModelType.DaySceneCountdown || type == ProgrammingModelType.BallFountainSchedule)
        {
            switch (displayProgrammingModel.ProgrammingModelType)
            {
                case ProgrammingModelType.DimCclRcScr: 
                case ProgrammingModelType.DimRcScr:
                    displayProgrammingModel.Direction = RaiseLowerDirection.Raise;
                    break;
                case ProgrammingModelType.Ccl: 
                case ProgrammingModelType.Vole:
                    displayProgrammingModel.Direction = RaiseLowerDirection.Lower;
                    break;
                case ProgrammingModelType.BallFountainSchedule:
                    displayProgrammingModel.Direction = RaiseLowerDirection.PushButtonGroup;
                    break;
                case ProgrammingModelType.SwitchedScheduling:
                    displayProgrammingModel.Direction = RaiseLowerDirection.SwitchedScheduling;
                    break;
                case ProgrammingModelType.GradualOnOffScheduling:
                    displayProgrammingModel.Direction = RaiseLowerDirection.GradualOnOffScheduling;
                    break;
                case ProgrammingModelType.DaySceneCountdown:
                    displayProgrammingModel.Direction = RaiseLowerDirection.DaySceneCountdown;
                    break;
                default:
                    break;
            }
        }

        this.ProgrammingModelView = displayProgrammingModel;
    }

    /// <summary>
    /// Sets the programming model of this device - this method sets the programming type based on the type passed to it alng with LED logic.
    /// </summary>
    /// <param name="type">
    /// The type of programming model.
    /// </param>
    /// <param name="ledLogic">
    /// The LED logic.
    /// </param>
    public void SetProgrammingModel(ProgrammingModelType type, LedLogicType ledLogic)
    {
        this.SetProgrammingModel(type);
        // Relies on the single-type overload always having assigned a new view, so the LED logic
        // lands on the fresh view.
        this.ProgrammingModelView.LedLogic = ledLogic;
    }

    /// <summary>
    /// Sets the programming model of this device depending on the preset type passed in.  
    /// </summary>
    /// <param name="type">
    /// The type of programming model.
    /// </param>
    public void SetProgrammingModel(LightingControlType type)
    {
        // The old model is torn down before the switch replaces it. DeleteSequence reads
        // LightingControlType from the current view, so it has to run while that view is still in
        // place.
        if (this.ProgrammingModelView != null)
        {
            ////Then Check if it is in the Global Collection, If yes remove it from there and set the ProgrammingModel
            ////so that we can circumvent remove ProgrammingModel
            this.ProgrammingModelView.RemoveGlobalPreset();
            this.DeleteSequence();

            // Global and central-schedule models are detached from the item, MasterRaiseLower is
            // reset in place, and any other model is left for the rebuild below.
            if (this.ProgrammingModelView.IsGlobal
                || this.ProgrammingModelView.LightingControlType == LightingControlType.CentralSchedule
                || this.ProgrammingModelView.LightingControlType == LightingControlType.CentralScheduleInverted)
            {
                this.ProgrammableItem.ProgrammingModel = null;
            }
            else if (this.ProgrammingModelView.LightingControlType == LightingControlType.MasterRaiseLower)
            {
                this.ProgrammingModelView.Reset();
            }
        }

        // Maps the control type to a model type and LED logic. For example, GlobalSceneOnOff gives
        // Ccl with Scene, and the Ccl branch then sets direction Lower. Types not listed
        // build nothing new, and the last step tags whatever view is current.
        switch (type)
        {
            case LightingControlType.LocalPresetOnOff:
            case LightingControlType.CouplePresetOnOff:
                this.SetProgrammingModel(ProgrammingModelType.Daylighting, LedLogicType.FollowsLevel);
                break;
            case LightingControlType.LocalSceneRaiseLower:
            case LightingControlType.LocalIncandescentSceneRaiseLower:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingPrioritized, LedLogicType.FollowsArea);
                break;
            case LightingControlType.GlobalSceneRaiseLower:
                this.SetProgrammingModel(ProgrammingModelType.Daylighting, LedLogicType.FollowsArea);
                break;
            case LightingControlType.GlobalSceneRaiseLowerPrioritized:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingLocalPriority, LedLogicType.FollowsArea);
                break;
            case LightingControlType.DimmedSceneRaiseLower:
            case LightingControlType.GlobalIncandescentSceneRaiseLower:
                this.SetProgrammingModel(ProgrammingModelType.DimRcScr, LedLogicType.Scene);
                break;
            case LightingControlType.DimmedCclSceneRaiseLower:
                this.SetProgrammingModel(ProgrammingModelType.DimCclRcScr, LedLogicType.Scene);
                break;
            case LightingControlType.Vole:
            case LightingControlType.BallFountainSchedule:
                this.SetProgrammingModel(ProgrammingModelType.Vole, LedLogicType.Scene);
                break;
            case LightingControlType.GlobalSceneOnOff:
                this.SetProgrammingModel(ProgrammingModelType.Ccl, LedLogicType.Scene);
                break;
            case LightingControlType.SceneTimeClockRecall:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingLocalPriority, LedLogicType.FollowsLevel);
                break;
            case LightingControlType.RoomTimerOn:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingPrioritized, LedLogicType.SingleControl);
                break;
            case LightingControlType.RoomTimerOff:
                this.SetProgrammingModel(ProgrammingModelType.SingleActionProgrammingModel, LedLogicType.SingleControl);
                break;
            case LightingControlType.DaySceneCountdown:
                this.SetProgrammingModel(ProgrammingModelType.Countdown, LedLogicType.SingleControl);
                break;
            case LightingControlType.NaturalLightOptimizer:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingPrioritized, LedLogicType.NoLeds);
                // When the product-type check is false, a SceneTimeClockRecall sequence is created
                // and becomes the first preset's only assignment, with the NLOState command.
                // DeleteSequence undoes this under the same condition.
                if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
                {
                    var newSequence = this.DomainModelView.AddNewSequence(SequenceType.SceneTimeClockRecall);
                    //// first delete the preset automatically created  
                    this.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.DeleteAllPresetAssignments();
                    this.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.AddNewPresetAssignment(newSequence, AssignmentCommandType.NLOState);
                }

                break;
            case LightingControlType.CentralSchedule:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingPrioritized, LedLogicType.FollowsArea);

                //// Just a double check
                this.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset = this.DomainModelView.PresetModelViewCollection.First(preset => preset.TimeClockModeModelView == null);
                break;
            case LightingControlType.CentralScheduleInverted:
                this.SetProgrammingModel(ProgrammingModelType.Daylighting, LedLogicType.FollowsLevel);

                //// Just a double check
                this.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset = this.DomainModelView.PresetModelViewCollection.First(preset => preset.TimeClockModeModelView == null);
                break;
            case LightingControlType.CentralScheduleInvertedLedsOnAcrossAreas:
                this.SetProgrammingModel(ProgrammingModelType.DaylightingLocalPriority, LedLogicType.FollowsArea);
                break;
            default:
                break;
        }

        // Records the requested type on the view, which is what the LightingControlType getter and
        // the guard in its setter read back.
        if (this.ProgrammingModelView != null)
        {
            this.ProgrammingModelView.LightingControlType = type;
        }
    }

    private void ProgrammingModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // On deletion the reference is dropped and the cache entry evicted, so the lazy getter can
        // resolve a fresh view later.
        if (e.PropertyName == "IsDeleted")
        {
            this.ProgrammingModelView = null;
            ModelViewCache.Remove(sender as ProgrammingModelView);
        }
    }

    /// <summary>
    /// Creates a simple conditional programming model.
    /// </summary>
    /// <param name="associatedVariableModelView">
    /// The model view of the variable to be associated with this programming model.
    /// </param>
    /// <returns>
    /// The current programming model view after the simple conditional programming model has been created.
    /// </returns>
    public ProgrammingModelView CreateSimpleConditionalProgrammingModel(VariableModelView associatedVariableModelView)
    {
        //// Remove the handler from the existing ProgrammingModelView to prevent repeats
        if (this.ProgrammingModelView != null)
        {
            // Unsubscribed before any replacement and re-subscribed after, so the handler is
            // attached once to whichever view ends up current.
            this.ProgrammingModelView.PropertyChanged -= this.ProgrammingModelView_PropertyChanged;
        }

        //// Create the new ProgrammingModel
        var programmingModel = this.ProgrammableItem.CreateSimpleConditionalProgrammingModel(associatedVariableModelView.Variable);

        //// If the current view is not for a simple conditional programming model
        //// then create a new ProgrammingModelView for it.
        if (this.ProgrammingModelView.ObjectType != ObjectType.SimpleConditionalProgrammingModel)
        {
            this.ProgrammingModelView = ModelViewCache.GetModelView<SimpleConditionalProgrammingModelView>(programmingModel);
        }

        if (this.ProgrammingModelView != null)
        {
            this.ProgrammingModelView.PropertyChanged += this.ProgrammingModelView_PropertyChanged;
        }

        return this.ProgrammingModelView;
    }

    #region IProgrammedItemModelView Members
    /// <summary>
    /// Deletes the Sequence that is tied to this device
    /// </summary>
    internal void DeleteSequence()
    {
        // Only when the product-type check is false, which is the same condition under which
        // SetProgrammingModel(LightingControlType) added the sequence.
        if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
        {
            // Requires the controller type to still be NaturalLightOptimizer and the first preset
            // to hold at least one assignment. The object assigned by the first assignment, the
            // sequence added earlier, is deleted.
            if (this.LightingControlType == LightingControlType.NaturalLightOptimizer && this.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection.Count > 0)
            {
                this.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection[0].AssignableObjectModelView.Delete();
            }
        }
    }
    #endregion

    /// <summary>
    /// Toggles ON/OFF Weather sensing
    /// </summary>
    /// <param name="enable">Is weather enabled</param>
    public void ToggleWeather(bool enable)
    {
        this.NaturalLightOptimizer.ToggleWeather(enable);
        // Runs after the domain toggle so the area recomputes its weather status from the new
        // state.
        this.AreaModelView.UpdateWeatherStatusOfAreaAndParents();
    }
}
