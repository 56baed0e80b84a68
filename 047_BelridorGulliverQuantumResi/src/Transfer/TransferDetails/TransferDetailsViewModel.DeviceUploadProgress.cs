//----------------------------------System Includes-----------------------------
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
//----------------------------------All Project Includes----------------------

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using UploadStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.UploadStatus;
using FirmwareUpdateStatus = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent.FirmwareUpdateStatus;
using EventType = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    /// <summary>
    /// This class handles the task of transferring of project to processor
    /// </summary>
    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        #region Delegates

        #endregion Delegates

        #region Private Mothods

        /// <summary>
        /// Asks the user whether to cancel the transfer; it may be called from any thread, because
        /// it moves itself onto the dispatcher thread before showing the dialog.
        /// </summary>
        private void ShowRemoteTransferDialogueMessage()
        {
            // Compares managed thread ids to detect a caller that is not on the dispatcher thread;
            // showing a WPF dialog from another thread would fail.
            if (Dispatcher.Thread.ManagedThreadId != System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                // Invoke is synchronous, so the calling thread waits while the dialog runs on the
                // UI thread, and the return that follows keeps the dialog from being shown a
                // second time.
                Dispatcher.Invoke(new NoParameterDelegate(ShowRemoteTransferDialogueMessage));
                return;
            }

            I18NStringKey textMessage;
            // Only the QuantumResidential product type gets the Quantum question text; every other
            // product type falls back to the Athena wording.
            if (GulliverConfiguration.Instance.ProductType == Infrastructure.Configuration.ProductType.QuantumResidential)
                textMessage = I18NStringKey.TRANSFER_QUANTUM_QUESTION_ON_REMOTE;
            else
                textMessage = I18NStringKey.TRANSFER_ATHENA_QUESTION_ON_REMOTE;

            // Only a Yes result cancels the transfer; No, or closing the dialog, leaves the
            // transfer running with no further action here.
            if (MessageDialogService.ShowYesNo(ViewModelBase.languageManager.GetString(textMessage), CustomDialogIcons.Question, ViewModelBase.languageManager.GetString(I18NStringKey.BUTTON_YES), true) == CustomDialogResults.Yes)
            {
                // If user clicks Yes then cancel transfer process
                this.CancelTransfer();
            }
        }
        /// <summary>
        /// Get smart lamp if object id is info
        /// </summary>
        /// <param name="objectId">The object ID.</param>
        /// <returns></returns>
        private static SmartLampModelView GetSmartLampModelView(uint? objectId)
        {
            // Stays null when objectId is null, or when the cache entry is missing or is not a
            // SmartLampModelView, because the "as" cast yields null for those; callers test for
            // null before use.
            SmartLampModelView smartLampModelView = null;
            // If objectId has a value then look up the smartlampmodelview
            if (objectId != null)
            {
                // Get the smartlampmodelview from cache
                smartLampModelView = ModelViewCache.GetModelView(objectId.Value, typeof(SmartLampModelView)) as SmartLampModelView;
            }

            // Returns the possibly null lookup result.
            return smartLampModelView;
        }

        /// <summary>
        /// Processes the failure update.
        /// </summary>
        /// <param name="argument">The upload status argument.</param>
        private void ProcessFailureUpdate(UpdateDeviceArguments argument)
        {
            // Each branch below overwrites this text before logging it, so no text carries over
            // from one message to the next.
            string activityText = string.Empty;

            // Takes lockObject, the same lock that ProcessStartedUpdate and the
            // disconnected/unaddressed branch of UpdateDeviceUploadProgress use, so failure
            // messages and counters from concurrent events are not interleaved.
            lock (/* lock */this.lockObject)
            {
                // Check any ModelView exists with that id
                var deviceModelView = argument.DomainObjectId.GetDeviceModelViewBase();

                // If DeviceModelView exists
                if (deviceModelView != null)
                {
                    // If Upload type is Component
                    if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Component)
                    {
                        // Get the model view of component
                        var switchleg = deviceModelView.GetSwitchLegControllerFromDeviceLookupTable(argument.ComponentNumber.Value);

                        // If switch leg or its assigned switch leg is null
                        if (switchleg == null || switchleg.AssignedSwitchLeg == null)
                        {
                            // Then make activity text with device name
                            activityText = deviceModelView.GetFullPathWithoutRootArea() + textUpdateOfComponentFailed + "," + argument.ComponentNumber.Value;
                        }
                        else
                        {
                            // Make activity text with circuit name
                            activityText = switchleg.AssignedSwitchLeg.GetFullPathWithoutRootArea() + textUpdateOfComponentFailed;
                        }

                        // Log activity
                        this.LogComponentFailureActivity(activityText);
                        // A component failure logs exactly one message and leaves early; the
                        // return also releases the lock, so none of the upload-type checks below
                        // run for component events.
                        return;
                    }
                    // If Upload type is Preset
                    if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Preset)
                    {
                        // Get the failed preset count
                        uint failedPresetCount = DeviceComponentMap.GetFailedPresetCountForDevice(argument.DomainObjectId.Value);

                        // If failed preset count is not zero
                        if (failedPresetCount != 0)
                        {
                            // Make preset failure activity text
                            activityText = deviceModelView.GetFullPathWithoutRootArea() + textDevicePresetFailed + failedPresetCount;

                            // Log activity
                            this.LogComponentFailureActivity(activityText);
                        }
                        // Activity log update for the failure during pegasus link mode upload
                        activityText = deviceModelView.GetFullPathWithoutRootArea() + SeperatorString + textUpdateOfDeviceFailed; 
                        // A device with a Pegasus link node gets the localized Pegasus suffix
                        // appended to the whole-device failure message, marking that the failure
                        // happened during a Pegasus link mode upload.
                        if (deviceModelView.PegasusLinkNode != null)
                        {
                            // The suffix is joined with a single space, giving "path, separator,
                            // device failed text, space, suffix".
                            activityText = activityText + " " + GUILanguageManager.GetString(I18NStringKey.TRANSFER_PEG_SUFFIX, null);
                        }
                        // For a preset event up to two messages are logged: the failed preset
                        // count, only when it is non-zero, then the whole-device failure. For
                        // example, 3 failed presets gives "path + preset failed text + 3" followed
                        // by the device failure line.
                        this.LogComponentFailureActivity(activityText);
                    }
                    // If Upload type is Compressed Database
                    else if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.CompressedDatabase)
                    {
                        // Then make activity for compressed database text
                        activityText = deviceModelView.GetFullPathWithoutRootArea() + SeperatorString + textCompressedDatabaseFailed;

                        // Log activity
                        this.LogComponentFailureActivity(activityText);
                    }
                    // If Upload type is Preset Device
                    else if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.PresetDevice)
                    {
                        // Then make activity for preset device text
                        activityText = deviceModelView.GetFullPathWithoutRootArea() + SeperatorString + textPresetTransferFailed;

                        // Log activity
                        this.LogComponentFailureActivity(activityText);
                    }
                    // If Upload type is Filter table
                    else if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.FilterTable)
                    {
                        // Then make activity for filter table text
                        activityText = deviceModelView.GetFullPathWithoutRootArea() + SeperatorString + textFilterTableFailed;

                        // Log activity
                        this.LogComponentFailureActivity(activityText);
                    }
                }
                else
                {
                    // Get the Link model view with object id
                    var link = ModelViewCache.GetModelView(argument.DomainObjectId.Value, typeof(LinkModelView)) as LinkModelView;

                    // If model view is not null
                    if (link != null && argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Link)
                    {
                        // If any failed link chunk is found
                        if (DeviceComponentMap.GetFailedFilterTableChunksForLink(argument.DomainObjectId.Value) != 0)
                        {
                            // Make failure for linktext
                            activityText = link.GetFullPathWithoutRootArea() + textFilterTableFailed;

                            // Log activity
                            this.LogComponentFailureActivity(activityText);
                        }
                        // Make link complete failure text
                        activityText = string.Empty;
                        // A link that has an owner link node is prefixed with that owner device's
                        // path and ">>", so the message shows which device the link belongs to.
                        if (link.OwnerLinkNode != null)
                        {
                            // An owner node is assumed to have a DeviceModelView here; its path is
                            // used only as the leading part of the message.
                            activityText = link.OwnerLinkNode.DeviceModelView.GetFullPathWithoutRootArea() + ">>";
                        }
                        // Builds "prefix, link path, >>, localized link type, link failed text".
                        // With an owner device D and link L this reads D>>L>> followed by the link
                        // type name and the failure text; without an owner the D>> part is empty.
                        activityText = string.Format("{0}{1}>>{2}{3}", activityText, link.GetFullPathWithoutRootArea(), BelridorEnum.GetValueString(link.LinkType, typeof(I18NInformationAttribute), null), textLinkFailed);

                        // Log activity
                        this.LogComponentFailureActivity(activityText);
                    }
                    else
                    {
                        // Get the smartlampmodelview with object ID
                        SmartLampModelView smartLampModelView = GetSmartLampModelView(argument.DomainObjectId.Value);

                        // If model view is not null
                        if (smartLampModelView != null)
                        {
                            // If upload type is Component
                            if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Component)
                            {
                                // Make activity and log complete failure
                                activityText = smartLampModelView.GetFullPathWithoutRootArea() + textUpdateOfComponentFailed;
                                // Smart lamp component failures log only the lamp path and failure
                                // text, without the component number that the device branch adds.
                                this.LogComponentFailureActivity(activityText);
                            }
                            // If Upload type is preset
                            else if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Preset)
                            {
                                // Get the number of presets failed
                                uint failedPresetCount = DeviceComponentMap.GetFailedPresetCountForDevice(argument.DomainObjectId.Value);
                                // If the number of presets failed is not zero
                                if (failedPresetCount != 0)
                                {
                                    // Make preset text activity
                                    activityText = smartLampModelView.GetFullPathWithoutRootArea() + textDevicePresetFailed + failedPresetCount;

                                    // Log activity
                                    this.LogComponentFailureActivity(activityText);
                                }
                                // Activity log update for the failure during pegasus link mode upload
                                activityText = smartLampModelView.GetFullPathWithoutRootArea() + SeperatorString + textUpdateOfDeviceFailed + " " + GUILanguageManager.GetString(I18NStringKey.TRANSFER_PEG_SUFFIX,null);
                                // Smart lamp preset failures always get the Pegasus suffix, which
                                // matches UpdateDeviceUploadProgress treating every smart lamp as
                                // being in Pegasus mode.
                                this.LogComponentFailureActivity(activityText);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Processes the started update.
        /// </summary>
        /// <param name="argument">The upload status argument.</param>
        private void ProcessStartedUpdate(UpdateDeviceArguments argument)
        {
            // Stays empty unless one of the two supported upload types below matches; other upload
            // types log nothing.
            string activityText = string.Empty;
            // Shares lockObject with the failure handling so that start messages and failure
            // messages for the same transfer are logged one at a time.
            lock (/* lock */this.lockObject)
            {
                // Filled with the path of the device without its root area only when the model
                // view lookup succeeds.
                string deviceModelViewText = string.Empty;

                // Get the device based on passed ID
                var deviceModelView = argument.DomainObjectId.GetDomainObjectModelViewBase();

                // If device is found
                if (deviceModelView != null)
                {
                    // The path is resolved once and reused by both message branches below.
                    deviceModelViewText = deviceModelView.GetFullPathWithoutRootArea();
                }
                else
                {
                    // Unknown objects are dropped silently: no message is logged and no counter
                    // changes.
                    return;
                }

                #region Device update

                // If Upload type is Preset
                if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Preset)
                {
                    // Make preset activity text
                    activityText = deviceModelViewText + SeperatorString + textDeviceUpdateStarted;
                    // Start messages are logged as succeeded at 100 so that they appear as
                    // completed entries in the activity list.
                    LogMajorActivity(activityText, 100, ActivityTaskStatus.Succeeded);
                }
                else if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.CompressedDatabase)
                {
                    // Make compressed database update activity text
                    activityText = deviceModelViewText + SeperatorString + textCompressedDatabaseStarted + argument.ComponentNumber.ToString() + "%"; ;
                    // Logged the same way as the preset start message, as a succeeded entry at
                    // 100.
                    LogMajorActivity(activityText, 100, ActivityTaskStatus.Succeeded);
                }

                #endregion Device update
            }
        }

        /// <summary>
        /// Handles the DeviceUploadProgressEvent .
        /// </summary>
        /// <param name="e">Uploas Progress Event Argument</param>
        /// <param name="isStartDeviceUploadProgressRequired">Start device upload progress flag.</param>
        internal void UpdateDeviceUploadProgress(UpdateDeviceUploadProgressEventArgs e, bool isStartDeviceUploadProgressRequired)
        {
            // If device is partially upgraded then ignore that device for transfer and continue to transfer
            // all other devices of project
            SetTaskStatusOnLastMessages(ActivityTaskStatus.Succeeded);
            // Get the process upload results
            var uploadResults = e.GetUploadResults;
            // Resetting the counter to avoid invalid count in summary message
            componentsCompleted = 0;

            // Process the upload results
            foreach (UpdateDeviceArguments argument in uploadResults)
            {
                // Runs for every result before the status switch, so even Start results that are
                // skipped below still update the failed-devices list.
                this.UpdateFailedDevicesList(argument);
                // Based on the upload status
                switch (argument.UploadStatus)
                {
                    // If upload status is process start
                    case UploadStatus.Started:
                        {
                            // If start device uplod progress is not required then continue
                            if (!isStartDeviceUploadProgressRequired)
                            {
                                // Inside the foreach, continue skips straight to the next upload
                                // result and ignores this Start event.
                                continue;
                            }

                            // Start events are turned into activity messages only when the caller
                            // asks for them.
                            this.ProcessStartedUpdate(argument);
                            break;
                        }
                    // If upload status is Success or any other status
                    case UploadStatus.Success:
                    // Success and any status not listed here share one path: they refresh the
                    // progress bar and produce no activity message of their own.
                    default:
                        {
                            this.UpdateTransferStatus(argument);
                            break;
                        }
                    // A preset transfer failure logs its messages through ProcessFailureUpdate and
                    // adds to the component error count, but not to TransferErrorCount.
                    case UploadStatus.PstFailure:
                        {
                            this.ProcessFailureUpdate(argument);
                            // ComponentToTransferErrorCount is incremented once per failure
                            // result, so two failed results in the same batch add 2.
                            ComponentToTransferErrorCount = ComponentToTransferErrorCount + 1;
                            continue;
                        }
                    // If upload status is Device disconnected
                    case UploadStatus.Disconnected:
                    // If upload status is device unaddrressed
                    case UploadStatus.Unaddressed:
                    // If uplod status is RF device malfunction found
                    case UploadStatus.RefDeviceMalfuntionFound:
                        {
                            // If the upload status is RF device malfuction and MyRoom transfer flag is off
                            if (argument.UploadStatus == UploadStatus.RefDeviceMalfuntionFound && !DomainUtilityFunctions.IsMyRoomTransferEnabled)
                            {
                                // Update transfer status
                                this.UpdateTransferStatus(argument);
                                // With MyRoom transfer off, an RF malfunction is handled like a
                                // plain progress update and produces no warning.
                                continue;
                            }

                            // Lock the upload status
                            lock (/* lock */this.lockObject)
                            {
                                // Init some variables
                                string activityText = string.Empty;
                                // Unknown is only a starting value; it is always replaced before
                                // logging, because a message is logged only when one of the three
                                // statuses sets it.
                                ActivityTaskStatus activityStatus = ActivityTaskStatus.Unknown;
                                string deviceModelViewText = string.Empty;
                                // Both lookups are skipped when DomainObjectId is null, which
                                // leaves the text empty so that nothing is logged.
                                DeviceModelViewBase deviceModelView = null;
                                SmartLampModelView smartLampModelView = null;
                                bool isNodeInPegasusMode = false;
                                // If argument has valid domain object
                                if (argument.DomainObjectId != null)
                                {
                                    // Get device model view and smart lamp model view
                                    deviceModelView = argument.DomainObjectId.GetDeviceModelViewBase();
                                    // Both lookups are made, but a device that supports activation
                                    // wins; the smart lamp is used only when there is no such
                                    // device.
                                    smartLampModelView = GetSmartLampModelView(argument.DomainObjectId.Value);
                                }

                                // Based on the domain object variables
                                if (deviceModelView != null && deviceModelView.IsActivationSupported)
                                {
                                    // Devices that do not support activation fall through to the
                                    // smart lamp check, and if that is null too, no message is
                                    // logged.
                                    deviceModelViewText = deviceModelView.GetFullPathWithoutRootArea();
                                    // The Pegasus flag controls whether the disconnected message
                                    // gets the Pegasus suffix.
                                    isNodeInPegasusMode = (deviceModelView.PegasusLinkNode != null);
                                }
                                else if (smartLampModelView != null)
                                {
                                    deviceModelViewText = smartLampModelView.GetFullPathWithoutRootArea();
                                    // A smart lamp is always treated as being in Pegasus mode.
                                    isNodeInPegasusMode = true;
                                }

                                // An empty path means the object was not recognized, so the event
                                // is dropped without a message or any counter change.
                                if (!string.IsNullOrEmpty(deviceModelViewText))
                                {
                                    // If upload status is device disconnected
                                    if (argument.UploadStatus == UploadStatus.Disconnected)
                                    {
                                        // With the device make disconnected activity text
                                        activityText = deviceModelViewText + SeperatorString + textDeviceDisconnected;

                                        if (isNodeInPegasusMode)
                                        {
                                            // Appends the localized SPACE string, a literal space
                                            // and the Pegasus suffix to the disconnected text.
                                            activityText = activityText + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SPACE, null) + " " + GUILanguageManager.GetString(I18NStringKey.TRANSFER_PEG_SUFFIX, null);
                                        }   
                                        // And have the status as error
                                        activityStatus = ActivityTaskStatus.Failed;
                                        // Only a disconnected device counts as a transfer error;
                                        // an unaddressed device and an RF malfunction are logged
                                        // as warnings and do not raise TransferErrorCount.
                                        this.TransferErrorCount++;
                                        this.ComponentToTransferErrorCount++;
                                        // This counter grows for both disconnected and unaddressed
                                        // devices, so one of each gives 2.
                                        this.disconnectedOrUnAddressedDevicesCount++;
                                    }
                                        // If device is unaddressed
                                    else if (argument.UploadStatus == UploadStatus.Unaddressed)
                                    {
                                        // Make unaddressed  activity text
                                        activityText = deviceModelViewText + SeperatorString + textDeviceUnaddressed;
                                        // And have the status as warning
                                        activityStatus = ActivityTaskStatus.Warning;
                                        // Unaddressed devices increase only the
                                        // disconnected-or-unaddressed count and none of the error
                                        // counters.
                                        this.disconnectedOrUnAddressedDevicesCount++;
                                    }
                                    else if (argument.UploadStatus == UploadStatus.RefDeviceMalfuntionFound)
                                    {
                                        // The localized RF malfunction string is formatted in the
                                        // current UI culture with the device path and separator as
                                        // its single argument.
                                        activityText = ViewModelBase.languageManager.GetString(I18NStringKey.TRANSFER_RF_MALFUNCTION_FOUND, I18NManager.CurrentUICulture, new object[] { deviceModelViewText + SeperatorString });
                                        // And have the status as warning and not Failed
                                        activityStatus = ActivityTaskStatus.Warning;
                                    }
                                    // Log major activity
                                    LogMajorActivity(activityText, 100, activityStatus);
                                }
                            }

                            // After the locked block, control leaves the switch and moves on to
                            // the next result.
                            break;
                        }
                    // If Update progress upload is firmware update
                    case UploadStatus.FirmwareUpdate:
                        {
                            // If upload type is Preset
                            if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Preset)
                            {
                                // If device is found
                                DomainObjectModelViewBase deviceModelView = argument.DomainObjectId.GetDomainObjectModelViewBase();
                                // Results whose object is not recognized are skipped without a
                                // message.
                                if (deviceModelView == null)
                                    continue;

                                //Show firmware pending warning message or show component transfer message
                                if (argument.FirmwareUpdateStatus == FirmwareUpdateStatus.UpdateRequired)
                                {
                                    // A device that still needs a firmware update is shown as a
                                    // warning, while the other branch reports the transfer as
                                    // complete for that device.
                                    string textMessage = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", deviceModelView.FullPathWithoutRootArea, SeperatorString, textDeviceRequireFirmwareUpdate);
                                    LogMajorActivity(textMessage, 100, ActivityTaskStatus.Warning);
                                }
                                else
                                {
                                    // Any firmware status other than UpdateRequired is
                                    // treated as a completed transfer for that device.
                                    string textMessage = string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", deviceModelView.FullPathWithoutRootArea, SeperatorString, textTransferComplete);
                                    LogMajorActivity(textMessage, 100, ActivityTaskStatus.Succeeded);
                                }
                               
                            }
                            else if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.FilterTable)
                            {
                                // Filter table results record which links have reported this
                                // component number; UpdateTransferStatus compares the count of
                                // recorded links with noOfRFLinks.
                                ushort? componentId = argument.ComponentNumber;
                                // Only the component number 3 is recorded; a null ComponentNumber
                                // is ignored.
                                if (componentId != null && (int)componentId == 3)
                                {
                                    // The Contains check keeps each link in the list once, so
                                    // repeated events do not push the count past the number of
                                    // distinct links.
                                    if (!listOfLinksWithChunkThreeUpdate.Contains(argument.DomainObjectId))
                                        listOfLinksWithChunkThreeUpdate.Add(argument.DomainObjectId);
                                }     
                            }
                           
                            // Firmware results with other upload types fall through to here and do
                            // nothing.
                            break;
                        }
                    // If upload type is start upload compressed database
                    case UploadStatus.StartUploadCompressedDatabase:
                        {
                            // Compressed database start events are always logged, whatever the
                            // start flag passed to UpdateDeviceUploadProgress.
                            this.ProcessStartedUpdate(argument);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Add or remove devices with attempted failure in central database
        /// </summary>
        /// <param name="argument">The argument.</param>
        private void UpdateFailedDevicesList(UpdateDeviceArguments argument)
        {
            // Only preset uploads change the failed-devices list kept by
            // TransferFailedDevicesManager; all other upload types leave it untouched.
            if (argument.UploadType == EventType.DeviceUploadProgressEvent.UploadType.Preset)
            {
                switch (argument.UploadStatus)
                {
                    case UploadStatus.FirmwareUpdate:                   
                        // A firmware update result takes the device out of the failed list, keyed
                        // by processor id and device href.
                        TransferFailedDevicesManager.Instance.Remove(argument.ProcessorId, argument.DeviceHref);
                       break;
                    case UploadStatus.Disconnected:
                    case UploadStatus.PstFailure:
                        // A disconnected device and a preset transfer failure both add the device
                        // to the failed list.
                        TransferFailedDevicesManager.Instance.Add(argument.ProcessorId, argument.DeviceHref);
                        break;
                    default:
                       break;                      
                }
            }
        }
        /// <summary>
        /// Update the device upload progress based on the upload status
        /// </summary>
        /// <param name="argument">The upload status argument.</param>
        private void UpdateTransferStatus(UpdateDeviceArguments argument)
        {
            // Results without progress parameters leave the progress bar unchanged.
            if (argument.TransferProgressParameters != null)
            {
                var transferProgressParameters = argument.TransferProgressParameters;
                // Overwritten with the latest reported value rather than added to;
                // UpdateDeviceUploadProgress also resets it to 0 at the start of each batch.
                componentsCompleted = transferProgressParameters.ComponentsCompleted;

                // The total is taken once, from the first result seen while it is still 0; a
                // reported total of 0 keeps it open to be set by a later result.
                if (totalComponentsExpected == 0)
                    totalComponentsExpected = transferProgressParameters.TotalComponents;

                // For example, a total of 200 with 50 completed passes 200 and 50 to the progress
                // bar update.
                this.UpdateMajorProgressForComponents(totalComponentsExpected, componentsCompleted);

                // The wait message is shown once, when the number of distinct links that reported
                // component 3 equals noOfRFLinks. With two RF links it appears after both have
                // reported; with no RF links it never appears.
                if (showWaitMessage && listOfLinksWithChunkThreeUpdate.Count == noOfRFLinks && noOfRFLinks > 0)
                {
                    LogMajorActivity(textWaitString, 100, ActivityTaskStatus.Succeeded);
                    // Clearing the flag stops later progress updates from logging the wait message
                    // again.
                    showWaitMessage = false;
                }
            }
        }
       
        /// <summary>
        /// Called when [device upload critical error].
        /// </summary>
        /// <param name="sender">The sneder.</param>
        /// <param name="argument">The argument.</param>
        private void OnDeviceUploadCriticalError(object sender, EventType.DeviceUploadCriticalErrorEventArgs argument)
        {
            // Each error type below selects a localized message, and the default case covers any
            // other error type.
            string activityMessage = string.Empty;

            // Based on the type of error
            switch (argument.ErrorType)
            {
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.ExtendedReferenceChannelInconsistency:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_EXTENDED_REFERENCE_CHANNEL_INCONSISTENCY);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.ProcessorFailure:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_PROCESSOR_FAILURE);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.RoutingTable:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_ROUTING_TABLE);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.MaximumReferenceChannels:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_MAX_REFERENCE_CHANNELS);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.MaximumTransferSize:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_MAX_TRANSFER_SIZE);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.ReferenceChannelAllocationError:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_REF_CHANNEL_ALLOCATION_ERROR);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.UploadError:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_UPLOAD_ERROR);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.UploadTimeout:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_UPLOAD_TIMEOUT);
                    break;
                case EventType.DeviceUploadCriticalErrorEvent.ErrorTypes.InvalidConfiguration:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_INVALID_CONFIGURATION);
                    break;
                default:
                    activityMessage = languageManager.GetString(I18NStringKey.ACTIVITY_DEVICE_UPLOAD_CRITICAL_ERROR_UPLOAD_DEFAULT);
                    break;
            }
            // Guards against an empty localized string; with an empty message the transfer is
            // neither counted as failed nor stopped.
            if (!string.IsNullOrEmpty(activityMessage))
            {
                // A critical error counts as one transfer error and is logged as a failed entry
                // before the shutdown steps.
                this.TransferErrorCount++;
                this.LogMajorActivity(activityMessage, 100, ActivityTaskStatus.Failed);
                // Completes the component progress display before the handler unsubscribes from
                // upload events.
                this.FinishComponentProgress();
                // Unsubscribing stops any further upload progress or error events from reaching
                // this view model after the abort.
                this.UnSubscribeToDeviceUploadEvents();
                // A transfer-complete line is logged after the failure so that the activity list
                // shows that the run has ended.
                this.LogMajorActivity(this.textTransferComplete, 100, ActivityTaskStatus.Succeeded);
                // Control is handed back to the UI thread last, with the Fail state, once all
                // logging and unsubscribing are done.
                this.GetBackToUIThread(TransferState.Fail, string.Empty, TransferMessageType.None);
            }
        }
       
        #endregion Private Mothods
    }
}
