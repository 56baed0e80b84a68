/*
 * Represents one control processor found by network discovery, built from its discovery
 * text-record fields and linked to the project's activated processor with the same MAC address.
 * The status properties are parsed from the record text. IsActivated and IsReportedAsClaimed also
 * depend on IsUpdating, so every change to one of their inputs raises them again. While it is
 * linked, the object listens to the activated processor's PropertyChanged events and reacts to
 * activation, deletion and status changes, and it may push its discovered IP address to that
 * processor. Starting and stopping identification each open a short-lived LAP connection whose
 * server certificate is checked by VerifyLAPConnection.
 */
using Microsoft.Extensions.Logging;
using Belridor.Services.Core.LAPFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.ConnectBridgeLAPFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews;

[BelridorLogging]
public class DiscoveredProcessorModelView : ModelViewBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    private IPAddress iPAddress;
    private ProcessorClaimStatus claimStatus;
    private ProcessorFirmwareStatus firmwareStatus;
    private ProcessorNetworkStatus networkStatus;
    private ProcessorModelView activatedProcessorModelView;
    private DeviceClass deviceClass;
    private bool isUpdating = false;
    /// <summary>
    /// Token source saved by the last UpdateActivatedProcessor call that passed its activation and
    /// claim checks. The status-change handler passes it on again, and it is null before any such
    /// call.
    /// </summary>
    private CancellationTokenSource cancellationTokenSource;
    private bool isIdentifying = false;

    internal Version SupportedFirmwareVersion = new Version(0, 0, 1);

    /// <summary>
    /// This is Parameterized Constructor of Discovered Processor ModelView  
    /// </summary>
    /// <param name="properties" > Dictionary of Processor Properties</param>
    public DiscoveredProcessorModelView(Dictionary<TxtRecordFields, string> properties)
    {
        // Base setup runs before the record fields are read, and MacAddress must be filled in
        // before the lookup below uses it.
        InitializeMyself();
        PopulateProperties(properties);
        // Searches every processor system for an activated processor whose MAC address matches
        // ignoring case, and takes the first match. Assigning through the property also subscribes
        // to that processor's PropertyChanged events.
        ActivatedProcessorModelView =
            (from ps in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                from processor in ps.ProcessorModelViewCollection
                where processor.IsActivated && string.Compare(MacAddress, processor.MacAddress, true) == 0
                select processor).FirstOrDefault();
        if (ActivatedProcessorModelView != null)
        {
            // Brings IsUpdating in line with the linked processor's current status, so the derived
            // flags start out consistent.
            SetUpdatingState(ActivatedProcessorModelView.Status);
        }
    }

    #region  Properties
    /// <summary>
    /// Gets the service name
    /// </summary>
    public string ServiceName
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the MAC Address
    /// </summary>
    public string MacAddress
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the Serial Number
    /// </summary>
    public string SerialNumber
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the Code Version
    /// </summary>
    public string CodeVersion
    {
        get;
        private set;
    }
        
    internal Version FirmwareVersion
    {
        get
        {
            Version processorVersion;
            // Standard parsing is tried first. Only text it rejects, such as a part with a letter
            // suffix, goes through GetNormalisedVersion, and a null CodeVersion ends as 0.0.
            if (!Version.TryParse(CodeVersion, out processorVersion))
            {
                processorVersion = GetNormalisedVersion(CodeVersion);
            }
            return processorVersion;
        }
    }

    public bool IsFirmwareUpgradeRequired
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the Device Class
    /// </summary>
    public DeviceClass DeviceClassType
    {
        get
        {
            return this.deviceClass;
        }

        private set
        {
            if (this.deviceClass != value)
            {
                this.deviceClass = value;
                RaisePropertyChangedEvent("DeviceClassType");
            }
        }
    }

    /// <summary>
    /// Gets the Claim Status
    /// </summary>
    public ProcessorClaimStatus ClaimStatus
    {
        get { return claimStatus; }
        private set
        {
            if (claimStatus != value)
            {
                claimStatus = value;
                // The notification raised is for IsReportedAsClaimed, the flag computed from this
                // value.
                RaisePropertyChangedEvent("IsReportedAsClaimed");
            }
        }
    }

    /// <summary>
    /// Gets or sets Firmware Status
    /// </summary>
    public ProcessorFirmwareStatus FirmwareStatus
    {
        get { return firmwareStatus; }
        private set
        {
            if (firmwareStatus != value)
            {
                firmwareStatus = value;
                RaisePropertyChangedEvent("FirmwareStatus");
            }
        }
    }

    /// <summary>
    /// Gets or sets Network Status
    /// </summary>
    public ProcessorNetworkStatus NetworkStatus
    {
        get { return networkStatus; }
        private set
        {
            if (networkStatus != value)
            {
                networkStatus = value;
                RaisePropertyChangedEvent("NetworkStatus");
            }
        }
    }

    /// <summary>
    /// Gets or sets the IP Address of the processor
    /// </summary>
    public IPAddress IPAddress
    {
        get
        {
            return iPAddress;
        }
        set
        {
            // IPAddress compares by reference here, so a newly parsed but equal address still
            // replaces the stored one and raises the notification.
            if (iPAddress != value)
            {
                iPAddress = value;
                this.OnPropertyChanged("IPAddress");
            }
        }
    }

    /// <summary>
    /// Gets whether device is Updating
    /// </summary>    
    public bool IsUpdating
    {
        get
        {
            return this.isUpdating;
        }
        
        internal set
        {
            if (this.isUpdating != value)
            {
                this.isUpdating = value;
                // IsActivated and IsReportedAsClaimed both return false while updating, so
                // bindings on them are refreshed together with IsUpdating.
                this.OnPropertyChanged("IsUpdating");
                this.OnPropertyChanged("IsActivated");
                this.OnPropertyChanged("IsReportedAsClaimed");
            }
        }
    }

    /// <summary>
    /// Gets whether device is Identifying
    /// </summary>    
    public bool IsIdentifying
    {
        get
        {
            return this.isIdentifying;
        }

        set
        {
            if (this.isIdentifying != value)
            {
                this.isIdentifying = value;
                this.OnPropertyChanged("IsIdentifying");
            }
        }
    }

    /// <summary>
    /// Will be called when the user wants to identify this physical device.
    /// </summary>
    public void StartIdentifyDevice()
    {
        // Does nothing if identification is already marked as running. The connection lives for
        // this one request only and is disposed right after it.
        if (!IsIdentifying)
        {
            try
            {
                using (var processorLapClient = LapConnectionHelper.CreateLAPConnection(IPAddress, VerifyLAPConnection, default))
                {
                    // Becomes true only when a connection was made and the processor accepted the
                    // request. A null client or a refusal leaves it false, and an exception leaves
                    // it unchanged and is only logged.
                    IsIdentifying = processorLapClient != null && processorLapClient.StartProcessorIdentification();
                }
            }
            catch (Exception exe)
            {
                Log.LogError(exe, "Failed to start identification for Processor : {IPAddress}", IPAddress);
            }
        }
    }

    /// <summary>
    /// Will be called when the user wants to Stop identifying this physical device.
    /// </summary>
    public void StopIdentifyDevice()
    {
        if (IsIdentifying)
        {
            try
            {
                using (var processorLapClient = LapConnectionHelper.CreateLAPConnection(IPAddress, VerifyLAPConnection, default))
                {
                    // This is the inverse of the start case: the flag clears only when a
                    // connection exists and the stop request succeeds. A null client or a failed
                    // stop keeps it true, so StopIdentifyDevice can still act when called again.
                    IsIdentifying = processorLapClient == null || !processorLapClient.StopProcessorIdentification();
                }
            }
            catch (Exception exe)
            {
                Log.LogError(exe, "Failed to stop identification for Processor : {IPAddress}", IPAddress);
            }
        }
    }

    /// <summary>
    /// Gets or sets Activated Processor Model View
    /// </summary>
    public ProcessorModelView ActivatedProcessorModelView
    {
        get { return activatedProcessorModelView; }
        set
        {
            if (activatedProcessorModelView != value)
            {
                // The handler is detached from the old processor before the field changes and
                // attached to the new one afterwards, so events from at most one processor reach
                // this object. Assigning null only detaches.
                RemoveProcessorPropertyChangeHandler();
                activatedProcessorModelView = value;
                OnPropertyChanged("ActivatedProcessorModelView");
                OnPropertyChanged("IsActivated");
                AddProcessorPropertyChangeHandler();
            }
        }
    }
        
    public bool IsActivated
    {
        get
        {
            // True only when the unit is not updating, a linked processor exists, and that
            // processor itself reports being activated.
            return !IsUpdating && (ActivatedProcessorModelView != null && ActivatedProcessorModelView.IsActivated);
        }
    }

    public bool IsReportedAsClaimed
    {
        get
        {
            // The claim status reported by discovery, hidden while the unit is updating.
            return !IsUpdating
                   && this.ClaimStatus == ProcessorClaimStatus.Claimed;
        }
    }
    #endregion

    /// <summary>
    /// Add Processor Property Change handler
    /// </summary>
    private void AddProcessorPropertyChangeHandler()
    {
        if (ActivatedProcessorModelView != null)
        {                
            ActivatedProcessorModelView.PropertyChanged += ActivatedProcessorModelView_PropertyChanged;
        }
    }

    /// <summary>
    /// Remove Processor Property Change Handler
    /// </summary>
    public void RemoveProcessorPropertyChangeHandler()
    {
        // Only the event subscription is removed; ActivatedProcessorModelView keeps its reference.
        if (ActivatedProcessorModelView != null)
        {                
            ActivatedProcessorModelView.PropertyChanged -= ActivatedProcessorModelView_PropertyChanged;
        }
    }

    /// <summary>
    /// Processor ModelView Property Changed event
    /// </summary>
    /// <param name="sender" > sender</param>
    /// <param name="e" >  PropertyChangedEventArgs</param>
    private void ActivatedProcessorModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        var pmv = sender as ProcessorModelView;
        switch (e.PropertyName)
        {
            case "IsActivated":
                // Losing activation resets the discovered claim status to Unknown, which also
                // makes IsReportedAsClaimed false.
                if (!pmv.IsActivated)
                {
                    ClaimStatus = ProcessorClaimStatus.Unknown;
                }

                OnPropertyChanged("IsActivated");
                break;
            case "IsDeleted":
                // A deleted processor stops sending events here, but ActivatedProcessorModelView
                // still refers to it.
                RemoveProcessorPropertyChangeHandler();
                break;
            case "Status":
                if (pmv.PostClaimingStatus == PostClaimingStatus.ClaimedInAnotherProject)
                {
                    // If the processor is claimed in another project, unlinking through the setter
                    // detaches this handler and raises IsActivated.
                    ActivatedProcessorModelView = null;
                }
                else if (pmv.PostClaimingStatus == PostClaimingStatus.PhysicallyClaimed)
                {
                    if (pmv.Status == ProcessorStatus.NotResponding || pmv.Status == ProcessorStatus.UnknownError)
                    {
                        // When a physically claimed processor stops answering and its stored
                        // address differs from the one discovery reports, an update is attempted
                        // with the token source saved earlier. That update still requires
                        // IsActivated and IsReportedAsClaimed, and for these statuses it hands
                        // this entry to the processor's UpdateProcessorStatus.
                        if (!this.IPAddress.Equals(pmv.IPAddress))
                        {
                            UpdateActivatedProcessor(cancellationTokenSource);
                        }
                    }
                }

                // Runs for every status change, even after unlinking above, because pmv still
                // holds the sender.
                SetUpdatingState(pmv.Status);
                break;
        }                      
    }

    /// <summary>
    /// Populate Device Properties
    /// </summary>
    /// <param name="properties" > Dictionary of processor Properties</param>
    public void PopulateProperties(Dictionary<TxtRecordFields, string> properties)
    {
        // Fields missing from the dictionary leave their property untouched and other keys are
        // ignored, so the method can be applied again with a partial record.
        foreach (var kvp in properties)
        {
            switch (kvp.Key)
            {
                case TxtRecordFields.ProcessorName:
                    ServiceName = kvp.Value;
                    break;
                case TxtRecordFields.IPADDRESS:
                    // IPAddress.Parse throws FormatException for text that is not an address, and
                    // nothing here catches it.
                    IPAddress = System.Net.IPAddress.Parse(kvp.Value);
                    break;
                case TxtRecordFields.MACADDR:
                    MacAddress = kvp.Value;
                    break;
                case TxtRecordFields.SERNUM:
                    SerialNumber = kvp.Value;
                    break;
                case TxtRecordFields.CODEVER:
                    CodeVersion = kvp.Value;
                    break;
                case TxtRecordFields.DEVCLASS:
                    this.DeviceClassType = DeviceClassUtility.GetDeviceClassType(kvp.Value);
                    break;
                case TxtRecordFields.CLAIM_STATUS:
                    // Enum.IsDefined with a string checks for an exact, case-sensitive member
                    // name, so any other text maps to Unknown instead of throwing.
                    if (Enum.IsDefined(typeof (ProcessorClaimStatus), kvp.Value))
                    {
                        ClaimStatus =
                            (ProcessorClaimStatus)Enum.Parse(typeof (ProcessorClaimStatus), kvp.Value);
                    }
                    else
                    {
                        ClaimStatus = ProcessorClaimStatus.Unknown;
                    }
                    break;
                case TxtRecordFields.FW_STATUS:
                    // Only the text after the last colon is used: "a:b" yields "b", and a value
                    // with no colon is used whole. A name that matches no member becomes
                    // InternalError.
                    var providedProcessorFirmwareStatus = kvp.Value.Split(':').Last();
                    if (Enum.IsDefined(typeof(ProcessorFirmwareStatus), providedProcessorFirmwareStatus))
                    {
                        FirmwareStatus = (ProcessorFirmwareStatus)Enum.Parse(typeof(ProcessorFirmwareStatus), providedProcessorFirmwareStatus);
                    }
                    else
                    {
                        FirmwareStatus = ProcessorFirmwareStatus.InternalError;
                    }
                    break;
                case TxtRecordFields.NW_STATUS:
                    // Uses the same last-colon rule as firmware status, and a name that matches no
                    // member is treated as InternetNotWorking.
                    var providedProcessorNetworkStatus = kvp.Value.Split(':').Last();
                    if (Enum.IsDefined(typeof(ProcessorNetworkStatus), providedProcessorNetworkStatus))
                    {
                        NetworkStatus = (ProcessorNetworkStatus)Enum.Parse(typeof(ProcessorNetworkStatus), providedProcessorNetworkStatus);
                    }
                    else
                    {
                        NetworkStatus = ProcessorNetworkStatus.InternetNotWorking;
                    }
                    break;
            }                       
        }
    }

    /// <summary>
    /// Update Activated Processor and Populate device properties
    /// </summary>
    /// <param name="cancellationTokenSource" >  CancellationToken Source</param>
    public void UpdateActivatedProcessor(CancellationTokenSource cancellationTokenSource)
    {
        // Works only on a linked, activated processor that discovery reports as claimed, and never
        // while updating, because both flags return false then.
        if (IsActivated && IsReportedAsClaimed)
        {
            // Stored so that a later Status event can repeat this update with the same token
            // source.
            this.cancellationTokenSource = cancellationTokenSource;
            if (ActivatedProcessorModelView.Status == ProcessorStatus.Good 
                || ActivatedProcessorModelView.Status == ProcessorStatus.LocalServerModeIsNotSet 
                || ActivatedProcessorModelView.Status == ProcessorStatus.LocalServerModeIsNotReset)
            {
                if (ActivatedProcessorModelView.Status == ProcessorStatus.LocalServerModeIsNotSet
                    || ActivatedProcessorModelView.Status == ProcessorStatus.LocalServerModeIsNotReset)
                {
                    Log.LogDebug("Processor status is {Status}. MacAddress: {MacAddress}, IPAddress: {IPAddress}, SerialNumber: {SerialNumber}",
                        ActivatedProcessorModelView.Status,
                        this.MacAddress,
                        this.IPAddress,
                        this.SerialNumber);
                }

                // For a processor using DHCP, the address found by discovery replaces the stored
                // one; a static address is left as it is.
                if (ActivatedProcessorModelView.DHCPEnabled)
                {
                    ActivatedProcessorModelView.IPAddress = IPAddress;
                }
            }
            else
            {
                // Any other status, such as not responding, is handed to the processor's own
                // UpdateProcessorStatus together with this discovery entry and the token source.
                ActivatedProcessorModelView.UpdateProcessorStatus(this, cancellationTokenSource);
            }
        }
    }
    
    /// <summary>
    /// For each dot-separated part, keeps the whole part if it parses as an unsigned number, or
    /// else only its leading digits. Example: "1.2.3b" becomes "1.2.3", giving 1.2.3. A later part
    /// with no leading digit still adds its separator, so "1.x.3" becomes "1..3", which fails to
    /// parse and yields 0.0. Empty or whitespace input also yields 0.0.
    /// </summary>
    private Version GetNormalisedVersion(string firmwareRevision)
    {
        Version processorVersion = new Version();
        if (!string.IsNullOrWhiteSpace(firmwareRevision))
        {
            char versionSeperator = '.';
            string[] versionItems = firmwareRevision.Split(versionSeperator);
            StringBuilder versionBuilder = new StringBuilder();

            for (int index = 0; index < versionItems.Length; index++)
            {
                // A separator is added only once something has been written, so a leading part
                // without digits adds no dot. For example, "v1.2" becomes "2", which Version
                // cannot parse, so the result is 0.0.
                if (!string.IsNullOrEmpty(versionBuilder.ToString()))
                {
                    versionBuilder.Append(versionSeperator);
                }

                uint versionItem = 0;
                if (!uint.TryParse(versionItems[index], out versionItem))
                {
                    foreach (var versionChar in versionItems[index].ToArray())
                    {
                        if (!char.IsNumber(versionChar))
                        {
                            break;
                        }

                        versionBuilder.Append(versionChar);
                    }
                }
                else
                {
                    versionBuilder.Append(versionItems[index]);
                }
            }

            if (!Version.TryParse(versionBuilder.ToString(), out processorVersion))
            {
                processorVersion = new Version();
            }
        }

        return processorVersion;
    }

    public void SetUpdatingState(ProcessorStatus status)
    {
        // Any status other than Updating clears the flag.
        IsUpdating = status == ProcessorStatus.Updating;
    }

    /// <summary>
    /// Certificate check for the LAP connections opened by StartIdentifyDevice and
    /// StopIdentifyDevice. The result comes from whether X509CertificateHelper.HasTrustCertificate
    /// finds, in the chain, a root named in LapConnectionHelper.RootCertificateNameList. The
    /// sslPolicyErrors value is written to the log.
    /// </summary>
    private bool VerifyLAPConnection(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        bool certificateVerified = false;

        Log.LogInformation("Certificate received from processor: {IPAddress} in LAP handshaking: {Certificate}",
           IPAddress,
           certificate.ToString(true));
        Log.LogInformation("Verifying processor ({IPAddress})'s certificate for LAP Connection", IPAddress);
        Log.LogInformation("SSL Policy Errors: {SslPolicyErrors}", sslPolicyErrors.ToString());

        if (X509CertificateHelper.HasTrustCertificate(chain, LapConnectionHelper.RootCertificateNameList))
        {
            Log.LogInformation("LAP connection verified successfully for processor: {IPAddress}", IPAddress);
            certificateVerified = true;
        }
        else
        {
            Log.LogInformation("LAP connection couldn't be verified for processor: {IPAddress}", IPAddress);
        }

        return certificateVerified;
    }
}
