/*
 * Drives the loads of a selected DMX link to high-end, low-end or off levels for diagnostics,
 * across the whole link, on one channel or on a start-to-end channel range, and reports each
 * outcome as a status plus a localized message. Selection and action-selector events set
 * SelectedModelView and the current action, and each path ends in ResetChannelProperties, which
 * restores the 1–512 range, rebuilds the unassigned-channel node and raises the notifications the
 * tree binds to. The areas, the assigned channels and the output device are recomputed from the
 * selection on every read and are never cached. Every send goes through
 * SendDMXLoadsToRequestedLevel, and the range setters keep ChannelLocationMessage in step with the
 * zones the range covers.
 */
#region using
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows.Input;
using Belridor.Gulliver.QuantumResi.Main;
#endregion

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// View model behind the DMX loads view; its ICommand properties stay null until
    /// ConfigureCommands has run.
    /// </summary>
    public class DiagnosticsDMXLoadsDetailsViewModel : ViewModelBase
    {
        #region Members
        /// <summary>
        /// Outcome texts for link-wide and range commands; per-channel outcomes are kept on each
        /// ChannelInfoModel instead.
        /// </summary>
        private string commandStatusMessageOnLink = string.Empty;
        private string commandStatusMessageOnChannelRange = string.Empty;

        /// <summary>
        /// The tree node the user picked; the link, output device, areas and channel lists are all
        /// derived from it.
        /// </summary>
        private DomainObjectModelViewBase selectedModelView;
        private DMXChannelCommandStatus commandStatusOnLink;
        private DMXChannelCommandStatus commandStatusOnChannelRange;

        /// <summary>
        /// A DMX universe numbers its channels 1 to 512; link-wide commands always send this full
        /// span.
        /// </summary>
        const ushort MinChannelDMX = 1;
        const ushort MaxChannelDMX = 512;

        /// <summary>
        /// The range starts as the whole universe, and ResetChannelProperties puts it back to these
        /// bounds.
        /// </summary>
        private ushort startChannelOnRange = MinChannelDMX;
        private ushort endChannelOnRange = MaxChannelDMX;

        /// <summary>
        /// Either the zone path for the range or a localized note; only SetChannelLocationMessage
        /// writes it.
        /// </summary>
        private string channelLocationMessage = string.Empty;
        /// <summary>
        /// Single parent node listing channels that belong to no area; it stays null until
        /// ResetChannelProperties runs with a DMX link selected.
        /// </summary>
        UnassignedChannelsParent unassignedDefaultNode;

        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Last action picked in the action selector; it decides whether reopening the Diagnostics
        /// tab resets the screen.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;
        #endregion

        #region Properties
        /// <summary>
        /// Each command is bound to a button and routes to one handler; the channel commands expect
        /// the row's ChannelInfoModel as their parameter.
        /// </summary>
        public ICommand SendLevelToHighEndOnLinkCommand { get; private set; }
        public ICommand SendLevelToLowEndOnLinkCommand { get; private set; }
        public ICommand SendLevelToOffOnLinkCommand { get; private set; }
        public ICommand SendLevelToHighEndOnChannelCommand { get; private set; }
        public ICommand SendLevelToLowEndOnChannelCommand { get; private set; }
        public ICommand SendLevelToOffOnChannelCommand { get; private set; }
        public ICommand SendLevelToHighEndOnChannelRangeCommand { get; private set; }
        public ICommand SendLevelToLowEndOnChannelRangeCommand { get; private set; }
        public ICommand SendLevelToOffOnChannelRangeCommand { get; private set; }
        public ICommand ExpandAllCommand { get; private set; }
        public ICommand CollapseAllCommand { get; private set; }

        /// <summary>
        /// The status and message setters raise a change notification on every set, even when the
        /// value is unchanged.
        /// </summary>
        public DMXChannelCommandStatus CommandStatusOnLink
        {
            get { return commandStatusOnLink; }
            set { commandStatusOnLink = value; RaisePropertyChangedEvent("CommandStatusOnLink"); }
        }

        public DMXChannelCommandStatus CommandStatusOnChannelRange
        {
            get { return commandStatusOnChannelRange; }
            set { commandStatusOnChannelRange = value; RaisePropertyChangedEvent("CommandStatusOnChannelRange"); }
        }

        public string CommandStatusMessageOnLink
        {
            get { return commandStatusMessageOnLink; }
            set { commandStatusMessageOnLink = value; RaisePropertyChangedEvent("CommandStatusMessageOnLink"); }
        }

        public string CommandStatusMessageOnChannelRange
        {
            get { return commandStatusMessageOnChannelRange; }
            set { commandStatusMessageOnChannelRange = value; RaisePropertyChangedEvent("CommandStatusMessageOnChannelRange"); }
        }

        public string ChannelLocationMessage
        {
            get { return channelLocationMessage; }
            set { channelLocationMessage = value; RaisePropertyChangedEvent("ChannelLocationMessage"); }
        }

        /// <summary>
        /// Keeps 1 ≤ start ≤ EndChannelOnRange. With End 20, setting 25 or 0 throws
        /// BelridorException and keeps the old start, while setting 12 is stored and the location
        /// message is recomputed.
        /// </summary>
        public ushort StartChannelOnRange
        {
            get
            {
                return startChannelOnRange;
            }
            set
            {
                // The value is a ushort, so the "<= 0" test only catches 0.
                if (value > EndChannelOnRange || value <= 0 || value > MaxChannelDMX)
                {
                    throw new BelridorException(stringManager.GetString(I18NStringKey.StartChannelValidationErrorMessage,
                                              new object[] { MinChannelDMX, EndChannelOnRange }));
                }

                startChannelOnRange = value;
                // The location message is rebuilt before the change notification, so a binding
                // that reacts to the new start reads a message that already matches it.
                SetChannelLocationMessage();

                RaisePropertyChangedEvent("StartChannelOnRange");
            }
        }

        /// <summary>
        /// Keeps StartChannelOnRange ≤ end ≤ 512. Each bound is checked against the other's current
        /// value, so moving the range from 10..20 to 30..40 needs End = 40 first and then Start =
        /// 30; setting Start = 30 first throws because 30 &gt; 20.
        /// </summary>
        public ushort EndChannelOnRange
        {
            get
            {
                return endChannelOnRange;
            }
            set
            {
                if (value < StartChannelOnRange || value <= 0 || value > MaxChannelDMX)
                {
                    throw new BelridorException(stringManager.GetString(I18NStringKey.StartChannelValidationErrorMessage,
                                              new object[] { StartChannelOnRange, MaxChannelDMX }));
                }

                endChannelOnRange = value;
                SetChannelLocationMessage();
                RaisePropertyChangedEvent("EndChannelOnRange");
            }
        }

        /// <summary>
        /// A fresh collection is built by GetAreasAssignedOnLink on every read, so two reads never
        /// return the same instance.
        /// </summary>
        public ObservableCollection<AreaModelView> AreasAssignedOnLinkCollection
        {
            get
            {
                return GetAreasAssignedOnLink();
            }
        }

        /// <summary>
        /// Flattens the DMX channel infos of every area on the link. Distinct drops repeats as
        /// ChannelInfoModel equality defines them. Each read re-runs the area query as well.
        /// </summary>
        public List<ChannelInfoModel> AssignedChannels
        {
            get
            {
                return (from area in AreasAssignedOnLinkCollection
                        from channel in area.DescendentDMXChannelInfos
                        select channel).Distinct().ToList();
            }
        }

        /// <summary>
        /// Wraps the single unassigned node in a new one-item collection so the tree can bind a
        /// list; that item is null until a reset has built the node.
        /// </summary>
        public ObservableCollection<UnassignedChannelsParent> UnassignedChannelsNode
        {
            get
            {
                ObservableCollection<UnassignedChannelsParent> tempCollection = new ObservableCollection<UnassignedChannelsParent>
                {
                    unassignedDefaultNode
                };
                return tempCollection;
            }
        }

        /// <summary>
        /// A link that sits directly under a processor is shown by the processor's path; any other
        /// selection is returned as is.
        /// </summary>
        public DomainObjectModelViewBase SelectedNodePath
        {
            get
            {
                if (SelectedModelView is LinkNodeModelView && SelectedModelView.ParentModelView is ProcessorModelView)
                {
                    return SelectedModelView.ParentModelView;
                }

                return SelectedModelView;
            }
        }

        public DomainObjectModelViewBase SelectedModelView
        {
            get { return selectedModelView; }
            set
            {
                // Only a real change raises the notification and resets the range and statuses;
                // picking the same node again keeps them.
                if (value != selectedModelView)
                {
                    selectedModelView = value;
                    RaisePropertyChangedEvent("SelectedModelView");
                    ResetChannelProperties();
                }
            }
        }

        /// <summary>
        /// The enclosure that owns the first device node the selected link is assigned to; null
        /// when the selection is not a link node or when that parent is not an
        /// EnclosureDeviceModelView.
        /// </summary>
        public EnclosureDeviceModelView SelectedDMXOutPutDevice
        {
            get
            {
                LinkNodeModelView linkNodeModelView = SelectedModelView as LinkNodeModelView;
                EnclosureDeviceModelView linkAssignedEnclosureDevice = null;

                if (linkNodeModelView != null)
                {
                    linkAssignedEnclosureDevice = linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes[0].ParentModelView as EnclosureDeviceModelView;
                }
                return linkAssignedEnclosureDevice;
            }
        }

        // This property is required because TW link properties are not supported and this removed the 
        // link details feature for TW link
        public bool IsLinkNodeSupported
        {
            // True only for a link node whose LinkType is DMXOutput (the links the DMX loads tree selects); ResetChannelProperties does nothing
            // when this is false.
            get
            {
                LinkNodeModelView linkNodeModelView = SelectedModelView as LinkNodeModelView;
                if (linkNodeModelView != null && linkNodeModelView.LinkType == LinkType.DMXOutput)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Tree selections and action-selector changes are the only triggers for the resets below.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SendLevelToHighEndOnLinkCommand = new DelegateCommand<object>(SendLevelToHighEndOnLink);
            SendLevelToLowEndOnLinkCommand = new DelegateCommand<object>(SendLevelToLowEndOnLink);
            SendLevelToOffOnLinkCommand = new DelegateCommand<object>(SendLevelToOffOnLink);
            SendLevelToHighEndOnChannelCommand = new DelegateCommand<object>(SendLevelToHighEndOnChannel);
            SendLevelToLowEndOnChannelCommand = new DelegateCommand<object>(SendLevelToLowEndOnChannel);
            SendLevelToOffOnChannelCommand = new DelegateCommand<object>(SendLevelToOffOnChannel);
            SendLevelToHighEndOnChannelRangeCommand = new DelegateCommand<object>(SendLevelToHighEndOnChannelRange);
            SendLevelToLowEndOnChannelRangeCommand = new DelegateCommand<object>(SendLevelToLowEndOnChannelRange);
            SendLevelToOffOnChannelRangeCommand = new DelegateCommand<object>(SendLevelToOffOnChannelRange);
            ExpandAllCommand = new DelegateCommand<object>(ToggleExpandAllState);
            CollapseAllCommand = new DelegateCommand<object>(ToggleCollapseAllState);
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // The args arrive as the base type and are cast to UIEventArgs<object> to read the
            // context and the payload; only the DMX loads tree context changes the selection.
            if (((UIEventArgs<object>)args).UIContext == QuantumResiUIContext.DiagnosticsDMXLoadsTreeView)
            {
                // Update the selected selected object
                // so that property changes can get the element type
                SelectedModelView = ((UIEventArgs<object>)args).Data as DomainObjectModelViewBase;
                // Raised here because the supported flag depends on the new selection and no
                // setter raises it.
                RaisePropertyChangedEvent("IsLinkNodeSupported");
            }
            else if (((UIEventArgs<object>)args).UIContext == UIContext.Application)
            {
                // Application-context events carry the main tab being opened; only the Diagnostics
                // tab is acted on.
                ApplicationMainTab requestedTab = ((UIEventArgs<object>)args).Data as ApplicationMainTab;
                if (requestedTab != null && requestedTab == ApplicationMainTab.Diagnostics)
                {
                    OnDiagnosticsTabSelected(args);
                }
            }
        }

        /// <summary>
        /// Reopening the tab resets the screen only when DMX loads is the current action, which
        /// DiagnosticsActionChanged must already have stored.
        /// </summary>
        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseDMXLoads)
            {
                ResetChannelProperties();
            }
        }

        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            // Update the child view on the current action
            if (eventArgs.Data != null)
            {
                // Stored before the reset, so later tab selections can check which action is
                // active.
                currentDiagnosticsAction = eventArgs.Data;
                ResetChannelProperties();
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Sends the high-end level to channels 1..512 of the selected link. The status is cleared
        /// first, the outcome message is written before the outcome status, and a null result
        /// counts as a failure just like Failed.
        /// </summary>
        private void SendLevelToHighEndOnLink(object args)
        {
            CommandStatusOnLink = DMXChannelCommandStatus.Unknown;

            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, MinChannelDMX, MaxChannelDMX, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.HighEnd);
            if (result == null || result.Failed)
            {
                CommandStatusMessageOnLink = GetHighEndFailureStatusMessage();
                CommandStatusOnLink = DMXChannelCommandStatus.Failed;
            }
            else
            {
                CommandStatusMessageOnLink = GetHighEndSuccessStatusMessage();
                CommandStatusOnLink = DMXChannelCommandStatus.Succeeded;
            }
        }

        /// <summary>
        /// Same flow as the link-wide high-end handler, at the low-end level.
        /// </summary>
        private void SendLevelToLowEndOnLink(object args)
        {
            CommandStatusOnLink = DMXChannelCommandStatus.Unknown;

            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, MinChannelDMX, MaxChannelDMX, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.LowEnd);
            if (result == null || result.Failed)
            {
                CommandStatusMessageOnLink = GetLowEndFailureStatusMessage();
                CommandStatusOnLink = DMXChannelCommandStatus.Failed;
            }
            else
            {
                CommandStatusMessageOnLink = GetLowEndSuccessStatusMessage();
                CommandStatusOnLink = DMXChannelCommandStatus.Succeeded;
            }
        }

        /// <summary>
        /// Same flow as the link-wide high-end handler, with the off level.
        /// </summary>
        private void SendLevelToOffOnLink(object args)
        {
            CommandStatusOnLink = DMXChannelCommandStatus.Unknown;

            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, MinChannelDMX, MaxChannelDMX, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.Off);
            if (result == null || result.Failed)
            {
                CommandStatusMessageOnLink = GetOffLevelFailureStatusMessage();
                CommandStatusOnLink = DMXChannelCommandStatus.Failed;
            }
            else
            {
                CommandStatusMessageOnLink = GetOffLevelSuccessStatusMessage();
                CommandStatusOnLink = DMXChannelCommandStatus.Succeeded;
            }
        }

        /// <summary>
        /// A parameter that is not a ChannelInfoModel, null included, is ignored and nothing is
        /// sent. Otherwise a one-channel range (start = end = ChannelNumber) is sent and the
        /// outcome is stored on that channel object, so each row shows its own result.
        /// </summary>
        private void SendLevelToHighEndOnChannel(object args)
        {
            ChannelInfoModel channelInfo = args as ChannelInfoModel;

            if (channelInfo != null)
            {
                channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Unknown;

                LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

                MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, channelInfo.ChannelNumber, channelInfo.ChannelNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.HighEnd);
                if (result == null || result.Failed)
                {
                    channelInfo.CommandStatusMessageOnChannel = GetHighEndFailureStatusMessage();
                    channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Failed;
                }
                else
                {
                    channelInfo.CommandStatusMessageOnChannel = GetHighEndSuccessStatusMessage();
                    channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Succeeded;
                }
            }
        }

        /// <summary>
        /// Per-channel low-end variant; it follows the same single-channel flow as the high-end
        /// handler.
        /// </summary>
        private void SendLevelToLowEndOnChannel(object args)
        {
            ChannelInfoModel channelInfo = args as ChannelInfoModel;

            if (channelInfo != null)
            {
                channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Unknown;

                LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

                MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, channelInfo.ChannelNumber, channelInfo.ChannelNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.LowEnd);
                if (result == null || result.Failed)
                {
                    channelInfo.CommandStatusMessageOnChannel = GetLowEndFailureStatusMessage();
                    channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Failed;
                }
                else
                {
                    channelInfo.CommandStatusMessageOnChannel = GetLowEndSuccessStatusMessage();
                    channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Succeeded;
                }
            }
        }

        /// <summary>
        /// Per-channel off variant; it follows the same single-channel flow as the high-end
        /// handler.
        /// </summary>
        private void SendLevelToOffOnChannel(object args)
        {
            ChannelInfoModel channelInfo = args as ChannelInfoModel;
            if (channelInfo != null)
            {
                channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Unknown;

                LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

                MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, channelInfo.ChannelNumber, channelInfo.ChannelNumber, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.Off);
                if (result == null || result.Failed)
                {
                    channelInfo.CommandStatusMessageOnChannel = GetOffLevelFailureStatusMessage();
                    channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Failed;
                }
                else
                {
                    channelInfo.CommandStatusMessageOnChannel = GetOffLevelSuccessStatusMessage();
                    channelInfo.CommandStatusOnChannel = DMXChannelCommandStatus.Succeeded;
                }
            }
        }

        /// <summary>
        /// Uses the current StartChannelOnRange and EndChannelOnRange, which the setters have
        /// already validated; a range of 5..7 drives three channels in one command.
        /// </summary>
        private void SendLevelToHighEndOnChannelRange(object args)
        {
            CommandStatusOnChannelRange = DMXChannelCommandStatus.Unknown;

            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, StartChannelOnRange, EndChannelOnRange, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.HighEnd);
            if (result == null || result.Failed)
            {
                CommandStatusMessageOnChannelRange = GetHighEndFailureStatusMessage();
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Failed;
            }
            else
            {
                CommandStatusMessageOnChannelRange = GetHighEndSuccessStatusMessage();
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Succeeded;
            }
        }

        /// <summary>
        /// Range low-end variant of the same flow.
        /// </summary>
        private void SendLevelToLowEndOnChannelRange(object args)
        {
            CommandStatusOnChannelRange = DMXChannelCommandStatus.Unknown;

            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, StartChannelOnRange, EndChannelOnRange, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.LowEnd);
            if (result == null || result.Failed)
            {
                CommandStatusMessageOnChannelRange = GetLowEndFailureStatusMessage();
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Failed;
            }
            else
            {
                CommandStatusMessageOnChannelRange = GetLowEndSuccessStatusMessage();
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Succeeded;
            }
        }

        /// <summary>
        /// Range off variant of the same flow.
        /// </summary>
        private void SendLevelToOffOnChannelRange(object args)
        {
            CommandStatusOnChannelRange = DMXChannelCommandStatus.Unknown;

            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            MessageResult result = SendDMXLoadsToRequestedLevel(linkNud, StartChannelOnRange, EndChannelOnRange, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel.Off);
            if (result == null || result.Failed)
            {
                CommandStatusMessageOnChannelRange = GetOffLevelFailureStatusMessage();
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Failed;
            }
            else
            {
                CommandStatusMessageOnChannelRange = GetOffLevelSuccessStatusMessage();
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Succeeded;
            }
        }
        #endregion

        #region Expand Collapse Command handlers
        /// <summary>
        /// Expand and collapse share ToggleExpandCollapseState and differ only in the flag they
        /// pass.
        /// </summary>
        private void ToggleExpandAllState(object args)
        {
            ToggleExpandCollapseState(true);
        }

        private void ToggleCollapseAllState(object args)
        {
            ToggleExpandCollapseState(false);
        }

        private void ToggleExpandCollapseState(bool newState)
        {
            // The flag is keyed by this view's UIContext and set on each AreaModelView object. The
            // collection is rebuilt on read, so the state lives on those shared area objects and
            // not on the list.
            this.AreasAssignedOnLinkCollection.ToList().ForEach(area => area.IsExpanded[this.UIContext] = newState);
            // Index 0 is the only item UnassignedChannelsNode ever holds.
            this.UnassignedChannelsNode[0].IsExpanded[this.UIContext] = newState;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Does nothing unless a DMX link is selected, so other selections keep the previous range
        /// and statuses. Per-channel statuses stored on ChannelInfoModel objects are never cleared
        /// here.
        /// </summary>
        private void ResetChannelProperties()
        {
            if (IsLinkNodeSupported)
            {
                // Both writes are valid in this order: start 1 never exceeds the current end, and
                // end 512 is never below the new start. Each setter rebuilds the location message
                // along the way.
                StartChannelOnRange = 1;
                EndChannelOnRange = 512;
                CommandStatusOnChannelRange = DMXChannelCommandStatus.Unknown;
                CommandStatusOnLink = DMXChannelCommandStatus.Unknown;
                // The unassigned node is rebuilt before UnassignedChannelsNode is raised, so the
                // tree reads the fresh list.
                unassignedDefaultNode = new UnassignedChannelsParent();
                unassignedDefaultNode.UnassignedChannels = GetUnassignedChannels();
                SetChannelLocationMessage();
                RaisePropertyChangedEvent("SelectedNodePath");
                RaisePropertyChangedEvent("AreasAssignedOnLinkCollection");
                RaisePropertyChangedEvent("UnassignedChannelsNode");
            }
        }

        /// <summary>
        /// These six helpers map each level and outcome to its localized string key.
        /// </summary>
        private string GetHighEndSuccessStatusMessage()
        {
            return stringManager.GetString(I18NStringKey.DMXMaxLevelCommandIssued);
        }

        private string GetHighEndFailureStatusMessage()
        {
            return stringManager.GetString(I18NStringKey.DMXMaxLevelCommandFailed);
        }

        private string GetLowEndSuccessStatusMessage()
        {
            return stringManager.GetString(I18NStringKey.DMXMinLevelCommandIssued);
        }

        private string GetLowEndFailureStatusMessage()
        {
            return stringManager.GetString(I18NStringKey.DMXMinLevelCommandFailed);
        }

        private string GetOffLevelSuccessStatusMessage()
        {
            return stringManager.GetString(I18NStringKey.DMXOffLevelCommandIssued);
        }

        private string GetOffLevelFailureStatusMessage()
        {
            return stringManager.GetString(I18NStringKey.DMXOffLevelCommandFailed);
        }

        /// <summary>
        /// Walks the output device's switch-leg controllers and keeps those with more than zero
        /// channels. For each one it takes the area that owns the assigned switch leg, removes
        /// repeats and sorts the areas by FullPathWithoutAreaWithAngleSeparator. With no output
        /// device it returns an empty collection.
        /// </summary>
        private ObservableCollection<AreaModelView> GetAreasAssignedOnLink()
        {
            List<AreaModelView> tempSelectedAreas = new List<AreaModelView>();
            if (this.SelectedDMXOutPutDevice != null)
            {
                tempSelectedAreas = (from swlc in this.SelectedDMXOutPutDevice.SwitchLegControllerModelViewCollection
                                     where (swlc as ChannelSwitchLegControllerModelView).NumberOfChannels > 0
                                     select (swlc.AssignedSwitchLeg.ParentModelView) as AreaModelView
                                     into foundArea select foundArea).Distinct().AsEnumerable().OrderBy(area => area.FullPathWithoutAreaWithAngleSeparator).ToList();
            }
            return new ObservableCollection<AreaModelView>(tempSelectedAreas);
        }

        private ObservableCollection<ChannelInfoModel> GetUnassignedChannels()
        {
            ObservableCollection<ChannelInfoModel> unassignedChannels = new ObservableCollection<ChannelInfoModel>();
            // The assigned channel numbers come from AssignedChannels, which re-runs the area
            // query.
            List<ushort> assignedChannelNumbers = (from ch in this.AssignedChannels
                                                   select ch.ChannelNumber).ToList();
            // from 1 to 512
            var unassignedChannelNumbers = (from number in Enumerable.Range(1, 512) select (ushort)number).ToList().Except(assignedChannelNumbers).ToList();
            // Except yields numbers in source order and without repeats. If channels 3 and 5 are
            // assigned, this leaves 510 numbers in ascending order: 1, 2, 4, 6 … 512.
            foreach (ushort num in unassignedChannelNumbers)
            {
                // Unassigned rows are new ChannelInfoModel objects with only ChannelNumber set.
                ChannelInfoModel tempChannel = new ChannelInfoModel();
                tempChannel.ChannelNumber = num;
                unassignedChannels.Add(tempChannel);
            }
            return unassignedChannels;
        }

        /// <summary>
        /// Classifies the range. If no channel in it is assigned, the unassigned label is shown. If
        /// channels map to different zones, or the range mixes assigned and unassigned channels,
        /// the multiple-zones label is shown. Only when every channel maps to one zone is that
        /// zone's path shown.
        /// </summary>
        private void SetChannelLocationMessage()
        {
            List<ushort> selectedChannels = new List<ushort>();
            List<ZoneModelView> assignedZones = new List<ZoneModelView>();
            uint unassignedChannelsCountInSeletedRange = 0;
            bool isAssginedToMultipleZones = false;
            ZoneModelView firstAssignedZone = null;

            // End never exceeds 512, so the ushort counter can always step past it and the loop
            // ends.
            for (ushort ch = this.StartChannelOnRange; ch <= this.EndChannelOnRange; ch++)
            {
                selectedChannels.Add(ch);
            }

            foreach (ushort channel in selectedChannels)
            {
                // AssignedChannels is evaluated again for every channel in the range, and the
                // first match for the number is taken.
                var assignedChannelInfo = (from ch in this.AssignedChannels
                                           where ch.ChannelNumber == channel
                                           select ch).FirstOrDefault();
                if (assignedChannelInfo != null)
                {
                    // One entry is added per assigned channel, so the same zone can appear many
                    // times; only the distinct test below matters.
                    assignedZones.Add(assignedChannelInfo.AssignedZone);
                }
                else
                {
                    unassignedChannelsCountInSeletedRange++;
                }
            }

            bool hastNoAssignedZone = assignedZones.Count == 0;
            if (!hastNoAssignedZone)
            {
                firstAssignedZone = assignedZones.First();
                // A zone counts as different when != finds it unequal to the first zone.
                isAssginedToMultipleZones = assignedZones.Any(zone => zone != firstAssignedZone);
            }

            if (hastNoAssignedZone)
            {
                this.ChannelLocationMessage = stringManager.GetString(I18NStringKey.DcmxUnassingedChannelsLocationMessageLabel);
                return;
            }
            else if (isAssginedToMultipleZones || (assignedZones.Count > 0 && unassignedChannelsCountInSeletedRange > 0))
            {
                this.ChannelLocationMessage = stringManager.GetString(I18NStringKey.DmxAssignedToMutipleZonesLocationMessageLabel);
                return;
            }

            // Reached only when every channel in the range is assigned and all of them map to the
            // first zone.
            this.ChannelLocationMessage = firstAssignedZone.FullPathWithoutAreaWithAngleSeparator;
        }

        /// <summary>
        /// Builds a DMX wiring-verification command for the link of the current selection with the
        /// given start, end and level, runs it, and returns its MessageResult. Callers treat both a
        /// null result and a Failed result as an error.
        /// </summary>
        private MessageResult SendDMXLoadsToRequestedLevel(LinkNodeModelView linkNode, ushort startChannel, ushort endChannel, Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType.WiringVerificationLevel levelValue)
        {
            LinkNodeModelView linkNud = SelectedModelView as LinkNodeModelView;

            // The link node passed to the command is read from SelectedModelView.
            IDataTransferCommand dataTransferCommand = DataTransferCommand.CreateDMXVerifyLinkWiringCommand(linkNud.LinkNode, startChannel, endChannel, levelValue);

            MessageResult result = dataTransferCommand.Execute();

            return result;
        }
        #endregion
    }
}
