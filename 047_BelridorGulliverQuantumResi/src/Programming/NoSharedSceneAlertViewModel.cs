/*
 * Backs the popup shown when no shared scene exists. No closes the popup. Yes closes it and then
 * publishes the Define Shared Scene action for this UIContext, which the shared scene tree view
 * model receives to set its selection and empty the clipboard. Both paths close the popup through
 * a key chosen from the view model's UIContext.
 */
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View model for the No Shared Scene Alert view.
    /// </summary>
    public class NoSharedSceneAlertViewModel : ViewModelBase
    {
        /// <summary>
        /// Command to close No shared Scene Alert View from the popup screen.
        /// </summary>
        public ICommand CloseNoSharedSceneAlertViewCommand { get; private set; }

        /// <summary>
        /// Command to go to Define Shared Scene View from the popup screen.
        /// </summary>
        public ICommand GotoDefineSharedSceneViewCommand { get; private set; }

        /// <summary>
        /// Implement custom initialization in this method
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Configure the commands defined for the view. 
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Both commands are always enabled, and neither handler uses its parameter.
            CloseNoSharedSceneAlertViewCommand = new DelegateCommand<object>(CloseNoSharedSceneAlertViewPopup);
            GotoDefineSharedSceneViewCommand = new DelegateCommand<object>(GotoDefineSharedSceneView);
        }

        /// <summary>
        /// Event handler for the No button to close the No Shared Scene alert View
        /// </summary>
        /// <param name="parameter"></param>
        private void CloseNoSharedSceneAlertViewPopup(object parameter)
        {
            ClosePopUpView();
        }

        /// <summary>
        /// Event handler to go to Define Shared Scene View
        /// </summary>
        /// <param name="parameter"></param>
        private void GotoDefineSharedSceneView(object parameter)
        {
            // The popup is closed before the action event is published, so it is already closing
            // when handlers of that event run.
            ClosePopUpView();
            // The event carries this view model's UIContext, but the shared scene tree's
            // subscription filters on the action alone.
            var defineSharedSceneActionSelectedEventArgs = new UIEventArgs<ProgramAction>(this.UIContext, ProgramAction.DefineSharedScene);
            EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(defineSharedSceneActionSelectedEventArgs);
        }

        /// <summary>
        /// Close the popup screen
        /// </summary>
        private void ClosePopUpView()
        {
            // The key comes from GetKeyForPopUp, so which popup is closed depends on this view
            // model's UIContext.
            ClosePopupView(GetKeyForPopUp());
        }

        /// <summary>
        /// Get popup screen key as per UIContex
        /// </summary>
        /// <returns></returns>
        private string GetKeyForPopUp()
        {
            // Each listed UIContext maps to one fixed key; for example, TimeClock gives
            // "NoSharedSceneAlertInTimeClockKey". A context that is not listed falls through, and
            // the empty string is passed to ClosePopupView.
            string popUpKey = string.Empty;
            if (this.UIContext == QuantumResiUIContext.TimeClock)
            {
                popUpKey = "NoSharedSceneAlertInTimeClockKey";
            }
            else if (this.UIContext == Belridor.Gulliver.UIFramework.WpfCore.UIContext.Programming)
            {
                popUpKey = "NoSharedSceneAlertInDevicePresetKey";
            }
            else if (this.UIContext == QuantumResiUIContext.ProgrammingOccupancy)
            {
                popUpKey = "NoSharedSceneAlertInOccupancyGroupKey";
            }
            else if (this.UIContext == QuantumResiUIContext.ShadowSensorAssignableObjectTree)
            {
                popUpKey = "NoSharedSceneAlertInShadowSensorKey";
            }
            else if (this.UIContext == QuantumResiUIContext.Sequence)
            {
                popUpKey = "NoSharedSceneAlertInSequenceKey";
            }
            else if (this.UIContext == QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView)
            {
                popUpKey = "NoSharedSceneAlertInGPD";
            }
            else if (this.UIContext == QuantumResiUIContext.CloudIntegrationRightProgramming)
            {
                popUpKey = "NoSharedSceneAlertInCloudIntegration";
            }
            else if (this.UIContext == QuantumResiUIContext.WeatherProgramming)
            {
                popUpKey = "NoSharedSceneAlertInWeatherKey";
            }
            return popUpKey;
        }
    }
}
