/*
 * Keeps one process-wide table of devices, each with its maximum component and preset counts and
 * the link it sits on, plus a derived table of links, and turns transfer notifications into
 * running counts and a shared TransferProgressParameters total. During a compile the device table
 * is emptied before compiling, filled through Add, then saved afterwards by deleting all stored
 * rows and inserting one row per device. Before a transfer, SetupForTransfer or Reset rebuilds the
 * link table, sets every device back to NotStarted with zero counts, and creates a fresh progress
 * total. The Process methods need that order, because the progress total is only assigned there
 * and their NotStarted start-up only fires after it. Start, component, preset, filter-table and
 * finish notifications all run under one lock, and finishing tops counts up to their maxima so the
 * progress total reaches its full size.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System.Linq;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Public operations are static and act on the lazily created Instance; even the instance
    /// helpers such as GetDeviceInfo and GetLinkInfo read Instance's lists rather than this
    /// object's own.
    /// </summary>
    [Belridor.Gulliver.CoreInfrastructure.Logging.BelridorLogging]
    public class DeviceComponentMap : CompilerProcessorBase, IDisposable
    {
        /// <summary>
        /// Resolved from the shared logging holder on each access; in this class it is used only by
        /// ProcessDeviceFinish's error path.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<DeviceComponentMap> Log => BelridorLogging<DeviceComponentMap>.Log;
        /// <summary>
        /// Constants based on data names
        /// </summary>
        private const string domainObjectIDPropertyName = "DomainObjectID";
        /// <summary>
        /// Used with an @ prefix as parameter names of the ins_DeviceComponentMap insert, together
        /// with the DomainObjectID constant above.
        /// </summary>
        private const string maxNumberOfComponentsInDevicePropertyName = "MaxNumberOfComponentsInDevice";
        private const string maxNumberOfPresetsInDevicePropertyName = "MaxNumberOfPresetsInDevice";
        public const string linkAssignedToIdPropertyName = "LinkAssignedToId";
        private const string numberOfComponentsSentPropertyName = "NumberOfComponentsSent";
        private const string deviceStatePropertyName = "DeviceState";
        private const string componentBitmapPropertyName = "ComponentBitmap";
        private const string numberOfPresetsSentPropertyName = "NumberOfPresetsSent";
        private const string numberOfPresetsFailedPropertyName = "NumberOfPresetsFailed";

        /// <summary>
        /// Localized-string reader shared by the whole class; it supplies the state labels in the
        /// text dump, the processor Description and the DebugCheckMaxToSent message.
        /// </summary>
        private static Belridor.Gulliver.Infrastructure.I18N.IBelridorI18NReaderInstance stringManager = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance();

        /// <summary>
        /// Members
        /// </summary>
        private static DeviceComponentMap instance;
        /// <summary>
        /// Creates the store the singleton loads from; replacing it only matters before Instance is
        /// first read, since the store is captured once in the constructor.
        /// </summary>
        internal static Func<IDeviceComponentMapStore> StoreFactory { get; set; } = () => new SqlDeviceComponentMapStore();
        /// <summary>
        /// Guards every counter update in the Process methods; Monitor locks are re-entrant, so
        /// methods that call one another while holding it, such as ProcessLinkFinish calling
        /// ProcessDeviceSuccess, do not block themselves.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// One entry per device; Add keeps DomainObjectId unique, and the property below creates
        /// the list on first read, so code should go through the property rather than this field.
        /// </summary>
        private List<DeviceToComponentMap> deviceToComponentMapInfo;
        /// <summary>
        /// Per-link transfer state rebuilt from the devices' LinkAssignedToId values by
        /// SetUpLinkTableForTransfer; Add never adds links, so a link exists here only after a
        /// Reset.
        /// </summary>
        private List<LinkTransferStatus> linkTransferStatusInfo;
        /// <summary>
        /// Running totals and maxima for the whole transfer; it is null until Reset assigns it, so
        /// any Process method that increments it needs Reset or SetupForTransfer to have run first.
        /// </summary>
        private TransferProgressParameters transferProgressParameters;
        /// <summary>
        /// Fixed number of filter-table chunks counted per device, used for the global chunk total,
        /// for each link's maximum and as the top-up on disconnection; e.g. a link with 4 devices
        /// allows 12 chunks.
        /// </summary>
        private const uint MaxNumberOfFilterChunksPerDevice = 3;
        private readonly IDeviceComponentMapStore store;
        /// <summary>
        /// Set by SetupForTransfer; nothing in this class sets it back to false.
        /// </summary>
        private static bool isSetupForTransfer = false;

        /// <summary>
        /// Members end
        /// </summary>

        private DeviceComponentMap(IDeviceComponentMapStore store)
        {
            this.store = store;
        }

        /// <summary>
        /// The first read constructs the map and loads it from the store, so even read-only calls
        /// such as GetMaxNumberofComponents can trigger a store load.
        /// </summary>
        public static DeviceComponentMap Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DeviceComponentMap(StoreFactory());
                    instance.Reload();
                }
                return instance;
            }
        }

        /// <summary>
        /// Only Reset assigns this, building it from the device and link totals; the Process
        /// methods mutate the returned object in place.
        /// </summary>
        public static TransferProgressParameters TransferProgressParameters
        {
            get
            {
                return Instance.transferProgressParameters;
            }
            private set
            {
                if (Instance.transferProgressParameters != value)
                {
                    Instance.transferProgressParameters = value;
                }
            }
        }

        /// <summary>
        /// Sum of every device's preset maximum, the preset size of a full transfer; e.g. devices
        /// with 10 and 6 presets give 16.
        /// </summary>
        private static uint TotalMaxPresets
        {
            get
            {
                uint totalPresets = 0;
                foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
                {
                    totalPresets += deviceInfo.MaxNumberOfPresetsInDevice;
                }
                return totalPresets;
            }
        }

        /// <summary>
        /// Device count times three, whatever links the devices use; e.g. 5 devices give 15 chunks.
        /// </summary>
        private static uint TotalMaxFilterTableChunks
        {
            get
            {
                uint totalFilterTableChunks = (uint)(Instance.DeviceToComponentMapInfo.Count * MaxNumberOfFilterChunksPerDevice);
                return totalFilterTableChunks;
            }
        }

        /// <summary>
        /// Number of entries in the link table, which SetUpLinkTableForTransfer fills before Reset
        /// reads this.
        /// </summary>
        private static uint TotalNumberOfLinks
        {
            get
            {
                uint totalFilterTableChunks = (uint)(Instance.LinkTransferStatusInfo.Count);
                return totalFilterTableChunks;
            }
        }

        /// <summary>
        /// Sum of every device's component maximum, the component size of a full transfer.
        /// </summary>
        private static uint TotalDeviceComponents
        {
            get
            {
                uint totalDeviceComponents = 0;
                foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
                {
                    totalDeviceComponents += deviceInfo.MaxNumberOfComponentsInDevice;
                }
                return totalDeviceComponents;
            }
        }

        /// <summary>
        /// When retrying, fetch only the components of the device that are set to retry
        /// </summary>
        private static uint RetryDeviceComponents(List<uint> devices)
        {
            //Enumerable.Contains is supported by LINQ where as List.Contains is not.
            //Iterating over the unfiltered list and then searching the devcie list or just creating a filtered list
            //More insticment from above but like all mock devices will pass when suppose to fail.
            uint numberOfComponents = 0;
            // Sums component maxima only for devices whose IDs are in the list; listed IDs that
            // match no device add nothing, and an empty list gives 0.
            foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
            {
                if (devices.Contains(deviceInfo.DomainObjectId))
                {
                    numberOfComponents += deviceInfo.MaxNumberOfComponentsInDevice;
                }
            }
            return numberOfComponents;
        }

        private static uint RetryMaxPresets(List<uint> devices)
        {
            //Enumerable.Contains is supported by LINQ where as List.Contains is not.
            //Iterating over the unfiltered list and then searching the devcie list or just creating a filtered list
            //More insticment from above but like all mock devices will pass when suppose to fail.
            uint maxPresets = 0;
            // Same filter as RetryDeviceComponents, summing preset maxima instead.
            foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
            {
                if (devices.Contains(deviceInfo.DomainObjectId))
                {
                    maxPresets += deviceInfo.MaxNumberOfPresetsInDevice;
                }
            }
            return maxPresets;
        }

        public static bool IsSetupForTransfer
        {
            get
            {
                return isSetupForTransfer;
            }
        }
        /// <summary>
        /// Created on first read so callers never see null, including after Dispose has set the
        /// field to null.
        /// </summary>
        private List<DeviceToComponentMap> DeviceToComponentMapInfo
        {
            get
            {
                if (deviceToComponentMapInfo == null)
                {
                    deviceToComponentMapInfo = new List<DeviceToComponentMap>();
                }
                return deviceToComponentMapInfo;
            }
        }
        /// <summary>
        /// Created on first read like the device list; entries are only added by
        /// SetUpLinkTableForTransfer.
        /// </summary>
        private List<LinkTransferStatus> LinkTransferStatusInfo
        {
            get
            {
                if (linkTransferStatusInfo == null)
                {
                    linkTransferStatusInfo = new List<LinkTransferStatus>();
                }
                return linkTransferStatusInfo;
            }
        }
        /// <summary>
        /// Convenience overload keyed by the domain object's Id.
        /// </summary>
        public static void Add(IDomainObject domainObject,
                            uint maxNumberOfComponentsInDevice,
                            uint maxNumberOfPresetsInDevice,
                            uint linkAssinged)
        {
            Add(domainObject.Id, maxNumberOfComponentsInDevice, maxNumberOfPresetsInDevice, linkAssinged);
        }



        public static void Add(uint domainObjectId,
                            uint maxNumberOfComponentsInDevice,
                            uint maxNumberOfPresetsInDevice,
                            uint linkAssinged)
        {
            // Inserts or updates by DomainObjectId: calling again for a known device overwrites
            // its maxima and link without touching its transfer counters or state.
            DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
            if (deviceInfo == null)
            {
                // New entries start in the Unknown state, the enum's zero value, with a zero-size
                // bitmap; the Process methods only run their NotStarted start-up for devices that
                // Reset has moved to NotStarted.
                deviceInfo = new DeviceToComponentMap
                {
                    DomainObjectId = domainObjectId
                };
                Instance.DeviceToComponentMapInfo.Add(deviceInfo);
            }
            deviceInfo.MaxNumberOfComponentsInDevice = maxNumberOfComponentsInDevice;
            deviceInfo.MaxNumberOfPresetsInDevice = maxNumberOfPresetsInDevice;
            deviceInfo.LinkAssignedToId = linkAssinged;
        }

        /// <summary>
        /// Empties both tables but keeps the current progress total; used before a compile
        /// repopulates the devices through Add.
        /// </summary>
        public static void Clear()
        {
            Instance.DeviceToComponentMapInfo.Clear();
            Instance.LinkTransferStatusInfo.Clear();
        }

        /// <summary>
        /// Discards in-memory state and reloads it from the store; reading the properties first
        /// makes sure both lists exist before the store is asked to fill this instance.
        /// </summary>
        public void Reload()
        {
            DeviceToComponentMapInfo.Clear();
            LinkTransferStatusInfo.Clear();
            store.LoadInto(this);
        }

        /// <summary>
        /// Appends a loaded row without the duplicate check Add performs; it writes to the backing
        /// field, which exists once the DeviceToComponentMapInfo property has been read, as Reload
        /// does before loading.
        /// </summary>
        internal void AddDeviceComponent(DeviceToComponentMap row)
        {
            deviceToComponentMapInfo.Add(row);
        }

        /// <summary>
        /// Marks the map ready for transfer and runs a full Reset, so every device counts toward
        /// the new progress total.
        /// </summary>
        public static void SetupForTransfer()
        {
            isSetupForTransfer = true;
            Reset();
        }

        /// <summary>
        /// Returns 0 for unknown devices, the same as for a device with no components.
        /// </summary>
        public static uint GetMaxNumberofComponents(uint deviceDomainObjectId)
        {
            uint MaxNumberOfComponents = 0;
            DeviceToComponentMap deviceInfo = Instance.DeviceToComponentMapInfo.FirstOrDefault(x => x.DomainObjectId == deviceDomainObjectId);
            if (deviceInfo != null)
            {
                MaxNumberOfComponents = deviceInfo.MaxNumberOfComponentsInDevice;
            }
            return MaxNumberOfComponents;
        }

        /// <summary>
        /// Returns 0 when the device is unknown, so a missing device and one with no failures look
        /// the same.
        /// </summary>
        public static uint GetFailedPresetCountForDevice(uint deviceId)
        {
            DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(deviceId);
            if (deviceInfo != null)
            {
                return deviceInfo.NumberOfPresetsFailed;
            }
            return 0;
        }

        /// <summary>
        /// Link entries only exist after Reset, so before that this returns 0 for every link.
        /// </summary>
        public static uint GetFailedFilterTableChunksForLink(uint linkId)
        {
            LinkTransferStatus linkInfo = Instance.GetLinkInfo(linkId);
            if (linkInfo != null)
            {
                return linkInfo.numberOfFilterTableChunksFailed;
            }
            return 0;
        }

        /// <summary>
        /// Writes a tab-separated dump of all devices; the file name is appended straight to
        /// filePath, so a directory path must end with a separator.
        /// </summary>
        public static void WriteDeviceComponentMapToTextFile(string filePath)
        {
            // Zero-padded time parts give fixed-width names, e.g. month 3 becomes 03 and
            // millisecond 7 becomes 007; seconds are not included, so only milliseconds separate
            // dumps made within the same minute.
            StreamWriter result = new FileInfo(filePath + @"DeviceComponentMap_" + DateTime.Now.Year +
                                                                                              "_" + DateTime.Now.Month.ToString("0#") +
                                                                                              "_" + DateTime.Now.Day.ToString("0#") +
                                                                                              "T" + DateTime.Now.Hour.ToString("0#") +
                                                                                              DateTime.Now.Minute.ToString("0#") +
                                                                                              DateTime.Now.Millisecond.ToString("00#") + ".txt").CreateText();

            result.WriteLine("DomainObjectID\tDeviceState\t#Sent/Max#InDevice");

            foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
            {
                string deviceState = string.Empty;
                string contentsToWriteInTextFile = deviceInfo.DomainObjectId.ToString();
                // The state is compared as a number, so values outside the enum fall through to
                // the Invalid label.
                switch (Convert.ToInt32(deviceInfo.DeviceState))
                {
                    case ((int)TransferStatus.Completed):
                        deviceState = stringManager.GetString(I18NStringKey.CompilerDeviceComponentMapDeviceStateCompleted);
                        break;
                    case ((int)TransferStatus.Started):
                        deviceState = stringManager.GetString(I18NStringKey.CompilerDeviceComponentMapDeviceStateStarted);
                        break;
                    case ((int)TransferStatus.NotStarted):
                        deviceState = stringManager.GetString(I18NStringKey.CompilerDeviceComponentMapDeviceStateNotStarted);
                        break;
                    case ((int)TransferStatus.Unknown):
                        deviceState = stringManager.GetString(I18NStringKey.CompilerDeviceComponentMapDeviceStateUnknown);
                        break;
                    default:
                        deviceState = stringManager.GetString(I18NStringKey.CompilerDeviceComponentMapDeviceStateInvalid);
                        break;
                }
                // Each row holds the ID, the state label, sent/max components and the bitmap's hex
                // bytes.
                contentsToWriteInTextFile += "\t" + deviceState + "\t" + deviceInfo.NumberOfComponentsSent.ToString() + "/" + deviceInfo.MaxNumberOfComponentsInDevice.ToString() + "\t" + deviceInfo.ComponentBitmap.ToString();
                result.WriteLine(contentsToWriteInTextFile);
            }
            result.Close();
        }

        /// <summary>
        /// Handles a failed component like a started one: it starts the device if needed and counts
        /// the component if its bit isn't set, but always reports false.
        /// </summary>
        public static bool ProcessComponentFailure(uint domainObjectId, ushort componentNumber)
        {
            //No special marking and no bookkeeping, retry is
            //not automatic and component will be sent again during retry.
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);

                if (deviceInfo == null)
                {
                    return false;
                }
                // Starting the device first sizes the bitmap; before that, the bit check below
                // runs against the zero-size bitmap left by Reset.
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    ProcessDeviceStart(deviceInfo);
                }
                // Don't process if started don't know why
                if (!deviceInfo.ComponentBitmap.HasComponentBeenStarted(componentNumber))
                {
                    // Counting goes through ProcessComponentStart so the device count and the
                    // progress total stay in step.
                    ProcessComponentStart(domainObjectId, componentNumber);
                }
            }
            return false;
        }

        /// <summary>
        /// Same start-and-count steps as ProcessComponentFailure, but returns true for any known
        /// device.
        /// </summary>
        public static bool ProcessComponentFinish(uint domainObjectId, ushort componentNumber)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return false;
                }
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    ProcessDeviceStart(deviceInfo);
                }
                // Don't process if started don't know why
                if (!deviceInfo.ComponentBitmap.HasComponentBeenStarted(componentNumber))
                {
                    ProcessComponentStart(domainObjectId, componentNumber);
                }
                return true;
            }
        }

        /// <summary>
        /// Always returns false without touching any state.
        /// </summary>
        public static bool ProcessComponentRetry(uint domainObjectId, ushort componentNumber)
        {
            return false;
        }

        /// <summary>
        /// Counts one component toward the device and the progress total, using the bitmap so
        /// repeated notices for the same component number count once; returns true only when a
        /// count was added.
        /// </summary>
        public static bool ProcessComponentStart(uint domainObjectId, ushort componentNumber)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return false;
                }
                // First component for the device: starting it allocates a bitmap of
                // MaxNumberOfComponentsInDevice bits, and the count becomes exactly 1 since Reset
                // left it at 0.
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    ProcessDeviceStart(deviceInfo);
                    deviceInfo.NumberOfComponentsSent = 1;
                    deviceInfo.ComponentBitmap.MarkComponentAsStarted(componentNumber);
                    TransferProgressParameters.NumberOfComponentsSent++;
                    DebugCheckMaxToSent(domainObjectId, componentNumber);
                    return true;
                }
                // A count above the maximum is clamped back; the bit is still set, but nothing is
                // added to the progress total.
                if (deviceInfo.NumberOfComponentsSent > deviceInfo.MaxNumberOfComponentsInDevice)
                {
                    deviceInfo.NumberOfComponentsSent = deviceInfo.MaxNumberOfComponentsInDevice;
                    deviceInfo.ComponentBitmap.MarkComponentAsStarted(componentNumber);
                    return false;
                }
                // Once the device has reached its maximum, further components only set their bit,
                // so this path never adds more than the maximum to the total; e.g. with max 5 and
                // 5 sent, a new component returns false.
                if (deviceInfo.NumberOfComponentsSent == deviceInfo.MaxNumberOfComponentsInDevice)
                {
                    deviceInfo.ComponentBitmap.MarkComponentAsStarted(componentNumber);
                    return false;
                }
                ComponentBitmap bitmap = deviceInfo.ComponentBitmap;
                // Component numbers at or beyond the bitmap size always read as not started, so
                // each notice for them adds to the count until the maximum is reached.
                if (!bitmap.HasComponentBeenStarted(componentNumber))
                {
                    // E.g. max 5 with 3 sent and new component 2: the count becomes 4, bit 2 is
                    // set, the total gains 1 and true is returned; the same component again
                    // returns false.
                    deviceInfo.NumberOfComponentsSent++;
                    bitmap.MarkComponentAsStarted(componentNumber);
                    TransferProgressParameters.NumberOfComponentsSent++;
                    DebugCheckMaxToSent(domainObjectId, componentNumber);
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Handles progress reported as a percentage of the device's components: the percentage
        /// gives a target count, and component numbers from the current count + 1 up to that target
        /// are marked.
        /// </summary>
        public static bool ProcessCompressedComponentStart(uint domainObjectId, ushort percentageCompleted)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return false;
                }
                // componentsSentInFileBefore holds the target from the percentage and
                // numberOfComponentsImportedFromDownloadedFile holds the count already recorded;
                // every branch below works on the gap between them.
                uint componentsSentInFileBefore = 0;
                uint numberOfComponentsImportedFromDownloadedFile = 0;
                // First notice: Reset left the count at 0, so numbers 1 to the target are marked;
                // e.g. max 40 at 25% gives target 10, marks 1 to 10, adds 10 to the total and
                // returns true.
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    ProcessDeviceStart(deviceInfo);
                    componentsSentInFileBefore = GetNumberOfComponent(deviceInfo, percentageCompleted);
                    numberOfComponentsImportedFromDownloadedFile = deviceInfo.NumberOfComponentsSent;
                    if (numberOfComponentsImportedFromDownloadedFile < componentsSentInFileBefore)
                    {
                        for (uint i = numberOfComponentsImportedFromDownloadedFile + 1; i <= componentsSentInFileBefore; i++)
                        {
                            deviceInfo.ComponentBitmap.MarkComponentAsStarted(Convert.ToUInt16(i));
                            DebugCheckMaxToSent(domainObjectId, Convert.ToUInt16(i));
                        }
                        // The difference is positive because the enclosing check ensured the count
                        // is below the target.
                        TransferProgressParameters.NumberOfComponentsSent += (uint)(componentsSentInFileBefore - numberOfComponentsImportedFromDownloadedFile);
                        deviceInfo.NumberOfComponentsSent = componentsSentInFileBefore;
                    }
                    return true;
                }
                else if (deviceInfo.NumberOfComponentsSent > deviceInfo.MaxNumberOfComponentsInDevice)
                {
                    // Count above the maximum: it is clamped to the maximum, then bits are only
                    // set; the total is not raised and false is returned.
                    deviceInfo.NumberOfComponentsSent = deviceInfo.MaxNumberOfComponentsInDevice;
                    componentsSentInFileBefore = GetNumberOfComponent(deviceInfo, percentageCompleted);
                    numberOfComponentsImportedFromDownloadedFile = deviceInfo.NumberOfComponentsSent;
                    // With percentages up to 100 the target cannot exceed the maximum, so after
                    // clamping this loop only runs for larger percentages.
                    if (numberOfComponentsImportedFromDownloadedFile < componentsSentInFileBefore)
                    {
                        for (uint i = numberOfComponentsImportedFromDownloadedFile + 1; i <= componentsSentInFileBefore; i++)
                        {
                            deviceInfo.ComponentBitmap.MarkComponentAsStarted(Convert.ToUInt16(i));
                            DebugCheckMaxToSent(domainObjectId, Convert.ToUInt16(i));
                        }
                    }
                    return false;
                }
                else if (deviceInfo.NumberOfComponentsSent == deviceInfo.MaxNumberOfComponentsInDevice)
                {
                    // At the maximum, the same as above: bits only, no change to the count or
                    // total, and false is returned.
                    componentsSentInFileBefore = GetNumberOfComponent(deviceInfo, percentageCompleted);
                    numberOfComponentsImportedFromDownloadedFile = deviceInfo.NumberOfComponentsSent;
                    if (numberOfComponentsImportedFromDownloadedFile < componentsSentInFileBefore)
                    {
                        for (uint i = numberOfComponentsImportedFromDownloadedFile + 1; i <= componentsSentInFileBefore; i++)
                        {
                            deviceInfo.ComponentBitmap.MarkComponentAsStarted(Convert.ToUInt16(i));
                            DebugCheckMaxToSent(domainObjectId, Convert.ToUInt16(i));
                        }
                    }
                    return false;
                }

                // Device already started and below its maximum: bits that are already set are left
                // alone, but the count and total still rise by the whole gap; e.g. count 4 and
                // target 10 add 6.
                ComponentBitmap bitmap = deviceInfo.ComponentBitmap;
                componentsSentInFileBefore = GetNumberOfComponent(deviceInfo, percentageCompleted);
                numberOfComponentsImportedFromDownloadedFile = deviceInfo.NumberOfComponentsSent;

                if (numberOfComponentsImportedFromDownloadedFile < componentsSentInFileBefore)
                {
                    for (uint i = numberOfComponentsImportedFromDownloadedFile + 1; i <= componentsSentInFileBefore; i++)
                    {
                        if (!bitmap.HasComponentBeenStarted(Convert.ToUInt16(i)))
                        {
                            bitmap.MarkComponentAsStarted(Convert.ToUInt16(i));
                            DebugCheckMaxToSent(domainObjectId, Convert.ToUInt16(i));
                        }
                    }
                    // The count jumps straight to the target rather than rising by one per newly
                    // set bit.
                    deviceInfo.NumberOfComponentsSent = componentsSentInFileBefore;
                    TransferProgressParameters.NumberOfComponentsSent += (uint)(componentsSentInFileBefore - numberOfComponentsImportedFromDownloadedFile);
                    return true;
                }
                // A percentage whose target is at or below the current count changes nothing.
                return false;
            }
        }

        /// <summary>
        /// Final compressed report: turns the acknowledged percentage into a count and feeds each
        /// unmarked number in the gap through ProcessComponentStart one at a time, so its
        /// per-component maximum checks apply; returns true for any known device.
        /// </summary>
        public static bool ProcessCompressedComponentFinish(uint domainObjectId, ushort percentageCompleted)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return false;
                }
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    ProcessDeviceStart(deviceInfo);
                }
                ComponentBitmap bitmap = deviceInfo.ComponentBitmap;
                uint numberOfComponentsAcked = GetNumberOfComponent(deviceInfo, percentageCompleted);
                // Read once before the loop; ProcessComponentStart raises the device count during
                // the loop without moving these bounds.
                uint numberOfComponentsImportedFromDownloadedFile = deviceInfo.NumberOfComponentsSent;
                if (numberOfComponentsImportedFromDownloadedFile < numberOfComponentsAcked)
                {
                    for (uint i = numberOfComponentsImportedFromDownloadedFile + 1; i <= numberOfComponentsAcked; i++)
                    {
                        // E.g. max 20 at 50% with 6 recorded: numbers 7 to 10 are started, each
                        // adding one to the count and the total.
                        if (!bitmap.HasComponentBeenStarted(Convert.ToUInt16(i)))
                        {
                            ProcessComponentStart(domainObjectId, Convert.ToUInt16(i));
                        }
                    }
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Failure and success both finish the device the same way, topping its counts up to their
        /// maxima without the disconnection link top-up.
        /// </summary>
        public static bool ProcessDeviceFailure(uint domainObjectId)
        {
            return ProcessDeviceFinish(domainObjectId, false);
        }
        public static bool ProcessDeviceSuccess(uint domainObjectId)
        {
            return ProcessDeviceFinish(domainObjectId, false);
        }

        /// <summary>
        /// Base the link device update check on success of one of the devices
        /// linked to this device.
        /// </summary>
        public static bool ProcessLinkFinishUsingDeviceId(uint assignedDeviceObjectId)
        {
            // Unknown devices return false and touch nothing; otherwise the result is whatever
            // ProcessLinkFinish reports for the device's link.
            bool returnResult = false;
            DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(assignedDeviceObjectId);
            if (deviceInfo != null)
            {
                returnResult = ProcessLinkFinish(deviceInfo.LinkAssignedToId);
            }
            return returnResult;
        }
        /// <summary>
        /// Finishes the device and also credits its link with one device's worth of filter-table
        /// chunks.
        /// </summary>
        public static bool ProcessDeviceDisconnected(uint domainObjectId)
        {
            return ProcessDeviceFinish(domainObjectId, true);
        }

        /// <summary>
        /// Marks the device Completed and tops its component and preset counts up to their maxima,
        /// adding the shortfall to the progress total so finished devices always count in full;
        /// returns true only when something was topped up.
        /// </summary>
        private static bool ProcessDeviceFinish(uint domainObjectId, bool isDisconnected)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return false;
                }
                bool returnResult = false;
                try
                {

                    // A device finished before any start notice is started first, so its bitmap is
                    // sized before MarkAllComponentsStarted runs.
                    if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                    {
                        ProcessDeviceStart(deviceInfo);
                    }
                    deviceInfo.DeviceState = TransferStatus.Completed;

                    // E.g. max 20 components with 14 sent leaves 6, which are added to the total
                    // before the count is set to 20; the unsigned subtraction expects the count
                    // not to exceed the maximum.
                    uint remainingComponents = deviceInfo.MaxNumberOfComponentsInDevice - deviceInfo.NumberOfComponentsSent;
                    uint remainingPresets = deviceInfo.MaxNumberOfPresetsInDevice - deviceInfo.NumberOfPresetsSent;
                    if (remainingComponents != 0)
                    {
                        TransferProgressParameters.NumberOfComponentsSent += remainingComponents;
                        deviceInfo.NumberOfComponentsSent = deviceInfo.MaxNumberOfComponentsInDevice;
                        // mark all as started
                        MarkAllComponentsStarted(deviceInfo);
                        DebugCheckMaxToSent(domainObjectId, ushort.MaxValue);
                        returnResult = true;
                    }
                    if (remainingPresets != 0)
                    {
                        TransferProgressParameters.NumberOfPresetsSent += remainingPresets;
                        deviceInfo.NumberOfPresetsSent = deviceInfo.MaxNumberOfPresetsInDevice;
                        returnResult = true;
                    }
                    // Special code for finishing links that are retry with the device disconnected flow which doesn't notice all the devices on a link
                    // Need to preprocess all the devices on the link because they could have had weird boundary cases where the code above was not run
                    if (isDisconnected)
                    {
                        // If the link table lacks this link, false is returned, though the device
                        // has already been set Completed and topped up.
                        LinkTransferStatus linkInfo = Instance.GetLinkInfo(deviceInfo.LinkAssignedToId);
                        if (linkInfo == null)
                        {
                            return false;
                        }
                        TransferProgressParameters.NumberOfFilterTableChunksSent += MaxNumberOfFilterChunksPerDevice; // dimmer link code always sends max of three
                        // ProcessLinkFinish handles checking max filter chunks
                        linkInfo.numberOfFilterTableChunksSent += MaxNumberOfFilterChunksPerDevice;

                    }
                    return returnResult;
                }
                catch (Exception ex)
                {
                    // Failures are logged with the full device record and not rethrown; the caller
                    // gets true or false depending on how far the top-up got before the exception.
                    Log.LogInformation("ProcessDeviceFinish failed for device component data: DomainObjectID: {DomainObjectId} | MaxNumberOfComponentsInDevice: {MaxNumberOfComponentsInDevice} | MaxNumberOfPresetsInDevice: {MaxNumberOfPresetsInDevice} | LinkAssignedToId: {LinkAssignedToId} | NumberOfComponentsSent: {NumberOfComponentsSent} | DeviceState: {DeviceState} | ComponentBitmap: {ComponentBitmap} | NumberOfPresetsSent: {NumberOfPresetsSent} | NumberOfPresetsFailed: {NumberOfPresetsFailed}",
                        deviceInfo.DomainObjectId,
                        deviceInfo.MaxNumberOfComponentsInDevice,
                        deviceInfo.MaxNumberOfPresetsInDevice,
                        deviceInfo.LinkAssignedToId,
                        deviceInfo.NumberOfComponentsSent,
                        deviceInfo.DeviceState,
                        deviceInfo.ComponentBitmap,
                        deviceInfo.NumberOfPresetsSent,
                        deviceInfo.NumberOfPresetsFailed);
                    Log.LogError(ex, "Exception in DeviceComponentMap for DomainObject Id: {DomainObjectId}", domainObjectId);

                    return returnResult;
                }
            }
        }

        /// <summary>
        /// Restarting only has an effect for a device that Reset has returned to NotStarted;
        /// otherwise it returns true with no change.
        /// </summary>
        public static bool ProcessDeviceRetry(uint domainObjectId)
        {
            return ProcessDeviceStart(domainObjectId);
        }
        public static bool ProcessDeviceStart(uint domainObjectId)
        {
            return ProcessDeviceStart(Instance.GetDeviceInfo(domainObjectId));
        }
        /// <summary>
        /// Moves a NotStarted device to Started, allocates its bitmap sized by its component
        /// maximum and starts its link if the link hasn't started; devices in any other state are
        /// left unchanged and true is returned.
        /// </summary>
        private static bool ProcessDeviceStart(DeviceToComponentMap deviceInfo)
        {
            if (deviceInfo == null)
            {
                return false;
            }
            lock (Instance.lockObject)
            {
                uint numberOfComponents = deviceInfo.MaxNumberOfComponentsInDevice;
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    deviceInfo.DeviceState = TransferStatus.Started;
                    // Replacing the bitmap loses no marks, because the zero-size bitmap set by
                    // Reset cannot hold any.
                    deviceInfo.ComponentBitmap = new ComponentBitmap((ushort)numberOfComponents);

                    // A missing link returns false after the device has already been moved to
                    // Started.
                    LinkTransferStatus linkInfo = Instance.GetLinkInfo(deviceInfo.LinkAssignedToId);
                    if (linkInfo == null)
                    {
                        return false;
                    }
                    if (linkInfo.linkStatus == TransferStatus.NotStarted)
                    {
                        ProcessLinkStart(deviceInfo.LinkAssignedToId);
                    }

                }
            }
            DebugCheckMaxToSent(deviceInfo.DomainObjectId, ushort.MaxValue);
            return true;
        }

        /// <summary>
        /// Records a preset report that gives how many presets remain; the sent count becomes
        /// maximum minus remaining, and only the increase goes to the progress total.
        /// </summary>
        private static bool ProcessPresetsFinish(uint domainObjectId, ushort numberOfPresetsLeft, bool isFailed)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return false;
                }
                if (deviceInfo.DeviceState == TransferStatus.NotStarted)
                {
                    ProcessDeviceStart(deviceInfo);
                }
                uint previousPresetsSent = deviceInfo.NumberOfPresetsSent;
                // E.g. max 10 with 3 left: the sent count becomes 7, and if 4 were already sent
                // the total gains 3; a report of 10 or more left counts nothing. The unsigned
                // difference expects each report to leave no more presets than the one before.
                if (deviceInfo.MaxNumberOfPresetsInDevice > numberOfPresetsLeft)
                {
                    deviceInfo.NumberOfPresetsSent = deviceInfo.MaxNumberOfPresetsInDevice - numberOfPresetsLeft;
                    uint presetsSent = deviceInfo.NumberOfPresetsSent - previousPresetsSent;
                    TransferProgressParameters.NumberOfPresetsSent += presetsSent;
                }
                // Each failure report adds one, independent of the preset count.
                if (isFailed)
                {
                    deviceInfo.NumberOfPresetsFailed++;
                }
                return true;
            }
        }

        public static bool ProcessPresetsSuccess(uint domainObjectId, ushort numberOfPresetsLeft)
        {
            return ProcessPresetsFinish(domainObjectId, numberOfPresetsLeft, false);
        }

        public static bool ProcessPresetsFailure(uint domainObjectId, ushort numberOfPresetsLeft)
        {
            return ProcessPresetsFinish(domainObjectId, numberOfPresetsLeft, true);
        }

        /// <summary>
        /// Counts one filter-table chunk per report on the link, up to the link's maximum; reports
        /// beyond it still return true but add nothing.
        /// </summary>
        private static bool ProcessFilterTableFinish(uint linkId, ushort numberOfFilterTableChunksUpdate, bool isFailed)
        {
            lock (Instance.lockObject)
            {
                LinkTransferStatus linkInfo = Instance.GetLinkInfo(linkId);
                if (linkInfo == null)
                {
                    return false;
                }
                // A chunk report can be the first sign of activity on a link, so it starts the
                // link.
                if (linkInfo.linkStatus == TransferStatus.NotStarted)
                {
                    ProcessLinkStart(linkId);
                }
                uint filterTableChunksAlreadySent = linkInfo.numberOfFilterTableChunksSent;
                if (linkInfo.maxFilterTableChunks > filterTableChunksAlreadySent)
                {
                    // E.g. a link with 2 devices allows 6 chunks; a seventh report is ignored.
                    linkInfo.numberOfFilterTableChunksSent = filterTableChunksAlreadySent + 1;
                    if (isFailed)
                    {
                        // Failures are counted within the same cap, so a failed chunk also counts
                        // as sent.
                        linkInfo.numberOfFilterTableChunksFailed += 1;
                    }
                    TransferProgressParameters.NumberOfFilterTableChunksSent++;
                }
                return true;
            }
        }

        public static bool ProcessFilterTableSuccess(uint linkId, ushort numberOfFilterTableChunksUpdate)
        {
            return ProcessFilterTableFinish(linkId, numberOfFilterTableChunksUpdate, false);
        }

        public static bool ProcessFilterTableFailure(uint linkId, ushort numberOfFilterTableChunksUpdate)
        {
            return ProcessFilterTableFinish(linkId, numberOfFilterTableChunksUpdate, true);
        }
        /// <summary>
        /// Completes a link once: the progress total gets the link's remaining chunks, the link
        /// counter rises by one, and every unfinished device on the link is finished through
        /// ProcessDeviceSuccess; later calls just return true.
        /// </summary>
        public static bool ProcessLinkFinish(uint linkId)
        {
            lock (Instance.lockObject)
            {
                LinkTransferStatus linkInfo = Instance.GetLinkInfo(linkId);
                if (linkInfo == null)
                {
                    return false;
                }
                if (linkInfo.linkStatus == TransferStatus.NotStarted)
                {
                    ProcessLinkStart(linkId);
                }
                if (linkInfo.linkStatus != TransferStatus.Completed)
                {
                    // The top-up goes only to the progress total; the link's own sent count is
                    // left as it was.
                    uint remainingFilterTableChunks = linkInfo.maxFilterTableChunks > linkInfo.numberOfFilterTableChunksSent ? linkInfo.maxFilterTableChunks - linkInfo.numberOfFilterTableChunksSent : 0;
                    if (remainingFilterTableChunks > 0)
                    {
                        TransferProgressParameters.NumberOfFilterTableChunksSent += remainingFilterTableChunks;
                    }
                    linkInfo.linkStatus = TransferStatus.Completed;
                    TransferProgressParameters.NumberOfLinksSent += 1;

                    // Devices are finished inside this lock, which ProcessDeviceFinish re-enters,
                    // so their component and preset shortfalls are added too.
                    foreach (DeviceToComponentMap deviceInfo in Instance.DevicesOnLink(linkId))
                    {
                        if (deviceInfo.DeviceState != TransferStatus.Completed)
                        {
                            ProcessDeviceSuccess(deviceInfo.DomainObjectId);
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Sets Started unconditionally, even for a Completed link; the callers in this class only
        /// call it when the link is NotStarted.
        /// </summary>
        public static bool ProcessLinkStart(uint linkId)
        {
            lock (Instance.lockObject)
            {
                LinkTransferStatus linkInfo = Instance.GetLinkInfo(linkId);
                if (linkInfo == null)
                {
                    return false;
                }
                linkInfo.linkStatus = TransferStatus.Started;
                return true;
            }
        }

        /// <summary>
        /// Reset the device component map
        /// This is for retry when a failure has occurred
        /// This will set everything to NotStarted and 0 sent
        /// The only values not set are disconnected, link retried, status,
        ///    which are values specifically for retrying the device and which do not exist
        ///    in device information table in the database.
        ///    Also do not reset the Max numbers because the max numbers aren't transfered
        ///    again since this is a retry.
        /// </summary>
        public static void Reset()
        {
            // The totals are taken after ResetInternal so the link count includes any links the
            // rebuild has just added.
            ResetInternal();
            TransferProgressParameters = new TransferProgressParameters(TotalDeviceComponents,
                TotalMaxPresets,
                TotalMaxFilterTableChunks,
                TotalNumberOfLinks);
        }

        /// <summary>
        /// When retry a small number of devices in the database, fetch the number of components
        /// </summary>
        public static void Reset(List<uint> devices)
        {
            // Only the listed devices size the component and preset totals; the filter-chunk and
            // link totals still cover every device and link, as in a full Reset.
            ResetInternal();
            TransferProgressParameters = new TransferProgressParameters(RetryDeviceComponents(devices),
                RetryMaxPresets(devices),
                TotalMaxFilterTableChunks,
                TotalNumberOfLinks);
        }

        /// <summary>
        /// Putting every device back to NotStarted is what lets the next start notice for each one
        /// allocate a fresh bitmap and start its link.
        /// </summary>
        private static void ResetInternal()
        {
            // The link table is rebuilt before devices are zeroed, so link maxima reflect the
            // current device assignments.
            SetUpLinkTableForTransfer();
            foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
            {
                deviceInfo.NumberOfComponentsSent = 0;
                deviceInfo.DeviceState = TransferStatus.NotStarted;
                // A zero-size bitmap ignores all marks until ProcessDeviceStart replaces it.
                deviceInfo.ComponentBitmap = new ComponentBitmap(0);
                deviceInfo.NumberOfPresetsSent = 0;
                deviceInfo.NumberOfPresetsFailed = 0;
            }
        }

        /// <summary>
        /// True when the recorded count already reaches the count the percentage implies; e.g. max
        /// 40 at 50% needs 20. Unknown devices return false.
        /// </summary>
        public static bool IsComponentAlreadySent(uint domainObjectId, ushort percentage)
        {
            DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
            if (deviceInfo == null)
            {
                return false;
            }
            return deviceInfo.NumberOfComponentsSent >= GetNumberOfComponent(deviceInfo, percentage);
        }

        /// <summary>
        /// Called from the compile processor to save the data
        /// </summary>
        public static void Save()
        {
            // Deletes every stored row before inserting the current ones, so the database ends up
            // holding exactly the in-memory device list; only identity, maxima and link are saved,
            // not transfer progress.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("del_DeviceComponentMapAll"))
            {
                dbProvider.ExecuteNonQuery();
            }

            WriteDeviceToComponentMapToDatabase();
        }

        /// <summary>
        /// Returns the started-components bitmap as hex bytes for a device, or an empty string if
        /// the device is unknown.
        /// </summary>
        public static string StartedComponentsBitmap(uint domainObjectId)
        {
            lock (Instance.lockObject)
            {
                DeviceToComponentMap deviceInfo = Instance.GetDeviceInfo(domainObjectId);
                if (deviceInfo == null)
                {
                    return String.Empty;
                }
                return deviceInfo.ComponentBitmap.ToString();
            }
        }

        /// <summary>
        /// Calulate percentage of total
        /// </summary>
        /// <param name="deviceInfo"></param>
        /// <param name="percentageCompleted"></param>
        /// <returns></returns>
        private static uint GetNumberOfComponent(DeviceToComponentMap deviceInfo, ushort percentageCompleted)
        {
            // Integer arithmetic truncates: max 37 at 50% gives 1850 / 100 = 18; a percentage
            // above 100 gives more than the maximum.
            return deviceInfo.MaxNumberOfComponentsInDevice * percentageCompleted / 100;
        }

        /// <summary>
        /// Private method to make the calls to write the new values in the Database
        /// </summary>
        private static void WriteDeviceToComponentMapToDatabase()
        {

            using (IDBProvider pstmt = DataAccessManager.NewProjectProvider("ins_DeviceComponentMap"))
            {
                // One provider is reused for every device; clearing its parameters after each
                // execute keeps one row's values from carrying into the next.
                foreach (DeviceToComponentMap deviceInfo in Instance.DeviceToComponentMapInfo)
                {
                    pstmt.Add("@" + domainObjectIDPropertyName, (uint?)deviceInfo.DomainObjectId);
                    pstmt.Add("@" + maxNumberOfComponentsInDevicePropertyName, (uint?)deviceInfo.MaxNumberOfComponentsInDevice);
                    pstmt.Add("@" + maxNumberOfPresetsInDevicePropertyName, (uint?)deviceInfo.MaxNumberOfPresetsInDevice);
                    pstmt.Add("@" + linkAssignedToIdPropertyName, (uint?)deviceInfo.LinkAssignedToId);
                    pstmt.ExecuteNonQuery();
                    pstmt.ClearParameters();
                }
            }

        }

        /// <summary>
        /// Returns the first device with the ID, or null; Add and the Process methods treat null as
        /// an unknown device.
        /// </summary>
        internal DeviceToComponentMap GetDeviceInfo(uint domainObjectId)
        {
            return Instance.DeviceToComponentMapInfo.FirstOrDefault(x => x.DomainObjectId == domainObjectId);
        }

        private static void DebugCheckMaxToSent(uint domainObjectId, int componentNumber)
        {
            if (TransferProgressParameters.NumberOfComponentsSent <= TransferProgressParameters.TotalDeviceComponents)
            {
                stringManager.GetString(I18NStringKey.CompilerDeviceComponentMapMaxToSentExceeded,
                                        TransferProgressParameters.NumberOfComponentsSent.ToString(),
                                        TransferProgressParameters.TotalDeviceComponents.ToString(),
                                        domainObjectId.ToString(),
                                        componentNumber.ToString());
            }
        }

        /// <remarks>
        /// This is used when notifications intercepted before the protocol commands are sent
        /// Most likely with individual device flows, there is no dimmer link associated with the device.
        /// </remarks>
        private static void MarkAllComponentsStarted(DeviceToComponentMap deviceInfo)
        {
            deviceInfo.ComponentBitmap.MarkAllComponentsAsStarted();
        }

        /// <summary>
        /// Creates a link entry for each distinct LinkAssignedToId among the devices and resets it
        /// to NotStarted with zero sent and failed chunks; its maximum is three chunks per device
        /// on that link, e.g. 3 devices give 9.
        /// </summary>
        private static void SetUpLinkTableForTransfer()
        {
            foreach (uint linkID in Instance.DeviceToComponentMapInfo.AsEnumerable()
                                                                     .Select(device => device.LinkAssignedToId)
                                                                     .Distinct()
                                                                     .ToList())
            {
                LinkTransferStatus linkInfo = Instance.GetLinkInfo(linkID);
                // Existing entries are reused, so a link ID keeps mapping to a single entry across
                // resets.
                if (linkInfo == null)
                {
                    linkInfo = new LinkTransferStatus
                    {
                        linkId = linkID
                    };
                    Instance.LinkTransferStatusInfo.Add(linkInfo);
                }
                linkInfo.linkStatus = TransferStatus.NotStarted;
                linkInfo.maxFilterTableChunks = Instance.MaxFilterTableChunksOnLink(linkID);
                linkInfo.numberOfFilterTableChunksSent = 0;
                linkInfo.numberOfFilterTableChunksFailed = 0;
            }
        }
        /// <summary>
        /// Null entries are skipped.
        /// </summary>
        private IEnumerable<DeviceToComponentMap> DevicesOnLink(uint linkId)
        {
            return Instance.DeviceToComponentMapInfo.Where(x => x != null && x.LinkAssignedToId == linkId);
        }

        private uint MaxFilterTableChunksOnLink(uint linkId)
        {
            return (uint)(Instance.DevicesOnLink(linkId).Count() * MaxNumberOfFilterChunksPerDevice);
        }

        internal LinkTransferStatus GetLinkInfo(uint linkId)
        {
            return Instance.LinkTransferStatusInfo.FirstOrDefault(x => x.linkId == linkId);
        }

        /// <summary>
        /// Clearing before compile means the compile's Add calls rebuild the device list from
        /// scratch.
        /// </summary>
        public override void OnBeforeCompile()
        {
            Clear();
        }

        /// <summary>
        /// Saving after compile replaces the stored map with the one just built.
        /// </summary>
        public override void OnAfterCompile()
        {
            Save();
        }

        public override string Description
        {
            get
            {
                return stringManager.GetString(I18NStringKey.CompilerProcessorDescrDeviceComponentMap);
            }
        }

        /// <summary>
        /// Empties the lists but leaves the static Instance in place; the list properties recreate
        /// empty lists on next use, so later calls see no devices until Reload or Add.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                deviceToComponentMapInfo?.Clear();
                deviceToComponentMapInfo = null;

                linkTransferStatusInfo?.Clear();
                linkTransferStatusInfo = null;
            }
        }
        /// <summary>
        /// One bit per component number, from 0 up to one less than the size given at construction;
        /// numbers outside that range are never stored.
        /// </summary>
        internal class ComponentBitmap
        {
            private const int bitsPerByte = 8;
            private byte[] bitmask;
            private ushort numberOfComponents;
            public ComponentBitmap(ushort numberOfComponents)
            {
                this.numberOfComponents = numberOfComponents;
                // The size rounds up to whole bytes: 13 components gives 13 / 8 = 1 with remainder
                // 5, so 2 bytes.
                int bytes = numberOfComponents / bitsPerByte;
                if (numberOfComponents % bitsPerByte != 0)
                {
                    ++bytes;
                }
                bitmask = new byte[bytes];
            }

            /// <summary>
            /// Out-of-range numbers read as not started rather than throwing.
            /// </summary>
            public bool HasComponentBeenStarted(ushort componentNumber)
            {
                return componentNumber < numberOfComponents
                    && ((bitmask[GetByteIndex(componentNumber)] & GetByteFlag(componentNumber)) > 0);
            }

            /// <summary>
            /// Out-of-range numbers are ignored, so marking on the zero-size bitmap left by Reset
            /// does nothing.
            /// </summary>
            public void MarkComponentAsStarted(ushort componentNumber)
            {
                if (componentNumber < numberOfComponents)
                {
                    bitmask[GetByteIndex(componentNumber)] |= GetByteFlag(componentNumber);
                }
            }

            /// <summary>
            /// Sets whole bytes, so padding bits past the last component are set too; e.g. 13
            /// components show as FF FF, while HasComponentBeenStarted still checks the range.
            /// </summary>
            public void MarkAllComponentsAsStarted()
            {
                for (int i = 0; i < bitmask.Length; i++)
                {
                    bitmask[i] = byte.MaxValue;
                }
            }

            /// <summary>
            /// Component 10 lives in byte 10 / 8 = 1.
            /// </summary>
            private int GetByteIndex(ushort componentNumber)
            {
                return componentNumber / bitsPerByte;
            }

            /// <summary>
            /// Component 10 uses flag 1 &lt;&lt; (10 % 8) = 0x04 within its byte.
            /// </summary>
            private byte GetByteFlag(ushort componentNumber)
            {
                return (byte)(1 << (componentNumber % bitsPerByte));
            }

            /// <summary>
            /// Each byte is written as two hex digits and a space, with three extra spaces after
            /// every eighth byte; the i &gt; 0 test never changes the result, since i % 8 == 7
            /// already needs i to be at least 7.
            /// </summary>
            public override string ToString()
            {
                StringBuilder testBytes = new StringBuilder();
                for (int i = 0; i < bitmask.Length; i++)
                {
                    testBytes.AppendFormat("{0:X2} ", bitmask[i]);
                    if ((i > 0) && (i % 8 == 7))
                    {
                        testBytes.Append("   ");
                    }
                }
                return testBytes.ToString();
            }
        }
        /// <summary>
        /// Per-link progress; numberOfFilterTableChunksSent is capped at maxFilterTableChunks by
        /// ProcessFilterTableFinish, while the disconnection path in ProcessDeviceFinish adds to it
        /// directly.
        /// </summary>
        internal class LinkTransferStatus
        {
            internal uint linkId { get; set; }
            internal TransferStatus linkStatus { get; set; }
            internal uint numberOfFilterTableChunksSent { get; set; }
            internal uint maxFilterTableChunks { get; set; }
            internal uint numberOfFilterTableChunksFailed { get; set; }
        }

        /// <summary>
        /// Unknown is the zero value, so it is the state of a freshly created device entry; the
        /// text dump shows any other number as Invalid.
        /// </summary>
        internal enum TransferStatus
        {
            Unknown = 0,
            NotStarted,
            Started,
            Completed
        }

        /// <summary>
        /// Holds one device's fixed data (ID, maxima, link), which Save persists, plus transfer
        /// state that Reset zeroes and the Process methods update.
        /// </summary>
        internal class DeviceToComponentMap
        {
            private uint numberOfComponentsSent;
            private TransferStatus deviceState;
            /// <summary>
            /// Starts as a zero-size bitmap so ComponentBitmap is never null; ToString on a fresh
            /// entry gives an empty string.
            /// </summary>
            private ComponentBitmap componentBitmap = new ComponentBitmap(0);
            private uint numberOfPresetsSent;
            private uint numberOfPresetsFailed;

            internal uint DomainObjectId { get; set; }
            internal uint MaxNumberOfComponentsInDevice { get; set; }
            internal uint MaxNumberOfPresetsInDevice { get; set; }
            internal uint LinkAssignedToId { get; set; }
            internal uint NumberOfComponentsSent
            {
                get { return numberOfComponentsSent; }
                set { numberOfComponentsSent = value; }
            }
            internal TransferStatus DeviceState
            {
                get { return deviceState; }
                set { deviceState = value; }
            }
            internal ComponentBitmap ComponentBitmap
            {
                get { return componentBitmap; }
                set { componentBitmap = value; }
            }
            internal uint NumberOfPresetsSent
            {
                get { return numberOfPresetsSent; }
                set { numberOfPresetsSent = value; }
            }
            internal uint NumberOfPresetsFailed
            {
                get { return numberOfPresetsFailed; }
                set { numberOfPresetsFailed = value; }
            }
        }
    }
}
