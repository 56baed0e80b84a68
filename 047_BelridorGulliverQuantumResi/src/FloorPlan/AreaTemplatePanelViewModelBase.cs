/*
 * Handles three commands from an area template palette. One publishes the palette's area, as found
 * on the currently selected floor, to the floor-plan context so the canvas can select it. The
 * other two open and close the area template warning popover. Opening and closing each publish a
 * register message to the area-function context, true on open and false on close, so listeners can
 * track whether the popover is shown.
 */
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    using System.Collections.Generic;
    using System.Linq;

    public abstract class AreaTemplatePanelViewModelBase : ViewModelBase
    {
        public ICommand ShowAreaOnCanvasCommand { get; private set; }
        public ICommand ShowAreaTemplateWarningCommand { get; private set; }
        public ICommand CloseAreaTemplateWarningCommand { get; private set; }

        /// <summary>
        /// Calls the base first so its commands are set up, then binds each command to its private
        /// handler; each handler checks its own parameter type.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            ShowAreaOnCanvasCommand =
                new DelegateCommand<object>(ShowAreaOnCanvas);
            ShowAreaTemplateWarningCommand =
                new DelegateCommand<object>(ShowAreaTemplateWarningPopOver);
            CloseAreaTemplateWarningCommand =
                new DelegateCommand<object>(CloseAreaTemplateWarningPopOver);
        }

        public GraphicalSheet SelectedFloor
        {
            // Read from the shared floor-plan data on every access, so it follows whichever floor
            // is currently chosen and is never a stored copy.
            get { return FloorPlanViewCommonData.GetInstance().SelectedFloor; }
        }

        private void ShowAreaOnCanvas(object parameter)
        {
            Area area = parameter as Area;

            // Anything that is not an Area, and sheet areas, are ignored. First expects the area
            // to have at least one graphical object whose default parent floor is the selected
            // floor, and throws otherwise; only that first match is sent.
            if (area != null && !area.IsSheet())
            {
                var areaOnFloor = new List<GraphicalObjectBase>
                                      {
                                          area.AssignedGraphicalObjectReadOnlyCollection.Where(gdo => gdo.DefaultParentFloor == 
                                          SelectedFloor).Select(gdo => (GraphicalObjectBase)gdo).First()
                                      };

                var message = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan, (UICommunicationType)QuantumResiUICommunicationType.AreaSelectedFromTemplatePalette, areaOnFloor);
                EventMessenger.PublishUICommunicationEvent(message);
            }
        }

        private void ShowAreaTemplateWarningPopOver(object parameter)
        {
            // The parameter must be an object array: element 0 is cast to the Point that places
            // the popover, and element 2 is the payload that initializes the warning.
            if (parameter is object[] arguments)
            {
                DialogHandle dialogHandle = PrepareDialog("AreaFunctionsWarningContainerView");
                var registerMsg = new UICommunicationEventArgs(QuantumResiUIContext.AreaFunction, (UICommunicationType)QuantumResiUICommunicationType.RegisterAreaTemplateWarningPopup, true);
                // The popover is registered before its content is initialized, and only after both
                // messages is it shown at the given point.
                EventMessenger.PublishUICommunicationEvent(registerMsg);
                System.Windows.Point parentPopupPosition = (System.Windows.Point) arguments[0];

                var initializeMsg = new UICommunicationEventArgs(QuantumResiUIContext.AreaFunction, (UICommunicationType)QuantumResiUICommunicationType.InitializeWarningPopUp, arguments[2]);
                EventMessenger.PublishUICommunicationEvent(initializeMsg);
                ShowPopup(dialogHandle, parentPopupPosition);
            }
        }

        private void CloseAreaTemplateWarningPopOver(object parameter)
        {
            // Closes the view first, then publishes false so listeners stop treating the popover
            // as open.
            ClosePopupView("AreaFunctionsWarningContainerView");

            var registerMsg = new UICommunicationEventArgs(QuantumResiUIContext.AreaFunction, (UICommunicationType)QuantumResiUICommunicationType.RegisterAreaTemplateWarningPopup, false);
            EventMessenger.PublishUICommunicationEvent(registerMsg);
        }
    }
}
