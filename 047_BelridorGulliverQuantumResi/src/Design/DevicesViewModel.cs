/*
 * Tracks the area picked on the floor plan and the expanded state of the device-location expander.
 * Selecting an area in the Design context updates SelectedArea, which also raises a change for
 * CanPartitionWallBeAddedToSelectedArea because that value is computed from the area. Two UI
 * communication messages carry a boolean as text: a device-location expand message copies that
 * value to the header, and a line-items expand message sets the header to its inverse. Both
 * handlers write to the single header entry that the constructor creates.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Represents a view model associated with <see cref="DevicesView"/>
    /// </summary>
    public class DevicesViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Region for DeviceLocations view.
        /// </summary>
        public const string DeviceLocationRegion = "DeviceLocationRegion";

        #endregion

        #region Fields      
 
        /// <summary>
        /// Holds one ExpanderHeaderInfo per region key; the handlers index it directly, so it must
        /// contain DeviceLocationRegion.
        /// </summary>
        private readonly Dictionary<string, ExpanderHeaderInfo> headerInfoDictionary;
        /// <summary>
        /// Holds the last area selected in the Design context, or null if the last selected object
        /// was not an area.
        /// </summary>
        private AreaModelView selectedArea;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DevicesViewModel"/> class.
        /// </summary>
        public DevicesViewModel()
        {
            // The only entry is created here, and the constructor sets no other keys; the expand
            // handlers would throw KeyNotFoundException if this entry were missing.
            this.headerInfoDictionary = new Dictionary<string, ExpanderHeaderInfo>();
            this.headerInfoDictionary.Add(DeviceLocationRegion, new ExpanderHeaderInfo());
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter passes only Design-context events whose data is an AreaModelView, so
            // OnAreaSelected never runs for other selections.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnAreaSelected, args => args.UIContext == UIContext.Design && args.Data is AreaModelView, false);
            // Both expand subscriptions accept only messages whose UIContext matches this view
            // model's own context.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnDeviceLocationViewExpanded, QuantumResiUICommunicationType.DeviceLocationViewExpanded, args => args.UIContext == this.UIContext, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnLineItemsViewExpanded, QuantumResiUICommunicationType.LineItemsViewExpanded, args => args.UIContext == this.UIContext, false);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Collection of ExpanderHeaderInfo
        /// </summary>
        public Dictionary<string, ExpanderHeaderInfo> HeaderInfoDictionary
        {
            get
            {
                return this.headerInfoDictionary;
            }
        }

        /// <summary>
        /// The selected area from FloorPlan
        /// </summary>
        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }

            private set
            {
                // The notifications fire only on a real change; reselecting the same area raises
                // nothing.
                if (this.selectedArea != value)
                {
                    this.selectedArea = value;
                    this.RaisePropertyChangedEvent("SelectedArea");
                    // The flag is computed from the area and has no setter of its own, so it must
                    // be raised here or bound controls would show a stale value.
                    this.RaisePropertyChangedEvent("CanPartitionWallBeAddedToSelectedArea");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether can partition wall be added to selected area.
        /// </summary>
        public bool CanPartitionWallBeAddedToSelectedArea
        {
            // Computed on each read from the current area; a null area gives false.
            get { return DeviceUtils.CanPartitionWallBeAddedToArea(this.selectedArea); }
        }

        #endregion

        #region Event Handlers

        private void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            // This cast assumes the event argument is a UIEventArgs<object>; the subscription
            // filter has already ensured that the data is an area.
            this.SelectedArea = ((UIEventArgs<object>)uiEventArgs).Data as AreaModelView;
        }

        private void OnDeviceLocationViewExpanded(UICommunicationEventArgs parameter)
        {
            // The parsed value is used only when parsing succeeds, so this initial false never
            // reaches the header.
            bool isExpanded = false;

            if (parameter != null)
            {
                // The data is parsed through its string form, so both a boolean and the text
                // "True" or "false" are accepted; null or any other text leaves the header
                // unchanged.
                if (bool.TryParse(parameter.Data?.ToString(), out isExpanded))
                {
                    this.headerInfoDictionary[DeviceLocationRegion].HeaderExpanded = isExpanded;
                }
            }
        }

        private void OnLineItemsViewExpanded(UICommunicationEventArgs parameter)
        {
            bool isExpanded = false;

            if (parameter != null)
            {
                if (bool.TryParse(parameter.Data?.ToString(), out isExpanded))
                {
                    // The value is inverted: a message of "True" for the line items collapses the
                    // device-location header, and "False" expands it.
                    this.headerInfoDictionary[DeviceLocationRegion].HeaderExpanded = !isExpanded;
                }
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Header info for the expander
        /// </summary>
        public class ExpanderHeaderInfo : INotifyPropertyChanged
        {
            /// <summary>
            /// indicate if the header is expanded or not
            /// </summary>
            private bool isHeaderExpanded = true;

            /// <summary>
            /// Gets or sets HeaderExpanded Details
            /// </summary>
            /// <value>HeaderExpanded</value>
            public bool HeaderExpanded
            {
                // Starts as true, so the expander opens until a message says otherwise.
                get
                {
                    return this.isHeaderExpanded;
                }

                set
                {
                    // PropertyChanged is raised on every assignment, even when the value is the
                    // same.
                    this.isHeaderExpanded = value;
                    this.OnPropertyChanged("HeaderExpanded");
                }
            }

            /// <summary>
            /// Occurs when a property value changes.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Sends the event
            /// </summary>
            /// <param name="propertyName">Name of the property</param>
            public virtual void OnPropertyChanged(string propertyName)
            {
                // The handler is copied to a local before the null check, so it cannot become null
                // between the check and the call.
                PropertyChangedEventHandler eventHandler = this.PropertyChanged;
                if (eventHandler != null)
                {
                    eventHandler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        #endregion
    }
}
