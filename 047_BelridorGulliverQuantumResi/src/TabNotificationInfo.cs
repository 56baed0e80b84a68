/*
 * Builds the warning text for a design tab and decides whether the warning is shown. For
 * link-assignment and area-function tabs, the constructor subscribes to the selected root area's
 * link collection, to each link that supports power assignment, and to the root area's own
 * properties. Those handlers only raise a change notification for NotificationMessage. Bound views
 * then re-read NotificationMessage, and its getter rebuilds the text and also updates
 * ShowNotificationMessage. Link-assignment warnings report unassigned QS and power panel devices,
 * links with devices lacking a power supply, and emergency loads without a line-input assignment.
 * Area-function warnings report an invalid area template.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.Specialized;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi
{
	/// <summary>
	/// This class holds the notification state and message shown on a design tab
	/// </summary>
	public class TabNotificationInfo : INotifyPropertyChanged
	{
		bool showNotificationMessage = false;
		string notificationMessage = string.Empty;		
		DesignAction tabDesignAction;
		/// <summary>
		/// Read once in the constructor and never reassigned, so every count and link checked later
		/// comes from the root area that was selected when this object was built.
		/// </summary>
		IRootAreaParentModelView rootAreaParentModelView;

        #region Public constructor
        /// <summary>
        /// Constructor that defines the tab design action
        /// </summary>
        /// <param name="tabDesignAction"></param>
        public TabNotificationInfo(DesignAction tabDesignAction)
        {
            // Must be set before IsNotificationIconRequired runs, because that check reads it.
            TabDesignAction = tabDesignAction;          
            rootAreaParentModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView;
           
            // Other tabs get no listeners, and CreateNotificationMessage always returns an empty
            // string for them.
            if (IsNotificationIconRequired())
            {
                AddListenersForLinksAndRootArea();
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the design action state
        /// </summary>
        public DesignAction TabDesignAction
        {
            get { return tabDesignAction; }
            private set { tabDesignAction = value; }
        }
        
        /// <summary>
        /// Indicates whether the notification message is shown for the tab
        /// </summary>
        public bool ShowNotificationMessage
        {
            get
            {
                return showNotificationMessage;
            }
            private set
            {
                // Raises the event only on a real change, so recomputing the message for an
                // unchanged state does not notify again.
                if (showNotificationMessage != value)
                {
                    showNotificationMessage = value;
                    RaisePropertyChangedEvent("ShowNotificationMessage");
                }
            }
        }

        public string NotificationMessage
        {
            get
            {
                // Every read rebuilds the text and sets ShowNotificationMessage as a side effect,
                // so raising "NotificationMessage" is what refreshes both values for bound views.
                // The field is overwritten here without raising an event.
                notificationMessage = CreateNotificationMessage();
                return notificationMessage;
            }
            private set
            {
                if (notificationMessage != value)
                {
                    notificationMessage = value;
                    RaisePropertyChangedEvent("NotificationMessage");
                }
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps it from becoming null between the check and
            // the call if a handler unsubscribes at that moment.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChangedEvent(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Forces bound views to re-read the message, which re-runs the emergency-load and
        /// line-input check.
        /// </summary>
        internal void TelneriaEliOnPanelLinkWithoutEmergencyLoads()
        {
            RaisePropertyChangedEvent("NotificationMessage");
        }
	
        /// <summary>
        /// TabDesignAction is only set in the constructor, so this only asks bindings to recompute
        /// the text under the current action.
        /// </summary>
        internal void TabDesignActionChanged()
        {            
            RaisePropertyChangedEvent("NotificationMessage");
        }
        /// <summary>
        /// Dereferences rootAreaParentModelView directly, so a null selected root area here throws
        /// a NullReferenceException.
        /// </summary>
        private void AddListenersForLinksAndRootArea()
        {
            rootAreaParentModelView.LinkModelViewCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(LinkModelViewCollection_CollectionChanged);

            // Add listeners to the existing Links at design load or open existing design
            foreach (LinkModelView link in rootAreaParentModelView.LinkModelViewCollection)
            {
                // Only links that support power assignment can have
                // DevicesNotAssignedToPowerSupply counted in the message, so only those links are
                // observed.
                if (link.LinkType.SupportsPowerAssignment())
                {
                    link.PropertyChanged += new PropertyChangedEventHandler(Link_PropertyChanged);
                }
            }
            // Add listener to refresh the message when device counts at the root area change
            rootAreaParentModelView.RootAreaModelView.PropertyChanged += new PropertyChangedEventHandler(RootAreaModelView_PropertyChanged);
        }

        /// <summary>
        /// Only Add and Remove change subscriptions. Replace, Move and Reset actions leave the
        /// existing link handlers as they are.
        /// </summary>
        private void LinkModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Add listeners to the newley added Links at design
                    foreach (LinkModelView newLink in eventArgs.NewItems)
                    {
                        if (newLink.LinkType.SupportsPowerAssignment())
                        {
                            newLink.PropertyChanged += new PropertyChangedEventHandler(Link_PropertyChanged);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Remove listeners from the deleted Link 
                    foreach (LinkModelView deletedLink in eventArgs.OldItems)
                    {
                        if (deletedLink.LinkType.SupportsPowerAssignment())
                        {
                            // A new delegate for the same method on the same instance compares
                            // equal, so this detaches the handler added earlier.
                            deletedLink.PropertyChanged -= new PropertyChangedEventHandler(Link_PropertyChanged);
                        }
                    }
                    break;
                default:
                    break;
            }
        }


        private void RootAreaModelView_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            switch (eventArgs.PropertyName)
            {
                // These are the root-area values that the two message builders read, so a change
                // to any of them can change the text.
                case "DescendantLinkAssignedQSObjectCount":
                case "DescendantLinkAssignedPowerPanelObjectCount":
                case "DescendantLinkAssignableQSObjectCount":
                case "DescendantLinkAssignablePowerPanelObjectCount":
                case "IsAreaTemplateValid":
                    RaisePropertyChangedEvent("NotificationMessage");
                    break;
                default:
                    break;
            }
        }

        private void Link_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other link property changes do not affect the message and are ignored.
            if (e.PropertyName == "DevicesNotAssignedToPowerSupply")
            {
                RaisePropertyChangedEvent("NotificationMessage");
            }
        }

        private string CreateNotificationMessage()
        {
            string theNotificationMessage = string.Empty;
            //Need to show message for Define Link Assignment and Define area functions and if the devices count is greater than qs link assigned devices count for link assignment page
            if (TabDesignAction == DesignAction.DefineLinkAssignment && GulliverConfiguration.Instance.ProductType == ProductType.QuantumMainRepeater)
            {                
                theNotificationMessage = CreateNotificationMessageForLinkAssignment();
                if (!string.IsNullOrEmpty(theNotificationMessage))
                {
                    ShowNotificationMessage = true;
                }
                else
                {
                    ShowNotificationMessage = false;
                }
            }
            else if (TabDesignAction == DesignAction.DefineAreaFunctions)
            {
                theNotificationMessage = CreateNotificationMessageForAreaFunction();
                if (!string.IsNullOrEmpty(theNotificationMessage))
                {
                    ShowNotificationMessage = true;
                }
                else
                {
                    ShowNotificationMessage = false;
                }
            }
            else
            {
                ShowNotificationMessage = false;
            }

            return theNotificationMessage;
        }

        private string CreateNotificationMessageForLinkAssignment()
        {
            string theNotificationMessage = string.Empty;

            // For example, 5 assignable QS devices with 3 assigned adds the first line. 2
            // assignable power panel devices with 2 assigned then adds nothing.
            if (rootAreaParentModelView.RootAreaModelView.DescendantLinkAssignableQSObjectCount > rootAreaParentModelView.RootAreaModelView.DescendantLinkAssignedQSObjectCount)
            {
                theNotificationMessage = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QuickSelection_DevicesNotAssigned_EmptyXaml);
            }

            if (rootAreaParentModelView.RootAreaModelView.DescendantLinkAssignablePowerPanelObjectCount > rootAreaParentModelView.RootAreaModelView.DescendantLinkAssignedPowerPanelObjectCount)
            {
                // Each later warning is preceded by a line break only when text already exists, so
                // the result never starts with an empty line.
                if (!string.IsNullOrEmpty(theNotificationMessage))
                {
                    theNotificationMessage = theNotificationMessage + Environment.NewLine;
                }
                theNotificationMessage = theNotificationMessage + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QuickSelection_PowerPanelDevicesNotAssigned_EmptyXaml);
            }

            // True when at least one power-assignable link still has devices without a power
            // supply.
            if (rootAreaParentModelView.LinkModelViewCollection.Any<LinkModelView>(link => link.LinkType.SupportsPowerAssignment() && link.DevicesNotAssignedToPowerSupply > 0))
            {
                if (!string.IsNullOrEmpty(theNotificationMessage))
                {
                    theNotificationMessage = theNotificationMessage + Environment.NewLine;
                }
                theNotificationMessage = theNotificationMessage + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LiLib_WarningMsg_DevicesNotAssignedToPowerSupply);
            }

            // Only BelridorMain links that have assigned emergency lighting interfaces can set this
            // flag.
            bool shouldShowLineInputAssignNotificationMessage = false;
            foreach (LinkModelView linkModelView in rootAreaParentModelView.LinkModelViewCollection)
            {
                if (linkModelView.LinkType == LinkType.BelridorMain)
                {
                    // See if this QS link has any emergency loads
                    if (linkModelView.NumberOfAssignedEmergencyLightingInterfaces > 0)
                    {
                        // if the loads are not assigned in switch legs of non-processor devices on the link, then show the notification message
                        if (!linkModelView.DevicesOnLink.Any(p => !p.IsProcessor && p.AssignedSwitchLegs.Any(q => q.EmergencyModeType)))
                        {
                            shouldShowLineInputAssignNotificationMessage = true;
                            break;
                        }
                    }
                }
            }

            if (shouldShowLineInputAssignNotificationMessage)
            {
                if (theNotificationMessage != string.Empty)
                {
                    theNotificationMessage = theNotificationMessage + Environment.NewLine;
                }

                theNotificationMessage = theNotificationMessage + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.LineInput_Assign_Template_Empty);
            }

            return theNotificationMessage;
        }

        private string CreateNotificationMessageForAreaFunction()
        {
            string theNotificationMessage = string.Empty;
            // Check if the model is valid
            if (!rootAreaParentModelView.RootAreaModelView.IsAreaTemplateValid)
            {
                theNotificationMessage = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.InvalidAreaTemplate);
            }
            return theNotificationMessage;
        }

        private bool IsNotificationIconRequired()
        {
            bool theRetVal = false;
            // These are the only two actions that CreateNotificationMessage can produce text for.
            if (TabDesignAction == DesignAction.DefineLinkAssignment || TabDesignAction == DesignAction.DefineAreaFunctions)
            {
                theRetVal = true;
            }
            return theRetVal;
        }
    }
}
