/*
 * Wraps a door design object for the user interface. It exposes the door type, finds the door
 * sensor among the inputs on the door's sensor connection, and manages the door's programming
 * model. The programming model view is re-read from the domain item on each access and cached in a
 * field. A view created through the simple-conditional path is watched, and it is dropped from the
 * cache once it reports deletion. Lighting control settings are fixed, so only programming-model
 * changes flow back into the design.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.ModelViews.Interfaces;
using static Belridor.Gulliver.ModelViews.ModelViewBase;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Services;

namespace Belridor.Gulliver.ModelViews;

public class DoorModelView : AssignableObjectModelViewBase, IProgrammableItemModelView, IParentModelViewType<AreaModelView, Area>
{
    private ProgrammingModelView programmingModelView;

    internal Door Door => (Door)DomainObject;

    public DoorType DoorType { get => Door.DoorType; set => Door.DoorType = value; }

    /// <summary>
    /// Picks the first sensor assigned to the door's sensor connection that supports door objects.
    /// The property pattern yields null both when there is no connection and when no assigned
    /// sensor qualifies; otherwise it yields that sensor's cached model view.
    /// </summary>
    public SensorModelView AssociatedDoorSensor => Door.AssociatedCCISensorConnection?.ObservableAssignedSensors.FirstOrDefault(assignedSensor => assignedSensor.DoesSupportDoorObject) is { } assignedInput ? ModelViewCache.GetModelView<SensorModelView>(assignedInput) : null;

    internal IProgrammableItem ProgrammableItem => (IProgrammableItem)DomainObject;

    public ProgrammingModelView ProgrammingModelView
    {
        get
        {
            // While the domain item holds a live model, the field is refreshed from it on every
            // read. If the model is missing or deleted, the last value stored in the field is
            // returned instead.
            if (ProgrammableItem.ProgrammingModel?.IsDeleted == false)
            {
                programmingModelView = GetProgrammingModelView(ProgrammableItem.ProgrammingModel);
            }
            return programmingModelView;
        }
        protected set
        {
            if (programmingModelView != value)
            {
                programmingModelView = value;
                OnPropertyChanged(nameof(ProgrammingModelView));
            }
        }
    }

    public ProgrammingModelType ProgrammingModelType
    {
        // With no programming model view, the type reads as SimpleConditional, so setting
        // SimpleConditional then changes nothing.
        get => ProgrammingModelView != null ? ProgrammingModelView.ProgrammingModelType : ProgrammingModelType.SimpleConditionalProgrammingModel;
        set
        {
            if (ProgrammingModelType != value)
            {
                SetProgrammingModel(value);
                OnPropertyChanged(nameof(ProgrammingModelType));
            }
        }
    }

    public LightingControlType LightingControlType { get => LightingControlType.Custom; set => throw new System.NotSupportedException(); }

    public bool IsEngravingSupported => false;

    public void SetProgrammingModel(ProgrammingModelView programmingModelView)
    {
        throw new System.NotSupportedException();
    }

    public void SetProgrammingModel(ProgrammingModelType type)
    {
        var newProgrammingModel = ProgrammingModelFactory.CreateProgrammingModel(
            ProgrammableItem,
            type);
        this.ProgrammingModelView = GetProgrammingModelView(newProgrammingModel);
    }

    public void SetProgrammingModel(ProgrammingModelType type, LedLogicType ledLogic)
    {
        SetProgrammingModel(type);
    }

    public void SetProgrammingModel(LightingControlType type)
    {
        throw new System.NotSupportedException();
    }

    public ProgrammingModelView CreateSimpleConditionalProgrammingModel(VariableModelView associatedVariableModelView)
    {
        // A new simple-conditional model is made only when a model view already exists; otherwise
        // nothing is created and null comes back. The handler is moved from the old view to the
        // new one, so only the current view is watched.
        if (this.ProgrammingModelView != null)
        {
            this.ProgrammingModelView.PropertyChanged -= this.ProgrammingModelView_PropertyChanged;
            var programmingModel = ProgrammableItem.CreateSimpleConditionalProgrammingModel(associatedVariableModelView.Variable);
            this.ProgrammingModelView = ModelViewCache.GetModelView<SimpleConditionalProgrammingModelView>(programmingModel);
            this.ProgrammingModelView.PropertyChanged += this.ProgrammingModelView_PropertyChanged;
        }
        return this.ProgrammingModelView;
    }

    private void ProgrammingModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // On deletion the property is cleared and the deleted view is evicted from the model-view
        // cache.
        if (e.PropertyName == "IsDeleted")
        {
            this.ProgrammingModelView = null;
            var mv = sender as ProgrammingModelView;
            if (mv != null)
            {
                ModelViewCache.Remove(mv);
            }
        }
    }
}
