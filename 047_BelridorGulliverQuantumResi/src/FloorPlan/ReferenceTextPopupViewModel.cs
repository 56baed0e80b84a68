/*
 * Backs the popup shown on a cross-sheet connection note. Once it is given its owner shape, it
 * listens to that shape and to the shape's parent note, and it rebuilds the per-floor device
 * groups whenever the note's parent or connections change. Devices reached through a T-tap get
 * their own group only when every one of them is also a cross-sheet connection; all other devices
 * fall under Other. Floors that hold at least one device with a graphical object become the
 * openable floors, and these gate the open-floor command. The power-assignment visibility flag is
 * computed from shared view data and re-raised when the handler, the floor or mouse-over changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ReferenceTextPopupViewModel : ViewModelBase, IShapeChildViewModel
    {
        /// <summary>
        /// Set only through SetParentShape; the getters below dereference it without checking, so
        /// they assume it has been set first.
        /// </summary>
        private IDrawableShape ownerShape;
        /// <summary>
        /// Keyed by connection kind; each value holds one entry per floor with that floor's
        /// devices, in the order GroupBy first meets each floor. UpdateConnectionsText clears and
        /// refills this instance in place, so the getter always returns the same object.
        /// </summary>
        private ObservableDictionary<CrossFloorConnectionType, ObservableList<KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>>> numberOfDevicesFloorWise;
        /// <summary>
        /// The note whose PropertyChanged this instance currently listens to, or null.
        /// </summary>
        private GraphicalNote parentGraphicalNote;

        public ReferenceTextPopupViewModel()
        {
            // Subscribes to the shared view data; the matching unsubscribe is in OnDispose, and
            // until then the shared object keeps a reference to this instance.
            FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
            this.numberOfDevicesFloorWise = new ObservableDictionary<CrossFloorConnectionType, ObservableList<KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>>>();
        }

        public ICommand OpenFloorCommand { get; private set; }

        public int NumberOfConnections { get; private set; }

        public ObservableDictionary<CrossFloorConnectionType, ObservableList<KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>>> NumberOfDevicesFloorWise
        {
            get { return this.numberOfDevicesFloorWise; }
        }

        public IReadOnlyList<GraphicalSheet> Floors { get; private set; }

        public ProjectDomainObjectBase CrossFloorAssociatedDomainObject
        {
            // Takes the first cross-sheet connected object of the note's parent, or null when
            // there is none.
            get { return (ownerShape.ParentGraphicalItem.BelridorParent as GraphicalDomainObjectBase).GetCrossSheetConnectedObjects().FirstOrDefault(); }
        }

        public bool IsVisibleInPowerAssignmentMode
        {
            get
            {
                var visibility = false;
                // Outside power-assignment mode the flag stays false and the power manager is
                // never queried.
                if (this.SelectedHandlerType == HandlerType.PowerAssignment)
                {
                    var poweredDevices = PowerAssignmentManager.GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy(FloorPlanViewCommonData.GetInstance().SelectedPowerSupplyDevice.GetVisibleTLinkNodeForDevice());
                    // True only when one of this note's cross-sheet objects is among the devices
                    // the selected supply powers and can power; e.g. connections {A, B} and
                    // powered {B, C} meet in {B}, so the popup shows.
                    if ((ownerShape.ParentGraphicalItem.BelridorParent as GraphicalDomainObjectBase).GetCrossSheetConnectedObjects().Intersect(poweredDevices).Any())
                    {
                        visibility = true;
                    }
                }

                return visibility;
            }
        }

        public GraphicalNoteType GraphicalNoteTypeOfOwnerShape
        {
            get
            {
                // Returns the note's type when the owner's parent is a note, otherwise the enum's
                // default value.
                GraphicalNote graphicalNote = ownerShape.ParentGraphicalItem as GraphicalNote;
                if (graphicalNote is GraphicalNote)
                {
                    return graphicalNote.GraphicalNoteType;
                }

                return default;
            }
        }

        public HandlerType SelectedHandlerType
        {
            get { return FloorPlanViewCommonData.GetInstance().SelectedHandlerType; }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The can-execute check compares against Floors, which is rebuilt on every connections
            // update.
            OpenFloorCommand = new DelegateCommand<object>(this.SelectFloor, this.canSelectFloor);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            if (ownerShape != null)
            {
                if (ownerShape is INotifyPropertyChanged drawableShape)
                {
                    drawableShape.PropertyChanged -= ParentShape_PropertyChanged;
                }

                if (ownerShape.ParentGraphicalItem is GraphicalNote graphicalNote)
                {
                    graphicalNote.PropertyChanged -= ParentGraphicalNote_PropertyChanged;
                }
            }

            if (this.parentGraphicalNote != null)
            {
                this.parentGraphicalNote.PropertyChanged -= ParentGraphicalNote_PropertyChanged;
                this.parentGraphicalNote = null;
            }

            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
        }

        public void SetParentShape(IDrawableShape parentShape)
        {
            if (this.ownerShape is INotifyPropertyChanged previousShape)
            {
                previousShape.PropertyChanged -= ParentShape_PropertyChanged;
            }

            this.ownerShape = parentShape;
            if (parentShape is INotifyPropertyChanged drawableShape)
            {
                // Removing the handler before adding it keeps a single subscription when the same
                // shape is set again.
                drawableShape.PropertyChanged -= ParentShape_PropertyChanged;
                drawableShape.PropertyChanged += ParentShape_PropertyChanged;
            }

            // Builds the groups right away for the new shape.
            this.OnParentShapeChange();
        }

        private void ParentShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDrawableShape.ParentGraphicalItem))
            {
                this.OnParentShapeChange();
            }
            else if (e.PropertyName == nameof(IDrawableShape.IsDisposed))
            {
                // The popup disposes itself together with its shape.
                this.Dispose();
            }
            else if (e.PropertyName == nameof(IDrawableShape.IsMouseDirectlyOver) && this.SelectedHandlerType == HandlerType.PowerAssignment)
            {
                // Hover changes matter only in power-assignment mode, where they make the view
                // re-read visibility.
                base.RaisePropertyChangedEvent(nameof(IsVisibleInPowerAssignmentMode));
            }
        }

        private void OnParentShapeChange()
        {
            if (this.parentGraphicalNote != null)
            {
                this.parentGraphicalNote.PropertyChanged -= ParentGraphicalNote_PropertyChanged;
                this.parentGraphicalNote = null;
            }

            if (ownerShape != null)
            {
                if (ownerShape.ParentGraphicalItem is GraphicalNote graphicalNote)
                {
                    // Same remove-then-add pattern, so repeated parent-change notices do not stack
                    // handlers on one note.
                    graphicalNote.PropertyChanged -= ParentGraphicalNote_PropertyChanged;
                    graphicalNote.PropertyChanged += ParentGraphicalNote_PropertyChanged;
                    this.parentGraphicalNote = graphicalNote;
                    this.UpdateConnectionsText(graphicalNote);
                }
            }
        }

        private void UpdateConnectionsText(GraphicalNote graphicalNote)
        {
            // Only cross-sheet notes whose parent is a GraphicalDomainObjectBase are processed;
            // otherwise the previous groups, count and floors stay unchanged.
            if (graphicalNote.BelridorParent is not GraphicalDomainObjectBase parentObjectBase)
            {
                return;
            }

            if (graphicalNote.GraphicalNoteType != GraphicalNoteType.CrossSheetConnection)
            {
                return;
            }

            // Materialized as a list because the T-tap devices are removed from it below.
            var crossFloorConnectedDevices = parentObjectBase.GetCrossSheetConnectedObjects().ToList();
            this.NumberOfConnections = crossFloorConnectedDevices.Count;

            // Collects the openable floors, each at most once, in first-seen order across both
            // groups.
            var texts = new List<GraphicalSheet>();
            this.numberOfDevicesFloorWise.Clear();

            var tapDeviceConnectedObjects = ((IGraphicalDomainObject)parentObjectBase).GetTTapDeviceConnectedObjects();

            // T-tap grouping applies only when the T-tap list is non-empty and wholly contained in
            // the cross-sheet list. For example, cross-sheet {A,B,C} with T-tap {A,B} gives
            // TTapConnection {A,B} and Other {C}, while T-tap {A,D} leaves all three under Other.
            if (tapDeviceConnectedObjects.Count > 0 && tapDeviceConnectedObjects.All(device => crossFloorConnectedDevices.Contains(device)))
            {
                tapDeviceConnectedObjects.ForEach(item => crossFloorConnectedDevices.Remove(item));

                var groups = new ObservableList<KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>>();
                var groupedValues = tapDeviceConnectedObjects.GroupBy(device => device.DefaultParentFloor)
                    .Select(devices => { return new KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>(devices.Key, devices.ToList()); }).ToList();

                foreach (var pair in groupedValues)
                {
                    groups.Add(new KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>(pair.Key, pair.Value));
                    // A floor is openable only if one of its devices has a default assigned, an
                    // assigned or a plain graphical object.
                    if (!texts.Contains(pair.Key) && pair.Value.Any(device => this.HasDefaultAssignedGraphicalObject(device)))
                    {
                        texts.Add(pair.Key);
                    }
                }

                this.numberOfDevicesFloorWise.Add(CrossFloorConnectionType.TTapConnection, groups);
            }

            // Other is added only when devices remain, so a connection made up entirely of T-tap
            // devices yields only the TTapConnection key.
            if (crossFloorConnectedDevices.Count > 0)
            {
                var groups = new ObservableList<KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>>();
                var groupedValues = crossFloorConnectedDevices.GroupBy(device => device.DefaultParentFloor)
                    .Select(devices => { return new KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>(devices.Key, devices.ToList()); }).ToList();

                foreach (var pair in groupedValues)
                {
                    groups.Add(new KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>(pair.Key, pair.Value));
                    if (!texts.Contains(pair.Key) && pair.Value.Any(device => this.HasDefaultAssignedGraphicalObject(device)))
                    {
                        texts.Add(pair.Key);
                    }
                }

                this.numberOfDevicesFloorWise.Add(CrossFloorConnectionType.Other, groups);
            }

            this.Floors = texts.AsReadOnly();

            // The ReferenceTextUpdated notice is raised only when two or more floors are openable.
            if (this.Floors.Count >= 2)
            {
                this.OnPropertyChanged("ReferenceTextUpdated");
            }

            this.OnPropertyChanged(nameof(Floors));
            // The count includes the T-tap devices, because it was taken before they were removed
            // from the list.
            this.OnPropertyChanged(nameof(NumberOfConnections));
            this.OnPropertyChanged(nameof(CrossFloorAssociatedDomainObject));
            this.OnPropertyChanged(nameof(GraphicalNoteTypeOfOwnerShape));
        }

        private bool HasDefaultAssignedGraphicalObject(ProjectDomainObjectBase device)
        {
            // && binds tighter than ||, so the connectable checks run only when
            // DefaultAssignedGraphicalObject is null and the device is IConnectable.
            return device.DefaultAssignedGraphicalObject!=null || device is IConnectable && ((device as IConnectable).GetAssignedGraphicalObject() != null || (device as IConnectable).GetGraphicalObject() != null);
        }
        
        private void ParentGraphicalNote_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to the note's connections triggers a full rebuild.
            if (e.PropertyName == "Connections")
            {
                this.UpdateConnectionsText((GraphicalNote)sender);
            }
        }

        private void SelectFloor(object parameter)
        {
            // A null parameter publishes nothing; otherwise the floor item and the note's parent
            // object are sent in an application-wide SelectedFloorPlanChanged message.
            if (parameter != null)
            {
                GraphicalDomainObjectBase graphicalDomainObjectBase = ownerShape.ParentGraphicalItem.BelridorParent as GraphicalDomainObjectBase;
                UICommunicationEventArgs uiCommEventArgs = new UICommunicationEventArgs(UIContext.Application, (UICommunicationType)QuantumResiUICommunicationType.SelectedFloorPlanChanged, new object[] { parameter, graphicalDomainObjectBase });
                this.EventMessenger.PublishUICommunicationEvent(uiCommEventArgs);
            }
        }

        private bool canSelectFloor(object parameter)
        {
            // Accepts either a sheet or one of the floor/device pairs from
            // NumberOfDevicesFloorWise; any other value stays null, matches no floor and disables
            // the command.
            var floorPlanToSelect = parameter as GraphicalSheet;
            if (floorPlanToSelect == null && parameter is KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>)
            {
                floorPlanToSelect = ((KeyValuePair<GraphicalSheet, List<ProjectDomainObjectBase>>)parameter).Key;
            }

            return this.Floors.Any(floor => floor == floorPlanToSelect);
        }

        private void FloorPlanViewCommonData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedHandlerType))
            {
                // Forwarded under the same name so SelectedHandlerType bindings refresh;
                // visibility is re-raised only when the new handler is power assignment.
                base.RaisePropertyChangedEvent(e.PropertyName);
                if (this.SelectedHandlerType == HandlerType.PowerAssignment)
                {
                    base.RaisePropertyChangedEvent(nameof(IsVisibleInPowerAssignmentMode));
                }
            }

            if (e.PropertyName == nameof(FloorPlanViewCommonData.SelectedFloor))
            {
                // When the floor switches in power-assignment mode, visibility is re-evaluated.
                if (this.SelectedHandlerType == HandlerType.PowerAssignment)
                {
                    base.RaisePropertyChangedEvent(nameof(IsVisibleInPowerAssignmentMode));
                }
            }
        }
    }
}
