/*
 * Lists the DMX channel switch-leg controllers of one device in an enclosure as rows. Assigned
 * controllers come first in CustomSortOrder, numbered from 1, followed by at most one blank
 * unassigned row while the assigned channel total is below the maximum. The maximum is the
 * device's own controller count on a padded V3 modular enclosure, and otherwise comes from the
 * product configuration, which depends on the project's 512-loads setting. A change to a
 * controller's AssignedSwitchLeg rebuilds the rows. A change to an A, B or C channel recounts
 * channels and re-evaluates the blank row. A change of the project setting recomputes the maximum.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.ModelViews
{
    public class DMXChannelSwitchLegAccessor : InputOutputAccessor
    {
        /// <summary>
        /// Upper bound on assigned channels; at or above it no blank row is offered.
        /// </summary>
        private uint maxChannelsForDMX;
        /// <summary>
        /// Sum of AssignedChannelCount over controllers that have a switch leg.
        /// </summary>
        private uint assignedChannelCount;
        /// <summary>
        /// Holds the same controller model view instances the device exposes, in display order.
        /// </summary>
        private ObservableCollection<SwitchLegControllerModelView> channelSwitchLegControllerConnections;

        /// <summary>
        /// Uses the enclosure's first device; an empty device collection throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public DMXChannelSwitchLegAccessor(EnclosureModelView enclosure, InputOutputOptionType optionType)
            : this(enclosure, enclosure.DeviceModelViewCollection[0], optionType)
        {
        }

        public DMXChannelSwitchLegAccessor(EnclosureModelView enclosure, DeviceModelViewBase deviceModelView, InputOutputOptionType optionType)
            : base(optionType)
        {
            //Adding this condition since the modular padded enclosure is having secondary type as modular control interface(Logical device) 
            //still we need this extra  channel for DMX AE. The hardware limitation is applied solely depeds on the physical enclosure SecondryType
            if (deviceModelView.ModelInfo != null && deviceModelView.ModelInfo.EnclosureDeviceInfo != null && deviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.ModularEnclosureV3Padded)
            {
                // First throws if the info list is empty. A later change of the project's
                // 512-loads setting keeps this value.
                MaximumChannels = deviceModelView.ModelInfo.SwitchLegControllerInfoList.First().NumberOfSwitchLegControllers;
            }
            else
            {
                SetMaximumNumberOfChannelsSupportedByDMX();
            }
            this.Data = enclosure;
            DeviceModelView = deviceModelView;
            // On a modular panel the slot is the enclosure device's Position, and the device must
            // be an EnclosureDeviceModelView. Otherwise SlotNumber stays null and is passed to
            // SetIndexInfo as null.
            if (enclosure.IsModularPanel)
                SlotNumber = (DeviceModelView as EnclosureDeviceModelView).Position;

            //initialize ChannelSwitchLegController
            channelSwitchLegControllerConnections = new ObservableCollection<SwitchLegControllerModelView>();

            //attach property change handlers at DeviceModelView and ballast level for ModelInfo updates
            AttachPropertyChangeHandler();

            //populate ChannelSwitchLegController based on the assigned switch legs
            CreateOutputSwitchlegConnections();
            ProjectModelView.GetInstance.PropertyChanged -= Project_PropertyChanged;
            ProjectModelView.GetInstance.PropertyChanged += Project_PropertyChanged;
        }

        private void AttachPropertyChangeHandler()
        {
            var lstChannelSwitchLegControllers = SWLCList;
            for (int i = 0; i < lstChannelSwitchLegControllers.Count; i++)
            {
                // Unsubscribing first makes repeated calls leave exactly one subscription per
                // controller. The as-casts assume every controller is a
                // ChannelSwitchLegControllerModelView.
                lstChannelSwitchLegControllers[i].SwitchLegController.PropertyChanged -= SwitchLegController_PropertyChanged;
                lstChannelSwitchLegControllers[i].SwitchLegController.PropertyChanged += SwitchLegController_PropertyChanged;
                (lstChannelSwitchLegControllers[i] as ChannelSwitchLegControllerModelView).PropertyChanged -= ChannelSwitchLegController_PropertyChanged;
                (lstChannelSwitchLegControllers[i] as ChannelSwitchLegControllerModelView).PropertyChanged += ChannelSwitchLegController_PropertyChanged;
            }
            ProjectModelView.GetInstance.PropertyChanged += Project_PropertyChanged;
        }

        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Is512LoadsOnDMXFeatureEnabled")
            {
                if (!(DeviceModelView.ModelInfo != null && DeviceModelView.ModelInfo.EnclosureDeviceInfo != null && DeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceSecondaryType == EnclosureDeviceSecondaryType.ModularEnclosureV3Padded))
                    SetMaximumNumberOfChannelsSupportedByDMX();

                // A new maximum can add or remove the blank row.
                ReevaluateVisibilityOfBlankRowInChannelSwitchLegControllerCollection();
                
                OnPropertyChanged("ChannelSwitchLegController");

                // Code to trigger OnPropertyChanged of the SLControler property :AssignedChannelCount: to refresh the Final Assembly Diagram blade ,if a controller already configured.
                assignedChannelCount--;
                OnPropertyChanged("AssignedChannelCount");
                assignedChannelCount++;
                OnPropertyChanged("AssignedChannelCount");
            }
        }

        public uint AssignedChannelCount
        {
            get
            {
                return this.assignedChannelCount;
            }
        }

        public uint MaximumChannels
        {
            get { return maxChannelsForDMX; }
            set
            {
                if (maxChannelsForDMX != value)
                {
                    maxChannelsForDMX = value;
                    OnPropertyChanged("MaximumChannels");
                }
            }
        }

        /// <summary>
        /// Get the switch leg for the device
        /// </summary>
        public ObservableCollection<SwitchLegControllerModelView> ChannelSwitchLegController
        {
            get { return this.channelSwitchLegControllerConnections; }
        }

        /// <summary>
        /// Get DeviceModelView
        /// </summary>
        public DeviceModelViewBase DeviceModelView { get; private set; }

        public uint? SlotNumber { get; private set; }

        /// <summary>
        /// Populate List of ChannelSwitchLegControllers
        /// </summary>
        private List<SwitchLegControllerModelView> SWLCList
        {
            get
            {
                // Builds a new sorted list on every read, so each caller gets a fresh snapshot of
                // the device's controllers.
                return DeviceModelView.SwitchLegControllerModelViewCollection.OrderBy(swlc => (swlc as ChannelSwitchLegControllerModelView).CustomSortOrder).ToList();
            }
        }

        /// <summary>
        /// Creates the connection objects.
        /// This method needs to be called whenever the SWPs in the Output tab changes.
        /// </summary>
        private void CreateOutputSwitchlegConnections()
        {
            // index is the 1-based display number; connectionIndex is where the next assigned row
            // belongs in the list.
            int index = 1;
            uint assignedChannelCount = 0;
            int connectionIndex = 0;
            if (DeviceModelView != null)
            {
                foreach (SwitchLegControllerModelView swlc in SWLCList)
                {
                    if (swlc.AssignedSwitchLeg == null)
                    {
                        // Unassigned controllers leave the list, including a previous blank row;
                        // the blank row is re-evaluated at the end.
                        channelSwitchLegControllerConnections.Remove(swlc);
                        continue;
                    }

                    ChannelSwitchLegControllerModelView channel = swlc as ChannelSwitchLegControllerModelView;

                    assignedChannelCount += channel.AssignedChannelCount;

                    if (!channelSwitchLegControllerConnections.Contains(swlc))
                    {
                        // Existing rows stay, and a newly assigned controller is inserted at its
                        // sort position. Example: with rows [A, C] and B newly assigned between
                        // them, B is inserted at 1, giving [A, B, C].
                        channelSwitchLegControllerConnections.Insert(connectionIndex, swlc);
                    }
                    else if (channelSwitchLegControllerConnections.IndexOf(swlc) != connectionIndex)
                    {
                        channelSwitchLegControllerConnections.Move(channelSwitchLegControllerConnections.IndexOf(swlc), connectionIndex);
                    }
                    // Numbering skips unassigned controllers: A assigned, B unassigned, C assigned
                    // gives display numbers 1 and 2.
                    channel.SetIndexInfo(index++, SlotNumber);
                    channel.OnPropertyChanged("DisplayIndex");
                    connectionIndex++;
                }
                // The local total replaces the field only after the loop.
                this.assignedChannelCount = assignedChannelCount;
                ReevaluateVisibilityOfBlankRowInChannelSwitchLegControllerCollection();
            }
            // Raised even when DeviceModelView is null.
            OnPropertyChanged("ChannelSwitchLegController");
        }

        private void ReevaluateVisibilityOfBlankRowInChannelSwitchLegControllerCollection()
        {
            // Example: a maximum of 512 with 510 assigned channels shows the blank row; 512 or
            // more removes it.
            if (assignedChannelCount >= maxChannelsForDMX)
            {
                RemoveBlankRowIfAny();
            }
            else
            {
                ShowBlankRow();
            }
        }

        private void ShowBlankRow()
        {
            if (SWLCList.Any())
            {
                // Adds a row only if the list is empty or its last row is assigned, either
                // directly or through its underlying channel controller, so at most one blank row
                // is appended.
                if ((channelSwitchLegControllerConnections.Count == 0) || (channelSwitchLegControllerConnections[channelSwitchLegControllerConnections.Count - 1].AssignedSwitchLeg != null) || ((channelSwitchLegControllerConnections[channelSwitchLegControllerConnections.Count - 1] as ChannelSwitchLegControllerModelView).ChannelSwitchLegController.AssignedSwitchLeg != null))
                {
                    // The first unassigned controller in sort order becomes the blank row. When
                    // all are assigned it is null, and if rows are present nothing is added.
                    SwitchLegControllerModelView newBlankSwitchLegControllerMV = SWLCList.FirstOrDefault(swlc => swlc.AssignedSwitchLeg == null);
                    ChannelSwitchLegControllerModelView newBlankChannelSwitchLegControllerMV = newBlankSwitchLegControllerMV as ChannelSwitchLegControllerModelView;
                    if (channelSwitchLegControllerConnections.Count == 0)
                    {
                        newBlankChannelSwitchLegControllerMV.SetIndexInfo(1, SlotNumber);
                    }
                    else if (newBlankSwitchLegControllerMV != null)
                    {
                        // Numbers the blank row one past the last row's AutoIndex, e.g. 3 gives 4.
                        newBlankChannelSwitchLegControllerMV.SetIndexInfo(((channelSwitchLegControllerConnections[channelSwitchLegControllerConnections.Count - 1] as ChannelSwitchLegControllerModelView).AutoIndex + 1), SlotNumber);
                    }
                    if (newBlankSwitchLegControllerMV != null)
                    {
                        channelSwitchLegControllerConnections.Add(newBlankSwitchLegControllerMV);
                    }
                }
            }
        }

        private void RemoveBlankRowIfAny()
        {
            // Removes only a trailing unassigned row; assigned rows are never removed here.
            if (channelSwitchLegControllerConnections.Count > 0 && channelSwitchLegControllerConnections[channelSwitchLegControllerConnections.Count - 1].AssignedSwitchLeg == null)
            {
                channelSwitchLegControllerConnections.RemoveAt(channelSwitchLegControllerConnections.Count - 1);
            }
        }

        /// <summary>
        /// Recounts without touching rows, for channel changes that keep the assignment.
        /// </summary>
        private void UpdateAssignedChannelCount()
        {
            uint assignedChannelCount = 0;

            foreach (SwitchLegControllerModelView swlc in SWLCList)
            {
                if (swlc.AssignedSwitchLeg != null)
                    assignedChannelCount = assignedChannelCount + (swlc as ChannelSwitchLegControllerModelView).AssignedChannelCount;
            }
            this.assignedChannelCount = assignedChannelCount;
        }

        private void SwitchLegController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AssignedSwitchLeg")
            {
                // A switch-leg change can add or drop rows, so the list is rebuilt and renumbered.
                CreateOutputSwitchlegConnections();
                OnPropertyChanged("AssignedChannelCount");
            }
        }

        private void ChannelSwitchLegController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "AChannel" || e.PropertyName == "BChannel" || e.PropertyName == "CChannel")
            {
                // Channel changes alter only the count, which can still show or hide the blank
                // row.
                UpdateAssignedChannelCount();
                ReevaluateVisibilityOfBlankRowInChannelSwitchLegControllerCollection();
                OnPropertyChanged("AssignedChannelCount");
            }
        }

        public override object Data { get; protected set; }

        /// <summary>
        /// Initialize the input output option type 
        /// </summary>
        protected override void InitializeInputOutputOptions()
        {
        }

        private void SetMaximumNumberOfChannelsSupportedByDMX()
        {
            // The configured maximum depends on the product type and the project's 512-loads flag.
            MaximumChannels = GulliverConfiguration.Instance.ProductType.GetNumberOfMaximumChannelsAllowedPerDMX(ProjectModelView.GetInstance.Is512LoadsOnDMXFeatureEnabled);
        }
    }
}
