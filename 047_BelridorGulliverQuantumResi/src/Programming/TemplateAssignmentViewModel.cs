/*
 * Tracks, for the Programming UI context, whether no device is selected and whether walk-around
 * programming applies, so the template assignment screen can adapt. Selecting a device reads the
 * programming type of its first button group. Selecting a ButtonGroupProgrammingType value sets
 * the flag directly. Deselecting a device sets both flags to true.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TemplateAssignmentViewModel : ViewModelBase
    {
        #region Properties       

        private bool isWalkAroundProgrammingSelected;
        public bool IsWalkAroundProgrammingSelected
        {
            get { return isWalkAroundProgrammingSelected; }
            set
            {
                if (isWalkAroundProgrammingSelected != value)
                {
                    isWalkAroundProgrammingSelected = value;
                    RaisePropertyChangedEvent("IsWalkAroundProgrammingSelected");
                }
            }
        }

        private bool isNoDeviceSelected;
        public bool IsNoDeviceSelected
        {
            get { return isNoDeviceSelected; }
            // The setter is private, so only the event handlers below change this flag.
            private set
            {
                if (isNoDeviceSelected != value)
                {
                    isNoDeviceSelected = value;
                    RaisePropertyChangedEvent("IsNoDeviceSelected");
                }
            }
        }

        #endregion

        #region Protected Methods/Event Handlers

        protected override void ConfigureEventSubscriptions()
        {
            // Both subscriptions accept only events from UIContext.Programming; deselection also
            // requires the data to be a DeviceModelViewBase.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected, args => args.UIContext == UIContext.Programming);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDeSelectDeviceModelView, x => x.UIContext == UIContext.Programming && x.Data is DeviceModelViewBase);
        }
        #endregion

        #region Private Methods/Event Handlers        
        private void ProgrammingTypeTemplateSelected(ButtonGroupProgrammingType programmingtype)
        {
            // A chosen programming type also clears the no-device flag.
            IsWalkAroundProgrammingSelected = programmingtype == ButtonGroupProgrammingType.WalkAround;
            IsNoDeviceSelected = false;
        }

        /// <summary>
        /// Called when a device is deselected
        /// </summary>
        private void OnDeSelectDeviceModelView(UIEventArgs args)
        {
            IsNoDeviceSelected = true;
            // With nothing selected, walk-around is reported as selected.
            IsWalkAroundProgrammingSelected = true;
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Device selections are handled first; otherwise the data may be a programming type
            // value.
            DeviceModelViewBase deviceModelView = args.Data as DeviceModelViewBase;
            if (deviceModelView != null)
            {
                IsNoDeviceSelected = false;
              
                // Example: a programmable device whose first button group is WalkAround sets the
                // flag to true; the types of any later groups are never read.
                if (deviceModelView.IsProgrammableDevice &&
                    deviceModelView.ChildButtonGroupModelViewCollection.Count > 0)
                {
                    IsWalkAroundProgrammingSelected = deviceModelView.ChildButtonGroupModelViewCollection[0].
                        ButtonGroupProgrammingType == ButtonGroupProgrammingType.WalkAround;
                }
                else
                {
                    // Non-programmable devices and devices with no button groups report false.
                    IsWalkAroundProgrammingSelected = false;
                }
            }
            else
            {               
                // Any other data, null included, leaves both flags unchanged.
                if (args.Data is ButtonGroupProgrammingType)
                {
                    ButtonGroupProgrammingType selectedProgrammingType = (ButtonGroupProgrammingType)args.Data;
                    ProgrammingTypeTemplateSelected(selectedProgrammingType);
                }
            }                      
        }             
        #endregion
    }
}
