/*
 * Keeps the floor-shade status shown in the popup and starts revalidation on request. An
 * initialization event carries an object array with a bool at index 0 and a ShadeValidationState
 * at index 1, which are stored and announced to bindings. Revalidating closes the popup, attaches
 * a PropertyChanged listener to the ShadeValidationServiceManager singleton, and then revalidates
 * the selected floor. The listener shows a message when the service Status becomes Best or Down,
 * then detaches itself. Disposal also detaches it.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using DomainModel = Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class ShadeValidationDetailPopupViewModel : ViewModelBase
    {
        #region Properties

        public bool IsConnectedToShadeService { get; private set; }

        public ShadeValidationState FloorShadeValidationState { get; private set; }

        /// <summary>
        /// Computed from the manager's Status on every read, and any status other than Down counts
        /// as available. Bindings only refresh it when OnPropertyChanged is raised for it.
        /// </summary>
        public bool IsInternetAvailable
        {
            get { return ShadeValidationServiceManager.Instance.Status != Infrastructure.Services.ServiceStatus.Down; }
        }

        /// <summary>
        /// Checks drawn shades across the whole project, not just the selected floor.
        /// </summary>
        public bool DoesProjectHaveDrawnShades
        {
            get { return DomainModel.Project.Fetch().GetAllDrawnShades().Any(); }
        }
        #endregion

        #region Commands
        public System.Windows.Input.ICommand RevalidateAllShadesCommand { get; private set; }
        public System.Windows.Input.ICommand CloseShadeValidationDetailPopupCommand { get; private set; }
        #endregion

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter drops events whose Data is null, so the handler can assume a payload
            // object exists.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnInitializeShadeServiceCloudPopup,
                QuantumResiUICommunicationType.InitializeShadeValidationDetailPopup,
                args => { return args.Data != null; }, false);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            RevalidateAllShadesCommand = new DelegateCommand<object>(RevalidateAllShades);
            CloseShadeValidationDetailPopupCommand = new DelegateCommand<object>(CloseShadeValidationDetailPopup);
        }

        private void CloseShadeValidationDetailPopup(object paramters)
        {
            ClosePopupView("ShadeValidationDetailPopupView");

        }

        /// <summary>
        /// The popup closes before any work starts, so nothing here depends on the view still being
        /// open.
        /// </summary>
        private void RevalidateAllShades(object paramters)
        {
            CloseShadeValidationDetailPopup(paramters);
            var floor = FloorPlanViewCommonData.GetInstance().SelectedFloor.AssociatedDomainObject;
            // The listener is attached before ReValidateAllShades runs. That way a Status change
            // raised during that call is still seen. Passing false removes the handler and then
            // re-adds it, so repeated revalidation never attaches it twice.
            HandleShadeServicePropertyChange(false);
            DomainModel.Project.Fetch().ReValidateAllShades(floor);
        }

        protected override void OnDispose()
        {
            // Passing true only detaches the handler, so a disposed view model cannot still raise
            // dialogs.
            HandleShadeServicePropertyChange(true);
            base.OnDispose();
        }

        #region Event Handler ,private Methods and helpers
        private void OnInitializeShadeServiceCloudPopup(UICommunicationEventArgs args)
        {
            // Any payload that is not an object array, or whose two elements are null or of
            // another type, is ignored and leaves the properties unchanged.
            object[] arguments = args.Data as object[];
            if (arguments != null)
            {
                bool isConnectedToShadeService;
                Infrastructure.Services.ShadeValidationState connectionState;
                object o = arguments[0];
                if (o != null)
                {
                    if (o is bool)
                    {
                        isConnectedToShadeService = (bool)o;
                        o = arguments[1];
                        if (o != null)
                        {
                            if (o is Infrastructure.Services.ShadeValidationState)
                            {
                                connectionState = (Infrastructure.Services.ShadeValidationState)o;
                                IsConnectedToShadeService = isConnectedToShadeService;
                                FloorShadeValidationState = connectionState;
                                // All four names are raised even though two of them are computed,
                                // because computed properties send no notification of their own.
                                OnPropertyChanged("IsInternetAvailable");
                                OnPropertyChanged("IsConnectedToShadeService");
                                OnPropertyChanged("FloorShadeValidationState");
                                OnPropertyChanged("DoesProjectHaveDrawnShades");
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removing before adding keeps at most one subscription at any time.
        /// </summary>
        private void HandleShadeServicePropertyChange(bool IsOnlyUnhookEventHandler)
        {
            INotifyPropertyChanged shadeValidationServiceManager = ShadeValidationServiceManager.Instance;
            if (shadeValidationServiceManager != null)
            {
                shadeValidationServiceManager.PropertyChanged -= ShadeValidationServiceManager_PropertyChanged;
                if (!IsOnlyUnhookEventHandler)
                    shadeValidationServiceManager.PropertyChanged += ShadeValidationServiceManager_PropertyChanged;
            }
        }
        /// <summary>
        /// Any Status change ends the listening, even one that shows no message. For example, a
        /// change to a status other than Best or Down detaches silently. An empty validation queue
        /// also detaches without a message.
        /// </summary>
        void ShadeValidationServiceManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Status")
            {
                switch (ShadeValidationServiceManager.Instance.Status)
                {
                    case Infrastructure.Services.ServiceStatus.Best:
                        // The dialog goes through RunOnUIThread so it shows on the UI thread,
                        // whichever thread raised the event.
                        RunOnUIThread(() =>
                        {
                            MessageDialogService.ShowInformation(languageManager.GetString(Infrastructure.I18N.I18NStringKey.QuantumResi_ShadeValidation_PropagateResult, null));
                        });
                        break;
                    case Infrastructure.Services.ServiceStatus.Down:
                        RunOnUIThread(() =>
                        {
                            MessageDialogService.ShowInformation(languageManager.GetString(Infrastructure.I18N.I18NStringKey.QuantumResi_ShadeValidation_ConnectionLost, null));
                        });
                        break;
                }
                HandleShadeServicePropertyChange(true);
            }
            else if (e.PropertyName == "ShadeValidationQueueEmpty")
            {
                HandleShadeServicePropertyChange(true);
            }

        }
        #endregion
    }
}
