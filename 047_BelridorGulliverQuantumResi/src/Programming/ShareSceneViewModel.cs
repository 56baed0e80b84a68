/*
 * View model for the pop-up that turns a scene into a shared scene. The scene to share arrives
 * through ObjectSelectedEvent messages carrying a PresetModelView. The shared-scene parent comes
 * from the application's selected root area when ProductType.IsQuantumResiOrRadioRa3() holds, and
 * otherwise from the scene's ancestor area. Applying makes the scene shared under that parent's
 * next shared-scene name and then closes the pop-up, while cancelling only closes it. The pop-up
 * key used for closing depends on the UI context hosting the view.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View model for the ShareSceneView view.
    /// </summary>
    public class ShareSceneViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Written only through the private setter, which the ObjectSelectedEvent handler calls.
        /// </summary>
        private PresetModelView selectedPresetModelView;

        #endregion

        #region Public Properties        

        /// <summary>
        /// Property for cancel command.
        /// </summary>
        public ICommand CancelShareSceneViewCommand { get; private set; }

        /// <summary>
        /// Property of command for apply the created shared scene name
        /// </summary>
        public ICommand ApplyShareSceneViewCommand { get; private set; }

        /// <summary>
        /// Gets or sets the selected preset model view.
        /// </summary>
        public PresetModelView SelectedPresetModelView
        {
            get
            {
                return this.selectedPresetModelView;
            }

            private set
            {
                if (value != this.selectedPresetModelView)
                {
                    this.selectedPresetModelView = value;
                    this.RaisePropertyChangedEvent("SelectedPresetModelView");
                    // CurrentSharedSceneParent is announced too, because on the
                    // non-IsQuantumResiOrRadioRa3 branch it is derived from this selection.
                    RaisePropertyChangedEvent(nameof(CurrentSharedSceneParent));
                }
            }
        }

        /// <summary>
        /// Gets the current shared scene parent.
        /// </summary>
        /// <remarks>
        /// Since QR does not maintain device preset visibility
        /// In Qr, need to fetch parent area from the root, which returns root area from the selectedRootAreaParentModelView
        /// </remarks>
        public ISharedSceneParentModelView CurrentSharedSceneParent
        {
            get
            {
                // Recomputed on every read rather than cached.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
                {
                    // The as cast yields null when the root area parent does not implement
                    // ISharedSceneParentModelView.
                    return ApplicationViewModel.Instance.SelectedRootAreaParentModelView as ISharedSceneParentModelView;
                }
                else
                {
                    // Null while no scene has been selected.
                    return SelectedPresetModelView?.AncestorArea;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to initialize this view model with associated data.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            UIEventArgs uiEventArgs = new UIEventArgs(UIContext, null);
            EventMessenger.PublishEvent<UIStateQueryEvent, UIEventArgs>(uiEventArgs);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Configure commmands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CancelShareSceneViewCommand = new DelegateCommand<object>(CancelShareSceneView);
            ApplyShareSceneViewCommand = new DelegateCommand<object>(ApplyShareSceneView);
        }

        /// <summary>
        /// Configure event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The filter accepts selections from this view's own context, the assignable object
            // tree or door programming, and only when the data is a PresetModelView, so the
            // handler never sees any other type.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnUpdatePresetModelView,
                (args) => (args.UIContext == UIContext || args.UIContext == QuantumResiUIContext.ProgrammingAssignableObjectTree || args.UIContext == QuantumResiUIContext.DoorProgramming) && args.Data is PresetModelView);
        }
        /// <summary>
        /// To raise property changed event.
        /// </summary>
        private void OnUpdatePresetModelView(UIEventArgs args)
        {

            if (args.Data != null)
            {
                // Given the filter, this cast always succeeds; selecting the same scene again
                // raises no change.
                SelectedPresetModelView = args.Data as PresetModelView;

            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Closing the ShareSceneView popup.
        /// </summary>
        private void CloseShareScenePopUpView()
        {
            ClosePopupView(GetKeyForPopUp());
        }

        /// <summary>
        /// Get key for popup view.
        /// </summary>
        /// <returns>Popup key.</returns>
        private string GetKeyForPopUp()
        {   
            // Contexts not listed below keep the empty key, which is passed to ClosePopupView
            // unchanged.
            string popUpViewKey = string.Empty;

            if (UIContext == QuantumResiUIContext.TimeClock)
            {
                popUpViewKey = "ShareSceneInTimeClockKey";
            }
            else if (UIContext == UIContext.Programming)
            {
                popUpViewKey = "ShareSceneInDevicePresetKey";
            }
            else if (UIContext == QuantumResiUIContext.ProgrammingOccupancy)
            {
                popUpViewKey = "ShareSceneInOccupancyGroupKey";
            }
            else if (UIContext == QuantumResiUIContext.ShadowSensorAssignableObjectTree)
            {
                popUpViewKey = "ShareSceneInShadowSensorKey";
            }
            else if (UIContext == QuantumResiUIContext.Sequence)
            {
                popUpViewKey = "ShareSceneInSequenceKey";
            }
            else if (UIContext == QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView)
            {
                popUpViewKey = "ShareSceneInGPD";
            }
            else if (UIContext == QuantumResiUIContext.CloudIntegrationRightProgramming)
            {
                popUpViewKey = "ShareSceneInCloudIntegration";
            }
            else if (UIContext == QuantumResiUIContext.WeatherProgramming)
            {
                popUpViewKey = "ShareSceneInWeatherKey";
            }
            return popUpViewKey;
        }

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Cancel shared name save and close popup
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        private void CancelShareSceneView(object parameter)
        {
            CloseShareScenePopUpView();
        }

        /// <summary>
        /// Apply the created Shared Scene name and close popup
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        private void ApplyShareSceneView(object parameter)
        {
            try
            {
                // With no selected scene nothing is made shared, but the pop-up still closes; with
                // no parent the name passed is null.
                SelectedPresetModelView?.MakeShared(CurrentSharedSceneParent?.NextSharedSceneName);
                CloseShareScenePopUpView();
            }
            catch (PreValidationException exception)
            {
                // A PreValidationException thrown before the close leaves the pop-up open behind
                // the error; other exception types are not caught here.
                MessageDialogService.ShowError(exception.Message);
            }
        }

        #endregion
    }
}
