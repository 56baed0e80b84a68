/*
 * Static helpers for the design and programming screens, all working against the current Project
 * from Project.Fetch() and the ProjectModelView singleton. They check hub-to-node capacity and
 * per-link device room, and resolve DMX channel clashes between switch-leg controllers. They ask
 * the user to confirm shared-scene and programming edits, and record the answers as project
 * preferences or UI events. When adding a device fails with a link-capacity
 * PreValidationException, AddDeviceToNextProcessor retries the same delegate and may add a new
 * processor enclosure before a last retry. The rest opens guides and files, logs usage events,
 * restarts the app and checks the Windows role of the current user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using FeatureFlags = Belridor.Gulliver.FeatureFlagServiceProvider;
using ProcessorDiscoverer = Belridor.Gulliver.Infrastructure.ProcessorInformation.ProcessorDiscoverer;

namespace Belridor.Gulliver.QuantumResi.Common
{
    [BelridorLogging]
    static partial class QuantumResiUtilities
    {                     
        #region Private Fields

        /// <summary>
        /// Guide addresses, chosen by product type or guide type in NetworkingGuideLink,
        /// QSInterfaceTroubleShootingGuideLink and GetTapeLightGuideLink, or opened directly by
        /// OpenWarmDimCurveGuide.
        /// </summary>
        private const string HomeworksNetworkingGuide = "https://assets.vendor.example/a/documents/048760.pdf";
        private const string AthenaNetworkingGuide = "https://vendor.example/athenaitguide";
        private const string HomeworksQSTroubleshootingGuide = "https://assets.vendor.example/a/documents/043612.pdf";
        private const string AthenaQSTroubleshootingGuide = "https://www.vendor.example/LegacyPanelInterfaceforAthena";
        private const string TapeLightAssistantTroubleshootingGuide = "https://vendor.example/tapelightassist";
        private const string TapeLightInstallationGuide = "assets.vendor.example/a/documents/043611.pdf";
        private const string TapeLightAssistantKnowledgeArticle = "vendor.example/tapelightassistantknowledgearticle";
        private const string WarmDimCurveGuide = @"https://support.vendor.example/us/en/product/homeworks/article/intelligent-lighting/Warm-Dimming";

        /// <summary>
        /// Relative to GulliverCoreConfiguration.Instance.ApplicationFolderPath; OpenFseGuide joins
        /// the two and checks that the file exists before launching it.
        /// </summary>
        internal static readonly string FseGuideRelativePath = Path.Combine("Diagnostics", "NetworkDiagnostics", "FSE Guide.pdf");

        #endregion

        #region Properties

        /// <summary>
        /// Resolved once, when the class is first used, and shared by every method that formats a
        /// localized message.
        /// </summary>
        private static IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Looked up through ServiceLocator on every access rather than cached, so each publish
        /// uses whatever messenger is registered at that moment.
        /// </summary>
        static IUIEventMessenger EventMessenger
        {
            get
            {
                return ServiceLocator.Instance.GetEventMessenger();
            }         
        }
        /// <summary>
        /// Also looked up on each access, like EventMessenger; all confirmation, error and
        /// information dialogs in this class go through it.
        /// </summary>
        static IMessageDialogService MessageDialogService
        {
            get
            {
                return ServiceLocator.Instance.GetMessageDialogService();
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Utility function to check for the conditions required to allow multiple instances of application to run, 
        /// which in turn is based on user and application's license
        /// </summary>
        /// <returns>True if all checks pass, false otherwise</returns>
        internal static bool IsMultipleInstancesSupported()
        {
            //Access Control
            return Infrastructure.myBelridorService.UserManager.Instance.IsUserAuthorizedForProduct() && Singleton<ProductTypeController>.Instance.AvailableProductTypes.Contains(ProductType.QuantumPremium);
        }

        /// <summary>
        /// Counts processes whose name matches the entry assembly's file name without its
        /// extension; the current process is one of them, so a count above one means at least one
        /// other instance with that name is running.
        /// </summary>
        internal static bool IsMultipleInstancesOfAppIsRunning()
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location)).Count()>1;
        }
        

        /// <summary>
        /// After a controller's switch leg is removed, shifts the sort order of the controllers
        /// that follow it. Work only happens when the enclosure's selected accessor is a
        /// DMXChannelSwitchLegAccessor.
        /// </summary>
        internal static void UpdateCustomSortOrderOfChannelSwitchLegController(ChannelSwitchLegControllerModelView switchLegController)
        {
            DMXChannelSwitchLegAccessor selectedSwitchLegAccessor = (switchLegController.ParentModelView.ParentModelView as EnclosureModelView).SelectedAccessor as DMXChannelSwitchLegAccessor;
            // AutoIndex is used as the first list position to renumber, so controllers before the
            // removed one keep their order.
            int assignedSwitchLegsIndex = switchLegController.AutoIndex;
            
            if(selectedSwitchLegAccessor != null)
            {
                // Each controller from that position to the end that still has a switch leg gets
                // CustomSortOrder minus one, and unassigned ones get 0. For example, orders 3, 4,
                // 5 with all legs assigned become 2, 3, 4.
                for (int i = assignedSwitchLegsIndex; i < selectedSwitchLegAccessor.ChannelSwitchLegController.Count; i++ )
                {
                    (selectedSwitchLegAccessor.ChannelSwitchLegController[i] as ChannelSwitchLegControllerModelView).CustomSortOrder =
                    (selectedSwitchLegAccessor.ChannelSwitchLegController[i].AssignedSwitchLeg != null) ? (--(selectedSwitchLegAccessor.ChannelSwitchLegController[i] as ChannelSwitchLegControllerModelView).CustomSortOrder) : 0;
                }
            }
        }
        /// <summary>
        /// Counts the devices on a placed graphical object that pass IsViveDevice and either
        /// support LinkType.ViveLink or have at least one sensor entry. Enclosures also skip
        /// IsETPHub devices, a sensor counts as one, and any other object type gives 0.
        /// </summary>
        private static int GetViveDeviceCount(GraphicalDomainObjectBase device)
        {
            int count = 0 ;
            if (device is GraphicalEnclosure)
            {
                count = (device as GraphicalEnclosure).AssociatedDomainObject.ObservableEnclosureDevices.
                Count(dev => !dev.ModelInfo.IsETPHub() &&
                dev.ModelInfo.IsViveDevice() &&
                (dev.ModelInfo.IsCompatibleWithLinkType(LinkType.ViveLink) || dev.ModelInfo.SensorInfoList.Any()));
            }
            else if (device is GraphicalControlStation)
            {
                count = (device as GraphicalControlStation).AssociatedDomainObject.ObservableControlStationDevices
                    .Count(dev => dev.ModelInfo.IsViveDevice() && (dev.ModelInfo.IsCompatibleWithLinkType(LinkType.ViveLink) || dev.ModelInfo.SensorInfoList.Any()));
            }
            else if (device is GraphicalSensor && (device as GraphicalSensor).AssociatedDomainObject.ModelInfo.IsViveDevice())
            {
                count++;
            }
            return count;
        }

        /// <summary>
        /// If Oblania Hubs are present, ensures the correct ratio of Oblania hubs to Oblania
        /// nodes by calculating based on the ratio of the Oblania hub's links.
        /// </summary>
        /// <param name="canNodeExistWithoutHub">
        ///     If this is true, nodes can exist without hubs. If false, a oblania
        ///     hub must exist for nodes to exist.
        /// </param>
        internal static bool IsSufficientOblaniaHubsAndNodesPresent(
            bool canNodeExistWithoutHub = true
        )
        {
            // Starts as true and changes only through the two checks below; the second check can
            // bring it back to true.
            bool result = true;

            // Maximum devices per MyRoomOblaniaLink link; it is the divisor in the hub-count test
            // below.
            uint linkCapacity = ModelInfoController.GetController()
                .GetLinkInfo(LinkType.MyRoomOblaniaLink)
                .MaximumNumberOfDevices;

            Project projObj = Project.Fetch();

            // Hub and node totals come from every device template's CountInProject, so they cover
            // all uses of a template across floors, not only the current area.
            int numberOfOblaniaHubs = projObj.ObservableDeviceTemplates
                .Where(dt => dt.ModelInfo.IsOblaniaHub())
                .Sum(
                    dt => (int)dt.TemplateUsersCountOnFloors.CountInProject
                );

            int totalOblaniaNodesRequiringHubs = projObj.ObservableDeviceTemplates
                .Where(dt => dt.ModelInfo.IsOblaniaNode())
                .Sum(
                    dt => (int)dt.TemplateUsersCountOnFloors.CountInProject
                );

            // Oblania LInear nodes
            totalOblaniaNodesRequiringHubs += projObj.GetFixtures()
                .Where(
                    fixture =>
                        fixture.LoadType.IsOblaniaLinearOrSmartLamp() &&
                            fixture.FixtureControllerModelInfo != null
                )
                .Sum(f => f.ObservableAssociatedFixtureAssignments.Count);

            // Decimal division keeps the fraction. With 2 hubs, 250 nodes and a capacity of 100,
            // 250/100 is 2.5 and 2 < 2.5 fails; integer division would give 2 and pass.
            if (numberOfOblaniaHubs < (decimal)totalOblaniaNodesRequiringHubs / (decimal)linkCapacity)
            {
                result = false;
            }

            // With no hubs at all, the default canNodeExistWithoutHub lets nodes stand alone, so
            // the shortage found above is overridden.
            if (canNodeExistWithoutHub && numberOfOblaniaHubs == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Same ratio test as IsSufficientOblaniaHubsAndNodesPresent, but for ClearConnectTypeXLink,
        /// and it returns the counts so the caller can use them in a message. There is no exception
        /// for a project without hubs here.
        /// </summary>
        internal static HubsAndDevicesCountResult IsSufficientCCXHubsAndNodesPresent()
        {
            var hubsAndDevicesCountResult = new HubsAndDevicesCountResult { result = true };

            LinkInfo linkInfo = ModelInfoController.GetController()
                .GetLinkInfo(LinkType.ClearConnectTypeXLink);

            hubsAndDevicesCountResult.DeviceLimitPerLink = (int)linkInfo.MaximumNumberOfDevices;

            Project projObj = Project.Fetch();

            // Hubs are counted through GetAssociatedTemplateUsers instead of CountInProject.
            hubsAndDevicesCountResult.TotalHubCount = projObj.ObservableDeviceTemplates
                .Where(dt => dt.ModelInfo.IsClearConnectTypeXHub())
                .Sum(
                    dt => dt.GetAssociatedTemplateUsers().Count
                );

            // Devices are every smart lamp under the root area plus every user of a template
            // marked IsClearConnectTypeXDevice.
            hubsAndDevicesCountResult.TotalDevicesCount = projObj.GetRootArea().GetAllSmartLamps().Count;

            hubsAndDevicesCountResult.TotalDevicesCount += projObj.ObservableDeviceTemplates
                .Where(dt => dt.ModelInfo.IsClearConnectTypeXDevice()).Sum(dt => dt.GetAssociatedTemplateUsers().Count);

            // Fails when the hubs can't cover the devices at the per-link limit: for example, 1
            // hub, 150 devices and a limit of 100 gives 1 < 1.5, so result is false.
            if (hubsAndDevicesCountResult.TotalHubCount < (decimal)hubsAndDevicesCountResult.TotalDevicesCount / (decimal)hubsAndDevicesCountResult.DeviceLimitPerLink)
            {
                hubsAndDevicesCountResult.result = false;
            }
            return hubsAndDevicesCountResult;
        }

        #region SwitchLeg Channel Number Conflicts.

        /// <summary>
        /// Gets conflicing SLC names for channel.
        /// </summary>
        /// <param name="channelSWLCMV">The channel SWLCMV.</param>
        /// <param name="newChannelValue">The new channel value.</param>
        internal static string GetConflictingSwitchLegNamesForChannelValue(ChannelSwitchLegControllerModelView channelSWLCMV, ushort? newChannelValue)
        {
            // Returns a localized message for the first other controller on the same device whose
            // channel clashes with the proposed one, or an empty string when nothing clashes.
            // newChannelValue must have a value, because .Value is read with no check.
            EnclosureDeviceModelView deviceModelView = (EnclosureDeviceModelView)channelSWLCMV.ParentModelView;
            Dictionary<ushort, Char> channelTable = new Dictionary<ushort, char>();
            string conflictingChannelSwitchLeg = String.Empty;  
            // Maps each channel the edited controller would take to its letter, which goes into
            // the message.
            channelTable.Add(newChannelValue.Value, 'A');
            // A TEM44TCChannel switch leg takes three channels in a row: a new value of 10 claims
            // 10 (A), 11 (B) and 12 (C). The ushort casts wrap, so 65535 gives 65535, 0 and 1.
            if(channelSWLCMV.AssignedSwitchLeg != null && channelSWLCMV.AssignedSwitchLeg.ControlType == ControlType.TEM44TCChannel)
            {
                channelTable.Add((ushort)(newChannelValue.Value + 1), 'B');
                channelTable.Add((ushort)(newChannelValue.Value + 2) , 'C');
            }           
            // The controller being edited is skipped. For each other controller, A is checked
            // before B and B before C, and the loop stops at the first clash, so only one conflict
            // is ever reported.
            foreach (ChannelSwitchLegControllerModelView cSWLC in deviceModelView.SwitchLegControllerModelViewCollection.OfType<ChannelSwitchLegControllerModelView>())
            {
                if (!cSWLC.Equals(channelSWLCMV))
                {
                    if (cSWLC.AChannel != null && channelTable.Keys.Any(d => d == cSWLC.AChannel.Value))
                    {
                        // The message shows the clashing channel number and the letter that the
                        // channel would have on the edited controller.
                        conflictingChannelSwitchLeg = languageManager.GetString(I18NStringKey.Default_3462_107783, cSWLC.AChannel.Value, channelTable[cSWLC.AChannel.Value]);
                        break;
                    }
                    else if (cSWLC.BChannel != null && channelTable.Keys.Any(d => d == cSWLC.BChannel.Value))
                    {
                        conflictingChannelSwitchLeg = languageManager.GetString(I18NStringKey.Default_3462_107783, cSWLC.BChannel.Value, channelTable[cSWLC.BChannel.Value]);
                        break;
                    }
                    else if (cSWLC.CChannel != null && channelTable.Keys.Any(d => d == cSWLC.CChannel.Value))
                    {
                        conflictingChannelSwitchLeg = languageManager.GetString(I18NStringKey.Default_3462_107783, cSWLC.CChannel.Value, channelTable[cSWLC.CChannel.Value]);
                        break;
                    }
                }               
            }
            return conflictingChannelSwitchLeg;
        }

        /// <summary>
        /// Updates the old channels of the channel.
        /// </summary>
        /// <param name="channelSWLCMV">The channel SWLCMV.</param>
        /// <param name="oldChannelValue">The old channel value.</param>
        /// <param name="newChannelValue">The new channel value.</param>
        internal static void UpdateOldChannelValueWithNewChannelValue(ChannelSwitchLegControllerModelView channelSWLCMV, ushort? oldChannelValue, ushort? newChannelValue)
        {
            // Channel update applied after the user accepts a clash. Like
            // GetConflictingSwitchLegNamesForChannelValue, it builds the set of channels the
            // edited controller will take, from newChannelValue alone; oldChannelValue is not
            // read.
            EnclosureDeviceModelView deviceModelView = (EnclosureDeviceModelView)channelSWLCMV.ParentModelView;
            List<ushort> switchLegChannels = new List<ushort>();
            // Same set as the conflict check: one channel, or three in a row for TEM44TCChannel.
            switchLegChannels.Add(newChannelValue.Value);
            if (channelSWLCMV.AssignedSwitchLeg != null && channelSWLCMV.AssignedSwitchLeg.ControlType == ControlType.TEM44TCChannel)
            {
                switchLegChannels.Add((ushort)(newChannelValue.Value + 1));
                switchLegChannels.Add((ushort)(newChannelValue.Value + 2));
            }           
            // Materialized with ToList before the loop, because the loop sets channel properties
            // on the controllers it visits.
            List<ChannelSwitchLegControllerModelView> slcList = deviceModelView.SwitchLegControllerModelViewCollection.OfType<ChannelSwitchLegControllerModelView>().ToList();

            foreach (ChannelSwitchLegControllerModelView cSWLC in slcList)
            {
                if (!cSWLC.Equals(channelSWLCMV))
                {
                    if (cSWLC.AChannel != null && switchLegChannels.Contains(cSWLC.AChannel.Value))
                    {
                        cSWLC.AChannel = null;
                    }
                    else if (cSWLC.BChannel != null && switchLegChannels.Contains(cSWLC.BChannel.Value))
                    {
                        cSWLC.AChannel = null;
                    }                       
                    else if(cSWLC.CChannel != null && switchLegChannels.Contains(cSWLC.CChannel.Value))
                    {
                        cSWLC.AChannel = null;
                    }
                }
            }
            // The new value is assigned last, after the other controllers have been walked, so the
            // edited controller is never compared against its own new channel.
            channelSWLCMV.AChannel = newChannelValue;
        }

        #endregion SwitchLegChannelNumberConflicts.

        /// <summary>
        /// Thin pass-through to UtilityFunctions.StartProcessWithURL; errorMessage is handed on
        /// unchanged.
        /// </summary>
        internal static void StartProcessWithURL(string url, string errorMessage = null)
        {
            UtilityFunctions.StartProcessWithURL(url, errorMessage);
        }

        /// <summary>
        /// Picks one of two support addresses: ProductType.QuantumResi gets its own, and every other
        /// product type shares the second. The optional prefix makes the result usable as a mailto
        /// link.
        /// </summary>
        internal static string GetSupportEmailAddress(bool includeMailtoPrefix = false)
        {
            string emailAddress = GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi ? "hwsupport@vendor.example" : "systemsupport@vendor.example";

            return !includeMailtoPrefix ? emailAddress : "mailto:" + emailAddress;
        }

        /// <summary>
        /// Checks local Nics as per : GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications
        ///	without regards to network availability.
        ///	If the Nic is disabled or just not physically connected then no communication will be established.
        ///	Calling this function will reset the associated Nic to that defined by :
        ///	GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications
        /// </summary>
        /// <returns>void</returns>
        internal static void ResetUDPSender()
        {
            // The address is captured before the re-check so that a change made by
            // CheckConfigIPAddressForProcessorCommunications can be detected.
            IPAddress currentIPAddress = GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications;
            // Automatic NIC selection is requested only for projects that aren't myRoom and when
            // the user hasn't chosen the local address by hand.
            ProcessorDiscoverer.CheckConfigIPAddressForProcessorCommunications(!ProjectModelView.GetInstance.IsmyRoomProject() && !GulliverConfiguration.Instance.IsLocalNicIPAddressSelectionManual);
            // Communication is reset only when the configured address actually changed, so an
            // unchanged NIC keeps its current connection.
            if (!currentIPAddress.Equals(GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications))
            {
                ModelViews.CommunicationHelper.ResetCommunication();
            }

        }

        /// <summary>
        /// Id Preset is shared then return the corresponding ouput values  otherwise output will be PresetModified value.
        /// So for Global object and non-SS Preset are means to performing default Operation.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <param name="selectedPresetModelView"></param>
        /// <param name="selectedPresetContainerModelView"></param>
        /// <param name="isSharedSceneSupported"></param>
        internal static PresetEditingActionType GetEditingSharedPresetUserAction(AssignableObjectModelViewBase assignableObjectModelView, PresetModelView selectedPresetModelView, PresetContainerModelView selectedPresetContainerModelView, AssignmentCommandGroup assignmentCommandGroup, AssignableObjectTypeHandlerBase assignableObjectTypeHandler, AssignObjectType selectedAssignObjectType, bool isSharedSceneSupported)
        {
            // Returned when shared scenes are supported but the user declines the edit in
            // DoesSharedSceneAllowsEditing.
            var sharedPresetEditingCancelledAction = PresetEditingActionType.SharedPresetEditingCancelledAction;

            if (selectedPresetModelView == null || !selectedPresetModelView.IsShared)
            {
                //If selectedPresetModelView is null,
                //since we are doing this in all save operations we need to be able to handle all general cases
                return (PresetEditingActionType.NotSharedPresetModified);
            }
            if (isSharedSceneSupported) //SS Not suppoted return default enum .
            {
                // For an area, whether the edit adds a new preset assignment depends on the chosen
                // collection: if the area has no active descendants of that kind, the shared
                // preset gets a new assignment without asking the user.
                if (assignableObjectModelView is AreaModelView)
                {
                    AreaModelView areaModelView = assignableObjectModelView as AreaModelView;
                    switch (selectedAssignObjectType)
                    {

                        case AssignObjectType.LightingZonesCollection:
                            // The lighting-zone case also requires that the area itself has no
                            // associated preset assignment yet.
                            if ((0 == areaModelView.DescendantActiveLeafAreaCount) && (assignableObjectModelView.AssociatedPresetAssignmentModelView == null))
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveLightingZonesCollection:
                            if (0 == areaModelView.DescendantActiveZoneObjectCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveReceptacleZonesCollection:
                            if (0 == areaModelView.DescendantActiveReceptacleZoneObjectCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveShadeLoadZonesCollection:
                            if (0 == areaModelView.DescendantActiveContactClosuresZoneObjectCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveShadeGroupsCollection:
                            if (0 == areaModelView.DescendantActiveShadeGroupCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveFanLoadZonesCollection:
                            if (0 == areaModelView.DescendantActiveFanLoadZoneObjectCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveHvacLoadZonesCollection:
                            if (0 == areaModelView.DescendantActiveHvacZoneObjectCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveMotorLoadZonesCollection:
                            if (0 == areaModelView.DescendantActiveMotorLoadZoneObjectCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveControlDevicesCollection:
                            if (0 == areaModelView.DescendantActiveControlDeviceCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        case AssignObjectType.ActiveSpaceDivisionZonesCollection:
                            if (0 == areaModelView.DescendantActivePartitionWallCount)
                            {
                                return PresetEditingActionType.SharedPresetAddPresetAssignment;
                            }
                            else
                            {
                                break;
                            }
                        // Any other collection type drops through to the confirmation dialog
                        // below.
                        default:
                            break;
                    }
                }
                else if (!assignableObjectTypeHandler.IsPresetAssignmentAssociatedWithAssignableObject(assignableObjectModelView, assignmentCommandGroup))
                {
                    return PresetEditingActionType.SharedPresetAddPresetAssignment;
                }

                // Only reached when an assignment already exists. A true answer means the user
                // kept the edit or detached the container from the shared preset.
                if (DoesSharedSceneAllowsEditing(selectedPresetModelView, selectedAssignObjectType, selectedPresetContainerModelView))
                {
                    sharedPresetEditingCancelledAction = PresetEditingActionType.SharedPresetModifyParameterValue;
                }
            }
            else {
                // Shared scenes aren't supported, so the edit is handled as a plain preset change
                // even though the preset is marked shared.
                sharedPresetEditingCancelledAction = PresetEditingActionType.PresetModified;
            }

            return sharedPresetEditingCancelledAction;
        }

        /// <summary>
        /// Shows a three-button warning and returns false only when the user picks the third
        /// button. With no container the dialog is skipped and editing is allowed.
        /// </summary>
        internal static bool DoesSharedSceneAllowsEditing(PresetModelView presetModelView, AssignObjectType assignObjectType, PresetContainerModelView presetContainerModelView)
        {
            bool isEditingAllowed = true;

            if (presetContainerModelView != null)
            {
                TriStateDialogResult result = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(VisualIdManager.GetManager().GetString(I18NStringKey.Default_21205_29817),
                    languageManager.GetString(I18NStringKey.Default_734_12755),
                    languageManager.GetString(I18NStringKey.Default_363_12753),
                    languageManager.GetString(I18NStringKey.Default_310_12754),
                    languageManager.GetString(I18NStringKey.Default1_37704_46),
                    CustomDialogIcons.Warning);
                switch (result)
                {
                    case TriStateDialogResult.Button1:
                        {
                            // First button: moves the programming screen to DefineSharedScene,
                            // selects this preset in both the SharedScene and DefineSharedScenes
                            // contexts, and then selects the assign-object type. The method still
                            // returns true.
                            UIEventArgs<ProgramAction> programmingEventArgs = new UIEventArgs<ProgramAction>(UIContext.Programming, ProgramAction.DefineSharedScene);
                            EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
                                programmingEventArgs);

                            UICommunicationEventArgs commEventArgs = new UICommunicationEventArgs(
                                 QuantumResiUIContext.SharedScene,
                                 QuantumResiUICommunicationType.SelectSharedScene, presetModelView);

                            EventMessenger.PublishUICommunicationEvent(commEventArgs);

                            commEventArgs = new UICommunicationEventArgs(
                                QuantumResiUIContext.DefineSharedScenes,
                                QuantumResiUICommunicationType.SelectSharedScene, presetModelView);

                            EventMessenger.PublishUICommunicationEvent(commEventArgs);

                            UIEventArgs e = new UIEventArgs(QuantumResiUIContext.SharedScene, assignObjectType);
                            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(e);
                        }
                        break;
                    case TriStateDialogResult.Button2:
                        {
                            // Second button: detaches the container from the shared preset by
                            // clearing its Preset, then allows the edit on the now separate
                            // container.
                            presetContainerModelView.Preset = null;
                        }
                        break;
                    case TriStateDialogResult.Button3:
                        isEditingAllowed = false;
                        break;
                    default:
                        break;
                }
            }
            return isEditingAllowed;
        }

        /// <summary>
        /// Gets the unclaimed pegasus devices.
        /// </summary>
        /// <returns></returns>
        internal static List<IBleapActivatableObject> GetUnclaimedPegasusDevices()
        {
            // Get all lofts in project
            var lofts = Project.Fetch().GetRootArea().GetAllLeafAreas();

            // Unclaimed smart lamps from every leaf area are always included.
            var pegasusDevices = lofts
                .SelectMany(area => area.GetSmartLamps().OfType<IBleapActivatableObject>()) // Get smart lamps in each loft
                .Where(x => x.SerialNumberState == SerialNumberState.Unknown).ToList();

            // Control-station devices are added only when unclaimed and attached to a
            // BleapLinkNode, so devices without such a node are left out.
            pegasusDevices.AddRange(lofts.SelectMany(area => area.GetAllControlStationDevices().OfType<IBleapActivatableObject>().Where(x => x.SerialNumberState == SerialNumberState.Unknown && x.BleapLinkNode != null)).ToList());

            return pegasusDevices;
        }
        
        /// <summary>
        /// Returns true when the operation may go on. The warning is shown only while the project
        /// allows ELCDs (a null preference counts as allowed) and the project-level warning
        /// preference is still false.
        /// </summary>
        internal static bool ShowWarningForEmergencyPowPakLoadConnectionIfBypassSelected()
        {
            Project projectDomainObject = Project.Fetch();
            var result = true;

            if ((!projectDomainObject.AreELCDsAllowedInProjectPreference.HasValue || projectDomainObject.AreELCDsAllowedInProjectPreference.Value) 
                && !(bool)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.ShowWarningForRedPowPakLoadConnection, (PreferenceTypes)PreferenceTypes.Project))
            {
                // Only the second button counts as acceptance; any other answer returns false and
                // leaves the preference unchanged, so the warning appears again next time.
                result = ServiceLocator.Instance.GetMessageDialogService().ShowAlternateDualStateMessageBox(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_3462_34899),
                     BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_3521_18617),
                                     BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_9922_13976), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_9187_30523), false, 530) == DualStateDialogResult.Button2;

                if (result)
                {
                    // Acceptance is stored as a project preference and saved at once, so later
                    // calls skip the dialog and return true.
                    PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.ShowWarningForRedPowPakLoadConnection, PreferenceTypes.Project, true);
                    PreferenceManager.Instance.SaveProjectPreferences();
                }
            }

            return result;
        }

        internal static void ShowWarningOnFirstEmergencyPowPakStamping(ModelInfo modelInfo)
        {
            Project projectDomainObject = Project.Fetch();

            // Asks while the ELCD preference is null or true. Choosing the second button stores
            // false, which stops further prompts; any other answer stores true, so the question
            // comes back the next time such a device is stamped.
            if (modelInfo.IsEmergencyPowPakDevice() && (!projectDomainObject.AreELCDsAllowedInProjectPreference.HasValue || projectDomainObject.AreELCDsAllowedInProjectPreference.Value))
            {
                projectDomainObject.AreELCDsAllowedInProjectPreference = !(ServiceLocator.Instance.GetMessageDialogService().ShowAlternateDualStateMessageBox(
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_3462_34898,
                    modelInfo.BelridorModelNumberBase),
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_11843_34905),
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_3462_34885), BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_3462_34886),
                    true, 530) == DualStateDialogResult.Button2);
            }
        }

        /// <param name="filePath">file path to launch</param>
        /// <param name="checkIfFileExists">indicates whether to check for the existence of a file before attempting to launch, if this is false
        /// then file existence will not be checked, and failed process starting will be handled</param>
        internal static void LaunchSelectedFile(string filePath, bool checkIfFileExists)
        {
            // When checkIfFileExists is false, a missing file surfaces as a Win32Exception from
            // Process.Start and is handled in the catch below.
            if (!checkIfFileExists || File.Exists(filePath))
            {
                try
                {
                    // UseShellExecute must be true so Windows opens the file with its associated
                    // application; Process.Start on .NET defaults it to false.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo
                    {
                        FileName = filePath,
                        UseShellExecute = true
                    };
                    Process.Start(processStartInfo);
                }
                catch (Win32Exception ex)
                {
                    Log.LogError(ex);
                    MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Default_9193_15612), null, false);
                }
            }
            else
            {
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.Default_3462_7657), null,
                    false);
            }
        }
        
        /// <summary>
        /// Popup up PhaseControlHelperView dialog and set AutoAssignPhaseControl based on user selection
        /// </summary>
        /// <param name="modelInfo"> Model Info </param>
        public static void SetPhaseControl(ModelInfo modelInfo, Object obj)
        {
            // The model info and the caller's object travel in the event so the phase-control
            // selector can act on them.
            var tmp = new UICommunicationEventArgs(UIContext.Design,
                UICommunicationType.OpenPhaseControlSelector, modelInfo, obj);

             // The dialog is prepared before the event is published, so it exists by the time
             // listeners open it from the event.
             ServiceLocator.Instance.GetDialogService().PrepareDialog("PhaseControlHelperView");
             EventMessenger.PublishUICommunicationEvent(tmp);
        }
        /// <summary>
        /// Gets the networking guide link.
        /// </summary>
        /// <returns>The networking guide link.</returns>
        internal static string NetworkingGuideLink()
        {
            // Null means the product has no networking guide, including ProductType.Quantum;
            // callers must handle it. PremierLighting and AthenaLighting share one link.
            string url;
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.Quantum:
                    url = null;
                    break;
                case ProductType.QuantumResi:
                    url = HomeworksNetworkingGuide;
                    break;
                case ProductType.PremierLighting:
                case ProductType.AthenaLighting:
                    url = AthenaNetworkingGuide;
                    break;
                default:
                    url = null;
                    break;
            }

            return url;
        }
        /// <summary>
        /// Gets the troubleshooting guide link for QS interface.
        /// </summary>
        /// <returns>The troubleshooting guide link.</returns>
        internal static string QSInterfaceTroubleShootingGuideLink()
        {
            // Only two product types have a troubleshooting guide; every other type gets null.
            string url;
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.QuantumResi:
                    url = HomeworksQSTroubleshootingGuide;
                    break;
                case ProductType.AthenaLighting:
                    url = AthenaQSTroubleshootingGuide;
                    break;
                default:
                    url = null;
                    break;
            }

            return url;
        }
        /// <summary>
        /// Opens the tape light guide link.
        /// </summary>
        /// <param name="guideType">Type of the guide.</param>
        internal static void OpenTapeLightGuideLink(GuideType guideType)
        {
            StartProcessWithURL(GetTapeLightGuideLink(guideType));
        }
        /// <summary>
        /// Gets the tape light guide link.
        /// </summary>
        /// <param name="guideType">Type of the guide.</param>
        /// <returns>Tape light guide link.</returns>
        internal static string GetTapeLightGuideLink(GuideType guideType)
        {
            // Unknown guide types fall back to the knowledge article, so this method never returns
            // null.
            string GuideLink;
            switch (guideType)
            {
                case GuideType.Troubleshooting:
                    GuideLink = TapeLightAssistantTroubleshootingGuide;
                    break;
                case GuideType.Installation:
                    GuideLink = TapeLightInstallationGuide;
                    break;
                case GuideType.Knowledge:
                    GuideLink = TapeLightAssistantKnowledgeArticle;
                    break;
                default:
                    GuideLink = TapeLightAssistantKnowledgeArticle;
                    break;
            }

            return GuideLink;
        }

        internal static void OpenFseGuide()
        {
            // Passing true means a missing installed guide shows a message instead of trying to
            // launch.
            LaunchSelectedFile(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPath, FseGuideRelativePath),true);
        }

        internal static void OpenWarmDimCurveGuide()
        {
            // The usage event is recorded before the browser is asked to open the page.
            DaldeVoUtilities.LogAppCenterEvent("Warm Dim Curves | About Warm Dim Curves Link Clicked");
            StartProcessWithURL(WarmDimCurveGuide);
        }
        internal static bool IsWarmDimCurveGuideLinkShown()
        {
            // Short-circuits when no project is open, so the feature-flag lookup runs only against
            // a loaded project location.
            return Project.Fetch() != null && ProductInfoHelper.IsFeatureFlagEnabledForProjectLocation(FeatureFlags.FeatureFlagType.FW_CSEL_473_WarmDimPresetWindow);
        }
        /// <summary>
        /// True only for devices that support loads of the same voltage and whose new interface
        /// list holds more PowerBooster entries than the old one. Only the first FamilyCategoryInfo
        /// of each entry is checked.
        /// </summary>
        internal static bool IsPHPMCountIncreased(AssignedInterfaceChangedEventArgs e)
        {
            bool IsNewPowerBoostAssigned = false;
            if (e.Device.SupportsLoadsOfSameVoltage())
            {
                int oldPhpmCount = e.OldPowerBoosterList.Count(x => x.FamilyCategoryInfoList[0] != null && x.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.PowerBooster);
                int newPhpmCount = e.NewPowerBoosterList.Count(x => x.FamilyCategoryInfoList[0] != null && x.FamilyCategoryInfoList[0].FamilyCategoryType == FamilyCategoryType.PowerBooster);
                if (newPhpmCount > oldPhpmCount)
                {
                    IsNewPowerBoostAssigned = true;
                }
            }
            return IsNewPowerBoostAssigned;
        }
        #endregion Internal Methods

        /// <summary>
        /// Creates or overwrites the file and writes each log on its own line; a null sequence
        /// leaves an empty file. Failures are logged and then rethrown to the caller.
        /// </summary>
        public static void GenerateLogFile(string targetLogFilePath, IEnumerable<string> logs) {
            try
            {
                using (StreamWriter file = new StreamWriter(targetLogFilePath))
                {
                    logs?.ForEach(log =>
                    {
                        file.WriteLine(log.ToString());
                    });
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Exception occured while generating log file");
                throw;
            }
        }
        /// <summary>
        /// Logger for this static class, read through BelridorLogging&lt;LogT&gt; each time it is
        /// used.
        /// </summary>
        private static ILogger<LogT> Log { get { return BelridorLogging<LogT>.Log; } }
        private class LogT { }
        
        /// <summary>
        /// Returns true only when the user agreed and a new processor enclosure was added, so the
        /// caller may retry. At the processor limit it returns false without a dialog, and other
        /// error codes or products show the error text.
        /// </summary>
        public static bool HandleCannotAutoAssignDeviceOnLinkPreValidationException(PreValidationException ex)
        {
            var result = false;

            // Both the processor limit and the processor count come from the first processor
            // system only.
            var maxProcessorLimit = Project.Fetch().AllProcessorSystems.First().MaximumProcessorsAllowed;

            var processorS = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection;

            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported()
                && (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAutoAssignDeviceOnLink
                || ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PreAddValidationFailed)
                )
            {
                if (processorS.Count < maxProcessorLimit)
                {
                    string defaultAreaName = processorS?.FirstOrDefault()?.AreaModelView?.Name ?? string.Empty;

                    var alertMessage = ex.Message + "\n" + VisualIdManager.GetManager().GetString(I18NStringKey.NewProcessorWillBeAddedToAnotherArea, defaultAreaName);

                    var dialogResult = MessageDialogService.ShowDualStateMessageBox(alertMessage, languageManager.GetString(I18NStringKey.Default_3378_8285),
                        languageManager.GetString(I18NStringKey.Default_5564_35473), languageManager.GetString(I18NStringKey.Default_9922_13976),
                        CustomDialogIcons.Warning, false);

                    // Removed whatever the user answers, before the answer is checked.
                    Infrastructure.GuiFramework.ClipboardContext.Instance.CopyPasteExceptions.Remove(BusinessRulesErrorCodeEnum.PreAddValidationFailed);

                    // Any answer except the second button adds the processor.
                    if (dialogResult != DualStateDialogResult.Button2)
                    {
                        Processor processorAssignedForLatestLink = Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor;

                        //this option of model info is added to show first processor of new area is exothermic and wall mount processor of other areas are green
                        var proccessorEnclosureModelInfo = ModelInfo.Fetch(((processorAssignedForLatestLink.BelridorParent as Enclosure).ModelInfo).Id);

                        Area recentProcessorParentArea = ((processorAssignedForLatestLink.BelridorParent as Enclosure)?.BelridorParent) as Area;

                        Enclosure enclosure = recentProcessorParentArea.AddNewEnclosure(proccessorEnclosureModelInfo);

                        // Only enclosures that already have a default graphical object are drawn
                        // on that area's default floor plan.
                        if (enclosure.DefaultAssignedGraphicalObject != null)
                        {
                            global::Belridor.Gulliver.FloorPlan.FloorPlanRenderer.Instance.AddGraphicalItemsOnCanvas(recentProcessorParentArea.DefaultParentFloor, new List<GraphicalObjectBase> { enclosure.DefaultAssignedGraphicalObject });
                        }
                        
                        // Announces the new processor so views that show link assignments can
                        // refresh.
                        RaiseProcessorLinkUpdateEvent();
                        result = true;
                    }
                }
            }
            else {
                MessageDialogService.ShowError(ex.Message);
            }

            return result;
        }

        public static void RaiseProcessorLinkUpdateEvent() {
            var tmp = new UICommunicationEventArgs(QuantumResiUICommunicationType.ProcessorLinkUpdated);

             EventMessenger.PublishUICommunicationEvent(tmp);
        }

        /// <summary>
        /// Throws a PreValidationException with CannotAutoAssignDeviceOnLink when the auto-assigned
        /// processor's compatible link can't hold the requested shades, then applies the
        /// system-wide device limit. Nothing is checked for products without auto-assignment.
        /// </summary>
        public static void ValidateLinkAvailabilityForShades(AreaModelView areaModelView, int numberOfLinksRequired, ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            var processors = ProjectModelView.GetInstance.ProcessorSystemsCollection.SelectMany(ps => ps.ProcessorModelViewCollection);

            var objArea = areaModelView.Area;

            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported()) {
                var modelInfo = ModelInfoController.GetController().GetShadeModelInfo(shadeType, shadeCommunicationType);

                // Only link nodes the shade doesn't own are used, which gives the link types it
                // can join as a device.
                var compatibleLinkTypes = modelInfo.LinkNodeInfoList.Where(ln => !ln.IsLinkOwner).SelectMany(ln => ln.LinkInfoList).Select(lni=> lni.LinkType).Distinct();

                var autoAssignedProcessor = ModelViewCache.GetModelView<ProcessorModelView>(Project.Fetch().AutoLinkAssigmentManager.GetAutoAssignedProcessor(objArea,
                               ObjectType.BelridorObject, modelInfo, numberOfLinksRequired));

                // The first link node on the chosen processor whose type matches is the one
                // checked.
                var autoAssignedProcessorLinkNode = autoAssignedProcessor.LinkNodeModelViewCollection.FirstOrDefault(linkNode => compatibleLinkTypes.Contains(linkNode.LinkType));

                // Shades already on the link are taken off the used count, so they don't reduce
                // the room left for shades.
                int numberOfEmptyDeviceSpotOnLink = autoAssignedProcessorLinkNode.LinkAssignedTo.NumberOfDifferentTypesOfDevicesDictionary.ContainsKey(DeviceTypesForActivationSummary.Shades) ? autoAssignedProcessorLinkNode.LinkAssignedTo.NumberOfDifferentTypesOfDevicesDictionary[DeviceTypesForActivationSummary.Shades] : 0;

                // Room left is the link maximum minus four, minus the devices already on it that
                // aren't shades. For example, maximum 100, 60 devices of which 10 are shades: 96 −
                // 50 = 46, so asking for 50 throws.
                if (numberOfLinksRequired > ((autoAssignedProcessorLinkNode.LinkAssignedTo.MaximumNumberOfDevices - 4) - (autoAssignedProcessorLinkNode.DevicesOnLinkCount - numberOfEmptyDeviceSpotOnLink)))
                {
                    // Below the processor limit, the message carries the reduced link limit. At
                    // the limit a different message is used, because no new processor can be
                    // offered.
                    if (processors.Count() < Project.GetMaximumProcessorsAllowedForRadioRa3())
                    {
                        throw new PreValidationException(I18NStringKey.Default_21611_15842, BusinessRulesErrorCodeEnum.CannotAutoAssignDeviceOnLink, (autoAssignedProcessorLinkNode.LinkAssignedTo.MaximumNumberOfDevices - 4));
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.Default_3462_34306, BusinessRulesErrorCodeEnum.CannotAutoAssignDeviceOnLink);
                    }
                }

                new MaxDeviceSupportedInProjectValidator().ValidateSystemLevelDeviceLimit(compatibleLinkTypes, numberOfLinksRequired);
            }
        }

        public static void LogNLOShowAppCenterEvent(NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView, ControlType shadeGroupControlType)
        {
            // Builds "Name:value" pairs for the three lift levels, and adds the three tilt levels
            // only when the show supports tilt.
            string nloLiftAttributes = $"{nameof(NaturalLightOptimizerShowModelView.PrivacyLiftLevel)}:{naturalLightOptimizerShowModelView.PrivacyLiftLevel}, " +
                $"{nameof(NaturalLightOptimizerShowModelView.FadefighterLiftLevel)}:{naturalLightOptimizerShowModelView.FadefighterLiftLevel}, " +
                $"{nameof(NaturalLightOptimizerShowModelView.ViewLiftLevel)}:{naturalLightOptimizerShowModelView.ViewLiftLevel}";

            if (naturalLightOptimizerShowModelView.NLOShowSupportsTilt)
            {
                nloLiftAttributes += $", {nameof(NaturalLightOptimizerShowModelView.PrivacyTiltLevel)}:{naturalLightOptimizerShowModelView.PrivacyTiltLevel}, " +
                    $"{nameof(NaturalLightOptimizerShowModelView.FadefighterTiltLevel)}:{naturalLightOptimizerShowModelView.FadefighterTiltLevel}, " +
                    $"{nameof(NaturalLightOptimizerShowModelView.ViewTiltLevel)}:{naturalLightOptimizerShowModelView.ViewTiltLevel}";
            }

            // One property whose key names the control type and shade kind, and whose value is the
            // level list.
            Dictionary<string, string> nloProperties = new Dictionary<string, string>
            {
                {
                    GetControlTypeForAppCenter(shadeGroupControlType), nloLiftAttributes
                }
            };
            DaldeVoUtilities.LogAppCenterEvent("Shade Group Programmed with NLO Show", nloProperties);
        }
        /// <summary>
        /// Formats "ControlType | kind", for example "Column | LiftAndTiltSupportShadeGroup".
        /// Control types not listed give an empty kind after the separator.
        /// </summary>
        private static string GetControlTypeForAppCenter(ControlType shadeGroupControlType)
        {
            string shadeType = string.Empty;
            switch (shadeGroupControlType)
            {
                case ControlType.Differential:
                case ControlType.Column:
                    shadeType = "LiftAndTiltSupportShadeGroup";
                    break;
                case ControlType.CSL:
                    shadeType = "LiftOnlySupportShadeGroup";
                    break;
                case ControlType.TiltOnlyMotorizedShade:
                    shadeType = "TiltOnlySupportShadeGroup";
                    break;
            }

            return $"{shadeGroupControlType} | {shadeType}";
        }

        /// <summary>
        /// Same as the generic version, but the delegate's return value is dropped.
        /// </summary>
        public static void AddDeviceToNextProcessor(Delegate method, params object[] args)
        {
            AddDeviceToNextProcessor<object>(method, args);
        }

        /// <summary>
        /// Runs the add delegate. Link-capacity failures go to AddDeviceToNextProcessorInternal,
        /// other PreValidationExceptions are shown as errors, and other inner exceptions are logged
        /// and swallowed; in every failure case default(T) is returned unless a retry succeeds.
        /// </summary>
        public static T AddDeviceToNextProcessor<T>(Delegate method, params object[] args)
        {
            T result = default(T);
            try
            {
                // DynamicInvoke wraps any exception thrown by the delegate in
                // TargetInvocationException, which is why the inner exception is examined below.
                result = (T)method.DynamicInvoke(args);
            }
            catch (TargetInvocationException tie)
            {
                var exc = tie.InnerException as PreValidationException;
                if (exc != null)
                {
                    if (exc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAutoAssignDeviceOnLink
                           || exc.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.PreAddValidationFailed)
                    {
                        result = AddDeviceToNextProcessorInternal<T>(exc, method, args);
                    }
                    else
                    {
                        MessageDialogService.ShowError(exc.Message);
                    }
                }
                else {
                    Log.LogError(tie.InnerException);
                }
            }
            return result;
        }

        /// <summary>
        /// Retries the unchanged delegate once per processor other than the last used one. It stops
        /// at the first success or at any error other than CannotAutoAssignDeviceOnLink, then
        /// offers to add a processor if a link-capacity error remains.
        /// </summary>
        private static T AddDeviceToNextProcessorInternal<T>(PreValidationException preValidationExcep, Delegate method, params object[] args)
        {
            T result = default(T);

            // Where is deferred, so LastUsedProcessor is read again for each processor as the
            // foreach advances.
            var validProcessors = ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.
                                                    Where(pmv => pmv.Processor.Id != Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor.Id);

            // Seeded with the original exception, so with no other processors to try, the
            // add-processor offer below still happens.
            var tempExcep = preValidationExcep;
            foreach (var processor in validProcessors)
            {
                try
                {
                    // Cleared before each try; a successful call leaves it null, so the
                    // add-processor step below is skipped.
                    tempExcep = null;
                    validProcessors = validProcessors.Where(proc => proc != processor);
                    result = (T)method.DynamicInvoke(args);
                    break;
                }
                catch (TargetInvocationException tie)
                {
                    // An inner exception that isn't a PreValidationException leaves this null,
                    // which breaks the loop with no further handling.
                    tempExcep = tie.InnerException as PreValidationException;
                    if (tempExcep != null &&
                        tempExcep.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.CannotAutoAssignDeviceOnLink)
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
            };

            // Reached with a non-null exception when every processor ran out of link room or
            // another PreValidationException stopped the loop. A final retry happens only if the
            // handler added a new processor.
            if (tempExcep != null && HandleCannotAutoAssignDeviceOnLinkPreValidationException(tempExcep))
            {
                try
                {
                    result = (T)method.DynamicInvoke(args);
                }
                catch (TargetInvocationException tie)
                {
                    tempExcep = tie.InnerException as PreValidationException;
                    if (tempExcep != null)
                    {
                        MessageDialogService.ShowError(tempExcep.Message);
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Always shows the activation warning when the parent load is activated, whether or not
        /// the fixture has a controller model.
        /// </summary>
        public static bool CanChangeLampType(FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            return CanChangeLampType(fixtureAssignmentModelView, true);
        }

        /// <summary>
        /// Shows the activation warning only when the fixture has no controller model and the
        /// parent load is activated.
        /// </summary>
        public static bool CanChangeLampTypeForNonFixtureControllerLoad(FixtureAssignmentModelView fixtureAssignmentModelView)
        {
            return CanChangeLampType(fixtureAssignmentModelView, false);
        }

        /// <summary>
        /// Order of prompts: activation warning first, then the delete-programming confirmation.
        /// The &amp;&amp; skips the second prompt once the first is declined.
        /// </summary>
        private static bool CanChangeLampType(FixtureAssignmentModelView fixtureAssignmentModelView, bool skipFixtureControllerCheck)
        {
            bool result = true;
            if ((skipFixtureControllerCheck || fixtureAssignmentModelView.AssignedFixtureModelView.FixtureControllerModelInfo == null) && fixtureAssignmentModelView.IsParentLoadActivated)
            {
                result = MessageDialogService.ShowContinueCancel(VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.FixtureActivationModifiedCaption), null, CustomDialogProminentButton.Second, CustomDialogIcons.Warning) == CustomDialogResults.Continue;
            }
            
            result = result && DevicePropertiesChangeHandler.DoesUserConfirmToDeleteProgramming(fixtureAssignmentModelView.ParentModelView);

            return result;
        }

        internal static bool IsAdminUser()
        {
            // Role checks use the current process token; under UAC, an administrator running
            // without elevation tests false for Administrator.
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        internal static bool IsGuestUser()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);

            return principal.IsInRole(WindowsBuiltInRole.Guest);
        }

        /// <summary>
        /// Only starts a new copy of the current executable and doesn't close the running one; the
        /// caller must shut it down.
        /// </summary>
        internal static void RestartApplication(bool runAsAdmin = false)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName);
            startInfo.UseShellExecute = true;

            // The "runas" verb needs UseShellExecute set to true and asks Windows to elevate the
            // new process.
            if (runAsAdmin)
                startInfo.Verb = "runas";

            // A refused elevation prompt or launch error is logged and otherwise ignored.
            try
            {
                Process.Start(startInfo);
            }
            catch (System.Exception ex)
            {
                Log.LogError(ex);
            }
        }

        /// <summary>
        /// Display version string taken from Project.GetGUIVersion.
        /// </summary>
        internal static string GetAppDisplayVersion() => Project.GetGUIVersion().ToString();

        internal static string GetAppDisplayName() => VisualIdManager.GetManager().GetString(I18NStringKey.Default_35431_14014);

        /// <summary>
        /// The product name also depends on the application's current MyRoomXCTemplateType.
        /// </summary>
        internal static string GetProductName(ProductType productType) => Infrastructure.myBelridorService.ProductStringManager.GetProductName(productType, ApplicationViewModel.Instance.MyRoomXCTemplateType);

        /// <summary>
        /// Buckets a duration for reporting: 100 ms steps below 1 s, 1 s steps up to 15 s, then 18
        /// s, 20 s, 30 s, 1 min and 2 min. Bounds are strict, so exactly 1000 ms gives "&lt; 2s".
        /// </summary>
        internal static  string ConvertTimeIntoTimeRange(this double timeTakenInMs)
        {
            string timeRange;

            // Negative values land in "< 100ms". NaN fails every comparison and gives "> 2min", as
            // does 120000 ms or more.
            if (timeTakenInMs < 100.0)
                timeRange = "< 100ms";
            else if (timeTakenInMs < 200.0)
                timeRange = "< 200ms";
            else if (timeTakenInMs < 300.0)
                timeRange = "< 300ms";
            else if (timeTakenInMs < 400.0)
                timeRange = "< 400ms";
            else if (timeTakenInMs < 500.0)
                timeRange = "< 500ms";
            else if (timeTakenInMs < 600.0)
                timeRange = "< 600ms";
            else if (timeTakenInMs < 700.0)
                timeRange = "< 700ms";
            else if (timeTakenInMs < 800.0)
                timeRange = "< 800ms";
            else if (timeTakenInMs < 900.0)
                timeRange = "< 900ms";
            else if (timeTakenInMs < 1000.0)
                timeRange = "< 1s";
            else if (timeTakenInMs < 2000.0)
                timeRange = "< 2s";
            else if (timeTakenInMs < 3000.0)
                timeRange = "< 3s";
            else if (timeTakenInMs < 4000.0)
                timeRange = "< 4s";
            else if (timeTakenInMs < 5000.0)
                timeRange = "< 5s";
            else if (timeTakenInMs < 6000.0)
                timeRange = "< 6s";
            else if (timeTakenInMs < 7000.0)
                timeRange = "< 7s";
            else if (timeTakenInMs < 8000.0)
                timeRange = "< 8s";
            else if (timeTakenInMs < 9000.0)
                timeRange = "< 9s";
            else if (timeTakenInMs < 10000.0)
                timeRange = "< 10s";
            else if (timeTakenInMs < 11000.0)
                timeRange = "< 11s";
            else if (timeTakenInMs < 12000.0)
                timeRange = "< 12s";
            else if (timeTakenInMs < 13000.0)
                timeRange = "< 13s";
            else if (timeTakenInMs < 14000.0)
                timeRange = "< 14s";
            else if (timeTakenInMs < 15000.0)
                timeRange = "< 15s";
            else if (timeTakenInMs < 18000.0)
                timeRange = "< 18s";
            else if (timeTakenInMs < 20000.0)
                timeRange = "< 20s";
            else if (timeTakenInMs < 30000.0)
                timeRange = "< 30s";
            else if (timeTakenInMs < 60000.0)
                timeRange = "< 1min";
            else if (timeTakenInMs < 120000.0)
                timeRange = "< 2min";
            else
                timeRange = "> 2min";

            return timeRange;
        }

        /// <summary>
        /// Empty when not running as a Windows package; otherwise the package type's string value.
        /// </summary>
        public static string GetChannelNameForMSIXPackages()
        {
            if (CoreInfrastructureUtilities.IsRunningAsWindowsPackage)
                return BelridorEnum.GetValueString(CurrentPackageInfo.Instance.PackageType, true);
            else
                return string.Empty;
        }

        #region Internal Methods

        /// <summary>
        /// Tells the caller whether assigning this sensor to the device would delete the area's
        /// occupancy programming, together with the message to show. It returns (false, empty)
        /// unless the product supports rollback, both arguments exist and the device class matches.
        /// </summary>
        internal static (bool, string) CanAreaOccupancyProgrammingDeletedOnAssignment(
            ControlStationDeviceModelView device,
            OccupancySensorModelView occupancySensor
        )
        {
            (bool, string) result = new(false, string.Empty);

            // The device class must equal exactly ProcessorBaseDevice | ControlStationDevice; a
            // device with any extra flag doesn't match.
            if (GulliverConfiguration.Instance.ProductType.IsRollbackFeatureSupported() &&
                occupancySensor != null &&
                device != null &&
                device.DeviceClassType == (DeviceClassTypes.ProcessorBaseDevice | DeviceClassTypes.ControlStationDevice))
            {
                AreaModelView assignedArea = occupancySensor.AreaModelView;
                string message = languageManager.GetString(I18NStringKey.Default_9211_37751, assignedArea.FullPathWithoutRootArea);

                // True only when this is the area's single participating occupancy sensor and the
                // occupancy group has preset assignments. The message is filled in even when the
                // flag is false.
                result = new(
                    assignedArea.OccupancySensorParticipatingInAreaOccupancyCount == 1 &&
                        assignedArea.OccupancyGroupModelView.AssociatedPresetAssignments.Count != 0,
                    message
                );
            }

            return result;
        }

        /// <summary>
        /// Domain-object overload: converts both objects to their model views and applies the same
        /// rules.
        /// </summary>
        internal static (bool, string) CanAreaOccupancyProgrammingDeletedOnAssignment(ControlStationDevice device, OccupancySensor occupancySensor) =>
             CanAreaOccupancyProgrammingDeletedOnAssignment(ModelViewCache.GetModelView<ControlStationDeviceModelView>(device),
                ModelViewCache.GetModelView<OccupancySensorModelView>(occupancySensor)
            );


        /// <summary>
        /// Returns true with a message naming the sensor when a device whose class equals
        /// ControlDevice | ControlStationDevice is paired with a sensor that has daylighting
        /// regions; otherwise (false, empty).
        /// </summary>
        internal static (bool, string) CanDaylightProgrammingDeletedOnAssignment(
            ControlStationDeviceModelView device,
            SensorModelView sensor
        )
        {
            string message = string.Empty;
            bool result = false;

            if (sensor != null &&
                device != null &&
                device.DeviceClassType == (DeviceClassTypes.ControlDevice | DeviceClassTypes.ControlStationDevice) &&
                sensor.AssignedDaylightingRegionsModelViewCollection.Count > 0)
            {
                message = languageManager.GetString(I18NStringKey.Default_3462_37762, sensor.FullPathWithoutRootArea);
                result = true;
            }

            return (result, message);
        }

        /// <summary>
        /// Domain-object overload of the daylight check; it converts both objects to their model
        /// views first.
        /// </summary>
        internal static (bool, string) CanDaylightProgrammingDeletedOnAssignment(ControlStationDevice device, Sensor sensor) =>
            CanDaylightProgrammingDeletedOnAssignment(ModelViewCache.GetModelView<ControlStationDeviceModelView>(device),
                ModelViewCache.GetModelView<SensorModelView>(sensor)
            );

        #endregion Internal Methods
    }
    /// <summary>
    /// Result of IsSufficientCCXHubsAndNodesPresent: result is false when TotalHubCount is below
    /// TotalDevicesCount divided by DeviceLimitPerLink.
    /// </summary>
    public class HubsAndDevicesCountResult
    {
        public bool result { get; set; }
        public int TotalHubCount { get; set; }
        public int TotalDevicesCount { get; set; }
        public int DeviceLimitPerLink { get; set; }
    }
}
