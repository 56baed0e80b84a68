/*
 * Holds shared state for the assignment popups and turns selection changes into UI events. One
 * instance is created on first access of Instance and then reused. ConfigureEventSubscriptions
 * must be called on it once before the close event is handled. ViewAssignmentsHelper marks the
 * assignment view popup open, the subscribed close event marks it closed again, and setting the
 * selected zone placeholder publishes filter-change events for listeners.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi.Common.ItemAssignmentHelper
{
    /// <summary>
    /// Assignment Helper Class to handle different assignment operations.
    /// </summary>
    internal class ItemAssignmentHelper : ViewModelBase
    {                
        #region Member variables

        /// <summary>
        /// Backing field for Instance; volatile so a write made on one thread is seen by reads on
        /// other threads.
        /// </summary>
        private static volatile ItemAssignmentHelper instance = null;
        private static readonly object syncRoot = new object();
        private ZoneControlUIPlaceHolder selectedZoneControlUIPlaceHolder;

        private bool isAssignMoveLoadsPopupClosed = true;
        private bool isAssignmentViewPopupClosed = true;

        #endregion Member variables

        #region Constructors

        private ItemAssignmentHelper()
        {

        }

        // Needs to be called to perform event subscriptions
        public void ConfigureEventSubscriptions()
        {
            // Only close events whose context is the assignment popup reach the handler; the same
            // event in any other context is ignored.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnCloseAssignmentViewPopup, (UICommunicationType)QuantumResi.QuantumResiUICommunicationType.CloseAssignmentViewPopup,
                (args) => args.UIContext == (UIContext)QuantumResi.QuantumResiUIContext.AssignmentPopUp);
        }
        
        public static ItemAssignmentHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ItemAssignmentHelper();
                        }
                    }
                }

                return instance;
            }
        }

        public bool IsAssignMoveLoadsPopupClosed
        {
            get
            {
                return isAssignMoveLoadsPopupClosed;
            }
            set
            {
                // Setters of both popup flags raise PropertyChanged only when the value actually
                // changes, so repeated writes of the same value notify nobody.
                if (IsAssignMoveLoadsPopupClosed != value)
                {
                    isAssignMoveLoadsPopupClosed = value;
                    RaisePropertyChangedEvent(nameof(IsAssignMoveLoadsPopupClosed));
                }
            }
        }

        public bool IsAssignmentViewPopupClosed
        {
            get => isAssignmentViewPopupClosed;
            set
            {
                if (isAssignmentViewPopupClosed != value)
                {
                    isAssignmentViewPopupClosed = value;
                    RaisePropertyChangedEvent(nameof(IsAssignmentViewPopupClosed));
                }
            }
        }

        public ZoneControlUIPlaceHolder SelectedZoneControlUIPlaceHolder
        {
            get => selectedZoneControlUIPlaceHolder;
            set
            {
                if (selectedZoneControlUIPlaceHolder != value)
                {
                    selectedZoneControlUIPlaceHolder = value;
                    // Clearing the selection to null publishes nothing. Otherwise two
                    // FilterCriteriaChanged events go out in the helper's UIContext: first the
                    // zone control model view itself, then a bool that is true only when that
                    // model view exists and has an assigned zone.
                    if (selectedZoneControlUIPlaceHolder != null)
                    {
                        FireFilterChangedEvent(selectedZoneControlUIPlaceHolder.ZoneControlUIModelView, UIContext);
                        FireFilterChangedEvent(selectedZoneControlUIPlaceHolder.ZoneControlUIModelView != null && selectedZoneControlUIPlaceHolder.ZoneControlUIModelView.AssignedZone != null, UIContext);
                    }
                }
            }
        }


        private void FireFilterChangedEvent(object value, UIContext uiContext)
        {
            var uiEvent = new UICommunicationEventArgs(uiContext, (UICommunicationType)QuantumResi.QuantumResiUICommunicationType.FilterCriteriaChanged, value);
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(uiEvent);
        }

        #endregion Constructor

        /// <summary>
        /// Runs for the subscribed close event and ignores its parameter.
        /// </summary>
        protected virtual void OnCloseAssignmentViewPopup(object parameter)
        {
            IsAssignmentViewPopupClosed = true;
        }

        public void ViewAssignmentsHelper(UIContext uiContext)
        {
            // The open request is published twice, first in the Design context and then in the
            // caller's context. The popup is marked open between the two, so listeners of the
            // second event see it as open.
            PrepareDialog("AssignmentView");
            var uiEvent = new UICommunicationEventArgs(UIContext.Design, (UICommunicationType)QuantumResi.QuantumResiUICommunicationType.OpenAssignmentViewPopup);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEvent);
            IsAssignmentViewPopupClosed = false;
            uiEvent = new UICommunicationEventArgs(uiContext, (UICommunicationType)QuantumResi.QuantumResiUICommunicationType.OpenAssignmentViewPopup);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiEvent);
        }
    }
}
