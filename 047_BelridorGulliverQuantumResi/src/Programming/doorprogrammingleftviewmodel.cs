/*
 * Drives the door list in the programming screen: selecting a door, toggling its rename mode, and
 * picking a default door when programming starts. Selection changes flow through the SelectedDoor
 * setter. The setter flips the door's per-context IsSelected flag and publishes deselect and
 * select events. It also records the door's parent area for other views. SelectedItemChanged and
 * the rename command both route into that setter. OnProgramActionChanged selects the first
 * available door directly when the programming context is entered.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DoorProgrammingLeftViewModel : DefaultDefineProgramViewModel
    {
        public ICommand EditDoorNameCommand { get; private set; }
        private DoorModelView selectedDoor;
        public DoorModelView SelectedDoor
        {
            get
            {
                return selectedDoor;
            }
            private set
            {
                // Only a real change does work, so re-selecting the same door publishes nothing;
                // the old door is always deselected and announced before the new one is set.
                if (selectedDoor != value)
                {
                    if (selectedDoor != null)
                    {
                        selectedDoor.IsSelected[this.UIContext] = false;
                        UIEventArgs deSelectEventArgs = new UIEventArgs(this.UIContext, selectedDoor);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deSelectEventArgs);
                    }

                    selectedDoor = value;

                    if (selectedDoor != null)
                    {
                        selectedDoor.IsSelected[this.UIContext] = true;
                        UIEventArgs selectEventArgs = new UIEventArgs(this.UIContext, selectedDoor);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectEventArgs);
                        // The door's ancestor area is passed on so views sharing the area
                        // selection follow the door.
                        PersistAreaAcrossView((AreaModelView)selectedDoor.GetAncestorObject(ObjectType.Area));
                    }

                    // Clearing SelectedArea keeps a door and an area from being selected at the
                    // same time in this view.
                    this.SelectedArea = null;
                    this.OnPropertyChanged("SelectedDoor");
                }
            }
        }
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.EditDoorNameCommand = new DelegateCommand<DoorModelView>(EditOrUpdateDoor);
        }
        /// <summary>
        /// Each call both selects the door and flips it between Edit and Default mode, so a second
        /// click on the same door ends editing; any other mode is left unchanged.
        /// </summary>
        private void EditOrUpdateDoor(DoorModelView door)
        {
            SelectedDoor = door;
            if (SelectedDoor.Mode == ModelViewModes.Edit)
            {
                SelectedDoor.Mode = ModelViewModes.Default;
            }
            else if (SelectedDoor.Mode == ModelViewModes.Default)
            {
                SelectedDoor.Mode = ModelViewModes.Edit;
            }
        }
        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (eventArgs.UIContext == UIContext.Programming)
            {
                // Picks the first door of the first leaf area that has any doors, in tree order,
                // so at least one such area must exist for this to run.
                DoorModelView DefaultDoor = ProjectModelView.GetInstance.RootAreaModelView.GetAllLeafAreas(false).Where(area => area.ChildDoors.Any()).First().ChildDoors.First();
                if (selectedDoor != null)
                {
                    selectedDoor.IsSelected[this.UIContext] = false;
                }
                DefaultDoor.IsSelected[this.UIContext] = true;
                selectedDoor = DefaultDoor;

                // The door itself is announced only for the ProgramDoor action, while its
                // programming model below is announced for every programming action.
                if (eventArgs.Data == ProgramAction.ProgramDoor)
                {
                    UIEventArgs deSelectEventArgs = new UIEventArgs(this.UIContext, DefaultDoor);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(deSelectEventArgs);
                }
                UIEventArgs eventArgs2 = new UIEventArgs(this.UIContext, DefaultDoor.ProgrammingModelView);
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs2);
            }

            base.OnProgramActionChanged(eventArgs);
        }
        protected override void SelectedItemChanged(object parameter)
        {
            // Null and parameters that are not a DoorModelView are ignored, leaving the current
            // selection as it is.
            if (parameter == null)
            {
                return;
            }

            DoorModelView door = parameter as DoorModelView;
            if (door != null)
            {
                this.SelectedArea = null;
                this.SelectedDoor = door;
            }
        }
    }
}
